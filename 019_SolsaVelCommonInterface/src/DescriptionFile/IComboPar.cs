/*
 * One selectable combo item of a parameter; its index and item group number are strings.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IComboPar
    {
        ushort Id { get; }
        string Name { get; }
        string Index { get; }
        string ItemGrpNo { get; }

    }
}
