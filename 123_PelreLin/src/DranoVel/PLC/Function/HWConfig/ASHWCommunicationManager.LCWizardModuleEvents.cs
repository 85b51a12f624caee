/*
 * Serves load-cell wizard requests for hardware-configuration modules: downloading module
 * settings, uploading parameter ranges, writing user commands and switching online monitoring.
 * Each handler takes the wizard's communication data and picks a communication process manager.
 * For local and Modbus remote racks this is the controller's own manager; for EtherNet/IP it is a
 * per-RTU connection. The handler then checks that the connected device matches, starts the
 * operation and waits on _pauseEvent for up to a minute. Results go back in the caller's own data
 * object, which is also stored in the shared lcEventResultData or lcEventResultDataList fields. A
 * separate helper spreads a parent parameter's bits across its numbered child parameters.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.LCWizard;
using PelreLin.DranoVel.LCWizard.Interface;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.Plc.Devices;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PelreLin.DranoVel.Plc.Function.HWConfig
{
    internal partial class ASHWCommunicationManager : HWCommunicationManager
    {
        /// <summary>
        /// Closes the blocker of every load-cell module the wizard reports and downloads the whole
        /// module setting to the controller. EtherNet/IP RTUs also get their parameter table.
        /// Returns the same object it was given, with match, message and success flags filled in;
        /// returns null when the input is null.
        /// </summary>
        private ILCCommDataInfo Event_LCWizard_ModuleDownload(ILCCommDataInfo lcCommDataInfo)
        {
            // The shared result field is cleared first, so a null input leaves it null and no
            // earlier result is returned.
            lcEventResultData = null;
            string commResultMsg = string.Empty;

            if (lcCommDataInfo != null)
            {
                // Matching and the module-setting download always use the controller's own
                // manager, even when the requested module sits on a remote rack.
                CommProcessManager commProcessMgr = PlcResource.Communication.ProcessManager;

                // The result is the caller's object itself, so every flag and message set below is
                // visible to the caller through its own reference.
                lcEventResultData = lcCommDataInfo;
                // IsDeviceConnectedMatch is called before the null check on the manager. Its
                // message is appended to CommMsg, not assigned.
                lcEventResultData.IsControllerMatched = IsDeviceConnectedMatch(commProcessMgr, out commResultMsg);
                lcEventResultData.CommMsg += commResultMsg;

                if (commProcessMgr != null)
                {
                    if (lcEventResultData?.IsControllerMatched == true)
                    {
                        // This protocol-format copy of the virtual rack list is filled in below.
                        // Each found module gets a LoadCellDataInfo before the copy is downloaded
                        // at the end.
                        var moduleSettingDataInfo = ConvVirtualRackListToProtocolFormat(ModuleSettingManager.VirtualRackList);
                        var lcCommDataInfoList = new List<KeyValuePair<object, ILCCommDataInfo>>();
                        // Null means no load-cell models, and the loops are skipped. The module
                        // setting is still downloaded below.
                        var lcModelInfoList = this.HWModuleManager.LCModule_DownloadModelPreProcess();
                        if (lcModelInfoList != null)
                            foreach (var lcModelInfo in lcModelInfoList)
                            {
                                var lcCommDataInfoModel = lcModelInfo.LCResource.LCCommunication.CurrentLCCommDataInfo;
                                // BID is zero-based while the protocol rack numbers start at 1, so
                                // BID 0 becomes rack 1, the local rack.
                                int modelRackNo = lcModelInfo.LCResource.LCModuleInfo.BID + 1;
                                int modelSlotNo = lcModelInfo.LCResource.LCModuleInfo.SID;

                                // Local modules are handled at once through the controller. Remote
                                // modules are only queued here and processed in the second loop by
                                // fieldbus type.
                                if (modelRackNo == 1) //LocalRack
                                {
                                    // Only CPU-side module entries with the same rack and slot
                                    // qualify. If none match, the model is skipped silently.
                                    var lcDeviceInfo = moduleSettingDataInfo.CPUModuleList.FirstOrDefault(x => x.RackNo == modelRackNo && x.SlotNo == modelSlotNo);
                                    if (lcDeviceInfo != null)
                                    {
                                        lcDeviceInfo.LoadCellDataInfo = new LCModuleDataInfo(lcCommDataInfoModel.SerialNumber, lcCommDataInfoModel.SerialNumAddress, lcCommDataInfoModel.FWVerAddress, modelRackNo, modelSlotNo);
                                        // The blocker key and value come from the requested
                                        // module's data (lcCommDataInfo), not from this model.
                                        // Every module gets the same blocker settings.
                                        lcDeviceInfo.LoadCellDataInfo.SetBlockerInfo((ushort)lcCommDataInfo.BlockerFlagInfo.Key, (int)lcCommDataInfo.BlockerFlagInfo.Value);
                                        // A synchronous call: the loop waits for the blocker-close
                                        // result before moving to the next model.
                                        var result = commProcessMgr.ExeSyncSetLoadCellBlockerClose(lcDeviceInfo.LoadCellDataInfo);
                                        // A failure on any other module is ignored and the loop
                                        // goes on. Only the module the wizard asked about can
                                        // abort the download.
                                        if (result.ResultStatus != ResultStatus.Success)
                                        {
                                            // The wizard's RackNo is compared with the zero-based
                                            // BID, not with modelRackNo. For the local rack,
                                            // RackNo 0 therefore means BID 0.
                                            if (lcCommDataInfo.RackNo == lcModelInfo.LCResource.LCModuleInfo.BID && lcCommDataInfo.SlotNo == lcModelInfo.LCResource.LCModuleInfo.SID)
                                            {
                                                lcEventResultData.IsSucsessful = false;
                                                lcEventResultData.CommMsg += result.ErrorMessage;
                                                return lcEventResultData;
                                            }
                                        }
                                    }
                                }
                                else //RemoteRack
                                {
                                    // Finds the first RTU group that holds a module at this rack
                                    // and slot; the next line then picks that module out of the
                                    // group.
                                    var remoteDeviceInfo = moduleSettingDataInfo.RTUGroupList.FirstOrDefault(x => x.RTUModuleList.FirstOrDefault(y => y.RackNo == modelRackNo && y.SlotNo == modelSlotNo) != null);
                                    if (remoteDeviceInfo != null)
                                    {
                                        var lcDeviceInfo = remoteDeviceInfo.RTUModuleList.FirstOrDefault(x => x.RackNo == modelRackNo && x.SlotNo == modelSlotNo);
                                        if (lcDeviceInfo != null)
                                        {
                                            // Unlike the local branch, the rack number stored here
                                            // is the model's own RackNo from its communication
                                            // data, not modelRackNo.
                                            lcDeviceInfo.LoadCellDataInfo = new LCModuleDataInfo(lcCommDataInfoModel.SerialNumber, lcCommDataInfoModel.SerialNumAddress, lcCommDataInfoModel.FWVerAddress, lcCommDataInfoModel.RackNo, modelSlotNo);
                                            lcDeviceInfo.LoadCellDataInfo.SetBlockerInfo((ushort)lcCommDataInfo.BlockerFlagInfo.Key, (int)lcCommDataInfo.BlockerFlagInfo.Value);

                                            var scmID = lcModelInfo.LCResource.LCModuleInfo.ScmModuleID;

                                            // Each queued pair keys the model's communication data
                                            // by ScmModuleID. That ID is later used to find the
                                            // RTU that carries the module.
                                            lcCommDataInfoList.Add(new KeyValuePair<object, ILCCommDataInfo>(scmID, lcCommDataInfoModel));
                                        }
                                    }
                                }

                            }
                        // Second pass over the remote modules. Blocker setting here depends on
                        // each module's RTU fieldbus type, and fieldbus types other than
                        // EtherNet/IP and Modbus are skipped.
                        if (lcCommDataInfoList?.Count > 0)
                        {
                            foreach (var infoItem in lcCommDataInfoList)
                            {
                                object scmModelID = (object)infoItem.Key;
                                ILCCommDataInfo lcItemCommDataInfo = (ILCCommDataInfo)infoItem.Value;

                                ushort serialNumber = lcItemCommDataInfo.SerialNumber;
                                uint serialNumAddress = lcItemCommDataInfo.SerialNumAddress;
                                uint fwVerAddress = lcItemCommDataInfo.FWVerAddress;
                                int modelRackNo = 0;
                                int modelSlotNo = lcItemCommDataInfo.SlotNo;


                                // The fieldbus type is read from the instance found by the item's
                                // ModuleID. The RTU itself is found further down by the queued
                                // scmModelID.
                                var scmInstance = GetASModuleInstanceByModuleID(lcItemCommDataInfo.ModuleID);
                                if (scmInstance.RTUFieldbusType == FieldbusType.EtherNetIP)
                                {
                                    // Over EtherNet/IP the RTU's own manager is addressed, and its
                                    // rack numbering starts at 0.
                                    modelRackNo = 0;
                                    #region 透過EIP RTU 做online下載Download LoadCell Module至RTU上
                                    Get_EIP_RTU_InfoByModuleID(scmModelID, out ASModule scmRTU_Instance, out IVirtualRack rtuRack, out string RTU_IP, out string RTU_COMM_IP);
                                    // With no communication instance or an empty communication IP,
                                    // nothing is done for this module, not even an error-list
                                    // entry.
                                    if (scmRTU_Instance?.scmCommunicationInstance != null && !string.IsNullOrEmpty(RTU_COMM_IP))
                                    {
                                        if (!scmRTU_Instance.scmCommunicationInstance.IsConnected)
                                        {
                                            scmRTU_Instance.scmCommunicationInstance.SetIpAddress((string)RTU_COMM_IP); //設定連線IP
                                            scmRTU_Instance.scmCommunicationInstance.Connect();
                                        }

                                        if (scmRTU_Instance.scmCommunicationInstance.IsConnected) //檢查是否有連線(是否可作連線)
                                        {
                                            var scmRTU_CommProcessMgr = scmRTU_Instance.scmCommunicationInstance.ProcessManager; //取得EthernetIPManager的CommProcessManager
                                                                                                                                 //因存在於LoadCellModuel內部Table中RackNo即為RTU本身，需將Download Table的參數，存取在RTU Instance上
                                            if (lcCommDataInfo.RackNo == lcItemCommDataInfo.RackNo && lcCommDataInfo.SlotNo == lcItemCommDataInfo.SlotNo)
                                            {
                                                // The RTU parameter table is downloaded only for the
                                                // requested module, and before its blocker is
                                                // closed.
                                                scmRTU_Instance.ParameterSetting.SetRTU_DownloadParameterDataInfo(out ParameterDataInfo scmSettintInfo);
                                                // The TaskCompletionSource turns the
                                                // download-finished event into a bool: true only for
                                                // ResultStatus.Success.
                                                var tcs = new TaskCompletionSource<bool>();

                                                Action<object, string, ResultStatus> finishHandler = null;
                                                finishHandler = (scmID, commMsg, resultStatus) =>
                                                {
                                                    tcs.TrySetResult(resultStatus == ResultStatus.Success); // 通常情況下結果應該是成功的
                                                };
                                                // The handler is attached before the download
                                                // starts, so a finish event raised during
                                                // ExeEIPRtuDownloadParameter is not missed.
                                                scmRTU_CommProcessMgr.OnFinishEipRtuParameterDownloadEvent += finishHandler;
                                                try
                                                {
                                                    scmRTU_CommProcessMgr.ExeEIPRtuDownloadParameter(scmSettintInfo);
                                                    // Task.Result blocks this thread with no timeout
                                                    // until the finish event completes the task.
                                                    var isDownloadSuccess = tcs.Task.Result;
                                                    if (!isDownloadSuccess)
                                                    {
                                                        // A failed RTU parameter download is only logged to
                                                        // the error list. The method goes on to close the
                                                        // blocker and does not clear IsSucsessful.
                                                        HWMsg.MessageToErrorList(ErrorListItemType.Error, Language.COM_EIP_DEVICE_DOWNLOAD_ERROR + ", " + Language.HWC_MODULE_REMOTE + ": " + scmRTU_Instance.UIModuleInstane.ModuleName + " " + Language.NWC_IP + ": " + RTU_COMM_IP + System.Environment.NewLine + Language.HWC_MSG_FAIL_CONNECT_IP, Language.BOP_HWconfig, ModuleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName + " - " + rtuRack.Name);
                                                    }
                                                }
                                                finally
                                                {
                                                    // Detached in finally so this one-off handler does
                                                    // not stay on the RTU manager when the download
                                                    // throws or after it completes.
                                                    scmRTU_CommProcessMgr.OnFinishEipRtuParameterDownloadEvent -= finishHandler;
                                                }

                                            }
                                            // modelRackNo is 0 here, matching the RTU-relative
                                            // numbering used by the RTU's own manager.
                                            var lcDeviceInfo = new LCModuleDataInfo(serialNumber, serialNumAddress, fwVerAddress, modelRackNo, modelSlotNo);
                                            lcDeviceInfo.SetBlockerInfo((ushort)lcItemCommDataInfo.BlockerFlagInfo.Key, (int)lcItemCommDataInfo.BlockerFlagInfo.Value);
                                            // Unlike the Modbus branch, this call goes through the
                                            // RTU's manager rather than the controller's.
                                            var result = scmRTU_CommProcessMgr.ExeSyncSetLoadCellBlockerClose(lcDeviceInfo);

                                            if (result.ResultStatus != ResultStatus.Success)
                                            {
                                                if (lcCommDataInfo.RackNo == lcItemCommDataInfo.RackNo && lcCommDataInfo.SlotNo == lcItemCommDataInfo.SlotNo)
                                                {
                                                    lcEventResultData.IsSucsessful = false;
                                                    lcEventResultData.CommMsg += result.ErrorMessage;
                                                    return lcEventResultData;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // When the RTU cannot be reached, only the requested
                                            // module logs an error. The loop goes on and the
                                            // download is not marked failed.
                                            if (lcCommDataInfo.RackNo == lcItemCommDataInfo.RackNo && lcCommDataInfo.SlotNo == lcItemCommDataInfo.SlotNo)
                                            {
                                                string resultStr = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_REMOTE") + ": " + scmRTU_Instance.UIModuleInstane.ModuleName + "  " + PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("NWC_IP") + ": " + RTU_COMM_IP + "\r\n";
                                                resultStr += PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("HWC_MSG_FAIL_CONNECT_IP");
                                                HWMsg.MessageToErrorList(ErrorListItemType.Error,
                                                                          resultStr,
                                                                          UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"),
                                                                          ModuleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName + " - " + rtuRack.Name);
                                            }
                                        }
                                    }
                                    #endregion
                                }
                                else if (scmInstance.RTUFieldbusType == FieldbusType.Modbus)
                                {
                                    // Modbus RTUs are reached through the controller, which
                                    // numbers racks from 1. For example, an RTU on wizard rack 2
                                    // becomes rack 3.
                                    modelRackNo = lcItemCommDataInfo.RackNo + 1;

                                    var lcDeviceInfo = new LCModuleDataInfo(serialNumber, serialNumAddress, fwVerAddress, modelRackNo, modelSlotNo);
                                    lcDeviceInfo.SetBlockerInfo((ushort)lcItemCommDataInfo.BlockerFlagInfo.Key, (int)lcItemCommDataInfo.BlockerFlagInfo.Value);
                                    var result = commProcessMgr.ExeSyncSetLoadCellBlockerClose(lcDeviceInfo);
                                    if (result.ResultStatus != ResultStatus.Success)
                                    {
                                        if (lcCommDataInfo.RackNo == lcItemCommDataInfo.RackNo && lcCommDataInfo.SlotNo == lcItemCommDataInfo.SlotNo)
                                        {
                                            lcEventResultData.IsSucsessful = false;
                                            lcEventResultData.CommMsg += result.ErrorMessage;
                                            return lcEventResultData;
                                        }
                                    }
                                }
                            }
                        }
                        // Sets IsSpecificModuleSetting on the protocol data before the whole
                        // module setting is sent to the controller.
                        moduleSettingDataInfo.IsSpecificModuleSetting = true;
                        // LCWizard_DownloadResultEvent is attached here on every call and is not
                        // detached anywhere in this method.
                        commProcessMgr.OnFinishModuleSettingDownloadEvent += LCWizard_DownloadResultEvent;
                        commProcessMgr.ExeControllerDownloadModuleSetting(moduleSettingDataInfo);
                        // The wait handle is created signaled and then reset, so WaitOne below
                        // waits unless another thread sets it.
                        _pauseEvent = new ManualResetEvent(true);
                        _pauseEvent?.Reset();
                        // The wait is capped at 60,000 ms; after that the method continues whether
                        // or not the download has reported back.
                        _pauseEvent?.WaitOne(1000 * 60);

                        // This checks the requested module's fieldbus, not the modules handled in
                        // the loops.
                        var lcModuleInstance = GetASModuleInstanceByModuleID(lcCommDataInfo.ModuleID);

                        if (lcModuleInstance != null && lcModuleInstance.RTUFieldbusType == FieldbusType.EtherNetIP)
                        {
                            // The data-exchange table is sent only for EtherNet/IP RTU modules.
                            // The extra wait follows only when that send returns true.
                            if (PlcResource.Device is PLCDeviceBase plcDevice && plcDevice.DataExTableDownloadToDevice_EIP())
                            {
                                // The predicate always returns false, so SpinUntil just waits the
                                // full 3,000 ms after the table download.
                                SpinWait.SpinUntil(() =>
                                {
                                    return false;
                                }, 3000);
                            }
                        }

                    }
                }
            }

            // Also reached when the controller does not match or the manager is null. The caller
            // then gets its own object with only the match flag and message set.
            return lcEventResultData;
        }

        /// <summary>
        /// Starts or stops online monitoring of one load-cell module. The first list entry supplies
        /// the module identity and chooses the manager; the other entries add address ranges.
        /// </summary>
        private List<ILCCommDataInfo> Event_LCWizard_ModuleOnlineMonitor(bool isOnline, List<ILCCommDataInfo> lcCommDataInfoList)
        {
            // Cleared so that a null list returns null instead of the result of an earlier call.
            lcEventResultDataList = null;
            CommProcessManager commProcessMgr = null;
            string commMsg = string.Empty;

            if (lcCommDataInfoList != null)
            {
                var commRackNo = 0;
                // Every entry is assumed to describe the same module; routing, identity and result
                // flags all come from the first entry only.
                var masterLCCommDataInfo = lcCommDataInfoList.FirstOrDefault();
                GetCommProcessMgr(masterLCCommDataInfo, out commProcessMgr, out commRackNo);
                // Remembers the wizard manager of the first entry's module in a shared field for
                // use outside this method.
                currentOpenedLCWizardMgr = this.HWModuleManager.GetLCWizardManagerByModuleID(lcCommDataInfoList.FirstOrDefault()?.ModuleID);

                // The returned list is the caller's own list object, and the flags are set on its
                // first element.
                lcEventResultDataList = lcCommDataInfoList;
                lcEventResultDataList.FirstOrDefault().IsControllerMatched = IsDeviceConnectedMatch(commProcessMgr, out commMsg);
                lcEventResultDataList.FirstOrDefault().CommMsg += commMsg;

                if (commProcessMgr != null)
                {
                    if (lcEventResultDataList?.FirstOrDefault()?.IsControllerMatched == true)
                    {
                        var serialNumber = lcCommDataInfoList.FirstOrDefault().SerialNumber;
                        var serialNumAddress = lcCommDataInfoList.FirstOrDefault().SerialNumAddress;
                        var fwVerAddress = lcCommDataInfoList.FirstOrDefault().FWVerAddress;
                        var slotNo = lcCommDataInfoList.FirstOrDefault().SlotNo;
                        // commRackNo comes from GetCommProcessMgr, so the rack numbering fits the
                        // chosen manager (1 local, 0 for an EtherNet/IP RTU, wizard rack + 1 for
                        // Modbus).
                        var lcEntityDataInfo = new LCModuleDataInfo(serialNumber, serialNumAddress, fwVerAddress, commRackNo, slotNo);
                        foreach (var lcCommDataInfo in lcCommDataInfoList)
                        {
                            // One request covers all address ranges: each entry adds its
                            // StartAddress and DataLength.
                            lcEntityDataInfo.Add(lcCommDataInfo.StartAddress, lcCommDataInfo.DataLength);
                        }

                        // Only starting a monitor passes a result callback and waits up to a
                        // minute; stopping is fire-and-forget.
                        if (isOnline)
                        {
                            commProcessMgr.ExeOnlineLoadCellParameter(isOnline, lcEntityDataInfo, LCWizard_OnlineMonitorResultEvent);
                            _pauseEvent = new ManualResetEvent(true);
                            _pauseEvent?.Reset();
                            _pauseEvent?.WaitOne(1000 * 60);
                        }
                        else
                        {
                            commProcessMgr.ExeOnlineLoadCellParameter(isOnline, lcEntityDataInfo, null);
                            // Stopping is reported as successful as soon as the request is sent,
                            // without waiting for any result.
                            lcEventResultDataList.FirstOrDefault().IsSucsessful = true;
                        }
                    }
                }
            }


            return lcEventResultDataList;
        }
        /// <summary>
        /// Reads one parameter range from a load-cell module through the manager that fits its
        /// rack. It waits up to a minute for LCWizard_UploadResultEvent and returns the caller's
        /// object.
        /// </summary>
        private ILCCommDataInfo Event_LCWizard_ModuleUpload(ILCCommDataInfo lcCommDataInfo)
        {
            lcEventResultData = null;
            int commRackNo = 0;
            string commResultMsg = string.Empty;
            CommProcessManager commProcessMgr = null;

            if (lcCommDataInfo != null)
            {
                // For an EtherNet/IP module this may open the RTU connection. If the RTU cannot be
                // reached, the manager stays null and no upload happens.
                GetCommProcessMgr(lcCommDataInfo, out commProcessMgr, out commRackNo);
                lcEventResultData = lcCommDataInfo;
                lcEventResultData.IsControllerMatched = IsDeviceConnectedMatch(commProcessMgr, out commResultMsg);
                lcEventResultData.CommMsg += commResultMsg;

                if (commProcessMgr != null)
                {
                    if (lcEventResultData?.IsControllerMatched == true)
                    {
                        var serialNumber = lcCommDataInfo.SerialNumber;
                        var serialNumAddress = lcCommDataInfo.SerialNumAddress;
                        var fwVerAddress = lcCommDataInfo.FWVerAddress;
                        var slotNo = lcCommDataInfo.SlotNo;
                        var lcDataInfo = new LCModuleDataInfo(serialNumber, serialNumAddress, fwVerAddress, commRackNo, slotNo);
                        // One range only: StartAddress and DataLength from the wizard data.
                        lcDataInfo.Add(lcCommDataInfo.StartAddress, lcCommDataInfo.DataLength);
                        commProcessMgr.ExeUploadLoadCellParameter(lcDataInfo, LCWizard_UploadResultEvent);
                        _pauseEvent = new ManualResetEvent(true);
                        _pauseEvent?.Reset();
                        _pauseEvent?.WaitOne(1000 * 60);
                    }
                }
            }

            return lcEventResultData;
        }
        /// <summary>
        /// Writes one parameter range of the module through the same routing as the upload. The
        /// range carries DownloadRowData, and the method waits up to a minute for
        /// LCWizard_UserCommandResultEvent.
        /// </summary>
        private ILCCommDataInfo Event_LCWizard_ModuleUserCommand(ILCCommDataInfo lcCommDataInfo)
        {
            lcEventResultData = null;
            CommProcessManager commProcessMgr = null;
            string commResultMsg = string.Empty;

            if (lcCommDataInfo != null)
            {
                var commRackNo = 0;
                GetCommProcessMgr(lcCommDataInfo, out commProcessMgr, out commRackNo);
                lcEventResultData = lcCommDataInfo;
                lcEventResultData.IsControllerMatched = IsDeviceConnectedMatch(commProcessMgr, out commResultMsg);
                lcEventResultData.CommMsg += commResultMsg;

                if (commProcessMgr != null)
                {
                    if (lcEventResultData?.IsControllerMatched == true)
                    {
                        var serialNumber = lcCommDataInfo.SerialNumber;
                        var serialNumAddress = lcCommDataInfo.SerialNumAddress;
                        var fwVerAddress = lcCommDataInfo.FWVerAddress;
                        var slotNo = lcCommDataInfo.SlotNo;
                        var lcDataInfo = new LCModuleDataInfo(serialNumber, serialNumAddress, fwVerAddress, commRackNo, slotNo);
                        // Unlike the upload, this range also carries the row data to write.
                        lcDataInfo.Add(lcCommDataInfo.StartAddress, lcCommDataInfo.DataLength, lcCommDataInfo.DownloadRowData);
                        commProcessMgr.ExeDownloadLoadCellParameter(lcDataInfo, LCWizard_UserCommandResultEvent);
                        _pauseEvent = new ManualResetEvent(true);
                        _pauseEvent?.Reset();
                        _pauseEvent?.WaitOne(1000 * 60);
                    }
                }
            }

            return lcEventResultData;
        }

        /// <summary>
        /// Asks every remote rack of the given fieldbus type for an I/O scan, passing each rack's
        /// main device module.
        /// </summary>
        private void Execute_EIP_ALL_RTU_IOScan(FieldbusType fieldbusType)
        {
            bool result = false;
            // When result is false, no rack is scanned, even if a collection came back.
            ObservableCollection<IVirtualRack> rack = ModuleSettingManager.VirtualRackList.RetRemoteRackInstaceByType(fieldbusType, out result);
            if (result)
            {
                int rackCount = rack.Count();
                for (int i = 0; i < rackCount; i++)
                {
                    IVirtualRack currentRack = rack[i];
                    IControllerModuleBase rackSCMInstance = currentRack.MainDeviceModule;
                    // The last argument is always false here. Racks are requested one after
                    // another in list order.
                    Event_RequestToIOScan(fieldbusType, currentRack, rackSCMInstance, false);
                }
            }
        }

        /// <summary>
        /// Looks up an RTU module by ID together with its EtherNet/IP rack, its configured IP and
        /// the IP used to connect to it.
        /// </summary>
        private void Get_EIP_RTU_InfoByModuleID(object moduleID, out ASModule RTU_Instance, out IVirtualRack RTU_rack, out string RTU_IP, out string RTU_COMM_IP)
        {
            RTU_Instance = GetASModuleInstanceByModuleID(moduleID);
            RTU_rack = ModuleSettingManager.VirtualRackList.FindRackByUIModule(FieldbusType.EtherNetIP, RTU_Instance.UIModuleInstane);
            RTU_IP = RTU_Instance.Parameter_GetIP_From_AS_SCM_RTU_with_FEN02();
            // The communication IP comes from the GetRTUCommunicationIPAddress delegate when it is
            // set and returns non-null; otherwise it falls back to the configured IP.
            RTU_COMM_IP = GetRTUCommunicationIPAddress?.Invoke(moduleID.ToString()) ?? RTU_IP;
        }

        /// <summary>
        /// Returns null both when no module has the ID and when the module found is not an
        /// ASModule.
        /// </summary>
        private ASModule GetASModuleInstanceByModuleID(object moduleID)
        {
            var moduleInstance = this.HWModuleManager.GetModuleInstanceByModuleID(moduleID);
            if (moduleInstance is ASModule asModuleInstance)
            {
                return asModuleInstance;
            }

            return null;
        }

        /// <summary>
        /// Picks the manager and rack number a load-cell request must use. commProcessMgr stays
        /// null for an unreachable EtherNet/IP RTU or a fieldbus other than EtherNet/IP or Modbus.
        /// </summary>
        private void GetCommProcessMgr(ILCCommDataInfo lcCommDataInfo, out CommProcessManager commProcessMgr, out int commRackNo)
        {
            commRackNo = 0;
            commProcessMgr = null;

            // Wizard rack 0 is the local rack, which the controller numbers as 1.
            if (lcCommDataInfo.RackNo == 0)
            {
                commRackNo = 1; //local rack patch from LCWizard's rackNo
                commProcessMgr = PlcResource.Communication.ProcessManager;
            }
            else
            {
                // Any non-zero rack is a remote module, and its RTU fieldbus type decides the
                // route.
                var moduleInstance = GetASModuleInstanceByModuleID(lcCommDataInfo.ModuleID);

                if (moduleInstance.RTUFieldbusType == FieldbusType.EtherNetIP)//EIP
                {
                    commRackNo = 0; //0之後作為起始rack出現
                    // The RTU is identified by its rack's main UI module ID, not by the load-cell
                    // module's own ID.
                    object rtuRackID = ModuleSettingManager.VirtualRackList.GetRemoteRackMainUIModuleByUIModule(FieldbusType.EtherNetIP, moduleInstance.UIModuleInstane)?.ID;
                    Get_EIP_RTU_InfoByModuleID(rtuRackID, out ASModule scmRTU_Instance, out IVirtualRack rtuRack, out string RTU_IP, out string RTU_COMM_IP);
                    if (scmRTU_Instance?.scmCommunicationInstance != null && !string.IsNullOrEmpty(RTU_COMM_IP))
                    {
                        if (!scmRTU_Instance.scmCommunicationInstance.IsConnected)
                        {
                            scmRTU_Instance.scmCommunicationInstance.SetIpAddress((string)RTU_COMM_IP); //設定連線IP
                            scmRTU_Instance.scmCommunicationInstance.Connect();
                        }

                        if (scmRTU_Instance.scmCommunicationInstance.IsConnected) //檢查是否有連線(是否可作連線)
                        {
                            commProcessMgr = scmRTU_Instance.scmCommunicationInstance.ProcessManager; //取得EthernetIPManager的CommProcessManager
                        }
                    }

                }
                else if (moduleInstance.RTUFieldbusType == FieldbusType.Modbus)//ModubsTCP
                {
                    // For example, wizard rack 1 on Modbus is addressed as controller rack 2
                    // through the controller's own manager.
                    commRackNo = (int)lcCommDataInfo.RackNo + 1; //1之後作為起始rack出現
                    commProcessMgr = PlcResource.Communication.ProcessManager;
                }
            }
        }

        /// <summary>
        /// 取得父系列寄存器中的所有bit數據套入個別位址中
        /// </summary>
        private void GetAllUploadBitParamFromParentParamData(PlcParameter parentPlcParameter, PlcParameterSetting scmModuleParameterSetting)
        {
            // paramIndex names the next child (".0", ".1", …) and parentParamStartBitIndex is the
            // running bit offset into the parent's buffer.
            int paramIndex = 0;
            int parentParamStartBitIndex = 0;

            // Children are looked up by parent Id plus "." plus index, and the loop ends at the
            // first missing index.
            var subParameter = scmModuleParameterSetting.GetParameterById(parentPlcParameter.Id + "." + paramIndex, false) as PlcParameter;

            while (subParameter != null)
            {
                // In a BitArray built from bytes, bit 0 is the lowest bit of byte 0, so offsets
                // count from the low bit of the first byte.
                BitArray parentParamBitArray = new BitArray(parentPlcParameter.BufferValueByteArrayValue);//整個父系列參數的bit封包總合
                BitArray currentParamBitArray = new BitArray(subParameter.BufferValueByteArrayValue);

                //取得子系列參數於封包中的相對位置動態設定BIT
                for (int i = 0; i < subParameter.Size; i++)
                {
                    // Only the child's first Size bits are overwritten; any higher bits keep their
                    // old values. For example, sizes 3 and 5 give child .0 parent bits 0–2 and
                    // child .1 parent bits 3–7. An index past either array's length makes the
                    // BitArray indexer throw.
                    currentParamBitArray[i] = parentParamBitArray[i + parentParamStartBitIndex];
                }

                // The buffer is rebuilt at the child's original byte length and then assigned
                // back.
                var currenyTmpResultData = new byte[subParameter.BufferValueByteArrayValue.Length];
                currentParamBitArray.CopyTo(currenyTmpResultData, 0);
                subParameter.BufferValueByteArrayValue = currenyTmpResultData;

                //移動下一個bit位置
                parentParamStartBitIndex = parentParamStartBitIndex + subParameter.Size;
                // The offset has already moved past this child's Size bits, so the next child
                // starts right after them.
                paramIndex++;

                subParameter = scmModuleParameterSetting.GetParameterById(parentPlcParameter.Id + "." + paramIndex, false) as PlcParameter;
            }
        }
    }
}
