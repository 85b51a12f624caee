/*
 * Exposes one device's slave options as change-notifying properties for a data-bound
 * advanced-options editor. The constructor captures the device's ISlaveOptions object. Every
 * property then reads from and writes straight into that object, so an edit lands on the device's
 * options as soon as a binding sets it; nothing is buffered or applied later. Most setters return
 * early when the value is unchanged, and otherwise store it and raise OnPropertyChanged for their
 * own name. A few properties are derived views over one stored value: the revision-number on/off
 * flag, its inverse and the cyclic-mailbox flag. The setters of their sources raise the extra
 * notifications those views need.
 */
using SolsaVel.Common.Utility;
using SolsaVel.Network.EtherCAT;
using SolsaVel.Network.EtherCAT.SlaveOptions;
using System;

namespace Obledex.Diagram.ECAT.NetworkView.EditAreaPage.AdvancedOptions
{
    internal class UserControl_AdvancedOptions_ViewModel : PropertyObservable, IDisposable
    {
        /// <summary>
        /// Assigned once in the constructor and never reassigned. If the device is later given a
        /// different options object, this view model keeps reading and writing the old one.
        /// </summary>
        readonly ISlaveOptions _options;
        /// <summary>
        /// A null device throws NullReferenceException on the Options access. Only the reference to
        /// the options object is kept; no copy is taken.
        /// </summary>
        public UserControl_AdvancedOptions_ViewModel(NodeInfo_ECAT_DeviceBase device)
        {
            _options = device.Options;
        }

        /// <summary>
        /// Unlike the other setters, this one has no equality guard, so assigning the current value
        /// still writes it and raises a change notification.
        /// </summary>
        public bool StartupChecking_CheckVendorId
        {
            get { return _options.StartupChecking_CheckVendorId; }
            set
            {
                _options.StartupChecking_CheckVendorId = value;
                OnPropertyChanged(nameof(StartupChecking_CheckVendorId));
            }
        }

        public bool StartupChecking_CheckProductCode
        {
            get { return _options.StartupChecking_CheckProductCode; }
            set
            {
                // Returning here when the value is unchanged means no write and no notification.
                // The plain properties below follow the same compare, store, notify sequence.
                if (_options.StartupChecking_CheckProductCode == value)
                {
                    return;
                }
                _options.StartupChecking_CheckProductCode = value;
                OnPropertyChanged(nameof(StartupChecking_CheckProductCode));
            }
        }

        /// <summary>
        /// Presents the stored revision-number check mode as an on/off flag: on means any mode
        /// other than ENone, and off means ENone.
        /// </summary>
        public bool StartupChecking_CheckRevisionNumber
        {
            get { return _options.StartupChecking_CheckRevisionNumber != RevisionNumberCheckType.ENone; }
            set
            {
                // Returns when the requested state already holds. Example: with a stored mode
                // other than ENone and EEq, setting true returns here and keeps that mode rather
                // than resetting it to EEq. Setting false while the mode is ENone likewise does
                // nothing.
                if (value && _options.StartupChecking_CheckRevisionNumber != RevisionNumberCheckType.ENone
                    || !value && _options.StartupChecking_CheckRevisionNumber == RevisionNumberCheckType.ENone)
                {
                    return;
                }

                // The change goes through StartupChecking_RevisionNumberVerifyWay, which writes
                // the stored mode and raises that property's own notification. Turning the check
                // on always starts from EEq.
                if (value == false)
                {
                    StartupChecking_RevisionNumberVerifyWay = RevisionNumberCheckType.ENone;
                }
                else
                {
                    StartupChecking_RevisionNumberVerifyWay = RevisionNumberCheckType.EEq;
                }

                // Both derived flags read the stored mode, so they are announced here, after the
                // mode has been written. The inverse has no setter of its own to do it.
                OnPropertyChanged(nameof(StartupChecking_CheckRevisionNumber));
                OnPropertyChanged(nameof(StartupChecking_CheckRevisionNumber_Invert));
            }
        }

        /// <summary>
        /// Computed on each read with no backing value. It changes only through the stored mode and
        /// is announced only by the StartupChecking_CheckRevisionNumber setter.
        /// </summary>
        public bool StartupChecking_CheckRevisionNumber_Invert => !StartupChecking_CheckRevisionNumber;

