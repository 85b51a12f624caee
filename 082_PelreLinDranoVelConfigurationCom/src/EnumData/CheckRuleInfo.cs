/*
 * Results of checking whether a module may be added to a rack, as returned by
 * IRack.CheckAllowToAddModuleResult; each LanguageKey names the text that AddModuleResultMessage
 * shows for that result.
 */
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData
{
    /// <summary>
    /// Result of checking the rules for adding a module
    /// </summary>
    public enum CheckRuleInfo
    {
        /// <summary>
        /// VALID is zero, so a default-initialized value means the check passed.
        /// </summary>
        [LanguageKey("HWC_QUAMEVIK_CONFIG_CHECKRULE_VALID")]
        VALID = 0,

        [LanguageKey("HWC_QUAMEVIK_CONFIG_CHECKRULE_POWER_IS_ALREADY_EXIST")]
        POWER_IS_ALREADY_EXIST = 1,

        [LanguageKey("HWC_QUAMEVIK_CONFIG_CHECKRULE_SLOT_IS_OVER_LIMIT")]
        SLOT_IS_OVER_LIMIT = 2,

        [LanguageKey("HWC_QUAMEVIK_CONFIG_CHECKRULE_VOLTAGE_DIFFERENT")]
        VOLTAGE_CAN_NOT_COVER = 3,

        [LanguageKey("HWC_QUAMEVIK_CONFIG_CHECKRULE_CONSUMPTION_IS_OVER_LIMIT")]
        CONSUMPTION_IS_OVER_LIMIT = 4,

        [LanguageKey("HWC_QUAMEVIK_CONFIG_CHECKRULE_TOTAL_AXIS_IS_OVER_LIMIT")]
        TOTAL_AXIS_IS_OVER_LIMIT = 5,

        [LanguageKey("HWC_QUAMEVIK_CONFIG_CHECKRULE_MODULE_IS_NOT_IN_ORDER")]
        MODULE_IS_NOT_IN_ORDER = 6,
    }
}
