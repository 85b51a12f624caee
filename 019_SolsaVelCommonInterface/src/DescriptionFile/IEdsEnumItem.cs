/*
 * One enumeration choice: a numeric value and its text.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IEdsEnumItem
    {
        uint Enum { get; }
        string EnumString { get; }
    }
}
