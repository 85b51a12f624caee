// Stand-in for DevExpress Utils.Menu: a context menu of commands, shown as a WinForms context menu strip.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils.Menu
{
    public class DXMenuItem
    {
        public DXMenuItem() { }

        public DXMenuItem(string caption) : this(caption, null) { }

        public DXMenuItem(string caption, EventHandler click)
        {
            Caption = caption;
            if (click != null) Click += click;
        }

        public event EventHandler Click;

        public string Caption { get; set; } = string.Empty;
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public bool BeginGroup { get; set; }
        public object Tag { get; set; }
        public Image Image { get; set; }

        DXMenuItemImageOptions imageOptions;

        public DXMenuItemImageOptions ImageOptions => imageOptions ?? (imageOptions = new DXMenuItemImageOptions(this));

        internal void OnClick() => Click?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>The images of a menu item: Image is the item's Image; a vector image is kept but not drawn.</summary>
    public class DXMenuItemImageOptions
    {
        readonly DXMenuItem owner;

        internal DXMenuItemImageOptions(DXMenuItem owner)
        {
            this.owner = owner;
        }

        public Image Image
        {
            get { return owner.Image; }
            set { owner.Image = value; }
        }

        public DevExpress.Utils.Svg.SvgImage SvgImage { get; set; }
    }

    public enum DXMenuItemPriority { Low, Normal, High }

    public class DXMenuItemCollection : Collection<DXMenuItem>
    {
    }

    public class DXSubMenuItem : DXMenuItem
    {
        public DXSubMenuItem() { }

        public DXSubMenuItem(string caption) : base(caption) { }

        public DXMenuItemCollection Items { get; } = new DXMenuItemCollection();
    }

    public class DXPopupMenu : DXSubMenuItem
    {
        /// <summary>Opens the menu over a control at a point of that control.</summary>
        public void Show(Control control, Point point)
        {
            var strip = new ContextMenuStrip();
            AddItems(strip.Items, Items);
            strip.Closed += (s, e) => control.BeginInvoke((Action)strip.Dispose);
            strip.Show(control, point);
        }

        static void AddItems(ToolStripItemCollection target, DXMenuItemCollection items)
        {
            foreach (DXMenuItem item in items)
            {
                if (!item.Visible) continue;
                if (item.BeginGroup && target.Count > 0) target.Add(new ToolStripSeparator());
                var menuItem = new ToolStripMenuItem(item.Caption, item.Image) { Enabled = item.Enabled };
                var sub = item as DXSubMenuItem;
                if (sub != null) AddItems(menuItem.DropDownItems, sub.Items);
                else menuItem.Click += (s, e) => item.OnClick();
                target.Add(menuItem);
            }
        }
    }
}
