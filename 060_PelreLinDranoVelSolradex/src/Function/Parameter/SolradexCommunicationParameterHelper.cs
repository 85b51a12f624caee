/*
 * Maps the low four bits of a device parameter value to serial link settings. Baudrate turns them
 * into a baud rate. SerialPortConfiguration turns them into data bits, parity, stop bits and
 * Modbus RTU or ASCII framing on a ModbusSerialPortSetupData. The two methods share no state, so a
 * caller can use either alone or both on the same value. Bits above the low four are ignored, so
 * 0x13 and 0x03 give the same result.
 */
using System.IO.Ports;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.Setup.Modbus;

namespace PelreLin.DranoVel.Solradex.Function.Parameter
{
    /// <summary>
    /// The static helper for selecting parameter index to communication parameter(Baudrate and data packet).
    /// </summary>
    public static class SolradexCommunicationParameterHelper
    {
        /// <summary>
        /// Returned for any index this table does not cover; it equals the rate for index 3.
        /// </summary>
        public const int BAUDRATE_DEFAULT_VALUE = 38400;

        public static int Baudrate(int paramValue)
        {
            int baudrate = 0;
            // Masking keeps only bits 0 to 3, so paraIndex is always 0 to 15. For example 0x14
            // gives 4, which maps to 57600, and 0xF7 gives 7, which is out of range.
            int paraIndex = paramValue & 0x0F;

            // Indexes 6 to 15 return 38400 here, so a value such as 0x0A gives the default and not
            // an error.
            if (paraIndex < 0 || paraIndex > 5)
                return BAUDRATE_DEFAULT_VALUE;

            switch (paraIndex)
            {
                case 0:
                    baudrate = 4800;
                    break;
                case 1:
                    baudrate = 9600;
                    break;
                case 2:
                    baudrate = 19200;
                    break;
                case 3:
                    baudrate = 38400;
                    break;
                case 4:
                    baudrate = 57600;
                    break;
                case 5:
                    baudrate = 115200;
                    break;
                default:
                    baudrate = BAUDRATE_DEFAULT_VALUE;
                    break;
            }
            return baudrate;
        }

        /// <summary>
        /// Returns a fresh default ModbusSerialPortSetupData when currentSetupData is null, and the
        /// parameter value is not applied in that case.
        /// </summary>
        public static ModbusSerialPortSetupData SerialPortConfiguration(ModbusSerialPortSetupData currentSetupData, int paramValue)
        {
            if (currentSetupData == null)
                return new ModbusSerialPortSetupData();

            // The changes below are made to the object Clone returns, and that object is returned.
            // currentSetupData itself is not assigned in this method. Fields not set below, such
            // as the baud rate, keep the values Clone gives.
            ModbusSerialPortSetupData setupData = currentSetupData.Clone();
            int paraIndex = paramValue & 0x0F;

            // Indexes 9 to 15 return the cloned settings unchanged. For example, 0x0C leaves data
            // bits, parity, stop bits and protocol as they were.
            if (paraIndex < 0 || paraIndex > 8)
                return setupData;

            // Indexes 0 to 5 select RTU framing, and 6 to 8 select ASCII framing with 8 data bits.
            // For example, 0x07 gives 8 data bits, even parity, 1 stop bit, ASCII.
            switch (paraIndex)
            {
                case 0:
                    //7-N-2 RTU
                    setupData.DataBits = 7;
                    setupData.Parity = Parity.None;
                    setupData.StopBits = StopBits.Two;
                    setupData.Protocol = ProtocolType.Modbus_RTU;
                    break;
                case 1:
                    //7-E-1 RTU
                    setupData.DataBits = 7;
                    setupData.Parity = Parity.Even;
                    setupData.StopBits = StopBits.One;
                    setupData.Protocol = ProtocolType.Modbus_RTU;
                    break;
                case 2:
                    //7-O-1 RTU
                    setupData.DataBits = 7;
                    setupData.Parity = Parity.Odd;
                    setupData.StopBits = StopBits.One;
                    setupData.Protocol = ProtocolType.Modbus_RTU;
                    break;
                case 3:
                    //8-N-2 RTU
                    //DataBit  8
                    //Parity None
                    //StopBit  2.0
                    //Protocol ModbusRTU
                    setupData.DataBits = 8;
                    setupData.Parity = Parity.None;
                    setupData.StopBits = StopBits.Two;
                    setupData.Protocol = ProtocolType.Modbus_RTU;
                    break;
                case 4:
                    //8-E-1 RTU
                    setupData.DataBits = 8;
                    setupData.Parity = Parity.Even;
                    setupData.StopBits = StopBits.One;
                    setupData.Protocol = ProtocolType.Modbus_RTU;
                    break;
                case 5:
                    //8-O-1 RTU
                    setupData.DataBits = 8;
                    setupData.Parity = Parity.Odd;
                    setupData.StopBits = StopBits.One;
                    setupData.Protocol = ProtocolType.Modbus_RTU;
                    break;
                case 6:
                    //8-N-2 ASCII
                    //DataBit  8
                    //Parity None
                    //StopBit  2.0
                    //Protocol ModbusASCII
                    setupData.DataBits = 8;
                    setupData.Parity = Parity.None;
                    setupData.StopBits = StopBits.Two;
                    setupData.Protocol = ProtocolType.Modbus_ASCII;
                    break;
                case 7:
                    //8-E-1 ASCII
                    setupData.DataBits = 8;
                    setupData.Parity = Parity.Even;
                    setupData.StopBits = StopBits.One;
                    setupData.Protocol = ProtocolType.Modbus_ASCII;
                    break;
                case 8:
                    //8-O-1 ASCII
                    setupData.DataBits = 8;
                    setupData.Parity = Parity.Odd;
                    setupData.StopBits = StopBits.One;
                    setupData.Protocol = ProtocolType.Modbus_ASCII;
                    break;
                default:
                    setupData.DataBits = 8;
                    setupData.Parity = Parity.None;
                    setupData.StopBits = StopBits.Two;
                    setupData.Protocol = ProtocolType.Modbus_ASCII;
                    break;
            }
            return setupData;
        }
    }
}
