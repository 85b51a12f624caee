/*
 * Edits the driver, station number and IP settings held in a setup data object taken from the
 * setup passed to the constructor. Three subscriptions keep the screen current: the setup's
 * PropertyChanged swaps in a new data object, that object's PropertyChanged relays field changes,
 * and the helper's DriverInfoChanged refreshes the driver and IP lists. Whenever the driver
 * changes, the IP choice is checked against the helper's list for that driver and moved to its
 * first entry if that list no longer offers it. IsSetupDataValid sets the warning flags the view
 * reads, and Dispose removes all three subscriptions.
 */
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.Setup.Commgr;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.ComponentModel;
using System.Linq;

namespace PelreLin.DranoVel.Communication.UI.Setup
{
    public class CommgrSetupViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Raised by ConnectStatusInvoke, which the view's station number validation calls with its
        /// latest result.
        /// </summary>
        public event Action<bool> enableConnect;

        internal void ConnectStatusInvoke(bool isEnable)
        {
            this.enableConnect?.Invoke(isEnable);
        }

        private ICommgrHelper commgrHelper;

        private IModbusCommgrSetup setup;

        // To detect redundant calls
        private bool disposed;

        /// <summary>
        /// Replaced only by ReloadData, which also moves the PropertyChanged subscription to the
        /// new object.
        /// </summary>
        public IModbusCommgrSetupData SetupData { get; private set; }

        public string CurrentDriverName
        {
            get => SetupData.DriverName;
            // Writes straight to the data object, then refreshes every property that depends on
            // the driver, which may also choose a new IP.
            set
            {
                SetupData.DriverName = value;
                this.RaisingDriverNameChangedProperties();
            }
        }

        /// <summary>
        /// Read from the helper on every access, and CommgrHelper_DriverInfoChanged announces when
        /// it may have changed.
        /// </summary>
        public string[] SupportedDriverNames => this.commgrHelper.DriverNames;

        public int StationNumber
        {
            get => SetupData.StationNumber;
            set => SetupData.StationNumber = value;
        }

        public bool IsStationNumberVisible
        {
            get => GetProperty(() => IsStationNumberVisible);
            set => SetProperty(() => IsStationNumberVisible, value);
        }

        public bool IsEthernetConfigVisible
        {
            get
            {
                // With no driver selected the Ethernet section stays hidden and the helper is not
                // asked.
                if (this.CurrentDriverName == null)
                {
                    return false;
                }
                return commgrHelper.IsEthernetDriver(this.CurrentDriverName);
            }
        }

        public string CurrentIPAddress
        {
            get => SetupData.CompleteIP;
            set => SetupData.CompleteIP = value;
        }

        public string[] SupportedIPAddress
        {
            get
            {
                // When no driver is selected this returns an empty array rather than null.
                if (this.CurrentDriverName == null)
                {
                    return new string[0];
                }
                else
                {
                    string[] completeIP;
                    // The helper fills the array for the given driver, and whatever it returns,
                    // null included, is passed on; IsSetupDataValid and
                    // RaisingDriverNameChangedProperties both check for null.
                    commgrHelper.CompleteIPGroup(CurrentDriverName, out completeIP);
                    return completeIP;
                }
            }
        }

        public bool HasDriverNameWarning { get; private set; }
        public bool HasStationNumberWarning { get; private set; }
        public bool HasCompleteIPWarning { get; private set; }
        public bool IsCOMMGRSettingEnable { get; private set; }

        public CommgrSetupViewModel(IModbusCommgrSetup commgrSetup)
        {
            this.setup = commgrSetup;
            this.setup.PropertyChanged += this.Setup_PropertyChanged;

            this.commgrHelper = this.setup.CommgrHelper;
            this.commgrHelper.DriverInfoChanged += this.CommgrHelper_DriverInfoChanged;

            // These are set before ReloadData so the first round of notifications already sees
            // them.
            this.IsStationNumberVisible = true;
            this.IsCOMMGRSettingEnable = true;

            this.ReloadData();
        }

