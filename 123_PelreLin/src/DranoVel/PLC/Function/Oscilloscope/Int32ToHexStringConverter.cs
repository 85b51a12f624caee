/*
 * Shows an Int32 as uppercase hexadecimal of at least four digits and parses edited hex text back.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    public class Int32ToHexStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Int32)
            {
                int val16 = (int)value;
                string strHex = val16.ToString("X2");
                // X2 gives at least two digits, and zeros are prepended up to four: 10 becomes 0A,
                // then 000A, while 0x12345 stays 12345.
                for (; strHex.Count() < 4; strHex = "0" + strHex)
                {
                }

                return strHex;
            }
            else
            {
                throw new Exception("Error Type");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string strHex = value.ToString();
            int int16 = 0;
            // HexNumber accepts bare hex digits; text that does not parse comes back as -1.
            bool result = Int32.TryParse(strHex, NumberStyles.HexNumber, null, out int16);
            if (result == true)
            {
                return int16;
            }
            else
            {
                return -1;
            }
        }
    }
}
