// Stand-in for DevExpress Xpf.Bars: a context menu of bar items; BarManager.DXContextMenu attaches one to an element.
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace DevExpress.Xpf.Bars
{
    [ContentProperty("Items")]
    public class PopupMenu : Popup
    {
        public ObservableCollection<BarItem> Items { get; } = new ObservableCollection<BarItem>();
    }
}
