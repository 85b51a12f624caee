/*
 * Implements the device operations that the base business logic leaves to this controller family:
 * reads of system data, label names, module versions and function-card info; segmented upload and
 * download of CPU parameters and data-exchange tables; the I/O module-enable bit array; tag raw
 * data; and function-card and working-mode scans. Each exchange sets parameters on AsPacketFactory
 * or AhPacketFactory, packs, calls SendAndReceive and unpacks, and every failure goes through
 * CommunicationFailedOrCancelled. The public getters open the channel if it is closed and close it
 * again unless IsKeepCommunication is set. Several protected overrides contain no Open call and
 * use the channel in whatever state the caller left it. Segmented writes carry an access code that
 * is refreshed and re-sent on 0xC222 replies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.Protocol;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Communication.Protocol.IndustrialInternetOfThings;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.ProjectFile.V0008;
using ProtocolType = SolsaVel.Define.Enum.ProtocolType;

namespace SolsaVel.Communication.AsSeries
{
    /// <summary>
    /// As300通訊
    /// </summary>
    public partial class As300Series : AsSeriesBusinessLogic
    {
        /// <summary>
        /// Only code in the same assembly can create this class. The connector is passed to the
        /// base class unchanged.
        /// </summary>
        internal As300Series(Common.Communication.Connector.IConnector connector) : base(connector) { }

        /// <summary>
        /// 取得系統資訊 >> PLC_CONTROL(Functional code: 0x4230 Index:0x0029)
        /// </summary>
        /// <param name="slaveID"></param>
        /// <param name="asSystemData"></param>
        public override bool GetSystemData(short slaveID, out AsSystemData asSystemData)
        {
            //標頭檔設定
            asSystemData = new AsSystemData();

            // Exceptions from the channel or the parsers become a recorded failure.
            try
            {
                // Opens the channel only if it is closed.
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                //設定讀取內容
                _communication.AsPacketFactory.Set4229FuncParams(slaveID);

                //打包
                byte[] packet1 = _communication.AsPacketFactory.Pack(null);

                //送出封包 and 接收封包
                byte[] requestPacket = _communication.SendAndReceive(packet1);

                // Despite its name, requestPacket holds the device's reply; an empty array means
                // nothing came back.
                if (requestPacket.Length == 0)
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                // Checks the reply frame before its data is parsed.
                if (!_communication.AsPacketFactory.Unpack(requestPacket))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                // AsSystemData parses the response bytes itself and reports its own error text.
                if (!asSystemData.Unpack(_communication.AsPacketFactory.ResponseBlock.Data))
                {
                    return CommunicationFailedOrCancelled(asSystemData.GetLastError());
                }
            }
            catch (Exception ex)
            {
                // The message is recorded for LastErrorMessage.
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // With keep-alive set, the channel stays open for the caller's next request.
            if (!IsKeepCommunication)
                _communication.Close();

            // asSystemData is filled only on this path.
            return true;
        }

        /// <summary>
        /// 取得標籤內容
        /// </summary>
        /// <param name="slaveID"></param>
        /// <param name="asStructure"></param>
        /// <param name="labelName"></param>
        public override bool GetLabelName(short slaveID, IParamLabelName asStructure, out string labelName)
        {
            // Reads ValueParamSize words starting at ParamAddress in one 4221 request and decodes
            // them as UTF-16 little-endian, dropping non-printable characters.
            labelName = string.Empty;

            try
            {
                // 0H-ndH ND表示參數數量定義 nd = 1 + PLC標籤位數*2（每個unicode 2個字）
                int ndValue = asStructure.PlcLabelParamN;

                // 單筆字數 ND* 2 + 2
                uint wordCount = asStructure.ValueParamSize;

                // 參數開始位置
                int beginAddress = asStructure.ParamAddress;

                // Opens the channel only if it is closed.
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                // 1. 設定功能碼
                _communication.AsPacketFactory.Set4221FuncParams(slaveID, beginAddress, (int)wordCount);

                // 2. 打包
                byte[] packet = _communication.AsPacketFactory.Pack(null);

                // 3. 送出封包 and 接收封包
                byte[] requestPacket = _communication.SendAndReceive(packet);

                // requestPacket holds the reply; an empty array means no answer.
                if (requestPacket.Length == 0)
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                // Checks the reply frame before its data is decoded as text.
                if (!_communication.AsPacketFactory.Unpack(requestPacket))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                // 標籤內容資料取得
                labelName = System.Text.Encoding.Unicode.GetString(_communication.AsPacketFactory.ResponseBlock.Data).RemoveNonPrintableCharacter();
            }
            catch (Exception ex)
            {
                // labelName stays empty on failure.
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // Closed only when keep-alive is off.
            if (!IsKeepCommunication)
                _communication.Close();

            // labelName holds the decoded text.
            return true;
        }

        /// <summary>
        /// 取得模組資訊
        /// </summary>
        /// <param name="slaveID"></param>
        /// <param name="bid"></param>
        /// <param name="sid"></param>
        /// <param name="asModuleInfo"></param>
        public override bool GetModuleInformation(short slaveID, int bid, int sid, out AsStructureVersionInfo asModuleInfo)
        {
            // Starts with a new object. On failure its version fields are reset before returning.
            asModuleInfo = new AsStructureVersionInfo();

            // Exceptions also reset the version fields.
            try
            {
                // Opens the channel only if it is closed.
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                // Reads 0x1C = 28 words, i.e. 56 bytes. The ASCII slices below use bytes 0–7,
                // 8–18, 19–38 and 39–55, which together fill exactly those 56 bytes.
                _communication.AsPacketFactory.Set4254FuncParams(slaveID, bid, sid, 0x0010, 0x0000, 0x001C);   // 取得模組資訊

                // No payload for a read.
                byte[] requestPacket = _communication.AsPacketFactory.Pack(null);
                byte[] responsePacket = _communication.SendAndReceive(requestPacket);

                // No reply: the version fields are cleared so that nothing partial is shown.
                if (responsePacket.Length == 0)
                {
                    asModuleInfo.ResetVersion();
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                // An exception reply also clears the fields.
                if (!_communication.AsPacketFactory.Unpack(responsePacket))
                {
                    asModuleInfo.ResetVersion();
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                //韌體版本
                asModuleInfo.FirmwareVersion = System.Text.Encoding.ASCII.GetString(_communication.AsPacketFactory.ResponseBlock.Data, 0, 8);

                //硬體版本
                asModuleInfo.HardwareVersion = System.Text.Encoding.ASCII.GetString(_communication.AsPacketFactory.ResponseBlock.Data, 8, 11);

                //產品序號
                asModuleInfo.SerialNumber = System.Text.Encoding.ASCII.GetString(_communication.AsPacketFactory.ResponseBlock.Data, 19, 20).RemoveNonPrintableCharacter();

                //MAC位址
                asModuleInfo.MacAddress = System.Text.Encoding.ASCII.GetString(_communication.AsPacketFactory.ResponseBlock.Data, 39, 17);
            }
            catch (Exception ex)
            {
                // Exceptions, including a reply shorter than 56 bytes, clear the fields as well.
                asModuleInfo.ResetVersion();
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // Closed only when keep-alive is off.
            if (!IsKeepCommunication)
                _communication.Close();

            // All four fields were filled from the same reply.
            return true;
        }

        /// <summary>
        /// 掃描功能卡為適配卡或是一般運算卡
        /// </summary>
        /// <param name="slaveID"></param>
        /// <param name="bid"></param>
        /// <param name="sid"></param>
        /// <param name="asStructureScanFunctionCard"></param>
        /// <returns></returns>
        public override bool GetFunctionCardInfo(short slaveID, int bid, int sid, out AsStructureScanFunctionCard asStructureScanFunctionCard)
        {
            // Starts with a new object, filled only by a successful Unpack.
            asStructureScanFunctionCard = new AsStructureScanFunctionCard();

            // Every return path passes through the finally block, so the close rule applies to
            // success and failure alike.
            try
            {
                // Opens the channel only if it is closed.
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                //設定讀取內容
                _communication.AsPacketFactory.Set4252FuncParamsAreaCode0020(slaveID, bid, sid);

                //打包
                byte[] packet1 = _communication.AsPacketFactory.Pack(null);

                //送出封包 and 接收封包
                byte[] requestPacket = _communication.SendAndReceive(packet1);

                // requestPacket holds the reply; an empty array means no answer.
                if (requestPacket.Length == 0)
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                // Checks the reply frame before its data is parsed.
                if (!_communication.AsPacketFactory.Unpack(requestPacket))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                // The result of the card parser is the method's result.
                return asStructureScanFunctionCard.Unpack(_communication.AsPacketFactory.ResponseBlock.Data);
            }
            catch (Exception ex)
            {
                // The message is recorded for LastErrorMessage.
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                // Closed only when keep-alive is off, on every path.
                if (!IsKeepCommunication)
                    _communication.Close();
            }
        }

        /// <summary>
        /// 參數下載
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="asSeriesDownloadInfo"></param>
        /// <param name="refAccessCode"></param>
        /// <param name="isTaskCanceled"></param>
        protected override bool DownloadCpuParameters(short slaveId, AsSeriesInfo asSeriesDownloadInfo, ReferenceInt refAccessCode, ReferenceBool isTaskCanceled)
        {
            // Only entries marked IsDownload are written, each as its own run of segments.
            foreach (ParameterInfo parameterInfo in asSeriesDownloadInfo.CpuSlotInfo.ParameterInfoList)
            {
                if (!parameterInfo.IsDownload)
                {
                    continue;
                }

                // Rounds up. With a limit of 100, for example, 250 words give 3 segments of 100,
                // 100 and 50.
                int segment = (parameterInfo.WordCount + MAX_WRITE_PARAMETER_WORD_COUNT - 1) / MAX_WRITE_PARAMETER_WORD_COUNT;

                // Segments are written in order, each as one 4222 request.
                for (int i = 0; i < segment; i++)
                {
                    // Checked before each segment, so a cancel can leave a parameter block partly
                    // written.
                    if (isTaskCanceled.Value == true)
                    {
                        return CommunicationFailedOrCancelled(Language.Cancel);
                    }

                    // Each segment starts where the previous one ended.
                    int writeAddress = (int)parameterInfo.BeginAddr + (i * MAX_WRITE_PARAMETER_WORD_COUNT);
                    int writeWordCount = MAX_WRITE_PARAMETER_WORD_COUNT;

                    // The last segment takes the remainder.
                    if (i == segment - 1)
                    {
                        writeWordCount = parameterInfo.WordCount - (i * MAX_WRITE_PARAMETER_WORD_COUNT);
                    }

                    // Payload for this segment.
                    byte[] writeData = null;
                    int writeByteCount = 0;

                    // Each word is byte-reversed before BinaryWriter writes it, so the device gets
                    // the high byte first.
                    using (MemoryStream ms = new MemoryStream())
                    using (BinaryWriter bw = new BinaryWriter(ms))
                    {
                        for (int jj = 0; jj < writeWordCount; jj++)
                        {
                            // The position of this word in the whole DataList.
                            int index = (i * MAX_WRITE_PARAMETER_WORD_COUNT) + jj;
                            //Big--->Little Endian
                            bw.Write(parameterInfo.DataList[index].ReverseBytes());
                        }

                        writeData = ms.ToArray();
                        writeByteCount = writeData.Length;
                    }

                    // Counts access-code refreshes for this segment.
                    int tryCount = 0;
                    // Starts from the shared access code, which earlier refreshes may have
                    // changed.
                    ushort accessCode = (ushort)refAccessCode.Value;
                    // Sends the same segment again after each access-code refresh, at most
                    // MAX_RETRY_COUNT + 1 times in total.
                    do
                    {
                        // The parameters are set again each pass so that the current access code
                        // is used.
                        _communication.AsPacketFactory.Set4222FuncParams(slaveId, accessCode, writeAddress, writeWordCount);

                        // Packs the same prepared payload on every pass.
                        byte[] requestPacket = _communication.AsPacketFactory.Pack(writeData, writeByteCount);
                        // Sends the segment and waits for the reply.
                        byte[] responsePacket = _communication.SendAndReceive(requestPacket);

                        // No reply ends the whole download.
                        if (responsePacket.Length == 0)
                        {
                            return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                        }

                        // An accepted reply moves on to the next segment.
                        if (_communication.AsPacketFactory.Unpack(responsePacket))
                        {
                            break;
                        }
                        else
                        {
                            // Only a 0xC222 reply with tries left leads to a refresh. Any other
                            // error, or running out of tries, fails the download.
                            if (_communication.AsPacketFactory.ResponseBlock.FuncCode != 0xC222 ||
                                (tryCount >= MAX_RETRY_COUNT))
                            {
                                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                            }
                            else
                            {
                                // Obtains a new access code, or fails if that is not possible.
                                if (!HandleResponseBlockException(slaveId, ref accessCode))
                                {
                                    return false;
                                }
                                // Stores the refreshed code so that later segments and later
                                // download steps use it.
                                refAccessCode.Value = accessCode;
                                // Counts toward the retry limit.
                                tryCount++;
                            }
                        }
                    } while (tryCount <= MAX_RETRY_COUNT);
                }
            }

            // Every marked parameter block was written.
            return true;
        }

        #region IndustrialInternetOfThings

        /// <summary>
        /// Reads how the remote I/O is configured with one 4258 request. A specific exception reply
        /// counts as configuration way 0 instead of an error.
        /// </summary>
        protected override bool GetRemoteIoConfigurationWay(short slaveId, out ushort configurationWay)
        {
            // 0 is also the value reported for the 0x8581 exception below.
            configurationWay = 0;

            // No Open call here, so the channel must already be open.
            _communication.AsPacketFactory.Set4258FuncParamsAreaCode0007(slaveId);    // 讀取卡片註冊資訊

            // No payload for a read.
            byte[] requestPacket = _communication.AsPacketFactory.Pack(null);
            byte[] responsePacket = _communication.SendAndReceive(requestPacket);

            // An empty reply means no answer.
            if (responsePacket.Length == 0)
            {
                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
            }

            // An unpack failure is not always an error; the exception code decides.
            if (!_communication.AsPacketFactory.Unpack(responsePacket))
            {
                // Exception code 0x8581 is accepted, with configuration way 0 and a true return.
                if (_communication.AsPacketFactory.ResponseBlock.ExceptCode == 0x8581)
                {
                    configurationWay = 0;
                }
                else
                {
                    // Any other exception reply fails.
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
            }
            else
            {
                // The factory decodes the value from the reply.
                configurationWay = _communication.AsPacketFactory.ResponseBlock.ConfigurationWay;
            }

            // configurationWay holds the decoded value or 0.
            return true;
        }

        /// <summary>
        /// 參數上傳
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="asStructure"></param>
        /// <param name="asSeriesUploadInfo"></param>
        /// <param name="isTaskCanceled"></param>
        protected override bool UploadCpuParameters(short slaveId, AsStructureUpload asStructure, AsSeriesInfo asSeriesUploadInfo, ReferenceBool isTaskCanceled)
        {
            // Creates the slot info and parameter list if missing, so that the results can be
            // appended.
            if (asSeriesUploadInfo.CpuSlotInfo == null)
            {
                asSeriesUploadInfo.CpuSlotInfo = new AsSeriesSlotInfo();
            }

            // Entries from earlier calls are kept; this method only appends.
            if (asSeriesUploadInfo.CpuSlotInfo.ParameterInfoList == null)
            {
                asSeriesUploadInfo.CpuSlotInfo.ParameterInfoList = new List<ParameterInfo>();
            }

            // Each ParamRW entry becomes one contiguous parameter block.
            foreach (var paramRW in asStructure.ParamRWList)
            {
                // Checked before each block.
                if (isTaskCanceled.Value == true)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }

                // Turns the entry's parameter number text into a list; only its first and last
                // numbers set the range.
                List<uint> paramNoList = paramRW.ParamNo.SplitParamNoToList();

                // An entry that yields no numbers is skipped and adds no block.
                if (paramNoList.Count > 0)
                {
                    // The last number ends the range.
                    uint lastParamNo = paramNoList[paramNoList.Count - 1];

                    // The first and last numbers are looked up in the description's parameter
                    // table.
                    var beginParam = asStructure.DdfParameterValueList.FirstOrDefault(x => x.Param_N == paramNoList[0]);
                    var endParam = asStructure.DdfParameterValueList.FirstOrDefault(x => x.Param_N == lastParamNo);

                    // The word count spans from the first parameter's address to the end of the
                    // last one, as computed by GetAddressLengthBetweenParams.
                    int wordCount = (int)Common.Interface.DeviceBase.ParameterOperator.GetAddressLengthBetweenParams(beginParam, endParam);
                    // Addresses are stored as hex text.
                    ushort beginAddress = Convert.ToUInt16(beginParam.Address, 16);

                    // DataList receives the words in address order.
                    var parameterInfo = new ParameterInfo
                    {
                        BeginAddr = beginAddress,
                        WordCount = (ushort)wordCount,
                        DataList = new List<ushort>()
                    };

                    // Rounds up. With a limit of 100, for example, 250 words give 3 reads.
                    int segment = (wordCount + MAX_READ_PARAMETER_WORD_COUNT - 1) / MAX_READ_PARAMETER_WORD_COUNT;

                    // Reads the segments in order, each as one 4221 request.
                    for (int i = 0; i < segment; i++)
                    {
                        // Checked before each segment.
                        if (isTaskCanceled.Value == true)
                        {
                            return CommunicationFailedOrCancelled(Language.Cancel);
                        }

                        // Each read starts where the previous one ended.
                        int readAddress = beginAddress + (i * MAX_READ_PARAMETER_WORD_COUNT);
                        // Full reads use the per-request limit.
                        int readWordCount = MAX_READ_PARAMETER_WORD_COUNT;

                        // The last read takes the remainder.
                        if (i == segment - 1)
                        {
                            readWordCount = wordCount - (i * MAX_READ_PARAMETER_WORD_COUNT);
                        }

                        // Reads readWordCount words from readAddress.
                        _communication.AsPacketFactory.Set4221FuncParams(slaveId, readAddress, readWordCount);

                        // No payload for a read.
                        byte[] requestPacket = _communication.AsPacketFactory.Pack(null);
                        byte[] responsePacket = _communication.SendAndReceive(requestPacket);

                        // No reply and an exception reply are treated alike.
                        if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                        {
                            return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                        }

                        // The requested count must equal the word count in the factory's request
                        // block, or the upload stops with WordCountIncorrect.
                        if (readWordCount != _communication.AsPacketFactory.RequestBlock.WordCount)
                        {
                            return CommunicationFailedOrCancelled(Language.WordCountIncorrect);
                        }

                        // A request for 0 words adds nothing.
                        if (_communication.AsPacketFactory.RequestBlock.WordCount > 0)
                        {
                            using (var ms = new MemoryStream(_communication.AsPacketFactory.ResponseBlock.Data))
                            using (var br = new BinaryReader(ms))
                            {
                                // Each word arrives high byte first and is reversed into host
                                // order.
                                for (int jj = 0; jj < readWordCount; jj++)
                                {
                                    //Little--->Big Endian
                                    ushort value = br.ReadUInt16().ReverseBytes();
                                    // Appended in address order.
                                    parameterInfo.DataList.Add(value);
                                }
                            }
                        }
                    }

                    // The block is added only after all of its segments were read.
                    asSeriesUploadInfo.CpuSlotInfo.ParameterInfoList.Add(parameterInfo);
                }

            }

            // Each non-empty ParamRW entry produced one block.
            return true;
        }

        /// <summary>
        /// データ交換 上傳
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="asStructure"></param>
        /// <param name="asSeriesUploadInfo"></param>
        /// <param name="isTaskCanceled"></param>
        protected override bool UploadCpuDataExchangeList(short slaveId, AsStructureUpload asStructure, AsSeriesInfo asSeriesUploadInfo, ReferenceBool isTaskCanceled)
        {
            // Each data-exchange table in the description becomes one AsDataExchange object.
            foreach (Common.Interface.DescriptionFile.IDataExchange dataExchange in asStructure.DataExchangeList)
            {
                // The header comes from the description; the items and trailer come from the
                // device below.
                AsDataExchange asDataExchange = new AsDataExchange
                {
                    Id = (byte)dataExchange.Id,
                    Name = dataExchange.Name,
                    ProtocolType = dataExchange.ProtocolType,
                    Connections = Convert.ToUInt16(dataExchange.MaxConnections),
                    BeginAddress = Convert.ToUInt16(dataExchange.Address, 16)
                };

                // The same hex address is parsed again as the start of the reads.
                int readBeginAddr = Convert.ToUInt16(dataExchange.Address, 16);
                // ModbusTCP items carry an extra 4-byte RemoteIp, so they are longer.
                bool isModbusTCP = asDataExchange.ProtocolType == ProtocolType.ModbusTCP;
                // The word length of one item, which sets the stride between segment addresses.
                int dataExchangeItemDataWordLength = isModbusTCP ? MODBUSTCP_DATA_EXCHANGE_ITEM_WORD_LENGTH : MODBUS_DATA_EXCHANGE_ITEM_WORD_LENGTH;

                // Creates the item list if missing.
                if (asDataExchange.DataExchangeItemList == null)
                {
                    asDataExchange.DataExchangeItemList = new List<AsDataExchangeItem>();
                }

                // Rounds up. With 10 connections and 4 items per read, for example, there are 3
                // reads of 4, 4 and 2 items.
                int segment = (asDataExchange.Connections + MAX_READ_DATA_EXCHANGE_COUNT - 1) / MAX_READ_DATA_EXCHANGE_COUNT;

                // Reads the segments in order.
                for (int i = 0; i < segment; i++)
                {
                    // Checked before each segment.
                    if (isTaskCanceled.Value == true)
                    {
                        return CommunicationFailedOrCancelled(Language.Cancel);
                    }

                    // Each segment starts a full segment of items further on.
                    int readAddress = readBeginAddr + (i * MAX_READ_DATA_EXCHANGE_COUNT * dataExchangeItemDataWordLength);
                    // Full segments hold the maximum number of items.
                    int readConnections = MAX_READ_DATA_EXCHANGE_COUNT;
                    // Full segments read exactly their items' words.
                    int readDataWordCount = MAX_READ_DATA_EXCHANGE_COUNT * dataExchangeItemDataWordLength;

                    // The last segment reads the remaining items plus the trailer words.
                    if (i == segment - 1)
                    {
                        // Items left for the last segment.
                        readConnections = asDataExchange.Connections - (i * MAX_READ_DATA_EXCHANGE_COUNT);
                        // Adds DATA_EXCHANGE_LAST_DATA_WORD_LENGTH for the trailer read at the end
                        // of this segment.
                        readDataWordCount = readConnections * dataExchangeItemDataWordLength + DATA_EXCHANGE_LAST_DATA_WORD_LENGTH;
                    }

                    // Reads the computed number of words.
                    _communication.AsPacketFactory.Set4221FuncParams(slaveId, readAddress, readDataWordCount);

                    // No payload for a read.
                    byte[] requestPacket = _communication.AsPacketFactory.Pack(null);
                    byte[] responsePacket = _communication.SendAndReceive(requestPacket);

                    // No reply and an exception reply are treated alike.
                    if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                    {
                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                    }

                    // A read of 0 words is not parsed.
                    if (_communication.AsPacketFactory.RequestBlock.WordCount > 0)
                    {
                        using (var ms = new MemoryStream(_communication.AsPacketFactory.ResponseBlock.Data))
                        using (var br = new BinaryReader(ms))
                        {
                            // Items are read back to back with no padding.
                            for (int ii = 0; ii < readConnections; ii++)
                            {
                                // The item fields read here take 48 bytes, or 52 with RemoteIp.
                                // Multi-byte values arrive high byte first and are reversed; byte
                                // arrays are kept as sent.
                                AsDataExchangeItem asDataExchangeItem = new AsDataExchangeItem
                                {
                                    Enabled = br.ReadUInt16().ReverseBytes(),
                                    StationId = br.ReadUInt16().ReverseBytes()
                                };

                                // Only ModbusTCP items carry the remote IP.
                                if (isModbusTCP)
                                {
                                    asDataExchangeItem.RemoteIp = br.ReadBytes(4);
                                }

                                // Stored as raw bytes.
                                asDataExchangeItem.RemoteDeviceType = br.ReadBytes(8);
                                // Stored as raw bytes.
                                asDataExchangeItem.RemoteDeviceFirmwareVersion = br.ReadBytes(4);
                                // Reversed into host order.
                                asDataExchangeItem.Reserved1 = br.ReadUInt16().ReverseBytes();
                                // Single bytes need no reversal.
                                asDataExchangeItem.Reserved2 = br.ReadByte();
                                // Single byte.
                                asDataExchangeItem.AddressType = br.ReadByte();
                                // The four addresses are 32-bit values, each reversed.
                                asDataExchangeItem.OutAddress = br.ReadUInt32().ReverseBytes();
                                // Reversed like the other addresses.
                                asDataExchangeItem.WriteAddress = br.ReadUInt32().ReverseBytes();
                                // Reversed like the other addresses.
                                asDataExchangeItem.InAddress = br.ReadUInt32().ReverseBytes();
                                // Reversed like the other addresses.
                                asDataExchangeItem.ReadAddress = br.ReadUInt32().ReverseBytes();
                                // The quantities, function codes, interval and timeout are 16-bit
                                // values.
                                asDataExchangeItem.WriteQuantity = br.ReadUInt16().ReverseBytes();
                                // Reversed into host order.
                                asDataExchangeItem.ReadQuantity = br.ReadUInt16().ReverseBytes();
                                // Reversed into host order.
                                asDataExchangeItem.WriteFunctionCode = br.ReadUInt16().ReverseBytes();
                                // Reversed into host order.
                                asDataExchangeItem.ReadFunctionCode = br.ReadUInt16().ReverseBytes();
                                // Reversed into host order.
                                asDataExchangeItem.RequestPacketInterval = br.ReadUInt16().ReverseBytes();
                                // Reversed into host order.
                                asDataExchangeItem.Timeout = br.ReadUInt16().ReverseBytes();

                                // Items are appended in connection order across segments.
                                asDataExchange.DataExchangeItemList.Add(asDataExchangeItem);
                            }

                            //最後一次讀取多讀兩個WORD的尾巴 OPMODE & 檢查碼
                            if (i == segment - 1)
                            {
                                // Trailer: an OpMode byte, then a byte that is Reserved for
                                // ModbusTCP or AutoScanEnable otherwise, then a 16-bit checksum.
                                // That is 4 bytes, i.e. 2 words.
                                asDataExchange.OpMode = br.ReadByte();

                                // The second trailer byte is read as Reserved for ModbusTCP.
                                if (isModbusTCP)
                                {
                                    // Raw byte.
                                    asDataExchange.Reserved = br.ReadByte();
                                }
                                else
                                {
                                    // AutoScanEnable for non-TCP tables.
                                    asDataExchange.AutoScanEnable = br.ReadByte();
                                }

                                // The checksum is reversed into host order.
                                asDataExchange.Checksum = br.ReadUInt16().ReverseBytes();
                            }
                        }
                    }
                }

                // The table is appended once all of its segments were read.
                asSeriesUploadInfo.CpuSlotInfo.DataExchangeList.Add(asDataExchange);
            }

            // Every table in the description was read.
            return true;
        }

        /// <summary>
        /// データ交換 下載
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="asSeriesDownloadInfo"></param>
        /// <param name="refAccessCode"></param>
        /// <param name="isTaskCanceled"></param>
        protected override bool DownloadCpuDataExchangeList(short slaveId, AsSeriesInfo asSeriesDownloadInfo, ReferenceInt refAccessCode, ReferenceBool isTaskCanceled)
        {
            // Only tables marked IsDownload are written.
            foreach (AsDataExchange asDataExchange in asSeriesDownloadInfo.CpuSlotInfo.DataExchangeList)
            {
                // Unmarked tables are skipped without any device traffic.
                if (!asDataExchange.IsDownload)
                {
                    continue;
                }

                // Number of write requests, rounded up from the connection count.
                int segment = (asDataExchange.Connections + MAX_WRITE_DATA_EXCHANGE_COUNT - 1) / MAX_WRITE_DATA_EXCHANGE_COUNT;

                // Writes start at the table's stored BeginAddress.
                int writeBeginAddr = asDataExchange.BeginAddress;
                // Selects the item layout, as in the upload.
                bool isModbusTCP = asDataExchange.ProtocolType == ProtocolType.ModbusTCP;
                // Word length of one item.
                int dataExchangeItemDataWordLength = isModbusTCP ? MODBUSTCP_DATA_EXCHANGE_ITEM_WORD_LENGTH : MODBUS_DATA_EXCHANGE_ITEM_WORD_LENGTH;

                // Writes the segments in order.
                for (int i = 0; i < segment; i++)
                {
                    // Start address of this segment's items.
                    int writeAddress = writeBeginAddr + (i * MAX_READ_DATA_EXCHANGE_COUNT * dataExchangeItemDataWordLength);
                    // Full segments write the maximum number of items.
                    int writeConnections = MAX_READ_DATA_EXCHANGE_COUNT;
                    // Full segments write only item words.
                    int writeDataWordCount = MAX_READ_DATA_EXCHANGE_COUNT * dataExchangeItemDataWordLength;

                    // The last segment adds the trailer words.
                    if (i == segment - 1)
                    {
                        // Items left for the last segment.
                        writeConnections = asDataExchange.Connections - (i * MAX_READ_DATA_EXCHANGE_COUNT);
                        // Item words plus the trailer words.
                        writeDataWordCount = writeConnections * dataExchangeItemDataWordLength + DATA_EXCHANGE_LAST_DATA_WORD_LENGTH;
                    }

                    // Payload for this segment.
                    byte[] writeData = null;
                    int writeByteCount = 0;

                    // Builds the payload in exactly the layout that UploadCpuDataExchangeList
                    // reads, so a table can be uploaded and written back unchanged.
                    using (MemoryStream ms = new MemoryStream())
                    using (BinaryWriter bw = new BinaryWriter(ms))
                    {
                        for (int ii = 0; ii < writeConnections; ii++)
                        {
                            // The position of this item in DataExchangeItemList.
                            int itemIndex = i * MAX_READ_DATA_EXCHANGE_COUNT + ii;

                            // The list must hold an item for every connection.
                            AsDataExchangeItem asDataExchangeItem = asDataExchange.DataExchangeItemList[itemIndex];

                            //Big--->Little Endian
                            bw.Write(asDataExchangeItem.Enabled.ReverseBytes());
                            // Reversed so that the high byte goes first.
                            bw.Write(asDataExchangeItem.StationId.ReverseBytes());

                            // RemoteIp is written only for ModbusTCP, mirroring the upload.
                            if (isModbusTCP)
                            {
                                // Raw 4 bytes.
                                bw.Write(asDataExchangeItem.RemoteIp);
                            }

                            // Raw bytes, written as stored.
                            bw.Write(asDataExchangeItem.RemoteDeviceType);
                            // Raw bytes.
                            bw.Write(asDataExchangeItem.RemoteDeviceFirmwareVersion);
                            // Reversed.
                            bw.Write(asDataExchangeItem.Reserved1.ReverseBytes());
                            // Single byte.
                            bw.Write(asDataExchangeItem.Reserved2);
                            // Single byte.
                            bw.Write(asDataExchangeItem.AddressType);

                            // The four addresses, each reversed.
                            bw.Write(asDataExchangeItem.OutAddress.ReverseBytes());
                            // Reversed.
                            bw.Write(asDataExchangeItem.WriteAddress.ReverseBytes());
                            // Reversed.
                            bw.Write(asDataExchangeItem.InAddress.ReverseBytes());
                            // Reversed.
                            bw.Write(asDataExchangeItem.ReadAddress.ReverseBytes());

                            // The quantities, reversed.
                            bw.Write(asDataExchangeItem.WriteQuantity.ReverseBytes());
                            // Reversed.
                            bw.Write(asDataExchangeItem.ReadQuantity.ReverseBytes());

                            // The function codes, reversed.
                            bw.Write(asDataExchangeItem.WriteFunctionCode.ReverseBytes());
                            // Reversed.
                            bw.Write(asDataExchangeItem.ReadFunctionCode.ReverseBytes());

                            // Interval and timeout, reversed.
                            bw.Write(asDataExchangeItem.RequestPacketInterval.ReverseBytes());
                            // Reversed.
                            bw.Write(asDataExchangeItem.Timeout.ReverseBytes());
                        }

                        //最後一次寫入OPMODE & 檢查碼
                        if (i == segment - 1)
                        {
                            // Trailer, written only in the last segment: OpMode, then Reserved or
                            // AutoScanEnable, then the reversed checksum.
                            bw.Write(asDataExchange.OpMode);

                            // The second byte depends on the protocol, as in the upload.
                            if (isModbusTCP)
                            {
                                // ModbusTCP tables.
                                bw.Write(asDataExchange.Reserved);
                            }
                            else
                            {
                                // Other tables.
                                bw.Write(asDataExchange.AutoScanEnable);
                            }

                            // The checksum goes last, high byte first.
                            bw.Write(asDataExchange.Checksum.ReverseBytes());
                        }

                        // Payload complete for this segment.
                        writeData = ms.ToArray();
                        // Byte count for Pack.
                        writeByteCount = writeData.Length;
                    }

                    // Counts access-code refreshes for this segment.
                    int tryCount = 0;
                    // Starts from the shared access code.
                    ushort accessCode = (ushort)refAccessCode.Value;
                    // Resends the same segment after each refresh, at most MAX_RETRY_COUNT + 1
                    // times.
                    do
                    {
                        // The parameters are set again each pass so that the current access code
                        // is used.
                        _communication.AsPacketFactory.Set4222FuncParams(slaveId, accessCode, writeAddress, writeDataWordCount);

                        // Same payload on every pass.
                        byte[] requestPacket = _communication.AsPacketFactory.Pack(writeData, writeByteCount);
                        // Sends the segment and waits for the reply.
                        byte[] responsePacket = _communication.SendAndReceive(requestPacket);

                        // No reply ends the whole download.
                        if (responsePacket.Length == 0)
                        {
                            return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                        }

                        // An accepted reply moves on to the next segment.
                        if (_communication.AsPacketFactory.Unpack(responsePacket))
                        {
                            break;
                        }
                        else
                        {
                            // Only a 0xC222 reply with tries left is retried.
                            if (_communication.AsPacketFactory.ResponseBlock.FuncCode != 0xC222 ||
                                (tryCount >= MAX_RETRY_COUNT))
                            {
                                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                            }
                            else
                            {
                                // Gets a new access code or gives up.
                                if (!HandleResponseBlockException(slaveId, ref accessCode))
                                {
                                    return false;
                                }
                                // Shares the refreshed code with later segments and later download
                                // steps.
                                refAccessCode.Value = accessCode;
                                // Counts toward the retry limit.
                                tryCount++;
                            }
                        }
                    } while (tryCount <= MAX_RETRY_COUNT);
                }
            }

            // Every marked table was written.
            return true;
        }

        /// <summary>
        /// 上傳IO設定開關數值
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="enables"></param>
        protected override bool UploadModuleEnablesOfIoAllocationSetting(short slaveId, out bool[] enables)
        {
            // One flag per possible module. Positions the reply does not cover stay false.
            enables = new bool[MAX_MODULE_QUANTITY_ON_CPU_GROUP];

            // Every path closes in finally unless keep-alive is set.
            try
            {
                // Request payload: start address and count.
                byte[] innerReadData = null;

                // Sets the 4201 read of the actual module enable switches.
                _communication.AsPacketFactory.Set4201FuncParams(slaveId);    // 讀取IO組態配置實際開關(FunctionCode:0x4201)

                using (MemoryStream ms = new MemoryStream())
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    // Start address, written high byte first.
                    uint beginAddress = DeviceAddress.SM(230);
                    bw.Write(beginAddress.ReverseBytes());
                    // Number of switches to read, also high byte first.
                    bw.Write(((ushort)MAX_MODULE_QUANTITY_ON_CPU_GROUP).ReverseBytes());

                    // A 6-byte payload.
                    innerReadData = ms.ToArray();
                }

                // Opens the channel only if it is closed.
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                // Sends the read request.
                byte[] requestPacket = _communication.AsPacketFactory.Pack(innerReadData, innerReadData.Length);
                byte[] responsePacket = _communication.SendAndReceive(requestPacket);

                // No reply and an exception reply are treated alike.
                if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                // The next position in enables to fill.
                int count = 0;

                // Bits are taken from the raw reply after its first 7 bytes, not from
                // ResponseBlock.Data.
                for (int i = 0; i < responsePacket.Skip(7).ToArray().Length; i++)
                {
                    // One byte at a time.
                    byte[] temp = new byte[1];

                    // Copies the current byte into temp.
                    Array.Copy(responsePacket.Skip(7).ToArray(), i, temp, 0, 1);

                    // BitArray puts the least significant bit first, so byte 0x05 gives true,
                    // false, true, then five false values.
                    System.Collections.BitArray bitArray = new System.Collections.BitArray(temp);

                    for (int j = 0; j < bitArray.Count; j++)
                    {
                        // Filled in bit order across all bytes.
                        enables[count] = bitArray[j];
                        count++;
                    }
                }
            }
            catch (Exception ex)
            {
                // The message is recorded for LastErrorMessage.
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                // Closed only when keep-alive is off.
                if (!IsKeepCommunication)
                    _communication.Close();
            }

            // enables holds the device switches.
            return true;
        }

        /// <summary>
        /// 上傳標籤
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="tagRawData"></param>
        /// <param name="isTaskCanceled"></param>
        protected override bool UploadTagRawData(short slaveId, out TagRawData tagRawData, ReferenceBool isTaskCanceled)
        {
            // Starts not-empty with no data; the branches below set both fields.
            tagRawData = new TagRawData();

            // Every path closes in finally unless keep-alive is set.
            try
            {
                // The total length read from the first 4 bytes of the tag area.
                uint totalTagRawDataLength = 0;

                // A zero-filled buffer sent as the payload of the first request.
                byte[] tempUploadData = new byte[MAX_READ_RAW_DATA_LENGTH];

                // The first request reads from offset 0. There is no Open call before it, so the
                // channel must already be open.
                _communication.AhPacketFactory.Set4211FuncParamsProgramType0404(slaveId, 0x00, MAX_READ_RAW_DATA_LENGTH);    // 取得標籤資料總長度

                // Sends the first request with its payload.
                byte[] requestPacket1 = _communication.AhPacketFactory.Pack(tempUploadData, tempUploadData.Length);
                byte[] responsePacket1 = _communication.SendAndReceive(requestPacket1);

                // Uses the Ah factory's error text.
                if (responsePacket1.Length == 0 || !_communication.AhPacketFactory.Unpack(responsePacket1))
                {
                    return CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                }

                // The first 4 bytes, high byte first, are the total tag length.
                using (MemoryStream ms = new MemoryStream(_communication.AhPacketFactory.ResponseBlock.Data))
                using (BinaryReader br = new BinaryReader(ms))
                {
                    totalTagRawDataLength = br.ReadUInt32().ReverseBytes();
                }

                // A length of 0 means no tags are defined.
                if (totalTagRawDataLength == 0)
                {
                    // 全部標籤未定義
                    tagRawData.IsAllTagEmpty = true;
                    // Set to an empty array, not null, so later code can read its Length.
                    tagRawData.TotalTagRawData = new byte[0];
                }
                else
                {
                    // 讀取的有標籤未定義
                    tagRawData.IsAllTagEmpty = false;

                    // Size of the length field (4). The tag data starts after it.
                    int totalLengthOfByte = BitConverter.GetBytes(totalTagRawDataLength).Length;

                    // 0xFFFFFFFF means there is no length in the first field. The next 4 bytes, at
                    // offset 4, are read as the length instead.
                    if (totalTagRawDataLength == uint.MaxValue)
                    {
                        //重新下封包確認是否為 4294967295(無總長度資訊時) 改抓取後面的總length
                        _communication.AhPacketFactory.Set4211FuncParamsProgramType0404(slaveId, totalLengthOfByte, MAX_READ_RAW_DATA_LENGTH);

                        // Opens the channel only if it is closed.
                        if (!_communication.IsConnected())
                        {
                            _communication.Open();
                        }

                        // No payload for this read.
                        requestPacket1 = _communication.AhPacketFactory.Pack(null);
                        responsePacket1 = _communication.SendAndReceive(requestPacket1);

                        // No reply and an exception reply are treated alike.
                        if (responsePacket1.Length == 0 || !_communication.AhPacketFactory.Unpack(responsePacket1))
                        {
                            return CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                        }

                        //! 確認是否為全部標籤未定義
                        if (_communication.AhPacketFactory.ResponseBlock.Data.All(x => { return x == 0xFF; }))
                        {
                            // 全部標籤未定義
                            tagRawData.IsAllTagEmpty = true;
                            //! 還是要new byte array
                            tagRawData.TotalTagRawData = new byte[0];

                            // Returns early; the finally block still closes the channel.
                            return true;
                        }

                        // The second field gives the length, high byte first.
                        using (MemoryStream ms = new MemoryStream(_communication.AhPacketFactory.ResponseBlock.Data))
                        using (BinaryReader br = new BinaryReader(ms))
                        {
                            // The real total length.
                            totalTagRawDataLength = br.ReadUInt32().ReverseBytes();
                        }

                        // The data now starts after both length fields, at offset 8.
                        totalLengthOfByte += BitConverter.GetBytes(totalTagRawDataLength).Length;
                    }

                    // Rounds up. For example, a limit of 200 and 450 bytes give 3 reads of 200,
                    // 200 and 50.
                    double segment = Math.Ceiling(totalTagRawDataLength * 1.0 / MAX_READ_RAW_DATA_LENGTH);

                    // A total of 0 here leaves TotalTagRawData unset.
                    if (segment == 0)
                    {
                        return true;
                    }

                    // Collects the read chunks in order.
                    using (MemoryStream tagRawDataStream = new MemoryStream())
                    {
                    // Reads the segments in order.
                    for (int i = 0; i < segment; i++)
                    {
                        // Checked before each segment.
                        if (isTaskCanceled.Value == true)
                        {
                            // The cancel message is recorded.
                            return CommunicationFailedOrCancelled(Language.Cancel);
                        }

                        // The offset skips the length fields, then moves one full chunk per
                        // segment.
                        int readAddress = totalLengthOfByte + i * MAX_READ_RAW_DATA_LENGTH;
                        // Despite the name, this is a byte count.
                        int readWordCount = MAX_READ_RAW_DATA_LENGTH;

                        // The last read takes the remainder.
                        if (i == segment - 1)
                        {
                            // Bytes left for the last read.
                            readWordCount = ((int)(totalTagRawDataLength) - (i * MAX_READ_RAW_DATA_LENGTH));
                        }

                        // Offset and length for this read.
                        _communication.AhPacketFactory.Set4211FuncParamsProgramType0404(slaveId, readAddress, readWordCount);

                        // Opens the channel only if it is closed.
                        if (!_communication.IsConnected())
                        {
                            _communication.Open();
                        }

                        // No payload for a read.
                        requestPacket1 = _communication.AhPacketFactory.Pack(null);
                        // Sends the read and waits for the reply.
                        responsePacket1 = _communication.SendAndReceive(requestPacket1);

                        // No reply and an exception reply are treated alike.
                        if (responsePacket1.Length == 0 || !_communication.AhPacketFactory.Unpack(responsePacket1))
                        {
                            return CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                        }

                        // Only the requested number of bytes is kept from each reply.
                        tagRawDataStream.Write(_communication.AhPacketFactory.ResponseBlock.Data, 0, readWordCount);
                    }

                    // The tag bytes without the length fields.
                    tagRawData.TotalTagRawData = tagRawDataStream.ToArray();
                    }
                }
            }
            catch (Exception ex)
            {
                // The message is recorded for LastErrorMessage.
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                // Closed only when keep-alive is off.
                if (!IsKeepCommunication)
                    _communication.Close();
            }

            // tagRawData is filled on every path that gets here.
            return true;
        }

        /// <summary>
        /// 下載IO設定開關數值
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="moduleEnable"></param>
        protected override bool DownloadModuleEnablesOfIoAllocationSetting(short slaveId, AsSeriesModuleEnable moduleEnable)
        {
            // Nothing is sent when there is no configuration to write.
            if (!moduleEnable.HasModuleConfigurationEnable)
            {
                // Counts as success.
                return true;
            }

            // Every path closes in finally unless keep-alive is set.
            try
            {
                // Fixed size. Positions not covered by ModuleConfigurationEnable stay false.
                bool[] innerWriteData = new bool[MAX_MODULE_QUANTITY_ON_CPU_GROUP];
                // Copies the flags the caller provided.
                Array.Copy(moduleEnable.ModuleConfigurationEnable, 0, innerWriteData, 0, moduleEnable.ModuleConfigurationEnable.Length);

                // Payload for the request.
                byte[] testData = null;

                // Sets the 4203 write of the actual module enable switches.
                _communication.AsPacketFactory.Set4203FuncParams(slaveId);    // 寫入IO組態配置實際開關(FunctionCode:0x4203)

                // Payload: start address, bit count, byte count, then the packed bits.
                using (MemoryStream ms = new MemoryStream())
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    // The same start address that the upload reads.
                    uint beginAddress = DeviceAddress.SM(230);
                    // High byte first.
                    bw.Write(beginAddress.ReverseBytes());

                    // Bit count.
                    int size = MAX_MODULE_QUANTITY_ON_CPU_GROUP;
                    // High byte first.
                    bw.Write(((ushort)size).ReverseBytes());

                    // Byte count. For example, 64 bits become 8 bytes.
                    ushort setting = (ushort)(size / 8);
                    // High byte first.
                    bw.Write(setting.ReverseBytes());

                    // 布林陣列轉成Bytes
                    byte[] writeValueBytes = new byte[size / 8];
                    // The next flag to pack.
                    int innerWriteDataCount = 0;

                    // Packs 8 flags per byte.
                    for (int i = 0; i < writeValueBytes.Length; i++)
                    {
                        // One group of 8 flags.
                        bool[] temp = new bool[8];
                        // Takes the next 8 flags.
                        Array.Copy(innerWriteData, innerWriteDataCount, temp, 0, 8);

                        // BitArray.CopyTo puts the first flag in the least significant bit, the
                        // same order the upload reads. Flags true, false, true, then five false,
                        // give 0x05.
                        var bitArray = new System.Collections.BitArray(temp);
                        // Target for the single packed byte.
                        byte[] t = new byte[1];
                        // Writes the 8 bits into that byte.
                        bitArray.CopyTo(t, 0);
                        // Stores the packed byte.
                        writeValueBytes[i] = t[0];
                        // Moves on to the next 8 flags.
                        innerWriteDataCount += 8;
                    }
                    // The packed bytes go after the header words.
                    bw.Write(writeValueBytes);
                    // Payload complete.
                    testData = ms.ToArray();
                }

                // Opens the channel only if it is closed.
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                // Sends the write request.
                byte[] requestPacket2 = _communication.AsPacketFactory.Pack(testData, testData.Length);
                byte[] responsePacket2 = _communication.SendAndReceive(requestPacket2);

                // No reply and an exception reply are treated alike.
                if (responsePacket2.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket2))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
            }
            catch (Exception ex)
            {
                // The message is recorded for LastErrorMessage.
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                // Closed only when keep-alive is off.
                if (!IsKeepCommunication)
                    _communication.Close();
            }

            // The device acknowledged the switches.
            return true;
        }

        /// <summary>
        /// 下載標籤
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="accessCode"></param>
        /// <param name="tagRawData"></param>
        /// <param name="isTaskCanceled"></param>
        protected override bool DownloadTagRawData(short slaveId, ReferenceInt accessCode, TagRawData tagRawData, ReferenceBool isTaskCanceled)
        {
            // Every path closes in finally unless keep-alive is set.
            try
            {
                // Writes start at the beginning of the tag area.
                int writeBeginAddress = 0;

                // 用來傳遞給ModbusPacketFactory的參數
                byte[] writeData = null;
                // Request packet, reused for each exchange.
                byte[] requestPacket = null;
                // Reply packet, reused for each exchange.
                byte[] responsePacket = null;

                // With no tags, one block of zeros is written at address 0 instead of the data.
                if (tagRawData.IsAllTagEmpty)
                {
                    // 下一個長度為 0 的標準Tag(清空所有標籤)
                    byte[] emptyTagByteArray = new byte[MAX_WRITE_RAW_DATA_LENGTH];

                    // Sets every byte of the block to 0.
                    for (int i = 0; i < MAX_WRITE_RAW_DATA_LENGTH; i++)
                    {
                        emptyTagByteArray[i] = 0;
                    }

                    // Writes at address 0 with the current access code.
                    _communication.AhPacketFactory.Set4212FuncParams(slaveId, accessCode.Value, 0x404, 0);

                    // Opens the channel only if it is closed.
                    if (!_communication.IsConnected())
                    {
                        _communication.Open();
                    }

                    // Sends the zero block.
                    requestPacket = _communication.AhPacketFactory.Pack(emptyTagByteArray, emptyTagByteArray.Length);
                    responsePacket = _communication.SendAndReceive(requestPacket);

                    // No reply and an exception reply are treated alike.
                    if (responsePacket.Length == 0 || !_communication.AhPacketFactory.Unpack(responsePacket))
                    {
                        return CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                    }
                }
                else
                {
                    // Payload: a 4-byte length, high byte first, then the tag bytes. This is the
                    // layout that UploadTagRawData reads back, so 10 tag bytes become 14 bytes.
                    using (MemoryStream ms = new MemoryStream())
                    using (BinaryWriter bw = new BinaryWriter(ms))
                    {
                        //先寫長度
                        bw.Write(((uint)tagRawData.TotalTagRawData.Length).ReverseBytes());

                        //再寫內容
                        bw.Write(tagRawData.TotalTagRawData, 0, tagRawData.TotalTagRawData.Length);

                        // The full payload, written in chunks below.
                        writeData = ms.ToArray();
                    }

                    // Rounds up over the whole payload, length field included.
                    double segment = Math.Ceiling(writeData.Length * 1.0 / MAX_WRITE_RAW_DATA_LENGTH);

                    // Writes the chunks in order.
                    for (int i = 0; i < segment; i++)
                    {
                        // Checked before each chunk, so a cancel can leave the tag area partly
                        // written.
                        if (isTaskCanceled.Value == true)
                        {
                            return CommunicationFailedOrCancelled(Language.Cancel);
                        }

                        // Used both as the device address and as the index into writeData.
                        int writeAddress = writeBeginAddress + i * MAX_WRITE_RAW_DATA_LENGTH;
                        // Despite the name, this is a byte count.
                        int writeWordCount = MAX_WRITE_RAW_DATA_LENGTH;

                        // The last chunk takes the remainder.
                        if (i == segment - 1)
                        {
                            // Bytes left for the last chunk.
                            writeWordCount = writeData.Length - (i * MAX_WRITE_RAW_DATA_LENGTH);
                        }

                        // Write parameters with the current access code and this chunk's address.
                        _communication.AhPacketFactory.Set4212FuncParams(slaveId, accessCode.Value, 0x404, writeAddress);

                        // Opens the channel only if it is closed.
                        if (!_communication.IsConnected())
                        {
                            _communication.Open();
                        }

                        // Exactly this chunk's bytes.
                        byte[] content = new byte[writeWordCount];
                        // Copies the chunk out of the full payload.
                        Array.Copy(writeData, writeAddress, content, 0, writeWordCount);

                        // Sends the chunk.
                        requestPacket = _communication.AhPacketFactory.Pack(content, content.Length);
                        // Waits for the reply.
                        responsePacket = _communication.SendAndReceive(requestPacket);

                        // Any failed chunk ends the download.
                        if (responsePacket.Length == 0 || !_communication.AhPacketFactory.Unpack(responsePacket))
                        {
                            return CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                        }
                    }
                }

                // 產生標籤用的結束封包
                _communication.AhPacketFactory.Set4212FuncParamsAreaCode0003(slaveId, accessCode.Value);

                // Both branches end with the area-code 0003 write set on the previous line.
                requestPacket = _communication.AhPacketFactory.Pack(null);
                // Sends it and waits for the reply.
                responsePacket = _communication.SendAndReceive(requestPacket);

                // A failed end write is reported like any other write.
                if (responsePacket.Length == 0 || !_communication.AhPacketFactory.Unpack(responsePacket))
                {
                    return CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                }

                // Passes the raw tag length, not counting the 4-byte length field. TotalTagRawData
                // must therefore be non-null even when IsAllTagEmpty is set.
                QueryWriteToFlashProgress(slaveId, accessCode, tagRawData.TotalTagRawData.Length, isTaskCanceled);
            }
            catch (Exception ex)
            {
                // The message is recorded for LastErrorMessage.
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                // Closed only when keep-alive is off.
                if (!IsKeepCommunication)
                    _communication.Close();
            }

            // Reached when all writes were acknowledged.
            return true;
        }

        /// <summary>
        /// Reads the module ID word of each of the two function-card slots into CpuSlotInfo. It
        /// reports 40 and 45 percent and stops early on cancel.
        /// </summary>
        protected override bool ScanFunctionCard(short slaveId, AsSeriesInfo asSeriesScanInfo, ReferenceBool isTaskCanceled, Action<int> progressNotify)
        {
            // Without function-card support nothing is read, and both type fields keep their
            // previous values.
            if (!asSeriesScanInfo.CpuSlotInfo.IsSupportFunctionCard)
            {
                // Counts as success.
                return true;
            }

            // One word at 0x0107, the slot-1 module ID. There is no Open call here.
            _communication.AsPacketFactory.Set4221FuncParams(slaveId, 0x0107, 0x0001);    //讀取功能卡1 MODULEID

            // No payload for a read.
            byte[] requestPacket = _communication.AsPacketFactory.Pack(null);
            // Sends the read and waits for the reply.
            byte[] responsePacket = _communication.SendAndReceive(requestPacket);

            // No reply and an exception reply are treated alike.
            if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
            {
                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
            }

            // Reply data for slot 1.
            byte[] bufferArray = _communication.AsPacketFactory.ResponseBlock.Data;

            // Built from the first two reply bytes, high byte first: 0x12, 0x34 give 0x1234.
            asSeriesScanInfo.CpuSlotInfo.FunctionCard1Type = (ushort)((bufferArray[0] << 8) | bufferArray[1]);

            // 告知進度
            if (isTaskCanceled.Value == true)
            {
                // The slot-1 value is already stored when a cancel stops the scan here.
                return CommunicationFailedOrCancelled(Language.Cancel);
            }
            // Callers may pass null for progress.
            progressNotify?.Invoke(40);

            // One word at 0x0109, the slot-2 module ID, which AsFFTP01PreCheck matches against the
            // project's cards.
            _communication.AsPacketFactory.Set4221FuncParams(slaveId, 0x0109, 0x0001);    //讀取功能卡2 MODULEID

            // No payload for a read.
            requestPacket = _communication.AsPacketFactory.Pack(null);
            // Sends the read and waits for the reply.
            responsePacket = _communication.SendAndReceive(requestPacket);

            // No reply and an exception reply are treated alike.
            if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
            {
                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
            }

            // Reply data for slot 2.
            bufferArray = _communication.AsPacketFactory.ResponseBlock.Data;

            // Built the same way as slot 1.
            asSeriesScanInfo.CpuSlotInfo.FunctionCard2Type = (ushort)((bufferArray[0] << 8) | bufferArray[1]);

            // 告知進度
            if (isTaskCanceled.Value == true)
            {
                // Both values are stored when a cancel stops the scan here.
                return CommunicationFailedOrCancelled(Language.Cancel);
            }
            // Callers may pass null for progress.
            progressNotify?.Invoke(45);

            // Both slot types are set.
            return true;
        }

        /// <summary>
        /// Reads the working-mode word at 0x00CF into CpuSlotInfo.FcopmMode and reports 50 percent.
        /// </summary>
        protected override bool ScanRtuWorkingMode(short slaveId, AsSeriesInfo asSeriesScanInfo, ReferenceBool isTaskCanceled, Action<int> progressNotify)
        {
            // One word. There is no Open call here.
            _communication.AsPacketFactory.Set4221FuncParams(slaveId, 0x00CF, 0x0001);  //讀取Fcopm mode

            // No payload for a read.
            byte[] requestPacket = _communication.AsPacketFactory.Pack(null);
            // Sends the read and waits for the reply.
            byte[] responsePacket = _communication.SendAndReceive(requestPacket);

            // No reply and an exception reply are treated alike.
            if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
            {
                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
            }

            // Reply data holding the mode word.
            byte[] bufferArray = _communication.AsPacketFactory.ResponseBlock.Data;

            asSeriesScanInfo.CpuSlotInfo.FcopmMode = (ushort)((bufferArray[0] << 4) | bufferArray[1]);

            // 告知進度
            if (isTaskCanceled.Value == true)
            {
                // The mode is already stored when a cancel stops the scan here.
                return CommunicationFailedOrCancelled(Language.Cancel);
            }
            // Callers may pass null for progress.
            progressNotify?.Invoke(50);

            // FcopmMode is set.
            return true;
        }

        #endregion
    }
}
