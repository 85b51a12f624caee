namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// SCAN packets are used by polling and show no message for their results.
    /// </summary>
    public enum PacketType
    {
        PARAMETER_RW = 0x01,
        LED_RELATED = 0x02, //LED尚未使用
        SCAN = 0x03, //Scan模式，表示Polling中使用的封包，通訊結果不會顯示任何訊息
    }
}
