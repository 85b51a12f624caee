// Stand-in for DevExpress XtraCharts: hit information and the arguments of the chart's events.
using System;
using System.Drawing;
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraCharts
{
    public class ChartHitInfo
    {
        internal ChartHitInfo(Point hitPoint, bool inChart, bool inDiagram, Series series, SeriesPoint seriesPoint)
        {
            HitPoint = hitPoint;
            InChart = inChart;
            InDiagram = inDiagram;
            Series = series;
            SeriesPoint = seriesPoint;
        }

        public Point HitPoint { get; }
        public bool InChart { get; }
        public bool InDiagram { get; }
        public Series Series { get; }
        public SeriesPoint SeriesPoint { get; }
    }

    public class HotTrackEventArgs : EventArgs
    {
        public HotTrackEventArgs(ChartHitInfo hitInfo)
        {
            HitInfo = hitInfo;
        }

        public ChartHitInfo HitInfo { get; }
        public object Object => (object)HitInfo.SeriesPoint ?? HitInfo.Series;
        public bool Cancel { get; set; }
    }

    public delegate void HotTrackEventHandler(object sender, HotTrackEventArgs e);

    public class CustomPaintEventArgs : EventArgs
    {
        public CustomPaintEventArgs(Graphics graphics, Rectangle bounds)
        {
            Graphics = graphics;
            Bounds = bounds;
        }

        public Graphics Graphics { get; }
        public Rectangle Bounds { get; }
    }

    public class DXCustomPaintEventArgs : CustomPaintEventArgs
    {
        public DXCustomPaintEventArgs(Graphics graphics, Rectangle bounds) : base(graphics, bounds)
        {
            Cache = new GraphicsCache(graphics);
        }

        public GraphicsCache Cache { get; }
    }

    public delegate void CustomPaintEventHandler(object sender, CustomPaintEventArgs e);

    public class AxisLabelItem
    {
        internal AxisLabelItem(Axis axis, double value, string text)
        {
            Axis = axis;
            AxisValue = value;
            Text = text;
        }

        public Axis Axis { get; }
        public object AxisValue { get; }
        public string Text { get; set; }
        public Color TextColor { get; set; } = Color.Black;
    }

    public class CustomDrawAxisLabelEventArgs : EventArgs
    {
        public CustomDrawAxisLabelEventArgs(AxisLabelItem item)
        {
            Item = item;
        }

        public AxisLabelItem Item { get; }
    }

    public delegate void CustomDrawAxisLabelEventHandler(object sender, CustomDrawAxisLabelEventArgs e);
}
