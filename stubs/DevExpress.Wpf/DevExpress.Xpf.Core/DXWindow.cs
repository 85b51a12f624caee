// Stand-in for DevExpress Xpf.Core: the themed window, a plain WPF window here.
using System.Windows;

namespace DevExpress.Xpf.Core
{
    public class DXWindow : Window
    {
        /// <summary>Whether the title bar shows the window's icon.</summary>
        public bool ShowIcon { get; set; } = true;
    }
}
