using DraneZa;
using EcEniEngine.EniGenerator;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

namespace EcEniEngine
{
    /// <summary>
    /// The EC-Engineer SoE slave base class.
    /// </summary>
    public class EcEniSlaveSoe
    {
        /// <summary>
        /// Flags of an SoE element.
        /// </summary>
        [Flags]
        public enum EcSoeElementFlags : byte
        {
            /// <summary>
            /// ID to read/write is the data state of the element.
            /// </summary>
            EDataState = 1 << 0,

            /// <summary>
            /// ID to read/write is the name of the element.
            /// </summary>
            EName      = 1 << 1,
    
            /// <summary>
            /// ID to read/write is the attribute of the element.
            /// </summary>
            EAttribute = 1 << 2,

            /// <summary>
            /// ID to read/write is the unit of the element.
            /// </summary>
            EUnit      = 1 << 3,
    
            /// <summary>
            /// ID to read/write is the minimum value of the element.
            /// </summary>
            EMin       = 1 << 4,

            /// <summary>
            /// ID to read/write is the maximum value of the element.
            /// </summary>
            EMax       = 1 << 5,

            /// <summary>
            /// ID to read/write is the value of the element.
            /// </summary>
            EValue     = 1 << 6,

            /// <summary>
            /// ID to read/write is the default value of the element.
            /// </summary>
            EDefaultValue = 1 << 7,
        }

        /// <summary>
        /// Operation codes for SoE services.
        /// </summary>
        public enum EcSoeOpCode : byte
        {
            /// <summary>
            /// Read request.
            /// </summary>
            EReadReq = 1,
        
            /// <summary>
            /// Read response.
            /// </summary>
            EReadRsp,

            /// <summary>
            /// Write request.
            /// </summary>
            EWriteReq,

            /// <summary>
            /// Write response.
            /// </summary>
            EWriteRsp,
        }

        /// <summary>
        /// Wrapper to use with WPF ListBox.
        /// </summary>
        public class ItemListInitCmd : EcListHelper.IItemList
        {
            readonly ReadOnlyCollection<InitCmd> _list;

            /// <summary>
            /// Constructor.
            /// </summary>
            public ItemListInitCmd(ReadOnlyCollection<InitCmd> list)
            {
                if (Logger.InternalError.AssertListArgument(list, "EcEniSlaveSoe.ItemListInitCmd: list is null!"))
                {
                    throw new ArgumentNullException("list");
                }
                _list = list;
            }

            /// <summary>
            /// Gets the item at the specified index.
            /// </summary>
            /// <param name="idx">Index</param>
            /// <returns>Item</returns>
            public EcListHelper.IItem Get(int idx)
            {
                return _list[idx];
            }

            /// <summary>
            /// Gets the count of the list.
            /// </summary>
            /// <returns>Count</returns>
            public int Size()
            {
                return _list.Count;
            }
        }

        /// <summary>
        /// SoE init command to use with WPF ListBox.
        /// </summary>
        public class InitCmd : EcEniSlaveInitCmd
        {
            /// <summary>
            /// \copydoc EcInfoSoeInitCommand::Idn
            /// </summary>
            public uint Idn { get; set; }

            /// <summary>
            /// \copydoc EcInfoSoeInitCommand::Chn
            /// </summary>
            public uint Chn { get; set; }

            /// <summary>
            /// \copydoc EcInfoSoeInitCommand
            /// </summary>
            public object InfoCommandObject { get; set; }

            /// <summary>
            /// \copydoc EcInfoSoeInitCommand
            /// </summary>
            internal EcInfoSoeInitCommand InfoCommand
            {
                get { return (EcInfoSoeInitCommand)InfoCommandObject; }
            }

            /// <summary>
            /// \copydoc EcInfoSoeInitCommand::Fixed
            /// </summary>
            public bool Fixed { get; set; }

            /// <summary>
            /// Converts object to list item string.
            /// </summary>
            /// <returns>List item string</returns>
            public override string ToListItem()
            {
                return string.Format("0x{0:X8}:{1:D2}", Idn, Chn);
            }

