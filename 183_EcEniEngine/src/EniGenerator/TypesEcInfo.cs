using EcEniEngine.EniGenerator.Base.Helpers;
using EcEniEngine.Xml.Esi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using DraneZa;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// EtherCAT Slave device information
    /// </summary>
    internal class EcInfoSlave
    {
        #region TYPES
        /// <summary>
        /// Different types of current that can be specified for a slave
        /// </summary>
        public enum CurrentTypes
        {
            [LabelValue("SW regulator")]
            ESwRegulator = 0,
            [LabelValue("LDO")]
            ELdo = 1,
            [LabelValue("Resistor")]
            EResistor = 2
        }

        public enum EMdpSupportType
        {
            ENone,
            EDefault,
            EAnyWithAny
        }

        public class Port
        {
            public string Type { get; set; }
            public string Label { get; set; }
            public double MaxCurrentUs { get; set; }
            public double ResistanceUs { get; set; }
            public double MaxCurrentUp { get; set; }
            public double ResistanceUp { get; set; }
        }
        #endregion TYPES

        #region MEMBERS
        private bool _useLrdLwr;
        #endregion MEMBERS

        #region PROPERTIES
        /// <summary>
        /// Provides the slave configuration used to get initial values when importing an EtherCAT information of a slave using a Slave Configuration File (ESI).
        /// </summary>
        public EcConfigSlave Configuration { get; protected set; }

        /// <summary>
        /// Product code for slave identification.
        /// </summary>
        public uint ProductCode { get; set; }		    /* init with ESI */

        /// <summary>
        /// Revision number for slave identification.
        /// </summary>
        public uint? RevisionNo { get; set; }	        /* init with ESI */

        /// <summary>
        /// The identification value is read from register 0x134 when IdentificationReg134 is set;
        /// otherwise it is read from IdentificationAdo, which defaults to 0x0012.
        /// </summary>
        public UInt16 IdentificationValueRegister
        {
            get { return IdentificationReg134 ? (ushort)0x134u : IdentificationAdo; }
        }

        public object IdentValue { get; set; }		    /* only used as source */
        public bool IdentificationActive { get; set; }	/* used as runtime status */
        public uint SerialNo { get; set; }			    /* init with ESI */

        /// <summary>
        /// TRUE: Check if the product code in the info file is the same as in the onboard EEPROM
        /// Normally true
        /// </summary>
        public bool CheckProductCode { get; set; }	    /* init with ESI */

        /// <summary>
        /// TRUE: Check if the revision number in theinfo file is the same as in the onboard EEPROM
        /// Normally false, because corrections in the revision number do not necessarily lead to protocol changes.
        /// </summary>
        public EcVersionCheckType CheckRevisionNo { get; set; }    /* init with ESI */

        /// <summary>
        /// TRUE: Check if the serial number in the info file is the same as in the onboard EEPROM
        /// Normally false, because corrections in the serial number do not necessarily lead to protocol changes.
        /// </summary>
        public bool CheckSerialNo { get; set; }		    /* init with ESI */

        /// <summary>
        /// TRUE: LRD/LWR(FSoE) used | FALSE: LRW is used for the connection
        /// </summary>
        public bool UseLrdLwr
        {
            get { return _useLrdLwr; }
            // Keeps the LRW setting in Configuration.Settings the inverse of this flag: true here
            // makes UseLrw false.
            set
            {
                _useLrdLwr = value;
                Configuration.Settings.UseLrw = !value;
            }
        }     /* init with ESI */

        /// <summary>
        /// See ModularDeviceProfileFileAccess.md
        /// </summary>
        public uint ModulePdoGroup { set; get; }         /* init with ESI */


        /// <summary>
        /// Slave type, e.g "IO-Link master"
        /// </summary>
        public string Type { set; get; }

        /// <summary>
        /// Slave name, e.g. "EL2004"
        /// </summary>
        public string Name { set; get; }

        /// <summary>
        /// Web address of the slave, used e.g. for the prototype title of the slave configuration file
        /// </summary>
        public string Url { set; get; }


        /// <summary>
        /// Whether this EtherCAT slave is an EtherCAT Safety Controller
        /// </summary>
        public bool IsSci { get; set; }

        public string SciName { get; set; }

        /// <summary>
        /// Sub devices of the slave
        /// </summary>
        public List<EcInfoSubDevice> SubDevices { set; get; }

        public string Physics { set; get; }

        /// <summary>
        /// Whether the slave is invisible to the user EEprom setting
        /// </summary>
        public bool Invisible { set; get; }


        public int EbusCurrent { set; get; }				/* init with ESI */
        public bool EtherCatpSupported { set; get; }		/* init with ESI */

        public double UserVoltageUs { set; get; }			/* init with ESI */
        public double UserVoltageUp { set; get; }			/* init with ESI */
        public string WireGauge { set; get; }				/* init with ESI */
        public double WireLength { set; get; }				/* init with ESI */

        public bool PowerSupplyUs { set; get; }			/* init with ESI */
        public double MinVoltageUs { set; get; }			/* init with ESI */
        public double CurrentUs { set; get; }				/* init with ESI */
        /// <summary>
        /// What kind of current value has been read from the ESI file
        /// </summary>
        public CurrentTypes CurrentTypeUs { set; get; }    /* init with ESI */
        public double MaxCurrentUs { set; get; }

        public bool PowerSupplyUp { set; get; }			/* init with ESI */
        public double MinVoltageUp { set; get; }			/* init with ESI */
        public double CurrentUp { set; get; }				/* init with ESI */
        /// <summary>
        /// What kind of current value has been read from the ESI file
        /// </summary>
        public CurrentTypes CurrentTypeUp { set; get; }    /* init with ESI */
        public double MaxCurrentUp { set; get; }

        public double LoadUs { set; get; }					/* init with ESI */
        public double LoadUp { set; get; }					/* init with ESI */
        public bool UsLoadEnable { set; get; }				/* init with ESI */
        public bool UpLoadEnable { set; get; }				/* init with ESI */

        public uint PreopTimeout { set; get; }             /* timeouts from SII */ /* init with ESI */
        public uint SafeopOpTimeout { set; get; }          /* timeouts from SII */ /* init with ESI */
        public uint BackToInitTimeout { set; get; }		/* timeouts from SII */ /* init with ESI */
        public uint BackToSafeopTimeout { set; get; }		/* timeouts from SII */ /* init with ESI */

        //slave addresses
        public ushort IdentificationAdo { set; get; }         /* init with ESI */
        public bool IdentificationReg134 { set; get; }        /* init with ESI */

        public List<Port> Ports { private set; get; }

        public uint? WatchdogMultiplier { set; get; }
        public uint? PdiWatchdog { set; get; }
        public uint? SmWatchdog { set; get; }

        /// <summary>
        /// Get the first profile-profile.
        /// </summary>
        public EcInfoProfile FirstProfile
        {
            get
            {
                return (Profiles != null && Profiles.Count > 0) ? Profiles[0] : null;
            }
        }

        internal List<EcInfoProfile> Profiles { get; set; }

        public List<EcInfoFmmu> Fmmus { get; protected set; }

        public List<EcInfoSyncManager> SyncManagers { get; protected set; }

        public List<EcInfoSyncUnit> SyncUnits { get; protected set; }

        /// <summary>
        /// List holds references to the output <see cref="EcInfoPdo"/> objects as defined in the :
        ///    - EEPROM categories
        ///    - ESI files
        /// </summary>
        public List<EcInfoPdo> OutputPdos { get; protected set; }

        /// <summary>
        /// List holds references to the input <see cref="EcInfoPdo"/> objects as defined in the :
        ///    - EEPROM categories
        ///    - ESI files
        /// </summary>
        public List<EcInfoPdo> InputPdos { get; protected set; }

        public EcInfoMailbox Mailbox { get; set; }

        public EcInfoDc Dc { get; set; }

        public EcInfoSlotList Slots { get; set; }

        public EcInfoEeprom Eeprom { set; get; }

        public System.Xml.XmlDocument VendorSpecific { get; set; }

        public EcInfoModuleTypeList Modules { get; set; }

        /// <summary>
        /// Determines whether this slave has an oversampled PDO mapping.
        /// </summary>
        /// <value><c>true</c> if this slave has an oversampled PDO mapping; otherwise, <c>false</c>.</value>
        public bool DcWithOversampling
        {
            get
            {
                // True as soon as any input or output PDO carries both an oversampling factor and
                // an index increment. Null or empty lists count as having no oversampling.
                if ((InputPdos == null || !InputPdos.Any(pdo => pdo.OsFac != null && pdo.OsIndexInc != null))
                    && (OutputPdos == null || !OutputPdos.Any(pdo => pdo.OsFac != null && pdo.OsIndexInc != null))) return false;

                return true;
            }
        }

        public bool MdpSupported
        {
            get
            {
                // Both EDefault and EAnyWithAny count as supported.
                return MdpSupportType != EMdpSupportType.ENone;
            }
        }

        public EMdpSupportType MdpSupportType { get; set; }

        /// <summary>
        /// Indicates whether the slave supports the distributed clock feature
        /// </summary>
        public bool DcSupported
        {
            get
            {
                // A Dc object without any operation modes does not count as DC support.
                return Dc != null && Dc.OpModes != null && Dc.OpModes.Count > 0;
            }
        }

        /// <summary>
        /// Indicates whether the mailbox protocol and configuration is supported
        /// </summary>
        public bool MailboxSupported
        {
            get
            {
                return Mailbox != null;
            }
        }

        public bool HasSafetyParaMapping
        {
            get
            {
                // Checked first so that devices without modular support report false without
                // looking at Modules.
                if (MdpSupportType == EMdpSupportType.ENone) return false;

                return Modules.Any(m => m.SafetyParaMapping.Count > 0);
            }
        }

        internal EcEsiInfoSlave EsiInformation
        {
            get { return Configuration.EsiSlave.Information; }
        }
        #endregion PROPERTIES


        #region METHODS
        /// <summary>
        /// Holds ESI data for one slave. Configuration must be assigned before the defaults below,
        /// because the UseLrdLwr setter writes through Configuration.Settings.
        /// </summary>
        public EcInfoSlave(EcConfigSlave config)
        {
            Configuration = config;

            Ports = new List<Port>();
            Type = "";
            CheckProductCode = true;
            CheckRevisionNo = EcVersionCheckType.ENone;
            CheckSerialNo = false;
            UseLrdLwr = false;
            ModulePdoGroup = 0;
            // Timeouts are in the units of the ESI state machine entries. These defaults stay in
            // effect when the ESI gives no StateMachine/Timeout element.
            PreopTimeout = 3000;
            SafeopOpTimeout = 10000;
            BackToInitTimeout = 5000;
            BackToSafeopTimeout = 200;
            IdentificationAdo = 0x0012;
            IdentificationReg134 = false;
            // Created empty so that Count and Any can be used before DeserializeXml fills it.
            Modules = new EcInfoModuleTypeList(null);
            MdpSupportType = EMdpSupportType.ENone;
            InputPdos = new List<EcInfoPdo>();
            OutputPdos = new List<EcInfoPdo>();
            Fmmus = new List<EcInfoFmmu>();
            SyncUnits = new List<EcInfoSyncUnit>();
            SyncManagers = new List<EcInfoSyncManager>();
        }


        /// <summary>
        /// Gets the synchronization unit belonging to the sync manager.
        /// </summary>
        /// <param name="sm">The sm.</param>
        /// <returns></returns>
        public uint? GetSyncUnitForSm(uint sm)
        {
            // Only FMMUs that name both a sync unit and a sync manager are considered. The first
            // match wins, and null is returned when none matches.
            EcInfoFmmu fmmu = Fmmus.FirstOrDefault(fmmu2 => fmmu2.Su != null && fmmu2.Sm != null && (uint)fmmu2.Sm == sm);

            return fmmu != null ? fmmu.Su : null;
        }


        #region Deserialization
        private void DeserializeTypeXml(EcSerializationInfo serInfo)
        {
            // AssertArgument returns true on failure, and the method then leaves every value
            // unchanged.
            if (Logger.InternalError.AssertArgument(serInfo != null, "EcInfoSlave.DeserializeTypeXml: serInfo is null."))
                return;

            ProductCode = serInfo.SlaveConfiguration.EsiInformation.ProductCode;
            RevisionNo = serInfo.SlaveConfiguration.EsiInformation.RevisionNo;
            SerialNo = serInfo.SlaveConfiguration.EsiInformation.SerialNo;
            CheckProductCode = serInfo.SlaveConfiguration.EsiInformation.CheckProductCode;
            CheckRevisionNo = (EcVersionCheckType)serInfo.SlaveConfiguration.EsiInformation.CheckRevisionNo;
            CheckSerialNo = serInfo.SlaveConfiguration.EsiInformation.CheckSerialNo;
            UseLrdLwr = serInfo.SlaveConfiguration.EsiInformation.UseLrdLwr;
            ModulePdoGroup = serInfo.SlaveConfiguration.EsiInformation.ModulePdoGroup;
            Type = serInfo.SlaveConfiguration.EsiInformation.Type;
            IsSci = serInfo.SlaveConfiguration.EsiInformation.IsSci;
            SciName = EcEsiText.Get(serInfo, serInfo.SlaveConfiguration.EsiInformation.SciName);
        }

        private void DeserializeInfoXml(EcSerializationInfo serInfo)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null, "EcInfoSlave.DeserializeInfoXml: serInfo is null."))
                return;

            // A missing E-Bus current is stored as 0.
            EbusCurrent = serInfo.SlaveConfiguration.EsiInformation.Info.EbusCurrent ?? 0;
            EtherCatpSupported = serInfo.SlaveConfiguration.EsiInformation.Info.EtherCatpSupported;
            UserVoltageUs = serInfo.SlaveConfiguration.EsiInformation.Info.UserVoltageUs;
            UserVoltageUp = serInfo.SlaveConfiguration.EsiInformation.Info.UserVoltageUp;
            WireGauge = serInfo.SlaveConfiguration.EsiInformation.Info.WireGauge;
            WireLength = serInfo.SlaveConfiguration.EsiInformation.Info.WireLength;
            PowerSupplyUs = serInfo.SlaveConfiguration.EsiInformation.Info.PowerSupplyUs;
            MinVoltageUs = serInfo.SlaveConfiguration.EsiInformation.Info.MinVoltageUs;
            CurrentUs = serInfo.SlaveConfiguration.EsiInformation.Info.CurrentUs;
            CurrentTypeUs = (CurrentTypes)serInfo.SlaveConfiguration.EsiInformation.Info.CurrentTypeUs;
            MaxCurrentUs = serInfo.SlaveConfiguration.EsiInformation.Info.MaxCurrentUs;
            PowerSupplyUp = serInfo.SlaveConfiguration.EsiInformation.Info.PowerSupplyUp;
            MinVoltageUp = serInfo.SlaveConfiguration.EsiInformation.Info.MinVoltageUp;
            CurrentUp = serInfo.SlaveConfiguration.EsiInformation.Info.CurrentUp;
            CurrentTypeUp = (CurrentTypes)serInfo.SlaveConfiguration.EsiInformation.Info.CurrentTypeUp;
            MaxCurrentUp = serInfo.SlaveConfiguration.EsiInformation.Info.MaxCurrentUp;
            LoadUs = serInfo.SlaveConfiguration.EsiInformation.Info.LoadUs;
            LoadUp = serInfo.SlaveConfiguration.EsiInformation.Info.LoadUp;
            UsLoadEnable = serInfo.SlaveConfiguration.EsiInformation.Info.UsLoadEnable;
            UpLoadEnable = serInfo.SlaveConfiguration.EsiInformation.Info.UpLoadEnable;

            // Timeouts are taken only when the ESI supplies them; otherwise the constructor
            // defaults remain.
            if (serInfo.SlaveConfiguration.EsiInformation.Info.StateMachine != null && serInfo.SlaveConfiguration.EsiInformation.Info.StateMachine.Timeout != null)
            {
                PreopTimeout = serInfo.SlaveConfiguration.EsiInformation.Info.StateMachine.Timeout.PreopTimeout;
                SafeopOpTimeout = serInfo.SlaveConfiguration.EsiInformation.Info.StateMachine.Timeout.SafeopOpTimeout;
                BackToInitTimeout = serInfo.SlaveConfiguration.EsiInformation.Info.StateMachine.Timeout.BackToInitTimeout;
                BackToSafeopTimeout = serInfo.SlaveConfiguration.EsiInformation.Info.StateMachine.Timeout.BackToSafeopTimeout;
            }

            IdentificationAdo = serInfo.SlaveConfiguration.EsiInformation.Info.IdentificationAdo;
            IdentificationReg134 = serInfo.SlaveConfiguration.EsiInformation.Info.IdentificationReg134;

            // Cleared first so that a repeated load replaces ports instead of appending duplicates.
            Ports.Clear();
            foreach (EcEsiInfoSlave.Port port in serInfo.SlaveConfiguration.EsiInformation.Info.Ports)
            {
                var p = new Port
                {
                    Type = port.Type,
                    Label = port.Label,
                    MaxCurrentUs = port.MaxCurrentUs,
                    ResistanceUs = port.ResistanceUs,
                    MaxCurrentUp = port.MaxCurrentUp,
                    ResistanceUp = port.ResistanceUp
                };

                Ports.Add(p);
            }
        }

        private void DeserializeEscXml(EcSerializationInfo serInfo)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null, "EcInfoSlave.DeserializeEscXml: serInfo is null."))
                return;

            WatchdogMultiplier = serInfo.SlaveConfiguration.EsiInformation.Esc.WatchdogMultiplier;
            PdiWatchdog = serInfo.SlaveConfiguration.EsiInformation.Esc.PdiWatchdog;
            SmWatchdog = serInfo.SlaveConfiguration.EsiInformation.Esc.SmWatchdog;
        }

        /// <summary>
        /// Info and Esc are optional in the ESI. When either is absent, the matching properties
        /// keep their current values.
        /// </summary>
        private void DeserializeHeaderXml(EcSerializationInfo serInfo)
        {
            Physics = serInfo.SlaveConfiguration.EsiInformation.Physics;
            Invisible = serInfo.SlaveConfiguration.EsiInformation.Invisible;

            DeserializeTypeXml(serInfo);
            Name = EcEsiText.Get(serInfo, serInfo.SlaveConfiguration.EsiInformation.Name);
            Url = EcEsiText.Get(serInfo, serInfo.SlaveConfiguration.EsiInformation.Url);

            if (serInfo.SlaveConfiguration.EsiInformation.Info != null)
                DeserializeInfoXml(serInfo);

            if (serInfo.SlaveConfiguration.EsiInformation.Esc != null)
                DeserializeEscXml(serInfo);
        }

        /// <summary>
        /// Fills the whole slave description from the ESI held in serInfo.
        /// </summary>
        public void DeserializeXml(EcSerializationInfo serInfo)
        {
            DeserializeHeaderXml(serInfo);

            // Specific slave setting handling. The following inits are independent from each other:
            SubDevices = EcInfoSubDevice.DeserializeXml(serInfo);
            Profiles = EcInfoProfile.DeserializeXml(serInfo, serInfo.SlaveConfiguration.EsiInformation.Profiles);
            Fmmus = EcInfoFmmu.DeserializeXml(serInfo);
            SyncManagers = EcInfoSyncManager.DeserializeXml(serInfo);
            SyncUnits = EcInfoSyncUnit.DeserializeXml(serInfo);
            OutputPdos = EcInfoPdo.DeserializeXml(serInfo, serInfo.SlaveConfiguration.EsiInformation.OutputPdos);
            InputPdos = EcInfoPdo.DeserializeXml(serInfo, serInfo.SlaveConfiguration.EsiInformation.InputPdos);
            Mailbox = EcInfoMailbox.DeserializeXml(serInfo);
            if (Mailbox != null)
            {
                // Mailbox state checking at runtime follows what the ESI mailbox declares; without
                // a mailbox the settings are left untouched.
                serInfo.SlaveConfiguration.Settings.MailboxStateMode = Mailbox.MboxStateSupported ? EcMboxStateModeType.EMboxState : EcMboxStateModeType.EPolling;
                serInfo.SlaveConfiguration.Settings.MboxStateSupported = Mailbox.MboxStateSupported;
            }
            Dc = EcInfoDc.DeserializeXml(serInfo, this);
            Slots = EcInfoSlotList.DeserializeXml(serInfo, EsiInformation);
            Eeprom = EcInfoEeprom.DeserializeXml(serInfo);

            // Cleared first so that a repeated load replaces modules instead of appending
            // duplicates. Modules from every referenced module file are merged into one list.
            Modules.Clear();
            if (EsiInformation.InfoReferenceList != null)
            {
                foreach (EcEsiInfoModuleTypeList infoReference in EsiInformation.InfoReferenceList)
                {
                    string modulesUrl = infoReference.ModulesFilename;
                    EcInfoModuleTypeList modules = new EcInfoModuleTypeList(modulesUrl);
                    modules.DeserializeXml(serInfo);
                    Modules.AddRange(modules);
                }
            }

            VendorSpecific = EsiInformation.VendorSpecific;

            // Must run last because it depends on both Slots and Modules being loaded.
            MdpSupportType = AnalyzeMdpSupport();
        }
        #endregion Deserialization



        /// <summary>
        /// Reloads this slave from the ESI file named in its configuration, resolving texts for
        /// languageTag.
        /// </summary>
        internal void LoadEsiDefaults(string languageTag)
        {
            Debug.Assert(Configuration != null, "cfg != null");

            EcSerializationInfo serInfo = new EcSerializationInfo
            {
                SlaveConfiguration = Configuration,
                DeviceConfiguration = Configuration.ConfigurationDevice,
                FileType = EcSerializationInfo.EFileType.EEsi,
                CurrentXmlSource = Configuration.Id.EsiFileName,
                LanguageTag = languageTag
            };

            DeserializeXml(serInfo);
        }

        /// <summary>
        /// Classifies modular device support. ENone means there are no slots or no modules.
        /// EDefault means at least one slot rejects at least one candidate module. EAnyWithAny
        /// means every slot accepts every candidate.
        /// </summary>
        private EMdpSupportType AnalyzeMdpSupport()
        {
            EMdpSupportType result;

            if (this.Slots == null || this.Modules.Count == 0)
            {
                result = EMdpSupportType.ENone;
            }
            else
            {
                List<EcInfoModuleType> modulesWithClass = new List<EcInfoModuleType>();

                foreach (EcInfoModuleType module in this.Modules)
                {
                    // A module is a candidate when it has no class, or when at least one slot
                    // either lists no classes or lists the module's class. Example: if all slots
                    // list only class "A", a module of class "B" is left out and cannot force
                    // EDefault.
                    if (string.IsNullOrEmpty(module.ModuleClass) || !this.Slots.All(slot2 => slot2.ModuleClasses.Count > 0 && slot2.ModuleClasses.FirstOrDefault(moduleClass => moduleClass.Class == module.ModuleClass) == null))
                        modulesWithClass.Add(module);
                }

                foreach (EcInfoSlot slot in this.Slots)
                {
                    foreach (EcInfoModuleType module in modulesWithClass)
                    {
                        // A single rejection is enough, so the loops stop at the first one.
                        if (!slot.ModuleAllowed(module))
                        {
                            result = EMdpSupportType.EDefault;
                            return result;
                        }
                    }
                }
                result = EMdpSupportType.EAnyWithAny;
            }

            return result;
        }
        #endregion METHODS
    }

    internal class EcInfoModulePdoGroup
    {
        #region PROPERTIES
        public uint? Alignment { get; set; }
        public uint? RxPdo { get; set; }
        public uint? TxPdo { get; set; }
        #endregion PROPERTIES


        #region METHODS
        /// <summary>
        /// Copies the optional alignment and RxPdo/TxPdo values unchanged; null stays null.
        /// </summary>
        public static EcInfoModulePdoGroup DeserializeXml(EcSerializationInfo serInfo, EcEsiInfoModulePdoGroup moduleGroupNode)
        {
            var pdoGroup = new EcInfoModulePdoGroup();
            pdoGroup.Alignment = moduleGroupNode.Alignment;
            pdoGroup.RxPdo = moduleGroupNode.RxPdo;
            pdoGroup.TxPdo = moduleGroupNode.TxPdo;

            return pdoGroup;
        }
        #endregion METHODS
    }

    internal class EcInfoModuleIdent
    {
        #region PROPERTIES
        /// <summary>
        /// Module ident
        /// </summary>
        public uint Ident { get; set; }

        public bool Default { get; set; }
        #endregion PROPERTIES


        #region METHODS
        /// <summary>
        /// Returns null when serInfo is null, and slot loading then skips the entry.
        /// </summary>
        public static EcInfoModuleIdent DeserializeXml(EcSerializationInfo serInfo, EcEsiInfoModuleIdent moduleIdentNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null, "EcInfoModuleIdent.DeserializeXml: serInfo is null."))
                return null;


            var moduleIdent = new EcInfoModuleIdent();

            moduleIdent.Default = moduleIdentNode.Default;
            moduleIdent.Ident = moduleIdentNode.Ident;

            return moduleIdent;
        }
        #endregion METHODS
    }
}
