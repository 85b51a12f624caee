/*
 * Deletes through the editor view, and enables the command only when the device is offline or
 * being edited online.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.TextEditor.Command
{
    public class DeleteCommandHandler : ICommandHandler
    {
        TextEditorVM viewModel;
        public DeleteCommandHandler(TextEditorVM vm)
        {
            viewModel = vm;
        }

        public void Run(CommandViewModel command)
        {
            viewModel.TextEditorView.Delete();
        }

        public void Update(CommandViewModel command)
        {
            var device = viewModel?.DeviceInfoObject;
            if (command != null && device != null)
            {
                // Null view model, device or command skips the update, so the previous enabled
                // value stays in effect.
                command.IsEnabled = !device.IsOnline || device.IsOnlineEditMode;
            }
        }
    }
}
