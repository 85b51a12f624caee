/*
 * Implements scanning, monitoring, diagnosis and parameter transfer for one AS-series controller
 * model by overriding steps of the As300Series base. Each exchange made in these methods follows
 * the same cycle on the shared _communication object: set function parameters on AsPacketFactory,
 * Pack, SendAndReceive, then Unpack and read ResponseBlock. State set by one Set…FuncParams call
 * is consumed by the next Pack, so the steps must run in that order. Scan, the upload and download
 * methods, OnlineCompare and CheckNeedToDownloadBeforeOnlineCompare set IsKeepCommunication
 * whenever they open the link. Nested helpers such as CheckDeviceAndGetData then leave it open,
 * and the outer method closes it. Failures and cancellations go through
 * CommunicationFailedOrCancelled, whose return value is passed back to the caller.
 */
#region Using Directives

using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

#endregion Using Directives
namespace SolsaVel.Communication.AsSeries
{
    /// <summary>
    /// 0x00/SCM-FEN02 controller 雙乙太網路系統類別的通訊業務邏輯
    /// </summary>
    public sealed class As00ScmFEN02 : As300Series
    {

        #region Constructor

        /// <summary>
        /// Forwards the connector to the As300Series base; the _communication object used by every
        /// method here comes from that base class.
        /// </summary>
        internal As00ScmFEN02(IConnector connector) : base(connector)
        {

        }

        #endregion Constructor

        #region As Api Methods

