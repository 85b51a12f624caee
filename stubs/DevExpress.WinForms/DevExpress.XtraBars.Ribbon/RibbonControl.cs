// Stand-in for DevExpress XtraBars Ribbon: the ribbon of a form, shown as one tab per visible page whose
// tool strip holds the item links of the page's visible groups; its bar items belong to its own manager.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars.Ribbon
{
    public class RibbonControl : Control, ISupportInitialize
    {
        readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
        int initCount;

        public RibbonControl()
        {
            Dock = DockStyle.Top;
            Height = 90;
            Manager = new RibbonBarManager(this);
            Pages = new RibbonPageCollection(this);
            ExpandCollapseItem = new BarButtonItem();
            SearchEditItem = new BarButtonItem();
            Controls.Add(tabs);
        }

        public event RibbonCustomizationMenuEventHandler ShowCustomizationMenu;

        public RibbonBarManager Manager { get; }
        public BarManagerItems Items => Manager.Items;
        public RibbonPageCollection Pages { get; }
        public BarItem ExpandCollapseItem { get; }
        public BarItem SearchEditItem { get; }
        public int MaxItemId { get; set; }
        public object ApplicationButtonDropDownControl { get; set; }
        public DefaultBoolean DrawGroupCaptions { get; set; }
        public DefaultBoolean ShowApplicationButton { get; set; }
        public DefaultBoolean ShowDisplayOptionsMenuButton { get; set; }
        public bool ShowQatLocationSelector { get; set; } = true;
        public bool ShowToolbarCustomizeItem { get; set; } = true;
        public RibbonControlStyle RibbonStyle { get; set; }
        public CommandLayout CommandLayout { get; set; }
        public RibbonQuickAccessToolbarLocation ToolbarLocation { get; set; }
        public RibbonQuickAccessToolbar Toolbar { get; } = new RibbonQuickAccessToolbar();
        public RibbonOptionsPageCategories OptionsPageCategories { get; } = new RibbonOptionsPageCategories();
        public RibbonStatusBar StatusBar { get; set; }

        public void BeginInit() => initCount++;

        public void EndInit()
        {
            if (--initCount == 0) BuildPages();
        }

        /// <summary>The item link under a point of the ribbon, if any.</summary>
        public RibbonHitInfo CalcHitInfo(Point point)
        {
            var strip = tabs.SelectedTab?.Controls.OfType<ToolStrip>().FirstOrDefault();
            if (strip == null) return new RibbonHitInfo(null);
            var stripPoint = strip.PointToClient(PointToScreen(point));
            return new RibbonHitInfo(strip.GetItemAt(stripPoint)?.Tag as BarItemLink);
        }

        /// <summary>Rebuilds the tabs from the visible pages and groups.</summary>
        internal void BuildPages()
        {
            if (initCount > 0) return;
            int selected = tabs.SelectedIndex;
            tabs.TabPages.Clear();
            foreach (RibbonPage page in Pages.Where(p => p.Visible))
            {
                var strip = new ToolStrip { Dock = DockStyle.Fill, GripStyle = ToolStripGripStyle.Hidden };
                foreach (RibbonPageGroup group in page.Groups.Where(g => g.Visible))
                {
                    if (strip.Items.Count > 0) strip.Items.Add(new ToolStripSeparator());
                    BarStripBuilder.AddLinks(strip.Items, group.ItemLinks);
                }
                strip.MouseMove += (s, e) => OnMouseMove(new MouseEventArgs(e.Button, e.Clicks, PointToClient(strip.PointToScreen(e.Location)).X, PointToClient(strip.PointToScreen(e.Location)).Y, e.Delta));
                strip.MouseUp += (s, e) => { if (e.Button == MouseButtons.Right) ShowCustomizationMenu?.Invoke(this, new RibbonCustomizationMenuEventArgs()); };
                var tab = new TabPage(page.Text);
                tab.Controls.Add(strip);
                tabs.TabPages.Add(tab);
            }
            if (selected >= 0 && selected < tabs.TabPages.Count) tabs.SelectedIndex = selected;
        }
    }

    /// <summary>The bar manager of a ribbon: its items, and the menus its links opened.</summary>
    public class RibbonBarManager : BarManager
    {
        internal readonly Collection<ToolStripDropDown> OpenMenus = new Collection<ToolStripDropDown>();

        public RibbonBarManager(RibbonControl ribbon)
        {
            Ribbon = ribbon;
        }

        public RibbonControl Ribbon { get; }

        public void CloseMenus()
        {
            foreach (ToolStripDropDown menu in OpenMenus.ToList()) menu.Close();
            OpenMenus.Clear();
        }
    }

    public class RibbonHitInfo
    {
        public RibbonHitInfo(BarItemLink item)
        {
            Item = item;
        }

        public BarItemLink Item { get; }
        public bool InItem => Item != null;
    }

    public class RibbonPageCollection : Collection<RibbonPage>
    {
        readonly RibbonControl ribbon;

        public RibbonPageCollection(RibbonControl ribbon)
        {
            this.ribbon = ribbon;
        }

        public void AddRange(RibbonPage[] pages)
        {
            foreach (RibbonPage page in pages) Add(page);
        }

        protected override void InsertItem(int index, RibbonPage page)
        {
            base.InsertItem(index, page);
            page.Ribbon = ribbon;
            ribbon.BuildPages();
        }
    }

    public class RibbonQuickAccessToolbar
    {
        public bool ShowCustomizeItem { get; set; } = true;
    }

    public class RibbonOptionsPageCategories
    {
        public bool ShowCaptions { get; set; } = true;
    }

    public enum RibbonControlStyle { Default, Microsoft365 }

    public enum CommandLayout { Classic, Simplified }

    public enum RibbonQuickAccessToolbarLocation { Default, Above, Below, Hidden }

    [Flags]
    public enum RibbonItemStyles { Default = 0, Large = 1, SmallWithText = 2, SmallWithoutText = 4, All = Large | SmallWithText | SmallWithoutText }

    public class RibbonCustomizationMenuEventArgs : EventArgs
    {
        public bool ShowCustomizationMenu { get; set; } = true;
    }

    public delegate void RibbonCustomizationMenuEventHandler(object sender, RibbonCustomizationMenuEventArgs e);
}
