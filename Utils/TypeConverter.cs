using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace Utils
{
    /// <summary>
    /// Conversions between the drive's big-endian register bytes, hex strings and typed values.
    /// </summary>
    public static class TypeConverter
    {
        /// <summary>
        /// A number written with '.' as it is written in the current culture.
        /// </summary>
        public static string GetValueStrByCuture(string value)
        {
            return value.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
        }

        /// <summary>
        /// Two upper-case hex digits a byte joined by spaces; empty for no bytes.
        /// </summary>
        public static string ByteArrayToHexString(byte[] bytes)
        {
            if (bytes == null)
                return string.Empty;
            StringBuilder text = new StringBuilder();
            foreach (byte b in bytes)
                text.Append(text.Length == 0 ? "" : " ").Append(b.ToString("X2"));
            return text.ToString();
        }

        /// <summary>
        /// Copies length bytes from source[offset] into destination in reverse order.
        /// </summary>
        public static void ByteSwap(byte[] source, int offset, byte[] destination, int length)
        {
            for (int i = 0; i < length; i++)
                destination[i] = source[offset + length - 1 - i];
        }

        /// <summary>
        /// The value as the type's bytes, high byte first; a value outside the type keeps its low bytes.
        /// </summary>
        public static byte[] GetObjectToByteArrayBigEndien(Type type, object value)
        {
            long number = Convert.ToInt64(value);
            byte[] bytes = new byte[Marshal.SizeOf(type)];
            for (int i = bytes.Length - 1; i >= 0; i--, number >>= 8)
                bytes[i] = (byte)number;
            return bytes;
        }

        /// <summary>
        /// The hex digits (with or without "0x") as a value of the type, read as its two's complement.
        /// </summary>
        public static object GetObjectByHexString(Type type, string hex)
        {
            hex = hex.Replace(" ", "");
            ulong number = Convert.ToUInt64(hex, 16);
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.SByte: return unchecked((sbyte)number);
                case TypeCode.Byte: return unchecked((byte)number);
                case TypeCode.Int16: return unchecked((short)number);
                case TypeCode.UInt16: return unchecked((ushort)number);
                case TypeCode.Int32: return unchecked((int)number);
                case TypeCode.UInt32: return unchecked((uint)number);
                default: return Convert.ChangeType(number, type);
            }
        }
    }
}
