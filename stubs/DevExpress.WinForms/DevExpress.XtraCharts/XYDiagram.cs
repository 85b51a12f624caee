// Stand-in for DevExpress XtraCharts: the XY diagram, its plot area inside the chart and the mapping between
// diagram values and control points.
using System;
using System.Drawing;

namespace DevExpress.XtraCharts
{
    public class DiagramCoordinates
    {
        internal DiagramCoordinates(double argument, double value, bool isEmpty)
        {
            NumericalArgument = argument;
            NumericalValue = value;
            IsEmpty = isEmpty;
        }

        public double NumericalArgument { get; }
        public double NumericalValue { get; }
        public bool IsEmpty { get; }
    }

    public class ControlCoordinates
    {
        internal ControlCoordinates(Point point)
        {
            Point = point;
        }

        public Point Point { get; }
    }

    public class PaneLayoutOptions
    {
        public PaneAutoLayoutMode AutoLayoutMode { get; set; } = PaneAutoLayoutMode.Linear;
    }

    public abstract class Diagram : DevExpress.Charts.Native.IDiagram, System.ComponentModel.ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
        internal ChartControl Owner { get; set; }

        /// <summary>The chart's client area.</summary>
        public Rectangle ChartBounds => Owner?.ClientRectangle ?? Rectangle.Empty;
    }

    public abstract class XYDiagram2D : Diagram
    {
        public RectangleIndents Margins { get; } = new RectangleIndents();

        internal abstract Axis ArgumentAxis { get; }
        internal abstract Axis ValueAxis { get; }

        /// <summary>The plot area: the chart area less the margins, room for the axis labels and the titles.</summary>
        internal Rectangle PlotBounds { get; set; }

        public DiagramCoordinates PointToDiagram(Point p)
        {
            Rectangle plot = PlotBounds;
            if (plot.Width <= 0 || plot.Height <= 0) return new DiagramCoordinates(double.NaN, double.NaN, true);
            double x = ArgumentAxis.Min + (p.X - plot.Left) * (ArgumentAxis.Max - ArgumentAxis.Min) / plot.Width;
            double y = ValueAxis.Min + (plot.Bottom - p.Y) * (ValueAxis.Max - ValueAxis.Min) / plot.Height;
            return new DiagramCoordinates(x, y, !plot.Contains(p));
        }

        public ControlCoordinates DiagramToPoint(double argument, double value)
        {
            Rectangle plot = PlotBounds;
            double x = plot.Left + (argument - ArgumentAxis.Min) * plot.Width / (ArgumentAxis.Max - ArgumentAxis.Min);
            double y = plot.Bottom - (value - ValueAxis.Min) * plot.Height / (ValueAxis.Max - ValueAxis.Min);
            return new ControlCoordinates(new Point(ToPixel(x), ToPixel(y)));
        }

        static int ToPixel(double v) => double.IsNaN(v) ? 0 : (int)Math.Round(Math.Max(-100000, Math.Min(100000, v)));
    }

    public class XYDiagram : XYDiagram2D
    {
        public AxisX AxisX { get; } = new AxisX();
        public AxisY AxisY { get; } = new AxisY();
        public PaneLayoutOptions PaneLayout { get; } = new PaneLayoutOptions();

        internal override Axis ArgumentAxis => AxisX;
        internal override Axis ValueAxis => AxisY;
    }
}
