// Stand-in for DevExpress Xpf.Bars: an item that bars show through item links.
using System.Windows;

namespace DevExpress.Xpf.Bars
{
    public class BarItem : FrameworkContentElement
    {
    }

    public class BarButtonItem : BarItem
    {
    }
}
