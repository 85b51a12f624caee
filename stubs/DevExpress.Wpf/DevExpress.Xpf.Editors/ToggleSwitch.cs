// Stand-in for DevExpress Xpf.Editors: the on/off switch editor, on a WPF toggle button.
using System.Windows.Controls.Primitives;

namespace DevExpress.Xpf.Editors
{
    public class ToggleSwitch : ToggleButton
    {
    }
}
