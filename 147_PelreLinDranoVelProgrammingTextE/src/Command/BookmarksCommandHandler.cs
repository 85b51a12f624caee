/*
 * Adapts bookmark actions of a TextEditorVM to the UI framework's command handlers. Each class
 * keeps the view model it was given, performs one action on it in Run, and sets the command's
 * enabled state in Update. Most handlers forward to a view-model command and mirror its
 * CanExecute, so the view model decides when they are available. The disable-all and show handlers
 * are always enabled, and every Update ignores a null command.
 */
using PelreLin.DranoVel.UIFramework.Commands;


namespace PelreLin.DranoVel.Programming.TextEditor.Command
{
    /// <summary>
    /// Only writes EnableBookmark when it is true, so running it with bookmarks already off changes
    /// nothing.
    /// </summary>
    public class BookmarkDisableAllCommandHandler : ICommandHandler
    {
        private TextEditorVM viewModel;

        public BookmarkDisableAllCommandHandler(TextEditorVM vm)
        {
            viewModel = vm;
        }

        public void Run(CommandViewModel command)
        {
            if (viewModel.EnableBookmark)
            {
                viewModel.EnableBookmark = false;
            }
        }

        public void Update(CommandViewModel command)
        {
            if (command != null)
            {
                command.IsEnabled = true;
            }
        }
    }

    /// <summary>
    /// Run only calls OnShowBookmark on the view model; it does not set EnableBookmark itself.
    /// </summary>
    public class BookmarkEnableCommandHandler : ICommandHandler
    {
        private TextEditorVM viewModel;

        public BookmarkEnableCommandHandler(TextEditorVM vm)
        {
            viewModel = vm;
        }

        public void Run(CommandViewModel command)
        {
            viewModel.OnShowBookmark();
        }

        public void Update(CommandViewModel command)
        {
            if (command != null)
            {
                command.IsEnabled = true;
            }
        }
    }

    /// <summary>
    /// Steps to the previous bookmark through PreviousBookmarkCmd and is greyed out whenever that
    /// command cannot execute.
    /// </summary>
    public class BookmarkPreviousCommandHandler : ICommandHandler
    {
        private TextEditorVM viewModel;

        public BookmarkPreviousCommandHandler(TextEditorVM vm)
        {
            viewModel = vm;
        }

        public void Run(CommandViewModel command)
        {
            // Passes null as the parameter, the same value Update uses for CanExecute, so the
            // enabled state matches what Run will do.
            viewModel.PreviousBookmarkCmd.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            if (command != null)
            {
                command.IsEnabled = viewModel.PreviousBookmarkCmd.CanExecute(null);
            }
        }
    }

    /// <summary>
    /// Mirror of the previous-bookmark handler, routed to NextBookmarkCmd.
    /// </summary>
    public class BookmarkNextCommandHandler : ICommandHandler
    {
        private TextEditorVM viewModel;

        public BookmarkNextCommandHandler(TextEditorVM vm)
        {
            viewModel = vm;
        }

        public void Run(CommandViewModel command)
        {
            viewModel.NextBookmarkCmd.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            if (command != null)
            {
                command.IsEnabled = viewModel.NextBookmarkCmd.CanExecute(null);
            }
        }
    }

    /// <summary>
    /// Clears bookmarks through ClearAllBookmarksCmd; the InDoc handlers below use separate
    /// view-model commands, so the two sets are enabled independently.
    /// </summary>
    public class BookmarksClearCommandHandler : ICommandHandler
    {
        private TextEditorVM viewModel;

        public BookmarksClearCommandHandler(TextEditorVM vm)
        {
            viewModel = vm;
        }

        public void Run(CommandViewModel command)
        {
            viewModel.ClearAllBookmarksCmd.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            if (command != null)
            {
                command.IsEnabled = viewModel.ClearAllBookmarksCmd.CanExecute(null);
            }
        }
    }

    /// <summary>
    /// Same pattern as the previous-bookmark handler, but routed to PreviousInDocBookmarkCmd.
    /// </summary>
    public class BookmarkPreviousInDocCommandHandler : ICommandHandler
    {
        private TextEditorVM viewModel;

        public BookmarkPreviousInDocCommandHandler(TextEditorVM vm)
        {
            viewModel = vm;
        }

        public void Run(CommandViewModel command)
        {
            viewModel.PreviousInDocBookmarkCmd.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            if (command != null)
            {
                command.IsEnabled = viewModel.PreviousInDocBookmarkCmd.CanExecute(null);
            }
        }
    }

    /// <summary>
    /// Forwards to NextInDocBookmarkCmd and mirrors its CanExecute.
    /// </summary>
    public class BookmarkNextInDocCommandHandler : ICommandHandler
    {
        private TextEditorVM viewModel;

        public BookmarkNextInDocCommandHandler(TextEditorVM vm)
        {
            viewModel = vm;
        }

        public void Run(CommandViewModel command)
        {
            viewModel.NextInDocBookmarkCmd.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            if (command != null)
            {
                command.IsEnabled = viewModel.NextInDocBookmarkCmd.CanExecute(null);
            }
        }
    }

    /// <summary>
    /// Forwards to ClearAllInDocBookmarksCmd and mirrors its CanExecute.
    /// </summary>
    public class BookmarksClearInDocCommandHandler : ICommandHandler
    {
        private TextEditorVM viewModel;

        public BookmarksClearInDocCommandHandler(TextEditorVM vm)
        {
            viewModel = vm;
        }

        public void Run(CommandViewModel command)
        {
            viewModel.ClearAllInDocBookmarksCmd.Execute(null);
        }

        public void Update(CommandViewModel command)
        {
            if (command != null)
            {
                command.IsEnabled = viewModel.ClearAllInDocBookmarksCmd.CanExecute(null);
            }
        }
    }

}
