// Stand-in for DevExpress XtraBars Ribbon: a page of a ribbon and its groups of item links.
using System.Collections.ObjectModel;
using System.ComponentModel;
using DevExpress.Utils;

namespace DevExpress.XtraBars.Ribbon
{
    public class RibbonPage : Component
    {
        string text = string.Empty;
        bool visible = true;

        public RibbonPage()
        {
            Groups = new RibbonPageGroupCollection(this);
        }

        internal RibbonControl Ribbon { get; set; }
        public string Name { get; set; } = string.Empty;
        public RibbonPageGroupCollection Groups { get; }
        public string Text { get { return text; } set { text = value ?? string.Empty; Ribbon?.BuildPages(); } }
        public bool Visible { get { return visible; } set { if (visible == value) return; visible = value; Ribbon?.BuildPages(); } }
    }

    public class RibbonPageGroupCollection : Collection<RibbonPageGroup>
    {
        readonly RibbonPage page;

        public RibbonPageGroupCollection(RibbonPage page)
        {
            this.page = page;
        }

        public void AddRange(RibbonPageGroup[] groups)
        {
            foreach (RibbonPageGroup group in groups) Add(group);
        }

        protected override void InsertItem(int index, RibbonPageGroup group)
        {
            base.InsertItem(index, group);
            group.Page = page;
        }
    }

    public class RibbonPageGroup : Component
    {
        bool visible = true;

        internal RibbonPage Page { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Text { get; set; } = string.Empty;
        public DefaultBoolean CaptionButtonVisible { get; set; }
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public bool Visible { get { return visible; } set { if (visible == value) return; visible = value; Page?.Ribbon?.BuildPages(); } }
    }
}
