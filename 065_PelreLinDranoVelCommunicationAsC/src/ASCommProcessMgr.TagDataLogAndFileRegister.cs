/*
 * Runs the sub-action state machines for several controller jobs: downloading EIP tag data,
 * refreshing monitored registers, reading and clearing controller logs, comparing the program
 * checksum, and writing or reading file registers. Each dispatch method switches on CurrentSubAct,
 * does one step through an asCommunication Send call, stores the next state in CurrentSubAct and
 * calls RunSubAction to continue, or raises its finish event and calls CheckMainAction when it
 * reaches a terminal state. Several jobs begin by resetting SystemData with InitialDeviceInfo and
 * refreshing it through Send4229Func and Unpack4229, so their checks use current device data. The
 * jobs share fields such as CurrentSubAct, DownloadLastErrorMsg, DownLoadCode, logType,
 * logInfoList and exceptionCode, so a job's result depends on these being set in the order its
 * states run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using PelreLin.DranoVel.Communication.Tunnel.AS;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    public partial class ASCommProcessMgr : AHProtocol_ProcessMgr
    {
        #region --- class: DownloadEIPTagDataProcess -------------------------------------------

        /// <summary> DownloadEIPTagDataProcess  </summary>
        private void dispatch_DownloadEIPTagDataProcess()
        {
            // Every case either picks the next state and calls RunSubAction to re-enter this
            // method, or reports the result and calls CheckMainAction; Download_MachineCode hands
            // control to WriteToEIPTagData and does not call RunSubAction here.
            switch (CurrentSubAct)
            {
                #region - Sub_Initial -
                // Initial check: refresh the device info, accept the CPU module, and reject byte
                // code larger than 4128 before anything is written.
                case SubAction.Sub_Initial:
                    // Placeholder state; every branch below replaces it before RunSubAction.
                    CurrentSubAct = SubAction.Sub_NoAction;
                    // Cleared so a message from an earlier run is not reported by this run's
                    // finish event.
                    DownloadLastErrorMsg = "";

                    // Reset before Unpack4229 refills SystemData, so a failed request does not
                    // leave earlier device values in place.
                    SystemData.InitialDeviceInfo();
                    //DL start position
                    byte[] getDLStartPosResp;
                    // A false return means no usable response, reported as 0200.0007.
                    if (asCommunication.Send4229Func(SlaveID, out getDLStartPosResp))
                    {
                        SystemData.Unpack4229(getDLStartPosResp);
                        // The module passes if its number equals the project's machine ID or is
                        // one of the two AH502 types listed here.
                        if (SystemData.CPUModuleNo == ProjectEIPDownloadOption.PrjMachineID || SystemData.CPUModuleNo == (int)ModuleType.AH502_CC || SystemData.CPUModuleNo == (int)ModuleType.AH502_CC_DR)
                        {
                            // 4128 is the largest accepted size: 4128 passes, while 4129 fails
                            // with 0200.0009.
                            if (ProjectEIPDownloadOption.PrjByteCodeSize > 4128)
                            {
                                DownloadLastErrorMsg = "0200.0009";//range
                                CurrentSubAct = SubAction.Failure;
                            }
                            else
                                CurrentSubAct = SubAction.ASK_PLC_LABEL;
                        }
                        else
                        {
                            DownloadLastErrorMsg = "0200.0004";  //" Machine code not correct!"
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                    {
                        DownloadLastErrorMsg = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    // Re-dispatches with the state chosen above.
                    RunSubAction();
                    break;
                #endregion

                #region - ASK_PLC_LABEL -
                // Label check runs only when CheckPLCLabel is set; otherwise it goes straight to
                // the PLC ID check.
                case SubAction.ASK_PLC_LABEL:
                    if (!ProjectEIPDownloadOption.CheckPLCLabel)
                    {
                        CurrentSubAct = SubAction.CheckPLCIDState;
                    }
                    else
                    {
                        string plcLabelName;
                        // A failed label read counts as a communication failure (0200.0007).
                        if (TryParsePlcLabelName(out plcLabelName))
                        {
                            SystemData.PLCLabel = plcLabelName;
                            // The software-side label comes from the event; with no subscriber it
                            // is null, and a non-empty controller label then never matches.
                            string DeviceLabelName = GetCurrentDeviceLabelNameEvent?.Invoke();
                            // An empty controller label passes whatever the software label is;
                            // otherwise the two must match exactly, case included.
                            if (SystemData.PLCLabel == "" || plcLabelName.Equals(DeviceLabelName))
                            {
                                CurrentSubAct = SubAction.CheckPLCIDState;
                            }
                            else
                            {
                                DownloadLastErrorMsg = @"The CPU Label is different between the connected CPU module and the software settings";
                                CurrentSubAct = SubAction.Failure;
                            }
                        }
                        else
                        {
                            DownloadLastErrorMsg = "0200.0007";  //"Can not communicate with CPUModule"
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    RunSubAction();
                    break;
                #endregion

                #region - CheckPLCIDState -
                case SubAction.CheckPLCIDState:
                    // Four cases: project ID set and controller locked sends the unlock; no ID and
                    // not locked continues; ID set but controller not locked fails with 0202.0004;
                    // no ID but controller locked fails with 0202.0005.
                    if (ProjectEIPDownloadOption.PrjPLCID != "" && SystemData.PLCIDLock == (int)_PLCIDLock.IDLocked)
                    {
                        //unlock PLCID
                        byte[] getSendPLCIDResp;
                        // The ID goes into a zero-padded 16-byte field; characters outside ASCII
                        // become '?', and an ID longer than 16 bytes makes Array.Copy throw
                        // ArgumentException.
                        byte[] plcIDString = new byte[16];
                        byte[] lockIDCommand = System.Text.Encoding.ASCII.GetBytes(ProjectEIPDownloadOption.PrjPLCID);
                        Array.Copy(lockIDCommand, plcIDString, lockIDCommand.Length);
                        // Any failed unlock, whatever the response, is reported as 0200.0005.
                        if (asCommunication.Send4277Func(SlaveID, plcIDString, out getSendPLCIDResp))
                            CurrentSubAct = SubAction.CheckPLCState;
                        else
                        {
                            DownloadLastErrorMsg = "0200.0005"; //"Can not unlock PLC ID"
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else if (ProjectEIPDownloadOption.PrjPLCID == "" && SystemData.PLCIDLock != (int)_PLCIDLock.IDLocked)
                        CurrentSubAct = SubAction.CheckPLCState;
                    else if (ProjectEIPDownloadOption.PrjPLCID != "" )
                    {
                        // Reached when the project has an ID but the controller is not ID-locked.
                        DownloadLastErrorMsg = "0202.0004";
                        CurrentSubAct = SubAction.Failure;
                    }
                    else
                    {
                        // Reached when the project has no ID but the controller is ID-locked.
                        DownloadLastErrorMsg = "0202.0005";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                #endregion

                #region - CheckPLCState -
                case SubAction.CheckPLCState:
                    // The stop request is sent only when the controller is not stopped and
                    // SwitchToStop is set; in every other case the mode is left as it is.
                    if (SystemData.AH_PLC_State != ControllerState.Stop
                        && ProjectEIPDownloadOption.SwitchToStop)
                    {
                        //Send change SystemState
                        byte[] getChangeModeResp;
                        // Fixed payload sent with 4224 to change the system state.
                        byte[] stopHoldT = new byte[6] { 0x00, 0x02, 0x00, 0x00, 0x00, 0x00 };
                        if (asCommunication.Send4224Func(SlaveID, stopHoldT, out getChangeModeResp))
                            CurrentSubAct = SubAction.CheckPLCPassword;
                        else
                        {
                            DownloadLastErrorMsg = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                        CurrentSubAct = SubAction.CheckPLCPassword;
                    RunSubAction();
                    break;
                #endregion

                #region - CheckPLCPassword -
                case SubAction.CheckPLCPassword:
                    // Only PasswdLock values 1 and 16 trigger the unlock; any other value skips
                    // it.
                    if (SystemData.PasswdLock == 1 || SystemData.PasswdLock == 16)
                    {
                        //send unlock
                        byte[] getPasswordResp;
                        // Password goes into a zero-padded 16-byte field; a password longer than
                        // 16 ASCII bytes makes Array.Copy throw.
                        byte[] passWordString = new byte[16];
                        Array.Clear(passWordString, 0, passWordString.Length);
                        byte[] unlockCommand = System.Text.Encoding.ASCII.GetBytes(ProjectEIPDownloadOption.PrjPLCPWD);
                        Array.Copy(unlockCommand, 0, passWordString, 0, unlockCommand.Length);
                        // On failure, a response with 0xC2 0x74 at bytes 1 and 2 gives 0200.0006;
                        // every other failure, including a null response, gives 0202.0002.
                        if (asCommunication.Send4274Func(SlaveID, passWordString, out getPasswordResp))
                            CurrentSubAct = SubAction.GetDownloadCode;
                        else if (getPasswordResp != null && getPasswordResp[1] == 0xC2 && getPasswordResp[2] == 0x74) //80 +194/50+116
                        {
                            CurrentSubAct = SubAction.Failure;
                            DownloadLastErrorMsg = "0200.0006"; //the file is in use by another application (password).
                        }
                        else
                        {
                            DownloadLastErrorMsg = "0202.0002";
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                        CurrentSubAct = SubAction.GetDownloadCode;
                    RunSubAction();
                    break;
                #endregion

                #region - GetDownloadCode -
                case SubAction.GetDownloadCode:
                    // Position and size are reset before each download so values from a previous
                    // run are not reused.
                    DLStartPos = 0;
                    DLCodeSize = 0;
                    byte[] getDLCodeResp;
                    // Two zero bytes sent with 4228 to obtain the download code.
                    byte[] stopModeData = new byte[2];
                    if (asCommunication.Send4228Func(SlaveID, stopModeData, out getDLCodeResp))
                    {
                        // The response has a 5-byte header; the next two bytes are the download
                        // code, which Send0003, Send0002 and the closing 4228 requests all reuse.
                        BinaryReader bnReader = new BinaryReader(new MemoryStream(getDLCodeResp));
                        bnReader.ReadBytes(5);
                        DownLoadCode[0] = bnReader.ReadByte();
                        DownLoadCode[1] = bnReader.ReadByte();

                        // DLCodeSize is capped at AS_DL_MAX_SIZE; any byte code that size or
                        // larger is clamped to it.
                        if (ProjectEIPDownloadOption.PrjByteCodeSize >= AS_DL_MAX_SIZE)
                            DLCodeSize = AS_DL_MAX_SIZE;
                        else
                            DLCodeSize = ProjectEIPDownloadOption.PrjByteCodeSize;

                        CurrentSubAct = SubAction.Download_MachineCode;
                    }
                    else
                    {
                        DownloadLastErrorMsg = "0200.0008";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                #endregion

                #region - Download_MachineCode -
                case SubAction.Download_MachineCode:
                    // WriteToEIPTagData takes over here and is responsible for the next state,
                    // since this case does not call RunSubAction.
                    WriteToEIPTagData();
                    break;
                #endregion

                #region - Download_Send0003 -
                // Builds the 8-byte end frame: download code, 0x00 0x03, then the checksum.
                case SubAction.Download_Send0003:
                    // Placeholder; every branch below sets the real next state.
                    CurrentSubAct = SubAction.Download_Send0002;

                    byte[] getDLController_EndReceiveByte_3;
                    byte[] begin_EX2 = new byte[8];
                    begin_EX2[0] = DownLoadCode[0];
                    begin_EX2[1] = DownLoadCode[1];
                    begin_EX2[2] = 0x00;
                    begin_EX2[3] = 0x03;
                    // Bytes 2–3 of the BitConverter output go first, then bytes 0–1; for a 32-bit
                    // checksum 0x11223344 on a little-endian machine, frame bytes 4–7 become 22 11
                    // 44 33.
                    byte[] checksum = BitConverter.GetBytes(ProjectEIPDownloadOption.PrjByteCodeChkSum);
                    Array.Copy(checksum, 2, begin_EX2, 4, 2);
                    Array.Copy(checksum, 0, begin_EX2, 6, 2);

                    // A failed send whose response holds C2 12 81 05 at bytes 1–4 means the file
                    // and controller program do not match (0200.0010); the Length > 4 check keeps
                    // index 4 in range.
                    if (asCommunication.Send4212Func(SlaveID, begin_EX2, out getDLController_EndReceiveByte_3))
                        CurrentSubAct = SubAction.Download_Send0002;
                    else if (getDLController_EndReceiveByte_3 != null && 
                        getDLController_EndReceiveByte_3.Length > 4 && 
                        getDLController_EndReceiveByte_3[1] == 0xC2 &&
                        getDLController_EndReceiveByte_3[2] == 0x12 &&
                        getDLController_EndReceiveByte_3[3] == 0x81 &&
                        getDLController_EndReceiveByte_3[4] == 0x05)
                    {
                        CurrentSubAct = SubAction.Failure;
                        DownloadLastErrorMsg = "0200.0010"; //"file and PLC program not match!"
                    }
                    else
                    {
                        // Any other failure, including a null response, is reported as 0202.0002.
                        DownloadLastErrorMsg = "0202.0002";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                #endregion

                #region - Download_Send0002 -
                // Polls write-to-flash progress with 0x00 0x02 frames and re-enters this state
                // until the reported length reaches the project size.
                case SubAction.Download_Send0002:
                    CurrentSubAct = SubAction.Download_Send0002;

                    byte[] getDLController_EndReceiveByte_2;
                    byte[] begin_EX = new byte[4];
                    begin_EX[0] = DownLoadCode[0];
                    begin_EX[1] = DownLoadCode[1];
                    begin_EX[2] = 0x00;
                    begin_EX[3] = 0x02;

                    if (asCommunication.Send4212Func(SlaveID, begin_EX, out getDLController_EndReceiveByte_2))
                    {
                        BinaryReader bnReader = new BinaryReader(new MemoryStream(getDLController_EndReceiveByte_2));
                        bnReader.ReadBytes(5);
                        // Skips the 5-byte header, reads a UInt32, passes it through
                        // CommProcUtil.ReverseBytes and doubles it; a reported 2064 becomes 4128
                        // bytes.
                        ByteCodeWriteToFlashLengthProgress = (int)CommProcUtil.ReverseBytes(bnReader.ReadUInt32()) * 2;
                        // Progress is published on every poll, including the last one that reaches
                        // the full size.
                        InvokeSyncOnProgressEvent(OnProgressEIPTagDataWriteToFlashEvent, ProgressStatus.Running, ByteCodeWriteToFlashLengthProgress, ProjectEIPDownloadOption.PrjByteCodeSize);

                        // The loop ends only when progress reaches PrjByteCodeSize or a poll send
                        // fails.
                        if (ByteCodeWriteToFlashLengthProgress < ProjectEIPDownloadOption.PrjByteCodeSize)
                            CurrentSubAct = SubAction.Download_Send0002;
                        else
                        {
                            //change to run mode
                            byte[] stopHoldT;
                            // 00 01 followed by the download code, sent with 4228 to close the
                            // download and change mode.
                            byte[] stopMode2 = new byte[4];
                            stopMode2[0] = 0x00;
                            stopMode2[1] = 0x01;
                            stopMode2[2] = DownLoadCode[0];
                            stopMode2[3] = DownLoadCode[1];

                            //000112061860
                            if (asCommunication.Send4228Func(SlaveID, stopMode2, out stopHoldT))
                            {
                                // Both outcomes go to Sub_NoAction and finish as Success; the
                                // message tells them apart, 0202.0006 when the mode change was
                                // sent and 0201.0001 when it failed.
                                DownloadLastErrorMsg = "0202.0006";
                                CurrentSubAct = SubAction.Sub_NoAction;
                            }
                            else
                            {
                                DownloadLastErrorMsg = "0201.0001";
                                CurrentSubAct = SubAction.Sub_NoAction;
                            }
                        }
                    }
                    else
                        CurrentSubAct = SubAction.Failure;
                    // A failed poll goes to Failure without setting a new message, so the last
                    // message stays in DownloadLastErrorMsg.
                    RunSubAction();
                    break;
                #endregion

                #region - Sub_NoAction -
                case SubAction.Sub_NoAction:
                    // Success is reported with whatever DownloadLastErrorMsg holds, which may be a
                    // status code rather than an empty string.
                    InvokeAsyncOnFinishEvent(OnFinishDownloadEIPTagDataEvent, DownloadLastErrorMsg,ResultStatus.Success);
                    CheckMainAction();
                    break;
                #endregion

                #region - Failure -
                // Failure sends the same closing 4228 request before reporting; its result is
                // ignored, and DownLoadCode holds whatever was last stored if the failure came
                // before GetDownloadCode.
                case SubAction.Failure:
                    //change to run mode
                    byte[] stopHoldT_Fail;
                    byte[] stopMode_Fail = new byte[4];
                    stopMode_Fail[0] = 0x00;
                    stopMode_Fail[1] = 0x01;
                    stopMode_Fail[2] = DownLoadCode[0];
                    stopMode_Fail[3] = DownLoadCode[1];
                    asCommunication.Send4228Func(SlaveID, stopMode_Fail, out stopHoldT_Fail);
                    InvokeAsyncOnFinishEvent(OnFinishDownloadEIPTagDataEvent, DownloadLastErrorMsg,ResultStatus.Failure);
                    CheckMainAction();
                    break;
                #endregion

                // Unexpected states end the job without raising the finish event.
                default:
                    CheckMainAction();
                    break;
            }
        }

        #endregion

        #region --- class: ControllerMonitorProcess -------------------------------------------
        /// <summary> MonitorProcess  </summary>
        /// 
        private void dispatch_ControllerMonitorProcess()
        {
            // Sub_Initial scans the registers and moves to Sub_NoAction, which reports and returns
            // control to the main action.
            switch (CurrentSubAct)
            {
                #region - ASCII - Sub_NoAction -
               case SubAction.Sub_NoAction:

                    // The finish event is raised only when at least one bit or word register is
                    // being monitored.
                    if (MonitorBitDictionary.Count > 0 || MonitorWordDictionary.Count > 0)
                        InvokeAsyncOnFinishEvent(OnFinishMonitorRegisterEvent, ResultStatus.Success);

                    CheckMainAction();
                    break;
                #endregion

                #region - ASCII - Sub_Initial -
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.Sub_NoAction;

                    // Word registers are scanned before bit registers in each pass.
                    ScanVisibleWordRegisterEvent();
                    ScanVisibleBitRegisterEvent();

                    // The force table is scanned on each pass until FinishMonitoringForceTable is
                    // set.
                    if (!FinishMonitoringForceTable)
                    {
                        ScanForceRegisterTableEvent();
                    }

                    RunSubAction();

                    break;
              #endregion

                default:
                    CheckMainAction();
                    break;
            }
       }

        #endregion

        #region class: ControllerReadLogProcess -------------------------------------------
        /// <summary> ControllerReadLogProcess  </summary>
        /// 
        private void dispatch_ControllerReadLog()
        {
            // Sub_Initial moves straight to LogRead; LogRead ends in Success, Failure or
            // Sub_NoAction, and each of those raises OnFinishLogReadEvent.
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.LogRead;
                    RunSubAction();
                    break;
                case SubAction.LogRead:
                    // TryParseSystemInformation supplies the per-type log counts used below; if it
                    // fails, the job goes to Failure.
                    if (TryParseSystemInformation(out asSystemInformation))
                    {
                        byte[] LogReadResp;
                        byte[] logReqCmd = new byte[6];

                        int logCount = 0;
                        int logLength = 0;
                        // A new list for each read, so entries from an earlier read are never
                        // reported again.
                        logInfoList = new List<LogInformation>();

                        logReqCmd[0] = 0x00; //flags
                        // The log type sets the record length (12 bytes for error logs, 8 for the
                        // others), the entry count and the type byte in the request.
                        switch (logType)
                        {
                            case LogType.Error:
                                logLength = 12;
                                logCount = asSystemInformation.ErrorLogAmount;
                                logReqCmd[1] = 0x00;
                                break;
                            case LogType.Download:
                                logLength = 8;
                                logCount = asSystemInformation.DownloadLogAmount;
                                logReqCmd[1] = 0x01;
                                break;
                            case LogType.PLC_Status:
                                logLength = 8;
                                logCount = asSystemInformation.PLCChangeLogAmount;
                                logReqCmd[1] = 0x02;
                                break;
                            default:
                                // An unknown log type throws out of the dispatch method instead of
                                // reaching a finish event.
                                throw new InvalidEnumArgumentException("logType", (int)logType, typeof(LogType));
                        }

                        // With no entries, no request is sent; Sub_NoAction reports an empty list
                        // with status Unknown.
                        if (logCount == 0)
                        {
                            CurrentSubAct = SubAction.Sub_NoAction;
                            logInfoList.Clear();

                            RunSubAction();
                            break;
                        }

                        //get start position
                        logReqCmd[2] = 0xff;
                        // Request bytes 2–3 are set to 0xFF 0xFF under the "get start position"
                        // step.
                        logReqCmd[3] = 0xff;
                        // The count is made big-endian and its low 16 bits fill bytes 4–5: 300
                        // (0x0000012C) gives 01 2C, and counts above 65535 lose their upper bits.
                        byte[] readLogCountStream = BitConverter.GetBytes(logCount);
                        if (BitConverter.IsLittleEndian)
                        {
                            Array.Reverse(readLogCountStream);
                        }
                        Array.Copy(readLogCountStream, 2, logReqCmd, 4, 2); //BitConverter gives us Little Endian, so use byte[2]

                        if (asCommunication.Send4226Func(SlaveID, logReqCmd, out LogReadResp))
                        {
                            // Each entry gets its own LogInformation object.
                            LogInformation logInfo = new LogInformation();

                            bool isLittleEndian = BitConverter.IsLittleEndian;
                            // Records start at byte 7 of the response; the 12-byte buffer fits the
                            // longest record, and for 8-byte records only its first 8 bytes are
                            // replaced each time.
                            int receiveStartPos = 7;
                            byte[] data = new byte[12];
                            // The response body is read as whole records: a 43-byte error-log
                            // response yields records at 7, 19 and 31.
                            for (int i = receiveStartPos; i < LogReadResp.Length; i += logLength)
                            {
                                logInfo = new LogInformation();
                                try
                                {
                                    // A trailing partial record makes Array.Copy throw, because
                                    // the requested length runs past the end of the response.
                                    Array.Copy(LogReadResp, i, data, 0, logLength);
                                }
                                catch (IndexOutOfRangeException ex)
                                {
                                    throw new ArgumentOutOfRangeException("index parameter is out of range.", ex);
                                }

                                // Error records fill board, slot, module and error code; download
                                // and status records fill only an item number, cast to the
                                // matching enum.
                                if (logType == LogType.Error)
                                {
                                    systemErrorLogReadResponse = new SystemErrorLogReadResponse();
                                    //將logReadResp轉成對應的物件
                                    systemErrorLogReadResponse = CommProcessUtilies.ToStructure<SystemErrorLogReadResponse>(data, isLittleEndian);

                                    // These fields come from the structure ToStructure built from
                                    // the copied bytes.
                                    logInfo.BoardNo = systemErrorLogReadResponse.boardNo;
                                    logInfo.SlotNo = systemErrorLogReadResponse.slotNo;
                                    logInfo.ModuleID = systemErrorLogReadResponse.moduleID;
                                    logInfo.ErrorCode = systemErrorLogReadResponse.errorCode;

                                    // Date and clock parts are combined by LogInformation's own
                                    // helpers.
                                    logInfo.PackDate = logInfo.CombineDate(systemErrorLogReadResponse.year, systemErrorLogReadResponse.month, systemErrorLogReadResponse.date);
                                    logInfo.PackClock = logInfo.CombineClock(systemErrorLogReadResponse.hour, systemErrorLogReadResponse.minute, systemErrorLogReadResponse.second);
                                }
                                else
                                {
                                    systemLogReadResponse = new SystemLogReadResponse();
                                    //將logReadResp轉成對應的物件
                                    systemLogReadResponse = CommProcessUtilies.ToStructure<SystemLogReadResponse>(data, isLittleEndian);

                                    // The same item number field becomes DownloadLog or StatusLog
                                    // depending on logType.
                                    int itemNum = systemLogReadResponse.itemNo;
                                    if (logType == LogType.Download)
                                        logInfo.DownloadLog = (DownloadLog)itemNum;
                                    else
                                        logInfo.StatusLog = (StatusLog)itemNum;

                                    // Date and clock are combined the same way as for error
                                    // records.
                                    logInfo.PackDate = logInfo.CombineDate(systemLogReadResponse.year, systemLogReadResponse.month, systemLogReadResponse.date);
                                    logInfo.PackClock = logInfo.CombineClock(systemLogReadResponse.hour, systemLogReadResponse.minute, systemLogReadResponse.second);
                                }

                                logInfoList.Add(logInfo);
                            }
                            // Success is set only after every record has parsed.
                            CurrentSubAct = SubAction.Success;
                        }
                        else
                        {
                            // A null response is a communication failure (0200.0007); otherwise
                            // the response becomes the code as hex text.
                            if (LogReadResp == null)
                            {
                                exceptionCode = "0200.0007"; //"Can not communicate with CPUModule"
                            }
                            else
                            {
                                responseBlock = BitConverter.ToString(LogReadResp);
                                // BitConverter.ToString gives "00-C2-26" for bytes 00 C2 26, and
                                // Substring(3) drops the first byte and its dash, leaving "C2-26";
                                // a single-byte response gives an empty code.
                                exceptionCode = (responseBlock.Length > 3) ? responseBlock.Substring(3) : string.Empty;
                            }
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                    {
                        // This path leaves exceptionCode unchanged, so Failure reports whatever
                        // code it already held.
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();

                    break;
                case SubAction.Success:
                    // Success always carries an empty code together with the parsed list.
                    InvokeAsyncOnFinishEvent(OnFinishLogReadEvent, logType, "", logInfoList,ResultStatus.Success);
                    CheckMainAction();

                    break;
                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishLogReadEvent, logType, exceptionCode, logInfoList,ResultStatus.Failure);
                    CheckMainAction();

                    break;
                case SubAction.Sub_NoAction:
                    // Sub_NoAction is only reached here when there were no entries, and it is
                    // reported as Unknown.
                    InvokeAsyncOnFinishEvent(OnFinishLogReadEvent, logType, "", logInfoList,ResultStatus.Unknown);
                    CheckMainAction();

                    break;
                default:
                    // Any other state is also reported as Unknown with the current list.
                    InvokeAsyncOnFinishEvent(OnFinishLogReadEvent, logType, "", logInfoList,ResultStatus.Unknown);
                    CheckMainAction();

                    break;
            }
        }

        #endregion

        #region class: ControllerClearLogProcess -------------------------------------------
        /// <summary> ControllerClearLogProcess  </summary>
        /// 
        private void dispatch_ControllerClearLog()
        {
            // Sub_Initial moves to LogClear, which sends one 4227 request and ends in Success or
            // Failure.
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.LogClear;
                    RunSubAction();
                    break;
                case SubAction.LogClear:
                    byte[] clearLogResp;
                    byte[] clearLogCmd = new byte[2];

                    clearLogCmd[0] = 0x00; //flags

                    // The type byte uses the same mapping as the read request: 0x00 error, 0x01
                    // download, 0x02 status.
                    switch (logType)
                    {
                        case LogType.Error:
                            clearLogCmd[1] = 0x00;
                            break;
                        case LogType.Download:
                            clearLogCmd[1] = 0x01;
                            break;
                        case LogType.PLC_Status:
                            clearLogCmd[1] = 0x02;
                            break;
                        default:
                            throw new InvalidEnumArgumentException("logType", (int)logType, typeof(LogType));
                    }

                    // Success only reports; the cleared logs are not read again here.
                    if (asCommunication.Send4227Func(SlaveID, clearLogCmd, out clearLogResp))
                        CurrentSubAct = SubAction.Success;
                    else
                    {
                        // Failure codes are built the same way as in the log read: 0200.0007 for
                        // no response, otherwise the hex text after the first byte.
                        if (clearLogResp == null)
                        {
                            exceptionCode = "0200.0007"; //"Can not communicate with CPUModule"
                        }
                        else
                        {
                            responseBlock = BitConverter.ToString(clearLogResp);
                            exceptionCode = (responseBlock.Length > 3) ? responseBlock.Substring(3) : string.Empty;
                        }
                        CurrentSubAct = SubAction.Failure;
                    }

                    RunSubAction();

                    break;
                case SubAction.Success:
                    InvokeAsyncOnFinishEvent(OnFinishLogClearEvent, logType, "",ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishLogClearEvent, logType, exceptionCode,ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    InvokeAsyncOnFinishEvent(OnFinishLogClearEvent, logType, "",ResultStatus.Unknown);
                    CheckMainAction();
                    break;
            }
        }

        #endregion

        #region class: ControllerCompareChecksumProcess -------------------------------------------
        /// <summary> ControllerCompareChecksumProcess  </summary>
        /// 
        private void dispatch_ControllerCompareChecksumProcess()
        {
            // Reads the controller's IL checksum once and reports agreement as Success, or
            // disagreement or no response as Failure.
            switch (CurrentSubAct)
            {
                case SubAction.Sub_NoAction:
                    // The result is passed as a one-item list holding the message.
                    InvokeAsyncOnFinishEvent(OnFinishCompareChecksumEvent, new List<string> { DownloadLastErrorMsg },ResultStatus.Success);
                    CheckMainAction();
                    break;

                case SubAction.Sub_Initial:
                    DownloadLastErrorMsg = "";

                    // Device info is reset so the comparison uses only the freshly unpacked
                    // checksum.
                    SystemData.InitialDeviceInfo();

                    byte[] getILChecksumResp;
                    if (asCommunication.Send4229Func(SlaveID, out getILChecksumResp))
                    {
                        SystemData.Unpack4229(getILChecksumResp);
                        // CompareChecksum must already hold the expected value before this job
                        // runs.
                        if (CompareChecksum == SystemData.newILCodeChkSum)
                        {
                            DownloadLastErrorMsg = "Program consistent";
                            CurrentSubAct = SubAction.Sub_NoAction;
                        }
                        else
                        { 
                            DownloadLastErrorMsg = "Program inconsistent";
                            // A mismatch is reported through the Failure state, with the message
                            // giving the reason.
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                    {
                        DownloadLastErrorMsg = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();

                    break;

                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishCompareChecksumEvent, new List<string> { DownloadLastErrorMsg },ResultStatus.Failure);
                    CheckMainAction();
                    break;

                default:
                    CheckMainAction();
                    break;
            }
        }

        #endregion

        #region --- 1382 - File Register Initial ------------------------------------------------------------------

        /// <summary> WriteFileRegisterProcess</summary>
        /// 
        private void dispatch_ControllerWriteFileRegisterProcess()
        {
            // Sub_Initial checks the module and sets up the write range; FileRegisterWrtIn then
            // runs until it picks a terminal state.
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:

                    DownloadLastErrorMsg = "";

                    SystemData.InitialDeviceInfo();
                    //DL start position
                    byte[] getDLStartPosResp;
                    if (asCommunication.Send4229Func(SlaveID, out getDLStartPosResp))
                    {
                        SystemData.Unpack4229(getDLStartPosResp);
                        // Any module number from AH500_START to AH502_CC_DR, both ends included,
                        // is accepted.
                        if (SystemData.CPUModuleNo >= (int)PelreLin.DranoVel.Communication.CommProcessMgr.ModuleType.AH500_START 
                            && SystemData.CPUModuleNo <= (int)PelreLin.DranoVel.Communication.CommProcessMgr.ModuleType.AH502_CC_DR)
                        {
                            CurrentSubAct = SubAction.FileRegisterWrtIn;

                            // The write pointer, end position and step of 0x10 are set before
                            // FileRegisterWrtIn runs.
                            WriteFileReg_SendPt = WriteFileRegisterValue.FileRegister_StartPos;
                            WriteFileReg_EndPost = WriteFileRegisterValue.FileRegister_EndPos;
                            WriteFileReg_SendPtAddend = 0x10;
                        }
                        else
                        {
                            DownloadLastErrorMsg = "0200.0004";  //" Machine code not correct!"
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                    {
                        DownloadLastErrorMsg = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();

                    break;

                case SubAction.FileRegisterWrtIn:
                    // FilerRegisterWriting drives the next state, since this case does not call
                    // RunSubAction.
                    FilerRegisterWriting();
                    break;

                case SubAction.Sub_NoAction:

                    // Success is reported with DownloadLastErrorMsg, which is empty unless a later
                    // step set it.
                    InvokeAsyncOnFinishEvent(OnFinishWriteFileRegisterEvent, DownloadLastErrorMsg,ResultStatus.Success);
                    CheckMainAction();

                    break;
                case SubAction.Failure:

                    InvokeAsyncOnFinishEvent(OnFinishWriteFileRegisterEvent, DownloadLastErrorMsg,ResultStatus.Failure);
                    CheckMainAction();

                    break;

                default:
                    CheckMainAction();
                    break;
            }
        }


        /// <summary> ReadFileRegisterProcess</summary>
        /// 
        private void dispatch_ControllerReadFileRegisterProcess()
        {
            // Sub_Initial resets the read state and sizes the buffer; FileRegisterRdOut then runs
            // until it picks a terminal state.
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    
                    DownloadLastErrorMsg = "";
                    // The buffer and pointers are reset from the _Original values so each read
                    // starts over instead of carrying on from the last one.
                    ReadFileReg = null;
                    ReadFileReg_SendPt = ReadFileReg_SendPt_Original;
                    ReadFileReg_EndPost = ReadFileReg_EndPost_Original;

                    SystemData.InitialDeviceInfo();

                    byte[] getDLStartPosResp;
                    if (asCommunication.Send4229Func(SlaveID, out getDLStartPosResp))
                    {
                        SystemData.Unpack4229(getDLStartPosResp);
                        // Same inclusive module range as the file register write.
                        if (SystemData.CPUModuleNo >= (int)PelreLin.DranoVel.Communication.CommProcessMgr.ModuleType.AH500_START
                            && SystemData.CPUModuleNo <= (int)PelreLin.DranoVel.Communication.CommProcessMgr.ModuleType.AH502_CC_DR)
                        {
                            CurrentSubAct = SubAction.FileRegisterRdOut;

                            // Two bytes per register over an inclusive range: start 0 and end 99
                            // give a 200-byte buffer.
                            int ReadBufferLen = ((ReadFileReg_EndPost_Original - ReadFileReg_SendPt_Original) + 1) * 2;
                            ReadFileReg = new byte[ReadBufferLen];

                            // Step of 100 and a receive offset of 0 are set before
                            // FileRegisterRdOut runs.
                            ReadFileReg_SendPtAddend = 100;
                            ReadFileReg_ReceiveBytePos = 0;
                        }
                        else
                        {
                            DownloadLastErrorMsg = "0200.0004";  //" Machine code not correct!"
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                    {
                        DownloadLastErrorMsg = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();

                    break;

                case SubAction.FileRegisterRdOut:
                    // FilerRegisterReading drives the next state, since this case does not call
                    // RunSubAction.
                    FilerRegisterReading();
                    break;

                case SubAction.Sub_NoAction:

                    // Success passes the filled buffer to the finish event.
                    InvokeAsyncOnFinishEvent(OnFinishReadFileRegisterEvent, ReadFileReg,ResultStatus.Success);
                    CheckMainAction();

                    break;
                case SubAction.Failure:

                    // Failure also passes ReadFileReg, which is still null when the module check
                    // or the 4229 request failed.
                    InvokeAsyncOnFinishEvent(OnFinishReadFileRegisterEvent, ReadFileReg,ResultStatus.Failure);
                    CheckMainAction();

                    break;

                default:
                    CheckMainAction();
                    break;
            }
        }
        #endregion
    }
}
