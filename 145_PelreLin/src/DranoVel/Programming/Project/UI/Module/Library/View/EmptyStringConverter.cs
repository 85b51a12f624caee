/*
 * Returns true when the bound value is null, not a string, or the empty string, and false
 * otherwise. Converting back is not supported, and ProvideValue returns the instance itself, so
 * XAML can use it inline as a markup extension.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Library.View
{
    using Type = System.Type;
    public class EmptyStringConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrEmpty(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
