// Stand-in for DevExpress Xpf.Editors: the data of a drop-down editor's PopupClosed event.
using System.Windows;

namespace DevExpress.Xpf.Editors
{
    public delegate void ClosePopupEventHandler(object sender, ClosePopupEventArgs e);

    /// <summary>Raised after the popup has closed.</summary>
    public class ClosePopupEventArgs : RoutedEventArgs
    {
        /// <summary>The editor's value as the popup closed.</summary>
        public object EditValue { get; set; }

        /// <summary>How the popup closed: Normal when a value was taken.</summary>
        public PopupCloseMode CloseMode { get; set; }
    }
}
