/*
 * View model behind FBDView that fills a context-menu command list and hands out command handlers
 * on request, acting as an ICommandRerouter. The constructor looks up six commands (Redo, Undo,
 * Cut, Copy, Paste, Delete) through the command manager from the Caliburn.Micro IoC container and
 * appends them to ContextMenuCommands, which creates its collection on first access.
 * GetCommandHandler maps a given command's runtime type to a new instance of one of the nested
 * handler classes, covering the six editing commands plus nine bookmark commands. Every nested
 * handler's Update marks the command enabled. VariableTableView holds an arbitrary object through
 * the base class's property helpers.
 */
namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    using System.Collections.Generic;
    using Caliburn.Micro;
    using System.Collections.ObjectModel;
    using PelreLin.DranoVel.Programming.UI.Utility.Layout;
    using PelreLin.DranoVel.UIFramework.Commands;
    using PelreLin.DIAStudio.UIFramework.Commands;

    public class FBDViewModel : DeviceDocumentPanelViewModel, ICommandRerouter
    {
        #region Methods

        /// <summary>
        /// Backing store for ContextMenuCommands; stays null until the property getter is first
        /// read, which happens in the constructor's first Add.
        /// </summary>
        private ObservableCollection<ICommandModel> contextMenuCommands;
        public ObservableCollection<ICommandModel> ContextMenuCommands
        {
            get
            {
                // Lazy creation: the first read allocates an empty collection and every later read
                // returns that same instance, so items added through the property accumulate in
                // one list.
                if (contextMenuCommands == null)
                {
                    contextMenuCommands = new ObservableCollection<ICommandModel>();
                }
                return contextMenuCommands;
            }
        }

        /// <summary>
        /// Redo menu item command
        /// </summary>
        public class RedoCommandHandler : ICommandHandler
        {
            public void Run(CommandViewModel command)
            {

            }
            public void Update(CommandViewModel command)
            {
                // Sets IsEnabled to true without inspecting any state, so whenever this handler is
                // asked to update the command, the command is reported as enabled; every other
                // nested handler's Update does the same.
                command.IsEnabled = true;
            }
        }

        /// <summary>
        /// Undo menu item command
        /// </summary>
        public class UndoCommandHandler : ICommandHandler
        {
            public void Run(CommandViewModel command)
            {

            }
            public void Update(CommandViewModel command)
            {
                command.IsEnabled = true;
            }
        }

        /// <summary>
        /// Cut menu item command
        /// </summary>
        public class CutCommandHandler : ICommandHandler
        {
            public void Run(CommandViewModel command)
            {

            }
            public void Update(CommandViewModel command)
            {
                command.IsEnabled = true;
            }
        }

        /// <summary>
        /// Copy menu item command
        /// </summary>
        public class CopyCommandHandler : ICommandHandler
        {
            public void Run(CommandViewModel command)
            {

            }
            public void Update(CommandViewModel command)
            {
                command.IsEnabled = true;
            }
        }

        /// <summary>
        /// Paste menu item command
        /// </summary>
        public class PasteCommandHandler : ICommandHandler
        {
            public void Run(CommandViewModel command)
            {

            }
            public void Update(CommandViewModel command)
            {
                command.IsEnabled = true;
            }
        }

        /// <summary>
        /// Delete menu item command
        /// </summary>
        public class DeleteCommandHandler : ICommandHandler
        {
            public void Run(CommandViewModel command)
            {

            }
            public void Update(CommandViewModel command)
            {
                command.IsEnabled = true;
            }
        }

        /// <summary>
        /// Bookmark menu item command
        /// </summary>
        public class BookmarkToggleCommandHandler : ICommandHandler
        {
            /// <summary>
            /// The bookmark handlers below are only obtainable through GetCommandHandler; the
            /// constructor adds no bookmark command to ContextMenuCommands, so they never come from
            /// this view model's context-menu list.
            /// </summary>
            public void Run(CommandViewModel command)
            {
            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = true;
            }
        }

        /// <summary>
        /// BookmarkDisableAll menu item command
        /// </summary>
        public class BookmarkDisableAllCommandHandler : ICommandHandler
        {
            public void Run(CommandViewModel command)
            {
            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = true;
            }
        }

        /// <summary>
        /// BookmarkEnable menu item command
        /// </summary>
        public class BookmarkEnableCommandHandler : ICommandHandler
        {
            public void Run(CommandViewModel command)
            {
            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = true;
            }
        }

        /// <summary>
        /// BookmarkPrevious menu item command
        /// </summary>
        public class BookmarkPreviousCommandHandler : ICommandHandler
        {
            public void Run(CommandViewModel command)
            {
            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = true;
            }
        }

        /// <summary>
        /// BookmarkNext menu item command
        /// </summary>
        public class BookmarkNextCommandHandler : ICommandHandler
        {
            public void Run(CommandViewModel command)
            {
            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = true;
            }
        }

        /// <summary>
        /// BookmarksClear menu item command
        /// </summary>
        public class BookmarksClearCommandHandler : ICommandHandler
        {
            public void Run(CommandViewModel command)
            {
            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = true;
            }
        }

        /// <summary>
        /// BookmarkPreviousInDoc menu item command
        /// </summary>
        public class BookmarkPreviousInDocCommandHandler : ICommandHandler
        {
            public void Run(CommandViewModel command)
            {
            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = true;
            }
        }

        /// <summary>
        /// BookmarkNextInDoc menu item command
        /// </summary>
        public class BookmarkNextInDocCommandHandler : ICommandHandler
        {
            public void Run(CommandViewModel command)
            {
            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = true;
            }
        }

        /// <summary>
        /// BookmarksClearInDoc menu item command
        /// </summary>
        public class BookmarksClearInDocCommandHandler : ICommandHandler
        {
            public void Run(CommandViewModel command)
            {
            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = true;
            }
        }

        #endregion Methods

        /// <summary>
        /// Fills the context-menu list once per view model; since FBDView creates a new view model
        /// for each view, each view gets its own list of six entries.
        /// </summary>
        public FBDViewModel()
        {
            // Each line asks the Caliburn.Micro IoC container for the ICommandManager again and
            // passes the command's Type to GetCommand; the container must already be configured
            // when this constructor runs. The Add order fixes the collection order: index 0 is
            // Redo, index 5 is Delete.
            ContextMenuCommands.Add(IoC.Get<ICommandManager>().GetCommand(typeof(RedoCommand)));
            ContextMenuCommands.Add(IoC.Get<ICommandManager>().GetCommand(typeof(UndoCommand)));
            ContextMenuCommands.Add(IoC.Get<ICommandManager>().GetCommand(typeof(CutCommand)));
            ContextMenuCommands.Add(IoC.Get<ICommandManager>().GetCommand(typeof(CopyCommand)));
            ContextMenuCommands.Add(IoC.Get<ICommandManager>().GetCommand(typeof(PasteCommand)));
            ContextMenuCommands.Add(IoC.Get<ICommandManager>().GetCommand(typeof(DeleteCommand)));
        }

        #region Method
        void OnUpdateVariables(List<string> variables)
        {

        }
        #endregion

        #region Property

        /// <summary>
        /// View of definition and substitution of variables
        /// </summary>
        public object VariableTableView
        {
            // Both accessors go through the base class's GetProperty and SetProperty helpers, with
            // a lambda naming this property; the value is typed object, so any kind of view
            // instance can be stored.
            get { return GetProperty(() => VariableTableView); }
            set { SetProperty(() => VariableTableView, value); }
        }

        #endregion

        /// <summary>
        /// Resolves a handler by testing the command's runtime type against fifteen command types
        /// in turn; the first match wins and a new handler instance is created on every call, so no
        /// handler state carries over between calls. Example: passing a CopyCommand skips the Redo,
        /// Undo and Cut tests, builds a CopyCommandHandler, and returns it.
        /// </summary>
        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler commandHandler = null;
            // Because these are 'is' checks, a command whose class derives from one of the tested
            // types matches the earliest such branch, so reordering the chain can change which
            // handler is returned.
            if (command is RedoCommand)
            {
                commandHandler = new RedoCommandHandler();
            }
            else if (command is UndoCommand)
            {
                commandHandler = new UndoCommandHandler();
            }
            else if (command is CutCommand)
            {
                commandHandler = new CutCommandHandler();
            }
            else if (command is CopyCommand)
            {
                commandHandler = new CopyCommandHandler();
            }
            else if (command is PasteCommand)
            {
                commandHandler = new PasteCommandHandler();
            }
            else if (command is DeleteCommand)
            {
                commandHandler = new DeleteCommandHandler();
            }
            else if (command is BookmarkToggleCommand)
            {
                commandHandler = new BookmarkToggleCommandHandler();
            }
            else if (command is BookmarkDisableCommand)
            {
                // Handler names here do not mirror the command names: BookmarkDisableCommand gets
                // BookmarkDisableAllCommandHandler, and BookmarksClearAllCommand below gets
                // BookmarksClearCommandHandler.
                commandHandler = new BookmarkDisableAllCommandHandler();
            }
            else if (command is BookmarkEnableCommand)
            {
                commandHandler = new BookmarkEnableCommandHandler();
            }
            else if (command is BookmarkPreviousCommand)
            {
                commandHandler = new BookmarkPreviousCommandHandler();
            }
            else if (command is BookmarkNextCommand)
            {
                commandHandler = new BookmarkNextCommandHandler();
            }
            else if (command is BookmarksClearAllCommand)
            {
                commandHandler = new BookmarksClearCommandHandler();
            }
            else if (command is BookmarkPreviousInDocCommand)
            {
                commandHandler = new BookmarkPreviousInDocCommandHandler();
            }
            else if (command is BookmarkNextInDocCommand)
            {
                commandHandler = new BookmarkNextInDocCommandHandler();
            }
            else if (command is BookmarksClearAllInDocCommand)
            {
                commandHandler = new BookmarksClearInDocCommandHandler();
            }
            // Stays null when the command matches none of the fifteen types, including a null
            // command, since 'is' is false for null; callers receive null in that case.
            return commandHandler;
        }
    }
}
