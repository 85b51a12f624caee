/*
 * Document panel view model with a lazily created, initially empty context menu list and a
 * GetCommandHandler that returns null for every command.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.Modules.Document
{
	public class SystemErrorInfoViewModel : DocumentPanelViewModel, ICommandRerouter
	{
		private ObservableCollection<ICommandModel> contextMenuCommands;
		public ObservableCollection<ICommandModel> ContextMenuCommands
		{
			get
			{
				// The first access allocates the list, so every caller sees one non-null
				// collection.
				if (contextMenuCommands == null)
				{
					contextMenuCommands = new ObservableCollection<ICommandModel>();
				}
				return contextMenuCommands;
			}
		}
		public SystemErrorInfoViewModel()
		{
		}

		public ICommandHandler GetCommandHandler(CommandViewModel command)
		{
			return null;
		}
	}
}
