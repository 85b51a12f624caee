/*
 * Collects a drive's system information, its current and past fault codes, and its fault-code
 * catalogue from the device description, and feeds them to a tabbed panel view model.
 * AppendTreeNode sets up a tree node whose double-click opens the panel. The panel is built
 * lazily, and its RefreshView event and reset delegate call back into Vm_RefreshHandler and
 * Vm_ResetHandler. A refresh reloads the catalogue, then the system data, then the error lists,
 * reading parameters or raw addresses chosen by the series code held from construction. The lists,
 * the system-data dictionary and the catalogue are fields shared by the refresh methods and pushed
 * to the view model's tab models after each read, and most failures are logged and turned into
 * empty results.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Imaging;
using PelreLin.DranoVel.Common.Utility.Extension;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Function.SystemErrorInfo;
using PelreLin.DranoVel.Product.Function.SysInformation;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Vfd.Function.Communication;
using PelreLin.DranoVel.Vfd.Function.Configuration;
using PelreLin.DranoVel.Vfd.Product;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.Function;

namespace PelreLin.DranoVel.Vfd.Function.SystemErrInfo
{
    /// <summary>
    /// VfdSystemInfoManager 系統資訊與錯誤資訊管理
    /// </summary>
    public class VfdSystemInfoManager : VfdNodeBase
    {
        #region const

        /// <summary>
        /// Tree Node Name
        /// </summary>
        public const string NODE_NAME = "ErrorMessage";

        /// <summary>
        /// Error Title Message
        /// </summary>
        public const string ERROR_TITLE_NAME = "[VfdSystemError]";

        /// <summary>
        /// 清除錯誤位址1 
        /// </summary>
        public const int ERROR_RESET_ADDRESS1 = 0x2002;

        /// <summary>
        /// 清除錯誤位址2
        /// </summary>
        public const int ERROR_RESET_ADDRESS2 = 0x6000;

        /// <summary>
        /// 無錯誤代碼
        /// </summary>
        public const string ERRORCODE_NOERROR = "0000";

        #endregion

        #region Fields

        /// <summary>
        /// VFD的通訊功能
        /// </summary>
        private readonly IVfdCommunication _communication;

        /// <summary>
        /// VFD的DDF檔
        /// </summary>
        private readonly IDeviceDescription _ddf;

        /// <summary>
        /// Device SeriesIdCode
        /// </summary>
        private readonly VfdSeriesIdCode _seriesIdCode;

        /// <summary>
        /// System Error Describe
        /// </summary>
        public Dictionary<string, List<AlarmMethodDescribe>> ErrorCheckDictionary { get; set; }

        /// <summary>
        /// Main View
        /// </summary>
        private FrameworkElement mainView;

        /// <summary>
        /// System Error ViewModel
        /// </summary>
        private SystemErrorPanelViewModel viewModel;

        /// <summary>
        /// tree node
        /// </summary>
        private ITreeNodeItem treeNode;

        /// <summary>
        /// Current Error List
        /// </summary>
        public ErrorItem[] CurrentErrorList
        {
            // ToArray hands out a copy of the list, so callers cannot add or remove entries in the
            // field, though the ErrorItem objects themselves are shared. The field is replaced on
            // each connected refresh and is null after Dispose.
            get { return this.currentErrorList.ToArray(); }
        }

        /// <summary>
        /// History Error List
        /// </summary>
        public ErrorItem[] HistoryErrorList
        {
            // Returns a snapshot array in the same way as CurrentErrorList.
            get { return this.historyErrorList.ToArray(); }
        }

        /// <summary>
        /// System Data
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> systemData =
            new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// 系統資訊區塊清單
        /// </summary>
        public IEnumerable<KeyValuePair<string, Dictionary<string, string>>> SystemData
        {
            // Exposes the same dictionary instance the refresh methods fill, typed as a sequence
            // of section name to rows of label and value.
            get => this.systemData;
            private set
            {
                if (value != null)
                {
                    // The value is cast back to the concrete dictionary type, so any other
                    // IEnumerable throws InvalidCastException. Dispose is the only assignment in
                    // this class, and it passes null.
                    this.systemData = (Dictionary<string, Dictionary<string, string>>)value;
                }
                else
                {
                    this.systemData = null;
                }

                // Bindings are notified even when the value is set to null.
                this.RaisePropertyChanged("SystemData");
            }
        }

        /// <summary>
        /// Current Error List 
        /// </summary>
        private List<ErrorItem> currentErrorList = new List<ErrorItem>();

        /// <summary>
        /// History Error List
        /// </summary>
        private List<ErrorItem> historyErrorList = new List<ErrorItem>();

        /// <summary>
        /// IsRefreshing Flag
        /// </summary>
        private bool isRefreshing;

        /// <summary>
        /// IsRefreshing Flag
        /// </summary>
        public bool IsRefreshing
        {
            get => isRefreshing;
            // Set raises change notification, but Vm_RefreshHandler assigns isRefreshing directly,
            // so its changes raise none.
            private set => Set(ref isRefreshing, value);
        }

        /// <summary>
        /// 是否已經Dispose
        /// </summary>
        private bool _isDisposed;

        #endregion

        #region Constructor

        /// <summary>
        /// VfdSystemInfoManager
        /// </summary>
        /// <param name="deviceResource">deviceResource</param>
        public VfdSystemInfoManager(IVfdResource deviceResource)
            : base(deviceResource)
        {
            // A null resource is tolerated here: communication and description stay null, the
            // series falls back to NULL, and InitialProperties then only logs.
            this._communication = deviceResource == null ? null : deviceResource.Communication;
            this._ddf = deviceResource == null ? null : deviceResource.DeviceDescription;
            this._seriesIdCode = deviceResource == null ? VfdSeriesIdCode.NULL : deviceResource.SeriesIdCode;
            // Loads the fault catalogue at construction so ErrorCheckDictionary is filled before
            // any view exists.
            this.InitialProperties();
        }

        /// <summary>
        /// InitialProperties
        /// </summary>
        private void InitialProperties()
        {
            try
            {
                // Both checks log and return, which leaves ErrorCheckDictionary null until a
                // refresh reloads it.
                if (this.DeviceResource == null)
                {
                    this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceReource is null");
                    return;
                }

                if (this._ddf == null)
                {
                    this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceReource.DeviceDescription is null");
                    return;
                }

                // Stored as read from the description file, without the TransFormErrorCodeHexToDec
                // step that RefreshErrorCheckList applies on later refreshes.
                this.ErrorCheckDictionary = this.GetErrorCheckList();
            }
            catch (Exception ex)
            {
                // An exception while loading the catalogue is logged together with its details and
                // leaves ErrorCheckDictionary unset.
                this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }

        /// <summary>
        /// 釋放
        /// </summary>
        /// <param name="disposing">是否釋放</param>
        protected override void Dispose(bool disposing)
        {
            // The guard makes repeated calls return at once; CleanBeforeRemoveToolNode is one path
            // that calls Dispose.
            if (this._isDisposed)
            {
                return;
            }

            if (this.viewModel != null)
            {
                // The view model is disposed and dropped before the view reference is cleared.
                this.viewModel.Dispose();
                this.viewModel = null;
            }

            this.mainView = null;
            ErrorCheckDictionary = null;
            // Goes through the property setter, so bindings are told that SystemData became null.
            SystemData = null;

            if (this.currentErrorList != null)
            {
                // Each error item is disposed before its list is dropped, and null entries are
                // skipped. Afterwards both list fields are null, so the list properties and
                // refresh methods must not be used after disposal.
                foreach (ErrorItem item in this.currentErrorList)
                {
                    item?.Dispose();
                }

                this.currentErrorList = null;
            }

            if (this.historyErrorList != null)
            {
                foreach (ErrorItem item in this.historyErrorList)
                {
                    item?.Dispose();
                }

                this.historyErrorList = null;
            }

            // The flag is set before base.Dispose, so a re-entrant call during base cleanup stops
            // at the guard.
            this._isDisposed = true;

            base.Dispose(disposing);
        }

        #endregion

        #region Method

        /// <inheritdoc />
        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            try
            {
                // Without a node nothing is configured, and a view built later receives a null
                // tree node.
                if (sourceNode == null)
                {
                    this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "sourceNode is null");
                    return;
                }

                // The key and an icon loaded by relative pack URI from the PI assembly identify
                // this node in the tree.
                sourceNode.Key = "CMS_SystemErrorInfo";
                sourceNode.Glyph = new BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_SystemErrorInfo.ico", UriKind.Relative));

                // Kept so InitialMainView can pass the node to the view model and copy its
                // ContentId.
                this.treeNode = sourceNode;

                // Double-click only opens the panel; all data loading happens through the view
                // model's refresh path.
                sourceNode.DoubleClick = () =>
                {
                    this.OpenDocument();
                };
            }
            catch (Exception ex)
            {
                this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }

        /// <summary>
        /// OpenDocument
        /// </summary>
        /// <returns>true or false</returns>
        public bool OpenDocument()
        {
            // Reading MainSystemInfoView builds the view on first use, and the layout manager's
            // result is returned as is.
            return UIFrameworkManager.LayoutManager.AddDocumentPanel(this.MainSystemInfoView, true);
        }

        /// <summary>
        /// MainSystemInfoView
        /// </summary>
        protected FrameworkElement MainSystemInfoView
        {
            get
            {
                // The view is rebuilt only when mainView is null, which is at first use or after
                // the Closed handler in InitialMainView has cleared it.
                if (this.mainView == null)
                {
                    this.InitialMainView();
                }

                return this.mainView;
            }
        }

        /// <summary>
        /// InitialMainView
        /// </summary>
        private void InitialMainView()
        {
            // Maps each tab's property name to whether that tab is shown; all five start enabled.
            Dictionary<string, bool> viewDictionay = new Dictionary<string, bool>() 
            {
                { MultiTabViewModel.GetSystemInfoVM_PropertyName(), true },
                { MultiTabViewModel.GetErrorInfoVM_PropertyName(), true },
                { MultiTabViewModel.GetErrorCheckListVM_PropertyName(), true },
                { MultiTabViewModel.GetProgramChangeLogVM_PropertyName(), true },
                { MultiTabViewModel.GetStatusChangeLogVM_PropertyName(), true }
            };

            // The program and status change-log tabs are switched off, leaving system info, error
            // info and the error check list visible.
            viewDictionay[MultiTabViewModel.GetProgramChangeLogVM_PropertyName()] = false;
            viewDictionay[MultiTabViewModel.GetStatusChangeLogVM_PropertyName()] = false;

            this.mainView = new SystemErrorPanelView();
            // DeviceResource.Device is dereferenced here, so building the view requires a non-null
            // DeviceResource.
            this.viewModel = new SystemErrorPanelViewModel(this.DeviceResource.Device, DeviceType.VFD, viewDictionay, treeNode);
            this.mainView.DataContext = this.viewModel;
            if (this.treeNode != null)
            {
                // The panel takes the tree node's ContentId only when a node was registered
                // through AppendTreeNode.
                this.viewModel.ContentId = this.treeNode.ContentId;
            }

            // The refresh event and the reset delegate are attached before OnRefresh is called, so
            // anything the first refresh raises through them reaches this class.
            this.viewModel.RefreshView += this.Vm_RefreshHandler;
            // tabIndex is a delegate slot taking an int, and Vm_ResetHandler does not use that
            // argument.
            this.viewModel.tabIndex = this.Vm_ResetHandler;
            // On close, only RefreshView is detached and mainView cleared, so the next
            // OpenDocument builds a new view and view model, and InitialMainView then replaces the
            // old view model in the field.
            this.viewModel.Closed += (sender, e) =>
            {
                this.viewModel.RefreshView -= this.Vm_RefreshHandler;
                this.mainView = null;
            };

            // Starts the first load with NonMessageShow, which Vm_RefreshHandler treats like the
            // refresh button when deciding to reload the error check list.
            this.viewModel.OnRefresh(RefreshType.NonMessageShow);
        }

        /// <inheritdoc />
        public override FrameworkElement GetView()
        {
            // A missing view is created through OpenDocument, so asking for the view also docks it
            // as a document panel.
            if (this.mainView == null)
            {
                this.OpenDocument();
            }

            return this.mainView;
        }

        /// <summary>
        /// Vm_RefreshHandler
        /// </summary>
        /// <param name="refreshType">reinit or reset</param>
        private void Vm_RefreshHandler(RefreshType refreshType)
        {
            try
            {
                // A missing resource or description stops the refresh before the busy flag is set.
                if (this.DeviceResource == null)
                {
                    this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceReource is null");
                    return;
                }

                if (this._ddf == null)
                {
                    this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceReource.DeviceDescription is null");
                    return;
                }

                // Set on the field, not the property; it is cleared again after the error
                // information step and in the exception handler.
                this.isRefreshing = true;

                // The banner always names the device; when the device is not connected, the
                // message adds a reason.
                if (this.IsConnected)
                {
                    this.viewModel.ShowCommunicationMessage(
                        true,
                        refreshType,
                        this.DeviceResource.DeviceName);
                }
                else
                {
                    string errorMessage = string.Empty;
                    // Only NotFound and NotMatched get a localized reason; any other verification
                    // result leaves the message empty.
                    switch (this._communication.LastVerifyResult)
                    {
                        case VerifyDeviceResultType.NotFound:
                            errorMessage = UIFrameworkManager.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_FOUND");
                            break;
                        case VerifyDeviceResultType.NotMatched:
                            errorMessage = UIFrameworkManager.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_MATCHED");
                            break;
                    }

                    this.viewModel.ShowCommunicationMessage(
                        false,
                        refreshType,
                        this.DeviceResource.DeviceName,
                        errorMessage);
                }

                // The fault catalogue is reloaded only for the refresh button and the silent
                // initial load; other refresh types keep the current catalogue.
                if (refreshType == RefreshType.RefreshBtn || refreshType == RefreshType.NonMessageShow)
                {
                    this.RefreshErrorCheckList();
                }

                // While the oscilloscope is capturing, an information box is shown and the device
                // reads below are skipped, so system data and error lists keep their previous
                // values.
                if (this.DeviceResource.FunctionExecutionStatus?.IsAvailble == true && this.DeviceResource.FunctionExecutionStatus.GetFunctionExecutionStatus(FuncExe.OscilloscopeCapturing))
                {
                    var caption = UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION");
                    MessageBoxService.Show(
                        UIFrameworkManager.LanguageManager.GetString("CMS_MSG_DEVICEINFOUPDATE_SCOPECAPTURING"),
                        caption,
                        MessageBoxImage.Information);
                    return;
                }

                // System data is read before error information, and RefreshErrorInformation hands
                // ErrorCheckDictionary to the error tab, so the catalogue reload above must come
                // first.
                this.RefreshSystemInformation();
                this.RefreshErrorInformation(false);

                this.isRefreshing = false;
            }
            catch (Exception ex)
            {
                // A failure anywhere in the refresh is logged, and the busy flag is cleared so
                // later refreshes are not shown as running.
                this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
                this.isRefreshing = false;
            }
        }

        /// <summary>
        /// Vm_ResetHandler
        /// </summary>
        private void Vm_ResetHandler(int systemErrorInfoDataContextIndex)
        {
            try
            {
                // Each failed precondition is only logged, and the property notifications below
                // are still raised.
                if (this.DeviceResource == null)
                {
                    this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceReource is null");
                }
                else if (this.DeviceResource.ParameterUnit == null)
                {
                    this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceReource.ParameterUnit is null");
                }
                else if (this.IsConnected && this.DeviceResource.VirtualKeyPad.Reset(out _))
                {
                    // Runs only when the device is connected and the keypad Reset call succeeded;
                    // isReset true makes GetHistoryErrorList read a shortened range or nothing.
                    this.RefreshErrorInformation(true);
                }

                // These notifications go out whether or not a reset happened, so bindings re-read
                // the current snapshots.
                this.RaisePropertyChanged("SystemData");
                this.RaisePropertyChanged("CurrentErrorList");
                this.RaisePropertyChanged("HistoryErrorList");
            }
            catch (Exception ex)
            {
                this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }

        /// <summary>
        /// 調用刷新ErrorCheckList
        /// </summary>
        private void InvokeRefreshErrorCheckList()
        {
            // Passes the shared dictionary reference, not a copy, so the tab sees later
            // reassignments only on the next call.
            this.viewModel.MultiTabVM.ErrorCheckListVM.updateErrorCheckList(ErrorCheckDictionary);
        }

        /// <summary>
        /// 調用刷新ErrorInformation
        /// </summary>
        private void InvokeRefreshErrorInformation()
        {
            // The error tab receives the live list objects, not the array copies returned by
            // CurrentErrorList and HistoryErrorList.
            this.viewModel.MultiTabVM.ErrorInfoVM.GeneralErrorLog(this.IsConnected, this.currentErrorList, this.historyErrorList);
        }

        /// <summary>
        /// 調用刷新SystemInformation
        /// </summary>
        private void InvokeRefreshSystemInformation()
        {
            // Keys and Values of one Dictionary enumerate in matching order, so the two lists stay
            // index-aligned for the system info tab.
            var systemData_Key = this.systemData.Keys.ToList();
            var systemData_Value = this.systemData.Values.ToList();
            this.viewModel.MultiTabVM.SystemInfoVM.SystemInfo(this.IsConnected, systemData_Key, systemData_Value);
        }

        /// <summary>
        /// RefreshSystemInformation
        /// </summary>
        public void RefreshSystemInformation()
        {
            try
            {
                // With no resource, the old systemData is kept and still pushed to the tab below.
                if (this.DeviceResource == null)
                {
                    this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceReource is null");
                }
                else if (this.IsConnected)
                {
                    // Replaces the dictionary object, so anything holding the earlier SystemData
                    // instance keeps the old rows.
                    this.systemData = this.GetSystemData();
                }
                else
                {
                    // When the device is disconnected, the same dictionary is emptied in place and
                    // the tab shows no rows.
                    this.systemData.Clear();
                }

                this.InvokeRefreshSystemInformation();
                this.RaisePropertyChanged("SystemData");
            }
            catch (Exception ex)
            {
                this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }

        /// <summary>
        /// 刷新ErrorInformation
        /// </summary>
        /// <param name="isReset">Reset is pressed</param>
        public void RefreshErrorInformation(bool isReset)
        {
            try
            {
                if (this.IsConnected)
                {
                    // The current list is read first because its count tells GetHistoryErrorList
                    // whether a fault is active. For example, a device reporting code 7 yields one
                    // item, so isErrorNow is true.
                    this.currentErrorList = this.GetCurrentErrorList();
                    this.historyErrorList = this.GetHistoryErrorList(this.currentErrorList.Count > 0, isReset);
                }
                else
                {
                    // When the device is disconnected, both lists are emptied in place rather than
                    // replaced.
                    this.currentErrorList.Clear();
                    this.historyErrorList.Clear();
                }

                // The catalogue is assigned before InvokeRefreshErrorInformation, so the error tab
                // holds the latest catalogue when it receives the lists.
                this.viewModel.MultiTabVM.ErrorInfoVM.ErrorCheckDictionary = ErrorCheckDictionary;
                this.InvokeRefreshErrorInformation();
            }
            catch (Exception ex)
            {
                this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }

        /// <summary>
        /// 刷新ErrorCheckList
        /// </summary>
        private void RefreshErrorCheckList()
        {
            try
            {
                // The catalogue is rebuilt from the description on every call, using whatever
                // language is current at that moment.
                var errorCheckList = this.GetErrorCheckList();
                // The raw codes pass through CommonUtility.TransFormErrorCodeHexToDec before they
                // are stored and sent to the check-list tab.
                ErrorCheckDictionary = CommonUtility.TransFormErrorCodeHexToDec(errorCheckList);
                this.InvokeRefreshErrorCheckList();
            }
            catch (Exception ex)
            {
                this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }

        /// <summary>
        /// 取得系統資訊
        /// </summary>
        /// <returns>系統資訊</returns>
        private Dictionary<string, Dictionary<string, string>> GetSystemData()
        {
            // This local shadows the systemData field; RefreshSystemInformation assigns the
            // returned dictionary to the field.
            var systemData = new Dictionary<string, Dictionary<string, string>>();
            try
            {
                var basicData = new Dictionary<string, string>();
                // Row keys are localized labels, and Add throws on a duplicate label, which the
                // catch turns into an empty result. Row counts by series: VP3000 gets two rows
                // (type and firmware), AFE3000 gets four (adding rated current and communication
                // address), and every other series gets seven.
                basicData.Add(UIFrameworkManager.LanguageManager.GetString("NWC_DEVICETYPE"), this.GetDeviceType());
                basicData.Add(UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_FIRMWAREVERSION"), this.GetDeviceFirmwareVersion());

                // AFE3000沒有RATEDPOWER、RATEDVOLTAGE兩個屬性 The AFE3000 doesn't have the properties "RATEDPOWER" and "RATEDVOLTAGE"
                if (this._seriesIdCode != VfdSeriesIdCode.AFE3000 && this._seriesIdCode != VfdSeriesIdCode.VP3000)
                {
                    // AFE3000 and VP3000 skip the rated power and rated voltage rows.
                    basicData.Add(UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_RATEDPOWER"), this.GetDeviceKW());
                    basicData.Add(UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_RATEDVOLTAGE"), this.GetDeviceRatedVoltage());
                }

                // VP3000 doesn't have the property "RATEDCURRENT"
                if (this._seriesIdCode != VfdSeriesIdCode.VP3000)
                {
                    // Every series except VP3000 gets the rated current row.
                    basicData.Add(UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_RATEDCURRENT"), this.GetDeviceRatedCurrent());
                }

                // AFE3000沒有LOADSELECT屬性 The AFE3000 doesnt' have the property "LOADSELECT"
                // VP3000沒有LOADSELECT屬性 The VP3000 doesnt' have the property "LOADSELECT"
                if (this._seriesIdCode != VfdSeriesIdCode.AFE3000 && this._seriesIdCode != VfdSeriesIdCode.VP3000)
                {
                    basicData.Add(UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_LOADSELECT"), this.GetDeviceLoadSelect());
                }

                // VP3000 doesn't have the property "COMMUNICATIONADDRESS"
                if (this._seriesIdCode != VfdSeriesIdCode.VP3000)
                {
                    basicData.Add(UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_COMMUNICATIONADDRESS"), this.GetDeviceCommunicationAddress());
                }

                // The single section is added only after every row has been read, so an exception
                // in any row leaves the returned dictionary empty.
                systemData.Add(UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_INFORMATION"), basicData);
            }
            catch (Exception ex)
            {
                this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }

            return systemData;
        }

        /// <summary>
        /// GetDeviceType
        /// </summary>
        /// <returns>DeviceType</returns>
        private string GetDeviceType()
        {
            string result = string.Empty;
            try
            {
                if (this.DeviceResource == null)
                {
                    this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceReource is null");
                    return result;
                }

                if (this._communication == null)
                {
                    this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceReource.Communication is null");
                    return result;
                }

                VfdSeriesIdCode seriesIdCode = VfdSeriesIdCode.NULL;

                // VP3000 reports the series stored at construction, while other series query the
                // device again.
                if (_seriesIdCode == VfdSeriesIdCode.VP3000)
                {
                    seriesIdCode = this._seriesIdCode;
                }
                else
                {
                    // The second output of the query is discarded.
                    this._communication.GetDeviceSeries(out seriesIdCode, out _);
                }

                // The enum's description text becomes the row value, and stays empty if an
                // exception occurs.
                result = seriesIdCode.GetDescription();
            }
            catch (Exception ex)
            {
                this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }

            return result;
        }

        /// <summary>
        /// GetDeviceFirmwareVersion
        /// </summary>
        /// <returns>DeviceFirmwareVersion</returns>
        private string GetDeviceFirmwareVersion()
        {
            string result = string.Empty;

            try
            {
                if (this.DeviceResource == null)
                {
                    this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceReource is null");
                    return result;
                }

                if (this.DeviceResource.ParameterUnit == null)
                {
                    this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceReource.ParameterUnit is null");
                    return result;
                }

                // Firmware text is read from a different parameter for each series, and VP3000
                // uses the single-number overload.
                if (this._seriesIdCode == VfdSeriesIdCode.EB3000)
                {
                    this.DeviceResource.ParameterUnit.GetValueText(7, 2, out result, true);
                }
                else if (this._seriesIdCode == VfdSeriesIdCode.VP3000)
                {
                    this.DeviceResource.ParameterUnit.GetValueText(3, out result, true);
                }
                else if (this._seriesIdCode == VfdSeriesIdCode.AFE3000)
                {
                    this.DeviceResource.ParameterUnit.GetValueText(0, 2, out result, true);
                }
                else
                {
                    this.DeviceResource.ParameterUnit.GetValueText(0, 6, out result, true);
                }
            }
            catch (Exception ex)
            {
                this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }

            return result;
        }

        /// <summary>
        /// GetDeviceControlMode
        /// </summary>
        /// <returns>DeviceControlMode</returns>
        private string GetDeviceControlMode()
        {
            string result = string.Empty;
            short controlMode = 0;
            long checkControlMode = 0;

            try
            {
                if (this.DeviceResource == null)
                {
                    this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceReource is null");
                    return result;
                }

                if (this.DeviceResource.ParameterUnit == null)
                {
                    this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceReource.ParameterUnit is null");
                    return result;
                }

                // Only C2000, MS300 and MS300_HS read the control mode; all other series get -1,
                // which returns an empty string.
                if (_seriesIdCode == VfdSeriesIdCode.C2000 || _seriesIdCode == VfdSeriesIdCode.MS300 || _seriesIdCode == VfdSeriesIdCode.MS300_HS)
                {
                    this.DeviceResource.ParameterUnit.GetValue(0, 10, out controlMode);
                }
                else
                {
                    controlMode = -1;
                }

                if (controlMode == -1)
                {
                    result = string.Empty;
                    return result;
                }

                // Values not defined in VfdConfigurationControlMode leave the result empty instead
                // of showing a raw number.
                checkControlMode = Convert.ToInt32(controlMode);
                if (Enum.IsDefined(typeof(VfdConfigurationControlMode), (short)checkControlMode))
                {
                    result = ((VfdConfigurationControlMode)((short)checkControlMode)).GetLanguageDescription();
                }
            }
            catch (Exception ex)
            {
                this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }

            return result;
        }

        /// <summary>
        /// GetDeviceOperatingTime
        /// </summary>
        /// <returns>DeviceOperatingTime</returns>
        private string GetDeviceOperatingTime()
        {
            string result = string.Empty;
            short minute;
            short dayToHour = 0;
            string daysTitle;
            string hoursTitle = string.Empty;

            try
            {
                if (this.DeviceResource == null)
                {
                    this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceReource is null");
                    return result;
                }

                if (this.DeviceResource.ParameterUnit == null)
                {
                    this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceReource.ParameterUnit is null");
                    return result;
                }

                // Only the same three series read the running time; any other series, or a read of
                // -1 in either value, returns an empty string.
                if (_seriesIdCode == VfdSeriesIdCode.C2000 || _seriesIdCode == VfdSeriesIdCode.MS300 || _seriesIdCode == VfdSeriesIdCode.MS300_HS)
                {
                    this.DeviceResource.ParameterUnit.GetValue(5, 31, out minute);
                    this.DeviceResource.ParameterUnit.GetValue(5, 32, out dayToHour);
                }
                else
                {
                    minute = -1;
                    dayToHour = -1;
                }

                if (minute == -1 || dayToHour == -1)
                {
                    result = string.Empty;
                    return result;
                }

                daysTitle = UIFrameworkManager.LanguageManager.GetString("CMS_DAYS");
                hoursTitle = UIFrameworkManager.LanguageManager.GetString("EPT_HOURS");

                // Only the Hours part (0 to 23) of the minute span is shown, and dayToHour is
                // taken as whole days. For example, minute 150 and dayToHour 5 give "05 days 02
                // hours", because 150 minutes is 2 h 30 min and the minutes are dropped; 1500
                // minutes would show only 01 hours.
                TimeSpan spanHours = TimeSpan.FromMinutes(minute);
                TimeSpan spanDays = TimeSpan.FromDays(dayToHour);
                result = $"{spanDays.Days:D2} {daysTitle} {spanHours.Hours:D2} {hoursTitle}";
            }
            catch (Exception ex)
            {
                this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }

            return result;
        }

        /// <summary>
        /// GetDeviceKW
        /// </summary>
        /// <returns>DeviceKW</returns>
        private string GetDeviceKW()
        {
            string result = string.Empty;

            try
            {
                if (this.DeviceResource == null)
                {
                    this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceReource is null");
                    return result;
                }

                if (this._communication == null)
                {
                    this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceReource.Communication is null");
                    return result;
                }

                // The communication layer supplies the text directly, and its second output is
                // discarded.
                this._communication.GetDeviceKW(out result, out _);
            }
            catch (Exception ex)
            {
                this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }

            return result;
        }

        /// <summary>
        /// GetDeviceRatedVoltage
        /// </summary>
        /// <returns>DeviceRatedVoltage</returns>
        private string GetDeviceRatedVoltage()
        {
            string result = string.Empty;

            try
            {
                if (this.DeviceResource == null)
                {
                    this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceReource is null");
                    return result;
                }

                if (this._communication == null)
                {
                    this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceReource.Communication is null");
                    return result;
                }

                // The rated voltage text comes straight from the communication layer.
                this._communication.GetRatedVoltage(out result, out _);
            }
            catch (Exception ex)
            {
                this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }

            return result;
        }

        /// <summary>
        /// GetDeviceRatedCurrent
        /// </summary>
        /// <returns>DeviceRatedCurrent</returns>
        private string GetDeviceRatedCurrent()
        {
            string result = string.Empty;

            try
            {
                if (this.DeviceResource == null)
                {
                    this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceReource is null");
                    return result;
                }

                if (this._communication == null)
                {
                    this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceReource.Communication is null");
                    return result;
                }

                // AFE3000 reads rated current from a parameter instead of from the communication
                // call used by other series.
                if (this._seriesIdCode == VfdSeriesIdCode.AFE3000)
                {
                    this.DeviceResource.ParameterUnit.GetValueText(0, 1, out result, true);
                }
                else
                {
                    this._communication.GetRatedCurrent(out result, out _);
                }
            }
            catch (Exception ex)
            {
                this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }

            return result;
        }

        /// <summary>
        /// GetDeviceLoadSelect
        /// </summary>
        /// <returns>DeviceLoadSelect</returns>
        private string GetDeviceLoadSelect()
        {
            string result = string.Empty;
            short loadSelect = 0;

            try
            {
                if (this.DeviceResource == null)
                {
                    this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceReource is null");
                    return result;
                }

                if (this.DeviceResource.ParameterUnit == null)
                {
                    this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceReource.ParameterUnit is null");
                    return result;
                }

                // A failed read leaves the row empty, and a value outside
                // VfdConfigurationLoadSelect also leaves it empty, because result is only set for
                // defined members.
                if (!this.DeviceResource.ParameterUnit.GetValue(0, 16, out loadSelect))
                {
                    result = string.Empty;
                }
                else if (Enum.IsDefined(typeof(VfdConfigurationLoadSelect), loadSelect))
                {
                    result = ((VfdConfigurationLoadSelect)loadSelect).GetLanguageDescription();
                }
            }
            catch (Exception ex)
            {
                this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }

            return result;
        }

        /// <summary>
        /// GetDeviceCommunicationAddress
        /// </summary>
        /// <returns>DeviceCommunicationAddress</returns>
        private string GetDeviceCommunicationAddress()
        {
            string result = string.Empty;

            try
            {
                if (this.DeviceResource == null)
                {
                    this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceReource is null");
                    return result;
                }

                if (this.DeviceResource.ParameterUnit == null)
                {
                    this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceReource.ParameterUnit is null");
                    return result;
                }

                bool readOK = false;
                // AFE3000 keeps its communication address in a different parameter from other
                // series.
                if (this._seriesIdCode == VfdSeriesIdCode.AFE3000)
                {
                    readOK = this.DeviceResource.ParameterUnit.GetValueText(3, 35, out result, true);
                }
                else
                {
                    readOK = this.DeviceResource.ParameterUnit.GetValueText(9, 0, out result, true);
                }

                // On a failed read the out text is discarded, so a partial value is never shown.
                if (!readOK)
                {
                    result = string.Empty;
                }
            }
            catch (Exception ex)
            {
                this.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }

            return result;
        }

        /// <summary>
        /// 取得故障代碼與說明的集合
        /// </summary>
        /// <param name="vfdResource">vfdResource</param>
        /// <returns>key : error code value : Alarm describes</returns>
        public static Dictionary<string, List<AlarmMethodDescribe>> GetErrorCodeInformation(IVfdResource vfdResource)
        {
            try
            {
                var result = new Dictionary<string, List<AlarmMethodDescribe>>();
                // GetItems returns errors grouped under a string key, and each group is merged
                // into one dictionary keyed by code, with the group key kept as the first
                // AlarmMethodDescribe argument.
                var errorListXML = vfdResource.DeviceDescription.Exception.GetItems(ExceptionType.Error, true, true);

                // A null collection is logged and an empty one is not; both return an empty
                // dictionary.
                if (errorListXML == null)
                {
                    LogService.Error("errorListXML is null");
                    return result;
                }

                if (errorListXML.Count <= 0)
                {
                    return result;
                }

                foreach (var keyValuePair in errorListXML)
                {
                    string key = keyValuePair.Key;
                    var errorList = keyValuePair.Value;

                    // The current language is looked up once per group and used to pick every
                    // localized text in that group.
                    PelreLin.DranoVel.Product.DescriptionFile.LanguageType langType = CommonUtility.GetCurrentLanguage();

                    foreach (var error in errorList)
                    {
                        // The hex prefix is stripped from the code text, for example "0x0007"
                        // becomes "0007"; Replace is case-sensitive, so only a lowercase "0x" is
                        // removed.
                        var errorCode = error.Code.Replace("0x", "");
                        // A code that appears in several groups collects several describes under
                        // one key instead of being overwritten.
                        if (!result.ContainsKey(errorCode))
                        {
                            result.Add(errorCode, new List<AlarmMethodDescribe>());
                        }

                        // Indexing a name table throws if the language entry is missing, and the
                        // catch then returns an empty dictionary, discarding codes already
                        // collected.
                        result[errorCode].Add(new AlarmMethodDescribe(key, error.DescrNames[langType], error.AlarmContentNames[langType], error.AlarmReasonNames[langType], error.SolutionNames[langType]));
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                // The method is static, so it logs through LogService directly rather than through
                // WriteErrorLogMessage.
                PelreLin.DranoVel.IO.LogService.Error(ex.ToString());
                return new Dictionary<string, List<AlarmMethodDescribe>>();
            }
        }

        /// <summary>
        /// 取得錯誤檢查清單內容
        /// </summary>
        /// <returns>key是錯誤代碼</returns>
        private Dictionary<string, List<AlarmMethodDescribe>> GetErrorCheckList()
        {
            // Used both at construction and by RefreshErrorCheckList; only RefreshErrorCheckList
            // then applies TransFormErrorCodeHexToDec.
            return GetErrorCodeInformation(this.DeviceResource);
        }

        /// <summary>
        /// 取得現在錯誤清單
        /// </summary>
        /// <returns>現在錯誤代碼清單</returns>
        private List<ErrorItem> GetCurrentErrorList()
        {
            List<ErrorItem> result =
                new List<ErrorItem>();
            try
            {
                string errorCode = string.Empty;
                DeviceStatus status = DeviceStatus.STOP;
                bool isEmergencyStop = false;
                bool isError = false;
                long errorCodeValue = 0;
                long commandMode = 0;

                // A failed status read returns an empty list, the same result as having no fault.
                if (this._communication.ReadDeviceStatus(out status, out isEmergencyStop, out isError, out errorCodeValue, out commandMode))
                {
                    // The code is zero-padded to four digits for display and comparison: 7 becomes
                    // "0007", and 0 becomes "0000", which means no fault. Values of five or more
                    // digits are neither padded nor cut.
                    errorCode = errorCodeValue.ToString().PadLeft(4, '0');
                    if (errorCode != ERRORCODE_NOERROR)
                    {
                        // Indexing by ProdType throws if the product type is missing, and the
                        // catch then returns an empty list; an unknown code only gives a null
                        // description.
                        string description = this._ddf.Exception.GetItems(ExceptionType.Error, false, true)[this._ddf.Product.ProdType]
                            .Find(f => f.CodeValue == errorCodeValue)?.DescrNames[CommonUtility.GetCurrentLanguage()];

                        // At most one current error item is produced per status read.
                        ErrorItem errorCurr = new ErrorItem(errorCode, description);

                        result.Add(errorCurr);
                    }
                }
            }
            catch (Exception ex)
            {
                LogService.Error(ex);
            }

            return result;
        }

        /// <summary>
        /// 取得歷史錯誤清單
        /// </summary>
        /// <param name="isErrorNow">is Device error now</param>
        /// <param name="isReset">Reset is pressed</param>
        /// <returns>歷史錯誤代碼清單</returns>
        private List<ErrorItem> GetHistoryErrorList(bool isErrorNow, bool isReset)
        {
            List<ErrorItem> result =
                new List<ErrorItem>();

            // Fetched outside the try, so a failure here propagates to RefreshErrorInformation's
            // handler instead of returning an empty list.
            var errorList = this._ddf.Exception.GetItems(ExceptionType.Error, false, true)[this._ddf.Product.ProdType];
            try
            {
                var erroHistoryAddress = this.GetErrorHistoryAddress();
                // A non-empty address list (AFE3000, VP3000) selects direct register reads;
                // otherwise the parameter range for the series is read.
                if (erroHistoryAddress.Count > 0)
                {
                    // After a reset the address path reads nothing and returns an empty history,
                    // whatever isErrorNow is.
                    if (!isReset)
                    {
                        foreach (int address in erroHistoryAddress)
                        {
                            // Unreadable addresses are skipped, and readable zero values are
                            // dropped below as no fault.
                            if (!this._communication.GetValue(address, out ushort parameterValue, out _, false))
                            {
                                continue;
                            }

                            string errorCode = parameterValue.ToString().PadLeft(4, '0');
                            if (errorCode != ERRORCODE_NOERROR)
                            {
                                string description = errorList.Find(f => f.CodeValue == parameterValue)
                                    ?.DescrNames[CommonUtility.GetCurrentLanguage()];

                                ErrorItem error = new ErrorItem(errorCode, description);

                                result.Add(error);
                            }
                        }
                    }
                }
                else
                {
                    (int paramGroupNo, int paramBeginNo, int paramEndNo) = this.GetErrorHistoryParamNo();
                    // The end of the inclusive range depends on the reset state. With the default
                    // (6, 17, 22), no reset reads 17 to 22, a reset with an active fault reads
                    // only 17, and a reset with no fault sets the end to 16, so the loop does not
                    // run.
                    int paramHistoryEndNo = !isReset ? paramEndNo : (isErrorNow ? paramBeginNo : paramBeginNo - 1);
                    for (int i = paramBeginNo; i <= paramHistoryEndNo; i++)
                    {
                        if (!this.DeviceResource.ParameterUnit.GetValueText(paramGroupNo, i, out string parameterValue, true))
                        {
                            continue;
                        }

                        // int.Parse throws on non-numeric text, and the catch then returns only
                        // the items gathered so far.
                        int errorCodeValue = int.Parse(parameterValue);
                        string errorCode = errorCodeValue.ToString().PadLeft(4, '0');
                        // Zero entries are dropped, so the history holds only occupied slots, in
                        // parameter order.
                        if (errorCode != ERRORCODE_NOERROR)
                        {
                            string description = errorList.Find(f => f.CodeValue == errorCodeValue)
                                ?.DescrNames[CommonUtility.GetCurrentLanguage()];

                            ErrorItem error = new ErrorItem(errorCode, description);

                            result.Add(error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogService.Error(ex);
            }

            return result;
        }

        /// <summary>
        /// 取得錯誤清單參數編號
        /// </summary>
        /// <returns>
        /// int1:組別編號
        /// int2:開始編號
        /// int3:結束編號
        /// </returns>
        private Tuple<int, int, int> GetErrorHistoryParamNo()
        {
            // Each tuple is group number, first index and last index, with both ends inclusive: EL
            // covers five entries, and EB3000 and all other series cover six.
            switch (this._seriesIdCode)
            {
                case VfdSeriesIdCode.EL:
                    return new Tuple<int, int, int>(6, 8, 12);

                case VfdSeriesIdCode.EB3000:
                    return new Tuple<int, int, int>(11, 24, 29);

                default:
                    return new Tuple<int, int, int>(6, 17, 22);
            }
        }

        /// <summary>
        /// 取得歷史錯誤代碼記憶體位址
        /// </summary>
        /// <returns>歷史錯誤代碼記憶體位址</returns>
        private List<int> GetErrorHistoryAddress()
        {
            // GetHistoryErrorList reads these addresses in list order, and the empty default tells
            // it to use GetErrorHistoryParamNo instead.
            switch (this._seriesIdCode)
            {
                case VfdSeriesIdCode.AFE3000:
                    return new List<int>()
                    {
                        0x040D,
                        0x040E,
                        0x040F,
                        0x0410,
                        0x0411,
                        0x0412
                    };

                case VfdSeriesIdCode.VP3000:
                    return new List<int>()
                    {
                        0x1780,
                        0x1793,
                        0x17C0,
                        0x17D3,
                        0x1800,
                        0x1813
                    };

                default:
                    return new List<int>();
            }
        }

        /// <summary>
        /// CleanBeforeRemoveToolNode
        /// </summary>
        public override void CleanBeforeRemoveToolNode()
        {
            // Base cleanup runs first, then the open panel's view model is closed, and Dispose
            // comes last so the view model is still alive when Close is called.
            base.CleanBeforeRemoveToolNode();
            if (viewModel != null)
            {
                viewModel.Close();
            }
            this.Dispose();
        }

        /// <summary>
        /// WriteErrorLogMessage
        /// </summary>
        /// <param name="needWriteToLogFile">needWriteToLogFile</param>
        /// <param name="needWriteToDebug">needWriteToDebug</param>
        /// <param name="ownTitle">ownTitle</param>
        /// <param name="otherMessage">otherMessage</param>
        /// <param name="ex">ex</param>
        internal void WriteErrorLogMessage(bool needWriteToLogFile, bool needWriteToDebug, string ownTitle = "", string otherMessage = "", Exception ex = null)
        {
            // Frame 1 of a fresh stack trace is the method that called this one, so its class and
            // name go into the message. For example, a call from InitialProperties logs
            // "[VfdSystemError]VfdSystemInfoManager/InitialProperties deviceReource is null".
            MethodBase method = new StackTrace().GetFrame(1).GetMethod();
            string message = ownTitle
                   + method.ReflectedType.Name
                   + "/"
                   + method.Name
                   + " "
                   + otherMessage;

            //// exception != null //
            if (ex != null)
            {
                // With an exception, the message and the exception are logged together and the
                // method returns, so the plain message is not written a second time.
                if (needWriteToLogFile)
                {
                    LogService.Error(message, ex);
                }

                return;
            }

            //// other message //
            if (needWriteToLogFile)
            {
                // Without an exception, needWriteToLogFile alone decides whether anything is
                // written, and output goes only to LogService.
                LogService.Error(message);
            }
        }

        #endregion
    }
}
