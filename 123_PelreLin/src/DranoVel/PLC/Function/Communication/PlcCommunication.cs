using ThreadState = System.Threading.ThreadState;
using CommgrDriverType = PelreLin.DranoVel.Communication.Commgr.CommgrDriverType;
using PelreLin.DranoVel.Communication.Application;
using PelreLin.DranoVel.Communication.AsCommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Connector;
using PelreLin.DranoVel.Communication.Driver;
using PelreLin.DranoVel.Communication.Protocol.EthenetIP;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.Setup.Commgr;
using PelreLin.DranoVel.BribeLor.Modules.Solution;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Plc.Function.Communication;
using PelreLin.DranoVel.Plc.Function.Communication.Spec;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System;
using ConnectorInterfaceType = PelreLin.DranoVel.ProjectFile.Latest.ConnectorInterfaceType;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using DIMessageBox = PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService;

namespace PelreLin.DranoVel.PLC.Function.Communication
{
    /// <summary>
    /// Implementation of software module IDeviceCommunication interface , it will be instance in product class that install software module.
    /// </summary>
    public class PlcCommunication : DeviceCommunicationBase, IPlcCommunication, IDisposable, IProcessManagerConfiguration, IEthernetIPScan, PelreLin.DranoVel.Product.Function.IToolNode
    {
        /// <summary>
        /// tree node name
        /// </summary>
        public new const string NODE_NAME = "PLCCommunication";

        // IToolNode (123 G4): the device keeps its communication among its tool nodes under NODE_NAME, as the other
        // devices do; the node has no transfer, retain data or search of its own.
        public string Name => NODE_NAME;
        public bool Enable => true;
        public object PasswordWindows => null;
        public bool IsOnline => this.IsConnected;
        public bool HasToBeRetainData => false;
        public PelreLin.DranoVel.Product.Function.DownloadItem DownloadItem => null;
        public PelreLin.DranoVel.Product.Function.UploadItem UploadItem => null;
        public PelreLin.DranoVel.UIFramework.Modules.SearchResults.IFindReplace FindReplace => null;
        public object GetLatestProjectStructure() => null;
        public void LoadProjectStructure(Project_Device projectDevice) { }
        public void DownloadToDevice(object information) { }
        public void UploadFromDevice(object information) { }
        public void StartDownloadToDevice(object information) { }
        public void StopDownloadToDevice(object information) { }
        public void StartUploadFromDevice(object information) { }
        public void StopUploadFromDevice(object information) { }
        public void CleanBeforeRemoveToolNode() { }
        /// <summary>  PLC->DVP simulator serial number  </summary>
        public const ushort DVP_SIMULATOR_SN = 0x50;
        /// <summary>  PLC->DVP->DVP-E3 simulator serial number  </summary>
        public const ushort DVP_E3_SIMULATOR_SN = 0x55;
        /// <summary>  PLC->DVP->DVP-S3 simulator serial number  </summary>
        public const ushort DVP_S3_SIMULATOR_SN = 0x56;
        /// <summary>  PLC->AH->AH5X0 simulator serial number  </summary>
        public const ushort AH_5X0_SIMULATOR_SN = 0xE050;
        /// <summary>  PLC->AH->AH5X1 simulator serial number  </summary>
        public const ushort AH_5X1_SIMULATOR_SN = 0xE051;
        /// <summary>  PLC->AS->AS300 simulator serial number  </summary>
        public const ushort AS_300_SIMULATOR_SN = 0x3050;
        /// <summary>  PLC->AS->AS200 simulator serial number  </summary>
        public const ushort AS_200_SIMULATOR_SN = 0x3051;
        /// <summary>  PLC->AS->AS100 simulator serial number  </summary>
        public const ushort AS_100_SIMULATOR_SN = 0x3053;
        /// <summary>
        /// QIP address offset of  PLC product package information  
        /// </summary>
        private const ushort QIP_CPU_MODULE_ADDRESS = 0;
        /// <summary>  PLC->AS->AS300 Simulator-QIP-ProductCode  </summary>
        public const string AS_300_SIMULATOR_QIP_PRODUCT_CODE = "0001000002005001";
        /// <summary>  PLC->AS->AS300 Simulator-QIP-ProductCode  </summary>
        public const string AS_300_SIMULATOR_QIP_PRODUCT_CODE_PhaseOut = "0001000000003050";
        /// <summary>  PLC->AS->AS200 Simulator-QIP-ProductCode  </summary>
        public const string AS_200_SIMULATOR_QIP_PRODUCT_CODE = "0001000002005002";
        /// <summary>  PLC->AS->AS200 Simulator-QIP-ProductCode  </summary>
        public const string AS_200_SIMULATOR_QIP_PRODUCT_CODE_PhaseOut = "0001000000003051";
        /// <summary>  PLC->AS->AS100 Simulator-QIP-ProductCode  </summary>
        public const string AS_100_SIMULATOR_QIP_PRODUCT_CODE = "0001000002005003";
        /// <summary>  PLC->AS->AS100 Simulator-QIP-ProductCode  </summary>
        public const string AS_100_SIMULATOR_QIP_PRODUCT_CODE_PhaseOut = "0001000000003053";
        /// <summary>  PLC->DVP->DVP-E3 Simulator-QIP-ProductCode  </summary>
        public const string DVP_E3_SIMULATOR_QIP_PRODUCT_CODE = "0001000002005004";
        /// <summary>  PLC->DVP->DVP-E3 Simulator-QIP-ProductCode  </summary>
        public const string DVP_E3_SIMULATOR_QIP_PRODUCT_CODE_PhaseOut = "0001000002003055";
        /// <summary>  PLC->DVP->DVP-S3 Simulator-QIP-ProductCode  </summary>
        public const string DVP_S3_SIMULATOR_QIP_PRODUCT_CODE = "0001000002005005";

