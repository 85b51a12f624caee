/*
 * Ties an unsigned port index to one normal exchange item.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IDeviceStatus
    {
        uint PortIndex { get; }
        INormalExchangeItem NormalExchangeItem { get; }
    }
}
