namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// 1 and 2 combine to 3, which is read plus write protection. Invaild is 4, after the last real
    /// state.
    /// </summary>
    public enum PasswordLockStatus : int
    {
        Unlock = 0,
        ReadProtection = 1,
        WriteProtection = 2,
        ReadWriteProtection = 3,
        Invaild = 4,
        BitLocked = 5,
        AllLocked = 6,
        Unknow = 7,
        NoLock = 8,
        LockPLCIDAndPassword = 9,
        FailureLock = 10,
        NeedPassword = 11,
        // 163: the lock mode the user set on the device, kept by a password change.
        USER_MODE = 12,
        // added for 123: a password set with the lock disabled by the user.
        DisableByUser = 13,
    }
}
