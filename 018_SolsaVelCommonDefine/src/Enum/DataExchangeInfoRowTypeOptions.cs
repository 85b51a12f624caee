/*
 * Row direction: Read is 0 and the default, Write is 1.
 */
namespace SolsaVel.Define.Enum
{
    public enum DataExchangeInfoRowTypeOptions
    {
        Read,
        Write,
    }
}