            /// <summary>
            /// Converts object to int for selection detection.
            /// </summary>
            /// <returns>Converted int</returns>
            public override int ToHashItem()
            {
                string tmp = "";
                tmp += base.ToHashItem().ToString();
                tmp += Idn.ToString();
                tmp += Chn.ToString();
                tmp += Fixed.ToString();
                return tmp.GetHashCode();
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            public InitCmd()
            {
            }
        }

        /// <summary>
        /// SoE OD sub entry.
        /// </summary>
        public class SoeOdSubEntry
        {
            /// <summary>
            /// The SoE OD object.
            /// </summary>
            internal EcEniOdEntry SoeOdObject
            {
                get;
                set;
            }

            /// <summary>
            /// Name of the sub element.
            /// </summary>
            public string Name
            {
                get;
                set;
            }

            /// <summary>
            /// Sub index of the sub element.
            /// </summary>
            public uint SubIndex
            {
                get;
                set;
            }

            /// <summary>
            /// Value of the sub element.
            /// </summary>
            public object Value
            {
                get;
                set;
            }

            /// <summary>
            /// Value of the sub element as formatted string.
            /// </summary>
            public string ValueAsString
            {
                get;
                set;
            }

            /// <summary>
            /// Data type of the sub element.
            /// </summary>
            public EcEniOdDataType Type
            {
                get;
                set;
            }

            /// <summary>
            /// Data type of the sub element as formatted string.
            /// </summary>
            public string TypeAsString
            {
                get;
                set;
            }

            /// <summary>
            /// Defined enum values of the object.
            /// </summary>
            public IEnumerable<EcEniOdEnumConstant> EnumValues
            {
                get;
                set;
            }

            /// <summary>
            /// Bit size of the sub element.
            /// </summary>
            public uint BitSize 
            { 
                get; 
                set; 
            }

            /// <summary>
            /// Converts the object to a string.
            /// </summary>
            /// <returns>Converted string</returns>
            public override string ToString()
            {
                return string.Format("{0:D2} {1} ({2})", SubIndex, Name, TypeAsString);
            }

            /// <summary>
            /// \copydoc EcTypeConverter#ConvertOdEntryValueToByteArrayString
            /// </summary>
            public string ValueToByteArrayString(object newValue)
            {
                return EcTypeConverter.ConvertOdEntryValueToByteArrayString(SoeOdObject, newValue);
            }

            /// <summary>
            /// \copydoc EcTypeConverter#ConvertOdEntryByteArrayStringToValue
            /// </summary>
            public object ByteArrayStringToValue(string newValue)
            {
                return EcTypeConverter.ConvertOdEntryByteArrayStringToValue(SoeOdObject, newValue);
            }

            /// <summary>
            /// \copydoc EcTypeConverter#ConvertOdEntryValueToString
            /// </summary>
            public string ValueToString(object newValue)
            {
                return EcTypeConverter.ConvertOdEntryValueToString(SoeOdObject, newValue);
            }

            /// <summary>
            /// \copydoc EcTypeConverter#ConvertOdEntryValueToFormattedString
            /// </summary>
            public string ValueToFormattedString(object newValue)
            {
                return EcTypeConverter.ConvertOdEntryValueToFormattedString(SoeOdObject, newValue);
            }
        }

        /// <summary>
        /// SoE OD entry. The object element contains the sub elements with the valid data.
        /// </summary>
        public class SoeOdEntry
        {
            /// <summary>
            /// The SoE OD object.
            /// </summary>
            internal EcEniOdObject SoeOdObject
            {
                get;
                set;
            }

            /// <summary>
            /// Name of the SoE OD object.
            /// </summary>
            public string Name
            {
                get;
                set;
            }

            /// <summary>
            /// Index of the SoE OD object.
            /// </summary>
            public uint Index
            {
                get;
                set;
            }

