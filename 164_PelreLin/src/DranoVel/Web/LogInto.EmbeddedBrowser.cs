using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Web
{
    public partial class LogInto
    {
        /// <summary>
        /// Opens the sign-in page in the given in-app window instead of the system browser.
        /// </summary>
        private static Func<Uri, Task> OpenWithEmbeddedViewAsync(EmbeddedBrowserWindow embeddedView)
        {
            return uri =>
            {
                embeddedView.Dispatcher.Invoke(() => embeddedView.Navigate(uri));
                return Task.CompletedTask;
            };
        }
    }

    /// <summary>
    /// A window with a browser control that shows the sign-in page.
    /// </summary>
    public class EmbeddedBrowserWindow : Window
    {
        private readonly WebBrowser _browser = new WebBrowser();

        public EmbeddedBrowserWindow()
        {
            Width = 600;
            Height = 700;
            Content = _browser;
        }

        public void Navigate(Uri uri)
        {
            Show();
            _browser.Navigate(uri);
        }
    }
}
