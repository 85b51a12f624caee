/*
 * Turns a bool binding value into a brush. In normal mode, false gives the theme's current
 * foreground brush and true gives a red brush. The "Inverted" parameter swaps the two. Any value
 * that is not a bool returns Binding.DoNothing, so the target keeps its value, and converting back
 * is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace PelreLin.DranoVel.Security.UI.Utility
{
    public class BoolToBrushConverter : IValueConverter
    {
        private enum Parameters
        {
            Normal = 0,
            Inverted,
        }

        private Brush redBrush = new SolidColorBrush(Colors.Red);
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var config = Parameters.Normal;
            if (parameter != null)
            {
                // The parameter must be a string that Enum.Parse accepts, such as "Normal" or
                // "Inverted". Any other text throws, and so does a parameter that is not a string.
                config = (Parameters)Enum.Parse(typeof(Parameters), (string)parameter);
            }

            if (value is bool)
            {
                if (config == Parameters.Normal)
                {
                    return !(bool)value ? ThemeHelper.Instance.Foreground : redBrush;
                }
                else
                {
                    return !(bool)value ? redBrush : ThemeHelper.Instance.Foreground;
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
