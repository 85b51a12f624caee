// Stand-in for DevExpress XtraDiagram: an item of a diagram, placed by its position and size in diagram
// units, painted by the diagram control; its flags say what the user may do with it.
using System;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraDiagram
{
    public partial class DiagramItem : Component
    {
        PointFloat position;
        float width = 100, height = 75;
        bool visible = true;

        public DiagramItem()
        {
            Appearance.Changed += (s, e) => Invalidate();
        }

        public DiagramAppearanceObject Appearance { get; } = new DiagramAppearanceObject();
        public object Tag { get; set; }
        public DiagramContainer ParentItem { get; internal set; }
        public SizeF MinSize { get; set; }
        public float MinWidth { get { return MinSize.Width; } set { MinSize = new SizeF(value, MinSize.Height); } }
        public float MinHeight { get { return MinSize.Height; } set { MinSize = new SizeF(MinSize.Width, value); } }
        public bool IsSelected => OwnerControl != null && OwnerControl.SelectedItems.Contains(this);
        public System.Windows.Forms.Padding Padding { get; set; }
        public bool CanCopy { get; set; } = true;
        public bool CanDelete { get; set; } = true;
        public bool CanEdit { get; set; } = true;
        public bool CanResize { get; set; } = true;
        public bool CanRotate { get; set; } = true;
        public bool CanMove { get; set; } = true;
        public bool CanSelect { get; set; } = true;
        public bool CanAttachConnectorBeginPoint { get; set; } = true;
        public bool CanAttachConnectorEndPoint { get; set; } = true;

        public PointFloat Position
        {
            get { return position; }
            set { position = value; Invalidate(); }
        }

        public float X { get { return position.X; } set { Position = new PointFloat(value, position.Y); } }
        public float Y { get { return position.Y; } set { Position = new PointFloat(position.X, value); } }

        public float Width
        {
            get { return width; }
            set { width = Math.Max(MinSize.Width, value); Invalidate(); }
        }

        public float Height
        {
            get { return height; }
            set { height = Math.Max(MinSize.Height, value); Invalidate(); }
        }

        public SizeF Size
        {
            get { return new SizeF(width, height); }
            set { Width = value.Width; Height = value.Height; }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; Invalidate(); }
        }

        /// <summary>The control that shows the item, through its parents.</summary>
        public DiagramControl Diagram { get; internal set; }

        internal DiagramControl OwnerControl => Diagram ?? ParentItem?.OwnerControl;

        /// <summary>The item's rectangle in diagram units, from the diagram's origin.</summary>
        internal RectangleF Bounds
        {
            get
            {
                PointF origin = ParentItem == null ? PointF.Empty : ParentItem.Bounds.Location;
                return new RectangleF(origin.X + position.X, origin.Y + position.Y, width, height);
            }
        }

        protected void Invalidate() => OwnerControl?.Invalidate();

        /// <summary>Draws the item in the given look: its own, or the copy that a custom drawing changed.</summary>
        internal virtual void Paint(Graphics g, RectangleF bounds, DiagramAppearanceObject appearance)
        {
            if (!appearance.BackColor.IsEmpty && appearance.BackColor.A > 0)
                using (var back = new SolidBrush(appearance.BackColor)) g.FillRectangle(back, bounds);
            if (appearance.BorderSize > 0 && !appearance.BorderColor.IsEmpty && appearance.BorderColor.A > 0)
                using (var pen = new Pen(appearance.BorderColor, appearance.BorderSize)) g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
        }

        /// <summary>The item's rotation in degrees (kept; the stand-in draws items unrotated).</summary>
        public float Angle { get; set; }

        /// <summary>The layer that handles the item's selection; null for the diagram's default.</summary>
        public DevExpress.Diagram.Core.ISelectionLayer SelectionLayer { get; set; }
    }
}
