using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData
{
    /// <summary>
    /// Module type
    /// </summary>
    public enum ModuleType
    {
        UNKNOWN = 0,

        [LanguageKey("HWC_PRODLIST_CPU")]
        CPU_MODULE = 1,

        /// <summary>
        /// All I/O modules share the analog I/O text, including digital ones.
        /// </summary>
        [LanguageKey("HWC_PRODLIST_ANALOG_I_O_MODULE")]
        IO_MODULE = 2,

        [LanguageKey("HWC_PRODLIST_ACSERVODRIVE")]
        SERVO_MODULE = 3,

        [LanguageKey("HWC_PRODLIST_STORAGE_MODULE")]
        STORAGE_MODULE = 4,

        [LanguageKey("HWC_PRODLIST_POWER_MODULE")]
        POWER_MODULE = 5,

        /// <summary>
        /// Each key gives the localized name for the type; UNKNOWN has none.
        /// </summary>
        [LanguageKey("HWC_PRODLIST_AXIS")]
        AXIS_MODULE = 6,

        PowerSupply = 7,
        PGSetting = 8,
        QMOT = 9,
        ENTRYSLOT = 10,
        // Placeholder kinds: a general empty slot, and a slot kept only for the layout.
        Else = 11,
        Virtual = 12,
    }
}
