/*
 * A single shared object that exposes the current DevExpress theme's background and foreground
 * brushes as change-notifying properties, so bindings and the brush converter follow theme
 * switches. On creation it subscribes to ThemeManager.ThemeChanged and reads the brushes for the
 * active application theme. Each later theme change reads them again through Instance. "DeepBlue"
 * uses fixed brushes. For any other theme, a throwaway BackgroundPanel is given that theme and its
 * brushes are copied.
 */
using Caliburn.Micro;
using DevExpress.Xpf.Core;
using System;
using System.Windows;
using System.Windows.Media;

namespace PelreLin.DranoVel.Security.UI.Utility
{
    public class ThemeHelper : PropertyChangedBase
    {
        private static SolidColorBrush DefaultThemeBackgroundColor = new SolidColorBrush(Color.FromRgb(163, 195, 236));
        private static SolidColorBrush DefaultThemeForegroundColor = new SolidColorBrush(Color.FromRgb(0, 0, 0));

        private Brush foreground;
        private Brush background;

        /// <summary>
        /// Lazy creates the single instance on first access to Instance. With the default mode,
        /// concurrent first reads still build only one.
        /// </summary>
        private static readonly Lazy<ThemeHelper> instance = new Lazy<ThemeHelper>(() => new ThemeHelper());

        public static ThemeHelper Instance
        {
            get { return instance.Value; }
        }

        public Brush Background
        {
            get
            {
                return this.background;
            }

            set
            {
                // The comparison is by reference, so assigning the same brush again raises no
                // PropertyChanged notification.
                if (background == value)
                {
                    return;
                }

                this.background = value;
                NotifyOfPropertyChange(() => Background);
            }
        }

        public Brush Foreground
        {
            get
            {
                return this.foreground;
            }

            set
            {
                if (foreground == value)
                {
                    return;
                }

                this.foreground = value;
                NotifyOfPropertyChange(() => Foreground);
            }
        }

        public ThemeHelper()
        {
            ThemeManager.ThemeChanged += ThemeChanged;
            GetColors(ThemeManager.ActualApplicationThemeName);
        }

        /// <summary>
        /// The handler is static, so the += and -= calls in the constructor and in GetColors add
        /// and remove the same delegate.
        /// </summary>
        private static void ThemeChanged(DependencyObject sender, ThemeChangedRoutedEventArgs e)
        {
            Instance.GetColors(e.ThemeName);
        }

        private void GetColors(string name)
        {
            if (name == "DeepBlue")
            {
                Background = DefaultThemeBackgroundColor;
                Foreground = DefaultThemeForegroundColor;
                return;
            }

            // The handler is detached while the panel's theme is set, so any ThemeChanged raised
            // by that call cannot re-enter GetColors. It is attached again once the brushes are
            // copied.
            ThemeManager.ThemeChanged -= ThemeChanged;
            var panel = new BackgroundPanel();
            ThemeManager.SetThemeName(panel, name);
            Background = panel.Background;
            Foreground = panel.Foreground;
            ThemeManager.ThemeChanged += ThemeChanged;
        }
    }
}
