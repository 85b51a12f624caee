/*
 * Helpers for the EtherCAT network part of this class. They pick free station addresses and build
 * device nodes from ESI data, and they keep the base Nodes list in step with changes to the slave
 * collection. They also cache the IO mapping tag map and raise EcatTagsChanged when it differs,
 * and turn a hot-connect group from fixed to non-fixed mode while keeping a list of non-fixed
 * masters sorted by station address. A few static helpers report missing ESI files and read or
 * write byte or text cache files.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MoreLinq;

using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.IO;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Network.EtherCAT.OverwriteSettingFromXml;
using SolsaVel.Language;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Communication.EtherCAT;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.EtherCAT
{
    public partial class Network : SolsaVel.Network.Structure.NetworkBase
    {
        /// <summary>
        /// Read-only wrapper over four default cycle time values, so callers cannot change the
        /// shared static list.
        /// </summary>
        protected static readonly ReadOnlyCollection<uint> DEFAULT_CYCLE_TIMES = new ReadOnlyCollection<uint>(new uint[] { 500, 1000, 2000, 3000 });

        /// <summary>
        /// Lists addresses 1..MAX_DEVICES not used by any slave, starting just above the highest
        /// used address and wrapping around. With slaves at 3 and 5 and MAX_DEVICES of 6,
        /// preferredStart is 6 and the result is 6, 1, 2, 4.
        /// </summary>
        protected virtual MyResult<List<uint>> GetAvailableAddrList(IDevice esiInfo = null)
        {
            // With no slaves the split point stays at 1001, so addresses from 1001 upward come
            // first and lower ones follow.
            var preferredStart = 1001;
            var allCoeAddrList = Enumerable.ToList(Enumerable.Select(Enumerable.Range(1, MAX_DEVICES), x => (uint)x));
            if (Enumerable.Any(Slaves))
            {
                // One above the highest address in use, so new devices tend to follow the last
                // one.
                preferredStart = (int)Enumerable.Max(Slaves, x => x.Information.StationAddress) + 1;
            }
            // Addresses at or above the split point come first, then the lower ones are appended,
            // giving the wrapped order.
            var availableAddr = Enumerable.ToList(Enumerable.Where(allCoeAddrList, x => x >= preferredStart));
            availableAddr.AddRange(Enumerable.Where(allCoeAddrList, x => x < preferredStart));
            IEnumerable<uint> alreadyUsedAddrList = Enumerable.Select(Slaves, x => (uint)x.Information.StationAddress);
            // Drops every address already held by a slave while keeping the wrapped order.
            availableAddr = Enumerable.ToList(Enumerable.Except(availableAddr, alreadyUsedAddrList));
            if (!Enumerable.Any(availableAddr))
            {
                // Every address in the range is taken; the message reports the size of the range.
                return MyResult<List<uint>>.Failure(string.Format(Message_EtherCAT.ErrorSlavesCountExceedsLimit, allCoeAddrList.Count));
            }
            return MyResult<List<uint>>.OK(availableAddr);
        }

        /// <summary>
        /// Asks whether to insert only count devices after the limit is hit, joining the limit
        /// error and the question in one prompt.
        /// </summary>
        protected virtual MyDialogResult AskToContinueInsertDevice(int count, IDevice deviceInfo)
        {
            // Without a message box service, such as in a non-interactive run, the answer is Yes
            // so insertion goes on.
            if (MessageBoxService == null)
            {
                return MyDialogResult.Yes;
            }
            var message = string.Format(Message_EtherCAT.ErrorSlavesCountExceedsLimit, MAX_DEVICES);
            message += Environment.NewLine;
            message += string.Format(Message_EtherCAT.AskToInsertLess, (object)count);
            return MessageBoxService.ShowDialog(message, SolsaVel.Language.Common.Confirm, MyMessageBoxButtons.YesNo, MyMessageBoxIcon.Question, MyMessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Create a node object without insert to Nodes
        /// </summary>
        protected MyResult<NodeInfo_ECAT_Device> CreateDevice(int deviceId)
        {
            // Fails before any address work when no ESI file is known for this device id.
            if (!DiaReader.HasEsi(deviceId))
            {
                return MyResult<NodeInfo_ECAT_Device>.Failure(Message_EtherCAT.ErrorCannotFindCorrespondingEsiFile);
            }

            // Calculate device ID 
            var availableAddrListResult = GetAvailableAddrList(DiaReader.GetEsiDeviceInfo(deviceId));
            if (!availableAddrListResult.Result)
            {
                return MyResult<NodeInfo_ECAT_Device>.Failure(availableAddrListResult.ErrorMessage);
            }
            // The list may be longer than needed; only the first 1 + sub device count entries are
            // used below.
            var availableAddrList = availableAddrListResult.ReturnValue;
            // The node takes the first address from the wrapped list; its sub devices take the
            // entries after it.
            var node = new NodeInfo_ECAT_Device(deviceId, Enumerable.FirstOrDefault(availableAddrListResult.ReturnValue), OverwriteManager);
            // One address for the node plus one per sub device is needed, so a device with 2 sub
            // devices needs at least 3 free addresses.
            if (availableAddrList.Count < 1 + Enumerable.Count(node.SubDevices))
            {
                return MyResult<NodeInfo_ECAT_Device>.Failure(string.Format(Message_EtherCAT.ErrorSlavesCountExceedsLimit, MAX_DEVICES));
            }

            // Assign ID to sub devices
            for (int i = 0; i < Enumerable.Count(node.SubDevices); i++)
            {
                // Offset by one because index 0 went to the node itself; sub devices get
                // consecutive list entries in their enumeration order.
                Enumerable.ElementAt(node.SubDevices, i).Information.StationAddress = availableAddrList[i + 1];
            }
            // The node is returned without being added to Slaves; the caller must insert it.
            return MyResult<NodeInfo_ECAT_Device>.OK(node);
        }

        /// <summary>
        /// Check if name of any IOMapping has been changed
        /// </summary>
        private void OnECatTagChanged()
        {
            // Rebuilds the tag map and compares it with the _ecatTagInfosBySecName cache. A failed
            // or empty result leaves the cache as it is and raises nothing.
            var result = GenerateEcatTagInfosBySecName();
            if (!result.Result || !Enumerable.Any(result.ReturnValue))
            {
                return;
            }
            var origKeys = result.ReturnValue.Keys;
            var cacheKeys = _ecatTagInfosBySecName.Keys;
            // A different entry count counts as a change: the cache is replaced and subscribers
            // get the new map.
            if (Enumerable.Count(result.ReturnValue) != Enumerable.Count(_ecatTagInfosBySecName.Keys))
            {
                _ecatTagInfosBySecName = result.ReturnValue;
                EcatTagsChanged?.Invoke(this, result.ReturnValue);
            }
            else if (!Enumerable.SequenceEqual(Enumerable.OrderBy(result.ReturnValue.Values, x => x), Enumerable.OrderBy(_ecatTagInfosBySecName.Values, x => x)))
            {
                // Same count but a different set of values once both are sorted, so only content
                // matters, not order. The cache is replaced and the event raised.
                _ecatTagInfosBySecName = result.ReturnValue;
                EcatTagsChanged?.Invoke(this, result.ReturnValue);
            }
            else
            {
                // Nothing visible changed; the cache is refreshed to the new map without raising
                // the event.
                _ecatTagInfosBySecName = result.ReturnValue;
            }
        }

        /// <summary>
        /// Check if name of any IOMapping has been changed
        /// </summary>
        private void IoMapping_EveryIoMappingInfoPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any property change on a mapping triggers a full tag comparison.
            OnECatTagChanged();
        }

        /// <summary>
        /// True if all device can reconnect to other master
        /// </summary>
        /// <param name="groupSlaves">All devices with the same groupMaster</param>
        /// <param name="nodeCanReconnect">Only return when there is only a fixed device after group master </param>
        /// <param name="beRemovedDeviceList">List of devices will be removed</param>
        private bool CanTurnToNonFixedMode(List<NodeInfo_ECAT_DeviceBase> allSlaves, List<NodeInfo_ECAT_DeviceBase> groupSlaves, out NodeInfo_ECAT_DeviceBase nodeCanReconnect, out List<NodeInfo_ECAT_DeviceBase> beRemovedDeviceList)
        {
            // Decides whether a group can leave fixed mode. It returns true with nothing to do
            // when the group holds all slaves. It returns true with nodeCanReconnect when exactly
            // one fixed device follows and its port type matches. It returns true with
            // beRemovedDeviceList when the chain test passes; otherwise it returns false.
            nodeCanReconnect = null;
            beRemovedDeviceList = new List<NodeInfo_ECAT_DeviceBase>();
            // Element 0 is taken as the group master, so groupSlaves must not be empty.
            var groupMaster = groupSlaves[0];
            var groupMasterFirstSlave = Enumerable.FirstOrDefault(groupMaster.PortA.ConnectTo.Node.Ports, x => x.ConnectTo != null && x.ConnectTo.Node != groupMaster);

            // No others after group
            var slavesAfterGroup = new List<NodeInfo_ECAT_DeviceBase>();
            // Equal counts mean nothing lies outside the group, so there is nothing to reconnect
            // or remove.
            if (Enumerable.Count(allSlaves) == Enumerable.Count(groupSlaves))
            {
                return true;
            }
            else
            {
                // Every slave not in the group, matched by reference.
                slavesAfterGroup = Enumerable.ToList(Enumerable.Except(allSlaves, groupSlaves));
            }

            // Only a fixed device
            var fixModeDeviceAfterGroup = Enumerable.ToList(Enumerable.Where(slavesAfterGroup, x => x.Group == null));
            // A fixed device is one whose Group is null.
            if (Enumerable.Count(fixModeDeviceAfterGroup) == 1)
            {
                var theFixDevice = Enumerable.First(fixModeDeviceAfterGroup);
                // The lone fixed device can only be moved when its port A physics type includes
                // the master's. Otherwise the code falls through to the removal test.
                if (theFixDevice.PortA.PhysicsType.Includes(groupMaster.PortA.PhysicsType))
                {
                    nodeCanReconnect = theFixDevice;
                    return true;
                }
            }

            // Other fixed device can be removed
            if (!IsFixedCanBeRemoved())
            {
                return false;
            }
            // Every slave outside the group is marked for removal, not only the fixed ones reached
            // from the master.
            beRemovedDeviceList = slavesAfterGroup;
            return true;

            // Walks outward from the master through port A links, taking each reached slave out of
            // tempSlavesAfterGroup. It needs a non-empty list of ungrouped slaves, each with port
            // A connected.
            bool IsFixedCanBeRemoved()
            {
                if (!Enumerable.Any(slavesAfterGroup) || Enumerable.Any(Enumerable.Where(slavesAfterGroup, x => x.Group != null)))
                {
                    return false;
                }
                // A working copy, so slavesAfterGroup stays whole for the caller's removal list.
                var tempSlavesAfterGroup = new List<NodeInfo_ECAT_DeviceBase>(slavesAfterGroup);
                var currentMasterList = new List<NodeInfo_ECAT_DeviceBase>();
                currentMasterList.Add(groupMaster);
                do
                {
                    // The first pending parent node; its direct children are found through their
                    // port A link.
                    var address = currentMasterList.First();
                    var needToBeDeletedSlaves = Enumerable.ToList(Enumerable.Where(tempSlavesAfterGroup, x => x.PortA.ConnectTo.Node == address));
                    // The parent is dropped from the queue before its children are queued, so the
                    // walk ends once no new children turn up.
                    currentMasterList.RemoveAll(x => x == address);
                    if (!Enumerable.Any(needToBeDeletedSlaves))
                    {
                        // In a do-while, continue jumps to the loop condition, so an empty queue
                        // still ends the walk.
                        continue;
                    }
                    foreach (var item in needToBeDeletedSlaves)
                    {
                        tempSlavesAfterGroup.Remove(item);
                        currentMasterList.Add(item);
                    }
                } while (Enumerable.Any(currentMasterList));
                // Leftovers plus the master must equal groupSlaves in order. Leftovers are never
                // group members, so this passes only when every slave was reached and groupSlaves
                // holds the master alone.
                tempSlavesAfterGroup.Add(groupMaster);
                return Enumerable.SequenceEqual(tempSlavesAfterGroup, groupSlaves);
            }
        }

        /// <summary>
        /// Fix mode to non fix mode
        /// </summary>
        /// <param name="groupSlaves">All devices with the same groupMaster</param>
        /// <param name="nodeCanReconnect">If not null, node will reconnect to the hot-connect group </param>
        /// <param name="beRemovedDeviceList">List of devices to be removed</param>
        private MyResult TurnFixToNonFixMode(NodeInfo_ECAT_DeviceBase groupMaster, List<NodeInfo_ECAT_DeviceBase> groupSlaves, NodeInfo_ECAT_DeviceBase nodeCanReconnect, List<NodeInfo_ECAT_DeviceBase> beRemovedDeviceList, string groupName)
        {
            // Restore to origin state
            var masterParent = groupMaster.PortA.ConnectTo.Node;
            // Detaches the master from its parent on both sides: the parent port pointing at the
            // master, then the master's port A.
            Enumerable.FirstOrDefault(masterParent.Ports, x => x.Port == groupMaster.PortA.ConnectTo.Port).ConnectTo = null;
            groupMaster.PortA.ConnectTo = null;
            if (nodeCanReconnect != null)
            {
                // A free output port on the former parent whose physics type includes the
                // master's, used to take the reconnecting node.
                var emptyFixport = Enumerable.FirstOrDefault(masterParent.Ports, x => !x.Input && x.PhysicsType.Includes(groupMaster.PortA.PhysicsType) && x.ConnectTo == null);
                var reConnectMaster = Enumerable.FirstOrDefault(nodeCanReconnect.PortA.ConnectTo.Node.Ports, x => x.ConnectTo?.Node == nodeCanReconnect);
                var reConnectPort = Enumerable.FirstOrDefault(nodeCanReconnect.PortA.ConnectTo.Node.Ports, x => x.ConnectTo != null && x.ConnectTo.Node == nodeCanReconnect);
                // Unplugs the node from its current parent before linking it to the free port.
                // Both ends are set so the links stay symmetric.
                reConnectPort.ConnectTo = null;
                emptyFixport.ConnectTo = new ConnectTo(nodeCanReconnect, Port.A);
                nodeCanReconnect.PortA.ConnectTo = new ConnectTo(masterParent, emptyFixport.Port);
                // Reports the moved node id and its new parent id.
                NodeReconnectedEvent?.Invoke(nodeCanReconnect.Id, masterParent.Id);
            }
            // The master joins the non-fixed list in station address order and starts watching its
            // address.
            AddNodeToNonFixMasterList(groupMaster);
            if (Enumerable.Count(beRemovedDeviceList) > 0)
            {
                // If the master of removed node has conntected port
                Enumerable.Select(beRemovedDeviceList, x => Enumerable.FirstOrDefault(x.PortA.ConnectTo.Node.Ports, y => !y.Input && y.ConnectTo != null && y.ConnectTo.Node == x)).ForEach(port => port.ConnectTo = null);
                Slaves.RemoveRange(beRemovedDeviceList);
            }
            // Listeners are told about the master, then tags are checked, since removed devices
            // may have owned IO mappings.
            HotConnectStatusChanged?.Invoke(groupMaster.Id);
            OnECatTagChanged();
            return MyResult.OK();
        }

        /// <summary>
        /// Undoes AddNodeToNonFixMasterList, including the handler, so a master that leaves the
        /// list no longer re-sorts it.
        /// </summary>
        private void RemoveNodeFromNonFixMasterList(NodeInfo_ECAT_DeviceBase groupMaster)
        {
            _nonFixedHotConnectMasters.Remove(groupMaster);
            groupMaster.Information.PropertyChanged -= NonFixMasterInformation_PropertyChanged;
        }

        private void AddNodeToNonFixMasterList(NodeInfo_ECAT_DeviceBase groupMaster)
        {
            // The list is kept ascending by station address; BinarySearch relies on that order.
            var comparer = Comparer<NodeInfo_ECAT_DeviceBase>.Create(NonFixedHotConnectMasterNodeCompare);
            var index = _nonFixedHotConnectMasters.BinarySearch(groupMaster, comparer);
            if (index < 0)
            {
                // A negative result is the bitwise complement of the insertion point. An exact
                // match inserts at the found index, so equal addresses sit side by side.
                index = ~index;
            }
            _nonFixedHotConnectMasters.Insert(index, groupMaster);
            groupMaster.Information.PropertyChanged += NonFixMasterInformation_PropertyChanged;
        }

        /// <summary>
        /// Re-sorts the non-fixed list when a master's station address changes; other property
        /// names are ignored.
        /// </summary>
        private void NonFixMasterInformation_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var information = sender as Information;
            if (e.PropertyName == nameof(Information.StationAddress))
            {
                // The master is found by reference to its Information object; if it is no longer
                // among the slaves, nothing happens.
                var groupMaster = Enumerable.FirstOrDefault(Slaves, x => x.Information == information);
                if (groupMaster == null)
                {
                    return;
                }
                // Removed and reinserted, because its old position may break the ascending order
                // after the address change.
                _nonFixedHotConnectMasters.Remove(groupMaster);
                var comparer = Comparer<NodeInfo_ECAT_DeviceBase>.Create(NonFixedHotConnectMasterNodeCompare);
                var index = _nonFixedHotConnectMasters.BinarySearch(groupMaster, comparer);
                if (index < 0)
                {
                    index = ~index;
                }
                _nonFixedHotConnectMasters.Insert(index, groupMaster);
                HotConnectStatusChanged?.Invoke(groupMaster.Id);
            }
        }

        /// <summary>
        /// Three-way comparison of station addresses giving ascending order, used by both sorted
        /// insertions.
        /// </summary>
        private int NonFixedHotConnectMasterNodeCompare(NodeInfo_ECAT_DeviceBase a, NodeInfo_ECAT_DeviceBase b)
        {
            return a.Information.StationAddress == b.Information.StationAddress ? 0 : (a.Information.StationAddress > b.Information.StationAddress ? 1 : -1);
        }

        private void Slaves_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only Add, Remove and Reset are handled; other actions leave Nodes unchanged.
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    {
                        // Without an OverwriteManager, new devices keep their current motion
                        // visibility flag.
                        if (OverwriteManager != null)
                        {
                            var restriction = OverwriteManager.Restriction;
                            foreach (var item in Enumerable.OfType<NodeInfo_ECAT_DeviceBase>(e.NewItems))
                            {
                                // Copies the visibility flag only for devices whose ESI device has
                                // overwrite settings.
                                if (restriction.TryGetSlaveOverwriteInfoByEsiDevice(item.DeviceInfo.EsiDevice, out var currentSlaveOverwriteInfo))
                                {
                                    item.IsCANopenBuilderMotionVisibleDevice = currentSlaveOverwriteInfo.IsCANopenBuilderMotionVisibleDevice;
                                }
                            }
                        }
                        base.Nodes.AddRange(Enumerable.OfType<NodeInfo_ECAT_DeviceBase>(e.NewItems));
                        break;
                    }

                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    {
                        // Names of groups whose master is being removed.
                        var groupNameList = Enumerable.ToList(Enumerable.Select(Enumerable.Where(Enumerable.OfType<NodeInfo_ECAT_DeviceBase>(e.OldItems), x => x.Group != null && x.Group.IsGroupMaster), x => x.Group.GroupName));
                        Enumerable.OfType<NodeInfo_ECAT_DeviceBase>(base.Nodes).ForEach(x =>
                        {
                            // Matching is by group name, so every node in such a group loses its
                            // Group, turning the rest of the group back to plain devices.
                            if (x.Group != null && Enumerable.Any(groupNameList, y => y.Equals(x.Group.GroupName)))
                            {
                                x.Group = null;
                            }
                        });
                        base.Nodes.RemoveRange(Enumerable.OfType<NodeInfo_ECAT_DeviceBase>(e.OldItems));
                        OnECatTagChanged();
                        break;
                    }

                // AddRange, RemoveRange and Clear give one reset: Nodes takes the slaves added and drops those gone.
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    {
                        // Nodes no longer in _slaves are handled as one Remove first, so group
                        // clean-up and tag refresh run. Added slaves are then found against the
                        // updated Nodes.
                        var gone = Enumerable.ToList(Enumerable.Where(Enumerable.OfType<NodeInfo_ECAT_DeviceBase>(base.Nodes), x => !_slaves.Contains(x)));
                        if (gone.Count > 0)
                            Slaves_CollectionChanged(sender, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Remove, gone));
                        var added = Enumerable.ToList(Enumerable.Where(_slaves, x => !base.Nodes.Contains(x)));
                        if (added.Count > 0)
                            Slaves_CollectionChanged(sender, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, added));
                        break;
                    }
            }
        }

        private void IoMappings_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // A mapping added or removed can change the tag map.
            OnECatTagChanged();
        }

        private void SetCopyNode(bool isCut, BuildingBlock newElement)
        {
            // Records the element for a later paste, marked as cut or copied and as coming from
            // EtherCAT.
            base.CopyCutSourceElement.IsCut = isCut;
            base.CopyCutSourceElement.Element = newElement;
            base.CopyCutSourceElement.DataSourceFrom = SolsaVel.Network.Structure.CopyCutSource.SourceFrom.Ecat;
        }

        internal static MyResult CreateFailure(string msg, out Func<MyResult> implResult)
        {
            implResult = null;
            return MyResult.Failure(msg);
        }

        internal static void CollectMissingEsiErrors(IEnumerable<(uint, uint, uint)> identifications, ref List<string> errMsgs)
        {
            if (!Enumerable.Any(identifications))
            {
                return;
            }
            // Duplicate triples are removed so each missing device is reported once.
            identifications = Enumerable.Distinct(identifications);
            // Gathers one line per ESI lookup that fails.
            var sb = string.Empty;
            foreach (var id in identifications)
            {
                uint venderId = id.Item1;
                uint productCode = id.Item2;
                uint versionId = id.Item3;
                var diaReaderResult = SolsaVel.DescriptionFile.Manager.DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, new EsiDevice
                {
                    VendorId = venderId,
                    ProductCode = productCode,
                    RevisionNo = versionId
                });
                if (!diaReaderResult.Result)
                {
                    // Values are shown in uppercase hex without padding, so a vendor id of 255
                    // appears as 0xFF.
                    sb += Environment.NewLine + string.Format(SolsaVel.Language.Message.ESIIdentifications, "0x" + venderId.ToString("X"), "0x" + productCode.ToString("X"), "0x" + versionId.ToString("X"));
                }
            }
            // The header message is added only when at least one identification has no ESI file.
            if (!string.IsNullOrEmpty(sb))
            {
                errMsgs.Add(SolsaVel.Language.Message.CannotRestoreECATAndRetryCommunication + sb + Environment.NewLine);
            }
        }

        internal static bool TryReadCacheFile<T>(string cacheFile, out T value)
        {
            // Only byte[] and string are read. A missing file or any other T returns false with
            // the default value.
            if (File.Exists(cacheFile))
            {
                if (typeof(T) == typeof(byte[]))
                {
                    var fileContent = File.ReadAllBytes(cacheFile);
                    // The bytes are returned as T through Convert.ChangeType.
                    value = (T)Convert.ChangeType(fileContent, typeof(T));
                    return true;
                }
                else if (typeof(T) == typeof(string))
                {
                    var fileContent = File.ReadAllText(cacheFile);
                    value = (T)Convert.ChangeType(fileContent, typeof(T));
                    return true;
                }
            }
            value = default(T);
            return false;
        }

        /// <summary>
        /// Writes byte[] as raw bytes and string as text, replacing an existing file; values of any
        /// other type are not written.
        /// </summary>
        internal static void WriteCacheFile<T>(string cacheFile, T value)
        {
            if (typeof(T) == typeof(byte[]))
            {
                File.WriteAllBytes(cacheFile, value as byte[]);
            }
            else if (typeof(T) == typeof(string))
            {
                File.WriteAllText(cacheFile, value as string);
            }
        }
    }
}
