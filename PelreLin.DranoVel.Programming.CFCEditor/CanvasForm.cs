using System.Windows.Forms;

namespace PelreLin.DranoVel.Programming.CFCEditor.Views
{
    /// <summary>
    /// The scrolling WinForms surface the CFC view hosts; the kernel draws on it and handles its input.
    /// </summary>
    public class CanvasForm : UserControl
    {
        public CanvasForm()
        {
            AutoScroll = true;
            DoubleBuffered = true;
        }
    }
}
