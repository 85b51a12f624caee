/*
 * Builds and parses the byte frames of a request/reply protocol addressed by station number. It
 * covers file download, file upload, setting an operation status, and three scope-setup steps.
 * Most request methods fill a fresh array from offset with the station byte, a function code, a
 * byte count and big-endian fields, then return the index just past what they wrote. Most response
 * methods branch on the function byte at index 1 to pick a normal or an exception reply, then
 * check the echoed fields before handing out values. An upload first reads the 8-byte file size at
 * address 0, then requests data addressed from FILE_START_ADDRESS; a download frame carries either
 * that size or a data chunk, which FileDataFragment can cut to at most 896 bytes. Scope setup uses
 * subfunctions 1, 2 and 3, and maps device status words and exception bytes onto
 * ScopeCommunicationError.
 */
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Quamevik.Communication.Protocol;

namespace PelreLin.DIAStudio.Quamevik.Communication.Protocol
{
    /// <summary>
    /// Holds no instance state; every member is static except FileDataFragment, which needs an
    /// instance only to be called.
    /// </summary>
    public class QuamevikProtocolLib
    {
        #region MBAP Message Fields

        /// <summary>
        /// Two-byte function fields: the high byte is the main code that the response switches read
        /// at index 1, and the low byte selects the operation; for example 16913 is 0x4211, whose
        /// high byte 0x42 is 66.
        /// </summary>
        private const ushort DOWNLOAD_FUNCTION = 16914;
        private const ushort UPLOAD_FUNCTION = 16913;
        private const ushort OPERATION_STATUS_SET_FUNTION = 16932;
        /// <summary>
        /// 49681 is 0xC211, the exception code 194 followed by the upload low byte 0x11;
        /// DecodeFileSizeException expects exactly this word at bytes 1–2.
        /// </summary>
        private const ushort UPLOAD_EXCEPTION_FUNTION = 49681;
        /// <summary>
        /// Address of the 8-byte file-size field; file data is addressed from FILE_START_ADDRESS
        /// instead.
        /// </summary>
        private const uint FILE_SIZE_ADDRESS = 0;

        #endregion

        #region Response Constant Values

        /// <summary>
        /// Each exception code is its main code plus 128 (66 + 128 = 194, 72 + 128 = 200), which is
        /// how the switches tell normal and exception replies apart.
        /// </summary>
        private const byte AH_PROTOCOL_MAIN_FUNCTION_CODE = 66;
        private const byte AH_PROTOCOL_EXCEPTION_FUNCTION_CODE = 194;
        private const byte CORNER_PROTOCOL_MAIN_FUNCTION_CODE = 72;
        private const byte CORNER_PROTOCOL_EXCEPTION_FUNCTION_CODE = 200;

        #endregion

        #region Response Exceptions

        /// <summary>
        /// Raw exception bytes that ExceptionProcess turns into ScopeCommunicationError values 32
        /// to 35.
        /// </summary>
        private const byte EXECPTION_01 = 1;
        private const byte EXECPTION_02 = 2;
        private const byte EXECPTION_03 = 3;
        private const byte EXECPTION_04 = 4;

        #endregion

        #region Public constants

        /// <summary>
        /// Upload data requests add this to the caller's start address, so data address 0 goes on
        /// the wire as 0x20.
        /// </summary>
        public const uint FILE_START_ADDRESS = 0x20;

        #endregion

        #region Private constants
        /// <summary>
        /// Requested and echoed length of the file-size read; the size is a ulong, so 8 bytes.
        /// </summary>
        private const ushort MAXIMAL_FILE_SIZE = 8;
        /// <summary>
        /// One cap used twice: when FileDataFragment splits a file and when DecodeFileData accepts
        /// an upload reply.
        /// </summary>
        private const int MAX_FILE_DATA_SINGLE_PACKET_LENGTH = 896;
        /// <summary>
        /// 13 = station 1 + function 2 + byte count 2 + service id 2 + address 4 + length 2.
        /// </summary>
        private const int REQUEST_LENGTH_UPLOADING = 13;
        /// <summary>
        /// Index where the file size starts in a size reply: station 1, function 2, byte count 2,
        /// service id 2 and length 2 come before it.
        /// </summary>
        private const int RESPONSE_LENGTH_FILE_SIZE = 9;
        /// <summary>
        /// Smallest reply handled: station, two function bytes and a two-byte exception code.
        /// </summary>
        private const int RESPONSE_LENGTH_EXCEPTION = 5;

        #endregion

        #region Scope Communication Definitions

