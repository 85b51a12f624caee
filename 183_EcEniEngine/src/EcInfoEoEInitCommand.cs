/*
 * Holds one EoE init command: the frame type, the data bytes, the state transitions it applies to
 * and a Fixed flag. It converts the command from and to an InitCmd XML element. The collection
 * overload of DeserializeXml appends one command for each node the iterator yields, using the
 * single-node overload for each.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.Linq;

namespace EcEniEngine
{
    internal class EcInfoEoEInitCommand : IEcInfoInitCommand
    {
        public Boolean Fixed { get; set; }
        public List<EcTransitionType> Transition { get; set; }
        public EEoeFrameType EoeFrameType { get; set; }
        public Byte[] Data { get; set; }
        public String Comment { get; set; }

        public String DisplayName
        {
            // The command has no index fields to show, so the display name is always empty.
            get { return ""; }
        }

        public String Type
        {
            get { return "EoE"; }
        }

        public EcInfoEoEInitCommand()
        {
            this.Transition = new List<EcTransitionType>();
        }

        internal static void DeserializeXml(EcSerializationInfo serInfo, List<EcInfoEoEInitCommand> eoeInitCmds, XPathNodeIterator eoeInitCmdNodeIt)
        {
            while (eoeInitCmdNodeIt.MoveNext())
            {
                eoeInitCmds.Add(DeserializeXml(serInfo, eoeInitCmdNodeIt.Current));
            }
        }

        internal static EcInfoEoEInitCommand DeserializeXml(EcSerializationInfo serInfo, XPathNavigator initCmdNode)
        {
            EcInfoEoEInitCommand result = new EcInfoEoEInitCommand();

            String attrFixed = initCmdNode.GetAttribute("Fixed", "");
            if (attrFixed != String.Empty)
            {
                result.Fixed = EcXmlUtility.ParseBoolean(attrFixed);
            }

            XPathNodeIterator transitionIt = initCmdNode.Select("Transition");
            while (transitionIt.MoveNext())
            {
                EcTransitionType transition = EcTransitionType.EUndef;
                // Transitions are kept in document order, one entry for each Transition element.
                transition = EcTransitionTypeHelper.Parse(transition, transitionIt.Current.Value);
                result.Transition.Add(transition);
            }

            XPathNavigator typeNode = initCmdNode.SelectSingleNode("Type");
            // Only the values 0, 1, 2 and 4 are cast to EEoeFrameType. UInt32.MaxValue, 3, or
            // anything above 4 leaves EoeFrameType at its default, the enum's zero value.
            UInt32 type = EcXmlUtility.ParseUint(serInfo, typeNode);
            if (type != UInt32.MaxValue)
            {
                switch (type)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 4:
                    {
                        result.EoeFrameType = (EEoeFrameType)type;
                    }
                    break;

                    default:
                    break;
                }
            }

            XPathNavigator dataNode = initCmdNode.SelectSingleNode("Data");
            // Data is dereferenced without a null check, so the element must be present.
            result.Data = EcXmlUtility.ParseHexBinary(dataNode.Value);

            XPathNavigator commentNode = initCmdNode.SelectSingleNode("Comment");
            if (commentNode != null)
            {
                result.Comment = commentNode.Value;
            }

            return result;
        }

        internal void SerializeToXml(XmlWriter writer)
        {
            writer.WriteStartElement("InitCmd");
            // XmlConvert writes the lowercase "true"/"false" form here.
            writer.WriteAttributeString("Fixed", XmlConvert.ToString(this.Fixed));

            foreach (EcTransitionType transition in this.Transition)
            {
                writer.WriteElementString("Transition", EcTransitionTypeHelper.GetName(transition));
            }

            // The frame type is written as its number, the same form the Type element is parsed
            // from.
            writer.WriteElementString("Type", ((UInt32)this.EoeFrameType).ToString());
            writer.WriteElementString("Data", EcXmlUtility.ToHexBinary(this.Data));

            if (!string.IsNullOrEmpty(this.Comment))
            {
                writer.WriteStartElement("Comment");
                writer.WriteCData(this.Comment);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }
    }
}