        /// <summary>
        /// Plc Resource
        /// </summary>
        private IPlcResource resource;

        /// <summary>The communication setting view while its window is open.</summary>
        private DeviceCommunicationSetupView deviceCommunicationSetupView;

        /// <summary>The PLC type that the project's device needs.</summary>
        public PelreLin.DranoVel.PLC.Product.PlcDeviceTypeCode ProjectPlcType => resource.DeviceTypeCode;

        private void ShowErrorMessage(string message, string caption)
        {
            DIMessageBox.Show(message, caption, MessageBoxImage.Error);
        }

        /// <summary>The product serial number of the device's extra identification (QIP object 0x84).</summary>
        private bool ReadDeviceSerialNumber(out string serialNumber)
        {
            serialNumber = null;
            Dictionary<string, string> ids;
            byte status;
            return ModbusComm != null
                && ModbusComm.TryDeviceIdentify(PelreLin.DranoVel.Communication.Protocol.QipLib.DeviceIdCode.ReadSingleInformation, PelreLin.DranoVel.Communication.Protocol.QipLib.ObjectIdCode.ProductSerialNumber, out ids, out status)
                && ids.TryGetValue(((int)PelreLin.DranoVel.Communication.Protocol.QipLib.ObjectIdCode.ProductSerialNumber).ToString(), out serialNumber);
        }
        /// <summary>
        /// Indicate object has released all managed and unmanaged resources.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Single thread to access device in loop.
        /// </summary>
        private Thread scanThread;
        /// <summary>
        /// to indicate if query state of commgr communication thread is running in loop.
        /// </summary>
        private volatile bool isScanRunning;
        /// <summary>
        /// indicate device is match with driver, if not , then even commgr communication  connector is OK, but is useless.
        /// It must be false when disconnect commgr.
        /// </summary>
        private bool isDeviceMatched;

        /// <summary>
        /// Individual product has specific product package code.
        /// </summary>
        protected override string QIPProductCode 
        {
            get
            {
                // Remove(0,2) drops the first two characters of ProdCode and throws if it is
                // shorter than two. For example, class code "C" with ProdCode "xy1234" gives
                // "C1234".
                var serialNumber = resource.DeviceDescription.Product.ProdCode.Remove(0,2);
                return resource.DeviceDescription.Product.ProdClassCode + serialNumber;
            }
        }

        /// <summary>
        /// Product device communication specification
        /// </summary>
        public IPlcCommunicationSpec Spec { get; protected set; }

        /// <summary>
        /// Communication Process Manager
        /// </summary>
        public CommProcessManager ProcessManager { get; private set; }

        /// <summary>
        /// Data type lengths of the extended monitor (DIAScope) for this device; set from
        /// ExtMonDataTypeConfigHelper once the device type is known, null until then.
        /// </summary>
        public PelreLin.DranoVel.Communication.ScopeProtocol.ExtendedMonitor.ExtMonDataTypeConfig ExtMonDataTypeConfig { get; set; }

        /// <summary>
        /// Query if device can connect, depend spec setting.
        /// </summary>
        public override bool CanConnect
        {
            get
            {
                // Connection also requires a running communication manager, on top of the base
                // rules.
                return Setup.CommgrHelper.IsRunning && base.CanConnect;
            }
        }

        /// <summary>
        /// Query device slave id (station number).
        /// </summary>
        public int SlaveID
        {
            get { return Setup.CommgrSetup.SetupData.StationNumber; }
        }

        /// <summary>
        /// Query device serial number.
        /// </summary>
        public ushort SerialNumber
        {
            get
            {
                ushort serial = 0;
                string strSerial = this.resource.DeviceDescription?.Product?.SerialNumber;
                if ((strSerial != null) && (strSerial.Length > 0))
                {
                    // Base 16 accepts an optional "0x" prefix. Non-hex text throws
                    // FormatException, and values above 0xFFFF throw OverflowException.
                    serial = Convert.ToUInt16(strSerial, 16);
                }
                // Over Ethernet with a simulator driver, the DDF serial is replaced by the
                // simulator's serial. An unrecognised driver yields 0.
                if (Setup.ConnectorInterface.Equals(ConnectorInterfaceType.ETHERNET))
                {
                    if ((Setup.CommgrSetup.SetupData.DriverName != null) && Setup.CommgrHelper.IsSimulator(Setup.CommgrSetup.SetupData.DriverName))
                    {
                        serial = SimulatorSerialNumberByDriverName(Setup.CommgrSetup.SetupData.DriverName);
                    }                    
                }
                return serial;
            }
        }

        /// <summary>
        /// Get Commgr modbus setup.
        /// </summary>
        public IModbusSetup ModbusSetup 
        { 
            get { return Setup.CommgrSetup; }
        }

        /// <summary>
        /// Get Commgr modbus setup.
        /// </summary>
        public IModbusCommgrSetup CommgrSetup 
        { 
            get  { return Setup.CommgrSetup; }
        }

        /// <summary>
        /// Query driver support commgr communication.
        /// </summary>
        public override bool OnlyCommgrSupported
        {
            get { return true; }
        }

        /// <summary>
        /// Get scan result
        /// </summary>
        public List<EipNode> ScanResult { get; protected set; }

        /// <summary>
        /// Get a boolean value to indicate if ports scan thread is running.
        /// </summary>
        public bool IsScanRunning { get { return isScanRunning; } }

