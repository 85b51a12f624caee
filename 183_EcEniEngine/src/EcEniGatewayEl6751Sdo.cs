/*
 * Holds the settings of one CANopen SDO (index, subindex, length and value) and exposes them as
 * object-dictionary entry 1. Those four sit at positions 0 to 3, followed by hidden Name and
 * Remove. ReadOdEntries builds the list once and caches it in _odEntries. WriteOdEntries parses
 * positions 0 to 3 back into Settings and clears the cache so the next read is rebuilt. It then
 * returns the result of UpdateSlaveDependencies.
 */
using System.Collections.Generic;

namespace EcEniEngine
{
    public class EcEniGatewayEl6751Sdo : EcEniGatewaySlave
    {
        /// <summary>
        /// No constructor sets these, so a new SDO starts with all four values at 0.
        /// </summary>
        public class El6751SdoSettings
        {
            public ushort Index { get; set; }
            public byte SubIndex { get; set; }
            public ushort Length { get; set; }
            public uint Value { get; set; }
        }

        public El6751SdoSettings Settings { get; set; }
        /// <summary>
        /// Cached result of ReadOdEntries; null forces a rebuild from Settings.
        /// </summary>
        private List<EcEniGatewayDevice.OdEntry> _odEntries = null;
        
        /// <summary>
        /// Creating Settings here lets ReadOdEntries format its values on the first call.
        /// </summary>
        public EcEniGatewayEl6751Sdo(EcEniGateway gateway)
            : base(gateway)
        {
            GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.EAddressIsHidden);
            GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.EOdEntries);
            GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.ESettingsView);
            GatewayFeatures.Add(EcEniGatewayDevice.EGatewayFeature.EGeneralView);

            Name = "CANopen SDO";
            Settings = new El6751SdoSettings();
        }

        public override string ToString()
        {
            return Name;
        }

        public override string ToTreeName()
        {
            // With UniqueId 7 and the default name this gives "S7 - CANopen SDO".
            return "S" + UniqueId + " - " + Name;
        }

        public override List<EcEniGatewayDevice.OdEntry> ReadOdEntries()
        {
            // Returns the cached list unchanged until WriteOdEntries sets _odEntries to null.
            if (_odEntries != null) return _odEntries;

            List<EcEniGatewayDevice.OdEntry> entries = new List<EcEniGatewayDevice.OdEntry>();

            // Settings
            EcEniGatewayDevice.OdEntry odEntry = new EcEniGatewayDevice.OdEntry();
            odEntry.Index = 1;
            odEntry.Name = "Settings";
            odEntry.Visible = true;

            EcEniGatewayDevice.OdSubEntry odSubEntryIndex = new EcEniGatewayDevice.OdSubEntry();
            odSubEntryIndex.Name = "Index";
            odSubEntryIndex.DataType = EcEniGatewayDevice.OdDataType.EUint;
            odSubEntryIndex.ReadOnly = false;
            odSubEntryIndex.Value = Settings.Index.ToString();
            odSubEntryIndex.Visible = true;
            odEntry.SubEntries.Add(odSubEntryIndex);

            EcEniGatewayDevice.OdSubEntry odSubEntrySubIndex = new EcEniGatewayDevice.OdSubEntry();
            odSubEntrySubIndex.Name = "SubIndex";
            odSubEntrySubIndex.DataType = EcEniGatewayDevice.OdDataType.EUint;
            odSubEntrySubIndex.ReadOnly = false;
            odSubEntrySubIndex.Value = Settings.SubIndex.ToString();
            odSubEntrySubIndex.Visible = true;
            odEntry.SubEntries.Add(odSubEntrySubIndex);

            EcEniGatewayDevice.OdSubEntry odSubEntryLength = new EcEniGatewayDevice.OdSubEntry();
            odSubEntryLength.Name = "Length";
            odSubEntryLength.DataType = EcEniGatewayDevice.OdDataType.EUint;
            odSubEntryLength.ReadOnly = false;
            odSubEntryLength.Value = Settings.Length.ToString();
            odSubEntryLength.Visible = true;
            // Length is offered as a choice of 0 to 4, each with a name equal to its value.
            // WriteOdEntries parses whatever text comes back, so on write it is not held to these
            // choices.
            odSubEntryLength.EnumValues = new List<EcEniGatewayDevice.OdEnumEntry>()
            {
                new EcEniGatewayDevice.OdEnumEntry() { Name = "0", Value = "0"},
                new EcEniGatewayDevice.OdEnumEntry() { Name = "1", Value = "1"},
                new EcEniGatewayDevice.OdEnumEntry() { Name = "2", Value = "2"},
                new EcEniGatewayDevice.OdEnumEntry() { Name = "3", Value = "3"},
                new EcEniGatewayDevice.OdEnumEntry() { Name = "4", Value = "4"},
            };
            odEntry.SubEntries.Add(odSubEntryLength);

            EcEniGatewayDevice.OdSubEntry odSubEntryValue = new EcEniGatewayDevice.OdSubEntry();
            odSubEntryValue.Name = "Value";
            odSubEntryValue.DataType = EcEniGatewayDevice.OdDataType.EUint;
            odSubEntryValue.ReadOnly = false;
            // Value is held as a full uint; Length does not limit it in this code.
            odSubEntryValue.Value = Settings.Value.ToString();
            odSubEntryValue.Visible = true;
            odEntry.SubEntries.Add(odSubEntryValue);

            EcEniGatewayDevice.OdSubEntry odSubEntryName = new EcEniGatewayDevice.OdSubEntry();
            odSubEntryName.Name = "Name";
            odSubEntryName.DataType = EcEniGatewayDevice.OdDataType.EString;
            odSubEntryName.ReadOnly = false;
            // Name and Remove, at positions 4 and 5, are hidden and are not read back by
            // WriteOdEntries.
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
            // Positions must match ReadOdEntries. Ranges follow the parse types: Index and Length
            // 0 to 65535, SubIndex 0 to 255, Value 0 to 4294967295. Text outside a range or not
            // numeric makes Parse throw, and fields parsed before it keep their new values.
            Settings.Index = ushort.Parse(EcEniGateway.GetOdValue(entries, 1, 0, Settings.Index.ToString()));
            Settings.SubIndex = byte.Parse(EcEniGateway.GetOdValue(entries, 1, 1, Settings.SubIndex.ToString()));
            Settings.Length = ushort.Parse(EcEniGateway.GetOdValue(entries, 1, 2, Settings.Length.ToString()));
            Settings.Value = uint.Parse(EcEniGateway.GetOdValue(entries, 1, 3, Settings.Value.ToString()));

            // Dropping the cache makes the next ReadOdEntries show the stored values.
            _odEntries = null;
            return UpdateSlaveDependencies(skipUpdateDependencies);
        }
    }
}
