/*
 * Shows a monitored value for a MonitoringRect as a box whose own label is read-only, with an
 * inner label sub-element that draws the live content. The inner label reads its text directly
 * from MonitoringRect.Content and colours its background and text by the OnOff state. It redraws
 * whenever any property of the MonitoringRect changes. The box picks its edit tool from the
 * capabilities of the MonitoringRect's owner, and the edit tool reports its state through
 * IsToolEditing, which flips the marker in front of the text. Pens and brushes come from the
 * shared graphic parameters.
 */
namespace Obledex.GraphicEngine.CFC
{
    using Obledex.GraphicEngine.CFC.Properties;
    using Obledex.GraphicEngine.CFC.Utilities;
    using SolsaVel.Common.Utility;
    using SolsaVel.Programming.CFC;
    using SolsaVel.Programming.CFC.Command;
    using SolsaVel.Programming.CFC.GraphicObject;
    using SolsaVel.Programming.CFC.UndoManager;
    using Dalssoft.DiagramNet;
    using System;
    using System.ComponentModel;
    using System.Drawing;

    namespace UiComponent
    {
        internal class CAVMonitoringGraphic : CAVCommentBoxElement, IOnFocusEditTool
        {
            protected MonitoringRect MonitoringRect;
            protected static readonly Font _monitorRectFont = new Font(FontPattern.CanvasFont, 12F, FontStyle.Regular, FontPattern.CanvasGraphicFormat);
            private InnerMonitoringLabel _monitorElement;

            internal CAVMonitoringGraphic(MonitoringRect moniRect, GraphicParameters gParam, IUndoListAdd undoListAdd, IGraphicParent canvas)
                : base(moniRect.GraphPosition.X, moniRect.GraphPosition.Y, moniRect.Width, moniRect.Height, gParam, undoListAdd, canvas)
            {
                this.obstacle = false;
                _isMoveAddUndo = false;

                this.MonitoringRect = moniRect;
                this.DrawSequence = GraphicDisplaySequence.MonitoringGraphic;
                // The box's own label is read-only; the value is shown by the inner label created
                // next.
                this.Label.ReadOnly = true;
                // Without a MonitoringRect no inner label is created, which is why IsToolEditing
                // checks it for null.
                if (this.MonitoringRect != null)
                    InitialMonitorLabel();

                // Because a mask pen source is supplied, the base GetMaskPen returns this shared
                // pen flagged not to be disposed.
                SetExternalMaskPenSource(GetMaskPen);
                SetExternalPenSource(GetPen);
                SetExternalBrushSource(GetBgBrush);

                SetSelectionMode(SelectionMode.Full);
            }

            public override IBaseGraphObject GraphObject
            {
                get { return this.MonitoringRect; }
            }

            public LabelElement MonitorLabelElement
            {
                get { return this._monitorElement; }
            }

            public EditToolStyle EditToolStyle
            {
                get
                {
                    // A box whose owner can switch its bit gets the on/off tool, one whose value
                    // can be written the value tool; any other is read-only.
                    IGraphObjWithMonitoringRect owner = MonitoringRect.Owner;
                    // The on/off check comes first, so an owner that can do both gets the Bit
                    // tool; a missing owner gives ReadOnly.
                    if (owner != null && owner.CanSetOnOff != MonitorAttribute.None)
                        return EditToolStyle.Bit;
                    if (owner != null && owner.CanSetValue != MonitorAttribute.None)
                        return EditToolStyle.Word;
                    return EditToolStyle.ReadOnly;
                }
            }

            public bool IsReadOnly
            {
                get
                {
                    // This check is stricter than EditToolStyle: only a ReadWrite capability makes
                    // the box writable, so a box can get the Bit or Word tool and still report
                    // read-only.
                    IGraphObjWithMonitoringRect owner = MonitoringRect.Owner as IGraphObjWithMonitoringRect;
                    if (owner != null)
                        if (owner.CanSetOnOff == MonitorAttribute.ReadWrite || owner.CanSetValue == MonitorAttribute.ReadWrite)
                            return false;
                    return true;
                }
            }

            public string InitialValuePrefix
            {
                get { return EditorUtils.GetValuePrefixByFormat(MonitoringRect.Valueformat); }
            }

            public void IsToolEditing(bool isEditing)
            {
                // The flag is forwarded to the inner label, whose IsEditing setter redraws it with
                // the ▼ marker while editing.
                if (this._monitorElement != null)
                    this._monitorElement.IsEditing = isEditing;
            }

            public override void Dispose()
            {
                base.Dispose();
            }

            public override string GetToolTip()
            {
                // The tooltip shows the full MonitoringRect content, while Draw shows at most 12
                // characters of it.
                return this._monitorElement.Text;
            }

            private void InitialMonitorLabel()
            {
                // The inner label shares the MonitoringRect and the undo list, takes this box as
                // its Parent and is added to SubElements.
                this._monitorElement = new InnerMonitoringLabel(MonitoringRect, this._gParam, UndoListAdd);

                this._monitorElement.Parent = this;

                this._monitorElement.Font = _monitorRectFont;
                this.SubElements.Add(this._monitorElement);
            }

            private Pen GetMaskPen(BaseElement sender)
            {
                return this._gParam.MonitoringGraphicMaskPen;
            }

            private Brush GetBgBrush(BaseElement sender, Rectangle r)
            {
                return this._gParam.MonitoringGraphicBgBrush;
            }

            private Pen GetPen(BaseElement sender)
            {
                return this._gParam.MonitoringGraphicPen;
            }

