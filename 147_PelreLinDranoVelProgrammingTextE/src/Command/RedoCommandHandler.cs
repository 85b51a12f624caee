/*
 * Hands redo straight to the editor view and enables the command only while the view reports
 * something to redo.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.TextEditor.Command
{
    public class RedoCommandHandler : ICommandHandler
    {
        TextEditorVM viewModel;
        public RedoCommandHandler(TextEditorVM vm)
        {
            viewModel = vm;
        }

        public void Run(CommandViewModel command)
        {
            viewModel.TextEditorView.Redo();
        }

        public void Update(CommandViewModel command)
        {
            // No device check here, unlike copy or paste; a null command is ignored.
            if (command != null)
            {
                command.IsEnabled = viewModel.TextEditorView.CanRedo;
            }
        }
    }
}
