// Stand-in for DevExpress XtraDiagram: an item that holds other items, placed relative to it.
using System.Collections.ObjectModel;
using System.Drawing;

namespace DevExpress.XtraDiagram
{
    public class DiagramContainer : DiagramShape
    {
        public DiagramContainer()
        {
            Items = new DiagramItemCollection(this, null);
        }

        public DiagramItemCollection Items { get; }

        internal override void Paint(Graphics g, RectangleF bounds)
        {
            base.Paint(g, bounds);
            foreach (DiagramItem item in Items)
                if (item.Visible) item.Paint(g, item.Bounds);
        }
    }

    /// <summary>The items of a diagram or of a container; adding one makes this its parent.</summary>
    public class DiagramItemCollection : Collection<DiagramItem>
    {
        readonly DiagramContainer owner;
        readonly DiagramControl diagram;

        internal DiagramItemCollection(DiagramContainer owner, DiagramControl diagram)
        {
            this.owner = owner;
            this.diagram = diagram;
        }

        protected override void InsertItem(int index, DiagramItem item)
        {
            base.InsertItem(index, item);
            item.ParentItem = owner;
            item.Diagram = diagram;
            (diagram ?? owner?.OwnerControl)?.OnItemsChanged();
        }

        protected override void RemoveItem(int index)
        {
            DiagramItem item = this[index];
            base.RemoveItem(index);
            item.ParentItem = null;
            item.Diagram = null;
            (diagram ?? owner?.OwnerControl)?.OnItemsChanged();
        }

        protected override void ClearItems()
        {
            foreach (DiagramItem item in this) { item.ParentItem = null; item.Diagram = null; }
            base.ClearItems();
            (diagram ?? owner?.OwnerControl)?.OnItemsChanged();
        }
    }
}
