/*
 * Serial line standards numbered 0 to 2; RS232 is the zero default.
 */
namespace SolsaVel.Define.Enum
{
    public enum ComType : int
    {
        RS232,
        RS422,
        RS485
    }
}
