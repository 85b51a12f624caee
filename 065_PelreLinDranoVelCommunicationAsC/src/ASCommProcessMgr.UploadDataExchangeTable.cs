/*
 * Runs the upload of data exchange tables from a controller as a state machine. Each call handles
 * the sub-action in CurrentSubAct, picks the next one and hands on through RunSubAction, until
 * Success, Failure or Sub_NoAction ends the run with CheckMainAction. It first checks the
 * controller's CPU serial number against the configured one, then compares its label with the
 * current device label, asking through OnDiffLabelNameEvent when they differ. It then walks
 * asDataExTableInfo.DataExTableInfoList by CurListIndex, which is the state shared across passes:
 * each entry is marked used, EtherNetIP entries first read a version type and verify code, and an
 * entry that reaches ReadParameter is read chunk by chunk into its stored data. Each entry's
 * result goes in its ResultStatus, while the progress and finish events report the run as a whole.
 */
using System;
using System.Collections;
using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.Tunnel.AS;



namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    #region ASCommProcessMgr
    public partial class ASCommProcessMgr : AHProtocol_ProcessMgr
    {
        #region Processing
        /// <summary>
        /// Handles one step of the upload. Each non-terminal case ends by setting CurrentSubAct and
        /// calling RunSubAction, and Failure and Sub_NoAction do the same while entries remain, so
        /// the values left in CurrentSubAct, asSystemInformation and asDataExTableInfo are all the
        /// next step has to work from.
        /// </summary>
        private void dispatch_ControllerUploadDataExchangeTableProcess()
        {
            #region Debug
            // Records the name of each sub-action as it is handled, so the log shows the path the
            // run took through the states.
            ErrorProcessor.Record(this.CurrentSubAct.ToString());
            #endregion
            switch (this.CurrentSubAct)
            {
                // Initial
                case SubAction.Sub_Initial:
                    // A run always starts with the system data read, so no label or table work
                    // happens before the serial number check.
                    this.CurrentSubAct = SubAction.SysDataRead;
                    this.RunSubAction();
                    break;
                // Step1: SFC:CPU serial number = System data
                case SubAction.SysDataRead:
                    // The parsed system information goes into the asSystemInformation field rather
                    // than a local, so it stays on the instance after this step.
                    if (this.TryParseSystemInformation(out asSystemInformation))
                    {
                        UInt16 _cpuModuleSerialNo = this.processManagerConfiguration.SerialNumber;
                        // Only an exact match with the serial number from
                        // processManagerConfiguration lets the run go on. A mismatch or a parse
                        // failure goes to Failure, which aborts the whole upload unless the entry
                        // at CurListIndex is already marked used.
                        if (asSystemInformation.CPUModuleSerialNo == _cpuModuleSerialNo)
                        {
                            this.CurrentSubAct = SubAction.ASK_PLC_LABEL;
                        }
                        else
                        {
                            this.CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                    {
                        this.CurrentSubAct = SubAction.Failure;
                    }
                    this.RunSubAction();
                    break;
                // Step2: get device Label and compare, if different work otherwise not work.
                case SubAction.ASK_PLC_LABEL:
                    {
                        string _plcLabelName;
                        if (this.TryParsePlcLabelName(out _plcLabelName))
                        {
                            // If no handler is attached, _compareLabelName is null, Equals returns
                            // false, and the run goes to DiffLabelNameAction as if the labels
                            // differed.
                            string _compareLabelName = GetCurrentDeviceLabelNameEvent?.Invoke();
                            if (_plcLabelName.Equals(_compareLabelName))
                            {
                                // When the labels match, the prompt is skipped and the upload
                                // starts with PrepareUploadDataEx and its fieldbus dispatch.
                                this.InvokeSyncOnProgressEvent(OnProgressUploadDataExchangeTableEvent, this.asDataExTableInfo.DeviceID, ProgressStatus.Begin, this.progress.Value, this.progress.MaxValue);
                                this.CurrentSubAct = SubAction.PrepareUploadDataEx;
                            }
                            else
                            {
                                this.CurrentSubAct = SubAction.DiffLabelNameAction;
                            }
                        }
                        else
                        {
                            this.CurrentSubAct = SubAction.Failure;
                        }
                        this.RunSubAction();
                    }
                    break;
                //go to connect action.
                case SubAction.DiffLabelNameAction:
                    {
                        // The event is passed UserAction.None. A null result, whether from a
                        // missing handler or a handler returning null, is treated like Connect, so
                        // the upload goes ahead unless a handler returns some other action.
                        UserAction? ua = OnDiffLabelNameEvent?.Invoke(UserAction.None);
                        if (ua == UserAction.Connect || ua == null)
                        {
                            // The Start progress event is raised here and on the matching-label
                            // path.
                            this.InvokeSyncOnProgressEvent(OnProgressUploadDataExchangeTableEvent, this.asDataExTableInfo.DeviceID, ProgressStatus.Begin, this.progress.Value, this.progress.MaxValue);
                            this.CurrentSubAct = SubAction.PrepareUploadDataEx;
                        }
                        else
                        {
                            this.CurrentSubAct = SubAction.Failure;
                        }
                        this.RunSubAction();
                    }
                    break;
                case SubAction.PrepareUploadDataEx:
                    {
                        // The ?.Count comparisons are false when the list is null, because a
                        // lifted comparison with null yields false. So a null or empty list falls
                        // to Sub_NoAction, and a non-empty list whose CurListIndex has run past
                        // its end finishes with Success. Example: with three entries, CurListIndex
                        // 3 ends the run, while 0 to 2 pick an entry.
                        if (asDataExTableInfo.DataExTableInfoList?.Count > 0 && asDataExTableInfo.CurListIndex >= asDataExTableInfo.DataExTableInfoList.Count)
                        {
                            this.CurrentSubAct = SubAction.Success;
                        }
                        else if (asDataExTableInfo.DataExTableInfoList?.Count > 0)
                        {
                            int index = asDataExTableInfo.CurListIndex;
                            // Marking the entry used lets Failure and Sub_NoAction record a result
                            // for this entry and carry on with the next one instead of aborting
                            // the whole run.
                            asDataExTableInfo.DataExTableInfoList[index].IsAlreadyUsed = true;
                            // The fieldbus picks the path. CompoBus_S and ProfiBus go straight to
                            // ReadParameter, while EtherNetIP first reads the version type and
                            // verify code. Any other value goes to Failure, which marks this entry
                            // failed and moves on.
                            switch (asDataExTableInfo.DataExTableInfoList[index].Fieldbus)
                            {
                                case DataExTableInfo.FieldbusType.CompoBus_S:
                                    {
                                        byte funCardNo = (byte)asDataExTableInfo.DataExTableInfoList[index].FunCard;
                                        this.CurrentSubAct = SubAction.ReadParameter;
                                    }
                                    break;
                                case DataExTableInfo.FieldbusType.ProfiBus:
                                    {
                                        byte funCardNo = (byte)asDataExTableInfo.DataExTableInfoList[index].FunCard;
                                        this.CurrentSubAct = SubAction.ReadParameter;
                                    }
                                    break;
                                case DataExTableInfo.FieldbusType.EtherNetIP:
                                    {
                                        this.CurrentSubAct = SubAction.GetVersionType;
                                    }
                                    break;
                                default:
                                    this.CurrentSubAct = SubAction.Failure;
                                    break;
                            }
                        }
                        else
                        {
                            this.CurrentSubAct = SubAction.Sub_NoAction;
                        }
                        this.RunSubAction();
                    }
                    break;

                case SubAction.GetVersionType:
                    {
                        // GetVersionType and GetVerifyCode work on the entry at CurListIndex that
                        // PrepareUploadDataEx has just chosen. They recheck its fieldbus and go to
                        // Failure for anything but EtherNetIP.
                        int index = asDataExTableInfo.CurListIndex;
                        if (asDataExTableInfo.DataExTableInfoList[index].Fieldbus == DataExTableInfo.FieldbusType.EtherNetIP)
                        {
                            ParameterReadRequest parameterReadRequest = new ParameterReadRequest();
                            parameterReadRequest.parameterAreaCode = 0x0600;//Device memory                                                  
                            parameterReadRequest.beginningWord = 0x000;
                            // Reads four words from the start of the area. The unpacked payload,
                            // Item2 of the response, is handed to SetIOTableVersionType, whose
                            // maxConn GetVerifyCode then uses.
                            parameterReadRequest.noOfWords = 4;
                            byte[] receiveData;
                            bool isUseBigEndian_TransData = BitConverter.IsLittleEndian;
                            byte[] asciiData = CommProcessUtilies.ToByteArray((object)parameterReadRequest, isUseBigEndian_TransData);
                            // A failed send goes to Failure. Since PrepareUploadDataEx has marked
                            // this entry used, Failure marks it failed and continues with the next
                            // entry.
                            if (this.asCommunication.Send4221Func(this.SlaveID, asciiData, out receiveData))
                            {
                                ParameterReadResponse parameterReadResponse = new ParameterReadResponse();
                                var res = parameterReadResponse.UnpackData(receiveData);
                                var data = res.Item2;
                                (asDataExTableInfo.DataExTableInfoList[index].DataExInfo as DataExTableInfo.EIPInfo).SetIOTableVersionType(data);
                                this.CurrentSubAct = SubAction.GetVerifyCode;
                            }
                            else
                            {
                                this.CurrentSubAct = SubAction.Failure;
                            }
                        }
                        else
                        {
                            this.CurrentSubAct = SubAction.Failure;
                        }
                        this.RunSubAction();
                    }
                    break;

                case SubAction.GetVerifyCode:
                    {
                        int index = asDataExTableInfo.CurListIndex;
                        if (asDataExTableInfo.DataExTableInfoList[index].Fieldbus == DataExTableInfo.FieldbusType.EtherNetIP)
                        {
                            var eip = asDataExTableInfo.DataExTableInfoList[index].DataExInfo as DataExTableInfo.EIPInfo;
                            UInt16 wordNum;
                            // The number of words to read comes from the version type just stored.
                            // When maxConn is 0, the entry's MaxIOConnections is used as it
                            // stands; otherwise twice maxConn is used. Example: maxConn 8 gives 16
                            // words, and maxConn 0 with MaxIOConnections 32 gives 32 words.
                            if (eip.IOTableVersionType.maxConn == 0)
                            {
                                wordNum = (UInt16)eip.MaxIOConnections;
                            }
                            else
                            {
                                wordNum = (UInt16)(eip.IOTableVersionType.maxConn * 2);
                            }
                            byte[] receiveData;
                            ParameterReadRequest parameterReadRequest = new ParameterReadRequest();
                            parameterReadRequest.parameterAreaCode = 0x0610;//Device memory                                                  
                            parameterReadRequest.beginningWord = 0x000;
                            parameterReadRequest.noOfWords = wordNum;
                            bool isUseBigEndian_TransData = BitConverter.IsLittleEndian;
                            byte[] asciiData = CommProcessUtilies.ToByteArray((object)parameterReadRequest, isUseBigEndian_TransData);
                            if (this.asCommunication.Send4221Func(this.SlaveID, asciiData, out receiveData))
                            {
                                ParameterReadResponse parameterReadResponse = new ParameterReadResponse();
                                var res = parameterReadResponse.UnpackData(receiveData);
                                var data = res.Item2;
                                eip.SetIOTableVerifyCode(data);
                                // The verify code just read is stored on the entry before
                                // IsDiffVerifyCode checks it. Only when that check is true is
                                // DataList rebuilt by InitialFwBlock from VerifyCodeRecord and the
                                // old list, and the entry then read by ReadParameter. Otherwise
                                // the entry goes to Sub_NoAction, which marks it Unknown and moves
                                // on without reading it.
                                if (asDataExTableInfo.IsDiffVerifyCode(asDataExTableInfo.DataExTableInfoList[index]))
                                {
                                    var tmp = eip.DataList;
                                    var verifyCode = eip.VerifyCodeRecord;
                                    eip.DataList = asDataExTableInfo.InitialFwBlock(verifyCode, tmp);
                                    this.CurrentSubAct = SubAction.ReadParameter;
                                }
                                else
                                {
                                    this.CurrentSubAct = SubAction.Sub_NoAction;
                                }
                            }
                            else
                            {
                                this.CurrentSubAct = SubAction.Failure;
                            }
                        }
                        else
                        {
                            this.CurrentSubAct = SubAction.Failure;
                        }
                        this.RunSubAction();
                    }
                    break;

                // Done: ASK data exchange table settings
                case SubAction.ReadParameter:
                    {
                        byte[] receiveData;
                        // Payloads of every chunk of every page are joined here in read order, and
                        // only turned into an array after both loops finish.
                        IEnumerable<byte> bytes = Enumerable.Empty<byte>();
                        List<List<byte[]>> infoData = null;
                        ushort parameterAreaCode = 0;
                        uint Offset = 0;
                        uint offBase = 0;
                        //Get Index a data content
                        int index = asDataExTableInfo.CurListIndex;
                        var tmp = asDataExTableInfo.DataExTableInfoList[index];
                        // GetDataExInfo supplies the chunks to read grouped by page, along with
                        // the parameter area code and the starting offset. offBase keeps that
                        // offset for the per-page EtherNetIP addresses.
                        asDataExTableInfo.GetDataExInfo(tmp, out infoData, out parameterAreaCode, out Offset);
                        offBase = Offset;
                        for (int page = 0; page < infoData.Count; page++)
                        {
                            // tmplen counts the bytes of the chunks already read in this page and
                            // starts again at zero for each page.
                            int tmplen = 0;
                            var parameterDataList = infoData[page];
                            // For EtherNetIP each page starts at the page number times the
                            // returned offset, so page 0 starts at 0. Example: an offset of 0x40
                            // puts page 2 at 0x80. For the other fieldbuses Offset keeps the
                            // returned value for every page.
                            if (asDataExTableInfo.DataExTableInfoList[index].Fieldbus == DataExTableInfo.FieldbusType.EtherNetIP) { Offset = (uint)page * offBase; }
                            foreach (var parameterData in parameterDataList)
                            {
                                // IsCPUorNIO picks between a parameter-area read through
                                // Send4221Func and an IO module read through Send4254Func. Both
                                // paths append their payload to bytes and advance progress the
                                // same way.
                                if (tmp.IsCPUorNIO)//CPU and NIO
                                {
                                    ParameterReadRequest parameterReadRequest = new ParameterReadRequest();
                                    parameterReadRequest.parameterAreaCode = parameterAreaCode;
                                    // Each chunk's byte length is halved into a word count, so a
                                    // 20-byte chunk asks for 10 words.
                                    parameterReadRequest.noOfWords = Convert.ToUInt16(parameterData.Length / 2);
                                    // For EtherNetIP the byte count so far is added to Offset as
                                    // it is; for the others it is halved into words first.
                                    // Example: with Offset 100 and a first chunk of 20 bytes, the
                                    // second chunk starts at 120 for EtherNetIP and at 110
                                    // otherwise.
                                    if (asDataExTableInfo.DataExTableInfoList[index].Fieldbus == DataExTableInfo.FieldbusType.EtherNetIP)
                                    {
                                        parameterReadRequest.beginningWord = Offset + (uint)tmplen;
                                    }
                                    else
                                    {
                                        parameterReadRequest.beginningWord = Offset + (uint)tmplen / 2;
                                    }
                                    bool isUseBigEndian_TransData = BitConverter.IsLittleEndian;
                                    byte[] asciiData = CommProcessUtilies.ToByteArray((object)parameterReadRequest, isUseBigEndian_TransData);
                                    if (this.asCommunication.Send4221Func(this.SlaveID, asciiData, out receiveData))
                                    {
                                        // Progress advances by one for each chunk that was read
                                        // successfully, before its payload is unpacked.
                                        this.InvokeSyncOnProgressEvent(OnProgressUploadDataExchangeTableEvent, this.asDataExTableInfo.DeviceID, ProgressStatus.Running, this.progress.Increment(), this.progress.MaxValue);
                                        // deserialize or deencoding of data
                                        ParameterReadResponse parameterReadResponse = new ParameterReadResponse();
                                        var res = parameterReadResponse.UnpackData(receiveData);
                                        var data = res.Item2;
                                        bytes = bytes.Concat(data);
                                    }
                                    else
                                    {
                                        // A failed chunk stops this entry at once. Payloads
                                        // already read are dropped and never stored, and Failure
                                        // marks the entry failed and carries on with the next one.
                                        CurrentSubAct = SubAction.Failure;
                                        RunSubAction();
                                        return;
                                    }
                                }
                                else//SCM20
                                {
                                    // Request Data From IO module
                                    IOModuleDataReadRequest ioModuleDataReadRequest = new IOModuleDataReadRequest();
                                    // The entry's RackNo and SlotNo go into BID and SID. The start
                                    // address and word count follow the same halving rule as the
                                    // non-EtherNetIP parameter reads.
                                    ioModuleDataReadRequest.BID = Convert.ToByte(tmp.RackNo);
                                    ioModuleDataReadRequest.SID = Convert.ToByte(tmp.SlotNo);
                                    ioModuleDataReadRequest.dataArea = 0x04;
                                    ioModuleDataReadRequest.beginningAddress = Offset + (uint)tmplen / 2;
                                    ioModuleDataReadRequest.wordCount = Convert.ToUInt16(parameterData.Length / 2);
                                    bool isUseBigEndian_TransData = BitConverter.IsLittleEndian;
                                    byte[] asciiData = CommProcessUtilies.ToByteArray((object)ioModuleDataReadRequest, isUseBigEndian_TransData);
                                    if (asCommunication.Send4254Func(this.SlaveID, asciiData, out receiveData))
                                    {
                                        this.InvokeSyncOnProgressEvent(OnProgressUploadDataExchangeTableEvent, this.asDataExTableInfo.DeviceID, ProgressStatus.Running, this.progress.Increment(), this.progress.MaxValue);
                                        // deserialize or deencoding of data
                                        FromToResponse fromToResponse = new FromToResponse();
                                        var res = fromToResponse.UnpackData(receiveData);
                                        var data = res.Item2;
                                        bytes = bytes.Concat(data);
                                    }
                                    else
                                    {
                                        CurrentSubAct = SubAction.Failure;
                                        RunSubAction();
                                        return;
                                    }
                                }
                                tmplen += parameterData.Length;
                            }
                        }
                        // Stored data is replaced only when at least one byte was read. An entry
                        // with no chunks keeps its data but is still marked Success below.
                        if (bytes.Count() > 0)
                        {
                            byte[] transData = bytes.ToArray();
                            asDataExTableInfo.SetDataExInfo(transData, tmp);
                        }
                        this.asDataExTableInfo.DataExTableInfoList[this.asDataExTableInfo.CurListIndex].ResultStatus = ResultStatus.Success;
                        // CurListIndex moves on before the next state is chosen.
                        // PrepareUploadDataEx would also end with Success once the index is past
                        // the end.
                        this.asDataExTableInfo.CurListIndex++;
                        if (this.asDataExTableInfo.CurListIndex >= this.asDataExTableInfo.DataExTableInfoList.Count)
                        {
                            this.CurrentSubAct = SubAction.Success;
                        }
                        else
                        {
                            this.CurrentSubAct = SubAction.PrepareUploadDataEx;
                        }
                        this.RunSubAction();
                    }
                    break;
                case SubAction.Success:
                    {
                        // Progress is reported at its maximum on completion, whatever count was
                        // reached. The finish event carries the whole list, where each processed
                        // entry's ResultStatus tells Success, Failure or Unknown, and the run's
                        // own result is Success even if some entries failed.
                        this.InvokeSyncOnProgressEvent(OnProgressUploadDataExchangeTableEvent, this.asDataExTableInfo.DeviceID, ProgressStatus.Completed, this.progress.MaxValue, this.progress.MaxValue);
                        this.InvokeAsyncOnFinishEvent(OnFinishUploadDataExchangeTableEvent, asDataExTableInfo.DeviceID, asDataExTableInfo.DataExTableInfoList, ResultStatus.Success);
                        this.CheckMainAction();
                    }
                    break;
                case SubAction.Failure:
                    {
                        // The index is taken before CurListIndex is advanced, so it names the
                        // entry that failed. If that entry exists and was marked used by
                        // PrepareUploadDataEx, only that entry is marked Failure and the run goes
                        // on with the next one; otherwise the whole run is aborted.
                        var index = this.asDataExTableInfo.CurListIndex;
                        this.asDataExTableInfo.CurListIndex++;
                        if (index < this.asDataExTableInfo.DataExTableInfoList.Count && this.asDataExTableInfo.DataExTableInfoList[index].IsAlreadyUsed)
                        {
                            this.asDataExTableInfo.DataExTableInfoList[index].ResultStatus = ResultStatus.Failure;
                            this.CurrentSubAct = SubAction.PrepareUploadDataEx;
                            this.RunSubAction();
                        }
                        else
                        {
                            // An abort reports progress as Aborted at the count reached so far,
                            // and sends the finish event with a null list instead of the table
                            // entries.
                            this.InvokeSyncOnProgressEvent(OnProgressUploadDataExchangeTableEvent, this.asDataExTableInfo.DeviceID, ProgressStatus.Aborted, this.progress.Value, this.progress.MaxValue);
                            this.InvokeAsyncOnFinishEvent(OnFinishUploadDataExchangeTableEvent, asDataExTableInfo.DeviceID, null, ResultStatus.Failure);
                            this.CheckMainAction();
                        }
                    }
                    break;
                case SubAction.Sub_NoAction:
                    {
                        // Follows the same pattern as Failure, but with Unknown. A used entry,
                        // such as an EtherNetIP entry whose verify code check was false, is marked
                        // Unknown and the run continues. Otherwise, as with an empty list coming
                        // from PrepareUploadDataEx, the run ends with Unknown and a null list.
                        var index = this.asDataExTableInfo.CurListIndex;
                        this.asDataExTableInfo.CurListIndex++;
                        if (index < this.asDataExTableInfo.DataExTableInfoList.Count && this.asDataExTableInfo.DataExTableInfoList[index].IsAlreadyUsed)
                        {
                            this.asDataExTableInfo.DataExTableInfoList[index].ResultStatus = ResultStatus.Unknown;
                            this.CurrentSubAct = SubAction.PrepareUploadDataEx;
                            this.RunSubAction();
                        }
                        else
                        {
                            this.InvokeSyncOnProgressEvent(OnProgressUploadDataExchangeTableEvent, this.asDataExTableInfo.DeviceID, ProgressStatus.None, this.progress.Value, this.progress.MaxValue);
                            this.InvokeAsyncOnFinishEvent(OnFinishUploadDataExchangeTableEvent, asDataExTableInfo.DeviceID, null, ResultStatus.Unknown);
                            this.CheckMainAction();
                        }
                    }
                    break;
                default:
                    {
                        // Any other sub-action raises no progress or finish event and goes
                        // straight to CheckMainAction.
                        this.CheckMainAction();
                        break;
                    }
            }
        }
        #endregion
    }
    #endregion
}
