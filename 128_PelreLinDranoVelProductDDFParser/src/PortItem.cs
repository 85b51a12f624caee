/*
 * Parses one interface entry of a port from its XML element into nullable settings, where null
 * means the attribute was absent or did not parse. Baud and format attributes hold indexes rather
 * than values. The constructor climbs three parents to the block that also holds the Baudrate and
 * Format lists and resolves "Baud-n" and "Format-n" children there, reading bps or building a
 * ProtocolFormat. SupportedBauds accepts a single index or an inclusive range. Port builds one of
 * these per child element, and CommunicationInfo reads the results through its ports.
 */
using PelreLin.DranoVel.Product.DescriptionFile;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DDF.Parser
{
    public class PortItem
    {
        private InterfaceType? interFace;
        private IAProtocolType? protocol;
        private int? maxResponseTime;
        private int? rtuMappingNum;
        private int? defBaud;
        private int? defPortNum;
        private int? defStationNum;
        private int? slaveResponseMaxMs;
        private int? rpiMin;
        private int? packetsPerSecond;
        private int? rpiSupport;
        private int? dataExchMaxItem;
        private int? deStructVer;
        private List<int> supportedBauds;
        private ProtocolFormat defFormat;
        private ModbusType? defMode;
        private IPMode? defIPMode;
        private string defIPNum;
        private string defSubMask;
        private string defGateway;
        private bool dataExchMaster;

        public InterfaceType? Interface
        {
            get
            {
                return interFace;
            }
        }
        public IAProtocolType? Protocol
        {
            get
            {
                return protocol;
            }
        }
        public int? DEStructVer
        {
            get
            {
                return deStructVer;
            }
        }
        public int? MaxResponseTime
        {
            get
            {
                return maxResponseTime;
            }
        }
        public int? RTUMappingQuantity
        {
            get
            {
                return rtuMappingNum;
            }
        }
        public int? DefaultBaudrate
        {
            get
            {
                return defBaud;
            }
        }
        public int? DataExchangeMaxItem
        {
            get
            {
                return dataExchMaxItem;
            }
        }
        public ProtocolFormat DefaultFormat
        {
            get
            {
                return defFormat;
            }
        }
        public ModbusType? DefaultMode
        {
            get
            {
                return defMode;
            }
        }
        public IPMode? DefaultIPMode
        {
            get
            {
                return defIPMode;
            }
        }
        public string DefaultIPNumber
        {
            get
            {
                return defIPNum;
            }
        }
        public string DefaultSubMask
        {
            get
            {
                return defSubMask;
            }
        }
        public string DefaultGateway
        {
            get
            {
                return defGateway;
            }
        }
        public int? DefaultPortNumber
        {
            get
            {
                return defPortNum;
            }
        }
        public int? DefaultStationNumber
        {
            get
            {
                return defStationNum;
            }
        }
        public bool DataExchangeMaster
        {
            get
            {
                return dataExchMaster;
            }
        }
        public int? SlaveResponseMaxMs
        {
            get
            {
                return slaveResponseMaxMs;
            }
        }
        public int? PacketsPerSecond
        {
            get
            {
                return packetsPerSecond;
            }
        }
        public int? RequestedPacketIntervalMinimnumMs
        {
            get
            {
                return rpiMin;
            }
        }
        public int? SupportedRequestedPacketInterval
        {
            get
            {
                return rpiSupport;
            }
        }

        public List<int> SupportedBaudrates
        {
            get
            {
                return supportedBauds;
            }
        }

        public PortItem(XElement ItemNode)
        {
            // Hyphens are removed before the case-insensitive enum match, so
            // InterfaceType="RS-485" becomes "RS485" and matches the member Rs485.
            string interfaceStr = ItemNode?.Attribute("InterfaceType")?.Value?.Replace("-", "");
            string protocolStr = ItemNode?.Attribute("ProtocolType")?.Value?.Replace("-", "");
            // NullableEnum.TryParse already writes null through the out argument on failure; the
            // conditional then assigns that same value back.
            interFace = NullableEnum.TryParse(interfaceStr, true, out interFace) ? interFace : default(InterfaceType?);
            protocol = NullableEnum.TryParse(protocolStr, true, out protocol) ? protocol : default(IAProtocolType?);

            int value;
            // E.g. DefBaud="3" looks for a child named "Baud-3" in the Baudrate list and takes its
            // bps value.
            string defBaudName = "Baud-" + ItemNode?.Attribute("DefBaud")?.Value;
            // ItemNode and its first two ancestors are dereferenced directly, so an element with
            // fewer than two ancestors throws; a missing third ancestor or Baudrate list leaves
            // defBaud null.
            IEnumerable<XElement> defBaudEleinfo = ItemNode.Parent.Parent.Parent?.Element("Baudrate")?.Elements().
                Where(el => el.Name == defBaudName);
            int defBaudInDescript = -1;
            if (defBaudEleinfo != null && defBaudEleinfo.Count() > 0)
            {
                // Only the first matching Baud element is used; it must carry a bps attribute,
                // since Value is read without a null check, and a non-numeric bps leaves defBaud
                // null.
                defBaud = int.TryParse(defBaudEleinfo.First().Attribute("bps").Value, out defBaudInDescript) ?
                    defBaudInDescript : default(int?);
            }

            // Same lookup as the baud above, against the Format list; with no match DefaultFormat
            // stays null.
            string defFormatName = "Format-" + ItemNode?.Attribute("DefFormat")?.Value;
            IEnumerable<XElement> defFormatEleinfo = ItemNode.Parent.Parent.Parent?.Element("Format")?.Elements().
                Where(el => el.Name == defFormatName);
            if (defFormatEleinfo != null && defFormatEleinfo.Count() > 0)
            {
                defFormat = new ProtocolFormat(defFormatEleinfo.First());
            }

            // These two are parsed only when the attribute exists; otherwise the nullable fields
            // keep their default null.
            if (ItemNode?.Attribute("DefMode") != null)
            {
                defMode = NullableEnum.TryParse(ItemNode?.Attribute("DefMode")?.Value, true, out defMode) ? defMode : default(ModbusType?);
            }

            if (ItemNode?.Attribute("DefIPMode") != null)
            {
                defIPMode = NullableEnum.TryParse(ItemNode?.Attribute("DefIPMode")?.Value, true, out defIPMode) ? defIPMode : default(IPMode?);
            }

            string suppBaudStr = ItemNode?.Attribute("SupportedBauds")?.Value;
            supportedBauds = new List<int>();

            // Without the attribute, SupportedBaudrates is an empty list rather than null.
            if (suppBaudStr != null)
            {
                // A value without a hyphen is one baud index, e.g. "4" resolves to the bps of
                // Baud-4.
                if (!suppBaudStr.Contains("-"))
                {
                    defBaudName = "Baud-" + suppBaudStr.Trim();
                    defBaudEleinfo = ItemNode.Parent.Parent.Parent?.Element("Baudrate")?.Elements().
                    Where(el => el.Name == defBaudName);
                    int intBaud;
                    // Single throws when no element, or more than one, has that name; a missing
                    // Baudrate list makes the chain null and the index is skipped.
                    if (int.TryParse(defBaudEleinfo?.Single()?.Attribute("bps")?.Value?.ToString()?.Trim(), out intBaud))
                    {
                        supportedBauds.Add(intBaud);
                    }
                }
                else
                {
                    // A range such as "1-3" resolves Baud-1, Baud-2 and Baud-3 in order and
                    // appends their bps values; only the first two hyphen-separated parts are
                    // read.
                    string[] range = suppBaudStr.Split('-');
                    // A non-numeric bound becomes -1; if start then exceeds end the loop adds
                    // nothing, e.g. "2-x" gives start 2 and end -1.
                    int start = int.TryParse(range[0], out start) ? start : -1;
                    int end = int.TryParse(range[1], out end) ? end : -1;
                    for (int i = start; i <= end; i++)
                    {
                        defBaudName = "Baud-" + i.ToString();
                        defBaudEleinfo = ItemNode.Parent.Parent.Parent?.Element("Baudrate")?.Elements().
                        Where(el => el.Name == defBaudName);
                        int intBaud;
                        if (int.TryParse(defBaudEleinfo?.Single()?.Attribute("bps")?.Value?.ToString()?.Trim(), out intBaud))
                        {
                            supportedBauds.Add(intBaud);
                        }
                    }
                }
            }

            // Address strings are kept exactly as written, with no format check.
            defIPNum = ItemNode?.Attribute("DefIPNum")?.Value;
            defSubMask = ItemNode?.Attribute("DefSubMask")?.Value;
            defGateway = ItemNode.Attribute("DefGateway")?.Value;
            // Each numeric setting becomes null when missing or non-numeric; value is only a
            // scratch variable shared by these parses.
            maxResponseTime = int.TryParse(ItemNode?.Attribute("MaxResTime")?.Value, out value) ? value : default(int?);
            rtuMappingNum = int.TryParse(ItemNode?.Attribute("RTUMapping")?.Value, out value) ? value : default(int?);
            dataExchMaxItem = int.TryParse(ItemNode?.Attribute("DEMaxItem")?.Value, out value) ? value : default(int?);
            deStructVer = int.TryParse(ItemNode?.Attribute("DEStructVer")?.Value, out value) ? value : default(int?);
            defPortNum = int.TryParse(ItemNode?.Attribute("DefPortNum")?.Value, out value) ? value : default(int?);
            defStationNum = int.TryParse(ItemNode?.Attribute("DefStationNum")?.Value, out value) ? value : default(int?);
            slaveResponseMaxMs = int.TryParse(ItemNode?.Attribute("SlaveRespMaxMs")?.Value, out value) ? value : default(int?);
            rpiMin = int.TryParse(ItemNode?.Attribute("RPIMin")?.Value, out value) ? value : default(int?);
            packetsPerSecond = int.TryParse(ItemNode?.Attribute("PPS")?.Value, out value) ? value : default(int?);

            rpiSupport = int.TryParse(ItemNode?.Attribute("RPISupport")?.Value, out value) ? value : default(int?);
            // Any nonzero integer sets DataExchangeMaster; a missing or non-numeric value leaves
            // it false.
            if (int.TryParse(ItemNode?.Attribute("DataExchMaster")?.Value, out value))
            {
                dataExchMaster = Convert.ToBoolean(value);
            }
        }
    }
}
