using System;

namespace SolsaVel.Common.Define.Enum
{
    /// <summary>
    /// Unknown is last, so adding a unit before it changes its value.
    /// </summary>
    public enum DataUnit
    {
        Word = 0,
        Bit,
        BitOrWord,
        DWord,
        Unknown
    }
}
