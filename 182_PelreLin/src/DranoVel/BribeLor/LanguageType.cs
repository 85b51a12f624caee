using System.ComponentModel;

namespace PelreLin.DranoVel.BribeLor
{
    /// <summary>
    /// The languages the host program can hand over; the description is the culture name given to
    /// the language manager.
    /// </summary>
    public enum LanguageType
    {
        [Description("en-US")]
        English,

        [Description("zh-CN")]
        SimplifiedChinese,

        [Description("zh-TW")]
        TraditionalChinese
    }
}
