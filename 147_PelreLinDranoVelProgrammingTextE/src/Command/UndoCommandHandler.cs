/*
 * Hands undo straight to the editor view and enables the command only while the view reports
 * something to undo.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.TextEditor.Command
{
    public class UndoCommandHandler : ICommandHandler
    {
        TextEditorVM viewModel;
        public UndoCommandHandler(TextEditorVM vm)
        {
            viewModel = vm;
        }

        public void Run(CommandViewModel command)
        {
            viewModel.TextEditorView.Undo();
        }

        public void Update(CommandViewModel command)
        {
            // No device check here; undo follows the view's own history, and a null command is
            // ignored.
            if (command != null)
            {
                command.IsEnabled = viewModel.TextEditorView.CanUndo;
            }
        }
    }
}
