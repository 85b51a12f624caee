using DevExpress.Diagram.Core;
namespace Obledex.Diagram.Base.NetworkView
{
    /// <summary>
    /// A new instance on each access, so every connector gets its own selection layer.
    /// </summary>
    public sealed class UniqueSelectionLayer : ISelectionLayer
    {
        private UniqueSelectionLayer() { }
        public static ISelectionLayer NewInstance { get { return new UniqueSelectionLayer(); } }

        ISelectionLayerHandler ISelectionLayer.CreateSelectionHandler(IDiagramControl diagram) => new DefaultSelectionLayerHandler(diagram, null);
    }
}
