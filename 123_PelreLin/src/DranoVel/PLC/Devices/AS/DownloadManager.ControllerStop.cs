/*
 * Runs the controller-stop stage of a download: once the device information arrives, it uses the
 * controller's state to stop the controller first, reject the download, or start downloading the
 * items straight away. Each event-based call on communicationProcessMgr becomes an awaitable task
 * in the same way: subscribe a handler, issue the command, await a TaskCompletionSource, and
 * unsubscribe in a finally block. A cancellation token can complete that same source early. Values
 * taken from the device information (_deviceInfo, CPUModuleNo, statePriorToDownload) are kept in
 * fields so that the later download and the final run decision can use them. Failures are reported
 * by marking the device's DownloadItem, not by throwing.
 */
using Language = PelreLin.DranoVel.Localization.Resources.Language;
using System;
using System.Text;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Threading;

using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Common;
using PelreLin.DranoVel.Communication.CommProcessMgr;

using PelreLin.DranoVel.IntelliSense;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.PositionPlanTable;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Compilation;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Programming.Library;
using PelreLin.DranoVel.Programming.Monitor;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Security;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Plc.Resources;
using PelreLin.DranoVel.Project;
using ResultStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus;

namespace PelreLin.DranoVel.Plc.Devices.AS
{
    /// <summary>
    /// This class is used to obtain the device information or execute the download.
    /// </summary>
    public partial class DownloadManager : IDisposable
    {
        #region Private Methods

        private async Task StopCommunicationAsync(CancellationToken cancellationToken = default)
        {
            // The task result is true only when the stop-all callback reports Success; any other
            // status, or a cancellation, gives false.
            var tcs = new TaskCompletionSource<bool>();
            Action<string, ResultStatus> onStopAllCommunication = (_, resultStatus) =>
                tcs.TrySetResult(resultStatus == ResultStatus.Success);

            // Use CancellationToken as users are given the opportunity to cancel the current task.
            var onCancelled = cancellationToken.Register(() => tcs.TrySetResult(false));

            // The handler is attached before the command is issued, so a callback raised during
            // ExeStopAllCommunicationFunction itself is still caught.
            communicationProcessMgr.OnStopAllCommunicationFunction += onStopAllCommunication;
            try
            {
                communicationProcessMgr.ExeStopAllCommunicationFunction();

                await tcs.Task;
            }
            finally
            {
                // Releasing the registration and the handler here, on success or exception alike,
                // keeps handlers from piling up on the manager across repeated stop requests.
                onCancelled.Dispose();
                communicationProcessMgr.OnStopAllCommunicationFunction -= onStopAllCommunication;
            }
        }

