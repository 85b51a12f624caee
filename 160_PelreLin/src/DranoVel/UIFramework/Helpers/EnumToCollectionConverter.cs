/*
 * Builds the ValueDescription list for every member of the bound value's enum type, so a selector
 * can offer all choices from one enum value. The bound value only supplies the type, and
 * ConvertBack is not supported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.UIFramework.Helpers
{
    [ValueConversion(typeof(System.Enum), typeof(IEnumerable<ValueDescription>))]
    public class EnumToCollectionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            List<ValueDescription> descriptions = new List<ValueDescription>();
            // GetValues returns the members in order of their underlying values, and the list
            // keeps that order; a member with a LanguageKeyAttribute shows its Description, and
            // any other member shows its name.
            foreach (System.Enum item in System.Enum.GetValues(value.GetType()).Cast<System.Enum>())
            {
                if (item.GetType().GetField(item.ToString()).GetCustomAttributes(typeof(LanguageKeyAttribute), false).Any())
                {
                    descriptions.Add(new ValueDescription()
                    {
                        Description = (item.GetType().GetField(item.ToString()).GetCustomAttributes(typeof(LanguageKeyAttribute), false).First() as LanguageKeyAttribute).Description,
                        Value = item
                    });
                }
                else
                    descriptions.Add(new ValueDescription()
                    {
                        Description = item.ToString(),
                        Value = item
                    });
            }

            return descriptions;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
