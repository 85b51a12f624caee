using PelreLin.DIAStudio.Communication.Setup;
using PelreLin.DIAStudio.Communication.Setup.Modbus;

namespace PelreLin.DIAStudio.Tc.Function
{
    /// <summary>
    /// Communication spec whose standard settings are Modbus serial-port parameters.
    /// </summary>
    public interface ITcCommunicationSpec : IDeviceCommunicationSpec
    {
        IModbusSerialPortSpec StandardSpec { get; }
    }
}
