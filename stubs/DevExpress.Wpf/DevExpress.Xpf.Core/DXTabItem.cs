// Stand-in for DevExpress Xpf.Core: a tab of a DXTabControl; a plain WPF tab item.
using System.Windows.Controls;

namespace DevExpress.Xpf.Core
{
    public class DXTabItem : TabItem
    {
    }
}
