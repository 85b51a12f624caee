/*
 * Severity classes for a diagnostic message. Warning and WARNING are distinct values.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public enum DiagClassType : int
    {
        Error = 0,

        Warning = 1,

        Information = 2,
        MESSAGE = 3,
        WARNING = 4,
        EVENT = 5
    }
}
