/*
 * Writes hardware configuration to a controller and reads a few status values back over the shared
 * `_communication` link. Almost every exchange follows the same steps: configure the packet
 * factory with a Set… call, build a request with Pack, call SendAndReceive, check it with Unpack,
 * then read fields from ResponseBlock. Errors and cancellations go through
 * CommunicationFailedOrCancelled. Methods that set IsKeepCommunication before opening keep the
 * link open across later calls. PostHwDownload, PostParamBackup and GetModuleDiagnosis close it
 * and clear the flag on success. Download chains PreHwDownload, HwDownload and PostHwDownload in
 * that order and passes one access code through all three.
 */
using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ProtocolType = SolsaVel.Define.Enum.ProtocolType;

namespace SolsaVel.Communication.AsSeries
{
    public abstract partial class AsSeriesBusinessLogic
    {
        /// <summary>
        /// Writes the CPU parameters, then the CPU data-exchange list, then the data-exchange
        /// tables of rack 0's function cards, reporting progress 55, 60, 75, 85 and 100. It returns
        /// false on the first failure or cancellation. Any exception is caught and also turns into
        /// a false result.
        /// </summary>
        public bool HwDownload(short slaveId,
                               AsStructureGetDeviceDataAndCheck asStructure,
                               AsSeriesInfo asSeriesDownloadInfo,
                               ReferenceInt acCode,
                               Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            byte[] requestPacket = null;
            byte[] responsePacket = null;

            try
            {
                // 若通訊尚未建立則開啟通訊
                if (!_communication.IsConnected())
                {
                    // The flag is set before opening so that helpers which close the link only
                    // when IsKeepCommunication is false leave it open between stages.
                    // PostHwDownload closes it and clears the flag later.
                    IsKeepCommunication = true;
                    _communication.Open();
                }

                // 進度回報 55%
                progressNotify?.Invoke(55);

                // Cancellation is polled only between stages. Once the function-card loop starts,
                // it runs to the end unless a send fails.
                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);

                // 進度回報 60%
                progressNotify?.Invoke(60);

                // A false result from the helper is passed straight back, without a further call
                // to CommunicationFailedOrCancelled at this level.
                if (!DownloadCpuParameters(slaveId, asSeriesDownloadInfo, acCode, isTaskCanceled))
                    return false;

                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);

                // 進度回報 75%
                progressNotify?.Invoke(75);

                if (!DownloadCpuDataExchangeList(slaveId, asSeriesDownloadInfo, acCode, isTaskCanceled))
                    return false;

                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);

                // 進度回報 85%
                progressNotify?.Invoke(85);

