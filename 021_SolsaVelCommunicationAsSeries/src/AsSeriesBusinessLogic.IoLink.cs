/*
 * Drives IO-Link work on an AS-series module over a shared PLC connection: a staged port scan,
 * ISDU request and answer exchange, Modbus process-data writes, device-setting and process-data
 * downloads, device-setting upload, and a parameter-write-finish command that retries with a
 * refreshed access code. Every exchange follows one order on _communication: set the function
 * parameters on a packet factory, Pack, SendAndReceive, Unpack, then read ResponseBlock. Failures
 * and cancellations go through CommunicationFailedOrCancelled, which records LastErrorMessage,
 * closes the connection and clears IsKeepCommunication. A scan writes a trigger at 0x658, waits,
 * polls status at 0x659 until no port is unfinished, then reads details for ports reporting a
 * device.
 */
using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.Protocol.IO_Link;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Logger;
using SolsaVel.Define.Enum;
using SolsaVel.Common.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace SolsaVel.Communication.AsSeries
{
    /// <summary>
    /// Provide PLC Communication function
    /// </summary>
    public abstract partial class AsSeriesBusinessLogic
    {
        /// <summary>
        /// Runs a single-module scan in five stages, each preceded by a cancellation check and a
        /// description update and followed by a progress value: main-module check (10), module
        /// presence check (20), scan trigger (40), status wait and poll (80), port detail read
        /// (100). The first failing stage's result is returned unchanged, so its ErrorMessage
        /// reaches the caller. No try block wraps the stages, so an exception thrown by a stage
        /// that does not catch its own leaves this method.
        /// </summary>
        public MyResult IOLinkScan(AsStructureGetDeviceDataAndCheck asStructureGetDeviceDataAndCheck, short slaveId, ushort prodCode, ref ScanMasterInfo scanModuleInfo, Action<String> descriptionNotify, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            // Checked before any exchange, so an already-cancelled task does nothing beyond the
            // Close inside CommunicationFailedOrCancelled and returns Result false with
            // Language.Cancel.
            if (isTaskCanceled.Value == true)
            {
                return new MyResult { Result = CommunicationFailedOrCancelled(Language.Cancel), ErrorMessage = Language.Cancel };
            }
            descriptionNotify(Language.PreparingToScan);
            /*Check Main Module, used to keep communication*/
            MyResult myResult = CheckMainModule(asStructureGetDeviceDataAndCheck, slaveId, isTaskCanceled, isNeedToCheckMainModule: true);
            if (!myResult.Result)
            {
                return myResult;
            }
            progressNotify(10);

            if (isTaskCanceled.Value == true)
            {
                return new MyResult { Result = CommunicationFailedOrCancelled(Language.Cancel), ErrorMessage = Language.Cancel };
            }
            descriptionNotify(Language.CheckIoLinkMaster);
            // Uses the slave, BID and SID carried in scanModuleInfo rather than the slaveId
            // argument, so the presence check targets the module being scanned.
            myResult = CheckModuleIsExisted(prodCode, scanModuleInfo.SlaveId, scanModuleInfo.BID, scanModuleInfo.SID, isTaskCanceled);
            if (!myResult.Result)
            {
                return myResult;
            }
            progressNotify(20);
            if (isTaskCanceled.Value == true)
            {
                return new MyResult { Result = CommunicationFailedOrCancelled(Language.Cancel), ErrorMessage = Language.Cancel };
            }
            descriptionNotify(Language.StartingScan);
            // From this write on, cancellations inside NoticeIOLinkScanByOneModule and
            // SetIOLinkScanStatus are handled by CancelIOLinkScan rather than only by closing the
            // connection.
            myResult = NoticeIOLinkScanByOneModule(scanModuleInfo, isTaskCanceled);
            if (!myResult.Result)
            {
                return myResult;
            }
            progressNotify(40);

            if (isTaskCanceled.Value == true)
            {
                return new MyResult { Result = CommunicationFailedOrCancelled(Language.Cancel), ErrorMessage = Language.Cancel };
            }
            descriptionNotify(Language.WaitingForScan);
            // Blocks for at least 10 seconds (20 waits of 500 ms) and up to about 15 seconds more
            // while polling, reporting its own progress values from 41 upward in the meantime.
            myResult = SetIOLinkScanStatus(scanModuleInfo, progressNotify, isTaskCanceled);
            if (!myResult.Result)
            {
                return myResult;
            }
            progressNotify(80);
            if (isTaskCanceled.Value == true)
            {
                return new MyResult { Result = CommunicationFailedOrCancelled(Language.Cancel), ErrorMessage = Language.Cancel };
            }
            descriptionNotify(Language.Scanning);
            myResult = IOLinkScanIfPortHasDevice(scanModuleInfo, isTaskCanceled);
            if (!myResult.Result)
            {
                return myResult;
            }
            progressNotify(100);
            return new MyResult { Result = true };
        }

        /// <summary>
        /// Writes raw bytes to consecutive registers of a slave through the Modbus packet factory's
        /// function-10 parameters and reports the outcome as a MyResult. The finally block closes
        /// the connection and clears IsKeepCommunication on every path, including success and a
        /// connection that was already open before the call, so each write is a self-contained
        /// session. Exceptions become Result false carrying the exception text.
        /// </summary>
        public MyResult WriteIoLinkProcessDataData(short slaveID, short startAddress, byte[] data)
        {
            try
            {
                if (!_communication.IsConnected())
                {
                    // IsKeepCommunication is raised only when this call opens the connection, yet
                    // finally clears it and closes in every case.
                    IsKeepCommunication = true;
                    _communication.Open();
                }
                // The quantity passed to Set10FuncParams is the data length in 16-bit registers,
                // rounded up, and the whole data array is packed as the payload.
                _communication.ModbusPacketFactory.Set10FuncParams(slaveID, startAddress, (short)((data.Length + 1) / 2));
                // Example: 5 data bytes give a quantity of (5+1)/2 = 3 registers, and Pack
                // receives all 5 bytes with length 5.
                byte[] packet = _communication.ModbusPacketFactory.Pack(data, data.Length);
                byte[] response = _communication.SendAndReceive(packet);
                // A failed Unpack returns the factory's last error without setting
                // LastErrorMessage; the finally block still closes the connection.
                if (!_communication.ModbusPacketFactory.Unpack(response))
                {
                    return new MyResult()
                    {
                        Result = false,
                        ErrorMessage = _communication.ModbusPacketFactory.GetLastError(),
                    };
                }
                return new MyResult()
                {
                    Result = true
                };
            }
            catch (Exception ex)
            {
                return new MyResult()
                {
                    Result = CommunicationFailedOrCancelled(ex.Message),
                    ErrorMessage = ex.Message
                };
            }
            finally
            {
                _communication.Close();
                IsKeepCommunication = false;
            }
        }
        /// <summary>
        /// Performs one ISDU exchange with a device behind the module: the request built by
        /// isduCommunicateInfo is written to area 0x0004 at address 0x0D00, then the answer is
        /// polled from address 0x0D80 of the same area until it reports Read_OK or Write_OK. Each
        /// poll stores the decoded answer in isduCommunicateInfo.IsduResult, which is where callers
        /// read the outcome. As with the Modbus write, finally closes the connection and clears
        /// IsKeepCommunication whatever the result.
        /// </summary>
        public MyResult IOLinkIsduCommunicate(IsduCommunicateInfo isduCommunicateInfo)
        {
            try
            {
                if (!_communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    _communication.Open();
                }
                /*write request*/
                /*packet*/
                int areaCode = 0x0004;
                int addressIndex = 0x0D00;

                /*isdu communicate command*/
                var isduRequestResult = isduCommunicateInfo.GetIsduRequest();
                // An invalid request is reported before anything is sent; the connection opened
                // above is still closed by finally.
                if (!isduRequestResult.Result)
                {
                    return new MyResult() { Result = false, ErrorMessage = isduRequestResult.ErrorMessage };
                }
                byte[] data = isduRequestResult.ReturnValue;


                // The length argument is in 16-bit words, rounded up: a 7-byte request is written
                // as (7+1)/2 = 4 words.
                _communication.AsPacketFactory.Set4253FuncParams(isduCommunicateInfo.SlaveId, isduCommunicateInfo.BID, isduCommunicateInfo.SID, areaCode, addressIndex, (data.Length + 1) / 2);
                byte[] writePacket = _communication.AsPacketFactory.Pack(data, data.Length);
                byte[] response = _communication.SendAndReceive(writePacket);
                // The empty-response test comes first, so Unpack is never called with an empty
                // array; CommunicationFailedOrCancelled closes the connection here and finally
                // calls Close again.
                if (response.Length == 0 || !_communication.AsPacketFactory.Unpack(response))
                {
                    CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                    return new MyResult { Result = false, ErrorMessage = _communication.AsPacketFactory.GetLastError() };
                }
                //just delay, communicate without delay will fail
                Thread.Sleep(200);


                /*read response*/
                /*packet*/

                int lenght = ((isduCommunicateInfo.DataByteLength + 5) + 1) / 2;
                // The read length in words covers the expected data plus 5 bytes, rounded up, with
                // a floor of 4 words: DataByteLength 0 gives (0+6)/2 = 3, raised to 4;
                // DataByteLength 10 gives (10+6)/2 = 8.
                if (lenght < 4)
                {
                    lenght = 4;
                }
                addressIndex = 0x0D80;

                // At most 25 polls with 200 ms between them, so the wait for an answer is bounded
                // to about 5 seconds plus transfer time; the read parameters are set again before
                // each Pack.
                for (int i = 0; i < 25; i++)
                {
                    _communication.AsPacketFactory.Set4254FuncParams(isduCommunicateInfo.SlaveId, isduCommunicateInfo.BID, isduCommunicateInfo.SID, areaCode, addressIndex, lenght);
                    writePacket = _communication.AsPacketFactory.Pack();
                    response = _communication.SendAndReceive(writePacket);
                    if (response.Length == 0 || !_communication.AsPacketFactory.Unpack(response))
                    {
                        CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                        return new MyResult { Result = false, ErrorMessage = _communication.AsPacketFactory.GetLastError() };
                    }
                    // SetIsduResult decodes the response data into isduCommunicateInfo.IsduResult,
                    // which the status test just below reads.
                    isduCommunicateInfo.SetIsduResult(_communication.AsPacketFactory.ResponseBlock.Data);
                    // Any other answer status leads to another poll instead of a return.
                    if (isduCommunicateInfo.IsduResult.IsduAnswer == IsduCommunicateStatus.Read_OK ||
                           isduCommunicateInfo.IsduResult.IsduAnswer == IsduCommunicateStatus.Write_OK)
                        return new MyResult { Result = true };
                    //just delay, communicate without delay will fail
                    Thread.Sleep(200);
                }
                // After the last poll the result is true whatever the answer status, so callers
                // tell the outcome apart by IsduResult.IsduAnswer.
                return new MyResult { Result = true };
            }
            catch (Exception ex)
            {
                return new MyResult { Result = CommunicationFailedOrCancelled(ex.Message), ErrorMessage = ex.Message };
            }
            finally
            {
                _communication.Close();
                IsKeepCommunication = false;
            }
        }

        /// <summary>
        /// Opens the connection if it is not already open and sets IsKeepCommunication, leaving the
        /// connection open on success so later calls can reuse it. A cancellation already requested
        /// closes it again and returns Result false with Language.Cancel; an exception from Open is
        /// returned as Result false with its message.
        /// </summary>
        public MyResult CheckCommgr(ReferenceBool isTaskCanceled)
        {
            try
            {
                if (!_communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    _communication.Open();
                }

                if (isTaskCanceled.Value == true)
                {
                    return new MyResult { Result = CommunicationFailedOrCancelled(Language.Cancel), ErrorMessage = Language.Cancel };
                }
                return new MyResult { Result = true };
            }
            catch (Exception ex)
            {
                return new MyResult { Result = CommunicationFailedOrCancelled(ex.Message), ErrorMessage = ex.Message };
            }
        }

        /// <summary>
        /// Opens the connection if needed and verifies the main module with CheckMachineCode,
        /// returning LastErrorMessage as the error text when that check fails. The connection stays
        /// open on both paths and exceptions are not caught here; the private overload below wraps
        /// this call with exception handling and closes the connection on failure.
        /// </summary>
        public MyResult CheckMainModule(AsStructureGetDeviceDataAndCheck asStructure, short slaveID)
        {
            if (!_communication.IsConnected())
            {
                IsKeepCommunication = true;
                _communication.Open();
            }
            if (!CheckMachineCode(slaveID, asStructure))
            {
                return new MyResult()
                {
                    Result = false,
                    ErrorMessage = LastErrorMessage
                };
            }
            return new MyResult { Result = true };
        }

        /// <summary>
        /// Sends the 0x4222 command with area code 0x0003 and the current access code, retrying
        /// after recoverable exception responses. True is returned only through the break after a
        /// successful Unpack; an empty response, a failing response whose function code is not
        /// 0xC222, or a failure once retryCount has reached MAX_RETRY_COUNT closes the connection
        /// and returns false. If MAX_RETRY_COUNT were 3, at most 4 sends would occur: failures on
        /// retries 0, 1 and 2 can recover, and a fourth failure ends through the retry-count test.
        /// </summary>
        protected bool Send4222ParameterWriteFinish(short slaveID, ReferenceInt refAccessCode)
        {
            int retryCount = 0;
            ushort accessCode = (ushort)refAccessCode.Value;
            do
            {
                _communication.AsPacketFactory.Set4222FuncParamsAreaCode0003(slaveID, accessCode);
                byte[] packet = _communication.AsPacketFactory.Pack();
                byte[] response = _communication.SendAndReceive(packet);
                if (response.Length == 0)
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
                if (_communication.AsPacketFactory.Unpack(response))
                {
                    break;
                }
                // Only a response with function code 0xC222 (0x4222 with the top bit set) goes on
                // to the exception-code handling; any other failing response ends the attempt.
                if (_communication.AsPacketFactory.ResponseBlock.FuncCode != 0xC222 || retryCount >= MAX_RETRY_COUNT)
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
                if (!HandleResponseBlockException(slaveID, ref accessCode))
                {
                    return false;
                }
                // Written back on each retry so that, after a 0x7203 recovery, the caller's
                // refAccessCode holds the newly acquired code even if a later attempt fails.
                refAccessCode.Value = accessCode;
                retryCount++;
            } while (retryCount <= MAX_RETRY_COUNT);
            return true;
        }

        /// <summary>
        /// Common failure exit: stores message in LastErrorMessage, closes the connection and
        /// clears IsKeepCommunication, then returns false so callers can assign it straight to
        /// MyResult.Result. When called twice on one failure path it only overwrites
        /// LastErrorMessage and calls Close again.
        /// </summary>
        protected bool CommunicationFailedOrCancelled(string message)
        {
            LastErrorMessage = message;
            _communication.Close();
            IsKeepCommunication = false;
            return false;
        }

        /// <summary>
        /// Decides from the response's exception code whether a failed 0x4222 exchange can be
        /// retried. 0x7203 releases the current access code and requests a new one into accessCode;
        /// 0x7406 allows a retry with the same code; any other code closes the connection through
        /// CommunicationFailedOrCancelled and returns false.
        /// </summary>
        protected bool HandleResponseBlockException(short slaveID, ref ushort accessCode)
        {
            switch (_communication.AsPacketFactory.ResponseBlock.ExceptCode)
            {
                case 0x7203:
                    ReleaseAccessCode(slaveID, accessCode);
                    // If GetAccessCode fails, false is returned without a call to
                    // CommunicationFailedOrCancelled here, and accessCode holds whatever
                    // GetAccessCode assigned to its out parameter.
                    if (!GetAccessCode(slaveID, out accessCode))
                    {
                        return false;
                    }
                    return true;
                case 0x7406:
                    return true;
                default:
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
            }
        }

        /// <summary>
        /// Wraps the public CheckMainModule with exception handling: a failed check is passed
        /// through CommunicationFailedOrCancelled so the connection is closed and LastErrorMessage
        /// set, and any exception, including one from Open, becomes Result false. With
        /// isNeedToCheckMainModule false only the cancellation check runs. The int slaveID is cast
        /// to short for the public overload.
        /// </summary>
        private MyResult CheckMainModule(AsStructureGetDeviceDataAndCheck asStructureGetDeviceDataAndCheck, int slaveID, ReferenceBool isTaskCanceled, bool isNeedToCheckMainModule)
        {
            try
            {
                /*Check Main Module, used to keep communication*/
                if (isNeedToCheckMainModule)
                {
                    MyResult myResult = CheckMainModule(asStructureGetDeviceDataAndCheck, (short)slaveID);
                    if (!myResult.Result)
                    {
                        return new MyResult { Result = CommunicationFailedOrCancelled(myResult.ErrorMessage), ErrorMessage = myResult.ErrorMessage };
                    }
                }
                if (isTaskCanceled.Value == true)
                {
                    return new MyResult { Result = CommunicationFailedOrCancelled(Language.Cancel), ErrorMessage = Language.Cancel };
                }
                return new MyResult { Result = true };
            }
            catch (Exception ex)
            {
                return new MyResult { Result = CommunicationFailedOrCancelled(ex.Message), ErrorMessage = ex.Message };
            }
        }

        /// <summary>
        /// Writes a device setting to one port with the 0x4257 command in area 0x0004; the payload
        /// comes from deviceSetting.Packet(), and a packing failure closes the connection before
        /// anything is sent.
        /// </summary>
        private MyResult DownloadDeviceSetting(int bid, int sid, int slaveID, byte portId, DeviceSetting deviceSetting, ReferenceBool isTaskCanceled)
        {
            try
            {
                _communication.AsPacketFactory.Set4257FuncParamsAreaCode0004(slaveID, bid, sid, portId);
                var myResult = deviceSetting.Packet();
                if (!myResult.Result)
                {
                    return new MyResult { Result = CommunicationFailedOrCancelled(myResult.ErrorMessage), ErrorMessage = myResult.ErrorMessage };
                }
                byte[] data = myResult.ReturnValue;
                byte[] packet = _communication.AsPacketFactory.Pack(data, data.Length);
                byte[] response = _communication.SendAndReceive(packet);
                // Cancellation is checked right after the exchange and before the response is
                // judged, so a cancel during the send reports Language.Cancel even if the response
                // also failed.
                if (isTaskCanceled.Value == true)
                {
                    return new MyResult { Result = CommunicationFailedOrCancelled(Language.Cancel), ErrorMessage = Language.Cancel };
                }
                if (response.Length == 0 || !_communication.AsPacketFactory.Unpack(response))
                {
                    string msg = string.Empty;
                    // Exception code 0x8578 is shown as Language.ModuleIsNotConsistent, while
                    // LastErrorMessage still receives the factory's raw error text.
                    if (_communication.AsPacketFactory.ResponseBlock.ExceptCode == 0x8578)
                    {
                        msg = Language.ModuleIsNotConsistent;
                    }
                    else
                    {
                        msg = _communication.AsPacketFactory.GetLastError();
                    }
                    return new MyResult
                    {
                        Result = CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError()),
                        ErrorMessage = msg
                    };
                }
                if (isTaskCanceled.Value == true)
                {
                    return new MyResult { Result = CommunicationFailedOrCancelled(Language.Cancel), ErrorMessage = Language.Cancel };
                }
                return new MyResult { Result = true };
            }
            catch (Exception ex)
            {
                return new MyResult { Result = CommunicationFailedOrCancelled(ex.Message), ErrorMessage = ex.Message };
            }
        }

        /// <summary>
        /// Writes the process data items to the module in area 0x0008 with the 0x4257 command, one
        /// packet per entry of ProcessDataListPacket(). A null source throws inside the try, so it
        /// is returned as Result false with the exception message; an empty item list returns
        /// success with no exchange. The loop stops at the first failing or cancelled packet, after
        /// the earlier packets have already been sent.
        /// </summary>
        private MyResult DownloadProcessData(ProcessData sourceProcessData, int bid, int sid, int slaveID, byte portId, ReferenceBool isTaskCanceled)
        {
            try
            {
                if (sourceProcessData == null)
                {
                    throw new InvalidOperationException();
                }
                if (!sourceProcessData.ProcessDataItemList.Any())
                {
                    return new MyResult { Result = true };
                }

                /*packet*/
                var processDataListPacket = sourceProcessData.ProcessDataListPacket();
                for (int i = 0; i < processDataListPacket.Count; i++)
                {
                    byte[] data = processDataListPacket[i];
                    // Parameters are set again before every packet, keeping the Set, Pack,
                    // SendAndReceive order used by every exchange in this class.
                    _communication.AsPacketFactory.Set4257FuncParamsAreaCode0008(slaveID, bid, sid);
                    byte[] packet = _communication.AsPacketFactory.Pack(data, data.Length);
                    byte[] response = _communication.SendAndReceive(packet);
                    if (isTaskCanceled.Value == true)
                    {
                        return new MyResult { Result = CommunicationFailedOrCancelled(Language.Cancel), ErrorMessage = Language.Cancel };
                    }
                    if (response.Length == 0 || !_communication.AsPacketFactory.Unpack(response))
                    {
                        string msg = string.Empty;
                        if (_communication.AsPacketFactory.ResponseBlock.ExceptCode == 0x8578)
                        {
                            msg = Language.ModuleIsNotConsistent;
                        }
                        else
                        {
                            msg = _communication.AsPacketFactory.GetLastError();
                        }
                        return new MyResult
                        {
                            Result = CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError()),
                            ErrorMessage = msg
                        };
                    }
                    if (isTaskCanceled.Value == true)
                    {
                        return new MyResult { Result = CommunicationFailedOrCancelled(Language.Cancel), ErrorMessage = Language.Cancel };
                    }
                }
                return new MyResult { Result = true };
            }
            catch (Exception ex)
            {
                return new MyResult { Result = CommunicationFailedOrCancelled(ex.Message), ErrorMessage = ex.Message };
            }
        }

        /// <summary>
        /// Reads a port's device setting with the 0x4258 command in area 0x0004 and decodes
        /// ResponseBlock.Data with DeviceSetting.Unpack. The failure, cancellation and exception
        /// paths all close the connection and return Result false with no ReturnValue.
        /// </summary>
        private MyResult<DeviceSetting> UploadDeviceSetting(int bid, int sid, int slaveID, byte portId, ReferenceBool isTaskCanceled)
        {
            try
            {
                _communication.AsPacketFactory.Set4258FuncParamsAreaCode0004(slaveID, bid, sid, portId);
                byte[] packet = _communication.AsPacketFactory.Pack();
                byte[] response = _communication.SendAndReceive(packet);
                if (isTaskCanceled.Value == true)
                {
                    return new MyResult<DeviceSetting> { Result = CommunicationFailedOrCancelled(Language.Cancel), ErrorMessage = Language.Cancel };
                }
                if (response.Length == 0 || !_communication.AsPacketFactory.Unpack(response))
                {
                    string msg = string.Empty;
                    // This read maps exception code 0x8583 to Language.ModuleIsNotConsistent,
                    // where the two download methods use 0x8578.
                    if (_communication.AsPacketFactory.ResponseBlock.ExceptCode == 0x8583)
                    {
                        msg = Language.ModuleIsNotConsistent;
                    }
                    else
                    {
                        msg = _communication.AsPacketFactory.GetLastError();
                    }
                    return new MyResult<DeviceSetting>
                    {
                        Result = CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError()),
                        ErrorMessage = msg
                    };
                }
                if (isTaskCanceled.Value == true)
                {
                    return new MyResult<DeviceSetting> { Result = CommunicationFailedOrCancelled(Language.Cancel), ErrorMessage = Language.Cancel };
                }
                /*first time read response to unpack*/
                DeviceSetting returnValue = DeviceSetting.Unpack(_communication.AsPacketFactory.ResponseBlock.Data);
                return new MyResult<DeviceSetting> { Result = true, ReturnValue = returnValue };
            }
            catch (Exception ex)
            {
                return new MyResult<DeviceSetting> { Result = CommunicationFailedOrCancelled(ex.Message), ErrorMessage = ex.Message };
            }
        }

        /// <summary>
        /// Triggers a scan on each module in list order and stops at the first one that fails or is
        /// cancelled, returning its result, so modules after it are not triggered. An empty list
        /// returns success without any exchange.
        /// </summary>
        private MyResult NoticeIOLinkScan(List<ScanMasterInfo> scanModuleList, ReferenceBool isTaskCanceled)
        {
            try
            {
                foreach (ScanMasterInfo scan in scanModuleList)
                {
                    MyResult myResult = NoticeIOLinkScanByOneModule(scan, isTaskCanceled);
                    /*fail or cancel*/
                    if (!myResult.Result)
                    {
                        return myResult;
                    }
                }
                return new MyResult { Result = true };
            }
            catch (Exception ex)
            {
                return new MyResult { Result = CommunicationFailedOrCancelled(ex.Message), ErrorMessage = ex.Message };
            }
        }

        /// <summary>
        /// Writes the scan trigger built by ScanPack(false) to address 0x658 of area 0x0004 on one
        /// module; a null pack returns Language.TheNumberOfMouthwashExceedsTheLimit without
        /// sending. Exceptions are not caught here: NoticeIOLinkScan wraps this call in a try,
        /// while IOLinkScan calls it directly.
        /// </summary>
        private MyResult NoticeIOLinkScanByOneModule(ScanMasterInfo scanModule, ReferenceBool isTaskCanceled)
        {
            byte[] data = scanModule.ScanPack(false);
            if (data == null)
            {
                return new MyResult { Result = false, ErrorMessage = Language.TheNumberOfMouthwashExceedsTheLimit };
            }
            // Length in words, rounded up: a 5-byte trigger is written as (5+1)/2 = 3 words.
            int lenght = (data.Length + 1) / 2;
            /*set first read scan status*/
            int areaCode = 0x0004;
            int addressIndex = 0x658;//0x0658--1616
            _communication.AsPacketFactory.Set4253FuncParams(scanModule.SlaveId, scanModule.BID, scanModule.SID, areaCode, addressIndex, lenght);
            byte[] writeTriggerInformationPacket = _communication.AsPacketFactory.Pack(data, data.Length);
            byte[] writeTriggerInformationResponse = _communication.SendAndReceive(writeTriggerInformationPacket);
            if (writeTriggerInformationResponse.Length == 0 || !_communication.AsPacketFactory.Unpack(writeTriggerInformationResponse))
            {
                CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                return new MyResult { Result = false, ErrorMessage = _communication.AsPacketFactory.GetLastError() };
            }
            // Cancellation is checked only after the trigger write, so it is handled by
            // CancelIOLinkScan instead of a plain close.
            if (isTaskCanceled.Value == true)
            {
                return CancelIOLinkScan(scanModule);
            }
            return new MyResult { Result = true };
        }

        /// <summary>
        /// Processes each module of scanInfoList in order: an initial wait for the first module, a
        /// status poll, then a port detail read, stopping at the first failure. The local functions
        /// capture isTaskCanceled, and the local SetIOLinkScanStatus shadows the class method of
        /// the same name, so the call inside Scan goes to the two-argument local version.
        /// Exceptions thrown by IOLinkScanIfPortHasDevice outside its try block are not caught here
        /// and leave Scan.
        /// </summary>
        private MyResult Scan(ref List<ScanMasterInfo> scanInfoList, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            /*read scan progress status*/
            MyResult SetIOLinkScanStatus(ScanMasterInfo iOLinkScan, int index)
            {
                // Polls the one-word scan status at 0x659 up to 30 times, 500 ms apart, giving a
                // module about 15 seconds before the retry-limit message with its BID and SID.
                // ScanStatusUnpack updates each port's ScanStatus, and polling ends once no port
                // is NotFinished. Unlike the class method, this version does no initial wait and
                // reports no progress.
                try
                {
                    int areaCode = 0x0004;
                    int addressIndex = 0x659;//0x659--1617
                    for (int i = 0; i < 30; i++)
                    {
                        if (isTaskCanceled.Value == true)
                        {
                            return CancelIOLinkScan(iOLinkScan);
                        }
                        _communication.AsPacketFactory.Set4254FuncParams(iOLinkScan.SlaveId, iOLinkScan.BID, iOLinkScan.SID, areaCode, addressIndex, 1);
                        byte[] triggerScanTriggerStatusPacket = _communication.AsPacketFactory.Pack();
                        byte[] triggerScanTriggerStatusResponse = _communication.SendAndReceive(triggerScanTriggerStatusPacket);
                        if (triggerScanTriggerStatusResponse.Length == 0 || !_communication.AsPacketFactory.Unpack(triggerScanTriggerStatusResponse))
                        {
                            CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                            return new MyResult { Result = false, ErrorMessage = _communication.AsPacketFactory.GetLastError() };
                        }
                        /*deal with status fx mapping*/
                        byte[] data = _communication.AsPacketFactory.ResponseBlock.Data;
                        MyResult myResult = iOLinkScan.ScanStatusUnpack(data);
                        if (!myResult.Result)
                        {
                            return myResult;
                        }
                        // All is true on an empty port list, so a module with no ports counts as
                        // finished here and then throws in IOLinkScanIfPortHasDevice.
                        if (iOLinkScan.ScanPortInfoList.All(x => x.ScanStatus.DeviceStatus != ScanDeviceStatus.NotFinished))
                        {
                            return new MyResult { Result = true };
                        }
                        Thread.Sleep(500);
                    }
                    return new MyResult { Result = false, ErrorMessage = string.Format(Language.TheLimitOfRetryTimes, iOLinkScan.BID, iOLinkScan.SID) };
                }
                catch (Exception ex)
                {
                    return new MyResult { Result = CommunicationFailedOrCancelled(ex.Message), ErrorMessage = ex.Message };
                }
            }

            // Reads scan details for each port that reports a device and stores the decoded
            // ScanInformation on that port; ports without a device are skipped. An empty port
            // list, and any status other than HasntDevice or HasDevice, throws
            // InvalidOperationException outside the try, so the exception propagates out of Scan.
            MyResult IOLinkScanIfPortHasDevice(ScanMasterInfo iOLinkScan)
            {
                if (!iOLinkScan.ScanPortInfoList.Any())
                {
                    throw new InvalidOperationException();
                }
                if (isTaskCanceled.Value == true)
                {
                    return CancelIOLinkScan(iOLinkScan);
                }
                foreach (ScanPortInfo scanPortInfo in iOLinkScan.ScanPortInfoList)
                {
                    /*deal with status and set to structure, write and read*/
                    switch (scanPortInfo.ScanStatus.DeviceStatus)
                    {
                        case ScanDeviceStatus.HasntDevice:
                            /*no action*/
                            break;
                        case ScanDeviceStatus.HasDevice:
                            /*get info about slave*/
                            try
                            {
                                _communication.AsPacketFactory.Set4252FuncParamsAreaCode0005(iOLinkScan.SlaveId, iOLinkScan.BID, iOLinkScan.SID, scanPortInfo.PortIndex);
                                byte[] readScanInfomationPacket = _communication.AsPacketFactory.Pack();
                                byte[] readScanInformationResponse = _communication.SendAndReceive(readScanInfomationPacket);
                                // This cancellation path closes the connection directly rather
                                // than calling CancelIOLinkScan, unlike the status checks before
                                // it.
                                if (isTaskCanceled.Value == true)
                                {
                                    return new MyResult { Result = CommunicationFailedOrCancelled(Language.Cancel), ErrorMessage = Language.Cancel };
                                }
                                if (readScanInformationResponse.Length == 0 || !_communication.AsPacketFactory.Unpack(readScanInformationResponse))
                                {
                                    CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                                    return new MyResult { Result = false, ErrorMessage = _communication.AsPacketFactory.GetLastError() };
                                }
                                scanPortInfo.ScanInformation = ScanInformation.Unpack(_communication.AsPacketFactory.ResponseBlock.Data);
                            }
                            catch (Exception ex)
                            {
                                return new MyResult { Result = CommunicationFailedOrCancelled(ex.Message), ErrorMessage = ex.Message };
                            }
                            break;
                        /*scanStatus.DeviceStatus == ScanDeviceStatus.NotFinished, never
                         if still want to check other port info(main module info part),but now we check one by one, so just skip
                        */
                        case ScanDeviceStatus.NotFinished:
                        default:
                            // NotFinished shares the default branch and throws, because the status
                            // poll only returns success after every port has left that state.
                            throw new InvalidOperationException();
                    }
                }
                return new MyResult { Result = true };
            }
            /*Scanning main body process*/
            for (int i = 0; i < scanInfoList.Count; i++)
            {
                ScanMasterInfo scanInfo = scanInfoList[i];
                MyResult myResult;
                // Only the first module waits: 20 steps of 500 ms give 10 seconds, reporting
                // progress 70, 75, 80 and 85 at k = 0, 5, 10 and 15; later modules are polled at
                // once.
                if (i == 0)
                {
                    /*first time,wait for 10 second before reading*/
                    for (int k = 0; k < 20; k++)
                    {
                        if (isTaskCanceled.Value == true)
                        {
                            return CancelIOLinkScan(scanInfo);
                        }
                        if (k % 5 == 0 && progressNotify != null)
                        {
                            progressNotify(70 + k);
                        }
                        Thread.Sleep(500);
                    }
                }
                // 85 is reported before each module's status poll, so for every module after the
                // first the value stays at 85 until the final 90.
                if (progressNotify != null)
                {
                    progressNotify(85);
                }
                /*Scanning Status Service*/
                myResult = SetIOLinkScanStatus(scanInfo, i);
                if (!myResult.Result)
                {
                    return myResult;
                }
                /*check if any port has device, if yes get infomation*/
                myResult = IOLinkScanIfPortHasDevice(scanInfo);
                /*scan fail*/
                if (!myResult.Result)
                {
                    return myResult;
                }
                // The module is stored back into its slot once its ports have been filled in.
                scanInfoList[i] = scanInfo;
            }
            if (progressNotify != null)
            {
                progressNotify(90);
            }
            return new MyResult { Result = true };
        }

        /// <summary>
        /// Waits 10 seconds in 20 steps of 500 ms, reporting progress 41 through 60, then polls the
        /// one-word scan status at address 0x659 up to 30 times, 500 ms apart, until
        /// ScanStatusUnpack leaves no port NotFinished. Reaching the limit returns
        /// Language.TheLimitOfRetryTimes formatted with the module's BID and SID. Cancellation is
        /// checked before each wait step and each poll and is handled by CancelIOLinkScan.
        /// </summary>
        private MyResult SetIOLinkScanStatus(ScanMasterInfo iOLinkScan, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            try
            {
                /*wait for 10 second before reading*/
                for (int i = 0; i < 20; i++)
                {
                    if (isTaskCanceled.Value == true)
                    {
                        return CancelIOLinkScan(iOLinkScan);
                    }
                    if (progressNotify != null)
                    {
                        progressNotify(40 + (i + 1));
                    }
                    Thread.Sleep(500);
                }
                int areaCode = 0x0004;
                int addressIndex = 0x659;//0x659--1617
                for (int i = 0; i < 30; i++)
                {
                    if (isTaskCanceled.Value == true)
                    {
                        return CancelIOLinkScan(iOLinkScan);
                    }
                    _communication.AsPacketFactory.Set4254FuncParams(iOLinkScan.SlaveId, iOLinkScan.BID, iOLinkScan.SID, areaCode, addressIndex, 1);
                    byte[] triggerScanTriggerStatusPacket = _communication.AsPacketFactory.Pack();
                    byte[] triggerScanTriggerStatusResponse = _communication.SendAndReceive(triggerScanTriggerStatusPacket);
                    if (triggerScanTriggerStatusResponse.Length == 0 || !_communication.AsPacketFactory.Unpack(triggerScanTriggerStatusResponse))
                    {
                        CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                        return new MyResult { Result = false, ErrorMessage = _communication.AsPacketFactory.GetLastError() };
                    }
                    /*deal with status fx mapping*/
                    byte[] data = _communication.AsPacketFactory.ResponseBlock.Data;
                    MyResult myResult = iOLinkScan.ScanStatusUnpack(data);
                    if (!myResult.Result)
                    {
                        return myResult;
                    }
                    // As in Scan, an empty port list counts as finished at this point.
                    if (iOLinkScan.ScanPortInfoList.All(x => x.ScanStatus.DeviceStatus != ScanDeviceStatus.NotFinished))
                    {
                        return new MyResult { Result = true };
                    }
                    // Progress rises only on even polls: i = 0 gives 60, i = 10 gives 60 + 15 =
                    // 75, and i = 11 reports nothing.
                    if (i % 2 == 0 && progressNotify != null)
                    {
                        progressNotify(60 + (int)Math.Round((i * 1.5), 0, MidpointRounding.AwayFromZero));
                    }
                    /*delay and retry*/
                    Thread.Sleep(500);
                }
                return new MyResult { Result = false, ErrorMessage = string.Format(Language.TheLimitOfRetryTimes, iOLinkScan.BID, iOLinkScan.SID) };
            }
            catch (Exception ex)
            {
                return new MyResult { Result = CommunicationFailedOrCancelled(ex.Message), ErrorMessage = ex.Message };
            }
        }

    }
}
