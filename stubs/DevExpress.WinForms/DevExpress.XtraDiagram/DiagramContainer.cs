// Stand-in for DevExpress XtraDiagram: an item that holds other items, placed relative to it.
using System.Collections.ObjectModel;
using System.Drawing;

namespace DevExpress.XtraDiagram
{
    public partial class DiagramContainer : DiagramShape
    {
        public DiagramContainer()
        {
            Items = new DiagramItemCollection(this, null);
        }

        public DiagramItemCollection Items { get; }

        /// <summary>Whether the user may drop new items into the container.</summary>
        public bool CanAddItems { get; set; } = true;

        /// <summary>Whether the items inside may be selected.</summary>
        public bool ItemsCanSelect { get; set; } = true;

        /// <summary>Whether the items inside are cut at the container's edges.</summary>
        public bool ClipItemsToBounds { get; set; }

        internal override void Paint(Graphics g, RectangleF bounds, DiagramAppearanceObject appearance)
        {
            base.Paint(g, bounds, appearance);
            foreach (DiagramItem item in Items)
            {
                if (!item.Visible) continue;
                if (OwnerControl != null) OwnerControl.PaintItem(g, item);
                else item.Paint(g, item.Bounds, item.Appearance);
            }
        }

        /// <summary>Whether the items inside may be moved.</summary>
        public bool ItemsCanMove { get; set; } = true;

        /// <summary>Where the container may be taken to drag it.</summary>
        public DevExpress.Diagram.Core.ContainerDragMode DragMode { get; set; }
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
            (diagram ?? owner?.OwnerControl)?.RaiseItemsChanged(item, ItemsChangedAction.Add);
        }

        protected override void RemoveItem(int index)
        {
            DiagramItem item = this[index];
            DiagramControl control = diagram ?? owner?.OwnerControl;
            base.RemoveItem(index);
            item.ParentItem = null;
            item.Diagram = null;
            control?.OnItemsChanged();
            control?.RaiseItemsChanged(item, ItemsChangedAction.Remove);
        }

        protected override void ClearItems()
        {
            foreach (DiagramItem item in this) { item.ParentItem = null; item.Diagram = null; }
            base.ClearItems();
            (diagram ?? owner?.OwnerControl)?.OnItemsChanged();
        }
        public void AddRange(System.Collections.Generic.IEnumerable<DiagramItem> items) { foreach (var item in items) Add(item); }
    }
}
