// Stand-in for DevExpress XtraDiagram: the diagram control's events: a changed selection, the custom
// drawing of the background and of an item, and the question whether a drag of items goes on.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraDiagram
{
    public class DiagramSelectionChangedEventArgs : EventArgs
    {
    }

    public enum CustomDrawItemMode { All, Background, Content, Selection }

    /// <summary>
    /// The drawing of one item: the graphics are moved to the item's corner, so (0, 0)..Size is the
    /// item; Handled keeps the control from drawing it as it would. Appearance is a copy of the item's
    /// own for this drawing only: what the handler changes in it leaves the item as it is.
    /// </summary>
    public class CustomDrawItemEventArgs : EventArgs
    {
        readonly Graphics graphics;

        internal CustomDrawItemEventArgs(Graphics graphics, DiagramItem item)
        {
            this.graphics = graphics;
            Item = item;
            Appearance.Assign(item.Appearance);
            GraphicsCache = new GraphicsCache(graphics);
        }

        public DiagramItem Item { get; }
        public GraphicsCache GraphicsCache { get; }
        public DiagramAppearanceObject Appearance { get; } = new DiagramAppearanceObject();
        public SizeF Size => Item.Size;
        public bool Handled { get; set; }

        /// <summary>Draws the item as the control draws it, in this drawing's appearance.</summary>
        public void DefaultDraw(CustomDrawItemMode mode = CustomDrawItemMode.All)
        {
            RectangleF bounds = Item.Bounds;
            var state = graphics.Save();
            graphics.TranslateTransform(-bounds.X, -bounds.Y);
            Item.Paint(graphics, bounds, Appearance);
            graphics.Restore(state);
        }
    }

    public class CustomDrawBackgroundEventArgs : EventArgs
    {
        internal CustomDrawBackgroundEventArgs(Graphics graphics, Rectangle totalBounds)
        {
            GraphicsCache = new GraphicsCache(graphics);
            TotalBounds = totalBounds;
        }

        public GraphicsCache GraphicsCache { get; }
        public Rectangle TotalBounds { get; }
        public bool Handled { get; set; }
    }

    /// <summary>Asked while items are dragged; Action tells whether the drag goes on.</summary>
    public class DiagramCustomItemQueryContinueDragEventArgs : EventArgs
    {
        public DiagramCustomItemQueryContinueDragEventArgs(IList<DiagramItem> items) { Items = items; }

        public IList<DiagramItem> Items { get; }
        public DragAction Action { get; set; } = DragAction.Continue;
    }

    public partial class DiagramControl
    {
        public event EventHandler<CustomDrawItemEventArgs> CustomDrawItem;
        public event EventHandler<CustomDrawBackgroundEventArgs> CustomDrawBackground;

        /// <summary>The stand-in does not drag items, so it never asks.</summary>
        public event EventHandler<DiagramCustomItemQueryContinueDragEventArgs> CustomItemQueryContinueDrag { add { } remove { } }

        void PaintBackground(Graphics g)
        {
            if (CustomDrawBackground == null) return;
            var scale = ZoomFactor <= 0 ? 1 : ZoomFactor;
            CustomDrawBackground(this, new CustomDrawBackgroundEventArgs(g, new Rectangle(0, 0, (int)(Width / scale) + 1, (int)(Height / scale) + 1)));
        }

        internal void PaintItem(Graphics g, DiagramItem item)
        {
            if (CustomDrawItem != null)
            {
                RectangleF bounds = item.Bounds;
                var state = g.Save();
                g.TranslateTransform(bounds.X, bounds.Y);
                var e = new CustomDrawItemEventArgs(g, item);
                CustomDrawItem(this, e);
                g.Restore(state);
                if (e.Handled) return;
            }
            item.Paint(g, item.Bounds, item.Appearance);
        }
    }
}
