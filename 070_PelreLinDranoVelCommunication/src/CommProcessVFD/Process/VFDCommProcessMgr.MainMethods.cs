/*
 * Turns pending request flags into a first-in, first-out schedule of main actions, starts the head
 * action at its first sub-action, and routes each sub-action step to the handler for the current
 * main action. A timeout fails the running action and every queued one before the communication
 * thread is reset and a timeout event is raised. The same partial class also decodes device
 * replies: it maps model codes into PLCsysData, derives PLCFuncFlag feature flags from the series
 * and firmware version, formats serial settings as text, reads the password lock state, and writes
 * the program byte code to the device in chunks.
 */
using System;
using PelreLin.DranoVel.Communication.CommProcessMgr;

namespace PelreLin.DranoVel.Communication.CommProcessVFD.Process
{
    public partial class VFDCommProcessMgr : CommProcessManager, IECamProcessManager
    {
        #region ECam Process Private Function
        /// <summary>
        /// Runs once per polling pass. Each request flag is cleared before its action is queued, so
        /// a request is queued once per setting. When several flags are set in the same pass, their
        /// actions are queued in the order these checks appear.
        /// </summary>
        private void CheckPreExecuteStatus()
        {
            #region for Execute next subaction
            // A pending sub-action step takes priority: it runs and the method returns without
            // queuing any new requests on this pass. The return only leaves this method, so the
            // caller still goes on to pick the next main action.
            if (Controller_Execute_NextSubAct)
            {
                Controller_Execute_NextSubAct = false;

                this.Execute_NextSubAct();
                return;
            }
            #endregion

            #region For check Controller for Controller Part Main Action
            // Each block has the same shape: consume the flag, then call a helper that appends one
            // or two MainAction entries to the schedule list.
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
            if (ControllerInformation)
            {
                this.ControllerInformation = false;
                this.Controller_Information();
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
            if (ControllerPasswordSetting)
            {
                this.ControllerPasswordSetting = false;
                this.Controller_PasswordSetting();
            }
            if (ControllerPasswordChange)
            {
                this.ControllerPasswordChange = false;
                this.Controller_PasswordChange();
            }
            if (ControllerPasswordCancel)
            {
                this.ControllerPasswordCancel = false;
                this.Controller_PasswordCancel();
            }
            if (ControllerPLCIDSet)
            {
                this.ControllerPLCIDSet = false;
                this.Controller_IDSet();
            }
            if (ControllerPLCIDVerify)
            {
                this.ControllerPLCIDVerify = false;
                this.Controller_IDVerify();
            }
            if (ControllerPLCIDCancel)
            {
                this.ControllerPLCIDCancel = false;
                this.Controller_IDCancel();
            }
            if (ControllerDownloadProgramAndSourceCode)
            {
                this.ControllerDownloadProgramAndSourceCode = false;
                this.Controller_DownloadProgram();
            }
            if (ControllerUploadProgramAndSourceCode)
            {
                this.ControllerUploadProgramAndSourceCode = false;
                this.Controller_UploadProgram();
            }
            if (ControllerSetValue)
            {
                this.ControllerSetValue = false;
                this.Controller_SetValue();
            }
            if (ControllerSetValueList)
            {
                this.ControllerSetValueList = false;
                this.Controller_SetValueList();
            }
            if (ControllerGetValue)
            {
                this.ControllerGetValue = false;
                this.Controller_GetValue();
            }
            if (ControllerGetValueList)
            {
                this.ControllerGetValueList = false;
                this.Controller_GetValueList();
            }
            if (ControllerSetBitValue)
            {
                this.ControllerSetBitValue = false;
                this.Controller_SetBitValue();
            }
            if (ControllerSetBitValueList)
            {
                this.ControllerSetBitValueList = false;
                this.Controller_SetBitValueList();
            }
            if (ControllerGetBitValue)
            {
                this.ControllerGetBitValue = false;
                this.Controller_GetBitValue();
            }
            if (ControllerGetBitValueList)
            {
                this.ControllerGetBitValueList = false;
                this.Controller_GetBitValueList();
            }
            if (ControllerRegisterRisingTrigger)
            {
                this.ControllerRegisterRisingTrigger = false;
                this.Controller_RegisterRisingTrigger();
            }
            if (ControllerRegisterFallingTrigger)
            {
                this.ControllerRegisterFallingTrigger = false;
                this.Controller_RegisterFallingTrigger();
            }
            // A monitor request is consumed only while ThreadFlag_MonitorFg is false. If it is
            // already true, ControllerStartMonitor stays set and is checked again on the next
            // pass. Clearing the request resets ThreadFlag_MonitorFg.
            if (ControllerStartMonitor)
            {
                if (ThreadFlag_MonitorFg == false)
                {
                    ControllerStartMonitor = false;
                    ThreadFlag_MonitorFg = true;
                    Monitor();
                }
            }
            else
            {
                ThreadFlag_MonitorFg = false;
            }
            // This block runs after the monitor block, so on any pass without an online-mode
            // request ThreadFlag_MonitorFg ends up false and ThreadFlag_JustMonit ends up true.
            // Because the request flag is cleared when it is consumed, ThreadFlag_OnLineMode is
            // set only until the next pass takes the else branch.
            if (ControllerEnterOnlineMode)
            {
                this.ControllerEnterOnlineMode = false;
                this.ThreadFlag_OnLineMode = true;
                this.Controller_Information();
                this.ThreadFlag_JustMonit = false;
            }
            else
            {
                this.ThreadFlag_OnLineMode = false;
                this.ThreadFlag_MonitorFg = false;
                this.ThreadFlag_JustMonit = true;
            }
            if (ControllerCompareChecksum)
            {
                this.ControllerCompareChecksum = false;
                this.Controller_CompareChecksum();
            }
            #endregion

        }
        /// <summary>
        /// Entry point for one scheduling pass. It first converts request flags into queued
        /// actions. It then dequeues the next main action, either when Controller_Check_NextMainAct
        /// asks for it or when nothing is running (CurrentMainAct is Main_NoAction).
        /// </summary>
        private void CheckMainActionStatus()
        {
            this.CheckPreExecuteStatus();

            if (this.Controller_Check_NextMainAct)
            {
                CheckNextMainAction();
            }
            else if (CurrentMainAct == MainAction.Main_NoAction)
            {
                CheckNextMainAction();
            }
        }
        #endregion
        private void Controller_Run()
        {
            AddMainActionToScheduleList(MainAction.Control_RunAct);
        }
        private void Controller_Stop()
        {
            AddMainActionToScheduleList(MainAction.Control_StopAct);
        }
        private void Controller_Information()
        {
            AddMainActionToScheduleList(MainAction.Control_InfoAct);
        }
        private void Controller_ResetMode()
        {
            AddMainActionToScheduleList(MainAction.Control_ResetPLCModeAct);
        }
        /// <summary>
        /// An information read is queued ahead of the clean action, so the clean runs only after
        /// the device data has been read again.
        /// </summary>
        private void Controller_ProgramCleanMode()
        {
            AddMainActionToScheduleList(MainAction.Control_InfoAct);
            AddMainActionToScheduleList(MainAction.Control_CleanProgramAct);
        }
        private void Controller_PasswordSetting()
        {
            AddMainActionToScheduleList(MainAction.Control_PasswordSetAct);
        }
        private void Controller_PasswordChange()
        {
            AddMainActionToScheduleList(MainAction.Control_PasswordChangeAct);
        }
        private void Controller_PasswordCancel()
        {
            AddMainActionToScheduleList(MainAction.Control_PasswordCancelAct);
        }
        private void Controller_IDSet()
        {
            AddMainActionToScheduleList(MainAction.Control_IDSetAct);
        }
        private void Controller_IDVerify()
        {
            AddMainActionToScheduleList(MainAction.Control_IDVerifyAct);
        }
        private void Controller_IDCancel()
        {
            AddMainActionToScheduleList(MainAction.Control_IDCancelAct);
        }
        private void Controller_DownloadProgram()
        {
            AddMainActionToScheduleList(MainAction.Control_DownloadProgramAndSourceCodeAct);
        }
        private void Controller_UploadProgram()
        {
            AddMainActionToScheduleList(MainAction.Control_UploadProgramAndSourceCodeAct);
        }
        private void Controller_SetValue()
        {
            AddMainActionToScheduleList(MainAction.Control_SetValueAct);
        }
        private void Controller_SetValueList()
        {
            AddMainActionToScheduleList(MainAction.Control_SetValueListAct);
        }
        private void Controller_GetValue()
        {
            AddMainActionToScheduleList(MainAction.Control_GetValueAct);
        }
        private void Controller_GetValueList()
        {
            AddMainActionToScheduleList(MainAction.Control_GetValueListAct);
        }
        private void Controller_SetBitValue()
        {
            AddMainActionToScheduleList(MainAction.Control_SetBitValueAct);
        }
        private void Controller_SetBitValueList()
        {
            AddMainActionToScheduleList(MainAction.Control_SetBitValueListAct);
        }
        /// <summary>
        /// As with program clean, an information read is queued before the single-bit read. The
        /// list variant further down does not queue one.
        /// </summary>
        private void Controller_GetBitValue()
        {
            AddMainActionToScheduleList(MainAction.Control_InfoAct);
            AddMainActionToScheduleList(MainAction.Control_GetBitValueAct);
        }
        private void Controller_GetBitValueList()
        {
            AddMainActionToScheduleList(MainAction.Control_GetBitValueListAct);
        }
        private void Controller_RegisterRisingTrigger()
        {
            AddMainActionToScheduleList(MainAction.Control_RegisterRisingTriggerAct);
        }
        private void Controller_RegisterFallingTrigger()
        {
            AddMainActionToScheduleList(MainAction.Control_RegisterFallingTriggerAct);
        }
        private void Controller_CompareChecksum()
        {
            AddMainActionToScheduleList(MainAction.Control_CompareChecksumAct);
        }
        private void Monitor()
        {
            AddMainActionToScheduleList(MainAction.Control_MonitorAct);
        }
        /// <summary>
        /// Pops the head of the schedule, chooses the sub-action it starts at, and runs it. With
        /// isErrorTriggered true, the chosen starting step is replaced by Failure, so the action's
        /// handler only runs its failure path; the timeout drain uses this. When the list is empty,
        /// it may restart monitoring instead.
        /// </summary>
        private void CheckNextMainAction(bool isErrorTriggered = false)
        {
            if (this.getScheduleListSize() > 0)
            {
                this.CurrentMainAct = this.getFirstActionFromScheduleList();
                if (this.CurrentMainAct != MainAction.Main_NoAction)
                {
                    // The action name is recorded before the entry is removed, so the log shows
                    // every action taken off the queue.
                    this.Record(this.CurrentMainAct.ToString());

                    this.RemoveFirstActionFromScheduleList();
                    // Most actions start at Sub_Initial. Run, Stop, Info and the two trigger
                    // registrations start at a specific step. An action with no case here leaves
                    // CurrentSubAct at whatever value it already had.
                    switch (this.CurrentMainAct)
                    {
                        case MainAction.Control_EMBU_Read: this.CurrentSubAct = SubAction.Sub_Initial; break;
                        case MainAction.Control_RunAct: this.CurrentSubAct = SubAction.SetPLCRun; break;
                        case MainAction.Control_StopAct: this.CurrentSubAct = SubAction.SetPLCStop; break;
                        case MainAction.Control_InfoAct: this.CurrentSubAct = SubAction.GetCOMData; break;
                        case MainAction.Control_ResetPLCModeAct: this.CurrentSubAct = SubAction.Sub_Initial; break;
                        case MainAction.Control_CleanProgramAct: this.CurrentSubAct = SubAction.Sub_Initial; break;
                        case MainAction.Control_PasswordSetAct: this.CurrentSubAct = SubAction.Sub_Initial; break;
                        case MainAction.Control_PasswordChangeAct: this.CurrentSubAct = SubAction.Sub_Initial; break;
                        case MainAction.Control_PasswordCancelAct: this.CurrentSubAct = SubAction.Sub_Initial; break;
                        case MainAction.Control_IDSetAct: this.CurrentSubAct = SubAction.Sub_Initial; break;
                        case MainAction.Control_IDVerifyAct: this.CurrentSubAct = SubAction.Sub_Initial; break;
                        case MainAction.Control_IDCancelAct: this.CurrentSubAct = SubAction.Sub_Initial; break;
                        case MainAction.Control_DownloadProgramAndSourceCodeAct: this.CurrentSubAct = SubAction.Sub_Initial; break;
                        case MainAction.Control_UploadProgramAndSourceCodeAct: this.CurrentSubAct = SubAction.Sub_Initial; break;
                        case MainAction.Control_GetBitValueAct: this.CurrentSubAct = SubAction.Sub_Initial; break;
                        case MainAction.Control_GetBitValueListAct: this.CurrentSubAct = SubAction.Sub_Initial; break;
                        case MainAction.Control_SetBitValueAct: this.CurrentSubAct = SubAction.Sub_Initial; break;
                        case MainAction.Control_SetBitValueListAct: this.CurrentSubAct = SubAction.Sub_Initial; break;
                        case MainAction.Control_GetValueAct: this.CurrentSubAct = SubAction.Sub_Initial; break;
                        case MainAction.Control_GetValueListAct: this.CurrentSubAct = SubAction.Sub_Initial; break;
                        case MainAction.Control_SetValueAct: this.CurrentSubAct = SubAction.Sub_Initial; break;
                        case MainAction.Control_SetValueListAct: this.CurrentSubAct = SubAction.Sub_Initial; break;
                        // A rising trigger starts by pulling the line low and a falling trigger by
                        // pulling it high, so the following step can produce the required edge.
                        case MainAction.Control_RegisterRisingTriggerAct: this.CurrentSubAct = SubAction.PullLow; break;
                        case MainAction.Control_RegisterFallingTriggerAct: this.CurrentSubAct = SubAction.PullHigh; break;
                        case MainAction.Control_MonitorAct: this.CurrentSubAct = SubAction.Sub_Initial; break;
                        case MainAction.Control_CompareChecksumAct: this.CurrentSubAct = SubAction.Sub_Initial; break;
                    }

                    if (isErrorTriggered)
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    // The starting sub-action is fully decided, including the error override
                    // above, before RunSubAction executes it.
                    this.StopCheckMainAction();
                    this.RunSubAction();
                }
                else
                {
                    // A Main_NoAction entry at the head is not removed here; the sub-action is set
                    // to Sub_NoAction and control goes back to CheckMainAction.
                    this.CurrentSubAct = SubAction.Sub_NoAction;
                    this.CheckMainAction();
                }
            }
            else
            {
                // With nothing queued, monitoring restarts only when it was requested and both the
                // word-register and bit-register monitoring rounds have finished.
                if (this.isStartMonitor && this.FinishMonitoringWordRegister && this.FinishMonitoringBitRegister)
                    this.ExeControllerStartMonit(true);
            }
        }

        /// <summary>
        /// Advances the current main action by one step by calling its dispatch handler, which
        /// reads CurrentSubAct. Main_NoAction is not logged. Main_NoAction and any action without a
        /// case here, such as Control_EMBU_Read, make no call.
        /// </summary>
        private void Execute_NextSubAct()
        {
            if (this.CurrentMainAct != MainAction.Main_NoAction)
            {
                this.Record("Execute_NextSubAct() => CurrentMainAct: " + CurrentMainAct.ToString() + ", CurrentSubAct: " + CurrentSubAct.ToString());
            }
            switch (this.CurrentMainAct)
            {
                case MainAction.Control_RunAct:
                    this.dispatch_ControllerRun();
                    break;
                case MainAction.Control_StopAct:
                    this.dispatch_ControllerStop();
                    break;
                case MainAction.Control_InfoAct:
                    this.dispatch_ControllerInfoProcess();
                    break;
                case MainAction.Control_ResetPLCModeAct:
                    this.dispatch_ControllerResetModeProcess();
                    break;
                case MainAction.Control_CleanProgramAct:
                    this.dispatch_ControllerProgramCleanModeProcess();
                    break;
                case MainAction.Control_PasswordSetAct:
                    this.dispatch_ControllerPasswordSetProcess();
                    break;
                case MainAction.Control_PasswordChangeAct:
                    this.dispatch_ControllerPasswordChangeProcess();
                    break;
                case MainAction.Control_PasswordCancelAct:
                    this.dispatch_ControllerPasswordCancelProcess();
                    break;
                case MainAction.Control_IDSetAct:
                    this.dispatch_ControllerIDSetProcess();
                    break;
                case MainAction.Control_IDVerifyAct:
                    this.dispatch_ControllerIDVerifyProcess();
                    break;
                case MainAction.Control_IDCancelAct:
                    this.dispatch_ControllerIDCancelProcess();
                    break;
                case MainAction.Control_DownloadProgramAndSourceCodeAct:
                    this.dispatch_DownloadProgramSourceCodeProcess();
                    break;
                case MainAction.Control_UploadProgramAndSourceCodeAct:
                    this.dispatch_UploadProgramAndSourceCodeProcess();
                    break;
                case MainAction.Control_SetValueAct:
                    this.dispatch_ControllerSetValueProcess();
                    break;
                case MainAction.Control_SetValueListAct:
                    this.dispatch_ControllerSetValueListProcess();
                    break;
                case MainAction.Control_GetValueAct:
                    this.dispatch_ControllerGetValueProcess();
                    break;
                case MainAction.Control_GetValueListAct:
                    this.dispatch_ControllerGetValueListProcess();
                    break;
                case MainAction.Control_SetBitValueAct:
                    this.dispatch_ControllerSetBitValueProcess();
                    break;
                case MainAction.Control_SetBitValueListAct:
                    this.dispatch_ControllerSetBitValueListProcess();
                    break;
                case MainAction.Control_GetBitValueAct:
                    this.dispatch_ControllerGetBitValueProcess();
                    break;
                case MainAction.Control_GetBitValueListAct:
                    this.dispatch_ControllerGetBitValueListProcess();
                    break;
                case MainAction.Control_RegisterRisingTriggerAct:
                    this.dispatch_ControllerRegisterRisingTriggerProcess();
                    break;
                case MainAction.Control_RegisterFallingTriggerAct:
                    this.dispatch_ControllerRegisterFallingTriggerProcess();
                    break;
                case MainAction.Control_MonitorAct:
                    this.dispatch_ControllerMonitorProcess();
                    break;
                case MainAction.Control_CompareChecksumAct:
                    this.dispatch_ControllerCompareChecksumProcess();
                    break;
            }
        }

        /// <summary>
        /// Forces every outstanding action through its failure path. The running action, if any, is
        /// set to Failure and dispatched first. Pending request flags are then turned into queued
        /// actions, so they are failed as well. Finally the queue is drained one entry per loop.
        /// </summary>
        private void SendErrorEventToAllSubscriper()
        {
            if (CurrentMainAct != MainAction.Main_NoAction)
            {
                CurrentSubAct = SubAction.Failure;
                Execute_NextSubAct();
            }
            CheckPreExecuteStatus();
            // Each iteration dequeues the head with the error flag, so it starts at Failure, and
            // then dispatches it. The loop ends when the schedule list is empty.
            while (getScheduleListSize() > 0)
            {
                CheckNextMainAction(true);
                Execute_NextSubAct();
            }
        }
        /// <summary>
        /// Order matters: queued work is failed while the current state is still intact, then the
        /// communication thread is reinitialised, and only then are subscribers told about the
        /// timeout.
        /// </summary>
        private void OnTimeoutFromCommunicationModule()
        {
            this.SendErrorEventToAllSubscriper();
            this.InitialCommThread();

            InvokeAsyncOnCommunicationErrorEvent(OnTimeOutEvent, "Time out from Device", CommErrorInformation.TimeOut);
        }

        #region Check PLC support function
        /// <summary>
        /// Derives PLCFuncFlag from the machine series and a two-part firmware version. Later
        /// blocks can override earlier ones, so the final value depends on the order below.
        /// Examples: series 3 ends with PLCID false and online change false. Series 6, 8 and 9 end
        /// with PLCID true at any version, but SubPWD only when the version is at least (1, 8192).
        /// Series 12, 13, 16 and 17 enable every flag except online change.
        /// </summary>
        private void CheckSupportFunction(int MachineSeries, int MachineName, ushort MachineVersion1, ushort MachineVersion2)
        {
            // Defaults for a series not listed below: only password and online change are
            // supported.
            PLCFuncFlag.SupportPLCID = false;
            PLCFuncFlag.SupportPWD = true;
            PLCFuncFlag.SupportPWDCount = false;
            PLCFuncFlag.SupportSubPWD = false;
            PLCFuncFlag.SupportVerifyProgCheckSum = false;
            PLCFuncFlag.SupportEH3MaxOnLineSend = false;
            PLCFuncFlag.SupportOnlineChg = true;
            PLCFuncFlag.SupportPLCCmt = false;


            switch (MachineSeries)
            {
                case 6:
                case 8:
                case 9:
                case 13:
                    PLCFuncFlag.SupportPWDCount = true;
                    break;
                // CompareSign 2 means "at least". For example, versions (1, 8192) and (2, 0) pass,
                // while (1, 8191) does not.
                case 3:
                    if (VersionCompare(MachineVersion1, MachineVersion2, 2, 1, 8192))
                        PLCFuncFlag.SupportPWDCount = true;
                    break;
                case 12:
                    PLCFuncFlag.SupportPWDCount = true;
                    break;

            }

            if (MachineSeries == 13 || MachineSeries == 12)
            {
                PLCFuncFlag.SupportPLCID = true;
                PLCFuncFlag.SupportSubPWD = true;
            }
            else
            {
                switch (MachineSeries)
                {
                    case 6:
                    case 8:
                    case 9:
                        if (VersionCompare(MachineVersion1, MachineVersion2, 2, 1, 8192))
                        {
                            PLCFuncFlag.SupportPLCID = true;
                            PLCFuncFlag.SupportSubPWD = true;
                        }
                        break;
                }
            }

            // Program checksum verification depends only on the series, never on the version.
            switch (MachineSeries)
            {
                case 6:
                case 8:
                case 9:
                case 12:
                case 13:
                    PLCFuncFlag.SupportVerifyProgCheckSum = true;
                    break;
            }

            // This block sets PLCID true for series 6, 8 and 9 whatever the version check above
            // decided. Series 3 is switched back to false straight away, so here it only loses
            // online change.
            switch (MachineSeries)
            {
                case 3: //E TYPE
                case 6: //C2000
                case 8: //VFD-C200
                case 9: //VFD-CP2000
                case 12://MS300
                case 13:
                    PLCFuncFlag.SupportPLCID = true;
                    PLCFuncFlag.SupportOnlineChg = false;
                    if (MachineSeries == 3) //VFD-E is not support PLCID
                        PLCFuncFlag.SupportPLCID = false;
                    break;
            }
            // Series 16 and 17 appear in none of the switches above, so all of their flags come
            // from this block.
            if ((MachineSeries == 16) || (MachineSeries == 17)) //VFD-MP|VFD-VP
            {
                PLCFuncFlag.SupportPWDCount = true;
                PLCFuncFlag.SupportPLCID = true;
                PLCFuncFlag.SupportSubPWD = true;
                PLCFuncFlag.SupportVerifyProgCheckSum = true;
                PLCFuncFlag.SupportOnlineChg = false;
            }
        }
        #endregion

        #region Version Compare Function

        /// <summary>
        /// Compares the pair (Version1, Version2) with (CompareValue1, CompareValue2), judging the
        /// first parts first and using the second parts only when the first parts are equal.
        /// CompareSign selects the test: 0 equal, 1 greater, 2 greater or equal, 3 less, 4 less or
        /// equal, 5 not equal. Any other sign returns false. For example, (1, 9000) with sign 2
        /// against (1, 8192) is true, and (0, 9999) is false.
        /// </summary>
        private bool VersionCompare(ushort Version1, ushort Version2, int CompareSign, ushort CompareValue1, ushort CompareValue2)
        {
            bool Result = false;

            switch (CompareSign)
            {
                case 0:
                    if (Version1 == CompareValue1 && Version2 == CompareValue2)
                        Result = true;
                    break;
                case 1:
                    if (Version1 > CompareValue1 || (Version1 == CompareValue1 && Version2 > CompareValue2))
                        Result = true;
                    break;
                case 2:
                    if (Version1 > CompareValue1 || (Version1 == CompareValue1 && Version2 >= CompareValue2))
                        Result = true;
                    break;
                case 3:
                    if (Version1 < CompareValue1 || (Version1 == CompareValue1 && Version2 < CompareValue2))
                        Result = true;
                    break;
                case 4:
                    if (Version1 < CompareValue1 || (Version1 == CompareValue1 && Version2 <= CompareValue2))
                        Result = true;
                    break;
                case 5:
                    if (Version1 != CompareValue1 || Version2 != CompareValue2)
                        Result = true;
                    break;
            }
            return Result;
        }
        #endregion

        #region Transfer COMM-display string
        /// <summary>
        /// Decodes a packed serial-settings word into display text. Bit 0 gives the data bits, bits
        /// 1–2 the parity, bit 3 the stop bits and bits 4–7 a baud-rate index. For example, 0x0087
        /// has bit 0 = 1 (8 data bits), bits 1–2 = 3 (E), bit 3 = 0 (1 stop bit) and bits 4–7 = 8
        /// (9600), giving " (9600, 8, E, 1)".
        /// </summary>
        private string GetCommProtocol(short D_Value)
        {
            string StrBaudRate = "", StrDataBit = "", StrStopBit = "", StrparityBit = "";
            short ValueTemp = 0;

            ValueTemp = (short)(D_Value & 0x0001);
            if (ValueTemp == 0)
                StrDataBit = "7";
            else
                StrDataBit = "8";

            // Parity values 2 and 3 both map to "E".
            ValueTemp = (short)((D_Value >> 1) & 0x0003);
            if (ValueTemp == 0)
                StrparityBit = "N";
            else if (ValueTemp == 1)
                StrparityBit = "O";
            else
                StrparityBit = "E";

            ValueTemp = (short)((D_Value >> 3) & 0x0001);
            if (ValueTemp == 0)
                StrStopBit = "1";
            else
                StrStopBit = "2";

            // The mask keeps four bits, so the index is 0–15 even for a negative input. Indexes
            // 1–15 have their own entries.
            ValueTemp = (short)((D_Value >> 4) & 0x000F);
            switch (ValueTemp)
            {
                case 1:
                    StrBaudRate = "110";
                    break;
                case 2:
                    StrBaudRate = "150";
                    break;
                case 3:
                    StrBaudRate = "300";
                    break;
                case 4:
                    StrBaudRate = "600";
                    break;
                case 5:
                    StrBaudRate = "1200";
                    break;
                case 6:
                    StrBaudRate = "2400";
                    break;
                case 7:
                    StrBaudRate = "4800";
                    break;
                case 8:
                    StrBaudRate = "9600";
                    break;
                case 9:
                    StrBaudRate = "19200";
                    break;
                case 10:
                    StrBaudRate = "38400";
                    break;
                case 11:
                    StrBaudRate = "57600";
                    break;
                case 12:
                    StrBaudRate = "115200";
                    break;
                case 13:
                    StrBaudRate = "500000";
                    break;
                case 14:
                    StrBaudRate = "31250";
                    break;
                case 15:
                    StrBaudRate = "921000";
                    break;
                // Only index 0 reaches this branch, and it is shown as 9600.
                default:
                    StrBaudRate = "9600";
                    break;
            }
            // The result starts with a space and is wrapped in parentheses, so it can be appended
            // directly after other display text.
            string AlStrCOM = " (" + StrBaudRate + ", " + StrDataBit + ", " + StrparityBit + ", " + StrStopBit + ")";
            return AlStrCOM;

        }
        #endregion

        #region EMBU get function

        /// <summary>
        /// Fills PLCsysData from a model code, but only when the machine type is 0; any other type
        /// leaves PLCsysData unchanged. The MachineSeries stored here is the value
        /// CheckSupportFunction switches on; for example, name code 11 gives series 12. In every
        /// known model MaxExeStep is half of MemorySize.
        /// </summary>
        private void EMBU_VersionGet(short EMBU_MachineType, short EMBU_MachineName)
        {
            if (EMBU_MachineType == 0)
            {
                switch (EMBU_MachineName)
                {
                    case 7:         //VFD-E
                        PLCsysData.MemorySize = 1000;
                        PLCsysData.MaxExeStep = 500;
                        PLCsysData.MachineSeries = 3;
                        PLCsysData.MachineName = 0x001E;
                        PLCsysData.MachineNameStr = "VFD E TYPE";
                        break;
                    case 9:         //VFD-C200
                        PLCsysData.MemorySize = 10000;
                        PLCsysData.MaxExeStep = 5000;
                        PLCsysData.MachineSeries = 8;
                        PLCsysData.MachineName = 0x0020;
                        PLCsysData.MachineNameStr = "VFD-C200";
                        break;
                    case 8:         //VFD-C2000
                        PLCsysData.MemorySize = 20000;
                        PLCsysData.MaxExeStep = 10000;
                        PLCsysData.MachineSeries = 6;
                        PLCsysData.MachineName = 0x001F;
                        PLCsysData.MachineNameStr = "VFD-C2000";
                        break;
                    case 10:        //VFD-CP2000
                        PLCsysData.MemorySize = 20000;
                        PLCsysData.MaxExeStep = 10000;
                        PLCsysData.MachineSeries = 9;
                        PLCsysData.MachineName = 0x0021;
                        PLCsysData.MachineNameStr = "VFD-CP2000";
                        break;
                    case 11:        //VFD-MS300
                        PLCsysData.MemorySize = 4000;
                        PLCsysData.MaxExeStep = 2000;
                        PLCsysData.MachineSeries = 12;
                        PLCsysData.MachineName = 0x0022;
                        PLCsysData.MachineNameStr = "VFD-MS300";
                        break;
                    case 12:        //VFD-MH300
                        PLCsysData.MemorySize = 10000;
                        PLCsysData.MaxExeStep = 5000;
                        PLCsysData.MachineSeries = 13;
                        PLCsysData.MachineName = 0x0023;
                        PLCsysData.MachineNameStr = "VFD-MH300";
                        break;
                    case 15:        //VFD-MP
                        PLCsysData.MemorySize = 28000;
                        PLCsysData.MaxExeStep = 14000;
                        PLCsysData.MachineSeries = 16;
                        PLCsysData.MachineName = 0x0026;
                        PLCsysData.MachineNameStr = "VFD-MP";
                        break;
                    case 16:        //VFD-VP
                        PLCsysData.MemorySize = 40000;
                        PLCsysData.MaxExeStep = 20000;
                        PLCsysData.MachineSeries = 17;
                        PLCsysData.MachineName = 0x0027;
                        PLCsysData.MachineNameStr = "VFD-VP3000";
                        break;
                    // An unrecognised code gives zero sizes and -1 identifiers, which match no
                    // case in CheckSupportFunction, so that method would keep its defaults.
                    default:
                        PLCsysData.MemorySize = 0;
                        PLCsysData.MaxExeStep = 0;
                        PLCsysData.MachineSeries = -1;
                        PLCsysData.MachineName = -1;
                        PLCsysData.MachineNameStr = "UnKnow Machine";
                        break;
                }
            }
        }

        #endregion


        #region Version get function
        /// <summary>
        /// Only type code 0x2000 is recognised, and it gives the same series-3 values as model code
        /// 7 in EMBU_VersionGet.
        /// </summary>
        private void VersionGet(ushort PLCTypeList)
        {
            if (PLCTypeList == 0x2000)
            {
                PLCsysData.MemorySize = 1000;
                PLCsysData.MaxExeStep = 500;
                PLCsysData.MachineSeries = 3;
                PLCsysData.MachineName = 0x001E;
                PLCsysData.MachineNameStr = "VFD E TYPE";
            }
            else
            {
                // MaxExeStep is not reset in this branch and keeps its previous value.
                PLCsysData.MemorySize = 0;
                PLCsysData.MachineSeries = -1;
                PLCsysData.MachineName = -1;
                PLCsysData.MachineNameStr = "UnKnow Machine";
            }

        }
        #endregion

        #region PLC Name get function
        /// <summary>
        /// Only name code 0x0030 changes anything: it sets the series-3 identity but not
        /// MaxExeStep. Every other code leaves PLCsysData as it was.
        /// </summary>
        private void PLCStyleGet(ushort MachineName)
        {
            if (MachineName == 0x0030)
            {
                PLCsysData.MemorySize = 1000;
                PLCsysData.MachineSeries = 3;
                PLCsysData.MachineName = 0x001E;
                PLCsysData.MachineNameStr = "VFD E TYPE";
            }
        }
        #endregion

        #region Check Password function


        /// <summary>
        /// Reads the password state from a raw reply. The buffer needs at least 2 bytes when byte 1
        /// is 0xE4 and at least 6 otherwise, or indexing throws. Both flags are cleared first, so
        /// each call reflects only this reply.
        /// </summary>
        private void CheckPasswordLock(byte[] HexRecvBuf)
        {

            PrgUpDisable = false;
            PwdFunInvalid = false;

            // When byte 1 is 0xE4, the password function is marked invalid and PasswdLock is left
            // untouched.
            if (HexRecvBuf[1] == 0xE4)
            {
                PwdFunInvalid = true;
                return;
            }
            else
            {
                // Byte 5 selects the state: 0x01 sets the lock value 0x00, 0x5A disables program
                // upload and keeps the previous PasswdLock, and 0xFF or any other value sets 0x10.
                if (HexRecvBuf[5] == 0x01)
                    PLCsysData.PasswdLock = 0x00;
                else if (HexRecvBuf[5] == 0xFF)
                    PLCsysData.PasswdLock = 0x10;
                else if (HexRecvBuf[5] == 0x5A)
                    PrgUpDisable = true;
                else
                    PLCsysData.PasswdLock = 0x10;
            }
        }

        /// <summary>
        /// Same mapping as the overload above, but each branch sets the flags itself instead of
        /// clearing them at the start; the outcomes are identical. The same length rules apply to
        /// data.
        /// </summary>
        private void CheckPasswordLock(DeviceInfomation deviceInformation, byte[] data)
        {
            if (data[1] == 0xE4)
            {
                PrgUpDisable = false;
                PwdFunInvalid = true;
            }
            else
            {
                switch (data[5])
                {
                    case 0x01:
                        PLCsysData.PasswdLock = 0x00;
                        PrgUpDisable = false;
                        break;
                    case 0xFF:
                        PLCsysData.PasswdLock = 0x10;
                        PrgUpDisable = false;
                        break;
                    case 0x5A:
                        PrgUpDisable = true;
                        break;
                    default:
                        PLCsysData.PasswdLock = 0x10;
                        PrgUpDisable = false;
                        break;
                }

                PwdFunInvalid = false;
            }
        }
        #endregion

        #region WriteToDown load function
        /// <summary>
        /// Writes one chunk of the program byte code and moves the download state machine on. It
        /// reads DLStartPos and DLCodeSize, which must describe a range inside PrjByteCode. On
        /// success it advances DLStartPos and sizes the next chunk. For example, with a chunk limit
        /// of 200 and 450 bytes of code, the writes are 200, 200 and 50 bytes, after which the
        /// sub-action becomes P_RegisterFgdisable.
        /// </summary>
        private void WriteToPLC()
        {
            byte[] LocalBuff = new byte[DLCodeSize];

            Array.Copy(ProjectDownloadOption.PrjByteCode, DLStartPos, LocalBuff, 0, DLCodeSize);

            // The register address is in 16-bit words, hence the division by 2. The test uses the
            // chunk's end, so a chunk that crosses CRITICAL_P is addressed entirely through
            // RelayEP from its start position.
            if ((DLStartPos + DLCodeSize) <= CRITICAL_P)
                this.regAddressHex = VFDCommRegAddressBase.RelayP((ushort)(DLStartPos / 2));
            else
                this.regAddressHex = VFDCommRegAddressBase.RelayEP((ushort)(DLStartPos / 2));

            // DLStartPos moves only after a successful write, so after a failure it still points
            // at the chunk that was not written.
            if (this.IProcessManagerConfiguration.ModbusSetup.ModbusComm.TrySetValue(regAddressHex, LocalBuff, out exception, true))
            {
                DLStartPos += DLCodeSize;
                base.InvokeSyncOnProgressEvent(this.OnProgressProgramByteCodeWriteToMemEvent, ProgressStatus.Running, DLStartPos, ProjectDownloadOption.PrjByteCodeSize);

                // When nothing remains, the download moves on to the next stage. Otherwise RegWrit
                // repeats this write with the next chunk.
                if ((ProjectDownloadOption.PrjByteCodeSize - DLStartPos) == 0)
                {
                    this.CurrentSubAct = SubAction.P_RegisterFgdisable;
                }
                else
                {
                    this.CurrentSubAct = SubAction.RegWrit;

                    // The next chunk is capped at DVP_DL_MAX_SIZE, so only the final chunk can be
                    // shorter.
                    if (((ProjectDownloadOption.PrjByteCodeSize - DLStartPos)) >= DVP_DL_MAX_SIZE)
                        DLCodeSize = DVP_DL_MAX_SIZE;
                    else
                        DLCodeSize = (ProjectDownloadOption.PrjByteCodeSize - DLStartPos);
                }
            }
            else
            {
                // A failed write stores this code in DownloadLastErrorMsg and switches the
                // sub-action to Failure instead of retrying.
                this.DownloadLastErrorMsg = "0200.0007";
                CurrentSubAct = SubAction.Failure;
            }
            LocalBuff = null;
            // Runs whichever sub-action was chosen above, success or failure, so the caller does
            // not need to advance the state machine.
            RunSubAction();
        }
        #endregion

        /// <summary>
        /// Looks the register name up through the overload with out parameters, discards the
        /// register type and returns only the address widened to uint.
        /// </summary>
        public override uint GetRegisterCommunicationAddress(string RegisterName)
        {
            ushort registerAddress;
            string regType;

            this.GetRegisterCommunicationAddress(RegisterName, out regType, out registerAddress);

            return registerAddress;
        }
    }

}
