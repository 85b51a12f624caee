/*
 * Collects one slave's configuration settings: station address, previous port, exchange and
 * mailbox options, grouping, aliases, slave-to-slave copy links and patches. The read-only getters
 * for PDOs, CoE init commands and profile data choose their source through HasMdpFeature: the
 * modular device configuration, DC-specific PDO lists, or the slave's own information. They return
 * those lists directly, and the Remove methods edit the same lists. Profile is built lazily from
 * EsiProfile and cached until ResetProfile clears it.
 */
using System;
using System.Collections.Generic;


namespace EcEniEngine.EniGenerator
{
    class EcConfigSlaveSettings
    {
        #region Public properties

        public EcConfigSlave Slave { get; set; }

        /// <summary>
        /// Static counter shared by all instances. This class never resets it, so addresses keep
        /// rising across every slave settings object created in the process.
        /// </summary>
        private static uint _lastStationAddress = 0;
        public uint PhysAddr { get; set; }

        #region Port connection and topology

        /// <summary>
        /// Specification of previous port 
        /// </summary>
        public bool HasPreviousPort { get; set; }
        /// <summary>
        /// Created by the constructor and never replaced from outside; only its address and port
        /// change.
        /// </summary>
        public EcConfigPortConnection PreviousPort { get; protected set; }

        #endregion Port connection and topology

        #region Exchange modes

        #region Frame data exchange modes

        public bool UseLrw { get; set; }

        #endregion

        #region Cyclic process data exchange modes (SyncManager-based external sync signal)
         
        /// <summary>
        /// Layout of data in the slave's syncmanager (for SM based exchange only)
        /// </summary>
        public EcEniSlaveSettings.SyncManagerModes SyncManagerMode { get; set; }

        #endregion Cyclic process data exchange modes (SyncManager-based external sync signal)

        #endregion Exchange modes

        #region Grouping

        /// <summary>
        /// Created by the constructor with a back reference to this object.
        /// </summary>
        public EcConfigSlaveGroupSettings GroupSettings { get; protected set; }        

        #endregion Grouping


        #region CoE related settings - Applies to Online Status

        public bool CheckVendorId { get; set; }

        public uint MailboxAccessTimout { get; set; }

        public EcMboxStateModeType MailboxStateMode { get; set; }
        public bool MboxStateSupported { get; set; }
        public uint MailboxPollPeriod { get; set; }
        #endregion


        #region Process data

        public uint? MailBoxInputSize { get; set; }
        public uint? MailBoxOutputSize { get; set; }

        #region Pdo assignment related settings
                
        public EcConfigSlotModulePairList SlotModulePairs { get; protected set; }
        #endregion

        #region Multiple Device Profile (MDP)

        /// <summary>
        /// Builds the supported set first. An imported safety slave supports only EMdpPdos, and
        /// this is checked before MdpSupportType, so it holds even without MDP support. A slave
        /// whose support type is ENone gets 0. Any other slave gets every bit. Example: a safety
        /// slave queried for EMdpCoeInitCmds gives 0x1 &amp; 0x2 = 0, which is false.
        /// </summary>
        public bool HasMdpFeature(MdpFeatureFlag flags)
        {
            MdpFeatureFlag supported;
            if (IsImportedSafetySlave)
                supported = MdpFeatureFlag.EMdpPdos;
            else if (Slave.Information.MdpSupportType == EcInfoSlave.EMdpSupportType.ENone)
                supported = MdpFeatureFlag.EMdpDisabled;
            else
                supported = (MdpFeatureFlag)uint.MaxValue;

            // Needed because EMdpDisabled is 0: ANDing with 0 always gives 0, so without this
            // branch the query would always return false.
            if (flags == MdpFeatureFlag.EMdpDisabled)
                return supported == MdpFeatureFlag.EMdpDisabled;

            return (supported & flags) != 0;
        }

        #endregion //MDP

        #region Dynamic PD size calculation and mapping

