using System;

namespace SolsaVel.Define.Enum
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
        Unknown,
        // Names that the EDS parser uses: the same values, and the kinds it adds.
        Byte = 100,
    }
}
