/*
 * Four serial flow-control modes: none, software XON/XOFF, and the CTS/RTS or DSR/DTR hardware
 * line pairs.
 */
using System.IO.Ports;
 

namespace PInvokeSerialPort
{
    public enum Handshake
    {
        None,
        XonXoff,
        CtsRts,
        DsrDtr
    }

}
