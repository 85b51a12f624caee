/*
 * Handles the AS-series device side of several transfers. It uploads and downloads EtherCAT
 * project and ENI files, scans IO-Link ports, checks module, CPU and firmware identity, reads the
 * EtherCAT parameter table and uploads EtherNet/IP data-exchange data. Every exchange follows the
 * same order on the shared `_communication` object. A `Set...FuncParams` call stores request
 * fields in a packet factory, then `Pack` builds the frame and `SendAndReceive` sends it. `Unpack`
 * validates the reply and fills `ResponseBlock`, which later reads depend on, so the order cannot
 * be changed. Public entry points save `IsKeepCommunication`, force it true so nested calls leave
 * the link open, then restore it and close the link if it was false. Failures are reported through
 * `LastErrorMessage` or `CommunicationFailedOrCancelled`.
 */
using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.Protocol;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Communication.Protocol.IO_Link;
using SolsaVel.Common.Communication.Protocol.Modbus;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Message = SolsaVel.Language.Message;

namespace SolsaVel.Communication.AsSeries
{
    public abstract partial class AsSeriesBusinessLogic
    {
        /// <summary>
        /// Upper limit in bytes for an uploaded project body: 1024 * 20 = 20480.
        /// `UploadEcatProject` compares the size reported by the device against it before reading
        /// any content.
        /// </summary>
        public static ulong ECAT_UI_PROJECT_MAX_SIZE
        {
            get => 1024 * 20;
        }
        /// <summary>
        /// ENI file size limit, also 20480 bytes; it has the same value as the project limit but is
        /// a separate property.
        /// </summary>
        public static ulong ECAT_ENI_FILE_MAX_SIZE
        {
            get => 1024 * 20;
        }


        /// <summary>
        /// Fills `ScanInformation` for every port of an IO-Link master whose status is `HasDevice`,
        /// sending one request per port. It returns OK only when all ports were handled. Ports in
        /// conflict are skipped. Any other status, or an empty port list, throws
        /// `InvalidOperationException` instead of returning a failure result.
        /// </summary>
        private MyResult IOLinkScanIfPortHasDevice(ScanMasterInfo iOLinkScan, ReferenceBool isTaskCanceled)
        {
            // A cancel seen before any port is queried sends the explicit scan-cancel packet to
            // the device rather than just stopping.
            if (isTaskCanceled.Value)
            {
                return CancelIOLinkScan(iOLinkScan);
            }

            if (!iOLinkScan.ScanPortInfoList.Any())
            {
                throw new InvalidOperationException();
            }

            foreach (var port in iOLinkScan.ScanPortInfoList)
            {
                // Cancel is checked again before each port, so a long list can be stopped between
                // requests; this path also tells the device to cancel.
                if (isTaskCanceled.Value)
                {
                    return CancelIOLinkScan(iOLinkScan);
                }

                switch (port.ScanStatus.DeviceStatus)
                {
                    case ScanDeviceStatus.HasDevice:
                        {
                            try
                            {
                                // Selects the per-port information request (area code 0005) for
                                // this master's slave, BID, SID and port index. The request
                                // carries no payload, hence `Pack(null, 0)`.
                                _communication.AsPacketFactory.Set4252FuncParamsAreaCode0005(iOLinkScan.SlaveId, iOLinkScan.BID, iOLinkScan.SID, port.PortIndex);
                                var packet = _communication.AsPacketFactory.Pack(null, 0);
                                var data = _communication.SendAndReceive(packet);

                                // A cancel noticed after the reply arrives returns a cancelled
                                // result without sending the cancel packet, and the received data
                                // is discarded.
                                if (isTaskCanceled.Value)
                                {
                                    return new MyResult
                                    {
                                        Result = CommunicationFailedOrCancelled(Language.Cancel),
                                        ErrorMessage = Language.Cancel
                                    };
                                }

                                // An empty reply means the transport returned nothing. A failed
                                // `Unpack` means the frame or its exception code was rejected, and
                                // `GetLastError` holds the reason in either case.
                                if (data.Length == 0 || !_communication.AsPacketFactory.Unpack(data))
                                {
                                    CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                                    return new MyResult
                                    {
                                        Result = false,
                                        ErrorMessage = _communication.AsPacketFactory.GetLastError()
                                    };
                                }

                                // `ResponseBlock.Data` is only valid after a successful `Unpack`,
                                // so the port is updated only after the check above.
                                port.ScanInformation = ScanInformation.Unpack(_communication.AsPacketFactory.ResponseBlock.Data);
                            }
                            catch (Exception ex)
                            {
                                // Any exception from packing, sending or parsing aborts the whole
                                // scan, leaving the ports already processed with their new data.
                                return new MyResult
                                {
                                    Result = CommunicationFailedOrCancelled(ex.Message),
                                    ErrorMessage = ex.Message
                                };
                            }

                            break;
                        }

                    case ScanDeviceStatus.Confliction:
                        break;

                    // `HasntDevice` is grouped with `default` on purpose: callers are expected to
                    // pass only ports that have a device or a conflict.
                    case ScanDeviceStatus.HasntDevice:
                    default:
                        throw new InvalidOperationException();
                }
            }

            return new MyResult() { Result = true };
        }

