/*
 * WPF value converter that shows an enum value as its DescriptionAttribute text, or as its name
 * when no description is found. Converting back always yields an empty string.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;

namespace PelreLin.DranoVel.Programming.UI.Utility.Converter
{
    public class EnumDescriptionConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A non-enum value fails this cast with InvalidCastException; null passes the cast and
        // throws once GetType is called on it.
        Enum myEnum = (Enum)value;
        string description = GetEnumDescription(myEnum);
        return description;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return string.Empty;
    }

    private string GetEnumDescription(Enum enumObj)
    {
        // GetField returns null when ToString gives no single member name, such as a combined
        // flags value or an undefined number, and the name text is then returned.
        System.Reflection.FieldInfo fieldInfo = enumObj.GetType().GetField(enumObj.ToString());

        object[] attribArray = fieldInfo == null ? new object[0] : fieldInfo.GetCustomAttributes(false);

        if (attribArray.Length == 0)
        {
            return enumObj.ToString();
        }
        else
        {
            // Only the first custom attribute is checked; if it is not a DescriptionAttribute, the
            // name is returned even when a description follows.
            DescriptionAttribute attrib = attribArray[0] as DescriptionAttribute;
            return attrib != null ? attrib.Description : enumObj.ToString();
        }
    }
}
}
