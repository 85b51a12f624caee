// Stand-in for DevExpress XtraLayout: a panel that places its controls in the cells of its layout groups, widths
// stretched with the panel, each caption drawn left of its control.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraLayout.Utils;

namespace DevExpress.XtraLayout
{
    public class LayoutControl : Panel, System.ComponentModel.ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
        LayoutControlGroup root;

        public LayoutControl()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public bool AllowCustomization { get; set; } = true;
        public OptionsCustomizationForm OptionsCustomizationForm { get; } = new OptionsCustomizationForm();
        public LayoutControlOptionsView OptionsView { get; } = new LayoutControlOptionsView();

        public LayoutControlGroup Root
        {
            get { return root; }
            set
            {
                if (root != null) root.OwnerControl = null;
                root = value;
                if (root != null) root.OwnerControl = this;
                PerformLayout();
            }
        }

        float ScaleX => root == null || root.Size.Width <= 0 ? 1f : (float)ClientSize.Width / root.Size.Width;

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (root != null) Place(root, Point.Empty);
            Invalidate();
        }

        void Place(LayoutControlGroup group, Point origin)
        {
            foreach (BaseLayoutItem item in group.Items)
            {
                var location = new Point(origin.X + item.Location.X, origin.Y + item.Location.Y);
                var sub = item as LayoutControlGroup;
                if (sub != null) { Place(sub, location); continue; }
                var controlItem = item as LayoutControlItem;
                if (controlItem?.Control == null || controlItem.Visibility == LayoutVisibility.Never) continue;
                Rectangle cell = CellBounds(controlItem, location);
                int text = controlItem.TextVisible ? controlItem.TextSize.Width + group.OptionsItemText.TextToControlDistance : 0;
                var bounds = new Rectangle(cell.X + text, cell.Y, cell.Width - text, cell.Height);
                Control control = controlItem.Control;
                int height = control is TextBoxBase && !((TextBoxBase)control).Multiline || control is ComboBox ? control.Height : bounds.Height;
                control.Bounds = new Rectangle(bounds.X, bounds.Y + (bounds.Height - height) / 2, System.Math.Max(0, bounds.Width), height);
            }
        }

        Rectangle CellBounds(BaseLayoutItem item, Point location)
        {
            float scale = ScaleX;
            int x = (int)(location.X * scale) + item.Spacing.Left;
            int width = (int)(item.Size.Width * scale) - item.Spacing.Left - item.Spacing.Right;
            return new Rectangle(x, location.Y + item.Spacing.Top, width, item.Size.Height - item.Spacing.Top - item.Spacing.Bottom);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (root != null) PaintCaptions(e.Graphics, root, Point.Empty);
        }

        void PaintCaptions(Graphics g, LayoutControlGroup group, Point origin)
        {
            foreach (BaseLayoutItem item in group.Items)
            {
                var location = new Point(origin.X + item.Location.X, origin.Y + item.Location.Y);
                var sub = item as LayoutControlGroup;
                if (sub != null) { PaintCaptions(g, sub, location); continue; }
                if (!(item is LayoutControlItem) || !item.TextVisible || item.Visibility == LayoutVisibility.Never) continue;
                Rectangle cell = CellBounds(item, location);
                var textBounds = new Rectangle(cell.X, cell.Y, item.TextSize.Width, cell.Height);
                TextRenderer.DrawText(g, item.Text, Font, textBounds, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
        }
    }

    public class LayoutControlOptionsView
    {
        public bool FitControlsToDisplayAreaHeight { get; set; } = true;
    }

    public class OptionsCustomizationForm
    {
        public Rectangle DesignTimeCustomizationFormPositionAndSize { get; set; }
    }
}
