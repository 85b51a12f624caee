/*
 * Holds object-dictionary data types, enum constants, complex-type subitems, PDO exclusions, PDO
 * entries and profile-number conversions used when building configuration data from ESI input.
 * Data comes in through the DeserializeXml methods, which either copy values from ESI node objects
 * or read child elements through an XPathNavigator, and goes out through SerializeToXml methods
 * writing to an XmlWriter. In a PDO entry, Index works as a switch: zero marks padding, and then
 * Name and DataType are neither read nor written. Parse problems are passed to
 * EcXmlUtility.ReportEsiError, and reading goes on with whatever value was produced rather than
 * stopping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using DraneZa;
namespace EcEniEngine.EniGenerator
{
    using EcEniEngine.Xml.Esi;

    /// <summary>
    /// Abstract base whose read and write hooks are empty, so only derived types give them
    /// behaviour. Properties is created in the constructor and its setter is private, so callers
    /// fill that list rather than replace it.
    /// </summary>
    internal abstract class EcInfoOdDataType
    {
        protected EcInfoOdDataType(EcInfoOd od)
        {
            Od = od;
            Properties = new List<EcInfoOdProperty>();
        }

        public EcInfoOd Od
        {
            get; set;
        }

        public string Name
        {
            get; set;
        }

        public uint BitSize
        {
            get; set;
        }

        public List<EcInfoOdProperty> Properties
        {
            get; private set;
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// The base version reads nothing, so a derived type that does not override it keeps only
        /// what its constructor set.
        /// </summary>
        public virtual void DeserializeXml(EcSerializationInfo serInfo, EcEsiInfoOdDataType dtNode)
        {
        }

        public virtual void SerializeToXml(XmlWriter writer)
        {
        }
    }

    internal class EcInfoOdDataTypeEnumConstant
    {
        public string Text;
        public int Enum;

        public override string ToString()
        {
            return Text;
        }

        public void DeserializeXml(EcSerializationInfo serInfo, EcEsiInfoOdDataTypeEnumConstant eiNode)
        {
            // The method returns early, with both fields unchanged, whenever AssertArgument yields
            // true for this null check.
            if (Logger.InternalError.AssertArgument(serInfo != null && eiNode != null, "DeserializeXml: serInfo or eiNode is null!"))
                return;

            // Text is resolved through EcEsiText.Get with the serialization context rather than
            // copied straight from the node; Enum is copied as is.
            Text = EcEsiText.Get(serInfo, eiNode.Text);
            Enum = eiNode.Enum;
        }

        public void SerializeToXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null!"))
                return;

            // Writes one EnumInfo element holding Text and then Enum, for example Text "Off" and
            // Enum 0 give <EnumInfo><Text>Off</Text><Enum>0</Enum></EnumInfo>.
            writer.WriteStartElement("EnumInfo");
            writer.WriteElementString("Text", Text);
            writer.WriteElementString("Enum", Enum.ToString());
            writer.WriteEndElement();
        }
    }

    internal class EcInfoOdDataTypeSubItem
    {
        public EcInfoOdDataTypeSubItem(EcInfoOdDataTypeComplex dt)
        {
            Parent = dt;
        }

        public EcInfoOdDataTypeComplex Parent
        {
            get; set;
        }

        /// <summary>
        /// Nullable, so a subitem whose node carries no subindex keeps null here after
        /// DeserializeXml.
        /// </summary>
        public uint? SubIndex
        {
            get; set;
        }

        public string Name
        {
            get; set;
        }

        public EcInfoOdDataType Type
        {
            get; set;
        }

        public string TypeName
        {
            get; set;
        }

        public uint BitSize
        {
            get; set;
        }

        public uint BitOffs
        {
            get; set;
        }

        public EcInfoOdFlags Flags
        {
            get; set;
        }

        public byte[] Data
        {
            get; set;
        }

        public override string ToString()
        {
            return Name;
        }

        public void DeserializeXml(EcSerializationInfo serInfo, EcEsiInfoOdDataTypeSubItem subitemNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null && subitemNode != null, "DeserializeXml: serInfo or subitemNode is null!"))
                return;

            SubIndex = subitemNode.SubIndex;
            Name = subitemNode.Name;
            TypeName = subitemNode.TypeName;
            // BitSize is not taken over but is written on serialize, so it keeps whatever value was
            // assigned elsewhere, 0 by default.
            BitOffs = subitemNode.BitOffs;
            // Flags is replaced only when the node has flags; otherwise the earlier value stays,
            // which for a new instance is null.
            if (subitemNode.Flags != null)
            {
                Flags = new EcInfoOdFlags();
                Flags.DeserializeXml(serInfo, subitemNode.Flags);
            }
        }

    }

    class EcInfoPdoExclude
    {
        public uint Index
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

        /// <summary>
        /// MemberwiseClone copies all three value-type properties, so the copy can be changed
        /// without affecting the original.
        /// </summary>
        public EcInfoPdoExclude Clone()
        {
            return (EcInfoPdoExclude)this.MemberwiseClone();
        }
    }

    class EcInfoPdoEntry
    {
        public override string ToString()
        {
            return Name + " (" + BitLen + ")";
        }
        /// <summary>
        /// Shallow copy: strings and value types end up independent, but the Dependency object is
        /// shared between the original and the clone.
        /// </summary>
        internal EcInfoPdoEntry Clone()
        {
            return (EcInfoPdoEntry)this.MemberwiseClone();
        }

        /// <summary>
        /// Builds a new entry from the Index, SubIndex, BitLen, Name, Comment,
        /// CustomProcessVariableName, RootVarName and DataType children of pdoEntryNode, reporting
        /// bad or missing values instead of throwing.
        /// </summary>
        internal static EcInfoPdoEntry DeserializeXml(EcSerializationInfo serInfo, XPathNavigator pdoEntryNode)
        {
            EcInfoPdoEntry entryInfo = new EcInfoPdoEntry();

            XPathNavigator node;
            XPathNavigator child;

            // Index

            node = pdoEntryNode.SelectSingleNode("Index");

            // XPathNavigator.GetAttribute returns an empty string for a missing attribute, so the
            // empty test means the attribute is absent and the flag stays false.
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

            // uint.MaxValue is the failure value checked after ParseHexInt; the error is reported,
            // but that value is still kept as the Index.
            entryInfo.Index = EcXmlUtility.ParseHexInt(serInfo, node);
            if (entryInfo.Index == uint.MaxValue)
                EcXmlUtility.ReportEsiError(serInfo, node, "Entry.Index");

            // SubIndex

            node = pdoEntryNode.SelectSingleNode("SubIndex");
            if (node != null)
            {
                // Subindex stays null when there is no SubIndex element, and SerializeToXml then
                // leaves SubIndex out.
                entryInfo.Subindex = EcXmlUtility.ParseHexInt(serInfo, node);

                {
                    uint? i = entryInfo.Subindex;
                    uint u = uint.MaxValue;

                    // Same uint.MaxValue failure check as for Index; HasValue makes sure a null
                    // Subindex, whose default is 0, is never reported.
                    if (i.GetValueOrDefault() == u && i.HasValue)
                        EcXmlUtility.ReportEsiError(serInfo, node, "Entry.SubIndex");
                }
            }

            // BitLen

            node = pdoEntryNode.SelectSingleNode("BitLen");
            // BitLen is kept for padding entries as well, since padding still takes up its bit
            // length.
            entryInfo.BitLen = EcXmlUtility.ParseUint(serInfo, node);

            // Optional for padding

            if (entryInfo.Index != 0)
            {
                // Name

                node = pdoEntryNode.SelectSingleNode("Name");
                // Only for non-padding entries (Index not 0): a missing Name is reported and
                // replaced by "?", so a Name element is still written later.
                if (node == null)
                {
                    EcXmlUtility.ReportEsiError(serInfo, pdoEntryNode, "Entry.Name (Missing)");
                    entryInfo.Name = "?";
                }
                else
                {
                    entryInfo.Name = node.Value;
                }
            }

            // Comment

            node = pdoEntryNode.SelectSingleNode("Comment");
            if (node != null)
            {
                // Comment, CustomProcessVariableName and RootVarName stay null when absent, and
                // SerializeToXml tests for null to skip writing them.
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
                // A missing DataType is reported, and Datatype, DScale and SwapData keep their
                // default values.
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
                        // Parse is called as an extension on the current value, and its result
                        // replaces SwapData.
                        entryInfo.SwapData = entryInfo.SwapData.Parse(swapDataStr);
                    }

                    // Empty element text is stored as null, so an empty DataType and one with no
                    // text read the same.
                    entryInfo.Datatype = (string.IsNullOrEmpty(child.Value)) ? null : child.Value;
                }
            }

            return entryInfo;
        }

        /// <summary>
        /// Writes the children in the same order DeserializeXml reads them; Index is always
        /// written, while SubIndex, Name and DataType are written only for non-padding entries.
        /// </summary>
        internal void SerializeToXml(XmlWriter writer)
        {
            writer.WriteStartElement("Entry");

            writer.WriteStartElement("Index");
            EcXmlUtility.WriteOptionalBoolAttr(writer, "DependOnSlot", DependOnSlot);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "DependOnSlotGroup", DependOnSlotGroup);
            writer.WriteValue(EcXmlUtility.ToHexDec(Index));
            writer.WriteEndElement();

            // SubIndex is left out for padding entries even when a value is set, and also when
            // none was parsed.
            if ((Subindex != null) && (Index != 0))
            {
                writer.WriteElementString("SubIndex", Subindex.ToString());
            }

            writer.WriteElementString("BitLen", BitLen.ToString());

            if (Index != 0)
            {
                writer.WriteElementString("Name", Name);
            }

            // Comment, CustomProcessVariableName and RootVarName are each wrapped in CDATA, so
            // their text is written without escaping.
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
                // The SwapData attribute is written only when it differs from ENoSwap, using its
                // GetName form.
                if (SwapData != EcPdoEntrySwapDataType.ENoSwap)
                {
                    writer.WriteAttributeString("SwapData", SwapData.GetName());
                }
                writer.WriteString(Datatype);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Dependency is neither read nor written by this class's XML methods, so it does not pass
        /// through them.
        /// </summary>
        public EcDependencyPdoEntry Dependency
        {
            get; set;
        }
        public string DScale
        {
            get; set;
        }

        public EcPdoEntrySwapDataType SwapData
        {
            get; set;
        }

        public string Name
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

        public bool? EnabledForExport { get; set; }

        public bool IsInWatchlist { get; set; }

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

    static class EcInfoProfileNoHelper
    {
        /// <summary>
        /// ECia402 maps to "402" and EMdp5001 to "5001"; every other value, including ENoProfile,
        /// maps to "0".
        /// </summary>
        public static string GetName(this EcInfoProfileId input)
        {
            switch (input)
            {
                case EcInfoProfileId.ECia402:
                    return "402";
                case EcInfoProfileId.EMdp5001:
                    return "5001";
                default:
                    break;
            }
            return "0";
        }
        /// <summary>
        /// The input value is ignored; only the string is used, so "402" gives ECia402, "5001"
        /// gives EMdp5001, and any other number gives ENoProfile, which GetName then turns into
        /// "0".
        /// </summary>
        public static EcInfoProfileId Parse(this EcInfoProfileId input, string value)
        {
            EcInfoProfileId output = EcInfoProfileId.ENoProfile;
            switch (EcXmlUtility.ParseUint(value))
            {
                case 402:
                    output = EcInfoProfileId.ECia402;
                    break;
                case 5001:
                    output = EcInfoProfileId.EMdp5001;
                    break;
                default:
                    break;
            }
            return output;
        }
    }
}
