using PelreLin.DranoVel.Product.Interface;

namespace PelreLin.DranoVel.Product.Device
{
    /// <summary>
    /// Every device reaches its function nodes as an IModbusDevice.
    /// </summary>
    public abstract partial class DeviceBase : IModbusDevice
    {
    }
}
