/*
 * Turns the text of a description file into typed values. ToStandardIni reads the file and
 * rewrites it as one section header or one complete statement per line, dropping '$' comments and
 * joining statements that run across several lines until a ';' ends them. The ToEds* methods each
 * parse the text of one field into a typed value wrapped in MyResult, and report blank, malformed
 * or out-of-range input as a failure message instead of throwing. GetFieldList splits a statement
 * value at commas outside double quotes. GetMinValue, GetMaxValue and GetValueInstance then pick
 * the parser that matches a DataType, box the result as object and pass any error back through an
 * out string. The EPATH helpers check space-separated hex segment bytes and can pad a packed path
 * by reading the bit fields of each logical segment byte.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;

namespace SolsaVel.DescriptionFile.Parser.EDS
{
    /// <summary>
    /// Holds no fields, so no call order matters. Several members are extension methods on string,
    /// byte or DataType, so a caller can write field.ToEdsUint() or dataType.IsNumericDataType() as
    /// well as the static form.
    /// </summary>
    public static class EdsConvert
    {
        /// <summary>
        /// Returns the whole file as one string in which each non-blank line is either a section
        /// header cut just after its first ']' or a joined statement with its comment, trailing ';'
        /// and doubled quotes between joined pieces removed. The local functions below share no
        /// state; the reading loop calls them in a fixed order: IsComment and IsSection first, then
        /// RemoveComment before the end-of-statement test, and RemoveSemicolonAndExtraDoubleQuotes
        /// last, on the joined text.
        /// </summary>
        public static string ToStandardIni(string edsFilePath)
        {
            // A line counts as a comment only when its first non-space character is '$'. A line
            // such as `Key = 1; $ note` is not a comment here; RemoveComment cuts its trailing
            // part later.
            static bool IsComment(string str)
            {
                // Trimming first lets an indented `   $ text` count as a comment. A blank line
                // trims to length 0 and falls through to false.
                str = str.Trim();
                if (str.Length > 0)
                {
                    str = str.Substring(0, 1);
                    if (str == "$")
                    {
                        return true;
                    }
                }
                return false;
            }
            // The pattern is anchored at the start. The trimmed line must begin with '[' and hold a
            // name and a ']', so "[TCP/IP Interface Class]" is a section but a statement whose value
            // holds a bracketed token is not. The caller cuts the line after the first ']'.
            static bool IsSection(string str)
            {
                // The class [^\]]+ needs at least one character, so "[]" is not a section.
                // "[Device] $ note" matches because nothing after the ']' is tested.
                string pattern = @"^\[[^\]]+\]";
                str = str.Trim();
                return Regex.Match(str, pattern).Success;
            }
            // Runs on a statement after its pieces have been joined. Quoted pieces that sat on
            // separate lines meet as `"first""second"`; removing the two inner quotes merges them
            // into one quoted string. It then drops the statement's closing semicolons.
            static string RemoveSemicolonAndExtraDoubleQuotes(string str)
            {
                // Matches two adjacent double quotes followed by any character other than ',' or
                // ';', and keeps only that character. Example: `Descr = "Part one""part two";`
                // becomes `Descr = "Part onepart two";`. An empty string in `Name = "";` or `"",
                // 5` is kept, because the character after its two quotes is ';' or ','.
                string pattern = "\"\"([^,;])";
                str = Regex.Replace(str, pattern, "$1");
                // TrimEnd removes every trailing ';', so `Key = 1;;` becomes `Key = 1`. A ';'
                // inside the value is kept.
                return str.TrimEnd(';');
            }
            // Cuts a line at the first '$' that lies outside double quotes and returns the trimmed
            // text before it. A line that holds no such '$' comes back trimmed and whole.
            static string RemoveComment(string str)
            {
                // Passes null through unchanged; the callers then meet it in their
                // IsNullOrWhiteSpace checks.
                if (str == null)
                {
                    return null;
                }
                str = str.Trim();
                // Fast path: with no '$' anywhere, there is no comment to remove.
                if (!str.Contains("$"))
                {
                    return str.Trim();
                }
                int doubleQuoteCounter;
                // With no quotes on the line, every '$' starts a comment, so the text before the
                // first one is kept. Example: `MajRev = 1; $ major` gives `MajRev = 1;`.
                if (!str.Contains("\""))
                {
                    string tmp = str.Split('$')[0].Trim();
                    // A line that is only whitespace before its '$' yields an empty string, which
                    // the reading loop skips or treats as the end of a statement.
                    if (string.IsNullOrWhiteSpace(tmp))
                    {
                        return string.Empty;
                    }
                    return tmp;
                }
                else // remove the character behind "$" in section
                {
                    // Counts the double quotes seen so far. An odd count means the scan is inside
                    // a quoted string, where a '$' is data. Example: in `Descr = "Cost $5"; $
                    // note` the first '$' comes after one quote and is kept; the second comes
                    // after two quotes and cuts the line to `Descr = "Cost $5";`.
                    doubleQuoteCounter = 0;
                    for (int i = 0; i < str.Length; i++)
                    {
                        char tmp = str[i];
                        if (tmp == '"')
                        {
                            doubleQuoteCounter++;
                            // A quote character is never itself a '$', so the scan moves straight
                            // to the next character.
                            continue;
                        }
                        // An even count, including zero, places this '$' outside every quoted
                        // string, so it starts the comment.
                        if (tmp == '$' && doubleQuoteCounter % 2 == 0)
                        {
                            return str.Substring(0, i).Trim();
                        }
                    }
                }
                // Every '$' on the line lay inside quotes, so the whole trimmed line is kept.
                return str;
            }
            // sb collects the output lines. sbMultiline holds the earlier pieces of a statement
            // that spans several lines; it is emptied after each statement so no piece carries
            // into the next one.
            StringBuilder sb = new StringBuilder();
            StringBuilder sbMultiline = new StringBuilder();
            // Reads the file as UTF-8. The using block closes the reader even though the method
            // returns from inside it.
            using (StreamReader sr = new StreamReader(edsFilePath, Encoding.UTF8))
            {
                string line = string.Empty;
                while (!sr.EndOfStream)
                {
                    line = sr.ReadLine();
                    // Blank lines carry nothing and are dropped before any other test.
                    if (string.IsNullOrWhiteSpace(line))
                    {
                        continue;
                    }
                    // Whole-line comments are dropped before the section test, so a commented-out
                    // `$ [Section]` is not taken as a header.
                    if (IsComment(line))
                    {
                        continue;
                    }
                    // A header is written on its own line and never joined with what follows, even
                    // when it does not end in ';'.
                    if (IsSection(line))
                    {
                        // Keeps everything up to and including the first ']', so `[Device] $
                        // header` is written as `[Device]`.
                        string tmp = line.Substring(0, line.IndexOf(']') + 1);
                        sb.AppendLine(tmp);
                        continue;
                    }
                    else // assembly into a line
                    {
                        // The comment is removed before the ';' test below, so `Key = 1; $ note`
                        // counts as a finished statement and is not joined with the next line.
                        line = RemoveComment(line);
                        if (string.IsNullOrWhiteSpace(line))
                        {
                            continue;
                        }
                        // Joins lines until a piece ends in ';', the file ends, or a piece is
                        // blank after its comment is removed. The substring test is reached only
                        // for a non-blank line, so Length - 1 is never negative.
                        while (!sr.EndOfStream && !string.IsNullOrWhiteSpace(line) && line.Substring(line.Length - 1, 1) != ";")
                        {
                            // Pieces are appended with no separator between them. Because
                            // RemoveComment trims each piece, `Key =` followed by `1;` joins as
                            // `Key =1;`, and `"a"` followed by `"b";` joins as `"a""b";`, which
                            // the quote regex then merges.
                            sbMultiline.Append(line);
                            line = sr.ReadLine();
                            // Blank and '$' comment lines between the pieces of one statement are
                            // skipped, so a comment in the middle of a long statement does not end
                            // it.
                            while (!sr.EndOfStream && (string.IsNullOrWhiteSpace(line) || IsComment(line)))
                            {
                                line = sr.ReadLine();
                            }
                            // The new piece is stripped of any trailing comment before the loop
                            // tests its last character again.
                            line = RemoveComment(line);
                        }
                        // Holds every piece before the final one. It is empty when the statement
                        // fit on one line.
                        string lineA = sbMultiline.ToString();
                        if (!string.IsNullOrWhiteSpace(lineA))
                        {
                            // The final piece, normally the one ending in ';', is added after the
                            // collected pieces, and the cleanup runs once on the joined text so
                            // quotes split across lines can merge.
                            sb.AppendLine(RemoveSemicolonAndExtraDoubleQuotes(lineA + line));
                        }
                        else
                        {
                            // A single-line statement is cleaned up on its own.
                            sb.AppendLine(RemoveSemicolonAndExtraDoubleQuotes(line));
                        }
                        // Empties the collector so the next statement starts fresh.
                        sbMultiline.Clear();
                        continue;
                    }
                }

                // Lines are joined with Environment.NewLine by AppendLine, so the result ends with
                // a newline whenever the file held any content.
                return sb.ToString();
            }
        }

        /// <summary>
        /// Converts a string to EDS BOOL value<br />
        /// Ranges form 0 to 1
        /// </summary>
        /// <param name="value">
        /// Can either be decimal or have a hexadecimal format
        /// Range: "0" to "1" or prefix "0x" with "0" to "1"
        /// </param>
        /// <returns>EDS BOOL value</returns>
        public static MyResult<byte> ToEdsBool(string value)
        {
            // Trims and lower-cases the text, so " 0X1 " is read as "0x1". Null stays null and
            // fails the blank check.
            value = value?.Trim().ToLowerInvariant();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<byte>.Failure("Input string is null or white space.");
            }
            try
            {
                byte val = 0;
                // Convert.ToByte with base 16 accepts a leading "0x", so the prefix does not need
                // to be cut off. A bare "0x" has no digits and throws, which the catch reports as
                // a failure.
                if (value.StartsWith("0x"))
                {
                    val = Convert.ToByte(value, 16);
                }
                else
                {
                    val = Convert.ToByte(value, 10);
                }
                // Any byte other than 0 or 1 parses fine but is rejected below. Example: "2" and
                // "0x02" both give the out-of-range message, while "256" overflows a byte and
                // gives the exception message.
                if (val == 0)
                {
                    return MyResult<byte>.OK(0);
                }
                if (val == 1)
                {
                    return MyResult<byte>.OK(1);
                }

                return MyResult<byte>.Failure("Input value \"" + value + "\" is out of range (0 - 1).");
            }
            catch
            {
                // Parse errors from Convert, such as "yes", "1.0" or "-1", end here. The message
                // repeats the trimmed, lower-cased text, not the original.
                return MyResult<byte>.Failure("An exception occurred. Input value: \"" + value + "\"");
            }
        }

        /// <summary>
        /// Converts a string to EDS USINT(Unsigned 8bit integer) value, default value range 0 to 255<br />
        /// Also applicable for EDS Struct-USINT
        /// </summary>
        /// <param name="value">
        /// Can either be decimal or have a hexadecimal format<br />
        /// Range: "0" to "255" or prefix "0x" with "00" to "FF"
        /// </param>
        /// <param name="minValue">minValue of EDS USINT</param>
        /// <param name="maxValue">maxValue of EDS USINT</param>
        /// <returns>EDS USINT(Unsigned 8bit integer) value</returns>
        public static MyResult<byte> ToEdsUsint(string value, byte minValue = 0, byte maxValue = 255)
        {
            // Same scheme as the other integer parsers: trim and lower-case, choose base 16 only
            // for a "0x" prefix, otherwise base 10, then check the caller's range.
            value = value?.Trim().ToLowerInvariant();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<byte>.Failure("Input string is null or white space.");
            }
            try
            {
                byte val = 0;
                // Hex is recognized only with the prefix, so "FF" without it is parsed as decimal
                // and fails.
                if (value.StartsWith("0x"))
                {
                    val = Convert.ToByte(value, 16);
                }
                else
                {
                    val = Convert.ToByte(value, 10);
                }
                // minValue and maxValue narrow the accepted range without changing how the text is
                // parsed. Example: ToEdsUsint("0x20", 0, 16) parses 32 and fails with "out of
                // range (0 - 16)".
                if (val >= minValue && val <= maxValue)
                {
                    return MyResult<byte>.OK(val);
                }

                // Reached only when the text parsed within 0 to 255 but outside the caller's
                // bounds. Text above 255, such as "300", overflows in Convert and goes to the
                // catch instead.
                return MyResult<byte>.Failure($"Input value \"{value}\" is out of range ({minValue} - {maxValue}).");
            }
            catch
            {
                // Covers FormatException and OverflowException from Convert alike; the caller gets
                // only the message, not the exception.
                return MyResult<byte>.Failure("An exception occurred. Input value: \"" + value + "\"");
            }
        }

        /// <summary>
        /// Converts a string to EDS UINT(Unsigned 16bit integer) value, default value range 0 to 65535<br />
        /// Also applicable for EDS Struct-UINT
        /// </summary>
        /// <param name="value">
        /// Can either be decimal or have a hexadecimal format<br />
        /// Range: "0" to "65535" or prefix "0x" with "0000" to "FFFF"
        /// </param>
        /// <param name="minValue">minValue of EDS UINT</param>
        /// <param name="maxValue">maxValue of EDS UINT</param>
        /// <returns>EDS UINT(Unsigned 16bit integer) value</returns>
        public static MyResult<ushort> ToEdsUint(this string value, ushort minValue = 0, ushort maxValue = 65535)
        {
            // Extension on string, so both field.ToEdsUint() and ToEdsUint(field) work. ToEdsDate,
            // the EPATH and ENGUNIT branches, and the string-length cases in GetMinValue and
            // GetMaxValue all use this parser.
            value = value?.Trim().ToLowerInvariant();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<ushort>.Failure("Input string is null or white space.");
            }
            try
            {
                ushort val = 0;
                // Example: "0x1F4" and "500" both give 500. "65536" or "0x10000" overflows a
                // ushort and goes to the catch.
                if (value.StartsWith("0x"))
                {
                    val = Convert.ToUInt16(value, 16);
                }
                else
                {
                    val = Convert.ToUInt16(value, 10);
                }
                // The bounds are inclusive, so with the defaults every value a ushort can hold
                // passes.
                if (val >= minValue && val <= maxValue)
                {
                    return MyResult<ushort>.OK(val);
                }

                return MyResult<ushort>.Failure($"Input value \"{value}\" is out of range ({minValue} - {maxValue}).");
            }
            catch
            {
                // A negative decimal such as "-1" cannot fit an unsigned type, so Convert throws
                // and the failure is reported here.
                return MyResult<ushort>.Failure("An exception occurred. Input value: \"" + value + "\"");
            }
        }

        /// <summary>
        /// Converts a string to EDS UDINT(Unsigned 32bit integer) value, default value range 0 to 4294967295<br />
        /// Also applicable for EDS Struct-UDINT
        /// </summary>
        /// <param name="value">
        /// Can either be decimal or have a hexadecimal format<br />
        /// Range: "0" to "4294967295" or prefix "0x" with "00000000" to "FFFFFFFF"
        /// </param>
        /// <param name="minValue">minValue of EDS UDINT</param>
        /// <param name="maxValue">maxValue of EDS UDINT</param>
        /// <returns>EDS UDINT(Unsigned 32bit integer) value</returns>
        public static MyResult<uint> ToEdsUdint(this string value, uint minValue = 0, uint maxValue = 4294967295)
        {
            // Extension on string. ToEdsTimeOfDay calls it with an upper bound of 86399999 instead
            // of the full 32-bit range.
            value = value?.Trim().ToLowerInvariant();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<uint>.Failure("Input string is null or white space.");
            }
            try
            {
                uint val = 0;
                // Example: "0xFFFFFFFF" gives 4294967295, the default maxValue. "4294967296"
                // overflows and fails in the catch.
                if (value.StartsWith("0x"))
                {
                    val = Convert.ToUInt32(value, 16);
                }
                else
                {
                    val = Convert.ToUInt32(value, 10);
                }
                // With the defaults this check always passes once parsing succeeds; it matters
                // only when a caller passes narrower bounds.
                if (val >= minValue && val <= maxValue)
                {
                    return MyResult<uint>.OK(val);
                }

                return MyResult<uint>.Failure($"Input value \"{value}\" is out of range ({minValue} - {maxValue}).");
            }
            catch
            {
                return MyResult<uint>.Failure("An exception occurred. Input value: \"" + value + "\"");
            }
        }

        /// <summary>
        /// Converts a string to EDS ULINT(Unsigned 64bit integer) value, default value range 0 to 18446744073709551615<br />
        /// Also applicable for EDS Struct-ULINT
        /// </summary>
        /// <param name="value">
        /// Can either be decimal or have a hexadecimal format<br />
        /// Range: "0" to "18446744073709551615" or prefix "0x" with "0000000000000000" to "FFFFFFFFFFFFFFFF"
        /// </param>
        /// <param name="minValue">minValue of EDS ULINT</param>
        /// <param name="maxValue">maxValue of EDS ULINT</param>
        /// <returns>EDS ULINT(Unsigned 64bit integer) value</returns>
        public static MyResult<ulong> ToEdsUlint(string value, ulong minValue = 0, ulong maxValue = 18446744073709551615)
        {
            // 64-bit version of the same scheme. The default maxValue equals ulong.MaxValue, so
            // only a caller-supplied bound can reject a parsed value.
            value = value?.Trim().ToLowerInvariant();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<ulong>.Failure("Input string is null or white space.");
            }
            try
            {
                ulong val = 0;
                if (value.StartsWith("0x"))
                {
                    // Up to 16 hex digits after "0x" fit; a 17th digit overflows and is caught
                    // below.
                    val = Convert.ToUInt64(value, 16);
                }
                else
                {
                    val = Convert.ToUInt64(value, 10);
                }
                if (val >= minValue && val <= maxValue)
                {
                    return MyResult<ulong>.OK(val);
                }

                return MyResult<ulong>.Failure($"Input value \"{value}\" is out of range ({minValue} - {maxValue}).");
            }
            catch
            {
                return MyResult<ulong>.Failure("An exception occurred. Input value: \"" + value + "\"");
            }
        }

        /// <summary>
        /// Converts a string to EDS SINT(Signed 8bit integer) value, default value range -128 to 127<br />
        /// Also applicable for EDS Struct-SINT
        /// </summary>
        /// <param name="value">
        /// Can either be decimal or have a hexadecimal format<br />
        /// Range: "-128" to "127" or prefix "0x" with "00" to "7F"
        /// </param>
        /// <param name="minValue">minValue of EDS SINT</param>
        /// <param name="maxValue">maxValue of EDS SINT</param>
        /// <returns>EDS SINT(Signed 8bit integer) value</returns>
        public static MyResult<sbyte> ToEdsSint(string value, sbyte minValue = sbyte.MinValue, sbyte maxValue = sbyte.MaxValue)
        {
            // Signed parsing: decimal text may carry a leading '-', so "-128" is accepted in base
            // 10. The defaults span the whole sbyte range.
            value = value?.Trim().ToLowerInvariant();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<sbyte>.Failure("Input string is null or white space.");
            }
            try
            {
                sbyte val = 0;
                if (value.StartsWith("0x"))
                {
                    val = Convert.ToSByte(value, 16);
                }
                else
                {
                    // Example: "-5" gives -5 and "128" overflows an sbyte and fails in the catch.
                    val = Convert.ToSByte(value, 10);
                }
                // With narrower bounds, such as ToEdsSint("-5", 0, 100), a parsed negative value
                // fails with the out-of-range message.
                if (val >= minValue && val <= maxValue)
                {
                    return MyResult<sbyte>.OK(val);
                }

                return MyResult<sbyte>.Failure($"Input value \"{value}\" is out of range ({minValue} - {maxValue}).");
            }
            catch
            {
                return MyResult<sbyte>.Failure("An exception occurred. Input value: \"" + value + "\"");
            }
        }

        /// <summary>
        /// Converts a string to EDS INT(Signed 16bit integer) value, default value range -32768 to 32767<br />
        /// Also applicable for EDS Struct-INT
        /// </summary>
        /// <param name="value">
        /// Can either be decimal or have a hexadecimal format<br />
        /// Range: "-32768" to "32767" or prefix "0x" with "0000" to "7FFF"
        /// </param>
        /// <param name="minValue">minValue of EDS INT</param>
        /// <param name="maxValue">maxValue of EDS INT</param>
        /// <returns>EDS INT(Signed 16bit integer) value</returns>
        public static MyResult<short> ToEdsInt(string value, short minValue = short.MinValue, short maxValue = short.MaxValue)
        {
            // 16-bit signed version. ToEdsItime and the INT cases of GetMinValue, GetMaxValue and
            // GetValueInstance go through it.
            value = value?.Trim().ToLowerInvariant();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<short>.Failure("Input string is null or white space.");
            }
            try
            {
                short val = 0;
                if (value.StartsWith("0x"))
                {
                    val = Convert.ToInt16(value, 16);
                }
                else
                {
                    // Example: "-32768" gives short.MinValue; "32768" overflows and fails in the
                    // catch.
                    val = Convert.ToInt16(value, 10);
                }
                if (val >= minValue && val <= maxValue)
                {
                    return MyResult<short>.OK(val);
                }

                return MyResult<short>.Failure($"Input value \"{value}\" is out of range ({minValue} - {maxValue}).");
            }
            catch
            {
                return MyResult<short>.Failure("An exception occurred. Input value: \"" + value + "\"");
            }
        }

        /// <summary>
        /// Converts a string to EDS DINT(Signed 32bit integer) value, default value range -2147483648 to 2147483647<br />
        /// Also applicable for EDS Struct-DINT
        /// </summary>
        /// <param name="value">
        /// Can either be decimal or have a hexadecimal format<br />
        /// Range: "-2147483648" to "2147483647" or prefix "0x" with "00000000" to "7FFFFFFF"
        /// </param>
        /// <param name="minValue">minValue of EDS DINT</param>
        /// <param name="maxValue">maxValue of EDS DINT</param>
        /// <returns>EDS DINT(Signed 32bit integer) value</returns>
        public static MyResult<int> ToEdsDint(string value, int minValue = int.MinValue, int maxValue = int.MaxValue)
        {
            // 32-bit signed version, shared by the STIME, FTIME and TIME wrappers through their
            // default bounds.
            value = value?.Trim().ToLowerInvariant();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<int>.Failure("Input string is null or white space.");
            }
            try
            {
                int val = 0;
                if (value.StartsWith("0x"))
                {
                    val = Convert.ToInt32(value, 16);
                }
                else
                {
                    // Example: "-2147483648" gives int.MinValue and "2147483648" overflows and
                    // fails.
                    val = Convert.ToInt32(value, 10);
                }
                if (val >= minValue && val <= maxValue)
                {
                    return MyResult<int>.OK(val);
                }

                return MyResult<int>.Failure($"Input value \"{value}\" is out of range ({minValue} - {maxValue}).");
            }
            catch
            {
                return MyResult<int>.Failure("An exception occurred. Input value: \"" + value + "\"");
            }
        }

        /// <summary>
        /// Converts a string to EDS LINT(Signed 64bit integer) value, default value range -9223372036854775808 to 9223372036854775807<br />
        /// Also applicable for EDS Struct-LINT
        /// </summary>
        /// <param name="value">
        /// Can either be decimal or have a hexadecimal format<br />
        /// Range: "-9223372036854775808" to "9223372036854775807" or prefix "0x" with "0000000000000000" to "7FFFFFFFFFFFFFFF"
        /// </param>
        /// <param name="minValue">minValue of EDS LINT</param>
        /// <param name="maxValue">maxValue of EDS LINT</param>
        /// <returns>EDS LINT(Signed 64bit integer) value</returns>
        public static MyResult<long> ToEdsLint(string value, long minValue = long.MinValue, long maxValue = long.MaxValue)
        {
            // 64-bit signed version, reached directly or through ToEdsLtime.
            value = value?.Trim().ToLowerInvariant();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<long>.Failure("Input string is null or white space.");
            }
            try
            {
                long val = 0;
                if (value.StartsWith("0x"))
                {
                    val = Convert.ToInt64(value, 16);
                }
                else
                {
                    // Example: "-9223372036854775808" gives long.MinValue; one more digit of
                    // magnitude overflows and fails in the catch.
                    val = Convert.ToInt64(value, 10);
                }
                if (val >= minValue && val <= maxValue)
                {
                    return MyResult<long>.OK(val);
                }

                return MyResult<long>.Failure($"Input value \"{value}\" is out of range ({minValue} - {maxValue}).");
            }
            catch
            {
                return MyResult<long>.Failure("An exception occurred. Input value: \"" + value + "\"");
            }
        }

        /// <summary>
        /// Converts a string to EDS BYTE(Bit string - 8bit) value, default value range 0 to 255<br />
        /// Also applicable for EDS Struct-BYTE
        /// </summary>
        /// <param name="value">
        /// Can either be decimal or have a hexadecimal format<br />
        /// Other value format: Starts with "0b" followed by binary bits<br />
        /// Range: "0" to "255" or prefix "0x" with "00" to "FF" or prefix "0b" with "00000000" to "11111111"
        /// </param>
        /// <param name="minValue">minValue of EDS BYTE</param>
        /// <param name="maxValue">maxValue of EDS BYTE</param>
        /// <returns>EDS BYTE(Bit string - 8bit) value</returns>
        public static MyResult<byte> ToEdsByte(string value, byte minValue = 0, byte maxValue = 255)
        {
            // Bit-string parser: adds a "0b" binary form to the decimal and "0x" hex forms
            // accepted by ToEdsUsint.
            value = value?.Trim().ToLowerInvariant();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<byte>.Failure("Input string is null or white space.");
            }
            try
            {
                byte val = 0;
                if (value.StartsWith("0x"))
                {
                    val = Convert.ToByte(value, 16);
                }
                else if (value.StartsWith("0b"))
                {
                    // Convert does not accept a "0b" prefix in base 2, so the first two characters
                    // are cut off before parsing. Example: "0b1010" parses "1010" to 10, and
                    // "0b102" fails because '2' is not a binary digit.
                    val = Convert.ToByte(value.Substring(2), 2);
                }
                else
                {
                    // Text with neither prefix is read as decimal, so "1010" gives one thousand
                    // and ten, which overflows a byte and fails.
                    val = Convert.ToByte(value, 10);
                }
                if (val >= minValue && val <= maxValue)
                {
                    return MyResult<byte>.OK(val);
                }

                return MyResult<byte>.Failure($"Input value \"{value}\" is out of range ({minValue} - {maxValue}).");
            }
            catch
            {
                return MyResult<byte>.Failure("An exception occurred. Input value: \"" + value + "\"");
            }
        }

        /// <summary>
        /// Converts a string to EDS WORD(Bit string - 16bit) value, default value range 0 to 65535<br />
        /// Also applicable for EDS Struct-WORD
        /// </summary>
        /// <param name="value">
        /// Can either be decimal or have a hexadecimal format<br />
        /// Other value format: Starts with "0b" followed by binary bits<br />
        /// Range: "0" to "65535" or prefix "0x" with "0000" to "FFFF" or prefix "0b" with "0000000000000000" to "1111111111111111"
        /// </param>
        /// <param name="minValue">minValue of EDS WORD</param>
        /// <param name="maxValue">maxValue of EDS WORD</param>
        /// <returns>EDS WORD(Bit string - 16bit) value</returns>
        public static MyResult<ushort> ToEdsWord(string value, ushort minValue = 0, ushort maxValue = 65535)
        {
            value = value?.Trim().ToLowerInvariant();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<ushort>.Failure("Input string is null or white space.");
            }
            try
            {
                ushort val = 0;
                if (value.StartsWith("0x"))
                {
                    val = Convert.ToUInt16(value, 16);
                }
                else if (value.StartsWith("0b"))
                {
                    // Example: "0b1111111111111111" gives 65535; seventeen binary digits overflow
                    // a ushort and fail in the catch.
                    val = Convert.ToUInt16(value.Substring(2), 2);
                }
                else
                {
                    val = Convert.ToUInt16(value, 10);
                }
                if (val >= minValue && val <= maxValue)
                {
                    return MyResult<ushort>.OK(val);
                }

                return MyResult<ushort>.Failure($"Input value \"{value}\" is out of range ({minValue} - {maxValue}).");
            }
            catch
            {
                return MyResult<ushort>.Failure("An exception occurred. Input value: \"" + value + "\"");
            }
        }

        /// <summary>
        /// Converts a string to EDS DWORD(Bit string - 32bit) value, default value range 0 to 4294967295<br />
        /// Also applicable for EDS Struct-DWORD
        /// </summary>
        /// <param name="value">
        /// Can either be decimal or have a hexadecimal format<br />
        /// Other value format: Starts with "0b" followed by binary bits<br />
        /// Range: "0" to "4294967295" or prefix "0x" with "00000000" to "FFFFFFFF" or prefix "0b" with "00000000000000000000000000000000" to "11111111111111111111111111111111"
        /// </param>
        ///<param name="minValue">minValue of EDS DWORD</param>
        /// <param name="maxValue">maxValue of EDS DWORD</param>
        /// <returns>EDS DWORD(Bit string - 32bit) value</returns>
        public static MyResult<uint> ToEdsDword(this string value, uint minValue = 0, uint maxValue = 4294967295)
        {
            // Extension on string. The prefix test is done on the lower-cased text, so "0B101" and
            // "0X1F" are also recognized.
            value = value?.Trim().ToLowerInvariant();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<uint>.Failure("Input string is null or white space.");
            }
            try
            {
                uint val = 0;
                if (value.StartsWith("0x"))
                {
                    val = Convert.ToUInt32(value, 16);
                }
                else if (value.StartsWith("0b"))
                {
                    // Up to 32 binary digits fit after "0b". Example: "0b100000000" gives 256.
                    val = Convert.ToUInt32(value.Substring(2), 2);
                }
                else
                {
                    val = Convert.ToUInt32(value, 10);
                }
                if (val >= minValue && val <= maxValue)
                {
                    return MyResult<uint>.OK(val);
                }

                return MyResult<uint>.Failure($"Input value \"{value}\" is out of range ({minValue} - {maxValue}).");
            }
            catch
            {
                return MyResult<uint>.Failure("An exception occurred. Input value: \"" + value + "\"");
            }
        }

        /// <summary>
        /// Converts a string to EDS LWORD(Bit string - 64bit) value, default value range 0 to 18446744073709551615<br />
        /// Also applicable for EDS Struct-LWORD
        /// </summary>
        /// <param name="value">
        /// Can either be decimal or have a hexadecimal format<br />
        /// Other value format: Starts with "0b" followed by binary bits<br />
        /// Range: "0" to "18446744073709551615" or prefix "0x" with "0000000000000000" to "FFFFFFFFFFFFFFFF" or prefix "0b" with "0000000000000000000000000000000000000000000000000000000000000000" to "1111111111111111111111111111111111111111111111111111111111111111"
        /// </param>
        /// <param name="minValue">minValue of EDS LWORD</param>
        /// <param name="maxValue">maxValue of EDS LWORD</param>
        /// <returns>EDS LWORD(Bit string - 64bit) value</returns>
        public static MyResult<ulong> ToEdsLword(string value, ulong minValue = 0, ulong maxValue = 18446744073709551615)
        {
            // 64-bit bit-string parser. As with ToEdsUlint, the default bounds cover every ulong,
            // so only caller-supplied bounds can reject a parsed value.
            value = value?.Trim().ToLowerInvariant();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<ulong>.Failure("Input string is null or white space.");
            }
            try
            {
                ulong val = 0;
                if (value.StartsWith("0x"))
                {
                    val = Convert.ToUInt64(value, 16);
                }
                else if (value.StartsWith("0b"))
                {
                    // Example: "0b" followed by 64 ones gives ulong.MaxValue.
                    val = Convert.ToUInt64(value.Substring(2), 2);
                }
                else
                {
                    val = Convert.ToUInt64(value, 10);
                }
                if (val >= minValue && val <= maxValue)
                {
                    return MyResult<ulong>.OK(val);
                }

                return MyResult<ulong>.Failure($"Input value \"{value}\" is out of range ({minValue} - {maxValue}).");
            }
            catch
            {
                return MyResult<ulong>.Failure("An exception occurred. Input value: \"" + value + "\"");
            }
        }

        /// <summary>
        /// Converts a string to EDS REAL(32-bit floating point) value, default value range -3.402823E+38 to 3.402823E+38<br />
        /// Also applicable for EDS Struct-REAL
        /// </summary>
        /// <param name="value">
        /// Range: -3.402823E+38 to 3.402823E+38
        /// </param>
        /// <param name="minValue">minValue of EDS REAL</param>
        /// <param name="maxValue">maxValue of EDS REAL</param>
        /// <returns>EDS REAL(32-bit floating point) value</returns>
        public static MyResult<float> ToEdsReal(string value, float minValue = float.MinValue, float maxValue = float.MaxValue)
        {
            // Floating-point parsers accept decimal and exponent forms only; "0x10" has no hex
            // branch here and fails in the catch.
            value = value?.Trim().ToLower();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<float>.Failure("Input string is null or white space.");
            }
            try
            {
                // Parses with the en-US culture, so '.' is always the decimal separator whatever
                // the machine culture is. Example: "1.5e3" gives 1500.
                float val = Convert.ToSingle(value, new CultureInfo("en-US"));
                // float.MinValue is the most negative finite float, so with the default bounds any
                // finite parsed value passes.
                if (val >= minValue && val <= maxValue)
                {
                    return MyResult<float>.OK(val);
                }

                return MyResult<float>.Failure($"Input value \"{value}\" is out of range ({minValue} - {maxValue}).");
            }
            catch
            {
                return MyResult<float>.Failure("An exception occurred. Input value: \"" + value + "\"");
            }
        }

        /// <summary>
        /// Converts a string to EDS LREAL(64-bit floating point) value, default value range -1.7976931348623157E+308 to 1.7976931348623157E+308<br />
        /// Also applicable for EDS Struct-LREAL
        /// </summary>
        /// <param name="value">
        /// Range: -1.7976931348623157E+308 to 1.7976931348623157E+308
        /// </param>
        /// <param name="minValue">minValue of EDS LREAL</param>
        /// <param name="maxValue">maxValue of EDS LREAL</param>
        /// <returns>EDS LREAL(64-bit floating point) value</returns>
        public static MyResult<double> ToEdsLreal(string value, double minValue = double.MinValue, double maxValue = double.MaxValue)
        {
            // 64-bit version of ToEdsReal, with the same culture and the same inclusive range
            // check.
            value = value?.Trim().ToLower();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<double>.Failure("Input string is null or white space.");
            }
            try
            {
                // Example: "-2.5" gives -2.5 and "1e308" is within range; text that is not a
                // number, such as "abc", throws and fails.
                double val = Convert.ToDouble(value, new CultureInfo("en-US"));
                if (val >= minValue && val <= maxValue)
                {
                    return MyResult<double>.OK(val);
                }

                return MyResult<double>.Failure($"Input value \"{value}\" is out of range ({minValue} - {maxValue}).");
            }
            catch
            {
                return MyResult<double>.Failure("An exception occurred. Input value: \"" + value + "\"");
            }
        }

        /// <summary>
        /// Converts a string to EDS DATE value (processes as UINT), default value range 0 to 65535<br />
        /// Also applicable for EDS Struct-DATE
        /// </summary>
        /// <param name="value">
        /// Can either be decimal or have a hexadecimal format<br />
        /// Range: "0" to "65535" or prefix "0x" with "0000" to "FFFF"
        /// </param>
        /// <param name="minValue">minValue of EDS DATE</param>
        /// <param name="maxValue">maxValue of EDS DATE</param>
        /// <returns>EDS DATE value</returns>
        public static MyResult<ushort> ToEdsDate(string value, ushort minValue = 0, ushort maxValue = 65535)
        {
            // A DATE is read exactly as a UINT, so hex and decimal input and the default range 0
            // to 65535 are the same as ToEdsUint.
            return ToEdsUint(value, minValue, maxValue);
        }

        /// <summary>
        /// Converts a string to EDS STRING(7-bit ASCII text string with 1 byte per character) value, default value range 0 to 255 bytes<br />
        /// Also applicable for EDS Struct-STRING
        /// </summary>
        /// <param name="value">
        /// STRING(7-bit ASCII text string with 1 byte per character) or Struct-STRING<br />
        /// Range: 0 to 255 bytes
        /// </param>
        /// <returns>EDS STRING(7-bit ASCII text string with 1 byte per character) value</returns>
        public static MyResult<string> ToEdsString(this string value)
        {
            // The text is not trimmed, so it must start and end with the quote itself: `"abc"`
            // gives abc, while ` "abc"` with a leading space fails. Callers such as GetFieldList
            // trim fields first.
            string result = value;
            if (value.StartsWith("\"") && value.EndsWith("\""))
            {
                // Only the outer pair of quotes is removed; inner quotes stay. Example: `"a"b"`
                // gives a"b, and `""` gives an empty string.
                result = value.Substring(1, value.Length - 2);
            }
            else
            {
                // Unquoted text is rejected rather than returned as is, which is how ToEdsEpath
                // and ConvertPackedToPaddedEPATH tell a quoted path from a bad one.
                return MyResult<string>.Failure("Field value is invalid.");
            }

            return MyResult<string>.OK(result);
        }

        /// <summary>
        /// Converts a string to EDS SHORT_STRING value (processes as STRING), default value range 0 to 255 bytes<br />
        /// Also applicable for EDS Struct-SHORT_STRING
        /// </summary>
        /// <param name="value">
        /// Range: 0 to 255 bytes
        /// </param>
        /// <returns>EDS SHORT_STRING value</returns>
        public static MyResult<string> ToEdsShortString(string value)
        {
            // A SHORT_STRING has the same quoted text form as a STRING, so it is parsed the same
            // way and no length limit is checked here.
            return ToEdsString(value);
        }

        /// <summary>
        /// Converts a string to EDS SHORT_STRING2 value - To Support "L" string for UTF-8, default value range 0 to 255 bytes<br />
        /// </summary>
        /// <param name="value">
        /// Range: 0 to 255 bytes
        /// </param>
        /// <returns>EDS SHORT_STRING2 value</returns>
        public static MyResult<string> ToEdsShortString2(string value)
        {
            // The pattern is not anchored and the group is greedy. `L"abc"` gives abc; `L"a" x
            // "b"` gives a" x "b, because the group runs to the last quote; text before the L, as
            // in `xL"a"`, still matches.
            Match match = Regex.Match(value, @"L""(.*)""");
            if (!match.Success)
            {
                return MyResult<string>.Failure("Incorrect input string format.");
            }
            // Group 1 holds the text between the opening L" and the last closing quote.
            return MyResult<string>.OK(match.Groups[1].Value);
        }

        /// <summary>
        /// Converts a string to EDS STIME value (processes as DINT, signed 32-bit integer representing a number of 100 microsecond units per day.)<br />
        /// </summary>
        /// <param name="value">
        /// Can either be decimal or have a hexadecimal format<br />
        /// Range: "-2147483648" to "2147483647" or prefix "0x" with "00000000" to "FFFFFFFF"
        /// </param>
        /// <returns>EDS STIME</returns>
        public static MyResult<int> ToEdsStime(string value)
        {
            // STIME takes the full int range through ToEdsDint's default bounds; no narrower limit
            // is applied.
            return ToEdsDint(value);
        }

        /// <summary>
        /// Converts a string to EDS FTIME value (processes as DINT, signed 32-bit integer representing a number of 100 microsecond units per day.)<br />
        /// </summary>
        /// <param name="value">
        /// Can either be decimal or have a hexadecimal format<br />
        /// Range: "-2147483648" to "2147483647" or prefix "0x" with "00000000" to "FFFFFFFF"
        /// </param>
        /// <returns>EDS FTIME</returns>
        public static MyResult<int> ToEdsFtime(string value)
        {
            // Same parsing and range as STIME and TIME, through ToEdsDint with its defaults.
            return ToEdsDint(value);
        }

        /// <summary>
        /// Converts a string to EDS LTIME value (processes as LINT, signed 64-bit integer representing a number of nanosecond units per day.)<br />
        /// </summary>
        /// <param name="value">
        /// Can either be decimal or have a hexadecimal format<br />
        /// Range: "-9223372036854775808" to "9223372036854775807" or prefix "0x" with "0000000000000000" to "FFFFFFFFFFFFFFFF"
        /// </param>
        /// <returns>EDS LTIME value</returns>
        public static MyResult<long> ToEdsLtime(string value)
        {
            // Parsed through ToEdsLint with the full long range.
            return ToEdsLint(value);
        }

        /// <summary>
        /// Converts a string to EDS ITIME value (processes as INT, signed 16-bit integer representing a number of 100 micro-seconds.
        /// </summary>
        /// <param name="value">
        /// Can either be decimal or have a hexadecimal format<br />
        /// Range: "-32768" to "32767" or prefix "0x" with "0000" to "7FFF"
        /// </param>
        /// <returns>EDS ITIME value</returns>
        public static MyResult<short> ToEdsItime(string value)
        {
            // Parsed through ToEdsInt with the full short range, so "32767" is the largest value
            // accepted.
            return ToEdsInt(value);
        }

        /// <summary>
        /// Converts a string to EDS TIME value (processes as DINT, 32-bit signed integer that represents 1 millisecond.)<br />
        /// </summary>
        /// <param name="value">
        /// Can either be decimal or have a hexadecimal format<br />
        /// Range: "-2147483648" to "2147483647" or prefix "0x" with "00000000" to "FFFFFFFF"
        /// </param>
        /// <returns>EDS TIME</returns>
        public static MyResult<int> ToEdsTime(string value)
        {
            // Parsed through ToEdsDint with the full int range.
            return ToEdsDint(value);
        }

        /// <summary>
        /// Converts a string to EDS Time_OfDay value (unsigned 32-bit integer that identifies the clock time.), default value range 0 to 86399999<br />
        /// </summary>
        /// <param name="value">
        /// Can either be decimal or have a hexadecimal format<br />
        /// Range: "0" to "86399999" or prefix "0x" with "00000000" to "052F567F"
        /// </param>
        /// <returns>EDS Time_OfDay</returns>
        public static MyResult<uint> ToEdsTimeOfDay(string value)
        {
            // The upper bound is passed to ToEdsUdint, so "86399999" passes while "86400000" or
            // "0x052F5680" parses but fails with the out-of-range message.
            return ToEdsUdint(value, 0, 86399999);
        }

        /// <summary>
        /// Converts a string to EDS Traffic_SpecN_TxRx<br />
        /// </summary>
        /// <param name="value">
        /// Options : 
        /// Enum.GetName(typeof(Capacity_TSpecN_TxRx), Capacity_TSpecN_TxRx.Tx), 
        /// Enum.GetName(typeof(Capacity_TSpecN_TxRx), Capacity_TSpecN_TxRx.Rx), 
        /// Enum.GetName(typeof(Capacity_TSpecN_TxRx), Capacity_TSpecN_TxRx.TxRx)
        /// </param>
        /// <returns>enum "Capacity_TSpecN_TxRx"</returns>
        public static MyResult<Capacity_TSpecN_TxRx> ToTrafficSpecTxRx(string value)
        {
            // Only surrounding whitespace is removed; the case is kept, so the match below is
            // exact.
            value = value?.Trim();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<Capacity_TSpecN_TxRx>.Failure("Input string is null or white space.");
            }
            // Case-sensitive: "Tx", "Rx" and "TxRx" are accepted, and "tx" or "TXRX" fall to the
            // failure.
            switch (value)
            {
                case "Tx":
                    return MyResult<Capacity_TSpecN_TxRx>.OK(Capacity_TSpecN_TxRx.Tx);
                case "Rx":
                    return MyResult<Capacity_TSpecN_TxRx>.OK(Capacity_TSpecN_TxRx.Rx);
                case "TxRx":
                    return MyResult<Capacity_TSpecN_TxRx>.OK(Capacity_TSpecN_TxRx.TxRx);
                default:
                    // The message is worded as an exception, but no exception occurs; the text
                    // simply matched none of the three names.
                    return MyResult<Capacity_TSpecN_TxRx>.Failure("An exception occurred. Input value: \"" + value + "\"");
            }
        }

        /// <summary>
        /// Converts a string to EDS Port_PortN_PortType, default value is "ETHERNET"<br />
        /// </summary>
        /// <param name="value">
        ///  Options : 
        /// Enum.GetName(typeof(Port_PortN_PortType), Port_PortN_PortType.ControlNet), 
        /// Enum.GetName(typeof(Port_PortN_PortType), Port_PortN_PortType.ControlNet_Redundant), 
        /// Enum.GetName(typeof(Port_PortN_PortType), Port_PortN_PortType.TCP), 
        /// Enum.GetName(typeof(Port_PortN_PortType), Port_PortN_PortType.DeviceNet), 
        /// Enum.GetName(typeof(Port_PortN_PortType), Port_PortN_PortType.CompoNet), 
        /// Enum.GetName(typeof(Port_PortN_PortType), Port_PortN_PortType.ModbusTCP), 
        /// Enum.GetName(typeof(Port_PortN_PortType), Port_PortN_PortType.ModbusSL), 
        /// Enum.GetName(typeof(Port_PortN_PortType), Port_PortN_PortType.SERCOS_III), 
        /// Enum.GetName(typeof(Port_PortN_PortType), Port_PortN_PortType.HART), 
        /// Enum.GetName(typeof(Port_PortN_PortType), Port_PortN_PortType.IO_Link)
        /// </param>
        /// <returns>enum "Port_PortN_PortType"</returns>
        public static MyResult<Port_PortN_PortType> ToPortType(string value)
        {
            // Matching is exact and case-sensitive after trimming. Only null or blank text fails;
            // any other text yields a successful result.
            value = value?.Trim();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<Port_PortN_PortType>.Failure("Input string is null or white space.");
            }
            switch (value)
            {
                case "ControlNet":
                    return MyResult<Port_PortN_PortType>.OK(Port_PortN_PortType.ControlNet);
                case "ControlNet_Redundant":
                    return MyResult<Port_PortN_PortType>.OK(Port_PortN_PortType.ControlNet_Redundant);
                case "TCP":
                    return MyResult<Port_PortN_PortType>.OK(Port_PortN_PortType.TCP);
                case "DeviceNet":
                    return MyResult<Port_PortN_PortType>.OK(Port_PortN_PortType.DeviceNet);
                case "CompoNet":
                    return MyResult<Port_PortN_PortType>.OK(Port_PortN_PortType.CompoNet);
                case "ModbusTCP":
                    return MyResult<Port_PortN_PortType>.OK(Port_PortN_PortType.ModbusTCP);
                case "ModbusSL":
                    return MyResult<Port_PortN_PortType>.OK(Port_PortN_PortType.ModbusSL);
                case "SERCOS_III":
                    return MyResult<Port_PortN_PortType>.OK(Port_PortN_PortType.SERCOS_III);
                case "HART":
                    return MyResult<Port_PortN_PortType>.OK(Port_PortN_PortType.HART);
                // The file form uses a hyphen, "IO-Link", while the enum member uses an
                // underscore, so "IO_Link" does not match this case and falls to the default.
                case "IO-Link":
                    return MyResult<Port_PortN_PortType>.OK(Port_PortN_PortType.IO_Link);
                default:
                    // Unknown text, including lower-case forms such as "tcp", is reported as
                    // success with TCP, so callers cannot use Result to detect an unrecognized
                    // port type.
                    return MyResult<Port_PortN_PortType>.OK(Port_PortN_PortType.TCP);
            }
        }

        /// <summary>
        /// Converts a string to EDS YESNO value (processes as a boolean)<br />
        /// </summary>
        /// <param name="value">
        /// Options : "Yes", "No"
        /// </param>
        /// <returns>boolean</returns>
        public static MyResult<bool> ToEdsYesNo(string value)
        {
            // Only surrounding whitespace is removed. Matching is case-sensitive, so "yes" or
            // "YES" fails.
            value = value?.Trim();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<bool>.Failure("Input string is null or white space.");
            }
            // String.Equals here compares ordinally, so the text must be exactly "Yes".
            if (value.Equals("Yes"))
            {
                return MyResult<bool>.OK(true);
            }
            if (value.Equals("No"))
            {
                return MyResult<bool>.OK(false);
            }
            return MyResult<bool>.Failure("An exception occurred. Input value: \"" + value + "\"");
        }

        /// <summary>
        /// Gets the size of the specified EDS data type
        /// </summary>
        /// <returns>The size of the specified value in bytes</returns>
        public static MyResult<byte> ToDataTypeSize(string value, DataType dataType)
        {
            // Stays 0 for the EPATH and Empty cases; every other type either sets it below or
            // returns its own result.
            byte result = 0;
            switch (dataType)
            {
                case DataType.STRING:
                case DataType.Struct_STRING:
                case DataType.SHORT_STRING:
                case DataType.Struct_SHORT_STRING:
                    // The string types get a fixed size of 1 and the value text is ignored for
                    // them.
                    result = 1;
                    break;
                case DataType.SHORT_STRING2:
                case DataType.Struct_SHORT_STRING2:
                    // SHORT_STRING2 gets a fixed size of 2; the value text is again ignored.
                    result = 2;
                    break;
                case DataType.EPATH:
                case DataType.Empty:
                    // EPATH and Empty have no fixed size and report 0 as a success.
                    result = 0;
                    break;
                default:
                    // For every other DataType the size comes from the field text itself, read as
                    // a USINT.
                    value = value?.Trim().ToLowerInvariant();
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        // A blank size field counts as 0 and is a success, not a failure.
                        return MyResult<byte>.OK(0);
                    }
                    // Any value from 0 to 255 is accepted. "0x04" gives 4, and "256" fails through
                    // ToEdsUsint's catch.
                    return ToEdsUsint(value);
            }
            return MyResult<byte>.OK(result);
        }

        /// <summary>
        /// Gets the str array of the specified value divided by ","
        /// </summary>
        /// <returns>The str array of the specified value divided by ","</returns>
        public static IReadOnlyList<string> GetFieldList(this string value)
        {
            // subStringStartIndex marks where the current field begins. After the first split it
            // points at the separating comma, which the Trim(',') below removes.
            int quotationCount = 0; // Ensure each quote pairing is enclosed
            int subStringStartIndex = 0;
            List<string> fieldList = new List<string>();
            // An empty value yields one empty field, not an empty list, so callers can still read
            // the first field.
            if (value.Length < 1)
            {
                fieldList.Add(string.Empty);
                return fieldList;
            }
            for (int i = 0; i < value.Length; i++)
            {
                char currentChar = value[i];
                bool isLastChar = i == value.Length - 1;
                // A comma splits fields only when an even number of quotes has been seen, meaning
                // it is outside any quoted string. Example: in `"a,b",c` the first comma follows
                // one quote and is kept inside the field.
                bool isDivide = currentChar == ',' && quotationCount % 2 == 0;
                // A quote in the last position is not counted. The last character ends the field
                // in any case, so the count is not needed after it.
                if (currentChar == '\"' && !isLastChar)
                {
                    quotationCount++;
                    // The current character here is a quote, not a comma, so this always sets
                    // isDivide to false; a quote never splits a field.
                    isDivide = currentChar == ',' && quotationCount % 2 == 0;
                }
                if (isDivide || isLastChar)
                {
                    // For a split at a comma the count excludes that comma; at the last character
                    // one is added so the last character is kept.
                    int count = i - subStringStartIndex;
                    if (isLastChar)
                    {
                        // Example: for "a,b", the last field starts at index 1 (the comma) with
                        // count 2 - 1 + 1 = 2, giving ",b", which the trim turns into "b".
                        count += 1;
                    }
                    // Removes commas at either end first, then spaces. Example: "a, b" gives "a"
                    // and "b", and "a,,b" gives "a", "" and "b".
                    string trimStr = value.Substring(subStringStartIndex, count).Trim(',').Trim(); // No comma, no space
                    fieldList.Add(trimStr);
                    // The next field starts at this comma rather than after it; the leading comma
                    // is trimmed off when that field is cut.
                    subStringStartIndex = i;
                    // A trailing comma means one more field follows that has no text. Example:
                    // "a," gives "a" and "".
                    if (isDivide && isLastChar)
                    {
                        fieldList.Add(string.Empty);
                    }
                }
            }
            return fieldList;
        }

        /// <summary>
        /// Chooses the parser for the field's DataType and returns the parsed minimum boxed as
        /// object. Blank text yields the type's smallest value, except for string types, where
        /// blank is an error. On a parse failure errorMessage is set and the result stays null.
        /// Callers must unbox to the exact type, for example (ushort) for UINT, since a boxed value
        /// cannot be unboxed as a different numeric type.
        /// </summary>
        public static object GetMinValue(DataType dataType, string value, out string errorMessage)
        {
            object result = null;
            // Starts empty, so an empty errorMessage together with a null result means the type
            // has no minimum, as for Struct, DATE_AND_TIME and ENGUNIT.
            errorMessage = string.Empty;
            switch (dataType)
            {
                // Struct has no value of its own, so there is no minimum and no error.
                case DataType.Struct:
                    result = null;
                    break;
                case DataType.STRING:
                case DataType.Struct_STRING:
                case DataType.SHORT_STRING2:
                case DataType.Struct_SHORT_STRING2:
                case DataType.STRINGN:
                case DataType.Struct_STRINGN:
                case DataType.Empty:
                    // For these string types and Empty a minimum is required; a blank field sets
                    // the error and leaves the result null.
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        errorMessage = $"Data Type {dataType}: The required field is empty.";
                        break;
                    }
                    // The minimum of a string type is read as a UINT number, so it is returned as
                    // a boxed ushort. Example: "0" gives (ushort)0; a quoted text fails.
                    MyResult<ushort> tmpResult = ToEdsUint(value);
                    if (!tmpResult.Result)
                    {
                        errorMessage = tmpResult.ErrorMessage;
                        break;
                    }
                    result = tmpResult.ReturnValue;
                    break;
                case DataType.EPATH:
                    // Unlike the string types, a blank EPATH bound is not an error and defaults to
                    // (ushort)0.
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = (ushort)0;
                        break;
                    }
                    MyResult<ushort> tmpResult1 = ToEdsUint(value);
                    if (!tmpResult1.Result)
                    {
                        errorMessage = tmpResult1.ErrorMessage;
                        break;
                    }
                    result = tmpResult1.ReturnValue;
                    break;
                case DataType.SHORT_STRING:
                case DataType.Struct_SHORT_STRING:
                    // SHORT_STRING and its struct form also need a value, but it is read as a
                    // USINT, so the result is a boxed byte from 0 to 255.
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        errorMessage = $"Data Type {dataType}: The required field is empty.";
                        break;
                    }
                    MyResult<byte> tmpResult2 = ToEdsUsint(value);
                    if (!tmpResult2.Result)
                    {
                        errorMessage = tmpResult2.ErrorMessage;
                        break;
                    }
                    result = tmpResult2.ReturnValue;
                    break;
                case DataType.BOOL:
                case DataType.Struct_BOOL:
                    // Blank text gives boxed false. Parsed text gives the boxed byte 0 or 1 from
                    // ToEdsBool, so callers must check which type they received before unboxing.
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = false;
                        break;
                    }
                    MyResult<byte> tmpResult3 = ToEdsBool(value);
                    if (!tmpResult3.Result)
                    {
                        errorMessage = tmpResult3.ErrorMessage;
                        break;
                    }
                    result = tmpResult3.ReturnValue;
                    break;
                case DataType.SINT:
                case DataType.Struct_SINT:
                    // Each numeric case below follows one pattern: blank text gives the type's
                    // smallest value, boxed as that type; other text goes to the matching ToEds*
                    // parser with its default full range.
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = sbyte.MinValue;
                        break;
                    }
                    MyResult<sbyte> tmpResult4 = ToEdsSint(value);
                    if (!tmpResult4.Result)
                    {
                        errorMessage = tmpResult4.ErrorMessage;
                        break;
                    }
                    result = tmpResult4.ReturnValue;
                    break;
                case DataType.INT:
                case DataType.Struct_INT:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = short.MinValue;
                        break;
                    }
                    MyResult<short> tmpResult5 = ToEdsInt(value);
                    if (!tmpResult5.Result)
                    {
                        errorMessage = tmpResult5.ErrorMessage;
                        break;
                    }
                    result = tmpResult5.ReturnValue;
                    break;
                case DataType.DINT:
                case DataType.Struct_DINT:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = int.MinValue;
                        break;
                    }
                    MyResult<int> tmpResult6 = ToEdsDint(value);
                    if (!tmpResult6.Result)
                    {
                        errorMessage = tmpResult6.ErrorMessage;
                        break;
                    }
                    result = tmpResult6.ReturnValue;
                    break;
                case DataType.LINT:
                case DataType.Struct_LINT:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = long.MinValue;
                        break;
                    }
                    MyResult<long> tmpResult7 = ToEdsLint(value);
                    if (!tmpResult7.Result)
                    {
                        errorMessage = tmpResult7.ErrorMessage;
                        break;
                    }
                    result = tmpResult7.ReturnValue;
                    break;
                case DataType.USINT:
                case DataType.Struct_USINT:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        // The cast keeps the boxed value a byte; a plain 0 would box as int and
                        // fail to unbox as byte.
                        result = (byte)0;
                        break;
                    }
                    MyResult<byte> tmpResult8 = ToEdsUsint(value);
                    if (!tmpResult8.Result)
                    {
                        errorMessage = tmpResult8.ErrorMessage;
                        break;
                    }
                    result = tmpResult8.ReturnValue;
                    break;
                case DataType.UINT:
                case DataType.Struct_UINT:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = (ushort)0;
                        break;
                    }
                    MyResult<ushort> tmpResult9 = ToEdsUint(value);
                    if (!tmpResult9.Result)
                    {
                        errorMessage = tmpResult9.ErrorMessage;
                        break;
                    }
                    result = tmpResult9.ReturnValue;
                    break;
                case DataType.UDINT:
                case DataType.Struct_UDINT:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = (uint)0;
                        break;
                    }
                    MyResult<uint> tmpResult10 = ToEdsUdint(value);
                    if (!tmpResult10.Result)
                    {
                        errorMessage = tmpResult10.ErrorMessage;
                        break;
                    }
                    result = tmpResult10.ReturnValue;
                    break;
                case DataType.ULINT:
                case DataType.Struct_ULINT:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = (ulong)0;
                        break;
                    }
                    MyResult<ulong> tmpResult11 = ToEdsUlint(value);
                    if (!tmpResult11.Result)
                    {
                        errorMessage = tmpResult11.ErrorMessage;
                        break;
                    }
                    result = tmpResult11.ReturnValue;
                    break;
                case DataType.REAL:
                case DataType.Struct_REAL:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        // float.MinValue is the most negative finite float, not the smallest
                        // positive one.
                        result = float.MinValue;
                        break;
                    }
                    MyResult<float> tmpResult12 = ToEdsReal(value);
                    if (!tmpResult12.Result)
                    {
                        errorMessage = tmpResult12.ErrorMessage;
                        break;
                    }
                    result = tmpResult12.ReturnValue;
                    break;
                case DataType.LREAL:
                case DataType.Struct_LREAL:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = double.MinValue;
                        break;
                    }
                    MyResult<double> tmpResult13 = ToEdsLreal(value);
                    if (!tmpResult13.Result)
                    {
                        errorMessage = tmpResult13.ErrorMessage;
                        break;
                    }
                    result = tmpResult13.ReturnValue;
                    break;
                case DataType.STIME:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = int.MinValue;
                        break;
                    }
                    MyResult<int> tmpResult14 = ToEdsStime(value);
                    if (!tmpResult14.Result)
                    {
                        errorMessage = tmpResult14.ErrorMessage;
                        break;
                    }
                    result = tmpResult14.ReturnValue;
                    break;
                case DataType.DATE:
                case DataType.Struct_DATE:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = (ushort)0;
                        break;
                    }
                    MyResult<ushort> tmpResult15 = ToEdsDate(value);
                    if (!tmpResult15.Result)
                    {
                        errorMessage = tmpResult15.ErrorMessage;
                        break;
                    }
                    result = tmpResult15.ReturnValue;
                    break;
                // TIME_OF_DAY is read through ToEdsTimeOfDay, so a given minimum above 86399999
                // fails with its out-of-range message.
                case DataType.TIME_OF_DAY:
                case DataType.Struct_Time_OfDay:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = (uint)0;
                        break;
                    }
                    MyResult<uint> tmpResult16 = ToEdsTimeOfDay(value);
                    if (!tmpResult16.Result)
                    {
                        errorMessage = tmpResult16.ErrorMessage;
                        break;
                    }
                    result = tmpResult16.ReturnValue;
                    break;
                case DataType.BYTE:
                case DataType.Struct_BYTE:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = (byte)0;
                        break;
                    }
                    MyResult<byte> tmpResult17 = ToEdsByte(value);
                    if (!tmpResult17.Result)
                    {
                        errorMessage = tmpResult17.ErrorMessage;
                        break;
                    }
                    result = tmpResult17.ReturnValue;
                    break;
                case DataType.WORD:
                case DataType.Struct_WORD:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = (ushort)0;
                        break;
                    }
                    MyResult<ushort> tmpResult18 = ToEdsWord(value);
                    if (!tmpResult18.Result)
                    {
                        errorMessage = tmpResult18.ErrorMessage;
                        break;
                    }
                    result = tmpResult18.ReturnValue;
                    break;
                case DataType.DWORD:
                case DataType.Struct_DWORD:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = (uint)0;
                        break;
                    }
                    MyResult<uint> tmpResult19 = ToEdsDword(value);
                    if (!tmpResult19.Result)
                    {
                        errorMessage = tmpResult19.ErrorMessage;
                        break;
                    }
                    result = tmpResult19.ReturnValue;
                    break;
                case DataType.LWORD:
                case DataType.Struct_LWORD:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = (ulong)0;
                        break;
                    }
                    MyResult<ulong> tmpResult20 = ToEdsLword(value);
                    if (!tmpResult20.Result)
                    {
                        errorMessage = tmpResult20.ErrorMessage;
                        break;
                    }
                    result = tmpResult20.ReturnValue;
                    break;
                case DataType.FTIME:
                case DataType.Struct_FTIME:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = int.MinValue;
                        break;
                    }
                    MyResult<int> tmpResult21 = ToEdsFtime(value);
                    if (!tmpResult21.Result)
                    {
                        errorMessage = tmpResult21.ErrorMessage;
                        break;
                    }
                    result = tmpResult21.ReturnValue;
                    break;
                case DataType.LTIME:
                case DataType.Struct_LTIME:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = long.MinValue;
                        break;
                    }
                    MyResult<long> tmpResult22 = ToEdsLtime(value);
                    if (!tmpResult22.Result)
                    {
                        errorMessage = tmpResult22.ErrorMessage;
                        break;
                    }
                    result = tmpResult22.ReturnValue;
                    break;
                case DataType.ITIME:
                case DataType.Struct_ITIME:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = short.MinValue;
                        break;
                    }
                    MyResult<short> tmpResult23 = ToEdsItime(value);
                    if (!tmpResult23.Result)
                    {
                        errorMessage = tmpResult23.ErrorMessage;
                        break;
                    }
                    result = tmpResult23.ReturnValue;
                    break;
                case DataType.TIME:
                case DataType.Struct_TIME:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = int.MinValue;
                        break;
                    }
                    MyResult<int> tmpResult24 = ToEdsTime(value);
                    if (!tmpResult24.Result)
                    {
                        errorMessage = tmpResult24.ErrorMessage;
                        break;
                    }
                    result = tmpResult24.ReturnValue;
                    break;
                case DataType.DATE_AND_TIME:
                case DataType.Struct_DATE_AND_TIME:
                case DataType.ENGUNIT:
                    // These types have no numeric minimum here: the result stays null and
                    // errorMessage stays empty.
                    break;
                default:
                    // Any DataType without a case above throws instead of returning, so a newly
                    // added DataType needs a case here and in GetMaxValue and GetValueInstance.
                    throw new ArgumentException();
            }
            // Only one of the two outputs carries news: a value with an empty message, or null
            // with a message, except for the types handled as null without an error.
            return result;
        }

        /// <summary>
        /// Counterpart of GetMinValue: the same cases, parsers and boxed types, but blank text
        /// yields the type's largest value. String types still require a value and report an error
        /// when it is blank.
        /// </summary>
        public static object GetMaxValue(DataType dataType, string value, out string errorMessage)
        {
            object result = null;
            errorMessage = string.Empty;
            switch (dataType)
            {
                case DataType.Struct:
                    result = null;
                    break;
                case DataType.STRING:
                case DataType.Struct_STRING:
                case DataType.SHORT_STRING2:
                case DataType.Struct_SHORT_STRING2:
                case DataType.STRINGN:
                case DataType.Struct_STRINGN:
                case DataType.Empty:
                    // A string maximum is read as a UINT number and boxed as ushort, just as the
                    // minimum is.
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        errorMessage = $"Data Type {dataType}: The required field is empty.";
                        break;
                    }
                    MyResult<ushort> tmpResult = ToEdsUint(value);
                    if (!tmpResult.Result)
                    {
                        errorMessage = tmpResult.ErrorMessage;
                        break;
                    }
                    result = tmpResult.ReturnValue;
                    break;
                case DataType.EPATH:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        // A blank EPATH maximum defaults to ushort.MaxValue, 65535.
                        result = ushort.MaxValue;
                        break;
                    }
                    MyResult<ushort> tmpResult1 = ToEdsUint(value);
                    if (!tmpResult1.Result)
                    {
                        errorMessage = tmpResult1.ErrorMessage;
                        break;
                    }
                    result = tmpResult1.ReturnValue;
                    break;
                case DataType.SHORT_STRING:
                case DataType.Struct_SHORT_STRING:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        errorMessage = $"Data Type {dataType}: The required field is empty.";
                        break;
                    }
                    MyResult<byte> tmpResult2 = ToEdsUsint(value);
                    if (!tmpResult2.Result)
                    {
                        errorMessage = tmpResult2.ErrorMessage;
                        break;
                    }
                    result = tmpResult2.ReturnValue;
                    break;
                case DataType.BOOL:
                case DataType.Struct_BOOL:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        // Blank gives boxed true, while parsed text gives a boxed byte 0 or 1;
                        // GetMinValue has the same split with false.
                        result = true;
                        break;
                    }
                    MyResult<byte> tmpResult3 = ToEdsBool(value);
                    if (!tmpResult3.Result)
                    {
                        errorMessage = tmpResult3.ErrorMessage;
                        break;
                    }
                    result = tmpResult3.ReturnValue;
                    break;
                case DataType.SINT:
                case DataType.Struct_SINT:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = sbyte.MaxValue;
                        break;
                    }
                    MyResult<sbyte> tmpResult4 = ToEdsSint(value);
                    if (!tmpResult4.Result)
                    {
                        errorMessage = tmpResult4.ErrorMessage;
                        break;
                    }
                    result = tmpResult4.ReturnValue;
                    break;
                case DataType.INT:
                case DataType.Struct_INT:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = short.MaxValue;
                        break;
                    }
                    MyResult<short> tmpResult5 = ToEdsInt(value);
                    if (!tmpResult5.Result)
                    {
                        errorMessage = tmpResult5.ErrorMessage;
                        break;
                    }
                    result = tmpResult5.ReturnValue;
                    break;
                case DataType.DINT:
                case DataType.Struct_DINT:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = int.MaxValue;
                        break;
                    }
                    MyResult<int> tmpResult6 = ToEdsDint(value);
                    if (!tmpResult6.Result)
                    {
                        errorMessage = tmpResult6.ErrorMessage;
                        break;
                    }
                    result = tmpResult6.ReturnValue;
                    break;
                case DataType.LINT:
                case DataType.Struct_LINT:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = long.MaxValue;
                        break;
                    }
                    MyResult<long> tmpResult7 = ToEdsLint(value);
                    if (!tmpResult7.Result)
                    {
                        errorMessage = tmpResult7.ErrorMessage;
                        break;
                    }
                    result = tmpResult7.ReturnValue;
                    break;
                case DataType.USINT:
                case DataType.Struct_USINT:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        // Written as a byte cast so the boxed type matches the byte that
                        // ToEdsUsint returns for parsed text.
                        result = (byte)255;
                        break;
                    }
                    MyResult<byte> tmpResult8 = ToEdsUsint(value);
                    if (!tmpResult8.Result)
                    {
                        errorMessage = tmpResult8.ErrorMessage;
                        break;
                    }
                    result = tmpResult8.ReturnValue;
                    break;
                case DataType.UINT:
                case DataType.Struct_UINT:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = ushort.MaxValue;
                        break;
                    }
                    MyResult<ushort> tmpResult9 = ToEdsUint(value);
                    if (!tmpResult9.Result)
                    {
                        errorMessage = tmpResult9.ErrorMessage;
                        break;
                    }
                    result = tmpResult9.ReturnValue;
                    break;
                case DataType.UDINT:
                case DataType.Struct_UDINT:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = uint.MaxValue;
                        break;
                    }
                    MyResult<uint> tmpResult10 = ToEdsUdint(value);
                    if (!tmpResult10.Result)
                    {
                        errorMessage = tmpResult10.ErrorMessage;
                        break;
                    }
                    result = tmpResult10.ReturnValue;
                    break;
                case DataType.ULINT:
                case DataType.Struct_ULINT:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = ulong.MaxValue;
                        break;
                    }
                    MyResult<ulong> tmpResult11 = ToEdsUlint(value);
                    if (!tmpResult11.Result)
                    {
                        errorMessage = tmpResult11.ErrorMessage;
                        break;
                    }
                    result = tmpResult11.ReturnValue;
                    break;
                case DataType.REAL:
                case DataType.Struct_REAL:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = float.MaxValue;
                        break;
                    }
                    MyResult<float> tmpResult12 = ToEdsReal(value);
                    if (!tmpResult12.Result)
                    {
                        errorMessage = tmpResult12.ErrorMessage;
                        break;
                    }
                    result = tmpResult12.ReturnValue;
                    break;
                case DataType.LREAL:
                case DataType.Struct_LREAL:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = double.MaxValue;
                        break;
                    }
                    MyResult<double> tmpResult13 = ToEdsLreal(value);
                    if (!tmpResult13.Result)
                    {
                        errorMessage = tmpResult13.ErrorMessage;
                        break;
                    }
                    result = tmpResult13.ReturnValue;
                    break;
                case DataType.STIME:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = int.MaxValue;
                        break;
                    }
                    MyResult<int> tmpResult14 = ToEdsStime(value);
                    if (!tmpResult14.Result)
                    {
                        errorMessage = tmpResult14.ErrorMessage;
                        break;
                    }
                    result = tmpResult14.ReturnValue;
                    break;
                case DataType.DATE:
                case DataType.Struct_DATE:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = ushort.MaxValue;
                        break;
                    }
                    // Parsing through ToEdsUint here gives the same result as ToEdsDate would,
                    // since ToEdsDate only passes its arguments on to it.
                    MyResult<ushort> tmpResult15 = ToEdsUint(value);
                    if (!tmpResult15.Result)
                    {
                        errorMessage = tmpResult15.ErrorMessage;
                        break;
                    }
                    result = tmpResult15.ReturnValue;
                    break;
                case DataType.TIME_OF_DAY:
                case DataType.Struct_Time_OfDay:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        // Matches the upper bound that ToEdsTimeOfDay enforces, so a blank maximum
                        // equals the largest value a parsed one could take.
                        result = (uint)86399999;
                        break;
                    }
                    MyResult<uint> tmpResult16 = ToEdsTimeOfDay(value);
                    if (!tmpResult16.Result)
                    {
                        errorMessage = tmpResult16.ErrorMessage;
                        break;
                    }
                    result = tmpResult16.ReturnValue;
                    break;
                case DataType.BYTE:
                case DataType.Struct_BYTE:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = (byte)255;
                        break;
                    }
                    MyResult<byte> tmpResult17 = ToEdsByte(value);
                    if (!tmpResult17.Result)
                    {
                        errorMessage = tmpResult17.ErrorMessage;
                        break;
                    }
                    result = tmpResult17.ReturnValue;
                    break;
                case DataType.WORD:
                case DataType.Struct_WORD:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = ushort.MaxValue;
                        break;
                    }
                    MyResult<ushort> tmpResult18 = ToEdsWord(value);
                    if (!tmpResult18.Result)
                    {
                        errorMessage = tmpResult18.ErrorMessage;
                        break;
                    }
                    result = tmpResult18.ReturnValue;
                    break;
                case DataType.DWORD:
                case DataType.Struct_DWORD:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = uint.MaxValue;
                        break;
                    }
                    MyResult<uint> tmpResult19 = ToEdsDword(value);
                    if (!tmpResult19.Result)
                    {
                        errorMessage = tmpResult19.ErrorMessage;
                        break;
                    }
                    result = tmpResult19.ReturnValue;
                    break;
                case DataType.LWORD:
                case DataType.Struct_LWORD:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = ulong.MaxValue;
                        break;
                    }
                    MyResult<ulong> tmpResult20 = ToEdsLword(value);
                    if (!tmpResult20.Result)
                    {
                        errorMessage = tmpResult20.ErrorMessage;
                        break;
                    }
                    result = tmpResult20.ReturnValue;
                    break;
                case DataType.FTIME:
                case DataType.Struct_FTIME:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = int.MaxValue;
                        break;
                    }
                    MyResult<int> tmpResult21 = ToEdsFtime(value);
                    if (!tmpResult21.Result)
                    {
                        errorMessage = tmpResult21.ErrorMessage;
                        break;
                    }
                    result = tmpResult21.ReturnValue;
                    break;
                case DataType.LTIME:
                case DataType.Struct_LTIME:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = long.MaxValue;
                        break;
                    }
                    MyResult<long> tmpResult22 = ToEdsLtime(value);
                    if (!tmpResult22.Result)
                    {
                        errorMessage = tmpResult22.ErrorMessage;
                        break;
                    }
                    result = tmpResult22.ReturnValue;
                    break;
                case DataType.ITIME:
                case DataType.Struct_ITIME:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = short.MaxValue;
                        break;
                    }
                    MyResult<short> tmpResult23 = ToEdsItime(value);
                    if (!tmpResult23.Result)
                    {
                        errorMessage = tmpResult23.ErrorMessage;
                        break;
                    }
                    result = tmpResult23.ReturnValue;
                    break;
                case DataType.TIME:
                case DataType.Struct_TIME:
                    if (string.IsNullOrWhiteSpace(value?.Trim()))
                    {
                        result = int.MaxValue;
                        break;
                    }
                    MyResult<int> tmpResult24 = ToEdsTime(value);
                    if (!tmpResult24.Result)
                    {
                        errorMessage = tmpResult24.ErrorMessage;
                        break;
                    }
                    result = tmpResult24.ReturnValue;
                    break;
                case DataType.DATE_AND_TIME:
                case DataType.Struct_DATE_AND_TIME:
                case DataType.ENGUNIT:
                    // No maximum for these types: null with an empty errorMessage.
                    break;
                default:
                    // As in GetMinValue, an unlisted DataType throws ArgumentException with no
                    // message.
                    throw new ArgumentException();
            }
            return result;
        }


        /// <summary>
        /// Parses a field's actual value rather than a bound. Unlike GetMinValue and GetMaxValue
        /// there are no blank defaults: blank text reaches each parser and comes back as its
        /// failure message. Text types return the unquoted string, DATE_AND_TIME and Empty return
        /// the raw text, and EPATH returns the checked path.
        /// </summary>
        public static object GetValueInstance(DataType dataType, string value, out string errorMessage)
        {
            object result = null;
            errorMessage = string.Empty;
            switch (dataType)
            {
                case DataType.Struct:
                    result = null;
                    break;
                // Each case calls one parser with its default full range. On failure errorMessage
                // holds the parser's message and the result stays null, so callers test
                // errorMessage rather than the result.
                case DataType.BOOL:
                case DataType.Struct_BOOL:
                    MyResult<byte> tmpResult = ToEdsBool(value);
                    if (!tmpResult.Result)
                    {
                        errorMessage = tmpResult.ErrorMessage;
                        break;
                    }
                    result = tmpResult.ReturnValue;
                    break;
                case DataType.SINT:
                case DataType.Struct_SINT:
                    MyResult<sbyte> tmpResult1 = ToEdsSint(value);
                    if (!tmpResult1.Result)
                    {
                        errorMessage = tmpResult1.ErrorMessage;
                        break;
                    }
                    result = tmpResult1.ReturnValue;
                    break;
                case DataType.INT:
                case DataType.Struct_INT:
                    MyResult<short> tmpResult2 = ToEdsInt(value);
                    if (!tmpResult2.Result)
                    {
                        errorMessage = tmpResult2.ErrorMessage;
                        break;
                    }
                    result = tmpResult2.ReturnValue;
                    break;
                case DataType.DINT:
                case DataType.Struct_DINT:
                    MyResult<int> tmpResult3 = ToEdsDint(value);
                    if (!tmpResult3.Result)
                    {
                        errorMessage = tmpResult3.ErrorMessage;
                        break;
                    }
                    result = tmpResult3.ReturnValue;
                    break;
                case DataType.LINT:
                case DataType.Struct_LINT:
                    MyResult<long> tmpResult4 = ToEdsLint(value);
                    if (!tmpResult4.Result)
                    {
                        errorMessage = tmpResult4.ErrorMessage;
                        break;
                    }
                    result = tmpResult4.ReturnValue;
                    break;
                case DataType.USINT:
                case DataType.Struct_USINT:
                    MyResult<byte> tmpResult5 = ToEdsUsint(value);
                    if (!tmpResult5.Result)
                    {
                        errorMessage = tmpResult5.ErrorMessage;
                        break;
                    }
                    result = tmpResult5.ReturnValue;
                    break;
                case DataType.UINT:
                case DataType.Struct_UINT:
                    MyResult<ushort> tmpResult6 = ToEdsUint(value);
                    if (!tmpResult6.Result)
                    {
                        errorMessage = tmpResult6.ErrorMessage;
                        break;
                    }
                    result = tmpResult6.ReturnValue;
                    break;
                case DataType.UDINT:
                case DataType.Struct_UDINT:
                    MyResult<uint> tmpResult7 = ToEdsUdint(value);
                    if (!tmpResult7.Result)
                    {
                        errorMessage = tmpResult7.ErrorMessage;
                        break;
                    }
                    result = tmpResult7.ReturnValue;
                    break;
                case DataType.ULINT:
                case DataType.Struct_ULINT:
                    MyResult<ulong> tmpResult8 = ToEdsUlint(value);
                    if (!tmpResult8.Result)
                    {
                        errorMessage = tmpResult8.ErrorMessage;
                        break;
                    }
                    result = tmpResult8.ReturnValue;
                    break;
                case DataType.REAL:
                case DataType.Struct_REAL:
                    MyResult<float> tmpResult9 = ToEdsReal(value);
                    if (!tmpResult9.Result)
                    {
                        errorMessage = tmpResult9.ErrorMessage;
                        break;
                    }
                    result = tmpResult9.ReturnValue;
                    break;
                case DataType.LREAL:
                case DataType.Struct_LREAL:
                    MyResult<double> tmpResult10 = ToEdsLreal(value);
                    if (!tmpResult10.Result)
                    {
                        errorMessage = tmpResult10.ErrorMessage;
                        break;
                    }
                    result = tmpResult10.ReturnValue;
                    break;
                case DataType.STIME:
                    MyResult<int> tmpResult11 = ToEdsStime(value);
                    if (!tmpResult11.Result)
                    {
                        errorMessage = tmpResult11.ErrorMessage;
                        break;
                    }
                    result = tmpResult11.ReturnValue;
                    break;
                case DataType.DATE:
                case DataType.Struct_DATE:
                    MyResult<ushort> tmpResult12 = ToEdsDate(value);
                    if (!tmpResult12.Result)
                    {
                        errorMessage = tmpResult12.ErrorMessage;
                        break;
                    }
                    result = tmpResult12.ReturnValue;
                    break;
                case DataType.TIME_OF_DAY:
                case DataType.Struct_Time_OfDay:
                    MyResult<uint> tmpResult13 = ToEdsTimeOfDay(value);
                    if (!tmpResult13.Result)
                    {
                        errorMessage = tmpResult13.ErrorMessage;
                        break;
                    }
                    result = tmpResult13.ReturnValue;
                    break;
                // DATE_AND_TIME text is not parsed at all; the raw field text, quotes included, is
                // returned as a string.
                case DataType.DATE_AND_TIME:
                case DataType.Struct_DATE_AND_TIME:
                    result = value;
                    break;
                case DataType.STRING:
                case DataType.Struct_STRING:
                    // The value must be quoted; the quotes are removed. A null value reaches
                    // ToEdsString, which does not check for null.
                    MyResult<string> tmpResult14 = ToEdsString(value);
                    if (!tmpResult14.Result)
                    {
                        errorMessage = tmpResult14.ErrorMessage;
                        break;
                    }
                    result = tmpResult14.ReturnValue;
                    break;
                case DataType.BYTE:
                case DataType.Struct_BYTE:
                    MyResult<byte> tmpResult15 = ToEdsByte(value);
                    if (!tmpResult15.Result)
                    {
                        errorMessage = tmpResult15.ErrorMessage;
                        break;
                    }
                    result = tmpResult15.ReturnValue;
                    break;
                case DataType.WORD:
                case DataType.Struct_WORD:
                    MyResult<ushort> tmpResult16 = ToEdsWord(value);
                    if (!tmpResult16.Result)
                    {
                        errorMessage = tmpResult16.ErrorMessage;
                        break;
                    }
                    result = tmpResult16.ReturnValue;
                    break;
                case DataType.DWORD:
                case DataType.Struct_DWORD:
                    MyResult<uint> tmpResult17 = ToEdsDword(value);
                    if (!tmpResult17.Result)
                    {
                        errorMessage = tmpResult17.ErrorMessage;
                        break;
                    }
                    result = tmpResult17.ReturnValue;
                    break;
                case DataType.LWORD:
                case DataType.Struct_LWORD:
                    MyResult<ulong> tmpResult18 = ToEdsLword(value);
                    if (!tmpResult18.Result)
                    {
                        errorMessage = tmpResult18.ErrorMessage;
                        break;
                    }
                    result = tmpResult18.ReturnValue;
                    break;
                case DataType.SHORT_STRING2:
                case DataType.Struct_SHORT_STRING2:
                    // SHORT_STRING2 values need the L"..." form; a plain quoted string fails here.
                    MyResult<string> tmpResult19 = ToEdsShortString2(value);
                    if (!tmpResult19.Result)
                    {
                        errorMessage = tmpResult19.ErrorMessage;
                        break;
                    }
                    result = tmpResult19.ReturnValue;
                    break;
                case DataType.FTIME:
                case DataType.Struct_FTIME:
                    MyResult<int> tmpResult20 = ToEdsFtime(value);
                    if (!tmpResult20.Result)
                    {
                        errorMessage = tmpResult20.ErrorMessage;
                        break;
                    }
                    result = tmpResult20.ReturnValue;
                    break;
                case DataType.LTIME:
                case DataType.Struct_LTIME:
                    MyResult<long> tmpResult21 = ToEdsLtime(value);
                    if (!tmpResult21.Result)
                    {
                        errorMessage = tmpResult21.ErrorMessage;
                        break;
                    }
                    result = tmpResult21.ReturnValue;
                    break;
                case DataType.ITIME:
                case DataType.Struct_ITIME:
                    MyResult<short> tmpResult22 = ToEdsItime(value);
                    if (!tmpResult22.Result)
                    {
                        errorMessage = tmpResult22.ErrorMessage;
                        break;
                    }
                    result = tmpResult22.ReturnValue;
                    break;
                case DataType.STRINGN:
                case DataType.Struct_STRINGN:
                    // STRINGN values are parsed like STRING values: quoted text, quotes removed.
                    MyResult<string> tmpResult27 = ToEdsString(value);
                    if (!tmpResult27.Result)
                    {
                        errorMessage = tmpResult27.ErrorMessage;
                        break;
                    }
                    result = tmpResult27.ReturnValue;
                    break;
                case DataType.SHORT_STRING:
                case DataType.Struct_SHORT_STRING:
                    MyResult<string> tmpResult23 = ToEdsShortString(value);
                    if (!tmpResult23.Result)
                    {
                        errorMessage = tmpResult23.ErrorMessage;
                        break;
                    }
                    result = tmpResult23.ReturnValue;
                    break;
                case DataType.TIME:
                case DataType.Struct_TIME:
                    MyResult<int> tmpResult24 = ToEdsTime(value);
                    if (!tmpResult24.Result)
                    {
                        errorMessage = tmpResult24.ErrorMessage;
                        break;
                    }
                    result = tmpResult24.ReturnValue;
                    break;
                case DataType.EPATH:
                    // EPATH text is checked token by token by ToEdsEpath and returned unquoted and
                    // trimmed.
                    MyResult<string> tmpResult25 = ToEdsEpath(value);
                    if (!tmpResult25.Result)
                    {
                        errorMessage = tmpResult25.ErrorMessage;
                        break;
                    }
                    result = tmpResult25.ReturnValue;
                    break;
                case DataType.ENGUNIT:
                    // ENGUNIT is read as a UINT number, in decimal or with a "0x" prefix.
                    MyResult<ushort> tmpResult26 = ToEdsUint(value);
                    if (!tmpResult26.Result)
                    {
                        errorMessage = tmpResult26.ErrorMessage;
                        break;
                    }
                    result = tmpResult26.ReturnValue;
                    break;
                case DataType.Empty:
                    // Empty passes the text through unchanged, null included.
                    result = value;
                    break;
                default:
                    // Types with no case, such as any not listed above, throw ArgumentException.
                    throw new ArgumentException();
            }
            return result;
        }

        /// <summary>
        /// Sorts every listed DataType into numeric or not. Struct, the text types, DATE_AND_TIME,
        /// Empty and EPATH count as not numeric; ENGUNIT, BOOL and all the time and bit-string
        /// types count as numeric. Any other value throws ArgumentException.
        /// </summary>
        public static bool IsNumericDataType(this DataType dataType)
        {
            switch (dataType)
            {
                case DataType.Struct:
                case DataType.STRING:
                case DataType.SHORT_STRING:
                case DataType.SHORT_STRING2:
                case DataType.STRINGN:
                case DataType.DATE_AND_TIME:
                case DataType.Empty:
                case DataType.Struct_STRING:
                case DataType.Struct_SHORT_STRING:
                case DataType.Struct_SHORT_STRING2:
                case DataType.Struct_STRINGN:
                case DataType.Struct_DATE_AND_TIME:
                case DataType.EPATH:
                    // EPATH is grouped with the text types because its value is a quoted path,
                    // even though GetMinValue reads its bounds as numbers.
                    return false;
                case DataType.USINT:
                case DataType.UINT:
                case DataType.BOOL:
                case DataType.SINT:
                case DataType.DINT:
                case DataType.UDINT:
                case DataType.INT:
                case DataType.ULINT:
                case DataType.LINT:
                case DataType.REAL:
                case DataType.LREAL:
                case DataType.STIME:
                case DataType.DATE:
                case DataType.TIME_OF_DAY:
                case DataType.BYTE:
                case DataType.WORD:
                case DataType.DWORD:
                case DataType.LWORD:
                case DataType.FTIME:
                case DataType.LTIME:
                case DataType.ITIME:
                case DataType.TIME:
                case DataType.ENGUNIT:
                case DataType.Struct_USINT:
                case DataType.Struct_UINT:
                case DataType.Struct_BOOL:
                case DataType.Struct_SINT:
                case DataType.Struct_INT:
                case DataType.Struct_DINT:
                case DataType.Struct_UDINT:
                case DataType.Struct_LINT:
                case DataType.Struct_ULINT:
                case DataType.Struct_REAL:
                case DataType.Struct_LREAL:
                case DataType.Struct_DATE:
                case DataType.Struct_Time_OfDay:
                case DataType.Struct_BYTE:
                case DataType.Struct_WORD:
                case DataType.Struct_DWORD:
                case DataType.Struct_LWORD:
                case DataType.Struct_FTIME:
                case DataType.Struct_LTIME:
                case DataType.Struct_ITIME:
                case DataType.Struct_TIME:
                    // Each type here has a ToEds* parser that yields a number; the struct forms
                    // are classified like their plain forms.
                    return true;
                default:
                    // Throwing rather than returning false makes an unlisted DataType fail loudly.
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Exact, case-sensitive comparison with no trimming, so " Module" or "module" returns
        /// false.
        /// </summary>
        public static bool IsModule(this string value)
        {
            return value.Equals("Module");
        }

        /// <summary>
        /// Same exact comparison as IsModule; not an extension method, so it is called as
        /// EdsConvert.IsModuleMemberList(text).
        /// </summary>
        public static bool IsModuleMemberList(string value)
        {
            return value.Equals("ModuleMemberList");
        }

        /// <summary>
        /// Returns true when the trimmed text equals the primary keyword of any ClassificationField
        /// value, ignoring case. Blank or null text returns false before the enum is read.
        /// </summary>
        public static bool IsPublicClassification(string value)
        {
            value = value?.Trim();
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }
            // The candidates come from the ClassificationField enum through EnumExtension, so
            // adding an enum value adds an accepted keyword without changing this method.
            IEnumerable<ClassificationField> publicClassificationList = EnumExtension.GetEnumList<ClassificationField>();
            // Both sides are upper-cased with the invariant culture, so the comparison ignores
            // case the same way on any machine.
            return publicClassificationList.Any(x => x.GetPrimaryKeyword().ToUpperInvariant() == value.ToUpperInvariant());
        }

        /// <summary>
        /// Validates an EDS EPATH string
        /// </summary>
        /// <returns>The EPATH without its enclosing double quotes</returns>
        public static MyResult<string> ToEdsEpath(this string value)
        {
            // The path must be in double quotes; the quotes are checked and removed by ToEdsString
            // before the tokens are examined.
            MyResult<string> result = EdsConvert.ToEdsString(value);
            if (!result.Result)
            {
                // The failure message includes the original text, quotes and all, on a new line.
                return MyResult<string>.Failure("Format incorrect! " + Environment.NewLine + " value: " + value);
            }
            // Spaces just inside the quotes are trimmed, so `" 20 04 "` is checked as "20 04".
            value = result.ReturnValue.Trim();
            if (string.IsNullOrWhiteSpace(value))
            {
                // An empty path, such as `""`, is valid and comes back as an empty string.
                return MyResult<string>.OK(value);
            }
            // The exact token SYMBOL_ANSI is accepted whole, with no hex check.
            if (EdsConvert.IsEpathSymbolAnsi(value))
            {
                return MyResult<string>.OK(value);
            }
            // Splits on single spaces, so two adjacent spaces leave an empty token, which fails
            // the hex parse below.
            List<string> valueList = value.Split(' ').ToList();
            try
            {
                foreach (string val in valueList)
                {
                    // Three token forms are accepted without hex parsing: any token containing
                    // SLOT, and ProxyParam or Param followed by digits, with optional brackets.
                    // The brackets are optional on each side, so "[Param1", "Param1]" and
                    // "Param12" all match; "param1" does not, because the match is case-sensitive.
                    if (EdsConvert.IsEpathModular(val) ||
                        Regex.IsMatch(val, "^\\[?ProxyParam([\\d]+)\\]?$") ||
                        Regex.IsMatch(val, "^\\[?Param([\\d]+)\\]?$"))
                    {
                        continue;
                    }
                    // The parsed byte is discarded; the call only checks that the token is one hex
                    // byte. Example: "20 04 24 01" passes, while "100" overflows a byte, "GG" is
                    // not hex, and either makes the catch return a failure.
                    Convert.ToByte(val, 16);
                }
                // Returns the trimmed text without its quotes, not a rebuilt path.
                return MyResult<string>.OK(value);
            }
            catch (Exception ex)
            {
                // The exception's own message becomes the failure text, so the reason differs
                // between bad digits and overflow.
                return MyResult<string>.Failure(ex.Message);
            }
        }

        /// <summary>
        /// Converts a packed EPATH to a padded EPATH by inserting a pad byte
        /// after each logical segment whose value is 2 or 4 bytes long.
        /// </summary>
        /// <returns>The padded EPATH</returns>
        public static MyResult<string> ConvertPackedToPaddedEPATH(string value)
        {
            // The input has the same quoted form as for ToEdsEpath; empty and SYMBOL_ANSI paths
            // come back unchanged.
            MyResult<string> result = EdsConvert.ToEdsString(value);
            if (!result.Result)
            {
                return MyResult<string>.Failure("Format incorrect! " + Environment.NewLine + " value: " + value);
            }
            value = result.ReturnValue?.Trim();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<string>.OK(value);
            }
            if (EdsConvert.IsEpathSymbolAnsi(value))
            {
                return MyResult<string>.OK(value);
            }
            // Each token is expected to be one hex byte. size counts the tokens not yet consumed,
            // and i is the index of the next one.
            List<string> valueList = value.Split(' ').ToList();
            int size = valueList.Count;
            int i = 0;
            List<string> outputList = new List<string>();
            // Reads one segment per pass: its first byte, then as many value bytes as its low two
            // bits call for. Example: packed "20 04 25 34 12" becomes "20 04 25 00 34 12": 0x20
            // takes one value byte, while 0x25 takes two and gets a "00" pad after it.
            while (size > 0)
            {
                string val = valueList[i];
                outputList.Add(val);
                size--;
                i++;
                // Each segment must start with a logical segment byte, one whose top three bits
                // are 001 (0x20 to 0x3F). Any other token, such as a port segment, a SLOT or Param
                // token or non-hex text, fails.
                if (EdsConvert.IsLogicalSegment(val))
                {
                    // Looks up the value size from the segment byte. When the lookup fails (low
                    // bits 11, as in 0x23), only the segment byte is copied and the walk goes on
                    // with the next token as a new segment.
                    MyResult<int> resultB = EdsConvert.GetLogicalValueByteSize(val);
                    if (resultB.Result)
                    {
                        int byteSize = resultB.ReturnValue;
                        // A pad byte follows the segment byte for 2-byte and 4-byte values only; a
                        // 1-byte value is copied with no padding.
                        if (byteSize == 2 || byteSize == 4)
                        {
                            outputList.Add("00");
                        }
                        // Copies the value bytes unchanged, in the same order, after the optional
                        // pad.
                        for (int j = i; j < i + byteSize; j++)
                        {
                            outputList.Add(valueList[j]);
                        }
                        // Both counters skip past the value bytes, so the next pass starts at the
                        // next segment byte.
                        size -= byteSize;
                        i += byteSize;
                    }
                }
                else
                {
                    // Returns at the first non-logical segment; no partly converted path is
                    // returned.
                    return MyResult<string>.Failure("Format incorrect!");
                }
            }
            string output = string.Join(" ", outputList);
            // The padded tokens are quoted again and passed through ToEdsEpath, so the result is
            // checked the same way as a path read from the file and is returned without quotes.
            return EdsConvert.ToEdsEpath($"\"{output}\"");
        }

        /// <summary>
        /// Exact, case-sensitive comparison with the whole trimmed path; "symbol_ansi" does not
        /// match.
        /// </summary>
        public static bool IsEpathSymbolAnsi(this string epath)
        {
            return epath.Equals("SYMBOL_ANSI");
        }

        /// <summary>
        /// Gets the size of the specified value
        /// </summary>
        /// <returns>The size of the specified value</returns>
        public static MyResult<int> GetLogicalValueByteSize(this byte value)
        {
            // The low two bits of a logical segment byte give the size of its value. Example: 0x24
            // has bits 00 and gives 1, 0x25 gives 2, 0x26 gives 4, and 0x27 has bits 11 and fails.
            switch (value & 3)
            {
                case 0:
                    return MyResult<int>.OK(1);
                case 1:
                    return MyResult<int>.OK(2);
                case 2:
                    return MyResult<int>.OK(4);
                default:
                    return MyResult<int>.Failure("Format incorrect!");
            }
        }

        /// <summary>
        /// Shifts away the low five bits and compares the top three with 001. Example: 0x24
        /// &gt;&gt; 5 is 1, so it is logical; 0x91 &gt;&gt; 5 is 4, so it is not.
        /// </summary>
        public static bool IsLogicalSegment(this byte value)
        {
            int seg = value >> 5;
            return seg == 1;
        }


        /// <summary>
        /// Reads the logical type from bits 2 to 4 of a segment byte: the shift binds tighter than
        /// the mask, so the switch tests (value &gt;&gt; 2) &amp; 7, which is always 0 to 7.
        /// Example: 0x2C is 44; 44 &gt;&gt; 2 is 11, and 11 &amp; 7 is 3, which maps to
        /// ConnectionPoint.
        /// </summary>
        public static MyResult<SolsaVel.Common.Interface.DescriptionFile.EDS.LogicalType> GetLogicalType(this byte value)
        {
            //logicalValueType
            switch (value >> 2 & 7)
            {
                case 4:
                    return MyResult<LogicalType>.OK(LogicalType.ExtendedLogical);
                case 0:
                    return MyResult<LogicalType>.OK(LogicalType.ClassID);
                case 3:
                    return MyResult<LogicalType>.OK(LogicalType.ConnectionPoint);
                case 7:
                    return MyResult<LogicalType>.OK(LogicalType.Special);
                case 1:
                    return MyResult<LogicalType>.OK(LogicalType.MemberID);
                case 2:
                    return MyResult<LogicalType>.OK(LogicalType.InstanceID);
                case 6:
                    return MyResult<LogicalType>.OK(LogicalType.ServiceID);
                case 5:
                    return MyResult<LogicalType>.OK(LogicalType.AttributeID);
            }
            return MyResult<LogicalType>.Failure("Can't find match LogicalType");
        }

        /// <summary>
        /// Any path or token containing the upper-case text SLOT counts as modular; the test is
        /// case-sensitive and not limited to whole words.
        /// </summary>
        public static bool IsEpathModular(this string epath)
        {
            return epath.Contains("SLOT");
        }
        
        /// <summary>
        /// Builds a name from the device's five identity numbers. Each is written in hex,
        /// left-padded with zeros to four digits and upper-cased, then the five parts are joined
        /// with nothing between them.
        /// </summary>
        public static string GetEdsFileNameByEdsUnique(IEdsDevice edsDevice)
        {
            // Example: VendCode 1, ProdType 12, ProdCode 26, MajRev 2 and MinRev 3 give 0001,
            // 000C, 001A, 0002 and 0003.
            string VendCode = Convert.ToString(edsDevice.VendCode, 16).PadLeft(4, '0').ToUpperInvariant();
            string ProdType = Convert.ToString(edsDevice.ProdType, 16).PadLeft(4, '0').ToUpperInvariant();
            string ProdCode = Convert.ToString(edsDevice.ProdCode, 16).PadLeft(4, '0').ToUpperInvariant();
            string MajRev = Convert.ToString(edsDevice.MajRev, 16).PadLeft(4, '0').ToUpperInvariant();
            string MinRev = Convert.ToString(edsDevice.MinRev, 16).PadLeft(4, '0').ToUpperInvariant();
            
            // The result is normally 20 hex digits. PadLeft only lengthens, so a value needing
            // more than four hex digits makes its part, and the name, longer.
            return VendCode + ProdType + ProdCode + MajRev + MinRev;
        }
        /// <summary>
        /// String form used by ConvertPackedToPaddedEPATH: converts the token to bytes and tests
        /// the first one. Blank text or text that fails conversion returns false, so a bad token
        /// ends the walk with a failure instead of an exception.
        /// </summary>
        private static bool IsLogicalSegment(string value)
        {
            value = value?.Trim().ToUpperInvariant();
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }
            byte byteValue;
            try
            {
                // Only the first byte is tested, so a token holding more than one byte is judged
                // by its first byte alone.
                byteValue = value.ConvertHexStringToBytes().FirstOrDefault();
            }
            catch
            {
                // Any exception from the hex conversion is treated as not a logical segment.
                return false;
            }
            return IsLogicalSegment(byteValue);
        }
        
        /// <summary>
        /// String form of the size lookup: converts the token to its first byte and reads the low
        /// two bits through the byte overload, returning a failure for blank or unconvertible text.
        /// </summary>
        private static MyResult<int> GetLogicalValueByteSize(string value)
        {
            value = value?.Trim().ToUpperInvariant();
            if (string.IsNullOrWhiteSpace(value))
            {
                return MyResult<int>.Failure("Input string is null or white space.");
            }
            byte byteValue;
            try
            {
                // Upper-casing before conversion means "2a" and "2A" are treated alike here.
                byteValue = value.ConvertHexStringToBytes().FirstOrDefault();
            }
            catch
            {
                return MyResult<int>.Failure("Format incorrect!");
            }
            return GetLogicalValueByteSize(byteValue);
        }
    }
}
