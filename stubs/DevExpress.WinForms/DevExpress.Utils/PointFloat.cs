// Stand-in for DevExpress Utils: a point with float coordinates.
namespace DevExpress.Utils
{
    public struct PointFloat
    {
        public PointFloat(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }
        public float Y { get; set; }

        // The diagram positions that the network views read as WPF points (009).
        public static implicit operator System.Windows.Point(PointFloat point) => new System.Windows.Point(point.X, point.Y);
    }
}
