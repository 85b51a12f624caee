/*
 * Translates drive communication parameter values into usable settings: it reads the PLC station
 * number, turns a baud-rate parameter into bits per second, and turns a format code into serial
 * framing (data bits, parity, stop bits) and Modbus ASCII or RTU. Every method branches on
 * resource.SeriesIdCode, because EL and VP3000 drives encode these values differently from the
 * other series. The only state is the IVfdResource given to the constructor, which supplies the
 * series code, the parameter unit and the Modbus communication channel. SerialPortConfiguration
 * picks a per-series table and applies it to the result of currentSetupData.Clone(), which it then
 * returns.
 */
using PelreLin.DranoVel.Product.Function.Communication;
using System.IO.Ports;

namespace PelreLin.DranoVel.Vfd.Function.Parameter
{
    public class VfdCommunicationParameterHelper
    {
        /// <summary>
        /// Parameter group that holds the communication settings; the parameter numbers below are
        /// passed with it to ParameterUnit.GetValueText, as GetPlcStationNumer does for the PLC
        /// station.
        /// </summary>
        public const int COM_GROUP_NUM = 9;
        public const int COM_STATION_PARAM_NUM = 0;
        public const int COM_BAUDRATE_PARAM_NUM = 1;
        public const int COM_ERR_HANDLE_PARAM_NUM = 2;
        public const int COM_TIME_OUT_PARAM_NUM = 3;
        public const int COM_PROTOCOL_PARAM_NUM = 4;
        /// <summary>
        /// The COM2 numbers continue right after the first port's block (1 to 4), in the same
        /// order: baud rate, error handling, timeout, protocol.
        /// </summary>
        public const int COM2_BAUDRATE_PARAM_NUM = 5;
        public const int COM2_ERR_HANDLE_PARAM_NUM = 6;
        public const int COM2_TIME_OUT_PARAM_NUM = 7;
        public const int COM2_PROTOCOL_PARAM_NUM = 8;

        /// <summary>
        /// Parameter number within COM_GROUP_NUM that GetPlcStationNumer reads on every series
        /// except VP3000.
        /// </summary>
        public const int COM_PLC_STATION_PARAM_NUM = 35;

        /// <summary>
        /// IP settings, with four consecutive parameter numbers (76 to 79) that name the first to
        /// fourth part of the IP address in order.
        /// </summary>
        public const int COM_IP_CONFIGURATION = 75;
        public const int COM_IP_ADDRESS_FIRST = 76;
        public const int COM_IP_ADDRESS_SECOND = 77;
        public const int COM_IP_ADDRESS_THIRD = 78;
        public const int COM_IP_ADDRESS_FOURTH = 79;
        public const int COM_ETHERNET_CARD_INTERNAL_ENABLE = 91;

        /// <summary>
        /// Values of the COM_IP_CONFIGURATION parameter.
        /// </summary>
        public const int COM_IP_CONFIGURATION_STATIC_VALUE = 0;
        public const int COM_IP_CONFIGURATION_DHCP_VALUE = 1;

        /// <summary>
        /// Modbus register addresses on VP3000 drives, read through resource.Communication rather
        /// than the parameter unit; this class reads only ADDRESS_PLC_STATION_ID_V3000.
        /// </summary>
        public const int ADDRESS_COMM_MODBUS_STATION_V3000 = 0x1581;
        public const int ADDRESS_COMM_MODBUS_BAUDRATE_V3000 = 0x1582;
        public const int ADDRESS_COMM_MODBUS_FORMAT_V3000 = 0x1583;
        public const int ADDRESS_COMM_MODBUS_TIMEOUT_V3000 = 0x1584;
        public const int ADDRESS_PLC_STATION_ID_V3000 = 0x1400;

        /// <summary>
        /// Drive resource set once in the constructor; every method reads its SeriesIdCode, so the
        /// helper follows whatever series the resource reports at call time.
        /// </summary>
        private IVfdResource resource;

