/*
 * OFF is 0, ON is 1, and RELEASE is 0xFFFF (65535).
 */
namespace SolsaVel.Define.Enum
{
    public enum ForceCommand
    {
        OFF = 0,
        ON = 1,
        RELEASE = 0xFFFF
    }
}