        /// <summary>
        /// Check module is existed in target Slave and the module code is matched.
        /// </summary>
        /// <param name="prodCode"></param>
        /// <param name="slaveId"></param>
        /// <param name="bid"></param>
        /// <param name="sid"></param>
        /// <param name="isTaskCanceled"></param>
        /// <returns></returns>
        private MyResult CheckModuleIsExisted(ushort prodCode, int slaveId, int bid, int sid, ReferenceBool isTaskCanceled)
        {
            /* 正常設備位址512-527",
                                    "第零號備用單元設備位址560-575",
                                    第一號備用單元設備位址576-591
                                    第二號備用單元設備位址592-607
                                    第三號備用單元設備位址608-623
                                    第四號備用單元設備位址624-639
            */
            int GetBeginAddress()
            {
                // Worked example: BID 0 or 1 uses base 512, so SID 3 gives 515. BID 2 starts at
                // 560, and BID 3 gives 560 + 16 * 1 = 576, so SID 4 gives 580.
                int address = 512;
                if (bid > 1)
                {
                    address = 560 + 16 * (bid - 2);
                }
                return address + sid;
            }

            // Cancel is checked once, before the single request is sent; there is no later check
            // point.
            if (isTaskCanceled.Value)
            {
                return new MyResult
                {
                    Result = CommunicationFailedOrCancelled(Language.Cancel),
                    ErrorMessage = Language.Cancel
                };
            }

            var address = GetBeginAddress();
            // Reads one word at the computed address of slave `slaveId`, expecting the module
            // product code there.
            _communication.AsPacketFactory.Set4221FuncParams(slaveId, address, 1);
            var sendRaw = _communication.AsPacketFactory.Pack(null, 0);
            var receiveRaw = _communication.SendAndReceive(sendRaw);

            if (receiveRaw.Length == 0 || !_communication.AsPacketFactory.Unpack(receiveRaw))
            {
                CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                return new MyResult
                {
                    Result = false,
                    ErrorMessage = _communication.AsPacketFactory.GetLastError()
                };
            }

            var data = _communication.AsPacketFactory.ResponseBlock.Data;
            // One word must come back as exactly two bytes. Any other length is reported as a
            // failure rather than read partially.
            if (data.Length != 2)
            {
                return new MyResult
                {
                    Result = false,
                    ErrorMessage = $"Data array length is wrong."
                };
            }

            ushort returnProdCode = 0;
            using (var memoryStream = new MemoryStream(data))
            using (var binaryReader = new BinaryReader(memoryStream))
            {
                // The device sends the word with the opposite byte order to `BinaryReader`, so
                // `ReverseBytes` is needed before comparing. For example, bytes 0x12 0x34 yield
                // 0x1234.
                returnProdCode = binaryReader.ReadUInt16().ReverseBytes();
            }

            if (returnProdCode != prodCode)
            {
                return new MyResult
                {
                    Result = false,
                    ErrorMessage = Language.ModuleDoesNotMatch
                };
            }

            return new MyResult
            {
                Result = true,
            };
        }

        /// <summary>
        /// Tells the IO-Link master to stop its scan by writing the packet built by
        /// `ScanPack(true)` through a 4253 request. A successful exchange is still reported to
        /// `CommunicationFailedOrCancelled` as a cancellation, so the caller sees the task as
        /// cancelled, while the method itself returns OK.
        /// </summary>
        private MyResult CancelIOLinkScan(ScanMasterInfo scanMasterInfo)
        {
            var sendBuf = scanMasterInfo.ScanPack(true);
            _communication.AsPacketFactory.Set4253FuncParams(scanMasterInfo.SlaveId, scanMasterInfo.BID, scanMasterInfo.SID, 4, 1616, 1);
            var packet = _communication.AsPacketFactory.Pack(sendBuf, sendBuf.Length);

            var data = _communication.SendAndReceive(packet);

            if (data.Length == 0 || !_communication.AsPacketFactory.Unpack(data))
            {
                CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                return new MyResult()
                {
                    Result = false,
                    ErrorMessage = _communication.AsPacketFactory.GetLastError()
                };
            }

            CommunicationFailedOrCancelled(Language.Cancel);
            return MyResult.OK();
        }

        /// <summary>
        /// Asks a slave for its product name with a Modbus device identification request and
        /// decodes object 0x05 from the reply. It returns false with `productName` left empty on
        /// any failure. Note that it uses the Modbus factory, not the AS factory used elsewhere
        /// here.
        /// </summary>
        private bool GetProductName(int slaveId, out string productName)
        {
            productName = string.Empty;

            _communication.ModbusPacketFactory.Set2BFuncParams((short)slaveId);
            var bytes = new byte[3]
            {
                        0x0E,// Read Device Identification
                        0x02,// Regular device identification
                        0x05,
            };
            var packet = _communication.ModbusPacketFactory.Pack(bytes, bytes.Length);

            var data = _communication.SendAndReceive(packet);

            // There is no empty-reply check here, unlike the AS requests; `Unpack` alone decides
            // whether `data` is usable.
            if (!_communication.ModbusPacketFactory.Unpack(data))
            {
                return CommunicationFailedOrCancelled(_communication.ModbusPacketFactory.GetLastError());
            }

            // `GetObjectValueByObjectId` reads `ModbusPacketFactory.ResponseBlock`, so it must run
            // right after the `Unpack` above and before any other Modbus exchange.
            var result = GetObjectValueByObjectId(0x05);
            if (!result.Result)
            {
                return CommunicationFailedOrCancelled(Language.WordCountIncorrect);
            }

            productName = result.ReturnValue;
            return true;
        }

