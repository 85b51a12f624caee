/*
 * Pastes through the editor view, with the same device-based enabling rule as the other editing
 * commands.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.TextEditor.Command
{
    public class PasteCommandHandler : ICommandHandler
    {
        TextEditorVM viewModel;
        public PasteCommandHandler(TextEditorVM vm)
        {
            viewModel = vm;
        }

        public void Run(CommandViewModel command)
        {
            viewModel.TextEditorView.Paste();
        }

        public void Update(CommandViewModel command)
        {
            var device = viewModel?.DeviceInfoObject;
            if (command != null && device != null)
            {
                // Online without edit mode is the only device case that disables paste; without
                // device info nothing is changed.
                command.IsEnabled = !device.IsOnline || device.IsOnlineEditMode;
            }
        }
    }
}
