// Stand-in for DevExpress Xpf.Editors: an item of a ComboBoxEdit; a plain WPF combo box item.
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class ComboBoxEditItem : ComboBoxItem
    {
    }
}
