/*
 * Holds a port's baud rate, stop bits, parity, data bits and Modbus type; the fields are internal,
 * so only this assembly can set them.
 */
using PelreLin.CYVORA.Communication;
using System.IO.Ports;

namespace MNTR_Library
{
    public struct Original_ComSetting
    {
        internal int BaudRate;
        internal StopBits StopBits;
        internal Parity Parity;
        internal int DataBits;
        internal ModbusType ModbusType;
    }
}
