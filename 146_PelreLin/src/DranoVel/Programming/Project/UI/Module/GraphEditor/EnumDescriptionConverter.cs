using PelreLin.DranoVel.UIFramework;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Windows.Data;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// Shows an enum value as the translated text of its Description attribute, or its plain name
    /// when it has no attributes.
    /// </summary>
    public class EnumDescriptionConverter:IValueConverter
    {
        private string GetEnumDescription(Enum enumObj)
        {
            // Combined flags or undefined numbers give no field and show their plain text.
            FieldInfo fieldInfo = enumObj.GetType().GetField(enumObj.ToString());
            object[] attribArray = fieldInfo == null ? new object[0] : fieldInfo.GetCustomAttributes(false);
            if (attribArray.Length == 0)
            {
                return enumObj.ToString();
            }
            else
            {
                // Only the first attribute is read; if it is not a DescriptionAttribute, the plain
                // name is shown.
                DescriptionAttribute attrib = attribArray[0] as DescriptionAttribute;
                return attrib != null ? UIFrameworkManager.LanguageManager.GetString(attrib.Description) : enumObj.ToString();
            }
        }
        object IValueConverter.Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            Enum myEnum = (Enum)value;
            string description = GetEnumDescription(myEnum);
            return description;
        }

        /// <summary>
        /// One-way converter: an edited value always converts back to an empty string.
        /// </summary>
        object IValueConverter.ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return (string.Empty);
        }
    }
}
