/*
 * Turns one-shot request flags into controller calls and steps the sub-action state machines for
 * run, stop, monitoring and register reads. CheckPreExecuteStatus clears each set request flag
 * before calling its handler, so one request leads to one call, and it tests the flags in a fixed
 * order within a single pass. The dispatch_ methods branch on CurrentSubAct. Each step stores the
 * next state, then either calls RunSubAction to continue or, at a terminal state, raises a finish
 * event and calls CheckMainAction. The register-read dispatchers keep a start index and
 * MonitorBitDictionary or MonitorWordDictionary between steps, so one read is spread over batches
 * of at most 35 entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.ErrorCodeDefinition;
using System.Threading;
using PelreLin.DranoVel.Communication.Tunnel.Corner;



namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
    public partial class CornerCommProcessMgr : AHProtocol_ProcessMgr
    {
        #region CommProcessMgr


        

        /// <summary>
        /// Tests every request flag in the order written, so when several are set in one pass the
        /// earlier sections run first. Each handler is called only after its flag has been cleared,
        /// so a handler that sets its own flag again is run on a later call, not again in this
        /// pass.
        /// </summary>
        private void CheckPreExecuteStatus()
        {
            #region Next subactivity
            // A pending next-subactivity request is served on its own and the method returns, so
            // every other flag stays untouched until the next call.
            if (Controller_Execute_NextSubAct)
            {
                // Cleared before Execute_NextSubAct, so the request counts as consumed even if
                // that call throws.
                Controller_Execute_NextSubAct = false;
                Execute_NextSubAct();
                return;
            }
            #endregion

            //Monitor mode
            #region Mode Switch mode
            if (ControllerStartMonitor)
            {
                // ThreadFlag_MonitorFg stops Monitor from being started twice. While it is true,
                // the start request is not cleared and stays pending for later passes.
                if (!ThreadFlag_MonitorFg)
                {
                    // The request is consumed and the running flag raised before Monitor is
                    // called, so anything reading the flags during that call sees monitoring as
                    // active.
                    ControllerStartMonitor = false;
                    ThreadFlag_MonitorFg = true;
                    Monitor();
                }
            }
            else
            {
                // Runs on any pass with no start request pending. The monitor and online-edit
                // flags are then both cleared.
                ThreadFlag_MonitorFg = false;
                ThreadFlag_OL_EditModeFg = false;
            }
            #endregion

            #region PLC Operation

            // From here on, each block follows the same pattern: test the request flag, clear it,
            // then call the matching handler. Several blocks can fire in the same pass.
            if (ControllerRun)
            {
                ControllerRun = false;
                Controller_Run();
            }

            if (ControllerStop)
            {
                ControllerStop = false;
                Controller_Stop();
            }

            // Start-debug is handled early among the PLC operations. The stepping and stop-debug
            // requests are handled further down in the same pass.
            if (StartDebug)
            {
                StartDebug = false;
                Controller_StartDebug();
                // The debug-mode flag is raised only after Controller_StartDebug returns. The
                // StopDebug block lowers it again.
                ThreadFlag_DebugModeFg = true;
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

            if (ControllerTableInitialStatus)
            {
                ControllerTableInitialStatus = false;
                Controller_TableInitialStatus();
            }

            if (ControllerInformation)
            {
                ControllerInformation = false;
                Controller_Information();
            }

            if (ControllerLabelNameCheck)
            {
                ControllerLabelNameCheck = false;
                Controller_LabelNameCheck();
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

            if(ControllerIOModuleScan)
            {
                ControllerIOModuleScan = false;
                Controller_IOModuleScan();
            }

            if(ControllerDownloadCPUParameter)
            {
                ControllerDownloadCPUParameter = false;
                Controller_DownloadCPUParameter();
            }

            if(ControllerUploadPLCParameter)
            {
                ControllerUploadPLCParameter = false;
                Controller_UploadPLCParameter();
            }

            if(ControllerDownloadModuleSetting)
            {
                ControllerDownloadModuleSetting = false;
                Controller_DownloadModuleSetting();
            }

            if(ControllerUploadModuleSetting)
            {
                ControllerUploadModuleSetting = false;
                Controller_UploadModuleSetting();
            }

            // RTU parameter requests have their own flags but follow the same clear-then-call
            // pattern as the controller requests.
            if (RtuUploadParameter)
            {
                RtuUploadParameter = false;
                RTU_UploadParameter();
            }

            if (RtuDownloadParameter)
            {
                RtuDownloadParameter = false;
                RTU_DownloadParameter();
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

            if(ControllerHwOnlineCheck)
            {
                ControllerHwOnlineCheck = false;
                Controller_HwOnlineCheck();
            }

            if(ControllerHwOnlineMode)
            {
                ControllerHwOnlineMode = false;
                Controller_HwOnlineMode();
            }

            if(ControllerResetMode)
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
            #endregion

            #region "ID"
            // Set, cancel and comparison are separate flags, so all three can be handled in one
            // pass, in this order.
            if (ControllerPLCIDSet)
            {
                ControllerPLCIDSet = false;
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
            #endregion

            #region "SystemTime"
            // When both are requested in the same pass, the read handler is called before the set
            // handler.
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
            #endregion

            #region Tracer & Logger Operation
            // Within this group, the tracer and logger setting downloads are called before the
            // value uploads, and the two state-setting requests come last.
            if (ControllerDownloadTracerAutoModeSetting)
            {
                ControllerDownloadTracerAutoModeSetting = false;
                Controller_DownloadTracerAutoModeSetting();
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
                Controller_UploadTracerDeviceValue()
                ;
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
            #endregion

            #region Controller Table
            // Each set and get comes in a plain and a Method1 form with its own flag. Within a
            // pass, word sets come before word gets and bit sets before bit gets.
            if (ControllerSetValue)
            {
                ControllerSetValue = false;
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
            #endregion

            #region Force Visible
            // Force requests: set/reset of one bit, force of all bits, then reading the force coil
            // table.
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
                Controller_ReadForceCoilTable();
            }
            #endregion

            #region PLC UpDownload
            // Table, program, position-plan, EIP tag and data-exchange transfers. Each has its own
            // flag, so a download and an upload can both fire in one pass.
            if (ControllerDownloadInitialTable)
            {
                ControllerDownloadInitialTable = false;
                Controller_DownloadInitialTable();
            }

            // The request flag covers program and source code, and the handler called for it is
            // Controller_DownloadProgram.
            if(ControllerDownloadProgramAndSourceCode)
            {
                ControllerDownloadProgramAndSourceCode = false;
                Controller_DownloadProgram();
            }

            if(ControllerUploadProgramAndSourceCode)
            {
                ControllerUploadProgramAndSourceCode = false;
                Controller_UploadProgram();
            }

            if(ControllerDownloadPositionPlanTable)
            {
                ControllerDownloadPositionPlanTable = false;
                Controller_DownloadPositionPlanTable();
            }

            if(ControllerUploadPositionPlanTable)
            {
                ControllerUploadPositionPlanTable = false;
                Controller_UploadPositionPlanTable();
            }

            if(ControllerDownloadEIPTagData)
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
            #endregion

            #region Debug Operation
            // Breakpoint and stepping requests. StopDebug is tested last in this group, so a step
            // requested in the same pass is issued before debugging is stopped.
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

            if (DebugQueryAllTask)
            {
                DebugQueryAllTask = false;
                Controller_DebugQueryAllTask();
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

            if (DebugToStepOut)
            {
                DebugToStepOut = false;
                Controller_DebugToStepOut();
            }

            if (StartContinueRun)
            {
                StartContinueRun = false;
                Controller_StartContinueRun();
            }

            if (StopContinueRun)
            {
                StopContinueRun = false;
                Controller_StopContinueRun();
            }

            if (StopDebug)
            {
                StopDebug = false;
                Controller_StopDebug();
                // Cleared only after Controller_StopDebug returns, mirroring how the start block
                // raises it after Controller_StartDebug.
                ThreadFlag_DebugModeFg = false;
            }
            #endregion

            #region Online Mode
            if (ControllerOnlineEditSendChange)
            {
                ControllerOnlineEditSendChange = false;
                Controller_OnlineEditSendChange();
            }
            // Entering online mode first recomputes the project byte-code checksum, then raises
            // the online flag, requests controller information and leaves just-monitor mode.
            if (ControllerEnterOnlineMode)
            {
                ControllerEnterOnlineMode = false;
                // The checksum over PrjByteCode, limited by PrjByteCodeSize, is stored back on
                // OnlineEditSendChangeOption before Controller_Information is called. The
                // arguments 2 and true are passed as they stand.
                OnlineEditSendChangeOption.PrjByteCodeChkSum = CommProcessUtilies.NewCheckSum(ref OnlineEditSendChangeOption.PrjByteCode, OnlineEditSendChangeOption.PrjByteCodeSize, 2, true);
                ThreadFlag_OnLineMode = true;
                Controller_Information();
                ThreadFlag_JustMonit = false;
            }
            else
            {
                // Runs on every pass with no enter request, including the pass right after one was
                // handled. It drops the online, monitor and online-edit flags and sets
                // ThreadFlag_JustMonit.
                ThreadFlag_OnLineMode = false;
                ThreadFlag_MonitorFg = false;
                ThreadFlag_OL_EditModeFg = false;
                ThreadFlag_JustMonit = true;
            }
            #endregion Online Mode

            #region Compare Operation
            if (ControllerCompareChecksum)
            {
                ControllerCompareChecksum = false;
                Controller_CompareChecksum();
            }
            #endregion

            // The file-register write and read, and the rising and falling trigger registrations,
            // sit outside any region but use the same clear-then-call pattern.
            if (ControllerWriteFileRegister)
            {
                ControllerWriteFileRegister = false;
                Controller_WriteFileRegister();
            }

            if(ControllerReadFileRegister)
            {
                ControllerReadFileRegister = false;
                Controller_ReadFileRegister();
            }

            if(ControllerRegisterRisingTrigger)
            {
                ControllerRegisterRisingTrigger = false;
                Controller_RegisterRisingTrigger();
            }

            if (ControllerRegisterFallingTrigger)
            {
                ControllerRegisterFallingTrigger = false;
                Controller_RegisterFallingTrigger();
            }

            // CANopen requests, in order: scan, data-exchange table download, single SDO, batched
            // parameter SDOs, then going online.
            if (ScanByCANopen)
            {
                ScanByCANopen = false;
                Controller_ScanByCANopen();
            }

            if (DownloadDataExchangeTableByCANopen)
            {
                DownloadDataExchangeTableByCANopen = false;
                Controller_DownloadDataExchangeTableByCANopen();
            }

            if (SendSDO)
            {
                SendSDO = false;
                Controller_SendSDO();
            }

            if (SendParamSDO)
            {
                SendParamSDO = false;
                // Controller_SendParamSDO is called SdoParamCountGoingToBeExecuted times. With a
                // count of 3 it is called three times, and with a count of zero or less it is not
                // called at all.
                for (int i = 0; i < SdoParamCountGoingToBeExecuted; i++)
                {
                    Controller_SendParamSDO();
                }
                // The count is reset after the loop, so a later SendParamSDO request with no new
                // count sends nothing.
                SdoParamCountGoingToBeExecuted = 0;
            }

            if (OnlineByCANopen)
            {
                OnlineByCANopen = false;
                Controller_OnlineByCANopen();
            }

            #region Get and Set Working Mode
            // The get-working-mode handler is called before the set-working-mode handler when both
            // flags are set.
            if (GetWorkingMode)
            {
                GetWorkingMode = false;
                Controller_GetWorkingMode();
            }

            if(SetWorkingMode)
            {
                SetWorkingMode = false;
                Controller_SetWorkingMode();
            }
            #endregion

            #region Param Backup
            // Parameter backup download, then the request for its result. Both are called through
            // Control_-prefixed methods.
            if (DownloadParamBackup)
            {
                DownloadParamBackup = false;
                Control_DownloadParamBackup();
            }

            if (GetResultDownloadParamBackupFile)
            {
                GetResultDownloadParamBackupFile = false;
                Control_GetResultDownloadParamBackupFile();
            }
            #endregion

            #region Password
            // Password requests, in order: setting, change, cancel, comparison.
            if (ControllerPasswordSetting)
            {
                ControllerPasswordSetting = false;
                Controller_PasswordSetting();
            }
            if(ControllerPasswordChange)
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
            #endregion

            #region EtherCAT
            // EtherCAT scan first, then SDO read, then SDO write.
            if (ScanByEtherCAT)
            {
                ScanByEtherCAT = false;
                Controller_ScanByEtherCAT();
            }

            if (ReadSDOByEtherCAT)
            {
                ReadSDOByEtherCAT = false;
                Controller_ReadSDOByEtherCAT();
            }

            if (WriteSDOByEtherCAT)
            {
                WriteSDOByEtherCAT = false;
                Controller_WriteSDOByEtherCAT();
            }

            #endregion
        }

        #region CheckPreExecuteStatus Tools

        #endregion

        #endregion

        #region Update SubAction
        /// <summary>
        /// Only SetPLCRun calls DoPlcRun and reports its outcome. The Failure state reports a
        /// failed run with CPUStatus.UNKNOWN, and any other state raises no event. Every branch
        /// ends in CheckMainAction, so control goes back to the main action after a single step.
        /// </summary>
        private void dispatch_ControllerRun()
        {
            switch (CurrentSubAct)
            {
                case SubAction.SetPLCRun:
                    // Must be assigned because it is passed by ref. On failure its value is not
                    // used, and UNKNOWN is reported instead.
                    PelreLin.DranoVel.Communication.CommProcessMgr.CPUStatus ResultCPUStsPlcRun = CPUStatus.UNKNOWN;
                    if (ResultStatus.Success == DoPlcRun(ref ResultCPUStsPlcRun, ref m_csException))
                    {
                        // On success the CPU status filled in by DoPlcRun is passed to the finish
                        // event.
                        InvokeAsyncOnFinishEvent(OnFinishSetPLCRunEvent, ResultCPUStsPlcRun, ResultStatus.Success);

                    }
                    else
                    {
                        InvokeAsyncOnFinishEvent(OnFinishSetPLCRunEvent, CPUStatus.UNKNOWN, ResultStatus.Failure);

                    }
                    CheckMainAction();
                    break;

                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishSetPLCRunEvent, CPUStatus.UNKNOWN, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                // Any other state raises no finish event and hands straight back to
                // CheckMainAction.
                default:
                    CheckMainAction();
                    break;
            }
        }



        /// <summary>
        /// Same flow as dispatch_ControllerRun for stopping. The only difference is that
        /// CurrentSubAct is reset to Sub_NoAction before DoPlcStop is called.
        /// </summary>
        private void dispatch_ControllerStop()
        {


            switch (CurrentSubAct)
            {
                case SubAction.SetPLCStop:
                    // Once this line runs, the stored state no longer reads SetPLCStop, whatever
                    // DoPlcStop returns.
                    CurrentSubAct = SubAction.Sub_NoAction; //reset SubActivity
                    PelreLin.DranoVel.Communication.CommProcessMgr.CPUStatus ResultCPUStsPlcStop = CPUStatus.UNKNOWN;
                    if (ResultStatus.Success == DoPlcStop(ref ResultCPUStsPlcStop, ref m_csException))
                    {
                        InvokeAsyncOnFinishEvent(OnFinishSetPLCStopEvent, ResultCPUStsPlcStop, ResultStatus.Success);
                    }
                    else
                    {
                        InvokeAsyncOnFinishEvent(OnFinishSetPLCStopEvent, CPUStatus.UNKNOWN, ResultStatus.Failure);
                    }
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishSetPLCStopEvent, CPUStatus.UNKNOWN, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Sub_Initial raises the scan events and moves to Sub_PollingTask. Sub_PollingTask runs
        /// DoPollingTask and moves to Sub_NoAction. Sub_NoAction reports the result and hands back
        /// to CheckMainAction.
        /// </summary>
        private void dispatch_ControllerMonitorProcess()
        {
            #region Monitor Process
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    // The next state is stored before the scan events are raised and before
                    // RunSubAction is called.
                    CurrentSubAct = SubAction.Sub_PollingTask;
                    ScanVisibleWordRegisterEvent();
                    ScanVisibleBitRegisterEvent();
                    // The force table is scanned only while FinishMonitoringForceTable is false.
                    // Word and bit scans are raised every time Sub_Initial runs.
                    if (!FinishMonitoringForceTable)
                    {
                        ScanForceRegisterTableEvent();
                    }
                    RunSubAction();
                    break;

                case SubAction.Sub_PollingTask:
                    // Stored before DoPollingTask runs, so any state that call assigns replaces
                    // Sub_NoAction.
                    CurrentSubAct = SubAction.Sub_NoAction;
                    DoPollingTask();
                    RunSubAction();
                    break;

                case SubAction.Sub_NoAction:
                    // Success is raised only when at least one bit or word value is held. If both
                    // dictionaries are empty, the step ends with no event.
                    if (MonitorBitDictionary.Count > 0 || MonitorWordDictionary.Count > 0)
                    {
                        InvokeAsyncOnFinishEvent(OnFinishMonitorRegisterEvent, ResultStatus.Success);
                    }
                    CheckMainAction();
                    break;

                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishMonitorRegisterEvent, ResultStatus.Failure);
                    CheckMainAction();
                    break;

                default:
                    CheckMainAction();
                    break;
            }
            #endregion
        }

        /// <summary>
        /// Reads the registers listed in PrepareToReadBitValueData in batches of at most 35, using
        /// command 0x4301. Each reply is merged into MonitorBitDictionary, and the next start index
        /// is kept in PrepareToReadBitValueDataStartPos between steps.
        /// </summary>
        private void dispatch_ControllerGetBitValueProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    // An empty request list skips reading and goes straight to Sub_NoAction, which
                    // reports success with an empty dictionary.
                    if (PrepareToReadBitValueData.Count > 0)
                    {
                        CurrentSubAct = SubAction.ReadBitValue;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    // The start index and result dictionary are reset here, so a new read starts
                    // from the first entry with no values left from an earlier one.
                    PrepareToReadBitValueDataStartPos = 0;
                    MonitorBitDictionary.Clear();
                    RunSubAction();
                    break;
                case SubAction.ReadBitValue:
                    int i = 0;
                    int j = 0;
                    byte[] ResByte = null;
                    int byte_len3 = 0;
                    i = PrepareToReadBitValueDataStartPos;
                    j = 0;
                    // This first loop only sizes the buffer, at 6 bytes per entry. With 80 entries
                    // and a start of 70, it stops at i = 80 after 10 steps, giving 60 bytes. With
                    // a start of 0 it stops at j = 35, giving 210 bytes.
                    for (; i < PrepareToReadBitValueData.Count && j < 35; i++, j++)
                    {
                        byte_len3 = byte_len3 + 6;
                    }
                    byte[] byte3 = new byte[byte_len3];
                    i = 0; j = 0;

                    List<String> RegNameList = new List<string>();
                    int pos = 0;
                    // The second loop walks the same range to fill byte3. When it ends, i is the
                    // index of the first entry not yet sent.
                    i = PrepareToReadBitValueDataStartPos;
                    j = 0;
                    for (; i < PrepareToReadBitValueData.Count && j < 35; i++, j++)
                    {
                        RegNameList.Add(PrepareToReadBitValueData[i].RegisterName);
                        // Each entry is a 4-byte register address followed by a 2-byte count fixed
                        // at 1, which fills the 6 bytes reserved per entry. pos is advanced by
                        // each write.
                        H2N_4B(ref byte3, ref pos, (int)PrepareToReadBitValueData[i].RegisterAddress);
                        H2N_2B(ref byte3, ref pos, 1); //2 fixed
                    }

                    // pos, now the number of bytes written, is passed as the payload length. A
                    // failed call moves straight to the Failure state.
                    if (ResultStatus.Success == AH_N(0x4301, byte3, pos, out ResByte, ref m_csException))
                    {
                        // Progress reports i, the number of entries covered so far, against the
                        // total number of requested entries.
                        InvokeSyncOnProgressEvent(OnProgressBitMonitorRegisterMethod1Event, ProgressStatus.Running, i, PrepareToReadBitValueData.Count);
                        // RegNameList holds the names in the same order as the addresses sent, so
                        // Unpack4301 can key each value by register name.
                        if (BitRegUnpack.Unpack4301(ResByte, RegNameList, ref MonitorBitDictionary))
                        {

                            // With 40 entries, the first batch ends at i = 35, which is below 40,
                            // so the state stays ReadBitValue with a start of 35. The second batch
                            // ends at i = 40 and moves to Sub_NoAction.
                            if (i < PrepareToReadBitValueData.Count)
                            {
                                PrepareToReadBitValueDataStartPos = i;
                                CurrentSubAct = SubAction.ReadBitValue;
                            }
                            else
                            {
                                CurrentSubAct = SubAction.Sub_NoAction;
                            }

                        }
                        else
                        {
                            // A reply that fails to unpack ends the whole read; the remaining
                            // batches are not attempted.
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RegNameList = null;
                    RunSubAction();
                    break;
                case SubAction.Sub_NoAction:
                    // FinishMonitoringBitRegister is set on success, failure and unexpected states
                    // alike. It marks that the read has ended, not that it succeeded.
                    FinishMonitoringBitRegister = true;
                    InvokeAsyncOnFinishEvent(OnFinishBitMonitorRegisterEvent, MonitorBitDictionary, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    FinishMonitoringBitRegister = true;
                    // On failure, the values gathered by earlier batches are discarded before the
                    // empty dictionary is reported.
                    MonitorBitDictionary.Clear();
                    InvokeAsyncOnFinishEvent(OnFinishBitMonitorRegisterEvent, MonitorBitDictionary, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    FinishMonitoringBitRegister = true;
                    MonitorBitDictionary.Clear();
                    InvokeAsyncOnFinishEvent(OnFinishBitMonitorRegisterEvent, MonitorBitDictionary, ResultStatus.Failure);
                    CheckMainAction();
                    break;

            }
        }

        /// <summary>
        /// Same batched 0x4301 read, taken over PrepareToReadBitValueDataMethod1. It uses the same
        /// PrepareToReadBitValueDataStartPos and MonitorBitDictionary as
        /// dispatch_ControllerGetBitValueProcess. It reports through the Method1 finish event and
        /// never sets FinishMonitoringBitRegister.
        /// </summary>
        private void dispatch_ControllerGetBitValueMethod1Process()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    if (PrepareToReadBitValueDataMethod1.Count > 0)
                    {
                        CurrentSubAct = SubAction.ReadBitValue;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    PrepareToReadBitValueDataStartPos = 0;
                    MonitorBitDictionary.Clear();
                    RunSubAction();
                    break;
                case SubAction.ReadBitValue:
                    byte[] ResByte = null;
                    int i = 0;
                    int j = 0;
                    int byte_len3 = 0;
                    List<String> RegNameList = new List<string>();
                    int pos = 0;
                    i = PrepareToReadBitValueDataStartPos;
                    j = 0;
                    // Sizing pass as in the plain bit read: 6 bytes per entry, at most 35 entries
                    // per batch.
                    for (; i < PrepareToReadBitValueDataMethod1.Count && j < 35; i++, j++)
                    {

                        byte_len3 = byte_len3 + 6;
                    }
                    byte[] byte3 = new byte[byte_len3];
                    i = 0; j = 0;
                    i = PrepareToReadBitValueDataStartPos;
                    j = 0;
                    // Fills the buffer over the same range. On exit, i is where the next batch
                    // starts.
                    for (; i < PrepareToReadBitValueDataMethod1.Count && j < 35; i++, j++)
                    {
                        RegNameList.Add(PrepareToReadBitValueDataMethod1[i].RegisterName);
                        H2N_4B(ref byte3, ref pos, (int)PrepareToReadBitValueDataMethod1[i].RegisterAddress);
                        // Same fixed count of 1 per address as the plain bit read.
                        H2N_2B(ref byte3, ref pos, 1); //2 Fixed
                    }

                    if (ResultStatus.Success == AH_N(0x4301, byte3, pos, out ResByte, ref m_csException))
                    {
                        InvokeSyncOnProgressEvent(OnProgressBitMonitorRegisterMethod1Event, ProgressStatus.Running, i, PrepareToReadBitValueDataMethod1.Count);
                        if (BitRegUnpack.Unpack4301(ResByte, RegNameList, ref MonitorBitDictionary))
                        {

                            // If i is still below the list count, the loop was cut at 35 entries,
                            // so another ReadBitValue batch follows from i.
                            if (i < PrepareToReadBitValueDataMethod1.Count)
                            {
                                PrepareToReadBitValueDataStartPos = i;
                                CurrentSubAct = SubAction.ReadBitValue;
                            }
                            else
                            {
                                CurrentSubAct = SubAction.Sub_NoAction;
                            }
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RegNameList = null;
                    RunSubAction();
                    break;
                case SubAction.Sub_NoAction:

                    // Success hands over MonitorBitDictionary with all batches merged.
                    InvokeAsyncOnFinishEvent(OnFinishBitMonitorRegisterMethod1Event, MonitorBitDictionary, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:

                    // Partial values from earlier batches are dropped before the failure event is
                    // raised.
                    MonitorBitDictionary.Clear();
                    InvokeAsyncOnFinishEvent(OnFinishBitMonitorRegisterMethod1Event, MonitorBitDictionary, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:

                    MonitorBitDictionary.Clear();
                    InvokeAsyncOnFinishEvent(OnFinishBitMonitorRegisterMethod1Event, MonitorBitDictionary, ResultStatus.Failure);
                    CheckMainAction();
                    break;

            }
        }
        /// <summary>
        /// Batched word read with command 0x4302. It works like the bit read, except each entry
        /// carries its own value byte length, and those lengths go to WordRegUnpack.Unpack4302
        /// along with the names.
        /// </summary>
        private void dispatch_ControllerGetValueProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    if (PrepareToReadValueData.Count > 0)
                    {
                        CurrentSubAct = SubAction.ReadRegisterValue;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    // Resets the shared start index and result dictionary so the read begins at
                    // entry 0.
                    PrepareToReadValueDataStartPos = 0;
                    MonitorWordDictionary.Clear();
                    RunSubAction();
                    break;
                case SubAction.ReadRegisterValue:
                    byte[] ResByte = null;
                    int i = 0;
                    int j = 0;
                    int byte_len3 = 0;
                    int pos = 0;
                    i = PrepareToReadValueDataStartPos;
                    j = 0;
                    // Sizes the buffer at 6 bytes per entry for up to 35 entries, starting at
                    // PrepareToReadValueDataStartPos.
                    for (; i < PrepareToReadValueData.Count && j < 35; i++, j++)
                    {
                        byte_len3 = byte_len3 + 6;
                    }
                    byte[] byte3 = new byte[byte_len3];
                    i = 0; j = 0;
                    // Keyed by register name, so Dictionary.Add throws ArgumentException if the
                    // same name appears twice in one batch. Names repeated across different
                    // batches are not checked here.
                    Dictionary<string, int> RegNameList = new Dictionary<string, int>();
                    i = PrepareToReadValueDataStartPos;
                    j = 0;
                    for (; i < PrepareToReadValueData.Count && j < 35; i++, j++)
                    {
                        RegNameList.Add(PrepareToReadValueData[i].RegisterName, PrepareToReadValueData[i].ValueByteLength);
                        H2N_4B(ref byte3, ref pos, (int)PrepareToReadValueData[i].RegisterAddress);
                        // The 2-byte field holds ValueByteLength. Convert.ToUInt16 throws
                        // OverflowException if the length lies outside 0 to 65535. The cast to
                        // short keeps the same 16 bits for lengths above 32767.
                        H2N_2B(ref byte3, ref pos, (short)Convert.ToUInt16(PrepareToReadValueData[i].ValueByteLength));
                    }

                    if (ResultStatus.Success == AH_N(0x4302, byte3, pos, out ResByte, ref m_csException))
                    {
                        InvokeSyncOnProgressEvent(OnProgressWordMonitorRegisterEvent, ProgressStatus.Running, i, PrepareToReadValueData.Count);
                        // Values are merged into MonitorWordDictionary, and the final false
                        // argument is passed unchanged.
                        if (WordRegUnpack.Unpack4302(ResByte, RegNameList, ref MonitorWordDictionary, false))
                        {
                            // As in the bit reads, an i below the count means the batch stopped at
                            // 35 entries and reading continues from i.
                            if (i < PrepareToReadValueData.Count)
                            {
                                PrepareToReadValueDataStartPos = i;
                                CurrentSubAct = SubAction.ReadRegisterValue;
                            }
                            else
                            {
                                CurrentSubAct = SubAction.Sub_NoAction;
                            }
                        }
                        else
                        {

                            // A reply that fails to unpack ends the read; no later batch is
                            // attempted.
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }

                    RegNameList = null;
                    RunSubAction();
                    break;

                case SubAction.Sub_NoAction:

                    // FinishMonitoringWordRegister is set after the success event is raised, while
                    // the failure paths set it at different points.
                    InvokeAsyncOnFinishEvent(OnFinishWordMonitorRegisterEvent, MonitorWordDictionary, ResultStatus.Success);
                    FinishMonitoringWordRegister = true;
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    FinishMonitoringWordRegister = true;
                    // Values gathered by earlier batches are cleared, so the failure event always
                    // carries an empty dictionary.
                    MonitorWordDictionary.Clear();
                    InvokeAsyncOnFinishEvent(OnFinishWordMonitorRegisterEvent, MonitorWordDictionary, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:

                    // Unexpected states are treated like Failure: the dictionary is emptied and
                    // failure is reported.
                    MonitorWordDictionary.Clear();
                    InvokeAsyncOnFinishEvent(OnFinishWordMonitorRegisterEvent, MonitorWordDictionary, ResultStatus.Failure);
                    FinishMonitoringWordRegister = true;
                    CheckMainAction();

                    break;

            }
        }

        #endregion



    }
}
