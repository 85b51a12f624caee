namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// Failure is 0, so a default value reads as Failure, not None.
    /// </summary>
    public enum ResultStatus
    {
        Failure = 0x0000,
        Success = 0x0001,
        Aborted = 0x0002,
        Connection,
        NoSupport,
        Unknown,
        None = -1,
        LastPass = 6,
        LastFail = 7,
        Timeout,
        // used by the ISP (VFD) programming (106)
        ERROR_BY_INS,
        // added for 117 (motion controller)
        Complete,
        // appended for 093 (SDO result cancelled)
        Cancelled
    }
}
