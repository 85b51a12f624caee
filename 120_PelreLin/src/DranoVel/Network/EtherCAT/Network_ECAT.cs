/*
 * Manages hot-connect groups among the EtherCAT slaves, checks the configuration before compiling,
 * splices new devices into the chain and orders devices for data flow. Each slave may carry a
 * Group shared by name with other members, and the member flagged IsGroupMaster heads it. A group
 * whose master has an unconnected PortA counts as non-fixed: removing it deletes its devices from
 * Slaves, while removing a fixed group only clears each member's Group. Group removal and
 * InsertSlave finish by calling OnECatTagChanged after they change the topology; RenameGroup does
 * not call it.
 */
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Language;
using SolsaVel.Common.Interface.DescriptionFile.ESI;

using PelreLin.DranoVel.Network.EtherCAT.HotConnect;
using SolsaVel.Define.Enum;
using System.Runtime;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    public partial class Network
    {
        /// <summary>
        /// Returns OK at once when no slave is grouped, and in that case raises no change
        /// notification. Otherwise it removes each group in turn and returns the first failing
        /// result, leaving groups removed earlier in the loop already removed.
        /// </summary>
        public MyResult RemoveAllGroups()
        {
            var deviceWithGroups = Slaves.Where(x => x.Group != null);
            if (!deviceWithGroups.Any())
            {
                return MyResult.OK();
            }

            // Copying the names into a HashSet means a group with several members is removed once.
            // It also means the loop does not enumerate the lazy query over Slaves while
            // RemoveGroup is changing Slaves.
            foreach (var groupName in new HashSet<string>(deviceWithGroups.Select(x => x.Group.GroupName)))
            {
                var removeGroupResult = this.RemoveGroup(groupName);
                if (!removeGroupResult.Result)
                {
                    return removeGroupResult;
                }
            }

            this.OnECatTagChanged();
            return MyResult.OK();
        }
        /// <summary>
        /// Fails with the group name appended to the message, for example "...:G1". If the user
        /// declines the confirmation, it returns OK and changes nothing, so callers cannot tell a
        /// cancel from a removal.
        /// </summary>
        public MyResult RemoveNonFixedGroup(string groupName)
        {
            // Materialised with ToList so that the later RemoveRange on Slaves does not enumerate
            // a query over the list it is modifying.
            var beRemovedDeviceList = Slaves.Where(x => x.Group != null && x.Group.GroupName == groupName).ToList();
            if (!beRemovedDeviceList.Any())
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCanNotFindTheSlave + ":" + groupName);
            }

            // Holds the member flagged as master, or null when no member carries the flag.
            var beRemovedDevice = beRemovedDeviceList.FirstOrDefault(x => x.Group.IsGroupMaster);
            if (!RemoveNonFixGroupIfNeedUsersAgree(beRemovedDeviceList))
            {
                return MyResult.OK();
            }

            this.RemoveNodeFromNonFixMasterList(beRemovedDevice);
            Slaves.RemoveRange(beRemovedDeviceList);

            this.OnECatTagChanged();
            return MyResult.OK();
        }
        /// <summary>
        /// Returns true when removal may go ahead, either because no master is among the devices or
        /// because the user chose Yes.
        /// </summary>
        private bool RemoveNonFixGroupIfNeedUsersAgree(List<NodeInfo_ECAT_DeviceBase> beRemovedList)
        {
            // Sorting on the master flag puts master devices first, so the first entry is a
            // master whenever any device in the list is a master.
            beRemovedList = beRemovedList.OrderByDescending(x => x.Group.IsGroupMaster).ToList();
            // The dialog is shown whenever a group master is among the devices being removed.
            if (beRemovedList[0].Group.IsGroupMaster)
            {
                var beRemovedGroupCount = beRemovedList.Count;
                if (beRemovedGroupCount < 1)
                {
                    return true;
                }

                // The dialog is given the number of devices that will be deleted.
                var dialog = new DialogRemoveHotConnectGroup(beRemovedGroupCount);
                return dialog.ShowDialog() == MyDialogResult.Yes;
            }

            return true;
        }
        /// <summary>
        /// Treats the group as fixed or non-fixed depending on whether its master's input port is
        /// connected. A non-fixed group is passed to RemoveNonFixedGroup. For a fixed group the
        /// devices and their links stay and only the grouping is dissolved.
        /// </summary>
        public MyResult RemoveGroup(string groupName)
        {
            var beRemovedGroup = Slaves.Where(x => x.Group != null && x.Group.GroupName == groupName);
            if (!beRemovedGroup.Any())
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCanNotFindTheSlave + ":" + groupName);
            }

            if (beRemovedGroup.FirstOrDefault(x => x.Group.IsGroupMaster).PortA.ConnectTo == null)
            {
                return this.RemoveNonFixedGroup(groupName);
            }

            // This enumerates the lazy query once, setting Group to null on every matching slave.
            beRemovedGroup.ForEach(x => x.Group = null);

            this.OnECatTagChanged();
            return MyResult.OK();
        }
        /// <summary>
        /// Checks run in this order: blank name, unknown id, ungrouped node, non-master node, then
        /// a name clash with another master. Only the outcome of the first failing check is
        /// reported.
        /// </summary>
        public MyResult RenameGroup(Guid groupMasterNodeId, string groupName)
        {
            if (string.IsNullOrWhiteSpace(groupName))
            {
                return MyResult.Failure(Message_EtherCAT.ErrorEmptyGroupName);
            }

            var member = this.Slaves.FirstOrDefault(x => x.Id.Equals(groupMasterNodeId));
            if (member is null)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCanNotFindTheSlave);
            }

            if (member.Group is null)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorNotCreateGroup);
            }

            if (!member.Group.IsGroupMaster)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorRenameOnlyOnHeader);
            }

            // The master being renamed is excluded from the search, so renaming it to its current
            // name succeeds. Example: masters id1 "A" and id2 "B"; renaming id1 to "B" fails,
            // while renaming id1 to "A" passes.
            if (this.Slaves.Any(x => x.Id != groupMasterNodeId && x.Group != null && x.Group.IsGroupMaster && x.Group.GroupName == groupName))
            {
                return MyResult.Failure(Message_EtherCAT.ErrorDuplicatedGroupName);
            }

            // The old name is captured first because the rename loop changes the master's own
            // GroupName partway through the enumeration, and a predicate that read member.Group
            // directly would then stop matching the remaining members.
            string oldGroupName = member.Group.GroupName;
            this.Slaves.Where(x => x.Group != null && x.Group.GroupName == oldGroupName).ForEach(x =>
            {
                (x.Group as HotConnect.Group).GroupName = groupName; // rename all relative group
            });
            return MyResult.OK();
        }

        /// <summary>
        /// The node must have an MII input port that is connected to a parent. Candidates are the
        /// slaves reachable from that parent port, stopping at group masters.
        /// </summary>
        public MyResult<IEnumerable<NodeInfo_ECAT_DeviceBase>> GetGroupCandidate(Guid groupMasterNodeId)
        {
            var member = this.Slaves.FirstOrDefault(x => x.Id == groupMasterNodeId);
            if (member == null)
            {
                return MyResult<IEnumerable<NodeInfo_ECAT_DeviceBase>>.Failure(Message_EtherCAT.ErrorCanNotFindTheSlave);
            }
            if (!member.PortA.IsMII)
            {
                return MyResult<IEnumerable<NodeInfo_ECAT_DeviceBase>>.Failure(Message_EtherCAT.ErrorOnlyWorkWithMiiInput);
            }

            // An MII device whose input port is unconnected belongs to a non-fixed group.
            var parentPort = member.PortA.ConnectTo;
            if (parentPort == null)
            {
                return MyResult<IEnumerable<NodeInfo_ECAT_DeviceBase>>.Failure(Message_EtherCAT.ErrorCannotEditNonFixGroup);
            }
            // ConnectTo only records a node and a port id, so the parent node's actual port object
            // with that id is looked up for the traversal.
            var parentPortReal = parentPort.Node.Ports.FirstOrDefault(x => x.Port == parentPort.Port);

            var candidates = this.GetAllSlaveConnectedToSpecificPortUntilGroupMaster(parentPortReal);
            return MyResult<IEnumerable<NodeInfo_ECAT_DeviceBase>>.OK(candidates);
        }

        /// <summary>
        /// Returns the master first, then its members depth-first along output ports. Fails when
        /// the group has no master or when the master's input is unconnected, which marks a
        /// non-fixed group.
        /// </summary>
        public MyResult<IEnumerable<NodeInfo_ECAT_DeviceBase>> GetGroupMembers(string groupName)
        {
            // The group master is the start of the walk.
            var groupMaster = this.Slaves.FirstOrDefault(x => x.Group != null && x.Group.GroupName == groupName && x.Group.IsGroupMaster);
            if (groupMaster == null)
            {
                return MyResult<IEnumerable<NodeInfo_ECAT_DeviceBase>>.Failure(Message_EtherCAT.ErrorCanNotFindTheSlave);
            }
            if (groupMaster.PortA == null || groupMaster.PortA.ConnectTo == null)
            {
                return MyResult<IEnumerable<NodeInfo_ECAT_DeviceBase>>.Failure(Message_EtherCAT.ErrorCannotEditNonFixGroup);
            }

            var groupMembers = new List<NodeInfo_ECAT_DeviceBase>();

            // Use DFS algorithm to traverse all nodes starting from the group master
            var stack = new Stack<NodeInfo_ECAT_DeviceBase>();
            stack.Push(groupMaster);

            while (stack.Count > 0)
            {
                var currentNode = stack.Pop();
                groupMembers.Add(currentNode);

                // Iterate through all ports (output ports only) and add connected nodes that are not group masters
                foreach (PortEtherCAT port in currentNode.Ports.Where(x => !x.Input && x.ConnectTo != null).Reverse())
                {
                    var connectedNode = port.ConnectTo.Node as NodeInfo_ECAT_DeviceBase;

                    // A connected group master heads another group, so neither it nor the devices
                    // behind it are collected; grouped non-master devices are still included.
                    if (connectedNode.Group == null || !connectedNode.Group.IsGroupMaster)
                    {
                        stack.Push(connectedNode);
                    }
                }
            }
            return MyResult<IEnumerable<NodeInfo_ECAT_DeviceBase>>.OK(groupMembers);
        }

        /// <summary>
        /// All problems are collected rather than stopping at the first one, and returnErrors
        /// points at the same list from the start. Checks are: an ungrouped slave fed by a grouped
        /// device, a non-positive master identification value, duplicate identification values, tag
        /// generation, and per-slave ESI consistency.
        /// </summary>
        public virtual bool Compile(out IEnumerable<(Level level, string message)> returnErrors)
        {
            var defaultSafetyDataChecker = true;
            var errorList = new List<(Level level, string message)>();
            returnErrors = errorList;

            // Example: slave X has no group but its PortA connects to Y, a member of group G, so
            // an error is added.
            if (this.Slaves.Any(x => x.Group == null && x.PortA.ConnectTo is ConnectTo so && so.Node is NodeInfo_ECAT_DeviceBase target && target.Group != null))
            {
                errorList.Add((Level.Error, Message_EtherCAT.ErrorConnect));
            }

            if (this.Slaves.Any(x => x.Group != null && x.Group.IsGroupMaster && !(x.Group.IdentificationValue > 0)))
            {
                errorList.Add((Level.Error, Message_EtherCAT.ErrorIdentificationValueZero));
            }
            // Example: two masters both with IdentificationValue 5 form a GroupBy bucket of count
            // 2, so an error is added.
            if (this.Slaves.Where(x => x.Group != null && x.Group.IsGroupMaster).GroupBy(x => x.Group.IdentificationValue).Any(x => x.Count() > 1))
            {
                errorList.Add((Level.Error, Message_EtherCAT.ErrorDuplicateIdentificationValue));
            }

            var apresult = GenerateEcatTagInfosBySecName(true);
            if (!apresult.Result)
            {
                errorList.Add((Level.Error, apresult.ErrorMessage));
            }

            var isSafetyDataOK = true;
            foreach (var slave in this.Slaves)
            {
                // The non-short-circuit & runs both consistency checks on every slave even after
                // one fails. An inconsistency is recorded at Error level using the warning message
                // text.
                if (!(defaultSafetyDataChecker & slave.CheckOriginPdoConsistensy() & slave.CheckOriginInitCmdConsistensy()))
                {
                    isSafetyDataOK = false;
                    errorList.Add((Level.Error, string.Format(Message_EtherCAT.WarningEsiInconsistency, slave.Information.Name)));
                }
            }

            // Any ESI inconsistency makes the result false; otherwise the result is true only when
            // no Error-level entry was collected.
            if (isSafetyDataOK)
            {
                return !errorList.Any(x => x.level == Level.Error);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the first Error-level message from the detailed overload, or "Unknown Error"
        /// when that overload failed without one. On success it repeats the group checks and only
        /// logs ESI inconsistencies as warnings.
        /// </summary>
        public virtual MyResult Compile()
        {
            var defaultSafetyDataChecker = true;

            if (!this.Compile(out var errorList))
            {
                var errors = errorList.Where(x => x.level == Level.Error);
                if (errors.Any())
                {
                    // A null message is turned into an empty string so Failure never receives
                    // null.
                    return MyResult.Failure(errors.First().message ?? string.Empty);
                }
                else
                {
                    return MyResult.Failure("Unknown Error");
                }
            }

            if (this.Slaves.Any(x => x.Group == null && x.PortA.ConnectTo is ConnectTo so && so.Node is NodeInfo_ECAT_DeviceBase target && target.Group != null))
            {
                return MyResult.Failure(Message_EtherCAT.ErrorConnect);
            }

            if (this.Slaves.Any(x => x.Group != null && x.Group.IsGroupMaster && !(x.Group.IdentificationValue > 0)))
            {
                return MyResult.Failure(Message_EtherCAT.ErrorIdentificationValueZero);
            }
            if (this.Slaves.Where(x => x.Group != null && x.Group.IsGroupMaster).GroupBy(x => x.Group.IdentificationValue).Any(x => x.Count() > 1))
            {
                return MyResult.Failure(Message_EtherCAT.ErrorDuplicateIdentificationValue);
            }

            foreach (var slave in this.Slaves)
            {
                if (!(defaultSafetyDataChecker & slave.CheckOriginPdoConsistensy() & slave.CheckOriginInitCmdConsistensy()))
                {
                    Log.Warn(string.Format(Message_EtherCAT.WarningEsiInconsistency, slave.Information.Name));
                }
            }

            return MyResult.OK();
        }

        internal void RaiseNodeReconnectedEvent(Guid movingNodeId, Guid attachToNodeId)
        {
            // The null-conditional call makes this a no-op when nothing is subscribed.
            NodeReconnectedEvent?.Invoke(movingNodeId, attachToNodeId);
        }



        /// <summary>
        /// Inserts newDevice behind the port previousPortType of previousNode and returns the new
        /// device's id. A free port is linked directly. A port held by a sub-device is refused. A
        /// port held by a device is spliced behind the new device when a compatible free output
        /// exists, and otherwise the downstream chain is replaced. A user cancel returns a Failure
        /// with an empty message.
        /// </summary>
        internal virtual MyResult<Guid> InsertSlave(NodeInfo_ECAT_Base previousNode, NodeInfo_ECAT_Device newDevice, Port previousPortType, bool isNeedToAskUser)
        {
            if (previousNode is null)
            {
                return MyResult<Guid>.Failure(Message_EtherCAT.ErrorEmptyPreviousNode);
            }
            if (newDevice is null)
            {
                return MyResult<Guid>.Failure(Message_EtherCAT.ErrorEmptyNewDevice);
            }

            //Different device, delete all connect information
            newDevice.Ports.ForEach(x =>
            {
                if (x.ConnectTo != null && x.ConnectTo.Node is NodeInfo_ECAT_Device)
                {
                    x.ConnectTo = null;
                }
            });
            newDevice.SubDevices.ForEach(newSubDevice =>
            {
                newSubDevice.Ports.Where(x => !x.Input).ForEach(x =>
                {
                    if (x.ConnectTo != null && x.ConnectTo.Node is NodeInfo_ECAT_Device)
                    {
                        x.ConnectTo = null;
                    }
                });
            });

            var previousSubsitutePort = previousNode.Ports.FirstOrDefault(x => x.Port == previousPortType);

            // Check port type
            if (!SolsaVel.Common.Interface.DescriptionFile.ESI.EsiExtension.Includes(previousSubsitutePort.PhysicsType, newDevice.PortA.PhysicsType))
            {
                return MyResult<Guid>.Failure(Message_EtherCAT.ErrorPhysicsDifferent);
            }


            // not allow to connect sub-device to device
            if (previousSubsitutePort.ConnectTo?.Node is NodeInfo_ECAT_SubDevice subDevice)
            {
                return MyResult<Guid>.Failure(Message_EtherCAT.ErrorCannotInsertDeviceIntoJunction);
            }

            if (null == previousSubsitutePort.ConnectTo)
            {
                // EtherCAT port is pure insert, not cover original device
                previousSubsitutePort.ConnectTo = new ConnectTo(newDevice, 0);
                newDevice.PortA.ConnectTo = new ConnectTo(previousNode, previousPortType);
            }
            else
            {
                var oldConnectedSlave = previousSubsitutePort.ConnectTo;

                var isHadRedundancyDevice = false;
                var candidates = new List<NodeInfo_ECAT_DeviceBase>() { newDevice };
                candidates.AddRange(newDevice.SubDevices);
                // Reversing makes sub-devices be tried before the device itself, starting from the
                // last one: [dev, s1, s2] becomes [s2, s1, dev].
                candidates.Reverse();

                foreach (var status in candidates)
                {
                    // The free output port must accept the physics type of the input port of the
                    // slave being displaced.
                    var newNextPort = status.Ports.FirstOrDefault(x => !x.Input && x.ConnectTo == null && SolsaVel.Common.Interface.DescriptionFile.ESI.EsiExtension.Includes(x.PhysicsType, oldConnectedSlave.Node.PortA.PhysicsType));
                    if (newNextPort != null)
                    {
                        if (isNeedToAskUser)
                        {
                            var result = ConfirmInsert();
                            if (result != MyDialogResult.Yes)
                            {
                                return MyResult<Guid>.Failure(string.Empty);
                            }
                        }

                        // Both directions of each link are written, previous port to newDevice and
                        // newNextPort to the displaced slave, so traversals from either side see
                        // the same chain.
                        previousSubsitutePort.ConnectTo = new ConnectTo(newDevice, 0);
                        newDevice.PortA.ConnectTo = new ConnectTo(previousNode, previousPortType);
                        newNextPort.ConnectTo = new ConnectTo(oldConnectedSlave.Node, 0);
                        oldConnectedSlave.Node.PortA.ConnectTo = new ConnectTo(status, newNextPort.Port);
                        isHadRedundancyDevice = true;
                        break;
                    }
                }
                if (!isHadRedundancyDevice)
                {
                    // The slaves to remove are collected while the port still points downstream,
                    // since the traversal starts from that link.
                    var needRemovedSlaves = GetAllSlaveConnectedToSpecificPort(previousSubsitutePort);
                    if (isNeedToAskUser && false == ConfirmRemoveHotConnect(needRemovedSlaves))
                    {
                        return MyResult<Guid>.Failure(string.Empty);
                    }

                    previousSubsitutePort.ConnectTo = null;
                    Slaves.RemoveRange(needRemovedSlaves);
                    previousSubsitutePort.ConnectTo = new ConnectTo(newDevice, 0);
                    newDevice.PortA.ConnectTo = new ConnectTo(previousNode, previousSubsitutePort.Port);
                }
            }

            this.OnECatTagChanged();
            return MyResult<Guid>.OK(newDevice.Id);
        }


        #region Virtual Method
        protected virtual int GetDeviceMaxCount(IEsiDevice deviceInfo)
        {
            // The base implementation ignores deviceInfo and allows MAX_DEVICES for any device
            // type.
            return MAX_DEVICES;
        }

        /// <summary>
        /// The count is the size of the available-address list; a failure from that list is passed
        /// on with its message.
        /// </summary>
        protected virtual MyResult<uint> GetAvaileCount(IDevice esiInfo = null)
        {
            var availeAddrResult = GetAvailableAddrList(esiInfo);
            if (!availeAddrResult.Result)
            {
                return MyResult<uint>.Failure(availeAddrResult.ErrorMessage);
            }
            return MyResult<uint>.OK((uint)availeAddrResult.ReturnValue.Count);
        }

        protected virtual List<NodeInfo_ECAT_DeviceBase> GetECatDataFlowForArVariable()
        {
            // By default, AR variables use the same device order as GetECatDataFlow.
            return GetECatDataFlow();
        }
        #endregion  Vitrual Method
        /// <summary>
        /// Order: devices reachable from the master's PortB without a group, then grouped ones,
        /// then each non-fixed master followed by the devices behind its output ports. Example:
        /// chain A, B (grouped), plus non-fixed master N feeding C gives [A, B, N, C].
        /// </summary>
        protected List<NodeInfo_ECAT_DeviceBase> GetECatDataFlow()
        {
            var connectedNodes = GetAllSlaveConnectedToSpecificPort(this.MasterNode.PortB);

            var groupedNodes = connectedNodes.Where(x => x.Group != null).ToList();
            var fixedNodes = connectedNodes.Except(groupedNodes).ToList();

            // Devices without a hot-connect group come first, grouped devices follow
            var sortedNodes = fixedNodes.ToList();
            if (groupedNodes.Any())
            {
                sortedNodes.AddRange(groupedNodes);
            }

            // Each non-fixed hot-connect master is followed by the devices behind its output ports
            foreach (var groupNode in NonFixedHotConnectMasters)
            {
                sortedNodes.Add(groupNode);
                // Null ports are skipped, and every output port of the master contributes its
                // downstream devices in port order.
                groupNode.Ports.Where(x => x != null && !x.Input).ForEach(x => sortedNodes.AddRange(GetAllSlaveConnectedToSpecificPort(x)));
            }
            return sortedNodes;
        }
    }
}
