/*
 * Runs the editor view's cut action, allowing it only when the connected device state permits
 * edits.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.TextEditor.Command
{
    public class CutCommandHandler : ICommandHandler
    {
        TextEditorVM viewModel;
        public CutCommandHandler(TextEditorVM vm)
        {
            viewModel = vm;
        }

        public void Run(CommandViewModel command)
        {
            viewModel.TextEditorView.Cut();
        }

        public void Update(CommandViewModel command)
        {
            var device = viewModel?.DeviceInfoObject;
            if(command != null && device != null)
            {
                // Offline gives true; online gives true only in online edit mode; a missing view
                // model or device leaves IsEnabled as it was.
                command.IsEnabled = !device.IsOnline || device.IsOnlineEditMode;
            }
        }
    }
}
