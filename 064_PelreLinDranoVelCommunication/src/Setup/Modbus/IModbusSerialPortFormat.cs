/*
 * One serial frame format, pairing data bits, parity and stop bits with a protocol type.
 */
using System.IO.Ports;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Communication.Setup.Modbus
{
    public interface IModbusSerialPortFormat
    {
        int DataBits { get; }
        Parity Parity { get; }
        StopBits StopBits { get; }
        ProtocolType Protocol { get; }
    }
}
