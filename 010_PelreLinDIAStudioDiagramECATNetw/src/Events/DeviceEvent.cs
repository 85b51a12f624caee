/*
 * Watches the slave collection of an EtherCAT network and reports device adds, removes and updates
 * to subscribers as batches of DeviceInfoChangedArgs. Each added device has its Information and
 * slot-module list hooked. Two dictionaries map those objects back to the device, so handlers that
 * only get a sender can find it. While the network is scanning, removals are held back: a device
 * removed and added again during the scan is neither unhooked nor reported again. Devices still
 * pending at Scan_End are unhooked and reported as removed in one batch. Register hooks the slave
 * collection; the constructor hooks state changes, and UnRegister unhooks both.
 */
using SolsaVel.Common.Utility;
using PelreLin.DranoVel.EtherCATComponentAdapter;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter.Events
{
    using PelreLin.DIAStudio.Network.EtherCAT;
    using PelreLin.DranoVel.Network.EtherCAT;
    using Network = PelreLin.DranoVel.Network.EtherCAT.Network;

    internal class DeviceEvent : EventBase, IDeviceEvent
    {
        #region Variable

        /// <summary>
        /// Lets the StationAddress handler, which only receives the Information object, find the
        /// device that owns it.
        /// </summary>
        private readonly Dictionary<Information, NodeInfo_ECAT_DeviceBase> _mapInfo2Device;

        /// <summary>
        /// Lets the slot-list handler find the device that owns the sending list. An entry is added
        /// and removed together with the handler subscription.
        /// </summary>
        private readonly Dictionary<ObservableCollectionEx<SlotInfo>, NodeInfo_ECAT_DeviceBase> _mapSlot2Device;

        #endregion

        #region Member Variable

        /// <summary>
        /// The last state reported by the network. It holds the enum's default value until the
        /// first StateChanged event.
        /// </summary>
        private Network.StateType NetworkStatus;
        /// <summary>
        /// Devices removed during a scan. They stay hooked and mapped until Scan_End decides
        /// whether they are really gone.
        /// </summary>
        private readonly List<NodeInfo_ECAT_DeviceBase> _removeCandidate = new List<NodeInfo_ECAT_DeviceBase>();

        #endregion

        #region Events

        /// <summary>
        /// Each call carries one non-empty batch, which is built from one collection change, one
        /// slot change, one address change or one scan end.
        /// </summary>
        public event Action<IEnumerable<DeviceInfoChangedArgs>> OnDeviceInfoChanged;

        #endregion

        #region Constructor

        public DeviceEvent(Network network) : base(network)
        {
            _mapInfo2Device = new Dictionary<Information, NodeInfo_ECAT_DeviceBase>();
            _mapSlot2Device = new Dictionary<ObservableCollectionEx<SlotInfo>, NodeInfo_ECAT_DeviceBase>();
            // Subscribed here rather than in Register, so scan state is tracked as soon as the
            // object exists.
            network.StateChanged += NetworkStateChanged;
        }

        #endregion

        #region Functions

        protected override void Register()
        {
            _network.Slaves.CollectionChanged += Slaves_CollectionChanged;
        }

        protected override void UnRegister()
        {
            _network.Slaves.CollectionChanged -= Slaves_CollectionChanged;
            _network.StateChanged -= NetworkStateChanged;
        }

        #endregion

        #region Handle Events

        private void Slaves_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    var deviceInfoChangedArgs = new List<DeviceInfoChangedArgs>();
                    foreach (var item in e.NewItems.OfType<NodeInfo_ECAT_DeviceBase>())
                    {
                        // Runs only during Scan_Start. If the device is pending removal, it is
                        // taken off the pending list and skipped. Its handlers and map entries
                        // were never removed, so processing it again would subscribe twice and
                        // report a duplicate ADD.
                        if (NetworkStatus == Network.StateType.Scan_Start && _removeCandidate.Remove(item))
                        {
                            continue;
                        }
                        var rightModules = GetRightModules(item);
                        item.Information.PropertyChanged += Information_PropertyChanged;
                        item.Slots.SlotHasModuleList.CollectionChanged += SlotHasModuleList_CollectionChanged;
                        deviceInfoChangedArgs.Add(new DeviceInfoChangedArgs()
                        {
                            DeviceInfoChangedAction = DeviceInfoChangeAction.ADD,
                            DeviceName = item.Information.DeviceName,
                            Id = item.Id,
                            StationAddress = item.Information.StationAddress,
                            RightModules = rightModules,
                            HasSupportedAxis = item.DeviceInfo.ProfileTypeList.Any(x => x.ProfileNo == 402 || x.ChannelInfoList.Any(y => y.ProfileNo == 402)),
                        });
                        // The indexer overwrites an existing entry for the same key instead of
                        // throwing.
                        _mapInfo2Device[item.Information] = item;
                        _mapSlot2Device[item.Slots.SlotHasModuleList] = item;
                    }

                    if (deviceInfoChangedArgs.Any())
                    {
                        OnDeviceInfoChanged?.Invoke(deviceInfoChangedArgs);

                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    // During a scan, removals are only queued. Nothing is unhooked or reported
                    // until Scan_End or a re-add settles the device.
                    if (NetworkStatus == Network.StateType.Scan_Start)
                    {
                        _removeCandidate.AddRange(e.OldItems.OfType<NodeInfo_ECAT_DeviceBase>());
                        break;
                    }

                    var removeArgs = new List<DeviceInfoChangedArgs>();
                    foreach (var item in e.OldItems.OfType<NodeInfo_ECAT_DeviceBase>())
                    {
                        item.Information.PropertyChanged -= Information_PropertyChanged;
                        item.Slots.SlotHasModuleList.CollectionChanged -= SlotHasModuleList_CollectionChanged;
                        _mapInfo2Device.Remove(item.Information);
                        _mapSlot2Device.Remove(item.Slots.SlotHasModuleList);
                        removeArgs.Add(new DeviceInfoChangedArgs()
                        {
                            DeviceInfoChangedAction = DeviceInfoChangeAction.REMOVE,
                            DeviceName = item.Information.DeviceName,
                            Id = item.Id,
                            StationAddress = item.Information.StationAddress,
                        });
                    }

                    if (removeArgs.Any())
                    {
                        OnDeviceInfoChanged?.Invoke(removeArgs);
                    }

                    break;
            }
        }

        private void SlotHasModuleList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Ignores senders that are not slot lists. Only those lists are ever subscribed to
            // this handler.
            if (!(sender is ObservableCollectionEx<SlotInfo> slotInfoList))
            {
                return;
            }
            // The indexer throws if the list is not mapped. The subscription and the map entry are
            // added and removed together, so a subscribed list has an entry.
            var device = _mapSlot2Device[slotInfoList];
            switch (e.Action)
            {
                // Only Add and Remove produce an update; Replace, Move and Reset are ignored. The
                // update recomputes the whole module list instead of describing only the changed
                // slot.
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                    var deviceInfoChangedArgs = new List<DeviceInfoChangedArgs>();
                    var rightModules = GetRightModules(device);
                    deviceInfoChangedArgs.Add(new DeviceInfoChangedArgs()
                    {
                        DeviceInfoChangedAction = DeviceInfoChangeAction.UPDATE,
                        DeviceName = device.Information.DeviceName,
                        Id = device.Id,
                        StationAddress = device.Information.StationAddress,
                        HasSupportedAxis = device.DeviceInfo.ProfileTypeList.Any(x => x.ProfileNo == 402 || x.ChannelInfoList.Any(y => y.ProfileNo == 402)),
                        RightModules = rightModules,
                    });

                    if (deviceInfoChangedArgs.Any())
                    {
                        OnDeviceInfoChanged?.Invoke(deviceInfoChangedArgs);

                    }
                    break;
            }
        }

        private void Information_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to any other property of Information are not reported.
            if (e.PropertyName != nameof(Information.StationAddress))
            {
                return;
            }

            var info = sender as Information;
            var pdoEntryChangedArgsList = new List<PdoEntryChangedArgs>();

            // The sender is always an Information object that was hooked together with its map
            // entry.
            var targetDevice = _mapInfo2Device[info];
            OnDeviceInfoChanged?.Invoke(new List<DeviceInfoChangedArgs>()
            {
                new DeviceInfoChangedArgs()
                {
                    Id = targetDevice.Id,
                    StationAddress = targetDevice.Information.StationAddress,
                    DeviceName = targetDevice.Information.DeviceName,
                    DeviceInfoChangedAction = DeviceInfoChangeAction.UPDATE,
                    HasSupportedAxis = targetDevice.DeviceInfo.ProfileTypeList.Any(x => x.ProfileNo == 402 || x.ChannelInfoList.Any(y => y.ProfileNo == 402)),
                    RightModules = GetRightModules(targetDevice),
                }
            });
        }

        /// <summary>
        /// Builds one ModuleInfo per entry of the slot-module list, in list order. For example, two
        /// filled slots give two entries that carry their slot indexes.
        /// </summary>
        private List<ModuleInfo> GetRightModules(NodeInfo_ECAT_DeviceBase device)
        {
            var modules = new List<ModuleInfo>();
            foreach (var item in device.Slots.SlotHasModuleList)
            {
                // HasSupportedAxis
                // 只要子模組或下層有任何軸系模組即允許顯示
                bool hasSupportedAxis = false;
                // A module without a ProfileType is reported with HasSupportedAxis false.
                if (item.Module.ProfileType != null)
                {
                    hasSupportedAxis = item.Module.ProfileType.ProfileNo == 402 || item.Module.ProfileType.ChannelInfoList.Any(y => y.ProfileNo == 402);
                }

                modules.Add(new ModuleInfo()
                {
                    Id = item.Module.Id,
                    Index = item.Index,
                    Name = item.Module.Name,
                    HasSupportedAxis = hasSupportedAxis,
                });
            }

            return modules;
        }

        private void NetworkStateChanged(Network.StateType stateType)
        {
            // Stored before the switch, so later slave-collection events see the new state.
            NetworkStatus = stateType;
            switch (NetworkStatus)
            {
                case Network.StateType.Normal:
                    // Returning to Normal drops any pending removals without raising an event.
                    _removeCandidate.Clear();
                    break;
                // Candidates still pending at scan end were not added back during the scan. They
                // are unhooked, unmapped and reported as REMOVE in one batch, and then the list is
                // cleared.
                case Network.StateType.Scan_End:
                    var deviceInfoChangedArgs = new List<DeviceInfoChangedArgs>();
                    foreach (var item in _removeCandidate)
                    {
                        item.Information.PropertyChanged -= Information_PropertyChanged;
                        item.Slots.SlotHasModuleList.CollectionChanged -= SlotHasModuleList_CollectionChanged;
                        _mapInfo2Device.Remove(item.Information);
                        _mapSlot2Device.Remove(item.Slots.SlotHasModuleList);
                        deviceInfoChangedArgs.Add(new DeviceInfoChangedArgs()
                        {
                            DeviceInfoChangedAction = DeviceInfoChangeAction.REMOVE,
                            DeviceName = item.Information.DeviceName,
                            Id = item.Id,
                            StationAddress = item.Information.StationAddress,
                        });
                    }

                    if (deviceInfoChangedArgs.Any())
                    {
                        OnDeviceInfoChanged?.Invoke(deviceInfoChangedArgs);
                    }

                    _removeCandidate.Clear();
                    break;
            }
        }

        #endregion
    }
}
