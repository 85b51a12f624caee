/*
 * Holds the SoE mailbox settings of one slave, a channel count and a list of SoE init commands,
 * and converts them from and to an SoE XML element. Commands read with Disabled set are dropped
 * while reading, so they are never kept or written back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;

namespace EcEniEngine
{
    internal class EcInfoMailboxSoE
    {
        public EcConfigSlave Configuration { get; set; }
        public UInt32 ChannelCount { get; set; }

        public List<EcInfoSoEInitCommand> SoEInitCommands { get; set; }

        public EcInfoMailboxSoE(EcConfigSlave slave)
        {
            this.Configuration = slave;
            this.SoEInitCommands = new List<EcInfoSoEInitCommand>();
        }

        public static EcInfoMailboxSoE DeserializeXml(EcSerializationInfo serInfo, XPathNavigator soeNode)
        {
            EcInfoMailboxSoE result = new EcInfoMailboxSoE(serInfo.SlaveConfiguration);

            String channelCount = soeNode.GetAttribute("ChannelCount", "");
            // A missing ChannelCount attribute gives one channel. Otherwise the attribute text is
            // parsed, with serInfo and the SoE node passed along.
            result.ChannelCount = (channelCount != String.Empty) ? EcXmlUtility.ParseUint(channelCount, serInfo, soeNode) : 1;
            
            XPathNodeIterator initCmdNodeIt = soeNode.Select("InitCmd");
            while (initCmdNodeIt.MoveNext())
            {
                EcInfoSoEInitCommand soeInitCmd = EcInfoSoEInitCommand.DeserializeXml(serInfo, initCmdNodeIt.Current);
                if (!soeInitCmd.Disabled)
                {
                    result.SoEInitCommands.Add(soeInitCmd);
                }
            }

            return result;
        }

        public void SerializeToXml(XmlWriter writer)
        {
            writer.WriteStartElement("SoE");
            // ChannelCount goes through the optional-attribute helper, the counterpart of the
            // attribute read in DeserializeXml.
            EcXmlUtility.WriteOptionalIntAttr(writer, "ChannelCount", this.ChannelCount);
        
            foreach(EcInfoSoEInitCommand initCmd in this.SoEInitCommands)
            {
                initCmd.SerializeToXml(writer);
            }
            
            writer.WriteEndElement();
        }
    }
}
