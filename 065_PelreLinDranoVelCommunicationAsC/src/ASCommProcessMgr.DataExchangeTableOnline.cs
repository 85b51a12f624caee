/*
 * Runs the online comparison of data exchange tables as a state machine keyed on CurrentSubAct:
 * each call handles the current sub-action, sets the next one and calls RunSubAction to carry on.
 * It first checks that the controller's CPU module serial number matches the configured one, then
 * walks asDataExTableInfo.DataExTableInfoList using the shared CurListIndex. CC-Link and PROFIBUS
 * DP entries are read back in chunks and compared by checksum. EtherNet/IP entries read a block
 * passed to SetIOTableVersionType and then a block passed to SetIOTableVerifyCode. The terminal
 * states raise OnFinishDataExchangeTableOnlineEvent with the list and a status, then call
 * CheckMainAction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.CommProcessMgr;

using PelreLin.DranoVel.Communication.Tunnel.AS;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.Commgr;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    public partial class ASCommProcessMgr : AHProtocol_ProcessMgr
    {   
        #region private methods
        /// <summary>
        /// Handles one step of the online data-exchange flow. State lives in CurrentSubAct and
        /// asDataExTableInfo.CurListIndex, so every branch must leave both consistent before it
        /// calls RunSubAction or CheckMainAction.
        /// </summary>
        void dispatch_ControllerDataExchangeTableOnlineModeProcess()
        {
            // Logs the sub-action being handled on every entry, which gives a trace of the state
            // path.
            ErrorProcessor.Record(CurrentSubAct.ToString());
            switch (CurrentSubAct)
            {
                // The entry state always starts with the system data read.
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.SysDataRead;
                    RunSubAction();
                    break;
                // Parses the system information for this step into the asSystemInformation field.
                // A parse failure or a serial mismatch sends the flow to Failure before any table
                // entry is touched.
                case SubAction.SysDataRead:
                    if (TryParseSystemInformation(out asSystemInformation))
                    {
                        // The comparison is exact. For example, a configured 1234 against a
                        // controller reporting 1235 fails the whole run.
                        ushort sNum = processManagerConfiguration.SerialNumber;
                        if (asSystemInformation.CPUModuleSerialNo == sNum)
                        {
                            CurrentSubAct = SubAction.PrepareOnlineDataEx;

                        }
                        else CurrentSubAct = SubAction.Failure;
                    }
                    else CurrentSubAct = SubAction.Failure;

                    // Runs whichever state was just chosen, either PrepareOnlineDataEx or Failure.
                    RunSubAction();
                    break;
                // Prepares the entry at CurListIndex and routes it by fieldbus type. A null or
                // empty list goes to Sub_NoAction, so the run ends with status None.
                case SubAction.PrepareOnlineDataEx:
                    // The explicit null test matters because `0 < null` with the lifted Count
                    // would be false anyway. Together the two tests treat a null list and an empty
                    // list the same way.
                    if (null != asDataExTableInfo.DataExTableInfoList && 0 < asDataExTableInfo.DataExTableInfoList?.Count)
                    {
                        int _listIdx = asDataExTableInfo.CurListIndex;

                        // An index at or past the end of the list is treated as Failure rather
                        // than raising an exception.
                        if (asDataExTableInfo.DataExTableInfoList?.Count > _listIdx)
                        {
                            // Marks the entry as touched. The Failure and Sub_NoAction handlers
                            // check this flag to decide whether to move on to the next entry or to
                            // end the whole run.
                            asDataExTableInfo.DataExTableInfoList[_listIdx].IsAlreadyUsed = true;

                            // CC-Link and PROFIBUS DP share the checksum path. EtherNet/IP takes
                            // the version and verify-code path. Any other fieldbus value fails.
                            switch (asDataExTableInfo.DataExTableInfoList[_listIdx].Fieldbus)
                            {

                                case DataExTableInfo.FieldbusType.CC_Link:
                                    {
                                        var funCardCmdType = asDataExTableInfo.DataExTableInfoList[_listIdx].FunCard;
                                        CurrentSubAct = SubAction.GetChecksum;
                                        break;
                                    }
                                case DataExTableInfo.FieldbusType.ProfiBUS_DP:
                                    {
                                        var funCardCmdType = asDataExTableInfo.DataExTableInfoList[_listIdx].FunCard;
                                        CurrentSubAct = SubAction.GetChecksum;
                                        break;
                                    }
                                // The EtherNet/IP data list is rewritten in place through
                                // SetIOConnHeader before the version read. A cast to EIPInfo that
                                // does not match yields null here.
                                case DataExTableInfo.FieldbusType.EtherNetIP:
                                    {
                                        var dataList = (asDataExTableInfo.DataExTableInfoList[_listIdx].DataExInfo as DataExTableInfo.EIPInfo).DataList;
                                        (asDataExTableInfo.DataExTableInfoList[_listIdx].DataExInfo as DataExTableInfo.EIPInfo).DataList = asDataExTableInfo.SetIOConnHeader(dataList);
                                        CurrentSubAct = SubAction.GetVersionType;
                                        break;
                                    }
                                // Unknown fieldbus types go to Failure. Because IsAlreadyUsed is
                                // already set, the Failure handler then marks this entry Aborted.
                                default: CurrentSubAct = SubAction.Failure; break;
                            }
                        }
                        else CurrentSubAct = SubAction.Failure;
                    }
                    else CurrentSubAct = SubAction.Sub_NoAction;
                    RunSubAction();
                    break;
                // Reads the configured area back from the controller chunk by chunk and compares
                // the concatenated bytes with the last stored buffer through IsDiffChecksum.
                case SubAction.GetChecksum:
                    {
                        int _listIdx = asDataExTableInfo.CurListIndex;

                        // Guards against CurListIndex having moved past the end of the list
                        // between states.
                        if (asDataExTableInfo.DataExTableInfoList?.Count <= _listIdx)
                        {
                            CurrentSubAct = SubAction.Failure;
                            RunSubAction();
                            break;
                        }

                        // Only CC-Link and PROFIBUS DP are handled here. EtherNet/IP entries
                        // reaching this state fall to the else branch below.
                        if (asDataExTableInfo.DataExTableInfoList[_listIdx].Fieldbus == DataExTableInfo.FieldbusType.CC_Link ||
                            asDataExTableInfo.DataExTableInfoList[_listIdx].Fieldbus == DataExTableInfo.FieldbusType.ProfiBUS_DP)
                        {
                            byte[] result;
                            var resultTransData = Enumerable.Empty<byte>();
                            List<List<byte[]>> _listOfByte = null;

                            UInt16 area = 0;
                            UInt32 beginWord = 0;
                            UInt32 setBeginWord = 0;

                            var dataExInfo = asDataExTableInfo.DataExTableInfoList[_listIdx];

                            // GetDataExInfo supplies the chunk buffers (a list of lists of byte
                            // arrays), the parameter area and the starting word used for every
                            // request below.
                            asDataExTableInfo.GetDataExInfo(dataExInfo, out _listOfByte, out area, out beginWord);
                            setBeginWord = beginWord;

                            // Every chunk in every inner list is read in order, and each response
                            // is appended to resultTransData. The last chunk of the last inner
                            // list is reused later as the comparison value.
                            for (int i = 0; i < _listOfByte.Count; i++)
                            {
                                // bufStep counts the bytes already requested within the current
                                // inner list. It resets to zero for each inner list, so addressing
                                // restarts at beginWord.
                                int bufStep = 0;

                                var _lob = _listOfByte[i];

                                // Under the outer fieldbus check this condition is false here, so
                                // beginWord keeps the value returned by GetDataExInfo.
                                if (asDataExTableInfo.DataExTableInfoList[_listIdx].Fieldbus == DataExTableInfo.FieldbusType.EtherNetIP)
                                {
                                    beginWord = (uint)i * setBeginWord;
                                }

                                foreach (var _lobByte in _lob)
                                {
                                    // IsCPUorNIO chooses between a parameter read sent through
                                    // Send4221Func and an I/O module data read sent through
                                    // Send4254Func addressed by rack and slot.
                                    if (dataExInfo.IsCPUorNIO)
                                    {
                                        // noOfWords is the chunk length in bytes halved. For
                                        // example, a 20-byte chunk asks for 10 words.
                                        var _dataReq = new ParameterReadRequest()
                                        {
                                            parameterAreaCode = area,
                                            noOfWords = Convert.ToUInt16(_lobByte.Length / 2)
                                        };

                                        if (asDataExTableInfo.DataExTableInfoList[_listIdx].Fieldbus == DataExTableInfo.FieldbusType.EtherNetIP)
                                        {
                                            _dataReq.beginningWord = (UInt32)(beginWord + bufStep);
                                        }
                                        else
                                        {
                                            // bufStep is in bytes, so it is halved to become a
                                            // word offset. With beginWord 100 and two 20-byte
                                            // chunks, the requests start at words 100 and 110.
                                            _dataReq.beginningWord = (UInt32)(beginWord + bufStep / 2);
                                        }

                                        // The request is packed using the host's byte order as
                                        // reported by BitConverter.
                                        var _isLittleEndian = BitConverter.IsLittleEndian;
                                        var packedReq = CommProcessUtilies.ToByteArray(_dataReq, _isLittleEndian);
                                        // Any failed send aborts the whole read at once. It
                                        // returns without advancing CurListIndex, because the
                                        // Failure handler does that step.
                                        if (this.asCommunication.Send4221Func(SlaveID, packedReq, out result))
                                        {
                                            #region Response
                                            ParameterReadResponse _dataResp = new ParameterReadResponse();

                                            // Item2 of the unpacked response is the payload. Only
                                            // the payload is kept.
                                            var transData = _dataResp.UnpackData(result).Item2;

                                            // Concat is deferred, so the chained sequence is only
                                            // enumerated at the Count() and ToArray() calls after
                                            // the loop.
                                            resultTransData = resultTransData.Concat(transData);


                                            #endregion
                                        }
                                        else
                                        {
                                            CurrentSubAct = SubAction.Failure;
                                            RunSubAction();
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        // The I/O module read uses RackNo and SlotNo as its two
                                        // byte IDs, so both must fit in a byte or Convert.ToByte
                                        // throws. Addressing uses the same halved byte offset as
                                        // the parameter read.
                                        var _dataReq = new IOModuleDataReadRequest()
                                        {
                                            BID = Convert.ToByte(dataExInfo.RackNo),
                                            SID = Convert.ToByte(dataExInfo.SlotNo),
                                            dataArea = 4,
                                            beginningAddress = (UInt32)(beginWord + bufStep / 2),
                                            wordCount = Convert.ToUInt16(_lobByte.Length / 2)
                                        };

                                        var _isLittleEndian = BitConverter.IsLittleEndian;
                                        var packedReq = CommProcessUtilies.ToByteArray(_dataReq, _isLittleEndian);
                                        if (this.asCommunication.Send4254Func(SlaveID, packedReq, out result))
                                        {
                                            #region Response
                                            FromToResponse _dataResp = new FromToResponse();

                                            var transData = _dataResp.UnpackData(result).Item2;

                                            resultTransData = resultTransData.Concat(transData);

                                            #endregion
                                        }
                                        else
                                        {
                                            CurrentSubAct = SubAction.Failure;
                                            RunSubAction();
                                            return;
                                        }
                                    }

                                    // Advances the byte offset so the next chunk in this inner
                                    // list starts right after the current one.
                                    bufStep += _lobByte.Length;
                                }
                            }

                            // With no data read at all, IsDiffConfig and ResultStatus are left
                            // unchanged for this entry.
                            if (resultTransData.Count() > 0)
                            {
                                var _config = resultTransData.ToArray();

                                // The comparison value is the final byte array of the final inner
                                // list, and it is compared against everything read back.
                                var _list = _listOfByte.Last();
                                var _performed = _list.Last();

                                if (asDataExTableInfo.IsDiffChecksum(_config, _performed))
                                {
                                    asDataExTableInfo.DataExTableInfoList[_listIdx].IsDiffConfig = true;
                                }
                                else
                                {
                                    asDataExTableInfo.DataExTableInfoList[_listIdx].IsDiffConfig = false;
                                }
                                // The entry is marked Success whenever the readback completed,
                                // whether or not the configuration differs.
                                asDataExTableInfo.DataExTableInfoList[asDataExTableInfo.CurListIndex].ResultStatus = ResultStatus.Success;
                                CurrentSubAct = SubAction.Sub_NoAction;
                            }
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                        }

                        // Advances to the next entry, which also overrides the Sub_NoAction or
                        // Failure set above. The run succeeds once the index reaches the list
                        // count and otherwise continues with PrepareDownloadDataEx.
                        asDataExTableInfo.CurListIndex++;

                        if (asDataExTableInfo.CurListIndex >= asDataExTableInfo.DataExTableInfoList.Count)
                        {
                            CurrentSubAct = SubAction.Success;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.PrepareDownloadDataEx;
                        }
                        RunSubAction();
                        break;
                    }
                // Reads the EtherNet/IP block that fills the entry's IOTableVersionType. That
                // value later decides how many words the verify-code read asks for.
                case SubAction.GetVersionType:
                    {
                        var _listIdx = asDataExTableInfo.CurListIndex;
                        if (asDataExTableInfo.DataExTableInfoList?.Count <= _listIdx)
                        {
                            CurrentSubAct = SubAction.Failure;
                            RunSubAction();
                            break;
                        }

                        #region Ethernet/IP
                        if (asDataExTableInfo.DataExTableInfoList[_listIdx].Fieldbus == DataExTableInfo.FieldbusType.EtherNetIP)
                        {
                            #region Request
                            // The fixed area code, start word 0 and word count 4 are constants of
                            // this request.
                            ParameterReadRequest _dataReq = new ParameterReadRequest()
                            {
                                parameterAreaCode = 0x0600,
                                beginningWord = 0x0000,
                                noOfWords = 4
                            };

                            byte[] result;
                            var _isLittleEndian = BitConverter.IsLittleEndian;
                            var packedReq = CommProcessUtilies.ToByteArray(_dataReq, _isLittleEndian);
                            // On success the flow moves to GetVerifyCode. A failed send goes to
                            // Failure, where the entry is marked Aborted because IsAlreadyUsed is
                            // set.
                            if (this.asCommunication.Send4221Func(SlaveID, packedReq, out result))
                            {
                                #region Response
                                ParameterReadResponse _dataResp = new ParameterReadResponse();

                                var transData = _dataResp.UnpackData(result).Item2;

                                (asDataExTableInfo.DataExTableInfoList[_listIdx].DataExInfo as DataExTableInfo.EIPInfo).SetIOTableVersionType(transData);
                                #endregion

                                CurrentSubAct = SubAction.GetVerifyCode;
                            }
                            else
                            {
                                CurrentSubAct = SubAction.Failure;
                            }
                            #endregion
                        }
                        #endregion
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                        }

                        RunSubAction();
                    }
                    break;
                // Reads the EtherNet/IP verify-code block, stores it on the entry and sets
                // IsDiffConfig from IsDiffVerifyCode.
                case SubAction.GetVerifyCode:
                    {
                        var _listIdx = asDataExTableInfo.CurListIndex;
                        if (asDataExTableInfo.DataExTableInfoList?.Count <= _listIdx)
                        {
                            CurrentSubAct = SubAction.Failure;
                            RunSubAction();
                            break;
                        }

                        #region Ethernet/IP
                        if (asDataExTableInfo.DataExTableInfoList[_listIdx].Fieldbus == DataExTableInfo.FieldbusType.EtherNetIP)
                        {
                            #region Request
                            UInt16 readWords;
                            var dataExInfo = asDataExTableInfo.DataExTableInfoList[_listIdx].DataExInfo as DataExTableInfo.EIPInfo;
                            // The word count is two per connection. It falls back to
                            // MaxIOConnections when the version block reported maxConn as 0. For
                            // example, maxConn 8 gives 16 words, and maxConn 0 with
                            // MaxIOConnections 4 gives 8 words.
                            if(dataExInfo.IOTableVersionType.maxConn == 0)
                            {
                                readWords = (UInt16)(dataExInfo.MaxIOConnections * 2);
                            }
                            else
                            {
                                readWords = (UInt16)(dataExInfo.IOTableVersionType.maxConn * 2);
                            }
                            
                            ParameterReadRequest _dataReq = new ParameterReadRequest()
                            {
                                parameterAreaCode = 0x0610,
                                beginningWord = 0x0000,
                                noOfWords = readWords
                            };

                            byte[] result;
                            var _isLittleEndian = BitConverter.IsLittleEndian;
                            var packedReq = CommProcessUtilies.ToByteArray(_dataReq, _isLittleEndian);
                            if (this.asCommunication.Send4221Func(SlaveID, packedReq, out result))
                            {
                                #region Response
                                ParameterReadResponse _dataResp = new ParameterReadResponse();

                                var transData = _dataResp.UnpackData(result).Item2;

                                // The verify code must be stored before IsDiffVerifyCode runs,
                                // because that check reads the entry it is given.
                                dataExInfo.SetIOTableVerifyCode(transData);

                                // IsDiffConfig is set from the verify-code comparison, and the
                                // entry is marked Success either way.
                                if (asDataExTableInfo.IsDiffVerifyCode(asDataExTableInfo.DataExTableInfoList[_listIdx]))
                                {
                                    asDataExTableInfo.DataExTableInfoList[_listIdx].IsDiffConfig = true;
                                }
                                else
                                {
                                    asDataExTableInfo.DataExTableInfoList[_listIdx].IsDiffConfig = false;
                                }
                                asDataExTableInfo.DataExTableInfoList[asDataExTableInfo.CurListIndex].ResultStatus = ResultStatus.Success;
                                CurrentSubAct = SubAction.Sub_NoAction;
                                #endregion
                            }
                            else
                            {
                                CurrentSubAct = SubAction.Failure;
                            }
                            #endregion
                        }
                        #endregion
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                        }

                        // As on the checksum path, advancing the index overrides the state set
                        // above. The run either finishes with Success or continues with
                        // PrepareDownloadDataEx.
                        asDataExTableInfo.CurListIndex++;

                        if (asDataExTableInfo.CurListIndex >= asDataExTableInfo.DataExTableInfoList.Count)
                        {
                            CurrentSubAct = SubAction.Success;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.PrepareDownloadDataEx;
                        }

                        RunSubAction();
                        break;
                    }
                // Terminal success: reports the whole list, including per-entry statuses and
                // IsDiffConfig, then hands control back through CheckMainAction.
                case SubAction.Success:
                    {
                        InvokeAsyncOnFinishEvent(OnFinishDataExchangeTableOnlineEvent, asDataExTableInfo.DataExTableInfoList, ResultStatus.Success);

                        // Logs the sub-action before and after CheckMainAction, which shows
                        // whether that call changed it.
                        ErrorProcessor.Record(CurrentSubAct.ToString() + " - Before");
                        CheckMainAction();
                        ErrorProcessor.Record(CurrentSubAct.ToString() + " - After");
                    }
                    break;
                // Advances past the failed entry. If that entry had been touched, it is marked
                // Aborted and processing continues. Otherwise the whole run ends as Aborted.
                case SubAction.Failure:
                    {
                        int _listIdx = asDataExTableInfo.CurListIndex;

                        // The index is captured before it is incremented, so the test below looks
                        // at the entry that failed, not the next one.
                        asDataExTableInfo.CurListIndex++;

                        // Failures before any entry was marked, such as a serial mismatch or an
                        // out-of-range index, fail this test because the entry is absent or
                        // unused, so the run ends.
                        if (_listIdx < asDataExTableInfo.DataExTableInfoList?.Count &&
                            asDataExTableInfo.DataExTableInfoList[_listIdx].IsAlreadyUsed == true)
                        {
                            asDataExTableInfo.DataExTableInfoList[_listIdx].ResultStatus = ResultStatus.Aborted;
                            CurrentSubAct = SubAction.PrepareDownloadDataEx;
                            RunSubAction();
                            break;
                        }


                        // Reports the list with an overall Aborted status and returns control
                        // through CheckMainAction.
                        InvokeAsyncOnFinishEvent(OnFinishDataExchangeTableOnlineEvent, asDataExTableInfo.DataExTableInfoList, ResultStatus.Aborted);

                        CheckMainAction();
                    }
                    break;
                // Mirrors Failure but with ResultStatus.None. A touched entry is marked None and
                // processing continues, while an empty or null list ends the run with None.
                case SubAction.Sub_NoAction:
                    {
                        int _listIdx = asDataExTableInfo.CurListIndex;

                        asDataExTableInfo.CurListIndex++;

                        // With a null list the lifted comparison is false, so the run ends here
                        // instead of indexing.
                        if (_listIdx < asDataExTableInfo.DataExTableInfoList?.Count &&
                            asDataExTableInfo.DataExTableInfoList[_listIdx].IsAlreadyUsed == true)
                        {
                            asDataExTableInfo.DataExTableInfoList[_listIdx].ResultStatus = ResultStatus.None;
                            CurrentSubAct = SubAction.PrepareDownloadDataEx;
                            RunSubAction();
                            break;
                        }

                        InvokeAsyncOnFinishEvent(OnFinishDataExchangeTableOnlineEvent, asDataExTableInfo.DataExTableInfoList, ResultStatus.None);

                        CheckMainAction();

                        break;
                    }
                // Any other sub-action returns control to CheckMainAction without changing list
                // state.
                default: CheckMainAction(); break;
            }


        }
        #endregion

    }
}
