/*
 * Prepares, writes and finishes a hardware configuration download to an AH series controller over
 * the AhPacketFactory request and response exchange, and checks whether a download is needed
 * before an online compare. PreHwDownload checks the device, stops the controller when the user
 * agrees, sends the rack, I/O configuration and MS-to-D tables, polls until the device reports a
 * good check status, and reads an access code. HwDownload writes the selected CPU parameters in
 * packets using that access code. PostHwDownload sends closing packets and can return the
 * controller to RUN. The three share the accessCode and isStopPlc holders, so callers run them in
 * that order.
 */
using System;
using System.IO;
using System.Windows.Forms;
using SolsaVel.Common.Communication;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.HWCONFIG;
using SolsaVel.Define.Protocol.Communication;
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Language;
using System.Linq;
using System.Threading;

namespace SolsaVel.Communication.AhSeries
{
    /// <summary>
    /// AH系列對Controller 進行Ethernet通訊功能
    /// </summary>
    public partial class AhSeries
    {
        #region Public Method
        /// <summary>
        /// 下載前動作
        /// </summary>
        public bool PreHwDownload(short slaveID, AhStructureDownload ahStructure, AhSeriesInfo ahSeriesDownloadInfo, Action<int> progressNotify, ReferenceBool isTaskCanceled, ReferenceBool isStopPlc, ReferenceInt accessCode, bool compareControllerFwAndDdfVersion)
        {
            // Each exchange overwrites these two buffers, so after a call only the last request
            // and response are kept.
            byte[] requestBytes = null;
            byte[] responseBytes = null;

            try
            {
                // IsKeepCommunication is set only when this method opens the link itself, which
                // tells later steps that the connection should stay open across the download
                // phases.
                if (!this.Communication.IsConnected())
                {
                    this.IsKeepCommunication = true;
                    this.Communication.Open();
                }

                // 檢查設備系統訊息是否與裝置相同, 且取得裝置目前設定資訊
                if (!this.CheckDeviceAndGetData(slaveID, ahStructure, ref ahSeriesDownloadInfo, compareControllerFwAndDdfVersion))
                {
                    return false; // 各種原因導致無法下載 (ModuleName & FW比較失敗)
                }

                // Cancellation is checked only between phases, so a request that is already in
                // progress always runs to completion before the flag takes effect.
                if (isTaskCanceled.Value)
                {
                    return this.CommunicationFailedOrCancelled(Language.CancelDownload);
                }

                // Progress climbs 5, 10, 15, 20, 25, 30 through this method; HwDownload continues
                // at 80.
                if (progressNotify != null)
                {
                    progressNotify(5);
                }

                // 裝置為Simulator時, 彈出訊息告知使用者
                if (SolsaVel.Define.Protocol.HWCONFIG.MappingTable.Simulators.IsSimulator(ahSeriesDownloadInfo.AhSystemData.CPUModuleNo))
                {
                    // The dialog has only an OK button, so the warning never stops the download.
                    MyRestrictMessageBox.ShowDialog(Language.AhSimDownloadWarning, SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }

                // 取得Controller的Operation Status
                bool canDowload = ahSeriesDownloadInfo.AhSystemData.CPUModuleStatus == ModuleStatus.Maintenance;
                // CPU status: Temp Run
                if (canDowload)
                {
                    // dialog: controller run in temprun status
                    if (MyRestrictMessageBox.ShowDialog(Language.TempStopStatus, SolsaVel.Language.Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                    {
                        // This branch runs when the CPU status equals ModuleStatus.Maintenance. If
                        // the user answers No, the method returns the result of
                        // CommunicationFailedOrCancelled with the cancel text and sends nothing
                        // more.
                        return this.CommunicationFailedOrCancelled(Language.CancelDownload);
                    }

                    // controller stop
                    if (!this.SetOperationStatusOnAllModules(slaveID, OperationStatus.STOP))
                    {
                        // This returns false directly rather than through
                        // CommunicationFailedOrCancelled, so it reports whatever
                        // SetOperationStatusOnAllModules already reported.
                        return false;
                    }

                    // delay 100ms, waiting for controller action stop
                    Thread.Sleep(100);
                    // isStopPlc is set only on this path, which is what lets PostHwDownload offer
                    // to switch back to RUN; the TemporaryRun stop further down leaves it
                    // unchanged.
                    isStopPlc.Value = true;
                }
                else
                {
                    // Check redundant mode setting
                    if (ahStructure.IsRedundant)
                    {
                        // check module id
                        foreach (AhSeriesSlotInfo ahSeriesSlotInfo in ahSeriesDownloadInfo.RackInfoList[0].SlotInfoList)
                        {
                            // Only the first rack's slots are checked, and empty slots (ModuleId
                            // 0) are skipped. The id is formatted as four uppercase hex digits, so
                            // ModuleId 0x1A2 is looked up as "01A2".
                            if (ahSeriesSlotInfo.AhSlotConfigData.ModuleId != 0)
                            {
                                var moduleId = ahSeriesSlotInfo.AhSlotConfigData.ModuleId;
                                if (!MapAhSeries.IsModuleIdSupportRundantdantMode(moduleId.ToString("X4")))
                                {
                                    // The name of the first module that fails the check is
                                    // appended to the message, and the download stops there.
                                    return this.CommunicationFailedOrCancelled(Language.ModuleNoSupportRedundantMode + ahSeriesSlotInfo.ModuleName);
                                }
                            }
                        }
                    }

                    // 讀取設定是否可以切換成redundant mode
                    bool isRedundantModeValid = true;
                    // When the device currently reports RedundantMode 1, it is asked whether
                    // redundant mode may be used. Otherwise isRedundantModeValid stays true.
                    if (ahSeriesDownloadInfo.AhSystemData.RedundantMode == 1)
                    {
                        this.Communication.AhPacketFactory.Set422AFuncParams(slaveID, 1);

                        byte[] data;

                        using (MemoryStream stream = new MemoryStream())
                        {
                            using (BinaryWriter binaryWriter = new BinaryWriter(stream))
                            {
                                // The request payload is a single word, passed through
                                // ReverseBytes before it is written.
                                ushort id = 0x2000;
                                binaryWriter.Write(id.ReverseBytes());
                                data = stream.ToArray();
                            }
                        }

                        requestBytes = this.Communication.AhPacketFactory.Pack(data, data.Length);
                        responseBytes = this.Communication.SendAndReceive(requestBytes);
                        // This check recurs after every exchange: an empty response or a packet
                        // that fails to unpack ends the method with the factory's last error text.
                        if (responseBytes.Length == 0 || !this.Communication.AhPacketFactory.Unpack(responseBytes))
                        {
                            return this.CommunicationFailedOrCancelled(this.Communication.AhPacketFactory.GetLastError());
                        }

                        using (MemoryStream stream = new MemoryStream(this.Communication.AhPacketFactory.ResponseBlock.Data))
                        {
                            using (BinaryReader binaryReader = new BinaryReader(stream))
                            {
                                // The first response word is skipped; a second word of zero means
                                // the check passed.
                                var dummy = binaryReader.ReadUInt16();
                                var isPassed = binaryReader.ReadUInt16().ReverseBytes() == 0;
                                isRedundantModeValid = isPassed;
                            }
                        }
                    }

                    // redundant modeStatus
                    int redundantModeStatus = isRedundantModeValid ? 0 : 0x8000;
                    // Status 0 is sent when redundant mode is valid and 0x8000 when it is not, and
                    // the response is then scanned per rack.
                    this.Communication.AhPacketFactory.Set4255FuncParams(slaveID, redundantModeStatus);
                    requestBytes = this.Communication.AhPacketFactory.Pack();
                    responseBytes = this.Communication.SendAndReceive(requestBytes);
                    if (responseBytes.Length == 0 || !this.Communication.AhPacketFactory.Unpack(responseBytes))
                    {
                        return this.CommunicationFailedOrCancelled(this.Communication.AhPacketFactory.GetLastError());
                    }

                    // check primary and backup status
                    using (MemoryStream memoryStream = new MemoryStream(this.Communication.AhPacketFactory.ResponseBlock.Data))
                    {
                        using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                        {
                            // The response holds, for each rack, three words (one skipped, the
                            // rack id, the module count) followed by one 10-byte record per slot,
                            // in which the fifth and sixth bytes hold the status word.
                            for (int iRackNo = 1; iRackNo <= this.Communication.AhPacketFactory.ResponseBlock.RackCount; iRackNo++)
                            {
                                var dummy1 = binaryReader.ReadUInt16().ReverseBytes();
                                var rackId = binaryReader.ReadUInt16().ReverseBytes();
                                var moduleCount = binaryReader.ReadUInt16().ReverseBytes();
                                var isMainRack = iRackNo == 1;

                                // The number of slot records read comes from MapAhSeries for the
                                // CPU type, main-rack flag and rack id, not from the moduleCount
                                // word just read.
                                var slotQuantity = MapAhSeries.GetSlotNumber(MapAhSeries.IsAhEmc(ahSeriesDownloadInfo.AhSystemData.CPUModuleNo), isMainRack, rackId);
                                for (int slot = 1; slot <= slotQuantity; slot++)
                                {
                                    var dummy2 = binaryReader.ReadByte();
                                    var dummy3 = binaryReader.ReadByte();
                                    var dummy4 = binaryReader.ReadUInt16();
                                    var dummy5 = binaryReader.ReadUInt16();
                                    // The scan stops at the first slot whose status is
                                    // TemporaryRun. The rest of the response is not read, which is
                                    // harmless because the stream is discarded.
                                    if (binaryReader.ReadUInt16().ReverseBytes().ChangeToEnum<AhModuleStatus>() == AhModuleStatus.TemporaryRun)
                                    {
                                        canDowload = true;
                                        break;
                                    }
                                    var dummy6 = binaryReader.ReadUInt16();
                                }

                                // This carries the inner break out to the rack loop.
                                if (canDowload)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    // CPU status: Temp Run
                    if (canDowload)
                    {
                        // dialog: controller run in temprun status
                        if (MyRestrictMessageBox.ShowDialog(Language.TempStopStatus, SolsaVel.Language.Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                        {
                            // This is the same confirmation as in the Maintenance branch, now
                            // triggered by any module found in TemporaryRun.
                            return this.CommunicationFailedOrCancelled(Language.CancelDownload);
                        }

                        // controller stop
                        if (!this.SetOperationStatusOnAllModules(slaveID, OperationStatus.STOP))
                        {
                            // Unlike the Maintenance branch, this path neither waits nor sets
                            // isStopPlc, so PostHwDownload will not offer to return to RUN after
                            // it.
                            return false;
                        }
                    }
                }


                if (isTaskCanceled.Value)
                {
                    return this.CommunicationFailedOrCancelled(Language.CancelDownload);
                }

                if (progressNotify != null)
                {
                    progressNotify(10);
                }

                // transfer clear all hardware data        
                this.Communication.AhPacketFactory.Set4257FuncParamsAreaCode0000(slaveID, (int)ahSeriesDownloadInfo.IOTableChecksum, (int)ahSeriesDownloadInfo.RackInfoList.Count, (int)ahSeriesDownloadInfo.IOTableCode);
                requestBytes = this.Communication.AhPacketFactory.Pack();
                responseBytes = this.Communication.SendAndReceive(requestBytes);
                if (responseBytes.Length == 0 || !this.Communication.AhPacketFactory.Unpack(responseBytes))
                {
                    return this.CommunicationFailedOrCancelled(this.Communication.AhPacketFactory.GetLastError());
                }

                // transfer rack data
                foreach (AhSeriesRackInfo rackInfo in ahSeriesDownloadInfo.RackInfoList)
                {
                    // Rack number 1 is treated as the main rack both here and in the slot-count
                    // lookup above.
                    var isMainRack = rackInfo.RackNo == 1;
                    var powerData = (ushort)0;
                    if (!MapAhSeries.IsAhEmc(ahSeriesDownloadInfo.AhSystemData.CPUModuleNo) &&
                        MapAhSeries.IsRundantRack(isMainRack, rackInfo.RackId))
                    {
                        // On non-EMC CPUs with a redundant rack, the first power id goes in the
                        // high byte and the second in the low byte: ids 0x01 and 0x02 give 0x0102.
                        // This path reads PowerInfoList[1], so such racks need two power entries.
                        powerData = (ushort)((rackInfo.PowerInfoList[0].PowerId << 8) | rackInfo.PowerInfoList[1].PowerId);
                    }
                    else
                    {
                        powerData = rackInfo.PowerInfoList[0].PowerId;
                    }

                    byte[] data = null;
                    using (MemoryStream stream = new MemoryStream())
                    {
                        using (BinaryWriter writer = new BinaryWriter(stream))
                        {
                            // Each slot becomes one record: the rack BID, the slot SID, then eight
                            // config fields passed through ReverseBytes.
                            foreach (AhSeriesSlotInfo slotInfo in rackInfo.SlotInfoList)
                            {
                                writer.Write(rackInfo.BID);
                                writer.Write(slotInfo.SID);
                                writer.Write(slotInfo.AhSlotConfigData.ModuleId.ReverseBytes());
                                writer.Write(slotInfo.AhSlotConfigData.Version.ReverseBytes());
                                writer.Write(slotInfo.AhSlotConfigData.InDeviceType.ReverseBytes());
                                writer.Write(slotInfo.AhSlotConfigData.InStartNo.ReverseBytes());
                                writer.Write(slotInfo.AhSlotConfigData.InWordCount.ReverseBytes());
                                writer.Write(slotInfo.AhSlotConfigData.OutDeviceType.ReverseBytes());
                                writer.Write(slotInfo.AhSlotConfigData.OutStartNo.ReverseBytes());
                                writer.Write(slotInfo.AhSlotConfigData.OutWordCount.ReverseBytes());
                            }

                            data = stream.ToArray();
                        }
                    }

                    // Rack number, rack id and power data go in the function parameters, while the
                    // slot records travel as the packet payload.
                    this.Communication.AhPacketFactory.Set4257FuncParamsAreaCode0001(slaveID, rackInfo.RackNo, rackInfo.RackId, powerData);
                    requestBytes = this.Communication.AhPacketFactory.Pack(data, data.Length);
                    responseBytes = this.Communication.SendAndReceive(requestBytes);
                    if (responseBytes.Length == 0 || !this.Communication.AhPacketFactory.Unpack(responseBytes))
                    {
                        return this.CommunicationFailedOrCancelled(this.Communication.AhPacketFactory.GetLastError());
                    }
                }

                if (isTaskCanceled.Value)
                {
                    return this.CommunicationFailedOrCancelled(Language.CancelDownload);
                }

                if (progressNotify != null)
                {
                    progressNotify(15);
                }

                // transfer I/O configuration area
                this.Communication.AhPacketFactory.Set4257FuncParamsAreaCode0002(slaveID, (int)ahSeriesDownloadInfo.IOConfigChecksum, (int)ahSeriesDownloadInfo.IOConfigQuantity);
                requestBytes = this.Communication.AhPacketFactory.Pack();
                responseBytes = this.Communication.SendAndReceive(requestBytes);
                if (responseBytes.Length == 0 || !this.Communication.AhPacketFactory.Unpack(responseBytes))
                {
                    return this.CommunicationFailedOrCancelled(this.Communication.AhPacketFactory.GetLastError());
                }

                foreach (AhSeriesRackInfo rackInfo in ahSeriesDownloadInfo.RackInfoList)
                {
                    foreach (AhSeriesSlotInfo slotInfo in rackInfo.SlotInfoList)
                    {
                        byte[] data = null;
                        // A slot with ConfigDataLength 0 leaves data null and is sent with an
                        // empty payload.
                        if (slotInfo.ConfigDataLength != 0)
                        {
                            using (MemoryStream stream = new MemoryStream())
                            {
                                using (BinaryWriter writer = new BinaryWriter(stream))
                                {
                                    foreach (ushort configData in slotInfo.ConfigData)
                                    {
                                        writer.Write(configData.ReverseBytes());
                                    }

                                    data = stream.ToArray();
                                }
                            }
                        }

                        // Only occupied slots (nonzero ModuleId) are sent; the configuration built
                        // for an empty slot is dropped.
                        if (slotInfo.AhSlotConfigData.ModuleId != 0)
                        {
                            this.Communication.AhPacketFactory.Set4257FuncParamsAreaCode0003(slaveID, rackInfo.BID, slotInfo.SID, slotInfo.ConfigDataLength, slotInfo.ConfigDataChecksum);
                            // This guards Pack against a null payload, so a slot with no
                            // configuration data is sent with length 0.
                            var parameterLength = data == null ? 0 : data.Length;
                            requestBytes = this.Communication.AhPacketFactory.Pack(data, parameterLength);
                            responseBytes = this.Communication.SendAndReceive(requestBytes);
                            if (responseBytes.Length == 0 || !this.Communication.AhPacketFactory.Unpack(responseBytes))
                            {
                                return this.CommunicationFailedOrCancelled(this.Communication.AhPacketFactory.GetLastError());
                            }
                        }
                    }
                }

                if (isTaskCanceled.Value)
                {
                    return this.CommunicationFailedOrCancelled(Language.CancelDownload);
                }

                if (progressNotify != null)
                {
                    progressNotify(20);
                }

                // Transfer D -> MS Configuration Area
                this.Communication.AhPacketFactory.Set4257FuncParamsAreaCode0004(slaveID, (int)ahSeriesDownloadInfo.IOMStoDChecksum, (int)ahSeriesDownloadInfo.IOMStoDQuantity);
                // The area 0004 header is always sent, even when the MS-to-D quantity is zero;
                // per-slot area 0005 packets follow only when it is positive.
                requestBytes = this.Communication.AhPacketFactory.Pack();
                responseBytes = this.Communication.SendAndReceive(requestBytes);
                if (responseBytes.Length == 0 || !this.Communication.AhPacketFactory.Unpack(responseBytes))
                {
                    return this.CommunicationFailedOrCancelled(this.Communication.AhPacketFactory.GetLastError());
                }

                if (ahSeriesDownloadInfo.IOMStoDQuantity > 0)
                {
                    foreach (AhSeriesRackInfo rackInfo in ahSeriesDownloadInfo.RackInfoList)
                    {
                        foreach (AhSeriesSlotInfo slotInfo in rackInfo.SlotInfoList)
                        {
                            // Only slots with at least one MS-to-D entry send an area 0005 packet.
                            if (slotInfo.MsToDAmount >= 1)
                            {
                                var msToDDataCount = 0;
                                byte[] data = null;
                                using (MemoryStream stream = new MemoryStream())
                                {
                                    using (BinaryWriter writer = new BinaryWriter(stream))
                                    {
                                        foreach (AhMsToDData msToDData in slotInfo.AhMsToDDataList)
                                        {
                                            // Each entry expands to Size pairs with consecutive D
                                            // numbers. An entry with MsNumber m, DNumber 10 and
                                            // Size 3 writes (m,10), (m,11), (m,12) and adds 3 to
                                            // the count.
                                            for (int i = 0; i < msToDData.Size; ++i)
                                            {
                                                writer.Write(msToDData.MsNumber.ReverseBytes());
                                                writer.Write(((uint)(msToDData.DNumber + i)).ReverseBytes());
                                                ++msToDDataCount;
                                            }
                                        }

                                        data = stream.ToArray();
                                    }
                                }

                                // The count sent in the header equals the number of pairs in the
                                // payload, because both are incremented in the same loop.
                                this.Communication.AhPacketFactory.Set4257FuncParamsAreaCode0005(slaveID, rackInfo.BID, slotInfo.SID, msToDDataCount);
                                requestBytes = this.Communication.AhPacketFactory.Pack(data, data.Length);
                                responseBytes = this.Communication.SendAndReceive(requestBytes);
                                if (responseBytes.Length == 0 || !this.Communication.AhPacketFactory.Unpack(responseBytes))
                                {
                                    return this.CommunicationFailedOrCancelled(this.Communication.AhPacketFactory.GetLastError());
                                }
                            }
                        }
                    }
                }

                if (isTaskCanceled.Value)
                {
                    return this.CommunicationFailedOrCancelled(Language.CancelDownload);
                }

                if (progressNotify != null)
                {
                    progressNotify(25);
                }

                // polling until status ok
                var isCheckStatusOk = false;
                // Area 0100 is requested repeatedly with no delay until CheckStatus is 1.
                // Otherwise only a failed exchange or an exception ends the loop.
                while (!isCheckStatusOk)
                {
                    this.Communication.AhPacketFactory.Set4257FuncParamsAreaCode0100(slaveID);
                    requestBytes = this.Communication.AhPacketFactory.Pack();
                    responseBytes = this.Communication.SendAndReceive(requestBytes);
                    if (responseBytes.Length == 0 || !this.Communication.AhPacketFactory.Unpack(responseBytes))
                    {
                        return this.CommunicationFailedOrCancelled(this.Communication.AhPacketFactory.GetLastError());
                    }

                    // 1 is success
                    if (this.Communication.AhPacketFactory.ResponseBlock.CheckStatus == 1)
                    {
                        isCheckStatusOk = true;
                    }
                }

                // read Access Code
                ushort tmpAccessCode;
                // The access code read here becomes the starting code for HwDownload's parameter
                // writes and for PostHwDownload.
                if (!this.GetAccessCode(slaveID, out tmpAccessCode))
                {
                    return false;
                }
                // It is returned through the shared ReferenceInt so that later phases, and retries
                // inside them, all use the same holder.
                accessCode.Value = tmpAccessCode;

                if (progressNotify != null)
                {
                    progressNotify(30);
                }
            }
            catch (Exception e)
            {
                return this.CommunicationFailedOrCancelled(e.Message);
            }

            return true;
        }

        /// <summary>
        /// 下傳硬體資訊
        /// </summary>
        public bool HwDownload(short slaveID, AhStructureDownload ahStructure, AhSeriesInfo ahSeriesDownloadInfo, ReferenceInt accessCode, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            byte[] requestBytes = null;
            byte[] responseBytes = null;
            // The retry count is reset for each packet, so MAX_RETRY_COUNT limits the access-code
            // retries of a single packet, not of the whole download.
            int retryCount = 0;

            try
            {
                if (!this.Communication.IsConnected())
                {
                    this.IsKeepCommunication = true;
                    this.Communication.Open();
                }

                // Only parameters marked IsDownload are written; the others are skipped without
                // any exchange.
                foreach (ParameterInfo parameterInfo in ahSeriesDownloadInfo.CpuSlotInfo.ParameterInfoList)
                {
                    // 如果Parameter選取下載參數 => 下載
                    if (parameterInfo.IsDownload)
                    {
                        // Cancellation is checked once per parameter, so every packet of a
                        // parameter that has started is sent before the flag takes effect.
                        if (isTaskCanceled.Value)
                        {
                            return this.CommunicationFailedOrCancelled(Language.CancelDownload);
                        }

                        // This is a ceiling division. With a limit of 100 words and WordCount 250,
                        // it gives 3 packets at addresses 0, 100 and 200 with 100, 100 and 50
                        // words; WordCount 0 gives no packets.
                        var packetNumber = (parameterInfo.WordCount + AhSeries.MAX_WRITE_PARAMETER_WORD_COUNT - 1) / AhSeries.MAX_WRITE_PARAMETER_WORD_COUNT;
                        for (int iPacket = 0; iPacket < packetNumber; ++iPacket)
                        {
                            var address = iPacket * AhSeries.MAX_WRITE_PARAMETER_WORD_COUNT;
                            var wordCount = AhSeries.MAX_WRITE_PARAMETER_WORD_COUNT;
                            if (iPacket == packetNumber - 1)
                            {
                                wordCount = parameterInfo.WordCount - (iPacket * AhSeries.MAX_WRITE_PARAMETER_WORD_COUNT);
                            }

                            // The last index a packet reads must exist in DataList. With WordCount
                            // 250 but only 240 values, the third packet needs index 249 and the
                            // method fails before sending it.
                            if ((iPacket * AhSeries.MAX_WRITE_PARAMETER_WORD_COUNT + (wordCount - 1)) >= parameterInfo.DataList.Count)
                            {
                                return this.CommunicationFailedOrCancelled("Wrong information in DDF of the device");
                            }

                            // 取得要下載的資料長度
                            byte[] parameterBytes = null;
                            using (MemoryStream stream = new MemoryStream())
                            {
                                using (BinaryWriter writer = new BinaryWriter(stream))
                                {
                                    for (int iWord = 0; iWord < wordCount; ++iWord)
                                    {
                                        var index = iPacket * AhSeries.MAX_WRITE_PARAMETER_WORD_COUNT + iWord;
                                        var value = parameterInfo.DataList[index];
                                        writer.Write(value.ReverseBytes());
                                    }

                                    parameterBytes = stream.ToArray();
                                }
                            }

                            //等待每筆參數都傳完才能傳下一筆
                            retryCount = 0;

                            //如果AccessCode錯誤 => 再下載一次
                            while (retryCount < AhSeries.MAX_RETRY_COUNT)
                            {
                                // Parameters are rebuilt inside the loop, so each retry carries
                                // the access code most recently read.
                                this.Communication.AhPacketFactory.Set4222FuncParams(slaveID, accessCode.Value, parameterInfo.AreaCode, address, wordCount);
                                requestBytes = this.Communication.AhPacketFactory.Pack(parameterBytes, parameterBytes.Length);
                                responseBytes = this.Communication.SendAndReceive(requestBytes);
                                // An empty response fails at once without a retry; only an unpack
                                // failure with the specific codes below is retried.
                                if (responseBytes.Length == 0)
                                {
                                    return this.CommunicationFailedOrCancelled(this.Communication.AhPacketFactory.GetLastError());
                                }
                                else if (this.Communication.AhPacketFactory.Unpack(responseBytes))
                                {
                                    break;
                                }
                                else
                                {
                                    // A failed unpack with function code 0xC222 and exception code
                                    // 0x7203 leads to a new access code being read and the same
                                    // packet being sent again. Any other failure ends the
                                    // download.
                                    if (this.Communication.AhPacketFactory.ResponseBlock.FuncCode == 0xC222 &&
                                        this.Communication.AhPacketFactory.ResponseBlock.ExceptCode == 0x7203)
                                    {
                                        // Read new Access Code
                                        ushort newAccessCode;
                                        if (!this.GetAccessCode(slaveID, out newAccessCode))
                                        {
                                            return false;
                                        }
                                        accessCode.Value = newAccessCode;

                                        retryCount++;
                                        continue;
                                    }
                                    else
                                    {
                                        return this.CommunicationFailedOrCancelled(this.Communication.AhPacketFactory.GetLastError());
                                    }
                                }
                            }

                            // With a limit of 3, attempts run at counts 0, 1 and 2. A success on
                            // the third breaks with the count at 2 and passes; a third 0x7203
                            // failure raises the count to 3 and lands here.
                            if (retryCount >= AhSeries.MAX_RETRY_COUNT)
                            {
                                return this.CommunicationFailedOrCancelled(this.Communication.AhPacketFactory.GetLastError());
                            }
                        }
                    }
                }

                // Data exchange setup runs after all parameters and receives the same access code
                // holder, which may have been refreshed by retries above.
                if (!this.SetDataExchange(slaveID, ahSeriesDownloadInfo, accessCode, isTaskCanceled))
                {
                    return false;
                }

                if (progressNotify != null)
                {
                    // Progress 80 is reported only after data exchange setup has succeeded.
                    progressNotify(80);
                }
            }
            catch (Exception e)
            {
                return this.CommunicationFailedOrCancelled(e.Message);
            }

            return true;
        }

        /// <summary>
        /// 下載後動作
        /// </summary>
        public bool PostHwDownload(short slaveID, AhStructureDownload ahStructure, AhSeriesInfo ahSeriesDownloadInfo, ReferenceBool isStopPlc, ReferenceInt accessCode)
        {
            // The context carries the slave id, the structure and the shared access code holder
            // for the packet builders and SendWithRetry.
            var context = new DeviceRequestContext();
            context.ahStructure = ahStructure;
            context.Series = this;
            context.slaveID = slaveID;
            context.accessCode = accessCode;
            context.retryCount = 0;

            try
            {
                // The version packet is sent only when the CPU is not an Ah5x0 model; the access
                // code packet below is always sent.
                if (!MapAhSeries.IsAh5x0(ahSeriesDownloadInfo.AhSystemData.CPUModuleNo))
                {
                    if (!context.SendWithRetry(new Func<byte[]>(context.BuildVersionPacket), true))
                        return false;
                }

                if (!context.SendWithRetry(new Func<byte[]>(context.BuildAccessCodePacket), false))
                    return false;

                // revocery stop status
                if (isStopPlc.Value)
                {
                    // The user is asked only if PreHwDownload stopped the controller from the
                    // Maintenance status; answering No leaves it stopped.
                    if (MyRestrictMessageBox.ShowDialog(Language.RecoverRunStatus, SolsaVel.Language.Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    {
                        // A failure to set RUN returns false, leaving the connection open and
                        // IsKeepCommunication unchanged.
                        if (!this.SetOperationStatus(context.slaveID, OperationStatus.RUN, 0, 0, true))
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                return this.CommunicationFailedOrCancelled(e.Message);
            }

            // This is reached only when every step succeeded; it closes the link and clears the
            // keep flag that the download phases set.
            this.Communication.Close();
            this.IsKeepCommunication = false;
            return true;
        }

        /// <summary>
        /// Onlne compare前檢查是否要先下載AH系列軟體
        /// </summary>
        public bool CheckNeedToDownloadBeforeOnlineCompare(short slaveID, AhStructureDownload ahStructure, AhSeriesInfo ahSeriesInfo, out bool isNeedToDownload, bool compareControllerFwAndDdfVersion)
        {
            // The flag is false before any work, so every failure return leaves it false; the
            // return value reports whether the check ran, not whether a download is needed.
            isNeedToDownload = false;
            byte[] requestBytes = null;
            byte[] responseBytes = null;

            try
            {
                if (!this.Communication.IsConnected())
                {
                    this.IsKeepCommunication = true;
                    this.Communication.Open();
                }

                // 檢查設備系統訊息是否與裝置相同, 且取得裝置目前設定資訊
                if (!this.CheckDeviceAndGetData(slaveID, ahStructure, ref ahSeriesInfo, compareControllerFwAndDdfVersion))
                {
                    // 各種原因導致無法下載 (ModuleName & FW比較失敗)
                    return false;
                }

                // Check I/O Status and Module Information
                this.Communication.AhPacketFactory.Set4258FuncParamsAreaCode0000(slaveID);
                requestBytes = this.Communication.AhPacketFactory.Pack();
                responseBytes = this.Communication.SendAndReceive(requestBytes);
                if (responseBytes.Length == 0 || !this.Communication.AhPacketFactory.Unpack(responseBytes))
                {
                    return this.CommunicationFailedOrCancelled(this.Communication.AhPacketFactory.GetLastError());
                }

                // The I/O table code from the area 0000 response of function 4258 is compared with
                // the value CheckDeviceAndGetData left in ahSeriesInfo.
                var isIOTableCodeSame = ahSeriesInfo.IOTableCode == this.Communication.AhPacketFactory.ResponseBlock.IOTableCode;
                var isCurrentRedundantModeSetting = ahSeriesInfo.AhSystemData.RedundantMode == 1;

                var isRedundantSettingSame = ahStructure.IsRedundant == isCurrentRedundantModeSetting;
                // A download is needed when either value differs. IsRedundant true with
                // RedundantMode 0 gives true even when the I/O table codes match.
                isNeedToDownload = !isIOTableCodeSame || !isRedundantSettingSame;
            }
            catch (Exception e)
            {
                return this.CommunicationFailedOrCancelled(e.Message);
            }

            // If this method opened the link, IsKeepCommunication is true and the connection stays
            // open; it is closed only when the flag was already false and the link was already
            // connected.
            if (!this.IsKeepCommunication)
            {
                this.Communication.Close();
            }

            return true;
        }
        #endregion
    }
}
