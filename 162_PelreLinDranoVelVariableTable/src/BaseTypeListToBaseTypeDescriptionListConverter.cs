/*
 * Turns a sequence of BaseType values into a list of BaseTypeDescription objects for WPF binding,
 * using each value's ToString as its text. Converting back is not supported.
 */
namespace PelreLin.DranoVel.VariableTable
{
    using PelreLin.DranoVel.Tag.Type;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows.Data;

    public class BaseTypeListToBaseTypeDescriptionListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var descriptionList = new List<BaseTypeDescription>();

            // Input that is null or not an IEnumerable<BaseType> yields an empty list rather than
            // null, so the bound control always receives a list.
            if (value != null && value is IEnumerable<BaseType>)
            {
                foreach (var item in value as IEnumerable<BaseType>)
                {
                    descriptionList.Add(new BaseTypeDescription()
                    {
                        BaseType = item,
                        Description = item.ToString()
                    });
                }
            }

            return descriptionList;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
