/*
 * Maps a bool binding value to Visibility. In normal mode true shows the element and false
 * collapses it, so it takes no layout space. The "Inverted" parameter reverses this. A value that
 * is not a bool returns Binding.DoNothing, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PelreLin.DranoVel.Security.UI.Utility
{
    public class BoolToVisibilityConverter : IValueConverter
    {
        private enum Parameters
        {
            Normal = 0,
            Inverted,
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var config = Parameters.Normal;
            if (parameter != null)
            {
                // Accepts the same parameter strings as the brush converter, and Enum.Parse throws
                // on any other text.
                config = (Parameters)Enum.Parse(typeof(Parameters), (string)parameter);
            }

            if (value is bool)
            {
                if ((bool)value)
                {
                    return (config == Parameters.Normal) ? Visibility.Visible : Visibility.Collapsed;
                }
                else
                {
                    return (config == Parameters.Normal) ? Visibility.Collapsed : Visibility.Visible;
                }
            }

            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
