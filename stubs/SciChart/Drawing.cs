// Stand-in for SciChart WPF: the drawing contracts that custom series and point markers draw through.
// Nothing is drawn: the stand-in chart never renders.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace SciChart.Drawing.Common
{
    public interface IPen2D : IDisposable
    {
    }

    public interface IBrush2D : IDisposable
    {
    }

    public interface IPathDrawingContext : IDisposable
    {
        IPathDrawingContext MoveTo(double x, double y);
    }

    public interface IRenderContext2D
    {
        IBrush2D CreateBrush(Color color);

        IPen2D CreatePen(Color color, bool antiAliasing, float strokeThickness, double opacity = 1, double[] strokeDashArray = null);

        void FillPolygon(IBrush2D brush, IEnumerable<Point> points);

        void DrawLines(IPen2D pen, IEnumerable<Point> points);

        IPathDrawingContext BeginLine(IPen2D pen, double startX, double startY);
    }
}

namespace SciChart.Drawing.Extensions
{
    public static class ColorExtensions
    {
        public static Color DrawingColorToMediaColor(this System.Drawing.Color color)
        {
            return Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
