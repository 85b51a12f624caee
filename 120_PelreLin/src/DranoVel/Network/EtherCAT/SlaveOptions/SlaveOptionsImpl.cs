// 120's version of 038's SlaveOptionsImpl, on 120's own types.
using SolsaVel.Common.Utility;
using SolsaVel.ProjectFile.V0008;

namespace PelreLin.DranoVel.Network.EtherCAT.SlaveOptions
{
    /// <summary>
    /// The options of one slave. A new slave starts from the settings the ENI engine gives a
    /// slave it configures (EcEniEngine: vendor id and product code checked, revision and serial
    /// number not, LRW used, state timeouts 3000/10000/5000/200 ms, mailbox polled every 10 ms);
    /// the overwrite flags start off. Every change raises PropertyChanged.
    /// </summary>
    public class SlaveOptionsImpl : PropertyObservable, ISlaveOptions, SolsaVel.Network.EtherCAT.SlaveOptions.ISlaveOptions
    {
        public SlaveOptionsImpl(NodeInfo_ECAT_DeviceBase device)
        {
            Device = device;
            _startupChecking_CheckVendorId = true;
            _startupChecking_CheckProductCode = true;
            _startupChecking_CheckRevisionNumber = RevisionNumberCheckType.ENone;
            _startupChecking_CheckSerialNumber = false;
            _identificationChecking_CheckIdentification = false;
            _identificationChecking_CheckIdentificationValue = 0;
            _processDataMode_DisableLrw = false;
            _overwriteWatchdog_SetMultiplier = false;
            _overwriteWatchdog_SetPdiWatchdog = false;
            _overwriteWatchdog_SetSmWatchdog = false;
            _overwriteWatchdog_SetMultiplierValue = 0;
            _overwriteWatchdog_SetPdiWatchdogValue = 0;
            _overwriteWatchdog_SetSmWatchdogValue = 0;
            _distributedClocks_PotentialReferenceClock = false;
            _timeouts_SdoAccess = 0;
            _timeouts_InitToPreOp = 3000;
            _timeouts_PreOpToSafeOp_SafeOpToOp = 10000;
            _timeouts_BackToPreOp_Init = 5000;
            _timeouts_OpToSafeOp = 200;
            _overwriteMailboxSize_OutputSize = false;
            _overwriteMailboxSize_InputSize = false;
            _overwriteMailboxSize_OutputSizeValue = 0;
            _overwriteMailboxSize_InputSizeValue = 0;
            _mailboxMode = MailboxMode.Cyclic;
            _mailboxMode_CyclicPollingInterval = 10;
        }

        /// <summary>
        /// A copy of the options of another slave (for a copied slave).
        /// </summary>
        public SlaveOptionsImpl(SlaveOptionsImpl source)
        {
            Device = source.Device;
            _startupChecking_CheckVendorId = source._startupChecking_CheckVendorId;
            _startupChecking_CheckProductCode = source._startupChecking_CheckProductCode;
            _startupChecking_CheckRevisionNumber = source._startupChecking_CheckRevisionNumber;
            _startupChecking_CheckSerialNumber = source._startupChecking_CheckSerialNumber;
            _identificationChecking_CheckIdentification = source._identificationChecking_CheckIdentification;
            _identificationChecking_CheckIdentificationValue = source._identificationChecking_CheckIdentificationValue;
            _processDataMode_DisableLrw = source._processDataMode_DisableLrw;
            _overwriteWatchdog_SetMultiplier = source._overwriteWatchdog_SetMultiplier;
            _overwriteWatchdog_SetPdiWatchdog = source._overwriteWatchdog_SetPdiWatchdog;
            _overwriteWatchdog_SetSmWatchdog = source._overwriteWatchdog_SetSmWatchdog;
            _overwriteWatchdog_SetMultiplierValue = source._overwriteWatchdog_SetMultiplierValue;
            _overwriteWatchdog_SetPdiWatchdogValue = source._overwriteWatchdog_SetPdiWatchdogValue;
            _overwriteWatchdog_SetSmWatchdogValue = source._overwriteWatchdog_SetSmWatchdogValue;
            _distributedClocks_PotentialReferenceClock = source._distributedClocks_PotentialReferenceClock;
            _timeouts_SdoAccess = source._timeouts_SdoAccess;
            _timeouts_InitToPreOp = source._timeouts_InitToPreOp;
            _timeouts_PreOpToSafeOp_SafeOpToOp = source._timeouts_PreOpToSafeOp_SafeOpToOp;
            _timeouts_BackToPreOp_Init = source._timeouts_BackToPreOp_Init;
            _timeouts_OpToSafeOp = source._timeouts_OpToSafeOp;
            _overwriteMailboxSize_OutputSize = source._overwriteMailboxSize_OutputSize;
            _overwriteMailboxSize_InputSize = source._overwriteMailboxSize_InputSize;
            _overwriteMailboxSize_OutputSizeValue = source._overwriteMailboxSize_OutputSizeValue;
            _overwriteMailboxSize_InputSizeValue = source._overwriteMailboxSize_InputSizeValue;
            _mailboxMode = source._mailboxMode;
            _mailboxMode_CyclicPollingInterval = source._mailboxMode_CyclicPollingInterval;
        }

