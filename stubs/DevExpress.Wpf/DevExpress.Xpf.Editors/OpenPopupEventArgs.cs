// Stand-in for DevExpress Xpf.Editors: the data of a drop-down editor's PopupOpening event.
using System.Windows;

namespace DevExpress.Xpf.Editors
{
    public delegate void OpenPopupEventHandler(object sender, OpenPopupEventArgs e);

    /// <summary>Raised before the popup opens; Cancel keeps it closed.</summary>
    public class OpenPopupEventArgs : RoutedEventArgs
    {
        public bool Cancel { get; set; }
    }
}
