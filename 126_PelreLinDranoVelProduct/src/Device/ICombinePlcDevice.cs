/*
 * State of a PLC function combined into a device: status, online, error and warning flags, whether
 * present, and online/offline switches.
 */
using PelreLin.DranoVel.Product.Function;

namespace PelreLin.DranoVel.Product.Device
{
    public interface ICombinePlcDevice
    {
        DeviceStatus PlcDeviceStatus { get; }
        bool PlcIsOnline { get; }
        bool PlcHasDeviceError { get; }
        bool PlcHasDeviceWarning { get; }
        bool HasPlcFunction { get; }
        void PlcOnline();
        void PlcOffline();
    }
}