        /// <summary>
        /// Get a value to if commgr has installed.
        /// </summary>
        public bool IsCommgrInstalled 
        { 
            get { return Setup.CommgrHelper.IsInstalled; }
        }

        /// <summary>
        /// Get a value to if commgr has running.
        /// </summary>
        public bool IsCommgrRunning
        {
            get { return Setup.CommgrHelper.IsRunning; }
        }

        /// <summary>
        /// indicate device is match with driver, if not , then even commgr communication  connector is OK, but is useless.
        /// It can indicate by UI bottom map(left bottom corner).
        /// It must be false when disconnect commgr.
        /// </summary>
        public bool IsDeviceMatched 
        {
            get { return isDeviceMatched; }
            private set
            {
                // The event fires only on an actual change, so repeated verifications with the
                // same outcome stay silent.
                if (isDeviceMatched != value)
                {
                    isDeviceMatched = value;
                    DeviceMatchedResultChanged?.Invoke(isDeviceMatched);
                }
            }
        }

        /// <summary>
        /// Gets the custom device name.
        /// </summary>
        /// <value>  
        /// The default device name is  SetupSpec.DeviceName.  
        /// However, it can be override the name  by the communication setup view save procedure.
        /// </value>
        public override string CustomDeviceName
        {
            get
            {
                if (resource != null)
                    return resource.DeviceName;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the device module name. 
        /// </summary>
        /// <value>
        /// The device name given by plc product descript file.
        /// </value>
        public override string DeviceModuleName
        {
            get
            {
                // Returns empty when there is no resource or no device description.
                if (resource != null)
                {
                    if (resource?.DeviceDescription != null)
                    {
                        return resource.DeviceDescription.Product.ProdType;
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Occurred when scan a single port has finished.
        /// </summary>
        /// <remarks>
        /// first parameter , ports description , DeviceIP is port ip addr, DeviceName is Qip product name, DeviceSN is QIP product code, TrafficMeterCH1 is port id , TrafficMeterCH2 is port status.
        /// second parameter , each ports description , includes topology ports.
        /// </remarks>
        public event Action<IEthernetIPScan, List<EipNode>> OnScanFinished;

        /// <summary>
        /// Occurred when scan failed.
        /// </summary>
        public event Action<IEthernetIPScan> OnScanFailed;

        /// <summary>
        /// Occurred when scan aborted.
        /// </summary>
        public event Action<IEthernetIPScan> OnScanAborted;
        /// <summary>
        /// Occurred when connected to COMMGR communication .
        /// </summary>
        public event Action CommgrConnected;

        /// <summary>
        /// Occurred when disconnected from COMMGR communication.
        /// </summary>
        public event Action CommgrDisconnected;

        /// <summary>
        /// Occurred when device matched result has changed.
        /// host form will query device matched result and update UI.
        /// </summary>
        public event Action<bool> DeviceMatchedResultChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcCommunication"/> class.
        /// </summary>
        /// <param name="resource">Given by product.</param>
        /// <param name="spec">customizable specification </param>
        public PlcCommunication(IPlcResource resource, IPlcCommunicationSpec spec)
            : base(spec)
        {
            this.resource = resource;
            this.Spec = spec;

            // With the manager installed, the interface is forced to Ethernet. The stored setup is
            // applied only if it is valid and has changed, and invalid data is left unapplied
            // without a message.
            if (Setup.HasCommgrInstalled)
            {
                Setup.ConnectorInterface = ConnectorInterfaceType.ETHERNET;
                var currentSetup = Setup.CommgrSetup.SetupData;
                string message;
                if (Setup.CommgrSetup.ValidateSetupData(currentSetup, out message))
                {
                    if (Setup.CommgrSetup.HasChanged())
                        Setup.CommgrSetup.Apply();
                }
            }
            // Any base disconnect is forwarded as CommgrDisconnected.
            Disconnected += PlcCommunication_Disconnected;
            // polling state currently only for commgr process manager
            ProcessManager = new ASCommProcessMgr(this);
            // The process manager's thread starts at construction and runs until Dispose stops it.
            ProcessManager.StartCommthread();
            ScanResult = new List<EipNode>();
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="PlcCommunication"/> class.
        /// </summary>
        ~PlcCommunication()
        {
            Dispose(false);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the unmanaged resources used by this instance and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// If disposing equals true both managed and unmanaged resources can be disposed. If disposing equals false only unmanaged resources can be disposed.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                base.Dispose(disposing);

                if (disposing)
                {
                    // The comm thread is stopped before the manager is disposed, so it cannot use
                    // a disposed manager.
                    ProcessManager?.StopCommThread();
                    // Dropping the scan handlers stops callbacks after disposal and releases the
                    // subscribers.
                    OnScanFinished = null;
                    OnScanFailed = null;
                    OnScanAborted = null;

                    ProcessManager?.Dispose();
                    ProcessManager = null;
                }

                disposed = true;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Overide base function, if not commgr, and if opened commgr not success, then failed to open modbus communication.
        /// </summary>
        /// <returns></returns>
        public override bool Connect()
        {
            if (Setup.CommgrHelper.IsRunning == false)
            {
                if (DIMessageBox.Show(UIFrameworkManager.LanguageManager.GetString("COM_E_COMMGR_NOT_START_SHOULD_OPEN_COMMGR"),
                   UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), "", MessageBoxButton.YesNo, MessageBoxImage.Warning, ButtonType.Yes) == MessageBoxResult.Yes)
                {
                    // Here the result is whether the manager application launched. No connection
                    // attempt is made in this path.
                    return AppHandler.Instance().RunApplication(AppInfo.APPTag.Commgr);
                }
                return false;
            }
            return base.Connect();
        }

        /// <summary>
        /// append serialized device communication setting to parent xml node
        /// </summary>
        /// <param name="source">Parent xml node.</param>
        public override void AppendXml(System.Xml.Linq.XElement source)
        {
            base.AppendXml(source);
        }

        /// <summary>
        ///  Parser device communication setting from xml node
        /// </summary>
        /// <param name="source">customizable specification</param>
        public override void ParserXml(System.Xml.Linq.XElement source)
        {
            // The base parse runs first so SetupData reflects the loaded XML before it is
            // validated.
            base.ParserXml(source);
            if ((Setup.HasCommgrInstalled) && (CommgrSetup != null))
            {
                var setupData = Setup.CommgrSetup.SetupData;
                string errorMessage = string.Empty;
                // Invalid setup data is not applied and is reported with the device name.
                if ((setupData != null) && Setup.CommgrSetup.ValidateSetupData(setupData, out errorMessage))
                {
                    if (Setup.CommgrSetup.HasChanged())
                    {
                        Setup.CommgrSetup.Apply();
                    }

                    LogService.Info("PLC Communication Setting Load success");
                }
                else
                    ShowErrorMessage(errorMessage, CustomDeviceName);
            }
        }

        /// <summary>
        /// Appends the tree node.
        /// support only appending single tree note at project explore eg. Host, kinematics...
        /// </summary>
        /// <param name="sourceNode">support communication setting</param>
        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            // The node's Key and double-click handler tie it to this instance's settings view.
            this.communicationSettingNode = sourceNode;
            this.communicationSettingNode.Key = "COM_CommunicationSetting";
            this.communicationSettingNode.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Offline.ico", UriKind.Relative));
            this.communicationSettingNode.DoubleClick = this.OnShowCommunicationSettingView;
        }

        /// <summary>
        /// Shows the Communication Setting View.
        /// </summary>
        public override void OnShowCommunicationSettingView()
        {
            // A static flag keeps only one settings window open across all device communications.
            // It is set on Loaded and cleared on Closed.
            if (DeviceCommunicationBase.hasOpenCommunicationSettingWindow)
                return;

            if (OnlyCommgrSupported)
            {
                // When DriverNames is null, the comparison `?.Length < 1` is false. Execution then
                // falls through to the running check instead of the no-driver branch.
                if (Setup.HasCommgrInstalled == false) // not install commgr
                {
                    DIMessageBox.Show(UIFrameworkManager.LanguageManager.GetString("COM_E_COMMGR_NOT_INSTALL"),
                        UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), MessageBoxImage.Warning);
                    return;
                }
                else if (Setup?.CommgrHelper?.DriverNames?.Length < 1)  // no commgr driver
                {
                    if (DIMessageBox.Show(UIFrameworkManager.LanguageManager.GetString("COM_MSG_COMMGR_NO_DRIVER"),
                        UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), "", MessageBoxButton.YesNo, MessageBoxImage.Warning, ButtonType.Yes) == MessageBoxResult.Yes)
                    {
                        AppHandler.Instance().RunApplication(AppInfo.APPTag.Commgr);
                        return;
                    }
                    else
                        UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.Communication, ErrorListItemType.Warning,
                        UIFrameworkManager.LanguageManager.GetString("COM_MSG_COMMGR_ADD_DRIVE"), null, UIFrameworkManager.LanguageManager.GetString("COM_CommunicationSetting"), string.Empty);
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Communication);
                    return;
                }
                else if (!Setup.IsCommgrRunning) // commgr not running
                {
                    // A stopped communication manager forces the connection state and tree icon to
                    // disconnected before the user is asked.
                    this.Disconnect();
                    this.InvokeDisconnected();
                    this.ChangeTreeNodeIcon(this.IsConnected);
                    if (DIMessageBox.Show(UIFrameworkManager.LanguageManager.GetString("COM_E_COMMGR_NOT_START_SHOULD_OPEN_COMMGR"),
                        UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), "", MessageBoxButton.YesNo, MessageBoxImage.Warning, ButtonType.Yes) == MessageBoxResult.Yes)
                    {
                        AppHandler.Instance().RunApplication(AppInfo.APPTag.Commgr);
                        return;
                    }
                    else
                        UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.Communication, ErrorListItemType.Warning,
                        UIFrameworkManager.LanguageManager.GetString("COM_MSG_LAUNCH_COMMGR"), null, UIFrameworkManager.LanguageManager.GetString("COM_CommunicationSetting"), string.Empty);
                    // When the user declines to start the manager, the warning is logged and the
                    // settings dialog still opens.
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Communication);
                }
            }
            Setup.ReloadCommgrSetup();
            deviceCommunicationSetupView = new DeviceCommunicationSetupView();
            var viewModel = new DeviceCommunicationSetupViewModel(this, null, true, true);
            deviceCommunicationSetupView.DataContext = viewModel;
            var win = WindowService.CreateWindow(UIFrameworkManager.LanguageManager.GetString("COM_CommunicationSetting"), deviceCommunicationSetupView);
            win.ResizeMode = ResizeMode.NoResize;
            viewModel.OnConnectEvent += delegate
            {
                if (IsConnected)
                {
                    // CommgrConnected is raised only when the connector is a commgr client.
                    // InvokeConnected is raised for any connector.
                    if (ModbusComm.Connector as CommgrClient != null)
                    {
                        CommgrConnected?.Invoke();
                    }
                    this.InvokeConnected();
                    this.ChangeTreeNodeIcon(this.IsConnected);
                }
            };
            viewModel.OnDisconnectEvent += delegate
            {
                if (!IsConnected)
                {
                    if (ModbusComm.Connector as CommgrClient != null)
                    {
                        // A matched state is meaningless without a commgr connection, so it is
                        // cleared before subscribers hear of the disconnect.
                        IsDeviceMatched = false;
                        CommgrDisconnected?.Invoke();
                    }
                    this.InvokeDisconnected();
                    this.ChangeTreeNodeIcon(this.IsConnected);
                }
            };
            viewModel.OnCloseEvent += () =>
            {
                win.Close();
            };
            win.Closing += (s, e) =>
            {
                // While auto-detection is running, closing skips Apply, so pending settings are
                // not saved. The flag is reset so the next open starts clean.
                if (viewModel.IsAutoDetecting)
                {
                    //devicedetection window doesn't close, so isAutoDetecting should be reset in case when user open window again.
                    viewModel.IsAutoDetecting = false;
                    return;
                }
                viewModel.Apply();
            };
            win.Closed += (s, e) =>
            {
                // release win binding
                (deviceCommunicationSetupView.DataContext as DeviceCommunicationSetupViewModel).CommgrViewModel?.Dispose();
                // The view model's commgr part is disposed before the references are dropped, to
                // release its bindings to this window.
                deviceCommunicationSetupView = null;
                viewModel = null;
                DeviceCommunicationBase.hasOpenCommunicationSettingWindow = false;
            };
            win.Loaded += (s, e) =>
            {
                DeviceCommunicationBase.hasOpenCommunicationSettingWindow = true;
            };
            win.ShowDialog();
        }

