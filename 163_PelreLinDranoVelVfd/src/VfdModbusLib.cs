/*
 * Builds six-byte Modbus read requests with function 0x03 and decodes the matching responses to
 * explore the drive's parameter layout. ReadGroupLengthRequest asks for one register at a fixed
 * address. The group length taken from its reply feeds ReadParameterLengthRequest, which asks for
 * a group's parameter count. ReadParameterRequest then reads fifteen registers. Each response
 * parser checks a minimum length, then branches on the function byte. A normal 0x03 reply fills
 * the out values, and an exception reply of 0x83 or 0x86 returns the code at byte 2; both
 * exception replies and unknown function bytes return false.
 */
using System;

namespace PelreLin.DranoVel.Vfd
{
    internal static class VfdModbusLib
    {
        #region Private Basic Method

        private const byte EXPLORER_READ = 0x73;
        private const byte CONFIGURE_GROUP = 0x21;

        #endregion Private Basic Method

        #region Read Group Length

        internal static int ReadGroupLengthRequest(byte stationNumber, out byte[] resultBuffer, int offset = 0)
        {
            // Bytes before offset are left zero so the caller can place its own header there.
            // Example: offset 2 gives an 8-byte buffer with the request in bytes 2 to 7, and the
            // method returns 8, the end of the request.
            resultBuffer = new byte[offset + 6];
            resultBuffer[offset++] = stationNumber;
            resultBuffer[offset++] = 0x03;
            resultBuffer[offset++] = CONFIGURE_GROUP;
            resultBuffer[offset++] = 0x11;
            resultBuffer[offset++] = 0x00;
            resultBuffer[offset++] = 0x01;
            return offset;
        }

        internal static bool ReadGroupLengthResponse(byte[] responseBuffer, out byte stationNumber,
            out int groupLength, out byte exceptionCode, int responseOffset = 0)
        {
            stationNumber = 0x00;
            exceptionCode = 0x00;
            groupLength = 0;

            // At least five bytes from responseOffset are needed, because the value is read at
            // offset + 4.
            if (responseBuffer == null || responseBuffer.Length < responseOffset + 5)
            {
                return false;
            }

            switch (responseBuffer[responseOffset + 1])
            {
                case 0x03:
                    stationNumber = responseBuffer[responseOffset];
                    // Only the low byte of the returned register is used, so the group length is 0
                    // to 255.
                    groupLength = responseBuffer[responseOffset + 4];
                    return true;
                case 0x83:
                    exceptionCode = responseBuffer[responseOffset + 2];
                    return false;
                case 0x86:
                    exceptionCode = responseBuffer[responseOffset + 2];
                    return false;
                default:
                    return false;
            }
        }

        #endregion Read Group Length

        #region Read Parameter Length

        internal static int ReadParameterLengthRequest(byte stationNumber, byte groupIndex,
            byte groupLength, out byte[] resultBuffer, int offset = 0)
        {
            resultBuffer = new byte[offset + 6];
            resultBuffer[offset++] = stationNumber;
            resultBuffer[offset++] = 0x03;
            // The register address is (groupLength + 1) in the high byte and groupIndex in the low
            // byte. Example: groupLength 10 and groupIndex 3 give address 0x0B03. A groupLength of
            // 255 wraps to 0 in the byte cast.
            resultBuffer[offset++] = (byte)(groupLength + 1);
            resultBuffer[offset++] = groupIndex;
            resultBuffer[offset++] = 0x00;
            resultBuffer[offset++] = 0x01;
            return offset;
        }

