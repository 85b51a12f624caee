using System;
using System.Collections;
using System.Collections.Generic;

namespace SolsaVel.Common.Utility
{
    public enum ByteOrder
    {
        LittleEndian,
        BigEndian,
    }
}

namespace SolsaVel.Common.Utility.Extension
{
    /// <summary>
    /// Conversions the network model uses on register values, versions and checksums.
    /// </summary>
    public static class NetworkExtension
    {
        /// <summary>
        /// Whether bit n (0 = least significant) of the value is set.
        /// </summary>
        public static bool GetBitState(this int value, int bit)
        {
            return ((value >> bit) & 1) == 1;
        }

        /// <summary>
        /// The bits packed into bytes, bit 0 in the lowest bit of the first byte.
        /// </summary>
        public static byte[] ToByteArray(this BitArray bits)
        {
            var bytes = new byte[(bits.Length + 7) / 8];
            bits.CopyTo(bytes, 0);
            return bytes;
        }

        public static string FormatString(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        public static string GetDdfVersionFromLast2Bytes(this int version)
        {
            return DataConvert.GetDdfVersionFromLast2Bytes(version);
        }

        public static int GetDdfVersionFromString(this string version)
        {
            return DataConvert.GetDdfVersionFromString(version);
        }

        public static long ConvertHexStringToInt64(this string hex)
        {
            return Convert.ToInt64(hex, 16);
        }

        public static List<byte> ConvertWordListToByteList(this IEnumerable<ushort> words)
        {
            return DataConvert.ConvertWordListToByteList(words);
        }

        public static ushort CalculateLRCCheckSum(this byte[] bytes)
        {
            return DataConvert.CalculateLRCCheckSum(bytes);
        }

        /// <summary>
        /// The members with their display names, in the order given, for a drop-down list.
        /// </summary>
        public static List<KeyValuePair<T, string>> ToKeyValuePairListByDisplayName<T>(this IEnumerable<T> values) where T : Enum
        {
            var result = new List<KeyValuePair<T, string>>();
            foreach (var value in values)
            {
                result.Add(new KeyValuePair<T, string>(value, value.GetDisplayName()));
            }
            return result;
        }

        /// <summary>
        /// The text that a Base64 string holds (UTF-8).
        /// </summary>
        public static System.Security.SecureString ToSecureString(this string text)
        {
            var secure = new System.Security.SecureString();
            foreach (var c in text ?? string.Empty)
                secure.AppendChar(c);
            secure.MakeReadOnly();
            return secure;
        }

        public static string ConvertBase64ToString(this string base64)
        {
            return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(base64 ?? string.Empty));
        }

        /// <summary>
        /// The hex text, at the width of the DDF parameter type (u8, u16, s16, u32, s32), of a
        /// decimal text; negative values in two's complement. False when the text is no integer,
        /// or (with isOutOfDataTypeRange set) when the value does not fit the type.
        /// </summary>
        public static bool TryConvertDecStringToHexStringByDdfParamType(this string dec, string type, out string hex, out bool isOutOfDataTypeRange)
        {
            hex = null;
            isOutOfDataTypeRange = false;
            if (!long.TryParse(dec?.Trim(), out var value))
            {
                return false;
            }
            long min, max;
            int digits;
            switch (type)
            {
                case "u8": min = byte.MinValue; max = byte.MaxValue; digits = 2; break;
                case "u16": min = ushort.MinValue; max = ushort.MaxValue; digits = 4; break;
                case "s16": min = short.MinValue; max = short.MaxValue; digits = 4; break;
                case "u32": min = uint.MinValue; max = uint.MaxValue; digits = 8; break;
                case "s32": min = int.MinValue; max = int.MaxValue; digits = 8; break;
                default: return false;
            }
            if (value < min || value > max)
            {
                isOutOfDataTypeRange = true;
                return false;
            }
            var mask = digits == 8 ? 0xFFFFFFFFL : (1L << (digits * 4)) - 1;
            hex = (value & mask).ToString("X" + digits);
            return true;
        }

        public static ushort CalculateCRCCheckSum(this List<byte> bytes)
        {
            return DataConvert.CalculateCRCCheckSum(bytes);
        }

        /// <summary>
        /// The four octets of a dotted IPv4 address.
        /// </summary>
        public static byte[] IpStringToByteArray(this string ip)
        {
            var bytes = new byte[4];
            ip.IpStringToByteArray(bytes, 0);
            return bytes;
        }

        /// <summary>
        /// The four octets of a dotted IPv4 address, the first octet first (big endian) or last.
        /// </summary>
        public static byte[] IpStringToByteArray(this string ip, ByteOrder byteOrder)
        {
            var bytes = ip.IpStringToByteArray();
            if (byteOrder == ByteOrder.LittleEndian)
                System.Array.Reverse(bytes);
            return bytes;
        }
    }
}
