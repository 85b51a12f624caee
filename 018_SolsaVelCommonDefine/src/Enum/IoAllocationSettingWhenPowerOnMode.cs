namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// Auto is 0 and is the default.
    /// </summary>
    public enum IoAllocationSettingWhenPowerOnMode
    {
        Auto = 0,
        Manual,
        ManualPlusFlags,
        // Members that the network model (036) names.
        AceessDisableModuleWhenPowerOn = 10,
        AceessEnableModuleWhenPowerOn = 11,
        KEEP_INPUT_MODULE_ALLOCATION = 12,
        KEEP_OUTPUT_MODULE_ALLOCATION = 13,
        LatestSetting = 14,
        Off = 15,
        REMAIN_ALL_SETING_INFO = 16,
        REMAIN_LAST_STATUS = 17,
        UseConfigurationEnable = 18,
        UseEnableAsParameter = 19,
    }
}
