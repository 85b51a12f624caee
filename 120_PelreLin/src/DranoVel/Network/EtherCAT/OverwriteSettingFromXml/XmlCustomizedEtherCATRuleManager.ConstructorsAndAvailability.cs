/*
 * Applies customization rules, looked up by master product code and firmware version, to an
 * EtherCAT network: which slaves are allowed, which sync cycle times are valid, how many devices
 * each group may hold, which station address and ID ranges they may use, and which init commands
 * replace the ESI defaults. A constructor resolves one IRestriction, and every other member reads
 * it through the Restriction property, while the network is held only weakly. Compile checks the
 * whole network and reports pass or fail through its out flag. GetAvailableCount and
 * GetDeviceIdAvailableRangeByEsiDevice answer per-device questions, using GroupSlaveByGroupName to
 * sort slaves into groups and an unknown set. InitCmds_Reset rebuilds device init commands from
 * the matching revision's setting and then calls ModuleInitCmds_Reset for each occupied slot.
 */
namespace PelreLin.DranoVel.Network.EtherCAT.OverwriteSettingFromXml
{
    using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
    using SolsaVel.Common.Interface.DescriptionFile.ESI;
    using SolsaVel.Common.Utility;
    using PelreLin.DranoVel.Network.EtherCAT.InitCommand;
    using PelreLin.DranoVel.Network.EtherCAT.ObjectDictionary;
    using MoreLinq;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    public partial class XmlCustomizedEtherCATRuleManager : PropertyObservable, ICustomizedEtherCATRuleManager, INotifyPropertyChanged
    {
        private const int BYTE_SZIE_IN_BITS = 8;
        private const string UNDEFINED_GROUP_NAME = "-";
        private static readonly string UNKNOWN_GROUP = "Unknown";
        private static readonly IRestriction DEFAULT_RESTRICTION; // built by the static constructor (XmlCustomizedEtherCATRuleManager.DefaultsAndInitCmdReset.cs)
        private static readonly IRestriction ALL_ALLOW_RESTRICTION;

        /// <summary>
        /// Supplies the firmware version on demand. The network constructor reads it from the
        /// network on each call, while the explicit constructor captures a fixed value.
        /// </summary>
        private readonly Func<string> _getFWVer;
        private readonly Func<string> _getProdCode;
        private readonly bool _forceFreeRun;
        /// <summary>
        /// Held weakly so the manager does not keep the network alive. Compile and
        /// GetCurrentRestriction fail with "Network not exist." when the lookup returns null.
        /// </summary>
        private readonly WeakReference<Network> _weakNetwork;
        private string _prodCodeString;
        private uint _prodCode;
        /// <summary>
        /// When true, slaves whose station address falls in the range for devices outside any
        /// defined group keep their ESI init commands and may use that range's IDs. That range's
        /// Max is also added to each group limit in GetAvailableCount.
        /// </summary>
        private bool _canUsingUndefinedDeviceAddress = true;

        /// <summary>
        /// Subscribes to master module changes and then loads the restriction for the master's
        /// current product code and firmware version. On a failed lookup,
        /// behaveAsNormalNetworkWhenLoadFail chooses between the all-allow restriction and the
        /// default one.
        /// </summary>
        public XmlCustomizedEtherCATRuleManager(Network network, bool behaveAsNormalNetworkWhenLoadFail)
        {
            _weakNetwork = new WeakReference<Network>(network);
            _prodCodeString = network.MasterNode.ReferenceModule.ProdCode;
            network.MasterNode.OnMasterModuleChanged += new EventHandler(MasterNode_OnMasterModuleChanged);
            _getFWVer = new Func<string>(GetFWVerFromNetwork);
            _getProdCode = new Func<string>(GetProdCodeFromNetwork);
            var r = SolsaVel.DescriptionFile.Manager.ObledexEtherCATReader.GetRestrictionByProdCodeAndFWVer(network.MasterNode.ReferenceModule.ProdCode, network.MasterNode.ReferenceModule.FWVer);
            if (!r.Result)
            {
                if (behaveAsNormalNetworkWhenLoadFail)
                {
                    Restriction = ALL_ALLOW_RESTRICTION;
                }
                else
                {
                    Restriction = DEFAULT_RESTRICTION;
                }
            }
            else
            {
                Restriction = r.ReturnValue;
            }
        }

        /// <summary>
        /// Fixes the version and product code to the given values instead of reading them from the
        /// network. A failed lookup always falls back to the default restriction.
        /// </summary>
        public XmlCustomizedEtherCATRuleManager(Network network, string fwVer, string masterProdCode, bool forceFreeRun)
        {
            _weakNetwork = new WeakReference<Network>(network);
            _prodCodeString = network.MasterNode.ReferenceModule.ProdCode;
            network.MasterNode.OnMasterModuleChanged += new EventHandler(MasterNode_OnMasterModuleChanged);
            _getFWVer = () => fwVer;
            _getProdCode = () => masterProdCode;
            _forceFreeRun = forceFreeRun;
            var r = SolsaVel.DescriptionFile.Manager.ObledexEtherCATReader.GetRestrictionByProdCodeAndFWVer(masterProdCode, fwVer);
            if (!r.Result)
            {
                Restriction = DEFAULT_RESTRICTION;
            }
            else
            {
                Restriction = r.ReturnValue;
            }
        }

        /// <summary>
        /// Reports whether the restriction's own cycle time list replaces the ESI one. It requires
        /// Restriction.Info to implement IEsiDeviceOverwritable, since the cast throws otherwise.
        /// </summary>
        public bool IsOverwriteCycleTimeList => !((IEsiDeviceOverwritable)Restriction.Info).UseOriginalSettingOfEsi;

        public virtual IEnumerable<uint> CycleTimes => Restriction.Info.CycleTimes;

        public virtual IRestriction Restriction { get; private set; }

        public virtual string FWVer => _getFWVer();

        public virtual string ProdCode => _getProdCode();

        public MyResult<IDeviceCustomizedSetting> GetDeviceCustomizedSettingByEsiDevice(IEsiDevice esiDevice)
        {
            if (!Restriction.TryGetSlaveOverwriteInfoByEsiDevice(esiDevice, out var overwriteDevice))
            {
                return MyResult<IDeviceCustomizedSetting>.Failure("Setting not exist.");
            }
            // Picks the setting of the highest revision not above the device's revision, so one
            // entry can cover later revisions.
            return overwriteDevice.GetSettingOfNearestPreviousRevision(esiDevice.RevisionNo);
        }

        /// <summary>
        /// The returned MyResult fails only when the network is gone. The actual verdict is the out
        /// result, and messages collects one line per violation.
        /// </summary>
        public MyResult Compile(out List<string> messages, out bool result)
        {
            result = false;
            messages = new List<string>();
            var network = GetWeakNetwork();
            if (network == null)
            {
                string message1 = "Network not exist.";
                SolsaVel.Common.Logger.Log.Error(message1);
                return MyResult.Failure(message1);
            }
            var restriction = Restriction;
            result = true;
            // In white-list mode every slave must have an overwrite entry. An exception while
            // checking one slave skips that slave and does not change result.
            if (restriction.IsWhiteListMode)
            {
                foreach (var slave in network.Slaves)
                {
                    try
                    {
                        if (!restriction.TryGetSlaveOverwriteInfoByEsiDevice(slave.DeviceInfo.EsiDevice, out _))
                        {
                            result = false;
                            messages.Add(string.Format(UIFramework.UIFrameworkManager.LanguageManager.GetString("ECAT_SLAVE_NOT_IN_ALLOW_LIST"), slave.Information.Name));
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // The non-short-circuit & makes the count and address check run, and add its messages,
            // even when result is already false.
            result = CheckCountAndAddressRange(messages, network, restriction) & result;

            if (network.MasterNode.SyncCycleTime == 0)
            {
                result = false;
                messages.Add("Sync Cycle Time should not be 0.");
            }
            else if (restriction.Info.CycleTimes.Any() && !restriction.Info.CycleTimes.Contains(network.MasterNode.SyncCycleTime))
            {
                result = false;
                messages.Add($"Sync Cycle Time should not be {network.MasterNode.SyncCycleTime}");
            }

            if (!CheckDevicesOverwritingConsistency(messages, network, restriction))
            {
                result = false;
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Queries the reader again with the current ProdCode and FWVer instead of returning the
        /// cached Restriction.
        /// </summary>
        public virtual MyResult<IRestriction> GetCurrentRestriction()
        {
            if (GetWeakNetwork() == null)
            {
                string message1 = "Network not exist.";
                SolsaVel.Common.Logger.Log.Error(message1);
                return MyResult<IRestriction>.Failure(message1);
            };
            return SolsaVel.DescriptionFile.Manager.ObledexEtherCATReader.GetRestrictionByProdCodeAndFWVer(ProdCode, FWVer);
        }

        /// <summary>
        /// ESI device info from the ESI reader is required for the restriction to compute
        /// addresses. When it is missing, the reader's error is logged and returned.
        /// </summary>
        public MyResult<IEnumerable<uint>> GetAvailableAddrList(IEsiDevice esiDevice, uint minValue, uint maxValue)
        {
            var overwrite = Restriction;
            var deviceResult = SolsaVel.DescriptionFile.Manager.EsiReader.GetEsiDeviceInfoByEsiDevice(esiDevice);
            if (!deviceResult.Result)
            {
                SolsaVel.Common.Logger.Log.Error(deviceResult.ErrorMessage);
                return MyResult<IEnumerable<uint>>.Failure(deviceResult.ErrorMessage);
            }

            return overwrite.GetAvailableAddrList(esiDevice, deviceResult.ReturnValue, minValue, maxValue, _canUsingUndefinedDeviceAddress);
        }

        /// <summary>
        /// Matches only vendor ID and product code, so every revision of a listed product counts as
        /// customized.
        /// </summary>
        public bool IsDeviceInCustomizedSetting(IEsiDevice esiDevice) => Restriction.SlaveDevicesGroups.Any(x => x.Value.Any(device => device.VendorId == esiDevice.VendorId && device.ProductCode == esiDevice.ProductCode));

        /// <summary>
        /// Builds the ID intervals a device may use. Intervals for undefined-group devices come
        /// first when allowed, followed by those of the device's group. If no per-group ranges
        /// exist, or the device is in no group outside white-list mode, only the first part is
        /// returned.
        /// </summary>
        public virtual MyResult<IEnumerable<RangeUtility.Section>> GetDeviceIdAvailableRangeByEsiDevice(IEsiDevice esiDevice)
        {
            var restriction = Restriction;
            var result = new List<RangeUtility.Section>();
            if (_canUsingUndefinedDeviceAddress)
            {
                result.AddRange(restriction.NumberRestriction.NumberRestrictionForDeviceNotInDefinedGroup.IdIntevals);
            }

            if (!restriction.NumberRestriction.NumberRestrictionsGroupByDeviceGroupName.Any())
            {
                return MyResult<IEnumerable<RangeUtility.Section>>.OK(result);
            }

            var kvps = restriction.SlaveDevicesGroups.Where(x => x.Value.Any(device => device.VendorId == esiDevice.VendorId && device.ProductCode == esiDevice.ProductCode));
            if (!kvps.Any())
            {
                string msg = $"VendorId:{esiDevice.VendorId}, " +
                    $"ProductCode:{esiDevice.ProductCode} not in support list.";

                if (Restriction.IsWhiteListMode)
                {
                    return MyResult<IEnumerable<RangeUtility.Section>>.Failure(msg);
                }
                else
                {
                    return MyResult<IEnumerable<RangeUtility.Section>>.OK(result);
                }
            }

            // If the device appears in several groups, only the first matching group's intervals
            // are used.
            string key = kvps.First().Key;
            // A device group without a matching range entry is logged and reported as a failure.
            if (!restriction.NumberRestriction.NumberRestrictionsGroupByDeviceGroupName.ContainsKey(key))
            {
                string bug1 = $"Range group should have {key} group.";
                SolsaVel.Common.Logger.Log.Error(bug1);
                return MyResult<IEnumerable<RangeUtility.Section>>.Failure(bug1);
            }

            result.AddRange(restriction.NumberRestriction.NumberRestrictionsGroupByDeviceGroupName[key].IdIntevals);

            return MyResult<IEnumerable<RangeUtility.Section>>.OK(result);
        }

        /// <summary>
        /// Device-level commands are rebuilt only when a customized setting applies to this device.
        /// Module commands are then reset slot by slot.
        /// </summary>
        public void InitCmds_Reset(NodeInfo_ECAT_DeviceBase device)
        {
            var r = GetSlaveDeviceOverwriteSetting(device);
            if (!r.Result) return;

            if (r.ReturnValue.UseOriginalSettingOfEsi) return;
            // A device addressed inside the undefined-group range keeps its ESI init commands.
            if ((_canUsingUndefinedDeviceAddress) &&
                Restriction.NumberRestriction.NumberRestrictionForDeviceNotInDefinedGroup.IsSlaveAddressInRange(device.Information.StationAddress))
            {
                return;
            }

            IEsiDevice info = device.DeviceInfo.EsiDevice;
            var revisionResult = r.ReturnValue.GetSettingOfNearestPreviousRevision(info.RevisionNo);
            if (!revisionResult) return;

            IDeviceCustomizedSetting restrictionDevice = revisionResult.ReturnValue;
            // Returning here also skips the module reset loop below, so module commands stay
            // unchanged as well.
            if (restrictionDevice.OverwriteInitCmds.UseOriginalSettingOfEsi) return;
            var overwrite = restrictionDevice.OverwriteInitCmds;

            var allMods = device.ObjectDictionary.All();
            if (!restrictionDevice.OverwriteInitCmds.UseOriginalSettingOfEsi)
            {
                //remove device init cmds
                foreach (var initCmd in device.InitCommandBehavior.InitCommands.Where(x => !x.DependingSlot.HasValue).ToList())
                {
                    device.InitCommandBehavior.RemoveInitCommand(initCmd);
                }
                //init device init cmds
                ResetDeviceCommand(device, overwrite, allMods);
            }

            //init module init cmds
            foreach (var slotInfo in device.Slots.SlotInfoList)
            {
                if (slotInfo.Module != null)
                {
                    ModuleInitCmds_Reset(device, slotInfo);
                }
            }
        }

        /// <summary>
        /// Unlike InitCmds_Reset, this checks the address range before the overwrite setting and
        /// does not look at OverwriteInitCmds.UseOriginalSettingOfEsi.
        /// </summary>
        public void ModuleInitCmds_Reset(NodeInfo_ECAT_DeviceBase device, SlotInfo slotInfo)
        {
            if ((_canUsingUndefinedDeviceAddress) && Restriction.NumberRestriction.NumberRestrictionForDeviceNotInDefinedGroup.IsSlaveAddressInRange(device.Information.StationAddress))
            {
                return;
            }

            var r = GetSlaveDeviceOverwriteSetting(device);
            if (!r.Result) return;
            if (r.ReturnValue.UseOriginalSettingOfEsi) return;

            IEsiDevice info = device.DeviceInfo.EsiDevice;
            var revisionResult = r.ReturnValue.GetSettingOfNearestPreviousRevision(info.RevisionNo);
            if (!revisionResult)
            {
                return;
            }

            IDeviceCustomizedSetting restrictionDevice = revisionResult.ReturnValue;

            var allMods = device.ObjectDictionary.All();

            //remove module init cmds
            foreach (var initCmd in device.InitCommandBehavior.InitCommands.Where(x => x.DependingSlot == slotInfo.Index).ToList())
            {
                device.InitCommandBehavior.RemoveInitCommand(initCmd);
            }

            var modOverwrite = restrictionDevice.ModuleSettings.FirstOrDefault(x => x.ModuleIdent == slotInfo.Module.Ident);
            if (modOverwrite == null) return;
            //init module init cmds
            ResetModuleInitCommand(device, modOverwrite.OverwriteInitCmds, allMods, slotInfo.Index, device.Slots, slotInfo);
        }

        /// <summary>
        /// Returns how many more devices of this kind fit. It checks the overall device limit, the
        /// restriction's total Max, and then either the undefined-group limit or the chain of group
        /// limits. Example: maxDeviceCount 64, 10 slaves, Max 20, and a device with 2 sub-devices
        /// (3 to add): 20 ≥ 13 passes, and count = min(20 − 10, 54) = 10.
        /// </summary>
        public MyResult<uint> GetAvailableCount(IDevice deviceInfo, IEnumerable<NodeInfo_ECAT_DeviceBase> slaves, int maxDeviceCount)
        {
            var rule = Restriction;
            // The device itself plus each of its sub-devices must fit within every limit checked
            // below.
            var numOfSubDeviceToBeAdded = 1 + deviceInfo.SubDeviceList.Count();
            // Holds the number of slaves already present, not the remaining capacity.
            var availableCount = (uint)slaves.Count();
            if (maxDeviceCount <= availableCount)
            {
                return MyResult<uint>.Failure(string.Format(SolsaVel.Language.Message_EtherCAT.ErrorSlavesCountExceedsLimit, maxDeviceCount));
            }

            uint count = (uint)(maxDeviceCount - availableCount);
            if (rule.NumberRestriction.NoRestriction)
            {
                return MyResult<uint>.OK(count);
            }

            if (rule.NumberRestriction.Max >= 0)
            {
                if (rule.NumberRestriction.Max < availableCount + numOfSubDeviceToBeAdded)
                {
                    return MyResult<uint>.Failure(string.Format(SolsaVel.Language.Message_EtherCAT.ErrorSlavesCountExceedsLimit, rule.NumberRestriction.Max));
                }
                count = (uint)Math.Min(rule.NumberRestriction.Max - availableCount, count);
            }

            // A device without a group is counted against the undefined-group limit, because
            // "Unknown" is not expected to be a key in the group dictionary.
            if (!TryGetGroupNameByEsiDevice(deviceInfo.EsiDevice, out string targetGroupName))
            {
                targetGroupName = "Unknown";
            }

            GroupSlaveByGroupName(slaves, out Dictionary<string, IEnumerable<NodeInfo_ECAT_DeviceBase>> groupedslavesDictionary, out IEnumerable<NodeInfo_ECAT_DeviceBase> unknownSlaves);
            IGroupNumberRestriction numberRestrictionForDeviceNotInDefinedGroup;
            if (!rule.NumberRestriction.NumberRestrictionsGroupByDeviceGroupName.ContainsKey(targetGroupName))
            {
                numberRestrictionForDeviceNotInDefinedGroup = rule.NumberRestriction.NumberRestrictionForDeviceNotInDefinedGroup;
                // NoConstraint, a negative Max and a Max of 0 all leave count unchanged. Only a
                // positive Max limits it.
                if (numberRestrictionForDeviceNotInDefinedGroup.NoConstraint)
                {
                    return MyResult<uint>.OK(count);
                }
                else if (numberRestrictionForDeviceNotInDefinedGroup.Max < 0)
                {
                    return MyResult<uint>.OK(count);
                }

                var currentGroupCount = unknownSlaves.Count();
                if (numberRestrictionForDeviceNotInDefinedGroup.Max > 0)
                {
                    // Example: Max 5, 3 unknown slaves and 1 device to add: 5 ≥ 4 passes, and
                    // count = min(5 − 3, count) = 2 at most.
                    if (numberRestrictionForDeviceNotInDefinedGroup.Max >= currentGroupCount + numOfSubDeviceToBeAdded)
                    {
                        count = (uint)Math.Min(numberRestrictionForDeviceNotInDefinedGroup.Max - currentGroupCount, count);
                        return MyResult<uint>.OK(count);
                    }
                    return MyResult<uint>.Failure(string.Format(SolsaVel.Language.Message_EtherCAT.ErrorSlavesCountExceedsLimit, numberRestrictionForDeviceNotInDefinedGroup.Max));
                }
                else
                {
                    return MyResult<uint>.OK(count);
                }
            }

            int restrictionOfUndefinedSlave = 0;
            // An unconstrained undefined range returns at once and skips every group limit.
            // Otherwise its Max is added to each group's Max below.
            if (_canUsingUndefinedDeviceAddress)
            {
                var undefined = rule.NumberRestriction.NumberRestrictionForDeviceNotInDefinedGroup;
                if (undefined.NoConstraint)
                {
                    return MyResult<uint>.OK(count);
                }
                else if (undefined.Max < 0)
                {
                    return MyResult<uint>.OK(count);
                }

                restrictionOfUndefinedSlave = undefined.Max;
            }

            // Profile number 0 is passed, so the restriction is found by group name.
            var restriction = rule.NumberRestriction.GetGroupNumberRestrictionByProfileNoOrDeviceGroupName(targetGroupName, 0);
            // Counts the slaves in each group of the top restriction, excluding slaves in the
            // unknown set. Groups that appear only in sub-restrictions add nothing to the sums
            // below.
            var devicesOfGroup = restriction.DeviceGroups.ToDictionary(x => x, x => 0);

            foreach (var group in restriction.DeviceGroups)
            {
                if (groupedslavesDictionary.TryGetValue(group, out var devices))
                {
                    devicesOfGroup[group] = devices.Except(unknownSlaves).Count();
                }
            }

            // Walks from the group restriction down through sub-restrictions keyed by the target
            // group name, tightening count at each level that has a Max.
            while (restriction != null)
            {
                int sum = 0;
                foreach (var deviceGroup in restriction.DeviceGroups)
                {
                    if (devicesOfGroup.TryGetValue(deviceGroup, out var c))
                    {
                        sum += c;
                    }
                }

                if (!restriction.NoConstraint && restriction.Max >= 0)
                {
                    // Example: undefined Max 4 and group Max 8 give 12. With sum 5, 2 unknown
                    // slaves and 1 device to add, 12 ≥ 8 passes, and count = min(12 − 5 − 2,
                    // count) = 5 at most.
                    var restrictMax = restrictionOfUndefinedSlave + restriction.Max;
                    if (restrictionOfUndefinedSlave > 0)
                    {
                        if (restrictMax < sum + numOfSubDeviceToBeAdded + unknownSlaves.Count())
                        {
                            string message = string.Format(SolsaVel.Language.Message_EtherCAT.ErrorSlavesCountExceedsLimit, restrictMax) +
                                $"({restriction.Description})";
                            return MyResult<uint>.Failure(message);
                        }
                    }
                    else
                    {
                        if (restrictMax < sum + numOfSubDeviceToBeAdded + unknownSlaves.Count())
                        {
                            string message = string.Format(SolsaVel.Language.Message_EtherCAT.ErrorSlavesCountExceedsLimit, restrictMax) +
                                $"({restriction.Description})";
                            return MyResult<uint>.Failure(message);
                        }
                    }
                    count = (uint)Math.Min(restrictMax - sum - unknownSlaves.Count(), count);
                }

                // The walk ends at the first level with no sub-restriction for the target group.
                if (!restriction.SubNumberRestrictionByDeviceGroup.TryGetValue(targetGroupName, out var sub))
                {
                    return MyResult<uint>.OK(count);
                }
                restriction = sub;
            }
            return MyResult<uint>.OK(count);
        }

        /// <summary>
        /// A slave without a group goes only into unknownDevices. A slave in a group goes into that
        /// group's list and may also be added to unknownDevices, which is why GetAvailableCount
        /// subtracts that set.
        /// </summary>
        public void GroupSlaveByGroupName
                                (IEnumerable<NodeInfo_ECAT_DeviceBase> slaves,
                                out Dictionary<string, IEnumerable<NodeInfo_ECAT_DeviceBase>> devicesByGroupName,
                                out IEnumerable<NodeInfo_ECAT_DeviceBase> unknownDevices)
        {
            var dictionary = new Dictionary<string, List<NodeInfo_ECAT_DeviceBase>>();
            var unknown = new List<NodeInfo_ECAT_DeviceBase>();
            foreach (var slave in slaves)
            {
                var esiDevice = slave.DeviceInfo.EsiDevice;

                if (TryGetGroupNameByEsiDevice(esiDevice, out var groupName))
                {
                    if (dictionary.ContainsKey(groupName))
                    {
                        dictionary[groupName].Add(slave);
                        // Only the second and later slaves of a group are checked here. The first
                        // slave of each group is never added to unknown by this branch.
                        var numberRestrictionWithProfileNo = GetNumberRestrictionOfDeviceByEsiInfo(slave.DeviceInfo.EsiDevice, out var isProfileNoFalg);
                        // The slave also counts as unknown when its restriction is keyed by
                        // profile number, when the lookup fails, or when its station address is
                        // outside the allowed range.
                        if (isProfileNoFalg || !numberRestrictionWithProfileNo ||
                            !numberRestrictionWithProfileNo.ReturnValue.IsSlaveAddressInRange(slave.Information.StationAddress))
                        {
                            unknown.Add(slave);
                        }
                    }
                    else
                    {
                        dictionary.Add(groupName, new List<NodeInfo_ECAT_DeviceBase> { slave });
                    }

                }
                else
                {
                    unknown.Add(slave);
                }
            }

            unknownDevices = unknown;
            // Converts the lists to IEnumerable values for the out parameter.
            devicesByGroupName = dictionary.ToDictionary(x => x.Key, x => x.Value.AsEnumerable());
        }
    }
}
