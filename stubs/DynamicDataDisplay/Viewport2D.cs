// Stand-in for DynamicDataDisplay: the part of the data space that a chart shows (kept, not drawn).
namespace Microsoft.Research.DynamicDataDisplay
{
    public struct DataRect
    {
        public DataRect(double xMin, double yMin, double width, double height)
        {
            XMin = xMin;
            YMin = yMin;
            Width = width;
            Height = height;
        }

        public double XMin { get; }

        public double YMin { get; }

        public double Width { get; }

        public double Height { get; }
    }

    public class Viewport2D
    {
        public DataRect Visible { get; set; }
    }
}