        /// <summary>
        /// Verify whether a detected device matches a device resource.
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// This function trys to verified connected PLC device whether has correct device name.
        /// And save verified results in host member: LastVerifyResult.
        /// </remarks>
        public override VerifyDeviceResultType VerifyConnectedDevice()
        {
            // Disconnected is returned when CanConnect is false or neither identity read succeeds.
            VerifyDeviceResultType result = VerifyDeviceResultType.NotFound;

            if (CanConnect == false && !IsConnected)
                return result;

            string productClass, productCode, firmwareVersion;
            short mode, com_mode, statusA, status, deviceId;
            bool isSimulator = Setup.CommgrHelper.IsSimulator(Setup.CommgrSetup.SetupData.DriverName);
            // The serial is reset before reading, so a previous device's serial never survives a
            // failed or mismatched verification.
            resource.Device.ProductSerialNumber = "N/A";

            // The QIP identity is tried first. Only if it cannot be read is the older device-id
            // read used as a fallback.
            if (ReadDeviceId(out productClass, out productCode, out firmwareVersion))
            {
                result = VerifyDeviceResultType.NotMatched;
                if (isSimulator)
                {
                    // A simulator reports a product code that depends on its firmware version, so
                    // the expected code is derived from that version rather than from
                    // QIPProductCode.
                    if (!string.IsNullOrEmpty(firmwareVersion) && (productCode == SimulatorQipProductCodeByDdf(firmwareVersion)))
                    {
                        result = VerifyDeviceResultType.Matched;
                        resource.Device.ProductSerialNumber = "N/A";
                    }
                }
                else
                {
                    // Only a matched real device gets its serial number read and stored.
                    if (productCode == QIPProductCode)
                    {
                        result = VerifyDeviceResultType.Matched;
                        string serialNum = string.Empty;
                        if (ReadDeviceSerialNumber(out serialNum))
                        {
                            resource.Device.ProductSerialNumber = serialNum;
                        }
                    }
                }
            }
            else if (base.ReadEmbuDeviceId(out mode, out com_mode, out statusA, out deviceId, out status))
            {
                result = VerifyDeviceResultType.NotMatched;
                if (isSimulator)
                {
                    // A series or type without a simulator mapping yields 0, so it matches only a
                    // device id of 0.
                    ushort serialNumber = SimulatorSerialNumberByDdf();
                    if (deviceId == serialNumber)
                    {
                        result = VerifyDeviceResultType.Matched;
                    }
                }
                else
                {
                    // X2 gives uppercase hex with at least two digits, so deviceId 0x50 becomes
                    // "0x50". The DDF serial string must match exactly: "0x0050" or a lowercase
                    // "0x5a" would not match.
                    string serialNumbe = "0x" + deviceId.ToString("X2");
                    string tmpSN = this.resource.DeviceDescription?.Product?.SerialNumber;
                    if (serialNumbe == tmpSN)
                    {
                        result = VerifyDeviceResultType.Matched;
                    }
                }
            }

            LastVerifyResult = result;
            // Storing LastVerifyResult and updating IsDeviceMatched here means every verification
            // may raise DeviceMatchedResultChanged.
            this.IsDeviceMatched = (LastVerifyResult == VerifyDeviceResultType.Matched);
            return result;
        }

