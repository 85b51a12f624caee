/*
 * Adds a "System & Error Information" node under a VFD device's tree node and builds the panel the
 * first time the view is read: the view, its view model, and only the PLC readers that the initial
 * tab table enables. When the view model raises RefreshView, Refresh reloads the error check table
 * from the device description on first open or a button refresh. It then asks the readers to load
 * without connecting and starts a thread that verifies the communication, reads from the device
 * only when the check passes, and reports the outcome. The view model's tabIndex delegate resets
 * the log type of the chosen tab, and closing the panel unsubscribes, disposes the readers and
 * nulls the view and view model so the next open rebuilds them. A small event-args class parses a
 * GUID from XML so ReloadDocument can reopen the panel for the matching device.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Plc.Function.SystemErrInfo;
using PelreLin.DIAStudio.Interface;
using PelreLin.DranoVel.Vfd;
using PelreLin.DranoVel.Vfd.Function;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Product.Function.SystemErrorInfo;
using PelreLin.DranoVel.Product.Function.SysInformation;
using PelreLin.DranoVel.Product.DDF;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using System.Collections.Generic;
using System;
using System.Threading;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.Product.DescriptionFile;


namespace PelreLin.DIAStudio.Vfd.Function.SystemErrInfo
{
    /// <summary>
    /// SysErr 主控類別
    /// </summary>
    public class PlcSystemInfoManager : VfdNodeBase, IReloadDocument
    {
        #region 屬性

        /// <summary>
        /// 功能顯示名稱
        /// </summary>
        public const string NODE_NAME = "CMS_SystemErrorInfo_TAB_NAME";

        /// <summary>
        /// 誤差監控面板；用於紀錄與判斷是否已產生對應之面板
        /// </summary>
        private object _documentPanelId;

        /// <summary>
        /// 刷新時，阻擋多次刷新
        /// </summary>
        private bool _isRefreshing;

        /// <summary>
        /// Refresh sets this to true after it passes the oscilloscope check, and
        /// CheckConnectionAndUpdateUI sets it back to false on each of its paths, including when
        /// the view model is already gone; the setter goes through Set with the property name.
        /// </summary>
        public bool IsRefreshing 
        { 
            get 
            { 
                return _isRefreshing; 
            } 

            private set
            {
                this.Set(ref _isRefreshing, value, nameof(IsRefreshing));
            }
        }

        /// <summary>
        /// 主畫面
        /// </summary>
        private FrameworkElement _mainView;


        /// <summary>
        /// Builds lazily: the first read while _mainView is null runs Initial, which creates the
        /// view and view model, links the readers and starts the first refresh; after the panel
        /// closes the field is null again, so the next read rebuilds everything.
        /// </summary>
        protected FrameworkElement MainSystemInfoView
        {
            get
            {
                if (_mainView == null)
                {
                    this.Initial();
                }

                return _mainView;
            }
        }


        /// <summary>
        /// Error List管理器
        /// </summary>
        public IErrorListManager ErrorListManager
        {
            // Returns the framework-wide error list, the same one ResetManager writes to directly
            // through UIFrameworkManager.
            get
            {
                return UIFrameworkManager.ErrorListManager;
            }
        }


        /// <summary>
        /// 讀取PLC SystemInfo的透過類別
        /// </summary>
        private PlcSystemInfo _plcSystemInfo;

        /// <summary>
        /// 讀取PLC Log資訊的透過類別
        /// </summary>
        private PlcLogInfo _plcLogInfo;

        /// <summary>
        /// 通訊執行類別
        /// </summary>
        private CommProcessManager _processManager;

        /// <summary>
        /// 主節點
        /// </summary>
        private ITreeNodeItem _sysErrInfoNode;

        /// <summary>
        /// 系統與誤差監控，主要 ViewModel
        /// </summary>
        private SystemErrorPanelViewModel _systemErrorPanelVM;

        #endregion 屬性

        #region 建構式

        /// <summary>
        /// 系統與誤差監控的建構式
        /// </summary>
        /// <param name="deviceResource">裝置模型</param>
        public PlcSystemInfoManager(IVfdResource deviceResource) : base(deviceResource)
        {
            // If the resource or its communication is missing, the field stays null, and
            // ResetManager and CheckConnectionAndUpdateUI then treat the connection status as
            // Comm_Setup_Error.
            this._processManager = deviceResource?.Communication?.ProcessManager;
        }

        #endregion 建構式

        #region 初始

        /// <summary>
        /// 添加 VFD樹狀目錄
        /// </summary>
        /// <param name="sourceNode">裝置底下的樹狀目錄</param>
        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            _sysErrInfoNode = TreeNodeItem.Create("System & Error Information", "/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_SystemErrorInfo.ico");

            _sysErrInfoNode.Key = NODE_NAME;
            // Double-clicking the node opens the panel through OpenDocument, which builds it on
            // first use.
            _sysErrInfoNode.DoubleClick = () => { this.OpenDocument(); };

            // The node's ContentId is kept so Initial can copy it to the view model; this method
            // must run before the view is first built, or Initial copies a null id and passes a
            // null node.
            this._documentPanelId = this._sysErrInfoNode.ContentId;

            sourceNode.Nodes.Add(_sysErrInfoNode);
        }


        /// <summary>
        /// 開啟對應的文件畫面
        /// </summary>
        /// <returns></returns>
        public bool OpenDocument()
        {
            // Reading MainSystemInfoView here is what triggers Initial on the first open; the
            // result of AddDocumentPanel is what ReloadDocument stores in IsSuccess.
            return UIFrameworkManager.LayoutManager.AddDocumentPanel(this.MainSystemInfoView, true);
        }


        /// <summary>
        /// 初始物件
        /// </summary>
        private void Initial()
        {
            // 透過字典檔記錄要初始的物件為哪些，需與 MultiTabViewModel 建構式同步
            Dictionary<string, bool> initialList = new Dictionary<string, bool>()
            {
                { MultiTabViewModel.GetSystemInfoVM_PropertyName(), true },                 // 是否建立 系統資訊VM
                { MultiTabViewModel.GetErrorCheckListVM_PropertyName(), false },             // 是否建立 異常判斷表VM
                { MultiTabViewModel.GetErrorInfoVM_PropertyName(), false },             // 是否建立 誤差記錄VM
                { MultiTabViewModel.GetProgramChangeLogVM_PropertyName(), false },             // 是否建立 PLC程式變更記錄VM
                { MultiTabViewModel.GetStatusChangeLogVM_PropertyName(), false }             // 是否建立 停止變更記錄VM
            };


            // With the table above, only the system information entry is true, so only this reader
            // is created.
            if (initialList[MultiTabViewModel.GetSystemInfoVM_PropertyName()] == true)
            {
                this._plcSystemInfo = new PlcSystemInfo(new VfdPlcResource(this.DeviceResource));
            }


            // The log reader serves three tabs, so it is created when any of them is enabled; with
            // the current table all three are false, _plcLogInfo stays null, and every log call in
            // this class passes over it through ?.
            if ((initialList[MultiTabViewModel.GetErrorInfoVM_PropertyName()] == true) ||
                (initialList[MultiTabViewModel.GetProgramChangeLogVM_PropertyName()] == true) ||
                (initialList[MultiTabViewModel.GetStatusChangeLogVM_PropertyName()] == true))
            {
                this._plcLogInfo = new PlcLogInfo(new VfdPlcResource(this.DeviceResource));
            }


            // The view is created before the view model so the view model can become its
            // DataContext right after.
            this._mainView = new SystemErrorPanelView();


            // 設定錯誤碼判斷表的錯誤碼類型
            this._systemErrorPanelVM = new SystemErrorPanelViewModel(this.DeviceResource.Device, DeviceType.VFD, initialList, this._sysErrInfoNode);
            // Ties the panel to the tree node id kept in AppendTreeNode.
            this._systemErrorPanelVM.ContentId = this._documentPanelId;

            // CleanBeforeRemoveToolNode later reads this DataContext back to find the view model
            // to close.
            this._mainView.DataContext = this._systemErrorPanelVM;


            // 監聽 RefreshView動作事件
            this._systemErrorPanelVM.RefreshView += Refresh;

            // 傳入自訂義的委派事件，當取得新資訊時，呼叫更新畫面
            if ((this._plcSystemInfo != null) && (this._systemErrorPanelVM.MultiTabVM.SystemInfoVM != null))
            {
                // The reader is given the very object the system information tab shows, so what it
                // loads lands in that tab; each link below is made only when both the reader and
                // the tab's view model exist.
                this._plcSystemInfo.plcSystemData = this._systemErrorPanelVM.MultiTabVM.SystemInfoVM.SystemInfo;
            }
            
            // Error, program change and status change logs all go through the one log reader, each
            // into the collection its own tab displays.
            if ((this._plcLogInfo != null) && (this._systemErrorPanelVM.MultiTabVM.ErrorInfoVM != null))
            {
                this._plcLogInfo.plcErrLogInfo = this._systemErrorPanelVM.MultiTabVM.ErrorInfoVM.PLCErrorLogWithModel;
            }

            if ((this._plcLogInfo != null) && (this._systemErrorPanelVM.MultiTabVM.ProgramChangeLogVM != null))
            {
                this._plcLogInfo.plcProgramLogInfo = this._systemErrorPanelVM.MultiTabVM.ProgramChangeLogVM.ChangeLog;
            }

            if ((this._plcLogInfo != null) && (this._systemErrorPanelVM.MultiTabVM.StatusChangeLogVM != null))
            {
                this._plcLogInfo.plcStatusLogInfo = this._systemErrorPanelVM.MultiTabVM.StatusChangeLogVM.ChangeLog;
            }

            // The view model calls this delegate with a tab index; ResetManager casts it to
            // SystemErrorInfoDataContext.
            this._systemErrorPanelVM.tabIndex = ResetManager;

            // 監聽 Closed動作事件
            this._systemErrorPanelVM.Closed += (sender, e) =>
            {
                // Unsubscribe runs first because it needs the reader instances still set to detach
                // their handlers; disposing and nulling them before it would leave those handlers
                // attached.
                this.Unsubscribe();

                this._plcSystemInfo?.Dispose();
                this._plcSystemInfo = null;

                this._plcLogInfo?.Dispose();
                this._plcLogInfo = null;

                // Hides the loading overlay in case a background check was still showing it.
                this._systemErrorPanelVM.IsLoadingDecoratorVisible = false;

                //移除_systemErrorPanelVM所占的記憶體
                this._systemErrorPanelVM.Dispose();
                // With both fields null, MainSystemInfoView rebuilds on the next open, and a check
                // still running on its thread finds _mainView null and skips its reads and
                // messages.
                this._systemErrorPanelVM = null;

                //執行Close後會自動清除_mainView所占記憶體
                this._mainView = null;
            };


            // Runs last, once every link and handler is in place, and passes FirstOpen, one of the
            // two types for which Refresh reloads the error check table.
            this._systemErrorPanelVM.OnRefresh(RefreshType.FirstOpen);
        }


        /// <summary>
        /// 取得實際操作的 View
        /// </summary>
        /// <returns></returns>
        public override FrameworkElement GetView()
        {
            // 若尚未產生 View，則產生新的
            if (this._mainView == null)
            {
                // OpenDocument reads MainSystemInfoView, which builds the view, so the field read
                // next holds the new view.
                this.OpenDocument();
            }

            // 回傳 MainView
            var result = this._mainView;
            return result;
        }


        /// <summary>
        /// 解除監聽 與 物件釋放
        /// </summary>
        private void Unsubscribe()
        {
            // Expects _systemErrorPanelVM to be set; it is called only from the Closed handler,
            // before that field is nulled.
            this._systemErrorPanelVM.RefreshView -= Refresh;

            // Handlers are detached from the process manager only when a device and a process
            // manager exist, and only for readers that were created.
            if (this.DeviceResource?.Device != null && (this._processManager != null))
            {
                if (this._plcSystemInfo != null)
                {
                    // 解除執行功能完畢時，呼叫的事件
                    this._processManager.OnFinishGetControllerInformation -= this._plcSystemInfo.OnFinishGetControllerInformation;
                }

                if (this._plcLogInfo != null)
                {
                    // 解除執行功能完畢時，呼叫的事件
                    this._processManager.OnFinishLogReadEvent -= this._plcLogInfo.OnFinishGetControllerLogInformation;
                    this._processManager.OnFinishLogClearEvent -= this._plcLogInfo.OnFinishLogClear;
                }
            }
        }


        /// <summary>
        /// 連線，並設定連線狀態 與 錯誤列表的狀態與設定錯誤碼
        /// </summary>
        private void ResetManager(int tabIndex)
        {
            // The communication is verified again on every call; a missing process manager counts
            // as Comm_Setup_Error, which leads to the error list branch.
            VerifyCommgrResultType ConnStatus = this._processManager != null ? this._processManager.VerifyCommgrCommunication() : VerifyCommgrResultType.Comm_Setup_Error;

            if (ConnStatus == VerifyCommgrResultType.VERIFY_COMM_OK)
            {
                // Only the three log tabs have an action; any other index, such as the system
                // information tab, falls to default and does nothing.
                switch ((SystemErrorInfoDataContext)tabIndex)
                {
                    case SystemErrorInfoDataContext.ErrorInformation:
                        this._plcLogInfo?.ResetPLCInfo(logType: LogType.Error);
                        break;
                    case SystemErrorInfoDataContext.ProgramChangeLog:
                        this._plcLogInfo?.ResetPLCInfo(logType: LogType.Download);
                        break;
                    case SystemErrorInfoDataContext.StatusChangeLog:
                        this._plcLogInfo?.ResetPLCInfo(logType: LogType.PLC_Status);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // On failure an entry is added to the main error list with the localized status
                // message, the localized node name and the device name.
                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(
                      ErrorListType.Main
                    , ErrorListItemType.Error
                    , this.CommunicationFailMessage(ConnStatus)
                    , UIFrameworkManager.LanguageManager.GetString(name: NODE_NAME)
                    , this.DeviceResource.DeviceName
                ));
            }
        }


        /// <summary>
        /// 從 Device Description 取得 警示方法
        /// </summary>
        /// <param name="errorCodeDict">
        /// 系統與誤差監控的建構式警示方法的 errorCodes和sulotionCodes，Key值為錯誤代碼</param>
        /// <returns>取得是否成功</returns>
        private bool getErrorCheckList(out Dictionary<string, List<AlarmMethodDescribe>> errorCodeDict)
        {
            // Becomes true only when GetPlcErrorItems returns without throwing; if it throws, the
            // exception is swallowed and the method returns false with an empty dictionary.
            bool getSuccess = false;

            // 初始 Out 參數
            errorCodeDict = new Dictionary<string, List<AlarmMethodDescribe>>();

            // 取得裝置資訊
            IDeviceDescription description = (this.DeviceResource as VfdResource).DeviceDescription;

            // 取得裝置 DDF
            var result = new Dictionary<string, List<ErrorItemModel>>();
            // A default KeyValuePair has a null Key and Value, so if the call below throws, the
            // check below adds nothing.
            KeyValuePair<string, List<ErrorItemModel>> newGeted = new KeyValuePair<string, List<ErrorItemModel>>();

            try
            {
                newGeted = description.Exception.GetPlcErrorItems();
                getSuccess = true;
            }
            catch
            {

            }

            // At most one product type is added, so the loop below runs once or not at all.
            if (newGeted.Key != null && newGeted.Value != null)
            {
                result.Add(newGeted.Key, newGeted.Value);
            }

            if (result == null)
            {
                return getSuccess;
            }

            foreach (var item in result)
            {
                var productType = item.Key;
                var errorCodes = item.Value;
                var language = CommonUtility.GetCurrentLanguage();

                foreach (var errorItem in errorCodes)
                {
                    // Worked example: "0x1A" becomes "1A", parses as 26 and is formatted "0026";
                    // "0x12345" gives 74565, and D4 only pads, so it stays "74565"; a code that is
                    // not valid hex keeps its text without "0x" as the key.
                    var errorCode = errorItem.Code.Replace("0x", ""); // 去除 0x 前綴
                    string hex = string.Empty;
                    try
                    {
                        hex = Int32.Parse(errorCode, System.Globalization.NumberStyles.HexNumber).ToString("D4");
                    }
                    catch (Exception ex)
                    {
                        hex = errorCode;
                    }

                    // Different spellings of one number share a key, for example "0x1A" and "1A"
                    // both map to "0026".
                    if (!errorCodeDict.ContainsKey(hex))
                    {
                        errorCodeDict.Add(hex, new List<AlarmMethodDescribe>());
                    }
                    
                    var list = errorCodeDict[hex];
                    // Each code keeps one description per product type; a later item with the same
                    // product type is ignored, so the first one wins.
                    if (!list.Any(x => x.ProductType == productType))
                    {
                        // Description and solution text are taken in the current UI language read
                        // before the loop.
                        list.Add(new AlarmMethodDescribe(productType, errorItem.DescrNames[language], errorItem.SolutionNames[language]));
                    }
                }
            }

            return getSuccess;
        }

        /// <summary>
        /// Maps a failed status to a localized message; any status not listed, VERIFY_COMM_OK
        /// included, gives an empty string.
        /// </summary>
        private string CommunicationFailMessage(VerifyCommgrResultType ConnStatus)
        {
            string message = string.Empty;
            switch (ConnStatus)
            {
                case VerifyCommgrResultType.Commgr_Not_Started:
                    message = UIFrameworkManager.LanguageManager.GetString(name: "COM_E_COMMGR_NOT_START");
                    break;

                case VerifyCommgrResultType.Without_ConnectVM:
                    message = UIFrameworkManager.LanguageManager.GetString(name: "COM_E_COMMUNICATION_SETTING_NOT_CONNECTED");
                    break;

                case VerifyCommgrResultType.Comm_Setup_Error:
                    message = UIFrameworkManager.LanguageManager.GetString(name: "COM_ERROR_CHECK_SETTING");
                    break;

                case VerifyCommgrResultType.Find_Device_Fail:
                    message = UIFrameworkManager.LanguageManager.GetString(name: "COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_FOUND");
                    break;

                case VerifyCommgrResultType.Find_Another_Device:
                    message = UIFrameworkManager.LanguageManager.GetString(name: "COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_MATCHED");
                    break;

                default:
                    break;
            }


            return message;
        }


        /// <summary>
        /// 顯示 錯誤資料
        /// </summary>
        private void Refresh(RefreshType refreshType)
        {
            // While the oscilloscope is capturing, an information box is shown and the method
            // returns before IsRefreshing is set, so nothing is reloaded or read.
            if ((this.DeviceResource?.FunctionExecutionStatus?.IsAvailble == true) && DeviceResource.FunctionExecutionStatus.GetFunctionExecutionStatus(FuncExe.OscilloscopeCapturing))
            {
                string message_Info = UIFrameworkManager.LanguageManager.GetString(name: "BOP_INFORMATION");
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(name: "CMS_MSG_DEVICEINFOUPDATE_SCOPECAPTURING"), message_Info, MessageBoxImage.Information);

                return;
            }

            this.IsRefreshing = true;

            #region 重新驗證與設定 異常判斷表

            // 當類型為初始 或 整個畫面刷新 時，重新取得 異常判斷表
            if ((refreshType == RefreshType.FirstOpen) || (refreshType == RefreshType.RefreshBtn))
            {
                // 從 Device Description 取得錯誤列表
                Dictionary<string, List<AlarmMethodDescribe>> errorCheckDict;

                // The success flag is ignored; on failure the dictionary is empty, so the check
                // table and the error log get an empty table.
                this.getErrorCheckList(errorCodeDict: out errorCheckDict);
                var errorCheckDict_Dec = CommonUtility.TransFormErrorCodeHexToDec(errorCheckDict);


                // 異常判斷表
                this._systemErrorPanelVM.MultiTabVM.ErrorCheckListVM?.updateErrorCheckList(errorCheckDict_Dec);
                
                // Only the error log tab receives the table, which it can use to match its entries
                // to descriptions.
                if (this._systemErrorPanelVM.MultiTabVM.ErrorInfoVM != null)
                {
                    // 誤差記錄
                    this._systemErrorPanelVM.MultiTabVM.ErrorInfoVM.ErrorCheckDictionary = errorCheckDict_Dec;
                }
            }
            #endregion 重新驗證與設定 異常判斷表


            // Log 資料
            this._plcSystemInfo?.GetPLCInfo(isConnect: false);
            // The first pass runs with isConnect false on the calling thread; the connected read
            // happens only after the communication check on the new thread.
            this._plcLogInfo?.GetPLCInfo(isConnect: false);


            // The communication check and device reads run on a separate thread so the caller is
            // not held up while they run.
            Thread newThread = new Thread(new ThreadStart(() => CheckConnectionAndUpdateUI(refreshType)));
            newThread.Start();
        }


        /// <summary>
        /// 檢查連線狀態，並更新UI
        /// </summary>
        private void CheckConnectionAndUpdateUI(RefreshType refreshType)
        {
            // The loading overlay is shown before the check and hidden only while the view still
            // exists. If the panel closes meanwhile, Closed has already hidden it and nulled the
            // field, so the view model taken here is used.
            SystemErrorPanelViewModel vm = this._systemErrorPanelVM;
            // The panel was closed before this thread ran, so only the refresh flag is cleared.
            if (vm == null)
            {
                this.IsRefreshing = false;
                return;
            }
            vm.IsLoadingDecoratorVisible = true;
            // The same verification as ResetManager; a null process manager counts as
            // Comm_Setup_Error.
            VerifyCommgrResultType ConnStatus = this._processManager != null ? this._processManager.VerifyCommgrCommunication() : VerifyCommgrResultType.Comm_Setup_Error;

            // _mainView is read again after the possibly slow check; if the panel closed
            // meanwhile, the reads and messages are skipped.
            if (_mainView != null)
            {
                if (ConnStatus == VerifyCommgrResultType.VERIFY_COMM_OK)
                {
                    // Readers contact the device only after the check passes.
                    this._plcSystemInfo?.GetPLCInfo(isConnect: true);
                    this._plcLogInfo?.GetPLCInfo(isConnect: true);

                    // 元件更新，狀態為成功
                    vm.ShowCommunicationMessage(isSuccess: true, refreshType: refreshType, deviceName: this.DeviceResource.DeviceName);
                }
                else
                {
                    // On failure the view model shows the localized reason for the status that was
                    // returned.
                    vm.ShowCommunicationMessage(isSuccess: false, refreshType: refreshType, deviceName: this.DeviceResource.DeviceName, message: CommunicationFailMessage(ConnStatus));
                }

                vm.IsLoadingDecoratorVisible = false;
            }

            // Reached on every path after the view model check, so the flag never stays true after
            // a finished check.
            this.IsRefreshing = false;
        }


        /// <summary>
        /// 重新載入時，若為對應裝置則開啟文件畫面
        /// </summary>
        /// <param name="args">重新載入的參數</param>
        public void ReloadDocument(IReloadDocumentEventArgs args)
        {
            // Opens only for this event-args type when its ContentID text equals the device ID
            // text; a null ContentID gives a null string, the comparison is not true, and
            // IsSuccess is left unchanged.
            if ((args is PlcSystemInfoReloadEventaArgs receivedEventArgs) && (((receivedEventArgs as PlcSystemInfoReloadEventaArgs)).ContentID?.ToString().Equals(this.DeviceResource.Device.ID.ToString()) == true))
            {
                args.IsSuccess = this.OpenDocument();
            }
        }


        /// <summary>
        /// 取消 Device Tree 移除前 呼叫的事件
        /// </summary>
        public override void CleanBeforeRemoveToolNode()
        {
            // Base cleanup runs first; the panel is then closed through the view model found in
            // the view's DataContext.
            base.CleanBeforeRemoveToolNode();

            // If the view was never built or was already closed, there is no panel to close and
            // nothing more happens.
            if (this._mainView != null)
            {
                var dataContext = this._mainView.DataContext as SystemErrorPanelViewModel;

                if (dataContext != null)
                {
                    dataContext.Close();
                }
            }
        }

        #endregion 初始
    }


    /// <summary>
    /// PlcSystemInfoManager 的 ReloadEventArgs
    /// 透過 OnReloadProject 與 OnReloadNode 觸發 
    /// </summary>
    public class PlcSystemInfoReloadEventaArgs : EventArgs, IReloadDocumentEventArgs
    {
        /// <summary>
        /// 連接的DocumentPanel 則為 ID
        /// 連接的Dialog 則為 DialogType
        /// </summary>
        public object ContentID { get; private set; }


        /// <summary>
        /// 傳入的 XML element
        /// </summary>
        public XElement ContentXml { get; }


        /// <summary>
        /// 賦初值
        /// </summary>
        /// <param name="element">XML Element
        /// </param>
        public PlcSystemInfoReloadEventaArgs(XElement element)
        {
            // ReadXml dereferences ContentXml, so the element must not be null; ContentID is set
            // while the object is constructed.
            ContentXml = element;
            ReadXml();
        }


        /// <summary>
        /// 讀取XML
        /// 將所需要資訊取出來
        /// </summary>
        private void ReadXml()
        {
            // A missing or empty GlobalId attribute, or one that is not a valid GUID, leaves
            // ContentID null, and ReloadDocument then opens nothing.
            var globalIdAttribute = ContentXml.Attribute("GlobalId")?.Value;
            if (!string.IsNullOrEmpty(globalIdAttribute))
            {
                if (Guid.TryParse(globalIdAttribute, out Guid globalId))
                {
                    ContentID = globalId;
                }
            }
        }


        /// <summary>
        /// ReloadDocument sets this to the result of OpenDocument when the IDs match; otherwise it
        /// keeps its default of false.
        /// </summary>
        public bool IsSuccess { get; set; }
    }
}
