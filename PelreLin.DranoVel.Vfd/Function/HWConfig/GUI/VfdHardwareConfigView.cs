using System;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Vfd.Function.HWConfig.GUI
{
    /// <summary>
    /// The hardware configuration tab: it shows the card setting or the module setting page it is
    /// given, with a VfdHardwareConfigViewModel over it.
    /// </summary>
    public class VfdHardwareConfigView : UserControl, IDisposable
    {
        public VfdHardwareConfigView(FrameworkElement view)
        {
            Content = view;
            DataContext = new VfdHardwareConfigViewModel(view);
        }

        public void Dispose()
        {
            (Content as IDisposable)?.Dispose();
            Content = null;
            (DataContext as IDisposable)?.Dispose();
            DataContext = null;
        }
    }
}
