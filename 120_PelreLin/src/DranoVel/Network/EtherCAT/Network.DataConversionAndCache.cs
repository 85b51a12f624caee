/*
 * Converts hex-encoded values into typed numbers according to a type name such as UINT or DINT,
 * and keeps a small file cache of byte arrays or strings. GetValueFromDataType splits the hex text
 * into bytes with StringToByteArray, then BeforeConnvertData pads and sign-extends them to the
 * width BitConverter needs. The cache helpers are static and separate from the conversion path;
 * TryReadCache reads back what WriteCache wrote with the same type.
 */
using SolsaVel.Network.Structure;
using System;
using System.Collections.ObjectModel;
using System.IO;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    public partial class Network : NetworkBase
    {
        /// <summary>
        /// Returns a boxed value whose type follows the type name, e.g. "0180" as INT gives bytes
        /// 01 80, read on a little-endian machine as 0x8001 = -32767. Unconvertible data gives the
        /// type's MaxValue, or a boxed Int32 -1 for signed multi-byte types; BOOL, unknown names
        /// and any exception yield the original string.
        /// </summary>
        private Object GetValueFromDataType(String dataType, String rawData)
        {
            try
            {
                // Null or non-hex text throws here, and the empty catch below turns that into
                // returning rawData.
                Byte[] data = StringToByteArray(rawData);
                if (dataType.Equals("USINT") || dataType.Equals("BYTE"))
                {
                    if (data != null && data.Length >= 1)
                        return data[0];
                    return Byte.MaxValue;
                }
                if (dataType.Equals("UINT") || dataType.Equals("WORD"))
                {
                    var normalizedData = BeforeConnvertData(2, false, data);
                    if (normalizedData != null)
                        return BitConverter.ToUInt16(normalizedData, 0);
                    return UInt16.MaxValue;
                }
                // UINT24 is widened to four bytes; missing high bytes stay zero.
                if (dataType.Equals("UINT24") || dataType.Equals("UDINT") || dataType.Equals("DWORD"))
                {
                    var normalizedData = BeforeConnvertData(4, false, data);
                    if (normalizedData != null)
                        return BitConverter.ToUInt32(normalizedData, 0);
                    return UInt32.MaxValue;
                }
                if (dataType.Equals("UINT40") || dataType.Equals("UINT48") || dataType.Equals("UINT56") || dataType.Equals("ULINT"))
                {
                    var normalizedData = BeforeConnvertData(8, false, data);
                    if (normalizedData != null)
                        return BitConverter.ToUInt64(normalizedData, 0);
                    return UInt64.MaxValue;
                }
                if (dataType.Equals("BOOL"))
                {
                    return rawData;
                }
                if (dataType.Equals("SINT"))
                {
                    if (data != null && data.Length >= 1)
                        return (SByte)data[0];
                    return SByte.MaxValue;
                }
                if (dataType.Equals("INT"))
                {
                    var normalizedData = BeforeConnvertData(2, true, data);
                    if (normalizedData != null)
                        return BitConverter.ToInt16(normalizedData, 0);
                    return -1;
                }
                if (dataType.Equals("INT24") || dataType.Equals("DINT"))
                {
                    var normalizedData = BeforeConnvertData(4, true, data);
                    if (normalizedData != null)
                        return BitConverter.ToInt32(normalizedData, 0);
                    return -1;
                }
                if (dataType.Equals("INT40") || dataType.Equals("INT48") || dataType.Equals("INT56") || dataType.Equals("LINT"))
                {
                    var normalizedData = BeforeConnvertData(8, true, data);
                    if (normalizedData != null)
                        return BitConverter.ToInt64(normalizedData, 0);
                    return -1;
                }
            }
            catch
            {
            }
            return rawData;
        }

        /// <summary>
        /// Trailing whitespace is dropped and an odd length gets a leading zero, so "ABC" becomes
        /// "0ABC" and yields {0x0A, 0xBC}; bytes keep the text's order.
        /// </summary>
        private Byte[] StringToByteArray(String hexStr)
        {
            hexStr = hexStr.TrimEnd();
            if (hexStr.Length % 2 != 0)
                hexStr = "0" + hexStr;
            Int32 numberChars = hexStr.Length;
            Byte[] bytes = new Byte[numberChars / 2];
            for (Int32 i = 0; i < numberChars; i += 2)
            {
                bytes[i / 2] = Convert.ToByte(hexStr.Substring(i, 2), 16);
            }
            return bytes;
        }

        /// <summary>
        /// Builds exactly byteLen bytes with the first input byte as least significant. When signed
        /// and the last input byte has its top bit set, the buffer starts as 0xFF so copied bytes
        /// are sign-extended: {0xFF} for INT becomes {0xFF, 0xFF}, read as -1. Longer input is cut
        /// to its first byteLen bytes; null, empty or widths over 8 return null.
        /// </summary>
        private Byte[] BeforeConnvertData(UInt32 byteLen, bool signed, Byte[] rawValue)
        {
            if (rawValue == null || rawValue.Length < 1 || byteLen > 8)
                return null;
            var normalizedValue = new Byte[byteLen];
            if (signed && ((rawValue[rawValue.Length - 1] & 0x80) != 0))
            {
                for (Int32 i = 0; i < byteLen; ++i)
                    normalizedValue[i] = 0xff;
            }
            Buffer.BlockCopy(rawValue, 0, normalizedValue, 0, Math.Min(rawValue.Length, (Int32)byteLen));
            return normalizedValue;
        }
        /// <summary>
        /// The read-only wrapper keeps derived classes from changing the four shared default
        /// values.
        /// </summary>
        protected static readonly ReadOnlyCollection<UInt32> DEFAULT_CYCLE_TIMES = new ReadOnlyCollection<UInt32>(new UInt32[] { 500, 1000, 2000, 3000 });

        /// <summary>
        /// Only byte[] and string are supported; Convert.ChangeType hands back the same object
        /// because its type already matches T. A missing file or any other T gives default(T) and
        /// false; I/O errors are not caught.
        /// </summary>
        internal static bool TryReadCache<T>(string cacheFile, out T value)
        {
            if (File.Exists(cacheFile))
            {
                if (typeof(T) == typeof(byte[]))
                {
                    var cacheData = File.ReadAllBytes(cacheFile);
                    value = (T)Convert.ChangeType(cacheData, typeof(T));
                    return true;
                }
                if (typeof(T) == typeof(string))
                {
                    var cacheData = File.ReadAllText(cacheFile);
                    value = (T)Convert.ChangeType(cacheData, typeof(T));
                    return true;
                }
            }
            value = default(T);
            return false;
        }

        /// <summary>
        /// Creates or overwrites the file; any other T is ignored without error.
        /// </summary>
        internal static void WriteCache<T>(string cacheFile, T value)
        {
            if (typeof(T) == typeof(byte[]))
            {
                File.WriteAllBytes(cacheFile, value as byte[]);
            }
            else if (typeof(T) == typeof(string))
            {
                File.WriteAllText(cacheFile, value as string);
            }
        }

        /// <summary>
        /// Explicit integer values fix each state's number for casts to and from int.
        /// </summary>
        public enum StateType : int
        {
            Normal = 0,
            Scan_Start = 1,
            Scan_End = 2,
            // The network changed by a scan of the main application's network view (098).
            Change = 3
        }
    }
}
