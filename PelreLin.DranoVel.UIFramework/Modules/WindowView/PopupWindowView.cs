using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.UIFramework.Modules.WindowView
{
    /// <summary>
    /// A pop-up window around a view (CustomContent). While IsLoadingDecoratorVisible is set the
    /// view is covered by the loading text and takes no input.
    /// </summary>
    public class PopupWindowView : DevExpress.Xpf.Core.DXWindow
    {
        private readonly ContentControl customHost = new ContentControl();
        private readonly TextBlock loadingText = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center, Visibility = Visibility.Collapsed };

        public PopupWindowView()
        {
            var grid = new Grid();
            grid.Children.Add(customHost);
            grid.Children.Add(loadingText);
            Content = grid;
        }

        public object CustomContent
        {
            get { return customHost.Content; }
            set { customHost.Content = value; }
        }

        /// <summary>Whether the title bar shows the window's icon.</summary>
        public bool ShowIcon { get; set; } = true;

        public string SplashScreenLoadingText
        {
            get { return loadingText.Text; }
            set { loadingText.Text = value; }
        }

        public bool IsLoadingDecoratorVisible
        {
            get { return loadingText.Visibility == Visibility.Visible; }
            set
            {
                loadingText.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                customHost.IsEnabled = !value;
            }
        }

        /// <summary>Makes the window usable again after its closing was cancelled.</summary>
        public void DXWindowsClosingResetEvent()
        {
            IsLoadingDecoratorVisible = false;
            Activate();
        }
    }
}
