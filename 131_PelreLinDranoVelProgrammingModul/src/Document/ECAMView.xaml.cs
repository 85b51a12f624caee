/*
 * Document panel view model that fills its context menu with six editing commands taken from the
 * shared command manager, and routes each of them to a matching nested handler. The constructor
 * adds Redo, Undo, Cut, Copy, Paste and Delete, in that order. GetCommandHandler inspects the
 * command's runtime type and creates a new handler on every call, returning null for anything
 * else. Each nested handler marks its command enabled whenever Update is called.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.Modules.Document
{
    public class ECAMViewModel : DocumentPanelViewModel, ICommandRerouter
    {
        /// <summary>
        /// Backing field, null until the property getter first runs.
        /// </summary>
        private ObservableCollection<ICommandModel> contextMenuCommands;
        public ObservableCollection<ICommandModel> ContextMenuCommands
        {
            get
            {
                // The constructor's first Add goes through this getter, so the list exists before
                // any item is inserted.
                if (contextMenuCommands == null)
                {
                    contextMenuCommands = new ObservableCollection<ICommandModel>();
                }
                return contextMenuCommands;
            }
        }

        public ECAMViewModel()
        {
            // Each call asks the shared command manager for the command registered under a type
            // and appends it, so the six Adds fix the list order as Redo, Undo, Cut, Copy, Paste,
            // Delete.
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(RedoCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(UndoCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CutCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CopyCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand)));
        }

        /// <summary>
        /// Maps a command to a freshly created handler of the matching nested type.
        /// </summary>
        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler commandHandler = null;

            // The tests use 'is', so a subclass of one of these commands also takes that branch,
            // and the first true test wins.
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

            // Null for any other command type and for a null argument, since 'is' is false on
            // null.
            return commandHandler;
        }

        /// <summary>
        /// These handlers keep no fields, so creating a new one per lookup loses nothing between
        /// calls.
        /// </summary>
        public class RedoCommandHandler : ICommandHandler
        {
            public RedoCommandHandler()
            {

            }

            public void Run(CommandViewModel command)
            {

            }

            /// <summary>
            /// Enables the command on every update, whatever its earlier state; the other five
            /// handlers do the same.
            /// </summary>
            public void Update(CommandViewModel command)
            {
                command.IsEnabled = true;
            }
        }

        public class UndoCommandHandler : ICommandHandler
        {
            public UndoCommandHandler()
            {

            }

            public void Run(CommandViewModel command)
            {

            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = true;
            }
        }

        public class CutCommandHandler : ICommandHandler
        {
            public CutCommandHandler()
            {

            }

            public void Run(CommandViewModel command)
            {

            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = true;
            }
        }

        public class CopyCommandHandler : ICommandHandler
        {
            public CopyCommandHandler()
            {

            }

            public void Run(CommandViewModel command)
            {

            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = true;
            }
        }

        public class PasteCommandHandler : ICommandHandler
        {
            public PasteCommandHandler()
            {

            }

            public void Run(CommandViewModel command)
            {

            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = true;
            }
        }

        public class DeleteCommandHandler : ICommandHandler
        {
            public DeleteCommandHandler()
            {

            }

            public void Run(CommandViewModel command)
            {

            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = true;
            }
        }
	}
}