        /// <summary>
        /// Controller搜尋，含以下步驟:
        /// 1.連線
        /// 2.取得Machine Code
        /// 3.比較Machine Code
        /// 4.取得System Data (CPU Model, ROM版本)
        /// 5.取得I/O Module 數量
        /// 6.取得Rack 資訊
        /// 7.取得Module 設定資訊
        /// 8.取得Module Parameter 資訊
        /// 9.取得IO Table Code (直接回傳之前下載或讀入的Table Code)
        /// </summary>
        /// <param name="slaveID">ID</param>
        /// <param name="asStructure">檔案結構</param>
        /// <param name="asSeriesScanInfo">掃描到的資訊</param>
        /// <param name="progressNotify">進度通知</param>
        /// <param name="isTaskCanceled">是否中斷掃描</param>
        /// <param name="compareControllerFwAndDdfVersion">是否比較FW、Ddf版本</param>
        /// <returns>true(成功) / false(失敗)</returns>
        public override bool Scan(short slaveID, AsStructureScan asStructure, Action<int> progressNotify, out AsSeriesInfo asSeriesScanInfo, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion)
        {
            // Assigned before the try so the out parameter holds a non-null result even when an
            // early step fails or throws.
            asSeriesScanInfo = new AsSeriesInfo();
            try
            {
                #region 進入通訊前檢查
                // Sets IsKeepCommunication before opening so that CheckDeviceAndGetData, which
                // closes the link only when that flag is false, keeps it open for the remaining
                // steps. If the link is already connected, the flag is left unchanged.
                if (!_communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    _communication.Open();
                }
                #endregion

                #region 通訊交握
                // Handshake that checks the machine code and fills AsSystemData. A false result is
                // returned as it is, without calling CommunicationFailedOrCancelled again here.
                if (!CheckDeviceAndGetData(slaveID, asStructure, ref asSeriesScanInfo, compareControllerFwAndDdfVersion))
                {
                    return false;
                }
                #endregion

                #region 檢查中斷
                // Cancellation is polled only between protocol steps, so a request already sent
                // completes before the scan stops.
                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                // Progress rises through 5, 10, 15, 20 and 30 at the checkpoints of this method;
                // ScanFunctionCard reports 45.
                if (progressNotify != null)
                {
                    progressNotify.Invoke(5);
                }
                #endregion

                #region 4252功能碼 - 取得模組數量及類型
                // Asks for the module count of the MPU system; Pack(null, 0) sends the request
                // with no data payload.
                _communication.AsPacketFactory.Set4252FuncParamsAreaCode0010(slaveID, 1); //MPU系統的Area Code
                byte[] asSeriesPacketData = _communication.AsPacketFactory.Pack(null, 0);
                byte[] receivedBytes = _communication.SendAndReceive(asSeriesPacketData);

                // An empty reply or a failed Unpack both end the scan with the factory's last
                // error text. ResponseBlock is read only after a successful Unpack.
                if (receivedBytes.Length == 0 || !_communication.AsPacketFactory.Unpack(receivedBytes))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                asSeriesScanInfo.MpuModuleAmount = _communication.AsPacketFactory.ResponseBlock.ModuleAmount;
                if(asSeriesScanInfo.RackInfoList == null)
                {
                    asSeriesScanInfo.RackInfoList = new List<AsSeriesRackInfo>();
                }
                // A rack entry is added only when MpuModuleAmount exceeds 1, with MpuModuleAmount
                // − 1 as its second constructor argument, e.g. 4 gives (1, 3). With 0 or 1,
                // RackInfoList stays empty and the per-slot steps below find nothing to query.
                bool isHaveExtensionModule = asSeriesScanInfo.MpuModuleAmount > 1;
                if (isHaveExtensionModule)
                {
                    AsSeriesRackInfo asSeriesRackInfo4Mpu = new AsSeriesRackInfo(1, asSeriesScanInfo.MpuModuleAmount - 1);
                    asSeriesScanInfo.RackInfoList.Add(asSeriesRackInfo4Mpu);
                }
                #endregion

                #region 檢查中斷
                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                if (progressNotify != null)
                {
                    progressNotify.Invoke(10);
                }
                #endregion

                #region 4252功能碼 - 取得模組設定資訊

                // Reads the configuration of every extension slot in a single 0001 request. The
                // reply holds one fixed-size record per module, laid out back to back.
                if (isHaveExtensionModule)
                {
                    int bid = 1;
                    // The count is read back from the rack just built, so it follows whatever
                    // AsSeriesRackInfo derived from its constructor arguments.
                    int moduleAmount = asSeriesScanInfo.RackInfoList[0].ModuleAmount;

                    _communication.AsPacketFactory.Set4252FuncParamsAreaCode0001(slaveID, 1, bid, moduleAmount);
                    asSeriesPacketData = _communication.AsPacketFactory.Pack(null, 0);
                    receivedBytes = _communication.SendAndReceive(asSeriesPacketData);

                    if (receivedBytes.Length == 0 || !_communication.AsPacketFactory.Unpack(receivedBytes))
                    {
                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                    }

                    // PowerModuleId is fixed to 0 for this rack rather than taken from the reply.
                    asSeriesScanInfo.RackInfoList[0].PowerModuleId = 0;
                    if (asSeriesScanInfo.RackInfoList[0].SlotInfoList == null)
                    {
                        asSeriesScanInfo.RackInfoList[0].SlotInfoList = new List<AsSeriesSlotInfo>();
                    }
                    // Slot numbers start at bid, so records 0..n−1 of the reply become SID 1..n;
                    // the byte cast keeps only the low 8 bits of that sum.
                    for (int sidLoopCounter = 0; sidLoopCounter < moduleAmount; sidLoopCounter++)
                    {
                        AsSeriesSlotInfo asSeriesSlotInfo = new AsSeriesSlotInfo();
                        asSeriesSlotInfo.SID = (byte)(bid + sidLoopCounter);
                        byte[] dataBytes = new byte[AsSeriesBusinessLogic.SLOT_CONFIG_DATA_LENGTH_FOR_SCAN];
                        // Record i starts at i × SLOT_CONFIG_DATA_LENGTH_FOR_SCAN, e.g. the third
                        // record (i = 2) starts at twice that length. BlockCopy throws if
                        // ResponseBlock.Data holds fewer than moduleAmount records, and the catch
                        // then ends the scan.
                        int arrayDataIndex = sidLoopCounter * AsSeriesBusinessLogic.SLOT_CONFIG_DATA_LENGTH_FOR_SCAN;
                        Buffer.BlockCopy(_communication.AsPacketFactory.ResponseBlock.Data, arrayDataIndex, dataBytes, 0, AsSeriesBusinessLogic.SLOT_CONFIG_DATA_LENGTH_FOR_SCAN);
                        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(dataBytes))
                        using (System.IO.BinaryReader br = new System.IO.BinaryReader(memoryStream))
                        {
                            if (asSeriesSlotInfo.AsSlotConfigData == null)
                            {
                                asSeriesSlotInfo.AsSlotConfigData = new AsSlotConfigData();
                            }
                            // Fields are read in wire order, and the multi-byte ones pass through
                            // ReverseBytes after BinaryReader's little-endian read. The reads
                            // consume 24 bytes (2+4+1+1+1+1+2+1+2+1+2+2+2+2), so the record length
                            // constant must be at least 24 or the reader throws.
                            asSeriesSlotInfo.AsSlotConfigData.ModuleId = br.ReadUInt16().ReverseBytes();
                            asSeriesSlotInfo.AsSlotConfigData.Version = br.ReadUInt32().ReverseBytes();
                            asSeriesSlotInfo.AsSlotConfigData.XStartNo = br.ReadByte();
                            asSeriesSlotInfo.AsSlotConfigData.XLength = br.ReadByte();
                            asSeriesSlotInfo.AsSlotConfigData.YStartNo = br.ReadByte();
                            asSeriesSlotInfo.AsSlotConfigData.YLength = br.ReadByte();
                            asSeriesSlotInfo.AsSlotConfigData.DInStartNo = br.ReadUInt16().ReverseBytes();
                            asSeriesSlotInfo.AsSlotConfigData.DInLength = br.ReadByte();
                            asSeriesSlotInfo.AsSlotConfigData.DOutStartNo = br.ReadUInt16().ReverseBytes();
                            asSeriesSlotInfo.AsSlotConfigData.DOutLength = br.ReadByte();
                            asSeriesSlotInfo.AsSlotConfigData.Buffer1DStartNo = br.ReadUInt16().ReverseBytes();
                            asSeriesSlotInfo.AsSlotConfigData.Buffer2DStartNo = br.ReadUInt16().ReverseBytes();
                            br.ReadUInt16(); //ERROR Code內包含所有的Module Error Code, 因此可以忽略ModuleStatus
                            asSeriesSlotInfo.AsSlotConfigData.ModuleStatus = ModuleStatus.RUN; //因此這邊把所有裝置的模組狀態都給預設為Active(違反模組畫面)
                            br.ReadUInt16(); //已取得所有的Module Error Code, 因此忽略這部分
                            asSeriesSlotInfo.AsSlotConfigData.ModuleErrorCode = ModuleErrorCode.NONE; //強制讓所有裝置拿到的模組狀態都是沒有錯誤的
                            asSeriesScanInfo.RackInfoList[0].SlotInfoList.Add(asSeriesSlotInfo);
                        }
                    }
                }
                #endregion

                #region 檢查中斷
                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                if (progressNotify != null)
                {
                    progressNotify.Invoke(15);
                }
                #endregion

                #region 4252功能碼 - 取得詳細模組資訊
                // Second pass over every rack and slot collected above. One 0003 request per slot,
                // addressed by the rack's BID and the slot's SID, fetches that module's
                // configuration words.
                for (int rackLoopCounter = 0; rackLoopCounter < asSeriesScanInfo.RackInfoList.Count; rackLoopCounter++)
                {
                    AsSeriesRackInfo rackInfo = asSeriesScanInfo.RackInfoList[rackLoopCounter];
                    // Racks whose ModuleAmount is zero are skipped. For the rest, SlotInfoList
                    // must be non-null or the loop throws and the scan fails through the catch.
                    if (rackInfo.ModuleAmount > 0)
                    {
                        for (int slotLoopCounter = 0; slotLoopCounter < rackInfo.SlotInfoList.Count; slotLoopCounter++)
                        {
                            AsSeriesSlotInfo slotInfo = rackInfo.SlotInfoList[slotLoopCounter];
                            _communication.AsPacketFactory.Set4252FuncParamsAreaCode0003(slaveID, rackInfo.BID, slotInfo.SID);
                            asSeriesPacketData = _communication.AsPacketFactory.Pack(null, 0);
                            receivedBytes = _communication.SendAndReceive(asSeriesPacketData);
                            if (receivedBytes.Length == 0 || !_communication.AsPacketFactory.Unpack(receivedBytes))
                            {
                                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                            }
                            slotInfo.ConfigDataLength = _communication.AsPacketFactory.ResponseBlock.ConfigDataLength;
                            // ConfigDataLength counts 16-bit words, so a length of 3 reads 6 bytes
                            // from ResponseBlock.Data. With a length of 0, ConfigData is left as
                            // it was and only the checksum below is stored.
                            if (slotInfo.ConfigDataLength != 0)
                            {
                                slotInfo.ConfigData = new List<ushort>();
                                using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(_communication.AsPacketFactory.ResponseBlock.Data))
                                using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(memoryStream))
                                {
                                    for (int i = 0; i < slotInfo.ConfigDataLength; i++)
                                    {
                                        slotInfo.ConfigData.Add(binaryReader.ReadUInt16().ReverseBytes());
                                    }
                                }
                            }
                            // Stored even when the module returned no configuration words.
                            slotInfo.ConfigDataChecksum = _communication.AsPacketFactory.ResponseBlock.ConfigDataChecksum;
                        }
                    }
                }
                #endregion

