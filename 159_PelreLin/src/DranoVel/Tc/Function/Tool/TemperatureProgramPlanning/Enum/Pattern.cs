/*
 * Numbers the temperature program patterns 0 to 7. Each is labelled through one shared language
 * key, with the number passed as a second attribute argument. PatternStop (8) and PatternEnd (9)
 * each use their own key. Because every value is explicit, reordering members does not change
 * their numbers.
 */
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Enum
{
    public enum Pattern
    {
        [LanguageKey("CMS_TEMPERATURE_PROGRAM_PLAN_PATTERN", " 0")]
        Pattern0 = 0,
        [LanguageKey("CMS_TEMPERATURE_PROGRAM_PLAN_PATTERN", " 1")]
        Pattern1 = 1,
        [LanguageKey("CMS_TEMPERATURE_PROGRAM_PLAN_PATTERN", " 2")]
        Pattern2 = 2,
        [LanguageKey("CMS_TEMPERATURE_PROGRAM_PLAN_PATTERN", " 3")]
        Pattern3 = 3,
        [LanguageKey("CMS_TEMPERATURE_PROGRAM_PLAN_PATTERN", " 4")]
        Pattern4 = 4,
        [LanguageKey("CMS_TEMPERATURE_PROGRAM_PLAN_PATTERN", " 5")]
        Pattern5 = 5,
        [LanguageKey("CMS_TEMPERATURE_PROGRAM_PLAN_PATTERN", " 6")]
        Pattern6 = 6,
        [LanguageKey("CMS_TEMPERATURE_PROGRAM_PLAN_PATTERN", " 7")]
        Pattern7 = 7,
        [LanguageKey("CMS_TEMPERATURE_PROGRAM_PLAN_PATTERN_STOP")]
        PatternStop = 8,
        [LanguageKey("CMS_TEMPERATURE_PROGRAM_PLAN_PATTERN_END")]
        PatternEnd = 9
    }
}
