/*
 * Holds the serial framing settings for Modbus: data bits, parity, stop bits and protocol type.
 * Every setter is private, so the values are fixed once the constructor runs, and callers read
 * them through IModbusSerialPortFormat.
 */
using PelreLin.DranoVel.Communication.Setup.Modbus;
using PelreLin.DranoVel.ProjectFile.Latest;
using System.IO.Ports;

namespace PelreLin.DranoVel.Product.Function.Communication.Spec
{
    class ModbusSerialPortFormat : IModbusSerialPortFormat
    {
        public int DataBits
        {
            get;
            private set;
        }

        public Parity Parity
        {
            get;
            private set;
        }

        public StopBits StopBits
        {
            get;
            private set;
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="dataBits">data bits.</param>
        /// <param name="parity">parity.</param>
        /// <param name="stopBits">stopbits</param>
        public ProtocolType Protocol
        {
            get;
            private set;
        }

        /// <summary>
        /// Stores each argument exactly as given, with no range or consistency check. For example,
        /// passing 8, Parity.None and StopBits.One keeps those three values unchanged.
        /// </summary>
        public ModbusSerialPortFormat(int dataBits, Parity parity, StopBits stopBits, ProtocolType protocol)
        {
            this.DataBits = dataBits;
            this.Parity = parity;
            this.StopBits = stopBits;
            this.Protocol = protocol;
        }

    }
}
