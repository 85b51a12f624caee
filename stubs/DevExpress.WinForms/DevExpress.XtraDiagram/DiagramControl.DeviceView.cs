// Stand-in for DevExpress XtraDiagram: the diagram control's hit test that the program may decide on,
// its option groups, its root item and its print preview.
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace DevExpress.XtraDiagram
{
    public partial class DiagramControl
    {
        public event EventHandler<DevExpress.Diagram.Core.CustomHitTestEventArgs> CustomHitTest;

        public DiagramOptionsBehavior OptionsBehavior { get; } = new DiagramOptionsBehavior();
        public DiagramOptionsView OptionsView { get; } = new DiagramOptionsView();
        public DiagramOptionsConnector OptionsConnector { get; } = new DiagramOptionsConnector();
        public DiagramOptionsProtection OptionsProtection { get; } = new DiagramOptionsProtection();

        readonly DiagramRoot rootItem = new DiagramRoot();

        /// <summary>The item that stands for the whole diagram.</summary>
        public DiagramRoot RootItem() => rootItem;

        /// <summary>Whether a click asks CustomHitTest if the item under the mouse may be hit.</summary>
        protected virtual bool UseCustomHitTest => true;

        bool AcceptsHit(DiagramItem item)
        {
            if (!UseCustomHitTest || CustomHitTest == null) return true;
            var e = new DevExpress.Diagram.Core.CustomHitTestEventArgs(item);
            CustomHitTest(this, e);
            return e.Result;
        }

        /// <summary>Shows the diagram's items, unscaled, in a print preview.</summary>
        public void ShowPrintPreview()
        {
            using (var document = new PrintDocument())
            using (var dialog = new PrintPreviewDialog { Document = document })
            {
                document.DefaultPageSettings.Landscape = OptionsView.Landscape;
                document.PrintPage += (s, e) =>
                {
                    foreach (DiagramItem item in Items)
                        if (item.Visible) item.Paint(e.Graphics, item.Bounds, item.Appearance);
                };
                dialog.ShowDialog(FindForm());
            }
        }

        int updateCount;

        /// <summary>Holds back the redrawing until EndUpdate.</summary>
        public void BeginUpdate() => updateCount++;

        public void EndUpdate()
        {
            if (updateCount > 0 && --updateCount == 0) Invalidate();
        }

        /// <summary>Draws the items over the others in their container (keeping the selection).</summary>
        public void BringItemsToFront(System.Collections.Generic.IEnumerable<DiagramItem> items)
        {
            var selected = new System.Collections.Generic.List<DiagramItem>(SelectedItems);
            foreach (DiagramItem item in new System.Collections.Generic.List<DiagramItem>(items))
            {
                DiagramItemCollection owner = item.ParentItem?.Items ?? (item.Diagram == this ? Items : null);
                if (owner == null) continue;
                owner.Remove(item);
                owner.Add(item);
            }
            SelectedItems.Clear();
            foreach (DiagramItem item in selected)
                if (item.OwnerControl == this) SelectedItems.Add(item);
            Invalidate();
        }

        /// <summary>The top-most visible item under a point of the control, inside containers too; null for none.</summary>
        public DiagramItem CalcHitItem(Point point)
        {
            var p = new PointF(point.X / ZoomFactor, point.Y / ZoomFactor);
            return HitItem(Items, p);
        }

        static DiagramItem HitItem(System.Collections.Generic.IEnumerable<DiagramItem> items, PointF p)
        {
            foreach (DiagramItem item in System.Linq.Enumerable.Reverse(items))
            {
                if (!item.Visible) continue;
                var container = item as DiagramContainer;
                DiagramItem inner = container == null ? null : HitItem(container.Items, p);
                if (inner != null) return inner;
                if (item.Bounds.Contains(p)) return item;
            }
            return null;
        }

        /// <summary>Brings a point of the diagram into view; the stand-in's canvas does not scroll, so it is always in view.</summary>
        public void ScrollToPoint(DevExpress.Utils.PointFloat point, DevExpress.Utils.HorzAlignment horizontal, DevExpress.Utils.VertAlignment vertical)
        {
        }
    }
}
