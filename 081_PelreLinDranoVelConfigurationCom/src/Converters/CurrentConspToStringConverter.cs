/*
 * Formats two bound current values into one line of display text. Each value is wrapped in a
 * localized label and a localized milliamp unit, and the internal and external parts are joined by
 * a comma. ConvertBack is not supported.
 */
using System;
using System.Windows.Data;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Configuration.CommonModel.Converters
{
    public class CurrentConspToStringConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string cur_Current_Consp_Info = string.Empty;
            // Both entries must be present and non-null, since ToString is called on each.
            string internalcurrent = value[0].ToString();
            string externalcurrent = value[1].ToString();

            // With an internal value of 120 and an external value of 80, the result is the
            // internal label, 120, the unit, a comma, the external label, 80, and the unit. No
            // spaces are added beyond those in the localized strings.
            cur_Current_Consp_Info = UIFrameworkManager.LanguageManager.GetString("HWC_CURRENT_INTERNAL") + internalcurrent + UIFrameworkManager.LanguageManager.GetString("HWC_UNIT_CURRENT_MA") + ", " + UIFrameworkManager.LanguageManager.GetString("HWC_CURRENT_EXTERNAL") + externalcurrent + UIFrameworkManager.LanguageManager.GetString("HWC_UNIT_CURRENT_MA");

            return cur_Current_Consp_Info;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
