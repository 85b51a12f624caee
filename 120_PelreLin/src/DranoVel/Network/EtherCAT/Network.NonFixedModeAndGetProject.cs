/*
 * Switches a hot-connect group of EtherCAT slaves from fixed to non-fixed mode, keeps a list of
 * non-fixed group masters ordered by station address, mirrors Slaves changes into Nodes, and
 * writes the network into the project file structure. CanTurnToNonFixedMode inspects the topology
 * around a group and returns either one node to rewire to the master's upstream port or a list of
 * trailing slaves to drop. TurnFixToNonFixMode applies that result, registers the master and
 * raises the change events. _nonFixedHotConnectMasters is ordered by AddNodeToNonFixMasterList and
 * re-sorted by the PropertyChanged handler when a registered master's StationAddress changes.
 * GetProjectEcatNetwork copies the master, every device slave and then each device's sub-devices
 * into a ProjectEcatNetwork.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using MoreLinq;
using Translate = SolsaVel.Language.Message;
using ProjectFileStructure = SolsaVel.ProjectFile.V0008;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.DescriptionFile.Manager;
using System.Collections.Specialized;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using SolsaVel.Network.EtherCAT.Structure;


namespace PelreLin.DranoVel.Network.EtherCAT
{
    public partial class Network : NetworkBase
    {
        /// <summary>
        /// Decides whether the group can leave fixed mode, and what TurnFixToNonFixMode must do
        /// then. It returns true with nodeCanReconnect set when one neighbour can be rewired. It
        /// returns true with beRemovedDeviceList filled when the nodes after the group must be
        /// dropped. It returns true with neither when there is nothing to do, and false when a node
        /// outside the group links back to the master and forms a loop.
        /// </summary>
        private bool CanTurnToNonFixedMode(List<NodeInfo_ECAT_DeviceBase> allSlaves, List<NodeInfo_ECAT_DeviceBase> groupSlaves ,out NodeInfo_ECAT_DeviceBase nodeCanReconnect, out List<NodeInfo_ECAT_DeviceBase> beRemovedDeviceList)
        {
            nodeCanReconnect = null;
            beRemovedDeviceList = new List<NodeInfo_ECAT_DeviceBase>();
            // groupSlaves must be non-empty, and its first element is taken as the group master.
            // The master's PortA must also be connected, because the next line dereferences its
            // ConnectTo.Node.
            NodeInfo_ECAT_DeviceBase groupMaster = groupSlaves[0];
            var masterConnectedPort = groupMaster.PortA.ConnectTo.Node.Ports.FirstOrDefault(x => ReferenceEquals(x.ConnectTo?.Node, groupMaster));
            var slavesAfterGroup = new List<NodeInfo_ECAT_DeviceBase>();

            // When the group is the whole slave list there is nothing outside it to rewire or
            // remove, so both outputs stay at their empty defaults.
            if (allSlaves.Count() == groupSlaves.Count())
            {
                return true;
            }
            //slavesAfterGroup 可能是一個Fixmode的slaveChain
            slavesAfterGroup = allSlaves.Except(groupSlaves).ToList();
            // Collects the slaves outside the group that link to the group's last slave through
            // any of their four ports.
            List<NodeInfo_ECAT_DeviceBase> groupSalvesConnectedNodes = slavesAfterGroup.Where(x =>
                ((ReferenceEquals(x.PortA.ConnectTo?.Node, groupSlaves.Last())))
                || ((ReferenceEquals(x.PortB.ConnectTo?.Node,   groupSlaves.Last()))
                || ((ReferenceEquals(x.PortC.ConnectTo?.Node,   groupSlaves.Last())))
                || ((ReferenceEquals(x.PortD.ConnectTo?.Node,   groupSlaves.Last())))
                )).ToList();

            // Rewiring is offered only for exactly one such neighbour. With zero or two or more
            // neighbours, the code falls through to the loop check.
            if (groupSalvesConnectedNodes.Count() == 1)
            {
                //可能是連接至末端device, 必須是同種型態.
                var node = groupSalvesConnectedNodes.First();
                // The neighbour's PortA medium must include the master's PortA medium, because it
                // will be plugged into the port the master used.
                if (node.PortA.PhysicsType.Includes(groupMaster.PortA.PhysicsType))
                {
                    nodeCanReconnect = node;
                    return true; 
                }
            }
            // A slave outside the group that points back at the master would close a ring with the
            // group, so the switch is refused.
            if (slavesAfterGroup.Any(x => ((ReferenceEquals(x.PortA.ConnectTo?.Node, groupMaster)))
                || ((ReferenceEquals(x.PortB.ConnectTo?.Node,  groupMaster)))
                || ((ReferenceEquals(x.PortC.ConnectTo?.Node,  groupMaster)))
                || ((ReferenceEquals(x.PortD.ConnectTo?.Node,  groupMaster)))
                ))
            {
                //group master會形成迴圈.
                return false;
            }

            //能走到這，表示當層 已hot connect 群有節點，但不是fixed mode的 ring
            //所以當層群之後的所有節點都不應該存在，要儲存起來待刪除
            beRemovedDeviceList = slavesAfterGroup;
            // At this point the group has no usable single follower and forms no loop, so every
            // slave outside the group is handed back for removal.
            return true;
        }
        /// <summary>
        /// Applies the outcome of CanTurnToNonFixedMode. The master is cut from its upstream node,
        /// an optional node is rewired into the freed position, and the master is registered as
        /// non-fixed. Any listed trailing slaves are unlinked and removed before
        /// HotConnectStatusChanged and the tag change are raised. The groupSlaves and groupName
        /// arguments are not read.
        /// </summary>
        private MyResult TurnFixToNonFixMode(NodeInfo_ECAT_DeviceBase groupMaster, List<NodeInfo_ECAT_DeviceBase> groupSlaves, NodeInfo_ECAT_DeviceBase nodeCanReconnect, List<NodeInfo_ECAT_DeviceBase> beRemovedDeviceList, string groupName)
        {
            NodeInfo_ECAT_Base masterConnectedNode = groupMaster.PortA.ConnectTo.Node;
            // Clears both ends of the master's upstream link: first the upstream port that pointed
            // at the master, then the master's own PortA.
            masterConnectedNode.Ports.FirstOrDefault(x => x.Port == groupMaster.PortA.ConnectTo.Port).ConnectTo = null;
            groupMaster.PortA.ConnectTo = null;
            if (nodeCanReconnect != null)
            {
                //可能會不只一個Port可用，ex: 4 port連同節點
                PortEtherCAT port = masterConnectedNode.Ports.FirstOrDefault(x => x.Input == false && x.PhysicsType.Includes(groupMaster.PortA.PhysicsType) && x.ConnectTo == null);
                var node = nodeCanReconnect.PortA.ConnectTo.Node.Ports.FirstOrDefault(x => (x.ConnectTo?.Node == nodeCanReconnect));
                // Finds the port on the node that nodeCanReconnect's PortA currently points to
                // which links back to nodeCanReconnect. That back-link is cleared so the node is
                // not attached in two places.
                var node2 = nodeCanReconnect.PortA.ConnectTo.Node.Ports.FirstOrDefault(x => (x.ConnectTo != null) && (ReferenceEquals(x.ConnectTo.Node, nodeCanReconnect)));
                node2.ConnectTo = null;

                // The link is written on both sides. The upstream port points to port 0 of
                // nodeCanReconnect, and nodeCanReconnect.PortA points back to the chosen upstream
                // port number.
                port.ConnectTo = new ConnectTo(nodeCanReconnect, 0);
                nodeCanReconnect.PortA.ConnectTo = new ConnectTo(masterConnectedNode, port.Port);
                this.NodeReconnectedEvent?.Invoke(nodeCanReconnect.Id, masterConnectedNode.Id);
            }
            // The master is added in sorted order and its StationAddress changes are watched from
            // now on.
            AddNodeToNonFixMasterList(groupMaster);
            if (beRemovedDeviceList.Count() > 0)
            {
                //1: 之後的節點移除
                beRemovedDeviceList.Select(x => x.PortA.ConnectTo.Node.Ports.FirstOrDefault(y => y.Input == false && (y.ConnectTo != null) && (ReferenceEquals(y.ConnectTo.Node, x)))).ForEach(port => port.ConnectTo = null);
                Slaves.RemoveRange(beRemovedDeviceList);
            }
            this.HotConnectStatusChanged?.Invoke(groupMaster.Id);
            this.OnECatTagChanged();
            return MyResult.OK();
        }
        /// <summary>
        /// Undoes AddNodeToNonFixMasterList by dropping the master from the sorted list and
        /// unsubscribing the PropertyChanged handler it attached.
        /// </summary>
        private void RemoveNodeFromNonFixMasterList(NodeInfo_ECAT_DeviceBase groupMaster)
        {
            _nonFixedHotConnectMasters.Remove(groupMaster);
            groupMaster.Information.PropertyChanged -= this.NonFixMasterInformation_PropertyChanged;
        }
        /// <summary>
        /// 菊花鏈
        /// </summary>
        private void AddNodeToNonFixMasterList(NodeInfo_ECAT_DeviceBase groupMaster)
        {
            // Keeps _nonFixedHotConnectMasters in ascending StationAddress order by inserting at
            // the binary-search position instead of appending.
            var comparer = Comparer<NodeInfo_ECAT_DeviceBase>.Create((a, b) => this.NonFixedHotConnectMasterNodeCompare(a, b));
            int index = _nonFixedHotConnectMasters.BinarySearch(groupMaster, comparer);
            // A negative result is the bitwise complement of the insertion point. For example,
            // with addresses [1, 4, 9], inserting 5 returns ~2 = -3, and ~(-3) = 2, which gives
            // [1, 4, 5, 9]. When an equal address is found, the positive index is used as it is
            // and the node goes next to that entry.
            if (index < 0)
            {
                index = ~index;
            }
            _nonFixedHotConnectMasters.Insert(index, groupMaster);
            // Each call adds one subscription, so removal should go through
            // RemoveNodeFromNonFixMasterList to keep the handler count balanced.
            groupMaster.Information.PropertyChanged += this.NonFixMasterInformation_PropertyChanged;
        }
        /// <summary>
        /// Re-sorts a non-fixed master when its StationAddress changes; changes to any other
        /// property are ignored.
        /// </summary>
        private void NonFixMasterInformation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var info = sender as Information;
            if (e.PropertyName == "StationAddress")
            {
                // The sender is matched to its slave by Information reference. Changes from an
                // Information that belongs to no current slave are ignored.
                var node = this.Slaves.FirstOrDefault(x => ReferenceEquals(x.Information, info));
                if (node == null)
                {
                    return;
                }
                // The node is removed before the binary search. Its old position is now out of
                // order, and BinarySearch needs the rest of the list to be sorted.
                _nonFixedHotConnectMasters.Remove(node);
                var comparer = Comparer<NodeInfo_ECAT_DeviceBase>.Create((a, b) => this.NonFixedHotConnectMasterNodeCompare(a, b));
                int index = _nonFixedHotConnectMasters.BinarySearch(node, comparer);
                if (index < 0)
                {
                    index = ~index;
                }
                _nonFixedHotConnectMasters.Insert(index, node);
                this.HotConnectStatusChanged?.Invoke(node.Id);
            }
        }
        /// <summary>
        /// Orders nodes by ascending StationAddress. It returns 1, 0 or -1, and equal addresses
        /// compare as equal.
        /// </summary>
        private int NonFixedHotConnectMasterNodeCompare(NodeInfo_ECAT_DeviceBase a, NodeInfo_ECAT_DeviceBase b)
        {
            if (a.Information.StationAddress > b.Information.StationAddress)
            {
                return 1;
            }
            else if (a.Information.StationAddress == b.Information.StationAddress)
            {
                return 0;
            }
            return -1;
        }
        /// <summary>
        /// Mirrors Slaves into Nodes for Add and Remove only. Other collection actions fall through
        /// the switch and change nothing.
        /// </summary>
        private void Slaves_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // When an overwrite manager exists, each added device takes its
                    // IsCANopenBuilderMotionVisibleDevice flag from the overwrite entry for its
                    // ESI device. Devices without an entry keep their current value.
                    if (this.OverwriteManager != null)
                    {
                        IRestriction restriction = this.OverwriteManager.Restriction;
                        foreach (var item in e.NewItems.OfType<NodeInfo_ECAT_DeviceBase>())
                        {
                            ISlaveDevice overwriteInfo;
                            if (restriction.TryGetSlaveOverwriteInfoByEsiDevice(item.DeviceInfo.EsiDevice, out overwriteInfo))
                            {
                                item.IsCANopenBuilderMotionVisibleDevice = overwriteInfo.IsCANopenBuilderMotionVisibleDevice;
                            }
                        }
                    }
                    this.Nodes.AddRange(e.NewItems.OfType<NodeInfo_ECAT_DeviceBase>());
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Removing a group master dissolves its group. The Group of every node that
                    // shares one of the removed masters' group names is set to null, including
                    // nodes that stay in the network.
                    var groupNameList = e.OldItems.OfType<NodeInfo_ECAT_DeviceBase>().Where(x => x.Group != null && x.Group.IsGroupMaster).Select(x => x.Group.GroupName).ToList();
                    this.Nodes.OfType<NodeInfo_ECAT_DeviceBase>().ForEach(x =>
                    {
                        if (x.Group != null && groupNameList.Any(y => y.Equals(x.Group.GroupName)))
                        {
                            x.Group = null;
                        }
                    });
                    // The Remove branch raises the tag change, but the Add branch does not.
                    this.Nodes.RemoveRange(e.OldItems.OfType<NodeInfo_ECAT_DeviceBase>());

                    this.OnECatTagChanged();
                    break;
            }
        }
        /// <summary>
        /// Any change to the IO mapping collection, whatever the action, is reported as a tag
        /// change.
        /// </summary>
        private void IoMappings_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.OnECatTagChanged();
        }
        /// <summary>
        /// Records the element put on the copy/cut clipboard, whether it was a cut, and that it
        /// came from the network view.
        /// </summary>
        private void SetCopyNode(bool isCut, ProjectFileStructure.BuildingBlock newElement)
        {
            this.CopyCutSourceElement.IsCut = isCut;
            this.CopyCutSourceElement.Element = newElement;
            this.CopyCutSourceElement.DataSourceFrom = CopyCutSource.SourceFrom.Network;
        }
        /// <summary>
        /// Fails when any ESI device has no entry that DiaReader can resolve. The failure message
        /// adds one line per distinct missing device. An empty input returns OK.
        /// </summary>
        public static MyResult ValidateSlavesInProjectCanBeLoad(IEnumerable<IEsiDevice> esiDevices)
        {
            var notExistInDia = new List<IEsiDevice>();
            foreach (var esiDevice in esiDevices)
            {
                var result = DiaReader.GetDiaDeviceIdByIDevice(SolsaVel.Define.Enum.FileTypeCode.ESI, esiDevice);
                if (!result.Result)
                {
                    // Duplicates, compared with Equals, are listed only once in the message.
                    if (!notExistInDia.Any(x => x.Equals(esiDevice)))
                    {
                        notExistInDia.Add(esiDevice);
                    }
                }
            }
            if (notExistInDia.Any())
            {
                string message = Translate.CannotRestoreECAT;
                string deviceInfo = string.Empty;
                foreach (var item in notExistInDia)
                {
                    // Identifiers are formatted as unpadded uppercase hex, so a VendorId of 255
                    // prints as "0xFF".
                    deviceInfo += string.Format(Environment.NewLine + Translate.ESIIdentifications, $"0x{item.VendorId:X}", $"0x{item.ProductCode:X}", $"0x{item.RevisionNo:X}");
                }
                message += deviceInfo;
                return MyResult.Failure(message);
            }
            return MyResult.OK();
        }
        /// <summary>
        /// Builds the serializable project snapshot in two passes. The first pass writes the master
        /// and each device slave, and the second attaches every device's sub-devices under its
        /// project entry, matched by Id.
        /// </summary>
        public ProjectFileStructure.ProjectEcatNetwork GetProjectEcatNetwork()
        {
            // Converts a live link into the project form, which stores the target node's Id and
            // port number.
            ProjectFileStructure.ProjectConnectTo GetDeviceProjectConnectTo(ConnectTo connectTo)
            {
                return new ProjectFileStructure.ProjectConnectTo()
                {
                    ConnectToGuid = connectTo.Node.Id,
                    Port = connectTo.Port
                };

            }
            var networkData = new ProjectFileStructure.ProjectEcatNetwork(this.Id);
            networkData.Master.Id = this.MasterNode.Id;
            networkData.Master.ModuleId = this.MasterNode.ReferenceModule.ModuleId;

            // A limited-master network always saves an empty master name.
            if (this is Network_LimitedMaster)
            {
                networkData.Master.UserDefinedName = String.Empty;
            }
            else
            {
                networkData.Master.UserDefinedName = this.MasterNode.UserDefinedName;
            }
            networkData.Master.Comment = this.MasterNode.Comment;
            networkData.Master.SyncCycleTime = this.MasterNode.SyncCycleTime;
            networkData.Master.IsDisableAllSlaves = this.MasterNode.IsDisableAllSlaves;
            networkData.Master.IsMasterModuleExisted = this.MasterNode.IsMasterModuleExists;
            // Only the master's PortB is stored, together with its link when that link exists.
            networkData.Master.PortB.PhysicsType = this.MasterNode.PortB.PhysicsType;

            if (this.MasterNode.PortB.ConnectTo != null)
            {
                networkData.Master.PortB.ConnectTo = GetDeviceProjectConnectTo(this.MasterNode.PortB.ConnectTo);
            }
            foreach (var oDevice in this.Slaves)
            {
                // Only NodeInfo_ECAT_Device slaves are saved; slaves of any other type are left
                // out of the project data.
                if (oDevice is NodeInfo_ECAT_Device)
                {
                    var tmpDevice = new ProjectFileStructure.ProjectNodeInfo_ECAT_Device();
                    tmpDevice.ProjectInformation.VendorId = oDevice.Information.VendorId;
                    tmpDevice.ProjectInformation.ProductCode = oDevice.Information.ProductCode;
                    tmpDevice.ProjectInformation.RevisionNo = oDevice.Information.RevisionNo;
                    tmpDevice.ProjectInformation.StationAddress = oDevice.Information.StationAddress;
                    tmpDevice.Id = oDevice.Id;
                    tmpDevice.UserDefinedName = oDevice.UserDefinedName;
                    tmpDevice.Comment = oDevice.Comment;
                    tmpDevice.PortA.PhysicsType = oDevice.PortA.PhysicsType;
                    // Unconnected ports are saved with their medium only, and ConnectTo is left
                    // unset.
                    if (oDevice.PortA.ConnectTo != null)
                    {
                        tmpDevice.PortA.ConnectTo = GetDeviceProjectConnectTo(oDevice.PortA.ConnectTo);
                    }
                    tmpDevice.PortB.PhysicsType = oDevice.PortB.PhysicsType;
                    if (oDevice.PortB.ConnectTo != null)
                    {
                        tmpDevice.PortB.ConnectTo = GetDeviceProjectConnectTo(oDevice.PortB.ConnectTo);
                    }
                    tmpDevice.PortC.PhysicsType = oDevice.PortC.PhysicsType;
                    if (oDevice.PortC.ConnectTo != null)
                    {
                        tmpDevice.PortC.ConnectTo = GetDeviceProjectConnectTo(oDevice.PortC.ConnectTo);
                    }
                    tmpDevice.PortD.PhysicsType = oDevice.PortD.PhysicsType;
                    if (oDevice.PortD.ConnectTo != null)
                    {
                        tmpDevice.PortD.ConnectTo = GetDeviceProjectConnectTo(oDevice.PortD.ConnectTo);
                    }

                    foreach (var slotItem in oDevice.Slots.SlotInfoList)
                    {
                        // An empty slot is still written with its index and null module fields, so
                        // slot positions survive a save and reload.
                        if (slotItem.Module == null)
                        {
                            var newEcatSlot = new ProjectFileStructure.ProjectEcatSlot();
                            newEcatSlot.Index = slotItem.Index;
                            newEcatSlot.ModuleIdent = null;
                            newEcatSlot.ModuleId = null;
                            tmpDevice.Slots.Add(newEcatSlot);
                        }
                        else
                        {
                            var newEcatSlot = new ProjectFileStructure.ProjectEcatSlot();
                            newEcatSlot.Index = slotItem.Index;
                            newEcatSlot.ModuleIdent = slotItem.Module.Ident;
                            newEcatSlot.ModuleId = slotItem.Module.Id;
                            tmpDevice.Slots.Add(newEcatSlot);


                        }
                    }

                    // Options, PDO mapping, init commands, parameters, distributed clock, IO
                    // mapping and group settings are each produced by their own helper for this
                    // device.
                    tmpDevice.ProjectOptions = GetProjectSlaveOptions(oDevice);
                    tmpDevice.ProjectPdoMapping = GetProjectPdoMapping(oDevice);
                    tmpDevice.ProjectInitCommands = GetProjectInitCommand(oDevice);
                    tmpDevice.ProjectParameters = GetProjectParameters(oDevice);
                    tmpDevice.ProjectDistributedClock = GetProjectDistributedClock(oDevice);
                    tmpDevice.ProjectIoMapping = GetProjectIoMapping(oDevice);
                    tmpDevice.ProjectGroup = GetProjectGroup(oDevice);
                    networkData.Slaves.Add(tmpDevice);
                }
            }
            foreach (var projectDevice in networkData.Slaves)
            {
                // Finds the live slave behind each saved entry by Id, so that its sub-devices can
                // be nested under that entry.
                var tmpSlave = this.Slaves.ToList().FirstOrDefault(x => x.Id.Equals(projectDevice.Id));
                if (tmpSlave != null)
                {
                    var tmpDevice = tmpSlave as NodeInfo_ECAT_Device;
                    if (tmpDevice != null)
                    {
                        // Each sub-device is written with the same fields, ports, slots and
                        // settings as a top-level device.
                        foreach (var oSubDevice in tmpDevice.SubDevices)
                        {
                            var tmpSubDevice = new ProjectFileStructure.ProjectNodeInfo_ECAT_SubDevice();
                            tmpSubDevice.ProjectInformation.VendorId = oSubDevice.Information.VendorId;
                            tmpSubDevice.ProjectInformation.ProductCode = oSubDevice.Information.ProductCode;
                            tmpSubDevice.ProjectInformation.RevisionNo = oSubDevice.Information.RevisionNo;
                            tmpSubDevice.ProjectInformation.StationAddress = oSubDevice.Information.StationAddress;
                            tmpSubDevice.Id = oSubDevice.Id;
                            tmpSubDevice.UserDefinedName = oSubDevice.UserDefinedName;
                            tmpSubDevice.Comment = oSubDevice.Comment;
                            tmpSubDevice.PortA.PhysicsType = oSubDevice.PortA.PhysicsType;
                            if (oSubDevice.PortA.ConnectTo != null)
                            {
                                tmpSubDevice.PortA.ConnectTo = GetDeviceProjectConnectTo(oSubDevice.PortA.ConnectTo);
                            }
                            tmpSubDevice.PortB.PhysicsType = oSubDevice.PortB.PhysicsType;
                            if (oSubDevice.PortB.ConnectTo != null)
                            {
                                tmpSubDevice.PortB.ConnectTo = GetDeviceProjectConnectTo(oSubDevice.PortB.ConnectTo);
                            }
                            tmpSubDevice.PortC.PhysicsType = oSubDevice.PortC.PhysicsType;
                            if (oSubDevice.PortC.ConnectTo != null)
                            {
                                tmpSubDevice.PortC.ConnectTo = GetDeviceProjectConnectTo(oSubDevice.PortC.ConnectTo);
                            }
                            tmpSubDevice.PortD.PhysicsType = oSubDevice.PortD.PhysicsType;
                            if (oSubDevice.PortD.ConnectTo != null)
                            {
                                tmpSubDevice.PortD.ConnectTo = GetDeviceProjectConnectTo(oSubDevice.PortD.ConnectTo);
                            }

                            foreach (var slotItem in oSubDevice.Slots.SlotInfoList)
                            {
                                if (slotItem.Module == null)
                                {
                                    var newEcatSlot = new ProjectFileStructure.ProjectEcatSlot();
                                    newEcatSlot.Index = slotItem.Index;
                                    newEcatSlot.ModuleIdent = null;
                                    newEcatSlot.ModuleId = null;
                                    tmpSubDevice.Slots.Add(newEcatSlot);
                                }
                                else
                                {
                                    var newEcatSlot = new ProjectFileStructure.ProjectEcatSlot();
                                    newEcatSlot.Index = slotItem.Index;
                                    newEcatSlot.ModuleIdent = slotItem.Module.Ident;
                                    newEcatSlot.ModuleId = slotItem.Module.Id;
                                    tmpSubDevice.Slots.Add(newEcatSlot);
                                }
                            }

                            tmpSubDevice.ProjectOptions = GetProjectSlaveOptions(oSubDevice);
                            tmpSubDevice.ProjectPdoMapping = GetProjectPdoMapping(oSubDevice);
                            tmpSubDevice.ProjectInitCommands = GetProjectInitCommand(oSubDevice);
                            tmpSubDevice.ProjectParameters = GetProjectParameters(oSubDevice);
                            tmpSubDevice.ProjectDistributedClock = GetProjectDistributedClock(oSubDevice);
                            tmpSubDevice.ProjectIoMapping = GetProjectIoMapping(oSubDevice);
                            tmpSubDevice.ProjectGroup = GetProjectGroup(oSubDevice);
                            projectDevice.ProjectNodeInfo_ECAT_SubDevices.Add(tmpSubDevice);
                        }
                    }
                }


            }
            return networkData;
        }
    }

}
