/*
 * Runs the download of data exchange tables to a controller as a step machine: each call to
 * dispatch_ControllerDownloadDataExchangeTableProcess handles the step in CurrentSubAct, picks the
 * next step and hands it to RunSubAction, or ends at a terminal step that reports and calls
 * CheckMainAction. The controller is first checked by CPU module serial number and PLC label. Then
 * the entries of asDataExTableInfo.DataExTableInfoList are processed one at a time, with
 * CurListIndex as the cursor. EtherNet entries first read a version type and verify code and may
 * be skipped. All other entries, and EtherNet entries that are not skipped, get an access code,
 * have their packets written, then get a write-finish. getPLCAccessCodeResponse carries the access
 * code from GetPLCAccessCode to both write steps, and progress counts every packet written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using PelreLin.DranoVel.Communication.Tunnel.AS;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;


namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    public partial class ASCommProcessMgr : AHProtocol_ProcessMgr
    {
        #region Method
        /// <summary>
        /// Handles one step per call. Every non-terminal branch sets CurrentSubAct and calls
        /// RunSubAction. Success, the abort branches of Failure and Sub_NoAction, and default end
        /// with CheckMainAction instead.
        /// </summary>
        private void dispatch_ControllerDownloadDataExchangeTableProcess()
        {
            // Records the name of the step about to run, before any branch acts on it.
            ErrorProcessor.Record(CurrentSubAct.ToString());

            switch (CurrentSubAct)
            {
                // The first step does no checks and goes straight to reading system data from the
                // controller.
                case SubAction.Sub_Initial:

                    CurrentSubAct = SubAction.SysDataRead;
                    RunSubAction();

                    break;

                case SubAction.SysDataRead:

                    // TryParseSystemInformation fills the asSystemInformation field. The
                    // controller's CPU module serial must equal the configured SerialNumber. A
                    // mismatch or a parse failure both go to Failure, which at this point has no
                    // entry marked IsAlreadyUsed at CurListIndex and so aborts the whole download.
                    if (this.TryParseSystemInformation(out this.asSystemInformation))
                    {
                        ushort ModuleSerialNo = this.processManagerConfiguration.SerialNumber;

                        if (this.asSystemInformation.CPUModuleSerialNo == ModuleSerialNo)
                        {
                            CurrentSubAct = SubAction.ASK_PLC_LABEL;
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

                    RunSubAction();

                    break;

                case SubAction.ASK_PLC_LABEL:

                    string oldLabel;

                    // The label read from the PLC is compared with the one supplied by
                    // GetCurrentDeviceLabelNameEvent, using ordinal string.Equals. If no handler
                    // is attached, newLabel is null, Equals returns false, and the flow goes to
                    // the label-mismatch step rather than failing.
                    if (this.TryParsePlcLabelName(out oldLabel))
                    {
                        string newLabel = GetCurrentDeviceLabelNameEvent?.Invoke();

                        if (oldLabel.Equals(newLabel))
                        {
                            CurrentSubAct = SubAction.PrepareDownloadDataEx;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.DiffLabelNameAction;
                        }
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }

                    RunSubAction();

                    break;

                case SubAction.DiffLabelNameAction:

                    // The handler is asked how to treat a label mismatch, with NoAction passed in.
                    // A result of Continue, or null when no handler is attached, proceeds with the
                    // download. Any other UserAction goes to Failure.
                    UserAction? ret = OnDiffLabelNameEvent?.Invoke(UserAction.NoAction);
                    if (ret == UserAction.Continue || ret == null)
                    {
                        CurrentSubAct = SubAction.PrepareDownloadDataEx;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }

                    RunSubAction();

                    break;

                case SubAction.PrepareDownloadDataEx:

                    // A null list gives a null Count, and null > 0 is false, so both a null and an
                    // empty list go to Sub_NoAction. That step then reports a finish with
                    // ResultStatus.None.
                    if (this.asDataExTableInfo.DataExTableInfoList?.Count > 0)
                    {
                        int curIndex = this.asDataExTableInfo.CurListIndex;
                        // When the cursor has run past the last entry, the flow goes to Failure.
                        // Because no entry exists at that index, Failure takes its abort branch
                        // and ends the run.
                        if (this.asDataExTableInfo.DataExTableInfoList?.Count <= curIndex)
                        {
                            CurrentSubAct = SubAction.Failure;
                            RunSubAction();
                            return;
                        }
                        // The entry is marked used before any work on it. Failure and Sub_NoAction
                        // use this mark to tell a per-entry outcome, where they move to the next
                        // entry, from a case where they end the whole run.
                        this.asDataExTableInfo.DataExTableInfoList[curIndex].IsAlreadyUsed = true;

                        // DLM and CANopen entries go directly to the access-code and write steps.
                        // EtherNet entries first have SetIOConnHeader applied to their DataList
                        // and then go through the version and verify-code checks. Any other
                        // fieldbus goes to Failure, which marks this entry failed and moves on to
                        // the next one.
                        switch (this.asDataExTableInfo.DataExTableInfoList[curIndex].Fieldbus)
                        {
                            case DataExTableInfo.FieldbusType.DLM:
                                var cardInfo = this.asDataExTableInfo.DataExTableInfoList[curIndex].FunCard;

                                CurrentSubAct = SubAction.GetPLCAccessCode;

                                break;

                            case DataExTableInfo.FieldbusType.CANopen:
                                cardInfo = this.asDataExTableInfo.DataExTableInfoList[curIndex].FunCard;

                                CurrentSubAct = SubAction.GetPLCAccessCode;

                                break;

                            case DataExTableInfo.FieldbusType.EtherNet:
                                var data = (this.asDataExTableInfo.DataExTableInfoList[curIndex].DataExInfo as DataExTableInfo.EIPInfo).DataList;
                                (this.asDataExTableInfo.DataExTableInfoList[curIndex].DataExInfo as DataExTableInfo.EIPInfo).DataList = this.asDataExTableInfo.SetIOConnHeader(data);
                                CurrentSubAct = SubAction.GetVersionType;

                                break;

                            default:

                                CurrentSubAct = SubAction.Failure;

                                break;
                        }
                    }
                    else
                    {
                        this.CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    RunSubAction();

                    break;

                case SubAction.GetVersionType:
                    {
                        // Repeats the bounds check on the cursor. Only EtherNet entries are
                        // expected here, so any other fieldbus fails the entry.
                        int curIndex = this.asDataExTableInfo.CurListIndex;
                        if (this.asDataExTableInfo.DataExTableInfoList?.Count <= curIndex)
                        {
                            CurrentSubAct = SubAction.Failure;
                            RunSubAction();
                            return;
                        }
                        if (this.asDataExTableInfo.DataExTableInfoList[curIndex].Fieldbus == DataExTableInfo.FieldbusType.EtherNet)
                        {
                            ParameterReadRequest request = new ParameterReadRequest();
                            // Reads 4 words from parameter area 0x600, starting at word 0, via
                            // Send4221Func. The data part of the unpacked response (Item2) becomes
                            // the entry's IOTableVersionType. A failed send goes to Failure.
                            request.parameterAreaCode = 0x600;
                            request.beginningWord = 0x0000;
                            request.noOfWords = 4;
                            byte[] requestByteArray = CommProcessUtilies.ToByteArray(request, BitConverter.IsLittleEndian);
                            if (this.asCommunication.Send4221Func(this.SlaveID, requestByteArray, out byte[] dataRead))
                            {
                                ParameterReadResponse response = new ParameterReadResponse();
                                var unpackResult = response.UnpackData(dataRead);
                                byte[] VersionRecord = unpackResult.Item2;
                                (this.asDataExTableInfo.DataExTableInfoList[curIndex].DataExInfo as DataExTableInfo.EIPInfo).SetIOTableVersionType(VersionRecord);

                                CurrentSubAct = SubAction.GetVerifyCode;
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

                        RunSubAction();
                    }
                    break;
                case SubAction.GetVerifyCode:
                    {
                        int curIndex = this.asDataExTableInfo.CurListIndex;
                        if (this.asDataExTableInfo.DataExTableInfoList?.Count <= curIndex)
                        {
                            CurrentSubAct = SubAction.Failure;
                            RunSubAction();
                            return;
                        }
                        if (this.asDataExTableInfo.DataExTableInfoList[curIndex].Fieldbus == DataExTableInfo.FieldbusType.EtherNet)
                        {
                            var eip = this.asDataExTableInfo.DataExTableInfoList[curIndex].DataExInfo as DataExTableInfo.EIPInfo;

                            ushort wordSize;
                            // The number of words to read is two per connection. It uses maxConn
                            // from the version type, and falls back to eip.MaxIOConnections when
                            // maxConn is 0. Example: maxConn 8 gives 16 words read from area
                            // 0x610; maxConn 0 with MaxIOConnections 4 gives 8 words.
                            if (eip.IOTableVersionType.maxConn == 0)
                            {
                                wordSize = (ushort)(eip.MaxIOConnections * 2);
                            }
                            else
                            {
                                wordSize = (ushort)(eip.IOTableVersionType.maxConn * 2);
                            }
                            ParameterReadRequest request = new ParameterReadRequest();
                            request.parameterAreaCode = 0x610;
                            request.beginningWord = 0x0000;
                            request.noOfWords = wordSize;
                            byte[] requestByteArray = CommProcessUtilies.ToByteArray(request, BitConverter.IsLittleEndian);
                            if (this.asCommunication.Send4221Func(this.SlaveID, requestByteArray, out byte[] dataRead))
                            {
                                ParameterReadResponse response = new ParameterReadResponse();
                                var unpackResult = response.UnpackData(dataRead);
                                byte[] verifyData = unpackResult.Item2;
                                eip.SetIOTableVerifyCode(verifyData);

                                // When IsDiffVerifyCode reports a difference, DataList is rebuilt
                                // by InitialFwBlock from the verify code just read, and the entry
                                // goes on to be written. Otherwise the entry counts as already
                                // matching: it is marked Success and skipped without getting an
                                // access code or writing anything.
                                if (this.asDataExTableInfo.IsDiffVerifyCode(this.asDataExTableInfo.DataExTableInfoList[curIndex]))
                                {
                                    var d = eip.DataList;
                                    var verifycode = eip.VerifyCodeRecord;
                                    eip.DataList = this.asDataExTableInfo.InitialFwBlock(verifycode, d);

                                    CurrentSubAct = SubAction.GetPLCAccessCode;
                                }
                                else
                                {
                                    this.asDataExTableInfo.DataExTableInfoList[curIndex].ResultStatus = ResultStatus.Success;
                                    // The cursor is advanced. Success is reached only after the
                                    // last entry; otherwise the next entry is prepared.
                                    this.asDataExTableInfo.CurListIndex++;
                                    if (this.asDataExTableInfo.CurListIndex >= this.asDataExTableInfo.DataExTableInfoList.Count)
                                    {
                                        CurrentSubAct = SubAction.Success;
                                    }
                                    else
                                    {
                                        this.CurrentSubAct = SubAction.PrepareDownloadDataEx;
                                    }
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

                        RunSubAction();
                    }

                    break;

                case SubAction.GetPLCAccessCode:

                    // Requests an access code with actType 0 via Send4228Func. The converted
                    // response is kept in getPLCAccessCodeResponse, which WriteParameter and
                    // WriteParameterFinish both read, so this step must run before them for each
                    // entry.
                    GetPLCAccessCodeRequest getPLCAccessCodeRequest = new GetPLCAccessCodeRequest();
                    getPLCAccessCodeRequest.actType = 0x00;
                    bool isLittleEndian = BitConverter.IsLittleEndian;
                    byte[] getPLCAccessCodeData = CommProcessUtilies.ToByteArray(getPLCAccessCodeRequest, isLittleEndian);
                    if (this.asCommunication.Send4228Func(this.SlaveID, getPLCAccessCodeData, out byte[] getAccessCodeRes))
                    {
                        this.getPLCAccessCodeResponse = new GetPLCAccessCodeResponse();
                        this.getPLCAccessCodeResponse = CommProcessUtilies.ToStructure<GetPLCAccessCodeResponse>(getAccessCodeRes, isLittleEndian);
                        CurrentSubAct = SubAction.WriteParameter;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }

                    RunSubAction();

                    break;

                case SubAction.WriteParameter:
                    {
                        byte[] writeParameterRes;

                        List<List<byte[]>> readyToSendPackets = null;
                        ushort parameterAreaCode = 0x00;
                        uint startAddress = 0x00;
                        uint i4226StartAddress = 0x00;
                        int curIndex = this.asDataExTableInfo.CurListIndex;
                        if (this.asDataExTableInfo.DataExTableInfoList?.Count <= curIndex)
                        {
                            CurrentSubAct = SubAction.Failure;
                            RunSubAction();
                            return;
                        }

                        DataExTableInfo deTable = this.asDataExTableInfo.DataExTableInfoList[curIndex];


                        // GetDataExInfo returns groups of packets together with the target
                        // parameter area and a start address. The start address is kept in
                        // i4226StartAddress because startAddress is overwritten for each group
                        // below.
                        this.asDataExTableInfo.GetDataExInfo(deTable, out readyToSendPackets, out parameterAreaCode, out startAddress);
                        i4226StartAddress = startAddress;

                        for (int i = 0; i < readyToSendPackets.Count; i++)
                        {
                            // offset counts bytes already written within the current group. It
                            // resets to zero for every group.
                            int offset = 0x0000;
                            List<byte[]> oneFinalPacket = readyToSendPackets[i];

                            // For EtherNet, the original start address acts as a stride between
                            // groups. Example: with 0x40, groups 0, 1 and 2 start at 0, 0x40 and
                            // 0x80. For other fieldbuses, startAddress keeps the value from
                            // GetDataExInfo for every group.
                            if (this.asDataExTableInfo.DataExTableInfoList[curIndex].Fieldbus == DataExTableInfo.FieldbusType.EtherNet)
                            {
                                startAddress = (uint)(i * i4226StartAddress);
                            }

                            foreach (byte[] parameterData in oneFinalPacket)
                            {
                                // CPU or NIO targets use a parameter write carrying the access
                                // code, sent with Send4222Func. Other targets use an I/O module
                                // data write addressed by rack and slot, sent with Send4253Func,
                                // with no access code.
                                if (deTable.IsCPUorNIO)
                                {
                                    ParameterWriteRequest writeParameterRequest = new ParameterWriteRequest();
                                    writeParameterRequest.accessCode = getPLCAccessCodeResponse.accessCode;
                                    writeParameterRequest.parameterAreaCode = parameterAreaCode;
                                    // Word counts are byte length divided by 2. Convert.ToUInt16
                                    // throws OverflowException if the result exceeds 65535.
                                    writeParameterRequest.noOfWords = Convert.ToUInt16((parameterData.Length) / 2);
                                    // EtherNet adds the byte offset to the start address as is,
                                    // while the other fieldbuses convert it to words. Example:
                                    // after a 64-byte packet, the next EtherNet packet starts at
                                    // start+64, and any other at start+32.
                                    if (this.asDataExTableInfo.DataExTableInfoList[curIndex].Fieldbus == DataExTableInfo.FieldbusType.EtherNet)
                                    {
                                        writeParameterRequest.beginningWord = (uint)(startAddress + offset);
                                    }
                                    else
                                    {
                                        writeParameterRequest.beginningWord = (uint)(startAddress + offset / 2);
                                    }
                                    // The serialized request header is placed in front of the raw
                                    // packet bytes to form a single payload.
                                    var writeParameterData = CommProcessUtilies.ToByteArray(writeParameterRequest, BitConverter.IsLittleEndian).Concat(parameterData).ToArray();

                                    if (this.asCommunication.Send4222Func(this.SlaveID, writeParameterData, out writeParameterRes))
                                    {
                                        // Each packet that is accepted advances the shared
                                        // progress counter and reports Running.
                                        InvokeSyncOnProgressEvent(OnProgressDownloadDataExchangeTableEvent, this.asDataExTableInfo.DeviceID, ProgressStatus.Running, this.progress.Increment(), this.progress.MaxValue);
                                    }
                                    else
                                    {
                                        // A rejected packet stops the remaining packets of this
                                        // entry at once. The entry was marked used, so Failure
                                        // moves on to the next entry.
                                        CurrentSubAct = SubAction.Failure;
                                        RunSubAction();

                                        return;
                                    }
                                }
                                else
                                {
                                    IOModuleDataWriteRequest writeRequest = new IOModuleDataWriteRequest();
                                    // Convert.ToByte throws OverflowException if the rack or slot
                                    // number lies outside 0 to 255. Data area 4 is fixed for these
                                    // writes.
                                    writeRequest.BID = Convert.ToByte(deTable.RackNo);
                                    writeRequest.SID = Convert.ToByte(deTable.SlotNo);
                                    writeRequest.dataArea = 4;
                                    // This address uses offset / 2 in every case, because the
                                    // EtherNet byte-offset branch above only applies to CPU or NIO
                                    // targets.
                                    writeRequest.beginningWord = (uint)(startAddress + offset / 2);
                                    writeRequest.noOfWords = Convert.ToUInt16((parameterData.Length) / 2);
                                    var writeParameterData = CommProcessUtilies.ToByteArray(writeRequest, BitConverter.IsLittleEndian).Concat(parameterData).ToArray();

                                    if (this.asCommunication.Send4253Func(this.SlaveID, writeParameterData, out writeParameterRes))
                                    {
                                        InvokeSyncOnProgressEvent(OnProgressDownloadDataExchangeTableEvent, this.asDataExTableInfo.DeviceID, ProgressStatus.Running, this.progress.Increment(), this.progress.MaxValue);
                                    }
                                    else
                                    {
                                        CurrentSubAct = SubAction.Failure;
                                        RunSubAction();

                                        return;
                                    }
                                }

                                offset += parameterData.Length;
                            }
                        }
                        // This is reached only after every packet of every group was accepted.
                        CurrentSubAct = SubAction.WriteParameterFinish;
                        RunSubAction();
                    }
                    break;

                case SubAction.WriteParameterFinish:

                    {
                        byte[] status;
                        // The write-finish uses parameter area 3 and the access code obtained in
                        // GetPLCAccessCode.
                        ushort paraAreCode = 0x0003;
                        ParameterWriteFinishRequest writeParameterFinish = new ParameterWriteFinishRequest();
                        writeParameterFinish.accessCode = getPLCAccessCodeResponse.accessCode;
                        writeParameterFinish.parameterAreaCode = paraAreCode;
                        byte[] parameterWriteFinishData = CommProcessUtilies.ToByteArray(writeParameterFinish, BitConverter.IsLittleEndian);

                        if (this.asCommunication.Send4222Func(this.SlaveID, parameterWriteFinishData, out status))
                        {
                            // The cursor is used here without a bounds check. WriteParameter
                            // checked it, and nothing changes it before this step.
                            this.asDataExTableInfo.DataExTableInfoList[this.asDataExTableInfo.CurListIndex].ResultStatus = ResultStatus.Success;
                            this.asDataExTableInfo.CurListIndex++;
                            // After the last entry the run succeeds; otherwise the next entry is
                            // prepared.
                            if (this.asDataExTableInfo.CurListIndex >= this.asDataExTableInfo.DataExTableInfoList.Count)
                            {
                                CurrentSubAct = SubAction.Success;
                            }
                            else
                            {
                                CurrentSubAct = SubAction.PrepareDownloadDataEx;
                            }
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                        }

                        RunSubAction();
                    }

                    break;
                // Progress is reported as complete at MaxValue whatever the counter had reached.
                // The finish report is Success overall even if earlier entries failed; each
                // entry's own ResultStatus in the list passed carries its outcome.
                case SubAction.Success:

                    InvokeSyncOnProgressEvent(OnProgressDownloadDataExchangeTableEvent, this.asDataExTableInfo.DeviceID, ProgressStatus.Completed, this.progress.MaxValue, this.progress.MaxValue);
                    InvokeAsyncOnFinishEvent(OnFinishDownloadDataExchangeTableEvent, this.asDataExTableInfo.DeviceID, this.asDataExTableInfo.DataExTableInfoList, ResultStatus.Success, FailureType.None);
                    CheckMainAction();

                    break;

                // The cursor always advances, even when the run ends. If the entry at the old
                // index was marked used, only that entry is marked failed and the next entry is
                // prepared. Otherwise (a check before any entry, or an index past the end) the run
                // aborts. Example with 2 entries where entry 1 fails: the cursor becomes 2,
                // Prepare finds 2 ≥ Count and goes to Failure, which then finds no entry at index
                // 2 and reports Aborted with Failure.
                case SubAction.Failure:
                    {
                        int curIndex = this.asDataExTableInfo.CurListIndex;
                        this.asDataExTableInfo.CurListIndex++;
                        if ((curIndex < this.asDataExTableInfo.DataExTableInfoList?.Count) && this.asDataExTableInfo.DataExTableInfoList[curIndex].IsAlreadyUsed)
                        {
                            this.asDataExTableInfo.DataExTableInfoList[curIndex].ResultStatus = ResultStatus.Failure;
                            CurrentSubAct = SubAction.PrepareDownloadDataEx;
                            RunSubAction();
                        }
                        else
                        {
                            // Progress is reported as Aborted at its current value, not at
                            // MaxValue.
                            InvokeSyncOnProgressEvent(OnProgressDownloadDataExchangeTableEvent, this.asDataExTableInfo.DeviceID, ProgressStatus.Aborted, this.progress.Value, this.progress.MaxValue);
                            InvokeAsyncOnFinishEvent(OnFinishDownloadDataExchangeTableEvent, this.asDataExTableInfo.DeviceID, this.asDataExTableInfo.DataExTableInfoList, ResultStatus.Failure, FailureType.None);
                            CheckMainAction();
                        }
                    }

                    break;
                // This follows the same pattern as Failure, but it marks a used entry with
                // ResultStatus.None and ends the run with ProgressStatus.None and
                // ResultStatus.None. From PrepareDownloadDataEx it is reached only for a null or
                // empty list, which leads to the final report.
                case SubAction.Sub_NoAction:
                    {
                        int curIndex = this.asDataExTableInfo.CurListIndex;
                        this.asDataExTableInfo.CurListIndex++;
                        if ((curIndex < this.asDataExTableInfo.DataExTableInfoList?.Count) && this.asDataExTableInfo.DataExTableInfoList[curIndex].IsAlreadyUsed)
                        {
                            this.asDataExTableInfo.DataExTableInfoList[curIndex].ResultStatus = ResultStatus.None;
                            CurrentSubAct = SubAction.PrepareDownloadDataEx;
                            RunSubAction();
                        }
                        else
                        {
                            InvokeSyncOnProgressEvent(OnProgressDownloadDataExchangeTableEvent, this.asDataExTableInfo.DeviceID, ProgressStatus.None, this.progress.Value, this.progress.MaxValue);
                            InvokeAsyncOnFinishEvent(OnFinishDownloadDataExchangeTableEvent, this.asDataExTableInfo.DeviceID, this.asDataExTableInfo.DataExTableInfoList, ResultStatus.None, FailureType.None);
                            CheckMainAction();
                        }
                    }
                    break;
                // Any other step ends this process through CheckMainAction without sending a
                // progress or finish report.
                default:
                    CheckMainAction();
                    break;
            }
        }
        #endregion Method
    }
}
