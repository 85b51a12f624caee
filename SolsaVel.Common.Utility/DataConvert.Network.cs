using System.Collections.Generic;

namespace SolsaVel.Common.Utility
{
    public static partial class DataConvert
    {
        /// <summary>
        /// A version held in the last three bytes as "MM.mm.pp" in hex digits, e.g. 0x010700 gives "01.07.00".
        /// </summary>
        public static string GetDdfVersionFromLast3Bytes(long version)
        {
            return string.Format("{0:X2}.{1:X2}.{2:X2}", (version >> 16) & 0xFF, (version >> 8) & 0xFF, version & 0xFF);
        }

        /// <summary>
        /// A version held in four bytes (the AS CPU's BCD version field) as "MM.mm.pp.bb" in hex digits,
        /// e.g. 0x01070003 gives "01.07.00.03".
        /// </summary>
        public static string GetDdfVersionFromLast4Bytes(uint version)
        {
            return string.Format("{0:X2}.{1:X2}.{2:X2}.{3:X2}", (version >> 24) & 0xFF, (version >> 16) & 0xFF, (version >> 8) & 0xFF, version & 0xFF);
        }

        /// <summary>
        /// A function card's firmware version word as "MM.mm" in hex digits: the high byte, then the low byte,
        /// e.g. 0x0107 gives "01.07".
        /// </summary>
        public static string GetFunctionCardVersionFromUshort(ushort version)
        {
            return string.Format("{0:X2}.{1:X2}", (version >> 8) & 0xFF, version & 0xFF);
        }

        /// <summary>
        /// The bytes of the words, the high byte of each word first.
        /// </summary>
        public static List<byte> ConvertWordListToByteList(IEnumerable<ushort> words)
        {
            var bytes = new List<byte>();
            foreach (var word in words)
            {
                bytes.Add((byte)(word >> 8));
                bytes.Add((byte)(word & 0xFF));
            }
            return bytes;
        }

        /// <summary>
        /// The LRC of the data: the bytes taken two at a time as words (first byte high), summed,
        /// and the two's complement of the 16-bit sum, so that sum plus LRC is 0 mod 65536.
        /// </summary>
        public static ushort CalculateLRCCheckSum(byte[] bytes)
        {
            ushort sum = 0;
            for (var i = 0; i + 1 < bytes.Length; i += 2)
            {
                sum = (ushort)(sum + ((bytes[i] << 8) | bytes[i + 1]));
            }
            return (ushort)(~sum + 1);
        }
    }
}
