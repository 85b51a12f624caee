/*
 * Holds the EoE mailbox settings of one slave: attribute flags for IP, MAC and timestamp, an
 * optional user-defined MAC address, IP settings and a list of EoE init commands. DeserializeXml
 * always reads the three attribute flags and the InitCmd children. It reads the MacAddress,
 * switch-port and IP elements only for ECustom files, through DeserializeCfg. SerializeToXml
 * writes the MAC address only when UserdefinedMacAddress is set, and the IP elements only when
 * EoESetIpRequest is set. DeserializeCfg sets both flags from what it finds, so such settings
 * survive a read and write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using System.Net;

namespace EcEniEngine
{
    internal class EcInfoMailboxEoE
    {
        #region Properties

        public EcConfigSlave Configuration { get; set; }
        
        public bool IpAddressAssigned { get; set; }

        public bool VirtualMacAddressAssigned { get; set; }

        public bool TimeStampSupported { get; set; }

        public bool VirtualSwitchPortEnabled { get; set; }

        public bool EoESetIpRequest { get; set; }

        public bool UserdefinedMacAddress { get; set; }

        /// <summary>
        /// Starts as six zero bytes from the constructor. It is replaced only by a parsed
        /// MacAddress element of exactly six bytes.
        /// </summary>
        public byte[] MacAddress { get; protected set; }
        
        public IPAddress IpAddress { get; set; }

        public IPAddress SubnetMask { get; set; }

        public IPAddress DefaultGateway { get; set; }

        public IPAddress DnsServerIpAddress { get; set; }

        public string DnsName { get; set; }

        public List<EcInfoEoEInitCommand> EoEInitCommands { get; set; }

        #endregion Properties

        #region Construction

        public EcInfoMailboxEoE(EcConfigSlave slave)
        {
            // The switch port defaults to enabled. A VirtualSwitchPortEnabled element read by
            // DeserializeCfg can turn it off.
            this.VirtualSwitchPortEnabled = true;

            this.Configuration      = slave;
            this.MacAddress         = new Byte[6];
            this.EoEInitCommands    = new List<EcInfoEoEInitCommand>();
        }
        #endregion Construction

        #region Methods

        /// <summary>
        /// A null address writes nothing, so unset IP settings produce no element.
        /// </summary>
        private void SerializeIpAddress(XmlWriter writer, IPAddress ipAddress, String tagName)
        {
            if (ipAddress == null)
            {
                return;
            }
            writer.WriteElementString(tagName, ipAddress.ToString());
        }

        /// <summary>
        /// Returns null both when the element is missing and when its text is not a valid IP
        /// address, so callers treat an unparsable value as absent.
        /// </summary>
        private IPAddress DeserializeIpAddress(XPathNavigator eoeNode, String tagName)
        {
            XPathNavigator address = eoeNode.SelectSingleNode(tagName);
            if (address == null)
            {
                return null;
            }

            IPAddress result;
            if (!IPAddress.TryParse(address.Value, out result))
            {
                return null;
            }

            return result;
        }

        public void SerializeToXml(XmlWriter writer)
        {
            writer.WriteStartElement("EoE");
            // The three flags are optional attributes of the EoE element, matching the attributes
            // DeserializeXml reads.
            EcXmlUtility.WriteOptionalBoolAttr(writer, "IP", this.IpAddressAssigned);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "MAC", this.VirtualMacAddressAssigned);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "TimeStamp", this.TimeStampSupported);

            if (this.UserdefinedMacAddress && (this.MacAddress != null))
            {
                writer.WriteElementString("MacAddress", EcXmlUtility.ToHexBinary(this.MacAddress));
            }

            // Always written, as Boolean.ToString text ("True" or "False").
            writer.WriteElementString("VirtualSwitchPortEnabled", this.VirtualSwitchPortEnabled.ToString());

            // The whole IP group, including DnsName, is skipped unless EoESetIpRequest is set,
            // even when individual addresses are assigned.
            if (this.EoESetIpRequest)
            {
                this.SerializeIpAddress(writer, this.IpAddress, "IpAddress");
                this.SerializeIpAddress(writer, this.SubnetMask, "SubnetMask");
                this.SerializeIpAddress(writer, this.DefaultGateway, "DefaultGateway");
                this.SerializeIpAddress(writer, this.DnsServerIpAddress, "DnsServerIpAddress");
                if (this.DnsName != null)
                {
                    writer.WriteElementString("DnsName", this.DnsName);
                }
            }
        
            foreach (EcInfoEoEInitCommand initCmd in this.EoEInitCommands)
            {
                initCmd.SerializeToXml(writer);
            }

            writer.WriteEndElement();
        }

        private void DeserializeCfg(XPathNavigator eoeNode)
        {
            XPathNavigator node = eoeNode.SelectSingleNode("MacAddress");
            if (node != null)
            {
                Byte[] value = EcXmlUtility.ParseHexBinary(node.Value);
                if(value != null)
                {
                    // A value of any other length is ignored, which leaves MacAddress and
                    // UserdefinedMacAddress unchanged.
                    if(value.Length == 6)
                    {
                        this.UserdefinedMacAddress = true;
                        this.MacAddress = value;
                    }
                }
            }

            node = eoeNode.SelectSingleNode("VirtualSwitchPortEnabled");
            if (node != null)
            {
                this.VirtualSwitchPortEnabled = EcXmlUtility.ParseBoolean(node.Value);
            }

            // Each IP setting is assigned only when present and parsable. A missing or malformed
            // entry keeps the property's previous value, which is null on a new object.
            IPAddress value2 = DeserializeIpAddress(eoeNode, "IpAddress");
            if (value2 != null)
            {
                this.IpAddress = value2;
            }
            value2 = DeserializeIpAddress(eoeNode, "SubnetMask");
            if (value2 != null)
            {
                this.SubnetMask = value2;
            }
            value2 = DeserializeIpAddress(eoeNode, "DefaultGateway");
            if (value2 != null)
            {
                this.DefaultGateway = value2;
            }
            value2 = DeserializeIpAddress(eoeNode, "DnsServerIpAddress");
            if (value2 != null)
            {
                this.DnsServerIpAddress = value2;
            }
            node = eoeNode.SelectSingleNode("DnsName");
            if (node != null)
            {
                this.DnsName = node.Value;
            }

            // Any one IP-related value marks the IP request, and that makes SerializeToXml write
            // the group back.
            if ((this.IpAddress != null)
                || (this.SubnetMask != null)
                || (this.DefaultGateway != null)
                || (this.DnsServerIpAddress != null)
                || (this.DnsName != null))
            {
                this.EoESetIpRequest = true;
            }
        }

        public static EcInfoMailboxEoE DeserializeXml(EcSerializationInfo serInfo, XPathNavigator eoeNode)
        {
            // The new object is bound to whatever slave serInfo currently carries in
            // SlaveConfiguration.
            EcInfoMailboxEoE result = new EcInfoMailboxEoE(serInfo.SlaveConfiguration);

            string attrIp = eoeNode.GetAttribute("IP", "");
            if (attrIp != String.Empty)
            {
                result.IpAddressAssigned = EcXmlUtility.ParseBoolean(serInfo, attrIp);
            }

            string attrMac = eoeNode.GetAttribute("MAC", "");
            if (attrMac != String.Empty)
            {
                result.VirtualMacAddressAssigned = EcXmlUtility.ParseBoolean(serInfo, attrMac);
            }

            string attrTimeStamp = eoeNode.GetAttribute("TimeStamp", "");
            if (attrTimeStamp != String.Empty)
            {
                result.TimeStampSupported = EcXmlUtility.ParseBoolean(serInfo, attrTimeStamp);
            }

            // For other file types the MAC and IP elements are not read even if present, and the
            // constructor defaults remain.
            if (serInfo.FileType == EcSerializationInfo.EFileType.ECustom)
            {
                result.DeserializeCfg(eoeNode);
            }

            // Init commands are read for every file type and kept in document order.
            XPathNodeIterator initCmdNodeIt = eoeNode.Select("InitCmd");
            while (initCmdNodeIt.MoveNext())
            {
                EcInfoEoEInitCommand eoeInitCmd = EcInfoEoEInitCommand.DeserializeXml(serInfo, initCmdNodeIt.Current);
                result.EoEInitCommands.Add(eoeInitCmd);
            }

            return result;
        }
        #endregion Methods
    }
}
