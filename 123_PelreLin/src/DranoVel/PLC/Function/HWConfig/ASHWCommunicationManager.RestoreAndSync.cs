/*
 * Rebuilds the hardware configuration's rack arrangement and per-module parameters from data read
 * back from the controller, and syncs online readback results into the shared virtual rack list.
 * Arrangement restore methods load uploaded rack layouts into the racks held by
 * ModuleSettingManager, and parameter restore methods then walk those racks slot by slot, matching
 * each non-dummy module to its uploaded record. On each match they compare firmware versions, then
 * copy the parameters into the module's parameter object. Event handlers tie these together and
 * post success or failure to the error list or log. The online path runs as a task that steps
 * OnLineProcessState through a convert stage and then a sync stage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Plc.Devices;
using PelreLin.DranoVel.ProjectFile.Latest;
using System.Windows;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Tag;
using DevExpress.Xpf.Diagram;
using System.Timers;
using System.Windows.Threading;

using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Communication.ScopeProtocol;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.UIFramework.Commands;
using System.Collections.Concurrent;


using System.Windows.Controls;
using PelreLin.DranoVel.PositionPlanTable;
using System.Threading;
using PelreLin.DranoVel.DevExpressExtension;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.IspProgramming;
using System.Net.Sockets;
using System.Threading.Tasks;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.Plc.Function.Parameter;
using System.Text;
using System.Windows.Input;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.Plc.Function.HWConfig;

namespace PelreLin.DranoVel.Plc.Function.HWConfig
{
    internal partial class ASHWCommunicationManager : HWCommunicationManager
    {
        #region Method1 : RestoreArrangement_Parameter_fromIOInfo
        #region Method1 -1: RestoreMainRackAllModuleParameterFromUploadConfig
        /// <summary>
        /// Sets the CPU's function cards from the upload first, then matches every module right of
        /// the CPU in the main rack to the uploaded record with the same slot number. Slots are
        /// matched by position, so the rack's module list must already match the uploaded
        /// arrangement for parameters to reach the right modules. It returns false if any non-dummy
        /// module has no uploaded record or no parameter object, but it keeps going through the
        /// remaining slots.
        /// </summary>
        private bool RestoreMainRackAllModuleParameterFromUploadConfig(IOModuleDataInfo uploadConfig, FieldbusType cfgRemoteFieldbus, bool isInScanMode)
        {
            bool isRestoreSuccess = true;
            bool isResultSuccess = false;

            this.HWModuleManager.Parameter_SetCPUUsingFunctionCard(uploadConfig.ManualSelectFunctionCard.Card1, uploadConfig.ManualSelectFunctionCard.Card2, uploadConfig.FCOPMWorkingMode);

            IVirtualRack vMainRackFromUI = ModuleSettingManager.VirtualRackList.MainRack;
            int iModuleCountMainRackFromUI = vMainRackFromUI.ModuleLists.Count();

            // Slot numbers count from the CPU, not from the list start, so modules to the left of
            // the CPU are never visited.
            int idxCPUModule = vMainRackFromUI.RetIndexOfCPUModule();

            for (int idxSlotNo = idxCPUModule + 1; idxSlotNo < iModuleCountMainRackFromUI; idxSlotNo++)
            {
                // Slot 1 is the first module after the CPU: with the CPU at list index 1, the
                // module at list index 3 becomes slot 2.
                int slotNo = idxSlotNo - idxCPUModule;
                var moduleInstance = vMainRackFromUI.ModuleLists[idxSlotNo];
                if (moduleInstance.IsDummyModule)
                {
                    continue;
                }
                else
                { }
                // SingleOrDefault throws InvalidOperationException if two uploaded modules report
                // the same slot, and this method does not catch it.
                var physicalModule = uploadConfig.CPUModuleList.SingleOrDefault(x => x.SlotNo == slotNo);
                if (physicalModule != null)
                {
                    // The first entry of the module's firmware version list is used as the base
                    // version and the last entry as the current one. The uploaded version string
                    // is converted into the same form so the three can be compared.
                    string fwBase = moduleInstance.FWVersionList.FirstOrDefault();
                    string fwCurrent = moduleInstance.FWVersionList.LastOrDefault();
                    string fwTarget = ConvertModuleFWVersionFromProtocol(physicalModule.ConfigData.version);
                    int isEqual = AddModuleManager.CheckFirmwareVersionIsEqual(fwBase, fwCurrent, fwTarget);
                    // If the result is negative, a warning formatted with the uploaded and base
                    // versions is posted, and this module's parameters are not restored. The
                    // success flag is not cleared in that case, so the method can still return
                    // true.
                    if (isEqual < 0) //user FW < CodeSys FW
                    {
                        string msg = UIFrameworkManager.LanguageManager.GetString("HWC_TBL_CPU_GROUP") + " " + moduleInstance.ExtensionNo + "(" + moduleInstance.ModuleName + ") " + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MODULE_FIRMWARE_LOW") + " " + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MODULE_NEW_FUNC_NOT_WORK");
                        msg = string.Format(msg, fwTarget, fwBase);
                        HWMsg.MessageToErrorList(ErrorListItemType.Warning, msg, UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), ModuleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                    }
                    else
                    {
                        // Only a result above 1 is written to the log, formatted with the uploaded
                        // and current versions. Results 0 and 1 pass silently, and in every
                        // non-negative case the parameters are restored.
                        if (isEqual > 1) //user FW > CodeSys FW
                        {
                            string msg = UIFrameworkManager.LanguageManager.GetString("HWC_TBL_CPU_GROUP") + " " + moduleInstance.ExtensionNo + "(" + moduleInstance.ModuleName + ") " + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MODULE_FIRMWARE_High") + " " + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MODULE_NEW_FUNC_NOT_WORK");
                            msg = string.Format(msg, fwTarget, fwCurrent);
                            HWMsg.WriteToLog(ModuleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName + " " + msg, null);
                        }
                        else { }

                        isResultSuccess = false;
                        var plcParameterInstance = HWModuleManager.GetParameterByModuleID(moduleInstance.ID, out isResultSuccess);
                        if (isResultSuccess)
                        {
                            plcParameterInstance.RecoverDataInfoFromCommunicationUpload(physicalModule);
                            // The SCM function cards are copied from the physical module only
                            // while the rack list is in scan mode. The false argument
                            // distinguishes this main-rack call from the remote-rack call, which
                            // passes true.
                            if (moduleInstance.ModuleType == HWProductFunction.SCM && ModuleSettingManager.VirtualRackList.IsScan)
                            {
                                HWModuleManager.Parameter_Set_AS_SCM_UsingFunctionCard(moduleInstance, false, physicalModule.FunctionCardType.Card1, physicalModule.FunctionCardType.Card2);

                            }
                            else
                            {
                                //none
                            }

                        }
                        else
                        {
                            HWMsg.WriteToLog("HWConfig: RestoreAllModuleParameterFromUploadConfig error. Module: " + moduleInstance.ModuleName);
                            isRestoreSuccess = false;
                        }
                    }
                }
                else
                {
                    HWMsg.WriteToLog("HWConfig: RestoreAllModuleParameterFromUploadConfig error. Module: " + moduleInstance.ModuleName);
                    isRestoreSuccess = false;
                }

            }
            return isRestoreSuccess;
        }
        #endregion
        #region Method1 -2: RestoreModuleArrangementFromUploadConfig
        /// <summary>
        /// Restores rack layout only in single-rack mode. A null upload, any other rack mode, or a
        /// missing main-rack config leaves the result false. Every outcome, including a caught
        /// exception, ends with exactly one OK or FAIL entry in the error list.
        /// </summary>
        private bool RestoreModuleArrangementFromUploadConfig(IOModuleDataInfo rlt, FieldbusType cfgRemoteFieldbus, bool IsRestoreRemoteRack)
        {
            bool output = false;
            try
            {
                if (rlt != null)
                {
                    if (ModuleSettingManager.DevRackMode == DevUseRackMode.SingleRack)
                    {

                        // Before a remote-rack restore, the remote racks of every supported
                        // network are cut to zero. Loading the uploaded list then starts from
                        // empty rather than adding to racks left from the old layout.
                        if (IsRestoreRemoteRack)
                        {
                            if (ModuleSettingManager != null && ModuleSettingManager.ModuleRemoteNetwork != null && ModuleSettingManager.ModuleRemoteNetwork.SupportNetworkList != null && ModuleSettingManager.VirtualRackList != null)
                            {
                                foreach (KeyValuePair<FieldbusType, string> pair in ModuleSettingManager.ModuleRemoteNetwork.SupportNetworkList)
                                {
                                    ModuleSettingManager.VirtualRackList.RemoveRemoteRacksToZero(pair.Key);
                                }
                            }
                            else
                            {

                            }
                        }
                        else
                        { }

                        string mainDeviceModuleName = ((VirtualRackBase)ModuleSettingManager.VirtualRackList.MainRack).MainDeviceModule.ModuleName;
                        // The uploaded CPU module list is resolved against the current main device
                        // module name. A null result means no usable main-rack layout, so nothing
                        // is loaded and the method reports failure.
                        var mainRackCfgInfo = GetVirtualMainRackFromUploadConfig(rlt.CPUModuleList, mainDeviceModuleName);
                        if (mainRackCfgInfo != null)
                        {
                            ((VirtualRackBase)ModuleSettingManager.VirtualRackList.MainRack).LoadCfgRack(mainRackCfgInfo);
                            // The UI rack list is refreshed for the chosen fieldbus after the main
                            // rack loads and before any remote racks are loaded into it.
                            ModuleSettingManager.VirtualRackList.UpdateRackListForUIWhenChangeDisplayRemoteRackListOrNetwork(cfgRemoteFieldbus);
                            if (IsRestoreRemoteRack)
                            {
                                var remoteRackListCfgInfo = GetVirtualRackListFromUploadConfig(rlt.RTUGroupList, cfgRemoteFieldbus);
                                ModuleSettingManager.VirtualRackList.LoadCfgRemoteRackList(remoteRackListCfgInfo, cfgRemoteFieldbus);
                            }
                            else
                            {
                                //none
                            }
                            // Auto allocation is switched on only on the success path; a failed or
                            // skipped restore leaves the flag unchanged.
                            ModuleSettingManager.VirtualRackList.AllowAutoAllocate = true;
                            output = true;
                        }
                        else
                        {
                            //none
                        }
                    }
                    else
                    {
                    }
                }
                else
                {
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged rather than rethrown, and output stays false, so the FAIL
                // message below is posted.
                HWMsg.WriteToLog(ex.ToString());
            }
            if (output == true)
            {
                HWMsg.MessageToErrorList(ErrorListItemType.Message, UIFrameworkManager.LanguageManager.GetString("HWC_MSG_UPLOAD_ARRAGMENT_RESTORE_OK"), UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), ModuleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
            }
            else
            {
                HWMsg.MessageToErrorList(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("HWC_MSG_UPLOAD_ARRAGMENT_RESTORE_FAIL"), UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), ModuleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
            }
            return output;
        }
        #endregion
        #region Method1 -3: RestoreRTUListAllModuleParameterFromUploadConfig
        /// <summary>
        /// Restores parameters for each remote rack of one fieldbus. If the rack list has no racks
        /// of that type, it does nothing and returns true. A module whose rack group is missing
        /// from the upload is skipped without changing the result. Only a missing parameter object
        /// or a missing uploaded module in a found group makes it return false.
        /// </summary>
        private bool RestoreRemoteRackListAllModuleParameterFromUploadConfigByFieldbus(IOModuleDataInfo uploadConfig, FieldbusType fieldbusType)
        {
            bool output = true;

            bool rackInfoFlag = false;


            var remoteRacks = ModuleSettingManager.VirtualRackList.RetRemoteRackInstaceByType(fieldbusType, out rackInfoFlag);
            if (rackInfoFlag)
            {
                var remtoeRackAmount = ModuleSettingManager.VirtualRackList.GetRackAmountByFieldBusType(fieldbusType);


                // Racks are walked by the amount reported for the fieldbus, indexing the instance
                // list from 0.
                for (int i = 0; i < remtoeRackAmount; i++)
                {
                    var virtualRemoteRack = remoteRacks[i];
                    var moduleInstancesCount = virtualRemoteRack.ModuleLists.Count();
                    // Remote racks are numbered from 2 in the upload, so list index 0 is rack 2.
                    // The messages below show RackNo - 1, so that rack appears as remote group 1.
                    var rackNo = i + 2;
                    for (int j = 0; j < moduleInstancesCount; j++)
                    {
                        // Unlike the main rack, remote slot numbers equal the list index,
                        // including index 0.
                        var slotNo = j;
                        var moduleInstance = virtualRemoteRack.ModuleLists[j];
                        if (moduleInstance.IsDummyModule)
                        {
                            continue;
                        }
                        else
                        { }

                        // SingleOrDefault throws if two uploaded groups share a rack number, and
                        // that exception is not caught here.
                        var dstRTUGroup = uploadConfig.RTUGroupList.SingleOrDefault(x => x.RackNo == rackNo);

                        if (dstRTUGroup != null)
                        {
                            // Uploaded modules are filtered on both slot and rack, so a record
                            // with a stray rack number inside the group does not match.
                            var physicalModules = dstRTUGroup.RTUModuleList.Where(x => x.SlotNo == slotNo).Where(x => x.RackNo == rackNo);
                            bool tmpStatus = false;
                            var plcParameterInstance = HWModuleManager.GetParameterByModuleID(moduleInstance.ID, out tmpStatus);
                            if (tmpStatus && physicalModules.Any())
                            {
                                var physicalModule = physicalModules.SingleOrDefault();

                                string fwBase = moduleInstance.FWVersionList.FirstOrDefault();
                                string fwCurrent = moduleInstance.FWVersionList.LastOrDefault();
                                string fwTarget = string.Empty;

                                // EtherNet/IP uploads carry versions in a form that needs their
                                // own converter. Every other fieldbus uses the same converter as
                                // the main rack.
                                if (fieldbusType == FieldbusType.EtherNetIP)
                                {
                                    fwTarget = ConvertModuleFWVersionFromProtocolEIPUpload(physicalModule.ConfigData.version);
                                }
                                else
                                {
                                    fwTarget = ConvertModuleFWVersionFromProtocol(physicalModule.ConfigData.version);
                                }
                                int isEqual = AddModuleManager.CheckFirmwareVersionIsEqual(fwBase, fwCurrent, fwTarget);
                                // Same firmware rule as the main rack: a negative result posts a
                                // warning and skips the restore, and results above 1 are only
                                // logged.
                                if (isEqual < 0) //user FW < CodeSys FW
                                {
                                    string msg = UIFrameworkManager.LanguageManager.GetString("HWC_TBL_REMOTE_GROUP") + "-" + (physicalModule.RackNo - 1).ToString() + " " + moduleInstance.ExtensionNo + "(" + moduleInstance.ModuleName + ") " + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MODULE_FIRMWARE_LOW") + " " + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MODULE_NEW_FUNC_NOT_WORK");
                                    msg = string.Format(msg, fwTarget, fwBase);
                                    HWMsg.MessageToErrorList(ErrorListItemType.Warning, msg, UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), ModuleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                                }
                                else
                                {
                                    if (isEqual > 1) //user FW > CodeSys FW
                                    {
                                        string msg = UIFrameworkManager.LanguageManager.GetString("HWC_TBL_REMOTE_GROUP") + "-" + (physicalModule.RackNo - 1).ToString() + " " + moduleInstance.ExtensionNo + "(" + moduleInstance.ModuleName + ") " + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MODULE_FIRMWARE_High") + " " + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MODULE_NEW_FUNC_NOT_WORK");
                                        msg = string.Format(msg, fwTarget, fwCurrent);
                                        HWMsg.WriteToLog(ModuleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName + " " + msg, null);

                                    }
                                    else
                                    {
                                        //none
                                    }



                                    // If the upload has no parameter data, the recovery and
                                    // scan-mode card copy are skipped. The fixed SCM card
                                    // assignment below still runs.
                                    if (physicalModule != null && physicalModule.ParameterData != null)
                                    {

                                        // An AS SCM module whose raw parameter block is exactly 84
                                        // bytes goes through the PlcParameterSetting overload with
                                        // 64. Any other length or module uses the default
                                        // recovery.
                                        if (moduleInstance.IsASSCMModule && physicalModule.ParameterData.Raw.Length == 84)
                                        {
                                            //計算可知 84-20=64
                                            (plcParameterInstance as PlcParameterSetting).RecoverDataInfoFromCommunicationUpload(physicalModule, 64);
                                            
                                        }
                                        else
                                        {
                                            plcParameterInstance.RecoverDataInfoFromCommunicationUpload(physicalModule);
                                        }
                                        // In scan mode, an SCM module takes its function cards
                                        // from the uploaded module, passing true for the
                                        // remote-rack case.
                                        if (moduleInstance.ModuleType == HWProductFunction.SCM && ModuleSettingManager.VirtualRackList.IsScan)
                                        {
                                            HWModuleManager.Parameter_Set_AS_SCM_UsingFunctionCard(moduleInstance, true, physicalModule.FunctionCardType.Card1, physicalModule.FunctionCardType.Card2);
                                        }
                                        else
                                        {
                                            //none
                                        }

                                    }
                                    else
                                    {
                                        //none
                                    }

                                    // Every AS SCM module then has its function card pair
                                    // overwritten with a fixed pair chosen by fieldbus, one pair
                                    // for EtherNet/IP and one for Modbus. Because this runs after
                                    // the scan-mode copy, where both apply the fixed pair is the
                                    // last one written. Other fieldbuses leave the cards
                                    // unchanged.
                                    if (moduleInstance.IsASSCMModule)
                                    {
                                        if (fieldbusType == FieldbusType.EtherNetIP)
                                        {
                                            HWModuleManager.Parameter_Set_AS_SCM_UsingFunctionCard(moduleInstance, true, 0, 8);
                                        }
                                        else if (fieldbusType == FieldbusType.Modbus)
                                        {
                                            HWModuleManager.Parameter_Set_AS_SCM_UsingFunctionCard(moduleInstance, true, 0, 7);
                                        }
                                        else
                                        { 
                                            //none
                                        }
                                    }
                                    else
                                    {
                                        //none
                                    }
                                }


                            }
                            else
                            {
                                // Reached when the parameter object is missing or no uploaded
                                // module sits in this slot. The module is logged with rack, slot
                                // and type, and the loop continues.
                                output = false;
                                HWMsg.WriteToLog("HWConfig: Restore parameter info. Don't find parameter info, Remote Rack No:" + rackNo.ToString() + 
                                                                                                        " Slot No:" + slotNo.ToString() + 
                                                                                                        " PartName :" + moduleInstance.ModuleType.ToString());
                            }
                            
                        }
                    }
                }
                

            }
            else
            {
                //none
            }

            return output;
        }
        #endregion 
        #region Method1 -4: Restore EIP/RTU/ParameterSET from IOModuleScanEvent
        /// <summary>
        /// Loads the module layout of one EtherNet/IP or RTU rack from a scan result. The rack and
        /// its head module are looked up from the module ID. The uploaded CPU module list is
        /// resolved against that head module's name, and the modules are loaded without replacing
        /// the head module itself. It returns false on a null result, a non-single-rack mode, a
        /// missing config or a caught exception.
        /// </summary>
        private bool RestoreSingleRack_ModuleArrangement_ProcessManager_EIP_RTU_IOModuleScanEvent(IOModuleDataInfo rlt, object moduleID, FieldbusType cfgRemoteFieldbus)
        {
            bool output = false;
            try
            {
                if (rlt != null)
                {
                    if (ModuleSettingManager.DevRackMode == DevUseRackMode.SingleRack)
                    {
                        ASModule exmodule;
                        IVirtualRack selectRack;
                        string baseName, selectName;
                        Get_EIP_RTU_InfoByModuleID(moduleID, out exmodule, out selectRack, out baseName, out selectName);

                        string mainDeviceModuleName = exmodule.UIModuleInstane.ModuleName;
                        var mainRackCfgInfo = GetRack_From_EIP_RTU_IOModuleScan(rlt.CPUModuleList, mainDeviceModuleName);
                        if (mainRackCfgInfo != null)
                        {
                            selectRack.LoadCfgRackModuleWithoutMainDevice(mainRackCfgInfo);
                            output = true;
                        }
                        else
                        {
                        }

                    }
                    else
                    {
                    }
                }
                else
                {
                    //None
                }
            }
            catch (Exception ex)
            {
                HWMsg.WriteToLog(ex.ToString());
            }

            return output;
        }

        /// <summary>
        /// Copies uploaded parameters into the modules of the given rack, counting slots from the
        /// head module at index 0, so a module's slot equals its list index. Null input is logged
        /// and returns true, because the flag starts as true. A missing uploaded record or
        /// parameter object logs the module, clears the flag and moves on to the next slot.
        /// </summary>
        private bool RestoreSingleRack_ModuleParameter_From_ProcessManager_EIP_RTU_IOModuleScanEvent(IOModuleDataInfo uploadConfig, IVirtualRack eipRack)
        {
            bool isRestoreSuccess = true;
            bool isResultSuccess = false;

            if (uploadConfig == null || eipRack == null)
            {
                HWMsg.WriteToLog("RestoreSingleRack_ModuleParameter_From_ProcessManager_EIP_RTU_IOModuleScanEvent , input data is null " );
                return isRestoreSuccess;
            }

            IVirtualRack vMainRackFromUI = eipRack;
            int iModuleCountMainRackFromUI = vMainRackFromUI.ModuleLists.Count();

            // The rack's head module sits at index 0, so the loop starts at index 1.
            int idxCPUModule = 0;

            for (int idxSlotNo = idxCPUModule + 1; idxSlotNo < iModuleCountMainRackFromUI; idxSlotNo++)
            {
                int slotNo = idxSlotNo - idxCPUModule;
                var moduleInstance = vMainRackFromUI.ModuleLists[idxSlotNo];
                if (moduleInstance.IsDummyModule)
                {
                    continue;
                }
                else
                { }
                // As in the main-rack method, a duplicate slot in the upload makes SingleOrDefault
                // throw. No firmware comparison or SCM card handling is done on this path.
                var physicalModule = uploadConfig.CPUModuleList.SingleOrDefault(x => x.SlotNo == slotNo);
                if (physicalModule != null)
                {
                    isResultSuccess = false;
                    var plcParameterInstance = HWModuleManager.GetParameterByModuleID(moduleInstance.ID, out isResultSuccess);
                    if (isResultSuccess)
                    {
                        plcParameterInstance.RecoverDataInfoFromCommunicationUpload(physicalModule);
                    }
                    else
                    {
                        HWMsg.WriteToLog("HWConfig: RestoreAllModuleParameterFromUploadConfig error. Module: " + moduleInstance.ModuleName);
                        isRestoreSuccess = false;
                    }
                }
                else
                {
                    HWMsg.WriteToLog("HWConfig: RestoreAllModuleParameterFromUploadConfig error. Module: " + moduleInstance.ModuleName);
                    isRestoreSuccess = false;
                }

            }
            return isRestoreSuccess;
        }
        #endregion
        #endregion

        #region Method2 :  Sync Online Result to UI ,EIPType and ModuleArrangementResult

        #region Method2 -1: SyncOnLineReadBackConfig 
        /// <summary>
        /// Acts only when the online read succeeded and both inputs are present. The system and
        /// module info are converted for the currently selected remote network and stored on the
        /// rack list. thread_Main_Online_Process calls this before Method2_2, so the stored
        /// readback config is already set when the sync runs.
        /// </summary>
        private void Sync_Method2_1_CommunicationProcessMgr_OnFinishHwOnlineModeEvent(SystemInformation sysinfo, IOModuleDataInfo moduleInfo, ResultStatus status)
        {
            if (status == ResultStatus.Success && sysinfo != null && moduleInfo != null)
            {
                ProtocolOnLineConfig pOnlineConfig = ConvOnlineInfoToProtocolOnLineConfig(sysinfo, moduleInfo, _currentSelectRemoteNW, false);
                if (ModuleSettingManager != null && ModuleSettingManager.VirtualRackList != null)
                {
                    ModuleSettingManager.VirtualRackList.OnLineReadbackConfig = pOnlineConfig;
                }
                else
                {
                    //none
                }
            }
            else
            {
                //none
            }

        }
        #endregion
        #region Method2 -2: SyncStateAndModuleArrangement / UpdateDisMatchModule
        /// <summary>
        /// Tells the rack list to sync online status and module arrangement for the selected remote
        /// network, then refreshes the mismatched-module display. Nothing happens if the settings
        /// manager or rack list is null.
        /// </summary>
        private void Sync_Method2_2_CommunicationProcessMgr_OnFinishHwOnlineModeEvent()
        {
            if (ModuleSettingManager != null && ModuleSettingManager.VirtualRackList != null)
            {
                ModuleSettingManager.VirtualRackList.SyncOnLineStatusAndModuleArrangement(_currentSelectRemoteNW);
                UpdateDisMatchModule();
            }
            else
            {

            }
        }
        #endregion 
        #region Method2 -3: Set EIP/RTU info by OnFinishEIP_RTU_IOModuleScanEvent
        /// <summary>
        /// OnFinishEIP_RTU_IOModuleScanEvent
        /// </summary>
        private void Sync_ProcessManager_EIP_RTU_IOModuleScanEvent_OnFinishEIP_RTU_IOModuleScanEvent(IOModuleDataInfo rlt, object moduleID)
        {
            // The scan-event path always treats the rack as EtherNet/IP, and that network is
            // selected before the arrangement is restored.
            FieldbusType cfgRemoteFieldbus;
            cfgRemoteFieldbus = FieldbusType.EtherNetIP;
            try
            {
                if (rlt != null)
                {
                    ASModule exmodule;
                    IVirtualRack selectRack;
                    string baseName, selectName;
                    // Only selectRack is used afterwards; it names the rack whose parameters are
                    // restored once the arrangement succeeds.
                    Get_EIP_RTU_InfoByModuleID(moduleID, out exmodule, out selectRack, out baseName, out selectName);
                    ModuleSettingManager.ModuleRemoteNetwork.Set_SelectedNetwork(cfgRemoteFieldbus);
                    bool isSet = false;
                    // The parameter restore runs only after a successful arrangement restore,
                    // because it walks the rack's new module list. Each stage posts its own OK or
                    // FAIL message, and a failed arrangement skips the parameter stage entirely.
                    isSet = RestoreSingleRack_ModuleArrangement_ProcessManager_EIP_RTU_IOModuleScanEvent(rlt, moduleID, cfgRemoteFieldbus);
                    if (isSet)
                    {
                        HWMsg.MessageToErrorList(ErrorListItemType.Message, UIFrameworkManager.LanguageManager.GetString("HWC_MSG_UPLOAD_ARRAGMENT_RESTORE_OK"), UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), ModuleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                        bool isParameterSet = false;
                        isParameterSet = RestoreSingleRack_ModuleParameter_From_ProcessManager_EIP_RTU_IOModuleScanEvent(rlt, selectRack);
                        if (isParameterSet)
                        {
                            HWMsg.MessageToErrorList(ErrorListItemType.Message, UIFrameworkManager.LanguageManager.GetString("HWC_MSG_UPLOAD_PARAMETER_RESTORE_OK"), UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), ModuleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                        }
                        else
                        {
                            HWMsg.MessageToErrorList(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("HWC_MSG_UPLOAD_PARAMETER_RESTORE_FAIL"), UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), ModuleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                        }
                    }
                    else
                    {
                        HWMsg.MessageToErrorList(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("HWC_MSG_UPLOAD_ARRAGMENT_RESTORE_FAIL"), UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), ModuleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                        
                    }
                }
                else
                {
                    // A null scan result is only logged; no error-list entry is posted.
                    HWMsg.WriteToLog(UIFrameworkManager.LanguageManager.GetString("HWC_MSG_STOP_COMMUNICATION") + "the data from protocol is null ");
                }
            }
            catch (Exception ex)
            {
                HWMsg.WriteToLog("Upload fail - message = " + ex.ToString());
            }

        }
        #endregion
        #region Method2 -4: Set ArrangementModel/EIP type / Parameter by SyncHWCommunicationManager_OnFinishModuleDataInfoUploadEvent
        /// <summary>
        /// Handles a finished module upload. It works out which fieldbus the remote racks use,
        /// selects that network unless the result is NONE, restores arrangement and parameters for
        /// that fieldbus and scan state, and then points the selection back at the main rack and
        /// main device for the UI. Exceptions are logged with the upload-fail prefix.
        /// </summary>
        private void SyncHWCommunicationManager_OnFinishModuleDataInfoUploadEvent(IOModuleDataInfo ioInfoRlt, FieldbusType currentSelectRemoteNW)
        {
            try
            {
                if (ioInfoRlt != null)
                {
                    ///
                    /// 判定remote rack 是透過什麼fieldbus type進行通訊
                    /// 
                    var remoteFieldbusType = AnalysisFieldbusTypeByRemoteRackArrangement(ioInfoRlt, currentSelectRemoteNW);

                    // With NONE, the selected network is left unchanged, but the restore below
                    // still runs with NONE as its fieldbus.
                    if (remoteFieldbusType != FieldbusType.NONE &&
                        ModuleSettingManager != null &&
                        ModuleSettingManager.ModuleRemoteNetwork !=null)
                    { 
                        ModuleSettingManager.ModuleRemoteNetwork.Set_SelectedNetwork(remoteFieldbusType);

                    }
                    else { }

                    /// 
                    /// 依照各種fieldbus type restore rack arrangement 以及 parameter info (module arrangement )
                    /// 
                    RestoreArrangement_Parameter_fromIOInfo(ioInfoRlt, remoteFieldbusType, ModuleSettingManager.VirtualRackList.IsScan);
                    /// 
                    /// 更新ui refresh 用
                    /// 
                    ModuleSettingManager.VirtualRackList.SetSelectRackAndModuleToMainRackAndMainDeviceModule();

                }
                else
                {
                    HWMsg.WriteToLog(UIFrameworkManager.LanguageManager.GetString("HWC_MSG_STOP_COMMUNICATION") + "the data from protocol is null ");
                }
            }
            catch (Exception ex)
            {
                HWMsg.WriteToLog("Upload fail - message = " + ex.ToString());
            }
        }
        #endregion
        #endregion
        #region thread_Main_Online_Process : Convert data & Sync data

        /// <summary>
        /// Runs the online convert and sync stages as one task on CurrentScheduler, so the work
        /// runs on whatever scheduler that field holds. The task is stored in
        /// thread_HW_Main_Online, replacing any earlier reference. OnLineProcessState moves
        /// CONV_DATA_START, CONV_DATA_DONE, SYNC_DATA_START, SYNC_DATA_DONE_WAIT_NEW_PKT.
        /// </summary>
        void thread_Main_Online_Process(SystemInformation sysinfo, IOModuleDataInfo moduleInfo, ResultStatus status)
        {
            // CancellationToken.None means this task cannot be cancelled through a token once it
            // has been queued.
            thread_HW_Main_Online = Task.Factory.StartNew(() =>
            {
                try
                {
                    OnLineProcessState = ON_LINE_PROCESS_STATE.CONV_DATA_START;
                    Sync_Method2_1_CommunicationProcessMgr_OnFinishHwOnlineModeEvent(sysinfo, moduleInfo, status);
                    OnLineProcessState = ON_LINE_PROCESS_STATE.CONV_DATA_DONE;
                    // The sync stage runs only when the state still reads CONV_DATA_DONE at this
                    // point.
                    if (OnLineProcessState == ON_LINE_PROCESS_STATE.CONV_DATA_DONE)
                    {
                        OnLineProcessState = ON_LINE_PROCESS_STATE.SYNC_DATA_START;
                        Sync_Method2_2_CommunicationProcessMgr_OnFinishHwOnlineModeEvent();
                        OnLineProcessState = ON_LINE_PROCESS_STATE.SYNC_DATA_DONE_WAIT_NEW_PKT;
                    }
                    else
                    {
                        //Skip
                    }
                }
                catch (Exception ex)
                {
                    // On any exception the state is still set to SYNC_DATA_DONE_WAIT_NEW_PKT, so
                    // the normal and failure paths both end in the same waiting state.
                    HWMsg.WriteToLog("Online fail - message = " + ex.ToString());
                    OnLineProcessState = ON_LINE_PROCESS_STATE.SYNC_DATA_DONE_WAIT_NEW_PKT;
                }
            }, CancellationToken.None, TaskCreationOptions.None, CurrentScheduler);


        }
        #endregion
    }
}