                #region 檢查中斷
                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                if (progressNotify != null)
                {
                    progressNotify.Invoke(20);
                }
                #endregion

                #region 4252功能碼 - 取得IO Table Code
                // Area code 0012 returns the I/O configuration checksum and quantity; only those
                // two fields of the reply are taken here.
                _communication.AsPacketFactory.Set4252FuncParamsAreaCode0012(slaveID, 1);
                asSeriesPacketData = _communication.AsPacketFactory.Pack(null, 0);
                receivedBytes = _communication.SendAndReceive(asSeriesPacketData);

                if (receivedBytes.Length == 0 || !_communication.AsPacketFactory.Unpack(receivedBytes))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                asSeriesScanInfo.IOConfigChecksum = _communication.AsPacketFactory.ResponseBlock.IOConfigChecksum;
                asSeriesScanInfo.IOConfigQuantity = _communication.AsPacketFactory.ResponseBlock.IOConfigQuantity;
                #endregion

                #region 檢查中斷
                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                if (progressNotify != null)
                {
                    progressNotify.Invoke(30);
                }
                #endregion
                
                #region 初始化Cpu訊息
                // Created empty if missing, so callers of a successful scan receive a non-null
                // CpuSlotInfo.
                if (asSeriesScanInfo.CpuSlotInfo == null)
                {
                    asSeriesScanInfo.CpuSlotInfo = new AsSeriesSlotInfo();
                }
                #endregion
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            //將Keep Comm.的部份移到這個地方做, 確保只有在最後會斷線
            _communication.Close();
            // Cleared after closing, so the next entry point decides again whether it opens and
            // keeps the link.
            IsKeepCommunication = false;

