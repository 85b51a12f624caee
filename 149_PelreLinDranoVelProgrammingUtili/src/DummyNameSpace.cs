/*
 * Builds and recognises placeholder namespaces. A name is the fixed prefix plus the local time to
 * the second, and the test accepts that prefix or one of three fixed older names.
 */
using System;

namespace PelreLin.DranoVel.Programming.Utility
{
    /// <summary>
    /// 用来规范空命名空间格式，结构：
    /// DummyΣΦNameSpaceΣΦ_yyyyMMddHHmmss
    /// </summary>
    public static class DummyNameSpace
    {
        #region  Properties
        /// <summary>
        /// Dummy空命名空间格式：DummyΣΦNameSpaceΣΦ_yyyyMMddHHmmss
        /// </summary>
        public static readonly string DummyNameSpacePre = "DummyΣΦNameSpaceΣΦ_";
        #endregion

        #region  Methods
        /// <summary>
        /// 创建唯一的Dummy命名空间
        /// </summary>
        public static string CreateDummyNameSpace()
        {
            // The time goes only to the second, so two calls within the same second return the
            // same string.
            return DummyNameSpacePre + DateTime.Now.ToString("yyyyMMddHHmmss");
        }

        /// <summary>
        /// 是否是Dummy空命名空间
        /// </summary>
        public static bool IsDummyNameSpace(string nameSpace)
        {
            //向下支持模块化2.0
            if (nameSpace == "DL_HVAC" || nameSpace == "DL_Standard"|| nameSpace=="Standard")
            {
                return true;
            }

            // The length check keeps Substring from throwing on shorter input. A null nameSpace
            // passes the three equality tests as false and then throws here on Length.
            if (nameSpace.Length >= DummyNameSpacePre.Length 
            && nameSpace.Substring(0, DummyNameSpacePre.Length) == DummyNameSpacePre)
            {
                return true;
            }

            return false;
        }
        #endregion
    }
}
