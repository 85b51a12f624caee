// Stand-in for DevExpress Xpf.Bars: a bar item that opens a submenu of items, and a collection of bar items.
using System.Collections.ObjectModel;

namespace DevExpress.Xpf.Bars
{
    public class BarSubItem : BarItem
    {
        /// <summary>The items of the submenu, in order.</summary>
        public ObservableCollection<BarItem> ItemLinks { get; } = new ObservableCollection<BarItem>();
    }

    public class BarItemCollection : ObservableCollection<BarItem>
    {
    }
}
