using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace PelreLin.DranoVel.UIFramework.Modules.Wizard
{
    /// <summary>
    /// A wizard in a window of its own: the pages of a WizardUserControlView, whose view model is
    /// also the window's DataContext. A close that the owner cancels leaves the window open.
    /// </summary>
    public class WizardControlView : Window
    {
        public WizardControlView(IEnumerable<FrameworkElement> pages)
        {
            var wizard = new WizardUserControlView(pages);
            Content = wizard;
            DataContext = wizard.DataContext;
            Width = 800;
            Height = 600;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        /// <summary>True from a close request until the window closes or the close is cancelled.</summary>
        public bool IsClosing { get; private set; }

        protected override void OnClosing(CancelEventArgs e)
        {
            IsClosing = true;
            base.OnClosing(e);
        }

        /// <summary>Called by the owner after it has cancelled a close: the window is open again.</summary>
        public void DXWindowsClosingResetEvent()
        {
            IsClosing = false;
        }
    }
}
