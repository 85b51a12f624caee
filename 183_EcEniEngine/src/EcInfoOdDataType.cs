using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using DraneZa;
namespace EcEniEngine
{
    /// <summary>
    /// Data types keyed by name. SortedDictionary keeps them in ordinal name order, and a duplicate
    /// name makes Add throw.
    /// </summary>
    public class EcInfoOdDataTypeMap : SortedDictionary<string, EcInfoOdDataType>
    {
        public EcInfoOdDataTypeMap():base()
        {
        }

        /// <summary>
        /// Shallow copy: the new map shares the same data type instances as the source.
        /// </summary>
        public EcInfoOdDataTypeMap(EcInfoOdDataTypeMap copy):base(copy)
        {
        }
    }

    /// <summary>
    /// Base of object dictionary data types. The base serialize and deserialize do nothing, so a
    /// subclass that does not override them reads and writes nothing.
    /// </summary>
    public abstract class EcInfoOdDataType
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

        public virtual void DeserializeXml(EcSerializationInfo serInfo, XPathNavigator dtNode)
        {
        }

        public virtual void SerializeToXml(XmlWriter writer)
        {
        }
    }

    public class EcInfoOdDataTypeEnumConstant
    {
        public string Text;
        public int Enum;

        public override string ToString()
        {
            return Text;
        }

        public void DeserializeXml(EcSerializationInfo serInfo, XPathNavigator eiNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null && eiNode != null, "DeserializeXml: serInfo or eiNode is null!"))
                return;

            XPathNavigator node;

            node = eiNode.SelectSingleNode("Text");
            Text = node.Value;

            node = eiNode.SelectSingleNode("Enum");
            Enum = EcXmlUtility.ParseInt(serInfo, node);
        }

        public void SerializeToXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null!"))
                return;

            writer.WriteStartElement("EnumInfo");
            writer.WriteElementString("Text", Text);
            writer.WriteElementString("Enum", Enum.ToString());
            writer.WriteEndElement();
        }
    }

    public class EcInfoOdDataTypeEnum : EcInfoOdDataType
    {
        public EcInfoOdDataTypeEnum(EcInfoOd od):base(od)
        {
            Constants = new List<EcInfoOdDataTypeEnumConstant>();
        }

        public string BaseTypeName
        {
            get; set;
        }

        public List<EcInfoOdDataTypeEnumConstant> Constants
        {
            get; private set;
        }

        public override void DeserializeXml(EcSerializationInfo serInfo, XPathNavigator dtNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null && dtNode != null, "DeserializeXml: serInfo or dtNode is null!"))
                return;

            // Name, BitSize and properties are read by the shared simple-type reader before the
            // enum-specific children.
            EcInfoOdDataTypeSimple.DeserializeXml(serInfo, this, dtNode);

            XPathNavigator node;

            node = dtNode.SelectSingleNode("BaseType");
            if (node != null)
            {
                BaseTypeName = node.Value;
            }

            XPathNodeIterator ei = dtNode.Select("EnumInfo");
            while (ei.MoveNext())
            {
                EcInfoOdDataTypeEnumConstant constant = new EcInfoOdDataTypeEnumConstant();
                constant.DeserializeXml(serInfo, ei.Current);

                Constants.Add(constant);
            }
        }

        public override void SerializeToXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null!"))
                return;

            writer.WriteStartElement("DataType");

            writer.WriteElementString("Name", Name);
            // BaseType is written only when it was present on read, so a round trip keeps its
            // absence.
            if (BaseTypeName != null)
            {
                writer.WriteElementString("BaseType", BaseTypeName);
            }
            writer.WriteElementString("BitSize", BitSize.ToString());

            // Constants are written in list order, which is document order from deserialization.
            foreach (EcInfoOdDataTypeEnumConstant constant in Constants)
            {
                constant.SerializeToXml(writer);
            }

            EcInfoOdDataTypeSimple.SerializeProperties(writer, Properties);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// One member of a complex data type. SubIndex is null when the XML has no SubIdx element.
    /// </summary>
    public class EcInfoOdDataTypeSubItem
    {
        public EcInfoOdDataTypeSubItem(EcInfoOdDataTypeComplex dt)
        {
            Parent = dt;
        }

        public EcInfoOdDataTypeComplex Parent
        {
            get; set;
        }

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

        public void DeserializeXml(EcSerializationInfo serInfo, XPathNavigator subitemNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null && subitemNode != null, "DeserializeXml: serInfo or subitemNode is null!"))
                return;

            XPathNavigator node;

            node = subitemNode.SelectSingleNode("SubIdx");
            if (node != null)
            {
                SubIndex = EcXmlUtility.ParseHexInt(serInfo, node);
            }

            node = subitemNode.SelectSingleNode("Name");
            Name = node.Value;

            node = subitemNode.SelectSingleNode("Type");
            TypeName = node.Value;

            // BitSize is not read here but is written on serialize, so it keeps whatever value was
            // assigned elsewhere, 0 by default.
            node = subitemNode.SelectSingleNode("BitOffs");
            BitOffs = EcXmlUtility.ParseUint(serInfo, node);

            node = subitemNode.SelectSingleNode("Flags");
            if (node != null)
            {
                Flags = new EcInfoOdFlags();
                Flags.DeserializeXml(serInfo, node);
            }
        }

        public void SerializeToXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null!"))
                return;

            writer.WriteStartElement("SubItem");

            if (SubIndex.HasValue)
            {
                // Written as a decimal string although it was read with the hex parser.
                writer.WriteElementString("SubIdx", SubIndex.ToString());
            }

            writer.WriteElementString("Name", Name);
            writer.WriteElementString("Type", TypeName);
            writer.WriteElementString("BitSize", BitSize.ToString());
            writer.WriteElementString("BitOffs", BitOffs.ToString());

            if (Flags != null)
            {
                Flags.SerializeToXml(writer);
            }

            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Keys are subindices or synthetic keys from 0x10000 up, so iteration is in ascending subindex
    /// order.
    /// </summary>
    public class EcInfoOdDataTypeSubItemMap : SortedDictionary<uint, EcInfoOdDataTypeSubItem>
    {
        public EcInfoOdDataTypeSubItemMap():base()
        {
        }
    }

    public class EcInfoOdDataTypeComplex : EcInfoOdDataType
    {
        public EcInfoOdDataTypeComplex(EcInfoOd od):base(od)
        {
            SubItems = new EcInfoOdDataTypeSubItemMap();
        }

        public EcInfoOdDataTypeSubItemMap SubItems
        {
            get; private set;
        }

        public override void DeserializeXml(EcSerializationInfo serInfo, XPathNavigator dtNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null && dtNode != null, "DeserializeXml: serInfo or dtNode is null!"))
                return;

            EcInfoOdDataTypeSimple.DeserializeXml(serInfo, this, dtNode);

            XPathNodeIterator si = dtNode.Select("SubItem");

            // Subitems without a SubIdx get synthetic keys starting at 0x10000, above any 16-bit
            // subindex, so they sort after explicit ones in file order. The counter advances for
            // every subitem, explicit or not.
            uint lastIndex = 0x10000;

            while (si.MoveNext())
            {
                EcInfoOdDataTypeSubItem subItem = new EcInfoOdDataTypeSubItem(this);
                subItem.DeserializeXml(serInfo, si.Current);

                // Create dictionary key. Use auto generated number when no subIdx available.

                uint key;
                {
                    uint? k = subItem.SubIndex;
                    // An explicit subindex wins over the synthetic counter. If an explicit SubIdx
                    // is itself 0x10000 or higher it can collide with a synthetic key and is then
                    // reported as a duplicate.
                    key = k.HasValue ? k.GetValueOrDefault() : lastIndex;
                }

                // Double subidx?

                if (SubItems.ContainsKey(key))
                {
                    EcXmlUtility.ReportEsiError(serInfo, si.Current, "Dictionary.DataTypes.DataType.SubIdx");
                    return;
                }

                SubItems.Add(key, subItem);

                ++lastIndex;
            }
        }

        public override void SerializeToXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null!"))
                return;

            writer.WriteStartElement("DataType");

            writer.WriteElementString("Name", Name);
            writer.WriteElementString("BitSize", BitSize.ToString());

            // Subitems are written in key order, not in the order they appeared in the source.
            foreach (var kv in SubItems)
            {
                kv.Value.SerializeToXml(writer);
            }

            EcInfoOdDataTypeSimple.SerializeProperties(writer, Properties);
            writer.WriteEndElement();
        }
    }

    static class EcPdoEntrySwapDataTypeHelper
    {
        /// <summary>
        /// Unknown values map to "??", which Parse does not accept back and turns into ENoSwap.
        /// </summary>
        public static string GetName(this EcPdoEntrySwapDataType input)
        {
            switch (input)
            {
                case EcPdoEntrySwapDataType.ESwapHbLb:
                    return "Swap_HB_LB";
                case EcPdoEntrySwapDataType.ESwapHwLw:
                    return "Swap_HW_LW";
                case EcPdoEntrySwapDataType.ESwapBoth:
                    return "Swap_HB_LB_HW_LW";
                default:
                    return "??";
            }
        }
        /// <summary>
        /// The receiver is ignored; any unrecognized string, including a case variant, yields
        /// ENoSwap.
        /// </summary>
        public static EcPdoEntrySwapDataType Parse(this EcPdoEntrySwapDataType input, string value)
        {
            switch (value)
            {
                case "Swap_HB_LB":
                    return EcPdoEntrySwapDataType.ESwapHbLb;
                case "Swap_HW_LW":
                    return EcPdoEntrySwapDataType.ESwapHwLw;
                case "Swap_HB_LB_HW_LW":
                    return EcPdoEntrySwapDataType.ESwapBoth;
                default:
                    break;
            }
            return EcPdoEntrySwapDataType.ENoSwap;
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
        /// MemberwiseClone is sufficient because all fields are value types.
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
        /// Shallow copy: Dependency and the strings are shared with the original.
        /// </summary>
        internal EcInfoPdoEntry Clone()
        {
            return (EcInfoPdoEntry)this.MemberwiseClone();
        }

        internal static EcInfoPdoEntry DeserializeXml(EcSerializationInfo serInfo, XPathNavigator pdoEntryNode)
        {
            EcInfoPdoEntry entryInfo = new EcInfoPdoEntry();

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
                writer.WriteElementString("Name", Name);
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
                if (SwapData != EcPdoEntrySwapDataType.ENoSwap)
                {
                    writer.WriteAttributeString("SwapData", SwapData.GetName());
                }
                writer.WriteString(Datatype);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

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

    class EcInfoPdo
    {
        public override string ToString()
        {
            return "Sm" + Sm + ", '" + Name + "', " + Type + ", BitLen " + BitLen;
        }

        /// <summary>
        /// Returns at most 1 because of the break: it reports whether any counted PDO uses smIdx,
        /// not how many. On a virtual sync manager, virtual PDOs are skipped; otherwise zero-length
        /// PDOs are skipped.
        /// </summary>
        internal static uint CountPdoBySm(List<EcInfoPdo> pdoList, EcInfoSyncManager sm, uint smIdx)
        {
            uint count = 0;

            foreach (EcInfoPdo pdo in pdoList)
            {
                // Null counts as not virtual on both the sync manager and the PDO.
                if (sm.Virtual != null && sm.Virtual.Value)
                {
                    if (pdo.Virtual != null && pdo.Virtual.Value)
                        continue;
                }
                else
                {
                    if (pdo.BitLen == 0)
                        continue;
                }

                {
                    uint? i = pdo.Sm;
                    uint u = smIdx;

                    if (i.GetValueOrDefault() == u && i.HasValue)
                    {
                        ++count;
                        break;
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Calc byte length of given Pdos
        /// </summary>
        /// <param name="pdoList">pdo list</param>
        /// <param name="smIdx">Sm index</param>
        /// <returns>byte length</returns>
        internal static uint CalcByteLength(List<EcInfoPdo> pdoList, uint smIdx)
        {
            uint bitLen = 0;

            if (pdoList == null)
                return bitLen;

            foreach (EcInfoPdo pdo in pdoList)
            {
                {
                    uint? i = pdo.Sm;
                    uint u = smIdx;

                    // PDOs with no Sm never match, not even smIdx 0.
                    if (i.GetValueOrDefault() == u && i.HasValue)
                    {
                        bitLen += pdo.BitLen;
                    }
                }
            }

            // Bits are summed over all PDOs before rounding. For example, 12 + 8 bits = 20 bits,
            // assuming ByteAlignUp rounds up to a multiple of 8, gives 24 bits = 3 bytes.
            return EcDependencyProcessImage.ByteAlignUp(bitLen) / 8;
        }

        /// <summary>
        /// Builds one EcInfoPdo per node, all of the given type. Absent attributes leave the
        /// defaults: Fixed false, the nullables null.
        /// </summary>
        internal static List<EcInfoPdo> DeserializeXml(EcSerializationInfo serInfo, EcPdoType type, XPathNodeIterator pdoNodeIt)
        {
            List<EcInfoPdo> pdos = new List<EcInfoPdo>();

            while (pdoNodeIt.MoveNext())
            {
                EcInfoPdo pdoInfo = new EcInfoPdo(type);

                XPathNavigator node;

                // Fixed

                string fixedStr = pdoNodeIt.Current.GetAttribute("Fixed", "");
                if (fixedStr != string.Empty)
                {
                    pdoInfo.Fixed = EcXmlUtility.ParseBoolean(serInfo, fixedStr);
                }

                // Mandatory

                string mandatoryStr = pdoNodeIt.Current.GetAttribute("Mandatory", "");
                if (mandatoryStr != string.Empty)
                {
                    pdoInfo.Mandatory = EcXmlUtility.ParseBoolean(serInfo, mandatoryStr);
                }

                // Virtual

                string virtualStr = pdoNodeIt.Current.GetAttribute("Virtual", "");
                if (virtualStr != string.Empty)
                {
                    pdoInfo.Virtual = EcXmlUtility.ParseBoolean(serInfo, virtualStr);
                }

                // Sm

                string smIdxStr = pdoNodeIt.Current.GetAttribute("Sm", "");
                if (smIdxStr != string.Empty)
                {
                    pdoInfo.Sm = EcXmlUtility.ParseUint(smIdxStr, serInfo, pdoNodeIt.Current);
                    {
                        uint? i = pdoInfo.Sm;
                        uint u = uint.MaxValue;

                        // An unparsable Sm is reported but kept as uint.MaxValue, so it matches no
                        // real sync manager index.
                        if (i.GetValueOrDefault() == u && i.HasValue)
                            EcXmlUtility.ReportEsiError(serInfo, pdoNodeIt.Current, "PdoType.Sm");
                    }
                }

                // Su

                string suIdxStr = pdoNodeIt.Current.GetAttribute("Su", "");
                if (suIdxStr != string.Empty)
                {
                    pdoInfo.Su = EcXmlUtility.ParseUint(suIdxStr, serInfo, pdoNodeIt.Current);
                    {
                        uint? i = pdoInfo.Su;
                        uint u = uint.MaxValue;

                        if (i.GetValueOrDefault() == u && i.HasValue)
                            EcXmlUtility.ReportEsiError(serInfo, pdoNodeIt.Current, "PdoType.Su");
                    }
                }

                // OsFac

                string osFacStr = pdoNodeIt.Current.GetAttribute("OSFac", "");
                if (osFacStr != string.Empty)
                {
                    // OSFac and OSIndexInc use the parser without error reporting, so bad values
                    // are not reported here.
                    pdoInfo.OsFac = EcXmlUtility.ParseInt(osFacStr);
                }

                // OsIndexInc

                string offsetIncStr = pdoNodeIt.Current.GetAttribute("OSIndexInc", "");
                if (offsetIncStr != string.Empty)
                {
                    pdoInfo.OsIndexInc = EcXmlUtility.ParseInt(offsetIncStr);
                }

                // OverwrittenByModule (legacy)

                string overwrittenByModuleStr = pdoNodeIt.Current.GetAttribute("OverwrittenByModule", "");
                if (overwrittenByModuleStr != string.Empty)
                {
                    pdoInfo.OverwrittenByModule = EcXmlUtility.ParseBoolean(serInfo, overwrittenByModuleStr);
                }

                // Index

                node = pdoNodeIt.Current.SelectSingleNode("Index");
                pdoInfo.Index = EcXmlUtility.ParseHexInt(serInfo, node);

                string dependOnSlotStr = node.GetAttribute("DependOnSlot", "");
                if (dependOnSlotStr != string.Empty)
                {
                    pdoInfo.DependOnSlot = EcXmlUtility.ParseBoolean(serInfo, dependOnSlotStr);
                }
                string dependOnSlotGroupStr = node.GetAttribute("DependOnSlotGroup", "");
                if (dependOnSlotGroupStr != string.Empty)
                {
                    pdoInfo.DependOnSlotGroup = EcXmlUtility.ParseBoolean(serInfo, dependOnSlotGroupStr);
                }

                // Name

                pdoInfo.Name = EcXmlUtility.ParseMultiLangText(serInfo, pdoNodeIt.Current, "Name");

                // Exclude

                pdoInfo.Exclude = new List<EcInfoPdoExclude>();
                XPathNodeIterator pei = pdoNodeIt.Current.Select("Exclude");

                while (pei.MoveNext())
                {
                    bool ds = false;

                    string dependOnSlotStr2 = pei.Current.GetAttribute("DependOnSlot", "");
                    if (dependOnSlotStr2 != string.Empty)
                    {
                        ds = EcXmlUtility.ParseBoolean(serInfo, dependOnSlotStr2);
                    }

                    bool dsg = false;

                    string dependOnSlotGroupStr2 = pei.Current.GetAttribute("DependOnSlotGroup", "");
                    if (dependOnSlotGroupStr2 != string.Empty)
                    {
                        dsg = EcXmlUtility.ParseBoolean(serInfo, dependOnSlotGroupStr2);
                    }

                    uint excludeIdx = EcXmlUtility.ParseHexInt(serInfo, pei.Current);
                    // An unparsable exclude is reported and skipped, not added to the list.
                    if (excludeIdx == uint.MaxValue)
                    {
                        EcXmlUtility.ReportEsiError(serInfo, pei.Current, "PdoType.Exclude");
                        continue;
                    }

                    EcInfoPdoExclude pdoExcl = new EcInfoPdoExclude() { Index = excludeIdx, DependOnSlot = ds, DependOnSlotGroup = dsg };
                    pdoInfo.Exclude.Add(pdoExcl);
                }

                // Entries

                pdoInfo.PdoEntries = new List<EcInfoPdoEntry>();
                XPathNodeIterator ei = pdoNodeIt.Current.Select("Entry");

                while (ei.MoveNext())
                {
                    EcInfoPdoEntry entryInfo = EcInfoPdoEntry.DeserializeXml(serInfo, ei.Current);
                    pdoInfo.PdoEntries.Add(entryInfo);
                }

                // ExcludedSm

                XPathNodeIterator esi = pdoNodeIt.Current.Select("ExcludedSm");

                while (esi.MoveNext())
                {
                    // ExcludedSm values are decimal, unlike the hex-parsed indices.
                    uint sm = EcXmlUtility.ParseUint(serInfo, esi.Current);
                    pdoInfo.ExcludedSm.Add(sm);
                }

                pdos.Add(pdoInfo);
            }

            return pdos;
        }

        public int? OsFac
        {
            get; set;
        }

        public int? OsIndexInc
        {
            get; set;
        }

        public EcInfoPdo(EcPdoType type)
        {
            Type = type;
            PdoEntries = new List<EcInfoPdoEntry>();
            Fixed = false;
            Exclude = new List<EcInfoPdoExclude>();
            ExcludedSm = new List<uint>();
        }
        /// <summary>
        /// Caches the sum of entry bit lengths. A Dependency whose entry count no longer matches is
        /// dropped as stale.
        /// </summary>
        public void CalcBitLen()
        {
            if (this.Dependency != null && this.Dependency.PdoEntries.Count != this.PdoEntries.Count)
                this.Dependency = null;

            uint bitLen = 0;

            foreach (EcInfoPdoEntry pdoEntryInfo in PdoEntries)
            {
                bitLen += pdoEntryInfo.BitLen;
            }

            _bitlen = bitLen;
        }

        /// <summary>
        /// Entries and excludes are copied element by element; ExcludedSm and Dependency stay
        /// shared with the original.
        /// </summary>
        internal EcInfoPdo Clone()
        {
            EcInfoPdo clone = (EcInfoPdo)this.MemberwiseClone();
            clone.PdoEntries = new List<EcInfoPdoEntry>();
            foreach (EcInfoPdoEntry pdoEntryInfo in PdoEntries)
            {
                clone.PdoEntries.Add(pdoEntryInfo.Clone());
            }
            clone.Exclude = new List<EcInfoPdoExclude>();
            foreach (EcInfoPdoExclude pdoEntryInfo in Exclude)
            {
                clone.Exclude.Add(pdoEntryInfo.Clone());
            }
            return clone;
        }

        internal static void SerializeToXml(XmlWriter writer, List<EcInfoPdo> pdoList)
        {
            foreach (EcInfoPdo pdo in pdoList)
            {
                pdo.SerializeToXml(writer);
            }
        }

        internal void SerializeToXml(XmlWriter writer)
        {
            string nodeName = "";

            // For any other PDO type nodeName stays empty and WriteStartElement is given an empty
            // name.
            switch (Type)
            {
                case EcPdoType.EInput:
                    nodeName = "TxPdo";
                    break;
                case EcPdoType.EOutput:
                    nodeName = "RxPdo";
                    break;
                case EcPdoType.ESafetyParaMapping:
                    nodeName = "SafetyParaMapping";
                    break;
            }

            writer.WriteStartElement(nodeName);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "Fixed", Fixed);
            EcXmlUtility.WriteOptionalBoolAttr2(writer, "Mandatory", Mandatory);
            EcXmlUtility.WriteOptionalBoolAttr2(writer, "Virtual", Virtual);
            EcXmlUtility.WriteOptionalIntAttr(writer, "Sm", Sm);
            EcXmlUtility.WriteOptionalIntAttr(writer, "Su", Su);

            EcXmlUtility.WriteOptionalIntAttr(writer, "OSFac", OsFac);
            EcXmlUtility.WriteOptionalIntAttr(writer, "OSIndexInc", OsIndexInc);

            EcXmlUtility.WriteOptionalBoolAttr(writer, "OverwrittenByModule", OverwrittenByModule);

            writer.WriteStartElement("Index");
            EcXmlUtility.WriteOptionalBoolAttr(writer, "DependOnSlot", DependOnSlot);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "DependOnSlotGroup", DependOnSlotGroup);
            writer.WriteValue(EcXmlUtility.ToHexDec(Index));
            writer.WriteEndElement();

            writer.WriteElementString("Name", this.Name);

            foreach (EcInfoPdoExclude ex in Exclude)
            {
                writer.WriteStartElement("Exclude");
                EcXmlUtility.WriteOptionalBoolAttr(writer, "DependOnSlot", ex.DependOnSlot);
                EcXmlUtility.WriteOptionalBoolAttr(writer, "DependOnSlotGroup", ex.DependOnSlotGroup);
                writer.WriteValue(EcXmlUtility.ToHexDec(ex.Index));
                writer.WriteEndElement();
            }

            foreach (EcInfoPdoEntry item in this.PdoEntries)
            {
                item.SerializeToXml(writer);
            }

            foreach (uint sm in ExcludedSm)
            {
                // Written in decimal to match how it is parsed back.
                writer.WriteElementString("ExcludedSm", sm.ToString());
            }

            writer.WriteEndElement();
        }

        public EcDependencyPdo Dependency
        {
            get; set;
        }

        public List<EcInfoPdoEntry> PdoEntries
        {
            get; set;
        }

        public List<uint> ExcludedSm
        {
            get; set;
        }

        public bool Fixed
        {
            get; set;
        }

        public bool? Mandatory
        {
            get; set;
        }

        public bool? Virtual
        {
            get; set;
        }

        public uint? Sm
        {
            get; set;
        }

        public uint? Su
        {
            get; set;
        }

        public bool OverwrittenByModule
        {
            get; set;
        }

        public EcPdoType Type
        {
            get; set;
        }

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

        public string Name
        {
            get; set;
        }

        public List<EcInfoPdoExclude> Exclude
        {
            get; set;
        }

        /// <summary>
        /// Computed once on first read and cached. Later changes to PdoEntries are not reflected
        /// until CalcBitLen is called again.
        /// </summary>
        public uint BitLen
        {
            get
            {
                if (_bitlen == null)
                {
                    CalcBitLen();
                }
                return (_bitlen == null) ? 0 : _bitlen.GetValueOrDefault();
            }
        }

        public bool MdpGenerated
        {
            get; set;
        }
        uint? _bitlen;
    }

    static class EcInfoProfileNoHelper
    {
        /// <summary>
        /// Any profile other than the two known ones is written as "0", which Parse maps to
        /// ENoProfile.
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
        /// The receiver is ignored. Numbers other than 402 and 5001, and input that does not parse,
        /// yield ENoProfile.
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
