// Stand-in for DevExpress Xpf.Editors: a drop-down editor; a plain WPF combo box.
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class ComboBoxEdit : ComboBox
    {
    }
}
