/*
 * Reads identification data from one AS-series controller variant and moves its CPU parameters, as
 * device-specific overrides of AsSeriesBusinessLogic built on the shared _communication object.
 * Every exchange follows the same chain: set function parameters on the AS or AH packet factory,
 * Pack, SendAndReceive, Unpack, then read ResponseBlock.Data. An empty response or a failed Unpack
 * ends the call through CommunicationFailedOrCancelled with the factory's last error. The public
 * Get methods open the link if needed and close it after success unless IsKeepCommunication is
 * set, while the protected parameter transfers use the link as they find it. Parameter upload and
 * download handle only area 0x100, split into chunks with each word byte-reversed.
 */
namespace SolsaVel.Communication.AsSeries
{
    using SolsaVel.Common.Communication.Connector;
    using SolsaVel.Common.Communication.Protocol;
    using SolsaVel.Common.Communication.Protocol.AS;
    using SolsaVel.Common.Interface.Communication;
    using SolsaVel.Common.Interface.DeviceBase;
    using SolsaVel.Common.Utility;
    using SolsaVel.Common.Utility.Extension;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// As 架構(AS524CR)實作
    /// </summary>
    public class As524cVariant : AsSeriesBusinessLogic
    {
        /// <summary>
        /// 初始化類別
        /// </summary>
        /// <param name="connector">連線物件</param>
        internal As524cVariant(IConnector connector)
            : base(connector)
        {
        }

