/*
 * Maps a status enum value to a 16x16 lamp image. The converter parameter, "Run", "Error" or
 * "Match", chooses which enum the value is read as. Any combination without a listed image returns
 * null, so no image is shown.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using StatusIndicator = PelreLin.DranoVel.Configuration.CommonModel.Hardware.StatusIndicator;
namespace PelreLin.DranoVel.Configuration.CommonModel.Converters
{
    public class StatusIndicatorToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            BitmapImage imagePath = null;
            // The parameter must be non-null. Its text selects the cast applied to value, so the
            // binding must pass a value of the matching enum type or the cast throws.
            if (parameter.ToString() == "Run")
            {
                if ((StatusIndicator.STATUS_RUN)value == StatusIndicator.STATUS_RUN.STOP)
                {
                    // Each call builds a new BitmapImage from a pack URI into the
                    // PelreLin.DranoVel.PI resources.
                    imagePath = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Stop_16x16.png"));
                }
                else if ((StatusIndicator.STATUS_RUN)value == StatusIndicator.STATUS_RUN.RUN)
                {
                    // STATUS_RUN values other than STOP and RUN leave the result null.
                    imagePath = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Run_16x16.png"));
                }
            }
            else if (parameter.ToString() == "Error")
            {
                if ((StatusIndicator.STATUS_ERROR)value == StatusIndicator.STATUS_ERROR.ERROR)
                {
                    imagePath = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Error_16x16.png"));
                }
                else if ((StatusIndicator.STATUS_ERROR)value == StatusIndicator.STATUS_ERROR.WARING)
                {
                    imagePath = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Warning_16x16.png"));
                }
                else if ((StatusIndicator.STATUS_ERROR)value == StatusIndicator.STATUS_ERROR.NORMAL)
                {
                    imagePath = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Normal_16x16.png"));
                }
            }
            else if (parameter.ToString() == "Match")
            {
                // Only MISMATCH has an image. Any other match state returns null, so the indicator
                // stays blank.
                if ((StatusIndicator.STATUS_MATCH)value == StatusIndicator.STATUS_MATCH.MISMATCH)
                {
                    imagePath = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Mismatch_16x16.png"));
                }
            }
            // A parameter text other than the three handled ones also arrives here with null.
            return imagePath;
        }


        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