        /// <summary>
        /// Values 1 to 9 arrive as the status word of a scope reply, 16 and 17 are set locally when
        /// the echoed subfunction or byte count differs, and 32 to 35 come from ExceptionProcess.
        /// </summary>
        public enum ScopeCommunicationError : ushort
        {
            NONE = 0,
            TOTAL_MONITOR_NUM_ERROR = 1,
            SAMPLING_NOT_SUPPORT = 2,
            SAMPLING_CYCLING_NOT_DIVISIBLE = 3,
            MONITOR_CH_EXCEED_TOTAL_CH = 4,
            MONITOR_TYPE_NOT_SUPPORT = 5,
            SCOPE_INTERFACE_FUNCTION_NOT_SUPPORT = 6,
            AXIS_INDEX_OVER_RANGE = 7,
            SCOPE_OVER_BANDWIDTH = 8,
            CHANNEL_COUNT_NOT_MATCH = 9,
            SUBFC_ERROR = 16,
            BYTE_LENGTH_ERROR = 17,
            MODBUS_EXCEPTION_01 = 32,
            MODBUS_EXCEPTION_02 = 33,
            MODBUS_EXCEPTION_03 = 34,
            MODBUS_EXCEPTION_04 = 35

        }

        #endregion

        #region Uploading Exception Definitions

        /// <summary>
        /// Taken from the two bytes after the exception function in an upload exception reply; a
        /// value not listed here still casts without error.
        /// </summary>
        public enum UploadingException : ushort
        {
            NONE = 0,
            MANIFEST_NOT_FOUND = 0x9001,
            INVALID_ACCESS_CODE = 0x9002,
            REQUESTED_FILE_NOT_FOUND = 0x9003,
            REQUESTED_FILE_NOT_READY = 0x9004,
        }

        #endregion

        #region Public operations

        #region Download

        /// <summary>
        /// Writes 23 bytes after offset: station 1, function 2, byte count 2, access code 2,
        /// service id 2, address 4, length 2, size 8. The byte count 0x12 = 18 covers everything
        /// after it. The return is offset + 23, and accessCode needs at least two bytes.
        /// </summary>
        public static int WriteDownloadFileSizeRequest(byte stationNumber, byte[] accessCode, ulong fileSize, out byte[] resultBuffer, int offset = 0)
        {
            resultBuffer = new byte[offset + 23];
            // A ulong is never negative, so this only catches zero, which returns offset unchanged
            // and leaves the array all zero.
            if (fileSize <= 0)
                return offset;

            byte[] functionCodeBigEndianByteArray = GetBigEndianByteArray(DOWNLOAD_FUNCTION);
            byte[] serviceIdBigEndianByteArray = GetBigEndianByteArray(0xFF02);
            byte[] fileSizeAddressBigEndianByteArray = GetBigEndianByteArray(FILE_SIZE_ADDRESS);
            byte[] fileSizeBigEndianByteArray = GetBigEndianByteArray(fileSize);

            resultBuffer[offset++] = stationNumber;
            resultBuffer[offset++] = functionCodeBigEndianByteArray[0];
            resultBuffer[offset++] = functionCodeBigEndianByteArray[1];
            resultBuffer[offset++] = 0x00;
            resultBuffer[offset++] = 0x12;
            resultBuffer[offset++] = accessCode[0];
            resultBuffer[offset++] = accessCode[1];
            resultBuffer[offset++] = serviceIdBigEndianByteArray[0];
            resultBuffer[offset++] = serviceIdBigEndianByteArray[1];
            resultBuffer[offset++] = fileSizeAddressBigEndianByteArray[0];
            resultBuffer[offset++] = fileSizeAddressBigEndianByteArray[1];
            resultBuffer[offset++] = fileSizeAddressBigEndianByteArray[2];
            resultBuffer[offset++] = fileSizeAddressBigEndianByteArray[3];
            resultBuffer[offset++] = 0x00;
            resultBuffer[offset++] = 0x08;
            resultBuffer[offset++] = fileSizeBigEndianByteArray[0];
            resultBuffer[offset++] = fileSizeBigEndianByteArray[1];
            resultBuffer[offset++] = fileSizeBigEndianByteArray[2];
            resultBuffer[offset++] = fileSizeBigEndianByteArray[3];
            resultBuffer[offset++] = fileSizeBigEndianByteArray[4];
            resultBuffer[offset++] = fileSizeBigEndianByteArray[5];
            resultBuffer[offset++] = fileSizeBigEndianByteArray[6];
            resultBuffer[offset++] = fileSizeBigEndianByteArray[7];

            return offset;
        }

