/*
 * Runs several device requests as state machines keyed on CurrentSubAct. They read register values
 * in batches of up to 35, write bit and word register values in batches of up to 20, and start,
 * stop and edit breakpoints of a debug session. Each step stores the next state in CurrentSubAct
 * before calling RunSubAction, while end states call CheckMainAction, most of them after raising a
 * finish event. Batch loops keep their resume index in shared start-position fields that
 * Sub_Initial resets to zero. Each batch builds one request buffer in two passes, one to size it
 * and one to fill it, and AH_N sends it with command 0x4302, 0x4303 or 0x4304. Errors come back
 * through m_csException or as fixed code strings handed to the finish events.
 */
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;

namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
    /// <summary>
    /// This class is for implementing the Advance Hms protocol to monitor the variety of device.
    /// </summary>
    public partial class CornerCommProcessMgr : AHProtocol_ProcessMgr
    {
        /// <summary>
        /// Reads the registers listed in PrepareToReadValueDataMethod1 and gathers their values
        /// into MonitorWordDictionary, which goes out once through
        /// OnFinishWordMonitorRegisterMethod1Event. Every exit path also sets
        /// FinishMonitoringWordRegister.
        /// </summary>
        private void dispatch_ControllerGetValueMethod1Process()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    #region Sub_Initial
                    // Empty input skips the read entirely and still ends in Success, with an empty
                    // dictionary.
                    if (PrepareToReadValueDataMethod1.Count > 0)
                        CurrentSubAct = SubAction.ReadRegisterValue;
                    else
                        CurrentSubAct = SubAction.Sub_NoAction;

                    // Resume index for ReadRegisterValue, which reads from here and writes back
                    // the position reached after each batch that is not the last.
                    PrepareToReadValueDataStartPos = 0;

                    // MonitorWordDictionary is passed to every batch's unpack and is not cleared
                    // between batches, so clearing it here keeps values from an earlier run out of
                    // this one.
                    MonitorWordDictionary.Clear();



                    RunSubAction();
                    #endregion
                    break;
                case SubAction.ReadRegisterValue:
                    #region WordMonitor
                    byte[] buffer_com = null;
                    int index = 0;
                    int RegCnt = 0;
                    Dictionary<string, int> monitorWordListDict = new Dictionary<string, int>();
                    int mReqCmdBuffPos = 0;
                    int mReqCmdBuffSize = 0;

                    index = PrepareToReadValueDataStartPos;
                    RegCnt = 0;
                    // Sizing pass only: 6 bytes per register (4-byte address plus 2-byte byte
                    // length) for at most 35 registers from the start position. Example: 80
                    // registers and start 0 give 35 entries and 210 bytes; start 70 gives 10
                    // entries and 60 bytes.
                    for (; index < PrepareToReadValueDataMethod1.Count && RegCnt < 35; index++, RegCnt++)
                    {
                        mReqCmdBuffSize += 6;
                    }

                    byte[] _mReqCmdBuff = new byte[mReqCmdBuffSize];
                    // The fill pass must walk exactly the slice the sizing pass measured, because
                    // the buffer holds exactly 6 bytes per register in that slice.
                    index = RegCnt = 0;
                    index = PrepareToReadValueDataStartPos;
                    RegCnt = 0;
                    for (; index < PrepareToReadValueDataMethod1.Count && RegCnt < 35; index++, RegCnt++)
                    {
                        // Maps each register name to its byte length so Unpack4302 can split the
                        // reply. Dictionary.Add throws ArgumentException if the same RegisterName
                        // appears twice within one batch.
                        monitorWordListDict.Add(PrepareToReadValueDataMethod1[index].RegisterName, PrepareToReadValueDataMethod1[index].ValueByteLength);

                        // H2N_4B and H2N_2B write at mReqCmdBuffPos and advance it by ref, so
                        // after the loop mReqCmdBuffPos equals the bytes written and is used as
                        // the request length below.
                        H2N_4B(ref _mReqCmdBuff, ref mReqCmdBuffPos, (int)PrepareToReadValueDataMethod1[index].RegisterAddress);
                        H2N_2B(ref _mReqCmdBuff, ref mReqCmdBuffPos, (short)Convert.ToUInt16(PrepareToReadValueDataMethod1[index].ValueByteLength));
                    }

                    // Sends the batch as command 0x4302. The reply lands in buffer_com, and error
                    // text is left in m_csException. A failed send goes to Failure without
                    // unpacking anything.
                    if (ResultStatus.Success == AH_N(0x4302, _mReqCmdBuff, mReqCmdBuffPos, out buffer_com, ref m_csException))
                    {

                        // index now points one past the last register sent, so progress reads as
                        // registers done out of total: with 80 registers it reports 35, then 70,
                        // then 80.
                        InvokeSyncOnProgressEvent(OnProgressWordMonitorRegisterEvent, ProgressStatus.Running, index, PrepareToReadValueDataMethod1.Count);
                        // Decodes the reply using only this batch's name-to-length map. A false
                        // return ends the whole read in Failure, even when earlier batches
                        // succeeded.
                        if (WordRegUnpack.Unpack4302(buffer_com, monitorWordListDict, ref MonitorWordDictionary, false))
                        {
                            // Registers remain, so the next pass starts where this one stopped.
                            // With 80 registers the passes cover 0-34, 35-69 and 70-79.
                            if (index < PrepareToReadValueDataMethod1.Count)
                            {
                                PrepareToReadValueDataStartPos = index;
                                CurrentSubAct = SubAction.ReadRegisterValue;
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
                    monitorWordListDict = null;

                    RunSubAction();
                    #endregion
                    break;
                case SubAction.Sub_NoAction:
                    #region Sub_NoAction
                    // Success hands over everything collected across all batches in one event.
                    InvokeAsyncOnFinishEvent(OnFinishWordMonitorRegisterMethod1Event, MonitorWordDictionary, ResultStatus.Success);
                    FinishMonitoringWordRegister = true;

                    CheckMainAction();
                    #endregion
                    break;
                case SubAction.Failure:
                    #region Failure
                    // Failure discards values already read by earlier successful batches, so
                    // listeners get an empty dictionary together with the Failure status.
                    FinishMonitoringWordRegister = true;
                    MonitorWordDictionary.Clear();
                    InvokeAsyncOnFinishEvent(OnFinishWordMonitorRegisterMethod1Event, MonitorWordDictionary, ResultStatus.Failure);

                    CheckMainAction();
                    #endregion
                    break;
                default:
                    #region default
                    // Any state not listed above is handled the same way as Failure.
                    MonitorWordDictionary.Clear();
                    InvokeAsyncOnFinishEvent(OnFinishWordMonitorRegisterMethod1Event, MonitorWordDictionary, ResultStatus.Failure);
                    FinishMonitoringWordRegister = true;

                    CheckMainAction();
                    #endregion
                    break;
            }
        }

        /// <summary>
        /// Writes bit registers from PrepareToSetBitValueData in batches of up to 20 with command
        /// 0x4303 and reports the outcome through OnFinishSetBitValueEvent, with CommunicationMsg
        /// as the message. An empty list is not an error: it finishes with Success and a message
        /// saying there is no data to set.
        /// </summary>
        private void dispatch_ControllerSetBitValueProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    #region Sub_Initial
                    // Cleared so that a message left over from an earlier run is not reported with
                    // this run's result.
                    CommunicationMsg = "";

                    if (PrepareToSetBitValueData.Count > 0)
                        CurrentSubAct = SubAction.SetBitRegisterValue;
                    else
                    {
                        CommunicationMsg = "There is no data to be set";
                        CurrentSubAct = SubAction.Sub_NoAction;
                    }

                    // PrepareToSetBitValueDataStartPos is also used by
                    // dispatch_ControllerSetBitValueMethod1Process, so each run resets it before
                    // its first batch.
                    PrepareToSetBitValueDataStartPos = 0;

                    RunSubAction();
                    #endregion
                    break;
                case SubAction.SetBitRegisterValue:
                    #region SetBitRegisterValue
                    byte[] buffer_com = null;
                    int index = 0;
                    int RegCnt = 0;
                    int mTotSetNum = 0;
                    int mTotSetByteSize = 0;

                    index = PrepareToSetBitValueDataStartPos;
                    RegCnt = 0;
                    // Each entry takes 8 header bytes (4-byte address, a 2-byte field, a 2-byte
                    // byte length) plus ValueByteLength value bytes. Example: 20 entries of 2
                    // bytes size the buffer to 20 × 10 = 200 bytes.
                    for (; index < PrepareToSetBitValueData.Count && RegCnt < 20; index++, RegCnt++)
                    {
                        mTotSetByteSize += 8;
                        mTotSetByteSize += Convert.ToUInt16(PrepareToSetBitValueData[index].ValueByteLength);
                    }

                    byte[] _mSetCmdBuff = new byte[mTotSetByteSize];
                    index = RegCnt = 0;
                    index = PrepareToSetBitValueDataStartPos;
                    RegCnt = 0;
                    for (; index < PrepareToSetBitValueData.Count && RegCnt < 20; index++, RegCnt++)
                    {
                        H2N_4B(ref _mSetCmdBuff, ref mTotSetNum, (int)PrepareToSetBitValueData[index].RegisterAddress);
                        // The middle 2-byte field is the constant 1 for every entry.
                        H2N_2B(ref _mSetCmdBuff, ref mTotSetNum, 1);
                        // After this length, CopyByteArray appends ValueByteLength bytes of
                        // getRegisterValueHex in their existing order and advances mTotSetNum.
                        H2N_2B(ref _mSetCmdBuff, ref mTotSetNum, (short)Convert.ToUInt16(PrepareToSetBitValueData[index].ValueByteLength));
                        // CR350 用MSB，所以不reverse regvalue hex
                        CopyByteArray(PrepareToSetBitValueData[index].getRegisterValueHex(), 0, _mSetCmdBuff, ref mTotSetNum, PrepareToSetBitValueData[index].ValueByteLength);
                    } // end for

                    // mTotSetNum, the count of bytes written, is sent as the length. The reply is
                    // not parsed; only the returned status decides the next state.
                    if (ResultStatus.Success == AH_N(0x4303, _mSetCmdBuff, mTotSetNum, out buffer_com, ref m_csException))
                    {
                        InvokeSyncOnProgressEvent(OnProgressSetBitValueEvent, ProgressStatus.Running, index, PrepareToSetBitValueData.Count);
                        if (index < PrepareToSetBitValueData.Count)
                        {
                            // Adding a fixed 20 equals index here, because a batch that leaves
                            // entries behind always holds exactly 20. Example: 45 entries go out
                            // as 0-19, 20-39 and 40-44.
                            PrepareToSetBitValueDataStartPos += 20;
                            CurrentSubAct = SubAction.SetBitRegisterValue;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Sub_NoAction;
                        }
                    }
                    else
                    {
                        // Any AH_N failure is reported as code string 0200.0007, the same code the
                        // debug methods use for CommunicationFail.
                        CommunicationMsg = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }

                    RunSubAction();
                    #endregion
                    break;
                case SubAction.Sub_NoAction:
                    #region Sub_NoAction
                    // CommunicationMsg is empty here unless the list was empty at the start.
                    InvokeAsyncOnFinishEvent(OnFinishSetBitValueEvent, CommunicationMsg, ResultStatus.Success);

                    CheckMainAction();
                    #endregion
                    break;
                case SubAction.Failure:
                    #region Failure
                    InvokeAsyncOnFinishEvent(OnFinishSetBitValueEvent, CommunicationMsg, ResultStatus.Failure);

                    CheckMainAction();
                    #endregion
                    break;
                default:
                    #region default
                    // Any state not listed above reports Failure with the current message.
                    InvokeAsyncOnFinishEvent(OnFinishSetBitValueEvent, CommunicationMsg, ResultStatus.Failure);

                    CheckMainAction();
                    #endregion
                    break;
            }
        }

        /// <summary>
        /// Same batching and byte layout as dispatch_ControllerSetBitValueProcess, but over
        /// PrepareToSetBitValueDataMethod1 with the Method1 progress and finish events. Both
        /// methods share PrepareToSetBitValueDataStartPos, so running them at the same time would
        /// mix their resume positions.
        /// </summary>
        private void dispatch_ControllerSetBitValueMethod1Process()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    #region Sub_Initial
                    CommunicationMsg = "";

                    if (PrepareToSetBitValueDataMethod1.Count > 0)
                        CurrentSubAct = SubAction.SetBitRegisterValue;
                    else
                    {
                        CommunicationMsg = "There is no data to be set";
                        CurrentSubAct = SubAction.Sub_NoAction;
                    }

                    // Reset because the start position is shared with the non-Method1 bit write.
                    PrepareToSetBitValueDataStartPos = 0;

                    RunSubAction();
                    #endregion
                    break;
                case SubAction.SetBitRegisterValue:
                    #region SetBitRegisterValue
                    byte[] buffer_com = null;
                    int index = 0;
                    int RegCnt = 0;
                    int mTotSetNum = 0;
                    int mTotSetByteSize = 0;

                    index = PrepareToSetBitValueDataStartPos;
                    RegCnt = 0;
                    for (; index < PrepareToSetBitValueDataMethod1.Count && RegCnt < 20; index++, RegCnt++)
                    {
                        // 8 header bytes plus ValueByteLength per entry, with at most 20 entries
                        // per request.
                        mTotSetByteSize += 8;
                        mTotSetByteSize += Convert.ToUInt16(PrepareToSetBitValueDataMethod1[index].ValueByteLength);
                    }

                    byte[] _mSetCmdBuff = new byte[mTotSetByteSize];
                    index = RegCnt = 0;
                    index = PrepareToSetBitValueDataStartPos;
                    RegCnt = 0;
                    for (; index < PrepareToSetBitValueDataMethod1.Count && RegCnt < 20; index++, RegCnt++)
                    {
                        H2N_4B(ref _mSetCmdBuff, ref mTotSetNum, (int)PrepareToSetBitValueDataMethod1[index].RegisterAddress);
                        H2N_2B(ref _mSetCmdBuff, ref mTotSetNum, 1);
                        H2N_2B(ref _mSetCmdBuff, ref mTotSetNum, (short)Convert.ToUInt16(PrepareToSetBitValueDataMethod1[index].ValueByteLength));
                        // CR350 用MSB，所以不reverse regvalue hex
                        CopyByteArray(PrepareToSetBitValueDataMethod1[index].getRegisterValueHex(), 0, _mSetCmdBuff, ref mTotSetNum, PrepareToSetBitValueDataMethod1[index].ValueByteLength);
                    } // end for

                    if (ResultStatus.Success == AH_N(0x4303, _mSetCmdBuff, mTotSetNum, out buffer_com, ref m_csException))
                    {
                        InvokeSyncOnProgressEvent(OnProgressSetBitValueMethod1Event, ProgressStatus.Running, index, PrepareToSetBitValueDataMethod1.Count);
                        if (index < PrepareToSetBitValueDataMethod1.Count)
                        {
                            // Only a full batch of 20 leaves entries behind, so adding 20 lands on
                            // the first entry not yet sent.
                            PrepareToSetBitValueDataStartPos += 20;
                            CurrentSubAct = SubAction.SetBitRegisterValue;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Sub_NoAction;
                        }
                    }
                    else
                    {
                        // The reply is never parsed; only the AH_N status can fail this step, and
                        // it reports 0200.0007.
                        CommunicationMsg = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }

                    RunSubAction();
                    #endregion
                    break;
                case SubAction.Sub_NoAction:
                    #region Sub_NoAction
                    InvokeAsyncOnFinishEvent(OnFinishSetBitValueMethod1Event, CommunicationMsg, ResultStatus.Success);

                    CheckMainAction();
                    #endregion
                    break;
                case SubAction.Failure:
                    #region Failure
                    InvokeAsyncOnFinishEvent(OnFinishSetBitValueMethod1Event, CommunicationMsg, ResultStatus.Failure);
                    CheckMainAction();
                    #endregion
                    break;
                default:
                    #region default
                    InvokeAsyncOnFinishEvent(OnFinishSetBitValueMethod1Event, CommunicationMsg, ResultStatus.Failure);
                    CheckMainAction();
                    #endregion
                    break;
            }
        }

        /// <summary>
        /// Writes word registers from PrepareToSetValueData in batches of up to 20 with command
        /// 0x4304. Each address is parsed from the register name, and on a little-endian host the
        /// value bytes are reversed before sending.
        /// </summary>
        private void dispatch_ControllerSetValueProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    #region Sub_Initial
                    CommunicationMsg = "";

                    if (PrepareToSetValueData.Count > 0)
                        CurrentSubAct = SubAction.SetRegisterValue;
                    else
                    {
                        CommunicationMsg = "There is no data to be set";
                        // Unlike the other write methods, an empty list ends in Failure here, not
                        // Success.
                        CurrentSubAct = SubAction.Failure;
                    }

                    PrepareToSetValueDataStartPos = 0;

                    RunSubAction();
                    #endregion
                    break;
                case SubAction.SetRegisterValue:
                    #region SetRegisterValue
                    byte[] buffer_com = null;
                    int index = 0;
                    int RegCnt = 0;
                    int mTotSetNum = 0;
                    int mTotSetByteSize = 0;

                    index = PrepareToSetValueDataStartPos;
                    RegCnt = 0;
                    // Sizing: 6 header bytes (4-byte address, 2-byte byte length) plus
                    // ValueByteLength per entry. There is no constant middle field as in the bit
                    // writes. Example: 3 entries of 4 bytes give 30 bytes.
                    for (; index < PrepareToSetValueData.Count && RegCnt < 20; index++, RegCnt++)
                    {
                        mTotSetByteSize += 6;
                        mTotSetByteSize += Convert.ToUInt16(PrepareToSetValueData[index].ValueByteLength);
                    }

                    byte[] _mSetCmdBuff = new byte[mTotSetByteSize];
                    index = RegCnt = 0;
                    index = PrepareToSetValueDataStartPos;
                    RegCnt = 0;

                    for (; index < PrepareToSetValueData.Count && RegCnt < 20; index++, RegCnt++)
                    {
                        // The address comes from RegisterName, read as an unsigned number in base
                        // PLC_LABEL_LEN_AS, and not from RegisterAddress. Convert.ToUInt32 throws
                        // FormatException for text that is not valid in that base and
                        // ArgumentException for a base other than 2, 8, 10 or 16.
                        H2N_4B(ref _mSetCmdBuff, ref mTotSetNum, (int)Convert.ToUInt32(PrepareToSetValueData[index].RegisterName, PLC_LABEL_LEN_AS));
                        byte[] b = PrepareToSetValueData[index].getRegisterValueHex();
                        // Only the first byteLength bytes of the value are used. Array.Copy throws
                        // ArgumentException if getRegisterValueHex returns fewer bytes than that.
                        int byteLength = PrepareToSetValueData[index].ValueByteLength;
                        H2N_2B(ref _mSetCmdBuff, ref mTotSetNum, (short)Convert.ToUInt16(byteLength));
                        byte[] tempVal = new byte[Convert.ToUInt16(byteLength)];
                        Array.Copy(b, 0, tempVal, 0, Convert.ToUInt16(byteLength));
                        // On a little-endian host the copied bytes are reversed, so bytes 01 02
                        // from getRegisterValueHex go out as 02 01. The bit writes copy without
                        // reversing.
                        if (BitConverter.IsLittleEndian) { Array.Reverse(tempVal); }
                        Array.Copy(tempVal, 0, _mSetCmdBuff, mTotSetNum, Convert.ToUInt16(byteLength));
                        // Array.Copy does not move the write position, so mTotSetNum is advanced
                        // by hand to stay in step with the H2N writes.
                        mTotSetNum += Convert.ToUInt16(byteLength);
                    } // end for

                    // Only the status of command 0x4304 is checked; buffer_com is not read.
                    if (ResultStatus.Success == AH_N(0x4304, _mSetCmdBuff, mTotSetNum, out buffer_com, ref m_csException))
                    {
                        InvokeSyncOnProgressEvent(OnProgressSetWordValueEvent, ProgressStatus.Running, index, PrepareToSetValueData.Count);
                        if (index < PrepareToSetValueData.Count)
                        {
                            // A full batch of 20 is the only case that leaves entries behind, so
                            // adding 20 equals index.
                            PrepareToSetValueDataStartPos += 20;
                            CurrentSubAct = SubAction.SetRegisterValue;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Sub_NoAction;
                        }
                    }
                    else
                    {
                        CommunicationMsg = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }

                    RunSubAction();
                    #endregion
                    break;
                case SubAction.Sub_NoAction:
                    #region Sub_NoAction
                    InvokeAsyncOnFinishEvent(OnFinishSetWordValueEvent, CommunicationMsg, ResultStatus.Success);

                    CheckMainAction();
                    #endregion
                    break;
                case SubAction.Failure:
                    #region Failure
                    InvokeAsyncOnFinishEvent(OnFinishSetWordValueEvent, CommunicationMsg, ResultStatus.Failure);

                    CheckMainAction();
                    #endregion
                    break;
                default:
                    #region default
                    InvokeAsyncOnFinishEvent(OnFinishSetWordValueEvent, CommunicationMsg, ResultStatus.Failure);

                    CheckMainAction();
                    #endregion
                    break;
            }
        }

        /// <summary>
        /// Writes word registers from PrepareToSetValueDataMethod1 with command 0x4304, taking each
        /// address from RegisterAddress. Each value is sent as whole 2-byte words sized from the
        /// actual getRegisterValueHex length, not from ValueByteLength. It shares
        /// PrepareToSetValueDataStartPos with dispatch_ControllerSetValueProcess and reports
        /// progress through the same OnProgressSetWordValueEvent, but finishes through the Method1
        /// event.
        /// </summary>
        private void dispatch_ControllerSetValueMethod1Process()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    #region Sub_Initial
                    CommunicationMsg = "";

                    if (PrepareToSetValueDataMethod1.Count > 0)
                        CurrentSubAct = SubAction.SetRegisterValue;
                    else
                    {
                        CommunicationMsg = "There is no data to be set";
                        // Empty input finishes with Success and an explanatory message, unlike the
                        // non-Method1 word write.
                        CurrentSubAct = SubAction.Sub_NoAction;
                    }

                    PrepareToSetValueDataStartPos = 0;

                    RunSubAction();
                    #endregion
                    break;
                case SubAction.SetRegisterValue:
                    #region SetRegisterValue
                    byte[] buffer_com = null;
                    int index = 0;
                    int RegCnt = 0;
                    int mTotSetNum = 0;
                    int mTotSetByteSize = 0;

                    index = PrepareToSetValueDataStartPos;
                    RegCnt = 0;
                    for (; index < PrepareToSetValueDataMethod1.Count && RegCnt < 20; index++, RegCnt++)
                    {
                        // Sizing adds 6 header bytes, the value length rounded up to even (odd n
                        // takes 2 + n - 1 = n + 1), and ValueByteLength on top. Example: a 5-byte
                        // value with ValueByteLength 3 allocates 15 bytes and writes 12; only
                        // mTotSetNum goes to AH_N.
                        mTotSetByteSize += 6;

                        // getRegisterValueHex is called again in the fill pass, so both calls must
                        // return the same length, or the writes no longer match the size measured
                        // here.
                        byte[] b = PrepareToSetValueDataMethod1[index].getRegisterValueHex();
                        if (b.Length % 2 == 0) //even to odd data count
                            mTotSetByteSize += Convert.ToUInt16(b.Length);
                        else
                        {
                            mTotSetByteSize += 2;
                            mTotSetByteSize += Convert.ToUInt16(b.Length - 1);
                        }

                        mTotSetByteSize += Convert.ToUInt16(PrepareToSetValueDataMethod1[index].ValueByteLength);
                    }

                    byte[] _mSetCmdBuff = new byte[mTotSetByteSize];
                    index = RegCnt = 0;
                    index = PrepareToSetValueDataStartPos;
                    RegCnt = 0;

                    for (; index < PrepareToSetValueDataMethod1.Count && RegCnt < 20; index++, RegCnt++)
                    {
                        H2N_4B(ref _mSetCmdBuff, ref mTotSetNum, (int)PrepareToSetValueDataMethod1[index].RegisterAddress);
                        byte[] b = PrepareToSetValueDataMethod1[index].getRegisterValueHex();
                        // The length field counts 2-byte words, rounded up: 4 bytes give 2, 5
                        // bytes give 2 + 1 = 3, and an empty value gives 0 with no data bytes
                        // following.
                        H2N_2B(ref _mSetCmdBuff, ref mTotSetNum, (short)Convert.ToUInt16(b.Length / 2 + b.Length % 2));

                        if (b.Length % 2 == 0)//even to odd data count
                        {
                            Array.Copy(b, 0, _mSetCmdBuff, mTotSetNum, (b.Length));
                            mTotSetNum += Convert.ToUInt16(b.Length);
                        }
                        else
                        {
                            // Odd length: all bytes but the last go in unchanged, then a 0x00
                            // byte, then the last byte. Example: 0A 0B 0C 0D 0E is written as 0A
                            // 0B 0C 0D 00 0E.
                            Array.Copy(b, 0, _mSetCmdBuff, mTotSetNum, (b.Length - 1));
                            mTotSetNum += Convert.ToUInt16(b.Length - 1);
                            _mSetCmdBuff[mTotSetNum++] = 0x00;
                            _mSetCmdBuff[mTotSetNum++] = b[b.Length - 1];
                        }
                    } // end for

                    // Only the returned status is checked; buffer_com is not read.
                    if (ResultStatus.Success == AH_N(0x4304, _mSetCmdBuff, mTotSetNum, out buffer_com, ref m_csException))
                    {
                        InvokeSyncOnProgressEvent(OnProgressSetWordValueEvent, ProgressStatus.Running, index, PrepareToSetValueDataMethod1.Count);
                        if (index < PrepareToSetValueDataMethod1.Count)
                        {
                            // A batch that leaves entries behind always holds exactly 20, so this
                            // lands on the next unsent entry.
                            PrepareToSetValueDataStartPos += 20;
                            CurrentSubAct = SubAction.SetRegisterValue;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Sub_NoAction;
                        }
                    }
                    else
                    {
                        CommunicationMsg = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }

                    RunSubAction();
                    #endregion
                    break;
                case SubAction.Sub_NoAction:
                    #region Sub_NoAction
                    InvokeAsyncOnFinishEvent(OnFinishSetWordValueMethod1Event, CommunicationMsg, ResultStatus.Success);

                    CheckMainAction();
                    #endregion
                    break;
                case SubAction.Failure:
                    #region Failure
                    InvokeAsyncOnFinishEvent(OnFinishSetWordValueMethod1Event, CommunicationMsg, ResultStatus.Failure);

                    CheckMainAction();
                    #endregion
                    break;
                default:
                    #region default
                    InvokeAsyncOnFinishEvent(OnFinishSetWordValueMethod1Event, CommunicationMsg, ResultStatus.Failure);

                    CheckMainAction();
                    #endregion
                    break;
            }
        }

        /// <summary>
        /// Starts debug mode on the device with DownLoadCode and reports the outcome once through
        /// OnFinishStartDebugEvent. From Sub_Initial the path is GetDownloadCode and then
        /// StartDebugMode. Each error state reports a fixed code string, except Exception, which
        /// reports exceptionCode.
        /// </summary>
        private void dispatch_StartDebug()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    #region Sub_Initial
                    // Sub_Initial moves straight to GetDownloadCode; the GetLockStatus step runs
                    // only when CurrentSubAct holds GetLockStatus on entry.
                    CurrentSubAct = SubAction.GetDownloadCode;
                    RunSubAction();
                    #endregion
                    break;
                case SubAction.GetLockStatus:
                    #region GetLockStatus
                    // Device info is reset before the 4229 request. A false return goes to
                    // CommunicationFail and null data to NoResposneData, but the lock decision
                    // reads SystemData fields rather than byteData.
                    SystemData.InitialDeviceInfo();

                    byte[] byteData = null;
                    if (!asCommunication.Send4229Func(SlaveID, out byteData))
                    {
                        CurrentSubAct = SubAction.CommunicationFail;
                    }
                    else if (byteData == null)
                    {
                        CurrentSubAct = SubAction.NoResposneData;
                    }
                    else
                    {
                        // Both lock fields must be zero to continue; any nonzero value ends in
                        // HasLocked, which reports 0200.0011.
                        if (SystemData.PasswdLock == 0 && SystemData.PLCIDLock == 0)
                        {
                            CurrentSubAct = SubAction.GetDownloadCode;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.HasLocked;
                        }
                    }
                    RunSubAction();
                    #endregion
                    break;
                case SubAction.GetDownloadCode:
                    #region GetDownloadCode
                    // Nothing is fetched in this step, so StartDebugMode uses whatever
                    // DownLoadCode already holds.
                    CurrentSubAct = SubAction.StartDebugMode;
                    RunSubAction();
                    #endregion
                    break;
                case SubAction.StartDebugMode:
                    #region StartDebugMode
                    // On failure, the text DoDebugStart left in m_csException becomes the finish
                    // message. On success the message is empty.
                    if (ResultStatus.Success == DoDebugStart(DownLoadCode, ref m_csException))
                    {
                        InvokeAsyncOnFinishEvent(OnFinishStartDebugEvent, "", ResultStatus.Success);
                    }
                    else
                    {
                        InvokeAsyncOnFinishEvent(OnFinishStartDebugEvent, m_csException, ResultStatus.Failure);
                    }
                    // StartDebugMode is an end state, so it calls CheckMainAction instead of
                    // RunSubAction whatever the result.
                    CheckMainAction();
                    #endregion
                    break;
                case SubAction.Sub_NoAction:
                    #region Sub_NoAction
                    InvokeAsyncOnFinishEvent(OnFinishStartDebugEvent, "", ResultStatus.Success);

                    CheckMainAction();
                    #endregion
                    break;
                case SubAction.HasLocked:
                    InvokeAsyncOnFinishEvent(OnFinishStartDebugEvent, "0200.0011", ResultStatus.Failure);

                    CheckMainAction();
                    break;
                case SubAction.Exception:
                    #region Exception
                    // Unlike the other error states, the message comes from the exceptionCode
                    // field rather than a fixed code.
                    InvokeAsyncOnFinishEvent(OnFinishStartDebugEvent, exceptionCode, ResultStatus.Failure);

                    CheckMainAction();
                    #endregion
                    break;
                case SubAction.InvalidResponse:
                    #region InvalidResponse
                    InvokeAsyncOnFinishEvent(OnFinishStartDebugEvent, "0200.0012", ResultStatus.Failure);

                    CheckMainAction();
                    #endregion
                    break;
                case SubAction.CommunicationFail:
                    #region
                    InvokeAsyncOnFinishEvent(OnFinishStartDebugEvent, "0200.0007", ResultStatus.Failure);
                    CheckMainAction();
                    #endregion
                    break;
                case SubAction.AccessCodeHasBeenTaken:
                    #region
                    InvokeAsyncOnFinishEvent(OnFinishStartDebugEvent, "0201.0001", ResultStatus.Failure);
                    CheckMainAction();
                    #endregion
                    break;
                case SubAction.NoResposneData:
                    #region 沒回應資料
                    InvokeAsyncOnFinishEvent(OnFinishStartDebugEvent, "0200.0019", ResultStatus.Failure);
                    CheckMainAction();
                    #endregion
                    break;
                default:
                    #region default
                    // An unlisted state ends the sequence without raising any finish event.
                    CheckMainAction();
                    #endregion
                    break;
            }
        }

        /// <summary>
        /// Stops debug mode and then releases the access code, both keyed by DownLoadCode. There is
        /// no Sub_Initial case, so the sequence has to be entered at StopDebug; Sub_Initial or any
        /// other unlisted state only calls CheckMainAction.
        /// </summary>
        private void dispatch_StopDebug()
        {
            switch (CurrentSubAct)
            {
                case SubAction.StopDebug:
                    #region StopDebug
                    // The release runs only after a successful stop. A failed stop reports
                    // m_csException and leaves the access code unreleased.
                    if (ResultStatus.Success == DoDebugStop(DownLoadCode, ref m_csException))
                    {
                        CurrentSubAct = SubAction.ReleaseDownloadCode;
                        RunSubAction();
                    }
                    else
                    {
                        InvokeAsyncOnFinishEvent(OnFinishStopDebugEvent, m_csException, ResultStatus.Failure);
                        CheckMainAction();
                    }
                    #endregion
                    break;
                case SubAction.ReleaseDownloadCode:
                    #region ReleaseDownloadCode
                    // Success of the whole stop sequence is reported only here, once both device
                    // calls have succeeded.
                    if (ResultStatus.Success == DoReleaseAccessCode(DownLoadCode, ref m_csException))
                    {
                        InvokeAsyncOnFinishEvent(OnFinishStopDebugEvent, "", ResultStatus.Success);

                        CheckMainAction();
                    }
                    else
                    {
                        InvokeAsyncOnFinishEvent(OnFinishStartDebugEvent, m_csException, ResultStatus.Failure);
                        CheckMainAction();
                    }
                    #endregion
                    break;
                case SubAction.Sub_NoAction:
                    #region Sub_NoAction
                    InvokeAsyncOnFinishEvent(OnFinishStopDebugEvent, "", ResultStatus.Success);

                    CheckMainAction();
                    #endregion
                    break;
                case SubAction.Exception:
                    #region Exception
                    InvokeAsyncOnFinishEvent(OnFinishStopDebugEvent, exceptionCode, ResultStatus.Failure);

                    CheckMainAction();
                    #endregion
                    break;
                case SubAction.InvalidResponse:
                    #region InvalidResponse
                    InvokeAsyncOnFinishEvent(OnFinishStopDebugEvent, "0200.0012", ResultStatus.Failure);

                    CheckMainAction();
                    #endregion
                    break;
                case SubAction.CommunicationFail:
                    #region
                    InvokeAsyncOnFinishEvent(OnFinishStartDebugEvent, "0200.0007", ResultStatus.Failure);
                    CheckMainAction();
                    #endregion
                    break;
                case SubAction.NoResposneData:
                    #region 沒回應資料
                    InvokeAsyncOnFinishEvent(OnFinishStartDebugEvent, "0200.0019", ResultStatus.Failure);
                    CheckMainAction();
                    #endregion
                    break;
                default:
                    #region default
                    // No finish event is raised for an unlisted state.
                    CheckMainAction();
                    #endregion
                    break;
            }
        }

        /// <summary>
        /// Adds or deletes one breakpoint at debugInfo.StepNumber in debugInfo.FileName.
        /// AddBreakpoint decides both the device action and the finish event:
        /// OnFinishAddBreakpointEvent when true, OnFinishDeleteBreakpointEvent when false.
        /// </summary>
        private void dispatch_SetRstBreakPoint()
        {
            // act2 is picked before the switch, so the success, failure, Exception and
            // InvalidResponse cases all report to the event that matches AddBreakpoint.
            Action<string, ResultStatus> act2 = OnFinishDeleteBreakpointEvent;
            if (AddBreakpoint)
            {
                act2 = OnFinishAddBreakpointEvent;
            }

            switch (CurrentSubAct)
            {
                case SubAction.SetRstBreakpoint:
                    #region SetRstBreakpoint
                    // The same AddBreakpoint flag goes to DoAddDelBreakPoint, which keeps the
                    // device operation and the reported event in agreement.
                    if (ResultStatus.Success == DoAddDelBreakPoint(DownLoadCode, AddBreakpoint, debugInfo.StepNumber,
                        debugInfo.FileName, ref m_csException))
                    {
                        // Success reports the step number as text; for example, StepNumber 12
                        // gives the message 12.
                        InvokeAsyncOnFinishEvent(act2, debugInfo.StepNumber.ToString(), ResultStatus.Success);
                        CheckMainAction();
                    }
                    else
                    {
                        InvokeAsyncOnFinishEvent(act2, m_csException, ResultStatus.Failure);
                        CheckMainAction();
                    }
                    #endregion
                    break;
                case SubAction.Sub_NoAction:
                    #region Sub_NoAction
                    InvokeAsyncOnFinishEvent(act2, debugInfo.StepNumber.ToString(), ResultStatus.Success);

                    CheckMainAction();
                    #endregion
                    break;
                case SubAction.Exception:
                    #region Exception
                    InvokeAsyncOnFinishEvent(act2, exceptionCode, ResultStatus.Failure);

                    CheckMainAction();
                    #endregion
                    break;
                case SubAction.InvalidResponse:
                    #region InvalidResponse
                    InvokeAsyncOnFinishEvent(act2, "0200.0012", ResultStatus.Failure);

                    CheckMainAction();
                    #endregion
                    break;
                case SubAction.CommunicationFail:
                    #region
                    InvokeAsyncOnFinishEvent(OnFinishStartDebugEvent, "0200.0007", ResultStatus.Failure);
                    CheckMainAction();
                    #endregion
                    break;
                case SubAction.NoResposneData:
                    #region 沒回應資料
                    InvokeAsyncOnFinishEvent(OnFinishStartDebugEvent, "0200.0019", ResultStatus.Failure);
                    CheckMainAction();
                    #endregion
                    break;
                default:
                    #region default
                    // An unlisted state ends without any breakpoint finish event.
                    CheckMainAction();
                    #endregion
                    break;
            }
        }
    }
}
