/*
 * Fixed 16-bit codes rather than a sequence; NONE is the zero default.
 */
namespace SolsaVel.Define.Enum
{
    public enum AsConfigurationWay
    {
        NONE = 0x0000,
        ISP = 0x1122,
        EIP = 0x3344,
        SD = 0x5566
    }
}
