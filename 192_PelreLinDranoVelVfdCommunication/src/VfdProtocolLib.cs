/*
 * Builds and parses raw Modbus-style frames for reading registers from an AC drive: a station
 * byte, a function byte, then a payload. Each operation is a pair of methods. The ...Request
 * method writes a six-byte frame into a new array and returns the index just past it. The matching
 * ...Response method checks a received buffer and reports the station, the data and any exception
 * code through out parameters, returning true only for a normal reply. The group length parsed by
 * ReadGroupLengthResponse is an input to the parameter-length and parameter-max requests. No
 * checksum or TCP header is added or stripped here.
 */
using PelreLin.DranoVel.Vfd.Communication.Protocol;
using System;

namespace PelreLin.DranoVel.Vfd.Communication.Protocol
{
    /// <summary>
    /// This class provides the I/O functions for communication with AC drive.
    /// </summary>
    public static class VfdProtocolLib
    {
        /// <summary>
        /// Non-standard function code used for both the configuration request and its normal reply;
        /// an error reply carries it plus 0x80, i.e. 227.
        /// </summary>
        private const byte READ_CONFIGURATION = 99;
        /// <summary>
        /// Station byte written into every configuration request in place of a caller-supplied
        /// station number.
        /// </summary>
        public const byte PRIVATE_STATION_NUMBER = 0xFF;

        /// <summary>
        /// Writes the station, function 0x03, a fixed two-byte register address and a register
        /// count of one, all big-endian, after offset leading bytes that stay zero. It returns
        /// offset + 6, so offset 2 gives an 8-byte array and returns 8.
        /// </summary>
        public static int ReadGroupLengthRequest(byte stationNumber, out byte[] resultBuffer, int offset = 0)
        {
            resultBuffer = new byte[offset + 6];
            resultBuffer[offset++] = stationNumber;
            resultBuffer[offset++] = 0x03;
            resultBuffer[offset++] = 0x21;
            resultBuffer[offset++] = 0x11;
            resultBuffer[offset++] = 0x00;
            resultBuffer[offset++] = 0x01;
            return offset;
        }

        /// <summary>
        /// Needs at least five bytes after responseOffset: station, function, byte count and one
        /// two-byte register. Only the register's low byte at +4 becomes groupLength. A function
        /// byte of 0x83 or 0x86 fills exceptionCode from +2; any other value leaves all outputs
        /// zero, and both cases return false.
        /// </summary>
        public static bool ReadGroupLengthResponse(byte[] responseBuffer, out byte stationNumber, out int groupLength, out byte exceptionCode, int responseOffset = 0)
        {
            stationNumber = 0;
            exceptionCode = 0;
            groupLength = 0;
            if (responseBuffer == null || responseBuffer.Length < responseOffset + 5)
            {
                return false;
            }

            switch (responseBuffer[responseOffset + 1])
            {
                case 0x03:
                    stationNumber = responseBuffer[responseOffset];
                    groupLength = responseBuffer[responseOffset + 4];
                    return true;
                case 0x83:
                    exceptionCode = responseBuffer[responseOffset + 2];
                    return false;
                case 0x86:
                    exceptionCode = responseBuffer[responseOffset + 2];
                    return false;
            }
            return false;
        }

        /// <summary>
        /// The register address takes groupLength + 1 as its high byte and groupIndex as its low
        /// byte, so groupLength 10 and groupIndex 3 give 0x0B03. A groupLength of 255 wraps the
        /// high byte to 0 through the byte cast.
        /// </summary>
        public static int ReadParameterLengthRequest(byte stationNumber, byte groupIndex, byte groupLength, out byte[] resultBuffer, int offset = 0)
        {
            resultBuffer = new byte[offset + 6];
            resultBuffer[offset++] = stationNumber;
            resultBuffer[offset++] = 0x03;
            resultBuffer[offset++] = (byte)(groupLength + 1);
            resultBuffer[offset++] = groupIndex;
            resultBuffer[offset++] = 0x00;
            resultBuffer[offset++] = 0x01;
            return offset;
        }

