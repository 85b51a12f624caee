/*
 * Maps one slave's configuration between the EniGenerator objects reached through
 * EcEniSlave.SlaveConfig and a flat SlaveSettings object with its own enums. Create builds the
 * wrapper and may add a feature flag to the slave on the way. Read copies configuration values
 * into the settings object held by Slave.SettingsData. Write copies a caller's SlaveSettings back
 * into the configuration and then, unless told to skip it, asks the slave's device to update its
 * dependencies. The ConvertCheckType overloads and the switch blocks translate enums in each
 * direction, sending unmatched values to a default, and both Read and Write create the DC
 * information object when it is missing.
 */
using DraneZa;

namespace EcEniEngine
{
    public class EcEniSlaveSettings
    {
        /// <summary>
        /// The slave whose SlaveConfig, SettingsData, Features and Device the methods below read
        /// and change; it is set only in the constructor.
        /// </summary>
        public EcEniSlave Slave { get; private set; }
        /// <summary>
        /// Starts as an empty SlaveSettings. Read and Write never use it: Read fills
        /// Slave.SettingsData.Settings, and Write takes its source as a parameter.
        /// </summary>
        public SlaveSettings Settings { get; private set; }

        /// <summary>
        /// Private, so instances come only from Create, which runs its null check before one is
        /// built.
        /// </summary>
        private EcEniSlaveSettings(EcEniSlave slave)
        {
            Slave = slave;
            Settings = new SlaveSettings();
        }

        public static EcEniSlaveSettings Create(EcEniSlave slave)
        {
            // When AssertArgument returns true for the condition slave != null, Create returns
            // null and leaves the feature list untouched, so callers must allow for a null result.
            if (Logger.InternalError.AssertArgument(slave!= null, "EcSlaveSettings: slave is null!"))
            {
                return null;
            }

            // Only the instance is built here. The feature step below changes the slave itself,
            // not the new wrapper.
            var ret = new EcEniSlaveSettings(slave);

            //Check if ChangeProcessDataMode not already activated
            if (!slave.SlaveConfig.Information.UseLrdLwr && !slave.Features.Exists(f => f == EcEniSlave.EFeature.EChangeProcessDataMode))
            {
                //Enable ChangeProcessDataMode which is the equivalent to UseLrdLwr
                slave.Features.Add(EcEniSlave.EFeature.EChangeProcessDataMode);
            }

            // The Exists check stops repeated Create calls from adding EChangeProcessDataMode
            // twice. Note that this step tests Information.UseLrdLwr, while Read and Write work
            // with Settings.UseLrw.
            return ret;
        }

