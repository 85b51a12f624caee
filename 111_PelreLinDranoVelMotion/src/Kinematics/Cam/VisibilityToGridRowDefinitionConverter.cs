/*
 * Maps a Visibility value to one of two objects set from XAML or code. Visibility.Visible yields
 * TrueResult; any other Visibility, null or non-Visibility input yields FalseResult.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PelreLin.DranoVel.Motion.Kinematics.Cam
{
    public class VisibilityToGridRowDefinitionConverter : IValueConverter
    {
        public object TrueResult
        {
            get;
            set;
        }

        public object FalseResult
        {
            get;
            set;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && value is Visibility && (Visibility)value == Visibility.Visible)
            {
                return TrueResult;
            }
            return FalseResult;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is one-way only, and binding back throws.
            throw new NotImplementedException();
        }
    }
}