        /// <summary>
        /// PrepareDownload after getcontrollerinfo
        /// </summary>
        /// <param name="status"></param>
        /// <param name="information"></param>
        /// <param name="description"></param>
        private async Task OnDownloadFinishGetControllerInformationAsync(ResultStatus status, DeviceInfomation information, string description, CancellationToken cancellationToken = default)
        {
            // Any status other than Success ends the flow here: the item is marked failed with the
            // description that came back, and nothing is stopped or downloaded.
            if (ResultStatus.Success != status)
            {
                this.device.DownloadItem.IsWrongStatus = true;
                this.device.DownloadItem.Description = description;
                this.device.DownloadItem.SetStatus(DownloadStatus.Failure);
            }
            else
            {
                // These are cached because the stop path finishes in OnFinishSetPLCStopAsync,
                // which downloads with _deviceInfo, and DoDownloadItemAsync later reads
                // statePriorToDownload to decide whether to set the controller back to RUN.
                _deviceInfo = information;
                CPUModuleNo = (ushort)information.CPUModuleNo;
                this.statePriorToDownload = information.AH_PLC_State;

                // Decision by state: Run with the run-to-stop option stops first and then
                // downloads; Stop goes straight to the label check; any state other than Run or
                // Stop is stopped first; Run without the option fails with the controller-running
                // message.
                if (information.AH_PLC_State == ControllerState.Run &&
                    this.device.DownloadItem.SetControllerStatusRunToStopIsChecked)
                {
                    await ExeControllerStopAsync(cancellationToken);
                }
                else if (information.AH_PLC_State == ControllerState.Stop)
                {
                    // When the user has chosen to go on despite differing labels, the &&
                    // short-circuits and CheckPLCLabelIsConsistent is not called at all.
                    if (!this.device.DownloadItem.LabelDifferentStillExecuteIsChecked &&
                        !this.CheckPLCLabelIsConsistent())
                    {
                        // Child items fail with an empty description, while the parent item
                        // carries the label-difference message.
                        this.device.DownloadItem.SetChildDownloadStatusToFailure(this.device.DownloadItem, string.Empty);
                        this.device.DownloadItem.SetSelfDownloadStatusToFailure(UIFrameworkManager.LanguageManager.GetString("HWC_PLC_LABEL_DIFFERENT"));
                    }
                    else
                    {
                        await DoDownloadItemAsync(this.device.DownloadItem, information, cancellationToken);
                    }
                }
                else if (information.AH_PLC_State != ControllerState.Run)
                {
                    // Here the state is neither Stop nor Run, so a stop is issued before the
                    // download, without checking the run-to-stop option.
                    await ExeControllerStopAsync(cancellationToken);
                }
                else
                {
                    // Only Run without the run-to-stop option reaches this branch.
                    this.device.DownloadItem.IsWrongStatus = true;
                    this.device.DownloadItem.Description = Language.COM_CONTROLLER_IS_RUNNING;
                    this.device.DownloadItem.SetStatus(DownloadStatus.Failure);
                }
            }
        }

        /// <summary>
        /// Perform control stop by calling communication process manager.
        /// </summary>
        private async Task ExeControllerStopAsync(CancellationToken cancellationToken = default)
        {
            //Add OnFinishSetPLCStopEvent event handler
            var tcs = new TaskCompletionSource<(CPUStatus cpuStatus, ResultStatus resultStatus)>();

            // Use CancellationToken as users are given the opportunity to cancel the current task.
            var onCancelled = cancellationToken.Register(() => tcs.TrySetResult((CPUStatus.Canceled, ResultStatus.Failure)));

            // TrySetResult is used because the callback and a cancellation may both arrive;
            // whichever comes first sets the result and the other is ignored. A cancellation
            // yields (Canceled, Failure), which sends OnFinishSetPLCStopAsync to its failure
            // branch.
            Action<CPUStatus, ResultStatus> onFinished = (cpuStatus, resultStatus) => tcs.TrySetResult((cpuStatus, resultStatus));

            communicationProcessMgr.OnFinishSetPLCStopEvent += onFinished;
            try
            {
                communicationProcessMgr.ExeControllerStop();

                var (cpuStatus, resultStatus) = await tcs.Task;

                // This runs inside the try block, so the stop handler stays subscribed for the
                // whole download; a later stop event meets an already-completed source and has no
                // effect.
                await this.OnFinishSetPLCStopAsync(cpuStatus, resultStatus, cancellationToken);
            }
            finally
            {
                onCancelled.Dispose();
                communicationProcessMgr.OnFinishSetPLCStopEvent -= onFinished;
            }
        }

