/*
 * Runs the step-by-step request sequences this controller manager uses for several jobs:
 * monitoring bits, forcing bits, edge-triggering a register, entering and leaving debug mode, and
 * setting or clearing breakpoints. Each dispatch_ method is a state machine keyed on the shared
 * CurrentSubAct. A working state sends one command through asCommunication, picks the next
 * sub-action from the reply and calls RunSubAction, while a terminal state raises that operation's
 * finish event and calls CheckMainAction. Long lists are split into batches, and a stored start
 * position or address carries progress between passes. The download code read while starting debug
 * is kept in DownLoadCode and reused by the stop, release and breakpoint commands, so those depend
 * on an earlier successful start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.IO;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.CommProcessUtility.Structure;
using PelreLin.DranoVel.Communication.Tunnel.AS;
using PelreLin.DranoVel.IO;


namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    public partial class ASCommProcessMgr : AHProtocol_ProcessMgr
    {

        /// <summary>
        /// Reads the current value of every register in PrepareToReadBitValueDataMethod1 in batches
        /// and reports the collected values through OnFinishBitMonitorRegisterMethod1Event.
        /// </summary>
        private void dispatch_ControllerGetBitValueMethod1Process()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    // An empty request list goes straight to Sub_NoAction, so subscribers receive
                    // Success with the cleared, empty dictionary and nothing is sent.
                    if (PrepareToReadBitValueDataMethod1.Count > 0)
                    {
                        CurrentSubAct = SubAction.ReadBitValue;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    // Resetting the start position and clearing the dictionary here keeps results
                    // of an earlier monitor run out of this one; later batches only add to the
                    // dictionary.
                    PrepareToReadBitValueDataStartPos = 0;
                    this.MonitorBitDictionary.Clear();
                    RunSubAction();
                    break;
                case SubAction.ReadBitValue:
                    // combine mode 1 send string
                    String regRawData = "";
                    String regRawDataCatch = "";
                    int tempCount = 0;
                    int rawDataCount = 0;

                    // tempSendNameList keeps this batch's names in send order so Unpack4201 can
                    // match the reply values to them.
                    List<string> tempSendNameList = new List<string>();
                    tempCount = PrepareToReadBitValueDataStartPos;
                    rawDataCount = 0;

                    // At most 35 registers go in one request. For example, 80 registers are sent
                    // as three requests covering positions 0-34, 35-69 and 70-79, each pass
                    // resuming from PrepareToReadBitValueDataStartPos.
                    while ((tempCount < PrepareToReadBitValueDataMethod1.Count) && (rawDataCount < 35))
                    {
                        regRawDataCatch = "";
                        tempSendNameList.Add(PrepareToReadBitValueDataMethod1[tempCount].RegisterName);
                        // Each entry is written as "name,1;", so two registers X1 and X2 give
                        // "X1,1;X2,1;".
                        regRawDataCatch = regRawDataCatch + PrepareToReadBitValueDataMethod1[tempCount].RegisterName + ",1" + ";";
                        regRawData += regRawDataCatch;
                        tempCount++;
                        rawDataCount++;
                    }

                    // Encoding.Default depends on the platform (the ANSI code page on .NET
                    // Framework, UTF-8 on .NET Core), which only matters for non-ASCII register
                    // names.
                    byte[] rawData1 = System.Text.Encoding.Default.GetBytes(regRawData);
                    byte[] result = null;
                    // The full request string is logged before the send, so it is recorded on the
                    // failure path too.
                    ErrorProcessor.Record(CurrentSubAct.ToString() + ", " + regRawData);
                    if (asCommunication.Send4201Func(SlaveID, rawData1, out result))
                    {
                        // Progress is reported after the send succeeds but before the reply is
                        // unpacked, with tempCount as the registers sent so far out of the total,
                        // e.g. 35 of 80 after the first batch.
                        InvokeSyncOnProgressEvent(this.OnProgressBitMonitorRegisterMethod1Event, ProgressStatus.Running, tempCount, this.PrepareToReadBitValueDataMethod1.Count);

                        // Unpack4201 adds this batch's values into the shared
                        // MonitorBitDictionary; a false return ends the whole run as Failure even
                        // if earlier batches were parsed.
                        if (BitRegUnpack.Unpack4201(result, tempSendNameList, ref MonitorBitDictionary))
                        {
                            if (tempCount < PrepareToReadBitValueDataMethod1.Count)
                            {
                                // The next batch starts where this loop stopped, so with 80
                                // registers the second pass starts at 35.
                                PrepareToReadBitValueDataStartPos = tempCount;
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
                    tempSendNameList = null;
                    // RunSubAction is called on every path once the next sub-action (another
                    // batch, finish or failure) has been chosen.
                    RunSubAction();
                    break;
                case SubAction.Sub_NoAction:
                    InvokeAsyncOnFinishEvent(this.OnFinishBitMonitorRegisterMethod1Event, MonitorBitDictionary, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    // Partial results are discarded so a failed run always reports an empty
                    // dictionary.
                    MonitorBitDictionary.Clear();
                    InvokeAsyncOnFinishEvent(this.OnFinishBitMonitorRegisterMethod1Event, MonitorBitDictionary, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    // Any unexpected sub-action is reported the same way as a failure.
                    MonitorBitDictionary.Clear();
                    InvokeAsyncOnFinishEvent(this.OnFinishBitMonitorRegisterMethod1Event, MonitorBitDictionary, ResultStatus.Failure);
                    CheckMainAction();
                    break;
            }
        }

        #region ForceBit

        /// <summary>
        /// Sends set/reset force commands for the entries of PrepareToForceSetResetBitData in
        /// batches of up to 35 and reports the outcome through OnFinishForceBitValueEvent.
        /// </summary>
        private void dispatch_ControllerForceSetResetBitValueProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    // There is no empty-list check: with no entries the first pass sends one
                    // request with an empty name string and a command count of 0.
                    CurrentSubAct = SubAction.ForceRegisterSetReset;
                    this.PrepareToForceSetResetBitDataStartPos = 0;
                    RunSubAction();
                    break;
                case SubAction.ForceRegisterSetReset:
                    // combine mode 1 send string
                    String regRawData = "";
                    String regRawDataCatch = "";
                    int tempCount = 0;
                    int rawDataCount = 0;
                    int tempControlBit = 0;
                    byte[] tempControlByte = new byte[1024];
                    List<int> tempSendCommandList = new List<int>();
                    tempCount = this.PrepareToForceSetResetBitDataStartPos;
                    rawDataCount = 0;

                    // Uses the same 35-entry cap as bit reading; names go into one ";"-separated
                    // string and the matching RegisterCommand values into tempSendCommandList in
                    // the same order.
                    while ((tempCount < PrepareToForceSetResetBitData.Count) && (rawDataCount < 35))
                    {
                        regRawDataCatch = "";
                        // Unlike the read request, names carry no ",1" suffix, e.g. "Y0;Y1;".
                        regRawDataCatch = PrepareToForceSetResetBitData[tempCount].RegisterName + ";";
                        tempControlBit = this.PrepareToForceSetResetBitData[tempCount].RegisterCommand;
                        tempSendCommandList.Add(tempControlBit);
                        regRawData += regRawDataCatch;
                        tempCount++;
                        rawDataCount++;
                    }
                    // The collected command values are converted into the control bytes sent
                    // alongside the names.
                    tempControlByte = GetRealRegisterCommand(tempSendCommandList.ToArray());

                    byte[] rawData1 = System.Text.Encoding.Default.GetBytes(regRawData);
                    byte[] result;
                    // The count passed is the number of entries in this batch, not the size of the
                    // whole list.
                    if (asCommunication.Send4241Func(SlaveID, rawData1, tempControlByte, tempSendCommandList.Count, out result))
                    {
                        bool bLittleEndian = BitConverter.IsLittleEndian;
                        this.forceSetResetResponse = new ForceSetResetResponse();
                        // Each successful batch overwrites forceSetResetResponse, decoded in the
                        // machine's byte order, so after the last pass it holds only the final
                        // batch's reply; entries still left start another pass.
                        this.forceSetResetResponse = result.ToStructure<ForceSetResetResponse>(bLittleEndian); if (tempCount < PrepareToForceSetResetBitData.Count)
                        {
                            // Adding 35 gives tempCount here, because the loop only stops before
                            // the end after exactly 35 entries; 50 entries give passes starting at
                            // 0 and 35. The break skips the RunSubAction below, which was already
                            // called.
                            PrepareToForceSetResetBitDataStartPos += 35;
                            CurrentSubAct = SubAction.ForceRegisterSetReset;
                            RunSubAction();
                            break;
                        }

                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        // On failure the reply becomes hex text with its first byte dropped: a
                        // reply of C2, 41, 05 gives "C2-41-05", so exceptionCode is "41-05"; a
                        // one-byte reply gives "".
                        responseBlock = BitConverter.ToString(result);
                        exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : "";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                case SubAction.Success:
                    // Success carries an empty message; only Failure carries the exception text.
                    InvokeAsyncOnFinishEvent(this.OnFinishForceBitValueEvent, "", ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(this.OnFinishForceBitValueEvent, exceptionCode, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    // Unlisted sub-actions report ResultStatus.Unknown rather than Failure.
                    InvokeAsyncOnFinishEvent(this.OnFinishForceBitValueEvent, "", ResultStatus.Unknown);
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Cancels all forced bits with a single 4242 request that carries no payload, then reports
        /// on OnFinishAllForceCancelEvent.
        /// </summary>
        private void dispatch_ControllerForceAllBitValueProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.ForceRegisterAllCancel;
                    RunSubAction();
                    break;
                case SubAction.ForceRegisterAllCancel:

                    byte[] result;
                    if (asCommunication.Send4242Func(SlaveID, out result))
                    {
                        bool bLittleEndian = BitConverter.IsLittleEndian;
                        this.forceSetResetAllCancelResponse = new ForceSetResetAllCancelResponse();
                        // The reply is decoded into forceSetResetAllCancelResponse in machine byte
                        // order; the finish event itself passes only an empty string.
                        this.forceSetResetAllCancelResponse = result.ToStructure<ForceSetResetAllCancelResponse>(bLittleEndian);
                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        // Uses the same hex-text rule as the set/reset failure: the first byte and
                        // its dash are dropped.
                        responseBlock = BitConverter.ToString(result);
                        exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : "";
                        CurrentSubAct = SubAction.Failure;
                    }

                    RunSubAction();
                    break;
                case SubAction.Success:
                    InvokeAsyncOnFinishEvent(this.OnFinishAllForceCancelEvent, "", ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(this.OnFinishAllForceCancelEvent, exceptionCode, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    InvokeAsyncOnFinishEvent(this.OnFinishAllForceCancelEvent, "", ResultStatus.Unknown);
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// 1 + 2(start address) + 2(read count) = 5 bytes
        /// every time read 49 bit coil status , 4243H(response) = 49 * 2 + 6 = 104 bytes 
        /// </summary>
        private void dispatch_ControllerReadForceBitTableProcess()
        {
            // Reads the force table in pieces. Each pass reads ForceDevAmount again from system
            // information and requests the devices still left, starting at currentStartAddress.
            // The progress counters are fields, so they carry over from one pass to the next.
            switch (this.CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.ReadForceBitTable;
                    // The table dictionary is emptied only at the start, so every later pass adds
                    // to it.
                    ForceTableDictionary.Clear();
                    RunSubAction();
                    break;
                case SubAction.ReadForceBitTable:
                    // The request is four bytes: a two-byte start address, then a two-byte count,
                    // both high byte first.
                    byte[] readForceTableCommand = new Byte[4];
                    byte[] result;
                    int forceTableDeviceAmount = 0;
                    if (this.TryParseSystemInformation(out this.asSystemInformation))
                    {
                        forceTableDeviceAmount = this.asSystemInformation.ForceDevAmount;
                        //if the device amount is zero , go to NoAction
                        if (forceTableDeviceAmount == 0)
                        {
                            // Zero devices is reported as Unknown through Sub_NoAction rather than
                            // Success, though FinishForceBitTableRegister still runs there.
                            this.ForceTableDictionary.Clear();
                            this.CurrentSubAct = SubAction.Sub_NoAction;
                            RunSubAction();
                            break;

                        }
                        // Remaining count: with 120 devices and 50 already read, 70 are left.
                        this.restReadAmountDevice = forceTableDeviceAmount - this.currentReadAmountDevice;

                        // The test is strictly greater, so when exactly MaxForceCoilAddressCount
                        // devices remain, the final branch reads them in one request and the run
                        // ends. If the limit were 50 and there were 120 devices, passes would read
                        // 50 at address 0, 50 at 50, then 20 at 100, and finish.
                        if (this.restReadAmountDevice > MaxForceCoilAddressCount)
                        {
                            // GetBytes gives four bytes in machine order; reversing on
                            // little-endian hardware puts the high byte first, and bytes 2-3 then
                            // hold the low 16 bits. Address 0x0131 gives 00 00 01 31, so the
                            // request starts 01 31; higher bits are not sent.
                            byte[] startAddressArray = BitConverter.GetBytes(this.currentStartAddress);
                            if (BitConverter.IsLittleEndian)
                            {
                                Array.Reverse(startAddressArray);
                            }
                            Array.Copy(startAddressArray, 2, readForceTableCommand, 0, 2);

                            // The count goes out as high byte 0 and low byte
                            // MaxForceCoilAddressCount, so the limit has to fit in one byte.
                            readForceTableCommand[2] = 0;
                            readForceTableCommand[3] = MaxForceCoilAddressCount;
                            if (asCommunication.Send4243Func(SlaveID, readForceTableCommand, out result))
                            {
                                // The counters advance only after a successful send; the
                                // sub-action stays ReadForceBitTable so the next pass continues
                                // from the new address.
                                this.currentReadAmountDevice += MaxForceCoilAddressCount;
                                this.currentStartAddress += MaxForceCoilAddressCount;

                                // AddForceRegisterInfoDictionary parses this reply into
                                // ForceTableDictionary using the number of devices that were
                                // requested.
                                AddForceRegisterInfoDictionary(MaxForceCoilAddressCount, result, ref this.ForceTableDictionary);
                                this.CurrentSubAct = SubAction.ReadForceBitTable;
                            }
                            else
                            {
                                this.responseBlock = BitConverter.ToString(result);
                                this.exceptionCode = this.responseBlock.Length > 3 ? this.responseBlock.Substring(3) : "";
                                this.CurrentSubAct = SubAction.Failure;
                            }

                        }
                        else
                        {
                            byte[] startAddressArray = BitConverter.GetBytes(this.currentStartAddress);
                            if (BitConverter.IsLittleEndian)
                            {
                                Array.Reverse(startAddressArray);
                            }
                            Array.Copy(startAddressArray, 2, readForceTableCommand, 0, 2);

                            // The final count is encoded like the address, as the last two bytes
                            // of the big-endian int: 20 becomes 00 14.
                            byte[] readAmountArray = BitConverter.GetBytes(this.restReadAmountDevice);
                            if (BitConverter.IsLittleEndian)
                            {
                                Array.Reverse(readAmountArray);
                            }
                            Array.Copy(readAmountArray, 2, readForceTableCommand, 2, 2);


                            if (asCommunication.Send4243Func(SlaveID, readForceTableCommand, out result))
                            {
                                AddForceRegisterInfoDictionary(this.restReadAmountDevice, result, ref this.ForceTableDictionary);
                                // The last piece leads straight to Success with no further pass.
                                this.CurrentSubAct = SubAction.Success;
                            }
                            else
                            {
                                this.responseBlock = BitConverter.ToString(result);
                                this.exceptionCode = this.responseBlock.Length > 3 ? this.responseBlock.Substring(3) : "";

                                this.CurrentSubAct = SubAction.Failure;
                            }

                        }


                    }
                    RunSubAction();

                    break;
                case SubAction.Success:
                    // Success and Failure reset the read counters to zero so the next table read
                    // starts at address 0; Sub_NoAction and default leave them as they are.
                    this.currentReadAmountDevice = 0;
                    this.currentStartAddress = 0;
                    this.FinishMonitoringForceTable = true;
                    // Only Success and Sub_NoAction call FinishForceBitTableRegister, while
                    // FinishMonitoringForceTable is set true in every terminal state.
                    this.FinishForceBitTableRegister();
                    InvokeAsyncOnFinishEvent(this.OnFinishForceCoilTableEvent, "", ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    this.currentReadAmountDevice = 0;
                    this.currentStartAddress = 0;
                    this.FinishMonitoringForceTable = true;
                    // On failure, exceptionCode holds the reply's hex text minus its first byte.
                    InvokeAsyncOnFinishEvent(this.OnFinishForceCoilTableEvent, exceptionCode, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case SubAction.Sub_NoAction:
                    this.FinishMonitoringForceTable = true;
                    this.FinishForceBitTableRegister();
                    InvokeAsyncOnFinishEvent(this.OnFinishForceCoilTableEvent, "", ResultStatus.Unknown);
                    CheckMainAction();
                    break;
                default:
                    this.FinishMonitoringForceTable = true;
                    InvokeAsyncOnFinishEvent(this.OnFinishForceCoilTableEvent, "", ResultStatus.Unknown);
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Produces a rising edge on RisingTriggerRegisterName by writing 0x00 and then 0x01 with
        /// two 4203 requests. There is no Sub_Initial case, so a run has to begin in PullLow;
        /// Sub_Initial and other unlisted states fall to default, which calls CheckMainAction
        /// without raising a finish event.
        /// </summary>
        private void dispatch_ControllerRegisterRisingTriggerProcess()
        {
            switch (this.CurrentSubAct)
            {
                case SubAction.PullLow:
                    {
                        String regRawDataCatch = "";

                        // The request text is "name,1,0x00;", e.g. "M10,1,0x00;" for a register
                        // named M10.
                        regRawDataCatch = RisingTriggerRegisterName + ",1" + "," + "0x00" + ";";

                        byte[] rawData1 = System.Text.Encoding.Default.GetBytes(regRawDataCatch);
                        byte[] result;
                        if (asCommunication.Send4203Func(SlaveID, rawData1, out result))
                        {
                            // The high write is attempted only after the low write succeeded, so a
                            // failed low write is never followed by a high write.
                            CurrentSubAct = SubAction.PullHigh;
                        }
                        else
                        {
                            // Either write failing reports the text 0200.0007 through
                            // CommunicationMsg, the same code used for communication failure
                            // elsewhere.
                            CommunicationMsg = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    RunSubAction();
                    break;
                case SubAction.PullHigh:
                    {
                        String regRawDataCatch = "";

                        regRawDataCatch = RisingTriggerRegisterName + ",1" + "," + "0x01" + ";";

                        byte[] rawData1 = System.Text.Encoding.Default.GetBytes(regRawDataCatch);
                        byte[] result;
                        if (asCommunication.Send4203Func(SlaveID, rawData1, out result))
                        {
                            // On success the message passed to the finish event is "Trigger
                            // success".
                            CommunicationMsg = "Trigger success";
                            CurrentSubAct = SubAction.Sub_NoAction;
                        }
                        else
                        {
                            CommunicationMsg = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    RunSubAction();
                    break;
                case SubAction.Sub_NoAction:
                    InvokeAsyncOnFinishEvent(this.OnFinishRegisterRisingTriggerEvent, CommunicationMsg, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(this.OnFinishRegisterRisingTriggerEvent, CommunicationMsg, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }


        /// <summary>
        /// Mirrors the rising trigger for FallingTriggerRegisterName by writing 0x01 and then 0x00,
        /// so a run has to start at PullHigh. As there, unlisted states end with CheckMainAction
        /// and raise no finish event.
        /// </summary>
        private void dispatch_ControllerRegisterFallingTriggerProcess()
        {
            switch (this.CurrentSubAct)
            {
                case SubAction.PullHigh:
                    {
                        String regRawDataCatch = "";

                        // The request text is "name,1,0x01;", and the second step sends
                        // "name,1,0x00;".
                        regRawDataCatch = FallingTriggerRegisterName + ",1" + "," + "0x01" + ";";

                        byte[] rawData1 = System.Text.Encoding.Default.GetBytes(regRawDataCatch);
                        byte[] result;
                        if (asCommunication.Send4203Func(SlaveID, rawData1, out result))
                        {
                            CurrentSubAct = SubAction.PullLow;
                        }
                        else
                        {
                            CommunicationMsg = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    RunSubAction();
                    break;
                case SubAction.PullLow:
                    {
                        String regRawDataCatch = "";

                        regRawDataCatch = FallingTriggerRegisterName + ",1" + "," + "0x00" + ";";

                        byte[] rawData1 = System.Text.Encoding.Default.GetBytes(regRawDataCatch);
                        byte[] result;
                        if (asCommunication.Send4203Func(SlaveID, rawData1, out result))
                        {
                            CommunicationMsg = "Trigger success";
                            CurrentSubAct = SubAction.Sub_NoAction;
                        }
                        else
                        {

                            CommunicationMsg = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    RunSubAction();
                    break;
                case SubAction.Sub_NoAction:
                    InvokeAsyncOnFinishEvent(this.OnFinishRegisterFallingTriggerEvent, CommunicationMsg, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(this.OnFinishRegisterFallingTriggerEvent, CommunicationMsg, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        #endregion

        #region StartDebug, StopDebug
        /// <summary>
        /// Enters debug mode in three requests: a 4229 lock query, a 4228 request for a download
        /// code, then a 4215 start request carrying that code. Each step picks a named outcome
        /// state, and every outcome except default raises OnFinishStartDebugEvent with its own
        /// code.
        /// </summary>
        private void dispatch_StartDebug()
        {
            switch (this.CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.GetLockStatus;
                    RunSubAction();
                    break;
                case SubAction.GetLockStatus:
                    // SystemData.InitialDeviceInfo runs before every lock query.
                    SystemData.InitialDeviceInfo();
                    byte[] result;
                    // A failed send is CommunicationFail (0200.0007), and a successful send with a
                    // null result is NoResposneData (0200.0019). Otherwise the decision uses
                    // SystemData.PasswdLock and PLCIDLock, not the result bytes.
                    if(!asCommunication.Send4229Func(SlaveID, out result))
                    {
                        CurrentSubAct = SubAction.CommunicationFail;
                    }
                    else if (null == result)
                    {
                        CurrentSubAct = SubAction.NoResposneData;
                    }
                    // PasswdLock : 0 unlock, 1 partial unlock, 2 lock.
                    // PLCIDLock : 0 unlock(protection ID), 1 unlock(clear ID), 2 lock.
                    else if (0 == SystemData.PasswdLock && 0 == SystemData.PLCIDLock)
                    {
                        // Only when both fields are 0 does the run continue; a value of 1 in
                        // either still leads to HasLocked and 0200.0011.
                        CurrentSubAct = SubAction.GetDownloadCode;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.HasLocked;
                    }
                    RunSubAction();
                    break;
                case SubAction.GetDownloadCode:
                    byte[] result2;
                    // The payload 00 00 requests a download code; ReleaseDownloadCode in
                    // dispatch_StopDebug later sends 00 01 plus the code.
                    byte[] cmd = new byte[2];
                    cmd[0] = 0x00;
                    cmd[1] = 0x00;

                    if (!asCommunication.Send4228Func(SlaveID, cmd, out result2))
                    {   // As-series not support PC CCLink.
                        // A failed send whose reply bytes 1-4 are C2 28 82 07 becomes
                        // AccessCodeHasBeenTaken (0201.0001); any other failed send becomes
                        // CommunicationFail.
                        if (result2[1] == 0xC2 && result2[2] == 0x28 && result2[3] == 0x82 && result2[4] == 0x07)
                        {
                            CurrentSubAct = SubAction.AccessCodeHasBeenTaken;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.CommunicationFail;
                        }
                    }
                    else if (null == result2)
                    {
                        CurrentSubAct = SubAction.NoResposneData;
                    }
                    else if (null != result2 && result2.Length > 2 && result2[1] == 0x42 && result2[2] == 0x28)
                    {
                        System.IO.BinaryReader reader = new System.IO.BinaryReader(new System.IO.MemoryStream(result2));
                        reader.ReadBytes(5); // Skip {CMD=0c HEAD=42 LEN=00 X=00}

                        // The two bytes after the 5-byte header are stored in DownLoadCode and
                        // reused by the start, stop, release and breakpoint commands.
                        DownLoadCode[0] = reader.ReadByte();
                        DownLoadCode[1] = reader.ReadByte();

                        CurrentSubAct = SubAction.StartDebugMode;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.InvalidResponse;
                    }
                    RunSubAction();
                    break;

                // Step3 : Start debug
                case SubAction.StartDebugMode:

                    byte[] result4;
                    // The 4215 payload begins with the download code, followed by two bytes that
                    // depend on the request: 00 00 here, 00 06 to stop debugging and 00 04 for
                    // breakpoints.
                    byte[] ccLnk = new byte[] { DownLoadCode[0], DownLoadCode[1], 0x00, 0x00 };// low
                    if (!asCommunication.Send4215Func(SlaveID, ccLnk, out result4))
                    {
                        CurrentSubAct = SubAction.CommunicationFail;
                    }
                    else if (null == result4)
                    {
                        CurrentSubAct = SubAction.NoResposneData;
                    }
                    else if (null != result4 && result4.Length > 2 && result4[1] == 0x42 && result4[2] == 0x15)
                    {
                        CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    else if (null != result4 && result4.Length > 2 && result4[1] == 0xC2 && result4[2] == 0x15)
                    {
                        exceptionCode = GetExceptionInfo(ref result4);
                        CurrentSubAct = SubAction.Exception;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.InvalidResponse;
                    }
                    RunSubAction();
                    break;
                case SubAction.Sub_NoAction:
                    InvokeAsyncOnFinishEvent(this.OnFinishStartDebugEvent, "", ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.HasLocked :
                    InvokeAsyncOnFinishEvent(this.OnFinishStartDebugEvent, "0200.0011", ResultStatus.Failure); // 0200.0011: Device is password-locked. Please input password in Controller.
                    CheckMainAction();
                    break;
                case SubAction.Exception:
                    InvokeAsyncOnFinishEvent(this.OnFinishStartDebugEvent, exceptionCode, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case SubAction.InvalidResponse:
                    InvokeAsyncOnFinishEvent(this.OnFinishStartDebugEvent, "0200.0012", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case SubAction.CommunicationFail:
                    InvokeAsyncOnFinishEvent(this.OnFinishStartDebugEvent, "0200.0007", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case SubAction.AccessCodeHasBeenTaken:  
                    InvokeAsyncOnFinishEvent(this.OnFinishStartDebugEvent, "0201.0001", ResultStatus.Failure); // As-series not support PC CCLink
                    CheckMainAction();
                    break;
                case SubAction.NoResposneData:
                    InvokeAsyncOnFinishEvent(this.OnFinishStartDebugEvent, "0200.0019", ResultStatus.Failure);  // "0200.0019: There is no response of controller for download RUN mode."
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Leaves debug mode with a 4215 stop request carrying the stored download code, then a
        /// 4228 request that releases the code. It has no Sub_Initial case, so a run must start at
        /// StopDebug; every outcome, including default, first calls
        /// ResetFlagHasTriggeredStopContinueRun.
        /// </summary>
        private void dispatch_StopDebug() 
        {
            switch (this.CurrentSubAct)
            {
                // Step4 : Stop debug
                case SubAction.StopDebug:
                    // Logs the flag's value before a terminal state resets it.
                    LogService.Debug("dispatch_StopDebug - StopDebug, HasTriggeredStopContinueRun: " + HasTriggeredStopContinueRun.ToString());
                    byte[] result3;
                    byte[] ccLnk = new byte[] { DownLoadCode[0], DownLoadCode[1], 0x00, 0x06 };// low
                    if (!asCommunication.Send4215Func(SlaveID, ccLnk, out result3))
                    {
                        CurrentSubAct = SubAction.CommunicationFail;
                    }
                    else if (null == result3)
                    {
                        CurrentSubAct = SubAction.NoResposneData;
                    }
                    else if (null != result3 && result3.Length > 2 && result3[1] == 0x42 && result3[2] == 0x15)
                    {
                        // The code is released only after the stop request is accepted; an
                        // exception or invalid reply skips the release.
                        CurrentSubAct = SubAction.ReleaseDownloadCode;
                    }
                    else if (null != result3 && result3.Length > 2 && result3[1] == 0xC2 && result3[2] == 0x15)
                    {
                        exceptionCode = GetExceptionInfo(ref result3);
                        CurrentSubAct = SubAction.Exception;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.InvalidResponse;
                    }
                    RunSubAction();
                    break;
                // Step5 : Cleanup debug data
                case SubAction.ReleaseDownloadCode:
                    byte[] result4;
                    // The release payload is 00 01 followed by the two download-code bytes; a code
                    // of 12 34 gives 00 01 12 34.
                    byte[] cmd = new byte[4];
                    cmd[0] = 0x00;
                    cmd[1] = 0x01;
                    cmd[2] = DownLoadCode[0];
                    cmd[3] = DownLoadCode[1];
                    if (!asCommunication.Send4228Func(SlaveID, cmd,out result4))
                    {
                        CurrentSubAct = SubAction.CommunicationFail;
                    }
                    else if (result4 == null)
                    {
                        CurrentSubAct = SubAction.NoResposneData;
                    }
                    else if (result4 != null && result4.Length > 2)
                    {
                        CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.InvalidResponse;
                    }
                    RunSubAction();
                    break;
                
                case SubAction.Sub_NoAction:
                    ResetFlagHasTriggeredStopContinueRun();
                    InvokeAsyncOnFinishEvent(this.OnFinishStopDebugEvent, "", ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Exception:
                    ResetFlagHasTriggeredStopContinueRun();
                    InvokeAsyncOnFinishEvent(this.OnFinishStopDebugEvent, exceptionCode, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case SubAction.InvalidResponse:
                    ResetFlagHasTriggeredStopContinueRun();
                    InvokeAsyncOnFinishEvent(this.OnFinishStopDebugEvent, "0200.0012", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case SubAction.CommunicationFail :
                    ResetFlagHasTriggeredStopContinueRun();
                    InvokeAsyncOnFinishEvent(this.OnFinishStartDebugEvent, "0200.0007", ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case SubAction.NoResposneData:
                    ResetFlagHasTriggeredStopContinueRun();
                    InvokeAsyncOnFinishEvent(this.OnFinishStartDebugEvent, "0200.0019", ResultStatus.Failure);  // "0200.0019: There is no response of controller for download RUN mode."
                    CheckMainAction();
                    break;
                default:
                    ResetFlagHasTriggeredStopContinueRun();
                    CheckMainAction();
                    break;
            }
        }

        #endregion

        #region SetRstBreakPoint

        /// <summary>
        /// Records a breakpoint request without sending anything. The step goes into
        /// debugInfo.StepNumber, set picks add (true) or delete (false), and SetRstBreakPoint
        /// becomes true until a terminal state of dispatch_SetRstBreakPoint clears it.
        /// </summary>
        private void SetRstBreakpoint(bool set, uint step)
        {
            SetRstBreakPoint = true;
            this.debugInfo.StepNumber = step;
            AddBreakpoint = set;
        }


        private void dispatch_SetRstBreakPoint()
        {
            // The finish event is chosen once from AddBreakpoint, so Sub_NoAction, Exception and
            // InvalidResponse report to whichever of the add or delete events matches the request.
            Action<string, ResultStatus> act = (this.AddBreakpoint) ? OnFinishAddBreakpointEvent : OnFinishDeleteBreakpointEvent;
            switch (this.CurrentSubAct)
            {
                case SubAction.SetRstBreakpoint:
                    byte[] result;
                    // The ten-byte 4215 payload holds the download code (bytes 0-1), 00 04 (2-3),
                    // 00 (4), then 01 to add or 00 to delete (5), then the four step-number bytes
                    // (6-9).
                    byte[] cmd = new byte[10];
                    cmd[0] = DownLoadCode[0];
                    cmd[1] = DownLoadCode[1];
                    cmd[2] = 0x00;
                    cmd[3] = 0x04;
                    cmd[4] = 0x00;
                    if (AddBreakpoint)
                    {
                        cmd[5] = 0x01;
                    }
                    else
                    {
                        cmd[5] = 0x00;
                    }

                    bool littleEndian = BitConverter.IsLittleEndian;
                    int dataLen = 4;
                    int dataPos = 6;

                    // Copies the first four bytes of the step number, converted with the machine's
                    // byte-order flag, into positions 6-9.
                    Array.Copy(CommProcessUtilies.ToByteArray(debugInfo.StepNumber, littleEndian), 0, cmd, dataPos, dataLen);

                    if (!asCommunication.Send4215Func(SlaveID, cmd, out result))
                    {
                        CurrentSubAct = SubAction.CommunicationFail;
                    }
                    else if (null == result)
                    {
                        CurrentSubAct = SubAction.NoResposneData;
                    }
                    else if (null != result && result.Length > 2 && result[1] == 0x42 && result[2] == 0x15)
                    {
                        CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    else if (null != result && result.Length > 2 && result[1] == 0xC2 && result[2] == 0x15)
                    {
                        exceptionCode = GetExceptionInfo(ref result);
                        CurrentSubAct = SubAction.Exception;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.InvalidResponse;
                    }
                    RunSubAction();
                    break;
                case SubAction.Sub_NoAction:
                    // Success reports the step number as text, so step 120 gives "120".
                    InvokeAsyncOnFinishEvent(act, this.debugInfo.StepNumber.ToString(), ResultStatus.Success);
                    // Every terminal state clears SetRstBreakPoint after raising its event.
                    this.SetRstBreakPoint = false;
                    CheckMainAction();
                    break;
                case SubAction.Exception:
                    InvokeAsyncOnFinishEvent(act, exceptionCode, ResultStatus.Failure);
                    this.SetRstBreakPoint = false;
                    CheckMainAction();
                    break;
                case SubAction.InvalidResponse:
                    InvokeAsyncOnFinishEvent(act, "0200.0012", ResultStatus.Failure);
                    this.SetRstBreakPoint = false;
                    CheckMainAction();
                    break;
                case SubAction.CommunicationFail:
                    InvokeAsyncOnFinishEvent(this.OnFinishStartDebugEvent, "0200.0007", ResultStatus.Failure);
                    this.SetRstBreakPoint = false;
                    CheckMainAction();
                    break;
                case SubAction.NoResposneData:
                    InvokeAsyncOnFinishEvent(this.OnFinishStartDebugEvent, "0200.0019", ResultStatus.Failure);  // "0200.0019: There is no response of controller for download RUN mode."
                    this.SetRstBreakPoint = false;
                    CheckMainAction();
                    break;
                default:
                    this.SetRstBreakPoint = false;
                    CheckMainAction();
                    break;
            }   
        }
        
        #endregion

        /// <summary>
        /// Maps an exception reply to a message code using bytes 3 and 4. 72 03 gives 0200.0013, 81
        /// 0D gives 0200.0014, 81 0F gives 0200.0015 and 81 10 gives 0200.0016; any other pair
        /// gives "e". The array is only read.
        /// </summary>
        String GetExceptionInfo(ref byte[] result)
        {
            String info;
            if (result[3] == 0x72 && result[4] == 0x03)
            {
                info = "0200.0013";
            }
            else if (result[3] == 0x81 && result[4] == 0x0D)
            {
                info = "0200.0014";
            }
            else if (result[3] == 0x81 && result[4] == 0x0F)
            {
                info = "0200.0015";
            }
            else if (result[3] == 0x81 && result[4] == 0x10)
            {
                info = "0200.0016";
            }
            else
            {
                info = "e";
            }

            return info;
        }
    }

}
