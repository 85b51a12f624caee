using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Windows;
using System.Windows.Data;

namespace PelreLin.DranoVel.Plc.Function.DownloadBackupFile
{
    /// <summary>
    /// Shows an enum value as its localized description. A null value leaves the binding unset.
    /// </summary>
    public class EnumToLanguageConverter : IValueConverter
    {
        #region IValueConverter Members
        /// <summary>
        /// Binding source --> binding target
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return DependencyProperty.UnsetValue;

            // Unknown displays as blank. The match compares names, so any enum member named
            // Unknown also shows blank.
            if (value.ToString() == ResultStatus.Unknown.ToString())
                return string.Empty;


            // A value that is not an enum throws InvalidCastException here.
            return EnumHelper.GetLanguageDescription((Enum)value);
        }

        /// <summary>
        /// Binding target --> binding source
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // targetType must be an enum type and value an integral or enum value, otherwise
            // Enum.ToObject throws.
            return Enum.ToObject(targetType, value);
        }
        #endregion
    }
}
