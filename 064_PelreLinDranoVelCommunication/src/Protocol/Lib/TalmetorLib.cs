/*
 * Builds the request frame for reading a device ID and decodes the matching reply. The second byte
 * of the reply selects the outcome: the normal function code carries a byte count and data, the
 * exception code carries an exception code, and any other value counts as failure.
 */
namespace PelreLin.DranoVel.Communication.Protocol.Lib
{
    public static class TalmetorLib
    {
        #region Private Constants

        private const byte READ_DEVICE_ID = 0x67;

        private const byte READ_DEVICE_ID_EXCEPTION = 0xE7;

        #endregion Private Constants

        #region Internal Request Methods

        /// <summary>
        /// Read device ID 請求
        /// </summary>
        /// <param name="stationNumber">站台號碼</param>
        /// <param name="resultBuffer">回傳 Request 資料陣列</param>
        /// <param name="offset">回傳資料插入索引</param>
        /// <returns>插入索引</returns>
        internal static int ReadDeviceIdRequest(byte stationNumber, out byte[] resultBuffer, int offset = 0)
        {
            // The buffer holds offset leading zero bytes followed by the six request bytes; the
            // returned index follows the last byte and equals the buffer length, e.g. offset 2
            // returns 8.
            resultBuffer = new byte[offset + 6];
            resultBuffer[offset++] = stationNumber;
            resultBuffer[offset++] = READ_DEVICE_ID;
            resultBuffer[offset++] = 0x00;   // Device ID
            resultBuffer[offset++] = 0x10;   // Device ID
            resultBuffer[offset++] = 0x00;   // Length
            resultBuffer[offset++] = 0x05;   // Length

            return offset;
        }

        #endregion Internal Request Methods

        #region Internal Response Methods

        /// <summary>
        /// Read device ID 回應
        /// </summary>
        /// <param name="responseBuffer">接收 Response 資料陣列</param>
        /// <param name="stationNumber">站台號碼</param>
        /// <param name="resultData">Device ID 資料</param>
        /// <param name="dataLength">資料長度</param>
        /// <param name="exceptionCode">例外碼</param>
        /// <param name="responseOffset">資料陣列讀取索引</param>
        /// <returns>指令是否成功</returns>
        internal static bool ReadDeviceIdResponse(byte[] responseBuffer, out byte stationNumber, out byte[] resultData, out int dataLength, out byte exceptionCode, int responseOffset = 0)
        {
            // Every out value gets a default first, so each return path, including early failures,
            // leaves all of them defined.
            stationNumber = 0;
            resultData = null;
            exceptionCode = 0x00;
            dataLength = 0;
            exceptionCode = 0x00;

            // Every reply needs at least 13 bytes from responseOffset, the exception form
            // included; that covers a station byte, a function code, a count byte and ten data
            // bytes.
            if (responseBuffer == null || (responseBuffer.Length < (responseOffset + 13)))
                return false;

            byte command = responseBuffer[responseOffset + 1];

            switch (command)
            {
                case READ_DEVICE_ID:
                    stationNumber = responseBuffer[responseOffset];
                    dataLength = responseBuffer[responseOffset + 2];
                    // Odd counts are rejected because the data is swapped in pairs, and the count
                    // must fit in the buffer after the three header bytes.
                    if ((dataLength & 1) != 0 || responseBuffer.Length < responseOffset + 3 + dataLength)
                        return false;
                    resultData = new byte[dataLength];

                    // Each pair is swapped, so received bytes A B C D become B A D C in
                    // resultData.
                    for (int i = 0; i < dataLength; i += 2)
                    {
                        resultData[i] = responseBuffer[responseOffset + 4 + i];
                        resultData[i + 1] = responseBuffer[responseOffset + 3 + i];
                    }
                    return true;
                case READ_DEVICE_ID_EXCEPTION:
                    exceptionCode = responseBuffer[responseOffset + 2];
                    return false;
                default:
                    return false;
            }
        }

        #endregion Internal Response Methods
    }
}
