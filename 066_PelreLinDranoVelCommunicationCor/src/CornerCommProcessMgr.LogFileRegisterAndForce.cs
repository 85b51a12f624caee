/*
 * Runs the step-by-step flows of the corner process manager: reading and clearing controller logs,
 * comparing checksums, writing and reading file registers, forcing bits on or off, and cancelling
 * all forces. Each dispatch method switches on CurrentSubAct. An entry step moves to a work step.
 * The work step sends requests through asCommunication and sets Success, Failure or Sub_NoAction,
 * then calls RunSubAction. The end states raise the matching finish event asynchronously and call
 * CheckMainAction. Fields such as logType, exceptionCode, responseBlock, SystemData and the
 * register windows carry inputs and results between steps, so callers set them before a flow
 * starts.
 */
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Tunnel.Corner;
using PelreLin.DranoVel.Communication.CommProcessUtility.Structure;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
    /// <summary>
    /// Corner專屬ProcessMgr
    /// </summary>
    public partial class CornerCommProcessMgr : AHProtocol_ProcessMgr
    {
        #region Step1-1: Dispatch和控制器讀資訊
        /// <summary>
        /// Reads the log chosen by logType. Sub_Initial moves to LogRead. LogRead gets system
        /// information, sends one request and parses the reply into logInfoList. The end states
        /// report that list with Success, Failure, or Unknown when no entries are stored.
        /// </summary>
        private void dispatch_ControllerReadLog()
        {
            // The state is read fresh on each call, so the same method serves every step of the
            // flow.
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    {
                        CurrentSubAct = SubAction.LogRead;
                        RunSubAction();
                        break;
                    }
                case SubAction.LogRead: //print log procedure
                    {
                        // System information supplies the stored entry count for each log type. If
                        // it cannot be parsed, the read goes straight to Failure without sending
                        // the request, and exceptionCode is not assigned in this method on that
                        // path.
                        if (TryParseSystemInformation(out asSystemInformation))
                        {
                            byte[] responBlock;
                            // The request is six bytes: byte 0 is 0x00, byte 1 selects the log
                            // kind, bytes 2 and 3 are 0xFF, and bytes 4 and 5 carry the entry
                            // count big-endian.
                            byte[] l_Log = new byte[6];
                            int unitCount = 0, unitLength = 0;
                            // A new list is made for each read, so entries from an earlier read
                            // are not carried into this report.
                            logInfoList = new List<LogInformation>();
                            //Sub command 0x00 : error log
                            //Sub command 0x01 : download log
                            //Sub command 0x02 : PLC change log
                            l_Log[0] = 0x00;
                            switch (logType)
                            {
                                case LogType.Error:
                                    {
                                        // Error entries occupy 12 bytes each in the reply.
                                        // Download and PLC change entries occupy 8. This width is
                                        // the step used when walking the reply below.
                                        unitLength = 12;
                                        unitCount = asSystemInformation.ErrorLogAmount;
                                        l_Log[1] = 0x00;
                                        break;
                                    }
                                case LogType.Download:
                                    {
                                        unitLength = 8;
                                        unitCount = asSystemInformation.DownloadLogAmount;
                                        l_Log[1] = 0x01;
                                        break;
                                    }
                                case LogType.PLC_Status:
                                    {
                                        unitLength = 8;
                                        unitCount = asSystemInformation.PLCChangeLogAmount;
                                        l_Log[1] = 0x02;
                                        break;
                                    }
                                default:
                                    {
                                        // An unknown logType throws out of the dispatch before any
                                        // request or finish event.
                                        throw new InvalidEnumArgumentException("logType", (int)logType, typeof(LogType));
                                    }
                            }
                            // With nothing stored, no request is sent. The flow ends in
                            // Sub_NoAction, which reports an empty list with ResultStatus.Unknown
                            // rather than Success. The break skips the RunSubAction at the end of
                            // this case.
                            if (unitCount == 0)
                            {
                                CurrentSubAct = SubAction.Sub_NoAction;
                                logInfoList.Clear();
                                RunSubAction();
                                break;
                            }
                            l_Log[2] = 0xFF;
                            l_Log[3] = 0xFF;
                            // The count goes out as its low two bytes in big-endian order.
                            // GetBytes gives four bytes, they are reversed on little-endian hosts,
                            // and bytes 2 and 3 are copied. Example: 300 is 0x0000012C, which
                            // becomes 00 00 01 2C, so l_Log[4] is 0x01 and l_Log[5] is 0x2C.
                            // Counts above 65535 lose their high bytes.
                            byte[] intBytes = BitConverter.GetBytes(unitCount);
                            if (BitConverter.IsLittleEndian)
                            {
                                Array.Reverse(intBytes);
                            }
                            Array.Copy(intBytes, 2, l_Log, 4, 2);

                            if (asCommunication.Send4226Func(SlaveID, l_Log, out responBlock))
                            {
                                // Each entry gets its own LogInformation, so list items never
                                // share an instance.
                                LogInformation l_LogInformation = new LogInformation();
                                bool isLittleEndian = BitConverter.IsLittleEndian;
                                int startPos = 7;		//from RS232 protocol in the array of location index: 7
                                byte[] byte_Array = new byte[12];
                                // Entries are read at fixed steps of unitLength from index 7 to
                                // the end of the reply. Example: a 31-byte reply with 8-byte
                                // entries gives entries at 7, 15 and 23. The number of entries
                                // follows the reply length, not unitCount.
                                for (int i = startPos; i < responBlock.Length; i += unitLength)
                                {
                                    l_LogInformation = new LogInformation();
                                    try
                                    {
                                        // byte_Array is 12 bytes and is reused for every entry.
                                        // Only its first unitLength bytes are overwritten each
                                        // time.
                                        Array.Copy(responBlock, i, byte_Array, 0, unitLength);
                                    }
                                    catch (IndexOutOfRangeException ex)
                                    {
                                        throw new ArgumentOutOfRangeException("index parameter is out of range.", ex);
                                    }
                                    // Error entries carry board, slot, module and error code plus
                                    // a packed date and clock. The other two kinds carry one item
                                    // number, cast to the enum that matches logType.
                                    if (logType == LogType.Error)
                                    {
                                        systemErrorLogReadResponse = new SystemErrorLogReadResponse();
                                        // The entry is turned into a structure from the copied
                                        // bytes, with the host byte-order flag passed to the
                                        // helper.
                                        systemErrorLogReadResponse = CommProcessUtilies.ToStructure<SystemErrorLogReadResponse>(byte_Array, isLittleEndian);
                                        l_LogInformation.BoardNo = systemErrorLogReadResponse.boardNo;
                                        l_LogInformation.SlotNo = systemErrorLogReadResponse.slotNo;
                                        l_LogInformation.ModuleID = systemErrorLogReadResponse.moduleID;
                                        l_LogInformation.ErrorCode = systemErrorLogReadResponse.errorCode;
                                        l_LogInformation.PackDate = l_LogInformation.CombineDate(systemErrorLogReadResponse.year, systemErrorLogReadResponse.month, systemErrorLogReadResponse.date);
                                        l_LogInformation.PackClock = l_LogInformation.CombineClock(systemErrorLogReadResponse.hour, systemErrorLogReadResponse.minute, systemErrorLogReadResponse.second);
                                    }
                                    else
                                    {
                                        systemLogReadResponse = new SystemLogReadResponse();
                                        systemLogReadResponse = CommProcessUtilies.ToStructure<SystemLogReadResponse>(byte_Array, isLittleEndian);
                                        // The same 8-byte layout serves download and PLC change
                                        // logs. Only the enum used for the item number differs.
                                        int itemNum = systemLogReadResponse.itemNo;
                                        if (logType == LogType.Download)
                                        {
                                            l_LogInformation.DownloadLog = (DownloadLog)itemNum;
                                        }
                                        else
                                        {
                                            l_LogInformation.StatusLog = (StatusLog)itemNum;
                                        }
                                        l_LogInformation.PackDate = l_LogInformation.CombineDate(systemLogReadResponse.year, systemLogReadResponse.month, systemLogReadResponse.date);
                                        l_LogInformation.PackClock = l_LogInformation.CombineClock(systemLogReadResponse.hour, systemLogReadResponse.minute, systemLogReadResponse.second);
                                    }
                                    logInfoList.Add(l_LogInformation);
                                }
                                // The success state is set only after every entry in the reply has
                                // been parsed.
                                CurrentSubAct = SubAction.Success;
                            }
                            else
                            {
                                // A null reply is reported as the fixed code 0200.0007. Otherwise
                                // the reply is formatted as hyphen-separated hex, and everything
                                // from the fourth character on becomes the code. Example: bytes 01
                                // 42 26 give "01-42-26", so the code is "42-26". The full hex text
                                // stays in the responseBlock field.
                                if (responBlock == null)
                                {
                                    exceptionCode = "0200.0007";
                                }
                                else
                                {
                                    responseBlock = BitConverter.ToString(responBlock);
                                    exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : string.Empty;
                                }
                                CurrentSubAct = SubAction.Failure;
                            }
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                        }
                        // Every LogRead outcome reaches this call except the zero-count path,
                        // which calls RunSubAction itself and breaks earlier.
                        RunSubAction();
                        break;
                    }
                case SubAction.Success:
                    {
                        // Success reports an empty code with the parsed entries.
                        InvokeAsyncOnFinishEvent(OnFinishLogReadEvent, logType, "", logInfoList, ResultStatus.Success);
                        CheckMainAction();
                        break;
                    }
                case SubAction.Failure:
                    {
                        // Failure still passes logInfoList, which is empty or partly filled
                        // depending on where the read stopped.
                        InvokeAsyncOnFinishEvent(OnFinishLogReadEvent, logType, exceptionCode, logInfoList, ResultStatus.Failure);
                        CheckMainAction();
                        break;
                    }
                case SubAction.Sub_NoAction:
                    {
                        InvokeAsyncOnFinishEvent(OnFinishLogReadEvent, logType, "", logInfoList, ResultStatus.Unknown);
                        CheckMainAction();
                        break;
                    }
                default:
                    {
                        // Any state this flow does not expect also ends the operation with
                        // Unknown, so control always returns to the main action.
                        InvokeAsyncOnFinishEvent(OnFinishLogReadEvent, logType, "", logInfoList, ResultStatus.Unknown);
                        CheckMainAction();
                        break;
                    }
            }
        }
        #endregion

        #region Step1-2: Dispatch和控制器清除資訊
        /// <summary>
        /// Clears the log chosen by logType with one two-byte request. Byte 0 is 0x00, and byte 1
        /// takes the same selector values the read uses for each log kind.
        /// </summary>
        private void dispatch_ControllerClearLog()
        {
            SubAction l_act = CurrentSubAct;
            switch (l_act)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.LogClear;
                    RunSubAction();
                    break;
                case SubAction.LogClear:
                    // This local hides the responseBlock field, so the hex text is stored through
                    // this.responseBlock below.
                    byte[] responseBlock;
                    byte[] l_Log = new byte[2];
                    //Sub command 0x00 : error log
                    //Sub command 0x01 : download log
                    //Sub command 0x02 : PLC change log
                    l_Log[0] = 0x00;
                    switch (logType)
                    {
                        case LogType.Error:
                            {
                                l_Log[1] = 0x00;
                                break;
                            }
                        case LogType.Download:
                            {
                                l_Log[1] = 0x01;
                                break;
                            }
                        case LogType.PLC_Status:
                            {
                                l_Log[1] = 0x02;
                                break;
                            }
                        default:
                            {
                                // An unknown logType throws before any request is sent.
                                throw new InvalidEnumArgumentException("logType", (int)logType, typeof(LogType));
                            }
                    }
                    // Success depends only on the send result. The reply content is not examined.
                    if (asCommunication.Send4227Func(SlaveID, l_Log, out responseBlock))
                    {
                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        // This follows the same failure-code rule as the log read: a fixed code
                        // for a null reply, otherwise the hex text from the fourth character on.
                        if (responseBlock == null)
                        {
                            exceptionCode = "0200.0007";
                        }
                        else
                        {
                            this.responseBlock = BitConverter.ToString(responseBlock);
                            exceptionCode = this.responseBlock.Length > 3 ? this.responseBlock.Substring(3) : string.Empty;
                        }
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                case SubAction.Success:
                    InvokeAsyncOnFinishEvent(OnFinishLogClearEvent, logType, "", ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishLogClearEvent, logType, exceptionCode, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                // Any other state reports Unknown and returns control.
                default:
                    InvokeAsyncOnFinishEvent(OnFinishLogClearEvent, logType, "", ResultStatus.Unknown);
                    CheckMainAction();
                    break;
            }
        }
        #endregion

        #region Step1-3: Dispatch to controller compare checksum
        /// <summary>
        /// 比對ILChecksum是否相同, PLC處於STOP狀態, 或Table的checksum是否與PLC相同
        /// </summary>
        private void dispatch_ControllerCompareChecksumProcess() 
        {
            // The end states are handled before Sub_Initial here. Switch order does not change
            // which case runs.
            SubAction l_act = CurrentSubAct;
            switch (l_act)
            {
                // Sub_NoAction counts as success in this flow, unlike the log read, where it
                // reports Unknown.
                case SubAction.Success:
                case SubAction.Sub_NoAction:
                    {
                        // errChecksum goes out even on success. It can still hold codes only when
                        // both checks passed, which leaves it empty.
                        InvokeAsyncOnFinishEvent(OnFinishCompareChecksumEvent, errChecksum, ResultStatus.Success);
                        CheckMainAction();
                        break;
                    }
                case SubAction.Failure:
                    {
                        InvokeAsyncOnFinishEvent(OnFinishCompareChecksumEvent, errChecksum, ResultStatus.Failure);
                        CheckMainAction();
                        break;
                    }
                // The whole comparison runs in the entry step. It ends by choosing Success or
                // Failure and calling RunSubAction once.
                case SubAction.Sub_Initial:
                    {
                        // errChecksum gathers the code of every failed check and is recreated for
                        // each comparison, so old codes are not reported again.
                        errChecksum = new List<string>();
                        SystemData.InitialDeviceInfo();

                        byte[] device_status = null;
                        bool bCompareChkSum = false; //二次協定比對自行運算的checksum
                        bool CPUIL_EQ_CHK = true;    //PLCopen使用的CHKSUM缺少運算, 對於非ST程式需要比對
                        // First check: the checksum from the status reply must equal
                        // CompareChecksum, or 0202.0012 is added. If the status request fails,
                        // only 0200.0007 is recorded, and bCompareChkSum stays false, so the
                        // result is Failure.
                        if (asCommunication.Send4229Func(SlaveID, out device_status))
                        {
                            SystemData.Unpack4229(device_status);
                            if (CompareChecksum == SystemData.newILCodeChkSum)
                            {
                                bCompareChkSum = true;
                            }
                            else
                            {
                                errChecksum.Add("0202.0012");
                            }
                            // The second check runs only when the CPU version is strictly greater
                            // than 1.06.50. For equal or lower versions, CPUIL_EQ_CHK stays true
                            // and the first check alone decides the result. Version compares each
                            // dotted part as a number, so 1.06.51 is greater and 1.06.50 is not.
                            Version ver1 = new Version(SystemData.CPUVersion);
                            Version ver2 = new Version("1.06.50");
                            if (ver1.CompareTo(ver2) > 0)
                            {
                                // The third request byte is PLC_LABEL_LEN_AS. The reply is kept in
                                // the initialValueHeader field.
                                byte[] sendpacket_0x422A = new byte[4];
                                sendpacket_0x422A[0] = 0x00;
                                sendpacket_0x422A[1] = 0x01;
                                sendpacket_0x422A[2] = PLC_LABEL_LEN_AS;
                                sendpacket_0x422A[3] = 0x71;
                                if (asCommunication.Send422AFunc(SlaveID, sendpacket_0x422A, out initialValueHeader))
                                {
                                    // Reply bytes 9 and 10 are compared with initialTableChecksum.
                                    // A difference adds 0202.0013.
                                    if (!(initialValueHeader.Skip(9).Take(2).SequenceEqual(initialTableChecksum)))
                                    {
                                        CPUIL_EQ_CHK = false;
                                        errChecksum.Add("0202.0013");
                                    }
                                }
                                else
                                {
                                    CPUIL_EQ_CHK = false;
                                    // A failed request clears any code added earlier, so the list
                                    // holds only 0200.0007.
                                    errChecksum.Clear();
                                    errChecksum.Add("0200.0007");
                                }
                            }
                        }
                        else
                        {
                            errChecksum.Add("0200.0007");
                        }
                        // Both checks must pass. Example: a matching checksum with a table
                        // mismatch leaves bCompareChkSum true and CPUIL_EQ_CHK false, giving
                        // Failure with 0202.0013.
                        CurrentSubAct = bCompareChkSum && CPUIL_EQ_CHK ? SubAction.Success : SubAction.Failure;
                        RunSubAction();
                        break;
                    }
                // Any other state returns control without raising the finish event.
                default:
                    CheckMainAction();
                    break;
            }
        }
        #endregion

        #region Step2: Dispatch和控制器寫檔案暫存器流程
        /// <summary>
        /// Dispatch和控制器寫檔案暫存器流程
        /// </summary>
        private void dispatch_ControllerWriteFileRegisterProcess() 
        {
            SubAction l_act = CurrentSubAct;
            switch (l_act)
            {
                // The entry step reads device status and accepts module numbers from 0x3000 to
                // 0x3053 inclusive. It then sets the write window from WriteFileRegisterValue,
                // with a step of PLC_LABEL_LEN_AS, before FilerRegisterWriting takes over.
                case SubAction.Sub_Initial:
                    // This is cleared so that a later success does not report an error left from
                    // an earlier run.
                    DownloadLastErrorMsg = "";
                    SystemData.InitialDeviceInfo();
                    byte[] get_0x29_CPU_status = null;
                    //取得CPUModuleNo和PLC_Status
                    if (asCommunication.Send4229Func(SlaveID, out get_0x29_CPU_status))
                    {
                        // SystemData was reset just above, so the module number checked below
                        // comes only from this reply.
                        SystemData.Unpack4229(get_0x29_CPU_status);
                        //檢查ModuleNo為AS200S或AS200或AS300PLC才做檔案暫存器的讀寫
                        if (SystemData.CPUModuleNo >= 0x3000 && SystemData.CPUModuleNo <= 0x3053)
                        {
                            CurrentSubAct = SubAction.FileRegisterWrtIn;
                            WriteFileReg_SendPt = WriteFileRegisterValue.FileRegister_StartPos;
                            WriteFileReg_EndPost = WriteFileRegisterValue.FileRegister_EndPos;		//一次寫入Array的起始位置到結束位置
                            WriteFileReg_SendPtAddend = PLC_LABEL_LEN_AS;
                        }
                        else{
                            DownloadLastErrorMsg = "0200.0004"; //the PLC is unsupported equipment
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                    {
                        DownloadLastErrorMsg = "0200.0007";     //Send4229Func() failed, communication error happen
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                // This branch hands the step to FilerRegisterWriting and does not set a state or
                // call RunSubAction itself.
                case SubAction.FileRegisterWrtIn:
                    FilerRegisterWriting();
                    break;
                // Sub_NoAction is the success state in this flow and reports DownloadLastErrorMsg,
                // which is empty unless something set it.
                case SubAction.Sub_NoAction:
                    InvokeAsyncOnFinishEvent(OnFinishWriteFileRegisterEvent, DownloadLastErrorMsg, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishWriteFileRegisterEvent, DownloadLastErrorMsg, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                // Any other state, including Success, returns control without raising the finish
                // event.
                default:
                    CheckMainAction();
                    break;
            }
        }
        #endregion

        #region Step3: Dispatch和控制器讀檔案暫存器流程
        /// <summary>
        /// Dispatch和控制器讀檔案暫存器流程
        /// </summary>
        private void dispatch_ControllerReadFileRegisterProcess()
        {
            SubAction l_act = CurrentSubAct;
            switch (l_act)
            {
                // The entry step shares the module check with the write flow, then sizes the
                // buffer that FilerRegisterReading fills.
                case SubAction.Sub_Initial:
                    DownloadLastErrorMsg = "";
                    // The old buffer is dropped and the read window is restored from the _Original
                    // values, so each read starts again at the first address.
                    ReadFileReg = null;
                    ReadFileReg_SendPt = ReadFileReg_SendPt_Original;
                    ReadFileReg_EndPost = ReadFileReg_EndPost_Original;
                    SystemData.InitialDeviceInfo();
                    byte[] get_0x29_CPU_status = null;
                    //取得CPUModuleNo和PLC_Status
                    if (asCommunication.Send4229Func(SlaveID, out get_0x29_CPU_status))
                    {
                        SystemData.Unpack4229(get_0x29_CPU_status);
                        //檢查ModuleNo為AS200S或AS200或AS300PLC才做檔案暫存器的讀寫
                        if (SystemData.CPUModuleNo >= 0x3000 && SystemData.CPUModuleNo <= 0x3053)
                        {
                            CurrentSubAct = SubAction.FileRegisterRdOut;
                            // Each register takes two bytes, and both ends of the window are
                            // included. Example: registers 0 to 99 give (99 - 0 + 1) * 2 = 200
                            // bytes.
                            int size = (ReadFileReg_EndPost_Original - ReadFileReg_SendPt_Original + 1) * 2;
                            ReadFileReg = new byte[size];
                            // The step is set to 0x64 and the receive position to 0 before
                            // FilerRegisterReading handles the FileRegisterRdOut state.
                            ReadFileReg_SendPtAddend = 0x64;
                            ReadFileReg_ReceiveBytePos = 0;
                        }
                        else{
                            DownloadLastErrorMsg = "0200.0004"; //the PLC is unsupported equipment
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                    {
                        DownloadLastErrorMsg = "0200.0007";     //Send4229Func() failed, communication error happen
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                // As in the write flow, this branch leaves state changes to FilerRegisterReading.
                case SubAction.FileRegisterRdOut:
                    FilerRegisterReading();
                    break;
                case SubAction.Sub_NoAction:
                    // ReadFileReg is reported on both success and failure. After a failure in the
                    // entry step it is null, because it was cleared above.
                    InvokeAsyncOnFinishEvent(OnFinishReadFileRegisterEvent, ReadFileReg, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishReadFileRegisterEvent, ReadFileReg, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }
        #endregion

        #region Step4-1: Step4-1：Dispatch和控制器強制開關狀態設定流程
        /// <summary>
        /// Step4-1：Dispatch和控制器強制開關狀態設定流程
        /// </summary>
        private void dispatch_ControllerForceSetResetBitValueProcess() 
        {
            SubAction l_act = CurrentSubAct;
            switch (l_act)
            {
                // The batch start is reset so the first request begins at the first queued item.
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.ForceRegisterSetReset;
                    PrepareToForceSetResetBitDataStartPos = 0;
                    RunSubAction();
                    break;

                case SubAction.ForceRegisterSetReset:
                    String RegisterName_String_Parsed = "";
                    String RegisterName_String_Original = "";
                    int ForceRegisterCommand = 0;
                    int ItemCount = 0;
                    int i = 0;
                    byte[] RegisterCommand_String_Parsed = new byte[1024];
                    List<int> RegisterCommand_Array = new List<int>();
                    
                    // Items are sent in batches of at most 35. Names are joined with a semicolon
                    // after each, and commands are collected in the same order. Example: 80 items
                    // give batches starting at 0, 35 and 70, holding 35, 35 and 10 items. An empty
                    // list still sends one request with no names and a count of 0.
                    ItemCount = PrepareToForceSetResetBitDataStartPos;
                    for (i = 0; (ItemCount < PrepareToForceSetResetBitData.Count) && i < 35; ItemCount++, i++)
                    {
                        RegisterName_String_Original = "";
                        RegisterName_String_Original = PrepareToForceSetResetBitData[ItemCount].RegisterName + ";";
                        ForceRegisterCommand = PrepareToForceSetResetBitData[ItemCount].RegisterCommand;
                        RegisterCommand_Array.Add(ForceRegisterCommand);
                        RegisterName_String_Parsed += RegisterName_String_Original;
                    }

                    // GetRealRegisterCommand converts the collected commands, and its result
                    // replaces the 1024-byte array made above. The count sent is the number of
                    // items in this batch.
                    RegisterCommand_String_Parsed = GetRealRegisterCommand(RegisterCommand_Array.ToArray());
                    // Encoding.Default is the system code page on .NET Framework and UTF-8 on .NET
                    // Core and later, so the name bytes depend on the runtime.
                    byte[] RegisterName_ByteArr = System.Text.Encoding.Default.GetBytes(RegisterName_String_Parsed);

                    byte[] responseBlock;
                    if (asCommunication.Send4241Func(SlaveID, RegisterName_ByteArr, RegisterCommand_String_Parsed, RegisterCommand_Array.Count, out responseBlock))
                    {
                        bool isLittleEndian = BitConverter.IsLittleEndian;
                        forceSetResetResponse = new ForceSetResetResponse();
                        // The reply is parsed into the forceSetResetResponse field. Success is
                        // decided only by the send result.
                        forceSetResetResponse = CommProcessUtilies.ToStructure<ForceSetResetResponse>(responseBlock, isLittleEndian);

                        //forece應該可以用Queue繼續不斷的對PLC做Force設定，迴圈會報錯，這邊的設計是遞迴
                        if (ItemCount < PrepareToForceSetResetBitData.Count)
                        {
                            PrepareToForceSetResetBitDataStartPos += 35;
                            CurrentSubAct = SubAction.ForceRegisterSetReset;
                            RunSubAction();
                            break;
                        }

                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        // A failed batch ends the flow. Batches before it have already been sent,
                        // and later ones are not sent. The failure code follows the same hex rule
                        // as the other flows.
                        if (responseBlock == null)
                        {
                            exceptionCode = "0200.0007";
                        }
                        else
                        {
                            this.responseBlock = BitConverter.ToString(responseBlock);
                            exceptionCode = this.responseBlock.Length > 3 ? this.responseBlock.Substring(3) : "";
                        }
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;

                case SubAction.Success:
                    InvokeAsyncOnFinishEvent(OnFinishForceBitValueEvent, "", ResultStatus.Success);
                    CheckMainAction();
                    break;

                // Failure reports the code from the batch that failed.
                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishForceBitValueEvent, exceptionCode, ResultStatus.Failure);
                    CheckMainAction();
                    break;

                default:
                    InvokeAsyncOnFinishEvent(OnFinishForceBitValueEvent, "", ResultStatus.Unknown);
                    CheckMainAction();
                    break;
            }
        }
        #endregion

        #region Step4-2: Step4-2：Dispatch和控制器強制開關全部取消流程
        /// <summary>
        /// Step4-2：Dispatch和控制器強制開關全部取消流程
        /// </summary>
        private void dispatch_ControllerForceAllBitValueProcess() 
        {
            SubAction l_act = CurrentSubAct;
            switch (l_act)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.ForceRegisterAllCancel;
                    RunSubAction();
                    break;

                case SubAction.ForceRegisterAllCancel:
                    byte[] responseBlock;
                    // One request with no payload. Success depends only on the send result, and
                    // the reply is parsed into forceSetResetAllCancelResponse.
                    if (asCommunication.Send4242Func(SlaveID, out responseBlock))
                    {
                        bool isLittleEndian = BitConverter.IsLittleEndian;
                        forceSetResetAllCancelResponse = new ForceSetResetAllCancelResponse();
                        forceSetResetAllCancelResponse = CommProcessUtilies.ToStructure<ForceSetResetAllCancelResponse>(responseBlock, isLittleEndian);

                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        // This uses the same failure-code rule as the other flows: a fixed code
                        // for a null reply, otherwise the hex text from the fourth character on.
                        if (responseBlock == null)
                        {
                            exceptionCode = "0200.0007";
                        }
                        else
                        {
                            this.responseBlock = BitConverter.ToString(responseBlock);
                            exceptionCode = this.responseBlock.Length > 3 ? this.responseBlock.Substring(3) : "";
                        }
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;

                case SubAction.Success:
                    InvokeAsyncOnFinishEvent(OnFinishAllForceCancelEvent, "", ResultStatus.Success);
                    CheckMainAction();
                    break;

                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishAllForceCancelEvent, exceptionCode, ResultStatus.Failure);
                    CheckMainAction();
                    break;

                // Any other state reports Unknown and returns control.
                default:
                    InvokeAsyncOnFinishEvent(OnFinishAllForceCancelEvent, "", ResultStatus.Unknown);
                    CheckMainAction();
                    break;
            }
        }
        #endregion

        #region Step4-3: Dispatch和控制器讀Coil table, 更改登記資料的Table是設定暫存器的集合
        /// <summary>
        /// Step4-3：Dispatch和控制器讀Coil table, 更改登記資料的Table是設定暫存器的集合
        /// </summary>
        private void dispatch_ControllerReadForceBitTableProcess()
        {
            // Whatever the current state, this reports Unknown and returns control at once without
            // contacting the controller.
            InvokeAsyncOnFinishEvent(OnFinishForceCoilTableEvent, "", ResultStatus.Unknown);
            CheckMainAction();
        }
        #endregion

        #region Task Dispatch
        /// <summary>
        /// 二次協定的排程項目，內容為空。
        /// </summary>
        private void dispatch_QueryAllTask() 
        {
        }
        #endregion

        #region private Method
        /// <summary>
        /// 如果發送出去的封包有接收到PLC異常錯誤，就會回傳異常訊息
        /// </summary>
        /// <param name="result"></param>
        private string GetExceptionInfo(ref byte[] result)
        {
            // Maps the byte pair at indices 3 and 4 of a reply to a code, so the reply needs at
            // least five bytes. Branches are checked in order, so an earlier match wins if
            // PLC_LABEL_LEN_AS equals 0x0D or 0x0F. Pairs not listed give "e".
            string l_exceptionCode;
            if (result[3] == 0x72 && result[4] == 0x03)
            {
                l_exceptionCode = "0200.0013";      //the value of Command code is wrong
            }
            else if (result[3] == 0x81 && result[4] == 0x0D)
            {
                l_exceptionCode = "0200.0014";      //the value of Label is wrong
            }
            else if (result[3] == 0x81 && result[4] == 0x0F)
            {
                l_exceptionCode = "0200.0015";      //the device specation of Force set/reset is wrong
            }
            else if (result[3] == 0x81 && result[4] == PLC_LABEL_LEN_AS)
            {
                l_exceptionCode = "0200.0016";      //the device specation of Force set/reset is not existed
            }
            else
            {
                l_exceptionCode = "e";      //do not receive OK response from PLC side
            }

            return l_exceptionCode;
        }

        /// <summary>
        /// AS系列PLC的debug log bit解析
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        bool UnPackDebugStepNum(ref byte[] result, ref DebugModeInfo location)
        {
            // Only replies whose bytes 1 and 2 are 0x42 and 0x15 are accepted. An accepted reply
            // needs at least 13 bytes. Any other reply resets location and returns false, so
            // callers can rely on location being cleared on a false result.
            if (result[1] == 0x42 && result[2] == 0x15)
            {
                int length = 4;
                int startPos = 5;
                byte[] byte_Array = new byte[length];
                // Bytes 5 to 8 are read as the unsigned step number, using the host byte-order
                // flag.
                Array.Copy(result, startPos, byte_Array, 0, length);
                bool isLittleEndian = BitConverter.IsLittleEndian;
                location.StepNumber = CommProcessUtilies.ToStructure<uint>(byte_Array, isLittleEndian);
                // When bytes 9 to 12 are all 0xFF, UDeviceAddr is stored as -1. Otherwise those
                // four bytes, starting at index 5 + 4, are read as a signed int.
                if (result[9] == 0xff && result[10] == 0xff && result[11] == 0xff && result[12] == 0xff)
                {
                    location.UDeviceAddr = -1;
                }
                else
                {
                    int length2 = 4;
                    byte[] byte_Array2 = new byte[length2];
                    Array.Copy(result, startPos + length, byte_Array2, 0, length2);
                    location.UDeviceAddr = CommProcessUtilies.ToStructure<int>(byte_Array2, isLittleEndian);
                }
                return true;
            }
            location.Reset();
            return false;
        }
        #endregion
    }
}
