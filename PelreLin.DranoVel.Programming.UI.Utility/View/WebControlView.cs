using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    /// <summary>
    /// The help page pane: a web browser that shows the page its <see cref="WebControlViewModel"/>
    /// (the data context) names.
    /// </summary>
    public class WebControlView : UserControl, IDisposable
    {
        private WebBrowser browser = new WebBrowser();

        private WebControlViewModel viewModel;

        public WebControlView()
        {
            Content = browser;
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (viewModel != null)
            {
                viewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }
            viewModel = DataContext as WebControlViewModel;
            if (viewModel != null)
            {
                viewModel.PropertyChanged += ViewModel_PropertyChanged;
                Navigate(viewModel.TheURL);
            }
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TheURL")
            {
                Navigate(viewModel.TheURL);
            }
        }

        private void Navigate(string url)
        {
            if (browser != null && !string.IsNullOrEmpty(url))
            {
                browser.Navigate(new Uri(url, UriKind.RelativeOrAbsolute));
            }
        }

        public void Dispose()
        {
            if (viewModel != null)
            {
                viewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }
            browser?.Dispose();
            browser = null;
        }
    }
}