                // 下載功能卡資訊
                if (asSeriesDownloadInfo.RackInfoList.Count >= 1 && asSeriesDownloadInfo.MpuModuleAmount >= 0)
                {
                    // Only the first rack in RackInfoList is scanned for function cards. The Count
                    // check above keeps this index in range, so an empty list skips the whole
                    // block.
                    var rackInfo = asSeriesDownloadInfo.RackInfoList[0];
                    for (int i = 0; i < rackInfo.SlotInfoList.Count; i++)
                    {
                        var slotInfo = rackInfo.SlotInfoList[i];
                        // Slots whose IsSupportFunctionCard is false send nothing.
                        if (!slotInfo.IsSupportFunctionCard)
                            continue;

                        foreach (var dataExchange in slotInfo.DataExchangeList)
                        {
                            // Only tables flagged IsDownload are written. Each one goes out as one
                            // or more chunked requests.
                            if (!dataExchange.IsDownload)
                                continue;

                            // Ceiling division gives the number of requests. For example, with 10
                            // connections and a divisor of 4, (10 + 3) / 4 = 3 requests. With 0
                            // connections the result is 0 and no packet is sent for the table.
                            int transTime = (dataExchange.Connections + MAX_WRITE_DATA_EXCHANGE_COUNT - 1) / MAX_WRITE_DATA_EXCHANGE_COUNT;
                            int eachBeginAddr = dataExchange.BeginAddress;
                            // Modbus TCP master items also carry RemoteIp, which is written only
                            // on that path. That is why they use the longer per-item word length.
                            bool isModbusProtocol = (dataExchange.ProtocolType == ProtocolType.ModbusTcpMaster);
                            int dataExchangeItemLength = isModbusProtocol
                                                       ? MODBUSTCP_DATA_EXCHANGE_ITEM_WORD_LENGTH
                                                       : MODBUS_DATA_EXCHANGE_ITEM_WORD_LENGTH;
                            for (int i1 = 0; i1 < transTime; i1++)
                            {
                                // Chunk i1 starts i1 × MAX_READ_DATA_EXCHANGE_COUNT items past
                                // BeginAddress, and each item takes dataExchangeItemLength words.
                                // For example, with 4 items per chunk and 20-word items, chunk 2
                                // starts at BeginAddress + 160.
                                int wtBeginAddr = eachBeginAddr + i1 * MAX_READ_DATA_EXCHANGE_COUNT * dataExchangeItemLength;
                                int wtAmount = MAX_READ_DATA_EXCHANGE_COUNT;
                                int wtDataLength = MAX_READ_DATA_EXCHANGE_COUNT * dataExchangeItemLength;
                                // The last chunk carries only the remaining items plus the trailer
                                // words. For example, 10 connections at 4 per chunk give a last
                                // chunk (i1 = 2) of 10 − 8 = 2 items, with a length of 2 × item
                                // length + DATA_EXCHANGE_LAST_DATA_WORD_LENGTH.
                                if (i1 == transTime - 1)
                                {
                                    wtAmount = dataExchange.Connections - i1 * MAX_READ_DATA_EXCHANGE_COUNT;
                                    wtDataLength = wtAmount *  dataExchangeItemLength + DATA_EXCHANGE_LAST_DATA_WORD_LENGTH;
                                }
                                // The request header carries the rack BID, the slot SID, the fixed
                                // value 4, the start address and the length. The length is counted
                                // in the same word units as the item-length constants.
                                _communication.AsPacketFactory.Set4253FuncParams(slaveId, rackInfo.BID,
                                                                                 slotInfo.SID, 4, wtBeginAddr, wtDataLength);

                                byte[] addrBuf = null;
                                int addrReqSize = 0;
                                using (MemoryStream mem = new MemoryStream())
                                using (BinaryWriter writer = new BinaryWriter(mem))
                                {
                                    // index keeps counting across chunks, so chunk i1 continues in
                                    // DataExchangeItemList where the previous chunk stopped. The
                                    // list must hold at least Connections items.
                                    for (int i2 = 0; i2 < wtAmount; i2++)
                                    {
                                        int index = i1 * MAX_READ_DATA_EXCHANGE_COUNT + i2;
                                        AsDataExchangeItem dataItem = dataExchange.DataExchangeItemList[index];
                                        // The order of these writes is the payload layout.
                                        // Multi-byte fields pass through ReverseBytes first,
                                        // because BinaryWriter itself writes little-endian;
                                        // single-byte fields are written as they are.
                                        writer.Write(dataItem.Enabled.ReverseBytes());
                                        writer.Write(dataItem.StationId.ReverseBytes());
                                        if (isModbusProtocol)
                                            writer.Write(dataItem.RemoteIp);
                                        writer.Write(dataItem.RemoteDeviceType);
                                        writer.Write(dataItem.RemoteDeviceFirmwareVersion);
                                        writer.Write(dataItem.Reserved1.ReverseBytes());
                                        writer.Write(dataItem.Reserved2);
                                        writer.Write(dataItem.AddressType);
                                        writer.Write(dataItem.OutAddress.ReverseBytes());
                                        writer.Write(dataItem.WriteAddress.ReverseBytes());
                                        writer.Write(dataItem.InAddress.ReverseBytes());
                                        writer.Write(dataItem.ReadAddress.ReverseBytes());
                                        writer.Write(dataItem.WriteQuantity.ReverseBytes());
                                        writer.Write(dataItem.ReadQuantity.ReverseBytes());
                                        writer.Write(dataItem.WriteFunctionCode.ReverseBytes());
                                        writer.Write(dataItem.ReadFunctionCode.ReverseBytes());
                                        writer.Write(dataItem.RequestPacketInterval.ReverseBytes());
                                        writer.Write(dataItem.Timeout.ReverseBytes());
                                    }
                                    // The trailer is appended only to the last chunk, which
                                    // matches the extra DATA_EXCHANGE_LAST_DATA_WORD_LENGTH added
                                    // to wtDataLength above. Modbus TCP writes Reserved in the
                                    // slot where other protocols write AutoScanEnable.
                                    if (i1 == transTime - 1)
                                    {
                                        writer.Write(dataExchange.OpMode);
                                        if (isModbusProtocol)
                                            writer.Write(dataExchange.Reserved);
                                        else
                                            writer.Write(dataExchange.AutoScanEnable);
                                        writer.Write(dataExchange.Checksum.ReverseBytes());
                                    }

                                    addrBuf = mem.ToArray();
                                    addrReqSize = addrBuf.Length;
                                }
                                // The packet is built once and the same bytes are resent on every
                                // retry.
                                requestPacket = _communication.AsPacketFactory.Pack(addrBuf, addrReqSize);
                                // The loop sends at most MAX_RETRY_COUNT + 1 times. retryCount
                                // rises only when the response carries function code 0xC253 with
                                // exception code 0x740F, and there is no pause between attempts.
                                // An empty response or any other error code aborts at once.
                                int retryCount = 0;
                                do
                                {
                                    responsePacket = _communication.SendAndReceive(requestPacket);
                                    // An empty response is treated as a link failure and is not
                                    // retried.
                                    if (responsePacket.Length == 0)
                                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                                    if (_communication.AsPacketFactory.Unpack(responsePacket))
                                        break;

                                    if (_communication.AsPacketFactory.ResponseBlock.FuncCode == 0xC253 &&
                                        _communication.AsPacketFactory.ResponseBlock.ExceptCode == 0x740F)
                                        retryCount++;
                                    else
                                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                                } while (retryCount <= MAX_RETRY_COUNT);
                                // This is reached only after every allowed attempt came back with
                                // the retried error pair.
                                if (retryCount > MAX_RETRY_COUNT)
                                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                            }
                        }
                    }
                }

                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);

                // 進度回報 100%
                progressNotify?.Invoke(100);
            }
            catch (Exception ex)
            {
                // Exceptions from any stage, including the helpers, end here and produce a false
                // result with the exception message.
                return CommunicationFailedOrCancelled(ex.Message);
            }

            return true;
        }

        /// <summary>
        /// Tells the device that parameter writing is finished, then, if the CPU had been stopped,
        /// asks the user in a modal Yes/No dialog whether to switch it back to RUN. On success it
        /// closes the link and clears IsKeepCommunication. The early false returns leave both as
        /// they were.
        /// </summary>
        public bool PostHwDownload(short slaveID, ReferenceBool isStopPlc, ReferenceInt refAccessCode)
        {
            try
            {
                // 若通訊尚未建立則開啟通訊
                if (!_communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    _communication.Open();
                }

                // 參數寫入completed
                if (!Send4222ParameterWriteFinish(slaveID, refAccessCode))
                    return false;

                // 詢問回復Run
                if (isStopPlc.Value &&
                    MyRestrictMessageBox.ShowDialog(Language.RecoverRunStatus, SolsaVel.Language.Common.Confirm, MessageBoxButtons.YesNo,
                                                    MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    // isIgnoreCatch is true, so an exception inside the switch is swallowed and
                    // the call still returns true. A false comes back only from a failed exchange
                    // or a rejected status.
                    if (!SetCpuOperationStatus(slaveID, OperationStatus.RUN, true))
                        return CommunicationFailedOrCancelled(Language.TempStopFailed);
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // Closing happens after the dialog, so the link stays open while the user decides.
            _communication.Close();
            IsKeepCommunication = false;
            return true;
        }

        /// <summary>
        /// Works like PostHwDownload but without the parameter-write-finish request: it opens the
        /// link if needed, offers the RUN prompt when isStopPlc is set, then closes the link and
        /// clears the flag.
        /// </summary>
        public bool PostParamBackup(short slaveID, ReferenceBool isStopPlc)
        {
            try
            {
                // 若通訊尚未建立則開啟通訊
                if (!_communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    _communication.Open();
                }

                // 詢問回復Run
                if (isStopPlc.Value &&
                    MyRestrictMessageBox.ShowDialog(Language.RecoverRunStatus, SolsaVel.Language.Common.Confirm, MessageBoxButtons.YesNo,
                                                    MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    if (!SetCpuOperationStatus(slaveID, OperationStatus.RUN, true))
                        return CommunicationFailedOrCancelled(Language.TempStopFailed);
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
        /// Runs the full download in three steps and stops at the first one that returns false.
        /// PreHwDownload receives isStopPlc and refAccessCode, and refAccessCode is then handed to
        /// HwDownload and PostHwDownload.
        /// </summary>
        public bool Download(short slaveID, AsStructureGetDeviceDataAndCheck asStructure, AsSeriesInfo asSeriesDownloadInfo,
                             Action<int> progressNotify, ReferenceBool isTaskCanceled,
                             bool compareCpuFwAndDdfVersion, bool? isStopPLC)
        {
            // These holders start at their defaults and are passed to PreHwDownload. What they
            // hold afterwards decides the later steps.
            ReferenceBool isStopPlc = new ReferenceBool();
            ReferenceInt refAccessCode = new ReferenceInt();

            // Pre-download
            if (!PreHwDownload(slaveID, asStructure, asSeriesDownloadInfo, progressNotify, isTaskCanceled,
                               isStopPlc, refAccessCode, compareCpuFwAndDdfVersion))
                return false;

            // HW Configuration download
            if (!HwDownload(slaveID, asStructure, asSeriesDownloadInfo, refAccessCode,
                            progressNotify, isTaskCanceled))
                return false;

            // Post-download
            if (isStopPLC.HasValue && isStopPLC.Value)
            {
                // In PLC Upgrade progress, must be stop PLC.
                ReferenceBool autoRestartRun = new ReferenceBool() { Value = true };
                // When isStopPLC is true, the RUN prompt is forced on whatever PreHwDownload
                // reported. The user still answers the dialog, so the CPU is not restarted without
                // a Yes.
                if (!PostHwDownload(slaveID, autoRestartRun, refAccessCode))
                    return false;
            }
            else
            {
                // A null or false isStopPLC leaves the decision to the isStopPlc value that
                // PreHwDownload produced.
                if (!PostHwDownload(slaveID, isStopPlc, refAccessCode))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Writes module identification and parameters with a series of 4257 requests, then polls
        /// until the device reports that the data has been committed. This method has no try/catch,
        /// so exceptions reach the caller. On success it leaves the link open. Progress reports 20,
        /// 25 and 30.
        /// </summary>
        public bool DownloadModuleConfiguration(short slaveID, AsStructureGetDeviceDataAndCheck asStructure, AsSeriesInfo asSeriesDownloadInfo,
                                                Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            byte[] requestPacket;
            byte[] responsePacket;

            // 若通訊尚未建立則開啟通訊
            if (!_communication.IsConnected())
            {
                IsKeepCommunication = true;
                _communication.Open();
            }

            // 解除整體I/O架構識別碼
            _communication.AsPacketFactory.Set4257FuncParamsAreaCode0006(slaveID, asSeriesDownloadInfo.IOTableCode);
            // A header-only request: Pack gets no payload and length 0.
            requestPacket = _communication.AsPacketFactory.Pack(null, 0);
            responsePacket = _communication.SendAndReceive(requestPacket);
            if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

            if (isTaskCanceled.Value)
                return CommunicationFailedOrCancelled(Language.Cancel);

            // 進度回報 20%
            progressNotify?.Invoke(20);

            // 設定遠端連線站模組數量
            _communication.AsPacketFactory.Set4257FuncParamsAreaCode0000(slaveID, asSeriesDownloadInfo.MpuModuleAmount);
            // The RemoteModuleAmount byte array is the payload. The same array is sent again with
            // the final checksum request.
            requestPacket = _communication.AsPacketFactory.Pack(asSeriesDownloadInfo.RemoteModuleAmount,
                                                                asSeriesDownloadInfo.RemoteModuleAmount.Length);
            responsePacket = _communication.SendAndReceive(requestPacket);
            if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

            if (isTaskCanceled.Value)
                return CommunicationFailedOrCancelled(Language.Cancel);

            // 進度回報 25%
            progressNotify?.Invoke(25);

            // 設定模組identification Datas
            var isRackModuleAmountNoneZero = false;
            // If no rack has a module, the identification, parameter and checksum steps are all
            // skipped and the method goes straight to polling.
            for (int i = 0; i < asSeriesDownloadInfo.RackInfoList.Count; i++)
            {
                if (asSeriesDownloadInfo.RackInfoList[i].ModuleAmount > 0)
                {
                    isRackModuleAmountNoneZero = true;
                    break;
                }
            }
            if (isRackModuleAmountNoneZero)
            {
                for (int i = 0; i < asSeriesDownloadInfo.RackInfoList.Count; i++)
                {
                    // Skip 0 rack & zero module
                    if (i == 0 && asSeriesDownloadInfo.MpuModuleAmount == 0)
                        continue;

                    // Racks other than 0 are sent in one request. Rack 0 is split by
                    // MpuModuleAmount. For example, 10 modules at 4 per request give (10 + 3) / 4
                    // = 3 requests.
                    int transTime = 1;
                    if (i == 0)
                        transTime = (asSeriesDownloadInfo.MpuModuleAmount + MAX_WRITE_MODULE_COUNT - 1) / MAX_WRITE_MODULE_COUNT;
                    for (int i1 = 0; i1 < transTime; i1++)
                    {
                        int slotIndex = 0;
                        int moduleAmount = asSeriesDownloadInfo.RackInfoList[i].ModuleAmount;
                        if (i == 0)
                        {
                            // Rack 0 slot numbering starts at 1 and advances by
                            // MAX_WRITE_MODULE_COUNT per chunk. For example, with 4 per chunk,
                            // chunk 1 starts at SID 5. Other racks start at slot 0.
                            slotIndex = i1 * MAX_WRITE_MODULE_COUNT + 1;
                            if (i1 == transTime - 1)
                                moduleAmount = asSeriesDownloadInfo.RackInfoList[i].ModuleAmount - i1 * MAX_READ_MODULE_COUNT;
                            else
                                moduleAmount = MAX_READ_MODULE_COUNT;
                        }

                        int bid = asSeriesDownloadInfo.RackInfoList[i].BID;
                        int powerId = asSeriesDownloadInfo.RackInfoList[i].PowerModuleId;
                        _communication.AsPacketFactory.Set4257FuncParamsAreaCode0001(slaveID, bid, slotIndex,
                                                                                     powerId, moduleAmount);
                        byte[] dataBuf = null;
                        using (MemoryStream mem = new MemoryStream())
                        using (BinaryWriter writer = new BinaryWriter(mem))
                        {
                            for (int moduleNumber = 0; moduleNumber < moduleAmount; moduleNumber++)
                            {
                                // Each module is found by SID = slotIndex + moduleNumber. If a SID
                                // is missing, FirstOrDefault yields null and the next line throws,
                                // so every expected SID must exist in SlotInfoList.
                                AsSeriesSlotInfo moduleInfo = asSeriesDownloadInfo.RackInfoList[i].SlotInfoList.FirstOrDefault(x => x.SID == slotIndex + moduleNumber);
                                // The order of these writes is the record layout. Fields passed
                                // through ReverseBytes change byte order; the start-number and
                                // length bytes are written as they are.
                                writer.Write(moduleInfo.AsSlotConfigData.ModuleId.ReverseBytes());
                                writer.Write(moduleInfo.AsSlotConfigData.Version.ReverseBytes());
                                writer.Write(moduleInfo.AsSlotConfigData.XStartNo);
                                writer.Write(moduleInfo.AsSlotConfigData.XLength);
                                writer.Write(moduleInfo.AsSlotConfigData.YStartNo);
                                writer.Write(moduleInfo.AsSlotConfigData.YLength);
                                writer.Write(moduleInfo.AsSlotConfigData.DInStartNo.ReverseBytes());
                                writer.Write(moduleInfo.AsSlotConfigData.DInLength);
                                writer.Write(moduleInfo.AsSlotConfigData.DOutStartNo.ReverseBytes());
                                writer.Write(moduleInfo.AsSlotConfigData.DOutLength);
                                writer.Write(moduleInfo.AsSlotConfigData.Buffer1DStartNo.ReverseBytes());
                                writer.Write(moduleInfo.AsSlotConfigData.Buffer2DStartNo.ReverseBytes());
                            }
                            dataBuf = mem.ToArray();
                        }
                        requestPacket = _communication.AsPacketFactory.Pack(dataBuf, dataBuf.Length);
                        responsePacket = _communication.SendAndReceive(requestPacket);
                        if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                            return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                    }
                }

                // 設定模組參數(寫入PLC-EEPROM)
                for (int i = 0; i < asSeriesDownloadInfo.RackInfoList.Count; i++)
                {
                    // Every slot of every rack gets a request, including rack 0 and slots that
                    // hold no data.
                    var rackInfo = asSeriesDownloadInfo.RackInfoList[i];
                    for (int j = 0; j < rackInfo.SlotInfoList.Count; j++)
                    {
                        var slotInfo = rackInfo.SlotInfoList[j];
                        _communication.AsPacketFactory.Set4257FuncParamsAreaCode0003(slaveID, rackInfo.BID, slotInfo.SID,
                                                                                     slotInfo.ConfigDataLength, slotInfo.ConfigDataChecksum);
                        byte[] dataBuf = null;
                        int dataBufSize = 0;
                        // With ConfigDataLength 0 the payload stays null with size 0, so only the
                        // header carrying the length and checksum is sent.
                        if (slotInfo.ConfigDataLength != 0)
                        {
                            using (MemoryStream mem = new MemoryStream())
                            using (BinaryWriter writer = new BinaryWriter(mem))
                            {
                                // 模組參數
                                foreach (var buf in slotInfo.ConfigData)
                                    writer.Write(buf.ReverseBytes());

                                dataBuf = mem.ToArray();
                                dataBufSize = dataBuf.Length;
                            }
                        }
                        requestPacket = _communication.AsPacketFactory.Pack(dataBuf, dataBufSize);
                        responsePacket = _communication.SendAndReceive(requestPacket);
                        if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                            return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                    }
                }

                // 設定解除整體I/O架構identification Data_Overall configuration Checksum, Quantity
                _communication.AsPacketFactory.Set4257FuncParamsAreaCode0002(slaveID, asSeriesDownloadInfo.IOConfigChecksum,
                                                                             asSeriesDownloadInfo.IOConfigQuantity);
                // This request carries the overall checksum and quantity set just above.
                requestPacket = _communication.AsPacketFactory.Pack(asSeriesDownloadInfo.RemoteModuleAmount,
                                                                    asSeriesDownloadInfo.RemoteModuleAmount.Length);
                responsePacket = _communication.SendAndReceive(requestPacket);
                if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
            }

            if (isTaskCanceled.Value)
                return CommunicationFailedOrCancelled(Language.Cancel);

            // 進度回報 30%
            progressNotify?.Invoke(30);

            // 將Identification Datas排程至FLASH ROM
            bool hasFinished = false;
            // The loop has no timeout and no retry limit. It ends only when CheckStatus is 1, an
            // exchange fails, or the task is cancelled, with
            // QUERY_WRITE_TO_FLASH_PROGRESS_INTERVAL_MILLISECOND between polls.
            while (!hasFinished)
            {
                // 查詢寫入FLASH進度
                _communication.AsPacketFactory.Set4257FuncParamsAreaCode0100(slaveID);
                requestPacket = _communication.AsPacketFactory.Pack(null, 0);
                responsePacket = _communication.SendAndReceive(requestPacket);
                if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                if (isTaskCanceled.Value)
                    return CommunicationFailedOrCancelled(Language.Cancel);

                if (_communication.AsPacketFactory.ResponseBlock.CheckStatus == 1)
                    hasFinished = true;
                else
                    System.Threading.Thread.Sleep(QUERY_WRITE_TO_FLASH_PROGRESS_INTERVAL_MILLISECOND);
            }
            
            return true;
        }

        /// <summary>
        /// Reads the device's model code, first through DVPSecondProtocolPacketFactory's request
        /// 67. If that response does not unpack, it falls back to GetSystemData and uses its
        /// CPUModuleNo.
        /// </summary>
        public bool GetMachineCode(int slaveId, out ushort machineCode)
        {
            // machineCode stays 0 on every failure path.
            machineCode = 0;

            try
            {
                // 若通訊尚未建立則開啟通訊
                if (!_communication.IsConnected())
                    _communication.Open();

                // 優先取得第二Slave ID的機種代碼協定取得機種代碼
                _communication.DVPSecondProtocolPacketFactory.Set67FuncParams((short)slaveId);
                byte[] requestPacket = _communication.DVPSecondProtocolPacketFactory.Pack(null, 0);
                byte[] responsePacket = _communication.SendAndReceive(requestPacket);
                // There is no empty-response check on this path, so an empty response is left to
                // Unpack to reject, which triggers the fallback.
                if (!_communication.DVPSecondProtocolPacketFactory.Unpack(responsePacket))
                {
                    // 報錯時則改用正常的通訊包取得PLC的機種代碼
                    if (!GetSystemData(0, out AsSystemData asSystemData))
                        return CommunicationFailedOrCancelled(_communication.DVPSecondProtocolPacketFactory.GetLastError());

                    // The fallback calls GetSystemData with 0 as its first argument, not slaveId.
                    // If the fallback also fails, the error text comes from the DVP factory, not
                    // from GetSystemData.
                    machineCode = asSystemData.CPUModuleNo;
                }
                else
                {
                    machineCode = _communication.DVPSecondProtocolPacketFactory.ResponseBlock.ModelCode;
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // Close PLC framework
            if (!IsKeepCommunication)
                _communication.Close();

            return true;
        }

        /// <summary>
        /// Returns the module count followed by the module data in one array: element 0 is
        /// MpuModuleAmount and the rest is a copy of ResponseBlock.Data. For example, 6 data bytes
        /// give a 7-byte array. data stays null on failure.
        /// </summary>
        public bool GetModuleAmount(short slaveID, out byte[] data)
        {
            data = null;
            try
            {
                // 若通訊尚未建立則開啟通訊
                if (!_communication.IsConnected())
                    _communication.Open();

                // Packet Header部分
                _communication.AsPacketFactory.Set4252FuncParamsAreaCode0000(slaveID);

                // 建立封包及傳送送封包後接收回應封包
                byte[] requestPacket = _communication.AsPacketFactory.Pack(null, 0);
                byte[] responsePacket = _communication.SendAndReceive(requestPacket);
                if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                int packetSize = _communication.AsPacketFactory.ResponseBlock.Data.Length;
                data = new byte[packetSize + 1];
                data[0] = _communication.AsPacketFactory.ResponseBlock.MpuModuleAmount;
                Buffer.BlockCopy(_communication.AsPacketFactory.ResponseBlock.Data, 0, data, 1, packetSize);
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // Close PLC framework
            if (!IsKeepCommunication)
                _communication.Close();

            return true;
        }

        /// <summary>
        /// Requests a switch to RUN or STOP and counts the response as success when Status is 0 or
        /// already equals the requested status. With isIgnoreCatch true, an exception is swallowed
        /// and the method carries on to the close check and returns true.
        /// </summary>
        public bool SetCpuOperationStatus(short slaveID, OperationStatus status, bool isIgnoreCatch = false)
        {
            try
            {
                // 若通訊尚未建立則開啟通訊
                if (!_communication.IsConnected())
                    _communication.Open();

                _communication.AsPacketFactory.Set4224FuncParams(slaveID, status, 0, 0);

                // 建立封包及傳送送封包後接收回應封包
                byte[] requestPacket = _communication.AsPacketFactory.Pack(null, 0);
                byte[] responsePacket = _communication.SendAndReceive(requestPacket);
                if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                bool isSwitchResultSuccessful = _communication.AsPacketFactory.ResponseBlock.Status == 0;
                // This reads the response status as the current state. For example, asking for RUN
                // while Status already equals (ushort)RUN is not treated as a failure.
                bool isAlreadyInSwitchStatus = (ushort)status == _communication.AsPacketFactory.ResponseBlock.Status;
                if (!isSwitchResultSuccessful && !isAlreadyInSwitchStatus)
                {
                    switch (status)
                    {
                        case OperationStatus.RUN:
                            return CommunicationFailedOrCancelled(Language.SwitchCpuStatusToRunFail);

                        case OperationStatus.STOP:
                            return CommunicationFailedOrCancelled(Language.SwitchCpuStatusToStopFail);
                    }
                    // Statuses other than RUN and STOP fail here with no message passed to
                    // CommunicationFailedOrCancelled.
                    return false;
                }
            }
            catch (Exception ex)
            {
                // When the catch is ignored, control falls through and the link is closed unless
                // IsKeepCommunication is set.
                if (!isIgnoreCatch)
                    return CommunicationFailedOrCancelled(ex.Message);
            }

            // Close PLC framework
            if (!IsKeepCommunication)
                _communication.Close();

            return true;
        }

        /// <summary>
        /// Reads error logs. For rack 1, slot 0 it reads the system error log through request 4226.
        /// For any other rack and slot it reads the module's own log through two 4254 requests:
        /// first the count, then the records. The result starts empty, so any early return leaves
        /// an empty diagnosis.
        /// </summary>
        public virtual bool GetModuleDiagnosis(short slaveID, int bid, int sid, out AsModuleDiagnosis asModuleDiagnosis)
        {
            asModuleDiagnosis = new AsModuleDiagnosis();
            try
            {
                // 若通訊尚未建立則開啟通訊
                if (!_communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    _communication.Open();
                }

                // 判斷取得遠端連線站錯誤Log
                if (bid == 1 && sid == 0)
                {
                    if (!GetSystemData(slaveID, out AsSystemData asSystemData))
                        return false;

                    // With no logged errors, the method closes the link and returns an empty
                    // diagnosis without sending the log request.
                    if (asSystemData.ErrorLogAmount == 0)
                    {
                        _communication.Close();
                        IsKeepCommunication = false;
                        return true;
                    }

                    // The record count requested comes from the system data. The loop below uses
                    // NoOfRecords from the response instead.
                    _communication.AsPacketFactory.Set4226FuncParams(slaveID, 0x0000, 0xFFFF, asSystemData.ErrorLogAmount);
                    byte[] requestPacket = _communication.AsPacketFactory.Pack(null, 0);
                    byte[] responsePacket = _communication.SendAndReceive(requestPacket);
                    if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                    for (int i = 0; i < _communication.AsPacketFactory.ResponseBlock.NoOfRecords; i++)
                    {
                        // Records are ERROR_LOG_WORD_LENGTH words, that is twice as many bytes.
                        // Here byte 0 is BID, byte 1 is SID, bytes 2–3 are ModuleID high byte
                        // first, bytes 4–5 are ErrorCode, and bytes 6–11 are the timestamp.
                        int index = i * ERROR_LOG_WORD_LENGTH * 2;
                        AsErrorLogItem item = new AsErrorLogItem
                        {
                            ErrorCode = (ushort)(_communication.AsPacketFactory.ResponseBlock.Data[index + 4] << 8 |
                                                 _communication.AsPacketFactory.ResponseBlock.Data[index + 5]),
                            BID = _communication.AsPacketFactory.ResponseBlock.Data[index + 0],
                            SID = _communication.AsPacketFactory.ResponseBlock.Data[index + 1],
                            ModuleID = (ushort)(_communication.AsPacketFactory.ResponseBlock.Data[index + 2] << 8 |
                                                _communication.AsPacketFactory.ResponseBlock.Data[index + 3]),
                        };
                        // Timestamp bytes are read as BCD: the byte is printed in hex and parsed
                        // as decimal, so 0x24 becomes "24" and then 24. A nibble above 9, such as
                        // 0x1A, makes int.Parse throw, and the catch below reports it.
                        int year = int.Parse(_communication.AsPacketFactory.ResponseBlock.Data[index + 6].ToString("X"));
                        int month = int.Parse(_communication.AsPacketFactory.ResponseBlock.Data[index + 7].ToString("X"));
                        int day = int.Parse(_communication.AsPacketFactory.ResponseBlock.Data[index + 8].ToString("X"));
                        int hour = int.Parse(_communication.AsPacketFactory.ResponseBlock.Data[index + 9].ToString("X"));
                        int minute = int.Parse(_communication.AsPacketFactory.ResponseBlock.Data[index + 10].ToString("X"));
                        int second = int.Parse(_communication.AsPacketFactory.ResponseBlock.Data[index + 11].ToString("X"));
                        // An all-zero timestamp means no time was recorded, and DateTime is left
                        // null.
                        if (year == 0 && month == 0 && day == 0 && hour == 0 && minute == 0 && second == 0)
                            item.DateTime = null;
                        else
                        {
                            // The year byte holds only two digits, so 2000 is added. An impossible
                            // date such as month 0 with a non-zero year makes the DateTime
                            // constructor throw, and the catch below reports it.
                            year = year + 2000;
                            item.DateTime = new DateTime(year, month, day, hour, minute, second);
                        }
                        asModuleDiagnosis.ErrorLogItems.Add(item);
                    }
                }
                else
                {
                    _communication.AsPacketFactory.Set4254FuncParams(slaveID, bid, sid, 0x11, 0x0000, 0x0001);
                    byte[] requestPacket = _communication.AsPacketFactory.Pack(null, 0);
                    byte[] responsePacket = _communication.SendAndReceive(requestPacket);
                    if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                    // The first request returns just the record count, big-endian in bytes 0–1.
                    asModuleDiagnosis.ErrorLogCount = (ushort)(_communication.AsPacketFactory.ResponseBlock.Data[0] << 8 |
                                                               _communication.AsPacketFactory.ResponseBlock.Data[1]);

                    if (asModuleDiagnosis.ErrorLogCount > 0)
                    {
                        // The second request asks for the records starting after the count word,
                        // with a length counted in words.
                        int noOfRecords = asModuleDiagnosis.ErrorLogCount * ERROR_LOG_WORD_LENGTH;
                        _communication.AsPacketFactory.Set4254FuncParams(slaveID, bid, sid, 0x11, 0x0001, noOfRecords);
                        requestPacket = _communication.AsPacketFactory.Pack(null, 0);
                        responsePacket = _communication.SendAndReceive(requestPacket);
                        if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                            return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());

                        for (int i = 0; i < asModuleDiagnosis.ErrorLogCount; i++)
                        {
                            int index = i * ERROR_LOG_WORD_LENGTH * 2;
                            AsErrorLogItem item = new AsErrorLogItem
                            {
                                ErrorCode = (ushort)(_communication.AsPacketFactory.ResponseBlock.Data[index + 0] << 8 |
                                                     _communication.AsPacketFactory.ResponseBlock.Data[index + 1]),
                            };
                            // Module records hold ErrorCode in bytes 0–1 and the timestamp in
                            // bytes 2–7. These timestamp bytes are used as plain binary values,
                            // not BCD as on the system-log path.
                            int year = _communication.AsPacketFactory.ResponseBlock.Data[index + 2];
                            int month = _communication.AsPacketFactory.ResponseBlock.Data[index + 3];
                            int day = _communication.AsPacketFactory.ResponseBlock.Data[index + 4];
                            int hour = _communication.AsPacketFactory.ResponseBlock.Data[index + 5];
                            int minute = _communication.AsPacketFactory.ResponseBlock.Data[index + 6];
                            int second = _communication.AsPacketFactory.ResponseBlock.Data[index + 7];
                            if (year == 0 && month == 0 && day == 0 && hour == 0 && minute == 0 && second == 0)
                                item.DateTime = null;
                            else
                            {
                                year = year + 2000;
                                item.DateTime = new DateTime(year, month, day, hour, minute, second);
                            }
                            asModuleDiagnosis.ErrorLogItems.Add(item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // Close PLC framework
            _communication.Close();
            // Success always ends with the link closed and the flag cleared, even if the link was
            // open and kept before this call. The error returns skip this step.
            IsKeepCommunication = false;
            return true;
        }
    }
}