        /// <summary>
        /// Decodes the response block of the last Modbus exchange as a basic identification reply
        /// and returns the value of the object with the given ID as text. The bytes are turned into
        /// a hex string and then into ASCII, for example 0x41 0x53 becomes "4153" and then "AS".
        /// Failure is reported only through `Result`, with no message.
        /// </summary>
        private MyResult<string> GetObjectValueByObjectId(byte objectId)
        {
            var r = new ReadBasicIdentification();
            if (!r.Unpack(_communication.ModbusPacketFactory.ResponseBlock.Data))
            {
                return new MyResult<string>
                {
                    Result = false,
                };
            }

            try
            {
                // `First` throws `InvalidOperationException` when no object has the ID; the catch
                // below turns that into a failed result.
                var asciiString = r.ObjectDataList.First(x => x.ObjectId == objectId).ObjectValue.ByteArrayToHexString();
                return new MyResult<string>
                {
                    Result = true,
                    ReturnValue = asciiString.ConvertHexStringToAsciiString()
                };
            }
            catch (InvalidOperationException)
            {
                return new MyResult<string>
                {
                    Result = false,
                };
            }
        }

        /// <summary>
        /// Exception code from the last reply rejected by the private `SendAndReceive`. It is reset
        /// to 0 at the start of each call, so it stays 0 after a success or after a transport
        /// exception.
        /// </summary>
        public ushort LastExceptionCode { get; private set; }

        /// <summary>
        /// Reads the whole EtherCAT UI project from the device into `getTotalData`. It first reads
        /// the size header, then the header and body together. Progress runs from 5 to 85. A size
        /// of zero is a successful result with no data and an informational `LastErrorMessage`.
        /// </summary>
        public bool UploadEcatProject(short slaveID, AsStructureGetDeviceDataAndCheck asStructureGetDeviceDataAndCheck, Action<int> progressNotify, ReferenceBool isTaskCanceled, out byte[] getTotalData)
        {
            var oldIsKeepCommunication = IsKeepCommunication;
            getTotalData = null;
            try
            {
                // if the communication is closed, it should be opened and keep open.
                IsKeepCommunication = true;
                // The keep flag is already true from the line above, so this inner assignment
                // changes nothing. The point of opening here is that both nested calls then see an
                // open link and the true flag, and leave it open.
                if (!_communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    _communication.Open();
                }

                // The nested call captures `IsKeepCommunication` as true and so does not close the
                // link in its `finally`.
                if (!UploadEcatProjectFileSizeAndCheckHeaderCheckSum(slaveID, out var fileSize))
                {
                    return false;
                }

                // Returns true with `getTotalData` still null, so callers must handle a null
                // buffer on success.
                if (fileSize == 0)
                {
                    LastErrorMessage = $"無專案可供上載";
                    return true;
                }

                if (fileSize > ECAT_UI_PROJECT_MAX_SIZE)
                {
                    LastErrorMessage = Message.ECAT_ExceedMaxSize;
                    return false;
                }

                progressNotify?.Invoke(5);

                // read header, read body.
                if (!UploadEcatProjectFileContent(slaveID, fileSize + 32, isTaskCanceled, (p) => progressNotify?.Invoke((int)(5 + (p * 0.80))), out getTotalData))
                {
                    return false;
                }

                return true;
            }
            finally
            {
                // Only the caller's original flag decides closing here, so a link the caller
                // wanted kept open survives the upload.
                if (!oldIsKeepCommunication)
                {
                    _communication.Close();
                }

                IsKeepCommunication = oldIsKeepCommunication;
            }
        }

        /// <summary>
        /// Reads the first 32 bytes of the project area and returns the value of the first 8 bytes
        /// as the file size. When the link was closed on entry, the method opens it and closes it
        /// again afterwards.
        /// </summary>
        public bool UploadEcatProjectFileSizeAndCheckHeaderCheckSum(short slaveID, out ulong fileSize)
        {
            var oldIsKeepCommunication = IsKeepCommunication;

            try
            {
                // if the communication is closed, it should be opened and keep open.
                if (!_communication.IsConnected())
                {
                    // `oldIsKeepCommunication` was already captured above, so this re-capture
                    // yields the same value; the flag is then forced true for the request.
                    oldIsKeepCommunication = IsKeepCommunication;
                    IsKeepCommunication = true;
                    _communication.Open();
                }

                _communication.AsPacketFactory.Set4211FuncParamsProgramType0402(slaveID, 0, 32);
                var sendPacket = _communication.AsPacketFactory.Pack(null, 0);

                // This is the private `SendAndReceive`, which also closes the link right after
                // sending when the keep flag is false. That is why the flag is set true above.
                if (!SendAndReceive(sendPacket))
                {
                    return FailAndClearProjectData(out fileSize);
                }

                // Only the first 8 of the 32 bytes are used. `BitConverter` reads them in host
                // order and `ReverseBytes` flips them to match the device's order.
                fileSize = System.BitConverter.ToUInt64(_communication.AsPacketFactory.ResponseBlock.Data, 0).ReverseBytes();

                return true;
            }
            catch (Exception ex)
            {
                CommunicationFailedOrCancelled(ex.Message);
                // Forcing the saved flag to false makes the `finally` close the link and leaves
                // `IsKeepCommunication` false after any exception.
                oldIsKeepCommunication = false;    // if open communication fail, then close communication

                return FailAndClearProjectData(out fileSize);
            }
            finally
            {
                if (!oldIsKeepCommunication)
                {
                    _communication.Close();
                }

                IsKeepCommunication = oldIsKeepCommunication;
            }
        }

