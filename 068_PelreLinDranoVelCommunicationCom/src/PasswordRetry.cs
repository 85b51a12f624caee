namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// The values 0 and 1 act as a flag.
    /// </summary>
    public enum PasswordRetry : int
    {
        Disable = 0,
        Enable = 1,
    }
}
