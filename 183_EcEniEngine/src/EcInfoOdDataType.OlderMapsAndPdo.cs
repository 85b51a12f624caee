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
}
