/*
 * Code-behind for the communication setup view, plus a converter that flips a boolean's text form
 * for XAML bindings.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;

namespace PelreLin.DranoVel.Product.Function.Communication
{
    /// <summary>
    /// Interaction logic for DeviceCommunicationSetupView.xaml
    /// </summary>
    public partial class DeviceCommunicationSetupView : UserControl
    {
        public DeviceCommunicationSetupView()
        {
            InitializeComponent();
        }
    }

    public class InverseBooleanConverter : IValueConverter
    {
        /// <summary>
        /// Compares the value's text exactly with "True" and "False" and returns the opposite as a
        /// string; any other value, including null or "true", yields "True".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                if (value.ToString() == bool.TrueString)
                {
                    return "False";
                }
                else if (value.ToString() == bool.FalseString)
                {
                    return "True";
                }
            }
            return "True";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only source-to-target conversion is supported, and binding back throws.
            throw new NotImplementedException();
        }
    }
}
