using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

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

        public static uint ConvertHexStringToUInt32(this string value)
        {
            return uint.Parse(TrimHexPrefix(value), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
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

        public static short ReverseBytes(this short value)
        {
            return (short)((ushort)value).ReverseBytes();
        }

        public static uint ReverseBytes(this uint value)
        {
            return (value >> 24) | ((value >> 8) & 0xFF00) | ((value << 8) & 0xFF0000) | (value << 24);
        }

        /// <summary>
        /// Four bytes of hex, e.g. "C0A80001", as the dotted address "192.168.0.1".
        /// </summary>
        public static string ConvertHexStringToIpAddress(this string value)
        {
            return string.Join(".", value.ConvertHexStringToBytes().Select(x => x.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Six bytes of hex as the address "00-11-22-33-44-55".
        /// </summary>
        public static string ConvertHexStringToMacAddress(this string value)
        {
            return string.Join("-", value.ConvertHexStringToBytes().Select(x => x.ToString("X2")));
        }

        /// <summary>
        /// The text that the bytes of the hex string hold in the system code page, up to the first 0.
        /// </summary>
        public static string ConvertHexStringToAnsiString(this string value)
        {
            return Encoding.Default.GetString(value.ConvertHexStringToBytes()).Split('\0')[0];
        }

        /// <summary>
        /// The UTF-16 text that the bytes of the hex string hold, up to the first 0.
        /// </summary>
        public static string ConvertHexStringToUnicodeString(this string value)
        {
            return Encoding.Unicode.GetString(value.ConvertHexStringToBytes()).Split('\0')[0];
        }

        /// <summary>
        /// A dotted address as a number, its first part in the highest byte.
        /// </summary>
        public static uint IpAddressStringToUint(this string value)
        {
            return value.Split('.').Aggregate(0u, (result, part) => (result << 8) | byte.Parse(part.Trim(), CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Reverses the order of the 16-bit words (four hex digits each): "12345678" gives "56781234".
        /// </summary>
        public static string WordSwap(this string hex)
        {
            var words = new List<string>();
            for (var i = 0; i + 3 < hex.Length; i += 4)
            {
                words.Add(hex.Substring(i, 4));
            }
            words.Reverse();
            return string.Concat(words);
        }

        /// <summary>
        /// The size bits of the value from bit offset on, shifted down.
        /// </summary>
        public static int GetRangeValue(this int value, int offset, int size)
        {
            var mask = size >= 32 ? -1 : (1 << size) - 1;
            return (value >> offset) & mask;
        }

        /// <summary>
        /// A copy that shares nothing with the original, made through JSON (with the .NET types of
        /// members whose declared type is not their actual one).
        /// </summary>
        public static T DeepClone<T>(this T value)
        {
            var settings = new Newtonsoft.Json.JsonSerializerSettings { TypeNameHandling = Newtonsoft.Json.TypeNameHandling.Auto };
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(Newtonsoft.Json.JsonConvert.SerializeObject(value, typeof(T), settings), settings);
        }
    }
}
