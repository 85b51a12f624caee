/*
 * Document panel view model that loads six editing commands from the shared command manager into
 * its context menu and answers handler lookups by command type. Each lookup creates a new nested
 * handler, and each handler enables its command on Update.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using System.Collections.ObjectModel;
using System.Windows.Controls;


namespace PelreLin.DranoVel.Programming.Modules.Document
{
	public class GCodeViewModel : DocumentPanelViewModel, ICommandRerouter
	{
		private ObservableCollection<ICommandModel> contextMenuCommands;
		public ObservableCollection<ICommandModel> ContextMenuCommands
		{
			get
			{
				// Lazily allocated, so the constructor's first Add creates the list.
				if (contextMenuCommands == null)
				{
					contextMenuCommands = new ObservableCollection<ICommandModel>();
				}
				return contextMenuCommands;
			}
		}

        public GCodeViewModel()
        {
			// The order of these Adds is the list order: Redo, Undo, Cut, Copy, Paste, Delete.
			ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(RedoCommand)));
			ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(UndoCommand)));
			ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CutCommand)));
			ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CopyCommand)));
			ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));
			ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand)));
		}

		public ICommandHandler GetCommandHandler(CommandViewModel command)
		{
			ICommandHandler commandHandler = null;

			// The checks use 'is', so subclasses also match, and the first matching branch
			// decides.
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

			// Null when the command is none of the six types, or is null itself.
			return commandHandler;
		}

		public class RedoCommandHandler : ICommandHandler
		{
			public RedoCommandHandler()
			{

			}

			public void Run(CommandViewModel command)
			{

			}

			/// <summary>
			/// Sets IsEnabled to true on every update, regardless of the command's current state.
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