        /// <summary>
        /// Copies configuration values into Slave.SettingsData.Settings, converting enums and
        /// inverting one flag. It is not purely a read: when the DC information is missing it
        /// creates it in the configuration.
        /// </summary>
        public void Read()
        {
            // Every assignment below targets the settings object reached through
            // Slave.SettingsData, not this instance's Settings property.
            var set = Slave.SettingsData.Settings;

            set.CheckVendorId = Slave.SlaveConfig.Settings.CheckVendorId;
            set.CheckProductCode = Slave.SlaveConfig.Information.CheckProductCode;
            // Overload resolution picks the EcVersionCheckType-to-CheckType conversion from the
            // argument type. Any value it doesn't list becomes CheckType.ENone.
            set.CheckRevisionNo = ConvertCheckType(Slave.SlaveConfig.Information.CheckRevisionNo);
            set.CheckSerialNo = Slave.SlaveConfig.Information.CheckSerialNo;
            // The two flags are opposites. For example, UseLrw true gives UseLrdLwr false, and
            // Write reverses this at its own UseLrw line.
            set.UseLrdLwr = !Slave.SlaveConfig.Settings.UseLrw;
            set.SyncManagerMode = Slave.SlaveConfig.Settings.SyncManagerMode;

            set.WatchdogMultiplier = Slave.SlaveConfig.Information.WatchdogMultiplier;
            set.PdiWatchdog = Slave.SlaveConfig.Information.PdiWatchdog;
            set.SmWatchdog = Slave.SlaveConfig.Information.SmWatchdog;

            // This is true only for EPolling. Any other state mode reads as false, and Write then
            // stores it back as EMboxState.
            set.MailboxPollingMode = Slave.SlaveConfig.Settings.MailboxStateMode == EniGenerator.EcMboxStateModeType.EPolling;
            set.MailboxPollingPeriod = Slave.SlaveConfig.Settings.MailboxPollPeriod;

            set.MailBoxInputSize = Slave.SlaveConfig.Settings.MailBoxInputSize;
            set.MailBoxOutputSize = Slave.SlaveConfig.Settings.MailBoxOutputSize;
            set.MailboxAccessTimout = Slave.SlaveConfig.Settings.MailboxAccessTimout;

            set.PreopTimeout = Slave.SlaveConfig.Information.PreopTimeout;
            set.SafeopOpTimeout = Slave.SlaveConfig.Information.SafeopOpTimeout;

            set.BackToInitTimeout = Slave.SlaveConfig.Information.BackToInitTimeout;
            set.BackToSafeopTimeout = Slave.SlaveConfig.Information.BackToSafeopTimeout;

            set.IdentificationValue = Slave.SlaveConfig.Information.IdentValue;
            set.IdentificationActive = Slave.SlaveConfig.Information.IdentificationActive;
            set.IdentificationAdo = Slave.SlaveConfig.Information.IdentificationAdo;
            set.Invisible = Slave.SlaveConfig.Information.Invisible;

            // Falls back to 0x86 when there is no Eeprom object or its ByteSize is not above zero.
            // For example, ByteSize 0 gives 0x86 (134). The setter is internal, and Write never
            // copies this value back.
            set.EepromSize = (Slave.SlaveConfig.Information.Eeprom != null && Slave.SlaveConfig.Information.Eeprom.ByteSize > 0) ? Slave.SlaveConfig.Information.Eeprom.ByteSize : 0x86; // If no EEPROM, then use default value

            // This is false when there is no Eeprom object. Like EepromSize, it is only read here
            // and is not written back by Write.
            set.AssignToPdi = (Slave.SlaveConfig.Information.Eeprom != null) ? Slave.SlaveConfig.Information.Eeprom.AssignToPdi : false;

            // These EtherCAT P actual and display values come from Dependency.EtherCatP rather
            // than Information. Write doesn't copy any of them back, so they hold only what Read
            // last supplied.
            set.ActualVoltageUs = Slave.SlaveConfig.Dependency.EtherCatP.ActualVoltageUs;
            set.ActualVoltageUp = Slave.SlaveConfig.Dependency.EtherCatP.ActualVoltageUp;

            set.ActualCurrentUs = Slave.SlaveConfig.Dependency.EtherCatP.ActualCurrentUs;
            set.DisplayCurrentUs = Slave.SlaveConfig.Dependency.EtherCatP.DisplayCurrentUs;
            set.DisplayCurrentUp = Slave.SlaveConfig.Dependency.EtherCatP.DisplayCurrentUp;
            set.ActualCurrentUp = Slave.SlaveConfig.Dependency.EtherCatP.ActualCurrentUp;

            set.EbusCurrent = Slave.SlaveConfig.Information.EbusCurrent;

            set.EtherCatpSupported = Slave.SlaveConfig.Information.EtherCatpSupported;
            set.UserVoltageUs = Slave.SlaveConfig.Information.UserVoltageUs;
            set.UserVoltageUp = Slave.SlaveConfig.Information.UserVoltageUp;
            set.WireGauge = Slave.SlaveConfig.Information.WireGauge;
            set.WireLength = Slave.SlaveConfig.Information.WireLength;
            set.PowerSupplyUs = Slave.SlaveConfig.Information.PowerSupplyUs;
            set.MinVoltageUs = Slave.SlaveConfig.Information.MinVoltageUs;
            set.CurrentUs = Slave.SlaveConfig.Information.CurrentUs;
            // Maps the configuration's current type to the local enum by name. Any unlisted value
            // becomes ESwRegulator, the same fallback that Write uses.
            switch (Slave.SlaveConfig.Information.CurrentTypeUs)
            {
                case EniGenerator.EcInfoSlave.CurrentTypes.ESwRegulator:
                    set.CurrentTypeUs = CurrentTypes.ESwRegulator;
                    break;
                case EniGenerator.EcInfoSlave.CurrentTypes.ELdo:
                    set.CurrentTypeUs = CurrentTypes.ELdo;
                    break;
                case EniGenerator.EcInfoSlave.CurrentTypes.EResistor:
                    set.CurrentTypeUs = CurrentTypes.EResistor;
                    break;
                default:
                    set.CurrentTypeUs = CurrentTypes.ESwRegulator;
                    break;
            }
            set.MaxCurrentUs = Slave.SlaveConfig.Information.MaxCurrentUs;
            set.LoadUs = Slave.SlaveConfig.Information.LoadUs;
            set.PowerSupplyUp = Slave.SlaveConfig.Information.PowerSupplyUp;
            set.MinVoltageUp = Slave.SlaveConfig.Information.MinVoltageUp;
            set.CurrentUp = Slave.SlaveConfig.Information.CurrentUp;
            // Mirrors the Us mapping above for the Up supply, with the same ESwRegulator fallback.
            switch (Slave.SlaveConfig.Information.CurrentTypeUp)
            {
                case EniGenerator.EcInfoSlave.CurrentTypes.ESwRegulator:
                    set.CurrentTypeUp = CurrentTypes.ESwRegulator;
                    break;
                case EniGenerator.EcInfoSlave.CurrentTypes.ELdo:
                    set.CurrentTypeUp = CurrentTypes.ELdo;
                    break;
                case EniGenerator.EcInfoSlave.CurrentTypes.EResistor:
                    set.CurrentTypeUp = CurrentTypes.EResistor;
                    break;
                default:
                    set.CurrentTypeUp = CurrentTypes.ESwRegulator;
                    break;
            }
            set.MaxCurrentUp = Slave.SlaveConfig.Information.MaxCurrentUp;
            set.LoadUp = Slave.SlaveConfig.Information.LoadUp;
            set.UsLoadEnable = Slave.SlaveConfig.Information.UsLoadEnable;
            set.UpLoadEnable = Slave.SlaveConfig.Information.UpLoadEnable;

            // When DC information exists, its two values are copied as they are.
            if (Slave.SlaveConfig.Information.Dc != null)
            {
                set.PotentialRefClock = Slave.SlaveConfig.Information.Dc.PotentialRefClock;
                set.ActivatedAsPotentialRefClock = Slave.SlaveConfig.Information.Dc.ActivatedAsPotentialRefClock;
            }
            else
            {
                //Init values
                Slave.SlaveConfig.Information.Dc = new EniGenerator.EcInfoDc(Slave.SlaveConfig.Information);
                // Read changes the configuration here: the new DC object starts with no potential
                // reference clock and not activated. After this, Dc is non-null, so later Read or
                // Write calls take the first branch.
                Slave.SlaveConfig.Information.Dc.PotentialRefClock = null;
                Slave.SlaveConfig.Information.Dc.ActivatedAsPotentialRefClock = false;

                set.PotentialRefClock = Slave.SlaveConfig.Information.Dc.PotentialRefClock;
                set.ActivatedAsPotentialRefClock = Slave.SlaveConfig.Information.Dc.ActivatedAsPotentialRefClock;
            }
        }