        /// <summary>
        /// The header array is sized offset + 15 and written from offset, so resultBuffer holds
        /// offset leading zero bytes, the 15-byte header and then fileRawData. The returned index
        /// points past the header, not past the data.
        /// </summary>
        public static int WriteDownloadFileRequest(byte stationNumber, byte[] accessCode, uint beginningAddress, byte[] fileRawData, out byte[] resultBuffer, int offset = 0)
        {
            List<byte> resultList = new List<byte>();

            // Null or empty data yields an empty array and returns offset unchanged.
            if (IsNullOrEmpty(fileRawData))
            {
                resultBuffer = new byte[0];
                return offset;
            }

            byte[] headerBytes = new byte[offset + 15];
            byte[] functionCodeBigEndianByteArray = GetBigEndianByteArray(DOWNLOAD_FUNCTION);
            byte[] serviceIdBigEndianByteArray = GetBigEndianByteArray(0xFF02);
            byte[] fileSizeAddressBigEndianByteArray = GetBigEndianByteArray(beginningAddress);
            // The chunk length goes out as two bytes; chunks from FileDataFragment stay at 896
            // bytes or fewer.
            byte[] fileSizeBigEndianByteArray = GetBigEndianByteArray((ushort)fileRawData.Length);

            headerBytes[offset++] = stationNumber;
            headerBytes[offset++] = functionCodeBigEndianByteArray[0];
            headerBytes[offset++] = functionCodeBigEndianByteArray[1];
            headerBytes[offset++] = 0x00;
            headerBytes[offset++] = 0x0B;
            headerBytes[offset++] = accessCode[0];
            headerBytes[offset++] = accessCode[1];
            headerBytes[offset++] = serviceIdBigEndianByteArray[0];
            headerBytes[offset++] = serviceIdBigEndianByteArray[1];
            headerBytes[offset++] = fileSizeAddressBigEndianByteArray[0];
            headerBytes[offset++] = fileSizeAddressBigEndianByteArray[1];
            headerBytes[offset++] = fileSizeAddressBigEndianByteArray[2];
            headerBytes[offset++] = fileSizeAddressBigEndianByteArray[3];
            headerBytes[offset++] = fileSizeBigEndianByteArray[0];
            headerBytes[offset++] = fileSizeBigEndianByteArray[1];

            resultList.AddRange(headerBytes);
            resultList.AddRange(fileRawData);

            resultBuffer = resultList.ToArray();

            return offset;
        }

        /// <summary>
        /// 11 bytes in all: station, function 0x4224, byte count 6, the status as a big-endian
        /// word, and four zero bytes that the count includes.
        /// </summary>
        public static int SetOperationStatusRequest(byte stationNumber, OperationStatusType operationStatus, out byte[] resultBuffer, int offset = 0)
        {
            resultBuffer = new byte[offset + 11];
            byte[] functionCodeBigEndianByteArray = GetBigEndianByteArray(OPERATION_STATUS_SET_FUNTION);
            byte[] operationStatusBigEndianByteArray = GetBigEndianByteArray((ushort)operationStatus);    

            resultBuffer[offset++] = stationNumber;
            resultBuffer[offset++] = functionCodeBigEndianByteArray[0];
            resultBuffer[offset++] = functionCodeBigEndianByteArray[1];
            resultBuffer[offset++] = 0x00;
            resultBuffer[offset++] = 0x06;
            resultBuffer[offset++] = operationStatusBigEndianByteArray[0];
            resultBuffer[offset++] = operationStatusBigEndianByteArray[1];
            resultBuffer[offset++] = 0x00;
            resultBuffer[offset++] = 0x00;
            resultBuffer[offset++] = 0x00;
            resultBuffer[offset++] = 0x00;
            return offset;
        }

        /// <summary>
        /// Returns true only for a main-code reply whose byte 2 equals the low function byte 0x24.
        /// An exception reply stores its byte 2 in exceptionCode and returns false. The out values
        /// start as 0 and DISABLE, so they are defined on every false path.
        /// </summary>
        public static bool SetOperationStatusResponse(byte[] responseBuffer, out byte stationNumber, out OperationStatusType operationStatus, out ushort exceptionCode, int responseOffset = 0)
        {
            stationNumber = 0;
            operationStatus = OperationStatusType.DISABLE;
            exceptionCode = 0;
            if (responseBuffer == null || responseBuffer.Length < responseOffset + 7)
                return false;

            byte[] functionCode = GetBigEndianByteArray(OPERATION_STATUS_SET_FUNTION);
            switch (responseBuffer[responseOffset + 1])
            {
                case AH_PROTOCOL_MAIN_FUNCTION_CODE:

                    if (responseBuffer[responseOffset + 2] != functionCode[1])
                        return false;

                    stationNumber = responseBuffer[responseOffset];
                    // The status word is read big-endian, like the Unpack helpers used
                    // elsewhere. This read also needs offset + 6 within the buffer,
                    // which the length check above (at least 7) guarantees.
                    operationStatus = (OperationStatusType)Enum.ToObject(typeof(OperationStatusType), UnpackUShortValue(responseBuffer, responseOffset + 5));
                    return true;

                case AH_PROTOCOL_EXCEPTION_FUNCTION_CODE:

                    exceptionCode = responseBuffer[responseOffset + 2];
                    return false;

                default:
                    return false;
            }
        }

