/*
 * Reads and writes the SoE mailbox description of a slave: a ChannelCount attribute and a list of
 * InitCmd children parsed and written by EcEsiInfoSoeInitCommand. Both the mailbox parse and the
 * list overload on the command class drop any command whose Disabled element is true, so only
 * enabled commands are stored or written back. Each command holds a channel, transitions, an IDN,
 * data bytes and an optional comment.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.Xml.XPath;
using DraneZa;

namespace EcEniEngine.Xml.Esi
{
    public class EcEsiInfoMailboxSoe
    {
        public EcEsiConfigSlave Configuration { get; set; }
        public uint ChannelCount { get; set; }
        public List<EcEsiInfoSoeInitCommand> SoEInitCommands { get; set; }

        public EcEsiInfoMailboxSoe(EcEsiConfigSlave slave)
        {
            this.Configuration = slave;
            this.SoEInitCommands = new List<EcEsiInfoSoeInitCommand>();
        }

        public static EcEsiInfoMailboxSoe DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator soeNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null, "SerializeToXml: serInfo is null!"))
                return null;
            if (Logger.InternalError.AssertArgument(soeNode != null, "SerializeToXml: soeNode is null!"))
                return null;
            var slave = serInfo.SlaveConfiguration;
            var soeInfo = new EcEsiInfoMailboxSoe(slave);
            var chCountAttrValue = soeNode.GetAttribute("ChannelCount", "");
            // An absent ChannelCount means 1 channel; a present one goes through ParseUint with
            // the node for error context.
            soeInfo.ChannelCount = chCountAttrValue == string.Empty
                ? 1U
                : EcXmlUtility.ParseUint(chCountAttrValue, serInfo, soeNode);

            var initCmdNodeIt = soeNode.Select("InitCmd");
            while (initCmdNodeIt.MoveNext())
            {
                var initCmd = EcEsiInfoSoeInitCommand.DeserializeXml(serInfo, initCmdNodeIt.Current);
                // Disabled commands are parsed and then discarded.
                if (!initCmd.Disabled)
                    soeInfo.SoEInitCommands.Add(initCmd);
            }

            return soeInfo;
        }

        /// <summary>
        /// Returns without writing when the writer check returns true.
        /// </summary>
        public void SerializeToXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null!"))
                return;

            writer.WriteStartElement("SoE");

            EcXmlUtility.WriteOptionalIntAttr(writer, "ChannelCount", this.ChannelCount);

            foreach (var soeInitCommand in this.SoEInitCommands)
            {
                soeInitCommand.SerializeToXml(writer);
            }

            writer.WriteEndElement(); // "SoE"
        }
    }

    public class EcEsiInfoSoeInitCommand
    {
        public bool Fixed { get; set; }
        public uint Chn { get; set; }
        public bool Disabled { get; set; }
        public List<EcEsiTransitionType> Transition { get; set; }
        public uint Idn { get; set; }
        public byte[] Data { get; set; }
        public string Comment { get; set; }

        public EcEsiInfoSoeInitCommand()
        {
            this.Transition = new List<EcEsiTransitionType>();
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes made through it alter this command.
        /// </summary>
        public List<EcEsiTransitionType> GetTransitions()
        {
            return this.Transition;
        }
        /// <summary>
        /// Copies the transition list and the Data array so the clone can be changed without
        /// affecting this command.
        /// </summary>
        internal EcEsiInfoSoeInitCommand Clone()
        {
            var result = (EcEsiInfoSoeInitCommand)this.MemberwiseClone();
            result.Transition = new List<EcEsiTransitionType>(this.Transition);
            result.Data = this.Data != null ? (byte[])this.Data.Clone() : null;
            return result;
        }

        internal static void DeserializeXml(EcEsiSerializationInfo serInfo, List<EcEsiInfoSoeInitCommand> soeInitCmds, XPathNodeIterator soeInitCmdNodeIt)
        {
            while (soeInitCmdNodeIt.MoveNext())
            {
                var initCmd = DeserializeXml(serInfo, soeInitCmdNodeIt.Current);
                if (!initCmd.Disabled)
                    soeInitCmds.Add(initCmd);
            }
        }
        /// <summary>
        /// Builds a command from an InitCmd node. Fixed, Chn, Data, Comment, DriveNo and Disabled
        /// are optional, while IDN is expected.
        /// </summary>
        internal static EcEsiInfoSoeInitCommand DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator initCmdNode)
        {
            var initCmd = new EcEsiInfoSoeInitCommand();
            var attrValue = initCmdNode.GetAttribute("Fixed", "");
            if (attrValue != string.Empty)
            {
                initCmd.Fixed = EcXmlUtility.ParseBoolean(attrValue);
            }
            attrValue = initCmdNode.GetAttribute("Chn", "");
            if (attrValue != string.Empty)
            {
                initCmd.Chn = EcXmlUtility.ParseUint(attrValue, serInfo, initCmdNode);
            }

            var transitionNodeIt = initCmdNode.Select("Transition");
            while (transitionNodeIt.MoveNext())
            {
                Debug.Assert(transitionNodeIt.Current != null, "transitionNodeIt.Current != null");
                var transition = EcEsiTransitionType.EUndef;
                transition = EcEsiTransitionTypeHelper.Parse(transition, transitionNodeIt.Current.Value);
                initCmd.Transition.Add(transition);
            }

            var idnNode = initCmdNode.SelectSingleNode("IDN");
            // The assert only runs in debug builds; a parsed IDN of uint.MaxValue is reported
            // against the node and kept.
            Debug.Assert(idnNode != null);
            initCmd.Idn = EcXmlUtility.ParseUint(serInfo, idnNode);
            if (initCmd.Idn == uint.MaxValue)
            {
                EcXmlUtility.ReportEsiError(serInfo, idnNode, "Mailbox.SoE.InitCmd.Index");
            }

            var dataNode = initCmdNode.SelectSingleNode("Data");
            if (dataNode != null)
                initCmd.Data = EcXmlUtility.ParseHexBinary(dataNode.Value);
            var commentNode = initCmdNode.SelectSingleNode("Comment");
            if (commentNode != null)
            {
                initCmd.Comment = commentNode.Value;
            }
            // DriveNo is read after the Chn attribute and overwrites it: Chn="1" together with a
            // DriveNo of 2 leaves Chn at 2.
            var driveNoNode = initCmdNode.SelectSingleNode("DriveNo");
            if (driveNoNode != null)
            {
                initCmd.Chn = EcXmlUtility.ParseUint(driveNoNode.Value);
            }

            // Disabled is set explicitly either way; the callers use it to drop the command.
            var disabledNode = initCmdNode.SelectSingleNode("Disabled");
            if (disabledNode != null)
            {
                initCmd.Disabled = EcXmlUtility.ParseBoolean(disabledNode.Value);
            }
            else
            {
                initCmd.Disabled = false;
            }

            return initCmd;
        }
        /// <summary>
        /// Always writes Fixed, and writes Chn through WriteOptionalIntAttr. Disabled and DriveNo
        /// are not written, so the channel goes out only as the Chn attribute.
        /// </summary>
        internal void SerializeToXml(XmlWriter writer)
        {
            writer.WriteStartElement("InitCmd");

            writer.WriteAttributeString("Fixed", XmlConvert.ToString(this.Fixed));
            EcXmlUtility.WriteOptionalIntAttr(writer, "Chn", this.Chn);

            foreach (var transition in this.Transition)
            {
                writer.WriteElementString("Transition", EcEsiTransitionTypeHelper.GetName(transition));
            }

            // IDN is written as decimal text and Data as hex; Comment follows as CDATA only when
            // non-empty.
            writer.WriteElementString("IDN", this.Idn.ToString());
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
