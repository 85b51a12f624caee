/*
 * Reads and writes EtherNet/IP device parameters and polls a device's online status. Upload and
 * download methods find a reachable port address with FindUsableIpByPing and open an
 * explicit-message session with OpenCommunication (RegisterSession, then ForwardOpen). They send
 * requests tagged with a sequence counter that starts at 1 and rises by one per request, then
 * release the session with CloseCommunication. PreOnlineCompare and OnlineCompare use the shared
 * _communication channel instead and decode register blocks read through its packet factories.
 * Problems go into LastErrorMessage rather than being thrown, so callers check that list after a
 * false or failed result.
 */
using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Communication.Protocol.EIPNET;
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Interface.EIP;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Communication.Eip.EIPParameterDataSource;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.Communication;
using SolsaVel.Network.EtherNetIP.Structure;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace SolsaVel.Communication.Eip
{
    /// <summary>
    /// One instance can run several operations in turn. The public upload and download methods
    /// clear the shared error list before they start, while PreOnlineCompare, OnlineCompare and
    /// CheckDevice add to whatever the list already holds.
    /// </summary>
    public class Eip
    {
        /// <summary>
        /// Set only by the IConnector constructor and null otherwise. PreOnlineCompare and
        /// OnlineCompare use it, so they need an instance built with a connector. The EIP session
        /// methods create their own EipCommunication for each call and work either way.
        /// </summary>
        protected internal readonly Common.Communication.Communication _communication;

        /// <summary>
        /// 取得最後一筆訊息
        /// </summary>
        public List<(Level Level,string Message)> LastErrorMessage { get; private set; } = new List<(Level, string)>();

        /// <summary>
        /// Leaves _communication null. CheckDevice is called on instances built this way because it
        /// opens its own EIP session and needs no shared channel.
        /// </summary>
        public Eip()
        {
        }

        public Eip(IConnector connector)
        {
            // Wraps the connector in a Communication object, which PreOnlineCompare and
            // OnlineCompare open and close as needed.
            _communication = new Common.Communication.Communication(connector);
        }

        /// <summary>
        /// 是否要在離開函數方法後維持通訊
        /// </summary>
        public bool IsKeepCommunication { get; set; }

        /// <summary>
        /// 下載EIP參數
        /// </summary>
        /// <param name="groupName">群組名稱</param>
        /// <param name="etherNetIP">當前選中的etherNetIP</param>
        /// <returns>成功/失敗</returns>
        public bool DownloadEdsParameter(string groupName, EtherNetIP etherNetIP)
        {
            // Starts each download with an empty list, so the returned messages describe only this
            // run.
            LastErrorMessage.Clear();
            // Stays true unless a device rejects a write with a status that ReadStatus can
            // describe. A lost reply returns false at once instead.
            bool isAllOk = true;

            // Uses the first device port that answers a ping. If no port answers, the download
            // ends before any session exists, so nothing needs closing.
            if (!FindUsableIpByPing(etherNetIP, out string ipAddress))
            {
                LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                return false;
            }

            // OpenCommunication has already recorded the timeout message, so this branch only
            // returns.
            if (!OpenCommunication(ipAddress, out var eipCommLib ,out var si))
            {
                return false;
            }

            // The finally block closes the session on every exit below, including the early return
            // when a reply is missing.
            try
            {
                IEnumerable<IDeviceParameterItem> deviceParameterValues = null;
                // Chooses which parameters to write. With no group table, every active and visible
                // parameter is written. With a table but no group named groupName, every active
                // parameter is written regardless of visibility. Otherwise only active, visible
                // parameters whose GroupName equals the found group's name are written.
                if (etherNetIP.EdsInfo.Groups == null)
                {
                    deviceParameterValues = etherNetIP.DeviceParameterValue.Where(x => x.IsActive && x.Visible);
                }
                else
                {
                    // 檢查參數所屬的Group是否可見
                    var group = etherNetIP.EdsInfo.Groups.GroupList.FirstOrDefault(x => x.GroupNameString == groupName);
                    if (group == null)
                    {
                        deviceParameterValues = etherNetIP.DeviceParameterValue.Where(x => x.IsActive);
                    }
                    else
                    {
                        deviceParameterValues = etherNetIP.DeviceParameterValue.Where(x => x.GroupName == group.GroupNameString && x.IsActive && x.Visible);
                    }
                }

                // Each write carries this counter, which rises by one after every reply, so the
                // first request is 1 and the second is 2. Skipped items do not use up a number.
                int sequenceCnt = 1;
                foreach (var item in deviceParameterValues)
                {
                    // Read-only items and items not exchanged over communication are never sent.
                    if (item.IsReadOnly) continue;
                    if (!item.IsSupportCommunication) continue;
                    // Writes one attribute at the item's LinkPath, with SetValue converted to
                    // bytes by the item's own ValueToByte.
                    var response = eipCommLib.SetAttributeSingle(si, sequenceCnt, item.IParamN.LinkPath, item.ValueToByte(item.SetValue));

                    // A null response is treated as a lost connection. The whole download stops
                    // and returns false, and writes already sent stay applied on the device.
                    if (response == null)
                    {
                        LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                        return false;
                    }

                    sequenceCnt++;
                    // Status 0 means success. A nonzero status is recorded as a warning naming the
                    // item number only when ReadStatus returns a description for it, and the loop
                    // then moves on to the next item.
                    EipErrorInfo errInfo = EipCommunication.ReadStatus(response.CipStatus);
                    if (response.CipStatus != 0 && errInfo != null)
                    {
                        isAllOk = false;
                        LastErrorMessage.Add((Level.Warning, "No." + item.No + ", " + errInfo.Description));
                    }
                }
                // False here means at least one write drew a described nonzero status; the details
                // are the warnings in LastErrorMessage.
                return isAllOk;

            }
            finally
            {
                // Runs after the return value is computed, so the session is closed before the
                // caller sees the result.
                CloseCommunication(eipCommLib, si);
            }
        }

        /// <summary>
        /// 上傳EIP參數
        /// </summary>
        /// <param name="groupName">群組名稱</param>
        /// <param name="etherNetIP">當前選中的etherNetIP</param>
        /// <returns>成功/失敗</returns>
        public bool UploadEdsParameter(string groupName, EtherNetIP etherNetIP)
        {
            LastErrorMessage.Clear();
            // Uses the same reachable-port search as the download. On failure it adds the timeout
            // message and opens nothing.
            if (!FindUsableIpByPing(etherNetIP, out string ipAddress))
            {
                LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                return false;
            }

            if (!OpenCommunication(ipAddress, out var eipCommLib, out var si))
            {
                return false;
            }
            
            try
            {
                IEnumerable<IDeviceParameterItem> deviceParameterValues = null;

                // The selection differs from the download. Without a group table, or when
                // groupName is not found, it keeps active, visible items. With a matching group it
                // keeps that group's active items even if they are hidden. Read-only items are
                // read as well.
                if (etherNetIP.EdsInfo.Groups == null)
                {
                    deviceParameterValues = etherNetIP.DeviceParameterValue.Where(x => x.IsActive && x.Visible);
                }
                else
                {
                    // 檢查參數所屬的Group是否可見
                    var group = etherNetIP.EdsInfo.Groups.GroupList.FirstOrDefault(x => x.GroupNameString == groupName);
                    if (group == null)
                    {
                        deviceParameterValues = etherNetIP.DeviceParameterValue.Where(x => x.IsActive && x.Visible);
                    }
                    else
                    {
                        deviceParameterValues = etherNetIP.DeviceParameterValue.Where(x => x.IsActive && x.GroupName == group.GroupNameString);
                    }
                }

                // One sequence number is used per read request, incremented right after the
                // request whether or not a reply arrives.
                int sequenceCnt = 1;
                foreach (var item in deviceParameterValues)
                {
                    if (!item.IsSupportCommunication) continue;

                    // Reads the single attribute at the item's LinkPath.
                    var response = eipCommLib.GetAttributeSingle(si, sequenceCnt, item.IParamN.LinkPath);
                    sequenceCnt++;
                    // A missing reply aborts the upload and returns false. Items read before it
                    // keep the values already stored.
                    if (response == null)
                    {
                        LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                        return false;
                    }

                    // 更新錯誤訊息，不回傳 false
                    if (response.CipStatus != 0)
                    {
                        // For a nonzero status, the warning shows the name and description from
                        // ReadStatus, or the raw status number when there is none. The item keeps
                        // its old value.
                        EipErrorInfo errInfo = EipCommunication.ReadStatus(response.CipStatus);
                        string message = "No " + item.No + ", " + (errInfo == null ? response.CipStatus.ToString() : errInfo.Name + " |\u00A0" + errInfo.Description);
                        LastErrorMessage.Add((Level.Warning, message));
                        continue;

                    }

                    // EncapsData holds the whole encapsulated reply. A null here records a timeout
                    // and stops reading further items, but the method still returns true, so
                    // callers must check LastErrorMessage.
                    byte[] orig = response.EncapsData;
                    if (orig == null)
                    {
                        LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                        break;
                    }

                    try{
                        // The attribute value starts 26 bytes into the reply. Everything before it
                        // is skipped, and the rest goes to the item's ByteToValue.
                        byte[] udpPacket = orig.Skip(26).ToArray();
                        var value = item.ByteToValue(udpPacket);
                        // Dropdown items store the key of the option whose Value equals the read
                        // value's text. Other items store the value's text directly.
                        IDeviceParameterItem_DropdownMenu dropDownListItem = item as IDeviceParameterItem_DropdownMenu;
                        if (dropDownListItem != null)
                        {
                            string s = dropDownListItem.Options.FirstOrDefault(x => x.Value == value.ToString()).Key;
                            item.SetNewValue(s);
                        }
                        else
                        {
                            item.SetNewValue(value.ToString());
                        }
                    }
                    catch
                    {
                        // Any exception while decoding or storing this item is reported as a
                        // timeout, and the loop moves on to the next item.
                        LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                    }
                }

                // True means the loop ran to the end of the list or was stopped by missing data.
                // Per-item problems appear only in LastErrorMessage.
                return true;
            }
            finally
            {
                CloseCommunication(eipCommLib, si);
            }
        }


        /// <summary>
        /// 上傳EIP 參數
        /// </summary>
        /// <param name="type"></param>
        /// <param name="etherNetIP"></param>
        /// <returns></returns>
        public MyResult<IEipParameterGroup> UploadEtherNetIpParameter(EipParameterGroupType type, EtherNetIP etherNetIP)
        {
            LastErrorMessage.Clear();
            // The group is created here and filled by the chosen Read helper. It is returned only
            // when that helper reports success.
            EIPParameterDataSource.EipParameterGroup eipParameterGroup = new EIPParameterDataSource
                            .EipParameterGroup(type);

            // The list was cleared above, so it now holds only the timeout just added, and
            // FirstOrDefault returns that message.
            if (!FindUsableIpByPing(etherNetIP, out string ipAddress))
            {
                LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                return MyResult<IEipParameterGroup>.Failure(LastErrorMessage.FirstOrDefault().Message);
            }

            // OpenCommunication adds its own timeout entry before failing, and that entry becomes
            // the failure message.
            if (!OpenCommunication(ipAddress, out var eipCommLib, out var si))
            {
                return MyResult<IEipParameterGroup>.Failure(LastErrorMessage.FirstOrDefault().Message);
            }

            // Passed by ref so the Read helper advances one counter across all its requests in
            // this session. For example, ReadIpSetting on two interfaces sends six requests
            // numbered 1 to 6.
            int sequenceCnt = 1;
            bool allStatus = true;
            // Each case fills eipParameterGroup. It returns false after adding an error at the
            // first failed or malformed reply.
            switch (type)
            {
                case EipParameterGroupType.ModuleStatus:
                    allStatus = ReadModuleStatus(etherNetIP, eipCommLib, si, eipParameterGroup, ref sequenceCnt);
                    break;
                case EipParameterGroupType.IpSetting:
                    allStatus = ReadIpSetting(etherNetIP, eipCommLib, si, eipParameterGroup, ref sequenceCnt);
                    break;
                case EipParameterGroupType.PortStatus:
                    allStatus = ReadPortStatus(etherNetIP, eipCommLib, si, eipParameterGroup, ref sequenceCnt);
                    break;
                case EipParameterGroupType.Dlr:
                    allStatus = ReadDlr(etherNetIP, eipCommLib, si, eipParameterGroup, ref sequenceCnt);
                    break;
                default:
                    return MyResult<IEipParameterGroup>.Failure("unknown EipParameterGroupType");
            }
            // The session is closed before the result is decided, so both returns below happen
            // after ForwardClose and UnregisterSession.
            CloseCommunication(eipCommLib, si);

            // A failed read returns the first recorded error, and the partly filled group is
            // discarded.
            if(!allStatus)
            {
                return MyResult<IEipParameterGroup>.Failure(LastErrorMessage.FirstOrDefault().Message);
            }

            // 取得群組
            return MyResult<IEipParameterGroup>.OK(eipParameterGroup);
        }

        /// <summary>
        /// 下載EIP參數
        /// </summary>
        /// <param name="eipParameterGroup"></param>
        /// <param name="etherNetIP"></param>
        /// <returns></returns>
        public bool DownloadEtherNetIpParameter(IEipParameterGroup eipParameterGroup, EtherNetIP etherNetIP)
        {
            // Only IpSetting and Dlr groups are written. Any other group type falls through and
            // returns true without contacting the device.
            LastErrorMessage.Clear();

            switch (eipParameterGroup.GroupType)
            {
                case EipParameterGroupType.IpSetting:
                    // WriteIpSetting and WriteDlr each find a reachable port and open their own
                    // sessions.
                    return WriteIpSetting(eipParameterGroup, etherNetIP);
                case EipParameterGroupType.Dlr:
                    return WriteDlr(eipParameterGroup, etherNetIP);
            }

            return true;
        }

        /// <summary>
        /// 取得訪客模式的通訊資訊
        /// </summary>
        /// <param name="edsId">Eds Id</param>
        /// <param name="productName">產品名稱</param>
        /// <param name="eipOnlineInfo">通訊資訊</param>
        /// <returns>是否成功</returns>
        public bool PreOnlineCompare(string edsId, string productName, ref EipOnlineInfo eipOnlineInfo)
        {
            // The ref argument is replaced at once, so on any failure the caller gets a new,
            // partly filled object.
            eipOnlineInfo = new EipOnlineInfo();

            try
            {
                // Opens the shared channel only if it is not connected, then sets
                // IsKeepCommunication to true. The success path at the end closes the channel and
                // clears the flag.
                if (!_communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    _communication.Open();
                }

                // 檢查Ethernet/IP殼體是否Active
                string ipAddress = ((_communication.GetConnector() as ModbusMaster).Connector as TcpClientConnector).IP;
                // The device IP comes from the connector chain, which must be a ModbusMaster
                // wrapping a TcpClientConnector. With any other type, an "as" cast yields null,
                // the property access throws, and the catch below turns that into an error result.
                if (!EipCommunication.EIPPing(ipAddress, 1000))
                {
                    // Early returns through CommunicationFailedOrCancelled skip the Close at the
                    // end of the method. A channel opened above therefore stays open, with
                    // IsKeepCommunication still true.
                    return CommunicationFailedOrCancelled(Language.ConnectToDeviceFailed);
                }

                // 是否為同個產品
                Eip eipParameter = new Eip();
                // A separate instance without a connector does the identity check. Its own
                // LastErrorMessage collects any session errors, and only the returned ErrorMessage
                // reaches this instance.
                var result = eipParameter.CheckDevice(edsId, ipAddress, productName);
                if (!result.Result)
                {
                    return CommunicationFailedOrCancelled(result.ErrorMessage);
                }

                //Ethernet/IP版本
                _communication.AhPacketFactory.Set4221FuncParams(0, 1536, 0, 4);
                // Pack and Unpack use the parameters that the preceding Set4221FuncParams call
                // stored in the factory, so that call must come first. The length argument 4
                // matches the four 16-bit words decoded below.
                byte[] packet = _communication.AhPacketFactory.Pack(null);
                byte[] result2 = _communication.SendAndReceive(packet);
                // An empty reply, or one that Unpack rejects, ends the method with the factory's
                // last error text.
                if (result2.Length == 0 || !_communication.AhPacketFactory.Unpack(result2))
                {
                    return CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                }
                else
                {
                    using (MemoryStream stream = new MemoryStream(_communication.AhPacketFactory.ResponseBlock.Data))
                    using (BinaryReader binaryReader = new BinaryReader(stream))
                    {
                        // Words are read in order: version, an ignored word, the maximum
                        // connection count, and another ignored word. Each kept word goes through
                        // ReverseBytes after BinaryReader's little-endian read.
                        eipOnlineInfo.Version = binaryReader.ReadUInt16().ReverseBytes();
                        binaryReader.ReadUInt16();
                        eipOnlineInfo.MaxConnection = binaryReader.ReadUInt16().ReverseBytes();
                        binaryReader.ReadUInt16();
                    }
                }

                // For these device families the verify codes of block 1552 are fetched in two
                // halves. All other devices get them in one request.
                if (MapEds.IsAh10Emc(edsId) ||
                    MapEds.IsAh10En(edsId) ||
                    MapEds.IsAh5x1Series(edsId) ||
                    MapEds.IsDvpMcSeries(edsId) ||
                    MapEds.IsAhRtu(edsId))
                {
                    // 讀取驗證碼
                    int firstRead = eipOnlineInfo.MaxConnection / 2;
                    // firstRead is half of MaxConnection, rounded down. Each 32-bit code spans two
                    // 16-bit units, so the length is firstRead * 2. With MaxConnection 8, this
                    // reads codes 0 to 3 with length 8.
                    _communication.AhPacketFactory.Set4221FuncParams(0, 1552, 0, firstRead * 2);
                    packet = _communication.AhPacketFactory.Pack(null);
                    result2 = _communication.SendAndReceive(packet);
                    if (result2.Length == 0 || !_communication.AhPacketFactory.Unpack(result2))
                    {
                        return CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                    }
                    else
                    {
                        // The array is sized for all MaxConnection codes before the first half is
                        // filled, so the second read can fill the remaining slots.
                        eipOnlineInfo.VerifyCode = new uint[eipOnlineInfo.MaxConnection];
                        using (MemoryStream stream = new MemoryStream(_communication.AhPacketFactory.ResponseBlock.Data))
                        using (BinaryReader binaryReader = new BinaryReader(stream))
                        {
                            for (int i = 0; i < firstRead; i++)
                            {
                                eipOnlineInfo.VerifyCode[i] = binaryReader.ReadUInt32().ReverseBytes();
                            }
                        }
                    }

                    //再讀取一次更新Verify Code
                    _communication.AhPacketFactory.Set4221FuncParams(0, 1552, firstRead * 2, firstRead * 2);
                    // The second request starts at offset firstRead * 2 with the same length.
                    // Continuing the example, offset 8 and length 8 fill codes 4 to 7.
                    packet = _communication.AhPacketFactory.Pack(null);
                    result2 = _communication.SendAndReceive(packet);
                    if (result2.Length == 0 || !_communication.AhPacketFactory.Unpack(result2))
                    {
                        return CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                    }
                    else
                    {
                        using (MemoryStream stream = new MemoryStream(_communication.AhPacketFactory.ResponseBlock.Data))
                        using (BinaryReader binaryReader = new BinaryReader(stream))
                        {
                            // Fills indexes firstRead through MaxConnection - 1 from the second
                            // reply.
                            for (int i = firstRead; i < eipOnlineInfo.MaxConnection; i++)
                            {
                                eipOnlineInfo.VerifyCode[i] = binaryReader.ReadUInt32().ReverseBytes();
                            }
                        }
                    }
                }
                else
                {
                    // A single request covers all MaxConnection codes at two 16-bit units each, so
                    // MaxConnection 4 gives length 8.
                    _communication.AhPacketFactory.Set4221FuncParams(0, 1552, 0, eipOnlineInfo.MaxConnection * 2);
                    packet = _communication.AhPacketFactory.Pack(null);
                    result2 = _communication.SendAndReceive(packet);
                    if (result2.Length == 0 || !_communication.AhPacketFactory.Unpack(result2))
                    {
                        return CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                    }
                    else
                    {
                        eipOnlineInfo.VerifyCode = new uint[eipOnlineInfo.MaxConnection];
                        using (MemoryStream stream = new MemoryStream(_communication.AhPacketFactory.ResponseBlock.Data))
                        using (BinaryReader binaryReader = new BinaryReader(stream))
                        {
                            for (int i = 0; i < eipOnlineInfo.MaxConnection; i++)
                            {
                                eipOnlineInfo.VerifyCode[i] = binaryReader.ReadUInt32().ReverseBytes();
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception becomes one error entry and a false result. This includes a failed
                // cast and a short reply that makes BinaryReader run out of data.
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // Reached only when every step succeeded. It closes the shared channel and clears the
            // keep flag, even if the channel was already open before the call.
            _communication.Close();
            IsKeepCommunication = false;

            return true;
        }

        /// <summary>
        /// 取得訪客模式的通訊資訊
        /// </summary>
        /// <param name="edsId">Eds Id</param>
        /// <param name="isMaster">是否為Master</param>
        /// <param name="dataExchangeCount">IO Port 數量</param>
        /// <param name="updateUI">更新畫面 Function</param>
        /// <param name="isTaskCanceled">是否關閉任務</param>
        /// <returns>通訊資訊</returns>
        public bool OnlineCompare(string edsId, string productName, bool isMaster, int dataExchangeCount, Action<EipOnlineInfo> updateUI, ReferenceBool isTaskCanceled)
        {
            // The outer catch handles only failures outside a poll cycle. Exceptions inside a
            // cycle go to the inner catch, and polling continues.
            try
            {
                // Polls until the caller sets isTaskCanceled.Value. The flag is checked only here,
                // so stopping can take up to one full poll plus the 3-second pause.
                while (!isTaskCanceled.Value)
                {
                    byte[] packet = null;
                    byte[] result = null;
                    // A new info object is created each cycle, so any field a branch does not set
                    // keeps its default when passed to updateUI.
                    EipOnlineInfo eipOnlineInfo = new EipOnlineInfo();

                    try
                    {
                        // 檢查Ethernet/IP殼體是否Active
                        string ipAddress = ((_communication.GetConnector() as ModbusMaster).Connector as TcpClientConnector).IP;
                        // A device that does not answer the ping is shown as disconnected with all
                        // four LEDs off. The shared channel is left as it is.
                        if (!EipCommunication.EIPPing(ipAddress, 1000))
                        {
                            // 更新連線狀態
                            eipOnlineInfo.IsConnected = false;
                            eipOnlineInfo.RunLedLightState = RunLedLightState.Off;
                            eipOnlineInfo.ErrorLedLightState = ErrorLedLightState.Off;
                            eipOnlineInfo.MsLedLightState = MsLedLightState.Off;
                            eipOnlineInfo.NsLedLightState = NsLedLightState.Off;
                            eipOnlineInfo.ErrorMessage = Language.ConnectToDeviceFailed;
                        }
                        else
                        {
                            // 更新連線狀態
                            eipOnlineInfo.IsConnected = true;
                            // IsSame starts true and is set to false only when the identity check
                            // fails or an exception occurs.
                            eipOnlineInfo.IsSame = true;
                            // General devices skip the identity check and the register reads. Run
                            // and Error get -1, the value this method also uses for LEDs a device
                            // does not have.
                            if (EdsInfoExtension.IsGeneralDevice(edsId))
                            {
                                // 一般設備不需實作
                                eipOnlineInfo.RunLedLightState = (RunLedLightState)(-1);
                                eipOnlineInfo.ErrorLedLightState = (ErrorLedLightState)(-1);
                                eipOnlineInfo.MsLedLightState = MsLedLightState.Off;
                                eipOnlineInfo.NsLedLightState = NsLedLightState.Off;
                            }
                            else
                            {
                                // 是否為同個產品
                                Eip eipParameter = new Eip();
                                var result2 = eipParameter.CheckDevice(edsId, ipAddress, productName);
                                // A different device is still reported as connected, but with all
                                // LEDs off, IsSame false and the check's error text.
                                if (!result2.Result)
                                {
                                    eipOnlineInfo.IsConnected = true;
                                    eipOnlineInfo.RunLedLightState = RunLedLightState.Off;
                                    eipOnlineInfo.ErrorLedLightState = ErrorLedLightState.Off;
                                    eipOnlineInfo.MsLedLightState = MsLedLightState.Off;
                                    eipOnlineInfo.NsLedLightState = NsLedLightState.Off;
                                    eipOnlineInfo.IsSame = false;
                                    eipOnlineInfo.ErrorMessage = result2.ErrorMessage;
                                }
                                else
                                {
                                    // Only devices accepted by MapEds.IsObledex go on to register
                                    // reads over the shared channel. Other matched devices reach
                                    // updateUI with their LED states left at defaults.
                                    if (MapEds.IsObledex(edsId))
                                    {
                                        // DELTA設備
                                        if (!_communication.IsConnected())
                                        {
                                            // Reopens the channel when needed, such as after the
                                            // catch below closed it in an earlier cycle, and marks
                                            // it to stay open between cycles.
                                            IsKeepCommunication = true;
                                            _communication.Open();
                                        }

                                        //  燈號狀態
                                        if (MapEds.IsAs500Series(edsId) || MapEds.IsDvpMcSeries(edsId))
                                        {
                                            // Devices matched here get all LEDs off without any
                                            // LED request being sent.
                                            eipOnlineInfo.RunLedLightState = RunLedLightState.Off;
                                            eipOnlineInfo.ErrorLedLightState = ErrorLedLightState.Off;
                                            eipOnlineInfo.MsLedLightState = MsLedLightState.Off;
                                            eipOnlineInfo.NsLedLightState = NsLedLightState.Off;
                                        }
                                        else
                                        {
                                            // The function code given to Set470114FuncParams
                                            // depends on the family: 6 for devices IsAh5x1Series
                                            // accepts, otherwise 10.
                                            int functionCode = MapEds.IsAh5x1Series(edsId) || MapEds.IsDvpMcSeries(edsId)
                                                                ? 6 : 10;
                                            _communication.QipPacketFactory.Set470114FuncParams(0, functionCode);
                                            packet = _communication.QipPacketFactory.Pack(null, 0, true);
                                            result = _communication.SendAndReceive(packet);
                                            // A failed LED read is not fatal. The LEDs are set
                                            // off, an error text is shown, and the master reads
                                            // below still run.
                                            if (result.Length == 0 || !_communication.QipPacketFactory.Unpack(result, true))
                                            {
                                                eipOnlineInfo.RunLedLightState = RunLedLightState.Off;
                                                eipOnlineInfo.ErrorLedLightState = ErrorLedLightState.Off;
                                                eipOnlineInfo.MsLedLightState = MsLedLightState.Off;
                                                eipOnlineInfo.NsLedLightState = NsLedLightState.Off;
                                                eipOnlineInfo.ErrorMessage = Language.GetLightStateFailed;
                                            }
                                            else
                                            {
                                                using (MemoryStream stream = new MemoryStream(_communication.QipPacketFactory.ResponseBlock.Data))
                                                using (BinaryReader binaryReader = new BinaryReader(stream))
                                                {
                                                    // The reply is parsed as a 12-byte block, extended
                                                    // to 20 bytes when the data is long enough. The
                                                    // first word holds the Run and Error bits, and the
                                                    // LED word is at bytes 14 to 15 in the longer form
                                                    // only. All other fields are read and discarded, and
                                                    // a shorter reply gives an LED word of 0.
                                                    ushort runAndErrState = binaryReader.ReadUInt16().ReverseBytes();
                                                    binaryReader.ReadUInt16();
                                                    binaryReader.ReadUInt32().ReverseBytes();
                                                    binaryReader.ReadUInt32().ReverseBytes();
                                                    if (_communication.QipPacketFactory.ResponseBlock.Data.Length >= 20)
                                                    {
                                                        binaryReader.ReadUInt16().ReverseBytes();
                                                    }
                                                    ushort ethernetIpLed = _communication.QipPacketFactory.ResponseBlock.Data.Length >= 20
                                                                         ? binaryReader.ReadUInt16().ReverseBytes()
                                                                         : (ushort)0;
                                                    if (_communication.QipPacketFactory.ResponseBlock.Data.Length >= 20)
                                                    {
                                                        binaryReader.ReadUInt32().ReverseBytes();
                                                    }
                                                    // Bit 0 gives the Run state and bit 1 the Error
                                                    // state. For example, runAndErrState 0x0002 gives
                                                    // Run 0 and Error 1.
                                                    short runValue = (short)(runAndErrState & 1);
                                                    short errValue = (short)((runAndErrState >> 1) & 1);

                                                    eipOnlineInfo.RunLedLightState = (RunLedLightState)runValue;
                                                    eipOnlineInfo.ErrorLedLightState = (ErrorLedLightState)errValue;
                                                    // On a little-endian host, BitConverter puts the low
                                                    // byte first. The low byte becomes the MS LED state
                                                    // and the high byte the NS LED state, so a word of
                                                    // 0x0201 gives MS 1 and NS 2.
                                                    var ethernetIpLedBytes = BitConverter.GetBytes(ethernetIpLed);
                                                    eipOnlineInfo.MsLedLightState = (MsLedLightState)ethernetIpLedBytes[0];
                                                    eipOnlineInfo.NsLedLightState = (NsLedLightState)ethernetIpLedBytes[1];

                                                    // PLCs show MS and NS off unless IsAsCpuWithAsFen02
                                                    // holds. Communication adapters other than
                                                    // IsAh10EnV2Dot1 and IsAsRtu get -1 for both Run and
                                                    // Error, IsAsRtu devices get -1 for Error only, and
                                                    // IsAh10EnV2Dot1 devices keep both decoded states.
                                                    if (MapEds.IsPLC(edsId))
                                                    {
                                                        if (! MapEds.IsAsCpuWithAsFen02(edsId))
                                                        {
                                                            eipOnlineInfo.MsLedLightState = MsLedLightState.Off;
                                                            eipOnlineInfo.NsLedLightState = NsLedLightState.Off;
                                                        }
                                                    }
                                                    else if (MapEds.IsCommunicationsAdapter(edsId))
                                                    {
                                                        // AS-FEN01and AH10EN-5A V2.0 沒有 Run/Fault燈
                                                        if( !MapEds.IsAh10EnV2Dot1(edsId)  && !MapEds.IsAsRtu(edsId))
                                                        {
                                                            eipOnlineInfo.RunLedLightState = (RunLedLightState)(-1);
                                                            eipOnlineInfo.ErrorLedLightState = (ErrorLedLightState)(-1);
                                                        }
                                                        else if (MapEds.IsAsRtu(edsId))
                                                        {
                                                            eipOnlineInfo.ErrorLedLightState = (ErrorLedLightState)(-1);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // Only master devices read the version, verify codes and
                                        // data exchange states. Unlike in PreOnlineCompare, a
                                        // failed read here is skipped without a message and leaves
                                        // its field at the default.
                                        if (isMaster)
                                        {

                                            // NO. 1536 EtherNET/IP版本
                                            _communication.AhPacketFactory.Set4221FuncParams(0, 1536, 0, 4);
                                            // Decodes version and MaxConnection the same way as
                                            // PreOnlineCompare.
                                            packet = _communication.AhPacketFactory.Pack(null);
                                            result = _communication.SendAndReceive(packet);
                                            if (result.Length != 0 && _communication.AhPacketFactory.Unpack(result))
                                            {
                                                using (MemoryStream stream = new MemoryStream(_communication.AhPacketFactory.ResponseBlock.Data))
                                                using (BinaryReader binaryReader = new BinaryReader(stream))
                                                {
                                                    eipOnlineInfo.Version = binaryReader.ReadUInt16().ReverseBytes();
                                                    binaryReader.ReadUInt16();
                                                    eipOnlineInfo.MaxConnection = binaryReader.ReadUInt16().ReverseBytes();
                                                    binaryReader.ReadUInt16();
                                                }

                                                // Splits the verify code read into two halves for
                                                // the same device families as PreOnlineCompare, with
                                                // the same offsets and lengths.
                                                if (MapEds.IsAh10Emc(edsId) || MapEds.IsAh10En(edsId) || MapEds.IsAh5x1Series(edsId) || MapEds.IsDvpMcSeries(edsId) || MapEds.IsAhRtu(edsId))
                                                {
                                                    int firstConut = eipOnlineInfo.MaxConnection / 2;

                                                    _communication.AhPacketFactory.Set4221FuncParams(0, 1552, 0, firstConut * 2);
                                                    packet = _communication.AhPacketFactory.Pack(null);
                                                    result = _communication.SendAndReceive(packet);
                                                    if (result.Length != 0 && _communication.AhPacketFactory.Unpack(result))
                                                    {
                                                        eipOnlineInfo.VerifyCode = new uint[eipOnlineInfo.MaxConnection];
                                                        using (MemoryStream stream = new MemoryStream(_communication.AhPacketFactory.ResponseBlock.Data))
                                                        using (BinaryReader binaryReader = new BinaryReader(stream))
                                                        {
                                                            for (int i = 0; i < firstConut; i++)
                                                            {
                                                                eipOnlineInfo.VerifyCode[i] = binaryReader.ReadUInt32().ReverseBytes();
                                                            }
                                                        }
                                                    }

                                                    _communication.AhPacketFactory.Set4221FuncParams(0, 1552, firstConut * 2, firstConut * 2);
                                                    packet = _communication.AhPacketFactory.Pack(null);
                                                    result = _communication.SendAndReceive(packet);
                                                    if (result.Length != 0 && _communication.AhPacketFactory.Unpack(result))
                                                    {
                                                        using (MemoryStream stream = new MemoryStream(_communication.AhPacketFactory.ResponseBlock.Data))
                                                        using (BinaryReader binaryReader = new BinaryReader(stream))
                                                        {
                                                            for (int i = firstConut; i < eipOnlineInfo.MaxConnection; i++)
                                                            {
                                                                eipOnlineInfo.VerifyCode[i] = binaryReader.ReadUInt32().ReverseBytes();
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // NO. 1552 ConnectionVerify
                                                    _communication.AhPacketFactory.Set4221FuncParams(0, 1552, 0, eipOnlineInfo.MaxConnection * 2);
                                                    packet = _communication.AhPacketFactory.Pack(null);
                                                    result = _communication.SendAndReceive(packet);
                                                    if (result.Length != 0 && _communication.AhPacketFactory.Unpack(result))
                                                    {
                                                        eipOnlineInfo.VerifyCode = new uint[eipOnlineInfo.MaxConnection];
                                                        using (MemoryStream stream = new MemoryStream(_communication.AhPacketFactory.ResponseBlock.Data))
                                                        using (BinaryReader binaryReader = new BinaryReader(stream))
                                                        {
                                                           for (int i = 0; i < eipOnlineInfo.MaxConnection; i++)
                                                           {
                                                               eipOnlineInfo.VerifyCode[i] = binaryReader.ReadUInt32().ReverseBytes();
                                                           }
                                                        }
                                                    }
                                                }

                                                // Data exchange states are read only when the caller
                                                // reports at least one IO port. Each port uses two
                                                // 16-bit words: a state converted with ChangeToEnum,
                                                // then an error code.
                                                if(dataExchangeCount > 0)
                                                {
                                                    // NO. 1560 資料交換狀態
                                                    if (dataExchangeCount <= 256)
                                                    {
                                                        // Up to 256 ports fit in one request of length
                                                        // dataExchangeCount * 2. The second
                                                        // Set4254FuncParams argument is 0 for these families
                                                        // and 1 for the rest.
                                                        if(MapEds.IsAh10Emc(edsId) ||
                                                            MapEds.IsAh10En(edsId) ||
                                                            MapEds.IsAh5x1Series(edsId) ||
                                                            MapEds.IsDvpMcSeries(edsId) ||
                                                            MapEds.IsAhRtu(edsId))
                                                        {
                                                            _communication.AhPacketFactory.Set4254FuncParams(0, 0, 0, 23, 0, dataExchangeCount * 2);
                                                        }
                                                        else
                                                        {
                                                            _communication.AhPacketFactory.Set4254FuncParams(0, 1, 0, 23, 0, dataExchangeCount * 2);
                                                        }

                                                        packet = _communication.AhPacketFactory.Pack(null);
                                                        result = _communication.SendAndReceive(packet);
                                                        if (result.Length != 0 && _communication.AhPacketFactory.Unpack(result))
                                                        {
                                                            using (MemoryStream stream = new MemoryStream(_communication.AhPacketFactory.ResponseBlock.Data))
                                                            using (BinaryReader binaryReader = new BinaryReader(stream))
                                                            {
                                                                for (int i = 0; i < dataExchangeCount; i++)
                                                                {
                                                                    EIPDataExchangeOnlineInfo eIPDataExchangeOnlineInfo = new EIPDataExchangeOnlineInfo();
                                                                    eIPDataExchangeOnlineInfo.EipDataExchangeState = binaryReader.ReadUInt16().ReverseBytes().ChangeToEnum<EIPDataExchangeState>();
                                                                    eIPDataExchangeOnlineInfo.ErrorCode = binaryReader.ReadUInt16().ReverseBytes();
                                                                    eipOnlineInfo.EIPDataExchangeOnlineInfoList.Add(eIPDataExchangeOnlineInfo);
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Above 256 ports the read is split. The first
                                                        // request takes 256 ports with length 512, and the
                                                        // second starts at offset 512 for the rest, so 300
                                                        // ports give a second request of 44 ports with
                                                        // length 88.
                                                        int firstConut = 256;
                                                        if (MapEds.IsAh10Emc(edsId) ||
                                                            MapEds.IsAh10En(edsId) ||
                                                            MapEds.IsAh5x1Series(edsId) ||
                                                            MapEds.IsDvpMcSeries(edsId) ||
                                                            MapEds.IsAhRtu(edsId))
                                                        {
                                                            _communication.AhPacketFactory.Set4254FuncParams(0, 0, 0, 23, 0, firstConut * 2);
                                                        }
                                                        else
                                                        {
                                                            _communication.AhPacketFactory.Set4254FuncParams(0, 1, 0, 23, 0, firstConut * 2);
                                                        }

                                                        packet = _communication.AhPacketFactory.Pack(null);
                                                        result = _communication.SendAndReceive(packet);
                                                        if (result.Length != 0 && _communication.AhPacketFactory.Unpack(result))
                                                        {
                                                            using (MemoryStream stream = new MemoryStream(_communication.AhPacketFactory.ResponseBlock.Data))
                                                            using (BinaryReader binaryReader = new BinaryReader(stream))
                                                            {
                                                                for (int i = 0; i < firstConut; i++)
                                                                {
                                                                    EIPDataExchangeOnlineInfo eIPDataExchangeOnlineInfo = new EIPDataExchangeOnlineInfo();
                                                                    eIPDataExchangeOnlineInfo.EipDataExchangeState = binaryReader.ReadUInt16().ReverseBytes().ChangeToEnum<EIPDataExchangeState>();
                                                                    eIPDataExchangeOnlineInfo.ErrorCode = binaryReader.ReadUInt16().ReverseBytes();
                                                                    eipOnlineInfo.EIPDataExchangeOnlineInfoList.Add(eIPDataExchangeOnlineInfo);
                                                                }
                                                            }
                                                        }

                                                        int justSecondConut = dataExchangeCount - 256;
                                                        _communication.AhPacketFactory.Set4254FuncParams(0, 0, 0, 23, 256*2, justSecondConut*2);
                                                        packet = _communication.AhPacketFactory.Pack(null);
                                                        result = _communication.SendAndReceive(packet);
                                                        if (result.Length != 0 && _communication.AhPacketFactory.Unpack(result))
                                                        {
                                                            using (MemoryStream stream = new MemoryStream(_communication.AhPacketFactory.ResponseBlock.Data))
                                                            using (BinaryReader binaryReader = new BinaryReader(stream))
                                                            {
                                                                for (int i= 0; i < justSecondConut; i++)
                                                                {
                                                                    EIPDataExchangeOnlineInfo eIPDataExchangeOnlineInfo = new EIPDataExchangeOnlineInfo();
                                                                    eIPDataExchangeOnlineInfo.EipDataExchangeState = binaryReader.ReadUInt16().ReverseBytes().ChangeToEnum<EIPDataExchangeState>();
                                                                    eIPDataExchangeOnlineInfo.ErrorCode = binaryReader.ReadUInt16().ReverseBytes();
                                                                    eipOnlineInfo.EIPDataExchangeOnlineInfoList.Add(eIPDataExchangeOnlineInfo);
                                                                }
                                                            }
                                                        }
                                                    }

                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // NG時關閉Communication，避免佔用
                        _communication.Close();

                        // After an exception, the cycle reports the device as disconnected and not
                        // the same, with Run and Error at -1 and MS and NS off. The full exception
                        // text goes to the debug log, and the loop continues.
                        eipOnlineInfo.IsConnected = false;
                        eipOnlineInfo.IsSame = false;
                        eipOnlineInfo.RunLedLightState = (RunLedLightState)(-1);
                        eipOnlineInfo.ErrorLedLightState = (ErrorLedLightState)(-1);
                        eipOnlineInfo.MsLedLightState = MsLedLightState.Off;
                        eipOnlineInfo.NsLedLightState = NsLedLightState.Off;
                        eipOnlineInfo.ErrorMessage = Language.OnlineException;

                        Log.Debug(ex.ToString());
                    }

                    // The UI callback is optional. It receives one info object per cycle on the
                    // thread running this loop.
                    if (updateUI != null)
                    {
                        updateUI(eipOnlineInfo);
                    }

                    // 休耕3秒
                    Thread.Sleep(3000);
                }


            }
            catch (Exception ex)
            {
                // Reached only for an exception outside the inner try, such as one thrown by
                // updateUI, the sleep, or reading isTaskCanceled.
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // After cancellation the shared channel is closed and the keep flag cleared.
            _communication.Close();
            IsKeepCommunication = false;
            return true;
        }

        /// <summary>
        /// 比對
        /// </summary>
        /// <param name="edsId">Eds Id</param>
        /// <param name="ip">Eip Ip</param>
        /// <param name="prodName">產品名稱</param>
        /// <returns>是否比對，設備名稱</returns>
        public MyResult CheckDevice(string edsId, string ip, string prodName)
        {

            // The fallback message is built from the expected product name and IP. It is used for
            // every failure except a product mismatch.
            string defaultErrorMessage = string.Format(Language.CheckDeviceFailed, prodName, ip);
            // Opens a dedicated EIP session. On failure OpenCommunication also adds a timeout
            // entry to this instance's LastErrorMessage.
            if (!OpenCommunication(ip, out var eipCommLib, out var si))
            {
                return MyResult.Failure(defaultErrorMessage);
            }

            int sequenceCnt = 1;
            try
            {
                // Reads the identity object. The reply must carry data, and its service and status
                // bytes are checked before any field is decoded.
                var response = eipCommLib.GetIdentityObject(si, sequenceCnt);
                sequenceCnt++;
                if (response == null)
                {
                    return MyResult.Failure(defaultErrorMessage);
                }
                byte[] orig = response.EncapsData;
                if (orig == null)
                {
                    return MyResult.Failure(defaultErrorMessage);
                }

                // After the first 22 bytes are dropped, indexes 0 and 1 hold the service bytes,
                // which must be 0x81 and 0x00. Indexes 2 and 3 hold the status, which must be
                // zero.
                orig = orig.Skip(22).ToArray();
                if (orig[0] != 0x81 || orig[1] != 0x00)
                {
                    return MyResult.Failure(defaultErrorMessage);
                }

                if (orig[2] != 0x00 || orig[3] != 0x00)
                {
                    return MyResult.Failure(defaultErrorMessage);
                }

                // Vendor, type and code are read as 16-bit values and written as four hex digits
                // each. On a little-endian host, bytes 0x34 0x12 give "1234". The two revision
                // bytes follow in the same format.
                string s1 = BitConverter.ToInt16(orig, 4).ToString("X4");
                string s2 = BitConverter.ToInt16(orig, 6).ToString("X4");
                string s3 = BitConverter.ToInt16(orig, 8).ToString("X4");
                string s4 = orig[10].ToString("X4");
                string s5 = orig[11].ToString("X4");
                string newEds = s1 + s2 + s3 + s4 + s5;

                string productName = string.Empty;
                // Byte 18 is the name length, and values over 32 are rejected. If the reply is
                // shorter than 19 plus that length, only the bytes present are decoded: length 10
                // with a 25-byte array decodes 6 bytes.
                int productNameSize = orig[18];
                if (productNameSize > 32)
                {
                    return MyResult.Failure(defaultErrorMessage);
                }

                if (productNameSize > 0)
                {
                    if (orig.Length >= 19 + productNameSize)
                    {
                        //product name use byte 19 to product name size
                        productName = Encoding.Default.GetString(orig, 19, productNameSize);
                    }
                    else
                    {
                        productName = Encoding.Default.GetString(orig, 19, orig.Length - 19);
                    }
                }

                // Only the first 12 characters are compared, which cover the vendor, type and code
                // parts, so revision differences are ignored. edsId needs at least 12 characters
                // or Substring throws.
                if (edsId.Substring(0, 12) != newEds.Substring(0, 12))
                {
                    // A mismatch reports both the expected product name and the one the device
                    // returned.
                    return MyResult.Failure(string.Format(Language.DeviceNotSame, prodName, productName));
                }                
            }
            finally
            {
                // Closes the session on every path after a successful open, including the failure
                // returns inside the try.
                CloseCommunication(eipCommLib, si);
            }

            return MyResult.OK();
        }

        #region EIP Config 相關

        /// <summary>
        /// 讀取 DLR 設定
        /// </summary>
        /// <param name="etherNetIP">當前選中的etherNetIP</param>
        /// <param name="eipCommLib">EIP通訊類型</param>
        /// <param name="si">Session Info</param>
        /// <param name="eipParameterGroup">參數群組物件</param>
        /// <param name="seqCnt">Sequence count，每發送一次Explicit Message需+1，會echo回來確保Message配對成功</param>
        /// <returns></returns>
        private bool ReadDlr(EtherNetIP etherNetIP, EipCommunication eipCommLib, EIP.SessionInfo si, EIPParameterDataSource.EipParameterGroup eipParameterGroup, ref int seqCnt)
        {

            #region Read DLR parameter

            // Uses the caller's session and sequence counter and reads the whole DLR parameter
            // block in one request.
            var response = eipCommLib.GetDLRParam(si, seqCnt);
            seqCnt++;

            if (response == null)
            {
                LastErrorMessage.Add((Level.Error, "Failed to get identity object."));
                return false;
            }

            byte[] orig = response.EncapsData;

            if (orig == null)
            {
                LastErrorMessage.Add((Level.Error, "The DLR parameter is empty."));
                return false;
            }

            // Offsets 22 and 23 hold the reply service bytes and offsets 24 and 25 the status. The
            // parameter data starts at 26.
            if (orig[22] != 0x81 || orig[23] != 0x00)
            {
                LastErrorMessage.Add((Level.Error, "Failed to get DLR Parameter"));
                return false;
            }

            if (orig[24] != 0x00 || orig[25] != 0x00)
            {
                LastErrorMessage.Add((Level.Error, "Failed to get DLR parameter status."));
                return false;
            }


            // Fixed layout from offset 26: one byte each for topology, network status, supervisor
            // status, supervisor enable and precedence. Then come a 32-bit beacon interval at 31
            // and timeout at 35, and a 16-bit VLAN id at 39 and fault count at 41. IP/MAC pairs
            // follow at 43/47, 53/57 and 65/69, and the previous supervisor state is at 75. Only
            // the first three fields are translated to text.
            string networkTop = ReferToEipParameterValues("Network Topology", orig[26].ToString());
            string ringSupv = ReferToEipParameterValues("Network Status", orig[27].ToString());
            string supervisor = ReferToEipParameterValues("Supervisor Status", orig[28].ToString());
            // Supervisor enable and precedence stay raw numbers. They seed editable items whose
            // SetValue WriteDlr later parses with byte.Parse.
            string suprvEn = orig[29].ToString();
            string suprvMode = orig[30].ToString();
            string beaconInteval = BitConverter.ToInt32(orig, 31).ToString();
            string beaconTimeout = BitConverter.ToInt32(orig, 35).ToString();
            string dlrVlanId = BitConverter.ToInt16(orig, 39).ToString();
            string faultCount = BitConverter.ToInt16(orig, 41).ToString();
            byte[] prevRingNode1 = new byte[6];
            byte[] prevRingNode2 = new byte[6];
            string prevRingNode1IpStr = orig.Skip(43).Take(4).ToArray().IpAddressByteToString();
            Buffer.BlockCopy(orig, 47, prevRingNode1, 0, 6);
            // Each MAC is six hex pairs joined by colons, so bytes 0A 1B 2C 3D 4E 5F become
            // "0A:1B:2C:3D:4E:5F".
            string prevRingNode1MacStr = string.Join(":", prevRingNode1.Select(b => b.ToString("X2")));
            string prevRingNode2IpStr = orig.Skip(53).Take(4).ToArray().IpAddressByteToString();
            Buffer.BlockCopy(orig, 57, prevRingNode2, 0, 6);
            string prevRingNode2MacStr = string.Join(":", prevRingNode2.Select(b => b.ToString("X2")));
            // The node texts put the IP and the MAC on separate lines for display.
            string prevRingNode1DataStr = "IP: " + prevRingNode1IpStr + "\nMAC: " + prevRingNode1MacStr;
            string prevRingNode2DataStr = "IP: " + prevRingNode2IpStr + "\nMAC: " + prevRingNode2MacStr;
            string curRingNode1IpStr = orig.Skip(65).Take(4).ToArray().IpAddressByteToString();
            Buffer.BlockCopy(orig, 69, prevRingNode1, 0, 6); // reuse prevRingNode1
            string curRingNode1MacStr = string.Join(":", prevRingNode1.Select(b => b.ToString("X2")));
            string curRingNode1DataStr = "IP: " + curRingNode1IpStr + "\nMAC: " + curRingNode1MacStr;
            string supvPrevState = orig[75].ToString();

            // 創建DLR設定資訊所屬的物件
            EIPParameterDataSource.EipParameterItem_KeyValue ringEntryDlrInfo =
                new EIPParameterDataSource.EipParameterItem_KeyValue("DLR Network Information", EIPPara.DLR_INFO, string.Empty);
            ringEntryDlrInfo._items.Add(new EipParameterItem_KeyValue(string.Empty, EIPPara.NW_TOPO, networkTop));

            EipParameterItem_KeyValue nodeStatus = new EipParameterItem_KeyValue(string.Empty, EIPPara.NW_STATUS, ringSupv);
            // The action captures etherNetIP and runs later, when triggered. It then opens its own
            // session rather than using the one from this read.
            nodeStatus._actions.Add(new KeyValuePair<string, Func<bool>>(Language.ClearRapidFaults, () =>
            {
                return ClearRapidFaults(etherNetIP);
            }));
            ringEntryDlrInfo._items.Add(nodeStatus);
            ringEntryDlrInfo._items.Add(new EipParameterItem_KeyValue(string.Empty, EIPPara.RING_SUPV, curRingNode1DataStr));
            ringEntryDlrInfo._items.Add(new EipParameterItem_KeyValue(string.Empty, EIPPara.A_SUPV_PRE, supvPrevState));
            eipParameterGroup._items.Add(ringEntryDlrInfo);

            EIPParameterDataSource.EipParameterItem_KeyValue networkDiagnostic =
                new EIPParameterDataSource.EipParameterItem_KeyValue("DLR Network Diagnostics", EIPPara.RING_FAULT, string.Empty);

            EipParameterItem_KeyValue faultCountItem = new EipParameterItem_KeyValue(string.Empty, EIPPara.FAULT_DET, faultCount);
            // The clear action likewise opens a new session through ClearDLRCount.
            faultCountItem._actions.Add(new KeyValuePair<string, Func<bool>>(Language.Clear, () =>
            {
                return ClearDLRCount(etherNetIP);
            }));
            networkDiagnostic._items.Add(faultCountItem);
            networkDiagnostic._items.Add(new EipParameterItem_KeyValue(string.Empty, EIPPara.SUPV_STATUS, supervisor));
            networkDiagnostic._items.Add(new EipParameterItem_KeyValue(string.Empty, EIPPara.NODE_P1, prevRingNode1DataStr));
            networkDiagnostic._items.Add(new EipParameterItem_KeyValue(string.Empty, EIPPara.NODE_P2, prevRingNode2DataStr));

            eipParameterGroup._items.Add(networkDiagnostic);

            // 創建DLR設定資訊所屬的物件
            EIPParameterDataSource.EipParameterItem_KeyValue supervisorConfig =
                new EIPParameterDataSource.EipParameterItem_KeyValue("Ring Supervisor Configuration Parameters", EIPPara.PARAM, string.Empty);

            // The strings passed first to these constructors are the Ids WriteDlr looks up, so
            // renaming one breaks the write. Only these five items are created editable.
            EIPParameterDataSource.EipParameterItem_KeyValue_DropdownMenu supvrConfigParam =
                new EipParameterItem_KeyValue_DropdownMenu("Ring Supervisor", EIPPara.EN_SUP_MODE, suprvEn, readOnly: false);
            // Option keys come from the resource table. The values "0" and "1" match the raw
            // supervisor enable byte read above.
            supvrConfigParam.Options.Add(new KeyValuePair<string, string>(EipParameterValues.ResourceManager.GetString("Ring Supervisor_0"), "0"));
            supvrConfigParam.Options.Add(new KeyValuePair<string, string>(EipParameterValues.ResourceManager.GetString("Ring Supervisor_1"), "1"));
            supervisorConfig._items.Add(supvrConfigParam);
            supervisorConfig._items.Add(new EipParameterItem_KeyValue("Ring Supervisor Precedence", EIPPara.SUPV_PRE, suprvMode, readOnly: false));
            supervisorConfig._items.Add(new EipParameterItem_KeyValue("Beacon Interval (us)", EIPPara.BC_INTV, beaconInteval, readOnly: false));
            supervisorConfig._items.Add(new EipParameterItem_KeyValue("Beacon Timeout (us)", EIPPara.BC_TIMEOUT, beaconTimeout, readOnly: false));
            supervisorConfig._items.Add(new EipParameterItem_KeyValue("DLR VLAN ID", EIPPara.VALN_ID, dlrVlanId, readOnly: false));
            eipParameterGroup._items.Add(supervisorConfig);

            #endregion

            return true;
        }

        /// <summary>
        /// 寫入DLR設定
        /// </summary>
        /// <param name="eipParameterGroup">參數群組物件</param>
        /// <param name="etherNetIP">當前選中的etherNetIP</param>
        /// <returns></returns>
        private bool WriteDlr(IEipParameterGroup eipParameterGroup, EtherNetIP etherNetIP)
        {
            // Runs in its own session, separate from the one ReadDlr used. It is reached through
            // DownloadEtherNetIpParameter, which has already cleared LastErrorMessage.
            if (!FindUsableIpByPing(etherNetIP, out string ipAddress))
            {
                LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                return false;
            }

            if (!OpenCommunication(ipAddress, out var eipCommLib, out var si))
            {
                LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                return false;
            }

            int sequenceCnt = 1;

            try
            {
                // Expects the structure ReadDlr builds: a container with this Id holding the five
                // configuration items. They must all be present, because each lookup result is
                // dereferenced directly.
                var items = eipParameterGroup.Items.FirstOrDefault(x => x.Id == "Ring Supervisor Configuration Parameters") as EIPParameterDataSource.EipParameterItem_KeyValue;
                var configParams = items.Items.Cast<IEipParameterItem_KeyValue>();

                string setSupEn = configParams.FirstOrDefault(x => x.Id == "Ring Supervisor").SetValue;
                string setSupPre = configParams.FirstOrDefault(x => x.Id == "Ring Supervisor Precedence").SetValue;
                string setBcIntv = configParams.FirstOrDefault(x => x.Id == "Beacon Interval (us)").SetValue;
                string setBcTimeout = configParams.FirstOrDefault(x => x.Id == "Beacon Timeout (us)").SetValue;
                string setVlanId = configParams.FirstOrDefault(x => x.Id == "DLR VLAN ID").SetValue;

                // Packs 12 bytes in this order: enable byte, precedence byte, 32-bit beacon
                // interval, 32-bit beacon timeout and 16-bit VLAN id, in BitConverter host order.
                // For example, enable 1, precedence 0, interval 400, timeout 1960 and VLAN 0 give
                // 01 00 90 01 00 00 A8 07 00 00 00 00 on a little-endian host.
                byte[] setParam = { (byte.Parse(setSupEn)), (byte.Parse(setSupPre)) };
                byte[] setBcIntvBytes = BitConverter.GetBytes(Int32.Parse(setBcIntv));
                byte[] setBcTimeoutBytes = BitConverter.GetBytes(Int32.Parse(setBcTimeout));
                byte[] setVlanIdBytes = BitConverter.GetBytes(Int16.Parse(setVlanId));
                byte[] setTotalParam = setParam.Concat(setBcIntvBytes).Concat(setBcTimeoutBytes).Concat(setVlanIdBytes).ToArray();

                // A missing reply is the only failure checked here. The reply's contents are not
                // examined, so true means a reply arrived.
                var response = eipCommLib.SetDLRParam(si, sequenceCnt, setTotalParam);
                sequenceCnt++;

                if (response == null)
                {
                    LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                    return false;
                }
            }
            finally
            {
                CloseCommunication(eipCommLib, si);
            }
            return true;
        }
        
        /// <summary>
        /// 讀取連接埠狀態
        /// </summary>
        /// <param name="etherNetIP">當前選中的EtherNet設備</param>
        /// <param name="eipCommLib">EIP通訊類型</param>
        /// <param name="si">Session Info</param>
        /// <param name="eipParameterGroup">參數群組物件</param>
        /// <param name="seqCnt">Sequence count，每發送一次Explicit Message需+1，會echo回來確保Message配對成功</param>
        /// <returns></returns>
        private bool ReadPortStatus(EtherNetIP etherNetIP, EipCommunication eipCommLib, EIP.SessionInfo si, EIPParameterDataSource.EipParameterGroup eipParameterGroup, ref int seqCnt)
        {
            #region Get port information

            // Queries each Ethernet link instance listed in the EDS. Instances are numbered from 1
            // on the wire while the loop index starts at 0, and each port costs two requests, so
            // two ports use four sequence numbers.
            for (int it = 0; it < etherNetIP.EdsInfo.EthernetLinkClass.MaxInst; it++)
            {
                string getSpeed;
                // Get interface speed
                var response = eipCommLib.GetInterfaceSpeed(si, seqCnt, it + 1);
                seqCnt = seqCnt + 1;
                if (response == null)
                {
                    LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                    return false;
                }

                byte[] orig = response.EncapsData;
                if (orig == null)
                {
                    LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                    return false;
                }

                // The reply is accepted only with service bytes 0x8e and 0x00 at offsets 22 and 23
                // and a zero status at 24 and 25. The flag reply below is checked the same way.
                if (orig[22] != 0x8e || orig[23] != 0x00)
                {
                    LastErrorMessage.Add((Level.Error, "Fail get interface speed service."));
                    return false;
                }

                if (orig[24] != 0x00 || orig[25] != 0x00)
                {
                    LastErrorMessage.Add((Level.Error, "Failed to get interface speed status."));
                    return false;
                }

                // The speed is a 32-bit value at offset 26 shown in Mbps, so 100 becomes "100
                // Mbps".
                int speed = BitConverter.ToInt32(orig, 26);
                getSpeed = speed.ToString() + " Mbps";

                // Get interface flag
                response = eipCommLib.GetInterfaceFlag(si, seqCnt, it + 1);
                seqCnt = seqCnt + 1;
                if (response == null)
                {
                    LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                    return false;
                }

                orig = response.EncapsData;
                if (orig == null)
                {
                    LastErrorMessage.Add((Level.Error, "Failed to get interface flag data."));
                    return false;
                }

                if (orig[22] != 0x8e || orig[23] != 0x00)
                {
                    LastErrorMessage.Add((Level.Error, "Failed to get interface flag service."));
                    return false;
                }

                if (orig[24] != 0x00 || orig[25] != 0x00)
                {
                    LastErrorMessage.Add((Level.Error, "Failed to get interface flag status."));
                    return false;
                }

                // Bit 0 of the flag byte is the link status. A down link shows "-" for duplex,
                // negotiation, hardware fault and speed, replacing the speed already read.
                int linkStatus = orig[26].GetBitFromByte(0);
                string getLinkStatus = ReferToEipParameterValues("Link Status", linkStatus.ToString());
                string getHalfOrFullDuplex;
                string getNegotiationStatus;
                string getHardwareFault;

                if (linkStatus == 0)
                {
                    getHalfOrFullDuplex = "-";
                    getNegotiationStatus = "-";
                    getHardwareFault = "-";
                    getSpeed = "-";
                }
                else
                {
                    // For a live link, bit 1 gives duplex, the bit range starting at 2 the
                    // negotiation status, and bit 6 the hardware fault. Each is turned into
                    // display text by ReferToEipParameterValues.
                    getHalfOrFullDuplex = ReferToEipParameterValues("Half/Full Duplex", orig[26].GetBitFromByte(1).ToString());
                    getNegotiationStatus = ReferToEipParameterValues("Negotiation Status", orig[26].GetBitFromByteRange(2, 3).ToString());
                    getHardwareFault = ReferToEipParameterValues("Hardware Fault", orig[26].GetBitFromByte(6).ToString());
                }

                // The Id uses the zero-based index and the label the one-based port number, so the
                // first port is "PortStatus_0" labelled "1".
                eipParameterGroup._items.Add(new EipParameterItem_PortStatus("PortStatus_" + it.ToString(), (it + 1).ToString(), getLinkStatus, getSpeed, getHalfOrFullDuplex, getNegotiationStatus, getHardwareFault));
            }

            #endregion

            return true;
        }
        
        /// <summary>
        /// 讀取IP設定
        /// </summary>
        /// <param name="etherNetIP">當前選中的etherNetIP</param>
        /// <param name="eipCommLib">EIP通訊類型</param>
        /// <param name="si">Session Info</param>
        /// <param name="eipParameterGroup">參數群組物件</param>
        /// <param name="seqCnt">Sequence count，每發送一次Explicit Message需+1，會echo回來確保Message配對成功</param>
        /// <returns></returns>
        private bool ReadIpSetting(EtherNetIP etherNetIP, EipCommunication eipCommLib, EIP.SessionInfo si, EIPParameterDataSource.EipParameterGroup eipParameterGroup, ref int seqCnt)
        {
            #region Get port information

            // Builds one entry per TCP/IP interface instance in the EDS. Each entry takes three
            // requests: IP mode, interface configuration and host name.
            for (int it = 0; it < etherNetIP.EdsInfo.TcpIpInterfaceClass.MaxInst; it++)
            {
                string getIpCfgMode; // Ipc implementation
                string getIp; // Ip Address
                string getSubnet; // Subnet Mask
                string getGate; // Gateway Address
                string getHostName; // Host name

                // Get ip status
                var response = eipCommLib.GetIPMode(si, seqCnt, it + 1);
                seqCnt = seqCnt + 1;
                if (response == null)
                {
                    LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                    return false;
                }

                byte[] orig = response.EncapsData;
                if (orig == null)
                {
                    LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                    return false;
                }

                if (orig[22] != 0x8e || orig[23] != 0x00)
                {
                    LastErrorMessage.Add((Level.Error, "Failed to Get IP status service"));
                    return false;
                }

                if (orig[24] != 0x00 || orig[25] != 0x00)
                {
                    LastErrorMessage.Add((Level.Error, "Failed to Get IP status status"));
                    return false;
                }

                // The configuration mode is a 16-bit value at offset 26. It is kept as a number so
                // it matches the dropdown option values 0, 1 and 2 below.
                getIpCfgMode = BitConverter.ToInt16(orig, 26).ToString();

                // Get ip settings
                response = eipCommLib.GetInterfaceConfig(si, seqCnt, it + 1);
                seqCnt = seqCnt + 1;
                if (response == null)
                {
                    LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                    return false;
                }

                orig = response.EncapsData;
                if (orig == null)
                {
                    LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                    return false;
                }

                if (orig[22] != 0x8e || orig[23] != 0x00)
                {
                    LastErrorMessage.Add((Level.Error, "Failed to get interface config service"));
                    return false;
                }

                if (orig[24] != 0x00 || orig[25] != 0x00)
                {
                    LastErrorMessage.Add((Level.Error, "Failed to get interface config status"));
                    return false;
                }

                // IP address, subnet mask and gateway are consecutive 4-byte fields at offsets 26,
                // 30 and 34.
                getIp = orig.Skip(26).Take(4).ToArray().IpAddressByteToString();
                getSubnet = orig.Skip(30).Take(4).ToArray().IpAddressByteToString();
                getGate = orig.Skip(34).Take(4).ToArray().IpAddressByteToString();

                // Get host name
                response = eipCommLib.GetHostName(si, seqCnt, it + 1);
                seqCnt = seqCnt + 1;
                if (response == null)
                {
                    LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                    return false;
                }

                orig = response.EncapsData;
                if (orig == null)
                {
                    LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                    return false;
                }

                if (orig[22] != 0x8e || orig[23] != 0x00)
                {
                    LastErrorMessage.Add((Level.Error, "Failed to get host name service"));
                    return false;
                }

                if (orig[24] != 0x00 || orig[25] != 0x00)
                {
                    LastErrorMessage.Add((Level.Error, "Failed to get host name status"));
                    return false;
                }

                getHostName = string.Empty;
                // The host name is a 16-bit length at offset 26 followed by that many bytes from
                // 28. A length over 32 fails the read, and zero gives an empty name.
                int nameLength = BitConverter.ToInt16(orig, 26);
                if (nameLength > 32)
                {
                    LastErrorMessage.Add((Level.Error, "Host name length is greater than 32 char."));
                    return false;
                }

                getHostName = Encoding.Default.GetString(orig, 28, nameLength);

                // Add parameter display
                EipParameterItem_KeyValue_DropdownMenu parameterItem = new EipParameterItem_KeyValue_DropdownMenu("IP Configured", EIPPara.IPCONFIG, getIpCfgMode, readOnly: false);
                parameterItem.Options.Add(new KeyValuePair<string, string>(EipParameterValues.ResourceManager.GetString("IP Configured_0"), "0"));
                parameterItem.Options.Add(new KeyValuePair<string, string>(EipParameterValues.ResourceManager.GetString("IP Configured_1"), "1"));
                parameterItem.Options.Add(new KeyValuePair<string, string>(EipParameterValues.ResourceManager.GetString("IP Configured_2"), "2"));

                // The container Id uses the zero-based index, such as "Port0", while the label
                // shows the one-based port number.
                EIPParameterDataSource.EipParameterItem_KeyValue eipParameterItemKeyValue = new EIPParameterDataSource.EipParameterItem_KeyValue(
                                                                         string.Format("Port{0}", it),
                                                                         string.Format("{0} {1}", EIPPara.PORT, it + 1),
                                                                         string.Empty);

                eipParameterItemKeyValue._items.Add(parameterItem);
                eipParameterItemKeyValue._items.Add(new EipParameterItem_KeyValue_IpAddress("IP Address", EIPPara.IPADDR, getIp));
                eipParameterItemKeyValue._items.Add(new EipParameterItem_KeyValue_IpAddress("Subnet Mask", EIPPara.SUBMASK, getSubnet));
                eipParameterItemKeyValue._items.Add(new EipParameterItem_KeyValue_IpAddress("Gateway Address", EIPPara.GADDR, getGate));
                eipParameterItemKeyValue._items.Add(new EipParameterItem_KeyValue("Host Name", EIPPara.HOSTNAME, getHostName, readOnly: false));
                eipParameterGroup._items.Add(eipParameterItemKeyValue);
            }

            #endregion
            return true;
        }

        /// <summary>
        /// 寫入IP設備
        /// </summary>
        /// <param name="eipParameterGroup">IP輸入</param>
        /// <param name="etherNetIP">使用的Eip Port</param>
        /// <returns>是否成功</returns>
        private bool WriteIpSetting(IEipParameterGroup eipParameterGroup, EtherNetIP etherNetIP)
        {
            // All ports are written through the single address found here. It changes only when a
            // port's new address stays in the same subnet, as handled at the end of the loop.
            if (!FindUsableIpByPing(etherNetIP, out string ipAddress))
            {
                LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                return false;
            }

            int sequenceCnt = 1;
            // Group items are taken by position, so eipParameterGroup.Items must hold one
            // container per port, in PortList order, as ReadIpSetting builds them.
            for (int i = 0; i < etherNetIP.PortList.Count(); i++)
            {
                // Set ip,          Session, itf,   protocol,    ip,   subnet,  gateway
                // Set ip setting,  am,      itf,   pro,         [c1],  [sub], [gw]
                // Set host name,   am,      itf,   pro,         [c1],  [sub], [gw]
                var configParams = (eipParameterGroup.Items[i] as EIPParameterDataSource.EipParameterItem_KeyValue).Items.Cast<IEipParameterItem_KeyValue>();
                string protocol = configParams.FirstOrDefault(x => x.Id == "IP Configured").SetValue;
                string setIpAddress = configParams.FirstOrDefault(x => x.Id == "IP Address").SetValue;
                string setSubnetMask = configParams.FirstOrDefault(x => x.Id == "Subnet Mask").SetValue;
                string setGateWayAddress = configParams.FirstOrDefault(x => x.Id == "Gateway Address").SetValue;
                string setHostName = configParams.FirstOrDefault(x => x.Id == "Host Name").SetValue;

                // The mode is sent as a 32-bit integer in host byte order.
                byte[] protocalBytes = BitConverter.GetBytes(Int32.Parse(protocol));

                // A new session is opened for each port and closed in the finally below, so a
                // changed address is used when the next port's session opens.
                if (!OpenCommunication(ipAddress, out var eipCommLib, out var si))
                {
                    LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                    return false;
                }

                try
                {
                    // The host name is sent as a 16-bit length followed by the text bytes, padded
                    // with one zero byte to an even length. The length keeps the unpadded count,
                    // so "ABC" becomes 03 00 41 42 43 00 on a little-endian host.
                    byte[] hostNameBytes = Encoding.Default.GetBytes(setHostName);
                    byte[] hostNameSize = BitConverter.GetBytes((short)hostNameBytes.Length);
                    if (hostNameBytes.Length % 2 != 0)
                    {
                        var zeroBytes = new byte[] { 0 };
                        hostNameBytes = hostNameBytes.Concat(zeroBytes).ToArray();
                    }

                    byte[] hostNameBytesTotal = hostNameSize.Concat(hostNameBytes).ToArray();
                    // Writes go in order: host name, IP mode, then interface configuration, so any
                    // address change comes last. A missing reply stops the whole method, leaving
                    // earlier ports and steps already applied.
                    var response = eipCommLib.SetHostName(si, sequenceCnt, i + 1, hostNameBytesTotal);
                    sequenceCnt++;
                    if (response == null)
                    {
                        LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                        return false;
                    }

                    response = eipCommLib.SetIPMode(si, sequenceCnt, i + 1, protocalBytes);
                    sequenceCnt++;
                    if (response == null)
                    {
                        LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                        return false;
                    }

                    // A 22-byte zeroed block holds the IP at bytes 0 to 3, the mask at 4 to 7 and
                    // the gateway at 8 to 11. The remaining bytes are sent as zero.
                    byte[] ipCfgBytes = new byte[22];
                    Array.Clear(ipCfgBytes, 0, ipCfgBytes.Length);
                    setIpAddress.IpStringToByteArray(ipCfgBytes, 0);
                    setSubnetMask.IpStringToByteArray(ipCfgBytes, 4); // 4 ~ 7
                    setGateWayAddress.IpStringToByteArray(ipCfgBytes, 8); // 8 ~ 11

                    response = eipCommLib.SetInterfaceConfig(si, sequenceCnt, i + 1, ipCfgBytes);
                    sequenceCnt++;
                    if (response == null)
                    {
                        LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                        return false;
                    }

                    // The last two reply bytes decide what follows. If the last is zero and the
                    // one before it is nonzero, continue skips the address update, and the finally
                    // still closes the session. If both are zero, the local address may be
                    // updated.
                    if (response.EncapsData[response.EncapsData.Length - 1] == 0)
                    {
                        byte errCode = response.EncapsData[response.EncapsData.Length - 2];
                        if (errCode != 0)
                        {
                            continue;
                        }

                        // If the new address is in the same subnet as the current one under the
                        // new mask, later ports are reached at the new address. PortList also
                        // stores it as the port's numeric address.
                        if (DataConvert.GetSubnetString(setIpAddress, setSubnetMask) ==
                            DataConvert.GetSubnetString(ipAddress, setSubnetMask))
                        {
                            ipAddress = setIpAddress;
                            etherNetIP.PortList.ElementAt(i).IpAddress = ipAddress.IpAddressStringToUint();
                        }
                    }
                }
                finally
                {
                    CloseCommunication(eipCommLib, si);
                }
            }

            return true;
        }
        
        /// <summary>
        /// 取得設定參數
        /// </summary>
        /// <param name="etherNetIP">eripEtherNetIP 物件</param>
        /// <param name="eipCommLib">EIP通訊類型</param>
        /// <param name="si">Session Info</param>
        /// <param name="eipParameterGroup">參數群組物件</param>
        /// <param name="seqCnt">Sequence count，每發送一次Explicit Message需+1，會echo回來確保Message配對成功</param>
        /// <returns></returns>
        private bool ReadModuleStatus(EtherNetIP etherNetIP, EipCommunication eipCommLib, EIP.SessionInfo si, EipParameterGroup eipParameterGroup, ref int seqCnt)
        {
            #region Get module information

            // Reads the identity object once and builds two display groups, identification and
            // status. It also reports whether the device matches the EDS held in etherNetIP.
            var response = eipCommLib.GetIdentityObject(si, seqCnt);
            seqCnt = seqCnt + 1;

            if (response == null)
            {
                LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                return false;
            }

            byte[] orig = response.EncapsData;
            if (orig == null)
            {
                LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                return false;
            }


            // After the first 22 bytes are dropped, indexes 0 and 1 must be 0x81 and 0x00, and
            // indexes 2 and 3 must hold a zero status.
            orig = orig.Skip(22).ToArray();
            if (orig[0] != 0x81 || orig[1] != 0x00)
            {
                LastErrorMessage.Add((Level.Error, "Service code isn't 0x8100"));
                return false;
            }
            if (orig[2] != 0x00 || orig[3] != 0x00)
            {
                // A nonzero status is translated through ReadStatus into a name and description
                // for the error entry.
                EipErrorInfo errInfo = EipCommunication.ReadStatus(BitConverter.ToUInt16(orig, 2));
                LastErrorMessage.Add((Level.Error, errInfo.Name + " | " + errInfo.Description));
                return false;
            }

            // The vendor number is padded to four decimal digits for the vendor-name lookup.
            // Vendor 1 looks up "0001", and that text is shown when no name exists.
            string vendor = BitConverter.ToInt16(orig, 4).ToString().PadLeft(4, '0');
            string vendorName = EipVendorNames.ResourceManager.GetString(vendor) ?? vendor;
            int vendorNum = BitConverter.ToInt16(orig, 4);
            // The product type key uses the hex form with at least two digits, so 12 gives
            // "Product Type_0x0C".
            string productType = ReferToEipParameterValues("Product Type", "0x" + BitConverter.ToInt16(orig, 6).ToString("X2"));
            int productNum = BitConverter.ToInt16(orig, 6);
            string productName;
            // Revision is the major and minor bytes joined by a dot, so 3 and 10 give "3.10".
            string revision = orig[10].ToString() + "." + orig[11].ToString();
            string owned = ReferToEipParameterValues("Owned", orig[12].GetBitFromByte(0).ToString());
            string configured = ReferToEipParameterValues("Configured", orig[12].GetBitFromByte(2).ToString());
            // The status bits come from the 16-bit identity status word in orig[12] and orig[13]:
            // bit 0 owned, bit 2 configured, bits 4 to 7 internal state, and bits 8 to 11 faults,
            // which are bits 0 to 3 of orig[13].
            string internalState = ReferToEipParameterValues("Internal State", orig[12].GetBitFromByteRange(4, 4).ToString());
            // Both fault fields are formatted by IntToBinString(2) before their lookup keys are
            // built.
            string minorFault = ReferToEipParameterValues("Minor Fault", orig[13].GetBitFromByteRange(0, 2).IntToBinString(2));
            string majorFault = ReferToEipParameterValues("Major Fault", orig[13].GetBitFromByteRange(2, 2).IntToBinString(2)); // Major faults (2 bits)
            // A reply shorter than the stated name length yields only the bytes present, as in
            // CheckDevice.
            int productNameLength = orig[18]; // Product name (1 to 32 SHORT_STRING)
            if (productNameLength > 32)
            {
                LastErrorMessage.Add((Level.Error, "The length of product's name is greater than 32 characters."));
                return false;
            }

            productName = string.Empty;
            if (productNameLength > 0)
            {
                if (orig.Length >= 19 + productNameLength)
                {
                    //product name use byte 19 to product name size
                    productName = Encoding.Default.GetString(orig, 19, productNameLength);
                }
                else
                {
                    productName = Encoding.Default.GetString(orig, 19, orig.Length - 19);
                }
            }

            string moduleIdentify = string.Empty;
            // The module counts as matched only when vendor code, product type, product name and
            // the major.minor revision from the EDS all equal the values read. Any single
            // difference gives the non-matched text.
            string curFwVer = etherNetIP.EdsInfo.Device.MajRev.ToString() + "." + etherNetIP.EdsInfo.Device.MinRev.ToString();
            if (etherNetIP.EdsInfo.Device.VendCode.Equals(vendorNum) &&
                etherNetIP.EdsInfo.Device.ProdType.Equals(productNum) &&
                etherNetIP.EdsInfo.Device.ProdName.Equals(productName) &&
                curFwVer.Equals(revision))
            {
                moduleIdentify = EIPPara.MATCHED;
            }
            else
            {
                moduleIdentify = EIPPara.NONMACHED;
            }

            var identification = new EIPParameterDataSource.EipParameterItem_KeyValue(string.Empty, EIPPara.INDENTI, string.Empty);
            identification._items.Add(new EIPParameterDataSource.EipParameterItem_KeyValue(string.Empty, EIPPara.PROD_VENDOR, vendorName));
            identification._items.Add(new EIPParameterDataSource.EipParameterItem_KeyValue(string.Empty, EIPPara.PROD_TYPE, productType));
            identification._items.Add(new EIPParameterDataSource.EipParameterItem_KeyValue(string.Empty, EIPPara.PROD_NAME, productName));
            identification._items.Add(new EIPParameterDataSource.EipParameterItem_KeyValue(string.Empty, EIPPara.REVISION, revision));
            eipParameterGroup._items.Add(identification);

            var status = new EIPParameterDataSource.EipParameterItem_KeyValue(string.Empty, EIPPara.STATUS, string.Empty);
            status._items.Add(new EIPParameterDataSource.EipParameterItem_KeyValue(string.Empty, EIPPara.MAJFAULT, majorFault));
            status._items.Add(new EIPParameterDataSource.EipParameterItem_KeyValue(string.Empty, EIPPara.MINFAULT, minorFault));
            status._items.Add(new EIPParameterDataSource.EipParameterItem_KeyValue(string.Empty, EIPPara.INTERSTATE, internalState));
            status._items.Add(new EIPParameterDataSource.EipParameterItem_KeyValue(string.Empty, EIPPara.CONFIGURED, configured));
            status._items.Add(new EIPParameterDataSource.EipParameterItem_KeyValue(string.Empty, EIPPara.OWNED, owned));
            status._items.Add(new EIPParameterDataSource.EipParameterItem_KeyValue(string.Empty, EIPPara.MOD_IDENT, moduleIdentify));
            eipParameterGroup._items.Add(status);

            #endregion


            return true;
        }

        #endregion

        /// <summary>
        /// 通訊失敗並取消任務
        /// </summary>
        /// <param name="message">log訊息</param>
        /// <returns></returns>
        private bool CommunicationFailedOrCancelled(string message)
        {
            // Lets callers record an error and return false in one statement. It closes nothing
            // and leaves IsKeepCommunication unchanged.
            LastErrorMessage.Add((Level.Error, message));
            return false;
        }

        /// <summary>
        /// 用EtherNetIp多個Port其中一個PingIp
        /// </summary>
        /// <param name="etherNetIP">EtherNetIp Port</param>
        /// <param name="ipAddr">IP位置</param>
        /// <returns>是否有Ping通</returns>
        private bool FindUsableIpByPing(EtherNetIP etherNetIP, out string ipAddr)
        {
            var ports = etherNetIP.PortList;
            // Tries ports in list order and stops at the first that answers the ping, which uses a
            // timeout argument of 1000. ipAddr is empty when no port answers or the list is empty.
            for (int i = 0; i < ports.Count(); i++)
            {
                // Port addresses are stored as numbers and converted to text for the ping and the
                // session.
                string port = ports.ElementAt(i).IpAddress.ToIpAddressString();
                if (EipCommunication.EIPPing(port, 1000))
                {
                    ipAddr = port;
                    return true;
                }
            }

            ipAddr = string.Empty;
            return false;
        }
        
        /// <summary>
        /// 取得因語系而強制改變的鍵值內容
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private string ReferToEipParameterValues(string section, string key)
        {
            string value = string.Empty;
            try
            {
                // Looks up "section_key" in the resource table, so ("Link Status", "1") reads
                // "Link Status_1". A missing entry or any lookup exception returns the key itself.
                value = EipParameterValues.ResourceManager.GetString(section + "_" + key);
                if (value == null)
                    value = key;
            }
            catch (Exception)
            {
                value = key;
            }

            return value;
        }
        
        /// <summary>
        /// 開啟通訊 RegisterSession + ForwardOpen
        /// </summary>
        /// <param name="ipAddress">ip位置</param>
        /// <param name="eipCommLib">回傳開啟通訊後物件</param>
        /// <param name="si">回傳 Session 訊息物件</param>
        /// <returns>是否成功</returns>
        private bool OpenCommunication(string ipAddress,out EipCommunication eipCommLib, out EIP.SessionInfo si)
        {
            // Creates a new library object and session on every call, so sessions are never shared
            // between calls.
            si = new EIP.SessionInfo();
            eipCommLib = new EipCommunication();

            // Registration must succeed before ForwardOpen uses the session filled in by ref.
            // Either failure adds a timeout entry and returns false.
            if (!eipCommLib.RegisterSession(ref si, ipAddress))
            {
                LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                return false;
            }

            if (!eipCommLib.ForwardOpen(ref si, 0))
            {
                LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                return false;
            }

            return true;
        }

        /// <summary>
        /// 關閉通訊 ForwardClose + UnregisterSession
        /// </summary>
        /// <param name="eipCommLib">通訊物件</param>
        /// <param name="si">Session 訊息物件</param>
        private void CloseCommunication(EipCommunication eipCommLib, EIP.SessionInfo si)
        {
            // Undoes OpenCommunication in reverse order: ForwardClose first, then
            // UnregisterSession.
            eipCommLib.ForwardClose(ref si);
            eipCommLib.UnregisterSession(ref si);
        }

        /// <summary>
        /// 清除網路錯誤訊息
        /// </summary>
        /// <returns></returns>
        private bool ClearRapidFaults(EtherNetIP etherNetIP)
        {
            // Runs from the action ReadDlr attaches. It finds a reachable port and opens its own
            // session.
            if (!FindUsableIpByPing(etherNetIP, out string ipAddress))
            {
                LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                return false;
            }

            EipCommunication eipCommLib;
            EIP.SessionInfo si;
            OpenCommunication(ipAddress, out eipCommLib, out si);

            int sequenceCnt = 1;

            try
            {
                // A missing reply is the only failure checked. The finally closes the session
                // either way.
                var response = eipCommLib.ClearDLRRapidFault(si, sequenceCnt);
                sequenceCnt++;

                if (response == null)
                {
                    LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                    return false;
                }
            }
            finally
            {
                CloseCommunication(eipCommLib, si);
            }

            return true;
        }

        /// <summary>
        /// 清除錯誤次數
        /// </summary>
        /// <returns></returns>
        private bool ClearDLRCount(EtherNetIP etherNetIP)
        {
            // Same flow as ClearRapidFaults, but sends the DLR fault-count clear request.
            if (!FindUsableIpByPing(etherNetIP, out string ipAddress))
            {
                LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                return false;
            }

            EipCommunication eipCommLib;
            EIP.SessionInfo si;
            OpenCommunication(ipAddress, out eipCommLib, out si);

            int sequenceCnt = 1;

            try
            {
                var response = eipCommLib.ClearDLRCount(si, sequenceCnt);
                sequenceCnt++;

                if (response == null)
                {
                    LastErrorMessage.Add((Level.Error, Language.TIMEOUT));
                    return false;
                }
            }
            finally
            {
                CloseCommunication(eipCommLib, si);
            }

            return true;
        }

        public enum ModuleType
        {
            As300,
            As200,
            As100,
            As524cVariant,
        }
    }
}
