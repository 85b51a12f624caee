/*
 * Code-behind for a stop element of the graph editor. The view binds to its StopViewModel and
 * gives that model a back-reference to itself through Content. CloseView removes both links,
 * RenderCanvas draws through the base OnRender, and SelectAll does nothing.
 */
namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

    public partial class StopView : UserControl, ISFCGraphView, IRendering
    {
        private StopViewModel viewModel;

        public StopView(StopViewModel viewModel)
        {
            this.InitializeComponent();
            this.DataContext = viewModel;
            this.viewModel = viewModel;
            this.viewModel.Content = this;
        }

        public void CloseView()
        {
            // After both references are cleared, the view model no longer reaches this view
            // through Content or through binding.
            this.viewModel = null;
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
