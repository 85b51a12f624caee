/*
 * FORCEOFF is the zero default; NONE is 2, not zero.
 */
namespace SolsaVel.Define.Enum
{
    public enum CoilStatus
    {
        FORCEOFF = 0,
        FORCEON = 1,
        NONE = 2,
    }
}
