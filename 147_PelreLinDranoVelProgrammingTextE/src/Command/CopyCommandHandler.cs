/*
 * Runs the editor view's copy action and enables the command from the attached device's online
 * state.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.TextEditor.Command
{
    public class CopyCommandHandler : ICommandHandler
    {
        TextEditorVM viewModel;
        public CopyCommandHandler(TextEditorVM vm)
        {
            viewModel = vm;
        }

        public void Run(CommandViewModel command)
        {
            viewModel.TextEditorView.Copy();
        }

        public void Update(CommandViewModel command)
        {
            var device = viewModel?.DeviceInfoObject;
            if (command != null && device != null)
            {
                // Enabled when the device is offline or in online edit mode; with no view model or
                // device info, IsEnabled keeps its previous value.
                command.IsEnabled = !device.IsOnline || device.IsOnlineEditMode;
            }
        }
    }
}
