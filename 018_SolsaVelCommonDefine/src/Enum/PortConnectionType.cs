/*
 * Port connection kinds with fixed values; no member takes 2, so BUS is 3.
 */
using SolsaVel.Define.Language;
using System;
using System.ComponentModel.DataAnnotations;

namespace SolsaVel.Define.Enum
{
    public enum PortConnectionType
    {
        IN = 0,
        OUT = 1,
        BUS = 3,
        POINT_TO_POINT = 4
    }
}
