using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SolsaVel.Common.Utility.Extension
{
    public static class StringExtension
    {
        public static bool Contains(this string text, string value, StringComparison comparisonType)
        {
            return text.IndexOf(value, comparisonType) >= 0;
        }

        /// <summary>
        /// Reverses the byte order of a hex string, two digits a byte: "1234" gives "3412".
        /// </summary>
        public static string ByteSwap(this string hex)
        {
            var bytes = new List<string>();
            for (var i = 0; i + 1 < hex.Length; i += 2)
            {
                bytes.Add(hex.Substring(i, 2));
            }
            bytes.Reverse();
            return string.Concat(bytes);
        }

        /// <summary>
        /// The parameter numbers of a list such as "1,3,5-7" (commas, semicolons or spaces between
        /// them, a dash for a range).
        /// </summary>
        public static List<uint> SplitParamNoToList(this string text)
        {
            var result = new List<uint>();
            foreach (var item in text.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var range = item.Split('-');
                var first = uint.Parse(range[0].Trim());
                var last = range.Length > 1 ? uint.Parse(range[1].Trim()) : first;
                for (var number = first; number <= last; number++)
                {
                    result.Add(number);
                }
            }
            return result;
        }

        /// <summary>
        /// The float whose IEEE 754 bit pattern the hex string holds, e.g. "3F800000" is 1.
        /// </summary>
        public static float ConvertIEEE754HexStringToFloat(this string hex)
        {
            return BitConverter.ToSingle(BitConverter.GetBytes(Convert.ToUInt32(hex.Trim(), 16)), 0);
        }

        public static double ConvertIEEE754HexStringToDouble(this string hex)
        {
            return BitConverter.Int64BitsToDouble((long)Convert.ToUInt64(hex.Trim(), 16));
        }

        /// <summary>
        /// The hex string of the IEEE 754 bit pattern, e.g. 1f gives "3F800000".
        /// </summary>
        public static string ToIEEE754HexString(this float value)
        {
            return BitConverter.ToUInt32(BitConverter.GetBytes(value), 0).ToString("X8");
        }

        public static string ToIEEE754HexString(this double value)
        {
            return BitConverter.DoubleToInt64Bits(value).ToString("X16");
        }

        /// <summary>
        /// The text as a UTF-8 field of the given byte length, cut or padded with zeros; with
        /// isByteSwap the two bytes of each word change places. Unswapped by default: the axis and cam
        /// decoders (168, 174, 178) read the names back as plain UTF-8.
        /// </summary>
        public static byte[] ConvertToUtf8Bytes(this string text, int length, bool isByteSwap = false)
        {
            byte[] field = new byte[length];
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text ?? string.Empty);
            Array.Copy(bytes, field, Math.Min(bytes.Length, length));
            if (isByteSwap)
            {
                for (int i = 0; i + 1 < length; i += 2)
                {
                    byte b = field[i];
                    field[i] = field[i + 1];
                    field[i + 1] = b;
                }
            }
            return field;
        }

        public static bool HasItem<T>(this IEnumerable<T> items)
        {
            return items != null && items.Any();
        }

        /// <summary>
        /// The bits from..to (both included, 0 = lowest) of the value, shifted down.
        /// </summary>
        public static int GetBitRangeValue(this uint value, int from, int to)
        {
            var width = to - from + 1;
            var mask = width >= 32 ? uint.MaxValue : (1u << width) - 1;
            return (int)((value >> from) & mask);
        }

        public static ulong ReverseBytes(this ulong value)
        {
            return ((ulong)((uint)value).ReverseBytes() << 32) | ((uint)(value >> 32)).ReverseBytes();
        }

        /// <summary>
        /// Each pair of hex digits is one character code.
        /// </summary>
        public static string ConvertHexStringToAsciiString(this string hex)
        {
            var text = new StringBuilder(hex.Length / 2);
            for (int i = 0; i + 1 < hex.Length; i += 2)
            {
                text.Append((char)Convert.ToByte(hex.Substring(i, 2), 16));
            }
            return text.ToString();
        }

        /// <summary>
        /// Six pairs of hex digits joined by ':' or '-', e.g. "00:18:23:0A:BC:01".
        /// </summary>
        public static bool IsValidMacAddress(this string text)
        {
            return text != null && System.Text.RegularExpressions.Regex.IsMatch(text, "^[0-9A-Fa-f]{2}([:-][0-9A-Fa-f]{2}){5}$");
        }

        /// <summary>
        /// The last length characters (the whole text when it is shorter).
        /// </summary>
        public static string Right(this string text, int length)
        {
            return text.Length <= length ? text : text.Substring(text.Length - length);
        }

        /// <summary>
        /// Writes the four octets of a dotted IPv4 address into bytes from offset on.
        /// </summary>
        public static void IpStringToByteArray(this string ip, byte[] bytes, int offset)
        {
            var octets = ip.Split('.');
            for (var i = 0; i < 4; i++)
            {
                bytes[offset + i] = byte.Parse(octets[i]);
            }
        }

        /// <summary>
        /// The words of a hex text, four digits each, the first word first.
        /// </summary>
        public static ushort[] ConvertHexStringToWords(this string hex)
        {
            var words = new List<ushort>();
            var text = hex.Length % 4 == 0 ? hex : hex.PadLeft((hex.Length + 3) / 4 * 4, '0');
            for (int i = 0; i < text.Length; i += 4)
            {
                words.Add(System.Convert.ToUInt16(text.Substring(i, 4), 16));
            }
            return words.ToArray();
        }

        public static string ConvertStringToBase64(this string text)
        {
            return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// The text without the prefix, if it starts with it.
        /// </summary>
        public static string TrimStart(this string text, string prefix)
        {
            return text.StartsWith(prefix, StringComparison.Ordinal) ? text.Substring(prefix.Length) : text;
        }

        /// <summary>
        /// The text without control characters (the zero padding and line breaks of device fields).
        /// </summary>
        public static string RemoveNonPrintableCharacter(this string text)
        {
            return new string(text.Where(c => !char.IsControl(c)).ToArray());
        }

        /// <summary>
        /// The text with its line breaks taken out.
        /// </summary>
        public static string RemoveNewlineCharacter(this string text)
        {
            return text.Replace("\r", string.Empty).Replace("\n", string.Empty);
        }

        /// <summary>
        /// The text AES-encrypted (key: SHA-256 of the key text, IV: MD5 of it) as Base64.
        /// </summary>
        public static bool TryAesEncryptToBase64String(this string text, string key, out string result)
        {
            return TryAes(key, aes => aes.CreateEncryptor(), Encoding.UTF8.GetBytes(text), bytes => Convert.ToBase64String(bytes), out result);
        }

        /// <summary>
        /// The plain text of a Base64 text made by TryAesEncryptToBase64String with the same key.
        /// </summary>
        public static bool TryAesDecryptFromBase64String(this string text, string key, out string result)
        {
            byte[] data;
            try { data = Convert.FromBase64String(text); }
            catch (FormatException) { result = null; return false; }
            return TryAes(key, aes => aes.CreateDecryptor(), data, bytes => Encoding.UTF8.GetString(bytes), out result);
        }

        private static bool TryAes(string key, Func<System.Security.Cryptography.Aes, System.Security.Cryptography.ICryptoTransform> transform, byte[] data, Func<byte[], string> toText, out string result)
        {
            try
            {
                using (var aes = System.Security.Cryptography.Aes.Create())
                using (var sha = System.Security.Cryptography.SHA256.Create())
                using (var md5 = System.Security.Cryptography.MD5.Create())
                {
                    aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
                    aes.IV = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
                    using (var crypto = transform(aes))
                    {
                        result = toText(crypto.TransformFinalBlock(data, 0, data.Length));
                        return true;
                    }
                }
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                result = null;
                return false;
            }
        }
    }

    public static class ByteExtension
    {
        /// <summary>
        /// The bit (0 or 1) at that position.
        /// </summary>
        public static int GetBitFromByte(this byte value, int bit)
        {
            return (value >> bit) & 1;
        }

        /// <summary>
        /// The count bits from the start bit on, as a number.
        /// </summary>
        public static int GetBitFromByteRange(this byte value, int start, int count)
        {
            return (value >> start) & ((1 << count) - 1);
        }

        /// <summary>
        /// Four bytes as a dotted IPv4 address, the first byte first.
        /// </summary>
        public static string IpAddressByteToString(this byte[] bytes)
        {
            return string.Join(".", bytes);
        }

        /// <summary>
        /// Two upper-case hex digits a byte, without separators.
        /// </summary>
        public static string ByteArrayToHexString(this byte[] bytes)
        {
            var text = new StringBuilder(bytes.Length * 2);
            foreach (var b in bytes)
            {
                text.Append(b.ToString("X2"));
            }
            return text.ToString();
        }

        /// <summary>
        /// The bytes cut into pieces of size bytes (the last one may be shorter).
        /// </summary>
        public static List<byte[]> FragmentPacket(this byte[] bytes, uint size)
        {
            var pieces = new List<byte[]>();
            for (long offset = 0; offset < bytes.Length; offset += size)
            {
                var piece = new byte[Math.Min(size, bytes.Length - offset)];
                Array.Copy(bytes, offset, piece, 0, piece.Length);
                pieces.Add(piece);
            }
            return pieces;
        }

        /// <summary>
        /// Swaps the two bytes of each word in place, and returns the same array.
        /// </summary>
        public static byte[] ByteArraySwap(this byte[] bytes)
        {
            for (var i = 0; i + 1 < bytes.Length; i += 2)
            {
                var b = bytes[i];
                bytes[i] = bytes[i + 1];
                bytes[i + 1] = b;
            }
            return bytes;
        }

        /// <summary>
        /// The words (byte pairs) of the data in the opposite order.
        /// </summary>
        public static byte[] WordReverse(this byte[] bytes)
        {
            var result = new byte[bytes.Length];
            for (int i = 0; i + 1 < bytes.Length; i += 2)
            {
                result[bytes.Length - 2 - i] = bytes[i];
                result[bytes.Length - 1 - i] = bytes[i + 1];
            }
            if (bytes.Length % 2 != 0)
                result[0] = bytes[bytes.Length - 1];
            return result;
        }
    }

    /// <summary>
    /// Folder name parts.
    /// </summary>
    public static class FolderExtension
    {
        /// <summary>
        /// The suffix that makes Windows Explorer show a folder as the Windows Security item, so
        /// that its files stay out of the user's sight.
        /// </summary>
        public const string WINDOWS_SECURITY = ".{2559a1f2-21d7-11d4-bdaf-00c04f60b9f0}";
    }
}
