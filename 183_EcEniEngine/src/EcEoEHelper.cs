/*
 * Static helpers for six-byte MAC addresses. One helper fills selected bytes of a caller-supplied
 * array from a 32-bit address. The other two convert between the byte array and text made of six
 * space-separated two-digit hex values. MacAddressFromString accepts the text that
 * MacAddressToString writes, so a value survives a round trip.
 */
using System;
using System.Xml.XPath;
using System.Globalization;
using DraneZa;

namespace EcEniEngine
{
    public class EcEoEHelper
    {
        #region Methods

        /// <summary>
        /// Writes into the caller's array instead of allocating one. Bytes 1 to 3 are not touched
        /// and keep whatever the caller put there. Only the low 16 bits of physAddr are used:
        /// 0x00011234 gives byte 4 = 0x12 and byte 5 = 0x34.
        /// </summary>
        public static void GenerateDefaultMacAddress(UInt32 physAddr, Byte[] macAddress)
        {
            // check argument
            if (DraneZa.Logger.InternalError.AssertArgument(macAddress != null && macAddress.Length == 6, "EcEoEHelper: macAddress is invalid"))
            {
                return;
            }

            macAddress[0] = 0x02;
            macAddress[4] = (byte)((physAddr & 0x0000FF00) >> 8);
            macAddress[5] = (byte)(physAddr & 0x000000FF);
        }

        public static String MacAddressToString(Byte[] macAddress)
        {
            // check argument
            if (DraneZa.Logger.InternalError.AssertArgument(macAddress != null && macAddress.Length == 6, "EcEoEHelper: macAddress is invalid"))
            {
                return "";
            }

            // Each byte becomes two upper-case hex digits, so {0x02,0,0,0,0x12,0x34} gives "02 00
            // 00 00 12 34".
            String result = String.Format("{0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2}", 
                macAddress[0],
                macAddress[1],
                macAddress[2],
                macAddress[3],
                macAddress[4],
                macAddress[5]);

            return result;
        }

        public static Byte[] MacAddressFromString(String macAddressAsString)
        {
            // check argument
            if (DraneZa.Logger.InternalError.AssertArgument((!String.IsNullOrEmpty(macAddressAsString)), "EcEoEHelper: macAddressAsString is null"))
            {
                return null;
            }

            Byte[] result = new byte[6];
            // Tokens that are not hex are skipped and leave 0 in that byte. Extra spaces are
            // skipped, and tokens beyond the sixth are ignored.
            String[] split = macAddressAsString.Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            for(int i=0; i < split.Length && i < result.Length; i++)
            {
                UInt32 currentByte;
                // AllowHexSpecifier takes bare hex digits such as "1A". A token with a "0x" prefix
                // fails to parse and leaves its byte at 0.
                if (UInt32.TryParse(split[i], NumberStyles.AllowHexSpecifier, null, out currentByte))
                {
                    result[i] = (Byte)(currentByte);
                }
            }
            return result;
        }

        #endregion Methods
    }
}
