/*
 * WPF value converter that masks a bound string for display, so its content and length never
 * appear. A non-empty string becomes "******". An empty string or any non-string value becomes
 * "......". ConvertBack passes its input through untouched.
 */
using System;
using System.Windows.Data;

namespace PelreLin.DranoVel.Product.Function
{
    public class PasswordStr : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo language)
        {
            if (value is string)
            {
                // A null value is not a string and is handled by the outer else. So only an actual
                // empty string reaches the dotted result here.
                if (System.Convert.ToString(value) == "")
                {
                    return "......";
                }
                else
                {
                    return "******";
                }
            }
            else
            {
                return "......";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo lauguage)
        {
            // The masked display text is never mapped back to a password. Whatever the target
            // supplies is returned unchanged.
            return value;
        }

        #endregion IValueConverter 成员
    }
}
