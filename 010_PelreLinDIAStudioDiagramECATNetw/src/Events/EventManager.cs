/*
 * Presents one event surface for a network by building four inner event sources over the same
 * network. Each public event forwards add and remove straight to the matching source, so handlers
 * are stored and raised there and not here. SetLoadingProject only switches whether the
 * programming-changed source invokes its handlers.
 */
namespace PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter.Events
{
    using PelreLin.DranoVel.EtherCATComponentAdapter;

    using PelreLin.DranoVel.Network.EtherCAT;
    using Network = PelreLin.DranoVel.Network.EtherCAT.Network;

    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Also implements IPdoEvent and IDeviceEvent directly, so callers can use it wherever a single
    /// PDO or device event source is expected.
    /// </summary>
    internal class EventManager : IEventManager, IPdoEvent, IDeviceEvent
    {
        /// <summary>
        /// Each field is created once in the constructor and never replaced, so subscriptions made
        /// through this class stay attached to the same inner objects.
        /// </summary>
        private readonly IDeviceEvent _deviceEvent;
        private readonly IPdoEvent _pdoEvent;
        private readonly IECatTagEvent _eCatTagEvent;
        private readonly IEcatProgrammingChangedEvent _eCatProgrammingChangedEvent;

        /// <summary>
        /// All four sources get the same network instance; PdoEvent, via EventBase, subscribes to
        /// it while being constructed.
        /// </summary>
        public EventManager(Network network)
        {
            _deviceEvent = new DeviceEvent(network);
            _pdoEvent = new PdoEvent(network);
            _eCatTagEvent = new ECatTagEvent(network);
            _eCatProgrammingChangedEvent = new EcatProgrammingChangedEvent(network);
        }

        /// <summary>
        /// Subscribing here attaches the handler to the programming-changed source; to unsubscribe,
        /// the same delegate must be passed to remove.
        /// </summary>
        public event EventHandler DevicesAddressingChanged
        {
            add
            {
                _eCatProgrammingChangedEvent.DevicesAddressingChanged += value;
            }

            remove
            {
                _eCatProgrammingChangedEvent.DevicesAddressingChanged -= value;
            }
        }

        public event EventHandler ArAddressesChanged
        {
            add
            {
                _eCatProgrammingChangedEvent.ArAddressesChanged += value;
            }

            remove
            {
                _eCatProgrammingChangedEvent.ArAddressesChanged -= value;
            }
        }

        /// <summary>
        /// Tag change notifications come from the tag source unchanged; this class adds no
        /// filtering.
        /// </summary>
        public event Action<EcatTagInfoEventArgs> OnEcatTagsChanged
        {
            add
            {
                _eCatTagEvent.OnEcatTagsChanged += value;
            }

            remove
            {
                _eCatTagEvent.OnEcatTagsChanged -= value;
            }
        }

        /// <summary>
        /// Both PDO events come from one PdoEvent instance, which raises OnPdoEntriesChanged when
        /// slaves or their PDO mappings change.
        /// </summary>
        public event Action<IEnumerable<PdoEntryChangedArgs>> OnPdoEntryChanged
        {
            add
            {
                _pdoEvent.OnPdoEntryChanged += value;
            }

            remove
            {
                _pdoEvent.OnPdoEntryChanged -= value;
            }
        }

        public event Action<IEnumerable<PdoEntriesChangedArgs>> OnPdoEntriesChanged
        {
            add
            {
                _pdoEvent.OnPdoEntriesChanged += value;
            }

            remove
            {
                _pdoEvent.OnPdoEntriesChanged -= value;
            }
        }

        /// <summary>
        /// Device info changes are routed to the device source alone.
        /// </summary>
        public event Action<IEnumerable<DeviceInfoChangedArgs>> OnDeviceInfoChanged
        {
            add
            {
                _deviceEvent.OnDeviceInfoChanged += value;
            }

            remove
            {
                _deviceEvent.OnDeviceInfoChanged -= value;
            }
        }

        /// <summary>
        /// True while a project is loading sets StopInvoking on the programming-changed source;
        /// false clears it, so callers must reset it after loading.
        /// </summary>
        public void SetLoadingProject(bool isLoadingProject)
        {
            _eCatProgrammingChangedEvent.StopInvoking = isLoadingProject;
        }
    }
}
