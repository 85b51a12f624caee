using System;
using System.Globalization;
using SolsaVel.Common.Utility.Extension;

namespace SolsaVel.Common.Communication
{
    /// <summary>
    /// Conversions of the hex text and byte order of device data.
    /// </summary>
    public static class DataHandling
    {
        public static ushort ReverseBytes(ushort value) => value.ReverseBytes();

        public static uint ReverseBytes(uint value) => value.ReverseBytes();

        public static ulong ReverseBytes(ulong value) => value.ReverseBytes();

        /// <summary>
        /// A new array with the bytes in the opposite order.
        /// </summary>
        public static byte[] ReverseBytes(byte[] value)
        {
            var result = (byte[])value.Clone();
            Array.Reverse(result);
            return result;
        }

        /// <summary>
        /// Each pair of hex digits is one byte, in the order written; null when the text is not hex.
        /// </summary>
        public static byte[] StringToByteArray(string hex)
        {
            if (hex == null || hex.Length % 2 != 0)
            {
                return null;
            }

            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                if (!byte.TryParse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out bytes[i]))
                {
                    return null;
                }
            }

            return bytes;
        }

        /// <summary>
        /// Hex text of character codes as the text it spells, up to the first zero.
        /// </summary>
        public static string AsciiStringToString(string hex) => hex.ConvertHexStringToAsciiString().Split('\0')[0];

        /// <summary>
        /// A decimal number, or a hex number after "0x".
        /// </summary>
        public static bool UIntTryParse(string text, out uint value)
        {
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return uint.TryParse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
            }

            return uint.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }
    }
}
