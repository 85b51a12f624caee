/*
 * Starting values and allowed choices for a serial Modbus connection: one default per setting,
 * plus lists of the values that are supported.
 */
namespace PelreLin.DranoVel.Communication.Setup.Modbus
{
    using System.IO.Ports;
    using System.Collections.Generic;

    using PelreLin.DranoVel.ProjectFile.Latest;

    public interface IModbusSerialPortSpec
    {
        byte DefaultStationNumber { get; }
        int DefaultBaudrate { get; }
        int DefaultDataBits { get; }
        StopBits DefaultStopBits { get; }
        Parity DefaultParity { get; }
        ProtocolType DefaultProtocol { get; }

        int[] SupportedBaudrates { get; }
        int[] SupportedDataBits { get; }
        StopBits[] SupportedStopBits { get; }
        Parity[] SupportedParitys { get; }
        ProtocolType[] SupportedProtocols { get; }
        /// <summary>
        /// Lists whole combinations of data bits, parity, stop bits and protocol, unlike the
        /// separate per-setting arrays above.
        /// </summary>
        List<IModbusSerialPortFormat> SupportedFormat { get; }
    }
}
