/*
 * One bit per file type, combined with OR, e.g. DDF|EDS is 3.
 */
using System;

namespace SolsaVel.Define.Enum
{
    [Flags]
    public enum FileTypeCode : int
    {
        None = 0
        ,DDF = 1 << 0
        ,EDS = 1 << 1
        ,ESI = 1 << 2
        ,IODD = 1 << 3
        ,DESC = 1 << 4
    }
}
