/*
 * Binding converter that negates a boolean, usable one way only.
 */
using System;
using System.Windows.Data;

namespace PelreLin.DranoVel.Programming.TextEditor.Converter
{
    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast throws for null or non-bool input; ConvertBack always throws, so
            // two-way bindings fail.
            return !(Boolean)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
