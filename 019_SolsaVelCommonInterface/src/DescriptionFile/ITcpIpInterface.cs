/*
 * MaxInst is nullable here, unlike in IEthernetLink, so the value can be absent.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface ITcpIpInterface
    {
        uint? MaxInst { get; }
    }
}