        /// <summary>
        /// Exposes the raw stored revision-number check mode, the same value the on/off flag above
        /// is derived from.
        /// </summary>
        public RevisionNumberCheckType StartupChecking_RevisionNumberVerifyWay
        {
            get { return _options.StartupChecking_CheckRevisionNumber; }
            set
            {
                if (_options.StartupChecking_CheckRevisionNumber == value)
                {
                    return;
                }
                _options.StartupChecking_CheckRevisionNumber = value;
                // This setter raises only its own notification. When it is set directly, for
                // example from ENone to EEq, nothing here announces
                // StartupChecking_CheckRevisionNumber or its inverse.
                OnPropertyChanged(nameof(StartupChecking_RevisionNumberVerifyWay));
            }
        }

        public bool StartupChecking_CheckSerialNumber
        {
            get { return _options.StartupChecking_CheckSerialNumber; }
            set
            {
                if (_options.StartupChecking_CheckSerialNumber == value)
                {
                    return;
                }
                _options.StartupChecking_CheckSerialNumber = value;
                OnPropertyChanged(nameof(StartupChecking_CheckSerialNumber));
            }
        }

        /// <summary>
        /// This flag and the value below are separate options. Setting the flag neither clears nor
        /// checks IdentificationChecking_CheckIdentificationValue.
        /// </summary>
        public bool IdentificationChecking_CheckIdentification
        {
            get { return _options.IdentificationChecking_CheckIdentification; }
            set
            {
                if (_options.IdentificationChecking_CheckIdentification == value)
                {
                    return;
                }
                _options.IdentificationChecking_CheckIdentification = value;
                OnPropertyChanged(nameof(IdentificationChecking_CheckIdentification));
            }
        }

        /// <summary>
        /// Any uint, including 0, is passed through unchanged; this view model does no range check.
        /// </summary>
        public uint IdentificationChecking_CheckIdentificationValue
        {
            get { return _options.IdentificationChecking_CheckIdentificationValue; }
            set
            {
                if (_options.IdentificationChecking_CheckIdentificationValue == value)
                {
                    return;
                }
                _options.IdentificationChecking_CheckIdentificationValue = value;
                OnPropertyChanged(nameof(IdentificationChecking_CheckIdentificationValue));
            }
        }

        public bool ProcessDataMode_DisableLrw
        {
            get { return _options.ProcessDataMode_DisableLrw; }
            set
            {
                if (_options.ProcessDataMode_DisableLrw == value)
                {
                    return;
                }
                _options.ProcessDataMode_DisableLrw = value;
                OnPropertyChanged(nameof(ProcessDataMode_DisableLrw));
            }
        }

        /// <summary>
        /// The three enable flags and the three uint values below are stored independently. Turning
        /// a flag off leaves its value stored, and no notification links a flag to its value.
        /// </summary>
        public bool OverwriteWatchdog_SetMultiplier
        {
            get { return _options.OverwriteWatchdog_SetMultiplier; }
            set
            {
                if (_options.OverwriteWatchdog_SetMultiplier == value)
                {
                    return;
                }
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
                {
                    return;
                }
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
                {
                    return;
                }
                _options.OverwriteWatchdog_SetSmWatchdog = value;
                OnPropertyChanged(nameof(OverwriteWatchdog_SetSmWatchdog));
            }
        }

        /// <summary>
        /// The value setters accept any uint, including 0, without validation.
        /// </summary>
        public uint OverwriteWatchdog_SetMultiplierValue
        {
            get { return _options.OverwriteWatchdog_SetMultiplierValue; }
            set
            {
                if (_options.OverwriteWatchdog_SetMultiplierValue == value)
                {
                    return;
                }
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
                {
                    return;
                }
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
                {
                    return;
                }
                _options.OverwriteWatchdog_SetSmWatchdogValue = value;
                OnPropertyChanged(nameof(OverwriteWatchdog_SetSmWatchdogValue));
            }
        }