        public static bool ReadParameterLengthResponse(byte[] responseBuffer, out byte stationNumber, out short parameterMax, out byte exceptionCode, int responseOffset = 0)
        {
            stationNumber = 0;
            exceptionCode = 0;
            parameterMax = 0;
            exceptionCode = 0;
            if (responseBuffer == null || responseBuffer.Length < responseOffset + 5)
            {
                return false;
            }
            switch (responseBuffer[responseOffset + 1])
            {
                case 0x03:
                    stationNumber = responseBuffer[responseOffset];
                    // Combines the register big-endian, so bytes 0x01, 0x2C give 300; the short
                    // cast turns values from 0x8000 up into negatives.
                    parameterMax = (short)((responseBuffer[responseOffset + 3] << 8) + responseBuffer[responseOffset + 4]);
                    return true;
                case 0x83:
                case 0x86:
                    exceptionCode = responseBuffer[responseOffset + 2];
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Reads groupLength registers starting at address (groupLength + 1) &lt;&lt; 8, which has
        /// the same high byte as ReadParameterLengthRequest but a low byte of zero. The count's
        /// high byte is always zero.
        /// </summary>
        public static int ReadAllParameterMaxRequest(byte stationNumber, byte groupLength, out byte[] resultBuffer, int offset = 0)
        {
            resultBuffer = new byte[offset + 6];
            resultBuffer[offset++] = stationNumber;
            resultBuffer[offset++] = 0x03;
            resultBuffer[offset++] = (byte)(groupLength + 1);
            resultBuffer[offset++] = 0x00;
            resultBuffer[offset++] = 0x00;
            resultBuffer[offset++] = groupLength;
            return offset;
        }

        public static bool ReadAllParameterMaxResponse(byte[] responseBuffer, byte groupLength, out byte stationNumber, out byte[] resultData, out int dataLength, out byte exceptionCode, int responseOffset = 0)
        {
            stationNumber = 0;
            resultData = null;
            exceptionCode = 0;
            dataLength = 0;
            // The minimum size is three header bytes plus two per requested register. It is based
            // on groupLength, while the copy below uses the byte count the drive reports at +2.
            if (responseBuffer == null || responseBuffer.Length < responseOffset + groupLength * 2 + 3)
            {
                return false;
            }

            byte functionCode = responseBuffer[responseOffset + 1];
            switch (functionCode)
            {
                case 0x03:
                    stationNumber = responseBuffer[responseOffset];
                    dataLength = responseBuffer[responseOffset + 2];
                    resultData = new byte[dataLength];
                    // Swaps each register's two bytes so resultData holds the low byte first;
                    // reply bytes 0x01, 0x2C land as 0x2C, 0x01.
                    for (int i = 0; i < dataLength; i += 2)
                    {
                        resultData[i] = responseBuffer[responseOffset + 4 + i];
                        resultData[i + 1] = responseBuffer[responseOffset + 3 + i];
                    }
                    return true;
                case 0x83:
                case 0x86:
                    exceptionCode = responseBuffer[responseOffset + 2];
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Requests ten registers (20 bytes) at an address with 0x31 as its high byte and
        /// groupIndex as its low byte.
        /// </summary>
        public static int ReadGroupDescriptionRequest(byte stationNumber, byte groupIndex, out byte[] resultBuffer, int offset = 0)
        {
            resultBuffer = new byte[offset + 6];
            resultBuffer[offset++] = stationNumber;
            resultBuffer[offset++] = 0x03;
            resultBuffer[offset++] = 0x31;
            resultBuffer[offset++] = groupIndex;
            resultBuffer[offset++] = 0x00;
            resultBuffer[offset++] = 0x0A;
            return offset;
        }

        public static bool ReadGroupDescriptionResponse(byte[] responseBuffer, out byte stationNumber, out byte[] resultData, out int dataLength, out byte exceptionCode, int responseOffset = 0)
        {
            stationNumber = 0;
            resultData = null;
            exceptionCode = 0;
            dataLength = 0;
            exceptionCode = 0;
            // 23 is the three header bytes plus the 20 data bytes of ten registers; unlike the
            // parameter-max reply, the data is copied in wire order without swapping.
            if (responseBuffer == null || responseBuffer.Length < responseOffset + 23)
            {
                return false;
            }
            switch (responseBuffer[responseOffset + 1])
            {
                case 0x03:
                    stationNumber = responseBuffer[responseOffset];
                    dataLength = responseBuffer[responseOffset + 2];
                    resultData = new byte[dataLength];
                    // Array.Copy throws ArgumentException if the reported byte count runs past the
                    // end of responseBuffer.
                    Array.Copy(responseBuffer, responseOffset + 0x03, resultData, 0, resultData.Length);
                    return true;
                case 0x83:
                case 0x86:
                    exceptionCode = responseBuffer[responseOffset + 2];
                    return false;
            }
            return false;
        }

        /// <summary>
        /// The station byte is fixed at PRIVATE_STATION_NUMBER, the function is READ_CONFIGURATION,
        /// and section and number form the address. The count is one register for Modbus TCP and 15
        /// otherwise. isModbusTCP comes before offset, so a caller passing offset positionally must
        /// also pass it.
        /// </summary>
        public static int ReadConfigurationRequest(byte section, byte number, out byte[] resultBuffer, bool isModbusTCP = false, int offset = 0)
        {
            resultBuffer = new byte[offset + 6];
            resultBuffer[offset++] = PRIVATE_STATION_NUMBER;
            resultBuffer[offset++] = READ_CONFIGURATION;
            resultBuffer[offset++] = section;
            resultBuffer[offset++] = number;
            resultBuffer[offset++] = 0x00;
            if (isModbusTCP == true)
            {
                resultBuffer[offset++] = 0x01;
            }
            else
            {
                resultBuffer[offset++] = 0x0F;
            }
            return offset;
        }

        public static bool ReadConfigurationResponse(byte[] responseBuffer, out byte stationNumber, out byte[] resultData, out int dataLength, out byte exceptionCode, int responseOffset = 0)
        {
            stationNumber = 0;
            resultData = null;
            exceptionCode = 0;
            dataLength = 0;
            exceptionCode = 0;
            // 33 bytes is the three header bytes plus 15 registers, the count of the non-TCP
            // request; fewer than 30 data bytes after responseOffset fails here.
            if (responseBuffer == null || responseBuffer.Length < responseOffset + 33)
            {
                return false;
            }
            switch (responseBuffer[responseOffset + 1])
            {
                case READ_CONFIGURATION:
                    stationNumber = responseBuffer[responseOffset];
                    dataLength = responseBuffer[responseOffset + 2];
                    resultData = new byte[dataLength];
                    Array.Copy(responseBuffer, responseOffset + 0x03, resultData, 0, resultData.Length);
                    return true;
                // The error reply's function byte is 0x80 + 99 = 0xE3; the 0x83 and 0x86 codes
                // used elsewhere are not matched here.
                case 0x80 + READ_CONFIGURATION:
                    exceptionCode = responseBuffer[responseOffset + 2];
                    return false;
            }
            return false;
        }
    }
}
