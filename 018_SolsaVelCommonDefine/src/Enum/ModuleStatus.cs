/*
 * Names module run states as ints numbered from zero in order, so STOP is 0 and TempStop 5.
 */
using SolsaVel.Define.Language;
using System;
using System.ComponentModel.DataAnnotations;
using SolsaVel.Common.Utility.Extension;

namespace SolsaVel.Define.Enum
{
    public enum ModuleStatus : int
    {
        STOP,
        RUN,
        Disable,
        NORUN,
        Maintenance,
        TempStop
    }
}
