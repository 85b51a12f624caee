/*
 * Shows a label only for the VIRTUAL_MAIN rack type. An EnumRackType equal to it gives Visible and
 * any other member gives Hidden. Null, or a value of another type, keeps the Hidden default.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace PelreLin.DranoVel.Configuration.CommonModel.Converters
{
    public class lblVisibilityConvPWRAlert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var visible = Visibility.Hidden;

            if (value != null && value is PelreLin.DranoVel.Configuration.CommonModel.EnumData.EnumRackType)
            {
                // The match is made on names: the value's ToString is compared with VIRTUAL_MAIN's
                // name using string ==, which is ordinal and case-sensitive.
                if (value.ToString() == PelreLin.DranoVel.Configuration.CommonModel.EnumData.EnumRackType.VIRTUAL_MAIN.ToString())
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

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
