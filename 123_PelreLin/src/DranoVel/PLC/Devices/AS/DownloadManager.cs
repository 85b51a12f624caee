/*
 * Runs a download to an AS-family PLC controller and reports how it goes through a tree of
 * DownloadItem entries that a progress view displays. StartDownloadToDeviceAsync first checks the
 * communication setup off the UI thread. If that passes, it asks the controller for its
 * information by raising a request on the CommProcessManager and awaiting the matching completion
 * event, then passes the result on to the next stage of the download. While a download is running,
 * an unexpected communication failure stops communication and marks every selected item as failed.
 * DownloadMotionAsync handles the axis and electronic-cam steps for DVP-ES3 controllers, using
 * dispatcher message boxes for confirmations and a parameter write under an access code.
 */
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Motion.Universal;
using PelreLin.DranoVel.Plc.Function.EtherCAT;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.Plc.Function.IOMapping;
using PelreLin.DranoVel.Plc.Function.Oscilloscope;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.Plc.Function.Security;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.PositionPlanTable.Function;
using PelreLin.DranoVel.Communication.AsCommProcessMgr;
using PelreLin.DranoVel.PLC;
using PelreLin.DranoVel.Programming.Compilation;
using PelreLin.DranoVel.Programming.Address.View.Function;
using PelreLin.DranoVel.Programming.Address;
using ResultStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus;

namespace PelreLin.DranoVel.Plc.Devices.AS {
    using Resources = PelreLin.DranoVel.Localization.Resources.Language;
    /// <summary>
    /// 下載管理
    /// </summary>
    public partial class DownloadManager : IDisposable {
        #region Invoke Dispatcher
        /// <summary>
        /// Gets the current dispatcher. 
        /// </summary>
        private readonly Dispatcher _currentDispatcher
                             = Dispatcher.CurrentDispatcher;
        #endregion

        #region Properties
        /// <summary>
        /// 下載步驟: 軸設定
        /// </summary>
        private DownloadItem _axisDownloadItem;
        /// <summary>
        /// 下載步驟: 設定值
        /// </summary>
        private DownloadItem _configurationDownloadItem;
        /// <summary>
        /// 下载步驟：C語原始碼
        /// </summary>
        private DownloadItem _cSourceCodeDownloadItem;
        /// <summary>
        /// 下載步驟: 電子凸輪
        /// </summary>
        private DownloadItem _eCamDownloadItem;
        /// <summary>
        /// 下載步驟: Ether CAT功能表
        /// </summary>
        private DownloadItem _etherCATDownloadItem;
        /// <summary>
        /// 下載步驟: Ether網路表
        /// </summary>
        private DownloadItem _etherNetIPTableDownloadItem;
        /// <summary>
        /// 下载步骤：IEC語訊原始碼
        /// </summary>
        private DownloadItem _iecSourceCodeDownloadItem;
        /// <summary>
        /// 下載步驟: 初始值
        /// </summary>
        private DownloadItem _initialValueDownloadItem;
        /// <summary>
        /// Disposed flag.
        /// </summary>
        private bool _isDisposed;
        /// <summary>
        /// 下载步骤：目的碼
        /// </summary>
        private DownloadItem _objectCodeDownloadItem;
        /// <summary>
        /// 下載步驟: OPC UA資料交換表
        /// </summary>
        private DownloadItem _opcUaTableDownloadItem;
        /// <summary>
        /// 下載步驟：位置規劃表下載
        /// </summary>
        private DownloadItem _positionPlanningTableDownloadItem;
        /// <summary> 
        /// 下载步骤：程序及源代码
        /// </summary>
        private DownloadItem _programAndSourceCodeDownloadItem;
        /// <summary>
        /// 下載步驟: 系統時間
        /// </summary>
        private DownloadItem _realTimeCalendarDownloadItem;
        /// <summary>
        /// 下載步驟: 同步專案與PLC密碼
        /// </summary>
        private DownloadItem _synchronizeProjectAndPlcPasswordDownloadItem;
        /// <summary>
        /// The key is the localized text for the object-code step, read once at construction, so it
        /// is in the UI language active at that moment. Lookups made after the language changes
        /// would need the same string to find this entry. The initial value means "no warning" for
        /// the object-code step.
        /// </summary>
        private Dictionary<string, bool> downloadWarningState = new Dictionary<string, bool> { { UIFrameworkManager.LanguageManager.GetString("BOP_OBJECT_CODE"), false } };
        /// <summary>
        /// Pairs with downloadWarningState under the same localized key. It starts with an empty
        /// message for the object-code step.
        /// </summary>
        private Dictionary<string, string> downloadWarningMsg = new Dictionary<string, string> { { UIFrameworkManager.LanguageManager.GetString("BOP_OBJECT_CODE"), string.Empty } };
        #endregion

