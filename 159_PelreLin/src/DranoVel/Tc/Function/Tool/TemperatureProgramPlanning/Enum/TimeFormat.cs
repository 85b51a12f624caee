/*
 * Selects whether program plan times count in seconds (0) or minutes (1), each with its own
 * language key.
 */
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureProgramPlanning.Enum
{
    public enum TimeFormat
    {
        [LanguageKey("CMS_TEMPERATURE_PROGRAM_PLAN_SECOND")]
        Second = 0,
        [LanguageKey("CMS_TEMPERATURE_PROGRAM_PLAN_MINUTE")]
        Minute = 1
    }
}
