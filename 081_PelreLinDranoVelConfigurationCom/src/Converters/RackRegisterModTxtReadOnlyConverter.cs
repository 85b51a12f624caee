/*
 * Returns a read-only flag from the bound value. Concatenating with empty text turns null into
 * empty text, so null or "" gives true, while 0 becomes "0" and gives false.
 */
using System;
using System.Windows.Data;

namespace PelreLin.DranoVel.Configuration.CommonModel.Converters
{
    public class RackRegisterModTxtReadOnlyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (String.IsNullOrEmpty("" + value))
                return true;
            else
                return false;
        }
        
        object IValueConverter.ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