        /// <summary>
        /// Copies the caller's settings into SlaveConfig field by field, mostly mirroring Read. It
        /// skips EepromSize, AssignToPdi and the EtherCAT P actual and display values. The
        /// skipUpdateDependencies flag lets a caller write several times and update dependencies
        /// once at the end.
        /// </summary>
        public bool Write(SlaveSettings settings, bool skipUpdateDependencies = false)
        {
            Slave.SlaveConfig.Settings.CheckVendorId = settings.CheckVendorId;
            Slave.SlaveConfig.Information.CheckProductCode = settings.CheckProductCode;
            // Here overload resolution picks the CheckType-to-EcVersionCheckType conversion. An
            // unlisted value becomes EcVersionCheckType.ENone.
            Slave.SlaveConfig.Information.CheckRevisionNo = ConvertCheckType(settings.CheckRevisionNo);
            Slave.SlaveConfig.Information.CheckSerialNo = settings.CheckSerialNo;
            // Inverts the flag back. UseLrdLwr false stores UseLrw true, which a later Read turns
            // into UseLrdLwr false again.
            Slave.SlaveConfig.Settings.UseLrw = !settings.UseLrdLwr;
            Slave.SlaveConfig.Settings.SyncManagerMode = settings.SyncManagerMode;

            Slave.SlaveConfig.Information.WatchdogMultiplier = settings.WatchdogMultiplier;
            Slave.SlaveConfig.Information.PdiWatchdog = settings.PdiWatchdog;
            Slave.SlaveConfig.Information.SmWatchdog = settings.SmWatchdog;

            // True selects EPolling and false selects EMboxState, so a round trip can only ever
            // produce one of these two modes.
            Slave.SlaveConfig.Settings.MailboxStateMode = settings.MailboxPollingMode ? EniGenerator.EcMboxStateModeType.EPolling : EniGenerator.EcMboxStateModeType.EMboxState;
            Slave.SlaveConfig.Settings.MailboxPollPeriod = settings.MailboxPollingPeriod;

            Slave.SlaveConfig.Settings.MailBoxInputSize = settings.MailBoxInputSize;
            Slave.SlaveConfig.Settings.MailBoxOutputSize = settings.MailBoxOutputSize;
            Slave.SlaveConfig.Settings.MailboxAccessTimout = settings.MailboxAccessTimout;

            Slave.SlaveConfig.Information.PreopTimeout = settings.PreopTimeout;
            Slave.SlaveConfig.Information.SafeopOpTimeout = settings.SafeopOpTimeout;

            Slave.SlaveConfig.Information.BackToInitTimeout = settings.BackToInitTimeout;
            Slave.SlaveConfig.Information.BackToSafeopTimeout = settings.BackToSafeopTimeout;

            Slave.SlaveConfig.Information.IdentValue = settings.IdentificationValue;
            Slave.SlaveConfig.Information.IdentificationActive = settings.IdentificationActive;
            Slave.SlaveConfig.Information.IdentificationAdo = settings.IdentificationAdo;
            Slave.SlaveConfig.Information.Invisible = settings.Invisible;
            // The Information fields copied from here on match Read one for one.
            Slave.SlaveConfig.Information.EbusCurrent = settings.EbusCurrent;

            Slave.SlaveConfig.Information.EtherCatpSupported = settings.EtherCatpSupported;
            Slave.SlaveConfig.Information.UserVoltageUs = settings.UserVoltageUs;
            Slave.SlaveConfig.Information.UserVoltageUp = settings.UserVoltageUp;
            Slave.SlaveConfig.Information.WireGauge = settings.WireGauge;
            Slave.SlaveConfig.Information.WireLength = settings.WireLength;
            Slave.SlaveConfig.Information.PowerSupplyUs = settings.PowerSupplyUs;
            Slave.SlaveConfig.Information.MinVoltageUs = settings.MinVoltageUs;
            Slave.SlaveConfig.Information.CurrentUs = settings.CurrentUs;
            // Maps the local current type back to the configuration enum, with ESwRegulator for
            // any value that isn't listed.
            switch (settings.CurrentTypeUs)
            {
                case CurrentTypes.ESwRegulator:
                    Slave.SlaveConfig.Information.CurrentTypeUs = EniGenerator.EcInfoSlave.CurrentTypes.ESwRegulator;
                    break;
                case CurrentTypes.ELdo:
                    Slave.SlaveConfig.Information.CurrentTypeUs = EniGenerator.EcInfoSlave.CurrentTypes.ELdo;
                    break;
                case CurrentTypes.EResistor:
                    Slave.SlaveConfig.Information.CurrentTypeUs = EniGenerator.EcInfoSlave.CurrentTypes.EResistor;
                    break;
                default:
                    Slave.SlaveConfig.Information.CurrentTypeUs = EniGenerator.EcInfoSlave.CurrentTypes.ESwRegulator;
                    break;
            }
            Slave.SlaveConfig.Information.MaxCurrentUs = settings.MaxCurrentUs;
            Slave.SlaveConfig.Information.LoadUs = settings.LoadUs;
            Slave.SlaveConfig.Information.PowerSupplyUp = settings.PowerSupplyUp;
            Slave.SlaveConfig.Information.MinVoltageUp = settings.MinVoltageUp;
            Slave.SlaveConfig.Information.CurrentUp = settings.CurrentUp;
            // Up-supply counterpart of the Us switch above, with the same fallback.
            switch (settings.CurrentTypeUp)
            {
                case CurrentTypes.ESwRegulator:
                    Slave.SlaveConfig.Information.CurrentTypeUp = EniGenerator.EcInfoSlave.CurrentTypes.ESwRegulator;
                    break;
                case CurrentTypes.ELdo:
                    Slave.SlaveConfig.Information.CurrentTypeUp = EniGenerator.EcInfoSlave.CurrentTypes.ELdo;
                    break;
                case CurrentTypes.EResistor:
                    Slave.SlaveConfig.Information.CurrentTypeUp = EniGenerator.EcInfoSlave.CurrentTypes.EResistor;
                    break;
                default:
                    Slave.SlaveConfig.Information.CurrentTypeUp = EniGenerator.EcInfoSlave.CurrentTypes.ESwRegulator;
                    break;
            }
            Slave.SlaveConfig.Information.MaxCurrentUp = settings.MaxCurrentUp;
            Slave.SlaveConfig.Information.LoadUp = settings.LoadUp;
            Slave.SlaveConfig.Information.UsLoadEnable = settings.UsLoadEnable;
            Slave.SlaveConfig.Information.UpLoadEnable = settings.UpLoadEnable;

            // The DC values are stored whether or not the DC object existed before the call. A
            // missing one is created first, just as in Read.
            if (Slave.SlaveConfig.Information.Dc != null)
            {
                Slave.SlaveConfig.Information.Dc.PotentialRefClock = settings.PotentialRefClock;
                Slave.SlaveConfig.Information.Dc.ActivatedAsPotentialRefClock = settings.ActivatedAsPotentialRefClock;
            }
            else
            {
                //Create new EcInfoDc
                Slave.SlaveConfig.Information.Dc = new EniGenerator.EcInfoDc(Slave.SlaveConfig.Information);
                Slave.SlaveConfig.Information.Dc.PotentialRefClock = settings.PotentialRefClock;
                Slave.SlaveConfig.Information.Dc.ActivatedAsPotentialRefClock = settings.ActivatedAsPotentialRefClock;
            }

            // The dependency update runs only after every field has been written, so it sees the
            // new values rather than a half-updated configuration.
            if (!skipUpdateDependencies)
            {
                Slave.Device.UpdateDependencies();
            }

            // This method has no path that returns false. Failures inside the setters or
            // UpdateDependencies would surface as exceptions instead.
            return true;
        }