        /// <summary>
        /// Reads `fileSize` bytes from the project area in chunks of at most
        /// `MAX_READ_RAW_DATA_LENGTH`, copying each chunk into `getTotalData` at the running
        /// offset. On cancel, failure or exception it returns the result of `TryGetProjectData`
        /// instead of true.
        /// </summary>
        public bool UploadEcatProjectFileContent(short slaveID, ulong fileSize, ReferenceBool isTaskCanceled, Action<int> progressNotify, out byte[] getTotalData)
        {
            var oldIsKeepCommunication = IsKeepCommunication;
            // The whole buffer is allocated up front from the caller's size, which is why
            // `UploadEcatProject` checks the size limit first.
            getTotalData = new byte[fileSize];
            var totalIndex = fileSize;
            uint getReadLength;
            var getDataItemIndex = 0;
            var startDataAddress = 0;

            try
            {
                if (!_communication.IsConnected())
                {
                    oldIsKeepCommunication = IsKeepCommunication;
                    IsKeepCommunication = true;
                    _communication.Open();
                }

                while (totalIndex > 0)
                {
                    if (isTaskCanceled.Value)
                    {
                        CommunicationFailedOrCancelled(SolsaVel.Language.Common.Cancel);
                        return TryGetProjectData(out getTotalData);
                    }
                    // Worked example: if `MAX_READ_RAW_DATA_LENGTH` were 400 and `fileSize` 1000,
                    // the reads would be 400 bytes at address 0, 400 at 400 and 200 at 800, after
                    // which `totalIndex` reaches 0.
                    if (totalIndex > (ulong)MAX_READ_RAW_DATA_LENGTH)
                    {
                        getReadLength = (uint)MAX_READ_RAW_DATA_LENGTH;
                    }
                    else
                    {
                        getReadLength = (uint)totalIndex;
                    }

                    _communication.AsPacketFactory.Set4211FuncParamsProgramType0402(slaveID, startDataAddress, (int)getReadLength);
                    var sendPacket = _communication.AsPacketFactory.Pack(null, 0);

                    // A rejected reply leaves the message set by the private `SendAndReceive` in
                    // `LastErrorMessage`, which is then reported as the failure reason.
                    if (!SendAndReceive(sendPacket))
                    {
                        CommunicationFailedOrCancelled(LastErrorMessage);
                        return TryGetProjectData(out getTotalData);
                    }

                    var msg = new BinaryReader(new MemoryStream(_communication.AsPacketFactory.ResponseBlock.Data));
                    // `ReadBytes` returns fewer bytes if the reply is shorter than requested, and
                    // the `Array.Copy` that follows then throws. The catch below handles that
                    // exception.
                    var result = msg.ReadBytes((int)getReadLength);
                    Array.Copy(result, 0, getTotalData, getDataItemIndex, (int)getReadLength);
                    startDataAddress += (int)getReadLength;
                    totalIndex -= getReadLength;
                    getDataItemIndex += (int)getReadLength;
                    if (progressNotify != null)
                    {
                        // Percent of the requested size fetched so far. In the 1000-byte example,
                        // progress goes 40, 80, 100.
                        progressNotify.Invoke((int)(100 * startDataAddress / (float)fileSize));
                    }
                }
            }
            catch (Exception ex)
            {
                CommunicationFailedOrCancelled(ex.Message);
                oldIsKeepCommunication = false;    // if open communication fail, then close communication

                return TryGetProjectData(out getTotalData);
            }
            finally
            {
                if (!oldIsKeepCommunication)
                {
                    _communication.Close();
                }

                IsKeepCommunication = oldIsKeepCommunication;
            }

            return true;
        }

        /// <summary>
        /// Writes a UI project file; the `true` flag selects program write address 1026 inside
        /// `DownloadEcatFile`.
        /// </summary>
        public bool DownloadEcatProjectUiFileContent(short slaveID, AsStructureGetDeviceDataAndCheck asStructureGetDeviceDataAndCheck, byte[] projectUiFileData, ReferenceBool isTaskCanceled, Action<int> progressNotify)
        {
            return DownloadEcatFile(slaveID, asStructureGetDeviceDataAndCheck, projectUiFileData, isTaskCanceled, progressNotify, true);
        }

        /// <summary>
        /// Writes an ENI file; the `false` flag keeps the default write address 1024.
        /// </summary>
        public bool DownloadEcatEniFile(short slaveID, AsStructureGetDeviceDataAndCheck asStructureGetDeviceDataAndCheck, byte[] eniFileData, ReferenceBool isTaskCanceled, Action<int> progressNotify)
        {
            return DownloadEcatFile(slaveID, asStructureGetDeviceDataAndCheck, eniFileData, isTaskCanceled, progressNotify, false);
        }