        /// <summary>
        /// 取得系統資料
        /// </summary>
        /// <param name="slaveID">ModbusID</param>
        /// <param name="asSystemData">系統資料</param>
        /// <returns>是否成功</returns>
        public override bool GetSystemData(short slaveID, out AsSystemData asSystemData)
        {
            // Created before the try so the out value exists on every return path; if the second
            // request fails, the caller still gets the data parsed from the first one.
            asSystemData = new AsSystemData();

            try
            {
                // Opens only when not already connected, so a link kept open through
                // IsKeepCommunication is reused.
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                // The first request goes through the AS factory, and its whole response data is
                // handed to AsSystemData.Unpack, which decides how to parse it.
                _communication.AsPacketFactory.Set4229FuncParams(slaveID);
                byte[] reqAdu = _communication.AsPacketFactory.Pack(null);
                byte[] respAdu = _communication.SendAndReceive(reqAdu);
                // An empty response and a failed Unpack are treated alike, with the factory's last
                // error text as the failure reason.
                if (0 == respAdu.Length || !_communication.AsPacketFactory.Unpack(respAdu))
                {
                    return this.CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                if (!asSystemData.Unpack(_communication.AsPacketFactory.ResponseBlock.Data))
                {
                    return this.CommunicationFailedOrCancelled(asSystemData.GetLastError());
                }

                // The second request uses the AH factory with a fixed two-byte payload and only
                // supplies the CPU module version, yet any failure here still fails the whole
                // call.
                _communication.AhPacketFactory.Set422AFuncParams(slaveID, 1);
                reqAdu = _communication.AhPacketFactory.Pack(new byte[] { 0x10, 0x60 }, 2);
                respAdu = _communication.SendAndReceive(reqAdu);
                if (0 == respAdu.Length || !_communication.AhPacketFactory.Unpack(respAdu))
                {
                    return this.CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                }

                // Six bytes are needed because two leading bytes are skipped and the next four
                // form the 32-bit value; shorter data leaves both version fields as they were.
                if (_communication.AhPacketFactory.ResponseBlock.Data.Length >= 6)
                {
                    using (MemoryStream mems = new MemoryStream(_communication.AhPacketFactory.ResponseBlock.Data.Skip(2).ToArray()))
                    {
                        using (BinaryReader br = new BinaryReader(mems))
                        {
                            // BinaryReader reads little-endian, and the value goes through
                            // ReverseBytes before it is stored.
                            asSystemData.CPUModuleVerBcd = br.ReadUInt32().ReverseBytes();
                        }
                    }

                    // The mask 0x0FFFF000 and the shift by 12 keep bits 12 to 27: for 0x01234567
                    // the mask gives 0x01234000, and shifting gives 0x1234.
                    asSystemData.CPUModuleVer = (ushort)((asSystemData.CPUModuleVerBcd & 0x0FFFF000) >> 12);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from Open, takes the same failure path, and the
                // close step below is not reached.
                return this.CommunicationFailedOrCancelled(ex.Message);
            }

            // Reached only on success; with IsKeepCommunication set, the link stays open so later
            // calls skip reopening.
            if (!IsKeepCommunication)
            {
                _communication.Close();
            }

            return true;
        }

        /// <summary>
        /// 取得標籤名稱
        /// </summary>
        /// <param name="slaveID">ModbusID</param>
        /// <param name="asStructure">機型資訊</param>
        /// <param name="labelName">標籤名稱</param>
        /// <returns>是否成功</returns>
        public override bool GetLabelName(short slaveID, IParamLabelName asStructure, out string labelName)
        {
            labelName = string.Empty;

            try
            {
                // ValueParamSize from the model description is used directly as the number of
                // words to read.
                uint paraCnt = asStructure.ValueParamSize;
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                // Reads from area 0x100 starting at address 0, the same area that
                // IsRequiredParamAreaCode accepts for parameter transfers.
                _communication.AhPacketFactory.Set4221FuncParams(slaveID, 0x100, 0x0000, (int)paraCnt);
                byte[] reqAdu = _communication.AhPacketFactory.Pack(null);
                byte[] respAdu = _communication.SendAndReceive(reqAdu);
                if (0 == respAdu.Length || !_communication.AhPacketFactory.Unpack(respAdu))
                {
                    return this.CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                }

                // The bytes are decoded as UTF-16 little-endian, so each word read yields one
                // UTF-16 code unit; the extension then strips unprintable characters.
                labelName = Encoding.Unicode.GetString(_communication.AhPacketFactory.ResponseBlock.Data).RemoveNonPrintableCharacter();
            }
            catch (Exception ex)
            {
                return this.CommunicationFailedOrCancelled(ex.Message);
            }

            if (!IsKeepCommunication)
            {
                _communication.Close();
            }

            return true;
        }

        /// <summary>
        /// 取得模組版本資訊
        /// </summary>
        /// <param name="slaveID">ModbusID</param>
        /// <param name="bid">槽號(BID)</param>
        /// <param name="sid">模組類別(SID)</param>
        /// <param name="asModuleInfo">模組版本資訊</param>
        /// <returns>是否成功</returns>
        public override bool GetModuleInformation(short slaveID, int bid, int sid, out AsStructureVersionInfo asModuleInfo)
        {
            // Created before the try so the out value exists on every path; both failure paths
            // call ResetVersion on it before returning.
            asModuleInfo = new AsStructureVersionInfo();
            try
            {
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                _communication.AsPacketFactory.Set4254FuncParams(slaveID, bid, sid, 16, 0, 28);
                byte[] reqAdu = _communication.AsPacketFactory.Pack(null);
                byte[] respAdu = _communication.SendAndReceive(reqAdu);
                if (0 == respAdu.Length || !_communication.AsPacketFactory.Unpack(respAdu))
                {
                    asModuleInfo.ResetVersion();
                    return this.CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                // Fields come from fixed offsets in the response: 8 ASCII bytes from offset 0, a
                // 20-byte serial from offset 19 and 17 bytes from offset 39. Data shorter than 56
                // bytes makes GetString throw, which the catch turns into a reset and a failure.
                asModuleInfo.FirmwareVersion = Encoding.ASCII.GetString(_communication.AsPacketFactory.ResponseBlock.Data, 0, 8);
                // The hardware version is not read from the device; it is always set to this fixed
                // text.
                asModuleInfo.HardwareVersion = "-- . -- . -- . --";
                asModuleInfo.SerialNumber = Encoding.ASCII.GetString(_communication.AsPacketFactory.ResponseBlock.Data, 19, 20).RemoveNonPrintableCharacter();
                asModuleInfo.MacAddress = Encoding.ASCII.GetString(_communication.AsPacketFactory.ResponseBlock.Data, 39, 17);
            }
            catch (Exception ex)
            {
                asModuleInfo.ResetVersion();
                return this.CommunicationFailedOrCancelled(ex.Message);
            }

            if (!IsKeepCommunication)
            {
                _communication.Close();
            }

            return true;
        }

        /// <summary>
        /// 取得功能卡資訊
        /// </summary>
        /// <param name="slaveID">ModbusID</param>
        /// <param name="bid">槽號(BID)</param>
        /// <param name="sid">模組類別(SID)</param>
        /// <param name="asStructureScanFunctionCard">功能卡資訊</param>
        /// <returns>是否成功</returns>
        public override bool GetFunctionCardInfo(short slaveID, int bid, int sid, out AsStructureScanFunctionCard asStructureScanFunctionCard)
        {
            asStructureScanFunctionCard = new AsStructureScanFunctionCard();
            return false;
        }

        /// <summary>
        /// 下載主機參數
        /// </summary>
        /// <param name="slaveId">ModbusID</param>
        /// <param name="asSeriesDownloadInfo">下載資訊</param>
        /// <param name="refAccessCode">存取碼</param>
        /// <param name="isTaskCanceled">是否撤銷任務</param>
        /// <returns>是否成功</returns>
        protected override bool DownloadCpuParameters(short slaveId, AsSeriesInfo asSeriesDownloadInfo, ReferenceInt refAccessCode, ReferenceBool isTaskCanceled)
        {
            // Works on a local copy of the access code and writes it back to refAccessCode only
            // when a fresh one is fetched. Unlike the public Get methods, it neither opens nor
            // closes the connection.
            ushort accessCode = (ushort)refAccessCode.Value;

            // 下載參數
            int retryCount = 0;
            // Only parameters marked for download and in area 0x100 are sent; all others are
            // skipped without any message.
            foreach (ParameterInfo parameter in asSeriesDownloadInfo.CpuSlotInfo.ParameterInfoList)
            {
                if (parameter.IsDownload && IsRequiredParamAreaCode(parameter.AreaCode))
                {
                    // Ceiling division gives the number of write requests. With a limit of 100
                    // words and 250 words to send, (250 + 99) / 100 = 3 requests of 100, 100 and
                    // 50 words. A WordCount of 0 gives no requests.
                    int nIterCount = (parameter.WordCount + MAX_WRITE_PARAMETER_WORD_COUNT - 1) / MAX_WRITE_PARAMETER_WORD_COUNT;
                    for (int ix = 0; ix < nIterCount; ++ix)
                    {
                        /*
                            每次下載 MAX_WRITE_PARAMETER_WORD_COUNT 個 Word，直到最後一次下的 Word 數量為餘數。
                         */
                        // 取消判斷
                        if (isTaskCanceled.Value)
                        {
                            // Cancellation is checked once before each chunk, not during retries
                            // of a chunk, and chunks already sent are not undone here.
                            return this.CommunicationFailedOrCancelled(Language.Cancel);
                        }

                        // Each chunk starts at BeginAddr plus the words already sent, so in the
                        // example the third chunk starts at BeginAddr + 200.
                        int nBeginAddr = (int)parameter.BeginAddr + (ix * MAX_WRITE_PARAMETER_WORD_COUNT);
                        int nWordCount = MAX_WRITE_PARAMETER_WORD_COUNT;
                        // Only the last chunk takes the remainder (50 in the example), and it is a
                        // full chunk when WordCount is an exact multiple.
                        if (ix == nIterCount - 1)
                        {
                            nWordCount = parameter.WordCount - (ix * MAX_WRITE_PARAMETER_WORD_COUNT);
                        }

                        byte[] reqParaData = null;
                        int apduLen = 0;

                        using (MemoryStream memStream = new MemoryStream())
                        {
                            using (BinaryWriter bw = new BinaryWriter(memStream))
                            {
                                for (int jx = 0; jx < nWordCount; ++jx)
                                {
                                    // nPos uses the same offset as the address, so DataList must
                                    // hold at least WordCount entries or the indexer throws; this
                                    // method has no catch.
                                    int nPos = (ix * MAX_WRITE_PARAMETER_WORD_COUNT) + jx;
                                    // Each word goes through ReverseBytes before BinaryWriter
                                    // writes it little-endian.
                                    bw.Write(parameter.DataList[nPos].ReverseBytes());
                                }

                                reqParaData = memStream.ToArray();
                                apduLen = reqParaData.Length;
                            }
                        }

                        // The counter restarts for every chunk, so each chunk may fetch a new
                        // access code up to MAX_RETRY_COUNT times.
                        retryCount = 0;
                        do
                        {
                            _communication.AhPacketFactory.Set4222FuncParams(slaveId, accessCode, parameter.AreaCode, nBeginAddr, nWordCount);
                            byte[] reqAdu = _communication.AhPacketFactory.Pack(reqParaData, apduLen);
                            byte[] respAdu = _communication.SendAndReceive(reqAdu);
                            // An empty response fails at once, without a retry.
                            if (0 == respAdu.Length)
                            {
                                return this.CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                            }

                            if (_communication.AhPacketFactory.Unpack(respAdu))
                            {
                                /* command success, do nothing. */
                                break;
                            }

                            // Only this function code and exception code pair leads to fetching a
                            // new access code and resending the same chunk; any other Unpack
                            // failure ends the download.
                            if (_communication.AhPacketFactory.ResponseBlock.FuncCode == 0xC222 && _communication.AhPacketFactory.ResponseBlock.ExceptCode == 0x7203)
                            {
                                // Because retryCount starts at 0, a chunk is sent at most
                                // MAX_RETRY_COUNT + 1 times before the rejection is reported.
                                if (retryCount >= MAX_RETRY_COUNT)
                                {
                                    return this.CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                                }

                                // If no new code can be fetched, false is returned as it is,
                                // without going through CommunicationFailedOrCancelled here.
                                if (!GetAccessCode(slaveId, out accessCode))
                                {
                                    return false;
                                }

                                // Written back at once, so the caller and the remaining chunks use
                                // the new code.
                                refAccessCode.Value = accessCode;
                                retryCount += 1;
                                continue;
                            }
                            else
                            {
                                return this.CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                            }
                        }
                        while (retryCount <= MAX_RETRY_COUNT);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 取得遠端設定方式
        /// </summary>
        /// <param name="slaveId">ModbusID</param>
        /// <param name="configurationWay">設定方式</param>
        /// <returns>是否成功</returns>
        protected override bool GetRemoteIoConfigurationWay(short slaveId, out ushort configurationWay)
        {
            configurationWay = 0x00;
            return true;
        }

        /// <summary>
        /// 上傳主機參數
        /// </summary>
        /// <param name="slaveId">ModbusID</param>
        /// <param name="asStructure">上傳資訊</param>
        /// <param name="asSeriesUploadInfo">上傳結果</param>
        /// <param name="isTaskCanceled">是否撤銷任務</param>
        /// <returns>是否成功</returns>
        protected override bool UploadCpuParameters(short slaveId, AsStructureUpload asStructure, AsSeriesInfo asSeriesUploadInfo, ReferenceBool isTaskCanceled)
        {
            // Missing containers are created so that results can be appended; entries already in
            // ParameterInfoList are kept, and new ones go after them.
            if (asSeriesUploadInfo.CpuSlotInfo == null)
            {
                asSeriesUploadInfo.CpuSlotInfo = new AsSeriesSlotInfo();
            }

            if (asSeriesUploadInfo.CpuSlotInfo.ParameterInfoList == null)
            {
                asSeriesUploadInfo.CpuSlotInfo.ParameterInfoList = new List<ParameterInfo>();
            }

            foreach (Common.Interface.DescriptionFile.IParamRW paramRW in asStructure.ParamRWList)
            {
                // AreaCode is hex text, so "100" becomes 0x100; non-hex text makes Convert throw,
                // and nothing in this method catches it.
                ushort areaCode = Convert.ToUInt16(paramRW.AreaCode, 16);
                if (!IsRequiredParamAreaCode(areaCode))
                {
                    continue;
                }

                // Entries whose parameter-number text yields no numbers are skipped and add
                // nothing to the result.
                var paramNoList = paramRW.ParamNo.SplitParamNoToList();
                if (paramNoList.Count == 0)
                {
                    continue;
                }

                // Sums the word sizes of the description-file parameters whose Param_N is in the
                // list. Where visits each parameter once, so a number listed twice is counted
                // once.
                uint wordCount = ParameterOperator.GetWordSizeOfTotalParameters(asStructure.DdfParameterValueList.Where(x => paramNoList.Any(y => y == x.Param_N)));
                // The ushort cast keeps only the low 16 bits of wordCount, and BeginAddr is left
                // unset on the uploaded entry.
                ParameterInfo parameter = new ParameterInfo
                {
                    AreaCode = areaCode,
                    WordCount = (ushort)wordCount,
                    DataList = new List<ushort>()
                };

                // Uses the same ceiling split as the download but with the read limit, and chunk
                // addresses start at 0 in the area.
                int nIterCount = ((int)wordCount + MAX_READ_PARAMETER_WORD_COUNT - 1) / MAX_READ_PARAMETER_WORD_COUNT;
                for (int ix = 0; ix < nIterCount; ++ix)
                {
                    int nBeginAddr = ix * MAX_READ_PARAMETER_WORD_COUNT;
                    int nWordCount = MAX_READ_PARAMETER_WORD_COUNT;
                    if (ix == nIterCount - 1)
                    {
                        nWordCount = (int)wordCount - (ix * MAX_READ_PARAMETER_WORD_COUNT);
                    }

                    _communication.AhPacketFactory.Set4221FuncParams(slaveId, parameter.AreaCode, nBeginAddr, nWordCount);
                    byte[] reqAdu = _communication.AhPacketFactory.Pack(null);
                    byte[] respAdu = _communication.SendAndReceive(reqAdu);
                    if (0 == respAdu.Length || !_communication.AhPacketFactory.Unpack(respAdu))
                    {
                        return this.CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                    }

                    // After Unpack, the word count in the factory's RequestBlock must equal the
                    // chunk size requested, or the upload fails with WordCountIncorrect.
                    if (nWordCount != _communication.AhPacketFactory.RequestBlock.WordCount)
                    {
                        return this.CommunicationFailedOrCancelled(Language.WordCountIncorrect);
                    }

                    if (_communication.AhPacketFactory.RequestBlock.WordCount > 0)
                    {
                        using (MemoryStream memStream = new MemoryStream(_communication.AhPacketFactory.ResponseBlock.Data))
                        {
                            using (BinaryReader br = new BinaryReader(memStream))
                            {
                                // Exactly nWordCount words are read; data shorter than 2 ×
                                // nWordCount bytes makes ReadUInt16 throw EndOfStreamException,
                                // which is not caught here.
                                for (int jx = 0; jx < nWordCount; ++jx)
                                {
                                    // Words are byte-reversed and appended in address order,
                                    // matching the order in which the download writes DataList
                                    // back.
                                    parameter.DataList.Add(br.ReadUInt16().ReverseBytes());
                                }
                            }
                        }
                    }
                }

                // An entry is added only after all its chunks were read, so a failure partway
                // leaves only the earlier complete entries in the list.
                asSeriesUploadInfo.CpuSlotInfo.ParameterInfoList.Add(parameter);
            }

            return true;
        }

        /// <summary>
        /// 上傳主機資料交換清單
        /// </summary>
        /// <param name="slaveId">ModbusID</param>
        /// <param name="asStructure">上傳資訊</param>
        /// <param name="asSeriesUploadInfo">上傳結果</param>
        /// <param name="isTaskCanceled">是否撤銷任務</param>
        /// <returns>是否成功</returns>
        protected override bool UploadCpuDataExchangeList(short slaveId, AsStructureUpload asStructure, AsSeriesInfo asSeriesUploadInfo, ReferenceBool isTaskCanceled)
        {
            return true;
        }

        /// <summary>
        /// 下載主機資料交換清單
        /// </summary>
        /// <param name="slaveId">ModbusID</param>
        /// <param name="asSeriesDownloadInfo">下載資訊</param>
        /// <param name="refAccessCode">存取碼</param>
        /// <param name="isTaskCanceled">是否撤銷任務</param>
        /// <returns>是否成功</returns>
        protected override bool DownloadCpuDataExchangeList(short slaveId, AsSeriesInfo asSeriesDownloadInfo, ReferenceInt refAccessCode, ReferenceBool isTaskCanceled)
        {
            return true;
        }

        /// <summary>
        /// 上傳模組啟用資訊
        /// </summary>
        /// <param name="slaveId">ModbusID</param>
        /// <param name="enables">模組啟用資訊</param>
        /// <returns>是否成功</returns>
        protected override bool UploadModuleEnablesOfIoAllocationSetting(short slaveId, out bool[] enables)
        {
            // A new bool array holds only false values, so every module slot is reported as not
            // enabled.
            enables = new bool[MAX_MODULE_QUANTITY_ON_CPU_GROUP];
            return true;
        }

        /// <summary>
        /// 上傳變數資料
        /// </summary>
        /// <param name="slaveId">ModbusID</param>
        /// <param name="tagRawData">變數資料</param>
        /// <param name="isTaskCanceled">是否撤銷任務</param>
        /// <returns>是否成功</returns>
        protected override bool UploadTagRawData(short slaveId, out TagRawData tagRawData, ReferenceBool isTaskCanceled)
        {
            tagRawData = new TagRawData();

            return true;
        }

        /// <summary>
        /// 下載模組啟用資訊
        /// </summary>
        /// <param name="slaveId">ModbusID</param>
        /// <param name="moduleEnable">模組啟用資訊</param>
        /// <returns>是否成功</returns>
        protected override bool DownloadModuleEnablesOfIoAllocationSetting(short slaveId, AsSeriesModuleEnable moduleEnable)
        {
            return true;
        }

        /// <summary>
        /// 下載變數資訊
        /// </summary>
        /// <param name="slaveId">ModbusID</param>
        /// <param name="accessCode">存取碼</param>
        /// <param name="tagRawData">變數資料</param>
        /// <param name="isTaskCanceled">是否撤銷任務</param>
        /// <returns>是否成功</returns>
        protected override bool DownloadTagRawData(short slaveId, ReferenceInt accessCode, TagRawData tagRawData, ReferenceBool isTaskCanceled)
        {
            return true;
        }

        /// <summary>
        /// 掃描運動模組
        /// </summary>
        /// <param name="slaveId">ModbusID</param>
        /// <param name="asSeriesScanInfo">掃描結果</param>
        /// <param name="isTaskCanceled">是否撤銷任務</param>
        /// <param name="progressNotify">進度報告</param>
        /// <returns>是否成功</returns>
        protected override bool ScanFunctionCard(short slaveId, AsSeriesInfo asSeriesScanInfo, ReferenceBool isTaskCanceled, Action<int> progressNotify)
        {
            if (progressNotify != null)
            {
                progressNotify(45);
            }

            return true;
        }

        /// <summary>
        /// 掃描MTIOE2工作模式
        /// </summary>
        /// <param name="slaveId">ModbusID</param>
        /// <param name="asSeriesScanInfo">掃描結果</param>
        /// <param name="isTaskCanceled">是否撤銷任務</param>
        /// <param name="progressNotify">進度報告</param>
        /// <returns>是否成功</returns>
        protected override bool ScanRtuWorkingMode(short slaveId, AsSeriesInfo asSeriesScanInfo, ReferenceBool isTaskCanceled, Action<int> progressNotify)
        {
            if (progressNotify != null)
            {
                progressNotify(50);
            }

            return true;
        }

        /// <summary>
        /// 參數索引值是否為必須參數值
        /// </summary>
        /// <param name="areaCode">參數索引值</param>
        /// <returns>是否必須參數值</returns>
        private static bool IsRequiredParamAreaCode(ushort areaCode)
        {
            // Only area 0x100 counts as required, and both the parameter upload and the parameter
            // download filter on this check.
            return areaCode == 0x100;
        }
    }
}
