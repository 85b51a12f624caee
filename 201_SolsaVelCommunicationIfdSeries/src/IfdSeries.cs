/*
 * Reads and writes parameter words on an IFD device over Modbus through a single shared
 * Communication object. Upload and Download each open the link if needed, check the connected
 * device with IsDeviceMatch, then split each parameter address range into chunks (up to 121 words
 * per 03 read, up to 118 per 10 write). IsDeviceMatch and the firmware query send 2B requests and
 * pull one identification object out of the reply. Every exchange runs in the same order on the
 * shared packet factory: set function parameters, Pack, SendAndReceive, Unpack, then read
 * ResponseBlock. Failures go through CommunicationFailedOrCancelled, which stores the message for
 * GetLastErrorMessage, closes the link and returns false.
 */
using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Communication.Protocol.Modbus;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using System.Collections.Generic;
using System.IO;
using System;
using System.Linq;

namespace SolsaVel.Communication.IfdSeries
{
    /// <summary>
    /// Communication that support Ifd series
    /// </summary>
    public class IfdSeries
    {
        // data length
        public static readonly int SLOT_CONFIG_DATA_LENGTH_FOR_SCAN = 24;
        public static readonly int SLOT_CONFIG_DATA_LENGTH_FOR_UPLOAD = 20;
        public static readonly int MAX_READ_MODULE_COUNT = 9;
        /// <summary>
        /// Largest word count for one read request; Upload splits longer ranges into chunks of this
        /// size.
        /// </summary>
        public static readonly int MAX_READ_PARAMETER_WORD_COUNT = 121;
        public static readonly int MAX_READ_DATA_EXCHANGE_COUNT = 4;
        public static readonly int MAX_WRITE_MODULE_COUNT = 9;
        /// <summary>
        /// Largest word count for one write request; Download splits longer ranges into chunks of
        /// this size.
        /// </summary>
        public static readonly int MAX_WRITE_PARAMETER_WORD_COUNT = 118;
        public static readonly int MAX_WRITE_DATA_EXCHANGE_COUNT = 4;
        public static readonly int MODBUS_DATA_EXCHANGE_ITEM_WORD_LENGTH = 24;
        public static readonly int MODBUSTCP_DATA_EXCHANGE_ITEM_WORD_LENGTH = 26;
        public static readonly int DATA_EXCHANGE_LAST_DATA_WORD_LENGTH = 2;
        public static readonly int ERROR_LOG_WORD_LENGTH = 6;
        public static readonly int FORCE_COIL_DATA_LENGTH = 5;
        public static readonly int MAX_RETRY_COUNT = 5;
        /// <summary>
        /// Shared by every method; its ModbusPacketFactory keeps the last request parameters and
        /// the last unpacked response, so exchanges must run one at a time and in the set, Pack,
        /// send, Unpack, read order.
        /// </summary>
        private readonly SolsaVel.Common.Communication.Communication _communication;
        /// <summary>
        /// Written only by CommunicationFailedOrCancelled and never cleared, so after a true return
        /// it can still hold an earlier error.
        /// </summary>
        private string _lastErrorMessage = string.Empty;
        public IfdSeries(IConnector connector)
        {
            _communication = new SolsaVel.Common.Communication.Communication(connector);
        }
        /// <summary>
        /// Set true when a public method opens the link itself, and set false whenever the link is
        /// closed on success or failure.
        /// </summary>
        public bool IsKeepCommunication { get; set; }
        public string GetLastErrorMessage()
        {
            return _lastErrorMessage;
        }
        /// <summary>
        /// Opens the link if needed, checks the device, then for each ParamRW reads the words from
        /// its first parameter's address through its last. One ParameterInfo per non-empty ParamRW
        /// is appended to CpuSlotInfo. Returns false on failure or cancel, with the reason in
        /// GetLastErrorMessage.
        /// </summary>
        public bool Upload(short slaveID,
                           IfdStructureUpload ifdStructure,
                           Action<int> progressNotify,
                           out AsSeriesInfo asSeriesUploadInfo,
                           ReferenceBool isTaskCanceled)
        {
            // Assigned before the try so the out value exists on every return; on failure the
            // caller gets whatever ParameterInfo entries were added so far.
            asSeriesUploadInfo = new AsSeriesInfo();
            asSeriesUploadInfo.CpuSlotInfo = new AsSeriesSlotInfo { ParameterInfoList = new List<ParameterInfo>() };
            try
            {
                if (!_communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    _communication.Open();
                }
                // notify progress
                if (progressNotify != null)
                {
                    progressNotify(0);
                }

                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }

                #region Is device match ?
                if (!IsDeviceMatch(slaveID, ifdStructure.IfdStructureIsDeviceMatch))
                {
                    return false;
                }
                #endregion

                #region Read parameter
                foreach (IParamRW paramRw in ifdStructure.ParamRWList)
                {
                    List<uint> paramNoList = paramRw.ParamNo.SplitParamNoToList();
                    // A ParamRW that yields no parameter numbers is skipped and adds no
                    // ParameterInfo.
                    if (paramNoList.Count > 0)
                    {
                        uint last = paramNoList[paramNoList.Count - 1];
                        // If no entry has the first number, first is null and first.Address throws
                        // at the latest; the catch below turns that into a false return carrying
                        // the exception text.
                        IDdfParameterValue first = ifdStructure.DdfParameterValueList.FirstOrDefault(x => x.Param_N == paramNoList[0]);
                        IDdfParameterValue lastOne = ifdStructure.DdfParameterValueList.FirstOrDefault(x => x.Param_N == last);
                        int parmWordCount = (int)ParameterOperator.GetAddressLengthBetweenParams(first, lastOne);
                        // Address is parsed as hexadecimal, so "1F4" gives 500.
                        ushort startAddr = Convert.ToUInt16(first.Address, 16);

                        var param = new ParameterInfo()
                        {
                            BeginAddr = startAddr,
                            WordCount = (ushort)parmWordCount,
                            DataList = new List<ushort>()
                        };
                        // Ceiling division: 250 words gives (250 + 120) / 121 = 3 reads of 121,
                        // 121 and 8 words at start, start+121 and start+242. A word count of 0
                        // gives no reads, but an empty ParameterInfo is still added.
                        int readTimes = (parmWordCount + MAX_READ_PARAMETER_WORD_COUNT - 1) / MAX_READ_PARAMETER_WORD_COUNT;
                        for (int i = 0; i < readTimes; ++i)
                        {
                            int beginAddr = startAddr + (i * MAX_READ_PARAMETER_WORD_COUNT);
                            int wordCount = (i == readTimes - 1) ? (parmWordCount - (i * MAX_READ_PARAMETER_WORD_COUNT)) : MAX_READ_PARAMETER_WORD_COUNT;

                            _communication.ModbusPacketFactory.Set03FuncParams(slaveID, (short)beginAddr, (short)wordCount);

                            // A read request carries no payload, hence null and 0.
                            byte[] packet = _communication.ModbusPacketFactory.Pack(null, 0);
                            byte[] reply = _communication.SendAndReceive(packet);
                            // An empty reply or a failed Unpack aborts the whole upload; otherwise
                            // the reply must hold exactly two bytes per requested word.
                            if (reply.Length == 0
                                || !_communication.ModbusPacketFactory.Unpack(reply))
                            {
                                return CommunicationFailedOrCancelled(_communication.ModbusPacketFactory.GetLastError());
                            }
                            else if (wordCount != _communication.ModbusPacketFactory.ResponseBlock.ByteCount / 2)
                            {
                                return CommunicationFailedOrCancelled(Language.WordCountIncorrect);
                            }
                            else
                            {
                                if (_communication.ModbusPacketFactory.ResponseBlock.ByteCount > 0)
                                {
                                    using (MemoryStream ms = new MemoryStream(_communication.ModbusPacketFactory.ResponseBlock.Data))
                                    using (BinaryReader r = new BinaryReader(ms))
                                    {
                                        for (int j = 0; j < wordCount; ++j)
                                        {
                                            // ReadUInt16 turns bytes 0x12, 0x34 into 0x3412; each
                                            // word goes through ReverseBytes before it is stored.
                                            param.DataList.Add(r.ReadUInt16().ReverseBytes());
                                        }
                                    }
                                }
                            }
                        }
                        asSeriesUploadInfo.CpuSlotInfo.ParameterInfoList.Add(param);
                    }
                }
                #endregion

                // Cancellation is checked before the device check and after all reads, not between
                // chunks.
                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                if (progressNotify != null)
                {
                    progressNotify(70);
                }

                // The last progress value Upload reports is 90.
                if (progressNotify != null)
                {
                    progressNotify(90);
                }
            }
            catch (Exception exp)
            {
                // Any exception, including one from Open or a parse, ends the upload with false
                // and its message, and the link is closed.
                return CommunicationFailedOrCancelled(exp.Message);
            }

