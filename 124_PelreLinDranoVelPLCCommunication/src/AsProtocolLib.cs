/*
 * Encodes and decodes the request and reply for reading several non-contiguous coil ranges from a
 * station in one frame. Encode4201Request writes a header plus one 6-byte entry per ReadRequest.
 * Decode4201Response checks a reply against the same constants, then either copies out its raw
 * data or reads its exception code.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace PelreLin.DranoVel.PLC.Communication.Protocol
{
    public static class AsProtocolLib
    {
        private const byte MAX_DATA_LENGTH = 249;
        private const byte FUNCTION_CODE_PREFIX = 0x42;
        private const byte EXCEPTION_CODE_PREFIX = 0xc2;

        private const byte READ_MULTIPLE_NONCONTINOUS_USER_COILS = 1;

        /// <summary>
        /// Describes one range to read. Each entry encodes to 6 bytes: the 4-byte beginAddress,
        /// then the 2-byte count, both high byte first on a little-endian host.
        /// </summary>
        public struct ReadRequest
        {
            public uint beginAddress;
            public ushort count;
        }

        /// <summary>
        /// The buffer size is offset + 5 + 6 per entry. For two entries at offset 0, byteCount is
        /// 12, the buffer holds 17 bytes and 17 is returned. byteCount covers only the entry bytes,
        /// not the 5 header bytes.
        /// </summary>
        public static int Encode4201Request(byte stationNumber, List<ReadRequest> readInfoList, out byte[] resultBuffer, int offset = 0)
        {
            ushort byteCount = (ushort)(6 * readInfoList.Count);
            resultBuffer = new byte[offset + 5 + byteCount];
            resultBuffer[offset++] = stationNumber;
            resultBuffer[offset++] = FUNCTION_CODE_PREFIX;
            resultBuffer[offset++] = READ_MULTIPLE_NONCONTINOUS_USER_COILS;

            byte[] temp = BitConverter.GetBytes(byteCount);
            resultBuffer[offset++] = temp[1];
            resultBuffer[offset++] = temp[0];

            foreach (var item in readInfoList)
            {
                temp = BitConverter.GetBytes(item.beginAddress);
                resultBuffer[offset++] = temp[3];
                resultBuffer[offset++] = temp[2];
                resultBuffer[offset++] = temp[1];
                resultBuffer[offset++] = temp[0];
                temp = BitConverter.GetBytes(item.count);
                resultBuffer[offset++] = temp[1];
                resultBuffer[offset++] = temp[0];
            }
            return offset;
        }
        public static bool Decode4201Response(byte[] responseBuffer, out byte stationNumber, out byte[] resultData, out ushort dataLength, out ushort exceptionCode, int responseOffset = 0)
        {
            stationNumber = 0;
            resultData = null;
            exceptionCode = 0;
            dataLength = 0;
            exceptionCode = 0;
            // At least 8 bytes are needed from responseOffset. The function code at +2 is checked
            // before the prefix, so an exception reply for another function returns false and
            // leaves exceptionCode at 0.
            if (responseBuffer == null || responseBuffer.Length < responseOffset + 8)
            {
                return false;
            }
            if (!(responseBuffer[responseOffset + 2] == READ_MULTIPLE_NONCONTINOUS_USER_COILS))
            {
                return false;
            }
            switch (responseBuffer[responseOffset + 1])
            {
                case FUNCTION_CODE_PREFIX:
                    stationNumber = responseBuffer[responseOffset];
                    // The length is read high byte first, matching the length the
                    // encoder writes.
                    dataLength = (ushort)((responseBuffer[responseOffset + 3] << 8) | responseBuffer[responseOffset + 4]);
                    // The data must fit in the buffer after the first 5 bytes from responseOffset.
                    if (responseBuffer.Length - responseOffset - 5 < dataLength)
                    {
                        dataLength = 0;
                        return false;
                    }
                    resultData = new byte[dataLength];
                    // Unlike the program-read reply, the data is copied as is, with no byte-pair
                    // swap and no even-length rule.
                    Array.Copy(responseBuffer, responseOffset + 5, resultData, 0, dataLength);
                    return true;
                case EXCEPTION_CODE_PREFIX:
                    // BitConverter.ToInt16 uses host byte order. On a little-endian host, bytes 00
                    // 02 at +3 and +4 give 0x0200, which is 512, the reverse of the big-endian
                    // length read above.
                    exceptionCode = (ushort)BitConverter.ToInt16(responseBuffer, responseOffset + 3);
                    return false;
                default:
                    return false;
            }
        }
    }
}
