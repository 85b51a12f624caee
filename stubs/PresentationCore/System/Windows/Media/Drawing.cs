// Stand-in for WPF's drawing types (PresentationCore), at run time under Mono only: brushes, pens,
// geometries and text keep what they are given, so the ladder model's shapes can be made; nothing is drawn.
namespace System.Windows.Media
{
    public abstract class Brush
    {
        public double Opacity { get; set; } = 1;
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush()
        {
        }

        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }

        public void Freeze()
        {
        }
    }

    public class Pen
    {
        public Pen()
        {
        }

        public Pen(Brush brush, double thickness)
        {
            Brush = brush;
            Thickness = thickness;
        }

        public Brush Brush { get; set; }

        public double Thickness { get; set; }

        public DoubleCollection DashStyle { get; set; }
    }

    public class DoubleCollection : System.Collections.Generic.List<double>
    {
        public DoubleCollection()
        {
        }

        public DoubleCollection(System.Collections.Generic.IEnumerable<double> collection) : base(collection)
        {
        }
    }

    public abstract class Geometry
    {
        public static Geometry Empty => new RectangleGeometry();
    }

    public class RectangleGeometry : Geometry
    {
        public RectangleGeometry()
        {
        }

        public RectangleGeometry(Rect rect)
        {
            Rect = rect;
        }

        public Rect Rect { get; set; }
    }

    /// <summary>Takes the drawing calls of a shape's rendering; nothing is drawn under Mono.</summary>
    public abstract class DrawingContext
    {
        public virtual void DrawLine(Pen pen, Point point0, Point point1)
        {
        }

        public virtual void DrawRectangle(Brush brush, Pen pen, Rect rectangle)
        {
        }

        public virtual void DrawText(FormattedText formattedText, Point origin)
        {
        }

        public virtual void DrawImage(ImageSource imageSource, Rect rectangle)
        {
        }
    }
}
