/*
 * Runs a dialog that scans a network over EtherNet/IP or CANopen, lists the devices it finds, and
 * passes the checked ones to listeners through events. The parameterless constructor opens it from
 * the toolbar: only Ethernet is offered, and it scans through its own EthernetIPScanCommgrSetup.
 * The other constructor opens it from master settings: the fieldbus list comes from the master,
 * and it scans through the project device's communication object and the CommProcessManager
 * callbacks. OnStartScan clears the rows and starts a scan; results arrive on
 * EipComm_OnScanFinished or, for CANopen, through CANopenDataMapToView, and
 * CheckScannedModelIsEnabled checks each row. OnAddDevice turns the checked rows into
 * AddScannedDevModel items, sorts them by address, raises the add events and then Canceled. Every
 * path that ends a scan sets IsWaitIndicatorVisible back to false and IsTableViewEnabled back to
 * true.
 */
namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using PelreLin.DranoVel.Communication.Application;
    using PelreLin.DranoVel.Communication.CommProcessMgr;
    using PelreLin.DranoVel.Communication.Commgr;
    using PelreLin.DranoVel.Communication.Driver;
    using PelreLin.DranoVel.Communication.Eip;
    using PelreLin.DranoVel.Communication.Protocol.EthenetIP;
    using PelreLin.DranoVel.Communication.Setup.Commgr;
    using PelreLin.DranoVel.Communication.Setup.EthernetIP;
    using PelreLin.DranoVel.Communication.UI.Setup;
    using PelreLin.DranoVel.Configuration.CommonModel;
    using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
    using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
    using PelreLin.DranoVel.Product.DDF;
    using PelreLin.DranoVel.Product.Device;
    using PelreLin.DranoVel.Product.DescriptionFile;
    using PelreLin.DranoVel.Product.DescriptionFile.Models;
    using PelreLin.DranoVel.ProjectFile.Latest;
    using PelreLin.DIAStudio.UIFramework;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Helpers;
    using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
    using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using PelreLin.DranoVel.Threading;
    using ProductClassCode = PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode;

    public class NetworkScanViewModel : UIViewModelBase
    {
        /// <summary>
        /// Separator characters used only to build the multi-part Remark text in
        /// CANopenDataMapToView.
        /// </summary>
        private readonly char SPACE = Convert.ToChar(32);

        private readonly char COMMA = Convert.ToChar(44);

        private readonly char EQUAL = Convert.ToChar(61);

        /// <summary>
        /// Text appended straight after the localized vendor label when a successful vendor value
        /// is written into a CANopen remark.
        /// </summary>
        private readonly string ID = "ID";

        private readonly char LEFT_FRAME = Convert.ToChar(91);

        private readonly char RIGHT_FRAME = Convert.ToChar(93);

        /// <summary>
        /// Product name fragment. In OnAddDevice, any Ethernet product type that contains it is
        /// replaced by this value plus "-A" before it is matched against the candidate device
        /// models.
        /// </summary>
        private readonly string ASS00CM_EIP_MODULE_NAME = "AS00SCM";

        /// <summary>
        /// Shared commgr helper. InitUI passes it to EthernetIPScanCommgrSetup.CreateWithHelper.
        /// </summary>
        private CommgrHelper commgr = CommgrHelper.SharedInstance;
        /// <summary>
        /// Stops the EIP result handlers from being attached twice to eipScanCommgrSetup.EipScan.
        /// It is set in InitUI when the first apply succeeds, or else on the first toolbar scan in
        /// StartScanEip.
        /// </summary>
        private bool isEthernetScanResultSubscribed = false;

        /// <summary>
        /// Rows shown in the result grid. Scan results are added inside Dispatcher.Invoke (EIP) or
        /// InvokeHelper.Invoke (CANopen). OnStartScan clears the rows, and OnDispose sets the field
        /// to null.
        /// </summary>
        private ObservableCollection<DeviceScannedInfoModel> deviceScannedInfos;

        /// <summary>
        /// True only for the parameterless constructor. It chooses between the standalone EIP setup
        /// and the project device's communication in InitUI, StartScanEip and OnAddDevice, and it
        /// decides which SCM event OnAddDevice raises.
        /// </summary>
        private bool isOpenFromToolbar;

        /// <summary>
        /// InitUI creates this in both modes, but StartScanEip scans through it only in toolbar
        /// mode.
        /// </summary>
        private IEthernetIPScanCommgrSetup eipScanCommgrSetup;
        /// <summary>
        /// The project device's communication cast to IEthernetIPScan; used for scanning in
        /// master-settings mode, and its handlers are removed in OnDispose.
        /// </summary>
        private IEthernetIPScan masterEipScan;
        /// <summary>
        /// The scan object that the last StartScanEip actually started; StopScanEip and
        /// IsScanRunning act on it. It stays null until a scan starts.
        /// </summary>
        private IEthernetIPScan currentEipScan;

        #region Public Field and Method

        // For "Add Device" in Device Catalog
        public NetworkScanViewModel()
        {
            // Toolbar mode has no project device and no CommProcessManager, so PlcCommProcMgr and
            // ErrorListManager stay unset. The CANopen handlers that need them are attached only
            // by the other constructor.
            DisplayName = UIFrameworkManager.LanguageManager.GetString("NWC_NWScan");

            deviceScannedInfos = new ObservableCollection<DeviceScannedInfoModel>();
            // Must be set before InitUI, which branches on it.
            isOpenFromToolbar = true;
            IsTableViewEnabled = true;
            InitUI();
        }

        // For "Ethernet/IP Scan" in Master Setting Tab
        public NetworkScanViewModel(ObservableCollection<FieldbusType> masterFieldbus, IDevice projDevice, CommProcessManager commProcessManager)
        {
            // Master-settings mode: the fieldbus choices come from the master, and CANopen results
            // arrive through commProcessManager.
            DisplayName = UIFrameworkManager.LanguageManager.GetString("NWC_NWScan");
            deviceScannedInfos = new ObservableCollection<DeviceScannedInfoModel>();
            isOpenFromToolbar = false;
            IsTableViewEnabled = true;
            // Must be assigned before InitUI, which reads its Communication to build the setup
            // view and masterEipScan. When it is null, InitUI leaves CommgrSettingView without a
            // DataContext.
            CurrentProjDevice = projDevice;
            ErrorListManager = UIFrameworkManager.ErrorListManager;

            PlcCommProcMgr = commProcessManager;

            // Unsubscribe removes the scan and slave handlers again; the master-info handler stays
            // attached.
            PlcCommProcMgr.OnFinishMasterInfoByCANopenEvent += OnFinishMasterInfoByCANopenEvent;
            PlcCommProcMgr.OnFinishSlaveInfoByCANopenEvent += OnFinishSlaveInfoByCANopenEvent;
            PlcCommProcMgr.OnFinishScanByCANopenEvent += OnFinishScanByCANopenEvent;

            InitUI(masterFieldbus);
        }

        /// <summary>
        /// Set to false while a scan runs. The finished, failed, stopped and setup-error paths all
        /// set it back to true.
        /// </summary>
        public bool IsTableViewEnabled
        {
            get
            {
                return GetProperty(() => IsTableViewEnabled);
            }

            set 
            {
                SetProperty(() => IsTableViewEnabled, value);
            }
        }

        public bool IsWaitIndicatorVisible
        {
            get
            {
                return GetProperty(() => IsWaitIndicatorVisible);
            }

            set
            {
                SetProperty(() => IsWaitIndicatorVisible, value);
            }
        }

        /// <summary>
        /// Progress text. For CANopen it carries a "(n/64)" suffix that each slave callback
        /// updates.
        /// </summary>
        public string MsgWaitScanning
        {
            get
            {
                return GetProperty(() => MsgWaitScanning);
            }

            set
            {
                SetProperty(() => MsgWaitScanning, value);
            }
        }

        /// <summary>
        /// Computed from the rows, so it raises no change notice by itself. OnStartScan and
        /// ScannedModel_UpdateIsCheckedEvent raise "AddDevEnabled" by name.
        /// </summary>
        public bool AddDevEnabled
        {
            get { return deviceScannedInfos.Any(model => model.IsChecked); }
        }

        /// <summary>
        /// Holds enum description strings, not FieldbusType values. CurrentFieldbus is compared
        /// with EnumHelper.GetDescription results everywhere, and GetEnumFromDescription turns it
        /// back into the enum.
        /// </summary>
        public ObservableCollection<string> AllFieldbus { get; set; }

        public string CurrentFieldbus
        {
            get
            {
                return GetProperty(() => CurrentFieldbus);
            }

            set
            {
                // OnFieldbusChanged runs after the value is stored and updates VersionHeader.
                // SetAllFieldbusCombobox triggers this first with the first list entry.
                SetProperty(() => CurrentFieldbus, value, OnFieldbusChanged);
            }
        }

        /// <summary>
        /// The combobox is enabled only when there is more than one choice, so toolbar mode, which
        /// offers Ethernet alone, always shows it disabled.
        /// </summary>
        public bool IsAllFieldbusEnable
        {
            get { return AllFieldbus.Count > 1; }
        }

        /// <summary>
        /// True only for CANopen. It is not tied to CurrentFieldbus change notices, so OnStartScan
        /// raises it by name.
        /// </summary>
        public bool SeriesVisable
        {
            get { return CurrentFieldbus == EnumHelper.GetDescription(FieldbusType.CANopenSDO); }
        }

        public ObservableCollection<DeviceScannedInfoModel> DeviceScannedInfos
        {
            get
            {
                return deviceScannedInfos;
            }

            set
            {
                SetProperty(ref deviceScannedInfos, value, () => DeviceScannedInfos);
            }
        }

        public string VersionHeader
        {
            get
            {
                return GetProperty(() => VersionHeader);
            }

            set
            {
                SetProperty(() => VersionHeader, value);
            }
        }

        internal IDevice CurrentProjDevice { get; set; }

        private CommProcessManager PlcCommProcMgr { get; set; }

        private IErrorListManager ErrorListManager { get; set; }

        /// <summary>
        /// Set only by a successful master-info callback with a non-null master. OnAddDevice reads
        /// its Baudrate for CANopen rows, using 0 when it is null, and passes it to
        /// UpdateCANopenMasterStationIdAndBitRateAfterScanEvent.
        /// </summary>
        public CANopenMaster CurrentCANopenMasterScanResultData
        {
            get
            {
                return GetProperty(() => CurrentCANopenMasterScanResultData);
            }

            set
            {
                SetProperty(() => CurrentCANopenMasterScanResultData, value);
            }
        }

        private ICommand _addDeviceCommand;

        /// <summary>
        /// Each command is created on first access and reused afterwards.
        /// </summary>
        public ICommand AddDeviceCommand
        {
            get { return _addDeviceCommand ?? (_addDeviceCommand = DelegateCommandFactory.Create(OnAddDevice, true)); }
        }

        private ICommand _cancelCommand;

        public ICommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = DelegateCommandFactory.Create(OnCancel, true)); }
        }

        private ICommand _startScanCommand;

        public ICommand StartScanCommand
        {
            get { return _startScanCommand ?? (_startScanCommand = DelegateCommandFactory.Create(OnStartScan, true)); }
        }

        private ICommand _stopScanCommand;

        public ICommand StopScanCommand
        {
            get { return _stopScanCommand ?? (_stopScanCommand = DelegateCommandFactory.Create(OnStopScan, true)); }
        }

        /// <summary>
        /// Raised both by OnCancel and at the end of OnAddDevice, so it marks the end of the dialog
        /// in either case.
        /// </summary>
        public event EventHandler Canceled;

        public event Action<AddScannedDevModel> AddScannedDeviceEvent;

        public event Action<AddScannedDevModel> AddSingleSCMDeviceEvent;

        public event Action<List<AddScannedDevModel>, string> AddEIPSCMDevicesEvent;

        public event Action<List<AddScannedDevModel>> AddEIPSCMDevicesAndChooseMasterEvent;

        public event Action<AddScannedDevModel, List<DeviceModel>> AddScannedDeviceWithModuleEvent;

        /// <summary>
        /// When no handler is attached, every row counts as not duplicate.
        /// </summary>
        public event Func<DeviceScannedInfoModel, FieldbusType, bool> CheckDuplicateEvent;

        /// <summary>
        /// Raised after CANopen devices are added, with the fieldbus, the number of added devices
        /// and the master ID.
        /// </summary>
        public event Action<FieldbusType, int, string> ConnectScannedDevicesEvent;

        /// <summary>
        /// Used in toolbar mode to get the firmware version (Item1) and device model (Item2) for an
        /// inverter-class VFD at the scanned address.
        /// </summary>
        public event Func<DeviceDescription, string, Tuple<string, DeviceModel>> GetVfdDevInfoEvent;

        /// <summary>
        /// Master-settings counterpart of GetVfdDevInfoEvent; it also receives CurrentProjDevice.
        /// </summary>
        public event Func<IDevice, DeviceDescription, string, Tuple<string, DeviceModel>> GetVfdDevInfoByCommgrEvent;

        public event Action<string, CANopenMaster> UpdateCANopenMasterStationIdAndBitRateAfterScanEvent;

        /// <summary>
        /// Created in InitUI. Its DataContext is a CommgrEipScanViewModel in toolbar mode and a
        /// CommgrSetupViewModel in master-settings mode; ApplyCommunicationSetup casts it to the
        /// latter.
        /// </summary>
        public UserControl CommgrSettingView { get; set; }

        #endregion

        #region Private Field and Method

        /// <summary>
        /// Switches to the application dispatcher with a blocking Invoke and appends one row per
        /// reported node. Rows are only added here; OnStartScan clears the old ones before a scan
        /// starts.
        /// </summary>
        private void EipComm_OnScanFinished(IEthernetIPScan eipScan, List<EipNode> eipNodes)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                foreach (var eipNode in eipNodes)
                {
                    var deviceScannedInfo = new DeviceScannedInfoModel
                    {
                        PartNumber = eipNode.ProductName,
                        SerialNumber = eipNode.SerialNumber,
                        Address = eipNode.DeviceIP,
                        EdsName = eipNode.EdsFileName,
                        Version = eipNode.Version
                    };

                    // A row whose EDS cannot take part in data exchange is disabled with its own
                    // remark and skips validation. Otherwise CheckScannedModelIsEnabled decides,
                    // and it may also rewrite the row's Remark, EdsName and IsEdsNameReplaced.
                    if (NetworkDataAPI.IsEDSNotSupportDataExchange(deviceScannedInfo.EdsName))
                    {
                        string remark = string.Format(UIFrameworkManager.LanguageManager.GetString("EIP_CPU_NOT_SUPPORT_SLAVE"), deviceScannedInfo.PartNumber);
                        deviceScannedInfo.IsEnabled = false;
                        deviceScannedInfo.Remark = remark;
                    }
                    else
                    {
                        deviceScannedInfo.IsEnabled = CheckScannedModelIsEnabled(ref deviceScannedInfo);
                    }

                    // EIP rows use the enabled style only when enabled. CANopen rows also use it
                    // when PartNumber is null.
                    deviceScannedInfo.IsFontColorInEnableStyle = deviceScannedInfo.IsEnabled;
                    deviceScannedInfo.UpdateIsCheckedEvent += ScannedModel_UpdateIsCheckedEvent;
                    deviceScannedInfos.Add(deviceScannedInfo);
                }

                // Runs after all rows are added, so the grid becomes usable only with the complete
                // result.
                IsWaitIndicatorVisible = false;
                IsTableViewEnabled = true;
            });
        }

        /// <summary>
        /// Treats any failure as a timeout, shows the warning and restores the UI. The list keeps
        /// whatever it held.
        /// </summary>
        private void EipComm_OnScanFailed(IEthernetIPScan obj)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                string dialogMsg = UIFrameworkManager.LanguageManager.GetString("NWC_SCAN_TIMEOUT");
                MessageBoxService.Show(dialogMsg,
                                       UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"),
                                       string.Empty,
                                       MessageBoxButton.OK,
                                       MessageBoxImage.Exclamation,
                                       ButtonType.OK);
                IsWaitIndicatorVisible = false;
                IsTableViewEnabled = true;
            });
        }

        private static uint ConvertFromIpAddressToInteger(string ipAddress)
        {
            ////to get number from IP 
            byte[] bytes = System.Net.IPAddress.Parse(ipAddress).GetAddressBytes();
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }

            return BitConverter.ToUInt32(bytes, 0);
        }

        /// <summary>
        /// Only a successful result with a non-null master replaces the stored master data;
        /// failures keep the earlier value.
        /// </summary>
        private void OnFinishMasterInfoByCANopenEvent(CANopenMaster canopenMaster, ResultStatus resultStatus)
        {
            switch (resultStatus)
            {
                case ResultStatus.Success:
                    if (canopenMaster != null)
                    {
                        CurrentCANopenMasterScanResultData = canopenMaster;
                    }

                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Called once per CANopen node ID. A success with identity data adds a row; a success
        /// without it only moves the progress on. Other statuses are ignored.
        /// </summary>
        private void OnFinishSlaveInfoByCANopenEvent(uint nodeID, IdentityObject slaveInfo, IdentityObjectExistence slaveInfoExistence, ResultStatus resultStatus)
        {
            switch (resultStatus)
            {
                case ResultStatus.Success:
                    if (slaveInfo != null)
                    {
                        this.CANopenDataMapToView(nodeID, slaveInfo, slaveInfoExistence);
                    }

                    // For nodeID 10 the text becomes "<wait message> (10/64)". ID 64 and above
                    // leave the previous text.
                    if (nodeID < 64)
                    {
                        MsgWaitScanning = UIFrameworkManager.LanguageManager.GetString("NWC_SCAN_WAITMSG") + " (" + nodeID.ToString() + "/64)";
                    }

                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Final CANopen callback. It maps the error code to localized text, shows it and logs it.
        /// In every case it then restores the wait indicator and grid.
        /// </summary>
        private void OnFinishScanByCANopenEvent(string errorMessage, ResultStatus resultStatus)
        {
            switch (resultStatus)
            {
                case ResultStatus.Failure: // error
                    {
                        string error = string.Empty;

                        // Exact string matches only; any code not listed gets the same
                        // unknown-error text as "0200.0018".
                        if (errorMessage == "0200.0004")
                        {
                            error = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_ID_INCONSISTENT"); // Controller ID is inconsistent.
                        }
                        else if (errorMessage == "0200.0007")
                        {
                            error = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL"); // Controller communication failed.
                        }
                        else if (errorMessage == "0200.0017")
                        {
                            error = UIFrameworkManager.LanguageManager.GetString("COM_E_MASTER_IN_SLAVE_MODE"); // The master is in slave mode.
                        }
                        else if (errorMessage == "0200.0018")
                        {
                            error = UIFrameworkManager.LanguageManager.GetString("COM_E_UNKNOWN_ERROR"); // Unknown error.
                        }
                        else if (errorMessage == "0200.0019")
                        {
                            error = UIFrameworkManager.LanguageManager.GetString("COM_E_NO_RESPONSE"); // No response.
                        }
                        else
                        {
                            error = UIFrameworkManager.LanguageManager.GetString("COM_E_UNKNOWN_ERROR"); // Unknown error.
                        }

                        // The failure prefix and the mapped text are joined with no separator. The
                        // error list entry also keeps the raw code.
                        string storedStringInfo = string.Format(@"{0}{1}", UIFrameworkManager.LanguageManager.GetString("NWC_SCAN_Failed"), error);
                        MessageBoxService.Show(storedStringInfo,
                                               UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"),
                                               string.Empty,
                                               MessageBoxButton.OK,
                                               MessageBoxImage.Exclamation,
                                               ButtonType.OK);

                        ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, storedStringInfo, errorMessage));
                    }

                    break;

                case ResultStatus.Success: // Succeeded
                    ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Info, UIFrameworkManager.LanguageManager.GetString("NWC_CANopen_SCAN_Successfully"), string.Empty));
                    break;

                default:
                    break;
            }

            IsWaitIndicatorVisible = false;
            IsTableViewEnabled = true;
        }

        /// <summary>
        /// The defaults of 5 retries and 100 timeout stay in force in master-settings mode. In
        /// toolbar mode they are replaced by the selected driver's RetryCount and TimeOutInterval.
        /// </summary>
        private void StartScanEip()
        {
            IEthernetIPScan eipScan = null;
            bool isCreateCommgrSettingByToolbar = false;
            var retry = 5;
            var timeout = 100;

            if (this.isOpenFromToolbar)
            {
                // Create Commgr Setting by Toolbar
                isCreateCommgrSettingByToolbar = true;
            }
            else {
                // Create Commgr Setting by Master Setting
                var commgrEipScanViewModel = this.CommgrSettingView.DataContext;

                // When the setup view is invalid, the scan is not started and the UI is restored
                // before the warning appears.
                if (!this.ApplyCommunicationSetup())
                {
                    this.IsWaitIndicatorVisible = false;
                    this.IsTableViewEnabled = true;
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_ERROR_CHECK_SETTING"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), string.Empty, MessageBoxButton.OK,
                       MessageBoxImage.Warning, ButtonType.OK);
                    return;
                }

                isCreateCommgrSettingByToolbar = false;
                // null when InitUI had no project device, in which case the null check below
                // returns without starting a scan.
                eipScan = this.masterEipScan; 
            }

            if (isCreateCommgrSettingByToolbar)
            {
                // Toolbar mode checks the driver or network adapter first, then applies the setup
                // only if it changed, so EipScan reflects the current settings.
                if (!eipScanCommgrSetup.ValidateDriver(eipScanCommgrSetup.DriverName))
                {
                    IsWaitIndicatorVisible = false;
                    IsTableViewEnabled = true;
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_DRIVER_OR_NETWROK_ADAPTER_FAIL"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), string.Empty, MessageBoxButton.OK,
                                                MessageBoxImage.Warning, ButtonType.OK);
                    return;
                }

                if (eipScanCommgrSetup.HasChanged())
                {
                    eipScanCommgrSetup.Apply();
                }

                eipScan = eipScanCommgrSetup.EipScan;
                // Handlers are attached here only when InitUI's first apply did not already attach
                // them.
                if (!isEthernetScanResultSubscribed)
                {
                    eipScan.OnScanFinished += EipComm_OnScanFinished;
                    eipScan.OnScanFailed += EipComm_OnScanFailed;
                    isEthernetScanResultSubscribed = true;
                }

                // GetDriver fills commgrDriver through its out parameter.
                var commgrDriver = new CommgrDriver();
                eipScanCommgrSetup.CommgrHelper.GetDriver(eipScanCommgrSetup.DriverName, out commgrDriver);
                retry = commgrDriver.RetryCount;
                timeout = commgrDriver.TimeOutInterval;
            }

            if (eipScan == null)
            {
                return;
            }

            // Stored before starting so that StopScanEip and IsScanRunning act on the scan object
            // in use.
            this.currentEipScan = eipScan;

            eipScan.StartScanEipNode(retry, timeout);
        }

        /// <summary>
        /// Does nothing when no EIP scan has been started yet.
        /// </summary>
        private void StopScanEip()
        {
            currentEipScan?.StopScanEipNode();
        }

        /// <summary>
        /// Applies the project device's communication setup, then starts the scan. Progress and
        /// results arrive through the three CommProcessManager handlers attached in the
        /// constructor.
        /// </summary>
        private void StartScanCanOpen()
        {
            if (!this.ApplyCommunicationSetup())
            {
                IsWaitIndicatorVisible = false;
                IsTableViewEnabled = true;
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_ERROR_CHECK_SETTING"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), string.Empty, MessageBoxButton.OK,
                                                   MessageBoxImage.Warning, ButtonType.OK);
                return;
            }

            PlcCommProcMgr.ExeScanByCANopen();
        }

        private void StopScanCanOpen()
        {
            PlcCommProcMgr.ExeCancelScanByCANopen();
        }

        /// <summary>
        /// Requires master-settings mode: CommgrSettingView must hold the CommgrSetupViewModel
        /// built by InitUI, and CurrentProjDevice must be set. It copies the edited SetupData into
        /// the device's commgr setup and calls Apply only when HasChanged reports a difference. It
        /// returns false only when the view's data fails validation.
        /// </summary>
        private bool ApplyCommunicationSetup()
        {
            var cmVm = CommgrSettingView.DataContext as CommgrSetupViewModel;
            if (!cmVm.IsSetupDataValid())
            {
                return false;
            }

            IModbusCommgrSetup commgrSetup = CurrentProjDevice.Communication.Setup.CommgrSetup;

            commgrSetup.SetupData = cmVm.SetupData;

            if (commgrSetup.HasChanged())
            {
                commgrSetup.Apply();
            }

            return true;
        }

        /// <summary>
        /// SetAllFieldbusCombobox runs first, so CurrentFieldbus and VersionHeader are set before
        /// the views exist. The view and eipScanCommgrSetup are created in both modes.
        /// </summary>
        private void InitUI(ObservableCollection<FieldbusType> masterFieldbus = null)
        {
            this.SetAllFieldbusCombobox(masterFieldbus);
            this.CommgrSettingView = new CommgrSetupView();
            eipScanCommgrSetup = EthernetIPScanCommgrSetup.CreateWithHelper(commgr);
            
            if (isOpenFromToolbar)
            {
                CommgrSettingView.DataContext = new CommgrEipScanViewModel(eipScanCommgrSetup);
                // When the initial apply does not happen or fails, subscription is left to
                // StartScanEip through isEthernetScanResultSubscribed.
                if (eipScanCommgrSetup.HasChanged() && eipScanCommgrSetup.Apply()) // Subscript EIP
                {
                    eipScanCommgrSetup.EipScan.OnScanFinished += EipComm_OnScanFinished;
                    eipScanCommgrSetup.EipScan.OnScanFailed += EipComm_OnScanFailed;
                    isEthernetScanResultSubscribed = true;
                }
            }
            else
            {
                if (CurrentProjDevice != null)
                {
                    // In master-settings mode the settings view edits the project device's own
                    // commgr setup, and its EIP scan results go to the same two handlers.
                    // OnDispose detaches them.
                    CommgrSettingView.DataContext = new CommgrSetupViewModel(CurrentProjDevice.Communication.Setup.CommgrSetup);
                    masterEipScan = CurrentProjDevice.Communication as IEthernetIPScan;
                    masterEipScan.OnScanFinished += EipComm_OnScanFinished;
                    masterEipScan.OnScanFailed += EipComm_OnScanFailed;
                }
            }
        }

        /// <summary>
        /// Fieldbus values other than Ethernet and CANopen leave VersionHeader as it was.
        /// </summary>
        private void OnFieldbusChanged()
        {
            if (CurrentFieldbus == EnumHelper.GetDescription(FieldbusType.Ethernet))
            {
                VersionHeader = string.Format("{0} {1}", UIFrameworkManager.LanguageManager.GetString("NWC_EIP"), UIFrameworkManager.LanguageManager.GetString("EPT_Version"));
            }
            else if (CurrentFieldbus == EnumHelper.GetDescription(FieldbusType.CANopenSDO))
            {
                VersionHeader = UIFrameworkManager.LanguageManager.GetString("EPT_Version");
            }
        }

        /// <summary>
        /// Uses the master's fieldbus types in their given order, or Ethernet alone when none are
        /// given. An empty master list gives a null CurrentFieldbus, which OnStartScan handles by
        /// restoring the UI at once.
        /// </summary>
        private void SetAllFieldbusCombobox(ObservableCollection<FieldbusType> masterFieldbus = null)
        {
            if (masterFieldbus != null)
            {
                AllFieldbus = new ObservableCollection<string>();
                foreach (var fieldbusType in masterFieldbus)
                {
                    this.AllFieldbus.Add(EnumHelper.GetDescription(fieldbusType));
                }
            }
            else
            {
                AllFieldbus = new ObservableCollection<string>();
                AllFieldbus.Add(EnumHelper.GetDescription(FieldbusType.Ethernet));
            }

            CurrentFieldbus = AllFieldbus.FirstOrDefault();
        }

        /// <summary>
        /// Builds one CANopen row from a node's identity data. The EDS path from the identity
        /// object is looked up in the DDF catalog; the series comes from the first match, then from
        /// DeviceFileReader.DeviceNameList, and finally from the unknown-device text. The candidate
        /// models go into PartNumberDict.
        /// </summary>
        private void CANopenDataMapToView(uint nodeID, IdentityObject identityObj, IdentityObjectExistence slaveInfoExistence)
        {
            var carrierEdsName = identityObj.GetEdsPath(false);
            bool isCaseSmGroupConfig;
            WorkingMode workingMode;
            var partNumbers = PelreLin.DranoVel.Product.DescriptionFile.DdfManager.GetDevices( ExtFileProtocolType.CANopen, carrierEdsName, out isCaseSmGroupConfig, out workingMode);
            var series = string.Empty;

            // if Slave EDS is not included in DIAStudio, Product,prodSeries will be null
            if (partNumbers.Count > 0)
            {
                series = partNumbers[0].ProdSeries;
            }
            else
            {
                // not in API get from EDS.
                if (DeviceFileReader.DeviceNameList != null && DeviceFileReader.DeviceNameList.ContainsKey(carrierEdsName))
                {
                    series = DeviceFileReader.DeviceNameList[carrierEdsName];
                }
                else
                {
                    series = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_UI_UNKNOWN_DEVICE");
                }
            }

            // Keys look like "ProdType(ProdSubseries)", falling back to "ProdType(ProdSeries)";
            // for example ProdType "X1" with subseries "S" gives "X1(S)". Dictionary.Add throws if
            // two candidates produce the same key.
            var partNumberDict = new Dictionary<string, DeviceModel>();
            foreach (var devInfo in partNumbers)
            {
                if (!string.IsNullOrEmpty(devInfo?.ProdSubseries))
                {
                    // taking "prodType" as key might cause problem if shows up repeated strings
                    partNumberDict.Add(devInfo.ProdType + @"(" + devInfo.ProdSubseries + @")", devInfo);
                }
                else
                {
                    partNumberDict.Add(devInfo.ProdType + @"(" + devInfo.ProdSeries + @")", devInfo);
                }
            }

            // PartNumber is not set, so CheckScannedModelIsEnabled takes its PartNumber-null
            // branch for CANopen rows. The address is the node ID in decimal.
            var deviceScanInfoModel = new DeviceScannedInfoModel
            {
                Series = series,
                PartNumberDict = partNumberDict,
                SerialNumber = "N/A",
                EdsName = carrierEdsName,
                Address = nodeID.ToString()
            };

            // When any of the four identity fields was not read, the row becomes an unknown device
            // with no candidates. The remark then gets three bracketed lines. For example, if only
            // the product code was read, the first line is "[successful] ProductCode=<code> ", the
            // second is "[failed] DeviceType, Revision, Vendor" using the localized labels, and
            // the third is the hint about importing the EDS and adding the device by hand.
            var isIncompleteEDS = false;
            if (slaveInfoExistence != null && identityObj != null
                && (!slaveInfoExistence.HasDeviceType || !slaveInfoExistence.HasProdcutCode || !slaveInfoExistence.HasRevision || !slaveInfoExistence.HasVendorID))
            {
                deviceScanInfoModel.Series = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_UI_UNKNOWN_DEVICE");
                deviceScanInfoModel.PartNumberDict.Clear();
                isIncompleteEDS = true;
                if (slaveInfoExistence.HasDeviceType || slaveInfoExistence.HasProdcutCode || slaveInfoExistence.HasRevision || slaveInfoExistence.HasVendorID)
                {
                    deviceScanInfoModel.Remark = LEFT_FRAME.ToString() + UIFrameworkManager.LanguageManager.GetString("BOP_SUCCESSFUL") + RIGHT_FRAME.ToString() + SPACE.ToString();
                    if (slaveInfoExistence.HasDeviceType)
                    {
                        deviceScanInfoModel.Remark = deviceScanInfoModel.Remark + UIFrameworkManager.LanguageManager.GetString("NWC_Canopen_DeviceType") + EQUAL.ToString() + identityObj.DeviceType.ToString() + SPACE.ToString();
                    }

                    if (slaveInfoExistence.HasProdcutCode)
                    {
                        deviceScanInfoModel.Remark = deviceScanInfoModel.Remark + UIFrameworkManager.LanguageManager.GetString("NWC_Canopen_ProductCode") + EQUAL.ToString() + identityObj.ProductCode.ToString() + SPACE.ToString();
                    }

                    if (slaveInfoExistence.HasRevision)
                    {
                        deviceScanInfoModel.Remark = deviceScanInfoModel.Remark + UIFrameworkManager.LanguageManager.GetString("NWC_EIP_PARAM_ITEM_REVISION") + EQUAL.ToString() + identityObj.Revision.ToString() + SPACE.ToString();
                    }

                    if (slaveInfoExistence.HasVendorID)
                    {
                        deviceScanInfoModel.Remark = deviceScanInfoModel.Remark + UIFrameworkManager.LanguageManager.GetString("NWC_EIP_PARAM_ITEM_VENDOR") + this.ID + EQUAL.ToString() + identityObj.VendorID.ToString() + SPACE.ToString();
                    }
                }

                deviceScanInfoModel.Remark = deviceScanInfoModel.Remark + "\n";
                deviceScanInfoModel.Remark = deviceScanInfoModel.Remark + LEFT_FRAME.ToString() + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED") + RIGHT_FRAME.ToString() + SPACE.ToString();
                if (!slaveInfoExistence.HasDeviceType)
                {
                    deviceScanInfoModel.Remark = deviceScanInfoModel.Remark + UIFrameworkManager.LanguageManager.GetString("NWC_Canopen_DeviceType");
                }

                if (!slaveInfoExistence.HasProdcutCode)
                {
                    deviceScanInfoModel.Remark = deviceScanInfoModel.Remark + COMMA.ToString() + SPACE.ToString() + UIFrameworkManager.LanguageManager.GetString("NWC_Canopen_ProductCode");
                }

                if (!slaveInfoExistence.HasRevision)
                {
                    deviceScanInfoModel.Remark = deviceScanInfoModel.Remark + COMMA.ToString() + SPACE.ToString() + UIFrameworkManager.LanguageManager.GetString("NWC_EIP_PARAM_ITEM_REVISION");
                }

                if (!slaveInfoExistence.HasVendorID)
                {
                    deviceScanInfoModel.Remark = deviceScanInfoModel.Remark + COMMA.ToString() + SPACE.ToString() + UIFrameworkManager.LanguageManager.GetString("NWC_EIP_PARAM_ITEM_VENDOR");
                }

                deviceScanInfoModel.Remark = deviceScanInfoModel.Remark + "\n";
                deviceScanInfoModel.Remark = deviceScanInfoModel.Remark + LEFT_FRAME.ToString() + UIFrameworkManager.LanguageManager.GetString("BOP_DOWNLOAD_REMARKS") + RIGHT_FRAME.ToString() + SPACE.ToString() + UIFrameworkManager.LanguageManager.GetString("NWC_EDS_IMPORT_MANUAL_ADD_DEVICE");
            }
            else if (series == UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_UI_UNKNOWN_DEVICE"))
            {
                deviceScanInfoModel.PartNumberDict.Clear();
                isIncompleteEDS = true;
                deviceScanInfoModel.Remark = deviceScanInfoModel.Remark + LEFT_FRAME.ToString() + UIFrameworkManager.LanguageManager.GetString("BOP_DOWNLOAD_REMARKS") + RIGHT_FRAME.ToString() + SPACE.ToString() + UIFrameworkManager.LanguageManager.GetString("NWC_EDS_IMPORT_MANUAL_ADD_DEVICE");
            }

            // isIncompleteEDS forces the row to be disabled. Because PartNumber is never set here,
            // the font keeps the enabled style. CheckEnableEvent lets the row ask for a new check
            // later.
            InvokeHelper.Invoke((obj) => {
                deviceScanInfoModel.IsEnabled = CheckScannedModelIsEnabled(ref deviceScanInfoModel, isIncompleteEDS);
                deviceScanInfoModel.IsFontColorInEnableStyle = deviceScanInfoModel.IsEnabled || deviceScanInfoModel.PartNumber == null;
                deviceScanInfoModel.UpdateIsCheckedEvent += ScannedModel_UpdateIsCheckedEvent;
                deviceScanInfoModel.CheckEnableEvent += ScanInfoModel_CheckEnableEvent;
                deviceScannedInfos.Add(deviceScanInfoModel);
            }, null, false);
        }

        // Trigger scan network nodes (By EIP or CANopen)
        private void OnStartScan()
        {
            // Refreshes the Series column for the fieldbus chosen when the scan starts.
            RaisePropertyChanged("SeriesVisable");

            // especially handle for event
            deviceScannedInfos.ToList().ForEach(model =>
            {
                // Detaches the old rows before they are cleared, so rows that were dropped no
                // longer trigger AddDevEnabled updates.
                model.UpdateIsCheckedEvent -= ScannedModel_UpdateIsCheckedEvent;
                model.CheckEnableEvent += ScanInfoModel_CheckEnableEvent;
            });
            deviceScannedInfos.Clear();
            MsgWaitScanning = UIFrameworkManager.LanguageManager.GetString("NWC_SCAN_WAITMSG");
            IsTableViewEnabled = false; // disable adding event to chart
            IsWaitIndicatorVisible = true;
            // The list is now empty, so the Add button is refreshed to disabled.
            RaisePropertyChanged("AddDevEnabled");

            if (CurrentFieldbus == EnumHelper.GetDescription(FieldbusType.Ethernet))
            {
                this.StartScanEip();
            }
            else if (CurrentFieldbus == EnumHelper.GetDescription(FieldbusType.CANopenSDO))
            {
                // Starting value that OnFinishSlaveInfoByCANopenEvent replaces node by node.
                MsgWaitScanning = MsgWaitScanning + " (0/64)";
                this.StartScanCanOpen();
            }
            else
            {
                // Any other value, such as CoE or no fieldbus selected, has no scan here, so the
                // UI is restored at once.
                IsWaitIndicatorVisible = false;
                IsTableViewEnabled = true;
            }
        }

        // Stop current network node scanning (By EIP or CANopen)
        private void OnStopScan()
        {
            // Sends the stop request and restores the UI without waiting for a callback. Rows
            // already received stay in the list.
            if (CurrentFieldbus == EnumHelper.GetDescription(FieldbusType.Ethernet))
            {
                this.StopScanEip();
            }
            else if (CurrentFieldbus == EnumHelper.GetDescription(FieldbusType.CANopenSDO))
            {
                StopScanCanOpen();
            }

            IsWaitIndicatorVisible = false;
            IsTableViewEnabled = true;
        }

        // Check if scan is running (By EIP or CANopen)
        private bool IsScanRunning()
        {
            // EIP reports running only after a scan object was started. For CANopen the answer
            // comes from PlcCommProcMgr, and without one the result is false.
            if (CurrentFieldbus == EnumHelper.GetDescription(FieldbusType.Ethernet) && currentEipScan != null)
            {
                return currentEipScan.IsScanRunning;
            }
            else if (CurrentFieldbus == EnumHelper.GetDescription(FieldbusType.CANopenSDO))
            {
                if (PlcCommProcMgr != null)
                {
                    return PlcCommProcMgr.IsScanRunning();
                }
            }

            return false;
        }

        /// <summary>
        /// Decides whether a row can be checked and sets its Remark. Incomplete identity data
        /// always gives false. With a PartNumber (EIP rows), a found EDS gives true for EIP even
        /// when the row is a duplicate, and !duplicate otherwise. A missing EDS tries a sub-name
        /// match for EIP and reports not supported for other fieldbuses. Without a PartNumber
        /// (CANopen rows), any candidates give a warning and false; an empty candidate list with a
        /// found EDS follows the duplicate rule.
        /// </summary>
        private bool CheckScannedModelIsEnabled(ref DeviceScannedInfoModel scannedModel, bool isIncompleteEDS = false)
        {
            if (isIncompleteEDS)
            {
                // For EDS file that is incompleted.
                return false;
            }

            // Turns the display string back into the enum so the EDS lookup and the duplicate
            // handler get the fieldbus type.
            FieldbusType fieldbusType = EnumHelper.GetEnumFromDescription<FieldbusType>(CurrentFieldbus);
            var edsPath = PelreLin.DranoVel.Configuration.CommonModel.EDSManager.GetEdsPathByName(scannedModel.EdsName, fieldbusType);

            if (scannedModel.PartNumber != null)
            {
                if (edsPath != string.Empty)
                {
                    // check duplicate
                    var hasDuplicate = CheckDuplicateEvent != null ? CheckDuplicateEvent(scannedModel, fieldbusType) : false;
                    scannedModel.Remark = (!hasDuplicate) ? string.Empty : UIFrameworkManager.LanguageManager.GetString("NWC_SCAN_DUPLICATE");
                    if (fieldbusType.Equals(FieldbusType.Ethernet))
                    { // for EIP
                        return true;
                    }
                    else
                    { // CANopen
                        return (!hasDuplicate);
                    }
                }
                else
                {
                    if (fieldbusType.Equals(FieldbusType.Ethernet))
                    {
                        // for EIP EDS contain sub device, EDS will add serial number after EDSFileName
                        var matchesEdsNameList = EDSManager.GetEdsListBySubName(scannedModel.EdsName, fieldbusType);
                        var validMatch = matchesEdsNameList != null && matchesEdsNameList.Count > 0;
                        if (validMatch)
                        {
                            // check duplicate
                            var hasDuplicate = CheckDuplicateEvent != null ? CheckDuplicateEvent(scannedModel, fieldbusType) : false;
                            scannedModel.Remark = (!hasDuplicate) ? string.Empty : UIFrameworkManager.LanguageManager.GetString("NWC_SCAN_DUPLICATE");
                            scannedModel.EdsName = matchesEdsNameList.FirstOrDefault();
                            scannedModel.IsEdsNameReplaced = true;
                            return validMatch;
                        }
                        else
                        {
                            scannedModel.Remark = UIFrameworkManager.LanguageManager.GetString("NWC_Scan_EdsNotFound");
                            return validMatch;
                        }
                    }
                    else
                    {
                        scannedModel.Remark = UIFrameworkManager.LanguageManager.GetString("NWC_SCAN_NOTSUPPORTED");
                        return false;
                    }
                }
            }
            else
            {
                if (scannedModel?.PartNumberDict?.Count > 0)
                {
                    scannedModel.Remark = UIFrameworkManager.LanguageManager.GetString("NWC_SCAN_WARNNING");
                    return false;
                }
                else if (edsPath != string.Empty)
                {
                    // check duplicate
                    var hasDuplicate = CheckDuplicateEvent != null ? CheckDuplicateEvent(scannedModel, fieldbusType) : false;
                    scannedModel.Remark = (!hasDuplicate) ? string.Empty : UIFrameworkManager.LanguageManager.GetString("NWC_SCAN_DUPLICATE");
                    if (fieldbusType.Equals(FieldbusType.Ethernet))
                    { // for EIP
                        return true;
                    }
                    else
                    { // CANopen
                        return (!hasDuplicate);
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(edsPath))
                    {
                        scannedModel.Remark = UIFrameworkManager.LanguageManager.GetString("NWC_SCAN_NOTSUPPORTED");
                    }
                    else
                    {
                        scannedModel.Remark = UIFrameworkManager.LanguageManager.GetString("NWC_SCAN_WARNNING");
                    }

                    return false;
                }
            }
        }

        /// <summary>
        /// A row's check state changed, so the Add button's enabled state is raised again.
        /// </summary>
        private void ScannedModel_UpdateIsCheckedEvent()
        {
            RaisePropertyChanged("AddDevEnabled");
        }

        /// <summary>
        /// Checks a row again on its request. The font rule that lets rows without a PartNumber use
        /// the enabled style applies only while CANopen is selected.
        /// </summary>
        private void ScanInfoModel_CheckEnableEvent(DeviceScannedInfoModel obj)
        {
            obj.IsEnabled = CheckScannedModelIsEnabled(ref obj);
            if (CurrentFieldbus == EnumHelper.GetDescription(FieldbusType.CANopenSDO))
            {
                obj.IsFontColorInEnableStyle = obj.IsEnabled || obj.PartNumber == null;
            }
        }

        /// <summary>
        /// Builds one AddScannedDevModel per checked row, while the loading decorator is running.
        /// It then sorts them by address, raises the add events (SCMs last) and closes the dialog
        /// through Canceled.
        /// </summary>
        private void OnAddDevice()
        {
            UIFrameworkManager.LoadingDecoratorManager.Start(null, null);
            var addScannedDevModels = new List<AddScannedDevModel>();
            foreach (DeviceScannedInfoModel model in deviceScannedInfos)
            {
                if (model.IsChecked)
                {
                    var deviceInfoModelList = new List<DeviceModel>();
                    var moduleDevList = new List<AddModuleInfo>();
                    var modularDeviceFirmwareVersion = "";
                    var addDeviceProductType = model.PartNumber;
                    var commgrSetupData = (IModbusCommgrSetupData)null;
                    if (CurrentFieldbus == EnumHelper.GetDescription(FieldbusType.Ethernet))
                    {
                        NetworkDataAPI.GetEIPEDSNetworkNodeInfo(model.EdsName);

                        deviceInfoModelList = null;
                        if (isOpenFromToolbar)
                        {
                            commgrSetupData = new ModbusCommgrSetupData(1, 1500) {
                                DriverName = eipScanCommgrSetup.DriverName,
                                CompleteIP = model.Address + @":502"
                            };
                        }
                        else
                        {
                            commgrSetupData = this.CurrentProjDevice.Communication.Setup.CommgrSetup.SetupData;
                        }

                        var tmpDev = PelreLin.DranoVel.Product.DescriptionFile.DdfManager.GetDevices(ExtFileProtocolType.Modbus, model.EdsName, out _, out _).FirstOrDefault();
                        // Devices that are not VFDs, or VFDs that are not inverters, use all DDF
                        // models of the EDS as candidates. Inverter VFDs ask the host for the
                        // model and firmware instead. When no DDF device exists, the candidate
                        // list stays null and AddDeviceInfo ends up null.
                        if (tmpDev != null && ((tmpDev.ProductClass == ProductClassCode.Vfd && tmpDev.ProductFunction != HWProductFunction.Inverter) || tmpDev.ProductClass != ProductClassCode.Vfd))
                        {
                            var isFileBroken = false;
                            deviceInfoModelList = PelreLin.DranoVel.Product.DescriptionFile.DdfManager.GetDevices(ExtFileProtocolType.Modbus, model.EdsName, out isFileBroken, out var workingMode)
                                .ToList();
                        }
                        else
                        {
                            var ddfDevices = PelreLin.DranoVel.Product.DescriptionFile.DdfManager.GetDevices(ExtFileProtocolType.Modbus, model.EdsName, out _, out _);

                            // if cover ahead, add device from catalog which is no need to put into deviceInfoModelList, must have value
                            if (ddfDevices.Count > 0)
                            {
                                var deviceInfo = ddfDevices[0];
                                if (deviceInfo.ProductClass.Equals(ProductClassCode.Vfd) && deviceInfo.ProductFunction.Equals(HWProductFunction.Inverter))
                                {
                                    moduleDevList.Add(new AddModuleInfo() {
                                        ProductClass = deviceInfo.ProdClassCode,
                                        ProductCode = deviceInfo.ProdCode,
                                        FirmwareVersion = deviceInfo.LatestVer,
                                        Address = 0
                                    });

                                    // Builds a description from the class code, the product code
                                    // and the version reported by the scan, then gets the firmware
                                    // version and model from the mode's VFD event. If the event
                                    // returns nothing, the candidates stay null.
                                    var ddfDevDescription = DeviceDescription.CreateDDFByFullProductCode(deviceInfo.ProdClassCode, deviceInfo.ProdCode, model.Version) as DeviceDescription;
                                    var vfdInfo = default(Tuple<string, DeviceModel>);
                                    if (isOpenFromToolbar)
                                    {
                                        vfdInfo = GetVfdDevInfoEvent?.Invoke(ddfDevDescription, model.Address);
                                    }
                                    else
                                    {
                                        vfdInfo = GetVfdDevInfoByCommgrEvent.Invoke(CurrentProjDevice, ddfDevDescription, model.Address);
                                    }

                                    if (vfdInfo != null)
                                    {
                                        modularDeviceFirmwareVersion = vfdInfo.Item1;
                                        addDeviceProductType = vfdInfo.Item2.ProdType;
                                        deviceInfoModelList = new List<DeviceModel>() { vfdInfo.Item2 };
                                    }
                                }
                            }
                        }

                        // Compared with Contains, so any product type that includes the module
                        // name is normalised to the same "-A" name.
                        if (addDeviceProductType.Contains(ASS00CM_EIP_MODULE_NAME))
                        {
                            addDeviceProductType = ASS00CM_EIP_MODULE_NAME + @"-A";
                        }

                        // AddDeviceInfo is the first candidate whose ProdType contains the product
                        // type, so it is a substring match and not equality. MasterDeviceId stays
                        // empty in toolbar mode.
                        addScannedDevModels.Add(new AddScannedDevModel {
                            AddDeviceInfo = deviceInfoModelList?.FirstOrDefault(devInfo => devInfo.ProdType.Contains(addDeviceProductType)),
                            AddDeviceFirmwareVersion = modularDeviceFirmwareVersion,
                            ScannedAddress = model.Address,
                            ScannedSerialNum = model.SerialNumber,
                            EdsName = model.EdsName,
                            FieldbusType = EnumHelper.GetEnumFromDescription<FieldbusType>(CurrentFieldbus),
                            AddModuleInfos = moduleDevList,
                            CommgrSetupData = commgrSetupData,
                            IsEdsNameReplaced = model.IsEdsNameReplaced,
                            MasterDeviceId = CurrentProjDevice != null && !string.IsNullOrEmpty(CurrentProjDevice.ID.ToString()) ? CurrentProjDevice.ID.ToString() : string.Empty
                        });
                    }
                    else if (CurrentFieldbus == EnumHelper.GetDescription(FieldbusType.CANopenSDO))
                    {
                        // workingMode from this lookup is passed on only when the row has a
                        // SelectedDevice.
                        var isFileBroken = false;
                        deviceInfoModelList = PelreLin.DranoVel.Product.DescriptionFile.DdfManager.GetDevices(ExtFileProtocolType.CANopen, model.EdsName, out isFileBroken, out var workingMode)
                            .ToList();
                        if (addDeviceProductType == null)
                        {
                            addDeviceProductType = model.PartNumberDict.FirstOrDefault().Key;
                        }

                        // With a chosen model the row is added as a full device that takes the
                        // master's scanned baud rate. Without one, only the EDS, the address and
                        // IsFieldDevice are passed.
                        if (model.SelectedDevice != null)
                        {
                            addDeviceProductType = model.SelectedDevice.ProdType;
                            addScannedDevModels.Add(new AddScannedDevModel {
                                AddDeviceInfo = model.SelectedDevice,
                                AddDeviceFirmwareVersion = modularDeviceFirmwareVersion,
                                ScannedAddress = model.Address,
                                ScannedSerialNum = model.SerialNumber,
                                EdsName = model.EdsName,
                                FieldbusType = EnumHelper.GetEnumFromDescription<FieldbusType>(CurrentFieldbus),
                                AddModuleInfos = moduleDevList,
                                CommgrSetupData = commgrSetupData,
                                IsEdsNameReplaced = model.IsEdsNameReplaced,
                                WorkingMode = workingMode,
                                BaudRate = this.CurrentCANopenMasterScanResultData != null ? (uint)this.CurrentCANopenMasterScanResultData.Baudrate : 0, //Default baudrate
                                MasterDeviceId = CurrentProjDevice != null && !string.IsNullOrEmpty(CurrentProjDevice.ID.ToString()) ? CurrentProjDevice.ID.ToString() : string.Empty
                            });
                        }
                        else
                        {
                            addScannedDevModels.Add(new AddScannedDevModel {
                                EdsName = model.EdsName,
                                FieldbusType = EnumHelper.GetEnumFromDescription<FieldbusType>(CurrentFieldbus),
                                IsFieldDevice = true,
                                ScannedAddress = model.Address,
                                MasterDeviceId = CurrentProjDevice != null && !string.IsNullOrEmpty(CurrentProjDevice.ID.ToString()) ? CurrentProjDevice.ID.ToString() : string.Empty
                            });
                        }
                    }
                    else
                    {
                        // Fallback for any other fieldbus: there is no device model lookup, and
                        // connection data stays null.
                        addScannedDevModels.Add(new AddScannedDevModel {
                            AddDeviceFirmwareVersion = modularDeviceFirmwareVersion,
                            ScannedAddress = model.Address,
                            ScannedSerialNum = model.SerialNumber,
                            EdsName = model.EdsName,
                            FieldbusType = EnumHelper.GetEnumFromDescription<FieldbusType>(CurrentFieldbus),
                            AddModuleInfos = moduleDevList,
                            CommgrSetupData = commgrSetupData,
                            IsEdsNameReplaced = model.IsEdsNameReplaced,
                            MasterDeviceId = CurrentProjDevice != null && !string.IsNullOrEmpty(CurrentProjDevice.ID.ToString()) ? CurrentProjDevice.ID.ToString() : string.Empty
                        });
                    }
                }
            }

            if (addScannedDevModels.Any())
            {
                // For CANopen in master-settings mode, the master's station ID and bit rate are
                // updated from the scan before any device is added.
                if (CurrentProjDevice != null && !string.IsNullOrEmpty(CurrentProjDevice.ID.ToString()) && CurrentFieldbus == EnumHelper.GetDescription(FieldbusType.CANopenSDO))
                {
                    this.UpdateCANopenMasterStationIdAndBitRateAfterScanEvent?.Invoke(CurrentProjDevice.ID.ToString(), this.CurrentCANopenMasterScanResultData);
                }

                // Deferred query: every Count() and ToList() below runs CheckIsFieldbusSCM again.
                // Because ToList runs after the sort, the SCM list comes out in sorted address
                // order.
                var scms = addScannedDevModels.Where(dev => NetworkDataAPI.CheckIsFieldbusSCM(dev.EdsName));
                // Selecting more than one SCM from the toolbar only shows an information message;
                // all of them are still added.
                if (scms.Count() > 1 && isOpenFromToolbar)
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("NWC_SCAN_MULTI_SCM"), UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION"), string.Empty, MessageBoxButton.OK,
                                                   MessageBoxImage.Information, ButtonType.OK);
                }

                if (CurrentFieldbus == EnumHelper.GetDescription(FieldbusType.Ethernet))
                {
                    // change the NodeIP to Int for sorting
                    addScannedDevModels.Sort((AddScannedDevModel a, AddScannedDevModel b) =>
                    {
                        var aNodeIP = NetworkScanViewModel.ConvertFromIpAddressToInteger(a.ScannedAddress);
                        var bNodeIP = NetworkScanViewModel.ConvertFromIpAddressToInteger(b.ScannedAddress);
                        return aNodeIP.CompareTo(bNodeIP);
                    });
                }
                else if (CurrentFieldbus == EnumHelper.GetDescription(FieldbusType.CANopenSDO) || CurrentFieldbus == EnumHelper.GetDescription(FieldbusType.CoE))
                {
                    // Node addresses sort by number, so "2" comes before "10". An address TryParse
                    // cannot read counts as 0 and sorts first.
                    addScannedDevModels.Sort((AddScannedDevModel a, AddScannedDevModel b) =>
                    {
                        var nodeAdrA = 0;
                        var nodeAdrB = 0;
                        int.TryParse((a.ScannedAddress), out nodeAdrA);
                        int.TryParse((b.ScannedAddress), out nodeAdrB);
                        return nodeAdrA.CompareTo(nodeAdrB);
                    });
                }

                addScannedDevModels.ForEach(addScannedDevModel => {
                    // For Ethernet/IP, SCM should wait for gateway reach first
                    if (!NetworkDataAPI.CheckIsFieldbusSCM(addScannedDevModel.EdsName))
                    {
                        AddScannedDeviceEvent?.Invoke(addScannedDevModel);
                    }
                });

                if (scms.Count() >= 1)
                {
                    // Master-settings mode attaches the SCMs to the current master ID. Toolbar
                    // mode passes them without a master, for the handler to choose one.
                    if (!isOpenFromToolbar && CurrentProjDevice != null)
                    {
                        AddEIPSCMDevicesEvent?.Invoke(scms.ToList(), CurrentProjDevice.ID.ToString());
                    }
                    else if (isOpenFromToolbar)
                    {
                        AddEIPSCMDevicesAndChooseMasterEvent?.Invoke(scms.ToList());
                    }
                }

                // Reports how many CANopen devices were added, after all of them were raised.
                if (CurrentFieldbus == EnumHelper.GetDescription(FieldbusType.CANopenSDO))
                {
                    ConnectScannedDevicesEvent?.Invoke(FieldbusType.CANopenSDO, addScannedDevModels.Count, CurrentProjDevice.ID.ToString());
                }
            }

            // The decorator is stopped and the dialog is closed even when no row was checked.
            UIFrameworkManager.LoadingDecoratorManager.Stop(null);
            RaiseCanceled();
        }

        /// <summary>
        /// Stops a running scan before closing, so closing while scanning leaves no scan running.
        /// </summary>
        private void OnCancel()
        {
            // If scan process is still running, stop it
            // in case that use press X at very upper corner instead of cancel button.
            // because we want to keep reading content in the list.
            if (IsScanRunning())
            {
                OnStopScan();
            }

            RaiseCanceled();
        }

        /// <summary>
        /// For instances from the master-settings constructor only; PlcCommProcMgr is null
        /// otherwise. The host must call it, because OnDispose does not remove these handlers.
        /// </summary>
        internal void Unsubscribe()
        {
            this.PlcCommProcMgr.OnFinishScanByCANopenEvent -= this.OnFinishScanByCANopenEvent;
            this.PlcCommProcMgr.OnFinishSlaveInfoByCANopenEvent -= this.OnFinishSlaveInfoByCANopenEvent;
        }

        private void RaiseCanceled()
        {
            // Without subscribers nothing happens.
            if (Canceled != null)
            {
                Canceled(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Detaches the master scan handlers and the row handlers, and disposes the setup view
        /// model when it is a CommgrEipScanViewModel (toolbar mode). After this, deviceScannedInfos
        /// is null, so no members that use the rows may be called.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            if (masterEipScan != null)
            {
                masterEipScan.OnScanFinished -= EipComm_OnScanFinished;
                masterEipScan.OnScanFailed -= EipComm_OnScanFailed;
            }

            if (CommgrSettingView != null)
            {
                var commgrSettingVM = this.CommgrSettingView.DataContext as CommgrEipScanViewModel;
                commgrSettingVM?.Dispose();
                CommgrSettingView.DataContext = null;
                CommgrSettingView = null;
            }

            deviceScannedInfos.ToList().ForEach(model =>
            {
                model.UpdateIsCheckedEvent -= ScannedModel_UpdateIsCheckedEvent;
                model.CheckEnableEvent -= ScanInfoModel_CheckEnableEvent;
            });
            deviceScannedInfos.Clear();
            deviceScannedInfos = null;
        }

        #endregion
    }
}
