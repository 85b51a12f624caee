/*
 * Holds the settings of a CANopen slave and exposes them as object-dictionary entry 1. Node Id,
 * Guard Time, Life Time Factor, Use Heartbeat, SDO Timeout and Boot Timeout sit at positions 0 to
 * 5, followed by hidden Name, Remove and Copy. ReadOdEntries builds the list once and caches it;
 * WriteOdEntries parses positions 0 to 5 back, clears the cache and returns
 * UpdateSlaveDependencies. The constructor requires an EcEniGatewayEl6751 and also enables the PDO
 * and variables views. Settings.NodeId is what EcEniGatewayEl6751Pdo reads when it regenerates a
 * COB-ID.
 */
using System.Collections.Generic;

namespace EcEniEngine
{
    public class EcEniGatewayEl6751Slave : EcEniGatewaySlave
    {
        public class El6751SlaveSettings
        {
            /// <summary>
            /// NodeId is not set in the constructor, so a new slave starts with node id 0.
            /// </summary>
            public ushort NodeId { get; set; }
            public ushort GuardTime { get; set; }
            public ushort LifeTimeFactor { get; set; }
            public bool UseHeartbeat { get; set; }
            public ushort SdoTimeout { get; set; }
            public ushort BootTimeout { get; set; }

            public El6751SlaveSettings()
            {
                GuardTime = 100;
                LifeTimeFactor = 3;
                UseHeartbeat = true;
                SdoTimeout = 2000;
                BootTimeout = 2000;
            }
        }

        public El6751SlaveSettings Settings { get; set; }
        /// <summary>
        /// Cached result of ReadOdEntries; null forces a rebuild from Settings.
        /// </summary>
        private List<EcEniGatewayDevice.OdEntry> _odEntries = null;

