/*
 * Drives a parameter backup (upload from a device into INI text) and a parameter restore (an INI
 * file written back to the device) over a request/response connection. Progress goes to a callback
 * as 0 to 100. UploadBackup and DownloadRestore each run a fixed sequence of steps. In each step a
 * Send helper builds a request through the shared packet factory, sends it, and hands the reply to
 * a parser that fills out values and the shared _checkStatus flag. Mode switches and status checks
 * sit in loops that retry up to RetryTimes with one-second pauses while _checkStatus stays false.
 * Failures come back as false with the reason in LastErrorMessage, and device-side restore errors
 * are written to the application log.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using SolsaVel.Language;
using SolsaVel.Define.Enum;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility.IO;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Communication.Protocol.EIPNET;

namespace SolsaVel.Communication.Qip
{
    public class ParamBackupRestoreCommunication
    {
        #region private variables
        /// <summary>
        /// Upper bound on attempts in every retry loop of the two public operations. Each attempt
        /// after the first sleeps 1000 ms, so three attempts add two seconds of waiting to a step
        /// before the loop gives up with _checkStatus still false.
        /// </summary>
        public static readonly int RetryTimes = 3;
        /// <summary>
        /// Mode values written by Send470115 to WriteDeviceStatusSettingAddress. 0x03 is written on
        /// entering backup mode and 0x04 on entering restore mode; both End values write 0x00 when
        /// leaving either mode.
        /// </summary>
        public static readonly byte StartUploadParamBackup = 0X03;
        public static readonly byte EndUploadParamBackup = 0X00;
        public static readonly byte StartDownloadParamRestore = 0X04;
        public static readonly byte EndDownloadParamRestore = 0X00;
        public static readonly int WriteDeviceStatusSettingAddress = 1;
        /// <summary>
        /// Start addresses and counts for the 470114 status reads. The support check reads 0x0C
        /// items from address 0x00 but inspects only the first two data bytes. The mode checks read
        /// from 0x0B: one item while switching modes and three items after a restore.
        /// </summary>
        public static readonly byte ReadDeviceStatusStartAddressCheckSupportParamBackup = 0X00;
        public static readonly byte ReadDeviceStatusStartAddressCheckParamBackupMode = 0X0B;
        /// <summary>
        /// Not used as an address: this 0 is the result value that CheckParamBackupStatus and
        /// CheckEndParamBackupStatus accept as success.
        /// </summary>
        public static readonly byte ReadDeviceStatusStartAddressCheckSuccess = 0X00;
        public static readonly byte ReadDeviceStatusCheckSupportParamBackup = 0x0C;
        public static readonly byte ReadDeviceStatusCheckParamBackupMode = 0X01;
        public static readonly byte EndDownloadReadDeviceStatusCheckParamBackupMode = 0X03;
        /// <summary>
        /// Count sent with each 47011B request, so every error-log read asks for a single entry.
        /// </summary>
        public static readonly byte EndDownloadAccessErrorLogCount = 0X01;
        public static readonly byte ErrorLogDescriptionLength = 0X06;
        /// <summary>
        /// Number of errorLog bits that ShowErrorLog walks. Bits 0 to 4 each control one printed
        /// field; bit 5 is visited but matches no case.
        /// </summary>
        public static readonly int ErrorLogBitDescription = 6;
        public static readonly ushort DownloadToPlcTimeout = 1000;
        public static readonly ushort DownloadToPlcModuleLocation = 0;
        public static readonly ushort DownloadToPlcOnePacketLength = 200;
        public static readonly byte DownloadToPlcAsEthernetPort = 0x03;
        public static readonly byte DownloadToPLCPortType = 0x01;
        public static readonly ushort DownloadSetting = 0;
        public static readonly byte ReadDeviceInformationStartAddress = 0x00;
        public static readonly byte WriteDeviceInformationStartAddress = 0x00;
        public static readonly byte ReadDeviceInformationReadCount = 0x03;
        public static readonly byte WriteDeviceInformationReadCount = 0x02;
        /// <summary>
        /// Passed as the byteLength argument of every 47011A chunk read, whatever the size of the
        /// chunk being requested.
        /// </summary>
        public static readonly byte ReadFileByteNumber = 0x06;
        /// <summary>
        /// Device-side offset where both the chunked upload read and the chunked restore write
        /// begin; each chunk advances it by the chunk's length.
        /// </summary>
        public static readonly int BackupFromDeviceDataStartAddress = 0;
        /// <summary>
        /// With an 8-byte product code, FormatDevInfoTable produces 2+2+8+4+4 = 20 bytes, which is
        /// twice ChecDeviceCompabilityReadCount.
        /// </summary>
        public static readonly int ChecDeviceCompabilityByteLength = 24;
        public static readonly int ChecDeviceCompabilityStartAddress = 0;
        public static readonly int ChecDeviceCompabilityReadCount = 10;
        public static readonly int CheckCPUInformationExceptionCode = 1;
        /// <summary>
        /// Field widths of the compatibility table. ProCodeLen only sizes the zero default used
        /// when the product code is blank. The version and password arrays keep their fixed widths
        /// whatever the input.
        /// </summary>
        public static readonly int ProCodeLen = 8;
        public static readonly int VersionLen = 4;
        public static readonly int PasswordLen = 4;
        /// <summary>
        /// Added to each restore chunk's length to form the byteLen argument of Send470119; for
        /// example, a 200-byte chunk is sent with byteLen 206.
        /// </summary>
        public static readonly int ByteCount = 6;
        public static readonly int CheckCPUInformationReadCount = 1;
        #endregion 

        #region Protected Declaration
        /// <summary>
        /// Shared connection wrapper. Its QipPacketFactory keeps state between calls: the slave id,
        /// the parameters set by the Set...FuncParams calls that a later Pack uses, and the
        /// ResponseBlock filled by Unpack that the parsers read afterwards. Each request/response
        /// pair must therefore finish before the next one starts.
        /// </summary>
        protected internal readonly Common.Communication.Communication Communication;
        #endregion      

        #region Public property
        /// <summary>
        /// Holds the reason for the most recent failure. Inner steps overwrite it, while the catch
        /// blocks of UploadBackup and DownloadRestore append to it. Neither public method clears it
        /// when it starts, and some false returns leave it unchanged.
        /// </summary>
        public string LastErrorMessage { get; protected set; } = string.Empty;
        #endregion
        /// <summary>
        /// Only wraps the connector; nothing is opened here. The public operations open the
        /// connection when it is not already connected. The address and user-defined name are used
        /// only in the header of restore error-log lines.
        /// </summary>
        public ParamBackupRestoreCommunication(IConnector connector, string ipAddress, string userDefineName)
        {
            Communication = new Common.Communication.Communication(connector);
            _ipAddress = ipAddress;
            _userDefineName = userDefineName;
        }
        /// <summary>
        /// Set to true when an operation opens the connection itself, and back to false after the
        /// closing step of a successful run. A failed run leaves it as it was set.
        /// </summary>
        public bool IsKeepCommunication { get; set; }
        public ushort LastExceptionCode { get; private set; }
        /// <summary>
        /// Reads identity and parameter data from the station in paramBackupInfo. On success it
        /// returns INI text in resultIni, with section Backup holding the keys ProductCode,
        /// Version, ID, FileSize and Param. The order is: identity reads, support check, enter
        /// backup mode, confirm the mode, optional compatibility check, size read, chunked data
        /// read, leave the mode, confirm. The first failing step returns false, leaves resultIni
        /// empty and leaves the connection open.
        /// </summary>
        public bool UploadBackup(ParamBackupInfo paramBackupInfo, Action<int> progressNotify, out string resultIni)
        {
            resultIni = string.Empty;
            try
            {
                // The connection is opened only when not already connected, but the success path
                // closes it either way.
                if (!Communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    Communication.Open();
                }

                // In-memory INI builder created with an empty path. Its keys are serialized by
                // GetFullText only at the end of a successful run.
                Ini ini = new Ini(string.Empty);
                byte[] recvPack;
                string version, productCode;
                int byteCount, dataLength;
                string rawData;
                // Get Product Code
                SetStationId(paramBackupInfo.StationId.ToString());               
                recvPack = null;
                version = string.Empty;
                productCode = string.Empty;
                // The plain read goes to the station set just above. Its code and version are
                // written to the INI first. The forwarded reads below then overwrite both the INI
                // keys and the productCode and version variables, and those later values feed the
                // compatibility check.
                if (!Send2B0E_GetProductCode(ref recvPack, out productCode))
                {
                    return false;
                }
                ini.WriteString("Backup", "ProductCode", productCode);
                progressNotify?.Invoke(5);

                // Get Version
                if (!Send2B0E_GetVersion(ref recvPack, out version))
                {
                    return false;
                }
                ini.WriteString("Backup", "Version", version);
                ini.WriteString("Backup", "ID", paramBackupInfo.StationId.ToString());
                progressNotify?.Invoke(10);
                // Get Product Code by 4707
                SetStationId("0");
                // Slave id 0 is used for the forwarded 470107 requests, whose payload carries the
                // real station id as its first byte. The station id is set again before the
                // support check.
                _checkStatus = false;
                // Retry pattern shared by every loop here. _checkStatus is cleared before the loop
                // and tested at the top of each pass, so a pass that set it ends the loop. A
                // helper returning false aborts the whole operation. Only a reply that parsed but
                // left _checkStatus false causes a retry, after a 1000 ms pause.
                // Send470107_GetProductCode sets the flag on every success, so this loop ends
                // after its first successful pass.
                for (int i = 0; i < RetryTimes; i++)
                {
                    if (_checkStatus)
                    {
                        break;
                    }
                    if (i != 0)
                    {
                        Thread.Sleep(1000);
                    }
                    if (!Send470107_GetProductCode(paramBackupInfo.StationId, ref recvPack, out productCode))
                    {
                        return false;
                    }
                    // Each pass overwrites the ProductCode key, so the INI keeps the value from
                    // the last successful pass.
                    ini.WriteString("Backup", "ProductCode", productCode);
                }
                progressNotify?.Invoke(20);

                // Get Version by 4707
                _checkStatus = false;
                for (int i = 0; i < RetryTimes; i++)
                {
                    if (_checkStatus)
                    {
                        break;
                    }
                    if (i != 0)
                    {
                        Thread.Sleep(1000);
                    }
                    // A forwarded reply whose first data byte is 0xAB fails here through
                    // GetVersion, and the whole upload stops without a retry.
                    if (!Send470107_GetVersion(paramBackupInfo.StationId, ref recvPack, out version))
                    {
                        return false;
                    }
                    ini.WriteString("Backup", "Version", version);
                }
                progressNotify?.Invoke(30);

                // Check Support Param Backup
                SetStationId($"{paramBackupInfo.StationId}");
                _checkStatus = false;
                for (int i = 0; i < RetryTimes; i++)
                {
                    if (_checkStatus)
                    {
                        break;
                    }
                    if (i != 0)
                    {
                        Thread.Sleep(1000);
                    }
                    // The support check also fills _hasPassword. That flag later decides whether
                    // the compatibility table is sent during upload, and whether
                    // FormatDevInfoTable requires a password.
                    if (!Send470114_CheckSupportParamBackup(ref recvPack, out _hasPassword))
                    {
                        LastErrorMessage = LastErrorMessage;
                        return false;
                    }
                }
                progressNotify?.Invoke(40);

                // Switch Upload Mode in
                _checkStatus = false;
                for (int i = 0; i < RetryTimes; i++)
                {
                    if (_checkStatus)
                    {
                        break;
                    }
                    if (i != 0)
                    {
                        Thread.Sleep(1000);
                    }
                    // Writes the enter-backup value. CheckParamBackupStatus sets _checkStatus from
                    // the reply's OperationResult, so a non-zero result is retried instead of
                    // being treated as a hard failure.
                    if (!Send470115_InOutParamBackupMode(true, ref recvPack))
                    {
                        return false;
                    }
                }
                progressNotify?.Invoke(50);

                // Check Switch Upload Mode 
                _checkStatus = false;
                for (int i = 0; i < RetryTimes; i++)
                {
                    if (_checkStatus)
                    {
                        break;
                    }
                    if (i != 0)
                    {
                        Thread.Sleep(1000);
                    }                    
                    // Reads the mode status item. The same parser applies, so the loop ends on a
                    // zero result and otherwise tries again until RetryTimes passes are used.
                    if (!Send470114_CheckSwitchUploadMode(ref recvPack))
                    {
                        return false;
                    }
                }

                //if CPU does not have param backup admission, return 
                if (!_checkStatus)
                {
                    // Reached when every confirmation pass parsed but none reported a zero result;
                    // LastErrorMessage keeps whatever an earlier step left in it.
                    return false;
                }
                progressNotify?.Invoke(60);
                // Check Compatibility
                _checkStatus = false;
                // During upload the compatibility table is sent only when the device reported the
                // password bit; restore sends it unconditionally. The product code and version
                // passed here come from the forwarded reads.
                if (_hasPassword)
                {
                    if (!Send470118_CheckCompatibility(productCode, version, paramBackupInfo, ref recvPack))
                    {
                        return false;
                    }
                }
                progressNotify?.Invoke(70);
                // Get Byte Count and File Size
                if (!Send47011C_GetPacketSize(ref recvPack, out byteCount, out dataLength))
                {
                    return false;
                }
                // dataLength becomes FileSize, and restore later refuses a file whose FileSize is
                // 0 or missing. byteCount is the device's packet size, which bounds each chunk
                // read below.
                ini.WriteInteger("Backup", "FileSize", dataLength);
                progressNotify?.Invoke(80);
                // Get Param Backup Data
                if (!Send47011A_GetParamBackupData(dataLength, byteCount, ref recvPack, out rawData))
                {
                    return false;
                }
                // Param holds the data as uppercase hex, two characters per byte; for example,
                // bytes 0x0A 0xFF become "0AFF". Restore turns it back into bytes with
                // StringToByteArray.
                ini.WriteString("Backup", "Param", rawData);
                progressNotify?.Invoke(90);
                // Switch upload mode to out
                for (int i = 0; i < RetryTimes; i++)
                {
                    // No reset comes before this loop. _checkStatus is still false from before the
                    // compatibility step, because none of the calls since then set it, so the exit
                    // request is sent. Adding a step in between that sets the flag would skip
                    // leaving backup mode without any error.
                    if (_checkStatus)
                    {
                        break;
                    }
                    if (i != 0)
                    {
                        Thread.Sleep(1000);
                    }
                    if (!Send470115_InOutParamBackupMode(false, ref recvPack))
                    {
                        return false;
                    }
                }
                progressNotify?.Invoke(95);
                // A false flag here means every exit request parsed without a zero result.
                if (!_checkStatus)
                {
                    return false;
                }
                // Check Switch Upload Mode  
                _checkStatus = false;
                // Confirms the exit through the same mode-status read used after entering; its
                // result is not checked after the loop, so the run still succeeds if all passes
                // report a non-zero result.
                for (int i = 0; i < RetryTimes; i++)
                {
                    if (_checkStatus)
                    {
                        break;
                    }
                    if (i != 0)
                    {
                        Thread.Sleep(1000);
                    }
                    if (!Send470114_CheckSwitchUploadMode(ref recvPack))
                    {
                        return false;
                    }
                }
                progressNotify?.Invoke(100);
                // Closes the connection on success even when it was already open before the call.
                Communication.Close();
                IsKeepCommunication = false;
                // The INI text is handed out only on this path; every failure leaves resultIni as
                // the empty string set at the start.
                resultIni = ini.GetFullText();
                return true;
            }
            catch (SocketException ex)
            {
                // A SocketException appends only its message; any other exception appends its full
                // ToString text, including the stack trace.
                LastErrorMessage += ex.Message;
                return false;
            }
            catch (Exception ex)
            {
                LastErrorMessage += ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// Restores the parameters stored in the INI file at paramBackupInfo.RestorePath to the
        /// device. Returns true only when every step succeeded, the final success value was zero
        /// and the device reported no errors. Details of device errors go to the log, not to
        /// LastErrorMessage. Progress runs 10, 20, 25, 30, then rises from 30 during the chunked
        /// write, then 90 and 100.
        /// </summary>
        public bool DownloadRestore(ParamBackupInfo paramBackupInfo,Action<int> progressNotify)
        {
            try
            {
                // The connection is opened before the file checks, so a missing file still leaves
                // an opened connection behind.
                if (!Communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    Communication.Open();
                }

                string fileName = paramBackupInfo.RestorePath;
                // A blank path and a missing file are the only early exits here that set
                // LastErrorMessage. The INI checks below return false with the message unchanged.
                if (string.IsNullOrWhiteSpace(fileName))
                {
                    LastErrorMessage = Message.NoFilePath;
                    return false;
                }              
                if (!File.Exists(fileName))
                {
                    LastErrorMessage = Message.RestoreFileNotExist;
                    return false;
                }
                // Loads the whole backup. All four keys written by UploadBackup are required, and
                // any blank or zero value ends the restore before any request is sent.
                Ini iniBackup = new Ini(fileName);
                iniBackup.LoadFile();
                string productCode, version;
                uint fileSize;
                string param;
                productCode = iniBackup.ReadString("Backup", "ProductCode", string.Empty);
                if (string.IsNullOrWhiteSpace(productCode))
                {
                    return false;
                }
                version = iniBackup.ReadString("Backup", "Version", string.Empty);
                if (string.IsNullOrWhiteSpace(version))
                {
                    return false;
                }
                // A missing key reads as the default 0 and stops the restore. The int is cast to
                // uint, so a negative stored value such as -1 becomes 4294967295 instead of being
                // rejected.
                fileSize = (uint)iniBackup.ReadInteger("Backup", "FileSize", 0);
                if (fileSize == 0)
                {
                    return false;
                }
                // Param is the hex text that Send470119_DownloadParamBackup converts back into
                // bytes; a blank value aborts the restore.
                param = iniBackup.ReadString("Backup", "Param", string.Empty, 1000000);
                if (string.IsNullOrWhiteSpace(param))
                {
                    return false;
                }
                // The station id is applied only when its text is non-blank; otherwise the factory
                // keeps whatever slave id it already had.
                string id=paramBackupInfo.StationId.ToString();
                if (!string.IsNullOrWhiteSpace(id))
                {
                    SetStationId(id);
                }
         
                // Unlike upload, the support check below runs once with no retry loop. It still
                // refreshes _hasPassword, which FormatDevInfoTable reads.
                progressNotify?.Invoke(10);
                byte[] recvPack = null;
                // Check Support Param Backup
                if (!Send470114_CheckSupportParamBackup(ref recvPack, out _hasPassword))
                {
                    return false;
                }
                // switch download mode in
                _checkStatus = false;
                // Enter-restore loop, writing 0x04. As in upload, a parsed but non-zero
                // OperationResult leads to another attempt after one second.
                for (int i = 0; i < RetryTimes; i++)
                {
                    if (_checkStatus)
                    {
                        break;
                    }
                    if (i != 0)
                    {
                        Thread.Sleep(1000);
                    }
                    if (!Send470115_InOutParamRestoreMode(true, ref recvPack))
                    {
                        return false;
                    }
                }
                // Fails when every enter attempt parsed but none returned a zero OperationResult.
                if (!_checkStatus)
                {
                    return false;
                }
                // Check Switch Download Mode
                _checkStatus = false;
                for (int i = 0; i < RetryTimes; i++)
                {
                    if (_checkStatus)
                    {
                        break;
                    }
                    if (i != 0)
                    {
                        Thread.Sleep(1000);
                    }
                    // Confirms restore mode with the same one-item read at 0x0B that upload uses.
                    if (!Send470114_CheckSwitchDownloadMode(ref recvPack))
                    {
                        return false;
                    }
                }
                progressNotify?.Invoke(20);
                if (!_checkStatus)
                {
                    return false;
                }
                // Check Compatibility
                _checkStatus = false;
                // The compatibility check is mandatory for restore. It uses the product code and
                // version stored in the INI file, which are those of the device the backup was
                // taken from.
                if (!Send470118_CheckCompatibility(productCode, version, paramBackupInfo, ref recvPack))
                {
                    return false;
                }
                // Get Packet Size
                if (!Send47011C_GetFileSize(ref recvPack, out ushort packSize))
                {
                    return false;
                }
                // packSize from the 47011C reply (data bytes 4 and 5) is the chunk size used by
                // the data write below.
                progressNotify?.Invoke(25);
                // Set Backup file Size
                if (!Send47011D_SetFileSize(ref recvPack, fileSize, out ushort writtenPackSize))
                {
                    return false;
                }
                // Before any data is sent, the backup's file size from the INI has been written
                // with 47011D as four bytes.
                progressNotify?.Invoke(30);
                // Download Param Backup
                if (!Send470119_DownloadParamBackup(ref recvPack, param, packSize, progressNotify))
                {
                    return false;
                }
                // Switch Download Mode Out
                _checkStatus = false;
                // Leaves restore mode by writing 0x00; a non-zero OperationResult triggers further
                // attempts, up to RetryTimes in total.
                for (int i = 0; i < RetryTimes; i++)
                {
                    if (_checkStatus)
                    {
                        break;
                    }
                    if (i != 0)
                    {
                        Thread.Sleep(1000);
                    }
                    if (!Send470115_InOutParamRestoreMode(false, ref recvPack))
                    {
                        return false;
                    }
                }
                progressNotify?.Invoke(90);
                // Check Switch Download Mode
                _checkStatus = false;
                // Outputs of the final status read. success must be zero, errorCount is the number
                // of set bits in the device's error mask, and errorLog is the mask of fields that
                // ShowErrorLog prints. Each pass overwrites them, so the values from the last pass
                // are used.
                ushort success = 0;
                ushort errorCount = 0;
                ushort errorLog = 0;
                for (int i = 0; i < RetryTimes; i++)
                {
                    if (_checkStatus)
                    {
                        break;
                    }
                    if (i != 0)
                    {
                        Thread.Sleep(1000);
                    }
                    // A false return aborts the restore; a non-zero success value only clears
                    // _checkStatus and leads to another read.
                    if (!Send470114_CheckSwitchEndDownloadMode(ref recvPack, out success, out errorCount, out errorLog))
                    {
                        return false;
                    }
                }
                // Show Error Log
                for (int i = 0; i < errorCount; i++)
                {
                    // Reads one error log per iteration, using the index i as the log id.
                    // ShowErrorLog writes each entry to the log, and a failure to read any entry
                    // stops the restore before progress reaches 100.
                    if (!Send47011B_ReadErrorLog(i, ref recvPack, errorLog))
                    {
                        return false;
                    }
                }
                progressNotify?.Invoke(100);
                Communication.Close();
                IsKeepCommunication = false;
                // A restore that wrote every chunk still returns false when the final success
                // value was not zero or the device reported any error. For example, a mask with
                // two set bits gives errorCount 2 and a false result after both logs are written.
                return _checkStatus && errorCount == 0;
            }
            catch (SocketException ex)
            {
                LastErrorMessage += ex.Message;
                return false;
            }
            catch (Exception ex)
            {
                LastErrorMessage += ex.ToString();
                return false;
            }
        }

        private void Close()
        {
            Communication?.Close();
        }
        /// <summary>
        /// Parses the id text as a byte and stores it as the factory's slave id for all following
        /// requests. Text that is not a number from 0 to 255, such as "300", records the exception
        /// in LastErrorMessage and falls back to slave id 0 without failing the caller.
        /// </summary>
        private void SetStationId(string id)
        {
            byte stationId = 0;
            try
            {
                stationId = Convert.ToByte(id);
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString();
            }
            Communication.QipPacketFactory.SetSlaveID(stationId);
        }
        /// <summary>
        /// Only builds the request: the two parameters go into the factory and Pack produces the
        /// bytes in sendPack, and the caller does the sending. The other request builders below
        /// follow the same shape, returning false with the exception text when packing throws.
        /// </summary>
        private bool Send2B(int deviceIDCode, int objectID, ref byte[] sendPack)
        {
            try
            {
                Communication.QipPacketFactory.Set2BFuncParams(deviceIDCode, objectID);
                sendPack = Communication.QipPacketFactory.Pack();
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString() + "\nSend 0x2B Error";
                return false;
            }
        }

        /// <summary>
        /// Builds a forwarding request. The forward settings go to Set470107FuncParams with an
        /// empty data array, and the embedded request bytes are appended through Pack with their
        /// length. A null dataArray throws inside the try and is reported as a failure.
        /// </summary>
        private bool Send470107(int forwardTimeout, int moduleLocation, int portNumber, int forwardAddrType, byte[] dataArray, ref byte[] sendPack)
        {
            try
            {
                Communication.QipPacketFactory.Set470107FuncParams(forwardTimeout, moduleLocation, portNumber, forwardAddrType, new byte[0]);
                sendPack = Communication.QipPacketFactory.Pack(dataArray, dataArray.Length);
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString() + "\nSend 4701 0x14 Error";
                return false;
            }
        }
        /// <summary>
        /// Status read request; startAddr and readCount come from the ReadDeviceStatus constants.
        /// </summary>
        private bool Send470114(int startAddr, int readCount, ref byte[] sendPack)
        {
            try
            {
                Communication.QipPacketFactory.Set470114FuncParams(startAddr, readCount);
                sendPack = Communication.QipPacketFactory.Pack();
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString() + "\nSend 4701 0x14 Error";
                return false;
            }
        }
        /// <summary>
        /// Status write request; operationMode is the mode value written at startAddr.
        /// </summary>
        private bool Send470115(int startAddr, int operationMode, ref byte[] sendPack)
        {
            try
            {
                Communication.QipPacketFactory.Set470115FuncParams(startAddr, operationMode);
                sendPack = Communication.QipPacketFactory.Pack();
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString() + "\nSend 4701 0x14 Error";
                return false;
            }
        }
        /// <summary>
        /// Compatibility request: the lengths go to the factory, and the table from
        /// FormatDevInfoTable becomes the payload. A null table throws inside the try.
        /// </summary>
        private bool Send470118(int byteLength, int statAddress, int readCount, ref byte[] sendPack, byte[] data)
        {
            try
            {
                Communication.QipPacketFactory.Set470118FuncParams(byteLength, statAddress, readCount);
                sendPack = Communication.QipPacketFactory.Pack(data, data.Length);
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString() + "\nSend 4701 0x18 Error";
                return false;
            }
        }
        /// <summary>
        /// Chunk write request; callers pass byteLen as the chunk length plus ByteCount, and
        /// readCount as the chunk length.
        /// </summary>
        private bool Send470119(int byteLen, int startAddr, int readCount, ref byte[] sendPack, byte[] data)
        {
            try
            {
                Communication.QipPacketFactory.Set470119FuncParams(byteLen, startAddr, readCount);
                sendPack = Communication.QipPacketFactory.Pack(data, data.Length);
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString() + "\nSend 4701 0x19 Error";
                return false;
            }
        }
        /// <summary>
        /// Chunk read request for readCount bytes at startAddr, with byteLength fixed by the
        /// caller.
        /// </summary>
        private bool Send47011A(int byteLength, int startAddr, int readCount, ref byte[] sendPack)
        {
            try
            {
                Communication.QipPacketFactory.Set47011AFuncParams(byteLength, startAddr, readCount);
                sendPack = Communication.QipPacketFactory.Pack();
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString() + "\nSend 4701 0x1A Error";
                return false;
            }
        }
        /// <summary>
        /// Error-log read request for entry logId, asking for logCount entries.
        /// </summary>
        private bool Send47011B(int logId, int logCount, ref byte[] sendPack)
        {
            try
            {
                Communication.QipPacketFactory.Set47011BFuncParams(logId, logCount);
                sendPack = Communication.QipPacketFactory.Pack();
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString() + "\nSend 4701 0x1A Error";
                return false;
            }
        }

        /// <summary>
        /// Device-information read used by both upload and restore to learn the file size and the
        /// packet size.
        /// </summary>
        private bool Send47011C(int startAddr, int readCount, ref byte[] sendPack)
        {
            try
            {
                Communication.QipPacketFactory.Set47011CFuncParams(startAddr, readCount);
                sendPack = Communication.QipPacketFactory.Pack();
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString() + "\nSend 4701 0x1C Error";
                return false;
            }
        }
        /// <summary>
        /// Device-information write carrying the four file-size bytes as payload.
        /// </summary>
        private bool Send47011D(int startAddr, int readCount, ref byte[] sendPack, byte[] data)
        {
            try
            {
                Communication.QipPacketFactory.Set47011DFuncParams(startAddr, readCount);
                sendPack = Communication.QipPacketFactory.Pack(data, data.Length);
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString() + "\nSend 4701 0x1C Error";
                return false;
            }
        }
        /// <summary>
        /// Reads the product code with a plain request using device ID code 3 and object 129
        /// (0x81). These are the same values that Send470107_GetProductCode embeds as its last two
        /// payload bytes. The reply is parsed without the forwarding logic.
        /// </summary>
        private bool Send2B0E_GetProductCode(ref byte[] sendPack, out string productCode)
        {
            productCode = string.Empty;
            try
            {
                int deviceIDCode = 3;
                int objectID = 129;
                byte[] recvPack;
                string code="";
                if (!Send2B(deviceIDCode, objectID, ref sendPack))
                {
                    return false;
                }
                // Exceptions from the transport are caught below and replace LastErrorMessage with
                // their text.
                recvPack = Communication.SendAndReceive(sendPack);
                if (!GettProductCode(recvPack, false, out code))
                {
                    return false;
                }
                productCode = code;
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// Parses a product-code reply. With callBy4707 the reply wraps an inner response. A first
        /// data byte of 0xAB marks an error whose code is 0x12 followed by the third data byte.
        /// Otherwise the first 7 data bytes are skipped and the rest is unpacked again before the
        /// object list is decoded. The first decoded value becomes the product code and sets
        /// _checkStatus.
        /// </summary>
        private bool GettProductCode(byte[] recvPack, bool callBy4707,out string productCode)
        {
            productCode = string.Empty;
            try
            {
                if (Communication.QipPacketFactory.Unpack(recvPack))
                {
                    //check if 4707 return error code
                    if (callBy4707)
                    {
                        byte[] data = Communication.QipPacketFactory.ResponseBlock.Data;
                        if (data[0] == 0XAB)
                        {
                            // For example, data bytes AB xx 02 give the code "0x1202", which
                            // GetErrorString maps to the same text as 0xC702; the second byte is
                            // not used.
                            string errorCode = "0x12" + data[2].ToString("X2");
                            LastErrorMessage = Message.ERROR_CODE + errorCode + " " + GetErrorString(errorCode);
                            return false;
                        }
                    }

                    var result = new Dictionary<string, string>();
                    // objectCount is read from ResponseBlock before the inner Unpack below runs on
                    // the same factory, so it comes from the reply as parsed at this point.
                    int objectCount = Convert.ToInt32(Communication.QipPacketFactory.ResponseBlock.ObjectCount);
                    //packet data
                    byte[] packData;
                    if (callBy4707)
                    {
                        // Skips 7 bytes at the start of the forwarded data. A data block shorter
                        // than 7 bytes gives a negative array length, and the catch reports that
                        // as a station-id error.
                        packData = new byte[Communication.QipPacketFactory.ResponseBlock.Data.Length - 7];
                        Array.Copy(Communication.QipPacketFactory.ResponseBlock.Data, 7, packData, 0, Communication.QipPacketFactory.ResponseBlock.Data.Length - 7);
                        Communication.QipPacketFactory.Unpack(packData, false);
                    }
                    else
                    {
                        packData = Communication.QipPacketFactory.ResponseBlock.Data;
                    }

                    // HandleObjectData fills result from packData using objectCount; for a plain
                    // reply this is the whole data block.
                    Communication.QipPacketFactory.HandleObjectData(objectCount, packData, ref result);

                    // Takes the first entry of the decoded dictionary; an empty result throws and
                    // is reported through the catch.
                    productCode = result.ToArray()[0].Value;
                    _checkStatus = true;
                }
                else
                {
                    // Error replies carry the code in bytes 1 and 2 of the raw packet; for
                    // example, 0x10 0x02 gives "0x1002". Every parser in this class builds its
                    // error code this way, and a raw packet shorter than three bytes throws into
                    // its catch.
                    string errorCode = "0x" + recvPack[1].ToString("X2") + recvPack[2].ToString("X2");
                    LastErrorMessage = Message.ERROR_CODE + errorCode + " " + GetErrorString(errorCode);
                    return false;
                }
                return true;
            }
            catch(Exception ex)
            {
                // Any exception here, including index errors from short replies, is reported with
                // the station-id message first and the exception text after it.
                LastErrorMessage = Message.StationIdError;
                LastErrorMessage += ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// Maps a code string to its localized text. Matching is exact and case-sensitive, so keys
        /// must use the "0x" prefix with uppercase hex digits as produced by ToString("X2"). An
        /// unknown code returns an empty string, and the message then ends with the bare code.
        /// </summary>
        private string GetErrorString(string errorCode)
        {
            switch (errorCode)
            {
                case "0x0001":
                    return Message.error0X0001;
                case "0x0002":
                    return Message.error0X0002;
                case "0x0003":
                    return Message.error0X0003;
                case "0x0004":
                    return Message.error0X0004;
                case "0x0005":
                    return Message.error0X0005;
                case "0x0006":
                    return Message.error0X0006;
                case "0x0007":
                    return Message.error0X0007;
                case "0x0008":
                    return Message.error0X0008;
                case "0x0009":
                    return Message.error0X0009;
                case "0x1000":
                    return Message.error0X1000;
                case "0x1001":
                    return Message.error0X1001;
                case "0x1002":
                    return Message.error0X1002;
                case "0x1003":
                    return Message.error0X1003;
                case "0x1004":
                    return Message.error0X1004;
                case "0x1005":
                    return Message.error0X1005;
                case "0x1006":
                    return Message.error0X1006;
                case "0x1007":
                    return Message.error0X1007;
                case "0x1008":
                    return Message.error0X1008;
                case "0x1009":
                    return Message.error0X1009;
                case "0x100A":
                    return Message.error0X100A;
                case "0x1010":
                    return Message.error0X1010;
                case "0x1011":
                    return Message.error0X1011;
                case "0x1100":
                    return Message.error0X1100;
                case "0x1101":
                    return Message.error0X1101;
                case "0x1102":
                    return Message.error0X1102;
                case "0x1103":
                    return Message.error0X1103;
                case "0x1104":
                    return Message.error0X1104;
                case "0x1105":
                    return Message.error0X1105;
                case "0x1106":
                    return Message.error0X1106;
                case "0x1107":
                    return Message.error0X1107;
                case "0x1201":
                    return Message.error0X1201;
                case "0x2000":
                    return Message.error0X2000;
                case "0x2001":
                    return Message.error0X2001;
                case "0x2002":
                    return Message.error0X2002;
                case "0x2003":
                    return Message.error0X2003;
                case "0x2004":
                    return Message.error0X2004;
                case "0x2005":
                    return Message.error0X2005;
                case "0x2006":
                    return Message.error0X2006;
                case "0xC701":
                    return Message.error0XC701;
                // Several 0x12xx codes built from forwarded 0xAB replies share their text with the
                // matching 0xC7xx codes, such as 0x1202 and 0xC702.
                case "0xC702":
                case "0x1202":
                    return Message.error0XC702;
                case "0xC703":
                case "0x1203":
                    return Message.error0XC703;
                case "0x1204":
                case "0xC704":
                    return Message.error0XC704;
                case "0xC705":
                    return Message.error0XC705;
                case "0xC706":
                    return Message.error0XC706;
                case "0xC708":
                    return Message.error0XC708;
                case "0xC70A":
                    return Message.error0XC70A;
                case "0x120B":
                case "0xC70B":
                    return Message.error0XC70B;
                default:
                    return String.Empty;
            }
        }
        /// <summary>
        /// Reads the version with device ID code 3 and object 130 (0x82), matching the bytes that
        /// Send470107_GetVersion embeds.
        /// </summary>
        private bool Send2B0E_GetVersion(ref byte[] sendPack, out string version)
        {
            version = string.Empty;
            try
            {
                int deviceIDCode = 3;
                int objectID = 130;
                byte[] recvPack;
                if (!Send2B(deviceIDCode, objectID, ref sendPack))
                {
                    return false;
                }
                recvPack = Communication.SendAndReceive(sendPack);
                if (!GetVersion(recvPack, false, out version))
                {
                    return false;
                }
                return true;
            }
            catch(Exception ex)
            {
                LastErrorMessage = ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// Same decoding as GettProductCode, except that the 0xAB check on the first data byte runs
        /// for plain replies too, not only forwarded ones. An exception is reported with its own
        /// version-specific prefix instead of the station-id message.
        /// </summary>
        private bool GetVersion(byte[] recvPack, bool callBy4707, out string version)
        {
            version = string.Empty;
            try
            {
                if (Communication.QipPacketFactory.Unpack(recvPack))
                {
                    byte[] responseData = Communication.QipPacketFactory.ResponseBlock.Data;
                    //Fail
                    if (responseData[0] == 0XAB)
                    {
                        string errorCode = "0x12" + responseData[2].ToString("X2");
                        LastErrorMessage = Message.ERROR_CODE + errorCode + " " + GetErrorString(errorCode);
                        return false;
                    }

                    var result = new Dictionary<string, string>();
                    int objectCount = Convert.ToInt32(Communication.QipPacketFactory.ResponseBlock.ObjectCount);
                    //packet data
                    byte[] packData;
                    if (callBy4707)
                    {
                        packData = new byte[Communication.QipPacketFactory.ResponseBlock.Data.Length - 7];
                        Array.Copy(Communication.QipPacketFactory.ResponseBlock.Data, 7, packData, 0, Communication.QipPacketFactory.ResponseBlock.Data.Length - 7);
                        Communication.QipPacketFactory.Unpack(packData, false);
                    }
                    else
                    {
                        packData = Communication.QipPacketFactory.ResponseBlock.Data;
                    }
                    Communication.QipPacketFactory.HandleObjectData(objectCount, packData, ref result);
                    version = result.ToArray()[0].Value;
                    _checkStatus = true;
                }
                else
                {
                    string errorCode = "0x" + recvPack[1].ToString("X2") + recvPack[2].ToString("X2");
                    LastErrorMessage = Message.ERROR_CODE + errorCode + " " + GetErrorString(errorCode);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = "Get Version Code Fail: " + ex.ToString();
                return false;
            }
        }

        /// <summary>
        /// Forwards a product-code read to the station given by the first payload byte; 0x03 and
        /// 0x81 repeat the device ID code and object used by the plain read. The forwarding
        /// arguments are timeout 1000, module 0, port 0 and address type 5. This method has no
        /// catch of its own, so a station id outside 0 to 255 or a transport exception reaches
        /// UploadBackup's handler.
        /// </summary>
        private bool Send470107_GetProductCode(int stationId, ref byte[] sendPack, out string productCode)
        {
            productCode = string.Empty;
            bool isSuccess = Send470107(
                1000,
                0,
                0,
                5,
                new byte[] { Convert.ToByte(stationId), 
                    //Object ID
                    0x2B, 0x0E, 0x03, 0x81 },
                ref sendPack);
            if (!isSuccess)
            {
                return false;
            }
            // The parser receives callBy4707 true, so it checks for the 0xAB marker and strips the
            // forwarding header before decoding.
            byte[] recvPack = Communication.SendAndReceive(sendPack);
            if (!GettProductCode(recvPack, true,out productCode))
            {
                return false;
            }
            _checkStatus = true;
            return true;
        }
        /// <summary>
        /// Same forwarding request as the product-code read, with object byte 0x82; it also has no
        /// catch of its own.
        /// </summary>
        private bool Send470107_GetVersion(int stationId,ref byte[] sendPack,out string version)
        {
            version = string.Empty;
            bool isSuccess = Send470107(
                1000,
                0,
                0,
                5,
                new byte[] { Convert.ToByte(stationId),
                    //Object ID
                    0x2B,0x0E,0x03,0x82},
                ref sendPack);
            if (!isSuccess)
            {
                return false;
            }
            byte[] recvPack = Communication.SendAndReceive(sendPack);
            if (!GetVersion(recvPack, true, out version))
            {
                return false;
            }
            _checkStatus = true;
            return true;
        }
        /// <summary>
        /// Reads 0x0C status items from address 0 and lets CheckSupportParamBackup decide. It sets
        /// _checkStatus only when the device answered and reported support, so its retry loop in
        /// UploadBackup ends after the first successful pass.
        /// </summary>
        private bool Send470114_CheckSupportParamBackup(ref byte[] sendPack, out bool hasPassword)
        {
            hasPassword = false;
            try
            {
                if (!Send470114(ReadDeviceStatusStartAddressCheckSupportParamBackup, ReadDeviceStatusCheckSupportParamBackup, ref sendPack))
                {
                    return false;
                }

                byte[] revcPack = Communication.SendAndReceive(sendPack);
                if (!CheckSupportParamBackup(revcPack, out hasPassword))
                {
                    return false;
                }
                _checkStatus = true;
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// Combines the first two data bytes into a big-endian 16-bit value and tests two bits: bit
        /// 6 sets hasPassword, and a clear bit 7 means no backup support. Example: bytes 0x00 0xC0
        /// give 0x00C0 with both bits set, so support is reported with a password. Bytes 0x00 0x40
        /// set hasPassword but then fail with ThisDeviceNoBackup.
        /// </summary>
        private bool CheckSupportParamBackup(byte[] recvPack, out bool hasPassword)
        {
            hasPassword = false;
            try
            {
                if (Communication.QipPacketFactory.Unpack(recvPack))
                {
                    // The value is rebuilt through hex text and parsed in base 16; the first data
                    // byte ends up as the high byte.
                    int paramBit = Convert.ToInt32("0x" + 
                        Communication.QipPacketFactory.ResponseBlock.Data[0].ToString("X2") + Communication.QipPacketFactory.ResponseBlock.Data[1].ToString("X2") , 16);
                    if(((paramBit >> 6)&1)==1)
                    {
                        hasPassword = true;
                    }
                    else
                    {
                        hasPassword = false;
                    }
                    if (((paramBit >> 7) & 1) == 0)
                    {
                        LastErrorMessage = Message.ThisDeviceNoBackup;
                        return false;
                    }                   
                }
                else
                {
                    string errorCode = "0x" +  recvPack[1].ToString("X2") + recvPack[2].ToString("X2");
                    LastErrorMessage = Message.ERROR_CODE + errorCode + " " + GetErrorString(errorCode);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = "Check Support Param Backup fail:";
                LastErrorMessage += ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// Writes 0x03 to enter or 0x00 to leave backup mode and passes the reply to
        /// CheckParamBackupStatus. A false return means a transport failure or an error reply,
        /// while a non-zero OperationResult only clears _checkStatus.
        /// </summary>
        private bool Send470115_InOutParamBackupMode(bool isIn, ref byte[] sendPack)
        {
            try
            {
                if (isIn)
                {
                    if (!Send470115(WriteDeviceStatusSettingAddress, StartUploadParamBackup, ref sendPack))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!Send470115(WriteDeviceStatusSettingAddress, EndUploadParamBackup, ref sendPack))
                    {
                        return false;
                    }
                }

                byte[] recvPack = Communication.SendAndReceive(sendPack);
                if (!CheckParamBackupStatus(recvPack))
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// Same as Send470115_InOutParamBackupMode, except that it enters with 0x04.
        /// </summary>
        private bool Send470115_InOutParamRestoreMode(bool isIn, ref byte[] sendPack)
        {
            try
            {
                if (isIn)
                {
                    if (!Send470115(WriteDeviceStatusSettingAddress, StartDownloadParamRestore, ref sendPack))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!Send470115(WriteDeviceStatusSettingAddress, EndDownloadParamRestore, ref sendPack))
                    {
                        return false;
                    }
                }

                byte[] recvPack = Communication.SendAndReceive(sendPack);
                if (!CheckParamBackupStatus(recvPack))
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// Shared by mode writes and mode reads. On a normal reply it returns true whatever the
        /// device answered, and puts the answer in _checkStatus, which is true only when
        /// OperationResult equals 0. Only an error reply or an exception returns false, and callers
        /// treat that as fatal instead of retrying.
        /// </summary>
        private bool CheckParamBackupStatus(byte[] recvPack)
        {
            try
            {
                if (Communication.QipPacketFactory.Unpack(recvPack))
                {
                    if (Communication.QipPacketFactory.ResponseBlock.OperationResult.Equals(ReadDeviceStatusStartAddressCheckSuccess))
                    {
                        _checkStatus = true;
                    }
                    else
                    {
                        _checkStatus = false;
                    }
                }
                else
                {
                    string errorCode = "0x" + recvPack[1].ToString("X2") + recvPack[2].ToString("X2");
                    LastErrorMessage = Message.ERROR_CODE + errorCode + " " + GetErrorString(errorCode);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = "Check Support Param Backup fail";
                LastErrorMessage += ex.ToString();
                return false;
            }
        }
        #region Upload param backup
        /// <summary>
        /// Reads one status item at 0x0B to confirm the mode switch. The answer is judged by
        /// OperationResult in CheckParamBackupStatus, not by the returned data bytes.
        /// </summary>
        private bool Send470114_CheckSwitchUploadMode(ref byte[] sendPack)
        {
            try
            {
                if (!Send470114(ReadDeviceStatusStartAddressCheckParamBackupMode, ReadDeviceStatusCheckParamBackupMode, ref sendPack))
                {
                    return false;
                }

                byte[] recvPack = Communication.SendAndReceive(sendPack);
                if (!CheckParamBackupStatus(recvPack))
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// Builds the device information table and sends it. It fails before sending when the table
        /// cannot be built, for example when the device requires a password and none was given.
        /// </summary>
        private bool Send470118_CheckCompatibility(string proCode, string version, ParamBackupInfo paramBackupInfo, ref byte[] sendPack)
        {
            try
            {
                byte[] data = null;
                if (!FormatDevInfoTable(proCode, version, paramBackupInfo, ref data))
                {
                    return false;
                }
                if (!Send470118(ChecDeviceCompabilityByteLength, ChecDeviceCompabilityStartAddress, ChecDeviceCompabilityReadCount, ref sendPack, data))
                {
                    return false;
                }
                byte[] recvPack = Communication.SendAndReceive(sendPack);
                if (!CheckSupportDevInfo(recvPack))
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString();
                return false;
            }

        }
        /// <summary>
        /// Takes a status code from the first two data bytes, and only "0x0000" counts as
        /// compatible; no other four-digit code contains four zeros in a row. Any other code, such
        /// as bytes 0x12 0x03 giving "0x1203", fails with the code and its text.
        /// </summary>
        private bool CheckSupportDevInfo(byte[] recvPack)
        {

            try
            {
                if (Communication.QipPacketFactory.Unpack(recvPack))
                {
                    string errorCode ="0x"+ Communication.QipPacketFactory.ResponseBlock.Data[0].ToString("X2") + Communication.QipPacketFactory.ResponseBlock.Data[1].ToString("X2");
                    if (errorCode.Contains("0000"))
                    {
                        return true;
                    }
                    LastErrorMessage = Message.ERROR_CODE + errorCode.ToString() + " " + GetErrorString(errorCode);
                    return false;
                }
                else
                {
                    string errorCode = "0x" + recvPack[1].ToString("X2") + recvPack[2].ToString("X2");
                    LastErrorMessage = Message.ERROR_CODE + errorCode + " " + GetErrorString(errorCode);
                    return false;
                }
            }
            catch (Exception ex)
            {
                LastErrorMessage = "Failed to check device infomation.";
                LastErrorMessage += ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// Serializes the table sent by the compatibility check in wire order: version-check method
        /// (2 bytes), management flags (2 bytes), product code bytes, 4 version bytes and 4
        /// password bytes. Both ushorts pass through ReverseBytes before BinaryWriter, which writes
        /// the low byte first.
        /// </summary>
        private bool FormatDevInfoTable(string proCode, string version, ParamBackupInfo paramBackupInfo, ref byte[] data)
        {
            try
            {
                ushort management = 0;
                ushort versionCheckMethod = 0;
                CompatibilitySelect type = paramBackupInfo.CompatibilityCheck.CompatibilitySelect;
                switch (type)
                {
                    // In Default mode versionCheckMethod stays 0 and each allowed copy option adds
                    // its flag: 1, 2, 4, 8, 0x4000 and 0x8000. For example, DiffSeriesCopy plus
                    // DiffHorsepowerCopy give 5, and AllowProductParamCopy alone gives 0x8000.
                    case CompatibilitySelect.Default:
                        versionCheckMethod = 0;
                        ushort checks = 0;
                        if (paramBackupInfo.CompatibilityCheck.DiffSeriesCopy)
                        {
                            checks++;
                        }
                        if (paramBackupInfo.CompatibilityCheck.DiffVersionCopy)
                        {
                            checks += 2;
                        }
                        if (paramBackupInfo.CompatibilityCheck.DiffHorsepowerCopy)
                        {
                            checks += 4;
                        }
                        if (paramBackupInfo.CompatibilityCheck.AllowFactoryCopy)
                        {
                            checks += 8;
                        }
                        if (paramBackupInfo.CompatibilityCheck.AllowProduceParamCopy)
                        {
                            checks += 16384;
                        }
                        if (paramBackupInfo.CompatibilityCheck.AllowProductParamCopy)
                        {
                            checks += 32768;
                        }
                        management = checks.ReverseBytes();
                        break;
                    // Each disable mode sends the enum's own numeric value as the method, with no
                    // management flags.
                    case CompatibilitySelect.DisableVersionChecking:
                        versionCheckMethod = ((ushort)CompatibilitySelect.DisableVersionChecking).ReverseBytes();
                        management = 0;
                        break;
                    case CompatibilitySelect.DisableModelChecking:
                        versionCheckMethod = ((ushort)CompatibilitySelect.DisableModelChecking).ReverseBytes();
                        management = 0;
                        break;
                    // Any other selection leaves both fields at 0.
                    default:
                        break;
                }
                byte[] proCodeBtye = Enumerable.Repeat((byte)0, ProCodeLen).ToArray();
                if (!string.IsNullOrWhiteSpace(proCode))
                {
                    // The product code must be hex text, and its width is whatever the text
                    // decodes to: 16 hex digits give 8 bytes, and an odd digit count gets a
                    // leading zero. A non-hex character throws, and the outer catch fails the
                    // method.
                    proCodeBtye = StringToByteArray(proCode);
                }
                byte[] versionBtye = Enumerable.Repeat((byte)0, VersionLen).ToArray();
                if (!string.IsNullOrWhiteSpace(version))
                {
                    // Each dot-separated part becomes one decimal byte; for example, "1.2.10"
                    // gives 01 02 0A 00. A part that is not a number from 0 to 255 becomes 0 and
                    // leaves the exception in LastErrorMessage without failing. A fifth part makes
                    // both the store and the inner catch's store throw, so the outer catch fails
                    // the method.
                    var spilt = version.Split('.');
                    for(int i=0;i<spilt.Length;i++)
                    {
                        try
                        {
                            versionBtye[i] = Convert.ToByte(spilt[i], 10);
                        }
                        catch(Exception ex)
                        {
                            versionBtye[i] = 0;
                            LastErrorMessage= ex.ToString();
                        }
                    }
                }
                byte[] passwordBtye = Enumerable.Repeat((byte)0, PasswordLen).ToArray();     
                if (_hasPassword)
                {
                    // When the device reported the password bit, a blank password stops the table
                    // before anything is sent, with Message.NoPassword.
                    if (string.IsNullOrWhiteSpace(paramBackupInfo.Password))
                    {
                        LastErrorMessage = Message.NoPassword;
                        return false;
                    }
                    try
                    {

                        // The password text is read as a decimal uint and written as 8 hex digits,
                        // giving four bytes in big-endian order. For example, "1234" is 0x4D2,
                        // then "000004d2", then bytes 00 00 04 D2.
                        uint.TryParse(paramBackupInfo.Password, out uint passwordUint);
                        var passwordHexString = Convert.ToString(passwordUint, 16).PadLeft(8, '0');
                        var passwordParseBytes = StringToByteArray(passwordHexString);
                        Array.Copy(passwordParseBytes, 0, passwordBtye, 0, passwordParseBytes.Length);
                    }
                    catch (Exception)
                    {
                        LastErrorMessage = Message.PasswordNotMatch;
                        return false;
                    }
                }
                else
                {
                    passwordBtye = Enumerable.Repeat((byte)0, PasswordLen).ToArray();
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    using (BinaryWriter bw = new BinaryWriter(ms))
                    {
                        // These writes define the layout the device reads; reordering them changes
                        // the table. With an 8-byte product code the result is 20 bytes.
                        bw.Write(versionCheckMethod);
                        bw.Write(management);
                        bw.Write(proCodeBtye);
                        bw.Write(versionBtye);
                        bw.Write(passwordBtye);

                        data = ms.ToArray();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = "Failed to format Device Information Table:";
                LastErrorMessage += ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// Converts hex text to bytes two characters at a time, padding an odd-length string with a
        /// leading zero: "ABC" becomes "0ABC" and yields 0x0A, 0xBC. Upper and lower case digits
        /// both parse, any other character throws FormatException, and an empty string yields an
        /// empty array.
        /// </summary>
        private byte[] StringToByteArray(string hexStr)
        {
            if (hexStr.Length % 2 != 0)
            {
                hexStr = "0" + hexStr;
            }
            int dwLen = hexStr.Length;
            byte[] result = new byte[dwLen / 2];
            for (int i = 0; i < dwLen; i += 2)
            {
                result[i / 2] = Convert.ToByte(hexStr.Substring(i, 2), 16);
            }
            return result;
        }
        /// <summary>
        /// Reads device information from address 0 with count 3. UploadBackup receives packSize as
        /// byteCount and fileSize as dataLength, which then drive the chunked read.
        /// </summary>
        private bool Send47011C_GetPacketSize(ref byte[] sendPack, out int packSize, out int fileSize)
        {
            packSize = 0;
            fileSize = 0;
            try
            {
                bool isOK = Send47011C(ReadDeviceInformationStartAddress, ReadDeviceInformationReadCount,ref sendPack);
                if (!isOK)
                {
                    return false;
                }
                byte[] recvPack = Communication.SendAndReceive(sendPack);
                isOK = GetPacketSizeForUploadBackup(recvPack, out packSize, out fileSize);
                if (!isOK)
                {
                    return false;

                }
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// Data bytes 0 to 3 are the file size and bytes 4 and 5 the packet size, both big-endian.
        /// For example, 00 00 01 C2 00 C8 gives fileSize 450 and packSize 200. A file size of
        /// 0x80000000 or more parses as a negative int, and the chunked read then does not run.
        /// </summary>
        private bool GetPacketSizeForUploadBackup(byte[] recvPack, out int packSize, out int fileSize)
        {
            packSize = 0;
            fileSize = 0;
            try
            {
                if (Communication.QipPacketFactory.Unpack(recvPack))
                {
                    string fileSizeStr = "0x" + Communication.QipPacketFactory.ResponseBlock.Data[0].ToString("X2") +
                                          Communication.QipPacketFactory.ResponseBlock.Data[1].ToString("X2") +
                                          Communication.QipPacketFactory.ResponseBlock.Data[2].ToString("X2") +
                                          Communication.QipPacketFactory.ResponseBlock.Data[3].ToString("X2");
                    fileSize = Convert.ToInt32(fileSizeStr, 16);
                    string packSizeStr = "0x" + Communication.QipPacketFactory.ResponseBlock.Data[4].ToString("X2") + Communication.QipPacketFactory.ResponseBlock.Data[5].ToString("X2");
                    packSize = Convert.ToInt32(packSizeStr, 16);
                    return true;
                }

                string errorCode = "0x" + recvPack[1].ToString("X2") + recvPack[2].ToString("X2");
                LastErrorMessage = Message.ERROR_CODE + errorCode + " " + GetErrorString(errorCode);
                return false;
            }
            catch (Exception ex)
            {
                LastErrorMessage = "Get File and Packet Size Error: ";
                LastErrorMessage += ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// Reads the backup in chunks of at most packSize bytes, advancing startAddress by each
        /// requested size, and appends every returned byte as two uppercase hex digits. For
        /// example, fileSize 450 and packSize 200 give requests at 0, 200 and 400 for 200, 200 and
        /// 50 bytes. The text is built from whatever data each reply carries, not trimmed to the
        /// requested size. A fileSize of 0 or less returns true with an empty string.
        /// </summary>
        private bool Send47011A_GetParamBackupData(int fileSize, int packSize, ref byte[] sendPack, out string totalParamBackupData)
        {
            totalParamBackupData = string.Empty;
            try
            {

                bool isOK;
                int startAddress = BackupFromDeviceDataStartAddress;
                int byteSize = 0;
                int dataSize = fileSize;
                while (dataSize > 0)
                {
                    if (dataSize > packSize)
                    {
                        byteSize = packSize;
                    }
                    else
                    {
                        byteSize = dataSize;
                    }
                    isOK = Send47011A(ReadFileByteNumber, startAddress, byteSize, ref sendPack);
                    if (!isOK)
                    {
                        return false;
                    }
                    byte[] recvPack = Communication.SendAndReceive(sendPack);
                    List<byte> temp = new List<byte>();
                    isOK = CheckUpload(recvPack, temp);
                    if (!isOK)
                    {
                        return false;
                    }
                    // Hex text grows by two characters per received byte, so Param is twice as
                    // long as the data read.
                    foreach (byte data in temp)
                    {
                        totalParamBackupData += data.ToString("X2");
                    }
                    startAddress += byteSize;
                    dataSize -= byteSize;

                }
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// Appends the reply's data bytes to temp. The caller creates a new list for each chunk, so
        /// nothing carries over between chunks.
        /// </summary>
        private bool CheckUpload(byte[] recvPack,List<byte> temp)
        {
            try
            {
                if (Communication.QipPacketFactory.Unpack(recvPack))
                {                   
                    foreach (byte b in Communication.QipPacketFactory.ResponseBlock.Data)
                    {
                        temp.Add(b);
                    }
                    return true;
                }
                else
                {
                    string errorCode = "0x" + recvPack[1].ToString("X2") + recvPack[2].ToString("X2");
                    LastErrorMessage = Message.ERROR_CODE + errorCode + " " + GetErrorString(errorCode);
                    return false;
                }
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString();
                return false;
            }
        }
        #endregion

        #region Download Restore
        /// <summary>
        /// Same request as the upload-mode check: one status item at 0x0B, judged by
        /// OperationResult.
        /// </summary>
        private bool Send470114_CheckSwitchDownloadMode(ref byte[] sendPack)
        {
            try
            {
                if (!Send470114(ReadDeviceStatusStartAddressCheckParamBackupMode, ReadDeviceStatusCheckParamBackupMode, ref sendPack))
                {
                    return false;
                }

                byte[] recvPack = Communication.SendAndReceive(sendPack);
                if (!CheckParamBackupStatus(recvPack))
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// Same device-information read as the upload size query, but restore keeps only data bytes
        /// 4 and 5, the packet size.
        /// </summary>
        private bool Send47011C_GetFileSize(ref byte[] sendPack, out ushort packSize)
        {
            packSize = 0;
            try
            {
                if (!Send47011C(ReadDeviceInformationStartAddress, ReadDeviceInformationReadCount, ref sendPack))
                {
                    return false;
                }
                byte[] recvPack = Communication.SendAndReceive(sendPack);
                if (!GetPacketSizeForDownloadRestore(recvPack, out packSize))
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// Parses data bytes 4 and 5 as a big-endian ushort; for example, 00 C8 gives 200. It
        /// parses both the 47011C read reply and the 47011D write reply, so both must carry the
        /// packet size at this offset.
        /// </summary>
        private bool GetPacketSizeForDownloadRestore(byte[] recvPack, out ushort packSize)
        {
            packSize = 0;
            try
            {
                if (Communication.QipPacketFactory.Unpack(recvPack))
                {
                    string packSizeStr = "0x" + Communication.QipPacketFactory.ResponseBlock.Data[4].ToString("X2") + Communication.QipPacketFactory.ResponseBlock.Data[5].ToString("X2");
                    packSize = Convert.ToUInt16(packSizeStr, 16);
                    return true;
                }
                string errorCode = "0x" + recvPack[1].ToString("X2") + recvPack[2].ToString("X2");
                LastErrorMessage = Message.ERROR_CODE + errorCode + " " + GetErrorString(errorCode);
                return false;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// Writes the backup's file size with count 2 at address 0 and parses the packet size from
        /// the reply into packSize.
        /// </summary>
        private bool Send47011D_SetFileSize(ref byte[] sendPack, uint fileSize, out ushort packSize)
        {
            packSize = 0;
            try
            {
                byte[] data = null;
                if (!GetFileSizeForDownloadRestore(ref data, fileSize))
                {
                    return false;
                }
                if (!Send47011D(WriteDeviceInformationStartAddress, WriteDeviceInformationReadCount, ref sendPack, data))
                {
                    return false;
                }
                byte[] recvPack = Communication.SendAndReceive(sendPack);
                if (!GetPacketSizeForDownloadRestore(recvPack, out packSize))
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// Produces the four payload bytes for the file size. BitConverter emits the machine's byte
        /// order, and the value goes through ReverseBytes first to set the order the device
        /// receives.
        /// </summary>
        private bool GetFileSizeForDownloadRestore(ref byte[] data, uint fileSize)
        {
            try
            {
                fileSize = fileSize.ReverseBytes();
                data = BitConverter.GetBytes(fileSize);
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// Converts the INI hex text back to bytes, splits it into packSize-byte chunks and writes
        /// them one after another from address 0. Progress rises from 30 in steps of 50 divided by
        /// the chunk count, using integer division. For example, 3 chunks give steps of 16 and
        /// reports of 46, 62 and 78. With more than 50 chunks the step is 0 and progress stays at
        /// 30 until the next stage.
        /// </summary>
        private bool Send470119_DownloadParamBackup(ref byte[] sendPack, string data, ushort packSize, Action<int> progressNotify)
        {
            try
            {
                
                if (!GetParamBackupData(out List<byte[]> datas, data, packSize))
                {
                    return false;
                }
                int startAddress = BackupFromDeviceDataStartAddress;
                int part = 50 / datas.Count;
                int count = 0;
                foreach (var item in datas)
                {
                    // Each chunk is written at the address just after the previous one, so the
                    // device receives the bytes in their original order.
                    if (!Send470119(item.Length + ByteCount, startAddress, item.Length, ref sendPack, item))
                    {
                        return false;
                    }

                    byte[] recvPack = Communication.SendAndReceive(sendPack);
                    if (!CheckDownload(recvPack))
                    {
                        return false;
                    }
                    startAddress += item.Length;
                    progressNotify?.Invoke(30+part * (count + 1));
                    count++;
                }
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// A chunk write counts as done whenever the reply unpacks; its data is not inspected.
        /// </summary>
        private bool CheckDownload(byte[] recvPack)
        {
            try
            {
                if (Communication.QipPacketFactory.Unpack(recvPack))
                {
                    return true;
                }
                else
                {
                    string errorCode = "0x" + recvPack[1].ToString("X2") + recvPack[2].ToString("X2");
                    LastErrorMessage = Message.ERROR_CODE + errorCode + " " + GetErrorString(errorCode);
                    return false;
                }
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// Any failure converting the hex text, such as a non-hex character in Param, is caught
        /// here and returned as false with the exception text.
        /// </summary>
        private bool GetParamBackupData(out List<byte[]> packetList, string rawData, ushort packSize)
        {
            packetList = new List<byte[]>();
            try
            {
                
                byte[] temp = StringToByteArray(rawData);
                packetList = FragmentPacket(temp, packSize);
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// Splits totalData into consecutive pieces of fragmentMaxSize bytes, with a shorter last
        /// piece; 450 bytes and a maximum of 200 give 200, 200 and 50. Each pass consumes the piece
        /// it copied, so the maximum must be positive for the loop to advance. Empty input returns
        /// an empty list.
        /// </summary>
        private List<byte[]> FragmentPacket(byte[] totalData, int fragmentMaxSize)
        {
            List<byte[]> fregmentPackets = new List<byte[]>();
            int totalSize = totalData.Length;
            int offset = 0;
            while (totalSize > 0)
            {
                int fregmentSize = 0;
                if (totalSize > fragmentMaxSize)
                {
                    fregmentSize = fragmentMaxSize;
                }
                else
                {
                    fregmentSize = totalSize;
                }
                byte[] fregment = new byte[fregmentSize];
                Array.Copy(totalData, offset, fregment, 0, fregmentSize);
                offset = offset + fregmentSize;
                totalSize = totalSize - fregmentSize;
                fregmentPackets.Add(fregment);
            }
            return fregmentPackets;
        }
        /// <summary>
        /// Reads 3 status words from the mode address. The success word ends up in _checkStatus.
        /// </summary>
        private bool Send470114_CheckSwitchEndDownloadMode(ref byte[] sendPack, out ushort success, out ushort errorCount, out ushort errorLog)
        {
            success = 0;
            errorCount = 0;
            errorLog = 0;
            try
            {
                // Asks for three items starting at 0x0B: the success value, the error bit mask and
                // the log field mask.
                if (!Send470114(ReadDeviceStatusStartAddressCheckParamBackupMode, EndDownloadReadDeviceStatusCheckParamBackupMode, ref sendPack))
                {
                    return false;
                }

                byte[] recvPack = Communication.SendAndReceive(sendPack);
                if (!CheckEndParamBackupStatus(recvPack, out success, out errorCount, out errorLog))
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// Decodes three ushorts with BinaryReader, which reads little-endian. success is compared
        /// to 0 as read, the error mask is reduced to its count of set bits, and the log mask goes
        /// through ReverseBytes. Counting bits gives the same result in either byte order: bytes 00
        /// 05 read as 0x0500 still have two set bits. A reply with fewer than six data bytes throws
        /// and is reported through the catch.
        /// </summary>
        private bool CheckEndParamBackupStatus(byte[] recvPack, out ushort success, out ushort errorCount, out ushort errorLog)
        {
            ushort GetErrorCount(ushort number)
            {
                ushort count = 0;
                while (number > 0)
                {
                    // Clears the lowest set bit on each pass, so the loop runs once per set bit:
                    // 0x0500 becomes 0x0400 and then 0, counting 2.
                    number &= (ushort)(number - 1);
                    count++;
                }
                return count;
            }
            success = 0;
            errorCount = 0;
            errorLog = 0;
            try
            {
                if (Communication.QipPacketFactory.Unpack(recvPack))
                {
                    using (MemoryStream ms = new MemoryStream(Communication.QipPacketFactory.ResponseBlock.Data))
                    {
                        using (BinaryReader br = new BinaryReader(ms))
                        {
                            success = br.ReadUInt16();
                            ushort executeErrorCount = br.ReadUInt16();
                            errorCount = GetErrorCount(executeErrorCount);
                            errorLog = br.ReadUInt16().ReverseBytes();
                        }
                    }
                    if (success.Equals(ReadDeviceStatusStartAddressCheckSuccess))
                    {
                        _checkStatus = true;
                    }
                    else
                    {
                        _checkStatus = false;
                    }
                }
                else
                {
                    string errorCode = "0x" + recvPack[1].ToString("X2") + recvPack[2].ToString("X2");
                    LastErrorMessage = Message.ERROR_CODE + errorCode + " " + GetErrorString(errorCode);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = "Check Support Param Backup fail," + ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// The errorCount parameter receives the log index from DownloadRestore's loop and is sent
        /// as the log id, with a count of 1.
        /// </summary>
        private bool Send47011B_ReadErrorLog(int errorCount, ref byte[] sendPack, ushort errorLog)
        {
            try
            {
                if (!Send47011B(errorCount, EndDownloadAccessErrorLogCount, ref sendPack))
                {
                    return false;
                }

                byte[] recvPack = Communication.SendAndReceive(sendPack);
                if (!ShowErrorLog(errorCount, recvPack, errorLog))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// Builds one log line per entry, headed by the module's user-defined name and IP address,
        /// and writes it at Info level. The entry read below is 24 bytes: 2 skipped, module
        /// address, parameter address, value property, value, error code, 2 skipped, then year,
        /// month, day, hour, minute and second as single bytes. Shorter data throws and fails
        /// through the catch.
        /// </summary>
        private bool ShowErrorLog(int errorCount, byte[] recvPack, ushort errorLog)
        {
            try
            {
                string show = UserInterface.ParamRestore + " " + UserInterface.ModuleName + ": " + _userDefineName + " " + UserInterface.IpAddress + ": " + _ipAddress;

                if (Communication.QipPacketFactory.Unpack(recvPack))
                {
                    using (MemoryStream ms = new MemoryStream(Communication.QipPacketFactory.ResponseBlock.Data))
                    {
                        using (BinaryReader br = new BinaryReader(ms))
                        {
                            br.ReadUInt16();
                            ushort moduleLocationAddress = br.ReadUInt16().ReverseBytes();
                            uint parameterAddress = br.ReadUInt32().ReverseBytes();
                            ushort errorLogProperty = br.ReadUInt16().ReverseBytes();
                            uint value = br.ReadUInt32().ReverseBytes();
                            ushort errorCode = br.ReadUInt16().ReverseBytes();
                            br.ReadUInt16();
                            byte year = br.ReadByte();
                            byte month = br.ReadByte();
                            byte day = br.ReadByte();
                            byte hour = br.ReadByte();
                            byte minute = br.ReadByte();
                            byte second = br.ReadByte();
                            // Bits 0 to 4 of errorLog decide which fields appear with their values
                            // and which show None. For example, errorLog 0x0013 shows module
                            // address, parameter address and date/time, and None for value
                            // property, value and error code.
                            for (int i = 0; i < ErrorLogBitDescription; i++)
                            {
                                uint temp = (uint)(errorLog >> i);
                                temp = temp & 1;
                                switch (i)
                                {
                                    case 0://Module Address
                                        if (temp == 1)
                                        {
                                            show += " " + UserInterface.Module + UserInterface.Address + ": " + moduleLocationAddress.ToString();
                                        }
                                        else
                                        {
                                            show += " " + UserInterface.Module + UserInterface.Address + ": " + UserInterface.None;
                                        }
                                        break;
                                    case 1://Param Address
                                        if (temp == 1)
                                        {
                                            show += " " + UserInterface.Parameter + UserInterface.Address + ": 0x" + parameterAddress.ToString("X");
                                        }
                                        else
                                        {
                                            show += " " + UserInterface.Parameter + UserInterface.Address + ": " + UserInterface.None;
                                        }
                                        break;
                                    case 2://Value Property Value
                                        if (temp == 1)
                                        {
                                            show += $" {UserInterface.Value}{UserInterface.Property}: {errorLogProperty.ChangeToEnum<ErrorLogProperty>()}";
                                            show += " " + UserInterface.Value + ": 0x" + value.ToString("X");
                                        }
                                        else
                                        {
                                            show += " " + UserInterface.Value + UserInterface.Property + ": " + UserInterface.None;
                                            show += " " + UserInterface.Value + ": " + UserInterface.None;
                                        }
                                        break;
                                    case 3://ErrorCode
                                        if(temp==1)
                                        {
                                            // The 16-bit error code is printed as hex left-padded
                                            // to 8 digits, so 0x1A shows as 0x0000001A.
                                            show += " " + UserInterface.ErrorCode + ": 0x" + errorCode.ToString("X").PadLeft(8,'0');
                                        }
                                        else
                                        {
                                            show += " " + UserInterface.ErrorCode + ": " + UserInterface.None;
                                        }                                        
                                        break;
                                    case 4://ErrorDateTime
                                        if (temp == 1)
                                        {
                                            // The date and time bytes are printed as plain decimal
                                            // numbers with no zero padding.
                                            show += " " + UserInterface.DateTime + ": " + year.ToString() + "/" + month.ToString() + "/" + day.ToString() + " " + hour.ToString() + ":" + minute.ToString() + ":" + second.ToString();
                                        }
                                        else
                                        {
                                            show += " " + UserInterface.DateTime + ": " + UserInterface.None;
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                            // The entry goes only to the application log and LastErrorMessage is
                            // not changed, so the caller learns of device errors only through
                            // DownloadRestore's false result.
                            Log.Write(Level.Info, show);
                        }
                    }
                    return true;

                }
                else
                {
                    string errorCode = "0x" + recvPack[1].ToString("X2") + recvPack[2].ToString("X2");
                    LastErrorMessage = Message.ERROR_CODE + errorCode + " " + GetErrorString(errorCode);
                    return false;
                }
            }
            catch (Exception ex)
            {
                LastErrorMessage = "Failed to show error log, " + ex.ToString();
                return false;
            }
        }
        #endregion



        #region private variables
        private readonly string _ipAddress;
        private readonly string _userDefineName;
        /// <summary>
        /// Shared result flag, set by the parsers and read by the retry loops; the public
        /// operations clear it before each stage they retry.
        /// </summary>
        private bool _checkStatus;
        /// <summary>
        /// Filled through the support check's out parameter; read by the upload compatibility
        /// decision and by FormatDevInfoTable.
        /// </summary>
        private bool _hasPassword;
        #endregion
    }
}
