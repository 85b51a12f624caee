/*
 * Zooms in through SFCEditorViewModel rather than the canvas view model. For that reason it
 * implements ICommandHandler directly, and Update always enables the command.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor.CommandHandler
{
    public class ZoomInCommandHandler : ICommandHandler
    {
        SFCEditorViewModel viewModel;
        public ZoomInCommandHandler(SFCEditorViewModel vm)
        {
            viewModel = vm;
        }
        public void Run(CommandViewModel command)
        {
            viewModel.ZoomIn();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = true;
        }
    }
}