        /// <summary>
        /// The finalizer path only marks the object disposed; handlers are removed only on the
        /// Dispose() path.
        /// </summary>
        ~CommgrSetupViewModel()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.setup.PropertyChanged -= this.Setup_PropertyChanged;
                    this.commgrHelper.DriverInfoChanged -= this.CommgrHelper_DriverInfoChanged;
                    // Unhooks whichever data object ReloadData attached last.
                    if (this.SetupData != null)
                    {
                        this.SetupData.PropertyChanged -= this.SetupData_PropertyChanged;
                    }
                }

                this.disposed = true;
            }
        }

        public void ReloadData()
        {
            // Unhooking the old object first keeps a replaced data object from still pushing
            // changes into this view model.
            if (this.SetupData != null)
            {
                this.SetupData.PropertyChanged -= this.SetupData_PropertyChanged;
            }
            this.SetupData = this.setup.SetupData;
            this.SetupData.PropertyChanged += this.SetupData_PropertyChanged;
            this.RaisingConfigProperties();
        }

        /// <summary>
        /// The property has a private setter that raises nothing, so this method announces the
        /// change itself.
        /// </summary>
        public void SetIsCOMMGRSettingEnable(bool isCOMMGRSettingEnable)
        {
            this.IsCOMMGRSettingEnable = isCOMMGRSettingEnable;
            RaisePropertyChanged(() => IsCOMMGRSettingEnable);
        }

        public bool IsSetupDataValid()
        {
            // The driver check runs first, and when it fails the method returns at once, so the
            // station and IP warnings keep their earlier values.
            HasDriverNameWarning = string.IsNullOrEmpty(SetupData.DriverName) || !this.commgrHelper.HasDriver(SetupData.DriverName);
            if (HasDriverNameWarning)
            {
                return false;
            }

            // With the setting disabled and no bypass, the data counts as invalid without any
            // warning flag being set.
            if (!this.IsCOMMGRSettingEnable && !this.SetupData.EnableBypass)
            {
                return false;
            }

            HasStationNumberWarning = SetupData.StationNumber < 0 || SetupData.StationNumber > 255;
            HasCompleteIPWarning = false;
            // Only Ethernet drivers need an IP. Example: a value without a dot is flagged at once,
            // and a dotted value still fails unless it exactly equals one entry the helper lists
            // for this driver.
            if(this.commgrHelper.IsEthernetDriver(SetupData.DriverName))
            {
                if (string.IsNullOrEmpty(SetupData.CompleteIP) || !SetupData.CompleteIP.Contains("."))
                {
                    HasCompleteIPWarning = true;
                }
                else if (this.SupportedIPAddress == null || !this.SupportedIPAddress.Any(ip => ip.Equals(this.SetupData.CompleteIP)))
                {
                    HasCompleteIPWarning = true;
                }
            }
            
            return !HasDriverNameWarning && !HasStationNumberWarning && !HasCompleteIPWarning;
        }

        /// <summary>
        /// Announces every bound setting after a data object swap; SupportedDriverNames is left out
        /// because it comes from the helper.
        /// </summary>
        private void RaisingConfigProperties()
        {
            this.RaisePropertyChanged(() => CurrentDriverName);
            this.RaisePropertyChanged(() => IsEthernetConfigVisible);
            this.RaisePropertyChanged(() => StationNumber);
            this.RaisePropertyChanged(() => SupportedIPAddress);
            this.RaisePropertyChanged(() => CurrentIPAddress);
        }

        private void RaisingDriverNameChangedProperties()
        {
            this.RaisePropertyChanged(() => CurrentDriverName);
            this.RaisePropertyChanged(() => IsEthernetConfigVisible);
            // The IP list and the IP choice matter only for Ethernet drivers.
            if (this.IsEthernetConfigVisible)
            {
                this.RaisePropertyChanged(() => SupportedIPAddress);
                // Example: with the list [A, B] and a current IP of C or null, the choice moves to
                // A, while a current B stays; a null or empty list leaves the IP as it is.
                if (SupportedIPAddress != null && SupportedIPAddress.Length > 0)
                {
                    if (this.CurrentIPAddress != null)
                    {
                        if (Array.Exists(this.SupportedIPAddress, (element) => element == this.CurrentIPAddress) == false)
                        {
                            this.CurrentIPAddress = this.SupportedIPAddress[0];
                        }
                    }
                    else
                    {
                        this.CurrentIPAddress = this.SupportedIPAddress[0];
                    }

                }
                this.RaisePropertyChanged(() => CurrentIPAddress);
            }
            else
            {
                // A non-Ethernet driver carries an empty IP, and this path raises no
                // CurrentIPAddress change.
                this.CurrentIPAddress = string.Empty;
            }
        }

        /// <summary>
        /// New driver data can change both the driver list and the IPs offered for the selected
        /// driver.
        /// </summary>
        private void CommgrHelper_DriverInfoChanged(object sender, EventArgs e)
        {
            this.RaisePropertyChanged(() => SupportedDriverNames);
            this.RaisingDriverNameChangedProperties();
        }

        private void Setup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a swap of the whole data object triggers a reload, and other setup changes are
            // ignored.
            if (sender != null && e != null && e.PropertyName == nameof(this.setup.SetupData))
            {
                this.ReloadData();
            }
        }

        private void SetupData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Maps the data object's property names to this view model's names: CompleteIP is
            // shown as CurrentIPAddress, and a DriverName change runs the full driver refresh.
            if (sender != null && e != null)
            {
                if (e.PropertyName == nameof(this.SetupData.StationNumber))
                {
                    this.RaisePropertyChanged(() => this.StationNumber);
                }
                else if (e.PropertyName == nameof(this.SetupData.CompleteIP))
                {
                    this.RaisePropertyChanged(() => this.CurrentIPAddress);
                }
                else if (e.PropertyName == nameof(this.SetupData.DriverName))
                {
                    RaisingDriverNameChangedProperties();
                }
            }
        }
    }
}
