/*
 * Builds and parses the frames for reading a block of program data from a station.
 * ReadProgramRequest writes a fixed 13-byte request into a new buffer. ReadProgramResponse checks
 * a reply's prefix and function code, validates its length, and returns the data with each byte
 * pair swapped, or reads an exception code. Both methods use the same prefix and function-code
 * constants, and on a little-endian host multi-byte fields go out high byte first.
 */
using System;
using System.Text;

namespace PelreLin.DranoVel.PLC.Communication.Protocol
{
    public class AhProtocolLib
    {
        private const byte FUNCTION_CODE_PREFIX = 0x42;
        private const byte READ_PROGRAM = 0x11;
        private const byte EXCEPTION_CODE_PREFIX = 0xC2;
        /// <summary>
        /// Writes 13 bytes starting at offset and returns the index just past them, so offset 0
        /// returns 13; any bytes before offset stay zero. The 0x00 0x08 pair counts the 8 bytes
        /// that follow: 2 for ProgramType, 4 for BeginAddress and 2 for ByteCount.
        /// </summary>
        public int ReadProgramRequest(byte stationNumber, short ProgramType, int BeginAddress, short ByteCount, out byte[] resultBuffer, int offset = 0)
        {
            resultBuffer = new byte[offset + 13];
            resultBuffer[offset++] = stationNumber;
            resultBuffer[offset++] = FUNCTION_CODE_PREFIX;//Fuction Code Prefix
            resultBuffer[offset++] = READ_PROGRAM;//FUNCTION CODE
            resultBuffer[offset++] = 0X00;
            resultBuffer[offset++] = 0x08;
            // BitConverter follows host byte order, so on a little-endian host index 1 is the high
            // byte and a ProgramType of 0x0102 goes out as 01 02.
            resultBuffer[offset++] = BitConverter.GetBytes(ProgramType)[1];
            resultBuffer[offset++] = BitConverter.GetBytes(ProgramType)[0];
            resultBuffer[offset++] = BitConverter.GetBytes(BeginAddress)[3];
            resultBuffer[offset++] = BitConverter.GetBytes(BeginAddress)[2];
            resultBuffer[offset++] = BitConverter.GetBytes(BeginAddress)[1];
            resultBuffer[offset++] = BitConverter.GetBytes(BeginAddress)[0];
            resultBuffer[offset++] = BitConverter.GetBytes(ByteCount)[1];
            resultBuffer[offset++] = BitConverter.GetBytes(ByteCount)[0];
            return offset;
        }

        public bool ReadProgramResponse(byte[] responseBuffer,  out byte stationNumber, out byte[] resultData, out int dataLength, out short exceptionCode, int responseOffset = 0)
        {
            stationNumber = 0;
            resultData = null;
            exceptionCode = 0;
            dataLength = 0;
            exceptionCode = 0;

            // Any reply, success or exception, must hold at least 11 bytes from responseOffset
            // before any field is read.
            if (responseBuffer == null || responseBuffer.Length < responseOffset + 11)
                return false;
            switch (responseBuffer[responseOffset + 1])
            {
                case FUNCTION_CODE_PREFIX:
                    if (responseBuffer[responseOffset + 2] == READ_PROGRAM)
                    {
                        stationNumber = responseBuffer[responseOffset];
                        // The length is big-endian at +3 and +4. It must be even because the data
                        // is handled in byte pairs, and it must fit after the 5 header bytes.
                        dataLength = (responseBuffer[responseOffset + 3] << 8) + responseBuffer[responseOffset + 4];
                        if (dataLength % 2 != 0 || responseBuffer.Length - responseOffset < dataLength + 5)
                        {
                            dataLength = 0;
                            return false;
                        }
                        resultData = new byte[dataLength];
                        // For dataLength 4 with bytes A B C D at +5 to +8, resultData becomes B A
                        // D C.
                        for (int i = 0; i < dataLength; i += 2)
                        {
                            // Each pair is copied with its two bytes swapped, taking source bytes
                            // at offset+6+i and offset+5+i.
                            resultData[i] = responseBuffer[responseOffset + 6 + i];
                            resultData[i + 1] = responseBuffer[responseOffset + 5 + i];
                        }
                        return true;
                    }
                    return false;
                case EXCEPTION_CODE_PREFIX:
                    if (responseBuffer[responseOffset + 2] == READ_PROGRAM)
                    {
                        // The method still returns false here, so callers must check exceptionCode
                        // to tell a rejected request from a malformed reply. A mismatched function
                        // code leaves exceptionCode at 0.
                        exceptionCode = (short)((responseBuffer[responseOffset + 3] << 8) + responseBuffer[responseOffset + 4]);
                    }
                    return false;
                default:
                    return false;
            }
        }
    }
}