        public bool DistributedClocks_PotentialReferenceClock
        {
            get { return _options.DistributedClocks_PotentialReferenceClock; }
            set
            {
                if (_options.DistributedClocks_PotentialReferenceClock == value)
                {
                    return;
                }
                _options.DistributedClocks_PotentialReferenceClock = value;
                OnPropertyChanged(nameof(DistributedClocks_PotentialReferenceClock));
            }
        }

        /// <summary>
        /// The timeout properties are signed ints written through unchanged, so zero or negative
        /// values reach the options object exactly as given.
        /// </summary>
        public int Timeouts_SdoAccess
        {
            get { return _options.Timeouts_SdoAccess; }
            set
            {
                if (_options.Timeouts_SdoAccess == value)
                {
                    return;
                }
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
                {
                    return;
                }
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
                {
                    return;
                }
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
                {
                    return;
                }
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
                {
                    return;
                }
                _options.Timeouts_OpToSafeOp = value;
                OnPropertyChanged(nameof(Timeouts_OpToSafeOp));
            }
        }

        /// <summary>
        /// As with the watchdog overrides, each mailbox-size flag and its value below are stored
        /// independently of each other.
        /// </summary>
        public bool OverwriteMailboxSize_OutputSize
        {
            get { return _options.OverwriteMailboxSize_OutputSize; }
            set
            {
                if (_options.OverwriteMailboxSize_OutputSize == value)
                {
                    return;
                }
                _options.OverwriteMailboxSize_OutputSize = value;
                OnPropertyChanged(nameof(OverwriteMailboxSize_OutputSize));
            }
        }

        public bool OverwriteMailboxSize_InputSize
        {
            get { return _options.OverwriteMailboxSize_InputSize; }
            set
            {
                if (_options.OverwriteMailboxSize_InputSize == value)
                {
                    return;
                }
                _options.OverwriteMailboxSize_InputSize = value;
                OnPropertyChanged(nameof(OverwriteMailboxSize_InputSize));
            }
        }

        public uint OverwriteMailboxSize_OutputSizeValue
        {
            get { return _options.OverwriteMailboxSize_OutputSizeValue; }
            set
            {
                if (_options.OverwriteMailboxSize_OutputSizeValue == value)
                {
                    return;
                }
                _options.OverwriteMailboxSize_OutputSizeValue = value;
                OnPropertyChanged(nameof(OverwriteMailboxSize_OutputSizeValue));
            }
        }

        public uint OverwriteMailboxSize_InputSizeValue
        {
            get { return _options.OverwriteMailboxSize_InputSizeValue; }
            set
            {
                if (_options.OverwriteMailboxSize_InputSizeValue == value)
                {
                    return;
                }
                _options.OverwriteMailboxSize_InputSizeValue = value;
                OnPropertyChanged(nameof(OverwriteMailboxSize_InputSizeValue));
            }
        }

        /// <summary>
        /// Besides its own name, the setter announces IsMailboxModeSelectedAsCyclic, because that
        /// flag is computed from this mode.
        /// </summary>
        public MailboxMode MailboxMode
        {
            get { return _options.MailboxMode; }
            set
            {
                if (_options.MailboxMode == value)
                {
                    return;
                }
                _options.MailboxMode = value;
                OnPropertyChanged(nameof(MailboxMode));
                OnPropertyChanged(nameof(IsMailboxModeSelectedAsCyclic));
            }
        }

        /// <summary>
        /// True only for MailboxMode.Cyclic. It has no backing value and is announced only by the
        /// MailboxMode setter.
        /// </summary>
        public bool IsMailboxModeSelectedAsCyclic => MailboxMode == MailboxMode.Cyclic;

        /// <summary>
        /// The interval is stored whatever the mailbox mode is; selecting another mode does not
        /// clear it.
        /// </summary>
        public uint MailboxMode_CyclicPollingInterval
        {
            get { return _options.MailboxMode_CyclicPollingInterval; }
            set
            {
                if (_options.MailboxMode_CyclicPollingInterval == value)
                {
                    return;
                }
                _options.MailboxMode_CyclicPollingInterval = value;
                OnPropertyChanged(nameof(MailboxMode_CyclicPollingInterval));
            }
        }

        /// <summary>
        /// Releases nothing: the view model holds no resources of its own and only references the
        /// device's options object.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
