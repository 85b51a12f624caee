/*
 * Contract for objects that are told about network data changes through NwEventArgs.
 */
using SolsaVel.Common.Interface.ProjectConverter.Eip;

namespace SolsaVel.Network.ProjectConverter.ECAT.Struct
{
    public interface INetwork_Observer
    {
        void NetworkDataChanged(NwEventArgs e);
    }
}
