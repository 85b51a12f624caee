/*
 * Holds the default Ethernet connection settings for a Modbus-style link: IP, port, station number
 * and protocol. The values are either given directly or read from a description-file port item
 * through the static factory.
 */
using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Product.Function.Communication.Spec
{
    public class ModbusEthernetSpec : IModbusEthernetSpec
    {
        public byte DefaultStationNumber { get; protected set; }
        public string DefaultIP { get; protected set; }
        public int DefaultPort { get; protected set; }
        public ProtocolType DefaultProtocol { get; protected set; }


        /// <summary>
        /// The only way to build from a PortItem, since that constructor is private.
        /// </summary>
        public static ModbusEthernetSpec CreateWithPortItem(PortItem ethernetPortItem)
        {
            return new ModbusEthernetSpec(ethernetPortItem);
        }

        /// <summary>
        /// Direct form: the caller supplies IP and port, and station 1 with Modbus_TCP is used
        /// unless overridden; no range check is applied here.
        /// </summary>
        public ModbusEthernetSpec(string ip, int port, byte stationNumber = 1, ProtocolType protocol = ProtocolType.Modbus_TCP)
        {
            this.DefaultIP = ip;
            this.DefaultPort = port;
            this.DefaultStationNumber = stationNumber;
            this.DefaultProtocol = protocol;
        }

        private ModbusEthernetSpec(PortItem ethernetPortItem)
        {
            this.DefaultIP = ethernetPortItem.DefaultIPNumber;
            // A missing port falls back to 502, the standard Modbus TCP port.
            this.DefaultPort = ethernetPortItem.DefaultPortNumber ?? 502;
            this.DefaultStationNumber = (byte)(ethernetPortItem.DefaultStationNumber ?? 1);
            // Station numbers outside 1..254 revert to 1; for example, 0 becomes 1 and 255 becomes
            // 1.
            if (this.DefaultStationNumber < 1 || this.DefaultStationNumber >= 255)
            {
                this.DefaultStationNumber = 1;
            }
            // Protocol mapping: Public gives Modbus_TCP, Modbus picks RTU or ASCII from the
            // default mode, and the two custom types give Custom_Protocol; any other protocol or
            // mode leaves DefaultProtocol at its enum default.
            if (ethernetPortItem.Protocol == IAProtocolType.Public)
            {
                this.DefaultProtocol = ProtocolType.Modbus_TCP;
            }
            else if (ethernetPortItem.Protocol == IAProtocolType.Modbus)
            {
                // ASCII mode maps to Modbus_ASCII, the same mapping the serial spec uses.
                if (ethernetPortItem.DefaultMode == PelreLin.DranoVel.Product.DDF.Parser.ModbusType.Ascii)
                {
                    this.DefaultProtocol = ProtocolType.Modbus_ASCII;
                }
                else if (ethernetPortItem.DefaultMode == PelreLin.DranoVel.Product.DDF.Parser.ModbusType.Rtu)
                {
                    this.DefaultProtocol = ProtocolType.Modbus_RTU;
                }
            }
            else if (ethernetPortItem.Protocol == IAProtocolType.CustomIP1 || ethernetPortItem.Protocol == IAProtocolType.CustomIP2)
            {
                this.DefaultProtocol = ProtocolType.Custom_Protocol;
            }
        }
    }
}
