/*
 * Document panel view model with an empty context menu list created on demand and a command lookup
 * that returns null whatever it is asked for.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using System.Collections.ObjectModel;
using System.Windows.Controls;


namespace PelreLin.DranoVel.Programming.Modules.Document
{
	public class _3DChartViewModel : DocumentPanelViewModel, ICommandRerouter
	{
		private ObservableCollection<ICommandModel> contextMenuCommands;
		public ObservableCollection<ICommandModel> ContextMenuCommands
		{
			get
			{
				// The list is allocated on the first get, and the same instance is returned after
				// that.
				if (contextMenuCommands == null)
				{
					contextMenuCommands = new ObservableCollection<ICommandModel>();
				}
				return contextMenuCommands;
			}
		}
		public _3DChartViewModel()
		{
		}

		public ICommandHandler GetCommandHandler(CommandViewModel command)
		{
			return null;
		}
	}
}