        /// <summary>
        /// Bit flags that can be combined; a query returns true if any of the given bits is
        /// supported.
        /// </summary>
        [Flags]
        public enum MdpFeatureFlag : uint
        {
            EMdpDisabled = 0x0,
            EMdpPdos = 0x1, // Pdos assigned by a modular slave config tool shall be used for PDO mapping in the eni file
            EMdpCoeInitCmds = 0x2, // CoE init commands assigned by a modular slave config tool shall part of the Eni file
            EMdpObjectDictionary = 0x4, // Entries in the object dictionary assigned by a modular slave config tool shall be mapped to the synchronous process data image.
        }
        /// <summary>
        /// The returned object shall not be changed! It is a const or read property !!!
        /// </summary>
        public List<EcInfoPdo> OutputPdos
        {
            // Sources are tried in order: no information gives null. With MDP PDOs, the modular
            // configuration's list is used, or null if there is none, with no fallback. Next come
            // the DC output PDOs when DC is supported and that list is non-empty. Otherwise the
            // information's list is used.
            get
            {
                if (Slave.Information == null)
                    return null;

                if (HasMdpFeature(MdpFeatureFlag.EMdpPdos))
                    return Slave.Dependency.ModularDeviceConfig != null ?
                               Slave.Dependency.ModularDeviceConfig.OutputPdOs : null;

                if (Slave.Information.DcSupported && (Slave.Dependency.Dc.OutputPdos.Count > 0))
                    return Slave.Dependency.Dc.OutputPdos;

                return Slave.Information.OutputPdos;
            }
        }
        /// <summary>
        /// The returned object shall not be changed! It is a const or read property !!!
        /// </summary>
        public List<EcInfoPdo> InputPdos
        {
            // Same order as OutputPdos, decided separately per direction. Outputs can therefore
            // come from DC while inputs come from the information when the DC input list is empty.
            get
            {
                if (Slave.Information == null)
                    return null;

                if (HasMdpFeature(MdpFeatureFlag.EMdpPdos))
                    return Slave.Dependency.ModularDeviceConfig != null ?
                               Slave.Dependency.ModularDeviceConfig.InputPdOs : null;

                if (Slave.Information.DcSupported && (Slave.Dependency.Dc.InputPdos.Count > 0))
                    return Slave.Dependency.Dc.InputPdos;

                return Slave.Information.InputPdos;
            }
        }
        #endregion //Calculation and mapping of process data

        #region Patches to information data strusture

        public List<EcEniSlavePatch.Entry> Patches { get; private set; }

        #endregion //Patch to information data strusture

        #region Init commands to be sent to the slave at pre-op to op

        /// <summary>
        /// The returned object shall not be changed! It is a const or read property !!!
        /// </summary>
        public List<EcInfoCoeInitCommand> CoEInitCommands
        {
            // Returns null if Information, Mailbox or Coe is missing. This check comes before the
            // MDP test, so even an MDP slave without a CoE mailbox gets null.
            get
            {
                if (Slave.Information == null ||
                    Slave.Information.Mailbox == null ||
                    Slave.Information.Mailbox.Coe == null)
                    return null;

                if (HasMdpFeature(MdpFeatureFlag.EMdpCoeInitCmds))
                    return Slave.Dependency.ModularDeviceConfig != null ? 
                               Slave.Dependency.ModularDeviceConfig.CoEInitCommands : null;

                return Slave.Information.Mailbox.Coe.CoEInitCommands;
            }
        }
        public List<EcInfoSoeInitCommand> SoEInitCommands
        {
            // Has no MDP branch; the list always comes from the slave information, or null if the
            // SoE mailbox part is missing.
            get
            {
                if (Slave.Information == null ||
                    Slave.Information.Mailbox == null || 
                    Slave.Information.Mailbox.Soe == null)
                    return null;

                return Slave.Information.Mailbox.Soe.SoEInitCommands;
            }
        }

        #endregion //Init commands to be sent to the slave at pre-op to op

        #region ENI profile / device information

        internal Xml.Esi.EcEsiInfoProfile EsiProfile
        {
            // Uses the modular configuration's profile when the object-dictionary MDP bit is
            // supported, or null if there is no modular configuration. Otherwise it uses the first
            // ESI profile.
            get
            {
                if (Slave.Information == null)
                    return null;

                if (HasMdpFeature(MdpFeatureFlag.EMdpObjectDictionary))
                    return Slave.Dependency.ModularDeviceConfig != null ? Slave.Dependency.ModularDeviceConfig.Profile : null;

                return Slave.EsiInformation.FirstProfile;
            }
        }

        /// <summary>
        /// Cache filled by Profile and cleared only by ResetProfile.
        /// </summary>
        EcInfoProfile _profile;
        internal EcInfoProfile Profile
        {
            // On first read, deserializes EsiProfile as ESI data, with the slave's ESI file as
            // source and language tag "1033". The result is cached. If deserialization yields
            // null, it is tried again on the next read. Call ResetProfile when the profile source
            // changes.
            get
            {
                if(_profile == null)
                {
                    var serInfo = new EcSerializationInfo()
                    {
                        SlaveConfiguration = Slave,
                        DeviceConfiguration = Slave.ConfigurationDevice,
                        FileType = EcSerializationInfo.EFileType.EEsi,
                        CurrentXmlSource = Slave.Id.EsiFileName,
                        LanguageTag = "1033"
                    };

                    _profile = EcInfoProfile.DeserializeXml(serInfo, EsiProfile);
                }
                return _profile;
            }
        }

        #endregion //ENI profile / device information

        #endregion

        #region Not mapped information here in the eni file

        #region Given names and custom identifications (trace variables) used for debugging

