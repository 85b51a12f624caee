using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// dependency pdo entry
    /// </summary>
    sealed internal class EcDependencyPdoEntry
    {
        /// <summary>
        /// pdo entry information
        /// </summary>
        public EcInfoPdoEntry Information { get; set; }

        /// <summary>
        /// bit offset
        /// </summary>
        public uint BitOffs { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="info">the pdo entry information</param>
        public EcDependencyPdoEntry(EcInfoPdoEntry info)
        {
            Information = info;
        }

        /// <summary>
        /// Generate entry in ENI
        /// </summary>
        /// <param name="writer">the writer</param>
        public void GenerateEntryTypeXml(XmlWriter writer)
        {
            // An Index of 0 marks a padding entry, as built for module alignment. For it only
            // Index, BitLen and an optional Comment are written.
            writer.WriteStartElement("Entry");
            // Index
            writer.WriteElementString("Index", EcXmlUtility.ToHexDec(Information.Index));
            // SubIndex
            if (Information.Subindex != null && Information.Index != 0)
            {
                // A null subindex omits the element.
                writer.WriteElementString("SubIndex", Information.Subindex.ToString());
            }
            // Bitlen
            writer.WriteElementString("BitLen", Information.BitLen.ToString());
            if (Information.Index != 0)
            {
                // Name
                if (string.IsNullOrEmpty(Information.Name) == false)
                {
                    writer.WriteElementString("Name", Information.Name);
                }
            }
            // Comment
            if (Information.Comment != null)
            {
                writer.WriteStartElement("Comment");
                // Written as CDATA here, but as escaped text in the Variable element.
                writer.WriteCData(Information.Comment);
                writer.WriteEndElement();
            }
            // Data type
            if (Information.Index != 0)
            {
                if (Information.Datatype != null)
                {
                    writer.WriteStartElement("DataType");
                    // DScale
                    if (Information.DScale != null)
                    {
                        writer.WriteAttributeString("DScale", Information.DScale);
                    }
                    // SwapData
                    if (Information.SwapData != 0)
                    {
                        // The enum is written as its number, and only when non-zero.
                        writer.WriteAttributeString("SwapData", ((uint)Information.SwapData).ToString());
                    }
                    // String value
                    writer.WriteString(Information.Datatype);
                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Generate variable in ENI
        /// </summary>
        /// <param name="writer">the writer</param>
        /// <param name="name">the variable name</param>
        public void GenerateVariableTypeXml(XmlWriter writer, string name)
        {
            writer.WriteStartElement("Variable");
            // Name
            writer.WriteElementString("Name", name);
            // Comment (Appears in TwinCAT when hovering over a variable. The corresponding I/O pdo can be obtained from this comment.)
            if (Information.Comment != null)
            {
                writer.WriteElementString("Comment", Information.Comment);
            }
            // DataType (BOOL, BYTE, WORD, DWORD, SINT, USINT, INT, UINT, DINT, UDINT)
            if (Information.Datatype != null)
            {
                writer.WriteElementString("DataType", Information.Datatype);
            }
            // BitSize (Length in bits)
            writer.WriteElementString("BitSize", Information.BitLen.ToString());
            // BitOffs (Bit offset relative to the beginning of the image of the assigned SyncUnit)
            writer.WriteElementString("BitOffs", BitOffs.ToString());

            writer.WriteEndElement();
        }
    }

	/// <summary>
    /// Dependency on slot position + module type for pdo information
    /// </summary>
    sealed internal class EcDependencyPdo
    {
        /// <summary>
        /// PDO configuration
        /// </summary>
        public EcInfoPdo Information { get; set; }

        /// <summary>
        /// Slave configuration
        /// </summary>
        public EcConfigSlave SlaveConfig { get; set; }

        private uint _offset;

        /// <summary>
        /// List of pdo entries
        /// </summary>
        public List<EcDependencyPdoEntry> PdoEntries
        {
            get;
            private set;
        }

        /// <summary>
        /// Process image offset
        /// </summary>
        public uint Offset
        {
            get { return _offset; }
            set
            {
                // Setting Offset lays the entries out back to back from it. Example: Offset 16
                // with entries of 8 and 16 bits gives BitOffs 16 and 24. If entry bit lengths
                // change, Offset must be set again.
                _offset = value;
                uint offset = _offset;
                foreach (var pdoEntry in PdoEntries)
                {
                    pdoEntry.BitOffs = offset;
                    offset += pdoEntry.Information.BitLen;
                }
            }
        }

        /// <summary>
        /// Sync unit this pdo is assigned to
        /// </summary>
        public uint? Su { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="slaveCfg">the slave configuration</param>
        /// <param name="info">the pdo information</param>
        public EcDependencyPdo(EcConfigSlave slaveCfg, EcInfoPdo info)
        {
            SlaveConfig = slaveCfg;
            Information = info;
            // Contains depending pdo entries
            PdoEntries = new List<EcDependencyPdoEntry>();
            Debug.Assert(info != null, "info != null");
            // Constructing rebinds info.Dependency and each entry's Dependency to the new objects;
            // AppendPdos reuses an existing one to avoid that.
            info.Dependency = this;
            foreach (var pdoEntry in info.PdoEntries)
            {
                pdoEntry.Dependency = new EcDependencyPdoEntry(pdoEntry);
                PdoEntries.Add(pdoEntry.Dependency);
            }
        }

        public override string ToString()
        {
            // Returns empty text when there is no information rather than throwing.
            if (Information == null)
            {
                return string.Empty;
            }
            return "Sm" + Information.Sm + ", '" + Information.Name + "', " + Information.Type + ", PhyImg " + Offset + " (" + Information.BitLen + ")";
        }

        /// <summary>
        /// Update pdos if computed pdos different from original pdos
        /// </summary>
        /// <param name="genPdoList">the generated pdos</param>
        /// <param name="newPdoList">the original pdos</param>
        public static void UpdatePdoListIfChanged(List<EcInfoPdo> genPdoList, List<EcInfoPdo> newPdoList)
        {
            // Compare pdo lists for changes
            if (genPdoList.Count == newPdoList.Count)
            {
                // Set to true as soon as any difference is found; only a value left false returns
                // early.
                bool equal = false;
                // Compared position by position: pdo index, bit length, then entry indices. A
                // reorder counts as a change.
                for (int i = 0; i < newPdoList.Count; i++)
                {
                    if (newPdoList[i].Index != genPdoList[i].Index)
                    {
                        equal = true;
                        break;
                    }
                    // Also adapt bitlength because of alignment pdos
                    if (newPdoList[i].BitLen != genPdoList[i].BitLen)
                    {
                        equal = true;
                        break;
                    }
                    if (newPdoList[i].PdoEntries.Count != genPdoList[i].PdoEntries.Count)
                    {
                        equal = true;
                        break;
                    }
                    for (int j = 0; j < newPdoList[i].PdoEntries.Count; j++)
                    {
                        if (newPdoList[i].PdoEntries[j].Index != genPdoList[i].PdoEntries[j].Index)
                        {
                            equal = true;
                            break;
                        }
                    }
                }
                if (!equal)
                    return;
            }
            // Something has changed
            newPdoList.Clear();
            // The target list keeps its identity; its contents are replaced by the generated pdos,
            // also when the counts differ.
            newPdoList.AddRange(genPdoList);
        }
    }
}
