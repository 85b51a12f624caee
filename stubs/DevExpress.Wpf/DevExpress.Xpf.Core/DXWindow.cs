// Stand-in for DevExpress Xpf.Core: the themed window, a plain WPF window here.
using System.Windows;

namespace DevExpress.Xpf.Core
{
    public class DXWindow : Window
    {
        /// <summary>Whether the title bar shows the window's icon.</summary>
        public bool ShowIcon { get; set; } = true;

        /// <summary>Set while the window is closing; a handler that cancels the close resets it.</summary>
        public bool IsClosing { get; set; }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            IsClosing = true;
            base.OnClosing(e);
        }
    }
}