        public VfdCommunicationParameterHelper(IVfdResource vfdResource)
        {
            resource = vfdResource;
        }

        /// <summary>
        /// Returns true only when a station number was read and converted; on false,
        /// plcStationNumber is 0 except on the VP3000 path, which copies whatever low byte the
        /// register read left behind.
        /// </summary>
        public bool GetPlcStationNumer(out byte plcStationNumber, bool outputErrorMessage = true)
        {
            // An out parameter must be assigned on every path, and 0 is what callers see when any
            // early exit or failure occurs.
            plcStationNumber = 0;

            // The missing parameter unit is checked before the series branch, so a VP3000 drive
            // also returns false here even though its path reads a register instead.
            if (resource.ParameterUnit == null)
            {
                return false;
            }

            string value;
            bool isResult = false;
            if (resource.SeriesIdCode != Product.VfdSeriesIdCode.VP3000)
            {
                // The value comes back as text; outputErrorMessage is passed on so callers can
                // silence error output from a failed read.
                isResult = resource.ParameterUnit.GetValueText(COM_GROUP_NUM, COM_PLC_STATION_PARAM_NUM, out value, outputErrorMessage);
                if (isResult)
                {
                    // byte.TryParse rejects text that is not a whole number from 0 to 255 (for
                    // example "300" or "") and sets plcStationNumber to 0, making the method
                    // return false.
                    isResult = byte.TryParse(value, out plcStationNumber);
                }
            }
            else
            {
                // VP3000 path: the station number is read as a 16-bit register value; the Modbus
                // exception detail is received but not inspected, only the bool result is
                // returned.
                ushort data = 0;
                TalmetorModbusExceptionType modbbusException;
                isResult = resource.Communication.GetValue(ADDRESS_PLC_STATION_ID_V3000, out data, out modbbusException, false);

                // Keeps the first byte of the ushort; on a little-endian machine this is the low
                // byte, so a register value of 0x0102 gives station 0x02.
                plcStationNumber = System.BitConverter.GetBytes(data)[0];
            }
            return isResult;
        }

        /// <summary>
        /// Codes stored in the EL series' baud-rate parameter, 0 to 3 in ascending speed; Baudrate
        /// maps each member to its bits-per-second value.
        /// </summary>
        private enum ELBaudrate : byte
        {
            baudrate_4800 = 0,
            baudrate_9600,
            baudrate_19200,
            baudrate_38400
        }

        /// <summary>
        /// Converts a raw baud-rate parameter to bits per second: EL drives store a code from
        /// ELBaudrate, all other series store the rate divided by 100.
        /// </summary>
        public int Baudrate(short paramValue)
        {
            if (resource.SeriesIdCode == Product.VfdSeriesIdCode.EL)
            {
                // Fallback used when the code is not a defined ELBaudrate member, so paramValue 7
                // gives 9600.
                int baudrateValue = 9600;
                // The check casts to byte because the enum's underlying type is byte and
                // Enum.IsDefined requires a value of that type; passing the short directly would
                // throw.
                if (System.Enum.IsDefined(typeof(ELBaudrate), (byte)paramValue))
                {
                    // Enum.ToObject converts the short into an ELBaudrate member so the switch can
                    // match it; for example 2 becomes baudrate_19200 and gives 19200.
                    switch ((ELBaudrate)System.Enum.ToObject(typeof(ELBaudrate), paramValue))
                    {
                        case ELBaudrate.baudrate_4800:
                            baudrateValue = 4800;
                            break;
                        case ELBaudrate.baudrate_9600:
                            baudrateValue = 9600;
                            break;
                        case ELBaudrate.baudrate_19200:
                            baudrateValue = 19200;
                            break;
                        case ELBaudrate.baudrate_38400:
                            baudrateValue = 38400;
                            break;
                        default:
                            baudrateValue = 9600;
                            break;
                    }
                }
                return baudrateValue;
            }
            else
            {
                // Non-EL series: the parameter holds hundreds of bits per second, so 96 gives 9600
                // and 1152 gives 115200.
                return paramValue * 100;
            }
        }

