using System;

namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// Middle is 0 and is the default.
    /// </summary>
    public enum ModulePosition
    {
        Middle=0,   // midlle
        Left,       // left
        Right,       // right
        Bottom
    }
}
