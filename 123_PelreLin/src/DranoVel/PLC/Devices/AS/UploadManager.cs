/*
 * Builds and runs the upload of a PLC's contents into the open project. InitialUploadItem builds a
 * tree of UploadItem nodes under device.UploadItem, covering the program object and source code,
 * the position plan table, configuration (parameters, data exchange table, FFTP), EtherCAT and
 * motion. It gives each node a check status from the connection state and the device's abilities.
 * StartUploadFromDeviceAsync then verifies the link and fetches controller information, and
 * DoUploadItemAsync awaits each upload in a fixed order, writing results into the same nodes.
 * CommProcessManager reports results through events, so each step subscribes a handler that
 * completes a TaskCompletionSource, starts the operation, awaits it and unsubscribes in a finally
 * block. InitialUploadItem must run before an upload starts, because the upload steps read the
 * item fields it fills.
 */
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.Motion.Universal;
using PelreLin.DranoVel.PLC;
using PelreLin.DranoVel.PositionPlanTable.Function;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Device.Options;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Programming.Address.View.Function;
using PelreLin.DranoVel.Programming.Compilation;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Programming.Converter;
using PelreLin.DranoVel.Programming.Converter.ISP;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.IspProject;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.Plc.Function.Security;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Security.Zip;
using PelreLin.DranoVel.Security.Models;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Plc.Function.EtherCAT;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;

using System;
using ExtractExistingFileAction = Ionic.Zip.ExtractExistingFileAction;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Monitor = PelreLin.DranoVel.Programming.Monitor;
using PelreLin.DranoVel.Programming.Library;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.PLC;

namespace PelreLin.DranoVel.Plc.Devices.AS
{
    using CheckStatus = PelreLin.DranoVel.Product.Function.CheckStatus;
    using UploadStatus = PelreLin.DranoVel.Product.Function.UploadStatus;
    using ProgressStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus;
    using ResultStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus;

    /// <summary>
    /// Holds the item nodes of one upload tree and the collaborators it writes uploaded data into.
    /// The instance is reused across InitialUploadItem and later uploads, so item fields are
    /// replaced on each re-initialisation.
    /// </summary>
    public class UploadManager:IDisposable
    {
        #region 宣告
        /// <summary>
        /// All Local field
        /// </summary>
        /// 
        #region Upload items

        private UploadItem _axisUploadItem;
        /// <summary>
        /// Cached child nodes of device.UploadItem, set by InitialUploadItem and read later by the
        /// upload steps without searching the tree. _etherCATUploadItem is only set when the
        /// device's serial number supports EtherCAT, and the motion items only for DVP-ES3 devices.
        /// </summary>
        private UploadItem _configurationUploadItem;
        private UploadItem _eCamUploadItem;
        private UploadItem _etherCATUploadItem;
        private UploadItem _positionPlanningTableUploadItem;

        #endregion

        #region Disposing support

        /// <summary>
        /// Set by Dispose(bool) so that a second Dispose call, or the finalizer after an explicit
        /// Dispose, skips the cleanup block.
        /// </summary>
        private bool _isDisposed;
        #endregion

        #endregion
        #region 依賴注入

        /// <summary>
        /// Public settable dependencies that the constructor does not assign. Only the ISP-format
        /// source path reads them, in LoadIspFileToProject, and it dereferences them there, so they
        /// have to be assigned before such an upload.
        /// </summary>
        public PelreLin.DranoVel.Programming.Monitor.Model.MonitorTableManager MonitorTableManager { get; set; }

        public AddressFunction AddressFunction { get; set; }

        public IspCompilationFunction IspCompilationFunction { get; set; }

        public SecurityManager SecurityManager { get; set; }
        public object LibraryFunction { get; private set; }

        /// <summary>
        /// Event-driven channel to the controller. Each operation starts with an Exe… or Upload…
        /// call, and its result arrives later through the matching On… event.
        /// </summary>
        private CommProcessManager communicationProcessMgr;
        private PlcParameterSetting parameterSetting;
        /// <summary>
        /// Supplies the root temporary folder. It is invoked once per source-code upload and set to
        /// null by Dispose.
        /// </summary>
        private Func<string> getTempFileDirPath;
        private Func<Tuple<bool?, string>> syncDataExTableInfo;
        private ProgrammingProjectFunction programmingProjectFunction;
        private SecurityManager securityManager;
        private IspCompilationFunction ispCompilationFunction;
        private DeviceInfoObject deviceInfoObject;
        private PositionPlanTableFunction positionPlanTableFunction;
        private HardwareConfiguration hardwareConfiguration;
        /// <summary>
        /// Called by DoUploadConfigurationAsync with the data exchange table node, the inverted
        /// label-compare flag and the cancellation token. Dispose sets it to null.
        /// </summary>
        private Func<UploadItem, bool, CancellationToken, Task> dataExTableUploadToDevice;
        private IDeviceCommunication communication;
        private IDevice device;
        private AddressFunction addressFunction;
        private PelreLin.DranoVel.Programming.Compilation.GNU_C_Compiler gnuCcompiler;
        private PlcEtherCAT etherCAT;

        #endregion
        /// <summary>
        /// 初始化一個UploadManager實體
        /// </summary>
        /// <param name="communicationProcessMgr">通訊管理</param>
        /// <param name="parameterSetting">DVPES3 AS300 參數管理</param>
        /// <param name="getTempFileDirPath">獲取暫存資料夾位置</param>
        /// <param name="syncDataExTableInfo">同步資料交換表資訊</param>
        /// <param name="programmingProjectFunction">程式專案管理</param>
        /// <param name="securityManager">加密管理</param>
        /// <param name="ispCompilationFunction">編譯管理</param>
        /// <param name="deviceInfoObject">設備資訊</param>
        /// <param name="positionPlanTableFunction">定位規劃表管理</param>
        /// <param name="hardwareConfiguration">硬體管理</param>
        /// <param name="dataExTableUploadToDevice">資料交換表上傳</param>
        /// <param name="device">設備</param>
        /// <param name="communication">通訊介面</param>
        /// <param name="addressFunction">位址管理</param>
        public UploadManager(CommProcessManager communicationProcessMgr, PlcParameterSetting parameterSetting, Func<string> getTempFileDirPath, Func<Tuple<bool?, string>> syncDataExTableInfo, ProgrammingProjectFunction programmingProjectFunction, SecurityManager securityManager, IspCompilationFunction ispCompilationFunction, DeviceInfoObject deviceInfoObject, PositionPlanTableFunction positionPlanTableFunction, HardwareConfiguration hardwareConfiguration, Func<UploadItem, bool, CancellationToken, Task> dataExTableUploadToDevice, IDevice device, IDeviceCommunication communication,AddressFunction addressFunction, PelreLin.DranoVel.Programming.Compilation.GNU_C_Compiler gnuCcompiler,PlcEtherCAT etherCAT)
        {
            //賦值
            this.communicationProcessMgr = communicationProcessMgr;
            // No argument is checked for null here. Members such as parameterSetting,
            // hardwareConfiguration and etherCAT are tested for null at some of their later uses,
            // so passing null disables those branches rather than failing now.
            this.parameterSetting = parameterSetting;
            this.getTempFileDirPath = getTempFileDirPath;
            this.syncDataExTableInfo = syncDataExTableInfo;
            this.programmingProjectFunction = programmingProjectFunction;
            this.securityManager = securityManager;
            this.ispCompilationFunction = ispCompilationFunction;
            this.deviceInfoObject = deviceInfoObject;
            this.positionPlanTableFunction = positionPlanTableFunction;
            this.hardwareConfiguration = hardwareConfiguration;
            this.dataExTableUploadToDevice = dataExTableUploadToDevice;
            this.communication = communication;
            this.device = device;
            this.addressFunction=addressFunction;
            this.gnuCcompiler = gnuCcompiler;
            this.etherCAT = etherCAT;
        }
        #region 解構及釋放
        /// <summary>
        /// The finalizer only reaches Dispose(false), which skips the managed cleanup and just
        /// marks the instance as disposed.
        /// </summary>
        ~UploadManager()
        {
            Dispose(false);
        }
        #endregion
        /// <summary>
        /// Attaches the class-level progress and finish handlers that DisposeUploadEvent detaches.
        /// The async upload methods below subscribe their own local wrappers to the same events for
        /// the length of one operation.
        /// </summary>
        private void RegisterUploadFunctionEvent()
        {
            this.communicationProcessMgr.OnProgressUploadProgramByteCodeEvent += OnProgressUploadProgramByteCodeEvent;
            this.communicationProcessMgr.OnProgressUploadProgramSourceCodeEvent += OnProgressUploadProgramSourceCodeEvent;
            this.communicationProcessMgr.OnFinishUploadProgramEvent += UploadProgramEventHandler;
            this.communicationProcessMgr.OnFinishUploadPositionTableEvent += OnFinishUploadPositionTableEvent;
            this.communicationProcessMgr.OnProgressPositionTableUploadEvent += OnProgressPositionTableUploadEvent;
        }

        /// <summary>
        /// Removes the five class-level handlers attached by RegisterUploadFunctionEvent, so that
        /// the manager no longer calls into this instance.
        /// </summary>
        public void DisposeUploadEvent()
        {
            this.communicationProcessMgr.OnProgressUploadProgramByteCodeEvent -= OnProgressUploadProgramByteCodeEvent;
            this.communicationProcessMgr.OnProgressUploadProgramSourceCodeEvent -= OnProgressUploadProgramSourceCodeEvent;
            this.communicationProcessMgr.OnFinishUploadProgramEvent -= UploadProgramEventHandler;
            this.communicationProcessMgr.OnFinishUploadPositionTableEvent -= OnFinishUploadPositionTableEvent;
            this.communicationProcessMgr.OnProgressPositionTableUploadEvent -= OnProgressPositionTableUploadEvent;
        }


