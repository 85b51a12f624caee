/*
 * Exposes the IP, port, station number and receive timeout of a Modbus Ethernet setup data object,
 * passing every read and write straight through to that object. The data object is fetched from
 * the setup at construction and again whenever the setup reports a new SetupData, and all four
 * fields are then announced. The view reports its validation results through ConnectStatusInvoke,
 * which raises EnableConnect, and IsSetupDataValid sets the warning flags. Dispose removes the
 * setup subscription.
 */
using System;
using System.ComponentModel;

using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;

namespace PelreLin.DranoVel.Communication.UI.Setup
{
    public class EthernetSetupViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Carries the view's latest validation outcome, where true means the field just checked
        /// was accepted.
        /// </summary>
        public event Action<bool> EnableConnect;

        internal void ConnectStatusInvoke(bool isEnable)
        {
            this.EnableConnect?.Invoke(isEnable);
        }

        private IModbusEthernetSetup setup;

        // To detect redundant calls
        private bool disposed;
       
        /// <summary>
        /// These pass-through properties are not watched on the data object, so they are announced
        /// again only by ReloadData.
        /// </summary>
        public string IP
        {
            get => this.SetupData.IP;
            set => this.SetupData.IP = value;
        }

        public int Port
        {
            get => this.SetupData.Port;
            set => this.SetupData.Port = value;
        }

        public byte StationNumber
        {
            get => this.SetupData.StationNumber;
            set => this.SetupData.StationNumber = value;
        }

        public bool IsStationNumberVisible
        {
            get => GetProperty(() => IsStationNumberVisible);
            set => SetProperty(() => IsStationNumberVisible, value);
        }

        public IModbusEthernetSetupData SetupData { get; private set; }

        public bool HasIPWarning { get; private set; }
        public bool HasPortWarning { get; private set; }
        public bool HasStationNumberWarning { get; private set; }

        /// <summary>
        /// Writes the data object and also hands the value to SetProperty, while the getter still
        /// reads from the data object.
        /// </summary>
        public int ReceiveTimeOut
        {
            get { return SetupData.ReceiveTimeOut; }
            set 
            { 
                SetupData.ReceiveTimeOut = value; 
                SetProperty(() => ReceiveTimeOut, value); 
            }
        }

        public EthernetSetupViewModel(IModbusEthernetSetup ethernetSetup)
        {
            this.setup = ethernetSetup;
            this.setup.PropertyChanged += this.Setup_PropertyChanged;
            // Set before ReloadData so the view starts with the station number row shown.
            this.IsStationNumberVisible = true;
            this.ReloadData();

        }

        /// <summary>
        /// The finalizer path only marks the object disposed.
        /// </summary>
        ~EthernetSetupViewModel()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    this.setup.PropertyChanged -= this.Setup_PropertyChanged;
                }

                disposed = true;
            }
        }

        public void ReloadData()
        {
            // Runs from the constructor and whenever the setup swaps its data object, and the old
            // object is simply dropped because nothing was subscribed to it.
            this.SetupData = this.setup.SetupData;
            this.RaisingConfigProperties();
        }

        public bool IsSetupDataValid()
        {
            // All three flags are recomputed on each call, so every warning stays current.
            // Example: port 0 with a dotted IP sets only HasPortWarning.
            HasIPWarning = string.IsNullOrEmpty(SetupData.IP )|| !SetupData.IP.Contains(".");
            HasPortWarning = SetupData.Port == 0;
            HasStationNumberWarning = (SetupData.StationNumber < 0 || SetupData.StationNumber > 255);
            return !HasIPWarning && !HasPortWarning && !HasStationNumberWarning;
        }

        private void RaisingConfigProperties()
        {
            this.RaisePropertyChanged(() => IP);
            this.RaisePropertyChanged(() => Port);
            this.RaisePropertyChanged(() => StationNumber);
            this.RaisePropertyChanged(() => ReceiveTimeOut);
        }
        
        private void Setup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a SetupData swap triggers a reload.
            if (sender != null && e != null && e.PropertyName == nameof(this.setup.SetupData))
            {
                this.ReloadData();
            }
        }
    }
}
