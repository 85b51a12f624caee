/*
 * Calls AddTransitionRightStep with a null position. Its availability comes from
 * CanAddTransitionRightStep, which is given the same null, so both calls see matching input.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor.CommandHandler
{
    public class InsertTransitionRightStepCommandHandler : SFCCommandHandlerBase
    {
        public InsertTransitionRightStepCommandHandler(ISFCCanvasViewModelBase canvasViewModel)
            : base(canvasViewModel)
        {
        }

        public override void Run(CommandViewModel command)
        {
            canvasVM.AddTransitionRightStep(null);
        }

        public override void Update(CommandViewModel command)
        {
            command.IsEnabled = canvasVM.CanAddTransitionRightStep(null);
        }
    }
}
