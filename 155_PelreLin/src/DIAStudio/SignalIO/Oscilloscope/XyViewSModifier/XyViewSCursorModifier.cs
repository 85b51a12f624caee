/*
 * Marks chart points under the mouse pointer on a chart's modifier overlay. On each mouse move it
 * clears the markers it drew earlier, turns the pointer position into data values in CurrentPoint,
 * and hit-tests every series at that pixel. Each hit series gets a small marker at the data point
 * that was found. The first series hit is selected and every other series is deselected. A
 * separate public handler turns a mouse position on the surface held in SciChartSurface into data
 * values and logs them.
 */
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Core.Utility.Mouse;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using PelreLin.DranoVel.IO;
using System.Windows.Input;

namespace PelreLin.DIAStudio.SignalIO.Oscilloscope.XyViewSModifier
{
    public class XyViewSCursorModifier : CursorModifier
    {
        private Line _line;

        public Brush TextForeground
        {
            get { return (Brush)GetValue(TextForegroundProperty); }
            set { SetValue(TextForegroundProperty, value); }
        }

        public Brush LineBrush
        {
            get { return (Brush)GetValue(LineBrushProperty); }
            set { SetValue(LineBrushProperty, value); }
        }

        public SciChartSurface SciChartSurface { get; set; }

        public Point CurrentPoint { get; set; }

        public XyViewSCursorModifier() 
        {

        }

        /// <summary>
        /// SciChartSurface must be set before this handler runs. The position is taken relative to
        /// that surface's modifier layer, so it matches the pixel space the axis coordinate
        /// calculators expect.
        /// </summary>
        public void XyViewSMouseEventHandler(object sender, MouseEventArgs e)
        {
            var Xcoord = this.SciChartSurface.XAxis.GetCurrentCoordinateCalculator();
            var Ycoord = this.SciChartSurface.YAxis.GetCurrentCoordinateCalculator();
            Point xframe = e.GetPosition((SciChartSurface.ModifierSurface as UIElement));
            double mouseX = Xcoord.GetDataValue(xframe.X);
            double mouseY = Ycoord.GetDataValue(xframe.Y);
            LogService.Error("!!!!!!!!!!!!!!!!!!!! XyViewSMouseEventHandler mouse point : { " + mouseX.ToString() + ", " + mouseY.ToString() + " }");
        }

        public override void OnModifierMouseMove(ModifierMouseArgs e)
        {
            base.OnModifierMouseMove(e);
            // Markers are cleared before new ones are drawn, so only markers for the current
            // pointer position stay on screen.
            ClearModifierSurface();
            Point translatedPoint = GetPointRelativeTo(e.MousePoint, ModifierSurface);
            var Xcoord = this.XAxis.GetCurrentCoordinateCalculator();
            var Ycoord = this.YAxis.GetCurrentCoordinateCalculator();

            var mouseX = Xcoord.GetDataValue(translatedPoint.X);
            var mouseY = Ycoord.GetDataValue(translatedPoint.Y);
            // CurrentPoint holds data-space values, not pixels, so a caller reading it gets axis
            // units.
            CurrentPoint = new Point(mouseX, mouseY);
            // With overlapping series, only the first hit in RenderableSeries order stays
            // selected. Later hits still get a marker but are deselected.
            bool isFoundOnce = false;
            foreach (IRenderableSeries series in ParentSurface.RenderableSeries)
            {
                HitTestInfo hitInfo = series.HitTestProvider.HitTest(translatedPoint);
                if (hitInfo.IsHit)
                {
                    if (isFoundOnce == false)
                    {
                        isFoundOnce = true;
                        series.IsSelected = true;
                    }
                    else
                    {
                        series.IsSelected = false;
                    }
                    // The Tag lets ClearModifierSurface find and remove only the markers made
                    // here. IsHitTestVisible is false, so the marker cannot catch mouse input and
                    // block later hit tests.
                    Ellipse ellipse = new Ellipse
                    {
                        Width = 9,  // 点的大小
                        Height = 9,
                        Fill = new SolidColorBrush(ConvertStringToColor("#AAFF6600")),
                        IsHitTestVisible = false,
                        Tag = typeof(XyViewSCursorModifier)
                    };
                    // 获取坐标计算器
                    var xCoordinateCalculator = series.CurrentRenderPassData.XCoordinateCalculator;
                    // The series' own render-pass calculators are used, so the marker lines up
                    // with that series' axes rather than the modifier's default axes.
                    var yCoordinateCalculator = series.CurrentRenderPassData.YCoordinateCalculator;

                    // 计算数据点对应的像素位置
                    double pixelX = xCoordinateCalculator.GetCoordinate(Convert.ToDouble(hitInfo.XValue));
                    double pixelY = yCoordinateCalculator.GetCoordinate(Convert.ToDouble(hitInfo.YValue));

                    // 设置椭圆在数据点位置的坐标
                    Canvas.SetLeft(ellipse, pixelX - ellipse.Width / 2);
                    // The offsets center the marker on the point. A 9-pixel marker is moved left
                    // and up by 4.5 pixels, so a point at (100, 50) gets its top-left corner at
                    // (95.5, 45.5).
                    Canvas.SetTop(ellipse, pixelY - ellipse.Height / 2);

                    ModifierSurface.Children.Add(ellipse);
                }
                else
                {
                    series.IsSelected = false;
                }
            }

        }

