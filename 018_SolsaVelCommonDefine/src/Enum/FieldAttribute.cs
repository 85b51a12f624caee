/*
 * The six named flags use bits 0 to 5 (0x3F); Reserve (0xFFC0) covers the remaining bits up to
 * 0xFFFF.
 */
using System;

namespace SolsaVel.Define.Enum
{
    [Flags]
    public enum FieldAttribute
    {
        Noraml = 0x0000,
        ReadOnly = 0x0001,
        ReadOnlyOrWriteable = 0x0002,
        HiddenParameter = 0x0004,
        ReferenceParameter = 0x0008,
        AssociateParameter = 0x0010,
        ExtendParameter = 0x0020,

        Reserve = 0xFFC0
    }
}
