/*
 * Lists every member of the bound value's enum type as a ValueDescription. The display text comes
 * from the member's LanguageKeyAttribute Description, or from the member name when it has none.
 * Only one-way conversion is supported.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    /// <summary>
    /// Pairs one enum member with its display text.
    /// </summary>
    class ValueDescription
    {
        public string Description { get; set; }

        public object Value { get; set; }
    }

    [ValueConversion(typeof(Enum), typeof(IEnumerable<ValueDescription>))]
    public class EnumToCollectionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var list = new List<ValueDescription>();
            // The bound value only supplies the enum type; all members come back, in the order
            // Enum.GetValues returns them.
            foreach (Enum e in Enum.GetValues(value.GetType()))
            {
                var field = e.GetType().GetField(e.ToString());
                // Attributes are read from the member's field; inherited ones are ignored.
                var objs = field.GetCustomAttributes(typeof(LanguageKeyAttribute), false);
                if (objs.Any())
                {
                    list.Add(new ValueDescription()
                    {
                        Description = (objs.First() as LanguageKeyAttribute).Description,
                        Value = e,
                    });
                }
                else
                {
                    // Members without the attribute show their plain name.
                    list.Add(new ValueDescription()
                    {
                        Description = e.ToString(),
                        Value = e,
                    });
                }
            }

            return list;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
