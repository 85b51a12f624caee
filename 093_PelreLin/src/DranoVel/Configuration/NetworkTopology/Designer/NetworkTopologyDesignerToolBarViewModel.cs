/*
 * Toolbar view model for the network topology designer. It exposes the scan, check, line-hint,
 * hand-mode, color-description and add-device commands, and passes most of their work to the
 * NetworkTopologyViewModel given to its constructor. Scanning opens a modal NetworkScanView, and
 * while that window is open its events are relayed back into the topology model. Checking builds
 * one row list per network line and looks for duplicate station numbers or IP addresses,
 * mismatched protocol settings, invalid port data, and RS232, SCM and CANopen wiring rules. It
 * collects the messages per line id and writes them to the shared error list. Zoom level, toggle
 * states and command availability are held as bindable properties.
 */
using PelreLin.DranoVel.Solradex;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.UI.Setup;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.BribeLor.Modules.Solution;
using static PelreLin.DranoVel.BribeLor.Modules.Solution.AppInfo;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Device.Options;
using PelreLin.DranoVel.ProjectFile.Latest;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// Toolbar document panel tied to one topology view model, which it holds from construction
    /// until OnDispose clears the reference.
    /// </summary>
    public class NetworkTopologyDesignerToolBarViewModel : DocumentPanelViewModel
    {
        /// <summary>
        /// Character constants are built from code points and joined into the localized check
        /// messages as brackets, separators and "lower-upper" range text.
        /// </summary>
        private readonly char LEFT_PARENTHESES = Convert.ToChar(40); // '('
        private readonly char RIGHT_PARENTHESES = Convert.ToChar(41); // ')'
        /// <summary>
        /// MINUS has two uses: it separates the bounds in range text, and as a string it is the
        /// placeholder network info value dropped before duplicate grouping.
        /// </summary>
        private readonly char MINUS = Convert.ToChar(45); // '-'
        private readonly char SPACE = Convert.ToChar(32);
        private readonly char SLASH = Convert.ToChar(47); // '/'
        /// <summary>
        /// Module name inserted as it stands into the CANopen range messages, just before the
        /// remote-mode label.
        /// </summary>
        private readonly string ASS00CM_MODULE_NAME = "AS00SCM";
        /// <summary>
        /// Square brackets wrap the device category label in the CANopen range summaries. The round
        /// brackets above wrap each range in the special-mode error message.
        /// </summary>
        private readonly char LEFT_THICK_PARENTHESES = Convert.ToChar(91); //'['
        private readonly char RIGHT_THICK_PARENTHESES = Convert.ToChar(93); //']'

        /// <summary>
        /// Backing fields for the commands. Each one is created on the first read of its property
        /// and reused after that.
        /// </summary>
        private ICommand nwScanCommand;
        private ICommand nwCheckCommand;
        private ICommand nwSDOCommand;
        private ICommand nwSCMInfoCommand;
        private ICommand nwExportENICommand;
        private ICommand nwLineHintCommand;
        private ICommand nwHandModeCommand;
        private ICommand addDeviceCommand;
        private ICommand nwColorDescriptCommand;

        /// <summary>
        /// Topology model that owns the lines, devices, highlighting and tools. Almost every action
        /// in this class reads or changes it.
        /// </summary>
        NetworkTopologyViewModel networkTopologyViewModel;

        /// <summary>
        /// Toggle read by OnNWHandMode to choose between the pan and pointer tools. The constructor
        /// sets it to false.
        /// </summary>
        public bool IsChecked_NWHandMode
        {
            get { return GetProperty(() => IsChecked_NWHandMode); }
            set { SetProperty(() => IsChecked_NWHandMode, value); }
        }
        /// <summary>
        /// Toggle read by OnNWLineHint to switch hot-key line highlighting on or off. The
        /// constructor sets it to false.
        /// </summary>
        public bool IsChecked_NWLineHint
        {
            get { return GetProperty(() => IsChecked_NWLineHint); }
            set { SetProperty(() => IsChecked_NWLineHint, value); }
        }
        /// <summary>
        /// Preset zoom percentages offered for selection. ZoomValue is not limited to these values;
        /// it is only clamped to the range 40 to 300.
        /// </summary>
        public ObservableCollection<double> ComboBoxSource { get; set; } = new ObservableCollection<double>()
        {
            50,
            100,
            150,
            200,
            250,
            300
        };

        /// <summary>
        /// Messages from the last check, keyed by NetworkLineID. Every line processed by
        /// CheckDuplicateNetworkInfo gets an entry, possibly empty, and the later wiring checks
        /// append to it. It is cleared at the start of each check.
        /// </summary>
        public Dictionary<string, List<string>> dictErrorResult;

        /// <summary>
        /// Zoom percentage, clamped into 40 to 300 before it is stored. For example, setting 350
        /// stores 300, setting 20 stores 40, and 120 is kept. SetProperty raises change
        /// notification with the clamped value.
        /// </summary>
        public double ZoomValue
        { 
            get
            {
                return zoomValue;
            }
            set
            {
                if (value > 300)
                {
                    value = 300;
                }
                else if (value < 40)
                {
                    value = 40;
                }
                SetProperty(ref zoomValue, value, () => ZoomValue);
            } 
        }

        /// <summary>
        /// When true, CanNWScanExecute and CanNWCheckExecute return false, so the scan and check
        /// commands are disabled.
        /// </summary>
        internal bool IsCommandDisbled { get; set; }

        //是否已经已使用文字项斜体传输Data Exchange
        public bool IsDataExchangeTable
        {
            // Returns false when no topology model is attached; otherwise it reports the model's
            // IsUsedForDataExchange flag.
            get
            {
                if (networkTopologyViewModel == null) return false;
                return networkTopologyViewModel.IsUsedForDataExchange;
            }
        }

        /// <summary>
        /// Error list captured at construction and used by CheckDuplicateNetworkInfo. OnNWCheck()
        /// writes its success entry through UIFrameworkManager.ErrorListManager directly instead.
        /// </summary>
        private IErrorListManager errorListManager = UIFrameworkManager.ErrorListManager;

        /// <summary>
        /// Initial zoom of 80. It is assigned to the field, so it is neither clamped nor announced
        /// by ZoomValue.
        /// </summary>
        private double zoomValue = 80;

        /// <summary>
        /// Stores the topology model and creates an empty result dictionary. Both toggles are set
        /// through their property setters, so bound controls see false.
        /// </summary>
        public NetworkTopologyDesignerToolBarViewModel(NetworkTopologyViewModel networkTopologyViewModel)
        {
            this.networkTopologyViewModel = networkTopologyViewModel;

            dictErrorResult = new Dictionary<string, List<string>>();
            IsChecked_NWHandMode = false;
            IsChecked_NWLineHint = false;
        }

        #region ICommand
       
        public ICommand NWScanCommand
        {
            get
            {
                // The ?? caches the command, so every binding read returns the same instance.
                // CanNWScanExecute decides whether it is enabled.
                return nwScanCommand ?? (nwScanCommand =
                    DelegateCommandFactory.Create(OnNWScan, CanNWScanExecute));
            }
        }
        public ICommand NWCheckCommand
        {
            get
            {
                return nwCheckCommand ?? (nwCheckCommand =
                    DelegateCommandFactory.Create(OnNWCheck, CanNWCheckExecute));
            }
        }
        public ICommand NWSCMInfoCommand
        {
            get
            {
                return nwSCMInfoCommand ?? (nwSCMInfoCommand =
                    DelegateCommandFactory.Create(OnNWSCMInfo, CanNWSCMInfoExecute));
            }
        }
        public ICommand NWExportENICommand
        {
            get
            {
                return nwExportENICommand ?? (nwExportENICommand =
                    DelegateCommandFactory.Create(OnNWExportENI, CanNWExportENIExecute));
            }
        }
        public ICommand NWLineHintCommand
        {
            get
            {
                return nwLineHintCommand ?? (nwLineHintCommand =
                    DelegateCommandFactory.Create(OnNWLineHint, CanNWLineHintExecute));
            }
        }
        public ICommand NWHandModeCommand
        {
            get
            {
                return nwHandModeCommand ?? (nwHandModeCommand =
                    DelegateCommandFactory.Create(OnNWHandMode, CanNWHandModeExecute));
            }
        }
        public ICommand NWColorDescriptCommand
        {
            get
            {
                // Created with a constant can-execute of true, so color description toggling is
                // always available, as is AddDeviceCommand below.
                return nwColorDescriptCommand ?? (nwColorDescriptCommand = 
                    DelegateCommandFactory.Create(OnColorDescript, true));
            }
        }

        public ICommand AddDeviceCommand
        {
            get
            {
                return addDeviceCommand ?? (addDeviceCommand = 
                    DelegateCommandFactory.Create(OnAddDevice, true));
            }
        }


        #endregion

        /// <summary>
        /// Bindable collection of bar items for data exchange, stored through the base property
        /// mechanism. Nothing in this class assigns it.
        /// </summary>
        public DevExpress.Xpf.Bars.BarItemCollection DataExChangeItems
        {
            get { return GetProperty(() => DataExChangeItems); }
            set { SetProperty(() => DataExChangeItems, value); }
        }


        #region on Action(Event)

        /// <summary>
        /// Network Scan
        /// </summary>
        private void OnNWScan()
        {
            // A scan needs the communication manager to be installed and running. Each failed
            // precondition shows a message and returns before any window is created.
            var cli = CommgrHelper.SharedInstance;

            //如果Commgr沒有被安裝
            if (!cli.IsInstalled)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_E_COMMGR_NOT_INSTALL"),
                    UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), "",
                    MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.OK);
                return;
            }

            if (!cli.HasMonitorDriverInfo)
            {
                // Driver information is loaded once, when the helper does not have it yet, before
                // the running state is tested.
                cli.InitMonitorDriverInfo();
            }
            //如果Commgr沒有被開啟
            if (!cli.IsRunning)
            {
                // If the manager is not running, the user may start it, but this scan still ends
                // here and has to be started again once the manager is up.
                var result = MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_E_COMMGR_NOT_START_SHOULD_OPEN_COMMGR"),
                    UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), "",
                    MessageBoxButton.YesNo, MessageBoxImage.Warning, ButtonType.YesNo);
                if (result == MessageBoxResult.Yes)
                {
                    AppHandler.Instance().RunApplication(APPTag.Commgr);
                }
                
                return;
            }

            NetworkScanView scanView = new NetworkScanView();
            // The scan view is created before the window so its Ethernet driver list can be
            // tested. An EIP scan view model with no supported drivers stops the scan with a
            // warning. A view whose DataContext is some other type skips this test.
            if (scanView.ViewModel.CommgrSettingView.DataContext is CommgrEipScanViewModel commgrEipScanVM && commgrEipScanVM.SupportedDriverNames.Length == 0)
            {
                //如果Commgr有啟動，但是driver沒有啟動，會顯示提醒視窗
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("NWC_COMMGR_NO_ETHERNET_DRIVER_WARNING"),
                                       UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), "",
                                       MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.OK);
                return;
            }

            // Fixed-size modal popup centered on the main window, capped at 650 by 550.
            PopupWindowView window = new PopupWindowView();
            window.Title = scanView.ViewModel?.DisplayName;
            window.CustomContent = scanView;
            window.SizeToContent = SizeToContent.Manual;
            window.ResizeMode = ResizeMode.NoResize;
            window.MaxHeight = 550;
            window.MaxWidth = 650;
            window.Owner = Application.Current.MainWindow;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.ShowIcon = false;
            // Scan results flow back through these events into the topology model while the window
            // is open. The handlers are removed in Closing.
            scanView.ViewModel.AddScannedDeviceEvent += ViewModel_AddScannedDeviceEvent;
            scanView.ViewModel.AddSingleSCMDeviceEvent += ViewModel_AddSingleSCMDeviceEvent;
            scanView.ViewModel.AddEIPSCMDevicesAndChooseMasterEvent += ViewModel_AddEIPSCMDevicesAndChooseMasterEvent;
            scanView.ViewModel.CheckDuplicateEvent += ViewModel_CheckDuplicateEvent;
            scanView.ViewModel.GetVfdDevInfoEvent += ViewModel_GetVfdDevInfoByCardDDF;
            // Cancel inside the scan view closes the window, which raises Closing and so releases
            // the subscriptions.
            scanView.ViewModel.Canceled += (s, e) =>
            {
                window.Close();
            };
            // Unsubscribing and disposing here stop the scan view model from calling into this
            // toolbar once the dialog is gone.
            window.Closing += (s, e) =>
            {
                scanView.ViewModel.AddScannedDeviceEvent -= ViewModel_AddScannedDeviceEvent;
                scanView.ViewModel.AddSingleSCMDeviceEvent -= ViewModel_AddSingleSCMDeviceEvent;
                scanView.ViewModel.AddEIPSCMDevicesAndChooseMasterEvent -= ViewModel_AddEIPSCMDevicesAndChooseMasterEvent;
                scanView.ViewModel.CheckDuplicateEvent -= ViewModel_CheckDuplicateEvent;
                scanView.ViewModel.GetVfdDevInfoEvent -= ViewModel_GetVfdDevInfoByCardDDF;
                scanView.ViewModel.Dispose();
                scanView = null;
            };
            // ShowDialog blocks until the window has closed, so OnNWScan returns only after the
            // Closing cleanup has run.
            window.ShowDialog();
        }

        /// <summary>
        /// Relay handler: passes the scan view's event data straight to the matching topology model
        /// method, as do the relays that follow.
        /// </summary>
        private void ViewModel_AddSingleSCMDeviceEvent(AddScannedDevModel obj)
        {
            networkTopologyViewModel.AddSingleSCMDevice(obj);
        }

        private void ViewModel_AddScannedDeviceEvent(AddScannedDevModel addDevInfo)
        {
            networkTopologyViewModel.AddScannedDevice(addDevInfo);
        }

        /// <summary>
        /// Uses ?. so the event is ignored when no topology model is attached.
        /// </summary>
        private void ViewModel_AddEIPSCMDevicesAndChooseMasterEvent(List<AddScannedDevModel> addScannedDevModelList)
        {
            networkTopologyViewModel?.ViewModel_AddEIPSCMDevicesAndChooseMasterEvent(addScannedDevModelList);
        }

        /// <summary>
        /// Returns the topology model's answer on whether the scanned device duplicates one already
        /// placed on the given fieldbus.
        /// </summary>
        private bool ViewModel_CheckDuplicateEvent(DeviceScannedInfoModel model, FieldbusType fieldbusType)
        {
            return networkTopologyViewModel.CheckDuplicateEvent(model, fieldbusType);
        }

        /// <summary>
        /// Returns the string and DeviceModel pair that the topology model resolves from the card
        /// description and the IP address.
        /// </summary>
        private Tuple<string, DeviceModel> ViewModel_GetVfdDevInfoByCardDDF(DeviceDescription cardDDF, string ipAddress)
        {
            return networkTopologyViewModel.GetVfdDevInfoByCardDDF(cardDDF, ipAddress);
        }

        private bool CanNWScanExecute()
        {
            return !IsCommandDisbled;
        }

        /// <summary>
        /// Full check of every line. It runs only when the topology layout is registered with the
        /// layout manager; otherwise it does nothing.
        /// </summary>
        public void OnNWCheck()
        {
            var checkLayout = UIFrameworkManager.LayoutManager.Layouts.FirstOrDefault(layout => layout.Key == "NWC_NetworkConfiguration_Topology");
            if (checkLayout != null)
            {
                // Previous results and duplicate highlights are cleared first, so messages from an
                // earlier run do not mix with this one. Null is passed in place of a line id.
                this.dictErrorResult.Clear();
                networkTopologyViewModel.ClearHighlightDuplicate(null);
                // Row lists for every line feed CheckDuplicateNetworkInfo, which fills
                // dictErrorResult and writes errors and warnings to the error list.
                Dictionary<string, List<DeviceListTableRowModel>> deviceInfoDict = GetDeviceInfoDict();
                CheckDuplicateNetworkInfo(deviceInfoDict);
                // The informational result entry is added and shown only when no line has any
                // error message. CANopen warnings are held separately and do not block this entry.
                if (dictErrorResult.Values.Where(x => x.Count != 0).ToList().Count() == 0)
                {
                    UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Info,
                        UIFrameworkManager.LanguageManager.GetString("NWC_CHECKRESULT"), string.Empty));
                    UIFrameworkManager.ErrorListManager.ShowLayout();
                }
            }
        }

        /// <summary>
        /// Single-line variant: clears results and highlights for nwLineUid only and builds rows
        /// for that line alone. It skips the layout test and shows no success entry. Passing false
        /// for isNeedCheckBaudRateInfo skips the protocol and port consistency checks.
        /// </summary>
        public void OnNWCheck(string nwLineUid, bool isNeedCheckBaudRateInfo = true)
        {
            this.dictErrorResult.Clear();
            networkTopologyViewModel.ClearHighlightDuplicate(nwLineUid);
            Dictionary<string, List<DeviceListTableRowModel>> deviceInfoDict = GetDeviceInfoDict(nwLineUid);
            // The line-wide part of CheckDuplicateNetworkInfo still walks every line in
            // NetworkLines for the RS232, SCM and CANopen rules, so a single-line check can report
            // messages for other lines too.
            CheckDuplicateNetworkInfo(deviceInfoDict, isNeedCheckBaudRateInfo);
        }

        /// <summary>
        /// 開啟Device選單(ToolBox)。
        /// </summary>
        public void OnAddDevice()
        {
            // Looks up the tool box layout by key and asks the layout manager to show it, passing
            // true.
            UIFrameworkManager.LayoutManager.ShowLayout(UIFrameworkManager.LayoutManager.Layouts.FirstOrDefault(x => x.Key == "BOP_ToolBox"), true);
        }

        /// <summary>
        /// Runs the per-line checks for each entry in deviceInfoDict, then the wiring checks over
        /// all NetworkLines. Order matters: duplicate detection works on a copy of each row list,
        /// while the protocol filter removes rows from the original list, and the invalid-data loop
        /// then sees that trimmed list.
        /// </summary>
        private void CheckDuplicateNetworkInfo(Dictionary<string, List<DeviceListTableRowModel>> deviceInfoDict, bool isNeedCheckBaudRateInfo = true)
        {
            foreach (var pair in deviceInfoDict)
            {
                // Per-line lists: the messages found and the rows to highlight.
                var lstErrorResult = new List<string>();
                List<DeviceListTableRowModel> lstErrorDataRowModels = new List<DeviceListTableRowModel>();
                var lstPairValues = pair.Value;
                // Copy used only for duplicate grouping, so the removals below leave pair.Value
                // intact for the later checks.
                var deviceNetworkInfoList = pair.Value.ToList();

                // CANopen模式在NetworkConfiguration中檢查
                foreach (var x in lstPairValues)
                {
                    // CANopen rows whose device runs in remote or special mode are removed from
                    // the copy, so their station numbers are not compared for duplicates.
                    if (x.FieldBusType == FieldbusType.CANopen &&
                        networkTopologyViewModel != null &&
                        networkTopologyViewModel.TryGetCANopenWorkingMode(x.DeviceModel, out ASCANopenMode cANopenMode))
                    {
                        if (cANopenMode == ASCANopenMode.RemoteMode ||
                            cANopenMode == ASCANopenMode.SPECIAL)
                        {
                            deviceNetworkInfoList.Remove(x);
                        }
                    }
                }

                // Rows whose network info is missing or is the "-" placeholder are dropped, so devices without a
                // station number or IP are never grouped with each other as duplicates.
                deviceNetworkInfoList.RemoveAll(s => s.NetworkInfo == null || s.NetworkInfo == MINUS.ToString());

                // Groups the remaining rows by station number or IP and keeps each value held by
                // more than one row. For example, rows "3", "3", "5" yield "3". The query is lazy,
                // so Any and the foreach each evaluate it again.
                IEnumerable<string> duplicateNetworkInfoList = deviceNetworkInfoList
                                                   .GroupBy(x => x.NetworkInfo)
                                                   .Where(x => x.Count() > 1)
                                                   .Select(x => x.Key);
                if (duplicateNetworkInfoList.Any())
                {
                    foreach (string duplicateInfo in duplicateNetworkInfoList)
                    {
                        lstErrorResult.Add(duplicateInfo.IndexOf('.') > 0 ? string.Format("{0} : {1}", UIFrameworkManager.LanguageManager.GetString("NWC_DUPLICATE_IP"), duplicateInfo)
                                                                          : string.Format("{0} : {1}", UIFrameworkManager.LanguageManager.GetString("NWC_DUPLICATE_STATIONID"), duplicateInfo));

                        // Matching rows are taken from pair.Value, not the filtered copy. Every
                        // row on the line with that value is highlighted, including rows excluded
                        // from grouping above.
                        foreach (var data_error in pair.Value.FindAll(x => x.NetworkInfo == duplicateInfo))
                        {
                            lstErrorDataRowModels.Add(data_error);
                        }
                    }
                    // All duplicate rows of this line are highlighted in one call after the loop.
                    this.networkTopologyViewModel?.HighlightDuplicateLines(lstErrorDataRowModels);
                }

                // Protocol consistency check. The single-line variant can turn it off.
                if (isNeedCheckBaudRateInfo)
                {
                    bool invaildProtocolPort = false;     // 若為Modbus類型中的無效通訊埠
                    // The RemoveAll below acts on pair.Value itself, so the rows it drops are also
                    // absent from the invalid network info loop further down.
                    if (pair.Value != null)
                    {
                        // 不需要比對商品為SCMD-A系列的項目，且Station ID為空的也不需要比對。
                        pair.Value.RemoveAll(s =>
                        {
                            if (s.DeviceModel != null &&
                                s.FieldBusType != null &&
                                s.FieldBusType == FieldbusType.CANopen)
                            {
                                return s.ProductType.Contains("AS00SCM-A") || string.IsNullOrEmpty(s.StationSubInfo);
                            }
                            else
                            {
                                return false;
                            }
                        });

                        // Sub info values are compared ignoring case, and a null sub info forms
                        // its own group. "X" and "x" count as one group; "X" with null, or "X"
                        // with "Y", count as two and flag a mismatch.
                        invaildProtocolPort = pair.Value.GroupBy(x => x.StationSubInfo?.ToLower()).Count() > 1;
                    }

                    // The fieldbus of the first remaining row decides which message applies. An
                    // empty list, or a first row without a fieldbus, falls back to Modbus.
                    DeviceListTableRowModel editViewModel = pair.Value.FirstOrDefault();
                    FieldbusType fieldBusType = editViewModel != null && editViewModel.FieldBusType.HasValue ? editViewModel.FieldBusType.Value : FieldbusType.Modbus;

                    if (fieldBusType == FieldbusType.Modbus)
                    {
                        // Interface type of this line, used when resolving the Modbus mode text of
                        // each device port.
                        InterfaceType? interfaceType = this.networkTopologyViewModel?.NetworkLines.FirstOrDefault(item => item.NetworkLineID == pair.Key)?.InterfaceType;
                        // Distinct mode texts across the line. More than one distinct value means
                        // the devices disagree.
                        HashSet<string> modbusModeSet = new HashSet<string>();

                        foreach (DeviceListTableRowModel row in pair.Value)
                        {
                            if (row is null) continue;

                            string text = string.Empty;
                            // Devices with a mapped device object use GetModbusModeText.
                            // Otherwise, SCM controller modules with mapped parameter units use
                            // GetSCMModbusModeText. A row matching neither adds nothing.
                            if (this.networkTopologyViewModel.NetworkModelMappedIDeviceDic.ContainsKey(row.DeviceModel))
                            {
                                text = NetworkParameterItemHelper.GetModbusModeText(this.networkTopologyViewModel.NetworkModelMappedIDeviceDic[row.DeviceModel],
                                    row.PortID, row.DeviceModel, interfaceType);
                            }
                            else if (this.networkTopologyViewModel.SCMIControllerModuleBasMappedParametersUnit.ContainsKey(row.DeviceModel.ControllerModule))
                            {
                                text = NetworkParameterItemHelper.GetSCMModbusModeText(row.PortID, row.DeviceModel,
                                    this.networkTopologyViewModel.SCMIControllerModuleBasMappedParametersUnit[row.DeviceModel.ControllerModule]);
                            }

                            // Blank texts are ignored, so a device without a readable mode does
                            // not count as a differing value.
                            if (!string.IsNullOrWhiteSpace(text)) modbusModeSet.Add(text);
                        }

                        // The set already holds distinct values, so this is true exactly when two
                        // or more different texts were found. It can add to a sub info mismatch
                        // but never clears one.
                        invaildProtocolPort |= modbusModeSet.GroupBy(x => x).Count() > 1;
                    }

                    // A mismatch on a line whose fieldbus is neither Modbus nor CANopen highlights
                    // the line without adding a message.
                    if (invaildProtocolPort)
                    {
                        if (fieldBusType == FieldbusType.Modbus)
                            lstErrorResult.Add(UIFrameworkManager.LanguageManager.GetString("NWC_MODBUS_PROTOCAL_NOTMATCH"));
                        else if (fieldBusType == FieldbusType.CANopen)
                            lstErrorResult.Add(UIFrameworkManager.LanguageManager.GetString("NWC_CANOPEN_PROTOCAL_NOTMATCH"));
                        // The line to highlight is found by its id and passed by name.
                        networkTopologyViewModel?.HighlightErrorCommLine(networkTopologyViewModel.NetworkLines.FirstOrDefault(line => line.NetworkLineID == pair.Key)?.NetworkLineName);
                    }
                }

                // For each remaining row, the connection on the row's port is found by comparing
                // port ids as text. Any port info flagged invalid adds one message naming the
                // device.
                foreach (var deviceRowModel in pair.Value)
                {
                    IConnectionInfo connectionInfo = deviceRowModel.DeviceModel.ConnectionStatus.Connections.FirstOrDefault(x => x.PortID.ToString() == deviceRowModel.PortID);
                    if (connectionInfo != null)
                    {
                        if (connectionInfo.ConnectedPortInfoCollection.Any(nwInfo => nwInfo.IsInvalidData)) // 頻寬、站號及站對都為0的無效resource, 錯誤訊息: "產品名稱 無效的網路資訊"
                        {
                            lstErrorResult.Add(string.Format("{0} {1}", deviceRowModel.DeviceModel.DeviceName, UIFrameworkManager.LanguageManager.GetString("NWC_INVALID_NETWORKINFO")));
                        }
                    }
                }

                // Adds this line's messages, even an empty list. A line id appearing twice would
                // make Add throw.
                this.dictErrorResult.Add(pair.Key, lstErrorResult);
            }

            // CANopen master-mode range notes go here and are written as informational entries
            // rather than errors.
            Dictionary<string, List<string>> dictWarnings = new Dictionary<string, List<string>>();

            if (this.networkTopologyViewModel != null)
            {
                // Line-wide wiring checks. They run over all lines, whichever lines deviceInfoDict
                // held.
                foreach (NetworkLineInfo line in this.networkTopologyViewModel.NetworkLines)
                {
                    if (line != null)
                    {
                        if (line.InterfaceType != null && line.InterfaceType == InterfaceType.Rs232)
                        {
                            // The returned bool is not used; only a non-empty key adds a message.
                            CheckRs232ConnectCorrect(line, out string rs232ErrorKey);
                            if (!string.IsNullOrEmpty(rs232ErrorKey))
                            {
                                if (!dictErrorResult.ContainsKey(line.NetworkLineID))
                                {
                                    dictErrorResult.Add(line.NetworkLineID, new List<string>());
                                }
                                dictErrorResult[line.NetworkLineID].Add(rs232ErrorKey);
                            }
                        }

                        // Only the first device found beside the main rack triggers the SCM check.
                        // The loop breaks after it whether or not a key came back.
                        foreach (string deviceId in line.DeviceIndexDictionary.Keys)
                        {
                            if (this.networkTopologyViewModel != null &&
                                this.networkTopologyViewModel.NetworkDevices.Any(s => s.DeviceId == deviceId) &&
                                this.networkTopologyViewModel.NetworkDevices.FirstOrDefault(dev => dev.DeviceId == deviceId).IsModelRightLeftSideOfMainRack)
                            {
                                CheckSCMConnectCorrect(this.networkTopologyViewModel, line, this.networkTopologyViewModel.NetworkDevices, out string scmErrorKey);
                                if (string.IsNullOrEmpty(scmErrorKey)) break;
                                if (!dictErrorResult.ContainsKey(line.NetworkLineID))
                                {
                                    dictErrorResult.Add(line.NetworkLineID, new List<string>());
                                }
                                dictErrorResult[line.NetworkLineID].Add(scmErrorKey);
                                break; // SCM及SD不可同時存在
                            }
                        }

                        if (line.FieldbusType != null && line.FieldbusType == FieldbusType.CANopen)
                        {
                            string cANopenErrorKey = string.Empty;
                            bool isWarning = false;
                            // Slave station numbers outside 1 to 64 produce one combined message,
                            // added as a single error entry.
                            cANopenErrorKey = CheckCANopenSlaveStationId(this.networkTopologyViewModel, line);
                            if (!string.IsNullOrEmpty(cANopenErrorKey))
                            {
                                if (!dictErrorResult.ContainsKey(line.NetworkLineID))
                                {
                                    List<string> lstError = new List<string>();
                                    lstError.Add(cANopenErrorKey);
                                    dictErrorResult.Add(line.NetworkLineID, lstError);
                                }
                                else
                                {
                                    dictErrorResult[line.NetworkLineID].Add(cANopenErrorKey);
                                }
                            }
                            // A special-mode failure comes back as an error. Master mode always
                            // returns a range summary flagged as a warning.
                            cANopenErrorKey = CheckCANopenConnectCorrect(this.networkTopologyViewModel, line, out isWarning);
                            if (!string.IsNullOrEmpty(cANopenErrorKey) && !isWarning)
                            {
                                if (!dictErrorResult.ContainsKey(line.NetworkLineID))
                                {
                                    List<string> lstError = new List<string>();
                                    lstError.Add(cANopenErrorKey);
                                    dictErrorResult.Add(line.NetworkLineID, lstError);
                                }
                                else
                                {
                                    dictErrorResult[line.NetworkLineID].Add(cANopenErrorKey);
                                }
                            }
                            else if (!string.IsNullOrEmpty(cANopenErrorKey) && isWarning)
                            {
                                // Warnings are grouped by line id in the same way as errors.
                                if (!dictWarnings.ContainsKey(line.NetworkLineID))
                                {
                                    List<string> lstError = new List<string>();
                                    lstError.Add(cANopenErrorKey);
                                    dictWarnings.Add(line.NetworkLineID, lstError);
                                }
                                else
                                {
                                    dictWarnings[line.NetworkLineID].Add(cANopenErrorKey);
                                }
                            }
                        }
                    }
                    else
                    {
                        // A null line is logged and skipped.
                        NWMessageLog.WriteErrorLogMessage(true, true, "line is null");
                    }
                }
            }
            else if (this.networkTopologyViewModel == null)
            {
                // Without a topology model, a log entry is written in place of the line-wide
                // checks.
                NWMessageLog.WriteErrorLogMessage(true, true, "networkTopologyViewModel is null");
            }
            else if (this.networkTopologyViewModel.NetworkLines == null)
            {
                NWMessageLog.WriteErrorLogMessage(true, true, "networkTopologyViewModel.NetworkLines is null");
            }
            else if (this.networkTopologyViewModel.NetworkDevices == null)
            {
                NWMessageLog.WriteErrorLogMessage(true, true, "networkTopologyViewModel.NetworkDevices is null");
            }

            // Each line with messages adds one error entry per message, with the topology layout
            // title and the line name as location. The error list is shown once for each such
            // line.
            foreach (var pair in dictErrorResult)
            {
                if (pair.Value.Count > 0)
                {
                    pair.Value.ForEach(desc => errorListManager.AddItem(ErrorListType.Validation, ErrorListItemType.Error, desc
                        , UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology")
                        , networkTopologyViewModel.NetworkLines.FirstOrDefault(line => line.NetworkLineID == pair.Key)?.NetworkLineName, string.Empty));
                    errorListManager.ShowLayout();
                }
            }

            // Warnings are written the same way, as Info entries.
            foreach (var pair in dictWarnings)
            {
                if (pair.Value.Count > 0)
                {
                    pair.Value.ForEach(desc => errorListManager.AddItem(ErrorListType.Validation, ErrorListItemType.Info, desc
                        , UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology")
                        , networkTopologyViewModel.NetworkLines.FirstOrDefault(line => line.NetworkLineID == pair.Key)?.NetworkLineName, string.Empty));
                    errorListManager.ShowLayout();
                }
            }
        }

        /// <summary>
        /// Returns a message for a CANopen line based on the master's working mode, and sets
        /// isWarning to say whether it is a warning. The result is an empty string when no master
        /// is found, its mode cannot be read, or the mode is neither special nor master.
        /// </summary>
        private string CheckCANopenConnectCorrect(NetworkTopologyViewModel networkTopologyViewModel, NetworkLineInfo line, out bool isWarning)
        {
            string errorMessageKey = string.Empty;
            NetworkNodeInfo masterDevice = null;
            isWarning = false;
            if (GetCANopenNetworkInfoListAndMasterNetworkNodeInfoForNetworkLine(networkTopologyViewModel, line, out masterDevice,
                                                                                out List<NetworkInfo> solradexNetworkInfoList,
                                                                                out List<NetworkInfo> vfdNetworkInfoList,
                                                                                out List<NetworkInfo> otherNetworkInfoList))
            {
                if (networkTopologyViewModel != null &&
                    masterDevice != null &&
                    networkTopologyViewModel.TryGetCANopenWorkingMode(masterDevice, out ASCANopenMode cANopenMode))
                {
                    // Special mode: servo and inverter station numbers must lie in their
                    // special-mode ranges. A failure highlights the line and returns an error with
                    // isWarning still false.
                    if (cANopenMode == ASCANopenMode.SPECIAL)
                    {
                        errorMessageKey = CheckCANopenRemoteAndSpectialModeConnectCorrect(solradexNetworkInfoList, vfdNetworkInfoList);
                        if (!string.IsNullOrEmpty(errorMessageKey))
                        {
                            networkTopologyViewModel.HighlightErrorCommLine(networkTopologyViewModel.NetworkLines.FirstOrDefault(s => s.NetworkLineID == line.NetworkLineID)?.NetworkLineName);
                        }
                    }
                    else if (cANopenMode == ASCANopenMode.MASTER)
                    {
                        // Master mode: the message lists the allowed station number ranges for
                        // servo special mode, AS00SCM remote mode, inverter special mode and DS301
                        // slaves, without testing any station number.
                        errorMessageKey = UIFrameworkManager.LanguageManager.GetString("NWC_WANING_MESSAGE_CANOPEN_BLEND_MODE");
                        errorMessageKey += "\n" + SPACE + LEFT_THICK_PARENTHESES + UIFrameworkManager.LanguageManager.GetString("BOP_ServoDevice")
                                        + UIFrameworkManager.LanguageManager.GetString("NWC_CANOPEN_DELTA_SPECIAL_MODE") + RIGHT_THICK_PARENTHESES
                                        + SPACE + UIFrameworkManager.LanguageManager.GetString("BOP_SETTTING_RANGE")
                                        + SPACE + SolradexNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_LOWER
                                        + MINUS + SolradexNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_UPPER;
                        errorMessageKey += "\n" + SPACE + LEFT_THICK_PARENTHESES + ASS00CM_MODULE_NAME
                                        + UIFrameworkManager.LanguageManager.GetString("NWC_CANOPEN_REMOTE_MODE") + RIGHT_THICK_PARENTHESES
                                        + SPACE + UIFrameworkManager.LanguageManager.GetString("BOP_SETTTING_RANGE")
                                        + SPACE + SCMStationId.CANOPEN_SCM_RTU_MODE_STATIONID_LOWER
                                        + MINUS + SCMStationId.CANOPEN_SCM_RTU_MODE_STATIONID_UPPER;
                        errorMessageKey += "\n" + SPACE + LEFT_THICK_PARENTHESES + UIFrameworkManager.LanguageManager.GetString("BOP_InverterDevice")
                                        + UIFrameworkManager.LanguageManager.GetString("NWC_CANOPEN_DELTA_SPECIAL_MODE") + RIGHT_THICK_PARENTHESES
                                        + SPACE + UIFrameworkManager.LanguageManager.GetString("BOP_SETTTING_RANGE")
                                        + SPACE + VfdNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_LOWER
                                        + MINUS + VfdNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_UPPER;
                        errorMessageKey += "\n" + SPACE + LEFT_THICK_PARENTHESES + UIFrameworkManager.LanguageManager.GetString("NWC_Canopen_WorkMode_Slave")
                                        + UIFrameworkManager.LanguageManager.GetString("NWC_CANOPEN_WORKMODE_DS301") + RIGHT_THICK_PARENTHESES
                                        + SPACE + UIFrameworkManager.LanguageManager.GetString("BOP_SETTTING_RANGE")
                                        + SPACE + CANopenSlaveDS301ModeId.CANOPEN_SLAVE_DS301_MODE_STATIONID_LOWER
                                        + MINUS + CANopenSlaveDS301ModeId.CANOPEN_SLAVE_DS301_MODE_STATIONID_UPPER;

                        // The message built above always has content, so master mode always ends
                        // as a warning.
                        if (!string.IsNullOrEmpty(errorMessageKey)) isWarning = true;
                    }
                }
            }

            return errorMessageKey;
        }

        /// <summary>
        /// Gathers every slave's CANopen network info on the line and appends a warning for each
        /// station number outside 1 to 64. Values that do not parse as integers are skipped: "0"
        /// and "65" are reported, while "64" and "-" are not. The result is empty when all pass or
        /// there are no slaves.
        /// </summary>
        private string CheckCANopenSlaveStationId(NetworkTopologyViewModel networkTopologyViewModel, NetworkLineInfo line)
        {
            string errorMessageKey = string.Empty;
            if (GetCANopenSlaveNetworkInfoListForNetworkLine(networkTopologyViewModel,
                                                            line, out List<NetworkInfo> lstNetworkInfoSlave) &&
                networkTopologyViewModel != null &&
                lstNetworkInfoSlave.Any())
            {
                foreach (var networkInfo in lstNetworkInfoSlave)
                {
                    int stationId = 0;
                    if (int.TryParse(networkInfo?.StationInfo, out stationId))
                    {
                        if (stationId < 1 || stationId > 64)
                        {
                            // Each warning ends in a newline, and all of them are joined into one
                            // string.
                            errorMessageKey += UIFrameworkManager.LanguageManager.GetString("COM_STATION_NUMBER_WARNING") + networkInfo.StationInfo + "\n";
                        }
                    }
                }

            }

            return errorMessageKey;
        }

        /// <summary>
        /// v1.3.6 的版本不能執行CANopen 設備的 MainDevice 與
        /// Remote, Special, DS301 混用模式的檢查。
        /// </summary>
        private string CheckCANopenDS301AndSpecialAndRemoteModeConnectCorrect(List<NetworkInfo> solradexNetworkInfoList,
                                                                                List<NetworkInfo> vfdNetworkInfoList,
                                                                                List<NetworkInfo> otherNetworkInfoList)
        {
            // Checks station numbers in three groups. If any group has an out-of-range value, it
            // returns a message listing all four allowed ranges. Each group stops at its first bad
            // value, and null entries and non-numeric values are skipped. If any list is null,
            // nothing is checked and the result is empty.
            string errorMessageKey = string.Empty;
            bool hasSolradexSpecialModeErrStationId = false;
            bool hasVfdSpecialModeErrStationId = false;
            bool hasOtherModeErrStationId = false;
            int stationId = 0;

            if (solradexNetworkInfoList != null &&
                vfdNetworkInfoList != null &&
                otherNetworkInfoList != null)
            {
                foreach (var solradex in solradexNetworkInfoList)
                {
                    if (solradex != null && int.TryParse(solradex?.StationInfo, out stationId))
                    {
                        if (stationId < SolradexNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_LOWER
                            || stationId > SolradexNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_UPPER)
                        {
                            hasSolradexSpecialModeErrStationId = true;
                            break;
                        }
                    }
                }
                foreach (var vfd in vfdNetworkInfoList)
                {
                    if (vfd != null && int.TryParse(vfd?.StationInfo, out stationId))
                    {
                        if (stationId < VfdNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_LOWER
                            || stationId > VfdNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_UPPER)
                        {
                            hasVfdSpecialModeErrStationId = true;
                            break;
                        }
                    }
                }
                foreach (var other in otherNetworkInfoList)
                {
                    if (other != null && int.TryParse(other?.StationInfo, out stationId))
                    {
                        // Other devices pass if their station number lies in either of the two
                        // ranges. They fail only when outside both.
                        if ((stationId < OtherNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_LOWER_1
                            || stationId > OtherNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_UPPER_1)
                            &&
                            (stationId < OtherNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_LOWER_2
                            || stationId > OtherNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_UPPER_2))
                        {
                            hasOtherModeErrStationId = true;
                            break;
                        }
                    }
                }
            }
            if (hasSolradexSpecialModeErrStationId || hasVfdSpecialModeErrStationId || hasOtherModeErrStationId)
            {
                errorMessageKey = UIFrameworkManager.LanguageManager.GetString("NWC_WANING_MESSAGE_CANOPEN_BLEND_MODE");
                errorMessageKey += "\n" + SPACE + LEFT_THICK_PARENTHESES + UIFrameworkManager.LanguageManager.GetString("BOP_ServoDevice")
                        + UIFrameworkManager.LanguageManager.GetString("NWC_CANOPEN_DELTA_SPECIAL_MODE") + RIGHT_THICK_PARENTHESES
                        + SPACE + UIFrameworkManager.LanguageManager.GetString("BOP_SETTTING_RANGE")
                        + SPACE + SolradexNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_LOWER
                        + MINUS + SolradexNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_UPPER;
                errorMessageKey += "\n" + SPACE + LEFT_THICK_PARENTHESES + ASS00CM_MODULE_NAME
                                         + UIFrameworkManager.LanguageManager.GetString("NWC_CANOPEN_REMOTE_MODE") + RIGHT_THICK_PARENTHESES
                                         + SPACE + UIFrameworkManager.LanguageManager.GetString("BOP_SETTTING_RANGE")
                                         + SPACE + SCMStationId.CANOPEN_SCM_RTU_MODE_STATIONID_LOWER
                                         + MINUS + SCMStationId.CANOPEN_SCM_RTU_MODE_STATIONID_UPPER;
                errorMessageKey += "\n" + SPACE + LEFT_THICK_PARENTHESES + UIFrameworkManager.LanguageManager.GetString("BOP_InverterDevice")
                        + UIFrameworkManager.LanguageManager.GetString("NWC_CANOPEN_DELTA_SPECIAL_MODE") + RIGHT_THICK_PARENTHESES
                        + SPACE + UIFrameworkManager.LanguageManager.GetString("BOP_SETTTING_RANGE")
                        + SPACE + VfdNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_LOWER
                        + MINUS + VfdNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_UPPER;
                // The range for other devices shows both intervals separated by a slash.
                errorMessageKey += "\n" + SPACE + LEFT_THICK_PARENTHESES + UIFrameworkManager.LanguageManager.GetString("BOP_DeltaOrThirdPartyDevice")
                        + RIGHT_THICK_PARENTHESES + SPACE + UIFrameworkManager.LanguageManager.GetString("BOP_SETTTING_RANGE")
                        + SPACE + OtherNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_LOWER_1
                        + MINUS + OtherNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_UPPER_1
                        + SPACE + SLASH + SPACE + OtherNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_LOWER_2
                        + MINUS + OtherNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_UPPER_2;
            }

            return errorMessageKey;
        }

        /// <summary>
        /// Checks only the servo and inverter lists, and the message names only the groups that
        /// failed. Null entries and non-numeric station numbers are skipped, and a null list gives
        /// an empty result.
        /// </summary>
        private string CheckCANopenRemoteAndSpectialModeConnectCorrect(List<NetworkInfo> solradexNetworkInfoList,
                                                                                 List<NetworkInfo> vfdNetworkInfoList)
        {
            string errorMessageKey = string.Empty;
            bool hasSolradexSpecialModeErrStationId = false;
            bool hasVfdSpecialModeErrStationId = false;
            int stationId = 0;

            if (solradexNetworkInfoList != null &&
                vfdNetworkInfoList != null)
            {
                foreach (var solradex in solradexNetworkInfoList)
                {
                    if (solradex != null && int.TryParse(solradex?.StationInfo, out stationId))
                    {
                        if (stationId < SolradexNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_LOWER
                            || stationId > SolradexNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_UPPER)
                        {
                            hasSolradexSpecialModeErrStationId = true;
                            break;
                        }
                    }
                }
                foreach (var vfd in vfdNetworkInfoList)
                {
                    if (vfd != null && int.TryParse(vfd?.StationInfo, out stationId))
                    {
                        if (stationId < VfdNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_LOWER
                            || stationId > VfdNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_UPPER)
                        {
                            hasVfdSpecialModeErrStationId = true;
                            break;
                        }
                    }
                }
            }
            if (hasSolradexSpecialModeErrStationId || hasVfdSpecialModeErrStationId)
            {
                errorMessageKey = UIFrameworkManager.LanguageManager.GetString("NWC_INVALID_NETWORKINFO");
                if (hasSolradexSpecialModeErrStationId)
                {
                    // Each failing group adds a new line with its label and its allowed range in
                    // round brackets.
                    errorMessageKey += "\n" + SPACE + LEFT_PARENTHESES + UIFrameworkManager.LanguageManager.GetString("BOP_ServoDevice")
                            + SPACE + SolradexNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_LOWER + MINUS
                            + SolradexNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_UPPER + RIGHT_PARENTHESES;
                }
                if (hasVfdSpecialModeErrStationId)
                {
                    errorMessageKey += "\n" + SPACE + LEFT_PARENTHESES + UIFrameworkManager.LanguageManager.GetString("BOP_InverterDevice")
                        + SPACE + VfdNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_LOWER + MINUS
                            + VfdNwRelatedParasAddress.CANOPEN_SPECIAL_MODE_STATIONID_UPPER + RIGHT_PARENTHESES;
                }

            }

            return errorMessageKey;
        }

        /// <summary>
        /// Splits the CANopen network info of every device on the line into servo, inverter and
        /// other lists, and picks out the master. It returns false only when the model or the line
        /// is null. Otherwise it returns true, even when no master is found.
        /// </summary>
        private bool GetCANopenNetworkInfoListAndMasterNetworkNodeInfoForNetworkLine(NetworkTopologyViewModel networkTopologyViewModel,
                                                                                     NetworkLineInfo line,
                                                                                     out NetworkNodeInfo masterDevice,
                                                                                     out List<NetworkInfo> solradexNetworkInfoList,
                                                                                     out List<NetworkInfo> vfdNetworkInfoList,
                                                                                     out List<NetworkInfo> otherNetworkInfoList)
        {
            bool result = false;
            masterDevice = null;
            solradexNetworkInfoList = new List<NetworkInfo>();
            vfdNetworkInfoList = new List<NetworkInfo>();
            otherNetworkInfoList = new List<NetworkInfo>();

            if (networkTopologyViewModel != null && line != null)
            {
                foreach (KeyValuePair<string, int> device in line.DeviceIndexDictionary)
                {
                    // Device ids with no matching node are skipped.
                    NetworkNodeInfo networkNodeInfo = networkTopologyViewModel.NetworkDevices.FirstOrDefault(s => s.DeviceId == device.Key);
                    if (networkNodeInfo != null)
                    {
                        // CANopen network info for the device, on the port given by the dictionary
                        // value.
                        IEnumerable<NetworkInfo> lstNetworkInfo = NetworkDataAPI.GetNetworkInfoList(networkNodeInfo, device.Value, FieldbusType.CANopen);
                        if (networkNodeInfo.DeviceDescription != null)
                        {
                            // The master must be an AS-series controller with a master module
                            // whose id equals CANopenMasterNodeId. Its own info goes into no list.
                            // If several devices qualify, the last one found is kept.
                            if (networkNodeInfo.DeviceDescription.Product.ProdCategory == ProdCate.Controller &&
                                networkNodeInfo.DeviceDescription.Product.ProdSeries.Contains("AS") &&
                                networkNodeInfo.ControllerModule != null &&
                                networkNodeInfo.ControllerModule.ModuleType == HWProductFunction.Master &&
                                networkNodeInfo.DeviceId == networkTopologyViewModel.CANopenMasterNodeId)
                            {
                                masterDevice = networkNodeInfo;
                            }
                            else if (networkNodeInfo.DeviceDescription.Product.ProdCategory == ProdCate.ServoDrive)
                            {
                                solradexNetworkInfoList.AddRange(lstNetworkInfo);
                            }
                            else if (networkNodeInfo.DeviceDescription.Product.ProdCategory == ProdCate.InverterDrive)
                            {
                                vfdNetworkInfoList.AddRange(lstNetworkInfo);
                            }
                            else if (networkNodeInfo.ControllerModule == null)
                            {
                                // Controllers that have a module but are not the master match no
                                // branch, so they are left out of all lists.
                                otherNetworkInfoList.AddRange(lstNetworkInfo);
                            }
                        }
                        else
                        {
                            // Devices with no description are treated as other devices.
                            otherNetworkInfoList.AddRange(lstNetworkInfo);
                        }
                    }
                }
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Gathers the CANopen network info of every device on the line except a PLC controller
        /// whose id is the CANopen master node. Devices with no description are always included. It
        /// returns false only for a null model or line.
        /// </summary>
        private bool GetCANopenSlaveNetworkInfoListForNetworkLine(NetworkTopologyViewModel networkTopologyViewModel,
                                                                                     NetworkLineInfo line,
                                                                                     out List<NetworkInfo> slaveNetworkInfoList)
        {
            bool result = false;
            slaveNetworkInfoList = new List<NetworkInfo>();

            if (networkTopologyViewModel != null && line != null)
            {
                foreach (KeyValuePair<string, int> device in line.DeviceIndexDictionary)
                {
                    NetworkNodeInfo networkNodeInfo = networkTopologyViewModel.NetworkDevices.FirstOrDefault(s => s.DeviceId == device.Key);
                    if (networkNodeInfo != null)
                    {
                        IEnumerable<NetworkInfo> lstNetworkInfo = NetworkDataAPI.GetNetworkInfoList(networkNodeInfo, device.Value, FieldbusType.CANopen);
                        if (networkNodeInfo.DeviceDescription != null)
                        {
                            if (!DeviceOption.IsPlcController(networkNodeInfo.DeviceDescription.Product.ProdSeries) || networkNodeInfo.DeviceId != networkTopologyViewModel.CANopenMasterNodeId)
                            {
                                slaveNetworkInfoList.AddRange(lstNetworkInfo);
                            }
                        }
                        else
                        {
                            slaveNetworkInfoList.AddRange(lstNetworkInfo);
                        }
                    }
                }
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Accepts a line with fewer than three devices. Three or more sets the limit message key
        /// and returns false. A null line returns false with an empty key, so the caller adds
        /// nothing.
        /// </summary>
        private bool CheckRs232ConnectCorrect(NetworkLineInfo networkLine, out string errorMessageKey)
        {
            errorMessageKey = string.Empty;
            if (networkLine != null && networkLine.DeviceIndexDictionary.Count < 3)
            // 兩台連接時，沒有站號，所以一定只會被視為一台設備(SCM沒有資訊)
            {
                return true;
            }
            else if (networkLine != null && networkLine.DeviceIndexDictionary.Count >= 3)
            {
                errorMessageKey = "NWC_WARNING_MESSAGE_RS232_CONNECT_LIMIT";
            }
            return false;
        }

        /// <summary>
        /// Checks each device beside the main rack with the topology model's CheckIsValidSCMConnect
        /// and returns at the first failure. The key is the CANopen or Modbus limit key, chosen by
        /// the line's fieldbus. Null inputs return the Modbus key at once.
        /// </summary>
        private bool CheckSCMConnectCorrect(NetworkTopologyViewModel networkTopologyViewModel, NetworkLineInfo networkLine,
                                                    ObservableCollection<NetworkNodeInfo> networkDevices, out string errorMessageKey)
        {
            errorMessageKey = string.Empty;
            if (networkLine == null || networkLine.FieldbusType == null || networkDevices == null || networkTopologyViewModel == null)
            {
                errorMessageKey = "NWC_WANING_MESSAGE_SCM_CONNECT_LIMIT_MODBUS";
                return false;
            }

            foreach (var item in networkLine.DeviceIndexDictionary.Keys)
            {
                NetworkNodeInfo device = networkDevices.FirstOrDefault(dev => dev.DeviceId == item);
                if (device != null && device.IsModelRightLeftSideOfMainRack)
                {
                    if (!networkTopologyViewModel.CheckIsValidSCMConnect(networkLine.FieldbusType.Value, device, networkLine)) // 檢查距主機Model是否有連接其他的SCM
                    {
                        if (networkLine.FieldbusType == FieldbusType.CANopen)
                        {
                            errorMessageKey = "NWC_WANING_MESSAGE_SCM_CONNECT_LIMIT";
                        }
                        else
                        {
                            errorMessageKey = "NWC_WANING_MESSAGE_SCM_CONNECT_LIMIT_MODBUS";
                        }
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds one row list per network line, keyed by line id. Line ids must be unique, because
        /// Dictionary.Add throws on a repeated key.
        /// </summary>
        private Dictionary<string, List<DeviceListTableRowModel>> GetDeviceInfoDict()
        {
            Dictionary<string, List<DeviceListTableRowModel>> deviceInfoDict = new Dictionary<string, List<DeviceListTableRowModel>>();
            foreach (NetworkLineInfo line in networkTopologyViewModel.NetworkLines)
            {
                SetDevRowModelInDictionary(ref deviceInfoDict, line);
            }

            return deviceInfoDict;
        }

        /// <summary>
        /// Builds rows only for the line whose id matches nwLineUid. The id is expected to name an
        /// existing line.
        /// </summary>
        private Dictionary<string, List<DeviceListTableRowModel>> GetDeviceInfoDict(string nwLineUid)
        {
            Dictionary<string, List<DeviceListTableRowModel>> deviceInfoDict = new Dictionary<string, List<DeviceListTableRowModel>>();
            NetworkLineInfo networkLine = networkTopologyViewModel.NetworkLines.FirstOrDefault(lineModel => lineModel.NetworkLineID == nwLineUid);
            SetDevRowModelInDictionary(ref deviceInfoDict, networkLine);

            return deviceInfoDict;
        }

        /// <summary>
        /// Creates one DeviceListTableRowModel for each device id on the line that exists in
        /// NetworkDevices, and adds the list under the line's id. Each row carries the port,
        /// fieldbus, product type, sub info, and the station number or IP used by the checks.
        /// </summary>
        private void SetDevRowModelInDictionary(ref Dictionary<string, List<DeviceListTableRowModel>> deviceInfoDict, NetworkLineInfo lineModel)
        {
            // The first pass gathers the node objects, so the second pass can look them up by id.
            List<NetworkNodeInfo> lstTempDevModels = new List<NetworkNodeInfo>();
            foreach (var pair in lineModel.DeviceIndexDictionary)
            {
                if (networkTopologyViewModel != null && networkTopologyViewModel.NetworkDevices.Any(s => s.DeviceId == pair.Key))
                {
                    lstTempDevModels.Add(networkTopologyViewModel.NetworkDevices.FirstOrDefault(dev => dev.DeviceId == pair.Key));
                }
            }

            List<DeviceListTableRowModel> tbDevDvies = new List<DeviceListTableRowModel>();
            foreach (var pair in lineModel.DeviceIndexDictionary)
            {
                if (networkTopologyViewModel != null && networkTopologyViewModel.NetworkDevices.Any(s => s.DeviceId == pair.Key))
                {
                    DeviceListTableRowModel newGetDevmodel = new DeviceListTableRowModel();
                    NetworkNodeInfo networkNodeInfo = lstTempDevModels.FirstOrDefault(dev => dev.DeviceId == pair.Key);

                    string productSeries = networkNodeInfo.DeviceDescription?.Product?.ProdSeries;
                    newGetDevmodel.DeviceModel = networkNodeInfo;
                    // PortID holds the port index from the line's dictionary as text. The
                    // invalid-data check compares it with the connection's port id converted the
                    // same way.
                    newGetDevmodel.PortID = pair.Value.ToString();
                    newGetDevmodel.FieldBusType = lineModel.FieldbusType;
                    newGetDevmodel.ProductType = NetworkDataAPI.GetDeviceProductType(networkNodeInfo);
                    // Connection on the port this line uses. Without one, the row is still added
                    // but NetworkInfo stays null, so the row is left out of duplicate grouping.
                    var connectInfo = networkNodeInfo.ConnectionStatus.Connections.FirstOrDefault(conn => conn.PortID == pair.Value);
                    NetworkInfo networkInfo;
                    if (connectInfo != null)
                    {
                        #region 「避免出現乙太網路資訊不齊全，站號「-」、頻寬「－」和站位佔用「－」資訊憑空出現直接不予理會」之版本
                        // SOLRADEX-A3 and SOLRADEX-B3 ports are matched by interface type first, then by
                        // fieldbus. If neither is set, the first port info is used. Other products
                        // match by interface type only.
                        if (productSeries == "SOLRADEX-A3"
                            || productSeries == "SOLRADEX-B3")
                        {
                            // When the line has an interface type, the first port info with that
                            // interface wins, even if its fieldbus differs from the line's.
                            networkInfo = lineModel.InterfaceType != null
                                         ? connectInfo.ConnectedPortInfoCollection.FirstOrDefault(x => x.InterfaceType == lineModel.InterfaceType.Value)
                                             : lineModel.FieldbusType is null
                                                 ? connectInfo.ConnectedPortInfoCollection.FirstOrDefault()
                                                     : connectInfo.ConnectedPortInfoCollection.FirstOrDefault(nwInfo => nwInfo.FieldbusType == lineModel.FieldbusType.Value);
                        }
                        else
                        {
                            networkInfo = lineModel.InterfaceType is null
                                          ? connectInfo.ConnectedPortInfoCollection.FirstOrDefault()
                                              : connectInfo.ConnectedPortInfoCollection.FirstOrDefault(nwInfo => nwInfo.InterfaceType == lineModel.InterfaceType.Value);
                        }
                        #endregion
                        if (networkInfo != null)
                        {
                            // Blank sub info becomes null. Otherwise it is replaced by its
                            // localized enum description, which is what the sub info comparison in
                            // CheckDuplicateNetworkInfo sees.
                            newGetDevmodel.StationSubInfo = string.IsNullOrWhiteSpace(networkInfo.StationSubInfo)
                                                            ? null
                                                            : NetworkDataAPI.GetCommunicationEnumLanguageDesc(networkNodeInfo, networkInfo.StationSubInfo, pair.Value.ToString());
                            // When an IP address is present, it is used instead of the station
                            // number as the value compared for duplicates.
                            newGetDevmodel.NetworkInfo = networkInfo.IPAddress is null ? networkInfo.StationInfo : networkInfo.IPAddress;
                        }
                    }
                    // Devices whose port lookup found nothing are still added, with only port,
                    // fieldbus and product type filled in.
                    tbDevDvies.Add(newGetDevmodel);
                }
            }

            deviceInfoDict.Add(lineModel.NetworkLineID, tbDevDvies);
        }


        private bool CanNWCheckExecute()
        {
            return !IsCommandDisbled;
        }

        /// <summary>
        /// Shows a message box with the method name. CanNWSCMInfoExecute returns false, so the
        /// bound command stays disabled.
        /// </summary>
        private void OnNWSCMInfo()
        {
            MessageBoxService.Show("OnNWSCMInfo");
        }

        private bool CanNWSCMInfoExecute()
        {
            return false;
        }

        /// <summary>
        /// Shows a message box with the method name. CanNWExportENIExecute returns false, so the
        /// bound command stays disabled.
        /// </summary>
        private void OnNWExportENI()
        {
            MessageBoxService.Show("OnNWExportENI");
        }

        private bool CanNWExportENIExecute()
        {
            return false;
        }

        /// <summary>
        /// Reads the toggle's current state. When on, it sets the model's H hot-key flag and
        /// refreshes highlighting; when off, it clears the flag and removes the highlighting.
        /// </summary>
        private void OnNWLineHint()
        {
            if (IsChecked_NWLineHint)
            {
                networkTopologyViewModel.IsActiveHotKey_H = true;
                networkTopologyViewModel.UpdateHotKeyHighlighter();
            }
            else
            {
                networkTopologyViewModel.IsActiveHotKey_H = false;
                networkTopologyViewModel.CleanHotKeyHighlighter();
            }
        }

        private bool CanNWLineHintExecute()
        {
            return true;
        }

        /// <summary>
        /// Sets the topology model's active tool to pan when hand mode is checked, and back to the
        /// pointer tool otherwise.
        /// </summary>
        private void OnNWHandMode()
        {
            if (IsChecked_NWHandMode)
            {
                networkTopologyViewModel.ActiveTool = networkTopologyViewModel.PanTool;

            }
            else
            {
                networkTopologyViewModel.ActiveTool = networkTopologyViewModel.PointerTool;
            }
        }

        /// <summary>
        /// Flips the model's color description visibility on each call. It does not read or set any
        /// toggle property in this class.
        /// </summary>
        private void OnColorDescript()
        {
            networkTopologyViewModel.IsColorDescriptionShow = !networkTopologyViewModel.IsColorDescriptionShow;
        }

        private bool CanNWHandModeExecute()
        {
            return true;
        }
        #endregion

        /// <summary>
        /// Releases the references to the topology model and the error list, and empties and drops
        /// the result dictionary.
        /// </summary>
        protected override void OnDispose()
        {
            networkTopologyViewModel = null;
            errorListManager = null;
            dictErrorResult?.Clear();
            dictErrorResult = null;
        }
    }
}
