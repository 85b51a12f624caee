/*
 * Runs EtherCAT work on an AH-series device through the shared Communication link and its
 * AhPacketFactory. Each request follows the same steps: a Set...FuncParams call, Pack,
 * SendAndReceive, then a read of ResponseBlock. Each call reuses the factory's parameters and
 * ResponseBlock, so these steps must run one after another. The parameter path writes an
 * AhEcatParameterData block in packets under an access code, triggers a download and polls until
 * the device reports the written size. It then reads the header and items back into a new object.
 * The scan path starts a scan in ECAT_SCAN_AREA, polls its status and reads the node records; the
 * extended scan repeats this for each supported node to collect module data.
 */
using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SolsaVel.Communication.EtherCAT;
using IScanInfo = SolsaVel.Communication.EtherCAT.IScanInfo;

namespace SolsaVel.Communication.AhSeries
{
    public partial class AhSeries
    {
        #region IDeviceInfo

        /// <summary>
        /// Writes ahEcatParameterData to the device and reads the stored block back into
        /// uploadAhEcatParameterData. It returns false on any failure or cancel, with the failure
        /// result coming from CommunicationFailedOrCancelled. The steps run in a fixed order:
        /// machine-code and system-data checks, stopping a running CPU, taking an access code, the
        /// packet writes, the download and the write check. The access code is then released and
        /// the data is read back. uploadAhEcatParameterData is created first, so the out value is
        /// never null, even on failure.
        /// </summary>
        public bool EcatParameterUpload(short slaveID, int bid, int sid, AhStructureGetDeviceDataAndCheck ahStructureGetDeviceDataAndCheck, AhEcatParameterData ahEcatParameterData, Action<string> descriptionNotify, Action<int> progressNotify, ReferenceBool isTaskCanceled, out AhEcatParameterData uploadAhEcatParameterData)
        {
            byte[] data = null;
            byte[] receiveByteArray = null;

            int retryCount = 0;
            uploadAhEcatParameterData = new AhEcatParameterData();

            try
            {
                // IsKeepCommunication is set only when this method opens the link. While it is
                // true, GetParameterDataItemList does not close the link in its finally block, so
                // the link stays open through the read-back.
                if (!Communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    Communication.Open();
                }

                // Paired with RestoreToNormalPacketFactoryIfNecessary in the finally block with
                // the same bid and sid, so whatever this changes is undone on every exit path.
                SwitchToForwardPacketFactoryIfNecessary(bid, sid);


                if (!CheckEcatMachineCode(slaveID, bid, sid, ahStructureGetDeviceDataAndCheck))
                {
                    return false;
                }

                AhSystemData ahSystemData;
                if (!GetSystemData(slaveID, out ahSystemData))
                {
                    return false;
                }

                if (!PreCheckSystemData(slaveID, ahStructureGetDeviceDataAndCheck, ahSystemData))
                {
                    return false;
                }

                #region 停止專案

                // A running CPU is stopped only after the user agrees. Answering No returns before
                // anything is sent to the device. After the stop the method waits 100 ms before
                // asking for the access code.
                if (ahSystemData.CPUModuleStatus == ModuleStatus.RUN)
                {
                    if (MyRestrictMessageBox.ShowDialog(Language.TempStopStatus, SolsaVel.Language.Common.Confirm, MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                    {
                        return CommunicationFailedOrCancelled(Language.CancelDownload);
                    }

                    if (!SetOperationStatus(slaveID, OperationStatus.STOP, 0, 0, false))
                    {
                        return false;
                    }

                    Thread.Sleep(100);
                }

                #endregion

                ushort getAccessCode;

                // This access code goes into every write, download and check request. It may be
                // replaced inside the retry loops when the device rejects it, and it is released
                // before the read-back.
                if (!GetAccessCode(slaveID, out getAccessCode))
                {
                    return false;
                }

                #region 寫入設定

                // Ceiling division: 25 items with a limit of 10 per packet give 3 packets holding
                // 10, 10 and 5 items. An empty list gives 0 packets, so no write request is sent.
                int numberOfPacket =
                    (ahEcatParameterData.ParameterDataItemList.Count + MAX_WRITE_ECAT_PARAMETER_COUNT - 1) /
                    MAX_WRITE_ECAT_PARAMETER_COUNT;

                for (int i = 0; i < numberOfPacket; i++)
                {
                    // Offsets count bytes from the start of the parameter block. Packet 0 starts
                    // at 0 and carries the header before its items. Packet i > 0 therefore starts
                    // after i full packets of items plus the header. With a limit of 10, packet 2
                    // starts at 20 × ECAT_PARAMETER_DATA_LENGTH + ECAT_PARAMETER_HEADER_LENGTH.
                    int beginAddr = (i * MAX_WRITE_ECAT_PARAMETER_COUNT) * ECAT_PARAMETER_DATA_LENGTH;
                    if (i != 0)
                    {
                        beginAddr += ECAT_PARAMETER_HEADER_LENGTH;
                    }

                    int count = MAX_WRITE_ECAT_PARAMETER_COUNT;
                    // Only the last packet can be short: it takes what remains, for example 25 − 2
                    // × 10 = 5.
                    if (i == numberOfPacket - 1)
                    {
                        count = ahEcatParameterData.ParameterDataItemList.Count - i * MAX_WRITE_ECAT_PARAMETER_COUNT;
                    }

                    byte[] ascWrite;

                    using (MemoryStream ms = new MemoryStream())
                    using (BinaryWriter writer = new BinaryWriter(ms))
                    {
                        ascWrite = ms.ToArray();

                        #region head

                        // The header goes only in the first packet: ParameterNumber, Reserve and
                        // the two checksums.
                        if (i == 0)
                        {
                            writer.Write(ahEcatParameterData.ParameterNumber.ReverseBytes());
                            writer.Write(ahEcatParameterData.Reserve);
                            writer.Write(ahEcatParameterData.HeaderChecksum.ReverseBytes());
                            writer.Write(ahEcatParameterData.ParameterDataChecksum.ReverseBytes());
                        }

                        #endregion

                        // Items are written in the same field order that GetParameterDataItemList
                        // reads them back. ReadWriteCommand, ReadWriteStatue and Reserve are
                        // written without ReverseBytes, and they are read back without it as well.
                        for (int j = 0; j < count; j++)
                        {
                            int number = i * MAX_WRITE_ECAT_PARAMETER_COUNT + j;
                            var item = ahEcatParameterData.ParameterDataItemList[number];
                            writer.Write(item.NodeId.ReverseBytes());
                            writer.Write(item.ObjectIndex.ReverseBytes());
                            writer.Write(item.ObjectSubindex.ReverseBytes());
                            writer.Write(item.Data);
                            writer.Write(item.BaseDataTypes.ReverseBytes());
                            writer.Write(item.ReadWriteCommand);
                            writer.Write(item.ReadWriteStatue);
                            writer.Write(item.Reserve);
                        }

                        ascWrite = ms.ToArray();
                    }

                    retryCount = 0;
                    // If every attempt gets the access-code error, the loop runs out after
                    // MAX_RETRY_COUNT and the operation fails before the download and
                    // completion steps below.
                    while (retryCount < MAX_RETRY_COUNT)
                    {
                        // On cancel the access code is released before returning.
                        if (isTaskCanceled.Value)
                        {
                            ReleaseAccessCode(slaveID, getAccessCode);
                            return CommunicationFailedOrCancelled(Language.CancelUpload);
                        }

                        // 1025 is also passed to every 4211 read below, with offsets built the
                        // same way, so writes and reads address the same block.
                        Communication.AhPacketFactory.Set4212FuncParams(slaveID, getAccessCode, 1025, beginAddr);
                        data = Communication.AhPacketFactory.Pack(ascWrite, ascWrite.Length);
                        receiveByteArray = Communication.SendAndReceive(data);

                        // An empty reply means no response arrived; the method fails at once,
                        // without a retry.
                        if (receiveByteArray.Length == 0)
                        {
                            return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                        }

                        if (Communication.AhPacketFactory.Unpack(receiveByteArray))
                        {
                            break;
                        }

                        // Only a rejected access code (response 0xC212 with exception 0x7203) is
                        // retried, after a new code is fetched. Any other error ends the method.
                        if (Communication.AhPacketFactory.ResponseBlock.FuncCode == 0xC212 &&
                            Communication.AhPacketFactory.ResponseBlock.ExceptCode == 0x7203)
                        {
                            if (!GetAccessCode(slaveID, out getAccessCode))
                            {
                                return false;
                            }
                            retryCount++;
                        }
                        else
                        {
                            return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                        }
                    }

                    if (retryCount >= MAX_RETRY_COUNT)
                    {
                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                    }

                    // The write phase reports progress from 10 toward 50, using integer division.
                    // For example, 3 packets give a step of 40/3 = 13 and report 23, 36 and 49.
                    // With more than 40 packets the step is 0, so 10 is reported every time.
                    int progress = 10 + (i + 1) * (40 / numberOfPacket);
                    progressNotify?.Invoke(progress);
                }

                #endregion

                #region 下載

                retryCount = 0;
                while (retryCount < MAX_RETRY_COUNT)
                {
                    if (isTaskCanceled.Value)
                    {
                        ReleaseAccessCode(slaveID, getAccessCode);
                        return CommunicationFailedOrCancelled(Language.CancelUpload);
                    }

                    // A request with no payload, sent once after all data packets. The same
                    // access-code retry rule applies.
                    Communication.AhPacketFactory.Set4212FuncParamsAreaCode0003(slaveID, getAccessCode);
                    data = Communication.AhPacketFactory.Pack(null, 0);
                    receiveByteArray = Communication.SendAndReceive(data);

                    if (receiveByteArray.Length == 0)
                    {
                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                    }

                    if (Communication.AhPacketFactory.Unpack(receiveByteArray))
                    {
                        break;
                    }

                    if (Communication.AhPacketFactory.ResponseBlock.FuncCode == 0xC212 &&
                        Communication.AhPacketFactory.ResponseBlock.ExceptCode == 0x7203)
                    {
                        if (!GetAccessCode(slaveID, out getAccessCode))
                        {
                            return false;
                        }
                        retryCount++;
                    }
                    else
                    {
                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                    }
                }

                if (retryCount >= MAX_RETRY_COUNT)
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }

                #endregion

                #region Check is write completed

                // Expected size in bytes of the written block: the header plus every item. The
                // device reports RestoreQuantity in words, hence the × 2 below; for example, a
                // reported 60 matches 120 bytes.
                uint restoreQuantity = (uint)(ECAT_PARAMETER_HEADER_LENGTH + ahEcatParameterData.ParameterDataItemList.Count * ECAT_PARAMETER_DATA_LENGTH);
                retryCount = 0;

                while (retryCount < MAX_RETRY_COUNT)
                {
                    if (isTaskCanceled.Value)
                    {
                        ReleaseAccessCode(slaveID, getAccessCode);
                        return CommunicationFailedOrCancelled(Language.CancelUpload);
                    }

                    // Polled until the reported size matches, with a 100 ms sleep after each read
                    // that still differs.
                    Communication.AhPacketFactory.Set4212FuncParamsAreaCode0002(slaveID, getAccessCode);
                    data = Communication.AhPacketFactory.Pack(null, 0);
                    receiveByteArray = Communication.SendAndReceive(data);

                    if (receiveByteArray.Length == 0)
                    {
                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                    }

                    // A rejected access code fetches a new one and retries through continue,
                    // skipping the sleep. These retries share one counter with size mismatches.
                    if (!Communication.AhPacketFactory.Unpack(receiveByteArray))
                    {
                        if (Communication.AhPacketFactory.ResponseBlock.FuncCode == 0xC212 &&
                            Communication.AhPacketFactory.ResponseBlock.ExceptCode == 0x7203)
                        {
                            if (!GetAccessCode(slaveID, out getAccessCode))
                            {
                                return false;
                            }
                            retryCount++;
                            continue;
                        }

                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                    }

                    if (Communication.AhPacketFactory.ResponseBlock.RestoreQuantity * 2 == restoreQuantity)
                    {
                        break;
                    }

                    retryCount++;

                    // When mismatches use up the retries, the method reports WordCountIncorrect.
                    // When access-code retries use them up, the loop ends and the check below
                    // reports the factory's last error.
                    if (retryCount == MAX_RETRY_COUNT)
                    {
                        return CommunicationFailedOrCancelled(Language.WordCountIncorrect);
                    }

                    Thread.Sleep(100);
                }

                if (retryCount >= MAX_RETRY_COUNT)
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }

                #endregion

                #region Read header

                // The access code is released here, and the reads that follow do not send it. This
                // read takes ECAT_PARAMETER_HEADER_LENGTH bytes from offset 0.
                ReleaseAccessCode(slaveID, getAccessCode);
                Communication.AhPacketFactory.Set4211FuncParams(slaveID, 1025, 0, ECAT_PARAMETER_HEADER_LENGTH);
                data = Communication.AhPacketFactory.Pack(null, 0);
                receiveByteArray = Communication.SendAndReceive(data);

                if (receiveByteArray.Length == 0 || !Communication.AhPacketFactory.Unpack(receiveByteArray))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }

                using (MemoryStream ms = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
                using (BinaryReader reader = new BinaryReader(ms))
                {
                    // Only the first 8 bytes of the header are taken. ParameterNumber sets how
                    // many items the next step reads, and it is cast to int there.
                    uploadAhEcatParameterData.ParameterNumber = reader.ReadUInt64().ReverseBytes();
                }

                #endregion

                #region Read data

                // The whole item list is read again, 3 s apart, while any item still reports
                // ReadWriteStatue 1, up to MAX_RETRY_COUNT times. Each read restarts progress at
                // 50. If items still report 1 after the last try, the loop ends and the method
                // returns true with that last list.
                for (retryCount = 0; retryCount < MAX_RETRY_COUNT; retryCount++)
                {
                    if (isTaskCanceled.Value)
                    {
                        return CommunicationFailedOrCancelled(Language.CancelUpload);
                    }

                    var result =
                        GetParameterDataItemList(slaveID, (int)uploadAhEcatParameterData.ParameterNumber,
                            descriptionNotify, progressNotify, isTaskCanceled);

                    if (!result.Result)
                    {
                        return CommunicationFailedOrCancelled(result.ErrorMessage);
                    }
                    uploadAhEcatParameterData.ParameterDataItemList = result.ReturnValue;

                    if (!result.ReturnValue.Any(x => x.ReadWriteStatue == 1))
                    {
                        break;
                    }

                    Thread.Sleep(3000);
                }

                #endregion
           }
            catch (Exception e)
            {
                // Any exception, including one thrown while parsing a reply, becomes a failed
                // result.
                return CommunicationFailedOrCancelled(e.Message);
            }
            finally
            {
                // Runs on every exit, including the early returns: it restores the packet factory,
                // closes the link and clears IsKeepCommunication.
                RestoreToNormalPacketFactoryIfNecessary(bid, sid);

                Communication.Close();
                IsKeepCommunication = false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Writes the single coil at 0x9000_01FE as 1 or 0. ExtraScanECATNetwork sets it to true
        /// before scanning and to false afterwards.
        /// </summary>
        public bool SetAM510(short slaveID, bool onOff)
        {
            byte[] data = new byte[1];
            data[0] = onOff ? (byte)1 : (byte)0;
            return SetCoilValue(slaveID, 0x9000_01FE, 1, data);
        }

        #region ParameterDataItem

        /// <summary>
        /// Reads parameterNumber items in packets of at most MAX_READ_ECAT_PARAMETER_COUNT and
        /// parses each reply into items, in order. A count of 0 sends nothing and returns an empty
        /// list. Cancel, an empty or bad reply, or an exception gives a failure result. The link is
        /// closed afterwards only when IsKeepCommunication is false.
        /// </summary>
        private MyResult<List<AhEcatParameterDataItem>> GetParameterDataItemList(int slaveID, int parameterNumber,
            Action<string> descriptionNotify, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            List<AhEcatParameterDataItem> ahEcatParameterDataItemList = new List<AhEcatParameterDataItem>();
            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }

                int packetCount = (parameterNumber + MAX_READ_ECAT_PARAMETER_COUNT - 1) / MAX_READ_ECAT_PARAMETER_COUNT;
                for (int i = 0; i < packetCount; i++)
                {
                    if (isTaskCanceled.Value)
                    {
                        return MyResult<List<AhEcatParameterDataItem>>.Failure(Language.CancelUpload);
                    }

                    // Item offsets skip the header, so packet i starts at the header length plus i
                    // full packets of items. The write path places items at the same offsets.
                    int beginAddr = ECAT_PARAMETER_HEADER_LENGTH + (i * ECAT_PARAMETER_DATA_LENGTH * MAX_READ_ECAT_PARAMETER_COUNT);
                    int count = MAX_READ_ECAT_PARAMETER_COUNT;
                    if (i == packetCount - 1)
                    {
                        count = parameterNumber - i * MAX_READ_ECAT_PARAMETER_COUNT;
                    }
                    // The reader below takes 36 bytes per item: three 4-byte fields, 16 data
                    // bytes, three 2-byte fields and 2 reserve bytes.
                    int lengthOfByte = count * ECAT_PARAMETER_DATA_LENGTH;

                    Communication.AhPacketFactory.Set4211FuncParams(slaveID, 1025, beginAddr, lengthOfByte);
                    byte[] data = Communication.AhPacketFactory.Pack(null, 0);
                    byte[] receiveByteArray = Communication.SendAndReceive(data);

                    if (receiveByteArray.Length == 0 || !Communication.AhPacketFactory.Unpack(receiveByteArray))
                    {
                        return MyResult<List<AhEcatParameterDataItem>>.Failure(Communication.AhPacketFactory.GetLastError());
                    }

                    using (MemoryStream ms = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
                    using (BinaryReader reader = new BinaryReader(ms))
                    {
                        for (int j = 0; j < count; j++)
                        {
                            var ecatParameterDataItem = new AhEcatParameterDataItem()
                            {
                                NodeId = reader.ReadUInt32().ReverseBytes(),
                                ObjectIndex = reader.ReadUInt32().ReverseBytes(),
                                ObjectSubindex = reader.ReadUInt32().ReverseBytes(),
                                Data = reader.ReadBytes(16),
                                BaseDataTypes = reader.ReadUInt16().ReverseBytes(),
                                ReadWriteCommand = reader.ReadUInt16(),
                                ReadWriteStatue = reader.ReadUInt16(),
                                Reserve = reader.ReadBytes(2),
                            };
                            ahEcatParameterDataItemList.Add(ecatParameterDataItem);
                        }
                    }

                    // The read phase reports progress from 50 toward 90, using the same integer
                    // step rule as the write phase.
                    int progress = 50 + (i + 1) * (40 / packetCount);
                    progressNotify?.Invoke(progress);
                }

                return MyResult<List<AhEcatParameterDataItem>>.OK(ahEcatParameterDataItemList);
            }
            catch (Exception e)
            {
                return MyResult<List<AhEcatParameterDataItem>>.Failure(e.Message);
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



        /// <summary>
        /// Builds a 4203 request: the start address, the coil quantity and the byte count, each
        /// with ReverseBytes, followed by the coil bytes. The byte count is quantity / 8 rounded
        /// up: 1 coil gives 1 byte and 9 coils give 2. The data parameter is reused to hold the
        /// packed payload.
        /// </summary>
        private bool SetCoilValue(short slaveID, uint coilStartAddress, ushort quantity, byte[] data)
        {

            Communication.AhPacketFactory.Set4203FuncParams(slaveID);
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(ms))
            {
                writer.Write(coilStartAddress.ReverseBytes());
                writer.Write(quantity.ReverseBytes());
                writer.Write(((ushort)((quantity + 7) / 8)).ReverseBytes());
                writer.Write(data);
                data = ms.ToArray();
            }

            var requestByteArray = Communication.AhPacketFactory.Pack(data, data.Length);
            if (!SendAndReceive(requestByteArray))
            {
                return false;
            }

            return true;
        }

        #region Scan

        /// <summary>
        /// Starts a slave scan by writing 1 at address 0 of ECAT_SCAN_AREA. It polls the status at
        /// address 2 every 100 ms, reads the node count at address 4, then reads the node records.
        /// Every failure is thrown as an exception instead of returned.
        /// </summary>
        private IEnumerable<IScanInfo> ScanECATNetwork(short slaveID)
        {
            List<ScanInfo> scanDataList = new List<ScanInfo>();

            if (!SetScanStart(slaveID, false))
            {
                throw new Exception("Get ready before scanning failure!");
            }

            ushort scanStatus = STATUS_SCAN;

            // The poll has no limit. It ends on STATUS_COMPLETE, on STATUS_ERROR or on a failed status read.
            do
            {
                if (!GetScanStatus(slaveID, ref scanStatus, false) || scanStatus == STATUS_ERROR)
                {
                    throw new Exception("Get scan status failure!");
                }
                Thread.Sleep(100);

            } while (scanStatus != STATUS_COMPLETE);

            uint scanNodeCount = 0;

            if (!GetScanNodeCount(slaveID, ref scanNodeCount))
            {
                throw new Exception("Get scan node number failure!");
            }

            if (!ParseScanData(slaveID, scanNodeCount, scanDataList))
            {
                throw new Exception("Parse scan data failure!");
            }

            return scanDataList;

        }

        /// <summary>
        /// Sets the AM510 coil, runs Diagnosis and the slave scan, then gathers module data for the
        /// nodes that isSupportedModules accepts. That module data is added to each node's Modules.
        /// Modules are added only if the whole module step succeeds. An exception there leaves
        /// every node without added modules but does not stop the method.
        /// </summary>
        private IEnumerable<IScanInfo> ExtraScanECATNetwork(short slaveID, Func<uint, uint, uint, bool> isSupportedModules)
        {
            IEnumerable<IScanInfo> scanDataList = new List<IScanInfo>();

            bool bResult = SetAM510(slaveID, true);
            if (!bResult)
                throw new Exception("SetAM510 Failed!");

            //Do Diagnosis
            bResult = Diagnosis(slaveID);
            if (!bResult)
                throw new Exception("Diagnosis Failed!");

            //Scan
            scanDataList = ScanECATNetwork(slaveID);

            // Keyed by the ScanInfo objects taken from scanDataList, so the lookup below uses the
            // same objects it was filled with.
            Dictionary<IScanInfo, ScanModuleInfo> scanModuleDataList = new Dictionary<IScanInfo, ScanModuleInfo>();
            try
            {
                //Extra Info
                bResult = ScanECATMdp(slaveID, scanDataList.OfType<ScanInfo>(), scanModuleDataList, isSupportedModules);
            }
            catch
            {
                bResult = false;
            }

            if (bResult)
            {
                foreach (var item in scanDataList)
                {
                    if (scanModuleDataList.ContainsKey(item))
                    {
                        item.Modules.AddRange(scanModuleDataList[item].Modules);
                    }
                }
            }

            // Writes 3 to address 6200, the address where the module scan is started by writing 1.
            SetScanFinish(slaveID);//(從站)topology狀態回到normal

            bResult = SetAM510(slaveID, false);
            if (!bResult)
                throw new Exception("SetAM510 Failed!");
            return scanDataList;

        }

        #endregion

        /// <summary>
        /// Keeps the nodes for which isSupportedModules(VendorId, ProductCode, RevisionNo) is true,
        /// then scans them one at a time. For each node it selects the node and coupler type at
        /// 6204, starts the scan with 1 at 6200, polls the status at 6202 and reads the result from
        /// 6210. Results go into scanModuleDataList keyed by node. A failed start, status read or
        /// parse throws; otherwise the method returns true.
        /// </summary>
        private bool ScanECATMdp(short slaveID, IEnumerable<ScanInfo> scanDataList, Dictionary<IScanInfo, ScanModuleInfo> scanModuleDataList, Func<uint, uint, uint, bool> isSupportedModules)
        {
            List<ScanInfo> supportedScanDataList = new List<ScanInfo>();
            foreach (var item in scanDataList)
            {
                if (isSupportedModules(item.VendorId, item.ProductCode, item.RevisionNo))
                {
                    supportedScanDataList.Add(item);
                }
            }
            
            #region 掃描Modules

            foreach (var item in supportedScanDataList)
            {
                SetScanMdpDevice(slaveID, item.SlaveId, CouplerType.EBUS);

                if (!SetScanStart(slaveID, true))
                    throw new Exception("Get ready before scanning failure");

                ushort scanStatus = STATUS_SCAN;
                do
                {
                    // In the module scan a status of STATUS_ERROR stops the polling, the same
                    // as in the plain slave scan.
                    if (!GetScanStatus(slaveID, ref scanStatus, true) || scanStatus == STATUS_ERROR)
                        throw new Exception("Get scan status failure");
                    Thread.Sleep(100);
                } while (scanStatus != STATUS_COMPLETE);

                ScanModuleInfo scanModuleInfo = new ScanModuleInfo();
                if (!ParseModuleScanData(slaveID, item.SlaveId, ref scanModuleInfo))
                    throw new Exception("Get ready before scanning failure");

                scanModuleDataList[item] = scanModuleInfo;
            }

            #endregion
            return true;
        }
        #region 診斷(func === 1)

        /// <summary>
        /// False when GetAM511 fails or throws; otherwise the value GetAM511 read.
        /// </summary>
        private bool IsSupportExtraScan(short slaveID)
        {
            try
            {
                if (!GetAM511(slaveID, out var isSupportExtraScan))
                    return false;
                return isSupportExtraScan;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region scan

        
        #region scanModules

        /// <summary>
        /// Reads the module scan result for one node, starting at 6210. A first 3-word read gets a
        /// node id and a length; the id must equal slaveIdIn48BytesPacket, or the method fails. The
        /// total to fetch is that length plus the 6-byte header. The header is fetched again
        /// together with the data, so Parse receives the whole block. For example, a length of 100
        /// gives 106 bytes; with a 64-byte limit that means reads of 64 and 42 bytes.
        /// </summary>
        private bool ParseModuleScanData(short slaveID, uint slaveIdIn48BytesPacket, ref ScanModuleInfo scanModuleInfo)
        {
            int nStart = 0;
            Communication.AhPacketFactory.Set4254FuncParams(slaveID, 1, 0, ECAT_SCAN_AREA, 6210, 3);
            byte[] requestByteArray = Communication.AhPacketFactory.Pack(null, 0);
            if (!SendAndReceive(requestByteArray))
                return false;

            MemoryStream ms = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data);
            BinaryReader br = new BinaryReader(ms);
            var slaveID1 = br.ReadUInt32();    //48byte封包中的slaveID
            ushort nScanNodeCount = (ushort)(br.ReadUInt16() + 6);//Module資料實際所佔的字節數，在前面檔頭部分預設為6
            br.Close();
            ms.Close();
            if (slaveIdIn48BytesPacket != slaveID1)
                return false;
            List<byte> scanDataByteList = new List<byte>();
            while (nScanNodeCount - nStart > 0)
            {
                int lengthOfByte = nScanNodeCount - nStart;
                if (lengthOfByte > AH_MAX_DATA_BYTE_LENGTH)
                    lengthOfByte = AH_MAX_DATA_BYTE_LENGTH;
                // The start offset counts bytes, but the requested size is in words, so
                // lengthOfByte is halved.
                Communication.AhPacketFactory.Set4254FuncParams(slaveID,
                    1, 0, ECAT_SCAN_AREA, nStart + 6210, lengthOfByte / 2); //資料要求的長度以WOED為單位
                requestByteArray = Communication.AhPacketFactory.Pack(null, 0);
                if (!SendAndReceive(requestByteArray))
                    return false;
                // Each chunk must return exactly the bytes requested; otherwise the whole parse
                // fails.
                if (Communication.AhPacketFactory.ResponseBlock.Data.Length != lengthOfByte)
                    return false;
                scanDataByteList.AddRange(Communication.AhPacketFactory.ResponseBlock.Data);
                nStart += lengthOfByte;
            }

            scanModuleInfo.Parse(scanDataByteList.ToArray());
            return true;
        }

        /// <summary>
        /// The payload is 6 bytes written at 6204: the coupler type as a ushort, then the node id
        /// as a uint, both with ReverseBytes.
        /// </summary>
        private bool SetScanMdpDevice(short slaveID, uint slaveIdIn48BytesPacket, CouplerType couplerType)
        {
            Communication.AhPacketFactory.Set4253FuncParams(slaveID, 1, 0, ECAT_SCAN_AREA, 6204, 1);
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            byte[] requestByteArray = null;
            writer.Write(((ushort)couplerType).ReverseBytes());
            writer.Write(slaveIdIn48BytesPacket.ReverseBytes());
            requestByteArray = ms.ToArray();
            writer.Close();
            ms.Close();
            var requestByteArray1 = Communication.AhPacketFactory.Pack(requestByteArray, requestByteArray.Length);
            if (!SendAndReceive(requestByteArray1))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Fetches node records in batches of at most MAX_SCAN_COUNT, starting at
        /// SCAN_DATA_BEGIN_ADDR and asking for SCAN_NODE_INFO_LENGTH / 2 words per node. For
        /// example, 25 nodes with a batch size of 10 give batches of 10, 10 and 5. A count of 0
        /// sends nothing and returns true.
        /// </summary>
        private bool ParseScanData(short slaveID, uint scanNodeCount, List<ScanInfo> scanDataList)
        {
            int nStartAddress = SCAN_DATA_BEGIN_ADDR;
            uint nScanCount = scanNodeCount;
            uint nCurCount = 0;
            while (nScanCount > 0)
            {
                if (nScanCount > MAX_SCAN_COUNT)
                    nCurCount = MAX_SCAN_COUNT;
                else
                    nCurCount = nScanCount;

                Communication.AhPacketFactory.Set4254FuncParams(slaveID, 1, 0, ECAT_SCAN_AREA, nStartAddress,
                    (int)nCurCount * (ScanInfo.SCAN_NODE_INFO_LENGTH / 2));
                byte[] requestByteArray = Communication.AhPacketFactory.Pack(null, 0);
                if (!SendAndReceive(requestByteArray))
                    return false;

                // A reply must hold whole records. Each record is split off and parsed, and
                // records whose Parse fails are skipped, so the list can be shorter than
                // scanNodeCount.
                if (Communication.AhPacketFactory.ResponseBlock.Data.Length % ScanInfo.SCAN_NODE_INFO_LENGTH != 0)
                    return false;

                var scanDataByteArrayList = Communication.AhPacketFactory.ResponseBlock.Data
                    .FragmentPacket((uint)ScanInfo.SCAN_NODE_INFO_LENGTH);
                foreach (var scanDataByteArray in scanDataByteArrayList)
                {
                    ScanInfo scanInfo = new ScanInfo();
                    if (scanInfo.Parse(scanDataByteArray))
                        scanDataList.Add(scanInfo);
                }

                // The start address moves forward by the bytes just read, not by words.
                nStartAddress += (int)(nCurCount * ScanInfo.SCAN_NODE_INFO_LENGTH);
                nScanCount -= nCurCount;

            }

            return true;

        }

        /// <summary>
        /// Reads 2 words at address 4 as one uint, without ReverseBytes.
        /// </summary>
        private bool GetScanNodeCount(short slaveID, ref uint scanNodeCount)
        {
            Communication.AhPacketFactory.Set4254FuncParams(slaveID, 1, 0, ECAT_SCAN_AREA, 4, 2);
            byte[] requestByteArray = Communication.AhPacketFactory.Pack(null, 0);
            if (!SendAndReceive(requestByteArray))
                return false;
            MemoryStream ms = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data);
            BinaryReader br = new BinaryReader(ms);
            scanNodeCount = br.ReadUInt32();
            br.Close();
            ms.Close();
            return true;

        }

        /// <summary>
        /// isMdp selects the module scan status at 6202 or the slave scan status at 2. The one word
        /// is read as a ushort, without ReverseBytes.
        /// </summary>
        private bool GetScanStatus(short slaveID, ref ushort scanStatus, bool isMdp)
        {
            if (isMdp)
                Communication.AhPacketFactory.Set4254FuncParams(slaveID, 1, 0, ECAT_SCAN_AREA, 6202, 1);
            else
                Communication.AhPacketFactory.Set4254FuncParams(slaveID, 1, 0, ECAT_SCAN_AREA, 2, 1);
            byte[] requestByteArray = Communication.AhPacketFactory.Pack(null, 0);
            if (!SendAndReceive(requestByteArray))
                return false;
            MemoryStream ms = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data);
            BinaryReader br = new BinaryReader(ms);
            scanStatus = br.ReadUInt16();
            br.Close();
            ms.Close();
            return true;
        }

        /// <summary>
        /// Writes 1, as a short with ReverseBytes, to 6200 for a module scan or to 0 for a slave
        /// scan.
        /// </summary>
        private bool SetScanStart(short slaveID, bool isMdp)
        {
            if (isMdp)
                Communication.AhPacketFactory.Set4253FuncParams(slaveID, 1, 0, ECAT_SCAN_AREA, 6200, 1);
            else
                Communication.AhPacketFactory.Set4253FuncParams(slaveID, 1, 0, ECAT_SCAN_AREA, 0, 1);
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            byte[] requestByteArray = null;
            writer.Write(((short)1).ReverseBytes());
            requestByteArray = ms.ToArray();
            writer.Close();
            ms.Close();
            var requestByteArray1 = Communication.AhPacketFactory.Pack(requestByteArray, requestByteArray.Length);
            if (!SendAndReceive(requestByteArray1))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes 3, as a short with ReverseBytes, to 6200.
        /// </summary>
        private bool SetScanFinish(short slaveID)
        {
            Communication.AhPacketFactory.Set4253FuncParams(slaveID, 1, 0, ECAT_SCAN_AREA, 6200, 1);
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);

            byte[] requestByteArray = null;
            writer.Write(((short)3).ReverseBytes());
            requestByteArray = ms.ToArray();
            writer.Close();
            ms.Close();
            var requestByteArray1 = Communication.AhPacketFactory.Pack(requestByteArray, requestByteArray.Length);
            if (!SendAndReceive(requestByteArray1))
            {
                return false;
            }

            return true;
        }

        #endregion

        #endregion


    }
}
