/*
 * Maps true to Collapsed and false to Visible for bindings, and as a markup extension hands XAML
 * one shared instance.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace PelreLin.DranoVel.Programming.TextEditor.Converter
{
    public class InverseBooleanToVisibilityConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Created on the first ProvideValue call and then returned to every later XAML use, so all
        /// uses share one converter.
        /// </summary>
        private static InverseBooleanToVisibilityConverter converter;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
            {
                return (bool)value ? Visibility.Collapsed : Visibility.Visible;
            }

            // Non-bool values, including null, return Binding.DoNothing, so the bound target keeps
            // its current value.
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return converter ?? (converter = new InverseBooleanToVisibilityConverter());
        }
    }
}
