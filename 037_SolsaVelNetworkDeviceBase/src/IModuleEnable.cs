/*
 * Lets a module report its power-on I/O allocation setting mode, and exposes an event that carries
 * that mode type when it changes.
 */
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// Module enableable abilities.
    /// </summary>
    public interface IModuleEnable
    {
        MyEventHandler<IoAllocationSettingWhenPowerOnMode> IoAllocationSettingWhenPowerOnChanged { get; }

        IoAllocationSettingWhenPowerOnMode GetIoAllocationSettingWhenPowerOnMode();
    }
}
