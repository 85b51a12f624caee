/*
 * Downloads the position-planning, OPC UA and EtherNet/IP tag tables, the communication
 * configuration and the password setting to the connected controller, and holds helpers for
 * worksheet lookup, initial-value support and disposal. The OPC UA and EtherNet/IP table downloads
 * build a byte buffer from global variable worksheets and wrap it in a new DownloadProgOption with
 * machine ID, program ID and password. They start the transfer on communicationProcessMgr and then
 * await a TaskCompletionSource that the finish event or cancellation completes. Progress and
 * finish handlers turn event data into the status and description of the matching download-item
 * field. Event handlers are attached for one call only and detached in finally blocks.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.IspProgramming.Project;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.Plc.Function.Security;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DIAStudio.Programming.Compilation;
using PelreLin.DranoVel.Programming.Compilation;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Programming.Project.Function.Eip;
using PelreLin.DranoVel.Programming.Project.Function.Opcua;
using PelreLin.DranoVel.Programming.Project.Function.TagConfiguration;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using ProgressStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus;
using ResultStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus;

namespace PelreLin.DranoVel.Plc.Devices.AS
{
    /// <summary>
    /// Download Manager
    /// </summary>
    public partial class DownloadManager : IDisposable
    {
        #region Event Handler

        /// <summary>
        /// Finish handler for the position planning table. A raised object-code warning overrides
        /// any result and forces Failure. "0202.0007" is the only result treated as success. Each
        /// other listed code picks its own description, and any unlisted code gets the generic
        /// download-failure text.
        /// </summary>
        private void DownloadPositionTableEventHandler(string result, ResultStatus status)
        {
            if (_positionPlanningTableDownloadItem == null)
            {
                return;
            }
            // The warning check runs before the result code, so a download the controller reports
            // as successful is still shown as failed while any BOP_OBJECT_CODE entry in
            // downloadWarningState is true.
            if (downloadWarningState.Where(x => x.Key == Language.BOP_OBJECT_CODE && x.Value).Count() > 0)
            {
                _positionPlanningTableDownloadItem.SetStatus(DownloadStatus.Failure);
                return;
            }
            // Success returns early and leaves the description unchanged; every other path below
            // sets a description before the shared Failure status.
            if (result == "0202.0007")
            {
                _positionPlanningTableDownloadItem.SetStatus(DownloadStatus.Success);
                return;
            }
            if (result == "0202.0003")
            {
                _positionPlanningTableDownloadItem.Description = Language.COM_I_DOWNLOAD_PPT_FAIL;
            }
            else if (result == "0202.0002")
            {
                _positionPlanningTableDownloadItem.Description = Language.COM_I_DOWNLOAD_PRG_FAIL;
            }
            else if (result == "0200.0004")
            {
                _positionPlanningTableDownloadItem.Description = Language.COM_E_CONTROLLER_ID_INCONSISTENT;
            }
            else if (result == "0200.0005")
            {
                _positionPlanningTableDownloadItem.Description = Language.COM_E_CONTROLLER_PLC_ID_INCONSISTENT;
            }
            else if (result == "0200.0006")
            {
                _positionPlanningTableDownloadItem.Description = Language.COM_E_CONTROLLER_PLC_PWD_INCONSISTENT;
            }
            else if (result == "0202.0004")
            {
                _positionPlanningTableDownloadItem.Description = Language.COM_I_CONTROLLER_NO_PLC_ID;
            }
            else if (result == "0202.0005")
            {
                _positionPlanningTableDownloadItem.Description = Language.COM_I_CONTROLLER_NO_PROGRAM_ID;
            }
            else
            {
                // Fallback for any result string not matched above, including null or empty.
                _positionPlanningTableDownloadItem.Description = Language.COM_DOWNLOAD_FAILURE;
            }
            // Reached by every non-success code, after its description has been set.
            _positionPlanningTableDownloadItem.SetStatus(DownloadStatus.Failure);
        }

        /// <summary>
        /// Turns a count/total pair into a whole percentage for the position table item. For
        /// example, count 3 of total 8 gives 37.5, which Convert.ToInt32 rounds to 38
        /// (round-half-to-even). Values of 100 or more are clamped to exactly 100.
        /// </summary>
        private void OnProgressPositionTableWriteToFlashEvent(ProgressStatus arg1, int count, int total)
        {
            if (_positionPlanningTableDownloadItem == null)
            {
                return;
            }
            // Both operands are converted to double so the division is not integer division; with
            // integers, 3/8 would give 0.
            var progress = Convert.ToDouble(count) / Convert.ToDouble(total) * 100;
            if (progress >= 100.0)
                _positionPlanningTableDownloadItem.SetStatus(100);
            else
                _positionPlanningTableDownloadItem.SetStatus(Convert.ToInt32(progress));
        }

        /// <summary>
        /// Downloads the OPC UA tag table as its own byte-code buffer. The item must pass
        /// CheckDownloadItem, be explicitly selected (IsSelected is compared to true, so null
        /// counts as not selected) and not have a failed check. Otherwise the method returns at
        /// once and nothing is sent.
        /// </summary>
        private async Task DoDownloadOpcUaTableAsync(DownloadItem downloadItem, DownloadProgOption downloadProgOption, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (!CheckDownloadItem(downloadItem) || downloadItem.IsSelected != true || downloadItem.CheckStatus == CheckStatus.Failure)
            {
                return;
            }

            // Do this to genenerate all codedata associated to Opcua
            OpcuaTagData opcuaTable = new OpcuaTagData(new IspVarTypeSizer(programmingProjectFunction.ProgrammingProject));

            // The worksheet is found by exact name through GetGlobalVarWorkSheetByName, and its
            // VariableWorkSheet is the source of the generated code data.
            GlobalVarWorkSheet tableOpcUa = GetGlobalVarWorkSheetByName("OPC UA_Tag_Table");
            opcuaTable.GenerateOpcuaCodeDataBuf(tableOpcUa.VariableWorkSheet);

            var codedatabuff = opcuaTable.CodeData;
            // A fresh option object is built so the table buffer does not replace the program byte
            // code held in the caller's downloadProgOption; only the password-check flags are
            // copied from the caller.
            var downloadProgOpt = new DownloadProgOption();
            downloadProgOpt.SetProgramByteCode(ref codedatabuff);
            // The serial number is parsed as hexadecimal into an unsigned 16-bit value and then
            // converted to a signed one. For example, "1A2B" gives 6699. Values above 7FFF make
            // Convert.ToInt16 throw OverflowException.
            downloadProgOpt.PrjMachineID = Convert.ToInt16(Convert.ToUInt16(ddf.Product.SerialNumber, 16));
            downloadProgOpt.PrjPLCID = securityManager.SecurityData.ProgramId;

            // The as-cast yields null instead of throwing when Password holds something other than
            // a string.
            downloadProgOpt.PrjPLCPWD = device.DownloadItem.Password as string;

            downloadProgOpt.CheckPrjPLCPWD = downloadProgOption.CheckPrjPLCPWD;
            downloadProgOpt.CheckPrjPLCPWDSucceeded = downloadProgOption.CheckPrjPLCPWDSucceeded;
            // The label check is on unless the user chose to continue despite a label difference.
            downloadProgOpt.CheckPLCLabel = !device.DownloadItem.LabelDifferentStillExecuteIsChecked;

            // The task's result is true only when the finish event reports ResultStatus.Success;
            // cancellation completes it with false. The await therefore never throws on cancel,
            // and the caller sees a normally completed task either way. TrySetResult keeps a late
            // finish event after cancellation from throwing.
            var tcs = new TaskCompletionSource<bool>();
            var onCancelled = cancellationToken.Register(() => tcs.TrySetResult(false));
            Action<string, ResultStatus> onFinished = (data, resultStatus) =>
            {
                OnFinishDownloadOPCUADataEvent(data, resultStatus);
                tcs.TrySetResult(resultStatus == ResultStatus.Success);
            };

            // Handlers are attached before ExeDownloadOPCUA starts, so a finish event raised while
            // the call is still running is not missed.
            communicationProcessMgr.OnProgressOPCUADataWriteToFlashEvent += OnProgressOPCUAWriteToFlashEvent;
            communicationProcessMgr.OnFinishDownloadOPCUADataEvent += onFinished;

            try
            {
                communicationProcessMgr.ExeDownloadOPCUA(downloadProgOpt);
                await tcs.Task;
            }
            finally
            {
                // Detaching in finally, even when ExeDownloadOPCUA throws, keeps later downloads
                // from calling this closure and its old TaskCompletionSource.
                onCancelled.Dispose();
                communicationProcessMgr.OnFinishDownloadOPCUADataEvent -= onFinished;
                communicationProcessMgr.OnProgressOPCUADataWriteToFlashEvent -= OnProgressOPCUAWriteToFlashEvent;
            }
        }

        /// <summary>
        /// EtherNet/IP counterpart of the OPC UA table download, with the same selection guard,
        /// option building, completion and cleanup. The buffer here is generated from two
        /// worksheets instead of one.
        /// </summary>
        private async Task DoDownloadEipTableAsync(DownloadItem downloadItem, DownloadProgOption downloadProgOption, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (!CheckDownloadItem(downloadItem) || downloadItem.IsSelected != true || downloadItem.CheckStatus == CheckStatus.Failure)
            {
                return;
            }

            // Do this to genenerate all codedata associated to EtherNet/IP
            var eipTag = new TagData(new IspVarTypeSizer(programmingProjectFunction.ProgrammingProject));

            var tableProduced = GetGlobalVarWorkSheetByName("EIP_Produced_Tag_Table");
            var tableConsumed = GetGlobalVarWorkSheetByName("EIP_Consumed_Tag_Table");
            // The consumed table is passed first and the produced table second.
            eipTag.GenerateEipCodeDataBuf(tableConsumed.VariableWorkSheet, tableProduced.VariableWorkSheet);

            var codedatabuff = eipTag.CodeData;
            var downloadProgOpt = new DownloadProgOption();
            downloadProgOpt.SetProgramByteCode(ref codedatabuff);
            downloadProgOpt.PrjMachineID = Convert.ToInt16(Convert.ToUInt16(ddf.Product.SerialNumber, 16));
            downloadProgOpt.PrjPLCID = securityManager.SecurityData.ProgramId;

            downloadProgOpt.PrjPLCPWD = device.DownloadItem.Password as string;

            downloadProgOpt.CheckPrjPLCPWD = downloadProgOption.CheckPrjPLCPWD;
            downloadProgOpt.CheckPrjPLCPWDSucceeded = downloadProgOption.CheckPrjPLCPWDSucceeded;
            downloadProgOpt.CheckPLCLabel = !device.DownloadItem.LabelDifferentStillExecuteIsChecked;


            var tcs = new TaskCompletionSource<bool>();
            var onCancelled = cancellationToken.Register(() => tcs.TrySetResult(false));
            Action<string, ResultStatus> onFinished = (data, resultStatus) =>
            {
                OnFinishDownloadEIPTagDataEvent(data, resultStatus);
                tcs.TrySetResult(resultStatus == ResultStatus.Success);
            };

            communicationProcessMgr.OnProgressEIPTagDataWriteToFlashEvent += OnProgressEIPTagDataWriteToFlashEvent;
            communicationProcessMgr.OnFinishDownloadEIPTagDataEvent += onFinished;

            try
            {
                communicationProcessMgr.ExeDownloadEIPTagData(downloadProgOpt);
                await tcs.Task;
            }
            finally
            {
                onCancelled.Dispose();
                communicationProcessMgr.OnFinishDownloadEIPTagDataEvent -= onFinished;
                communicationProcessMgr.OnProgressEIPTagDataWriteToFlashEvent -= OnProgressEIPTagDataWriteToFlashEvent;
            }

        }

        /// <summary>
        /// Finish handler for the EtherNet/IP table. As with the position table, an object-code
        /// warning forces Failure first. Here "0202.0006" is the success code. "0200.0004" gets the
        /// generic download-failure text rather than a specific message, and unlisted codes fall
        /// through to that same text.
        /// </summary>
        private void OnFinishDownloadEIPTagDataEvent(string result, ResultStatus arg2)
        {
            if (_etherNetIPTableDownloadItem == null)
            {
                return;
            }

            // The warning key is looked up through LanguageManager.GetString at each call, so the
            // comparison uses the string for the current language.
            if (downloadWarningState.Where(item => item.Key == UIFrameworkManager.LanguageManager.GetString("BOP_OBJECT_CODE") && item.Value).Count() > 0)
            {
                _etherNetIPTableDownloadItem.SetStatus(DownloadStatus.Failure);
                return;
            }

            if (string.Equals(result, "0202.0006"))
            {
                _etherNetIPTableDownloadItem.SetStatus(DownloadStatus.Success);
                return;
            }

            if (string.Equals(result, "0200.0004"))
            {
                _etherNetIPTableDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_DOWNLOAD_FAILURE");
                _etherNetIPTableDownloadItem.SetStatus(DownloadStatus.Failure);
                return;
            }
            if (string.Equals(result, "0200.0005"))
            {
                _etherNetIPTableDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_ID_INCONSISTENT");
                _etherNetIPTableDownloadItem.SetStatus(DownloadStatus.Failure);
                return;
            }
            if (string.Equals(result, "0200.0006"))
            {
                _etherNetIPTableDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_PWD_INCONSISTENT");
                _etherNetIPTableDownloadItem.SetStatus(DownloadStatus.Failure);
                return;
            }
            if (string.Equals(result, "0202.0004"))
            {
                _etherNetIPTableDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PLC_ID");
                _etherNetIPTableDownloadItem.SetStatus(DownloadStatus.Failure);
                return;
            }
            if (string.Equals(result, "0202.0005"))
            {
                _etherNetIPTableDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PROGRAM_ID");
                _etherNetIPTableDownloadItem.SetStatus(DownloadStatus.Failure);
                return;
            }
            _etherNetIPTableDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_DOWNLOAD_FAILURE");
            _etherNetIPTableDownloadItem.SetStatus(DownloadStatus.Failure);
        }

        /// <summary>
        /// Finish handler for the OPC UA table, using the same code-to-message mapping and success
        /// code "0202.0006" as the EtherNet/IP handler. It sets only _opcUaTableDownloadItem.
        /// </summary>
        private void OnFinishDownloadOPCUADataEvent(string result, ResultStatus arg2)
        {
            if (_opcUaTableDownloadItem == null)
            {
                return;
            }

            if (downloadWarningState.Where(item => item.Key == UIFrameworkManager.LanguageManager.GetString("BOP_OBJECT_CODE") && item.Value).Count() > 0)
            {
                _opcUaTableDownloadItem.SetStatus(DownloadStatus.Failure);
                return;
            }

            if (string.Equals(result, "0202.0006"))
            {
                _opcUaTableDownloadItem.SetStatus(DownloadStatus.Success);
                return;
            }

            if (string.Equals(result, "0200.0004"))
            {
                _opcUaTableDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_DOWNLOAD_FAILURE");
                _opcUaTableDownloadItem.SetStatus(DownloadStatus.Failure);
                return;
            }
            if (string.Equals(result, "0200.0005"))
            {
                _opcUaTableDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_ID_INCONSISTENT");
                _opcUaTableDownloadItem.SetStatus(DownloadStatus.Failure);
                return;
            }
            if (string.Equals(result, "0200.0006"))
            {
                _opcUaTableDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_PWD_INCONSISTENT");
                _opcUaTableDownloadItem.SetStatus(DownloadStatus.Failure);
                return;
            }
            if (string.Equals(result, "0202.0004"))
            {
                _opcUaTableDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PLC_ID");
                _opcUaTableDownloadItem.SetStatus(DownloadStatus.Failure);
                return;
            }
            if (string.Equals(result, "0202.0005"))
            {
                _opcUaTableDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PROGRAM_ID");
                _opcUaTableDownloadItem.SetStatus(DownloadStatus.Failure);
                return;
            }
            _opcUaTableDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_DOWNLOAD_FAILURE");
            _opcUaTableDownloadItem.SetStatus(DownloadStatus.Failure);
        }

        /// <summary>
        /// Progress for the EtherNet/IP table, using the same percentage arithmetic and 100 clamp
        /// as the position table handler.
        /// </summary>
        private void OnProgressEIPTagDataWriteToFlashEvent(ProgressStatus arg1, int count, int total)
        {
            if (_etherNetIPTableDownloadItem == null)
            {
                return;
            }
            var progress = Convert.ToDouble(count) / Convert.ToDouble(total) * 100;
            if (progress >= 100.0)
            {
                _etherNetIPTableDownloadItem.SetStatus(100);
            }
            else
            {
                _etherNetIPTableDownloadItem.SetStatus(Convert.ToInt32(progress));
            }

        }

        /// <summary>
        /// Progress for the OPC UA table, using the same arithmetic and 100 clamp.
        /// </summary>
        private void OnProgressOPCUAWriteToFlashEvent(ProgressStatus arg1, int count, int total)
        {
            if (_opcUaTableDownloadItem == null)
            {
                return;
            }
            var progress = Convert.ToDouble(count) / Convert.ToDouble(total) * 100;
            if (progress >= 100.0)
            {
                _opcUaTableDownloadItem.SetStatus(100);
            }
            else
            {
                _opcUaTableDownloadItem.SetStatus(Convert.ToInt32(progress));
            }

        }

        /// <summary>
        /// Starts the communication configuration step. If parameterSetting exists and its item is
        /// selected, and the configuration item has not failed, the end step is handed to
        /// parameterSetting as a callback and this method returns without calling it directly. If
        /// the configuration item has failed, children still ReadyForDownload are marked Failure,
        /// and the end step then runs directly.
        /// </summary>
        private async Task DoDownloadCommunicationConfigurationAsync(DownloadItem downloadItem, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (parameterSetting != null && parameterSetting.DownloadItem.IsSelected == true)
            {
                if (_configurationDownloadItem.Status != DownloadStatus.Failure)
                {
                    await parameterSetting.SpecifyDownloadToDeviceCommunicationSettingAsync(() => DoDownloadCommunicationConfigurationEndAsync(downloadItem, cancellationToken), cancellationToken);
                    return;
                }
                else
                {
                    // Only children still waiting are failed; children that already finished keep
                    // their status.
                    foreach (var downloadItemConfiguration in parameterSetting.DownloadItem.ChildItems.Where(x => x.Status == DownloadStatus.ReadyForDownload))
                    {
                        downloadItemConfiguration.SetStatus(DownloadStatus.Failure);
                    }
                }
            }
            // Also reached when there is no parameterSetting or its item is not selected.
            await DoDownloadCommunicationConfigurationEndAsync(downloadItem, cancellationToken);
        }

        /// <summary>
        /// After the download, checks that the connected device is the same one. On a match, and
        /// only when the item ended as Success or is still ReadyForDownload, the controller is put
        /// into the requested run state. On NotFound or NotMatched, the connection is dropped and
        /// the failure is reported in the communication error list.
        /// </summary>
        private async Task DoDownloadCommunicationConfigurationEndAsync(DownloadItem downloadItem, CancellationToken cancellationToken = default(CancellationToken))
        {
            var verifyResult = this.communication.VerifyConnectedDevice();
            switch (verifyResult)
            {
                case VerifyDeviceResultType.Matched:
                    if (downloadItem.Status == DownloadStatus.Success || downloadItem.Status == DownloadStatus.ReadyForDownload)
                    {
                        DeviceStatus state;
                        switch (downloadItem.DeviceStatusAfterDownload)
                        {
                            case DeviceStatusAfterDownload.PriorToDownload:
                                // Restores the state captured before the download: Run maps to
                                // RUN, and any other captured state maps to STOP.
                                state = statePriorToDownload == ControllerState.Run ? DeviceStatus.RUN : DeviceStatus.STOP;
                                break;
                            case DeviceStatusAfterDownload.STOP:
                                state = DeviceStatus.STOP;
                                break;
                            case DeviceStatusAfterDownload.RUN:
                                state = DeviceStatus.RUN;
                                break;
                            // An enum value added without a branch here throws rather than leaving
                            // the controller state undecided.
                            default:
                                throw new NotImplementedException(
                                    string.Format("`{0}.{1}` is not implemented.", nameof(DeviceStatusAfterDownload), downloadItem.DeviceStatusAfterDownload)
                                );
                        }
                        await SetControllerAsync(state, cancellationToken);
                    }
                    break;
                case VerifyDeviceResultType.NotFound:
                case VerifyDeviceResultType.NotMatched:
                    // Disconnect comes before the description and error entry so the user is not
                    // left connected to a device that failed verification.
                    communication.Disconnect();
                    downloadItem.Description = Language.COM_SETTING_FAILED_AFTER_DOWNLOAD;
                    UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(
                        ErrorListType.Communication,
                        ErrorListItemType.Error,
                        Language.COM_SETTING_FAILED_AFTER_DOWNLOAD,
                        Language.BOP_UPDOWNLOAD_MANAGER,
                        device.Name));
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Communication);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sends the controller password setting. Guarded like the table downloads, it marks the
        /// item Downloading and then rejects a project password shorter than 4 characters with
        /// Failure and an explanatory description. Otherwise it awaits the password-change finish
        /// event or cancellation.
        /// </summary>
        private async Task DoDownloadPasswordSettingAsync(DownloadItem downloadItem, object password, DownloadProgOption downloadProgOption, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (!CheckDownloadItem(downloadItem) || downloadItem.IsSelected != true || downloadItem.CheckStatus == CheckStatus.Failure)
            {
                return;
            }
            downloadItem.SetStatus(DownloadStatus.Downloading);
            // Count() counts the elements of ProjectPassword, so "abc" (3) fails and "abcd" (4)
            // passes.
            if (securityManager.SecurityData.ProjectPassword.Count() < 4)
            {
                downloadItem.SetStatus(DownloadStatus.Failure);

                downloadItem.Description = Language.SEC_PLC_SOFTWARE_PASSWORD_SHOULDBESET;
                return;
            }

            // Same completion pattern as the table downloads: true only for ResultStatus.Success,
            // false on cancellation.
            var tcs = new TaskCompletionSource<bool>();
            var onCancelled = cancellationToken.Register(() => tcs.TrySetResult(false));
            Action<string, ResultStatus> onFinished = (data, resultStatus) =>
            {
                OnProgressPasswordChangeEvent(data, resultStatus);
                tcs.TrySetResult(resultStatus == ResultStatus.Success);
            };

            communicationProcessMgr.OnFinishPasswordChangeEvent += onFinished;

            try
            {
                // With a project count limit, retry is enabled with the configured count;
                // otherwise retry is disabled and 0 is sent. The lock status is Unlock in both
                // branches.
                if (securityManager.SecurityData.HasProjectCountLimit)
                {
                    communicationProcessMgr.ExeControllerPasswordSetting(
                        PasswordRetry.Enable,
                        securityManager.SecurityData.ProjectPasswordcount,
                        PasswordLockStatus.Unlock,
                        password.ToString(),
                        securityManager.SecurityData.ProjectPassword,
                        downloadProgOption);
                }
                else
                {
                    communicationProcessMgr.ExeControllerPasswordSetting(
                        PasswordRetry.Disable,
                        0,
                        PasswordLockStatus.Unlock,
                        password.ToString(),
                        securityManager.SecurityData.ProjectPassword,
                        downloadProgOption);
                }
                // The finish handler was attached before ExeControllerPasswordSetting, so a finish
                // event raised during that call still completes the task.
                await tcs.Task;
            }
            finally
            {
                onCancelled.Dispose();
                communicationProcessMgr.OnFinishPasswordChangeEvent -= onFinished;
            }
        }

        #endregion

        /// <summary>
        /// Returns the first global worksheet whose name equals the given name exactly, with a
        /// case-sensitive ordinal comparison. It returns null when the project has no
        /// GlobalVarManager or no worksheet matches; with duplicate names, the earliest in the list
        /// wins.
        /// </summary>
        private GlobalVarWorkSheet GetGlobalVarWorkSheetByName(string name)
        {
            if (programmingProjectFunction.ProgrammingProject.GlobalVarManager == null)
            {
                return null;
            }
            return programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.FirstOrDefault(worksheet => worksheet.Name.Equals(name));
        }

        /// <summary>
        /// Reports whether the connected CPU accepts initial values. It returns false when no
        /// device info is known, and true for DVPES3-series or AS100-series devices regardless of
        /// version. Other devices need a CPU version at or above
        /// AS_SUPPORT_INITIAL_VALUE_AND_SR_BIT_VERSION.
        /// </summary>
        public bool CheckIsSupportInitialValue()
        {
            if(_deviceInfo == null)
            {
                return false;
            }
            // System.Version compares component by component as numbers, so "2.10" ranks above
            // "2.9"; a string that is not a valid version makes the constructor throw.
            var CpuVersion = new Version(_deviceInfo.CPUVersion);
            var SupportVersion = new Version(AS_SUPPORT_INITIAL_VALUE_AND_SR_BIT_VERSION);
            if (IsDVPES3SeriesDevice || IsAS100SeriesDevice || CpuVersion.CompareTo(SupportVersion) >= 0)
            {
                return true;
            }
            // On an unsupported version, the initial-value item (if present) gets a message naming
            // the current and required versions; an empty string fills the first format slot.
            if (_initialValueDownloadItem != null)
            {
                _initialValueDownloadItem.Description = String.Format(Language.BOP_NOT_SUPPORT_INIT_VALUE, string.Empty, CpuVersion.ToString(), SupportVersion.ToString());
            }
            return false;
        }

        /// <summary>
        /// Generates the initial-value bytes lazily: the compilation manager builds them only when
        /// it has none yet. The field then shares the manager's array, so a later regeneration
        /// there is not seen here until this runs again.
        /// </summary>
        private void GenerateInitialValues()
        {
            if (ispCompilationFunction.IspCompilationManager.InitialValueByteArray == null)
            {
                ispCompilationFunction.IspCompilationManager.GenerateDownloadInitialValueByteArray();
            }
            this.initialValueByteArray = ispCompilationFunction.IspCompilationManager.InitialValueByteArray;
        }

        #region Dispose

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Standard dispose pattern: release managed references, then skip finalization for
            // this instance.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">Dispose flag</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the first call releases anything; later calls only set the flag again.
            if (!_isDisposed)
            {
                // Removing the PropertyChanged handler drops the item's reference to this manager,
                // so the item no longer keeps the manager reachable.
                if (disposing)
                {
                    // Unsubscribe
                    _configurationDownloadItem.PropertyChanged -= ConfigurationItem_PropertyChanged;

                    // Release Reference
                    syncDataExTableInfo = null;
                    dataExchangeTableInfoList = null;
                    getTempFileDirPath = null;
                    dataExTableDownloadToDevice = null;
                    DownloadProgrammingOption = null;

                    // Dispose DownloadItem
                    if (_axisDownloadItem != null)
                    {
                        // Each item is disposed and then nulled, so no later path can dispose it a
                        // second time.
                        _axisDownloadItem.Dispose();
                        _axisDownloadItem = null;
                    }
                    if (_eCamDownloadItem != null)
                    {
                        _eCamDownloadItem.Dispose();
                        _eCamDownloadItem = null;
                    }
                }
            }
            // Set outside both conditions, so a call with disposing false also marks the object
            // disposed without releasing managed state.
            _isDisposed = true;
        }

        #endregion
    }
}
