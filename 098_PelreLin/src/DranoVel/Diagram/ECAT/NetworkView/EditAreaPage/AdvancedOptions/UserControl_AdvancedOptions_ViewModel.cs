/*
 * Exposes the advanced options of one EtherCAT device node as bindable properties for the
 * advanced-options control. Every property reads and writes straight through to the options object
 * taken from the device at construction, so the view model keeps no copy of its own. Each setter
 * raises PropertyChanged after writing, and most first return early when the value is unchanged.
 * Some flags are derived rather than stored. The revision-number bool is projected from the
 * verify-way enum, and the cyclic-mailbox flag comes from MailboxMode, so their setters also raise
 * notifications for the derived properties.
 */
using System;

using SolsaVel.Common.Utility;

using PelreLin.DranoVel.Network.EtherCAT;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.AdvancedOptions
{
    /// <summary>
    /// view model for UserControl_AdvancedOptions.cs
    /// </summary>
    internal class UserControl_AdvancedOptions_ViewModel : PropertyObservable
        , IDisposable
    {
        /// <summary>
        /// Options object of the bound device; it is the only state this view model reads or
        /// writes.
        /// </summary>
        private readonly Network.EtherCAT.SlaveOptions.ISlaveOptions _options;

        /// <summary>
        /// Reads device.Options once, so a null device throws here. If the device's Options is
        /// later replaced, this view model keeps working on the object it took.
        /// </summary>
        public UserControl_AdvancedOptions_ViewModel(NodeInfo_ECAT_DeviceBase device)
        {
            _options = device.Options;
        }

        /// <summary>
        /// Unlike the other setters, this one has no equality check. Assigning the current value
        /// still writes it and raises PropertyChanged.
        /// </summary>
        public bool StartupChecking_CheckVendorId
        {
            get
            {
                return _options.StartupChecking_CheckVendorId;
            }
            set
            {
                _options.StartupChecking_CheckVendorId = value;
                OnPropertyChanged(nameof(StartupChecking_CheckVendorId));
            }
        }

        /// <summary>
        /// This setter shows the pattern most properties below follow. An unchanged value returns
        /// before the write, so bindings that echo the value back cause no extra notification.
        /// </summary>
        public bool StartupChecking_CheckProductCode
        {
            get
            {
                return _options.StartupChecking_CheckProductCode;
            }
            set
            {
                if (_options.StartupChecking_CheckProductCode == value)
                    return;

                _options.StartupChecking_CheckProductCode = value;
                OnPropertyChanged(nameof(StartupChecking_CheckProductCode));
            }
        }

        /// <summary>
        /// A bool view over the verify-way enum: true means any check type other than ENone.
        /// </summary>
        public bool StartupChecking_CheckRevisionNumber
        {
            get
            {
                return _options.StartupChecking_CheckRevisionNumber != Network.EtherCAT.SlaveOptions.RevisionNumberCheckType.ENone;
            }
            set
            {
                // Setting true while some check type is already chosen returns at once. The chosen
                // type, whatever it is, is kept rather than reset to EEq.
                if (value && _options.StartupChecking_CheckRevisionNumber != Network.EtherCAT.SlaveOptions.RevisionNumberCheckType.ENone) return;
                if (!value && _options.StartupChecking_CheckRevisionNumber == Network.EtherCAT.SlaveOptions.RevisionNumberCheckType.ENone) return;

                // Goes through the StartupChecking_RevisionNumberVerifyWay setter so that
                // property's own notification fires too. For example, ENone with value true
                // becomes EEq and raises StartupChecking_RevisionNumberVerifyWay, then this
                // property and its inverse.
                if (!value)
                {
                    StartupChecking_RevisionNumberVerifyWay = Network.EtherCAT.SlaveOptions.RevisionNumberCheckType.ENone;
                }
                else
                {
                    StartupChecking_RevisionNumberVerifyWay = Network.EtherCAT.SlaveOptions.RevisionNumberCheckType.EEq;
                }

                OnPropertyChanged(nameof(StartupChecking_CheckRevisionNumber));
                // The inverse is computed, so it must be announced here for bindings on it to
                // refresh.
                OnPropertyChanged(nameof(StartupChecking_CheckRevisionNumber_Invert));
            }
        }
        /// <summary>
        /// Read-only negation of StartupChecking_CheckRevisionNumber. Its change notice is raised
        /// only by that property's setter.
        /// </summary>
        public bool StartupChecking_CheckRevisionNumber_Invert
        {
            get { return !StartupChecking_CheckRevisionNumber; }
        }

        /// <summary>
        /// Holds the same stored enum as StartupChecking_CheckRevisionNumber. Setting it directly
        /// raises only its own notification, not the bool or inverse notifications.
        /// </summary>
        public Network.EtherCAT.SlaveOptions.RevisionNumberCheckType StartupChecking_RevisionNumberVerifyWay
        {
            get
            {
                return _options.StartupChecking_CheckRevisionNumber;
            }
            set
            {
                if (_options.StartupChecking_CheckRevisionNumber == value)
                    return;

                _options.StartupChecking_CheckRevisionNumber = value;
                OnPropertyChanged(nameof(StartupChecking_RevisionNumberVerifyWay));
            }
        }

        public bool StartupChecking_CheckSerialNumber
        {
            get
            {
                return _options.StartupChecking_CheckSerialNumber;
            }
            set
            {
                if (_options.StartupChecking_CheckSerialNumber == value)
                    return;

                _options.StartupChecking_CheckSerialNumber = value;
                OnPropertyChanged(nameof(StartupChecking_CheckSerialNumber));
            }
        }

        /// <summary>
        /// The on/off flag and IdentificationChecking_CheckIdentificationValue below are separate
        /// stored options. Neither setter changes the other.
        /// </summary>
        public bool IdentificationChecking_CheckIdentification
        {
            get
            {
                return _options.IdentificationChecking_CheckIdentification;
            }
            set
            {
                if (_options.IdentificationChecking_CheckIdentification == value)
                    return;

                _options.IdentificationChecking_CheckIdentification = value;
                OnPropertyChanged(nameof(IdentificationChecking_CheckIdentification));
            }
        }

        public uint IdentificationChecking_CheckIdentificationValue
        {
            get
            {
                return _options.IdentificationChecking_CheckIdentificationValue;
            }
            set
            {
                if (_options.IdentificationChecking_CheckIdentificationValue == value)
                    return;

                _options.IdentificationChecking_CheckIdentificationValue = value;
                OnPropertyChanged(nameof(IdentificationChecking_CheckIdentificationValue));
            }
        }

        public bool ProcessDataMode_DisableLrw
        {
            get
            {
                return _options.ProcessDataMode_DisableLrw;
            }
            set
            {
                if (_options.ProcessDataMode_DisableLrw == value)
                    return;

                _options.ProcessDataMode_DisableLrw = value;
                OnPropertyChanged(nameof(ProcessDataMode_DisableLrw));
            }
        }

        /// <summary>
        /// The three watchdog flags and the three value properties further down are stored
        /// independently. Toggling a flag leaves its value untouched.
        /// </summary>
        public bool OverwriteWatchdog_SetMultiplier
        {
            get { return _options.OverwriteWatchdog_SetMultiplier; }
            set
            {
                if (_options.OverwriteWatchdog_SetMultiplier == value)
                    return;

                _options.OverwriteWatchdog_SetMultiplier = value;
                OnPropertyChanged(nameof(OverwriteWatchdog_SetMultiplier));
            }
        }
        public bool OverwriteWatchdog_SetPdiWatchdog
        {
            get { return _options.OverwriteWatchdog_SetPdiWatchdog; }
            set
            {
                if (_options.OverwriteWatchdog_SetPdiWatchdog == value)
                    return;

                _options.OverwriteWatchdog_SetPdiWatchdog = value;
                OnPropertyChanged(nameof(OverwriteWatchdog_SetPdiWatchdog));
            }
        }
        public bool OverwriteWatchdog_SetSmWatchdog
        {
            get { return _options.OverwriteWatchdog_SetSmWatchdog; }
            set
            {
                if (_options.OverwriteWatchdog_SetSmWatchdog == value)
                    return;

                _options.OverwriteWatchdog_SetSmWatchdog = value;
                OnPropertyChanged(nameof(OverwriteWatchdog_SetSmWatchdog));
            }
        }
        /// <summary>
        /// Passes any uint through unchanged; this view model does no range check.
        /// </summary>
        public uint OverwriteWatchdog_SetMultiplierValue
        {
            get { return _options.OverwriteWatchdog_SetMultiplierValue; }
            set
            {
                if (_options.OverwriteWatchdog_SetMultiplierValue == value)
                    return;

                _options.OverwriteWatchdog_SetMultiplierValue = value;
                OnPropertyChanged(nameof(OverwriteWatchdog_SetMultiplierValue));
            }
        }
        public uint OverwriteWatchdog_SetPdiWatchdogValue
        {
            get { return _options.OverwriteWatchdog_SetPdiWatchdogValue; }
            set
            {
                if (_options.OverwriteWatchdog_SetPdiWatchdogValue == value)
                    return;

                _options.OverwriteWatchdog_SetPdiWatchdogValue = value;
                OnPropertyChanged(nameof(OverwriteWatchdog_SetPdiWatchdogValue));
            }
        }
        public uint OverwriteWatchdog_SetSmWatchdogValue
        {
            get { return _options.OverwriteWatchdog_SetSmWatchdogValue; }
            set
            {
                if (_options.OverwriteWatchdog_SetSmWatchdogValue == value)
                    return;

                _options.OverwriteWatchdog_SetSmWatchdogValue = value;
                OnPropertyChanged(nameof(OverwriteWatchdog_SetSmWatchdogValue));
            }
        }

        /// <summary>
        /// Plain pass-through with the same guard-then-notify pattern.
        /// </summary>
        public bool DistributedClocks_PotentialReferenceClock
        {
            get { return _options.DistributedClocks_PotentialReferenceClock; }
            set
            {
                if(_options.DistributedClocks_PotentialReferenceClock == value)
                    return;

                _options.DistributedClocks_PotentialReferenceClock = value;
                OnPropertyChanged(nameof(DistributedClocks_PotentialReferenceClock));
            }
        }
        /// <summary>
        /// The five timeout properties are ints written as given, so no sign or range check happens
        /// here.
        /// </summary>
        public int Timeouts_SdoAccess
        {
            get { return _options.Timeouts_SdoAccess; }
            set
            {
                if (_options.Timeouts_SdoAccess == value)
                    return;

                _options.Timeouts_SdoAccess = value;
                OnPropertyChanged(nameof(Timeouts_SdoAccess));
            }
        }
        public int Timeouts_InitToPreOp
        {
            get { return _options.Timeouts_InitToPreOp; }
            set
            {
                if (_options.Timeouts_InitToPreOp == value)
                    return;

                _options.Timeouts_InitToPreOp = value;
                OnPropertyChanged(nameof(Timeouts_InitToPreOp));
            }
        }
        public int Timeouts_PreOpToSafeOp_SafeOpToOp
        {
            get { return _options.Timeouts_PreOpToSafeOp_SafeOpToOp; }
            set
            {
                if (_options.Timeouts_PreOpToSafeOp_SafeOpToOp == value)
                    return;

                _options.Timeouts_PreOpToSafeOp_SafeOpToOp = value;
                OnPropertyChanged(nameof(Timeouts_PreOpToSafeOp_SafeOpToOp));
            }
        }
        public int Timeouts_BackToPreOp_Init
        {
            get { return _options.Timeouts_BackToPreOp_Init; }
            set
            {
                if (_options.Timeouts_BackToPreOp_Init == value)
                    return;

                _options.Timeouts_BackToPreOp_Init = value;
                OnPropertyChanged(nameof(Timeouts_BackToPreOp_Init));
            }
        }
        public int Timeouts_OpToSafeOp
        {
            get { return _options.Timeouts_OpToSafeOp; }
            set
            {
                if (_options.Timeouts_OpToSafeOp == value)
                    return;

                _options.Timeouts_OpToSafeOp = value;
                OnPropertyChanged(nameof(Timeouts_OpToSafeOp));
            }
        }

        /// <summary>
        /// The mailbox size flags pair with the OutputSizeValue and InputSizeValue properties
        /// below. The flags and values are written independently.
        /// </summary>
        public bool OverwriteMailboxSize_OutputSize
        {
            get
            {
                return _options.OverwriteMailboxSize_OutputSize;
            }
            set
            {
                if(_options.OverwriteMailboxSize_OutputSize == value)
                    return;

                _options.OverwriteMailboxSize_OutputSize = value;
                OnPropertyChanged(nameof(OverwriteMailboxSize_OutputSize));
            }
        }

        public bool OverwriteMailboxSize_InputSize
        {
            get
            {
                return _options.OverwriteMailboxSize_InputSize;
            }
            set
            {
                if(_options.OverwriteMailboxSize_InputSize == value)
                    return;

                _options.OverwriteMailboxSize_InputSize = value;
                OnPropertyChanged(nameof(OverwriteMailboxSize_InputSize));
            }
        }

        /// <summary>
        /// Stored as given, including zero; no limit is applied in this class.
        /// </summary>
        public uint OverwriteMailboxSize_OutputSizeValue
        {
            get
            {
                return _options.OverwriteMailboxSize_OutputSizeValue;
            }
            set
            {
                if(_options.OverwriteMailboxSize_OutputSizeValue == value)
                    return;

                _options.OverwriteMailboxSize_OutputSizeValue = value;
                OnPropertyChanged(nameof(OverwriteMailboxSize_OutputSizeValue));
            }
        }

        public uint OverwriteMailboxSize_InputSizeValue
        {
            get
            {
                return _options.OverwriteMailboxSize_InputSizeValue;
            }
            set
            {
                if(_options.OverwriteMailboxSize_InputSizeValue == value)
                    return;

                _options.OverwriteMailboxSize_InputSizeValue = value;
                OnPropertyChanged(nameof(OverwriteMailboxSize_InputSizeValue));
            }
        }

        /// <summary>
        /// Changing the mode also raises IsMailboxModeSelectedAsCyclic, because that flag is
        /// derived from this value.
        /// </summary>
        public Network.EtherCAT.SlaveOptions.MailboxMode MailboxMode
        {
            get
            {
                return _options.MailboxMode;
            }
            set
            {
                if(_options.MailboxMode == value)
                    return;

                _options.MailboxMode = value;
                OnPropertyChanged(nameof(MailboxMode));
                OnPropertyChanged(nameof(IsMailboxModeSelectedAsCyclic));
            }
        }

        /// <summary>
        /// True only when the stored mode equals MailboxMode.Cyclic, and false for every other
        /// mode.
        /// </summary>
        public bool IsMailboxModeSelectedAsCyclic
        {
            get { return MailboxMode == Network.EtherCAT.SlaveOptions.MailboxMode.Cyclic; }
        }

        /// <summary>
        /// Stored whatever the current MailboxMode is. Changing the mode does not clear or notify
        /// this value.
        /// </summary>
        public uint MailboxMode_CyclicPollingInterval
        {
            get
            {
                return _options.MailboxMode_CyclicPollingInterval;
            }
            set
            {
                if(_options.MailboxMode_CyclicPollingInterval == value)
                    return;

                _options.MailboxMode_CyclicPollingInterval = value;
                OnPropertyChanged(nameof(MailboxMode_CyclicPollingInterval));
            }
        }



        /// <summary>
        /// Nothing is released: no events are subscribed and the options object belongs to the
        /// device.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
