using System;
using System.Globalization;

namespace PelreLin.DranoVel.Motion.Kinematics.Cam
{ 

    public class DoubleToStringConverter : System.Windows.Data.IValueConverter
    {       

        /// <summary>
        /// Passes the value through unchanged, so the grid formats the double itself.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
             return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Parsing uses the current thread culture, not the culture argument; text that is not
            // a number throws.
            return System.Convert.ToDouble(value);
        }
       
    }
}
