/*
 * Static helpers for the error-information view. One reads the current UI culture as a
 * LanguageType. The other rekeys an error-code dictionary from hexadecimal to decimal text and
 * keeps the value lists. A small holder type carries a code-to-description dictionary.
 */
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
    public static class CommonUtility
    {
        /// <summary>
        /// 取得目前UI顯示語言
        /// </summary>
        /// <returns></returns>
        public static LanguageType GetCurrentLanguage()
        {
            return UIFrameworkManager.LanguageManager.CurrentCulture.Name.ToLanguage();
        }

        /// <summary>
        /// 把ErrorCode由原本16進位資料格式值轉換成10進位格式的值(ex. "2A0D"->"10765")
        /// </summary>
        /// <param name="errorCodeDictionary">Key：Error Code <br/>Value：錯誤代碼對應至資料</param>
        /// <returns>Key：已轉換成10進位資料格式之Error Code <br/>Value：錯誤代碼對應至資料</returns>
        public static Dictionary<string,List<AlarmMethodDescribe>> TransFormErrorCodeHexToDec(Dictionary<string, List<AlarmMethodDescribe>> errorCodeDictionary)
        {
            Dictionary<string,List<AlarmMethodDescribe>> alarmReasonDic = new Dictionary<string, List<AlarmMethodDescribe>>();
            foreach (var vCode in errorCodeDictionary)
            {
                // Parses the key as base 16 and writes it back in decimal, padded to at least four
                // digits. For example, "2A0D" gives "10765", "00FF" gives "0255" and "A" gives
                // "0010". A key that is not valid hex throws FormatException.
                string key = Convert.ToInt32(vCode.Key, 16).ToString().PadLeft(4, '0');
                // Add throws ArgumentException when two hex keys give the same decimal text, for
                // example "0A" and "A" both becoming "0010". The value lists are stored by
                // reference, not rebuilt.
                alarmReasonDic.Add(key, vCode.Value);
            }
            return alarmReasonDic;
        }
    }

    public class ErrorCodeInformation
    {
        public Dictionary<string, AlarmMethodDescribe> ErrCodeDic { get; set; }
    }
}
