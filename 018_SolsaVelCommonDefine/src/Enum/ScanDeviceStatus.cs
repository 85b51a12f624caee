using System;

namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// NotFinished (0) means the scan is still running. The other values report the result.
    /// </summary>
    public enum ScanDeviceStatus : int
    {
        NotFinished = 0,

        HasDevice = 1,

        HasntDevice = 2,

        Confliction = 3,
    }
}
