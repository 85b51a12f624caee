/*
 * Adds a step under the current item through AddStepUnder. Both Run and Update pass a null
 * position, so the enabled state matches what Run attempts.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor.CommandHandler
{
    public class InsertStepUnderCommandHandler : SFCCommandHandlerBase
    {
        public InsertStepUnderCommandHandler(ISFCCanvasViewModelBase canvasViewModel)
            : base(canvasViewModel)
        {
        }

        public override void Run(CommandViewModel command)
        {
            canvasVM.AddStepUnder(null);
        }

        public override void Update(CommandViewModel command)
        {
            command.IsEnabled = canvasVM.CanAddStepUnder(null);
        }
    }
}
