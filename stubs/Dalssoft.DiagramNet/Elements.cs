// Stand-in for the Diagram.NET (Dalssoft.DiagramNet) WinForms diagram library: the element model the CFC engine draws on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace Dalssoft.DiagramNet
{
    /// <summary>How an element takes part in selection.</summary>
    public enum SelectionMode { Full, Selectable, Unselectable, None, AllowMove, KeepParentIfSelected }

    public enum LinkType { Straight, Orthogonal }

    /// <summary>Which in-place tool the designer offers for an element that implements IOnFocusEditTool.</summary>
    public enum EditToolStyle { ReadOnly, Bit, BitStyle, Button, Word, ExBitsDevice, PresetBitsDevice, VariableMonitoring }

    /// <summary>An element that gets an in-place edit tool while it is the selected element.</summary>
    public interface IOnFocusEditTool
    {
        EditToolStyle EditToolStyle { get; }

        bool IsReadOnly { get; }
    }

    /// <summary>Drawing layer of an element: a document draws the layers in this order, each in list order.</summary>
    public enum GraphicDisplaySequence { Comment, VarCCGraphic, Middle, Last, MonitoringGraphic }

    public interface IToolTip
    {
        string GetToolTip();
    }

    /// <summary>Ordered list of elements; the last one is drawn on top.</summary>
    public class ElementCollection : IList<BaseElement>
    {
        private readonly List<BaseElement> _items = new List<BaseElement>();
        private readonly BaseElement _owner;

        public ElementCollection() { }

        internal ElementCollection(BaseElement owner) { _owner = owner; }

        public int Count => _items.Count;

        public BaseElement this[int index]
        {
            get => _items[index];
            set => _items[index] = value;
        }

        public bool IsReadOnly => false;

        public void RemoveAt(int index) => Remove(_items[index]);

        public void CopyTo(BaseElement[] array, int arrayIndex) => _items.CopyTo(array, arrayIndex);

        bool ICollection<BaseElement>.Remove(BaseElement element)
        {
            bool had = _items.Contains(element);
            Remove(element);
            return had;
        }

        /// <summary>Moves elements in the drawing order: each entry takes the element at order[0] to position order[1], in turn.</summary>
        public void MoveOrderItems(IEnumerable<(int[] order, BaseElement element)> moves)
        {
            foreach (var (order, _) in moves)
            {
                BaseElement moved = _items[order[0]];
                _items.RemoveAt(order[0]);
                _items.Insert(order[1], moved);
            }
        }

        public void Add(BaseElement element) => Insert(_items.Count, element);

        public void Insert(int index, BaseElement element)
        {
            if (element == null || _items.Contains(element)) return;
            _items.Insert(Math.Max(0, Math.Min(index, _items.Count)), element);
            if (_owner != null) element.Parent = _owner;
        }

        public void Remove(BaseElement element)
        {
            if (_items.Remove(element) && _owner != null && element.Parent == _owner) element.Parent = null;
        }

        public void Clear() => _items.Clear();

        public bool Contains(BaseElement element) => _items.Contains(element);

        public int IndexOf(BaseElement element) => _items.IndexOf(element);

        public IEnumerator<BaseElement> GetEnumerator() => _items.ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Anything placed on a document: a rectangle at a location, with sub-elements that move with it.</summary>
    public abstract class BaseElement : IDisposable
    {
        protected Point location;
        protected Size size;
        protected Color borderColor = Color.Black;
        protected int borderWidth = 1;
        protected int opacity = 100;
        /// <summary>Whether links are routed around the element.</summary>
        protected bool obstacle = true;

        protected BaseElement(int x, int y, int width, int height)
        {
            location = new Point(x, y);
            size = new Size(width, height);
            SubElements = new ElementCollection(this);
        }

        public BaseElement Parent { get; set; }

        public ElementCollection SubElements { get; }

        private Document _document;

        /// <summary>The document the element, or the element it belongs to, was added to.</summary>
        internal Document Document
        {
            get => _document ?? Parent?.Document;
            set => _document = value;
        }

        public Color BorderColor { get => borderColor; set => borderColor = value; }

        public int BorderWidth { get => borderWidth; set => borderWidth = value; }

        public int Opacity { get => opacity; set => opacity = value; }

        public bool Visible { get; set; } = true;

        public bool IsInvalidated { get; set; } = true;

        public SelectionMode SelectionMode { get; private set; } = SelectionMode.Full;

        public bool CanSelect => SelectionMode != SelectionMode.None && SelectionMode != SelectionMode.Unselectable;

        /// <summary>Identity of the object the element draws, by which the owner keeps its drawing order.</summary>
        public virtual Guid OrderObjectGlobalId { get; } = Guid.NewGuid();

        public GraphicDisplaySequence DrawSequence { get; set; } = GraphicDisplaySequence.Middle;

        /// <summary>Moving an element moves its sub-elements by the same offset.</summary>
        public virtual Point Location
        {
            get => location;
            set
            {
                int dx = value.X - location.X, dy = value.Y - location.Y;
                location = value;
                foreach (BaseElement sub in SubElements)
                    sub.Location = new Point(sub.Location.X + dx, sub.Location.Y + dy);
                Invalidate();
            }
        }

        public virtual Size Size
        {
            get => size;
            set
            {
                size = value;
                Invalidate();
            }
        }

        public void SetSelectionMode(SelectionMode mode) => SelectionMode = mode;

        public virtual Rectangle GetRectangle() => GetUnsignedRectangle(new Rectangle(location, size));

        public virtual Rectangle GetCollisionRectangle() => GetRectangle();

        /// <summary>The area the selection mark is drawn on.</summary>
        public virtual Rectangle GetSelectRectangle() => GetRectangle();

        public virtual string GetToolTip() => null;

        protected void OnAppearanceChanged() => Invalidate();

        /// <summary>Grows the element so that all its sub-elements fit.</summary>
        protected virtual void DoAutoSize()
        {
            Rectangle r = GetRectangle();
            foreach (BaseElement sub in SubElements)
                r = Rectangle.Union(r, sub.GetRectangle());
            size = r.Size;
            location = r.Location;
            Invalidate();
        }

        public void Invalidate()
        {
            IsInvalidated = true;
            Document?.OnElementInvalidated(this);
        }

        public virtual void Draw(Graphics g)
        {
            IsInvalidated = false;
            foreach (BaseElement sub in SubElements)
                if (sub.Visible) sub.Draw(g);
        }

        public virtual void Dispose()
        {
            foreach (BaseElement sub in SubElements)
                sub.Dispose();
        }

        /// <summary>The element's own rectangle with a positive width and height.</summary>
        public Rectangle GetUnsignedRectangle() => GetUnsignedRectangle(new Rectangle(location, size));

        /// <summary>A rectangle with a positive width and height, whichever corner it was given from.</summary>
        public static Rectangle GetUnsignedRectangle(Rectangle r)
        {
            return Rectangle.FromLTRB(Math.Min(r.Left, r.Right), Math.Min(r.Top, r.Bottom), Math.Max(r.Left, r.Right), Math.Max(r.Top, r.Bottom));
        }
    }

    public class RectangleElement : BaseElement, IControllable
    {
        private readonly bool _dropShadow;
        private readonly bool _roundCorner;
        private IController _controller;
        private LabelElement _label;
        private Func<BaseElement, Pen> _externalPen;
        private Func<BaseElement, Rectangle, Brush> _externalBrush;
        protected Color fillColor1 = Color.White;
        protected Color fillColor2 = Color.White;

        protected bool IsDrawRoundCorner => _roundCorner;

        /// <summary>The text drawn inside the rectangle; it moves with the element.</summary>
        public LabelElement Label
        {
            get
            {
                if (_label == null)
                {
                    _label = new LabelElement(location.X, location.Y, size.Width, size.Height);
                    SubElements.Add(_label);
                }
                return _label;
            }
        }

        /// <summary>Lets the owner decide the border pen; the element then does not dispose it.</summary>
        public void SetExternalPenSource(Func<BaseElement, Pen> source) => _externalPen = source;

        /// <summary>Lets the owner decide the fill brush; the element then does not dispose it.</summary>
        public void SetExternalBrushSource(Func<BaseElement, Rectangle, Brush> source) => _externalBrush = source;

        /// <summary>The border pen, and whether the caller must dispose it.</summary>
        public (Pen pen, bool dispose) GetPen()
        {
            Pen external = _externalPen?.Invoke(this);
            return external != null ? (external, false) : (new Pen(borderColor, borderWidth), true);
        }

        public IMoveController GetController() => ((IControllable)this).GetController() as IMoveController;

        public RectangleElement(int x, int y, int width, int height) : this(x, y, width, height, false, false) { }

        public RectangleElement(int x, int y, int width, int height, bool isDrawDropShadow, bool isDrawRoundCorner)
            : base(x, y, width, height)
        {
            _dropShadow = isDrawDropShadow;
            _roundCorner = isDrawRoundCorner;
        }

        protected virtual (Brush brush, bool isGradientType) GetBrush(Rectangle r) => (_externalBrush?.Invoke(this, r) is Brush b ? b : new SolidBrush(fillColor1), false);

        protected virtual void DrawBorder(Graphics g, Rectangle r)
        {
            var (pen, dispose) = GetPen();
            g.DrawRectangle(pen, r);
            if (dispose) pen.Dispose();
        }

        public override void Draw(Graphics g)
        {
            Rectangle r = GetRectangle();
            if (_dropShadow)
                using (var shadow = new SolidBrush(Color.FromArgb(60, Color.Black)))
                    g.FillRectangle(shadow, new Rectangle(r.X + 3, r.Y + 3, r.Width, r.Height));
            var (brush, _) = GetBrush(r);
            g.FillRectangle(brush, r);
            if (_externalBrush == null) brush.Dispose();
            DrawBorder(g, r);
            base.Draw(g);
        }

        IController IControllable.GetController() => _controller ?? (_controller = new RectangleController(this));
    }

    public class LabelElement : RectangleElement
    {
        private string _text = string.Empty;
        protected Func<BaseElement, Rectangle, (Brush, bool)> _externalTextBrushSourceFunc;
        /// <summary>Text brush the label made itself and keeps.</summary>
        protected Brush _brush;
        protected bool autoSize;
        protected Font font = SystemFonts.DefaultFont;
        protected StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        protected Action<BaseElement> _TextChanged;

        public LabelElement() : base(0, 0, 100, 20) { }

        public LabelElement(int x, int y, int width, int height) : base(x, y, width, height) { }

        public virtual string Text
        {
            get => _text;
            set
            {
                if (_text == (value ?? string.Empty)) return;
                _text = value ?? string.Empty;
                Invalidate();
                _TextChanged?.Invoke(this);
            }
        }

        public event Action<BaseElement> TextChanged
        {
            add => _TextChanged += value;
            remove => _TextChanged -= value;
        }

        public Font Font { get => font; set => font = value; }

        public bool ReadOnly { get; set; }

        public StringAlignment Alignment { get => format.Alignment; set => format.Alignment = value; }

        /// <summary>Lets the owner decide the text brush; the second value tells whether the label disposes it after drawing.</summary>
        public void SetExternalTextBrushSource(Func<BaseElement, Rectangle, (Brush, bool)> source) => _externalTextBrushSourceFunc = source;

        protected Brush GetBrushForeColor(Rectangle r) => new SolidBrush(BorderColor);

        /// <summary>Fits the label to its text.</summary>
        public void MeasureTextSize()
        {
            Size = DiagramUtil.MeasureString(Text, Font);
        }

        protected override void DoAutoSize() => MeasureTextSize();

        public override void Draw(Graphics g)
        {
            Rectangle r = GetRectangle();
            Brush brush;
            bool dispose = false;
            if (_externalTextBrushSourceFunc != null)
                (brush, dispose) = _externalTextBrushSourceFunc(this, r);
            else
                brush = _brush ?? (_brush = GetBrushForeColor(r));
            g.DrawString(Text, font, brush, r, format);
            if (dispose) brush.Dispose();
            IsInvalidated = false;
        }
    }

    /// <summary>A text field inside a block that the designer edits with its drop-down.</summary>
    public class ComboBoxElement : LabelElement
    {
        public ComboBoxElement(IEnumerable<string> items, int x, int y, int width, int height)
        {
            Items = items?.ToList() ?? new List<string>();
            location = new Point(x, y);
            size = new Size(width, height);
        }

        public List<string> Items { get; }

        /// <summary>Whether the drop-down shows the items' images beside their text.</summary>
        public bool IsShownImageBeside { get; set; } = true;
    }

    /// <summary>An element with a connection point that links attach to (connectorPosition only tells the owner's side; the point covers the node).</summary>
    public abstract class NodeElement : BaseElement
    {
        protected NodeElement(int x, int y, int width, int height, int connectorPosition = 0)
            : base(x, y, width, height)
        {
            Connectors = new[] { new ConnectorElement(this) };
        }

        protected bool _drawDropShadow;
        protected Func<BaseElement, Pen> _externalPenSource;
        protected Func<BaseElement, Brush> _externalBrushSource;

        /// <summary>Lets the owner decide the border pen of the node.</summary>
        public void SetExternalPenSource(Func<BaseElement, Pen> source) => _externalPenSource = source;

        /// <summary>Lets the owner decide the fill brush of the node.</summary>
        public void SetExternalBrushSource(Func<BaseElement, Brush> source) => _externalBrushSource = source;

        public ConnectorElement[] Connectors { get; }

        public override Point Location
        {
            get => base.Location;
            set
            {
                base.Location = value;
                foreach (ConnectorElement c in Connectors)
                    c.UpdatePosition();
            }
        }

        public override Size Size
        {
            get => base.Size;
            set
            {
                base.Size = value;
                foreach (ConnectorElement c in Connectors)
                    c.UpdatePosition();
            }
        }
    }

    /// <summary>Connection point of a node: the handle a wire is dragged from, lying over the node.</summary>
    public class ConnectorElement : RectangleElement
    {
        public ConnectorElement(NodeElement parent) : base(0, 0, 0, 0)
        {
            ParentElement = parent;
            Parent = parent;
            UpdatePosition();
        }

        public NodeElement ParentElement { get; }

        public LabelElement Label { get; } = new LabelElement();

        public List<BaseLinkElement> Links { get; } = new List<BaseLinkElement>();

        internal void UpdatePosition()
        {
            Rectangle r = ParentElement.GetRectangle();
            location = r.Location;
            size = r.Size;
            foreach (BaseLinkElement link in Links)
                link.Invalidate();
        }
    }

    /// <summary>A link between two connectors.</summary>
    public abstract class BaseLinkElement : BaseElement
    {
        protected BaseLinkElement(ConnectorElement connector1, ConnectorElement connector2) : base(0, 0, 0, 0)
        {
            Connector1 = connector1;
            Connector2 = connector2;
        }

        public ConnectorElement Connector1 { get; }

        public ConnectorElement Connector2 { get; }

        public Guid Id { get; internal set; }

        public override Rectangle GetRectangle()
        {
            Point a = Center(Connector1), b = Center(Connector2);
            return GetUnsignedRectangle(Rectangle.FromLTRB(a.X, a.Y, b.X, b.Y));
        }

        protected static Point Center(ConnectorElement c) => new Point(c.Location.X + c.Size.Width / 2, c.Location.Y + c.Size.Height / 2);

        /// <summary>The corner points of the line, from Connector1 to Connector2.</summary>
        protected abstract Point[] GetPoints();

        public override void Draw(Graphics g)
        {
            using (var pen = new Pen(BorderColor, BorderWidth))
                g.DrawLines(pen, GetPoints());
            IsInvalidated = false;
        }
    }

    /// <summary>A link routed in horizontal and vertical segments.</summary>
    public class AStarLinkElement : BaseLinkElement
    {
        public AStarLinkElement(ConnectorElement connector1, ConnectorElement connector2) : base(connector1, connector2) { }

        protected override Point[] GetPoints()
        {
            Point a = Center(Connector1), b = Center(Connector2);
            int midX = (a.X + b.X) / 2;
            return new[] { a, new Point(midX, a.Y), new Point(midX, b.Y), b };
        }
    }

    public class StraightLinkElement : BaseLinkElement
    {
        public StraightLinkElement(ConnectorElement connector1, ConnectorElement connector2) : base(connector1, connector2) { }

        protected override Point[] GetPoints() => new[] { Center(Connector1), Center(Connector2) };
    }

    /// <summary>A free line the designer draws while a link is being dragged.</summary>
    public class LineElement : BaseElement
    {
        public LineElement(Point point1, Point point2, Diagram.NET.IGraphicParameters graphicParameters)
            : base(point1.X, point1.Y, point2.X - point1.X, point2.Y - point1.Y)
        {
            GraphicParameters = graphicParameters;
        }

        public Diagram.NET.IGraphicParameters GraphicParameters { get; }

        public Point BeginPoint
        {
            get => location;
            set => Location = value;
        }

        public Point EndPoint
        {
            get => location + size;
            set => Size = new Size(value.X - location.X, value.Y - location.Y);
        }

        protected virtual Pen CreatePen() => new Pen(BorderColor, BorderWidth);

        public override void Draw(Graphics g)
        {
            using (Pen pen = CreatePen())
                g.DrawLine(pen, BeginPoint, EndPoint);
            IsInvalidated = false;
        }
    }

    public class DashLineElement : LineElement
    {
        public DashLineElement(Point point1, Point point2, Diagram.NET.IGraphicParameters graphicParameters, Color color, int width)
            : base(point1, point2, graphicParameters)
        {
            BorderColor = color;
            BorderWidth = width;
        }

        private Size _arrow;
        private float[] _dashPattern = { 3, 3 };

        public void SetEndCapArrow(Size arrow) => _arrow = arrow;

        public void SetDashDistance(int dash, int space) => _dashPattern = new float[] { dash, space };

        protected override Pen CreatePen()
        {
            var pen = new Pen(BorderColor, BorderWidth) { DashPattern = _dashPattern };
            if (!_arrow.IsEmpty)
                pen.CustomEndCap = new AdjustableArrowCap(_arrow.Width, _arrow.Height);
            return pen;
        }
    }
}
