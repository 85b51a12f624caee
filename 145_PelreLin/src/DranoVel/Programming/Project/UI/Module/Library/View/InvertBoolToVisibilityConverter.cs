/*
 * Binding converter that shows an element when the bound value is false and collapses it when
 * true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Library.View
{
    using Type = System.Type;
    public class InvertBoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-bool values, null included, fall through to Binding.DoNothing, so the binding
            // target keeps its current value.
            bool? b = value as bool?;
            if (b is bool)
            {
                b = !b;
                return (bool)b ? Visibility.Visible : Visibility.Collapsed;
            }
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
