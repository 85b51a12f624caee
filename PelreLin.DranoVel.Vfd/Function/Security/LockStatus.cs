namespace PelreLin.DranoVel.Vfd.Function.Security
{
    /// <summary>The password lock byte of the drive's PLC system data (values are this tree's own).</summary>
    public enum PasswdLockStatus : byte
    {
        No_Lock = 0,
        Lock_With_Verify = 1
    }

    /// <summary>The PLC-ID lock byte of the drive's PLC system data (values are this tree's own).</summary>
    public enum PlcIDStatus : byte
    {
        NoLock = 0,
        LockWithVerify = 1
    }
}
