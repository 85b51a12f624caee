/*
 * Turns a bound value into display text. The value's text is parsed as an ActionQualifier member.
 * If that member has a DescriptionAttribute, its description is used as a key for a localized
 * string from the language manager; otherwise the member name is shown. Converting back gives an
 * empty string.
 */
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.UIFramework;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Pou
{
    using Type = System.Type;
    public class EnumDescriptionConverter : IValueConverter
    {
        /// <summary>
        /// Returns the Description of the member field's first custom attribute, or the member name
        /// when the field has none.
        /// </summary>
        private string GetEnumDescription(Enum enumObj)  
        {                  
            FieldInfo fieldInfo = enumObj.GetType().GetField(enumObj.ToString());  

            object[] attribArray = fieldInfo.GetCustomAttributes(false);  
  
            if (attribArray.Length == 0)  
            {  
                return enumObj.ToString();  
            }  
            else  
            {  
                DescriptionAttribute attrib = attribArray[0] as DescriptionAttribute;  
                return attrib.Description;  
            }  
        }

        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Text that is a member name or a number parses; any other text makes Enum.Parse
            // throw.
            ActionQualifier enumObj = (ActionQualifier)Enum.Parse(typeof(ActionQualifier), value.ToString());

            // A number that is not a defined member gives no field from GetField, so the null
            // checks fall through and the number itself is shown.
            DescriptionAttribute[] attributes = (DescriptionAttribute[])enumObj.GetType().GetField(enumObj.ToString())?.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes?.Length > 0)
            {
                return UIFrameworkManager.LanguageManager.GetString(attributes[0].Description);
            }
            else
            {
                return enumObj.ToString();
            }
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Empty;
        }
    }

}
