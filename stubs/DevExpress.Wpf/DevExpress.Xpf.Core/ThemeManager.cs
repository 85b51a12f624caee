// Stand-in for DevExpress Xpf.Core: the theme name of the application and of each element (an inherited attached property);
// setting one tells the ThemeChanged subscribers. The stand-in has no theme resources, so a theme changes no colours.
using System.Windows;

namespace DevExpress.Xpf.Core
{
    public delegate void ThemeChangedRoutedEventHandler(DependencyObject sender, ThemeChangedRoutedEventArgs e);

    public class ThemeChangedRoutedEventArgs : RoutedEventArgs
    {
        public ThemeChangedRoutedEventArgs(string themeName)
        {
            ThemeName = themeName;
        }

        public string ThemeName { get; }
    }

    public static class ThemeManager
    {
        public static readonly DependencyProperty ThemeNameProperty =
            DependencyProperty.RegisterAttached("ThemeName", typeof(string), typeof(ThemeManager),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, (d, e) => ThemeChanged?.Invoke(d, new ThemeChangedRoutedEventArgs((string)e.NewValue))));

        public static event ThemeChangedRoutedEventHandler ThemeChanged;

        public static string ActualApplicationThemeName { get; set; }

        public static void SetThemeName(DependencyObject element, string value) => element.SetValue(ThemeNameProperty, value);

        public static string GetThemeName(DependencyObject element) => (string)element.GetValue(ThemeNameProperty);
    }
}
