// Stand-in for DevExpress Xpf.Core: a panel that takes the background and foreground of the theme.
using System.Windows.Controls;

namespace DevExpress.Xpf.Core
{
    public class BackgroundPanel : ContentControl
    {
    }
}
