/*
 * Base for the small pin shapes on CFC blocks, linking a diagram node to an IPinBase model. When a
 * model is given, the constructor builds a modifier label, shifts and sizes the shape, and mirrors
 * the model's comments as child comment graphics. It also subscribes to model and comment-list
 * events, which Dispose unsubscribes. Draw picks an ellipse for negated pins, or else a rectangle
 * style from the first data type. Comment additions and removals become child elements and, when
 * allowed, undo steps against the list from GetCommentList.
 */
using Obledex.GraphicEngine.CFC.UndoManager;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using PelreLin.DIAStudio.Tag.Type;
using PelreLin.DranoVel.Tag.Type;

using SolsaVel.Programming.CFC.GraphicObject;
using SolsaVel.Programming.CFC.UndoManager;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UiComponent
{
    [Serializable]
    public abstract class CAVPinGraphic : Dalssoft.DiagramNet.NodeElement, Dalssoft.DiagramNet.IControllable, IComment, Dalssoft.DiagramNet.IToolTip
    {
        #region Member

        /// <summary>
        /// Non-negated pins take RectanglePinSize and negated pins take EllipsePinSize; UpdateShape
        /// switches between the two.
        /// </summary>
        public static readonly System.Drawing.Size RectanglePinSize = new System.Drawing.Size(8, 3);
        public static readonly System.Drawing.Size RectangleLabelSize = new System.Drawing.Size(10, 16);
        public static readonly System.Drawing.Size EllipsePinSize = new System.Drawing.Size(8, 8);

        protected static readonly System.Drawing.SolidBrush ShadowBrush1 = new System.Drawing.SolidBrush(Color.FromArgb(50, 0, 0, 0));
        protected static readonly System.Drawing.SolidBrush ShadowBrush2 = new System.Drawing.SolidBrush(Color.FromArgb(70, 0, 0, 0));
        protected readonly GraphicParameters _gParam;
        protected readonly IGraphicParent _canvas;

        /// <summary>
        /// One font instance is shared by the labels of all pins.
        /// </summary>
        private static System.Drawing.Font _pinLabelFont = new System.Drawing.Font(Utilities.FontPattern.CanvasFont, 11, System.Drawing.FontStyle.Regular, Utilities.FontPattern.CanvasGraphicFormat);

        /// <summary>
        /// Not serialized; GetController creates it on first use, so a deserialized pin gets a new
        /// controller.
        /// </summary>
        [NonSerialized]
        private Dalssoft.DiagramNet.RectangleController _controller;

        protected System.Drawing.Color fillColor1 = System.Drawing.Color.White;

        protected System.Drawing.Color fillColor2 = System.Drawing.Color.DodgerBlue;
        protected Dalssoft.DiagramNet.LabelElement _label = new Dalssoft.DiagramNet.LabelElement();

        private Image _backupgroup = null;
        private bool _negated;
        private IUndoListAdd _undoListAdd;
        /// <summary>
        /// When set, GetBrush and GetPen return the callback's object and mark it as not to be
        /// disposed. The constructor points both at shared objects from the graphic parameters.
        /// </summary>
        protected Func<Dalssoft.DiagramNet.BaseElement, Brush> _externalBrushSourceFunc = null;
        protected Func<Dalssoft.DiagramNet.BaseElement, Pen> _externalPenSourceFunc = null;

        #endregion Member

        #region Constructor

        internal CAVPinGraphic(IPinBase pinGraphicNotify, int x, int y, GraphicParameters gParam, IUndoListAdd undoListAdd, IGraphicParent canvas, int connectorPosition = 0)
            : base(x, y, 0, 0, connectorPosition)
        {
            _gParam = gParam;
            _canvas = canvas;
            PinGraphicBase = pinGraphicNotify;
            // The location is set before UpdateShape, which shifts it vertically from this point.
            this.Location = new System.Drawing.Point(x, y);

            _undoListAdd = undoListAdd;
            SetExternalBrushSource(GetRectBrush);
            SetExternalPenSource(GetRectPen);
            this.BorderColor = _gParam.PinBorderColor;
            BorderWidth = _gParam.PinBorderWidth;
            this.Opacity = 100;
            this.Visible = true;
            this._drawDropShadow = false;
            if (this.PinGraphicBase != null)
            {
                _label = new PinLabelElement(this.PinGraphicBase);
                // Passing true halves the vertical shift. With GridSize 16, a new non-negated pin
                // moves down 2 to become 8x3. A later switch to negated moves it up 4, which is 2
                // above the start, and makes it 8x8.
                this.UpdateShape(true);
                this.InitialComment();
                _label.Size = new Size(20, 16);
                _label.Location = BestLabelLocation;
                _label.Font = _pinLabelFont;
                _label.ReadOnly = true;
                _label.Alignment = System.Drawing.StringAlignment.Near;

                // UpdateStatus runs after the label is set up because it writes the label text and
                // location.
                this.UpdateStatus();
                this.SubElements.Add(_label);

                // Dispose removes this handler and the comment-list handler added in
                // InitialComment.
                this.PinGraphicBase.PropertyChanged += PinGraphicNotify_PropertyChanged;
            }

            // The connector label is read-only, and neither the connector nor the pin can be
            // dragged by its controller, so the pin stays where the block puts it.
            Connectors[0].Label.ReadOnly = true;
            ((Dalssoft.DiagramNet.IMoveController)((Dalssoft.DiagramNet.IControllable)Connectors[0]).GetController()).CanMove = false;
            ((Dalssoft.DiagramNet.IMoveController)((Dalssoft.DiagramNet.IControllable)this).GetController()).CanMove = false;
        }

        #endregion

        #region Implement CAVPinGraphic

        /// <summary>
        /// Draw and DrawBorder use this flag, while BestLabelLocation and UpdateShape read the
        /// model's Negated.
        /// </summary>
        public virtual bool Negated
        {
            get => _negated;
            set
            {
                this._negated = value;
            }
        }

        #endregion

        #region Implement CAVPinGraphic(NodeElement)

        public virtual System.Drawing.Color FillColor1
        {
            get => fillColor1;
            set
            {
                fillColor1 = value;
                this.OnAppearanceChanged();
            }
        }
        public virtual System.Drawing.Color FillColor2
        {
            get => fillColor2;
            set
            {
                fillColor2 = value;
                this.OnAppearanceChanged();
            }
        }

        public virtual Dalssoft.DiagramNet.LabelElement Label
        {
            get => _label;
            set
            {
                _label = value;
                this.OnAppearanceChanged();
            }
        }

        /// <summary>
        /// The image is painted over the pin only in DrawEllipse.
        /// </summary>
        [DefaultValue(null)]
        public System.Drawing.Image Backgroup
        {
            get { return this._backupgroup; }
            set { this._backupgroup = value; }
        }

        #endregion Implement CAVPinGraphic(NodeElement)

        protected SolsaVel.Programming.CFC.UndoManager.IUndoListAdd UndoListAdd => _undoListAdd;

        /// <summary>
        /// Gets the IPinBase object that is displayed by the CAVPinGraphic object on the graphical manager.
        /// </summary>
        /// <value>
        /// IPinBase Object.
        /// </value>
        public IPinBase PinGraphicBase { get; }

        /// <summary>
        /// Puts the label 5 pixels left of the pin and above it by half the label height plus a
        /// grid fraction. With GridSize 15, Y is Location.Y - 8 - 5 for a normal pin and Location.Y
        /// - 8 - 3 for a negated pin, using integer division.
        /// </summary>
        private System.Drawing.Point BestLabelLocation
        {
            get
            {
                if (!this.PinGraphicBase.Negated)
                {
                    return new System.Drawing.Point(this.Location.X - 5,
                                                    this.Location.Y - CAVPinGraphic.RectangleLabelSize.Height / 2 - _gParam.GridSize / 3);
                }
                return new System.Drawing.Point(this.Location.X - 5,
                                                this.Location.Y - CAVPinGraphic.RectangleLabelSize.Height / 2 - _gParam.GridSize / 5);
            }
        }

        #region Method
        public override void Draw(System.Drawing.Graphics g)
        {
            // Clears the invalidation flag before painting.
            this.IsInvalidated = false;
            if (this.Negated)
            {
                this.DrawEllipse(g);
            }
            else
            {
                DrawRectangleType drawRectType = DrawRectangleType.Default;
                // Only the first type decides the style, and an array uses its element type name.
                if (this.PinGraphicBase.TypeList.FirstOrDefault() is BaseType baseType)
                {
                    string tempType = Convert.ToString(baseType).ToUpper();
                    if (baseType is ArrayType)
                    {
                        tempType = Convert.ToString(((ArrayType)baseType).BaseType);
                    }

                    // BOOL gives the Bool style. TIME, TOD, DATE, DT and DINT give the Timer
                    // style. Any other BaseType keeps Default, which draws the word style.
                    if (tempType.Equals(Enum.GetName(typeof(ElementaryDataType), ElementaryDataType.BOOL).ToUpper()))
                    {
                        drawRectType = DrawRectangleType.Bool;
                    }
                    else if (tempType.Equals(Enum.GetName(typeof(ElementaryDataType), ElementaryDataType.TIME).ToUpper()) ||
                             tempType.Equals(Enum.GetName(typeof(ElementaryDataType), ElementaryDataType.TOD).ToUpper()) ||
                             tempType.Equals(Enum.GetName(typeof(ElementaryDataType), ElementaryDataType.DATE).ToUpper()) ||
                             tempType.Equals(Enum.GetName(typeof(ElementaryDataType), ElementaryDataType.DT).ToUpper()) ||
                             tempType.Equals(Enum.GetName(typeof(ElementaryDataType), ElementaryDataType.DINT).ToUpper()))
                    {
                        drawRectType = DrawRectangleType.Timer;
                    }
                }
                else if (this.PinGraphicBase is IPinDrawRectangleType drawRect)
                {
                    drawRectType = drawRect.DrawRectType;
                }

                switch (drawRectType)
                {
                    case DrawRectangleType.Bool:
                        this.DrawRectangleBool(g);
                        break;

                    case DrawRectangleType.Timer:
                        this.DrawRectangleTimer(g);
                        break;

                    case DrawRectangleType.Default:
                    default:
                        this.DrawRectangleWord(g);
                        break;
                }
            }
        }

        public void SetExternalBrushSource(Func<Dalssoft.DiagramNet.BaseElement, Brush> callback)
        {
            _externalBrushSourceFunc = callback;
        }
        public void SetExternalPenSource(Func<Dalssoft.DiagramNet.BaseElement, Pen> callback)
        {
            _externalPenSourceFunc = callback;
        }

        public virtual string GetToolTip()
        {
            string type = string.Empty;
            for (int i = 0; i < PinGraphicBase.TypeList.Count(); i++)
            {
                if (i > 0)
                {
                    type += ", ";
                }
                type += PinGraphicBase.TypeList.ElementAtOrDefault(i).ToString();
            }
            // The text always ends with a "Comment:" label and no comment text after it.
            return "Type: " + type + "\nComment:"; ;
        }

        public override void Dispose()
        {
            if (this.PinGraphicBase != null)
            {

                this.PinGraphicBase.PropertyChanged -= PinGraphicNotify_PropertyChanged;
                this.PinGraphicBase.CommentList.CollectionChanged -= CommentList_CollectionChanged;
            }
            base.Dispose();
        }



        /// <summary>
        /// Snaps the collision box to one grid cell. With GridSize 10, a box at (23, 47) becomes
        /// (20, 40) with size 10x10. Integer division rounds toward zero, so negative coordinates
        /// snap toward zero.
        /// </summary>
        public override Rectangle GetCollisionRectangle()
        {
            int grateSize = _gParam.GridSize;
            Rectangle targetRect = base.GetCollisionRectangle();
            targetRect.X = (targetRect.X / grateSize) * grateSize;
            targetRect.Y = (targetRect.Y / grateSize) * grateSize;
            targetRect.Width = targetRect.Height = grateSize;
            return targetRect;
        }

        #region DrawRectangle


        public abstract void DrawRectangleTimer(System.Drawing.Graphics g);

        /// <summary>
        /// Fills with the shared SpecificPinBrush, so no brush is created or disposed here.
        /// </summary>
        public virtual void DrawRectangleWord(System.Drawing.Graphics g)
        {
            Rectangle r = GetUnsignedRectangle();
            g.FillRectangle(_gParam.SpecificPinBrush, r);
            this.DrawBorder(g, r);
        }

        /// <summary>
        /// GetBrush says whether the brush belongs to this call, and only such a brush is disposed.
        /// </summary>
        public virtual void DrawRectangleBool(System.Drawing.Graphics g)
        {
            Rectangle r = GetUnsignedRectangle();
            (Brush brush, bool isDisposable) = this.GetBrush(r);
            try
            {
                g.FillRectangle(brush, r);
            }
            finally
            {
                if (isDisposable && brush != null)
                {
                    brush.Dispose();
                }
            }
            this.DrawBorder(g, r);
        }

        /// <summary>
        /// Builds its own brush on every call and does not use the external brush callback.
        /// </summary>
        public virtual void DrawEllipse(System.Drawing.Graphics g)
        {
            Rectangle r = Dalssoft.DiagramNet.BaseElement.GetUnsignedRectangle(new Rectangle(this.location.X, this.location.Y, this.size.Width, this.size.Height));
            Color c1, c2;
            if (this.opacity == 100)
            {
                c1 = fillColor1;
                c2 = fillColor1;
            }
            else
            {
                // The opacity percentage becomes alpha. For example, opacity 50 gives 255 * 0.5 =
                // 127.5, which is truncated to 127.
                c1 = System.Drawing.Color.FromArgb((int)(255 * (this.opacity / 100F)), this.fillColor1);
                c2 = System.Drawing.Color.FromArgb((int)(255 * (this.opacity / 100F)), this.fillColor2);
            }
            Brush brush = null;
            // An empty second color gives a solid fill instead of a gradient.
            if (this.fillColor2 == Color.Empty)
            {
                brush = new System.Drawing.SolidBrush(c1);
            }
            else
            {
                brush = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(r.X, r.Y, r.Width + 1, r.Height + 1),
                    c1, c2, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
            }
            // The brush is disposed after both the fill and the background image are drawn.
            using (brush)
            {
                g.FillEllipse(brush, r);
                if (this.Backgroup != null)
                {
                    g.DrawImage(this.Backgroup, r.X, r.Y, r.Width, r.Height);
                }
            }
            this.DrawBorder(g, r);
        }

        #endregion DrawRectangle

        public void AddComment(Comment comment, bool needSelect)
        {
            // The child comment graphic shares this pin's parameters, undo sink and canvas, and is
            // made a sub-element of the pin.
            CAVCommentGraphic commentElement = new CAVCommentGraphic(comment, this._gParam, this._undoListAdd, this._canvas);
            commentElement.Parent = this;

            commentElement.SetExternalMaskPenSource(GetCommentMaskPen);
            commentElement.SetSelectionMode(Dalssoft.DiagramNet.SelectionMode.None);


            SubElements.Add(commentElement);

            // The new comment is selected only when the caller asks for it and the canvas reports
            // that it is undoing.
            if (needSelect && this._canvas.IsUndoing)
            {
                this._canvas.AddSelected(this.SubElements.Last());
            }
        }

        /// <summary>
        /// Removes and disposes the first child whose Comment equals the given one under ==. If
        /// nothing matches, nothing changes.
        /// </summary>
        public void RemoveComment(Comment comment)
        {
            CAVCommentGraphic target = null;
            foreach (var ele in this.SubElements)
            {
                if (ele is CAVCommentGraphic info)
                {
                    if (comment == info.Comment)
                    {
                        target = info;
                        break;
                    }
                }
            }
            if (target != null)
            {
                this.SubElements.Remove(target);
                target.Dispose();
            }
        }

        /// <summary>
        /// Null here makes CommentList_CollectionChanged ignore list changes. Subclasses return the
        /// owning object to enable that handling.
        /// </summary>
        public virtual IGraphObjWithComment GetCommentList()
        {
            return null;
        }



        #endregion Method

        #region Implement IControllable

        Dalssoft.DiagramNet.IController Dalssoft.DiagramNet.IControllable.GetController()
        {
            if (_controller == null)
            {
                _controller = new Dalssoft.DiagramNet.RectangleController(this);
            }
            return _controller;
        }
        #endregion

        #region PrivateMethod

        /// <summary>
        /// When the pin has neither an edge modifier nor a storage modifier, the label text is
        /// cleared and its location is left alone.
        /// </summary>
        protected void UpdateStatus()
        {
            if (this.PinGraphicBase.EdgeModifier == EdgeModifierType.none && this.PinGraphicBase.StorageModifier == StorageModifierType.none)
            {
                this.Label.Text = string.Empty;
                return;
            }

            this.Label.Location = BestLabelLocation;
            // Only falling and rising set the shared font; the non_ variants keep the current
            // font.
            if (this.PinGraphicBase.EdgeModifier != EdgeModifierType.none)
            {
                switch (this.PinGraphicBase.EdgeModifier)
                {
                    case EdgeModifierType.falling:
                        _label.Font = _pinLabelFont;
                        this.Label.Text = "N";
                        break;

                    case EdgeModifierType.rising:
                        _label.Font = _pinLabelFont;
                        this.Label.Text = "P";
                        break;

                    case EdgeModifierType.non_falling:
                        this.Label.Text = "N";
                        break;

                    case EdgeModifierType.non_rising:
                        this.Label.Text = "P";
                        break;
                }
            }
            // The storage modifier is applied after the edge modifier, so S or R replaces N or P
            // when both are set.
            if (this.PinGraphicBase.StorageModifier != StorageModifierType.none)
            {
                switch (this.PinGraphicBase.StorageModifier)
                {
                    case StorageModifierType.set:
                        this.Label.Text = "S";
                        break;

                    case StorageModifierType.reset:
                        this.Label.Text = "R";
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The flag tells the caller whether it owns the brush and must dispose it. Callback
        /// brushes are shared, so they come back marked false.
        /// </summary>
        protected virtual (Brush brush, bool isDisposable) GetBrush(Rectangle r)
        {
            if (_externalBrushSourceFunc != null)
            {
                return (_externalBrushSourceFunc.Invoke(this), false);
            }

            Color c1, c2;
            // At opacity 100 the colors are used as they are. Otherwise both colors get the same
            // alpha, computed as in DrawEllipse.
            if (this.opacity == 100)
            {
                c1 = fillColor1;
                c2 = fillColor2;
            }
            else
            {
                c1 = System.Drawing.Color.FromArgb((int)(255 * (this.opacity / 100F)), this.fillColor1);
                c2 = System.Drawing.Color.FromArgb((int)(255 * (this.opacity / 100F)), this.fillColor2);
            }
            Brush result = null;
            if (this.fillColor2 == Color.Empty)
            {
                result = new System.Drawing.SolidBrush(c1);
            }
            else
            {
                result = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(r.X, r.Y, r.Width + 1, r.Height + 1),
                                                                                        c1, c2, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
            }
            return (result, true);
        }

        /// <summary>
        /// Works like GetBrush: a callback pen is shared, while a new pen built from the border
        /// color and width belongs to the caller.
        /// </summary>
        protected (Pen pen, bool isDisposable) GetPen()
        {
            if (_externalPenSourceFunc != null)
            {
                return (_externalPenSourceFunc.Invoke(this), false);
            }

            return (new Pen(this.borderColor, this.borderWidth), true);
        }

        /// <summary>
        /// Negated pins get an ellipse outline and all others get a rectangle outline, matching the
        /// shape chosen in Draw.
        /// </summary>
        protected void DrawBorder(System.Drawing.Graphics g, Rectangle r)
        {
            Pen p = GetPen().pen;
            if (this.Negated)
            {
                this.DrawEllipseBorder(g, r);
            }
            else
            {
                this.DrawRectangleBorder(g, r);
            }
        }

        /// <summary>
        /// Existing comments are added without selection before the handler is attached, so they
        /// never produce undo entries.
        /// </summary>
        protected virtual void InitialComment()
        {
            foreach (var comment in PinGraphicBase.CommentList)
            {
                AddComment(comment, false);
            }
            PinGraphicBase.CommentList.CollectionChanged += CommentList_CollectionChanged;
        }

        private Brush GetRectBrush(Dalssoft.DiagramNet.BaseElement sender)
        {
            return _gParam.BlockBgBrush;
        }
        private Pen GetRectPen(Dalssoft.DiagramNet.BaseElement sender)
        {
            return _gParam.PinBorderPen;
        }
        private Pen GetCommentMaskPen(Dalssoft.DiagramNet.BaseElement sender)
        {
            return _gParam.CommentMaskPen;
        }

        private void CommentList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Nothing is mirrored unless the subclass exposes a comment owner.
            if (this.GetCommentList() == null)
            {
                return;
            }
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Undo indices count up from the starting index. Two comments added at index 3 are
                // recorded at 3 and 4.
                int newIndex = e.NewStartingIndex;
                foreach (Comment comment in e.NewItems)
                {
                    this.AddComment(comment, true);
                    // A graphic is added even when undo recording is not allowed; only the undo
                    // entry is skipped.
                    if (this._undoListAdd.IsAllowedToAddUndo)
                    {
                        this._undoListAdd.AddUndo(new CAVUndoAddItem<Comment>(this.GetCommentList().CommentList, comment, newIndex));
                    }
                    newIndex++;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                int index = e.OldStartingIndex;
                foreach (Comment comment in e.OldItems)
                {
                    this.RemoveComment(comment);
                    if (this._undoListAdd.IsAllowedToAddUndo)
                    {
                        this._undoListAdd.AddUndo(new CAVUndoRemoveItem<Comment>(this.GetCommentList().CommentList, comment, index));
                    }
                    index++;
                }
            }

        }

        private void PinGraphicNotify_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The controller is used only when the canvas is a Controller; otherwise the button
            // update is skipped.
            Controller controller = this._canvas is Controller ? this._canvas as Controller : null;
            // Property names are matched as plain strings. Any other name is ignored.
            if (e.PropertyName == "EdgeModifier")
            {
                this.UpdateStatus();
            }
            else if (e.PropertyName == "StorageModifier")
            {
                this.UpdateStatus();
            }
            else if (e.PropertyName == "Negated")
            {
                this.UpdateShape();
            }
            else if (e.PropertyName == "CanSetNegated" || e.PropertyName == "CanSetOrReset")
            {
                controller?.UpdateButtonStatus_PinProperty();
            }
        }

        private void UpdateShape(bool isCreatePinGraphic = false)
        {
            // At creation the shift is GridSize/8, and on later changes it is twice that. This
            // keeps the pin moving between two positions placed symmetrically around the creation
            // point.
            int count = isCreatePinGraphic ? _gParam.GridSize / 8 : (_gParam.GridSize / 8) * 2;
            // Not negated
            if (!this.PinGraphicBase.Negated)
            {
                this.Location = new System.Drawing.Point(this.Location.X, this.Location.Y + count);
                this.Size = new System.Drawing.Size(RectanglePinSize.Width, RectanglePinSize.Height);
            }
            // Negated
            else
            {
                this.Location = new System.Drawing.Point(this.Location.X, this.Location.Y - count);
                this.Size = new System.Drawing.Size(EllipsePinSize.Width, EllipsePinSize.Height);
            }

            // The label is moved only when it shows a modifier letter.
            if (!string.IsNullOrEmpty(this.Label.Text))
            {
                this.Label.Location = this.BestLabelLocation;
            }
        }

        private void DrawRectangleBorder(System.Drawing.Graphics g, Rectangle r)
        {
            (Pen pen, bool isDisposable) = this.GetPen();
            try
            {
                g.DrawRectangle(pen, r);
            }
            finally
            {
                if (isDisposable && pen != null)
                {
                    pen.Dispose();
                }
            }
        }

        private void DrawEllipseBorder(System.Drawing.Graphics g, Rectangle r)
        {
            (Pen pen, bool isDisposable) = this.GetPen();
            try
            {
                g.DrawEllipse(pen, r);
            }
            finally
            {
                if (isDisposable && pen != null)
                {
                    pen.Dispose();
                }
            }
        }

        #endregion PrivateMethod

        #region class

        /// <summary>
        /// Draws the modifier letter and, for the non_falling and non_rising modifiers, a slash
        /// across it.
        /// </summary>
        internal class PinLabelElement : Dalssoft.DiagramNet.LabelElement
        {
            private IPinBase pinbase;

            internal PinLabelElement(IPinBase pinBase)
            {
                this.pinbase = pinBase;
            }

            public override void Draw(System.Drawing.Graphics g)
            {
                base.Draw(g);
                Rectangle r = this.GetUnsignedRectangle();

                Brush brush;
                if (_externalTextBrushSourceFunc != null)
                {
                    (Brush brush, bool isDisposable) temp = this._externalTextBrushSourceFunc(this, r);
                    brush = temp.brush;
                }
                else
                {
                    // The brush from GetBrushForeColor is cached in _brush on first use and reused
                    // on later draws.
                    if (_brush == null)
                    {
                        _brush = this.GetBrushForeColor(r);
                    }

                    brush = _brush;
                }

                switch (pinbase.EdgeModifier)
                {
                    case EdgeModifierType.non_falling:
                    case EdgeModifierType.non_rising:
                        using (Pen pen = new Pen(brush))
                        {
                            // The stroke runs from 6 pixels above the bottom-left to mid-width at
                            // one fifth of the height. For a 20x16 box at (0, 0), that is from (0,
                            // 10) to (10, 3).
                            g.DrawLine(pen, r.Left, r.Bottom - 6, r.Right - r.Width / 2, r.Top + r.Height / 5);
                        }
                        break;
                }
            }
        }

        #endregion
    }
}
