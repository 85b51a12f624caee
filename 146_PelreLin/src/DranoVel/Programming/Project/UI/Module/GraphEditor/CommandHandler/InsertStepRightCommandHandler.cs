/*
 * Adds a step to the right through AddStepRight. Run and Update both pass null, so the enable
 * check and the action use the same input.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor.CommandHandler
{
    public class InsertStepRightCommandHandler : SFCCommandHandlerBase
    {
        public InsertStepRightCommandHandler(ISFCCanvasViewModelBase canvasViewModel)
            : base(canvasViewModel)
        {
        }

        public override void Run(CommandViewModel command)
        {
            canvasVM.AddStepRight(null);
        }

        public override void Update(CommandViewModel command)
        {
            command.IsEnabled = canvasVM.CanAddStepRight(null);
        }
    }
}
