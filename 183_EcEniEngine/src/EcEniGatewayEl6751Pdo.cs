/*
 * Holds the settings of one CANopen PDO and exposes them as object-dictionary entry 1. Its
 * sub-entries are COB Id, Trans. Type, Inhibit Time, Event Time and Use own COB-Id at positions 0
 * to 4, followed by hidden Name and Remove. ReadOdEntries builds that list once and caches it.
 * WriteOdEntries parses the same positions back, clears the cache and returns
 * UpdateSlaveDependencies. When Use own COB-Id is switched off, WriteOdEntries regenerates the
 * COB-ID with GenCobId, walking Gateway.Tree from this PDO's entry to its parent's entry to find
 * the module number and the slave's node id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EcEniEngine
{
    public class EcEniGatewayEl6751Pdo : EcEniGatewaySlave
    {
        public class El6751PdoSettings
        {
            public uint CobId { get; set; }
            public byte TransType { get; set; }
            public ushort InhibitTime { get; set; }
            public ushort EventTime { get; set; }
            public bool UseOwnCobId { get; set; }

            /// <summary>
            /// The default COB-ID 385 is 0x181, the value GenCobId(1, 1, false) gives: 0x180 + 1 +
            /// 0 * 0x100.
            /// </summary>
            public El6751PdoSettings()
            {
                CobId = 385;
                TransType = 255;
                InhibitTime = 0;
                EventTime = 0;
                UseOwnCobId = false;
            }
        }

        /// <summary>
        /// Base COB-IDs for transmit and receive; GenCobId adds the node id and a 0x100 step per
        /// module.
        /// </summary>
        public const uint CobIdTx = 0x180;
        public const uint CobIdRx = 0x200;

        public El6751PdoSettings Settings { get; set; }
        private List<EcEniGatewayDevice.OdEntry> _odEntries = null;
        
        public EcEniGatewayEl6751Pdo(EcEniGateway gateway)
            : base(gateway)
        {
            GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.EAddressIsHidden);
            GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.EOdEntries);
            GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.ESettingsView);
            GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.EGeneralView);

            Name = "CANopen PDO";
            Settings = new El6751PdoSettings();
        }

        public override string ToString()
        {
            return Name;
        }

        public override string ToTreeName()
        {
            return "S" + UniqueId + " - " + Name;
        }
        
        public override List<EcEniGatewayDevice.OdEntry> ReadOdEntries()
        {
            if (_odEntries != null) return _odEntries;

            List<EcEniGatewayDevice.OdEntry> entries = new List<EcEniGatewayDevice.OdEntry>();

            // Settings
            EcEniGatewayDevice.OdEntry odEntry = new EcEniGatewayDevice.OdEntry();
            odEntry.Index = 1;
            odEntry.Name = "Settings";
            odEntry.Visible = true;

            EcEniGatewayDevice.OdSubEntry odSubEntryCobId = new EcEniGatewayDevice.OdSubEntry();
            odSubEntryCobId.Name = "COB Id";
            odSubEntryCobId.DataType = EcEniGatewayDevice.OdDataType.EUint;
            // The COB Id field is editable only while Use own COB-Id is on; otherwise it is shown
            // read-only.
            odSubEntryCobId.ReadOnly = !Settings.UseOwnCobId;
            odSubEntryCobId.Value = Settings.CobId.ToString();
            odSubEntryCobId.Visible = true;
            odEntry.SubEntries.Add(odSubEntryCobId);

            EcEniGatewayDevice.OdSubEntry odSubEntryTransType = new EcEniGatewayDevice.OdSubEntry();
            odSubEntryTransType.Name = "Trans. Type";
            odSubEntryTransType.DataType = EcEniGatewayDevice.OdDataType.EUint;
            odSubEntryTransType.ReadOnly = false;
            odSubEntryTransType.Value = Settings.TransType.ToString();
            odSubEntryTransType.Visible = true;
            odEntry.SubEntries.Add(odSubEntryTransType);

            // Inhibit Time is shown only when the gateway is an EcEniGatewayEl6751. It is always
            // added, though, so it keeps position 2, which WriteOdEntries reads.
            EcEniGatewayDevice.OdSubEntry odSubEntryInhibitTime = new EcEniGatewayDevice.OdSubEntry()
            {
                Name = "Inhibit Time",
                DataType = EcEniGatewayDevice.OdDataType.EUint,
                ReadOnly = false,
                Value = Settings.InhibitTime.ToString(),
                Visible = (Gateway is EcEniGatewayEl6751)
            };
            odEntry.SubEntries.Add(odSubEntryInhibitTime);

            EcEniGatewayDevice.OdSubEntry odSubEntryEventTime = new EcEniGatewayDevice.OdSubEntry();
            odSubEntryEventTime.Name = "Event Time";
            odSubEntryEventTime.DataType = EcEniGatewayDevice.OdDataType.EUint;
            odSubEntryEventTime.ReadOnly = false;
            odSubEntryEventTime.Value = Settings.EventTime.ToString();
            odSubEntryEventTime.Visible = true;
            odEntry.SubEntries.Add(odSubEntryEventTime);

            EcEniGatewayDevice.OdSubEntry odSubEntryUseOwnCobId = new EcEniGatewayDevice.OdSubEntry();
            odSubEntryUseOwnCobId.Name = "Use own COB-Id";
            odSubEntryUseOwnCobId.DataType = EcEniGatewayDevice.OdDataType.EBool;
            odSubEntryUseOwnCobId.ReadOnly = false;
            // Booleans travel as "1" or "0"; WriteOdEntries treats only a parsed 1 as true.
            odSubEntryUseOwnCobId.Value = Settings.UseOwnCobId ? "1" : "0";
            odSubEntryUseOwnCobId.Visible = true;
            odEntry.SubEntries.Add(odSubEntryUseOwnCobId);

            EcEniGatewayDevice.OdSubEntry odSubEntryName = new EcEniGatewayDevice.OdSubEntry();
            odSubEntryName.Name = "Name";
            odSubEntryName.DataType = EcEniGatewayDevice.OdDataType.EString;
            odSubEntryName.ReadOnly = false;
            odSubEntryName.Value = Name;
            odSubEntryName.Visible = false;
            odEntry.SubEntries.Add(odSubEntryName);

            EcEniGatewayDevice.OdSubEntry odSubEntryRemove = new EcEniGatewayDevice.OdSubEntry();
            odSubEntryRemove.Name = "Remove";
            odSubEntryRemove.DataType = EcEniGatewayDevice.OdDataType.EBool;
            odSubEntryRemove.ReadOnly = false;
            odSubEntryRemove.Value = "0";
            odSubEntryRemove.Visible = false;
            odEntry.SubEntries.Add(odSubEntryRemove);

            odEntry.UpdateParentOfSubEntries();
            entries.Add(odEntry);

            _odEntries = entries;
            return _odEntries;
        }

        public override bool WriteOdEntries(List<EcEniGatewayDevice.OdEntry> entries, bool skipUpdateDependencies = false)
        {
            // Positions 0 to 4 must match the order in ReadOdEntries, including the possibly
            // hidden Inhibit Time. Each Parse throws on text that is not a number in its type's
            // range, and settings parsed before it keep their new values.
            Settings.CobId = uint.Parse(EcEniGateway.GetOdValue(entries, 1, 0, Settings.CobId.ToString()));
            Settings.TransType = byte.Parse(EcEniGateway.GetOdValue(entries, 1, 1, Settings.TransType.ToString()));
            Settings.InhibitTime = ushort.Parse(EcEniGateway.GetOdValue(entries, 1, 2, Settings.InhibitTime.ToString()));
            Settings.EventTime = ushort.Parse(EcEniGateway.GetOdValue(entries, 1, 3, Settings.EventTime.ToString()));
            // Kept in a local rather than stored at once, so the check below can still compare
            // against the previous UseOwnCobId.
            bool useOwnCobId = uint.Parse(EcEniGateway.GetOdValue(entries, 1, 4, Settings.UseOwnCobId ? "1" : "0")) == 1;

            // Update CobId when UseOwnCobId was set to false
            if (Settings.UseOwnCobId && !useOwnCobId)
            {
                uint? nodeId = null;
                uint moduleId_dec = 0;
                // The tree entry whose Src is this PDO carries the module number in its type data
                // and points through Dst to the parent node.
                EcEniTree.Entry pdoEntry = Gateway.Tree.Entries.FirstOrDefault(e => e.Src == this);
                if (pdoEntry != null)
                {
                    moduleId_dec = pdoEntry.TypeDataAsUint;
                    // The parent's own entry points through Dst to the slave. Only
                    // EcEniGatewayEl6751Slave and EcEniGatewayEl67510010 supply a node id; any
                    // other type leaves nodeId null.
                    EcEniTree.Entry slaveEntry = Gateway.Tree.Entries.FirstOrDefault(e => e.Src == pdoEntry.Dst);
                    if (slaveEntry != null)
                    {
                        if (slaveEntry.Dst is EcEniGatewayEl6751Slave) nodeId = ((EcEniGatewayEl6751Slave)slaveEntry.Dst).Settings.NodeId;
                        if (slaveEntry.Dst is EcEniGatewayEl67510010) nodeId = (uint)((EcEniGatewayEl67510010)slaveEntry.Dst).Settings.NodeId;
                    }
                }
                if (nodeId != null) Settings.CobId = GenCobId((uint)nodeId, moduleId_dec, false);
            }

            // Assigned only after the transition check above has used the old value.
            Settings.UseOwnCobId = useOwnCobId;

            _odEntries = null;
            return UpdateSlaveDependencies(skipUpdateDependencies);
        }

        /// <summary>
        /// Adds the node id and (moduleId - 1) * 0x100 to the transmit or receive base. Example:
        /// node 5, module 2, transmit gives 0x180 + 5 + 0x100 = 0x285 (645). In an unchecked
        /// context, module 0 makes moduleId - 1 wrap to 0xFFFFFFFF, so the result is 0x100 lower
        /// modulo 2^32.
        /// </summary>
        public static uint GenCobId(uint nodeId, uint moduleId, bool isRx)
        {
            uint cobId = (isRx) ? CobIdRx : CobIdTx;
            cobId += nodeId;
            cobId += (moduleId - 1) * 0x100;
            return cobId;
        }
    }
}
