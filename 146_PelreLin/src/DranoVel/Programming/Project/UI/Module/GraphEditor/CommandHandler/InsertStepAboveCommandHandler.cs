/*
 * Adds a step above the current item through AddStepAbove. Run and Update both pass null as the
 * position, so the action and its enable check see the same input.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor.CommandHandler
{
    public class InsertStepAboveCommandHandler : SFCCommandHandlerBase
    {
        public InsertStepAboveCommandHandler(ISFCCanvasViewModelBase canvasViewModel)
            : base(canvasViewModel)
        {
        }

        public override void Run(CommandViewModel command)
        {
            canvasVM.AddStepAbove(null);
        }

        public override void Update(CommandViewModel command)
        {
            command.IsEnabled = canvasVM.CanAddStepAbove(null);
        }
    }
}
