// Stand-in for DevExpress Xpf.Editors: a check box editor.
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class CheckEdit : CheckBox
    {
    }
}
