/*
 * Implements the EtherCAT operations of the AH-series link: reading the product name through
 * Modbus device identification, scanning the EtherCAT network, uploading the stored project image,
 * downloading or clearing ENI data, and writing EtherCAT parameters with read-back. The public
 * methods share the Communication object and the IsKeepCommunication flag. Most open the link when
 * it is closed and switch to the forward packet factory for the given bid and sid. They then run a
 * fixed sequence of AH or Modbus requests, and in finally restore the normal factory and either
 * close the link or keep it. The higher-level entry points first pass CheckEcatMachineCode, and
 * some also read and pre-check system data. Failures go through CommunicationFailedOrCancelled or
 * LastErrorMessage and come back as false or a failed result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;

using SolsaVel.Common;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Common.Communication.Protocol.Modbus;
using SolsaVel.Define.Enum;
using SolsaVel.Common.Interface.DescriptionFile;
using System.Linq.Expressions;
using SolsaVel.Communication.EtherCAT;
using SolsaVel.Language;

namespace SolsaVel.Communication.AhSeries
{
    public partial class AhSeries
    {
        /// <summary>
        /// Gets the name with a Modbus Read Device Identification request and returns true with
        /// productName set; on any failure productName stays empty and the method returns what
        /// CommunicationFailedOrCancelled returns.
        /// </summary>
        private bool GetProductName(int slaveID, out string productName)
        {
            // Assigned before any request so every failure path leaves the caller an empty name.
            productName = string.Empty;

            // Read Basic Identification
            this.Communication.ModbusPacketFactory.Set2BFuncParams((short)slaveID);

            // The request body is the MEI type 0x0E (device identification), read code 0x02 and
            // object id 5, as the inline comments label.
            byte[] sendData = new byte[]
            {
                0x0E,// MEI type
                0x02,// Object group 2
                0x05,// Specific ID 5
            };

            byte[] sendPacket = this.Communication.ModbusPacketFactory.Pack(sendData, sendData.Length);
            byte[] recvData = this.Communication.SendAndReceive(sendPacket);

            // Unpack checks the reply and stores it in ResponseBlock, which
            // GetObjectValueByObjectId parses next, so no other request may use this factory in
            // between.
            bool isOk = this.Communication.ModbusPacketFactory.Unpack(recvData);
            if (!isOk)
            {
                return CommunicationFailedOrCancelled(this.Communication.ModbusPacketFactory.GetLastError());
            }

            // Object 5 is looked up among the objects the device returned; if it is absent, the
            // failure is reported as a word-count error.
            MyResult<string> productResult = GetObjectValueByObjectId(5);
            if (!productResult.Result)
            {
                return CommunicationFailedOrCancelled(Language.WordCountIncorrect);
            }

            productName = productResult.ReturnValue;

            return true;
        }

        /// <summary>
        /// Parses the data left in the Modbus factory by the last Unpack and returns the first
        /// object whose id matches, as text. Example: object bytes 0x41 0x42 become the hex string
        /// "4142" and then the ASCII string "AB". Result is false when the data cannot be parsed or
        /// no object has that id.
        /// </summary>
        private MyResult<string> GetObjectValueByObjectId(byte objectId)
        {
            ReadBasicIdentification readBasicIdentification = new ReadBasicIdentification();
            if (!readBasicIdentification.Unpack(this.Communication.ModbusPacketFactory.ResponseBlock.Data))
            {
                return new MyResult<string>() { Result = false };
            }

            try
            {
                // First throws InvalidOperationException when no object matches, and the catch
                // below turns that into a failed result; Item3 holds the object's raw bytes.
                string objectValue = readBasicIdentification.ObjectDataList.First(x => x.Item1 == objectId).Item3.ByteArrayToHexString();
                string objectValueString = objectValue.ConvertHexStringToAsciiString();

                return new MyResult<string>() { Result = true, ReturnValue = objectValueString };
            }
            catch (System.InvalidOperationException)
            {
                return new MyResult<string>() { Result = false };
            }
        }

        /// <summary>
        /// True only when the read and write function strings equal "0x4221" and "0x4222" exactly;
        /// string == is ordinal and case-sensitive, so "0X4221" does not match.
        /// </summary>
        private bool IsHwconfigCpuParamRW(SolsaVel.Common.Interface.DescriptionFile.IParamRW paramRW)
        {
            return (paramRW.ReadFunc == "0x4221" && paramRW.WriteFunc == "0x4222");
        }

        /// <summary>
        /// Largest project size UploadEcatProject accepts: 4 × 1024 × 1024 = 4,194,304 bytes,
        /// computed in int and widened to ulong on each read.
        /// </summary>
        public static ulong ECAT_UI_PROJECT_MAX_SIZE => 4 * 1024 * 1024; // 4M

        /// <summary>
        /// Returns the modules found behind the slave, or an empty list when the machine-code check
        /// fails or an exception occurs. The isSupportedModules filter is used only on the
        /// extra-scan path. The finally block always closes the link and clears
        /// IsKeepCommunication, even when the link was already open on entry.
        /// </summary>
        public IEnumerable<IScanInfo> ScanECATNetwork(short slaveID, int bid, int sid, Func<uint/*hwIndex*/, uint /*revisionNo*/, uint/*productCode*/, bool /*isSupported*/> isSupportedModules, AhStructureGetDeviceDataAndCheck ahStructureGetDeviceDataAndCheck)
        {
            List<ScanInfo> results = new List<ScanInfo>();
            try
            {
                if (!this.Communication.IsConnected())
                {
                    // Keeps the link open across the several requests below; finally resets the
                    // flag.
                    IsKeepCommunication = true;
                    this.Communication.Open();
                }

                // Must come before any request so that the requests reach the addressed bid and
                // sid; finally undoes it.
                SwitchToForwardPacketFactoryIfNecessary(bid, sid);

                if(!CheckEcatMachineCode(slaveID, bid, sid, ahStructureGetDeviceDataAndCheck))
                {
                    return results;
                }

                // Devices that report extra-scan support get the extended scan with the module
                // filter; all others get the plain overload.
                if (IsSupportExtraScan(slaveID))
                {
                    return ExtraScanECATNetwork(slaveID, isSupportedModules);
                }

                // The scan result is computed before the finally block restores the factory and
                // closes the link.
                return ScanECATNetwork(slaveID);
            }
            catch(Exception ex)
            {
                // The message is recorded, and the empty list is returned instead of the exception
                // being rethrown.
                CommunicationFailedOrCancelled(ex.Message);
                return results;
            }
            finally
            {
                RestoreToNormalPacketFactoryIfNecessary(bid, sid);

                this.Communication.Close();
                IsKeepCommunication = false;
            }
        }

        /// <summary>
        /// Checks the machine code and system data, reads the size header, then reads the whole
        /// image into getTotalData. Returns true with getTotalData null when the size reads as
        /// ulong.MaxValue. Returns false with LastErrorMessage set when the size is zero or above
        /// ECAT_UI_PROJECT_MAX_SIZE. Unlike the scan, it restores the caller's IsKeepCommunication
        /// and closes the link only if it was not being kept.
        /// </summary>
        public bool UploadEcatProject(short slaveID, int bid, int sid, AhStructureGetDeviceDataAndCheck ahStructureGetDeviceDataAndCheck, Action<int> progressNotify, ReferenceBool isTaskCanceled, out byte[] getTotalData)
        {
            // Saved so that finally can give the caller back its own keep-open choice.
            bool isToKeepCommunication = IsKeepCommunication;
            getTotalData = null;

            try
            {
                IsKeepCommunication = true;

                // Switched once here, so the size and content reads below are called with
                // switchToForwardModeIfNecessary false and both run in forward mode.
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

                if(!PreCheckSystemData(slaveID, ahStructureGetDeviceDataAndCheck, ahSystemData))
                {
                    return false;
                }
                
                ulong fileSize;
                if (!UploadEcatProjectFileSize(slaveID, bid, sid, false, out fileSize))
                {
                    return false;
                }

                // This value counts as success without data; getTotalData stays null, so callers
                // must handle a true result with a null array.
                if (fileSize == ulong.MaxValue)
                {
                    return true;
                }

                // Example: a reported size of 5,000,000 exceeds 4,194,304 and is rejected before
                // any content is read.
                if (fileSize > ECAT_UI_PROJECT_MAX_SIZE)
                {
                    LastErrorMessage = Message.ECAT_ExceedMaxSize;
                    return false;
                }

                if (fileSize == 0)
                {
                    LastErrorMessage = Message.ECAT_NoData;
                    return false;
                }

                if (progressNotify != null)
                {
                    // Progress is 5 here and then runs 5 to 85 during the content read: a content
                    // percentage p maps to 5 + p × 0.8, so p = 50 gives 45.
                    progressNotify(5);
                }

                // Asks for fileSize + 32 bytes from offset 0, so the image also holds the 32-byte
                // block whose first 8 bytes gave the size.
                if (!UploadEcatProjectFileContent(slaveID, bid, sid, fileSize + 32, isTaskCanceled, (p) =>
                {
                    if (progressNotify != null)
                    {
                        progressNotify((int)(5 + p * 0.8));
                    }
                }, false, out getTotalData))
                {
                    return false;
                }

                return true;
            }
            finally
            {
                RestoreToNormalPacketFactoryIfNecessary(bid, sid);

                if (!isToKeepCommunication)
                {
                    this.Communication.Close();
                }

                IsKeepCommunication = isToKeepCommunication;
            }
        }

        /// <summary>
        /// Reads 32 bytes from offset 0 of the project area and returns the first 8 of them,
        /// byte-reversed, as the project size. The forward-mode switch is optional so that a caller
        /// already in forward mode can reuse this method. On failure, fileSize and the return value
        /// both come from ReadProjectDataFailed.
        /// </summary>
        public bool UploadEcatProjectFileSize(short slaveID, int bid, int sid, bool switchToForwardModeIfNecessary, out ulong fileSize)
        {
            bool isToKeepCommunication = IsKeepCommunication;

            try
            {
                // Opens the link only if it is closed and marks it kept for this call; finally
                // restores the saved flag and closes the link when it was not kept.
                if (!this.Communication.IsConnected())
                {
                    isToKeepCommunication = IsKeepCommunication;
                    IsKeepCommunication = true;
                    this.Communication.Open();
                }
                
                if (switchToForwardModeIfNecessary)
                {
                    SwitchToForwardPacketFactoryIfNecessary(bid, sid);
                }

                // Offset 0 and length 32 select the size header at the start of the project area.
                this.Communication.AhPacketFactory.Set4211FuncParamsProgramType0402(slaveID,
                                                                                        0,
                                                                                        32);

                byte[] packetData = this.Communication.AhPacketFactory.Pack(null, 0);

                if (!SendAndReceive(packetData))
                {
                    return ReadProjectDataFailed(out fileSize);
                }

                // On a little-endian machine BitConverter reads the bytes low-first and
                // ReverseBytes flips them, so the device sends the size high byte first: 00 00 00
                // 00 00 00 10 00 gives 4096.
                fileSize = BitConverter.ToUInt64(this.Communication.AhPacketFactory.ResponseBlock.Data, 0).ReverseBytes();
            }
            catch(Exception ex)
            {
                CommunicationFailedOrCancelled(ex.Message);
                // Makes finally close the link after an exception, whatever the saved state was.
                isToKeepCommunication = false;
                return ReadProjectDataFailed(out fileSize);
            }
            finally
            {
                if (switchToForwardModeIfNecessary)
                {
                    RestoreToNormalPacketFactoryIfNecessary(bid, sid);
                }

                if (!isToKeepCommunication)
                {
                    this.Communication.Close();
                }

                IsKeepCommunication = isToKeepCommunication;
            }

            return true;
        }

        /// <summary>
        /// Reads fileSize bytes of the project area into getTotalData in requests of at most 760
        /// bytes. It checks isTaskCanceled before each request and reports progress as a percentage
        /// of fileSize. Example: 2,000 bytes take requests of 760, 760 and 480 at offsets 0, 760
        /// and 1520, reporting 38, 76 and 100. On cancel, send failure or exception, getTotalData
        /// and the return value come from ReadProjectDataNotSupported.
        /// </summary>
        public bool UploadEcatProjectFileContent(short slaveID, int bid, int sid, ulong fileSize, ReferenceBool isTaskCanceled, Action<int> progressNotify, bool switchToForwardModeIfNecessary, out byte[] getTotalData)
        {
            bool isToKeepCommunication = IsKeepCommunication;
            // The whole buffer is allocated up front; a fileSize of 0 skips the loop and returns
            // true with an empty array.
            getTotalData = new byte[fileSize];

            ulong leftSize = fileSize;
            uint sendSize;
            // The device offset and the buffer offset grow by the same amount on every pass, so
            // they always stay equal.
            int receiveGetDataCurIndex = 0;
            int projectDataCurIndex = 0;

            try
            {
                if (!this.Communication.IsConnected())
                {
                    isToKeepCommunication = IsKeepCommunication;
                    IsKeepCommunication = true;
                    this.Communication.Open();
                }

                if (switchToForwardModeIfNecessary)
                {
                    SwitchToForwardPacketFactoryIfNecessary(bid, sid);
                }

                while (leftSize > 0)
                {
                    if (isTaskCanceled.Value)
                    {
                        CommunicationFailedOrCancelled(SolsaVel.Language.Common.Cancel);
                        return ReadProjectDataNotSupported(out getTotalData);
                    }

                    if (leftSize > 760)
                    {
                        sendSize = 760;
                    }
                    else
                    {
                        sendSize = (uint)leftSize;
                    }

                    this.Communication.AhPacketFactory.Set4211FuncParamsProgramType0402(slaveID,
                                                                                        projectDataCurIndex,
                                                                                        (int)sendSize);

                    byte[] packetData = this.Communication.AhPacketFactory.Pack(null, 0);

                    if (!SendAndReceive(packetData))
                    {
                        CommunicationFailedOrCancelled(LastErrorMessage);
                        return ReadProjectDataNotSupported(out getTotalData);
                    }

                    BinaryReader binaryReader = new BinaryReader(new MemoryStream(this.Communication.AhPacketFactory.ResponseBlock.Data));
                    // ReadBytes returns fewer bytes when the reply is short; Array.Copy still
                    // copies sendSize bytes and then throws, and the catch path reports the
                    // failure.
                    byte[] buffer = binaryReader.ReadBytes((int)sendSize);
                    Array.Copy(buffer, 0, getTotalData, receiveGetDataCurIndex, sendSize);

                    projectDataCurIndex += (int)sendSize;
                    leftSize -= sendSize;
                    receiveGetDataCurIndex += (int)sendSize;

                    // Integer percentage of the bytes received so far; UploadEcatProject rescales
                    // it into its 5 to 85 range.
                    if (progressNotify != null)
                        progressNotify((int)((float)100 * projectDataCurIndex / fileSize));
                }
            }
            catch(Exception ex)
            {
                CommunicationFailedOrCancelled(ex.Message);
                // As in the size read, an exception always closes the link in finally.
                isToKeepCommunication = false;
                return ReadProjectDataNotSupported(out getTotalData);
            }
            finally
            {
                if (switchToForwardModeIfNecessary)
                {
                    RestoreToNormalPacketFactoryIfNecessary(bid, sid);
                }

                if (!isToKeepCommunication)
                {
                    this.Communication.Close();
                }

                IsKeepCommunication = isToKeepCommunication;
            }

            return true;
        }

        /// <summary>
        /// Delegates to DownloadEcatFile with the flag true; the ENI variant below passes false and
        /// is otherwise the same.
        /// </summary>
        public bool DownloadEcatProjectUiFileContent(short slaveID, int bid, int sid, AhStructureGetDeviceDataAndCheck ahStructureGetDeviceDataAndCheck, byte[] projectUiFileData, ReferenceBool isTaskCanceled, Action<int> progressNotify)
        {
            return DownloadEcatFile(slaveID, bid, sid, ahStructureGetDeviceDataAndCheck, projectUiFileData, isTaskCanceled, progressNotify, true);
        }

        /// <summary>
        /// Same path as the UI-project download, with the flag false and the ENI file bytes as
        /// data.
        /// </summary>
        public bool DownloadEcatEniFile(short slaveID, int bid, int sid, AhStructureGetDeviceDataAndCheck ahStructureGetDeviceDataAndCheck, byte[] eniFileData, ReferenceBool isTaskCanceled, Action<int> progressNotify)
        {
            return DownloadEcatFile(slaveID, bid, sid, ahStructureGetDeviceDataAndCheck, eniFileData, isTaskCanceled, progressNotify, false);
        }

        /// <summary>
        /// Reports whether clearing the ENI setting is supported, read through GetAM521. If the
        /// machine-code check fails, the failure carries LastErrorMessage. If GetAM521 fails,
        /// reports false, or an exception occurs, the failure carries notSupportErrorMessage,
        /// because isSupport then stays false. The link is always closed afterwards.
        /// </summary>
        public MyResult IsSupportClearEniSetting(short slaveID, int bid, int sid, AhStructureGetDeviceDataAndCheck ahStructureGetDeviceDataAndCheck, string notSupportErrorMessage)
        {
            bool isSupport = false;
            try
            {
                if (!this.Communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    this.Communication.Open();
                }

                SwitchToForwardPacketFactoryIfNecessary(bid, sid);

                if (!CheckEcatMachineCode(slaveID, bid, sid, ahStructureGetDeviceDataAndCheck))
                {
                    return MyResult.Failure(LastErrorMessage);
                }

                if (!GetAM521(slaveID, out isSupport))
                {
                    return MyResult.Failure(notSupportErrorMessage);
                }
            }
            catch(Exception ex)
            {
                // The exception is recorded but not returned; isSupport keeps its value, so the
                // check after finally decides the result.
                CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                RestoreToNormalPacketFactoryIfNecessary(bid, sid);

                this.Communication.Close();
                IsKeepCommunication = false;
            }

            if (!isSupport)
            {
                return MyResult.Failure(notSupportErrorMessage);
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Starts the clear by setting the AM520 flag and then reads it back every 100 ms until it
        /// reads false. If the CPU is in TempStop, the user is asked first: No cancels, and Yes
        /// forces the CPU to run and waits 100 ms before the flag is set. Progress jumps to 100
        /// only after the flag reads false.
        /// </summary>
        public bool ClearEniSetting(short slaveID, int bid, int sid, AhStructureGetDeviceDataAndCheck ahStructureGetDeviceDataAndCheck, ReferenceBool isTaskCanceled, Action<int> progressNotify)
        {
            bool isToKeepCommunication = IsKeepCommunication;
            try
            {
                if (!this.Communication.IsConnected())
                {
                    isToKeepCommunication = IsKeepCommunication;
                    IsKeepCommunication = true;
                    this.Communication.Open();
                }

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

                if (ahSystemData.CPUModuleStatus == ModuleStatus.TempStop)
                {
                    // Blocks on a modal Yes/No dialog, with Yes as the default button.
                    if (MyRestrictMessageBox.ShowDialog(Language.TempStopStatus, SolsaVel.Language.Common.Confirm, System.Windows.Forms.MessageBoxButtons.YesNo,
                        System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No)
                    {
                        return CommunicationFailedOrCancelled(Language.CancelDownload);
                    }

                    if (!SetOperationStatus(slaveID, OperationStatus.ForceRun, 0, 0, false))
                    {
                        return false;
                    }
                    Thread.Sleep(100);
                }

                // Writing AM520 true starts the operation; the loop below waits until reading it
                // back gives false.
                if (!SetAM520(slaveID, true))
                {
                    return CommunicationFailedOrCancelled(this.Communication.AhPacketFactory.GetLastError());
                }

                bool is520Set;

                // Polls with no count limit; only a failed read ends it early, with the factory's
                // last error.
                do
                {
                    if (!GetAM520(slaveID, out is520Set))
                    {
                        return CommunicationFailedOrCancelled(this.Communication.AhPacketFactory.GetLastError());
                    }
                    Thread.Sleep(100);
                } while (is520Set);

                if (progressNotify != null)
                {
                    progressNotify(100);
                }
            }
            catch(Exception ex)
            {
                CommunicationFailedOrCancelled(ex.Message);
                // As elsewhere, an exception forces the link closed in finally.
                isToKeepCommunication = false;
                return false;
            }
            finally
            {
                RestoreToNormalPacketFactoryIfNecessary(bid, sid);

                if (!isToKeepCommunication)
                {
                    this.Communication.Close();
                }

                IsKeepCommunication = isToKeepCommunication;
            }

            return true;
        }

        /// <summary>
        /// Writes the parameter header and items to 1025 under an access code and sends the 0003
        /// request. It then checks with the 0002 request that the device reports the full length,
        /// and releases the access code. Last, it reads back the header and the item list into
        /// confirmAhEcatParameterData. An access-code-invalid reply (function 0xC212, exception
        /// 0x7203) fetches a new code and retries, up to MAX_RETRY_COUNT times. The finally block
        /// always closes the link and clears IsKeepCommunication.
        /// </summary>
        public bool EcatParameterDownload(short slaveID, int bid, int sid, AhStructureGetDeviceDataAndCheck ahStructureGetDeviceDataAndCheck, AhEcatParameterData ahEcatParameterData, Action<string> descriptionNotify, Action<int> progressNotify, ReferenceBool isTaskCanceled, out AhEcatParameterData confirmAhEcatParameterData)
        {
            byte[] packetData = null;
            byte[] recvData = null;

            int retryCount = 0;

            // Created up front so the out value is never null, even on an early return.
            confirmAhEcatParameterData = new AhEcatParameterData();
            try
            {
                if (!this.Communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    this.Communication.Open();
                }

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

                if(!PreCheckSystemData(slaveID, ahStructureGetDeviceDataAndCheck, ahSystemData))
                {
                    return false;
                }

                if (ahSystemData.CPUModuleStatus == ModuleStatus.TempStop)
                {
                    if (MyRestrictMessageBox.ShowDialog(Language.TempStopStatus, SolsaVel.Language.Common.Confirm, System.Windows.Forms.MessageBoxButtons.YesNo,
                        System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No)
                    {
                        return CommunicationFailedOrCancelled(Language.CancelDownload);
                    }

                    if (!SetOperationStatus(slaveID, OperationStatus.ForceRun, 0, 0, false))
                    {
                        return false;
                    }
                    Thread.Sleep(100);
                }

                ushort accessCode;
                // Every write and check request below carries this code; it is replaced whenever
                // the device rejects it as invalid.
                if (!GetAccessCode(slaveID, out accessCode))
                {
                    return false;
                }

                // Write Data
                int totalWriteCount = (ahEcatParameterData.ParameterDataItemList.Count + MAX_WRITE_ECAT_PARAMETER_COUNT - 1) / MAX_WRITE_ECAT_PARAMETER_COUNT;
                // totalWriteCount is the ceiling of items divided by batch size: 25 items in
                // batches of 10 give 3. With no items it is 0, and no write is sent.
                for (int i = 0; i < totalWriteCount; i++)
                {
                    // Batch 0 starts at byte 0 and carries the header, and later batches are
                    // shifted by the header length; with a batch of 10, item length D and header
                    // H, batch 2 starts at 20·D + H.
                    int writeOffset = i * MAX_WRITE_ECAT_PARAMETER_COUNT * ECAT_PARAMETER_DATA_LENGTH;
                    if (i != 0)
                    {
                        writeOffset += ECAT_PARAMETER_HEADER_LENGTH;
                    }

                    int writeCount = MAX_WRITE_ECAT_PARAMETER_COUNT;
                    // Only the last batch may be short: 25 items in batches of 10 give 10, 10 and
                    // 5.
                    if (i == totalWriteCount - 1)
                    {
                        writeCount = ahEcatParameterData.ParameterDataItemList.Count - i * MAX_WRITE_ECAT_PARAMETER_COUNT;
                    }

                    byte[] paramData = null;
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (BinaryWriter bw = new BinaryWriter(ms))
                        {
                            if (i == 0)
                            {
                                // Header fields go only into the first batch; the multi-byte
                                // fields are byte-reversed, and Reserve is written as it is.
                                bw.Write(ahEcatParameterData.ParameterNumber.ReverseBytes());
                                bw.Write(ahEcatParameterData.Reserve);
                                bw.Write(ahEcatParameterData.HeaderChecksum.ReverseBytes());
                                bw.Write(ahEcatParameterData.ParameterDataChecksum.ReverseBytes());
                            }

                            for (int x = 0; x < writeCount; x++)
                            {
                                int ecatIndex = i * MAX_WRITE_ECAT_PARAMETER_COUNT + x;

                                AhEcatParameterDataItem item = ahEcatParameterData.ParameterDataItemList[ecatIndex];

                                // This layout must match ECAT_PARAMETER_DATA_LENGTH, because the
                                // offsets and the later length check are computed from that
                                // constant; Data, ReadWriteCommand, ReadWriteStatue and Reserve
                                // are written without reversal.
                                bw.Write(item.NodeId.ReverseBytes());
                                bw.Write(item.ObjectIndex.ReverseBytes());
                                bw.Write(item.ObjectSubindex.ReverseBytes());
                                bw.Write(item.Data);
                                bw.Write(item.BaseDataTypes.ReverseBytes());
                                bw.Write(item.ReadWriteCommand);
                                bw.Write(item.ReadWriteStatue);
                                bw.Write(item.Reserve);
                            }

                            paramData = ms.ToArray();
                        }
                    }

                    // Each batch gets up to MAX_RETRY_COUNT attempts; only an access-code-invalid
                    // reply retries, and any other failure returns at once.
                    for (int z = 0; z < MAX_RETRY_COUNT; z++)
                    {
                        if (isTaskCanceled.Value)
                        {
                            ReleaseAccessCode(slaveID, accessCode);
                            return CommunicationFailedOrCancelled(Language.CancelDownload);
                        }

                        Communication.AhPacketFactory.Set4212FuncParams(slaveID, accessCode, 1025, writeOffset);

                        packetData = Communication.AhPacketFactory.Pack(paramData, paramData.Length);
                        recvData = Communication.SendAndReceive(packetData);

                        // An empty reply means the exchange itself failed, so it is not retried.
                        if (recvData.Length == 0)
                        {
                            return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                        }

                        if (Communication.AhPacketFactory.Unpack(recvData))
                        {
                            break;
                        }
                        else if (Communication.AhPacketFactory.ResponseBlock.FuncCode == 0xC212 && Communication.AhPacketFactory.ResponseBlock.ExceptCode == 0x7203)
                        {
                            // Access Code Invalid
                            if (z == MAX_RETRY_COUNT - 1)
                            {
                                // On the last attempt, an invalid access code is final.
                                return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                            }

                            // Fetches a fresh access code and resends the same batch at the same
                            // offset.
                            ushort tmpAccessCode;
                            if (!GetAccessCode(slaveID, out tmpAccessCode))
                            {
                                return false;
                            }

                            accessCode = tmpAccessCode;

                            retryCount++;
                        }
                        else
                        {
                            return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                        }
                    }

                    // Integer division: with 3 batches, 40 / 3 = 13, so progress reads 23, 36 and
                    // 49 after each batch.
                    int progressValue = 10 + (i + 1) * (40 / totalWriteCount);

                    if (progressNotify != null)
                    {
                        progressNotify(progressValue);
                    }
                }

                // The counter is reset so the 0003 request gets its own MAX_RETRY_COUNT attempts,
                // counted only on access-code-invalid replies.
                retryCount = 0;
                while (retryCount < MAX_RETRY_COUNT)
                {
                    if (isTaskCanceled.Value)
                    {
                        ReleaseAccessCode(slaveID, accessCode);
                        return CommunicationFailedOrCancelled(Language.CancelDownload);
                    }
                    Communication.AhPacketFactory.Set4212FuncParamsAreaCode0003(slaveID, accessCode);

                    packetData = Communication.AhPacketFactory.Pack(null, 0);
                    recvData = Communication.SendAndReceive(packetData);

                    if (recvData.Length == 0)
                    {
                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                    }

                    if (Communication.AhPacketFactory.Unpack(recvData))
                    {
                        break;
                    }
                    else if (Communication.AhPacketFactory.ResponseBlock.FuncCode == 0xC212 && Communication.AhPacketFactory.ResponseBlock.ExceptCode == 0x7203)
                    {
                        // Access Code Invalid

                        ushort tmpAccessCode;
                        if (!GetAccessCode(slaveID, out tmpAccessCode))
                        {
                            return false;
                        }

                        accessCode = tmpAccessCode;

                        retryCount++;
                    }
                    else
                    {
                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                    }
                }

                // Reached only when every attempt got access-code-invalid.
                if (retryCount >= MAX_RETRY_COUNT)
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }

                // Expected byte total: header plus items × item length. The check passes when
                // RestoreQuantity × 2 equals it, so RestoreQuantity counts 2-byte words; with a
                // 32-byte header and 10 items of 16 bytes, the device must report 96.
                uint sendSize = (uint)(ECAT_PARAMETER_HEADER_LENGTH + ahEcatParameterData.ParameterDataItemList.Count * ECAT_PARAMETER_DATA_LENGTH);

                // Check
                retryCount = 0;
                while (retryCount < MAX_RETRY_COUNT)
                {
                    if (isTaskCanceled.Value)
                    {
                        ReleaseAccessCode(slaveID, accessCode);
                        return CommunicationFailedOrCancelled(Language.CancelDownload);
                    }
                    Communication.AhPacketFactory.Set4212FuncParamsAreaCode0002(slaveID, accessCode);

                    packetData = Communication.AhPacketFactory.Pack(null, 0);
                    recvData = Communication.SendAndReceive(packetData);

                    if (recvData.Length == 0)
                    {
                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                    }

                    // A rejected check reply either renews the access code and retries or ends
                    // with the factory's last error.
                    if (!Communication.AhPacketFactory.Unpack(recvData))
                    {
                        if (Communication.AhPacketFactory.ResponseBlock.FuncCode == 0xC212 && Communication.AhPacketFactory.ResponseBlock.ExceptCode == 0x7203)
                        {
                            // Access Code Invalid

                            ushort tmpAccessCode;
                            if (!GetAccessCode(slaveID, out tmpAccessCode))
                            {
                                return false;
                            }

                            accessCode = tmpAccessCode;

                            retryCount++;
                        }
                        else
                        {
                            return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                        }
                    }
                    else if (Communication.AhPacketFactory.ResponseBlock.RestoreQuantity * 2 == sendSize)
                    {
                        break;
                    }
                    else
                    {
                        // A length mismatch is retried after 100 ms; on the MAX_RETRY_COUNT-th
                        // mismatch the method fails with WordCountIncorrect.
                        retryCount++;
                        if (retryCount == MAX_RETRY_COUNT)
                        {
                            return CommunicationFailedOrCancelled(Language.WordCountIncorrect);
                        }
                        Thread.Sleep(100);
                    }
                }

                if (retryCount >= MAX_RETRY_COUNT)
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }

                // Released once the check passes; the read-back below uses function 0x4211, which
                // takes no access code.
                ReleaseAccessCode(slaveID, accessCode);

                // 讀表頭
                Thread.Sleep(1000);
                // After a one-second pause, reads header-length bytes from offset 0 of 1025; only
                // the first 8, byte-reversed, are used as the parameter count.
                Communication.AhPacketFactory.Set4211FuncParams(slaveID, 1025, 0, ECAT_PARAMETER_HEADER_LENGTH);

                packetData = Communication.AhPacketFactory.Pack(null, 0);
                recvData = Communication.SendAndReceive(packetData);

                if (recvData.Length == 0 || !Communication.AhPacketFactory.Unpack(recvData))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }

                using (MemoryStream ms = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
                {
                    using (BinaryReader br = new BinaryReader(ms))
                    {
                        confirmAhEcatParameterData.ParameterNumber = br.ReadUInt64().ReverseBytes();
                    }
                }

                // Re-reads the item list up to MAX_RETRY_COUNT times, 3 seconds apart, while any
                // item is still Reading; if the attempts run out, the last list is kept and the
                // method still returns true.
                for (retryCount = 0; retryCount < MAX_RETRY_COUNT; retryCount++)
                {
                    // The access code was already released above, so a cancel here only reports.
                    if (isTaskCanceled.Value)
                    {
                        return CommunicationFailedOrCancelled(Language.CancelDownload);
                    }

                    // 讀資料
                    MyResult<List<AhEcatParameterDataItem>> itemResult = GetParameterDataItemList(slaveID, (int)confirmAhEcatParameterData.ParameterNumber, descriptionNotify, progressNotify, isTaskCanceled);
                    if (!itemResult.Result)
                    {
                        return CommunicationFailedOrCancelled(itemResult.ErrorMessage);
                    }

                    confirmAhEcatParameterData.ParameterDataItemList = itemResult.ReturnValue;

                    if (!itemResult.ReturnValue.Any(x => x.ReadWriteStatue == (ushort)ReadWriteStatue.Reading))
                    {
                        // 讀取完畢, 無資料為讀取中狀態
                        break;
                    }
                    else
                    {
                        Thread.Sleep(3000);
                    }
                }
            }
            catch(Exception ex)
            {
                // The reported result is returned after finally has closed the link.
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                // Always closes the link and clears IsKeepCommunication, whatever the state was on
                // entry.
                RestoreToNormalPacketFactoryIfNecessary(bid, sid);

                this.Communication.Close();
                IsKeepCommunication = false;
            }

            return true;
        }

    }
}
