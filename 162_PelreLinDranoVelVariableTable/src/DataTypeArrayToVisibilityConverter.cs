/*
 * Returns Visible when the bound value is an ArrayType instance, including any subclass, and
 * Collapsed for every other value, null included; ConvertBack throws, so it suits one-way bindings
 * only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.VariableTable
{
    public class DataTypeArrayToVisibilityConverter:IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (value is ArrayType)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
