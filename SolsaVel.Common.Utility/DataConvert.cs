using System.Collections.Generic;
using System.Globalization;
using SolsaVel.Common.Utility.Extension;

namespace SolsaVel.Common.Utility
{
    public static partial class DataConvert
    {
        /// <summary>
        /// The bytes of a hex string, two digits a byte.
        /// </summary>
        public static byte[] HexStringToByteArray(string hex) => hex.ConvertHexStringToBytes();

        /// <summary>
        /// A firmware or DDF version word as "MM.mm.pp": the high nibble, the middle byte and the
        /// low nibble in hex digits, e.g. 0x1070 gives "01.07.00".
        /// </summary>
        public static string GetDdfVersionFromLast2Bytes(int version)
        {
            return string.Format("{0:X2}.{1:X2}.{2:X2}", (version >> 12) & 0xF, (version >> 4) & 0xFF, version & 0xF);
        }

        /// <summary>
        /// The version word of a "MM.mm.pp" text (see GetDdfVersionFromLast2Bytes); a description
        /// file's "MM.mm" (FWVer) has patch 0.
        /// </summary>
        public static int GetDdfVersionFromString(string version)
        {
            var parts = version.Split('.');
            return ((int.Parse(parts[0], NumberStyles.HexNumber) & 0xF) << 12)
                | ((int.Parse(parts[1], NumberStyles.HexNumber) & 0xFF) << 4)
                | (parts.Length > 2 ? int.Parse(parts[2], NumberStyles.HexNumber) & 0xF : 0);
        }

        /// <summary>
        /// The CRC-16 (Modbus: polynomial 0xA001 reflected, start 0xFFFF) of the bytes.
        /// </summary>
        public static ushort CalculateCRCCheckSum(List<byte> data)
        {
            ushort crc = 0xFFFF;
            foreach (var b in data)
            {
                crc ^= b;
                for (var i = 0; i < 8; i++)
                {
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            return crc;
        }

        /// <summary>
        /// The network address of the IPv4 address under the subnet mask, e.g. "192.168.1.0".
        /// </summary>
        public static string GetSubnetString(string ipAddress, string subnetMask)
        {
            return (ipAddress.IpAddressStringToUint() & subnetMask.IpAddressStringToUint()).ToIpAddressString();
        }

        /// <summary>
        /// The tag data type of a value of this many bits: BOOL, WORD, DWORD, else an array of words.
        /// </summary>
        public static string ConvertBitLengthToIspTagDataType(int bitLength)
        {
            if (bitLength <= 1)
                return "BOOL";
            if (bitLength <= 16)
                return "WORD";
            if (bitLength <= 32)
                return "DWORD";
            return string.Format("ARRAY [{0}] OF WORD", (bitLength + 15) / 16);
        }
    }
}
