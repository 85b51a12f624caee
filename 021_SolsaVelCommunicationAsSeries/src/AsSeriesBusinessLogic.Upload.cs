/*
 * Reads the whole hardware configuration of an AS-series controller into an AsSeriesInfo (Upload),
 * and prepares a hardware download (PreHwDownload). To prepare a download it checks the device,
 * asks the user before stopping a running CPU, and writes module configuration, module enables and
 * tag data; CheckDeviceAndGetDataForLC runs only the check-and-stop part. Every exchange on the
 * shared _communication object follows one order: set the function parameters on AsPacketFactory,
 * Pack, SendAndReceive, Unpack, then read ResponseBlock, which holds the last reply only and is
 * overwritten by the next one. Errors, exceptions and cancellation all return through
 * CommunicationFailedOrCancelled. The caller's ReferenceBool is polled between steps, and progress
 * is reported as a rising percentage.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using SolsaVel.Define.Protocol.HWCONFIG;
using MappingTable = SolsaVel.Define.Protocol.HWCONFIG.MappingTable;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.Communication;
using SolsaVel.ProjectFile.V0008;

using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.Protocol;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility.Extension;

namespace SolsaVel.Communication.AsSeries
{
    public abstract partial class AsSeriesBusinessLogic
    {
        /// <summary>
        /// Fills asSeriesUploadInfo step by step: device check, rack module counts, per-slot
        /// configuration, checksums, CPU parameters and data exchange lists, function-card data
        /// exchange tables, module enables and tags. Returns false on the first failed or cancelled
        /// step, leaving the partly filled object in the out parameter. changeUploadDdfInfo runs
        /// after the device check so it can adjust asStructure from the uploaded system data before
        /// the later calls that take asStructure.
        /// </summary>
        public bool Upload(short slaveId, AsStructureUpload asStructure, Action<int> progressNotify,
            out AsSeriesInfo asSeriesUploadInfo, ReferenceBool isTaskCanceled, bool compareCpuFwAndDdfVersion,
            Action<AsSystemData, AsStructureUpload> changeUploadDdfInfo)
        {
            // The out parameter is assigned before the try, so the caller gets an object on every
            // return path, including the exception path.
            asSeriesUploadInfo = new AsSeriesInfo();

            #region [Task body]
            try
            {
                // Opens the link only when it is not already open, and then marks it to be kept.
                if (!_communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    _communication.Open();
                }

                // CheckDeviceAndGetData receives the info object by ref and supplies the
                // AsSystemData that the callback and the later firmware-version test read.
                if (!CheckDeviceAndGetData(slaveId, asStructure, ref asSeriesUploadInfo, compareCpuFwAndDdfVersion))
                {
                    return false;
                }
                
                //判斷如果是LC系列DDF轉CPU澄澈，有機會要改動Uplaod DDF資訊
                if (changeUploadDdfInfo != null)
                {
                    // Runs before any rack data is read, so every later call that takes
                    // asStructure sees the adjusted structure.
                    changeUploadDdfInfo(asSeriesUploadInfo.AsSystemData, asStructure);
                }

                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                if (progressNotify != null)
                {
                    progressNotify(10);
                }

                // The configuration way is stored before the rack query because it decides below
                // whether remote module counts are used.
                if (!GetRemoteIoConfigurationWay(slaveId, out var configurationWay))
                {
                    return false;
                }
                asSeriesUploadInfo.ConfigurationWay = configurationWay;

                #region [Upload MPU & rack module amount]
                #region [Pack and Send]
                // Area code 0000 returns the local module count in MpuModuleAmount and one byte
                // per remote slave in Data.
                _communication.AsPacketFactory.Set4258FuncParamsAreaCode0000(slaveId);
                byte[] bRequest = _communication.AsPacketFactory.Pack(null, 0);
                byte[] bResponse = _communication.SendAndReceive(bRequest);
                #endregion
                #region [Unpack and Check]
                // An empty reply and an Unpack failure are handled alike: the factory's last error
                // becomes the failure message.
                if (bResponse.Length == 0 || !_communication.AsPacketFactory.Unpack(bResponse))
                {
                    return CommunicationFailedOrCancelled(
                        _communication.AsPacketFactory.GetLastError());
                }
                asSeriesUploadInfo.MpuModuleAmount = _communication.AsPacketFactory.ResponseBlock.MpuModuleAmount;
                if (asSeriesUploadInfo.RackInfoList == null)
                {
                    asSeriesUploadInfo.RackInfoList = new List<AsSeriesRackInfo>();
                }
                // The local rack gets BID 1 and is added even with zero modules, so the loops
                // below treat index 0 as the local rack.
                AsSeriesRackInfo mpuRackInfo =
                    new AsSeriesRackInfo(1,
                        asSeriesUploadInfo.MpuModuleAmount);
                asSeriesUploadInfo.RackInfoList.Add(mpuRackInfo);
                // The number of remote slaves is the length of Data, so RemoteModuleAmount always
                // has one entry per slave, even for slaves with zero modules.
                int slaveCount = _communication.AsPacketFactory.ResponseBlock.Data.Length;
                asSeriesUploadInfo.RemoteModuleAmount = new byte[slaveCount];
                for (int i = 0; i < slaveCount; i++)
                {
                    // When ConfigurationWay equals 13124, every remote count is forced to 0, so no
                    // remote rack is added and only the local rack is read.
                    byte remoteModuleAmount = 
                        asSeriesUploadInfo.ConfigurationWay == 13124 ? (byte)0 :
                            _communication.AsPacketFactory.ResponseBlock.Data[i];
                    asSeriesUploadInfo.RemoteModuleAmount[i] = remoteModuleAmount;
                    if (asSeriesUploadInfo.RemoteModuleAmount[i] > 0)
                    {
                        // Slave i gets BID i + 2, so Data[0] becomes BID 2. Only slaves with
                        // modules get a rack, so a list index does not have to match BID - 1.
                        AsSeriesRackInfo slaveRackInfo =
                            new AsSeriesRackInfo(i + 2,
                                asSeriesUploadInfo.RemoteModuleAmount[i]);
                        asSeriesUploadInfo.RackInfoList.Add(slaveRackInfo);
                    }
                }
                #endregion
                #endregion

                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                if (progressNotify != null)
                {
                    progressNotify(20);
                }

                #region [Each rack slot config]
                // Reads the slot configuration of every rack in RackInfoList order, using the BID
                // stored on each rack.
                for (int hwConfigIndex = 0;
                    hwConfigIndex < asSeriesUploadInfo.RackInfoList.Count;
                    hwConfigIndex++)
                {
                    if (isTaskCanceled.Value)
                    {
                        return CommunicationFailedOrCancelled(Language.Cancel);
                    }
                    // Skips an empty local rack. Its SlotInfoList stays null, which is why later
                    // loops test ModuleAmount first.
                    if (hwConfigIndex == 0 &&
                        asSeriesUploadInfo.MpuModuleAmount == 0)
                    {
                        continue; 
                    }
                    #region [Get slot info each 25 dataset]
                    // Only the local rack is read in batches. A remote rack is read in one request
                    // for all its modules, with slot index 0.
                    int iterationCnt = 1;
                    if (hwConfigIndex == 0)
                    {
                        // Integer ceiling. With 30 modules and a batch of 25, (30 + 24) / 25 = 2
                        // requests.
                        iterationCnt =
                            (asSeriesUploadInfo.MpuModuleAmount + 
                             MAX_READ_MODULE_COUNT - 1) / 
                                MAX_READ_MODULE_COUNT; //Ceiling
                    }

                    for (int iterationIndex = 0;
                        iterationIndex < iterationCnt;
                        iterationIndex++)
                    {
                        int readSlotIndex = 0;
                        int eachReadModuleCnt =
                            asSeriesUploadInfo.RackInfoList[hwConfigIndex].ModuleAmount;
                        if (hwConfigIndex == 0)
                        {
                            // Batches start at slot 1, 26, 51 and so on. For 30 modules the second
                            // batch starts at slot 26.
                            readSlotIndex = iterationIndex * MAX_READ_MODULE_COUNT + 1;
                            //因為Slot ID從1開始計數。
                            if (iterationIndex == iterationCnt - 1)
                            {
                                // The last batch reads the remainder, 30 - 1 * 25 = 5 modules in
                                // the example. Earlier batches read a full batch.
                                eachReadModuleCnt =
                                    asSeriesUploadInfo.RackInfoList[hwConfigIndex].ModuleAmount -
                                        (iterationIndex * MAX_READ_MODULE_COUNT);
                            }
                            else
                            {
                                eachReadModuleCnt = MAX_READ_MODULE_COUNT; //一次最多讀25個。
                            }
                        }
                        #region [BID]
                        int readBid = asSeriesUploadInfo.RackInfoList[hwConfigIndex].BID;
                        #endregion

                        // CPU軸每次會去讀回所有模組的Module code，所以理論上不會有長度差異。
                        #region [Pack and Send]
                        _communication.AsPacketFactory.Set4258FuncParamsAreaCode0001(slaveId,
                            readBid, readSlotIndex, eachReadModuleCnt);
                        bRequest = _communication.AsPacketFactory.Pack(null, 0);
                        bResponse = _communication.SendAndReceive(bRequest);
                        #endregion
                        #region [Unpack and Check]
                        if (bResponse.Length == 0 || !_communication.AsPacketFactory.Unpack(bResponse))
                        {
                            return CommunicationFailedOrCancelled(
                                _communication.AsPacketFactory.GetLastError());
                        }
                        // Each reply carries the power module id, so a later batch overwrites the
                        // value from an earlier batch of the same rack.
                        asSeriesUploadInfo.RackInfoList[hwConfigIndex].PowerModuleId =
                            _communication.AsPacketFactory.ResponseBlock.PowerModuleID;

                        // The list is created on the first batch and extended by later batches, so
                        // slots from all batches end up in one list in slot order.
                        if (asSeriesUploadInfo.RackInfoList[hwConfigIndex].SlotInfoList == null)
                        {
                            asSeriesUploadInfo.RackInfoList[hwConfigIndex].SlotInfoList = new List<AsSeriesSlotInfo>();
                        }
                        // Parsing Response Data
                        for (int moduleIndex = 0;
                            moduleIndex < eachReadModuleCnt;
                            moduleIndex++)
                        {
                            AsSeriesSlotInfo curAsSeriesSlot = new AsSeriesSlotInfo();
                            // The slot id is the batch start plus the offset. Local slots count
                            // from 1; remote rack slots count from 0 because readSlotIndex stays 0
                            // for them.
                            curAsSeriesSlot.SID = (byte)(readSlotIndex + moduleIndex);

                            #region [Parsing AS Slot Config Data Start]
                            byte[] slotConfigData = new byte[SLOT_CONFIG_DATA_LENGTH_FOR_UPLOAD];
                            // Module n's record starts at n times the fixed record length in Data.
                            // If the reply is shorter than eachReadModuleCnt records, BlockCopy
                            // throws and the outer catch turns that into a failure.
                            int dataIndex = moduleIndex * SLOT_CONFIG_DATA_LENGTH_FOR_UPLOAD;
                            Buffer.BlockCopy(
                                _communication.AsPacketFactory.ResponseBlock.Data, dataIndex,
                                slotConfigData, 0, SLOT_CONFIG_DATA_LENGTH_FOR_UPLOAD);
                            using (MemoryStream theMS = new MemoryStream(slotConfigData))
                            {
                                using (BinaryReader theBR = new BinaryReader(theMS))
                                {
                                    if (curAsSeriesSlot.AsSlotConfigData == null)
                                    {
                                        curAsSeriesSlot.AsSlotConfigData = new AsSlotConfigData();
                                    }
                                    // Multi-byte fields pass through ReverseBytes after
                                    // BinaryReader's little-endian read, while single-byte fields
                                    // are taken as they are. The fields read here take 20 bytes of
                                    // the record, in this fixed order.
                                    curAsSeriesSlot.AsSlotConfigData.ModuleId =
                                        theBR.ReadUInt16().ReverseBytes();
                                    curAsSeriesSlot.AsSlotConfigData.Version =
                                        theBR.ReadUInt32().ReverseBytes();
                                    curAsSeriesSlot.AsSlotConfigData.XStartNo = theBR.ReadByte();
                                    curAsSeriesSlot.AsSlotConfigData.XLength = theBR.ReadByte();
                                    curAsSeriesSlot.AsSlotConfigData.YStartNo = theBR.ReadByte();
                                    curAsSeriesSlot.AsSlotConfigData.YLength = theBR.ReadByte();
                                    curAsSeriesSlot.AsSlotConfigData.DInStartNo =
                                        theBR.ReadUInt16().ReverseBytes();
                                    curAsSeriesSlot.AsSlotConfigData.DInLength = theBR.ReadByte();
                                    curAsSeriesSlot.AsSlotConfigData.DOutStartNo =
                                        theBR.ReadUInt16().ReverseBytes();
                                    curAsSeriesSlot.AsSlotConfigData.DOutLength = theBR.ReadByte();
                                    curAsSeriesSlot.AsSlotConfigData.Buffer1DStartNo =
                                        theBR.ReadUInt16().ReverseBytes();
                                    curAsSeriesSlot.AsSlotConfigData.Buffer2DStartNo =
                                        theBR.ReadUInt16().ReverseBytes();

                                    // Added inside the using blocks once all fields are parsed, so
                                    // a read past the end of the record throws before a
                                    // half-filled slot is added.
                                    asSeriesUploadInfo.RackInfoList[hwConfigIndex].SlotInfoList.Add(curAsSeriesSlot);
                                }
                            }
                            #endregion
                        }
                        #endregion
                    }
                    #endregion
                }
                #endregion

                #region [Get total checksum]
                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                if (progressNotify != null)
                {
                    progressNotify(50);
                }

                #region [Pack and Send]
                // Area code 0002 returns the controller's overall I/O configuration checksum and
                // quantity.
                _communication.AsPacketFactory.Set4258FuncParamsAreaCode0002(slaveId);
                bRequest = _communication.AsPacketFactory.Pack(null, 0);
                bResponse = _communication.SendAndReceive(bRequest);
                #endregion
                #region [Unpack and Check]
                if (bResponse.Length == 0 || !_communication.AsPacketFactory.Unpack(bResponse))
                {
                    return CommunicationFailedOrCancelled(
                        _communication.AsPacketFactory.GetLastError());
                }
                asSeriesUploadInfo.IOConfigChecksum = _communication.AsPacketFactory.ResponseBlock.IOConfigChecksum;
                asSeriesUploadInfo.IOConfigQuantity = _communication.AsPacketFactory.ResponseBlock.IOConfigQuantity;
                #endregion
                #endregion

                #region [Slot config checksum]
                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                if (progressNotify != null)
                {
                    progressNotify(55);
                }

                // Second pass over the racks: one area code 0003 request per slot, addressed by
                // rack BID and slot SID, fetches that slot's configuration words and checksum.
                for (int rackIndex = 0;
                    rackIndex < asSeriesUploadInfo.RackInfoList.Count;
                    rackIndex++)
                {
                    AsSeriesRackInfo curUploadRackInfo = asSeriesUploadInfo.RackInfoList[rackIndex];
                    #region [Get Slot Communication Settings]
                    
                    // Racks with zero modules are skipped, which also keeps the loop away from the
                    // null SlotInfoList of an empty local rack.
                    if (curUploadRackInfo.ModuleAmount > 0)
                    {
                        // CPU軸每次會去讀回所有模組的Module code。
                        for (int slotInfoIndex = 0; slotInfoIndex < curUploadRackInfo.SlotInfoList.Count;
                            slotInfoIndex++)
                        {
                            AsSeriesSlotInfo curAsSeriesSlotInfo =
                                curUploadRackInfo.SlotInfoList[slotInfoIndex];
                            #region [Pack and Send]
                            _communication.AsPacketFactory.Set4258FuncParamsAreaCode0003(slaveId,
                                curUploadRackInfo.BID, curAsSeriesSlotInfo.SID);
                            bRequest = _communication.AsPacketFactory.Pack(null, 0);
                            bResponse = _communication.SendAndReceive(bRequest);
                            #endregion
                            #region [Unpack and Check]
                            if (bResponse.Length == 0 || !_communication.AsPacketFactory.Unpack(bResponse))
                            {
                                return CommunicationFailedOrCancelled(
                                    _communication.AsPacketFactory.GetLastError());
                            }
                            curAsSeriesSlotInfo.ConfigDataLength =
                                _communication.AsPacketFactory.ResponseBlock.ConfigDataLength;

                            // ConfigDataLength counts 16-bit words. For a length of 3, three words
                            // are read from the start of Data. With length 0, ConfigData is not
                            // created and stays as it was.
                            if (curAsSeriesSlotInfo.ConfigDataLength != 0)
                            {
                                curAsSeriesSlotInfo.ConfigData = new List<ushort>();
                                using (MemoryStream theMS = new MemoryStream(
                                    _communication.AsPacketFactory.ResponseBlock.Data))
                                {
                                    using (BinaryReader theBR = new BinaryReader(theMS))
                                    {
                                        for (int configDataIndex = 0;
                                            configDataIndex < curAsSeriesSlotInfo.ConfigDataLength;
                                            configDataIndex++)
                                        {
                                            curAsSeriesSlotInfo.ConfigData.Add(theBR.ReadUInt16().ReverseBytes());
                                        }
                                    }
                                }
                            }
                            // The checksum is stored whatever the data length.
                            curAsSeriesSlotInfo.ConfigDataChecksum =
                                _communication.AsPacketFactory.ResponseBlock.ConfigDataChecksum;
                            #endregion
                        }
                    }
                    #endregion
                }
                #endregion

                #region [Get PLC info]
                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                if (progressNotify != null)
                {
                    progressNotify(60);
                }

                // Reads the CPU parameters. Like the following steps, it returns false on its own
                // failure without a message from this method.
                if (!UploadCpuParameters(slaveId, asStructure, asSeriesUploadInfo, isTaskCanceled))
                {
                    return false;
                }
                #endregion
                #region [Get slave and PLC scan list]
                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                if (progressNotify != null)
                {
                    progressNotify(70);
                }

                // The list must exist before UploadCpuDataExchangeList runs, because that call
                // receives the info object and fills this list.
                if (asSeriesUploadInfo.CpuSlotInfo.DataExchangeList == null)
                {
                    asSeriesUploadInfo.CpuSlotInfo.DataExchangeList = new List<AsDataExchange>();
                }
                if (!UploadCpuDataExchangeList(slaveId, asStructure, asSeriesUploadInfo, isTaskCanceled))
                {
                    return false;
                }
                #endregion

                #region [Get special module data exchange list]
                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                if (progressNotify != null)
                {
                    progressNotify(75);
                }

                #region [AS Local Slot]
                // Only the local rack (index 0) is scanned for function-card modules. Remote racks
                // get no data exchange tables here.
                if ((asSeriesUploadInfo.RackInfoList.Count >= 1) &&
                    (asSeriesUploadInfo.MpuModuleAmount >= 0))
                {
                    AsSeriesRackInfo rackInfo0 = asSeriesUploadInfo.RackInfoList[0];
                    if (rackInfo0.ModuleAmount > 0)
                    {
                        // CPU軸每次會去讀回所有模組的Module code。
                        for (int slotInfoIndex = 0;
                            slotInfoIndex < rackInfo0.SlotInfoList.Count;
                            slotInfoIndex++)
                        {
                            AsSeriesSlotInfo curAsSeriesSlot0Info = rackInfo0.SlotInfoList[slotInfoIndex];
                            // The module id becomes four upper-case hex digits, e.g. 0x00A5
                            // becomes "00A5", which is the key form the support check takes.
                            string moduleId0 = 
                                curAsSeriesSlot0Info.AsSlotConfigData.ModuleId.ToString("X4");
                            #region [支援Function Card Box模組]
                            curAsSeriesSlot0Info.IsSupportFunctionCard =
                                MapAsSeries.IsModuleIdSupportFunctionCardBox(moduleId0);

                            if (curAsSeriesSlot0Info.IsSupportFunctionCard)
                            {
                                if (curAsSeriesSlot0Info.DataExchangeList == null)
                                {
                                    curAsSeriesSlot0Info.DataExchangeList = new List<AsDataExchange>();
                                }

                                // Each tuple from GetAs00scmDataExchangeList describes one table:
                                // id, display name, protocol, number of connections and its start
                                // address as a hex string.
                                foreach (var (id, hint, protocolType, connections, addressBegin) 
                                    in GetAs00scmDataExchangeList())
                                {
                                    AsDataExchange curDataExchange = new AsDataExchange
                                    {
                                        Id = (byte)id,
                                        Name = hint,
                                        ProtocolType = protocolType,
                                        Connections = Convert.ToUInt16(connections)
                                    };
                                    // The start address is parsed as base 16 and must fit in 16
                                    // bits, or Convert throws and the upload fails through the
                                    // outer catch.
                                    int beginAdress = Convert.ToUInt16(addressBegin, 16);
                                    // Modbus TCP items also carry a 4-byte remote IP, so each TCP
                                    // item takes a different number of words than a serial Modbus
                                    // item.
                                    bool isTCP = curDataExchange.ProtocolType == ProtocolType.ModbusTCP;
                                    int itemWordLength =
                                        isTCP ?
                                        MODBUSTCP_DATA_EXCHANGE_ITEM_WORD_LENGTH :
                                        MODBUS_DATA_EXCHANGE_ITEM_WORD_LENGTH;

                                    if (curDataExchange.DataExchangeItemList == null)
                                    {
                                        curDataExchange.DataExchangeItemList = new List<AsDataExchangeItem>();
                                    }
                                    // Integer ceiling of Connections over the batch size. With 0
                                    // connections no request is sent and the table is added with
                                    // an empty item list and no trailer fields.
                                    int iterationCnt =
                                        (curDataExchange.Connections +
                                            MAX_READ_DATA_EXCHANGE_COUNT - 1) /
                                                MAX_READ_DATA_EXCHANGE_COUNT; //Ceiling
                                    for (int iterationIndex = 0;
                                        iterationIndex < iterationCnt;
                                        iterationIndex++)
                                    {
                                        // Each batch starts past the words of all earlier batches:
                                        // batch k reads at begin + k * batch size * item word
                                        // length.
                                        int readAddress = beginAdress +
                                            (iterationIndex * MAX_READ_DATA_EXCHANGE_COUNT *
                                                itemWordLength);
                                        int eachReadDataExchangeCnt = MAX_READ_DATA_EXCHANGE_COUNT;
                                        int readWordCount =
                                            MAX_READ_DATA_EXCHANGE_COUNT * itemWordLength;
                                        // The last batch reads only the remaining items plus the
                                        // trailer words. With Connections one more than the batch
                                        // size, the second batch reads 1 item and the trailer.
                                        if (iterationIndex == iterationCnt - 1)
                                        {
                                            eachReadDataExchangeCnt =
                                                curDataExchange.Connections -
                                                    iterationIndex * MAX_READ_DATA_EXCHANGE_COUNT;
                                            readWordCount = 
                                                eachReadDataExchangeCnt * itemWordLength +
                                                    DATA_EXCHANGE_LAST_DATA_WORD_LENGTH;
                                        }
                                        // Reads readWordCount words at readAddress from the
                                        // function-card slot, using rack 0's BID and the slot's
                                        // SID.
                                        _communication.AsPacketFactory.Set4254FuncParams(slaveId,
                                            rackInfo0.BID,
                                            curAsSeriesSlot0Info.SID, 4, readAddress, readWordCount);
                                        bRequest = _communication.AsPacketFactory.Pack(null, 0);
                                        bResponse = _communication.SendAndReceive(bRequest);

                                        #region [Unpack and Check]
                                        if (bResponse.Length == 0 || !_communication.AsPacketFactory.Unpack(bResponse))
                                        {
                                            return CommunicationFailedOrCancelled(
                                                _communication.AsPacketFactory.GetLastError());
                                        }

                                        // Parsing is gated on the word count of the request just
                                        // sent. Each batch asks for at least one item's words, so
                                        // this holds for every batch that is sent.
                                        if (_communication.AsPacketFactory.RequestBlock.WordCount > 0)
                                        {
                                            // Parsing Response Data
                                            using (MemoryStream theMS = new MemoryStream(
                                                _communication.AsPacketFactory.ResponseBlock.Data))
                                            {
                                                using (BinaryReader theBR = new BinaryReader(theMS))
                                                {
                                                    for (int readDataExchangeIndex = 0;
                                                        readDataExchangeIndex < eachReadDataExchangeCnt;
                                                        readDataExchangeIndex++)
                                                    {
                                                        // Item layout in the reply: enabled flag and station
                                                        // id, the IP only for TCP, then device type,
                                                        // firmware version, reserved fields, address type,
                                                        // four 32-bit addresses and six 16-bit settings, in
                                                        // this fixed order.
                                                        AsDataExchangeItem curDataExchangeItem = new AsDataExchangeItem
                                                        {
                                                            Enabled =
                                                                theBR.ReadUInt16().ReverseBytes(),
                                                            StationId =
                                                                theBR.ReadUInt16().ReverseBytes()
                                                        };
                                                        if (isTCP)
                                                        {
                                                            curDataExchangeItem.RemoteIp = theBR.ReadBytes(4);
                                                        }
                                                        curDataExchangeItem.RemoteDeviceType =
                                                            theBR.ReadBytes(8);
                                                        curDataExchangeItem.RemoteDeviceFirmwareVersion =
                                                            theBR.ReadBytes(4);
                                                        curDataExchangeItem.Reserved1 =
                                                            theBR.ReadUInt16().ReverseBytes();
                                                        curDataExchangeItem.Reserved2 = theBR.ReadByte();
                                                        curDataExchangeItem.AddressType = theBR.ReadByte();
                                                        curDataExchangeItem.OutAddress =
                                                            theBR.ReadUInt32().ReverseBytes();
                                                        curDataExchangeItem.WriteAddress =
                                                            theBR.ReadUInt32().ReverseBytes();
                                                        curDataExchangeItem.InAddress =
                                                            theBR.ReadUInt32().ReverseBytes();
                                                        curDataExchangeItem.ReadAddress =
                                                            theBR.ReadUInt32().ReverseBytes();
                                                        curDataExchangeItem.WriteQuantity =
                                                            theBR.ReadUInt16().ReverseBytes();
                                                        curDataExchangeItem.ReadQuantity =
                                                            theBR.ReadUInt16().ReverseBytes();
                                                        curDataExchangeItem.WriteFunctionCode =
                                                            theBR.ReadUInt16().ReverseBytes();
                                                        curDataExchangeItem.ReadFunctionCode =
                                                            theBR.ReadUInt16().ReverseBytes();
                                                        curDataExchangeItem.RequestPacketInterval =
                                                            theBR.ReadUInt16().ReverseBytes();
                                                        curDataExchangeItem.Timeout =
                                                            theBR.ReadUInt16().ReverseBytes();
                                                        curDataExchange.DataExchangeItemList.Add(curDataExchangeItem);
                                                    }
                                                    // The trailer follows the last item, so it is read
                                                    // only in the last batch, from the reader position
                                                    // after the items.
                                                    if (iterationIndex == iterationCnt - 1)
                                                    {
                                                        curDataExchange.OpMode =
                                                            theBR.ReadByte();
                                                        // The trailer byte after OpMode is stored as
                                                        // Reserved for TCP and as AutoScanEnable for serial
                                                        // Modbus.
                                                        if (isTCP)
                                                        {
                                                            curDataExchange.Reserved =
                                                                theBR.ReadByte();
                                                        }
                                                        else
                                                        {
                                                            curDataExchange.AutoScanEnable =
                                                                theBR.ReadByte();
                                                        }
                                                        curDataExchange.Checksum =
                                                            theBR.ReadUInt16().ReverseBytes();
                                                    }
                                                }
                                            }
                                        }
                                        #endregion
                                    }

                                    // The table is added only after all its batches succeed. A
                                    // failure in any batch returns before this line.
                                    curAsSeriesSlot0Info.DataExchangeList.Add(curDataExchange);
                                }
                            }
                            #endregion
                        }
                    }
                }
                #endregion

                #endregion

                #region [Upload module enables of IO allocation setting (setup->clib)]
                // From here on this method does not poll the cancel flag. UploadTagRawData gets
                // the flag itself.
                if (progressNotify != null)
                {
                    progressNotify(85);
                }

                // On failure the message is the packet factory's last error, so it shows the most
                // recent protocol error.
                if (UploadModuleEnablesOfIoAllocationSetting(slaveId, out var enables))
                {
                    asSeriesUploadInfo.ModuleEnable.ModuleConfigurationEnable = enables;
                }
                else
                {
                    return CommunicationFailedOrCancelled(
                        _communication.AsPacketFactory.GetLastError());
                }
                #endregion

                #region [Upload tag data]
                if (progressNotify != null)
                {
                    progressNotify(90);
                }

                // Tags are read only when the CPU firmware is at or above the tag-capable version.
                // Otherwise TagRawData is left as it was and the upload still succeeds.
                if (asSeriesUploadInfo.AsSystemData.CPUModuleVer >= PLC_SUPPORT_TAG_FW_VERSION)
                {
                    if (UploadTagRawData(slaveId, out TagRawData tagRawData, isTaskCanceled))
                    {
                        asSeriesUploadInfo.TagRawData = tagRawData;
                    }
                    else
                    {
                        return false;
                    }
                }
                #endregion

                #region [Upload finish]
                if (progressNotify != null)
                {
                    progressNotify(95);
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception, including a failed parse of a short reply, becomes a failure
                // carrying the exception message.
                return CommunicationFailedOrCancelled(ex.Message);
            }
            #endregion

            // Reached only after every step succeeds. The link is closed and the keep flag cleared
            // here, not on the early returns above.
            _communication.Close();
            IsKeepCommunication = false;

            return true;
        }

        /// <summary>
        /// Runs the device check and, if the CPU is in RUN, asks the user whether to stop it.
        /// isStopPLC is true only when this call actually switched the CPU to STOP, so the caller
        /// knows the CPU's state was changed here.
        /// </summary>
        public bool CheckDeviceAndGetDataForLC(short slaveID,
            AsStructureGetDeviceDataAndCheck asStructure,
            AsSeriesInfo asSeriesDownloadInfo, bool compareCpuFwAndDdfVersion,
            out bool isStopPLC)
        {
            // Set before the try so every return path, including cancellation, reports false
            // unless the stop succeeds.
            isStopPLC= false;

            try
            {
                if (!_communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    _communication.Open();
                }

                // The info object goes by ref to a copy of this method's parameter. Changes made
                // to the object itself reach the caller; replacing the object does not.
                if (!CheckDeviceAndGetData(slaveID, asStructure,
                    ref asSeriesDownloadInfo, compareCpuFwAndDdfVersion))
                {
                    return false;
                }

                // The simulator warning is only a notice; the method carries on after it is
                // closed.
                if (MappingTable.Simulators.IsSimulator(asSeriesDownloadInfo.AsSystemData.CPUModuleNo) == true)
                {
                    MyRestrictMessageBox.ShowDialog(Language.AsSimDownloadWarning,
                        SolsaVel.Language.Common.Warning, MessageBoxButtons.OK,
                        MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }

                //如果在 Running 階段要Download由使用者確認是否Stop或取消下載
                if (asSeriesDownloadInfo.AsSystemData.CPUModuleStatus == ModuleStatus.RUN)
                {
                    // Choosing No cancels. Choosing Yes stops the CPU, and the method fails if
                    // that request fails.
                    if (MyRestrictMessageBox.ShowDialog(Language.TempStopStatus, SolsaVel.Language.Common.Confirm,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button1) == DialogResult.No)
                    {//取消
                        return CommunicationFailedOrCancelled(Language.Cancel);
                    }
                    else
                    {
                        if (!SetCpuOperationStatus(slaveID, OperationStatus.STOP, false))
                        {
                            return false;
                        }
                        else
                        {
                            isStopPLC = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }

            return true;
        }

        /// <summary>
        /// First phase of a hardware download, in this order: device check, optional stop of a
        /// running CPU, overwrite confirmation for a remote configuration, module configuration,
        /// access code, module enables, then tag data. isStopPlc and accessCode are reference
        /// holders so the caller can read them afterwards. accessCode is also passed on to the tag
        /// download.
        /// </summary>
        public bool PreHwDownload(short slaveID,
            AsStructureGetDeviceDataAndCheck asStructure,
            AsSeriesInfo asSeriesDownloadInfo,
            Action<int> progressNotify, ReferenceBool isTaskCanceled, 
            ReferenceBool isStopPlc, ReferenceInt accessCode,
            bool compareCpuFwAndDdfVersion)
        {
            #region [Task body]
            try
            {
                if (!_communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    _communication.Open();
                }

                if (!CheckDeviceAndGetData(slaveID, asStructure, 
                    ref asSeriesDownloadInfo, compareCpuFwAndDdfVersion))
                {
                    return false;
                }

                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                if (progressNotify != null)
                {
                    progressNotify(10);
                }

                if (MappingTable.Simulators.IsSimulator(asSeriesDownloadInfo.AsSystemData.CPUModuleNo) == true)
                {
                    MyRestrictMessageBox.ShowDialog(Language.AsSimDownloadWarning,
                        SolsaVel.Language.Common.Warning, MessageBoxButtons.OK,
                        MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }

                // If the user declines, nothing has been written yet, so cancelling here leaves
                // the device untouched.
                if (asSeriesDownloadInfo.AsSystemData.CPUModuleStatus == ModuleStatus.RUN)
                {
                    if (MyRestrictMessageBox.ShowDialog(Language.TempStopStatus, SolsaVel.Language.Common.Confirm,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button1) == DialogResult.No)
                    {
                        return CommunicationFailedOrCancelled(Language.Cancel);
                    }
                    else if (!SetCpuOperationStatus(slaveID, OperationStatus.STOP, false))
                    {//如果使用者要選擇 Stop，形成 Stop on network 狀態才繼續
                        return false;
                    }
                    else
                    {
                        // Tells the caller the CPU was stopped by this call. It is left unchanged
                        // when the CPU was not running.
                        isStopPlc.Value = true;
                    }
                }

                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                if (progressNotify != null)
                {
                    progressNotify(15);
                }
                

                // Holds the configuration way first and is then reused as the output of
                // GetAccessCode.
                ushort configurationWay;
                // More than one rack means remote racks are being downloaded, so the existing
                // remote configuration way is checked first.
                if (asSeriesDownloadInfo.RackInfoList.Count > 1)
                {
                    if (!GetRemoteIoConfigurationWay(slaveID, out configurationWay))
                    {
                        return false;
                    }
                    asSeriesDownloadInfo.ConfigurationWay = configurationWay;

                    // Short-circuit order means the dialog is shown only when the current way is
                    // neither 0 nor 0x1122. Answering No cancels before anything is written.
                    if ((asSeriesDownloadInfo.ConfigurationWay != 0) &&
                        (asSeriesDownloadInfo.ConfigurationWay != 0x1122) &&
                        ((MyRestrictMessageBox.ShowDialog(Language.OverwriteConfiguration, SolsaVel.Language.Common.Confirm,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                            MessageBoxDefaultButton.Button1) == DialogResult.No)))
                    {
                        return CommunicationFailedOrCancelled(Language.Cancel);
                    }
                }

                // Writes the module configuration. It gets the progress callback and the cancel
                // flag, so it can report progress and stop on its own.
                if (!DownloadModuleConfiguration(slaveID, asStructure,
                    asSeriesDownloadInfo, progressNotify, isTaskCanceled))
                {
                    return false;
                }

                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                // The access code is fetched after the module configuration and before the tag
                // download, which needs it through accessCode.
                if (!GetAccessCode(slaveID, out configurationWay))
                {
                    return false;
                }
                accessCode.Value = configurationWay;

                if (progressNotify != null)
                {
                    progressNotify(40);
                }

                #region [Download module enables of IO allocation setting (clib->setup)]
                if (!DownloadModuleEnablesOfIoAllocationSetting(slaveID,
                    asSeriesDownloadInfo.ModuleEnable))
                {
                    return false;
                }
                #endregion

                if (progressNotify != null)
                {
                    progressNotify(45);
                }

                #region [Download tag data]
                // Older firmware cannot hold tags. If the project has tags, the user is asked
                // whether to go on without them; Yes continues with no tag download, No cancels.
                // With no tags the step is skipped silently.
                if (asSeriesDownloadInfo.AsSystemData.CPUModuleVer <
                    PLC_SUPPORT_TAG_FW_VERSION)
                {
                    if (!asSeriesDownloadInfo.TagRawData.IsAllTagEmpty)
                    {
                        // Both versions are shown as "v" plus the text DataConvert builds from the
                        // last two bytes of each version value.
                        if (MyRestrictMessageBox.ShowDialog(
                            string.Format(Language.NoSupportTag,
                                "v" + DataConvert.GetDdfVersionFromLast2Bytes(
                                    asSeriesDownloadInfo.AsSystemData.CPUModuleVer),
                                "v" + DataConvert.GetDdfVersionFromLast2Bytes(
                                    PLC_SUPPORT_TAG_FW_VERSION)),
                            SolsaVel.Language.Common.Confirm,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                            MessageBoxDefaultButton.Button1) == DialogResult.No)
                        {
                            return CommunicationFailedOrCancelled(Language.Cancel);
                        }
                    }
                }
                else if (!DownloadTagRawData(slaveID,
                    accessCode, asSeriesDownloadInfo.TagRawData, isTaskCanceled))
                {
                    return false;
                }
                #endregion

                if (progressNotify != null)
                {
                    progressNotify(55);
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            #endregion

            // Unlike Upload, success does not close the link, so the rest of the download can use
            // the open connection.
            return true;
        }
    }
}