        public EcEniGatewayEl6751Slave(EcEniGatewayEl6751 gateway)
            : base(gateway)
        {
            GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.EAddressIsHidden);
            GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.EOdEntries);
            GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.ESettingsView);
            GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.EGeneralView);
            GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.EPdoView);
            GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.EVariablesView);

            Name = "CANopen Slave";
            Settings = new El6751SlaveSettings();
        }

        public override string ToString()
        {
            return Name;
        }

        public override string ToTreeName()
        {
            // For UniqueId 2 and the default name this gives "S2 - CANopen Slave".
            return "S" + UniqueId + " - " + Name;
        }

        public override List<EcEniGatewayDevice.OdEntry> ReadOdEntries()
        {
            // The same list instance is returned until WriteOdEntries clears the cache.
            if (_odEntries != null) return _odEntries;

            List<EcEniGatewayDevice.OdEntry> entries = new List<EcEniGatewayDevice.OdEntry>();

            // Settings
            EcEniGatewayDevice.OdEntry odEntry = new EcEniGatewayDevice.OdEntry();
            odEntry.Index = 1;
            odEntry.Name = "Settings";
            odEntry.Visible = true;

            EcEniGatewayDevice.OdSubEntry odSubEntryNodeId = new EcEniGatewayDevice.OdSubEntry();
            odSubEntryNodeId.Name = "Node Id";
            odSubEntryNodeId.DataType = EcEniGatewayDevice.OdDataType.EUint;
            odSubEntryNodeId.ReadOnly = false;
            odSubEntryNodeId.Value = Settings.NodeId.ToString();
            odSubEntryNodeId.Visible = true;
            odEntry.SubEntries.Add(odSubEntryNodeId);

            EcEniGatewayDevice.OdSubEntry odSubEntryGuardTime = new EcEniGatewayDevice.OdSubEntry();
            odSubEntryGuardTime.Name = "Guard Time";
            odSubEntryGuardTime.DataType = EcEniGatewayDevice.OdDataType.EUint;
            // Guard Time and Life Time Factor are read-only in the view. WriteOdEntries still
            // parses positions 1 and 2, so they round-trip whatever value the entry holds.
            odSubEntryGuardTime.ReadOnly = true;
            odSubEntryGuardTime.Value = Settings.GuardTime.ToString();
            odSubEntryGuardTime.Visible = true;
            odEntry.SubEntries.Add(odSubEntryGuardTime);

            EcEniGatewayDevice.OdSubEntry odSubEntryLifeTime = new EcEniGatewayDevice.OdSubEntry();
            odSubEntryLifeTime.Name = "Life Time Factor";
            odSubEntryLifeTime.DataType = EcEniGatewayDevice.OdDataType.EUint;
            odSubEntryLifeTime.ReadOnly = true;
            odSubEntryLifeTime.Value = Settings.LifeTimeFactor.ToString();
            odSubEntryLifeTime.Visible = true;
            odEntry.SubEntries.Add(odSubEntryLifeTime);

            EcEniGatewayDevice.OdSubEntry odSubEntryUseHeartbeat = new EcEniGatewayDevice.OdSubEntry();
            odSubEntryUseHeartbeat.Name = "Use Heartbeat";
            odSubEntryUseHeartbeat.DataType = EcEniGatewayDevice.OdDataType.EBool;
            odSubEntryUseHeartbeat.ReadOnly = false;
            // Heartbeat travels as "1" or "0"; on write, only a parsed 1 turns it on.
            odSubEntryUseHeartbeat.Value = Settings.UseHeartbeat ? "1" : "0";
            odSubEntryUseHeartbeat.Visible = true;
            odEntry.SubEntries.Add(odSubEntryUseHeartbeat);

            EcEniGatewayDevice.OdSubEntry odSubEntrySdo = new EcEniGatewayDevice.OdSubEntry();
            odSubEntrySdo.Name = "SDO Timeout";
            odSubEntrySdo.DataType = EcEniGatewayDevice.OdDataType.EUint;
            odSubEntrySdo.ReadOnly = false;
            odSubEntrySdo.Value = Settings.SdoTimeout.ToString();
            odSubEntrySdo.Visible = true;
            odEntry.SubEntries.Add(odSubEntrySdo);

            EcEniGatewayDevice.OdSubEntry odSubEntryBoot = new EcEniGatewayDevice.OdSubEntry();
            odSubEntryBoot.Name = "Boot Timeout";
            odSubEntryBoot.DataType = EcEniGatewayDevice.OdDataType.EUint;
            odSubEntryBoot.ReadOnly = false;
            odSubEntryBoot.Value = Settings.BootTimeout.ToString();
            odSubEntryBoot.Visible = true;
            odEntry.SubEntries.Add(odSubEntryBoot);

            // The entry is added to the list before its last three sub-entries. Those are added to
            // the same SubEntries list afterwards, so the returned entry still includes them.
            entries.Add(odEntry);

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

            // Copy, at position 8, is hidden and starts at "0"; WriteOdEntries does not read it.
            EcEniGatewayDevice.OdSubEntry odSubEntryCopy = new EcEniGatewayDevice.OdSubEntry();
            odSubEntryCopy.Name = "Copy";
            odSubEntryCopy.DataType = EcEniGatewayDevice.OdDataType.EBool;
            odSubEntryCopy.ReadOnly = false;
            odSubEntryCopy.Value = "0";
            odSubEntryCopy.Visible = false;
            odEntry.SubEntries.Add(odSubEntryCopy);

            // Runs after every sub-entry, including Name, Remove and Copy, has been added.
            odEntry.UpdateParentOfSubEntries();
            _odEntries = entries;
            return _odEntries;
        }

        public override bool WriteOdEntries(List<EcEniGatewayDevice.OdEntry> entries, bool skipUpdateDependencies = false)
        {
            // Positions 0 to 5 must match ReadOdEntries. Every numeric field is parsed as ushort
            // (0 to 65535), and non-numeric or out-of-range text makes Parse throw, leaving fields
            // parsed before it already changed. UseHeartbeat goes through uint.Parse, so any
            // number other than 1 gives false.
            Settings.NodeId = ushort.Parse(EcEniGateway.GetOdValue(entries, 1, 0, Settings.NodeId.ToString()));
            Settings.GuardTime = ushort.Parse(EcEniGateway.GetOdValue(entries, 1, 1, Settings.GuardTime.ToString()));
            Settings.LifeTimeFactor = ushort.Parse(EcEniGateway.GetOdValue(entries, 1, 2, Settings.LifeTimeFactor.ToString()));
            Settings.UseHeartbeat = uint.Parse(EcEniGateway.GetOdValue(entries, 1, 3, Settings.UseHeartbeat ? "1" : "0")) == 1;
            Settings.SdoTimeout = ushort.Parse(EcEniGateway.GetOdValue(entries, 1, 4, Settings.SdoTimeout.ToString()));
            Settings.BootTimeout = ushort.Parse(EcEniGateway.GetOdValue(entries, 1, 5, Settings.BootTimeout.ToString()));

            // Clearing the cache makes the next read reflect the stored values.
            _odEntries = null;
            return UpdateSlaveDependencies(skipUpdateDependencies);
        }
    }
}
