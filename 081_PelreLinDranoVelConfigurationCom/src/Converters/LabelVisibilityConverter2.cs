/*
 * Maps two booleans from a WPF multi-binding to a Visibility. The pair (true, false) gives
 * Visible; any other pair, such as (true, true), gives Hidden.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace PelreLin.DranoVel.Configuration.CommonModel.Converters
{
    public class LabelVisibilityConverter2 : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var visible = Visibility.Hidden;

            // At least two values are needed. If either one is not a boxed bool, for instance
            // while a binding is still unresolved, the Hidden default is returned.
            if ((value[0] is bool) && (value[1] is bool))
            {
                var IsPulseModule = (bool)(value[0]);
                var IsExtentModule = (bool)(value[1]);

                if(IsPulseModule == true && IsExtentModule == false)
                {
                    visible = Visibility.Visible;
                }
                else
                {
                    visible = Visibility.Hidden;
                }
            }

            return visible;
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}
