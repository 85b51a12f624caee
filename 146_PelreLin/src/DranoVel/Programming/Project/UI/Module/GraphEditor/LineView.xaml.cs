/*
 * Minimal view for a line element. It binds a LineViewModel as its DataContext and registers
 * itself as that model's Content. CloseView only clears the DataContext, and SelectAll does
 * nothing.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// LineView.xaml 的交互逻辑
    /// </summary>
    public partial class LineView : UserControl, ISFCGraphView
	{
		public LineView()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Chains to the parameterless constructor so the XAML is loaded before the binding is set.
		/// </summary>
		public LineView(LineViewModel vm)
			: this()
		{
			this.DataContext = vm;
			vm.Content = this;
		}
		public void CloseView()
		{
			this.DataContext = null;
		}
		public void RenderCanvas(DrawingContext drawingContext, bool isRealtimeSynchronization = true)
		{
			base.OnRender(drawingContext);
		}
		public void SelectAll()
		{

		}
	}
}
