/*
 * Builds a rack label suffix from two bound values: an empty string for the main device, or the
 * rack index in parentheses for any other rack.
 */
using System;
using System.Windows.Data;

namespace PelreLin.DranoVel.Configuration.CommonModel.Converters
{
    public class IndexToStringConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string cur_Rack_Info = string.Empty;
            // value[0] must be a boxed bool. For false with index 3, the result is "(3)".
            bool isMainDevice = (bool)value[0];
            string rackIndex = value[1].ToString();
            if (!isMainDevice)
            {
                cur_Rack_Info = "(" + rackIndex + ")";
            }

            return cur_Rack_Info;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
