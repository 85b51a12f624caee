/*
 * Presents a CANopen filter's acceptance range as one editable object-dictionary entry and stores
 * edits back into Settings. ReadOdEntries builds entry index 1 with its sub-entries in a fixed
 * order: acceptance start, acceptance end, then hidden Name and Remove. It caches that list in
 * _odEntries. WriteOdEntries reads positions 0 and 1 of index 1 back into Settings and clears the
 * cache, so the next read reflects the new values. It then returns the result of
 * UpdateSlaveDependencies.
 */
using System.Collections.Generic;

namespace EcEniEngine
{
    public class EcEniGatewayEl6751Filter : EcEniGatewaySlave
    {
        public class El6751FilterSettings
        {
            public uint AcceptanceStart { get; set; }
            public uint AcceptanceEnd { get; set; }
        }

        public El6751FilterSettings Settings { get; set; }
        /// <summary>
        /// Cached result of ReadOdEntries; null means the next read rebuilds the list from Settings
        /// and Name.
        /// </summary>
        private List<EcEniGatewayDevice.OdEntry> _odEntries = null;
        
        /// <summary>
        /// The feature flags decide which views apply to this node. Settings is created here so the
        /// first ReadOdEntries call has values to format.
        /// </summary>
        public EcEniGatewayEl6751Filter(EcEniGatewayEl6751 gateway)
            : base(gateway)
        {
            GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.EAddressIsHidden);
            GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.EOdEntries);
            GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.ESettingsView);
            GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.EGeneralView);

            Name = "CANopen Filter";
            Settings = new El6751FilterSettings();
        }

        public override string ToString()
        {
            return Name;
        }

        public override string ToTreeName()
        {
            // With UniqueId 4 and the default name this yields "S4 - CANopen Filter".
            return "S" + UniqueId + " - " + Name;
        }
        
        public override List<EcEniGatewayDevice.OdEntry> ReadOdEntries()
        {
            // The same list instance is returned until WriteOdEntries clears the cache, so changes
            // made to Settings without WriteOdEntries do not show up here.
            if (_odEntries != null) return _odEntries;

            List<EcEniGatewayDevice.OdEntry> entries = new List<EcEniGatewayDevice.OdEntry>();

            // Settings
            EcEniGatewayDevice.OdEntry odEntry = new EcEniGatewayDevice.OdEntry();
            odEntry.Index = 1;
            odEntry.Name = "Settings";
            odEntry.Visible = true;

            EcEniGatewayDevice.OdSubEntry odSubEntryAcceptanceStart = new EcEniGatewayDevice.OdSubEntry();
            odSubEntryAcceptanceStart.Name = "Acceptance start";
            odSubEntryAcceptanceStart.DataType = EcEniGatewayDevice.OdDataType.EUint;
            odSubEntryAcceptanceStart.ReadOnly = false;
            odSubEntryAcceptanceStart.Value = Settings.AcceptanceStart.ToString();
            odSubEntryAcceptanceStart.Visible = true;
            odEntry.SubEntries.Add(odSubEntryAcceptanceStart);

            EcEniGatewayDevice.OdSubEntry odSubEntryAcceptanceEnd = new EcEniGatewayDevice.OdSubEntry();
            odSubEntryAcceptanceEnd.Name = "Acceptance end";
            odSubEntryAcceptanceEnd.DataType = EcEniGatewayDevice.OdDataType.EUint;
            odSubEntryAcceptanceEnd.ReadOnly = false;
            odSubEntryAcceptanceEnd.Value = Settings.AcceptanceEnd.ToString();
            odSubEntryAcceptanceEnd.Visible = true;
            odEntry.SubEntries.Add(odSubEntryAcceptanceEnd);

            // Name and Remove sit at positions 2 and 3 and are hidden; WriteOdEntries reads
            // neither of them.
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
            // Positions 0 and 1 must match the order used in ReadOdEntries. Both values are parsed
            // as ushort, so text that is not a number from 0 to 65535 makes Parse throw. If only
            // the second parse fails, AcceptanceStart has already been changed.
            Settings.AcceptanceStart = ushort.Parse(EcEniGateway.GetOdValue(entries, 1, 0, Settings.AcceptanceStart.ToString()));
            Settings.AcceptanceEnd = ushort.Parse(EcEniGateway.GetOdValue(entries, 1, 1, Settings.AcceptanceEnd.ToString()));

            // Clearing the cache forces ReadOdEntries to rebuild with the values just stored.
            _odEntries = null;
            return UpdateSlaveDependencies(skipUpdateDependencies);
        }
    }
}
