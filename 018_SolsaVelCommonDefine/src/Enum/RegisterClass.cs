/*
 * Splits registers from coils: Register is 0 and Coil follows as 1.
 */
using System;

namespace SolsaVel.Define.Enum
{
    public enum RegisterClass
    {
        Register = 0,
        Coil
    }
}