            // The link is closed on success even if it was already open before the call.
            _communication.Close();
            IsKeepCommunication = false;
            return true;
        }

        /// <summary>
        /// Writes back every ParameterInfo marked IsDownload, in chunks of up to 118 words, after
        /// the same open and device check as Upload. Entries not marked are skipped. Progress goes
        /// 0, 20, 75, 100.
        /// </summary>
        public bool Download(short slaveID,
                             IfdStructureIsDeviceMatch ifdStructure,
                             AsSeriesInfo asSeriesDownloadInfo,
                             Action<int> progressNotify,
                             ReferenceBool isTaskCanceled)
        {
            byte[] packet = null;
            byte[] reply = null;
            try
            {
                if (!_communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    _communication.Open();
                }
                // notify progress
                if (progressNotify != null)
                {
                    progressNotify(0);
                }

                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }

                #region Is device match ?
                if (!IsDeviceMatch(slaveID, ifdStructure))
                {
                    return false;
                }
                #endregion

                if (progressNotify != null)
                {
                    progressNotify(20);
                }

                #region Write parameter
                foreach (var param in asSeriesDownloadInfo.CpuSlotInfo.ParameterInfoList)
                {
                    if (param.IsDownload)
                    {
                        // 250 words gives (250 + 117) / 118 = 3 writes of 118, 118 and 14 words at
                        // BeginAddr, BeginAddr+118 and BeginAddr+236.
                        int writeTimes = (param.WordCount + MAX_WRITE_PARAMETER_WORD_COUNT - 1) / MAX_WRITE_PARAMETER_WORD_COUNT;
                        for (int i = 0; i < writeTimes; ++i)
                        {
                            int beginAddr = (int)param.BeginAddr + (i * MAX_WRITE_PARAMETER_WORD_COUNT);
                            int wordCount = (i == writeTimes - 1) ? (param.WordCount - (i * MAX_WRITE_PARAMETER_WORD_COUNT)) : MAX_WRITE_PARAMETER_WORD_COUNT;

                            byte[] data = null;
                            int dataCount = 0;
                            using (MemoryStream ms = new MemoryStream())
                            using (BinaryWriter w = new BinaryWriter(ms))
                            {
                                for (int j = 0; j < wordCount; ++j)
                                {
                                    // Offset into DataList for this chunk; DataList needs at least
                                    // WordCount items or the indexer throws, which the catch below
                                    // turns into a false return.
                                    int index = (i * MAX_WRITE_PARAMETER_WORD_COUNT) + j;
                                    // Each word goes through ReverseBytes before BinaryWriter
                                    // writes it, the counterpart of the byte handling in Upload.
                                    w.Write(param.DataList[index].ReverseBytes());
                                }
                                data = ms.ToArray();
                                dataCount = data.Length;
                            }

                            _communication.ModbusPacketFactory.Set10FuncParams(slaveID, (short)beginAddr, (short)wordCount);

                            packet = _communication.ModbusPacketFactory.Pack(data, dataCount);
                            reply = _communication.SendAndReceive(packet);
                            // Only Unpack's result is checked; a write is not retried, and chunks
                            // already written stay written if a later one fails.
                            if (!_communication.ModbusPacketFactory.Unpack(reply))
                            {
                                return CommunicationFailedOrCancelled(_communication.ModbusPacketFactory.GetLastError());
                            }
                        }
                    }
                }
                #endregion



                // Cancellation is checked only after every write has been sent, so a cancel here
                // does not undo any write.
                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                if (progressNotify != null)
                {
                    progressNotify(75);
                }

                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
                
                // notify progress
                if (progressNotify != null)
                {
                    progressNotify(100);
                }
            }
            catch (Exception exp)
            {
                return CommunicationFailedOrCancelled(exp.Message);
            }

