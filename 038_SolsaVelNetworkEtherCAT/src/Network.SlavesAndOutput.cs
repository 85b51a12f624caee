/*
 * Provides editing and export operations on an EtherCAT network's device tree. It copies and
 * pastes a node, removes a slave alone or with the devices behind it, collects the devices
 * downstream of a port by walking output links, and writes ENI and tag INI files. Several editing
 * methods take a forReal flag; when it is false they run their checks and return before the step
 * that changes the topology. Removals follow one order: gather the devices to delete, ask
 * ConfirmRemoveSlaves, clear the upstream port, remove the devices from Slaves, then call
 * OnECatTagChanged. Copy and cut state is shared through CopyCutSourceElement, which CopyNode sets
 * through SetCopyNode and GetCopyCutPhysicsTypePortA and PasteCopyNode read.
 */
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using System;
using SolsaVel.Language;
using System.Collections.Generic;
using SolsaVel.Common.Utility;
using System.Linq;
using System.Text;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility.IO;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherCAT.Eni;
using SolsaVel.Network.EtherCAT.IoMapping;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile.V0008;
using MoreLinq;
using PortType = SolsaVel.ProjectFile.V0008.Port;
namespace SolsaVel.Network.EtherCAT
{
    public partial class Network : NetworkBase
    {
        /// <summary>
        /// Copy the specific node, this function will set the specific node as the copy source.
        /// </summary>
        public MyResult CopyNode(Guid nodeId, bool forReal)
        {
            // Searches Nodes rather than Slaves, so a master can be found here and then rejected
            // with its own message below.
            var currentNode = Nodes.FirstOrDefault(x => x.Id == nodeId);
            if (currentNode == null)
            {
                return MyResult.Failure(String.Format(Message_EtherCAT.ErrorCannotFindNode, nodeId));
            }

            //Can't Copy MasterDevice
            if (currentNode is NodeInfo_ECAT_Master)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCannotCopyMasterDevice);
            }

