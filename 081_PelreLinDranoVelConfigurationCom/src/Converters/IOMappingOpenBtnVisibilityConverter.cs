/*
 * Hides a button when the bound value is null or its text equals one of three localized
 * product-list names, and shows it otherwise.
 */
using System;
using System.Windows;
using System.Windows.Data;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Configuration.CommonModel.Converters
{
    public class IOMappingOpenBtnVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value is compared with the strings of the current language on each call, so it
            // must carry the same localized text. The match is exact and case-sensitive.
            if (value == null ||
                value.ToString() == UIFrameworkManager.LanguageManager.GetString("HWC_PRODLIST_FUNCTION_CARD") ||
                value.ToString() == UIFrameworkManager.LanguageManager.GetString("HWC_PRODLIST_POWER_MODULE")||
                value.ToString() == UIFrameworkManager.LanguageManager.GetString("NWC_Data_Exchange"))
            {
                return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }

        object IValueConverter.ConvertBack(object value, System.Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