        /// <summary>
        /// Check whether a detected device matches a device resource.
        /// </summary>
        /// <returns></returns>
        public bool CheckDeviceMatched()
        {
            if (!CanConnect && !IsConnected)
                return false;
            // Besides returning the result, this updates LastVerifyResult and IsDeviceMatched.
            return this.VerifyConnectedDevice() == VerifyDeviceResultType.Matched;
        }

        /// <summary>
        /// Verify whether if host has a valid commgr connection. call by CheckBottomStateInfo().
        /// </summary>
        /// <returns></returns>
        public VerifyCommgrResultType VerifyCommgrCommunication()
        {
            // The checks run in order: manager running, then connection, then setup validity, and
            // only then the device itself. Each earlier failure returns without touching the
            // device.
            if (!IsCommgrRunning)
            {
                Disconnect();
                this.InvokeDisconnected();
                this.ChangeTreeNodeIcon(this.IsConnected);
                return VerifyCommgrResultType.Commgr_Not_Started;
            }

            if (!IsConnected)
            {
                this.InvokeDisconnected();
                this.ChangeTreeNodeIcon(this.IsConnected);
                return VerifyCommgrResultType.Without_ConnectVM;
            }

            string message;
            if (!Setup.CommgrSetup.ValidateSetupData(Setup.CommgrSetup.SetupData, out message))
            {
                return VerifyCommgrResultType.Comm_Setup_Error;
            }

            // Mapping: no identity read gives DeviceNotFound, an identity that differs gives
            // ModuleMismatch, and a match gives Matched.
            var result = VerifyConnectedDevice();
            this.IsDeviceMatched = (result == VerifyDeviceResultType.Matched);
            switch (result)
            {
                case VerifyDeviceResultType.NotFound: return VerifyCommgrResultType.Find_Device_Fail;
                case VerifyDeviceResultType.NotMatched: return VerifyCommgrResultType.Find_Another_Device;
                case VerifyDeviceResultType.Matched: return VerifyCommgrResultType.VERIFY_COMM_OK;
            }
            return VerifyCommgrResultType.Find_Device_Fail;
        }

