/*
 * Draws every marker center as a filled, outlined diamond: a closed five-vertex polygon around the
 * center is filled with the Fill brush and traced with the Stroke pen, using the marker's
 * AntiAliasing and StrokeThickness.
 */
using SciChart.Charting.Visuals.PointMarkers;
using SciChart.Drawing.Common;
using System.Collections.Generic;
using System.Windows;

namespace PelreLin.DranoVel.SignalIO.PointMarker
{
    public class DiamondPointMarker : BasePointMarker
    {
        public DiamondPointMarker() : base() { }

        public override void Draw(IRenderContext2D context, IEnumerable<Point> centers)
        {
            var brush = context.CreateBrush(this.Fill);
            var pen = context.CreatePen(this.Stroke, this.AntiAliasing, (float)this.StrokeThickness);

            // Width and Height are scaled by 10 and used as half-extents. With Width 1, the left
            // and right vertices sit 10 pixels from the center, so the diamond is 20 pixels wide.
            float width = (float)(this.Width * 10);
            float height = (float)(this.Height * 10);

            foreach (Point pt in centers)
            {
                double pointMarkerY_Top = pt.Y - height;
                double pointMarkerY_Bot = pt.Y + height;
                double pointMarkerX_Left = pt.X - width;
                double pointMarkerX_Right = pt.X + width;

                // The top vertex is repeated at the end so DrawLines closes the outline;
                // FillPolygon is given the same array.
                Point[] diamondPoints = new[]
                {
                    new Point(pt.X, pointMarkerY_Top),        // 상단 꼭지점
                    new Point(pointMarkerX_Right,  pt.Y),      // 우측 꼭지점
                    new Point(pt.X, pointMarkerY_Bot),        // 하단 꼭지점
                    new Point(pointMarkerX_Left,   pt.Y),        // 좌측 꼭지점
                    new Point(pt.X, pointMarkerY_Top),        // 상단 꼭지점
                };

                context.FillPolygon(brush, diamondPoints);
                context.DrawLines(pen, diamondPoints);
            }
        }
    }
}
