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
        // The packets of the Corner manager's EtherCAT module data and parameter transfers.
        Read = 0x04,
        IOModuleDataWrite = 0x05,
        IOModuleDataWrite25Kbytes = 0x06,
        kEtherCATIOModuleData = 0x07,
        kEtherCATParameterData = 0x08,
    }
}
