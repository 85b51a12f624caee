/*
 * Enumerates run states, each with English display text and a language key; values follow
 * declaration order, so Stop, the default, is 0 and Pause is 3.
 */
using System.ComponentModel;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Programming.Project.Instance
{
    public enum RunMode
    {
        [Description("Stop")]
        [LanguageKey("PRG_Stop")]
        Stop,

        [Description("Run")]
        [LanguageKey("PRG_Run")]
        Run,

        [Description("Waiting")]
        [LanguageKey("PRG_Waiting")]
        Waiting,

        [Description("Pause")]
        [LanguageKey("PRG_Pause")]
        Pause
    }
}
