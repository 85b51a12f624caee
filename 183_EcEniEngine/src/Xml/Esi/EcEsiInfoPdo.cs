using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.XPath;

namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// Contains configuration information for a PDO.
    /// </summary>
    public class EcEsiInfoPdo
    {
        /// <summary>
        /// Every list starts empty, so callers can iterate PdoEntries, Exclude and ExcludedSm
        /// without null checks.
        /// </summary>
        public EcEsiInfoPdo(EcEsiPdoType type)
        {
            Type = type;
            PdoEntries = new List<EcEsiInfoPdoEntry>();
            Exclude = new List<EcEsiInfoPdoExclude>();

            ExcludedSm = new List<uint>();
        }

        #region Public properties

        /// <summary>
        /// Contains the PDO entries.
        /// </summary>
        public List<EcEsiInfoPdoEntry> PdoEntries { get; set; }

        /// <summary>
        /// Specifies if the PDO assignment is fixed.
        /// Optional.
        /// </summary>
        public bool? Fixed { get; set; }

        /// <summary>
        /// Specifies that the PDO is mandatory for this device.
        /// No affect for fixed ones.
        /// </summary>
        public bool? Mandatory { get; set; }

        /// <summary>
        /// This attribute marks the PDO as not physically existing on this device,
        /// e.g. because it is intended to be configured by other means than the PDO assignment,
        /// which is be used only to request the presence of this data in generic configuration applications.
        /// </summary>
        /// <remarks>Introduced with Rev 0.12.</remarks>
        public bool? Virtual { get; set; }

        /// <summary>
        /// Assigns the PDO to a certain Sync Manager.
        /// </summary>
        public uint? Sm { get; set; }

        /// <summary>
        /// Since 08/31/2004: Assigns the PDO to a certain Sync Unit.
        /// </summary>
        public uint? Su { get; set; }

        /// <summary>
        /// Overload OS object factor.
        /// </summary>
        public int? OsFac { get; set; }

        /// <summary>
        /// Overload OS object index increment.
        /// </summary>
        public int? OsIndexInc { get; set; }

        /// <summary>
        /// Since Rev 0.9: indicates that this PDO is replacing a default PDO of the
        /// same device description.
        /// </summary>
        public bool OverwrittenByModule { get; set; }

        /// <summary>
        /// Configuration document type: input / output / safety
        /// </summary>
        public EcEsiPdoType Type { get; set; }

        /// <summary>
        /// Specifies the PDO Index of the PDO to assign.
        /// </summary>
        public uint Index { get; set; }

        /// <summary>
        /// Since Rev 0.13: if set to TRUE VALUE the index shall be offset by the corresponding
        /// Index Offset element for the slot the device is plugged into.
        /// </summary>
        public bool DependOnSlot { get; set; }

        /// <summary>
        /// Since Rev 0.13: if set to TRUE VALUE the index shall be offset by the corresponding
        /// Index Offset element for the slot group of the device.
        /// </summary>
        public bool DependOnSlotGroup { get; set; }

        /// <summary>
        /// Specifies a display name of the given PDO.
        /// </summary>
        public EcEsiText Name { get; set; }

        /// <summary>
        /// Contains the Index numbers of objects to exclude from the currently assigned PDO when
        /// the described device is selected.
        /// </summary>
        public List<EcEsiInfoPdoExclude> Exclude { get; set; }

        /// <summary>
        /// Returns the bit length of the PDO (calculated from its entries).
        /// </summary>
        public uint BitLen
        {
            get
            {
                // The bit length is computed lazily on first read and then kept; after PdoEntries
                // changes, call CalcBitLen again or BitLen keeps returning the old sum.
                if (_bitlen == null) CalcBitLen();
                return _bitlen.GetValueOrDefault();
            }
        }

        /// <summary>
        /// True, if the PDO was generated from an MDP module.
        /// </summary>
        public bool MdpGenerated { get; set; }

        /// <summary>
        /// Sync manger indices which are excluded if this PDO is assigned.
        /// </summary>
        public List<uint> ExcludedSm { get; set; }

        #endregion // Public properties

        #region Public methods

        public override string ToString()
        {
            return "Sm" + Sm.ToString() + ", '" + Name + "', " + Type + ", BitLen " + BitLen;
        }

        /// <summary>
        /// Sums the entry bit lengths into the cached value; an empty entry list gives 0. The sum
        /// is unchecked uint arithmetic, so it wraps on overflow.
        /// </summary>
        public void CalcBitLen()
        {
            var result = 0u;
            foreach (var entry in PdoEntries)
            {
                result += entry.BitLen;
            }
            _bitlen = result;
        }

        internal EcEsiInfoPdo Clone()
        {
            // MemberwiseClone copies every field, including the cached _bitlen, Name and the
            // ExcludedSm list reference. ExcludedSm is therefore shared with the source, and only
            // PdoEntries and Exclude are rebuilt below.
            var result = (EcEsiInfoPdo)MemberwiseClone();
            result.PdoEntries = new List<EcEsiInfoPdoEntry>();
            foreach (var entry in PdoEntries)
            {
                result.PdoEntries.Add(entry.Clone());
            }

            result.Exclude = new List<EcEsiInfoPdoExclude>();
            foreach (var excl in Exclude)
            {
                result.Exclude.Add(excl.Clone());
            }
            return result;
        }

        /// <summary>
        /// Returns 0 or 1, never more: the loop stops at the first non-virtual PDO assigned to
        /// smIdx, so the result only tells whether such a PDO exists.
        /// </summary>
        internal static uint CountPdoBySm(List<EcEsiInfoPdo> pdoList, uint smIdx)
        {
            var result = 0u;
            foreach (var pdoInfo in pdoList)
            {
                // PDOs marked Virtual do not count toward a sync manager; a missing Virtual
                // attribute counts as not virtual.
                if (pdoInfo.Virtual != null && (bool)pdoInfo.Virtual) continue;
                if (pdoInfo.Sm == smIdx)
                {
                    result++;
                    break;
                }
            }
            return result;
        }
        #endregion // Public methods

        #region Internal methods

        /// <summary>
        /// Helper method that extracts an EcEsiPdoInfo from the node that 
        /// was passed.
        /// </summary>
        /// <param name="serInfo">The serialization info. This method must 
        /// be called with a valid serialization info</param>
        /// <param name="type">The PDO type of this node (input / output / safety)</param>
        /// <param name="pdoNodeIt">The iterator that contains the node set from which to initialize the PDO info.</param>
        /// <returns>The new info</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public static List<EcEsiInfoPdo> DeserializeXml(EcEsiSerializationInfo serInfo, EcEsiPdoType type, XPathNodeIterator pdoNodeIt)
        {
            // When an argument assertion fires, the method returns null instead of an empty list,
            // so callers must handle null.
            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null, "EcEsiInfoPdo.DeserializeXml: serInfo is null.")) return null;
            if (DraneZa.Logger.InternalError.AssertArgument(pdoNodeIt != null, "EcEsiInfoPdo.DeserializeXml: pdoNodeIt is null.")) return null;

            var pdoList = new List<EcEsiInfoPdo>();
            while (pdoNodeIt.MoveNext())
            {
                Debug.Assert(pdoNodeIt.Current != null, "pdoNodeIt.Current != null");
                var pdo = new EcEsiInfoPdo(type);

                // An absent attribute comes back from GetAttribute as string.Empty, so each
                // nullable property stays null unless the attribute is present.
                var attrFixed = pdoNodeIt.Current.GetAttribute("Fixed", "");
                if (attrFixed != string.Empty)
                {
                    pdo.Fixed = EcXmlUtility.ParseBoolean(serInfo, attrFixed);
                }
                var attrMandatory = pdoNodeIt.Current.GetAttribute("Mandatory", "");
                if (attrMandatory != string.Empty)
                {
                    pdo.Mandatory = EcXmlUtility.ParseBoolean(serInfo, attrMandatory);
                }
                var attrVirtual = pdoNodeIt.Current.GetAttribute("Virtual", "");
                if (attrVirtual != string.Empty)
                {
                    pdo.Virtual = EcXmlUtility.ParseBoolean(serInfo, attrVirtual);
                }
                var attrSm = pdoNodeIt.Current.GetAttribute("Sm", "");
                if (attrSm != string.Empty)
                {
                    pdo.Sm = EcXmlUtility.ParseUint(attrSm, serInfo, pdoNodeIt.Current);
                    // uint.MaxValue is the parse failure marker. The error is reported, but the
                    // marker value is still stored in Sm.
                    if(pdo.Sm == uint.MaxValue)
                    {
                        EcXmlUtility.ReportEsiError(serInfo, pdoNodeIt.Current, "PdoType.Sm");
                    }
                }
                var attrSu = pdoNodeIt.Current.GetAttribute("Su", "");
                if (attrSu != string.Empty)
                {
                    // Same as Sm: a failed parse is reported and uint.MaxValue stays in Su.
                    pdo.Su = EcXmlUtility.ParseUint(attrSu, serInfo, pdoNodeIt.Current);
                    if (pdo.Su == uint.MaxValue)
                    {
                        EcXmlUtility.ReportEsiError(serInfo, pdoNodeIt.Current, "PdoType.Su");
                    }
                }
                var attrOsFac = pdoNodeIt.Current.GetAttribute("OSFac", "");
                if (attrOsFac != string.Empty)
                {
                    pdo.OsFac = EcXmlUtility.ParseInt(attrOsFac);
                }
                var attrOsIndexInc = pdoNodeIt.Current.GetAttribute("OSIndexInc", "");
                if (attrOsIndexInc != string.Empty)
                {
                    pdo.OsIndexInc = EcXmlUtility.ParseInt(attrOsIndexInc);
                }
                var attrOverwrittenByModule = pdoNodeIt.Current.GetAttribute("OverwrittenByModule", "");
                if (attrOverwrittenByModule != string.Empty)
                {
                    pdo.OverwrittenByModule = EcXmlUtility.ParseBoolean(serInfo, attrOverwrittenByModule);
                }

                // Index is treated as a required child element; if it is missing, indexNode is
                // null and reading its attributes throws outside debug builds.
                var indexNode = pdoNodeIt.Current.SelectSingleNode("Index");
                Debug.Assert(indexNode != null);

                pdo.Index = EcXmlUtility.ParseHexInt(serInfo, indexNode);
                var attrDependOnSlot = indexNode.GetAttribute("DependOnSlot", "");
                if (attrDependOnSlot != string.Empty)
                {
                    pdo.DependOnSlot = EcXmlUtility.ParseBoolean(serInfo, attrDependOnSlot);
                }
                var attrDependOnSlotGroup = indexNode.GetAttribute("DependOnSlotGroup", "");
                if (attrDependOnSlotGroup != string.Empty)
                {
                    pdo.DependOnSlotGroup = EcXmlUtility.ParseBoolean(serInfo, attrDependOnSlotGroup);
                }

                pdo.Name = EcXmlUtility.ParseMultiLangText(pdoNodeIt.Current, "Name");

                // Parse Exclude
                pdo.Exclude = new List<EcEsiInfoPdoExclude>();
                var excludeNodeIt = pdoNodeIt.Current.Select("Exclude");
                while(excludeNodeIt.MoveNext())
                {
                    Debug.Assert(excludeNodeIt.Current != null, "excludeNodeIt.Current != null");
                    var dependOnSlot = false;
                    attrDependOnSlot = excludeNodeIt.Current.GetAttribute("DependOnSlot", "");
                    if (attrDependOnSlot != string.Empty)
                    {
                        dependOnSlot = EcXmlUtility.ParseBoolean(serInfo, attrDependOnSlot);
                    }
                    var dependOnSlotGroup = false;
                    attrDependOnSlotGroup = excludeNodeIt.Current.GetAttribute("DependOnSlotGroup", "");
                    if (attrDependOnSlotGroup != string.Empty)
                    {
                        dependOnSlotGroup = EcXmlUtility.ParseBoolean(serInfo, attrDependOnSlotGroup);
                    }
                    var idxValue = EcXmlUtility.ParseHexInt(serInfo, excludeNodeIt.Current);
                    // Unlike Sm and Su, an exclude index that fails to parse is reported and
                    // dropped, so it never reaches the list.
                    if (idxValue == uint.MaxValue)
                    {
                        EcXmlUtility.ReportEsiError(serInfo, excludeNodeIt.Current, "PdoType.Exclude");
                    }
                    else
                    {
                        pdo.Exclude.Add(new EcEsiInfoPdoExclude()
                            {
                                Index = idxValue,
                                DependOnSlot = dependOnSlot,
                                DependOnSlotGroup = dependOnSlotGroup
                            });
                    }
                }

                // Parse PDO entries
                pdo.PdoEntries = new List<EcEsiInfoPdoEntry>();
                var entryNodeIt = pdoNodeIt.Current.Select("Entry");
                while (entryNodeIt.MoveNext())
                {
                    var entryInfo = EcEsiInfoPdoEntry.DeserializeXml(
                        serInfo,
                        entryNodeIt.Current);
                    pdo.PdoEntries.Add(entryInfo);
                }

                // Parse Excluded SM
                var exclSmIt = pdoNodeIt.Current.Select("ExcludedSm");
                while(exclSmIt.MoveNext())
                {
                    // ExcludedSm values are added without a failure check.
                    var idx = EcXmlUtility.ParseUint(serInfo, exclSmIt.Current);
                    pdo.ExcludedSm.Add(idx);
                }

                pdoList.Add(pdo);
            }
            return pdoList;
        }

        internal static void SerializeToXml(XmlWriter writer, List<EcEsiInfoPdo> pdoList)
        {
            foreach (var pdo in pdoList)
            {
                pdo.SerializeToXml(writer);
            }
        }

        internal void SerializeToXml(XmlWriter writer)
        {
            // For an unrecognized Type, nodeName stays empty and WriteStartElement receives an
            // empty element name.
            var nodeName = "";
            switch (Type)
            {
                case EcEsiPdoType.EInput:
                    nodeName = "TxPdo";
                    break;
                case EcEsiPdoType.EOutput:
                    nodeName = "RxPdo";
                    break;
                case EcEsiPdoType.ESafetyParaMapping:
                    nodeName = "SafetyParaMapping";
                    break;
                default:
                    Debug.Assert(false);
                    break;
            }

            writer.WriteStartElement(nodeName);

            // Nullable flags are written only when set, which keeps unset attributes out of the
            // output on a round trip. The output order follows the order the reader expects child
            // elements in.
            EcXmlUtility.WriteOptionalBoolAttr2(writer, "Fixed", Fixed);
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
            // Index is written as the element's text after its attributes, matching how
            // DeserializeXml reads it with ParseHexInt.
            writer.WriteValue(EcXmlUtility.ToHexDec(Index));
            writer.WriteEndElement();

            EcXmlUtility.WriteMultiLangText(writer, "Name", Name);

            foreach (var o in Exclude)
            {
                writer.WriteStartElement("Exclude");
                EcXmlUtility.WriteOptionalBoolAttr(writer, "DependOnSlot", o.DependOnSlot);
                EcXmlUtility.WriteOptionalBoolAttr(writer, "DependOnSlotGroup", o.DependOnSlotGroup);
                writer.WriteValue(EcXmlUtility.ToHexDec(o.Index));
                writer.WriteEndElement();
            }

            foreach (var entry in PdoEntries)
            {
                entry.SerializeToXml(writer);
            }

            foreach(var idx in ExcludedSm)
            {
                writer.WriteElementString("ExcludedSm", idx.ToString());
            }

            writer.WriteEndElement();
        }
        #endregion // Internal methods

        #region Member variables

        private uint? _bitlen;
        #endregion // Member variables
    }
}
