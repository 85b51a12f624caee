// Stand-in for DevExpress XtraCharts: how a series is drawn, as lines (LineSeriesView) or as markers (PointSeriesView).
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraCharts
{
    public abstract class SeriesViewBase : System.ComponentModel.ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
        public Color Color { get; set; } = Color.SteelBlue;
        public bool ColorEach { get; set; }
        public Shadow Shadow { get; } = new Shadow();
        public XYMarkerWidenAnimation SeriesPointAnimation { get; set; }
    }

    public class PointSeriesView : SeriesViewBase
    {
        public Marker PointMarkerOptions { get; } = new Marker { Kind = MarkerKind.Circle, Size = 8 };
    }

    public class LineSeriesView : SeriesViewBase
    {
        public LineStyle LineStyle { get; } = new LineStyle();
        public DefaultBoolean MarkerVisibility { get; set; } = DefaultBoolean.Default;
        public Marker LineMarkerOptions { get; } = new Marker { Size = 6 };
        public EmptyPointOptions EmptyPointOptions { get; } = new EmptyPointOptions();
        public XYSeriesUnwindAnimation SeriesAnimation { get; set; }
    }
}
