/*
 * Lists the named comparison kinds a CheckType value can take.
 */
namespace SolsaVel.Network.ProjectConverter.ECAT.Struct
{
    public enum CheckType
    {
        ENone,
        EEq,
        EEqOrG,
        ELwEq,
        ELwEqHwEqOrG,
        EHwEq,
        EHwEqLwEqOrG
    }
}
