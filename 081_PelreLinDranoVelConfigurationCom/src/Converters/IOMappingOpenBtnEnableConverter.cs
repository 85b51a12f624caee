using System;
using System.Windows;
using System.Windows.Data;
using ProductLatest = PelreLin.DranoVel.ProjectFile.Latest;
using StatusIndicator = PelreLin.DranoVel.Configuration.CommonModel.Hardware.StatusIndicator;

namespace PelreLin.DranoVel.Configuration.CommonModel.Converters
{
    /// <summary>
    /// Enables the IO mapping open button. Expects values [0] STATUS_MATCH, [1] old-setting bool
    /// and [2] new-module bool.
    /// </summary>
    public class IOMappingOpenBtnEnableConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Fewer than three values disables the button.
            if (values.Length < 3) //we expect three  parameters:
            {
                return false;
            }

            //the third one converter indicates whether have a new module will be add
            var newModule = values[2];     
            // An explicit false in values[2] enables the button whatever the match state; a
            // non-bool falls through.
            if (newModule is bool)
            {
                bool isChanged = (bool)newModule;
                if (!isChanged)
                {
                    return true;            // there isn't any changes,enable the button
                }
            }

            //the first one converter indicates responding Extended type and/or MacroType
            //the second converter indicates whether need restore original Extended type and/or MacroType setting
            var valueData = values[0];
            if (valueData is StatusIndicator.STATUS_MATCH) //check whether Extended type or MacroType have any change
            {
                StatusIndicator.STATUS_MATCH match = (StatusIndicator.STATUS_MATCH)valueData;

                valueData = values[1];
                if (valueData is bool || true)     //check whether Old Extended type or MacroType have any change 
                {
                    bool old;
                    // A non-bool values[1] counts as true.
                    if (valueData is bool)
                    {                       
                        old = (bool)valueData;
                    }
                    else
                    {
                        old = true;
                    }

                    // The opposite of the warning converter: when [1] is false and the match is
                    // not NO_MATCH, the warning shows and the button is disabled.
                    return old && match != StatusIndicator.STATUS_MATCH.MISMATCH;

                }
            }

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
