/*
 * Zooms out through SFCEditorViewModel instead of the canvas view model. It implements
 * ICommandHandler directly, and Update enables the command unconditionally.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor.CommandHandler
{
    public class ZoomOutCommandHandler : ICommandHandler
    {
        SFCEditorViewModel viewModel;
        public ZoomOutCommandHandler(SFCEditorViewModel vm)
        {
            viewModel = vm;
        }
        public void Run(CommandViewModel command)
        {
            viewModel.ZoomOut();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = true;
        }
    }
}