        internal NodeInfo_ECAT_DeviceBase Device { get; }

        /// <summary>
        /// Takes the options a project file kept.
        /// </summary>
        internal void LoadFrom(ProjectSlaveOptions project)
        {
            StartupChecking_CheckVendorId = project.StartupChecking_CheckVendorId;
            StartupChecking_CheckProductCode = project.StartupChecking_CheckProductCode;
            StartupChecking_CheckRevisionNumber = EnumConverter.ConvertRevisionNumberCheckType(project.StartupChecking_CheckRevisionNumber);
            StartupChecking_CheckSerialNumber = project.StartupChecking_CheckSerialNumber;
            IdentificationChecking_CheckIdentification = project.IdentificationChecking_CheckIdentifiation;
            IdentificationChecking_CheckIdentificationValue = project.IdentificationChecking_CheckIdentifiationValue;
            ProcessDataMode_DisableLrw = project.ProcessDataMode_DisableLrw;
            OverwriteWatchdog_SetMultiplier = project.OverwriteWatchdog_SetMultiplier;
            OverwriteWatchdog_SetPdiWatchdog = project.OverwriteWatchdog_SetPdiWatchdog;
            OverwriteWatchdog_SetSmWatchdog = project.OverwriteWatchdog_SetSmWatchdog;
            OverwriteWatchdog_SetMultiplierValue = project.OverwriteWatchdog_SetMultiplierValue;
            OverwriteWatchdog_SetPdiWatchdogValue = project.OverwriteWatchdog_SetPdiWatchdogValue;
            OverwriteWatchdog_SetSmWatchdogValue = project.OverwriteWatchdog_SetSmWatchdogValue;
            DistributedClocks_PotentialReferenceClock = project.DistributedClocks_PotentialReferenceClock;
            Timeouts_SdoAccess = project.Timeouts_SdoAccess;
            Timeouts_InitToPreOp = project.Timeouts_InitToPreOp;
            Timeouts_PreOpToSafeOp_SafeOpToOp = project.Timeouts_PreOpToSafeOp_SafeOpToOp;
            Timeouts_BackToPreOp_Init = project.Timeouts_BackToPreOp_Init;
            Timeouts_OpToSafeOp = project.Timeouts_OpToSafeOp;
            OverwriteMailboxSize_OutputSize = project.OverwriteMailboxSize_OutputSize;
            OverwriteMailboxSize_InputSize = project.OverwriteMailboxSize_InputSize;
            OverwriteMailboxSize_OutputSizeValue = project.OverwriteMailboxSize_OutputSizeValue;
            OverwriteMailboxSize_InputSizeValue = project.OverwriteMailboxSize_InputSizeValue;
            MailboxMode = EnumConverter.ConvertMailboxMode(project.MailboxMode);
            MailboxMode_CyclicPollingInterval = project.MailboxMode_CyclicPollingInterval;
        }

        private bool _startupChecking_CheckVendorId;

        public bool StartupChecking_CheckVendorId
        {
            get => _startupChecking_CheckVendorId;
            set
            {
                if (Equals(_startupChecking_CheckVendorId, value))
                    return;
                _startupChecking_CheckVendorId = value;
                OnPropertyChanged();
            }
        }

        private bool _startupChecking_CheckProductCode;

        public bool StartupChecking_CheckProductCode
        {
            get => _startupChecking_CheckProductCode;
            set
            {
                if (Equals(_startupChecking_CheckProductCode, value))
                    return;
                _startupChecking_CheckProductCode = value;
                OnPropertyChanged();
            }
        }

        private RevisionNumberCheckType _startupChecking_CheckRevisionNumber;

        public RevisionNumberCheckType StartupChecking_CheckRevisionNumber
        {
            get => _startupChecking_CheckRevisionNumber;
            set
            {
                if (Equals(_startupChecking_CheckRevisionNumber, value))
                    return;
                _startupChecking_CheckRevisionNumber = value;
                OnPropertyChanged();
            }
        }

        private bool _startupChecking_CheckSerialNumber;