            // Reached only when every step completed without cancellation or error.
            return true;
        }

        /// <summary>
        /// 將Eip/Rtu和Scm的參數上傳
        /// </summary>
        /// <param name="slaveId">Slave ID</param>
        /// <param name="asStructure">檔案結構</param>
        /// <param name="asSeriesUploadInfo">掃描到的資訊</param>
        /// <param name="isTaskCanceled">是否中斷掃描</param>
        /// <returns>true(成功) / false(失敗)</returns>
        public bool UploadAsEipRtuScmParameters(short slaveId, AsStructureUpload asStructure, AsSeriesInfo asSeriesUploadInfo, ReferenceBool isTaskCanceled)
        {
            try
            {
                #region 進入通訊前檢查
                // Same keep-open pattern as Scan. Here the finally block below handles closing the
                // link and clearing the flag.
                if (!_communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    _communication.Open();
                }
                #endregion

                // Both CpuSlotInfo and its ParameterInfoList are created on demand. Results are
                // appended, so running this twice on the same info object leaves duplicate
                // entries.
                if (asSeriesUploadInfo.CpuSlotInfo == null)
                {
                    asSeriesUploadInfo.CpuSlotInfo = new AsSeriesSlotInfo();
                }
                if(asSeriesUploadInfo.CpuSlotInfo.ParameterInfoList == null)
                {
                    asSeriesUploadInfo.CpuSlotInfo.ParameterInfoList = new List<ParameterInfo>();
                }

                // Each IParamRW entry becomes one ParameterInfo covering the contiguous address
                // span from its first to its last listed parameter number.
                foreach (IParamRW paramRW in asStructure.ParamRWList)
                {
                    if (isTaskCanceled.Value)
                    {
                        return CommunicationFailedOrCancelled(Language.Cancel);
                    }

                    // An entry whose ParamNo splits into an empty list is skipped and produces no
                    // ParameterInfo.
                    List<uint> paramNoList = paramRW.ParamNo.SplitParamNoToList();

                    if (paramNoList.Count > 0)
                    {
                        uint lastParamNo = paramNoList[paramNoList.Count - 1];
                        // The first and last parameter numbers are looked up by Param_N in the DDF
                        // value list; FirstOrDefault yields null for an absent number. The span
                        // length between them comes from
                        // ParameterOperator.GetAddressLengthBetweenParams.
                        IDdfParameterValue beginDdfParameterValue = asStructure.DdfParameterValueList.FirstOrDefault(x => x.Param_N == paramNoList[0]);
                        IDdfParameterValue endDdfParameterValue = asStructure.DdfParameterValueList.FirstOrDefault(x => x.Param_N == lastParamNo);
                        int wordCount = (int)ParameterOperator.GetAddressLengthBetweenParams(beginDdfParameterValue, endDdfParameterValue);
                        // Address is parsed as hexadecimal, so "1A0" becomes 416. A value that
                        // does not fit in 16 bits makes Convert throw, and the catch returns the
                        // failure.
                        ushort beginAddr = Convert.ToUInt16(beginDdfParameterValue.Address, 16);

                        ParameterInfo paramInfo = new ParameterInfo()
                        {
                            BeginAddr = beginAddr,
                            WordCount = (ushort)wordCount,
                            DataList = new List<ushort>()
                        };

                        // Ceiling division splits the span into read requests of at most
                        // MAX_READ_PARAMETER_WORD_COUNT words. Were the limit 100, 250 words would
                        // give (250 + 99) / 100 = 3 cycles of 100, 100 and 50 words. A wordCount
                        // of 0 gives no cycles and an empty DataList.
                        int cycle = (wordCount + AsSeriesBusinessLogic.MAX_READ_PARAMETER_WORD_COUNT - 1) / AsSeriesBusinessLogic.MAX_READ_PARAMETER_WORD_COUNT;

                        for (int i = 0; i < cycle; i++)
                        {
                            if (isTaskCanceled.Value)
                            {
                                return CommunicationFailedOrCancelled(Language.Cancel);
                            }
                            // Chunk i starts i × limit words after beginAddr, and only the last
                            // chunk is shortened to the remainder. In the example above the third
                            // chunk starts at beginAddr + 200 with 50 words.
                            int beginAddress = beginAddr + i * AsSeriesBusinessLogic.MAX_READ_PARAMETER_WORD_COUNT;
                            int wordCountAllocation = AsSeriesBusinessLogic.MAX_READ_PARAMETER_WORD_COUNT;
                            if (i == cycle - 1)
                            {
                                wordCountAllocation = wordCount - i * AsSeriesBusinessLogic.MAX_READ_PARAMETER_WORD_COUNT;
                            }

                            // Chunks are requested in address order, so DataList fills in address
                            // order as well.
                            _communication.AsPacketFactory.Set4221FuncParams(slaveId, beginAddress, wordCountAllocation);
                            byte[] asSeriesPacketData = _communication.AsPacketFactory.Pack(null, 0);
                            byte[] receivedBytes = _communication.SendAndReceive(asSeriesPacketData);

                            if (receivedBytes.Length == 0 || !_communication.AsPacketFactory.Unpack(receivedBytes))
                            {
                                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                            }

                            // After Unpack, the factory's RequestBlock.WordCount must equal the
                            // chunk size requested. A mismatch aborts the whole upload with
                            // WordCountIncorrect instead of storing a partial chunk.
                            if (wordCountAllocation != _communication.AsPacketFactory.RequestBlock.WordCount)
                            {
                                return CommunicationFailedOrCancelled(Language.WordCountIncorrect);
                            }

                            if (_communication.AsPacketFactory.RequestBlock.WordCount > 0)
                            {
                                using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(_communication.AsPacketFactory.ResponseBlock.Data))
                                using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(memoryStream))
                                {
                                    // Exactly wordCountAllocation words are read, each passed
                                    // through ReverseBytes. A reply shorter than twice that many
                                    // bytes throws and ends in the catch.
                                    for (int j = 0; j < wordCountAllocation; j++)
                                    {
                                        paramInfo.DataList.Add(binaryReader.ReadUInt16().ReverseBytes());
                                    }
                                }
                            }
                        }
                        // Added only after all of its chunks succeeded, so a failure leaves
                        // earlier entries in the list but no partial one.
                        asSeriesUploadInfo.CpuSlotInfo.ParameterInfoList.Add(paramInfo);
                    }
                }
                // The finally block still runs after this return and closes the connection.
                return true;
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                // Runs on every exit path, whether success, failure or cancellation. Close is
                // called unconditionally, even when the link was already open before this method
                // was entered.
                _communication.Close();
                IsKeepCommunication = false;
            }
        }

        /// <summary>
        /// 將Eip/Rtu和Scm的參數下載
        /// </summary>
        /// <param name="slaveId">Slave ID</param>
        /// <param name="asStructure">檔案結構</param>
        /// <param name="asSeriesDownloadInfo">掃描到的資訊</param>
        /// <param name="isTaskCanceled">是否中斷掃描</param>
        /// <returns>true(成功) / false(失敗)</returns>
        public bool DownloadEipRtuScmParameters(short slaveId, AsStructureGetDeviceDataAndCheck asStructure, AsSeriesInfo asSeriesDownloadInfo, ReferenceBool isTaskCanceled)
        {
            try
            {
                #region 進入通訊前檢查

                // Sets IsKeepCommunication when it opens the link, so the nested
                // CheckDeviceAndGetData call does not close it mid-sequence.
                if (!_communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    _communication.Open();
                }

                #endregion 進入通訊前檢查

                #region 通訊交握

                // Runs the handshake with the firmware/DDF version prompt turned off; it refills
                // AsSystemData on asSeriesDownloadInfo through the ref parameter.
                if (!CheckDeviceAndGetData(slaveId, asStructure, ref asSeriesDownloadInfo, false))
                {
                    return false;
                }

                #endregion 通訊交握

                #region 函式檢查中斷
                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                #endregion

                #region 取得Access Code

                ushort accessCode;

                // The access code obtained here is carried into every 4222 write request. On
                // failure, GetAccessCode's false is returned directly.
                if (!GetAccessCode(slaveId, out accessCode))
                {
                    return false;
                }

                #endregion 取得Access Code

                #region 函式檢查中斷
                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                #endregion

                #region 下載CPU模組參數

                // Wrapped in ReferenceInt so DownloadCpuParameters can replace the code after a
                // recovered write error. The finishing request below then uses the current value.
                ReferenceInt refAccessCode = new ReferenceInt(accessCode);

                if (!DownloadCpuParameters(slaveId, asSeriesDownloadInfo, refAccessCode, isTaskCanceled))
                {
                    return false;
                }

                #endregion 下載CPU模組參數

                #region 寫入完成

                // Ends the write sequence using the access code that is current after all chunks
                // were written.
                if (!Send4222ParameterWriteFinish(slaveId, refAccessCode))
                {
                    return false;
                }

                #endregion 寫入完成
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            // Close and flag reset run only when the try block completes without returning early.
            _communication.Close();
            IsKeepCommunication = false;
            return true;
        }

        /// <summary>
        /// 取得模組詳細資訊
        /// </summary>
        /// <param name="slaveID">ID</param>
        /// <param name="bid">BID</param>
        /// <param name="sid">SID</param>
        /// <param name="asModuleDiagnosis">模組詳細資訊</param>
        /// <returns>執行成功或失敗</returns>
        public override bool GetModuleDiagnosis(short slaveID, int bid, int sid, out AsModuleDiagnosis asModuleDiagnosis)
        {
            // Only BID 1 with SID 0 is forwarded unchanged. Every other address goes to the base
            // implementation with BID 0 and the same SID, e.g. (1, 3) becomes (0, 3) and (2, 0)
            // becomes (0, 0).
            if (bid==1 && sid==0)
            {
                return base.GetModuleDiagnosis(slaveID, bid, sid, out asModuleDiagnosis);
            }
            else
            {
                //上面表示此為EIP/RTU
                return base.GetModuleDiagnosis(slaveID, 0, sid, out asModuleDiagnosis);//若是SCM則bid應是0
            }

        }

        /// <summary>
        /// IO Table比較
        /// </summary>
        /// <param name="slaveID">ID</param>
        /// <param name="ioTableCode">PLC Code</param>
        /// <param name="updateUI">更新UI介面委派</param>
        /// <param name="isTaskCanceled">取否中斷操作</param>
        /// <returns>成功或失敗</returns>
        public override bool OnlineCompare(short slaveID, uint ioTableCode, Action<AsSeriesInfo> updateUI, ReferenceBool isTaskCanceled)
        {
            #region Related Object
            AsSeriesInfo info;
            #endregion
            try
            {
                // Polls until isTaskCanceled becomes true, building a fresh AsSeriesInfo on each
                // pass and handing it to updateUI. Cancellation ends with a close and a true
                // result, while any failed exchange returns at once.
                while (!isTaskCanceled.Value)
                {
                    #region 進入通訊前檢查
                    // Reopens the link at the top of a pass if it is no longer connected.
                    if (!_communication.IsConnected())
                    {
                        IsKeepCommunication = true;
                        _communication.Open();
                    }
                    #endregion

                    #region 初始化元件

                    info = new AsSeriesInfo();

                    #endregion
                    #region 4254功能碼 - 取得系統狀態
                    AsSystemData sysData;
                    // System status is refreshed on every pass and attached to the info given to
                    // the UI. A failure here ends monitoring with false.
                    if (!GetSystemData(slaveID, out sysData))
                    {
                        return false;
                    }
                    info.AsSystemData = sysData;
                    #endregion

                    #region 4258功能碼 - 比較IO Table Code
                    _communication.AsPacketFactory.Set4258FuncParamsAreaCode0016(slaveID, 1); //MPU系統的Area Code
                    var asBinaryData = _communication.AsPacketFactory.Pack(null, 0);
                    var asResponseData = _communication.SendAndReceive(asBinaryData);

                    // A failed 4258 exchange ends monitoring with the factory's last error.
                    if (asResponseData.Length == 0 || !_communication.AsPacketFactory.Unpack(asResponseData))
                    {
                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                    }

                    #endregion
                    #region 4252功能碼 - 取得模組數量及類型
                    _communication.AsPacketFactory.Set4252FuncParamsAreaCode0010(slaveID, 1); //MPU系統的Area Code
                    asBinaryData = _communication.AsPacketFactory.Pack(null, 0);
                    asResponseData = _communication.SendAndReceive(asBinaryData);

                    if (asResponseData.Length == 0 || !_communication.AsPacketFactory.Unpack(asResponseData))
                    {
                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                    }

                    info.MpuModuleAmount = _communication.AsPacketFactory.ResponseBlock.ModuleAmount;
                    if (info.RackInfoList == null)
                    {
                        info.RackInfoList = new List<AsSeriesRackInfo>();
                    }
                    // Same rack rule as Scan: a rack entry exists only when the module count
                    // exceeds 1.
                    bool isHaveExtensionModule = info.MpuModuleAmount > 1;
                    if (isHaveExtensionModule)
                    {
                        AsSeriesRackInfo asSeriesRackInfo4Mpu = new AsSeriesRackInfo(1, info.MpuModuleAmount - 1);
                        info.RackInfoList.Add(asSeriesRackInfo4Mpu);
                    }
                    #endregion

                    #region 函式檢查中斷
                    // Cancellation here leaves the loop through break, so the close below runs and
                    // the method returns true.
                    if (isTaskCanceled.Value)
                    {
                        break;
                    }
                    #endregion

                    #region 4252功能碼 - 取得模組狀態
                    if (isHaveExtensionModule)
                    {
                        int rackId = 1;
                        int beginSid = 1;
                        int moduleAmount = info.RackInfoList[0].ModuleAmount;  //當然會把BID 1也算進去, 因為Module 數量本身就包含了PSU

                        // Both beginSid and rackId are 1, giving the same argument values Scan
                        // sends for this request.
                        _communication.AsPacketFactory.Set4252FuncParamsAreaCode0001(slaveID, beginSid, rackId, moduleAmount);
                        asBinaryData = _communication.AsPacketFactory.Pack(null, 0);
                        asResponseData = _communication.SendAndReceive(asBinaryData);
                        if (asResponseData.Length == 0 || !_communication.AsPacketFactory.Unpack(asResponseData))
                        {
                            return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                        }

                        info.RackInfoList[0].PowerModuleId = 0;//SCM-FEN02無PA2000
                        if (info.RackInfoList[0].SlotInfoList == null)
                        {
                            info.RackInfoList[0].SlotInfoList = new List<AsSeriesSlotInfo>();
                        }
                        for (int sidLoopCounter = 0; sidLoopCounter < moduleAmount; sidLoopCounter++)
                        {
                            AsSeriesSlotInfo asSeriesSlotInfo = new AsSeriesSlotInfo();
                            asSeriesSlotInfo.SID = (byte)(beginSid + sidLoopCounter);
                            byte[] dataBytes = new byte[AsSeriesBusinessLogic.SLOT_CONFIG_DATA_LENGTH_FOR_SCAN];
                            int arrayDataIndex = sidLoopCounter * AsSeriesBusinessLogic.SLOT_CONFIG_DATA_LENGTH_FOR_SCAN;
                            Buffer.BlockCopy(_communication.AsPacketFactory.ResponseBlock.Data, arrayDataIndex, dataBytes, 0, AsSeriesBusinessLogic.SLOT_CONFIG_DATA_LENGTH_FOR_SCAN);
                            using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(dataBytes))
                            using (System.IO.BinaryReader br = new System.IO.BinaryReader(memoryStream))
                            {
                                if (asSeriesSlotInfo.AsSlotConfigData == null)
                                {
                                    asSeriesSlotInfo.AsSlotConfigData = new AsSlotConfigData();
                                }
                                asSeriesSlotInfo.AsSlotConfigData.ModuleId = br.ReadUInt16().ReverseBytes();
                                asSeriesSlotInfo.AsSlotConfigData.Version = br.ReadUInt32().ReverseBytes();
                                asSeriesSlotInfo.AsSlotConfigData.XStartNo = br.ReadByte();
                                asSeriesSlotInfo.AsSlotConfigData.XLength = br.ReadByte();
                                asSeriesSlotInfo.AsSlotConfigData.YStartNo = br.ReadByte();
                                asSeriesSlotInfo.AsSlotConfigData.YLength = br.ReadByte();
                                asSeriesSlotInfo.AsSlotConfigData.DInStartNo = br.ReadUInt16().ReverseBytes();
                                asSeriesSlotInfo.AsSlotConfigData.DInLength = br.ReadByte();
                                asSeriesSlotInfo.AsSlotConfigData.DOutStartNo = br.ReadUInt16().ReverseBytes();
                                asSeriesSlotInfo.AsSlotConfigData.DOutLength = br.ReadByte();
                                asSeriesSlotInfo.AsSlotConfigData.Buffer1DStartNo = br.ReadUInt16().ReverseBytes();
                                asSeriesSlotInfo.AsSlotConfigData.Buffer2DStartNo = br.ReadUInt16().ReverseBytes();
                                // Unlike Scan, the status and error words are decoded here. A
                                // status of 1 marks the module Disable and anything else RUN. Any
                                // nonzero error word marks ERROR, e.g. 0x0004 gives ERROR and 0
                                // gives NONE.
                                if (br.ReadUInt16().ReverseBytes() == 1)
                                {//模組狀態
                                    asSeriesSlotInfo.AsSlotConfigData.ModuleStatus = ModuleStatus.Disable;
                                }
                                else
                                {
                                    asSeriesSlotInfo.AsSlotConfigData.ModuleStatus = ModuleStatus.RUN;
                                }

                                if (br.ReadUInt16().ReverseBytes() > 0)
                                {//模組錯誤代碼
                                    asSeriesSlotInfo.AsSlotConfigData.ModuleErrorCode = ModuleErrorCode.ERROR;
                                }
                                else
                                {
                                    asSeriesSlotInfo.AsSlotConfigData.ModuleErrorCode = ModuleErrorCode.NONE;
                                }

                                info.RackInfoList[0].SlotInfoList.Add(asSeriesSlotInfo);
                            }
                        }
                    }
                    #endregion

                    #region Update UI
                    // The callback runs synchronously on the thread executing this loop, so a slow
                    // callback delays the next poll.
                    if (updateUI != null)
                    {
                        updateUI(info);
                    }
                    #endregion

                    #region Sleep
                    // A 100 ms pause between passes limits the request rate. Cancellation set
                    // during the pause is seen at the next loop test.
                    Thread.Sleep(100);
                    #endregion
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            _communication.Close();
            IsKeepCommunication = false;
            return true;
        }

        /// <summary>
        /// 取得模組版本
        /// </summary>
        /// <param name="slaveID">ID</param>
        /// <param name="bid">BID</param>
        /// <param name="sid">SID</param>
        /// <param name="asModuleInfo">模組資訊</param>
        /// <returns>執行成功或失敗</returns>
        public override bool GetModuleInformation(short slaveID, int bid, int sid, out AsStructureVersionInfo asModuleInfo)
        {
            // Created up front so the out value is non-null on every path. ResetVersion is called
            // on both failure paths before returning.
            asModuleInfo = new AsStructureVersionInfo();
            try
            {
                #region 進入通訊前檢查

                // Opens without setting IsKeepCommunication, so unless a caller has set the flag
                // the link is closed again at the end.
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                #endregion 進入通訊前檢查

                #region 4254功能碼 - 取得模組版本

                // Only sid varies between calls; the other 4254 arguments are fixed, and the bid
                // parameter is not passed on.
                _communication.AsPacketFactory.Set4254FuncParams(slaveID, 0, sid, 16, 0, 28);
                var asBinaryData = _communication.AsPacketFactory.Pack(null, 0);
                var asResponseData = _communication.SendAndReceive(asBinaryData);
                if (asResponseData.Length == 0 || !_communication.AsPacketFactory.Unpack(asResponseData))
                {
                    asModuleInfo.ResetVersion();
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
                // Fixed ASCII fields are cut from ResponseBlock.Data: bytes 0–7 firmware, 8–18
                // hardware, 19–38 serial with non-printable characters removed, and 39–55 MAC
                // text. The reply must hold at least 56 bytes or GetString throws into the catch.
                asModuleInfo.FirmwareVersion = Encoding.ASCII.GetString(_communication.AsPacketFactory.ResponseBlock.Data, 0, 8);
                asModuleInfo.HardwareVersion = Encoding.ASCII.GetString(_communication.AsPacketFactory.ResponseBlock.Data, 8, 11);
                asModuleInfo.SerialNumber = Encoding.ASCII.GetString(_communication.AsPacketFactory.ResponseBlock.Data, 19, 20).RemoveNonPrintableCharacter();
                asModuleInfo.MacAddress = Encoding.ASCII.GetString(_communication.AsPacketFactory.ResponseBlock.Data, 39, 17);

                #endregion 4254功能碼 - 取得模組版本
            }
            catch (Exception ex)
            {
                asModuleInfo.ResetVersion();
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // Closes only when no outer operation has set IsKeepCommunication.
            if (!IsKeepCommunication)
            {
                _communication.Close();
            }

            return true;
        }

        /// <summary>
        /// 使用Code, 讀取IMP中的Cpu模組訊息
        /// </summary>
        /// <param name="slaveID">Salve Id</param>
        /// <param name="asStructure">檔案結構</param>
        /// <param name="asSeriesInfo">裝置資訊</param>
        /// <param name="compareControllerFwAndDdfVersion">是否比較FW、Ddf版本</param>
        /// <returns>true(成功) / false(失敗)</returns>
        public override bool CheckDeviceAndGetData(short slaveID, AsStructureGetDeviceDataAndCheck asStructure, ref AsSeriesInfo asSeriesInfo, bool compareControllerFwAndDdfVersion)
        {
            try
            {
                #region 進入通訊前檢查
                // Opens without touching IsKeepCommunication. Callers that need the link
                // afterwards set the flag before calling.
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }
                #endregion

                #region 4221功能碼 - 取得Machine Code及比較
                // The machine code must match the structure's expectation before any system data
                // is read.
                if (!CheckMachineCode(slaveID, asStructure))
                {
                    return false;
                }
                #endregion

                #region 4254功能碼 - 取得系統狀態
                AsSystemData sysData;
                if (!GetSystemData(slaveID, out sysData))
                {
                    return false;
                }
                asSeriesInfo.AsSystemData = sysData;

                // The DDF version string is converted to a number and its low 16 bits are compared
                // with CPUModuleVer. The dialog appears only when the check is enabled and that
                // DDF value is greater; answering No cancels. For example, a DDF value of 0x0105
                // against a controller value of 0x0103 prompts, while equal values do not.
                uint contollerVersion = asSeriesInfo.AsSystemData.CPUModuleVer;
                uint ddfVersion = (uint)DataConvert.GetDdfVersionFromString(asStructure.CurrentDdfVersion);
                bool isControllerVersionHigherThanDdfVer = (ushort)ddfVersion > contollerVersion;
                if (compareControllerFwAndDdfVersion && isControllerVersionHigherThanDdfVer && MyRestrictMessageBox.ShowDialog(string.Format(Language.AsFirmwareOldConfirm, DataConvert.GetDdfVersionFromLast2Bytes(asSeriesInfo.AsSystemData.CPUModuleVer)), SolsaVel.Language.Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                #endregion
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            // Leaves the link open for callers such as Scan or the download that set
            // IsKeepCommunication before calling.
            if (!IsKeepCommunication)
            {
                _communication.Close();
            }

            return true;
        }

        /// <summary>
        /// 檢查IO Table是否要重新匯出
        /// </summary>
        /// <param name="slaveID">Salve Id</param>
        /// <param name="asStructure">檔案結構</param>
        /// <param name="asSeriesInfo">裝置資訊</param>
        /// <param name="isNeedToDownload">回傳是否要重新匯出</param>
        /// <param name="compareControllerFwAndDdfVersion">是否比較FW、Ddf版本</param>
        /// <returns>true(成功) / false(失敗)</returns>
        public override bool CheckNeedToDownloadBeforeOnlineCompare(short slaveID, AsStructureGetDeviceDataAndCheck asStructure, AsSeriesInfo asSeriesInfo, out bool isNeedToDownload, bool compareControllerFwAndDdfVersion)
        {
            #region Local Objects
            byte[] asBinaryData = null;
            byte[] asResponseData = null;
            #endregion Local Objects

            #region Intial
            // Set before the try so the out value is false on every failure path.
            isNeedToDownload = false;
            #endregion Intial

            try
            {
                #region 進入通訊前檢查
                if (!_communication.IsConnected())
                {
                    // Keeps the link open across the nested handshake, as in Scan.
                    IsKeepCommunication = true;
                    _communication.Open();
                }
                #endregion Check Connect First

                #region 通訊交握
                if (!CheckDeviceAndGetData(slaveID, asStructure, ref asSeriesInfo, compareControllerFwAndDdfVersion))
                {
                    return false;
                }

                #endregion 通訊交握

                #region 4258功能碼 - 比較IO Table Code

                _communication.AsPacketFactory.Set4258FuncParamsAreaCode0016(slaveID, 1);
                asBinaryData = _communication.AsPacketFactory.Pack(null, 0);
                asResponseData = _communication.SendAndReceive(asBinaryData);

                if (asResponseData.Length == 0 || !_communication.AsPacketFactory.Unpack(asResponseData))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                // A reply code different from asSeriesInfo.IOTableCode means the table must be
                // downloaded again; equal codes leave isNeedToDownload false.
                isNeedToDownload = asSeriesInfo.IOTableCode != _communication.AsPacketFactory.ResponseBlock.IOTableCode;

                #endregion 4258功能碼 - 比較IO Table Code
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }

            if (!IsKeepCommunication)
            {
                _communication.Close();
            }

            return true;
        }

        #endregion As Api Methods

        #region Private Method

        /// <summary>
        /// 下載Cpu的參數
        /// </summary>
        /// <param name="slaveId">通訊Slave Id</param>
        /// <param name="asSeriesDownloadInfo">Download Info</param>
        /// <param name="refAccessCode">Access Code</param>
        /// <param name="isTaskCanceled">Task是否已被Cancel</param>
        /// <returns>執行成功與否</returns>
        protected override bool DownloadCpuParameters(short slaveId, AsSeriesInfo asSeriesDownloadInfo, ReferenceInt refAccessCode, ReferenceBool isTaskCanceled)
        {
            // Writes only entries flagged IsDownload. CpuSlotInfo and its ParameterInfoList must
            // be non-null or the foreach throws into the caller's catch.
            foreach (ParameterInfo paramInfo in asSeriesDownloadInfo.CpuSlotInfo.ParameterInfoList)
            {
                if (paramInfo.IsDownload)
                {
                    // Same ceiling division as the upload, using the write limit. Were the limit
                    // 64, a WordCount of 130 would give 3 writes of 64, 64 and 2 words.
                    int cycle = (paramInfo.WordCount + AsSeriesBusinessLogic.MAX_WRITE_PARAMETER_WORD_COUNT - 1) / AsSeriesBusinessLogic.MAX_WRITE_PARAMETER_WORD_COUNT;
                    for (int i = 0; i < cycle; i++)
                    {
                        if (isTaskCanceled.Value)
                        {
                            return CommunicationFailedOrCancelled(Language.Cancel);
                        }
                        // Chunk i starts i × limit words after BeginAddr.
                        int beginAddress = (int)paramInfo.BeginAddr + i * AsSeriesBusinessLogic.MAX_WRITE_PARAMETER_WORD_COUNT;
                        int wordCount = AsSeriesBusinessLogic.MAX_WRITE_PARAMETER_WORD_COUNT;
                        if (i == cycle - 1)
                        {
                            wordCount = paramInfo.WordCount - i * AsSeriesBusinessLogic.MAX_WRITE_PARAMETER_WORD_COUNT;
                        }

                        byte[] tempHexBytes = null;
                        int tempHexBytesLength = 0;

                        //Access Code為ushort, 因此可以直接做Cast
                        ushort tempAccessCode = (ushort)refAccessCode.Value;
                        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
                        using (System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(memoryStream))
                        {
                            for (int j = 0; j < wordCount; j++)
                            {
                                // Chunk i takes DataList indexes i × limit through i × limit +
                                // wordCount − 1, so DataList must hold at least WordCount entries.
                                // Each word passes through ReverseBytes before it is written.
                                int index = i * AsSeriesBusinessLogic.MAX_WRITE_PARAMETER_WORD_COUNT + j;
                                binaryWriter.Write(paramInfo.DataList[index].ReverseBytes());
                            }
                            tempHexBytes = memoryStream.ToArray();
                            tempHexBytesLength = tempHexBytes.Length;
                        }

                        // Retry counter for one chunk. When the while test runs, retry is at most
                        // MAX_RETRY_COUNT, so the loop ends only through break or return, after at
                        // most MAX_RETRY_COUNT + 1 sends of the same chunk.
                        int retry = 0;
                        do
                        {
                            _communication.AsPacketFactory.Set4222FuncParams(slaveId, tempAccessCode, beginAddress, wordCount);
                            byte[] packetdata = _communication.AsPacketFactory.Pack(tempHexBytes, tempHexBytesLength);
                            byte[] response = _communication.SendAndReceive(packetdata);

                            // An empty reply fails at once without retry; only a reply that
                            // arrives but fails Unpack can be retried.
                            if (response.Length == 0)
                            {
                                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                            }

                            if (_communication.AsPacketFactory.Unpack(response))
                            {
                                break;
                            }
                            else
                            {
                                // A retry happens only when the reply's FuncCode is 0xC222 and
                                // fewer than MAX_RETRY_COUNT retries have been made.
                                // HandleResponseBlockException may replace tempAccessCode, which
                                // is copied back so later chunks and the finish request use it.
                                if (_communication.AsPacketFactory.ResponseBlock.FuncCode != 0xC222 || retry >= AsSeriesBusinessLogic.MAX_RETRY_COUNT)
                                {
                                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                                }
                                else if (!HandleResponseBlockException(slaveId, ref tempAccessCode))
                                {
                                    return false;
                                }
                                refAccessCode.Value = tempAccessCode;
                                retry++;
                            }
                        }
                        while (retry <= AsSeriesBusinessLogic.MAX_RETRY_COUNT); //4222功能碼
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 掃描功能外掛卡的逐步操作
        /// </summary>
        /// <param name="slaveId">通訊Slave Id</param>
        /// <param name="asSeriesScanInfo">掃描到的資訊</param>
        /// <param name="isTaskCanceled">Task是否已被Cancel</param>
        /// <param name="progressNotify">進度通知</param>
        /// <returns>執行成功與否</returns>
        protected override bool ScanFunctionCard(short slaveId, AsSeriesInfo asSeriesScanInfo, ReferenceBool isTaskCanceled, Action<int> progressNotify)
        {
            // Reports progress 45 and returns true without reading any function-card data.
            if (progressNotify != null)
            {
                progressNotify.Invoke(45);
            }
            return true;
        }
        #endregion Private Method
    }
}