        #region Fields
        /// <summary>
        /// Runs the communication check and the controller-information request. Its
        /// OnFinishGetControllerInformation event is subscribed only for the length of one request.
        /// </summary>
        private CommProcessManager communicationProcessMgr;
        /// <summary>
        /// DownloadMotionAsync reads the parameter at address 0x0008 from here to decide whether
        /// the electronic-cam data can be kept after power loss. It may also change that
        /// parameter's BufferValue.
        /// </summary>
        private PlcParameterSetting parameterSetting;
        /// <summary>
        /// delegate function for 若 DataExchangeTable 沒開啟, 查詢專案檔中DataExchangeTable開啟資訊
        /// </summary>
        private Func<Tuple<bool?, string>> syncDataExTableInfo;
        /// <summary>
        /// 攜帶 IConnection, dataExchangeTableFilePath
        /// </summary>
        private List<KeyValuePair<string, string>> dataExchangeTableInfoList;
        private ProgrammingProjectFunction programmingProjectFunction;
        private PositionPlanTableFunction positionPlanTableFunction;
        /// <summary>
        /// 控制器廠商提供的設定值
        /// </summary>
        private PlcDdf ddf;
        private SecurityManager securityManager;
        private IspCompilationFunction ispCompilationFunction;
        private DeviceInfoObject deviceInfoObject;
        private Func<string> getTempFileDirPath;
        private HardwareConfiguration hardwareConfiguration;
        private Func<DownloadItem, bool, CancellationToken, Task> dataExTableDownloadToDevice;
        /// <summary>
        /// Its UnpredictedFailOccurred event is handled only while StartDownloadToDeviceAsync is
        /// running.
        /// </summary>
        private IDeviceCommunication communication;
        /// <summary>
        /// Owns the root DownloadItem whose selection, status, Id and Password drive the whole
        /// download.
        /// </summary>
        private IDevice device;
        private ControllerState statePriorToDownload;
        private bool isOnlyExeCode = false;
        private DeviceInfomation _deviceInfo;
        private byte[] initialValueByteArray;
        private PlcDataTracer dataTracer;
        private PlcDataLogger dataLogger;
        private PlcEtherCAT etherCAT;
        private IOMappingManager iOMappingManager;
        private GNU_C_Compiler gnuCcompiler;
        private AddressFunction addressFunction;
        private ushort CPUModuleNo;
        #endregion