        /// <summary>
        /// Builds the serial setup for a format code paramValue, starting from a clone of
        /// currentSetupData so fields the tables don't touch (such as the baud rate or port) carry
        /// over from the caller's data.
        /// </summary>
        public PelreLin.DranoVel.Communication.Setup.Modbus.ModbusSerialPortSetupData SerialPortConfiguration(PelreLin.DranoVel.Communication.Setup.Modbus.ModbusSerialPortSetupData currentSetupData, short paramValue)
        {
            // With no current setup there is nothing to clone, so a default-constructed setup is
            // returned and paramValue is ignored.
            if (currentSetupData == null)
            {
                return new PelreLin.DranoVel.Communication.Setup.Modbus.ModbusSerialPortSetupData();
            }

            // EL and VP3000 drives number their formats differently and use their own tables;
            // every other series falls through to the table below.
            if (resource.SeriesIdCode == Product.VfdSeriesIdCode.EL)
            {
                return ELSerialPortConfiguration(currentSetupData, paramValue);
            }
            else if (resource.SeriesIdCode == Product.VfdSeriesIdCode.VP3000)
            {
                return VP3000SerialPortConfiguration(currentSetupData, paramValue);
            }

            // Generic table, codes 1 to 17: 1 to 5 are 7-bit ASCII, 6 to 11 are 8-bit ASCII, 12 to
            // 17 are 8-bit RTU.
            PelreLin.DranoVel.Communication.Setup.Modbus.ModbusSerialPortSetupData data = currentSetupData.Clone();

            // A code outside 1 to 17 changes nothing: the caller gets an unmodified clone of its
            // current setup.
            if (paramValue < 1 || paramValue > 17)
            {
                return data;
            }
            switch (paramValue)
            {
                // Within each block the framing cycles through none, even and odd parity with one
                // or two stop bits; for example code 3 gives 7 data bits, odd parity, one stop
                // bit, ASCII.
                case 1:
                    data.DataBits = 7;
                    data.Parity = Parity.None;
                    data.StopBits = StopBits.Two;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
                case 2:
                    data.DataBits = 7;
                    data.Parity = Parity.Even;
                    data.StopBits = StopBits.One;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
                case 3:
                    data.DataBits = 7;
                    data.Parity = Parity.Odd;
                    data.StopBits = StopBits.One;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
                case 4:
                    data.DataBits = 7;
                    data.Parity = Parity.Even;
                    data.StopBits = StopBits.Two;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
                case 5:
                    data.DataBits = 7;
                    data.Parity = Parity.Odd;
                    data.StopBits = StopBits.Two;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
                case 6:
                    data.DataBits = 8;
                    data.Parity = Parity.None;
                    data.StopBits = StopBits.One;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
                case 7:
                    data.DataBits = 8;
                    data.Parity = Parity.None;
                    data.StopBits = StopBits.Two;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
                case 8:
                    data.DataBits = 8;
                    data.Parity = Parity.Even;
                    data.StopBits = StopBits.One;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
                case 9:
                    data.DataBits = 8;
                    data.Parity = Parity.Odd;
                    data.StopBits = StopBits.One;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
                case 10:
                    data.DataBits = 8;
                    data.Parity = Parity.Even;
                    data.StopBits = StopBits.Two;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
                case 11:
                    data.DataBits = 8;
                    data.Parity = Parity.Odd;
                    data.StopBits = StopBits.Two;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
                // From 12 on the protocol switches to RTU, always with 8 data bits; for example
                // code 14 gives 8 data bits, even parity, one stop bit, RTU.
                case 12:
                    data.DataBits = 8;
                    data.Parity = Parity.None;
                    data.StopBits = StopBits.One;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_RTU;
                    break;
                case 13:
                    data.DataBits = 8;
                    data.Parity = Parity.None;
                    data.StopBits = StopBits.Two;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_RTU;
                    break;
                case 14:
                    data.DataBits = 8;
                    data.Parity = Parity.Even;
                    data.StopBits = StopBits.One;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_RTU;
                    break;
                case 15:
                    data.DataBits = 8;
                    data.Parity = Parity.Odd;
                    data.StopBits = StopBits.One;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_RTU;
                    break;
                case 16:
                    data.DataBits = 8;
                    data.Parity = Parity.Even;
                    data.StopBits = StopBits.Two;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_RTU;
                    break;
                case 17:
                    data.DataBits = 8;
                    data.Parity = Parity.Odd;
                    data.StopBits = StopBits.Two;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_RTU;
                    break;
            }
            return data;
        }

