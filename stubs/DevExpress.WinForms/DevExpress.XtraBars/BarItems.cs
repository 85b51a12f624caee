// Stand-in for DevExpress XtraBars: the kinds of bar items: check item, sub-menu, static text.

namespace DevExpress.XtraBars
{
    public partial class BarCheckItem : BarItem
    {
        bool isChecked;

        public event ItemClickEventHandler CheckedChanged;

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                OnChanged();
                CheckedChanged?.Invoke(this, new ItemClickEventArgs(this, null));
            }
        }

        /// <summary>The pressed state, the same as Checked.</summary>
        public bool Down
        {
            get { return Checked; }
            set { Checked = value; }
        }

        /// <summary>A click toggles the check, then raises ItemClick.</summary>
        protected override void OnClick(BarItemLink link)
        {
            Checked = !Checked;
            base.OnClick(link);
        }

        public BarItemContentAlignment ContentHorizontalAlignment { get; set; }
        public BarItemPaintStyle PaintStyle { get; set; }
        /// <summary>Check items of one group index exclude each other.</summary>
        public int GroupIndex { get; set; }
        public bool BindableChecked { get { return Checked; } set { Checked = value; } }
    }

    public class BarSubItem : BarItem
    {
        public BarSubItem() { }

        public BarSubItem(BarManager manager, string caption)
        {
            Manager = manager;
            Caption = caption;
            manager?.Items.Add(this);
        }

        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public LinksInfo LinksPersistInfo { get; } = new LinksInfo();

        public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);
    }

    public partial class BarStaticItem : BarItem
    {
        public BarItemPaintStyle PaintStyle { get; set; }
    }
}