        #region Constructor & Destructor
        /// <summary>
        /// 初始化 <see cref="DownloadManager"/> 類別的新執行個體
        /// </summary>
        /// <param name="communicationProcessMgr">傳輸管理器</param>
        /// <param name="syncDataExTableInfo">若 DataExchangeTable 沒開啟, 查詢專案檔中DataExchangeTable開啟資訊</param>
        /// <param name="dataExchangeTableInfoList">攜帶 IConnection, dataExchangeTableFilePath</param>
        /// <param name="ddf">控制器廠商提供的設定值</param>
        /// <param name="hardwareConfiguration">硬體設置</param>
        /// <param name="addressFunction">Address管理</param>
        public DownloadManager(
            CommProcessManager communicationProcessMgr,
            PlcParameterSetting parameterSetting,
            Func<Tuple<bool?, string>> syncDataExTableInfo,
            List<KeyValuePair<string, string>> dataExchangeTableInfoList,
            ProgrammingProjectFunction programmingProjectFunction,
            PositionPlanTableFunction positionPlanTableFunction,
            PlcDdf ddf,
            SecurityManager securityManager,
            IspCompilationFunction ispCompilationFunction,
            DeviceInfoObject deviceInfoObject,
            Func<string> getTempFileDirPath,
            HardwareConfiguration hardwareConfiguration,
            Func<DownloadItem, bool, CancellationToken, Task> dataExTableDownloadToDevice,
            IDevice device,
            IDeviceCommunication communication,
            PlcDataTracer dataTracer,
            PlcDataLogger dataLogger,
            GNU_C_Compiler gnuCcompiler,
            AddressFunction addressFunction,
            PlcEtherCAT etherCAT,
            IOMappingManager iOMappingManager,
            bool isSupportCLanguage = true,
            bool isSupportOpcua = true) {
            // Every dependency is stored as given, with no null checks. A null argument only fails
            // later, at the first member that uses it.
            this.communicationProcessMgr = communicationProcessMgr;
            this.parameterSetting = parameterSetting;
            this.syncDataExTableInfo = syncDataExTableInfo;
            this.dataExchangeTableInfoList = dataExchangeTableInfoList;
            this.programmingProjectFunction = programmingProjectFunction;
            this.positionPlanTableFunction = positionPlanTableFunction;
            this.ddf = ddf;
            this.securityManager = securityManager;
            this.ispCompilationFunction = ispCompilationFunction;
            this.deviceInfoObject = deviceInfoObject;
            this.getTempFileDirPath = getTempFileDirPath;
            this.hardwareConfiguration = hardwareConfiguration;
            this.dataExTableDownloadToDevice = dataExTableDownloadToDevice;
            this.communication = communication;
            this.device = device;
            this.dataTracer = dataTracer;
            this.dataLogger = dataLogger;
            this.gnuCcompiler = gnuCcompiler;
            this.addressFunction = addressFunction;
            this.etherCAT = etherCAT;
            this.iOMappingManager = iOMappingManager;

            // Both flags default to true. Derived classes can change them later through the
            // protected setters.
            this.IsSupportCLanguage = isSupportCLanguage;
            this.IsSupportOpcua = isSupportOpcua;
        }

        /// <summary>
        /// Destructor
        /// </summary>
        /// <remarks>
        /// It is the backup of Dispose
        /// </remarks>
        ~DownloadManager() {
            // Passing false follows the standard dispose pattern. The finalizer runs only when
            // Dispose was never called, and at that point other managed objects may already have
            // been finalized.
            this.Dispose(false);
        }
        #endregion

        #region Support C language / Support OPC UA
        /// <summary>
        /// 是否支援"C语言"
        /// </summary>
        public bool IsSupportCLanguage {
            // The setter is protected, so only this class or a subclass can change C-language
            // support after construction.
            get;
            protected set;
        }

        /// <summary>
        /// 是否支援"OPC UA"
        /// </summary>
        public bool IsSupportOpcua {
            // Same access rule as IsSupportCLanguage: callers can read it, but only this class or
            // a subclass can set it.
            get;
            protected set;
        }
        #endregion

        #region Events
        /// <summary> 啟動下載畫面進度條事件 </summary>
        public event Action StartDecoratorEvent;
        /// <summary> 停止下載畫面進度條事件 </summary>
        public event Action StopDecoratorEvent;
        #endregion

        #region Properties
        /// <summary>
        /// AS300的Simulator SN
        /// </summary>
        private const ushort AS_300_SIMULATOR_SN = 12368;

        /// <summary>
        /// AS PLC韌體支援初始值與斷電保持標記.
        /// 致能斷電保持和初始值彩蛋啟動檢查, 若韌體版號小於此版號,
        /// 則會自動關閉.
        /// </summary>
        private const string AS_SUPPORT_INITIAL_VALUE_AND_SR_BIT_VERSION = "1.06.60";

