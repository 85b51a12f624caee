/*
 * Selects automatic resonance suppression: Disable is 0, AutoNotContinuous 1 and AutoContinuous 2,
 * each tied to a gain-tuning LanguageKey.
 */
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Solradex.Function.Tuning
{
    /// <summary>
    /// automode
    /// </summary>
    public enum AutoResonanceSuppressionMode : short
    {
        [LanguageKey("CMS_GAIN_TUNING_DISABLE_ARS")]
        Disable,

        [LanguageKey("CMS_GAIN_TUNING_AUTO_NOT_CONT_ARS")]
        AutoNotContinuous,

        [LanguageKey("CMS_GAIN_TUNING_AUTO_CONTE_ARS")]
        AutoContinuous,
    }
}
