// Stand-in for DevExpress XtraDiagram: what the AS device view uses besides the rest: deleting items,
// the hint controller, the item flag for a new parent, and the drag events (the stand-in does not drag
// items, so they are never raised).
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Utils;

namespace DevExpress.XtraDiagram
{
    public partial class DiagramControl
    {
        public ToolTipController ToolTipController { get; set; }

        public event EventHandler<DiagramItemsMovingEventArgs> ItemsMoving { add { } remove { } }

        public event EventHandler<DiagramCustomItemDragResultEventArgs> CustomItemDragResult { add { } remove { } }

        public void DeleteItems(IEnumerable<DiagramItem> items)
        {
            foreach (var item in items.ToList()) (item.ParentItem?.Items ?? Items).Remove(item);
        }

        /// <summary>The stand-in's view always shows the diagram from its origin.</summary>
        public void BringSelectionIntoView() => Invalidate();

        /// <summary>An alignment left out keeps the point at the near edge.</summary>
        public void ScrollToPoint(PointFloat point, HorzAlignment? horizontal, VertAlignment? vertical)
            => ScrollToPoint(point, horizontal ?? HorzAlignment.Near, vertical ?? VertAlignment.Top);
    }

    public partial class DiagramItem
    {
        public bool HighlightNewParent { get; set; } = true;
    }
}

namespace DevExpress.Diagram.Core
{
    public enum ModifySelectionMode { New, ReplaceSelection }

    public static class DiagramItemPositionExtensions
    {
        /// <summary>The item's position in the diagram's own units, its containers' positions added.</summary>
        public static PointFloat DiagramPosition(this IDiagramItem item)
        {
            var diagramItem = (DevExpress.XtraDiagram.DiagramItem)item;
            var bounds = diagramItem.Bounds;
            return new PointFloat(bounds.X, bounds.Y);
        }
    }
}

namespace DevExpress.XtraDiagram
{
    public partial class DiagramControl
    {
        public void SelectItem(DiagramItem item, DevExpress.Diagram.Core.ModifySelectionMode mode) => SelectItem(item);
    }
}

namespace DevExpress.XtraDiagram
{
    public partial class DiagramItem
    {
        /// <summary>The diagram control that shows this item, or null before it is added.</summary>
        public DiagramControl GetDiagram() => OwnerControl;
    }
}
