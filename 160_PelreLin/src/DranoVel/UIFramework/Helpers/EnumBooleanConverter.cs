/*
 * Converts between an enum-valued binding source and a bool, so a radio button or check box can
 * stand for the one member named by the string converter parameter; checking the control yields
 * that member, and unchecking it leaves the source unchanged.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace PelreLin.DranoVel.UIFramework.Helpers
{
    public class EnumBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string parameterString = parameter as string;
            if (parameterString == null)
                return DependencyProperty.UnsetValue;

            // A value that is not a single declared member, such as a combined flags value, gives
            // UnsetValue rather than false.
            if (Enum.IsDefined(value.GetType(), value) == false)
                return DependencyProperty.UnsetValue;

            object parameterValue = Enum.Parse(value.GetType(), parameterString);

            return parameterValue.Equals(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(bool)value)
                return Binding.DoNothing;

            string parameterString = parameter as string;
            if (parameterString == null)
                return DependencyProperty.UnsetValue;

            return Enum.Parse(targetType, parameterString);
        }
    }
}
