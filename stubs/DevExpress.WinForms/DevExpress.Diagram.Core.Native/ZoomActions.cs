// Stand-in for DevExpress Diagram.Core.Native: zooms a diagram.
namespace DevExpress.Diagram.Core.Native
{
    public static class ZoomActions
    {
        public static void SetZoom(IDiagramControl diagram, double zoomFactor)
        {
            diagram.ZoomFactor = (float)zoomFactor;
        }
    }
}
