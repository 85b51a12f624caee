/*
 * Value converter that collapses an element when the bound value is null or its string form is
 * empty, and shows it otherwise; a whitespace string still shows. It works one way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository
{
    public class StringVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(value?.ToString()))
            {
                return Visibility.Collapsed;
            }
            else
            {
                return Visibility.Visible;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
