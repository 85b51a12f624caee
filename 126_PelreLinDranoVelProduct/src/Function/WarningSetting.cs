/*
 * How a download treats warning items: skip them, ask each time or force execution, each member
 * with its own language key.
 */
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Product.Function
{
    public enum WarningSetting
    {
        [LanguageKey("COM_DOWNLOAD_SKIP_THE_WARNING_ITEM")]
        SkipTheWarningItem,

        [LanguageKey("COM_DOWNLOAD_ALWAYS_ASK")]
        AlwaysAsk,

        [LanguageKey("COM_DOWNLOAD_FORCE_EXECUTION")]
        ForceExecution,
    }
}
