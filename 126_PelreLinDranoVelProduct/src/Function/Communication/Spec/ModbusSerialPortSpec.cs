/*
 * Builds the serial-port settings a device supports. Defaults are read from a port item, and the
 * allowed baud rates, data bits, parities, stop bits and RTU/ASCII modes come from the
 * communication info. Construction goes only through the static factory. Each supported format is
 * also wrapped as a format object carrying the default protocol. The per-setting arrays are
 * reduced to distinct values in a fixed order so they can feed separate selection lists.
 */
using System.Linq;
using PelreLin.DranoVel.Communication.Setup.Modbus;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.ProjectFile.Latest;
using System.Collections.Generic;
using System.IO.Ports;

namespace PelreLin.DranoVel.Product.Function.Communication.Spec
{
    public class ModbusSerialPortSpec : IModbusSerialPortSpec
    {
        public byte DefaultStationNumber { get; protected set; }
        public int DefaultBaudrate { get; protected set; }
        public int DefaultDataBits { get; protected set; }
        public StopBits DefaultStopBits { get; protected set; }
        public Parity DefaultParity { get; protected set; }
        public ProtocolType DefaultProtocol { get; protected set; }

        public int[] SupportedBaudrates { get; protected set; }

        public int[] SupportedDataBits { get; protected set; }

        public StopBits[] SupportedStopBits { get; protected set; }

        public Parity[] SupportedParitys { get; protected set; }

        public ProtocolType[] SupportedProtocols { get; protected set; }

        public List<IModbusSerialPortFormat> SupportedFormat { get; protected set; }

        public static ModbusSerialPortSpec CreateWithCommunicationInfoAndPort(CommunicationInfo communicationInfo, PortItem serialPortItem)
        {
            return new ModbusSerialPortSpec(communicationInfo, serialPortItem);
        }

        private ModbusSerialPortSpec(CommunicationInfo communicationInfo, PortItem serialPortItem)
        {
            // The station number is taken as given, falling back to 1 when absent; unlike the
            // Ethernet spec, it is not checked against 1..254.
            this.DefaultStationNumber = (byte)(serialPortItem.DefaultStationNumber ?? 1);
            // A missing baud rate defaults to 9600.
            this.DefaultBaudrate = serialPortItem.DefaultBaudrate ?? 9600;
            // DefaultFormat is read for all three framing values, so the port item must carry one.
            this.DefaultParity = serialPortItem.DefaultFormat.Parity;
            this.DefaultDataBits = serialPortItem.DefaultFormat.DataBits;
            this.DefaultStopBits = serialPortItem.DefaultFormat.StopBits;
            this.SupportedFormat = new List<IModbusSerialPortFormat>();
            // Modbus picks RTU or ASCII from the default mode, and the two custom types give
            // Custom_Protocol. Any other protocol or mode leaves DefaultProtocol at its enum
            // default, and the format list built below inherits that value.
            if (serialPortItem.Protocol == IAProtocolType.Modbus)
            {
                if (serialPortItem.DefaultMode.Equals(PelreLin.DranoVel.Product.DDF.Parser.ModbusType.Rtu))
                {
                    this.DefaultProtocol = ProtocolType.Modbus_RTU;
                }
                else if (serialPortItem.DefaultMode.Equals(PelreLin.DranoVel.Product.DDF.Parser.ModbusType.Ascii))
                {
                    this.DefaultProtocol = ProtocolType.Modbus_ASCII;
                }
            }
            else if (serialPortItem.Protocol == IAProtocolType.CustomIP1 || serialPortItem.Protocol == IAProtocolType.CustomIP2)
            {
                this.DefaultProtocol = ProtocolType.Custom_Protocol;
            }
            this.SupportedBaudrates = serialPortItem.SupportedBaudrates.ToArray();
            List<ProtocolFormat> supportedFormatSourceList = communicationInfo.SupportedFormats;
            // Every source format gets the same DefaultProtocol, so this loop must run after the
            // protocol mapping above.
            foreach (var format in supportedFormatSourceList)
            {
                this.SupportedFormat.Add(new ModbusSerialPortFormat(format.DataBits, format.Parity, format.StopBits, this.DefaultProtocol));
            }
            List<Parity> parityList = new List<Parity>();
            List<StopBits> stopbitsList = new List<StopBits>();
            // Parities are listed in the fixed order None, Even, Odd, Space, Mark, whatever the
            // source order, and each appears once. Example: formats (8,None,One), (8,Even,One) and
            // (7,Even,Two) give parities [None, Even], stop bits [One, Two] and data bits 8 and 7.
            if (supportedFormatSourceList.Exists((format) => { return format.Parity == Parity.None; }))
            {
                parityList.Add(Parity.None);
            }
            if (supportedFormatSourceList.Exists((format) => { return format.Parity == Parity.Even; }))
            {
                parityList.Add(Parity.Even);
            }
            if (supportedFormatSourceList.Exists((format) => { return format.Parity == Parity.Odd; }))
            {
                parityList.Add(Parity.Odd);
            }
            if (supportedFormatSourceList.Exists((format) => { return format.Parity == Parity.Space; }))
            {
                parityList.Add(Parity.Space);
            }
            if (supportedFormatSourceList.Exists((format) => { return format.Parity == Parity.Mark; }))
            {
                parityList.Add(Parity.Mark);
            }
            this.SupportedParitys = parityList.ToArray();
            // Only One and Two are checked, so formats using any other stop-bit value add nothing
            // here.
            if (supportedFormatSourceList.Exists((format) => { return format.StopBits == StopBits.One; }))
            {
                stopbitsList.Add(StopBits.One);
            }
            if (supportedFormatSourceList.Exists((format) => { return format.StopBits == StopBits.Two; }))
            {
                stopbitsList.Add(StopBits.Two);
            }
            this.SupportedStopBits = stopbitsList.ToArray();
            // Data bits are deduplicated rather than checked against a fixed list, so any value
            // present in the source appears.
            this.SupportedDataBits = supportedFormatSourceList.Select(format => format.DataBits).Distinct().ToArray();
            // RTU is listed before ASCII, and other modes are ignored. ASCII maps to Modbus_ASCII,
            // matching the default mapping above.
            List<PelreLin.DranoVel.Product.DDF.Parser.ModbusType> supportedTypeSourceList = communicationInfo.SupportedProtocolModes;
            List<ProtocolType> supportedProtocols = new List<ProtocolType>();
            if (supportedTypeSourceList.Exists((protocol) => { return protocol.Equals(PelreLin.DranoVel.Product.DDF.Parser.ModbusType.Rtu); }))
            {
                supportedProtocols.Add(ProtocolType.Modbus_RTU);
            }
            if (supportedTypeSourceList.Exists((protocol) => { return protocol.Equals(PelreLin.DranoVel.Product.DDF.Parser.ModbusType.Ascii); }))
            {
                supportedProtocols.Add(ProtocolType.Modbus_ASCII);
            }
            // An empty mode list, like an empty format list, yields empty arrays rather than null.
            this.SupportedProtocols = supportedProtocols.ToArray();
        }
    }
}
