using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.Common.Utility;

namespace SolsaVel.DescriptionFile.Structure.ObledexECAT
{
    /// <summary>
    /// The rules of one master firmware: which slave devices belong to which group, how many of
    /// them and at which addresses, and what happens to devices that no group names.
    /// </summary>
    public sealed class Restriction : IRestriction
    {
        public Restriction(IEnumerable<string> inheritPath, IDictionary<string, IEnumerable<ISlaveDevice>> slaveDevicesGroups, IInfo info,
            INumberRestriction numberRestriction, UndefinedDeviceHandlingMode undefinedDeviceHandlingMode)
        {
            InheritPath = inheritPath;
            SlaveDevicesGroups = slaveDevicesGroups;
            Info = info;
            NumberRestriction = numberRestriction;
            UndefinedDeviceHandlingMode = undefinedDeviceHandlingMode;
            Devices = slaveDevicesGroups.Values.SelectMany(x => x).ToList();
            var lookUp = new Dictionary<EsiVendorAndDevice, ISlaveDevice>();
            foreach (var device in Devices)
            {
                var key = new EsiVendorAndDevice(device.VendorId, device.ProductCode);
                if (!lookUp.ContainsKey(key))
                {
                    lookUp.Add(key, device);
                }
            }
            DeviceLookUpbyVendorIdAndProdId = lookUp;
        }

        /// <summary>
        /// The rules of a master without a rule file: no groups, no count or address limits, the
        /// ESI's own cycle times, and every device allowed.
        /// </summary>
        public static readonly Restriction DEFAULT_RESTRICTION = new Restriction(Enumerable.Empty<string>(),
            new Dictionary<string, IEnumerable<ISlaveDevice>>(), new Info(true), new NumberRestriction(true), UndefinedDeviceHandlingMode.Include);

        public INumberRestriction NumberRestriction { get; }

        public IInfo Info { get; }

        public IDictionary<string, IEnumerable<ISlaveDevice>> SlaveDevicesGroups { get; }

        public IEnumerable<ISlaveDevice> Devices { get; }

        public IEnumerable<string> InheritPath { get; }

        public UndefinedDeviceHandlingMode UndefinedDeviceHandlingMode { get; }

        /// <summary>
        /// Only the devices that the groups name may be used.
        /// </summary>
        public bool IsWhiteListMode => UndefinedDeviceHandlingMode == UndefinedDeviceHandlingMode.Exclude;

        public IReadOnlyDictionary<EsiVendorAndDevice, ISlaveDevice> DeviceLookUpbyVendorIdAndProdId { get; }

        public bool TryGetGroupNameByEsiDevice(IEsiDevice esiDevice, out string groupName)
        {
            groupName = SlaveDevicesGroups.FirstOrDefault(x => x.Value.Any(d => d.VendorId == esiDevice.VendorId && d.ProductCode == esiDevice.ProductCode)).Key;
            return groupName != null;
        }

        public bool TryGetSlaveOverwriteInfoByEsiDevice(IEsiDevice esiDevice, out ISlaveDevice slaveOverwriteInfo)
        {
            return DeviceLookUpbyVendorIdAndProdId.TryGetValue(new EsiVendorAndDevice(esiDevice), out slaveOverwriteInfo);
        }

        /// <summary>
        /// The setting of the nearest revision at or below the device's.
        /// </summary>
        public bool TryGetDeviceCustomizedSettingByEsiDevice(IEsiDevice esiDevice, out IDeviceCustomizedSetting setting)
        {
            setting = null;
            if (!TryGetSlaveOverwriteInfoByEsiDevice(esiDevice, out var slave))
            {
                return false;
            }
            var result = slave.GetSettingOfNearestPreviousRevision(esiDevice.RevisionNo);
            setting = result.ReturnValue;
            return result.Result;
        }

        public MyResult<IEnumerable<uint>> GetAvailableAddrList(IEsiDevice esiDevice, IDevice device, uint minValue, uint maxValue, bool canUsingUndefinedDeviceAddress)
        {
            TryGetGroupNameByEsiDevice(esiDevice, out var groupName);
            var profileNo = device?.ProfileTypeList?.FirstOrDefault()?.ProfileNo ?? (int)ProfileNo.None;
            return NumberRestriction.GetAvailableAddrList(groupName, profileNo, minValue, maxValue, canUsingUndefinedDeviceAddress);
        }

        public bool CheckCountAndAddressRangeByProfileNo(Dictionary<ProfileNo, List<(string name, uint nodeAddress)>> slavesByProfile, bool canUsingUndefinedDeviceAddress, out IEnumerable<string> messages)
        {
            var errors = new List<string>();
            foreach (var profile in slavesByProfile)
            {
                Check(null, (int)profile.Key, profile.Value.Count, profile.Value, canUsingUndefinedDeviceAddress, errors);
            }
            messages = errors;
            return !errors.Any();
        }

        public bool CheckCountAndAddressRangeByGroupName(Dictionary<string, int> slaveCountByGroupName, Dictionary<string, IEnumerable<(string name, uint nodeAddress)>> slaveAddrInfoByGroupName,
            bool canUsingUndefinedDeviceAddress, IEnumerable<(string name, uint nodeAddress)> undefinedDevices, out IEnumerable<string> messages)
        {
            var errors = new List<string>();
            foreach (var group in slaveCountByGroupName)
            {
                slaveAddrInfoByGroupName.TryGetValue(group.Key, out var slaves);
                Check(group.Key, (int)ProfileNo.None, group.Value, slaves ?? Enumerable.Empty<(string name, uint nodeAddress)>(), canUsingUndefinedDeviceAddress, errors);
            }
            if (IsWhiteListMode)
            {
                errors.AddRange(undefinedDevices.Select(x => $"{x.name} is no device of this master's rules."));
            }
            messages = errors;
            return !errors.Any();
        }

        private void Check(string groupName, int profileNo, int count, IEnumerable<(string name, uint nodeAddress)> slaves, bool canUsingUndefinedDeviceAddress, List<string> errors)
        {
            var name = groupName ?? ((ProfileNo)profileNo).ToString();
            if (!NumberRestriction.IsGreaterThanCountMinimum(groupName, profileNo, count, canUsingUndefinedDeviceAddress))
            {
                errors.Add($"{name}: {count} devices are fewer than allowed.");
            }
            if (!NumberRestriction.IsLessThanCountMaximum(groupName, profileNo, count, canUsingUndefinedDeviceAddress))
            {
                errors.Add($"{name}: {count} devices are more than allowed.");
            }
            foreach (var slave in slaves)
            {
                if (!NumberRestriction.IsSlaveAddressInRange(groupName, profileNo, slave.nodeAddress, canUsingUndefinedDeviceAddress))
                {
                    errors.Add($"{slave.name}: address {slave.nodeAddress} is out of the range of {name}.");
                }
            }
        }
    }
}
