/*
 * Checks candidate variable and member names and turns the first rule a name breaks into a
 * localized message from UIFrameworkManager.LanguageManager. GetNameError is the main entry point.
 * It runs the small predicates below in a fixed order and returns null when none of them fires.
 * HasAnyInValidMemberName instead checks a dotted path segment by segment with
 * IsValidVarNameCheck. The prohibited-symbol test combines the shared ProhibitSymbols list with
 * Unicode category checks and exempts the underscore. All members are static, and the only state
 * is that public list, which any caller can change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Tag.Helper
{
    /// <summary>
    /// Name common validation method and constants
    /// </summary>
    public static class ValidationNameHelper
    {
        /// <summary>
        /// 禁止的特殊符號
        /// </summary>
        public static List<string> ProhibitSymbols = new List<string>
        {
            ",", ".", ";", "~", ":", "\t", "'", "\"", "\r\n", "[", "]", "(", ")", "{", "}", "|", "\\", "&", "$", "%", "^", "!", "@", "#", "?", "+", "-", "*", "/", "<", ">", "=", "`", "\n", " "
        };

        /// <summary>
        /// 檢查名稱是否合法(Name命名規則)
        /// </summary>
        /// <param name="input">資料內容</param>
        /// <returns>是回傳true</returns>
        public static bool HasAnyInValidMemberName(string input)
        {
            // Splitting on '.' keeps empty pieces, so "a..b" or a trailing dot yields an empty
            // segment.
            string[] splitString = input.Split('.');

            if (splitString == null)
            {
                return true;
            }

            // Returns true when any segment fails. An empty segment always fails because the
            // pattern needs at least one word character. For example, "Motor.Speed" gives false
            // and "Motor..Speed" gives true.
            return splitString.Any(x => !IsValidVarNameCheck(x));
        }

        /// <summary>
        /// 檢查名稱是否合法(Name命名規則)
        /// </summary>
        /// <param name="name">資料內容</param>
        /// <returns>是回傳true</returns>
        public static bool IsValidVarNameCheck(string name)
        {
            // The first character must be a word character (a Unicode letter, digit or underscore
            // in .NET). Later characters may also be '.', '@', '[' or ']'.
            Regex nameValidRegex = new Regex("^(\\w)(\\w|[\\.\\@\\[\\]])*$");
            return nameValidRegex.IsMatch(name);
        }

        /// <summary>
        /// 檢查名稱是否合法(Name命名規則)
        /// </summary>
        /// <param name="value">資料內容</param>
        /// <param name="nameLength">字數長度，預設為42</param>
        /// <returns>回傳錯誤訊息。若無錯誤，則回傳null</returns>
        public static string GetNameError(string value, int nameLength = 42)
        {
            if (string.IsNullOrEmpty(value))
            {
                return UIFrameworkManager.LanguageManager.GetString("PRG_VAR_BLANK_OR_SPACE_VIOLATION");
            }

            // The checks run in this order and only the first failing one is reported. For
            // example, "1a__" yields the leading-digit message, not the underscore one.
            if (ValidationNameHelper.FirstCharIsNumeric(value))
            {
                return UIFrameworkManager.LanguageManager.GetString("PRG_VAR_NUMERIC_AT_FIRST_CHARACTER_VIOLATION");
            }

            // Because '.' is unescaped here, the pattern accepts any run of characters other than
            // a line break. Most non-empty values therefore take this branch, and values such as
            // "a\nb" go to the else branch.
            if (ValidationNameHelper.IsValidVarNameFormat(value))
            {
                // Despite its name, this fires when the byte count is over nameLength. With the
                // default of 42, a 43-byte name is rejected.
                if (ValidationNameHelper.IsNameLengthUnderLimit(value, nameLength))
                {
                    return UIFrameworkManager.LanguageManager.GetString("PRG_VAR_MAXIMUM_CHARACTERS_VIOLATION");
                }

                if (ValidationNameHelper.IsUnderlineContinuous(value))
                {
                    return UIFrameworkManager.LanguageManager.GetString("PRG_VAR_CONTINUOUS_UNDERLINE_VIOLATION");
                }

                if (ValidationNameHelper.IsUnderlineAtButton(value))
                {
                    return UIFrameworkManager.LanguageManager.GetString("PRG_VAR_UNDERLINE_AT_END_CHARACTER_VIOLATION");
                }

                if (ValidationNameHelper.IsExistProhibitSymbol(value))
                {
                    return UIFrameworkManager.LanguageManager.GetString("PRG_VAR_SPECIAL_CHARACTERS_VIOLATION");
                }
            }
            else
            {
                // This range covers the CJK Unified Ideographs from U+4E00 to U+9FA5.
                string utfRange = "^[\\u4E00-\\u9fa5]+$";
                if (value.FullWidthWord())
                {
                    foreach (var item in value)
                    {
                        if (!Regex.IsMatch(item.ToString(), utfRange))
                        {
                            // 當表述全形的數字與英文時，不需顯示錯誤訊息
                            try
                            {
                                // Only characters whose code prints as exactly two hex digits
                                // (0x10 to 0xFF) are rechecked. For example, 'é' (E9) is checked,
                                // while full-width 'Ａ' (FF21) has four digits and is not.
                                if (string.Format("{0:X}", Convert.ToInt32(item)).Length == 2
                                    && !ValidationNameHelper.IsValidVarNameFormat(item.ToString()))
                                {
                                    return UIFrameworkManager.LanguageManager.GetString("PRG_VAR_SPECIAL_CHARACTERS_VIOLATION");
                                }
                            }
                            catch
                            {
                                return UIFrameworkManager.LanguageManager.GetString("PRG_VAR_SPECIAL_CHARACTERS_VIOLATION");
                            }                            
                        }
                    }

                    // Every character passed. Values that reach this branch are never put through
                    // the length, underscore or symbol rules of the other branch.
                    return null;
                }
                else
                {
                    return UIFrameworkManager.LanguageManager.GetString("PRG_VAR_SPECIAL_CHARACTERS_VIOLATION");
                }
            }

            return null;
        }
        
        /// <summary>
        /// 檢查名稱長度是否大於限制
        /// </summary>
        /// <param name="name">名稱</param>
        /// <param name="limit">限制長度</param>
        /// <returns>大於限制回傳true</returns>
        public static bool IsNameLengthUnderLimit(string name, int limit)
        {
            Encoding encoding = Encoding.Default;

            // The count depends on the encoding that Encoding.Default gives on the running
            // platform, so a non-ASCII character can count as more than one byte.
            return encoding.GetByteCount(name) > limit;
        }

        /// <summary>
        /// 檢查名稱是否合法
        /// </summary>
        /// <param name="name">資料內容</param>
        /// <returns>是回傳true</returns>
        public static bool IsValidVarNameFormat(string name)
        {
            Regex nameValidRegex = new Regex("^(\\w|.)+$");
            return nameValidRegex.IsMatch(name);
        }

        /// <summary>
        /// 底線是否連續
        /// </summary>
        /// <param name="name">名稱</param>
        /// <returns>連續回傳true</returns>
        public static bool IsUnderlineContinuous(string name)
        {
            // The count test is only a shortcut. The loop then looks for two adjacent underscores,
            // so "a_b_c" gives false and "a__b" gives true.
            if (Regex.Matches(name, "_").Count >= 2)
            {
                for (int i = 0; i < name.Length - 1; i++)
                {
                    if (name.ElementAt(i) == '_' && name.ElementAt(i + 1) == '_')
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 結尾是否為底線
        /// </summary>
        /// <param name="name">名稱</param>
        /// <returns>結尾是底線回傳true</returns>
        public static bool IsUnderlineAtButton(string name)
        {
            // The Contains test short-circuits first, so an empty string returns false instead of
            // reading index -1.
            return name.Contains("_") && name.ElementAt(name.Length - 1) == '_';
        }

        /// <summary>
        /// 開頭第一個是否為數字
        /// </summary>
        /// <param name="name">名稱</param>
        /// <returns>開頭為數字回傳true</returns>
        public static bool FirstCharIsNumeric(string name)
        {
            // In .NET, \d also matches non-ASCII decimal digits, such as full-width ones.
            Regex nameValidRegex = new Regex("^\\d");
            return nameValidRegex.IsMatch(name);
        }

        /// <summary>
        /// 是否存在禁止的特殊符號
        /// </summary>
        /// <param name="name">名稱</param>
        /// <returns>存在特殊符號回傳true</returns>
        public static bool IsExistProhibitSymbol(string name)
        {
            foreach (string symbol in ProhibitSymbols)
            {
                if (name.Contains(symbol))
                {
                    return true;
                }
            }

            // Falls back to a per-character Unicode test, so symbols missing from the list, such
            // as '©' or '€', are caught too.
            return ContainsSymbolicUnicode(name);
        }

        /// <summary>
        /// 是否存在禁止的特殊符號
        /// </summary>
        /// <param name="input">名稱</param>
        /// <returns>存在特殊符號回傳true</returns>
        public static bool ContainsSymbolicUnicode(string input)
        {
            foreach (char symbol in input)
            {
                if (IsSymbolicUnicode(symbol))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 判斷是否為特殊符號
        /// </summary>
        /// <param name="category">Unicode 分類</param>
        /// <returns>是否為特殊符號</returns>
        public static bool IsSymbolicUnicode(UnicodeCategory category)
        {
            return category == UnicodeCategory.MathSymbol      // Sm：數學符號
                || category == UnicodeCategory.CurrencySymbol  // Sc：貨幣符號
                || category == UnicodeCategory.ModifierSymbol  // Sk：修飾符號，用於修改取代另一個字元
                || category == UnicodeCategory.OtherSymbol;    // So：其他符號
        }

        /// <summary>
        /// 判斷是否為特殊符號
        /// </summary>
        /// <param name="c">字元</param>
        /// <returns>是否為特殊符號</returns>
        public static bool IsSymbolicUnicode(char c)
        {
            // The exemption is needed because char.IsPunctuation is true for '_' (connector
            // punctuation). Without it, every name containing an underscore would be rejected.
            if (c == '_')
            {
                return false;
            }

            // 符號包括標點符號、分隔符號、空白符號等等
            return char.IsPunctuation(c) // 指示指定的 Unicode 字元是否是標點符號類別的一部分
                || char.IsSymbol(c)      // 指示指定的 Unicode 字元是否屬於符號類別
                || char.IsWhiteSpace(c)  // 指示指定的 Unicode 字元是否分類為空白字元
                || char.IsSeparator(c);  // 判斷是否為分隔符
        }
    }
}
