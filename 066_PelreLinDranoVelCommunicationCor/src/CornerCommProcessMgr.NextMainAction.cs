/*
 * Takes the next scheduled main action, picks the sub-action it starts from, and passes control to
 * the sub-action runner. CheckNextMainAction reads the head of the schedule list, logs it through
 * Record, removes it, and maps it to a starting SubAction in one switch. For a few actions it also
 * pops the head of a matching side list (data exchange table info, SDO parameter messages, IO
 * module info, hardware online info), so those lists stay in step with the scheduled actions. When
 * the schedule list is empty, the method only restarts monitoring or sets hardware online mode if
 * their flags allow it.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;

using System.Linq;
using System.Security.AccessControl;

namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
    public partial class CornerCommProcessMgr: AHProtocol_ProcessMgr
    {
        /// <summary>
        /// The isErrorTriggered flag defaults to false. When it is true, the head action is still
        /// read, recorded and removed, and any side list it uses is still popped. After the switch,
        /// though, CurrentSubAct is set to SubAction.Failure, which overrides the entry step the
        /// switch chose.
        /// </summary>
        private void CheckNextMainAction(bool isErrorTriggered=false)
        {
            // The schedule is only read when the size is positive. A size of zero skips to the
            // else branch, so nothing is dequeued and no sub-action is started.
            if (getScheduleListSize() > 0)
            {
                // CurrentMainAct is assigned before the Main_NoAction test, so even a
                // Main_NoAction head becomes the current main action.
                CurrentMainAct = getFirstActionFromScheduleList();
                // A Main_NoAction head is not removed by this method. That path goes to the else
                // branch below and calls CheckMainAction without calling
                // RemoveFirstActionFromScheduleList.
                if (CurrentMainAct != MainAction.Main_NoAction)
                {
                    // The enum name is logged before the entry is removed, so every dequeued real
                    // action leaves one Record entry, including the actions whose sub-action is
                    // later forced to Failure.
                    Record(CurrentMainAct.ToString());
                    // The head is removed only after it has been read into CurrentMainAct, so each
                    // scheduled entry is consumed exactly once by this call.
                    RemoveFirstActionFromScheduleList();
                    // The switch has no default case. A MainAction value not listed here leaves
                    // CurrentSubAct at whatever value it held before, unless isErrorTriggered
                    // replaces it with Failure afterwards.
                    switch (CurrentMainAct)
                    {
                        // Most actions, such as Control_EMBU_Read, begin their sequence at
                        // Sub_Initial. Only the cases with a named step below enter their sequence
                        // part-way.
                        case MainAction.Control_EMBU_Read:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        // Run and stop skip Sub_Initial and start directly at SetPLCRun or
                        // SetPLCStop.
                        case MainAction.Control_RunAct:
                            CurrentSubAct = SubAction.SetPLCRun;
                            break;
                        case MainAction.Control_StopAct:
                            CurrentSubAct = SubAction.SetPLCStop;
                            break;
                        case MainAction.Control_EIPSignalAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_ReadDeviceStatusAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_TableInitialStatusAct:
                            // When isIgroneChecksum is set, the system data and checksum steps are
                            // skipped and the sequence starts at the table initialisation.
                            // Otherwise it starts from the beginning (dispatch_ControllerInitialValueEffect).
                            CurrentSubAct = isIgroneChecksum ? SubAction.InitialTableInitialize : SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_InfoAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_LabelNameAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_ReadLogAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_ClearLogAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_MonitorAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_CompareChecksumAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_WriteFileRegisterAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_ReadFileRegisterAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        // The rising trigger begins at PullLow, while the falling trigger below
                        // begins at PullHigh. The two cases mirror each other.
                        case MainAction.Control_RegisterRisingTriggerAct:
                            CurrentSubAct = SubAction.PullLow;
                            break;
                        case MainAction.Control_RegisterFallingTriggerAct:
                            CurrentSubAct = SubAction.PullHigh;
                            break;
                        case MainAction.Control_SetValueAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_SetValueMethod1Act:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_GetValueAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_GetValueMethod1Act:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_SetBitValueAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_SetBitValueMethod1Act:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_GetBitValueAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_GetBitValueMethod1Act:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_ForceSetResetBit:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_ForceAllBit:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_GetForceTable:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_IOModuleScanAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_DownloadCPUParameterAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_UploadPLCParameterAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_DownloadModuleSettingAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_UploadModuleSettingAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.EIP_RTU_UploadParameterAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.EIP_RTU_DownloadParameterAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_DownloadModuleSettingEIPAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_UploadModuleSettingEIPAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_HwOnlineCheckAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_HwOnlineModeAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_ResetPLCModeAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_CleanProgramAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_PasswordSetAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_PasswordChangeAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_PasswordCancelAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_PasswordCompareAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_AskPositionPasswordAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_IDSetAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_IDCancelAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_IDCompareAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_ReadTimeAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_SetTimeAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_DownloadDataExchangeTableAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_UploadDataExchangeTableAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_DataExchangeTableOnlineModeAct:
                            // FirstOrDefault yields the element type's default value when the list
                            // is empty. asDataExTableInfo is therefore overwritten even when no
                            // entry is queued.
                            asDataExTableInfo = asDataExTableInfoList.FirstOrDefault();
                            // The Count check stops RemoveAt(0) from throwing
                            // ArgumentOutOfRangeException on an empty list. Each
                            // Control_DataExchangeTableOnlineModeAct run consumes at most one
                            // queued entry.
                            if (asDataExTableInfoList.Count > 0)
                            {
                                asDataExTableInfoList.RemoveAt(0);
                            }
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_DownloadInitialTable:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_DownloadProgramAndSourceCodeAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_UploadProgramAndSourceCodeAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_DownloadPositionPlanTableAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_UploadPositionPlanTableAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_DownloadEIPTagDataAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        // Starting debug uses Sub_Initial. The debug actions after it
                        // (breakpoints, step over, out and into, continue run, stop and task
                        // query) each jump straight to their own sub-action.
                        case MainAction.Control_StartDebug:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_SetRstBreakPoint:
                            CurrentSubAct = SubAction.SetRstBreakpoint;
                            break;
                        case MainAction.Control_DebugToBreakPoint:
                            CurrentSubAct = SubAction.DebugToNextBreakpoint;
                            break;
                        case MainAction.Control_DebugToStepOver:
                            CurrentSubAct = SubAction.DebugToStepOver;
                            break;
                        case MainAction.Control_DebugToStepOut:
                            CurrentSubAct = SubAction.DebugToStepOut;
                            break;
                        case MainAction.Control_DebugToStepInto:
                            CurrentSubAct = SubAction.DebugToStepInto;
                            break;
                        case MainAction.Control_StartContinueRun:
                            CurrentSubAct = SubAction.StartContinueRun;
                            break;
                        case MainAction.Control_StopContinueRun:
                            CurrentSubAct = SubAction.StopContinueRun;
                            break;
                        case MainAction.Control_StopDebug:
                            CurrentSubAct = SubAction.StopDebug;
                            break;
                        case MainAction.Control_DebugQueryAllTask:
                            CurrentSubAct = SubAction.QueryAllTask;
                            break;
                        case MainAction.Control_OnlineEditSendChange:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Controller_DownloadTracerAutoModeSettingAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Controller_DownloadLoggerAutoModeSettingAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Controller_DownloadTracerTriggerModeSettingAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Controller_DownloadLoggerRecordModeSettingAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Controller_UploadTracerDeviceValueAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Controller_UploadLoggerDeviceValueAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Controller_UploadTracerTriggeredDeviceValueAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Controller_UploadLoggerTriggeredDeviceValueAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Controller_TracerStateSettingAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Controller_LoggerStateSettingAct:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        // CANopen
                        case MainAction.Control_ScanAct_CANopen:
                            // The CANopen actions map one-to-one onto dedicated CANopen
                            // sub-actions rather than Sub_Initial.
                            CurrentSubAct = SubAction.CANopen_SCAN;
                            break;
                        case MainAction.Control_DownloadDataExchangeTableAct_CANopen:
                            CurrentSubAct = SubAction.CANopen_Download;
                            break;
                        case MainAction.Control_SendSDO_CANopen:
                            CurrentSubAct = SubAction.SendSDO;
                            break;
                        case MainAction.Control_SendParamSDO_CANopen:
                            // A new SDO is built from the head of SdoParamMsgList and stored on
                            // CANopenCommMgr before that head is removed. This keeps the message
                            // that SendParamSDO works on out of the queue, and each run of this
                            // case consumes at most one message.
                            CANopenCommMgr.SdoParamMsg = new SDO(SdoParamMsgList.FirstOrDefault());
                            // The same empty-list guard as in the data exchange case: RemoveAt(0)
                            // runs only when at least one message is queued.
                            if (SdoParamMsgList.Count > 0)
                            {
                                SdoParamMsgList.RemoveAt(0);
                            }
                            CurrentSubAct = SubAction.SendParamSDO;
                            break;
                        case MainAction.Control_OnLine_CANopen:
                            CurrentSubAct = SubAction.CANopen_Online;
                            break;
                        case MainAction.Control_GetWorkingMode:
                            CurrentSubAct = SubAction.GetWokingMode;
                            break;
                        case MainAction.Control_SetWorkingMode:
                            CurrentSubAct = SubAction.SetWorkingMode;
                            break;
                        case MainAction.Control_DownloadParamBackup:
                            CurrentSubAct = SubAction.DownloadParamBackup;
                            break;
                        case MainAction.Control_GetResultDownloadParamBackupFile:
                            CurrentSubAct = SubAction.GetResultDownloadParamBackupFile;
                            break;
                        // EIPRTU
                        case MainAction.EIP_RTU_IOModuleScanAct: 
                            // The head of asIOModuleDataInfoList becomes asIOModuleDataInfo, or
                            // the element default if the list is empty. The head is then removed,
                            // so each EIP_RTU_IOModuleScanAct takes its own queued entry.
                            asIOModuleDataInfo = asIOModuleDataInfoList.FirstOrDefault();
                            if (asIOModuleDataInfoList.Count > 0)
                            {
                                asIOModuleDataInfoList.RemoveAt(0);
                            }
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.EIP_RTU_HwOnlineModeAct:
                            // The head of asHwOnlineDataInfoList is taken the same way.
                            // asHwOnlineDataInfo keeps this value after the action, and the
                            // empty-schedule branch below reads it again.
                            asHwOnlineDataInfo = asHwOnlineDataInfoList.FirstOrDefault();
                            if (asHwOnlineDataInfoList.Count > 0)
                            {
                                asHwOnlineDataInfoList.RemoveAt(0);
                            }
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        // EtherCAT
                        case MainAction.Control_ScanAct_EtherCAT: 
                            // The EtherCAT scan, read SDO and write SDO actions all start at
                            // Sub_Initial.
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_ReadSDOAct_EtherCAT:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;
                        case MainAction.Control_WriteSDOAct_EtherCAT:
                            CurrentSubAct = SubAction.Sub_Initial;
                            break;

                    }
                    // This test comes after the switch, so an error overrides every case,
                    // including those that also popped a side list.
                    if (isErrorTriggered)
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    // Main action checking is stopped before the sub-action runner is entered, so
                    // the two are not active at the same time through this method.
                    StopCheckMainAction();
                    // The sub-action runner starts from the CurrentSubAct value chosen above,
                    // which is either the switch's entry step, Failure, or the earlier value for
                    // an unlisted action.
                    RunSubAction();
                }
                else
                {
                    // For Main_NoAction, the sub-action is cleared to Sub_NoAction and control
                    // returns to CheckMainAction, with the schedule entry left in place.
                    CurrentSubAct = SubAction.Sub_NoAction;
                    CheckMainAction();
                }
            }
            else //清單沒有下個指令
            {

                // Monitoring restarts only when all three flags are true. For example, if
                // isStartMonitor is true but only the word register monitoring has finished,
                // nothing is restarted on this call.
                if (isStartMonitor && FinishMonitoringWordRegister && FinishMonitoringBitRegister)
                {
                    // The call passes true. It runs only on the empty-schedule path, so monitoring
                    // never restarts while actions are still queued.
                    ExeControllerStartMonit(true);
                }

                // The null-conditional access makes a null asHwOnlineDataInfo compare unequal to
                // true, so the flag is left unchanged. The value checked is the entry most
                // recently taken by the EIP_RTU_HwOnlineModeAct case.
                if (asHwOnlineDataInfo?.isStartHwOnlineMode == true)
                {
                    // This branch only ever sets ControllerHwOnlineMode to true. Nothing in this
                    // method sets it back to false.
                    ControllerHwOnlineMode = true;
                }

            }
        }
    }


}
