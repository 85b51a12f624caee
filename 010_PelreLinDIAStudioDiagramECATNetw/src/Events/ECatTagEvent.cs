/*
 * Relays the network's EcatTagsChanged notification to subscribers as OnEcatTagsChanged. The tag
 * dictionary is wrapped in an EcatTagInfoEventArgs. Register attaches the network handler and
 * UnRegister detaches it, so no events flow outside that window.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter.Events
{
    using PelreLin.DIAStudio.Network.EtherCAT;
    using PelreLin.DranoVel.Network.EtherCAT;
    using Network = PelreLin.DranoVel.Network.EtherCAT.Network;

    internal class ECatTagEvent : EventBase, IECatTagEvent
    {
        #region Events

        public event Action<EcatTagInfoEventArgs> OnEcatTagsChanged;

        #endregion

        #region Constructor

        public ECatTagEvent(Network network) : base(network)
        { }

        #endregion

        #region Functions
        
        protected override void Register()
        {
            _network.EcatTagsChanged += Network_EcatTagsChanged;
        }

        protected override void UnRegister()
        {
            _network.EcatTagsChanged -= Network_EcatTagsChanged;
        }
        #endregion

        #region Handle Events

        private void Network_EcatTagsChanged(object sender, IReadOnlyDictionary<int, EcatTagInfo> e)
        {
            // The sender is dropped. Subscribers get the network's dictionary reference, not a
            // copy.
            OnEcatTagsChanged?.Invoke(new EcatTagInfoEventArgs(e));
        }

        #endregion
    }

    /// <summary>
    /// Its constructor is internal, so only this assembly creates it. Tag info is keyed by tag id.
    /// </summary>
    public class EcatTagInfoEventArgs : EventArgs
    {
        #region Constructor

        internal EcatTagInfoEventArgs(IReadOnlyDictionary<int, EcatTagInfo> ecatTagInfoByTagId)
        { 
            EcatTagInfoByTagId = ecatTagInfoByTagId;
        
        }

        #endregion

        #region Properties
        public IReadOnlyDictionary<int, EcatTagInfo> EcatTagInfoByTagId { get; }

        #endregion
    }
}
