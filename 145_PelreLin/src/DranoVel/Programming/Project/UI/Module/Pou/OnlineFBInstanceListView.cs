/*
 * Hosts a DevExpress grid whose clipboard copy is replaced by the selected FbInstance's name.
 */
namespace PelreLin.DranoVel.Programming.Project.UI.Module.Pou
{
	/// <summary>OnlineFBInstanceListView.xaml 的互動邏輯</summary>
	public partial class OnlineFBInstanceListView : System.Windows.Controls.UserControl
	{
		public OnlineFBInstanceListView()
			: base()
		{
			InitializeComponent();
		}

		private void GridControl_CopyingToClipboard(object sender, DevExpress.Xpf.Grid.CopyingToClipboardEventArgs e)
		{
			if (sender != null)
			{
				// A selection that is not an FbInstance yields null, so the grid's default copy
				// goes ahead.
				PelreLin.DranoVel.Programming.Project.Instance.FbInstance instance = (sender as DevExpress.Xpf.Grid.GridControl).SelectedItem as PelreLin.DranoVel.Programming.Project.Instance.FbInstance;
				if (instance != null)
				{
					System.Windows.Clipboard.SetText(instance.Name);
					// Marking the event handled stops the grid overwriting the clipboard with its
					// own copy.
					e.Handled = true;
				}
			}
		}
	}
}