            /// <summary>
            /// Bit size of the SoE OD object.
            /// </summary>
            public uint BitSize 
            { 
                get; 
                set; 
            }

            /// <summary>
            /// All supported sub entries of the SoE OD object.
            /// </summary>
            public List<SoeOdSubEntry> SubEntries
            {
                get;
                set;
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            public SoeOdEntry()
            {
                SubEntries = new List<SoeOdSubEntry>();
            }

            /// <summary>
            /// Converts the object to a string.
            /// </summary>
            /// <returns>Converted string</returns>
            public override string ToString()
            {
                return string.Format("0x{0:X}:{1} ({2})", Index, Name, SubEntries.Count);
            }
        }

        List<SoeOdEntry> _odEntries = null;

        /// <summary>
        /// SoE commands to write in slave's boot-up phase.
        /// </summary>
        public ReadOnlyCollection<InitCmd> InitCmds { get; set; }

        /// <summary>
        /// The SoE OD entries. Offline is preferred in (default) OP state, online is preferred in INIT-PRE-OP, BOOT and SAFE-OP state.
        /// </summary>
        public List<SoeOdEntry> OdEntries
        {
            get { return _odEntries ?? (_odEntries = ReadOfflineOd()); }
        }

        /// <summary>
        /// Reference to the slave instance.
        /// </summary>
        public EcEniSlave Slave { get; private set; }

        EcEniSlaveSoe(EcEniSlave slave)
        {
            Slave = slave;
            InitCmds = new List<InitCmd>().AsReadOnly();
        }

        /// <summary>
        /// Create new SoE slave instance.
        /// </summary>
        /// <param name="slave">EC-Engineer slave with SoE support</param>
        /// <returns>EC-Engineer constructed SoE slave instance</returns>
        public static EcEniSlaveSoe Create(EcEniSlave slave)
        {
            if (Logger.InternalError.AssertArgument(slave != null, "EcSlaveSoe: slave is null!"))
            {
                return null;
            }

            var soe = new EcEniSlaveSoe(slave);
            if (slave.SlaveConfig.Information.Mailbox == null)
            {
                return soe;
            }

            if (slave.SlaveConfig.Information.Mailbox.Soe == null)
            {
                return soe;
            }

            slave.Features.Add(EcEniSlave.EFeature.ESoe);

            if (slave.SlaveConfig.Information.FirstProfile != null
                && slave.SlaveConfig.Information.FirstProfile.ObjectDictionary != null
                && slave.SlaveConfig.Information.FirstProfile.ObjectDictionary.Objects.Count > 0)
            {
                slave.Features.Add(EcEniSlave.EFeature.ESoeOfflineOd);
            }
            return soe;
        }

        /// <summary>
        /// Reads the SoE slave and initializes the slave instance.
        /// </summary>
        public void Read()
        {
            if (Slave.SlaveConfig.Dependency.Mailbox.Soe.SoEInitCommands != null)
            {
                var soeInitCmds = new List<InitCmd>();
                foreach (var soeInitCmd in Slave.SlaveConfig.Dependency.Mailbox.Soe.SoEInitCommands)
                {
                    if (soeInitCmd.Information == null)
                    {
                        continue;
                    }

                    // get info object
                    EcInfoSoeInitCommand infoSoeInitCmd = soeInitCmd.Information;

                    // create init command from info object
                    var initCmd = new InitCmd
                    {
                        Fixed = infoSoeInitCmd.Fixed,
                        Data = infoSoeInitCmd.Data,
                        Comment = infoSoeInitCmd.Comment,
                        Idn = infoSoeInitCmd.Idn,
                        Chn = infoSoeInitCmd.Chn,
                        InfoCommandObject = infoSoeInitCmd,
                    };

                    // add transitions
                    foreach (EcTransitionType ttType in infoSoeInitCmd.Transition)
                    {
                        initCmd.Transition.Add((EcEniSlaveInitCmd.ETransition)ttType);
                    }

                    // add init command to list
                    soeInitCmds.Add(initCmd);
                }
                InitCmds = soeInitCmds.AsReadOnly();
            }

            _odEntries = null;
        }