        #endregion

        #region Upload

        /// <summary>
        /// Asks for MAXIMAL_FILE_SIZE (8) bytes at address 0, where the file size is stored; byte
        /// count 8 = service id 2 + address 4 + length 2. No access code is sent, unlike the
        /// download frames. The method always returns 13.
        /// </summary>
        public static uint GetUploadFileSizeRequest(byte stationNumber, out byte[] resultBuffer)
        {
            resultBuffer = new byte[REQUEST_LENGTH_UPLOADING];

            byte[] functionCode = GetBigEndianByteArray(UPLOAD_FUNCTION);
            byte[] serviceId = GetBigEndianByteArray(0xFF02);
            byte[] fileSizeStartAddress = GetBigEndianByteArray(FILE_SIZE_ADDRESS);
            byte[] fileSize = GetBigEndianByteArray(MAXIMAL_FILE_SIZE);

            uint index = 0;

            resultBuffer[index++] = stationNumber;
            resultBuffer[index++] = functionCode[0];
            resultBuffer[index++] = functionCode[1];
            resultBuffer[index++] = 0x00;
            resultBuffer[index++] = 0x08;
            resultBuffer[index++] = serviceId[0];
            resultBuffer[index++] = serviceId[1];
            resultBuffer[index++] = fileSizeStartAddress[0];
            resultBuffer[index++] = fileSizeStartAddress[1];
            resultBuffer[index++] = fileSizeStartAddress[2];
            resultBuffer[index++] = fileSizeStartAddress[3];
            resultBuffer[index++] = fileSize[0];
            resultBuffer[index++] = fileSize[1];

            return index;
        }

        /// <summary>
        /// Same 13-byte layout as the size request, but the address is startAddress + 0x20 and the
        /// length is the caller's. Example: startAddress 896 with length 896 puts 0x000003A0 and
        /// 0x0380 on the wire.
        /// </summary>
        public static uint GetUploadFileDataRequest(byte stationNumber, uint startAddress, ushort requestedDataLength, out byte[] resultBuffer)
        {
            resultBuffer = new byte[REQUEST_LENGTH_UPLOADING];
            byte[] functionCode = GetBigEndianByteArray(UPLOAD_FUNCTION);
            byte[] serviceId = GetBigEndianByteArray(0xFF02);
            byte[] beginAddress = GetBigEndianByteArray((startAddress + FILE_START_ADDRESS));
            byte[] requestDataLength = GetBigEndianByteArray(requestedDataLength);

            uint index = 0;

            resultBuffer[index++] = stationNumber;
            resultBuffer[index++] = functionCode[0];
            resultBuffer[index++] = functionCode[1];
            resultBuffer[index++] = 0x00;
            resultBuffer[index++] = 0x08;
            resultBuffer[index++] = serviceId[0];
            resultBuffer[index++] = serviceId[1];
            resultBuffer[index++] = beginAddress[0];
            resultBuffer[index++] = beginAddress[1];
            resultBuffer[index++] = beginAddress[2];
            resultBuffer[index++] = beginAddress[3];
            resultBuffer[index++] = requestDataLength[0];
            resultBuffer[index++] = requestDataLength[1];


            return index;
        }

        #endregion

        #region Receive

        #region Receive File Size Operations

        /// <summary>
        /// Branches on byte 1: 66 goes to DecodeFileSize, 194 to DecodeFileSizeException, and
        /// anything else returns false. responseLength only takes part in this minimum-length
        /// check; the decoders test the array's own length.
        /// </summary>
        public static bool GetUploadFileSizeResponse(byte[] responseBuffer, int responseLength, out ulong fileSize, out UploadingException errorCode)
        {
            fileSize = 0;
            errorCode = UploadingException.NONE;
            if (responseBuffer == null || responseLength < RESPONSE_LENGTH_EXCEPTION || responseBuffer.Length < RESPONSE_LENGTH_EXCEPTION)
                return false;
            byte[] functionCode = GetBigEndianByteArray(UPLOAD_FUNCTION);

            switch (responseBuffer[1])
            {
                case AH_PROTOCOL_MAIN_FUNCTION_CODE:

                    return DecodeFileSize(responseBuffer, out fileSize);

                case AH_PROTOCOL_EXCEPTION_FUNCTION_CODE:

                    return DecodeFileSizeException(responseBuffer, out errorCode);

                default:
                    return false;
            }
        }

