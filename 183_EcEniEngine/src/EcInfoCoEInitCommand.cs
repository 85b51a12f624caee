/*
 * Holds one CoE init command: an object index and subindex, the data to write, the state
 * transitions it applies to and several flags. DeserializeXml builds a fresh instance from an
 * InitCmd XML element and keeps the constructor defaults for anything absent. SerializeToXml
 * writes the same fields back as attributes and child elements. The collection overload of
 * DeserializeXml appends one command for each node the iterator yields. Clone gives a copy whose
 * transition list and data array are separate from the original's.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.Linq;

namespace EcEniEngine
{
    internal class EcInfoCoEInitCommand : IEcInfoInitCommand
    {
        /// <summary>
        /// Marker for no slot. The constructor stores it in MdpSlotNo, and DeserializeXml compares
        /// the parsed Index, SubIndex and Ccs values against it to decide whether to report an ESI
        /// error.
        /// </summary>
        public const UInt32 InvalidSlot = 0xFFFFFFFF;

        public Boolean Fixed { get; set; }
        public Boolean CompleteAccess { get; set; }
        public UInt32 Ccs { get; set; }
        public List<EcTransitionType> Transition { get; set; }
        public UInt32 Index { get; set; }
        public Boolean DependOnSlot { get; set; }
        public Boolean DependOnSlotGroup	{ get; set; }
        public UInt32 SubIndex { get; set; }
        public Byte[] Data { get; set; }
        public String Comment { get; set; }

        public String DisplayName
        {
            get
            {
                // Index is shown as four upper-case hex digits and SubIndex as three decimal
                // digits, so Index 0x1C12 with SubIndex 1 gives "0x1C12:001".
                return string.Format("0x{0:X4}:{1:D3}", this.Index, this.SubIndex);
            }
        }
        
        public String Type
        {
            get
            {
                return "CoE";
            }
        }

        public UInt32 MdpSlotNo { get; set; }

        public EcInfoCoEInitCommand()
        {
            this.Transition = new List<EcTransitionType>();
            // Ccs starts at 1 and MdpSlotNo at InvalidSlot. DeserializeXml overwrites them only
            // when the Ccs element or the MdpSlotNo attribute is present, so these are the values
            // for absent input.
            this.Ccs = 1;
            this.MdpSlotNo = InvalidSlot;
        }

        internal EcInfoCoEInitCommand Clone()
        {
            // MemberwiseClone shares reference fields, so the list and the array are replaced with
            // copies below. Data is dereferenced, so it must be non-null here.
            EcInfoCoEInitCommand clone = (EcInfoCoEInitCommand)MemberwiseClone();
            clone.Transition = new List<EcTransitionType>(this.Transition);
            clone.Data = (Byte[])this.Data.Clone();
            return clone;
        }

        internal static void DeserializeXml(EcSerializationInfo serInfo, List<EcInfoCoEInitCommand> coeInitCmds, XPathNodeIterator coeInitCmdNodeIt)
        {
            while (coeInitCmdNodeIt.MoveNext())
            {
                coeInitCmds.Add(DeserializeXml(serInfo, coeInitCmdNodeIt.Current));
            }
        }

        internal static EcInfoCoEInitCommand DeserializeXml(EcSerializationInfo serInfo, XPathNavigator initCmdNode)
        {
            EcInfoCoEInitCommand result = new EcInfoCoEInitCommand();

            // An absent attribute comes back as the empty string, so each flag keeps its default
            // false unless the attribute is given.
            String attrCompleteAccess = initCmdNode.GetAttribute("CompleteAccess", "");
            if (attrCompleteAccess != String.Empty)
            {
                result.CompleteAccess = EcXmlUtility.ParseBoolean(serInfo, attrCompleteAccess);
            }

            String attrFixed = initCmdNode.GetAttribute("Fixed", "");
            if (attrFixed != String.Empty)
            {
                result.Fixed = EcXmlUtility.ParseBoolean(attrFixed);
            }

            String attrMdpSlotNo = initCmdNode.GetAttribute("MdpSlotNo", "");
            if (attrMdpSlotNo != String.Empty)
            {
                result.MdpSlotNo = EcXmlUtility.ParseUint(attrMdpSlotNo, null, null);
            }

            XPathNodeIterator transitionIt = initCmdNode.Select("Transition");
            while (transitionIt.MoveNext())
            {
                EcTransitionType transition = EcTransitionType.EUndef;
                // Each Transition element adds one entry, in document order, with EUndef passed to
                // the parser as the starting value.
                transition = EcTransitionTypeHelper.Parse(transition, transitionIt.Current.Value);
                result.Transition.Add(transition);
            }

            XPathNavigator indexNode = initCmdNode.SelectSingleNode("Index");
            // Index and Data are dereferenced without a null check, so the InitCmd element must
            // contain both. SubIndex, Comment and Ccs are optional.
            result.Index = EcXmlUtility.ParseHexInt(serInfo, indexNode);
            if (result.Index == EcInfoCoEInitCommand.InvalidSlot)
            {
                EcXmlUtility.ReportEsiError(serInfo, indexNode, "Mailbox.CoE.InitCmd.Index");
            }

            // DependOnSlot and DependOnSlotGroup are attributes of the Index element, not of
            // InitCmd, and SerializeToXml writes them back there.
            String attrDependOnSlot = indexNode.GetAttribute("DependOnSlot", "");
            if (attrDependOnSlot != String.Empty)
            {
                result.DependOnSlot = EcXmlUtility.ParseBoolean(serInfo, attrDependOnSlot);
            }

            String attrDependOnSlotGroup = indexNode.GetAttribute("DependOnSlotGroup", "");
            if (attrDependOnSlotGroup != String.Empty)
            {
                result.DependOnSlotGroup = EcXmlUtility.ParseBoolean(serInfo, attrDependOnSlotGroup);
            }

            XPathNavigator subIndexNode = initCmdNode.SelectSingleNode("SubIndex");
            if (subIndexNode != null)
            {
                result.SubIndex = EcXmlUtility.ParseHexInt(serInfo, subIndexNode);
                if (result.SubIndex == EcInfoCoEInitCommand.InvalidSlot)
                {
                    EcXmlUtility.ReportEsiError(serInfo, subIndexNode, "Mailbox.CoE.InitCmd.SubIndex");
                }
            }

            XPathNavigator dataNode = initCmdNode.SelectSingleNode("Data");
            result.Data = EcXmlUtility.ParseHexBinary(dataNode.Value);
                
            XPathNavigator commentNode = initCmdNode.SelectSingleNode("Comment");
            if (commentNode != null)
            {
                result.Comment = commentNode.Value;
            }

            XPathNavigator ccsNode = initCmdNode.SelectSingleNode("Ccs");
            if(ccsNode != null)
            {
                result.Ccs = EcXmlUtility.ParseHexInt(serInfo, ccsNode);
                if (result.Ccs == EcInfoCoEInitCommand.InvalidSlot)
                {
                    EcXmlUtility.ReportEsiError(serInfo, ccsNode, "Mailbox.CoE.InitCmd.Ccs");
                }
            }
            
            return result;
        }

        internal void SerializeToXml(XmlWriter writer)
        {
            writer.WriteStartElement("InitCmd");
            EcXmlUtility.WriteOptionalBoolAttr(writer, "CompleteAccess", this.CompleteAccess);
            // Fixed and MdpSlotNo are always written. Fixed uses Boolean.ToString text
            // ("True"/"False"). MdpSlotNo is written in decimal, even when it still holds
            // InvalidSlot (4294967295).
            writer.WriteAttributeString("Fixed", this.Fixed.ToString());
            writer.WriteAttributeString("MdpSlotNo", this.MdpSlotNo.ToString());

            foreach (EcTransitionType transition in this.Transition)
            {
                writer.WriteElementString("Transition", EcTransitionTypeHelper.GetName(transition));
            }

            writer.WriteStartElement("Index");
            EcXmlUtility.WriteOptionalBoolAttr(writer, "DependOnSlot", this.DependOnSlot);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "DependOnSlotGroup", this.DependOnSlotGroup);
            writer.WriteValue(EcXmlUtility.ToHexDec(this.Index));
            writer.WriteEndElement();
    
            writer.WriteElementString("SubIndex", this.SubIndex.ToString());
            writer.WriteElementString("Ccs", this.Ccs.ToString());
            writer.WriteElementString("Data", EcXmlUtility.ToHexBinary(this.Data));

            // A null or empty comment leaves out the Comment element entirely. Otherwise the text
            // goes into a CDATA section, so markup characters in it stay plain text.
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
