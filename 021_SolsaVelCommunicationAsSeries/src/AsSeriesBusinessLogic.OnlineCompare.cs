/*
 * Implements the device-side steps of online comparison and live module monitoring for an
 * AS-series controller. Each operation opens the link if needed, loads the function parameters
 * into _communication.AsPacketFactory, packs an optional body, sends it, unpacks the reply and
 * reads fields from the factory's ResponseBlock. That block holds only the latest reply, so the
 * exchanges inside a method must run in order and finish reading one reply before sending the next
 * request. IsKeepCommunication is shared state: methods close the link on success only when it is
 * false, and the monitoring methods set it to true when they open the link themselves.
 * OnlineCompare and GetModuleStatus poll in a loop every 100 ms until the shared ReferenceBool is
 * set, passing each fresh snapshot to a callback.
 */
namespace SolsaVel.Communication.AsSeries
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using SolsaVel.Common.Communication;
    using SolsaVel.Common.Communication.Protocol.AS;
    using SolsaVel.Common.Interface.Communication;
    using SolsaVel.Common.Logger;
    using SolsaVel.Common.Utility;
    using SolsaVel.Common.Utility.Extension;
    using SolsaVel.Define.Enum;
    using SolsaVel.Language;

    public abstract partial class AsSeriesBusinessLogic
    {
        /// <summary>
        /// 清除模塊診斷，模塊自己去判斷是否需要執行
        /// </summary>
        /// <param name="slaveID">station number</param>
        /// <param name="bid">指定的 bus id</param>
        /// <param name="sid">指定的 slot id</param>
        /// <returns></returns>
        public bool ClearModuleDiagnosis(short slaveID, int bid, int sid)
        {
            // The try also covers Open, so a failed connect is reported through the catch block
            // just like a failed exchange.
            try
            {
                // The link is opened on demand here, and the close at the end runs only when
                // IsKeepCommunication is false, so a caller holding the link open keeps it across
                // calls.
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                // 如果是 MPU 要特別判斷，使用 Function ID 0x4227
                if (bid == 1 && sid == 0)
                {
                    // 設定參數及取得封包資料
                    _communication.AsPacketFactory.Set4227FuncParams(slaveID, 0);
                    // The MPU at bus 1, slot 0 uses function 0x4227 with only slaveID and 0 as
                    // parameters; Pack(null, 0) sends no body because the set call already carries
                    // everything.
                    var requestPacket = _communication.AsPacketFactory.Pack(null, 0);

                    // 先送命令出去，再收資料回來
                    var responsePacket = _communication.SendAndReceive(requestPacket);

                    // 檢查回傳封包
                    if (responsePacket.Length != 0 && _communication.AsPacketFactory.Unpack(responsePacket))
                    {
                        // A non-empty reply that unpacks is the success case; nothing is read from
                        // it, and control falls through to the shared close and return true.
                        ; // do nothing
                    }
                    else
                    {
                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                    }
                }
                else
                {
                    // 設定參數及取得封包資料
                    _communication.AsPacketFactory.Set4254FuncParams(slaveID, bid, sid, 0x0011, 0x0002, 0x0000);
                    // Every other bus/slot pair goes through function 0x4254, which takes bid and
                    // sid together with three fixed values. As in the MPU branch, no request body
                    // is sent.
                    var requestPacket = _communication.AsPacketFactory.Pack(null, 0);

                    // 先送命令出去，再收資料回來
                    var responsePacket = _communication.SendAndReceive(requestPacket);

                    // 檢查回傳封包
                    if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                    {
                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from Open, SendAndReceive or Unpack come here; this return skips the
                // conditional close below.
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // Only the success path reaches this close; every early return above leaves the link
            // in the state it was in.
            if (!IsKeepCommunication) _communication.Close();
            return true;
        }

        /// <summary>
        /// 使用 Function ID 0x42E2 取得裝置的 MAC 硬體位址，長度 6 byte
        /// </summary>
        /// <param name="slaveID">station number</param>
        /// <param name="data">存放 MAC 硬體位址</param>
        /// <returns></returns>
        public bool GetCpuMac(short slaveID, out byte[] data)
        {
            // data is the out value, and it is reused below as the request body before it is
            // replaced with the MAC bytes. Callers should only read it when the method returns
            // true.
            data = null;
            try
            {
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                // Function 0x42E2 is set up with 1 as its extra parameter before the body is
                // built, because Pack uses the parameters set here.
                _communication.AsPacketFactory.Set42E2FuncParams(slaveID, 1);

                // 將資料區改為 CPU 的回應格式
                using (var ms = new MemoryStream())
                {
                    using (var bw = new BinaryWriter(ms))
                    {
                        // The body is two ushorts, communication type 1 and data length 6, which
                        // is 4 bytes. Each value goes through ReverseBytes before BinaryWriter,
                        // which writes little-endian, puts it in the stream.
                        ushort communicationType = 1;
                        ushort dataLength = 6;

                        bw.Write(communicationType.ReverseBytes());
                        bw.Write(dataLength.ReverseBytes());
                        // ToArray is taken inside the writer's using block, so the stream is still
                        // open when it is read.
                        data = ms.ToArray();
                    }
                }

                var requestPacket = _communication.AsPacketFactory.Pack(data, data.Length);

                // 先送命令出去，再收資料回來
                var responsePacket = _communication.SendAndReceive(requestPacket);

                // 檢查回傳封包
                if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
                else
                {
                    // 檢查資料長度
                    if (_communication.AsPacketFactory.ResponseBlock.Data.Length < 10)
                    {
                        // Data must hold at least 10 bytes: 4 leading bytes and then the 6-byte
                        // MAC. A shorter reply is reported as a length error rather than letting
                        // BlockCopy throw.
                        return CommunicationFailedOrCancelled("Data length error!");
                    }

                    byte cpuModel0 = _communication.AsPacketFactory.ResponseBlock.Data[0]; // 預設值 0x82
                    byte cpuModel1 = _communication.AsPacketFactory.ResponseBlock.Data[1]; // 預設值 0x44
                    byte cpuModel2 = _communication.AsPacketFactory.ResponseBlock.Data[2]; // 預設值 0x53
                    byte cpuModel3 = _communication.AsPacketFactory.ResponseBlock.Data[3]; // 預設值 0x56

                    data = new byte[6];
                    // The MAC is taken from bytes 4 through 9 of the reply's Data into a new
                    // 6-byte array. For example, with 12 bytes returned, bytes 10 and 11 are
                    // ignored.
                    Buffer.BlockCopy(_communication.AsPacketFactory.ResponseBlock.Data, 4, data, 0, 6);
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }

            if (!IsKeepCommunication) _communication.Close();
            return true;
        }

        /// <summary>
        /// Decides whether the project must be downloaded before online comparison.
        /// isNeedToDownload is set when the controller's IO table code differs from
        /// asSeriesInfo.IOTableCode, or, for multi-rack setups, when the hardware configuration way
        /// is neither of the two accepted values. A true result means only that the communication
        /// steps succeeded; the decision itself is reported through isNeedToDownload.
        /// </summary>
        public virtual bool CheckNeedToDownloadBeforeOnlineCompare(short slaveID, AsStructureGetDeviceDataAndCheck asStructure, AsSeriesInfo asSeriesInfo, out bool isNeedToDownload, bool compareControllerFwAndDdfVersion)
        {
            // The out value is false before any step runs, so every false return also reports no
            // download needed.
            isNeedToDownload = false;
            byte[] requestPacket = null, responsePacket;
            try
            {
                if (!_communication.IsConnected())
                {
                    // IsKeepCommunication is set to true only when this method opens the link. As
                    // a result, the close at the end is skipped and the link stays open after this
                    // method returns. The flag is not reset here.
                    IsKeepCommunication = true;
                    _communication.Open();
                }

                // asSeriesInfo is passed by ref, so if the helper assigns a new object, the rest
                // of this method reads that one. The caller's own reference does not change,
                // because this method's parameter is not ref. A false result is returned without a
                // message of its own.
                if (!CheckDeviceAndGetData(slaveID, asStructure, ref asSeriesInfo, compareControllerFwAndDdfVersion))
                {
                    return false;
                }

                // Function 0x4258 with area code 0006 is the request whose unpacked reply supplies
                // the IOTableCode compared below.
                _communication.AsPacketFactory.Set4258FuncParamsAreaCode0006(slaveID);
                requestPacket = _communication.AsPacketFactory.Pack(null, 0);
                responsePacket = _communication.SendAndReceive(requestPacket);
                if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }

                //GetDeviceData 0x4201 拿到的IOTableCode 與DDF relation.xml里的IOTableCode 比較
                isNeedToDownload = asSeriesInfo.IOTableCode != _communication.AsPacketFactory.ResponseBlock.IOTableCode;

                //比較硬件連接方式
                if (!isNeedToDownload && asSeriesInfo.RackInfoList.Count > 1)
                {
                    // The configuration way is read only when the IO table codes match and there
                    // is more than one rack; a single-rack setup never checks it.
                    if (!GetRemoteIoConfigurationWay(slaveID, out var configurationWay))
                    {
                        return false;
                    }
                    asSeriesInfo.ConfigurationWay = configurationWay;
                    // The value is stored on asSeriesInfo before it is checked, so the caller sees
                    // it even when it triggers a download.
                    if (configurationWay != 0 && configurationWay != 4386)//0000 自動,4386 手動
                    {
                        isNeedToDownload = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions end the check with isNeedToDownload left at whatever value it had
                // reached.
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // When this method opened the link, IsKeepCommunication is true, so this close is
            // skipped.
            if (!IsKeepCommunication)
                _communication.Close();

            return true;
        }

        /// <summary>
        /// 連線模式,主要web視覺化利用,or 自動導通利用.
        /// </summary>
        public virtual bool OnlineCompare(short slaveID, uint ioTableCode, Action<AsSeriesInfo> updateUI, ReferenceBool isTaskCanceled)
        {
            // Counts consecutive cycles that threw. It is reset to 0 after every complete cycle,
            // so only an unbroken run of exceptions ends the loop.
            uint connectFailTimesLimit = 0;
            // Cancellation is checked only between cycles, so a cycle that has started always
            // finishes or fails before the flag is seen.
            while (!isTaskCanceled.Value)
            {
                try
                {
                    if (!_communication.IsConnected())
                    {
                        // The flag stays true for the whole loop, which keeps the helper calls
                        // from closing the link between cycles. It is reset only after a cancelled
                        // exit.
                        IsKeepCommunication = true;
                        _communication.Open();
                    }

                    // A new AsSeriesInfo each cycle means the callback receives a separate
                    // snapshot object every time instead of one object that keeps changing.
                    var asInfo = new AsSeriesInfo();
                    // Non-exception failures, like this one, return at once without using the
                    // retry counter; only thrown exceptions are retried.
                    if (!GetSystemData(slaveID, out AsSystemData asSystemData))
                    {
                        return false;
                    }
                    asInfo.AsSystemData = asSystemData;
                    _communication.AsPacketFactory.Set4258FuncParamsAreaCode0006(slaveID);
                    var requestPacket = _communication.AsPacketFactory.Pack(null, 0);
                    var responsePacket = _communication.SendAndReceive(requestPacket);
                    if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                    {
                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                    }

                    //GetDeviceData 0x4201 拿到的IOTableCode 與DDF relation.xml里的IOTableCode 比較
                    bool isNeedToDownload = ioTableCode != _communication.AsPacketFactory.ResponseBlock.IOTableCode;

                    //比較硬件連接方式<AS500新增 硬件連接方式
                    if (!isNeedToDownload && asInfo.RackInfoList.Count > 1)
                    {
                        // Reading the configuration way sends its own request, so it comes after
                        // the IOTableCode has been read from the previous reply.
                        if (!GetRemoteIoConfigurationWay(slaveID, out var configurationWay))
                        {
                            return false;
                        }
                        asInfo.ConfigurationWay = configurationWay;
                        if (configurationWay != 0 && configurationWay != 4386)//0000 自動,4386 手動
                        {
                            isNeedToDownload = true;
                        }
                    }

                    if (isNeedToDownload)
                    {
                        // A mismatch stops monitoring for good: LastErrorMessage is set and false
                        // is returned, so the caller must download again before polling can
                        // resume.
                        LastErrorMessage = Language.OnlineNoMatchReDownload;
                        return false;
                    }

                    // Function 0x4252 with area code 0000 returns the number of modules:
                    // MpuModuleAmount in the header and one byte per remote bus in Data.
                    _communication.AsPacketFactory.Set4252FuncParamsAreaCode0000(slaveID);
                    requestPacket = _communication.AsPacketFactory.Pack(null, 0);
                    responsePacket = _communication.SendAndReceive(requestPacket);
                    // This check also rejects a null reply, while the other checks in this method
                    // test only the length.
                    if (responsePacket == null || responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                    {
                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                    }

                    //DB12 ushort MpuModuleAmount 1
                    asInfo.MpuModuleAmount = _communication.AsPacketFactory.ResponseBlock.MpuModuleAmount;

                    if (asInfo.RackInfoList == null)
                    {
                        asInfo.RackInfoList = new List<AsSeriesRackInfo>();
                    }

                    //BID = 0x01 mpu
                    var rackInfo = new AsSeriesRackInfo(1, asInfo.MpuModuleAmount);

                    // The MPU rack is always added first, at index 0, even when its module count
                    // is 0. The loop below relies on index 0 being the MPU.
                    asInfo.RackInfoList.Add(rackInfo);

                    // The length of Data, not a separate field, sets how many remote bus entries
                    // there are.
                    var remoteCount = _communication.AsPacketFactory.ResponseBlock.Data.Length;

                    asInfo.RemoteModuleAmount = new byte[remoteCount];

                    for (int i = 0; i < remoteCount; i++)
                    {
                        asInfo.RemoteModuleAmount[i] = _communication.AsPacketFactory.ResponseBlock.Data[i];
                        if (asInfo.RemoteModuleAmount[i] > 0)
                        {
                            // Remote entry i becomes BID i + 2 because bus 1 is the MPU. For
                            // example, Data = {0, 3} skips BID 2 and adds BID 3 with 3 modules.
                            // Because empty buses are skipped, a list index does not map directly
                            // to a BID.
                            var remoteRackInfo = new AsSeriesRackInfo(i + 2, asInfo.RemoteModuleAmount[i]);
                            asInfo.RackInfoList.Add(remoteRackInfo);
                        }
                    }

                    for (int i = 0; i < asInfo.RackInfoList.Count; i++)
                    {
                        // Index 0 is skipped when the MPU reports no modules. Remote racks are
                        // only ever added with a count above 0.
                        if (i != 0 || asInfo.MpuModuleAmount != 0)
                        {
                            // Remote racks are read in a single request for all their modules;
                            // only the MPU rack is split into chunks.
                            int loopCount = 1;

                            if (i == 0)
                            {
                                // Ceiling division of the MPU count by MAX_READ_MODULE_COUNT. For
                                // example, with a limit of 8 and 20 modules, (20 + 7) / 8 = 3
                                // requests.
                                loopCount = (asInfo.MpuModuleAmount + MAX_READ_MODULE_COUNT - 1) / MAX_READ_MODULE_COUNT;
                            }

                            for (int j = 0; j < loopCount; j++)
                            {
                                // Remote racks start at slot address 0 and request ModuleAmount
                                // modules in one call.
                                int slotBeginAddress = 0;
                                int getCount = asInfo.RackInfoList[i].ModuleAmount;

                                if (i == 0)
                                {
                                    // MPU chunks start at slot 1. With a limit of 8, chunk j
                                    // starts at j * 8 + 1, giving slots 1, 9 and 17.
                                    slotBeginAddress = j * MAX_READ_MODULE_COUNT + 1;
                                    if (j == loopCount - 1)
                                    {
                                        // The last chunk takes what is left. In the example of 20
                                        // modules, 20 - 2 * 8 = 4 modules starting at slot 17;
                                        // earlier chunks take the full limit.
                                        getCount = asInfo.RackInfoList[i].ModuleAmount - j * MAX_READ_MODULE_COUNT;
                                    }
                                    else
                                    {
                                        getCount = MAX_READ_MODULE_COUNT;
                                    }
                                }

                                int BID = asInfo.RackInfoList[i].BID;

                                // Function 0x4252 with area code 0001 reads slot configuration
                                // records for getCount modules starting at slotBeginAddress on the
                                // given bus.
                                _communication.AsPacketFactory.Set4252FuncParamsAreaCode0001(slaveID, BID, slotBeginAddress, getCount);

                                requestPacket = _communication.AsPacketFactory.Pack(null, 0);
                                responsePacket = _communication.SendAndReceive(requestPacket);
                                if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                                {
                                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                                }

                                // PowerModuleId is written on every chunk, so for the MPU rack the
                                // value from the last chunk's reply is the one kept.
                                asInfo.RackInfoList[i].PowerModuleId = _communication.AsPacketFactory.ResponseBlock.PowerModuleID;

                                if (asInfo.RackInfoList[i].SlotInfoList == null)
                                {
                                    asInfo.RackInfoList[i].SlotInfoList = new List<AsSeriesSlotInfo>();
                                }

                                for (int z = 0; z < getCount; z++)
                                {
                                    // The SID is the start address plus the offset within the
                                    // reply, so MPU slots are numbered from 1 and remote slots
                                    // from 0. The value is cast to byte.
                                    AsSeriesSlotInfo asSlotInfo = new AsSeriesSlotInfo() { SID = (byte)(slotBeginAddress + z) };

                                    byte[] slotData = new byte[SLOT_CONFIG_DATA_LENGTH_FOR_SCAN];
                                    var destSlotIndex = z * SLOT_CONFIG_DATA_LENGTH_FOR_SCAN;
                                    // Record z starts at z * SLOT_CONFIG_DATA_LENGTH_FOR_SCAN in
                                    // Data. If the reply holds fewer than getCount records,
                                    // BlockCopy throws, and the catch counts that cycle as a
                                    // failure.
                                    Buffer.BlockCopy(_communication.AsPacketFactory.ResponseBlock.Data, destSlotIndex, slotData, 0, SLOT_CONFIG_DATA_LENGTH_FOR_SCAN);
                                    using (MemoryStream ms = new MemoryStream(slotData))
                                    {
                                        using (BinaryReader br = new BinaryReader(ms))
                                        {
                                            if (asSlotInfo.AsSlotConfigData == null)
                                            {
                                                asSlotInfo.AsSlotConfigData = new AsSlotConfigData();
                                            }
                                            // The reads below use 24 bytes of the record, in wire
                                            // order: 2 for ModuleId, 4 for Version, 4 single bytes
                                            // for X/Y, 3 each for DIn and DOut, 2 each for the two
                                            // buffers, then 2 for status and 2 for error code.
                                            // Each multi-byte value goes through ReverseBytes.
                                            asSlotInfo.AsSlotConfigData.ModuleId = br.ReadUInt16().ReverseBytes();
                                            asSlotInfo.AsSlotConfigData.Version = br.ReadUInt32().ReverseBytes();
                                            asSlotInfo.AsSlotConfigData.XStartNo = br.ReadByte();
                                            asSlotInfo.AsSlotConfigData.XLength = br.ReadByte();
                                            asSlotInfo.AsSlotConfigData.YStartNo = br.ReadByte();
                                            asSlotInfo.AsSlotConfigData.YLength = br.ReadByte();
                                            asSlotInfo.AsSlotConfigData.DInStartNo = br.ReadUInt16().ReverseBytes();
                                            asSlotInfo.AsSlotConfigData.DInLength = br.ReadByte();
                                            asSlotInfo.AsSlotConfigData.DOutStartNo = br.ReadUInt16().ReverseBytes();
                                            asSlotInfo.AsSlotConfigData.DOutLength = br.ReadByte();
                                            asSlotInfo.AsSlotConfigData.Buffer1DStartNo = br.ReadUInt16().ReverseBytes();
                                            asSlotInfo.AsSlotConfigData.Buffer2DStartNo = br.ReadUInt16().ReverseBytes();
                                            // The raw ushort codes are turned into the
                                            // ModuleStatus and ModuleErrorCode enums through
                                            // ChangeToEnum.
                                            asSlotInfo.AsSlotConfigData.ModuleStatus = br.ReadUInt16().ReverseBytes().ChangeToEnum<ModuleStatus>();
                                            asSlotInfo.AsSlotConfigData.ModuleErrorCode = br.ReadUInt16().ReverseBytes().ChangeToEnum<ModuleErrorCode>();

                                            // The slot is added only after it has been fully
                                            // parsed, so a read that fails partway leaves no
                                            // half-filled entry in the list.
                                            asInfo.RackInfoList[i].SlotInfoList.Add(asSlotInfo);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //更新UI
                    if (updateUI != null)
                    {
                        // The callback runs on this polling thread, so a slow handler delays the
                        // next cycle.
                        updateUI(asInfo);
                    }
                    // A 100 ms pause between complete cycles sets the polling rate. The wait adds
                    // to the time the exchanges themselves take.
                    Thread.Sleep(100);
                    // Reaching this line means the whole cycle succeeded, so earlier exceptions no
                    // longer count toward the limit.
                    connectFailTimesLimit = 0;
                }
                catch (Exception ex)
                {
                    // The exception is logged, and the loop tries again with a new cycle. Five in
                    // a row end monitoring with the OnlineUnstable message.
                    connectFailTimesLimit++;
                    Log.Debug(ex.ToString());
                    if (connectFailTimesLimit >= 5)
                    {
                        return CommunicationFailedOrCancelled(Message.OnlineUnstable);
                    }
                }
            }

            // Only the cancelled exit reaches this point. It closes the link and clears
            // IsKeepCommunication so that later single calls close after themselves again.
            _communication.Close();
            IsKeepCommunication = false;

            return true;
        }
        /// <summary>
        /// 取得IO模塊輸出/輸入寄存器的狀態值
        /// </summary>
        /// <param name="slaveID">station number</param>
        /// <param name="asStructure"></param>
        /// <returns>返回byte[]是輸出及輸入暫存器的連續資料</returns>
        public MyResult<byte[]> GetIoLinkMasterStatus(short slaveID, AsStructureModuleStatus asStructure)
        {
            byte[] functionParameter = null;
            try
            {
                if (!_communication.IsConnected())
                {
                    // Unlike the one-shot methods, this sets IsKeepCommunication when it opens the
                    // link, so the link stays open after it returns.
                    IsKeepCommunication = true;
                    _communication.Open();
                }

                // 設定參數及取得封包資料
                _communication.AsPacketFactory.Set4202FuncParams(slaveID);
                using (var ms = new MemoryStream())
                {
                    using (var bw = new BinaryWriter(ms))
                    {
                        // Each part goes into the body only when its length is above 0: a begin
                        // address followed by a length, each passed through ReverseBytes. When
                        // both lengths are 0, the body is empty.
                        if (asStructure.InputLength > 0)
                        {
                            bw.Write(asStructure.InputBeginAddress.ReverseBytes());
                            bw.Write(asStructure.InputLength.ReverseBytes());
                        }

                        if (asStructure.OutputLength > 0)
                        {
                            bw.Write(asStructure.OutputBeginAddress.ReverseBytes());
                            bw.Write(asStructure.OutputLength.ReverseBytes());
                        }

                        functionParameter = ms.ToArray();
                    }
                }

                // Function 0x4202 was set above, and its parameters are now combined with the body
                // built from the input and output parts.
                var requestPacket = _communication.AsPacketFactory.Pack(functionParameter, functionParameter.Length);

                // 先送命令出去，再收資料回來
                var responsePacket = _communication.SendAndReceive(requestPacket);

                // 檢查回傳封包
                if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                {
                    return MyResult<byte[]>.Failure(_communication.AsPacketFactory.GetLastError());
                }
            }
            catch (Exception ex)
            {
                // Here the full exception text, including the stack trace, becomes the failure
                // message, unlike the other methods, which pass only ex.Message.
                return MyResult<byte[]>.Failure(ex.ToString());
            }

            if (!IsKeepCommunication) _communication.Close();
            // The result is the Data of the factory's ResponseBlock, read after the link may
            // already be closed. GetModuleStatus parses this same 0x4202 reply as a word count
            // followed by that many words for each requested part.
            return MyResult<byte[]>.OK(_communication.AsPacketFactory.ResponseBlock.Data);
        }

        /// <summary>
        /// Polls register values and forced coils for one module until isTaskCanceled is set. Each
        /// cycle sends 0x4202 for the registers, then the system-data exchange, then 0x4243 for the
        /// force list when any coils are forced, and passes an AsSeriesModuleStatusInfo to
        /// updateUI.
        /// </summary>
        public bool GetModuleStatus(short slaveID, AsStructureModuleStatus asStructure, Action<AsSeriesModuleStatusInfo> updateUI, ReferenceBool isTaskCanceled)
        {
            byte[] functionParameter = null;
            try
            {
                if (!_communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    _communication.Open();
                }
                // These locals are declared outside the loop and reloaded from asStructure on
                // every cycle before being written into the body.
                uint inputDataTypeBeginAddr = 0;
                ushort inputDataTypeLength = 0;
                uint outputDataTypeBeginAddr = 0;
                ushort outputDataTypeLength = 0;
                while (!isTaskCanceled.Value)
                {
                    var moduleInformation = new AsSeriesModuleStatusInfo();

                    // 設定參數及取得封包資料
                    _communication.AsPacketFactory.Set4202FuncParams(slaveID);
                    using (var ms = new MemoryStream())
                    {
                        using (var bw = new BinaryWriter(ms))
                        {
                            // A data type equal to ushort.MaxValue means that part is absent, so
                            // neither its request entry nor its reply block is used. Each part
                            // that is present adds 6 bytes: a 4-byte begin address and a 2-byte
                            // length.
                            if ((int)asStructure.InputDataType != ushort.MaxValue)
                            {
                                inputDataTypeBeginAddr = asStructure.InputBeginAddress;
                                inputDataTypeLength = asStructure.InputLength;
                                bw.Write(inputDataTypeBeginAddr.ReverseBytes());
                                bw.Write(inputDataTypeLength.ReverseBytes());
                            }

                            if ((int)asStructure.OutputDataType != ushort.MaxValue)
                            {
                                outputDataTypeBeginAddr = asStructure.OutputBeginAddress;
                                outputDataTypeLength = asStructure.OutputLength;
                                bw.Write(outputDataTypeBeginAddr.ReverseBytes());
                                bw.Write(outputDataTypeLength.ReverseBytes());
                            }

                            functionParameter = ms.ToArray();
                        }
                    }

                    var requestPacket = _communication.AsPacketFactory.Pack(functionParameter, functionParameter.Length);

                    // 先送命令出去，再收資料回來
                    var responsePacket = _communication.SendAndReceive(requestPacket);

                    // 檢查回傳封包
                    if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                    {
                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                    }

                    // The reply is read in the same order as the request, input first and then
                    // output. Changing the order on one side breaks the parse.
                    using (MemoryStream ms = new MemoryStream(_communication.AsPacketFactory.ResponseBlock.Data))
                    {
                        using (BinaryReader br = new BinaryReader(ms))
                        {
                            if ((int)asStructure.InputDataType != ushort.MaxValue)
                            {
                                // WordCount comes from the reply's own count rather than from the
                                // requested length, and the loop reads exactly that many ushorts.
                                var inputDataTypeInfo = new AsSeriesRegisterInfo()
                                {
                                    IsInput = true,
                                    Type = asStructure.InputDataType,
                                    WordCount = br.ReadUInt16().ReverseBytes(),
                                };

                                for (int z = 0; z < inputDataTypeInfo.WordCount; z++)
                                {
                                    ushort value = br.ReadUInt16().ReverseBytes();
                                    inputDataTypeInfo.ValueList.Add(value);
                                }

                                moduleInformation.RegisterInfoList.Add(inputDataTypeInfo);
                            }

                            if ((int)asStructure.OutputDataType != ushort.MaxValue)
                            {
                                var outputDataTypeInfo = new AsSeriesRegisterInfo()
                                {
                                    IsInput = false,
                                    Type = asStructure.OutputDataType,
                                    WordCount = br.ReadUInt16().ReverseBytes(),
                                };

                                for (int z = 0; z < outputDataTypeInfo.WordCount; z++)
                                {
                                    ushort value = br.ReadUInt16().ReverseBytes();
                                    outputDataTypeInfo.ValueList.Add(value);
                                }

                                moduleInformation.RegisterInfoList.Add(outputDataTypeInfo);
                            }

                            // The system-data exchange comes after both register blocks have been
                            // read. Its ForceDevAmount decides whether the force list is requested
                            // at all.
                            if (!GetSystemData(slaveID, out AsSystemData asSystemData))
                            {
                                return false;
                            }
                            moduleInformation.AsSystemData = asSystemData;
                            moduleInformation.ForceDevAmount = asSystemData.ForceDevAmount;

                            if (moduleInformation.ForceCoilList == null)
                            {
                                moduleInformation.ForceCoilList = new List<AsForceCoil>();
                            }

                            if (moduleInformation.ForceDevAmount > 0)
                            {
                                // 設定參數及取得封包資料
                                _communication.AsPacketFactory.Set4243FuncParams(slaveID, 0x0000, (int)moduleInformation.ForceDevAmount);

                                requestPacket = _communication.AsPacketFactory.Pack(null, 0);

                                // 先送命令出去，再收資料回來
                                responsePacket = _communication.SendAndReceive(requestPacket);

                                // 檢查回傳封包
                                if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                                {
                                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                                }

                                for (int z = 0; z < moduleInformation.ForceDevAmount; z++)
                                {
                                    AsForceCoil forceCoil = new AsForceCoil();

                                    byte[] forceCoilData = new byte[FORCE_COIL_DATA_LENGTH];
                                    var destSlotIndex = z * FORCE_COIL_DATA_LENGTH;
                                    // Record z starts at z * FORCE_COIL_DATA_LENGTH. Each record
                                    // has a 4-byte address, read with ReverseBytes, and a 1-byte
                                    // status mapped to CoilStatus; any bytes left in the record
                                    // are not read.
                                    Buffer.BlockCopy(_communication.AsPacketFactory.ResponseBlock.Data, destSlotIndex, forceCoilData, 0, FORCE_COIL_DATA_LENGTH);
                                    using (MemoryStream ms1 = new MemoryStream(forceCoilData))
                                    {
                                        using (BinaryReader br1 = new BinaryReader(ms1))
                                        {
                                            forceCoil.Address = br1.ReadUInt32().ReverseBytes();
                                            forceCoil.Status = br1.ReadByte().ChangeToEnum<CoilStatus>();

                                            moduleInformation.ForceCoilList.Add(forceCoil);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //更新UI
                    if (updateUI != null)
                    {
                        // The snapshot goes to the callback on this thread, followed by a 100 ms
                        // pause before the next cycle.
                        updateUI(moduleInformation);
                    }
                    Thread.Sleep(100);
                }
            }
            catch (Exception ex)
            {
                // Unlike OnlineCompare, one exception ends monitoring at once, and it is reported
                // through CommunicationFailedOrCancelled.
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // When this method opened the link, IsKeepCommunication is now true and the link stays
            // open. The close runs only if the link was already open and the flag was false at
            // entry.
            if (!IsKeepCommunication) _communication.Close();
            return true;
        }

        /// <summary>
        /// Sends function 0x4241 for one coil. The body is 6 bytes: the 4-byte coilAddress followed
        /// by the command cast to a 2-byte ushort, each passed through ReverseBytes.
        /// </summary>
        public bool SetModuleStatus(short slaveID, uint coilAddress, ForceCommand command)
        {
            byte[] functionParameter = null;
            try
            {
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                // 設定參數及取得封包資料
                _communication.AsPacketFactory.Set4241FuncParams(slaveID);
                using (var ms = new MemoryStream())
                {
                    using (var bw = new BinaryWriter(ms))
                    {
                        bw.Write(coilAddress.ReverseBytes());
                        bw.Write(((ushort)command).ReverseBytes());
                        functionParameter = ms.ToArray();
                    }
                }

                var requestPacket = _communication.AsPacketFactory.Pack(functionParameter, functionParameter.Length);

                // 先送命令出去，再收資料回來
                var responsePacket = _communication.SendAndReceive(requestPacket);

                // 檢查回傳封包
                if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }

            if (!IsKeepCommunication) _communication.Close();
            return true;
        }

        /// <summary>
        /// Function 0x4242 takes only slaveID and sends no body; this is the all-cancel request, as
        /// opposed to the per-coil command sent by SetModuleStatus.
        /// </summary>
        public bool SetModuleStatusAllCancel(short slaveID)
        {
            try
            {
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                // 設定參數及取得封包資料
                _communication.AsPacketFactory.Set4242FuncParams(slaveID);
                var requestPacket = _communication.AsPacketFactory.Pack(null, 0);
                // 先送命令出去，再收資料回來
                var responsePacket = _communication.SendAndReceive(requestPacket);

                // 檢查回傳封包
                if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }

            if (!IsKeepCommunication) _communication.Close();
            return true;
        }

        /// <summary>
        /// Writes configData to one module's data area through function 0x4253. bid, sid, dataArea,
        /// beginAddress and wordCount go into the function parameters, and the body is the words
        /// themselves. The two are not checked against each other here.
        /// </summary>
        public bool IoModuleDataWrite(short slaveID, int bid, int sid, int dataArea, int beginAddress, int wordCount, List<ushort> configData)
        {
            try
            {
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                // 設定參數及取得封包資料
                _communication.AsPacketFactory.Set4253FuncParams(slaveID, bid, sid, dataArea, beginAddress, wordCount);

                int dataLength;
                byte[] configRawData;
                using (var ms = new MemoryStream())
                {
                    using (var bw = new BinaryWriter(ms))
                    {
                        foreach (var data in configData)
                        {
                            // Each value adds 2 bytes after ReverseBytes, so 3 values make a
                            // 6-byte body and an empty list makes an empty body.
                            bw.Write(data.ReverseBytes());
                        }
                        configRawData = ms.ToArray();
                        dataLength = configRawData.Length;
                    }
                }
                var requestPacket = _communication.AsPacketFactory.Pack(configRawData, dataLength);

                // 先送命令出去，再收資料回來
                var responsePacket = _communication.SendAndReceive(requestPacket);

                // 檢查回傳封包
                if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }

            if (!IsKeepCommunication) _communication.Close();
            return true;
        }

        /// <summary>
        /// 會拿到存取碼，沒釋放存取碼前，無法做讀寫 IO 模塊操作。
        /// </summary>
        /// <param name="slaveID">station number</param>
        /// <param name="accessCode">存取碼，16 進制的值</param>
        /// <returns></returns>
        public bool GetAccessCode(short slaveID, out ushort accessCode)
        {
            accessCode = 0;

            try
            {
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                // Counts replies that were empty or failed to unpack. Exceptions do not add to it;
                // they leave the loop straight away through the catch.
                uint connectFailTimes = 0;
                // The request is rebuilt on every attempt, and the loop leaves either through the
                // break on success or once the failure count goes past MAX_RETRY_COUNT.
                do
                {
                    // 設定參數及取得封包資料
                    _communication.AsPacketFactory.Set4228FuncParamsActionType0000(slaveID);
                    var requestPacket = _communication.AsPacketFactory.Pack(null, 0);

                    // 先送命令出去，再收資料回來
                    var responsePacket = _communication.SendAndReceive(requestPacket);

                    // 檢查回傳封包
                    if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                    {
                        connectFailTimes++;
                    }
                    else
                    {
                        // The access code comes from the unpacked ResponseBlock and has to be
                        // passed later to ReleaseAccessCode.
                        accessCode = _communication.AsPacketFactory.ResponseBlock.AccessCode;
                        break;
                    }
                } while (connectFailTimes <= MAX_RETRY_COUNT);

                // The last factory error is what gets reported when the retries run out.
                if (connectFailTimes >= MAX_RETRY_COUNT)
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }

            if (!IsKeepCommunication) _communication.Close();
            return true;
        }

        /// <summary>
        /// 釋放掉由 GetAccessCode 取得的存取碼。
        /// </summary>
        /// <param name="slaveID">station number</param>
        /// <param name="accessCode">由 GetAccessCode 取得的存取碼</param>
        /// <returns></returns>
        public bool ReleaseAccessCode(short slaveID, ushort accessCode)
        {
            try
            {
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                // 設定參數及取得封包資料
                _communication.AsPacketFactory.Set4228FuncParamsActionType0001(slaveID, accessCode);
                // The access code travels in the function parameters set just above, so Pack sends
                // no body.
                var requestPacket = _communication.AsPacketFactory.Pack(null, 0);

                // 先送命令出去，再收資料回來
                var responsePacket = _communication.SendAndReceive(requestPacket);

                // 檢查回傳封包
                if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }

            if (!IsKeepCommunication) _communication.Close();
            return true;
        }

        /// <summary>
        /// 從 IO 模塊讀取參數，使用 Function ID 0x4221，回傳值可指定 byte, ushort, uint 型態
        /// </summary>
        /// <param name="slaveID">station number</param>
        /// <param name="beginAddress">開始暫存器的位址</param>
        /// <param name="wordCount">讀取的暫存器數量，一個 word 是兩個 byte</param>
        /// <param name="configData">回傳資料存放處</param>
        /// <returns></returns>
        public bool GetModuleDataRead4221(short slaveID, int beginAddress, int wordCount, out List<ushort> configData)
        {
            // configData stays null on failure, and also on success when zero words are returned.
            configData = null;
            try
            {
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                // 設定參數及取得封包資料
                _communication.AsPacketFactory.Set4221FuncParams(slaveID, beginAddress, wordCount);
                var requestPacket = _communication.AsPacketFactory.Pack(null, 0);

                // 先送命令出去，再收資料回來
                var responsePacket = _communication.SendAndReceive(requestPacket);

                // 檢查回傳封包
                if (responsePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(responsePacket))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
                else
                {
                    // The number of words returned must equal the number requested; any difference
                    // fails with WordCountIncorrect before any data is read.
                    if (wordCount != _communication.AsPacketFactory.ResponseBlock.WordCount)
                    {
                        return CommunicationFailedOrCancelled(Language.WordCountIncorrect);
                    }

                    if (_communication.AsPacketFactory.ResponseBlock.WordCount > 0)
                    {
                        configData = new List<ushort>();

                        using (MemoryStream ms = new MemoryStream(_communication.AsPacketFactory.ResponseBlock.Data))
                        {
                            using (BinaryReader br = new BinaryReader(ms))
                            {
                                // Words are read from Data one ushort at a time through
                                // ReverseBytes. For example, a WordCount of 2 reads bytes 0–1 and
                                // then 2–3.
                                for (int i = 0; i < _communication.AsPacketFactory.ResponseBlock.WordCount; i++)
                                {
                                    configData.Add(br.ReadUInt16().ReverseBytes());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                // Unlike the other methods, the close is in a finally block, so it also runs after
                // failure returns and caught exceptions whenever IsKeepCommunication is false.
                if (!IsKeepCommunication) _communication.Close();
            }

            return true;
        }

        public bool GetModuleParameter(short slaveID, int bid, int sid, int beginAddress, int wordCount, out List<ushort> configData)
        {
            // Reads module parameters by calling IoModuleDataRead with data area 0; all other
            // arguments are passed through unchanged.
            return IoModuleDataRead(slaveID, bid, sid, 0, beginAddress, wordCount, out configData);
        }

        /// <summary>
        /// 伺服器模塊若回應回來的狀態碼與 DDF 規範有些出入時，重新組合更多資料回來顯示
        /// </summary>
        /// <returns></returns>
        public (AsPacketParameter, string) GetLastErrorDetailMessageData()
        {
            // Gives the last unpacked ResponseBlock together with the factory's last error text,
            // so callers can show more detail than the error string alone.
            if (_communication.AsPacketFactory != null)
            {
                return (_communication.AsPacketFactory.ResponseBlock, _communication.AsPacketFactory.GetLastError());
            }

            // When there is no packet factory, both parts of the tuple are null.
            return (null, null);
        }
    }
}
