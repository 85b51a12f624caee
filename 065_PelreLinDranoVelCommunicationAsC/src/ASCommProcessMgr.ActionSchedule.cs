/*
 * Turns request flags into queued main actions and drives them from a polling loop on the
 * communication thread. CommThreadLoop calls CheckMainActionStatus about once a millisecond until
 * its cancellation token is signalled. Each pass either runs the next sub action and stops there,
 * or clears each raised request flag and calls a handler that passes one or more MainAction values
 * to AddMainActionToScheduleList. After that, the pass calls CheckNextMainAction.
 * ListThread_Control and ListThread_Flag are boolean lists indexed by ThreadControlInfo and
 * ThreadFlagInfo, and InitialCommThread has to build them before CheckMainAction or RunSubAction
 * writes into them. An exception in the loop marks the current sub action as failed, runs one more
 * pass, reports a timeout, resets the manager, and then polling resumes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Diagnostics;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Tunnel.AS;
using PelreLin.DranoVel.Communication.ScopeProtocol;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.IO;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    /// <summary>
    /// AS通訊管理者物件類別
    /// </summary>
    public partial class ASCommProcessMgr : AHProtocol_ProcessMgr
    {
        #region Function for main action schedule

        /// <summary>
        /// function:移除排程中第一筆工作
        /// </summary>
        protected void RemoveFirstActionFromScheduleList()
        {
            // Without this guard, RemoveAt(0) on an empty list would throw
            // ArgumentOutOfRangeException, so removing from an empty schedule does nothing.
            if (ScheduleList.Count > 0)
            {
                ScheduleList.RemoveAt(0);
            }
        }

        /// <summary>
        /// Returns how many entries ScheduleList currently holds; it reads the count and leaves the
        /// list unchanged.
        /// </summary>
        protected int getScheduleListSize()
        {
            return ScheduleList.Count;
        }

        /// <summary>
        /// Reads the head entry without removing it. An empty list returns Main_NoAction, so a
        /// caller gets the same value for an empty schedule as for a head entry that is itself
        /// Main_NoAction.
        /// </summary>
        private MainAction getFirstActionFromScheduleList()
        {
            if (ScheduleList.Count > 0)
            {
                return ScheduleList.First();
            }
            else
            {
                return MainAction.Main_NoAction;
            }
        }

        /// <summary>
        /// A linear scan that compares enum values with == and returns on the first match, so a
        /// duplicated entry is still reported once as true; an empty list returns false.
        /// </summary>
        private bool FindActionFromScheduleList(MainAction CheckAction)
        {
            foreach (MainAction Item in ScheduleList)
            {
                if (Item == CheckAction)
                {
                    return true;
                }
            }
            
            return false;
        }        

        /// <summary>
        /// function:啟動Check Main Action執行單元
        /// </summary>
        protected void CheckMainAction()
        {
            // Only sets the CheckNextMainAct slot of ListThread_Control and does no work itself;
            // it throws if InitialThreadControl has not built the list yet or the slot index is
            // past its end.
            this.ListThread_Control[(int)ThreadControlInfo.CheckNextMainAct] = true;
        }

        /// <summary>
        /// The counterpart of CheckMainAction; it writes false into the same slot under the same
        /// precondition that the list already exists.
        /// </summary>
        protected void StopCheckMainAction()
        {
            this.ListThread_Control[(int)ThreadControlInfo.CheckNextMainAct] = false;
        }

        /// <summary>
        /// function:啟動Sub Action執行單元
        /// </summary>
        protected void RunSubAction()
        {
            // Sets the ExecuteNextSubAct slot to true and nothing more; the list must already have
            // been built by InitialThreadControl.
            this.ListThread_Control[(int)ThreadControlInfo.ExecuteNextSubAct] = true;
        }

        /// <summary>
        /// Writes false into the ExecuteNextSubAct slot, leaving every other slot as it was.
        /// </summary>
        protected void StopSubAction()
        {
            this.ListThread_Control[(int)ThreadControlInfo.ExecuteNextSubAct] = false;
        }


        /// <summary>
        /// brief:OnThread正在執行的區塊
        /// </summary>
        /// <param name="cts_Token">緊急停止記號</param>
        protected override void CommThreadLoop(CancellationToken cts_Token)
        {
            // The outer loop lets both catch blocks continue back into polling after recovery; the
            // return after the do loop is the only way out, and it is reached only once
            // cancellation has been seen.
            while (true)
            {
            try
            {
                //執行緒執行區塊
                do
                {
                    //檢查Main Action執行狀態
                    CheckMainActionStatus();                    

                    // Sleeping one millisecond between passes keeps the loop from spinning a core.
                    // The token is tested only after a full pass, so a pass that has started
                    // always finishes before the thread stops.
                    Thread.Sleep(1);

                //檢查執行緒執行狀態
                } while (cts_Token.IsCancellationRequested == false);
                // Leaves the outer while loop as well, ending the thread method normally after
                // cancellation.
                return;
            }
            catch (OutOfMemoryException OOMe)
            {
                // The loop restarts from the handler without adding stack frames; the steps below
                // run in order: fail the current sub action,
                // drain pending flags once, report a timeout, reset, then resume.
                exceptionCode = "0200.0031";

                // Reads the process's private bytes with a null-conditional, so the logged value
                // is a nullable Int64; a null prints as an empty value in the interpolated
                // message.
                Int64? memoryUsage = Process.GetCurrentProcess()?.PrivateMemorySize64;

                // Logs the memory figure together with the caught OutOfMemoryException before any
                // recovery step allocates more.
                LogService.Error($"memoryUsage: {memoryUsage}", OOMe);

                // The recovery steps sit in their own try, so an exception thrown while recovering
                // is only logged and the continue below still runs.
                try
                {
                    CurrentSubAct = SubAction.Failure;
                    this.RunSubAction();
                    // This is an extra pass through the same flag scan. If
                    // Controller_Execute_NextSubAct is raised at this point, the pass only runs
                    // Execute_NextSubAct and returns; otherwise it drains every raised request
                    // flag.
                    CheckMainActionStatus();
                    // The timeout callback runs after that pass and before ResetCommProcessMgr, so
                    // the failure is reported while the manager state from the pass is still in
                    // place.
                    this.OnTimeoutFromCommunicationModule();
                    ResetCommProcessMgr();
                }
                catch (System.Exception recoveryException)
                {
                    LogService.Error("[Title]ASCommProcessMgr\n[Function]CommThreadLoop\nException", recoveryException);
                }
                // Jumps back to the top of the outer loop and starts a new do loop; cancellation
                // is not checked until that new pass completes.
                continue;
            }
            catch (System.Exception ex)
            {
                // The general path logs through LogService and also records the full exception
                // text with ErrorProcessor; unlike the OutOfMemoryException path, it sets no
                // exceptionCode.
                LogService.Error("[Title]ASCommProcessMgr\n[Function]CommThreadLoop\nException", ex);
                ErrorProcessor.Record("Title: ASCommProcessMgr, Function: CommThreadLoop, Exception: " + ex);

                try
                {
                    // Same recovery order as the OutOfMemoryException path: mark the sub action
                    // failed, raise the sub action slot, run one pass, report a timeout, then
                    // reset.
                    CurrentSubAct = SubAction.Failure;
                    this.RunSubAction();
                    CheckMainActionStatus();
                    this.OnTimeoutFromCommunicationModule();
                    ResetCommProcessMgr();
                }
                catch (System.Exception recoveryException)
                {
                    // A failure during recovery is logged with the same title and function text as
                    // the original exception, and then polling resumes regardless.
                    LogService.Error("[Title]ASCommProcessMgr\n[Function]CommThreadLoop\nException", recoveryException);
                }
                continue;
            }
            }
       }


        /// <summary>
        /// funciton:初始化Communication Module執行緒
        /// </summary>
        protected override void InitialCommThread()
        {
            // Both current actions start as no action, so the first pass of CheckMainActionStatus
            // sees an idle main action and reaches CheckNextMainAction.
            this.CurrentSubAct = SubAction.Sub_NoAction;
            this.CurrentMainAct = MainAction.Main_NoAction;
            // The control slots are cleared before the flag slots, and both happen before
            // CheckMainAction, which writes into ListThread_Control and would throw if the list
            // had not been built.
            InitialThreadControl();
            InitialThreadFlag();
            // Raising CheckNextMainAct last keeps it from being wiped by the reset loop in
            // InitialThreadControl.
            CheckMainAction();
            
        }

        /// <summary>
        /// function:初始化執行緒控制區
        /// </summary>
        protected void InitialThreadControl()
        {
            // The first call builds the list with every slot false. Later calls keep the same list
            // object and its existing length and only clear the values, so references held
            // elsewhere stay valid.
            if (ListThread_Control == null)
            {
                ListThread_Control = new List<Boolean>();
                // One slot for each integer below (int)ThreadControlInfo.LastThread_Control; if
                // that value were 3, slots 0, 1 and 2 would be added.
                for (int i = 0; i < (int)ThreadControlInfo.LastThread_Control; i++)
                {
                    ListThread_Control.Add(false);
                }
            }
            else
            {
                // Count() is the LINQ extension, which for a List reads its Count; the loop resets
                // every existing slot, however many there are.
                for (int i = 0; i < ListThread_Control.Count(); i++)
                {
                    ListThread_Control[i] = false;
                }
            }
        }

        /// <summary>
        /// function:初始化執行緒旗標區
        /// </summary>
        private void InitialThreadFlag()
        {
            // Same scheme as InitialThreadControl: build the flag list on first use, otherwise
            // clear it in place without changing its length.
            if (ListThread_Flag == null)
            {
                ListThread_Flag = new List<Boolean>();
                // The list length equals the integer value of ThreadFlagInfo.LastFlag, so every
                // ThreadFlagInfo member below it gets one false slot.
                for (int i = 0; i < (int)ThreadFlagInfo.LastFlag; i++)
                {
                    ListThread_Flag.Add(false);
                }
            }
            else
            {
                // Clears all slots in place; a list built earlier keeps whatever length it had
                // then.
                for (int i = 0; i < ListThread_Flag.Count(); i++)
                {
                    ListThread_Flag[i] = false;
                }
            }
        }



        /// <summary>
        /// function:檢查Main Action執行狀態
        /// </summary>
        private void CheckMainActionStatus()
        {
            //*******************************************************************
            if (Controller_Execute_NextSubAct)
            {
                // The flag is cleared before the handler runs. A request raised again while
                // Execute_NextSubAct is working therefore survives for the next pass instead of
                // being erased afterwards.
                Controller_Execute_NextSubAct = false;
                Execute_NextSubAct();
                // Returning here means that a pass which runs a sub action step neither scans the
                // request flags nor checks the next main action; those wait until a later pass.
                return;
            }
            //*******************************************************************
            if (ControllerRun)
            {
                // Every request below follows the same pattern: clear the flag, then call the
                // handler, so each setting is honoured once. The order of these ifs fixes the
                // order of calls to AddMainActionToScheduleList; if ControllerRun and
                // ControllerStop are both set in one pass, Control_RunAct is passed before
                // Control_StopAct.
                ControllerRun = false;
                Controller_Run();
            }
            if (ControllerStop)
            {
                ControllerStop = false;
                Controller_Stop();
            }
            if (ControllerEIPSignal)
            {
                ControllerEIPSignal = false;
                Controller_EIPSignal();
            }
            if (ControllerReadDeviceStatus)
            {
                ControllerReadDeviceStatus = false;
                Controller_ReadDeviceStatus();
            }
            if (ControllerInformation)
            {
                ControllerInformation = false;
                // Controller_Information passes two actions, Control_EMBU_Read and then
                // Control_InfoAct, rather than one.
                Controller_Information();
            }
            if (ControllerReadLog)
            {
                ControllerReadLog = false;
                Controller_ReadLog();
            }
            if (ControllerClearLog)
            {
                ControllerClearLog = false;
                Controller_ClearLog();
            }
            if (ControllerIOModuleScan)
            {
                ControllerIOModuleScan = false;
                // The I/O module scan request passes Control_IOModuleScanAct; RTU_IOModuleScan,
                // which passes EIP_RTU_IOModuleScanAct, is not reached from this scan.
                Controller_IOModuleScan();
            }
            if (ControllerDownloadCPUParameter)
            {
                ControllerDownloadCPUParameter = false;
                Controller_DownloadCPUParameter();
            }
            if (ControllerUploadPLCParameter)
            {
                ControllerUploadPLCParameter = false;
                Controller_UploadPLCParameter();
            }
            if (ControllerDownloadModuleSetting)
            {
                ControllerDownloadModuleSetting = false;
                Controller_DownloadModuleSetting();
            }
            if (ControllerUploadModuleSetting)
            {
                ControllerUploadModuleSetting = false;
                Controller_UploadModuleSetting();
            }
            if (ControllerDownloadModuleSettingEIP)
            {
                ControllerDownloadModuleSettingEIP = false;
                Controller_DownloadModuleSettingEIP();
            }
            if (ControllerUploadModuleSettingEIP)
            {
                ControllerUploadModuleSettingEIP = false;
                Controller_UploadModuleSettingEIP();
            }
            if (ControllerHwOnlineMode)
            {
                ControllerHwOnlineMode = false;
                Controller_HwOnlineMode();
            }
            if (ControllerResetMode)
            {
                ControllerResetMode = false;
                Controller_ResetMode();
            }
            if (ControllerProgramCleanMode)
            {
                ControllerProgramCleanMode = false;
                Controller_ProgramCleanMode();
            }
            if (ControllerAskPositionPassword)
            {
                ControllerAskPositionPassword = false;
                Controller_AskPositionPassword();
            }
            if (ControllerPLCIDSet)
            {
                ControllerPLCIDSet = false;
                // The handler names are shorter than the flag names here: ControllerPLCIDSet calls
                // Controller_IDSet, which passes Control_IDSetAct.
                Controller_IDSet();
            }
            if (ControllerPLCIDCancel)
            {
                ControllerPLCIDCancel = false;
                Controller_IDCancel();
            }
            if (ControllerPLCIDComparison)
            {
                ControllerPLCIDComparison = false;
                Controller_IDComparison();
            }
            if (ControllerReadSystemTime)
            {
                ControllerReadSystemTime = false;
                Controller_ReadSystemTime();
            }
            if (ControllerSetSystemTime)
            {
                ControllerSetSystemTime = false;
                Controller_SetSystemTime();
            }
            if (ControllerDownloadTracerAutoModeSetting)
            {
                ControllerDownloadTracerAutoModeSetting = false;
                // The tracer and logger settings, the device value uploads and the state settings
                // below are handled in exactly this listed order within one pass.
                Controller_DownloadTracerAutoModeSetting();
            }

            if (ControllerDownloadExtMonSetting)
            {
                ControllerDownloadExtMonSetting = false;
                Controller_DownloadExtMonSetting();
            }
            if (ControllerDownloadLoggerAutoModeSetting)
            {
                ControllerDownloadLoggerAutoModeSetting = false;
                Controller_DownloadLoggerAutoModeSetting();
            }
            if (ControllerDownloadTracerTriggerModeSetting)
            {
                ControllerDownloadTracerTriggerModeSetting = false;
                Controller_DownloadTracerTriggerModeSetting();
            }
            if (ControllerDownloadLoggerRecordModeSetting)
            {
                ControllerDownloadLoggerRecordModeSetting = false;
                Controller_DownloadLoggerRecordModeSetting();
            }
            if (ControllerUploadTracerDeviceValue)
            {
                ControllerUploadTracerDeviceValue = false;
                Controller_UploadTracerDeviceValue();
            }
            if (ControllerUploadExtMonDeviceValue)
            {
                ControllerUploadExtMonDeviceValue = false;
                Controller_UploadExtMonDeviceValue();
            }
            if (ControllerUploadLoggerDeviceValue)
            {
                ControllerUploadLoggerDeviceValue = false;
                Controller_UploadLoggerDeviceValue();
            }
            if (ControllerUploadTracerTriggeredDeviceValue)
            {
                ControllerUploadTracerTriggeredDeviceValue = false;
                Controller_UploadTracerTriggeredDeviceValue();
            }
            if (ControllerUploadLoggerTriggeredDeviceValue)
            {
                ControllerUploadLoggerTriggeredDeviceValue = false;
                Controller_UploadLoggerTriggeredDeviceValue();
            }

            if (ControllerTracerStateSetting)
            {
                ControllerTracerStateSetting = false;
                Controller_TracerStateSetting();
            }
            if (ControllerLoggerStateSetting)
            {
                ControllerLoggerStateSetting = false;
                Controller_LoggerStateSetting();
            }

            if (ControllerSetValue)
            {
                ControllerSetValue = false;
                // Plain and Method1 variants of set and get are separate flags, each passing its
                // own MainAction value.
                Controller_SetValue();
            }
            if (ControllerSetValueMethod1)
            {
                ControllerSetValueMethod1 = false;
                Controller_SetValueMethod1();
            }
            if (ControllerGetValue)
            {
                ControllerGetValue = false;
                Controller_GetValue();
            }
            if (ControllerGetValueMethod1)
            {
                ControllerGetValueMethod1 = false;
                Controller_GetValueMethod1();
            }
            if (ControllerSetBitValue)
            {
                ControllerSetBitValue = false;
                Controller_SetBitValue();
            }
            if (ControllerSetBitValueMethod1)
            {
                ControllerSetBitValueMethod1 = false;
                Controller_SetBitValueMethod1();
            }
            if (ControllerGetBitValue)
            {
                ControllerGetBitValue = false;
                Controller_GetBitValue();
            }
            if (ControllerGetBitValueMethod1)
            {
                ControllerGetBitValueMethod1 = false;
                Controller_GetBitValueMethod1();
            }
            if (ControllerForceSetResetBit)
            {
                ControllerForceSetResetBit = false;
                Controller_ForceSetResetBit();
            }
            if (ControllerForceAllBit)
            {
                ControllerForceAllBit = false;
                Controller_ForceAllBit();
            }
            if (ControllerReadForceCoilTable)
            {
                ControllerReadForceCoilTable = false;
                // ControllerReadForceCoilTable is handled by Controller_ReadForceCoilTable, which
                // passes Control_GetForceTable.
                Controller_ReadForceCoilTable();
            }
            if (ControllerDownloadProgramAndSourceCode)
            {
                ControllerDownloadProgramAndSourceCode = false;
                // Despite its shorter name, Controller_DownloadProgram passes
                // Control_DownloadProgramAndSourceCodeAct, and Controller_UploadProgram below
                // passes the matching upload value.
                Controller_DownloadProgram();
            }
            if (ControllerUploadProgramAndSourceCode)
            {
                ControllerUploadProgramAndSourceCode = false;
                Controller_UploadProgram();
            }
            if (ControllerDownloadPositionPlanTable)
            {
                ControllerDownloadPositionPlanTable = false;
                Controller_DownloadPositionPlanTable();
            }
            if (ControllerUploadPositionPlanTable)
            {
                ControllerUploadPositionPlanTable = false;
                Controller_UploadPositionPlanTable();
            }
            if (ControllerDownloadEIPTagData)
            {
                ControllerDownloadEIPTagData = false;
                Controller_DownloadEIPTagData();
            }
            if (ControllerDownloadDataExchangeTable)
            {
                ControllerDownloadDataExchangeTable = false;
                Controller_DownloadDataExchangeTable();
            }
            if (ControllerUploadDataExchangeTable)
            {
                ControllerUploadDataExchangeTable = false;
                Controller_UploadDataExchangeTable();
            }

            if (StartDebug)
            {
                StartDebug = false;
                // The handler is called first, and ThreadFlag_DebugModeFg is set only after the
                // debug start has been passed to AddMainActionToScheduleList.
                Controller_StartDebug();
                // Later in this same pass, the else branches for ControllerEnterOnlineMode and
                // ControllerStartMonitor write false to ThreadFlag_DebugModeFg whenever those
                // requests are not set, so the true written here is only kept if neither branch
                // runs.
                ThreadFlag_DebugModeFg = true;
            }
            if (SetRstBreakPoint)
            {
                SetRstBreakPoint = false;
                Controller_SetRstBreakPoint();
            }
            if (DebugNextBreakPoint)
            {
                DebugNextBreakPoint = false;
                Controller_DebugToNextBreakPint();
            }
            if (DebugToStepOver)
            {
                DebugToStepOver = false;
                Controller_DebugToStepOver();
            }
            if (DebugToStepInto)
            {
                DebugToStepInto = false;
                Controller_DebugToStepInto();
            }
            if (StartContinueRun)
            {
                StartContinueRun = false;
                Controller_StartContinueRun();
            }
            if (StopDebug)
            {
                StopDebug = false;
                // ThreadFlag_DebugModeFg is cleared after the stop has been passed, mirroring the
                // order used for StartDebug.
                Controller_StopDebug();
                ThreadFlag_DebugModeFg = false;
            }
            if (ControllerOnlineEditSendChange)
            {
                ControllerOnlineEditSendChange = false;
                Controller_OnlineEditSendChange();
            }
            if (ControllerEnterOnlineMode)
            {
                ControllerEnterOnlineMode = false;
                // The checksum is stored in PrjByteCodeChkSum before online mode is flagged and
                // before the information actions are passed. PrjByteCode goes by ref, so
                // NewCheckSum is able to replace the array reference held by the option object.
                OnlineEditSendChangeOption.PrjByteCodeChkSum = CommProcUtil.NewCheckSum(ref OnlineEditSendChangeOption.PrjByteCode, OnlineEditSendChangeOption.PrjByteCodeSize, 2, true);
                ThreadFlag_OnLineMode = true;
                // Entering online mode reuses the information handler, so Control_EMBU_Read and
                // Control_InfoAct are passed as part of this request.
                Controller_Information();
                ThreadFlag_JustMonit = false;
            }
            else
            {
                // This runs on every pass in which ControllerEnterOnlineMode is false. Because the
                // branch above clears that flag, the next pass comes here unless the request is
                // raised again; the online, monitor, edit and debug flags then drop and
                // ThreadFlag_JustMonit rises.
                ThreadFlag_OnLineMode = false;
                ThreadFlag_MonitorFg = false;
                ThreadFlag_OL_EditModeFg = false;
                ThreadFlag_DebugModeFg = false;
                ThreadFlag_JustMonit = true;
            }
            //*******************************************************************
            if (ControllerCompareChecksum)
            {
                ControllerCompareChecksum = false;
                // The checksum, file register and trigger requests run after the online mode
                // block, so they are handled after any online mode change made in this same pass.
                Controller_CompareChecksum();
            }
            if (ControllerWriteFileRegister)
            {
                ControllerWriteFileRegister = false;
                Controller_WriteFileRegister();
            }
            if (ControllerReadFileRegister)
            {
                ControllerReadFileRegister = false;
                Controller_ReadFileRegister();
            }
            if (ControllerRegisterRisingTrigger)
            {
                ControllerRegisterRisingTrigger = false;
                Controller_RegisterRisingTrigger();
            }
            if (ControllerRegisterFallingTrigger)
            {
                ControllerRegisterFallingTrigger = false;
                Controller_RegisterFallingTrigger();
            }
            if (ControllerStartMonitor) 
            {
				    // The request is taken only when monitoring is not already active. Otherwise
				    // ControllerStartMonitor stays set, and the request waits for a later pass in
				    // which ThreadFlag_MonitorFg has become false.
				    if (!ThreadFlag_MonitorFg)
				    {
					    ControllerStartMonitor = false;
					    // ThreadFlag_MonitorFg is raised before Monitor passes Control_MonitorAct,
					    // so a repeated request in later passes is held back while monitoring
					    // stays flagged.
					    ThreadFlag_MonitorFg = true;
					    Monitor();
				    }
            } 
			else
			{
				// With no monitor request pending, the monitor, online edit and debug flags are
				// dropped on every pass.
				ThreadFlag_MonitorFg = false;
				ThreadFlag_OL_EditModeFg = false;
				ThreadFlag_DebugModeFg = false;
			}
            //*******************************************************************
            if (ScanByCANopen)
            {
                ScanByCANopen = false;
                // The CANopen requests use flag names without the Controller prefix, but they
                // follow the same clear-then-call pattern.
                Controller_ScanByCANopen();
            }
            //*******************************************************************
            if (DownloadDataExchangeTableByCANopen)
            {
                DownloadDataExchangeTableByCANopen = false;
                Controller_DownloadDataExchangeTableByCANopen();
            }
            //*******************************************************************
            if (SendSDO)
            {
                SendSDO = false;
                Controller_SendSDO();
            }
            //*******************************************************************
            if (OnlineByCANopen)
            {
                OnlineByCANopen = false;
                Controller_OnlineByCANopen();
            }
            //*******************************************************************
            if (GetWorkingMode)
            {
                GetWorkingMode = false;
                // The working mode read and the working mode write are separate requests, and in a
                // pass where both are set, the read is handled first.
                Controller_GetWorkingMode();
            }
            //*******************************************************************
            if (SetWorkingMode)
            {
                SetWorkingMode = false;
                Controller_SetWorkingMode();
            }
            //*******************************************************************
            if (DownloadParamBackup)
            {
                DownloadParamBackup = false;
                // This handler has a Control_ prefix instead of Controller_; it passes
                // Control_DownloadParamBackup.
                Control_DownloadParamBackup();
            }
            //*******************************************************************
            if (ControllerPasswordSetting)
            {
                ControllerPasswordSetting = false;
                // The password requests come last among the flags, so they follow every other
                // request raised in the same pass.
                Controller_PasswordSetting();
            }
            if (ControllerPasswordChange)
            {
                ControllerPasswordChange = false;
                Controller_PasswordChange();
            }
            if (ControllerPasswordCancel)
            {
                ControllerPasswordCancel = false;
                Controller_PasswordCancel();
            }
            if (ControllerPasswordComparison)
            {
                ControllerPasswordComparison = false;
                Controller_PasswordCompare();
            }
            //*******************************************************************


            //檢查並啟動下一個Main Action
            if (this.Controller_Check_NextMainAct)
            {
                this.CheckNextMainAction();
            }
            else if (this.CurrentMainAct == MainAction.Main_NoAction)  //有排程則啟動下一個等候執行動作
            {
                this.CheckNextMainAction();
            }            
        }


        #endregion

        #region Function: Handling Main Action
        /// <summary>
        /// function:Main Action 執行命令：Run
        /// </summary>
        private void Controller_Run()
        {
            // Every handler in this region is a single call, or two, to
            // AddMainActionToScheduleList with a fixed MainAction value; none of them reads or
            // changes the request flags.
            this.AddMainActionToScheduleList(MainAction.Control_RunAct);
        }

        /// <summary>
        /// function:Main Action 執行命令：Stop
        /// </summary>
        private void Controller_Stop()
        {
            this.AddMainActionToScheduleList(MainAction.Control_StopAct);
        }

        private void Controller_EIPSignal()
        {
            this.AddMainActionToScheduleList(MainAction.Control_EIPSignalAct);
        }

        /// <summary>
        /// function:Main Action 執行命令：Read Device Status
        /// </summary>
        private void Controller_ReadDeviceStatus()
        {
            this.AddMainActionToScheduleList(MainAction.Control_ReadDeviceStatusAct);
        }

        /// <summary>
        /// function:Main Action 執行命令：Information
		/// </summary>
        private void Controller_Information()
        {
            // Control_EMBU_Read is passed before Control_InfoAct, and both ControllerInformation
            // and ControllerEnterOnlineMode rely on this handler for that pair.
            this.AddMainActionToScheduleList(MainAction.Control_EMBU_Read);
            this.AddMainActionToScheduleList(MainAction.Control_InfoAct);
        }

        private void Controller_ReadLog()
        {
            this.AddMainActionToScheduleList(MainAction.Control_ReadLogAct);
        }

        private void Controller_ClearLog()
        {
            this.AddMainActionToScheduleList(MainAction.Control_ClearLogAct);
        }

        /// <summary>
        /// function:Main Action 執行命令：Monitor
		/// </summary>
        private void Monitor()
        {
            // Monitor is called only from the ControllerStartMonitor branch, after
            // ThreadFlag_MonitorFg has been set.
            this.AddMainActionToScheduleList(MainAction.Control_MonitorAct);
        }

        private void Controller_CompareChecksum()
        {
            this.AddMainActionToScheduleList(MainAction.Control_CompareChecksumAct);
        }

        private void Controller_WriteFileRegister()
        {
            this.AddMainActionToScheduleList(MainAction.Control_WriteFileRegisterAct);            
        }

        private void Controller_ReadFileRegister()
        {
            this.AddMainActionToScheduleList(MainAction.Control_ReadFileRegisterAct);            
        }

        /// <summary>
        /// function:Main Action 執行命令：Register Rising Trigger
        /// </summary>
        private void Controller_RegisterRisingTrigger()
        {
            this.AddMainActionToScheduleList(MainAction.Control_RegisterRisingTriggerAct);
        }

        
        private void Controller_RegisterFallingTrigger()
        {
            this.AddMainActionToScheduleList(MainAction.Control_RegisterFallingTriggerAct);
        }
        
        private void Controller_SetValue()
        {
            this.AddMainActionToScheduleList(MainAction.Control_SetValueAct);
        }

        private void Controller_SetValueMethod1()
        {
            this.AddMainActionToScheduleList(MainAction.Control_SetValueMethod1Act);
        }

        private void Controller_GetValue()
        {
            this.AddMainActionToScheduleList(MainAction.Control_GetValueAct);
        }

        private void Controller_GetValueMethod1()
        {
            this.AddMainActionToScheduleList(MainAction.Control_GetValueMethod1Act);
        }

        private void Controller_SetBitValue()
        {
            this.AddMainActionToScheduleList(MainAction.Control_SetBitValueAct);
        }

        private void Controller_SetBitValueMethod1()
        {
            this.AddMainActionToScheduleList(MainAction.Control_SetBitValueMethod1Act);
        }

        private void Controller_GetBitValue()
        {
            this.AddMainActionToScheduleList(MainAction.Control_GetBitValueAct);
        }

        private void Controller_GetBitValueMethod1()
        {
            this.AddMainActionToScheduleList(MainAction.Control_GetBitValueMethod1Act);
        }

        private void Controller_ForceSetResetBit()
        {
            this.AddMainActionToScheduleList(MainAction.Control_ForceSetResetBit);
        }

        private void Controller_ForceAllBit()
        {
            this.AddMainActionToScheduleList(MainAction.Control_ForceAllBit);
        }

        private void Controller_ReadForceCoilTable()
        {
            // The method name says force coil table, but the value passed is
            // Control_GetForceTable.
            this.AddMainActionToScheduleList(MainAction.Control_GetForceTable);
        }


        private void Controller_IOModuleScan()
        {
            this.AddMainActionToScheduleList(MainAction.Control_IOModuleScanAct);
        }

        private void RTU_IOModuleScan()
        {
            // Passes EIP_RTU_IOModuleScanAct, which differs from the Control_IOModuleScanAct value
            // used by Controller_IOModuleScan.
            this.AddMainActionToScheduleList(MainAction.EIP_RTU_IOModuleScanAct);
        }

        private void Controller_DownloadCPUParameter()
        {
            this.AddMainActionToScheduleList(MainAction.Control_DownloadCPUParameterAct);
        }

        private void Controller_UploadPLCParameter()
        {
            this.AddMainActionToScheduleList(MainAction.Control_UploadPLCParameterAct);
        }

        private void Controller_DownloadModuleSetting()
        {
            this.AddMainActionToScheduleList(MainAction.Control_DownloadModuleSettingAct);
        }

        private void Controller_UploadModuleSetting()
        {
            this.AddMainActionToScheduleList(MainAction.Control_UploadModuleSettingAct);
        }

        private void Controller_DownloadModuleSettingEIP()
        {
            this.AddMainActionToScheduleList(MainAction.Control_DownloadModuleSettingEIPAct);
        }

        private void Controller_UploadModuleSettingEIP()
        {
            this.AddMainActionToScheduleList(MainAction.Control_UploadModuleSettingEIPAct);
        }

        private void Controller_HwOnlineMode()
        {
            this.AddMainActionToScheduleList(MainAction.Control_HwOnlineModeAct);
        }

        private void EIP_RTU_HwOnlineMode()
        {
            // Passes EIP_RTU_HwOnlineModeAct, which differs from the Control_HwOnlineModeAct value
            // used by Controller_HwOnlineMode.
            this.AddMainActionToScheduleList(MainAction.EIP_RTU_HwOnlineModeAct);
        }

        private void Controller_ResetMode()
        {
            // ControllerResetMode is handled here and passes Control_ResetPLCModeAct.
            this.AddMainActionToScheduleList(MainAction.Control_ResetPLCModeAct);
        }

        private void Controller_ProgramCleanMode()
        {
            // ControllerProgramCleanMode is handled here and passes Control_CleanProgramAct.
            this.AddMainActionToScheduleList(MainAction.Control_CleanProgramAct);
        }

        private void Controller_PasswordSetting()
        {
            this.AddMainActionToScheduleList(MainAction.Control_PasswordSetAct);
        }

        private void Controller_PasswordChange()
        {
            this.AddMainActionToScheduleList(MainAction.Control_PasswordChangeAct);
        }

        private void Controller_PasswordCancel()
        {
            this.AddMainActionToScheduleList(MainAction.Control_PasswordCancelAct);
        }

        private void Controller_PasswordCompare()
        {
            // Reached from ControllerPasswordComparison; it passes Control_PasswordCompareAct.
            this.AddMainActionToScheduleList(MainAction.Control_PasswordCompareAct);
        }

        private void Controller_AskPositionPassword()
        {
            this.AddMainActionToScheduleList(MainAction.Control_AskPositionPasswordAct);
        }

        private void Controller_IDSet()
        {
            this.AddMainActionToScheduleList(MainAction.Control_IDSetAct);
        }

        private void Controller_IDCancel()
        {
            this.AddMainActionToScheduleList(MainAction.Control_IDCancelAct);
        }

        private void Controller_IDComparison()
        {
            this.AddMainActionToScheduleList(MainAction.Control_IDCompareAct);
        }

        private void Controller_ReadSystemTime()
        {
            this.AddMainActionToScheduleList(MainAction.Control_ReadTimeAct);
        }

        private void Controller_SetSystemTime()
        {
            this.AddMainActionToScheduleList(MainAction.Control_SetTimeAct);
        }

        private void Controller_DownloadDataExchangeTable()
        {
            this.AddMainActionToScheduleList(MainAction.Control_DownloadDataExchangeTableAct);
        }

        private void Controller_UploadDataExchangeTable()
        {
            this.AddMainActionToScheduleList(MainAction.Control_UploadDataExchangeTableAct);
        }

        private void Controller_DataExchangeTableOnlineMode()
        {
            // Passes Control_DataExchangeTableOnlineModeAct; the download and upload handlers
            // above it pass separate values of their own.
            this.AddMainActionToScheduleList(MainAction.Control_DataExchangeTableOnlineModeAct);
        }

        private void Controller_DownloadProgram()
        {
            this.AddMainActionToScheduleList(MainAction.Control_DownloadProgramAndSourceCodeAct);
        }

        private void Controller_UploadProgram()
        {
            this.AddMainActionToScheduleList(MainAction.Control_UploadProgramAndSourceCodeAct);
        }

        private void Controller_DownloadPositionPlanTable()
        {
            this.AddMainActionToScheduleList(MainAction.Control_DownloadPositionPlanTableAct);
        }

        private void Controller_UploadPositionPlanTable()
        {
            this.AddMainActionToScheduleList(MainAction.Control_UploadPositionPlanTableAct);
        }

        private void Controller_DownloadEIPTagData()
        {
            this.AddMainActionToScheduleList(MainAction.Control_DownloadEIPTagDataAct);
        }

        private void Controller_StartDebug()
        {
            this.AddMainActionToScheduleList(MainAction.Control_StartDebug);
        }

        private void Controller_StartContinueRun()
        {
            this.AddMainActionToScheduleList(MainAction.Control_StartContinueRun);
        }

        private void Controller_StopDebug()
        {
            this.AddMainActionToScheduleList(MainAction.Control_StopDebug);
        }

        private void Controller_SetRstBreakPoint()
        {
            this.AddMainActionToScheduleList(MainAction.Control_SetRstBreakPoint);
        }

        private void Controller_DebugToNextBreakPint()
        {
            // Reached from DebugNextBreakPoint; it passes Control_DebugToBreakPoint.
            this.AddMainActionToScheduleList(MainAction.Control_DebugToBreakPoint);
        }

        private void Controller_DebugToStepOver()
        {
            this.AddMainActionToScheduleList(MainAction.Control_DebugToStepOver);
        }

        private void Controller_DebugToStepInto()
        {
            this.AddMainActionToScheduleList(MainAction.Control_DebugToStepInto);
        }

        private void Controller_OnlineEditSendChange()
        {
            this.AddMainActionToScheduleList(MainAction.Control_OnlineEditSendChange);
        }

        private void Controller_DownloadTracerAutoModeSetting()
        {
            // The tracer, logger and external monitor handlers pass MainAction values that start
            // with Controller_ instead of Control_.
            this.AddMainActionToScheduleList(MainAction.Controller_DownloadTracerAutoModeSettingAct);
        }

        private void Controller_DownloadExtMonSetting()
        {
            this.AddMainActionToScheduleList(MainAction.Controller_DownloadExtMonSettingAct);
        }

        private void Controller_DownloadLoggerAutoModeSetting()
        {
            this.AddMainActionToScheduleList(MainAction.Controller_DownloadLoggerAutoModeSettingAct);
        }

        private void Controller_DownloadTracerTriggerModeSetting()
        {
            this.AddMainActionToScheduleList(MainAction.Controller_DownloadTracerTriggerModeSettingAct);
        }

        private void Controller_DownloadLoggerRecordModeSetting()
        {
            this.AddMainActionToScheduleList(MainAction.Controller_DownloadLoggerRecordModeSettingAct);
        }

        private void Controller_UploadTracerDeviceValue()
        {
            this.AddMainActionToScheduleList(MainAction.Controller_UploadTracerDeviceValueAct);
        }
        private void Controller_UploadExtMonDeviceValue()
        {
            this.AddMainActionToScheduleList(MainAction.Controller_UploadExtMonDeviceValueAct);
        }

        private void Controller_UploadLoggerDeviceValue()
        {
            this.AddMainActionToScheduleList(MainAction.Controller_UploadLoggerDeviceValueAct);
        }

        private void Controller_UploadTracerTriggeredDeviceValue()
        {
            this.AddMainActionToScheduleList(MainAction.Controller_UploadTracerTriggeredDeviceValueAct);
        }

        private void Controller_UploadLoggerTriggeredDeviceValue()
        {
            this.AddMainActionToScheduleList(MainAction.Controller_UploadLoggerTriggeredDeviceValueAct);
        }

        private void Controller_TracerStateSetting()
        {
            this.AddMainActionToScheduleList(MainAction.Controller_TracerStateSettingAct);
        }

        private void Controller_LoggerStateSetting()
        {
            this.AddMainActionToScheduleList(MainAction.Controller_LoggerStateSettingAct);
        }

        private void Controller_ScanByCANopen()
        {
            // The CANopen handlers pass MainAction values that carry a _CANopen suffix.
            this.AddMainActionToScheduleList(MainAction.Control_ScanAct_CANopen);
        }

        private void Controller_DownloadDataExchangeTableByCANopen()
        {
            this.AddMainActionToScheduleList(MainAction.Control_DownloadDataExchangeTableAct_CANopen);
        }

        private void Controller_SendSDO()
        {
            this.AddMainActionToScheduleList(MainAction.Control_SendSDO_CANopen);
        }

        private void Controller_OnlineByCANopen()
        {
            this.AddMainActionToScheduleList(MainAction.Control_OnLine_CANopen);
        }

        private void Controller_GetWorkingMode()
        {
            this.AddMainActionToScheduleList(MainAction.Control_GetWorkingMode);
        }

        private void Controller_SetWorkingMode()
        {
            // Passes Control_SetWorkingMode; the value for the read request is
            // Control_GetWorkingMode.
            this.AddMainActionToScheduleList(MainAction.Control_SetWorkingMode);
        }

        private void Control_DownloadParamBackup()
        {
            this.AddMainActionToScheduleList(MainAction.Control_DownloadParamBackup);
        }
        #endregion
    }
}
