using System.Collections.Generic;

using System.Diagnostics;
using System.Xml;
using System.Xml.XPath;
using EcEniEngine.Xml;
using EcEniEngine.Xml.Esi;

namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// This class describes an ADS init command
    /// </summary>
    public class EcEsiInfoAoeInitCommand
    {
        /// <summary>
        /// Transition starts empty, so a command with no Transition elements still has a usable
        /// list.
        /// </summary>
        public EcEsiInfoAoeInitCommand()
        {
            Transition = new List<EcEsiTransitionType>();
        }


        // [Serialize/DeserializeXml]
        //
        internal static void DeserializeXml(EcEsiSerializationInfo serInfo, List<EcEsiInfoAoeInitCommand> aoeInitCmds, XPathNodeIterator aoeInitCmdNodeIt)
        {
            // Appends to the given list and keeps whatever it already holds.
            while (aoeInitCmdNodeIt.MoveNext())
            {
                aoeInitCmds.Add(DeserializeXml(serInfo, aoeInitCmdNodeIt.Current));
            }
        }

        internal static EcEsiInfoAoeInitCommand DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator initCmdNode)
        {
            EcEsiInfoAoeInitCommand aoeInitCmd = new EcEsiInfoAoeInitCommand();
            var val = initCmdNode.GetAttribute("Fixed", "");
            if (val != string.Empty)
            {
                // An absent attribute leaves Fixed false, and SerializeToXml still writes it.
                aoeInitCmd.Fixed = EcXmlUtility.ParseBoolean(val);
            }

            XPathNodeIterator transitionNodeIt = initCmdNode.Select("Transition");
            while (transitionNodeIt.MoveNext())
            {
                Debug.Assert(transitionNodeIt.Current != null, "transitionNodeIt.Current != null");
                EcEsiTransitionType trans = EcEsiTransitionType.EUndef;
                // Each text is parsed starting from EUndef, so unknown transition names are added
                // too, not skipped.
                trans = EcEsiTransitionTypeHelper.Parse(trans, transitionNodeIt.Current.Value);
                aoeInitCmd.Transition.Add(trans);
            }

            XPathNavigator dataNode = initCmdNode.SelectSingleNode("Data");
            // Data is required; a command without it throws outside debug builds.
            Debug.Assert(dataNode != null);
            aoeInitCmd.Data = EcXmlUtility.ParseHexBinary(dataNode.Value);

            XPathNavigator commentNode = initCmdNode.SelectSingleNode("Comment");
            if (commentNode != null)
            {
                aoeInitCmd.Comment = commentNode.Value;
            }

            return aoeInitCmd;
        }

        internal void SerializeToXml(XmlWriter writer)
        {
            writer.WriteStartElement("InitCmd");
            // XmlConvert gives the schema form, "true" or "false".
            writer.WriteAttributeString("Fixed", XmlConvert.ToString(Fixed));
            foreach (EcEsiTransitionType transition in Transition)
            {
                writer.WriteElementString("Transition", EcEsiTransitionTypeHelper.GetName(transition));
            }

            writer.WriteElementString("Data", EcXmlUtility.ToHexBinary(Data));
            if (!string.IsNullOrEmpty(Comment))
            {
                // The comment is written as CDATA so markup characters in it need no escaping.
                writer.WriteStartElement("Comment");
                writer.WriteCData(Comment);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }


        // properties ---------------------------------------------------------------
        //


        /// <summary>
        /// Every packet is unique and can appear only once.
        /// </summary>
        public bool Fixed { get; set; }

        public List<EcEsiTransitionType> Transition { get; set; }


        /// <summary>
        /// This describes the content of the packet. These are common ADS packets; all
        /// address information (AmsNetID and ADS ports of the sender and receiver) are
        /// already declared in the beginning and thus omitted. Hand your information
        /// on by using the XML CDATA element, as that, the XML classifier do not
        /// directly try to interpret the enclosed text.
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// Comment added by user
        /// </summary>
        public string Comment { get; set; }

    }//class: EcEsiInfoAoeInitCommand

}//ns.:EcEniEngine.Xml.Esi
