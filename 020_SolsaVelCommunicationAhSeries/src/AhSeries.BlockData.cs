/*
 * Sends and reads blocks of data to and from the device over the shared Communication link. It
 * downloads a file image in three stages (chunks, then a closing request, then polling until the
 * device reports enough data), checks lock, password and machine codes first, reads the error log
 * and restarts firmware when needed, reads single coils, and uploads EIP data-exchange tables for
 * a CPU or for a module by rack and slot. Every exchange follows the same order: a Set…FuncParams
 * call loads the request into Communication.AhPacketFactory, then Pack, SendAndReceive and Unpack,
 * and the reply is read from ResponseBlock. The steps must not be interleaved, because the factory
 * holds both the pending request and the last reply. Requests to any rack and slot other than
 * (1,0) swap in a forwarding factory first. IsKeepCommunication decides whether helpers close the
 * link when they finish.
 */
using SolsaVel.Common.Utility.Extension;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Communication.AhSeries
{
    public partial class AhSeries
    {
        /// <summary>
        /// Only for Download file
        /// </summary>
        private bool DownloadEcatFile(short slaveID, int bid, int sid, Common.Interface.Communication.AhStructureGetDeviceDataAndCheck ahStructureGetDeviceDataAndCheck, byte[] fileData, Common.Utility.ReferenceBool isTaskCanceled, Action<int> progressNotify, bool isProjectFile)
        {
            // The caller's IsKeepCommunication value is captured so the finally block can restore
            // it and close the link only if the caller did not ask to keep it open.
            var lastIsKeepCommunication = IsKeepCommunication;
            var retryCount = 0;
            // The value is sent with each chunk request in stage one; project files use 1026
            // instead of 1024.
            int waitUnlockTime = 1024;

            if (isProjectFile)
            {
                waitUnlockTime = 1026;
            }

            ushort accesstCode = 0;

            try
            {
                // When this method opens the link itself, IsKeepCommunication is forced to true.
                // Without that, helpers such as CheckEcatMachineCode would close the connection in
                // their own finally blocks in the middle of the download.
                if (!Communication.IsConnected())
                {
                    lastIsKeepCommunication = IsKeepCommunication;
                    IsKeepCommunication = true;
                    Communication.Open();
                }

                // From here on, every request goes through the forwarding factory when bid/sid is
                // not (1,0). The finally block swaps it back on every exit path.
                SwitchToForwardPacketFactoryIfNecessary(bid, sid);

                // The machine-code check is skipped when no check structure is given. The lock and
                // password checks below still run.
                if (ahStructureGetDeviceDataAndCheck != null && !CheckEcatMachineCode(slaveID, bid, sid, ahStructureGetDeviceDataAndCheck))
                {
                    return false;
                }

                if (!GetSystemData(slaveID, out var systemData))
                {
                    return false;
                }

                if (!PreCheckSystemData(slaveID, ahStructureGetDeviceDataAndCheck, systemData))
                {
                    return false;
                }

                // A device in NORUN state needs the user's consent to stop. After STOP is set, a
                // 100 ms pause gives the device time before the access code is requested.
                if (systemData.CPUModuleStatus == Define.Enum.ModuleStatus.NORUN)
                {
                    if (Common.CustomUI.MyRestrictMessageBox.ShowDialog(Language.TempStopStatus, SolsaVel.Language.Common.Confirm, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No)
                    {
                        return CommunicationFailedOrCancelled(Language.CancelDownload);
                    }

                    if (!SetOperationStatus(slaveID, Define.Enum.OperationStatus.STOP, 0, 0, false))
                    {
                        return false;
                    }
                    System.Threading.Thread.Sleep(100);
                }

                // The access code is sent with every download request. It may be replaced during
                // the loops below when the device rejects it.
                if (!GetAccessCode(slaveID, out var accesstCodeValue))
                {
                    return false;
                }

                accesstCode = accesstCodeValue;
                // The file is split into chunks of at most AH_MAX_DATA_BYTE_LENGTH bytes.
                // wordIndex holds the offset of the chunk being sent and grows by that constant
                // after each chunk, so it is a byte offset.
                List<byte[]> packetList = fileData.FragmentPacket((uint)AH_MAX_DATA_BYTE_LENGTH);
                int wordIndex = 0;
                int originalDataLength = fileData.Length;

                #region 段1
                // Cancellation is checked only between chunks; a chunk already being sent or
                // retried is finished first.
                foreach (var packet in packetList)
                {
                    if (isTaskCanceled.Value)
                    {
                        return false;
                    }

                    // The same chunk is resent while the device answers with FuncCode 0xC212 and
                    // ExceptCode 0x7203. Each such answer fetches a fresh access code and uses one
                    // of MAX_RETRY_COUNT attempts. Any other rejected reply ends the download.
                    while (retryCount < MAX_RETRY_COUNT)
                    {
                        Communication.AhPacketFactory.Set4212FuncParams(slaveID, accesstCode, waitUnlockTime, wordIndex);
                        byte[] sendData = Communication.AhPacketFactory.Pack(packet, packet.Length);
                        byte[] receiveData = Communication.SendAndReceive(sendData);

                        if (receiveData.Length == 0)
                        {
                            return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                        }

                        if (Communication.AhPacketFactory.Unpack(receiveData))
                        {
                            break;
                        }
                        else if (Communication.AhPacketFactory.ResponseBlock.FuncCode == 0xC212 && Communication.AhPacketFactory.ResponseBlock.ExceptCode == 0x7203)
                        {
                            if (!GetAccessCode(slaveID, out var accesstCodeValue1))
                            {
                                return false;
                            }

                            accesstCode = accesstCodeValue1;
                            retryCount++;
                        }
                        else
                        {
                            return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                        }
                    }

                    // This is reached only when every attempt got the 0xC212/0x7203 answer, so the
                    // chunk was never accepted.
                    if (retryCount >= MAX_RETRY_COUNT)
                    {
                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                    }

                    if (progressNotify != null)
                    {
                        // Progress is reported before wordIndex advances, so stage one covers
                        // roughly 0 to 70. For example, a 10000-byte file sent in 1000-byte chunks
                        // reports 35 for the chunk at offset 5000, and 63 for the last chunk.
                        progressNotify((int)((float)(70 * wordIndex) / originalDataLength));
                    }

                    wordIndex += AH_MAX_DATA_BYTE_LENGTH;
                    System.Threading.Thread.Sleep(100);
                    // The retry budget applies to each chunk separately, so it is reset before the
                    // next one.
                    retryCount = 0;
                }
                #endregion

                #region 段2
                // Stage two is a single request with no payload, sent through
                // Set4212FuncParamsAreaCode0003. It uses the same refresh-and-retry rule as the
                // chunks.
                retryCount = 0;
                while (retryCount < MAX_RETRY_COUNT)
                {
                    Communication.AhPacketFactory.Set4212FuncParamsAreaCode0003(slaveID, accesstCode);
                    byte[] sendData = Communication.AhPacketFactory.Pack(null, 0);
                    byte[] receiveData = Communication.SendAndReceive(sendData);

                    if (receiveData.Length == 0)
                    {
                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                    }

                    if (Communication.AhPacketFactory.Unpack(receiveData))
                    {
                        break;
                    }
                    else if (Communication.AhPacketFactory.ResponseBlock.FuncCode == 0xC212 && Communication.AhPacketFactory.ResponseBlock.ExceptCode == 0x7203)
                    {
                        if (!GetAccessCode(slaveID, out var accesstCodeValue1))
                        {
                            return false;
                        }

                        accesstCode = accesstCodeValue1;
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

                if (progressNotify != null)
                {
                    progressNotify(80);
                }

                // The expected length is rounded up to an even number because the device count
                // compared below is doubled. For example, 10001 bytes becomes 10002, which needs a
                // count of 5001.
                var allDataLength = (uint)fileData.Length;
                if ((allDataLength % 2) != 0)
                {
                    allDataLength++;
                }

                // Stage three is bounded only by this 60-second stopwatch. Access-code refreshes
                // inside it do not consume MAX_RETRY_COUNT.
                const int RETRY_TIMEOUT = 60000;
                var timeoutWatch = System.Diagnostics.Stopwatch.StartNew();
                // The stopwatch has just started, so this is false and the loop always runs at
                // least once.
                bool isTimeout = timeoutWatch.ElapsedMilliseconds > RETRY_TIMEOUT;

                #region 段3
                // The device is polled with Set4212FuncParamsAreaCode0002 requests, sent back to
                // back with no pause, until RestoreQuantity * 2 reaches the padded length.
                while (!isTimeout)
                {
                    if (isTaskCanceled.Value)
                    {
                        return false;
                    }

                    Communication.AhPacketFactory.Set4212FuncParamsAreaCode0002(slaveID, accesstCode);
                    byte[] sendData = Communication.AhPacketFactory.Pack(null, 0);
                    byte[] receiveData = Communication.SendAndReceive(sendData);

                    if (receiveData.Length == 0)
                    {
                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                    }

                    if (!Communication.AhPacketFactory.Unpack(receiveData))
                    {
                        // A 0xC212/0x7203 reply here only replaces the access code, and the loop
                        // polls again with the new one.
                        if (Communication.AhPacketFactory.ResponseBlock.FuncCode == 0xC212 && Communication.AhPacketFactory.ResponseBlock.ExceptCode == 0x7203)
                        {
                            if (!GetAccessCode(slaveID, out var accesstCodeValue1))
                            {
                                return false;
                            }

                            accesstCode = accesstCodeValue1;
                        }
                        else
                        {
                            return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                        }
                    }
                    else
                    {
                        // RestoreQuantity is doubled before comparing it with a byte length. This
                        // treats it as a count of 2-byte units.
                        if (Communication.AhPacketFactory.ResponseBlock.RestoreQuantity * 2 >= allDataLength)
                        {
                            break;
                        }
                    }

                    isTimeout = timeoutWatch.ElapsedMilliseconds > RETRY_TIMEOUT;
                }
                #endregion

                // Running out of the 60 seconds means the device never reported the full length,
                // and the failure is reported with the WordCountIncorrect message.
                if (isTimeout)
                {
                    return CommunicationFailedOrCancelled(Language.WordCountIncorrect);
                }

                if (progressNotify != null)
                {
                    progressNotify(90);
                }

                // A zero code is never released. On this path the code comes from GetAccessCode,
                // possibly refreshed during the loops.
                if (accesstCode != 0)
                {
                    ReleaseAccessCode(slaveID, accesstCode);
                }
                #endregion

                if (progressNotify != null)
                {
                    progressNotify(100);
                }

                /// 段1送完时,可能EtherCAT仍在解指令中,恐Go online送错步骤
                System.Threading.Thread.Sleep(1000);
            }
            catch (Exception ex)
            {
                // Setting lastIsKeepCommunication to false makes the finally block close the link
                // after any exception, even if the caller had asked to keep it open.
                CommunicationFailedOrCancelled(ex.Message);
                lastIsKeepCommunication = false;
                return false;
            }
            finally
            {
                // The normal factory is put back before the link may be closed, so the next
                // exchange starts on the direct path.
                RestoreToNormalPacketFactoryIfNecessary(bid, sid);

                if (!lastIsKeepCommunication)
                {
                    Communication.Close();
                }

                IsKeepCommunication = lastIsKeepCommunication;
            }

            return true;
        }

        /// <summary>
        /// Checks the lock flags in LockInfo against the caller's credentials. The high byte is
        /// compared with PLCID_LOCK and the low byte with the two password-protection values. For
        /// example, LockInfo 0x0102 splits into high byte 0x01 and low byte 0x02.
        /// </summary>
        private bool PreCheckSystemData(short slaveID, Common.Interface.Communication.AhStructureGetDeviceDataAndCheck ahStructureGetDeviceDataAndCheck, Common.Communication.Protocol.AH.AhSystemData ahSystemData)
        {
            if ((ahSystemData.LockInfo >> 8) == PLCID_LOCK)
            {
                // When the ID lock is set, the supplied PlcId is compared through
                // ComparePlcIdOrPassword with false as the flag, the same call used for passwords
                // with true.
                if (!ComparePlcIdOrPassword(slaveID, false, ahStructureGetDeviceDataAndCheck.PlcId))
                {
                    return false;
                }
            }
            else if (!string.IsNullOrEmpty(ahStructureGetDeviceDataAndCheck?.PlcId))
            {
                LastErrorMessage = SolsaVel.Language.Message.NoPlcID;
                return false;
            }

            if ((ahSystemData.LockInfo & 0xFF) == PLCPASSWORD_R_PROTECTION || (ahSystemData.LockInfo & 0xFF) == PLCPASSWORD_W_PROTECTION)
            {
                if (string.IsNullOrEmpty(ahStructureGetDeviceDataAndCheck.PlcPassword))
                {
                    // With no stored password the user is prompted. A password entered here is
                    // written back into the structure, so later calls with the same structure do
                    // not prompt again. Cancelling the prompt returns false without setting
                    // LastErrorMessage.
                    if (Common.CustomUI.MyPasswordRequest.ShowDialogAskPassword(null, out var plcPassword) == System.Windows.Forms.DialogResult.OK)
                    {
                        ahStructureGetDeviceDataAndCheck.PlcPassword = plcPassword;
                    }
                    else
                    {
                        return false;
                    }
                }

                if (!ComparePlcIdOrPassword(slaveID, true, ahStructureGetDeviceDataAndCheck.PlcPassword))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the whole error log and, if it holds the 0x3D00 entry, restarts firmware and waits
        /// for the scan to finish.
        /// </summary>
        private bool Diagnosis(short slaveID)
        {
            if (!GetSystemData(slaveID, out Common.Communication.Protocol.AH.AhSystemData systemData))
            {
                return false;
            }

            // ErrorLogAmount from the system data is passed with start 0 and a record limit of
            // 0xFFFF.
            Communication.AhPacketFactory.Set4226FuncParams(slaveID, startIndex: 0, noOfRecords: 0xFFFF, systemData.ErrorLogAmount);
            byte[] sendData = Communication.AhPacketFactory.Pack(null, 0);

            if (!SendAndReceive(sendData))
            {
                return false;
            }

            var receivedErrorLog = new List<Common.Communication.Protocol.AH.AhErrorLogData>();

            // The response Data is cut into fixed BYTE_LENGTH slices, one per record. Record i
            // starts at i * BYTE_LENGTH, so record 2 starts at 2 * BYTE_LENGTH. The sendData
            // variable is reused for each slice.
            for (int i = 0; i < Communication.AhPacketFactory.ResponseBlock.NoOfRecords; i++)
            {
                Common.Communication.Protocol.AH.AhErrorLogData newErrorLog = new Common.Communication.Protocol.AH.AhErrorLogData();
                sendData = Communication.AhPacketFactory.ResponseBlock.Data.Skip(i * Common.Communication.Protocol.AH.AhErrorLogData.BYTE_LENGTH).Take(Common.Communication.Protocol.AH.AhErrorLogData.BYTE_LENGTH).ToArray();
                newErrorLog.Unpack(sendData);
                receivedErrorLog.Add(newErrorLog);
            }

            if (receivedErrorLog.Any(x => x.ErrorCode == 0x3D00)) //0x3D00 原拓展站重开机告警
            {
                if (!RestartFirmware(slaveID))
                {
                    return false;
                }

                ushort scanStatus = STATUS_SCAN;

                // The scan status is polled every 100 ms until STATUS_RESTART_DONE, with no time
                // limit. A failed status read throws instead of returning false, so it reaches the
                // caller's exception handling.
                do
                {
                    if (!GetScanStatus(slaveID, ref scanStatus, isMdp: true))
                    {
                        throw new Exception("Get scan status failure");
                    }
                    System.Threading.Thread.Sleep(100);
                }
                while (scanStatus != STATUS_RESTART_DONE);
            }

            return true;
        }

        /// <summary>
        /// Writes one word to parameter address 0x1838 in ECAT_SCAN_AREA through the 4253 request.
        /// The payload is the value 4 passed through ReverseBytes and the BinaryWriter.
        /// </summary>
        private bool RestartFirmware(short slaveID)
        {
            //1:执行 0:不执行 应在5~50ms内执行
            Communication.AhPacketFactory.Set4253FuncParams(slaveID, mode: 1, parameter: 0, fieldbusModuleAddress: ECAT_SCAN_AREA, parameterAddress: 0x1838, writeDataWordLength: 0x01);

            var stream = new System.IO.MemoryStream();
            var writer = new System.IO.BinaryWriter(stream);
            byte[] data = null;
            writer.Write(((short)4).ReverseBytes());
            data = stream.ToArray();
            writer.Close();
            stream.Close();

            byte[] sendData = Communication.AhPacketFactory.Pack(data, data.Length);

            if (!SendAndReceive(sendData))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// These wrappers bind fixed coil addresses to GetCoilValue and SetCoilValue. Address
        /// 0x90000208 is the only one here that is both read and written.
        /// </summary>
        private bool GetAM511(short slaveID, out bool data)
            => GetCoilValue(slaveID, 0x900001FF, out data);

        private bool GetAM521(short slaveID, out bool data)
            => GetCoilValue(slaveID, 0x90000209, out data);

        private bool SetAM520(short slaveID, bool onOff)
            => SetCoilValue(slaveID, 0x90000208, 1, new byte[] { (byte)(onOff ? 1 : 0) });

        private bool GetAM520(short slaveID, out bool data)
            => GetCoilValue(slaveID, 0x90000208, out data);

        /// <summary>
        /// The request payload is the 4-byte address, reversed from BitConverter's host order into
        /// big-endian, followed by 0x00 0x01 for a count of one. For 0x90000208 the six bytes are
        /// 90 00 02 08 00 01.
        /// </summary>
        private bool GetCoilValue(short slaveID, uint beginAddr, out bool data)
        {
            data = false;

            Communication.AhPacketFactory.Set4201FuncParams(slaveID);
            var coils = new List<byte>();
            coils.AddRange(BitConverter.GetBytes(beginAddr).Reverse());
            coils.Add(0);
            coils.Add(0x01);
            var sendData = Communication.AhPacketFactory.Pack(coils.ToArray(), 6);

            if (!SendAndReceive(sendData))
            {
                return false;
            }

            var responseData = Communication.AhPacketFactory.ResponseBlock.Data;
            // The reply must hold at least a 2-byte count and one data byte, otherwise the method
            // returns false with data left false.
            if (responseData == null || responseData.Length < 3)
            {
                return false;
            }

            var resStream = new System.IO.MemoryStream(responseData);
            var resReader = new System.IO.BinaryReader(resStream);

            // This local function swaps the two bytes of the big-endian count read by
            // BinaryReader. For example, a raw read of 0x0100 becomes 1.
            UInt16 ReverseBytes(UInt16 value)
            {
                return (UInt16)((value & 0xFFU) << 8 | ((value & 0xFF00U) >> 8));
            }

            var byteCount = ReverseBytes(resReader.ReadUInt16());
            var dataBytes = resReader.ReadBytes(byteCount);
            // The coil counts as on only when the first data byte is exactly 1. An empty data
            // block gives false.
            data = dataBytes.Length > 0 && dataBytes[0] == 1;

            resStream.Close();
            resReader.Close();
            return true;
        }

        /// <summary>
        /// Rack 1, slot 0 is addressed directly. Any other pair builds a new forwarding factory,
        /// which later requests use until it is replaced.
        /// </summary>
        private void SwitchToForwardPacketFactoryIfNecessary(int bid, int sid)
        {
            if (bid != 1 || sid != 0)
            {
                Communication.AhPacketFactory = new Common.Communication.Protocol.AH.AhForwardPacketFactory(bid, sid, 0);
            }
        }

        private void RestoreToNormalPacketFactoryIfNecessary(int bid, int sid)
        {
            if (bid != 1 || sid != 0)
            {
                // A new default factory is created, not the one that was in place before the
                // switch, so any state held by the earlier factory is gone.
                Communication.AhPacketFactory = new Common.Communication.Protocol.AH.AhPacketFactory();
            }
        }

        /// <summary>
        /// The expected code is compared with what the device reports. On the direct path it comes
        /// from GetMachineCode; when forwarded, it comes from CPUModuleNo in the system data.
        /// </summary>
        private bool CheckEcatMachineCode(short slaveID, int bid, int sid, Common.Interface.Communication.AhStructureGetDeviceDataAndCheck ahStructureGetDeviceDataAndCheck)
        {
            var isForwarded = (bid != 1 || sid != 0);

            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }

                ushort productCode = 0;

                if (!isForwarded)
                {
                    if (!GetMachineCode(slaveID, out var productCode1))
                    {
                        return false;
                    }

                    productCode = productCode1;
                }
                else
                {
                    if (!GetSystemData(slaveID, out var systemData))
                    {
                        return false;
                    }
                    productCode = systemData.CPUModuleNo;
                }

                // CpuCode is parsed as hex, so "1A2" means 0x01A2. Text that is not hex throws,
                // and the catch below handles it like a communication failure.
                if (ushort.Parse(ahStructureGetDeviceDataAndCheck.CpuCode, System.Globalization.NumberStyles.HexNumber) != productCode)
                {
                    var prodType = ahStructureGetDeviceDataAndCheck.ProductInfoName;
                    // The device code is turned back into a hex string and looked up in
                    // ModuleMachineCode to get a display name for the error message.
                    var cpuType = (productCode.ToString("X").GetEnumValueFromPrimaryKeyword<Define.Enum.ModuleMachineCode>()).GetDisplayName();
                    LastErrorMessage = string.Format(Language.CpuIncorrect, prodType, cpuType);
                    return false;
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                // The link stays open when the caller set IsKeepCommunication. DownloadEcatFile
                // sets it for this reason before calling this method.
                if (!IsKeepCommunication)
                {
                    Communication.Close();
                }
            }

            return true;
        }

        /// <summary>
        /// Uploads the CPU's EIP table in order: machine-code check, table header, verify codes,
        /// then the table body. Each step feeds values into the next.
        /// </summary>
        public bool UploadCpuEipDataExchangeData(short slaveID, string prodType, uint expectedCpuMachineCode, ushort upDownloadBlockCount, out IList<DataExFwPacketAH> uploadItem)
        {
            IsKeepCommunication = true;
            LastErrorMessage = string.Empty;
            uploadItem = null;

            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }

                if (!GetSystemData(0, out var systemData))
                {
                    return CommunicationFailedOrCancelled(LastErrorMessage);
                }

                // On a mismatch, the product name is read from the device only to build the
                // message. Its return value is not checked.
                if (systemData.CPUModuleNo != expectedCpuMachineCode)
                {
                    var prodName = prodType;
                    GetProductName(slaveID, out string cpuName);
                    string msg = string.Format(Language.CpuIncorrect, prodName, cpuName);
                    return CommunicationFailedOrCancelled(msg);
                }

                if (!GetCpuEipDataExchangeTableVersion(slaveID, upDownloadBlockCount, out short connTblVer, out short maxConn))
                {
                    return false;
                }

                // A nonzero table version selects the tag layout, and the lengths used for the
                // body read depend on it.
                bool useTag = connTblVer != 0;
                var (cfgDataLength, totalLength, _) = GetCpuEipDataExchangeTableLength(useTag);

                if (!GetCpuEipDataExchangeTableVerifyCodes(slaveID, maxConn, out var verifyCodeRecord))
                {
                    return false;
                }

                uploadItem = new List<DataExFwPacketAH>();

                if (!ReadCpuEipDataExchangeTable(slaveID, verifyCodeRecord, totalLength, cfgDataLength, useTag, ref uploadItem))
                {
                    return false;
                }
            }
            catch (System.IO.IOException ex)
            {
                CommunicationFailedOrCancelled(ex.Message);
                return false;
            }
            finally
            {
                if (!IsKeepCommunication)
                {
                    Communication.Close();
                }
            }

            return true;
        }

        /// <summary>
        /// Same upload sequence as the CPU version, but for the module at rack bid and slot sid. It
        /// first validates the rack count and the module's machine code from the 4255 reply.
        /// </summary>
        public bool UploadModuleEipDataExchangeData(short slaveID, bool isRedundant, ushort expectedModuleMachineCode, byte bid, byte sid, ushort upDownloadBlockCount, out IList<DataExFwPacketAH> uploadItem)
        {
            IsKeepCommunication = true;
            LastErrorMessage = string.Empty;
            uploadItem = null;

            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }

                if (isRedundant)
                {
                    // Redundant systems send 0x8000 as slaveIDSetting instead of 0.
                    Communication.AhPacketFactory.Set4255FuncParams(slaveID, slaveIDSetting: 0x8000);
                }
                else
                {
                    Communication.AhPacketFactory.Set4255FuncParams(slaveID, slaveIDSetting: 0x00);
                }

                byte[] sendData = Communication.AhPacketFactory.Pack(null, 0);
                byte[] receiveData = Communication.SendAndReceive(sendData);

                if (receiveData.Length == 0 || !Communication.AhPacketFactory.Unpack(receiveData))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }

                if (receiveData.Length < 9)
                {
                    return CommunicationFailedOrCancelled("IOConn, PLC_ERROR");
                }

                // The rack count is a big-endian word at bytes 7 and 8. It is reversed in place
                // before BitConverter reads it in host order.
                Array.Reverse(receiveData, 7, 2);
                UInt16 rackCount = BitConverter.ToUInt16(receiveData, 7);
                if (bid > rackCount)
                {
                    return CommunicationFailedOrCancelled("IOConn, RACK_OUTRANGE");
                }

                // Module entries are 10 bytes each and start at byte 15, with the machine code 2
                // bytes into each entry. For sid 3 the code is at byte 47, so the reply must be at
                // least 49 bytes long.
                if (receiveData.Length < 15 + sid * 10 + 4)
                {
                    return CommunicationFailedOrCancelled("IOConn, PLC_ERROR");
                }

                Array.Reverse(receiveData, 15 + sid * 10 + 2, 2);
                UInt16 moduleMachineCode = BitConverter.ToUInt16(receiveData, 15 + sid * 10 + 2);
                if (moduleMachineCode != expectedModuleMachineCode)
                {
                    return CommunicationFailedOrCancelled("IOConn, PLC_ERROR");
                }

                if (!GetModuleEipDataExchangeTableVersion(slaveID, bid, sid, upDownloadBlockCount, out short connTblVer, out short maxConn))
                {
                    return false;
                }

                bool useTag = connTblVer != 0;
                // Module tables use the same length calculation as CPU tables.
                var (cfgDataLength, totalLength, _) = GetCpuEipDataExchangeTableLength(useTag);

                if (!GetModuleEipDataExchangeTableVerifyCodes(slaveID, bid, sid, maxConn, out var verifyCodeRecord))
                {
                    return false;
                }

                uploadItem = new List<DataExFwPacketAH>();

                if (!ReadModuleEipDataExchangeTable(slaveID, bid, sid, verifyCodeRecord, totalLength, cfgDataLength, useTag, ref uploadItem))
                {
                    return false;
                }
            }
            catch (System.IO.IOException ex)
            {
                CommunicationFailedOrCancelled(ex.Message);
                return false;
            }
            finally
            {
                if (!IsKeepCommunication)
                {
                    Communication.Close();
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the 4-word table header from area 0x600 at address 0 with a 4221 request.
        /// </summary>
        protected bool GetCpuEipDataExchangeTableVersion(short slaveID, ushort upDownloadBlockCount, out short connTblVer, out short maxConn)
        {
            // connTblVer = 0 => 純 EIP
            // connTblVer = 1 => EIP ver2 但沒有設定Tag
            // connTblVer >= 2 => EIP ver2 有設定Tag

            connTblVer = 0;
            maxConn = 0;
            Communication.AhPacketFactory.Set4221FuncParams(
                slaveID,
                areaCode: 0x600,
                readStartAddress: 0x00,
                readWordLength: 0x04 /* EIP 及 EIP ver2 Header 長度固定8byte(4words) */
            );

            byte[] sendData = Communication.AhPacketFactory.Pack(null, 0);
            byte[] receiveData = Communication.SendAndReceive(sendData);

            return DecodeEipDataExchangeTableVersionResponse(receiveData, upDownloadBlockCount, out connTblVer, out maxConn);
        }

        /// <summary>
        /// Same header read as the CPU version, but addressed to a rack and slot with a 4254
        /// request.
        /// </summary>
        protected bool GetModuleEipDataExchangeTableVersion(short slaveID, int bid, int sid, ushort upDownloadBlockCount, out short connTblVer, out short maxConn)
        {
            connTblVer = 0;
            maxConn = 0;

            Communication.AhPacketFactory.Set4254FuncParams(
                slaveID,
                rackAddress: bid,
                slotAddress: sid,
                areaCode: 0x600,
                readStartAddress: 0x00,
                readWordLength: 0x04 /* EIP 及 EIP ver2 Header 長度固定8byte(4words) */
            );

            byte[] sendData = Communication.AhPacketFactory.Pack(null, 0);
            byte[] receiveData = Communication.SendAndReceive(sendData);

            return DecodeEipDataExchangeTableVersionResponse(receiveData, upDownloadBlockCount, out connTblVer, out maxConn);
        }

        protected bool DecodeEipDataExchangeTableVersionResponse(byte[] receiveData, ushort upDownloadBlockCount, out short connTblVer, out short maxConn)
        {
            // connTblVer = 0 => 純 EIP
            // connTblVer = 1 => EIP ver2 但沒有設定Tag
            // connTblVer >= 2 => EIP ver2 有設定Tag

            connTblVer = 0;
            maxConn = 0;

            if (receiveData.Length == 0 || !Communication.AhPacketFactory.Unpack(receiveData))
            {
                return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
            }

            // Fifteen bytes are the minimum needed to reach the maxConn word at bytes 13 and 14.
            if (receiveData.Length < 15)
            {
                return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
            }

            // Both header fields are big-endian words reversed in place: maxConn at bytes 13 and
            // 14, and the table version at bytes 9 and 10.
            Array.Reverse(receiveData, 13, 2);
            maxConn = BitConverter.ToInt16(receiveData, 13);

            Array.Reverse(receiveData, 9, 2);
            connTblVer = BitConverter.ToInt16(receiveData, 9);

            bool useTag = connTblVer != 0;
            GetCpuEipDataExchangeTableLength(useTag);

            // The result is true when the device can hold at least upDownloadBlockCount
            // connections. Otherwise the failure is reported as EXCEED_MAX and that call's result
            // is returned. For example, maxConn 16 with 20 blocks fails.
            return maxConn >= upDownloadBlockCount || CommunicationFailedOrCancelled("IOConn: EXCEED_MAX");
        }

        /// <summary>
        /// Both reads target area 0x610 with maxConn words each. The first starts at address 0 and
        /// the second at address maxConn.
        /// </summary>
        protected bool GetCpuEipDataExchangeTableVerifyCodes(short slaveID, short maxConn, out uint[] verifyCodeRecord)
        {
            return GetEipDataExchangeTableVerifyCodes(
                () => { Communication.AhPacketFactory.Set4221FuncParams(slaveID, areaCode: 0x610, 0x0000, maxConn); },
                () => { Communication.AhPacketFactory.Set4221FuncParams(slaveID, areaCode: 0x610, (int)maxConn, (int)maxConn); },
                maxConn,
                out verifyCodeRecord
            );
        }

        protected bool GetModuleEipDataExchangeTableVerifyCodes(short slaveID, int bid, int sid, short maxConn, out uint[] verifyCodeRecord)
        {
            return GetEipDataExchangeTableVerifyCodes(
                () => { Communication.AhPacketFactory.Set4254FuncParams(slaveID, bid, sid, 0x0610, 0, maxConn); },
                () => { Communication.AhPacketFactory.Set4254FuncParams(slaveID, bid, sid, 0x0610, (int)maxConn, (int)maxConn); },
                maxConn, out verifyCodeRecord
            );
        }

        /// <summary>
        /// Fills verifyCodeRecord with maxConn uint values from two reads of maxConn words each.
        /// Each read supplies 2 * maxConn bytes, which is maxConn / 2 values. With maxConn 4, the
        /// first reply fills values 0 and 1 and the second fills values 2 and 3.
        /// </summary>
        protected bool GetEipDataExchangeTableVerifyCodes(Action packetFactorySetFunction1, Action packetFactorySetFunction2, short maxConn, out uint[] verifyCodeRecord)
        {
            packetFactorySetFunction1();
            byte[] sendData = Communication.AhPacketFactory.Pack(null, 0);
            byte[] receiveData = Communication.SendAndReceive(sendData);

            if (receiveData.Length == 0 || !Communication.AhPacketFactory.Unpack(receiveData))
            {
                verifyCodeRecord = new uint[0];
                return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
            }

            // A negative maxConn is rejected before it can be used as an array size, and the reply
            // must contain 2 * maxConn data bytes after the 9-byte offset.
            if (maxConn < 0 || receiveData.Length < 9 + 2 * maxConn)
            {
                verifyCodeRecord = new uint[0];
                return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
            }

            verifyCodeRecord = new uint[maxConn];
            // Each 4-byte group is reversed in place, so the raw BlockCopy into the uint array
            // reads each value as big-endian on a little-endian host.
            for (int i = 0; i < maxConn / 2; i++)
            {
                Array.Reverse(receiveData, 9 + 4 * i, 4);
            }

            Buffer.BlockCopy(receiveData, 9, verifyCodeRecord, 0, 2 * maxConn);
            packetFactorySetFunction2();
            sendData = Communication.AhPacketFactory.Pack(null, 0);
            receiveData = Communication.SendAndReceive(sendData);

            if (receiveData.Length == 0 || !Communication.AhPacketFactory.Unpack(receiveData))
            {
                verifyCodeRecord = new uint[0];
                return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
            }

            if (receiveData.Length < 9 + 2 * maxConn)
            {
                verifyCodeRecord = new uint[0];
                return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
            }

            for (int i = 0; i < maxConn / 2; i++)
            {
                Array.Reverse(receiveData, 9 + 4 * i, 4);
            }

            // The destination offset is in bytes, so 2 * maxConn lands right after the first half
            // of the array.
            Buffer.BlockCopy(receiveData, 9, verifyCodeRecord, 2 * maxConn, 2 * maxConn);

            return true;
        }

        /// <summary>
        /// The callback receives a block index and starts that block's read at index * 4096 in area
        /// 0x0601, for half of totalLength in words. Block 2 starts at address 8192.
        /// </summary>
        protected bool ReadCpuEipDataExchangeTable(short slaveID, uint[] verifyCodeRecord, int totalLength, int cfgDataLength, bool useTag, ref IList<DataExFwPacketAH> uploadItem)
        {
            return ReadEipDataExchangeTable(
                (count) => { Communication.AhPacketFactory.Set4221FuncParams(slaveID, 0x0601, count * 4096, totalLength / 2); },
                verifyCodeRecord, totalLength, cfgDataLength, useTag, ref uploadItem
            );
        }

        /// <summary>
        /// The rack and slot version of the same table read, using a 4254 request with the same
        /// area, addresses and length.
        /// </summary>
        protected bool ReadModuleEipDataExchangeTable(short slaveID, int bid, int sid, uint[] verifyCodeRecord, int totalLength, int cfgDataLength, bool useTag, ref IList<DataExFwPacketAH> uploadItem)
        {
            return ReadEipDataExchangeTable(
                (count) => { Communication.AhPacketFactory.Set4254FuncParams(slaveID, bid, sid, 0x0601, count * 4096, totalLength / 2); },
                verifyCodeRecord, totalLength, cfgDataLength, useTag, ref uploadItem
            );
        }
    }
}
