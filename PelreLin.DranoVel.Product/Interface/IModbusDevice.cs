namespace PelreLin.DranoVel.Product.Interface
{
    /// <summary>
    /// A device that its function nodes reach over Modbus: whether it is online and whether the
    /// connected device was verified.
    /// </summary>
    public interface IModbusDevice
    {
        bool IsOnLine { get; }

        bool IsConnected { get; }
    }
}
