/*
 * Operation states as ints; ForceRun follows STOP as 3, and UNKNOWN is 0xFFFF.
 */
using System;

namespace SolsaVel.Define.Enum
{
    public enum OperationStatus : int
    {
        DISABLE = 0,
        RUN = 1,
        STOP = 2,
        ForceRun,
        UNKNOWN = 0xFFFF,
    }
}
