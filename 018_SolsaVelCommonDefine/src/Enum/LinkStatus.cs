/*
 * FAIL is 0 and so the default; OK is 1.
 */
namespace SolsaVel.Define.Enum
{
    public enum LinkStatus
    {
        FAIL = 0,
        OK = 1
    }
}
