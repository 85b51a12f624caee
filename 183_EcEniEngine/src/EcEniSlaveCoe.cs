/*
 * Models the CoE side of one slave's configuration. Create sets the slave's CoE feature flags from
 * its mailbox information, and Read copies the PDO setting, init commands and diagnostic messages
 * into this object. The init command methods write straight into the slave's information list and
 * then call Slave.Device.UpdateDependencies so derived data follows. The offline object dictionary
 * is built on the first OdEntries access, cached, and dropped again by Read. ExportOd turns those
 * entries back into an EcEsiInfoOd, building the data-type table first so objects can refer to it,
 * and writes it as indented XML.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using EcEniEngine.EniGenerator;
using EcEniEngine.Xml.Esi;
using DraneZa;
using EcLogger = DraneZa.Logger;

namespace EcEniEngine {
    /// <summary>
    /// Wraps one EcEniSlave. Every read and write goes through Slave.SlaveConfig, so this class
    /// keeps no configuration of its own apart from the cached OD, the InitCmds snapshot and the
    /// DiagMessages reference.
    /// </summary>
    public class EcEniSlaveCoe {
        #region Constructor

        /// <summary>
        /// Private so that instances only come from Create. It gives InitCmds, DiagMessages and
        /// Settings empty values, so they are never null before Read runs.
        /// </summary>
        private EcEniSlaveCoe(EcEniSlave slave) {
            Slave = slave;
            var emptyInitCmdList = new List<InitCmd>();
            InitCmds = emptyInitCmdList.AsReadOnly();
            DiagMessages = new Dictionary<uint, string>();
            Settings = new CoeSettings();
        }

        /// <summary>
        /// Returns null only when the argument assertion reports a failure. A slave without mailbox
        /// or CoE information still gets an instance, but no CoE feature flag is added to it.
        /// </summary>
        public static EcEniSlaveCoe Create(EcEniSlave slave) {
            
            if (EcLogger.InternalError.AssertArgument(slave != null, "EcSlaveCoe: slave is null!")) return null;

            var coe = new EcEniSlaveCoe(slave);

            if (slave.SlaveConfig.Information.Mailbox == null) return coe;
            if (slave.SlaveConfig.Information.Mailbox.Coe == null) return coe;

            // ECoe is added before the optional sub-features. Later checks such as ReadOfflineOd
            // only test ECoe to decide whether any CoE data exists.
            slave.Features.Add(EcEniSlave.EFeature.ECoe);

            if (slave.SlaveConfig.Information.Mailbox.Coe.SdoInfo)
                slave.Features.Add(EcEniSlave.EFeature.ECoeSdoInfo);
            if (slave.SlaveConfig.Information.Mailbox.Coe.PdoUpload)
                slave.Features.Add(EcEniSlave.EFeature.ECoePdoUpload);
            if (slave.SlaveConfig.Information.Mailbox.Coe.PdoAssign)
                slave.Features.Add(EcEniSlave.EFeature.ECoePdoAssign);
            if (slave.SlaveConfig.Information.Mailbox.Coe.CompleteAccess)
                slave.Features.Add(EcEniSlave.EFeature.ECoeCompleteAccess);
            if (slave.SlaveConfig.Information.Mailbox.Coe.DiagHistory)
                slave.Features.Add(EcEniSlave.EFeature.ECoeDiagHistory);

            // With MDP support, the offline OD flag needs only a non-null object dictionary.
            // Without MDP it also needs at least one object. For example, an empty dictionary sets
            // ECoeOfflineOd on an MDP slave but not on a plain slave.
            if (slave.SlaveConfig.Information.MdpSupported) {
                if (slave.SlaveConfig.Information.FirstProfile != null && slave.SlaveConfig.Information.FirstProfile.ObjectDictionary != null) {
                    slave.Features.Add(EcEniSlave.EFeature.ECoeOfflineOd);               
                }
            }
            else {
                if (slave.SlaveConfig.Information.FirstProfile != null && slave.SlaveConfig.Information.FirstProfile.ObjectDictionary != null && slave.SlaveConfig.Information.FirstProfile.ObjectDictionary.Objects.Count > 0) {
                    slave.Features.Add(EcEniSlave.EFeature.ECoeOfflineOd);
                }
            }
         

            return coe;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Holds the nullable PDO setting that Read fills from the slave's mailbox information.
        /// Write takes a separate CoeSettings argument.
        /// </summary>
        public CoeSettings Settings { get; private set; }
        public EcEniSlave Slave { get; private set; }
        /// <summary>
        /// Snapshot built by Read from the dependency list. Read replaces it only when that list is
        /// non-null, otherwise the previous snapshot stays. The setter is public, so callers may
        /// also replace it.
        /// </summary>
        public ReadOnlyCollection<InitCmd> InitCmds { get; set; }

        /// <summary>
        /// Cache of the converted offline OD. Null means "build on next access". Read sets it back
        /// to null so a reload is picked up.
        /// </summary>
        private List<CoeOdEntry> _odEntries;

        /// <summary>
        /// Lazily calls ReadOfflineOd once and keeps the result. ReadOfflineOd returns an empty
        /// list rather than null when there is nothing to read, so an empty result is cached too
        /// and is not rebuilt until Read clears it.
        /// </summary>
        public List<CoeOdEntry> OdEntries {
            get { return _odEntries ?? (_odEntries = ReadOfflineOd()); }
        }

        #region Diagnosis

        /// <summary>
        /// Starts as an empty dictionary. Read replaces it with the first profile's DiagMessages
        /// only when that profile and its dictionary both exist.
        /// </summary>
        public Dictionary<uint, string> DiagMessages { get; private set; }
                		
        #endregion

        #region  Enumeration

        /// <summary>
        /// The numeric values equal the profile numbers, so a cast to int yields 402 or 5001
        /// directly. ENone is 0.
        /// </summary>
        public enum EProfileNo {
            ENone = 0,
            ECia402 = 402,
            EMdp5001 = 5001,
        }

        /// <summary>
        /// Maps the ESI profile number of the first profile onto this enum. Any profile number
        /// other than the two listed, and a missing profile, both give ENone.
        /// </summary>
        public EProfileNo ProfileNo {
            get {
                if (Slave.SlaveConfig.Information.FirstProfile != null)
                {
                    var type = Slave.SlaveConfig.Information.FirstProfile.ProfileNo;
                    if (type == EcEsiInfoProfileNo.ECia402) return EProfileNo.ECia402;
                    else if (type == EcEsiInfoProfileNo.EMdp5001) return EProfileNo.EMdp5001;
                    else return EProfileNo.ENone;
                }

                return EProfileNo.ENone;
             }
        }

        /// <summary>
        /// Null when the slave has no first profile, otherwise whatever channel count that profile
        /// reports.
        /// </summary>
        public uint? ChannelCount
        {
            get
            {
                if (Slave.SlaveConfig.Information.FirstProfile != null)
                {                   
                    return Slave.SlaveConfig.Information.FirstProfile.ChannelCount;
                }

                return null;
            }
        }
       
        #endregion

        #endregion

        /// <summary>
        /// PdoConfig is nullable so an unread state can be told apart from false. Write stores a
        /// null value as false.
        /// </summary>
        public class CoeSettings {
            public bool? PdoConfig { get; set; }                   
        }

        /// <summary>
        /// Adapts the read-only init command list to EcListHelper.IItemList. Get passes the index
        /// straight to the collection, so an out-of-range index throws ArgumentOutOfRangeException.
        /// </summary>
        public class ItemListInitCmd : EcListHelper.IItemList {
            private readonly ReadOnlyCollection<InitCmd> _list;

            /// <summary>
            /// Throws ArgumentNullException when the list assertion reports a failure, so an
            /// instance always holds a list.
            /// </summary>
            public ItemListInitCmd(ReadOnlyCollection<InitCmd> list) {
                if (EcLogger.InternalError.AssertListArgument(list, "EcEniSlaveCoe.ItemListInitCmd: list is null!"))
                    throw new ArgumentNullException("list");
                _list = list;
            }

            public EcListHelper.IItem Get(int idx) {
                return _list[idx];
            }

            public int Size() {
                return _list.Count;
            }
        }

        /// <summary>
        /// An editable copy of one init command. Id serves as the list helper's item id.
        /// InfoCommandObject links the copy to the configuration object that Edit, Move and Remove
        /// act on.
        /// </summary>
        public class InitCmd : EcEniSlaveInitCmd, EcListHelper.IItemId {
            #region EcListHelper.IItemId Members

            public bool Fixed { get; set; }
            public bool CompleteAccess { get; set; }
            public uint Ccs { get; set; }
            public uint Index { get; set; }
            public uint SubIndex { get; set; }
            public uint Id { get; set; }

            /// <summary>
            /// Set by ConvertInitCmd to the source EcInfoCoeInitCommand. Without it, EditInitCmd,
            /// CanMoveInitCmd and MoveInitCmd refuse the command.
            /// </summary>
            public object InfoCommandObject { get; set; }

            /// <summary>
            /// Casts the stored object. A null reference stays null, and any other type throws
            /// InvalidCastException.
            /// </summary>
            internal EcInfoCoeInitCommand InfoCommand {
                get { return (EcInfoCoeInitCommand)InfoCommandObject; }
            }

            #endregion

            /// <summary>
            /// A new command defaults to Ccs 1. ConvertInitCmd overwrites it with the source value.
            /// </summary>
            public InitCmd() {
                Ccs = 1;
            }

            public uint GetItemId() {
                return Id;
            }

            /// <summary>
            /// Pads SubIndex to three decimal digits and Index and Id to four hex digits. For
            /// example, Index 0x1C12, SubIndex 1 and Id 5 give "0x1C12:001:0x0005".
            /// </summary>
            public override string ToListItem() {
                return string.Format("0x{0:X4}:{1:D3}:0x{2:X4}", Index, SubIndex, Id);
            }

            /// <summary>
            /// Builds one string from the base hash and every field, then hashes that string.
            /// Booleans add "True" or "False" and numbers are added in decimal with no separators,
            /// so any change in any field changes the string.
            /// </summary>
            public override int ToHashItem() {
                var str = "";
                str += base.ToHashItem().ToString();
                str += Fixed.ToString();
                str += CompleteAccess.ToString();
                str += Ccs.ToString();
                str += Index.ToString();
                str += SubIndex.ToString();
                str += Id.ToString();

                return str.GetHashCode();
            }
        }

        #region Write methods

        /// <summary>
        /// Returns false, changing nothing, when the slave has no mailbox or CoE information.
        /// Otherwise it stores PdoConfig, with null becoming false, and refreshes the device's
        /// dependencies.
        /// </summary>
        public bool Write(CoeSettings coe) {
           if (Slave.SlaveConfig.Information.Mailbox == null) return false;
           if (Slave.SlaveConfig.Information.Mailbox.Coe == null) return false;

           Slave.SlaveConfig.Information.Mailbox.Coe.PdoConfig = coe.PdoConfig.HasValue ? coe.PdoConfig.Value : false;
           
            Slave.Device.UpdateDependencies();
            return true;
        }

        #endregion

        #region Read methods

        /// <summary>
        /// Expects the slave to have mailbox CoE information and a dependency mailbox CoE section,
        /// because both are read without checks. It also clears the OD cache, so the next OdEntries
        /// access rebuilds it from the current profile.
        /// </summary>
        public void Read() {
            // The settings object is taken from Slave.CoeData rather than from this instance's
            // Settings property.
            var settings = Slave.CoeData.Settings;

            settings.PdoConfig = Slave.SlaveConfig.Information.Mailbox.Coe.PdoConfig;
            
            //Read initcommands
            if (Slave.SlaveConfig.Dependency.Mailbox.Coe.CoEInitCommands != null) {
                var list = new List<InitCmd>();
                foreach (var initCmdDependency in Slave.SlaveConfig.Dependency.Mailbox.Coe.CoEInitCommands) {
                    // Dependency entries without Information are skipped, so InitCmds can be
                    // shorter than the dependency list.
                    if (initCmdDependency.Information == null) continue;

                    var initCmdEni = initCmdDependency.Information;
                    // Each command keeps a link to its source object, so later edits made through
                    // this list reach the configuration.
                    var initCmd = ConvertInitCmd(initCmdEni);
                    list.Add(initCmd);
                }
                InitCmds = list.AsReadOnly();
            }
            // Read diag history
            if (Slave.SlaveConfig.Information.FirstProfile != null && (Slave.SlaveConfig.Information.FirstProfile.DiagMessages != null)) {
                DiagMessages = Slave.SlaveConfig.Information.FirstProfile.DiagMessages;
            }
                       
            // Read od
            _odEntries = null;
        }

        /// <summary>
        /// Copies every field except Transition in the initializer and keeps the source in
        /// InfoCommandObject. The transitions are then cast one by one from EcTransitionType by
        /// numeric value.
        /// </summary>
        internal static InitCmd ConvertInitCmd(EcInfoCoeInitCommand initCmd) {
            var coeInit = new InitCmd {
                Fixed = initCmd.Fixed,
                CompleteAccess = initCmd.CompleteAccess,
                Ccs = initCmd.Ccs,
                Index = initCmd.Index,
                SubIndex = initCmd.SubIndex,
                Data = initCmd.Data,
                Comment = initCmd.Comment,
                InfoCommandObject = initCmd,
                Id = initCmd.Id,
            };

            // The cast keeps the numeric value only, so both transition enums must use the same
            // numbers for each state change.
            foreach (EcTransitionType cmdType in initCmd.Transition) {
                coeInit.Transition.Add((EcEniSlaveInitCmd.ETransition)cmdType);
            }
            return coeInit;
        }
        #endregion
        #region Object Dictionary

        /// <summary>
        /// Makes one CoeOdEntry per object and one CoeOdSubEntry per entry, in the enumeration
        /// order of the source dictionaries. Returns null only when the argument assertion fails.
        /// An empty OD gives an empty list.
        /// </summary>
        public List<CoeOdEntry> ConvertEniOdToCoeOdEntries(EcEniOd coeOd) {
            if (EcLogger.InternalError.AssertArgument(coeOd != null, "EcEniSlaveCoe.ReadOfflineOd: coeOd is null!")) return null;

            var coeDict = new List<CoeOdEntry>();

            foreach (var coeOdObject in coeOd.Objects) {
                var odEntry = new CoeOdEntry();

                // The source object is kept so GenerateOd can later rebuild ESI objects from the
                // same data.
                odEntry.OdObject = coeOdObject.Value;
                odEntry.Name = coeOdObject.Value.Name;
                odEntry.Index = coeOdObject.Value.Index;
                odEntry.BitSize = coeOdObject.Value.BitSize;
                odEntry.DependOnSlot = coeOdObject.Value.DependOnSlot;
                odEntry.DependOnSlotGroup = coeOdObject.Value.DependOnSlotGroup;


                foreach (var coeOdEntry in coeOdObject.Value.Entries) {
                    var eniOdEntry = coeOdEntry.Value;

                    var subEntry = new CoeOdSubEntry();
                    subEntry.Name = eniOdEntry.Name;
                    subEntry.SubIndex = eniOdEntry.SubIndex;
                    // Value conversion is done by EcTypeConverter using the entry's own type, so
                    // each sub-entry carries a typed object and a formatted string.
                    subEntry.Value = EcTypeConverter.ConvertOdEntryValue(eniOdEntry, eniOdEntry.Value);
                    // The minimum is left null when its type is EUnknown rather than being
                    // converted.
                    subEntry.MinValue = eniOdEntry.MinValue.Type != EcEniOdDataType.EUnknown ? EcTypeConverter.ConvertOdEntryValue(eniOdEntry, eniOdEntry.MinValue) : null;
                    subEntry.MaxValue = eniOdEntry.MinValue.Type != EcEniOdDataType.EUnknown ? EcTypeConverter.ConvertOdEntryValue(eniOdEntry, eniOdEntry.MaxValue) : null;
                    subEntry.Unit = UnitHelper.ConvertUnit(eniOdEntry.Unit);
                    subEntry.EnumValues = EcTypeConverter.ConvertEnumConstants(eniOdEntry);
                    subEntry.ValueAsString = EcTypeConverter.ConvertOdEntryToString(eniOdEntry);
                    subEntry.Type = eniOdEntry.Value.Type;
                    subEntry.TypeAsString = EcTypeConverter.ConvertOdEntryToType(eniOdEntry);
                    // Flags are kept both as a list of ECoeOdFlags and as the source's own string
                    // form.
                    subEntry.Flags = ConvertFlags(eniOdEntry.Flags);
                    subEntry.FlagsAsString = eniOdEntry.Flags.ToString();
                    subEntry.BitSize = eniOdEntry.BitSize;
                    // The source entry is kept so the sub-entry's conversion helpers can format
                    // new values with the right type.
                    subEntry.OdObject = eniOdEntry;
                    odEntry.SubEntries.Add(subEntry);

                }

               
                coeDict.Add(odEntry);
            }

            return coeDict;
        }

        /// <summary>
        /// Returns null when the assertion on a null argument reports a failure. Each access state
        /// becomes a separate read flag and write flag: EReadWrite gives both, EReadOnly only read,
        /// EWriteOnly only write, and any other value neither.
        /// </summary>
        public static List<ECoeOdFlags> ConvertFlags(EcEniOdFlags flags) {
            if (EcLogger.InternalError.Assert(flags != null, "ConvertFlags: flags is null!")) return null;

            List<ECoeOdFlags> coeFlags = new List<ECoeOdFlags>();
            if (flags.RxPdoMapping) coeFlags.Add(ECoeOdFlags.ERxPdoMapping);
            if (flags.TxPdoMapping) coeFlags.Add(ECoeOdFlags.ETxPdoMapping);
            // For example, PreOpAccess EReadWrite passes both this test and the next one and adds
            // EPreOpAccessRead and EPreOpAccessWrite.
            if (flags.PreOpAccess == EcEniOdAccessFlags.EReadOnly || flags.PreOpAccess == EcEniOdAccessFlags.EReadWrite)
                coeFlags.Add(ECoeOdFlags.EPreOpAccessRead);
            if (flags.PreOpAccess == EcEniOdAccessFlags.EWriteOnly || flags.PreOpAccess == EcEniOdAccessFlags.EReadWrite)
                coeFlags.Add(ECoeOdFlags.EPreOpAccessWrite);
            if (flags.SafeOpAccess == EcEniOdAccessFlags.EReadOnly || flags.SafeOpAccess == EcEniOdAccessFlags.EReadWrite)
                coeFlags.Add(ECoeOdFlags.ESafeOpAccessRead);
            if (flags.SafeOpAccess == EcEniOdAccessFlags.EWriteOnly || flags.SafeOpAccess == EcEniOdAccessFlags.EReadWrite)
                coeFlags.Add(ECoeOdFlags.ESafeOpAccessWrite);
            if (flags.OpAccess == EcEniOdAccessFlags.EReadOnly || flags.OpAccess == EcEniOdAccessFlags.EReadWrite)
                coeFlags.Add(ECoeOdFlags.EOpAccessRead);
            if (flags.OpAccess == EcEniOdAccessFlags.EWriteOnly || flags.OpAccess == EcEniOdAccessFlags.EReadWrite)
                coeFlags.Add(ECoeOdFlags.EOpAccessWrite);
            // Backup and Setting are nullable. Only an explicit true adds the flag, so null and
            // false are treated alike.
            if (flags.Backup.HasValue && flags.Backup.Value) coeFlags.Add(ECoeOdFlags.EBackup);
            if (flags.Setting.HasValue && flags.Setting.Value) coeFlags.Add(ECoeOdFlags.ESetting);
           
            // SdoAccess has one value, so at most one of ECompleteAccess and ESubIndexAccess is
            // added.
            if (flags.SdoAccess == EcEsiInfoOdSdoAccess.ECompleteAccess) coeFlags.Add(ECoeOdFlags.ECompleteAccess);
            if (flags.SdoAccess == EcEsiInfoOdSdoAccess.ESubIndexAccess) coeFlags.Add(ECoeOdFlags.ESubIndexAccess);


            return coeFlags;
        }

        #endregion

        /// <summary>
        /// Flat flag set that ConvertFlags produces. Each access state is split into separate read
        /// and write members.
        /// </summary>
        public enum ECoeOdFlags {
            ERxPdoMapping,
            ETxPdoMapping,
            EPreOpAccessRead,
            EPreOpAccessWrite,
            ESafeOpAccessRead,
            ESafeOpAccessWrite,
            EOpAccessRead,
            EOpAccessWrite,
            EBackup,
            ESetting,
            ECompleteAccess,
            ESubIndexAccess,
        }

        /// <summary>
        /// Turns a packed 32-bit unit code into a text symbol using the two lookup tables below.
        /// </summary>
        internal class UnitHelper {
            /// <summary>
            /// Keyed by the top byte of the unit code. The string is put in front of the numerator
            /// symbol.
            /// </summary>
            private static readonly Dictionary<uint, string> PrefixDict = new Dictionary<uint, string> {
                { 0, "" },
                { 18, "E" },
                { 15, "P" },
                { 12, "T" },
                { 9, "G" },
                { 6, "M" },
                { 3, "k" },
                { 2, "h" },
                { 1, "da" },
                { 255, "d" },
                { 254, "c" },
                { 252, "100u" },
                { 253, "m" },
                { 250, "u" },
                { 247, "n" },
                { 244, "p" },
                { 241, "f" },
                { 238, "a" },
            };

            /// <summary>
            /// Keyed by the numerator and denominator bytes. The same table is used for both
            /// positions.
            /// </summary>
            private static readonly Dictionary<uint, string> NumAndDenomDict = new Dictionary<uint, string> {
                { 0, "" },
                { 1, "m" },
                { 2, "kg" },
                { 3, "s" },
                { 4, "A" },
                { 5, "K" },
                { 6, "mol" },
                { 7, "cd" },
                { 16, "rad" },
                { 17, "sr" },
                { 32, "Hz" },
                { 33, "N" },
                { 34, "Pa" },
                { 35, "J" },
                { 36, "W" },
                { 37, "C" },
                { 38, "V" },
                { 39, "F" },
                { 40, "Ω" },
                { 41, "S" },
                { 42, "Wb" },
                { 43, "T" },
                { 44, "H" },
                { 45, "°C" },
                { 46, "lm" },
                { 47, "lx" },
                { 48, "Bq" },
                { 49, "Gy" },
                { 50, "Sv" },
                { 51, "kat" },
                { 64, "g*" },
                { 65, "°" },
                { 66, "'" },
                { 67, "''" },
                { 68, "l" },
                { 69, "a" },
                { 70, "ha" },
                { 71, "min" },
                { 72, "h" },
                { 73, "d" },
                { 74, "a" },
                { 75, "g" },
                { 76, "t" },
                { 78, "bar" },
                { 79, "P" },
                { 80, "St" },
                { 81, "eV" },
                { 82, "u" },
                { 83, "AU" },
                { 84, "pc" },
                { 85, "m/s²" },
                { 86, "Nm" },
                { 87, "s²" },
                { 88, "m²" },
                { 89, "m³" },
                { 90, "Pa s" },
                { 91, "J/(kg K)" },
                { 92, "W/(m K)" },
                { 93, "J/(m K)" },
                { 94, "W/(m² sr)" },
                { 95, "kat/m³" },
            };

            /// <summary>
            /// Splits the code into bytes: bits 24-31 give the prefix, 16-23 the numerator and 8-15
            /// the denominator. The low byte is ignored. For example, 0x03010000 gives "k" + "m" =
            /// "km", and 0x00010300 gives "m/s". A null unit gives "".
            /// </summary>
            public static string ConvertUnit(uint? unit) {
                if (unit.HasValue) {
                    try {
                        byte prefix = (byte)(unit.Value >> 24);
                        byte numerator = (byte)(unit.Value >> 16);
                        byte denominator = (byte)(unit.Value >> 8);

                        // Numerator bytes from 0xA0 upward give an empty string before any table
                        // lookup.
                        if (numerator >= 0xA0 && numerator <= 0xFF) {
                            return "";
                        }

                        // A byte missing from either table throws KeyNotFoundException, which the
                        // catch below handles. For example, numerator 0x63 is not in the table, so
                        // 0x00630000 comes back as "6488064".
                        string value = PrefixDict[(uint)prefix] + NumAndDenomDict[(uint)numerator];
                        // A denominator of 0 means no denominator, so no "/" part is added.
                        if (denominator != 0) {
                            value += "/" + NumAndDenomDict[denominator];
                        }

                        return value;
                    }
                    catch (KeyNotFoundException) {
                        // Falls back to the decimal value of the whole code, so the caller always
                        // gets some text for an unknown unit.
                        return unit.ToString();
                    }

                }

                return "";
            }
        }

        /// <summary>
        /// A name and OD index pair describing one standard data type entry.
        /// </summary>
        internal class OdIndex {
            public OdIndex() {
            }

            public string Name { get; set; }
            public uint Index { get; set; }

            /// <summary>
            /// Gets the name from EcEniOdDataTypeHelper with a size argument of 0, so the name does
            /// not depend on any element count.
            /// </summary>
            private static OdIndex CreateOdIndex(EcEniOdDataType type, uint odIndex) {
                var value = new OdIndex{
                     Name = EcEniOdDataTypeHelper.GetName(type, 0), 
                     Index = odIndex
                };

                return value;
            }

            /// <summary>
            /// A fixed list built fresh on every call. Its order follows the groups written below,
            /// not ascending index.
            /// </summary>
            public static List<OdIndex> CoeGenOdIndexOfDataTypes() {

                return new List<OdIndex> {
                    CreateOdIndex(EcEniOdDataType.EBoolean, 0x0001),
                    CreateOdIndex(EcEniOdDataType.EByte, 0x001E),
                    CreateOdIndex(EcEniOdDataType.EWord, 0x001F),
                    CreateOdIndex(EcEniOdDataType.EDword, 0x0020),

                    CreateOdIndex(EcEniOdDataType.EBit1, 0x0030),
                    CreateOdIndex(EcEniOdDataType.EBit2, 0x0031),
                    CreateOdIndex(EcEniOdDataType.EBit3, 0x0032),
                    CreateOdIndex(EcEniOdDataType.EBit4, 0x0033),
                    CreateOdIndex(EcEniOdDataType.EBit5, 0x0034),
                    CreateOdIndex(EcEniOdDataType.EBit6, 0x0035),
                    CreateOdIndex(EcEniOdDataType.EBit7, 0x0036),
                    CreateOdIndex(EcEniOdDataType.EBit8, 0x0037),
                    CreateOdIndex(EcEniOdDataType.EBit9, 0x0038),
                    CreateOdIndex(EcEniOdDataType.EBit10, 0x0039),
                    CreateOdIndex(EcEniOdDataType.EBit11, 0x003A),
                    CreateOdIndex(EcEniOdDataType.EBit12, 0x003B),
                    CreateOdIndex(EcEniOdDataType.EBit13, 0x003C),
                    CreateOdIndex(EcEniOdDataType.EBit14, 0x003d),
                    CreateOdIndex(EcEniOdDataType.EBit15, 0x003e),
                    CreateOdIndex(EcEniOdDataType.EBit16, 0x003f),
                    CreateOdIndex(EcEniOdDataType.EBitArr8, 0x002D),
                    CreateOdIndex(EcEniOdDataType.EBitArr16, 0x002E),
                    CreateOdIndex(EcEniOdDataType.EBitArr32, 0x002F),

                    CreateOdIndex(EcEniOdDataType.EInteger8, 0x0002),
                    CreateOdIndex(EcEniOdDataType.EInteger16, 0x0003),
                    CreateOdIndex(EcEniOdDataType.EInteger24, 0x0010),
                    CreateOdIndex(EcEniOdDataType.EInteger32, 0x0004),
                    CreateOdIndex(EcEniOdDataType.EInteger40, 0x0012),
                    CreateOdIndex(EcEniOdDataType.EInteger48, 0x0013),
                    CreateOdIndex(EcEniOdDataType.EInteger56, 0x0014),
                    CreateOdIndex(EcEniOdDataType.EInteger64, 0x0015),

                    CreateOdIndex(EcEniOdDataType.EUnsigned8, 0x0005),
                    CreateOdIndex(EcEniOdDataType.EUnsigned16, 0x0006),
                    CreateOdIndex(EcEniOdDataType.EUnsigned24, 0x0016),
                    CreateOdIndex(EcEniOdDataType.EUnsigned32, 0x0007),
                    CreateOdIndex(EcEniOdDataType.EUnsigned40, 0x0018),
                    CreateOdIndex(EcEniOdDataType.EUnsigned48, 0x0019),
                    CreateOdIndex(EcEniOdDataType.EUnsigned56, 0x001A),
                    CreateOdIndex(EcEniOdDataType.EUnsigned64, 0x001B),

                    CreateOdIndex(EcEniOdDataType.EReal32, 0x0008),
                    CreateOdIndex(EcEniOdDataType.EReal64, 0x0011),

                    CreateOdIndex(EcEniOdDataType.EVisibleString, 0x0009),
                    CreateOdIndex(EcEniOdDataType.EOctetString, 0x000A),
                    CreateOdIndex(EcEniOdDataType.EUnicodeString, 0x000B),

                    CreateOdIndex(EcEniOdDataType.ETimeOfDay, 0x000C),
                    CreateOdIndex(EcEniOdDataType.ETimeDifference, 0x000D),

                    CreateOdIndex(EcEniOdDataType.EArrayOfInteger16, 0x0260),
                    CreateOdIndex(EcEniOdDataType.EArrayOfInteger8, 0x0261),
                    CreateOdIndex(EcEniOdDataType.EArrayOfInteger32, 0x0262),
                    CreateOdIndex(EcEniOdDataType.EArrayOfUnsigned32, 0x0263),
                };
            }
        }

        /// <summary>
        /// Packs the sub-entry values of the object with the given index into one byte array.
        /// Returns null when there is no such object or when the sub-entry bit sizes do not add up
        /// to whole bytes.
        /// </summary>
        public byte[] GenerateCompleteAccessData(uint index) {
            CoeOdEntry entry = OdEntries.FirstOrDefault(e => e.Index == index);
            if (entry == null) return null;

            uint totalBitSize = 0;
            foreach (var subEntry in entry.SubEntries) {
                totalBitSize += subEntry.BitSize;
            }

            // For example, sub-entries of 8, 16 and 3 bits sum to 27, which is not a multiple of
            // 8, so null is returned.
            if (totalBitSize%8 != 0) return null;

            uint offset = 0;
            List<bool> bitList = new List<bool>();
            byte[] data = new byte[totalBitSize/8];

            // combine values to one byte-array
            foreach (var subEntry in entry.SubEntries) {
                // A sub-entry that starts on a byte boundary, spans whole bytes and has raw data
                // is copied byte for byte into its slot.
                if (offset%8 == 0 && subEntry.BitSize%8 == 0 && subEntry.OdObject.Value.RawValue != null) {
                    Array.Copy(subEntry.OdObject.Value.RawValue, 0, data, offset/8, subEntry.BitSize/8);
                }
                // A sub-entry whose size leaves a remainder above 1 pushes that many false bits.
                // One with a remainder of exactly 1 pushes its boolean value. A byte-sized
                // sub-entry goes to the flush branch.
                if (subEntry.BitSize%8 > 1) {
                    for (int i = 0; i < subEntry.BitSize; i++) bitList.Add(false);
                }
                else if (subEntry.BitSize%8 == 1) {
                    bitList.Add((subEntry.OdObject.Value.BooleanValue));
                }
                else {
                    // Pending bits are packed only when this byte-sized sub-entry starts on a byte
                    // boundary and exactly eight bits have been collected. For example, eight
                    // 1-bit sub-entries followed by a byte sub-entry at offset 8 write the packed
                    // bits to data[0] and the byte to data[1].
                    if (offset%8 == 0) {
                        if (bitList.Count == 8) {
                            uint val = EcByteArrayReader.WriteBits(bitList.ToArray());                            
                            data[(offset - 8)/8] = (byte)val;
                        }
                    }
                    // The bit buffer is emptied on every byte-sized sub-entry, whether or not it
                    // was written.
                    bitList.Clear();
                }
                offset += subEntry.BitSize;
            }

            return data;
        }

#region ExportOd

        /// <summary>
        /// One sub-entry of an offline OD object as shown to callers. The conversion methods
        /// delegate to EcTypeConverter with the kept source entry, so they need OdObject to be set,
        /// as ConvertEniOdToCoeOdEntries does.
        /// </summary>
        public class CoeOdSubEntry {
            internal EcEniOdEntry OdObject { get; set; }
            public string Name { get; set; }
            public uint SubIndex { get; set; }
            public object Value { get; set; }
            public object MinValue { get; set; }
            public object MaxValue { get; set; }
            public string Unit { get; set; }
            public string ValueAsString { get; set; }
            public EcEniOdDataType Type { get; set; }
            public string TypeAsString { get; set; }
            public List<ECoeOdFlags> Flags { get; set; }
            public string FlagsAsString { get; set; }
            public IEnumerable<EcEniOdEnumConstant> EnumValues { get; set; }
            public uint BitSize { get; set; }

            /// <summary>
            /// Pads SubIndex to two digits. For example, SubIndex 3 named "Mode" of type "UINT"
            /// gives "03 Mode (UINT)".
            /// </summary>
            public override string ToString() {
                return string.Format("{0:D2} {1} ({2})", SubIndex, Name, TypeAsString);
            }

            public string ValueToByteArrayString(object newValue) {
                return EcTypeConverter.ConvertOdEntryValueToByteArrayString(OdObject, newValue);
            }

            public object ByteArrayStringToValue(string newValue) {
                return EcTypeConverter.ConvertOdEntryByteArrayStringToValue(OdObject, newValue);
            }

            public string ValueToString(object newValue) {
                return EcTypeConverter.ConvertOdEntryValueToString(OdObject, newValue);
            }

            public string ValueToFormattedString(object newValue) {
                return EcTypeConverter.ConvertOdEntryValueToFormattedString(OdObject, newValue);
            }
        }

        /// <summary>
        /// One OD object with its sub-entries. The constructor creates an empty list so SubEntries
        /// is never null on a new instance.
        /// </summary>
        public class CoeOdEntry {
            public CoeOdEntry() {
                SubEntries = new List<CoeOdSubEntry>();
            }

            internal EcEniOdObject OdObject { get; set; }
            public string Name { get; set; }
            public uint Index { get; set; }
            public uint BitSize { get; set; }
            public bool DependOnSlot { get; set; }
            public bool DependOnSlotGroup { get; set; }
            public List<CoeOdSubEntry> SubEntries { get; set; }

            /// <summary>
            /// Shows the index in hex without padding and the sub-entry count. For example, 0x1A00
            /// with three sub-entries gives "0x1A00:Name (3)".
            /// </summary>
            public override string ToString() {
                return string.Format("0x{0:X}:{1} ({2})", Index, Name, SubEntries.Count);
            }
        }

        /// <summary>
        /// Creates or truncates the file and writes the cached OD to it. Any exception is logged
        /// and turned into false. True means no exception was thrown.
        /// </summary>
        public bool ExportOd(String filename) {
            if (EcLogger.InternalError.AssertArgument(filename != null, "EcEniSlaveCoe.ExportOd: filename is null!")) return false;

            Stream stream = null;
            try {
                stream = File.Open(filename, FileMode.Create, FileAccess.Write);
                ExportOd(stream);
                return true;
            }
            catch (Exception e) {
                EcLogger.LogManager.GlobalLogger.LogException("EcEniSlaveCoe.ExportOd", e);
                return false;
            }
            finally {
                // Closes the file in every case, including after an exception, because the
                // XmlWriter in the stream overload leaves the stream open.
                if (stream != null) stream.Close();
            }
        }

        /// <summary>
        /// Uses OdEntries, so calling this builds the offline OD first if it is not cached yet.
        /// </summary>
        public void ExportOd(Stream stream) {
            ExportOd(OdEntries, stream);
        }

        /// <summary>
        /// Both assertions return without writing when they fail. The XmlWriter indents with three
        /// spaces, and disposing it flushes the output while leaving the caller's stream open.
        /// </summary>
        public void ExportOd(List<CoeOdEntry> coeOdEntries, Stream stream) {
            if (EcLogger.InternalError.AssertListArgument(coeOdEntries, "EcEniSlaveCoe.ExportOd: coeOdEntries is null!")) return;
            if (EcLogger.InternalError.AssertStreamArgument(stream, true, "EcEniSlaveCoe.ExportOd: stream is null!")) return;

            var od = GenerateOd(coeOdEntries);

            using (var writer = XmlWriter.Create(stream, new XmlWriterSettings {Indent = true, IndentChars = "   "})) {
                writer.WriteStartDocument();
                od.SerializeToXml(writer);
                writer.WriteEndDocument();
            }
        }

        /// <summary>
        /// Projects each entry onto its kept source object and delegates to the overload that takes
        /// EcEniOdObject.
        /// </summary>
        public EcEsiInfoOd GenerateOd(List<CoeOdEntry> coeOdEntries) {
            if (EcLogger.InternalError.AssertListArgument(coeOdEntries, "EcEniSlaveCoe.GenerateOd: coeOdEntries is null!")) return null;

            var odObjectList = coeOdEntries.Select(odEntry => odEntry.OdObject).ToList();
            return GenerateOd(odObjectList);
        }

        /// <summary>
        /// FillInDatatypes runs first and fills od.DataTypes, because the objects added below refer
        /// to those type names. Type reuse can later remove a generated complex type again.
        /// </summary>
        public EcEsiInfoOd GenerateOd(List<EcEniOdObject> odEntries) {
            if (EcLogger.InternalError.AssertListArgument(odEntries, "EcEniSlaveCoe.GenerateOd: odEntries is null!")) return null;
            

            EcEsiInfoOd od = new EcEsiInfoOd();
            
            FillInDatatypes(odEntries, od);
            
            foreach (var odEntry in odEntries) {
                var objectXml = new EcEsiInfoOdObject(od) {
                    Index = odEntry.Index,
                    Name = new EcEsiText(odEntry.Name, 1033),
                    Info = new EcEsiInfoOdObjectInfo() {
                        DefaultData = odEntry.Entries.Count > 0 ? odEntry.Entries[0].Value.RawValue : null
                    },
                    TypeName = (odEntry.Entries.Count > 0) ? EcEniOdDataTypeHelper.GetName(odEntry.Entries[0].Value.Type, (int)odEntry.Entries[0].BitSize / 8) : null,
                    BitSize = (odEntry.Entries.Count > 0 ? odEntry.Entries[0].BitSize : 0)
                };               
                // Access restrictions come from the first entry, so each object is expected to
                // have at least one entry.
                objectXml.Flags = EcEniOdCreator.MapAccessRestrictions(odEntry.Entries[0].Flags);

                // A single-entry object is added at once. With an enum it gets a type name of
                // "DT", the uppercase hex index, then "EN" and the bit size, zero-padded below 10.
                // For example, index 0x6060 with 8 bits gives "DT6060EN08", and with 16 bits
                // "DT6060EN16".
                if (odEntry.Entries.Count == 1) {
                    if (odEntry.Entries[0].EnumDescription != null) {
                        objectXml.TypeName = "DT" + odEntry.Index.ToString("x").ToUpper();
                        if (odEntry.BitSize > 9) {
                            objectXml.TypeName += "EN" + odEntry.BitSize.ToString();
                        }
                        else {
                            objectXml.TypeName += "EN0" + odEntry.BitSize.ToString();
                        }
                    }
                    
                    od.Objects.Add(objectXml.Index, objectXml);
                }

                // Objects with several entries, or whose first entry is named "SubIndex...",
                // become complex. Default data is cleared and the size starts with 8 bits for
                // sub-index 0, plus each entry's size.
                if (odEntry.Entries.Count > 1 || odEntry.Entries[0].Name.StartsWith("SubIndex")) {
                    objectXml.Info.DefaultData = null;
                    objectXml.BitSize = 8;
                    objectXml.TypeName = "DT" + objectXml.Index.ToString("x").ToUpper();

                    foreach (var entry in odEntry.Entries) {
                        var subItemXml = new EcEsiInfoOdSubItem(objectXml.Info) {
                            Name = entry.Value.Name,
                            Info = new EcEsiInfoOdObjectInfo() {
                                DefaultData = entry.Value.Value.RawValue
                            }
                        };

                        var baseTypeName = EcEniOdDataTypeHelper.GetName(entry.Value.Value.Type, 0);
                        // BIT types count the width taken from their name through BitBitSize
                        // rather than the entry's own BitSize, matching the sum in
                        // FillInDatatypes.
                        if (baseTypeName.StartsWith("BIT")) {
                            objectXml.BitSize += BitBitSize(baseTypeName);
                        }
                        else {
                            objectXml.BitSize += entry.Value.BitSize;
                        }

                        objectXml.Info.SubItems.Add(subItemXml);
                    }

                    // The total is rounded with EcPdiUtils.ByteAlignUp, the same step
                    // FillInDatatypes uses for the complex type's size, so both sizes agree.
                    objectXml.BitSize = EcPdiUtils.ByteAlignUp(objectXml.BitSize);

                    // reuse the data type of an already added object with the same layout
                    int matchCount = 0;
                    // Only the first existing object that passes the size, sub-item count and
                    // four-character name-prefix tests is compared, because the loop breaks after
                    // it. Objects whose Info was set to null are never candidates. For example,
                    // "DT1A00" and "DT1A01" share the prefix "DT1A".
                    foreach (var existingXml in od.Objects.Values) {
                        if (existingXml.Info == null) continue;
                        if (existingXml.BitSize != objectXml.BitSize) continue;
                        if (existingXml.Info.SubItems.Count != objectXml.Info.SubItems.Count) continue;
                        if (objectXml.TypeName[0] != existingXml.TypeName[0] || objectXml.TypeName[1] != existingXml.TypeName[1] ||
                            objectXml.TypeName[2] != existingXml.TypeName[2] || objectXml.TypeName[3] != existingXml.TypeName[3]) continue;

                        // Counts how many leading sub-item names match in order. The count stops
                        // at the first difference.
                        for (int x = 0; x < existingXml.Info.SubItems.Count; x++) {
                            if (existingXml.Info.SubItems[x].Name != objectXml.Info.SubItems[x].Name) break;
                            matchCount++;
                        }

                        // When every name matches, the type generated for this object is removed
                        // and the existing one is named instead. An object whose only entry starts
                        // with "SubIndex" keeps its own type.
                        if (matchCount == existingXml.Info.SubItems.Count && (odEntry.Entries.Count != 1 || !odEntry.Entries[0].Name.StartsWith("SubIndex"))) {
                            RemoveDatatypeEntry(od, objectXml.TypeName);
                            objectXml.TypeName = existingXml.TypeName;
                        }
                        break;
                    }

                    if (!od.Objects.ContainsKey(objectXml.Index)) {
                        od.Objects.Add(objectXml.Index, objectXml);
                    }
                }
                else {
                    // A simple object without default data drops its Info entirely. This also
                    // keeps it out of the reuse search for later objects.
                    if (objectXml.Info.DefaultData == null) {
                        objectXml.Info = null;
                    }
                }
            }

            return od;
        }

        /// <summary>
        /// Fills od.DataTypes in one of three ways per object: a complex type for multi-entry or
        /// "SubIndex"-named objects, an enum type for a single enum entry, or a simple type
        /// otherwise. Each add is guarded by a name check, so the first definition of a name wins.
        /// </summary>
        private void FillInDatatypes(List<EcEniOdObject> odEntries, EcEsiInfoOd od) {            
            // Runs across all objects and is never reset, so every sub-item key in this call is
            // unique, even between different complex types.
            uint subItemKey = 0;
            foreach (var odEntry in odEntries) {
                // Reset for each object, so enum sub-item names repeat across objects. For
                // example, the first 16-bit enum sub-item of every object is named "DT0800EN16",
                // and only the first of them is stored.
                int enumCount = 0;
                if (odEntry.Entries.Count > 1 || odEntry.Entries[0].Name.StartsWith("SubIndex")) {
                    int subItemNo = 0;
                    uint bitOffset = 0;
                    var curDataType = new EcEsiInfoOdDataTypeComplex(od) { Name = "DT" + odEntry.Index.ToString("x").ToUpper() };

                    // Same sizing rule as GenerateOd: 8 bits for sub-index 0, plus each entry's
                    // size, with BIT types counted by their name width, then byte aligned.
                    uint bitSize = 8;
                    foreach (var entry in odEntry.Entries.Values) {
                        var baseTypeName = EcEniOdDataTypeHelper.GetName(entry.Value.Type, 0);
                        if (baseTypeName.StartsWith("BIT")) {
                            bitSize += BitBitSize(baseTypeName);
                        }
                        else {
                            bitSize += entry.BitSize;
                        }
                    }
                    bitSize = EcPdiUtils.ByteAlignUp(bitSize);

                    foreach (var entry in odEntry.Entries.Values) {
                        var typeName = EcEniOdDataTypeHelper.GetName(entry.Value.Type, (int)entry.BitSize / 8);
                        var newDataType = new EcEsiInfoOdDataTypeSimple(od) {
                            BitSize = entry.BitSize,
                            Name = typeName
                        };

                        // Each entry's element type is added once. Names equal to "Unknown" are
                        // skipped, and names starting with "ARRAY" are replaced by an array type
                        // from GetArray plus its base element type.
                        if (!od.DataTypes.ContainsKey(typeName)) {
                            if (newDataType.Name != "Unknown" && !newDataType.Name.StartsWith("ARRAY")) {
                                od.DataTypes.Add(newDataType);
                            }
                            else if (newDataType.Name.StartsWith("ARRAY")) {
                                var arrayType = GetArray(entry, od);
                                if (!od.DataTypes.ContainsKey(arrayType.Name)) {
                                    od.DataTypes.Add(arrayType);
                                }

                                newDataType.Name = arrayType.BaseTypeName;
                                // The element size is the array size divided by its element count,
                                // with 0 when either is 0. For example, a 64-bit array of 8
                                // elements gives 8.
                                newDataType.BitSize = (arrayType.BitSize == 0 || arrayType.Dim[0].Elements == 0) ? 0 : arrayType.BitSize / arrayType.Dim[0].Elements;
                                if (!od.DataTypes.ContainsKey(newDataType.Name)) {
                                    od.DataTypes.Add(newDataType);
                                }
                            }
                        }

                        subItemKey++;
                        var subItem = new EcEsiInfoOdDataTypeSubItem(curDataType) {
                            TypeName = typeName,
                            Flags = new EcEsiInfoOdFlags(),
                            Name = entry.Name,
                            SubIndex = entry.SubIndex,
                            BitSize = entry.BitSize
                        };

                        if (entry.EnumDescription != null) {
                            if (subItem.BitSize > 9) {
                                // Names the enum type for this sub-item using the per-object
                                // counter. For example, the second enum sub-item with 8 bits gives
                                // "DT0801EN08".
                                subItem.TypeName = "DT080" + enumCount.ToString() + "EN" + subItem.BitSize.ToString();
                            }
                            else {
                                subItem.TypeName = "DT080" + enumCount.ToString() + "EN0" + subItem.BitSize.ToString();
                            }
                            enumCount++;

                            var enumType = new EcEsiInfoOdDataTypeEnum(od) {
                                BaseTypeName = EcEniOdDataTypeHelper.GetName(odEntry.Entries[0].Value.Type, (int)entry.BitSize / 8),
                                BitSize = entry.BitSize,
                                Name = subItem.TypeName
                            };

                            // Enum values are numbered 0, 1, 2 in the order of the constants,
                            // whatever values the source constants carry.
                            int enumValue = 0;
                            foreach (var constant in entry.EnumDescription.Constants) {
                                var enumConstXml = new EcEsiInfoOdDataTypeEnumConstant {
                                    Text = new EcEsiText(constant.Name, 1033),
                                    Enum = enumValue
                                };
                                enumType.Constants.Add(enumConstXml);
                                enumValue++;
                            }

                            if (!od.DataTypes.ContainsKey(subItem.TypeName)) {
                                od.DataTypes.Add(enumType);
                            }

                            // The first entry gets no offset here. The second starts at bit 16 and
                            // later ones follow on directly. For example, entries of 8, 16 and 32
                            // bits get offsets 16 and 32 for the last two.
                            if (subItemNo == 1) {
                                subItem.BitOffs = 16;
                                bitOffset = subItem.BitOffs + subItem.BitSize;
                            }
                            else if (subItemNo > 1) {
                                subItem.BitOffs = bitOffset;
                                bitOffset += subItem.BitSize;
                            }

                            if (!curDataType.SubItems.Keys.Contains(subItemKey)) {
                                curDataType.SubItems.Add(subItemKey, subItem);
                            }
                        }
                        else if (curDataType.Name.Equals("DT1C12") || curDataType.Name.Equals("DT1C00") || curDataType.Name.Equals("DT1011") || curDataType.Name.Equals("DTF010") || curDataType.Name.Equals("DT1C13")) {
                            if (subItemNo == 0) {
                                if (!curDataType.SubItems.Keys.Contains(subItemKey)) {
                                    curDataType.SubItems.Add(subItemKey, subItem);
                                }
                            }

                            if (subItemNo == 1) {
                                // The array covers every entry after the first. For example, a
                                // first entry of 8 bits and four 16-bit entries give bitSize 80,
                                // so the array is 80 - 8 - 8 = 64 bits with 4 elements at offset
                                // 16.
                                var arrayInfo = new EcEsiInfoOdDataTypeArrayInfo {
                                    Elements = (uint)(odEntry.Entries.Count - 1),
                                    LBound = 1
                                };
                                var arrayType = new EcEsiInfoOdDataTypeArray(od) {
                                    BaseTypeName = EcEniOdDataTypeHelper.GetName(entry.Value.Type, 0),
                                    BitSize = bitSize - 8 - odEntry.Entries[0].BitSize,
                                    Name = "DT" + odEntry.Index.ToString("x").ToUpper() + "ARR"
                                };
                                arrayType.Dim[0] = arrayInfo;

                                // The array sub-item has no sub-index of its own because it stands
                                // for all remaining entries.
                                subItem.SubIndex = null;
                                subItem.Name = "Elements";
                                subItem.BitOffs = 8 + odEntry.Entries[0].BitSize;
                                subItem.TypeName = arrayType.Name;
                                subItem.BitSize = bitSize - 8 - odEntry.Entries[0].BitSize;

                                if (!curDataType.SubItems.Keys.Contains(subItemKey)) {
                                    curDataType.SubItems.Add(subItemKey, subItem);
                                }
                                if (!od.DataTypes.ContainsKey(arrayType.Name)) {
                                    od.DataTypes.Add(arrayType);
                                }
                            }
                        }
                        else {
                            // General layout rule: the second entry is at bit 16, and BIT types
                            // take their width from their name. For example, a BIT3 at 16 moves
                            // the next offset to 19, and a following UINT is then moved up to 24
                            // by the alignment below.
                            if (subItemNo == 1) {
                                subItem.BitOffs = 16;
                                if (subItem.TypeName.StartsWith("BIT")) {
                                    subItem.BitSize = BitBitSize(subItem.TypeName);
                                }
                                bitOffset = subItem.BitOffs + subItem.BitSize;
                            }
                            else if (subItemNo > 1) {
                                // align non-bit items to the next byte
                                if (bitOffset % 8 != 0 && subItem.TypeName != "BOOL" && !subItem.TypeName.StartsWith("BIT")) {
                                    bitOffset += 8 - bitOffset % 8;
                                }
                                subItem.BitOffs = bitOffset;
                                if (subItem.TypeName.StartsWith("BIT")) {
                                    subItem.BitSize = BitBitSize(subItem.TypeName);
                                }
                                bitOffset = subItem.BitOffs + subItem.BitSize;
                            }

                            if (!curDataType.SubItems.Keys.Contains(subItemKey)) {
                                curDataType.SubItems.Add(subItemKey, subItem);
                            }
                        }

                        // Access restrictions are mapped for every entry, whichever branch placed
                        // it.
                        subItem.Flags = EcEniOdCreator.MapAccessRestrictions(entry.Flags);
                        subItemNo++;
                    }

                    // The size computed before placement becomes the complex type's size, whatever
                    // offsets the sub-items ended up with.
                    curDataType.BitSize = bitSize;
                    if (!od.DataTypes.ContainsKey(curDataType.Name)) {
                        od.DataTypes.Add(curDataType);
                    }
                }
                else if (odEntry.Entries[0].EnumDescription != null)
                {
                    // Uses the same "DT", index, "EN", bit-size naming as GenerateOd's single enum
                    // objects, so the object's TypeName finds this type.
                    var curDataType = new EcEsiInfoOdDataTypeEnum(od) { Name = "DT" + odEntry.Index.ToString("x").ToUpper() };
                    if (odEntry.BitSize > 9)
                    {
                        curDataType.Name += "EN" + odEntry.BitSize.ToString();
                    }
                    else
                    {
                        curDataType.Name += "EN0" + odEntry.BitSize.ToString();
                    }

                    curDataType.BitSize = odEntry.BitSize;
                    // The base type follows the object's bit size: 8 gives USINT, 16 gives UINT,
                    // and any other size, 32 included, gives UDINT.
                    switch (odEntry.BitSize) {
                        case 8:
                            curDataType.BaseTypeName = "USINT";
                            break;
                        case 16:
                            curDataType.BaseTypeName = "UINT";
                            break;
                        case 32:
                            curDataType.BaseTypeName = "UDINT";
                            break;
                        default:
                            curDataType.BaseTypeName = "UDINT";
                            break;
                    }

                    // Constants are numbered from 0 in order, as in the complex-type enum branch.
                    int k = 0;
                    foreach (var enumValue in odEntry.Entries[0].EnumDescription.Constants)
                    {
                        var newEnum = new EcEsiInfoOdDataTypeEnumConstant {
                            Text = new EcEsiText(enumValue.Name, 1033),
                            Enum = k
                        };
                        curDataType.Constants.Add(newEnum);
                        k++;
                    }

                    if (!od.DataTypes.ContainsKey(curDataType.Name))
                        od.DataTypes.Add(curDataType);
                }
                else
                {
                    // A simple type named from the first entry's type and byte size, with that
                    // entry's bit size.
                    EcEsiInfoOdDataTypeSimple newDataType = new EcEsiInfoOdDataTypeSimple(od)
                    {
                        Name = odEntry.Entries.Count > 0 ? EcEniOdDataTypeHelper.GetName(odEntry.Entries[0].Value.Type, (int)odEntry.Entries[0].BitSize / 8) : null,
                        BitSize = (odEntry.Entries.Count > 0) ? odEntry.Entries[0].BitSize : 0
                    };

                    if (!od.DataTypes.ContainsKey(newDataType.Name))
                        od.DataTypes.Add(newDataType);
                }        
            }
        }

        /// <summary>
        /// Maps string and array types to an element type and size, for example OctetString to BYTE
        /// at 8 bits and UnicodeString to UINT at 16 bits. Any other type returns null.
        /// </summary>
        private EcEsiInfoOdDataTypeArray GetArray(EcEniOdEntry entry, EcEsiInfoOd od) {
            string baseTypeName;
            uint elementBitSize;

            if (entry.Value.Type == EcEniOdDataType.EOctetString) {
                baseTypeName = "BYTE";
                elementBitSize = 8;
            }
            else if (entry.Value.Type == EcEniOdDataType.EUnicodeString) {
                baseTypeName = "UINT";
                elementBitSize = 16;
            }
            else if (entry.Value.Type == EcEniOdDataType.EArrayOfInteger8) {
                baseTypeName = "SINT";
                elementBitSize = 8;
            }
            else if (entry.Value.Type == EcEniOdDataType.EArrayOfInteger16) {
                baseTypeName = "INT";
                elementBitSize = 16;
            }
            else if (entry.Value.Type == EcEniOdDataType.EArrayOfInteger32) {
                baseTypeName = "DINT";
                elementBitSize = 32;
            }
            else if (entry.Value.Type == EcEniOdDataType.EArrayOfUnsigned32) {
                baseTypeName = "UDINT";
                elementBitSize = 32;
            }
            else {
                return null;
            }

            // The element count is the entry's size divided by the element size, starting at 0.
            // For example, a 64-bit octet string gives 8 BYTE elements, and the name comes from
            // GetName with 8.
            var arrayInfo = new EcEsiInfoOdDataTypeArrayInfo {
                Elements = entry.BitSize / elementBitSize,
                LBound = 0
            };
            var arrayType = new EcEsiInfoOdDataTypeArray(od) {
                BaseTypeName = baseTypeName,
                BitSize = entry.BitSize,
                Name = EcEniOdDataTypeHelper.GetName(entry.Value.Type, (int)entry.BitSize / (int)elementBitSize)
            };
            arrayType.Dim[0] = arrayInfo;

            return arrayType;
        }

        /// <summary>
        /// Reads the width from a BIT1 to BIT8 type name. Any other name, BIT9 and above included,
        /// gives 0 and so adds nothing to a size sum.
        /// </summary>
        private uint BitBitSize(string typeName) {
            switch (typeName) {
                case "BIT1": return 1;
                case "BIT2": return 2;
                case "BIT3": return 3;
                case "BIT4": return 4;
                case "BIT5": return 5;
                case "BIT6": return 6;
                case "BIT7": return 7;
                case "BIT8": return 8;
                default: return 0;
            }
        }

        /// <summary>
        /// Stops after the first data type with a matching name, so at most one entry is removed
        /// per call.
        /// </summary>
        private void RemoveDatatypeEntry(EcEsiInfoOd od, string entry) {
            foreach (EcEsiInfoOdDataType dataType in od.DataTypes.Entries) {
                if (dataType.Name == entry) {
                    od.DataTypes.Remove(dataType);
                    break;
                }
            }
        }
#endregion       

#region Init Commands

        /// <summary>
        /// Returns false only when the information list is null. A command with Id 0 whose index
        /// and sub-index already appear in the dependency list counts as success without being
        /// added. The passed InitCmd is not linked to the new configuration object, so EditInitCmd
        /// only works on it after Read.
        /// </summary>
        public bool AddInitCmd(InitCmd initCmd, bool skipUpdateDependencies = false) {
            if (Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands == null) return false;

            if (Slave.SlaveConfig.Dependency.Mailbox != null && Slave.SlaveConfig.Dependency.Mailbox.Coe != null && Slave.SlaveConfig.Dependency.Mailbox.Coe.CoEInitCommands != null) {
                if (initCmd.Id == 0 && Slave.SlaveConfig.Dependency.Mailbox.Coe.CoEInitCommands.Any((c) => c.Information != null && c.Information.Index == initCmd.Index && c.Information.SubIndex == initCmd.SubIndex)) {                   
                        return true;                    
                }
            }

            // The gateway is told about the addition before the configuration list changes.
            if (Slave.Gateway != null) Slave.Gateway.NotifyObjectChanged(EcEniGateway.EObjectType.ECoeInitCmdAdd, new object[] { initCmd });

            var newInit = new EcInfoCoeInitCommand {
                Fixed = initCmd.Fixed,
                Index = initCmd.Index,
                SubIndex = initCmd.SubIndex,
                Ccs = initCmd.Ccs,
                Data = initCmd.Data,
                Comment = initCmd.Comment,
                CompleteAccess = initCmd.CompleteAccess,
                Id = initCmd.Id,
            };
            foreach (EcEniSlaveInitCmd.ETransition type in initCmd.Transition) {
                newInit.Transition.Add((EcTransitionType)type);
            }

            Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands.Add(newInit);
            // Callers adding many commands can skip the refresh and run UpdateDependencies once at
            // the end.
            if (!skipUpdateDependencies) Slave.Device.UpdateDependencies();

            return true;
        }

        /// <summary>
        /// Writes the editable fields back into the linked configuration object, clearing and
        /// refilling its transitions. Fixed is not copied. Without a link it shows an assertion and
        /// returns false.
        /// </summary>
        public bool EditInitCmd(InitCmd initCmd) {
            if (initCmd.InfoCommand == null) {
                EcLogger.InternalError.ShowAssertion();
                return false;
            }

            if (Slave.Gateway != null) Slave.Gateway.NotifyObjectChanged(EcEniGateway.EObjectType.ECoeInitCmdEdit, new object[] { initCmd });

            var initCmdXml = initCmd.InfoCommand;
            initCmdXml.Index = initCmd.Index;
            initCmdXml.SubIndex = initCmd.SubIndex;
            initCmdXml.Ccs = initCmd.Ccs;
            initCmdXml.Data = initCmd.Data;
            initCmdXml.Comment = initCmd.Comment;
            initCmdXml.CompleteAccess = initCmd.CompleteAccess;
            initCmdXml.Id = initCmd.Id;
            initCmdXml.Transition.Clear();
            foreach (EcEniSlaveInitCmd.ETransition type in initCmd.Transition) {
                initCmdXml.Transition.Add((EcTransitionType)type);
            }
            Slave.Device.UpdateDependencies();

            return true;
        }

        /// <summary>
        /// A move is allowed only when the target position exists and neither the moved command
        /// nor the command at the target position is fixed.
        /// </summary>
        public bool CanMoveInitCmd(InitCmd initCmd, int step) {
            // The position is found with IndexOf on the linked configuration object. For example,
            // index 2 with step -1 checks index 1, and that both commands are non-fixed.
            var initCmdsEni = Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands;
            if (initCmdsEni == null) return false;
            if (initCmd.InfoCommand == null) return false;

            var curInitCmdEni = initCmd.InfoCommand;
            var idx = initCmdsEni.IndexOf(curInitCmdEni);
            if (idx == -1) return false;
            if ((idx + step) >= 0 && (idx + step) < initCmdsEni.Count) {
                return !curInitCmdEni.Fixed && !initCmdsEni[idx + step].Fixed;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the configuration list in the order given. An entry matches on Id, Index and
        /// SubIndex, and a fixed entry also needs an equal Comment. Commands not found are dropped,
        /// and configuration commands missing from the argument are removed.
        /// </summary>
        public bool MoveInitCmds(IEnumerable<InitCmd> initCmds) {
            var initCmdsEni = Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands;
            var newInitCmdsEni = new List<EcInfoCoeInitCommand>();
            foreach (var initCmd in initCmds) {
                var foundInit = initCmdsEni.FirstOrDefault(p => p.Id == initCmd.Id && p.Index == initCmd.Index && p.SubIndex == initCmd.SubIndex && (!p.Fixed || p.Comment.Equals(initCmd.Comment)) );
                if (foundInit != null)
                    newInitCmdsEni.Add(foundInit);
            }
                        
            // The new list is built before Clear, so the matched objects are kept while the shared
            // list is emptied and refilled.
            Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands.Clear();
            Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands.AddRange(newInitCmdsEni);
            // The slave's own dependency data is refreshed before the device-wide refresh.
            Slave.SlaveConfig.UpdateDependency();
            Slave.Device.UpdateDependencies();

            return true;
        }


        /// <summary>
        /// Swaps the command with the one step positions away, rather than shifting the others. For
        /// example, step 3 exchanges two commands and leaves the two between them in place. It does
        /// not check Fixed, which is CanMoveInitCmd's job.
        /// </summary>
        public bool MoveInitCmd(InitCmd initCmd, int step) {
            var initCmdsEni = Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands;
            if (initCmdsEni == null) return false;
            if (initCmd.InfoCommand == null) return false;

            var curInitCmdEni = initCmd.InfoCommand;
            var index = initCmdsEni.IndexOf(curInitCmdEni);
            if (index == -1) return false;
            if ((index + step) < 0 || (index + step) >= initCmdsEni.Count) return false;

            var tmp = initCmdsEni[index];
            initCmdsEni[index] = initCmdsEni[index + step];
            initCmdsEni[index + step] = tmp;
            Slave.Device.UpdateDependencies();

            return true;           
        }
        
        /// <summary>
        /// Returns how many commands the settings object removed, or 0 when there are no settings.
        /// Dependencies are refreshed only when something was removed and the caller did not ask to
        /// skip it.
        /// </summary>
        public uint RemoveNonFixedInitCmds(bool skipUpdateDependencies = false) {
            var configSettings = Slave.SlaveConfig.Settings;
            if (configSettings == null) return 0;

            var count = configSettings.RemoveNonFixedInitCmds();
            if (count != 0 && !skipUpdateDependencies) {
                Slave.Device.UpdateDependencies();
            }
            return count;
        }
        
        /// <summary>
        /// The gateway is notified before removal is attempted, so it hears about the command even
        /// when RemoveCoEInitCommand returns false.
        /// </summary>
        public bool RemoveInitCmd(InitCmd initCmd, bool skipUpdateDependencies = false) {
            var initCmdEni = initCmd.InfoCommand;
            var configSettings = Slave.SlaveConfig.Settings;
            if (configSettings == null) return false;

            if (Slave.Gateway != null) Slave.Gateway.NotifyObjectChanged(EcEniGateway.EObjectType.ECoeInitCmdRemove, new object[] { initCmd });
            if (configSettings.RemoveCoEInitCommand(initCmdEni)) {
                if (!skipUpdateDependencies) Slave.Device.UpdateDependencies();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Decides whether a command exists only in the generated dependency list. In MDP mode with
        /// CoE init command generation, the matching dependency command must be absent from the
        /// settings list. Otherwise the command must be absent from the information list. Null
        /// lists and a missing dependency match give false.
        /// </summary>
        public bool IsGeneratedOnlyInitCmd(InitCmd initCmd) {
            if (Slave.IsSupported(EcEniSlave.EFeature.EMdp) && Slave.SlaveConfig.Settings.HasMdpFeature(EcConfigSlaveSettings.MdpFeatureFlag.EMdpCoeInitCmds)) {
                var coeInitCmds = Slave.SlaveConfig.Settings.CoEInitCommands;
                if (coeInitCmds == null) return false;

                var coeDependency = Slave.SlaveConfig.Dependency.Mailbox.Coe.CoEInitCommands.FirstOrDefault(c => c.Information != null && c.Information.Id == initCmd.Id && c.Information.Index == initCmd.Index && c.Information.SubIndex == initCmd.SubIndex);
                if (coeDependency == null) return false;

                return !coeInitCmds.Contains(coeDependency.Information);
            }
            else {
                List<EcInfoCoeInitCommand> infoInitCmd = Slave.SlaveConfig.Information.Mailbox.Coe.CoEInitCommands;
                if (infoInitCmd == null) return false;
                return !infoInitCmd.Any(i => (i.Id == initCmd.Id && i.Index == initCmd.Index && i.SubIndex == initCmd.SubIndex));
            }            
        }

        /// <summary>
        /// True only for a CiA402 first profile, an index that IsCia402Index accepts, and sub-index
        /// 1 or 2. Any other sub-index gives false.
        /// </summary>
        public static bool IsGeneratedByCia402(EcEniSlave slave, uint index, uint subIndex) {
            if (EcLogger.InternalError.AssertArgument(slave != null, "EcEniSlaveCoe.IsGeneratedByCia402: slave is null!")) return false;

            var profile = slave.SlaveConfig.Information.Configuration.Information.FirstProfile;
            if (profile == null || profile.ProfileNo != EcEsiInfoProfileNo.ECia402) return false;
            if (!EcDependencyMailboxCoe.IsCia402Index(index)) return false;
            if (subIndex == 1) return true;
            if (subIndex == 2) return true;
            return false;
        }
#endregion

#region Base Object Dictionary

        /// <summary>
        /// Uses the profile's own data-type map when it has at least one entry, otherwise the
        /// built-in default list. Returns null only on the null-slave assertion.
        /// </summary>
        public static List<OdDataType> CoeGenOdDataTypes(EcEniSlave slave) {
            if (EcLogger.InternalError.AssertArgument(slave != null, "CoeGenOdDataTypes: slave is null!")) return null;

            var dtUsedList = slave.SlaveConfig.Settings.Profile;
            if (dtUsedList != null && dtUsedList.ObjectDictionary != null && dtUsedList.ObjectDictionary.DataTypes.Count > 0) {
                var datatypeMap = dtUsedList.ObjectDictionary.DataTypes;
                return OdDataType.BuildDataTypesInternal(datatypeMap);
            }
            else {
                return OdDataType.BuildListWithDefaultDataTypes();
            }

        }

        /// <summary>
        /// Tests the same condition as CoeGenOdDataTypes, so callers can tell whether that list
        /// came from the profile.
        /// </summary>
        public static bool CoeHasOdDataTypes(EcEniSlave slave) {
            if (EcLogger.InternalError.AssertArgument(slave != null, "CoeHasOdDataTypes: slave is null!")) return false;

            var dtUsedList = slave.SlaveConfig.Settings.Profile;
            return dtUsedList != null && dtUsedList.ObjectDictionary != null && dtUsedList.ObjectDictionary.DataTypes.Count > 0;
        }


        /// <summary>
        /// A data type name and its bit size, listed for selection. ToString returns the name
        /// alone.
        /// </summary>
        public class OdDataType {
            public string Name { get; set; }
            public uint BitSize { get; set; }

            public override string ToString() {
                return Name;
            }

            private static OdDataType CreateDataTypeSimple(EcEniOdDataType type, uint bitSize) {
                var value = new OdDataType{
                     Name = EcEniOdDataTypeHelper.GetName(type, 0), 
                     BitSize = bitSize
                };

                return value;
            }

            /// <summary>
            /// Passes the element count to GetName so the name states the array length, unlike
            /// CreateDataTypeSimple, which passes 0.
            /// </summary>
            private static OdDataType CreateDataTypeArray(EcEniOdDataType type, int elemCnt, uint bitSize) {
                var value = new OdDataType{
                    Name = EcEniOdDataTypeHelper.GetName(type, elemCnt),
                    BitSize = bitSize
                };

                return value;
            }

            /// <summary>
            /// String types come in lengths 2, 8, 16 and 32. Visible and octet strings use 8 bits
            /// per element and Unicode 16. For example, a Unicode string of 8 is 128 bits.
            /// </summary>
            public static List<OdDataType> BuildListWithDefaultDataTypes() {
                return new List<OdDataType> {
                    CreateDataTypeSimple(EcEniOdDataType.EBoolean, 1),
                    CreateDataTypeSimple(EcEniOdDataType.EBit, 1),
                    CreateDataTypeSimple(EcEniOdDataType.EByte, 8),
                    CreateDataTypeSimple(EcEniOdDataType.EWord, 16),
                    CreateDataTypeSimple(EcEniOdDataType.EDword, 32),

                    CreateDataTypeSimple(EcEniOdDataType.EBit1, 1),
                    CreateDataTypeSimple(EcEniOdDataType.EBit2, 2),
                    CreateDataTypeSimple(EcEniOdDataType.EBit3, 3),
                    CreateDataTypeSimple(EcEniOdDataType.EBit4, 4),
                    CreateDataTypeSimple(EcEniOdDataType.EBit5, 5),
                    CreateDataTypeSimple(EcEniOdDataType.EBit6, 6),
                    CreateDataTypeSimple(EcEniOdDataType.EBit7, 7),
                    CreateDataTypeSimple(EcEniOdDataType.EBit8, 8),
                    CreateDataTypeSimple(EcEniOdDataType.EBit9, 9),
                    CreateDataTypeSimple(EcEniOdDataType.EBit10, 10),
                    CreateDataTypeSimple(EcEniOdDataType.EBit11, 11),
                    CreateDataTypeSimple(EcEniOdDataType.EBit12, 12),
                    CreateDataTypeSimple(EcEniOdDataType.EBit13, 13),
                    CreateDataTypeSimple(EcEniOdDataType.EBit14, 14),
                    CreateDataTypeSimple(EcEniOdDataType.EBit15, 15),
                    CreateDataTypeSimple(EcEniOdDataType.EBit16, 16),
                    CreateDataTypeSimple(EcEniOdDataType.EBitArr8, 8),
                    CreateDataTypeSimple(EcEniOdDataType.EBitArr16, 16),
                    CreateDataTypeSimple(EcEniOdDataType.EBitArr32, 32),

                    CreateDataTypeSimple(EcEniOdDataType.EInteger8, 8),
                    CreateDataTypeSimple(EcEniOdDataType.EInteger16, 16),
                    CreateDataTypeSimple(EcEniOdDataType.EInteger24, 24),
                    CreateDataTypeSimple(EcEniOdDataType.EInteger32, 32),
                    CreateDataTypeSimple(EcEniOdDataType.EInteger40, 40),
                    CreateDataTypeSimple(EcEniOdDataType.EInteger48, 48),
                    CreateDataTypeSimple(EcEniOdDataType.EInteger56, 56),
                    CreateDataTypeSimple(EcEniOdDataType.EInteger64, 64),

                    CreateDataTypeSimple(EcEniOdDataType.EUnsigned8, 8),
                    CreateDataTypeSimple(EcEniOdDataType.EUnsigned16, 16),
                    CreateDataTypeSimple(EcEniOdDataType.EUnsigned24, 24),
                    CreateDataTypeSimple(EcEniOdDataType.EUnsigned32, 32),
                    CreateDataTypeSimple(EcEniOdDataType.EUnsigned40, 40),
                    CreateDataTypeSimple(EcEniOdDataType.EUnsigned48, 48),
                    CreateDataTypeSimple(EcEniOdDataType.EUnsigned56, 56),
                    CreateDataTypeSimple(EcEniOdDataType.EUnsigned64, 64),

                    CreateDataTypeSimple(EcEniOdDataType.EReal32, 32),
                    CreateDataTypeSimple(EcEniOdDataType.EReal64, 64),

                    CreateDataTypeSimple(EcEniOdDataType.ETimeOfDay, 48),
                    CreateDataTypeSimple(EcEniOdDataType.ETimeDifference, 48),

                    CreateDataTypeArray(EcEniOdDataType.EVisibleString, 2, 16),
                    CreateDataTypeArray(EcEniOdDataType.EVisibleString, 8, 64),
                    CreateDataTypeArray(EcEniOdDataType.EVisibleString, 16, 128),
                    CreateDataTypeArray(EcEniOdDataType.EVisibleString, 32, 256),
                    CreateDataTypeArray(EcEniOdDataType.EOctetString, 2, 16),
                    CreateDataTypeArray(EcEniOdDataType.EOctetString, 8, 64),
                    CreateDataTypeArray(EcEniOdDataType.EOctetString, 16, 128),
                    CreateDataTypeArray(EcEniOdDataType.EOctetString, 32, 256),
                    CreateDataTypeArray(EcEniOdDataType.EUnicodeString, 2, 32),
                    CreateDataTypeArray(EcEniOdDataType.EUnicodeString, 8, 128),
                    CreateDataTypeArray(EcEniOdDataType.EUnicodeString, 16, 256),
                    CreateDataTypeArray(EcEniOdDataType.EUnicodeString, 32, 512),
                };
            }

            /// <summary>
            /// One entry per map item, with the name from its key and the bit size from its value,
            /// in the map's enumeration order.
            /// </summary>
            internal static List<OdDataType> BuildDataTypesInternal(EcInfoOdDataTypeMap datatypeMap) {
                List<OdDataType> dict = new List<OdDataType>();

                foreach (var element in datatypeMap.Select(item => new OdDataType { Name = item.Key, BitSize = item.Value.BitSize })) {
                    dict.Add(element);
                }

                return dict;
            }
        }
#endregion

        /// <summary>
        /// Returns the ESI profile's object dictionary, or null when there is no profile or no ESI
        /// profile.
        /// </summary>
        public EcEsiInfoOd GetEcInfoOd() {           
            var dtUsedList = Slave.SlaveConfig.Settings.Profile;       
            if (dtUsedList == null) return null;
            if (dtUsedList.EsiInfoProfile == null) return null;                                      
            return dtUsedList.EsiInfoProfile.ObjectDictionary;
        }

        /// <summary>
        /// Returns an empty list when the slave lacks the CoE feature or the profile has no
        /// objects. Otherwise it builds the OD with EcEniOdCreator and converts it. OdEntries
        /// caches the result.
        /// </summary>
        private List<CoeOdEntry> ReadOfflineOd() {
            var odList = new List<CoeOdEntry>();
            if (!Slave.IsSupported(EcEniSlave.EFeature.ECoe)) return odList;


            var profile = Slave.SlaveConfig.Settings.Profile;
            if (profile != null && profile.ObjectDictionary != null && profile.ObjectDictionary.Objects.Count > 0)
            {
                var eniOdCreator = new EcEniOdCreator(Slave);
                // Builds the dictionary from the whole slave rather than from the profile object
                // tested above. Its result is converted only when it is not null.
                var eniOd = eniOdCreator.CreateOd(false);
                if (eniOd != null) {
                    odList = ConvertEniOdToCoeOdEntries(eniOd);
                }
            }

            return odList;
        }
    }
}
