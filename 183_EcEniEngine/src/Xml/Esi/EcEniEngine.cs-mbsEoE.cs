/*
 * Reads and writes the EoE mailbox description of a slave: three boolean attributes and a list of
 * InitCmd children, each parsed and written by EcEsiInfoEoeInitCommand. The mailbox object keeps
 * the slave configuration from the serialization info. Each command holds its transitions, a frame
 * type limited to four accepted values, the data bytes and an optional comment. Writing follows
 * the same order as reading, with attributes before the commands in list order.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.Xml.XPath;
using DraneZa;

namespace EcEniEngine.Xml.Esi
{
    // 5.6.3.2 EoE
    public class EcEsiInfoMailboxEoe
    {
        /// <summary>
        /// Taken from serInfo.SlaveConfiguration when deserialized.
        /// </summary>
        public EcEsiConfigSlave Configuration { get; set; }
        /// <summary>
        /// The three flags are stored under the XML attribute names IP, MAC and TimeStamp; absent
        /// attributes leave them false.
        /// </summary>
        public bool IpAddressAssigned { get; set; }
        public bool VirtualMacAddressAssigned { get; set; }
        public bool TimeStampSupported { get; set; }
        public List<EcEsiInfoEoeInitCommand> EoEInitCommands { get; set; }

        public EcEsiInfoMailboxEoe(EcEsiConfigSlave slave)
        {
            this.Configuration = slave;
            this.EoEInitCommands = new List<EcEsiInfoEoeInitCommand>();
        }

        /// <summary>
        /// Returns without writing when the check on writer returns true.
        /// </summary>
        public void SerializeToXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null!"))
                return;

            writer.WriteStartElement("EoE");

            EcXmlUtility.WriteOptionalBoolAttr(writer, "IP", this.IpAddressAssigned);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "MAC", this.VirtualMacAddressAssigned);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "TimeStamp", this.TimeStampSupported);

            foreach (var eoeInitCommand in this.EoEInitCommands)
            {
                eoeInitCommand.SerializeToXml(writer);
            }

            writer.WriteEndElement(); // "EoE"
        }
        public static EcEsiInfoMailboxEoe DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator eoeNode)
        {
            // Returns null when the check on either argument returns true.
            if (Logger.InternalError.AssertArgument(serInfo != null, "DeserializeXml: serInfo is null!"))
                return null;
            if (Logger.InternalError.AssertArgument(eoeNode != null, "DeserializeXml: eoeNode is null!"))
                return null;

            var eoeInfo = new EcEsiInfoMailboxEoe(serInfo.SlaveConfiguration);
            var attrValue = eoeNode.GetAttribute("IP", "");
            if (attrValue != string.Empty)
            {
                eoeInfo.IpAddressAssigned = EcXmlUtility.ParseBoolean(serInfo, attrValue);
            }
            attrValue = eoeNode.GetAttribute("MAC", "");
            if (attrValue != string.Empty)
            {
                eoeInfo.VirtualMacAddressAssigned = EcXmlUtility.ParseBoolean(serInfo, attrValue);
            }
            attrValue = eoeNode.GetAttribute("TimeStamp", "");
            if (attrValue != string.Empty)
            {
                eoeInfo.TimeStampSupported = EcXmlUtility.ParseBoolean(serInfo, attrValue);
            }

            var initCmdNodeIt = eoeNode.Select("InitCmd");
            // One command per InitCmd child, in document order.
            while (initCmdNodeIt.MoveNext())
            {
                var initCmd = EcEsiInfoEoeInitCommand.DeserializeXml(serInfo, initCmdNodeIt.Current);
                eoeInfo.EoEInitCommands.Add(initCmd);
            }

            return eoeInfo;
        }
    }

    public class EcEsiInfoEoeInitCommand
    {
        public bool Fixed { get; set; }
        public List<EcEsiTransitionType> Transition { get; set; }
        public EEsiEoeFrameType EsiEoeFrameType { get; set; }
        public byte[] Data { get; set; }
        public string Comment { get; set; }

        /// <summary>
        /// Only the transition list is created here; EsiEoeFrameType starts at the enum's default
        /// value and Data at null.
        /// </summary>
        public EcEsiInfoEoeInitCommand()
        {
            this.Transition = new List<EcEsiTransitionType>();
        }

        internal static void DeserializeXml(EcEsiSerializationInfo serInfo, List<EcEsiInfoEoeInitCommand> eoeInitCmds, XPathNodeIterator eoeInitCmdNodeIt)
        {
            while (eoeInitCmdNodeIt.MoveNext())
            {
                eoeInitCmds.Add(DeserializeXml(serInfo, eoeInitCmdNodeIt.Current));
            }
        }
        /// <summary>
        /// Parses Fixed, every Transition child, the Type number, Data and an optional Comment.
        /// </summary>
        internal static EcEsiInfoEoeInitCommand DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator initCmdNode)
        {
            var initCmd = new EcEsiInfoEoeInitCommand();
            var attrValue = initCmdNode.GetAttribute("Fixed", "");
            if (attrValue != string.Empty)
            {
                initCmd.Fixed = EcXmlUtility.ParseBoolean(attrValue);
            }

            var transitionNodeIt = initCmdNode.Select("Transition");
            while (transitionNodeIt.MoveNext())
            {
                Debug.Assert(transitionNodeIt.Current != null, "transitionNodeIt.Current != null");
                var transition = EcEsiTransitionType.EUndef;
                transition = EcEsiTransitionTypeHelper.Parse(transition, transitionNodeIt.Current.Value);
                initCmd.Transition.Add(transition);
            }
            var typeNode = initCmdNode.SelectSingleNode("Type");
            // Type and Data are expected in every command; these Debug.Assert checks run only in
            // debug builds.
            Debug.Assert(typeNode != null);
            var frameType = EcXmlUtility.ParseUint(serInfo, typeNode);
            // A parse result of uint.MaxValue is skipped. Any other number is cast to
            // EEsiEoeFrameType and kept only if it equals one of the four listed members;
            // otherwise the field keeps its default. For example, a Type number that matches none
            // of eftMac, eftIp, eftDes or eftMacNextArpReply is dropped without a report.
            if (frameType != uint.MaxValue)
            {
                var esiFrameType = (EEsiEoeFrameType)frameType;
                if (esiFrameType == EEsiEoeFrameType.eftMac ||
                    esiFrameType == EEsiEoeFrameType.eftIp ||
                    esiFrameType == EEsiEoeFrameType.eftDes ||
                    esiFrameType == EEsiEoeFrameType.eftMacNextArpReply)
                {
                    initCmd.EsiEoeFrameType = (EEsiEoeFrameType)frameType;
                }
            }
            var dataNode = initCmdNode.SelectSingleNode("Data");
            Debug.Assert(dataNode != null);
            initCmd.Data = EcXmlUtility.ParseHexBinary(dataNode.Value);
            var commentNode = initCmdNode.SelectSingleNode("Comment");
            if (commentNode != null)
            {
                initCmd.Comment = commentNode.Value;
            }

            return initCmd;
        }
        /// <summary>
        /// Always writes Fixed, then the transitions, the frame type as its decimal number and the
        /// Data bytes as hex, and finally a CDATA Comment only when it is non-empty.
        /// </summary>
        internal void SerializeToXml(XmlWriter writer)
        {
            writer.WriteStartElement("InitCmd");

            writer.WriteAttributeString("Fixed", XmlConvert.ToString(this.Fixed));

            foreach (var transition in this.Transition)
            {
                writer.WriteElementString("Transition", EcEsiTransitionTypeHelper.GetName(transition));
            }

            writer.WriteElementString("Type", ((uint)this.EsiEoeFrameType).ToString());
            writer.WriteElementString("Data", this.Data.ToHexBinary());
            if (!string.IsNullOrEmpty(this.Comment))
            {
                writer.WriteStartElement("Comment");
                writer.WriteCData(this.Comment);
                writer.WriteEndElement();
            }

            writer.WriteEndElement(); //"InitCmd"
        }
    }
}
