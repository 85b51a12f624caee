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
        // Members that the device views (007) name.
        DefaultAndNoModuleEnabled = 20,
        Setting = 21,
        // Members that the AS device view (006) names.
        AutoCombinedManual,
        Mode0,
        Mode1,
        SetTheEnabledModule,
        SetTheEnabledModuleOfEachGroup,
        // Named by the configurator (209 HWCONFIG).
        AssignTheMaximumValueInAllocatedArea,
    }
}
