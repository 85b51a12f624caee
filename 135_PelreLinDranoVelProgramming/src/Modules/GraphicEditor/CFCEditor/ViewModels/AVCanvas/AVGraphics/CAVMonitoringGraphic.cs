/*
 * Draws a box whose position and size are given at construction and kept by the base box graphic,
 * styled with the monitor colors and stroke width. Its DrawReally and GetInterPoint repeat
 * CAVCommentGraphic's logic. After the base drawing, a box attached to a parent and clear of it
 * gets a wedge pointing from the parent's border into the box. The text comes last, green for
 * exactly "True" and red for exactly "False". A change to the wedge geometry has to be made in
 * both classes to keep them alike.
 */
namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    public class CAVMonitoringGraphic : CAVBoxGraphic
    {
        public CAVMonitoringGraphic(float x, float y, float w, float h)
            : base(x, y, w, h)
        {
            stroke.Color = CAVParameters.MONITOR_STROKE_COLOR;
            stroke.Width = CAVParameters.MONITOR_STROKE_WIDTH;
            backGroundColor = CAVParameters.MONITOR_BACKGROUND_COLOR;
            titleColor = CAVParameters.MONITOR_TITLE_COLOR;
        }

        public override void DrawReally(ref Graphics graphics)
        {
            DrawReally_Base(ref graphics);

            #region 产生阴影

            if (this.IsAddOnGraphic())
            {
                if (!this.GetFrame().IntersectsWith(this.GetSuperGraphic().GetOriginRect()))
                {
                    // 得到父亲中心点
                    PointF parentCenter = new PointF(
                        -x + this.GetSuperGraphic().GetFrame().Width / 2,
                        -y + this.GetSuperGraphic().GetFrame().Height / 2);

                    // 得到自己中心点
                    PointF myCenter = new PointF(
                        this.GetFrame().Width / 2,
                        this.GetFrame().Height / 2);

                    // 得到垂直向量
                    PointF myVecter = new PointF(
                        myCenter.X - parentCenter.X,
                        myCenter.Y - parentCenter.Y);

                    // 与垂直向量垂直的向量
                    PointF vecter1 = myCenter;
                    // A zero length, with the two centers equal, makes both base corners NaN,
                    // because float division does not throw.
                    float vecLegth = (float)Math.Sqrt(myVecter.X * myVecter.X + myVecter.Y * myVecter.Y);
                    vecter1.X += 4 * myVecter.Y / vecLegth;
                    vecter1.Y -= 4 * myVecter.X / vecLegth;
                    PointF vecter2 = myCenter;
                    vecter2.X -= 4 * myVecter.Y / vecLegth;
                    vecter2.Y += 4 * myVecter.X / vecLegth;

                    PointF parentInterPoint = GetInterPoint(ref parentCenter,
                        GetSuperGraphic().GetFrame().Width / 2,
                        GetSuperGraphic().GetFrame().Height / 2, ref myCenter);

                    float w = 1;
                    float h = 1;
                    // For each base corner, the half-extents are its distances to the frame edges
                    // that face the parent, so GetInterPoint stops the ray toward the parent on
                    // this box's border.
                    if (parentCenter.X > vecter1.X)
                    {
                        w = GetFrame().Width - vecter1.X;
                    }
                    else
                    {
                        w = vecter1.X;
                    }

                    if (parentCenter.Y > vecter1.Y)
                    {
                        h = GetFrame().Height - vecter1.Y;
                    }
                    else
                    {
                        h = vecter1.Y;
                    }

                    PointF out1 = GetInterPoint(ref vecter1, w, h, ref parentCenter);

                    if (parentCenter.X > vecter2.X)
                    {
                        w = GetFrame().Width - vecter2.X;
                    }
                    else
                    {
                        w = vecter2.X;
                    }

                    if (parentCenter.Y > vecter2.Y)
                    {
                        h = GetFrame().Height - vecter2.Y;
                    }
                    else
                    {
                        h = vecter2.Y;
                    }

                    PointF out2 = GetInterPoint(ref vecter2, w, h, ref parentCenter);
                    // The triangle of tip and both base points is filled first and then its two
                    // sides are stroked; the base line uses the background pen, so the base is not
                    // outlined.
                    GraphicsPath path = new GraphicsPath();
                    path.AddLine(parentInterPoint, out1);
                    path.AddLine(out1, out2);
                    path.AddLine(out2, parentInterPoint);
                    graphics.FillPath(new SolidBrush(this.backGroundColor), path);

                    graphics.DrawLine(new Pen(this.backGroundColor), out1, out2);
                    graphics.DrawLine(this.stroke, out1, parentInterPoint);
                    graphics.DrawLine(this.stroke, out2, parentInterPoint);
                }
            }

            #endregion

            var str = title;
            var stringFormat1 = new StringFormat();
            stringFormat1.LineAlignment = StringAlignment.Near;
            stringFormat1.Alignment = StringAlignment.Near;
            var penColor = titleColor;
            if (title == "True")
            {
                penColor = Color.FromArgb(255, 0, 150, 0);
            }
            else if (title == "False")
            {
                penColor = Color.FromArgb(255, 255, 0, 0);
            }

            graphics.DrawString(str, font, new SolidBrush(penColor), new RectangleF(0, 0, width, height), stringFormat1);
        }

        /// <summary>
        /// Finds where the ray from parentCenter toward myCenter meets the border of a rectangle
        /// centered on parentCenter with half-extents width and height; the ref points are only
        /// read.
        /// </summary>
        private PointF GetInterPoint(ref PointF parentCenter, float width, float height, ref PointF myCenter)
        {
            //width*height as button-line endpoint
            float slopeR = Math.Abs(width / height);
            // With no vertical difference, slopeG stays 100000 instead of dividing by zero. That
            // sends a horizontal ray to the width branch unless the rectangle is more than 100000
            // times wider than tall.
            float slopeG = 100000;
            if (parentCenter.Y - myCenter.Y != 0)
            {
                slopeG = Math.Abs((parentCenter.X - myCenter.X) / (parentCenter.Y - myCenter.Y));
            }
            // If both points coincide, the chosen division is by zero and the returned point is
            // NaN.
            float alpha = slopeG > slopeR ? Math.Abs(width / (myCenter.X - parentCenter.X)) : Math.Abs(height / (myCenter.Y - parentCenter.Y));

            // Calc Intersect
            PointF vertex = new PointF();
            // alpha may be below or above 1, so the result lands on the border whether myCenter
            // lies outside or inside the rectangle.
            vertex.X = parentCenter.X + ((myCenter.X - parentCenter.X) * alpha);
            vertex.Y = parentCenter.Y + ((myCenter.Y - parentCenter.Y) * alpha);
            return vertex;
        }
    }
}
