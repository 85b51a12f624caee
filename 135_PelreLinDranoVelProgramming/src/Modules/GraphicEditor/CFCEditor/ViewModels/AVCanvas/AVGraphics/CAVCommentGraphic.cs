/*
 * Draws a comment box whose position, size and text live in a Comment model: every geometry and
 * title property reads and writes that object instead of a field of the graphic. The constructor
 * applies the comment colors, binds the model, then builds the clip rect and path. When the box
 * belongs to a parent graphic and sits clear of it, DrawReally paints a wedge from the parent's
 * border into the box and then the text. GetInterPoint supplies each corner of that wedge.
 */
namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Runtime.InteropServices;
    using PelreLin.DranoVel.Programming.Project.GraphObject;
    using PelreLin.DranoVel.Programming.Project.GraphObject.Common;

    public abstract class CAVCommentGraphic : CAVBoxGraphic
    {
        private Comment comment;

        protected CAVCommentGraphic(Comment comment)
        {
            stroke.Color = CAVParameters.COMMENT_STROKE_COLOR;
            stroke.Width = CAVParameters.COMMENT_STROKE_WIDTH;
            backGroundColor = CAVParameters.COMMENT_BACKGROUND_COLOR;
            titleColor = CAVParameters.COMMENT_TITLE_COLOR;
            // The model is bound before the clip rect and path are built; the overridden x, y,
            // width, height and title below all dereference it.
            this.comment = comment;
            this.CarculateOriginClipRect();
            this.CreatePath();
        }

        public override IFBDObject GraphObject => comment;

        public override Guid Guid => comment.GlobalId;

        protected override float x
        {
            get
            {
                return comment.GraphPosition.X;
            }

            set
            {
                // Convert.ToInt32 rounds to the nearest integer with ties to even, so 10.5 stores
                // 10 and 11.5 stores 12; y, height and width round the same way, and the model
                // keeps whole units only.
                comment.GraphPosition.X = Convert.ToInt32(value);
            }
        }

        protected override float y
        {
            get
            {
                return comment.GraphPosition.Y;
            }

            set
            {
                comment.GraphPosition.Y = Convert.ToInt32(value);
            }
        }

        protected override float height
        {
            get
            {
                return comment.Height;
            }

            set
            {
                comment.Height = Convert.ToInt32(value);
            }
        }

        protected override float width
        {
            get
            {
                return comment.Width;
            }

            set
            {
                comment.Width = Convert.ToInt32(value);
            }
        }

        protected override string title
        {
            get
            {
                return comment.Content;
            }

            set
            {
                comment.Content = value;
            }
        }

        public override void DrawReally(ref Graphics graphics)
        {
            DrawReally_Base(ref graphics);

            #region 产生阴影

            if (this.IsAddOnGraphic())
            {
                // The points below are in this box's own coordinates, with its top-left at 0,0;
                // the parent center formula treats x and y as this box's offset from the parent's
                // top-left.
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
                    // The two base corners of the wedge sit 4 units either side of this center,
                    // along the unit normal of myVecter. Example: myVecter (30, 40) has length 50,
                    // so vecter1 is center + (3.2, -2.4) and vecter2 is center + (-3.2, 2.4).
                    float vecLegth = (float) System.Math.Sqrt(myVecter.X * myVecter.X + myVecter.Y * myVecter.Y);
                    vecter1.X += 4 * myVecter.Y / vecLegth;
                    vecter1.Y -= 4 * myVecter.X / vecLegth;
                    PointF vecter2 = myCenter;
                    vecter2.X -= 4 * myVecter.Y / vecLegth;
                    vecter2.Y += 4 * myVecter.X / vecLegth;

                    // The wedge tip is where the line from the parent center toward this center
                    // crosses the parent's frame.
                    PointF parentInterPoint = GetInterPoint(ref parentCenter,
                        GetSuperGraphic().GetFrame().Width / 2,
                        GetSuperGraphic().GetFrame().Height / 2, ref myCenter);

                    // w and h measure from a base corner to this frame's edges that face the
                    // parent, so the clipped ray toward the parent ends on this box's border; with
                    // frame width 100, corner X 47 and the parent to the right, w is 53.
                    float w = 1;
                    float h = 1;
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
                    GraphicsPath path = new GraphicsPath();
                    path.AddLine(parentInterPoint, out1);
                    path.AddLine(out1, out2);
                    path.AddLine(out2, parentInterPoint);
                    graphics.FillPath(new SolidBrush(this.backGroundColor), path);

                    // The base edge is drawn in the background color and only the two sides get
                    // the stroke, so the wedge joins the box without a line across its mouth.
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
            // Only exact, case-sensitive matches recolor the text: "True" is green and "False" is
            // red.
            if (title == "True")
            {
                penColor = Color.FromArgb(255, 0, 150, 0);
            }
            else if (title == "False")
            {
                penColor = Color.FromArgb(255, 255, 0, 0);
            }

            graphics.DrawString(str, this.font, new SolidBrush(penColor),
                new RectangleF(0, 0, this.width, this.height), stringFormat1);
        }

        private PointF GetInterPoint(ref PointF parentCenter, float width, float height, ref PointF myCenter)
        {
            //width*height as button-line endpoint
            float slopeR = System.Math.Abs(width / height);
            float slopeG = 100000;
            if (parentCenter.Y - myCenter.Y != 0)
            {
                slopeG = System.Math.Abs((parentCenter.X - myCenter.X) / (parentCenter.Y - myCenter.Y));
            }
            // A ray flatter than the rectangle's diagonal leaves through a side, so alpha scales
            // the x difference to the half width; otherwise it scales the y difference to the half
            // height. Example: center (0, 0), half-extents 50 by 20 and target (200, 40) give
            // slopeR 2.5, slopeG 5, alpha 0.25 and the point (50, 10).
            var alpha = (float) (slopeG > slopeR ? System.Math.Abs(width / (myCenter.X - parentCenter.X)) : System.Math.Abs(height / (myCenter.Y - parentCenter.Y)));

            // Calc Intersect
            PointF vertex = new PointF();
            vertex.X = parentCenter.X + ((myCenter.X - parentCenter.X) * alpha);
            vertex.Y = parentCenter.Y + ((myCenter.Y - parentCenter.Y) * alpha);
            return vertex;
        }
    }
}
