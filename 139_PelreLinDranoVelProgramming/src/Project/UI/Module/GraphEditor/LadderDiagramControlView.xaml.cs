/*
 * Hosts a ladder diagram in a WPF user control; the factory hands the view to the main diagram
 * control and assigns a view model built around the view.
 */
using PelreLin.DranoVel.Programming.Project.UI;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
	/// <summary>
	/// Interaction logic for LadderDiagramControlView.xaml
	/// </summary>
	public partial class LadderDiagramControlView : UserControl, IRenderEventObject
	{
		public static LadderDiagramControlView Create()
		{
			var view = new LadderDiagramControlView();
			// The view passes itself to the diagram control as an IRenderEventObject before its
			// view model exists.
			view.MainDiagramControl.SetRenderEvent(view);
			view.DataContext = new LadderDiagramControlViewModel(view);
			var viewModel = view.DataContext;
			return view;
		}

		#region ctor
		public LadderDiagramControlView()
		{
			this.InitializeComponent();
		}
		#endregion
		#region IDoRenderEvent
		/// <summary>
		/// These lifecycle and rendering callbacks have empty bodies, so calling them does nothing.
		/// </summary>
		public void Dispose()
		{
		}
		public void OnClosed()
		{
		}
		public void UpdateDiagramsLayout()
		{
		}
		#endregion
		#region IRenderEventObject
		public void EndRendering()
		{
		}

		#endregion
	}
}
