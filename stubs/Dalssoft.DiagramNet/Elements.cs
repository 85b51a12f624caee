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
    public class ElementCollection : IEnumerable<BaseElement>
    {
        private readonly List<BaseElement> _items = new List<BaseElement>();
        private readonly BaseElement _owner;

        public ElementCollection() { }

        internal ElementCollection(BaseElement owner) { _owner = owner; }

        public int Count => _items.Count;

        public BaseElement this[int index] => _items[index];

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

        protected BaseElement(int x, int y, int width, int height)
        {
            location = new Point(x, y);
            size = new Size(width, height);
            SubElements = new ElementCollection(this);
        }

        public BaseElement Parent { get; internal set; }

        public ElementCollection SubElements { get; }

        private Document _document;

        /// <summary>The document the element, or the element it belongs to, was added to.</summary>
        internal Document Document
        {
            get => _document ?? Parent?.Document;
            set => _document = value;
        }

        public Color BorderColor { get; set; } = Color.Black;

        public int BorderWidth { get; set; } = 1;

        public int Opacity { get; set; } = 100;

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

        public RectangleElement(int x, int y, int width, int height) : this(x, y, width, height, false, false) { }

        public RectangleElement(int x, int y, int width, int height, bool isDrawDropShadow, bool isDrawRoundCorner)
            : base(x, y, width, height)
        {
            _dropShadow = isDrawDropShadow;
            _roundCorner = isDrawRoundCorner;
        }

        protected virtual (Brush brush, bool isGradientType) GetBrush(Rectangle r) => (new SolidBrush(Color.White), false);

        protected virtual void DrawBorder(Graphics g, Rectangle r)
        {
            using (var pen = new Pen(BorderColor, BorderWidth))
                g.DrawRectangle(pen, r);
        }

        public override void Draw(Graphics g)
        {
            Rectangle r = GetRectangle();
            if (_dropShadow)
                using (var shadow = new SolidBrush(Color.FromArgb(60, Color.Black)))
                    g.FillRectangle(shadow, new Rectangle(r.X + 3, r.Y + 3, r.Width, r.Height));
            var (brush, _) = GetBrush(r);
            using (brush)
                g.FillRectangle(brush, r);
            DrawBorder(g, r);
            base.Draw(g);
        }

        IController IControllable.GetController() => _controller ?? (_controller = new RectangleController(this));
    }

    public class LabelElement : RectangleElement
    {
        private string _text = string.Empty;
        private Func<BaseElement, Brush> _externalTextBrush;

        public LabelElement() : base(0, 0, 100, 20) { }

        public virtual string Text
        {
            get => _text;
            set
            {
                if (_text == (value ?? string.Empty)) return;
                _text = value ?? string.Empty;
                Invalidate();
                TextChanged?.Invoke(this);
            }
        }

        public event Action<BaseElement> TextChanged;

        public Font Font { get; set; } = SystemFonts.DefaultFont;

        public bool ReadOnly { get; set; }

        public StringAlignment Alignment { get; set; } = StringAlignment.Center;

        /// <summary>Lets the owner decide the text brush; the label then does not dispose it.</summary>
        public void SetExternalTextBrushSource(Func<BaseElement, Brush> source) => _externalTextBrush = source;

        protected Brush GetBrushForeColor(Rectangle r) => _externalTextBrush?.Invoke(this) ?? new SolidBrush(BorderColor);

        /// <summary>Fits the label to its text.</summary>
        public void MeasureTextSize()
        {
            Size = DiagramUtil.MeasureString(Text, Font);
        }

        protected override void DoAutoSize() => MeasureTextSize();

        public override void Draw(Graphics g)
        {
            Rectangle r = GetRectangle();
            Brush brush = GetBrushForeColor(r);
            using (var format = new StringFormat { Alignment = Alignment, LineAlignment = StringAlignment.Center })
                g.DrawString(Text, Font, brush, r, format);
            if (_externalTextBrush == null) brush.Dispose();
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
    }

    /// <summary>An element with a connection point that links attach to (connectorPosition only tells the owner's side; the point covers the node).</summary>
    public abstract class NodeElement : BaseElement
    {
        protected NodeElement(int x, int y, int width, int height, int connectorPosition = 0)
            : base(x, y, width, height)
        {
            Connectors = new[] { new ConnectorElement(this) };
        }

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
