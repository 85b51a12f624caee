/*
 * Converts an integer sample frequency to a label in thousands with a "K" suffix for binding, and
 * parses such a label back into an integer. ConvertBack falls back to 8000 when the text doesn't
 * fit that form.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PelreLin.DranoVel.Quamevik.Function.Oscilloscope
{
    /// <summary>
    /// 采样频率转换器,因采样频率值需为8000，64000，128000，540000，尝试新建属性但需要的选项欠缺，故该converter来实现采样频率选项的转换。converter的返回值只能是string类型，故而需要将int类型转换后方可使用
    /// </summary>
    public class SampFreqToStrConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int intValue)
            {
                string intString = "";
                // Below 1000 the division is done in double to keep the fraction, so 500 gives
                // "0.5K". From 1000 up it is integer division, so 1500 gives "1K" and 64000 gives
                // "64K".
                if (intValue < 1000)
                {
                    intString = ((double)intValue / 1000).ToString() + "K";
                }
                else
                {
                    intString = (intValue / 1000).ToString() + "K";
                }
                return intString;
            }
            else
            {
                throw new Exception("Error Type");
            }
        }

        /// <summary>
        /// value must not be null, because ToString is called on it directly.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var strValue = value.ToString();
            // The first "K" must be the last character. "64K" passes, while "64" or "K64" return
            // 8000 at once.
            if (strValue.IndexOf("K") != (strValue.Length - 1)) return 8000;
            strValue = strValue.Remove(strValue.Length - 1);
            double resultValue = 8000;
            if (double.TryParse(strValue, out resultValue))
            {
                // The result is rounded to an int, e.g. "0.5K" gives 500.
                return (int)Math.Round(resultValue * 1000);
            }
            else
            {
                return 8000;
            }
        }
    }
}
