using System.Windows;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    /// <summary>
    /// The borderless window that shows a function's parameter hint beside the caret. The text
    /// editor view models hold one (tipWindow) while a hint is open.
    /// </summary>
    public class FuntionTipWindow : Window
    {
        public FuntionTipWindow()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowActivated = false;
            ShowInTaskbar = false;
            SizeToContent = SizeToContent.WidthAndHeight;
        }
    }
}
