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
    }
}
