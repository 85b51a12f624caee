using System;

namespace SolsaVel.Common.Define.Enum
{
    /// <summary>
    /// Each file type is its own bit, so several can be combined in one value.
    /// </summary>
    [Flags]
    public enum FileTypeCode : int
    {
        None = 0
        ,DDF = 1 << 0
        ,EIP_EDS = 1 << 1
        ,ESI = 1 << 2
        ,IODD = 1 << 3
    }
}
