/*
 * Code-behind for the device resource view. After loading its XAML layout, it gives the control a
 * new PlcDeviceResourceViewModel as its data context.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using DevExpress.Xpf.Grid;
using System.Runtime.CompilerServices;
using System.Windows;
using DevExpress.Xpf.Editors;

namespace PelreLin.DranoVel.PLC.Function
{
	/// <summary>
	/// Interaction logic for PlcDeviceResourceView.xaml
	/// </summary>
	public partial class PlcDeviceResourceView : System.Windows.Controls.UserControl
	{
		public PlcDeviceResourceView()
		{
			InitializeComponent();
			base.DataContext = new PlcDeviceResourceViewModel();
		}
	}
}
