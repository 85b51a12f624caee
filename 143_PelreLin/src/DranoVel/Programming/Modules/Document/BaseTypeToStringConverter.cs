/*
 * Turns a bound BaseType into its ToString text for display through a WPF binding, and gives an
 * empty string for null.
 */
namespace PelreLin.DranoVel.Programming.Modules.Document
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    using PelreLin.DranoVel.Programming.Utility.Conversion;
    using PelreLin.DranoVel.Tag.Type;

    public class BaseTypeToStringConverter : IValueConverter
    {
        #region Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                return (value as BaseType).ToString();
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is display only: any attempt to push edited text back through it
            // throws NotSupportedException.
            throw new NotSupportedException();
        }

        #endregion
    }
}
