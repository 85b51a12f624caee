// Stand-in for DevExpress XtraDiagram: what the AH device view reads of a hit: what part of an item was hit,
// whether an item or one of its containers can be selected, the canvas that shows an item (the frame of
// its container) and an item's position in the diagram.
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraDiagram
{
    public enum DiagramHitTest { None, Item, ItemCaption, StencilCell }

    public partial class DiagramHitInfo
    {
        /// <summary>The stand-in hits items as a whole.</summary>
        public DiagramHitTest HitTest => Item == null ? DiagramHitTest.None : DiagramHitTest.Item;
    }

    /// <summary>The surface an item is drawn on: its container's frame, placed in the diagram.</summary>
    public class DiagramCanvas
    {
        public DiagramCanvas(PointF origin) { Origin = origin; }

        public PointF Origin { get; }
    }

    public class DiagramItemView
    {
        public DiagramItemView(DiagramCanvas owner) { Owner = owner; }

        public DiagramCanvas Owner { get; }
    }

    public partial class DiagramItem
    {
        /// <summary>True when the item or one of its containers can be selected.</summary>
        public bool IsCanSelectedItemChain
        {
            get
            {
                for (DiagramItem item = this; item != null; item = item.ParentItem)
                    if (item.CanSelect) return true;
                return false;
            }
        }

        /// <summary>The item's view; null while the item is not shown in a diagram.</summary>
        public DiagramItemView GetItemView() =>
            OwnerControl == null ? null : new DiagramItemView(new DiagramCanvas(ParentItem == null ? PointF.Empty : ParentItem.Bounds.Location));
    }

    public static class DiagramItemDiagramPositionExtensions
    {
        /// <summary>The item's position in the diagram's own units, its containers' positions added.</summary>
        public static PointFloat DiagramPosition(this DiagramItem item) => new PointFloat(item.Bounds.X, item.Bounds.Y);
    }
}
