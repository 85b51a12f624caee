/*
 * Binds a boolean control to an enum value: the control reads true when the bound value equals the
 * converter parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    public class EnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // False yields Binding.DoNothing, leaving the source unchanged.
            return value.Equals(true) ? parameter : Binding.DoNothing;
        }
    }
}