        List<SoeOdEntry> ReadOfflineOd()
        {
            var odEntries = new List<SoeOdEntry>();
            if (!Slave.IsSupported(EcEniSlave.EFeature.ESoe))
            {
                return odEntries;
            }
            if (Slave.SlaveConfig.Settings.Profile != null
                && Slave.SlaveConfig.Settings.Profile.ObjectDictionary != null
                && Slave.SlaveConfig.Settings.Profile.ObjectDictionary.Objects.Count > 0)
            {
                var ecEniOdCreator = new EcEniOdCreator(Slave);
                EcEniOd eniOd = ecEniOdCreator.CreateOd(false);
                if (eniOd != null)
                {
                    foreach (var object_Item in eniOd.Objects)
                    {
                        var soeOdObject = new SoeOdEntry();
                        soeOdObject.SoeOdObject = object_Item.Value;
                        soeOdObject.Name = object_Item.Value.Name;
                        soeOdObject.Index = object_Item.Value.Index;
                        soeOdObject.BitSize = object_Item.Value.BitSize;

                        foreach (var entry_Item in object_Item.Value.Entries)
                        {
                            var odEntry = entry_Item.Value;
                            var soeOdSubEntry = new SoeOdSubEntry();

                            soeOdSubEntry.Name = odEntry.Name;
                            soeOdSubEntry.SubIndex = odEntry.SubIndex;
                            soeOdSubEntry.Value = EcTypeConverter.ConvertOdEntryValue(odEntry, odEntry.Value);
                            soeOdSubEntry.EnumValues = EcTypeConverter.ConvertEnumConstants(odEntry);
                            soeOdSubEntry.ValueAsString = EcTypeConverter.ConvertOdEntryToString(odEntry);
                            soeOdSubEntry.Type = odEntry.Value.Type;
                            soeOdSubEntry.TypeAsString = EcTypeConverter.ConvertOdEntryToType(odEntry);
                            soeOdSubEntry.BitSize = odEntry.BitSize;
                            soeOdSubEntry.SoeOdObject = odEntry;

                            soeOdObject.SubEntries.Add(soeOdSubEntry);
                        }
                        odEntries.Add(soeOdObject);
                    }
                }
            }
            return odEntries;
        }
        
        /// <summary>
        /// Adds SoE init command for this slave.
        /// </summary>
        /// <param name="initCmd">SoE init command</param>
        /// <returns>Returns <c>true</c> on success, otherwise <c>false</c>.</returns>
        public bool AddInitCmd(InitCmd initCmd)
        {
            // get commands list
            List<EcInfoSoeInitCommand> soeInitCommands = Slave.SlaveConfig.Information.Mailbox.Soe.SoEInitCommands;
            if (soeInitCommands == null)
            {
                return false;
            }

            // create new info command
            var infoCommand = new EcInfoSoeInitCommand();
            infoCommand.Fixed = initCmd.Fixed; 
            infoCommand.Chn = initCmd.Chn;
            infoCommand.Idn = initCmd.Idn;
            infoCommand.Data = initCmd.Data;
            infoCommand.Comment = initCmd.Comment;

            // add transitions
            foreach (EcEniSlaveInitCmd.ETransition tType in initCmd.Transition)
            {
                infoCommand.Transition.Add((EcTransitionType)tType);
            }

            // add info command to list
            soeInitCommands.Add(infoCommand);

            // update decencies of device
            Slave.Device.UpdateDependencies();
            return true;
        }

