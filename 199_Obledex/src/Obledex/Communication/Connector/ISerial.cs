/*
 * Declares the serial settings a connector exposes: baud rate and stop bits.
 */
using System.IO.Ports;

namespace Obledex.Communication.Connector
{
    interface ISerial
    {
        int BaudRate { get; set; }
        StopBits StopBits { get; set; }

    }
}