        /// <summary>
        /// EL table, codes 0 to 11: 0 to 2 and 9 to 11 are 7-bit ASCII, 3 to 8 are 8-bit RTU; the
        /// EL series has no 8-bit ASCII format.
        /// </summary>
        private PelreLin.DranoVel.Communication.Setup.Modbus.ModbusSerialPortSetupData ELSerialPortConfiguration(PelreLin.DranoVel.Communication.Setup.Modbus.ModbusSerialPortSetupData currentSetupData, short paramValue)
        {
            PelreLin.DranoVel.Communication.Setup.Modbus.ModbusSerialPortSetupData data = currentSetupData.Clone();

            // A code outside 0 to 11 returns the clone with its framing and protocol left as they
            // were.
            if (paramValue < 0 || paramValue > 11)
            {
                return data;
            }
            switch (paramValue)
            {
                case 0:
                    data.DataBits = 7;
                    data.Parity = Parity.None;
                    data.StopBits = StopBits.Two;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
                case 1:
                    data.DataBits = 7;
                    data.Parity = Parity.Even;
                    data.StopBits = StopBits.One;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
                case 2:
                    data.DataBits = 7;
                    data.Parity = Parity.Odd;
                    data.StopBits = StopBits.One;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
                // The RTU block starts with two stop bits and no parity at code 3; the
                // one-stop-bit, no-parity form comes later at code 6, so codes are not in a simple
                // parity order.
                case 3:
                    data.DataBits = 8;
                    data.Parity = Parity.None;
                    data.StopBits = StopBits.Two;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_RTU;
                    break;
                case 4:
                    data.DataBits = 8;
                    data.Parity = Parity.Even;
                    data.StopBits = StopBits.One;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_RTU;
                    break;
                case 5:
                    data.DataBits = 8;
                    data.Parity = Parity.Odd;
                    data.StopBits = StopBits.One;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_RTU;
                    break;
                case 6:
                    data.DataBits = 8;
                    data.Parity = Parity.None;
                    data.StopBits = StopBits.One;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_RTU;
                    break;
                case 7:
                    data.DataBits = 8;
                    data.Parity = Parity.Even;
                    data.StopBits = StopBits.Two;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_RTU;
                    break;
                case 8:
                    data.DataBits = 8;
                    data.Parity = Parity.Odd;
                    data.StopBits = StopBits.Two;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_RTU;
                    break;
                // Codes 9 to 11 return to 7-bit ASCII and add the no-parity one-stop and the
                // two-stop-bit variants missing from codes 0 to 2.
                case 9:
                    data.DataBits = 7;
                    data.Parity = Parity.None;
                    data.StopBits = StopBits.One;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
                case 10:
                    data.DataBits = 7;
                    data.Parity = Parity.Even;
                    data.StopBits = StopBits.Two;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
                case 11:
                    data.DataBits = 7;
                    data.Parity = Parity.Odd;
                    data.StopBits = StopBits.Two;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
            }
            return data;
        }

