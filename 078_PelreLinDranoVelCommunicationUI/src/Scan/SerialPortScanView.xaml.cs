/*
 * A WPF control shows a view model that scans for a device over a serial port and reports the
 * outcome as status flags and a status message. The view model builds a scanner for a product
 * class, wraps the scanner's setup in a SerialPortSetupViewModel and watches that editor's
 * property changes. Starting detection copies the editor's current values into setup data,
 * subscribes ScanFinished for that scan and marks detection active. ScanFinished unsubscribes,
 * keeps a clone of the detected settings on success, raises the finished event unless the scan was
 * canceled, and shows the result. After a successful detection, a later edit to any compared
 * setting other than station number clears the stored settings, shows a canceled result and raises
 * CommSettingHasBeenChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Communication.Application;
using System.Windows.Threading;
using PelreLin.DranoVel.Communication.Setup.Modbus;
using System.Windows.Controls.Primitives;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Linq.Expressions;
using PelreLin.DranoVel.Communication.UI.Setup;

namespace PelreLin.DranoVel.Communication.UI.Scan
{
    /// <summary>
    /// Interaction logic for SerialPortScanView.xaml
    /// </summary>
    public partial class SerialPortScanView : UserControl
    {
        public SerialPortScanView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so InitializeComponent runs before the
        /// DataContext is assigned.
        /// </summary>
        public SerialPortScanView(SerialPortScanViewModel viewmodel) : this()
        {
            this.DataContext = viewmodel;
        }
    }

    public class SerialPortScanViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Auto detect function for serial port communication.
        /// It is same as connection status UI, you can turn off it and do set up by yourself.
        /// </summary>
        #region Local Variables

        private bool disposed = false;
        /// <summary>
        /// Created in Initial for the given product class; its Setup object backs the settings
        /// editor, and its OnScanFinished event is subscribed once per scan.
        /// </summary>
        private SerialPortScan SerialPortScanner;
        #endregion
        /// <summary>
        /// Reference settings from the last successful scan, set only in ScanFinished; while null,
        /// edits in the settings editor raise nothing.
        /// </summary>
        private IModbusSerialPortSetupData DetectedCommSetupData;

        #region Public Properties

        /// <summary>
        /// Settings editor whose PropertyChanged is handled until Dispose(true) detaches it.
        /// </summary>
        public SerialPortSetupViewModel SerialPortViewModel
        {
            get { return GetProperty(() => SerialPortViewModel); }
            protected set { SetProperty(() => SerialPortViewModel, value); }
        }

        /// <summary>
        /// Set only through DisaplayResultStatus, so it always equals ShowMatched.
        /// </summary>
        public bool IsConnected
        {
            get { return GetProperty(() => IsConnected); }
            protected set { SetProperty(() => IsConnected, value); }
        }

        public bool IsEnableBuiltInDetectButton
        {
            get { return GetProperty(() => IsEnableBuiltInDetectButton); }
            protected set { SetProperty(() => IsEnableBuiltInDetectButton, value); }
        }

        public bool IsAutoDetecting
        {
            get { return GetProperty(() => IsAutoDetecting); }
            set { SetProperty(() => IsAutoDetecting, value); }
        }

        /// <summary>
        /// Computed from IsAutoDetecting and never stored, so it raises no change notice by itself;
        /// OnAutoDetectStart and ScanFinished raise it explicitly after detection turns on or off.
        /// </summary>
        public bool AllowUserModify
        {
            get
            {
                if (this.IsAutoDetecting)
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// ShowMatched and ShowNotFound are written together in DisaplayResultStatus and always
        /// hold opposite values.
        /// </summary>
        public bool ShowMatched
        {
            get { return GetProperty(() => ShowMatched); }
            private set { SetProperty(() => ShowMatched, value); }
        }

        public bool ShowNotFound
        {
            get { return GetProperty(() => ShowNotFound); }
            private set { SetProperty(() => ShowNotFound, value); }
        }

        public bool ShowNotMatched
        {
            get { return GetProperty(() => ShowNotMatched); }
            private set { SetProperty(() => ShowNotMatched, value); }
        }

        /// <summary>
        /// Status text for the scan: "device not found" while scanning, then the outcome chosen in
        /// DisaplayResult.
        /// </summary>
        public string MessageRow1
        {
            get { return GetProperty(() => MessageRow1); }
            protected set { SetProperty(() => MessageRow1, value); }
        }

        public string MessageRow2
        {
            get { return GetProperty(() => MessageRow2); }
            protected set { SetProperty(() => MessageRow2, value); }
        }

        public string MessageRow3
        {
            get { return GetProperty(() => MessageRow3); }
            protected set { SetProperty(() => MessageRow3, value); }
        }

        public string MessageRow4
        {
            get { return GetProperty(() => MessageRow4); }
            protected set { SetProperty(() => MessageRow4, value); }
        }

        #endregion

        #region Event Handler
        public event Action OnAutoDetectStartEvent;
        /// <summary>
        /// Raised with the scan result and device information when a scan ends, except when its
        /// error is Cancel.
        /// </summary>
        public event Action<bool, DeviceInformation> OnAutoDetectFinishedEvent;
        /// <summary>
        /// Raised with true when the user changes settings after a successful detection.
        /// </summary>
        public event Action<bool> CommSettingHasBeenChanged;
        #endregion

        #region Constructor
        /// <summary>
        /// Initial is virtual, so an override in a derived class runs before that class's own
        /// constructor body.
        /// </summary>
        public SerialPortScanViewModel(int productClass, bool enableBuiltInDectectButton = true)
        {
            Initial(productClass, enableBuiltInDectectButton);
        }

        #endregion

        #region Initialization
        /// <summary>
        /// The settings editor must exist before its PropertyChanged can be subscribed, and
        /// DetectedCommSetupData starts null so nothing is compared until a scan succeeds.
        /// </summary>
        protected virtual void Initial(int productClass, bool enableBuiltInDectectButton = true)
        {
            this.IsEnableBuiltInDetectButton = enableBuiltInDectectButton;
            this.IsAutoDetecting = false;
            this.ShowNotMatched = false;
            // Starts in the not-found state: ShowNotFound true, ShowMatched and IsConnected false.
            this.DisaplayResultStatus(false);
            this.SerialPortScanner = new SerialPortScan(productClass);
            IModbusSerialPortSetup setup = this.SerialPortScanner.Setup;
            this.SerialPortViewModel = new SerialPortSetupViewModel(setup);
            // Display options are flags combined with bitwise OR, so the editor shows all six of
            // these fields.
            this.SerialPortViewModel.DisplayOptions = SerialPortSetupViewModel.SerialPortDisplayOption.PortName |
                                                        SerialPortSetupViewModel.SerialPortDisplayOption.Baudrate |
                                                        SerialPortSetupViewModel.SerialPortDisplayOption.Parity |
                                                        SerialPortSetupViewModel.SerialPortDisplayOption.DataLength |
                                                        SerialPortSetupViewModel.SerialPortDisplayOption.StopBits |
                                                        SerialPortSetupViewModel.SerialPortDisplayOption.Protocol;

            // Detached again in Dispose(true).
            this.SerialPortViewModel.PropertyChanged += SerialPortViewModel_PropertyChanged;
            this.DetectedCommSetupData = null;
            this.MessageRow1 = string.Empty;
            this.MessageRow2 = string.Empty;
            this.MessageRow3 = string.Empty;
            this.MessageRow4 = string.Empty;
        }

        private void SerialPortViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            bool settingChanged = false;
            // With no detected settings there is nothing to compare, so the change counts as no
            // change.
            if (this.DetectedCommSetupData != null)
                settingChanged = CommSetupDataHasChanged(ignoreStationID: true);

            if (settingChanged)
            {
                // Cleared first, so further edits stay silent until the next successful scan
                // stores new settings.
                this.DetectedCommSetupData = null;

                // Cancel selects the canceled message and resets the flags to not found.
                this.DisaplayResult(false, SerialPortScanErrors.Cancel);
                if (CommSettingHasBeenChanged != null)
                    CommSettingHasBeenChanged(true);
            }
        }
        #endregion

        #region IDisposable Support
        // Use C# destructor syntax for finalization code.
        ~SerialPortScanViewModel() { Dispose(false); }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs its body only once; the finalizer passes false and so does not touch the settings
        /// editor.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Removes the handler, so the settings editor no longer refers to this view
                    // model.
                    this.SerialPortViewModel.PropertyChanged -= this.SerialPortViewModel_PropertyChanged;
                }

                disposed = true;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Raises the start event, then shows "device not found" with the flags reset before the
        /// scan result arrives.
        /// </summary>
        public void OnAutoDetectStart()
        {
            if (this.OnAutoDetectStartEvent != null)
                this.OnAutoDetectStartEvent();

            this.DisaplayResultStatus(false);
            this.MessageRow1 = UIFrameworkManager.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_FOUND");

            // Snapshot of the editor's current values, station number included, handed to the
            // scanner.
            ModbusSerialPortSetupData setupData = new ModbusSerialPortSetupData(
                this.SerialPortViewModel.Baudrate, this.SerialPortViewModel.Parity,
                this.SerialPortViewModel.DataBits, this.SerialPortViewModel.StopBits,
                this.SerialPortViewModel.StationNumber, this.SerialPortViewModel.PortName, this.SerialPortViewModel.Protocol);

            // ScanFinished removes this handler again, so each start subscribes it for one result.
            this.SerialPortScanner.OnScanFinished += ScanFinished;
            this.SerialPortScanner.StartScan(setupData);
            TurnOnDetection();

            this.RaisePropertyChanged(() => this.AllowUserModify);
        }

        /// <summary>
        /// Only asks the scanner to stop; flags and messages change only when ScanFinished runs.
        /// </summary>
        public void OnAutoDetectStop()
        {
            this.SerialPortScanner.StopScan();
        }

        public void DisplayDeviceType(string deviceType)
        {
            this.MessageRow2 = deviceType;
        }

        /// <summary>
        /// Writes IsAutoDetecting only when its value differs; TurnOffDetection mirrors this.
        /// </summary>
        private void TurnOnDetection()
        {
            if (!this.IsAutoDetecting)
            {
                this.IsAutoDetecting = true;
            }
        }

        private void TurnOffDetection()
        {
            if (this.IsAutoDetecting)
            {
                this.IsAutoDetecting = false;
            }
        }

        /// <summary>
        /// Called by the scanner when a scan ends; the same path handles success, failure and
        /// cancel.
        /// </summary>
        private void ScanFinished(bool result, SerialPortScanErrors error, DeviceInformation deviceInfo)
        {
            this.SerialPortScanner.OnScanFinished -= ScanFinished;

            // A clone of the detected settings becomes the reference that CommSetupDataHasChanged
            // compares against.
            if (result && deviceInfo != null && deviceInfo.CommunicationSetupData != null)
                this.DetectedCommSetupData = (deviceInfo.CommunicationSetupData as ModbusSerialPortSetupData).Clone();
            else
                this.DetectedCommSetupData = null;

            // A canceled scan still turns detection off and updates the message, but raises no
            // finished event.
            if (error != SerialPortScanErrors.Cancel)
            {
                if (this.OnAutoDetectFinishedEvent != null)
                    this.OnAutoDetectFinishedEvent(result, deviceInfo);
            }

            // Detection is turned off and AllowUserModify refreshed before the result message is
            // shown.
            TurnOffDetection();
            this.RaisePropertyChanged(() => this.AllowUserModify);
            DisaplayResult(result, error);
        }

        private void DisaplayResultStatus(bool hasDetected)
        {
            this.ShowNotFound = !hasDetected;
            this.ShowMatched = hasDetected;
            this.IsConnected = hasDetected;
        }

        /// <summary>
        /// A true result wins over any error. For example, result false with UnPlug gives
        /// ShowNotFound true and the cable message, and errors without a branch fall back to
        /// "device not found".
        /// </summary>
        private void DisaplayResult(bool result, SerialPortScanErrors error)
        {
            this.DisaplayResultStatus(result);

            if (result)
            {
                this.MessageRow1 = UIFrameworkManager.LanguageManager.GetString("BOP_SUCCESSFUL");
            }
            else if (error == SerialPortScanErrors.Cancel)
            {
                this.MessageRow1 = UIFrameworkManager.LanguageManager.GetString("BOP_Cancel");
            }
            else if (error == SerialPortScanErrors.UnPlug)
            {
                this.MessageRow1 = UIFrameworkManager.LanguageManager.GetString("COM_COMMUNICATION_CABLE_BROKEN_ERROR");
            }
            else if (error == SerialPortScanErrors.AccessDeny)
            {
                this.MessageRow1 = UIFrameworkManager.LanguageManager.GetString("COM_COM_PORT_CONNECTED_WARNING");
            }
            else
            {
                this.MessageRow1 = UIFrameworkManager.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_FOUND");
            }
        }

        private void ResetResultMessages()
        {
            this.MessageRow1 = string.Empty;
        }

        /// <summary>
        /// Compares seven fields of the editor's SetupData with the detected settings,
        /// ReceiveTimeOut among them. Station number is compared only when the others match and
        /// ignoreStationID is false. For example, with only the station number differing (1 against
        /// 2), true for ignoreStationID returns false and false returns true.
        /// </summary>
        private bool CommSetupDataHasChanged(bool ignoreStationID = false)
        {
            bool bChangeFlag = false;
            // Without a successful scan there is no reference, so nothing counts as changed.
            if (this.DetectedCommSetupData == null)
                return false;

            if (this.SerialPortViewModel.SetupData.Baudrate != this.DetectedCommSetupData.Baudrate ||
                this.SerialPortViewModel.SetupData.DataBits != this.DetectedCommSetupData.DataBits ||
                this.SerialPortViewModel.SetupData.Parity != this.DetectedCommSetupData.Parity ||
                this.SerialPortViewModel.SetupData.PortName != this.DetectedCommSetupData.PortName ||
                this.SerialPortViewModel.SetupData.Protocol != this.DetectedCommSetupData.Protocol ||
                this.SerialPortViewModel.SetupData.ReceiveTimeOut != this.DetectedCommSetupData.ReceiveTimeOut ||
                this.SerialPortViewModel.SetupData.StopBits != this.DetectedCommSetupData.StopBits)
            {
                bChangeFlag = true;
            }
            else
                bChangeFlag = false;

            if (ignoreStationID)
                return bChangeFlag;

            else if (!bChangeFlag)
            {
                bChangeFlag = (this.SerialPortViewModel.SetupData.StationNumber != this.DetectedCommSetupData.StationNumber ? true : false);                
            }

            return bChangeFlag;
        }
        #endregion
    }
}
