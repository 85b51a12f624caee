// Stand-in for DevExpress Xpf.Editors: an editor with a drop-down popup, and the helper that finds the popup.
using System.Windows;
using System.Windows.Controls.Primitives;

namespace DevExpress.Xpf.Editors
{
    public class PopupBaseEdit : ButtonEdit
    {
        /// <summary>Whether the popup is open; raises PopupOpened or PopupClosed when it changes.</summary>
        public bool IsPopupOpen
        {
            get { return isPopupOpen; }
            set
            {
                if (isPopupOpen == value) return;
                isPopupOpen = value;
                if (value) PopupOpened?.Invoke(this, new RoutedEventArgs());
                else PopupClosed?.Invoke(this, new ClosePopupEventArgs());
            }
        }

        bool isPopupOpen;

        public event RoutedEventHandler PopupOpened;

        public event ClosePopupEventHandler PopupClosed;

        /// <summary>Closes the popup without taking its value.</summary>
        public void CancelPopup()
        {
            IsPopupOpen = false;
        }

        internal Popup Popup { get; } = new Popup();
    }
}

namespace DevExpress.Xpf.Editors.Helpers
{
    public static class PopupBaseEditHelper
    {
        public static System.Windows.Controls.Primitives.Popup GetPopup(PopupBaseEdit editor)
        {
            return editor?.Popup;
        }
    }
}