        /// <summary>
        /// to convert ddf driver name to simulator serial number to support 300 ES SV PE reuse simulator
        /// </summary>
        private ushort SimulatorSerialNumberByDriverName(string driverName)
        {

            CommgrDriverType driverType = CommgrDriverType.Unknow;
            ushort simulatorSerialNumber = 0;

            // An unresolved driver name, or a driver type not listed, yields 0.
            if (Setup.CommgrHelper.GetDriverType(driverName, out driverType))
            {
                switch (driverType)
                {
                    case CommgrDriverType.AH_500_QUAMEVIK_SIMULATOR:
                        simulatorSerialNumber = AH_5X0_SIMULATOR_SN;
                        break;
                    case CommgrDriverType.AH_501_QUAMEVIK_SIMULATOR:
                        simulatorSerialNumber = AH_5X1_SIMULATOR_SN;
                        break;
                    case CommgrDriverType.AS_300_QUAMEVIK_SIMULATOR:
                        simulatorSerialNumber = AS_300_SIMULATOR_SN;
                        break;
                    case CommgrDriverType.AS_200_QUAMEVIK_SIMULATOR:
                        simulatorSerialNumber = AS_200_SIMULATOR_SN;
                        break;
                    case CommgrDriverType.AS100_Simulator:
                        simulatorSerialNumber = AS_100_SIMULATOR_SN;
                        break;
                    case CommgrDriverType.DVP_QUAMEVIK_SIMULATOR:
                        // All DVP families share one simulator driver, so the product type picks
                        // the serial. Any other DVP type falls back to DVP_SIMULATOR_SN.
                        if ((resource.DeviceDescription.Product.ProdType.Equals("DVP-ES3")) ||
                           (resource.DeviceDescription.Product.ProdType.Equals("DVP-EX3"))||
                           (resource.DeviceDescription.Product.ProdType.Equals("DVP-ES3(TEC)")))
                        {
                            simulatorSerialNumber = DVP_E3_SIMULATOR_SN;
                        }

                        else if ((resource.DeviceDescription.Product.ProdType.Equals("DVP-SV3")) ||
                            (resource.DeviceDescription.Product.ProdType.Equals("DVP-SX3")))
                        {
                            simulatorSerialNumber = DVP_S3_SIMULATOR_SN;
                        }
                        else
                        {
                            simulatorSerialNumber = DVP_SIMULATOR_SN;
                        }
                        break;
                }
            }
            return simulatorSerialNumber;
        }

        /// <summary>
        /// to convert ddf driver name to simulator serial number to support 300 ES SV PE reuse simulator
        /// </summary>
        private ushort SimulatorSerialNumberByDdf()
        {
            ushort simulatorSerialNumber = 0;

            // Only the listed series and types map. Any other DVP type, and any other series,
            // yields 0.
            if (resource.DeviceDescription.Product.ProdSeries.Equals("AS300"))
            {
                simulatorSerialNumber = AS_300_SIMULATOR_SN;
            }
            else if (resource.DeviceDescription.Product.ProdSeries.Equals("AS200"))
            {
                simulatorSerialNumber = AS_200_SIMULATOR_SN;
            }
            else if (resource.DeviceDescription.Product.ProdSeries.Equals("AS100"))
            {
                simulatorSerialNumber = AS_100_SIMULATOR_SN;
            }
            else if (resource.DeviceDescription.Product.ProdSeries.Equals("DVP"))
            {
                if ((resource.DeviceDescription.Product.ProdType.Equals("DVP-ES3"))
                    || (resource.DeviceDescription.Product.ProdType.Equals("DVP-EX3")))
                {
                    simulatorSerialNumber = DVP_E3_SIMULATOR_SN;
                }
                else if ((resource.DeviceDescription.Product.ProdType.Equals("DVP-SV3"))
                    || (resource.DeviceDescription.Product.ProdType.Equals("DVP-SX3")))
                {
                    simulatorSerialNumber = DVP_S3_SIMULATOR_SN;
                }
            }
            return simulatorSerialNumber;
        }

