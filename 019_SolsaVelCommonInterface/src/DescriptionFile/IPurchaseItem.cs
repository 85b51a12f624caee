/*
 * One purchasable item: an id plus name, description and detail text.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IPurchaseItem
    {
        uint Id { get; }
        string Name { get; }
        string DescrName { get; }
        string DetailName { get; }
    }
}
