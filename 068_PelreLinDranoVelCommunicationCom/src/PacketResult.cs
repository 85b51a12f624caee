namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// NONE is -1 so it stays apart from every real result, which starts at 0.
    /// </summary>
    public enum PacketResult : int
    {
        NONE = -1, //尚未執行的狀態
        SUCCESS = 0,
        BUSY = 1,
        DRIVER_ERROR = 2, //Commgr.DLL的錯誤;如COMM_ERROR_ ...共有31種狀況
        COMMUNICATION_ERROR = 3, //通訊過程的回應異常錯誤
        ParaFailed = 1, //I/O module data (0x4653/0x4654) entry result: not handled yet, sent again
        IAFailed = 2, //entry result: the address is invalid
        MachineSateError = 3, //entry result: the state of the device does not allow it
        // added for 117 (motion controller)
        NotOk, ParameterError, Timeout
    }
}
