/*
 * Reports the result of uploading a CANopen data exchange table from a PLC and keeps per-device
 * upload records that other steps read back. All methods share NetworkNodeMappedInfoDict, keyed by
 * device id, whose entry holds the project device, the upload progress item, the finish result
 * pair and a map from UploadKeyModel to the uploaded table and its slave list. SetSlaveDevicesInfo
 * fills that map, RestoreDataExchangeTable reads one entry back into a grid view model, and
 * DisplayResult_UploadCANopenDataExchangeTable may rebuild the network configuration from it and
 * writes messages to the build output list. IsDiffConfigFromDevice creates the entry, subscribes
 * to the communication manager's events, starts a device upload, blocks until a flag is set or its
 * wait runs out, then unsubscribes and deletes the entry.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.Configuration.DataExchangeTable;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Plc;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.ErrorCodeDefinition;
using PelreLin.DranoVel.Product.Device.Options;

using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.Product.Device; 
using PelreLin.DranoVel.Plc.Function.HWConfig;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
namespace PelreLin.DranoVel.Network.Configuration
{
    internal partial class DataExTableUploadDownloadManager
    {
        #region CANOpen
        /// <summary>
        /// 顯示CANOpen資料交換表上傳的最後結果
        /// </summary>
        /// <param name="uploadNetwork">上傳機種中的CANOpen設定資料</param>
        private void DisplayResult_UploadCANopenDataExchangeTable(string deviceID, CANopenNetwork uploadNetwork, string errorCode, ResultStatus result)
        {
            // Declared outside the try block so the catch block can still write the finish result
            // and device name.
            UploadDownloadMappedDeviceDict upDownInfo = null;
            // This same list object is stored in OnFinishResults_CANOpen below, so an "CANopen"
            // added after that store is still seen through the pair.
            List<string> fieldbusType = new List<string>(); 
            try
            {
                // A device with no entry returns at once: no finish result, progress update or
                // message is produced.
                if (NetworkNodeMappedInfoDict.ContainsKey(deviceID)) { upDownInfo = NetworkNodeMappedInfoDict[deviceID]; }
                else { return; }
                // Working copy handed to the recovery step; when uploadNetwork is null it is
                // passed on with no master and no slaves added.
                CANopenNetwork canopenNetwork = new CANopenNetwork();

                if (uploadNetwork != null)
                {
                    if (uploadNetwork.Master != null)
                    {
                        // The master is rebuilt as a new object with these fields copied, so the
                        // recovery step gets its own master instance rather than
                        // uploadNetwork.Master.
                        canopenNetwork.Master = new CANopenMaster()
                        {
                            DeviceId = uploadNetwork.Master.DeviceId,
                            NodeId = uploadNetwork.Master.NodeId,
                            IdentityObj = uploadNetwork.Master.IdentityObj,
                            Baudrate = uploadNetwork.Master.Baudrate,
                            SyncPeriod = uploadNetwork.Master.SyncPeriod,
                            SyncCobId = uploadNetwork.Master.SyncCobId,
                            HBProducerTime = uploadNetwork.Master.HBProducerTime,
                            CheckedHeartbeat = uploadNetwork.Master.CheckedHeartbeat,
                            Name = uploadNetwork.Master.Name
                        };
                    }
                    if (uploadNetwork.Slaves != null)
                    {
                        // AddRange copies references, so the slave objects themselves are shared
                        // with uploadNetwork.
                        canopenNetwork.Slaves.AddRange(uploadNetwork.Slaves);
                    }
                }

                // Three outcomes are handled: Success, Failure, and any other status, which is
                // reported as an unknown error.
                if (result == ResultStatus.Success)
                {
                    // True means done with nothing left to fix, false means recovery failed, and
                    // null means no recovery was attempted.
                    bool? boolResult = null;
                    // With no slaves there is nothing to restore, so this counts as success
                    // without calling the recovery step.
                    if (canopenNetwork.Slaves.Count == 0)
                    {
                        boolResult = true;
                    }
                    else if (upDownInfo.DataExchangeUploadModelData != null && upDownInfo.DataExchangeUploadModelData.Count > 0 && canopenNetwork.Slaves.Count > 0)
                    {
                        if (canopenNetwork.Slaves.Count() > 0)
                        {
                            // The flag is raised before the document is requested, then the
                            // topology document is added asynchronously on the UI thread.
                            networkTreeNodeManager.IsUploadingDataExchangeStatus = true;
                            Application.Current.Dispatcher.BeginInvoke(new Action(() => { networkTreeNodeManager.OnNWCONFIGDocAdd(); }));

                            // Polls about every 200 ms until the view exists and reports it is
                            // bound, with no upper limit; because the document is added through
                            // the dispatcher, this wait can only finish when the method runs on a
                            // thread other than the UI thread.
                            while (networkTreeNodeManager.NetworkTopologyView == null || !networkTreeNodeManager.NetworkTopologyView.IsNetworkTopologyFinishBound)
                            {
                                // A predicate that never returns true makes SpinUntil simply wait
                                // out the 200 ms.
                                SpinWait.SpinUntil(() => { return false; }, 200);
                            }
                        }

                        // Only an explicit false asks the user before replacing; null or true go
                        // straight to recovery.
                        if (LabelDifferentStillExecuteIsChecked.HasValue && LabelDifferentStillExecuteIsChecked.Value == false)
                        {
                            // SkipWhile drops only the leading devices whose id matches this
                            // device. For [self, B] one device remains and the user is asked; for
                            // [self] none remain and recovery runs at once; for [B, self] nothing
                            // is skipped and two remain.
                            if (networkTreeNodeManager.NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices.
                                SkipWhile(dev => dev.DeviceId == upDownInfo.ProjectDevice.ID.ToString()).Count() > 0)
                            {
                                string caption = UIFrameworkManager.LanguageManager.GetString("BOP_Warning");
                                // Answering No leaves boolResult null, so no result message is
                                // written.
                                if (MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("NWC_UPLOADREPLACE_MSG"), caption
                                            , string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.YesNo)
                                            == MessageBoxResult.Yes)
                                {
                                    boolResult = networkTreeNodeManager.RecoverNetworkConfigAfterCANopenUpload(deviceID, canopenNetwork, errorCode, result);
                                }
                            }
                            else
                            {
                                boolResult = networkTreeNodeManager.RecoverNetworkConfigAfterCANopenUpload(deviceID, canopenNetwork, errorCode, result);
                            }
                        }
                        else
                        {
                            boolResult = networkTreeNodeManager.RecoverNetworkConfigAfterCANopenUpload(deviceID, canopenNetwork, errorCode, result);
                        }
                        // Progress is set to 100 whatever the recovery returned.
                        NetworkNodeMappedInfoDict[deviceID.ToString()].UploadItem.SetStatus(100);
                        // Both uploading flags are cleared only when the whole
                        // manager-view-viewmodel chain exists.
                        if (networkTreeNodeManager != null && networkTreeNodeManager.NetworkTopologyView != null && networkTreeNodeManager.NetworkTopologyView.NetworkTopologyViewModel != null)
                        {
                            networkTreeNodeManager.IsUploadingDataExchangeStatus = false;
                            networkTreeNodeManager.NetworkTopologyView.NetworkTopologyViewModel.IsUploadingDataExchangeStatus = false;
                        }
                    }

                    // Stored before the messages below, so a later failure entry added to
                    // fieldbusType still shows in the stored pair.
                    upDownInfo.OnFinishResults_CANOpen = new KeyValuePair<bool?, List<string>>(boolResult, fieldbusType);

                    //檢查並回報是否有使用交換卡來切換fieldbus類型
                    if ((upDownInfo.ProjectDevice.FunctionNode["HWCONFIG"] as HardwareConfiguration).HasSwitchSelectNetwork())
                    {
                        string errMsg = UIFrameworkManager.LanguageManager.GetString("BOP_FIELDBUSTYPE_UPLOAD_CHANGE");
                        string header = UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig");

                        ErrorListManager.AddItem(ErrorListType.BuildOutput, ErrorListItemType.Warning, errMsg, header, upDownInfo.ProjectDevice.Name, string.Empty, null, null, null);
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
                    }

                    if (boolResult != null)
                    {
                        string strHeader = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                        string msg = null;
                        ErrorListItemType? type = null;
                        //boolResult == null 時表示無匯出必要性不秀訊息
                        if (boolResult == true)
                        {
                            msg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_UPLOAD_DATA_EXCHANGE_TABLE_SUCCESS");
                            type = ErrorListItemType.Info;
                        }
                        else
                        {
                            // A failed recovery lists CANopen as the fieldbus whose upload did not
                            // complete.
                            fieldbusType.Add("CANopen");

                            msg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_UPLOAD_DATA_EXCHANGE_TABLE_FAIL");
                            type = ErrorListItemType.Warning;
                        }
                        ErrorListManager.AddItem(ErrorListType.BuildOutput, type.Value, msg, strHeader, upDownInfo.ProjectDevice.Name, string.Empty, null, null, null);
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
                    }
                }
                else if (result == ResultStatus.Failure)
                {
                    // This code still runs the recovery step, passing the failure status along,
                    // and reports it as a warning carrying the error code.
                    if (errorCode == "0200.0017") //SLAVE IS NOT SUPPORT UPLOAD DATAEXCHANGE TABLE ERRORCODE
                    {
                        bool? boolResult = null;
                        boolResult = networkTreeNodeManager.RecoverNetworkConfigAfterCANopenUpload(deviceID, canopenNetwork, errorCode, result);

                        // As on the success path, progress is completed and the uploading flags
                        // are cleared before the result is stored.
                        NetworkNodeMappedInfoDict[deviceID.ToString()].UploadItem.SetStatus(100);
                        if (networkTreeNodeManager != null && networkTreeNodeManager.NetworkTopologyView != null && networkTreeNodeManager.NetworkTopologyView.NetworkTopologyViewModel != null)
                        {
                            networkTreeNodeManager.IsUploadingDataExchangeStatus = false;
                            networkTreeNodeManager.NetworkTopologyView.NetworkTopologyViewModel.IsUploadingDataExchangeStatus = false;
                        }

                        upDownInfo.OnFinishResults_CANOpen = new KeyValuePair<bool?, List<string>>(boolResult, fieldbusType);
                        // No message is written when recovery returns null.
                        if (boolResult != null)
                        {
                            string strHeader = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                            ErrorListItemType type = ErrorListItemType.Warning;
                            ErrorListManager.AddItem(ErrorListType.BuildOutput, type, UIFrameworkManager.LanguageManager.GetString("NWC_CANopen_SLAVE_MODE_NOT_SUPPORT_UPLOAD"), strHeader, upDownInfo.ProjectDevice.Name, errorCode, null, null, null);
                            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
                        }
                    }
                    else
                    {
                        // Any other failure code skips recovery, stores false, and reports an
                        // error whose text comes from the language key mapped from errorCode.
                        upDownInfo.OnFinishResults_CANOpen = new KeyValuePair<bool?, List<string>>(false, fieldbusType);

                        fieldbusType.Add("CANopen");
                        string stringHeader = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                        string info = UIFrameworkManager.LanguageManager.GetString(ErrorCodeDefinition.EC_CommonComm.GetLanguageKey(errorCode));

                        // For this code the localized text is a format string filled with a
                        // firmware version: the AS series constant, the ES3 constant, or otherwise
                        // the device's first listed firmware version.
                        if (errorCode == "0200.0083" && upDownInfo != null && upDownInfo.ProjectDevice != null && upDownInfo.ProjectDevice.DeviceDescription != null)
                        {
                            if (DeviceOption.IsAsSeries(upDownInfo.ProjectDevice.DeviceDescription.Product.ProdSeries))
                            {
                                info = string.Format(info, DATAEXCHANGE_CANOPEN_AS_FIRMWARE_VERSION);
                            }
                            else if (DeviceOption.IsDvpEs3(upDownInfo.ProjectDevice.DeviceDescription.Product.ProdSeries, upDownInfo.ProjectDevice.DeviceDescription.Product.ProdType))
                            {
                                info = string.Format(info, DATAEXCHANGE_CANOPEN_ES3_FIRMWARE_VERSION);
                            }
                            else
                            {
                                // If the version list is null or empty, the argument is null and
                                // string.Format inserts an empty string.
                                info = string.Format(info, upDownInfo.ProjectDevice.DeviceDescription.FirmwareVersionList?.FirstOrDefault());
                            }
                        }
                        else if (errorCode == "0200.0093") //SIMULATOR API
                        {
                            info = UIFrameworkManager.LanguageManager.GetString("COM_E_SIMULATOR_NOT_SUPPORT_CANopen_UPLOADING");
                        }

                        // The final text is the upload-failed prefix followed directly by the
                        // detail text.
                        string errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_CANopen_UPLOAD_FAILED") + info;

                        ErrorListManager.AddItem(ErrorListType.BuildOutput, ErrorListItemType.Error, errMsg, stringHeader, upDownInfo.ProjectDevice.Name, errorCode, null, null, null);
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
                    }
                }
                else
                {
                    // An unrecognized status stores a null result but still lists CANopen and
                    // reports an unknown error.
                    upDownInfo.OnFinishResults_CANOpen = new KeyValuePair<bool?, List<string>>(null, fieldbusType);
                    fieldbusType.Add("CANopen");
                    string stringHeader = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                    string info = UIFrameworkManager.LanguageManager.GetString("COM_E_UNKNOWN_ERROR");

                    string errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_CANopen_UPLOAD_FAILED") + info;

                    ErrorListManager.AddItem(ErrorListType.BuildOutput, ErrorListItemType.Error, errMsg, stringHeader, upDownInfo.ProjectDevice.Name, string.Empty, null, null, null);
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
                }
            }
            catch (Exception ex)
            {
                #region CATCH EXCEPTION
                // Any exception above ends here: progress is completed, a null result is stored
                // and an unknown error is reported.
                NetworkNodeMappedInfoDict[deviceID.ToString()].UploadItem.SetStatus(100);
                upDownInfo.OnFinishResults_CANOpen = new KeyValuePair<bool?, List<string>>(null, fieldbusType);
                fieldbusType.Add("CANopen");
                string stringHeader = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                string info = UIFrameworkManager.LanguageManager.GetString("COM_E_UNKNOWN_ERROR");

                string errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_CANopen_UPLOAD_FAILED") + info;

                ErrorListManager.AddItem(ErrorListType.BuildOutput, ErrorListItemType.Error, errMsg, stringHeader, upDownInfo.ProjectDevice.Name, string.Empty, null, null, null);
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.BuildOutput);
                #endregion
            }
        }
        #endregion

        #region other func
        /// <summary>
        /// 還原所需上傳的CANopen資料交換表Grid資訊
        /// </summary>
        internal void RestoreDataExchangeTable(string deviceId, UploadKeyModel uploadKeyModel, DataExchangeTableViewModel dataExVM)
        {
            // A null view model is rejected before any lookup.
            if (dataExVM == null) { throw new ArgumentNullException("dataExVM"); }

            // An unknown device, missing data or unmatched key leaves the view model untouched
            // without any error.
            if (NetworkNodeMappedInfoDict.ContainsKey(deviceId))
            {
                var upDownInfo = NetworkNodeMappedInfoDict[deviceId];
                if (upDownInfo.DataExchangeUploadModelData != null && upDownInfo.DataExchangeUploadModelData.Count > 0)
                {
                    var dict = upDownInfo.DataExchangeUploadModelData;
                    // Matching uses UploadKeyModel's == operator, so the caller's key must compare
                    // equal by that operator to the stored one.
                    var objKey = dict.Keys.FirstOrDefault(model => model == uploadKeyModel);
                    // Values can be null, as SetSlaveDevicesInfo stores null for a port with no
                    // slaves, so those entries are skipped.
                    if (objKey != null && dict[objKey] != null)
                    {
                        dataExVM.DataExRecoverUploadDataExecute(dict[objKey].DataExTableInfo);
                    }
                }
            }
        }

        private void SetSlaveDevicesInfo(string deviceID, FieldbusType fieldbusType, DataExTableInfo dataInfo)
        {
            UploadDownloadMappedDeviceDict upDownInfo = null;
            // When the device has no entry, nothing is recorded.
            if (NetworkNodeMappedInfoDict.ContainsKey(deviceID)) { upDownInfo = NetworkNodeMappedInfoDict[deviceID]; }

            if (upDownInfo != null)
            {
                // The key identifies one master port by port number, fieldbus type, CPU/NIO flag
                // and slot; the function-card flag is always false on this path.
                var topInfo = new UploadKeyModel()
                {
                    MasterPortId = dataInfo.DataExInfo.MasterPortNumber,
                    FieldbusType = fieldbusType,

                    isFunctionCardPort = false,
                    isCPUorNIO = dataInfo.IsCPUorNIO,
                    SlotNo = dataInfo.SlotNo
                };
                // The entry is added first so that the following lines can fill it through the
                // indexer.
                upDownInfo.DataExchangeUploadModelData.Add(topInfo, new UploadInfoModel());
                upDownInfo.DataExchangeUploadModelData[topInfo].DataExTableInfo = dataInfo;
                upDownInfo.DataExchangeUploadModelData[topInfo].UploadSlaveDevModels = new ObservableCollection<UploadSlaveDevModel>();
                // Each slave connection reported by the table becomes one slave model with its
                // device type, port, network info and label.
                var slavesInfo = dataInfo.DataExInfo.GetSlaveDevicesConnectionInfo();
                if (slavesInfo?.Count > 0)
                {
                    foreach (var info in slavesInfo)
                    {
                        var devModel = new UploadSlaveDevModel()
                        {
                            FieldbusType = fieldbusType,
                            SlaveQIPCode = info.RemoteDeviceType,
                            ConnectedPortId = info.PortNumber,
                            NetworkInfo = info.NetworkInfo,
                            LabelName = info.LabelName
                        };
                        // The null-conditional is a guard only; the collection was assigned just
                        // above.
                        upDownInfo.DataExchangeUploadModelData[topInfo].UploadSlaveDevModels?.Add(devModel);
                    }
                }
                else
                {
                    // A port with no slaves keeps its key but its value is replaced by null,
                    // dropping the model just built; such keys still count toward
                    // DataExchangeUploadModelData.Count.
                    upDownInfo.DataExchangeUploadModelData[topInfo] = null;
                }
            }
        }

        /// <summary>
        /// 是否有和硬體的DataEx設定不同
        /// </summary>
        internal void IsDiffConfigFromDevice(NetworkNodeInfo selectedDeviceModel, OnlineCheckInfo onlineCheckInfo)
        {
            // Kept on the instance so the event handlers can reach it during the upload below.
            this.onlineCheckInfo = onlineCheckInfo;

            // Creates the entry if needed, so the following check always succeeds.
            if (!NetworkNodeMappedInfoDict.ContainsKey(selectedDeviceModel.DeviceId))
            {
                NetworkNodeMappedInfoDict.Add(selectedDeviceModel.DeviceId, new UploadDownloadMappedDeviceDict());
            }

            if (NetworkNodeMappedInfoDict.ContainsKey(selectedDeviceModel.DeviceId))
            {
                var upDownInfo = NetworkNodeMappedInfoDict[selectedDeviceModel.DeviceId];

                // The device comes from whatever handles GetDeviceByIdEvent and is then used as a
                // PLCDeviceBase for its communication manager.
                upDownInfo.ProjectDevice = this.GetDeviceByIdEvent?.Invoke(selectedDeviceModel.DeviceId);
                (upDownInfo.ProjectDevice as PLCDeviceBase).CommunicationProcessMgr.GetCurrentMaxIOConnectionsEvent +=
                    CommunicationProcessMgr_GetCurrentMaxIOConnectionsEvent;

                (upDownInfo.ProjectDevice as PLCDeviceBase).CommunicationProcessMgr.OnFinishUploadDataExchangeTableEvent +=
                    CommunicationProcessMgr_OnFinishUploadDataExchangeTableEvent_ForCompare;

                // Collects the device's tables, then lets the CPU and NIO function card checks
                // adjust or replace the list through ref before it is sent.
                List<DataExTableInfo> allInfo = InitAllDataExchangeTableItems(upDownInfo.ProjectDevice);
                CheckAndSetDataExchangeTableForCPUFunctionCardCase(upDownInfo, ref allInfo);
                CheckAndSetDataExchangeTableForNIOFunctionCardCase(upDownInfo, ref allInfo);

                // Cleared before starting; the loop below waits for it to become true.
                isUploadForCompareCheckFinished = false;
                (upDownInfo.ProjectDevice as PLCDeviceBase).CommunicationProcessMgr.
                    ExeControllerUploadDataExchangeTable(selectedDeviceModel.DeviceId, allInfo);

                // ?? binds tighter than ?:, so this reads as (EnableBypass ?? false) ? bypass
                // timeout : general timeout, and any null along the chain selects the general
                // timeout.
                int loop = (upDownInfo.ProjectDevice as PLCDeviceBase)?.Communication?.Setup?.CommgrSetup?.SetupData?.EnableBypass ?? false ? BYPASS_MODE_CONN_TIMEOUT : GENERAL_MODE_CONN_TIMEOUT;
                // Each pass waits at most 1000 ms, so loop is the wait limit in roughly one-second
                // steps; it ends early once the flag is set, and otherwise stops after the last
                // pass with no error.
                for (int i = 0; !isUploadForCompareCheckFinished && i < loop; ++i)
                {
                    SpinWait.SpinUntil(() => { return isUploadForCompareCheckFinished; }, 1000); //SpinWait(Milliseconds)
                }

                (upDownInfo.ProjectDevice as PLCDeviceBase).CommunicationProcessMgr.GetCurrentMaxIOConnectionsEvent -=
                    CommunicationProcessMgr_GetCurrentMaxIOConnectionsEvent;
                (upDownInfo.ProjectDevice as PLCDeviceBase).CommunicationProcessMgr.OnFinishUploadDataExchangeTableEvent -=
                    CommunicationProcessMgr_OnFinishUploadDataExchangeTableEvent_ForCompare;
            }

            // The entry is always removed at the end, so whatever the handlers stored in it has to
            // be used during the wait above.
            if (NetworkNodeMappedInfoDict.ContainsKey(selectedDeviceModel.DeviceId))
            {
                NetworkNodeMappedInfoDict.Remove(selectedDeviceModel.DeviceId);
            }
        }
        #endregion
    }
}
