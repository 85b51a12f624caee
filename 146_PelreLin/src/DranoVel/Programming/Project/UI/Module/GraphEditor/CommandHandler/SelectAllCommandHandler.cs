/*
 * Selects all items on the canvas through the view model's SelectAll. The command is enabled only
 * when CanSelectAll returns true.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor.CommandHandler
{
    public class SelectAllCommandHandler : SFCCommandHandlerBase
    {
        public SelectAllCommandHandler(ISFCCanvasViewModelBase canvasViewModel)
            : base(canvasViewModel)
        {
        }

        public override void Run(CommandViewModel command)
        {
            canvasVM.SelectAll();
        }

        public override void Update(CommandViewModel command)
        {
            command.IsEnabled = canvasVM.CanSelectAll();
        }
    }
}
