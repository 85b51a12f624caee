/*
 * Base for event adapters over one EtherCAT network. The constructor stores the network and calls
 * the virtual Register hook, and the finalizer calls UnRegister.
 */
namespace PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter.Events
{
    using PelreLin.DranoVel.Network.EtherCAT;
    using Network = PelreLin.DranoVel.Network.EtherCAT.Network;

    internal class EventBase
    {
        protected readonly Network _network;

        public EventBase(Network network)
        {
            _network = network;

            // Runs after _network is set, so overrides can subscribe to it. It runs before the
            // derived constructor body, so derived fields are not yet initialised.
            Register();
        }

        ~EventBase()
        {
            UnRegister();
        }

        protected virtual void Register()
        {
        }

        protected virtual void UnRegister()
        {
        }
    }
}
