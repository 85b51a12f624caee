/*
 * Drives a download of a compiled drive program to a connected device, presented as a tree of
 * selectable items: a parent item with object-code, password-sync and, when supported, ECam
 * children. GetDownloadItem must run first to build the tree, InitialDownloadItem then runs
 * pre-download checks that enable or fail each child, and StartDownloadToDeviceAsync runs the
 * download. Every device operation goes through the shared CommProcessManager by subscribing to
 * its finish event, starting the operation and awaiting a TaskCompletionSource that the event or
 * the cancellation token completes. The PLC run state read before the download is kept in a field
 * and used afterwards to decide whether to run or stop the controller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.CommProcessUtility.Structure;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Motion.Universal;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Programming.Compilation.Function.Resource;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Programming.Function;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Vfd.Function.Security;
using PelreLin.DranoVel.Vfd.Product;
using ProgressStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus;
using ResultStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus;

namespace PelreLin.DranoVel.Vfd.Function.Programming.UploadDownload
{
    /// <summary>
    /// Owns the download item tree it builds and disposes it; the injected communication manager,
    /// resource, compilation, security and ECam services are only referenced.
    /// </summary>
    public class DownloadManager : IDisposable
    {
        #region Constructor
        public DownloadManager(
            CommProcessManager communicationProcessMgr,
            IVfdResource vfdResource,
            IspCompilationFunction ispCompilationFunction,
            VfdSecurityManager vfdSecurityManager,
            IECamService eCamService
            )
        {
            this.communicationProcessMgr = communicationProcessMgr;
            this.vfdResource = vfdResource;
            this.ispCompilationFunction = ispCompilationFunction;
            this.vfdSecurityManager = vfdSecurityManager;
            _eCamService = eCamService;
        }


        #endregion

        #region Fields
        private readonly IECamService _eCamService;
        private bool _isDisposed;

        /// <summary>
        /// Child items of the parent download item; the ECam child stays null when the ECam service
        /// is not supported, so every use of it is guarded by IsSupported or a null check.
        /// </summary>
        private PelreLin.DranoVel.Product.Function.DownloadItem _eCamDownloadItem;
        private PelreLin.DranoVel.Product.Function.DownloadItem _objectCodeDownloadItem;
        private PelreLin.DranoVel.Product.Function.DownloadItem _synchronizeProjectAndPlcPasswordDownloadItem;

        /// <summary>
        /// Root of the item tree, built lazily by GetDownloadItem and cached; most methods
        /// dereference it and assume it exists.
        /// </summary>
        private PelreLin.DranoVel.Product.Function.DownloadItem downloadItem;
        private CommProcessManager communicationProcessMgr;
        private IVfdResource vfdResource;
        private IspCompilationFunction ispCompilationFunction;
        private VfdSecurityManager vfdSecurityManager;

        /// <summary>
        /// PLC state read from the controller just before downloading; DownloadItem_PropertyChanged
        /// uses it to restore Run or Stop when the user asked for the state prior to download.
        /// </summary>
        private ControllerState controllerState;
        /// <summary>
        /// Passed to the compiler when the execution code with header is generated in
        /// DoDownloadObjectCodeAsync.
        /// </summary>
        private byte[] initialValueByteArray;

        private string deviceVersion = string.Empty;
        #endregion

        #region AHVFD-3818 ECam
        /// <summary>
        /// Read by HasAnyDeltaLibFb; when left null, that check reports no library function blocks.
        /// </summary>
        public ProgrammingProject ProgrammingProject { get; set; }

        #endregion


        /// <summary>
        /// Builds the tree once and returns the cached root on later calls. The previous children
        /// are disposed before being recreated, which matters only when the root was cleared (as
        /// Dispose does) while children were kept. PropertyChanged is hooked once per build, and
        /// Dispose unhooks it.
        /// </summary>
        public PelreLin.DranoVel.Product.Function.DownloadItem GetDownloadItem()
        {
            if (this.downloadItem != null)
                return downloadItem;

            downloadItem = new PelreLin.DranoVel.Product.Function.DownloadItem(Language.PRG_Programming, string.Empty, true, "PRG_Programming")
            {
                PasswordPageType = PasswordPageType.PWD_PAGE_PROG,
                DeviceSettingVisible = true
            };

            // The object-code child gets GotoUIStep from the compilation step-positioning function
            // so the UI can jump to the compile step from this item.
            _objectCodeDownloadItem?.Dispose();
            _objectCodeDownloadItem = new DownloadItem(Language.BOP_OBJECT_CODE, string.Empty, false, "BOP_OBJECT_CODE")
            {
                ParentNode = this.downloadItem,
                GotoUIStep = ispCompilationFunction.StepPositioningFunction.GotoStep
            };
            this.downloadItem.SetChildItem(_objectCodeDownloadItem);

            _synchronizeProjectAndPlcPasswordDownloadItem?.Dispose();
            _synchronizeProjectAndPlcPasswordDownloadItem = new DownloadItem(Language.BOP_SYNCHRONIZE_PROJECT_AND_PLC_PASSWORD, string.Empty, false, "BOP_SYNCHRONIZE_PROJECT_AND_PLC_PASSWORD")
            {
                ParentNode = this.downloadItem
            };
            this.downloadItem.SetChildItem(_synchronizeProjectAndPlcPasswordDownloadItem);

            // The ECam child exists only when the service reports support at build time; later
            // code assumes support does not change between build and use.
            if (_eCamService.IsSupported)
            {
                this._eCamDownloadItem?.Dispose();
                _eCamDownloadItem = new DownloadItem(Language.MOT_ECAM, string.Empty, false, "MOT_ECAM")
                {
                    ParentNode = this.downloadItem
                };
                this.downloadItem.SetChildItem(_eCamDownloadItem);
            }

            this.downloadItem.PropertyChanged += DownloadItem_PropertyChanged;

            return this.downloadItem;
        }

        /// <summary>
        /// Starts the asynchronous download without awaiting it, so the caller returns before the
        /// download finishes and exceptions surface only on the returned task, which is dropped
        /// here.
        /// </summary>
        public void StartDownloadToDevice(CancellationToken cancellationToken = default(CancellationToken))
        {
            this.StartDownloadToDeviceAsync(cancellationToken);
        }

        /// <summary>
        /// Runs the whole download: guard checks, connection verification, reading the controller
        /// state, stopping the PLC if needed, then the per-child downloads. Every failure path
        /// writes a description to the root item and sets its status to Failure instead of
        /// throwing.
        /// </summary>
        public async Task StartDownloadToDeviceAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // A root that failed its pre-download check (see InitialDownloadItem and
            // SetDownloadItemStatus) is never downloaded.
            if (this.downloadItem.CheckStatus == CheckStatus.Failure)
                return;

            // Needs at least one child that passed its check, is not explicitly deselected
            // (IsSelected true or null), and has not yet been downloaded (status None). For
            // example, after a completed run every selected child has a non-None status, so a
            // second call returns here.
            if (!this.downloadItem.ChildItems.Any(x => x.CheckStatus != CheckStatus.Failure && x.IsSelected != false && x.Status == DownloadStatus.None))
            {
                return;
            }

            this.downloadItem.SetStatus(DownloadStatus.Downloading);

            // Subscribed only for the duration of this call; an unexpected communication failure
            // during the download stops all communication and fails the whole tree.
            vfdResource.Communication.UnpredictedFailOccurred += this.Communication_UnpredictedFailOccurred;
            try
            {
                switch (communicationProcessMgr.VerifyCommgrCommunication())
                {
                    case VerifyCommgrResultType.VERIFY_COMM_OK:
                        // The controller information request reports its result through an event,
                        // so this source turns that callback into an awaitable result;
                        // cancellation completes it with a Failure result instead.
                        var tcs = new TaskCompletionSource<(DeviceInfomation informations, string description, ResultStatus status)>();
                        Action<DeviceInfomation, string, ResultStatus> fin = (DeviceInfomation information, string description, ResultStatus status) =>
                        {
                            tcs.TrySetResult((information, description, status));
                        };
                        using (cancellationToken.Register(() =>
                        {
                            tcs.TrySetResult((null, null, ResultStatus.Failure));
                        }))
                        {
                            this.communicationProcessMgr.OnFinishGetControllerInformation += fin;
                            try
                            {
                                this.communicationProcessMgr.ExeControllerInformation();
                                await tcs.Task;
                                var result = tcs.Task.Result;
                                // A failed or cancelled information request leaves the description
                                // from the event (null when cancelled) on the root and stops
                                // before any download.
                                if (result.status != ResultStatus.Success)
                                {
                                    this.downloadItem.Description = result.description;
                                    this.downloadItem.SetStatus(DownloadStatus.Failure);
                                    return;
                                }
                                this.controllerState = result.informations.AH_PLC_State;

                                // A PLC already in Stop goes straight to download; any other state
                                // is stopped first, except Run without the user's run-to-stop
                                // consent, which fails.
                                if (this.controllerState != ControllerState.Stop)
                                {
                                    // 不可勾選已經Run的和Stop的Controller -> 直接跳錯
                                    if (this.controllerState == ControllerState.Run && !this.downloadItem.SetControllerStatusRunToStopIsChecked)
                                    {
                                        this.downloadItem.IsWrongStatus = true;
                                        this.downloadItem.Description = Language.COM_CONTROLLER_IS_RUNNING;
                                        this.downloadItem.SetStatus(DownloadStatus.Failure);
                                        return;
                                    }

                                    // The stop result is not checked; the download proceeds once
                                    // the stop event or cancellation completes the wait.
                                    await this.StopAsync(cancellationToken);
                                }

                                // 執行下載
                                await DoDownloadItemAsync(this.downloadItem, cancellationToken);
                            }
                            finally
                            {
                                // Removed in finally so this call's delegate does not stay
                                // attached to the shared manager and fire on a later information
                                // request.
                                this.communicationProcessMgr.OnFinishGetControllerInformation -= fin;
                            }
                        }
                        break;
                    // Each verification failure maps to its own message, marks the root as wrong
                    // status and fails it without touching the children.
                    case VerifyCommgrResultType.Find_Device_Fail:
                        this.downloadItem.Description = Language.COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_FOUND;
                        this.downloadItem.IsWrongStatus = true;
                        this.downloadItem.SetStatus(DownloadStatus.Failure);
                        break;
                    case VerifyCommgrResultType.Find_Another_Device:
                        this.downloadItem.Description = Language.COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_MATCHED;
                        this.downloadItem.IsWrongStatus = true;
                        this.downloadItem.SetStatus(DownloadStatus.Failure);
                        break;
                    case VerifyCommgrResultType.Without_ConnectVM:
                        this.downloadItem.Description = Language.COM_E_COMMUNICATION_SETTING_NOT_CONNECTED;
                        this.downloadItem.IsWrongStatus = true;
                        this.downloadItem.SetStatus(DownloadStatus.Failure);
                        break;
                    case VerifyCommgrResultType.Commgr_Not_Started:
                        this.downloadItem.Description = Language.COM_E_COMMGR_NOT_START;
                        this.downloadItem.IsWrongStatus = true;
                        this.downloadItem.SetStatus(DownloadStatus.Failure);
                        break;
                    case VerifyCommgrResultType.Others:
                        this.downloadItem.Description = Language.COM_ERROR_CHECK_SETTING;
                        this.downloadItem.IsWrongStatus = true;
                        this.downloadItem.SetStatus(DownloadStatus.Failure);
                        break;
                }
            }
            finally
            {
                vfdResource.Communication.UnpredictedFailOccurred -= this.Communication_UnpredictedFailOccurred;
            }
        }

        /// <summary>
        /// An async void event handler: it waits for all communication to stop and then marks every
        /// selected, checked child and the root as failed.
        /// </summary>
        private async void Communication_UnpredictedFailOccurred(IDeviceCommunication obj)
        {
            await this.StopCommunicationAsync();
            this.SetDownloadFailure(this.downloadItem);
        }

        /// <summary>
        /// Walks the tree depth first, children before parent. Items that were selected (or
        /// indeterminate) and passed their check get a failure description and status; every item,
        /// including unselected ones, ends with CheckStatus Failure, so later download steps skip
        /// them and the root is refused until InitialDownloadItem re-checks it.
        /// </summary>
        private void SetDownloadFailure(DownloadItem item)
        {
            if (item.ChildItems.Count() > 0)
            {
                foreach (DownloadItem childItem in item.ChildItems)
                {
                    this.SetDownloadFailure(childItem);
                }
            }

            if (item.IsSelected != false && item.CheckStatus != CheckStatus.Failure)
            {
                item.Description = UIFrameworkManager.LanguageManager.GetString("COM_DOWNLOAD_FAILURE");
                item.SetStatus(DownloadStatus.Failure);
            }

            item.CheckStatus = CheckStatus.Failure;
        }

        /// <summary>
        /// Runs the children in a fixed order: object code, then password sync, then ECam. The
        /// password returned by the sync step is the new project password only when the controller
        /// accepted it, otherwise the root item's password, and ECam is downloaded with that value.
        /// </summary>
        private async Task DoDownloadItemAsync(DownloadItem item, CancellationToken cancellationToken = default(CancellationToken))
        {
            await this.DoDownloadObjectCodeAsync(this._objectCodeDownloadItem, cancellationToken);

            string prjPwd = await this.DoDownloadPasswordSettingAsync(this._synchronizeProjectAndPlcPasswordDownloadItem, item.Password.ToString(), cancellationToken);

            this.DoDownloadECam(this._eCamDownloadItem, prjPwd, cancellationToken);
        }

        /// <summary>
        /// The null-conditional chain yields null when the project, its POU manager or its list is
        /// missing, and == true turns that null into false.
        /// </summary>
        private bool HasAnyDeltaLibFb()
        {
            ProgrammingProject prjTmp = ProgrammingProject;
            return prjTmp?.PouManager?.GetFbPouList()?.Any(x => x.IsDeltaLib) == true;
        }

        /// <summary>
        /// Skips a missing, unselected (including indeterminate) or failed-check ECam item. The
        /// service call is synchronous here and reports progress through the callback; any
        /// exception is turned into the item's description and a Failure status instead of
        /// propagating.
        /// </summary>
        private void DoDownloadECam(DownloadItem item, string password, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (item == null || item.IsSelected != true || item.CheckStatus == CheckStatus.Failure)
                return;

            if (_eCamService.IsSupported)
            {
                var prjId = this.vfdSecurityManager.SecurityData.ProgramId;
                try
                {
                    // Passes the enum as an integer, the same overload the progress callback uses,
                    // to reset the shown progress before the download starts.
                    item.SetStatus((int)DownloadStatus.None);

                    this._eCamService.Download(prjId, password, progress =>
                    {
                        item.SetStatus((int)progress);
                    }, cancellationToken);

                    item.SetStatus(DownloadStatus.Success);
                }
                catch (InvalidDataException ex)
                {
                    item.Description = ex.Message;
                    item.SetStatus(DownloadStatus.Failure);
                }
                catch (Exception ex)
                {
                    item.Description = ex.Message;
                    item.SetStatus(DownloadStatus.Failure);
                }
            }
            else
            {
                item.Description = Language.CMS_SystemErrorInfo_NotSupport;
                item.SetStatus(DownloadStatus.Failure);
            }
        }

        /// <summary>
        /// Downloads the compiled program only when the item is explicitly selected. An item that
        /// failed its check gets a compile-or-connection message but keeps its status.
        /// </summary>
        private async Task DoDownloadObjectCodeAsync(DownloadItem item, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (item.IsSelected != true)
                return;

            if (item.CheckStatus == CheckStatus.Failure)
            {
                item.Description = Language.BOP_COMPILE_ERROR_OR_CONNECTION_ERROR;
                return;
            }

            // 編譯後的結果
            byte[] ProgramByteCode = this.ispCompilationFunction.IspCompilationManager.GenerateExecutionCodeWithHeader(this.initialValueByteArray);

            // The project PLC password is read from the root item, not from the parameter; a
            // Password that is not a string gives null here.
            var downloadOption = new DownloadProgOption
            {
                CheckPLCLabel = false,
                PrjPLCID = this.vfdSecurityManager.SecurityData.ProgramId,
                PrjPLCPWD = downloadItem?.Password as string,
                SubRoutinePWD = this.vfdSecurityManager.SecurityData.SubRoutinePassword
            };

            //MPD使用的料FB會有共用密碼 
            if (vfdResource.SeriesIdCode == VfdSeriesIdCode.MPD && HasAnyDeltaLibFb())
            {
                string filePath = Path.Combine(FileUtility.GetTempFilePath(), "ProgDownload", vfdResource.Device.ID.ToString());
                string oldSubRoutinePassword = FileUtility.GetResourceFileContent(filePath);
                if (!String.IsNullOrEmpty(oldSubRoutinePassword))
                {
                    downloadOption.SubRoutinePWD = oldSubRoutinePassword;
                }
            }

            downloadOption.SetProgramByteCode(ref ProgramByteCode);


            // Completed by the finish event with the controller's last error text, or by
            // cancellation with an empty string and Failure, which DownloadProgramEventHandler
            // reports as the generic download failure because an empty string matches none of its
            // codes.
            var tcs = new TaskCompletionSource<(string result, ResultStatus status)>();
            Action<DownloadErrorMessage, ResultStatus> onFinished = (result, status) =>
            {
                tcs.TrySetResult((result.DownloadLastErrorMsg, status));
            };
            using (cancellationToken.Register(() =>
            {
                tcs.TrySetResult(("", ResultStatus.Failure));
            }))
            {
                // The memory and flash progress handlers are attached only for this download and
                // split the bar 90 to 10 between the two phases.
                this.communicationProcessMgr.OnProgressProgramByteCodeWriteToMemEvent += this.OnProgressProgramByteCodeWriteToMemEvent;
                this.communicationProcessMgr.OnProgressProgramByteCodeWriteToFlashEvent += this.OnProgressProgramByteCodeWriteToFlashEvent;
                this.communicationProcessMgr.OnFinishDownloadProgramEvent += onFinished;
                try
                {
                    this.communicationProcessMgr.ExeDownloadProgramAndSourceCode(downloadOption);
                    await tcs.Task;
                    var res = tcs.Task.Result;
                    DownloadProgramEventHandler(res.result, res.status);
                }
                finally
                {
                    this.communicationProcessMgr.OnFinishDownloadProgramEvent -= onFinished;
                    this.communicationProcessMgr.OnProgressProgramByteCodeWriteToFlashEvent -= OnProgressProgramByteCodeWriteToFlashEvent;
                    this.communicationProcessMgr.OnProgressProgramByteCodeWriteToMemEvent -= OnProgressProgramByteCodeWriteToMemEvent;
                }
            }
        }

        /// <summary>
        /// Pushes the project password to the controller when the sync item is explicitly selected
        /// and passed its check. Returns the password the controller holds afterwards: the new
        /// project password on success, otherwise the original one, which DoDownloadItemAsync then
        /// gives to the ECam step.
        /// </summary>
        private async Task<string> DoDownloadPasswordSettingAsync(DownloadItem downloadItem, string originalPassword, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (downloadItem.IsSelected != true)
                return originalPassword;

            if (downloadItem.CheckStatus == CheckStatus.Failure)
            {
                downloadItem.Description = Language.BOP_COMPILE_ERROR_OR_CONNECTION_ERROR;
                return originalPassword;
            }
            downloadItem.SetStatus(DownloadStatus.None);

            // A project password shorter than four characters fails the item before any device
            // call; Count() on a string counts its characters.
            if (vfdSecurityManager.SecurityData.ProjectPassword.Count() < 4)
            {
                downloadItem.SetStatus(DownloadStatus.Failure);
                downloadItem.Description = Language.SEC_PLC_SOFTWARE_PASSWORD_SHOULDBESET;
                return originalPassword;
            }

            var tcs = new TaskCompletionSource<(string result, ResultStatus status)>();
            Action<string, ResultStatus> onFinished = (result, status) =>
            {
                tcs.TrySetResult((result, status));
            };
            using (cancellationToken.Register(() =>
            {
                // Cancellation reports a null result with Failure, which
                // OnProgressPasswordChangeEvent shows as the generic download failure.
                tcs.TrySetResult((null, ResultStatus.Failure));
            }))
            {
                this.communicationProcessMgr.OnFinishPasswordChangeEvent += onFinished;
                try
                {
                    string newPassword = vfdSecurityManager.SecurityData.ProjectPassword;
                    this.communicationProcessMgr.ExeControllerPasswordSetting(
                        PasswordRetry.UserRetry,
                        0,
                        PasswordLockStatus.USER_MODE,
                        originalPassword,
                        newPassword
                        );
                    await tcs.Task;
                    var res = tcs.Task.Result;
                    this.OnProgressPasswordChangeEvent(res.result, res.status);

                    if (res.status == ResultStatus.Success)
                        return newPassword;
                    else
                        return originalPassword;
                }
                finally
                {
                    this.communicationProcessMgr.OnFinishPasswordChangeEvent -= onFinished;
                }
            }
        }

        /// <summary>
        /// Requests a stop of all communication without awaiting it, so the call returns before the
        /// stop completes.
        /// </summary>
        public void StopDownloadToDevice()
        {
            this.StopCommunicationAsync();
        }

        /// <summary>
        /// Re-evaluates which items can be downloaded; does nothing until GetDownloadItem has built
        /// the tree. Both fixed children start as failed so any early return below leaves them
        /// unusable, and the ECam child is reset and disabled before its own check.
        /// </summary>
        public void InitialDownloadItem()
        {
            if (downloadItem == null)
                return;

            this._objectCodeDownloadItem.CheckStatus = CheckStatus.Failure;
            this._synchronizeProjectAndPlcPasswordDownloadItem.CheckStatus = CheckStatus.Failure;
            if (_eCamService.IsSupported)
            {
                this._eCamDownloadItem.Description = string.Empty;
                this._eCamDownloadItem.CanReloadStatus = false;
                this._eCamDownloadItem.RetainDisabled = true;
                this._eCamDownloadItem.StatusComboBoxVisible = false;
                this._eCamDownloadItem.IsEnabled = false;
            }


            // The gates run in order and the first one that fails writes its message to the root
            // and ends the check; the oscilloscope gate is inverted and returns true when it
            // blocks.
            if (!this.CheckPlcFunctionEnable(this.downloadItem)) { return; }
            if (!this.CheckCommunicationIsConnected(this.downloadItem)) { return; }
            if (this.CheckOscilloscopeIsCapturing(this.downloadItem)) { return; }
            if (!this.CheckPlcCommunicationIsConnected(this.downloadItem)) { return; }
            if (!this.CheckPlcIsCompiled(this.downloadItem, this._objectCodeDownloadItem)) { return; }
            if (!this.CheckPlcHasAnyProgramPouInTask(this.downloadItem)) { return; }

            // Bypass mode only puts a warning text on the root and never stops the check.
            this.CheckCommunicationIsByPassMode(this.downloadItem);

            this._objectCodeDownloadItem.CheckStatus = CheckStatus.Success;
            this._objectCodeDownloadItem.IsEnabled = true;
            this._synchronizeProjectAndPlcPasswordDownloadItem.CheckStatus = CheckStatus.Success;
            this._synchronizeProjectAndPlcPasswordDownloadItem.IsEnabled = true;

            // The root's aggregate check is computed here, before the ECam child's check below
            // runs.
            this.SetDownloadItemStatus();


            if (vfdResource.Device.IsConnected)
            {
                #region AHVFD-3818 ECam
                if (_eCamService.IsSupported)
                {
                    // Synchronized ECam data gets Success but is deselected and shielded from the
                    // parent's select-all, since nothing needs sending; unsynchronized data is
                    // preselected with a Warning. NotSupportedException becomes a Warning and any
                    // other exception a Failure, both deselected.
                    _eCamService.Validate();
                    try
                    {
                        if (_eCamService.IsSynchronized(default(CancellationToken)))
                        {
                            _eCamDownloadItem.IsProgressShownWhileCheckWarning = false;
                            _eCamDownloadItem.Description = Language.COM_Synchronized;
                            _eCamDownloadItem.CheckStatus = CheckStatus.Success;
                            _eCamDownloadItem.IsSelected = false;
                            _eCamDownloadItem.CanIndeterminateParentSetSelected = false;
                            _eCamDownloadItem.CanParentSetSelectedOrIndeterminate = false;
                        }
                        else
                        {
                            _eCamDownloadItem.IsProgressShownWhileCheckWarning = true;
                            _eCamDownloadItem.Description = Language.COM_Not_Synchornized;
                            _eCamDownloadItem.CheckStatus = CheckStatus.Warning;
                            _eCamDownloadItem.IsSelected = true;
                            _eCamDownloadItem.CanIndeterminateParentSetSelected = true;
                            _eCamDownloadItem.CanParentSetSelectedOrIndeterminate = true;
                        }

                        _eCamDownloadItem.SetStatus(DownloadStatus.None);
                    }
                    catch (Exception e)
                    {
                        _eCamDownloadItem.Description = e.Message;
                        if (e is NotSupportedException)
                        {
                            _eCamDownloadItem.IsProgressShownWhileCheckWarning = true;
                            _eCamDownloadItem.CheckStatus = CheckStatus.Warning;
                        }
                        else
                        {
                            _eCamDownloadItem.IsProgressShownWhileCheckWarning = false;
                            _eCamDownloadItem.CheckStatus = CheckStatus.Failure;
                        }

                        _eCamDownloadItem.IsSelected = false;
                        _eCamDownloadItem.CanIndeterminateParentSetSelected = false;
                        _eCamDownloadItem.CanParentSetSelectedOrIndeterminate = false;
                    }
                }
                #endregion
            }
            else
            {
                if (_eCamService.IsSupported)
                {
                    _eCamDownloadItem.Description = Language.COM_DEVICE_COMMUNICATION_FAIL;
                    _eCamDownloadItem.CheckStatus = CheckStatus.Failure;
                    _eCamDownloadItem.IsSelected = false;
                    _eCamDownloadItem.CanIndeterminateParentSetSelected = false;
                    _eCamDownloadItem.CanParentSetSelectedOrIndeterminate = false;
                }

            }
        }
        /// <summary>
        /// When the PLC communication function is off, the root fails and the ECam child is failed
        /// and deselected as well, since no later gate reaches it.
        /// </summary>
        private bool CheckPlcFunctionEnable(DownloadItem programmingDownloadItem)
        {
            if (vfdResource.Communication.EnablePlcCommunicationFunction)
                return true;

            programmingDownloadItem.CheckStatus = CheckStatus.Failure;
            programmingDownloadItem.Description = Language.PRG_PLEASE_CONFIRM_PLC_ENABLED;

            if (_eCamService.IsSupported)
            {
                _eCamDownloadItem.IsProgressShownWhileCheckWarning = false;
                _eCamDownloadItem.CheckStatus = CheckStatus.Failure;
                _eCamDownloadItem.IsSelected = false;
                _eCamDownloadItem.CanIndeterminateParentSetSelected = false;
                _eCamDownloadItem.CanParentSetSelectedOrIndeterminate = false;
            }
            return false;
        }

        /// <summary>
        /// Requires both a Matched last verification result and a live connection; a missing
        /// resource or communication object compares null to Matched and fails.
        /// </summary>
        private bool CheckCommunicationIsConnected(DownloadItem programmingDownloadItem)
        {
            if (vfdResource?.Communication?.LastVerifyResult == VerifyDeviceResultType.Matched &&
                vfdResource.Communication.IsConnected)
                return true;

            programmingDownloadItem.CheckStatus = CheckStatus.Failure;
            programmingDownloadItem.IsEnabled = false;
            programmingDownloadItem.Description = Language.COM_DEVICE_COMMUNICATION_FAIL;
            return false;
        }

        private bool CheckOscilloscopeIsCapturing(DownloadItem programmingDownloadItem)
        {
            if (!vfdResource.IsOscilloscopeCapturing)
                return false;

            programmingDownloadItem.CheckStatus = CheckStatus.Failure;
            programmingDownloadItem.IsEnabled = false;
            programmingDownloadItem.Description = Language.CMS_OSCILLOSCOPE_MSG_SamplingNoDownload;
            return true;
        }

        private bool CheckPlcCommunicationIsConnected(DownloadItem programmingDownloadItem)
        {
            if (vfdResource.Communication.LastPlcVerifyResult == VerifyDeviceResultType.Matched)
                return true;

            programmingDownloadItem.CheckStatus = CheckStatus.Failure;
            programmingDownloadItem.IsEnabled = false;
            programmingDownloadItem.Description = Language.COM_SETUP_VFD_PLC_CONNECTION_STATUS_FAIL;
            return false;
        }

        /// <summary>
        /// Passes when the device reports compiled code and shows the first program resource's
        /// Usage text on the object-code child; a device that is not an IProgrammingDevice gives
        /// null here.
        /// </summary>
        private bool CheckPlcIsCompiled(DownloadItem programmingDownloadItem, DownloadItem objectCodeDownloadItem)
        {
            var plcDevice = vfdResource.Device as IProgrammingDevice;
            if (plcDevice.IsCompiled)
            {
                if (plcDevice.ProgResourceList.Count() != 0)
                {
                    ProgResourceItem progItem = plcDevice.ProgResourceList.ElementAt(0);
                    objectCodeDownloadItem.Description = progItem.Usage;
                }
                return true;
            }

            programmingDownloadItem.CheckStatus = CheckStatus.Failure;
            programmingDownloadItem.IsEnabled = false;
            programmingDownloadItem.Description = Language.BOP_DEVICE_NOT_COMPILED;
            return false;
        }

        /// <summary>
        /// A missing device, project or task manager, or tasks without any program POU, block the
        /// download with a Warning rather than a Failure.
        /// </summary>
        private bool CheckPlcHasAnyProgramPouInTask(DownloadItem programmingDownloadItem)
        {
            var plcDevice = vfdResource.Device as IProgrammingDevice;
            TaskManager taskManager = plcDevice?.ProgrammingProjectFunction?.ProgrammingProject?.TaskManager;
            if (taskManager?.HasProgramPouInTask() == true)
                return true;

            programmingDownloadItem.CheckStatus = CheckStatus.Warning;
            programmingDownloadItem.IsEnabled = false;
            programmingDownloadItem.Description = Language.PRG_E_MAIN_TASK_EMPTY;
            return false;
        }

        private bool CheckCommunicationIsByPassMode(DownloadItem programmingDownloadItem)
        {
            if (vfdResource.Communication.Setup.ConnectorInterface.Equals(PelreLin.DranoVel.ProjectFile.Latest.ConnectorInterfaceType.ETHERNET) &&
                vfdResource.Communication.Setup.CommgrSetup.SetupData.EnableBypass)
            {
                programmingDownloadItem.Description = Language.COM_PROJECT_DOWLOAD_BYPASS_WARNING_MESSAGE;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Aggregates child checks onto the root: all Success or None gives Success, all Failure
        /// gives Failure, any mix gives Warning with the root still enabled. For example, children
        /// Success, Success and Warning give 2 ok and 0 failed out of 3, so the root becomes
        /// Warning.
        /// </summary>
        private void SetDownloadItemStatus()
        {
            IEnumerable<DownloadItem> okItems = this.downloadItem.ChildItems.Where(item => item.CheckStatus == CheckStatus.Success || item.CheckStatus == CheckStatus.None);
            IEnumerable<DownloadItem> failItems = this.downloadItem.ChildItems.Where(item => item.CheckStatus == CheckStatus.Failure);

            if (okItems.Count() == downloadItem.ChildItemCount)
            {
                downloadItem.CheckStatus = CheckStatus.Success;
                downloadItem.IsEnabled = true;
                return;
            }

            if (failItems.Count() == downloadItem.ChildItemCount)
            {
                downloadItem.CheckStatus = CheckStatus.Failure;
                downloadItem.IsEnabled = false;
                return;
            }

            downloadItem.CheckStatus = CheckStatus.Warning;
            downloadItem.IsEnabled = true;
        }

        /// <summary>
        /// Reacts only to the root's Progress text. Once it shows the Success or Failure
        /// description and the root's status is Success, the controller is set to Run or Stop as
        /// the user chose; PriorToDownload restores the state read in StartDownloadToDeviceAsync,
        /// and any other choice besides RUN stops it.
        /// </summary>
        private void DownloadItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            PelreLin.DranoVel.Product.Function.DownloadItem downloadItem = sender as PelreLin.DranoVel.Product.Function.DownloadItem;

            if (string.Compare(e.PropertyName, "Progress") == 0)
            {
                if (downloadItem.Progress.Equals(EnumHelper.GetLanguageDescription(DownloadStatus.Success)) || downloadItem.Progress.Equals(EnumHelper.GetLanguageDescription(DownloadStatus.Failure)))
                {
                    if (downloadItem.Status == DownloadStatus.Success)
                    {
                        // 設定當前狀態
                        if (downloadItem.DeviceStatusAfterDownload == DeviceStatusAfterDownload.PriorToDownload)
                        {
                            // 把原本的執行邏輯帶下來
                            if (this.controllerState == ControllerState.Run)
                                communicationProcessMgr.ExeControllerRun();
                            else
                                communicationProcessMgr.ExeControllerStop();
                        }
                        else if (downloadItem.DeviceStatusAfterDownload == DeviceStatusAfterDownload.RUN)
                            communicationProcessMgr.ExeControllerRun();
                        else
                            communicationProcessMgr.ExeControllerStop();
                    }
                }
            }
        }

        /// <summary>
        /// On failure, the controller's error text selects a specific message for the listed codes;
        /// any other text, including the empty string from cancellation, gives the generic download
        /// failure.
        /// </summary>
        private void DownloadProgramEventHandler(string result, ResultStatus status)
        {
            PelreLin.DranoVel.Product.Function.DownloadItem objectCodeDownloadItem = _objectCodeDownloadItem;
            if (objectCodeDownloadItem == null)
                return;

            if (status == ResultStatus.Success)
            {
                objectCodeDownloadItem.SetStatus(DownloadStatus.Success);
            }
            else
            {
                // 根據CPU回傳的錯誤訊息，回覆客戶
                if (result == "0200.0004")
                    objectCodeDownloadItem.Description = Language.COM_E_CONTROLLER_ID_INCONSISTENT;
                else if (result == "0200.0005")
                    objectCodeDownloadItem.Description = Language.COM_E_CONTROLLER_PLC_ID_INCONSISTENT;
                else if (result == "0200.0006")
                    objectCodeDownloadItem.Description = Language.COM_E_CONTROLLER_PLC_PWD_INCONSISTENT;
                else if (result == "0202.0004") //CPU不存在ID
                    objectCodeDownloadItem.Description = Language.COM_I_CONTROLLER_NO_PLC_ID;
                else if (result == "0202.0005") //CPU不存在密碼
                    objectCodeDownloadItem.Description = Language.COM_I_CONTROLLER_NO_PROGRAM_ID;
                else
                    objectCodeDownloadItem.Description = Language.COM_DOWNLOAD_FAILURE;

                objectCodeDownloadItem.SetStatus(DownloadStatus.Failure);
            }
        }

        /// <summary>
        /// Only the code shared with the object-code handler gets a specific message; every other
        /// failure text gets the generic one.
        /// </summary>
        private void OnProgressPasswordChangeEvent(string result, ResultStatus status)
        {
            PelreLin.DranoVel.Product.Function.DownloadItem synchronizeProjectAndPlcPasswordDownloadItem = _synchronizeProjectAndPlcPasswordDownloadItem;
            if (synchronizeProjectAndPlcPasswordDownloadItem == null)
                return;

            if (status == ResultStatus.Success)
            {
                synchronizeProjectAndPlcPasswordDownloadItem.SetStatus(DownloadStatus.Success);
            }
            else
            {
                if (result == "0200.0006")
                {
                    synchronizeProjectAndPlcPasswordDownloadItem.Description = Language.COM_E_CONTROLLER_PLC_PWD_INCONSISTENT;
                    synchronizeProjectAndPlcPasswordDownloadItem.SetStatus(DownloadStatus.Failure);
                }
                else
                {
                    synchronizeProjectAndPlcPasswordDownloadItem.Description = Language.COM_DOWNLOAD_FAILURE;
                    synchronizeProjectAndPlcPasswordDownloadItem.SetStatus(DownloadStatus.Failure);
                }
            }
        }

        /// <summary>
        /// Memory writing fills 0 to 90 percent: count 45 of total 100 gives (int)(90 × 0.45) = 40.
        /// </summary>
        private void OnProgressProgramByteCodeWriteToMemEvent(ProgressStatus arg1, int count, int total)
        {
            PelreLin.DranoVel.Product.Function.DownloadItem objectCodeDownloadItem = _objectCodeDownloadItem;
            if (objectCodeDownloadItem == null)
                return;

            objectCodeDownloadItem.SetStatus((int)(90 * (double)count / total));
        }

        /// <summary>
        /// Flash writing fills the last 10 percent on top of 90: count 50 of total 100 gives 90 +
        /// (int)5.0 = 95.
        /// </summary>
        private void OnProgressProgramByteCodeWriteToFlashEvent(ProgressStatus arg1, int count, int total)
        {
            PelreLin.DranoVel.Product.Function.DownloadItem objectCodeDownloadItem = _objectCodeDownloadItem;
            if (objectCodeDownloadItem == null)
                return;

            objectCodeDownloadItem.SetStatus(90 + (int)(10 * (double)count / total));
        }

        /// <summary>
        /// Safe to call more than once; children are disposed before the root, and the root's
        /// handler is removed before it is disposed.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed)
                return;

            if (_eCamDownloadItem != null)
            {
                this._eCamDownloadItem.Dispose(); _eCamDownloadItem = null;
            }
            if (_synchronizeProjectAndPlcPasswordDownloadItem != null)
            {
                this._synchronizeProjectAndPlcPasswordDownloadItem.Dispose(); this._synchronizeProjectAndPlcPasswordDownloadItem = null;
            }
            if (_objectCodeDownloadItem != null)
            {
                this._objectCodeDownloadItem.Dispose(); this._objectCodeDownloadItem = null;
            }
            if (downloadItem != null)
            {
                this.downloadItem.PropertyChanged -= DownloadItem_PropertyChanged;
                this.downloadItem.Dispose(); this.downloadItem = null;
            }

            _isDisposed = true;
        }

        /// <summary>
        /// Completes with true only when the stop event reports Success, or false on cancellation;
        /// callers in this class ignore the value and only wait for completion.
        /// </summary>
        private async Task StopCommunicationAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            var tcs = new TaskCompletionSource<bool>();
            Action<string, ResultStatus> onFinished = (_, resultStatus) =>
            {
                tcs.TrySetResult(resultStatus == ResultStatus.Success);
            };
            using (cancellationToken.Register(() =>
            {
                tcs.TrySetResult(false);
            }))
            {
                this.communicationProcessMgr.OnStopAllCommunicationFunction += onFinished;
                try
                {
                    this.communicationProcessMgr.ExeStopAllCommunicationFunction();
                    await tcs.Task;
                }
                finally
                {
                    this.communicationProcessMgr.OnStopAllCommunicationFunction -= onFinished;
                }
            }
        }

        /// <summary>
        /// Returns the CPU status and result reported by the stop event, or UNKNOWN with Failure
        /// when cancelled.
        /// </summary>
        private async Task<(CPUStatus cpuStatus, ResultStatus resultStatus)> StopAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            var tcs = new TaskCompletionSource<(CPUStatus cpuStatus, ResultStatus resultStatus)>();
            Action<CPUStatus, ResultStatus> onFinished = (CPUStatus cpuStatus, ResultStatus resultStatus) =>
            {
                tcs.TrySetResult((cpuStatus, resultStatus));
            };
            using (cancellationToken.Register(() =>
            {
                tcs.TrySetResult((CPUStatus.UNKNOWN, ResultStatus.Failure));
            }))
            {
                this.communicationProcessMgr.OnFinishSetPLCStopEvent += onFinished;
                try
                {
                    this.communicationProcessMgr.ExeControllerStop();
                    await tcs.Task;
                    return tcs.Task.Result;
                }
                finally
                {
                    this.communicationProcessMgr.OnFinishSetPLCStopEvent -= onFinished;
                }
            }
        }

    }
}