        public bool StartupChecking_CheckSerialNumber
        {
            get => _startupChecking_CheckSerialNumber;
            set
            {
                if (Equals(_startupChecking_CheckSerialNumber, value))
                    return;
                _startupChecking_CheckSerialNumber = value;
                OnPropertyChanged();
            }
        }

        private bool _identificationChecking_CheckIdentification;

        public bool IdentificationChecking_CheckIdentification
        {
            get => _identificationChecking_CheckIdentification;
            set
            {
                if (Equals(_identificationChecking_CheckIdentification, value))
                    return;
                _identificationChecking_CheckIdentification = value;
                OnPropertyChanged();
            }
        }

        private uint _identificationChecking_CheckIdentificationValue;

        public uint IdentificationChecking_CheckIdentificationValue
        {
            get => _identificationChecking_CheckIdentificationValue;
            set
            {
                if (Equals(_identificationChecking_CheckIdentificationValue, value))
                    return;
                _identificationChecking_CheckIdentificationValue = value;
                OnPropertyChanged();
            }
        }

        private bool _processDataMode_DisableLrw;

        public bool ProcessDataMode_DisableLrw
        {
            get => _processDataMode_DisableLrw;
            set
            {
                if (Equals(_processDataMode_DisableLrw, value))
                    return;
                _processDataMode_DisableLrw = value;
                OnPropertyChanged();
            }
        }

        private bool _overwriteWatchdog_SetMultiplier;

        public bool OverwriteWatchdog_SetMultiplier
        {
            get => _overwriteWatchdog_SetMultiplier;
            set
            {
                if (Equals(_overwriteWatchdog_SetMultiplier, value))
                    return;
                _overwriteWatchdog_SetMultiplier = value;
                OnPropertyChanged();
            }
        }

        private bool _overwriteWatchdog_SetPdiWatchdog;

        public bool OverwriteWatchdog_SetPdiWatchdog
        {
            get => _overwriteWatchdog_SetPdiWatchdog;
            set
            {
                if (Equals(_overwriteWatchdog_SetPdiWatchdog, value))
                    return;
                _overwriteWatchdog_SetPdiWatchdog = value;
                OnPropertyChanged();
            }
        }

        private bool _overwriteWatchdog_SetSmWatchdog;

        public bool OverwriteWatchdog_SetSmWatchdog
        {
            get => _overwriteWatchdog_SetSmWatchdog;
            set
            {
                if (Equals(_overwriteWatchdog_SetSmWatchdog, value))
                    return;
                _overwriteWatchdog_SetSmWatchdog = value;
                OnPropertyChanged();
            }
        }

        private uint _overwriteWatchdog_SetMultiplierValue;

        public uint OverwriteWatchdog_SetMultiplierValue
        {
            get => _overwriteWatchdog_SetMultiplierValue;
            set
            {
                if (Equals(_overwriteWatchdog_SetMultiplierValue, value))
                    return;
                _overwriteWatchdog_SetMultiplierValue = value;
                OnPropertyChanged();
            }
        }

        private uint _overwriteWatchdog_SetPdiWatchdogValue;

        public uint OverwriteWatchdog_SetPdiWatchdogValue
        {
            get => _overwriteWatchdog_SetPdiWatchdogValue;
            set
            {
                if (Equals(_overwriteWatchdog_SetPdiWatchdogValue, value))
                    return;
                _overwriteWatchdog_SetPdiWatchdogValue = value;
                OnPropertyChanged();
            }
        }

        private uint _overwriteWatchdog_SetSmWatchdogValue;

        public uint OverwriteWatchdog_SetSmWatchdogValue
        {
            get => _overwriteWatchdog_SetSmWatchdogValue;
            set
            {
                if (Equals(_overwriteWatchdog_SetSmWatchdogValue, value))
                    return;
                _overwriteWatchdog_SetSmWatchdogValue = value;
                OnPropertyChanged();
            }
        }

        private bool _distributedClocks_PotentialReferenceClock;

        public bool DistributedClocks_PotentialReferenceClock
        {
            get => _distributedClocks_PotentialReferenceClock;
            set
            {
                if (Equals(_distributedClocks_PotentialReferenceClock, value))
                    return;
                _distributedClocks_PotentialReferenceClock = value;
                OnPropertyChanged();
            }
        }

        private int _timeouts_SdoAccess;

        public int Timeouts_SdoAccess
        {
            get => _timeouts_SdoAccess;
            set
            {
                if (Equals(_timeouts_SdoAccess, value))
                    return;
                _timeouts_SdoAccess = value;
                OnPropertyChanged();
            }
        }

        private int _timeouts_InitToPreOp;

