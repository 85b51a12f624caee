// Stand-in for DevExpress Xpf.Core: the decorator that covers its content with a loading indicator;
// here a plain WPF Decorator whose content takes no input while the indicator would show.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Core
{
    public class LoadingDecorator : Decorator
    {
        public static readonly DependencyProperty IsSplashScreenShownProperty =
            DependencyProperty.Register("IsSplashScreenShown", typeof(bool?), typeof(LoadingDecorator),
                new PropertyMetadata(null, (d, e) => ((LoadingDecorator)d).IsEnabled = ((bool?)e.NewValue) != true));

        public bool? IsSplashScreenShown
        {
            get { return (bool?)GetValue(IsSplashScreenShownProperty); }
            set { SetValue(IsSplashScreenShownProperty, value); }
        }
    }
}
