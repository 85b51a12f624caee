/*
 * View model on the device document panel base that exposes an empty context menu list and
 * resolves no command handlers, returning null for any command.
 */
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.UIFramework.Commands;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.Modules.Document
{
	public class CallStackViewModel : DeviceDocumentPanelViewModel, ICommandRerouter
	{
		private ObservableCollection<ICommandModel> contextMenuCommands;
		public ObservableCollection<ICommandModel> ContextMenuCommands
		{
			get
			{
				// Allocated on first access, so every caller shares one non-null collection.
				if (contextMenuCommands == null)
				{
					contextMenuCommands = new ObservableCollection<ICommandModel>();
				}
				return contextMenuCommands;
			}
		}
		public CallStackViewModel()
		{
		}

		public ICommandHandler GetCommandHandler(CommandViewModel command)
		{
			return null;
		}
	}
}
