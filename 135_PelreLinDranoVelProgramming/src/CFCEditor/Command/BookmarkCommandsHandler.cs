/*
 * Nine bookmark command handlers for the CFC editor: toggle, disable all, enable, previous, next
 * and clear, plus previous, next and clear within the document. Each one takes the CFCViewModel in
 * its constructor and keeps it in a private vm field. Update is where a handler sets the command's
 * IsEnabled, and Run is its execution entry. Every Update here sets IsEnabled to true outright,
 * while the edit handlers ask their view model command's CanExecute instead.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;

namespace PelreLin.DranoVel.Programming.CFCEditor.Command
{
    /// <summary>
    /// Toggle handler. The eight classes below have exactly the same shape and differ only in name.
    /// </summary>
    public class BookmarkToggleCommandHandler : ICommandHandler
    {
        public BookmarkToggleCommandHandler( CFCViewModel vm )
        {
            this.vm = vm;
        }

        public void Run( CommandViewModel command )
        {

        }

        public void Update( CommandViewModel command )
        {
            // Constant true: no view model state is consulted, so the command is enabled in every
            // editor state.
            command.IsEnabled = true;
        }

        private CFCViewModel vm;
    }

    public class BookmarkDisableAllCommandHandler : ICommandHandler
    {
        /// <summary>
        /// Same constructor contract as the toggle handler: the view model is stored as given, and
        /// a null argument is accepted without complaint.
        /// </summary>
        public BookmarkDisableAllCommandHandler( CFCViewModel vm )
        {
            this.vm = vm;
        }

        public void Run( CommandViewModel command )
        {

        }

        public void Update( CommandViewModel command )
        {
            command.IsEnabled = true;
        }

        private CFCViewModel vm;
    }

    public class BookmarkEnableCommandHandler : ICommandHandler
    {
        public BookmarkEnableCommandHandler( CFCViewModel vm )
        {
            this.vm = vm;
        }

        public void Run( CommandViewModel command )
        {

        }

        public void Update( CommandViewModel command )
        {
            command.IsEnabled = true;
        }

        private CFCViewModel vm;
    }

    public class BookmarkPreviousCommandHandler : ICommandHandler
    {
        public BookmarkPreviousCommandHandler( CFCViewModel vm )
        {
            this.vm = vm;
        }

        public void Run( CommandViewModel command )
        {

        }

        public void Update( CommandViewModel command )
        {
            command.IsEnabled = true;
        }

        private CFCViewModel vm;
    }

    public class BookmarkNextCommandHandler : ICommandHandler
    {
        public BookmarkNextCommandHandler( CFCViewModel vm )
        {
            this.vm = vm;
        }

        public void Run( CommandViewModel command )
        {

        }

        public void Update( CommandViewModel command )
        {
            command.IsEnabled = true;
        }

        private CFCViewModel vm;
    }

    public class BookmarksClearCommandHandler : ICommandHandler
    {
        public BookmarksClearCommandHandler( CFCViewModel vm )
        {
            this.vm = vm;
        }

        public void Run( CommandViewModel command )
        {

        }

        public void Update( CommandViewModel command )
        {
            command.IsEnabled = true;
        }

        private CFCViewModel vm;
    }

    /// <summary>
    /// Document-scoped counterpart of BookmarkPreviousCommandHandler, built and enabled the same
    /// way.
    /// </summary>
    public class BookmarkPreviousInDocCommandHandler : ICommandHandler
    {
        public BookmarkPreviousInDocCommandHandler( CFCViewModel vm )
        {
            this.vm = vm;
        }

        public void Run( CommandViewModel command )
        {

        }

        public void Update( CommandViewModel command )
        {
            command.IsEnabled = true;
        }

        private CFCViewModel vm;
    }

    /// <summary>
    /// Document-scoped counterpart of BookmarkNextCommandHandler, with the same always-enabled
    /// Update.
    /// </summary>
    public class BookmarkNextInDocCommandHandler : ICommandHandler
    {
        public BookmarkNextInDocCommandHandler( CFCViewModel vm )
        {
            this.vm = vm;
        }

        public void Run( CommandViewModel command )
        {

        }

        public void Update( CommandViewModel command )
        {
            command.IsEnabled = true;
        }

        private CFCViewModel vm;
    }

    /// <summary>
    /// Document-scoped counterpart of BookmarksClearCommandHandler, with the same always-enabled
    /// Update.
    /// </summary>
    public class BookmarksClearInDocCommandHandler : ICommandHandler
    {
        public BookmarksClearInDocCommandHandler( CFCViewModel vm )
        {
            this.vm = vm;
        }

        public void Run( CommandViewModel command )
        {

        }

        public void Update( CommandViewModel command )
        {
            command.IsEnabled = true;
        }

        private CFCViewModel vm;
    }
}
