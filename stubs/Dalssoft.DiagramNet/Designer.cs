// Stand-in for the Diagram.NET (Dalssoft.DiagramNet) WinForms diagram library: the designer control that shows a document and lets the user select, move, connect and edit its elements.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using Diagram.NET;

namespace Dalssoft.DiagramNet
{
    public class ElementConnectEventArgs : EventArgs
    {
        public ElementConnectEventArgs(NodeElement startNodeElement, Point mousePoint)
        {
            StartNodeElement = startNodeElement;
            MousePoint = mousePoint;
        }

        /// <summary>The node the wire is dragged from.</summary>
        public NodeElement StartNodeElement { get; }

        /// <summary>The mouse, in document coordinates.</summary>
        public Point MousePoint { get; }
    }

    public delegate void ElementConnectEventHandler(object sender, ElementConnectEventArgs e);

    public delegate void EndEditEventHandler(object sender);

    /// <summary>In-place editor of a label, whose drop-down lists the element's items.</summary>
    public class DComboBoxEdit : EditBothAction
    {
        private readonly ToolTip _toolTip = new ToolTip();

        public DComboBoxEdit()
        {
            KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter && !IsPopupOpen) EndEdit();
            };
        }

        /// <summary>Raised for each row of the drop-down; a handler that draws the row sets Handled.</summary>
        public event ListBoxDrawItemEventHandler DrawItem;

        public event EndEditEventHandler EndEditEvt;

        /// <summary>True while Control or Alt is held, so a key is part of a shortcut rather than typed text.</summary>
        public bool IsAdvancedKeyboardBehavior => (ModifierKeys & (Keys.Control | Keys.Alt)) != 0;

        internal LabelElement Element { get; private set; }

        /// <summary>Shows a tip at (x, y) relative to the editor.</summary>
        public void ShowToolTip(string text, int x, int y) => _toolTip.Show(text, this, x, y, 3000);

        protected override void OnPopupShown()
        {
            ListBox list = GetPopupEditForm()?.ListBox;
            if (list == null || DrawItem == null) return;
            list.DrawMode = DrawMode.OwnerDrawFixed;
            list.DrawItem += (s, e) =>
            {
                if (e.Index < 0) return;
                var args = new ListBoxDrawItemEventArgs(new GraphicsCache(e.Graphics), new AppearanceObject { Font = e.Font }, e.Bounds, list.Items[e.Index], e.State);
                DrawItem(this, args);
                if (args.Handled) return;
                e.DrawBackground();
                TextRenderer.DrawText(e.Graphics, list.Items[e.Index].ToString(), e.Font, e.Bounds, e.ForeColor, TextFormatFlags.Left);
            };
        }

        internal void BeginEdit(LabelElement element, Rectangle bounds)
        {
            Element = element;
            Bounds = bounds;
            Properties.Items.Clear();
            if (element is ComboBoxElement combo)
                Properties.Items.AddRange(combo.Items.ToArray<object>());
            Text = element.Text;
            Visible = true;
            BringToFront();
            Focus();
        }

        /// <summary>Writes the text back to the element and closes the editor.</summary>
        public void EndEdit()
        {
            if (Element == null) return;
            LabelElement element = Element;
            Element = null;
            element.Text = Text;
            ClosePopup();
            Visible = false;
            EndEditEvt?.Invoke(this);
        }
    }

    /// <summary>In-place value editor of a monitored word.</summary>
    public class DesignerEditValue : Panel
    {
        public DesignerEditValue()
        {
            DTextEditSetValue.Dock = DockStyle.Fill;
            Controls.Add(DTextEditSetValue);
        }

        public TextEdit DTextEditSetValue { get; } = new EditValueAction();
    }

    /// <summary>In-place on/off buttons of a monitored bit.</summary>
    public class DesignerEditOnOff : Panel
    {
        public DesignerEditOnOff()
        {
            DButton_True.Dock = DockStyle.Left;
            DButton_False.Dock = DockStyle.Fill;
            Controls.Add(DButton_False);
            Controls.Add(DButton_True);
        }

        public Button DButton_True { get; } = new Button { Text = "ON", Width = 40 };

        public Button DButton_False { get; } = new Button { Text = "OFF" };
    }

    /// <summary>A picture the designer places over the canvas, with its own tip and a height it is drawn at when the zoom is 1.</summary>
    public class DPictureBox : PictureBox
    {
        public Image HoverImage { get; set; }

        public int DefaultHeight { get; set; } = 16;

        public ToolTip ToolTip { get; } = new ToolTip();
    }

    /// <summary>A picture that shows HoverImage while the mouse is over it.</summary>
    public class DesignerPictureButton : DPictureBox
    {

        protected override void OnMouseEnter(EventArgs e)
        {
            if (HoverImage != null) Image = HoverImage;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            Image = InitialImage;
            base.OnMouseLeave(e);
        }
    }

    public class Designer : UserControl
    {
        /// <summary>What a caller asks to be redrawn.</summary>
        public enum RedrawObject { None, All, Document, Canvas, Element, Elements, RenderElements, Selected, FlowGraphic, AvailablePin, DraggingConnector }

        private Document _document = new Document();
        private Point _lastMouse;
        private bool _moving;
        private bool _movingNewItem;
        private NodeElement _connectStart;
        private LineElement _dragLine;
        private DashLineElement _dragAuxLine;
        private IList<BaseElement> _availablePins;
        private Func<BaseElement, Rectangle, Brush> _selectionAreaBrush;
        private Func<BaseElement, Pen> _selectionAreaPen;
        private BaseElement _hintElement;
        private readonly ToolTip _toolTip = new ToolTip();

        public Designer()
        {
            DoubleBuffered = true;
            AutoScroll = true;
            Controls.Add(DComboBox);
            Controls.Add(DRichText);
            Controls.Add(EditValue);
            Controls.Add(EditOnOff);
            Controls.Add(InstructionWizard);
            DComboBox.Visible = DRichText.Visible = EditValue.Visible = EditOnOff.Visible = InstructionWizard.Visible = false;
            DComboBox.Leave += (s, e) => { if (!DComboBox.IsPopupOpen) DComboBox.EndEdit(); };
            _document.ElementInvalidated += e => Invalidate();
        }

        public event ElementConnectEventHandler ElementPrepareToConnect;
        public event ElementConnectEventHandler ElementStartToConnect;
        public event ElementConnectEventHandler ElementConnecting;
        public event ElementConnectEventHandler ElementConnected;
        public event Action OnStartMovingElements;
        public event Action OnEndMovingElements;
        public event Action OnEndMovingNewElements;
        public event Action OnZooming;
        public event Action<BaseElement> OnStartShowingHint;

        public Document Document => _document;

        public IGraphicParameters GraphicParameters
        {
            get => _document.GraphicParameters;
            set
            {
                _document.GraphicParameters = value;
                Invalidate();
            }
        }

        public bool IsConnectionBehavior { get; set; }

        public bool ShowToolTipStatus { get; set; }

        public bool IsDragging => _moving || _movingNewItem || _connectStart != null;

        public bool IsAddingNewMovedElement => _movingNewItem;

        public DComboBoxEdit DComboBox { get; } = new DComboBoxEdit();

        public MemoEdit DRichText { get; } = new EditTextAction();

        public DesignerEditValue EditValue { get; } = new DesignerEditValue();

        public DesignerEditOnOff EditOnOff { get; } = new DesignerEditOnOff();

        public DesignerPictureButton InstructionWizard { get; } = new DesignerPictureButton { SizeMode = PictureBoxSizeMode.Zoom, Size = new Size(24, 24) };

        /// <summary>The element selected last, or null.</summary>
        public BaseElement SelectedElement => _document.SelectedElements.LastOrDefault();

        /// <summary>The in-place editor that has the input, or null.</summary>
        public Control FocusEditor => new Control[] { DComboBox, DRichText, EditValue.DTextEditSetValue }.FirstOrDefault(c => c.Visible && c.Parent.Visible);

        public bool IsEditing() => FocusEditor != null;

        /// <summary>Where a new item goes when no place is given: the top left of the visible part, on the grid.</summary>
        public Point AddItemDefaultPosition
        {
            get
            {
                Rectangle view = GetDocumentViewport();
                int grid = Math.Max(1, GraphicParameters.GridSize);
                return new Point((view.X / grid + 2) * grid, (view.Y / grid + 2) * grid);
            }
        }

        /// <summary>Client (screen-side) point to document point.</summary>
        public Point Gsc2Goc(Point p)
        {
            float zoom = _document.Zoom;
            return new Point((int)Math.Round((p.X - AutoScrollPosition.X) / zoom), (int)Math.Round((p.Y - AutoScrollPosition.Y) / zoom));
        }

        /// <summary>The visible part of the document, in document coordinates.</summary>
        public Rectangle GetDocumentViewport()
        {
            Point topLeft = Gsc2Goc(Point.Empty);
            float zoom = _document.Zoom;
            return new Rectangle(topLeft, new Size((int)(ClientSize.Width / zoom), (int)(ClientSize.Height / zoom)));
        }

        public IEnumerable<BaseElement> GetElementInClientRect()
        {
            Rectangle view = GetDocumentViewport();
            return _document.Elements.Where(e => e.GetRectangle().IntersectsWith(view)).ToList();
        }

        /// <summary>Selects only this element, or with selected false takes it out of the selection.</summary>
        public void SelectElement(BaseElement element, bool selected = true, bool allowMultiSelection = false)
        {
            if (selected)
            {
                if (!allowMultiSelection)
                    _document.ClearSelection();
                _document.AddSelectElement(element);
            }
            else
            {
                _document.RemoveSelectElement(element);
            }
            ShowEditTool();
            Invalidate();
        }

        public void SelectAll()
        {
            _document.ClearSelection();
            _document.AddSelectElements(_document.Elements.Where(e => !(e is BaseLinkElement)));
            Invalidate();
        }

        public void ClearSelection()
        {
            _document.ClearSelection();
            ShowEditTool();
            Invalidate();
        }

        /// <summary>Adds an element and selects it; unless fixed, it follows the mouse until the next click.</summary>
        public void AddNewItem(BaseElement element, bool isFixedAfterAdd, bool clearSelection = true)
        {
            if (!_document.Elements.Contains(element)) _document.AddElement(element);
            if (clearSelection) _document.ClearSelection();
            _document.AddSelectElement(element);
            _movingNewItem = !isFixedAfterAdd;
            _lastMouse = element.Location;
            if (isFixedAfterAdd) OnEndMovingNewElements?.Invoke();
        }

        /// <summary>Moves the selected elements that may move; an element whose parent moves too is carried by it.</summary>
        public void MovingSelectedElements(int dx, int dy)
        {
            OnStartMovingElements?.Invoke();
            MoveSelection(dx, dy);
            OnEndMovingElements?.Invoke();
        }

        public void RequireRedraw(RedrawObject type = RedrawObject.All, bool setChanged = false)
        {
            if (type == RedrawObject.None) return;
            if (setChanged)
                foreach (BaseElement e in _document.Elements) e.IsInvalidated = true;
            Invalidate();
        }

        /// <summary>Restarts the wire being dragged from another connector.</summary>
        public void ReSetConnStart(ConnectorElement connector)
        {
            _connectStart = connector.ParentElement;
            Invalidate();
        }

        /// <summary>Drops any drag, wire or new item in progress.</summary>
        public void ResetInitialValues()
        {
            _moving = _movingNewItem = false;
            _connectStart = null;
            _dragLine = null;
            _dragAuxLine = null;
            _availablePins = null;
            Invalidate();
        }

        /// <summary>The area all elements cover, in document coordinates, from the origin.</summary>
        public Rectangle GetCanvasFullRegion()
        {
            Rectangle all = _document.Elements.Select(e => e.GetRectangle()).DefaultIfEmpty(Rectangle.Empty).Aggregate(Rectangle.Union);
            return Rectangle.FromLTRB(0, 0, Math.Max(0, all.Right), Math.Max(0, all.Bottom));
        }

        /// <summary>The zoom at which all elements fit the visible area, within the document's zoom limits.</summary>
        public float GetAutoZoomRatio()
        {
            Rectangle all = GetCanvasFullRegion();
            if (all.Width == 0 || all.Height == 0) return _document.Zoom;
            float zoom = Math.Min(ClientSize.Width / (float)all.Width, ClientSize.Height / (float)all.Height);
            return Math.Max(_document.ZoomMin, Math.Min(_document.ZoomMax, zoom));
        }

        public void ScrollToZeroPoint()
        {
            AutoScrollPosition = Point.Empty;
            Invalidate();
        }

        /// <summary>Draws the document at zoom 1 onto any surface, its origin at (x, y).</summary>
        public void DrawOn(Graphics g, int x, int y)
        {
            g.Clear(GraphicParameters.BackgroundColor);
            g.TranslateTransform(x, y);
            foreach (BaseElement element in DrawOrder())
                if (element.Visible) element.Draw(g);
            g.TranslateTransform(-x, -y);
        }

        /// <summary>Opens the in-place editor of the selected element.</summary>
        public void ShowEditor()
        {
            if (SelectedElement is LabelElement label && !label.ReadOnly)
                DComboBox.BeginEdit(label, ToClient(label.GetRectangle()));
            else
                ShowEditTool();
        }

        /// <summary>Puts the open editors back over their elements after a zoom or a scroll.</summary>
        public void UpdateEditors()
        {
            if (DComboBox.Visible && DComboBox.Element != null)
                DComboBox.BeginEdit(DComboBox.Element, ToClient(DComboBox.Element.GetRectangle()));
            if (EditOnOff.Visible || EditValue.Visible)
                ShowEditTool();
        }

        public void CloseEditor()
        {
            DComboBox.EndEdit();
            EditOnOff.Visible = EditValue.Visible = false;
        }

        public void SetDraggingConnectors(LineElement line, DashLineElement auxLine)
        {
            _dragLine = line;
            _dragAuxLine = auxLine;
            Invalidate();
        }

        /// <summary>Pins a dragged wire may end on; they are marked while the wire is dragged.</summary>
        public void SetAvailablePinElements(IList<BaseElement> pins)
        {
            _availablePins = pins;
            Invalidate();
        }

        public void SetSelectionAreaExternalPaintSource(Func<BaseElement, Rectangle, Brush> brushSource, Func<BaseElement, Pen> penSource)
        {
            _selectionAreaBrush = brushSource;
            _selectionAreaPen = penSource;
        }

        public void UpdateAutoScrollMinSize()
        {
            Rectangle all = _document.Elements.Select(e => e.GetRectangle()).DefaultIfEmpty(Rectangle.Empty).Aggregate(Rectangle.Union);
            float zoom = _document.Zoom;
            AutoScrollMinSize = new Size((int)(all.Right * zoom) + 50, (int)(all.Bottom * zoom) + 50);
        }

        public void UpdateAutoScrollPosition(int dx, int dy)
        {
            AutoScrollPosition = new Point(-AutoScrollPosition.X + dx, -AutoScrollPosition.Y + dy);
            Invalidate();
        }

        private void MoveSelection(int dx, int dy)
        {
            var selected = _document.SelectedElements.ToList();
            foreach (BaseElement element in selected)
            {
                if (element is BaseLinkElement) continue;
                if (element.Parent != null && selected.Contains(element.Parent)) continue;
                if (element is IControllable c && c.GetController() is IMoveController m && !m.CanMove) continue;
                element.Location = new Point(element.Location.X + dx, element.Location.Y + dy);
            }
            Invalidate();
        }

        /// <summary>The top-most element under a document point, searched into sub-elements and pins.</summary>
        private BaseElement HitTest(Point p)
        {
            BaseElement Find(BaseElement e)
            {
                if (!e.Visible) return null;
                if (e is NodeElement node)
                    foreach (ConnectorElement c in node.Connectors)
                        if (Hits(c, p)) return c;
                foreach (BaseElement sub in e.SubElements.Reverse())
                {
                    BaseElement hit = Find(sub);
                    if (hit != null) return hit;
                }
                return Hits(e, p) ? e : null;
            }

            foreach (BaseElement e in DrawOrder().Reverse())
            {
                if (e is BaseLinkElement) continue;
                BaseElement hit = Find(e);
                if (hit == null) continue;
                // A sub-element whose parent is selected keeps the parent when it asks for it.
                while (hit.Parent != null && (!hit.CanSelect || hit.SelectionMode == SelectionMode.KeepParentIfSelected && _document.SelectedElements.Contains(hit.Parent)))
                    hit = hit.Parent;
                return hit;
            }
            return null;
        }

        private static bool Hits(BaseElement e, Point p) => e is IControllable c ? c.GetController().HitTest(p) : e.GetCollisionRectangle().Contains(p);

        private IEnumerable<BaseElement> DrawOrder() => _document.Elements.OrderBy(e => e.DrawSequence);

        private void ShowEditTool()
        {
            EditOnOff.Visible = EditValue.Visible = false;
            if (!(SelectedElement is IOnFocusEditTool tool) || tool.IsReadOnly) return;
            Control editor = tool.EditToolStyle == EditToolStyle.Word ? EditValue
                : tool.EditToolStyle == EditToolStyle.Bit || tool.EditToolStyle == EditToolStyle.Button ? EditOnOff : null;
            if (editor == null) return;
            editor.Bounds = ToClient(SelectedElement.GetRectangle());
            editor.Visible = true;
            editor.BringToFront();
        }

        private Rectangle ToClient(Rectangle r)
        {
            float zoom = _document.Zoom;
            return new Rectangle((int)(r.X * zoom) + AutoScrollPosition.X, (int)(r.Y * zoom) + AutoScrollPosition.Y, (int)(r.Width * zoom), (int)(r.Height * zoom));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            Point p = Gsc2Goc(e.Location);
            _lastMouse = p;
            if (_movingNewItem)
            {
                _movingNewItem = false;
                OnEndMovingNewElements?.Invoke();
            }
            else if (e.Button == MouseButtons.Left)
            {
                BaseElement hit = HitTest(p);
                if (hit is ConnectorElement connector && IsConnectionBehavior)
                {
                    // The connector becomes the selected element, so the handlers can read where the wire starts.
                    SelectElement(connector);
                    var args = new ElementConnectEventArgs(connector.ParentElement, p);
                    ElementPrepareToConnect?.Invoke(this, args);
                    _connectStart = connector.ParentElement;
                    ElementStartToConnect?.Invoke(this, new ElementConnectEventArgs(_connectStart, p));
                }
                else if (hit == null)
                {
                    ClearSelection();
                }
                else
                {
                    bool multi = (ModifierKeys & Keys.Control) != 0;
                    if (multi) _document.AddSelectElement(hit);
                    else if (!_document.SelectedElements.Contains(hit)) SelectElement(hit);
                    ShowEditTool();
                    _moving = true;
                    OnStartMovingElements?.Invoke();
                }
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            Point p = Gsc2Goc(e.Location);
            if (_connectStart != null)
            {
                ElementConnecting?.Invoke(this, new ElementConnectEventArgs(_connectStart, p));
            }
            else if (_moving || _movingNewItem)
            {
                int grid = Math.Max(1, GraphicParameters.GridSize);
                int dx = (p.X - _lastMouse.X) / grid * grid, dy = (p.Y - _lastMouse.Y) / grid * grid;
                if (dx != 0 || dy != 0)
                {
                    MoveSelection(dx, dy);
                    _lastMouse = new Point(_lastMouse.X + dx, _lastMouse.Y + dy);
                }
            }
            else if (ShowToolTipStatus)
            {
                BaseElement hit = HitTest(p);
                if (hit != _hintElement)
                {
                    _toolTip.Hide(this);
                    if (hit != null)
                    {
                        OnStartShowingHint?.Invoke(hit);
                        string text = hit.GetToolTip();
                        if (!string.IsNullOrEmpty(text)) _toolTip.Show(text, this, e.X + 12, e.Y + 12);
                    }
                }
                _hintElement = hit;
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            Point p = Gsc2Goc(e.Location);
            if (_connectStart != null)
            {
                NodeElement start = _connectStart;
                _connectStart = null;
                ElementConnected?.Invoke(this, new ElementConnectEventArgs(start, p));
            }
            else if (_moving)
            {
                _moving = false;
                OnEndMovingElements?.Invoke();
                ShowEditTool();
            }
            base.OnMouseUp(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            BaseElement hit = HitTest(Gsc2Goc(e.Location));
            if (hit != null)
            {
                if (hit is LabelElement && !_document.SelectedElements.Contains(hit)) SelectElement(hit);
                ShowEditor();
            }
            base.OnMouseDoubleClick(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if ((ModifierKeys & Keys.Control) != 0)
            {
                float step = e.Delta > 0 ? _document.ZoomStep : -_document.ZoomStep;
                _document.Zoom = Math.Max(_document.ZoomMin, Math.Min(_document.ZoomMax, _document.Zoom + step));
                OnZooming?.Invoke();
                UpdateAutoScrollMinSize();
                UpdateEditors();
                Invalidate();
                return;
            }
            base.OnMouseWheel(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(GraphicParameters.BackgroundColor);
            g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            g.ScaleTransform(_document.Zoom, _document.Zoom);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (BaseElement element in DrawOrder())
                if (element.Visible) element.Draw(g);
            foreach (BaseElement element in _document.SelectedElements)
            {
                Rectangle r = element.GetSelectRectangle();
                Brush brush = _selectionAreaBrush?.Invoke(element, r);
                if (brush != null) g.FillRectangle(brush, r);
                g.DrawRectangle(_selectionAreaPen?.Invoke(element) ?? GraphicParameters.SelectionAreaPen, r);
            }
            if (_availablePins != null && _connectStart != null)
                foreach (BaseElement pin in _availablePins)
                    g.DrawRectangle(GraphicParameters.SelectionAreaPen, pin.GetRectangle());
            if (_connectStart != null)
            {
                _dragLine?.Draw(g);
                _dragAuxLine?.Draw(g);
            }
            base.OnPaint(e);
        }
    }
}
