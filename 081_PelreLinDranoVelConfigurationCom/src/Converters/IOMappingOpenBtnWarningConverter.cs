using System;
using System.Windows;
using System.Windows.Data;
using ProductLatest = PelreLin.DranoVel.ProjectFile.Latest;
using StatusIndicator = PelreLin.DranoVel.Configuration.CommonModel.Hardware.StatusIndicator;

namespace PelreLin.DranoVel.Configuration.CommonModel.Converters
{
    /// <summary>
    /// Warning icon beside the IO mapping open button. Expects values [0] STATUS_MATCH, [1]
    /// old-setting bool, [2] show bool and [3] changed bool.
    /// </summary>
    public class IOMappingOpenBtnWarningConverter :IMultiValueConverter
    {
        public object Convert(object [] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Fewer than four values always hides the warning.
            if (values.Length < 4) //we expect four  parameters:
            {
                return Visibility.Collapsed;
            }

            //the first one converter indicates responding Extended type and/or MacroType
            //the second converter indicates whether need restore original Extended type and/or MacroType setting
            var extMacroData = values[2];          
            // Only an explicit false in [2] or true in [3] hides it here; a non-bool value falls
            // through.
            if (extMacroData is bool)
            {
                bool isShowBtn = (bool)extMacroData;
                if (!isShowBtn)
                {
                    return Visibility.Collapsed;
                }
            }

            var changedConfig = values[3];
            if (changedConfig is bool)
            {
                bool isFlag = (bool)changedConfig;
                if (isFlag)
                {
                    return Visibility.Collapsed;
                }

            }

            // Other exception warning situation will be handled here
            var valueData = values[0];
            if (valueData is StatusIndicator.STATUS_MATCH) //check extended type or macrotype whether matched
            {
                StatusIndicator.STATUS_MATCH match = (StatusIndicator.STATUS_MATCH)valueData;

                valueData = values[1];
                if (valueData is bool || true)         //check old extended type or macrotype whether is null
                {
                    bool old;
                    // A non-bool values[1] counts as true, which keeps the warning hidden.
                    if (valueData is bool )
                    {
                        old = (bool)valueData;
                    }
                    else 
                    {
                        old = true;
                    }

                    // Visible only when values[1] is false and the match is anything but NO_MATCH.
                    // For example, (not NO_MATCH, false, true, false) gives Visible.
                    if (!old && match != StatusIndicator.STATUS_MATCH.MISMATCH)
                    {
                        return Visibility.Visible;
                    }

                }
            }

            return Visibility.Collapsed;

        }


        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