            _communication.Close();
            IsKeepCommunication = false;
            return true;
        }
        /// <summary>
        /// Opens the link if needed, checks the device, then asks for the firmware version. Unlike
        /// Upload and Download it leaves the link open on success, so IsKeepCommunication stays
        /// true if this call opened it.
        /// </summary>
        public bool GetFirmwareVersion(short slaveID, IfdStructureIsDeviceMatch ifdStructureIsDeviceMatch, out string firmwareVersion)
        {
            try
            {
                // Set inside the try and again in the catch so the out value is assigned on every
                // path.
                firmwareVersion = string.Empty;
                if (!_communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    _communication.Open();
                }
                #region Is device match ?
                if (!IsDeviceMatch(slaveID, ifdStructureIsDeviceMatch))
                {
                    return false;
                }

                #endregion

                #region Get firmware version

                // With two arguments this binds to the private int overload, which does the actual
                // 2B request.
                return GetFirmwareVersion(slaveID, out firmwareVersion);
                #endregion
            }
            catch (Exception exp)
            {
                firmwareVersion = string.Empty;
                return CommunicationFailedOrCancelled(exp.Message);
            }
        }


        /// <summary>
        /// Compares the device's machine code with the selected CpuCode, both parsed as decimal
        /// ushort, so "0123" and "123" match. On mismatch it reads the product name only to build
        /// the CpuIncorrect message, then fails.
        /// </summary>
        private bool IsDeviceMatch(int slaveID, IfdStructureIsDeviceMatch ifdStructure)
        {
            string machine;
            if (!GetMachineCode(slaveID, out machine))
            {
                return false;
            }
            // A non-decimal or too-large value throws here; the exception reaches the calling
            // public method's catch.
            ushort machineCode = ushort.Parse(machine);
            ushort cpuCode = ushort.Parse(ifdStructure.CpuCode);
            if (machineCode != cpuCode)
            {
                string productName;
                if (!GetProductName(slaveID, out productName))
                {
                    return false;
                }
                string selectedCpu = ifdStructure.ProductInfoName;
                string connectedCpu = productName;
                string message = string.Format(Language.CpuIncorrect, selectedCpu, connectedCpu);
                return CommunicationFailedOrCancelled(message);
            }
            return true;
        }

        /// <summary>
        /// Sends a 2B request whose last byte, 0x01, matches the object id 1 read from the reply,
        /// and keeps the result of Right(4) on its text.
        /// </summary>
        private bool GetMachineCode(int slaveId, out string machineCode)
        {
            machineCode = string.Empty;
            _communication.ModbusPacketFactory.Set2BFuncParams((short)slaveId);
            byte[] data = new byte[] { 0x0E, 0x01, 0x01 };
            byte[] packet = _communication.ModbusPacketFactory.Pack(data, data.Length);
            byte[] reply = _communication.SendAndReceive(packet);
            if (!_communication.ModbusPacketFactory.Unpack(reply))
            {
                // The helper's result is discarded; it is called only to record the message and
                // close the link, and false is returned explicitly.
                CommunicationFailedOrCancelled(_communication.ModbusPacketFactory.GetLastError());
                return false;
            }
            // Reads the ResponseBlock that the Unpack just above filled, so nothing may be sent in
            // between.
            MyResult<string> ret = GetObjectValueByObjectId(1);
            if (!ret.Result)
            {
                // A missing object is reported with the WordCountIncorrect message.
                CommunicationFailedOrCancelled(Language.WordCountIncorrect);
                return false;
            }
            machineCode = ret.ReturnValue.Right(4);
            return true;
        }

        private bool GetProductName(int slaveId, out string productName)
        {
            productName = string.Empty;
            _communication.ModbusPacketFactory.Set2BFuncParams((short)slaveId);
            // Same pattern as GetMachineCode; the request's last byte, 0x05, matches object id 5
            // read from the reply.
            byte[] data = new byte[] { 0x0E, 0x02, 0x05 };
            byte[] packet = _communication.ModbusPacketFactory.Pack(data, data.Length);
            byte[] reply = _communication.SendAndReceive(packet);
            if (!_communication.ModbusPacketFactory.Unpack(reply))
            {
                CommunicationFailedOrCancelled(_communication.ModbusPacketFactory.GetLastError());
                return false;
            }
            MyResult<string> ret = GetObjectValueByObjectId(5);
            if (!ret.Result)
            {
                CommunicationFailedOrCancelled(Language.WordCountIncorrect);
                return false;
            }
            productName = ret.ReturnValue;
            return true;
        }

        private bool GetFirmwareVersion(int slaveId, out string firmwareVersion)
        {
            firmwareVersion = string.Empty;
            _communication.ModbusPacketFactory.Set2BFuncParams((short)slaveId);
            // Same pattern again; the last byte, 0x02, matches object id 2 read from the reply.
            byte[] data = new byte[] { 0x0E, 0x01, 0x02 };
            byte[] packet = _communication.ModbusPacketFactory.Pack(data, data.Length);
            byte[] reply = _communication.SendAndReceive(packet);
            if (!_communication.ModbusPacketFactory.Unpack(reply))
            {
                CommunicationFailedOrCancelled(_communication.ModbusPacketFactory.GetLastError());
                return false;
            }
            MyResult<string> ret = GetObjectValueByObjectId(2);
            if (!ret.Result)
            {
                CommunicationFailedOrCancelled(Language.WordCountIncorrect);
                return false;
            }
            firmwareVersion = ret.ReturnValue;
            return true;
        }

        /// <summary>
        /// Parses the factory's current ResponseBlock.Data as a ReadBasicIdentification reply and
        /// takes the first object whose Item1 equals objectId. Its Item3 bytes go to a hex string
        /// and then to ASCII, so bytes 0x41, 0x42 give "4142" and then "AB". A parse failure or a
        /// missing object gives Result false.
        /// </summary>
        private MyResult<string> GetObjectValueByObjectId(byte objectId)
        {
            var resp = new ReadBasicIdentification();
            if (!resp.Unpack(_communication.ModbusPacketFactory.ResponseBlock.Data))
            {
                return new MyResult<string> { Result = false };
            }
            try
            {
                var byteResult = resp.ObjectDataList.First(x => x.Item1 == objectId).Item3;
                var strResult = byteResult.ByteArrayToHexString();
                var ascResult = strResult.ConvertHexStringToAsciiString();
                return new MyResult<string> { Result = true, ReturnValue = ascResult };
            }
            catch (InvalidOperationException)
            {
                // First throws InvalidOperationException when no object has the id; that case
                // becomes a false result instead of an exception.
                return new MyResult<string> { Result = false };
            }
        }
        /// <summary>
        /// Records the message, closes the link and clears IsKeepCommunication, returning false so
        /// callers can report and exit in one return statement.
        /// </summary>
        private bool CommunicationFailedOrCancelled(string message)
        {
            _lastErrorMessage = message;
            _communication.Close();
            IsKeepCommunication = false;
            return false;
        }
    }
}
