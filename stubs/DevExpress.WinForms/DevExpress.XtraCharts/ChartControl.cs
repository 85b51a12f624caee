// Stand-in for DevExpress XtraCharts: a chart control that draws an XY diagram (grid, axis labels, constant lines,
// line and point series, titles, annotations) with GDI+, hit-tests its points and raises the chart events.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraCharts
{
    public class ChartControl : Control, ISupportInitialize
    {
        const int HitRadius = 6;
        Diagram diagram = new XYDiagram();

        public ChartControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            Series = new SeriesCollection(this);
            diagram.Owner = this;
            BackColor = Color.White;
        }

        public event HotTrackEventHandler ObjectHotTracked;
        public event CustomDrawAxisLabelEventHandler CustomDrawAxisLabel;
        public event CustomPaintEventHandler CustomPaint;

        public SeriesCollection Series { get; }
        public AnnotationRepository AnnotationRepository { get; } = new AnnotationRepository();
        public ChartTitleCollection Titles { get; } = new ChartTitleCollection();
        public Legend Legend { get; } = new Legend();
        public bool AutoLayout { get; set; } = true;
        public DefaultBoolean CrosshairEnabled { get; set; } = DefaultBoolean.Default;

        public Series[] SeriesSerializable
        {
            get { return Series.ToArray(); }
            set { Series.Clear(); Series.AddRange(value); }
        }

        public Diagram Diagram
        {
            get { return diagram; }
            set { diagram = value; if (diagram != null) diagram.Owner = this; Invalidate(); }
        }

        public void BeginInit() { }

        public void EndInit() => Invalidate();

        XYDiagram2D XY => diagram as XYDiagram2D;

        IEnumerable<Series> VisibleSeries => Series.Where(s => s.Visible);

        public ChartHitInfo CalcHitInfo(Point point, bool useHitTestRadius)
        {
            bool inChart = ClientRectangle.Contains(point);
            XYDiagram2D xy = XY;
            if (xy == null) return new ChartHitInfo(point, inChart, false, null, null);
            Layout(xy);
            bool inDiagram = xy.PlotBounds.Contains(point);
            int radius = useHitTestRadius ? HitRadius : 0;
            foreach (Series series in VisibleSeries.Reverse())
            {
                foreach (SeriesPoint p in series.Points)
                {
                    if (p.IsEmpty) continue;
                    Point at = xy.DiagramToPoint(p.NumericalArgument, p.Values[0]).Point;
                    if (Math.Abs(at.X - point.X) <= radius && Math.Abs(at.Y - point.Y) <= radius)
                        return new ChartHitInfo(point, inChart, inDiagram, series, p);
                }
            }
            return new ChartHitInfo(point, inChart, inDiagram, null, null);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            ObjectHotTracked?.Invoke(this, new HotTrackEventArgs(CalcHitInfo(e.Location, true)));
        }

        /// <summary>Fits the axes to the visible data and places the plot area.</summary>
        void Layout(XYDiagram2D xy)
        {
            var points = VisibleSeries.SelectMany(s => s.Points).Where(p => !p.IsEmpty).ToList();
            xy.ArgumentAxis.Fit(points.Count == 0 ? double.PositiveInfinity : points.Min(p => p.NumericalArgument),
                                points.Count == 0 ? double.NegativeInfinity : points.Max(p => p.NumericalArgument));
            xy.ValueAxis.Fit(points.Count == 0 ? double.PositiveInfinity : points.Min(p => p.Values[0]),
                             points.Count == 0 ? double.NegativeInfinity : points.Max(p => p.Values[0]));
            int left = xy.Margins.Left + (xy.ValueAxis.Visibility == DefaultBoolean.False ? 0 : 60);
            int bottom = xy.Margins.Bottom + (xy.ArgumentAxis.Visibility == DefaultBoolean.False ? 0 : 20);
            foreach (ChartTitle title in Titles.Where(t => t.Visible))
            {
                if (title.Dock == ChartTitleDockStyle.Left) left += Font.Height + title.Indent;
                if (title.Dock == ChartTitleDockStyle.Bottom) bottom += Font.Height + title.Indent;
            }
            int top = xy.Margins.Top + 5 + Titles.Count(t => t.Visible && t.Dock == ChartTitleDockStyle.Top) * (Font.Height + 5);
            int right = xy.Margins.Right + 10;
            xy.PlotBounds = new Rectangle(left, top, Math.Max(1, Width - left - right), Math.Max(1, Height - top - bottom));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            XYDiagram2D xy = XY;
            if (xy != null)
            {
                Layout(xy);
                DrawAxes(g, xy);
                foreach (Series series in VisibleSeries) DrawSeries(g, xy, series);
            }
            DrawTitles(g);
            foreach (TextAnnotation annotation in AnnotationRepository.OfType<TextAnnotation>().Where(a => a.Visible))
            {
                var indents = (annotation.ShapePosition as FreePosition)?.InnerIndents ?? new RectangleIndents();
                g.DrawString(annotation.Text, Font, Brushes.Black, indents.Left, indents.Top);
            }
            CustomPaint?.Invoke(this, new DXCustomPaintEventArgs(g, ClientRectangle));
        }

        void DrawAxes(Graphics g, XYDiagram2D xy)
        {
            Rectangle plot = xy.PlotBounds;
            using (var gridPen = new Pen(Color.LightGray))
            {
                foreach (Axis axis in new[] { xy.ArgumentAxis, xy.ValueAxis })
                {
                    bool isX = axis == xy.ArgumentAxis;
                    double step = axis.GridStep();
                    double offset = axis.NumericScaleOptions.AutoGrid ? 0 : axis.NumericScaleOptions.GridOffset;
                    for (double v = Math.Ceiling((axis.Min - offset) / step) * step + offset; v <= axis.Max + step * 1e-9; v += step)
                    {
                        Point at = isX ? xy.DiagramToPoint(v, xy.ValueAxis.Min).Point : xy.DiagramToPoint(xy.ArgumentAxis.Min, v).Point;
                        if (axis.GridLines.Visible || !isX)
                        {
                            if (isX) g.DrawLine(gridPen, at.X, plot.Top, at.X, plot.Bottom);
                            else g.DrawLine(gridPen, plot.Left, at.Y, plot.Right, at.Y);
                        }
                        if (axis.Visibility == DefaultBoolean.False) continue;
                        var item = new AxisLabelItem(axis, v, axis.Label.Format(v));
                        CustomDrawAxisLabel?.Invoke(this, new CustomDrawAxisLabelEventArgs(item));
                        SizeF size = g.MeasureString(item.Text, Font);
                        using (var brush = new SolidBrush(item.TextColor))
                        {
                            if (isX) g.DrawString(item.Text, Font, brush, at.X - size.Width / 2, plot.Bottom + 2);
                            else g.DrawString(item.Text, Font, brush, plot.Left - size.Width - 2, at.Y - size.Height / 2);
                        }
                    }
                    foreach (ConstantLine line in axis.ConstantLines.Where(l => l.Visible && l.AxisValue != null))
                    {
                        double value = Convert.ToDouble(line.AxisValue);
                        using (Pen pen = line.LineStyle.CreatePen(line.Color))
                        {
                            Point at = isX ? xy.DiagramToPoint(value, 0).Point : xy.DiagramToPoint(0, value).Point;
                            if (isX) g.DrawLine(pen, at.X, plot.Top, at.X, plot.Bottom);
                            else g.DrawLine(pen, plot.Left, at.Y, plot.Right, at.Y);
                        }
                    }
                }
            }
            g.DrawRectangle(Pens.Gray, plot);
        }

        void DrawSeries(Graphics g, XYDiagram2D xy, Series series)
        {
            var points = series.Points;
            var clip = g.Clip;
            g.SetClip(Rectangle.Inflate(xy.PlotBounds, HitRadius, HitRadius));
            if (series.View is LineSeriesView line)
            {
                bool connect = line.EmptyPointOptions.ProcessPoints == ProcessEmptyPointsMode.Connect;
                using (Pen pen = line.LineStyle.CreatePen(line.Color))
                {
                    Point? last = null;
                    foreach (SeriesPoint p in points)
                    {
                        if (p.IsEmpty) { if (!connect) last = null; continue; }
                        Point at = xy.DiagramToPoint(p.NumericalArgument, p.Values[0]).Point;
                        if (last.HasValue) g.DrawLine(pen, last.Value, at);
                        last = at;
                    }
                }
                if (line.MarkerVisibility == DefaultBoolean.True)
                    foreach (SeriesPoint p in points.Where(p => !p.IsEmpty)) DrawMarker(g, xy, p, line.LineMarkerOptions, line.Color);
            }
            else if (series.View is PointSeriesView pointView)
            {
                foreach (SeriesPoint p in points.Where(p => !p.IsEmpty)) DrawMarker(g, xy, p, pointView.PointMarkerOptions, pointView.Color);
            }
            g.Clip = clip;
        }

        static void DrawMarker(Graphics g, XYDiagram2D xy, SeriesPoint p, Marker marker, Color viewColor)
        {
            Point at = xy.DiagramToPoint(p.NumericalArgument, p.Values[0]).Point;
            var bounds = new Rectangle(at.X - marker.Size / 2, at.Y - marker.Size / 2, marker.Size, marker.Size);
            using (var fill = new SolidBrush(marker.Color.IsEmpty ? viewColor : marker.Color))
            using (var border = new Pen(marker.BorderColor.IsEmpty ? viewColor : marker.BorderColor))
            {
                if (marker.Kind == MarkerKind.Circle) { g.FillEllipse(fill, bounds); g.DrawEllipse(border, bounds); }
                else { g.FillRectangle(fill, bounds); g.DrawRectangle(border, bounds); }
            }
        }

        void DrawTitles(Graphics g)
        {
            foreach (ChartTitle title in Titles.Where(t => t.Visible && !string.IsNullOrEmpty(t.Text)))
            {
                SizeF size = g.MeasureString(title.Text, Font);
                switch (title.Dock)
                {
                    case ChartTitleDockStyle.Left:
                        var state = g.Save();
                        g.TranslateTransform(title.Indent, (Height + size.Width) / 2);
                        g.RotateTransform(-90);
                        g.DrawString(title.Text, Font, Brushes.Black, 0, 0);
                        g.Restore(state);
                        break;
                    case ChartTitleDockStyle.Bottom:
                        g.DrawString(title.Text, Font, Brushes.Black, (Width - size.Width) / 2, Height - size.Height - title.Indent);
                        break;
                    default:
                        g.DrawString(title.Text, Font, Brushes.Black, (Width - size.Width) / 2, title.Indent);
                        break;
                }
            }
        }
    }
}
