using System;
using System.Collections.Generic;

namespace PelreLin.Component.Common.Utils
{
    /// <summary>
    /// Checksums of the data written to files and sent to the controller.
    /// </summary>
    public static class CheckSum
    {
        private static readonly uint[] Crc32Table = CreateCrc32Table();

        private static uint[] CreateCrc32Table()
        {
            var table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint crc = i;
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
                table[i] = crc;
            }
            return table;
        }

        /// <summary>
        /// The CRC-32 (IEEE 802.3) of the data.
        /// </summary>
        public static uint GetCrc32(IEnumerable<byte> data)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in data)
                crc = Crc32Table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return ~crc;
        }

        /// <summary>
        /// The CRC-16 (Modbus: polynomial 0xA001, start 0xFFFF) of the data.
        /// </summary>
        public static ushort GetCrc16(IEnumerable<byte> data)
        {
            return SolsaVel.Common.Utility.DataConvert.CalculateCRCCheckSum(new List<byte>(data));
        }

        /// <summary>
        /// The sum of the data read as unsigned words of wordSize bytes (big-endian unless
        /// littleEndian; a short last word is padded with zeros), kept to 32 bits.
        /// </summary>
        public static uint ToUint(this byte[] data, int wordSize, bool littleEndian = false)
        {
            uint sum = 0;
            for (int i = 0; i < data.Length; i += wordSize)
            {
                uint word = 0;
                for (int j = 0; j < wordSize; j++)
                {
                    int k = littleEndian ? i + wordSize - 1 - j : i + j;
                    word = (word << 8) | (k < data.Length ? data[k] : 0u);
                }
                sum = unchecked(sum + word);
            }
            return sum;
        }

        /// <summary>
        /// The sum of the bytes, kept to 16 bits.
        /// </summary>
        public static ushort To2ByteUShort(this IEnumerable<byte> data)
        {
            ushort sum = 0;
            foreach (byte b in data)
                sum = unchecked((ushort)(sum + b));
            return sum;
        }
    }

    public static class ComputationMethod
    {
        /// <summary>
        /// The diameter of a wheel whose circumference is the given pitch (travel per turn).
        /// </summary>
        public static double PitchToDiameter(double pitch)
        {
            return pitch / Math.PI;
        }

        /// <summary>
        /// The pitch (travel per turn) of a wheel of the given diameter: its circumference.
        /// </summary>
        public static double DiaMeterToPitch(double diameter)
        {
            return diameter * Math.PI;
        }

        /// <summary>
        /// The value limited to the range of an int, so that a conversion to int cannot overflow.
        /// </summary>
        public static double DoubleFitInIntRange(double value)
        {
            return Math.Max(int.MinValue, Math.Min(int.MaxValue, value));
        }

        /// <summary>
        /// The greatest common divisor (Euclid); GCD(0, 0) is 0.
        /// </summary>
        public static ulong GCD(ulong a, ulong b)
        {
            while (b != 0)
            {
                ulong rest = a % b;
                a = b;
                b = rest;
            }
            return a;
        }

        /// <summary>
        /// The fraction numerator/denominator nearest to the value whose terms fit in a uint,
        /// found by continued fractions; e.g. 0.75 gives 3/4.
        /// </summary>
        public static void SplitToFraction(double value, out uint numerator, out uint denominator)
        {
            double x = Math.Abs(value);
            ulong h0 = 0, h1 = 1, k0 = 1, k1 = 0;
            double rest = x;
            for (int i = 0; i < 64; i++)
            {
                double a = Math.Floor(rest);
                if (a > uint.MaxValue)
                    break;
                ulong h2 = (ulong)a * h1 + h0;
                ulong k2 = (ulong)a * k1 + k0;
                if (h2 > uint.MaxValue || k2 > uint.MaxValue)
                    break;
                h0 = h1; h1 = h2; k0 = k1; k1 = k2;
                double frac = rest - a;
                if (frac < 1e-12 || Math.Abs((double)h1 / k1 - x) < 1e-15 * Math.Max(1, x))
                    break;
                rest = 1 / frac;
            }
            if (k1 == 0)
            {
                h1 = 0;
                k1 = 1;
            }
            numerator = (uint)h1;
            denominator = (uint)k1;
        }
    }
}