        /// <summary>
        /// 目前下載的控制器是否為DVP-ES3
        /// </summary>
        private bool IsDVPES3SeriesDevice {
            // Module numbers 32 to 36 inclusive, plus 85 and 86, count as DVP-ES3. For example, 34
            // and 86 give true, while 37 gives false. _deviceInfo must be assigned before this is
            // read, or the access throws.
            get {
                return (this._deviceInfo.CPUModuleNo >= 32 && this._deviceInfo.CPUModuleNo <= 36) ||
                       (this._deviceInfo.CPUModuleNo == 85) || (this._deviceInfo.CPUModuleNo == 86);
            }
        }

        /// <summary>
        /// 是否為AS100系列PLC
        /// </summary>
        private bool IsAS100SeriesDevice {
            get {
                // The && range check binds tighter than ||, so a value is accepted if it lies in
                // 0x3021 to 0x3026 or equals 0x3053. For example, 0x3024 gives true and 0x3027
                // gives false.
                return (this._deviceInfo.CPUModuleNo >= 0x3021 && this._deviceInfo.CPUModuleNo <= 0x3026 ||
                        this._deviceInfo.CPUModuleNo == 0x3053);
            }
        }
        #endregion

        #region 密碼比較結果
        /// <summary>
        /// 密碼比較結果
        /// </summary>
        private ResultStatus _comparePasswordResult
                        = ResultStatus.Unknown;
        #endregion

        #region AutoResetEvent
        /// <summary>
        /// 等待密碼比較結果
        /// </summary>
        private AutoResetEvent _finishPasswordAutoResetEvent;
        private AutoResetEvent _finishPLCLabelAutoResetEvent;

        /// <summary>
        /// 舊 PLC Label 與圖檔 Label 是否相同
        /// </summary>
        private bool isLabelNameConsistent;
        #endregion

