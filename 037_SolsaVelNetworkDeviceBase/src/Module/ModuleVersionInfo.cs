/*
 * Holds a module's firmware, slot, hardware, serial and MAC strings as observable properties, plus
 * a flag for comparing firmware against the DDF version. Each string setter returns early when the
 * value is equal, so listeners see a change only when the text really differs. The constructor
 * fills every string with the offline placeholders. OfflineVersion and OnlineVersion later switch
 * the whole set between localized offline texts and fixed dash patterns.
 */
using SolsaVel.Common.Utility;
using SolsaVel.Language;

namespace SolsaVel.Network.DeviceBase.Module
{
    public sealed class ModuleVersionInfo : PropertyObservable
    {
        #region Field

        private string _firmwareVersion;
        private string _slot1Version;
        private string _slot2Version;
        private string _hardwareVersion;
        private string _serialNumber;
        private string _macAddress;
        private bool _compareFirmwareAndDdfVersionOnCommunication;

        #endregion

        #region Constructor

        public ModuleVersionInfo()
        {
            // The placeholders go through the property setters, so each one raises its change
            // notification. The flag is then written straight to its field, so it starts true
            // without a notification.
            OfflineVersion();
            _compareFirmwareAndDdfVersionOnCommunication = true;
        }

        #endregion

        #region Property

        public string FirmwareVersion
        {
            get { return _firmwareVersion; }
            set
            {
                // Strings are compared by value, so assigning the same text again (for example,
                // calling OfflineVersion twice) raises nothing.
                if (_firmwareVersion == value)
                {
                    return;
                }

                _firmwareVersion = value;
                OnPropertyChanged(nameof(FirmwareVersion));
            }
        }

        public string Slot1Version
        {
            get { return _slot1Version; }
            set
            {
                if (_slot1Version == value)
                {
                    return;
                }

                _slot1Version = value;
                OnPropertyChanged(nameof(Slot1Version));
            }
        }

        public string Slot2Version
        {
            get { return _slot2Version; }
            set
            {
                if (_slot2Version == value)
                {
                    return;
                }

                _slot2Version = value;
                OnPropertyChanged(nameof(Slot2Version));
            }
        }

        public string HardwareVersion
        {
            get { return _hardwareVersion; }
            set
            {
                if (_hardwareVersion == value)
                {
                    return;
                }

                _hardwareVersion = value;
                OnPropertyChanged(nameof(HardwareVersion));
            }
        }

        public string SerialNumber
        {
            get { return _serialNumber; }
            set
            {
                if (_serialNumber == value)
                {
                    return;
                }

                _serialNumber = value;
                OnPropertyChanged(nameof(SerialNumber));
            }
        }

        public string MacAddress
        {
            get { return _macAddress; }
            set
            {
                if (_macAddress == value)
                {
                    return;
                }

                _macAddress = value;
                OnPropertyChanged(nameof(MacAddress));
            }
        }

        /// <summary>
        /// Unlike the string properties, this setter has no equality check, so assigning the
        /// current value still raises a notification.
        /// </summary>
        public bool CompareFirmwareAndDdfVersion
        {
            get { return _compareFirmwareAndDdfVersionOnCommunication; }
            set
            {
                _compareFirmwareAndDdfVersionOnCommunication = value;
                OnPropertyChanged(nameof(CompareFirmwareAndDdfVersion));
            }
        }
        #endregion

        #region Method

        /// <summary>
        /// Slot and firmware versions share one offline text, while hardware, serial and MAC each
        /// take their own localized text from UserInterface.
        /// </summary>
        public void OfflineVersion()
        {
            Slot1Version = UserInterface.FirmwareVersionTextWhenOffline;
            Slot2Version = UserInterface.FirmwareVersionTextWhenOffline;
            FirmwareVersion = UserInterface.FirmwareVersionTextWhenOffline;
            HardwareVersion = UserInterface.HardwareVersionTextWhenOffline;
            SerialNumber = UserInterface.SerialNumberTextWhenOffline;
            MacAddress = UserInterface.MacAddressTextWhenOffline;
        }

        /// <summary>
        /// The dash patterns follow the display shape of each field: three groups for slot and
        /// firmware, four for hardware and six colon-separated groups for MAC. The serial number is
        /// cleared to empty.
        /// </summary>
        public void OnlineVersion()
        {
            Slot1Version = "-- . -- . --";
            Slot2Version = "-- . -- . --";
            FirmwareVersion = "-- . -- . --";
            HardwareVersion ="-- . -- . -- . --";
            SerialNumber = string.Empty;
            MacAddress = "-- : -- : -- : -- : -- : --";
        }
        #endregion
    }
}
