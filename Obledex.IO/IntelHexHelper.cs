using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Obledex.IO
{
    /// <summary>
    /// Intel HEX text (":LLAAAATT data CC" records) and the plain hex strings taken from it.
    /// </summary>
    public static class IntelHexHelper
    {
        /// <summary>
        /// The data bytes of all data records (type 00), in file order, as one hex string without
        /// separators; other records and text outside records are left out.
        /// </summary>
        public static string GetDataOnly(string intelHexText)
        {
            StringBuilder data = new StringBuilder();
            foreach (string rawLine in intelHexText.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string line = rawLine.Trim();
                if (line.Length < 11 || line[0] != ':')
                    continue;
                int byteCount = Convert.ToInt32(line.Substring(1, 2), 16);
                if (line.Substring(7, 2) == "00")
                    data.Append(line.Substring(9, byteCount * 2));
            }
            return data.ToString();
        }

        public static byte[] HexStringToByteArray(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return bytes;
        }

        public static byte[] ConvertDataZoneToByteArray(string intelHexText)
        {
            return HexStringToByteArray(GetDataOnly(intelHexText));
        }

        /// <summary>
        /// Finds the pattern in a boot table hex string and reads the bytes it matches as a
        /// little-endian 16-bit value; false when the pattern is not there.
        /// </summary>
        public static bool GetInt16FromTiBootText(string text, string pattern, ref int value)
        {
            Match match = Regex.Match(text, pattern);
            if (!match.Success)
                return false;
            value = BitConverter.ToInt16(HexStringToByteArray(match.Value), 0);
            return true;
        }

        /// <summary>As GetInt16FromTiBootText, for a little-endian 32-bit value.</summary>
        public static bool GetInt32FromTiBootText(string text, string pattern, ref int value)
        {
            Match match = Regex.Match(text, pattern);
            if (!match.Success)
                return false;
            value = BitConverter.ToInt32(HexStringToByteArray(match.Value), 0);
            return true;
        }
    }
}
