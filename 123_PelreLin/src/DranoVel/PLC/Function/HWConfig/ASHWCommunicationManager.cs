/*
 * Connects the hardware-configuration view to a controller and its EtherNetIP remote units. The
 * rack list is turned into one IOModuleDataInfo packet, which is used both for the blocking online
 * consistency check and for switching hardware online mode on or off. Each remote rack's head
 * module has its own communication instance, used for parameter download, IO scan and connection
 * checks. _currentSelectRemoteNW is shared state: the packet conversion, IO scan and online switch
 * all overwrite it. IsHWRealGoOnLine is set by HWOnline and read by TriggerHWOnline and Dispose,
 * which switches hardware offline before it detaches the event handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.LCWizard;
using PelreLin.DranoVel.LCWizard.Interface;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.Plc.Devices;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.Plc.Product;
using System.Collections.ObjectModel;
using System.Threading;
using PelreLin.DranoVel.Plc.Function.HWConfig;

namespace PelreLin.DranoVel.Plc.Function.HWConfig
{
    internal partial class ASHWCommunicationManager : HWCommunicationManager
    {
        /// <summary>
        /// Length of the enable-flag array sent to the controller.
        /// ConvVirtualRackListToProtocolFormat fills it in order from index 0 with one flag per
        /// module whose enable status is visible.
        /// </summary>
        private const int MaxModuleQuantityOnCpuGroup = 32;
        private const string ProductSeries_AS100 = "AS100";
        /// <summary>
        /// Holds the fieldbus last chosen by whichever of the packet conversion, IO scan or
        /// HWOnline ran most recently.
        /// </summary>
        private FieldbusType _currentSelectRemoteNW;
        private bool _isDisposed;
        /// <summary>
        /// IsOnlineCheckPassHWArrangement clears this flag and the next one before each check. It
        /// polls the finished flag and reads this result only after polling stops.
        /// </summary>
        private bool _isOnlineCheckRltHWArrangement;
        private bool _isOnlineCheckRltHWArrangementFinished;
        private int _onlineCounterExec;
        private ManualResetEvent _pauseEvent;
        private LCWizardManager currentOpenedLCWizardMgr;
        private bool EIP_RTU_IsShowConfirmMsg;
        private ILCCommDataInfo lcEventResultData;
        private List<ILCCommDataInfo> lcEventResultDataList;
        private int _onlineCounter;
        private Thread thread_HW_EIP_RTU_OnLine;
        private Task thread_HW_Main_Online;
        private ON_LINE_PROCESS_STATE OnLineProcessState = ON_LINE_PROCESS_STATE.SYNC_DATA_DONE_WAIT_NEW_PKT;
        private bool IsNeedReadBackRegisterRangeInfo = true;

        /// <summary>
        /// Writes go through Set with OnlineCounterExecChanged, so a change can raise a
        /// notification. HWOnline resets the value to 0 on every switch.
        /// </summary>
        private int OnlineCounterExec
        {
            get => _onlineCounterExec;
            set => Set(ref _onlineCounterExec, value, OnlineCounterExecChanged);
        }

        /// <summary>
        /// Keyed by remote head module. Dispose clears the dictionary and sets it to null.
        /// </summary>
        private Dictionary<ASModule, int> DicEIP_RTU_ConnectionCount = new Dictionary<ASModule, int>();

        public ASHWCommunicationManager(IPlcResource plcResource, ModuleSettingManager msManager, HWModuleManager hwModuleMgr) : base(plcResource, msManager, hwModuleMgr)
        {
        }

        /// <summary>
        /// Downloads parameters to EtherNetIP remote racks one at a time, awaiting each rack's
        /// finish event before the next rack starts. Failures go to the error list and do not stop
        /// the loop. A cancelled token completes the current wait with false, so that rack is
        /// reported as a download error rather than an exception being thrown, and the loop still
        /// moves on to the next rack.
        /// </summary>
        public override async Task DownloadAllEIPRtuParamtersAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            if (GetCurrentFieldbusType() != FieldbusType.EtherNetIP)
                return;

            bool hasRack;
            // hasRack is not consulted here. When the collection is empty the loop simply does
            // nothing.
            var rtuRacks = ModuleSettingManager.VirtualRackList.RetRemoteRackInstaceByType(FieldbusType.EtherNetIP, out hasRack);
            foreach (var rtuRack in rtuRacks)
            {
                if (rtuRack.IsDummyRack)
                    continue;
                // The first module in the rack is treated as the remote head. When ModuleLists is
                // null or empty the result is null and the rack is skipped without a log entry.
                IControllerModuleBase module = rtuRack.ModuleLists?.FirstOrDefault();
                if (module != null)
                {
                    ASModule scmModule;
                    IVirtualRack rack;
                    string rtuSecondaryName;
                    string rtuCommIP;
                    Get_EIP_RTU_InfoByModuleID(module.ID, out scmModule, out rack, out rtuSecondaryName, out rtuCommIP);
                    // A download needs both a communication instance and a non-empty IP. If either
                    // is missing, the else branch logs which of the three lookups came back empty.
                    if (scmModule?.scmCommunicationInstance != null && !string.IsNullOrEmpty(rtuCommIP))
                    {
                        // An existing connection is reused as it is. The IP is set and a
                        // connection made only when the instance is disconnected.
                        if (!scmModule.scmCommunicationInstance.IsConnected)
                        {
                            scmModule.scmCommunicationInstance.SetIpAddress(rtuCommIP);
                            if (!scmModule.scmCommunicationInstance.Connect())
                            {
                                string moduleName = Language.HWC_MODULE_REMOTE + ": " + scmModule.UIModuleInstane.ModuleName +
                                                    " " + Language.NWC_IP + ": " + rtuCommIP + Environment.NewLine +
                                                    Language.HWC_MSG_DOWNLOAD_FAIL_CONNECT_IP_EIP_RTU;
                                HWMsg.MessageToErrorList(ErrorListItemType.Error, moduleName, Language.BOP_HWconfig,
                                    ModuleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName + " - " + rack.Name);
                                // If the connection cannot be made, the download for this rack is
                                // skipped and the loop goes on to the next rack.
                                continue;
                            }
                        }

                        ParameterDataInfo downloadParameterDataInfo;
                        scmModule.ParameterSetting.SetRTU_DownloadParameterDataInfo(out downloadParameterDataInfo);

                        // Bridges the finish event to await. Both the event and cancellation
                        // complete it with TrySetResult, so whichever comes second is ignored.
                        var tcs = new TaskCompletionSource<bool>();
                        // The registration is disposed when the using block ends, so a
                        // cancellation that comes after this rack finishes has no effect on its
                        // completed task.
                        using (var cancellationRegistration = cancellationToken.Register(() => { tcs.TrySetResult(false); }))
                        {
                            // Only the status argument is used. Any finish event from this process
                            // manager completes the wait, whatever module ID it carries.
                            Action<object, string, ResultStatus> onFinished = (scmID, commMsg, resultStatus) =>
                            {
                                tcs.TrySetResult(resultStatus == ResultStatus.Success);
                            };

                            var processManager = scmModule.scmCommunicationInstance.ProcessManager;

                            // Subscribed before the download starts, so a finish event raised
                            // during ExeEIPRtuDownloadParameter is still caught.
                            processManager.OnFinishEipRtuParameterDownloadEvent += onFinished;
                            try
                            {
                                processManager.ExeEIPRtuDownloadParameter(downloadParameterDataInfo);

                                // Apart from the cancellation token there is no timeout. If the
                                // finish event never arrives and the token is not cancelled, this
                                // wait does not end.
                                bool result = await tcs.Task;

                                if (result)
                                {
                                    RaiseDownloadRTUParameterCompleted(module);
                                }
                                else
                                {
                                    string moduleName = Language.COM_EIP_DEVICE_DOWNLOAD_ERROR + ", "
                                                        + Language.HWC_MODULE_REMOTE + ": " + scmModule.UIModuleInstane.ModuleName +
                                                        " " + Language.NWC_IP + ": " + rtuCommIP + Environment.NewLine +
                                                        Language.HWC_MSG_FAIL_CONNECT_IP;
                                    HWMsg.MessageToErrorList(ErrorListItemType.Error, moduleName, Language.BOP_HWconfig,
                                                        ModuleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName + " - " + rack.Name);
                                }
                            }
                            finally
                            {
                                // Unsubscribed in finally, so the handler is removed even if the
                                // download call throws.
                                processManager.OnFinishEipRtuParameterDownloadEvent -= onFinished;
                            }
                        }
                    }
                    else
                    {
                        bool flag_scm = scmModule == null;
                        bool flag_scmCommunicationInstance = scmModule?.scmCommunicationInstance == null;
                        bool flag_ipNull = string.IsNullOrEmpty(rtuCommIP);
                        HWMsg.WriteToLog($"Get_EIP_RTU_InfoByModuleID fail! scmNull = {flag_scm}, scmCommunicationNull = {flag_scmCommunicationInstance}, ipNull = {flag_ipNull}");
                    }
                    scmModule = null;
                    rack = null;
                    rtuCommIP = null;
                }
            }
        }

        /// <summary>
        /// Blocks the calling thread while the controller compares its real hardware with the
        /// configured rack list. The result is returned and also stored in ModuleSettingManager.
        /// </summary>
        public override bool IsOnlineCheckPassHWArrangement()
        {
            bool result = false;
            int ReTryCounter = 0;

            // Both flags are cleared first so that a result left over from an earlier check cannot
            // be returned.
            _isOnlineCheckRltHWArrangementFinished = false;
            _isOnlineCheckRltHWArrangement = false;
            IOModuleDataInfo ioModuleDataInfo = ConvVirtualRackListToProtocolFormat(ModuleSettingManager.VirtualRackList);
            if (ioModuleDataInfo != null)
            {
                // Subscribed before the check is sent, so a quick reply is not lost. The handler
                // is removed again after polling, whether the check finished or timed out.
                CommunicationProcessMgr.OnFinishHwOnlineCheckEvent +=
                    CommunicationProcessMgr_OnFinishHwOnlineCheckEvent;
                CommunicationProcessMgr.ExeControllerHwOnlineCheck(ioModuleDataInfo);
                // Waits at most ten one-second rounds, about ten seconds in all, for the finish
                // event. On timeout the result stays false, as it was cleared before the check.
                for (; (!_isOnlineCheckRltHWArrangementFinished) && (ReTryCounter < 10); ReTryCounter++)
                    SpinWait.SpinUntil(() => _isOnlineCheckRltHWArrangementFinished, 1000);
                CommunicationProcessMgr.OnFinishHwOnlineCheckEvent -=
                    CommunicationProcessMgr_OnFinishHwOnlineCheckEvent;
            }
            // When the rack list cannot be converted, no check is sent and false is returned and
            // recorded.
            result = _isOnlineCheckRltHWArrangement;
            ModuleSettingManager.IsConsistentHWArrangement_OnlineCheck = result;
            return result;
        }

        /// <summary>
        /// Passing true sets IsRunningHWUpload and subscribes the upload-finished handler. Passing
        /// false only unsubscribes: IsRunningHWUpload is not reset here.
        /// </summary>
        public override void RegisterUploadEventFromParameter(bool registerOrNot)
        {
            if (ModuleSettingManager != null && ModuleSettingManager.VirtualRackList != null)
            {
                if (registerOrNot)
                {
                    ModuleSettingManager.VirtualRackList.IsRunningHWUpload = registerOrNot;
                }
            }

            if (registerOrNot)
            {
                ((PlcResource.ParameterUnit as PlcParameterSetting)).OnFinishModuleDataInfoUploadEvent +=
                    HWCommunicationManager_OnFinishModuleDataInfoUploadEvent;
            }
            else
            {
                ((PlcResource.ParameterUnit as PlcParameterSetting)).OnFinishModuleDataInfoUploadEvent -=
                    HWCommunicationManager_OnFinishModuleDataInfoUploadEvent;
            }
        }

        /// <summary>
        /// Runs only for EtherNetIP, and only when at least one remote rack of that type exists.
        /// Each rack is passed to Upload_EIP_RTU_Parameters in turn. Unlike the download, dummy
        /// racks are not filtered out here.
        /// </summary>
        public override void UploadAllEIPRtuParamters()
        {
            if (GetCurrentFieldbusType() != FieldbusType.EtherNetIP)
                return;

            ObservableCollection<IVirtualRack> rtuRacks;
            bool hasRack;
            rtuRacks = ModuleSettingManager.VirtualRackList.RetRemoteRackInstaceByType(FieldbusType.EtherNetIP, out hasRack);

            if (hasRack == false)
                return;

            foreach (IVirtualRack rtuRack in rtuRacks)
            {
                Upload_EIP_RTU_Parameters(rtuRack);
            }
        }

        /// <summary>
        /// Builds the controller packet. The main rack's modules come first, then the fieldbus
        /// type, CPU parameters, remote groups for the current fieldbus and, depending on the IO
        /// allocation mode, the module enable flags. Both the online check and HWOnline use it.
        /// </summary>
        protected override IOModuleDataInfo ConvVirtualRackListToProtocolFormat(VirtualRackList rackList)
        {
            // Cleared at the start of every conversion, so each packet starts from an empty
            // parameter list.
            ModuleParameterList.Clear();
            IOModuleDataInfo ioModuleDataInfo = new IOModuleDataInfo(scanParameter: false);
            ioModuleDataInfo.CPUModuleList = ConvVirtualRackToPhyModule(rackList.MainRack, 0);

            // This is a side effect on shared state: every conversion overwrites
            // _currentSelectRemoteNW with the current fieldbus type.
            _currentSelectRemoteNW = GetCurrentFieldbusType();
            if (_currentSelectRemoteNW == FieldbusType.EtherNetIP)
            {
                ioModuleDataInfo.CurFieldbusType =
                    IOModuleDataInfo.FieldbusType.EtherNetIP;
            }
            else
            {
                // Every fieldbus value other than EtherNetIP is encoded as EtherCAT_Master.
                ioModuleDataInfo.CurFieldbusType =
                    IOModuleDataInfo.FieldbusType.EtherCAT_Master;
            }
            ioModuleDataInfo.CPUParameter = (PlcResource.ParameterUnit as PlcParameterSetting).GetAllPLCandFFTP01Parameters();
            bool hasRack;
            ObservableCollection<IVirtualRack> remoteRackInstaces =
                rackList.RetRemoteRackInstaceByType(_currentSelectRemoteNW, out hasRack);
            // When no rack matches the current fieldbus but other remote racks exist, RTUGroupList
            // is left unset and only a log line is written.
            if (hasRack)
                ioModuleDataInfo.RTUGroupList = ConvVirtualRemoteRackByFieldBusType(remoteRackInstaces);
            else if (rackList.HasRemoteRack)
                HWMsg.WriteToLog(Title + "remote rack list info is not exist. Fieldbus:" + _currentSelectRemoteNW.ToString());

            #region Sync module enable/disable to PLC when power on by AllowAutoCheck or Manually option
            // In any other IO allocation mode, HasModuleConfigurationEnable is left as the
            // constructor set it and no enable flags are sent.
            if (rackList.IoAllocationMode == IoAllocationSettingWhenPowerOnMode.Auto ||
                rackList.IoAllocationMode == IoAllocationSettingWhenPowerOnMode.Manual)
            {
                ioModuleDataInfo.ModuleEnable.HasModuleConfigurationEnable = true;
                ioModuleDataInfo.ModuleEnable.ModuleConfigurationEnable = new bool[MaxModuleQuantityOnCpuGroup];
                // count runs on across the main rack and, in Manual mode, the remote racks.
                // Example: three visible main-rack modules fill slots 0–2, and two visible modules
                // on the first remote rack fill slots 3–4. The remaining slots keep the bool
                // default, false.
                int count = 0;
                foreach (IControllerModuleBase module in (rackList.MainRack as VirtualRackBase).ModuleLists)
                {
                    // A module whose enable status is not visible takes no slot. A flag's index is
                    // therefore its position among visible modules, not its rack slot.
                    if (module.EnableStatusIsVisible)
                    {
                        ioModuleDataInfo.ModuleEnable.ModuleConfigurationEnable[count] = module.ModuleEnable;
                        count++;
                    }
                }
                if (rackList.IoAllocationMode == IoAllocationSettingWhenPowerOnMode.Manual)
                {
                    foreach (IVirtualRack rack in rackList.RemoteRackList)
                    {
                        foreach (IControllerModuleBase module in rack.ModuleLists)
                        {
                            if (module.EnableStatusIsVisible)
                            {
                                ioModuleDataInfo.ModuleEnable.ModuleConfigurationEnable[count] = module.ModuleEnable;
                                count++;
                            }
                        }
                    }
                }
            }
            #endregion

            return ioModuleDataInfo;
        }

        /// <summary>
        /// The _isDisposed flag makes repeated calls do nothing. Hardware is switched offline even
        /// when disposing is false, so the controller leaves online mode before anything else is
        /// torn down.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            if (IsHWRealGoOnLine)
            {
                HWOnline(false, ModuleSettingManager.ModuleRemoteNetwork.SelectedNetwork);
            }
            if (disposing)
            {
                // These lines remove exactly the handlers added in InitEventOfModuleSettingManager
                // and InitEventOfHWModuleManager.
                ModuleSettingManager.Event_RTURequestToIOScan -= Event_RequestToIOScan;
                ModuleSettingManager.Event_HW_GetIsDeviceOnLine -= IsDeviceOnLine;
                ModuleSettingManager.Event_HW_IOScan -= Event_HW_IOScan;
                ModuleSettingManager.Event_HW_Online -= Event_HW_Online;
                this.HWModuleManager.Event_LCWizard_ModuleUpload -= Event_LCWizard_ModuleUpload;
                this.HWModuleManager.Event_LCWizard_ModuleDownload -= Event_LCWizard_ModuleDownload;
                this.HWModuleManager.Event_LCWizard_ModuleOnlineMonitor -= Event_LCWizard_ModuleOnlineMonitor;
                this.HWModuleManager.Event_LCWizard_ModuleUserCommand -= Event_LCWizard_ModuleUserCommand;
                this.HWModuleManager.Event_LCWizard_ModuleCheckConnectionStatus -= Event_LCWizard_ModuleCheckConnectionStatus;
                DicEIP_RTU_ConnectionCount.Clear();
                DicEIP_RTU_ConnectionCount = null;
                _pauseEvent?.Dispose();
                _pauseEvent = null;
            }
            _isDisposed = true;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Scans only when the fieldbus is supported and communication works. Otherwise nothing is
        /// recorded and _currentSelectRemoteNW stays as it was.
        /// </summary>
        protected override void Event_HW_IOScan(FieldbusType selectedRemoteNetworkView)
        {
            if (IsSupportOperationByFieldbusType(selectedRemoteNetworkView))
            {
                if (!IsCommunicationWork())
                    return;

                _currentSelectRemoteNW = selectedRemoteNetworkView;
                HW_IOScan();
            }
        }

        /// <summary>
        /// Starts an IO scan on one remote head module through that module's own communication
        /// instance. Unlike the download, it always sets the IP and calls Connect, even when the
        /// instance may already be connected.
        /// </summary>
        protected override void Event_RequestToIOScan(FieldbusType fieldbusType, IVirtualRack rack, PelreLin.DranoVel.Configuration.CommonModel.Hardware.IControllerModuleBase mainModule, bool IsShowConfirmMsg)
        {
            if (mainModule != null)
            {
                ASModule scmModule;
                IVirtualRack rtuRack;
                string rtuSecondaryName;
                string rtuCommIP;
                Get_EIP_RTU_InfoByModuleID(mainModule.ID, out scmModule, out rtuRack, out rtuSecondaryName, out rtuCommIP);
                // The confirm-message choice is stored before any check, so it changes even when
                // the scan does not start.
                this.EIP_RTU_IsShowConfirmMsg = IsShowConfirmMsg;
                if (scmModule?.scmCommunicationInstance != null && !string.IsNullOrEmpty(rtuCommIP))
                {
                    scmModule.scmCommunicationInstance.SetIpAddress(rtuCommIP);
                    if (scmModule.scmCommunicationInstance.Connect())
                    {
                        Register_EIP_RTU_IOScan_Event(scmModule, false);
                        Register_EIP_RTU_IOScan_Event(scmModule, true);
                        // The head module's ID is passed so that the scan applies to that remote
                        // unit.
                        scmModule.scmCommunicationInstance.ProcessManager.ExeEIP_RTU_IOModuleScan(true, mainModule.ID);
                    }
                    else
                    {
                        // Text is looked up by resource key through the LanguageManager rather
                        // than through the Language properties used in the download path.
                        string moduleName = 
                            UIFrameworkManager.LanguageManager.GetString("HWC_IOSCAN") + " " +
                            UIFrameworkManager.LanguageManager.GetString("BOP_Stop") + "  " +
                            UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_REMOTE") +": " + scmModule.UIModuleInstane.ModuleName + "  " +
                            UIFrameworkManager.LanguageManager.GetString("NWC_IP") + ": " + rtuCommIP + "\r\n" + 
                            UIFrameworkManager.LanguageManager.GetString("HWC_MSG_FAIL_CONNECT_IP");
                        HWMsg.MessageToErrorList(ErrorListItemType.Error, moduleName, UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"),
                            ModuleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName + " - " + rtuRack.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Switches controller hardware online mode. Going online builds the packet, subscribes the
        /// difference, progress and finish handlers, and then sends the request. Going offline
        /// removes the difference and finish handlers, sends a request with no packet and then
        /// removes the synced-back module list.
        /// </summary>
        protected override void HWOnline(bool isGoOnline, FieldbusType selectedRemoteNetworkView)
        {
            _currentSelectRemoteNW = selectedRemoteNetworkView;
            // The requested state is recorded before any request is sent, and it stays recorded
            // even if packet conversion returns null. TriggerHWOnline compares against this value.
            IsHWRealGoOnLine = isGoOnline;
            _onlineCounter = 0;
            OnlineCounterExec = 0;
            EIP_RTU_ResetCount();

            if (isGoOnline)
            {
                IOModuleDataInfo ioModuleDataInfo = ConvVirtualRackListToProtocolFormat(ModuleSettingManager.VirtualRackList);
                if (ioModuleDataInfo != null)
                {
                    // Fills CPUParameter again, although the conversion has just set it with the
                    // same call.
                    ioModuleDataInfo.CPUParameter = (PlcResource.ParameterUnit as PlcParameterSetting).GetAllPLCandFFTP01Parameters();
                    // Handlers are attached before ExeControllerHwOnlineMode so that events raised
                    // during the request are handled. TriggerHWOnline calls this method only when
                    // the requested state differs, which keeps online and offline calls
                    // alternating on that path.
                    CommunicationProcessMgr.OnDiffLabelNameEvent +=
                        CommunicationProcessMgr_OnDiffLabelNameEvent;
                    CommunicationProcessMgr.OnDiffModuleSettingEvent +=
                        CommunicationProcessMgr_OnDiffModuleSettingEvent;
                    CommunicationProcessMgr.OnProgressModuleSettingDownloadEvent +=
                        CommunicationProcessMgr_OnProgressModuleSettingDownloadEvent;
                    CommunicationProcessMgr.OnFinishHwOnlineModeEvent +=
                        CommunicationProcessMgr_OnFinishHwOnlineModeEvent;
                    CommunicationProcessMgr.ExeControllerHwOnlineMode(true, ioModuleDataInfo, false, 0, true, true);
                }
                else
                {
                    HardwareConfiguration.WriteToLog("<<<< HWConfig: Online >>> ioModuleDataInfo is nullNum =" + OnlineCounterExec.ToString());
                }

            }
            else
            {
                CommunicationProcessMgr.OnDiffLabelNameEvent -=
                    CommunicationProcessMgr_OnDiffLabelNameEvent;
                CommunicationProcessMgr.OnDiffModuleSettingEvent -=
                    CommunicationProcessMgr_OnDiffModuleSettingEvent;
                CommunicationProcessMgr.OnFinishHwOnlineModeEvent -=
                    CommunicationProcessMgr_OnFinishHwOnlineModeEvent;
                CommunicationProcessMgr.ExeControllerHwOnlineMode(false, null, true, 0, true, true);
                OnLine_RemoveSyncBackModuleList(isGoOnline, selectedRemoteNetworkView);
            }

        }

        /// <summary>
        /// Calls the base first, then adds this class's handlers. Dispose removes them again.
        /// </summary>
        protected override void InitEventOfModuleSettingManager()
        {
            base.InitEventOfModuleSettingManager();
            ModuleSettingManager.Event_HW_GetIsDeviceOnLine += IsDeviceOnLine;
            ModuleSettingManager.Event_RTURequestToIOScan += Event_RequestToIOScan;
            ModuleSettingManager.Event_HW_IOScan += Event_HW_IOScan;
            ModuleSettingManager.Event_HW_Online += Event_HW_Online;
        }

        /// <summary>
        /// These are the wizard events for module upload, download, monitoring, user commands and
        /// connection checks. Dispose detaches each one.
        /// </summary>
        protected override void InitEventOfHWModuleManager()
        {
            base.InitEventOfHWModuleManager();
            this.HWModuleManager.Event_LCWizard_ModuleUpload += Event_LCWizard_ModuleUpload;
            this.HWModuleManager.Event_LCWizard_ModuleDownload += Event_LCWizard_ModuleDownload;
            this.HWModuleManager.Event_LCWizard_ModuleOnlineMonitor += Event_LCWizard_ModuleOnlineMonitor;
            this.HWModuleManager.Event_LCWizard_ModuleUserCommand += Event_LCWizard_ModuleUserCommand;
            this.HWModuleManager.Event_LCWizard_ModuleCheckConnectionStatus += Event_LCWizard_ModuleCheckConnectionStatus;
        }

        /// <summary>
        /// Brings hardware online mode into line with the view. When the view is shown and ready,
        /// it switches to IsEnableOnLine only if that differs from the current state. When the view
        /// is shown but not ready, nothing changes. When the view is hidden, an online connection
        /// is taken offline. Example: view hidden and IsHWRealGoOnLine true leads to
        /// HWOnline(false, …).
        /// </summary>
        protected override void TriggerHWOnline()
        {
            if (ModuleSettingManager.IsViewShowOnScreen)
            {
                if (ModuleSettingManager.IsViewReadyForOnline())
                {
                    if (IsHWRealGoOnLine != ModuleSettingManager.IsEnableOnLine)
                    {
                        HWOnline(ModuleSettingManager.IsEnableOnLine, ModuleSettingManager.ModuleRemoteNetwork.SelectedNetwork);
                    }
                }
            }
            else
            {
                if (IsHWRealGoOnLine)
                {
                    HWOnline(false, ModuleSettingManager.ModuleRemoteNetwork.SelectedNetwork);
                }
            }
        }
    }
}
