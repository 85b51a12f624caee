// Stand-in for DevExpress XtraDiagram: the diagram canvas control: it paints its items scaled by the zoom
// factor, and a click selects the selectable item under the mouse.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraDiagram
{
    public partial class DiagramControl : Control, DevExpress.Diagram.Core.IDiagramControl
    {
        float zoomFactor = 1f;

        public DiagramControl()
        {
            Items = new DiagramItemCollection(null, this);
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = Color.White;
        }

        public event EventHandler<DiagramSelectionChangedEventArgs> SelectionChanged;

        public DiagramItemCollection Items { get; }
        public List<DiagramItem> SelectedItems { get; } = new List<DiagramItem>();
        public DiagramItem PrimarySelection => SelectedItems.FirstOrDefault();

        public float ZoomFactor
        {
            get { return zoomFactor; }
            set { zoomFactor = Math.Max(0.01f, value); Invalidate(); }
        }

        internal void OnItemsChanged()
        {
            SelectedItems.RemoveAll(i => i.OwnerControl != this);
            Invalidate();
        }

        public void SelectItem(DiagramItem item)
        {
            // The event tells of a change only: selecting what is already the selection raises none.
            if (item == null || !item.CanSelect ? SelectedItems.Count == 0 : SelectedItems.Count == 1 && SelectedItems[0] == item) return;
            SelectedItems.Clear();
            if (item != null && item.CanSelect) SelectedItems.Add(item);
            Invalidate();
            SelectionChanged?.Invoke(this, new DiagramSelectionChangedEventArgs());
        }

        public void ClearSelection() => SelectItem(null);

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (updateCount > 0) return;
            e.Graphics.ScaleTransform(zoomFactor, zoomFactor);
            PaintBackground(e.Graphics);
            foreach (DiagramItem item in Items)
                if (item.Visible) PaintItem(e.Graphics, item);
            foreach (DiagramItem item in SelectedItems)
            {
                RectangleF r = item.Bounds;
                using (var pen = new Pen(SystemColors.Highlight, 2 / zoomFactor)) e.Graphics.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
            }
        }

        /// <summary>The top-most selectable item under a point of the control, searched inside containers too.</summary>
        DiagramItem FindItemAt(Point point)
        {
            var p = new PointF(point.X / zoomFactor, point.Y / zoomFactor);
            return Find(Items, p);
        }

        DiagramItem Find(IEnumerable<DiagramItem> items, PointF p)
        {
            foreach (DiagramItem item in items.Reverse())
            {
                if (!item.Visible) continue;
                var container = item as DiagramContainer;
                DiagramItem inner = container == null ? null : Find(container.Items, p);
                if (inner != null) return inner;
                if (item.CanSelect && item.Bounds.Contains(p) && AcceptsHit(item)) return item;
            }
            return null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            SelectItem(FindItemAt(e.Location));
        }
    }
}
