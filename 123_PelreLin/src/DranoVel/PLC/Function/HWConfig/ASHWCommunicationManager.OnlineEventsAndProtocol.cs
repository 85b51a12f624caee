/*
 * Handles the hardware-configuration side of communication events, turning data uploaded or polled
 * from the controller into module and rack models. AnalysisFieldbusTypeByRemoteRackArrangement
 * works out which remote fieldbus an uploaded layout uses. The event handlers react to an I/O
 * scan, online checks and setting mismatches by updating shared state such as the online-check
 * flags, ModuleSettingManager and per-module IO mapping switches. The Conv* methods run as a
 * chain: ConvOnlineInfoToProtocolOnLineConfig calls ConvOnlineFeedbackToProtocolRackList, which
 * converts the main rack and each remote group into ProtocolRack objects, then fills the main
 * device and its function cards.
 */
using static PelreLin.DranoVel.Configuration.CommonModel.Hardware.HWinfo;
using System;
using DeviceModel = PelreLin.DranoVel.Product.DescriptionFile.Models.DeviceModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using PelreLin.DranoVel.Auxiliary;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.ErrorCodeDefinition;
using PelreLin.DranoVel.Plc.Devices;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.Utility;
using PelreLin.DranoVel.Plc.Function.HWConfig;

namespace PelreLin.DranoVel.Plc.Function.HWConfig
{
    partial class ASHWCommunicationManager: HWCommunicationManager
    {
        /// <summary>
        /// Builds throwaway ASModule instances from the first module of the first remote group and
        /// asks them which fieldbus they imply; later checks override earlier ones in order:
        /// EtherNet/IP upload, then serial upload, then the NONE fallback.
        /// </summary>
        private FieldbusType AnalysisFieldbusTypeByRemoteRackArrangement(IOModuleDataInfo uploadConfig, FieldbusType currentSelectRemoteNW)
        {
            // With nothing uploaded there is nothing to analyse, so NONE is returned before any
            // rack state is read.
            if (uploadConfig == null)
                return FieldbusType.NONE;
            FieldbusType resultNetwork = FieldbusType.NONE;
            // Only the first module of the first remote group is examined; if that group list or
            // its module list is empty, the caller's current selection is kept as the result.
            if (uploadConfig.RTUGroupList.Any() && uploadConfig.RTUGroupList[0].RTUModuleList.Any())
            {
                var MainModuleInfo = uploadConfig.RTUGroupList[0].RTUModuleList[0];
                IControllerModuleBase m = ConvRemoteRackPhysicalModuleToModule(MainModuleInfo, currentSelectRemoteNW);
                m.IsInRemoteRack = true;
                // During a scan the temp module is created as EtherCAT and given the function
                // cards reported with the uploaded module, and the fieldbus is then read back from
                // those cards.
                if (ModuleSettingManager.VirtualRackList.IsScan)
                {
                    ASModule device = new ASModule(true, FieldbusType.EtherCAT, null, m);
                    device.iSUsingInCheckFieldbusTempModule = true;
                    device.Parameter_Set_AS_SCM_UsingFunctionCard(true, MainModuleInfo.FunctionCardType.Card1, MainModuleInfo.FunctionCardType.Card2);
                    resultNetwork = device.GetIsWhichFieldbusFrom_AS_SCM_RTU();
                }
                else 
                {
                    // Otherwise each supported network is tried in turn: a temp module is restored
                    // from the upload data, and the first network whose check reports a correct
                    // selection wins, ending the loop; if none matches, the result stays NONE.
                    if (ModuleSettingManager.ModuleRemoteNetwork != null && ModuleSettingManager.ModuleRemoteNetwork.SupportNetworkList != null && ModuleSettingManager.VirtualRackList != null)
                    {
                        foreach (var item in ModuleSettingManager.ModuleRemoteNetwork.SupportNetworkList)
                        {
                            ASModule device = new ASModule(true, item.Key, null, m);
                            device.iSUsingInCheckFieldbusTempModule = true;
                            device.ParameterSetting.RecoverDataInfoFromCommunicationUpload(MainModuleInfo);
                            if (device.iSCheckFieldbusSelectCorrect)
                            {
                                resultNetwork = device.GetIsWhichFieldbusFrom_AS_SCM_RTU();
                                break;
                            }
                        }
                    }
                }
            }
            else
                resultNetwork = currentSelectRemoteNW;
            // 修正為EIP
            if (uploadConfig.CurFieldbusType == IOModuleDataInfo.FieldbusType.EtherNetIP)
            {
                // For an EtherNet/IP upload the CPU work mode decides the result: in either EIP
                // adapter mode an upload without remote groups falls back to EtherCAT and logs an
                // error-list entry; with remote groups, or in any other mode, the result is
                // ETHERNETIP_ADAPTER.
                ENUM_AS_FCOPM_WORK_MODE _moduleFunction = HWModuleManager.GetCpuAsFcopmWorkMode();
                if(_moduleFunction == ENUM_AS_FCOPM_WORK_MODE.EIP_ADAPTER || _moduleFunction == ENUM_AS_FCOPM_WORK_MODE.EIP_ADAPTER_EXPLICIT)
                { 
                    if (uploadConfig.RTUGroupList.Any())
                        resultNetwork = FieldbusType.ETHERNETIP_ADAPTER;
                    else
                    {
                        resultNetwork = FieldbusType.EtherCAT;
                        string msg = UIFrameworkManager.LanguageManager.GetString("BOP_FIELDBUSTYPE_UPLOAD_CHANGE");
                        HWMsg.MessageToErrorList(ErrorListItemType.Error, msg, UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), ModuleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                    }
                }
                else
                    resultNetwork = FieldbusType.ETHERNETIP_ADAPTER;
                
            }
            // A serial upload always ends as EtherCAT, overriding anything chosen above.
            if (uploadConfig.CurFieldbusType == IOModuleDataInfo.FieldbusType.SERIAL)
            {
                resultNetwork = FieldbusType.EtherCAT;
            }
            // Last fallback: when no network was found but the virtual rack list still holds a
            // remote rack, EtherCAT is used so that the remote rack is not left without a
            // fieldbus.
            if (resultNetwork == FieldbusType.NONE && ModuleSettingManager.VirtualRackList.HasRemoteRack)
            {
                resultNetwork = FieldbusType.EtherCAT;
            }
            return resultNetwork;
        }
        /// <summary>
        /// Label-name differences are always answered with Ignore, whatever action is passed in;
        /// the initial Cancel is overwritten at once.
        /// </summary>
        private UserAction CommunicationProcessMgr_OnDiffLabelNameEvent(UserAction curAction)
        {
            UserAction result = UserAction.Cancel;
            result = UserAction.Ignore;
            return result;
        }

