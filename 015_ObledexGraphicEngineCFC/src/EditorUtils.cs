/*
 * Returns the literal prefix for a display format: binary gives "2#", hexadecimal gives "16#", and
 * any other format gives an empty string.
 */
using PelreLin.DranoVel.Programming.Utility.Conversion;
using System;

namespace Obledex.GraphicEngine.CFC
{
    /// <summary>
    /// 工具方法
    /// </summary>
    public static class EditorUtils
    {
        /// <summary>
        /// 根据格式获取变量常数前缀
        /// </summary>
        /// <param name="format">数据格式</param>
        /// <returns>变量常数前缀</returns>
        public static string GetValuePrefixByFormat(DisplayFormat format)
        {
            // Formats other than binary and hexadecimal, such as decimal, keep this empty prefix.
            string prefix = string.Empty;

            if (format.Equals(DisplayFormat.Binary))
            {
                prefix = "2#";
            }
            else if (format.Equals(DisplayFormat.Hexadecimal))
            {
                prefix = "16#";
            }

            return prefix;
        }
    }
}
