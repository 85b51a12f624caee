/*
 * Presents the serial port settings of a Modbus setup, namely port, station number, baud rate,
 * parity, data bits, stop bits, protocol and receive timeout, and reads and writes them on the
 * setup's data object. Choice lists come from two sources: port names come from the setup and the
 * other options from a spec object, both fetched in ReloadData. The constructor refreshes the port
 * names, subscribes to the setup and loads everything under a loading indicator. Later, a
 * SetupData change reloads only the data object and a SupportedPortNames change only the port
 * list. The data-bit choices depend on the protocol, and IsSetupDataValid sets the warning flags
 * the view shows.
 */
using PelreLin.DranoVel.Communication.Setup.Modbus;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace PelreLin.DranoVel.Communication.UI.Setup
{
    public class SerialPortSetupViewModel : ViewModelBase, IDisposable
    {
        private IModbusSerialPortSetup setup;
        /// <summary>
        /// Replaced only by ReloadData, so a SetupData swap keeps the current spec and its lists.
        /// </summary>
        private IModbusSerialPortSpec spec;
        private bool disposed;

        /// <summary>顯示的設定資料列</summary>
        [Flags]
        public enum SerialPortDisplayOption
        {
            /// <summary>都不顯示</summary>
            None = 0,
            /// <summary>顯示 PortName</summary>
            PortName = 1,
            /// <summary>顯示 StationNumber</summary>
            StationNumber = 2,
            /// <summary>顯示 Baudrate</summary>
            Baudrate = 4,
            /// <summary>顯示 Parity</summary>
            Parity = 8,
            /// <summary>顯示 DataLength</summary>
            DataLength = 16,
            /// <summary>顯示 StopBits</summary>
            StopBits = 32,
            /// <summary>顯示 Protocol</summary>
            Protocol = 64,
            /// <summary>全部顯示</summary>
            All = PortName | StationNumber | Baudrate | Parity | DataLength | StopBits | Protocol //127
        }

        /// <summary>
        /// Holds which rows the view shows, as a combination of SerialPortDisplayOption flags, and
        /// the constructor starts with All.
        /// </summary>
        public SerialPortDisplayOption DisplayOptions
        {
            get { return GetProperty(() => DisplayOptions); }
            set { SetProperty(() => DisplayOptions, value); }
        }

        /// <summary>Port name</summary>
        public string PortName
        {
            set
            {
                this.SetupData.PortName = value;
                // The property is raised by a name string, so renaming it means changing this text
                // too.
                this.RaisePropertyChanged("PortName");
            }
            get
            {
                return this.SetupData.PortName;
            }
        }

        public string[] SupportPortNames
        {
            get
            {
                return setup.SupportedPortNames;
            }
        }

        /// <summary>Station number (slave address)</summary>
        public byte StationNumber
        {
            get
            {
                return this.SetupData.StationNumber;
            }
            // Unlike the other settings, writing the station number raises no change notification
            // here.
            set
            {
                this.SetupData.StationNumber = value;
            }
        }

        /// <summary>Baud rate</summary>
        public int Baudrate
        {
            set
            {
                this.SetupData.Baudrate = value;
                this.RaisePropertyChanged("Baudrate");
            }
            get
            {
                return this.SetupData.Baudrate;
            }
        }

        public int[] SupportBaudrates
        {
            get
            {
                return spec.SupportedBaudrates;
            }
        }

        /// <summary>Data length</summary>
        public int DataBits
        {
            set
            {
                this.SetupData.DataBits = value;
                this.RaisePropertyChanged("DataBits");
            }
            get
            {
                return this.SetupData.DataBits;
            }
        }

        public int[] SupportDataBits
        {
            get
            {
                // Example: for Modbus_RTU or Modbus_TCP, reading this also writes DataBits = 8 to
                // the data object and raises DataBits, so a stored 7 becomes 8; other protocols
                // offer 7 and 8 and leave DataBits alone.
                if ((Protocol == ProtocolType.Modbus_RTU) ||
                    (Protocol == ProtocolType.Modbus_TCP))
                {
                    DataBits = 8;
                    return new int[] { 8 };
                }
                else
                {
                    return new int[] { 7, 8 };
                }
            }
        }

        /// <summary>Stop bits</summary>
        public System.IO.Ports.StopBits StopBits
        {
            set
            {
                this.SetupData.StopBits = value;
                this.RaisePropertyChanged("StopBits");
            }
            get
            {
                return this.SetupData.StopBits;
            }
        }

        /// <summary>
        /// Pairs a stop-bits value with the text a choice list shows for it.
        /// </summary>
        public class StopBitItem
        {
            public System.IO.Ports.StopBits Value { set; get; }

            public string DisplayValue
            {
                get
                {
                    // Shows the enum's numeric value, so One shows as 1 and Two as 2.
                    return ((int)this.Value).ToString();
                }
            }
        }

        public ObservableCollection<StopBitItem> SupportStopBits
        {
            get
            {
                // A new collection is built on every read, and a null spec list gives an empty
                // one.
                var result = new ObservableCollection<StopBitItem>();
                if (this.spec.SupportedStopBits != null)
                {
                    foreach (var supportStopBit in this.spec.SupportedStopBits)
                    {
                        var item = new StopBitItem();
                        item.Value = supportStopBit;
                        result.Add(item);
                    }
                }
                return result;
            }
        }

        /// <summary>Parity</summary>
        public System.IO.Ports.Parity Parity
        {
            set
            {
                this.SetupData.Parity = value;
                this.RaisePropertyChanged("Parity");
            }
            get
            {
                return this.SetupData.Parity;
            }
        }

        public IModbusSerialPortSetupData SetupData { private set; get; }

        public class ParityItem
        {
            public System.IO.Ports.Parity Value { set; get; }

            public string DisplayValue
            {
                get
                {
                    // None, Odd and Even show as n, o and e, and any other parity, such as Mark or
                    // Space, shows as empty text.
                    switch (this.Value)
                    {
                        case System.IO.Ports.Parity.None:
                            return "n";
                        case System.IO.Ports.Parity.Odd:
                            return "o";
                        case System.IO.Ports.Parity.Even:
                            return "e";
                        default:
                            return "";
                    }
                }
            }
        }

        public ObservableCollection<ParityItem> SupportParitys
        {
            get
            {
                // A new collection is built on every read, and a null spec list gives an empty
                // one.
                var result = new ObservableCollection<ParityItem>();
                if (this.spec.SupportedParitys != null)
                {
                    foreach (var supportParity in this.spec.SupportedParitys)
                    {
                        var item = new ParityItem();
                        item.Value = supportParity;
                        result.Add(item);
                    }
                }
                return result;
            }
        }

        public ProtocolType Protocol
        {
            set
            {
                this.SetupData.Protocol = value;
                // SupportDataBits is announced before DataBits, so a binding that reads the list,
                // which may force 8 bits, then reads the updated DataBits.
                this.RaisePropertyChanged(() => Protocol);
                this.RaisePropertyChanged(() => SupportDataBits);
                this.RaisePropertyChanged(() => DataBits);
            }
            get
            {
                return this.SetupData.Protocol;
            }
        }

        public bool HasPortNameWarning { private set; get; }

        public bool HasStationNumberWarning { private set; get; }

        public int ReceiveTimeOut
        {
            get
            {
                return this.SetupData.ReceiveTimeOut;
            }

            set
            {
                this.SetupData.ReceiveTimeOut = value;
                // Writes the data object and also hands the value to SetProperty, while the getter
                // still reads from the data object.
                this.SetProperty(() => ReceiveTimeOut, value);
            }
        }

        /// <summary>
        /// Raised by ConnectStatusInvoke with the view's latest validation result.
        /// </summary>
        public event Action<bool> enableConnect;

        internal void ConnectStatusInvoke(bool isEnable)
        {
            this.enableConnect?.Invoke(isEnable);
        }

        public SerialPortSetupViewModel(IModbusSerialPortSetup serialPortSetup)
        {
            // The loading indicator spans the port name refresh and the initial load, both of
            // which finish before the constructor returns.
            UIFrameworkManager.LoadingDecoratorManager.Start(LoadState.OnceLoad, null);
            this.setup = serialPortSetup;
            // Port names are refreshed before subscribing, and ReloadData announces
            // SupportPortNames afterwards either way.
            this.setup.ReloadSupportedPortNames();
            this.setup.PropertyChanged += Setup_PropertyChanged;
            this.DisplayOptions = SerialPortDisplayOption.All;
            this.ReloadData();
            UIFrameworkManager.LoadingDecoratorManager.Stop();
        }

        /// <summary>Destructor</summary>
        [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
        ~SerialPortSetupViewModel()
        {
            // The finalizer path only sets the disposed flag.
            Dispose(false);
        }

        /// <summary>Release all resources.</summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Release all resources.</summary>
        /// <param name="disposing">Indicated if managed objects should be disposed or not.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // The setup handler is removed only when this is called from Dispose().
                if (disposing)
                {
                    // de-register event handlers
                    this.setup.PropertyChanged -= Setup_PropertyChanged;
                }

                // Indicate Dispose() has been finished
                this.disposed = true;
            }
        }

        public void ReloadData()
        {
            // The spec is taken first and its lists announced; ReloadSetupData then announces
            // SupportDataBits again once the data object holds the protocol.
            this.spec = this.setup.Spec;
            RaisingSpecProperties();
            ReloadSetupData();
        }

        private void ReloadSetupData()
        {
            // Swaps only the data object and keeps the spec, and it runs when the setup reports a
            // new SetupData.
            this.SetupData = setup.SetupData;
            RaisingSetupDataProperties();
        }

        /// <summary>
        /// Both flags are recomputed on every call. Example: port name COM3 with supported names
        /// COM1 and COM2 sets HasPortNameWarning, because an exact, case-sensitive match is
        /// required.
        /// </summary>
        public bool IsSetupDataValid()
        {
            // Port names warning
            if (String.IsNullOrEmpty(this.SetupData.PortName) || !Array.Exists(this.SupportPortNames, element => element == this.PortName))
                this.HasPortNameWarning = true;
            else
                this.HasPortNameWarning = false;

            // Station number warning
            if (this.SetupData.StationNumber < 0 || this.SetupData.StationNumber > 255)
                this.HasStationNumberWarning = true;
            else
                this.HasStationNumberWarning = false;

            return !this.HasPortNameWarning && !this.HasStationNumberWarning;
        }

        private void RaisingSpecProperties()
        {
            this.RaisePropertyChanged(() => SupportPortNames);
            this.RaisePropertyChanged(() => SupportBaudrates);
            this.RaisePropertyChanged(() => SupportParitys);
            this.RaisePropertyChanged(() => SupportDataBits);
            this.RaisePropertyChanged(() => SupportStopBits);
        }

        private void RaisingSetupDataProperties()
        {
            // Protocol is announced before SupportDataBits and DataBits for the same reason as in
            // the Protocol setter.
            this.RaisePropertyChanged(() => PortName);
            this.RaisePropertyChanged(() => StationNumber);
            this.RaisePropertyChanged(() => Baudrate);
            this.RaisePropertyChanged(() => Parity);
            this.RaisePropertyChanged(() => StopBits);
            this.RaisePropertyChanged(() => Protocol);
            this.RaisePropertyChanged(() => SupportDataBits);
            this.RaisePropertyChanged(() => DataBits);
            this.RaisePropertyChanged(() => ReceiveTimeOut);
        }

        private void Setup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The two names are checked separately as strings, so a single notice can match at
            // most one branch.
            if ((sender != null) && (e != null))
            {
                if (e.PropertyName == "SetupData")
                {
                    ReloadSetupData();
                }
                if (e.PropertyName == "SupportedPortNames")
                    this.RaisePropertyChanged(() => SupportPortNames);
            }
        }
    }
}
