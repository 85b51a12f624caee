/*
 * Builds and drives a device upload tree: a root programming item, an object-code child and, when
 * the e-cam service reports support, an e-cam child. InitialUploadItem runs a chain of gates: PLC
 * function enabled, device link matched, no oscilloscope capture, and PLC link matched. Each gate
 * writes its failure reason onto the root. StartUploadFromDeviceAsync checks communication, reads
 * controller information, then uploads the object code and after it the e-cam data, awaiting
 * communication-manager events through TaskCompletionSource. GetUploadItem must run first, because
 * the other public methods read the tree it builds.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.IspProgramming.Compilation.Vfd;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.Motion.Universal;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.Vfd.Function.Security;
using MessageBox = PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService;
using ProgressStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus;
using ResultStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus;

namespace PelreLin.DranoVel.Vfd.Function.Programming.UploadDownload
{
    public class UploadManager : IDisposable
    {
        private readonly IECamService _eCamService;
        /// <summary>
        /// Created only when the e-cam service reports support, so code that touches it checks
        /// IsSupported first or tolerates null.
        /// </summary>
        private UploadItem _eCamUploadItem;
        private UploadItem _objectCodeUploadItem;
        /// <summary>
        /// Root of the tree, built lazily by GetUploadItem; its Password and PlcIdPassword supply
        /// the credentials for both the object-code and e-cam uploads.
        /// </summary>
        private UploadItem uploadItem;
        private CommProcessManager communicationProcessMgr;
        private IVfdResource vfdResource;
        private Func<string> getTempFileDirPath;
        private ProgrammingProjectFunction programmingProjectFunction;
        private IspCompilationFunction ispCompilationFunction;
        private VfdSecurityManager vfdSecurityManager;

        public UploadManager(CommProcessManager communicationProcessMgr, IVfdResource vfdResource, Func<string> getTempFileDirPath, ProgrammingProjectFunction programmingProjectFunction, IspCompilationFunction ispCompilationFunction, VfdSecurityManager vfdSecurityManager, IECamService eCamService)
        {
            this.communicationProcessMgr = communicationProcessMgr;
            this.vfdResource = vfdResource;
            this.getTempFileDirPath = getTempFileDirPath;
            this.programmingProjectFunction = programmingProjectFunction;
            this.ispCompilationFunction = ispCompilationFunction;
            this.vfdSecurityManager = vfdSecurityManager;
            _eCamService = eCamService;
        }

        /// <summary>
        /// Builds the tree only when the root is null, which is before the first call or after
        /// Dispose, and otherwise returns the same root. Any child still held is disposed before it
        /// is replaced.
        /// </summary>
        public UploadItem GetUploadItem()
        {
            if (uploadItem == null)
            {
                uploadItem = new UploadItem(
                    Language.PRG_Programming,
                    description: string.Empty,
                    isSupportPassword: true,
                    key: "PRG_Programming");
                uploadItem.PasswordPageType = PasswordPageType.PWD_PAGE_NORMAL;
                uploadItem.DeviceSettingVisible = true;
                _objectCodeUploadItem?.Dispose();
                _objectCodeUploadItem = new UploadItem(
                    Language.BOP_OBJECT_CODE,
                    description: string.Empty,
                    isSupportPassword: false,
                    key: "BOP_OBJECT_CODE")
                { ParentNode = uploadItem };
                uploadItem.SetChildItem(_objectCodeUploadItem);
                if (_eCamService.IsSupported)
                {
                    _eCamUploadItem?.Dispose();
                    _eCamUploadItem = new UploadItem(
                        Language.MOT_ECAM,
                        description: string.Empty,
                        isSupportPassword: false,
                        key: "MOT_ECAM")
                    { ParentNode = uploadItem, RetainDisabled = true };
                    uploadItem.SetChildItem(_eCamUploadItem);
                }
            }
            return uploadItem;
        }

        /// <summary>
        /// Fire-and-forget wrapper: the returned task is discarded, so a caller that must observe
        /// completion or exceptions should await StartUploadFromDeviceAsync instead.
        /// </summary>
        public void StartUploadFromDevice(CancellationToken cancellationToken = default)
        {
            _ = StartUploadFromDeviceAsync(cancellationToken);
        }

        /// <summary>
        /// Runs the whole upload. It quits early if the root's check failed or no child is
        /// eligible. Otherwise it listens for unexpected communication failures while it runs,
        /// verifies the link, and either uploads or writes the verification failure onto the root.
        /// </summary>
        public async Task StartUploadFromDeviceAsync(CancellationToken cancellationToken = default)
        {
            if (uploadItem.CheckStatus == CheckStatus.Failure)
            {
                return;
            }
            // A child counts as eligible when its check did not fail, its IsSelected is not false,
            // and its status is ReadyForUpload.
            if (!uploadItem.ChildItems.Any(x =>
            {
                return x.CheckStatus != CheckStatus.Failure
                    && x.IsSelected != false
                    && x.Status == UploadStatus.ReadyForUpload;
            })) // 只有所有的子節點都被標示為不執行，才會認為不用執行
            {
                return;
            }
            uploadItem.SetStatus(UploadStatus.Uploading);
            // Attached here and removed in the outer finally, so the failure handler reacts only
            // while this upload runs and does not pile up across calls.
            this.vfdResource.Communication.UnpredictedFailOccurred += Communication_UnpredictedFailOccurred;
            try
            {
                switch (this.communicationProcessMgr.VerifyCommgrCommunication())
                {
                    case VerifyCommgrResultType.VERIFY_COMM_OK:
                        {
                            // The controller information request reports through an event; this
                            // source turns that callback into a result that can be awaited.
                            var tcs = new TaskCompletionSource<(DeviceInfomation, string, ResultStatus)>();
                            Action<DeviceInfomation, string, ResultStatus> onFinished = (information, description, status) => tcs.TrySetResult((information, description, status));
                            // If cancellation comes first, the wait ends with null information and
                            // description and the default status, which then goes through the same
                            // status check.
                            using var onCancelled = cancellationToken.Register(() => tcs.TrySetResult((null, null, default(ResultStatus))));
                            // Attached before ExeControllerInformation, so a result raised during
                            // that call still reaches the handler.
                            communicationProcessMgr.OnFinishGetControllerInformation += onFinished;
                            try
                            {
                                this.communicationProcessMgr.ExeControllerInformation();
                                await tcs.Task;
                                (DeviceInfomation, string, ResultStatus) result = tcs.Task.Result;
                                if (result.Item3 != ResultStatus.Success)
                                {
                                    // This one device error code is replaced by the localized
                                    // controller-communication-failure text before the text is
                                    // stored and shown.
                                    if (result.Item2 == "0200.0007")
                                    {
                                        result.Item2 = Language.COM_E_CONTROLLER_COMMUNICATION_FAIL;
                                    }
                                    uploadItem.Description = result.Item2;
                                    uploadItem.SetStatus(UploadStatus.Failure);
                                    MessageBox.Show(result.Item2, Language.CMS_SystemErrorInfo_Error_Message, string.Empty, MessageBoxButton.OK, MessageBoxImage.Asterisk, ButtonType.OK);
                                    return;
                                }
                                // Reached only when controller information succeeded; the return
                                // skips the failure marking after the switch.
                                await DoUploadItemAsync(uploadItem, cancellationToken);
                                return;
                            }
                            finally
                            {
                                onCancelled.Dispose();
                                communicationProcessMgr.OnFinishGetControllerInformation -= onFinished;
                            }
                        }
                    // Each non-OK result listed here sets a description and falls through to mark
                    // the root as wrong and failed. A result not listed still fails the root but
                    // keeps its previous description.
                    case VerifyCommgrResultType.Find_Device_Fail:
                        uploadItem.Description = Language.COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_FOUND;
                        break;
                    case VerifyCommgrResultType.Find_Another_Device:
                        uploadItem.Description = Language.COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_MATCHED;
                        break;
                    case VerifyCommgrResultType.Without_ConnectVM:
                        uploadItem.Description = Language.COM_E_COMMUNICATION_SETTING_NOT_CONNECTED;
                        break;
                    case VerifyCommgrResultType.Commgr_Not_Started:
                        uploadItem.Description = Language.COM_E_COMMGR_NOT_START;
                        break;
                    case VerifyCommgrResultType.Comm_Setup_Error:
                        uploadItem.Description = Language.COM_ERROR_CHECK_SETTING;
                        break;
                }
                uploadItem.IsWrongStatus = true;
                uploadItem.SetStatus(UploadStatus.Failure);
            }
            finally
            {
                vfdResource.Communication.UnpredictedFailOccurred -= Communication_UnpredictedFailOccurred;
            }
        }

        /// <summary>
        /// Subscribed only while an upload runs. It waits for all communication to stop before
        /// marking the tree failed, so the failure states are written after the stop completes.
        /// </summary>
        private async void Communication_UnpredictedFailOccurred(IDeviceCommunication obj)
        {
            await StopCommunicationAsync();
            SetUploadFailure(uploadItem);
        }
        /// <summary>
        /// Visits children before the parent. Each item whose IsSelected is not false and whose
        /// check has not already failed gets the upload-failure text and Failure status. Every
        /// visited item ends with CheckStatus Failure, so an unselected child keeps its description
        /// and status but is still checked as failed.
        /// </summary>
        private void SetUploadFailure(UploadItem item)
        {
            if (item.ChildItems.Count() > 0)
            {
                foreach (UploadItem childItem in item.ChildItems)
                {
                    SetUploadFailure(childItem);
                }
            }
            if (item.IsSelected != false &&
                item.CheckStatus != CheckStatus.Failure)
            {
                item.Description = Language.COM_UPLOAD_FAILURE;
                item.SetStatus(UploadStatus.Failure);
            }
            item.CheckStatus = CheckStatus.Failure;
        }

        /// <summary>
        /// Sends the stop request and returns at once; the task and its success flag are discarded.
        /// </summary>
        public void StopUploadFromDevice()
        {
            _ = StopCommunicationAsync();
        }

        /// <summary>
        /// Recomputes which items can be uploaded. The object-code child is first reset to failed
        /// and disabled, and the e-cam child to a cleared, unselectable state. Each gate below may
        /// then return early, leaving those reset states. Does nothing before GetUploadItem has
        /// built the tree.
        /// </summary>
        public void InitialUploadItem()
        {
            if (uploadItem == null)
            {
                return;
            }
            _objectCodeUploadItem.CheckStatus = CheckStatus.Failure;
            _objectCodeUploadItem.IsEnabled = false;
            if (_eCamService.IsSupported)
            {
                _eCamUploadItem.Description = string.Empty;
                _eCamUploadItem.RetainDisabled = true;
                _eCamUploadItem.IsEnabled = false;
                _eCamUploadItem.CanBeSelectedByParent = false;
            }
            // Order matters: each check writes its own reason onto the root, so the first failing
            // gate decides the message shown.
            if (!CheckPlcFunctionEnable(uploadItem))
            {
                return;
            }
            if (!CheckCommunicationIsConnected(uploadItem))
            {
                return;
            }
            if (CheckOscilloscopeIsCapturing(uploadItem))
            {
                return;
            }
            if (!CheckPlcCommunicationIsConnected(uploadItem))
            {
                return;
            }
            // All gates passed. The root's summary status is recomputed only after the object-code
            // child is marked successful.
            _objectCodeUploadItem.CheckStatus = CheckStatus.Success;
            _objectCodeUploadItem.IsEnabled = true;
            SetUploadItemStatus();
            if (vfdResource.Device.IsConnected)
            {
                if (_eCamService.IsSupported)
                {
                    try
                    {
                        // IsSynchronized is called only for its exceptions and its return value is
                        // ignored. Reaching the next line means the e-cam data can be offered,
                        // unselected by default.
                        _eCamService.IsSynchronized();
                        _eCamUploadItem.CheckStatus = CheckStatus.Success;
                        _eCamUploadItem.CanBeSelectedByParent = true;
                        _eCamUploadItem.IsSelected = false;
                        _eCamUploadItem.SetStatus(UploadStatus.ReadyForUpload);
                    }
                    catch (Exception ex)
                    {
                        _eCamUploadItem.Description = ex.Message;
                        if (ex is NotSupportedException)
                        {
                            _eCamUploadItem.CheckStatus = CheckStatus.None; // 沒支援的時候就隱藏，不用顯示錯誤訊息
                        }
                        else
                        {
                            // Any other exception marks the item failed, with the exception text
                            // already set as its description.
                            _eCamUploadItem.CheckStatus = CheckStatus.Failure;
                        }
                        _eCamUploadItem.IsSelected = false;
                    }
                }
            }
            else if (_eCamService.IsSupported)
            {
                // Device not connected: the e-cam item shows a communication failure and is
                // deselected.
                _eCamUploadItem.Description = Language.COM_DEVICE_COMMUNICATION_FAIL;
                _eCamUploadItem.CheckStatus = CheckStatus.Failure;
                _eCamUploadItem.IsSelected = false;
            }
        }

        /// <summary>
        /// Returns false and disables the root when the PLC communication function is off. When
        /// e-cam is supported, that child is also failed and deselected.
        /// </summary>
        private bool CheckPlcFunctionEnable(UploadItem uploadItem)
        {
            if (vfdResource.Communication.EnablePlcCommunicationFunction)
            {
                return true;
            }
            else
            {
                uploadItem.CheckStatus = CheckStatus.Failure;
                uploadItem.IsEnabled = false;
                uploadItem.Description = Language.PRG_PLEASE_CONFIRM_PLC_ENABLED;
                if (_eCamService.IsSupported)
                {
                    _eCamUploadItem.CheckStatus = CheckStatus.Failure;
                    _eCamUploadItem.IsSelected = false;
                }
                return false;
            }
        }

        private bool CheckCommunicationIsConnected(UploadItem uploadItem)
        {
            // The null-conditional chain makes a missing resource or communication object count as
            // not connected. Both a Matched verify result and a live connection are needed.
            if (vfdResource?.Communication?.LastVerifyResult == VerifyDeviceResultType.Matched
                && vfdResource.Communication.IsConnected)
            {
                return true;
            }
            uploadItem.CheckStatus = CheckStatus.Failure;
            uploadItem.IsEnabled = false;
            uploadItem.Description = Language.COM_DEVICE_COMMUNICATION_FAIL;
            return false;
        }

        private bool CheckOscilloscopeIsCapturing(UploadItem uploadItem)
        {
            // Returns true to block while capturing, the opposite sense of the other gates, which
            // return true when they pass.
            if (vfdResource.IsOscilloscopeCapturing)
            {
                uploadItem.CheckStatus = CheckStatus.Failure;
                uploadItem.IsEnabled = false;
                uploadItem.Description = Language.CMS_OSCILLOSCOPE_MSG_SamplingNoDownload;
                return true;
            }
            return false;
        }

        private bool CheckPlcCommunicationIsConnected(UploadItem uploadItem)
        {
            // Gates on the PLC link's own verify result, which is separate from the device verify
            // result checked earlier.
            if (vfdResource.Communication.LastPlcVerifyResult != VerifyDeviceResultType.Matched)
            {
                uploadItem.CheckStatus = CheckStatus.Failure;
                uploadItem.IsEnabled = false;
                uploadItem.Description = Language.COM_SETUP_VFD_PLC_CONNECTION_STATUS_FAIL;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Summarizes the children onto the root: Success when the count of Success or Normal
        /// children equals ChildItemCount, Failure when the count of failed children does,
        /// otherwise None. For example, object code Success with e-cam Failure gives None.
        /// </summary>
        private void SetUploadItemStatus()
        {
            var successItems = from item in uploadItem.ChildItems
                               where item.CheckStatus == CheckStatus.Success
                               || item.CheckStatus == CheckStatus.Normal
                               select item;
            var failItems = from item in uploadItem.ChildItems
                            where item.CheckStatus == CheckStatus.Failure
                            select item;
            if (successItems.Count() == uploadItem.ChildItemCount)
            {
                uploadItem.CheckStatus = CheckStatus.Success;
            }
            else if (failItems.Count() == uploadItem.ChildItemCount)
            {
                uploadItem.CheckStatus = CheckStatus.Failure;
            }
            else
            {
                uploadItem.CheckStatus = CheckStatus.None;
            }
        }
        /// <summary>
        /// Uploads the object code first and waits for it, then runs the e-cam upload
        /// synchronously; each step skips itself when its item is unselected or failed its check.
        /// </summary>
        private async Task DoUploadItemAsync(UploadItem item, CancellationToken cancellationToken = default)
        {
            await DoUploadObjectCodeAsync(_objectCodeUploadItem, cancellationToken);
            DoUploadECam(_eCamUploadItem, cancellationToken);
        }

        private void DoUploadECam(UploadItem item, CancellationToken cancellationToken = default)
        {
            // Skipped when the item is absent because e-cam is unsupported, when it is not
            // selected, or when its check failed.
            if (item?.IsSelected != true || item.CheckStatus == CheckStatus.Failure)
            {
                return;
            }
            if (_eCamService.IsSupported)
            {
                // The credentials come from the root item and are the same ones used for the
                // object-code upload.
                string plcId = uploadItem.PlcIdPassword;
                string plcPassword = uploadItem.Password as string;
                try
                {
                    item.SetStatus(UploadStatus.Uploading);
                    // Progress values reported by the service are cast to int and passed to
                    // SetStatus while the upload runs.
                    _eCamService.Upload(plcId, plcPassword, progress => item.SetStatus((int)progress), default);
                    item.SetStatus(UploadStatus.Success);
                }
                catch (InvalidDataException ex)
                {
                    item.Description = ex.Message;
                    item.SetStatus(UploadStatus.Failure);
                }
                catch (Exception ex)
                {
                    item.Description = ex.Message;
                    item.SetStatus(UploadStatus.Failure);
                }
            }
            else
            {
                item.Description = Language.CMS_SystemErrorInfo_NotSupport;
                item.SetStatus(UploadStatus.Failure);
            }
        }

        /// <summary>
        /// Subscribes to the progress and finish events, then starts the combined program and
        /// source upload with the root's credentials. It waits for the finish event or for
        /// cancellation and hands the result to UploadProgramEventHandler. The handlers are removed
        /// in finally, so repeated uploads do not stack them.
        /// </summary>
        private async Task DoUploadObjectCodeAsync(UploadItem item, CancellationToken cancellationToken = default)
        {
            if (item.IsSelected != true || item.CheckStatus == CheckStatus.Failure)
            {
                return;
            }

            TaskCompletionSource<(UploadResult, ResultStatus)> tcs = new TaskCompletionSource<(UploadResult, ResultStatus)>();
            Action<UploadResult, ResultStatus> onFinished = (result, status) => tcs.TrySetResult((result, status));
            using CancellationTokenRegistration onCancelled = cancellationToken.Register(() => tcs.TrySetResult((new UploadResult(), default(ResultStatus))));
            this.communicationProcessMgr.OnProgressUploadProgramByteCodeEvent += OnProgressUploadProgramByteCodeEvent;
            communicationProcessMgr.OnFinishUploadProgramEvent += onFinished;
            try
            {
                this.communicationProcessMgr.ExeUploadProgramAndSourceCode(new UploadProgOption()
                {
                    PrjPLCPWD = uploadItem.Password as string,
                    PrjPLCID = uploadItem.PlcIdPassword
                });
                await tcs.Task;
                (UploadResult, ResultStatus) result = tcs.Task.Result;
                UploadProgramEventHandler(result.Item1, result.Item2);
            }
            finally
            {
                onCancelled.Dispose();
                communicationProcessMgr.OnFinishUploadProgramEvent -= onFinished;
                this.communicationProcessMgr.OnProgressUploadProgramByteCodeEvent -= OnProgressUploadProgramByteCodeEvent;
            }
        }
        /// <summary>
        /// On success, stores the subroutine password before restoring the project from the
        /// uploaded byte code. On failure, maps known device error codes to localized descriptions
        /// and uses generic upload-failure text for any other code. Device-upload completion is
        /// signalled in both cases.
        /// </summary>
        private void UploadProgramEventHandler(UploadResult result, ResultStatus status)
        {
            if (_objectCodeUploadItem == null)
            {
                return;
            }
            if (status == ResultStatus.Success)
            {
                UploadSubroutinePassword(result.PLCSubPassword);
                UploadObjectCode(result.UploadByteCode, result.PLCSubPassword);
            }
            else
            {
                if (result.UploadLastErrorMsg == "0202.0011")
                {
                    _objectCodeUploadItem.Description = Language.COM_I_UPLOAD_PRG_NO_SOURCE_CODE;
                }
                else if (result.UploadLastErrorMsg == "0200.0004")
                {
                    _objectCodeUploadItem.Description = Language.COM_E_CONTROLLER_ID_INCONSISTENT;
                }
                else if (result.UploadLastErrorMsg == "0200.0005")
                {
                    _objectCodeUploadItem.Description = Language.COM_E_CONTROLLER_PLC_ID_INCONSISTENT;
                }
                else if (result.UploadLastErrorMsg == "0200.0006")
                {
                    _objectCodeUploadItem.Description = Language.COM_E_CONTROLLER_PLC_PWD_INCONSISTENT;
                }
                else if (result.UploadLastErrorMsg == "0202.0004")
                {
                    _objectCodeUploadItem.Description = Language.COM_I_CONTROLLER_NO_PLC_ID;
                }
                else if (result.UploadLastErrorMsg == "0202.0005")
                {
                    _objectCodeUploadItem.Description = Language.COM_I_CONTROLLER_NO_PROGRAM_ID;
                }
                else
                {
                    _objectCodeUploadItem.Description = Language.COM_UPLOAD_FAILURE;
                }
                _objectCodeUploadItem.SetStatus(UploadStatus.Failure);
            }
            programmingProjectFunction?.DeviceInfoObject?.FinidshDeviceUpload();
        }

        /// <summary>
        /// Finds the object-code child by the localized text for BOP_OBJECT_CODE and clears
        /// leftover project tasks. It then asks the compilation manager to rebuild the project, but
        /// only when that manager is a VfdCompilationManager. Another manager type or a false
        /// result marks the child failed.
        /// </summary>
        private void RestoreProjectFormExeCode(byte[] uploadExeCode, string subPassword)
        {
            var objectCodeUpload = uploadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_OBJECT_CODE"));
            programmingProjectFunction.CleanUpProjectLeftTask();
            if ((ispCompilationFunction.IspCompilationManager as VfdCompilationManager)?.RestoreProjectFormExeCode(uploadExeCode, subPassword, programmingProjectFunction.ProgrammingProject) == true)
            {
                // The uploaded byte code becomes the current execution code, and the task view is
                // refreshed, only after a successful restore.
                ispCompilationFunction.IspCompilationManager.ExecutionCode = uploadExeCode;
                programmingProjectFunction.TaskViewManager.RenewTaskView();
                objectCodeUpload.SetStatus(UploadStatus.Success);
            }
            else
            {
                objectCodeUpload.SetStatus(UploadStatus.Failure);
            }
        }

        /// <summary>
        /// Runs the restore synchronously on the UI dispatcher, since it updates the project and
        /// the task view; the calling upload path waits until it ends.
        /// </summary>
        private void UploadObjectCode(byte[] uploadExeCode, string subPassword)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                RestoreProjectFormExeCode(uploadExeCode, subPassword);
            });
        }

        /// <summary>
        /// A null or empty password means there is no subroutine; the value from the device is
        /// stored as-is either way.
        /// </summary>
        private void UploadSubroutinePassword(string subroutinePwdFromDevice)
        {
            if (string.IsNullOrEmpty(subroutinePwdFromDevice))
            {
                vfdSecurityManager.SecurityData.HasSubRoutine = false;
            }
            else
            {
                vfdSecurityManager.SecurityData.HasSubRoutine = true;
            }
            vfdSecurityManager.SecurityData.SubRoutinePassword = subroutinePwdFromDevice;
        }

        /// <summary>
        /// Converts byte counts to a percentage for the object-code item; for example, 30 of 120
        /// gives (int)(100.0*30/120) = 25. The field is read once into a local, so the null check
        /// and the use see the same item.
        /// </summary>
        private void OnProgressUploadProgramByteCodeEvent(ProgressStatus arg1, int count, int total)
        {
            UploadItem objUploadItem = _objectCodeUploadItem;
            if (objUploadItem == null)
            {
                return;
            }
            objUploadItem.SetStatus((int)(100.0 * count / total));
        }

        /// <summary>
        /// Disposes the children before the root and clears each field, so a later GetUploadItem
        /// builds a fresh tree.
        /// </summary>
        public void Dispose()
        {
            getTempFileDirPath = null;
            if (_eCamUploadItem != null)
            {
                _eCamUploadItem.Dispose();
                _eCamUploadItem = null;
            }
            if (_objectCodeUploadItem != null)
            {
                _objectCodeUploadItem.Dispose();
                _objectCodeUploadItem = null;
            }
            if (uploadItem != null)
            {
                uploadItem.Dispose();
                uploadItem = null;
            }
        }

        /// <summary>
        /// Sends the stop-all request and waits for its completion event or for cancellation. The
        /// success flag set by the handler is not returned.
        /// </summary>
        private async Task StopCommunicationAsync(CancellationToken cancellationToken = default)
        {
            var tcs = new TaskCompletionSource<bool>();
            Action<string, ResultStatus> onStopAllCommunication = (_, resultStatus) => tcs.TrySetResult(resultStatus == ResultStatus.Success);
            using var onCancelled = cancellationToken.Register(() => tcs.TrySetResult(false));
            communicationProcessMgr.OnStopAllCommunicationFunction += onStopAllCommunication;
            try
            {
                communicationProcessMgr.ExeStopAllCommunicationFunction();
                await tcs.Task;
            }
            finally
            {
                onCancelled.Dispose();
                communicationProcessMgr.OnStopAllCommunicationFunction -= onStopAllCommunication;
            }
        }
    }
}
