/*
 * WPF user control whose code-behind only loads its XAML layout.
 */
using System.Windows.Controls;

namespace PelreLin.DranoVel.VariableTable
{
	/// <summary>
	/// EcamInitialValueView.xaml 的互動邏輯
	/// </summary>
	public partial class EcamInitialValueView : UserControl
	{
		public EcamInitialValueView()
		{
			// Builds the elements declared in the XAML.
			InitializeComponent();
		}
	}
}