        /// <summary>
        /// to convert ddf driver name to simulator qip productCode to support 300 ES SV PE reuse simulator
        /// </summary>
        private string SimulatorQipProductCodeByDriverName(string driverName)
        {
            
            CommgrDriverType driverType = CommgrDriverType.Unknow;
            string simulatorProductCode = "";

            if (Setup.CommgrHelper.GetDriverType(driverName, out driverType))
            {
                switch (driverType)
                {
                    case CommgrDriverType.AH_500_QUAMEVIK_SIMULATOR:
                        simulatorProductCode = "";
                        break;
                    case CommgrDriverType.AH_501_QUAMEVIK_SIMULATOR:
                        simulatorProductCode = "";
                        break;
                    case CommgrDriverType.AS_300_QUAMEVIK_SIMULATOR:
                        simulatorProductCode = AS_300_SIMULATOR_QIP_PRODUCT_CODE;
                        break;
                    case CommgrDriverType.AS_200_QUAMEVIK_SIMULATOR:
                        simulatorProductCode = AS_200_SIMULATOR_QIP_PRODUCT_CODE;
                        break;
                    case CommgrDriverType.AS100_Simulator:
                        simulatorProductCode = AS_100_SIMULATOR_QIP_PRODUCT_CODE;
                        break;
                    case CommgrDriverType.DVP_QUAMEVIK_SIMULATOR:
                        simulatorProductCode = "";
                        break;
                }
            }
            return simulatorProductCode;
        }

        /// <summary>
        /// to convert qip productCode to simulator qip productCode to support 300 ES SV PE reuse simulator
        /// </summary>
        private string SimulatorQipProductCodeByDdf(string firmwareVersion)
        {
            string simulatorProductCode = "";

            // A version with fewer than two dot-separated parts, or with non-numeric parts, leaves
            // both numbers at 0. It is then treated as old firmware and gets the phase-out code.
            string[] firversion = firmwareVersion.Split('.');
            int firversion1 = 0;
            int firversion2 = 0;

            // TryParse failures are ignored, so a part like "1a" counts as 0.
            if (firversion.Length >= 2)
            {
                int.TryParse(firversion[0], out firversion1);
                int.TryParse(firversion[1], out firversion2);
            }

            if (resource.DeviceDescription.Product.ProdSeries.Equals("AS300"))
            {
                // Only the first two version fields are compared, and both limits must hold for
                // the phase-out code. For example "1.12" gives the phase-out code, while "1.14",
                // "2.0" and "0.20" all give the current code.
                if (firversion1 <= 1 && firversion2 < 14)
                    simulatorProductCode = AS_300_SIMULATOR_QIP_PRODUCT_CODE_PhaseOut;
                else
                    simulatorProductCode = AS_300_SIMULATOR_QIP_PRODUCT_CODE;
            }
            else if (resource.DeviceDescription.Product.ProdSeries.Equals("AS200"))
            {
                if (firversion1 <= 1 && firversion2 < 14)
                    simulatorProductCode = AS_200_SIMULATOR_QIP_PRODUCT_CODE_PhaseOut;
                else
                    simulatorProductCode = AS_200_SIMULATOR_QIP_PRODUCT_CODE;
            }
            else if (resource.DeviceDescription.Product.ProdSeries.Equals("AS100"))
            {
                if (firversion1 <= 1 && firversion2 < 14)
                    simulatorProductCode = AS_100_SIMULATOR_QIP_PRODUCT_CODE_PhaseOut;
                else
                    simulatorProductCode = AS_100_SIMULATOR_QIP_PRODUCT_CODE;
            }
            else if (resource.DeviceDescription.Product.ProdSeries.Equals("DVP"))
            {
                // The DVP E3 family switches codes at minor version 8 rather than 14. DVP-ES3(TEC)
                // is included here, so it shares the E3 code.
                if ((resource.DeviceDescription.Product.ProdType == "DVP-ES3") || (resource.DeviceDescription.Product.ProdType == "DVP-EX3")
                    || (resource.DeviceDescription.Product.ProdType == "DVP-ES3(TEC)"))
                {
                    if (firversion1 <= 1 && firversion2 < 8)
                        simulatorProductCode = DVP_E3_SIMULATOR_QIP_PRODUCT_CODE_PhaseOut;
                    else
                        simulatorProductCode = DVP_E3_SIMULATOR_QIP_PRODUCT_CODE;

                }
                else if ((resource.DeviceDescription.Product.ProdType == "DVP-SV3") || (resource.DeviceDescription.Product.ProdType == "DVP-SX3"))
                {
                    // The S3 family has a single code regardless of firmware version.
                    simulatorProductCode = DVP_S3_SIMULATOR_QIP_PRODUCT_CODE;
                }
                else
                {
                    simulatorProductCode = "";
                }
            }
            else
            {
                simulatorProductCode = "";
            }
            return simulatorProductCode;
        }

        public override void StartAutoDetect()
        {
        }

        public override void StopAutoDetect()
        {
        }



        /// <summary>
        /// Start port scan thread to loop scan port helpper nodes.
        /// </summary>
        public void StartScanEipNode(int retryCount, int timeout)
        {
            // When a previous scan is still aborting, this waits for it to end and returns without
            // starting a new scan. The caller must call again.
            if (scanThread?.ThreadState == ThreadState.AbortRequested)
            {
                scanThread.Join();
                return;
            }
            // The failure event is raised synchronously on the calling thread here, not on the
            // scan thread.
            if (!CanConnect)
            {
                isScanRunning = false;
                OnScanFailed?.Invoke(this);
                return;
            }
            scanThread = new Thread(QipPortScan);
            // A background thread does not keep the process alive on exit.
            scanThread.IsBackground = true;
            // The flag is set before Start so IsScanRunning already reads true when this method
            // returns.
            isScanRunning = true;
            scanThread.Start();
        }