        internal static bool ReadParameterLengthResponse(byte[] responseBuffer, out byte stationNumber,
            out int parameterLength, out byte exceptionCode, int responseOffset = 0)
        {
            stationNumber = 0x00;
            exceptionCode = 0x00;
            parameterLength = 0;
            exceptionCode = 0x00;
            if (responseBuffer == null || responseBuffer.Length < responseOffset + 5)
            {
                return false;
            }

            switch (responseBuffer[responseOffset + 1])
            {
                case 0x03:
                    stationNumber = responseBuffer[responseOffset];
                    // Bytes 3 and 4 form one big-endian register. Example: 0x01 and 0x2C give 300.
                    parameterLength = (responseBuffer[responseOffset + 3] << 8)
                        + responseBuffer[responseOffset + 4];
                    return true;
                case 0x83:
                case 0x86:
                    exceptionCode = responseBuffer[responseOffset + 2];
                    return false;
                default:
                    return false;
            }
        }

        #endregion Read Parameter Length

        #region Read Parameter

        internal static int ReadParameterRequest(byte stationNumber, short address, out byte[] resultBuffer, int offset = 0)
        {
            resultBuffer = new byte[offset + 6];

            resultBuffer[offset++] = stationNumber;
            resultBuffer[offset++] = 0x03;
            // The shift and mask split the 16-bit address big-endian. Example: 0x0102 gives 0x01
            // then 0x02. For a negative short, the byte cast keeps only the low 8 bits of the
            // shifted value.
            resultBuffer[offset++] = (byte)(address >> 8);
            resultBuffer[offset++] = (byte)(address & 0xff);
            resultBuffer[offset++] = 0x00;
            // The request asks for 0x000F, which is 15 registers, or 30 data bytes in the reply.
            resultBuffer[offset++] = 0x0F;

            return offset;
        }

        internal static int ReadParameterRequest(byte stationNumber, byte groupIndex,
            byte parameterIndex, out byte[] resultBuffer, int offset = 0)
        {
            resultBuffer = new byte[offset + 6];
            // This overload takes the address as two separate bytes: groupIndex as the high byte
            // and parameterIndex as the low byte.
            resultBuffer[offset++] = stationNumber;
            resultBuffer[offset++] = 0x03;
            resultBuffer[offset++] = groupIndex;
            resultBuffer[offset++] = parameterIndex;
            resultBuffer[offset++] = 0x00;
            resultBuffer[offset++] = 0x0F;

            return offset;
        }

        internal static bool ReadParameterResponse(byte[] responseBuffer, out int resultData,
            out byte exceptionCode, int responseOffset = 0)
        {
            resultData = 0;
            exceptionCode = 0;
            exceptionCode = 0x00;
            // The reply must hold at least 34 bytes past responseOffset, even though only the
            // first register at bytes 3 and 4 is decoded below.
            if (responseBuffer == null
                || responseBuffer.Length < responseOffset + 34)
            {
                return false;
            }

            switch (responseBuffer[responseOffset + 1])
            {
                case 0x03:
                    resultData = (responseBuffer[responseOffset + 3] << 8)
                        + responseBuffer[responseOffset + 4];
                    return true;
                case 0x83:
                case 0x86:
                    exceptionCode = responseBuffer[responseOffset + 2];
                    return false;
                default:
                    return false;
            }
        }

        internal static bool ReadConfigureResponse(byte[] responseBuffer, out byte[] resultData,
            out byte exceptionCode, int responseOffset = 0)
        {
            resultData = null;
            exceptionCode = 0;
            exceptionCode = 0x00;
            if (responseBuffer == null
                || responseBuffer.Length < responseOffset + 34)
            {
                return false;
            }

            switch (responseBuffer[responseOffset + 1])
            {
                case 0x03:
                    // The byte count comes from the reply itself. If it is larger than the bytes
                    // remaining after offset + 3, Array.Copy throws instead of returning false.
                    int readLength = responseBuffer[responseOffset + 2];
                    resultData = new byte[readLength];
                    Array.Copy(responseBuffer, responseOffset + 3, resultData, 0, resultData.Length);
                    return true;
                case 0x83:
                case 0x86:
                    exceptionCode = responseBuffer[responseOffset + 2];
                    return false;
                default:
                    return false;
            }
        }

        #endregion Read Parameter
    }
}