        /// <summary>
        /// There is no exception branch here: a reply not shaped as a data reply returns false with
        /// receivedData null.
        /// </summary>
        public static bool GetUploadFileDataResponse(byte[] responseBuffer, int responseLength, out ushort receivedDataLength, out byte[] receivedData)
        {
            receivedDataLength = 0;
            receivedData = null;
            if (responseBuffer == null || responseLength < RESPONSE_LENGTH_EXCEPTION || responseBuffer.Length < RESPONSE_LENGTH_EXCEPTION)
                return false;

            return DecodeFileData(responseBuffer, out receivedDataLength, out receivedData);

        }

        /// <summary>
        /// Checks, in order, the function word 0x4211, a byte count of at least 12 (service id 2 +
        /// length 2 + size 8), service id 0xFF02 and an echoed length of 8. Only then does it read
        /// the size big-endian from index 9.
        /// </summary>
        private static bool DecodeFileSize(byte[] responseBuffer, out ulong fileSize)
        {
            fileSize = 0;

            if (responseBuffer == null || responseBuffer.Length < RESPONSE_LENGTH_FILE_SIZE)
                return false;

            if (UnpackUShortValue(responseBuffer, 1) != UPLOAD_FUNCTION)
                return false;

            if (UnpackUShortValue(responseBuffer, 3) < 12)
                return false;

            if (UnpackUShortValue(responseBuffer, 5) != 0xFF02)
                return false;

            if (UnpackUShortValue(responseBuffer, 7) != MAXIMAL_FILE_SIZE)
                return false;

            fileSize = UnpackULongValue(responseBuffer, 9);
            return true;
        }

        /// <summary>
        /// Maps exception bytes 1–4 to MODBUS_EXCEPTION_01..04 (32–35) and returns true. Any other
        /// byte returns false and leaves errorCode as NONE. The callers in this class discard the
        /// return value.
        /// </summary>
        public static bool ExceptionProcess(byte responseBuffer, out ScopeCommunicationError errorCode)
        {
            errorCode = ScopeCommunicationError.NONE;
            switch (responseBuffer)
            {
                case EXECPTION_01:
                    errorCode = ScopeCommunicationError.MODBUS_EXCEPTION_01;
                    break;
                case EXECPTION_02:
                    errorCode = ScopeCommunicationError.MODBUS_EXCEPTION_02;
                    break;
                case EXECPTION_03:
                    errorCode = ScopeCommunicationError.MODBUS_EXCEPTION_03;
                    break;
                case EXECPTION_04:
                    errorCode = ScopeCommunicationError.MODBUS_EXCEPTION_04;
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The reply carries function word 0xC211 at bytes 1–2 and the reason at bytes 3–4; for
        /// example 0x90 0x03 yields REQUESTED_FILE_NOT_FOUND.
        /// </summary>
        private static bool DecodeFileSizeException(byte[] responseBuffer, out UploadingException errorCode)
        {
            errorCode = UploadingException.NONE;

            if (responseBuffer == null || responseBuffer.Length < RESPONSE_LENGTH_EXCEPTION)
                return false;

            if (UnpackUShortValue(responseBuffer, 1) != UPLOAD_EXCEPTION_FUNTION)
                return false;

            errorCode = (UploadingException)UnpackUShortValue(responseBuffer, 3);
            return true;
        }

        /// <summary>
        /// Reads the data length from bytes 7–8 and accepts 1 to 896. The byte count at bytes 3–4
        /// must cover service id, length and data, so 100 data bytes need a count of at least 104.
        /// The data is copied out from index 9.
        /// </summary>
        private static bool DecodeFileData(byte[] responseBuffer, out ushort dataLength, out byte[] data)
        {
            dataLength = 0;
            data = null;
            if (responseBuffer == null || responseBuffer.Length < 9)
                return false;

            if (UnpackUShortValue(responseBuffer, 1) != UPLOAD_FUNCTION)
                return false;

            if (UnpackUShortValue(responseBuffer, 5) != 0xFF02)
                return false;

            dataLength = UnpackUShortValue(responseBuffer, 7);

            if (dataLength > MAX_FILE_DATA_SINGLE_PACKET_LENGTH || dataLength <= 0)
                return false;

            if (UnpackUShortValue(responseBuffer, 3) < (4 + dataLength))
                return false;

            data = new byte[dataLength];
            Buffer.BlockCopy(responseBuffer, 9, data, 0, dataLength);

            return true;
        }

        /// <summary>
        /// Cuts fileData into consecutive chunks of sizeFragment bytes, with a shorter final chunk;
        /// 2000 bytes at 896 give 896, 896 and 208. Returns false with an empty list for null or
        /// empty data, or for a size outside 1 to 896.
        /// </summary>
        public bool FileDataFragment(byte[] fileData, out List<byte[]> packetList, int sizeFragment = MAX_FILE_DATA_SINGLE_PACKET_LENGTH)
        {
            packetList = new List<byte[]>();
            if (IsNullOrEmpty(fileData) || sizeFragment <= 0 || sizeFragment > MAX_FILE_DATA_SINGLE_PACKET_LENGTH)
                return false;

            int totalFileSize = fileData.Length;
            int index = 0;
            int sizeData = 0;

            while (totalFileSize > 0)
            {
                if (totalFileSize > sizeFragment)
                {
                    sizeData = sizeFragment;
                }
                else
                {
                    sizeData = totalFileSize;
                }

                byte[] block = new byte[sizeData];
                Array.Copy(fileData, index, block, 0, sizeData);
                index = index + sizeData;
                totalFileSize = totalFileSize - sizeData;
                packetList.Add(block);
            }

            return true;
        }

        #endregion

        #endregion

        #endregion

        #region Internal operations

        /// <summary>
        /// BitConverter yields host byte order, which is reversed on little-endian hosts, so 0x4211
        /// becomes {0x42, 0x11}. The uint and ulong overloads below do the same on 4 and 8 bytes.
        /// </summary>
        private static byte[] GetBigEndianByteArray(ushort value)
        {
            byte[] result = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(result);
            }

            return result;
        }
        private static byte[] GetBigEndianByteArray(uint value)
        {
            byte[] result = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(result);
            }

            return result;
        }