        public int Timeouts_InitToPreOp
        {
            get => _timeouts_InitToPreOp;
            set
            {
                if (Equals(_timeouts_InitToPreOp, value))
                    return;
                _timeouts_InitToPreOp = value;
                OnPropertyChanged();
            }
        }

        private int _timeouts_PreOpToSafeOp_SafeOpToOp;

        public int Timeouts_PreOpToSafeOp_SafeOpToOp
        {
            get => _timeouts_PreOpToSafeOp_SafeOpToOp;
            set
            {
                if (Equals(_timeouts_PreOpToSafeOp_SafeOpToOp, value))
                    return;
                _timeouts_PreOpToSafeOp_SafeOpToOp = value;
                OnPropertyChanged();
            }
        }

        private int _timeouts_BackToPreOp_Init;

        public int Timeouts_BackToPreOp_Init
        {
            get => _timeouts_BackToPreOp_Init;
            set
            {
                if (Equals(_timeouts_BackToPreOp_Init, value))
                    return;
                _timeouts_BackToPreOp_Init = value;
                OnPropertyChanged();
            }
        }

        private int _timeouts_OpToSafeOp;

        public int Timeouts_OpToSafeOp
        {
            get => _timeouts_OpToSafeOp;
            set
            {
                if (Equals(_timeouts_OpToSafeOp, value))
                    return;
                _timeouts_OpToSafeOp = value;
                OnPropertyChanged();
            }
        }

        private bool _overwriteMailboxSize_OutputSize;

        public bool OverwriteMailboxSize_OutputSize
        {
            get => _overwriteMailboxSize_OutputSize;
            set
            {
                if (Equals(_overwriteMailboxSize_OutputSize, value))
                    return;
                _overwriteMailboxSize_OutputSize = value;
                OnPropertyChanged();
            }
        }

        private bool _overwriteMailboxSize_InputSize;

        public bool OverwriteMailboxSize_InputSize
        {
            get => _overwriteMailboxSize_InputSize;
            set
            {
                if (Equals(_overwriteMailboxSize_InputSize, value))
                    return;
                _overwriteMailboxSize_InputSize = value;
                OnPropertyChanged();
            }
        }

        private uint _overwriteMailboxSize_OutputSizeValue;

        public uint OverwriteMailboxSize_OutputSizeValue
        {
            get => _overwriteMailboxSize_OutputSizeValue;
            set
            {
                if (Equals(_overwriteMailboxSize_OutputSizeValue, value))
                    return;
                _overwriteMailboxSize_OutputSizeValue = value;
                OnPropertyChanged();
            }
        }

        private uint _overwriteMailboxSize_InputSizeValue;

        public uint OverwriteMailboxSize_InputSizeValue
        {
            get => _overwriteMailboxSize_InputSizeValue;
            set
            {
                if (Equals(_overwriteMailboxSize_InputSizeValue, value))
                    return;
                _overwriteMailboxSize_InputSizeValue = value;
                OnPropertyChanged();
            }
        }

        private MailboxMode _mailboxMode;

        public MailboxMode MailboxMode
        {
            get => _mailboxMode;
            set
            {
                if (Equals(_mailboxMode, value))
                    return;
                _mailboxMode = value;
                OnPropertyChanged();
            }
        }

        private uint _mailboxMode_CyclicPollingInterval;

        public uint MailboxMode_CyclicPollingInterval
        {
            get => _mailboxMode_CyclicPollingInterval;
            set
            {
                if (Equals(_mailboxMode_CyclicPollingInterval, value))
                    return;
                _mailboxMode_CyclicPollingInterval = value;
                OnPropertyChanged();
            }
        }

        // The ENI builder's input model (038's Structure.Slave) reads the options through 038's interface: the same
        // members, its two enums with the same values.
        SolsaVel.Network.EtherCAT.SlaveOptions.RevisionNumberCheckType SolsaVel.Network.EtherCAT.SlaveOptions.ISlaveOptions.StartupChecking_CheckRevisionNumber
        {
            get => (SolsaVel.Network.EtherCAT.SlaveOptions.RevisionNumberCheckType)StartupChecking_CheckRevisionNumber;
            set => StartupChecking_CheckRevisionNumber = (RevisionNumberCheckType)value;
        }

        SolsaVel.Network.EtherCAT.SlaveOptions.MailboxMode SolsaVel.Network.EtherCAT.SlaveOptions.ISlaveOptions.MailboxMode
        {
            get => (SolsaVel.Network.EtherCAT.SlaveOptions.MailboxMode)MailboxMode;
            set => MailboxMode = (MailboxMode)value;
        }
    }
}
