/*
 * Turns any enumerable of enum values into a list of ValueDescription pairs for display, showing
 * each value's LanguageKeyAttribute Description when its field carries one and the value's
 * ToString otherwise. A null source gives an empty list, and conversion back is not supported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.UIFramework.Helpers
{
    public class EnumCollectionToStringCollectionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            List<ValueDescription> descriptions = new List<ValueDescription>();
            if(value != null)
            {
                foreach (var item in (System.Collections.IEnumerable)value)
                {
                    // The attribute is looked up on the public field named by the value's
                    // ToString, so each item is expected to be a declared enum member; the same
                    // lookup is repeated below to read the first attribute.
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
            }


            return descriptions;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