        public string CustomName { get; set; }

        #endregion //Given names and custom identifications (trace variables) used for debugging

        #endregion //Not mapped information here in the eni file

        #region Slave to slave copies

        public List<EcConfigSlaveToSlaveCopyLink> SlaveToSlaveCopyLinks { get; private set; }

        #endregion //Slave to slave copies

        #region Alias handling of process data

        public List<EcConfigVariableAlias> AliasList { get; set; }
        #endregion //Alias handling of process data

        #region Safety

        #region functions deprecated but still present in dtt and application - use HasMdpFeatureFlag insteed

        public bool IsMdpFeatureDisabled()
        {
            return HasMdpFeature(MdpFeatureFlag.EMdpDisabled);
        }

        #endregion

        /// <remarks>Test in DTT for filtering slave lists: ((SlaveEntity_For_ModularSlave_MDP | SlaveEntity_For_Safety_Slave_MDP))</remarks>
        public ESafetyDeviceType SafetyDeviceType { get; set; }

        /// <summary>
        /// True for both a safety master and a safety slave.
        /// </summary>
        public bool IsImportedSafetySlave { get { return SafetyDeviceType != ESafetyDeviceType.ENoSafetyDevice; } }

        public enum ESafetyDeviceType
        {
            /// <summary>
            /// default is neither of them ti be adjusted manually by user
            /// </summary>
            ENoSafetyDevice = 0,
            ESafetyMaster = 1,
            ESafetySlave = 2
        }
        #endregion //Safety

        #endregion //Public properties

        #region Constructors

        /// <summary>
        /// Sets defaults: next station address, vendor-id check on, mailbox poll period 10, LRW on
        /// and custom name "Slave". It creates all owned lists and sub-objects, so none of them is
        /// null after construction.
        /// </summary>
        public EcConfigSlaveSettings(EcConfigSlave slave)
        {
            Slave = slave;

            // Pre-increment: if the counter is at 4, this slave gets 5 and the counter becomes 5.
            PhysAddr = ++_lastStationAddress;
            CheckVendorId = true;
            MailboxPollPeriod = 10;
            UseLrw = true;

            CustomName = "Slave";
            SlaveToSlaveCopyLinks = new List<EcConfigSlaveToSlaveCopyLink>();
            AliasList = new List<EcConfigVariableAlias>();

            SlotModulePairs = new EcConfigSlotModulePairList(slave);
            PreviousPort = new EcConfigPortConnection();

            GroupSettings = new EcConfigSlaveGroupSettings(this);

            Patches = new List<EcEniSlavePatch.Entry>();
        }

        #endregion //Constructors

        #region Public methods

        /// <summary>
        /// Expects Information.Mailbox.Coe to be present. Returns the total removed from the
        /// information's list plus whatever the modular configuration removes. Example: 2 non-fixed
        /// commands here and 1 in the modular configuration return 3.
        /// </summary>
        public uint RemoveNonFixedInitCmds()
        {
            uint cnt = 0;

            var list = Slave.Information.Mailbox.Coe.CoEInitCommands;
            if (list != null)
            {
                // FindAll takes a separate snapshot, so removing from the list does not disturb
                // the loop that enumerates it.
                var removeList = list.FindAll(p => p.Fixed == false);

                foreach (var cmd in removeList)
                {
                    if (list.Remove(cmd))
                        cnt++;
                }  
            }

            if (Slave.Dependency.ModularDeviceConfig != null)
                cnt += Slave.Dependency.ModularDeviceConfig.RemoveNonFixedInitCmds();

            return cnt;
        }

        /// <summary>
        /// A command whose MdpSlotNo equals uint.MaxValue is removed from the information's CoE
        /// list. Any other command goes to the modular configuration. The result is false if there
        /// is no modular configuration or the command is not found.
        /// </summary>
        public bool RemoveCoEInitCommand(EcInfoCoeInitCommand cmd)
        {
            if (cmd.MdpSlotNo == uint.MaxValue)
                return this.Slave.Information.Mailbox.Coe.CoEInitCommands.Remove(cmd);

            return  Slave.Dependency.ModularDeviceConfig != null &&
                    Slave.Dependency.ModularDeviceConfig.RemoveCoEInitCommand(cmd);
        }

        /// <summary>
        /// Returns the List.Remove result, which is false when the command is not in the SoE list.
        /// </summary>
        public bool RemoveSoEInitCommand(EcInfoSoeInitCommand cmd)
        {
            return this.Slave.Information.Mailbox.Soe.SoEInitCommands.Remove(cmd);
        }

        #endregion //Public methods

        #region Helper

        /// <summary>
        /// Clears the cache so the next Profile read rebuilds it from EsiProfile.
        /// </summary>
        internal void ResetProfile()
        {
            _profile = null;
        }
        #endregion //Helper
    }
}