        #region Public Properties
        /// <summary>
        /// 通訊傳輸(下載)模式
        /// </summary>
        public PelreLin.DranoVel.Communication.CommProcessUtility.DownloadProgOption DownloadProgrammingOption {
            // The fully qualified type name picks the DownloadProgOption from CommProcessUtility
            // among the many imported namespaces.
            get;
            set;
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// 開始進行下載到控制器
        /// 如果沒有選擇, 不會判斷
        /// </summary>
        public async Task StartDownloadToDeviceAsync(CancellationToken cancellationToken = default(CancellationToken)) {
            // IsSelected is compared with false rather than tested for true. This means a partly
            // selected (null) root still downloads, and only an explicit false or a cancelled
            // check skips the whole run.
            if (device.DownloadItem.IsSelected == false || 
                device.DownloadItem.CheckStatus == CheckStatus.Cancel) {
                return;
            }

            device.DownloadItem.SetStatus(DownloadStatus.Downloading);
            // The total counts child items whose IsSelected is true or null, so partly selected
            // groups count as steps. For example, three children set to true, null and false give
            // "Downloading: 0/2".
            device.DownloadItem.Progress = string.Format(
                "{0}: 0/{1}",
                Resources.COM_DOWNLOAD_DOWNLOADING,
                device.DownloadItem.ChildItems.Count(x => x.IsSelected != false));

            // Subscribing before any communication begins lets a failure during the verify or
            // information stages also mark the tree as failed. The finally block unsubscribes on
            // every exit path, including cancellation and exceptions.
            this.communication.UnpredictedFailOccurred += Communication_UnpredictedFailOccurred;
            try {
                // The check runs on the thread pool so the dispatcher thread stays free to show
                // message boxes later. If the token is already cancelled when Task.Run starts, the
                // delegate does not run and the await throws OperationCanceledException.
                VerifyCommgrResultType result = await Task.Run(() => {
                    return this.communicationProcessMgr.VerifyCommgrCommunication();
                },
                cancellationToken: cancellationToken);

                switch (result) {
                    case VerifyCommgrResultType.VERIFY_COMM_OK:
                        // 進行密碼/程式比較流程
                        await Task.Run(async () => {
                            // The controller information is read first, and its status, data and
                            // description go straight to the next stage. A cancelled token gives
                            // ResultStatus.Connection with null information rather than an
                            // exception.
                            var (resultStatus, information, description) = await GetControllerInformationAsync(cancellationToken);
                            await OnDownloadFinishGetControllerInformationAsync(resultStatus, information, description, cancellationToken);
                        },
                        cancellationToken);
                        break;
                    default:
                        // Any result other than VERIFY_COMM_OK lands here. The inner switch only
                        // sets a description for the five listed values. Other values keep
                        // whatever description the item already had, but are still marked wrong
                        // and failed.
                        device.DownloadItem.IsWrongStatus = true;
                        switch (result) {
                            case VerifyCommgrResultType.Commgr_Not_Started:
                                device.DownloadItem.Description = Resources.COM_E_COMMGR_NOT_START;
                                break;
                            case VerifyCommgrResultType.Without_ConnectVM:
                                device.DownloadItem.Description = Resources.COM_E_COMMUNICATION_SETTING_NOT_CONNECTED;
                                break;
                            case VerifyCommgrResultType.Comm_Setup_Error:
                                device.DownloadItem.Description = Resources.COM_ERROR_CHECK_SETTING;
                                break;
                            case VerifyCommgrResultType.Find_Device_Fail:
                                device.DownloadItem.Description = Resources.COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_FOUND;
                                // Only the device-not-found case also closes the device's
                                // connection. The other failure cases leave the connection as it
                                // is.
                                this.device.Communication.Disconnect();
                                break;
                            case VerifyCommgrResultType.Find_Another_Device:
                                device.DownloadItem.Description = Resources.COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_MATCHED;
                                break;
                        }
                        // Only the root item is marked failed here. Its child items keep their
                        // current status, unlike the recursive marking in SetDownloadFailure.
                        device.DownloadItem.SetStatus(DownloadStatus.Failure);
                        break;
                }
            }
            finally {
                this.communication.UnpredictedFailOccurred -= Communication_UnpredictedFailOccurred;
            }
        }

        /// <summary>
        /// As an event handler this is async void, so its caller does not wait for it.
        /// Communication is stopped first and only then is the whole tree marked failed, and an
        /// exception from the stop goes to the synchronization context instead of the event raiser.
        /// </summary>
        private async void Communication_UnpredictedFailOccurred(IDeviceCommunication obj) {
            await StopCommunicationAsync();
            SetDownloadFailure(device.DownloadItem);
        }

        /// <summary>
        /// Get Controller status
        /// </summary>
        /// <returns>Controller Status Information</returns>
        private (ResultStatus resultStatus, DeviceInfomation information, string description) GetControllerInformation(CancellationToken cancellationToken = default(CancellationToken)) {
            // Blocking twin of GetControllerInformationAsync. It waits on tcs.Task.Result, so the
            // calling thread is held until the completion event or a cancellation sets the result.
            TaskCompletionSource<(ResultStatus, DeviceInfomation, string)> tcs = new TaskCompletionSource<(ResultStatus, DeviceInfomation, string)>();

            // On cancellation the method returns a Connection status with null information and
            // description instead of throwing. TrySetResult makes sure that whichever comes first,
            // the cancellation or the finished event, decides the result, and the later one is
            // ignored.
            var onCancelled = cancellationToken.Register(() => {
                tcs.TrySetResult((ResultStatus.Connection, null, null));
            });

            Action<DeviceInfomation, string, ResultStatus> onFinished = (information, description, resultStatus) => {
                tcs.TrySetResult((resultStatus, information, description));
            };
            // The handler is attached before ExeControllerInformation is called, so a completion
            // raised at once, even on the same thread, still reaches the TaskCompletionSource.
            this.communicationProcessMgr.OnFinishGetControllerInformation += onFinished;
            try {

                this.communicationProcessMgr.ExeControllerInformation();
                return tcs.Task.Result;
            }
            finally {
                // Disposing the registration and detaching the handler on every path stops a later
                // request's completion, or a late cancellation, from touching this finished
                // TaskCompletionSource.
                onCancelled.Dispose();
                this.communicationProcessMgr.OnFinishGetControllerInformation -= onFinished;
            }
        }

        /// <summary>
        /// Turns the event-based controller-information request into an awaitable result. Flow:
        /// register for cancellation, attach the completion handler, start the request, and await
        /// whichever sets the result first. The finally block then removes both hooks, so repeated
        /// calls never pile up handlers on communicationProcessMgr.
        /// </summary>
        private async Task<(ResultStatus resultStatus, DeviceInfomation information, string description)> GetControllerInformationAsync(CancellationToken cancellationToken = default(CancellationToken)) {
            TaskCompletionSource<(ResultStatus, DeviceInfomation, string)> tcs = new TaskCompletionSource<(ResultStatus, DeviceInfomation, string)>();

            // A cancellation completes the task with (Connection, null, null) instead of
            // cancelling it. Callers must check for the null information rather than catch
            // OperationCanceledException.
            var onCancelled = cancellationToken.Register(() => {
                tcs.TrySetResult((ResultStatus.Connection, null, null));
            });

            Action<DeviceInfomation, string, ResultStatus> onFinished = (information, description, resultStatus) => {
                tcs.TrySetResult((resultStatus, information, description));
            };
            this.communicationProcessMgr.OnFinishGetControllerInformation += onFinished;
            try {

                this.communicationProcessMgr.ExeControllerInformation();
                // The await lets the thread-pool caller give up its thread while the controller
                // answers. If no event arrives and the token is never cancelled, this await never
                // completes.
                return await tcs.Task;
            }
            finally {
                onCancelled.Dispose();
                this.communicationProcessMgr.OnFinishGetControllerInformation -= onFinished;
            }
        }

        /// <summary>
        /// 下載 Motion
        /// </summary>
        /// <param name="deviceInformation">控制器資訊</param>
        private async Task<bool> DownloadMotionAsync(DeviceInfomation deviceInformation, CancellationToken cancellationToken = default(CancellationToken)) {
            // All three conditions must hold, so motion steps are only handled for a DVP_ES3
            // device whose product type string is "DVP-ES3" and whose process manager is an
            // ASCommProcessMgr. Any other device skips the body and returns true with the axis and
            // cam items untouched.
            if(device.DeviceDescription.Product.ProdType == "DVP-ES3" &&
                device is DVP_ES3 plc &&
                plc.CommunicationProcessMgr is ASCommProcessMgr processManager) {

                switch(deviceInformation.CPUModuleNo) {
                    case 32:
                    // Below this firmware value neither the axis step nor the cam step is tried.
                    // Both are marked X_UPGRADE with the same required-version text.
                    if(deviceInformation.CPUModuleVer >= 0x1082) {
                        bool isDownloadAxis = false;
                        bool isDownloadECam = false;
                        bool isSetParameter = false;
                        IMotionService axisService = plc.AxisService;
                        if(_axisDownloadItem.IsSelected == true) {
                            if(axisService.IsSupported) {
                                // The confirmation box is shown on the dispatcher captured at
                                // construction, at Send priority, while this method may be running
                                // on a pool thread. Answering anything but Yes returns false at
                                // once, so no motion data, parameter or cam is written.
                                if(await _currentDispatcher.InvokeAsync(() => {
                                    return MessageBoxService.Show(
                                                 Resources.MOT_Axis_Downloading_Confirm,
                                                 Resources.BOP_Warning,
                                                 device.Name + " (" + device.DeviceDescription.Product.ProdType + ")",
                                                 MessageBoxButton.YesNo,
                                                 MessageBoxImage.Question);
                                },
                                DispatcherPriority.Send,
                                cancellationToken) != MessageBoxResult.Yes) {
                                    return false;
                                }
                                isDownloadAxis = true;
                            }
                            else {
                                _axisDownloadItem.Description = Resources.CMS_SystemErrorInfo_NotSupport;
                                _axisDownloadItem.SetStatus(DownloadStatus.Failure);
                            }
                        }

                        IMotionService eCamService = plc.ECamService;
                        if(eCamService.IsSupported) {
                            // The as-cast yields null when the parameter is not a PlcParameter.
                            // The ?. then makes the Retain test false, which leads to the
                            // not-supported branch below.
                            var retainParameter = parameterSetting.GetParameterByAddress(0x0008) as PlcParameter;
                            if(retainParameter?.ParameterType == ParameterType.Retain) {
                                // A value of 0 means the cam data would not be retained.
                                // Confirming sets the buffered value to 1. It is written to the
                                // controller right away only when the configuration step is not
                                // selected.
                                if(retainParameter.BufferValue == 0) {
                                    if(await _currentDispatcher.InvokeAsync(() => {
                                        return MessageBoxService.Show(
                                                     Resources.MOT_ECam_Non_Retain_Initialization_Confirm,
                                                     Resources.BOP_Warning,
                                                     device.Name + " (" + device.DeviceDescription.Product.ProdType + ")",
                                                     MessageBoxButton.YesNo,
                                                     MessageBoxImage.Question);
                                    },
                                    DispatcherPriority.Send,
                                    cancellationToken) == MessageBoxResult.Yes) {
                                        retainParameter.BufferValue = 1;
                                        if(_configurationDownloadItem.IsSelected == false) {
                                            isSetParameter = true;
                                        }
                                    }
                                }
                                // The cam download is only queued when the parameter is of Retain
                                // type. This holds whether or not the user agreed to change its
                                // value.
                                if(_eCamDownloadItem.IsSelected == true) {
                                    isDownloadECam = true;
                                }
                            }
                            else {
                                // Reached when the parameter is missing or not of Retain type. The
                                // cam item is marked failed even if the user never selected it.
                                _eCamDownloadItem.Description = Resources.CMS_SystemErrorInfo_NotSupport;
                                _eCamDownloadItem.SetStatus(DownloadStatus.Failure);
                            }
                        }
                        else if(_eCamDownloadItem.IsSelected == true) {
                            _eCamDownloadItem.Description = Resources.CMS_SystemErrorInfo_NotSupport;
                            _eCamDownloadItem.SetStatus(DownloadStatus.Failure);
                        }

                        var id = device.DownloadItem.Id as string;
                        // The same id and password, taken from the root item, are passed to both
                        // the axis and the cam download.
                        var password = device.DownloadItem.Password.ToString();
                        if(isDownloadAxis) {
                            try {
                                // Progress callbacks pass their value to SetStatus as an int, so a
                                // progress of 42.7 shows as 42. Status 0 marks the start before
                                // the first callback.
                                _axisDownloadItem.SetStatus(0);
                                // The download runs synchronously inside this async method, so the
                                // calling thread waits for it. A failure is written to the axis
                                // item only and does not stop the parameter write or the cam
                                // download that follow.
                                axisService.Download(
                                               id,
                                               password,
                                               deviceInformation,
                                               progress => {
                                                   _axisDownloadItem.SetStatus((int) progress);
                                               },
                                               cancellationToken);
                                _axisDownloadItem.SetStatus(DownloadStatus.Success);
                            }
                            catch(InvalidDataException e) {
                                _axisDownloadItem.Description = e.Message;
                                _axisDownloadItem.SetStatus(DownloadStatus.Failure);
                            }
                            catch(Exception e) {
                                _axisDownloadItem.Description = e.Message;
                                _axisDownloadItem.SetStatus(DownloadStatus.Failure);
                            }
                        }


                        if(isSetParameter) {
                            // The access code is taken before the try so the finally block can
                            // always release it, whether the write succeeds or throws.
                            var accessCode = processManager.GetAccessCode();
                            try {
                                // Writes parameter 8, matching address 0x0008 read above, and then
                                // closes the write sequence with WriteParameterFinish using the
                                // same access code.
                                processManager.WriteParameter(
                                                    accessCode,
                                                    -1,
                                                    8,
                                                    new byte[] { 0x00, 0x01 })
                                                .WriteParameterFinish(
                                                    accessCode);
                            }
                            catch(InvalidDataException e) {
                                _eCamDownloadItem.Description = e.Message;
                                _eCamDownloadItem.SetStatus(DownloadStatus.Failure);
                                // A failed parameter write is recorded on the cam item and skips
                                // the cam download. The method still returns true, so the download
                                // is not treated as cancelled by the user.
                                return true;
                            }
                            catch(Exception e) {
                                _eCamDownloadItem.Description = e.Message;
                                _eCamDownloadItem.SetStatus(DownloadStatus.Failure);
                                return true;
                            }
                        finally {
                                processManager.ReleaseAccessCode(accessCode);
                            }

                        }


                        if(isDownloadECam) {
                            try {
                                _eCamDownloadItem.SetStatus(0);
                                // Follows the same pattern as the axis download. A failure is
                                // recorded only on the cam item.
                                eCamService.Download(
                                               id,
                                               password,
                                               deviceInformation,
                                               progress => {
                                                   _eCamDownloadItem.SetStatus((int) progress);
                                               },
                                               cancellationToken);
                                _eCamDownloadItem.SetStatus(DownloadStatus.Success);
                            }
                            catch(InvalidDataException e) {
                                _eCamDownloadItem.Description = e.Message;
                                _eCamDownloadItem.SetStatus(DownloadStatus.Failure);
                            }
                            catch (Exception e)
                            {
                                _eCamDownloadItem.Description = e.Message;
                                _eCamDownloadItem.SetStatus(DownloadStatus.Failure);
                            }
                        }

                    }
                    else {
                        // The placeholder in the localized text is filled with the required
                        // firmware version string.
                        var description = string.Format(
                            Resources.MOT_FW_Need_To_Upgrade_To,
                            "1.08.20");
                        _axisDownloadItem.Description = description;
                        _axisDownloadItem.SetStatus(DownloadStatus.X_UPGRADE);
                        _eCamDownloadItem.Description = description;
                        _eCamDownloadItem.SetStatus(DownloadStatus.X_UPGRADE);
                    }
                    break;
                    case 85:
                    // Module 85 is handled as the simulator. Only items the user selected are
                    // marked failed, so unselected items keep their status.
                    if(_axisDownloadItem.IsSelected == true) {
                        _axisDownloadItem.Description = Resources.COM_Not_Supporterd_By_Simulator;
                        _axisDownloadItem.SetStatus(DownloadStatus.Failure);
                    }
                    if(_eCamDownloadItem.IsSelected == true) {
                        _eCamDownloadItem.Description = Resources.COM_Not_Supporterd_By_Simulator;
                        _eCamDownloadItem.SetStatus(DownloadStatus.Failure);
                    }
                    break;
                    default:
                    // Any other DVP-ES3 module number is treated as having no motion support. Only
                    // selected items are marked.
                    if(_axisDownloadItem.IsSelected == true) {
                        _axisDownloadItem.Description = Resources.CMS_SystemErrorInfo_NotSupport;
                        _axisDownloadItem.SetStatus(DownloadStatus.Failure);
                    }
                    if(_eCamDownloadItem.IsSelected == true) {
                        _eCamDownloadItem.Description = Resources.CMS_SystemErrorInfo_NotSupport;
                        _eCamDownloadItem.SetStatus(DownloadStatus.Failure);
                    }
                    break;
                }
            }
            // True means the download may go on, including when steps failed or were skipped.
            // False comes only from declining the axis confirmation.
            return true;
        }
        #endregion

        #region Private Functions       
        /// <summary>
        /// 設定下載失敗
        /// </summary>
        private void SetDownloadFailure(DownloadItem item)
        {
            // Children are handled before their parent, depth first, so a whole subtree is marked
            // before its root.
            if (item.ChildItems.Count() > 0)
            {
                foreach (DownloadItem childitem in item.ChildItems)
                {
                    SetDownloadFailure(childitem);
                }
            }

            // Items that are selected or partly selected (null) and not already cancelled get the
            // failure text and status. Deselected items keep their current display.
            if (item.IsSelected != false && item.CheckStatus != CheckStatus.Cancel)
            {
                item.Description = UIFrameworkManager.LanguageManager.GetString("COM_DOWNLOAD_FAILURE");
                item.SetStatus(DownloadStatus.Failure);
            }
            // Every node visited is set to Cancel, whether or not it was marked. A second call
            // then leaves all items unchanged. A cancelled root also makes
            // StartDownloadToDeviceAsync return at once until its check status is reset.
            item.CheckStatus = CheckStatus.Cancel;
        }
        #endregion
    }
}
