// Stand-in for DevExpress XtraCharts: the small option objects of views, axes and annotations.
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Utils;

namespace DevExpress.XtraCharts
{
    public class LineStyle
    {
        public int Thickness { get; set; } = 1;
        public DashStyle DashStyle { get; set; } = DashStyle.Solid;
        public LineJoin LineJoin { get; set; } = LineJoin.Miter;

        internal Pen CreatePen(Color color)
        {
            var pen = new Pen(color, Thickness) { LineJoin = LineJoin };
            switch (DashStyle)
            {
                case DashStyle.Dash: pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash; break;
                case DashStyle.Dot: pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot; break;
                case DashStyle.DashDot: pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot; break;
                case DashStyle.DashDotDot: pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot; break;
            }
            return pen;
        }
    }

    public class Shadow
    {
        public bool Visible { get; set; }
        public int Size { get; set; } = 2;
    }

    public class Marker
    {
        public Color BorderColor { get; set; } = Color.Empty;
        public Color Color { get; set; } = Color.Empty;
        public MarkerKind Kind { get; set; } = MarkerKind.Circle;
        public int Size { get; set; } = 8;
    }

    public class EmptyPointOptions
    {
        public ProcessEmptyPointsMode ProcessPoints { get; set; } = ProcessEmptyPointsMode.Skip;
    }

    public class RectangleIndents
    {
        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }
    }

    public class BorderOptions
    {
        public Color Color { get; set; } = Color.Empty;
    }

    public class SeriesAnimationBase
    {
        public bool Enabled { get; set; } = true;
        public System.TimeSpan Duration { get; set; }
    }

    public class XYSeriesUnwindAnimation : SeriesAnimationBase
    {
    }

    public class XYMarkerWidenAnimation : SeriesAnimationBase
    {
    }

    public class Legend
    {
        public string Name { get; set; } = string.Empty;
        public Size MarkerSize { get; set; }
        public DefaultBoolean Visibility { get; set; } = DefaultBoolean.Default;
    }

    public class ChartTitle
    {
        public string Text { get; set; } = string.Empty;
        public ChartTitleDockStyle Dock { get; set; } = ChartTitleDockStyle.Top;
        public int Indent { get; set; } = 5;
        public bool Visible { get; set; } = true;
    }

    public class ChartTitleCollection : System.Collections.ObjectModel.Collection<ChartTitle>
    {
        public void AddRange(ChartTitle[] titles)
        {
            foreach (ChartTitle title in titles) Add(title);
        }
    }
}
