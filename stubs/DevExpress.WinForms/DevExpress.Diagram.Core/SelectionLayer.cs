// Stand-in for DevExpress Diagram.Core: a diagram control, and the layer that handles the selection of an item in it.
namespace DevExpress.Diagram.Core
{
    public interface IDiagramControl
    {
        float ZoomFactor { get; set; }
    }

    public interface ISelectionLayerHandler
    {
    }

    public interface ISelectionLayer
    {
        ISelectionLayerHandler CreateSelectionHandler(IDiagramControl diagram);
    }

    /// <summary>The selection handling that a diagram gives an item by default.</summary>
    public class DefaultSelectionLayerHandler : ISelectionLayerHandler
    {
        public DefaultSelectionLayerHandler(IDiagramControl diagram, ISelectionLayer layer)
        {
            Diagram = diagram;
            Layer = layer;
        }

        public IDiagramControl Diagram { get; }
        public ISelectionLayer Layer { get; }
    }
}
