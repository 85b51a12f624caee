/*
 * A multi-binding converter that treats the first value as a format pattern and the remaining
 * values as its arguments. A null or unset pattern yields an empty string instead of a format
 * error.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Windows.Data;

namespace PelreLin.DranoVel.Security.UI.Utility
{
    public class StringFormatConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] == System.Windows.DependencyProperty.UnsetValue || values[0] == null)
                return string.Empty;

            var pattern = (string)values[0];

            var param = values.Where((o, i) => i != 0).ToArray();

            // When there are exactly two arguments with the same text, "~" and "{1}" are removed
            // and only the first argument is formatted. For example, "{0}~{1}" with 5 and 5 gives
            // "5".
            if (param?.Count() == 2 && param[0].ToString() == param[1].ToString())
            {
                return string.Format(pattern.Replace("~", "").Replace("{1}", ""), values[1]);
            }

            return string.Format(pattern, param);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
