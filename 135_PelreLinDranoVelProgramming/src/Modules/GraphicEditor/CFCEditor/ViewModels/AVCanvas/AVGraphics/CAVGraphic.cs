/*
 * Defines the base node of a tree of canvas graphics and a subclass that draws a GraphicsPath.
 * Each CAVGraphic keeps a position relative to its supergraphic, a size and an ordered list of
 * subgraphics. Drawing, hit testing and coordinate conversion walk this tree, translating by each
 * node's x and y. Moves, resizes and title edits first add an undo object to the canvas's undo
 * list, then report through subjectDidChanged, which may add the graphic to the canvas selection
 * before forwarding the change. CarculateOriginClipRect rebuilds the cached local clip and
 * selection rectangles when size or children change, and passes the rebuild up through add-on
 * ancestors.
 */
#region Namespaces

using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.UndoManager;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.Utility;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using SelectionMode = System.Windows.Forms.SelectionMode;

#endregion

namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics
{
    /// <summary>
    /// Holds the state shared by every canvas graphic: parent link, child list, canvas reference,
    /// selection and creation flags, and cached clip rectangles. Derived types supply DrawReally
    /// and may override the border rect, the hit test and the resize hook.
    /// </summary>
    public abstract class CAVGraphic
    {
        #region 构造函数
        /// <summary>
        /// Sets the frame fields directly, without undo or notification, then computes the cached
        /// clip and selection rectangles. CarculateOriginClipRect calls the virtual
        /// GetOriginBorderRect, so an override runs here before the derived constructor body. The
        /// field initializer has just created the subgraphic list, so Clear leaves it empty.
        /// </summary>
        protected CAVGraphic(float x, float y, float w, float h)
        {
            canvas = null;
            m_pSupergraphic = null;
            m_bCreating = false;
            m_bSelected = false;
            m_bHasUndoMove = false;
            Resizable = false;
            m_pSubgraphics.Clear();

            this.x = x;
            this.y = y;
            this.width = w;
            this.height = h;
            CarculateOriginClipRect();
            m_VarColorCtrl = ColorType.VAR_DEFAULT_COLOR_TYPE;
        }

        /// <summary>
        /// Leaves position and size at zero and does not compute originClipRect or
        /// originSelectRect. They stay empty rectangles until a size change or a subgraphic change
        /// recomputes them.
        /// </summary>
        public CAVGraphic()
        {
            canvas = null;
            m_pSupergraphic = null;
            m_bCreating = false;
            m_bSelected = false;
            m_bHasUndoMove = false;
            Resizable = false;
            m_pSubgraphics.Clear();

            m_VarColorCtrl = ColorType.VAR_DEFAULT_COLOR_TYPE;
        }
        #endregion

        #region Comment操作

        /// <summary>
        /// These do nothing at this level; they only take effect in an override.
        /// </summary>
        public virtual void AddComment(Comment comment)
        {
        }
        public virtual void RemoveComment(Comment comment)
        {
        }

        #endregion

        #region 作为Undo、Redo的过滤器的接口
        //Implement Undo operation by applying the filter technections. (Not the filter design pattern.)
        //To support Undo in the whole flow will take huge change.
        //Undo Filters will be appended to the graphics modification.

        //Undo Filters and the guard agent
        public void subjectDidChanged(ushort mode = 5)
        {
            // The mode is a bit set. Callers here pass 1, 5 (4|1), 7 (4|2|1) and 15 (8|4|2|1), and
            // this method tests only bit 4. With no canvas the call does nothing, so a detached
            // graphic's changes are neither selected nor reported.
            if (canvas != null)
            {
                //Note: Add this graphic to selection if it's not selected.
                if ((mode & 4) != 0 && !IsSelected() && !(this is CAVMonitoringGraphic) && !m_bCreating)
                {
                    // Bit 4 auto-selects a graphic that is not already selected, unless it is a
                    // monitoring graphic or is still being created. An add-on graphic is
                    // auto-selected only when the selection is empty. Any other graphic joins a
                    // non-empty selection, and if the most recently selected graphic is an add-on,
                    // the selection is cleared first and replaced by this one.
                    if (canvas.GetSelectedGraphics().Count == 0)
                    {
                        canvas.AddSelectedGraphic(this);
                    }
                    else if (!IsAddOnGraphic())
                    {
                        if (canvas.GetSelectedGraphics().Last().IsAddOnGraphic())
                        {
                            canvas.ClearSelectedGraphics();
                        }

                        canvas.AddSelectedGraphic(this);
                    }
                }

                // Forwarded for every mode after any selection change, so the selection is already
                // updated when the canvas is called.
                canvas.SubjectDidChanged(this, mode);
            }
        }

        //Operations to position and size
        public RectangleF GetFrame()
        {
            // The position is relative to the supergraphic, not the canvas; GraphicToCanvasPoint
            // converts it to canvas coordinates.
            return new RectangleF { X = x, Y = y, Height = height, Width = width };
        }
        /// <summary>
        /// Unlike the other SetFrame overloads, this assigns the fields directly: no undo record,
        /// no change notification and no clip update of the supergraphic.
        /// </summary>
        public void SetFrame(float x, float y) { this.x = x; this.y = y; }
        public PointF GetFrameOrigin()
        {
            return new PointF(x, y);
        }

        public void SetFrame(RectangleF rect)
        {
            SetFrame(rect.X, rect.Y, rect.Width, rect.Height);
        }
        public void SetFrame(float x, float y, float width, float height)
        {
            // Origin first, then size, so a combined change can add two undo records: a move, then
            // a resize.
            SetFrameOrigin(x, y);
            SetFrameSize(width, height);
        }
        public void SetFrameOrigin(PointF point)
        {
            SetFrameOrigin(point.X, point.Y);
        }
        public void SetFrameOrigin(float x, float y)
        {
            // Turns an absolute origin into a delta so the move goes through OffsetFrame's undo
            // and notification. Setting the current origin gives a zero delta and changes nothing.
            OffsetFrame(x - this.x, y - this.y);
        }
        public void SetFrameSize(SizeF size)
        {
            SetFrameSize(size.Width, size.Height);
        }
        public void SetFrameSize(float width, float height)
        {
            // An unchanged size returns before any undo record or notification. Negative sizes are
            // clamped to zero, not rejected.
            if (width == GetFrame().Width && height == GetFrame().Height)
                return;

            if (width < 0)
                width = 0;
            if (height < 0)
                height = 0;

            if (canvas != null)
            {
                if (canvas.GetUndoList().IsAllowedToAddUndo())
                {
                    // The resize undo object is built while the old width and height are still in
                    // place.
                    canvas.GetUndoList().AddUndo(new CAVUndoResize(this));
                }
            }

            // Mode 1 has no bit 4, so a resize alone never auto-selects. It is sent both before
            // and after the change.
            subjectDidChanged(1);
            // OnResize runs before width and height are assigned. An override therefore sees the
            // old size through GetFrame and the new size in its arguments; CAVPathGraphic uses
            // this to compute its scale factors.
            OnResize(width, height);
            this.width = width;
            this.height = height;
            // The cached local clip and selection rects depend on size; this call also refreshes
            // add-on ancestors.
            CarculateOriginClipRect();
            subjectDidChanged(1);
        }
        public void SetFrameWidth(float width)
        {
            SetFrameSize(width, height);
        }
        public void SetFrameHeight(float height)
        {
            SetFrameSize(width, height);
        }

        public void OffsetFrame(SizeF size)
        {
            OffsetFrame(size.Width, size.Height);
        }
        public void OffsetFrame(float width, float height)
        {
            // A zero offset returns before any undo or notification.
            if (width == 0 && height == 0)
                return;

            if (canvas != null)
            {
                // m_bHasUndoMove allows one move record per graphic per undo group. The flag is
                // set only while the undo list is grouping, so a drag made of many small offsets
                // inside one group records only the first. Outside a group every offset adds its
                // own record. The flag stays set until SetHasUndoMove clears it.
                if (!m_bHasUndoMove)
                {
                    if (canvas.GetUndoList().IsAllowedToAddUndo())
                    {
                        canvas.GetUndoList().AddUndo(new CAVUndoMove(this));
                    }

                    if (canvas.GetUndoList().IsUndoGrouping())
                    {
                        m_bHasUndoMove = true;
                    }
                }
            }

            // Mode 5 carries bit 4, so moving an unselected graphic adds it to the selection
            // before its position changes.
            subjectDidChanged(5);

            x += width;
            y += height;

            // Only the parent's cache is rebuilt. This graphic's clip rect is local and unchanged
            // by a move, but the parent's union includes this child at its offset.
            if (IsAddOnGraphic())
            {
                GetSuperGraphic().CarculateOriginClipRect();
            }

            // Monitoring graphics report with mode 15 (adding bit 8); all others report with 7.
            if (this is CAVMonitoringGraphic)
            {
                subjectDidChanged(15);
            }
            else
            {
                subjectDidChanged(7);
            }
        }

        /// <summary>
        /// Hook called by SetFrameSize before the new size is stored; it does nothing at this
        /// level.
        /// </summary>
        public virtual void OnResize(float width, float height)
        {
            return;
        }
        #endregion
        #region 关于用于绘制的函数
        public void GetOriginTransformMatrix(ref Matrix matrix)
        {
            // Matrix.Translate prepends by default, but this matrix only ever holds translations,
            // so the order does not change the result.
            matrix.Translate(x, y);
        }
        public void Draw(ref Graphics graphics)
        {
            // Only top-level graphics are culled against the canvas clip rect, which requires a
            // non-null canvas. Add-on graphics are drawn whenever their parent is.
            if (!IsAddOnGraphic())
            {
                if (!GetClipRect().IntersectsWith(canvas.m_ClipRect))
                    return;
            }

            var gs = graphics.Save();
            // While the graphic is being created, the transform is reset to identity, so
            // DrawReally draws without the parent's translation or this graphic's offset.
            if (m_bCreating)
            {
                graphics.ResetTransform();
            }
            else
            {
                graphics.TranslateTransform(x, y);
            }

            // Children draw after the parent and in list order, so later entries appear on top.
            // HitTest scans the list in reverse to match.
            DrawReally(ref graphics);
            foreach (var subgraph in m_pSubgraphics)
            {
                subgraph.Draw(ref graphics);
            }
            // Restoring the saved state undoes the translation, so siblings drawn next start from
            // the parent's transform.
            graphics.Restore(gs);
        }
        public abstract void DrawReally(ref Graphics graphics);
        public RectangleF GetOriginRect()
        {
            return new RectangleF(0, 0, width, height);
        }
        public virtual RectangleF GetOriginBorderRect()
        {
            return GetOriginRect();
        }
        public RectangleF GetOriginClipRect()
        {
            return originClipRect;
        }
        public RectangleF GetClipRect()
        {
            // Shifts the cached local clip rect by the position, giving it in the supergraphic's
            // coordinates. Example: originClipRect (0,0,50,20) with x=10 and y=5 yields
            // (10,5,50,20).
            var clipRect = originClipRect;
            clipRect.X += x;
            clipRect.Y += y;
            return clipRect;
        }
        public RectangleF GetOriginSelectRect()
        {
            // Adds a two-pixel margin on each side: a 50x20 border rect at (0,0) gives
            // (-2,-2,54,24).
            var selectRect = GetOriginBorderRect();
            selectRect.X -= 2;
            selectRect.Y -= 2;
            selectRect.Width += 4;
            selectRect.Height += 4;
            return selectRect;
        }
        public RectangleF GetSelectRect()
        {
            // Starts from the cached originSelectRect, which is only current after
            // CarculateOriginClipRect has run.
            var selectRect = originSelectRect;
            selectRect.X += x;
            selectRect.Y += y;

            var g = this;
            // Adds the offsets of this graphic and of each ancestor, up to and including the first
            // ancestor that is not itself an add-on. The result is therefore in that ancestor's
            // parent coordinates.
            while (g.IsAddOnGraphic())
            {
                g = g.m_pSupergraphic;
                selectRect.X += g.x;
                selectRect.Y += g.y;
            }
            return selectRect;
        }
        #endregion

        #region 关于上下级和次序的函数
        public void OrderSet(int position)
        {
            // Requires both a supergraphic and a canvas. The position counts in the list as it was
            // before the move: removing a graphic that sits before the target shifts later items
            // down, hence the decrement. Example: in [A,B,C,D], A.OrderSet(3) removes A to give
            // [B,C,D], lowers position to 2 and inserts, giving [B,C,A,D], so A lands just before
            // D. Nothing happens if the graphic is already at the position or not in the list.
            // Only an actual move redraws.
            for (int i = 0; i < m_pSupergraphic.m_pSubgraphics.Count(); ++i)
            {
                if (m_pSupergraphic.m_pSubgraphics[i] == this)
                {
                    if (i == position)
                    {
                        break;
                    }
                    m_pSupergraphic.m_pSubgraphics.RemoveAt(i);

                    if (i < position)
                    {
                        --position;
                    }

                    m_pSupergraphic.m_pSubgraphics.Insert(position, this);
                    canvas.Redraw();
                    return;
                }
            }
        }
        public void SetCanvas(CAVCanvas c)
        {
            // Propagates to the whole subtree, so passing null detaches every descendant as well.
            canvas = c;
            foreach (var subgraph in m_pSubgraphics)
            {
                subgraph.SetCanvas(c);
            }
        }
        public CAVCanvas GetCanvas()
        {
            return canvas;
        }
        public void AddSubgraphic(CAVGraphic subgraphic, int pos = -1)
        {
            if (subgraphic == null)
                return;

            // The parent link and canvas are set before insertion so that the child's notification
            // below reaches the canvas. pos -1 appends; any other value goes to List.Insert, which
            // throws when it is outside 0..Count.
            subgraphic.SetSuperGraphic(this);
            subgraphic.SetCanvas(canvas);
            if (pos == -1)
            {
                m_pSubgraphics.Add(subgraphic);
            }
            else
            {
                m_pSubgraphics.Insert(pos, subgraphic);
            }

            // Container graphics keep their clip rect independent of a newly added child. Every
            // other parent widens its clip rect to cover the new child.
            if (!(this is CAVContainerGraphic))
            {
                CarculateOriginClipRect();
            }

            // Mode 7 includes bit 4, so the added child can be auto-selected under
            // subjectDidChanged's rules.
            subgraphic.subjectDidChanged(7);

            // Appending does not redraw here; only an insert at an explicit position does.
            if (pos != -1 && canvas != null)
            {
                canvas.Redraw();
            }
        }
        public int RemoveGraphic(CAVGraphic graphic)
        {
            // Returns -1 for a null argument and 0 otherwise, whether or not the graphic was
            // found.
            if (graphic == null)
                return -1;

            int count = 0;
            foreach (var subgraph in m_pSubgraphics)
            {
                if (graphic == subgraph)
                {
                    // Notified while still in the tree and attached to the canvas, before it is
                    // deselected and removed.
                    graphic.subjectDidChanged(7);

                    //Deselect
                    if (canvas != null)
                    {
                        canvas.RemoveSelectedGraphic(graphic);
                    }

                    // Removing from the list being enumerated works only because the loop breaks
                    // right after; continuing the foreach would throw, since the enumerator is
                    // invalidated.
                    m_pSubgraphics.Remove(subgraph);

                    //Disconnect Outpins if delete
                    if (canvas != null)
                    {
                        // The disconnect calls and the detach run in one undo group. While the
                        // undo list reports that it is undoing, connections are left alone.
                        // Otherwise a box disconnects itself, an input pin drops its output pin,
                        // and an output pin clears its input pins.
                        canvas.GetUndoList().StartUndoGroup();
                        if (!canvas.GetUndoList().IsUndoing())
                        {
                            if (graphic is CAVBoxGraphic)
                            {
                                ((CAVBoxGraphic)graphic).Disconnect();
                            }
                            else if (graphic is CAVInPinGraphic)
                            {
                                ((CAVInPinGraphic)graphic).SetOutPinGraphic(null);
                            }
                            else if (graphic is CAVOutPinGraphic)
                            {
                                ((CAVOutPinGraphic)graphic).ClearInPinGraphics();
                            }
                        }
                        // The canvas is cleared from the removed subtree only after the disconnect
                        // calls have run.
                        graphic.SetCanvas(null);
                        canvas.GetUndoList().StopUndoGroup(false);
                    }

                    if (canvas != null)
                    {
                        canvas.Redraw();
                    }
                    break;
                }
            }

            // The clip rect is recomputed even if nothing was removed. Containers skip the
            // recompute, as in AddSubgraphic.
            if (!(this is CAVContainerGraphic))
            {
                CarculateOriginClipRect();
                subjectDidChanged(5);
            }
            return count;
        }
        public void SetSuperGraphic(CAVGraphic supergraphic)
        {
            m_pSupergraphic = supergraphic;
        }
        public CAVGraphic GetSuperGraphic()
        {
            return m_pSupergraphic;
        }
        /// <summary>
        /// Replaces the list reference as given; the new children's parent links, canvas and clip
        /// rects are not updated.
        /// </summary>
        public void SetSubGraphics(List<CAVGraphic> subGraphics)
        {
            m_pSubgraphics = subGraphics;
        }
        public List<CAVGraphic> GetSubGraphics()
        {
            return m_pSubgraphics;
        }
        /// <summary>
        /// Matches by reference. Returns -1 when there is no supergraphic or when this graphic is
        /// not in its list.
        /// </summary>
        public int GetMyIndex()
        {
            if (m_pSupergraphic != null)
            {
                for (int i = 0; i < m_pSupergraphic.m_pSubgraphics.Count(); ++i)
                {
                    if (m_pSupergraphic.m_pSubgraphics[i] == this)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }
        #endregion

        #region 关于图形查找的函数
        /// <summary>
        /// The point arrives in the supergraphic's coordinates and is moved into local coordinates
        /// by inverting this graphic's translation. Example: (30,40) against x=10, y=15 becomes
        /// (20,25). The clip rect, normally widened by the children, gates the whole search,
        /// children included.
        /// </summary>
        public CAVGraphic HitTest(PointF point, ushort nType = 0)
        {
            Matrix m = new Matrix();
            GetOriginTransformMatrix(ref m);
            m.Invert();
            PointF[] points = { point };
            m.TransformPoints(points);

            if (GetOriginClipRect().Contains(points[0]))
            {
                // Children are tried topmost first and receive the same nType, so a matching child
                // wins over this graphic.
                foreach (var graph in Enumerable.Reverse(m_pSubgraphics))
                {
                    var result = graph.HitTest(points[0], nType);
                    if (result != null)
                    {
                        return result;
                    }
                }

                // nType 1 accepts only selected graphics and nType 2 only monitoring graphics;
                // nType 0 accepts any. These filters apply to this graphic only after its children
                // have been searched.
                if (nType == 1 && !IsSelected())
                {
                    return null;
                }

                if (nType == 2 && !(this is CAVMonitoringGraphic))
                {
                    return null;
                }

                // HitTestReally tests against this graphic's own rect, which can be smaller than
                // the clip rect that let the point through.
                if (HitTestReally(points[0]))
                {
                    return this;
                }
            }

            return null;
        }
        public virtual bool HitTestReally(PointF point)
        {
            return GetOriginRect().Contains(point);
        }
        /// <summary>
        /// Transforms both corners of the rectangle into local coordinates. A box graphic returns
        /// itself when its rect intersects and never searches its children. Any other graphic only
        /// searches its children and never returns itself.
        /// </summary>
        public CAVGraphic HitTest(RectangleF r)
        {
            Matrix m = new Matrix();
            GetOriginTransformMatrix(ref m);
            m.Invert();

            PointF p1 = new PointF(r.X, r.Y);
            PointF p2 = new PointF(r.X + r.Width, r.Y + r.Height);
            PointF[] points1 = { p1 };
            m.TransformPoints(points1);
            PointF[] points2 = { p2 };
            m.TransformPoints(points2);
            RectangleF movedRect = new RectangleF(points1[0].X, points1[0].Y, points2[0].X - points1[0].X, points2[0].Y - points1[0].Y);

            if (this is CAVBoxGraphic)
            {
                if (GetOriginRect().IntersectsWith(movedRect))
                    return this;
            }
            else
            {
                foreach (var graph in Enumerable.Reverse(m_pSubgraphics))
                {
                    var result = graph.HitTest(movedRect);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Tests only this graphic's local rect; it ignores children and any override of
        /// HitTestReally.
        /// </summary>
        public bool HitTestRect(PointF point)
        {
            Matrix m = new Matrix();
            GetOriginTransformMatrix(ref m);
            m.Invert();

            PointF[] points = { point };
            m.TransformPoints(points);

            return GetOriginRect().Contains(points[0]);
        }
        #endregion

        #region Controls

        // 创建图形操作
        public virtual void Creation(PointF point)
        {
            // Creation drags handle 21, which keeps the origin and sizes the frame from it toward
            // the pointer.
            Resize(point, 21);
        }

        // 创建结束时操作
        public virtual void EndCreation()
        {
            // Clearing the flag notifies with mode 5 after m_bCreating is already false, so the
            // finished graphic can be auto-selected at that point.
            SetCreating(false);
        }

        // 调整图形操作
        public virtual void Resize(PointF point, int num)
        {
            // num picks one of eight handles, 21 to 28, clockwise from the top-left corner: top
            // middle, top-right, right middle, bottom-right, bottom middle, bottom-left, left
            // middle. Any other value returns without change. mtionposition_x and mtionposition_y
            // hold the handle's local position.
            float mtionposition_x, mtionposition_y;

            // 获取调整类型
            switch (num)
            {
                case 21:
                    mtionposition_x = 0;
                    mtionposition_y = 0;
                    break;
                case 22:
                    mtionposition_x = width / 2;
                    mtionposition_y = 0;
                    break;
                case 23:
                    mtionposition_x = width;
                    mtionposition_y = 0;
                    break;
                case 24:
                    mtionposition_x = width;
                    mtionposition_y = height / 2;
                    break;
                case 25:
                    mtionposition_x = width;
                    mtionposition_y = height;
                    break;
                case 26:
                    mtionposition_x = width / 2;
                    mtionposition_y = height;
                    break;
                case 27:
                    mtionposition_x = 0;
                    mtionposition_y = height;
                    break;
                case 28:
                    mtionposition_x = 0;
                    mtionposition_y = height / 2;
                    break;
                default:
                    return;
            }

            // The right-bottom corner is captured before any change, so handles on the right or
            // bottom edge can keep that edge in place while the origin moves.
            PointF original_rightbottom = new PointF(x + width, y + height);

            // 获取经过鼠标处理前的位移
            point.X = point.X - x;
            // The pointer is made local, shifted 2 pixels outward for handles lying on an edge at
            // 0 or at the full size, and then made relative to the handle.
            point.Y = point.Y - y;

            // 考虑边框的边距调整
            if (mtionposition_x == 0)
            {
                point.X = point.X - 2;
            }
            else if (mtionposition_x == width)
            {
                point.X = point.X + 2;
            }

            if (mtionposition_y == 0)
            {
                point.Y = point.Y - 2;
            }
            else if (mtionposition_y == height)
            {
                point.Y = point.Y + 2;
            }

            // Y轴与X轴的长度差
            point.X = point.X - mtionposition_x;
            point.Y = point.Y - mtionposition_y;

            // 许可范围，如果为0==>adjustframe，
            // 最大值为自定义程序
            int allowpoints_x = 16;
            int allowpoints_y = 16;


            // 下面的调整 解决了边界鼠标值 不超过值允许范围内
            // 为0时代表鼠标不受限制可调整范围
            // 注意(程序调整的将变为-)为负数代表要调整的大小和移动pos相反
            // 到0就表示我调整了 我再移动鼠标也没用了，因为对调整的坐标矩形起作用了。
            if (mtionposition_x == 0 && point.X < allowpoints_x)
            {
                point.X = allowpoints_x;
            }
            else if (mtionposition_x == width && point.X > -allowpoints_x)
            {
                point.X = -allowpoints_x;
            }

            if (mtionposition_y == 0 && point.Y < allowpoints_y)
            {
                point.Y = allowpoints_y;
            }
            else if (mtionposition_y == height && point.Y > -allowpoints_y)
            {
                point.Y = -allowpoints_y;
            }

            // Resize
            // 长宽 √
            float fixwidth = Math.Abs(point.X);
            // Worked example for handle 21 with x=10, y=20. Pointer (150,90) becomes (140,70),
            // then (138,68) after the margin, passes the limits and gives a 138x68 frame at the
            // unchanged origin. Pointer (15,25) becomes (3,3), is raised to 16 on each axis, and
            // gives 16x16.
            float fixheight = Math.Abs(point.Y);

            // 限制条件，如果不能调节宽高,水平或垂直大小不变
            // 限制单从Y轴方向调整或单从X轴方向调整
            if (mtionposition_x == width / 2)
            {
                // A middle handle keeps that dimension and zeroes its offset, so only the other
                // axis changes.
                fixwidth = width;
                point.X = 0;
            }
            if (mtionposition_y == height / 2)
            {
                fixheight = height;
                point.Y = 0;
            }

            // 长宽比设置，在长宽不能自由调整时，根据实际位置的图形长比进行自适应
            if (GetLKItemResizeRatio())
            {
                // Ratio locking runs only when GetLKItemResizeRatio returns true. The dimension
                // that was not dragged then follows from the other one through width/height.
                // Example: for a top-edge handle not at x=0, dragging a 100x50 frame to 80 wide
                // gives 40 high.
                if (mtionposition_x == 0)
                {
                    fixwidth = fixheight * width / height;
                }
                else if (mtionposition_y == 0)
                {
                    fixheight = fixwidth * height / width;
                }
                else if ((fixwidth / fixheight) > (width / height))
                {
                    fixwidth = fixheight * width / height;
                    point.X = point.X / Math.Abs(point.X) * fixwidth;
                }
                else
                {
                    fixheight = fixwidth * height / width;
                    point.Y = point.Y / Math.Abs(point.Y) * fixheight;
                }
            }


            // Handles on the right or bottom edge keep the original right or bottom edge fixed and
            // move the origin instead.
            PointF orig = GetFrameOrigin();
            if (mtionposition_x == width)
            {
                orig.X = original_rightbottom.X - fixwidth;
            }
            if (mtionposition_y == height)
            {
                orig.Y = original_rightbottom.Y - fixheight;
            }

            // Origin before size, so the move undo and the resize undo are recorded in that order.
            SetFrameOrigin(orig);
            SetFrameSize(fixwidth, fixheight);

            return;
        }

        /// <summary>
        /// 0 matches none of the handle codes 21 to 28, so Resize ignores it.
        /// </summary>
        public virtual int HitTestResizePoint(PointF point)
        {
            return 0;
        }

        // 获取长宽比设置
        private bool GetLKItemResizeRatio()
        {
            return false;
        }

        #endregion

        #region 其他操作
        public void SetCreating(bool creating)
        {
            // Only a real change notifies, using the default mode 5.
            if (m_bCreating != creating)
            {
                m_bCreating = creating;
                subjectDidChanged();
            }
        }
        public bool IsCreating()
        {
            return m_bCreating;
        }
        public void SetSelected(bool selected)
        {
            if (m_bSelected != selected)
            {
                m_bSelected = selected;
                if (canvas != null)
                {
                    // Reports directly to the canvas with a null subject and mode 0, bypassing
                    // subjectDidChanged, so a selection change cannot trigger auto-selection
                    // again.
                    canvas.SubjectDidChanged(null, 0);
                }
            }
        }
        public bool IsSelected()
        {
            return m_bSelected;
        }
        public void SetHasUndoMove(bool b)
        {
            m_bHasUndoMove = b;
        }
        public void SetGrouped(bool grouped)
        {
            // Stores the flag only; no notification or redraw follows.
            if (m_bGrouped != grouped)
            {
                m_bGrouped = grouped;
            }
        }
        public bool IsGrouped()
        {
            return m_bGrouped;
        }
        #endregion
        #region 查找与某图形相似的其他图形并返回
        public void GraphicToCanvasPoint(ref PointF point)
        {
            Matrix m = new Matrix();
            // Walks from this graphic up to the root, adding each level's translation. Example:
            // local point (5,5) in a graphic at (10,20), whose parent is at (100,200) and has no
            // parent, becomes (115,225).
            for (var g = this; g != null; g = g.GetSuperGraphic())
            {
                g.GetOriginTransformMatrix(ref m);
            }

            PointF[] points = { point };
            m.TransformPoints(points);
            point = points[0];
        }

        public virtual CAVGraphic GetPreviousGraphic()
        {
            return null;
        }

        public virtual CAVGraphic GetNextGraphic()
        {
            return null;
        }

        public CAVGraphic SeekSimilarGraphic(ushort direction, ushort type = 0)
        {
            bool candidate = false;

            // A non-zero type is replaced by one derived from this graphic. A connected input pin
            // or an output pin searches with 2 (input pins without an output pin); an unconnected
            // input pin searches with 1 (output pins). For any other graphic the given value
            // stays.
            if (type != 0)
            {
                if (this is CAVInPinGraphic)
                {
                    if (((CAVInPinGraphic)this).GetOutPinGraphic() != null)
                    {
                        type = 2;
                    }
                    else
                    {
                        type = 1;
                    }
                }
                else if (this is CAVOutPinGraphic)
                {
                    type = 2;
                }
            }

            PointF point;
            // Distances are squared and stored as ulong. min starts at the maximum, so the first
            // candidate with a smaller distance replaces the null result.
            ulong min = ulong.MaxValue;
            CAVGraphic theobject = null;
            // The reference point is this graphic's centre in canvas coordinates, and every
            // candidate is compared by its own centre.
            PointF mypoint = new PointF(GetFrame().Width / 2, GetFrame().Height / 2);
            GraphicToCanvasPoint(ref mypoint);
            List<CAVGraphic> parentGraphics = null;
            int subGraphicsIndex = 0;
            // GetNextGraphicIter advances the list-and-index pair by reference while it returns
            // true. Each visited entry, its subgraphics and their subgraphics are examined, so the
            // search reaches two levels below each visited graphic.
            while (canvas.GetNextGraphicIter(ref parentGraphics, ref subGraphicsIndex))
            {
                // Top-level graphics are candidates only for type 0. The pin filters below
                // apply to their children.
                if (type == 0)
                {
                    point = new PointF(parentGraphics[subGraphicsIndex].GetFrame().Width / 2, parentGraphics[subGraphicsIndex].GetFrame().Height / 2);
                    parentGraphics[subGraphicsIndex].GraphicToCanvasPoint(ref point);
                    candidate = false;
                    // Direction 0 looks up, 1 down, 2 left and 3 right, with y growing downward.
                    // Only candidates inside a 45-degree cone around that axis are kept. The
                    // strict inequality excludes this graphic itself and anything level with it.
                    // Example: from (100,100) going up, a centre at (110,60) qualifies because 10
                    // <= 40.
                    if (direction == 0)
                    {
                        candidate = (point.Y < mypoint.Y) && (Math.Abs(point.X - mypoint.X) <= Math.Abs(point.Y - mypoint.Y));
                    }
                    else if (direction == 1)
                    {
                        candidate = (point.Y > mypoint.Y) && (Math.Abs(point.X - mypoint.X) <= Math.Abs(point.Y - mypoint.Y));
                    }
                    else if (direction == 2)
                    {
                        candidate = (point.X < mypoint.X) && (Math.Abs(point.Y - mypoint.Y) <= Math.Abs(point.X - mypoint.X));
                    }
                    else if (direction == 3)
                    {
                        candidate = (point.X > mypoint.X) && (Math.Abs(point.Y - mypoint.Y) <= Math.Abs(point.X - mypoint.X));
                    }
                    if (candidate)
                    {
                        // For top-level graphics the distance along the axis is reduced by half
                        // the candidate's height (for up or down) or half its width (for left or
                        // right). Example: going up, a 30-high graphic centred 10 across and 40 up
                        // scores 10*10 + (40-15)*(40-15) = 725.
                        ulong distance = (ulong)Math.Abs(point.X - mypoint.X) * (ulong)Math.Abs(point.X - mypoint.X)
                                       + (ulong)(Math.Abs(point.Y - mypoint.Y) - parentGraphics[subGraphicsIndex].GetFrame().Height / 2) * (ulong)(Math.Abs(point.Y - mypoint.Y) - parentGraphics[subGraphicsIndex].GetFrame().Height / 2);
                        if (direction >= 2)
                        {
                            distance = (ulong)(Math.Abs(point.X - mypoint.X) - parentGraphics[subGraphicsIndex].GetFrame().Width / 2) * (ulong)(Math.Abs(point.X - mypoint.X) - parentGraphics[subGraphicsIndex].GetFrame().Width / 2)
                                     + (ulong)Math.Abs(point.Y - mypoint.Y) * (ulong)Math.Abs(point.Y - mypoint.Y);
                        }

                        if (distance < min)
                        {
                            theobject = parentGraphics[subGraphicsIndex];
                            min = distance;
                        }
                    }
                }

                    // Type 1 keeps only output pins and type 2 only input pins without an output
                    // pin; type 0 keeps every child.
                    foreach (var subGraphics in parentGraphics[subGraphicsIndex].GetSubGraphics())
                    {
                        if (type == 1)
                        {
                            if (!(subGraphics is CAVOutPinGraphic))
                                continue;
                        }
                        else if (type == 2)
                        {
                            if (!(subGraphics is CAVInPinGraphic) || ((CAVInPinGraphic)subGraphics).GetOutPinGraphic() != null)
                                continue;
                        }

                        point = new PointF(subGraphics.GetFrame().Width / 2, subGraphics.GetFrame().Height / 2);
                        subGraphics.GraphicToCanvasPoint(ref point);
                        candidate = false;
                        if (direction == 0)
                        {
                            candidate = (point.Y < mypoint.Y) && (Math.Abs(point.X - mypoint.X) <= Math.Abs(point.Y - mypoint.Y));
                        }
                        else if (direction == 1)
                        {
                            candidate = (point.Y > mypoint.Y) && (Math.Abs(point.X - mypoint.X) <= Math.Abs(point.Y - mypoint.Y));
                        }
                        else if (direction == 2)
                        {
                            candidate = (point.X < mypoint.X) && (Math.Abs(point.Y - mypoint.Y) <= Math.Abs(point.X - mypoint.X));
                        }
                        else if (direction == 3)
                        {
                            candidate = (point.X > mypoint.X) && (Math.Abs(point.Y - mypoint.Y) <= Math.Abs(point.X - mypoint.X));
                        }
                        if (candidate)
                        {
                            // Children are scored by the plain squared centre distance: a child
                            // centred 10 across and 40 up gives 100 + 1600 = 1700.
                            ulong distance = (ulong)Math.Abs(point.X - mypoint.X) * (ulong)Math.Abs(point.X - mypoint.X)
                                           + (ulong)Math.Abs(point.Y - mypoint.Y) * (ulong)Math.Abs(point.Y - mypoint.Y);

                            if (distance < min)
                            {
                                theobject = subGraphics;
                                min = distance;
                            }
                        }

                        // Grandchildren are filtered and scored by the same rules.
                        foreach (var l in subGraphics.GetSubGraphics())
                        {
                            if (type == 1)
                            {
                                if (!(l is CAVOutPinGraphic))
                                    continue;
                            }
                            else if (type == 2)
                            {
                                if (!(l is CAVInPinGraphic) || ((CAVInPinGraphic)l).GetOutPinGraphic() != null)
                                    continue;
                            }

                            point = new PointF(l.GetFrame().Width / 2, l.GetFrame().Height / 2);
                            l.GraphicToCanvasPoint(ref point);
                            candidate = false;
                            if (direction == 0)
                            {
                                candidate = (point.Y < mypoint.Y) && (Math.Abs(point.X - mypoint.X) <= Math.Abs(point.Y - mypoint.Y));
                            }
                            else if (direction == 1)
                            {
                                candidate = (point.Y > mypoint.Y) && (Math.Abs(point.X - mypoint.X) <= Math.Abs(point.Y - mypoint.Y));
                            }
                            else if (direction == 2)
                            {
                                candidate = (point.X < mypoint.X) && (Math.Abs(point.Y - mypoint.Y) <= Math.Abs(point.X - mypoint.X));
                            }
                            else if (direction == 3)
                            {
                                candidate = (point.X > mypoint.X) && (Math.Abs(point.Y - mypoint.Y) <= Math.Abs(point.X - mypoint.X));
                            }
                            if (candidate)
                            {
                                ulong distance = (ulong)Math.Abs(point.X - mypoint.X) * (ulong)Math.Abs(point.X - mypoint.X)
                                               + (ulong)Math.Abs(point.Y - mypoint.Y) * (ulong)Math.Abs(point.Y - mypoint.Y);
                                if (distance < min)
                                {
                                    theobject = l;
                                    min = distance;
                                }
                            }
                        }
                    }
            }

            // Returns null when no graphic lies in the requested direction.
            return theobject;
        }
        #endregion
        /// <summary>
        /// True for a graphic whose supergraphic has a width other than exactly 100000. A graphic
        /// with no parent, or under a parent with that width, counts as top-level for culling,
        /// selection and clip propagation.
        /// </summary>
        public bool IsAddOnGraphic()
        {
            return m_pSupergraphic != null && m_pSupergraphic.width != 100000;
        }

        #region 关于位置矩形和裁剪矩形的计算
        protected void CarculateOriginClipRect()
        {
            // The clip rect starts from the border rect and is widened to cover each child's clip
            // rect placed at the child's offset. Example: a 50x20 graphic with a child clip
            // (0,0,10,10) at (45,15) gets clip (0,0,55,25). The select rect is refreshed here too,
            // from the border rect only.
            originClipRect = GetOriginBorderRect();
            originSelectRect = GetOriginSelectRect();

            foreach (var g in m_pSubgraphics)
            {
                var rect = g.GetOriginClipRect();
                rect.Offset(g.x, g.y);
                originClipRect = RectangleF.Union(originClipRect, rect);
            }

            // Each add-on level rebuilds its parent in turn, stopping at the first graphic that is
            // not an add-on.
            if (IsAddOnGraphic())
            {
                GetSuperGraphic().CarculateOriginClipRect();
            }
        }
        #endregion
        /// <summary>
        /// Virtual properties, so an override changes what every frame method here reads and
        /// writes.
        /// </summary>
        protected virtual float x { get; set; }
        protected virtual float y { get; set; }
        protected virtual float height { get; set; }
        protected virtual float width { get; set; }
        protected RectangleF originClipRect;
        protected RectangleF originSelectRect;
        protected CAVCanvas canvas;
        protected CAVGraphic m_pSupergraphic;
        protected bool m_bCreating;
        protected bool m_bSelected;
        /// <summary>
        /// Set after the first move record in an undo group, so later offsets in that group add
        /// none; cleared by SetHasUndoMove.
        /// </summary>
        protected bool m_bHasUndoMove;
        protected bool m_bGrouped;
        public bool Resizable;
        public ColorType m_VarColorCtrl;
        /// <summary>
        /// A new Guid per instance, fixed at construction unless overridden.
        /// </summary>
        public virtual System.Guid Guid { get; } = System.Guid.NewGuid();
        public virtual IFBDObject GraphObject { get; }
        /// <summary>
        /// Children in drawing order: index 0 is drawn first and the last entry on top.
        /// </summary>
        protected List<CAVGraphic> m_pSubgraphics = new List<CAVGraphic>();
    }

    /// <summary>
    /// Draws a GraphicsPath in local coordinates with an optional filled background, a drop shadow
    /// and a stroke. It keeps a trimmed title whose changes are recorded for undo, and it scales
    /// the path on resize so the path follows the frame.
    /// </summary>
    public abstract class CAVPathGraphic : CAVGraphic
    {
        public Color CtrlColor
        {
            get { return ctrlColor; }
            set { ctrlColor = value; }
        }
        protected CAVPathGraphic(float x, float y, float w, float h) : base(x, y, w, h)
        {
            // Starts fully transparent: the background has alpha 0, so nothing is filled, and the
            // pen is transparent with zero width. The title colour is opaque black.
            backGroundColor = Color.FromArgb(0x00, 0x00, 0x00, 0x00);
            titleColor = Color.FromArgb(0xff, 0x00, 0x00, 0x00);
            stroke.Color = Color.FromArgb(0x00, 0x00, 0x00, 0x00);
            stroke.Width = 0.0f;
            stroke.StartCap = System.Drawing.Drawing2D.LineCap.Flat;
            stroke.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
            stroke.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
            stroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
        }

        protected CAVPathGraphic()
        {
            // Same defaults as the sized constructor.
            backGroundColor = Color.FromArgb(0x00, 0x00, 0x00, 0x00);
            titleColor = Color.FromArgb(0xff, 0x00, 0x00, 0x00);
            stroke.Color = Color.FromArgb(0x00, 0x00, 0x00, 0x00);
            stroke.Width = 0.0f;
            stroke.StartCap = System.Drawing.Drawing2D.LineCap.Flat;
            stroke.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
            stroke.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
            stroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
        }

        #region other
        public override void OnResize(float newWidth, float newHeight)
        {
            // Width and height still hold the old size here, because SetFrameSize calls this hook
            // before storing the new one. Example: 100x50 to 200x25 scales the path by 2 and 0.5
            // around the local origin. An old width or height of zero skips the scaling, which
            // would otherwise divide by zero, and leaves the path unchanged.
            if (GetFrame().Width == 0 || GetFrame().Height == 0)
                return;

            Matrix m = new Matrix();
            m.Scale(newWidth / GetFrame().Width, newHeight / GetFrame().Height);
            myPath.Transform(m);
        }
        #endregion

        public override void DrawReally(ref Graphics graphics)
        {
            // A background with alpha 0 fills nothing. Only a fully opaque background gets a
            // shadow, and only when the canvas is not hiding detail: a 50-alpha black rectangle at
            // (4,4) and a 70-alpha one at (2,2), both drawn before the fill so the fill paints
            // over them.
            if (backGroundColor.A > 0)
            {
                if (!canvas.IsHideDetail())
                {
                    if (backGroundColor.A == 255)
                    {
                        graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                        RectangleF rectShadow = new RectangleF(4, 4, width, height);
                        graphics.FillRectangle(new SolidBrush(Color.FromArgb(50, 0, 0, 0)), rectShadow);
                        rectShadow.Offset(-2, -2);
                        graphics.FillRectangle(new SolidBrush(Color.FromArgb(70, 0, 0, 0)), rectShadow);
                        // Sets smoothing to None rather than restoring the previous mode.
                        graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                    }
                }

                graphics.FillPath(new SolidBrush(backGroundColor), myPath);
            }
            // The stroke is always drawn, even with the default transparent zero-width pen.
            graphics.DrawPath(stroke, myPath);
        }

        public override bool HitTestReally(PointF point)
        {
            // Tests the border rect, not the path outline, so points inside the rect but outside a
            // non-rectangular path still hit.
            return GetOriginBorderRect().Contains(point);
        }

        public Color BackGroundColor
        {
            get { return backGroundColor; }
            set { backGroundColor = value; }
        }

        public Pen Stroke
        {
            get { return stroke; }
            set { stroke = value; }
        }

        protected virtual string title { get; set; }
        public string Title
        {
            get { return title; }
            set
            {
                // Values are trimmed before they are compared and stored, so a change only in
                // surrounding spaces is ignored. A null value throws, because Trim is called on
                // it.
                if (title == value.Trim())
                    return;

                if (canvas != null)
                {
                    // The text undo and anything recorded while AdjustFrameByTitle runs share one
                    // undo group. The undo object is built before the title changes.
                    canvas.GetUndoList().StartUndoGroup();
                }

                if (canvas != null)
                {
                    if (canvas.GetUndoList().IsAllowedToAddUndo())
                    {
                        canvas.GetUndoList().AddUndo(new CAVUndoText(this));
                    }
                }

                title = value.Trim();
                AdjustFrameByTitle();

                if (canvas != null)
                {
                    canvas.GetUndoList().StopUndoGroup(false);
                }

                // Notified after the group closes: 15 for monitoring graphics and 7 otherwise, as
                // in OffsetFrame.
                if (this is CAVMonitoringGraphic)
                {
                    subjectDidChanged(15);
                }
                else
                {
                    subjectDidChanged(7);
                }
            }
        }

        /// <summary>
        /// Empty hook, called after each title change once the new title is stored.
        /// </summary>
        public virtual void AdjustFrameByTitle()
        {
        }

        protected Color backGroundColor;
        protected Pen stroke = new Pen(Color.FromArgb(0x00, 0x00, 0x00, 0x00));
        protected Color titleColor;
        private Color ctrlColor;
        /// <summary>
        /// Path coordinates are local to the graphic, because Draw has already translated by x and
        /// y.
        /// </summary>
        protected System.Drawing.Drawing2D.GraphicsPath myPath = new System.Drawing.Drawing2D.GraphicsPath();
        protected Font font = new Font("Times New Roman", 12, FontStyle.Regular, GraphicsUnit.Pixel);
    }
}