        /// <summary>
        /// This event handler is used to process when the plc stop is finish.
        /// </summary>
        /// <param name="cpuStatus"></param>
        /// <param name="resultStatus"></param>
        /// 
        private async Task OnFinishSetPLCStopAsync(CPUStatus cpuStatus, ResultStatus resultStatus, CancellationToken cancellationToken = default)
        {
            // This follows the Stop branch of the information handler, but it downloads with the
            // cached _deviceInfo, because the stop callback carries no device information.
            if(ResultStatus.Success == resultStatus)
            {
                if (!this.device.DownloadItem.LabelDifferentStillExecuteIsChecked &&
                    !this.CheckPLCLabelIsConsistent())
                {
                    this.device.DownloadItem.SetChildDownloadStatusToFailure(this.device.DownloadItem, string.Empty);
                    this.device.DownloadItem.SetSelfDownloadStatusToFailure(Language.HWC_PLC_LABEL_DIFFERENT);
                }
                else
                {
                    await DoDownloadItemAsync(this.device.DownloadItem, _deviceInfo, cancellationToken);
                }
            }
            else
            {
                // Both a failure reported by the controller and a cancelled wait end here with the
                // generic download-failure message.
                this.device.DownloadItem.IsWrongStatus = true;
                this.device.DownloadItem.Description = Language.COM_DOWNLOAD_FAILURE;
                this.device.DownloadItem.SetStatus(DownloadStatus.Failure);
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// This method is used to cancel the progress of download to device.
        /// </summary>
        public void StopDownloadToDevice()
        {
            // The task is discarded, so this returns at once; because no token is passed, only the
            // stop-all callback can complete the wait.
            _ = StopCommunicationAsync();
        }

        public bool CanMachineTypeSupportOPCUATag()
        {
            return ispCompilationFunction.IspCompilationManager.CanMachineTypeSupportOPCUATag;
        }

        public bool CodeHasSRBit()
        {
            // The as cast yields null when the manager does not implement IsSupportSRBit, and
            // comparing with == true turns that null into false.
            return (ispCompilationFunction.IspCompilationManager as IsSupportSRBit)?.CodeHasSRBit == true;
        }
        /// <summary>
        /// Downloads the selected items: the initial values first (newer firmware sends them in the program header),
        /// then program and source code, configuration (parameters, hardware, data exchange), EtherCAT, position plan
        /// table, real-time calendar and the motion axis/eCam data; the password is compared once beforehand for the
        /// items that need it. Afterwards the controller is set to run when the item asks for RUN, or for the state
        /// prior to the download and the controller was running then.
        /// </summary>
        private async Task DoDownloadItemAsync(DownloadItem item, DeviceInfomation information, CancellationToken cancellationToken)
        {
            // The option is computed once from the item and passed to each step that needs the
            // password comparison, so all those steps share one result.
            PelreLin.DranoVel.Communication.CommProcessUtility.DownloadProgOption downloadProgOption = GetPLCPWDDownloadProgOption(item);
            // Each step is awaited before the next one starts, so the initial values are sent
            // before the program header they depend on on newer firmware.
            await DoDownloadInitialValueAsync(_initialValueDownloadItem, cancellationToken);
            await DoDownloadProgramAndSourceCodeAsync(item, downloadProgOption, cancellationToken);
            await DoDownloadConfigurationAsync(_configurationDownloadItem, cancellationToken);
            await DoDownloadEtherCATAsync(_etherCATDownloadItem, cancellationToken);
            await DoDownloadPositionPlanTableAsync(_positionPlanningTableDownloadItem, downloadProgOption, cancellationToken);
            await DoDownloadCalendarAsync(_realTimeCalendarDownloadItem, downloadProgOption, cancellationToken);
            // information is either the fresh data (Stop path) or the cached _deviceInfo (after a
            // stop); on both paths it is the same object stored at the information step.
            await DownloadMotionAsync(information, cancellationToken);
            // Example: PriorToDownload with statePriorToDownload Run returns the controller to
            // RUN, while PriorToDownload with Stop leaves it stopped; RUN always restarts it.
            if (item.DeviceStatusAfterDownload == DeviceStatusAfterDownload.RUN ||
                (item.DeviceStatusAfterDownload == DeviceStatusAfterDownload.PriorToDownload && statePriorToDownload == ControllerState.Run))
            {
                await SetControllerAsync(DeviceStatus.RUN, cancellationToken);
            }
        }
        #endregion
    }
}
