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
            // Works only for values that name one defined member; combined flags or undefined
            // numbers give no field, so fieldInfo is null.
            FieldInfo fieldInfo = enumObj.GetType().GetField(enumObj.ToString());
            object[] attribArray = fieldInfo.GetCustomAttributes(false);
            if (attribArray.Length == 0)
            {
                return enumObj.ToString();
            }
            else
            {
                // Only the first attribute is read; if it is not a DescriptionAttribute, attrib is
                // null and the next line throws.
                DescriptionAttribute attrib = attribArray[0] as DescriptionAttribute;
                return UIFrameworkManager.LanguageManager.GetString(attrib.Description);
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
