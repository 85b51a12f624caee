namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// The password and PLC ID values of one password or ID command, kept by a process manager
    /// until the command's steps have sent them.
    /// </summary>
    public class DevicePasswordInformation
    {
        public PasswordRetry RetryStatus;
        public int RetryTimes;
        public PasswordLockStatus LockStatus;
        public string Password;
        public string newPassword;
        public string PLCID;
    }
}
