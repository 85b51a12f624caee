/*
 * Converts numeric text between binary, octal, signed and unsigned decimal and hexadecimal, and
 * converts between that text, floating-point text or ASCII text and raw byte arrays of 16, 32 or
 * 64-bit values. Most methods share one Try shape: the work runs inside try, any exception is
 * swallowed, and the out value falls back to "0" or null with a false result.
 * TryStringConvertByFormat links the byte-array methods: it turns the input into bytes, from a 2#,
 * 10# or 16# literal or else by the old format, then renders those bytes in the new format. The
 * only shared state is the culture for floating-point text.
 */
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace PelreLin.DranoVel.Programming.Utility.Conversion
{
    /// <summary>
    /// Every member is static and no instance state exists, so calls need no setup and do not
    /// depend on each other's order. The class is public and not sealed, so a derived class can
    /// reach the protected culture field.
    /// </summary>
    public class Conversion
    {
        /// <summary>
        /// Group separator checked and removed by TryGetBinaryExcludeUnderDash; the formatting and
        /// byte-array methods use a "_" string literal with the same character instead of this
        /// constant.
        /// </summary>
        private const char Under_Dash = '_';

        /// <summary>
        /// Built with useUserOverride false, so the decimal point and group separator stay at the
        /// en-US defaults whatever the user has customised in regional settings. The field is
        /// protected and not readonly, so a derived class can replace it, and IecCulture reads it
        /// on every access.
        /// </summary>
        protected static System.Globalization.CultureInfo iecCulture = new System.Globalization.CultureInfo("en-US", false);

        /// <summary>
        /// Culture picked by the floating-point methods when isIecDecimalPlace is true; it gives
        /// "1.5" with a period no matter what the current culture would print.
        /// </summary>
        public static System.Globalization.CultureInfo IecCulture => iecCulture;
        /// <summary>
        /// 十進位轉二進位
        /// </summary>
        /// <param name="decimalString"></param>
        /// <param name="binaryString"></param>
        /// <returns></returns>
        public static bool TryDecimalToBinary(string decimalString, out string binaryString)
        {
            // int.Parse uses the current culture and accepts only Int32 range, so "2147483648",
            // letters, empty text or null all end in the catch. Example: "10" gives "1010", while
            // "-1" gives thirty-two 1s because Convert.ToString prints a negative int as its
            // two's-complement pattern.
            try
            {
                binaryString = Convert.ToString(int.Parse(decimalString), 2);
                return true;
            }
            catch
            {
                // On any failure the out value is "0" rather than null or empty, so callers that
                // ignore the return value still get displayable text.
                binaryString = "0";
                return false;
            }
        }

        /// <summary>
        /// 十進位轉八進位
        /// </summary>
        /// <param name="decimalString"></param>
        /// <param name="octalString"></param>
        /// <returns></returns>
        public static bool TryDecimalToOctal(string decimalString, out string octalString)
        {
            try
            {
                // Negative input is printed as a 32-bit two's-complement pattern in base 8: "-8"
                // gives "37777777770" and "8" gives "10".
                octalString = Convert.ToString(int.Parse(decimalString), 8);
                return true;
            }
            catch
            {
                octalString = "0";
                return false;
            }
        }

        /// <summary>
        /// 十進位轉十六進位
        /// </summary>
        /// <param name="decimalString"></param>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static bool TryDecimalToHex(string decimalString, out string hexString)
        {
            try
            {
                // Convert.ToString writes hexadecimal digits in lowercase: "255" gives "ff" and
                // "-1" gives "ffffffff".
                hexString = Convert.ToString(int.Parse(decimalString), 16);
                return true;
            }
            catch
            {
                hexString = "0";
                return false;
            }
        }

        /// <summary>
        /// 無號十進位轉二進位
        /// </summary>
        /// <param name="unsignedDecimalString"></param>
        /// <param name="binaryString"></param>
        /// <returns></returns>
        public static bool TryUnsignedDecimalToBinary(string unsignedDecimalString, out string binaryString)
        {
            try
            {
                // uint.Parse throws OverflowException for negative text, so "-1" returns false
                // here; "4294967295" gives thirty-two 1s.
                binaryString = Convert.ToString(uint.Parse(unsignedDecimalString), 2);
                return true;
            }
            catch
            {
                binaryString = "0";
                return false;
            }
        }

        /// <summary>
        /// 無號十進位轉八進位
        /// </summary>
        /// <param name="unsignedDecimalString"></param>
        /// <param name="octalString"></param>
        /// <returns></returns>
        public static bool TryUnsignedDecimalToOctal(string unsignedDecimalString, out string octalString)
        {
            try
            {
                octalString = Convert.ToString(uint.Parse(unsignedDecimalString), 8);
                return true;
            }
            catch
            {
                octalString = "0";
                return false;
            }
        }

        /// <summary>
        /// 無號十進位轉十六進位
        /// </summary>
        /// <param name="unsignedDecimalString"></param>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static bool TryUnsignedDecimalToHex(string unsignedDecimalString, out string hexString)
        {
            try
            {
                hexString = Convert.ToString(uint.Parse(unsignedDecimalString), 16);
                return true;
            }
            catch
            {
                hexString = "0";
                return false;
            }
        }

        /// <summary>
        /// 二進位轉十進位
        /// </summary>
        /// <param name="binaryString"></param>
        /// <param name="decimalString"></param>
        /// <returns></returns>
        public static bool TryBinaryToDecimal(string binaryString, out string decimalString)
        {
            try
            {
                // Convert.ToInt32 with base 2 takes at most 32 digits and treats a 32-digit string
                // starting with 1 as a negative two's-complement value, so thirty-two 1s give
                // "-1"; thirty-three digits overflow and return false.
                decimalString = Convert.ToInt32(binaryString, 2).ToString();
                return true;
            }
            catch
            {
                decimalString = "0";
                return false;
            }
        }

        /// <summary>
        /// 八進位轉十進位
        /// </summary>
        /// <param name="octalString"></param>
        /// <param name="decimalString"></param>
        /// <returns></returns>
        public static bool TryOctalToDecimal(string octalString, out string decimalString)
        {
            try
            {
                // Base 8 follows the same two's-complement reading: "37777777777" gives "-1", and
                // "10" gives "8"; a digit 8 or 9 throws FormatException.
                decimalString = Convert.ToInt32(octalString, 8).ToString();
                return true;
            }
            catch
            {
                decimalString = "0";
                return false;
            }
        }

        /// <summary>
        /// 十六進位轉十進位
        /// </summary>
        /// <param name="hexString"></param>
        /// <param name="decimalString"></param>
        /// <returns></returns>
        public static bool TryHexToDecimal(string hexString, out string decimalString)
        {
            try
            {
                // Convert.ToInt32 with base 16 accepts either letter case and an optional 0x
                // prefix; "ffffffff" gives "-1" and "7fffffff" gives "2147483647".
                decimalString = Convert.ToInt32(hexString, 16).ToString();
                return true;
            }
            catch
            {
                decimalString = "0";
                return false;
            }
        }

        /// <summary>
        /// 二進位轉無號十進位
        /// </summary>
        /// <param name="binaryString"></param>
        /// <param name="unsignedDecimalString"></param>
        /// <returns></returns>
        public static bool TryBinaryToUnsignedDecimal(string binaryString, out string unsignedDecimalString)
        {
            try
            {
                // Same parse but unsigned, so the full 32-bit pattern keeps its magnitude:
                // thirty-two 1s give "4294967295" instead of "-1".
                unsignedDecimalString = Convert.ToUInt32(binaryString, 2).ToString();
                return true;
            }
            catch
            {
                unsignedDecimalString = "0";
                return false;
            }
        }

        /// <summary>
        /// 八進位轉無號十進位
        /// </summary>
        /// <param name="octalString"></param>
        /// <param name="unsignedDecimalString"></param>
        /// <returns></returns>
        public static bool TryOctalToUnsignedDecimal(string octalString, out string unsignedDecimalString)
        {
            try
            {
                unsignedDecimalString = Convert.ToUInt32(octalString, 8).ToString();
                return true;
            }
            catch
            {
                unsignedDecimalString = "0";
                return false;
            }
        }

        /// <summary>
        /// 十六進位轉無號十進位
        /// </summary>
        /// <param name="hexString"></param>
        /// <param name="unsignedDecimalString"></param>
        /// <returns></returns>
        public static bool TryHexToUnsignedDecimal(string hexString, out string unsignedDecimalString)
        {
            try
            {
                unsignedDecimalString = Convert.ToUInt32(hexString, 16).ToString();
                return true;
            }
            catch
            {
                unsignedDecimalString = "0";
                return false;
            }
        }

        /// <summary>
        /// 二進位轉十六進位
        /// </summary>
        /// <param name="binaryString"></param>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static bool TryBinaryToHex(string binaryString, out string hexString)
        {
            try
            {
                // The value passes through Int32, so input is limited to 32 digits: "11111111"
                // gives "ff", and thirty-two 1s give "ffffffff".
                hexString = Convert.ToString(Convert.ToInt32(binaryString, 2), 16);
                return true;
            }
            catch
            {
                hexString = "0";
                return false;
            }
        }

        /// <summary>
        /// 十六進位轉二進位
        /// </summary>
        /// <param name="hexString"></param>
        /// <param name="binaryString"></param>
        /// <returns></returns>
        public static bool TryHexToBinary(string hexString, out string binaryString)
        {
            try
            {
                // "f0" gives "11110000"; "80000000" gives a 1 followed by thirty-one 0s, the sign
                // bit of the Int32 pattern.
                binaryString = Convert.ToString(Convert.ToInt32(hexString, 16), 2);
                return true;
            }
            catch
            {
                binaryString = "0";
                return false;
            }
        }

        /// <summary>
        /// 十進位轉無號十進位
        /// </summary>
        /// <param name="decimalString"></param>
        /// <param name="unsignedDecimalString"></param>
        /// <returns></returns>
        public static bool TryDecimalToUnsignedDecimal(string decimalString, out string unsignedDecimalString)
        {
            try
            {
                int.Parse(decimalString);
                decimal.ToUInt32(int.Parse(decimalString));
                // The int is widened to decimal and narrowed back with decimal.ToUInt32, which
                // throws OverflowException on a negative value, so "-5" returns false with "0"
                // while "+007" comes back as "7".
                unsignedDecimalString = Convert.ToString(decimal.ToUInt32(int.Parse(decimalString)));
                return true;
            }
            catch
            {
                unsignedDecimalString = "0";
                return false;
            }
        }

        /// <summary>
        /// 無號十進位轉十進位
        /// </summary>
        /// <param name="unsignedDecimalString"></param>
        /// <param name="decimalString"></param>
        /// <returns></returns>
        public static bool TryUnsignedDecimalToDecimal(string unsignedDecimalString, out string decimalString)
        {
            try
            {
                // Only text inside Int32 range passes, and it is returned in canonical form: "-3"
                // stays "-3", "0042" becomes "42", and "4294967295" returns false.
                decimalString = Convert.ToString(int.Parse(unsignedDecimalString));
                return true;
            }
            catch
            {
                decimalString = "0";
                return false;
            }
        }


        /// <summary>
        /// 十進位轉二進位
        /// </summary>
        /// <param name="decimalString"></param>
        /// <param name="size"></param>
        /// <param name="binaryString"></param>
        /// <returns></returns>
        public static bool TryDecimalToBinary(string decimalString, BitSize size, out string binaryString)
        {
            try
            {
                // The sized overloads choose their width from size; any BitSize not listed in the
                // switch, such as Bit8, skips every case and returns false with "0" without
                // throwing.
                switch (size)
                {
                    case BitSize.Bit16:
                        // Int16.Parse checks the signed 16-bit range, and the cast to ushort keeps
                        // the bit pattern: "-1" becomes 65535, which prints as sixteen 1s.
                        var tempInt16 = (ushort)Int16.Parse(decimalString);
                        // Going through text widens the ushort to a non-negative int, so
                        // Convert.ToString prints at most sixteen digits rather than a
                        // sign-extended 32-bit pattern.
                        var toDec1 = int.Parse(tempInt16.ToString());
                        binaryString = Convert.ToString(toDec1, 2);
                        return true;
                    case BitSize.Bit32:
                        // Same idea at 32 bits: "-1" becomes uint 4294967295, then a long, so the
                        // binary text is thirty-two 1s instead of sixty-four.
                        var tempInt32 = (uint)int.Parse(decimalString);
                        var toDec2 = Int64.Parse(tempInt32.ToString());
                        binaryString = Convert.ToString(toDec2, 2);
                        return true;
                    case BitSize.Bit64:
                        var toDec3 = Int64.Parse(decimalString);
                        // The helper reinterprets the text as a 64-bit pattern, so "-1" gives
                        // sixty-four 1s and "5" gives "101".
                        binaryString = ULongDecimalToSystem(decimalString, 2);
                        return true;
                }
                binaryString = "0";
                return false;
            }
            catch
            {
                binaryString = "0";
                return false;
            }
        }

        /// <summary>
        /// 十進位轉八進位
        /// </summary>
        /// <param name="decimalString"></param>
        /// <param name="size"></param>
        /// <param name="octalString"></param>
        /// <returns></returns>
        public static bool TryDecimalToOctal(string decimalString, BitSize size, out string octalString)
        {
            try
            {
                switch (size)
                {
                    case BitSize.Bit16:
                        // "-1" at 16 bits becomes 65535 and prints as "177777" in octal.
                        var tempInt16 = (ushort)Int16.Parse(decimalString);
                        var toDec1 = int.Parse(tempInt16.ToString());
                        octalString = Convert.ToString(toDec1, 8);
                        return true;
                    case BitSize.Bit32:
                        var tempInt32 = (uint)int.Parse(decimalString);
                        var toDec2 = Int64.Parse(tempInt32.ToString());
                        octalString = Convert.ToString(toDec2, 8);
                        return true;
                    case BitSize.Bit64:
                        var toDec3 = Int64.Parse(decimalString);
                        // At 64 bits "-1" prints as a 1 followed by twenty-one 7s, the octal form
                        // of sixty-four set bits.
                        octalString = ULongDecimalToSystem(decimalString, 8);
                        return true;
                }
                octalString = "0";
                return false;
            }
            catch
            {
                octalString = "0";
                return false;
            }
        }

        /// <summary>
        /// 十進位轉無號十進位
        /// </summary>
        /// <param name="decimalString"></param>
        /// <param name="size"></param>
        /// <param name="unsignedDecimalString"></param>
        /// <returns></returns>
        public static bool TryDecimalToUnsignedDecimal(string decimalString, BitSize size, out string unsignedDecimalString)
        {
            try
            {
                switch (size)
                {
                    case BitSize.Bit16:
                        // UInt16.Parse rejects "-1" and "65536", so only 0 to 65535 pass; the
                        // result is canonical decimal, e.g. "007" gives "7".
                        var toUInt16 = UInt16.Parse(decimalString);
                        var toDec1 = int.Parse(toUInt16.ToString());
                        unsignedDecimalString = toDec1.ToString();
                        return true;
                    case BitSize.Bit32:
                        var tempInt32 = UInt32.Parse(decimalString);
                        // UInt32.Parse fixes the accepted range at 0 to 4294967295; the trip
                        // through Int64 only re-prints the same number.
                        unsignedDecimalString = Int64.Parse(tempInt32.ToString()).ToString() ;
                        return true;
                    case BitSize.Bit64:
                        var toDec2 = ulong.Parse(decimalString);
                        // Base 10 makes the helper print the parsed value with ToString, so the
                        // result is plain decimal text; the ulong.Parse above and the long parse
                        // inside the helper both have to succeed.
                        unsignedDecimalString = ULongDecimalToSystem(decimalString, 10);
                        return true;
                }
                unsignedDecimalString = "0";
                return false;
            }
            catch
            {
                unsignedDecimalString = "0";
                return false;
            }
        }

        /// <summary>
        /// 十進位轉十六進位
        /// </summary>
        /// <param name="decimalString"></param>
        /// <param name="size"></param>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static bool TryDecimalToHex(string decimalString, BitSize size, out string hexString)
        {
            try
            {
                switch (size)
                {
                    case BitSize.Bit16:
                        // Hex follows the same 16-bit wrap: "-1" gives "ffff", and "-32768" gives
                        // "8000".
                        var tempInt16 = (ushort)Int16.Parse(decimalString);
                        var toDec1 = int.Parse(tempInt16.ToString());
                        hexString = Convert.ToString(toDec1, 16);
                        return true;
                    case BitSize.Bit32:
                        var tempInt32 = (uint)int.Parse(decimalString);
                        var toDec2 = Int64.Parse(tempInt32.ToString());
                        // At 32 bits "-1" gives "ffffffff"; positive values print without padding,
                        // e.g. "255" gives "ff".
                        hexString = Convert.ToString(toDec2, 16);
                        return true;
                    case BitSize.Bit64:
                        var toDec3 = Int64.Parse(decimalString);
                        // The 64-bit path prints the two's-complement pattern of the parsed long,
                        // so "-1" gives sixteen f's.
                        hexString = ULongDecimalToSystem(decimalString, 16);
                        return true;
                }
                hexString = "0";
                return false;
            }
            catch
            {
                hexString = "0";
                return false;
            }
        }

        /// <summary>
        /// 無號十進位轉二進位
        /// </summary>
        /// <param name="unsignedDecimalString"></param>
        /// <param name="size"></param>
        /// <param name="binaryString"></param>
        /// <returns></returns>
        public static bool TryUnsignedDecimalToBinary(string unsignedDecimalString, BitSize size, out string binaryString)
        {
            try
            {
                switch (size)
                {
                    case BitSize.Bit16:
                        // The ushort widens to int and the uint in the next case widens to long,
                        // so both print without a sign: "65535" gives sixteen 1s and "4294967295"
                        // thirty-two 1s.
                        binaryString = Convert.ToString(UInt16.Parse(unsignedDecimalString), 2);
                        return true;
                    case BitSize.Bit32:
                        binaryString = Convert.ToString(uint.Parse(unsignedDecimalString), 2);
                        return true;
                    case BitSize.Bit64:
                        // ULongHexToSystem parses the text as unsigned decimal, so the full 0 to
                        // 18446744073709551615 range is accepted; the top value gives sixty-four
                        // 1s.
                        binaryString = ULongHexToSystem(unsignedDecimalString, 2);
                        return true;
                }
                binaryString = "0";
                return false;
            }
            catch
            {
                binaryString = "0";
                return false;
            }
        }

        /// <summary>
        /// 無號十進位轉八進位
        /// </summary>
        /// <param name="unsignedDecimalString"></param>
        /// <param name="size"></param>
        /// <param name="octalString"></param>
        /// <returns></returns>
        public static bool TryUnsignedDecimalToOctal(string unsignedDecimalString, BitSize size, out string octalString)
        {
            try
            {
                switch (size)
                {
                    case BitSize.Bit16:
                        // "65535" at 16 bits gives "177777"; "65536" overflows UInt16.Parse and
                        // returns false.
                        octalString = Convert.ToString(UInt16.Parse(unsignedDecimalString), 8);
                        return true;
                    case BitSize.Bit32:
                        octalString = Convert.ToString(uint.Parse(unsignedDecimalString), 8);
                        return true;
                    case BitSize.Bit64:
                        octalString = ULongHexToSystem(unsignedDecimalString, 8);
                        return true;
                }
                octalString = "0";
                return false;
            }
            catch
            {
                octalString = "0";
                return false;
            }
        }

        /// <summary>
        /// 無號十進位轉十進位
        /// </summary>
        /// <param name="unsignedDecimalString"></param>
        /// <param name="size"></param>
        /// <param name="decimalString"></param>
        /// <returns></returns>
        public static bool TryUnsignedDecimalToDecimal(string unsignedDecimalString, BitSize size, out string decimalString)
        {
            try
            {
                switch (size)
                {
                    case BitSize.Bit16:
                        // The decimal text is read as an unsigned value of the chosen width, then
                        // its bits are reinterpreted as signed: "65535" at Bit16 gives "-1",
                        // "32767" stays "32767", and "4294967295" at Bit32 gives "-1".
                        decimalString = SystemToSignedDecimal(unsignedDecimalString.ToString(),10,BitSize.Bit16);
                        return true;
                    case BitSize.Bit32:
                        decimalString = SystemToSignedDecimal(unsignedDecimalString.ToString(), 10, BitSize.Bit32);
                        return true;
                    case BitSize.Bit64:
                        decimalString = SystemToSignedDecimal(unsignedDecimalString.ToString(), 10, BitSize.Bit64);
                        return true;
                }
                decimalString = "0";
                return false;
            }
            catch
            {
                decimalString = "0";
                return false;
            }
        }

        /// <summary>
        /// 無號十進位轉十六進位
        /// </summary>
        /// <param name="unsignedDecimalString"></param>
        /// <param name="size"></param>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static bool TryUnsignedDecimalToHex(string unsignedDecimalString, BitSize size, out string hexString)
        {
            try
            {
                switch (size)
                {
                    case BitSize.Bit16:
                        // "65535" gives "ffff" and "4294967295" at Bit32 gives "ffffffff".
                        hexString = Convert.ToString(UInt16.Parse(unsignedDecimalString), 16);
                        return true;
                    case BitSize.Bit32:
                        hexString = Convert.ToString(uint.Parse(unsignedDecimalString), 16);
                        return true;
                    case BitSize.Bit64:
                        hexString = ULongHexToSystem(unsignedDecimalString, 16);
                        return true;
                }
                hexString = "0";
                return false;
            }
            catch
            {
                hexString = "0";
                return false;
            }
        }

        /// <summary>
        /// 二進位轉十進位
        /// </summary>
        /// <param name="binaryString"></param>
        /// <param name="size"></param>
        /// <param name="decimalString"></param>
        /// <returns></returns>
        public static bool TryBinaryToDecimal(string binaryString, BitSize size, out string decimalString)
        {
            try
            {
                switch (size)
                {
                    case BitSize.Bit16:
                        // The helper strips spaces first, so grouped input such as "1111 0000 1111
                        // 0000" is accepted; sixteen 1s at Bit16 give "-1", and seventeen digits
                        // overflow and return false.
                        decimalString = SystemToSignedDecimal(binaryString.ToString(), 2, BitSize.Bit16);
                        return true;
                    case BitSize.Bit32:
                        decimalString = SystemToSignedDecimal(binaryString.ToString(), 2, BitSize.Bit32);
                        return true;
                    case BitSize.Bit64:
                        decimalString = SystemToSignedDecimal(binaryString.ToString(), 2, BitSize.Bit64);
                        return true;
                }
                decimalString = "0";
                return false;
            }
            catch
            {
                decimalString = "0";
                return false;
            }
        }

        /// <summary>
        /// 八進位轉十進位
        /// </summary>
        /// <param name="octalString"></param>
        /// <param name="size"></param>
        /// <param name="decimalString"></param>
        /// <returns></returns>
        public static bool TryOctalToDecimal(string octalString, BitSize size, out string decimalString)
        {
            try
            {
                switch (size)
                {
                    case BitSize.Bit16:
                        // "177777" at Bit16 gives "-1"; "77777" gives "32767".
                        decimalString = SystemToSignedDecimal(octalString.ToString(), 8, BitSize.Bit16);
                        return true;
                    case BitSize.Bit32:
                        decimalString = SystemToSignedDecimal(octalString.ToString(), 8, BitSize.Bit32);
                        return true;
                    case BitSize.Bit64:
                        decimalString = SystemToSignedDecimal(octalString.ToString(), 8, BitSize.Bit64);
                        return true;
                }
                decimalString = "0";
                return false;
            }
            catch
            {
                decimalString = "0";
                return false;
            }
        }

        /// <summary>
        /// 十六進位轉十進位
        /// </summary>
        /// <param name="hexString"></param>
        /// <param name="size"></param>
        /// <param name="decimalString"></param>
        /// <returns></returns>
        public static bool TryHexToDecimal(string hexString, BitSize size, out string decimalString)
        {
            try
            {
                switch (size)
                {
                    case BitSize.Bit16:
                        // "8000" at Bit16 gives "-32768", and "FFFF FFFF" at Bit32 gives "-1"
                        // because the spaces are removed before parsing.
                        decimalString = SystemToSignedDecimal(hexString.ToString(), 16, BitSize.Bit16);
                        return true;
                    case BitSize.Bit32:
                        decimalString = SystemToSignedDecimal(hexString.ToString(), 16, BitSize.Bit32);
                        return true;
                    case BitSize.Bit64:
                        decimalString = SystemToSignedDecimal(hexString.ToString(), 16, BitSize.Bit64);
                        return true;
                }
                decimalString = "0";
                return false;
            }
            catch
            {
                decimalString = "0";
                return false;
            }
        }

        /// <summary>
        /// 二進位轉無號十進位
        /// </summary>
        /// <param name="binaryString"></param>
        /// <param name="size"></param>
        /// <param name="unsignedDecimalString"></param>
        /// <returns></returns>
        public static bool TryBinaryToUnsignedDecimal(string binaryString, BitSize size, out string unsignedDecimalString)
        {
            try
            {
                // Only 16 and 32-bit widths are handled here; Bit64 and Bit8 fall through to false
                // with "0".
                switch (size)
                {
                    case BitSize.Bit16:
                        // Convert.ToUInt16 with base 2 caps the input at sixteen digits; sixteen
                        // 1s give "65535".
                        var tempValue = Convert.ToUInt16(binaryString, 2);
                        unsignedDecimalString =tempValue.ToString();
                        return true;
                    case BitSize.Bit32:
                        unsignedDecimalString = Convert.ToUInt32(binaryString, 2).ToString();
                        return true;
                }
                unsignedDecimalString = "0";
                return false;
            }
            catch
            {
                unsignedDecimalString = "0";
                return false;
            }
        }

        /// <summary>
        /// 八進位轉無號十進位
        /// </summary>
        /// <param name="octalString"></param>
        /// <param name="size"></param>
        /// <param name="unsignedDecimalString"></param>
        /// <returns></returns>
        public static bool TryOctalToUnsignedDecimal(string octalString, BitSize size, out string unsignedDecimalString)
        {
            try
            {
                switch (size)
                {
                    case BitSize.Bit16:
                        // "177777" gives "65535"; a digit 8 or 9 throws and returns false.
                        var tempValue = Convert.ToUInt16(octalString, 8);
                        unsignedDecimalString = tempValue.ToString();
                        return true;
                    case BitSize.Bit32:
                        unsignedDecimalString = Convert.ToUInt32(octalString, 8).ToString();
                        return true;
                }
                unsignedDecimalString = "0";
                return false;
            }
            catch
            {
                unsignedDecimalString = "0";
                return false;
            }
        }

        /// <summary>
        /// 十六進位轉無號十進位
        /// </summary>
        /// <param name="hexString"></param>
        /// <param name="size"></param>
        /// <param name="unsignedDecimalString"></param>
        /// <returns></returns>
        public static bool TryHexToUnsignedDecimal(string hexString, BitSize size, out string unsignedDecimalString)
        {
            try
            {
                switch (size)
                {
                    case BitSize.Bit16:
                        // "ffff" gives "65535"; five or more significant hex digits overflow
                        // UInt16 and return false.
                        var tempValue = Convert.ToUInt16(hexString, 16);
                        unsignedDecimalString= tempValue.ToString();
                        return true;
                    case BitSize.Bit32:
                        unsignedDecimalString = Convert.ToUInt32(hexString, 16).ToString();
                        return true;
                }
                unsignedDecimalString = "0";
                return false;
            }
            catch
            {
                unsignedDecimalString = "0";
                return false;
            }
        }

        /// <summary>
        /// 二進位轉十六進位
        /// </summary>
        /// <param name="binaryString"></param>
        /// <param name="size"></param>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static bool TryBinaryToHex(string binaryString, BitSize size, out string hexString)
        {
            try
            {
                switch (size)
                {
                    case BitSize.Bit16:
                        // The unsigned 16-bit value widens to int before printing:
                        // "1111000011110000" gives "f0f0". Bit64 is not handled.
                        hexString = Convert.ToString(Convert.ToUInt16(binaryString, 2), 16);
                        return true;
                    case BitSize.Bit32:
                        hexString = Convert.ToString(Convert.ToUInt32(binaryString, 2), 16);
                        return true;
                }
                hexString = "0";
                return false;
            }
            catch
            {
                hexString = "0";
                return false;
            }
        }

        /// <summary>
        /// 八進位轉二進位
        /// </summary>
        /// <param name="octalString"></param>
        /// <param name="size"></param>
        /// <param name="binaryString"></param>
        /// <returns></returns>
        public static bool TryOctalToBinary(string octalString, BitSize size, out string binaryString)
        {
            try
            {
                switch (size)
                {
                    case BitSize.Bit16:
                        // "177777" at Bit16 gives sixteen 1s; the Bit32 case widens the uint to
                        // long so no sign is printed.
                        binaryString = Convert.ToString(Convert.ToUInt16(octalString, 8), 2);
                        return true;
                    case BitSize.Bit32:
                        binaryString = Convert.ToString(Convert.ToUInt32(octalString, 8), 2);
                        return true;
                }
                binaryString = "0";
                return false;
            }
            catch
            {
                binaryString = "0";
                return false;
            }
        }

        /// <summary>
        /// 十六進位轉二進位
        /// </summary>
        /// <param name="hexString"></param>
        /// <param name="size"></param>
        /// <param name="binaryString"></param>
        /// <returns></returns>
        public static bool TryHexToBinary(string hexString, BitSize size, out string binaryString)
        {
            try
            {
                switch (size)
                {
                    case BitSize.Bit16:
                        // "ffff" at Bit16 gives sixteen 1s; "fffff" overflows UInt16 and returns
                        // false.
                        binaryString = Convert.ToString(Convert.ToUInt16(hexString, 16), 2);
                        return true;
                    case BitSize.Bit32:
                        binaryString = Convert.ToString(Convert.ToUInt32(hexString, 16), 2);
                        return true;
                }
                binaryString = "0";
                return false;
            }
            catch
            {
                binaryString = "0";
                return false;
            }
        }


        #region 計算系統值
        /// <summary>
        /// 解析無號16進位值
        /// </summary>
        /// <param name="hexValue"></param>
        /// <param name="system"></param>
        /// <returns></returns>
        private static string ULongHexToSystem(string hexValue, int system)
        {
            // Despite the name, the text is parsed as an unsigned decimal value and written as a
            // positional number in the requested base.
            ulong tempValue = UInt64.Parse(hexValue);
            // For bases other than 10 the value is cast to long and printed as a 64-bit pattern,
            // so 18446744073709551615 in base 16 gives sixteen f's.
            string resultString = system == 10 ? tempValue.ToString() : Convert.ToString((long)tempValue, system);
            return resultString;
        }
        /// <summary>
        /// 解析無號10進位值
        /// </summary>
        /// <param name="decimalValue"></param>
        /// <param name="system"></param>
        /// <returns></returns>
        private static string ULongDecimalToSystem(string decimalValue, int system)
        {
            // Negative input is reinterpreted as its 64-bit two's-complement pattern. The value
            // is then written as a positional number in the requested base.
            ulong tempValue = (ulong)Int64.Parse(decimalValue);
            string resultString = system == 10 ? tempValue.ToString() : Convert.ToString((long)tempValue, system);
            return resultString;
        }
        /// <summary>
        /// 選擇進位將數值解析10進位有號數
        /// </summary>
        /// <param name="value"></param>
        /// <param name="system"></param>
        /// <param name="bit"></param>
        /// <returns></returns>
        private static string SystemToSignedDecimal(string value, int system, BitSize bit)
        {
            // Spaces are removed so grouped text such as "FF FF" parses.
            value = value.Replace(" ", string.Empty);
            switch (bit)
            {
                case BitSize.Bit16:
                    // The unsigned parse fixes both the digit limit and the range; the cast then
                    // keeps the bits and changes only the sign reading, so "8000" in base 16
                    // becomes 32768, then -32768.
                    var tempValue1 = Convert.ToUInt16(value, system);
                    var toHex1 = (Int16)tempValue1;
                    return toHex1.ToString();
                case BitSize.Bit32:
                    var tempValue2 = Convert.ToUInt32(value, system);
                    var toHex2 = (Int32)tempValue2;
                    return toHex2.ToString();
                case BitSize.Bit64:
                    var tempValue3 = Convert.ToUInt64(value, system);
                    var toHex3 = (Int64)tempValue3;
                    return toHex3.ToString();
                // Only reached for widths other than the three above; every caller in this class
                // passes Bit16, Bit32 or Bit64.
                default:
                    return string.Empty;
            }
        }
        #endregion
        #region 解析成二進位
        /// <summary>
        /// 解析bool值
        /// </summary>
        /// <returns></returns>
        public static bool TryByteArrayToBool(byte[] byteArray, out string boolString)
        {
            try
            {
                // BitConverter.ToBoolean looks only at the byte at index 0 and gives True for any
                // nonzero value, so the text is "True" or "False"; an empty array throws and ends
                // with "0".
                var result = BitConverter.ToBoolean(byteArray, 0);
                boolString = result.ToString();
                return true;
            }
            catch
            {
                boolString = "0";
                return false;
            }

        }
        #endregion
        #region 解析成10進位
        /// <summary>
        /// 解析十進位值有符號
        /// </summary>
        /// <param name="byteArray"></param>
        /// <param name="size"></param>
        /// <param name="decimalString"></param>
        /// <returns></returns>
        public static bool TryByteArrayToSingedDecimal(byte[] byteArray, BitSize size, out string decimalString)
        {
            try
            {
                switch (size)
                {
                    case BitSize.Bit8:
                        // Bit8 reads two bytes as an Int16, so the array needs at least two bytes.
                        // The string is set before the range test, so out-of-range input still
                        // yields its number with a false result.
                        var tempInt8 = BitConverter.ToInt16(byteArray, 0);
                        decimalString = tempInt8.ToString();
                        // Example on little-endian hardware: bytes 80 FF read as -128 and return
                        // true; bytes 80 00 read as 128, so "128" comes back with false.
                        if (tempInt8 >= -128 && tempInt8 <= 127)
                            return true;
                        else
                            return false;
                    case BitSize.Bit16:
                        // Each wider case reads from index 0 in the machine's byte order, low byte
                        // first on little-endian hardware; extra bytes are ignored, and a short
                        // array throws and returns "0".
                        var tempInt16 = BitConverter.ToInt16(byteArray, 0);
                        decimalString = tempInt16.ToString();
                        return true;
                    case BitSize.Bit32:
                        var tempInt32 = BitConverter.ToInt32(byteArray, 0);
                        decimalString = tempInt32.ToString();
                        return true;
                    case BitSize.Bit64:
                        var tempInt64 = BitConverter.ToInt64(byteArray, 0);
                        decimalString = tempInt64.ToString();
                        return true;
                }
                decimalString = "0";
                return false;
            }
            catch (Exception)
            {
                decimalString = "0";
                return false;
            }
        }
        /// <summary>
        /// 解析十進位值無符號
        /// </summary>
        /// <returns></returns>
        public static bool TryByteArrayToUnsignedDecimal(byte[] byteArray, BitSize size, out string decimalString)
        {
            try
            {
                switch (size)
                {
                    case BitSize.Bit8:
                        var tempInt8 = BitConverter.ToInt16(byteArray, 0);
                        decimalString = tempInt8.ToString();
                        // Same two-byte read for unsigned 8-bit: bytes 80 00 give "128" and true,
                        // while 00 01 give "256" with false.
                        if (tempInt8 >= 0 && tempInt8 <= 255)
                            return true;
                        else
                            return false;
                    case BitSize.Bit16:
                        var tempUInt16 = BitConverter.ToUInt16(byteArray, 0);
                        decimalString = tempUInt16.ToString();
                        return true;
                    case BitSize.Bit32:
                        var tempUInt32 = BitConverter.ToUInt32(byteArray, 0);
                        decimalString = tempUInt32.ToString();
                        return true;
                    case BitSize.Bit64:
                        var tempUInt64 = BitConverter.ToUInt64(byteArray, 0);
                        decimalString = tempUInt64.ToString();
                        return true;
                }
                decimalString = "0";
                return false;
            }
            catch
            {
                decimalString = "0";
                return false;
            }
        }
        /// <summary>
        /// 解析Byte
        /// </summary>
        /// <returns></returns>
        public static bool TryByteArrayToByte(byte[] byteArray, BitSize size, DisplayFormat format, out string decimalString)
        {
            try
            {

                // Only the first byte is used and size is ignored. UnsignDecimal prints it as 0 to
                // 255; every other format casts it to sbyte, so FF gives "255" or "-1".
                if (format == DisplayFormat.UnsignDecimal)
                {
                    var tempUInt16 = byteArray[0];
                    decimalString = tempUInt16.ToString();
                }
                else
                {
                    var tempInt8 = (sbyte)byteArray[0];
                    decimalString = tempInt8.ToString();
                }
                return true;
            }
            catch
            {
                decimalString = "0";
                return false;
            }
        }
        #endregion
        #region 解析成二進位
        /// <summary>
        /// 解析二進位值
        /// </summary>
        /// <param name="byteArray"></param>
        /// <param name="size"></param>
        /// <param name="decimalString"></param>
        /// <returns></returns>
        public static bool TryByteArrayToBinary(byte[] byteArray, BitSize size, out string decimalString)
        {
            try
            {
                //兩組2進位子字串拆分法
                switch (size)
                {
                    case BitSize.Bit16:
                        // The ushort widens to int before Convert.ToString, so no sign is printed,
                        // and leading zeros are dropped; GetFormatStr then pads and groups.
                        // Example: bytes 05 01 on little-endian hardware give 261, "100000101",
                        // then "0001_0000_0101".
                        decimalString = Convert.ToString(Convert.ToUInt16(BitConverter.ToUInt16(byteArray, 0)), 2);
                        decimalString = GetFormatStr(decimalString, 4, "_");
                        return true;
                    case BitSize.Bit32:
                        // The uint widens to long, so 0xFFFFFFFF prints as thirty-two 1s, which
                        // GetFormatStr splits into eight groups of four.
                        decimalString = Convert.ToString(Convert.ToUInt32(BitConverter.ToUInt32(byteArray, 0)), 2);
                        decimalString = GetFormatStr(decimalString, 4, "_");
                        return true;
                    case BitSize.Bit64:
                        decimalString = $"To do";
                        return true;
                }
                decimalString = "0";
                return false;
            }
            catch
            {
                decimalString = "0";
                return false;
            }
        }

        public static string GetFormatStr(string orgStr, int groupLen, string groupBtwStr)
        {
            // Marks a region the host treats as affecting other tasks if the thread is aborted;
            // each exit path below calls EndCriticalRegion so the calls stay balanced.
            Thread.BeginCriticalRegion();
            string retStr = "";

            // Left-pads with zeros up to the next multiple of groupLen. Example: "101101" (6
            // chars, groupLen 4) gives addLen 1 and fillLen (1 + 1) * 4 - 6 = 2, so "00101101".
            int addLen = ((orgStr.Length % groupLen) == 0) ? 0 : 1;
            int fillLen = ((orgStr.Length / groupLen) + addLen) * groupLen - orgStr.Length;
            orgStr = new string('0', fillLen) + orgStr;

            // A value that fits in one group comes back padded but without any separator, e.g.
            // "ff" becomes "00ff".
            if ((orgStr.Length / groupLen) == 1)
            {
                Thread.EndCriticalRegion();
                return orgStr;
            }

            // Appends every group except the last with the separator after it; for "00101101" this
            // adds "0010_".
            for (int i = 0; i < (orgStr.Length / groupLen) - 1; i++)
            {
                retStr = retStr + orgStr.Substring(i * groupLen, groupLen) + groupBtwStr;
            }

            // The last group is taken from the end of the padded string with no separator, so
            // "00101101" ends as "0010_1101". Callers here pass Convert.ToString output, which is
            // never empty.
            retStr += orgStr.Substring(orgStr.Length - groupLen);
            Thread.EndCriticalRegion();
            return retStr;
        }
        #endregion
        #region  解析成16進位
        /// <summary>
        /// 解析16進位值
        /// </summary>
        /// <param name="byteArray"></param>
        /// <param name="size"></param>
        /// <param name="decimalString"></param>
        /// <returns></returns>
        public static bool TryByteArrayToHex(byte[] byteArray, BitSize size, out string decimalString)
        {
            try
            {
                switch (size)
                {
                    case BitSize.Bit16:
                        // Bit16 hex text is at most four lowercase digits, so GetFormatStr only
                        // pads it: value 0x00FF gives "00ff" with no separator.
                        decimalString = Convert.ToString(Convert.ToUInt16(BitConverter.ToUInt16(byteArray, 0)), 16);
                        decimalString = GetFormatStr(decimalString, 4, "_");
                        return true;
                    case BitSize.Bit32:
                        // Bit32 hex gets up to eight digits split into two groups: 0x1A2B3C4D
                        // gives "1a2b_3c4d", and 0x12345 gives "0001_2345".
                        decimalString = Convert.ToString(Convert.ToUInt32(BitConverter.ToUInt32(byteArray, 0)), 16);
                        decimalString = GetFormatStr(decimalString, 4, "_");
                        return true;
                    case BitSize.Bit64:
                        decimalString = $"To do";
                        return true;
                }
                decimalString = "0";
                return false;
            }
            catch
            {
                decimalString = "0";
                return false;
            }
        }
        #endregion
        #region 解析ASCII值

        public static bool TryByteArrayToASCII(byte[] byteArray, BitSize size, out string ASCIIString)
        {
            try
            {
                // The boolean result is not needed here: the normalized copy has every
                // non-printable byte set to zero, which decodes as a NUL character. A null array
                // throws in the helper and ends in the catch.
                TryNormalizeASCIIString(byteArray, out var normalizeByteArray);
                switch (size)
                {
                    case BitSize.Bit16:
                        // Decodes exactly the first two bytes, or four below, with the platform's
                        // default encoding; a shorter array throws and returns "0".
                        ASCIIString = System.Text.Encoding.Default.GetString(normalizeByteArray, 0, 2);
                        return true;
                    case BitSize.Bit32:
                        ASCIIString = System.Text.Encoding.Default.GetString(normalizeByteArray, 0, 4);
                        return true;
                    case BitSize.Bit64:
                        ASCIIString = $"To do";
                        return true;
                }
                ASCIIString = "0";
                return false;
            }
            catch
            {
                ASCIIString = "0";
                return false;
            }
        }

        public static bool TryNormalizeASCIIString(byte[] src, out byte[] dest)
        {
            // The output has the same length as the input and starts all zero, so every rejected
            // byte stays zero.
            dest = Enumerable.Repeat<byte>(0, src.Length).ToArray();

            bool haveNa = false;
            for (var i = 0; i < src.Length; i++)
            {
                // Bytes 32 to 126 are kept (space through tilde); control codes and bytes above
                // 126 are zeroed. Example: 41 0A becomes 41 00.
                if (src[i] < 32 || src[i] > 126)
                {
                    dest[i] = 0;
                    haveNa = true;
                }
                else
                {
                    dest[i] = src[i];
                }
            }
            // True when at least one byte was replaced; the input array itself is never changed.
            return haveNa;
        }

        #endregion
        #region byte[]浮點數
        /// <summary>
        /// byte[]浮點數 一般浮點數
        /// </summary>
        /// <param name="byteArray"></param>
        /// <param name="size"></param>
        /// <param name="floatString"></param>
        /// <param name="floatingCount"></param>
        /// <returns></returns>
        public static bool TryByteArrayToGeneralFloating(byte[] byteArray, BitSize size,int floatingCount, out string floatString , bool isIecDecimalPlace = false)
        {
            // A null array is rejected up front with an empty string, unlike the other failures
            // here, which give "0".
            if(byteArray == null) {
                floatString = "";
                return false;
            }

            try
            {
                // With isIecDecimalPlace the text always uses a period; otherwise the current
                // culture decides, so under a comma-decimal culture 1.5 prints as "1,5".
                System.Globalization.CultureInfo culture = isIecDecimalPlace ? IecCulture : System.Globalization.CultureInfo.CurrentCulture;

                switch (size)
                {
                    case BitSize.Bit16:
                        // Bit16 also reads a four-byte Single, so the array needs four bytes. The
                        // value is rounded with midpoints away from zero before formatting: 2.5
                        // with floatingCount 0 gives "3", and -2.5 gives "-3". A floatingCount
                        // outside 0 to 15 makes Math.Round throw, which returns "0".
                        double parseResult = Math.Round(Convert.ToDouble(BitConverter.ToSingle(byteArray, 0)), floatingCount, MidpointRounding.AwayFromZero);
                        // The "F" format with the same count pads to a fixed number of decimals,
                        // so 1.5 with floatingCount 3 prints as "1.500".
                        floatString = parseResult.ToString("F" + floatingCount.ToString(), culture);
                        return true;
                    case BitSize.Bit32:
                        parseResult = Math.Round(Convert.ToDouble(BitConverter.ToSingle(byteArray, 0)), floatingCount, MidpointRounding.AwayFromZero);
                        floatString = parseResult.ToString("F" + floatingCount.ToString(), culture);
                        return true;
                    case BitSize.Bit64:
                        // Bit64 reads eight bytes as a double; the same rounding and format
                        // follow.
                        parseResult = Math.Round(Convert.ToDouble(BitConverter.ToDouble(byteArray, 0)), floatingCount, MidpointRounding.AwayFromZero);
                        floatString = parseResult.ToString("F" + floatingCount.ToString(), culture);
                        return true;
                }
                floatString = "0";
                return false;
            }
            catch (Exception)
            {
                floatString = "0";
                return false;
            }
        }
        /// <summary>
        /// byte[]浮點數 科學浮點數
        /// </summary>
        /// <param name="byteArray"></param>
        /// <param name="size"></param>
        /// <param name="floatString"></param>
        /// <param name="floatingCount"></param>
        /// <returns></returns>
        public static bool TryByteArrayToScientificFloating(byte[] byteArray, BitSize size, int floatingCount, out string floatString, bool isIecDecimalPlace = false)
        {
            try
            {
                System.Globalization.CultureInfo culture = isIecDecimalPlace ? IecCulture : System.Globalization.CultureInfo.CurrentCulture;

                switch (size)
                {
                    case BitSize.Bit16:
                        double parseResult = Math.Round(Convert.ToDouble(BitConverter.ToSingle(byteArray, 0)), floatingCount, MidpointRounding.AwayFromZero);
                        // The value is rounded to floatingCount decimals first, then the "E"
                        // format applies the same count to the mantissa: 1536.25 with count 2
                        // prints as "1.54E+003" under en-US. A null array throws inside the try
                        // and returns "0".
                        floatString = parseResult.ToString("E" + floatingCount.ToString(), culture);
                        return true;
                    case BitSize.Bit32:
                        parseResult = Math.Round(Convert.ToDouble(BitConverter.ToSingle(byteArray, 0)), floatingCount, MidpointRounding.AwayFromZero);
                        floatString = parseResult.ToString("E" + floatingCount.ToString(), culture);
                        return true;
                    case BitSize.Bit64:
                        parseResult = Math.Round(Convert.ToDouble(BitConverter.ToDouble(byteArray, 0)), floatingCount, MidpointRounding.AwayFromZero);
                        floatString = parseResult.ToString("E" + floatingCount.ToString(), culture);
                        return true;
                }
                floatString = "0";
                return false;
            }
            catch
            {
                floatString = "0";
                return false;
            }
        }
        #endregion
        #region 10進位轉byte[]
        /// <summary>
        /// 10進位有符號轉byte[]
        /// </summary>
        /// <param name="decimalString"></param>
        /// <param name="size"></param>
        /// <param name="byteArray"></param>
        /// <returns></returns>
        public static bool TrySingedDecimalToByteArray(string decimalString, BitSize size, out byte[] byteArray)
        {
            try
            {
                // Only the exact empty string is rejected here; null goes on to Parse, which
                // throws, and the catch returns null too.
                if (decimalString == string.Empty)
                {
                    byteArray = null;
                    return false;
                }
                switch (size)
                {
                    case BitSize.Bit8:
                        // Bit8 parses as Int16 and produces two bytes, the same as Bit16, so "200"
                        // is accepted; "-1" gives FF FF.
                        byteArray = BitConverter.GetBytes(Int16.Parse(decimalString));
                        return true;
                    case BitSize.Bit16:
                        byteArray = BitConverter.GetBytes(Int16.Parse(decimalString));
                        return true;
                    case BitSize.Bit32:
                        // GetBytes uses the machine's byte order: "258" at Bit32 gives 02 01 00 00
                        // on little-endian hardware.
                        byteArray = BitConverter.GetBytes(Int32.Parse(decimalString));
                        return true;
                    case BitSize.Bit64:
                        byteArray = BitConverter.GetBytes(Int64.Parse(decimalString));
                        return true;
                }
                byteArray = null;
                return false;
            }
            catch
            {
                byteArray = null;
                return false;
            }
        }
        /// <summary>
        /// 10進位無符號轉byte[]
        /// </summary>
        /// <param name="decimalString"></param>
        /// <param name="size"></param>
        /// <param name="byteArray"></param>
        /// <returns></returns>
        public static bool TryUnsingedDecimalToByteArray(string decimalString, BitSize size, out byte[] byteArray)
        {
            try
            {
                if (decimalString == string.Empty)
                {
                    byteArray = null;
                    return false;
                }
                switch (size)
                {
                    case BitSize.Bit8:
                    // Bit8 shares the Bit16 case and yields two bytes; UInt16.Parse rejects
                    // negatives and values above 65535.
                    case BitSize.Bit16:
                        byteArray = BitConverter.GetBytes(UInt16.Parse(decimalString));
                        return true;
                    case BitSize.Bit32:
                        byteArray = BitConverter.GetBytes(UInt32.Parse(decimalString));
                        return true;
                    case BitSize.Bit64:
                        byteArray = BitConverter.GetBytes(UInt64.Parse(decimalString));
                        return true;
                }
                byteArray = null;
                return false;
            }
            catch
            {
                byteArray = null;
                return false;
            }
        }
        #endregion
        #region 2進位轉byte[]
        /// <summary>
        /// 二進位轉byte[]
        /// </summary>
        /// <param name="binaryString"></param>
        /// <param name="size"></param>
        /// <param name="byteArray"></param>
        /// <returns></returns>
        public static bool TryBinaryToByteArray(string binaryString, BitSize size, out byte[] byteArray)
        {
            try
            {
                // Underscores are removed first, so grouped text from TryByteArrayToBinary, such
                // as "0001_0000_0101", parses back.
                binaryString = binaryString.Replace("_", "");
                switch (size)
                {
                    case BitSize.Bit16:
                        string fullBinaryString;
                        // Counts whole bytes and rounds up, padding with leading zeros to a full
                        // byte boundary. Example: "100000010" has 9 digits, so 2 bytes and
                        // "0000000100000010".
                        int bitCount = binaryString.Length / 8;
                        if ((binaryString.Length % 8) != 0)
                        {

                            bitCount += 1;
                            fullBinaryString = binaryString.PadLeft(8 * bitCount, '0');
                        }
                        else
                            fullBinaryString = binaryString;
                        // More than two bytes of digits do not fit 16 bits and are rejected with
                        // null. An empty string makes zero bytes and returns two zero bytes with
                        // true.
                        if (bitCount <= 2)
                        {
                            var byteArray16 = new byte[2];
                            for (int i = 0; i < bitCount; i++)
                            {
                                // Bytes are filled from the right end of the string, so the lowest
                                // byte lands at index 0: for "0000000100000010" index 0 gets 2 and
                                // index 1 gets 1, matching BitConverter's little-endian layout for
                                // 258.
                                byteArray16[i] = Convert.ToByte(fullBinaryString.Substring(8 * (bitCount - i - 1), 8), 2);
                            }
                            byteArray = byteArray16;
                            return true;
                        }
                        byteArray = null;
                        return false;

                    case BitSize.Bit32:
                        {
                            string fullBinaryString4;
                            int bitCount4 = binaryString.Length / 8;
                            if ((binaryString.Length % 8) != 0)
                            {

                                bitCount4 += 1;
                                fullBinaryString4 = binaryString.PadLeft(8 * bitCount4, '0');
                            }
                            else
                                fullBinaryString4 = binaryString;
                            // Same rounding-up byte count for 32 bits; up to four bytes fit,
                            // filled least significant first into a four-byte array.
                            if (bitCount4 <= 4)
                            {
                                var byteArray32 = new byte[4];
                                for (int i = 0; i < bitCount4; i++)
                                {
                                    byteArray32[i] = Convert.ToByte(fullBinaryString4.Substring(8 * (bitCount4 - i - 1), 8), 2);
                                }
                                byteArray = byteArray32;
                                return true;
                            }
                            byteArray = null;
                            return false;
                        }
                    case BitSize.Bit64:
                        byteArray = null;
                        return true;
                }
                byteArray = null;
                return false;
            }
            catch
            {
                byteArray = null;
                return false;
            }
        }

        /// <summary>
        /// 檢核二進制是否有包含底線並驗證每個區塊是否符合位數
        /// </summary>
        /// <param name="binaryString"></param>
        /// <param name="pureBinary"></param>
        /// <returns></returns>
        public static bool TryGetBinaryExcludeUnderDash(string binaryString, out string pureBinary)
        {
            bool isValid = true;
            pureBinary = "";
            // binaryString must be non-empty: there is no try here, so an empty string throws on
            // the index. A leading underscore fails validation.
            if (binaryString[0] != Under_Dash)
            {
                if (binaryString.Contains(Under_Dash.ToString()))
                {
                    // The first group may have one to four digits, and every later group exactly
                    // four. "10_0110_1001" passes and gives "1001101001"; "1_011" and "101_" fail
                    // because a later group is three or zero digits.
                    var result = binaryString.Split(Under_Dash);
                    for (var i = 0; i < result.Length; i++)
                    {
                        if (i == 0)
                        {
                            if (result[i].Length <= 4 && IsVaildBinaryString(result[i]))
                                continue;
                            else
                            {
                                isValid = false;
                                break;
                            }
                        }
                        else
                        {
                            if (result[i].Length != 4 || !IsVaildBinaryString(result[i]))
                            {
                                isValid = false;
                                break;
                            }
                        }
                    }
                    if (isValid)
                        pureBinary = string.Concat(result);
                }
                else
                {
                    // Without underscores any non-empty string of 0s and 1s is accepted, with no
                    // length limit.
                    if (IsVaildBinaryString(binaryString))
                        pureBinary = binaryString;
                    else
                        isValid = false;
                }
            }
            else
                isValid = false;

            return isValid;
        }

        /// <summary>
        /// 檢核是否為2進位
        /// </summary>
        /// <returns></returns>
        public static bool IsVaildBinaryString(string binaryString)
        {
            if (!string.IsNullOrEmpty(binaryString))
            {
                // Matches any character other than 0 or 1, so zero matches means all digits are
                // binary; null or empty gives false.
                var r = new Regex("[^01]");
                return r.Matches(binaryString).Count == 0;
            }
            return false;
        }

        /// <summary>
        /// 檢核是否為16進位
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static bool IsVaildHexString(string hexString)
        {
            if (!string.IsNullOrEmpty(hexString))
            {
                // Any character outside 0-9 and A-F in either case fails, so "0x1F" is rejected
                // because of the x.
                var r = new Regex("[^0-9A-Fa-f]");
                return r.Matches(hexString).Count == 0;
            }
            return false;
        }
        #endregion
        #region 16進位轉byte[]
        /// <summary>
        /// 16進位轉byte[]
        /// </summary>
        /// <param name="hexString"></param>
        /// <param name="size"></param>
        /// <param name="byteArray"></param>
        /// <returns></returns>
        public static bool TryHexToByteArray(string hexString, BitSize size, out byte[] byteArray)
        {
            try
            {
                // Underscores are removed so "1a2b_3c4d" from TryByteArrayToHex parses back.
                hexString = hexString.Replace("_", "");
                switch (size)
                {
                    case BitSize.Bit16:
                        string fullHexString;
                        // Two hex digits per byte, rounding up with a leading zero: "1a2" becomes
                        // "01a2", which is 2 bytes.
                        int bitCount = hexString.Length / 2;
                        if ((hexString.Length % 2) != 0)
                        {

                            bitCount += 1;
                            fullHexString = hexString.PadLeft(2 * bitCount, '0');
                        }
                        else
                            fullHexString = hexString;
                        if (bitCount <= 2)
                        {
                            var byteArray16 = new byte[2];
                            for (int i = 0; i < bitCount; i++)
                            {
                                // Filled from the end of the string, so "01a2" gives A2 at index 0
                                // and 01 at index 1, the little-endian layout of 0x01A2.
                                byteArray16[i] = Convert.ToByte(fullHexString.Substring(2 * (bitCount - i - 1), 2), 16);
                            }
                            byteArray = byteArray16;
                            return true;
                        }
                        byteArray = null;
                        return false;

                    case BitSize.Bit32:
                        {
                            string fullHexString32;
                            int bitCount32 = hexString.Length / 2;
                            if ((hexString.Length % 2) != 0)
                            {

                                bitCount32 += 1;
                                fullHexString32 = hexString.PadLeft(2 * bitCount32, '0');
                            }
                            else
                                fullHexString32 = hexString;
                            // Up to eight hex digits fit 32 bits; more return null with false.
                            if (bitCount32 <= 4)
                            {
                                var byteArray32 = new byte[4];
                                for (int i = 0; i < bitCount32; i++)
                                {
                                    byteArray32[i] = Convert.ToByte(fullHexString32.Substring(2 * (bitCount32 - i - 1), 2), 16);
                                }
                                byteArray = byteArray32;
                                return true;
                            }
                            byteArray = null;
                            return false;
                        }
                    case BitSize.Bit64:
                        byteArray = null;
                        return true;
                }
                byteArray = null;
                return false;
            }
            catch
            {
                byteArray = null;
                return false;
            }
        }
        #endregion
        #region ASCII轉byte[]
        /// <summary>
        /// ASCII轉byte[]
        /// </summary>
        /// <param name="ASCIIString"></param>
        /// <param name="size"></param>
        /// <param name="byteArray"></param>
        /// <returns></returns>
        public static bool TryASCIIToByteArray(string ASCIIString, BitSize size, out byte[] byteArray)
        {
            try
            {
                switch (size)
                {
                    case BitSize.Bit16:
                        {
                            // The platform's default encoding turns the text into bytes;
                            // characters outside ASCII may take more than one byte each, and null
                            // text throws into the catch.
                            var transBytes = System.Text.Encoding.Default.GetBytes(ASCIIString);
                            // Short text is padded with zero bytes to exactly two: "A" gives 41
                            // 00.
                            if (transBytes.Length <= 2)
                            {
                                byte[] messageBytes2 = new byte[2 - transBytes.Length];
                                byte[] newBytes2 = transBytes.Concat(messageBytes2).ToArray();
                                byteArray = newBytes2;
                                return true;
                            }

                            // Longer text is padded with zeros to an even length rather than cut:
                            // "ABC" has 3 bytes, so 2 pairs and one zero byte, giving 4 bytes.
                            int bitCount = transBytes.Length / 2;
                            if ((transBytes.Length % 2) != 0)
                                bitCount += 1;
                            byte[] messageBytes = new byte[(bitCount) * 2 - transBytes.Length];
                            byte[] newBytes = transBytes.Concat(messageBytes).ToArray();
                            byteArray = newBytes;
                            return true;
                        }
                    case BitSize.Bit32:
                        {
                            var transBytes = System.Text.Encoding.Default.GetBytes(ASCIIString);
                            // At 32 bits short text pads to exactly four bytes.
                            if (transBytes.Length <= 4)
                            {
                                byte[] messageBytes2 = new byte[4 - transBytes.Length];
                                byte[] newBytes2 = transBytes.Concat(messageBytes2).ToArray();
                                byteArray = newBytes2;
                                return true;
                            }

                            // Longer text pads to a multiple of four: "ABCDE" is 5 bytes, rounded
                            // up to 8.
                            int bitCount = transBytes.Length / 4;
                            if ((transBytes.Length % 4) != 0)
                                bitCount += 1;
                            byte[] messageBytes = new byte[(bitCount) * 4 - transBytes.Length];
                            byte[] newBytes = transBytes.Concat(messageBytes).ToArray();
                            byteArray = newBytes;
                            return true;
                        }
                    case BitSize.Bit64:
                        byteArray = null;
                        return true;
                }
                byteArray = null;
                return false;
            }
            catch
            {
                byteArray = null;
                return false;
            }
        }
        #endregion
        #region 浮點數轉byte[]
        /// <summary>
        /// 浮點數轉byte[]
        /// </summary>
        /// <param name="floatString"></param>
        /// <param name="size"></param>
        /// <param name="byteArray"></param>
        /// <returns></returns>
        public static bool TryGeneralFloatingToByteArray(string floatString, BitSize size, out byte[] byteArray, bool isIecDecimalPlace = false)
        {
            try
            {
                // This parses with CurrentCulture, the same culture the display path uses.
                System.Globalization.CultureInfo culture = isIecDecimalPlace ? IecCulture : System.Globalization.CultureInfo.CurrentCulture;

                // The flag picks the culture exactly as the display methods do, so passing the
                // same isIecDecimalPlace value to both keeps the separator consistent.
                switch (size)
                {
                    case BitSize.Bit16:
                        // NumberStyles.Float allows surrounding white space, a sign, a decimal
                        // point and an exponent but no group separators. Bit16 also parses a float
                        // and yields four bytes.
                        byteArray = BitConverter.GetBytes(float.Parse(floatString, System.Globalization.NumberStyles.Float, culture));
                        return true;
                    case BitSize.Bit32:
                        byteArray = BitConverter.GetBytes(float.Parse(floatString, System.Globalization.NumberStyles.Float, culture));
                        return true;
                    case BitSize.Bit64:
                        // Bit64 parses a double and yields eight bytes in machine order.
                        byteArray = BitConverter.GetBytes(double.Parse(floatString, System.Globalization.NumberStyles.Float, culture));
                        return true;
                }
                byteArray = null;
                return false;
            }
            catch
            {
                byteArray = null;
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Goes from one display format to another through a byte array, so the bit pattern is
        /// kept: "-1" as Decimal at Bit16 becomes FF FF and renders as "ffff" in Hexadecimal or
        /// "65535" in UnsignDecimal. floatCount and isIecDecimalPlace only affect the
        /// floating-point formats.
        /// </summary>
        public static bool TryStringConvertByFormat(string value,DisplayFormat oldFormat, DisplayFormat newFormat, BitSize size, out string output,int floatCount = 0 , bool isIecDecimalPlace = false)
        {
            var isParse = true;
            byte[] byteArray;
            // A 2#, 10# or 16# literal wins over oldFormat. value must not be null, because the
            // prefix check calls StartsWith on it outside any try block.
            if (!TryPrefixesStrConvertToByteArray(value, size, out byteArray))
            {
                // Reached when there is no prefix or the prefixed literal failed; the parse below
                // gets the original text, prefix included.
                switch (oldFormat)
               {
                   case DisplayFormat.Binary:
                       isParse = TryBinaryToByteArray(value, size, out byteArray);
                       break;
                   case DisplayFormat.Hexadecimal:
                       isParse = TryHexToByteArray(value, size, out byteArray);
                       break;
                   case DisplayFormat.Decimal:
                       isParse = TrySingedDecimalToByteArray(value, size, out byteArray);
                       break;
                   case DisplayFormat.UnsignDecimal:
                       isParse = TryUnsingedDecimalToByteArray(value, size, out byteArray);
                       break;
                   case DisplayFormat.GeneralFloating:
                   case DisplayFormat.ScientificFloating:
                       isParse = TryGeneralFloatingToByteArray(value, size, out byteArray, isIecDecimalPlace);
                       break;
                   // ASCII bytes are swapped within each pair so the first character becomes the
                   // high byte of each 16-bit word: "AB" gives 42 41, which renders as hex "4142".
                   case DisplayFormat.ASCII:
                       isParse = TryASCIIToByteArray(value, size, out byteArray);
                       if (isParse)
                       {
                           byteArray = CommConvertToGeneral(byteArray);
                       }
                       break;
                   default:
                       output = string.Empty;
                       return false;
               }
            }
            
            // A failed parse ends the conversion with an empty output instead of the "0" that the
            // individual Try methods produce.
            if (!isParse)
            {
                output = string.Empty;
                return false;
            }
            switch (newFormat)
            {
                case DisplayFormat.Binary:
                    return TryByteArrayToBinary(byteArray, size, out output);
                case DisplayFormat.Hexadecimal:
                    return TryByteArrayToHex(byteArray, size, out output);
                case DisplayFormat.Decimal:
                    return TryByteArrayToSingedDecimal(byteArray, size, out output);
                case DisplayFormat.UnsignDecimal:
                    return TryByteArrayToUnsignedDecimal(byteArray, size, out output);
                case DisplayFormat.GeneralFloating:
                    return TryByteArrayToGeneralFloating(byteArray, size, floatCount, out output, isIecDecimalPlace);
                case DisplayFormat.ScientificFloating:
                    return TryByteArrayToScientificFloating(byteArray, size, floatCount, out output, isIecDecimalPlace);
                case DisplayFormat.ASCII:
                    // The byte pairs are swapped back before decoding, so hex "4142" at Bit16
                    // parses to 42 41, swaps to 41 42 and decodes as "AB".
                    return TryByteArrayToASCII(CommConvertToGeneral(byteArray), size, out output);
                
                default:
                    output = string.Empty;
                    return false;
            }


        }

        private static bool TryPrefixesStrConvertToByteArray(string value, BitSize size, out byte[] array)
        {
            // The binary literal is validated with its prefix, then stripped before the byte
            // conversion.
            if (value.StartsWith("2#"))
            {
                if (NumericPattern.IsValidBinary(value))
                {
                    value = value.Substring(2);
                    if (TryBinaryToByteArray(value, size, out var byteArray))
                    {
                        array = byteArray;
                        return true;
                    }
                }
                array = null;
                return false;
            }
            else if (value.StartsWith("10#"))
            {
                value = value.Substring(3);
                // Unlike the other two branches, the prefix is stripped before validation, and the
                // numeric value of size times four is passed to the check. The digits are then
                // stored as an unsigned value.
                if (NumericPattern.IsValidDecimal(value, Convert.ToInt32(size) * 4, false))
                {
                    if (TryUnsingedDecimalToByteArray(value, size, out byte[] byteArray))
                    {
                        array = byteArray;
                        return true;
                    }
                }
                array = null;
                return false;
            }
            else if (value.StartsWith("16#"))
            {
                // Validated with the prefix still attached, then stripped; "16#00FF" at Bit16
                // becomes FF 00.
                if (NumericPattern.IsValidHexadecimal(value))
                {
                    value = value.Substring(3);
                    if (TryHexToByteArray(value, size, out byte[] byteArray))
                    {
                        array = byteArray;
                        return true;
                    }
                }
                array = null;
                return false;
            }
            // Text without a known prefix returns false, which sends the caller to the oldFormat
            // parse.
            array = null;
            return false;
        }

        private static byte[] CommConvertToGeneral(byte[] commArray)
        {
            // A null array, such as the one the 64-bit ASCII path returns, passes through
            // unchanged.
            if (commArray == null)
            {
                return null;
            }

            // Works on a copy so the caller's array is left untouched, and swaps each byte pair:
            // 41 42 43 44 becomes 42 41 44 43.
            var result = (commArray.Clone() as byte[]);
            // Steps two bytes at a time, so the array needs an even length; every non-null array
            // from the byte-array methods here has 2, 4 or 8 bytes or is padded to an even count.
            for(int i = 0; i < result.Count(); i+=2)
            {
                var temp = result[i];
                result[i] = result[i+1];
                result[i + 1] = temp;
            }
            return result;
        }
        /// <summary>
        /// Maps WORD to Bit16, DWORD to Bit32 and LWORD to Bit64; any other DisplayBit value falls
        /// back to Bit16.
        /// </summary>
        public static BitSize SizeConverter(DisplayBit displayBit)
        {
            switch(displayBit)
            {
                case DisplayBit.WORD:
                    return BitSize.Bit16;
                case DisplayBit.DWORD:
                    return BitSize.Bit32;
                case DisplayBit.LWORD:
                    return BitSize.Bit64;
            }
            return BitSize.Bit16;
        }
    }
}
