/*
 * Inclusive range checks that return the localized CMS_ERROR_VALUE_OUT_OF_RANGE message, or an
 * empty string when the value is within bounds. Note the parameter order: value, then maximum,
 * then minimum.
 */
namespace PelreLin.DranoVel.UIFramework.Helpers
{
    using System;
    using System.Text;

    public static class ValidateService
    {
        public static string CheckValueRange(double value, double maximum, double minimum)
        {
            var messageString = string.Empty;

            if ((value < minimum) || (value > maximum))
            {
                // The interpolated string only inserts the resource text. string.Format then fills
                // {0} with a newline, {1} with the minimum and {2} with the maximum.
                messageString = string.Format(
                    $"{UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_VALUE_OUT_OF_RANGE")}"
                    , Environment.NewLine
                    , minimum
                    , maximum);
            }
            return messageString;
        }

        public static string CheckHexValueRange(string value, string maximum, string minimum)
        {
            var messageString = string.Empty;
            // Parses base-16 text with an optional 0x prefix, e.g. "FF" gives 255. Invalid text
            // throws FormatException. Values from 80000000 upward wrap to negative ints.
            int valueInt = Convert.ToInt32(value, 16);
            int maximumInt = Convert.ToInt32(maximum, 16);
            int minimumInt = Convert.ToInt32(minimum, 16);

            if ((valueInt < minimumInt) || (valueInt > maximumInt))
            {
                // The message shows the original hex strings, not the parsed numbers.
                messageString = string.Format(
                    $"{UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_VALUE_OUT_OF_RANGE")}"
                    , Environment.NewLine
                    , minimum
                    , maximum);
            }
            return messageString;
        }
    }
}
