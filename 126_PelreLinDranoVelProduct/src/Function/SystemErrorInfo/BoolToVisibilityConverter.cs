/*
 * Maps a boolean binding value to Visible when true and Collapsed when false, so a hidden element
 * also gives up its layout space.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                if ((bool)value)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
            // Binding.DoNothing leaves the target property as it was, so a null or non-boolean
            // source keeps the element's previous visibility.
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType,object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
