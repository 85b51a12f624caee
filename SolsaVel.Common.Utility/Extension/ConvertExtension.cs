using System;
using System.Globalization;

namespace SolsaVel.Common.Utility.Extension
{
    /// <summary>
    /// Conversions of hex strings ("1A2B" or "0x1A2B") and byte orders.
    /// </summary>
    public static class ConvertExtension
    {
        private static string TrimHexPrefix(string value)
        {
            value = value.Trim();
            return value.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? value.Substring(2) : value;
        }

        public static int ConvertHexStringToInt32(this string value)
        {
            return int.Parse(TrimHexPrefix(value), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }

        public static ushort ConvertHexStringToUInt16(this string value)
        {
            return ushort.Parse(TrimHexPrefix(value), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Two hex digits a byte, in string order.
        /// </summary>
        public static byte[] ConvertHexStringToBytes(this string value)
        {
            var hex = TrimHexPrefix(value);
            var bytes = new byte[hex.Length / 2];
            for (var i = 0; i < bytes.Length; i++)
            {
                bytes[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            return bytes;
        }

        public static ushort ReverseBytes(this ushort value)
        {
            return (ushort)((value >> 8) | (value << 8));
        }

        public static uint ReverseBytes(this uint value)
        {
            return (value >> 24) | ((value >> 8) & 0xFF00) | ((value << 8) & 0xFF0000) | (value << 24);
        }
    }
}
