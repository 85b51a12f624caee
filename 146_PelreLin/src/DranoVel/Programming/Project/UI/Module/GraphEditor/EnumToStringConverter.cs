/*
 * Converts enum values for WPF display: null becomes DependencyProperty.UnsetValue,
 * ActionQualifier.Others is replaced by its description text from EnumHelper, and any other value
 * is passed through unchanged.
 */
namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    using System;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Data;
    using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
    using PelreLin.DranoVel.Programming.Utility.Language;
    using PelreLin.DranoVel.UIFramework.Helpers;

    public class EnumToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }
            if (value.Equals(ActionQualifier.Others))
            {
                return EnumHelper.GetDescription((Enum)value);
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Maps the incoming value onto the target enum type with Enum.ToObject, so the value
            // must be an enum or integral value, not a description string.
            return Enum.ToObject(targetType, value);
        }
    }
}
