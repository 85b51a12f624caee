/*
 * Calls AddTransitionLeftStep with a null position. Its availability comes from
 * CanAddTransitionLeftStep, which is given the same null, so both calls see matching input.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor.CommandHandler
{
    public class InsertTransitionLeftStepCommandHandler : SFCCommandHandlerBase
    {
        public InsertTransitionLeftStepCommandHandler(ISFCCanvasViewModelBase canvasViewModel)
            : base(canvasViewModel)
        {
        }

        public override void Run(CommandViewModel command)
        {
            canvasVM.AddTransitionLeftStep(null);
        }

        public override void Update(CommandViewModel command)
        {
            command.IsEnabled = canvasVM.CanAddTransitionLeftStep(null);
        }
    }
}
