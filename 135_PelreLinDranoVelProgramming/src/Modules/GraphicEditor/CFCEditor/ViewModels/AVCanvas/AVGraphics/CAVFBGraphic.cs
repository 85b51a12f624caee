/*
 * Keeps a function-block graphic on the editor canvas in step with its Block model, and draws it.
 * Position, size, type name, instance name, execution order and active state are read from and
 * written to the Block directly. The constructor builds one pin graphic per input, in-out and
 * output variable and one graphic per comment, then listens to those collections. After that, any
 * add or remove on them adds or removes the matching graphic, reflows the pins in 16-unit rows,
 * resizes the frame and records an undo step. Property setters bracket their model changes with
 * undo records and change notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.FBD;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.UndoManager;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;

namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics
{
    /// <summary>
    /// A box graphic whose pins are subgraphics laid out in 16-unit rows: input-side pins at x =
    /// -16, output pins at x = frame width. Frame height and width are recomputed from pin
    /// positions and title text after every pin change.
    /// </summary>
    public class CAVFBGraphic: CAVBoxGraphic
    {
        /// <summary>
        /// The model object behind this graphic; geometry, names and variable lists are stored only
        /// here, never copied into the graphic.
        /// </summary>
        private Block block;
        /// <summary>
        /// When set, DrawReally crosses out the box with two diagonal lines.
        /// </summary>
        private bool isNotExist = false;
        /// <summary>
        /// When set, the instance name is drawn in a 16-unit band above the box, and
        /// GetOriginBorderRect grows to include that band.
        /// </summary>
        private bool isEnableInstanceName = false;

        //断点
        private bool isDebugPoint = false;

        public CAVFBGraphic(Block block)
        {
            this.block = block;
            
            // The clip rect and path are built before any pins are added; DrawReally later fills
            // myPath for the disabled overlay.
            this.CarculateOriginClipRect();
            CreatePath();
            InitialVariable();
            InitialComment();
        }

        /// <summary>
        /// The `as` cast yields null rather than throwing if the block is not an IFBDObject.
        /// </summary>
        public override IFBDObject GraphObject
        {
            get
            {
                return (this.block as IFBDObject);
            }
        }

        /// <summary>
        /// Pass-through to the block; DrawReally shows this number in a badge at the top-right
        /// corner.
        /// </summary>
        public int ExecutionOrder
        {
            get
            {
                return this.block.ExecutionOrderId;
            }
            set
            {
                this.block.ExecutionOrderId = value;
            }
        }

        public bool IsEnableInstanceName
        {
            get
            {
                return isEnableInstanceName;
            }
            set
            {
                if (value != isEnableInstanceName)
                {
                    isEnableInstanceName = value;                   
                    // GetOriginBorderRect changes its height by 16 with this flag, so the clip
                    // rect is recomputed before observers are notified.
                    CarculateOriginClipRect();
                    subjectDidChanged(7);
                }
            }
        }

        //增加属性断点状态属性
        public bool IsDebugPoint
        {
            get { return isDebugPoint; }
            set
            {
                if (isDebugPoint != value)
                {
                    isDebugPoint = value;

                    // Only the canvas is notified here, not subjectDidChanged, and only when the
                    // graphic is already on a canvas.
                    if (canvas != null)
                        canvas.SubjectDidChanged(null, 0);
                }
            }
        }

        /// <summary>
        /// Maps to the block's type name; AdjustFrameByTitle measures this text when sizing the
        /// box.
        /// </summary>
        protected override string title
        {
            get
            {
                return this.block.TypeName;
            }
            set
            {
                this.block.TypeName = value;
            }
        }

        public string InstanceName
        {
            get
            {
                return this.block.InstanceName;
            }
            set
            {
                // The raw value is compared before trimming, so " A" against a stored "A" is still
                // treated as a change and goes through the undo group.
                if (value == this.block.InstanceName)
                    return;

                // The undo record and the resize done by AdjustFrameByTitle are bracketed in one
                // undo group, so they are undone together.
                if(canvas!=null)
                    canvas.GetUndoList().StartUndoGroup();

                if(canvas!=null && canvas.GetUndoList().IsAllowedToAddUndo())
                    canvas.GetUndoList().AddUndo(new CAVUndoInstance(this));

                // The stored name is trimmed; the undo record above was created before this
                // change.
                this.block.InstanceName = value.Trim();
                AdjustFrameByTitle();

                if(canvas!=null)
                    canvas.GetUndoList().StopUndoGroup(false);

                subjectDidChanged(7);
            }
        }

        public override System.Guid Guid
        {
            get
            {
                return this.block.GlobalId;
            }
        }

        protected override float x
        {
            get
            {
                return this.block.GraphPosition.X;
            }
            set
            {
                // Convert.ToInt32 rounds to the nearest integer with ties to even, so 2.5 stores 2
                // and 3.5 stores 4; x, y, width and height all round this way.
                this.block.GraphPosition.X = Convert.ToInt32(value);
            }
        }

        protected override float y
        {
            get
            {
                return this.block.GraphPosition.Y;
            }
            set
            {
                this.block.GraphPosition.Y = Convert.ToInt32(value);
            }
        }

        protected override float height
        {
            get
            {
                return this.block.Height;
            }
            set
            {
                this.block.Height = Convert.ToInt32(value);
            }
        }

        protected override float width
        {
            get
            {
                return this.block.Width;
            }
            set
            {
                this.block.Width = Convert.ToInt32(value);
            }
        }

        /// <summary>
        /// Inactive blocks get a disabled-colour overlay in DrawReally; an undo record is added
        /// before the flag flips, and only on a real change.
        /// </summary>
        public bool IsActivate
        {
            get
            {
                return this.block.IsActivate;
            }
            set
            {
                if (this.block.IsActivate != value)
                {
                    if(canvas!=null && canvas.GetUndoList().IsAllowedToAddUndo())
                        canvas.GetUndoList().AddUndo(new CAVUndoEnabled(this));

                    this.block.IsActivate = value;

                    subjectDidChanged(7);
                }
            }
        }

        /// <summary>
        /// Display-only flag kept on the graphic, not the block; a change triggers a redraw
        /// notification.
        /// </summary>
        public bool IsNotExist
        {
            get 
            {
                return this.isNotExist; 
            }
            set 
            {
                if (this.isNotExist != value)
                {
                    this.isNotExist = value;

                    subjectDidChanged(7);
                }
            }
        }

        /// <summary>
        /// Only the model list is changed here; CommentListCollectionChanged reacts by adding the
        /// graphic and the undo step.
        /// </summary>
        public override void AddComment(Comment comment)
        {
            this.block.CommentList.Add(comment);
        }

        public override void RemoveComment(Comment comment)
        {
            this.block.CommentList.Remove(comment);
        }

        /// <summary>
        /// True only when the first input variable's formal parameter is exactly "En"; an "En" in
        /// any other position does not count.
        /// </summary>
        public bool IsEnableEn
        {
            get
            {
                return ((this.block.InputVariables.Count != 0) &&
                    (this.block.InputVariables.First().FormalParameter == "En"));
            }
        }

        /// <summary>
        /// Adding or removing the "En" input fires InputVarListCollectionChanged, which handles the
        /// frame growth and pin shifting; this method changes only the model list.
        /// </summary>
        public void SetEnableEn(bool enable)
        {
            BlockInVariable first = null;

            if (this.block.InputVariables.Count != 0)
            {
                first = this.block.InputVariables.First();
            }
            
            // When enabling, a BOOL "En" input is inserted at index 0 unless the list already
            // starts with "En", so repeated calls never add a second one.
            if (enable)
            {
                if (first == null)
                {
                    this.block.InputVariables.Insert(0, 
                        new BlockInVariable("En") { Type = new PelreLin.DranoVel.Tag.Type.ElementaryType(PelreLin.DranoVel.Tag.Type.ElementaryDataType.BOOL) });
                }
                else if (first.FormalParameter != "En")
                {
                    this.block.InputVariables.Insert(0, 
                        new BlockInVariable("En") { Type = new PelreLin.DranoVel.Tag.Type.ElementaryType(PelreLin.DranoVel.Tag.Type.ElementaryDataType.BOOL) });
                }
            }
            else if (first != null && first.FormalParameter == "En")
            {
                // Only a leading "En" is removed; disabling when the first input is something else
                // does nothing.
                this.block.InputVariables.Remove(first);
            }
        }

        public override void DrawReally(ref Graphics graphics)
        {
            base.DrawReally(ref graphics);

            // Drawn after the base box so the disabled colour covers it along myPath.
            if (!this.IsActivate)
                graphics.FillPath(new SolidBrush(CAVParameters.DISABLE_COLOR), myPath);

            // A cross from corner to corner in local coordinates marks a block whose isNotExist
            // flag is set.
            if (this.IsNotExist)
            {
                graphics.DrawLine(new Pen(CAVParameters.BOX_STROKE_COLOR), 0, 0, width, height);
                graphics.DrawLine(new Pen(CAVParameters.BOX_STROKE_COLOR), width, 0, 0, height);
            }
            
            string execIdStr = ExecutionOrder.ToString();
            // Badge width grows with digit count: for order 12 the length is 2, so 16*2/2.6 ≈
            // 12.3; width = (int)(12.3+5) = 17 and x = (int)(width-18.3), keeping the badge about
            // 1 unit inside the right edge at y = 1, height 14.
            Rectangle drawExecIdRect = new Rectangle(
                (int)(width - (16 * execIdStr.Length / 2.6 + 6)), 
                1 ,
                (int)(16 * execIdStr.Length / 2.6 + 5), 
                14);

            graphics.FillRectangle(new SolidBrush(CAVParameters.ORDER_BACKGROUND_COLOR), drawExecIdRect);
            graphics.DrawRectangle(new Pen(CAVParameters.ORDER_STROKE_COLOR), drawExecIdRect);
            
            // Far alignment right-aligns the order number inside the badge.
            StringFormat execIdStringFormat = new StringFormat();
            execIdStringFormat.Alignment = StringAlignment.Far;
            graphics.DrawString(execIdStr, font, new SolidBrush(CAVParameters.ORDER_TITLE_COLOR), drawExecIdRect, execIdStringFormat);

            // The same StringFormat is reused, switched to centred, for the name band from y = -16
            // to 0 above the box.
            if (IsEnableInstanceName)
            {
                execIdStr = InstanceName;
                execIdStringFormat.LineAlignment = StringAlignment.Near;
                execIdStringFormat.Alignment = StringAlignment.Center;
                // Purple is the fallback when m_VarColorCtrl matches none of the three colour
                // types; the literal "..." always gets the unknown-string colour.
                Color color = Color.FromArgb(255, 128, 0, 128);
                if (InstanceName == "...")
                {
                    color = CAVParameters.UNKNOWNSTR_COLOR;
                }
                else if (m_VarColorCtrl == ColorType.VAR_DEFAULT_COLOR_TYPE)
                {
                    color = canvas.GetDefaultVarColor();
                }
                else if (m_VarColorCtrl == ColorType.VAR_GLOVAR_COLOR_TYPE)
                {
                    color = canvas.GetGlobolVarColor();
                }
                else if (m_VarColorCtrl == ColorType.VAR_LOCVAR_COLOR_TYPE)
                {
                    color = canvas.GetLocalVarColor();
                }

                // canvas is not null-checked on this path when a variable colour type is set.
                graphics.DrawString(
                    execIdStr, 
                    font, 
                    new SolidBrush(color),
                    new RectangleF(0, -16, width, 16), 
                    execIdStringFormat);
            }

            // A red 8×8 dot at (3,3) in the top-left corner marks a debug point.
            if (IsDebugPoint)
            {
                Color color = Color.FromArgb(255, 255, 0, 0);
                float size = 8;
                graphics.FillEllipse(new SolidBrush(color), new Rectangle(3, 3, (int)size, (int)size));
            }
        }

        /// <summary>
        /// Extends the base border upward by 16 and taller by 16 when the instance name is shown,
        /// so the name band above the box counts as part of the border.
        /// </summary>
        public override RectangleF GetOriginBorderRect()
        {
            RectangleF rect = base.GetOriginBorderRect();

            if (IsEnableInstanceName)
            {
                rect.Y -= 16;
                rect.Height += 16;
            }

            return rect;
        }

        /// <summary>
        /// Inserts a pin either before pSelectedGraphic, pushing same-type pins at and after it
        /// down one row, or, with no selection, one row below the last pin of the same graphic
        /// type. The frame then grows to fit and the width is recomputed.
        /// </summary>
        public void AddPinGraphic(CAVPinGraphic pPinGraphic, CAVPinGraphic pSelectedGraphic=null)
        {
            CAVGraphic mSameTypeGraphic = null;
            int nSameTypeInsertPos = 0;
            // index tracks the position of the element being visited in the reverse walk; when the
            // loop breaks on the selected graphic, it holds that graphic's list index.
            int index = GetSubGraphics().Count() - 1;

            // Walks subgraphics from last to first.
            foreach (CAVGraphic graphic in m_pSubgraphics.Reverse<CAVGraphic>())
            {
                // Records the slot just after the last pin in list order; the value is at least 1,
                // so it is set only once. With no pins it stays 0 and the pin is inserted at the
                // front.
                if (nSameTypeInsertPos == 0 && graphic is CAVPinGraphic)
                {
                    nSameTypeInsertPos = m_pSubgraphics.IndexOf(graphic) + 1;
                }
                if (pSelectedGraphic != null)
                {
                    // Every same-type pin from the end back to the selection, the selection
                    // included, moves down one row to open a slot.
                    if (graphic.GetType() == pPinGraphic.GetType())
                    {
                        graphic.OffsetFrame(0, 16);
                    }
                    if (graphic == pSelectedGraphic)
                    {
                        break;
                    }
                }
                else
                {
                    // Without a selection the walk stops at the last same-type pin; by then
                    // nSameTypeInsertPos has been set at or before it, since that graphic is
                    // itself a pin.
                    if (graphic.GetType() == pPinGraphic.GetType())
                    {
                        mSameTypeGraphic = graphic;
                        break;
                    }
                }
                index--;
            }
            if (pSelectedGraphic != null)
            {
                // A selection of a different pin type is ignored: the pin goes to a default spot,
                // below the box for input-side pins or row 16 for outputs. Clearing
                // pSelectedGraphic also skips the selection change at the end.
                if (pSelectedGraphic.GetType() != pPinGraphic.GetType())
                {
                    if (pPinGraphic is CAVInPinGraphic)
                    {
                        pPinGraphic.SetFrameOrigin(-16, this.GetFrame().Height);
                    }
                    else
                    {
                        pPinGraphic.SetFrameOrigin(this.GetFrame().Width, 16);
                    }
                    pSelectedGraphic = null;
                }
                else
                {
                    // The selection has already been pushed down 16, so Y-16 is its old row; the
                    // new pin takes that row and is inserted at the selection's list index, just
                    // before it.
                    pPinGraphic.SetFrameOrigin(pSelectedGraphic.GetFrame().X, pSelectedGraphic.GetFrame().Y - 16);
                }
                AddSubgraphic(pPinGraphic, index);
            }
            else
            {
                // First pin of its type: inputs start at row 16, outputs at row 16 or at row 32
                // when an "En" input occupies the first input row.
                if (mSameTypeGraphic == null)
                {
                    if (pPinGraphic is CAVInPinGraphic)
                    {
                        pPinGraphic.SetFrameOrigin(-16, 16);
                    }
                    else
                    {
                        // Example: with subgraphics [In0, In1, Out0, Comment], adding an input
                        // visits Comment, then Out0 (insert position 3), then In1. The new pin
                        // lands at In1.Y+16 and is inserted at index 3.
                        pPinGraphic.SetFrameOrigin(this.GetFrame().Width, this.IsEnableEn ? 32 : 16);
                    }
                }
                else
                {
                    pPinGraphic.SetFrameOrigin(mSameTypeGraphic.GetFrame().X, mSameTypeGraphic.GetFrame().Y + 16);
                }
                AddSubgraphic(pPinGraphic, nSameTypeInsertPos);
            }
            
            // Stops at the first subgraphic, scanning from the end, whose bottom is below the
            // frame, and grows the height to that bottom; the frame only grows here, never
            // shrinks.
            for(int i = GetSubGraphics().Count-1; i>=0; i--)
            {
                if((GetSubGraphics()[i].GetFrame().Y + GetSubGraphics()[i].GetFrame().Height) > GetFrame().Height)
                {
                    SetFrameSize(GetFrame().Width, GetSubGraphics()[i].GetFrame().Y + GetSubGraphics()[i].GetFrame().Height);
                    break;
                }
                index--;
            }

            // Width is refitted after the rows change, because pin titles on a row add to the
            // required width.
            AdjustFrameByTitle();
            // Only the selected-insert path moves the canvas selection to the new pin.
            if (pSelectedGraphic != null)
            {                
                if (null != canvas)
                {
                    canvas.ClearSelectedGraphics();
                    canvas.AddSelectedGraphic(pPinGraphic);
                }
            }
        }

        /// <summary>
        /// Removes pSelectedGraphic and moves each same-type pin after it in the list up one row.
        /// With no selection, the last input-side pin in the list is removed instead. Afterwards
        /// the height is set to the lowest subgraphic bottom, so it can shrink as well as grow.
        /// </summary>
        public void DeletePinGraphic(CAVPinGraphic pSelectedGraphic=null)
        {
            CAVGraphic mSameTypeGraphic = null;
            // Same-type pins are shifted up until the selection is reached and removed;
            // mSameTypeGraphic ends as the nearest same-type pin after the selection, which now
            // sits in the freed row.
            foreach (CAVGraphic graphic in m_pSubgraphics.Reverse<CAVGraphic>())
            {
                if(pSelectedGraphic != null)
                {
                    if(graphic == pSelectedGraphic)
                    {
                        RemoveGraphic(graphic);
                        break;
                    }
                    if(graphic.GetType() == pSelectedGraphic.GetType() )
                    {
                        graphic.OffsetFrame(0, -16);                        
                        mSameTypeGraphic = graphic;
                    }
                }
                else
                {
                    if(graphic is CAVInPinGraphic)
                    {
                        RemoveGraphic(graphic);
                        break;
                    }
                }
            }

            // Height becomes the largest bottom edge among the remaining subgraphics.
            float maxTop = -999999f;

            foreach (CAVGraphic graphic in m_pSubgraphics.Reverse<CAVGraphic>())
            {
                if ((graphic.GetFrame().Y + graphic.GetFrame().Height) > maxTop)
                {
                    maxTop = (graphic.GetFrame().Y + graphic.GetFrame().Height);
                }
            }

            if (maxTop != GetFrame().Height)
            {
                SetFrameSize(GetFrame().Width, maxTop);
            }

            AdjustFrameByTitle();
            // Selection moves to the pin that slid into the removed row, so repeated deletes walk
            // down the column.
            if (mSameTypeGraphic != null)
            {                
                if (null != canvas)
                {
                    canvas.ClearSelectedGraphics();
                    canvas.AddSelectedGraphic(mSameTypeGraphic);
                }
            }
        }

        /// <summary>
        /// Returns the sibling before this graphic in its parent's list, or null when this is the
        /// first.
        /// </summary>
        public override CAVGraphic GetPreviousGraphic()
        {
            int index = GetSuperGraphic().GetSubGraphics().IndexOf(this);
            if(index==0)
                return null;
            return GetSuperGraphic().GetSubGraphics()[index-1];
        }

        /// <summary>
        /// Returns the sibling after this graphic in its parent's list, or null when this is the
        /// last.
        /// </summary>
        public override CAVGraphic GetNextGraphic()
        {
            int index = GetSuperGraphic().GetSubGraphics().IndexOf(this);
            if (index == GetSuperGraphic().GetSubGraphics().Count - 1)
                return null;
            return GetSuperGraphic().GetSubGraphics()[index + 1];
        }

        /// <summary>
        /// Sets the width to the widest of: type name plus 40, instance name, and for each 16-unit
        /// row, 8 plus the summed titles of pins on that row. The result is rounded to a multiple
        /// of 16 with a minimum of 96; height is kept.
        /// </summary>
        public override void AdjustFrameByTitle()
        {
            // While undoing, the frame size being restored must not be overwritten by a fresh
            // measurement.
            if(canvas!=null && canvas.GetUndoList().IsUndoing() )
                return;
            // Boxes narrower than 96 are left at their current width.
            if(this.width<96)
                return;

            FontFamily fontFamily = font.FontFamily;
            StringFormat stringFormat = new StringFormat();
            if (GetSubGraphics().Count == 0)
            {
                stringFormat.Alignment = StringAlignment.Near;
                stringFormat.LineAlignment = StringAlignment.Near;
            }
            else
            {
                stringFormat.Alignment = StringAlignment.Center;
                stringFormat.LineAlignment = StringAlignment.Center;
            }

            // Text widths come from the path bounds of the string at the current font size and
            // style.
            String str = title;
            GraphicsPath graphicsPath1 = new GraphicsPath();
            graphicsPath1.AddString(str, fontFamily, (int)font.Style, font.Size,
                                new PointF(0, 0), stringFormat);
            RectangleF rectF1 = graphicsPath1.GetBounds();
            // 40 units of padding are added to the type-name width.
            rectF1.Width += 40;

            str = InstanceName;
            GraphicsPath graphicsPath2 = new GraphicsPath();
            graphicsPath2.AddString(str, fontFamily, (int)font.Style, font.Size,
                                new PointF(0, 0), stringFormat);
            RectangleF rectF2 = graphicsPath2.GetBounds();
            if(rectF2.Width>rectF1.Width)
                rectF1.Width = rectF2.Width;

            // Rows are matched by exact equality of Y with multiples of 16, so a pin off the
            // 16-unit grid adds nothing to any row.
            for (int i = 0; i < height; i = i + 16)
            {
                float nWidth = 8;
                foreach (CAVGraphic graphic in m_pSubgraphics)
                {
                    RectangleF rect = graphic.GetFrame();
                    if (rect.Y == i && graphic is CAVPinGraphic)
                    {
                        CAVPinGraphic pinGraphic = (CAVPinGraphic)graphic;
                        GraphicsPath graphicsPath = new GraphicsPath();
                        graphicsPath.AddString(pinGraphic.Title, fontFamily, (int)font.Style, font.Size,
                                            new PointF(0, 0), stringFormat);
                        RectangleF rectF = graphicsPath.GetBounds();
                        nWidth += rectF.Width;
                    }
                }
                if (nWidth > rectF1.Width)
                {
                    rectF1.Width = nWidth;
                }
            }

            // Divides by 16, adds 1.4 and truncates: 100 → 6.25+1.4 = 7.65 → 7*16 = 112; 70 →
            // 5.775 → 80, then raised to the 96 minimum.
            rectF1.Width = ((int)(rectF1.Width / 16 + 1.4)) * 16;
            if (rectF1.Width < 96)
                rectF1.Width = 96;
            SetFrameSize(rectF1.Width, height);
        }

        #region private Method
        /// <summary>
        /// Builds a graphic for each existing comment, then subscribes so later list changes are
        /// mirrored.
        /// </summary>
        private void InitialComment()
        {
            foreach (Comment comment in this.block.CommentList)
            {
                AddSubgraphic(new CAVObjectCommentGraphic(comment),-1);
            }

            this.block.CommentList.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(CommentListCollectionChanged);
        }

        /// <summary>
        /// Keeps comment graphics in step with the block's comment list and records an undo item
        /// for each added or removed comment, when undo recording is allowed.
        /// </summary>
        private void CommentListCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (Comment comment in e.NewItems)
                {
                    AddSubgraphic(new CAVObjectCommentGraphic(comment),-1);

                    if (canvas != null && canvas.GetUndoList().IsAllowedToAddUndo())
                        canvas.GetUndoList().AddUndo(new CAVUndoAddItem<Comment>(this.block.CommentList, comment));
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                // Only Add and Remove actions are handled; Replace, Move and Reset leave the
                // graphics unchanged.
                foreach (Comment comment in e.OldItems)
                {
                    // The comment graphic is found by GlobalId; the undo step recorded for a
                    // removal uses CAVUndoRemoveItem.
                    CAVGraphic graphic = (from x in this.GetSubGraphics()
                                          where x.Guid == comment.GlobalId
                                          select x).FirstOrDefault();
                    RemoveGraphic(graphic);

                    if (canvas != null && canvas.GetUndoList().IsAllowedToAddUndo())
                        canvas.GetUndoList().AddUndo(new CAVUndoRemoveItem<Comment>(this.block.CommentList, comment));
                }
            }
        }

        /// <summary>
        /// Pins are added in the order inputs, in-outs, outputs through AddPinGraphic without a
        /// selection, so each lands one row below the previous pin of its graphic type. The
        /// subscriptions are attached only after that, so building does not record undo steps.
        /// </summary>
        private void InitialVariable()
        {
            foreach (BlockInVariable var in this.block.InputVariables)
            {
                this.AddPinGraphic(new CAVInBlockPinGraphic(var, 0, 0));
            }

            foreach (BlockInOutVariable var in this.block.InOutVariables)
            {
                this.AddPinGraphic(new CAVInOutBlockPinGraphic(var, 0, 0));
            }

            foreach (BlockOutVariable var in this.block.OutputVariables)
            {
                this.AddPinGraphic(new CAVOutBlockPinGraphic(var, 0, 0));
            }

            this.block.InputVariables.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(InputVarListCollectionChanged);
            this.block.InOutVariables.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(InOutVarListCollectionChanged);
            this.block.OutputVariables.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(OutputVarListCollectionChanged);
        }

        /// <summary>
        /// Mirrors input-list changes into pin graphics; "En" is special-cased on both add and
        /// remove because it occupies the first input row.
        /// </summary>
        private void InputVarListCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (BlockInVariable var in e.NewItems)
                {
                    // Adding "En" makes the box 16 taller and shifts every existing pin, outputs
                    // included, down one row before placing the En pin at (-16, 16).
                    if (var.FormalParameter == "En")
                    {
                        SetFrameSize(GetFrame().Width, GetFrame().Height + 16);
                        foreach (CAVGraphic graphic in m_pSubgraphics)
                        {
                            if (graphic is CAVPinGraphic)
                            {
                                graphic.OffsetFrame(0, 16);
                            }
                        }
                        // Inserted at subgraphic index 0 to match its index-0 position in
                        // InputVariables.
                        AddSubgraphic(new CAVInBlockPinGraphic(var, -16, 16), 0);
                    }
                    else
                    {
                        this.AddPinGraphic(new CAVInBlockPinGraphic(var, 0, 0));
                    }
                    if (canvas != null && canvas.GetUndoList().IsAllowedToAddUndo())
                        canvas.GetUndoList().AddUndo(new CAVUndoAddItem<BlockInVariable>(this.block.InputVariables, var));
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (BlockInVariable var in e.OldItems)
                {
                    // Pin graphics are matched by comparing each subgraphic's Guid with the
                    // variable's GlobalId; a non-pin match becomes null through the `as` cast.
                    CAVPinGraphic graphic = (from x in this.GetSubGraphics()
                                          where x.Guid == var.GlobalId
                                          select x).FirstOrDefault() as CAVPinGraphic;
                    if (var.FormalParameter == "En")
                    {                        
                        // Shrinks only when the second subgraphic is also a pin, so a box with En
                        // as its only pin keeps its height here; DeletePinGraphic below recomputes
                        // the height in either case.
                        if(m_pSubgraphics.Count>1 && m_pSubgraphics[1] is CAVPinGraphic)
                        {
                            SetFrameSize(GetFrame().Width, GetFrame().Height - 16);
                        }
                        foreach (CAVGraphic graphicEx in m_pSubgraphics)
                        {
                            // Input pins are moved up by DeletePinGraphic below.
                            if (graphicEx is CAVPinGraphic && graphicEx.GetType() != typeof(CAVInBlockPinGraphic))
                            {
                                graphicEx.OffsetFrame(0, -16);
                            }
                        }                        
                    }
                    // With a null graphic, DeletePinGraphic takes its no-selection branch and
                    // removes the last input-side pin instead.
                    this.DeletePinGraphic(graphic);
                    
                    if (canvas != null && canvas.GetUndoList().IsAllowedToAddUndo())
                        canvas.GetUndoList().AddUndo(new CAVUndoRemoveItem<BlockInVariable>(this.block.InputVariables, var));
                }
            }
        }

        /// <summary>
        /// Mirrors in-out list changes into pin graphics through AddPinGraphic and
        /// DeletePinGraphic, with one undo item per variable.
        /// </summary>
        private void InOutVarListCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (BlockInOutVariable var in e.NewItems)
                {
                    this.AddPinGraphic(new CAVInOutBlockPinGraphic(var, 0, 0));
                    if (canvas != null && canvas.GetUndoList().IsAllowedToAddUndo())
                        canvas.GetUndoList().AddUndo(new CAVUndoAddItem<BlockInOutVariable>(this.block.InOutVariables, var));
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (BlockInOutVariable var in e.OldItems)
                {
                    CAVPinGraphic graphic = (from x in this.GetSubGraphics()
                                          where x.Guid == var.GlobalId
                                          select x).FirstOrDefault() as CAVPinGraphic;
                    this.DeletePinGraphic(graphic);
                    
                    if (canvas != null && canvas.GetUndoList().IsAllowedToAddUndo())
                        canvas.GetUndoList().AddUndo(new CAVUndoRemoveItem<BlockInOutVariable>(this.block.InOutVariables, var));
                }
            }
        }

        /// <summary>
        /// Mirrors output list changes into pin graphics the same way; a removed output's same-type
        /// pins below it move up one row.
        /// </summary>
        private void OutputVarListCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (BlockOutVariable var in e.NewItems)
                {
                    this.AddPinGraphic(new CAVOutBlockPinGraphic(var, 0, 0));
                    if (canvas != null && canvas.GetUndoList().IsAllowedToAddUndo())
                        canvas.GetUndoList().AddUndo(new CAVUndoAddItem<BlockOutVariable>(this.block.OutputVariables, var));
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (BlockOutVariable var in e.OldItems)
                {
                    CAVPinGraphic graphic = (from x in this.GetSubGraphics()
                                          where x.Guid == var.GlobalId
                                          select x).FirstOrDefault() as CAVPinGraphic;
                    this.DeletePinGraphic(graphic);
                    
                    if (canvas != null && canvas.GetUndoList().IsAllowedToAddUndo())
                        canvas.GetUndoList().AddUndo(new CAVUndoRemoveItem<BlockOutVariable>(this.block.OutputVariables, var));
                }
            }
        }
        #endregion
    }
}
