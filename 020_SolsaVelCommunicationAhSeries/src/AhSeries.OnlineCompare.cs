/*
 * Polls a controller over a request/response packet protocol and compares what it reports against
 * a saved configuration. It also offers one-shot commands: read a CPU MAC address, check a PLC ID
 * or password, set run/stop state and read a firmware sub-version. Every exchange goes through the
 * shared Communication.AhPacketFactory in a fixed order: a Set…FuncParams call, then Pack, then
 * SendAndReceive, then Unpack, and only then reading ResponseBlock. Skipping or reordering a step
 * leaves the factory holding the wrong request or response. The IsKeepCommunication flag is shared
 * state: the one-shot methods close the link afterwards only when it is false, and OnlineCompare
 * sets it while polling.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.Communication;

namespace SolsaVel.Communication.AhSeries
{
    public partial class AhSeries
    {
        #region 協同處理

        /// <summary>
        /// Polls the device until isTaskCanceled becomes true. Each pass builds a fresh
        /// AhSeriesInfo, passes it to updateUI and then sleeps. It returns true only after
        /// cancellation, at which point it closes the link and clears IsKeepCommunication. Any
        /// failed exchange, configuration mismatch or exception ends the loop with the return value
        /// of CommunicationFailedOrCancelled, or with false after a mismatch.
        /// </summary>
        public bool OnlineCompare(short slaveID, uint ioTableCode, bool isRedundantMode,
            Action<AhSeriesInfo> updateUI, ReferenceBool isTaskCanceled)
        {
            // These two flags live outside the loop because they are reassigned on every pass,
            // once the CPU model is known from Step 1.
            var isAh5X0EN = false;
            var isAh5X1 = false;
            try
            {
                //當不允許停止時，做到死
                while (!isTaskCanceled.Value)
                {
                    // The link is checked again on every pass. IsKeepCommunication is set first so
                    // that helpers such as GetCpuMac and GetFirmwareSubVersion skip their own
                    // Close and keep the session open for the rest of the pass.
                    if (!Communication.IsConnected())
                    {
                        //keep
                        IsKeepCommunication = true;
                        Communication.Open();
                    }

                    // A new info object is built on every pass, so rack and slot lists never carry
                    // entries over from the previous poll.
                    AhSeriesInfo ahSeriesInfo = new AhSeriesInfo();

                    #region Step 1.主機模組型號

                    // Fills AhSystemData, which every later step reads: CPUModuleNo chooses the
                    // model branches, RedundantMode is used for the match check, and CPUModuleVer
                    // feeds the firmware check.
                    if (!GetSystemData(slaveID, out var ahSystemData)) return false;
                    ahSeriesInfo.AhSystemData = ahSystemData;

                    #endregion

                    #region Step 2.匯流排型號

                    // The request carries no payload (Pack(null)). The response supplies the
                    // IOTableCode that is compared against the caller's saved ioTableCode.
                    Communication.AhPacketFactory.Set4258FuncParamsAreaCode0000(slaveID);
                    byte[] data = Communication.AhPacketFactory.Pack(null);
                    byte[] recvData = Communication.SendAndReceive(data);
                    // An empty receive buffer is treated as a failure before Unpack is tried,
                    // because it means no reply arrived.
                    if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());

                    // The device counts as redundant only when RedundantMode equals exactly 1. Any
                    // other value counts as non-redundant.
                    var isSameIo = ioTableCode == Communication.AhPacketFactory.ResponseBlock.IOTableCode;
                    var isRedundantSys = ahSeriesInfo.AhSystemData.RedundantMode == 1;
                    var isSameRedundantMode = isRedundantMode == isRedundantSys;

                    //如果與儲存的IO表不一致 或 當前冗余模組&系統狀態不一致(原本冗余模組，但通信發現系統不是，反之亦然)
                    if (!isSameIo || !isSameRedundantMode)
                    {
                        // A mismatch sets LastErrorMessage directly and returns false, instead of
                        // going through CommunicationFailedOrCancelled.
                        LastErrorMessage = Language.OnlineNoMatchReDownload;
                        return false;
                    }

                    #region Step 2.1 AH500CPU狀態(ENABLE/REDUNDANT ECPU)

                    // All five model checks use the same CPUModuleNo. isAh5X0EN and isAh5X1 are
                    // stored in the outer variables, and Step 4 and Step 5.1 later check isAh5X1.
                    isAh5X0EN = MapAhSeries.IsAh5x0EN(ahSeriesInfo.AhSystemData.CPUModuleNo);
                    var isAh5X1EN = MapAhSeries.IsAh5x1EN(ahSeriesInfo.AhSystemData.CPUModuleNo);
                    var isAh560 = MapAhSeries.IsAh560(ahSeriesInfo.AhSystemData.CPUModuleNo);
                    isAh5X1 = MapAhSeries.IsAh5x1(ahSeriesInfo.AhSystemData.CPUModuleNo);
                    var isAhEmc = MapAhSeries.IsAhEmc(ahSeriesInfo.AhSystemData.CPUModuleNo);
                    // Only models matching one of these four checks are asked for a MAC address
                    // and a firmware sub-version. For every other model both fields are set to
                    // null, so the UI can tell "not applicable" apart from a value that was read.
                    if (isAh5X0EN || isAh5X1EN || isAh560 || isAhEmc)
                    {
                        // The session stays open after this call because IsKeepCommunication is
                        // already true. A false result ends the whole poll.
                        if (!this.GetCpuMac(slaveID, out byte[] cpuMac)) return false;
                        if (!GetFirmwareSubVersion(slaveID, ahSeriesInfo.AhSystemData.CPUModuleNo, out string cpuFirmwareSubVersion)) return false;
                        ahSeriesInfo.CpuMac = cpuMac;
                        ahSeriesInfo.CpuFirmwareSubVersion = cpuFirmwareSubVersion;
                    }
                    else
                    {
                        ahSeriesInfo.CpuMac = null;
                        ahSeriesInfo.CpuFirmwareSubVersion = null;
                    }

                    var isAh500 = MapAhSeries.IsAh5x0(ahSeriesInfo.AhSystemData.CPUModuleNo);
                    // Defaults to true so that, for models other than AH5x0, the firmware check
                    // inside the rack loop never fires.
                    var ahDualCoreFwBehindWithPrime = true;
                    ushort ahCoSerialCode = 0;
                    if (isAh500)
                    {
                        // Only the first out value (the co-processor code) is used. The second is
                        // discarded.
                        if (!GetCoProcessorVersion(slaveID, out var ahCoCpuModuleNo, out _))
                            return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                        ahCoSerialCode = ahCoCpuModuleNo;

                        // Both parts must reach their thresholds. For example, a CPUModuleVer of
                        // 0x1060 with a co-processor code of 0x1040 gives false, so the first
                        // redundant rack found in Step 3 aborts the poll with the firmware-too-old
                        // message.
                        ahDualCoreFwBehindWithPrime = ahSeriesInfo.AhSystemData.CPUModuleVer >= 0x1070 &&
                                                      ahCoSerialCode >= 0x1040;
                    }
                    #endregion

                    #region Step 2.2 模組狀態

                    // The module-status query runs only when the caller declared redundant mode.
                    // In any other mode IsConnectedMaster and IsFiberConnected keep the values
                    // that AhSeriesInfo's construction gave them, and that value decides the Step
                    // 3 selector.
                    if (isRedundantMode)
                    {
                        // Like the other requests that carry a payload, this one sends its
                        // argument words through ReverseBytes before writing them, the same way
                        // the reply words are read back.
                        Communication.AhPacketFactory.Set422AFuncParams(slaveID, 1);
                        byte[] responseData;
                        using (MemoryStream ms = new MemoryStream())
                        {
                            using (BinaryWriter bw = new BinaryWriter(ms))
                            {
                                ushort reserved1 = 0x2000;
                                bw.Write(reserved1.ReverseBytes());

                                // ToArray is taken inside the using blocks so the buffer is
                                // captured before the writer and stream are disposed.
                                responseData = ms.ToArray();
                            }
                        }

                        // This uses the Pack overload that takes an explicit length, because the
                        // request carries a one-word payload.
                        data = Communication.AhPacketFactory.Pack(responseData, responseData.Length);
                        recvData = Communication.SendAndReceive(data);
                        if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                            return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());

                        // The reply is read as five consecutive words, in order. Only the second
                        // and fifth are kept, so reading the skipped words is required to keep the
                        // reader aligned.
                        using (MemoryStream ms = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
                        {
                            using (BinaryReader br = new BinaryReader(ms))
                            {
                                //reserve 1 word
                                br.ReadUInt16();

                                //機架的連線狀態2bytes
                                ahSeriesInfo.IsConnectedMaster = (br.ReadUInt16().ReverseBytes() == 0) ? true : false;
                                //主控權transferMaster Flag 0=Master 1=Slave
                                br.ReadUInt16();
                                //reserve 1 word
                                br.ReadUInt16();
                                //光纖連線狀態2bytes (0=Uninstalled;1=Installed) 只支援AH501-RT
                                ahSeriesInfo.IsFiberConnected = (br.ReadUInt16().ReverseBytes() == 0) ? false : true;
                            }
                        }
                    }
                    #endregion

                    #endregion

                    #region Step 3.擴充機架數目

                    // Selects which backplane the rack query reports on: 0x00 when the connection
                    // reached the master, 0x8000 otherwise. Step 5 sends the opposite value.
                    int specifiedData = (ahSeriesInfo.IsConnectedMaster) ? 0x00 : 0x8000;
                    Communication.AhPacketFactory.Set4255FuncParams(slaveID, specifiedData);
                    data = Communication.AhPacketFactory.Pack(null);
                    recvData = Communication.SendAndReceive(data);
                    // An empty receive buffer always fails. An unpack failure is judged separately
                    // below.
                    if (recvData.Length == 0)
                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());

                    // An unpack failure is tolerated when either the function code is 0xC255 or
                    // the exception code is 0x8220. In that case no rack data is parsed,
                    // RackInfoList stays empty, and the EMC and port steps find nothing to do.
                    if (!Communication.AhPacketFactory.Unpack(recvData))
                    {
                        // Because the two inequalities are joined with &&, the poll fails only
                        // when both codes differ from the tolerated values.
                        if (Communication.AhPacketFactory.ResponseBlock.FuncCode != 0xC255 &&
                            Communication.AhPacketFactory.ResponseBlock.ExceptCode != 0x8220)
                        {
                            return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                        }
                    }
                    else//代表有回讀值
                    {
                        // The rack records are laid out back to back, and each record's length
                        // depends on its slot count. One wrong field width or slot count shifts
                        // every later rack.
                        using (MemoryStream ms = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
                        {
                            using (BinaryReader br = new BinaryReader(ms))
                            {
                                // The rack index starts at 1 and runs up to the reply's RackCount.
                                // The index is passed to AhSeriesRackInfo and also selects the
                                // link-status bit.
                                for (int rackCount = 1;
                                     rackCount <= Communication.AhPacketFactory.ResponseBlock.RackCount;
                                     rackCount++)
                                {
                                    //機架編號(Rack Number)，2-byte
                                    //機架的型號(Rack ID)，2-byte
                                    //--> 機架連接狀態(link status)，2-byte
                                    var ahRackInfo = new AhSeriesRackInfo(rackCount)
                                    {
                                        RackNo = br.ReadUInt16().ReverseBytes(),
                                        RackId = br.ReadUInt16().ReverseBytes(),
                                        IsLink = ((Communication.AhPacketFactory.ResponseBlock.RackLinkStatus >>
                                                   (rackCount - 1)) & 0x0001) == 0 ? false : true
                                    };

                                    // Only the first rack in the reply is treated as the master.
                                    // GetSlotNumber and IsRundantRack use this flag together with
                                    // RackId to decide the slot count and whether the rack is
                                    // redundant.
                                    var isMaster = (rackCount == 1);
                                    isAhEmc = MapAhSeries.IsAhEmc(ahSeriesInfo.AhSystemData.CPUModuleNo);
                                    var slotNumber = MapAhSeries.GetSlotNumber(isAhEmc, isMaster, ahRackInfo.RackId);
                                    // A CPU identified as EMC is never treated as having a
                                    // redundant rack in this step, whatever the RackId.
                                    var isRedundantRack = !isAhEmc && MapAhSeries.IsRundantRack(isMaster, ahRackInfo.RackId);

                                    //dual cpu fw behind with prime version
                                    if (isAh500 && isRedundantRack && !ahDualCoreFwBehindWithPrime)
                                    {
                                        string parseMachineFw =
                                            DataConvert.GetDdfVersionFromLast2Bytes(ahSeriesInfo.AhSystemData.CPUModuleVer);
                                        string parseCoMachineFw =
                                            DataConvert.GetDdfVersionFromLast2Bytes(ahCoSerialCode);
                                        string errorMsg = string.Format(Language.Ah5x0FirmwareTooOld,
                                            parseMachineFw,
                                            parseCoMachineFw);
                                        return CommunicationFailedOrCancelled(errorMsg);
                                    }

                                    // This word sits between the rack header and the slot entries
                                    // and is always consumed, whichever way it is decoded below.
                                    var cpuSlot = br.ReadUInt16().ReverseBytes();
                                    //Parsing POWER slot
                                    if (!isRedundantRack)//常規機
                                    {
                                        var m = new AhSeriesPowerInfo
                                        {
                                            PowerId = cpuSlot
                                        };
                                        ahRackInfo.PowerInfoList.Add(m);
                                    }
                                    else //AHprimeEtherCAT冗餘設備
                                    {
                                        // Status keeps the masked bit value, not a bool: 0x80 or
                                        // 0. For example, 0x8203 gives power state 0x80 with power
                                        // id 2 from the high byte, and link status 0 with CPU id 3
                                        // from the low byte. A redundant rack therefore always
                                        // gets two power entries.
                                        var powerState = (ushort)((cpuSlot >> 8) & 0x80);
                                        //結構體：值 >> 8 & 剩下來可以要捨去之bits值。(&& 要看值要取幾個bit)
                                        var powerId = (ushort)((cpuSlot >> 8) & 0x7F);
                                        var linkStatus = (ushort)((cpuSlot & 0xff) & 0x80);
                                        var cpuID = (ushort)((cpuSlot & 0xff) & 0x7F);

                                        var m = new AhSeriesPowerInfo
                                        {
                                            PowerId = powerId,
                                            Status = powerState
                                        };
                                        var s = new AhSeriesPowerInfo
                                        {
                                            PowerId = cpuID,
                                            Status = linkStatus
                                        };
                                        ahRackInfo.PowerInfoList.Add(m);
                                        ahRackInfo.PowerInfoList.Add(s);
                                    }
                                    //Parsing Device
                                    for (var slotCount = 1; slotCount <= slotNumber; slotCount++)
                                    {
                                        //slot位置(Slot number)，1-byte
                                        br.ReadByte();
                                        //模組編號(Module ID)，1-byte
                                        //模組型號(Module Model)，2-byte
                                        //模組版本(Module Version)，2-byte
                                        //模組狀態(Module Status)，2-byte
                                        //模組異常狀態碼(Module Error Code)，2-byte
                                        var ahSlotInfo = new AhSeriesSlotInfo
                                        {
                                            SID = br.ReadByte()
                                        };
                                        ahSlotInfo.AhSlotBasicInformation.ModuleID = br.ReadUInt16().ReverseBytes();
                                        ahSlotInfo.AhSlotBasicInformation.Version = br.ReadUInt16().ReverseBytes();
                                        // The raw status word is converted to AhModuleStatus
                                        // through ChangeToEnum.
                                        ahSlotInfo.AhSlotBasicInformation.ModuleStatus = br.ReadUInt16().ReverseBytes().ChangeToEnum<AhModuleStatus>();
                                        ahSlotInfo.AhSlotBasicInformation.ModuleErrorCode = br.ReadUInt16().ReverseBytes();
                                        ahRackInfo.SlotInfoList.Add(ahSlotInfo);
                                    }

                                    // The rack is added only after all of its slots are parsed, so
                                    // an exception partway through leaves that rack out; the outer
                                    // catch then ends the poll.
                                    ahSeriesInfo.RackInfoList.Add(ahRackInfo);
                                }
                            }
                        }
                    }

                    // Every slot whose module ID passes IsAhEmc gets its own status query, and the
                    // result overwrites the ModuleStatus read from the rack reply.
                    foreach (var rackInfo in ahSeriesInfo.RackInfoList)
                    {
                        foreach (var slotInfo in rackInfo.SlotInfoList)
                        {
                            if (MapAhSeries.IsAhEmc(slotInfo.AhSlotBasicInformation.ModuleID))
                            {
                                // The request is routed to the slot at rack BID and slot SID. The
                                // six fixed bytes written below form the request payload that is
                                // forwarded to that module.
                                Communication.AhPacketFactory.Set4251FuncParams(slaveID,
                                    rackInfo.BID,
                                    slotInfo.SID, 0);
                                byte[] installData;
                                using (var ms = new MemoryStream())
                                {
                                    using (var bw = new BinaryWriter(ms))
                                    {
                                        bw.Write((byte)0);
                                        bw.Write((byte)0x42);
                                        bw.Write((byte)0x29);
                                        bw.Write((byte)0x00);
                                        bw.Write((byte)0x00);
                                        bw.Write((byte)0x95);
                                        installData = ms.ToArray();
                                    }
                                }

                                data = Communication.AhPacketFactory.Pack(installData, installData.Length);
                                recvData = Communication.SendAndReceive(data);
                                // The exception codes 0x851B and 0x851C only skip this slot and
                                // move on to the next one. Any other failure ends the poll.
                                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                                {
                                    //實際上支援,但LIB未支援的指令
                                    if (Communication.AhPacketFactory.ResponseBlock.ExceptCode == 0x851B ||
                                        Communication.AhPacketFactory.ResponseBlock.ExceptCode == 0x851C)
                                        continue;
                                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                                }

                                // The returned Data is itself a packet. It is unpacked a second
                                // time through the same factory, and the inner ResponseBlock.Data
                                // is then parsed as AhSystemData.
                                var recvEnData = Communication.AhPacketFactory.ResponseBlock.Data;
                                if (recvEnData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvEnData))
                                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                                AhSystemData status = new AhSystemData();
                                if (!status.Unpack(Communication.AhPacketFactory.ResponseBlock.Data))
                                    return CommunicationFailedOrCancelled(status.GetLastError());
                                // The slot's status is set only from the CPUModuleStatus of the
                                // inner system data.
                                slotInfo.AhSlotBasicInformation.ModuleStatus = (status.CPUModuleStatus == ModuleStatus.Disable)
                                    ? AhModuleStatus.Enable
                                    : AhModuleStatus.Disable;
                            }
                        }
                    }

                    #endregion

                    #region Step 4.AH500/AH5X1系列主機模組Port狀態
                    // The port-status query runs only for AH5x1 CPUs. It uses selectors 0x01 and
                    // 0x8001, chosen by the same master test as in Step 3.
                    if (isAh5X1)
                    {
                        specifiedData = (ahSeriesInfo.IsConnectedMaster) ? 0x01 : 0x8001;
                        Communication.AhPacketFactory.Set4255FuncParams(slaveID, specifiedData);
                        data = Communication.AhPacketFactory.Pack(null);
                        recvData = Communication.SendAndReceive(data);
                        if (recvData.Length == 0)
                            return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());

                        // Here an unpack failure is tolerated when the function code is 0xC255 or
                        // the exception code is 0x8553 or 0x8220. Port fields then stay unset.
                        if (!Communication.AhPacketFactory.Unpack(recvData))
                        {
                            if (Communication.AhPacketFactory.ResponseBlock.FuncCode != 0xC255 &&
                                (Communication.AhPacketFactory.ResponseBlock.ExceptCode != 0x8553 &&
                                 Communication.AhPacketFactory.ResponseBlock.ExceptCode != 0x8220))
                            {
                                return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                            }
                        }
                        else
                        {
                            using (MemoryStream ms = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
                            {
                                using (BinaryReader br = new BinaryReader(ms))
                                {
                                    //目前得最大機架數依序對應到下列Port狀態資料欄，一個欄位對應一個擴充機架
                                    for (int rackCount = 0; rackCount < Communication.AhPacketFactory.ResponseBlock.PortStateCount; rackCount++)
                                    {
                                        var status = br.ReadUInt16().ReverseBytes();
                                        var r = ahSeriesInfo.RackInfoList[rackCount];
                                        // Both port objects are created fresh here, before their
                                        // bits are assigned.
                                        r.P2LowPortStatus = new AhLowPortStatus();
                                        r.P4LowPortStatus = new AhLowPortStatus();
                                        // For example, a status word of 0x1300 sets bits 8, 9 and
                                        // 12. That gives P2 linked and in use, and P4 linked but
                                        // not in use.
                                        r.P2LowPortStatus.IsLinkOn = ((status >> 8) & 0x01) == 1;
                                        r.P2LowPortStatus.IsUsing = ((status >> 12) & 0x01) == 1;
                                        r.P4LowPortStatus.IsLinkOn = ((status >> 9) & 0x01) == 1;
                                        r.P4LowPortStatus.IsUsing = ((status >> 13) & 0x01) == 1;
                                    }
                                }
                            }
                        }
                    }

                    #endregion

                    #region Step 5.冗餘擴充模組背板狀態
                    if (isRedundantMode)
                    {
                        // This uses the selector that Step 3 did not use, and the resulting racks
                        // go into SlaveRackInfoList instead of RackInfoList.
                        specifiedData = (ahSeriesInfo.IsConnectedMaster) ? 0x8000 : 0x00;
                        Communication.AhPacketFactory.Set4255FuncParams(slaveID, specifiedData);
                        data = Communication.AhPacketFactory.Pack(null);
                        recvData = Communication.SendAndReceive(data);
                        if (recvData.Length == 0)
                            return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());

                        // The same tolerance as in Step 3 applies: an unpack failure is ignored
                        // when the function code is 0xC255 or the exception code is 0x8220, which
                        // leaves SlaveRackInfoList empty.
                        if (!Communication.AhPacketFactory.Unpack(recvData))
                        {
                            if (Communication.AhPacketFactory.ResponseBlock.FuncCode != 0xC255 &&
                                Communication.AhPacketFactory.ResponseBlock.ExceptCode != 0x8220)
                            {
                                return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                            }
                        }
                        else//代表有回讀值
                        {
                            using (MemoryStream ms = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
                            {
                                using (BinaryReader br = new BinaryReader(ms))
                                {
                                    // The record layout and reading order match Step 3: header
                                    // words, the power word, then ten bytes per slot.
                                    for (int rackCount = 1;
                                        rackCount <= Communication.AhPacketFactory.ResponseBlock.RackCount;
                                        rackCount++)
                                    {
                                        //機架編號(Rack Number)，2-byte
                                        //機架的型號(Rack ID)，2-byte
                                        //--> 機架連接狀態(link status)，2-byte
                                        var ahRackInfo = new AhSeriesRackInfo(rackCount)
                                        {
                                            RackNo = br.ReadUInt16().ReverseBytes(),
                                            RackId = br.ReadUInt16().ReverseBytes(),
                                            IsLink = ((Communication.AhPacketFactory.ResponseBlock.RackLinkStatus >>
                                                       (rackCount - 1)) & 0x0001) == 0 ? false : true
                                        };

                                        var isMaster = (rackCount == 1);
                                        isAhEmc = MapAhSeries.IsAhEmc(ahSeriesInfo.AhSystemData.CPUModuleNo);
                                        var slotNumber = MapAhSeries.GetSlotNumber(isAhEmc, isMaster, ahRackInfo.RackId);
                                        // In this step the redundant-rack test does not exclude
                                        // EMC CPUs, and no firmware check is made.
                                        var isRedundantRack = MapAhSeries.IsRundantRack(isMaster, ahRackInfo.RackId);

                                        // As in Step 3, this word is always consumed before the
                                        // slot entries.
                                        var cpuSlot = br.ReadUInt16().ReverseBytes();
                                        //Parsing POWER slot
                                        if (!isRedundantRack)//EtherCAT常規機
                                        {
                                            var m = new AhSeriesPowerInfo
                                            {
                                                PowerId = cpuSlot
                                            };
                                            ahRackInfo.PowerInfoList.Add(m);
                                        }
                                        else //AHprimeEtherCAT冗餘設備
                                        {
                                            // These masks take bit 3 as the flag and bits 0 to 2
                                            // as the id in each byte. For example, 0x0A0B gives
                                            // power state 0x08 with power id 2, and link status
                                            // 0x08 with CPU id 3.
                                            var powerState = (ushort)((cpuSlot >> 8) & 0x08);
                                            //結構體：值 >> 8 & 剩下來可以要捨去之bits值。(&& 要看值要取幾個bit)
                                            var powerId = (ushort)((cpuSlot >> 8) & 0x07);
                                            var linkStatus = (ushort)((cpuSlot & 0xff) & 0x08);
                                            var cpuID = (ushort)((cpuSlot & 0xff) & 0x07);

                                            var m = new AhSeriesPowerInfo
                                            {
                                                PowerId = powerId,
                                                Status = powerState
                                            };
                                            var s = new AhSeriesPowerInfo
                                            {
                                                PowerId = cpuID,
                                                Status = linkStatus
                                            };
                                            ahRackInfo.PowerInfoList.Add(m);
                                            ahRackInfo.PowerInfoList.Add(s);
                                        }
                                        //Parsing Device
                                        for (var slotCount = 1; slotCount <= slotNumber; slotCount++)
                                        {
                                            //slot位置(Slot number)，1-byte
                                            br.ReadByte();
                                            //模組編號(Module ID)，1-byte
                                            //模組型號(Module Model)，2-byte
                                            //模組版本(Module Version)，2-byte
                                            //模組狀態(Module Status)，2-byte
                                            //模組異常狀態碼(Module Error Code)，2-byte
                                            var ahSlotInfo = new AhSeriesSlotInfo
                                            {
                                                SID = br.ReadByte()
                                            };
                                            ahSlotInfo.AhSlotBasicInformation.ModuleID = br.ReadUInt16().ReverseBytes();
                                            ahSlotInfo.AhSlotBasicInformation.Version = br.ReadUInt16().ReverseBytes();
                                            ahSlotInfo.AhSlotBasicInformation.ModuleStatus = br.ReadUInt16().ReverseBytes().ChangeToEnum<AhModuleStatus>();
                                            ahSlotInfo.AhSlotBasicInformation.ModuleErrorCode = br.ReadUInt16().ReverseBytes();
                                            ahRackInfo.SlotInfoList.Add(ahSlotInfo);
                                        }

                                        // Racks from the other backplane are kept separate from
                                        // RackInfoList.
                                        ahSeriesInfo.SlaveRackInfoList.Add(ahRackInfo);
                                    }
                                }
                            }
                        }

                        #region Step 5.1.AH500/AH5X1系列冗餘主機背板主機模組Port狀態
                        // This step uses the selectors in the opposite order from Step 4 (0x8001
                        // when connected to the master, 0x01 otherwise) and applies the same three
                        // tolerated codes.
                        if (isAh5X1)
                        {
                            specifiedData = (ahSeriesInfo.IsConnectedMaster) ? 0x8001 : 0x01;
                            Communication.AhPacketFactory.Set4255FuncParams(slaveID, specifiedData);
                            data = Communication.AhPacketFactory.Pack(null);
                            recvData = Communication.SendAndReceive(data);
                            if (recvData.Length == 0)
                                return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());

                            if (!Communication.AhPacketFactory.Unpack(recvData))
                            {
                                if (Communication.AhPacketFactory.ResponseBlock.FuncCode != 0xC255 &&
                                    (Communication.AhPacketFactory.ResponseBlock.ExceptCode != 0x8553 &&
                                     Communication.AhPacketFactory.ResponseBlock.ExceptCode != 0x8220))
                                {
                                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                                }
                            }
                            else
                            {
                                using (MemoryStream ms = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
                                {
                                    using (BinaryReader br = new BinaryReader(ms))
                                    {
                                        //目前得最大機架數依序對應到下列Port狀態資料欄，一個欄位對應一個擴充機架
                                        for (int rackCount = 0; rackCount < Communication.AhPacketFactory.ResponseBlock.PortStateCount; rackCount++)
                                        {
                                            var status = br.ReadUInt16().ReverseBytes();
                                            var r = ahSeriesInfo.SlaveRackInfoList[rackCount];
                                            // The same bit layout as Step 4: bits 8 and 12 are P2
                                            // link and in use, and bits 9 and 13 are P4 link and
                                            // in use. Here the existing port objects are written
                                            // into instead of new ones being created.
                                            r.P2LowPortStatus.IsLinkOn = ((status >> 8) & 0x01) == 1;
                                            r.P2LowPortStatus.IsUsing = ((status >> 12) & 0x01) == 1;
                                            r.P4LowPortStatus.IsLinkOn = ((status >> 9) & 0x01) == 1;
                                            r.P4LowPortStatus.IsUsing = ((status >> 13) & 0x01) == 1;
                                        }
                                    }
                                }
                            }
                        }

                        #endregion
                    }

                    #endregion

                    // The callback is optional. When it is null, the pass still runs every
                    // exchange and its result is discarded.
                    updateUI?.Invoke(ahSeriesInfo);

                    // Cancellation is checked only at the top of the loop, so a cancel request
                    // takes effect only after the current pass and this 500 ms pause have
                    // finished.
                    Thread.Sleep(500);
                }
            }
            catch (Exception exc)
            {
                // Any exception, including an index or stream overrun while parsing, ends polling
                // and reports the exception message.
                return CommunicationFailedOrCancelled(exc.Message);
            }
            // This is reached only after cancellation. It closes the link and clears the keep flag
            // so that later one-shot calls close their own sessions again.
            Communication.Close();
            this.IsKeepCommunication = false;
            return true;
        }

        #endregion

        #region EtherCAT

        /// <summary>
        /// Reads the CPU's MAC address into a 6-byte array. The link is closed afterwards only when
        /// IsKeepCommunication is false, so inside OnlineCompare the session stays open.
        /// </summary>
        public virtual bool GetCpuMac(short slaveID, out Byte[] data)
        {
            // data is first reused to hold the request payload. It holds the MAC only after the
            // copy at the end of the try block has run.
            data = null;
            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }
                Communication.AhPacketFactory.Set42E2FuncParams(slaveID, 1);

                using (MemoryStream ms = new MemoryStream())
                {
                    using (BinaryWriter bw = new BinaryWriter(ms))
                    {
                        // The payload is two words, each passed through ReverseBytes: the value 1
                        // and a requested length of 6.
                        ushort reserved = 1;
                        ushort dataLen = 6;
                        bw.Write(reserved.ReverseBytes());
                        bw.Write(dataLen.ReverseBytes());


                        data = ms.ToArray();
                    }
                }

                var sendData = Communication.AhPacketFactory.Pack(data, data.Length);
                var recvData = Communication.SendAndReceive(sendData);
                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                var response1 = Communication.AhPacketFactory.ResponseBlock.Data[0];
                var response2 = Communication.AhPacketFactory.ResponseBlock.Data[1];
                // The reply's third and fourth bytes form a big-endian count of MAC bytes. The
                // first two bytes are read but not used.
                var response3 = (ushort)(
                    Communication.AhPacketFactory.ResponseBlock.Data[2] << 8 |
                    Communication.AhPacketFactory.ResponseBlock.Data[3]);
                data = new byte[6];
                // Copies count bytes, starting at reply offset 4, into a fresh 6-byte array. A
                // count below 6 leaves trailing zero bytes. A count above 6 makes BlockCopy throw,
                // and the catch turns that into a failure.
                Buffer.BlockCopy(Communication.AhPacketFactory.ResponseBlock.Data, 4, data, 0, response3);
            }
            catch (Exception exc)
            {
                return CommunicationFailedOrCancelled(exc.Message);
            }

            if (!IsKeepCommunication)
            {
                Communication.Close();
            }
            return true;
        }

        #endregion

        #region PlcIdOrPassword

        /// <summary>
        /// Sends the user's PLC ID or password to the device for comparison. Success means the
        /// reply unpacked; the reply payload itself is never inspected, so a rejection can only
        /// show up as an unpack failure.
        /// </summary>
        public bool ComparePlcIdOrPassword(short slaveID, bool isPassword, string userInput)
        {
            try
            {
                // The request always carries exactly 16 bytes. The input is ASCII-encoded,
                // truncated to 16 bytes and zero-padded, so null or empty input sends 16 zero
                // bytes. Characters outside ASCII are replaced by Encoding.ASCII's fallback
                // character.
                byte[] compareData = new byte[16];
                if (!string.IsNullOrEmpty(userInput))
                {
                    byte[] plcInputData = Encoding.ASCII.GetBytes(userInput);
                    Array.Copy(plcInputData, 0, compareData, 0, Math.Min(compareData.Length, plcInputData.Length));
                }


                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }

                // The only difference between the password check and the PLC ID check is which
                // function parameters are set. The payload is the same in both cases.
                if (isPassword)
                {
                    Communication.AhPacketFactory.Set4274FuncParams(slaveID);
                }
                else
                {
                    Communication.AhPacketFactory.Set4277FuncParams(slaveID);
                }

                var data = Communication.AhPacketFactory.Pack(compareData, compareData.Length);
                var recvData = Communication.SendAndReceive(data);
                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
            }
            catch (Exception exc)
            {
                return CommunicationFailedOrCancelled(exc.Message);
            }

            // As with the other one-shot commands, the link is left open while OnlineCompare's
            // keep flag is set.
            if (!IsKeepCommunication)
            {
                Communication.Close();
            }
            return true;
        }

        #endregion

        #region SetOperationStatus

        /// <summary>
        /// Sends a run/stop style command for the module at bid and sid. Communication failures
        /// always return through CommunicationFailedOrCancelled.
        /// </summary>
        public bool SetOperationStatus(short slaveID, OperationStatus status, int bid, int sid, bool isIgnoreCatch = false)
        {
            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }

                Communication.AhPacketFactory.Set4224FuncParams(slaveID, status, bid, sid);
                var sendData = Communication.AhPacketFactory.Pack(null);
                var recvData = Communication.SendAndReceive(sendData);
                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
            }
            catch (Exception exc)
            {
                // With isIgnoreCatch set, an exception is swallowed and the method still closes
                // the link (unless kept) and returns true. Only thrown exceptions are ignored, not
                // failed replies.
                if (!isIgnoreCatch)
                    return CommunicationFailedOrCancelled(exc.Message);
            }

            if (!IsKeepCommunication)
            {
                Communication.Close();
            }
            return true;
        }

        /// <summary>
        /// Sets the operation status on an EMC setup. Rack 0, slot 0 is addressed directly with the
        /// same command as SetOperationStatus. Any other position is reached by wrapping a fixed
        /// request inside a routed command.
        /// </summary>
        public bool SetAhEmcModuleOperationStatus(short slaveID, OperationStatus status, int bid, int sid, bool isIgnoreCatch = false)
        {
            // Only the pair bid == 0 and sid == 0 selects the direct command. A zero bid with a
            // non-zero sid is still routed.
            var isAhEmcMaster = bid == 0 && sid == 0;
            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }

                //AH-EMC主機模組
                byte[] data;
                if (isAhEmcMaster)
                {
                    Communication.AhPacketFactory.Set4224FuncParams(slaveID, status, bid, sid);
                    data = Communication.AhPacketFactory.Pack(null);
                }
                else
                {
                    // The request is routed to rack bid, slot sid. The bytes written below form
                    // the 12-byte embedded request.
                    Communication.AhPacketFactory.Set4251FuncParams(slaveID, bid, sid, 0);
                    using (var ms = new MemoryStream())
                    {
                        using (var bw = new BinaryWriter(ms))
                        {
                            bw.Write((byte)0);
                            bw.Write((byte)0x42);
                            bw.Write((byte)0x24);
                            bw.Write((byte)0x00);
                            bw.Write((byte)0x06);
                            // The STOP status uses one byte sequence and every other
                            // OperationStatus value uses the other. The two sequences differ only
                            // in the sixth and last bytes.
                            if (status == OperationStatus.STOP)
                            {
                                bw.Write((byte)0x00);
                                bw.Write((byte)0x01);
                                bw.Write((byte)0x00);
                                bw.Write((byte)0x00);
                                bw.Write((byte)0x00);
                                bw.Write((byte)0x00);
                                bw.Write((byte)0x93);
                            }
                            else
                            {
                                bw.Write((byte)0x00);
                                bw.Write((byte)0x02);
                                bw.Write((byte)0x00);
                                bw.Write((byte)0x00);
                                bw.Write((byte)0x00);
                                bw.Write((byte)0x00);
                                bw.Write((byte)0x92);
                            }
                            // Packing happens inside the using blocks, so both the buffer and the
                            // Pack call finish before the writer is disposed.
                            byte[] cpuOpsData = ms.ToArray();
                            data = Communication.AhPacketFactory.Pack(cpuOpsData, cpuOpsData.Length);
                        }
                    }
                }

                // Both branches meet here, and the same empty-buffer and unpack checks apply to
                // either command.
                var recvData = Communication.SendAndReceive(data);
                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
            }
            catch (Exception exc)
            {
                // As in SetOperationStatus, isIgnoreCatch only hides exceptions and then reports
                // success.
                if (!isIgnoreCatch)
                    return CommunicationFailedOrCancelled(exc.Message);
            }

            if (!IsKeepCommunication)
            {
                Communication.Close();
            }
            return true;
        }

        #endregion


        #region 16進制(0x42)交握指令
        /// <summary>
        /// Sends the caller's prebuilt request bytes with the 4202 parameters and hands back the
        /// raw reply data. It opens nothing itself, so the caller must already have the link open,
        /// as GetFirmwareSubVersion does.
        /// </summary>
        public bool MultipleNonContinuousUserRegisterRead(int slaveID, byte[] data, out byte[] output)
        {
            Communication.AhPacketFactory.Set4202FuncParams(slaveID);
            var sendData = Communication.AhPacketFactory.Pack(data);
            // This calls the class's own bool-returning SendAndReceive, not the Communication
            // method that returns bytes. On failure output is null.
            if (!SendAndReceive(sendData))
            {
                output = null;
                return false;
            }
            // The reply data is returned as received. Callers parse it themselves and must check
            // its length.
            output = Communication.AhPacketFactory.ResponseBlock.Data;
            return true;
        }
        #endregion

        #region GetFirmwareSubVersion

        /// <summary>
        /// Reads the firmware sub-version string through a register read. On a false result
        /// subVersion stays empty. The finally block closes the link unless it is kept, on success,
        /// failure and exception paths alike.
        /// </summary>
        public bool GetFirmwareSubVersion(int slaveId, ushort cpuSerial, out string subVersion)
        {
            subVersion = string.Empty;
            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }

                // The request is the 32-bit device address in big-endian order followed by the
                // fixed word 0x0004. For example, an address of 0x12345678 gives 12 34 56 78 00
                // 04.
                var addr = GetSrDeviceAddress(22u);
                var acReadInfo = new byte[6];
                acReadInfo[0] = (byte)((addr & 0xff000000) >> 24);
                acReadInfo[1] = (byte)((addr & 0xff0000) >> 16);
                acReadInfo[2] = (byte)((addr & 0xff00) >> 8);
                acReadInfo[3] = (byte)((addr & 0xff));
                acReadInfo[4] = 0X00;
                acReadInfo[5] = 0X04;

                var result = MultipleNonContinuousUserRegisterRead(slaveId, acReadInfo, out var outputTemp);
                if (result)
                {
                    // The reply is formatted differently depending on the CPU model passed in as
                    // cpuSerial.
                    if (MapAhSeries.IsAhEmc(cpuSerial))
                    {
                        // For EMC CPUs, bytes 2 and 3 are read as a big-endian number and written
                        // in decimal: 0x01 0x2C gives "300".
                        subVersion = ((ushort)((outputTemp[2] << 8) | (outputTemp[3]))).ToString();
                    }
                    else
                    {
                        // For all other CPUs only byte 3 is used, written as two uppercase hex
                        // digits: 0x0A gives "0A". A reply shorter than four bytes throws and is
                        // reported through the catch.
                        subVersion = outputTemp[3].ToString("X2");
                    }
                }
                return result;
            }
            catch (Exception error)
            {
                return CommunicationFailedOrCancelled(error.Message);
            }
            finally
            {
                if (!IsKeepCommunication)
                {
                    Communication.Close();
                }
            }
        }

        #endregion
    }
}
