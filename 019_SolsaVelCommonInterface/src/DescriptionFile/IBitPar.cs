/*
 * One bit-level sub-parameter. Max, Min and Default are strings, so any numeric parsing is left to
 * whoever reads them.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IBitPar
    {
        ushort Id { get; }
        string Name { get; }
        string LabelName { get; }
        ushort Size { get; }
        ushort Field { get; }
        string Max { get; }
        string Min { get; }
        string Default { get; }
        string BitAttr { get; }
        string FieldAttr { get; }

    }
}
