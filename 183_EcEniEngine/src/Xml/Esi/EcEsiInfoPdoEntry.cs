using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using DraneZa;

namespace EcEniEngine.Xml.Esi
{
    public class EcEsiInfoPdoEntry
    {
        public override string ToString()
        {
            return Name + " (" + BitLen + ")";
        }
        /// <summary>
        /// Shallow copy: the strings are shared with the original.
        /// </summary>
        internal EcEsiInfoPdoEntry Clone()
        {
            return (EcEsiInfoPdoEntry)this.MemberwiseClone();
        }

        internal static EcEsiInfoPdoEntry DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator pdoEntryNode)
        {
            EcEsiInfoPdoEntry entryInfo = new EcEsiInfoPdoEntry();

            XPathNavigator node;
            XPathNavigator child;

            // Index

            node = pdoEntryNode.SelectSingleNode("Index");

            // The slot attributes are read before the value so they are kept even when the index
            // fails to parse.
            string dependOnSlotStr = node.GetAttribute("DependOnSlot", "");
            if (dependOnSlotStr != string.Empty)
            {
                entryInfo.DependOnSlot = EcXmlUtility.ParseBoolean(serInfo, dependOnSlotStr);
            }
            string dependOnSlotGroupStr = node.GetAttribute("DependOnSlotGroup", "");
            if (dependOnSlotGroupStr != string.Empty)
            {
                entryInfo.DependOnSlotGroup = EcXmlUtility.ParseBoolean(serInfo, dependOnSlotGroupStr);
            }

            entryInfo.Index = EcXmlUtility.ParseHexInt(serInfo, node);
            // uint.MaxValue is the parse failure marker; the entry is still returned with that
            // index.
            if (entryInfo.Index == uint.MaxValue)
                EcXmlUtility.ReportEsiError(serInfo, node, "Entry.Index");

            // SubIndex

            node = pdoEntryNode.SelectSingleNode("SubIndex");
            if (node != null)
            {
                entryInfo.Subindex = EcXmlUtility.ParseHexInt(serInfo, node);

                {
                    uint? i = entryInfo.Subindex;
                    uint u = uint.MaxValue;

                    // Only a present SubIndex that failed to parse is reported. A missing element
                    // leaves Subindex null.
                    if (i.GetValueOrDefault() == u && i.HasValue)
                        EcXmlUtility.ReportEsiError(serInfo, node, "Entry.SubIndex");
                }
            }

            // BitLen

            node = pdoEntryNode.SelectSingleNode("BitLen");
            entryInfo.BitLen = EcXmlUtility.ParseUint(serInfo, node);

            // Optional for padding

            if (entryInfo.Index != 0)
            {
                // Name

                node = pdoEntryNode.SelectSingleNode("Name");
                if (node == null)
                {
                    EcXmlUtility.ReportEsiError(serInfo, pdoEntryNode, "Entry.Name (Missing)");
                    // "?" stands in for a missing name so later use gets a non-null string.
                    entryInfo.Name = new EcEsiText("?");
                }
                else
                {
                    entryInfo.Name = EcXmlUtility.ParseMultiLangText(pdoEntryNode, "Name");
                }
            }

            // Comment

            node = pdoEntryNode.SelectSingleNode("Comment");
            if (node != null)
            {
                entryInfo.Comment = node.Value;
            }

            // CustomProcessVariableName

            node = pdoEntryNode.SelectSingleNode("CustomProcessVariableName");
            if (node != null)
            {
                entryInfo.CustomProcessVariableName = node.Value;
            }

            // RootVarName

            node = pdoEntryNode.SelectSingleNode("RootVarName");
            if (node != null)
            {
                entryInfo.RootVarName = node.Value;
            }

            // Optional for padding

            if (entryInfo.Index != 0)
            {
                // DataType

                child = pdoEntryNode.SelectSingleNode("DataType");
                if (child == null)
                {
                    EcXmlUtility.ReportEsiError(serInfo, pdoEntryNode, "Entry.DataType (Missing)");
                }
                else
                {
                    string dScaleStr = child.GetAttribute("DScale", "");
                    if (dScaleStr != string.Empty)
                    {
                        entryInfo.DScale = dScaleStr;
                    }

                    string swapDataStr = child.GetAttribute("SwapData", "");
                    if (swapDataStr != string.Empty)
                    {
                        entryInfo.SwapData = entryInfo.SwapData.Parse(swapDataStr);
                    }

                    // An empty DataType element is stored as null rather than as an empty string.
                    entryInfo.Datatype = (string.IsNullOrEmpty(child.Value)) ? null : child.Value;
                }
            }

            return entryInfo;
        }

        internal void SerializeToXml(XmlWriter writer)
        {
            writer.WriteStartElement("Entry");

            writer.WriteStartElement("Index");
            EcXmlUtility.WriteOptionalBoolAttr(writer, "DependOnSlot", DependOnSlot);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "DependOnSlotGroup", DependOnSlotGroup);
            writer.WriteValue(EcXmlUtility.ToHexDec(Index));
            writer.WriteEndElement();

            // The subindex of a padding entry is never written back, even if it was read.
            if ((Subindex != null) && (Index != 0))
            {
                writer.WriteElementString("SubIndex", Subindex.ToString());
            }

            writer.WriteElementString("BitLen", BitLen.ToString());

            if (Index != 0)
            {
                EcXmlUtility.WriteMultiLangText(writer, "Name", Name);
            }

            if (Comment != null)
            {
                writer.WriteStartElement("Comment");
                writer.WriteCData(Comment);
                writer.WriteEndElement();
            }

            if (CustomProcessVariableName != null)
            {
                writer.WriteStartElement("CustomProcessVariableName");
                writer.WriteCData(CustomProcessVariableName);
                writer.WriteEndElement();
            }

            if (RootVarName != null)
            {
                writer.WriteStartElement("RootVarName");
                writer.WriteCData(RootVarName);
                writer.WriteEndElement();
            }

            if (Index != 0)
            {
                writer.WriteStartElement("DataType");
                if (DScale != null)
                {
                    writer.WriteAttributeString("DScale", DScale);
                }
                // ENoSwap is the default and is left out, matching the reader treating an absent
                // attribute as ENoSwap.
                if (SwapData != EcEsiPdoEntrySwapDataType.ENoSwap)
                {
                    writer.WriteAttributeString("SwapData", SwapData.GetName());
                }
                writer.WriteString(Datatype);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        public string DScale
        {
            get; set;
        }

        public EcEsiPdoEntrySwapDataType SwapData
        {
            get; set;
        }

        public EcEsiText Name
        {
            get; set;
        }

        public string CustomProcessVariableName
        {
            get; set;
        }

        public bool DependOnSlot
        {
            get; set;
        }

        public bool DependOnSlotGroup
        {
            get; set;
        }

        public uint Index
        {
            get; set;
        }

        public uint? Subindex
        {
            get; set;
        }

        public uint BitLen
        {
            get; set;
        }

        public string Comment
        {
            get; set;
        }

        public string Datatype
        {
            get; set;
        }

        public string RootVarName
        {
            get; set;
        }

        public uint SortingOrder
        {
            get; set;
        }
    }
}
