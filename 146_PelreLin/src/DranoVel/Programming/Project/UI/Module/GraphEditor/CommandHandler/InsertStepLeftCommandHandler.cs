/*
 * Adds a step to the left through AddStepLeft. A null position goes to both the action and
 * CanAddStepLeft, so the two calls always agree on their input.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor.CommandHandler
{
    public class InsertStepLeftCommandHandler : SFCCommandHandlerBase
    {
        public InsertStepLeftCommandHandler(ISFCCanvasViewModelBase canvasViewModel)
            : base(canvasViewModel)
        {
        }

        public override void Run(CommandViewModel command)
        {
            canvasVM.AddStepLeft(null);
        }

        public override void Update(CommandViewModel command)
        {
            command.IsEnabled = canvasVM.CanAddStepLeft(null);
        }
    }
}
