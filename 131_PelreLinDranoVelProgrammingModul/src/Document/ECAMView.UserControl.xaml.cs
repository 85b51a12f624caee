/*
 * Code-behind that builds the control from its XAML, then sets a newly created ECAMViewModel as
 * its data context.
 */
using PelreLin.DranoVel.Programming.Modules.Document;
using System.Windows;
using System.Windows.Controls;
namespace PelreLin.DranoVel.Programming.Modules.Document
{
	/// <summary>
	/// ECAMView.xaml 的交互逻辑
	/// </summary>
	public partial class ECAMView : UserControl
	{
		public ECAMView()
		{
			this.InitializeComponent();

			this.DataContext = new ECAMViewModel();
		}
	}
}
