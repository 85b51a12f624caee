/*
 * Gives five supervisor states the explicit codes 0 to 4, each with a LanguageKey for its
 * localized text.
 */
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Configuration.CommonModel
{
    public enum SupervisorStatus
    {
        /// <summary>
        /// BackupSupervisor is 0, so it is the default value of this enum. Explicit codes keep
        /// values stable if members are reordered.
        /// </summary>
        [LanguageKey("NWC_EIP_PARAM_VALUE_SUPERVISORSTATUS_BACKUPSUPERVISOR")]
        BackupSupervisor = 0,

        [LanguageKey("NWC_EIP_PARAM_VALUE_SUPERVISORSTATUS_ACTIVERINGSUPERVISOR")]
        ActiveRingSupervisor = 1,

        [LanguageKey("NWC_EIP_PARAM_VALUE_SUPERVISORSTATUS_RINGNODE")]
        RingNode = 2,

        [LanguageKey("NWC_EIP_PARAM_VALUE_SUPERVISORSTATUS_NONDLRTOPOLOGY")]
        NonDLRTopology = 3,

        [LanguageKey("NWC_EIP_PARAM_VALUE_SUPERVISORSTATUS_NOTSUPPORTED")]
        NotSupported = 4,
    }
}
