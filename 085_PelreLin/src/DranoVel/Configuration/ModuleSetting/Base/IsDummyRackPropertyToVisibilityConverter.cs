using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Base
{
    /// <summary>
    /// Return the visibility by the is dummy flag.
    /// </summary>
    /// <seealso cref="System.Windows.Data.IValueConverter" />
    public class IsDummyRackPropertyToVisibilityConverter : IValueConverter
    {
        #region Methods

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // True maps to Hidden, which keeps the element's layout space, unlike Collapsed. False
            // maps to Visible. Non-bool values pass through unchanged.
            if (value is bool)
            {
                return ((bool)value) ? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible;
            }

            return value;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is System.Windows.Visibility)
            {
                // Anything but Visible maps back to true, so both Hidden and Collapsed read as the
                // dummy flag being set.
                return ((System.Windows.Visibility)value == System.Windows.Visibility.Visible) ? false : true;
            }

            return value;
        }

        #endregion
    }
}
