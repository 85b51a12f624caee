using System.Linq;
using System.Windows;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// The element of the print diagram that draws the ladder networks of the print data: every object of
    /// every network that renders itself, drawn in place.
    /// </summary>
    public class LadderPrintRenderCalculator : FrameworkElement
    {
        GraphicProgCanvasData canvasData;
        LadderDiagramControlViewModel owner;

        public LadderPrintRenderCalculator(long id, LadderDiagramControlViewModel owner)
        {
            ID = id;
            this.owner = owner;
        }

        public long ID { get; private set; }

        public void SetCanvasData(GraphicProgCanvasData data)
        {
            canvasData = data;
            InvalidateVisual();
        }

        public void OnClosed()
        {
            canvasData = null;
            owner = null;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (canvasData == null)
                return;
            foreach (NetworkCanvasData network in canvasData.networks.OfType<NetworkCanvasData>())
                foreach (IRendering item in network.BackgroundObjs().Concat(network.BlockObjs()).OfType<IRendering>())
                    item.RenderCanvas(drawingContext);
        }
    }
}
