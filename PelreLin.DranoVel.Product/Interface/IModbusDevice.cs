using PelreLin.DranoVel.Product.Function.Communication;

namespace PelreLin.DranoVel.Product.Interface
{
    /// <summary>
    /// A device that its function nodes reach over Modbus: its communication and whether it is
    /// online.
    /// </summary>
    public interface IModbusDevice
    {
        IDeviceCommunication Communication { get; }

        bool IsOnLine { get; }
    }
}