        private static byte[] GetBigEndianByteArray(ulong value)
        {
            byte[] result = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(result);
            }

            return result;
        }

        private static bool IsNullOrEmpty(Array array)
        {
            return array == null || array.Length == 0;
        }

        /// <summary>
        /// Reverses the two bytes before BitConverter reads them, so {0x42, 0x11} gives 0x4211 on a
        /// little-endian host. The buffer must hold startIndex + 2 bytes, or Array.Copy throws.
        /// </summary>
        private static ushort UnpackUShortValue(byte[] sourceBuffer, int startIndex)
        {
            byte[] resultBytesBigEndian = new byte[2];
            Array.Copy(sourceBuffer, startIndex, resultBytesBigEndian, 0, 2);
            Array.Reverse(resultBytesBigEndian);
            return BitConverter.ToUInt16(resultBytesBigEndian, 0);
        }

        /// <summary>
        /// Reads two big-endian words with the low word first: bytes {0x00, 0x01, 0x00, 0x02} at
        /// startIndex give 0x00020001 on a little-endian host.
        /// </summary>
        private static uint UnpackUIntValue(byte[] sourceBuffer, int startIndex)
        {
            byte[] resultBytesBigEndian = new byte[]
                                          {
                                              sourceBuffer[startIndex + 2],
                                              sourceBuffer[startIndex + 3],
                                              sourceBuffer[startIndex  ],
                                              sourceBuffer[startIndex + 1]
                                          };

            Array.Reverse(resultBytesBigEndian);
            return BitConverter.ToUInt32(resultBytesBigEndian, 0);
        }

        /// <summary>
        /// Same reversal over eight bytes; DecodeFileSize reads the file size at index 9 with it.
        /// </summary>
        private static ulong UnpackULongValue(byte[] sourceBuffer, int startIndex)
        {
            byte[] resultBytesBigEndian = new byte[8];
            Array.Copy(sourceBuffer, startIndex, resultBytesBigEndian, 0, 8);
            Array.Reverse(resultBytesBigEndian);
            return BitConverter.ToUInt64(resultBytesBigEndian, 0);
        }

        #endregion

        /// <summary>
        /// Builds 16 bytes: station, the single function byte 72, subfunction word 1, data length
        /// 10 (channel count 2 + sampling 2 + cycle 2 + trace id 4), the three values and a zero
        /// trace id. Shorts are cast to ushort bit for bit, so -1 goes out as 0xFFFF.
        /// </summary>
        public static int SetScopeCofingRequest(byte stationNumber, short channelCount, short samplingFrequency, short cycleTime, out byte[] resultBuffer, int offset = 0)
        {
            resultBuffer = new byte[offset + 16];

            ushort dataLength = 0x0A;
            short channelNumber = channelCount;
            short samplingNumber = samplingFrequency;
            short cycleTim = cycleTime;
            uint traceID = 0x00000000;
            int subfuncCode = 0x01;

            byte[] subfcRecode = GetBigEndianByteArray((ushort)subfuncCode);
            byte[] dataLen = GetBigEndianByteArray(dataLength);
            byte[] channelNum = GetBigEndianByteArray((ushort)channelNumber);
            byte[] samplingNum = GetBigEndianByteArray((ushort)samplingNumber);
            byte[] cycleTm = GetBigEndianByteArray((ushort)cycleTim);
            byte[] traceI = GetBigEndianByteArray(traceID);

            resultBuffer[offset++] = stationNumber;
            resultBuffer[offset++] = CORNER_PROTOCOL_MAIN_FUNCTION_CODE;

            resultBuffer[offset++] = subfcRecode[0];
            resultBuffer[offset++] = subfcRecode[1];
            resultBuffer[offset++] = dataLen[0];
            resultBuffer[offset++] = dataLen[1];
            resultBuffer[offset++] = channelNum[0];
            resultBuffer[offset++] = channelNum[1];
            resultBuffer[offset++] = samplingNum[0];
            resultBuffer[offset++] = samplingNum[1];
            resultBuffer[offset++] = cycleTm[0];
            resultBuffer[offset++] = cycleTm[1];
            resultBuffer[offset++] = traceI[0];
            resultBuffer[offset++] = traceI[1];
            resultBuffer[offset++] = traceI[2];
            resultBuffer[offset++] = traceI[3];

            return offset;
        }