        /// <summary>
        /// VP3000 table, codes 0 to 16: it is the generic table shifted down by one, so VP3000 code
        /// n gives the same framing and protocol as generic code n + 1, for example 13 here equals
        /// generic 14 (8 data bits, even parity, one stop bit, RTU).
        /// </summary>
        private PelreLin.DranoVel.Communication.Setup.Modbus.ModbusSerialPortSetupData VP3000SerialPortConfiguration(PelreLin.DranoVel.Communication.Setup.Modbus.ModbusSerialPortSetupData currentSetupData, short paramValue)
        {
            PelreLin.DranoVel.Communication.Setup.Modbus.ModbusSerialPortSetupData data = currentSetupData.Clone();

            // The range is checked before the switch, so a code outside 0 to 16 returns the clone
            // unchanged.
            if (paramValue < 0 || paramValue > 16)
            {
                return data;
            }
            switch (paramValue)
            {
                // Codes 0 to 4 are 7-bit ASCII and 5 to 10 are 8-bit ASCII.
                case 0:
                    data.DataBits = 7;
                    data.Parity = Parity.None;
                    data.StopBits = StopBits.Two;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
                case 1:
                    data.DataBits = 7;
                    data.Parity = Parity.Even;
                    data.StopBits = StopBits.One;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
                case 2:
                    data.DataBits = 7;
                    data.Parity = Parity.Odd;
                    data.StopBits = StopBits.One;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
                case 3:
                    data.DataBits = 7;
                    data.Parity = Parity.Even;
                    data.StopBits = StopBits.Two;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
                case 4:
                    data.DataBits = 7;
                    data.Parity = Parity.Odd;
                    data.StopBits = StopBits.Two;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
                case 5:
                    data.DataBits = 8;
                    data.Parity = Parity.None;
                    data.StopBits = StopBits.One;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
                case 6:
                    data.DataBits = 8;
                    data.Parity = Parity.None;
                    data.StopBits = StopBits.Two;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
                case 7:
                    data.DataBits = 8;
                    data.Parity = Parity.Even;
                    data.StopBits = StopBits.One;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
                case 8:
                    data.DataBits = 8;
                    data.Parity = Parity.Odd;
                    data.StopBits = StopBits.One;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
                case 9:
                    data.DataBits = 8;
                    data.Parity = Parity.Even;
                    data.StopBits = StopBits.Two;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
                case 10:
                    data.DataBits = 8;
                    data.Parity = Parity.Odd;
                    data.StopBits = StopBits.Two;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
                // From 11 to 16 the protocol is RTU with 8 data bits, as from 12 to 17 in the
                // generic table.
                case 11:
                    data.DataBits = 8;
                    data.Parity = Parity.None;
                    data.StopBits = StopBits.One;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_RTU;
                    break;
                case 12:
                    data.DataBits = 8;
                    data.Parity = Parity.None;
                    data.StopBits = StopBits.Two;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_RTU;
                    break;
                case 13:
                    data.DataBits = 8;
                    data.Parity = Parity.Even;
                    data.StopBits = StopBits.One;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_RTU;
                    break;
                case 14:
                    data.DataBits = 8;
                    data.Parity = Parity.Odd;
                    data.StopBits = StopBits.One;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_RTU;
                    break;
                case 15:
                    data.DataBits = 8;
                    data.Parity = Parity.Even;
                    data.StopBits = StopBits.Two;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_RTU;
                    break;
                case 16:
                    data.DataBits = 8;
                    data.Parity = Parity.Odd;
                    data.StopBits = StopBits.Two;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_RTU;
                    break;
                default:
                    data.DataBits = 7;
                    data.Parity = Parity.None;
                    data.StopBits = StopBits.Two;
                    data.Protocol = ProjectFile.Latest.ProtocolType.Modbus_ASCII;
                    break;
            }
            return data;
        }
    }
}
