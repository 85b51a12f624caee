/*
 * Forwards a UI framework command to the view model's AddBookmarkCmd: Run executes it, and Update
 * polls it to set the enabled state.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.TextEditor.Command
{
    public class BookmarkToggleCommandHandler : ICommandHandler
    {
        TextEditorVM viewModel;
        public BookmarkToggleCommandHandler(TextEditorVM vm)
        {
            viewModel = vm;
        }

        public void Run(CommandViewModel command)
        {
            viewModel.AddBookmarkCmd.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            // A null command is skipped, and the enabled state is left unchanged.
            if (command != null)
            {
                command.IsEnabled = viewModel.AddBookmarkCmd.CanExecute(null);
            }
        }
    }
}
