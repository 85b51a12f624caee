/*
 * Exposes named register blocks, each an ICRInfo start and length. They cover module identity, the
 * full settings area, monitor readings and the user command.
 */
namespace PelreLin.DranoVel.LCWizard.Interface
{
    /// <summary>
    /// CR Mapping的介面
    /// </summary>
    public interface ICRMappingInfo
    {
        // 設備靜態區
        ICRInfo CR_ADDR_MODULE_SERIAL_NUMBER { get; }
        ICRInfo CR_ADDR_MODULE_FIRMWARE_VERSION { get; }
        ICRInfo CR_ADDR_MODULE_CPU_BLOCKER_FLAG { get; }

        // 設備讀寫區
        ICRInfo CR_ADDR_MODULE_ALL_SETTING { get; }

        // 設備靜態區
        ICRInfo CR_ADDR_MODULE_MONITOR_STATUS { get; }
        ICRInfo CR_ADDR_MODULE_MONITOR_TARE { get; }
        ICRInfo CR_ADDR_MODULE_MONITOR_WEIGH { get; }
        ICRInfo CR_ADDR_MODULE_USER_COMMAND { get; }
    }
}
