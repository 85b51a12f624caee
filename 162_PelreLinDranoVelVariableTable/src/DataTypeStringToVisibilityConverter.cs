/*
 * Returns Visible only for an ElementaryType whose DataType is STRING and Collapsed for anything
 * else, including null and other elementary types; ConvertBack throws, so it suits one-way
 * bindings only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.VariableTable
{
    public class DataTypeStringToVisibilityConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (value is ElementaryType && (value as ElementaryType).DataType == ElementaryDataType.STRING)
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
