// Stand-in for DevExpress XtraLayout: a group of layout cells; the root group of a layout control is one too.
using System.Collections.ObjectModel;
using DevExpress.Utils;

namespace DevExpress.XtraLayout
{
    public class LayoutControlGroup : BaseLayoutItem
    {
        public DevExpress.Utils.GroupStyle GroupStyle { get; set; }
        public LayoutControlGroup()
        {
            Items = new LayoutGroupItems(this);
        }

        public LayoutGroupItems Items { get; }
        public bool GroupBordersVisible { get; set; } = true;
        public DefaultBoolean EnableIndentsWithoutBorders { get; set; } = DefaultBoolean.Default;
        public bool AllowCustomizeChildren { get; set; } = true;
        public OptionsItemText OptionsItemText { get; } = new OptionsItemText();
        internal LayoutControl OwnerControl { get; set; }

        public void Remove(BaseLayoutItem item)
        {
            Items.Remove(item);
        }
    }

    public class OptionsItemText
    {
        public int TextToControlDistance { get; set; } = 5;
    }

    public class LayoutGroupItems : Collection<BaseLayoutItem>
    {
        readonly LayoutControlGroup group;

        public LayoutGroupItems(LayoutControlGroup group)
        {
            this.group = group;
        }

        public void AddRange(BaseLayoutItem[] items)
        {
            foreach (BaseLayoutItem item in items) Add(item);
        }

        protected override void InsertItem(int index, BaseLayoutItem item)
        {
            base.InsertItem(index, item);
            item.Parent = group;
            item.OnParentChanged();
            group.Owner?.PerformLayout();
        }

        protected override void RemoveItem(int index)
        {
            BaseLayoutItem item = this[index];
            base.RemoveItem(index);
            item.Parent = null;
            item.OnParentChanged();
            group.Owner?.PerformLayout();
        }
    }
}
