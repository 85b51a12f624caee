/*
 * Converts between ESI text and typed values: XML tag lookup, flag letters, type code names and
 * byte lengths, and the hex, decimal and byte-array forms of numeric data. Every member is static
 * and no state is shared, so the calls can come in any order. Type names such as USINT, UINT or
 * DINT choose the branch in GetValueFromDataType, GetReverseFromDataType and HexStringtoDecString.
 * The numeric codes used by ConvertDatatypeFromUshortToString and GetByteDataLengthByDataType form
 * one table split over two switches. Type strings are compared case-sensitively and must not be
 * null; a name that matches nothing gives a raw string, an empty string, false or zero.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using SolsaVel.Common.Communication;

namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    public class Utility
    {
        /// <summary>
        /// Runs tag as an XPath query relative to xn and returns the InnerText of the first match.
        /// An element that exists but is empty gives an empty string; defaultString comes back only
        /// when nothing matches.
        /// </summary>
        public static string GetInnerTextByTagName(XmlElement xn, string tag, string defaultString)
        {
            var msg = xn.SelectSingleNode(tag);
            if (msg != null) { return msg.InnerText; }
            return defaultString;
        }

        /// <summary>
        /// Returns the enum name of flag, so Rw gives "Rw"; a value outside the three members
        /// leaves the empty string in place.
        /// </summary>
        public static string CreateFlagsAccess(Access flag)
        {
            string get_access_string = string.Empty;

            switch (flag)
            {
                case Access.Ro:
                    get_access_string = Access.Ro.ToString();
                    break;

                case Access.Rw:
                    get_access_string = Access.Rw.ToString();
                    break;

                case Access.Wo:
                    get_access_string = Access.Wo.ToString();
                    break;
            }

            return get_access_string;
        }

        /// <summary>
        /// Writes the mapping as a short letter code, so TxOrRxPdo gives "TR"; an undefined enum
        /// value falls through to the empty string.
        /// </summary>
        public static string CreateFlagsMapping(PdoMapping flag)
        {
            switch (flag)
            {
                case PdoMapping.None: return "N";
                case PdoMapping.TxPdo: return "T";
                case PdoMapping.RxPdo: return "R";
                case PdoMapping.TxOrRxPdo: return "TR";
            }
            return string.Empty;
        }

        /// <summary>
        /// Turns hex data text into a boxed value whose runtime type follows dataType. One-byte
        /// types give a byte or sbyte; longer types give UInt16/Int16, UInt32/Int32 or UInt64/Int64
        /// after BeforeConnvertData widens the bytes, so callers must unbox by the same dataType.
        /// When no bytes are parsed, unsigned types fall back to all ones, SINT to 0x7F and the
        /// other signed types to -1. The arguments come in the order (dataType, data), the reverse
        /// of GetReverseFromDataType.
        /// </summary>
        public static object GetValueFromDataType(string dataType, string data)
        {
            // The branches below treat a null or empty byte array from
            // DataHandling.StringToByteArray as missing data and use their fallback value.
            byte[] value = DataHandling.StringToByteArray(data);

            // Equals is case-sensitive, so "usint" matches no branch and comes back as the raw
            // data string.
            if (dataType.Equals("USINT") || dataType.Equals("BYTE"))
            {
                if (value != null && value.Length >= 1)
                {
                    // Only the first byte is used, even when more bytes were parsed.
                    return value[0];
                }
                else
                {
                    return (byte)0xFF;
                }
            }
            //2byte
            else if (dataType.Equals("UINT") || dataType.Equals("WORD"))
            {
                // Example on a little-endian host: bytes {0x34, 0x12} become 0x1234, and the
                // single byte {0x05} is zero-padded to {0x05, 0x00}, giving 5.
                byte[] val = BeforeConnvertData(2, false, value);
                if (val != null) { return BitConverter.ToUInt16(val, 0); }
                return (ushort)0xFFFF;
            }
            //4byte
            else if (dataType.Equals("UINT24") || dataType.Equals("UDINT") ||
                dataType.Equals("DWORD"))
            {
                byte[] val = BeforeConnvertData(4, false, value);
                if (val != null) { return BitConverter.ToUInt32(val, 0); }
                return 0xFFFFFFFF;
            }
            //8byte
            else if (dataType.Equals("UINT40") || dataType.Equals("UINT48") || dataType.Equals
                        ("UINT56") || dataType.Equals("ULINT"))
            {
                byte[] val = BeforeConnvertData(8, false, value);
                if (val != null) { return BitConverter.ToUInt64(val, 0); }
                return 0xFFFFFFFFFFFFFFFF;
            }
            else if (dataType.Equals("BOOL"))  //前面處理過會回傳true或false 
            {
                return data;
            }
            //BOOL應該只有1或0
            else if (dataType.Equals("SINT"))
            {
                if (value != null && value.Length >= 1)
                {
                    // The byte is reinterpreted as signed, so 0xFF gives -1.
                    return (sbyte)value[0];
                }
                else
                {
                    return (sbyte)0x7F;
                }
            }//2byte
            else if (dataType.Equals("INT"))
            {
                // Signed widening carries the sign: one byte {0xFE} becomes {0xFE, 0xFF}, which
                // reads as -2 on a little-endian host.
                byte[] val = BeforeConnvertData(2, true, value);
                if (val != null) { return BitConverter.ToInt16(val, 0); }
                return -1;
            }
            //4byte
            else if (dataType.Equals("INT24") || dataType.Equals("DINT"))
            {
                // INT24 shares the four-byte path, so the bytes {0x00, 0x00, 0x80} sign-fill to
                // {0x00, 0x00, 0x80, 0xFF} and give -8388608.
                byte[] val = BeforeConnvertData(4, true, value);
                if (val != null) { return BitConverter.ToInt32(val, 0); }
                return -1;
            }
            //8byte
            else if (dataType.Equals("INT40") || dataType.Equals("INT48") || dataType.Equals
                        ("INT56") || dataType.Equals("LINT"))
            {
                byte[] val = BeforeConnvertData(8, true, value);
                if (val != null) { return BitConverter.ToInt64(val, 0); }
                return -1;
            }
            else
            {
                // Unlisted names, REAL, LREAL and STRING among them, come back as the untouched
                // data string.
                return data;
            }
        }

        /// <summary>
        /// Turns a value string back into padded uppercase hex for dataType. Unsigned types read
        /// data as hex and signed types read it as decimal; in both groups, multi-byte values pass
        /// through DataHandling.ReverseBytes before formatting. A value too large for the type
        /// becomes zero digits for unsigned types but the bare string "0" for signed ones. Only
        /// OverflowException is caught, so malformed text throws FormatException. Unlisted types
        /// return the empty string.
        /// </summary>
        public static string GetReverseFromDataType(string data, string dataType)
        {
            if (dataType.Equals("USINT") || dataType.Equals("BYTE"))
            {
                byte val = 0;
                try
                {
                    val = Convert.ToByte(data, 16);
                }
                catch (OverflowException)
                {
                    val = 0;
                }

                string s = val.ToString("X");
                // Example: data "A" parses to 10 and formats as "A", then is padded to "0A"; a
                // single byte gets no reversal.
                return s.PadLeft(2, '0');
            }//1byte
            else if (dataType.Equals("UINT") || dataType.Equals("WORD"))
            {
                ushort val = 0;
                try
                {
                    val = Convert.ToUInt16(data, 16);
                }
                catch (OverflowException)
                {
                    val = 0;
                }
                // PadLeft puts back the leading zeros that ToString("X") drops, keeping four hex
                // digits for two bytes.
                return DataHandling.ReverseBytes(val).ToString("X").PadLeft(4, '0');
            }//2byte
            else if (dataType.Equals("UINT24") || dataType.Equals("UDINT") || dataType.Equals
                        ("DWORD"))
            {
                uint val = 0;
                try
                {
                    val = Convert.ToUInt32(data, 16);
                }
                catch (OverflowException)
                {
                    val = 0;
                }
                // UINT24 shares this four-byte branch, so it also gets eight hex digits.
                return DataHandling.ReverseBytes(val).ToString("X").PadLeft(8, '0');
            }//4byte
            else if (dataType.Equals("UINT40") || dataType.Equals("UINT48") || dataType.Equals
                        ("UINT56") || dataType.Equals("ULINT"))
            {
                ulong val = 0;
                try
                {
                    val = Convert.ToUInt64(data, 16);
                }
                catch (OverflowException)
                {
                    val = 0;
                }
                return DataHandling.ReverseBytes(val).ToString("X").PadLeft(16, '0');
            }//8byte
            else if (dataType.Equals("BOOL"))  //前面處理過僅有 true或false 
            {
                // Only the exact text "1" gives "1"; "true" and any other text give "0".
                if (data == "1") { return "1"; }
                return "0";
            }//BOOL應該只有1或0
            else if (dataType.Equals("SINT"))
            {
                sbyte val = 0;
                try
                {
                    // This is a decimal parse: "-1" gives sbyte -1, which formats as "FF".
                    val = Convert.ToSByte(data);
                }
                catch (OverflowException)
                {
                    return "0";
                }
                return val.ToString("X").PadLeft(2, '0');
            }//1byte
            else if (dataType.Equals("INT"))
            {
                short val = 0;
                try
                {
                    val = Convert.ToInt16(data);
                }
                catch (OverflowException)
                {
                    return "0";
                }
                // The cast keeps the two's-complement bits, so -2 becomes 0xFFFE before
                // ReverseBytes.
                return DataHandling.ReverseBytes((UInt16)val).ToString("X").PadLeft(4, '0'
                    );
            }//2byte
            else if (dataType.Equals("INT24") || dataType.Equals("DINT"))
            {
                Int32 val = 0;
                try
                {
                    val = Convert.ToInt32(data);
                }
                catch (OverflowException)
                {
                    return "0";
                }
                return DataHandling.ReverseBytes((UInt32)val).ToString("X").PadLeft(8, '0'
                    );
            }//3,4byte
            else if (dataType.Equals("INT40") || dataType.Equals("INT48") || dataType.Equals
                        ("INT56") || dataType.Equals("LINT"))
            {
                Int64 val = 0;
                try
                {
                    val = Convert.ToInt64(data);
                }
                catch (OverflowException)
                {
                    return "0";
                }
                return DataHandling.ReverseBytes((UInt64)val).ToString("X").PadLeft(16, '0'
                    );
            }//5,6,7,8byte
            // REAL, LREAL, STRING and any other unlisted names end here.
            return string.Empty;
        }
        /// <summary>
        /// handelData
        /// </summary>
        public static string ConvertDatatypeFromUshortToString(ushort dataType)
        {
            // Maps a numeric type code to its type name, for example 0x0006 to "UINT" and 0x0010
            // to "INT24"; an unknown code gives the empty string. GetByteDataLengthByDataType
            // switches on the same set of codes, so add new codes to both.
            try
            {
                switch (dataType)
                {
                    case (0x0001):  //bit
                        return "BOOL";
                    case (0x001E):
                        return "BYTE";
                    case (0x001F):
                        return "WORD";
                    case (0x0020):
                        return "DWORD";
                    case (0x0030):
                        return "BIT1";
                    case (0x0031):
                        return "BIT2";
                    case (0x0032):
                        return "BIT3";
                    case (0x0033):
                        return "BIT4";
                    case (0x0034):
                        return "BIT5";
                    case (0x0035):
                        return "BIT6";
                    case (0x0036):
                        return "BIT7";
                    case (0x0037):
                        return "BIT8";
                    case (0x002D):
                        return "BITARR8";
                    case (0x002E):
                        return "BITARR16";
                    case (0x002F):
                        return "BITARR32";
                    //signed byte
                    case (0x0002):
                        return "SINT";
                    case (0x0003):
                        return "INT";
                    case (0x0010):
                        return "INT24";
                    case (0x0004):
                        return "DINT";
                    case (0x0012):
                        return "INT40";
                    case (0x0013):
                        return "INT48";
                    case (0x0014):
                        return "INT56";
                    case (0x0015):
                        return "LINT";
                    //unsigned
                    case (0x0005):
                        return "USINT";
                    case (0x0006):
                        return "UINT";
                    case (0x0016):
                        return "UINT24";
                    case (0x0007):
                        return "UDINT";
                    case (0x0018):
                        return "UINT40";
                    case (0x0019):
                        return "UINT48";
                    case (0x001A):
                        return "UINT56";
                    case (0x001B):
                        return "ULINT";
                    //實數
                    case (0x0008):
                        return "REAL";
                    case (0x0011):
                        return "LREAL";
                    //GUID  global unique id
                    case (0x001D):
                        return "GUID";
                    //string strandard 16 bytes,使用ANSI字元串
                    case (0x0009):
                        return "STRING";
                    default:
                        return string.Empty;
                }
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Copies the first length bytes of data into a new array and passes that copy to
        /// DataHandling.ReverseBytes, so data itself is not passed on. length must lie between 0
        /// and data.Length, or Array.Copy throws.
        /// </summary>
        public static byte[] ReverseByteArray(int length, byte[] data)
        {
            //做動態的原因: data[] dataType的長度 和  InitCmdLength的長度 是不一樣的
            //dataType可能是 int16 但 寫入的值 有時候 int8(00)就有可能
            byte[] trans = new byte[length];
            Array.Copy(data, 0, trans, 0, length);
            trans = SolsaVel.Common.Communication.DataHandling.ReverseBytes(trans);
            return trans;
        }

        /// <summary>
        /// Gives the byte size for a type code, for example 0x0010 (INT24) gives 3. BIT1 through
        /// BIT8 and BITARR8 each take one byte. An unknown code gives 0, so a caller can't count on
        /// a positive length.
        /// </summary>
        public static int GetByteDataLengthByDataType(ushort dataType)
        {
            switch (dataType)
            {
                case (0x0001):  //bit
                    return 1;//幾乎大寫的都是沒有顯示長度的, Hex顯示資料就可以知道他是幾個bytes了
                case (0x001E):
                    return 1;
                case (0x001F):
                    return 2;
                case (0x0020):
                    return 4;
                //bits
                case (0x0030):
                    return 1;
                case (0x0031):
                    return 1;
                case (0x0032):
                    return 1;
                case (0x0033):
                    return 1;
                case (0x0034):
                    return 1;
                case (0x0035):
                    return 1;
                case (0x0036):
                    return 1;
                case (0x0037):
                    return 1;
                case (0x002D):
                    return 1;
                case (0x002E):
                    return 2;
                case (0x002F):
                    return 4;
                //有正負數的資料
                case (0x0002):
                    return 1;
                case (0x0003):
                    return 2;
                case (0x0010):
                    return 3;
                case (0x0004):
                    return 4;
                case (0x0012):
                    return 5;
                case (0x0013):
                    return 6;
                case (0x0014):
                    return 7;
                case (0x0015):
                    return 8;
                //無正負數 只有正數 的資料
                case (0x0005):
                    return 1;
                case (0x0006):
                    return 2;
                case (0x0016):
                    return 3;
                case (0x0007):
                    return 4;
                case (0x0018):
                    return 5;
                case (0x0019):
                    return 6;
                case (0x001A):
                    return 7;
                case (0x001B):
                    return 8;
                //實數
                case (0x0008):
                    return 4;
                case (0x0011):
                    return 8;
                //GUID  global unique id
                case (0x001D):
                    return 16;
                //string strandard 16 bytes,使用ANSI字元串
                case (0x0009):
                    return 16;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// PDO的TYPE,有些是別名,要用別名去抓上個型態
        /// </summary>
        public static bool IsDataType(string dataType)
        {
            // Returns true only for the signed names SINT through LINT and for BOOL, matched
            // exactly and case-sensitively; unsigned names such as UINT return false. The
            // parentheses in the pattern form a capture group, not literal brackets, so any name
            // that starts with STRING and has at least one more character, such as "STRING(10)",
            // returns false here whatever its letter case.
            Match rex = Regex.Match(dataType, @"^STRING((.+))$", RegexOptions.IgnoreCase);
            if (rex.Success) { return false; }

            switch (dataType)
            {
                //有正負數
                case "SINT":
                    return true;
                case "INT":
                    return true;
                case "INT24":
                    return true;
                case "DINT":
                    return true;
                case "INT40":
                    return true;
                case "INT48":
                    return true;
                case "INT56":
                    return true;
                case "LINT":
                    return true;
                //BOOL
                case "BOOL":
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Picks a code by the first substring found, checked in this order: BYTE or USINT, UINT,
        /// SINT, UDINT, DINT, then any INT; a name with none of these gives 0. The order matters
        /// because "USINT" contains "SINT" and "DINT" contains "INT", so those names are caught by
        /// the earlier checks. For example, "UINT24" gives 0x0B. The match is case-sensitive.
        /// </summary>
        public static UInt16 IsARRAYBaceType(string dataType)
        {
            if (dataType.Contains("BYTE") || dataType.Contains("USINT")) { return 0x000A; }
            else if (dataType.Contains("UINT")) { return 0x0B; }
            else if (dataType.Contains("SINT")) { return 0x0261; }
            else if (dataType.Contains("UDINT")) { return 0x0263; }
            else if (dataType.Contains("DINT")) { return 0x0262; }
            else if (dataType.Contains("INT")) { return 0x0260; }
            else { return 0x00; }
        }

        /// <summary>
        /// Reads a number written in decimal, or in hex when it starts with '#': "#1A" becomes
        /// "01A" and returns 26, and "26" also returns 26. The added leading zero lets a lone "#"
        /// parse as 0. An empty or all-blank string throws at str[0], and a negative decimal value
        /// throws from ulong.Parse.
        /// </summary>
        public static ulong ParseHexDecValue(string str)
        {
            str = str.Trim();
            if (str[0] == '#')
            {
                str = str.Replace("#", string.Empty);
                str = "0" + str;
                return Convert.ToUInt64(str, 16);
            }
            else
            {
                return ulong.Parse(str);
            }
        }

        /// <summary>
        /// Makes the same '#' check, but turns a hex value into decimal text for dataType through
        /// HexStringtoDecString; decimal input comes back unchanged. Hex that doesn't fit the type
        /// or doesn't parse gives null instead of throwing.
        /// </summary>
        public static string ParseHexDecValue(string str, string dataType)
        {
            str = str.Trim();
            if (str[0] == '#')
            {
                str = str.Replace("#", string.Empty);
                str = "0" + str;
                str = HexStringtoDecString(str, dataType);
                return str;
            }
            else
            {
                return str;
            }
        }

        /// <summary>
        /// Gives 1 for "true" in any letter case or for exactly "1"; every other string, including
        /// "0", "yes" and blanks, gives 0. A null str throws at ToUpper.
        /// </summary>
        public static uint ParseBoolean(string str)
        {
            if (str.ToUpper().Equals("TRUE") || str.Equals("1"))
            { return 1; }
            else
            { return 0; }
        }

        /// <summary>
        /// Rewrites hex text as decimal text for dataType. The unsigned chain, the signed chain and
        /// the STRING check are separate if statements, and no type name matches more than one
        /// branch, so the result comes from a single branch or stays empty when none match. Signed
        /// types read the hex as a two's-complement bit pattern, so "0FFFF" as INT gives "-1". A
        /// value too wide for the type and malformed text both return null.
        /// </summary>
        private static string HexStringtoDecString(string data, string dataType)
        {
            string hexstr = string.Empty;
            try
            {
                if (dataType.Equals("USINT") || dataType.Equals("BYTE"))
                {
                    hexstr = Convert.ToByte(data, 16).ToString();
                }
                else if (dataType.Equals("UINT") || dataType.Equals("WORD"))
                {
                    hexstr = Convert.ToUInt16(data, 16).ToString();
                }
                else if (dataType.Equals("UINT24") || dataType.Equals("UDINT") || dataType.Equals
                            ("DWORD"))
                {
                    hexstr = Convert.ToUInt32(data, 16).ToString();
                }
                else if (dataType.Equals("UINT40") || dataType.Equals("UINT48") || dataType.Equals
                            ("UINT56") || dataType.Equals("ULINT"))
                {
                    hexstr = Convert.ToUInt64(data, 16).ToString();
                }
                //全負數範圍
                if (dataType.Equals("SINT"))
                {
                    hexstr = Convert.ToSByte(data, 16).ToString();
                }
                else if (dataType.Equals("INT"))
                {
                    hexstr = Convert.ToInt16(data, 16).ToString();
                }
                else if (dataType.Equals("INT24") || dataType.Equals("DINT"))
                {
                    hexstr = Convert.ToInt32(data, 16).ToString();
                }
                else if (dataType.Equals("INT40") || dataType.Equals("INT48") || dataType.Equals
                            ("INT56") || dataType.Equals("LINT"))
                {
                    hexstr = Convert.ToInt64(data, 16).ToString();
                }
                //STRING
                if (dataType.Contains("STRING"))
                {
                    byte[] value = DataHandling.StringToByteArray(data);
                    // The parsed bytes are read as ASCII and NUL characters at either end are
                    // trimmed, so a zero-padded field comes back as its text alone.
                    hexstr = System.Text.Encoding.ASCII.GetString(value).Trim('\0');
                }
            }
            catch (OverflowException)
            {
                return null;  //整個範圍都沒有設定 , 如果type不一樣引發的錯誤
            }
            catch (FormatException)
            {
                return null;  //字串轉不出數值
            }
            return hexstr;
        }

        /// <summary>
        /// 2019/5/31 ADD for change initdata when the length have difference
        /// </summary>
        private static byte[] BeforeConnvertData(uint byteLen, bool signed, byte[] rawValue)
        {
            // Widens rawValue into an array of byteLen bytes for BitConverter. Null or empty
            // input, or a byteLen above 8, returns null, which the callers turn into their
            // fallback values.
            if (rawValue == null || rawValue.Length < 1 || byteLen > 8) { return null; }

            byte[] trans = new byte[byteLen];
            // For signed types the last raw byte is taken as the most significant. When its top
            // bit is set, the whole buffer is first filled with 0xFF so the copied bytes are
            // sign-extended; for example, {0x80} for INT becomes {0x80, 0xFF}, which is -128.
            if (signed && (rawValue[rawValue.Length - 1] & 0x80) != 0)
            {
                for (int i = 0; i < byteLen; i++)
                {
                    trans[i] = 0xFF;
                }
            }
            // Copies from the start, at most byteLen bytes: raw bytes past byteLen are dropped,
            // and shorter input keeps the zero or 0xFF fill in its upper bytes.
            System.Buffer.BlockCopy(rawValue, 0, trans, 0, Math.Min(rawValue.Length,
                                    (int)byteLen));
            return trans;
        }
    }
}