        /// <summary>
        /// Answers a module-setting mismatch with AUTO, after flagging the mismatch and switching
        /// off online IO mapping for every affected module.
        /// </summary>
        private UserAction CommunicationProcessMgr_OnDiffModuleSettingEvent(UserAction curAction)
        {
            UserAction result = UserAction.Cancel;
            result = UserAction.AUTO;
            // 1. 提醒使用者有模組需要重新設定Parameters
            ModuleSettingManager.IsHWOnlineArragmentNotMatch = true;
            // 2. 需要把所有不能對應的模組旁邊的IO Mapping禁用
            var moduleLists = ((VirtualRackBase)ModuleSettingManager.VirtualRackList.MainRack).ModuleLists.Where(x=>x.ModuleType!= HWProductFunction.Tmp).Select(x => x);
            // Main-rack modules of type Tmp are skipped; every other main-rack module has its
            // online IO mapping disabled.
            if (moduleLists!=null && moduleLists.Count()>0)
            {
                foreach (IControllerModuleBase item in moduleLists)
                {
                    item.IsOnline_IOMappingEnable = false;
                }
            }
            // 3. 遠端模組部分也要進行設定
            bool resultBool = false;
            // Remote racks are looked up for the currently selected remote network only, and their
            // modules are changed only when the lookup reports success and returns a list.
            var moduleNetworks = ModuleSettingManager.VirtualRackList.RetRemoteRackInstaceByType(ModuleSettingManager.ModuleRemoteNetwork.SelectedNetwork, out resultBool);
            if (resultBool && moduleNetworks!=null)
            {
                foreach (IVirtualRack item in moduleNetworks)
                {
                    foreach (IControllerModuleBase item1 in item.ModuleLists)
                    {
                        item1.IsOnline_IOMappingEnable = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Records the result of an online hardware arrangement check: arg1 is kept only when the
        /// check succeeded, and any other status counts as a mismatch.
        /// </summary>
        private void CommunicationProcessMgr_OnFinishHwOnlineCheckEvent(bool arg1, ResultStatus arg2)
        {
            if (arg2 == ResultStatus.Success)
            {
                _isOnlineCheckRltHWArrangement = arg1;
            }
            else
            {
                _isOnlineCheckRltHWArrangement = false;
            }
            // The finished flag is set last, after the result field has been written, for code
            // that waits on it.
            _isOnlineCheckRltHWArrangementFinished=true;
        }

        /// <summary>
        /// Called for each online-mode poll result, but only every tenth call does any work; the
        /// counter is pre-incremented, so calls 1 to 9 return early and call 10 resets it to 0 and
        /// goes on.
        /// </summary>
        private void CommunicationProcessMgr_OnFinishHwOnlineModeEvent(SystemInformation sysinfo, IOModuleDataInfo moduleInfo, ResultStatus status)
        {
            // 降低更新頻率
            if (++_onlineCounter < 10)
                return;
            _onlineCounter = 0;
            // Work is done only once data sync is done and the state is waiting for a new packet.
            if (OnLineProcessState == ON_LINE_PROCESS_STATE.SYNC_DATA_DONE_WAIT_NEW_PKT)
            {
                // A new online process starts only when there is no previous task (null counts as
                // completed) or the previous one has finished, so runs never overlap; otherwise
                // this poll's data is dropped.
                if (thread_HW_Main_Online?.IsCompleted ?? true)
                {
                    thread_Main_Online_Process(sysinfo, moduleInfo, status);
                }

                // OnlineCounterExec counts every throttled pass, including those where a task was
                // still running, and wraps to 2 instead of overflowing past int.MaxValue.
                if (OnlineCounterExec == int.MaxValue)
                {
                    OnlineCounterExec = 2;
                }
                else
                    OnlineCounterExec++;

            }
        }

        /// <summary>
        /// Handles the end of an I/O module scan; the three scan handlers are detached first, so
        /// each new scan must attach them again and a later event will not reach this method twice.
        /// </summary>
        private void CommunicationProcessMgr_OnFinishIOModuleScanEvent(IOModuleDataInfo ioModuleScanDataInfo, ResultStatus resultStatus)
        {           
            CommunicationProcessMgr.OnDiffLabelNameEvent -= CommunicationProcessMgr_OnDiffLabelNameEvent;
            CommunicationProcessMgr.OnProgressIOModuleScanEvent -= CommunicationProcessMgr_OnProgressIOModuleScanEvent;
            CommunicationProcessMgr.OnFinishIOModuleScanEvent -= CommunicationProcessMgr_OnFinishIOModuleScanEvent;
            UtilityMsg.PrintWithFunName($@"HWConfig: resultStatus: {resultStatus}");
            if (resultStatus == ResultStatus.Success)
            {
                // A successful status with no data is still treated as an error and shown to the
                // user.
                if (ioModuleScanDataInfo == null)
                {
                    var msg = Title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_DATA_INCORRECT_FROM_COMMUICATION");
                    HWMsg.MessageBox(msg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"), MessageBoxImage.Error);
                    return;
                }

                // The scan result is applied only if the user answers Yes; No returns without
                // changing anything.
                bool resultClick = MessageBoxService.Show(Title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_CONFIRM_SHOW_IOSCAN_RLT"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxQuestion"),
                  "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes ? true : false;

                if (resultClick)
                {
                    // Before the scan result goes through the normal upload path, register-range
                    // read-back is turned off and auto allocation is allowed on the virtual rack
                    // list.
                    IsNeedReadBackRegisterRangeInfo = false;
                    ModuleSettingManager.VirtualRackList.AllowAutoAllocate = true;
                    HWCommunicationManager_OnFinishModuleDataInfoUploadEvent(ioModuleScanDataInfo);
                }
                else
                    return;

            }
            else
            {
                string msg = "";
                // 解析錯誤碼需要走EC_CommonComm中的解析定義
                string ec0024 = string.Empty;
                // The exception code is split on '-', and when there are at least four parts the
                // third and fourth are joined; for "A-B-C-D" the code shown is "CD". Otherwise, or
                // when there is no data, the code stays empty.
                if (!string.IsNullOrEmpty(ioModuleScanDataInfo?.ExceptionCode))
                {
                    List<string> ecSplit = ioModuleScanDataInfo?.ExceptionCode.Split('-').ToList();
                    if (ecSplit.Count >= 4)
                        ec0024 = ecSplit[2] + ecSplit[3];
                    else
                        ec0024 = string.Empty;
                }
                // The message shows the raw joined code first, then the localized text for that
                // code after it is converted to an EC_CommonComm error code.
                msg = UIFrameworkManager.LanguageManager.GetString("LOG_VIEWER_ERROR_CODE") + " : " + ec0024 + "\r\n";
                ec0024 = EC_CommonComm.ConvertExceptionCodeToEcCommonCommErrorCode(ec0024);
                msg += UIFrameworkManager.LanguageManager.GetString(EC_CommonComm.GetLanguageKey(ec0024));
                // One converted code gets an extra localized hint added to the message.
                if(ec0024 == "0200.0094")
                { 
                    msg += "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_DATA_INCORRECT_FROM_COMMUICATION_740F");
                }
                HWMsg.MessageBox(msg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"), MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Scan progress is only written to the debug log; no UI progress is updated here.
        /// </summary>
        private void CommunicationProcessMgr_OnProgressIOModuleScanEvent(ProgressStatus progressStatus, int count, int total)
        {
            UtilityMsg.PrintWithFunName($@"HWConfig: progressStatus: {progressStatus}, count: {count}, total: {total}");
        }

        private void CommunicationProcessMgr_OnProgressModuleSettingDownloadEvent(ProgressStatus progressStatus, int count, int total)
        {
            UtilityMsg.PrintWithFunName($@"HW_Online: progressStatus: {progressStatus}, count: {count}, total: {total}");
        }
        /// <summary>
        /// Formats a module firmware version from bytes 1 to 3 as two-digit uppercase hex, ignoring
        /// byte 0, so {0x00,0x01,0x02,0x0A} gives "01.02.0A"; the array needs at least four bytes.
        /// </summary>
        private string ConvertModuleFWVersionFromProtocol(byte[] protocolVersion)
        {
            byte[] moduleVersion = protocolVersion;
            return $@"{moduleVersion[1]:X2}.{moduleVersion[2]:X2}.{moduleVersion[3]:X2}";
        }

        /// <summary>
        /// Uses only the last two bytes: their four hex digits d1 d2 d3 d4 become "0d1.d2d3.d40",
        /// so bytes ending 0x12,0x34 give "01.23.40"; the array needs at least two bytes.
        /// </summary>
        private string ConvertModuleFWVersionFromProtocolEIPUpload(byte[] protocolVersion)
        {
            string str_hex = System.BitConverter.ToString(protocolVersion).Replace("-", "");
            str_hex = str_hex.Substring(str_hex.Length - 4);
            return "0" + str_hex.Substring(0, 1) + "." + str_hex.Substring(1, 2) + "." + str_hex.Substring(3, 1) + "0";
        }

        /// <summary>
        /// Builds the main-device entry for an EIP remote-unit connection from system info, with
        /// the run indicator fixed to Flash and the function cards taken from the manual card
        /// selection.
        /// </summary>
        private ProtocolModule ConvOnline_EIP_RTU_ToProtocolModule(SystemInformation sysinfo, IOModuleDataInfo moduleInfo)
        {
            //根據系統資訊和模組資訊填充ProtocolModule
            ProtocolModule singleModule = new ProtocolModule();

            DeviceModel model;
            // The device description is found by the CPU serial number formatted as four uppercase
            // hex digits, so 0x1A2 becomes "01A2"; the product type of the found model becomes the
            // module name.
            DdfManager.TryGetDeviceBySerialNumber(string.Format("{0,4:X4}", sysinfo.CPUModuleSerialNo), out model);
            singleModule.ModuleName = model.ProdType;
            singleModule.FWVersion = sysinfo.CPUModuleVersion;
            singleModule.ModuleStatusIndicator.StatusRun = StatusIndicator.STATUS_RUN.Flash;
            bool hasError = false;
            // Looks for any entry that differs from NoError; a null list counts as no error.
            if (sysinfo.ErrorInformationlist != null)
            {
                foreach (var errorInfo in sysinfo.ErrorInformationlist)
                {
                    if (errorInfo != ErrorInformation.NoError)
                    {
                        hasError = true;
                        break;
                    }
                }
            }
            // No error maps to STATUS_ERROR.ERROR and a found error maps to NORMAL, the same
            // pairing used by ConvOnlineCPUinfoFromDeviceToProtocolModule.
            if (hasError == false)
            {
                singleModule.ModuleStatusIndicator.StatusError = StatusIndicator.STATUS_ERROR.ERROR;
            }
            else
            {
                singleModule.ModuleStatusIndicator.StatusError = StatusIndicator.STATUS_ERROR.NORMAL;
            }
            // 如果存在的話，這裡可能需要刷新Function Card
            if (moduleInfo.ManualSelectFunctionCard != null)
            {
                // Cards are keyed by slot 1 and slot 2 in ModuleCardDict; a non-zero product code
                // adds or replaces that slot's card, and a zero code removes any card in that
                // slot.
                int _cardIndex1 = 1; //直接填寫的Index
                int _cardIndex2 = 2; //直接填寫的Index
                #region Card Index 1
                if (moduleInfo.ManualSelectFunctionCard.Card1ProductCode != 0)
                {
                    ProtocolCard card1 = new ProtocolCard(moduleInfo.ManualSelectFunctionCard.Card1ProductCode, moduleInfo.ManualSelectFunctionCard.Card1Version);
                    if (singleModule.ModuleCardDict.ContainsKey(_cardIndex1))
                    {
                        singleModule.ModuleCardDict[_cardIndex1] = card1;
                    }
                    else
                    {
                        singleModule.ModuleCardDict.Add(_cardIndex1, card1);
                    }
                }
                else
                {
                    if (singleModule.ModuleCardDict.ContainsKey(_cardIndex1))
                    {
                        singleModule.ModuleCardDict.Remove(_cardIndex1);
                    }
                }
                #endregion Card Index 1
                #region Card Index 2
                if (moduleInfo.ManualSelectFunctionCard.Card2ProductCode != 0)
                {
                    ProtocolCard card2 = new ProtocolCard(moduleInfo.ManualSelectFunctionCard.Card2ProductCode, moduleInfo.ManualSelectFunctionCard.Card2Version);
                    if (singleModule.ModuleCardDict.ContainsKey(_cardIndex2))
                    {
                        singleModule.ModuleCardDict[_cardIndex2] = card2;
                    }
                    else
                    {
                        singleModule.ModuleCardDict.Add(_cardIndex2, card2);
                    }
                }
                else
                {
                    if (singleModule.ModuleCardDict.ContainsKey(_cardIndex2))
                    {
                        singleModule.ModuleCardDict.Remove(_cardIndex2);
                    }
                }
                #endregion Card Index 2
            }

            singleModule.ModuleStatusIndicator.StatusMatch = StatusIndicator.STATUS_MATCH.NORMAL;

            return singleModule;
        }

        /// <summary>
        /// Builds the main-device entry for a CPU connection, taking the run state from the CPU
        /// status and the error indicator from the device's warning and error flags.
        /// </summary>
        private ProtocolModule ConvOnlineCPUinfoFromDeviceToProtocolModule(IDevice Device, SystemInformation sysinfo)
        {
            //根據系統資訊和模組資訊填充ProtocolModule
            ProtocolModule singleModule = new ProtocolModule();
            DeviceModel model;
            DdfManager.TryGetDeviceBySerialNumber(string.Format("{0,4:X4}", sysinfo.CPUModuleSerialNo), out model);
            singleModule.ModuleName = model.ProdType;
            singleModule.FWVersion = sysinfo.CPUModuleVersion;
            // Only RUN and STOP are mapped; any other CPU status leaves the run indicator at its
            // default.
            switch (sysinfo.CPUStatus)
            {
                case CPUStatus.RUN:
                    singleModule.ModuleStatusIndicator.StatusRun = StatusIndicator.STATUS_RUN.RUN;
                    break;
                case CPUStatus.STOP:
                    singleModule.ModuleStatusIndicator.StatusRun = StatusIndicator.STATUS_RUN.STOP;
                    break;
            }
            // A warning gives Flash, but an error then overwrites it with NORMAL, so error wins
            // when both are set; with neither flag the indicator is ERROR.
            if (Device.HasDeviceWarning || Device.HasDeviceError)
            {
                if (Device.HasDeviceWarning)
                {
                    singleModule.ModuleStatusIndicator.StatusError = StatusIndicator.STATUS_ERROR.Flash;
                }
                if (Device.HasDeviceError)
                {
                    singleModule.ModuleStatusIndicator.StatusError = StatusIndicator.STATUS_ERROR.NORMAL;
                }
            }
            else
            {
                singleModule.ModuleStatusIndicator.StatusError = StatusIndicator.STATUS_ERROR.ERROR;
            }
            singleModule.ModuleStatusIndicator.StatusMatch = StatusIndicator.STATUS_MATCH.NORMAL;

            return singleModule;
        }

        /// <summary>
        /// Converts one rack's physical modules into a ProtocolRack, one ProtocolModule per
        /// physical module.
        /// </summary>
        private ProtocolRack ConvOnLineFeedbackRackToProtocolRack(ObservableCollection<PhysicalModule> physicalModuleList)
        {
            ProtocolRack aRack = new ProtocolRack();

            #region 對Modules進行NO.的排序
            // Modules are ordered by SlotNo first, so ModuleLists is filled in slot order and
            // index 0 is the lowest slot.
            physicalModuleList.Sort(o => o.SlotNo);
            int moduleCount = physicalModuleList.Count();
            #endregion
            aRack.ModuleLists.Clear();
            for (int i = 0; i < moduleCount; i++)
            {
                PhysicalModule singleModule = physicalModuleList[i];
                ProtocolModule protocolSingleModule = this.ConvPhysicalModuleToProtocolModule(singleModule);
                aRack.ModuleLists.Add(protocolSingleModule);
            }
            return aRack;
        }

        /// <summary>
        /// Each remote group becomes one ProtocolRack, kept in group order; an empty input gives an
        /// empty collection.
        /// </summary>
        private ObservableCollection<ProtocolRack> ConvOnLineFeedbackRemoteRackToProtocolRacks(ObservableCollection<RTUGroup> RTUGroupList)
        {
            ObservableCollection<ProtocolRack> protocolRacks = new ObservableCollection<ProtocolRack>();
            int rackCount = RTUGroupList.Count();
            protocolRacks.Clear();
            for (int i=0; i<rackCount; i++)
            {
                ProtocolRack aRack = this.ConvOnLineFeedbackRackToProtocolRack(RTUGroupList[i].RTUModuleList);
                // The rack's main device is its first module after the slot sort, so each group
                // needs at least one module.
                aRack.MainDevice = aRack.ModuleLists[0];
                // The rack index is the group's RackNo from the device, not its position in the
                // list.
                aRack.RackIdx = RTUGroupList[i].RackNo;
                protocolRacks.Add(aRack);
            }
            return protocolRacks;
        }
        /// <summary>
        /// The main rack comes from the CPU module list and the remote racks from the RTU group
        /// list; MainDevice of the main rack is left for the caller to set.
        /// </summary>
        private ProtocolRackList ConvOnlineFeedbackToProtocolRackList(IOModuleDataInfo moduleInfo)
        {
            ProtocolRackList protocolRacksInfo = new ProtocolRackList();
            protocolRacksInfo.ProtocolMainRack = this.ConvOnLineFeedbackRackToProtocolRack(moduleInfo.CPUModuleList);
            protocolRacksInfo.RemoteRackList = this.ConvOnLineFeedbackRemoteRackToProtocolRacks(moduleInfo.RTUGroupList);
            return protocolRacksInfo;
        }

        /// <summary>
        /// Assembles the full online configuration; if system info, module info, PlcResource or its
        /// Device is null, the config holds only the fieldbus type and no rack list.
        /// </summary>
        private ProtocolOnLineConfig ConvOnlineInfoToProtocolOnLineConfig(SystemInformation sysinfo, IOModuleDataInfo moduleInfo, FieldbusType fieldbusType, bool moveMainDeviceIntoList)
        {
            ProtocolOnLineConfig aOnLineConfig = new ProtocolOnLineConfig(fieldbusType);
            if (sysinfo != null && moduleInfo != null && this.PlcResource != null && this.PlcResource.Device != null)
            {
                aOnLineConfig.ProtocolRackList = this.ConvOnlineFeedbackToProtocolRackList(moduleInfo);
                // With moveMainDeviceIntoList the main device is built from the EIP remote-unit
                // path; otherwise it is built from the CPU device's status flags.
                if (moveMainDeviceIntoList)
                {
                    aOnLineConfig.ProtocolRackList.ProtocolMainRack.MainDevice = ConvOnline_EIP_RTU_ToProtocolModule(sysinfo, moduleInfo);
                }
                else
                {
                    aOnLineConfig.ProtocolRackList.ProtocolMainRack.MainDevice = ConvOnlineCPUinfoFromDeviceToProtocolModule(this.PlcResource.Device, sysinfo);
                }
                // In the EIP case the main device is also inserted at index 0 of the main rack's
                // module list, shifting the uploaded modules up by one; in the CPU case it stays
                // only in MainDevice.
                if(moveMainDeviceIntoList)
                { 
                    aOnLineConfig.ProtocolRackList.ProtocolMainRack.ModuleLists.Insert(0, aOnLineConfig.ProtocolRackList.ProtocolMainRack.MainDevice);
                }

                //更新Function Card的狀態
                //Module可能存在曾經連線上線改動的情況，所以這裡還是需要改
                //而且這裡僅限更新Function Card部分的狀態，不涉及到Module LabelName的設定
                if (moduleInfo.ManualSelectFunctionCard != null)
                {
                    int _cardIndex1 = 1; //直接填寫的Index
                    int _cardIndex2 = 2; //直接填寫的Index
                    #region Card Index 1
                    if (moduleInfo.ManualSelectFunctionCard.Card1ProductCode != 0)
                    {
                        ProtocolCard card1 = new ProtocolCard(moduleInfo.ManualSelectFunctionCard.Card1ProductCode, moduleInfo.ManualSelectFunctionCard.Card1Version);
                        if (aOnLineConfig.ProtocolRackList.ProtocolMainRack.MainDevice.ModuleCardDict.ContainsKey(_cardIndex1))
                        {
                            aOnLineConfig.ProtocolRackList.ProtocolMainRack.MainDevice.ModuleCardDict[_cardIndex1] = card1;
                        }
                        else
                        {
                            aOnLineConfig.ProtocolRackList.ProtocolMainRack.MainDevice.ModuleCardDict.Add(_cardIndex1, card1);
                        }
                    }
                    else
                    {
                        if (aOnLineConfig.ProtocolRackList.ProtocolMainRack.MainDevice.ModuleCardDict.ContainsKey(_cardIndex1))
                        {
                            aOnLineConfig.ProtocolRackList.ProtocolMainRack.MainDevice.ModuleCardDict.Remove(_cardIndex1);
                        }
                    }
                    #endregion Card Index 1
                    #region Card Index 2
                    if (moduleInfo.ManualSelectFunctionCard.Card2ProductCode != 0)
                    {
                        ProtocolCard card2 = new ProtocolCard(moduleInfo.ManualSelectFunctionCard.Card2ProductCode, moduleInfo.ManualSelectFunctionCard.Card2Version);
                        if (aOnLineConfig.ProtocolRackList.ProtocolMainRack.MainDevice.ModuleCardDict.ContainsKey(_cardIndex2))
                        {
                            aOnLineConfig.ProtocolRackList.ProtocolMainRack.MainDevice.ModuleCardDict[_cardIndex2] = card2;
                        }
                        else
                        {
                            aOnLineConfig.ProtocolRackList.ProtocolMainRack.MainDevice.ModuleCardDict.Add(_cardIndex2, card2);
                        }
                    }
                    else
                    {
                        if (aOnLineConfig.ProtocolRackList.ProtocolMainRack.MainDevice.ModuleCardDict.ContainsKey(_cardIndex2))
                        {
                            aOnLineConfig.ProtocolRackList.ProtocolMainRack.MainDevice.ModuleCardDict.Remove(_cardIndex2);
                        }
                    }
                    #endregion Card Index 2
                }
            }
            return aOnLineConfig;
        }
    }
}
