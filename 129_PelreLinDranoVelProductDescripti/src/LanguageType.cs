using System.ComponentModel;

namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// Specifies the language type.
    /// </summary>
    public enum LanguageType
    {
        /// <summary>
        /// 英文
        /// </summary>
        [Description("ENG")]
        EN_US = 0,
        /// <summary>
        /// 繁體中文
        /// </summary>
        [Description("CHT")]
        ZH_TW = 1,
        /// <summary>
        /// 簡體中文
        /// </summary>
        [Description("CHS")]
        ZH_CN = 2,
        /// <summary>
        /// No language matched: the texts without a language suffix.
        /// </summary>
        ab = 3,
    }
}