        /// <summary>
        /// Edits SoE init command for this slave.
        /// </summary>
        /// <param name="initCmd">SoE init command</param>
        /// <returns>Returns <c>true</c> on success, otherwise <c>false</c>.</returns>
        public bool EditInitCmd(InitCmd initCmd)
        {
            if (initCmd.InfoCommand == null)
            {
                return false;
            }

            // edit command
            EcInfoSoeInitCommand infoCommand = initCmd.InfoCommand;
            infoCommand.Chn = initCmd.Chn;
            infoCommand.Idn = initCmd.Idn;
            infoCommand.Data = initCmd.Data;
            infoCommand.Comment = initCmd.Comment;

            // add transitions
            infoCommand.Transition.Clear();
            foreach (EcEniSlaveInitCmd.ETransition tType in initCmd.Transition)
            {
                infoCommand.Transition.Add((EcTransitionType)tType);
            }

            // update decencies of device
            Slave.Device.UpdateDependencies();
            return true;
        }

        /// <summary>
        /// Checks if SoE init command for this slave can be moved.
        /// </summary>
        /// <param name="initCmd">SoE init command</param>
        /// <param name="step">Move step</param>
        /// <returns><c>true</c> if SoE init command can be moved</returns>
        public bool CanMoveInitCmd(InitCmd initCmd, int step)
        {
            // get current info command
            List<EcInfoSoeInitCommand> infoCommands = Slave.SlaveConfig.Information.Mailbox.Soe.SoEInitCommands;
            if (infoCommands == null)
            {
                return false;
            }
            if (initCmd.InfoCommand == null)
            {
                return false;
            }
            EcInfoSoeInitCommand curInfoCmd = initCmd.InfoCommand;

            // find index of current info command
            int index = infoCommands.IndexOf(curInfoCmd);
            if (index == -1)
            {
                return false;
            }

            // check if move step is possible
            if (index + step >= 0 && index + step < infoCommands.Count)
            {
                return !curInfoCmd.Fixed && !infoCommands[index + step].Fixed;
            }
            return false;
        }

        /// <summary>
        /// Moves SoE init command for this slave.
        /// </summary>
        /// <param name="initCmd">SoE init command</param>
        /// <param name="step">Move step</param>
        /// <returns>Returns <c>true</c> on success, otherwise <c>false</c>.</returns>
        public bool MoveInitCmd(InitCmd initCmd, int step)
        {
            // get current info command
            List<EcInfoSoeInitCommand> infoCommands = Slave.SlaveConfig.Information.Mailbox.Soe.SoEInitCommands;
            if (infoCommands == null)
            {
                return false;
            }
            if (initCmd.InfoCommand == null)
            {
                return false;
            }
            EcInfoSoeInitCommand curInfoCmd = initCmd.InfoCommand;

            // find index of current info command
            int index = infoCommands.IndexOf(curInfoCmd);
            if (index == -1)
            {
                return false;
            }

            // swap current with next/previous command
            EcInfoSoeInitCommand infoCommand = infoCommands[index];
            infoCommands[index] = infoCommands[index + step];
            infoCommands[index + step] = infoCommand;

            // update decencies of device
            Slave.Device.UpdateDependencies();
            return true;
        }

        /// <summary>
        /// Removes SoE init command of this slave.
        /// </summary>
        /// <param name="initCmd">SoE init command</param>
        /// <returns>Returns <c>true</c> on success, otherwise <c>false</c>.</returns>
        public bool RemoveInitCmd(InitCmd initCmd)
        {
            // get current info command
            EcInfoSoeInitCommand infoCommand = initCmd.InfoCommand;
            EcConfigSlaveSettings settings = Slave.SlaveConfig.Settings;
            if (settings == null)
            {
                return false;
            }

            // remove from list
            if (settings.RemoveSoEInitCommand(infoCommand))
            {
                // update decencies of device
                Slave.Device.UpdateDependencies();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts index to ISN format. The ISN format is used for building IDNs of Parameter and Service Data Objects.
        /// </summary>
        /// <param name="index">Index of SoE object</param>
        /// <returns>The ISN</returns>
        public static string IndexToIsn(uint index)
        {            
            var setFlag = (index & 0x8000);
            var driveNo = ((index >> 12) & 0x0007);
            var data =    (index & 0x0FFF);
            return string.Format(@"{0}-{1}-{2:D4}", (setFlag != 0) ? "P" : "S", driveNo, data);
        }
    }
}
