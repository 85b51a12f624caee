/*
 * Each member is a separate bit, so values combine, e.g. SM0|SM9 = 5.
 */
namespace SolsaVel.Define.Enum
{
    public enum AsCPUErrorInfo
    {
        SM0 = 0x0001,
        SM8 = 0x0002,
        SM9 = 0x0004,
        SM10 = 0x0008,
    }
}
