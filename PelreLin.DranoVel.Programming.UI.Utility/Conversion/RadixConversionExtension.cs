using System;

namespace PelreLin.DranoVel.Programming.Utility.Conversion
{
    /// <summary>
    /// A value's bits in binary or hexadecimal, as wide as its type (two's complement for signed
    /// values): (Int16)-32768 gives "1000000000000000" and "8000".
    /// </summary>
    public static class RadixConversionExtension
    {
        public static string ToBinaryString(this short value) => Binary((ushort)value, 16);

        public static string ToBinaryString(this ushort value) => Binary(value, 16);

        public static string ToBinaryString(this int value) => Binary((uint)value, 32);

        public static string ToBinaryString(this uint value) => Binary(value, 32);

        public static string ToBinaryString(this long value) => Binary((ulong)value, 64);

        public static string ToBinaryString(this ulong value) => Binary(value, 64);

        public static string ToHexString(this short value) => ((ushort)value).ToString("X4");

        public static string ToHexString(this ushort value) => value.ToString("X4");

        public static string ToHexString(this int value) => ((uint)value).ToString("X8");

        public static string ToHexString(this uint value) => value.ToString("X8");

        public static string ToHexString(this long value) => ((ulong)value).ToString("X16");

        public static string ToHexString(this ulong value) => value.ToString("X16");

        private static string Binary(ulong bits, int width)
        {
            char[] text = new char[width];
            for (int i = 0; i < width; i++)
            {
                text[width - 1 - i] = ((bits >> i) & 1UL) == 1UL ? '1' : '0';
            }
            return new string(text);
        }
    }
}
