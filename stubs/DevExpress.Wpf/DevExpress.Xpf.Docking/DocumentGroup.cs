// Stand-in for DevExpress Xpf.Docking: the group of document tabs; one tab at a time is the selected item.
using System.Linq;
using DevExpress.Xpf.Core;

namespace DevExpress.Xpf.Docking
{
    public class DocumentGroup : LayoutGroup
    {
        public string BindableName { get; set; }

        public MDIStyle MDIStyle { get; set; }

        public ClosePageButtonShowMode ClosePageButtonShowMode { get; set; }

        public TabContentCacheMode TabContentCacheMode { get; set; }

        /// <summary>Makes the panel the selected tab, and no other.</summary>
        internal void SelectItem(LayoutPanel selected)
        {
            foreach (LayoutPanel panel in Items.OfType<LayoutPanel>())
            {
                panel.IsSelectedItem = ReferenceEquals(panel, selected);
            }
        }
    }

    public enum MDIStyle
    {
        Tabbed
    }

    public enum ClosePageButtonShowMode
    {
        InActiveTabPageHeaderAndMdiHeader,
        InAllTabPageHeaders
    }
}
