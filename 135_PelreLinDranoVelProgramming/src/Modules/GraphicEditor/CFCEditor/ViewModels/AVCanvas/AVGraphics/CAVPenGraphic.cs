/*
 * Records a freehand pen stroke as a path built from a series of points and fixes its bounds when
 * creation ends. Creation forwards each point to LineTo, which appends segments in the coordinates
 * it is given. EndCreation takes the bounding box of all path points, moves the path relative to
 * that box's top-left and leaves creating mode.
 */
namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics
{
    using System.Drawing;
    using System.Drawing.Drawing2D;

    public class CAVPenGraphic : CAVPathGraphic
    {
        protected int pointCount;
        protected PointF lastPoint = new PointF(-1, -1);

        public CAVPenGraphic(float x, float y, float w, float h)
            : base(x, y, w, h)
        {
            backGroundColor = Color.FromArgb(0, 0, 0, 0);
            stroke.Color = CAVParameters.PEN_STROKE_COLOR;
            stroke.Width = CAVParameters.PEN_STROKE_WIDTH;
            stroke.StartCap = LineCap.Round;
            stroke.LineJoin = LineJoin.Miter;
            stroke.EndCap = LineCap.Round;
            stroke.DashStyle = DashStyle.Solid;
            this.SetCreating(true);
        }

        public override RectangleF GetOriginBorderRect()
        {
            // The border is inflated by half the stroke width on each side so the thick stroke
            // fits; with stroke 12 and width 100 it spans -6 to 106.
            return new RectangleF(-stroke.Width / 2, -stroke.Width / 2, width + stroke.Width, height + stroke.Width);
        }

        public void LineTo(PointF currentPoint)
        {
            // For points A, B, C: A draws a 1-unit segment from A shifted left to A, B is dropped,
            // and C resets the path and draws from A to C. Each later point extends the line from
            // the previous one.
            this.pointCount++;
            if (pointCount == 1)
            {
                lastPoint = currentPoint;
                lastPoint.X--;
            }

            if (pointCount == 2)
            {
                return;
            }

            if (pointCount == 3)
            {
                myPath.Reset();
            }

            myPath.AddLine(lastPoint, currentPoint);
            // These bounds cover only the newest segment; EndCreation recomputes them over the
            // whole path.
            x = System.Math.Min(lastPoint.X, currentPoint.X);
            y = System.Math.Min(lastPoint.Y, currentPoint.Y);
            width = System.Math.Abs(lastPoint.X - currentPoint.X);
            height = System.Math.Abs(lastPoint.Y - currentPoint.Y);
            lastPoint = currentPoint;
            this.CarculateOriginClipRect();
            this.subjectDidChanged(CAVParameters.SUBJECT_UPDATE | CAVParameters.SUBJECT_SELECT);
        }

        public override void Creation(PointF point)
        {
            this.LineTo(point);
        }

        public override void EndCreation()
        {
            int count = myPath.PointCount;
            if (count > 0)
            {
                var points = myPath.PathPoints;
                PointF topLeftPoint = new PointF(999999, 999999);
                PointF botRightPoint = new PointF(-999999, -999999);
                for (int index = 0; index < count; index++)
                {
                    topLeftPoint.X = System.Math.Min(points[index].X, topLeftPoint.X);
                    topLeftPoint.Y = System.Math.Min(points[index].Y, topLeftPoint.Y);
                    botRightPoint.X = System.Math.Max(points[index].X, botRightPoint.X);
                    botRightPoint.Y = System.Math.Max(points[index].Y, botRightPoint.Y);
                }

                // Example: path points (10, 20) and (40, 5) give x 10, y 5, width 30 and height
                // 15, and the translation moves them to (0, 15) and (30, 0). An empty path leaves
                // the geometry as it was.
                var normalRect = new RectangleF(topLeftPoint.X, topLeftPoint.Y, botRightPoint.X - topLeftPoint.X, botRightPoint.Y - topLeftPoint.Y);
                x = normalRect.X;
                y = normalRect.Y;
                width = normalRect.Width;
                height = normalRect.Height;
                Matrix myMatrix = new Matrix();
                myMatrix.Translate(-x, -y);
                myPath.Transform(myMatrix);
            }

            this.CarculateOriginClipRect();
            this.SetCreating(false);
        }
    }
}
