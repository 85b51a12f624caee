// Stand-in for DevExpress XtraBars Ribbon: the status bar under a ribbon form, a tool strip of its item links.
using System.Windows.Forms;

namespace DevExpress.XtraBars.Ribbon
{
    public class RibbonStatusBar : Control
    {
        readonly ToolStrip strip = new ToolStrip { Dock = DockStyle.Fill, GripStyle = ToolStripGripStyle.Hidden };

        public RibbonStatusBar()
        {
            Dock = DockStyle.Bottom;
            Height = 26;
            Controls.Add(strip);
            ItemLinks = new RibbonStatusBarItemLinks(this);
        }

        public RibbonControl Ribbon { get; set; }
        public RibbonStatusBarItemLinks ItemLinks { get; }

        internal void BuildLinks()
        {
            strip.Items.Clear();
            BarStripBuilder.AddLinks(strip.Items, ItemLinks);
        }
    }

    public class RibbonStatusBarItemLinks : BarItemLinkCollection
    {
        readonly RibbonStatusBar bar;

        public RibbonStatusBarItemLinks(RibbonStatusBar bar)
        {
            this.bar = bar;
        }

        protected override void InsertItem(int index, BarItemLink link)
        {
            base.InsertItem(index, link);
            bar.BuildLinks();
        }
    }
}
