/*
 * A function card entry: card number, module id and the number of slots it occupies.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IFunctionCard
    {
        ushort CardNo { get; }
        string ModuleID { get; }
        ushort OccupySlotCount { get; }
    }
}
