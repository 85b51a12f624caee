/*
 * Builds and parses raw frames for two device commands: reading a configuration block and reading
 * a device ID. Requests are written after an optional offset, and each builder returns the index
 * just past the bytes it wrote. Responses are checked for length, function code and an even byte
 * count. Their data words are then copied out with each byte pair swapped. Neither side appends or
 * checks a checksum.
 */
using PelreLin.DranoVel.Core;

namespace PelreLin.DranoVel.Solradex.Function
{
    internal static class SolradexModbusLib
    {
        #region Transmit Function Code & Subfunction Code
        //Read configure-function code
        private const byte READ_CONFIGURE = 0xf0;

        //Download-function code
        private const byte DOWNLOAD_FUNCTION = 0xf5;

        //Update-function code
        private const byte UPDATA_FUNCTION = 0Xf6;

        //DeviceID
        private const byte READ_DEVICE_ID = 0x67;

        #endregion

        #region Request
        /// <summary>
        /// Example: station 1, group 2 and function 3 at offset 0 give 01 F0 02 03 00 10 and return
        /// 6. At offset 4, the first four bytes stay zero and the return value is 10.
        /// </summary>
        internal static int ReadConfigureRequest(byte stationNumber, byte groupNumber, byte functionNumber, out byte[] resultBuffer, int offset = 0)
        {
            // station:1(B)+function code:1(B)+group:1(B)+function:1(B)+count:2(B)
            resultBuffer = new byte[offset + 6];

            resultBuffer[offset++] = stationNumber;
            resultBuffer[offset++] = READ_CONFIGURE;
            resultBuffer[offset++] = groupNumber;
            resultBuffer[offset++] = functionNumber;
            resultBuffer[offset++] = 0x00;
            resultBuffer[offset++] = 0x10;

            return offset;
        }
        #endregion

        #region Response
        /// <summary>
        /// Needs at least 35 bytes from responseOffset (3 header bytes plus 32), even when the byte
        /// count is smaller. A shorter buffer returns false with every output at its default.
        /// </summary>
        internal static bool ReadConfigureResponse(byte[] responseBuffer, out byte stationNumber, out byte[] resultData, out int dataLength, out byte exceptionCode, int responseOffset = 0)
        {
            stationNumber = 0;
            resultData = null;
            exceptionCode = 0;
            dataLength = 0;

            exceptionCode = 0;

            if (responseBuffer == null || responseBuffer.Length < (responseOffset + 35))
                return false;

            byte functionCode = responseBuffer[responseOffset + 1];

            // 0x70 is READ_CONFIGURE with its top bit 0x80 cleared. Such a reply carries an
            // exception code in byte 2 and yields false.
            if (functionCode == 0X70)
            {
                exceptionCode = responseBuffer[responseOffset + 2];
                return false;
            }
            else if (functionCode == READ_CONFIGURE)
            {
                stationNumber = responseBuffer[responseOffset + 0];

                dataLength = responseBuffer[responseOffset + 2];
                // Byte 2 is the data byte count. An odd count, or one that runs past the buffer,
                // is rejected and dataLength is reset to 0.
                if ((dataLength & 1) != 0 || responseBuffer.Length < (responseOffset + 3 + dataLength))
                {
                    dataLength = 0;
                    return false;
                }
                resultData = new byte[dataLength];
                // Swaps each byte pair. For example, response bytes 0x12 and 0x34 at positions 3
                // and 4 become resultData[0] = 0x34 and resultData[1] = 0x12.
                for (int cnt = 0; cnt < dataLength; cnt += 2)
                {
                    resultData[cnt + 0] = responseBuffer[responseOffset + 4 + cnt];
                    resultData[cnt + 1] = responseBuffer[responseOffset + 3 + cnt];
                }

                return true;
            }

            // Any other function code is rejected without an exception code.
            return false;

        }
        #endregion


        #region Read Device ID
        /// <summary>
        /// Fixed request with starting address 0x0012 and count 0x0003; it returns offset + 6.
        /// </summary>
        internal static int ReadDeviceIdRequest(byte stationNumber, out byte[] resultBuffer, int offset = 0)
        {
            // station:1(B)+function code:1(B)+starting address:2(B)+number of addresses:2(B)
            resultBuffer = new byte[offset + 6];

            resultBuffer[offset++] = stationNumber;
            resultBuffer[offset++] = READ_DEVICE_ID;
            resultBuffer[offset++] = 0x00;
            resultBuffer[offset++] = 0x12;
            resultBuffer[offset++] = 0x00;
            resultBuffer[offset++] = 0x03;

            return offset;
        }
        internal static bool ReadDeviceIdResponse(byte[] responseBuffer, out byte stationNumber, out byte[] resultData, out int dataLength, out byte exceptionCode, int responseOffset = 0)
        {
            stationNumber = 0;
            resultData = null;
            exceptionCode = 0;
            dataLength = 0;

            exceptionCode = 0;

            // Requires 11 bytes from responseOffset. After that, it uses the same byte-count check
            // and pair swap as ReadConfigureResponse.
            if (responseBuffer == null || responseBuffer.Length < (responseOffset + 11))
                return false;

            byte functionCode = responseBuffer[responseOffset + 1];

            if (functionCode == READ_DEVICE_ID)
            {
                stationNumber = responseBuffer[responseOffset + 0];

                dataLength = responseBuffer[responseOffset + 2];
                if ((dataLength & 1) != 0 || responseBuffer.Length < (responseOffset + 3 + dataLength))
                {
                    dataLength = 0;
                    return false;
                }
                resultData = new byte[dataLength];
                for (int cnt = 0; cnt < dataLength; cnt += 2)
                {
                    resultData[cnt + 0] = responseBuffer[responseOffset + 4 + cnt];
                    resultData[cnt + 1] = responseBuffer[responseOffset + 3 + cnt];
                }

                return true;
            }
            else if (functionCode == (0X80 + READ_DEVICE_ID))
            {
                exceptionCode = responseBuffer[responseOffset + 2];
                return false;
            }
            return false;
        }
        #endregion
    }
}
