// Stand-in for DevExpress Xpf.Docking: the docking host; its layout groups are found by name.
using System.Windows.Controls;

namespace DevExpress.Xpf.Docking
{
    public class DockLayoutManager : ContentControl
    {
    }
}
