/*
 * Drives a corner controller connection through debug stepping and EtherCAT parameter steps, each
 * written as a small state machine keyed on CurrentSubAct. The Controller_* methods only queue a
 * MainAction. The dispatch_* methods then advance through sub-actions: each network step picks the
 * next sub-action and calls RunSubAction, and each terminal branch raises an asynchronous finish
 * event and then calls CheckMainAction. The breakpoint dispatcher shares debugInfo, m_pollingInfo,
 * m_csException, exceptionCode and the continue-run flags with the rest of the class, while the
 * three EtherCAT dispatchers fill and report one shared etherCAT_DataInfo object.
 */
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.CommProcessUtility.Structure;
using PelreLin.DranoVel.Communication.Tunnel.Corner;

namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
    public partial class CornerCommProcessMgr : AHProtocol_ProcessMgr
    {
        #region==================  依據目前Sub_Action進行運作 ===============

        /// <summary>
        /// Handles one step of the debug state machine. Most sub-actions run a blocking step, run
        /// or stop loop and report through OnFinishNextMoveEvent, while DebugToNextBreakpoint sends
        /// one request and turns its reply into a follow-up sub-action. Successful reports carry
        /// debugInfo with an empty message, and failures carry null plus an error code or
        /// m_csException.
        /// </summary>
        private void dispatch_DebugToBreakPoint()
        {
            switch (CurrentSubAct)
            {
                case SubAction.DebugToNextBreakpoint:
                    byte[] ResponseData;
                    // The request reuses the first two bytes of DownLoadCode followed by 0x00,
                    // 0x01, so DownLoadCode must hold at least two bytes or the indexing throws.
                    byte[] arg_result = new byte[4] { DownLoadCode[0], DownLoadCode[1], 0x00, 0x01 };
                    bool bResult = asCommunication.Send4216Func(SlaveID, arg_result, out ResponseData);
                    arg_result = null;
                    // Checks run in a fixed order: send failure, missing reply, normal reply,
                    // exception reply, then anything else. The Length > 2 guard keeps indexes 1
                    // and 2 in range, so a one- or two-byte reply falls through to
                    // InvalidResponse.
                    if (bResult == false)
                    {
                        CurrentSubAct = SubAction.CommunicationFail;
                    }
                    else if (ResponseData == null)
                    {
                        CurrentSubAct = SubAction.NoResposneData;
                    }
                    else if (ResponseData != null && ResponseData.Length > 2 && ResponseData[1] == 0x42 && ResponseData[2] == 0x16)
                    {
                        // A normal reply (byte 1 = 0x42, byte 2 = 0x16) updates debugInfo in place
                        // and moves to Sub_NoAction, which reports success.
                        UnPackDebugStepNum(ref ResponseData, ref debugInfo);
                        CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    else if (ResponseData != null && ResponseData.Length > 2 && ResponseData[1] == 0xC2 && ResponseData[2] == 0x16)
                    {
                        // The exception form differs from the normal one only by the top bit of
                        // byte 1 (0xC2 = 0x42 | 0x80). Its code is kept in exceptionCode so the
                        // Exception case can report it.
                        exceptionCode = GetExceptionInfo(ref ResponseData);
                        CurrentSubAct = SubAction.Exception;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.InvalidResponse;
                    }

                    // The chosen outcome sub-action is run through RunSubAction, so this case
                    // raises no event itself.
                    RunSubAction();
                    break;
                case SubAction.DebugToStepOver:
                    // The stepping loops take m_pollingInfo and m_csException by reference. On
                    // failure m_csException holds the error code sent with the event, and on
                    // success the current debugInfo is reported.
                    if (ResultStatus.Success == DoStepOverLoop(DownLoadCode, activeTaskName, ref m_pollingInfo, ref m_csException))
                    //從這個結果來判斷是否有拿到debuginfo
                    {
                        InvokeAsyncOnFinishEvent(OnFinishNextMoveEvent, debugInfo, false, "", ResultStatus.Success);
                    }
                    else
                    {
                        InvokeAsyncOnFinishEvent(OnFinishNextMoveEvent, null, false, m_csException, ResultStatus.Failure);
                    }
                    CheckMainAction();
                    break;
                case SubAction.DebugToStepInto:

                    // Same reporting pattern as step-over, using the step-into loop.
                    if (ResultStatus.Success == DoStepIntoLoop(DownLoadCode, activeTaskName, ref m_pollingInfo, ref m_csException))
                    {
                        InvokeAsyncOnFinishEvent(OnFinishNextMoveEvent, debugInfo, false, "", ResultStatus.Success);
                    }
                    else
                    {
                        InvokeAsyncOnFinishEvent(OnFinishNextMoveEvent, null, false, m_csException, ResultStatus.Failure);
                    }
                    CheckMainAction();
                    break;
                case SubAction.DebugToStepOut:
                    // Same reporting pattern again, using the step-out loop.
                    if (ResultStatus.Success == DoStepOutLoop(DownLoadCode, activeTaskName, ref m_pollingInfo, ref m_csException))
                    {

                        InvokeAsyncOnFinishEvent(OnFinishNextMoveEvent, debugInfo, false, "", ResultStatus.Success);
                    }
                    else
                    {
                        InvokeAsyncOnFinishEvent(OnFinishNextMoveEvent, null, false, m_csException, ResultStatus.Failure);
                    }
                    CheckMainAction();
                    break;
                case SubAction.StartContinueRun:
                    // The task's oldRunState is set to running before the run command is sent, and
                    // only when activeTaskName is already in the polling task list. An unknown
                    // name skips this step instead of throwing from the dictionary indexer.
                    if (m_pollingInfo.m_taskList.ContainsKey(activeTaskName) == true)
                    {
                        m_pollingInfo.m_taskList[activeTaskName].oldRunState = CornerTask.RUN_STATE.kRunning;
                    }
                    if (ResultStatus.Success == DoTaskRunStop(DownLoadCode, E_TaskStatus.E_Run,
                            activeTaskName, ref m_csException))
                    {
                        InvokeAsyncOnFinishEvent(OnFinishNextMoveEvent, debugInfo, false, "", ResultStatus.Success);
                    }
                    else
                    {
                        // Unlike the stepping cases, a failed run reports the fixed code 0200.0007
                        // rather than m_csException.
                        InvokeAsyncOnFinishEvent(OnFinishNextMoveEvent, null, false, "0200.0007", ResultStatus.Failure);
                    }
                    CheckMainAction();
                    break;
                case SubAction.StopContinueRun:
                    // Stopping uses a polling loop like the stepping cases and reports
                    // m_csException on failure.
                    if (ResultStatus.Success == DoTaskStopLoop(DownLoadCode, activeTaskName, ref m_pollingInfo, ref m_csException))
                    {
                        InvokeAsyncOnFinishEvent(OnFinishNextMoveEvent, debugInfo, false, "", ResultStatus.Success);
                    }
                    else
                    {
                        InvokeAsyncOnFinishEvent(OnFinishNextMoveEvent, null, false, m_csException, ResultStatus.Failure);
                    }
                    CheckMainAction();
                    break;
                case SubAction.Sub_NoAction:
                    // Reached after a normal breakpoint reply was unpacked into debugInfo.
                    InvokeAsyncOnFinishEvent(OnFinishNextMoveEvent, debugInfo, false, "", ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.KeepContinueRun:
                    //Estart--每次都take break point 但是會發送單次Estart通知--Need to self confirm the notify result
                    //有下過StopContinueRun則Trigger Event: OnFinishNextMoveEvent
                    //沒有下過StopContinueRun則Trigger Event: OnFinishSingleRoundOfContinueRunEvent
                    //每次Break Point都要Trigger Event
                    if (!HasTriggeredStopContinueRun)
                    {
                        // With no pending stop request, each breakpoint hit is reported as a
                        // single continue-run round.
                        InvokeAsyncOnFinishEvent(OnFinishSingleRoundOfContinueRunEvent, debugInfo, ""/*msg*/, ResultStatus.Success/*result*/);
                        HasTriggeredContinueRunRelatedEvent = true;
                        LogService.Debug("dispatch_DebugToBreakPoint - KeepContinueRun, Trigger Event: OnFinishSingleRoundOfContinueRunEvent, HasTriggeredStopContinueRun: false");
                    }
                    else
                    {
                        // A pending stop request is consumed here. The flag is cleared first so
                        // the next breakpoint goes back to the single-round event, and this hit is
                        // reported as a finished move.
                        HasTriggeredStopContinueRun = false;
                        InvokeAsyncOnFinishEvent(OnFinishNextMoveEvent, debugInfo, false, "", ResultStatus.Success);
                        HasTriggeredContinueRunRelatedEvent = true;
                        LogService.Debug("dispatch_DebugToBreakPoint - KeepContinueRun, Trigger Event: OnFinishNextMoveEvent, HasTriggeredStopContinueRun: true --> false");
                    }
                    CheckMainAction();

                    // Controller monitoring is restarted only when both word and bit register
                    // monitoring have finished; otherwise it is left as it is.
                    if (FinishMonitoringWordRegister && FinishMonitoringBitRegister)
                    {
                        ExeControllerStartMonit(true);
                    }
                    break;
                case SubAction.Exception:
                    // Each failure case clears the stop-continue-run flag, reports null debug info
                    // with an error code, and marks a continue-run related event as raised.
                    ResetFlagHasTriggeredStopContinueRun();
                    InvokeAsyncOnFinishEvent(OnFinishNextMoveEvent, null, false, exceptionCode, ResultStatus.Failure);
                    HasTriggeredContinueRunRelatedEvent = true;
                    LogService.Debug("dispatch_DebugToBreakPoint - Exception, Trigger Event: OnFinishNextMoveEvent, exception code: " + exceptionCode);
                    CheckMainAction();
                    break;
                case SubAction.InvalidResponse:
                    ResetFlagHasTriggeredStopContinueRun();
                    // The fixed strings in this and the following cases are error codes passed as
                    // the event message.
                    InvokeAsyncOnFinishEvent(OnFinishNextMoveEvent, null, false, "0200.0012", ResultStatus.Failure);
                    HasTriggeredContinueRunRelatedEvent = true;
                    LogService.Debug("dispatch_DebugToBreakPoint - InvalidResponse, Trigger Event: OnFinishNextMoveEvent");
                    CheckMainAction();
                    break;
                case SubAction.CommunicationFail:
                    ResetFlagHasTriggeredStopContinueRun();
                    InvokeAsyncOnFinishEvent(OnFinishNextMoveEvent, null, false, "0200.0007", ResultStatus.Failure);
                    HasTriggeredContinueRunRelatedEvent = true;
                    LogService.Debug("dispatch_DebugToBreakPoint - CommunicationFail, Trigger Event: OnFinishNextMoveEvent");
                    CheckMainAction();
                    break;
                case SubAction.NoResposneData:
                    ResetFlagHasTriggeredStopContinueRun();
                    InvokeAsyncOnFinishEvent(OnFinishNextMoveEvent, null, false, "0200.0019", ResultStatus.Failure);
                    HasTriggeredContinueRunRelatedEvent = true;
                    LogService.Debug("dispatch_DebugToBreakPoint - NoResposneData, Trigger Event: OnFinishStartDebugEvent");
                    CheckMainAction();
                    break;
                // Any sub-action without its own case is reported as a failure with its own code.
                default:
                    ResetFlagHasTriggeredStopContinueRun();
                    InvokeAsyncOnFinishEvent(OnFinishNextMoveEvent, null, false, "0200.0018", ResultStatus.Failure);
                    HasTriggeredContinueRunRelatedEvent = true;
                    LogService.Debug("dispatch_DebugToBreakPoint - Default: Trigger Event: OnFinishNextMoveEvent");
                    CheckMainAction();
                    break;
            }

        }

        #endregion

        #region ============== 一般功能function - dispatch function ==================

        /// <summary>
        /// Scans EtherCAT in two round trips: a type 3 write request, then a type 3 read that
        /// fetches the scan result into etherCAT_DataInfo. A failed write skips the read and goes
        /// straight to Failure.
        /// </summary>
        private void dispatch_ScanByEtherCAT()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.EtherCAT_Scan;
                    RunSubAction();
                    break;
                case SubAction.EtherCAT_Scan:
                    // Header = { ... } is a nested initializer, so it sets fields on the Header
                    // object the request already holds rather than replacing that object.
                    IOModuleDataWriteRequest scanWriteRequest = new IOModuleDataWriteRequest()
                    {
                        Header = { slaveID = (byte)SlaveID, deviceID = etherCAT_DataInfo.DeviceID, type = 3 }
                    };
                    // PackData splits the request into packages limited by the maximum data size
                    // and the maximum parameter count.
                    List<byte[]> scanPackages = scanWriteRequest.PackData(QUAMEVIK_PARAMETER_MAXIMUM_DATA_SIZE, QUAMEVIK_PARAMETER_MAXIMUM_PARA_AMOUNT);
                    bool bScanningResult = DoIOModuleDataWrite(PacketType.kEtherCATIOModuleData, scanPackages, ref etherCAT_DataInfo);
                    CurrentSubAct = bScanningResult ? SubAction.GetScanResult : SubAction.Failure;
                    RunSubAction();
                    break;
                case SubAction.GetScanResult:
                    IOModuleDataReadRequest scanReadRequest = new IOModuleDataReadRequest()
                    {
                        Header = { slaveID = (byte)SlaveID, deviceID = etherCAT_DataInfo.DeviceID, type = 3 }
                    };
                    List<byte[]> scanQueryPackages = scanReadRequest.PackData(QUAMEVIK_PARAMETER_MAXIMUM_DATA_SIZE, QUAMEVIK_PARAMETER_MAXIMUM_PARA_AMOUNT);
                    bool bScanningQueryResult = DoIOModuleDataRead(PacketType.kEtherCATIOModuleData, scanQueryPackages, ref etherCAT_DataInfo);
                    CurrentSubAct = bScanningQueryResult ? SubAction.Success : SubAction.Failure;
                    RunSubAction();
                    break;
                case SubAction.Failure:
                    // Both terminal cases mark the shared etherCAT_DataInfo finished, clear
                    // StopCommunicationFromUserControl and raise the scan event with that same
                    // object. Only ResultStatus differs between them.
                    etherCAT_DataInfo.ResultStatus = ResultStatus.Failure;
                    etherCAT_DataInfo.ProcessMgrState = ProcessMgrState.Finish;
                    etherCAT_DataInfo.StopCommunicationFromUserControl = false;
                    InvokeAsyncOnFinishEvent(etherCAT_ScanCommResultEvent, etherCAT_DataInfo);
                    CheckMainAction();
                    break;
                case SubAction.Success:
                    etherCAT_DataInfo.ResultStatus = ResultStatus.Success;
                    etherCAT_DataInfo.ProcessMgrState = ProcessMgrState.Finish;
                    etherCAT_DataInfo.StopCommunicationFromUserControl = false;
                    InvokeAsyncOnFinishEvent(etherCAT_ScanCommResultEvent, etherCAT_DataInfo);
                    CheckMainAction();
                    break;
                // Unexpected sub-actions raise no event and only let CheckMainAction move on.
                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Reads SDO parameters in one round trip with a type 1 request and reports through
        /// etherCAT_ReadSDO_CommResultEvent.
        /// </summary>
        private void dispatch_ReadSDO_ParameterProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.EtherCAT_ReadSDO;
                    RunSubAction();
                    break;
                case SubAction.EtherCAT_ReadSDO:
                    IOModuleDataReadRequest readSDORequest = new IOModuleDataReadRequest() {
                        Header = { slaveID = (byte)SlaveID, deviceID = etherCAT_DataInfo.DeviceID, type = 1 }
                    };
                    // Adds one read entry per ParameterDataList item, using its starting device
                    // address and quantity. An empty list adds no entries, yet the request is
                    // still packed and sent.
                    for(int i = 0; i < etherCAT_DataInfo.ParameterDataList.Count; i++) {
                        uint pointerAddress = etherCAT_DataInfo.ParameterDataList[i].StartingDeviceAddress;
                        ushort dataSize = etherCAT_DataInfo.ParameterDataList[i].Quantity;
                        readSDORequest.AddReadData(pointerAddress, dataSize);
                    }
                    List<byte[]> readDataPackages = readSDORequest.PackData(QUAMEVIK_PARAMETER_MAXIMUM_DATA_SIZE, QUAMEVIK_PARAMETER_MAXIMUM_PARA_AMOUNT);
                    // etherCAT_DataInfo is passed by reference, so the same object later reported
                    // in the event is the one handed to the read.
                    bool bReadSDOResult = DoIOModuleDataRead(PacketType.kEtherCATParameterData, readDataPackages, ref etherCAT_DataInfo);
                    CurrentSubAct = bReadSDOResult ? SubAction.Success : SubAction.Failure;
                    RunSubAction();
                    break;
                case SubAction.Failure:
                    etherCAT_DataInfo.ResultStatus = ResultStatus.Failure;
                    etherCAT_DataInfo.ProcessMgrState = ProcessMgrState.Finish;
                    etherCAT_DataInfo.StopCommunicationFromUserControl = false;
                    InvokeAsyncOnFinishEvent(etherCAT_ReadSDO_CommResultEvent, etherCAT_DataInfo);
                    CheckMainAction();
                    break;
                case SubAction.Success:
                    etherCAT_DataInfo.ResultStatus = ResultStatus.Success;
                    etherCAT_DataInfo.ProcessMgrState = ProcessMgrState.Finish;
                    etherCAT_DataInfo.StopCommunicationFromUserControl = false;
                    InvokeAsyncOnFinishEvent(etherCAT_ReadSDO_CommResultEvent, etherCAT_DataInfo);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Writes SDO parameters in one round trip, mirroring the read process but carrying each
        /// item's Data and reporting through etherCAT_WriteSDO_CommResultEvent.
        /// </summary>
        private void dispatch_WriteSDO_ParameterProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.EtherCAT_WriteSDO;
                    RunSubAction();
                    break;
                case SubAction.EtherCAT_WriteSDO:
                    IOModuleDataWriteRequest writeSDORequest = new IOModuleDataWriteRequest()
                    {
                        Header = { slaveID = (byte)SlaveID, deviceID = etherCAT_DataInfo.DeviceID, type = 1 }
                    };
                    for (int i = 0; i < etherCAT_DataInfo.ParameterDataList.Count; i++)
                    {
                        uint pointerAddress = etherCAT_DataInfo.ParameterDataList[i].StartingDeviceAddress;
                        ushort dataSize = etherCAT_DataInfo.ParameterDataList[i].Quantity;
                        byte[] paraData = etherCAT_DataInfo.ParameterDataList[i].Data;
                        // Each item's address, quantity and data buffer go in together, and
                        // entries are added in ParameterDataList order.
                        writeSDORequest.AddWriteData(pointerAddress, dataSize, paraData);
                    }
                    List<byte[]> writeDataPackages = writeSDORequest.PackData(QUAMEVIK_PARAMETER_MAXIMUM_DATA_SIZE, QUAMEVIK_PARAMETER_MAXIMUM_PARA_AMOUNT);
                    bool bWriteSDOResult = DoIOModuleDataWrite(PacketType.kEtherCATParameterData, writeDataPackages, ref etherCAT_DataInfo);
                    CurrentSubAct = bWriteSDOResult ? SubAction.Success : SubAction.Failure;
                    RunSubAction();
                    break;
                // Result handling matches the scan and read processes, differing only in the event
                // raised.
                case SubAction.Failure:
                    etherCAT_DataInfo.ResultStatus = ResultStatus.Failure;
                    etherCAT_DataInfo.ProcessMgrState = ProcessMgrState.Finish;
                    etherCAT_DataInfo.StopCommunicationFromUserControl = false;
                    InvokeAsyncOnFinishEvent(etherCAT_WriteSDO_CommResultEvent, etherCAT_DataInfo);
                    CheckMainAction();
                    break;
                case SubAction.Success:
                    etherCAT_DataInfo.ResultStatus = ResultStatus.Success;
                    etherCAT_DataInfo.ProcessMgrState = ProcessMgrState.Finish;
                    etherCAT_DataInfo.StopCommunicationFromUserControl = false;
                    InvokeAsyncOnFinishEvent(etherCAT_WriteSDO_CommResultEvent, etherCAT_DataInfo);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        #endregion

        #region =================== 委派功能function - controller function ===========================

        //每個Controller Funciton將對應到一次MainAction
        //每個MainAction可能對應到多次sub_Action
        private void Controller_ScanByEtherCAT()
        {
            // Only queues the main action; the scan work happens later, when that main action is
            // dispatched.
            AddMainActionToScheduleList(MainAction.Control_ScanAct_EtherCAT);
        }

        private void Controller_ReadSDOByEtherCAT()
        {
            // Queues the SDO read main action; nothing is sent here.
            AddMainActionToScheduleList(MainAction.Control_ReadSDOAct_EtherCAT);
        }

        private void Controller_WriteSDOByEtherCAT()
        {
            // Queues the SDO write main action; nothing is sent here.
            AddMainActionToScheduleList(MainAction.Control_WriteSDOAct_EtherCAT);
        }

        #endregion
    }
}