        /// <summary>
        /// The length check uses responseLength against offset + 12. For a main reply, a wrong
        /// echoed subfunction sets SUBFC_ERROR and a byte count other than 6 sets
        /// BYTE_LENGTH_ERROR; the count check runs second and overwrites. If both match, the status
        /// word at offset + 6 becomes errorCode, and the method returns true only when that word is
        /// 0.
        /// </summary>
        public static bool SetScopeCofingResponse(byte[] responseBuffer, int responseLength, out ScopeCommunicationError errorCode, int responseOffset = 0)
        {
            errorCode = ScopeCommunicationError.NONE;

            if (responseBuffer == null || responseLength < responseOffset + 12)
                return false;

            switch (responseBuffer[responseOffset + 1])
            {
                case CORNER_PROTOCOL_MAIN_FUNCTION_CODE:
                    if (UnpackUShortValue(responseBuffer, responseOffset + 2) != 0x01)
                        errorCode = ScopeCommunicationError.SUBFC_ERROR;

                    if (UnpackUShortValue(responseBuffer, responseOffset + 4) != 0x06)
                        errorCode = ScopeCommunicationError.BYTE_LENGTH_ERROR;

                    if (errorCode == ScopeCommunicationError.NONE)
                        errorCode = (ScopeCommunicationError)Enum.ToObject(typeof(ScopeCommunicationError), UnpackUShortValue(responseBuffer, responseOffset + 6));

                    return errorCode == ScopeCommunicationError.NONE;

                // An exception reply always returns false; an exception byte outside 1–4 leaves
                // errorCode as NONE.
                case CORNER_PROTOCOL_EXCEPTION_FUNCTION_CODE:

                    ExceptionProcess(responseBuffer[responseOffset + 2], out errorCode);
                    return false;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Builds 22 bytes with subfunction 2. Data length 16 = channel index 2 + type 2 + axis 2 +
        /// item 4 + length 2 + trace id 4, all big-endian. channel must not be null, since its
        /// properties are read directly.
        /// </summary>
        public static int SetScopeChannelRequest(byte stationNumber, ScopeChannel channel, out byte[] resultBuffer, int offset = 0)
        {
            resultBuffer = new byte[offset + 22];

            ushort dataLength = 16;
            short channelIndex = channel.Index;
            ushort monitoringType = (ushort)channel.Type;
            short axisIndex = channel.Axis;
            int mCmd = channel.Item;
            short length = channel.Length;
            uint traceID = 0x00000000;
            int subfuncCode = 0x02;

            byte[] subfcRecode = GetBigEndianByteArray((ushort)subfuncCode);
            byte[] dataLen = GetBigEndianByteArray(dataLength);
            byte[] channelInx = GetBigEndianByteArray((ushort)channelIndex);
            byte[] monitoringTy = GetBigEndianByteArray(monitoringType);
            byte[] axisInx = GetBigEndianByteArray((ushort)axisIndex);
            byte[] mCm = GetBigEndianByteArray((uint)mCmd);
            byte[] lengt = GetBigEndianByteArray((ushort)length);
            byte[] traceI = GetBigEndianByteArray(traceID);


            resultBuffer[offset++] = stationNumber;
            resultBuffer[offset++] = CORNER_PROTOCOL_MAIN_FUNCTION_CODE;

            resultBuffer[offset++] = subfcRecode[0];
            resultBuffer[offset++] = subfcRecode[1];
            resultBuffer[offset++] = dataLen[0];
            resultBuffer[offset++] = dataLen[1];
            resultBuffer[offset++] = channelInx[0];
            resultBuffer[offset++] = channelInx[1];
            resultBuffer[offset++] = monitoringTy[0];
            resultBuffer[offset++] = monitoringTy[1];
            resultBuffer[offset++] = axisInx[0];
            resultBuffer[offset++] = axisInx[1];
            resultBuffer[offset++] = mCm[0];
            resultBuffer[offset++] = mCm[1];
            resultBuffer[offset++] = mCm[2];
            resultBuffer[offset++] = mCm[3];
            resultBuffer[offset++] = lengt[0];
            resultBuffer[offset++] = lengt[1];
            resultBuffer[offset++] = traceI[0];
            resultBuffer[offset++] = traceI[1];
            resultBuffer[offset++] = traceI[2];
            resultBuffer[offset++] = traceI[3];

            return offset;
        }

        /// <summary>
        /// Makes the same checks as the configuration reply but expects subfunction 2. A
        /// well-framed main reply returns true even when errorCode holds a device status,
        /// SUBFC_ERROR or BYTE_LENGTH_ERROR, so callers must read errorCode to learn the outcome.
        /// </summary>
        public static bool SetScopeChannelResponse(byte[] responseBuffer, int responseLength, out ScopeCommunicationError errorCode, int responseOffset = 0)
        {
            errorCode = ScopeCommunicationError.NONE;

            if (responseBuffer == null || responseLength < responseOffset + 12)
                return false;

            switch (responseBuffer[responseOffset + 1])
            {
                case CORNER_PROTOCOL_MAIN_FUNCTION_CODE:
                    if (UnpackUShortValue(responseBuffer, responseOffset + 2) != 0x02)
                        errorCode = ScopeCommunicationError.SUBFC_ERROR;

                    if (UnpackUShortValue(responseBuffer, responseOffset + 4) != 0x06)
                        errorCode = ScopeCommunicationError.BYTE_LENGTH_ERROR;

                    if (errorCode == ScopeCommunicationError.NONE)
                        errorCode = (ScopeCommunicationError)Enum.ToObject(typeof(ScopeCommunicationError), UnpackUShortValue(responseBuffer, responseOffset + 6));

                    return true;

                case CORNER_PROTOCOL_EXCEPTION_FUNCTION_CODE:

                    ExceptionProcess(responseBuffer[responseOffset + 2], out errorCode);
                    return false;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Builds 10 bytes with subfunction 3; data length 4 covers only the zero trace id.
        /// </summary>
        public static int SetScopeFinishRequest(byte stationNumber, out byte[] resultBuffer, int offset = 0)
        {
            resultBuffer = new byte[offset + 10];

            ushort dataLength = 4;
            uint traceID = 0x00000000;
            int subfuncCode = 0x03;

            byte[] subfcRecode = GetBigEndianByteArray((ushort)subfuncCode);
            byte[] dataLen = GetBigEndianByteArray(dataLength);
            byte[] traceI = GetBigEndianByteArray(traceID);

            resultBuffer[offset++] = stationNumber;
            resultBuffer[offset++] = CORNER_PROTOCOL_MAIN_FUNCTION_CODE;

            resultBuffer[offset++] = subfcRecode[0];
            resultBuffer[offset++] = subfcRecode[1];
            resultBuffer[offset++] = dataLen[0];
            resultBuffer[offset++] = dataLen[1];
            resultBuffer[offset++] = traceI[0];
            resultBuffer[offset++] = traceI[1];
            resultBuffer[offset++] = traceI[2];
            resultBuffer[offset++] = traceI[3];


            return offset;
        }

        /// <summary>
        /// Expects subfunction 3 and behaves like SetScopeChannelResponse: any main reply returns
        /// true, and the outcome is left in exceptionCode.
        /// </summary>
        public static bool SetScopeFinishResponse(byte[] responseBuffer, int responseLength, out ScopeCommunicationError exceptionCode, int responseOffset = 0)
        {
            exceptionCode = ScopeCommunicationError.NONE;

            if (responseBuffer == null || responseLength < responseOffset + 12)
                return false;

            switch (responseBuffer[responseOffset + 1])
            {
                case CORNER_PROTOCOL_MAIN_FUNCTION_CODE:
                    if (UnpackUShortValue(responseBuffer, responseOffset + 2) != 0x03)
                        exceptionCode = ScopeCommunicationError.SUBFC_ERROR;

                    if (UnpackUShortValue(responseBuffer, responseOffset + 4) != 0x06)
                        exceptionCode = ScopeCommunicationError.BYTE_LENGTH_ERROR;

                    if (exceptionCode == ScopeCommunicationError.NONE)
                        exceptionCode = (ScopeCommunicationError)Enum.ToObject(typeof(ScopeCommunicationError), UnpackUShortValue(responseBuffer, responseOffset + 6));

                    return true;

                case CORNER_PROTOCOL_EXCEPTION_FUNCTION_CODE:

                    ExceptionProcess(responseBuffer[responseOffset + 2], out exceptionCode);
                    return false;

                default:
                    return false;
            }
        }
    }
}
