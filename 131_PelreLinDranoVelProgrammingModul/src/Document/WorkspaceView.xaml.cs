/*
 * Document panel view model whose context menu list is made empty on first read and whose rerouter
 * provides no handler for any command.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.UIFramework.Modules.Layout;

namespace PelreLin.DranoVel.Programming.Modules.Document
{
	public class WorkspaceViewModel : DocumentPanelViewModel, ICommandRerouter
	{
		private ObservableCollection<ICommandModel> contextMenuCommands;
		public ObservableCollection<ICommandModel> ContextMenuCommands
		{
			get
			{
				// Lazy creation keeps the property non-null without any work in the constructor.
				if (contextMenuCommands == null)
				{
					contextMenuCommands = new ObservableCollection<ICommandModel>();
				}
				return contextMenuCommands;
			}
		}
		public WorkspaceViewModel()
		{
		}

		public ICommandHandler GetCommandHandler(CommandViewModel command)
		{
			return null;
		}
	}
}
