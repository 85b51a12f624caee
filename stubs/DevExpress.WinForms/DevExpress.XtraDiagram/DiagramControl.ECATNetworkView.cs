// Stand-in for DevExpress XtraDiagram: what the EtherCAT network view uses besides the rest: hit infos
// of the items under a point, the cursor and new-item events, a new empty document, bringing items
// into view, client-to-document points, stencils of named shapes and the item flags it sets.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Utils;

namespace DevExpress.XtraDiagram
{
    /// <summary>One item under a point of the diagram.</summary>
    public partial class DiagramHitInfo
    {
        public DiagramHitInfo(DiagramItem item) { Item = item; }

        public DiagramItem Item { get; }

        public T MatchHitInfo<T>(Func<DiagramItem, T> item) => Item == null ? default(T) : item(Item);
    }

    public class DiagramCustomCursorEventArgs : EventArgs
    {
        public DiagramCustomCursorEventArgs(DiagramHitInfo hitInfo, Cursor cursor) { HitInfo = hitInfo; Cursor = cursor; }

        public DiagramHitInfo HitInfo { get; }
        public Cursor Cursor { get; set; }
    }

    public class DiagramAddingNewItemEventArgs : EventArgs
    {
        public DiagramAddingNewItemEventArgs(DiagramItem item) { Item = item; }

        public DiagramItem Item { get; }
        public bool Cancel { get; set; }
    }

    public partial class DiagramControl
    {
        public event EventHandler<DiagramCustomCursorEventArgs> CustomCursor;

        /// <summary>The stand-in has no toolbox to drop new items from, so it is never raised.</summary>
        public event EventHandler<DiagramAddingNewItemEventArgs> AddingNewItem { add { } remove { } }

        /// <summary>Every visible item under a point of the control, the top-most first, containers' items before the containers.</summary>
        public DiagramHitInfo[] CalcHitInfo(Point point)
        {
            var p = PointToDocument(new PointFloat(point.X, point.Y));
            var hits = new List<DiagramHitInfo>();
            CollectHits(Items, new PointF(p.X, p.Y), hits);
            return hits.ToArray();
        }

        static void CollectHits(IEnumerable<DiagramItem> items, PointF p, List<DiagramHitInfo> hits)
        {
            foreach (DiagramItem item in items.Reverse())
            {
                if (!item.Visible) continue;
                if (item is DiagramContainer container) CollectHits(container.Items, p, hits);
                if (item.Bounds.Contains(p)) hits.Add(new DiagramHitInfo(item));
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (CustomCursor == null) return;
            var args = new DiagramCustomCursorEventArgs(new DiagramHitInfo(CalcHitItem(e.Location)), Cursors.Default);
            CustomCursor(this, args);
            Cursor = args.Cursor;
        }

        /// <summary>Starts an empty diagram: no items, no selection.</summary>
        public void NewDocument()
        {
            SelectedItems.Clear();
            Items.Clear();
            Invalidate();
        }

        /// <summary>The stand-in's canvas does not scroll, so the items are always in view.</summary>
        public void BringItemsIntoView(IEnumerable<DiagramItem> items, DevExpress.Diagram.Core.BringIntoViewMode mode) => Invalidate();

        public void BringSelectionIntoView(DevExpress.Diagram.Core.BringIntoViewMode mode) => Invalidate();

        /// <summary>A point of the control in diagram units (the canvas is only scaled by the zoom).</summary>
        public PointFloat PointToDocument(PointFloat point) => new PointFloat(point.X / ZoomFactor, point.Y / ZoomFactor);
    }

    public partial class DiagramItem
    {
        public bool CanDeleteWithoutParent { get; set; } = true;
        public bool CanChangeParameter { get; set; } = true;
    }
}

namespace DevExpress.Diagram.Core
{
    /// <summary>The tool that draws connectors.</summary>
    public class ConnectorTool : DiagramTool
    {
    }

    public enum BringIntoViewMode { ScrollToCenter, Center, ShiftLeftTop, Minimal, MostPartiallyVisible, MinimalScrolling, MinimalTwoDimensional, TwoDimensional, MinimalNeeded }

    /// <summary>A named set of shapes read from a stencil XML: every element's Id attribute names a shape.</summary>
    public class DiagramStencil
    {
        readonly Dictionary<string, ShapeDescription> shapes = new Dictionary<string, ShapeDescription>();

        DiagramStencil(string id, string name) { Id = id; Name = name; }

        public string Id { get; }
        public string Name { get; }

        public static DiagramStencil Create(string id, string name, Stream stream, Func<string, string> getShapeName)
        {
            var stencil = new DiagramStencil(id, name);
            foreach (var element in XDocument.Load(stream).Descendants())
            {
                var shapeId = (string)element.Attribute("Id");
                if (shapeId != null) stencil.shapes[shapeId] = new ShapeDescription(getShapeName(shapeId), ShapeKind.RoundedRectangle);
            }
            return stencil;
        }

        /// <summary>Whether the stencil shows in the toolbox; the stand-in keeps the value.</summary>
        public bool IsVisible { get; private set; } = true;

        public static DiagramStencil Create(string id, string name, Stream stream, Func<string, string> getShapeName, bool isVisible)
        {
            var stencil = Create(id, name, stream, getShapeName);
            stencil.IsVisible = isVisible;
            return stencil;
        }

        public ShapeDescription GetShape(string shapeId) => shapes.TryGetValue(shapeId, out var shape) ? shape : null;
    }

    public static class DiagramToolboxRegistrator
    {
        static readonly Dictionary<string, DiagramStencil> stencils = new Dictionary<string, DiagramStencil>();

        public static void RegisterStencil(DiagramStencil stencil) => stencils[stencil.Id] = stencil;

        public static DiagramStencil GetStencil(string id) => stencils.TryGetValue(id, out var stencil) ? stencil : null;
    }

    public static class StandardContainers
    {
        public static ShapeDescription Alternating { get; } = new ShapeDescription(nameof(Alternating), ShapeKind.Rectangle);
    }
}
