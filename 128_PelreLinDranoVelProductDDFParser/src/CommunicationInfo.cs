/*
 * Builds a read-only view of a device's communication settings from an XML node. The constructor
 * reads the OrigVersion child for the firmware version and for its Port, Baudrate, Format and
 * ProtocolMode lists. Each port child becomes a Port, which builds PortItem objects that look back
 * up to the sibling Baudrate and Format lists. Ports are also indexed by numeric Id for
 * GetPortById, and the port named by DefPCCommPortId becomes the default PC port. All state is
 * filled once in the constructor, and the getters hand out the lists themselves.
 */
using PelreLin.DranoVel.Product.DescriptionFile;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
namespace PelreLin.DranoVel.Product.DDF.Parser
{
    public class CommunicationInfo
    {
        private string fwVersion;

        private List<Port> ports;
        private List<int> supportedBaudrates;
        private List<ProtocolFormat> supportedFormats;
        private List<ModbusType> supportedProtocolModes;
        /// <summary>
        /// Maps each parsed port Id to its Port; when two ports share an Id, only the first is kept
        /// here, though both stay in ports.
        /// </summary>
        private Dictionary<int, Port> idPortDictionary;
        /// <summary>
        /// Mirrors the dictionary's keys and is what the duplicate-Id check searches.
        /// </summary>
        private List<int> ids;

        public string FWVersion
        {
            get
            {
                return fwVersion;
            }
        }
        public List<Port> Ports
        {
            get
            {
                return ports;
            }
        }
        public List<int> SupportedBaudrates
        {
            get
            {
                return supportedBaudrates;
            }
        }
        public List<ProtocolFormat> SupportedFormats
        {
            get
            {
                return supportedFormats;
            }
        }
        public List<ModbusType> SupportedProtocolModes
        {
            get
            {
                return supportedProtocolModes;
            }
        }
        public Port DefaultPCCommunicationPort { get; private set; }
        /// <summary>
        /// Walks every port and returns the default item of the last port whose default item is
        /// Ethernet, or null when no port qualifies; e.g. with ports 1 and 3 both qualifying, port
        /// 3's item is returned.
        /// </summary>
        public PortItem DefaultEthernetPortItem
        {
            get
            {
                PortItem portItem = null;
                foreach (Port port in ports)
                {
                    if (port.HasEthernetPortItem() &&
                        port.DefaultPortItem.Interface == InterfaceType.Ethernet)
                    {
                        portItem = port.DefaultPortItem;
                    }
                }

                return portItem;
            }
        }

        public CommunicationInfo(XElement communicationNode)
        {
            ports = new List<Port>();
            supportedBaudrates = new List<int>();
            supportedFormats = new List<ProtocolFormat>();
            supportedProtocolModes = new List<ModbusType>();

            idPortDictionary = new Dictionary<int, Port>();
            ids = new List<int>();
            try
            {
                // Every lookup below is null-conditional, so a missing OrigVersion, list element
                // or attribute yields null and that list is left empty instead of failing.
                fwVersion = communicationNode.Element(DDFDefine.ORIGINAL_VERSION)?.Attribute("CurrentFWVer")?.Value;
                IEnumerable<XElement> portEleinfos = communicationNode.Element(DDFDefine.ORIGINAL_VERSION)?.Element("Port")?.Elements();
                IEnumerable<XElement> baudrateEleinfos = communicationNode.Element(DDFDefine.ORIGINAL_VERSION)?.Element("Baudrate")?.Elements();
                IEnumerable<XElement> formatEleinfos = communicationNode.Element(DDFDefine.ORIGINAL_VERSION)?.Element("Format")?.Elements();
                IEnumerable<XElement> modeEleinfos = communicationNode.Element(DDFDefine.ORIGINAL_VERSION)?.Element("ProtocolMode")?.Elements();

                string defaultPortId = communicationNode.Element(DDFDefine.ORIGINAL_VERSION)?.Element("Port")
                    ?.Attribute("DefPCCommPortId")?.Value;

                if (portEleinfos != null)
                {
                    foreach (XElement portEleinfo in portEleinfos)
                    {
                        int id;
                        // The port is listed even when its Id is missing or non-numeric; only the
                        // Id index and the default-port match need a parsable Id.
                        Port port = new Port(portEleinfo);
                        ports.Add(port);

                        if (int.TryParse(portEleinfo?.Attribute("Id")?.Value, out id))
                        {
                            if (!ids.Exists(x => x == id))
                            {
                                ids.Add(id);
                                idPortDictionary.Add(id, port);
                            }

                            // Compares strings against the parsed Id's canonical form, so Id="02"
                            // matches DefPCCommPortId="2" since it parses to 2, while
                            // DefPCCommPortId="02" never matches; if several ports match, the last
                            // one wins.
                            if (defaultPortId == id.ToString())
                            {
                                DefaultPCCommunicationPort = port;
                            }
                        }
                    }
                }

                // Parsing supported baudrates
                if (baudrateEleinfos != null)
                {
                    foreach (XElement baudrateEleinfo in baudrateEleinfos)
                    {
                        int value;
                        // Baud entries without a numeric bps attribute are skipped, so list
                        // positions need not line up with the child elements.
                        if (int.TryParse(baudrateEleinfo?.Attribute("bps")?.Value, out value))
                        {                            
                            supportedBaudrates.Add(value);
                        }
                    }
                }

                // Parsing supported protocol formats
                if (formatEleinfos != null)
                {
                    foreach (XElement formatEleinfo in formatEleinfos)
                    {
                        // ProtocolFormat throws if the Type attribute is missing or has fewer than
                        // three comma-separated parts, which aborts the whole constructor.
                        ProtocolFormat format = new ProtocolFormat(formatEleinfo);
                        supportedFormats.Add(format);
                    }
                }

                // Parsing supported modbus type modes
                if (modeEleinfos != null)
                {
                    foreach (XElement modeEleinfo in modeEleinfos)
                    {
                        // Enum.Parse is case-insensitive here but, unlike the baud loop, throws
                        // for a missing or unknown Mode, so one bad entry fails construction.
                        ModbusType type = (ModbusType)Enum.Parse(typeof(ModbusType), modeEleinfo?.Attribute("Mode")?.Value, true);
                        supportedProtocolModes.Add(type);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns null for an unknown Id; for a duplicated Id it returns the first port that
        /// carried it.
        /// </summary>
        public Port GetPortById(int portId)
        {
            if (idPortDictionary.ContainsKey(portId))
            {
                return idPortDictionary[portId];
            }
            return null;
        }
        /// <summary>
        /// List.Contains uses ProtocolFormat's IEquatable implementation, so a format matches by
        /// data bits, parity and stop bits rather than by reference.
        /// </summary>
        public bool IsProtocolFormatSupported(ProtocolFormat format)
        {
            return this.SupportedFormats.Contains(format);
        }
        public bool IsModbusTypeSupported(ModbusType type)
        {
            return this.SupportedProtocolModes.Contains(type);
        }
    }
}
