using PelreLin.DranoVel.IO;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace PelreLin.DranoVel.Communication.Protocol
{
    /// <summary>
    /// QIP Protocol Class. ActionCode, DataAddress格式参考QIP定义書。
    /// </summary>
    public static class QipLib
    {
        #region 命令分類

        // Modbus function codes
        private const byte MEI_FUNCTION_CODE = 0x2B; // Encapsulated Interface Transport(enum MEI)

        // Modbus + QIP function codes
        private const byte MEI_TYPE_CODE = 0x0E; // Encapsulation Transport Type：CANopen General Reference Protocol(enum MEI)
        /// <summary>
        /// Modbus exception replies echo the function code with bit 7 set, so 0x2B becomes 0xAB.
        /// </summary>
        private const byte MEI_EXCEPTION = MEI_FUNCTION_CODE + 0x80;

        // Modbus + QIP function codes
        private const byte QIP_FUNCTION = 0x47; // QIP Protocol(enum QipProtocol)
        /// <summary>
        /// Exception reply function code for QIP: 0x47 + 0x80 = 0xC7. Every QIP response parser
        /// checks for it.
        /// </summary>
        private const byte QIP_EXCEPTION = QIP_FUNCTION + 0x80;

        /// <summary>
        /// Shared by every caller of TryReadDeviceStatusResponse. It only paces how often the
        /// short-buffer error is logged and has no effect on parsing results.
        /// </summary>
        private static int readDeviceStatusRecordCount = 0;

        // 功能码：0x2B
        //      封包類型码：0x0E
        // 功能码：0x47
        private enum CommandCode
        {
            ForwardCommand = 0x7,
            PortScan = 0x8,
            ReadPortScanTable = 0xa,
            ReadExtensionInformation = 0xc,

            ReadDeviceStatus = 0x14,
            WriteDeviceStatus = 0x15,
            WriteUserDefineName = 0x16,
            WriteDeviceParameterFile = 0x17,
            CheckDeviceCompatibility = 0x18,
            DownloadDeviceParameterFile = 0x19,
            UploadDeviceParameterFile = 0x1A,
            AccessErrorLog = 0x1B,
            ReadDeviceInformation = 0x1C,
            WriteDeviceInformation = 0x1D,

            WriteProductionParameters = 0x22,
            ReadProductionParameters = 0x23,
        }

        /// <summary>
        /// The command type byte that follows the function code. Every request built here sends
        /// SecondProtocolPart.
        /// </summary>
        private enum CommandType
        {
            TestMode = 0x00,
            SecondProtocolPart = 0x01,
        }

        public enum ForwardType : byte
        {
            Serial = 0x00,
            TCP = 0x01,
            UDP = 0x02,
            MAC = 0x03,
            CANOpen = 0x04,
            Internal = 0x05,
            // Forwarding through the drive's communication card (number is this tree's own).
            DeltaIpet = 0x06
        }

        public enum PortScanProtocolType : byte
        {
            QIP = 0x00,
            EtherNetIP = 0x01,
        }
        #endregion

        #region ObjectIdCode(readDeviceIdentifyRequestObjectId)

        public enum DeviceIdCode
        {
            ReadBasicInformation = 0x1,
            ReadNormalInformation = 0x2,
            ReadExtraInformation = 0x3,
            ReadSingleInformation = 0x4,
            // 163: the drive's communication card reads its host's private objects with this code (number is this tree's own).
            BasicLevelAnotherOrder = 0x5,
        }
        public enum ObjectIdCode
        {
            // 一般资讯
            VendorName = 0x0,
            ProductCode = 0x1,
            FirmwareVersion = 0x2,
            VendorWeb = 0x3,

            // DeviceID 1 , DeviceId 2
            ProductName = 0x4,
            ModelName = 0x5,
            UserDefinedSynonyms = 0x6,
            Disclaimer = 0x7,

            // DeviceID 1 (only), DeviceId 2 
            SupportDDFVersion = 0x8,
            FirmwareVersionCompatibility = 0x9,

            // 额外资讯
            VendorCode = 0x80,
            ProductCode_DeviceID3 = 0x81,
            FirmwareVersion_DeviceID3 = 0x82,
            HardwareVersion = 0x83,
            ProductSerialNumber = 0x84,
            QIPVersion = 0x85,
            Disclaimer_DeviceID3 = 0x86,
            Address = 0x87,
            IP = 0x88,
            MAC = 0x89,
            PortLocationInformation = 0x8A,
            AccumulatedTimeOfPowerOn = 0x8B,
            // 163: first object of the host read through the communication card, which answers it and the
            // objects after it up to its address (0x87); the number is this tree's own.
            VendorProductCode = 0x0A,
        }

        #endregion ObjectIdCode(readDeviceIdentifyRequestObjectId)
        #region readExtensionInformationRequest

        public enum ExtensionInformationAddressType
        {
            ModuleCount = 0x0000,
        }

        #endregion readExtensionInformationRequest
        #region portScanTableRequest

        public enum PortScanTableAddressType
        {
            ItemCount = 0x0000,
            SingleItemLength = 0x0001,
            FirstItemStartAddress = 0x0002,
        }

        #endregion portScanTableRequest
        #region ReadDeviceStatus

        public enum DeviceStatusTableAddressType : ushort
        {
            DeviceStatus = 0x0,
            ErrorCodeHiWord = 0x2,
            ErrorCodeLowWord = 0x3,
            WarningCodeHighWord = 0x4,
            WarningCodeLowWord = 0x5,

            EtherNetIPLedStatus = 0x7,
            EtherNetIPErrorCodeHiWord = 0x8,
            EtherNetIPErrorCodeLowWord = 0x9,

            DeviceParameterAccessMode = 0xA, ///Device Parameter Access Mode

            ParameterAccessMode = 0xB,
            ParameterAccessErrorRecordCount = 0xC,
            ParameterAccessErrorRecordAbility = 0xD,
            ParameterAccessErrorRecordMaxCountPerPackage = 0xE,

            DownloadUploadStatus = 0x20,
            DownloadUploadErrorCode = 0x21,
        }

        public enum ParameterModeInDeviceStatusTable : ushort
        {
            Normal = 0x0,
            ForceRead = 0x1,
            ForceWrite = 0x2,
            Backup = 0x3,
            Restore = 0x4,
            FileRepair = 0x5,
            FileRepairDownload = 0x6,

        }

        public enum ParameterModeStatusInDeviceStatusTable : ushort
        {
            Ready = 0x0,
            InProgress = 0x1,
        }

        /// <summary>
        /// Bits can be combined. For example, ModuleAddress | ErrorCode = 0x0009. None means no
        /// field is supported.
        /// </summary>
        [Flags]
        public enum ErrorLogSupportedType : ushort
        {
            None = 0,
            ModuleAddress = 1 << 0,
            ParamAddress = 1 << 1,
            Value = 1 << 2,
            ErrorCode = 1 << 3,
            Time = 1 << 4

        }

        public enum EtherNetIPMSStatusType : byte
        {
            NotSupported = 0,
            Connected = 1, //green
            NoConnections = 2, //blue
            ConnectionTimeout = 3, //red
            DuplicateIP = 4, //red
            NoOperation = 5, //off
        }


        public enum EtherNetIPNSStatusType : byte
        {
            NotSupported = 0,
            Operational = 1, //green
            Standby = 2, //blue
            MinorFault = 3, //red flash
            MajorFault = 4, //red
            NoOperation = 5, //off
        }

        private enum VendorCode : short
        {
            Delta = 0,
            RA = 1,
            ABB = 2,
            Eaton = 3,

        }

        /// <summary>
        /// Each category occupies the upper 16 bits of a 64-bit value, so category 0x000B is
        /// 0x000B0000_00000000.
        /// </summary>
        private enum ProductCode : long
        {
            PLC = 0x00010000_00000000,
            TemperatureController = 0x00020000_00000000,
            Driver = 0x00030000_00000000,
            HMI = 0x00040000_00000000,
            TP = 0x00050000_00000000,
            Inverter = 0x00060000_00000000,
            PowerQuality = 0x00070000_00000000,
            IES = 0x00080000_00000000,
            DMV = 0x00090000_00000000,
            GMC = 0x000A0000_00000000,
            PowerMeter = 0x000B0000_00000000,
            IPC = 0x000C0000_00000000,
        }

        #endregion ReadDeviceStatus
        #region writeDeviceStatusRequest

        public enum AddressForWriteDeviceStatusTable : ushort
        {
            /// <summary>
            /// Reserved(填0)
            /// </summary>
            Reserved = 0x0,

            /// <summary>
            /// Parameter Mode(參考Sec. 3.2.1 裝置資訊表格 –存取模式索引表))
            /// </summary>
            ParameterMode = 0x1,
        }

        public enum ResultOfWriteDeviceStatusTable : ushort
        {
            /// <summary>
            /// WriteStatus Success.
            /// </summary>
            Success = 0x0,

            /// <summary>
            /// WriteStatus Fail.
            /// </summary>
            Fail = 0x1,
        }


        #endregion writeDeviceStatusRequest
        #region writeDeviceParameterFileRequest

        /// <summary>
        /// As a flags enum, None (0) is the state with no bits set, so HasFlag(None) is always
        /// true.
        /// </summary>
        [Flags]
        public enum TriggerParameterBackup : ushort
        {
            [Description("CMS_PARAMETER_BACKUP_RESTORE_TRIGGERPARAMETERBACKUP_NONE")]
            /// <summary>
            /// Do nothing.
            /// </summary>
            None = 0x0,

            [Description("CMS_PARAMETER_BACKUP_RESTORE_TRIGGERPARAMETERBACKUP_ONCE")]
            /// <summary>
            /// Backup Once.
            /// </summary>
            Once = 0x1,
        }

        /// <summary>
        /// Bits combine. Both rules enabled gives 0x3, and DisableAll (0) is no bits set.
        /// </summary>
        [Flags]
        public enum DownloadRulesSetting : ushort
        {
            DisableAll = 0x0,
            DowloadBeforeConnection = 0x1,
            StopCommunicationWhenDownloadFailed = 0x2,
        }

        public enum DownloadParameterBackup : ushort
        {
            StarAddress = 0x0000,
            Length = 0x0006,
        }
        #endregion writeDeviceParameterFileRequest
        #region checkDeviceCompatibilityRequest

        /// <summary>
        /// Word addresses in the compatibility table. Product code spans 0x02 to 0x05, firmware
        /// version 0x06 to 0x07, and password 0x08 to 0x09.
        /// </summary>
        public enum CheckDeviceCompatibilityAddressType : ushort
        {
            CompatibilityCheckMode = 0x00,

            CompatibilityCheckRule = 0x01,

            ProductCode = 0x02,
            ProductCodeEndAddr = 0x05,

            FirmwareVersion = 0x06,
            FirmwareVersionEndAddr = 0x07,

            Password = 0x08,

            PasswordEndAddr = 0x09,
        }

        /// <summary>
        /// PartiallyCompatible is 0, so it is the mode with no bits set.
        /// HasFlag(PartiallyCompatible) is true for every value.
        /// </summary>
        [Flags]
        public enum CompatibilityCheckMode : ushort
        {
            [Description("CMS_PARAMETER_BACKUP_RESTORE_COMPATIBILITY_CHECK_MODE_PARTIALLY_COMPATIBLE")]
            PartiallyCompatible = 0x0000,
            [Description("CMS_PARAMETER_BACKUP_RESTORE_COMPATIBILITY_CHECK_MODE_EXACTLY_MATCH")]
            ExactlyMatch = 0x0001,
            [Description("CMS_PARAMETER_BACKUP_RESTORE_COMPATIBILITY_CHECK_MODE_FORCED_DOWNLOAD")]
            ForcedDownload = 0x0002,
        }
        /// <summary>
        /// Rule bits combine, for example AllowDifferentSeries | AllowDifferentVersion = 0x0003.
        /// The two high bits are 0x4000 and 0x8000.
        /// </summary>
        [Flags]
        public enum CompatibilityCheckRule : ushort
        {
            /// <summary>
            /// Server: Different Product could be downloaded for each other.
            /// </summary>
            AllowDifferentSeries = 0x0001,
            /// <summary>
            /// Server: Allow Different FW version could be downloaded for each other.
            /// </summary>
            AllowDifferentVersion = 0x0002,
            /// <summary>
            /// Server: Different Voltage(Low: 220V, High:380V) could be downloaded for each other.
            /// </summary>
            AllowDifferentVoltage = 0x0004,
            /// <summary>
            /// Server: Different Power(Low: 30A, High:60A) could be downloaded for each other.
            /// </summary>
            AllowDifferentPower = 0x0008,
            /// <summary>
            /// Server: Allow to overwrite parameters of production(only necessary environment).
            /// </summary>
            AllowCopyProductionParam = 0x4000,
            /// <summary>
            /// Server: Different Product could be downloaded for each other.
            /// </summary>
            AllowDifferentProduct = 0x8000,
        }

        #endregion checkDeviceCompatibilityRequest
        #region uploadDeviceParameterFileRequest

        public enum UploadParameterBackup : ushort
        {
            StarAddress = 0x0000,
            Length = 0x0006,
        }
        #endregion uploadDeviceParameterFileRequest
        #region accessErrorLogRequest

        [Flags]
        public enum ReadDeviceInfoAddressType : ushort
        {
            StarFileSize = 0x0000,
            EndFileSize = 0x0001,
            PackageSize = 0x0002,
            StarFileChecksum = 0x0003,
            EndFileChecksum = 0x0004,
        }

        #endregion accessErrorLogRequest
        #region writeDeviceInfomation

        [Flags]
        public enum WriteDeviceInfoAddressType : ushort
        {
            StarFileSize = 0x0000,
            EndFileSize = 0x0001,
            PackageSize = 0x0002,
        }

        #endregion writeDeviceInfomation

        #region ModbusMeiPDU

        /// <summary>
        /// ReadDeviceIdentifyRequest:
        /// | Station Num | Function Code | MEI TYPE | Read device Id code | Object Id |
        /// | 1 byte      | 1 byte        | 1 byte   | 1 byte              | 1byte     |
        /// </summary>
        /// 
        /// <param name="stationNumber"></param>
        /// <param name="deviceIdCode"></param>
        /// <param name="objectId"></param>
        /// <param name="resultBuffer"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static int ReadDeviceIdentifyRequest(byte stationNumber,
                        DeviceIdCode deviceId, ObjectIdCode objectId,
                        out byte[] resultBuffer, int offset = 0)
        {
            // 5 bytes: station, function 0x2B, MEI type 0x0E, device id code, and object id.
            resultBuffer = new byte[5 + offset];

            // Bytes before offset are left zero for the caller to fill. The returned value is the
            // index just past the last written byte.
            resultBuffer[offset++] = stationNumber;

            resultBuffer[offset++] = MEI_FUNCTION_CODE;

            resultBuffer[offset++] = MEI_TYPE_CODE;
            resultBuffer[offset++] = (byte)deviceId;
            resultBuffer[offset++] = (byte)objectId;

            return offset;
        }

        /// <summary>
        /// ReadDeviceIdentifyResponse:
        /// | Station Num | Function Code | MEI TYPE | Read device Id code | Conformity level | More follow | Next object id | Number of objects | Dictionary |
        /// | 1 byte      | 1 byte        | 1 byte   | 1 byte              | 1byte            | 1byte       | 1 byte         | 1 byte            | 1.....n byte |
        ///                                                                                                 |done                              |nextOjId           |objLength           |key:  1 byte  | vlaue: 0.....n  byte |
        /// </summary>
        /// <param name="responseBuffer"></param>
        /// <param name="stationNumber"></param>
        /// <param name="deviceResult"></param>
        /// <param name="dataLength"></param>
        /// <param name="done"></param>
        /// <param name="nextObjId"></param>
        /// <param name="exceptionCode"></param>
        /// <param name="responseOffset"></param>
        /// <returns></returns>
        public static bool TryDeviceIdentifyResponse(byte[] responseBuffer,
                        out byte stationNumber, ref Dictionary<string, string> deviceResult, out int dataLength, out bool done, out int nextObjId,
                        out byte exceptionCode, int responseOffset = 0)
        {
            // deviceResult is passed by ref so objects from several responses (see done and
            // nextObjId) can accumulate in one dictionary. A null dictionary is replaced with a
            // new one.
            if (deviceResult == null) { deviceResult = new Dictionary<string, string>(); }

            exceptionCode = 0;
            stationNumber = 0;
            nextObjId = dataLength = 0;
            done = false;
            // Three bytes are enough for the exception path, which reads only the station, the
            // function code, and the exception code at offset+2. The MEI path checks for its own
            // 8-byte header below.
            if (responseBuffer == null || responseBuffer.Length < 3 + responseOffset) { return false; }

            byte functionCode = responseBuffer[responseOffset + 1];

            switch (functionCode)
            {
                case MEI_FUNCTION_CODE:
                    if (responseBuffer.Length < responseOffset + 8) { return false; }
                    // Only a MEI response of type 0x0E whose fifth byte equals 0x83 is accepted.
                    // Anything else returns false with exceptionCode left at 0.
                    if (responseBuffer[responseOffset + 2] != MEI_TYPE_CODE ||
                        responseBuffer[responseOffset + 4] != 0x83) { return false; }

                    stationNumber = responseBuffer[responseOffset];
                    // A zero in the "more follows" byte means the device has sent all objects. Any
                    // other value leaves done false, and nextObjId holds the object id for the
                    // next request.
                    done = responseBuffer[responseOffset + 5] == 0;
                    nextObjId = responseBuffer[responseOffset + 6];
                    // This byte is the number of objects that follow, not a byte count. Each
                    // object is a key byte, a length byte, and then that many value bytes.
                    dataLength = responseBuffer[responseOffset + 7];
                    responseOffset += 8;
                    for (int index = 0; index < dataLength; index++)
                    {
                        // Every object needs at least its key and length bytes. A truncated object
                        // fails the whole parse, but entries already added to deviceResult stay in
                        // it.
                        if (responseBuffer.Length < responseOffset + 2) { return false; }
                        byte key = responseBuffer[responseOffset++];
                        int length = responseBuffer[responseOffset++];
                        // The declared value length must fit inside the buffer before any
                        // decoding, otherwise GetString or Array.Copy would read past the end.
                        if (responseBuffer.Length < responseOffset + length) { return false; }
                        // Keys below 0x80 are plain text objects. Key 6
                        // (ObjectIdCode.UserDefinedSynonyms) is decoded as UTF-16 little-endian
                        // through Encoding.Unicode, and every other plain key is decoded as ASCII.
                        if (key < 0x80)
                        {
                            if (key == 6)
                            {
                                // The dictionary key is the object id in decimal, not hex. For
                                // example, object 0x85 is stored under "133". A later object with
                                // the same id overwrites the earlier one.
                                deviceResult[key.ToString()] = Encoding.Unicode.GetString(responseBuffer, responseOffset, length);
                            }
                            else
                            {
                                deviceResult[key.ToString()] = Encoding.ASCII.GetString(responseBuffer, responseOffset, length);
                            }
                        }
                        else if (length > 0)
                        {
                            // Decrypts a copy so responseBuffer itself is left untouched for the
                            // caller and for the rest of this loop.
                            byte[] buffer = new byte[length];
                            Array.Copy(responseBuffer, responseOffset, buffer, 0, buffer.Length);
                            if (QipKey.Decrypt(buffer, buffer.Length))
                            {
                                // Drops the last two bytes of the decrypted buffer from the text.
                                // Math.Max keeps the count at 0 when the value is shorter than two
                                // bytes, so GetString is never handed a negative count.
                                deviceResult[key.ToString()] = Encoding.ASCII.GetString(buffer, 0, Math.Max(0, buffer.Length - 2));
                            }
                            else
                            {
                                // A failed decryption still stores an entry, so callers can tell a
                                // failed key from a missing one. The entry is the decoded text of
                                // the buffer wrapped in "Fail {" and "}".
                                deviceResult[key.ToString()] = "Fail {" + Encoding.ASCII.GetString(buffer, 0, Math.Max(0, buffer.Length - 2)) + "}";
                            }
                        }
                        else 
                        {
                            deviceResult[key.ToString()] = string.Empty;
                        }
                        // Advances past the value after it has been stored. The key and length
                        // bytes were already consumed by the post-increments above.
                        responseOffset += length;
                    }
                    return true;
                // A Modbus exception reply sets the high bit of the function code (0x2B + 0x80 =
                // 0xAB). The third byte is the exception code, and the method still returns false.
                case MEI_EXCEPTION:
                    exceptionCode = responseBuffer[responseOffset + 2];
                    return false;
                default:
                    break;
            }
            return false;
        }
        #endregion

        #region QipPDU

        /// <summary>
        /// ForwardCommand:
        /// | Station Num | Function Code | Command Type | Command Code | Data Length | Module Address | Port Number | Forward Protocol | ForwardAddress | Forward Data |
        /// | 1 byte      | 1 byte        | 1 byte       | 1 byte       | 2bytes      | 2bytes         | 1 byte      | 1 byte           | n bytes        | n bytes      |
        /// </summary>
        /// <param name="stationNumber"></param>
        /// <param name="forwardTimeoutMs"></param>
        /// <param name="moduleAddress"></param>
        /// <param name="portNumber"></param>
        /// <param name="forwardType"></param>
        /// <param name="forwardAddress"></param>
        /// <param name="forwardData"></param>
        /// <param name="resultBuffer"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static int ForwardCommandRequest(byte stationNumber,
                        ushort forwardTimeoutMs, ushort moduleAddress, byte portNumber, ForwardType forwardType, byte[] forwardAddress, byte[] forwardData,
                        out byte[] resultBuffer, int offset = 0)
        {
            int forwardAddrLen = forwardAddress == null ? 0 : forwardAddress.Length;
            // Fixed part is 12 bytes: station, function, type, command, length(2), timeout(2),
            // module(2), port, and forward type. forwardAddress may be null and is then treated as
            // empty. forwardData must not be null.
            resultBuffer = new byte[offset + 12 + forwardAddrLen + forwardData.Length];

            resultBuffer[offset++] = stationNumber;

            resultBuffer[offset++] = QIP_FUNCTION;

            resultBuffer[offset++] = (byte)CommandType.SecondProtocolPart;
            resultBuffer[offset++] = (byte)CommandCode.ForwardCommand;

            int forwardLen = forwardAddrLen + forwardData.Length;
            // The length field counts everything after itself: 6 bytes for timeout, module
            // address, port, and forward type, plus address and data. For example, a 5-byte
            // address with 10 data bytes gives 21, written as 0x00 0x15.
            resultBuffer[offset++] = (byte)(((6 + forwardLen) >> 8) & 0xFF);
            resultBuffer[offset++] = (byte)((6 + forwardLen) & 0xFF);

            // The timeout is sent big-endian directly after the length field, ahead of the module
            // address.
            resultBuffer[offset++] = (byte)(forwardTimeoutMs >> 8);
            resultBuffer[offset++] = (byte)(forwardTimeoutMs & 0xFF);

            resultBuffer[offset++] = (byte)(moduleAddress >> 8);
            resultBuffer[offset++] = (byte)(moduleAddress & 0xFF);

            resultBuffer[offset++] = portNumber;

            resultBuffer[offset++] = (byte)forwardType;

            // When there is no forward address, the forward data follows the forward type byte
            // directly.
            if (forwardAddrLen > 0)
            {
                Array.Copy(forwardAddress, 0, resultBuffer, offset, forwardAddress.Length);
                offset += forwardAddress.Length;
            }

            Array.Copy(forwardData, 0, resultBuffer, offset, forwardData.Length);
            offset += forwardData.Length;

            return offset;
        }

        /// <summary>
        /// PortScan:
        /// | Station Num | Function Code | Command Type | Command Code | Data Length | Module Address | Port Number | Scan Protocol |
        /// | 1 byte      | 1 byte        | 1 byte       | 1 byte       | 2bytes      | 2bytes         | 1 byte      | 1 byte        |
        /// </summary>
        /// <param name="stationNumber"></param>
        /// <param name="moduleAddress"></param>
        /// <param name="portNumber"></param>
        /// <param name="protocolType"></param>
        /// <param name="resultBuffer"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static int PortScanRequest(byte stationNumber,
                        ushort moduleAddress, byte portNumber, PortScanProtocolType scanProtocol,
                        out byte[] resultBuffer, int offset = 0)
        {
            resultBuffer = new byte[offset + 10];

            resultBuffer[offset++] = stationNumber;

            resultBuffer[offset++] = QIP_FUNCTION;

            resultBuffer[offset++] = (byte)CommandType.SecondProtocolPart;
            resultBuffer[offset++] = (byte)CommandCode.PortScan;

            // Length field fixed at 4: module address (2), port (1), and scan protocol (1).
            resultBuffer[offset++] = 0x00;
            resultBuffer[offset++] = 0x04;

            resultBuffer[offset++] = (byte)(moduleAddress >> 8);
            resultBuffer[offset++] = (byte)(moduleAddress & 0xFF);

            resultBuffer[offset++] = portNumber;

            resultBuffer[offset++] = (byte)scanProtocol;

            return offset;
        }

        /// <summary>
        /// PortScanTableRequest:
        /// | Station Num | Function Code | Command Type | Command Code | Data Length | Module Address | Port Number | Hex Address | Data Length  |
        /// | 1 byte      | 1 byte        | 1 byte       | 1 byte       | 2bytes      | 2bytes         | 1 byte      | 2 bytes     | 2 bytes      |
        /// </summary>
        /// <param name="stationNumber"></param>
        /// <param name="moduleAddress"></param>
        /// <param name="portNumber"></param>
        /// <param name="hexAddress"></param>
        /// <param name="dataLength"></param>
        /// <param name="resultBuffer"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static int ReadPortScanTableRequest(byte stationNumber,
                        ushort moduleAddress, byte portNumber, int hexAddress, int dataLength,
                        out byte[] resultBuffer, int offset = 0)
        {
            resultBuffer = new byte[offset + 13];

            resultBuffer[offset++] = stationNumber;

            resultBuffer[offset++] = QIP_FUNCTION;

            resultBuffer[offset++] = (byte)CommandType.SecondProtocolPart;
            resultBuffer[offset++] = (byte)CommandCode.ReadPortScanTable;

            // Length field fixed at 7: module address (2), port (1), table address (2), and read
            // length (2).
            resultBuffer[offset++] = 0x00;
            resultBuffer[offset++] = 0x07;

            resultBuffer[offset++] = (byte)(moduleAddress >> 8);
            resultBuffer[offset++] = (byte)(moduleAddress & 0xFF);

            resultBuffer[offset++] = portNumber;
            // Only the low 16 bits of hexAddress and dataLength reach the frame. Larger int values
            // are truncated.
            resultBuffer[offset++] = (byte)(hexAddress >> 8);
            resultBuffer[offset++] = (byte)(hexAddress & 0xFF);

            resultBuffer[offset++] = (byte)(dataLength >> 8);
            resultBuffer[offset++] = (byte)(dataLength & 0xFF);

            return offset;
        }

        /// <summary>
        /// ReadExtensionInformationRequest:
        /// | Station Num | Function Code | Command Type | Command Code | Data Length | Hex Address  | Data Length  |
        /// | 1 byte      | 1 byte        | 1 byte       | 1 byte       | 2bytes      | 2 bytes      | 2 bytes      |
        /// </summary>
        /// <param name="stationNumber"></param>
        /// <param name="hexAddress"></param>
        /// <param name="dataLength"></param>
        /// <param name="resultBuffer"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static int ReadExtensionInformationRequest(byte stationNumber, int hexAddress, int dataLength,
                        out byte[] resultBuffer, int offset = 0)
        {
            // 8-byte frame. After the command code, the 2-byte address and 2-byte length follow
            // directly, with no separate length field.
            resultBuffer = new byte[offset + 8];

            resultBuffer[offset++] = stationNumber;

            resultBuffer[offset++] = QIP_FUNCTION;

            resultBuffer[offset++] = (byte)CommandType.SecondProtocolPart;
            resultBuffer[offset++] = (byte)CommandCode.ReadExtensionInformation;

            // Low 16 bits of each int are sent big-endian.
            resultBuffer[offset++] = (byte)(hexAddress >> 8);
            resultBuffer[offset++] = (byte)(hexAddress & 0xFF);

            resultBuffer[offset++] = (byte)(dataLength >> 8);
            resultBuffer[offset++] = (byte)(dataLength & 0xFF);

            return offset;
        }

        /// <summary>
        /// ReadDeviceStatusRequest:
        /// | Station Num | Function Code | Command Type | Command Code | Data Length | Hex Address  | Data Length  |
        /// | 1 byte      | 1 byte        | 1 byte       | 1 byte       | 2bytes      | 2 bytes      | 2 bytes      |
        /// </summary>
        /// <param name="stationNumber"></param>
        /// <param name="hexAddress"></param>
        /// <param name="dataLength"></param>
        /// <param name="resultBuffer"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static int ReadDeviceStatusRequest(byte stationNumber, int hexAddress, int dataLength,
                        out byte[] resultBuffer, int offset = 0)
        {
            // Same 8-byte layout as the extension information request, differing only in the
            // command code.
            resultBuffer = new byte[offset + 8];

            resultBuffer[offset++] = stationNumber;

            resultBuffer[offset++] = QIP_FUNCTION;

            resultBuffer[offset++] = (byte)CommandType.SecondProtocolPart;
            resultBuffer[offset++] = (byte)CommandCode.ReadDeviceStatus;

            resultBuffer[offset++] = (byte)(hexAddress >> 8);
            resultBuffer[offset++] = (byte)(hexAddress & 0xFF);

            resultBuffer[offset++] = (byte)(dataLength >> 8);
            resultBuffer[offset++] = (byte)(dataLength & 0xFF);

            return offset;
        }
        /// <summary>
        /// WriteDeviceStatusRequest
        /// | Station Num | FunctionCode | Command Type | Command Code | Data Length | Reserved | Reserved | Hex Address | Status |
        /// | 1byte       | 1byte        | 1byte        | 1byte        | 2bytes      | 1byte    | 1byte    | 2 bytes     | 2 bytes|
        /// </summary>
        /// <param name="stationNumber"></param>
        /// <param name="hexAddress"></param>
        /// <param name="status"></param>
        /// <param name="resultBuffer"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static int WriteDeviceStatusRequest(byte stationNumber, int hexAddress, int status,
                        out byte[] resultBuffer, int offset = 0)
        {
            // 14-byte frame: two zero bytes, the 2-byte address, the 2-byte status, and four
            // trailing zero bytes. The device expects this fixed size.
            resultBuffer = new byte[offset + 14];

            resultBuffer[offset++] = stationNumber;

            resultBuffer[offset++] = QIP_FUNCTION;

            resultBuffer[offset++] = (byte)CommandType.SecondProtocolPart;
            resultBuffer[offset++] = (byte)CommandCode.WriteDeviceStatus;

            resultBuffer[offset++] = 0x00;
            resultBuffer[offset++] = 0x00;

            // Address values come from AddressForWriteDeviceStatusTable, for example 0x0001 for
            // ParameterMode.
            resultBuffer[offset++] = (byte)(hexAddress >> 8);
            resultBuffer[offset++] = (byte)(hexAddress & 0xFF);

            // Only the low 16 bits of status are sent, for example a
            // ParameterModeInDeviceStatusTable value.
            resultBuffer[offset++] = (byte)(status >> 8);
            resultBuffer[offset++] = (byte)(status & 0xFF);

            // Trailing four bytes are always zero.
            resultBuffer[offset++] = 0x00;
            resultBuffer[offset++] = 0x00;
            resultBuffer[offset++] = 0x00;
            resultBuffer[offset++] = 0x00;

            return offset;
        }

        /// <summary>
        /// WriteDeviceParameterFile:
        /// | Station Num | Function Code | Command Type | Command Code | Byte count | Start Address |   DATA      |
        /// | 1 byte      | 1 byte        | 1 byte       | 1 byte       | 2 bytes    | 4 bytes       | n bytes     |
        /// </summary>
        /// <param name="stationNumber"></param>
        /// <param name="byteCount"></param>
        /// <param name="address"></param>
        /// <param name="data"></param>
        /// <param name="resultBuffer"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static int WriteDeviceParameterFile(byte stationNumber, int byteCount, int address, byte[] data,
                        out byte[] resultBuffer, int offset = 0)
        {
            resultBuffer = new byte[offset + 10 + data.Length];

            resultBuffer[offset++] = stationNumber;

            resultBuffer[offset++] = QIP_FUNCTION;

            resultBuffer[offset++] = (byte)CommandType.SecondProtocolPart;
            resultBuffer[offset++] = (byte)CommandCode.WriteDeviceParameterFile;

            
            // The caller passes the data byte count, and 4 is added for the 32-bit start address
            // that the field also covers. For example, 128 data bytes are sent as 132 (0x00 0x84).
            byteCount += 4;
            resultBuffer[offset++] = (byte)(byteCount >> 8);
            resultBuffer[offset++] = (byte)(byteCount & 0xFF);

            // Start address is sent as 32 bits big-endian, most significant byte first.
            resultBuffer[offset++] = (byte)((address & 0xFF000000) >> 24);
            resultBuffer[offset++] = (byte)((address & 0x00FF0000) >> 16);
            resultBuffer[offset++] = (byte)((address & 0x0000FF00) >> 8);
            resultBuffer[offset++] = (byte)(address & 0x000000FF);

            // data must not be null. The buffer was sized from data.Length, not from byteCount.
            Array.Copy(data, 0, resultBuffer, offset, data.Length);
            offset += data.Length;

            return offset;
        }


        /// <summary>
        /// CheckDeviceCompatibility:
        /// | Station Num | Function Code | Command Type | Command Code | Byte count | Start Address |   DATA      |
        /// | 1 byte      | 1 byte        | 1 byte       | 1 byte       | 2 bytes    | 4 bytes       | n bytes     |
        /// </summary>
        /// <param name="stationNumber"></param>
        /// <param name="address"></param>
        /// <param name="dataLength"></param>
        /// <param name="data"></param>
        /// <param name="resultBuffer"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static int CheckDeviceCompatibility(byte stationNumber, ushort address, ushort dataLength, byte[] data,
                out byte[] resultBuffer, int offset = 0)
        {
            resultBuffer = new byte[offset + 10 + data.Length];

            resultBuffer[offset++] = stationNumber;

            resultBuffer[offset++] = QIP_FUNCTION;

            resultBuffer[offset++] = (byte)CommandType.SecondProtocolPart;
            resultBuffer[offset++] = (byte)CommandCode.CheckDeviceCompatibility;

            // dataLength is a count of 16-bit words, so the byte count is twice that plus 4 bytes
            // for the address and length fields. For example, dataLength 3 gives 3 * 2 + 4 = 10.
            ushort byteCount = (ushort)((dataLength * 2) + 4);
            resultBuffer[offset++] = (byte)(byteCount >> 8);
            resultBuffer[offset++] = (byte)(byteCount & 0xFF);

            // Here the address goes out as 2 bytes and is followed by the 2-byte word count, so
            // the fixed part is 10 bytes in total.
            resultBuffer[offset++] = (byte)(address >> 8);
            resultBuffer[offset++] = (byte)(address & 0xFF);

            resultBuffer[offset++] = (byte)(dataLength >> 8);
            resultBuffer[offset++] = (byte)(dataLength & 0xFF);
            
            // The buffer is sized from data.Length, so data is expected to hold dataLength * 2
            // bytes for the byte count above to match.
            Array.Copy(data, 0, resultBuffer, offset, data.Length);
            offset += data.Length;

            return offset;
        }

        /// <summary>
        /// DownloadDeviceParameterFile:
        /// | Station Num | Function Code | Command Type | Command Code | Byte count | Start Address | data length | DATA      |
        /// | 1 byte      | 1 byte        | 1 byte       | 1 byte       | 2 bytes    | 4 bytes       | 2 bytes     | n bytes   |
        /// </summary>
        /// <param name="stationNumber"></param>
        /// <param name="byteCount"></param>
        /// <param name="address"></param>
        /// <param name="dataLength"></param>
        /// <param name="data"></param>
        /// <param name="resultBuffer"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static int DownloadDeviceParameterFile(byte stationNumber, int byteCount, int address, int dataLength, byte[] data,
                out byte[] resultBuffer, int offset = 0)
        {
            // Fixed part is 12 bytes: header (4), byte count (2), address (4), and data length
            // (2). data must not be null.
            resultBuffer = new byte[offset + 12 + data.Length];

            resultBuffer[offset++] = stationNumber;

            resultBuffer[offset++] = QIP_FUNCTION;

            resultBuffer[offset++] = (byte)CommandType.SecondProtocolPart;
            resultBuffer[offset++] = (byte)CommandCode.DownloadDeviceParameterFile;
            
            // byteCount is written exactly as passed, with no adjustment for the address and
            // length fields. The caller supplies the full value.
            resultBuffer[offset++] = (byte)(byteCount >> 8);
            resultBuffer[offset++] = (byte)(byteCount & 0xFF);

            resultBuffer[offset++] = (byte)((address & 0xFF000000) >> 24);
            resultBuffer[offset++] = (byte)((address & 0x00FF0000) >> 16);
            resultBuffer[offset++] = (byte)((address & 0x0000FF00) >> 8);
            resultBuffer[offset++] = (byte)(address & 0x000000FF);

            // The data length is written from the low 16 bits of the int. Higher bits are dropped
            // by the shift and mask.
            resultBuffer[offset++] = (byte)(dataLength >> 8);
            resultBuffer[offset++] = (byte)(dataLength & 0xFF);

            Array.Copy(data, 0, resultBuffer, offset, data.Length);
            offset += data.Length;

            return offset;
        }

        /// <summary>
        /// UploadDeviceParameterFile:
        /// | Station Num | Function Code | Command Type | Command Code | Byte count | Start Address | data length |
        /// | 1 byte      | 1 byte        | 1 byte       | 1 byte       | 2 bytes    | 4 bytes       | 2 bytes     |
        /// </summary>
        /// <param name="stationNumber"></param>
        /// <param name="byteCount"></param>
        /// <param name="address"></param>
        /// <param name="dataLength"></param>
        /// <param name="resultBuffer"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static int UploadDeviceParameterFile(byte stationNumber, ushort byteCount, uint address, ushort dataLength,
                out byte[] resultBuffer, int offset = 0)
        {
            // Same 12-byte fixed layout as the download request, but with no payload, since the
            // device returns the data.
            resultBuffer = new byte[offset + 12];

            resultBuffer[offset++] = stationNumber;

            resultBuffer[offset++] = QIP_FUNCTION;

            resultBuffer[offset++] = (byte)CommandType.SecondProtocolPart;
            resultBuffer[offset++] = (byte)CommandCode.UploadDeviceParameterFile;

            // byteCount is written as given. Unlike WriteDeviceParameterFile, nothing is added
            // here.
            resultBuffer[offset++] = (byte)(byteCount >> 8);
            resultBuffer[offset++] = (byte)(byteCount & 0xFF);

            resultBuffer[offset++] = (byte)((address & 0xFF000000) >> 24);
            resultBuffer[offset++] = (byte)((address & 0x00FF0000) >> 16);
            resultBuffer[offset++] = (byte)((address & 0x0000FF00) >> 8);
            resultBuffer[offset++] = (byte)(address & 0x000000FF);

            resultBuffer[offset++] = (byte)(dataLength >> 8);
            resultBuffer[offset++] = (byte)(dataLength & 0xFF);

            return offset;
        }

        /// <summary>
        /// AccessErrorLog:
        /// | Station Num | Function Code | Command Type | Command Code | Data Length | Log Id       | Log Request  |
        /// | 1 byte      | 1 byte        | 1 byte       | 1 byte       | 2bytes      | 2 bytes      | 2 bytes      |
        /// </summary>
        /// <param name="stationNumber"></param>
        /// <param name="logId"></param>
        /// <param name="logCount"></param>
        /// <param name="resultBuffer"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static int AccessErrorLog(byte stationNumber, ushort logId, ushort logCount,
                out byte[] resultBuffer, int offset = 0)
        {
            // 8-byte frame. The log id and requested count follow the command code directly, with
            // no length field.
            resultBuffer = new byte[offset + 8];

            resultBuffer[offset++] = stationNumber;

            resultBuffer[offset++] = QIP_FUNCTION;

            resultBuffer[offset++] = (byte)CommandType.SecondProtocolPart;
            resultBuffer[offset++] = (byte)CommandCode.AccessErrorLog;

            resultBuffer[offset++] = (byte)(logId >> 8);
            resultBuffer[offset++] = (byte)(logId & 0xFF);

            resultBuffer[offset++] = (byte)(logCount >> 8);
            resultBuffer[offset++] = (byte)(logCount & 0xFF);

            return offset;
        }
        
        /// <summary>
        /// ReadDeviceInformation:
        /// | Station Num | Function Code | Command Type | Command Code | Data Length | Read Address | Read Count  |
        /// | 1 byte      | 1 byte        | 1 byte       | 1 byte       | 2bytes      | 2 bytes      | 2 bytes     |
        /// </summary>
        /// <param name="stationNumber"></param>
        /// <param name="readAddress"></param>
        /// <param name="readCount"></param>
        /// <param name="resultBuffer"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static int ReadDeviceInformation(byte stationNumber, ushort readAddress, ushort readCount,
                        out byte[] resultBuffer, int offset = 0)
        {
            // 8-byte frame with address and count directly after the command code.
            resultBuffer = new byte[offset + 8];

            resultBuffer[offset++] = stationNumber;

            resultBuffer[offset++] = QIP_FUNCTION;

            resultBuffer[offset++] = (byte)CommandType.SecondProtocolPart;
            resultBuffer[offset++] = (byte)CommandCode.ReadDeviceInformation;

            resultBuffer[offset++] = (byte)(readAddress >> 8);
            resultBuffer[offset++] = (byte)(readAddress & 0xFF);

            resultBuffer[offset++] = (byte)(readCount >> 8);
            resultBuffer[offset++] = (byte)(readCount & 0xFF);

            return offset;
        }

        /// <summary>
        /// WriteDeviceInformation
        /// | Station Num | FunctionCode | Command Type | Command Code | Data Length | Write Address | Write Count | DATA     |
        /// | 1byte       | 1byte        | 1byte        | 1byte        | 2bytes      | 2 bytes       | 2 bytes     | n bytes  |                               
        /// </summary>
        /// <param name="stationNumber"></param>
        /// <param name="writeAddress"></param>
        /// <param name="writeCount"></param>
        /// <param name="data"></param>
        /// <param name="resultBuffer"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static int WriteDeviceInformation(byte stationNumber, ushort writeAddress, ushort writeCount, byte[] data,
                out byte[] resultBuffer, int offset = 0)
        {
            // Fixed part is 8 bytes, then the payload. writeCount is sent as given and is not
            // derived from data.Length. data must not be null.
            resultBuffer = new byte[offset + 8 + data.Length];

            resultBuffer[offset++] = stationNumber;

            resultBuffer[offset++] = QIP_FUNCTION;

            resultBuffer[offset++] = (byte)CommandType.SecondProtocolPart;
            resultBuffer[offset++] = (byte)CommandCode.WriteDeviceInformation;

            resultBuffer[offset++] = (byte)(writeAddress >> 8);
            resultBuffer[offset++] = (byte)(writeAddress & 0xFF);

            resultBuffer[offset++] = (byte)(writeCount >> 8);
            resultBuffer[offset++] = (byte)(writeCount & 0xFF);

            Array.Copy(data, 0, resultBuffer, offset, data.Length);
            offset += data.Length;

            return offset;
        }
        #endregion

        #region ResponseParser

        /// <summary>
        /// ForwardCommand Response:
        /// | Station Num | Function Code | Command Type | Command Code | Data Length | Module Address | Port Number | Forward Protocol | ForwardAddress | Forward Data |
        /// | 1 byte      | 1 byte        | 1 byte       | 1 byte       | 2bytes      | 2bytes         | 1 byte      | 1 byte           | n bytes        | n bytes      |
        /// </summary>
        /// <param name="responseBuffer"></param>
        /// <param name="stationNumber"></param>
        /// <param name="moduleAddress"></param>
        /// <param name="portNumber"></param>
        /// <param name="forwardType"></param>
        /// <param name="forwardAddress"></param>
        /// <param name="resultData"></param>
        /// <param name="dataLength"></param>
        /// <param name="exceptionCode"></param>
        /// <param name="responseOffset"></param>
        /// <returns></returns>
        public static bool TryForwardCommandResponse(byte[] responseBuffer,
                        out byte stationNumber, out ushort moduleAddress, out byte portNumber, out ForwardType forwardType, out byte[] forwardAddress,
                        out byte[] resultData, out int dataLength,
                        out byte exceptionCode, int responseOffset = 0)
        {
            stationNumber = 0;
            moduleAddress = 0;
            portNumber = 0;
            forwardType = ForwardType.Serial;
            // Non-null empty array on failure, unlike resultData, which stays null.
            forwardAddress = new byte[0];
            resultData = null;
            dataLength = 0;

            exceptionCode = 0;

            if (responseBuffer == null || responseBuffer.Length < 6 + responseOffset) { return false; }

            byte functionCode = responseBuffer[responseOffset + 1];

            switch (functionCode)
            {
                case QIP_FUNCTION:
                    // Both the command type and the command code must echo the request. A
                    // mismatched reply returns false with exceptionCode 0.
                    if (responseBuffer[responseOffset + 2] != (byte)CommandType.SecondProtocolPart ||
                        responseBuffer[responseOffset + 3] != (byte)CommandCode.ForwardCommand) { return false; }

                    stationNumber = responseBuffer[responseOffset];
                    // Length fields are big-endian: high byte first.
                    dataLength = (responseBuffer[responseOffset + 4] << 8) + responseBuffer[responseOffset + 5];
                    // At least 4 payload bytes are needed for the module address (2), port, and
                    // forward type. The whole declared payload must also be present in the buffer.
                    if (dataLength < 4 || responseBuffer.Length < responseOffset + 6 + dataLength) { return false; }

                    moduleAddress = (ushort)(((responseBuffer[responseOffset + 6] << 8) + (responseBuffer[responseOffset + 7])));
                    portNumber = responseBuffer[responseOffset + 8];
                    // The cast accepts any byte value, including ones not named in ForwardType.
                    forwardType = (ForwardType)responseBuffer[responseOffset + 9];
                    byte forwardAddrLen = 0;
                    // The response carries no address length, so it is inferred from the forward
                    // type. Serial and Internal use 1 byte, TCP and UDP 5, MAC 7, and CANOpen 0.
                    // An unlisted type value also gets 0.
                    switch (forwardType)
                    {
                        case ForwardType.Serial:
                        case ForwardType.Internal:
                        case ForwardType.DeltaIpet: // 163: the card forwards to a station number, as Serial
                            forwardAddrLen = 0x1;
                            break;
                        case ForwardType.TCP:
                        case ForwardType.UDP:
                            forwardAddrLen = 0x5;
                            break;
                        case ForwardType.MAC:
                            forwardAddrLen = 0x7;
                            break;
                        case ForwardType.CANOpen:
                            forwardAddrLen = 0x0;
                            break;
                        default:
                            break;
                    }

                    // The remaining payload is the forwarded data. For example, for TCP with
                    // dataLength 15, the data is 15 - 4 - 5 = 6 bytes. A negative result means the
                    // frame is too short for its declared type.
                    int forwardLen = dataLength - 4 - forwardAddrLen;
                    if (forwardLen < 0) { return false; }

                    forwardAddress = new byte[forwardAddrLen];
                    Array.Copy(responseBuffer, responseOffset + 10, forwardAddress, 0, forwardAddrLen);
                    resultData = new byte[forwardLen];
                    Array.Copy(responseBuffer, responseOffset + 10 + forwardAddrLen, resultData, 0, forwardLen);

                    return true;
                case QIP_EXCEPTION:
                    exceptionCode = responseBuffer[responseOffset + 2];
                    return false;
            }
            return false;
        }


        /// <summary>
        /// PortScan Response:
        /// |  Station Num | Function Code | Command Type | Command Code | Data Length | Scan Time No. |
        /// |  1byte       | 1byte         | 1byte        | 1byte        | 2 bytes     | 2bytes        |
        /// </summary>
        /// <param name="responseBuffer"></param>
        /// <param name="stationNumber"></param>
        /// <param name="scanTime"></param>
        /// <param name="exceptionCode"></param>
        /// <param name="responseOffset"></param>
        /// <returns></returns>
        public static bool TryPortScanResponse(byte[] responseBuffer,
                        out byte stationNumber, out ushort scanTime,
                        out byte exceptionCode, int responseOffset = 0)
        {
            stationNumber = 0;
            scanTime = 0;

            exceptionCode = 0;

            // Three bytes are enough for the exception path. The normal reply checks for its own
            // 8-byte frame, including the 2-byte scan time, below.
            if (responseBuffer == null || responseBuffer.Length < 3 + responseOffset) { return false; }

            byte functionCode = responseBuffer[responseOffset + 1];

            switch (functionCode)
            {
                case QIP_FUNCTION:
                    if (responseBuffer.Length < responseOffset + 8) { return false; }
                    if (responseBuffer[responseOffset + 2] != (byte)CommandType.SecondProtocolPart ||
                        responseBuffer[responseOffset + 3] != (byte)CommandCode.PortScan) { return false; }

                    stationNumber = responseBuffer[responseOffset];
                    int dataLength = (responseBuffer[responseOffset + 4] << 8) + responseBuffer[responseOffset + 5];
                    // The declared payload must fit in the buffer. Only the first 2 payload bytes
                    // are read as the scan time.
                    if (responseBuffer.Length < responseOffset + 6 + dataLength) { return false; }

                    scanTime = (ushort)((responseBuffer[responseOffset + 6] << 8) + responseBuffer[responseOffset + 7]);
                    return true;
                case QIP_EXCEPTION:
                    exceptionCode = responseBuffer[responseOffset + 2];
                    return false;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// ReadPortScanTableResponse:
        /// | Station Num | Function Code | Command Type | Command Code | Data Length | Data |
        /// | 1 byte      | 1 byte        | 1 byte       | 1 byte       | 2bytes      |
        /// </summary>
        /// <param name="responseBuffer"></param>
        /// <param name="stationNumber"></param>
        /// <param name="resultData"></param>
        /// <param name="dataLength"></param>
        /// <param name="exceptionCode"></param>
        /// <param name="responseOffset"></param>
        /// <returns></returns>
        public static bool TryPortScanTableResponse(byte[] responseBuffer,
                        out byte stationNumber, out byte[] resultData, out int dataLength,
                        out byte exceptionCode, int responseOffset = 0)
        {
            stationNumber = 0;
            resultData = null;
            dataLength = 0;

            exceptionCode = 0;

            if (responseBuffer == null || responseBuffer.Length < 6 + responseOffset) { return false; }

            byte functionCode = responseBuffer[responseOffset + 1];

            switch (functionCode)
            {
                case QIP_FUNCTION:
                    if (responseBuffer[responseOffset + 2] != (byte)CommandType.SecondProtocolPart ||
                        responseBuffer[responseOffset + 3] != (byte)CommandCode.ReadPortScanTable) { return false; }

                    stationNumber = responseBuffer[responseOffset];
                    dataLength = (responseBuffer[responseOffset + 4] << 8) + responseBuffer[responseOffset + 5];
                    if (responseBuffer.Length < responseOffset + 6 + dataLength) { return false; }

                    resultData = new byte[dataLength];
                    // Swaps the two bytes of each 16-bit word from the wire order into the order
                    // the caller reads. For example, 0x12 0x34 becomes 0x34 0x12. With an odd
                    // dataLength the last byte is not copied and stays 0.
                    for (int i = 0; i + 1 < dataLength; i += 2)
                    {
                        resultData[i] = responseBuffer[responseOffset + 6 + i + 1];
                        resultData[i + 1] = responseBuffer[responseOffset + 6 + i];
                    }
                    return true;
                case QIP_EXCEPTION:
                    exceptionCode = responseBuffer[responseOffset + 2];
                    return false;
                default:
                    break;
            }

            return false;
        }


        /// <summary>
        /// ReadExtensionInformationResponse:
        /// | Station Num | Function Code | Command Type | Command Code | Data Length | Data |
        /// | 1 byte      | 1 byte        | 1 byte       | 1 byte       | 2bytes      |
        /// </summary>
        /// 
        /// <param name="responseBuffer"></param>
        /// <param name="stationNumber"></param>
        /// <param name="resultData"></param>
        /// <param name="dataLength"></param>
        /// <param name="exceptionCode"></param>
        /// <param name="responseOffset"></param>
        /// <returns></returns>
        public static bool TryReadExtensionInformationResponse(byte[] responseBuffer,
                        out byte stationNumber, out byte[] resultData, out int dataLength,
                        out byte exceptionCode, int responseOffset = 0)
        {
            stationNumber = 0;
            resultData = null;
            dataLength = 0;

            exceptionCode = 0;

            if (responseBuffer == null || responseBuffer.Length < 6 + responseOffset) { return false; }

            byte functionCode = responseBuffer[responseOffset + 1];

            switch (functionCode)
            {
                case QIP_FUNCTION:
                    if (responseBuffer[responseOffset + 2] != (byte)CommandType.SecondProtocolPart ||
                        responseBuffer[responseOffset + 3] != (byte)CommandCode.ReadExtensionInformation) { return false; }

                    stationNumber = responseBuffer[responseOffset];
                    dataLength = (responseBuffer[responseOffset + 4] << 8) + responseBuffer[responseOffset + 5];
                    if (responseBuffer.Length < responseOffset + 6 + dataLength) { return false; }

                    resultData = new byte[dataLength];
                    // Raw copy with no byte swap.
                    Array.Copy(responseBuffer, responseOffset + 6, resultData, 0, dataLength);
                    return true;
                case QIP_EXCEPTION:
                    exceptionCode = responseBuffer[responseOffset + 2];
                    return false;
                default:
                    break;
            }

            return false;
        }


        /// <summary>
        /// ReadDeviceStatusResponse:
        /// | Station Num | Function Code | Command Type | Command Code | Data Length | Data |
        /// | 1 byte      | 1 byte        | 1 byte       | 1 byte       | 2bytes      |
        /// </summary>
        /// <param name="responseBuffer"></param>
        /// <param name="stationNumber"></param>
        /// <param name="resultData"></param>
        /// <param name="dataLength"></param>
        /// <param name="exceptionCode"></param>
        /// <param name="responseOffset"></param>
        /// <returns></returns>
        public static bool TryReadDeviceStatusResponse(byte[] responseBuffer,
                        out byte stationNumber, out byte[] resultData, out int dataLength,
                        out byte exceptionCode, int responseOffset = 0)
        {
            stationNumber = 0;
            resultData = null;
            dataLength = 0;

            exceptionCode = 0; 

            if (responseBuffer == null) 
            {
                LogService.Error("QipLib::TryReadDeviceStatusResponse: responseBuffer: null");
                return false; 
            }

            // The null case returned above, so this only catches buffers shorter than the 6-byte
            // header.
            if (responseBuffer != null && responseBuffer.Length < 6 + responseOffset)
            {
                // Throttles the short-buffer log. The counter starts at 0, so the first short
                // response logs and the counter resets to -100. The next 100 short responses only
                // count back up to 0 and stay silent. The 101st reaches 1 and logs again, so a
                // stream of short responses logs once per 101 calls.
                readDeviceStatusRecordCount++;
                if(readDeviceStatusRecordCount > 0 )
                {
                    // Setting the counter to -100 opens the silent window. Raising this number
                    // logs short responses less often; setting it to 0 logs every one of them.
                    readDeviceStatusRecordCount = -100;
                    LogService.Error("QipLib::TryReadDeviceStatusResponse: the length of responseBuffer is wrong. , responseBuffer.Length: " + responseBuffer.Length.ToString() + ", responseOffset: " + responseOffset.ToString() + ", Data of responseBuffer: " + ByteArrayToHexString(responseBuffer));
                }
                return false; 
            }

            // A QIP exception reply is also caught by this switch. Its exception code sits at
            // offset+2, where a normal reply has the command type.
            byte functionCode = responseBuffer[responseOffset + 1];

            switch (functionCode)
            {
                case QIP_FUNCTION:
                    if (responseBuffer[responseOffset + 2] != (byte)CommandType.SecondProtocolPart)
                    {
                        LogService.Error("QipLib::TryReadDeviceStatusResponse: responseBuffer[responseOffset + 2]: " + responseBuffer[responseOffset + 2].ToString() + ", Data in responseBuffer: " + ByteArrayToHexString(responseBuffer) + ", responseOffset: " + responseOffset.ToString());
                        return false; 
                    }
                    if (responseBuffer[responseOffset + 3] != (byte)CommandCode.ReadDeviceStatus)
                    {
                        LogService.Error("QipLib::TryReadDeviceStatusResponse: responseBuffer[responseOffset + 3]: " + responseBuffer[responseOffset + 3].ToString() + ", Data in responseBuffer: " + ByteArrayToHexString(responseBuffer) + ", responseOffset: " + responseOffset.ToString());
                        return false;
                    }
                    stationNumber = responseBuffer[responseOffset];
                    dataLength = (responseBuffer[responseOffset + 4] << 8) + responseBuffer[responseOffset + 5];
                    // The declared payload must fit in the buffer before it is copied.
                    if (responseBuffer.Length < responseOffset + 6 + dataLength) 
                    { 
                        LogService.Error("QipLib::TryReadDeviceStatusResponse: case QIP_FUNCTION, the length of responseBuffer is wrong. responseBuffer.Length: " + responseBuffer.Length.ToString() + ", responseOffset: " + responseOffset.ToString() + ", dataLength: " + dataLength.ToString() + ", Data in responseBuffer: " + ByteArrayToHexString(responseBuffer) );
                        return false; 
                    }

                    resultData = new byte[dataLength];
                    // Same word byte swap as the port scan table: each pair of bytes is exchanged,
                    // and a trailing odd byte remains 0 in resultData.
                    for (int i = 0; i + 1 < dataLength; i += 2)
                    {
                        resultData[i] = responseBuffer[responseOffset + 6 + i + 1];
                        resultData[i + 1] = responseBuffer[responseOffset + 6 + i];
                    }


                    // An empty payload is logged but still counts as success. resultData is then a
                    // zero-length array.
                    if(resultData.Length == 0) { LogService.Error("QipLib::TryReadDeviceStatusResponse: case QIP_FUNCTION, the length of resultData is 0. , resultData.Length: " + resultData?.Length + ", dataLength.Length: " + dataLength + ", Data in responseBuffer: " + ByteArrayToHexString(responseBuffer)); }
                    return true;
                case QIP_EXCEPTION:
                    LogService.Error("QipLib::TryReadDeviceStatusResponse: case QIP_EXCEPTION");
                    exceptionCode = responseBuffer[responseOffset + 2];
                    return false;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// WriteDeviceStatusResponse:
        /// | Station Num | Function Code | Command Type | Command Code | Data Length | Status |
        /// | 1 byte      | 1 byte        | 1 byte       | 1 byte       | 2bytes      |0x00 OK 0x01 Failed          
        /// </summary>
        /// <param name="responseBuffer"></param>
        /// <param name="stationNumber"></param>
        /// <param name="statusResult"></param>
        /// <param name="exceptionCode"></param>
        /// <param name="responseOffset"></param>
        /// <returns></returns>
        public static bool TryWriteDeviceStatusResponse(byte[] responseBuffer,
                        out byte stationNumber, out int statusResult,
                        out byte exceptionCode, int responseOffset = 0)
        {
            stationNumber = 0;
            statusResult = 0;

            exceptionCode = 0;
            if (responseBuffer == null || responseBuffer.Length < 6 + responseOffset) { return false; }

            byte functionCode = responseBuffer[responseOffset + 1];

            switch (functionCode)
            {
                case QIP_FUNCTION:
                    if (responseBuffer[responseOffset + 2] != (byte)CommandType.SecondProtocolPart ||
                        responseBuffer[responseOffset + 3] != (byte)CommandCode.WriteDeviceStatus) { return false; }

                    stationNumber = responseBuffer[responseOffset];

                    // Only the 6-byte header is checked, and bytes 4 and 5 are returned as the
                    // status value (0 OK, 1 failed per the table enum).
                    statusResult = (responseBuffer[responseOffset + 4] << 8) + responseBuffer[responseOffset + 5];
                    
                    return true;
                case QIP_EXCEPTION:
                    exceptionCode = responseBuffer[responseOffset + 2];
                    return false;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// WriteDeviceParameterFile:
        /// | Station Num | Function Code | Command Type | Command Code | Data Length | Data Length | reserved            
        /// | 1 byte      | 1 byte        | 1 byte       | 1 byte       | 2bytes      | 2bytes      | 2 bytes   
        /// </summary>
        /// <param name="responseBuffer"></param>
        /// <param name="stationNumber"></param>
        /// <param name="result"></param>
        /// <param name="exceptionCode"></param>
        /// <param name="responseOffset"></param>
        /// <returns></returns>
        public static bool TryWriteDeviceParameterFile(byte[] responseBuffer,
                        out byte stationNumber, out int result,
                        out byte exceptionCode, int responseOffset = 0)
        {
            stationNumber = 0;
            result = 0;

            exceptionCode = 0;
            if (responseBuffer == null || responseBuffer.Length < 6 + responseOffset) { return false; }

            byte functionCode = responseBuffer[responseOffset + 1];

            switch (functionCode)
            {
                case QIP_FUNCTION:
                    if (responseBuffer[responseOffset + 2] != (byte)CommandType.SecondProtocolPart ||
                        responseBuffer[responseOffset + 3] != (byte)CommandCode.WriteDeviceParameterFile) { return false; }
                    // The result word sits after the 2-byte length field, so 8 bytes are required.
                    if (responseBuffer.Length < responseOffset + 8) { return false; }

                    stationNumber = responseBuffer[responseOffset];
                    // The result is a big-endian 16-bit value taken from bytes 6 and 7.
                    result = (ushort)((responseBuffer[responseOffset + 6] << 8) + responseBuffer[responseOffset + 7]);
                    return true;
                case QIP_EXCEPTION:
                    exceptionCode = responseBuffer[responseOffset + 2];
                    return false;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// CheckDeviceCompatibility:
        /// | Station Num | Function Code | Command Type | Command Code | Data Length | Data Length |   
        /// | 1 byte      | 1 byte        | 1 byte       | 1 byte       | 2bytes      | 2bytes      |
        /// </summary>
        /// <param name="responseBuffer"></param>
        /// <param name="stationNumber"></param>
        /// <param name="result"></param>
        /// <param name="exceptionCode"></param>
        /// <param name="responseOffset"></param>
        /// <returns></returns>
        public static bool TryCheckDeviceCompatibility(byte[] responseBuffer,
                        out byte stationNumber, out ushort result,
                        out byte exceptionCode, int responseOffset = 0)
        {
            stationNumber = 0;
            result = 0;

            exceptionCode = 0;
            if (responseBuffer == null || responseBuffer.Length < 6 + responseOffset) { return false; }

            byte functionCode = responseBuffer[responseOffset + 1];

            switch (functionCode)
            {
                case QIP_FUNCTION:
                    if (responseBuffer[responseOffset + 2] != (byte)CommandType.SecondProtocolPart ||
                        responseBuffer[responseOffset + 3] != (byte)CommandCode.CheckDeviceCompatibility) { return false; }
                    // Same layout as the parameter file write response: the 16-bit result is in
                    // bytes 6 and 7.
                    if (responseBuffer.Length < responseOffset + 8) { return false; }

                    stationNumber = responseBuffer[responseOffset];

                    result = (ushort)((responseBuffer[responseOffset + 6] << 8) + responseBuffer[responseOffset + 7]);

                    return true;
                case QIP_EXCEPTION:
                    exceptionCode = responseBuffer[responseOffset + 2];
                    return false;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// DownloadDeviceParameterFile:
        /// | Station Num | Function Code | Command Type | Command Code | Data Length | Data Length            
        /// | 1 byte      | 1 byte        | 1 byte       | 1 byte       | 2bytes      | 2bytes   
        /// </summary>
        /// <param name="responseBuffer"></param>
        /// <param name="stationNumber"></param>
        /// <param name="byteCount"></param>
        /// <param name="exceptionCode"></param>
        /// <param name="responseOffset"></param>
        /// <returns></returns>
        public static bool TryDownloadDeviceParameterFile(byte[] responseBuffer,
                        out byte stationNumber, out ushort byteCount,
                        out byte exceptionCode, int responseOffset = 0)
        {
            stationNumber = 0;
            byteCount = 0;

            exceptionCode = 0;
            if (responseBuffer == null || responseBuffer.Length < 6 + responseOffset) { return false; }

            byte functionCode = responseBuffer[responseOffset + 1];

            switch (functionCode)
            {
                case QIP_FUNCTION:
                    if (responseBuffer[responseOffset + 2] != (byte)CommandType.SecondProtocolPart ||
                        responseBuffer[responseOffset + 3] != (byte)CommandCode.DownloadDeviceParameterFile) { return false; }

                    stationNumber = responseBuffer[responseOffset];

                    // Only the header's length field is returned. No payload follows and none is
                    // checked.
                    byteCount = (ushort)((responseBuffer[responseOffset + 4] << 8) + responseBuffer[responseOffset + 5]);

                    return true;
                case QIP_EXCEPTION:
                    exceptionCode = responseBuffer[responseOffset + 2];
                    return false;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// UploadDeviceParameterFile:
        /// | Station Num | Function Code | Command Type | Command Code | Data Length | Result Data            
        /// | 1 byte      | 1 byte        | 1 byte       | 1 byte       | 2bytes      | n bytes   
        /// </summary>
        /// <param name="responseBuffer"></param>
        /// <param name="data"></param>
        /// <param name="stationNumber"></param>
        /// <param name="byteCount"></param>
        /// <param name="exceptionCode"></param>
        /// <param name="responseOffset"></param>
        /// <returns></returns>
        public static bool TryUploadDeviceParameterFile(byte[] responseBuffer, out byte[] data,
                        out byte stationNumber, out ushort byteCount,
                        out byte exceptionCode, int responseOffset = 0)
        {
            stationNumber = 0;
            byteCount = 0;

            exceptionCode = 0;
            data = null;
            if (responseBuffer == null || responseBuffer.Length < 6 + responseOffset) { return false; }

            byte functionCode = responseBuffer[responseOffset + 1];

            switch (functionCode)
            {
                case QIP_FUNCTION:
                    if (responseBuffer[responseOffset + 2] != (byte)CommandType.SecondProtocolPart ||
                        responseBuffer[responseOffset + 3] != (byte)CommandCode.UploadDeviceParameterFile) { return false; }

                    stationNumber = responseBuffer[responseOffset];

                    byteCount = (ushort)((responseBuffer[responseOffset + 4] << 8) + responseBuffer[responseOffset + 5]);
                    // The declared count must fit in the buffer. data stays null on every failure
                    // path.
                    if (responseBuffer.Length < responseOffset + 6 + byteCount) { return false; }
                    data = new byte[byteCount];
                    Array.Copy(responseBuffer, responseOffset + 6, data, 0, byteCount);

                    return true;
                case QIP_EXCEPTION:
                    exceptionCode = responseBuffer[responseOffset + 2];
                    return false;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// AccessErrorLog:
        /// | Station Num | Function Code | Command Type | Command Code | Data Length | Data            
        /// | 1 byte      | 1 byte        | 1 byte       | 1 byte       | 2bytes      | n bytes   
        /// </summary>
        /// <param name="responseBuffer"></param>
        /// <param name="data"></param>
        /// <param name="stationNumber"></param>
        /// <param name="byteCount"></param>
        /// <param name="exceptionCode"></param>
        /// <param name="responseOffset"></param>
        /// <returns></returns>
        public static bool TryAccessErrorLog(byte[] responseBuffer, out byte[] data,
                out byte stationNumber, out ushort byteCount,
                out byte exceptionCode, int responseOffset = 0)
        {
            stationNumber = 0;
            byteCount = 0;

            exceptionCode = 0;
            data = null;
            if (responseBuffer == null || responseBuffer.Length < 6 + responseOffset) { return false; }

            byte functionCode = responseBuffer[responseOffset + 1];

            switch (functionCode)
            {
                case QIP_FUNCTION:
                    if (responseBuffer[responseOffset + 2] != (byte)CommandType.SecondProtocolPart ||
                        responseBuffer[responseOffset + 3] != (byte)CommandCode.AccessErrorLog) { return false; }

                    stationNumber = responseBuffer[responseOffset];

                    byteCount = (ushort)((responseBuffer[responseOffset + 4] << 8) + responseBuffer[responseOffset + 5]);
                    // Copies the declared number of raw bytes, with no word byte swap, unlike the
                    // device status parser.
                    if (responseBuffer.Length < responseOffset + 6 + byteCount) { return false; }
                    data = new byte[byteCount];
                    Array.Copy(responseBuffer, responseOffset + 6, data, 0, byteCount);

                    return true;
                case QIP_EXCEPTION:
                    exceptionCode = responseBuffer[responseOffset + 2];
                    return false;
                default:
                    break;
            }

            return false;
        }
        
        /// <summary>
        /// ReadDeviceInformation:
        /// | Station Num | Function Code | Command Type | Command Code | Data Length | Data            
        /// | 1 byte      | 1 byte        | 1 byte       | 1 byte       | 2bytes      | n bytes   
        /// </summary>
        /// <param name="responseBuffer"></param>
        /// <param name="data"></param>
        /// <param name="stationNumber"></param>
        /// <param name="byteCount"></param>
        /// <param name="exceptionCode"></param>
        /// <param name="responseOffset"></param>
        /// <returns></returns>
        public static bool TryReadDeviceInformation(byte[] responseBuffer, out byte[] data,
                out byte stationNumber, out ushort byteCount,
                out byte exceptionCode, int responseOffset = 0)
        {
            stationNumber = 0;
            byteCount = 0;

            exceptionCode = 0;
            data = null;
            if (responseBuffer == null || responseBuffer.Length < 6 + responseOffset) { return false; }

            byte functionCode = responseBuffer[responseOffset + 1];

            switch (functionCode)
            {
                case QIP_FUNCTION:
                    if (responseBuffer[responseOffset + 2] != (byte)CommandType.SecondProtocolPart ||
                        responseBuffer[responseOffset + 3] != (byte)CommandCode.ReadDeviceInformation) { return false; }

                    stationNumber = responseBuffer[responseOffset];

                    byteCount = (ushort)((responseBuffer[responseOffset + 4] << 8) + responseBuffer[responseOffset + 5]);
                    // Raw bytes are copied without a word swap. The length is checked against the
                    // buffer first.
                    if (responseBuffer.Length < responseOffset + 6 + byteCount) { return false; }
                    data = new byte[byteCount];
                    Array.Copy(responseBuffer, responseOffset + 6, data, 0, byteCount);

                    return true;
                case QIP_EXCEPTION:
                    exceptionCode = responseBuffer[responseOffset + 2];
                    return false;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// WriteDeviceInformation:
        /// | Station Num | Function Code | Command Type | Command Code | Data Length | Write Count
        /// | 1 byte      | 1 byte        | 1 byte       | 1 byte       | 2bytes      | 2bytes 
        /// </summary>
        /// <param name="responseBuffer"></param>
        /// <param name="stationNumber"></param>
        /// <param name="byteCount"></param>
        /// <param name="exceptionCode"></param>
        /// <param name="responseOffset"></param>
        /// <returns></returns>
        public static bool TryWriteDeviceInformation(byte[] responseBuffer,
                out byte stationNumber, out ushort byteCount,
                out byte exceptionCode, int responseOffset = 0)
        {
            stationNumber = 0;
            byteCount = 0;

            exceptionCode = 0;
            if (responseBuffer == null || responseBuffer.Length < 6 + responseOffset) { return false; }

            byte functionCode = responseBuffer[responseOffset + 1];

            switch (functionCode)
            {
                case QIP_FUNCTION:
                    if (responseBuffer[responseOffset + 2] != (byte)CommandType.SecondProtocolPart ||
                        responseBuffer[responseOffset + 3] != (byte)CommandCode.WriteDeviceInformation) { return false; }

                    stationNumber = responseBuffer[responseOffset];

                    // Returns the header's length field. Any bytes after the header are not read.
                    byteCount = (ushort)((responseBuffer[responseOffset + 4] << 8) + responseBuffer[responseOffset + 5]);

                    return true;
                case QIP_EXCEPTION:
                    exceptionCode = responseBuffer[responseOffset + 2];
                    return false;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Uppercase hex with two digits per byte and no separators, used only for log messages.
        /// For example, {0x0A, 0xFF} gives "0AFF". A null array gives an empty string.
        /// </summary>
        private static string ByteArrayToHexString(byte[] bytes)
        {
            string hexStr = string.Empty;
            if(bytes != null)
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i <= bytes.Length - 1; i++)
                {
                    sb.Append(bytes[i].ToString("X2"));
                }
                hexStr = sb.ToString();
            }
            return hexStr;
        }

        #endregion
    }
}
