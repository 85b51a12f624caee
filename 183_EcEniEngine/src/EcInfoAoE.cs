using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using System.Xml;

namespace EcEniEngine
{
    class EcInfoMailboxAoE
    {
        public EcConfigSlave Configuration { get; set; }
        public bool AdsRouter { get; set; } //bit set if the slave has an ADS router and needs a NetId
        public bool GenerateOwnNetId { get; set; } //bit set if the slave generates its own NetId
        public bool InitializeOwnNetId { get; set; } //bit set if the master must initialize the NetId
        public List<EcInfoAoEInitCommand> AoEInitCommands { get; set; }

        public EcInfoMailboxAoE(EcConfigSlave slave)
        {
            Configuration = slave;
            AoEInitCommands = new List<EcInfoAoEInitCommand>();
        }

        /// <summary>
        /// Writes an <code>AoE</code> tag to the passed <see cref="XmlWriter"/>.
        /// </summary>
        public void SerializeToXml(XmlWriter writer)
        {
            writer.WriteStartElement("AoE");
            // These flags go through WriteOptionalBoolAttr, so whether a false value is written
            // depends on that helper.
            EcXmlUtility.WriteOptionalBoolAttr(writer, "AdsRouter", AdsRouter);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "GenerateOwnNetId", GenerateOwnNetId);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "InitializeOwnNetId", InitializeOwnNetId);
            // Commands are written in list order, after the attributes and before the element is
            // closed.
            foreach (EcInfoAoEInitCommand aoeinit in AoEInitCommands)
            {
                aoeinit.SerializeToXml(writer);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Deserializes an <code>AoE</code> tag from the passed <see cref="XPathNavigator"/> into a new 
        /// instance of <see cref="EcInfoMailboxAoE"/>.
        /// </summary>
        public static EcInfoMailboxAoE DeserializeXml(EcSerializationInfo serInfo, XPathNavigator aoeNode)
        {
            EcInfoMailboxAoE info = new EcInfoMailboxAoE(serInfo.SlaveConfiguration);
            string attrVal = aoeNode.GetAttribute("AdsRouter", "");
            // An attribute that is missing or empty leaves the flag false.
            if (attrVal != String.Empty) info.AdsRouter = EcXmlUtility.ParseBoolean(serInfo, attrVal);
            attrVal = aoeNode.GetAttribute("GenerateOwnNetId", "");
            if (attrVal != String.Empty) info.GenerateOwnNetId = EcXmlUtility.ParseBoolean(serInfo, attrVal);
            attrVal = aoeNode.GetAttribute("InitializeOwnNetId", "");
            if (attrVal != String.Empty) info.InitializeOwnNetId = EcXmlUtility.ParseBoolean(serInfo, attrVal);
            // Every InitCmd child becomes one command, kept in document order.
            XPathNodeIterator aoenodeIt = aoeNode.Select("InitCmd");
            while (aoenodeIt.MoveNext())
            {
                EcInfoAoEInitCommand initcmd = EcInfoAoEInitCommand.DeserializeXml(serInfo, aoenodeIt.Current);
                info.AoEInitCommands.Add(initcmd);
            }
            return info;
        }
    }

    class EcInfoAoEInitCommand : IEcInfoInitCommand
    {
        public bool Fixed { get; set; }
        public List<EcTransitionType> Transition { get; set; }
        public byte[] Data { get; set; }
        public string Comment { get; set; }

        /// <summary>
        /// Always returns an empty string (since an AoE InitCmd has no name).
        /// </summary>
        public string DisplayName { get { return ""; } }

        /// <summary>
        /// Always returns the string "AoE"
        /// </summary>
        public string Type { get { return "AoE"; } }

        /// <summary>
        /// Transition starts as an empty list so both reading and writing can add or loop over it
        /// without a null check.
        /// </summary>
        public EcInfoAoEInitCommand()
        {
            Transition = new List<EcTransitionType>();
        }

        /// <summary>
        /// Parses multiple <code>AoE</code> <code>InitCmd</code> tags from an <see cref="XPathNodeIterator"/>
        /// and adds them to the passed <see cref="List{T}"/>.
        /// </summary>
        internal static void DeserializeXml(EcSerializationInfo serInfo, List<EcInfoAoEInitCommand> aoeInitCmds, XPathNodeIterator aoeInitCmdNodeIt)
        {
            // Consumes the iterator; each node must be an InitCmd element.
            while (aoeInitCmdNodeIt.MoveNext())
            {
                aoeInitCmds.Add(DeserializeXml(serInfo, aoeInitCmdNodeIt.Current));
            }
        }

        /// <summary>
        /// Parses an <code>AoE</code> <code>InitCmd</code> tag from an <see cref="XPathNavigator"/> into a
        /// <see cref="EcInfoAoEInitCommand"/> instance.
        /// </summary>
        internal static EcInfoAoEInitCommand DeserializeXml(EcSerializationInfo serInfo, XPathNavigator initCmdNode)
        {
            EcInfoAoEInitCommand cmd = new EcInfoAoEInitCommand();
            string attrVal = initCmdNode.GetAttribute("Fixed", "");
            // This uses the ParseBoolean overload without serInfo, unlike the mailbox flags.
            if (attrVal != String.Empty) cmd.Fixed = EcXmlUtility.ParseBoolean(attrVal);
            XPathNodeIterator transChildNodeIt = initCmdNode.Select("Transition");
            while (transChildNodeIt.MoveNext())
            {
                EcTransitionType transition = EcTransitionType.EUndef;
                // Each Transition child adds one entry, so a command can run in several state
                // transitions; EUndef is passed as the starting value for the parse.
                transition = EcTransitionTypeHelper.Parse(transition, transChildNodeIt.Current.Value);
                cmd.Transition.Add(transition);
            }
            XPathNavigator dataChildNode = initCmdNode.SelectSingleNode("Data");
            // A Data child is required here: without one, dataChildNode is null and reading Value
            // throws.
            cmd.Data = EcXmlUtility.ParseHexBinary(dataChildNode.Value);
            XPathNavigator commentChildNode = initCmdNode.SelectSingleNode("Comment");
            // Comment is optional and stays null when absent.
            if (commentChildNode != null) cmd.Comment = commentChildNode.Value;
            return cmd;
        }

        /// <summary>
        /// Writes the <code>EcInfoAoEInitCommand</code> to the passed <see cref="XmlWriter"/>.
        /// </summary>
        internal void SerializeToXml(XmlWriter writer)
        {
            writer.WriteStartElement("InitCmd");
            // Fixed is always written, as the schema boolean text "true" or "false".
            writer.WriteAttributeString("Fixed", XmlConvert.ToString(Fixed));
            foreach(EcTransitionType transitionType in Transition)
            {
                writer.WriteElementString("Transition", EcTransitionTypeHelper.GetName(transitionType));
            }
            writer.WriteElementString("Data", EcXmlUtility.ToHexBinary(Data));
            // A null or empty comment is left out, so reading it back gives null.
            if (!String.IsNullOrEmpty(Comment))
            {
                writer.WriteStartElement("Comment");
                // Written as CDATA so the comment text needs no escaping.
                writer.WriteCData(Comment);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
