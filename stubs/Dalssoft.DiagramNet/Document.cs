// Stand-in for the Diagram.NET (Dalssoft.DiagramNet) WinForms diagram library: the document that holds the elements, the links and the selection.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Diagram.NET;

namespace Dalssoft.DiagramNet
{
    public class Document
    {
        public ElementCollection Elements { get; } = new ElementCollection();

        public ElementCollection SelectedElements { get; } = new ElementCollection();

        public IGraphicParameters GraphicParameters { get; set; } = new DefaultGraphicParameters();

        public LinkType LinkType { get; set; } = LinkType.Straight;

        public float Zoom { get; set; } = 1f;

        public float ZoomMin => 0.25f;

        public float ZoomMax => 4f;

        public float ZoomStep => 0.1f;

        /// <summary>Raised when an element of the document needs repainting.</summary>
        internal event Action<BaseElement> ElementInvalidated;

        internal void OnElementInvalidated(BaseElement element) => ElementInvalidated?.Invoke(element);

        public void AddElement(BaseElement element)
        {
            element.Document = this;
            Elements.Add(element);
        }

        /// <summary>Adds an element at a drawing position (0 is drawn first).</summary>
        public void InsertElement(int index, BaseElement element)
        {
            element.Document = this;
            Elements.Insert(index, element);
        }

        public void DeleteElement(BaseElement element)
        {
            SelectedElements.Remove(element);
            // Links that end on the element or on one of its pins go with it.
            var nodes = new HashSet<BaseElement>(GetAll(element));
            foreach (BaseLinkElement link in Elements.OfType<BaseLinkElement>().ToList())
                if (nodes.Contains(link.Connector1.ParentElement) || nodes.Contains(link.Connector2.ParentElement))
                    DeleteLink(link);
            Elements.Remove(element);
            element.Document = null;
        }

        /// <summary>Links two connectors; the link's shape follows LinkType.</summary>
        public BaseLinkElement AddLink(ConnectorElement connector1, ConnectorElement connector2, Guid id)
        {
            BaseLinkElement link = LinkType == LinkType.Orthogonal
                ? (BaseLinkElement)new AStarLinkElement(connector1, connector2)
                : new StraightLinkElement(connector1, connector2);
            link.Id = id;
            connector1.Links.Add(link);
            connector2.Links.Add(link);
            AddElement(link);
            return link;
        }

        /// <summary>Two different nodes that are not linked yet may be linked.</summary>
        public bool CanAddLink(ConnectorElement connector1, ConnectorElement connector2)
        {
            if (connector1 == null || connector2 == null || connector1.ParentElement == connector2.ParentElement) return false;
            return !connector1.Links.Any(l => l.Connector1 == connector2 || l.Connector2 == connector2);
        }

        public void DeleteLink(BaseLinkElement link)
        {
            link.Connector1.Links.Remove(link);
            link.Connector2.Links.Remove(link);
            SelectedElements.Remove(link);
            Elements.Remove(link);
            link.Document = null;
        }

        public void AddSelectElement(BaseElement element)
        {
            if (element != null && element.CanSelect)
                SelectedElements.Add(element);
        }

        public void AddSelectElements(IEnumerable<BaseElement> elements)
        {
            foreach (BaseElement element in elements)
                AddSelectElement(element);
        }

        public void RemoveSelectElement(BaseElement element) => SelectedElements.Remove(element);

        public void ClearSelection() => SelectedElements.Clear();

        /// <summary>Every element of the document and of its sub-element trees that matches.</summary>
        public IEnumerable<BaseElement> GetAllElements(Func<BaseElement, bool> predicate)
        {
            return Elements.SelectMany(GetAll).Where(predicate);
        }

        /// <summary>The top-most element whose area holds the point, or null.</summary>
        public BaseElement FindElement(Point point)
        {
            return Elements.Reverse().FirstOrDefault(e => e.Visible && !(e is BaseLinkElement) && e.GetCollisionRectangle().Contains(point));
        }

        /// <summary>The nodes at the far end of every link of the element and of its sub-elements.</summary>
        public IEnumerable<BaseElement> GetLinkedElements(BaseElement element)
        {
            foreach (ConnectorElement connector in GetAll(element).OfType<ConnectorElement>())
                foreach (BaseLinkElement link in connector.Links)
                    yield return (link.Connector1 == connector ? link.Connector2 : link.Connector1).ParentElement;
        }

        /// <summary>Rounds an offset to whole grid steps.</summary>
        public void AlignToGrid(ref Point offset)
        {
            int grid = Math.Max(1, GraphicParameters.GridSize);
            offset = new Point((int)Math.Round(offset.X / (double)grid) * grid, (int)Math.Round(offset.Y / (double)grid) * grid);
        }

        /// <summary>
        /// The nearest grid place, searched ring by ring around the element, where it overlaps none of the obstacles;
        /// Point.Empty when it overlaps none where it is, or when no free place lies within 50 grid steps.
        /// </summary>
        public Point GetPointWithoutCollision(BaseElement element, IEnumerable<BaseElement> obstacles)
        {
            List<Rectangle> blocked = obstacles.Where(o => o != element).Select(o => o.GetCollisionRectangle()).ToList();
            Rectangle r = element.GetCollisionRectangle();
            bool Free(Rectangle c) => c.X >= 0 && c.Y >= 0 && !blocked.Any(b => b.IntersectsWith(c));
            if (Free(r)) return Point.Empty;
            int grid = Math.Max(1, GraphicParameters.GridSize);
            for (int ring = 1; ring <= 50; ring++)
                for (int dy = -ring; dy <= ring; dy++)
                    for (int dx = -ring; dx <= ring; dx++)
                    {
                        if (Math.Max(Math.Abs(dx), Math.Abs(dy)) != ring) continue;
                        Rectangle c = new Rectangle(r.X + dx * grid, r.Y + dy * grid, r.Width, r.Height);
                        if (Free(c)) return new Point(element.Location.X + dx * grid, element.Location.Y + dy * grid);
                    }
            return Point.Empty;
        }

        public void Dispose()
        {
            SelectedElements.Clear();
            foreach (BaseElement element in Elements)
                element.Dispose();
            Elements.Clear();
        }

        private static IEnumerable<BaseElement> GetAll(BaseElement element)
        {
            yield return element;
            foreach (BaseElement sub in element.SubElements.SelectMany(GetAll))
                yield return sub;
            if (element is NodeElement node)
                foreach (ConnectorElement connector in node.Connectors)
                    yield return connector;
        }
    }
}
