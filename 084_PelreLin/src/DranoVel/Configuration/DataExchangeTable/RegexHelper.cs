/*
 * Stateless static checks that recognise and split PLC address text in two shapes. The first is
 * one or two letters plus digits with an optional dot and bit part, such as D100 or D100.3. The
 * second is an IEC 61131-3 form: a percent sign, one of I/Q/M, a size letter, then digits, such as
 * %MW10 or %IX0.7. The Is* methods combine a shared pre-filter with a shape regex, or accept the
 * IEC regex on its own. The TryParse* methods call those checks first and then strip characters to
 * pull out the register name, address and bit number. Separate methods check IPv4 text and
 * digit-only strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    public class RegexHelper
    {
        /// <summary>
        /// 處理有些格式，但是明顯不是PLC類型的Exception Local變數
        /// 引用 Dictionary：https://stackoverflow.com/questions/8059713/regex-validate-string-as-possible-plc-address
        /// </summary>
        private static bool IsMayBeValidTextFormatAddrForPLC(string curValue)
        {
            bool isValid = false;    

            // Passes only non-empty text that does not start with one or two letters followed by a
            // dot, holds nothing but letters, digits and dots, and has at most one dot. For
            // example, D100.3 passes, while D.5, D1.2.3 and D-1 fail. Because % is rejected here,
            // IEC addresses are accepted only through the separate IEC checks.
            if (
                //篩掉像 INT.2 的格式
                !string.IsNullOrEmpty(curValue) 
                && System.Text.RegularExpressions.Regex.IsMatch(curValue, @"^[a-zA-Z]{1,2}\.") == false

                //PLC Regex表達方式無法辨識兩個.以上的格式，這邊加入判斷，若出現兩個以上，為非PLC格式
                && System.Text.RegularExpressions.Regex.IsMatch(curValue, @"[^A-Za-z0-9.]") == false 
                && System.Text.RegularExpressions.Regex.Matches(curValue, @"\.").Count <= 1)
            {
                isValid = true;
            }
            return isValid;
        }

        public static bool IsValidIPAddress(string curValue)
        {
            bool isValid = false;

            if (string.IsNullOrEmpty(curValue))
            {
                return isValid;
            }

            if (System.Text.RegularExpressions.Regex.IsMatch(curValue, "^((2[0-4]\\d|25[0-5]|[01]?\\d\\d?)\\.){3}(2[0-4]\\d|25[0-5]|[01]?\\d\\d?)$"))
            {
                isValid = true;
            }
            return isValid;
        }

        /// <summary>
        /// 該函示包含 @"^[a-zA-Z]{1,2}[0-9]+$" 以及 @"^[a-zA-Z]{1,2}[0-9]+\.[0-9]*$"
        /// 因為 @"^[a-zA-Z]{1,2}[0-9]+$" 這個 Regex不足以 cover 所有符合條件的字串
        /// </summary>
        /// <param name="curValue"></param>
        /// <returns></returns>
        public static bool IsValidTextFormatAddrForPLC(string curValue)
        {
            bool isValid = false;

            // D100 passes through the no-dot check and D100.3 through the dot check. D100. also
            // passes, because the bit part may be empty.
            if (IsValidCanDotAddrForPLC(curValue) || IsValidNonDotAddrForPLC(curValue))
            {
                isValid = true;
            }
            return isValid;
        }
        /// <summary>
        /// 這個Regex沒問題，但是 IsValidTextFormatAddrForPLC 函式內的 Regex 可以 cover 所有符合條件的字串
        /// </summary>
        /// <param name="curValue"></param>
        /// <returns></returns>
        public static bool IsValidCanDotAddrForPLC(string curValue)
        {
            bool isValid = false;

            if (string.IsNullOrEmpty(curValue))
            {
                return isValid;
            }

            // The letter form must clear the pre-filter and the dot shape. The IEC form skips the
            // pre-filter, since that filter rejects the percent sign.
            if ((IsMayBeValidTextFormatAddrForPLC(curValue) && System.Text.RegularExpressions.Regex.IsMatch(curValue, @"^[a-zA-Z]{1,2}[0-9]+\.[0-9]*$"))
                || IsValidCanDotValuesForIEC61131_3(curValue))
            {
                isValid = true;
            }
            return isValid;
        }
        /// <summary>
        /// 這個Regex沒問題，但是 IsValidTextFormatAddrForPLC 函式內的 Regex 可以 cover 所有符合條件的字串
        /// </summary>
        /// <param name="curValue"></param>
        /// <returns></returns>
        public static bool IsValidNonDotAddrForPLC(string curValue)
        {
            bool isValid = false;
            if (string.IsNullOrEmpty(curValue))
            {
                return isValid;
            }

            // The IEC no-dot pattern allows zero digits, so %MX alone is accepted here.
            if ((IsMayBeValidTextFormatAddrForPLC(curValue) && System.Text.RegularExpressions.Regex.IsMatch(curValue, @"^[a-zA-Z]{1,2}[0-9]+$"))
                || IsValidNonDotValuesForIEC61131_3(curValue))
            {
                isValid = true;
            }
            return isValid;
        }

        /// <summary>
        /// Try 方式可以改善同時重複執行兩次 IsValidNonDotAddrForPLC 來做判斷
        /// </summary>
        /// <param name="curValue"></param>
        /// <param name="regName"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public static bool TryParseNonDotAddrForPLC(string curValue, out string regName, out string address)
        {
            bool isValid = false;
            regName = string.Empty;
            address = string.Empty;
            if (IsValidNonDotAddrForPLC(curValue))
            {
                // For IEC text, only %, I/Q/M and the size letters are kept as the name, so %MW10
                // gives the name %MW and the address 10, and %MX gives an empty address.
                if (IsValidNonDotValuesForIEC61131_3(curValue))
                {
                    regName = System.Text.RegularExpressions.Regex.Replace(curValue, @"[^IQMXWDLBiqmxwdlb%]", "");
                }
                else
                {
                    // Keeps every letter as the register name, so D100 gives the name D and the
                    // address 100.
                    regName = System.Text.RegularExpressions.Regex.Replace(curValue, @"[^a-zA-Z]", "");
                }
                address = System.Text.RegularExpressions.Regex.Replace(curValue, @"[^0-9]", "");
                isValid = true;
            }
            return isValid;
        }

        /// <summary>
        /// Try 方式可以改善同時重複執行兩次 IsValidCanDotAddrForPLC 來做判斷
        /// </summary>
        public static bool TryParseCanDotAddrForPLC(string curValue, out string regName, out string address, out string bitNumber)
        {
            bool isValid = false;
            regName = string.Empty;
            address = string.Empty;
            bitNumber = string.Empty;
            if (IsValidCanDotAddrForPLC(curValue))
            {
                if (IsValidCanDotValuesForIEC61131_3(curValue))
                {
                    regName = System.Text.RegularExpressions.Regex.Replace(curValue, @"[^IQMXWDLBiqmxwdlb%]", "");
                }
                else
                {
                    regName = System.Text.RegularExpressions.Regex.Replace(curValue, @"[^a-zA-Z]", "");
                }
                // Keeping digits and the dot, D100.3 becomes 100.3. Dropping the dot and
                // everything after it leaves the address 100, and dropping everything up to the
                // dot leaves the bit 3. For D100., the bit is an empty string.
                string addrAndBit = System.Text.RegularExpressions.Regex.Replace(curValue, @"[^0-9\.]", "");
                address = System.Text.RegularExpressions.Regex.Replace(addrAndBit, @"\.[0-9]*$", "");
                bitNumber = System.Text.RegularExpressions.Regex.Replace(addrAndBit, @"^[0-9]*\.", "");
                isValid = true;
            }
            return isValid;
        }

        /// <summary>
        /// 純數字
        /// 依據客戶反應，目前有數字和英文轉數字的狀況
        /// </summary>
        public static bool IsValidValuesOnlyForDigitsAndLetters(string curValue)
        {
            bool isValid = false;
            // Accepts hex digits in either case. Empty text fails because at least one character
            // is required, and null makes Regex.IsMatch throw.
            if (System.Text.RegularExpressions.Regex.IsMatch(curValue, @"^[A-Fa-f0-9]+$"))
            {
                isValid = true;
            }
            return isValid;
        }

        /// <summary>
        /// 純數字
        /// </summary>
        public static bool IsValidValuesOnlyForDigits(string curValue)
        {
            bool isValid = false;
            // One or more decimal digits only, so signs, spaces and empty text fail.
            if (System.Text.RegularExpressions.Regex.IsMatch(curValue, @"^[0-9]+$"))
            {
                isValid = true;
            }
            return isValid;
        }

        /// <summary>
        /// 純數字
        /// </summary>
        public static bool IsValidValuesOnlyForOctalDigits(string curValue)
        {
            bool isValid = false;
            // One or more digits from 0 to 7 only, so 8 or 9 anywhere fails.
            if (System.Text.RegularExpressions.Regex.IsMatch(curValue, @"^[0-7]+$"))
            {
                isValid = true;
            }
            return isValid;
        }

        public static bool IsValidNonDotValuesForIEC61131_3(string curValue)
        {
            bool isValid = false;
            // The digit run may be empty, so %QB matches as well as %QB12.
            if (System.Text.RegularExpressions.Regex.IsMatch(curValue, @"^%[IQMiqm][XBWDLxbwdl][0-9]*$"))
            {
                isValid = true;
            }
            return isValid;
        }
        public static bool IsValidCanDotValuesForIEC61131_3(string curValue)
        {
            bool isValid = false;
            // At least one digit is required before the dot, so %IX.3 fails, while %IX0. matches
            // with an empty bit part.
            if (System.Text.RegularExpressions.Regex.IsMatch(curValue, @"^%[IQMiqm][XBWDLxbwdl][0-9]+\.[0-9]*$"))
            {
                isValid = true;
            }
            return isValid;
        }

    }
}