            /// <summary>
            /// This label keeps no text of its own: it reads and writes MonitoringRect.Content,
            /// listens to the model's changes from its constructor and detaches in Dispose.
            /// </summary>
            internal class InnerMonitoringLabel : LabelElement
            {
                protected GraphicParameters bParam;
                protected IUndoListAdd pUndoListAdd;
                private MonitoringRect MonitoringRect;
                private bool isEditing;

                internal InnerMonitoringLabel(MonitoringRect moniRect, GraphicParameters gParam, IUndoListAdd undoListAdd)
                    : base(moniRect.GraphPosition.X, moniRect.GraphPosition.Y, moniRect.Width, moniRect.Height)
                {
                    this.MonitoringRect = moniRect;
                    this.Location = new Point(this.MonitoringRect.GraphPosition.X, this.MonitoringRect.GraphPosition.Y);
                    this.bParam = gParam;
                    this.pUndoListAdd = undoListAdd;
                    this.Alignment = StringAlignment.Near;
                    // Any property change of the MonitoringRect only requests a redraw through
                    // MonitoringRect_Update.
                    this.MonitoringRect.PropertyChanged += MonitoringRect_Update;
                }

                public override string Text
                {
                    get
                    {
                        return (this.MonitoringRect.Content);
                    }

                    set
                    {
                        // Text equal to the current content returns early, so there is no model
                        // write, resize or redraw.
                        if (this.MonitoringRect.Content.Equals(value)) return;
                        this.MonitoringRect.Content = value;
                        if (this.autoSize)
                            this.DoAutoSize();
                        this.OnAppearanceChanged();
                    }
                }

                public bool IsEditing
                {
                    get { return this.isEditing; }
                    set
                    {
                        this.isEditing = value;
                        // The redraw switches the marker between ▶ and ▼.
                        this.OnAppearanceChanged();
                    }
                }

                public override void Draw(Graphics g)
                {
                    Rectangle r = this.GetUnsignedRectangle();
                    // The background is filled one pixel inside the bounds on every side.
                    Rectangle r2 = Rectangle.Inflate(r, -1, -1);

                    if (this.IsOnState())
                    {
                        g.FillRectangle(this.GetLightOnBrush(this, r2), r2);
                    }
                    else
                    {
                        g.FillRectangle(this.GetLightOffBrush(this, r2), r2);
                    }

                    string text = this.Text;
                    // Text longer than 12 characters is cut to its first 12 plus an ellipsis, so
                    // ABCDEFGHIJKLMN becomes ABCDEFGHIJKL...; the marker and a space then go in
                    // front, giving ▼ ABCDEFGHIJKL... while editing.
                    if (text.Length > 12)
                    {
                        text = text.Substring(0, 12);
                        text += "...";
                    }

                    //Setup display text
                    string triangle_symbol = "▶";
                    if (this.isEditing)
                        triangle_symbol = "▼";
                    text = triangle_symbol + " " + text;

                    Brush fillBrush;
                    bool dispose = false;

                    if (this.IsOnState())
                    {
                        (fillBrush, dispose) = this.GetLightOnTextBrush(this, r);
                    }
                    else
                    {
                        (fillBrush, dispose) = this.GetLightOffTextBrush(this, r);
                    }

                    // A locked register gets a yellow grid-sized square with the lock image in the
                    // top-left corner, and the text starts one grid step further right.
                    if (this.MonitoringRect.IsLockRegister)
                    {
                        Rectangle r1 = new Rectangle(r.Left, r.Top, bParam.GridSize, bParam.GridSize);

                        Brush fillBrush1 = new SolidBrush(Color.Yellow);
                        g.FillRectangle(fillBrush1, Rectangle.Inflate(r1, -1, -1));

                        Image lockImage = Resources.CMS_Lock;
                        g.DrawImage(lockImage, r1);

                        r.X = r.X + bParam.GridSize;
                        g.DrawString(text, this.font, fillBrush, r, this.format);
                    }
                    else
                    {
                        g.DrawString(text, this.font, fillBrush, r, this.format);
                    }

                    // Only a brush flagged as created for this draw is disposed; both text brush
                    // getters here return shared brushes flagged false.
                    if (dispose && (fillBrush != null))
                        fillBrush.Dispose();
                }

                public override void Dispose()
                {
                    base.Dispose();
                    // Detaching stops the model from triggering redraws of a disposed label.
                    this.MonitoringRect.PropertyChanged -= MonitoringRect_Update;
                }

                private bool IsOnState()
                {
                    return this.MonitoringRect.OnOff;
                }

                private Brush GetLightOnBrush(BaseElement sender, Rectangle r)
                {
                    return this.bParam.MonitoringGraphicBgLightOnBrush;
                }

                private Brush GetLightOffBrush(BaseElement sender, Rectangle r)
                {
                    return this.bParam.MonitoringGraphicBgLightOffBrush;
                }

                private (Brush, bool) GetLightOnTextBrush(BaseElement sender, Rectangle r)
                {
                    return (this.bParam.MonitoringGraphicBgLightOnTextBrush, false);
                }

                private (Brush, bool) GetLightOffTextBrush(BaseElement sender, Rectangle r)
                {
                    return (this.bParam.MonitoringGraphicBgLightOffTextBrush, false);
                }

                private void MonitoringRect_Update(object sender, PropertyChangedEventArgs e)
                {
                    this.OnAppearanceChanged();
                }
            }
        }
    }
}
