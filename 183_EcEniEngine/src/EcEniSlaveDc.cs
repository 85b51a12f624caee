/*
 * Wraps a slave's distributed-clock settings for editing. Create builds the wrapper and records
 * the slave's DC features. Read turns the slave's operation modes into OpModeEntry objects,
 * dropping duplicate keys, and puts the selected one into Settings. Write makes a chosen entry the
 * slave's selected mode and then calls UpdateDependencies. For DC-capable slaves the constructor
 * adds a mode named "UserDefined" to the slave's list. Write's user-defined path overwrites that
 * one shared mode object rather than adding a new one. Settings.OpMode stays null until Read runs.
 */
using EcEniEngine;
using EcEniEngine.EniGenerator;
using DraneZa.Logger;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace EcEniEngine
{
    /// <summary>
    /// Holds no copy of the slave's mode list apart from the converted entries in OpModes, so any
    /// change reaches the slave only through Write.
    /// </summary>
    public class EcEniSlaveDc
    {
        /// <summary>
        /// Source for Read and target for Write; the mode list, the selected mode and the DC flags
        /// are all read through its SlaveConfig.Information.Dc.
        /// </summary>
        private readonly EcEniSlave _slave;

        /// <summary>
        /// Starts empty and is replaced as a whole by each Read, so a reference taken earlier keeps
        /// showing the old list.
        /// </summary>
        public ReadOnlyCollection<OpModeEntry> OpModes { get; set; }

        public DcSettings Settings { get; set; }

        /// <summary>
        /// CTor is declared private because Create() must be used for instance creation
        /// </summary>
        /// <param name="slave">The slave</param>
        private EcEniSlaveDc(EcEniSlave slave)
        {
            _slave = slave;
            OpModes = new List<OpModeEntry>().AsReadOnly();
            Settings = new DcSettings();
            
            // The name check keeps a second construction for the same slave from adding another
            // "UserDefined" mode.
            if (_slave.SlaveConfig.Information.DcSupported)
            {
                //---
                //add -> userdefined operation mode
                //---
                if (_slave.SlaveConfig.Information.Dc.OpModes.FirstOrDefault(o => o.Name.Equals("UserDefined")) == null)
                {
                    // The mode gets only a name and description here; its register and timing
                    // values are set later, when Write converts a user-defined entry into it.
                    _slave.SlaveConfig.Information.Dc.OpModes.Add(new EcInfoDcOpMode(_slave.SlaveConfig.Information.Dc)
                    {
                        Name = "UserDefined",
                        Desc = "User-Defined"
                    });
                }
            }
        }

        /// <summary>
        /// Factory method to create a EcEniSlaveDc instance
        /// </summary>
        /// <param name="slave">the slave</param>
        /// <returns>slave DC instance; null in case of error</returns>
        public static EcEniSlaveDc Create(EcEniSlave slave)
        {
            // AssertArgument returns true when the check fails, so a null slave yields null
            // instead of a wrapper.
            if (InternalError.AssertArgument(null != slave, "EcSlaveDc: slave is null!"))
                return null;

            // Each feature flag is added on its own, so a slave with both flags set gets both EDc
            // and EDcWithOversampling.
            EcEniSlaveDc dc = new EcEniSlaveDc(slave);
            if (slave.SlaveConfig.Information.DcSupported)
                slave.Features.Add(EcEniSlave.EFeature.EDc);
            if (slave.SlaveConfig.Information.DcWithOversampling)
                slave.Features.Add(EcEniSlave.EFeature.EDcWithOversampling);
            return dc;
        }

        /// <summary>
        /// Read all data from EcSlaveData and update instance
        /// </summary>
        public void Read()
        {
            // A new list is built on every call, so entries converted by an earlier Read are never
            // reused.
            List<OpModeEntry> opModes = new List<OpModeEntry>();
            foreach (var opMode in _slave.SlaveConfig.Information.Dc.OpModes)
            {
                // The first mode with a given SearchKey wins. Modes named "Sync" with descriptions
                // "A", "A" and "B" give two entries, "Sync.A" and "Sync.B". Every "UserDefined"
                // mode collapses to one entry, because its key is the bare name.
                if (null != opModes.FirstOrDefault(o => o.SearchKey.Equals(opMode.SearchKey)))
                    continue;

                opModes.Add(ConvertOpMode(opMode));
            }

            OpModes = opModes.AsReadOnly();
            // The match returns the object stored in OpModes, so a UI selecting from the list and
            // Settings.OpMode refer to the same instance.
            Settings.OpMode = OpModes.FirstOrDefault(o => o.SearchKey.Equals(_slave.SlaveConfig.Information.Dc.SelectedOpMode.SearchKey));
            if(null == Settings.OpMode) //can happen if engineer has removed an operation mode (all except user defined)
            {
                // This fallback entry is a separate object that is not contained in OpModes.
                Settings.OpMode = ConvertOpMode(_slave.SlaveConfig.Information.Dc.SelectedOpMode); //so show current selected one!
            }
            Settings.DcActive = _slave.SlaveConfig.Information.Dc.DcEnabled();
        }

        /// <summary>
        /// Write all relevan data fields back to EcSlaveData data
        /// </summary>
        public bool Write(DcSettings settings, bool skipUpdateDependencies = false)
        {
            // settings.OpMode must not be null, since it is dereferenced here. For predefined
            // modes, the slave's own mode object with the same SearchKey becomes the selection; if
            // none matches, false is returned and nothing is changed.
            if(!settings.OpMode.IsUserDefined)
            {
                EcInfoDcOpMode opMode = _slave.SlaveConfig.Information.Dc.OpModes.FirstOrDefault(o => o.SearchKey.Equals(settings.OpMode.SearchKey));                
                if (null == opMode)
                    return false;
  
                _slave.SlaveConfig.Information.Dc.SelectedOpMode = opMode;
                _slave.Device.UpdateDependencies();            
            }
            else
            {
                ///user is supposed to do modifications on only one instance! 
                ///so modify its copy 
                OpModeEntry usrDef = settings.OpMode;
                // Returns null only when the slave has no "UserDefined" mode, for example when DC
                // was not supported at construction, so the constructor added none.
                EcInfoDcOpMode usrDefOpMode = ConvertOpMode(usrDef); //converts user defined object and updates it
                if (null == usrDefOpMode)
                    return false;
                // The selection now points at the shared user-defined object, which every later
                // user-defined Write overwrites again.
                _slave.SlaveConfig.Information.Dc.SelectedOpMode = usrDefOpMode;
                _slave.Device.UpdateDependencies();
            }
            return true;
        }

        /// <summary>
        /// Update the operation modes with index 0 if desired from the engineer
        /// </summary>
        /// <param name="src"></param>
        /// <param name="dst"></param>
        private static void UpdateUserDefinedOpMode(EcInfoDcOpMode src, EcInfoDcOpMode dst)
        {
            // Name is not copied, so dst keeps its own name, for example "UserDefined".
            dst.Desc = src.Desc; //can be changed by user
            dst.RegLatch = src.RegLatch;
            dst.RegSyncControl = src.RegSyncControl;
            dst.FactorCycleTimeSync0 = src.FactorCycleTimeSync0;
            dst.CycleTimeSync0 = src.CycleTimeSync0;
            dst.FactorShiftTimeSync0 = src.FactorShiftTimeSync0;
            dst.ShiftTimeSync0 = src.ShiftTimeSync0;
            dst.FactorCycleTimeSync1 = src.FactorCycleTimeSync1;
            dst.CycleTimeSync1 = src.CycleTimeSync1;
            dst.ShiftTimeSync1 = src.ShiftTimeSync1;
            // When src has a list, dst gets a new list holding the same Sm objects, so the lists
            // are separate but the elements are shared; when src has none, dst keeps its current
            // list.
            if (null != src.SmList)
            {
                var srcSmList = src.SmList;
                dst.SmList = new List<EcInfoDcOpMode.Sm>();
                foreach (var t in srcSmList)
                {
                    dst.SmList.Add(t);
                }
            }
        }

        /// <summary>
        /// Update the operation modes with index 0 if desired from the engineer
        /// </summary>
        /// <param name="src"></param>
        /// <param name="dst"></param>
        internal static void UpdateUserDefinedOpMode(OpModeEntry src, OpModeEntry dst)
        {
            // IsUserDefined and Name stay as they were on dst.
            dst.Description = src.Description;
            dst.RegLatch = src.RegLatch;
            dst.RegSyncControl = src.RegSyncControl;
            dst.FactorCycleTimeSync0 = src.FactorCycleTimeSync0;
            dst.CycleTimeSync0 = src.CycleTimeSync0;
            dst.FactorShiftTimeSync0 = src.FactorShiftTimeSync0;
            dst.ShiftTimeSync0 = src.ShiftTimeSync0;
            dst.FactorCycleTimeSync1 = src.FactorCycleTimeSync1;
            dst.CycleTimeSync1 = src.CycleTimeSync1;
            dst.FactorShiftTimeSync1 = src.FactorShiftTimeSync1;
            dst.ShiftTimeSync1 = src.ShiftTimeSync1;
            // The list is cleared in place, so dst.SmList must not be null; the OpModeEntry
            // constructor makes sure it is not. The Sm elements are shared with src.
            if (null != src.SmList)
            {
                dst.SmList.Clear();
                foreach (var t in src.SmList)
                {
                    dst.SmList.Add(t);
                }
            }
        }

        /// <summary>
        /// Converts the EtherCAT operation mode to the internal one
        /// </summary>
        /// <param name="ecOpMode"></param>
        /// <returns></returns>
        private OpModeEntry ConvertOpMode(EcInfoDcOpMode ecOpMode)
        {
            // SmList is not transferred, so the result keeps the empty list its constructor
            // created. IsUserDefined depends only on the exact name "UserDefined".
            OpModeEntry opMode = new OpModeEntry();   
            opMode.IsUserDefined = ecOpMode.Name.Equals("UserDefined");
            opMode.Name = ecOpMode.Name;
            opMode.Description = ecOpMode.Desc;
            opMode.RegLatch = ecOpMode.RegLatch;
            opMode.RegSyncControl = ecOpMode.RegSyncControl;
            opMode.FactorCycleTimeSync0 = ecOpMode.FactorCycleTimeSync0;
            opMode.CycleTimeSync0 = ecOpMode.CycleTimeSync0;
            opMode.FactorShiftTimeSync0 = ecOpMode.FactorShiftTimeSync0;
            opMode.ShiftTimeSync0 = ecOpMode.ShiftTimeSync0;
            opMode.FactorCycleTimeSync1 = ecOpMode.FactorCycleTimeSync1;
            opMode.CycleTimeSync1 = ecOpMode.CycleTimeSync1;
            opMode.FactorShiftTimeSync1 = ecOpMode.FactorShiftTimeSync1;
            opMode.ShiftTimeSync1 = ecOpMode.ShiftTimeSync1;
            return opMode;
        }

        /// <summary>
        /// Returns the slave's shared "UserDefined" object after changing it, not a new one, so
        /// each call overwrites the same instance and the argument only supplies values.
        /// </summary>
        private EcInfoDcOpMode ConvertOpMode(OpModeEntry ecOpMode)
        {
            EcInfoDcOpMode opMode = _slave.SlaveConfig.Information.Dc.OpModes.FirstOrDefault(o => o.Name.Equals("UserDefined"));
            if (null == opMode)
                return null;

            //update data that comes from file
            EcInfoDcOpMode fileUseDefinedOpMode = _slave.SlaveConfig.Information.Dc.OpModes.FirstOrDefault(o => o.Desc.Equals(ecOpMode.Description)); //in flash there is no name property
            // The match is by description, so an entry whose description is unchanged can find the
            // user-defined mode itself. Because the assignments below overwrite every field this
            // copy sets except SmList, the lasting effect of this step is the file mode's SmList.
            if (null != fileUseDefinedOpMode) //if found, then copy all values, 
            {
                UpdateUserDefinedOpMode(fileUseDefinedOpMode, opMode);  
            }

            //update engineer adjustable values
            opMode.Desc = ecOpMode.Description; //can be changed by user
            // These run after the file copy, so the entry's values win over the matched file
            // mode's.
            opMode.RegLatch = ecOpMode.RegLatch;
            opMode.RegSyncControl = ecOpMode.RegSyncControl;
            opMode.FactorCycleTimeSync0 = ecOpMode.FactorCycleTimeSync0;
            opMode.CycleTimeSync0 = ecOpMode.CycleTimeSync0;
            opMode.FactorShiftTimeSync0 = ecOpMode.FactorShiftTimeSync0;
            opMode.ShiftTimeSync0 = ecOpMode.ShiftTimeSync0;
            opMode.FactorCycleTimeSync1 = ecOpMode.FactorCycleTimeSync1;
            opMode.CycleTimeSync1 = ecOpMode.CycleTimeSync1;
            opMode.FactorShiftTimeSync1 = ecOpMode.FactorShiftTimeSync1;
            opMode.ShiftTimeSync1 = ecOpMode.ShiftTimeSync1;
            return opMode;
        }

        /// <summary>
        /// Gives bit-level views of an entry's two register bytes; every setter writes straight
        /// through to the wrapped entry.
        /// </summary>
        public class OpModeEntryHelper
        {
            private readonly IOpModeEntry _entry;

            #region DC RegHelper
            private byte RegLatch
            {
                get { return _entry.RegLatch; }
                set { _entry.RegLatch = value; }
            }

            private byte RegSyncControl
            {
                get { return _entry.RegSyncControl; }
                set { _entry.RegSyncControl = value; }
            }

            public ushort AssignActivate
            {
                // RegSyncControl is the high byte and RegLatch the low byte; for example
                // RegSyncControl 0x03 and RegLatch 0x01 give 0x0301, and setting 0x0301 splits
                // back to the same two bytes.
                get { return (ushort)((RegSyncControl << 8) | RegLatch); }
                set
                {
                    RegLatch = (byte)(value);
                    RegSyncControl = (byte)(value >> 8);
                }
            }

            public bool SyncOutEnabled
            {
                // RegSyncControl bits 0, 1 and 2 map to SyncOut, Sync0 and Sync1. Each setter
                // changes only its own bit, so setting SyncOutEnabled on 0x06 gives 0x07 and
                // clearing Sync0Enabled on 0x07 gives 0x05.
                get { return (RegSyncControl & 1) != 0; }
                set { RegSyncControl = (byte)(value ? RegSyncControl | 1 : RegSyncControl & ~1); }
            }
            public bool Sync0Enabled
            {
                get { return (RegSyncControl & 2) != 0; }
                set { RegSyncControl = (byte)(value ? RegSyncControl | 2 : RegSyncControl & ~2); }
            }
            public bool Sync1Enabled
            {
                get { return (RegSyncControl & 4) != 0; }
                set { RegSyncControl = (byte)(value ? RegSyncControl | 4 : RegSyncControl & ~4); }
            }
            public bool CyclicUnitEnabled
            {
                // RegLatch bit 0 is the cyclic unit, and bits 4 (16) and 5 (32) are latch 0 and
                // latch 1; RegLatch 0x31 reads as all three enabled.
                get { return (RegLatch & 1) != 0; }
                set { RegLatch = (byte)(value ? RegLatch | 1 : RegLatch & ~1); }
            }
            public bool Latch0Enabled
            {
                get { return (RegLatch & 16) != 0; }
                set { RegLatch = (byte)(value ? RegLatch | 16 : RegLatch & ~16); }
            }
            public bool Latch1Enabled
            {
                get { return (RegLatch & 32) != 0; }
                set { RegLatch = (byte)(value ? RegLatch | 32 : RegLatch & ~32); }
            }
            #endregion 

            public OpModeEntryHelper(IOpModeEntry entry)
            {
                _entry = entry;
            }
        }

        /// <summary>
        /// The two register bytes OpModeEntryHelper needs, so it can work on any entry type that
        /// exposes them.
        /// </summary>
        public interface IOpModeEntry
        {
            byte RegLatch { get; set; }
            byte RegSyncControl { get; set; }
        }
        /// <summary>
        /// Editable copy of one slave operation mode. Write turns it back into the slave's own mode
        /// object, either by key lookup or, for user-defined entries, by overwriting the shared
        /// "UserDefined" mode.
        /// </summary>
        public class OpModeEntry : IOpModeEntry
        {
            private readonly OpModeEntryHelper _helper;
            public bool IsUserDefined { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public byte RegLatch { get; set; }
            public byte RegSyncControl { get; set; }

            /// <summary>
            /// The factors are nullable and the times are not, so an unset factor is told apart
            /// from zero while the times always hold a number.
            /// </summary>
            public int? FactorCycleTimeSync0 { get; set; }
            public uint CycleTimeSync0 { get; set; }
            public int? FactorShiftTimeSync0 { get; set; }
            public int ShiftTimeSync0 { get; set; }
            public int? FactorCycleTimeSync1 { get; set; }
            public uint CycleTimeSync1 { get; set; }
            public int? FactorShiftTimeSync1 { get; set; }
            public int ShiftTimeSync1 { get; set; }

            public List<Sm> SmList { get; set; }

            public OpModeEntryHelper RegHelper
            {
                get { return _helper; }
            }

            /// <summary>
            /// Identity used by Read and Write for matching. "UserDefined" keys on the name alone,
            /// so editing its description does not change its identity. Other modes use
            /// Name.Description, for example "DC" and "Sync0" give "DC.Sync0", and a null
            /// Description gives "DC.". A null Name yields null after the assertion.
            /// </summary>
            public string SearchKey
            {
                get
                {
                    if (InternalError.AssertArgument(Name != null, "EcEniSlaveDc.OpModeEntry2.SearchKey: Name is null!"))
                        return null;

                    if (Name.Equals("UserDefined"))
                        return Name;

                    return Name + "." + Description;
                }
            }

            public OpModeEntry()
            {
                // The helper wraps this very entry, so changes made through RegHelper land in this
                // object's RegLatch and RegSyncControl.
                _helper = new OpModeEntryHelper(this);
                SmList = new List<Sm>();
            }
            public override string ToString()
            {
                // Lists show the description, falling back to the name when the description is
                // null.
                return null != Description ? Description : Name;
            }
        }

        /// <summary>
        /// Holds a number and its PDO list. Pdos can be replaced only from a derived type, so other
        /// callers change its contents rather than the list itself.
        /// </summary>
        public class Sm
        {
            public int No { get; set; }
            public List<Pdo> Pdos { get; protected set; }

            public class Pdo
            {
                public uint Index { get; set; }
                public int? OsFac { get; set; }
            }

            public Sm()
            {
                Pdos = new List<Pdo>();
            }
        }

        /// <summary>
        /// Read fills both members. Write uses only OpMode from the settings passed to it.
        /// </summary>
        public class DcSettings
        {
            public OpModeEntry OpMode { get; set; }
            public bool DcActive { get; set; } //configured clock is in subtree of local clock
        }
    }
}
