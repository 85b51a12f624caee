/*
 * Finds devices on the network with a QIP broadcast and builds one ScanInfo per device. Scan sends
 * one broadcast request over the shared Communication and parses each reply's tag-length-value
 * objects with ParseObjectDataList. It reads the product code and MAC from objects 0 and 8, then
 * opens a separate Modbus TCP connection to the replying address to ask for more details through
 * SendQip2BCommand or SendQip2BCommandWithForward. Replies are handled in parallel and merged,
 * keyed by MAC, into one list under a lock. Both send helpers leave their parsed reply in the
 * factory's ResponseBlock, which the caller reads next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Communication.Protocol.QIP;
using PelreLin.DranoVel.Communication.Protocol;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Language;

namespace SolsaVel.Communication.Qip
{
    public class Qip
    {
        /// <summary>
        /// Scan sets function parameters and slave ID on this connection's packet factory before
        /// each Pack, and opens the connection only if it is not already connected.
        /// </summary>
        private Common.Communication.Communication _communication;

        public Qip(IConnector connector)
        {
            _communication = new Common.Communication.Communication(connector);
        }

        public IEnumerable<ScanInfo> Scan()
        {
            // Parallel.ForEach handles replies concurrently, so every read or write of scanInfos,
            // and each reply's Unpack on the shared packet factory with the read of its result,
            // takes this lock.
            object lockObject = new object();
            List<ScanInfo> scanInfos = new List<ScanInfo>();

            try
            {
                if (!_communication.IsConnected())
                    _communication.Open();

                int scan = 0;
                // The forwarded follow-up query uses this same pair 3 and 129, so the broadcast
                // and the follow-up read the same object list, with the product code at index 0
                // and the MAC at index 8.
                _communication.QipPacketFactory.Set2BFuncParams(3, 129);
                do
                {
                    _communication.QipPacketFactory.SetSlaveID(0);
                    _communication.Send(_communication.QipPacketFactory.Pack(null, 0, true));

                    // Each reply is paired with the address it came from; that address becomes the
                    // IP in NetworkInfo and the target of the follow-up connection.
                    List<(string sourceAddress, byte[] PacketBytes)> receiveDataList = _communication.ReceiveAllBroadcastWithSourceAddress();

                    Parallel.ForEach(receiveDataList, (data) =>
                    {
                        #region ScanInfo

                        List<(byte tag, byte length, byte[] value)> objectMessages;
                        lock (lockObject)
                        {
                            // A reply that fails to unpack is logged and skipped without producing
                            // an entry.
                            if (!_communication.QipPacketFactory.Unpack(data.PacketBytes, true))
                            {
                                Log.Write(Level.Warning, _communication.QipPacketFactory.GetLastError());
                                return;
                            }

                            objectMessages = ParseObjectDataList(_communication.QipPacketFactory.ResponseBlock.Data);
                        }

                        // With fewer than nine objects there is no index 8 to hold the MAC, so the
                        // reply is dropped.
                        if (objectMessages.Count < 9)
                            return;


                        // The same array is read again after a successful Decrypt, and its last
                        // two bytes are cut off before the hex-then-ASCII conversion, so a value
                        // of n bytes yields text from n-2 bytes.
                        if (!QipKey.Decrypt(objectMessages[0].value, objectMessages[0].value.Length))
                            return;

                        string prodCode = objectMessages[0].value.Take(objectMessages[0].value.Length - 2).ToArray().ByteArrayToHexString().ConvertHexStringToAsciiString();

                        if (!QipKey.Decrypt(objectMessages[8].value, objectMessages[8].value.Length))
                            return;

                        string macAddress = objectMessages[8].value.Take(objectMessages[8].value.Length - 2).ToArray().ByteArrayToHexString().ConvertHexStringToAsciiString();

                        // The MAC is the key used to merge and deduplicate entries, so replies
                        // whose MAC fails validation are dropped.
                        if (!macAddress.IsValidMacAddress())
                            return;


                        //掃描功能採用QIP協定之broadcast去進行搜尋，所以回傳Data中應不含IP資訊
                        ScanInfo comm = new ScanInfo();

                        try
                        {
                            // If the product code maps to no known machine code, the lookup throws
                            // and the name becomes Unknown(code); the direct follow-up query
                            // checks for exactly this text to decide whether to replace it.
                            comm.DeviceName = prodCode.GetEnumValueFromProductCode<ModuleMachineCode>().GetDisplayName();
                        }
                        catch
                        {
                            comm.DeviceName = "Unknown(" + prodCode + ")";
                        }
                        
                        comm.ProductCode = prodCode;
                        comm.NetworkInfo.Add((data.sourceAddress.ToString(), macAddress, comm.ProductCode));
                        comm.UniqueKey = macAddress;

                        // Two or more replies from one source address mark the entry with an IP
                        // conflict comment, which makes HasError true and skips the follow-up
                        // query below.
                        if (receiveDataList.Count(x => x.sourceAddress == data.sourceAddress) > 1)
                            comm.Comment = Message.IpConflict;

                        lock (lockObject)
                        {
                            // This check avoids opening a follow-up connection for a MAC that is
                            // already listed; the return is outside the try, so the merge in the
                            // finally does not run either.
                            if (scanInfos.Any(x=>x.NetworkInfo.Any(y=>y.macAddress == macAddress)))
                            {
                                return;
                            }
                        }
                        
                        // Any return inside this try still runs the finally, so a failed follow-up
                        // query keeps the entry built from the broadcast reply.
                        try
                        {
                            //廣播回應未帶之訊息可利用指令去詢問
                            //(printinfo要重discard後新增一個新的socket才能使用)
                            //未帶資訊為：1、Dispaly Name 2. Description
                            if (!comm.HasError)
                            {
                                // Each reply gets its own connection to port 502 at its source
                                // address, so threads do not share this connection's packet
                                // factory.
                                Common.Communication.Communication c = new Common.Communication.Communication(ModbusMaster.GetModbusTCP(0, data.sourceAddress, 502, 1000, 0));
                                // For these three product codes the query is wrapped in a forward
                                // packet, and the product code and MAC are read again from the
                                // inner reply; other codes get a direct query for name and
                                // description.
                                if (prodCode == "0001000002000107"|| prodCode == "0001000000005881" || prodCode == "0001000000005882")
                                {
                                    if (!SendQip2BCommandWithForward(c, 3, 129))
                                    {
                                        return;
                                    }
                                        
                                    // When the forward helper returns true, ResponseBlock holds
                                    // the inner reply, so the same count and index rules as for
                                    // the broadcast apply here.
                                    objectMessages = ParseObjectDataList(c.QipPacketFactory.ResponseBlock.Data);

                                    if (objectMessages.Count < 9)
                                        return;

                                    if (!QipKey.Decrypt(objectMessages[0].value, objectMessages[0].value.Length))
                                        return;

                                    prodCode = StringExtension.ConvertHexStringToAsciiString(ByteExtension.ByteArrayToHexString(objectMessages[0].value.Take(objectMessages[0].value.Length - 2).ToArray()));

                                    if (!QipKey.Decrypt(objectMessages[8].value, objectMessages[8].value.Length))
                                        return;

                                    try
                                    {
                                        comm.DeviceName = prodCode.GetEnumValueFromProductCode<ModuleMachineCode>().GetDisplayName();
                                    }
                                    catch
                                    {
                                        comm.DeviceName = "Unknown(" + prodCode + ")";
                                    }
                                    
                                    comm.ProductCode = prodCode;
                                    string dataMac = StringExtension.ConvertHexStringToAsciiString(ByteExtension.ByteArrayToHexString(objectMessages[8].value.Take(objectMessages[8].value.Length - 2).ToArray()));

                                    // The inner MAC replaces UniqueKey only if it is valid and not
                                    // all zeros, so NetworkInfo keeps the broadcast MAC while
                                    // UniqueKey may differ; entries merge on this key in the
                                    // finally.
                                    if (dataMac.IsValidMacAddress() && dataMac != "00:00:00:00:00:00")
                                        comm.UniqueKey = dataMac;
                                }

                                else
                                {
                                    //DeviceName
                                    if (!SendQip2BCommand(c, 2, 5))
                                    {
                                        return;
                                    }
                                       
                                    // Object 0 of this reply is read as the device name and object
                                    // 1 as the description.
                                    objectMessages = ParseObjectDataList(c.QipPacketFactory.ResponseBlock.Data);

                                    // The reply's name replaces only a name that the enum lookup
                                    // could not resolve.
                                    if (comm.DeviceName == "Unknown(" + prodCode + ")")
                                    {
                                        comm.DeviceName = StringExtension.ConvertHexStringToAsciiString(ByteExtension.ByteArrayToHexString(objectMessages[0].value));
                                    }

                                    //Description
                                    comm.Description = StringExtension.ConvertHexStringToAsciiString(ByteExtension.ByteArrayToHexString(objectMessages[1].value));
                                }
                                c.Close();
                            }
                        }
                        finally
                        {
                            #endregion

                            lock (lockObject)
                            {
                                // The MAC is checked again because another thread may have added
                                // it since the earlier check.
                                if (!scanInfos.Any(x => x.NetworkInfo.Any(y => y.macAddress == macAddress)))
                                {
                                    // A new UniqueKey adds the entry. An existing one instead gets
                                    // this reply's single NetworkInfo tuple appended and, if it is
                                    // not blank, its Description, so a device reached through
                                    // several addresses ends up as one entry with several tuples.
                                    if (!scanInfos.Any(x => x.UniqueKey == comm.UniqueKey))
                                    {
                                        scanInfos.Add(comm);
                                    }
                                    else
                                    {
                                        if (scanInfos.FirstOrDefault(x => x.UniqueKey == comm.UniqueKey) is ScanInfo scanInfo)
                                        {
                                            if (!string.IsNullOrWhiteSpace(comm.Description))
                                            {
                                                scanInfo.Description = comm.Description;
                                            }

                                            scanInfo.NetworkInfo.Add(comm.NetworkInfo[0]);
                                        }
                                    }
                                }
                            }
                        }

                    });

                    // scan starts at 0, so after this decrement the loop condition fails and the
                    // broadcast is sent once.
                    scan--;

                } while (scan > 0);

                _communication.Close();
            }
            catch (Exception ex)
            {
                // Any exception, including one from Open, is logged, and the entries gathered so
                // far are still returned.
                Log.Write(Level.Error, ex.Message);
            }

            return scanInfos;
        }

        /// <summary>
        /// Sets the function parameters, opens the connection if needed, then sends one request and
        /// waits for its reply; on true the parsed reply is in the factory's ResponseBlock. It
        /// returns false if opening fails, and also if unpacking fails, in which case the factory's
        /// last error is logged.
        /// </summary>
        private bool SendQip2BCommand(Common.Communication.Communication communication, int deviceIDCode, int objectID)
        {
            communication.QipPacketFactory.Set2BFuncParams(deviceIDCode, objectID);
            try
            {
                if (!communication.IsConnected())
                    communication.Open();
            }
            catch (Exception)
            {
                return false;
            }

            byte[] temp = communication.SendAndReceive(communication.QipPacketFactory.Pack(null, 0, true));
            if (!communication.QipPacketFactory.Unpack(temp, true))
            {
                Log.Write(Level.Warning, communication.QipPacketFactory.GetLastError());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends the 2B request inside a forward packet and returns true only if both the outer and
        /// the inner reply unpack.
        /// </summary>
        private bool SendQip2BCommandWithForward(Common.Communication.Communication communication, int deviceIDCode, int objectID)
        {
            communication.QipPacketFactory.Set2BFuncParams(deviceIDCode, objectID);
            try
            {
                if (!communication.IsConnected())
                    communication.Open();
            }
            catch (Exception)
            {
                return false;
            }

            // The inner request must be packed before Set470107FuncParams changes the factory's
            // parameters, because it is then sent as the payload of the outer packet.
            byte[] innerPacket = communication.QipPacketFactory.Pack(null, 0, true);

            communication.QipPacketFactory.Set470107FuncParams(3000, 0, 0, 5, new byte[0]);
            byte[] forwardPacket = communication.SendAndReceive(communication.QipPacketFactory.Pack(innerPacket, innerPacket.Length, true));

            if (!communication.QipPacketFactory.Unpack(forwardPacket, true))
            {
                Log.Write(Level.Warning, communication.QipPacketFactory.GetLastError());
                return false;
            }

            // The outer reply's data is unpacked as the inner packet, so on true ResponseBlock
            // holds the inner reply that the caller parses.
            if (!communication.QipPacketFactory.Unpack(communication.QipPacketFactory.ResponseBlock.Data, false))
            {
                Log.Write(Level.Warning, communication.QipPacketFactory.GetLastError());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the data as a flat run of tag-length-value objects, where a single length byte
        /// limits each value to 255 bytes. For example, 01 03 41 42 43 02 00 gives (1, 3, [41 42
        /// 43]) and (2, 0, []). A value cut short by the end of data comes back shorter than its
        /// length, since BinaryReader.ReadBytes returns only what is left.
        /// </summary>
        private List<(byte tag, byte length, byte[] value)> ParseObjectDataList(byte[] data)
        {
            (byte tag, byte length, byte[] value) tlvObject;
            List<(byte tag, byte length, byte[] value)> objects = new List<(byte tag, byte length, byte[] value)>();
            using (MemoryStream ms = new MemoryStream(data))
            {
                using (BinaryReader br = new BinaryReader(ms))
                {
                    while (!br.EOF())
                    {
                        tlvObject.tag = br.ReadByte();
                        tlvObject.length = br.ReadByte();
                        tlvObject.value = br.ReadBytes(tlvObject.length);
                        objects.Add(tlvObject);
                    }
                }
            }
            return objects;
        }
    }
}
