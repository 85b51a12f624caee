/*
 * Validates literal text against IEC-style numeric, bit-string, boolean, string, duration, date
 * and time formats by building a Regex from a pattern and testing the input. The real, bool,
 * character, duration, date and time checks wrap a constant in ^...$ through
 * RegexHelper.GenerateMatchWholeStringRegexPattern. IsValidDecimal, IsValidOctal and the
 * one-argument binary and hexadecimal checks use the bare, unanchored constants.
 * IsValidStringByDataType takes its pattern from GetPatternByTypeString by type name. Small
 * helpers map an enum string to its list index and convert between decimal and octal held as int
 * digits; no state is kept, and each call builds its own Regex.
 */
using PelreLin.DranoVel.Programming.Utility.Pattern;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PelreLin.DranoVel.Programming.Utility.StringPattern
{
    public static class NumericPattern
    {
        // Regex unsigned decimal integer
        public static readonly string UnsignedDecimalRegex = @"\d+";

        // Regex signed decimal integer
        public static readonly string SignedDecimalRegex = @"[+-]?\d+";

        // Regex binary integer
        public static readonly string BinaryRegex = @"2#([0-1]+)";

        // Regex octal integer
        public static readonly string OctalRegex = @"8#([0-7]+)";

        // Regex hexadecimal integer
        public static readonly string HexadecimalRegex = @"16#([A-Fa-f0-9]+)";

        // Regex binary integer
        public static readonly string IecBinaryRegex = @"(2#([0-1]{4}_)+([0-1]{4}))";

        // Regex octal integer
        public static readonly string IecOctalRegex = @"(8#([0-7]+)";

        // Regex hexadecimal integer
        public static readonly string IecHexadecimalRegex = @"(16#([0-9a-fA-F])+)";

        // Regex real
        public static readonly string RealRegex = @"[+-]?\d+[.]?\d+(e[+-]?\d+)?";

        // Regex bool
        public static readonly string BoolRegex = @"(TRUE|FALSE|0|1)";

        // Regex single byte character
        public static readonly string SingleByteCharRegex = @"'.*'";

        // Regex double byte character
        public static readonly string DoubleByteCharRegex = @""".*""";

        // Regex time
        public static readonly string DurationRegex = @"(T|TIME|LT|LTIME)#[+-]?(\d+([.]\d+)?d)?_?(\d+([.]\d+)?h)?_?(\d+([.]\d+)?m)?_?(\d+([.]\d+)?s)?_?(\d+([.]\d+)?ms)?_?(\d+([.]\d+)?us)?_?(\d+([.]\d+)?ns)?";

        // Regex date
        public static readonly string DateRegex = @"(D|DATE|LD|LDATE)#\d{4}-\d{2}-\d{2}";

        // Regex time of day
        public static readonly string TimeOfDayRegex = @"(TOD|TIME_OF_DAY|LTOD|LTIME_OF_DAY)#\d{2}:\d{2}:\d{2}([.](\d+_)*(\d+))?";

        // Regex date and time
        public static readonly string DateAndTimeRegex = @"(DT|DATE_AND_TIME|LDT|LDATE_AND_TIME)#\d{4}-\d{2}-\d{2}-\d{2}:\d{2}:\d{2}([.](\d+_)*(\d+))?";

        /// <summary>
        /// check is valid decimal integer
        /// </summary>
        /// <param name="input"></param>
        /// <param name="byteNum"></param>
        /// <param name="signed"></param>
        /// <returns></returns>
        public static bool IsValidDecimal(string input, int byteNum, bool signed)
        {
            // Stays false when the regex finds no digit or when byteNum is not 1, 2, 4 or 8,
            // including 3.
            bool bRet = false;
            string pattern;
            if (signed)
                pattern = SignedDecimalRegex;
            else
                pattern = UnsignedDecimalRegex;
            // A null input makes IsMatch throw ArgumentNullException.
            Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);
            // The decimal regexes are not anchored, so this only needs a run of digits somewhere
            // in input; the sized TryParse below decides. Signed "300" with byteNum 1 passes here
            // but fails SByte.TryParse (range -128 to 127), so false is returned.
            if (regex.IsMatch(input))
            {
                if (signed)
                {
                    switch (byteNum)
                    {
                        case 3:
                            break;
                        case 1:
                            // TryParse returns false for values outside the type and for
                            // non-numeric text.
                            bRet = SByte.TryParse(input, out _);
                            break;
                        case 2:
                            bRet = Int16.TryParse(input, out _);
                            break;
                        case 4:
                            bRet = Int32.TryParse(input, out _);
                            break;
                        case 8:
                            bRet = Int64.TryParse(input, out _);
                            break;
                    }
                }
                else
                {
                    // Unsigned TryParse fails on a negative value, so "-5" gives false even though
                    // the regex finds the 5.
                    switch (byteNum)
                    {
                        case 3:
                            break;
                        case 1:
                            bRet = Byte.TryParse(input, out _);
                            break;
                        case 2:
                            bRet = UInt16.TryParse(input, out _);
                            break;
                        case 4:
                            bRet = UInt32.TryParse(input, out _);
                            break;
                        case 8:
                            bRet = UInt64.TryParse(input, out _);
                            break;
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// check is valid binary
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool IsValidBinary(string input)
        {
            // BinaryRegex has no anchors, so any string containing 2# followed by a 0 or 1 passes,
            // such as "x2#1y"; the byteNum overload checks the whole string.
            Regex regex = new Regex(BinaryRegex, RegexOptions.IgnoreCase);
            return regex.IsMatch(input);
        }

        /// <summary>
        /// check is valid binary
        /// </summary>
        /// <param name="input"></param>
        /// <param name="byteNum"></param>
        /// <returns></returns>
        public static bool IsValidBinary(string input, int byteNum)
        {
            string pattern = "";
            // Each pattern is anchored and needs exactly byteNum*8 bits in groups of four joined
            // by underscores: byteNum 1 takes two groups, as in "2#1010_0101", and byteNum 2 takes
            // four.
            switch (byteNum)
            {
                case 1:
                    pattern = @"^(2#[0-1]{4}_[0-1]{4})$";
                    break;
                case 2:
                    pattern = @"^(2#([0-1]{4}_){3}[0-1]{4})$";
                    break;
                case 4:
                    pattern = @"^(2#([0-1]{4}_){7}[0-1]{4})$";
                    break;
                case 8:
                    pattern = @"^(2#([0-1]{4}_){15}[0-1]{4})$";
                    break;
            }
            Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);
            return regex.IsMatch(input);
        }

        /// <summary>
        /// check is valid Octal
        /// </summary>
        /// <param name="input"></param>
        /// <param name="byteNum"></param>
        /// <returns></returns>
        public static bool IsValidOctal(string input, int byteNum)
        {
            bool bRet = false;
            Regex regex = new Regex(OctalRegex, RegexOptions.IgnoreCase);
            if (regex.IsMatch(input))
            {
                // Substring(2) drops the first two characters, which are "8#" only when the
                // literal starts the input; any other text left in input2, as with "8#17x", makes
                // Convert throw FormatException.
                string input2 = input.Substring(2);
                switch (byteNum)
                {
                    case 3:
                        break;
                    case 1:
                        // Convert with base 8 throws OverflowException when the value does not fit
                        // the type, so the Min/Max comparisons hold whenever it returns: "8#377"
                        // gives 255 and true for byteNum 1, while "8#400" (256) throws.
                        bRet = (Convert.ToByte(input2, 8) >= Byte.MinValue) && (Convert.ToByte(input2, 8) <= Byte.MaxValue);
                        break;
                    case 2:
                        bRet = (Convert.ToUInt16(input2, 8) >= UInt16.MinValue) && (Convert.ToUInt16(input2, 8) <= UInt16.MaxValue);
                        break;
                    case 4:
                        bRet = (Convert.ToUInt32(input2, 8) >= UInt32.MinValue) && (Convert.ToUInt32(input2, 8) <= UInt32.MaxValue);
                        break;
                    case 8:
                        bRet = (Convert.ToUInt64(input2, 8) >= UInt64.MinValue) && (Convert.ToUInt64(input2, 8) <= UInt64.MaxValue);
                        break;
                }
            }
            return bRet;
        }

        /// <summary>
        /// check is valid hexadecimal
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool IsValidHexadecimal(string input)
        {
            // Unanchored like BinaryRegex: any input containing 16# and one hex digit passes.
            Regex regex = new Regex(HexadecimalRegex, RegexOptions.IgnoreCase);
            return regex.IsMatch(input);
        }

        /// <summary>
        /// check is valid hexadecimal
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool IsValidHexadecimal(string input, int byteNum)
        {
            string pattern = "";
            // Anchored patterns needing exactly two hex digits per byte, so byteNum 4 takes eight,
            // as in "16#00FF00FF".
            switch (byteNum)
            {
                case 1:
                    pattern = @"^(16#([0-9a-fA-F]){2})$";
                    break;
                case 2:
                    pattern = @"^(16#([0-9a-fA-F]){4})$";
                    break;
                case 4:
                    pattern = @"^(16#([0-9a-fA-F]){8})$";
                    break;
                case 8:
                    pattern = @"^(16#([0-9a-fA-F]){16})$";
                    break;
            }
            Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);
            return regex.IsMatch(input);
        }

        /// <summary>
        /// check is valid real number
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool IsValidReal(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }
            // RealRegex needs a digit before and after the optional dot, so at least two digits in
            // all: "1.5", "15" and "-2.0e+3" pass while "5" and ".5" do not; IgnoreCase also
            // admits "E" in the exponent.
            Regex regex = new Regex(RegexHelper.GenerateMatchWholeStringRegexPattern(RealRegex), RegexOptions.IgnoreCase);
            return regex.IsMatch(input);
        }

        /// <summary>
        /// check is valid bool
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool IsValidBool(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }
            // With IgnoreCase, "true" and "False" pass as well as TRUE, FALSE, 0 and 1.
            Regex regex = new Regex(RegexHelper.GenerateMatchWholeStringRegexPattern(BoolRegex), RegexOptions.IgnoreCase);
            return regex.IsMatch(input);
        }

        /// <summary>
        /// check is valid single byte char
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool IsValidSingleByteChar(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }
            // Any text between a leading and a trailing single quote passes, including the empty
            // "''"; the greedy .* lets inner quotes through, as in "'a'b'", but . does not match a
            // line break, so text with one inside fails.
            Regex regex = new Regex(RegexHelper.GenerateMatchWholeStringRegexPattern(SingleByteCharRegex), RegexOptions.IgnoreCase);
            return regex.IsMatch(input);
        }

        /// <summary>
        /// check is valid double byte char
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool IsValidDoubleByteChar(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }
            // Same rule as the single-byte check, with double quotes.
            Regex regex = new Regex(RegexHelper.GenerateMatchWholeStringRegexPattern(DoubleByteCharRegex), RegexOptions.IgnoreCase);
            return regex.IsMatch(input);
        }

        /// <summary>
        /// check is valid duration
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool IsValidDuration(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }
            // Prefix T, TIME, LT or LTIME, then # and an optional sign, then d, h, m, s, ms, us
            // and ns parts in that order, each optional, may hold a decimal fraction and may be
            // followed by an underscore; "T#1d_2h30m" passes, and as every part is optional so
            // does "T#".
            Regex regex = new Regex(RegexHelper.GenerateMatchWholeStringRegexPattern(DurationRegex), RegexOptions.IgnoreCase);
            return regex.IsMatch(input);
        }

        /// <summary>
        /// check is valid date
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool IsValidDate(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }
            // Only digit counts are checked, four, two and two after D, DATE, LD or LDATE and #;
            // fields are not range-checked, so a month of 99 passes.
            Regex regex = new Regex(RegexHelper.GenerateMatchWholeStringRegexPattern(DateRegex), RegexOptions.IgnoreCase);
            return regex.IsMatch(input);
        }

        /// <summary>
        /// check is valid time of day
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool IsValidTimeOfDay(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }
            // Hours, minutes and seconds are two digits each with no range check; an optional
            // fraction is a dot and digit runs joined by underscores, as in ".123_456".
            Regex regex = new Regex(RegexHelper.GenerateMatchWholeStringRegexPattern(TimeOfDayRegex), RegexOptions.IgnoreCase);
            return regex.IsMatch(input);
        }

        /// <summary>
        /// check is valid date and time
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool IsValidDateAndTime(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }
            // The date part and time-of-day part of the two checks above, joined by a dash after
            // DT, DATE_AND_TIME, LDT or LDATE_AND_TIME.
            Regex regex = new Regex(RegexHelper.GenerateMatchWholeStringRegexPattern(DateAndTimeRegex), RegexOptions.IgnoreCase);
            return regex.IsMatch(input);
        }

        /// <summary>
        /// Check if the data is a valid value of the type.
        /// </summary>
        /// <param name="data">The data to be checked</param>
        /// <param name="type">The corresponding type</param>
        /// <returns></returns>
        public static bool IsValidStringByDataType(string data, string type)
        {
            // The type patterns already carry ^ and $, and wrapping them again changes no match;
            // for an unknown type the empty pattern becomes "^$", which accepts only an empty data
            // string. A null data makes IsMatch throw.
            Regex regex = new Regex(RegexHelper.GenerateMatchWholeStringRegexPattern(GetPatternByTypeString(type)), RegexOptions.IgnoreCase);
            return regex.IsMatch(data);
        }

        /// <summary>
        /// get pattern by type string
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetPatternByTypeString(string type)
        {
            // Stays empty when no case matches; the switch compares exactly, so "bool" gets the
            // empty pattern.
            string pattern = string.Empty;

            switch (type)
            {
                //Boolean types
                case "BOOL":
                    {
                        pattern = @"^(TRUE|FALSE|0|1)$";
                        break;
                    }
                //Bit string Types
                case "BYTE":
                    {
                        // Each bit-string pattern takes hex with two digits per byte, grouped
                        // binary as in IsValidBinary, octal with exactly ceil(bits/3) digits, or
                        // decimal with at most as many digits as the type's maximum. For BYTE, 8
                        // bits need 3 octal digits and 255 has 3 decimal digits; values are not
                        // range-checked, so "999" and "8#777" pass.
                        pattern = @"^((16#([0-9a-fA-F]){2})|(2#[0-1]{4}_[0-1]{4})|(8#([0-7]){3})|\d{1,3})$";
                        break;
                    }
                case "WORD":
                case "TIMER":
                case "COUNTER":
                    {
                        // TIMER and COUNTER share the 16-bit WORD form: 16 bits need 6 octal
                        // digits and 65535 has 5 decimal digits.
                        pattern = @"^((16#([0-9a-fA-F]){4})|(2#([0-1]{4}_){3}[0-1]{4})|(8#([0-7]){6})|\d{1,5})$";
                        break;
                    }
                case "DWORD":
                    {
                        // 32 bits need 11 octal digits and 4294967295 has 10 decimal digits.
                        pattern = @"^((16#([0-9a-fA-F]){8})|(2#([0-1]{4}_){7}[0-1]{4})|(8#([0-7]){11})|\d{1,10})$";
                        break;
                    }
                case "LWORD":
                    {
                        // 64 bits need 22 octal digits and 18446744073709551615 has 20 decimal
                        // digits.
                        pattern = @"^((16#([0-9a-fA-F]){16})|(2#([0-1]{4}_){15}[0-1]{4})|(8#([0-7]){22})|\d{1,20})$";
                        break;
                    }
                //Signed integer Types
                case "SINT":
                case "INT":
                case "DINT":
                case "LINT":
                    {
                        // All signed widths share one pattern with no length or range check, so
                        // SINT accepts "-99999".
                        pattern = @"^[+-]?\d+$";
                        break;
                    }

                //Unsigned integer types
                case "USINT":
                case "UINT":
                case "UDINT":
                case "ULINT":
                    {
                        // Only an optional plus sign is allowed, so "-1" fails, but there is no
                        // range check.
                        pattern = @"^[+]?\d+$";
                        break;
                    }
                //Real number types
                case "REAL":
                case "LREAL":
                    {
                        // Here the exponent takes +, - or no sign, as RealRegex does.
                        pattern = @"^[+-]?\d+[.]?\d+(e[+-]?\d+)?$";
                        break;
                    }
                //Character strings
                case "STRING":
                    {
                        // STRING takes single-quoted text and WSTRING double-quoted text, as the
                        // character checks above do.
                        pattern = @"^'.*'$";
                        break;
                    }
                case "WSTRING":
                    {
                        pattern = @"^"".*""$";
                        break;
                    }
                //Duration types
                case "TIME":
                    {
                        // TIME accepts the T and TIME prefixes and LTIME the LT and LTIME
                        // prefixes, with the same unit layout as DurationRegex.
                        pattern = @"^(T|TIME)#[+-]?(\d+([.]\d+)?d)?_?(\d+([.]\d+)?h)?_?(\d+([.]\d+)?m)?_?(\d+([.]\d+)?s)?_?(\d+([.]\d+)?ms)?_?(\d+([.]\d+)?us)?_?(\d+([.]\d+)?ns)?$";
                        break;
                    }
                case "LTIME":
                    {
                        pattern = @"^(LT|LTIME)#[+-]?(\d+([.]\d+)?d)?_?(\d+([.]\d+)?h)?_?(\d+([.]\d+)?m)?_?(\d+([.]\d+)?s)?_?(\d+([.]\d+)?ms)?_?(\d+([.]\d+)?us)?_?(\d+([.]\d+)?ns)?$";
                        break;
                    }
                //Date types
                case "DATE":
                    {
                        // Date, time-of-day and date-and-time types split the same way: the plain
                        // type takes its short and long prefix, the L type the L-prefixed pair.
                        pattern = @"^(D|DATE)#\d{4}-\d{2}-\d{2}$";
                        break;
                    }
                case "LDATE":
                    {
                        pattern = @"^(LD|LDATE)#\d{4}-\d{2}-\d{2}$";
                        break;
                    }
                //Time of day types
                case "TIME_OF_DAY":
                    {
                        pattern = @"^(TOD|TIME_OF_DAY)#\d{2}:\d{2}:\d{2}([.](\d+_)*(\d+))?$";
                        break;
                    }
                case "LTIME_OF_DAY":
                    {
                        pattern = @"^(LTOD|LTIME_OF_DAY)#\d{2}:\d{2}:\d{2}([.](\d+_)*(\d+))?$";
                        break;
                    }
                //Date and time types
                case "DATE_AND_TIME":
                    {
                        pattern = @"^(DT|DATE_AND_TIME)#\d{4}-\d{2}-\d{2}-\d{2}:\d{2}:\d{2}([.](\d+_)*(\d+))?$";
                        break;
                    }
                case "LDATE_AND_TIME":
                    {
                        pattern = @"^(LDT|LDATE_AND_TIME)#\d{4}-\d{2}-\d{2}-\d{2}:\d{2}:\d{2}([.](\d+_)*(\d+))?$";
                        break;
                    }
            }
            return pattern;
        }

        /// <summary>
        /// Get corresponding enum value according to the enum string.
        /// </summary>
        /// <param name="enumStrs">List of all enum strings</param>
        /// <param name="value">The value to get</param>
        /// <returns></returns>
        public static int GetCorrespondingEnumValue(List<string> enumStrs, string value)
        {
            // Returns the zero-based index of the first entry equal to value by ordinal
            // comparison, so ["A","B","C"] with "C" gives 2; an absent value also yields 0, the
            // same as a match on the first entry. A null list makes foreach throw
            // NullReferenceException.
            int enumValue = 0;
            int index = 0;
            foreach (string enumStr in enumStrs)
            {
                if (enumStr == value)
                {
                    enumValue = index;
                    break;
                }
                index++;
            }
            return enumValue;
        }

        /// <summary>
        /// octal To Decimal
        /// </summary>
        /// <param name="octalNum"></param>
        /// <returns></returns>
        public static int OctalToDecimal(int octalNum)
        {
            // Reads the decimal digits of octalNum as octal digits, lowest first: 17 gives 7*8^0 +
            // 1*8^1 = 15. Zero and negative input skip the loop and return 0.
            int result = 0;
            int rem = 0; // rem = remainder
            int bas = 8; // bas = base
            int pow = 0; // pow = power
            while (octalNum > 0)
            {
                rem = octalNum % 10;
                octalNum = octalNum / 10;
                // Math.Pow works in double, and Convert.ToInt32 rounds the product back to int.
                result = result + (Convert.ToInt32((rem * Math.Pow(Convert.ToDouble(bas), Convert.ToDouble(pow)))));
                pow += 1;
            }
            return result;
        }

        /// <summary>
        /// decimal To Octal
        /// </summary>
        /// <param name="decNum"></param>
        /// <returns></returns>
        public static int DecimalToOctal(int decNum)
        {
            // Produces an int whose decimal digits spell the octal form of decNum, so 15 returns
            // 17.
            int result = 0;
            string temp = "";

            while (decNum != 0)
            {
                // Remainders are appended lowest digit first: 15 gives "7" then "1", so temp holds
                // "71" and is read backwards below.
                temp += (decNum % 8).ToString();
                decNum /= 8;
            }

            // Walking temp from its end restores the digit order: "71" yields 1, then 1*10+7 = 17.
            // A decNum of 0 leaves temp empty and returns 0.
            for (int i = temp.Length - 1; i >= 0; i--)
            {
                // Subtracting '0' turns a digit character into its value; results needing ten or
                // more octal digits can exceed the int range.
                result = (result * 10 + temp[i] - '0');

            }
            return result;
        }
    }
}
