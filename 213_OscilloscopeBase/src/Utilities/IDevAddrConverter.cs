using System;

namespace OscilloscopeBase.Utilities
{
    /// <summary>
    /// Converts between device names and device addresses.
    /// </summary>
    public interface IDevAddrConverter
    {
        /// <summary>
        /// Check a device name and obtain its address and register type.
        /// </summary>
        bool IsLegalDeviceName(string deviceName, ref UInt32 outAddr, ref BeginAddrDevPair.TypesOfRegister outRegisterType);

        /// <summary>
        /// Check a device address and obtain its device name.
        /// </summary>
        bool IsLegalDeviceAddr(BeginAddrDevPair.TypesOfRegister type, UInt32 addr, ref string outDeviceName);
    }
}
