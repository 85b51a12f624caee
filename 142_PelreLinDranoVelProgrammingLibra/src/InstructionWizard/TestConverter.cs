/*
 * A pass-through value converter that can be used directly as a XAML markup extension. Both
 * directions return the value when it is a string and null otherwise.
 */
namespace PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Markup;

    public class TestConverter:MarkupExtension, IValueConverter
    {
        private TestConverter converter;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value as string;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value as string;
        }

        /// <summary>
        /// Creates a separate converter on the first call and returns that same instance on every
        /// later call to this extension object, instead of returning the extension itself.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (converter == null)
            {
                converter = new TestConverter();
            }
            return converter;
        }
    }
}
