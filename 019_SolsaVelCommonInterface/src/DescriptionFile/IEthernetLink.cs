/*
 * Exposes one unsigned MaxInst value for the Ethernet link.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IEthernetLink
    {
        uint MaxInst { get; }
    }
}