        /// <summary>
        /// 起始from設備上傳方法
        /// </summary>
        public async Task StartUploadFromDeviceAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                // The root shows Uploading before verification even starts. Each failure path
                // below moves it to Failure.
                device.UploadItem.SetStatus(UploadStatus.Uploading);
                //更新上傳節點狀態
                this.communication.UnpredictedFailOccurred += Communication_UnpredictedFailOccurred;
                //驗證這個連線是否有效
                VerifyCommgrResultType verifyResult = await Task.Run(() => this.communicationProcessMgr.VerifyCommgrCommunication(), cancellationToken);
                // Only VERIFY_COMM_OK goes on to fetch controller information. Every other result
                // falls through to the failure mapping below.
                if (verifyResult == VerifyCommgrResultType.VERIFY_COMM_OK)
                {
                    // Bridges the OnFinishGetControllerInformation event to an awaitable result.
                    // TrySetResult lets cancellation and the event race without throwing,
                    // whichever comes second is ignored.
                    var tcs = new TaskCompletionSource<(ResultStatus, DeviceInfomation, string)>();
                    // Cancellation completes the wait as Failure with no information and no
                    // description, so OnUploadFinishGetControllerInformationAsync takes its
                    // failure branch.
                    var onCancelled = cancellationToken.Register(() => tcs.TrySetResult((ResultStatus.Failure, null, null)));
                    void onFinished(DeviceInfomation information, string description, ResultStatus resultStatus) => tcs.TrySetResult((resultStatus, information, description));

                    // The handler is subscribed before ExeControllerInformation is called, so that
                    // an event raised during that call is not missed.
                    this.communicationProcessMgr.OnFinishGetControllerInformation += onFinished;
                    try
                    {
                        this.communicationProcessMgr.ExeControllerInformation();
                        // The event wait and the whole upload chain run on a thread-pool task.
                        // That is why the project-loading code further down switches to the UI
                        // thread through Application.Current.Dispatcher.Invoke.
                        await Task.Run(async () =>
                        {
                            var (status, information, description) = await tcs.Task;
                            await OnUploadFinishGetControllerInformationAsync(status, information, description);
                        }, cancellationToken);
                    }
                    finally
                    {
                        // Drops the cancellation registration and the temporary handler, so that a
                        // later controller-information request does not complete this finished
                        // TaskCompletionSource or restart the chain.
                        onCancelled.Dispose();
                        this.communicationProcessMgr.OnFinishGetControllerInformation -= onFinished;
                    }

                    // Skips the failure mapping. The outer finally still detaches the
                    // UnpredictedFailOccurred handler.
                    return;
                }

                // Each failed verification result gets its own localized description.
                // Find_Device_Fail also disconnects the device's communication.
                device.UploadItem.IsWrongStatus = true;
                switch (verifyResult)
                {

                    case VerifyCommgrResultType.Commgr_Not_Started:
                        device.UploadItem.Description = Language.COM_E_COMMGR_NOT_START;
                        break;
                    case VerifyCommgrResultType.Without_ConnectVM:
                        device.UploadItem.Description = Language.COM_E_COMMUNICATION_SETTING_NOT_CONNECTED;
                        break;
                    case VerifyCommgrResultType.Comm_Setup_Error:
                        device.UploadItem.Description = Language.COM_ERROR_CHECK_SETTING;
                        break;
                    case VerifyCommgrResultType.Find_Device_Fail:
                        device.UploadItem.Description = Language.COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_FOUND;
                        this.device.Communication.Disconnect();
                        break;
                    case VerifyCommgrResultType.Find_Another_Device:
                        device.UploadItem.Description = Language.COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_MATCHED;
                        break;
                    default:
                        // An unmapped verification result throws here. SetStatus(Failure) below is
                        // then not reached, although the finally block still runs.
                        throw new NotImplementedException();
                }

                device.UploadItem.SetStatus(UploadStatus.Failure);
            }


