using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;

namespace PelreLin.DranoVel.Quamevik.Function.Communication.Spec
{
    /// <summary>
    /// Communication specification of device.
    /// </summary>
    public interface IQuamevikCommunicationSpec : IDeviceCommunicationSpec
    {
        /// <summary>
        /// Oscilloscope communication spec.
        /// </summary>
        IModbusEthernetSpec OscilloscopeSpec { get; }
    }
}