        public void StopScanEipNode()
        {
            // The flag is cleared first so the scan loops stop at their next check even before the
            // abort lands.
            isScanRunning = false;
            scanThread?.Abort();
            scanThread?.Join();
            // OnScanAborted is raised on the caller's thread, even when no scan was running.
            OnScanAborted?.Invoke(this);
        }

        /// <summary>
        /// DoQIPScan;
        /// </summary>
        private void QipPortScan()
        {
            try
            {
                bool comError = false;
                bool scanSucc = true;
                ushort id;
                ushort blockLength;
                List<EipNode> ethOneResult = new List<EipNode>();
                List<EipNode> ethTwoResult = new List<EipNode>();
                // This runs on the scan thread, so the scan events arrive off the UI thread and
                // WPF subscribers must marshal to the dispatcher.
                ScanResult.Clear();
                isScanRunning = true;

                foreach (byte port in Spec.EthernetPortIds)
                {
                    if (!isScanRunning)
                        break;
                    ethOneResult = new List<EipNode>();
                    ethTwoResult = new List<EipNode>();
                    // Each port is scanned twice, and the node lists from both attempts are
                    // merged.
                    var retryCount = 2;
                    for (int j = 1; j <= retryCount; ++j)
                    {
                        if (!isScanRunning)
                            break;
                        byte commError;
                        // get port scan node count and scan state
                        comError = ModbusComm.TryEthernetIPPortScan(QIP_CPU_MODULE_ADDRESS, port, out id, out commError);
                        if (comError == true)
                        {
                            // port scan start succ

                            // time interval calculation
                            if (id > short.MaxValue)
                            {
                                // A node count above short.MaxValue is treated as a failed scan.
                                // Remaining ports are skipped and OnScanFailed is raised.
                                isScanRunning = false;
                                OnScanFailed?.Invoke(this);
                                return;
                            }
                            // The wait scales with the node count reported by the port scan, in 50
                            // ms steps plus two extra steps. For example, id 120 gives 120/50 + 2
                            // = 4 steps (200 ms), and id 0 still waits 100 ms.
                            int interval = (id / 50);
                            interval = interval + 2;
                            for (int k = 0; k < interval; k++)
                            {
                                Thread.Sleep(50);
                            }
                            // read port scan length
                            comError = ModbusComm.TryReadPortScanTableLength(QIP_CPU_MODULE_ADDRESS, port, out id, out blockLength, out commError);

                            // read success
                            if (comError == true)
                            {
                                var portResult = new List<EipNode>();

                                // Reads the whole table from index 0 using the length and id
                                // returned by the previous call.
                                comError = ModbusComm.TryEthernetIPReadPortScanTableData(QIP_CPU_MODULE_ADDRESS, port, 0, id, blockLength, out portResult, out commError);

                                // read success
                                if (comError == true)
                                {
                                    // first try is 1, after that is 2
                                    if (j == 1)
                                        ethOneResult = portResult;
                                    else if (j == 2)
                                        ethTwoResult = portResult;
                                }
                            }
                        }
                    }
                    // comError holds the result of the last call in the final attempt only. A port
                    // whose second attempt fails is treated as failed even if the first attempt
                    // read data. Clearing isScanRunning then skips the remaining ports.
                    if (comError == false)
                    {
                        isScanRunning = false;
                        scanSucc = false;
                    }
                    // get topology port infos by scann result
                    if (comError == true)
                    {
                        isScanRunning = true;
                        // Both attempts' node lists are merged. Union drops entries that EipNode's
                        // equality treats as the same.
                        ScanResult.AddRange((ethOneResult.Union(ethTwoResult).ToList()));

                        ScanResult.Sort((EipNode a, EipNode b) =>
                        {
                            uint _a = ConvertFromIpAddressToInteger(a.DeviceIP);
                            uint _b = ConvertFromIpAddressToInteger(b.DeviceIP);
                            return _a.CompareTo(_b);
                        });
                    }
                }

                if (scanSucc == false)
                {
                    OnScanFailed?.Invoke(this);
                    return;
                }

                // ScanResult is passed by reference, so it is cleared by the next scan.
                OnScanFinished?.Invoke(this, ScanResult);
            }
            catch (ThreadAbortException)
            {
                // No event is raised here because StopScanEipNode raises OnScanAborted. The
                // runtime rethrows ThreadAbortException after this block.
                isScanRunning = false;
            }
        }

        /// <summary>  
        /// Convert IP address to int value.  
        /// </summary>  
        /// <param name="ipAddress">IP address.</param>  
        /// <returns>return IP address int value.</returns>  
        private static uint ConvertFromIpAddressToInteger(string ipAddress)
        {
            // IPAddress.Parse throws FormatException for a malformed DeviceIP, and that would
            // escape the sort.
            System.Net.IPAddress ip = System.Net.IPAddress.Parse(ipAddress);
            byte[] binaryAddress = ip.GetAddressBytes();
            if (BitConverter.IsLittleEndian)
                Array.Reverse(binaryAddress);
            return BitConverter.ToUInt32(binaryAddress, 0);
        }

        public static string ConvertFromIntegerToIpAddress(uint ipAddress)
        {
            var binaryAddress = BitConverter.GetBytes(ipAddress);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(binaryAddress);
            var ip = new System.Net.IPAddress(binaryAddress);
            return ip.ToString();
        }

        private void PlcCommunication_Disconnected(object sender, EventArgs e)
        {
            // This is raised for every base disconnect, whatever connector is in use.
            CommgrDisconnected?.Invoke();
        }
    }
}
