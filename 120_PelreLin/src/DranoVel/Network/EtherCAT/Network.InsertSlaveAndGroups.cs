/*
 * Inserts EtherCAT slave devices into the node topology after a given node and port, either one at
 * a time or as a chain of clones, and manages hot-connect groups over chains of slaves. A single
 * insert looks up the previous node and builds the device. It then delegates linking to the
 * four-argument InsertSlave, registers the device and its sub-devices in Slaves, subscribes their
 * IO-mapping events, copies the previous node's group membership and raises OnECatTagChanged. A
 * multi insert first runs CheckInsertMultiSlaves, which validates the request and may shrink the
 * count, then chains clones and hands out free station addresses. The group methods give the first
 * selected slave a master Group entry and the rest member entries; a group whose master's port A
 * has no connection is reported as non-fixed.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using PelreLin.DranoVel.Network.EtherCAT.HotConnect;
using PelreLin.DranoVel.Network.EtherCAT.IoMapping;
using PelreLin.DranoVel.Network.EtherCAT.OverwriteSettingFromXml;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    public partial class Network : NetworkBase
    {
        /// <summary>
        /// 插入slave(不包含初始化Io,tag)
        /// </summary>
        public MyResult<Guid> InsertSlave(Guid previousNodeId, int newSlaveDeviceId, SolsaVel.ProjectFile.V0008.Port previousPortType)
        {
            // Nodes is searched by Id, and a match that is not a NodeInfo_ECAT_Base is rejected
            // the same way as no match.
            var pre = Nodes.FirstOrDefault(x => x.Id == previousNodeId);

            if (pre == null || !(pre is NodeInfo_ECAT_Base previousNode))
            {
                return MyResult<Guid>.Failure(
                    string.Format(Message_EtherCAT.ErrorCannotFindNodeByNodeId, previousNodeId));
            }

            // CreateDevice builds the device from the device id, and its error message is passed
            // through unchanged.
            var result = CreateDevice(newSlaveDeviceId);

            if (!result.Result)
            {
                return MyResult<Guid>.Failure(result.ErrorMessage);
            }

            var newSlave = result.ReturnValue;

            return InsertSlave(newSlave, previousNode, previousPortType);
        }

        /// <summary>
        /// Both arguments must be non-null. Linking into the topology is done by the four-argument
        /// InsertSlave; the registration steps below run only after it succeeds.
        /// </summary>
        public MyResult<Guid> InsertSlave(NodeInfo_ECAT_Device newDevice, NodeInfo_ECAT_Base previousNode, SolsaVel.ProjectFile.V0008.Port previousPortType)
        {
            if (previousNode == null)
            {
                return MyResult<Guid>.Failure(Message_EtherCAT.ErrorEmptyPreviousNode);
            }

            if (newDevice == null)
            {
                return MyResult<Guid>.Failure(
                    Message_EtherCAT.ErrorEmptyNewDevice);
            }

            // The last argument is passed as true here, whereas InsertMultiSlaves passes it as
            // true only for its first device and only when its caller asks.
            var insertResult = InsertSlave(previousNode, newDevice, previousPortType, true);

            if (!insertResult.Result)
            {
                return MyResult<Guid>.Failure(insertResult.ErrorMessage);
            }

            var newNodeId = insertResult.ReturnValue;

            // Adding to Slaves and subscribing both IoMapping events routes later IO-mapping edits
            // to this network's handlers. Sub-devices are separate entries in Slaves, so each one
            // is registered the same way.
            Slaves.Add(newDevice);
            newDevice.IoMapping.IoMappings.CollectionChanged += IoMappings_CollectionChanged;
            newDevice.IoMapping.EveryIoMappingInfoPropertyChanged += IoMapping_EveryIoMappingInfoPropertyChanged;

            foreach (var s in newDevice.SubDevices)
            {
                Slaves.Add(s);
                s.IoMapping.IoMappings.CollectionChanged += IoMappings_CollectionChanged;
                s.IoMapping.EveryIoMappingInfoPropertyChanged += IoMapping_EveryIoMappingInfoPropertyChanged;
            }
            // A device inserted after a grouped device joins that group as a plain member, never
            // as master. If the previous node is not a device or has no group, Group is left as it
            // is.
            if(previousNode is NodeInfo_ECAT_DeviceBase preDeviceBase && preDeviceBase.Group != null)
            {
                newDevice.Group = Group.GetGroupMember(preDeviceBase.Group.GroupName);
                foreach (var sub in newDevice.SubDevices)
                {
                    sub.Group = Group.GetGroupMember(preDeviceBase.Group.GroupName);
                }
            }
            // Raised only on the success path, after all registration is done.
            OnECatTagChanged();
            return MyResult<Guid>.OK(newNodeId);
        }

        /// <summary>
        /// Validates a multi insert and works out how many devices fit. Every out value is preset
        /// first, so an early failure leaves outPreNode and deviceInfo null, an empty address list,
        /// and both counts equal to the requested count.
        /// </summary>
        public virtual MyResult CheckInsertMultiSlaves(
            uint insertSlavesCount,
            Guid previousNodeId,
            int newSlaveDeviceId,
            SolsaVel.ProjectFile.V0008.Port previousPortType,
            bool isNeedToAskUser,
            out NodeInfo_ECAT_Base outPreNode,
            out List<uint> availableAddresses,
            out uint newInsertSlaveCount,
            out uint slaveCount,
            out SolsaVel.ProjectFile.V0008.PhysicsType previousPhysicsType,
            out IDevice deviceInfo)
        {
            outPreNode = null;
            availableAddresses = new List<uint>();
            newInsertSlaveCount = insertSlavesCount;
            slaveCount = insertSlavesCount;
            previousPhysicsType = SolsaVel.ProjectFile.V0008.PhysicsType.None;
            deviceInfo = null;

            var pre = Nodes.FirstOrDefault(x => x.Id == previousNodeId);

            if (pre == null || !(pre is NodeInfo_ECAT_Base previousNode))
            {
                return MyResult<Guid>.Failure(
                    string.Format(Message_EtherCAT.ErrorCannotFindNodeByNodeId, previousNodeId));
            }

            outPreNode = previousNode;

            // This is the attach port on the previous node. Its PhysicsType is passed out so that
            // later links in a chain use ports of the same physics type.
            var currentPort = previousNode.Ports.FirstOrDefault(x => x.Port == previousPortType);

            if (currentPort == null)
            {
                return MyResult<Guid>.Failure(
                    string.Format(Message_EtherCAT.ErrorCannotFindPortInNode, pre.Id));
            }

            previousPhysicsType = currentPort.PhysicsType;
            deviceInfo = DiaReader.GetEsiDeviceInfo(newSlaveDeviceId);

            if (deviceInfo == null)
            {
                return MyResult<Guid>.Failure(Message_EtherCAT.ErrorCannotFindEsiDeviceIdByDiaDeviceId);
            }

            //计算需要的从站总和
            var connectSubDeviceCount = 1 + deviceInfo.SubDeviceList.Count();
            // Each device takes one address for itself plus one per ESI sub-device. For example, 3
            // devices with 2 sub-devices each need 3 * (1 + 2) = 9 addresses.
            slaveCount = insertSlavesCount * (uint)connectSubDeviceCount;

            // GetAvaileCount gives a capacity count for this device type and GetAvailableAddrList
            // gives the concrete free addresses; both must cover slaveCount.
            var address = GetAvaileCount(deviceInfo);

            if (!address.Result)
            {
                return MyResult<Guid>.Failure(address.ErrorMessage);
            }

            var availableAddressesResult = GetAvailableAddrList(deviceInfo);

            if (!availableAddressesResult.Result)
            {
                return MyResult<Guid>.Failure(availableAddressesResult.ErrorMessage);
            }

            availableAddresses = availableAddressesResult.ReturnValue;

            if (address.ReturnValue < slaveCount || availableAddresses.Count < slaveCount)
            {
                // The count shrinks to whole devices by integer division. For example, a capacity
                // of 7 with 9 free addresses at 3 per device gives realCount = 7 / 3 = 2.
                // slaveCount keeps the originally requested total.
                var realCount = Math.Min(address.ReturnValue, availableAddresses.Count) / connectSubDeviceCount;

                var r = AskToContinueInsertDevice((int)realCount, deviceInfo, previousNode);

                // Any answer other than Yes returns a failure with an empty error message.
                if (r != MyDialogResult.Yes)
                {
                    return MyResult<Guid>.Failure(string.Empty);
                }

                insertSlavesCount = (uint)realCount;
            }

            newInsertSlaveCount = insertSlavesCount;

            return MyResult.OK();
        }

        /// <summary>
        /// 插入多个Slave
        /// </summary>
        /// <param name="isNeedToAskUser">是否需要询问用户是否在空白段组成多个</param>
        public virtual MyResult<Guid> InsertMultiSlaves(
            uint insertSlavesCount,
            Guid previousNodeId,
            int newSlaveDeviceId,
            SolsaVel.ProjectFile.V0008.Port previousPortType,
            bool isNeedToAskUser = true)
        {
            // The check may lower the count (after user confirmation), and it supplies the
            // previous node, the physics type to chain on and the ESI device info.
            var checkResult = CheckInsertMultiSlaves(insertSlavesCount, previousNodeId, newSlaveDeviceId, previousPortType, isNeedToAskUser,
                out var outPreNode, out var availableAddresses, out var newInsertSlaveCount, out var slaveCount, out var previousPhysicsType, out var deviceInfo);

            // The possibly reduced count is taken before the success check, but a failed check
            // returns right after, so the value is only used on success.
            insertSlavesCount = newInsertSlaveCount;

            if (!checkResult)
            {
                return MyResult<Guid>.Failure(checkResult.ErrorMessage);
            }

            var previousDeviceAddress = (uint)0;

            var pre = outPreNode;
            // previousDeviceAddress is the pivot for address numbering. It stays 0 when the
            // previous node is not a device.
            if (pre is NodeInfo_ECAT_DeviceBase deviceBase)
            {
                previousDeviceAddress = deviceBase.Information.StationAddress;
                availableAddresses = availableAddresses.OrderBy(x => x).ToList();
                availableAddresses =
                    availableAddresses.Where(x => x > previousDeviceAddress).Concat(
                            availableAddresses.Where(x => x < previousDeviceAddress))
                        .ToList();
            }

            var list = new List<NodeInfo_ECAT_DeviceBase>();

            // This is a template created with address 0. Each iteration clones the previous clone,
            // so every inserted device is a distinct instance of the same device id.
            var newDevice = new NodeInfo_ECAT_Device(newSlaveDeviceId, 0, OverwriteManager);

            var newNodeId = previousNodeId;

            for (var i = 0; i < insertSlavesCount; i++)
            {
                // Only the first insertion can pass true as the ask flag, and only when
                // isNeedToAskUser is set.
                var needToAskUser = (i == 0);

                newDevice = newDevice.Clone();

                var insertResult = InsertSlave(
                    pre,
                    newDevice,
                    previousPortType,
                    needToAskUser && isNeedToAskUser);

                if (!insertResult.Result)
                {
                    return MyResult<Guid>.Failure(insertResult.ErrorMessage);
                }

                // list holds each device followed by its sub-devices in chain order, which is the
                // order addresses are assigned in below.
                list.Add(newDevice);
                if (newDevice.SubDevices.Any())
                {
                    foreach (var e in newDevice.SubDevices)
                    {
                        list.Add(e);
                    }
                }
                newNodeId = insertResult.ReturnValue;

                // After every device except the last, the next clone attaches to the device just
                // inserted, on its first port that is not NONE and has the same physics type as
                // the original attach port.
                if (i + 1 < insertSlavesCount)
                {
                    pre = newDevice;
                    var connectPort = pre.Ports
                        .FirstOrDefault(x => x.Port != SolsaVel.ProjectFile.V0008.Port.NONE && x.PhysicsType == previousPhysicsType);

                    if (connectPort == null)
                    {
                        return MyResult<Guid>.Failure(Message_EtherCAT.ErrorCannotFindConnectPort);
                    }

                    previousPortType = connectPort.Port;
                }

            }

            // Free addresses are read again after the insertions, then sorted and rotated so
            // numbering continues above the previous device and wraps to lower values. For
            // example, free {1,3,6,8} after a device at 5 gives 6,8,1,3. With pivot 0 the order is
            // simply ascending, and 0 itself is dropped by both filters.
            var availableAddressesResult = GetAvailableAddrList(deviceInfo);

            if (!availableAddressesResult.Result)
            {
                return MyResult<Guid>.Failure(availableAddressesResult.ErrorMessage);
            }

            availableAddresses = availableAddressesResult.ReturnValue;
            var ordered = availableAddresses.OrderBy(x => x).ToList();
            availableAddresses = ordered.Where(x => x > previousDeviceAddress)
                .Concat(ordered.Where(x => x < previousDeviceAddress)).ToList();

            var index = 0;
            foreach (var slave in list)
            {
                // slaveCount bounds the assignment. A list longer than slaveCount fails with
                // ErrorQuantityAccumulation instead of taking further addresses.
                if (index >= slaveCount)
                {
                    return MyResult<Guid>.Failure(Message_EtherCAT.ErrorQuantityAccumulation);
                }

                var address = availableAddresses[index];
                slave.Information.StationAddress = address;
                index++;
            }

            // Subscriptions and Slaves.AddRange happen only after every address is assigned, so an
            // earlier failure returns before any of these devices reach Slaves or get subscribed.
            foreach (var slave in list)
            {
                slave.IoMapping.IoMappings.CollectionChanged += IoMappings_CollectionChanged;
                slave.IoMapping.EveryIoMappingInfoPropertyChanged += IoMapping_EveryIoMappingInfoPropertyChanged;
            }

            this.Slaves.AddRange(list);

            // outPreNode is always the original previous node, whatever the loop did to pre.
            if(outPreNode is NodeInfo_ECAT_DeviceBase preDeviceBase && preDeviceBase.Group != null)
            {
                // Every new device, sub-devices included, joins the original previous node's group
                // as a member.
                list.ForEach(x => x.Group = Group.GetGroupMember(preDeviceBase.Group.GroupName));
            }

            OnECatTagChanged();
            // Returns the Id from the last successful InsertSlave, or previousNodeId itself when
            // the count is 0.
            return MyResult<Guid>.OK(newNodeId);
        }

        /// <summary>
        /// Builds a group from the first count slaves hanging off the port that feeds the master's
        /// port A. That port A must be MII, none of the chosen slaves may already be grouped, and
        /// the name must be unused. When isFix is false and CanTurnToNonFixedMode refuses, the
        /// method returns OK without creating any group.
        /// </summary>
        public MyResult AddGroup(string groupName, Guid groupMasterNodeId, uint count, bool isFix = true)
        {
            if (string.IsNullOrWhiteSpace(groupName))
            {
                return MyResult.Failure(Message_EtherCAT.ErrorEmptyGroupName);
            }

            var groupMaster = Slaves.FirstOrDefault(x => x.Id == groupMasterNodeId);
            if (groupMaster == null)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCanNotFindTheSlave);
            }
            if (!groupMaster.PortA.IsMII)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorOnlyWorkWithMiiInput);
            }
            // pre is the peer port that the master's port A connects to. The slaves reachable from
            // that port, as listed by GetAllSlaveConnectedToSpecificPort, are the candidates.
            var pre = groupMaster.PortA.ConnectTo;
            var preP = pre.Node.Ports.FirstOrDefault(x => x.Port == pre.Port);
            var allSlave = GetAllSlaveConnectedToSpecificPort(preP, 0u);
            if (allSlave.Count < count)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorHotConnectMemberCount);
            }
            var groupMemberWillBeAdded = allSlave.Take((int)count).ToList();
            if (groupMemberWillBeAdded.Any(x => x.Group != null))
            {
                return MyResult.Failure(Message_EtherCAT.ErrorAddGroupWithExistGroup);
            }
            if (Slaves.Any(x => x.Group != null && x.Group.GroupName == groupName))
            {
                return MyResult.Failure(Message_EtherCAT.ErrorDuplicatedGroupName);
            }
            NodeInfo_ECAT_DeviceBase ownerDevice = null;
            var ownerSubDevicesList = new List<NodeInfo_ECAT_DeviceBase>();
            if (!isFix && !CanTurnToNonFixedMode(allSlave, groupMemberWillBeAdded, out ownerDevice, out ownerSubDevicesList))
            {
                return MyResult.OK();
            }
            // The group version is 0x12 by default and 0x134 when the master's ESI info has
            // IdentificationReg134 set to true.
            ushort groupVersion = 0x12;
            if (groupMaster.DeviceInfo.Info != null)
            {
                if (groupMaster.DeviceInfo.Info.IdentificationReg134.HasValue &&
                    groupMaster.DeviceInfo.Info.IdentificationReg134.Value)
                {
                    groupVersion = 0x134;
                }
            }
            // The first selected slave gets the master entry (the trailing argument passed as 0),
            // and every other selected slave gets a member entry under the same name.
            groupMemberWillBeAdded[0].Group = Group.GetGroupMaster(groupName, groupVersion, 0);
            foreach (var item in groupMemberWillBeAdded.Skip(1))
            {
                item.Group = Group.GetGroupMember(groupName);
            }
            if (!isFix)
            {
                // In the non-fixed path, the five-argument TurnFixToNonFixMode produces the
                // result, and OnECatTagChanged is not raised here.
                return TurnFixToNonFixMode(groupMemberWillBeAdded[0], groupMemberWillBeAdded, ownerDevice, ownerSubDevicesList, groupName);
            }
            OnECatTagChanged();
            return MyResult.OK();
        }

        /// <summary>
        /// Resizes an existing group to count slaves starting from its master. groupMaster.Group is
        /// dereferenced, so the slave must already be in a group. Selected slaves that belong to
        /// another group cause a failure.
        /// </summary>
        public MyResult EditGroup(Guid groupMasterNodeId, uint count)
        {
            var groupMaster = Slaves.FirstOrDefault(x => x.Id == groupMasterNodeId);
            if (groupMaster == null)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCanNotFindTheSlave);
            }
            // A non-fixed master has no port A connection: its chain starts at the master itself.
            var pre = groupMaster.PortA.ConnectTo;
            var preP = pre?.Node.Ports.FirstOrDefault(x => x.Port == pre.Port);
            // With no peer port, the candidate list is the master followed by every slave
            // reachable from each of its non-input ports.
            var allSlave = preP != null ? GetAllSlaveConnectedToSpecificPort(preP, 0u)
                : new List<NodeInfo_ECAT_DeviceBase> { groupMaster }.Concat(groupMaster.Ports.Where(x => x != null && !x.Input).SelectMany(x => GetAllSlaveConnectedToSpecificPort(x))).ToList();
            if (allSlave.Count < count)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorHotConnectMemberCount);
            }
            var groupMemberWillBeAdded = allSlave.Take((int)count).ToList();
            if (groupMemberWillBeAdded.Any(x => x.Group != null && x.Group.GroupName != groupMaster.Group.GroupName))
            {
                return MyResult.Failure(Message_EtherCAT.ErrorAddGroupWithExistGroup);
            }
            var groupName = groupMaster.Group.GroupName;
            // Slaves currently in the group but outside the new selection are the ones to drop.
            var beRemovedDeviceList = this.Slaves.Where(x => x.Group != null && x.Group.GroupName == groupName)
                .Except(groupMemberWillBeAdded).ToList();
            var isFix = (groupMaster.PortA.ConnectTo == null);
            if (beRemovedDeviceList.Any())
            {
                // When the master's port A has no connection, the dropped devices are deleted from
                // Slaves after a Yes from the user; declining returns OK with nothing changed.
                // Otherwise the dropped devices only lose their group entry.
                if (isFix)
                {
                    var r = MessageService.DialogShow(
                                   string.Format(Message_EtherCAT.HintModifyGroupDeleteDevice, beRemovedDeviceList.Count()), Message_EtherCAT.HotConnect,
                                   System.Windows.Forms.MessageBoxButtons.YesNo);
                    if (r != MyDialogResult.Yes)
                    {
                        return MyResult.OK();
                    }
                    // The kept chain must no longer lead to the deleted devices.
                    beRemovedDeviceList.Select(x => x.PortA.ConnectTo.Node.Ports.FirstOrDefault(y => y.Input == false && (y.ConnectTo != null) && (ReferenceEquals(y.ConnectTo.Node, x)))).ForEach(port => port.ConnectTo = null);
                    // This runs after the ports have been cut, so every dropped device leaves
                    // Slaves.
                    Slaves.RemoveRange(beRemovedDeviceList);
                }
                else
                {
                    beRemovedDeviceList.ForEach(x => x.Group = null);
                }
            }
            // Only ungrouped slaves get a new member entry, so the master and existing members
            // keep their current Group objects.
            groupMemberWillBeAdded.Where(x => x.Group == null).ForEach(x => x.Group = Group.GetGroupMember(groupName));
            OnECatTagChanged();
            return MyResult.OK();
        }

        /// <summary>
        /// Finds the group's master by name; the group counts as non-fixed when the master's port A
        /// has no connection.
        /// </summary>
        public MyResult<bool> IsGroupNonFixed(string groupName)
        {
            var ownerDevice = Slaves.FirstOrDefault(x => x.Group != null && x.Group.GroupName == groupName && x.Group.IsGroupMaster);
            if (ownerDevice == null)
            {
                return MyResult<bool>.Failure
                       (
                           Message_EtherCAT.ErrorCanNotFindTheSlave + ":" + groupName
                       );
            }
            return MyResult<bool>.OK(ownerDevice.PortA.ConnectTo == null);
        }

        /// <summary>
        /// By name: returns OK without change when the master's port A has no connection, when
        /// canNonFix is false, or when CanTurnToNonFixedMode refuses. Otherwise every current group
        /// member is passed to the five-argument overload.
        /// </summary>
        public MyResult TurnFixToNonFixMode(string groupName, bool canNonFix)
        {
            var groupMaster = Slaves.FirstOrDefault(x => x.Group != null && x.Group.GroupName == groupName && x.Group.IsGroupMaster);
            if (groupMaster == null)
            {
                return MyResult.Failure
                       (
                           Message_EtherCAT.ErrorCanNotFindTheSlave + ":" + groupName
                       );
            }
            if (groupMaster.PortA.ConnectTo == null)
            {
                return MyResult.OK();
            }
            if (!canNonFix)
            {
                return MyResult.OK();
            }
            var allSlaveInGroup = Slaves.Where(x => x.Group != null && x.Group.GroupName == groupName).ToList();
            var pre = groupMaster.PortA.ConnectTo;
            var preP = pre.Node.Ports.FirstOrDefault(x => x.Port == pre.Port);
            var allSlave = GetAllSlaveConnectedToSpecificPort(preP, 0u);
            NodeInfo_ECAT_DeviceBase ownerDevice;
            List<NodeInfo_ECAT_DeviceBase> ownerSubDevicesList;
            if (!CanTurnToNonFixedMode(allSlave, allSlaveInGroup, out ownerDevice, out ownerSubDevicesList))
            {
                return MyResult.OK();
            }
            return TurnFixToNonFixMode(groupMaster, allSlaveInGroup, ownerDevice, ownerSubDevicesList, groupName);
        }

        /// <summary>
        /// By master Id: unlike the name overload, a master whose port A is missing or unconnected
        /// is a failure here rather than OK.
        /// </summary>
        public MyResult TurnFixToNonFixMode(Guid groupMasterNodeId, bool canNonFix)
        {
            var groupMaster = Slaves.FirstOrDefault(x => x.Id == groupMasterNodeId);
            if (groupMaster == null)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCanNotFindTheSlave);
            }
            if (groupMaster.Group == null)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCanNotFindTheSlave);
            }
            if (groupMaster.PortA == null || groupMaster.PortA.ConnectTo == null)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCanNotFindTheSlave + ":" + groupMaster.Group.GroupName);
            }
            if (!canNonFix)
            {
                return MyResult.OK();
            }
            var groupName = groupMaster.Group.GroupName;
            // The group's members are collected by name from Slaves. The full chain fed by the
            // master's peer port is given to CanTurnToNonFixedMode, which also returns the owner
            // device and its sub-devices for the conversion.
            var allSlaveInGroup = Slaves.Where(x => x.Group != null && x.Group.GroupName == groupName).ToList();
            var pre = groupMaster.PortA.ConnectTo;
            var preP = pre.Node.Ports.FirstOrDefault(x => x.Port == pre.Port);
            var allSlave = GetAllSlaveConnectedToSpecificPort(preP, 0u);
            NodeInfo_ECAT_DeviceBase ownerDevice;
            List<NodeInfo_ECAT_DeviceBase> ownerSubDevicesList;
            if (!CanTurnToNonFixedMode(allSlave, allSlaveInGroup, out ownerDevice, out ownerSubDevicesList))
            {
                return MyResult.OK();
            }
            return TurnFixToNonFixMode(groupMaster, allSlaveInGroup, ownerDevice, ownerSubDevicesList, groupName);
        }
    }
}
