/*
 * Turns a bool into the opposite visibility for one-way bindings: true collapses the element and
 * false shows it.
 */
using System;
using System.Windows;

using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Communication.UI.Setup
{
    public class InverseBooleanToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
            {
                return ((bool)value) ? Visibility.Collapsed : Visibility.Visible;
            }

            // Input that is not a bool returns Binding.DoNothing, which leaves the target value
            // unchanged.
            return System.Windows.Data.Binding.DoNothing;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // There is no reverse conversion, so a two-way binding through this converter throws.
            throw new NotSupportedException();
        }
    }
}
