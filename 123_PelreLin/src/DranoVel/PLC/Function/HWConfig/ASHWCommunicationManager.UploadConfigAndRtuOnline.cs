/*
 * Turns the results of a hardware I/O scan and configuration upload into virtual rack models, and
 * runs the follow-up steps for remote RTU racks. HW_IOScan saves the CPU's I/O mapping, sets the
 * shared IsScan flag and starts the controller scan. The upload-finished handler rebuilds the
 * configuration on the UI thread and restores that mapping. It then runs the AS-FFTP01 parameter
 * read-back and clears IsScan. The Get* builders assemble main and remote racks from physical
 * module lists, closing each rack with a right-hand dummy module. A background thread connects
 * EtherNet/IP RTU heads and starts their online-mode check.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.Plc.Devices;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DIAStudio.Security;
using PelreLin.DranoVel.Security;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.Plc.Resources;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.IspProgramming;
using PelreLin.DranoVel.Threading;
using PelreLin.DranoVel.Product.Function;
using ResultStatus = PelreLin.DranoVel.Product.Function.ResultStatus;
using CommProcessMgr = PelreLin.DranoVel.Communication.CommProcessMgr;
using DIAModel = PelreLin.DranoVel.Configuration.CommonModel;

namespace PelreLin.DranoVel.Plc.Function.HWConfig
{
    /// <summary>
    /// AS Communication Manager
    /// </summary>
    partial class ASHWCommunicationManager : HWCommunicationManager
    {
        /// <summary>
        /// Get Fftp01 parameter setting
        /// </summary>
        private void GetFftp01ParameterSetting()
        {
            
            // Works only on the main rack's CPU module. It acts only during a scan whose last
            // function card is an AS-FFTP01, reading that card's parameters back from the device
            // with a user-supplied password.
            VirtualRack currentVirtualRack = ModuleSettingManager.VirtualRackList.MainRack;
            int currrentRackModuleCount = currentVirtualRack.ModuleLists.Count();

            int mainCpuModuleIndex = currentVirtualRack.RetIndexOfCPUModule();
            IControllerModuleBase cpuModule = currentVirtualRack.ModuleLists[mainCpuModuleIndex];

            // IsScan is set by HW_IOScan and cleared only after this method returns in the upload
            // continuation, so outside a scan nothing is read back.
            if (ModuleSettingManager.VirtualRackList.IsScan == true)
            {
                      
                if (cpuModule.FCCardBaseList == null)
                {
                    return;
                }

                // Only the last function card in the CPU's list is checked, so an AS-FFTP01 in an
                // earlier position is not handled here.
                IFunctionCardBase lastFunctionCard = cpuModule.FCCardBaseList.LastOrDefault();

                if (lastFunctionCard == null)
                {
                    return;
                }

                if (string.Equals(lastFunctionCard.ModuleName, "AS-FFTP01"))
                {
                    // The function-card change is raised before asking for the parameter setting,
                    // so GetFftpParameterSetting works on the card that was just detected.
                    this.HWModuleManager.Event_CPU_ChangeFunctionCard(cpuModule);

                    FftpParameterSetting fftpPrmSetting = this.HWModuleManager.GetFftpParameterSetting();
                    if (fftpPrmSetting == null)
                    {
                        HWMsg.WriteToLog("HWConfig: Get FftpParameter Setting. Module: " + cpuModule.ModuleName);
                        return;
                    }

                    // Starts as false, so if no WPF application exists and the dialog never opens,
                    // the code takes the "no" path and reports that defaults are loaded.
                    bool? res = new bool?(false);

                    if (Application.Current != null)
                    {
                        // Dispatcher.Invoke is synchronous, so this worker thread waits for the
                        // password dialog to close before reading res.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            res = fftpPrmSetting.ShowPasswordSettingView();
                        }));
                    }

                    // User select no
                    if (res.HasValue && !res.Value)
                    {
                        // Only an explicit false ends the read-back here; a null dialog result
                        // falls through and the upload runs.
                        HWMsg.MessageToErrorList(ErrorListItemType.Message, "AS-FFTP01 " + UIFrameworkManager.LanguageManager.GetString("CMS_NTC_LOAD_DEFAULT"), UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), ModuleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                        return;
                    }

                    // The temporary upload item carries the password from the dialog, and its
                    // ResultStatus is polled below to learn when the upload ends.
                    UploadItem tempUploadItem = new UploadItem("AS-FFTP01" + UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"), String.Empty, true, String.Empty)
                    {
                        RetainDisabled = true,
                        ParentNode = null,
                        DeviceSettingVisible = true,
                        Password = fftpPrmSetting.Secret,
                    };
                    fftpPrmSetting.UploadFromDevice(tempUploadItem);
                    // Blocks this thread for up to 150000 ms, that is 150 seconds, until the
                    // status leaves Processing; on timeout the status stays Processing and no
                    // warning is shown.
                    SpinWait.SpinUntil(() => !(tempUploadItem.ResultStatus == ResultStatus.Processing), 150000);

                    // Only a Failure status brings up the warning, which shows the item's
                    // description and says that AS-FFTP01 falls back to default parameters.
                    if (tempUploadItem.ResultStatus == ResultStatus.Failure)
                    {
                        MessageBoxService.Show(tempUploadItem.Description + "\r\n" + "AS-FFTP01" + UIFrameworkManager.LanguageManager.GetString("CMS_NTC_LOAD_DEFAULT"),
                            UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), ""
                                                    , MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
        }

        private EIPRack GetRack_From_EIP_RTU_IOModuleScan(ObservableCollection<PhysicalModule> RTUModuleList , string EIP_RTU_PartNumber)
        {
            // Builds an EtherNet/IP rack from scanned RTU modules in slot order: the head module
            // made from the part number comes first and is the main device, then each module that
            // converts, then a right dummy.
            RTUModuleList.Sort( o=> o.SlotNo );
            int RTUModuleCount = RTUModuleList.Count();
            EIPRack CalV = new EIPRack(EIP_RTU_PartNumber);
            // The new rack may already hold modules, so the list is cleared and the exact order of
            // modules is set below.
            CalV.ModuleLists.Clear();

            IControllerModuleBase EIPRTUInstance = AddModuleManager.CreateModuleByPartNumber(EIP_RTU_PartNumber);

            CalV.AddModuleToLast(EIPRTUInstance);
            // The head module is both the first module and the rack's main device, the same rule
            // the remote rack builder applies to index 0.
            CalV.MainDeviceModule_Set(EIPRTUInstance);

            for (int i = 0; i < RTUModuleCount; i++)
            {
                PhysicalModule PhysicalModuleIstance = RTUModuleList[i];

                // Conversion uses the rack's own FieldBusType; modules that return null are
                // dropped, so the rack can hold fewer modules than the scan listed.
                IControllerModuleBase ModuleIstance = ConvRemoteRackPhysicalModuleToModule(PhysicalModuleIstance, CalV.FieldBusType);
                if (ModuleIstance == null)
                {
                    continue;
                }

                CalV.AddModuleToLast(ModuleIstance);
            }

            //Dummy Module
            IControllerModuleBase lastDummyModule = new ControllerModule(DUMMY_MODULE_TYPE.DUMMY_RIGHT);
            // Every rack built in this file ends with a right-hand dummy module after the last
            // real module.
            CalV.AddModuleToLast(lastDummyModule);

            return CalV;
        }

        /// <summary>
        /// Get virtual main rack from communication manager
        /// </summary>
        /// <param name="CPUModuleList"></param>
        /// <param name="cpuPartNumber"></param>
        /// <returns></returns>
        private VirtualRack GetVirtualMainRackFromUploadConfig(ObservableCollection<PhysicalModule> CPUModuleList, string cpuPartNumber)
        {
            // Builds the main rack as an optional left dummy, the CPU, the uploaded modules in
            // SlotNo order, then a right dummy.
            CPUModuleList.Sort( o => o.SlotNo );
            int cpuModuleCount = CPUModuleList.Count();
            VirtualRack vRack = new VirtualRack(cpuPartNumber,ModuleSettingManager.VirtualRackList.CanConfigPowerModule, ModuleSettingManager.VirtualRackList.CanConfigLeftSideModuleOfCPU);
            vRack.ModuleLists.Clear();

            // When modules cannot be placed left of the CPU, a left dummy takes that position so
            // the CPU is always second in the list.
            if (ModuleSettingManager.VirtualRackList.CanConfigLeftSideModuleOfCPU == false)
            {
                IControllerModuleBase bridgeModule = new ControllerModule(DUMMY_MODULE_TYPE.DUMMY_LEFT);
                vRack.AddModuleToLast(bridgeModule);

                // For the AS100 series the left dummy is kept in the list but set fully
                // transparent.
                if (PlcResource.Device.DeviceDescription.Product.ProdSeries == ProductSeries_AS100)
                {
                    bridgeModule.Transparency = 0.0;
                }
            }


            

            // The CPU module comes from the part number, not from CPUModuleList, which holds only
            // the modules that follow it.
            IControllerModuleBase cpuModuleInstance = AddModuleManager.CreateModuleByPartNumber(cpuPartNumber);
            vRack.AddModuleToLast(cpuModuleInstance);

            for (int i = 0; i < cpuModuleCount; i++)
            {
                PhysicalModule phyicalModuleIstance = CPUModuleList[i];

                IControllerModuleBase ModuleIstance = ConvPhysicalModuleToModule(phyicalModuleIstance);

                if (ModuleIstance == null)
                {
                    continue;
                }

                vRack.AddModuleToLast(ModuleIstance);
            }

            //Dummy Module
            IControllerModuleBase lastDummyModule = new ControllerModule(DUMMY_MODULE_TYPE.DUMMY_RIGHT);
            vRack.AddModuleToLast(lastDummyModule);

            return vRack;
        }


        private ObservableCollection<IVirtualRack> GetVirtualRackListFromUploadConfig(ObservableCollection<RTUGroup> RTUGroupList, FieldbusType fieldBusType)
        {
            // Builds one remote rack per RTU group. For CANopen with gaps in rack numbers, the
            // list is padded with placeholder racks so each position matches a rack number
            // starting at 2.
            ObservableCollection<IVirtualRack> virtualRackList = new ObservableCollection<IVirtualRack>();
            int remoteRackCount = RTUGroupList.Count();
            virtualRackList.Clear();

            //設備上無從站,Dummy掃出虛擬從站
            if (fieldBusType == FieldbusType.CANopen && remoteRackCount > 0)
            {
                // Example: groups with RackNo 2 and 5 give a count of 2; the highest number 5 is
                // greater than 3, so there is a gap and the padding branch runs.
                if (RTUGroupList.OrderBy(x => x.RackNo).LastOrDefault().RackNo > remoteRackCount + 1)
                {
                    // Continuing the example, NeedCount is 5 - 1 = 4, so the loop looks for RackNo
                    // 2, 3, 4 and 5; 2 and 5 are found and 3 and 4 become placeholders, giving
                    // four racks.
                    int NeedCount = RTUGroupList.OrderBy(x => x.RackNo).LastOrDefault().RackNo - 1;
                    for (int RackNo = 0; RackNo < NeedCount; RackNo++)
                    {
                        //配置檔只有RackNo 2 以上的才會讀出
                        RTUGroup group = RTUGroupList.FirstOrDefault(x => x.RackNo == RackNo + 2);
                        if (group != null)
                        {
                            IVirtualRack virtualRack = GetVirtualRemoteRackFromUploadConfig(group, fieldBusType);
                            virtualRackList.Add(virtualRack);
                        }
                        else
                        {
                            // A null group makes the builder create a CANopen rack whose only real
                            // module is an AS00SCM-A head with a CANopen function card.
                            IVirtualRack virtualRack = GetVirtualRemoteRackFromUploadConfig(null, fieldBusType);
                            virtualRackList.Add(virtualRack);//加入一個假的 RTU模組或虛擬的佔位
                        }
                    }
                }
                else //未發生 RackNo間格,空號
                {
                    // With no gap, for example RackNo 2 and 3 with a count of 2 (3 is not greater
                    // than 3), groups are added in list order with no padding.
                    for (int i = 0; i < remoteRackCount; i++)
                    {
                        IVirtualRack virtualRack = GetVirtualRemoteRackFromUploadConfig(RTUGroupList[i], fieldBusType);
                        virtualRackList.Add(virtualRack);
                    }
                }
            }
            else
            {
                // For other fieldbus types groups are taken in list order, and rack numbers are
                // not checked.
                for (int i = 0; i < remoteRackCount; i++)
                {
                    IVirtualRack virtualRack = GetVirtualRemoteRackFromUploadConfig(RTUGroupList[i], fieldBusType);
                    virtualRackList.Add(virtualRack);
                }
            }

            return virtualRackList;
        }

        private IVirtualRack GetVirtualRemoteRackFromUploadConfig(RTUGroup RTUGroup, FieldbusType fieldBusType)
        {
            // Modules are gathered first, sorted by Index, and the first one names the rack and
            // becomes its main device.
            ObservableCollection<IControllerModuleBase> ModulelList = new ObservableCollection<IControllerModuleBase>();
            ModulelList.Clear();

            // A null group yields a head module only for CANopen; for other fieldbus types the
            // list stays empty.
            if (RTUGroup == null)
            {
                if (fieldBusType == FieldbusType.CANopen)
                {
                    IControllerModuleBase remoteRackMasterModule = AddModuleManager.CreateModuleByPartNumber("AS00SCM-A");
                    remoteRackMasterModule.AutoInstallFunctionCardByFieldbus(FieldbusType.CANopen);
                    ModulelList.Add(remoteRackMasterModule);
                }

            }
            else
            {
                for (int i = 0; i < RTUGroup.RTUModuleList.Count; i++)
                {
                    PhysicalModule phyicalModuleIstance = RTUGroup.RTUModuleList[i];

                    IControllerModuleBase ModuleIstance = ConvRemoteRackPhysicalModuleToModule(phyicalModuleIstance, fieldBusType);
                    if (ModuleIstance == null)
                    {
                        continue;
                    }

                    ModulelList.Add(ModuleIstance);
                }
            }

            // Sorting by Index puts the head module at position 0, and that module's name is used
            // as the rack name on the next line.
            ModulelList.Sort(o => o.Index);
            string rackModuleName = ModulelList[0].ModuleName;

           
            IVirtualRack remoteRack;
           
            if (fieldBusType == FieldbusType.CANopen)
            {
                remoteRack = new CANopenRack(rackModuleName);
            }
            else if (fieldBusType == FieldbusType.EtherNetIP)
            {
                remoteRack = new EIPRack(rackModuleName);
            }
            else if (fieldBusType == FieldbusType.DeviceNet)
            {
                remoteRack = new DeviceNetRack(rackModuleName);
            }
            else
            {
                // An unsupported fieldbus is logged and gets a CANopenRack, returned before the
                // fill loop, so it has no modules and no right dummy.
                HWMsg.WriteToLog("HWConfig - Load Cfg: Don't support this fieldBus" + fieldBusType.ToString());
                remoteRack = new CANopenRack(rackModuleName);
                return remoteRack;
            }

            if (remoteRack != null)
            {
                int moduleCount = ModulelList.Count ;
                // The rack's default module list is cleared so that it holds exactly the sorted
                // modules plus the closing dummy.
                remoteRack.ModuleLists.Clear();
                

                for (int i = 0; i < moduleCount; i++)
                {
                    IControllerModuleBase ModuleIstance = ModulelList[i];
                    remoteRack.AddModuleToLast(ModuleIstance);
                    // Only the first module, after the Index sort, is marked as the main device.
                    if( i == 0 )
                    {
                        remoteRack.MainDeviceModule_Set(ModuleIstance);
                    }
                }

                //Dummy Module
                IControllerModuleBase lastDummyModule = new ControllerModule(DUMMY_MODULE_TYPE.DUMMY_RIGHT);
                remoteRack.AddModuleToLast(lastDummyModule);
                
            }

            return remoteRack;
        }

        //入口14.
        //大部分的設定由前面準之, IsEnableOnLine == true
        private void HW_EIP_RTU_OnLine()
        {
            // Runs on the background thread from InitThread_HW_EIP_RTU_OnLine and acts only for
            // EtherNet/IP remote networks in single-rack mode.
            FieldbusType SelectedRemoteNetwork = ModuleSettingManager.ModuleRemoteNetwork.SelectedNetwork;
            bool IsErrRlt = false;
            ObservableCollection<IVirtualRack> PRackList = null;

            if( SelectedRemoteNetwork == FieldbusType.EtherNetIP && 
                ModuleSettingManager.DevRackMode == DIAModel.EnumData.DevUseRackMode.SingleRack &&
                ModuleSettingManager != null && ModuleSettingManager.VirtualRackList != null)
            {
                PRackList = ModuleSettingManager.VirtualRackList.RetRemoteRackInstaceByType(SelectedRemoteNetwork, 
                                                                                            out IsErrRlt);
                // The per-rack loop runs only when the lookup reports IsErrRlt as true.
                if( IsErrRlt == true )
                {
                    foreach( IVirtualRack VRack in PRackList)
                    {
                        // Dummy racks and racks without a main device have nothing to connect to
                        // and are skipped.
                        if( VRack.IsDummyRack == true )
                        {
                            continue;
                        }
                        IControllerModuleBase IModule  = VRack.MainDeviceModule;
                        if(IModule == null )
                        {
                            continue;
                        }
                        
                        ASModule CalModuleInstance     = GetASModuleInstanceByModuleID(IModule.ID);
                        if(CalModuleInstance == null )
                        {
                            continue;
                        }
                        // The address comes from the module's parameters; a module with no
                        // communication instance or no address is skipped without a message.
                        string CalModuleIPAddress = CalModuleInstance.Parameter_GetIP_From_AS_SCM_RTU_with_FEN02();

                        if( CalModuleInstance.scmCommunicationInstance == null ||
                            string.IsNullOrEmpty(CalModuleIPAddress) == true)
                        {
                            continue;
                        }
                        // Before connecting, the stored IP is replaced only when it differs from
                        // the parameter value, so an existing setup is kept when nothing changed.
                        if(CalModuleInstance.scmCommunicationInstance.IsConnected == false )
                        {
                            if( CalModuleIPAddress != CalModuleInstance.scmCommunicationInstance.Setup.EthernetSetup.SetupData.IP)
                            {
                                CalModuleInstance.scmCommunicationInstance.SetIpAddress(CalModuleIPAddress);
                            }
                            CalModuleInstance.scmCommunicationInstance.Connect();
                        }

                        // The connection count goes up by one whether or not the connection
                        // succeeded.
                        int count = EIP_RTU_GetConnectionCount(CalModuleInstance);
                        count+=1;
                        EIP_RTU_SetConnectionCount( CalModuleInstance, count);

                        if (CalModuleInstance.scmCommunicationInstance.IsConnected == true )
                        {
                            //CommProcessMgr
                            CalModuleInstance.scmCommunicationInstance.ProcessManager.OnFinishEIP_RTU_HwOnlineModeEvent += ProcessManager_OnFinishEIP_RTU_HwOnlineModeEvent;
                            // OnlineCounterExec above 1 turns off exception updating, so only the
                            // first run reports exceptions, as the comment below states.
                            bool IsUpdateException = true;
                            // 10/15需求，執行線上配置只需要檢測其中一個
                            // Run only one connection(first connection to be checked)
                            if (OnlineCounterExec > 1)
                            {
                                IsUpdateException = false;
                            }
                            // The online-mode run is asynchronous; its result arrives through the
                            // OnFinishEIP_RTU_HwOnlineModeEvent handler subscribed just above.
                            CalModuleInstance.scmCommunicationInstance.ProcessManager.ExeEIP_RTU_HwOnlineMode(null,IModule.ID, IsUpdateException, true);
                        }
                        else
                        {
                            // The error-list entry depends on EIP_RTU_IsNeedToShowCOnnectionMsg,
                            // but the rack is marked as mismatched on every failed connection.
                            if( EIP_RTU_IsNeedToShowCOnnectionMsg(CalModuleInstance) == true )
                            {
                                string msg = UIFrameworkManager.LanguageManager.GetString("BOP_Online") + " " +
                                             UIFrameworkManager.LanguageManager.GetString("BOP_Stop") + "  " +
                                             UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_REMOTE") + ": " + CalModuleInstance.UIModuleInstane.ModuleName + "  " +
                                             UIFrameworkManager.LanguageManager.GetString("NWC_IP") + ": "+ CalModuleIPAddress + "\r\n" +
                                             UIFrameworkManager.LanguageManager.GetString("HWC_MSG_FAIL_CONNECT_IP"); ;
                                HWMsg.MessageToErrorList(
                                           ErrorListItemType.Error,
                                           msg,
                                           UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"),
                                              ModuleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName +
                                           " - " + VRack.Name);
                            }
                            VRack.SetOnlineStatusToMismacth();
                        }
                    }
                }

            }
        }


        /// <summary>
        /// Process IO Module Scan
        /// </summary>
        private void HW_IOScan()
        {
            // The CPU's I/O mapping is saved before the scan and restored in the upload-finished
            // handler, which then sets CpuIOMappingXml to null.
            CpuIOMappingXml = ModuleSettingManager.VirtualRackList.MainRack.MainDeviceModule.SaveIOMappingInfo();
            // IsScan stays true until the upload continuation clears it after the AS-FFTP01
            // read-back.
            ModuleSettingManager.VirtualRackList.IsScan = true;
            // Each handler is removed before it is added, so repeated scans leave exactly one
            // subscription per event.
            CommunicationProcessMgr.OnDiffLabelNameEvent -= CommunicationProcessMgr_OnDiffLabelNameEvent;
            CommunicationProcessMgr.OnDiffLabelNameEvent += CommunicationProcessMgr_OnDiffLabelNameEvent;

            CommunicationProcessMgr.OnProgressIOModuleScanEvent -= CommunicationProcessMgr_OnProgressIOModuleScanEvent;
            CommunicationProcessMgr.OnProgressIOModuleScanEvent += CommunicationProcessMgr_OnProgressIOModuleScanEvent;

            CommunicationProcessMgr.OnFinishIOModuleScanEvent -= CommunicationProcessMgr_OnFinishIOModuleScanEvent;
            CommunicationProcessMgr.OnFinishIOModuleScanEvent += CommunicationProcessMgr_OnFinishIOModuleScanEvent;

            // Starts the controller I/O module scan; progress and completion come back through the
            // handlers subscribed above.
            CommunicationProcessMgr.ExeControllerIOModuleScan(true);
        }
        /// <summary>
        /// get connected device
        /// </summary>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        private bool IsDeviceConnectedMatch(CommProcessManager commProcessMgr, out string errorMsg)
        {
            // Maps the verification result to a localized message and returns true only for
            // VERIFY_COMM_OK; result types not listed below return false with an empty message.
            bool result = false;
            errorMsg = string.Empty;

            VerifyCommgrResultType resultType = VerifyCommgrResultType.Find_Device_Fail;
            // With no manager, resultType stays Find_Device_Fail, so the device-not-found message
            // is set here and set again below.
            if (commProcessMgr != null)
            {
                resultType = commProcessMgr.VerifyCommgrCommunication();
            }
            else
            {
                errorMsg = UIFrameworkManager.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_FOUND");
            }

            if (resultType == VerifyCommgrResultType.VERIFY_COMM_OK)
            {
                result = true;
            }
            else if (resultType == VerifyCommgrResultType.ConnectFail)
            {
                errorMsg = UIFrameworkManager.LanguageManager.GetString("COM_DEVICE_COMMUNICATION_FAIL");
            }
            else if (resultType == VerifyCommgrResultType.Find_Device_Fail)
            {
                errorMsg = UIFrameworkManager.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_FOUND");
            }
            else if (resultType == VerifyCommgrResultType.Find_Another_Device)
            {
                errorMsg = UIFrameworkManager.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_MATCHED");
            }

            return result;
        }
        /// <summary>
        /// register upload event to sync upload information from physical module
        /// </summary>
        /// <param name="rlt">communication result</param>
        private void HWCommunicationManager_OnFinishModuleDataInfoUploadEvent(IOModuleDataInfo rlt)
        {
            // After the module data upload, the CPU parameter recover handler is removed and then
            // added, so it is subscribed exactly once.
            RegisterUploadEventFromParameter(false);
            // 先解綁定上傳參數回來的事件
            (PlcResource.ParameterUnit as PlcParameterSetting).OnFinishCPUParameterRecover -= HWCommunicationManager_OnFinishCPUParameterRecover;
            (PlcResource.ParameterUnit as PlcParameterSetting).OnFinishCPUParameterRecover += HWCommunicationManager_OnFinishCPUParameterRecover;
            

            // When InvokeHelper.IsSupported is false, nothing below runs: the configuration is not
            // synced, the mapping is not restored and IsScan is not cleared.
            if (InvokeHelper.IsSupported == true)
            {

                // The work runs on a pool thread, while the UI-bound rebuild is sent back to the
                // dispatcher.
                Task.Factory.StartNew(() => 
                {
                    
                    this.ModuleSettingManager.PopLoadingIcon = true;
                    // The fieldbus type is read before the dispatcher call and passed into the
                    // sync method.
                    FieldbusType currentSelectRemoteNW = this.GetCurrentFieldbusType();

                    if ( Application.Current != null)
                    {
                        // The sync and the restore of the saved I/O mapping run in one dispatcher
                        // call, so the mapping goes onto the rebuilt main device module.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            this.SyncHWCommunicationManager_OnFinishModuleDataInfoUploadEvent(rlt, currentSelectRemoteNW);


                            ModuleSettingManager.VirtualRackList.MainRack.MainDeviceModule.LoadIOMappingInfo(CpuIOMappingXml);
                        });
                    }

                    // The saved mapping is cleared even when no application exists and the restore
                    // above was skipped.
                    CpuIOMappingXml = null;
                    IsNeedReadBackRegisterRangeInfo = true;
                }).ContinueWith((x) =>
                {
                    //Get Fftp01 parameter setting
                    GetFftp01ParameterSetting();
                    // ContinueWith without options runs even if the first task faulted, so IsScan
                    // and the loading icon are always reset here, after the AS-FFTP01 step.
                    this.ModuleSettingManager.VirtualRackList.IsScan = false; 
                    this.ModuleSettingManager.PopLoadingIcon = false;

                    
                });
            }
        }

        //handle the event that finish CPU parameter recover.
        void HWCommunicationManager_OnFinishCPUParameterRecover(CommProcessMgr.ResultStatus rlt)
        {

            (PlcResource.ParameterUnit as PlcParameterSetting).OnFinishCPUParameterRecover -= HWCommunicationManager_OnFinishCPUParameterRecover;
            
            // The handler unsubscribes itself first, so each registration fires only once. It then
            // ends the upload state and signals progress.
            if (ModuleSettingManager != null)
            {
                if (ModuleSettingManager.VirtualRackList != null)
                {
                    ModuleSettingManager.VirtualRackList.IsRunningHWUpload = false;
                }

                // 進度條動畫隨著上載進度格數增減而移動
                if(ModuleSettingManager.Event_HW_Upload_ModuleArrangement_Parameter_Done != null)
                {
                    ModuleSettingManager.Event_HW_Upload_ModuleArrangement_Parameter_Done();
                }


                // A link confirmation is raised when any supported network already has a remote
                // rack in the rack list.
                bool IsNeedAutoStandAloneLink = false;
                if( ModuleSettingManager.ModuleRemoteNetwork != null && 
                    ModuleSettingManager.ModuleRemoteNetwork.SupportNetworkList != null &&
                    ModuleSettingManager.VirtualRackList != null)
                {
                    foreach (KeyValuePair<FieldbusType, String> test in ModuleSettingManager.ModuleRemoteNetwork.SupportNetworkList)
                    {
                        if( ModuleSettingManager.VirtualRackList.isExistAnyRemoteRackByFieldbus(test.Key) == true)
                        {
                            IsNeedAutoStandAloneLink = true;
                            break;
                        }
                    }

                }
                else 
                {
                    // When the network information or rack list is missing, the confirmation is
                    // raised anyway, because no check is possible.
                    IsNeedAutoStandAloneLink = true;
                }

                if ( IsNeedAutoStandAloneLink == true)
                {
                    RaiseConfirmConnectionCPUToRTU();
                }
            }
        }

        /// <summary>
        /// Init Thread_HW_EIP_RTU_OnLine 
        /// </summary>
        private void InitThread_HW_EIP_RTU_OnLine()
        {
            // HW_EIP_RTU_OnLine blocks on connections, so it runs on its own thread; each call
            // replaces the stored thread reference.
            thread_HW_EIP_RTU_OnLine = new Thread(HW_EIP_RTU_OnLine);
            // A background thread does not keep the process alive at exit.
            thread_HW_EIP_RTU_OnLine.IsBackground = true;
            thread_HW_EIP_RTU_OnLine.Start();
        }
    }
}
