/*
 * Code-behind that initialises the control from its XAML, then gives it a new
 * SystemErrorInfoViewModel as its data context.
 */
using PelreLin.DranoVel.Programming.Modules.Document;
using System.Windows;
using System.Windows.Controls;
namespace PelreLin.DranoVel.Programming.Modules.Document
{
	/// <summary>
	/// SystemErrorInfoView.xaml 的交互逻辑
	/// </summary>
	public partial class SystemErrorInfoView: UserControl
	{
		public SystemErrorInfoView()
		{
			this.InitializeComponent();

			this.DataContext = new SystemErrorInfoViewModel();
		}
	}
}
