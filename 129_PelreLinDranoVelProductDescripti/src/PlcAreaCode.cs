namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// Specifies the area code in register.
    /// </summary>
    public enum PlcAreaCode
    {
        /// <summary>
        /// 0 - MODULE_SETTINGS_AREA 模組設定
        /// </summary>
        ModuleSettingsArea = 0,
        /// <summary>
        ///  1 - FACTORY_AREA 參數設定、監視控制區
        /// </summary>
        FactoryArea = 1,
        /// <summary>
        ///  2 - SCM_PROGRAM_AREA 程式區
        /// </summary>
        SCMProgramArea = 2,
        /// <summary>
        ///  3 - G_CODE_AREA G碼功能設定區
        /// </summary>
        GCodeArea = 3,
        /// <summary>
        ///  4 - FROM_TO 模塊設定
        /// </summary>
        FromTo = 4,
        /// <summary>
        ///  5 – DEVICENET_AREA
        /// </summary>
        DevicenetArea = 5,
        /// <summary>
        ///  6 – MODULE_SETTING_TO_D_MAPPING 模塊設定—D mapping
        /// </summary>
        ModuleSettingToDMapping = 6,
        /// <summary>
        ///  7 – ETHERNET_AREA IP設定
        /// </summary>
        EthernetArea = 7,
        /// <summary>
        /// 16 – MODULE_INFORMATION
        /// </summary>
        ModuleInformation = 16,
        /// <summary>
        /// 17 – UNKNOWN
        /// </summary>
        ModuleDiagnosis = 17,
        /// <summary>
        /// -1 - Unknown
        /// </summary>
        Unknown = -1,
        // Areas that the module parameter setting pages (123) read and write; numbered after 17.
        Parameter = 18,
        HoldingRegister = 19,
        Pcode = 20
    }
}
