/*
 * Holds the most recent serial and protocol settings as plain text: baud rate, a custom baud rate,
 * data, parity and stop bits, communication mode and protocol.
 */
namespace PelreLin.DranoVel.Configuration.NetworkTopology.Model
{
    /// <summary>
    /// 暫存最新網路通訊設定
    /// </summary>
    public struct LatestNwParameterValues
    {
        public string BaudRateValue;
        public string CustomBaudRateValue;
        public string DataBitValue;
        public string ParityBitValue;
        public string StopBitValue;
        public string CommModeValue;

        public string CommProtocolValue;
    }
}