        /// <summary>
        /// Check if support ECAT function. current supoprt platform, AS300 with FC and  AS100 DTO.
        /// </summary>
        /// <remarks>
        /// PDO, SDO, E-GEAR must test on real platform.
        /// </remarks>
        /// <param name="cpuModuleVersion"> reference <see cref="AS300_SUPPORT_ECAT_FC_MIN_FIRMWARE_VERSION"/></param>
        /// <returns></returns>
        public MyResult CheckSupportEcatFcCpuMinVersion(ushort cpuModuleVersion)
        {
            // A plain numeric comparison against `AS300_SUPPORT_ECAT_FC_MIN_FIRMWARE_VERSION`;
            // versions equal to the minimum pass.
            if (cpuModuleVersion < AS300_SUPPORT_ECAT_FC_MIN_FIRMWARE_VERSION)
            {
                return MyResult.Failure($"機器韌體版本不支援ECAT 功能");
            }
            return MyResult.OK();
        }

        /// <summary>
        /// Compares the CPU machine code read from the slave with the hex `CpuCode` expected by the
        /// caller. On a mismatch it builds a message naming both the expected product and the
        /// device's actual module. It opens the link if needed but never changes
        /// `IsKeepCommunication`, so the link is closed afterwards only when that flag is already
        /// false.
        /// </summary>
        public bool CheckEcatMachineCode(short slaveID, AsStructureGetDeviceDataAndCheck asStructureGetDeviceDataAndCheck)
        {
            try
            {
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                {
                    ushort machineCode = 0;
                    {
                        if (!GetMachineCode(slaveID, out var _machineCode))
                        {
                            return false;
                        }

                        machineCode = _machineCode;
                    }
                    // `CpuCode` is parsed as hex, for example "1A2" gives 0x01A2. A non-hex string
                    // throws `FormatException`, which the catch below turns into a false result
                    // with the exception message.
                    if (ushort.Parse(asStructureGetDeviceDataAndCheck.CpuCode, System.Globalization.NumberStyles.HexNumber) != machineCode)
                    {
                        var productName = asStructureGetDeviceDataAndCheck.ProductInfoName;
                        // Looks up the enum member whose keyword matches the device code written
                        // as uppercase hex with no leading zeros, for example 0x01A2 becomes
                        // "1A2". That member's display name is used in the message.
                        var machineModuleName = EnumExtension.GetDisplayName(EnumExtension.GetEnumValueFromPrimaryKeyword<ModuleMachineCode>(machineCode.ToString("X")));
                        LastErrorMessage = string.Format(Language.CpuIncorrect, productName, machineModuleName);
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                if (!this.IsKeepCommunication)
                {
                    _communication.Close();
                }
            }
        }

        /// <summary>
        /// Get parameter data from machine.
        /// </summary>
        /// <param name="slaveID"></param>
        /// <param name="parameterNumber"></param>
        /// <param name="descriptionNotify"></param>
        /// <param name="progressNotify"></param>
        /// <param name="isTaskCanceled"></param>
        /// <returns></returns>
        private MyResult<List<AsEcatParameterDataItem>> GetParameterDataItemList(int slaveID, int parameterNumber, Action<string> descriptionNotify, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            // Reads `parameterNumber` EtherCAT parameter records from memory type 1025, in batches
            // of `MAX_READ_ECAT_PARAMETER_COUNT`. Each record is 36 bytes read big-endian where
            // reversed. Progress is reported in the 50 to 90 range, and the list is returned only
            // when every batch succeeds.
            List<AsEcatParameterDataItem> uploadAsEcatParameterDataItemList = new List<AsEcatParameterDataItem>();
            try
            {
                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                // Ceiling division. For example, 25 parameters with a batch size of 10 give 3
                // parts, and 0 parameters give 0 parts and an empty list.
                var partCount = (parameterNumber + MAX_READ_ECAT_PARAMETER_COUNT - 1) / MAX_READ_ECAT_PARAMETER_COUNT;

                for (var i = 0; i < partCount; i++)
                {
                    if (isTaskCanceled.Value)
                    {
                        return MyResult<List<AsEcatParameterDataItem>>.Failure(Language.CancelUpload);
                    }

                    // Records follow a header of `ECAT_PARAMETER_HEADER_LENGTH` bytes; batch i
                    // starts i full batches after it.
                    var dataAddress = ECAT_PARAMETER_HEADER_LENGTH + i * ECAT_PARAMETER_DATA_LENGTH * MAX_READ_ECAT_PARAMETER_COUNT;
                    var parameter = MAX_READ_ECAT_PARAMETER_COUNT;

                    if (i == partCount - 1)
                    {
                        // The last batch takes only the remainder, for example 25 - 2 * 10 = 5
                        // records.
                        parameter = parameterNumber - i * MAX_READ_ECAT_PARAMETER_COUNT;
                    }

                    var length = parameter * ECAT_PARAMETER_DATA_LENGTH;

                    _communication.AsPacketFactory.Set4211FuncParams(slaveID, 1025, dataAddress, length);
                    var sendRaw = _communication.AsPacketFactory.Pack(null, 0);
                    var receiveRaw = _communication.SendAndReceive(sendRaw);

                    if (receiveRaw.Length == 0 || !_communication.AsPacketFactory.Unpack(receiveRaw))
                    {
                        return MyResult<List<AsEcatParameterDataItem>>.Failure(_communication.AsPacketFactory.GetLastError());
                    }

                    using (var memoryStream = new MemoryStream(_communication.AsPacketFactory.ResponseBlock.Data))
                    using (var binaryReader = new BinaryReader(memoryStream))
                    {
                        for (var j = 0; j < parameter; j++)
                        {
                            // Each record consumes 4 + 4 + 4 + 16 + 2 + 2 + 2 + 2 = 36 bytes from
                            // the reader, in this field order.
                            var onePeripheralParameterData = new AsEcatParameterDataItem()
                            {
                                NodeId = binaryReader.ReadUInt32().ReverseBytes(),
                                ObjectIndex = binaryReader.ReadUInt32().ReverseBytes(),
                                ObjectSubindex = binaryReader.ReadUInt32().ReverseBytes(),
                                Data = binaryReader.ReadBytes(16),
                                BaseDataTypes = binaryReader.ReadUInt16().ReverseBytes(),
                                ReadWriteCommand = binaryReader.ReadUInt16(),
                                ReadWriteStatue = binaryReader.ReadUInt16(),
                                Reserve = binaryReader.ReadBytes(2),
                            };

                            uploadAsEcatParameterDataItemList.Add(onePeripheralParameterData);
                        }
                    }

                    // `40 / partCount` is integer division. For 3 parts the step is 13, giving 63,
                    // 76 and 89. With more than 40 parts the step is 0 and progress stays at 50.
                    var progressValue = 50 + ((i + 1) * (40 / partCount));
                    if (progressNotify != null)
                    {
                        progressNotify.Invoke(progressValue);
                    }

                }

                return MyResult<List<AsEcatParameterDataItem>>.OK(uploadAsEcatParameterDataItemList);
            }

            catch (Exception ex)
            {
                return MyResult<List<AsEcatParameterDataItem>>.Failure(ex.Message);
            }
            finally
            {
                if (!this.IsKeepCommunication)
                {
                    _communication.Close();
                }
            }
        }

        /// <summary>
        /// Downloads `fileData` to the device in several phases. It optionally checks the machine
        /// code, checks firmware support and asks to stop a running CPU. It then takes a download
        /// access code, writes the data in fragments, commits it to flash and polls until the
        /// device reports all words stored. Finally it releases the access code. Progress steps
        /// through 0 to 70, then 80, 90 and 100.
        /// </summary>
        private bool DownloadEcatFile(short slaveID, AsStructureGetDeviceDataAndCheck asStructureGetDeviceDataAndCheck, byte[] fileData, ReferenceBool isTaskCanceled, Action<int> progressNotify, bool isProjectFile)
        {
            var oldIsKeepCommunication = IsKeepCommunication;
            int retryCount = 0;
            int programWriteAddress = 1024; // This address is for eni file.
            if (isProjectFile)
            {
                programWriteAddress = 1026; // This address is for project file.
            }

            ushort getAccessCode = 0;

            try
            {
                if (!_communication.IsConnected())
                {
                    oldIsKeepCommunication = IsKeepCommunication;
                    IsKeepCommunication = true;
                    _communication.Open();
                }

                // A null device structure skips the machine-code check entirely; the firmware
                // check below always runs.
                if (asStructureGetDeviceDataAndCheck != null)
                {
                    if (!CheckEcatMachineCode(slaveID, asStructureGetDeviceDataAndCheck))
                    {
                        return false;
                    }
                }

                {
                    if (!GetSystemData(slaveID, out var asSystemData))
                    {
                        return false;
                    }

                    // check cpu version support
                    var result = CheckSupportEcatFcCpuMinVersion(asSystemData.CPUModuleVer);
                    if (!result.Result)
                    {
                        LastErrorMessage = result.ErrorMessage;
                        return result.Result;
                    }

                    // Writing is only done with the CPU stopped. If it is running, the user must
                    // confirm, and answering No cancels the download before any access code is
                    // taken.
                    if (asSystemData.CPUModuleStatus == ModuleStatus.RUN)
                    {
                        if (MyRestrictMessageBox.ShowDialog(
                            Language.TempStopStatus,
                            SolsaVel.Language.Common.Confirm,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question,
                            MessageBoxDefaultButton.Button1) == DialogResult.No)
                        {
                            return CommunicationFailedOrCancelled(Language.CancelDownload);
                        }

                        // modbus, 特殊處理.
                        if (!SetCpuOperationStatus(slaveID, OperationStatus.STOP, false))
                        {
                            return false;
                        }

                        // Short pause after the stop command before the access code is requested.
                        Thread.Sleep(100);
                    }
                }

                // 判定可否Download
                if (!GetAccessCode(slaveID, out var accessCode))
                {
                    return false;
                }
                getAccessCode = accessCode;

                // Splits the file into fragments of at most `MAX_WRITE_RAW_DATA_LENGTH` bytes.
                // Fragment k is written at offset k times that length, tracked by
                // `skipDataAddress`.
                var fileDataList = fileData.FragmentPacket((uint)MAX_WRITE_RAW_DATA_LENGTH);
                var skipDataAddress = 0;

                int totalBytes = fileData.Length;

                foreach (var item in fileDataList)
                {
                    if (isTaskCanceled.Value)
                    {
                        // UpDownloadBlockCount設定為0xFFFF後就不用釋放了, 因此不用因為工作取消, 而中斷.
                        return false;
                    }
                    // Exception code 0x7203 on function 0xC212 is handled by fetching a new access
                    // code and resending the same fragment. After `MAX_RETRY_COUNT` such replies
                    // the download fails; any other rejection fails at once.
                    while (retryCount < MAX_RETRY_COUNT)
                    {
                        // Write Setting Parameter --> Access Subroutines of Batch Write Program (Type:0x0402) --> PAM_20*40
                        _communication.AsPacketFactory.Set4212FuncParams((int)slaveID, (int)getAccessCode, programWriteAddress, skipDataAddress);
                        var sendPacket = _communication.AsPacketFactory.Pack(item, item.Length);
                        var receivePacket = _communication.SendAndReceive(sendPacket);

                        if (receivePacket.Length == 0)
                        {
                            return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                        }

                        if (!_communication.AsPacketFactory.Unpack(receivePacket))
                        {
                            if (_communication.AsPacketFactory.ResponseBlock.FuncCode == 0xC212 && _communication.AsPacketFactory.ResponseBlock.ExceptCode == 0x7203)
                            {
                                if (++retryCount >= MAX_RETRY_COUNT)
                                {
                                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                                }

                                if (!GetAccessCode(slaveID, out var _accessCode))
                                {
                                    return false;
                                }

                                getAccessCode = _accessCode;
                                continue;
                            }

                            return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                        }

                        break;
                    }

                    if (progressNotify != null)
                    {
                        // Reported before the offset advances, so the first fragment shows 0 and
                        // the value stays below 70. For example, with 3 equal fragments the
                        // reports are 0, 23 and 46.
                        progressNotify((int)(70 * skipDataAddress / (float)totalBytes));
                    }

                    skipDataAddress += MAX_WRITE_RAW_DATA_LENGTH;
                    Thread.Sleep(100);
                    // The retry budget applies per fragment, so it is reset for the next one.
                    retryCount = 0;
                }

                // The commit request gets its own retry budget, with the same access-code refresh
                // on 0x7203.
                retryCount = 0;
                while (retryCount < MAX_RETRY_COUNT)
                {
                    // 收到封包後 Write Setting Parameter  --> 將Write Link Buffer 資料 Write 到程式 Flash 區 (Type:0x0402)   INT_3B5
                    _communication.AsPacketFactory.Set4212FuncParamsAreaCode0003((int)slaveID, (int)getAccessCode);
                    var sendPacket = _communication.AsPacketFactory.Pack(null, 0);
                    var receivePacket = _communication.SendAndReceive(sendPacket);

                    if (receivePacket.Length == 0)
                    {
                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                    }

                    if (!_communication.AsPacketFactory.Unpack(receivePacket))
                    {
                        if (_communication.AsPacketFactory.ResponseBlock.FuncCode == 0xC212 && _communication.AsPacketFactory.ResponseBlock.ExceptCode == 0x7203)
                        {
                            if (++retryCount >= MAX_RETRY_COUNT)
                            {
                                return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                            }

                            if (!GetAccessCode(slaveID, out var _accessCode))
                            {
                                return false;
                            }

                            getAccessCode = _accessCode;
                            continue;
                        }

                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                    }

                    break;
                }
                if (progressNotify != null)
                    progressNotify(80);                  //Relative Address 12509 大致可以知道目前寫到Flash的進度.
                // Read Setting Parameters --> Read Link Buffer Operation Status (Type:0x0402) PAM_194*114  NoCompleted 0000 or Completed 0100 (1BC0)
                var getTotalDownloadBytes = (uint)fileData.Length;
                // The device counts in 16-bit words, so an odd byte count is rounded up. For
                // example, 1001 bytes become 1002, and the poll below ends once `RestoreQuantity`
                // reaches 501.
                if (getTotalDownloadBytes % 2 == 1)
                {
                    ++getTotalDownloadBytes;
                }
                int timeout = 60000; // 60 seconds.
                Stopwatch statusWatch = Stopwatch.StartNew();
                // Always false at this point, since the stopwatch has just started; it only lets
                // the loop run at least once.
                bool timeoutFlag = statusWatch.ElapsedMilliseconds > timeout;
                while (!timeoutFlag)
                {
                    if (isTaskCanceled.Value)
                    {
                        return false;
                    }

                    _communication.AsPacketFactory.Set4212FuncParamsAreaCode0002((int)slaveID, (int)getAccessCode);
                    var sendPacket = _communication.AsPacketFactory.Pack(null, 0);
                    var receivePacket = _communication.SendAndReceive(sendPacket);

                    if (receivePacket.Length == 0)
                    {
                        return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                    }

                    if (!_communication.AsPacketFactory.Unpack(receivePacket))
                    {
                        // During polling, a 0x7203 reply only refreshes the access code. There is
                        // no retry count here, so only the 60-second timeout or a cancel ends
                        // repeated refreshes.
                        if (_communication.AsPacketFactory.ResponseBlock.FuncCode == 0xC212 && _communication.AsPacketFactory.ResponseBlock.ExceptCode == 0x7203)
                        {
                            if (!GetAccessCode(slaveID, out var _accessCode))
                            {
                                return false;
                            }

                            getAccessCode = _accessCode;
                        }
                        else
                        {
                            return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                        }
                    }
                    else if (_communication.AsPacketFactory.ResponseBlock.RestoreQuantity * 2 >= getTotalDownloadBytes)
                    {
                        break;
                    }
                    timeoutFlag = statusWatch.ElapsedMilliseconds > timeout;
                }

                if (timeoutFlag)
                {
                    // A timeout means the device never reported the full word count, so it is
                    // reported with the word-count message.
                    return CommunicationFailedOrCancelled(Language.WordCountIncorrect);
                }

                if (progressNotify != null)
                    progressNotify(90);

                // 下載完成憑證:接收後 Write Setting Parameter --> Release Down load access code ( 0x13 ) In0x0402
                if (getAccessCode != 0)
                {
                    ReleaseAccessCode(slaveID, getAccessCode);
                }

                if (progressNotify != null)
                    progressNotify(100);
                Thread.Sleep(1000); // 增加下載程式下載完成後的延遲時間，避免部分機種下載完成後會直接跑異常
            }
            catch (Exception ex)
            {
                CommunicationFailedOrCancelled(ex.Message);
                // Forces a close in `finally` after any exception, and leaves
                // `IsKeepCommunication` false.
                oldIsKeepCommunication = false;    // if open communication fail, then close communication

                return false;
            }
            finally
            {
                if (!oldIsKeepCommunication)
                {
                    _communication.Close();
                }

                IsKeepCommunication = oldIsKeepCommunication;
            }

            return true;
        }

        /// <summary>
        /// Sends one packet and unpacks the reply with the AS packet factory. On a rejected reply
        /// it records the error text and exception code. On an exception it records only the
        /// message. The link is closed right after the send whenever `IsKeepCommunication` is
        /// false, so callers that need several exchanges must set the flag first.
        /// </summary>
        private bool SendAndReceive(byte[] sendData)
        {
            LastExceptionCode = 0;
            try
            {
                var receivePacket = _communication.SendAndReceive(sendData);

                if (!IsKeepCommunication)
                {
                    _communication.Close();
                }

                // `Unpack` runs on the bytes already received, so closing the link above does not
                // affect it.
                if (receivePacket.Length == 0 || !_communication.AsPacketFactory.Unpack(receivePacket))
                {
                    LastErrorMessage = _communication.AsPacketFactory.GetLastError();
                    LastExceptionCode = _communication.AsPacketFactory.ResponseBlock.ExceptCode;
                    return false;
                }
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.Message;
                if (!IsKeepCommunication)
                {
                    _communication.Close();
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uploads the CPU's EtherNet/IP data-exchange table and its tags. It checks that the CPU
        /// module number equals `expectedCpuMachineCode`, reads the remote IO configuration method,
        /// and reads the table version, verify codes and entries. It then reads the tag data into
        /// `tagRawData`. `uploadItem` stays null if it fails before the table read.
        /// </summary>
        public bool UploadCpuEipDataExchangeData(short slaveID, string prodType, uint expectedCpuMachineCode, ushort upDownloadBlockCount, ReferenceBool isTaskCanceled, out IList<DataExFwPacketAS> uploadItem, out TagRawData tagRawData)
        {
            tagRawData = new TagRawData();

            LastErrorMessage = string.Empty;
            uploadItem = null;

            // if the communication is closed, it should be opened and keep open.
            var oldIsKeepCommunication = this.IsKeepCommunication;

            try
            {
                // The keep flag is forced true before `GetSystemData` so that the link stays open
                // across all the following requests.
                this.IsKeepCommunication = true;
                if (!this.GetSystemData(0, out var msg))
                {
                    return CommunicationFailedOrCancelled(LastErrorMessage);
                }

                if (!_communication.IsConnected())
                {
                    _communication.Open();
                }

                {

                    if (msg.CPUModuleNo != expectedCpuMachineCode)
                    {
                        var source1 = prodType;
                        // The return value is ignored; if reading the name fails, `target` keeps
                        // the empty default from `GetProductName` and the message is still built.
                        GetProductName(slaveID, out var target);
                        var strErr = string.Format(Language.CpuIncorrect, source1, target);
                        return CommunicationFailedOrCancelled(strErr);
                    }
                }

                if (!GetRemoteIoConfigurationWay(slaveID, out var configurationWay))
                {
                    return false;
                }

                // The rotary-switch flag is true only for configuration values 0x0000 and 0x3344;
                // every other value means false.
                bool IsRotarySwitch = configurationWay == 0x0000 || configurationWay == 0x3344;

                {
                    if (!GetCpuEipDataExchangeTableVersion(slaveID, upDownloadBlockCount, out var structVer, out var blockCount))
                    {
                        return false;
                    }

                    // Any nonzero structure version selects the extended table layout, which
                    // decides the entry length and count used to read the table.
                    bool isExtended = structVer != 0;
                    var (structLen, structNum, _) = GetCpuEipDataExchangeTableLength(isExtended);

                    if (!GetCpuEipDataExchangeTableVerifyCodes(slaveID, blockCount, out var getDataExchangeCodes))
                    {
                        return false;
                    }

                    uploadItem = new List<DataExFwPacketAS>();
                    if (!ReadCpuEipDataExchangeTable(slaveID, getDataExchangeCodes, structNum, structLen, isExtended, IsRotarySwitch, ref uploadItem))
                    {
                        return false;
                    }
                }

                if (!UploadTagFromCpu(slaveID, isTaskCanceled, out tagRawData))
                {
                    return false;
                }
            }
            catch (IOException ex)
            {
                CommunicationFailedOrCancelled(ex.Message);
                return false;
            }
            finally
            {
                // The flag is restored before the close check, so unlike the other methods the
                // close depends directly on the caller's original setting.
                this.IsKeepCommunication = oldIsKeepCommunication;
                if (!this.IsKeepCommunication)
                {
                    _communication.Close();
                }
            }

            return true;
        }
    }
}
