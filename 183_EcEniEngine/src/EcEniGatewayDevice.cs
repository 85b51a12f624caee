using System;

using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace EcEniEngine
{
    /// <summary>
    /// A generic gateway device that supports EtherCAT legacy devices (CX8095, CX8190, etc).
    /// </summary>
    public class EcEniGatewayDevice : EcEniTreeDevice
    {
        // Public interface
        public enum EGatewayFeature
        {
            EOdEntries = 0,
            EMove,
            ECopy,
            EFixedPdos,
            ERenamePdos,
            EAppendMultipleDevices,
            EHideMdpSupport,
            EOdActions,
            ENameIsReadOnly,
            EAddressIsHidden,
            ESlotModuleData,
            EFilterData,
            ESettingsView,
            EModulesView,
            ECustomView,
            EFilterView,
            EGeneralView,
            EPdoView,
            EVariablesView,
            EHideTree,
        };

        public enum OdDataType
        {
            EString = 0,
            EInt,
            EUint,
            EBool,
        };

        public class OdEntry
        {
            /// <summary>An optional parameter for an entry. It can be, for instance, a pointer to a structure that contains detailed information about what the entry represents.</summary> 
            public Object Data { get; set; }
            public uint Index { get; set; }
            public string Name { get; set; }
            public List<OdSubEntry> SubEntries { get; set; }
            public bool Visible { get; set; }

            public OdEntry()
            {
                SubEntries = new List<OdSubEntry>();
            }

            public override string ToString()
            {
                // The index is printed as at least four hex digits, so 0x1A00 shows as "0x1A00"
                // and 0x10000 shows as "0x10000".
                return string.Format("0x{0:X4} {1}", Index, Name ?? "Unknown");
            }

            /// <summary>
            /// Call this after SubEntries is replaced or filled from outside, or the sub entries
            /// keep a null or stale Parent.
            /// </summary>
            public void UpdateParentOfSubEntries()
            {
                foreach (OdSubEntry subEntry in SubEntries)
                    subEntry.Parent = this;
            }
        }

        public class OdSubEntry
        {
            /// <summary>An optional parameter for an subentry. It can be, for instance, a pointer to a structure that contains detailed information about what the subentry represents.</summary> 
            public Object Data { get; set; }
            public OdEntry Parent { get; set; }
            public string Name { get; set; }
            public OdDataType DataType { get; set; }
            public List<OdEnumEntry> EnumValues { get; set; }
            public string Value { get; set; }
            public bool Visible { get; set; }
            public bool ReadOnly { get; set; }

            public override string ToString()
            {
                return string.Format("{0}={1}", Name ?? "Unknown", Value ?? "");
            }
        }

        public class OdEnumEntry
        {
            public string Name { get; set; }
            public string Value { get; set; }

            public override string ToString()
            {
                return Name;
            }
        }
      
        public class GatewaySlot
        {
            public uint Index { get; set; }
            public string Name { get; set; }
            public override string ToString()
            {
                return Name ?? "Unknown";
            }
        }

        public class GatewayModule
        {
            public string Name { get; set; }
            public List<GatewayModuleEntry> ModuleEntries { get; set; }
            public override string ToString()
            {
                return Name ?? "Unknown";
            }
        }

        public class GatewayModuleEntry
        {
            public string Name { get; set; }
            public string TerminalName { get; set; }
            /// <summary>
            /// Only "IN" and "OUT" are accepted by FindModuleEntry.
            /// </summary>
            public string TypeName { get; set; } // can be "", "IN" or "OUT";
            public override string ToString()
            {
                return Name ?? "Unknown";
            }
        }

        public class GatewaySlotModuleData
        {
            public List<GatewaySlot> Slots { get; set; }
            public List<GatewayModule> Modules { get; set; }
            /// <summary>
            /// GatewaySlot does not override Equals or GetHashCode, so keys compare by reference. A
            /// slot with an equal Index but a different instance is a different key.
            /// </summary>
            public Dictionary<GatewaySlot, GatewayModuleEntry> Pairs { get; set; }

            public GatewaySlotModuleData()
            {
                Slots = new List<GatewaySlot>();
                Modules = new List<GatewayModule>();
                Pairs = new Dictionary<GatewaySlot, GatewayModuleEntry>();
            }
        }

        public class GatewayFilterData
        {
            /// <summary>An optional parameter on the filter collection level. It can possibly be a pointer to something that maintain the filter collection.</summary> 
            public Object Data { get; set; } 
            public List<GatewayFilter> FilterCollection { get; set; }

            public GatewayFilterData()
            {
                FilterCollection = new List<GatewayFilter>();
            }
        }

        public class GatewayFilter
        {
            public string Name { get; set; }
            public bool ReadOnly { get; set; }
            public List<GatewayFilter> FilterChildrenCollection { get; set; }
            public List<OdEntry> FilterSettings { get; set; }

            public GatewayFilter()
            {
                FilterChildrenCollection = new List<GatewayFilter>();
                FilterSettings = new List<OdEntry>();            
            }
            public override string ToString()
            {
                return Name ?? "Unknown";
            }
        }

        public enum EGatewayAction
        {
            EActivate = 0,
            ELoadModuleDataFile,
            EScanModules,
        }

        public class OdAction
        {
            public EGatewayAction Name { get; set; }
            public uint OdIndex { get; set; }
            /// <summary>
            /// The sub-index is signed, unlike OdIndex.
            /// </summary>
            public int OdSubIndex { get; set; }
            public Dictionary<string, string> AddInfo { get; set; } // for optional Od actions

            public OdAction()
            {
                AddInfo = new Dictionary<string, string>();
            }
        }

        /// <summary>The list of supported gateway features.</summary> 
        public List<EGatewayFeature> GatewayFeatures { get; set; }

        public EcEniGatewayDevice() : base()
        {
            // Both lists start empty so that feature checks and PDO lookups work before anything
            // is loaded.
            GatewayFeatures = new List<EGatewayFeature>();
            ProcessImagePdos = new List<EcEniSlavePdo.Pdo>();
        }

        public override string ToString()
        {
            return "GatewayDevice [" + UniqueId + "]";
        }

        public override string ToTreeName()
        {
            // The tree name has no separator, so UniqueId 5 gives "GATEWAYDEVICE5".
            return "GATEWAYDEVICE" + UniqueId;
        }

        public bool GatewayIsSupported(EGatewayFeature feature)
        {
            // Duplicate features in the list are harmless because only presence is tested.
            return GatewayFeatures.Any(f => f == feature);
        }

        /// <summary>The relevant ports (i.e. terminals) are found in slot tree nodes (TreeNodeTypeCxSlot), with matching indexes.</summary> 
        public List<EcEniSlavePdo.Pdo> ProcessImagePdos { get; protected set; }

        /// <returns>List of all OD entries or null in case of an error.</returns> 
        public virtual List<OdEntry> ReadOdEntries()
        {
            // The base has no OD access, so it returns null, which callers must read as an error.
            return null;
        }

        /// <summary>Used to write an OD SubEntry alone. The subEntry must first be spawned from a sub entry obtained from the ReadOdEntries function.</summary> 
        public virtual bool WriteOdSubEntry(List<OdEntry> entries, OdSubEntry subEntry, string value)
        {
            // The base only changes the in-memory sub entry and always reports success. The
            // entries list is not used here.
            subEntry.Value = value;
            return true;
        }

        /// <summary>Writes the entire list of OD entries to the gateway. The entries  must first be read using ReadOdEntries.</summary> 
        public virtual bool WriteOdEntries(List<OdEntry> entries, bool skipUpdateDependencies = false)
        {
            // The base cannot write to a device, so it always reports failure. This also applies
            // to the other overridable write, run, apply and clear methods below.
            return false;
        }

        public virtual bool RunOdAction(OdAction action, bool skipUpdateDependencies = false)
        {
            return false;
        }

        public virtual GatewaySlotModuleData ReadSlotModuleData()
        {
            return null;
        }

        /// <summary>Slots can be moved between slot data.</summary> 
        public virtual bool ApplySlot(GatewaySlot slot, GatewayModuleEntry moduleEntry, bool skipUpdateDependencies = false)
        {
            return false;
        }

        public virtual bool ClearSlot(GatewaySlot slot, bool skipUpdateDependencies = false)
        {
            return false;
        }

        public virtual GatewayFilterData ReadFilterData()
        {
            return null;
        }

        /// <summary>Used to update the filter write a GatewayFilterSetting alone. The subEntry must first be spawned from a sub entry obtained from the ReadFilterData function.</summary> 
        public virtual bool WriteFilterData(GatewayFilterData filterData, OdSubEntry subEntry, string value)
        {
            // As with WriteOdSubEntry, the base only sets the value locally and always returns
            // true.
            subEntry.Value = value;
            return true;
        }

        /// <summary>Writes the entire TreeView filter collection to the gateway. The entries  must first be read using ReadFilterData.</summary> 
        public virtual bool WriteFilterData(GatewayFilterData filterData, bool skipUpdateDependencies = false)
        {
            return false;
        }

        /// <returns>List of registered OD actios or null if none are registered (no error).</returns> 
        public virtual OdAction[] GetOdActions()
        {
            // Unlike ReadOdEntries, null here means no actions are registered, not a failure.
            return null;
        }

        public static string OdDatatypeToString(OdDataType datatype)
        {
            // EInt and EUint are reported as 32-bit types whatever the stored value.
            if (datatype == OdDataType.EBool)
                return "BOOL";
            else if (datatype == OdDataType.EInt)
                return "INT32";
            else if (datatype == OdDataType.EUint)
                return "UINT32";

            // EString, and any value not listed above, maps to "STRING".
            return "STRING";
        }

        /// <summary>Finds a specific module entry from module entry data, given a terminal name (i.e. datatype) such as \NX1001-1. forInput specifies which variables direction we are after.</summary> 
        public static GatewayModuleEntry FindModuleEntry(GatewaySlotModuleData slotModuleData, string dataType, bool forInput)
        {
            foreach (GatewayModule module in slotModuleData.Modules)
            {
                foreach (GatewayModuleEntry moduleEntry in module.ModuleEntries)
                {
                    if (moduleEntry == null)
                        continue;

                    // An entry whose TypeName is "" matches neither direction, so it can never be
                    // returned.
                    if (forInput && moduleEntry.TypeName != "IN")
                        continue;

                    if (!forInput && moduleEntry.TypeName != "OUT")
                        continue;

                    // The terminal name must match exactly and case-sensitively. The first
                    // matching entry in module order wins.
                    if (!moduleEntry.TerminalName.Equals(dataType))
                        continue;

                    return moduleEntry;
                }
            }

            return null;
        }

        /// <summary>Reads enumerator data to a list from a string on the form "1=Hey;2=Ho"</summary> 
        internal static List<OdEnumEntry> ReadOdEnumValues(string enumValue)
        {
            var enumEntries = new List<OdEnumEntry>();

            if (enumValue == null)
                return enumEntries;

            var values = enumValue.Split(new char[] { ';' });
            if (values.Length == 0)
                return enumEntries;

            foreach (var value in values)
            {
                // A piece must contain exactly one '=' or it is skipped. This drops an empty
                // trailing piece such as the one after "1=Hey;" and any piece with a second '='.
                var items = value.Split(new char[] { '=' });
                if (items.Length != 2)
                    continue;

                // The left side becomes Value and the right side becomes Name, so "1=Hey" gives
                // Value "1" and Name "Hey", and ToString shows "Hey".
                var enumEntry = new OdEnumEntry() { Name = items[1].Trim(), Value = items[0].Trim() };
                enumEntries.Add(enumEntry);
            }
            return enumEntries;
        }

        /// <summary>Cx9020 datatypes must be on the form "PDO_01 WORD" to get HMI vars in TC2.</summary> 
        internal static string GenerateModulePdoDataType(string dataType)
        {
            if (String.IsNullOrEmpty(dataType))
                return dataType;

            // Only the form "<count> <type>" with a count of at least 1 is converted. Anything
            // else, including a non-numeric first token or an extra space, is returned unchanged.
            string[] splited = dataType.Split(new char[] { ' ' });
            if (splited.Length != 2)
                return dataType;

            uint size = 0;
            if (!UInt32.TryParse(splited[0], out size) || size == 0)
                return dataType;

            string type = splited[1];

            if (type.Equals("BYTE")) type = "USINT";
            else if (type.Equals("WORD")) type = "UINT";
            else if (type.Equals("DWORD")) type = "UDINT";
            else if (type.Equals("FLOAT32")) type = "REAL";
            else
                return dataType; // unknown

            // A count of 1 yields the scalar name, so "1 DWORD" gives "UDINT".
            if (size == 1)
                return type;

            // Arrays map some element types again: BYTE arrays stay BYTE and FLOAT32 arrays become
            // UDINT. For example, "4 FLOAT32" gives "ARRAY [0..3] OF UDINT" and "2 WORD" gives
            // "ARRAY [0..1] OF UINT".
            if (type.Equals("USINT")) type = "BYTE";
            if (type.Equals("REAL")) type = "UDINT";

            return "ARRAY [0.." + (size - 1).ToString() + "] OF " + type;
        }
    }
}
