namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// The values 0 and 1 act as a flag.
    /// </summary>
    public enum PasswordRetry : int
    {
        Disable = 0,
        Enable = 1,
        // 163: a password change that keeps the retry limit the user set on the device.
        UserRetry = 2,
    }
}
