/*
 * Keeps an observable list of Device models in step with change events from the EtherCAT adapter's
 * event manager, and looks up position codes for devices and their right-side modules. The
 * constructor subscribes to PDO, device-info and addressing events. Device events add, remove or
 * update entries keyed by Guid, and PDO events are routed to the device with the matching Id. PDO
 * adds and removes and any addressing change set NeedToCompiled. Each successful position-code
 * lookup first recomputes codes by walking the adapter's ordered device stream through one shared
 * IncreaseDispatcher. Dispose unsubscribes, disposes every device and sets the list to null.
 */
using PelreLin.DranoVel.EtherCATComponentAdapter.Model;
using PelreLin.DranoVel.EtherCATComponentAdapter.Utility;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.EtherCATComponentAdapter
{
    public class DeviceInfoManager : IDisposable
    {
        private readonly IEtherCATAdapter _etherCATManager;

        private readonly IEventManager _eventManager;

        private bool disposedValue;

        private ObservableCollection<Device> _deviceList = new ObservableCollection<Device>();
        public ObservableCollection<Device> DeviceList { get => _deviceList; }

        /// <summary>
        /// Shared by every UpdatePositionCode pass, which calls ResetIndex on it before assigning,
        /// so the codes handed out depend on the order of the stream passed to that pass.
        /// </summary>
        private readonly IncreaseDispatcher _increaseDispatcher = new IncreaseDispatcher(0x3000U, 1U);

        /// <summary>
        /// This class only ever sets the flag to true, from PDO add/remove and addressing events;
        /// clearing it is left to callers.
        /// </summary>
        public bool NeedToCompiled { get; set; }

        public DeviceInfoManager(IEtherCATAdapter etherCATManager)
        {
            _etherCATManager = etherCATManager;

            // When the adapter has no event manager, nothing is subscribed, the list changes only
            // through Initial, and Dispose skips unsubscribing.
            _eventManager = etherCATManager.EventManager;
            if (_eventManager != null)
            {
                _eventManager.OnPdoEntryChanged += PdoChange;
                _eventManager.OnDeviceInfoChanged += DeviceInfoChanged;
                _eventManager.ArAddressesChanged += EtherCATArAddressesChanged;
                _eventManager.DevicesAddressingChanged += EtherCATArAddressesChanged;
            }
        }


        /// <summary>
        /// PDO events whose Id matches no device in the list are dropped without error; the same
        /// holds for RemovePdo and RenamePdo.
        /// </summary>
        private void AddPdo(PdoEntryChangedArgs args)
        {
            if (HasSameDevice(args.Id, out Device device))
            {
                device.AddPdo(new PdoModel(args));
            }
        }

        private void RemovePdo(PdoEntryChangedArgs args)
        {
            if (HasSameDevice(args.Id, out Device device))
            {
                device.RemovePdo(args);
            }
        }

        private void RenamePdo(PdoEntryChangedArgs args)
        {
            if (HasSameDevice(args.Id, out Device device))
            {
                device.RenamePdo(args);
            }

        }

        /// <summary>
        /// The station address is always updated, but a null RightModules leaves the existing
        /// module list as it is rather than clearing it.
        /// </summary>
        private void UpdateDeviceInfo(DeviceInfoChangedArgs args)
        {
            if (HasSameDevice(args.Id, out Device device))
            {
                device.UpdateStationNum(args.StationAddress);
                if (args.RightModules != null)
                {
                    device.UpdateModuleList(args.RightModules);
                }
            }
        }

        /// <summary>
        /// An ADD for an Id already in the list keeps the existing Device and discards the new
        /// arguments.
        /// </summary>
        private void AddDevice(DeviceInfoChangedArgs args)
        {
            if (!HasSameDevice(args.Id, out _))
            {
                _deviceList.Add(new Device(args));
            }
        }

        /// <summary>
        /// The device leaves the observable collection before it is disposed, so the list never
        /// holds a disposed device.
        /// </summary>
        private void RemoveDevice(Guid id)
        {
            if (HasSameDevice(id, out Device device))
            {
                _deviceList.Remove(device);
                device.Dispose();
            }
        }

        /// <summary>
        /// A linear scan that returns the first device with the given Id, or null with false when
        /// there is none.
        /// </summary>
        private bool HasSameDevice(Guid id, out Device device)
        {
            device = _deviceList.FirstOrDefault(pdo => pdo.Id == id);

            return device != null;
        }

        /// <summary>
        /// Adds a Device built with no arguments, without any duplicate check.
        /// </summary>
        public void Initial()
        {
            DeviceList.Add(new Device());
        }

        /// <summary>
        /// Plain devices are matched on their own Variable first; otherwise the device's
        /// RightModules are searched, and the first match in list order wins. An empty string comes
        /// back when nothing matches, and position codes are recomputed only when a match is found.
        /// </summary>
        public string GetPositionCode(string var)
        {
            var positionCode = string.Empty;
            foreach (var device in _deviceList)
            {
                if (device.Variable == var)
                {
                    UpdatePositionCode(_etherCATManager.GetDeivceStreamInOrder());
                    positionCode = _deviceList.First(x => x.Variable == var).PositionCode.ToString();
                    break;
                }

                else if (device.RightModules.Any(module => module.Variable == var))
                {
                    UpdatePositionCode(_etherCATManager.GetDeivceStreamInOrder());
                    positionCode = device.RightModules.First(x => x.Variable == var).PositionCode.ToString();
                    break;
                }
            }

            return positionCode;
        }

        public string GetPositionCode(Guid curId)
        {
            var positionCode = string.Empty;

            if (_deviceList.Any(x => x.Id == curId))
            {
                UpdatePositionCode(_etherCATManager.GetDeivceStreamInOrder());
                positionCode = _deviceList.First(x => x.Id == curId).PositionCode.ToString();
            }

            return positionCode;
        }

        /// <summary>
        /// Example: for a stream ordered B, X, A, where X is not in the list, B gets its code first
        /// and A second, while X gets no AssignPositionCode call. Listed devices missing from the
        /// stream are not touched and keep their earlier codes.
        /// </summary>
        public void UpdatePositionCode(IEnumerable<DeviceInfo> deviceInfos)
        {
            _increaseDispatcher.ResetIndex();

            foreach (var device in deviceInfos)
            {
                if (_deviceList.Any(x => x.Id == device.Id))
                {
                    _deviceList.First(x => x.Id == device.Id).AssignPositionCode(_increaseDispatcher);
                }
            }
        }

        private void EtherCATArAddressesChanged(object sender, EventArgs e)
        {
            NeedToCompiled = true;
        }

        /// <summary>
        /// A rename updates the PDO but does not set NeedToCompiled; change types other than these
        /// three are ignored.
        /// </summary>
        private void PdoChange(IEnumerable<PdoEntryChangedArgs> pdoItems)
        {
            foreach (var item in pdoItems)
            {
                switch (item.PdoEntryChangedType)
                {
                    case PdoEntryChangedType.Add:
                        AddPdo(item);
                        NeedToCompiled = true;
                        break;
                    case PdoEntryChangedType.Remove:
                        RemovePdo(item);
                        NeedToCompiled = true;
                        break;
                    case PdoEntryChangedType.Rename:
                        RenamePdo(item);
                        break;
                }
            }
        }

        /// <summary>
        /// Items are applied in the order given, so an ADD followed by a REMOVE for the same Id in
        /// one batch leaves no device behind.
        /// </summary>
        private void DeviceInfoChanged(IEnumerable<DeviceInfoChangedArgs> deviceInfos)
        {
            foreach (var item in deviceInfos)
            {
                switch (item.DeviceInfoChangedAction)
                {
                    case DeviceInfoChangeAction.ADD:
                        AddDevice(item);
                        break;
                    case DeviceInfoChangeAction.REMOVE:
                        RemoveDevice(item.Id);
                        break;
                    case DeviceInfoChangeAction.UPDATE:
                        UpdateDeviceInfo(item);
                        break;
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing && _eventManager != null)
                {
                    _eventManager.OnPdoEntryChanged -= PdoChange;
                    _eventManager.OnDeviceInfoChanged -= DeviceInfoChanged;
                    _eventManager.ArAddressesChanged -= EtherCATArAddressesChanged;
                    _eventManager.DevicesAddressingChanged -= EtherCATArAddressesChanged;
                }

                // Devices are disposed even when called with disposing false. After this,
                // DeviceList returns null.
                foreach (var device in _deviceList)
                {
                    device.Dispose();
                }
                _deviceList = null;

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