        /// <summary>
        /// Translates a configuration check type to the local enum by member name. Any value not
        /// listed, including the configuration's own ENone, gives CheckType.ENone.
        /// </summary>
        internal static CheckType ConvertCheckType(EniGenerator.EcVersionCheckType checkType)
        {
            switch (checkType)
            {
                case EniGenerator.EcVersionCheckType.EEq:
                    return CheckType.EEq;
                case EniGenerator.EcVersionCheckType.EHwEq:
                    return CheckType.EHwEq;
                case EniGenerator.EcVersionCheckType.ELwEq:
                    return CheckType.ELwEq;
                case EniGenerator.EcVersionCheckType.EEqOrG:
                    return CheckType.EEqOrG;
                case EniGenerator.EcVersionCheckType.ELwEqHwEqOrG:
                    return CheckType.ELwEqHwEqOrG;
                case EniGenerator.EcVersionCheckType.EHwEqLwEqOrG:
                    return CheckType.EHwEqLwEqOrG;
                default:
                    return CheckType.ENone;
            }
        }

        /// <summary>
        /// The reverse of the overload above. Together the two keep the six named modes unchanged
        /// on a round trip and map everything else to ENone.
        /// </summary>
        internal static EniGenerator.EcVersionCheckType ConvertCheckType(CheckType checkType)
        {
            switch (checkType)
            {
                case CheckType.EEq:
                    return EniGenerator.EcVersionCheckType.EEq;
                case CheckType.EHwEq:
                    return EniGenerator.EcVersionCheckType.EHwEq;
                case CheckType.ELwEq:
                    return EniGenerator.EcVersionCheckType.ELwEq;
                case CheckType.EEqOrG:
                    return EniGenerator.EcVersionCheckType.EEqOrG;
                case CheckType.ELwEqHwEqOrG:
                    return EniGenerator.EcVersionCheckType.ELwEqHwEqOrG;
                case CheckType.EHwEqLwEqOrG:
                    return EniGenerator.EcVersionCheckType.EHwEqLwEqOrG;
                default:
                    return EniGenerator.EcVersionCheckType.ENone;
            }
        }

