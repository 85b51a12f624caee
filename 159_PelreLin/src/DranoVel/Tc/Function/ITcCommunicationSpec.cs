/*
 * Extends the device communication spec with a standard Modbus serial-port spec.
 */
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.Setup.Modbus;

namespace PelreLin.DranoVel.Tc.Function
{
    public interface ITcCommunicationSpec : IDeviceCommunicationSpec
    {
        IModbusSerialPortSpec StandardSpec { get; }
    }
}
