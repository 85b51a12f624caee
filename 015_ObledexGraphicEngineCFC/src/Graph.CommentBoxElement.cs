/*
 * Draws a filled box and, when the box lies wholly outside its Parent element, adds a triangular
 * pointer from the parent's edge to the side of the box that faces it. The tip of the pointer is
 * where the line between the two centres leaves the parent's rectangle. Its two base points are
 * where lines from that tip leave the box, starting from points half a grid step to either side of
 * the box centre. GetInterPoint does this rectangle-crossing calculation for all three points.
 * Each pen and brush comes with a flag that tells Draw whether to dispose it, and the element
 * creates its CommentBoxController only when it is first asked for.
 */
using Dalssoft.DiagramNet;
using SolsaVel.Programming.CFC.UndoManager;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obledex.GraphicEngine.CFC
{

    namespace UiComponent
    {

        [Serializable]
        internal abstract class CAVCommentBoxElement : CAVGraphicBase, IControllable
        {
            /// <summary>
            /// This optional supplier gives the pen that draws the pointer's base; when it is
            /// unset, GetMaskPen builds a pen in the second fill colour.
            /// </summary>
            [NonSerialized]
            protected Func<BaseElement, Pen> _externalMaskPenSourceFunc;

            /// <summary>
            /// The controller is created on first request by GetController. The field is not
            /// serialized, so a deserialized element starts without one and creates it again on
            /// demand.
            /// </summary>
            [NonSerialized]
            private RectangleController controller;

            protected CAVCommentBoxElement(int top, int left, int width, int height, GraphicParameters gParam, IUndoListAdd undoListAdd, IGraphicParent canvas) :
                    base(top, left, width, height, gParam, false, undoListAdd, canvas)
            {
                this.fillColor1 = Color.LemonChiffon;
                this.fillColor2 = Color.FromArgb(255, 255, 128);

                this.Label.Alignment = StringAlignment.Near;
                this.Label.Opacity = 100;
            }

            public override System.Drawing.Size Size
            {
                get
                {
                    return base.Size;
                }
                set
                {
                    base.Size = value;
                }
            }

            public void SetExternalMaskPenSource(Func<BaseElement, Pen> callback)
            {
                this._externalMaskPenSourceFunc = callback;
            }

            public override void Draw(Graphics g)
            {
                IsInvalidated = false;

                // The pointer is drawn only for a box that has a Parent and does not overlap that
                // parent's rectangle; in every other case only the plain box is drawn.
                if (this.Parent != null)
                {
                    if (this.GetRectangle().IntersectsWith(this.Parent.GetRectangle()) == false)
                    {
                        PointF myCenter = new PointF(this.Location.X + this.Size.Width / 2, this.Location.Y + this.Size.Height / 2);
                        PointF parentCenter = new PointF(this.Parent.Location.X + this.Parent.Size.Width / 2, this.Parent.Location.Y + this.Parent.Size.Height / 2);
                        // This is the vector from the parent centre to the box centre; below it is
                        // divided by its length len to get a unit direction.
                        PointF oriCenter = new PointF(myCenter.X - parentCenter.X, myCenter.Y - parentCenter.Y);
                        float len = (float)Math.Sqrt(Math.Pow(oriCenter.X, 2) + Math.Pow(oriCenter.Y, 2));
                        // Pointer tip: the point where the line from the parent centre toward the
                        // box centre crosses the parent's rectangle, given by its half-width and
                        // half-height.
                        PointF interPoint = this.GetInterPoint(ref parentCenter, this.Parent.Size.Width / 2, this.Parent.Size.Height / 2, ref myCenter);

                        int offset = this._gParam.GridSize / 2;

                        float v1 = oriCenter.X / len;
                        float v2 = oriCenter.Y / len;

                        // (v2, -v1) is the unit vector perpendicular to the centre line; it
                        // spreads the two base points apart.
                        PointF nnc = new PointF(v2, -(v1));

                        // The first base start is the box centre moved half a grid step along the
                        // perpendicular; centerP2 below moves the same distance the other way.
                        PointF centerP1 = myCenter;
                        centerP1.X = centerP1.X + (offset * nnc.X);
                        centerP1.Y = centerP1.Y + (offset * nnc.Y);

                        // These are signed distances from the shifted point to the box's left and
                        // top edges. Adding the box size switches to the right or bottom edge when
                        // the parent lies that way, so the crossing lands on the side facing the
                        // parent.
                        float width = this.Location.X - centerP1.X;
                        float height = this.Location.Y - centerP1.Y;

                        if (parentCenter.X > centerP1.X)
                            width = width + this.Size.Width;

                        if (parentCenter.Y > centerP1.Y)
                            height = height + this.Size.Height;

                        PointF myNewCenterP1 = this.GetInterPoint(ref centerP1, width, height, ref interPoint);

                        PointF centerP2 = myCenter;
                        centerP2.X = centerP2.X - (offset * nnc.X);
                        centerP2.Y = centerP2.Y - (offset * nnc.Y);

                        width = this.Location.X - centerP2.X;
                        height = this.Location.Y - centerP2.Y;

                        if (parentCenter.X > centerP2.X)
                            width = width + this.Size.Width;

                        if (parentCenter.Y > centerP2.Y)
                            height = height + this.Size.Height;

                        PointF myNewCenterP2 = this.GetInterPoint(ref centerP2, width, height, ref interPoint);

                        GraphicsPath gp = new GraphicsPath();
                        gp.AddLine(interPoint, myNewCenterP1);
                        gp.AddLine(myNewCenterP1, myNewCenterP2);
                        gp.AddLine(myNewCenterP2, interPoint);

                        var r = this.GetUnsignedRectangle();

                        (Brush fillBrush, bool dispose) = this.GetBrush(r);

                        (Pen borderPen, bool dispose1) = this.GetPen();

                        (Pen maskPen, bool dispose2) = this.GetMaskPen();

                        // The box is drawn first and the triangle is filled over it. The base
                        // line, drawn with the mask pen, covers the box border where the pointer
                        // joins, so only the two sides stay outlined.
                        base.Draw(g);
                        g.FillPath(fillBrush, gp);
                        g.DrawLine(maskPen, myNewCenterP1, myNewCenterP2);
                        g.DrawLine(borderPen, myNewCenterP1, interPoint);
                        g.DrawLine(borderPen, myNewCenterP2, interPoint);

                        // Only pens and brushes flagged as created for this call are disposed;
                        // ones supplied from external sources are left alone.
                        if (dispose)
                        {
                            if (fillBrush != null)
                                fillBrush.Dispose();
                        }

                        if (dispose1)
                            if (borderPen != null)
                                borderPen.Dispose();

                        if (dispose2)
                            if (maskPen != null)
                                maskPen.Dispose();

                        return;
                    }
                }
                base.Draw(g);
            }

            IController IControllable.GetController()
            {
                if (this.controller == null)
                {
                    // One controller is created per element and reused on later calls.
                    this.controller = (RectangleController)new CommentBoxController(this);
                }
                return this.controller;
            }

            protected virtual (Pen, bool) GetMaskPen()
            {
                // An externally supplied pen is not owned, so its flag is false; the fallback pen
                // is created here and flagged so that Draw disposes it.
                if (this._externalMaskPenSourceFunc != null)
                    return (this._externalMaskPenSourceFunc(this), false);
                else
                    return (new Pen(this.fillColor2, this.borderWidth), true);
            }

            // Calc intersection point
            private PointF GetInterPoint(ref PointF parentCenter, float width, float height, ref PointF myCenter)
            {
                // Scales the step from the first point toward the second so that it ends on the
                // edge of a rectangle centred on the first point, with half-extents width and
                // height. b is the rectangle's aspect and c the line's slope ratio, and a
                // horizontal line gets a very large c. If c exceeds b the line leaves through a
                // left or right side and width sets the scale; otherwise height does. Example:
                // centre (0,0), width 50, height 20, target (100,20) gives b 2.5, c 5, rate 0.5,
                // and the point (50,10).
                float b = Math.Abs(width / height);
                float c = 100000;
                if (parentCenter.Y - myCenter.Y != 0)
                    c = Math.Abs((parentCenter.X - myCenter.X) / (parentCenter.Y - myCenter.Y));

                float rate = 1;
                if (c > b)
                    rate = Math.Abs(width / (myCenter.X - parentCenter.X));
                else
                    rate = Math.Abs(height / (myCenter.Y - parentCenter.Y));

                PointF newPoint = new PointF(parentCenter.X + (myCenter.X - parentCenter.X) * rate, parentCenter.Y + (myCenter.Y - parentCenter.Y) * rate);

                return newPoint;
            }

        }
    }

}
