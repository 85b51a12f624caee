/*
 * Forwards the network's ArAddressesChanged and DevicesAddressingChanged notifications with the
 * original sender and arguments. While StopInvoking is true, both notifications are dropped.
 * Register and UnRegister attach and detach the two network handlers together.
 */
using System;

namespace PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter.Events
{
    using PelreLin.DIAStudio.Network.EtherCAT;
    using PelreLin.DranoVel.Network.EtherCAT;
    using Network = PelreLin.DranoVel.Network.EtherCAT.Network;

    internal class EcatProgrammingChangedEvent : EventBase, IEcatProgrammingChangedEvent
    {
        #region Properties

        /// <summary>
        /// Starts false. Notifications that arrive while it is true are discarded, not queued, so
        /// setting it back to false does not replay them.
        /// </summary>
        public bool StopInvoking { get; set; }

        #endregion

        #region Events

        public event EventHandler DevicesAddressingChanged;

        public event EventHandler ArAddressesChanged;

        #endregion

        #region Constructor

        public EcatProgrammingChangedEvent(Network network) : base(network)
        {
            StopInvoking = false;
        }

        #endregion

        #region Functions

        protected override void Register()
        {
            _network.ArAddressesChanged += Network_ArAddressesChanged;
            _network.DevicesAddressingChanged += Network_DevicesAddressingChanged;
        }

        protected override void UnRegister()
        {
            _network.ArAddressesChanged -= Network_ArAddressesChanged;
            _network.DevicesAddressingChanged -= Network_DevicesAddressingChanged;
        }

        #endregion

        #region Handle Events

        private void Network_ArAddressesChanged(object sender, EventArgs e)
        {
            // The same check as in the addressing handler, so one flag silences both events.
            if (StopInvoking)
            {
                return;
            }

            ArAddressesChanged?.Invoke(sender, e);
        }

        private void Network_DevicesAddressingChanged(object sender, EventArgs e)
        {
            if (StopInvoking)
            {
                return;
            }

            DevicesAddressingChanged?.Invoke(sender, e);
        }

        #endregion
    }
}