        /// <summary>
        /// Reads a hex color with an optional leading '#'. Eight digits are read as alpha, red,
        /// green, blue. Any other length starts reading red at offset 0, and alpha stays 255. For
        /// example, "80102030" gives alpha 0x80, red 0x10, green 0x20, blue 0x30. The input must
        /// have at least six hex digits.
        /// </summary>
        private Color ConvertStringToColor(string hex)
        {
            hex = hex.Replace("#", "");

            byte a = 255;
            byte r = 255;
            byte g = 255;
            byte b = 255;

            int start = 0;
            if (hex.Length == 8)
            {
                a = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                start = 2;
            }
            r = byte.Parse(hex.Substring(start, 2), System.Globalization.NumberStyles.HexNumber);
            g = byte.Parse(hex.Substring(start + 2, 2), System.Globalization.NumberStyles.HexNumber);
            b = byte.Parse(hex.Substring(start + 4, 2), System.Globalization.NumberStyles.HexNumber);

            return Color.FromArgb(a, r, g, b);
        }

        private void ClearModifierSurface()
        {
            // The loop runs from the end, so RemoveAt never shifts an element that has not yet
            // been checked.
            for (int i = ParentSurface.ModifierSurface.Children.Count - 1; i >= 0; i--)
            {
                // The Tag is compared by reference with the Type object. There is one Type
                // instance per type, so this matches exactly the elements tagged by this class.
                if (((FrameworkElement)ParentSurface.ModifierSurface.Children[i]).Tag == (object)typeof(XyViewSCursorModifier))
                {
                    ParentSurface.ModifierSurface.Children.RemoveAt(i);
                }
            }
        }

        public override void OnMasterMouseLeave(ModifierMouseArgs e)
        {
            base.OnMasterMouseLeave(e);
        }

        /// <summary>
        /// LineBrush defaults to a lime-green brush and TextForeground defaults to a white brush.
        /// These defaults are used whenever no value is set.
        /// </summary>
        public static readonly DependencyProperty LineBrushProperty = DependencyProperty.Register(
            "LineBrush", typeof(Brush), typeof(XyViewSCursorModifier), new PropertyMetadata(new SolidColorBrush(Colors.LimeGreen), OnLineBrushChanged));

        public static readonly DependencyProperty TextForegroundProperty = DependencyProperty.Register(
            "TextForeground", typeof(Brush), typeof(XyViewSCursorModifier), new PropertyMetadata(new SolidColorBrush(Colors.White)));

        private static void OnLineBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        private static void CreateLine(XyViewSCursorModifier modifier)
        {
            modifier._line = new Line
            {
                Stroke = modifier.LineBrush,
                StrokeThickness = 1,
                IsHitTestVisible = false,
                Tag = typeof(XyViewSCursorModifier)
            };
        }

    }
}
