/*
 * Starts at 1, so the zero default matches no member.
 */
namespace SolsaVel.Define.Enum
{
    public enum ExternalExecuteBuilder : int
    {
        EIP_BUILDER = 1,
        ECAT_BUILDER = 2,
    }
}
