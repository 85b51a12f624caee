/*
 * Models a slave's process data for ENI output. EcDependencyProcessData gathers the input and
 * output sync managers, wraps each configured PDO in an EcDependencyPdo, and writes a ProcessData
 * XML element. Each EcDependencyPdo gives its entries bit offsets. The wrappers are stored on each
 * EcInfoPdo through its Dependency link and reused on later Updates. UpdatePdoListIfChanged keeps
 * an existing PDO list when a regenerated one has the same layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace EcEniEngine
{
    class EcDependencyProcessDataLayout
    {
        public UInt32 BitStart { get; set; }

        public UInt32 BitLength { get; set; } 

        /// <summary>
        /// Writes a tagName element with BitStart and BitLength children; a zero-length layout
        /// writes nothing.
        /// </summary>
        public void GenerateXml (XmlWriter writer, string tagName)
        {
            if (this.BitLength == 0) {
                // leave early if we have no size
                return;
            }

            writer.WriteStartElement(tagName);

            writer.WriteElementString("BitStart", this.BitStart.ToString());
            writer.WriteElementString("BitLength", this.BitLength.ToString());
            
            writer.WriteEndElement();
        }
    }

    class EcDependencyProcessData
    {
        public EcConfigSlave Configuration { get; set; }
        public List<EcDependencySyncManager> SyncManagers { get; set; }
        public List<EcDependencyProcessDataLayout> SendLayout { get; set; }
        public List<EcDependencyProcessDataLayout> RecvLayout { get; set; }
        public List<EcDependencyPdo> PdoList { get; set; }

        public EcDependencyProcessData(EcConfigSlave cfg)
        {
            Configuration = cfg;
            SyncManagers = new List<EcDependencySyncManager>();
            SendLayout = new List<EcDependencyProcessDataLayout>();
            RecvLayout = new List<EcDependencyProcessDataLayout>();
            PdoList = new List<EcDependencyPdo>();
        }

        void AppendPdos(EcConfigSlave cfgSlave, List<EcDependencyPdo> dst, List<EcInfoPdo> src)
        {
            foreach (EcInfoPdo pdo in src) {
                // An existing wrapper is reused, so a PDO keeps the offsets set on its wrapper
                // earlier.
                if (pdo.Dependency == null) {
                    pdo.Dependency = new EcDependencyPdo(cfgSlave, pdo);
                }

                dst.Add(pdo.Dependency);
            }
        }

        public void Update()
        {
            // smIdx counts every sync manager, mailbox ones included, so it matches the position
            // that EcInfoPdo.Sm refers to; only inputs and outputs sync managers get a dependency
            // entry.
            UInt32 smIdx = 0;
            SyncManagers.Clear();
            foreach (EcInfoSyncManager sm in Configuration.Information.SyncManagers) {
                if (sm.Type == EcSyncManagerType.EInputs ||
                    sm.Type == EcSyncManagerType.EOutputs)
                {

                    EcDependencySyncManager smdep = new EcDependencySyncManager(sm);
                    SyncManagers.Add(smdep);

                    smdep.Index = smIdx;
                    // Each process data sync manager takes the PDOs from the list for its
                    // direction whose Sm equals its position.
                    IEnumerable<EcInfoPdo> pdoList = ((sm.Type == EcSyncManagerType.EInputs) ? Configuration.Settings.InputPdos : Configuration.Settings.OutputPdos);

                    foreach (EcInfoPdo pdo in pdoList) {
                        if (pdo.Sm == smIdx) {
                            smdep.PdoList.Add(pdo);
                        }
                    }
                }

                smIdx++;
            }

            PdoList.Clear();
            // Inputs are listed before outputs.
            AppendPdos (Configuration, this.PdoList, Configuration.Settings.InputPdos);
            AppendPdos (Configuration, this.PdoList, Configuration.Settings.OutputPdos);
        }

        public void GenerateXml(XmlWriter writer)
        {
            // The element is left out only when both layout lists are null and there are no sync
            // managers and no PDOs.
            if (SendLayout == null && RecvLayout == null && SyncManagers.Count == 0 && PdoList.Count == 0) {
                return;
            }

            // Children are written in a fixed order: Send layouts, Recv layouts, sync managers,
            // then PDOs.
            writer.WriteStartElement("ProcessData");

            // "Additional process data layout"
            // ->> EcDependencySlave ->> Output
            if (SendLayout != null)
            {
                foreach (EcDependencyProcessDataLayout layout in this.SendLayout)
                {
                    layout.GenerateXml(writer, ("Send"));
                }
            }
            // "Additional process data layout"
            // ->> EcDependencySlave ->> Input
            if (RecvLayout != null)
            {
                foreach (EcDependencyProcessDataLayout layout in this.RecvLayout)
                {
                    layout.GenerateXml(writer, ("Recv"));
                }
            }

            // SyncManager names are always generated - no matter of its size or direction.
            if (SyncManagers != null)
            {
                foreach (EcDependencySyncManager smm in this.SyncManagers)
                {
                    smm.GenerateXml(writer);
                }
            }
            
            if (this.PdoList != null) {
                foreach (EcDependencyPdo pdo in this.PdoList) {
                    pdo.GenerateXml(writer);
                }
            }
            
            writer.WriteEndElement();
        }
    }

    class EcDependencyPdoEntry
    {
        public EcInfoPdoEntry Information { get; set; }

        /// <summary>
        /// Absolute bit offset of the entry, assigned by the Offset setter of EcDependencyPdo.
        /// </summary>
        public UInt32 BitOffs { get; set; }

        public EcDependencyPdoEntry(EcInfoPdoEntry info)
        {
            Information = info;
        }

        public void GenerateEntryTypeXml(XmlWriter writer)
        {
            writer.WriteStartElement("Entry");

            writer.WriteElementString("Index", EcXmlUtility.ToHexDec(Information.Index));
            // Index 0 marks a padding entry such as the filler from CreateAlignPdo. It gets Index,
            // BitLen and an optional Comment, but no SubIndex, Name or DataType.
            if ((Information.Subindex != null) && (Information.Index != 0)) {
                writer.WriteElementString("SubIndex", Information.Subindex.ToString());
            }
            writer.WriteElementString("BitLen", Information.BitLen.ToString());
            if (Information.Index != 0 && !string.IsNullOrEmpty(Information.Name)) {
                writer.WriteElementString("Name", Information.Name);
            }

            // Written as CDATA so the comment text is not escaped.
            if (Information.Comment != null) {
                writer.WriteStartElement("Comment");
                writer.WriteCData(Information.Comment);
                writer.WriteEndElement();
            }

            if (Information.Index != 0 && Information.Datatype != null) {
                writer.WriteStartElement("DataType");
                if (Information.DScale != null)
                    writer.WriteAttributeString("DScale", Information.DScale);
                // SwapData is written as its numeric enum value, and only when it differs from
                // ENoSwap.
                if (Information.SwapData != EcInfoPdoEntrySwapDataType.ENoSwap)
                    writer.WriteAttributeString("SwapData", ((UInt32)Information.SwapData).ToString());
                writer.WriteString(Information.Datatype);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }
    }

    class EcDependencyPdo
    {
        public EcConfigSlave SlaveConfig { get; set; }

        public EcInfoPdo Information { get; set; }

        UInt32 _offset = 0;
        public UInt32 Offset {
            get {
                return _offset;
            }
            set {
                _offset = value;

                // Setting the offset lays the entries out back to back. Example: Offset 32 with
                // entries of 8 and 16 bits gives entry offsets 32 and 40.
                UInt32 bitOffs = _offset;
                foreach (EcDependencyPdoEntry pdoEntryDep in this.PdoEntries) {
                    pdoEntryDep.BitOffs = bitOffs;
                    bitOffs += pdoEntryDep.Information.BitLen;
                }
            }
        }

        public List<EcDependencyPdoEntry> PdoEntries { get; private set; }

        public UInt32? Su { get; set; }

        public EcDependencyPdo(EcConfigSlave slaveCfg, EcInfoPdo info)
        {
            this.SlaveConfig = slaveCfg;
            Information = info;

            // The wrapper list is fixed here; entries added to the EcInfoPdo afterwards get no
            // wrapper, so they receive no offset and are not written.
            PdoEntries = new List<EcDependencyPdoEntry>();

            // Back links let code holding the EcInfoPdo or one of its entries reach the matching
            // wrapper.
            info.Dependency = this;
            foreach (EcInfoPdoEntry pdoEntry in info.PdoEntries) {
                pdoEntry.Dependency = new EcDependencyPdoEntry(pdoEntry);
                this.PdoEntries.Add(pdoEntry.Dependency);
            }
        }

        override public string ToString()
        {
            if (Information == null) {
                return String.Empty;
            }

            // Example output: Sm2, 'Left.Inputs', EInput, PhyImg 32 (16).
            return "Sm" + Information.Sm + ", '" + Information.Name + "', " + Information.Type + ", PhyImg " + Offset
                   + " (" + Information.BitLen + ")";
        }

        public void GenerateXml (XmlWriter writer)
        {
            string boxTypeName = "";

            // Inputs are sent by the slave, so they are written as TxPdo, and outputs as RxPdo.
            switch (Information.Type) {
            case EcPdoType.EInput:
                {
                    boxTypeName = "TxPdo";
                    break;
                }
            case EcPdoType.EOutput:
                {
                    boxTypeName = "RxPdo";
                    break;
                }
            }

            writer.WriteStartElement(boxTypeName);

            EcXmlUtility.WriteOptionalBoolAttr(writer, ("Fixed"), Information.Fixed);
            // Mandatory and Virtual are written as 1 or 0 only when set, and Sm and Su likewise
            // only when present.
            if (Information.Mandatory.HasValue) {
                writer.WriteAttributeString("Mandatory", Information.Mandatory.Value ? "1" : "0");
            }

            if (Information.Virtual.HasValue) {
                writer.WriteAttributeString("Virtual", Information.Virtual.Value ? "1" : "0");
            }

            if (Information.Sm != null) {
                writer.WriteAttributeString("Sm", Information.Sm.ToString());
            }

            if (Su != null) {
                writer.WriteAttributeString("Su", Su.ToString());
            }

            writer.WriteElementString("Index", EcXmlUtility.ToHexDec(Information.Index));
            writer.WriteElementString("Name", Information.Name);

            // Exclude indexes follow Index and Name, then one Entry element per wrapped entry.
            foreach (EcInfoPdoExclude exclude in Information.Exclude) {
                writer.WriteElementString("Exclude", EcXmlUtility.ToHexDec(exclude.Index));
            }    

            foreach (EcDependencyPdoEntry entry in this.PdoEntries) {
                entry.GenerateEntryTypeXml(writer);
            }
            
            writer.WriteEndElement();
        }

        /// <summary>
        /// Keeps newPdoList when genPdoList has the same count and, position by position, the same
        /// PDO Index, BitLen, entry count and entry indexes; names and other fields are not
        /// compared. Otherwise the contents of newPdoList are replaced by the PDOs of genPdoList,
        /// and the list object itself is kept.
        /// </summary>
        public static void UpdatePdoListIfChanged(List<EcInfoPdo> genPdoList, List<EcInfoPdo> newPdoList)
        {
            // Compare genPdoList vs newPdoList - if nothing has changed ignore it
            // (This forces the ENI-Files to be almost identical if no slot assignments of modules changed
            // even if we have no slot assignments we still generate a ENI file that is really close to the manufacturer one)
            if (genPdoList.Count == newPdoList.Count) {
                bool changed = false;
                for (int i = 0; i < newPdoList.Count; i++) {
                    if (newPdoList[i].Index != genPdoList[i].Index) {
                        changed = true;
                        break;
                    }
                    if (newPdoList[i].BitLen != genPdoList[i].BitLen) {
                        changed = true;
                        break;
                    }
                    if (newPdoList[i].PdoEntries.Count != genPdoList[i].PdoEntries.Count) {
                        changed = true;
                        break;
                    }
                    
                    for (int j = 0; j < newPdoList[i].PdoEntries.Count; j++) {
                        if (newPdoList[i].PdoEntries[j].Index != genPdoList[i].PdoEntries[j].Index) {
                            changed = true;
                            break;
                        }
                    }
                }
                if (!changed) {
                    return;
                }
            }

            // A count mismatch skips the comparison and always replaces the contents.
            newPdoList.Clear();
            newPdoList.AddRange(genPdoList);
        }
    }
}