            //Can't Copy SubDevice
            if (currentNode is NodeInfo_ECAT_SubDevice)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCannotCopySubDevice);
            }

            // A dry run stops after validation and leaves the copy/cut state untouched.
            if (!forReal)
            {
                return MyResult.OK();
            }

            //Cancel Cut the original node
            if (CopyCutSourceElement.DataSourceFrom == CopyCutSource.SourceFrom.Ecat && CopyCutSourceElement.IsCut)
            {
                var cutDevice = Nodes.FirstOrDefault(x => x.Id == CopyCutSourceElement.Element.NodeId);
                if (cutDevice != null)
                {
                    (cutDevice as NodeInfo_ECAT_Device).NodeStatus = NodeEditStatus.Clean;
                    (cutDevice as NodeInfo_ECAT_Device).SubDevices.ForEach(x => x.NodeStatus = NodeEditStatus.Clean);
                }
            }

            // Only the node id is recorded; PasteCopyNode looks the device up again by this id and
            // clones it at paste time.
            var csElement = new BuildingBlock
            {
                NodeId = nodeId
            };

            SetCopyNode(false, csElement);

            return MyResult.OK();
        }

        /// <summary>
        /// Get copy/cut source node physic type
        /// </summary>
        public PhysicsType GetCopyCutPhysicsTypePortA()
        {
            // With no recorded copy/cut source there is no port type to report.
            if (CopyCutSourceElement.Element == null)
            {
                return PhysicsType.None;
            }

            var node = Nodes.FirstOrDefault(x => x.Id == CopyCutSourceElement.Element.NodeId);
            // A master source yields None rather than a Port A type.
            if (node is NodeInfo_ECAT_Master)
            {
                return PhysicsType.None;
            }

            // Returns the Port A physics type of the source device; a source id no longer present
            // in Nodes also yields None.
            return node != null ? (node as NodeInfo_ECAT_Device).PortA.PhysicsType : PhysicsType.None;
        }
        /// <summary>
        /// Paste the copied node
        /// </summary>
        public MyResult<Guid> PasteCopyNode(Guid dstNodeId, PortType dstPortType, bool forReal)
        {
            // The source is looked up among Slaves only, so a source that has since been removed
            // fails here with an empty message.
            var cutDevice = Slaves.FirstOrDefault(x => x.Id == CopyCutSourceElement.Element.NodeId);
            if (cutDevice == null)
            {
                return MyResult<Guid>.Failure(String.Empty);
            }

            var previousNode = Nodes.FirstOrDefault(x => x.Id == dstNodeId);
            if (previousNode == null)
            {
                return MyResult<Guid>.Failure(Message_EtherCAT.ErrorTargetNodeNotExist);
            }

            // The clone is made before the cut state is cleared below, so it still holds the
            // source's data; its Id is what a dry run returns.
            var cloneNewDevice = (cutDevice as NodeInfo_ECAT_Device).Clone();
            // For a copy the source stays recorded and can be pasted again. For a cut the record
            // is cleared, so a cut pastes once. Both branches return OK, and this runs before the
            // forReal check.
            MyResult<IFieldBusNode> work()
            {
                // The copy holders of the other network libraries are not in this tree: a copy keeps
                // its source here, and nothing else is to be set.
                if (!CopyCutSourceElement.IsCut)
                {
                    return MyResult<IFieldBusNode>.OK(null);
                }
                else
                {
                    CopyCutSourceElement.Clear();
                    return MyResult<IFieldBusNode>.OK(null);
                }
            }

            var workResult = work();
            if (!workResult.Result)
            {
                return MyResult<Guid>.Failure(workResult.ErrorMessage);
            }

            // A dry run reports the clone's Id without inserting it into the tree.
            if (!forReal)
            {
                return MyResult<Guid>.OK(cloneNewDevice.Id);
            }

            // InsertSlave attaches the clone to dstPortType of the target node, and its result is
            // passed straight back.
            return InsertSlave(cloneNewDevice, previousNode as NodeInfo_ECAT_Base, dstPortType);
        }

        /// <summary>
        /// Remove the slave and reconnect the slaves behind it to the previous device where possible
        /// </summary>
        public MyResult RemoveSlave(Guid nodeId, bool forReal)
        {
            // Only Slaves is searched, so the master cannot be removed through this method.
            var removeSlave = Slaves.FirstOrDefault(x => x.Id == nodeId);
            var beRemovedDeviceList = new List<NodeInfo_ECAT_DeviceBase>();

            if (removeSlave == null)
            {
                return MyResult.Failure(String.Format(Message_EtherCAT.ErrorCannotFindNode, nodeId));
            }

            if (removeSlave is NodeInfo_ECAT_SubDevice)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCannotRemoveSubDevice);
            }

            if (!forReal)
            {
                return MyResult.OK();
            }

            // A group master whose Port A is unconnected heads a group that is not on the line,
            // and the whole group goes through RemoveNonFixedGroup instead.
            if (removeSlave.Group != null && removeSlave.Group.IsGroupMaster)
            {
                if (removeSlave.PortA.ConnectTo == null)
                {
                    return RemoveNonFixedGroup(removeSlave.Group.GroupName);
                }
            }

            beRemovedDeviceList.Add(removeSlave);
            // With no connected output port the slave ends its line, so it alone is removed after
            // confirmation.
            if (!removeSlave.Ports.Any(x => x.ConnectTo != null && !x.Input))
            {
                // A declined confirmation returns OK with nothing changed; declining is not
                // reported as a failure.
                if (!ConfirmRemoveSlaves(beRemovedDeviceList))
                {
                    return MyResult.OK();
                }

                // The upstream device's port that pointed to this slave is cleared, so the
                // upstream device keeps no link to a removed node.
                removeSlave.PortA.ConnectTo.Node.Ports.FirstOrDefault(x => x.Port == removeSlave.PortA.ConnectTo.Port)
                    .ConnectTo = null;
                Slaves.RemoveRange(beRemovedDeviceList);
                OnECatTagChanged();
                return MyResult.OK();
            }

            // From here the slave has outgoing links; its sub-devices are removed together with
            // it.
            var ecatSlave = removeSlave as NodeInfo_ECAT_Device;
            beRemovedDeviceList.AddRange(ecatSlave.SubDevices);
            var externalOutputPorts = new List<PortEtherCAT>();
            // Only external output ports that actually lead somewhere are candidates for
            // reconnection.
            externalOutputPorts.AddRange(ecatSlave.GetAllExternalOutputPorts().Where(x => x.ConnectTo != null));

            // With no connected external output, the slave and its sub-devices are removed like an
            // end device.
            if (!externalOutputPorts.Any())
            {
                if (!ConfirmRemoveSlaves(beRemovedDeviceList))
                {
                    return MyResult.OK();
                }
                removeSlave.PortA.ConnectTo.Node.Ports.FirstOrDefault(x => x.Port == removeSlave.PortA.ConnectTo.Port)
                    .ConnectTo = null;
                Slaves.RemoveRange(beRemovedDeviceList);
                OnECatTagChanged();
                return MyResult.OK();
            }
            else
            {
                // Otherwise the branches behind the slave are handed over to the upstream device
                // where its free outputs allow.
                var previousDevice = removeSlave.PortA.ConnectTo.Node;
                // Candidates are upstream outputs that are free or currently lead to the slave
                // being removed; the latter is freed below and can be reused.
                var availablePreviousOutputPorts = previousDevice.Ports.Where(x => !x.Input && (x.ConnectTo == null || x.ConnectTo.Node == removeSlave)).ToList();
                var canReconnectedPorts = new Dictionary<PortEtherCAT, PortEtherCAT>();
                foreach (var availablePreviousOutputPort in availablePreviousOutputPorts)
                {
                    // Each candidate takes the first unmatched external port whose PhysicsType
                    // includes the candidate's type. For example, two candidates against three
                    // connected external ports reconnect at most two branches.
                    var externalSlave = externalOutputPorts.FirstOrDefault(x => x.PhysicsType.Includes(availablePreviousOutputPort.PhysicsType) && !canReconnectedPorts.ContainsKey(x));
                    if (externalSlave != null)
                    {
                        canReconnectedPorts.Add(externalSlave, availablePreviousOutputPort);
                    }
                }

                // Every branch left without a matching upstream port is deleted with all devices
                // behind it.
                foreach (var notCanReconnectedPort in externalOutputPorts.Except(canReconnectedPorts.Select(x => x.Key)))
                {
                    beRemovedDeviceList.AddRange(GetAllSlaveConnectedToSpecificPort(notCanReconnectedPort));
                }

                if (!ConfirmRemoveSlaves(beRemovedDeviceList))
                {
                    return MyResult.OK();
                }

                // The upstream link to the removed slave is cleared before rewiring, since the
                // loop below may reuse that same port.
                previousDevice.Ports.FirstOrDefault(x => x.Port == removeSlave.PortA.ConnectTo.Port).ConnectTo = null;
                foreach (var cRp in canReconnectedPorts)
                {
                    var externalPort = cRp.Key;
                    var availablePreviousOutputPort = cRp.Value;

                    // Both ends are written, so the link stays two-way: the upstream output points
                    // to the downstream device's Port A, and that Port A points back to the
                    // upstream port.
                    availablePreviousOutputPort.ConnectTo = new ConnectTo(externalPort.ConnectTo.Node, PortType.A);

                    externalPort.ConnectTo.Node.PortA.ConnectTo = new ConnectTo(previousDevice, availablePreviousOutputPort.Port);
                }
            }


            Slaves.RemoveRange(beRemovedDeviceList);
            OnECatTagChanged();
            return MyResult.OK();
        }

        /// <summary>
        /// Remove all devices which connected after the specific node
        /// </summary>
        public MyResult RemoveAllAfterSlaves(Guid beRemoveNodeId)
        {
            // Unlike RemoveSlave there is no forReal flag, so after confirmation this always
            // changes the tree.
            var removeSlave = Slaves.FirstOrDefault(x => x.Id == beRemoveNodeId);
            var beRemovedDeviceList = new List<NodeInfo_ECAT_DeviceBase>();

            if (removeSlave == null)
            {
                return MyResult.Failure(String.Format(Message_EtherCAT.ErrorCannotFindNode, beRemoveNodeId));
            }

            if (removeSlave is NodeInfo_ECAT_SubDevice)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCannotRemoveSubDevice);
            }

            if (removeSlave.Group != null && removeSlave.Group.IsGroupMaster)
            {
                if (removeSlave.PortA.ConnectTo == null)
                {
                    return RemoveNonFixedGroup(removeSlave.Group.GroupName);
                }
            }

            // The walk starts from the upstream port that feeds the slave, so the slave itself is
            // the first device collected, followed by everything downstream.
            var portEtherCAT = removeSlave.PortA.ConnectTo.Node.Ports.FirstOrDefault(x => x.Port == removeSlave.PortA.ConnectTo.Port);

            var toBeRemovedSlaves = GetAllSlaveConnectedToSpecificPort(portEtherCAT);
            beRemovedDeviceList.AddRange(toBeRemovedSlaves);

            if (!ConfirmRemoveSlaves(beRemovedDeviceList))
            {
                return MyResult.OK();
            }

            // Only the upstream port is cleared; the links among the removed devices stay on the
            // removed objects.
            portEtherCAT.ConnectTo = null;

            Slaves.RemoveRange(beRemovedDeviceList);
            OnECatTagChanged();
            return MyResult.OK();
        }

        /// <summary>
        /// Apply stack algorithm to get all node after node via port specified
        /// </summary>
        public List<NodeInfo_ECAT_DeviceBase> GetAllSlaveConnectedToSpecificPort(PortEtherCAT portEtherCAT, uint count = 0)
        {
            var result = new List<NodeInfo_ECAT_DeviceBase>();
            if (portEtherCAT.ConnectTo == null)
            {
                return result;
            }

            // Depth-first walk over output ports, starting at the device connected to the given
            // port.
            var stack = new Stack<NodeInfo_ECAT_DeviceBase>();
            stack.Push(portEtherCAT.ConnectTo.Node as NodeInfo_ECAT_DeviceBase);
            var i = 0;
            while (stack.Count > 0)
            {
                var node = stack.Pop();
                result.Add(node);

                // count limits how many devices are returned, and 0 means no limit. For example,
                // count 2 on A→B→C returns A and B.
                i++;
                if (count > 0 && i >= count)
                {
                    break;
                }

                // Output ports are pushed in reverse so the first listed port pops first. For
                // example, A with outputs to B then C, and B to D, yields A, B, D, C.
                foreach (var port in node.Ports.Where(x => x.Input == false && x.ConnectTo != null).Reverse<PortEtherCAT>())
                {
                    stack.Push(port.ConnectTo.Node as NodeInfo_ECAT_DeviceBase);
                }
            }

            return result;
        }

        /// <summary>
        /// Apply stack algorithm to get all node after node via until group master
        /// </summary>
        public List<NodeInfo_ECAT_DeviceBase> GetAllSlaveConnectedToSpecificPortUntilGroupMaster(PortEtherCAT portEtherCAT, uint count = 0)
        {
            var result = new List<NodeInfo_ECAT_DeviceBase>();
            if (portEtherCAT.ConnectTo == null)
            {
                return result;
            }

            var firstNode = portEtherCAT.ConnectTo.Node as NodeInfo_ECAT_DeviceBase;
            // If the first device is a group master, the result is empty.
            if (firstNode.Group != null)
            {
                if (firstNode.Group.IsGroupMaster)
                {
                    return result;
                }
            }

            var stack = new Stack<NodeInfo_ECAT_DeviceBase>();
            stack.Push(firstNode);
            var i = 0;
            while (stack.Count > 0)
            {
                var node = stack.Pop();
                result.Add(node);

                i++;
                if (count > 0 && i >= count)
                {
                    break;
                }

                foreach (var port in node.Ports.Where(x => x.Input == false && x.ConnectTo != null).Reverse<PortEtherCAT>())
                {
                    var nextNode = port.ConnectTo.Node as NodeInfo_ECAT_DeviceBase;
                    // Downstream group masters are skipped, so the walk stops at the boundary of
                    // the next group.
                    if (nextNode.Group != null && nextNode.Group.IsGroupMaster)
                    {
                        continue;
                    }

                    stack.Push(nextNode);
                }
            }

            return result;
        }

        /// <summary>
        /// Apply stack algorithm to get all node after node via port but don't include specific node
        /// </summary>
        public List<NodeInfo_ECAT_DeviceBase> GetAllSlaveConnectedToSpecificPortBeforeSlave(PortEtherCAT portEtherCAT, NodeInfo_ECAT_DeviceBase excludeSlave)
        {
            var result = new List<NodeInfo_ECAT_DeviceBase>();
            // An unconnected port, or one leading straight to excludeSlave, gives an empty list.
            if (portEtherCAT.ConnectTo == null || portEtherCAT.ConnectTo.Node == excludeSlave)
            {
                return result;
            }

            var stack = new Stack<NodeInfo_ECAT_DeviceBase>();
            stack.Push(portEtherCAT.ConnectTo.Node as NodeInfo_ECAT_DeviceBase);
            while (stack.Count > 0)
            {
                var node = stack.Pop();
                result.Add(node);

                // Links into excludeSlave are not followed, so the walk stops before it and
                // collects nothing behind it through that link.
                foreach (var port in node.Ports.Where(x => x.Input == false && x.ConnectTo != null && x.ConnectTo.Node != excludeSlave).Reverse<PortEtherCAT>())
                {
                    stack.Push(port.ConnectTo.Node as NodeInfo_ECAT_DeviceBase);
                }
            }
            result.Remove(excludeSlave);
            return result;
        }

        /// <summary>
        /// Get all module base in list
        /// </summary>
        public List<ModuleBase> GetAllModuleBases()
        {
            var result = new List<ModuleBase>();
            // Produces one module base per device-base node, in Nodes order.
            var ecatSlaves = Nodes.OfType<NodeInfo_ECAT_DeviceBase>();
            foreach (var ecatSlave in ecatSlaves)
            {
                result.Add(ecatSlave.GetModuleBase);
            }

            return result;
        }

        /// <summary>
        /// Output Eni file
        /// </summary>
        public virtual MyResult OutputEniToFile(string outputPath)
        {
            // All three ENI exports pass the same layout flag and true to EniGenerator; they
            // differ only in the generator method: plain file, DLL form, or compressed file.
            return EniGenerator.OutputEniFile(this, outputPath, LayoutWithProtocolHeaders, true);
        }
        public virtual MyResult OutputEniToFileDll(string outputPath)
        {
            return EniGenerator.OutputEniFileDll(this, outputPath, LayoutWithProtocolHeaders, true);
        }
        public MyResult OutputEniLzmaToFile(string outputPath)
        {
            return EniGenerator.OutputEniCompressedFile(this, outputPath, LayoutWithProtocolHeaders, true);
        }

        public virtual MyResult<Dictionary<int, EcatTagInfo>> GenerateEcatTagInfosBySecName()
        {
            var ecatSlaves = GetECatDataFlow();
            Dictionary<int, EcatTagInfo> ecatTagInfos = new Dictionary<int, EcatTagInfo>();
            // If no IO mapping on any device has a symbol, an empty dictionary is returned without
            // building tags; an empty device list also takes this path.
            if (ecatSlaves.All(x => x.IoMapping.IoMappings.All(y => string.IsNullOrWhiteSpace(y.Symbol))))
            {
                return MyResult<Dictionary<int, EcatTagInfo>>.OK(ecatTagInfos);
            }

            // The callback always succeeds; the tag dictionary comes from AppendECatTagData's
            // return value.
            MyResult AddECatTagToDictionary(NodeInfo_ECAT_DeviceBase slave, IoMappingInfo ioMapping, string address, int tagId)
            {
                return MyResult.OK();
            }

            var result = AppendECatTagData(ecatSlaves, AddECatTagToDictionary, out var iomappingCount);

            if (!result.Result)
            {
                return MyResult<Dictionary<int, EcatTagInfo>>.Failure(result.ErrorMessage);
            }
            return MyResult<Dictionary<int, EcatTagInfo>>.OK(result.ReturnValue);
        }

        /// <summary>
        /// Generate IO Mapping Info to ini.
        /// </summary>
        public virtual MyResult OutputTagToFile(string outputPath)
        {
            var ecatSlaves = GetECatDataFlow();
            var ini = new Ini(outputPath);
            var unitNameAry = string.Empty;
            // With no devices, UnitNameAry is written as an empty string.
            if (ecatSlaves.Any())
            {
                // Joins each device as DeviceName[StationAddress]; for example, devices A at 1001
                // and B at 1002 give "A[1001],B[1002]".
                unitNameAry = string.Join(",", ecatSlaves.Select(x => string.Format("{0}[{1}]", x.Information.DeviceName, x.Information.StationAddress)));
            }

            MyResult AddECatTagTotagIni(NodeInfo_ECAT_DeviceBase slave, IoMappingInfo ioMapping, string address, int tagId)
            {
                return MyResult.OK();
            }

            // Unlike GenerateEcatTagInfosBySecName there is no early exit for symbol-less
            // mappings, so the summary section is always written.
            var result = AppendECatTagData(ecatSlaves, AddECatTagTotagIni, out var iomappingCount);

            if (!result.Result)
            {
                return MyResult.Failure(result.ErrorMessage);
            }

            // write taginfo
            foreach (var tagInfo in result.ReturnValue)
            {
                // Each tag gets its own INI section, named by its numeric id, with seven keys.
                var tagId = tagInfo.Key;
                var ecatTagInfo = tagInfo.Value;

                ini.WriteString(tagId.ToString(), "UnitName", ecatTagInfo.UnitName);
                ini.WriteString(tagId.ToString(), "NodeID", ecatTagInfo.NodeID.ToString());
                ini.WriteString(tagId.ToString(), "Name", ecatTagInfo.Name);
                ini.WriteString(tagId.ToString(), "Address", ecatTagInfo.Address);
                ini.WriteString(tagId.ToString(), "DataType", ecatTagInfo.DataType);
                ini.WriteString(tagId.ToString(), "Variable", ecatTagInfo.Variable);
                ini.WriteString(tagId.ToString(), "Comment", ecatTagInfo.Comment);
            }

            // The summary section records the unit list, the mapping count reported by
            // AppendECatTagData, and the master cycle time.
            ini.WriteString("IOMappingInfo", "Edited", "1");
            ini.WriteString("IOMappingInfo", "UnitNameAry", unitNameAry);
            ini.WriteString("IOMappingInfo", "IOMappingCount", iomappingCount.ToString());
            // SyncCycleTime is cast to int for WriteInteger.
            ini.WriteInteger("IOMappingInfo", "MasterCycleTime", (int)this.MasterNode.SyncCycleTime);
            // Nothing reaches the file until SaveToFile, which writes with Encoding.Default.
            ini.SaveToFile(encoding: Encoding.Default);

            return MyResult.OK();
        }

    }
}
