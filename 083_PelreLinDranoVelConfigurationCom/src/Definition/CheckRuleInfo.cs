namespace PelreLin.DranoVel.Configuration.CommonModelVFD.Definition
{
    using PelreLin.DranoVel.UIFramework.Globalization;

    /// <summary>
    /// 機架規則檢查結果類型
    /// </summary>
    public enum CheckRuleInfo
    {
        /// <summary>
        /// 合法，允許安裝。
        /// </summary>
        [LanguageKey("HWC_QUAMEVIK_CONFIG_CHECKRULE_VALID")]
        VALID,

        /// <summary>
        /// 不合法。Module中已經存在電源模組。
        /// </summary>
        [LanguageKey("HWC_QUAMEVIK_CONFIG_CHECKRULE_POWER_IS_ALREADY_EXIST")]
        POWER_IS_ALREADY_EXIST,

        /// <summary>
        /// 不合法。Slot使用量超過上限
        /// </summary>
        [LanguageKey("HWC_QUAMEVIK_CONFIG_CHECKRULE_SLOT_IS_OVER_LIMIT")]
        SLOT_IS_OVER_LIMIT,

        /// <summary>
        /// 不合法。Voltage使用量超過上限
        /// </summary>
        [LanguageKey("HWC_QUAMEVIK_CONFIG_CHECKRULE_VOLTAGE_DIFFERENT")]
        VOLTAGE_CAN_NOT_COVER,

        /// <summary>
        /// 不合法。Consumption使用量超過上限
        /// </summary>
        [LanguageKey("HWC_QUAMEVIK_CONFIG_CHECKRULE_CONSUMPTION_IS_OVER_LIMIT")]
        CONSUMPTION_IS_OVER_LIMIT,

        /// <summary>
        /// 不合法。axis使用量超過上限
        /// </summary>
        [LanguageKey("HWC_QUAMEVIK_CONFIG_CHECKRULE_TOTAL_AXIS_IS_OVER_LIMIT")]
        TOTAL_AXIS_IS_OVER_LIMIT,

        /// <summary>
        /// 不合法。Module次序不正確
        /// </summary>
        [LanguageKey("HWC_QUAMEVIK_CONFIG_CHECKRULE_MODULE_IS_NOT_IN_ORDER")]
        MODULE_IS_NOT_IN_ORDER,
    }
}
