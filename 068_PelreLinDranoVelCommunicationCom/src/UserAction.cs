namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// KeepOnWaiting is 0, so a default value keeps waiting.
    /// </summary>
    public enum UserAction
    {
        KeepOnWaiting = 0,
        Stop = 1,
        Continue = 2,
        None = 3,
        NoAction = 4,
        Cancel = 5,
        Confirm = 6,
        Connect = 7,
        Ignore = 8,
        Overwrite = 9,
        PollingMode = 10,
        Retry = 11,
        // added for 117 (motion controller); also 123 (PLC parameter setting)
        Execute,
        // used by the PLC device (123)
        AUTO,
        // used by 119 (network configuration)
        IgnoreAndContinue, IgnoreAndExit
    }
}
