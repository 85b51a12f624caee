/*
 * Runs a controller's data exchange table upload and reports CANopen download outcomes into the
 * output error list. UploadDeviceEventForProjectUploadAsync finds or creates the device's entry in
 * NetworkNodeMappedInfoDict, marks its upload item as uploading, awaits UploadDeviceEventAsync,
 * then sets success or failure from IsAllResultsSuccess and clears the entry.
 * UploadDeviceEventAsync turns two event-driven operations on the device's CommunicationProcessMgr
 * into awaits through TaskCompletionSource: first the controller table upload, then a CANopen
 * upload only when CheckActivateCANopenTable found an active CANopen table. Handlers attached only
 * while the controller upload runs answer label-mismatch prompts and turn progress counts into a
 * percentage. Shared state is the mapped dictionary plus the isCancelCommunicate and
 * LabelDifferentStillExecuteIsChecked fields.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DIAStudio.Configuration.DataExchangeTable;
using PelreLin.DranoVel.Configuration.DataExchangeTable;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.IO;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DIAStudio.Product;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DIAStudio.UIFramework;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using ResultStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus;
using ProgressStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus;

namespace PelreLin.DranoVel.Network.Configuration
{
    /// <summary>
    /// 負責處理data exchange table upload, download
    /// </summary>
    internal partial class DataExTableUploadDownloadManager
    {
        #region Others
        #region UI Operation-OperateErrorListMessageReport
        /// Get CANeopen message according to error code
        private void DisplayResult_DownloadCANopenDataExchangeTable(UploadDownloadMappedDeviceDict upDownInfo, object deviceID, string errorCode, ResultStatus resultStatus)
        {
            // A null mapping returns before anything is logged or shown, so
            // OnFinishResults_CANOpen keeps its previous value.
            if (upDownInfo == null)
            {
                return;
            }

            // The Failure and NoDataChange branches add a single "CANopen" entry to this list, but
            // the Success branch leaves it empty. The list is stored in OnFinishResults_CANOpen at
            // the end.
            List<string> CANOpenDevNames = new List<string>();
            string caption = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
            string errMessage = string.Empty;

            if (resultStatus == ResultStatus.Success)
            {
                //update mapped upDownInfo status.
                NetworkNodeMappedInfoDict[deviceID.ToString()].DownloadItem.SetStatus((int)100);

                // Type starts as Message. An empty error code gives the success text, and
                // "0200.0017" gives a Warning with the slave-mode text. Any other code keeps the
                // Message type with an empty message string.
                var type = ErrorListItemType.Message;
                if (string.IsNullOrEmpty(errorCode))
                {
                    type = ErrorListItemType.Message;
                    errMessage = UIFrameworkManager.LanguageManager.GetString("NWC_CANopen_DOWNLOAD_SUCCESSFUL");

                }
                else if (errorCode == "0200.0017")
                {
                    type = ErrorListItemType.Warning;
                    errMessage = UIFrameworkManager.LanguageManager.GetString("NWC_CANopen_SLAVE_MODE_NOT_SUPPORT_DOWNLOAD");
                }

                this.ErrorListManager.AddItem(ErrorListType.Output, type, errMessage, caption, upDownInfo.ProjectDevice.Name, string.Empty);
            }
            else if (resultStatus == ResultStatus.Failure)
            {
                // Each known failure code maps to a localized text. "0200.0018" and any unmatched
                // code both give the unknown-error text. The chosen text is appended to the
                // download-failed prefix, and the raw code is passed as the item's last argument.
                if (errorCode == "0200.0007")
                {
                    errMessage = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL");
                }
                else if (errorCode == "0200.0018")
                {
                    errMessage = UIFrameworkManager.LanguageManager.GetString("COM_E_UNKNOWN_ERROR");
                }
                else if (errorCode == "0200.0019")
                {
                    errMessage = UIFrameworkManager.LanguageManager.GetString("COM_E_NO_RESPONSE");
                }
                else if (errorCode == "0200.0012")
                {
                    errMessage = UIFrameworkManager.LanguageManager.GetString("COM_E_DEBUG_INVALID_RESPONSE");
                }
                else if (errorCode == "0200.0093")//Simulator is not support upload/download DataExchange Table
                {
                    errMessage = UIFrameworkManager.LanguageManager.GetString("COM_E_SIMULATOR_NOT_SUPPORT_CANopen_DOWNLOADING");
                }
                else
                {
                    errMessage = UIFrameworkManager.LanguageManager.GetString("COM_E_UNKNOWN_ERROR");
                }

                CANOpenDevNames.Add("CANopen");
                this.ErrorListManager.AddItem(ErrorListType.Output, ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("NWC_CANopen_DOWNLOAD_FAILED") + errMessage, caption, upDownInfo.ProjectDevice.Name, errorCode);

            }
            else
            {
                //Status is NoDataChange 
                CANOpenDevNames.Add("CANopen");
                // Any status other than Success or Failure is reported as no data change.
                this.ErrorListManager.AddItem(ErrorListType.Output, ErrorListItemType.Message, UIFrameworkManager.LanguageManager.GetString("NWC_CANopen_DOWNLOAD_DATANOCHANGE"), caption, upDownInfo.ProjectDevice.Name, string.Empty);

            }
            // The output layout is shown after every branch, including the no-change case.
            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Output);
            // The nullable flag encodes the outcome: true for Success, false for Failure, null for
            // anything else.
            if (resultStatus == ResultStatus.Success)
            {
                upDownInfo.OnFinishResults_CANOpen = new KeyValuePair<bool?, List<string>>(true, CANOpenDevNames);    
            }
            else if (resultStatus == ResultStatus.Failure)
            {
                upDownInfo.OnFinishResults_CANOpen = new KeyValuePair<bool?, List<string>>(false, CANOpenDevNames);
            }
            else
            {
                upDownInfo.OnFinishResults_CANOpen = new KeyValuePair<bool?, List<string>>(null, CANOpenDevNames);
            }
            // Records only the status name, not the error code.
            ErrorProcessor.Record("CommunicationProcessMgr_OnFinishDownloadByCANopenEvent: " + resultStatus.ToString());
            
        }
        #endregion

        #region Controller event upload Async
        /// <summary>
        /// The UploadDeviceEvent Async
        /// </summary>
        /// <param name="selectedDeviceModel"></param>
        internal async Task UploadDeviceEventAsync(PLCDeviceBase selectedDeviceModel, UploadDownloadMappedDeviceDict mappedDeviceDict, CancellationToken cancellationToken = default(CancellationToken))
        {
            // save the network node value by mapped information
            mappedDeviceDict.ProjectDevice = selectedDeviceModel;

            //Add Valid check: Module Exist DataExTable.
            mappedDeviceDict.IsExistCommonTable = true;
            // The check returns a plain bool, so the nullable property is never null after this
            // assignment. IsExistCommonTable above is set to true unconditionally.
            bool? isExsitCANOpenTable = CheckActivateCANopenTable(mappedDeviceDict);
            mappedDeviceDict.IsExistCANOpenTable = isExsitCANOpenTable;


            //Check Whether Module Exist: 1.CANOpen FC (SOLRADEX-CO01 or SOLRADEX-COPM or CANopen Master) 
            //                            2.CPU Function Card (COP-C LIMIT 0 or 2)
            //                            3.NIO Function Card  (NIO-CA10, NIO-CAPM, NIO-CA22)
            // Show ControllerUploadDataExchangeTable
            UIFrameworkManager.LoadingDecoratorManager.Start();

            #region Controller UploadDataExchangeTable
            // The list is built from the project device. The CPU and NIO function card checks
            // below receive it by ref and may change it before it is uploaded.
            List<DataExTableInfo> DataExTabInfos = InitAllDataExchangeTableItems(mappedDeviceDict.ProjectDevice);

            // Check if there is any DataExchangeTable that can link to either CPU function card or the NIO function card
            CheckAndSetDataExchangeTableForCPUFunctionCardCase(mappedDeviceDict, ref DataExTabInfos);            
            CheckAndSetDataExchangeTableForNIOFunctionCardCase(mappedDeviceDict, ref DataExTabInfos);

            // Convert event-based upload to async/await
            var tcs = new TaskCompletionSource<bool>();
            // Cancellation only completes the awaited task with false. Nothing here tells
            // CommunicationProcessMgr to stop the upload that is already running.
            var onCancelled = cancellationToken.Register(() =>
            {
                tcs.TrySetResult(false);
            });

            // The wrapper runs the existing finish handler first, then completes the task with
            // whether the status was Success. TrySetResult means a finish arriving after
            // cancellation, or a second finish, does not throw.
            Action<string, List<DataExTableInfo>, ResultStatus> onFinished =
                (deviceId, list, resultStatus) =>
                {
                    CommunicationProcessMgr_OnFinishUploadDataExchangeTableEvent(deviceId, list, resultStatus);
                    tcs.TrySetResult(resultStatus == ResultStatus.Success);
                };

            // All handlers are attached before the upload starts, so events raised early are not
            // missed. The finish handler is kept in a local variable so the same delegate instance
            // can be removed later.
            selectedDeviceModel.CommunicationProcessMgr.OnDiffLabelNameEvent += CommunicationProcessMgr_Upload_OnDiffLabelNameEvent;
            selectedDeviceModel.CommunicationProcessMgr.GetCurrentMaxIOConnectionsEvent += CommunicationProcessMgr_GetCurrentMaxIOConnectionsEvent;
            selectedDeviceModel.CommunicationProcessMgr.OnProgressUploadDataExchangeTableEvent += CommunicationProcessMgr_OnProgressUploadDataExchangeTableEvent;
            selectedDeviceModel.CommunicationProcessMgr.OnFinishUploadDataExchangeTableEvent += onFinished;

            try
            {
                // If starting the upload throws, the finally block still detaches every handler
                // and disposes the registration.
                selectedDeviceModel.CommunicationProcessMgr.ExeControllerUploadDataExchangeTable(selectedDeviceModel.ID.ToString(), DataExTabInfos);
                // The boolean result is discarded. The method goes on to the CANopen stage whether
                // the controller upload succeeded, failed or was cancelled.
                await tcs.Task;
            }
            finally
            {
                // The registration is disposed first, then each handler is removed, so a
                // cancellation after this point cannot touch the finished task.
                onCancelled.Dispose();
                selectedDeviceModel.CommunicationProcessMgr.OnFinishUploadDataExchangeTableEvent -= onFinished;
                selectedDeviceModel.CommunicationProcessMgr.OnProgressUploadDataExchangeTableEvent -= CommunicationProcessMgr_OnProgressUploadDataExchangeTableEvent;
                selectedDeviceModel.CommunicationProcessMgr.GetCurrentMaxIOConnectionsEvent -= CommunicationProcessMgr_GetCurrentMaxIOConnectionsEvent;
                selectedDeviceModel.CommunicationProcessMgr.OnDiffLabelNameEvent -= CommunicationProcessMgr_Upload_OnDiffLabelNameEvent;
            }
            #endregion

            #region CANOpen UploadDataExchangeTable
            // The comparison is written as == true because the property is a nullable bool.
            if (mappedDeviceDict.IsExistCANOpenTable == true)
            {
                if (IsSimulator(selectedDeviceModel))
                {
                    // On a simulator the device is never contacted. The CANopen stage is reported
                    // directly as a Failure with code "0200.0093".
                    FinishCANopenUploadBySimulator(selectedDeviceModel.ID.ToString(), null, "0200.0093", ResultStatus.Failure);
                }
                else
                {
                    // CANOpen UploadDataExchangeTable
                    var canTcs = new TaskCompletionSource<bool>();
                    // This repeats the controller-stage pattern: cancellation completes the task
                    // with false, and the finish wrapper forwards to the handler before
                    // completing.
                    var onCanCancelled = cancellationToken.Register(() =>
                    {
                        canTcs.TrySetResult(false);
                    });

                    Action<string, CANopenNetwork, string, ResultStatus> onCanFinished =
                        (deviceId, network, errorCode, resultStatus) =>
                        {
                            CommunicationProcessMgr_OnFinishUploadCANopenDataExchangeTableEvent(deviceId, network, errorCode, resultStatus);
                            canTcs.TrySetResult(resultStatus == ResultStatus.Success);
                        };

                    selectedDeviceModel.CommunicationProcessMgr.OnFinishUploadByCANopenEvent += onCanFinished;

                    try
                    {
                        // The start call and the await sit inside try, so the CANopen finish
                        // handler is detached even if either one throws.
                        selectedDeviceModel.CommunicationProcessMgr.ExeUpDataExchangeTableByCANopen(selectedDeviceModel.ID.ToString());
                        await canTcs.Task;
                    }
                    finally
                    {
                        onCanCancelled.Dispose();
                        selectedDeviceModel.CommunicationProcessMgr.OnFinishUploadByCANopenEvent -= onCanFinished;
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Judges the Activate State of CANopen Table.
        /// </summary>
        /// <returns>True when the CANopen table is active, otherwise false.</returns>
        private bool CheckActivateCANopenTable(UploadDownloadMappedDeviceDict upDownMapInfo)
        {
            // Stays false unless one of the two qualifying branches below sets it.
            bool rt = false;

            // Without an "HWCONFIG" function node there is no hardware configuration to inspect,
            // so no CANopen table is assumed.
            if (!upDownMapInfo.ProjectDevice.FunctionNode.ContainsKey("HWCONFIG"))
            {
                return false;
            }

            // The device is cast to PLCDeviceBase, and its parameter setting is read as
            // PlcParameterSetting to look up parameter 615.
            PlcParameterSetting plcParam = ((PLCDeviceBase)upDownMapInfo.ProjectDevice).ParameterSetting as PlcParameterSetting;

            // The value of controller's parameter index 0615 "HostLink Setting".
            IParameterItem curItem = plcParam.GetParameterById(615.ToString(), true);
            // An empty buffered value means the setting cannot be read, so the method returns
            // false.
            if (string.IsNullOrEmpty(curItem.BufferValueText))
            {
                return false; //Cannot get right value.
            }
            string selParamValue = string.Empty;
            // If the buffered text is not a combobox key, selParamValue stays empty. Both branches
            // below then leave the result false.
            if (curItem.ComboboxItem.ContainsKey(curItem.BufferValueText))
            {
                selParamValue = curItem.ComboboxItem[curItem.BufferValueText].ToString();
            }

            // Check CANOpen Function Card
            HardwareConfiguration dp = (HardwareConfiguration)upDownMapInfo.ProjectDevice.FunctionNode["HWCONFIG"];
            // Only the main rack's main module is checked for a function card.
            IVirtualRack mainRack = dp.NW_GetVirtualRackInfo_MainRack();

            // With a card manager, the card at slot index 1 must be "AS-FCOPM" and the setting
            // must be "2" or "3". Example: "3" with "AS-FCOPM" gives true, but "3" with another
            // card gives false. Without a manager, the setting alone decides, so "2" gives true.
            if (mainRack.MainDeviceModule.FunctionCardManager != null)
            {
                //check slot 2.
                FuncCardPortInfo fcPort1 = mainRack.MainDeviceModule.FunctionCardManager.GetFCInfoBySlot(1);

                if (fcPort1 != null && fcPort1.UserSelectItem.ModuleName == "AS-FCOPM" && (selParamValue == "2" || selParamValue == "3"))
                {
                    rt = true;
                }
            }
            else //no FC
            {
                //check Parameter CANOpenMaster.
                if (selParamValue == "2" || selParamValue == "3")
                {
                    rt = true;
                }
            }

            return rt;
        }
        #endregion

        #region Event by upload
        /// <summary>
        /// Executes the upload data exchange device event.
        /// </summary>
        /// <param name="selectedDeviceModel">The selected device model.</param>
        internal async Task UploadDeviceEventForProjectUploadAsync(IDevice selectedDeviceModel, UploadItem dataExchangeTable, bool labelDifferentStillExecuteIsChecked, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Devices that are not PLCDeviceBase return silently, with no start or end log entry.
            PLCDeviceBase device = selectedDeviceModel as PLCDeviceBase;
            if (device == null)
            {
                return;
            }

            LogService.Info($"[{device.Name}] - DataExTableUploadDownloadManager.UploadDeviceEventForProjectUpload(): Started");

            // Resets the cancel flag and stores the label choice read later by the
            // label-difference handler during the upload.
            this.isCancelCommunicate = false;
            this.LabelDifferentStillExecuteIsChecked = labelDifferentStillExecuteIsChecked;

            // save the network node value by mapped information
            UploadDownloadMappedDeviceDict mappedDeviceDict;
            // An existing entry is reused, with its data-format flag reset to true. Otherwise a
            // new entry is added under the device ID string, the same key the progress handler and
            // the display method look up.
            if (NetworkNodeMappedInfoDict.TryGetValue(device.ID.ToString(), out mappedDeviceDict) == true)
            {
                mappedDeviceDict.IsAllDataExDataFormatCorrect = true;
            }
            else
            {
                mappedDeviceDict = new UploadDownloadMappedDeviceDict();
                NetworkNodeMappedInfoDict.Add(device.ID.ToString(), mappedDeviceDict);
            }

            // With no upload item, no upload happens, but the mapped entry is still cleared below.
            if (dataExchangeTable != null)
            {
                mappedDeviceDict.UploadItem = dataExchangeTable;

                // The item is marked as uploading and its description cleared before the upload
                // starts. This means a failure text left from an earlier run does not remain.
                dataExchangeTable.SetStatus(UploadStatus.Uploading);
                dataExchangeTable.Description = string.Empty;
                await UploadDeviceEventAsync(device, mappedDeviceDict, cancellationToken);
                string desc;

                // IsAllResultsSuccess reads the mapped entry and supplies the description that is
                // shown only on failure.
                if (this.IsAllResultsSuccess(out desc, mappedDeviceDict))
                {
                    dataExchangeTable.SetStatus(UploadStatus.Success);
                }
                else
                {
                    dataExchangeTable.SetStatus(UploadStatus.Failure);
                    dataExchangeTable.Description = desc;
                }
                // Stops the loading decorator that UploadDeviceEventAsync started. This line is
                // reached only through this branch and only when no exception escaped.
                UIFrameworkManager.LoadingDecoratorManager.Stop();
            }

            // Runs whether or not an upload item was given, using the same device ID key as the
            // lookup above.
            this.ClearAllMappedInfoValue(device.ID.ToString());
            LogService.Info($"[{device.Name}] - DataExTableUploadDownloadManager.UploadDeviceEventForProjectUpload(): Ended");
        }

        /// <summary>
        /// The incoming action is ignored. True always executes. False cancels without setting
        /// isCancelCommunicate. Any other value asks the user.
        /// </summary>
        private UserAction CommunicationProcessMgr_Upload_OnDiffLabelNameEvent(UserAction curAction)
        {
            UserAction response = UserAction.Execute;
            if (LabelDifferentStillExecuteIsChecked == true)
            {
                response = UserAction.Execute;
            }
            else if(LabelDifferentStillExecuteIsChecked == false)
            {
                response = UserAction.Cancel;
            }
            else
            {
                string caption1 = UIFrameworkManager.LanguageManager.GetString("HWC_PLC_LABEL_DIFFERENT");
                string caption2 = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_CONFIRM_EXECUTE");
                string variable = caption1 + "\n" + caption2 + "\n";
                string message = UIFrameworkManager.LanguageManager.GetString("BOP_Confirmation");

                // The dialog defaults to No. Answering No both cancels the action and sets
                // isCancelCommunicate.
                if (MessageBoxService.Show(variable, message, string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question,
                    ButtonType.No) == MessageBoxResult.No)
                {
                    response = UserAction.Cancel;
                    isCancelCommunicate = true;
                }
                else
                {
                    response = UserAction.Execute;
                }
            }

            return response;
        }

        private void CommunicationProcessMgr_OnProgressUploadDataExchangeTableEvent(ProgressStatus progressStatus, object deviceID, int count, int total)
        {
            // Progress for a device with no mapped entry is dropped.
            if (!this.NetworkNodeMappedInfoDict.ContainsKey(deviceID.ToString()))
            {
                return;
            }
            double percentage = 0;            
            int transactions = total;

            // One extra transaction is counted for the CANopen stage that follows. Example: count
            // 3 of total 5 with a CANopen table gives 3/6 = 50%, and without one it gives 3/5 =
            // 60%.
            if (NetworkNodeMappedInfoDict[deviceID.ToString()].IsExistCANOpenTable == true)
            {
                transactions++;
            }

            percentage = (Convert.ToDouble(count) / Convert.ToDouble(transactions)) * 100;

            // this is to make sure that the percentage does not exceed values of 0-100
            if (percentage < 0)
            {
                percentage = 0;
            }

            if (percentage > 100)
            {
                percentage = 100;
            }

            // Convert.ToInt32 rounds half to even, so 62.5 is stored as 62 and 63.5 as 64.
            NetworkNodeMappedInfoDict[deviceID.ToString()].UploadItem.SetStatus(Convert.ToInt32(percentage));
        }
        #endregion
        #endregion
    }
}
