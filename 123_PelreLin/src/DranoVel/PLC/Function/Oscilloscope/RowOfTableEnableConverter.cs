/*
 * Combines two bound boolean values into a row-enabled flag for a WPF multi-binding; the result is
 * true only when both values are true.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    /// <summary>
    /// 兩個布林值皆為 true 時, 表格列才可使用
    /// </summary>
    public class RowOfTableEnableConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] is bool && values[1] is bool)
            {
                bool first = (bool)values[0];
                bool second = (bool)values[1];
                return first & second;
            }

            // If either value is not a bool, for example an unset binding value, the row stays
            // enabled.
            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[] { true, true };
        }
    }
}
