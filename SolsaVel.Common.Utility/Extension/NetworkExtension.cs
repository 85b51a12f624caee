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
