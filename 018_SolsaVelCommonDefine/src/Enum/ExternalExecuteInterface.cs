/*
 * RS232 is 0 and the default; Ethernet follows as 1.
 */
namespace SolsaVel.Define.Enum
{
    public enum ExternalExecuteInterface : int
    {
        RS232 = 0,
        Ethernet
    }
}
