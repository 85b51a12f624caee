/*
 * Draws a series as one polyline through its points in the Stroke color. When a point marker is
 * set, it also puts small fixed-size WhiteSmoke diamonds on the first and last points and, if
 * IsShowArrow is true, a two-stroke arrowhead at the last point. The arrow's direction comes from
 * getArrowEndPoint, which walks back from the last point to the nearest earlier point more than
 * 0.1 data units away, so repeated trailing points don't collapse it. CalculateArrow then turns a
 * 10-pixel vector by ±22.5 degrees to draw the barbs. isLock guards the arrow block while it runs,
 * and isShowLog gates diagnostic logging through LogService.Error.
 */
using PelreLin.DranoVel.IO;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Data.Model;
using SciChart.Drawing.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace PelreLin.DranoVel.SignalIO.RenderableSeries
{
    public class CustomLinesRenderableSeries : CustomRenderableSeries
    {
        /// <summary>
        /// 루프문 실행 중일 때 에러 발생 방지 코드
        /// </summary>
        private bool isLock = false;

        /// <summary>
        /// 로그 출력 설정
        /// </summary>
        private bool isShowLog = false;

        /// <summary>
        /// Has an effect only when a point marker is set, because Draw checks it inside the
        /// GetPointMarker branch.
        /// </summary>
        public bool IsShowArrow
        {
            get;
            set;
        }

        protected override void Draw(IRenderContext2D renderContext, IRenderPassData renderPassData)
        {
            // The polyline, end markers and arrow are drawn after the base call, so they land on
            // top of whatever it draws.
            base.Draw(renderContext, renderPassData);

            var dataPointSeries = renderPassData.PointSeries;
            var xCoordinateCalculator = renderPassData.XCoordinateCalculator;
            var yCoordinateCalculator = renderPassData.YCoordinateCalculator;

            // An empty series returns here, before element 0 is read below.
            if (dataPointSeries.Count == 0)
                return;

            double x = xCoordinateCalculator.GetCoordinate(dataPointSeries.XValues[0]);
            double y = yCoordinateCalculator.GetCoordinate(dataPointSeries.YValues[0]);

            // This pen is always anti-aliased, whatever the AntiAliasing property says. Disposing
            // the pen and the line context ends the polyline.
            using (var pen = renderContext.CreatePen(this.Stroke, true, (float)this.StrokeThickness, 1, null))
            {
                using (var linesGeometryContext = renderContext.BeginLine(pen, x, y))
                {
                    // Each MoveTo extends the line begun at point 0 to point i, in data order.
                    // With a single point, nothing is added after the start.
                    for (int i = 1; i < dataPointSeries.Count; i++)
                    {
                        double x1 = xCoordinateCalculator.GetCoordinate(dataPointSeries.XValues[i]);
                        double y1 = yCoordinateCalculator.GetCoordinate(dataPointSeries.YValues[i]);

                        linesGeometryContext.MoveTo(x1, y1);
                    }
                }
            }

            if (this.GetPointMarker() != null)
            {
                // These end markers use DrawPoint's 3-pixel diamonds, not the assigned marker.
                // With one point, both calls mark the same spot.
                DrawPoint(renderContext, Colors.WhiteSmoke, xCoordinateCalculator.GetCoordinate(dataPointSeries.XValues[0]), yCoordinateCalculator.GetCoordinate(dataPointSeries.YValues[0]));
                DrawPoint(renderContext, Colors.WhiteSmoke, xCoordinateCalculator.GetCoordinate(dataPointSeries.XValues[dataPointSeries.Count - 1]), yCoordinateCalculator.GetCoordinate(dataPointSeries.YValues[dataPointSeries.Count - 1]));

                // isLock is set for the duration of the arrow block and cleared at its end. A Draw
                // that finds it set skips the arrow.
                if (this.IsShowArrow && !this.isLock)
                {
                    this.isLock = true;

                    if (this.isShowLog)
                    {
                        LogService.Error("================== IsShowArrow ====================");

                        for (int i = 0; i < dataPointSeries.Count; i++)
                        {
                            double x1 = xCoordinateCalculator.GetCoordinate(dataPointSeries.XValues[i]);
                            double y1 = yCoordinateCalculator.GetCoordinate(dataPointSeries.YValues[i]);
                            LogService.Error(string.Format("index {0} : ({1}, {2})", i, x1, y1));
                        }
                    }

                    // 선의 끝점
                    int endIndex = this.getArrowEndPoint(dataPointSeries);

                    // -1 means fewer than two points, or every earlier point lies within 0.1 of
                    // the last one.
                    if (endIndex != -1)
                    {
                        // p1 is the tail of the arrow direction, and p2, the last point, is its
                        // tip.
                        Point p1 = new Point(xCoordinateCalculator.GetCoordinate(dataPointSeries.XValues[endIndex]), yCoordinateCalculator.GetCoordinate(dataPointSeries.YValues[endIndex]));
                        Point p2 = new Point(xCoordinateCalculator.GetCoordinate(dataPointSeries.XValues[dataPointSeries.Count - 1]), yCoordinateCalculator.GetCoordinate(dataPointSeries.YValues[dataPointSeries.Count - 1]));

                        if (this.isShowLog)
                        {
                            LogService.Error(string.Format("end_index : {0}", endIndex));
                            LogService.Error(string.Format("p1 : ({0}, {1})", p1.X, p1.Y));
                            LogService.Error(string.Format("p2 : ({0}, {1})", p2.X, p2.Y));
                        }

                        // If both points map to the same pixel, the direction vector is zero and
                        // cannot be normalized, so no arrow is drawn.
                        if (p1.X != p2.X || p1.Y != p2.Y)
                        {
                            // 10 is the length of each barb, in pixels.
                            this.CalculateArrow(renderContext, p1, p2, 10);
                        }
                    }

                    this.isLock = false;
                }
            }
        }

        /// <summary>
        /// 선의 끝점의 인덱스
        /// </summary>
        /// <param name="dataPointSeries"></param>
        /// <returns></returns>
        private int getArrowEndPoint(IPointSeries dataPointSeries)
        {
            // 개수가 2개 미만이면
            if (dataPointSeries.Count < 2)
            {
                return -1;
            }

            // 개수가 2개면
            if (dataPointSeries.Count == 2)
            {
                // With exactly two points, point 0 is returned without the 0.1 distance test.
                // Coincident points are then caught by the pixel comparison in Draw.
                return 0;
            }

            // 마지막 점
            double lastPointX = dataPointSeries.XValues[(dataPointSeries.Count - 1)];
            double lastPointY = dataPointSeries.YValues[(dataPointSeries.Count - 1)];

            // 마지막 점에서 점 사이 거리
            double distanceGapX;
            double distanceGapY;

            // Arrow를 그리는 선의 끝점 인덱스
            int endIndex;

            // Example: points (0,0), (5,5), (5.05,5), (5,5). The last point is (5,5). Index 2 is
            // 0.05 away and index 1 is 0 away, so both are skipped; index 0 is about 7.07 away, so
            // 0 is returned.
            for (endIndex = dataPointSeries.Count - 2; endIndex > -1; endIndex--)
            {
                // 마지막 점에서 점 사이의 거리
                distanceGapX = lastPointX - dataPointSeries.XValues[endIndex];
                distanceGapY = lastPointY - dataPointSeries.YValues[endIndex];

                if (Math.Sqrt((distanceGapX * distanceGapX) + (distanceGapY * distanceGapY)) > 0.1)
                    break;
            }

            // If no point is far enough, the loop ends with endIndex at -1.
            return endIndex;
        }

        private void CalculateArrow(IRenderContext2D renderContext, Point pt1, Point pt2, int ArrowLength)
        {
            if (this.isShowLog)
            {
                LogService.Error("******************** CalculateArrow ***********************");
            }

            //각도
            double angle = 45;

            Matrix rotateMatrix = new Matrix();

            // The vector runs from the tip back toward the tail, so the rotated copies become
            // barbs trailing behind the tip.
            Vector headVector = pt1 - pt2;


            if (this.isShowLog)
            {
                LogService.Error(string.Format("Point Header : ({0}, {1})", pt2.X, pt2.Y));
                LogService.Error(string.Format("Point End : ({0}, {1})", pt1.X, pt1.Y));
            }

            if (this.isShowLog)
            {
                LogService.Error(string.Format("Vector : ({0}, {1})", headVector.X, headVector.Y));
            }

            // The vector is scaled to unit length, then to ArrowLength, so the barb size doesn't
            // depend on how far apart the two points are.
            headVector.Normalize();
            headVector = headVector * ArrowLength;

            if (this.isShowLog)
            {
                LogService.Error(string.Format("Vector Normalize : ({0}, {1})", headVector.X, headVector.Y));
            }


            // Example: tip (100,100), tail (90,100) gives the vector (-10,0). Turned by 22.5
            // degrees it becomes about (-9.24,-3.83), so p1 is about (90.76,96.17).
            rotateMatrix.Rotate(angle / 2);
            Point p1 = pt2 + (headVector * rotateMatrix);

            if (this.isShowLog)
            {
                LogService.Error(string.Format("Rotate p1 : ({0}, {1})", p1.X, p1.Y));
            }


            // Rotate appends to the existing rotation, so the total is 22.5 - 45 = -22.5 degrees.
            // This places p2 mirror-wise, at about (90.76,103.83) in the same example.
            rotateMatrix.Rotate(-angle);
            Point p2 = pt2 + (headVector * rotateMatrix);

            if (this.isShowLog)
            {
                LogService.Error(string.Format("Rotate p2 : ({0}, {1})", p2.X, p2.Y));
            }

            // Each barb is a separate one-segment line starting at the tip.
            using (var pen = renderContext.CreatePen(this.Stroke, true, (float)this.StrokeThickness, 1, null))
            {
                using (var linesGeometryContext = renderContext.BeginLine(pen, pt2.X, pt2.Y))
                {
                    //화살표 그리기
                    linesGeometryContext.MoveTo(p1.X, p1.Y);
                }
            }

            using (var pen = renderContext.CreatePen(this.Stroke, true, (float)this.StrokeThickness, 1, null))
            {
                using (var linesGeometryContext = renderContext.BeginLine(pen, pt2.X, pt2.Y))
                {
                    linesGeometryContext.MoveTo(p2.X, p2.Y);
                }
            }
        }

        private void DrawPoint(IRenderContext2D context, Color color, double x, double y)
        {
            var brush = context.CreateBrush(color);

            var pen = context.CreatePen(this.Stroke, this.AntiAliasing, (float)this.StrokeThickness, 1, null);

            // The diamond is only filled with the given color; no outline is drawn.
            context.FillPolygon(brush, this.GetPoint(x, y));
        }

        private IEnumerable<Point> GetPoint(double x, double y)
        {
            // The half-size is fixed at 3 pixels, so end markers are 6 pixels across regardless of
            // the marker's Width or Height.
            float width = 3;
            float height = 3;

            var pointMarkerY_Top = y - height;
            var pointMarkerY_Bot = y + height;
            var pointMarkerX_Left = x - width;
            var pointMarkerX_Right = x + width;

            // The top vertex is repeated at the end to close the polygon.
            var diamondPoints = new[]
            {
                new Point(x, pointMarkerY_Top),        // 상단 꼭지점
                new Point(pointMarkerX_Right, y),      // 우측 꼭지점
                new Point(x, pointMarkerY_Bot),        // 하단 꼭지점
                new Point(pointMarkerX_Left, y),        // 좌측 꼭지점
                new Point(x, pointMarkerY_Top),        // 상단 꼭지점
            };

            return diamondPoints;
        }
    }
}
