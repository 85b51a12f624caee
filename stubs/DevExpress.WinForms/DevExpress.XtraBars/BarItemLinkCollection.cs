// Stand-in for DevExpress XtraBars: the item links of a bar or menu, in order.
using System.Collections.ObjectModel;

namespace DevExpress.XtraBars
{
    public class BarItemLinkCollection : Collection<BarItemLink>
    {
        public BarItemLink Add(BarItem item)
        {
            return Add(item, false);
        }

        public BarItemLink Add(BarItem item, bool beginGroup)
        {
            var link = item is BarSubItem ? new BarSubItemLink(item, beginGroup) : item is BarButtonItem ? new BarButtonItemLink(item, beginGroup) : new BarItemLink(item, beginGroup);
            Add(link);
            return link;
        }

        /// <summary>Takes over the other collection's links, in their order.</summary>
        public void Assign(BarItemLinkCollection source)
        {
            Clear();
            foreach (BarItemLink link in source) Add(link.Item, link.BeginGroup);
        }
    }
}