        /// <summary>
        /// The members mirror EcVersionCheckType by name. Because the conversions match on names
        /// rather than numbers, the declaration order doesn't have to match the other enum.
        /// </summary>
        public enum CheckType
        {
            ENone,
            EEq,
            EHwEq,
            ELwEq,
            EEqOrG,
            ELwEqHwEqOrG,
            EHwEqLwEqOrG
        }

        /// <summary>
        /// The values are explicit (0, 1, 2), so the numbers stay fixed even if members are
        /// reordered.
        /// </summary>
        public enum SyncManagerModes
        {
            EDefault = 0,
            EBuffered = 1,
            EMailbox = 2
        }

        /// <summary>
        /// ESwRegulator is 0, so it is both the value in a new SlaveSettings and the fallback in
        /// every current-type switch.
        /// </summary>
        public enum CurrentTypes
        {
            ESwRegulator = 0,
            ELdo,
            EResistor
        }

        /// <summary>
        /// A flat holder for one slave's settings that Read fills and Write consumes. It has no
        /// behavior of its own.
        /// </summary>
        public class SlaveSettings
        {
            public bool CheckVendorId { get; set; }

            public bool CheckProductCode { get; set; }

            public CheckType CheckRevisionNo { get; set; }

            public bool CheckSerialNo { get; set; }

