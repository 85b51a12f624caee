/*
 * Values rise from NONE (0) to ERROR (2), so >= WARNING picks both non-NONE members.
 */
using System;

namespace SolsaVel.Define.Enum
{
    public enum ModuleErrorCode : int
    {
        NONE = 0,
        WARNING = 1,
        ERROR = 2,
    }
}