            finally
            {
                // The disconnect handler is only attached for the length of one
                // StartUploadFromDeviceAsync call, including all awaited uploads.
                this.communication.UnpredictedFailOccurred -= Communication_UnpredictedFailOccurred;
            }
        }

        /// <summary>
        /// 當設備斷線
        /// </summary>
        /// <param name="obj"></param>
        private async void Communication_UnpredictedFailOccurred(IDeviceCommunication obj)
        {
            // All communication is stopped first, and then every node of the tree is marked as
            // failed.
            await StopCommunicationAsync();
            SetUploadFailure(this.device.UploadItem);
        }

        /// <summary>
        /// 設置設備狀態為失敗
        /// </summary>
        /// <param name="item"></param>
        private void SetUploadFailure(UploadItem item)
        {
            // Works depth first, so children are marked before their parent. A leaf simply skips
            // the loop.
            if (item.ChildItems.Count() > 0)
            {
                foreach (var childItem in item.ChildItems)
                {
                    this.SetUploadFailure(childItem);
                }
            }
            // Only nodes that are not deselected and not already failed get the generic failure
            // text and status. For example, a node whose CheckStatus was Failure from
            // initialisation keeps its own description.
            if (item.IsSelected != false && item.CheckStatus != CheckStatus.Failure)
            {
                item.Description = Language.COM_UPLOAD_FAILURE;
                item.SetStatus(UploadStatus.Failure);
            }
            // Every node ends with CheckStatus Failure, whether or not it was selected. A second
            // call therefore leaves the descriptions unchanged.
            item.CheckStatus = CheckStatus.Failure;
        }

        /// <summary>
        /// 停止通訊
        /// </summary>
        private async Task StopCommunicationAsync(CancellationToken cancellationToken = default)
        {
            // Waits for OnStopAllCommunicationFunction. The bool records whether the status was
            // Success, but callers here ignore it and only await completion. Cancellation resolves
            // it as false.
            var tcs = new TaskCompletionSource<bool>();
            void onStopAllCommunication(string _, ResultStatus resultStatus) => tcs.TrySetResult(resultStatus == ResultStatus.Success);
            var onCancelled = cancellationToken.Register(() => tcs.TrySetResult(false));

            this.communicationProcessMgr.OnStopAllCommunicationFunction += onStopAllCommunication;
            try
            {
                // Subscribed before the call, so that a synchronously raised stop event still
                // completes the wait.
                this.communicationProcessMgr.ExeStopAllCommunicationFunction();
                await tcs.Task;
            }
            finally
            {
                onCancelled.Dispose();
                this.communicationProcessMgr.OnStopAllCommunicationFunction -= onStopAllCommunication;
            }
        }

        /// <summary>
        /// 取得設備驗證後消息的處理
        /// </summary>
        /// <param name="status">驗證結果狀態</param>
        /// <param name="information">設備訊息</param>
        /// <param name="decsription">驗證後描述</param>
        private async Task OnUploadFinishGetControllerInformationAsync(ResultStatus status, DeviceInfomation information, string decsription)
        {
            // Success goes straight into the ordered uploads using the returned controller
            // information.
            if (status == ResultStatus.Success)
            {
                //上傳項目處理
                await DoUploadItemAsync(information, device.UploadItem);
            }
            else
            {
                // Only this one code is replaced by a localized message. Any other description is
                // shown and stored as the device returned it.
                if (decsription == "0200.0007")
                {
                    decsription = Language.COM_E_CONTROLLER_COMMUNICATION_FAIL;
                }
                // The message box is shown from the thread-pool task that runs this method, before
                // the root is marked as failed.
                MessageBoxService.Show(decsription, Language.CMS_SystemErrorInfo_Error_Message, string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
                device.UploadItem.IsWrongStatus = true;
                device.UploadItem.Description = decsription;
                device.UploadItem.SetStatus(UploadStatus.Failure);
            }
        }

        /// <summary>
        /// 停止上傳
        /// </summary>
        public void StopUploadFromDevice()
        {
            // Fire-and-forget: the stop request is issued and the task is discarded, so the caller
            // does not wait for OnStopAllCommunicationFunction.
            _ = StopCommunicationAsync();
        }

        /// <summary>
        /// 上傳項目初始化
        /// 以及與設備通訊種類確認
        /// </summary>
        public void InitialUploadItem()
        {
            // Replaces the whole tree on each call. All child fields below are rebuilt and
            // re-parented to this new root.
            device.UploadItem = new UploadItem(device.Name, "", true);
            // The root node is tagged with the program password page type.
            device.UploadItem.PasswordPageType = PasswordPageType.PWD_PAGE_PROG;
            try
            {
                //先確認是否與設備有連線，沒有的話Description設置為設備通訊失敗
                if (!this.communication.IsConnected)
                {
                    // The root keeps this description, but the children are still built below,
                    // each with its own Failure check status.
                    device.UploadItem.Description = Language.COM_DEVICE_COMMUNICATION_FAIL;
                }

                #region Program Item
                //程式子項目(物件碼與源碼)初始化
                var objectCodeItem = new UploadItem(Language.BOP_OBJECT_CODE, string.Empty, false) { ParentNode = device.UploadItem, IsEnabled = false, RetainDisabled = true};
                // Warning is the check status that later steps test before uploading, and Failure
                // marks the node as blocked. The same connected or disconnected split is repeated
                // for each child below.
                if (this.communication.IsConnected)
                {
                    objectCodeItem.CheckStatus = CheckStatus.Warning;
                }
                else
                {
                    objectCodeItem.Description = Language.COM_DEVICE_COMMUNICATION_FAIL;
                    objectCodeItem.CheckStatus = CheckStatus.Failure;
                }
                // The object-code node is attached before the source-code node.
                // UploadProgramEventHandler later finds both by their localized names.
                device.UploadItem.SetChildItem(objectCodeItem);

                // The source-code node gets the same connection-based status as the object-code
                // node. Both are filled from one program upload.
                var sourceCodeItem = new UploadItem(Language.BOP_PROGRAM_AND_SOURCE_CODE, string.Empty, false) { ParentNode = device.UploadItem, IsEnabled = false, RetainDisabled = true};
                if (this.communication.IsConnected)
                {
                    sourceCodeItem.CheckStatus = CheckStatus.Warning;
                }
                else
                {
                    sourceCodeItem.Description = Language.COM_DEVICE_COMMUNICATION_FAIL;
                    sourceCodeItem.CheckStatus = CheckStatus.Failure;
                }
                device.UploadItem.SetChildItem(sourceCodeItem);

                //定位分配表上傳子項目初始化
                this._positionPlanningTableUploadItem = new UploadItem(Language.BOP_POSITON_PLAN_TABLE, string.Empty, true) { ParentNode = device.UploadItem, IsEnabled = false, RetainDisabled = true};
                // The position plan table node shows a device setting, which is where the table
                // password used in DoUploadPositionPlanTableAsync comes from.
                _positionPlanningTableUploadItem.DeviceSettingVisible = true;
                if (this.communication.IsConnected)
                {
                    _positionPlanningTableUploadItem.CheckStatus = CheckStatus.Warning;
                }
                else
                {
                    _positionPlanningTableUploadItem.Description = Language.COM_DEVICE_COMMUNICATION_FAIL;
                    _positionPlanningTableUploadItem.CheckStatus = CheckStatus.Failure;
                }
                device.UploadItem.SetChildItem(_positionPlanningTableUploadItem);
                #endregion

                //組態子項目初始化
                this._configurationUploadItem = new UploadItem(Language.CMS_Config, string.Empty, false) { ParentNode = device.UploadItem, IsEnabled = false,RetainDisabled=true };
                //如果連線正常
                if (this.communication.IsConnected)
                {
                    // The description is cleared so that only the LC-module notice below, if any,
                    // remains.
                    this._configurationUploadItem.CheckStatus = CheckStatus.Warning;
                    this._configurationUploadItem.Description = string.Empty;
                    //如果Hardware配置中除DIlC外包含LC模組，Description提示
                    if (hardwareConfiguration.IsContainsLCModule()== true)
                    {
                        // The notice is added while CheckStatus stays Warning, so the
                        // configuration upload itself is not blocked.
                        this._configurationUploadItem.Description = Language.HWC_MODULE_LC_WIZARD_EXISTED_STANDALONE_PROJUPDOWNLOAD;
                    }
                }
                else//不正常則設置為錯誤
                {
                    this._configurationUploadItem.CheckStatus = CheckStatus.Failure;
                    this._configurationUploadItem.Description = Language.COM_DEVICE_COMMUNICATION_FAIL;
                }
                device.UploadItem.SetChildItem(this._configurationUploadItem);
                //創建參數預覽視圖
                if (this.parameterSetting != null)
                {
                    // Reuses the parameter setting's own node rather than a new one, refreshes it
                    // and hangs it under configuration. All of its selections are reset to false.
                    var originalUploadItem = this.parameterSetting.UploadItem;
                    this.parameterSetting.RefreshUploadItem(originalUploadItem);

                    originalUploadItem.ParentNode = this._configurationUploadItem;
                    PelreLin.DranoVel.Product.Function.Parameter.ParametersUnitLib.ResetAllUploadItemIsSelected(originalUploadItem, false);
                    // The parameter subtree follows the configuration node. It is uploadable
                    // (Warning) only when connected and configuration itself is Warning.
                    if (this.communication.IsConnected && this._configurationUploadItem.CheckStatus == CheckStatus.Warning)
                    {
                        originalUploadItem.SetSelfAndChildCheckStatus(CheckStatus.Warning);
                    }
                    else
                    {
                        originalUploadItem.SetSelfAndChildCheckStatus(CheckStatus.Failure);
                    }

                    this._configurationUploadItem.SetChildItem(originalUploadItem);
                }
                //創建資料交換表預覽視圖
                var dataExTableUploadItem = new UploadItem(UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable"), "", false) { ParentNode = this._configurationUploadItem, RetainDisabled = true};
                // The data exchange table node is created for every device.
                // DoUploadConfigurationAsync uploads it only while it stays selected and Warning.
                if (this.communication.IsConnected && this._configurationUploadItem.CheckStatus == CheckStatus.Warning)
                {
                    dataExTableUploadItem.CheckStatus = CheckStatus.Warning;
                }
                else//如果與設備連線有問題則錯誤處理
                {
                    dataExTableUploadItem.CheckStatus = CheckStatus.Failure;
                }
                this._configurationUploadItem.SetChildItem(dataExTableUploadItem);

                // The FFTP parameter node exists only for AS300-series products. The
                // null-conditional chain treats a missing description or product as not AS300.
                if (DeviceOption.IsAs300Series(device?.DeviceDescription?.Product?.ProdSeries))
                {
                    var hardwareConnfigResult = string.Empty;
                    var hardwareConnfigWarning = string.Empty;
                    // Without a hardware configuration or module manager, fftpParameterSetting
                    // stays null and a placeholder node is built instead.
                    var hwModuleManager = hardwareConfiguration?.GetHWModuleManager();
                    FftpParameterSetting fftpParameterSetting = null;
                    if (hwModuleManager != null)
                    {
                        fftpParameterSetting = hwModuleManager.GetFftpParameterSetting();
                    }

                    // The placeholder's name is "AS-FFTP01" plus the localized parameter-setting
                    // text. DoUploadConfigurationAsync searches for exactly this composed name, so
                    // the two have to match.
                    UploadItem originalUploadItem;
                    if (fftpParameterSetting != null)
                    {
                        originalUploadItem = fftpParameterSetting.GetUploadItem();
                        originalUploadItem.ParentNode = this._configurationUploadItem;
                    }
                    else
                    {
                        originalUploadItem = new UploadItem("AS-FFTP01" + UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"), "", true) { RetainDisabled = true, ParentNode = this._configurationUploadItem, DeviceSettingVisible = true };
                    }

                    // Because of short-circuiting, PreUploadCheck runs only when connected and
                    // configuration is Warning. With no FFTP setting at all, a connected device
                    // passes without any check.
                    var isPreUploadCheckPassed = this.communication.IsConnected && this._configurationUploadItem.CheckStatus == CheckStatus.Warning
                        && (fftpParameterSetting == null || fftpParameterSetting.PreUploadCheck(out hardwareConnfigResult, out hardwareConnfigWarning));
                    if (isPreUploadCheckPassed)
                    {
                        originalUploadItem.CheckStatus = CheckStatus.Warning;
                        originalUploadItem.Description = string.Empty;
                    }
                    else
                    {
                        #region Check Fftp
                        // A result text takes precedence and fails the node. A warning text alone
                        // makes it Invalid. With neither, which is the case whenever the check was
                        // never run (for example when disconnected), it fails with an empty
                        // description.
                        if (!string.IsNullOrEmpty(hardwareConnfigResult))
                        {
                            originalUploadItem.CheckStatus = CheckStatus.Failure;
                            originalUploadItem.Description = hardwareConnfigResult;
                        }
                        else if (!string.IsNullOrEmpty(hardwareConnfigWarning))
                        {
                            originalUploadItem.CheckStatus = CheckStatus.Invalid;
                            originalUploadItem.Description = hardwareConnfigWarning;
                        }
                        else
                        {
                            originalUploadItem.CheckStatus = CheckStatus.Failure;
                            originalUploadItem.Description = string.Empty;
                        }
                        #endregion
                    }

                    this._configurationUploadItem.SetChildItem(originalUploadItem);
                }

                // The EtherCAT node is only built when the product's serial number supports
                // EtherCAT. DoUploadEtherCATAsync applies the same test.
                if (PlcEtherCAT.IsSupportPlcECATByDdfSerialNumber(device?.DeviceDescription?.Product?.SerialNumber))
                {
                    if (etherCAT != null)
                    {
                        // Reuses the EtherCAT component's own node, so its existing check status
                        // stays as it is when connected to real hardware.
                        _etherCATUploadItem = etherCAT.UploadItem;
                        _etherCATUploadItem.ParentNode = device.UploadItem;
                    }
                    else
                    {
                        _etherCATUploadItem = new UploadItem(Language.HWC_ETHERCAT, string.Empty, true) { RetainDisabled = true, ParentNode = device.UploadItem };
                    }

                    if (this.communication.IsConnected)
                    {
                        // A simulator driver makes EtherCAT Invalid, deselected and disabled, with
                        // its own message. A non-simulator connection leaves the node untouched.
                        if (communication.Setup.CommgrHelper.IsSimulator(communication.Setup.CommgrSetup.SetupData.DriverName))
                        {
                            _etherCATUploadItem.CheckStatus = CheckStatus.Invalid;
                            _etherCATUploadItem.IsSelected = false;
                            _etherCATUploadItem.IsEnabled = false;
                            _etherCATUploadItem.Description = Language.COM_E_SIMULATOR_NOT_SUPPORT_ECAT_UPLOADING;
                        }
                    }
                    else
                    {
                        _etherCATUploadItem.Description = Language.COM_DEVICE_COMMUNICATION_FAIL;
                        _etherCATUploadItem.CheckStatus = CheckStatus.Failure;
                    }

                    device.UploadItem.SetChildItem(_etherCATUploadItem);
                }

                // System data is read only when connected. Otherwise an empty DeviceInfomation is
                // passed on, which PreCheckMotion never reads because it returns early on a
                // disconnected link.
                var deviceInformation = this.communication.IsConnected ? this.communicationProcessMgr.UploadSystemData() : new DeviceInfomation();
                //Motion
                this.InitialMotionUploadItems(device.UploadItem, deviceInformation);
            }
            catch (Exception ex)
            {
                // Any exception during setup disconnects and fails the root with the exception
                // text. Children attached before the throw stay in the tree.
                device.Communication.Disconnect();
                device.UploadItem.CheckStatus = CheckStatus.Failure;
                device.UploadItem.Description = ex.Message;
            }
        }

        /// <summary>
        /// Runs every upload step for one session. Only the children that are not deselected are
        /// watched for progress, and this list is taken once at the start.
        /// </summary>
        private async Task DoUploadItemAsync(DeviceInfomation deviceInformation, UploadItem item, CancellationToken cancellationToken = default)
        {
            var allChildItems = item.ChildItems as IEnumerable<UploadItem>;
            var childItems = allChildItems.Where(x => x.IsSelected != false).ToList();

            void childItemsPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // While the parent is Uploading, each child Progress change rewrites the parent
                // text as the successful count over the selected count. For example, 5 selected
                // children with 2 at Success give "…: 2/5".
                if (e.PropertyName == nameof(UploadItem.Progress))
                {
                    if (item.Status == UploadStatus.Uploading)
                    {
                        item.Progress = $"{Language.COM_UPLOAD_UPLOADING}: {childItems.Count(x => x.Status == UploadStatus.Success || x.Status == UploadStatus.Success && x.Progress == "100%")}/{childItems.Count}";
                    }
                }
            }

            // The handler is attached to the filtered list only. Deselected children never update
            // the parent counter.
            foreach (var childItem in childItems)
            {
                childItem.PropertyChanged += childItemsPropertyChanged;
            }

            // The steps are awaited one after another in this fixed order, so they never overlap
            // on the communication manager. An exception from any step skips all later steps and
            // lands in the catch.
            try
            {
                //UploadSource and ObjectCode
                await DoUploadProgramAndSourceCodeAsync(cancellationToken);

                //Configurations
                await DoUploadConfigurationAsync(deviceInformation, _configurationUploadItem, cancellationToken);

                //Position Plane Table
                await DoUploadPositionPlanTableAsync(_positionPlanningTableUploadItem, cancellationToken);

                //EtherCAT
                await DoUploadEtherCATAsync(_etherCATUploadItem, cancellationToken);

                //Motion
                DoUploadMotion(deviceInformation, cancellationToken);
            }
            catch (Exception e)
            {
                // The failure is logged with the exception and shown to the user. The finally
                // block still detaches the progress handlers.
                PelreLin.DranoVel.IO.LogService.Error("Unexpected exception.", e);
                PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(e.Message, Language.BOP_DOWNLOAD_MANAGER, Language.COM_E_UNKNOWN_ERROR, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // Detaches from exactly the same list it attached to, so the children hold no
                // reference to this closure afterwards.
                foreach (var childItem in childItems)
                {
                    childItem.PropertyChanged -= childItemsPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Runs synchronously after the awaited steps. It uses the same DVP-ES3 guard as
        /// InitialMotionUploadItems, so the axis and eCam fields are set whenever this body runs.
        /// </summary>
        private void DoUploadMotion(DeviceInfomation deviceInformation, CancellationToken cancellationToken = default)
        {
            if (this.device.DeviceDescription.Product.ProdType == "DVP-ES3" && this.device is DVP_ES3 as300)
            {
                // The branches match PreCheckMotion: 32 with a high enough version uploads, 85
                // gets the simulator message, and anything else gets not-supported.
                switch (deviceInformation.CPUModuleNo)
                {
                    case 32:
                        {
                            // Below 4226 both items become NotAvailable with the upgrade message
                            // naming 1.08.20, even if they were not selected.
                            if (deviceInformation.CPUModuleVer >= 4226)
                            {
                                // Both motion uploads use the root's PLC ID and password, the same
                                // credentials as the program upload.
                                var plcId = this.device.UploadItem.PlcIdPassword;
                                var pwd = this.device.UploadItem.Password.ToString();
                                // Runs only when the node is explicitly selected (== true), unlike
                                // the != false test used for other children.
                                if (_axisUploadItem.IsSelected == true)
                                {
                                    if (as300.AxisService.IsSupported)
                                    {
                                        try
                                        {
                                            _axisUploadItem.SetStatus(UploadStatus.Uploading);
                                            // A blocking call. Its progress callback is cast to
                                            // int and fed into the same SetStatus(int) overload
                                            // the percentage handlers use.
                                            as300.AxisService.Upload(plcId, pwd, deviceInformation, progress => _axisUploadItem.SetStatus((int)progress), cancellationToken);
                                            _axisUploadItem.SetStatus(UploadStatus.Success);
                                        }
                                        catch (InvalidDataException ex)
                                        {
                                            _axisUploadItem.Description = ex.Message;
                                            _axisUploadItem.SetStatus(UploadStatus.Failure);
                                        }
                                        catch (Exception ex)
                                        {
                                            _axisUploadItem.Description = ex.Message;
                                            _axisUploadItem.SetStatus(UploadStatus.Failure);
                                        }
                                    }
                                    else
                                    {
                                        // A service that reports itself unsupported is failed
                                        // without any upload attempt.
                                        _axisUploadItem.Description = Language.CMS_SystemErrorInfo_NotSupport;
                                        _axisUploadItem.SetStatus(UploadStatus.Failure);
                                    }
                                }

                                // The eCam node follows exactly the same selection, support and
                                // error rules as the axis node above.
                                if (_eCamUploadItem.IsSelected == true)
                                {
                                    if (as300.ECamService.IsSupported)
                                    {
                                        try
                                        {
                                            _eCamUploadItem.SetStatus(UploadStatus.Uploading);
                                            as300.ECamService.Upload(plcId, pwd, deviceInformation, progress => _eCamUploadItem.SetStatus((int)progress), cancellationToken);
                                            _eCamUploadItem.SetStatus(UploadStatus.Success);
                                        }
                                        catch (InvalidDataException ex)
                                        {
                                            _eCamUploadItem.Description = ex.Message;
                                            _eCamUploadItem.SetStatus(UploadStatus.Failure);
                                        }
                                        catch (Exception ex)
                                        {
                                            _eCamUploadItem.Description = ex.Message;
                                            _eCamUploadItem.SetStatus(UploadStatus.Failure);
                                        }
                                    }
                                    else
                                    {
                                        _eCamUploadItem.Description = Language.CMS_SystemErrorInfo_NotSupport;
                                        _eCamUploadItem.SetStatus(UploadStatus.Failure);
                                    }
                                }
                            }
                            else
                            {
                                // The version text passed into the localized message is fixed,
                                // whatever firmware version the device reported.
                                var fwNeedUpgradeString = string.Format(Language.MOT_FW_Need_To_Upgrade_To, "1.08.20");
                                _axisUploadItem.Description = fwNeedUpgradeString;
                                _axisUploadItem.SetStatus(UploadStatus.NotAvailable);
                                _eCamUploadItem.Description = fwNeedUpgradeString;
                                _eCamUploadItem.SetStatus(UploadStatus.NotAvailable);
                            }

                        }
                        break;
                    // Module number 85 fails every selected motion item with the
                    // not-supported-by-simulator text.
                    case 85:
                        {
                            if (_axisUploadItem.IsSelected == true)
                            {
                                _axisUploadItem.Description = Language.COM_Not_Supporterd_By_Simulator;
                                _axisUploadItem.SetStatus(UploadStatus.Failure);
                            }

                            if (_eCamUploadItem.IsSelected == true)
                            {
                                _eCamUploadItem.Description = Language.COM_Not_Supporterd_By_Simulator;
                                _eCamUploadItem.SetStatus(UploadStatus.Failure);
                            }
                        }
                        break;
                    // Any other module number fails the selected items as not supported.
                    default:
                        {
                            if (_axisUploadItem.IsSelected == true)
                            {
                                _axisUploadItem.Description = Language.CMS_SystemErrorInfo_NotSupport;
                                _axisUploadItem.SetStatus(UploadStatus.Failure);
                            }

                            if (_eCamUploadItem.IsSelected == true)
                            {
                                _eCamUploadItem.Description = Language.CMS_SystemErrorInfo_NotSupport;
                                _eCamUploadItem.SetStatus(UploadStatus.Failure);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Program upload: the local wrappers forward progress to the shared percentage handlers,
        /// and finished applies the result before completing the wait. If UploadProgramEventHandler
        /// throws, the exception reaches the await and DoUploadItemAsync's catch.
        /// </summary>
        private async Task DoUploadProgramAndSourceCodeAsync(CancellationToken cancellationToken = default)
        {
            void byteCodeUploaded(ProgressStatus status, int count, int total) => OnProgressUploadProgramByteCodeEvent(status, count, total);
            void sourceCodeUploaded(ProgressStatus status, int count, int total) => OnProgressUploadProgramSourceCodeEvent(status, count, total);
            var tcs = new TaskCompletionSource<ResultStatus>();
            void finished(UploadResult result, ResultStatus status)
            {
                try
                {
                    UploadProgramEventHandler(result, status);
                    tcs.TrySetResult(status);
                }
                catch (Exception e)
                {
                    tcs.TrySetException(e);
                }
            }

            this.communicationProcessMgr.OnProgressUploadProgramByteCodeEvent += byteCodeUploaded;
            this.communicationProcessMgr.OnProgressUploadProgramSourceCodeEvent += sourceCodeUploaded;
            this.communicationProcessMgr.OnFinishUploadProgramEvent += finished;
            // The linked source adds a second registration on the caller's token. Cancellation
            // only ends the wait as Aborted and sends no stop request to the manager.
            var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            var cancelled = cts.Token.Register(() => tcs.TrySetResult(ResultStatus.Aborted));
            try
            {
                // The credentials come from the root node. UploadProgramEventHandler maps
                // controller and PLC ID or password mismatch codes to messages.
                var option = new UploadProgOption() { PrjPLCID = device.UploadItem.PlcIdPassword, PrjPLCPWD = device.UploadItem.Password.ToString() };
                this.communicationProcessMgr.ExeUploadProgramAndSourceCode(option);
                // The returned status is not inspected here, because finished has already applied
                // it to the nodes.
                await tcs.Task;
            }
            finally
            {
                // All three local handlers are removed and the registration and source are
                // disposed, even when the wait ends by exception or cancellation.
                this.communicationProcessMgr.OnProgressUploadProgramByteCodeEvent -= byteCodeUploaded;
                this.communicationProcessMgr.OnProgressUploadProgramSourceCodeEvent -= sourceCodeUploaded;
                this.communicationProcessMgr.OnFinishUploadProgramEvent -= finished;
                cancelled.Dispose();
                cts.Dispose();
            }
        }

        /// <summary>
        /// Motion nodes exist only for a DVP-ES3 product type whose device object is DVP_ES3. Any
        /// other device gets no axis or eCam node.
        /// </summary>
        private void InitialMotionUploadItems(UploadItem parentItem, DeviceInfomation deviceInformation)
        {
            if (this.device.DeviceDescription.Product.ProdType != "DVP-ES3" || !(this.device is DVP_ES3 as300))
            {
                return;
            }

            // The previous nodes are disposed before they are replaced, so that repeated
            // InitialUploadItem calls do not keep old items alive.
            this._axisUploadItem?.Dispose();
            this._axisUploadItem = new UploadItem(Language.MOT_Axis_Unit_Conversion, string.Empty, false, "MOT_Axis_Unit_Conversion") { RetainDisabled = true, ParentNode = parentItem };
            this._eCamUploadItem?.Dispose();
            this._eCamUploadItem = new UploadItem(Language.MOT_ECAM, string.Empty, false, "MOT_ECAM") { RetainDisabled = true, ParentNode = parentItem };

            parentItem.SetChildItem(this._axisUploadItem);
            parentItem.SetChildItem(this._eCamUploadItem);

            // The new nodes start in their default state until PreCheckMotion sets status,
            // selection and description.
            PreCheckMotion(as300, deviceInformation);
        }

        /// <summary>
        /// The checks run in order: connection, then service support, then module number and
        /// version. Only module 32 at version 4226 or above leaves both items selected and
        /// ReadyForUpload.
        /// </summary>
        private void PreCheckMotion(DVP_ES3 plc, DeviceInfomation deviceInformation)
        {
            // Disconnected: both items fail but stay selectable, and no other check runs.
            if (!this.communication.IsConnected)
            {
                this._axisUploadItem.Description = Language.COM_DEVICE_COMMUNICATION_FAIL;
                this._axisUploadItem.CheckStatus = CheckStatus.Failure;

                this._eCamUploadItem.Description = Language.COM_DEVICE_COMMUNICATION_FAIL;
                this._eCamUploadItem.CheckStatus = CheckStatus.Failure;

                return;
            }

            // If either service is unsupported, both items are disabled together, deselected and
            // blocked from parent selection.
            if (!plc.AxisService.IsSupported || !plc.ECamService.IsSupported)
            {
                this._axisUploadItem.Description = Language.CMS_SystemErrorInfo_NotSupport;
                this._axisUploadItem.CheckStatus = CheckStatus.Invalid;
                this._axisUploadItem.IsSelected = false;
                this._axisUploadItem.CanBeSelectedByParent = false;

                this._eCamUploadItem.Description = Language.CMS_SystemErrorInfo_NotSupport;
                this._eCamUploadItem.CheckStatus = CheckStatus.Invalid;
                this._eCamUploadItem.IsSelected = false;
                this._eCamUploadItem.CanBeSelectedByParent = false;

                return;
            }

            // Any exception while reading the device information or setting the items fails both
            // items with its message.
            try
            {
                switch (deviceInformation.CPUModuleNo)
                {
                    case 32:
                        // Same version threshold as DoUploadMotion. Below it, the upgrade message
                        // is shown and the items are locked out.
                        if (deviceInformation.CPUModuleVer >= 4226)
                        {
                            this._axisUploadItem.CheckStatus = CheckStatus.Warning;
                            this._axisUploadItem.SetStatus(UploadStatus.ReadyForUpload);
                            this._axisUploadItem.IsSelected = true;
                            this._eCamUploadItem.CheckStatus = CheckStatus.Warning;
                            this._eCamUploadItem.SetStatus(UploadStatus.ReadyForUpload);
                            this._eCamUploadItem.IsSelected = true;
                        }
                        else
                        {
                            var fwNeedUpgradeString = string.Format(Language.MOT_FW_Need_To_Upgrade_To, "1.08.20");
                            this._axisUploadItem.Description = fwNeedUpgradeString;
                            this._axisUploadItem.CheckStatus = CheckStatus.Invalid;
                            this._axisUploadItem.IsSelected = false;
                            this._axisUploadItem.CanBeSelectedByParent = false;

                            this._eCamUploadItem.Description = fwNeedUpgradeString;
                            this._eCamUploadItem.CheckStatus = CheckStatus.Invalid;
                            this._eCamUploadItem.IsSelected = false;
                            this._eCamUploadItem.CanBeSelectedByParent = false;
                        }

                        break;
                    // Module 85 locks both items with the simulator message, so DoUploadMotion
                    // will not find them selected.
                    case 85:
                        this._axisUploadItem.Description = Language.COM_Not_Supporterd_By_Simulator;
                        this._axisUploadItem.CheckStatus = CheckStatus.Invalid;
                        this._axisUploadItem.IsSelected = false;
                        this._axisUploadItem.CanBeSelectedByParent = false;

                        this._eCamUploadItem.Description = Language.COM_Not_Supporterd_By_Simulator;
                        this._eCamUploadItem.CheckStatus = CheckStatus.Invalid;
                        this._eCamUploadItem.IsSelected = false;
                        this._eCamUploadItem.CanBeSelectedByParent = false;
                        break;
                    default:
                        this._axisUploadItem.Description = Language.CMS_SystemErrorInfo_NotSupport;
                        this._axisUploadItem.CheckStatus = CheckStatus.Invalid;
                        this._axisUploadItem.IsSelected = false;
                        this._axisUploadItem.CanBeSelectedByParent = false;

                        this._eCamUploadItem.Description = Language.CMS_SystemErrorInfo_NotSupport;
                        this._eCamUploadItem.CheckStatus = CheckStatus.Invalid;
                        this._eCamUploadItem.IsSelected = false;
                        this._eCamUploadItem.CanBeSelectedByParent = false;
                        break;
                }
            }
            catch (InvalidDataException ex)
            {
                this._axisUploadItem.Description = ex.Message;
                this._axisUploadItem.CheckStatus = CheckStatus.Failure;

                this._eCamUploadItem.Description = ex.Message;
                this._eCamUploadItem.CheckStatus = CheckStatus.Failure;
            }
            catch (Exception ex)
            {
                this._axisUploadItem.Description = ex.Message;
                this._axisUploadItem.CheckStatus = CheckStatus.Failure;

                this._eCamUploadItem.Description = ex.Message;
                this._eCamUploadItem.CheckStatus = CheckStatus.Failure;
            }
        }

        #region Upload

        /// <summary>
        /// 上傳程式處理
        /// </summary>
        private void UploadProgramEventHandler(UploadResult result, ResultStatus resultStatus)
        {
            var objectCodeItem = device.UploadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_OBJECT_CODE"));
            var sourceCodeItem = device.UploadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_AND_SOURCE_CODE"));
            if (objectCodeItem == null || sourceCodeItem == null)
            {
                return;
            }
            // The source is applied before the object code. UploadSourceCode may set ExecutionCode
            // from the embedded executable section, and a valid byte-code payload then overwrites
            // it in UploadObjectCode.
            if (resultStatus == ResultStatus.Success)
            {
                //源代碼
                UploadSourceCode(result.UploadSourceCode);
                //物件碼
                UploadObjectCode(result.UploadByteCode);
            }
            else if (result.UploadLastErrorMsg == "0202.0011")
            {
                objectCodeItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_UPLOAD_PRG_NO_SOURCE_CODE");
                objectCodeItem.SetStatus(UploadStatus.Failure);
                sourceCodeItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_UPLOAD_PRG_NO_SOURCE_CODE");
                sourceCodeItem.SetStatus(UploadStatus.Failure);
            }
            else if (result.UploadLastErrorMsg == "0200.0004")
            {
                objectCodeItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_ID_INCONSISTENT");
                objectCodeItem.SetStatus(UploadStatus.Failure);
                sourceCodeItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_ID_INCONSISTENT");
                sourceCodeItem.SetStatus(UploadStatus.Failure);
            }
            else if (result.UploadLastErrorMsg == "0200.0005")
            {
                objectCodeItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_ID_INCONSISTENT");
                objectCodeItem.SetStatus(UploadStatus.Failure);
                sourceCodeItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_ID_INCONSISTENT");
                sourceCodeItem.SetStatus(UploadStatus.Failure);
            }
            else if (result.UploadLastErrorMsg == "0200.0006")
            {
                objectCodeItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_PWD_INCONSISTENT");
                objectCodeItem.SetStatus(UploadStatus.Failure);
                sourceCodeItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_PWD_INCONSISTENT");
                sourceCodeItem.SetStatus(UploadStatus.Failure);
            }
            else if (result.UploadLastErrorMsg == "0202.0004")
            {
                objectCodeItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PLC_ID");
                objectCodeItem.SetStatus(UploadStatus.Failure);
                sourceCodeItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PLC_ID");
                sourceCodeItem.SetStatus(UploadStatus.Failure);
            }
            else if (result.UploadLastErrorMsg == "0202.0005")
            {
                objectCodeItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PROGRAM_ID");
                objectCodeItem.SetStatus(UploadStatus.Failure);
                sourceCodeItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PROGRAM_ID");
                sourceCodeItem.SetStatus(UploadStatus.Failure);
            }
            else
            {
                objectCodeItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_UPLOAD_FAILURE");
                objectCodeItem.SetStatus(UploadStatus.Failure);
                sourceCodeItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_UPLOAD_FAILURE");
                sourceCodeItem.SetStatus(UploadStatus.Failure);
            }

            // Reached after success and after every mapped failure, but not after the early return
            // for missing nodes.
            deviceInfoObject.FinidshDeviceUpload();
        }
        #region Object Code and Source Code

        /// <summary>
        /// 目的對供上傳的物件碼資訊進行解析和處理。 它的主要任務包括從上傳的二進制數據中提取物件碼的長度，然後將實際的物件碼數據複製到一個新的字節數組中，
        /// 並使用這個數據更新設備的編譯管理器中的物件碼。
        /// </summary>
        /// <param name="uploadByteCode">二進制數據源</param>
        private void UploadObjectCode(byte[] uploadByteCode)
        {
            // Layout: a 64-byte header whose bytes 4–7 hold the code length in big-endian order,
            // followed by the code. Shorter or null input is reported as corrupted.
            if (uploadByteCode == null || uploadByteCode.Length < 64)
            {
                SetObjectCodeCorrupted();
                return;
            }
            //取第4~7字節
            byte[] exeLenByteArray = new byte[4];
            // For example, bytes 00 00 01 00 at offsets 4–7 give a length of 256, which requires
            // at least 320 bytes in total.
            exeLenByteArray[0] = uploadByteCode[4];
            exeLenByteArray[1] = uploadByteCode[5];
            exeLenByteArray[2] = uploadByteCode[6];
            exeLenByteArray[3] = uploadByteCode[7];
            //小端系統則反轉位元組順序
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(exeLenByteArray);
            }
            //將大端轉換為Int32
            int exeLen = BitConverter.ToInt32(exeLenByteArray, 0);
            // The length must fit in the bytes after the 64-byte header. A negative value or one
            // that runs past the end marks the object code as corrupted instead of copying.
            if (exeLen < 0 || exeLen > uploadByteCode.Length - 64)
            {
                SetObjectCodeCorrupted();
                return;
            }
            // Only exeLen bytes are copied, so any trailing bytes after the code are ignored.
            byte[] exeByteArray = new byte[exeLen];
            //在uploadByteCode的64位置開始exeLen長度的資料複製到exeByteArray中
            Array.Copy(uploadByteCode, 64, exeByteArray, 0, exeLen);
            //重置整個IspCompilationManager的物件碼
            this.ispCompilationFunction.IspCompilationManager.ExecutionCode = exeByteArray;
        }

        /// <summary>
        /// Fails only the object-code node. The source-code node keeps whatever status
        /// UploadSourceCode gave it.
        /// </summary>
        private void SetObjectCodeCorrupted()
        {
            var objectCodeItem = device.UploadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_OBJECT_CODE"));
            if (objectCodeItem == null)
            {
                return;
            }
            objectCodeItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_FILE_CORRUPTION_UPLOAD_FAILED");
            objectCodeItem.SetStatus(UploadStatus.Failure);
        }

        /// <summary>
        /// 該函數的主要目的是對上傳的源代碼數據進行解析和處理。上述代碼的主要任務包括解壓數據、文件格式轉換等，
        /// 確保上傳的數據被正確地處理和準備用於後續的編譯或執行。
        /// </summary>
        /// <param name="uploadSourceCode"></param>
        private void UploadSourceCode(byte[] uploadSourceCode)
        {
            //如果源代碼無法解析
            var fail = false;
            //執行長度
            int exeLength = 0;
            // Both nodes were already checked for null by UploadProgramEventHandler before this
            // method is called.
            var objectCodeItem = device.UploadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_OBJECT_CODE"));
            var sourceCodeItem = device.UploadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_AND_SOURCE_CODE"));
            //讀取專案起始位置
            var exePosition = BitConverter.ToInt32(uploadSourceCode, ProjectFileHeaderLocation.ProjectStartPos + 32);
            //讀取專案大小
            var projectLength = BitConverter.ToInt32(uploadSourceCode, ProjectFileHeaderLocation.ProjectSize + 32);
            //減去32後剩下長度
            var libLength = uploadSourceCode.Length - exePosition - 32;
            //讀取版本
            var version = BitConverter.ToInt32(uploadSourceCode, ProjectFileHeaderLocation.Version + 32);
            // Set only when the header passes the bounds check and marks an ISP package. This flag
            // decides between extract-and-decrypt and ISP conversion below.
            var ispFormat = false;

            // Every header field is read at its ProjectFileHeaderLocation offset plus 32, because
            // the first 32 bytes of the payload come before the project file.
            byte[] projectByteArray;
            //專案大小與剩餘長度相同
            if (exePosition >= 0 && exePosition <= uploadSourceCode.Length - 32 && projectLength == libLength)
            {
                //軟體標記不為1時為ISP格式
                var isISPformat = BitConverter.ToInt32(uploadSourceCode, ProjectFileHeaderLocation.Software + 32) != 1;
                // A Software field other than 1 keeps the whole payload after the first 32 bytes.
                // Otherwise the package starts at exePosition. For example, with 1000 bytes and
                // exePosition 200, projectLength must be 768, and 768 bytes are copied from offset
                // 232.
                if (isISPformat)
                {
                    projectByteArray = new byte[uploadSourceCode.Length - 32];
                    Array.Copy(uploadSourceCode, 32, projectByteArray, 0, uploadSourceCode.Length - 32);
                    ispFormat = true;
                }
                else
                {
                    // Takes only the packed project that follows the executable section. The
                    // executable length is read afterwards for the XOR decode further down.
                    projectByteArray = new byte[uploadSourceCode.Length - 32 - exePosition];
                    Array.Copy(uploadSourceCode, exePosition + 32, projectByteArray, 0, uploadSourceCode.Length - exePosition - 32);
                }
                //讀取執行碼長度
                exeLength = BitConverter.ToInt32(uploadSourceCode, ProjectFileHeaderLocation.ExeCodeSize + 32);
            }
            else
            {
                //新複製一個位元陣列
                projectByteArray = new byte[uploadSourceCode.Length - 32];
                //從uploadSourceCode 32的位置開始將文件複製到projectByteArry 位置為0的位置長度為uploadSourceCode.Length - 32
                Array.Copy(uploadSourceCode, 32, projectByteArray, 0, uploadSourceCode.Length - 32);
            }

            #region 解壓，存壓縮檔到硬碟上
            //暫存資料夾路徑
            string tempFolderWithDeviceId = Path.Combine(getTempFileDirPath.Invoke(), "ProgUpload", device.ID.ToString());
            //把所有路徑建出來
            Directory.CreateDirectory(tempFolderWithDeviceId);
            //路徑+檔名
            string sourceCodePackPath = Path.Combine(tempFolderWithDeviceId, "uploadSourceCode.zip");
            // The archive has to contain a file with exactly this name, because the non-ISP path
            // decrypts it from this path after extraction.
            string xmlFullPath = Path.Combine(tempFolderWithDeviceId, "downloadSourceCode.xml");
            //把位元陣列寫成檔案存在硬碟
            File.WriteAllBytes(sourceCodePackPath, projectByteArray);

            //解壓縮到硬碟
            if (!ispFormat)
            {
                // The header version picks the archive format: 1002 is zip and 1003 is 7z. Any
                // other version fails both nodes with the number appended, such as "(1004)", and
                // returns at once.
                try
                {
                    //判斷打包格式哪一隻
                    if (version == 1002)
                    {
                        // Overwrites silently, so files left from an earlier upload of the same
                        // device ID do not stop extraction.
                        UnzipConfig zipConfig = ZipService.CreateUnzipConfig();
                        zipConfig.ExtractLocation = tempFolderWithDeviceId;
                        zipConfig.SelectFile = sourceCodePackPath;
                        zipConfig.ExtractExisting = ExtractExistingFileAction.OverwriteSilently;
                        //解壓縮到暫存資料夾
                        ZipService.UnzipOnce(zipConfig);
                    }
                    else if (version == 1003)
                    {
                        // The 7z extraction uses the same folder and file, but its config sets no
                        // overwrite option here.
                        UnsevenzipConfig zipConfig = ZipService.CreateUnsevenzipConfig();
                        zipConfig.ExtractLocation = tempFolderWithDeviceId;
                        zipConfig.SelectFile = sourceCodePackPath;
                        //解壓縮到暫存資料夾
                        ZipService.UnzipOnce(zipConfig);
                    }
                    else
                    {
                        // fail stays set, so the Success and project-loading block below never
                        // runs for this payload.
                        fail = true;
                        //版本不支援
                        objectCodeItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_SOFTWARE_NOT_SUPPORT") + "(" + version.ToString() + ")";
                        objectCodeItem.SetStatus(UploadStatus.Failure);
                        sourceCodeItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_SOFTWARE_NOT_SUPPORT") + "(" + version.ToString() + ")";
                        sourceCodeItem.SetStatus(UploadStatus.Failure);
                        return;
                    }
                }
                catch
                {
                    // Any extraction error marks both nodes as corrupted. fail then keeps the
                    // success block from running, while the method goes on to the XML read and the
                    // folder cleanup.
                    fail = true;
                    objectCodeItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_FILE_CORRUPTION_UPLOAD_FAILED");
                    objectCodeItem.SetStatus(UploadStatus.Failure);
                    sourceCodeItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_FILE_CORRUPTION_UPLOAD_FAILED");
                    sourceCodeItem.SetStatus(UploadStatus.Failure);
                }
            }
            #endregion

            #region 到這個程式碼完成，代表已經能看到xml檔案了
            // Filled either by ISP conversion or by decrypting the extracted XML. Null skips the
            // success block entirely.
            XDocument doc = null;
            if (ispFormat)
            {
                // The code page is read from the project bytes, which already exclude the 32-byte
                // prefix, so no offset of 32 is added here.
                Encoding ansiEncoding = Encoding.GetEncoding(BitConverter.ToInt32(projectByteArray, ProjectFileHeaderLocation.AnsiCodePage));
                if (ansiEncoding == null)
                {
                    ansiEncoding = Encoding.Default;
                }
                // The ISP path loads the project inside LoadIspFileToProject, on the UI thread,
                // and returns the project XML it built.
                doc = LoadIspFileToProject(sourceCodePackPath, ansiEncoding, device.Name);
            }
            else
            {
                //解密XML
                doc = CryptionService.DecryptXml(xmlFullPath, null);
            }
            //program跟obj顯示上傳完成
            if (!fail && doc != null)
            {
                //如果檔案標頭不為空
                if (doc.Root.Element(PLCopenXMLTag.FileHeader) != null)
                {
                    //解析文件回傳字串
                    string fileVersion = doc.Root.Element(PLCopenXMLTag.FileHeader).Attribute(PLCopenXMLTag.FileVersion)?.Value;
                    // A missing SwVersion becomes empty, so the "too new" message then ends with
                    // "(SwVer: )".
                    string swVersion = doc.Root.Element(PLCopenXMLTag.FileHeader).Attribute(PLCopenXMLTag.SwVersion)?.Value;

                    if (swVersion == null)
                    {
                        swVersion = string.Empty;
                    }
                    //將字串中"."號前的字串轉化為int
                    int fileVersionPro = int.Parse(fileVersion.Split('.').FirstOrDefault());
                    //將字串中"."號後的字串轉化為int
                    _ = int.Parse(fileVersion.Split('.').LastOrDefault());
                    // The FileVersion attribute must be numeric on both ends of its dot-separated
                    // text. Only the part before the first dot is compared: "3.0" is rejected as
                    // too new, while "2.9" passes.
                    if (fileVersionPro > 2)
                    {
                        fail = true;
                        objectCodeItem.Description = UIFrameworkManager.LanguageManager.GetString("BOP_MSG_PROJECT_FILE_VERSION_TOO_NEW");
                        objectCodeItem.SetStatus(UploadStatus.Failure);
                        sourceCodeItem.Description = UIFrameworkManager.LanguageManager.GetString("BOP_MSG_PROJECT_FILE_VERSION_TOO_NEW") + "(SwVer: " + swVersion + ")";
                        sourceCodeItem.SetStatus(UploadStatus.Failure);
                        return;
                    }
                }
                // Both nodes report Success before the project is loaded. An exception during the
                // dispatcher work below still reaches DoUploadItemAsync's catch through the
                // finished handler.
                objectCodeItem.SetStatus(UploadStatus.Success);
                sourceCodeItem.SetStatus(UploadStatus.Success);
                //載入專案
                Application.Current.Dispatcher.Invoke(() =>
                {
                    #region Parse Programming Project XML
                    // Only the non-ISP path clears and loads the project here. The ISP path has
                    // already done this inside LoadIspFileToProject.
                    if (!ispFormat)
                    {
                        //清空programmingProjectFunction
                        programmingProjectFunction.CleanUpProject(true);
                        //讀XML裡面定義的資料夾
                        var folderLayout = doc.Root.Element("FolderLayout");
                        // The folder layout is applied before the file is loaded, so that loaded
                        // items can be placed into those folders.
                        if (folderLayout != null)
                        {
                            this.programmingProjectFunction.PouTreeNodeManager.InitialProgrammingTreeFolder(folderLayout);
                        }
                        // Loads the decrypted XML into the cleared ProgrammingProject.
                        programmingProjectFunction.ProgrammingProjectFileReader.LoadFileIntoProject(this.programmingProjectFunction.ProgrammingProject, doc);
                    }
                    #endregion

                    #region Parse Buffer Ex(Execute Codes)
                    // Decodes the executable section only when a length was read and both the
                    // checksum and the code lie inside the buffer. The 32L makes the sums long
                    // arithmetic, so a large exeLength cannot overflow int.
                    if (exeLength > 0
                        && 32L + ProjectFileHeaderLocation.ExeSimpleCheckSum + 4 <= uploadSourceCode.Length
                        && 32L + ProjectFileHeaderLocation.ExeCode + exeLength <= uploadSourceCode.Length)
                    {
                        // The four checksum bytes serve as the key for XorWithKey, which decodes
                        // the copied code into output.
                        byte[] exeSimpleChecksum = new byte[4];
                        Array.Copy(uploadSourceCode, 32 + ProjectFileHeaderLocation.ExeSimpleCheckSum, exeSimpleChecksum, 0, 4);

                        // A slice of exactly exeLength bytes, starting at the ExeCode offset after
                        // the 32-byte prefix.
                        byte[] copybuffer = new byte[exeLength];
                        Array.Copy(uploadSourceCode, 32 + ProjectFileHeaderLocation.ExeCode, copybuffer, 0, exeLength);

                        // The decoded bytes replace ExecutionCode. UploadObjectCode, which runs
                        // later, can then overwrite them with the byte-code payload.
                        byte[] output = new byte[copybuffer.Length];
                        ProjectFileHeaderGenerator.XorWithKey(copybuffer, output, exeSimpleChecksum, copybuffer.Length);
                        //重置整個IspCompilationManager的物件碼
                        ispCompilationFunction.IspCompilationManager.ExecutionCode = output;
                    }

                    #endregion

                    #region Parse Others(Line Comments)

                    //在確定已經加載新專案後，再call 下列TaskViewManager.RenewTaskView()，以確保下列TaskViewManager.RenewTaskView()有更新到最新的資料結構子系統
                    programmingProjectFunction.TaskViewManager.RenewTaskView();
                    //解析安全性設定
                    if (doc != null)
                    {
                        // Security settings are read from the same document for both formats. For
                        // ISP, this is the XML that LoadIspFileToProject rebuilt.
                        this.securityManager.ParserSecurityXML(doc);
                    }
                    //解析ispCompilationManager
                    if (doc != null)
                    {
                        // The compilation manager is only refreshed when the document has a
                        // Compilation element. Without one, the manager keeps its previous state
                        // apart from ExecutionCode.
                        var compilationXml = doc.Root.Element(PLCopenXMLTag.Compilation);
                        if (compilationXml != null)
                        {
                            this.ispCompilationFunction.IspCompilationManager.ParseXml(compilationXml);
                        }

                    }
                    #endregion
                    //關閉addressView
                    this.addressFunction.RegisterViewManager.CloseAllView();

                    //從「當前目錄」＋「Programming/Resource/AS_Series」或「Programming/Resource/DVP_Series」的位置讀取註釋檔
                    var deviceProductType = string.Empty;

                    // Removes the text from the last "-" onward. Without a "-", the product type
                    // stays empty and the AS_Series folder is used.
                    if (this.device.DeviceDescription.Product.ProdType.Contains("-"))
                    {
                        deviceProductType = this.device.DeviceDescription.Product.ProdType.Remove(this.device.DeviceDescription.Product.ProdType.LastIndexOf("-"));
                    }
                    // The default comment folder. It is only changed when the prefix is exactly
                    // "DVP".
                    var commentDefaultPath = @"Programming\Resource\AS_Series";
                    var plcHeadig = "DVP";
                    if (deviceProductType == plcHeadig)
                    {
                        // For example, "DVP-ES3" gives "ES3" and "DVP-ES3(TEC)" gives "ES3-TEC". A
                        // longer type such as "DVP-ES2-E" has the prefix "DVP-ES2", so it keeps
                        // the AS_Series folder and that prefix.
                        if (this.device.DeviceDescription.Product.ProdType.StartsWith("DVP-"))
                        {
                            var modelName = this.device.DeviceDescription.Product.ProdType.Substring("DVP-".Length);
                            if (modelName.EndsWith("(TEC)"))
                            {
                                modelName = modelName.Substring(0, modelName.Length - "(TEC)".Length);
                                modelName += "-TEC";
                            }
                            deviceProductType = modelName;
                        }
                        commentDefaultPath = @"Programming\Resource\DVP_Series";
                    }

                    // The folder is resolved against the process's current working directory, not
                    // the executable's folder.
                    this.addressFunction.AddressCommentManager.LoadDefaultCommentXML(Path.Combine(Directory.GetCurrentDirectory(), commentDefaultPath), deviceProductType);
                    //讀取AddressComment
                    if (doc != null)
                    {
                        // Comments stored in the uploaded project are loaded after the default
                        // comment file, on top of it.
                        var commentsXml = doc.Root.Element("AddressComment");
                        if (commentsXml != null)
                        {
                            this.addressFunction.AddressCommentManager.LoadXml(commentsXml);
                        }
                    }
                    if (doc != null)
                    {
                        // If the compiler option element is missing, the data type inconsistency
                        // check and ST copy of all array elements are both turned off.
                        var compilationOptXml = doc.Root.Element(PLCopenXMLTag.CompilerOption);
                        if (compilationOptXml != null)
                        {
                            programmingProjectFunction.LoadCompilerOptionXml(compilationOptXml);
                        }
                        else
                        {
                            programmingProjectFunction.DeviceInfoObject.EnableDataTypeInconsistencyCheck = false;
                            programmingProjectFunction.DeviceInfoObject.EnableSTCopyAllArrayElements = false;
                        }
                    }
                });
            }
            // The per-device temporary folder is removed once parsing and loading are done.
            FileUtility.DeleteDirectory(tempFolderWithDeviceId);
            #endregion
        }

        /// <summary>
        /// Uses the converter registered with Caliburn.Micro's IoC. Null is returned when that
        /// converter is not an ISPProjectConverter or when it produced no text, and
        /// UploadSourceCode then skips its success block.
        /// </summary>
        private XDocument LoadIspFileToProject(string ispFilePath, Encoding encoding = null, string deviceName = "")
        {
            XDocument xml = null;
            var converFactory = Caliburn.Micro.IoC.Get<IProjectConverter>();
            if (converFactory is ISPProjectConverter ispConvert)
            {
                // The device name is set before unzipping, so the converter has it while it
                // unpacks and later converts the project.
                ispConvert.DeviceName = deviceName;
                ispConvert.UnZipISPProject(ispFilePath, encoding);
                if (!string.IsNullOrWhiteSpace(ispConvert.UnicodeString))
                {
                    // Project objects are changed on the UI thread. Dispatcher.Invoke blocks until
                    // the conversion has finished.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        bool release = false;
                        // Passes false to CleanUpProject, while the non-ISP path in
                        // UploadSourceCode passes true.
                        this.programmingProjectFunction.CleanUpProject(release);
                        ISPFileConvert(ispConvert, this.programmingProjectFunction.ProgrammingProject, programmingProjectFunction.ProgrammingRootNodeManager, MonitorTableManager, AddressFunction.AddressManager, AddressFunction.AddressCommentManager, programmingProjectFunction.KeyWordManager, programmingProjectFunction.ProgrammingProjectFileReader, IspCompilationFunction.IspCompilationManager, SecurityManager.SecurityData, programmingProjectFunction.PouVarsDiffManager);
                        // DutBuilder is optional. When it is present, all data types of the
                        // converted project are built before its XML is read.
                        this.programmingProjectFunction.DutBuilder?.BuildAll(this.programmingProjectFunction.ProgrammingProject);

                        //check ENUM object's GlobalID existed or not!!
                        XElement rootXml = this.programmingProjectFunction.ProgrammingProject.GetXml();
                        // Runs over the XML of the newly converted project, checking the
                        // KeyObjNames entries for GlobalIDs before the XML is returned.
                        this.programmingProjectFunction.ProgrammingProject.CheckAndRemoveGlobalID(PLCopenXMLTag.KeyObjNames, rootXml);

                        //CFC library 升級ignored property
                        this.programmingProjectFunction.ProgrammingProject.CheckAndRemoveXMLAttribute(PLCopenXMLTag.CFC_IgnoreXMLAttributes, rootXml, PLCopenXMLTag.CFC);
                        // Wraps the project root so that the caller can read the security,
                        // compilation and comment elements the same way as from decrypted XML.
                        xml = new XDocument(rootXml);
                    });
                }
            }
            return xml;
        }
        /// <summary>
        /// Converts the text held by the ISP converter into the project and its managers, and only
        /// then records the function block list.
        /// </summary>
        private void ISPFileConvert(IProjectConverter ispConvert, ProgrammingProject programmingProject, ProgrammingRootNodeManager programmingRootNodeManager, Monitor.Model.MonitorTableManager monitorTableManager, Programming.Address.AddressManager addressManager, PelreLin.DIAStudio.Programming.Address.Comment.AddressCommentManager addressCommentManager, Programming.Checker.KeyWord.KeyWordManager keyWordManager, ProgrammingProjectFileReader programmingProjectFileReader, ICompilationManager iCompilationManager, PlcSecurityData PlcSecurityData, PouVarsDiffManager matchPouInitialCheckManager)
        {
            var lastConvertXmlcode = (ispConvert as ISPProjectConverter).UnicodeString;
            // The converted text is read through a cast, so a converter that is not an
            // ISPProjectConverter would fail on that cast. LoadIspFileToProject only calls this
            // after its type test has passed.
            ispConvert.StartConverting(lastConvertXmlcode, programmingProject, programmingRootNodeManager, monitorTableManager, addressManager, addressCommentManager, keyWordManager, programmingProjectFileReader, iCompilationManager, PlcSecurityData);

            matchPouInitialCheckManager.RecordFbList();
        }
        /// <summary>
        /// obj(物件碼)進度條，跑完變100
        /// </summary>
        /// <param name="arg1"></param>
        /// <param name="count"></param>
        /// <param name="total"></param>
        private void OnProgressUploadProgramByteCodeEvent(ProgressStatus arg1, int count, int total)
        {
            // Percentage for the object-code node: count 37 of 200 gives 18, because the cast
            // truncates 18.5. The count == total test also turns 0 of 0 into 100 without dividing.
            var item = device.UploadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_OBJECT_CODE"));
            if (item == null)
            {
                return;
            }
            //如果上傳量到TOTAL上傳完成100，否則逐漸上傳，上傳多少%
            item.SetStatus(count == total ? 100 : (int)(100d * count / total));
        }

        /// <summary>
        /// program(源碼)進度條，跑完變100
        /// </summary>
        /// <param name="arg1"></param>
        /// <param name="count"></param>
        /// <param name="total"></param>
        private void OnProgressUploadProgramSourceCodeEvent(ProgressStatus arg1, int count, int total)
        {
            // Same percentage rule as the object-code progress, applied to the source-code node.
            var item = device.UploadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_AND_SOURCE_CODE"));
            if (item == null)
            {
                return;
            }
            //如果上傳量到TOTAL上傳完成100，否則逐漸上傳，上傳多少%
            item.SetStatus(count == total ? 100 : (int)(100d * count / total));
        }
        #endregion

        #region Position Table
        /// <summary>
        /// 上傳定位分配表
        /// </summary>
        private async Task DoUploadPositionPlanTableAsync(UploadItem uploadItem, CancellationToken cancellationToken = default)
        {
            // The same event-to-task pattern as the program upload, against the position table
            // events. A throwing finish handler faults the wait.
            void uploaded(ProgressStatus status, int count, int total) => OnProgressPositionTableUploadEvent(status, count, total);
            var tcs = new TaskCompletionSource<ResultStatus>();
            void finished(UploadResult result, ResultStatus status)
            {
                try
                {
                    OnFinishUploadPositionTableEvent(result, status);
                    tcs.TrySetResult(status);
                }
                catch (Exception e)
                {
                    tcs.TrySetException(e);
                }
            }

            this.communicationProcessMgr.OnProgressPositionTableUploadEvent += uploaded;
            this.communicationProcessMgr.OnFinishUploadPositionTableEvent += finished;
            var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            var cancelled = cts.Token.Register(() => tcs.TrySetResult(ResultStatus.Aborted));
            try
            {
                // Besides the root's PLC ID and password, this sends the table node's own
                // password. A mismatch comes back as a code that is mapped to its own message.
                var option = new UploadProgOption()
                {
                    PrjPLCID = device.UploadItem.PlcIdPassword,
                    PrjPLCPWD = device.UploadItem.Password.ToString(),
                    PositionPlanTablePWD = uploadItem.Password.ToString(),
                };
                // The handlers are subscribed before this call, so a synchronous finish still
                // completes the wait.
                this.communicationProcessMgr.ExeUploadPositionPlanTable(option);
                await tcs.Task;
            }
            finally
            {
                this.communicationProcessMgr.OnProgressPositionTableUploadEvent -= uploaded;
                this.communicationProcessMgr.OnFinishUploadPositionTableEvent -= finished;
                cancelled.Dispose();
                cts.Dispose();
            }
        }

        /// <summary>
        /// 上傳定位分配表完成
        /// </summary>
        private void OnFinishUploadPositionTableEvent(UploadResult result, ResultStatus status)
        {
            // The node is found by its localized name, and the method returns without doing
            // anything if it is not in the tree.
            var positionTable = device.UploadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_POSITON_PLAN_TABLE"));

            if (positionTable == null)
            {
                return;
            }

            if (status == ResultStatus.Success)
            {
                var receivePositionByteArray = result.UploadByteCode;
                // Decoding and the Success status both run on the UI thread. A decode exception
                // therefore propagates to the finished wrapper and faults the upload wait.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    this.positionPlanTableFunction.PositionPlanTableManager.DecodeForUpload(receivePositionByteArray);
                    positionTable.SetStatus(UploadStatus.Success);
                });
            }
            else if (result.UploadLastErrorMsg == "0202.0011")
            {
                positionTable.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_UPLOAD_PRG_NO_SOURCE_CODE");
                positionTable.SetStatus(UploadStatus.Failure);
            }
            else if (result.UploadLastErrorMsg == "0200.0004")
            {
                positionTable.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_ID_INCONSISTENT");
                positionTable.SetStatus(UploadStatus.Failure);
            }
            else if (result.UploadLastErrorMsg == "0200.0005")
            {
                positionTable.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_ID_INCONSISTENT");
                positionTable.SetStatus(UploadStatus.Failure);
            }
            else if (result.UploadLastErrorMsg == "0200.0006")
            {
                positionTable.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_PWD_INCONSISTENT");
                positionTable.SetStatus(UploadStatus.Failure);
            }
            else if (result.UploadLastErrorMsg == "0202.0004")
            {
                positionTable.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PLC_ID");
                positionTable.SetStatus(UploadStatus.Failure);
            }
            else if (result.UploadLastErrorMsg == "0202.0005")
            {
                positionTable.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PROGRAM_ID");
                positionTable.SetStatus(UploadStatus.Failure);
            }
            else if (result.UploadLastErrorMsg == "0200.0022")
            {
                // The code 0200.0022 is handled only here, because it reports a mismatch of the
                // table's own password.
                positionTable.Description = UIFrameworkManager.LanguageManager.GetString("MOT_POSITIONPLANTABLE_PWD_INCONSISTENT");
                positionTable.SetStatus(UploadStatus.Failure);
            }
            else
            {
                // Any other error code gets the generic upload-failure text.
                positionTable.Description = UIFrameworkManager.LanguageManager.GetString("COM_UPLOAD_FAILURE");
                positionTable.SetStatus(UploadStatus.Failure);
            }

        }

        /// <summary>
        /// 同樣為上傳進度條，但是為Positon進度條
        /// </summary>
        /// <param name="status"></param>
        /// <param name="count"></param>
        /// <param name="total"></param>
        private void OnProgressPositionTableUploadEvent(ProgressStatus status, int count, int total)
        {
            // Same percentage rule as the program progress handlers, applied to the position table
            // node.
            var item = device.UploadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_POSITON_PLAN_TABLE"));
            if (item == null)
            {
                return;
            }
            //如果上傳量到TOTAL上傳完成100，否則逐漸上傳，上傳多少%
            item.SetStatus(count == total ? 100 : (int)(100d * count / total));
        }
        #endregion
        #region Configuration
        /// <summary>
        /// 組態上傳
        /// </summary>
        /// <param name="uploadItem">組態項</param>
        private async Task DoUploadConfigurationAsync(DeviceInfomation deviceInformation ,UploadItem uploadItem, CancellationToken cancellationToken = default)
        {

            #region Parameter
            // Parameters are uploaded only when a parameter setting exists and its node is not
            // deselected. A missing hardware configuration or parameter setting is only logged.
            UploadItem parameter=null;
            if(this.parameterSetting != null)
            {
                parameter = this.parameterSetting.UploadItem;
                if(parameter != null && parameter.IsSelected != false)
                {
                    if (this.hardwareConfiguration != null)
                    {
                        // The hardware configuration registers its event from the parameter
                        // setting before the parameter upload starts.
                        this.hardwareConfiguration.Upload_Register_EventFromParameter();

                        bool checkIsSameLabelNameAndGVcount;
                        // A DVP_ES3 device skips the same-label-name and global variable count
                        // check. Every other device type enables it.
                        if (device is DVP_ES3)
                        {
                            checkIsSameLabelNameAndGVcount = false;
                        }
                        else
                        {
                            checkIsSameLabelNameAndGVcount = true;
                        }
                        try
                        {
                            // The last flag is the inverse of IsLabelDifferentHaveToCompare on the
                            // root node. The same inverted value is passed to the data exchange
                            // table upload.
                            await this.parameterSetting.UploadFromDeviceAsync(this.hardwareConfiguration.GetHWModuleManager(), this.hardwareConfiguration.GetModuleSettingManager(), checkIsSameLabelNameAndGVcount, !device.UploadItem.IsLabelDifferentHaveToCompare, cancellationToken);
                        }
                        catch (Exception ee)
                        {
                            // A parameter upload failure fails the configuration node and returns,
                            // which skips the data exchange table, EtherNet/IP and FFTP steps.
                            uploadItem.SetStatus(UploadStatus.Failure);
                            uploadItem.Description = ee.Message;
                            return;
                        }
                    }
                    else
                    {
                        // Logs and carries on, so the data exchange table and later steps still
                        // run.
                        PelreLin.DranoVel.IO.LogService.Error($"[{uploadItem.ParentNode.Name}] - {nameof(DoUploadConfigurationAsync)}(): The {nameof(HardwareConfiguration)} is null.");
                    }
                }
            }
            else
            {
                PelreLin.DranoVel.IO.LogService.Error($"[{uploadItem.ParentNode.Name}] - {nameof(DoUploadConfigurationAsync)}(): The ParameterSetting is null.");
            }
            #endregion

            #region 資料交換表
            // Found by its localized name. It is uploaded only while it is not deselected and its
            // check status is still Warning.
            var dataExTableItem = uploadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable"));
            if (dataExTableItem.IsSelected != false && dataExTableItem.CheckStatus == CheckStatus.Warning)
            {
                await dataExTableUploadToDevice(dataExTableItem, !device.UploadItem.IsLabelDifferentHaveToCompare, cancellationToken);
            }
            #endregion

            #region 設定 host和device的EIP RTU param

            // RTU parameters are uploaded only when the current fieldbus is EtherNet/IP. Other
            // fieldbus types skip this block.
            var _hwCommunicationManager = this.hardwareConfiguration.HWCommunicationManager;
            if (_hwCommunicationManager.GetCurrentFieldbusType() == FieldbusType.EtherNetIP)
            {
                _hwCommunicationManager.UploadAllEIPRtuParamters();
            }

            #endregion

            // Uses the same AS300 test as InitialUploadItem, so the FFTP node has been built
            // whenever this block runs.
            if (DeviceOption.IsAs300Series(device?.DeviceDescription?.Product?.ProdSeries))
            {
                // Found by the same composed name that InitialUploadItem uses for both the real
                // and the placeholder node.
                var fftpItem = uploadItem.ChildItems.FirstOrDefault(s => s.Name == "AS-FFTP01" + UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"));

                var hwModuleManager = this.hardwareConfiguration?.GetHWModuleManager();
                FftpParameterSetting fftpParameterSetting = null;
                if (hwModuleManager != null)
                {
                    fftpParameterSetting = hwModuleManager.GetFftpParameterSetting();
                }

                if (fftpParameterSetting != null)
                {
                    // With a setting present, the transfer runs only for a node that is found and
                    // not deselected.
                    if (fftpItem != null && fftpItem.IsSelected != false)
                    {
                        await fftpParameterSetting.UploadFromDeviceAsync(fftpItem, cancellationToken);
                    }
                }
                else
                {
                    // With no FFTP setting, the placeholder node is reported as completed and
                    // successful without any transfer, and the missing setting is logged.
                    fftpItem.ProgressStatus = PelreLin.DranoVel.Product.Function.ProgressStatus.Completed;
                    fftpItem.ResultStatus = PelreLin.DranoVel.Product.Function.ResultStatus.Success;
                    fftpItem.SetStatus(UploadStatus.Success);
                    PelreLin.DranoVel.IO.LogService.Error($"[{uploadItem.ParentNode.Name}] - {nameof(DoUploadConfigurationAsync)}(): The {nameof(fftpParameterSetting)} is null.");
                }

            }
        }
        #endregion

        /// <summary>
        /// Uses the same serial-number test as InitialUploadItem, so unsupported devices return
        /// before touching the node.
        /// </summary>
        private async Task DoUploadEtherCATAsync(UploadItem etherCATProjectItem, CancellationToken cancellationToken = default)
        {
            if (!PlcEtherCAT.IsSupportPlcECATByDdfSerialNumber(device?.DeviceDescription?.Product?.SerialNumber))
            {
                return;
            }

            // The EtherCAT component does the transfer itself on its own node.
            if (etherCAT != null && etherCATProjectItem != null)
            {
                await etherCAT.UploadFromDeviceAsync(etherCATProjectItem, cancellationToken);
            }
            else
            {
                // Without the component, the node's status properties are set on the UI thread to
                // completed and successful, and the missing component is logged.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    etherCATProjectItem.ProgressStatus = PelreLin.DranoVel.Product.Function.ProgressStatus.Completed;
                    etherCATProjectItem.ResultStatus = PelreLin.DranoVel.Product.Function.ResultStatus.Success;
                    etherCATProjectItem.SetStatus(UploadStatus.Success);
                });
                PelreLin.DranoVel.IO.LogService.Error($"[{etherCATProjectItem.Name}] - DoUploadConfiguration(): The {nameof(PlcEtherCAT)} is null.");
            }
        }
        #region Disposing Support

        /// <summary/>
        public void Dispose()
        {
            // Releases the delegates and motion items, then suppresses the finalizer, which has
            // nothing further to do.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary/>
        protected virtual void Dispose(bool disposing)
        {
            // The guard makes repeated calls harmless. Only the first call with disposing true
            // releases anything.
            if (!this._isDisposed)
            {
                if (disposing)
                {
                    // Drops the delegates so that this instance no longer holds references to
                    // their targets.
                    this.getTempFileDirPath = null;
                    this.syncDataExTableInfo = null;
                    this.dataExTableUploadToDevice = null;
                    // Only the motion nodes are disposed here. The other item fields and the
                    // communication manager subscriptions are not touched.
                    if (this._axisUploadItem != null)
                    {
                        this._axisUploadItem.Dispose();
                        this._axisUploadItem = null;
                    }
                    if (this._eCamUploadItem != null)
                    {
                        this._eCamUploadItem.Dispose();
                        this._eCamUploadItem = null;
                    }
                }
            } // end of if

            // Set on every path, including the finalizer's Dispose(false), so that later calls
            // skip the cleanup block.
            this._isDisposed = true;
        } // end of Dispose()
        #endregion
    }
}
#endregion