            public bool UseLrdLwr { get; set; }

            public SyncManagerModes SyncManagerMode { get; set; }

            /// <summary>
            /// The nullable watchdog and mailbox-size values pass through Read and Write unchanged,
            /// so null in the configuration stays null here and the other way round.
            /// </summary>
            public uint? WatchdogMultiplier { get; set; }

            public uint? PdiWatchdog { get; set; }

            public uint? SmWatchdog { get; set; }

            public bool MailboxPollingMode { get; set; }

            public uint MailboxPollingPeriod { get; set; }

            public uint? MailBoxInputSize { get; set; }

            public uint? MailBoxOutputSize { get; set; }

            public uint MailboxAccessTimout { get; set; }

            public uint PreopTimeout { get; set; }

            public uint SafeopOpTimeout { get; set; }

            public uint BackToInitTimeout { get; set; }

            public uint BackToSafeopTimeout { get; set; }

            /// <summary>
            /// Only code in this assembly can set this, and Read does so. Write ignores it.
            /// </summary>
            public uint EepromSize { get; internal set; }

            public bool AssignToPdi { get; set; }

            public ushort IdentificationAdo { get; set; }

            /// <summary>
            /// Typed as object, so Read and Write hand the same value across without conversion or
            /// checks.
            /// </summary>
            public object IdentificationValue { get; set; }

            public bool IdentificationActive { get; set; }

            public bool Invisible { get; set; }

            /// <summary>
            /// Nullable. Read sets it to null when it has to create the DC information.
            /// </summary>
            public bool? PotentialRefClock { get; set; }

            public bool ActivatedAsPotentialRefClock { get; set; }

            /// <summary>
            /// This value and the other actual and display values below are filled by Read only.
            /// </summary>
            public double ActualVoltageUs { get; set; }

            public double ActualVoltageUp { get; set; }

            public double ActualCurrentUs { get; set; }

            public double DisplayCurrentUs { get; set; }

            public double ActualCurrentUp { get; set; }

            public double DisplayCurrentUp { get; set; }

            public int EbusCurrent { get; set; }

            public bool EtherCatpSupported { get; set; }

            public double UserVoltageUs { get; set; }

            public double UserVoltageUp { get; set; }

            public string WireGauge { get; set; }

            public double WireLength { get; set; }

            public bool PowerSupplyUs { get; set; }

            public double MinVoltageUs { get; set; }

            public double CurrentUs { get; set; }
            /// <summary>
            /// Uses the local CurrentTypes enum. The switches in Read and Write translate it to and
            /// from the configuration enum.
            /// </summary>
            public CurrentTypes CurrentTypeUs { get; set; }

            public double MaxCurrentUs { get; set; }

            public bool PowerSupplyUp { get; set; }

            public double MinVoltageUp { get; set; }

            public double CurrentUp { get; set; }

            public CurrentTypes CurrentTypeUp { get; set; }

            public double MaxCurrentUp { get; set; }

            public double LoadUs { get; set; }

            public double LoadUp { get; set; }

            public bool UsLoadEnable { get; set; }

            public bool UpLoadEnable { get; set; }
        }
    }
}
