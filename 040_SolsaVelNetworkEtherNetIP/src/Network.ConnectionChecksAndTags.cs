/*
 * Manages the EtherNet/IP network's connections, nodes and data-exchange tags. CanAddConnection
 * admits a port block to a bus only after checking duplicates, IP clashes, the module's EDS
 * connections and, for tag-only devices, the tags that GetTagList parses from the station's .etg
 * file. Removing the last connection on a bus also removes that bus. Adding, copying or
 * cut-pasting nodes goes through the shared CopyCutSourceElement clipboard and gives each new node
 * fresh port IPs and a unique "Dev_n" name. GetProjectNetwork copies the master, connections,
 * buses and nodes into project-file objects.
 */
namespace SolsaVel.Network.EtherNetIP
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using SolsaVel.Common.Interface.DescriptionFile;
    using SolsaVel.Common.Interface.DescriptionFile.EDS;
    using SolsaVel.Common.Logger;
    using SolsaVel.Common.Utility;
    using SolsaVel.Common.Utility.Extension;
    using SolsaVel.Define;
    using SolsaVel.Define.Enum;
    using SolsaVel.DescriptionFile.Manager;
    using SolsaVel.Language;
    using SolsaVel.Network.DeviceBase;
    using SolsaVel.Network.EtherNetIP.Node;
    using SolsaVel.Network.EtherNetIP.Structure;
    using SolsaVel.Network.ProjectConverter;
    using SolsaVel.Network.Structure;
    using static SolsaVel.Network.Structure.CopyCutSource;
    using SolsaVel.Network.Structure.Node;
    using SolsaVel.ProjectFile.V0008;

    /// <summary>
    /// SolsaVel.Network.EtherNetIP.Network.
    /// </summary>
    public partial class Network : NetworkBusType
    {
        /// <summary>
        /// busId may empty, if not empty, check bus can add buildingBlock.
        /// </summary>
        /// <param name="buildingBlock">Port address block.</param>
        /// <param name="needShowLog">need show log or not.</param>
        /// <param name="busId">bus id.</param>
        /// <returns>True is can add, false is not.</returns>
        public MyResult CanAddConnection(BuildingBlock buildingBlock, bool needShowLog = false, Guid busId = default)
        {
            // The checks run in a fixed order and stop at the first failure. An exact duplicate of
            // an existing block on the same bus fails with an empty message, so callers get no
            // error text for a repeated add.
            if (Connections.Any(x => x.BusId == busId && x.BuildingBlock.Equals(buildingBlock)))
            {
                return MyResult.Failure(string.Empty);
            }

            // A different port of a module that already has a connection on this bus is rejected,
            // so each node reaches a given bus through at most one block.
            if (Connections.Any(x => x.BusId == busId && x.BuildingBlock.NodeId == buildingBlock.NodeId))
            {
                return MyResult.Failure(Message.ErrorPortConnectToSameNetworkForSameModule);
            }

            // The IP is compared as a uint against every block already on this bus, including
            // blocks on other nodes.
            if (CheckIsExistSameIpInNetworkBus(busId, buildingBlock))
            {
                return MyResult.Failure(Message.ErrorSameIpExistInNetwork);
            }

            // The EDS-based checks apply only when the node is a NodeInfo_EIP_Slave and the module
            // is found; otherwise the block passes once the three checks above succeed.
            var nodeInfo = Nodes.FirstOrDefault(x => x.Id == buildingBlock.NodeId) as NodeInfo_EIP_Slave;
            if (nodeInfo != null)
            {
                var module = nodeInfo.CommunicationModuleBaseList.FirstOrDefault(x => x.Id == buildingBlock.ModuleId);
                if (module != null)
                {
                    // A module whose EDS lists no connections cannot hold any connection. The
                    // warning is logged only when needShowLog is true, but it is returned either
                    // way.
                    var connections = EdsReader.GetAllConnection(module.FieldBus.EtherNetIp.EdsInfo, true);
                    if (!connections.Any())
                    {
                        var message = nodeInfo.NodeName + " (" + module.FieldBus.EtherNetIp.UserDefineName + ") : " + Message.ErrorNoConnectionManager;

                        if (needShowLog)
                        {
                            Log.Write(Level.Warning, message);
                        }

                        return MyResult.Failure(message);
                    }

                    // A device that offers only tag connections needs at least one parsed tag.
                    // This reads the .etg file from disk on every call. When no tag file exists,
                    // the tag list is empty and the block is refused.
                    if (connections.All(x => EdsReader.IsTagConnection(x)) && !GetTagList().Any())
                    {
                        var message = nodeInfo.NodeName + " (" + module.FieldBus.EtherNetIp.UserDefineName + ") : " + Message.ErrorNoIspTagWithTagConnectionOnly;

                        if (needShowLog)
                        {
                            Log.Write(Level.Warning, message);
                        }

                        return MyResult.Failure(message);
                    }
                }
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Remove connection by connection id.
        /// </summary>
        /// <param name="connectionId">Connection id.</param>
        /// <returns>True is remove successfully.</returns>
        public override bool RemoveConnectionByConnectionId(Guid connectionId)
        {
            // An unknown id returns false and leaves Connections and Buses unchanged.
            var removeConnection = Connections.FirstOrDefault(x => x.Id == connectionId);
            if (removeConnection == null)
            {
                return false;
            }

            Connections.Remove(removeConnection);

            // Buses exist only while they carry at least one connection. Once the removed
            // connection was the last one on its bus, the bus entry is dropped too.
            if (!Connections.Any(x => x.BusId == removeConnection.BusId))
            {
                var bus = Buses.FirstOrDefault(x => x.Id == removeConnection.BusId);
                Buses.Remove(bus);
            }

            return true;
        }

        /// <summary>
        /// Remove Connection By NodeId.
        /// </summary>
        /// <param name="nodeId">Node ID.</param>
        /// <returns>True: remove successfully.</returns>
        public override bool RemoveConnectionByNodeId(Guid nodeId)
        {
            // ToList takes a snapshot first because each removal changes Connections, and changing
            // a list while enumerating it with LINQ would throw. The method returns true even when
            // the node had no connections.
            Connections.Where(x => x.BuildingBlock.NodeId == nodeId).ToList().ForEach(x => RemoveConnectionByConnectionId(x.Id));

            return true;
        }

        /// <summary>
        /// Get All Module Bases.
        /// </summary>
        /// <returns>ModuleBase List.</returns>
        public override List<ModuleBase> GetAllModuleBases()
        {
            var moduleBases = new List<ModuleBase>();

            foreach (var node in Nodes.OfType<NodeInfo_EIP_Base>())
            {
                moduleBases.AddRange(node.AllModuleBaseList);
            }

            return moduleBases;
        }

        /// <summary>
        /// Check Is Exist SameIp in Network Bus.
        /// </summary>
        /// <param name="busId">bus Id.</param>
        /// <param name="wantToConnectPortBuildingBlock">want To Connect Port BuildingBlock.</param>
        /// <returns>True: is exist.</returns>
        protected override bool CheckIsExistSameIpInNetworkBus(Guid busId, BuildingBlock wantToConnectPortBuildingBlock)
        {
            // A block that is null, or whose port is not found, yields 0. Two such blocks
            // therefore compare as equal IPs.
            var compareWith = GetlIpByPortBuildingBlock(wantToConnectPortBuildingBlock);
            foreach (var connection in Connections.Where(x => x.BusId == busId))
            {
                if (compareWith == GetlIpByPortBuildingBlock(connection.BuildingBlock))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Paste Cut Node.
        /// </summary>
        /// <param name="dstNodeId">Destination Node Id.</param>
        /// <param name="forReal">For real.</param>
        /// <returns>MyResult.</returns>
        private MyResult PasteCutNode(Guid dstNodeId, bool forReal)
        {
            // With forReal false this is a dry run that only reports whether pasting is allowed.
            var result = CanPasteNode(dstNodeId);
            if (!forReal || !result.Result)
            {
                return result;
            }

            var finalMoveSuccessfully = false;
            // An empty destination id moves the node with the flag set to true, while a real
            // destination uses false. What the flag does is decided inside MoveNode.
            if (dstNodeId == Guid.Empty)
            {
                finalMoveSuccessfully = MoveNode(CopyCutSourceElement.Element.NodeId, dstNodeId, true);
            }
            else
            {
                finalMoveSuccessfully = MoveNode(CopyCutSourceElement.Element.NodeId, dstNodeId, false);
            }

            // After a successful move, the node is marked Copied and the clipboard is cleared, so
            // a cut can be pasted only once.
            if (finalMoveSuccessfully)
            {
                (Nodes.FirstOrDefault(x => x.Id == CopyCutSourceElement.Element.NodeId) as NodeInfo_EIP_Base).NodeStatus = NodeEditStatus.Copied;

                // Clearing here is what ends the cut. A failed move leaves the clipboard intact so
                // the paste can be retried.
                CopyCutSourceElement.Clear();
                return MyResult.OK();
            }

            return MyResult.Failure("some issuc can not paste cut node");
        }

        /// <summary>
        /// Paste Copy Node.
        /// </summary>
        /// <param name="dstNodeId">Destination Node Id.</param>
        /// <param name="forReal">For real.</param>
        /// <returns>MyResult.</returns>
        private MyResult PasteCopyNode(Guid dstNodeId, bool forReal)
        {
            // Same dry-run behaviour as PasteCutNode. The clipboard is not cleared afterwards, so
            // one copied node can be pasted many times.
            var result = CanPasteNode(dstNodeId);
            if (!forReal || !result.Result)
            {
                return result;
            }

            // Clone gives the copy its own identity, and AddNode then replaces its port IPs and
            // its name so it does not clash with the source.
            var newNode = (Nodes.FirstOrDefault(x => x.Id == CopyCutSourceElement.Element.NodeId) as NodeInfo_EIP_Slave).Clone();

            if (newNode != null)
            {
                AddNode(newNode);

                // The new node is moved only for a real destination. With an empty destination it
                // stays where AddNode put it, and the MoveNode result is not checked.
                if (dstNodeId != Guid.Empty)
                {
                    MoveNode(newNode.Id, dstNodeId, false);
                }

                return MyResult.OK();
            }

            return MyResult.Failure("Clone nodeInfo Fail!");
        }

        /// <summary>
        /// Get All Ip Under Nodes.
        /// </summary>
        /// <returns>IP list.</returns>
        private IList<uint> GetAllIpUnderNodes()
        {
            // Collects the IP of every port on every communication module of every EtherNet/IP
            // node. An IP shared by two ports appears twice.
            var ipList = new List<uint>();

            foreach (var fieldBusNode in Nodes)
            {
                // Nodes of other types carry no EtherNet/IP port list and are skipped.
                if (!(fieldBusNode is NodeInfo_EIP_Base nodeInfo))
                {
                    continue;
                }

                foreach (var module in nodeInfo.CommunicationModuleBaseList)
                {
                    // Modules without EtherNet/IP field-bus data contribute nothing.
                    if (module.FieldBus.EtherNetIp == null)
                    {
                        continue;
                    }

                    foreach (var tagPort in module.FieldBus.EtherNetIp.PortList)
                    {
                        ipList.Add(tagPort.IpAddress);
                    }
                }
            }

            return ipList;
        }

        /// <summary>
        /// Get Ip By Tag Port Building Block.
        /// </summary>
        /// <param name="buildingBlock">Tag Port Building Block.</param>
        /// <returns>IP value.</returns>
        private uint GetlIpByPortBuildingBlock(BuildingBlock buildingBlock)
        {
            if (buildingBlock != null)
            {
                // The node, module and port are looked up in turn by the ids stored in the block.
                // Only a missing port falls back to 0.
                var port = (Nodes.FirstOrDefault(x => x.Id == buildingBlock.NodeId) as NodeInfo_EIP_Base)
                    .CommunicationModuleBaseList.FirstOrDefault(x => x.Id == buildingBlock.ModuleId)
                    .FieldBus.EtherNetIp.PortList.FirstOrDefault(x => x.Id == buildingBlock.PortId);
                if (port != null)
                {
                    return port.IpAddress;
                }
            }

            return 0;
        }

        /// <summary>
        /// Get All Ip String Under Nodes.
        /// </summary>
        /// <returns>Ip String list.</returns>
        private IList<string> GetAllIpStringUnderNodes()
        {
            // Walks the same nodes, modules and ports as GetAllIpUnderNodes in the same order, but
            // stores the text form from ToIpAddressString.
            var strIpList = new List<string>();

            foreach (var fieldBusNode in Nodes)
            {
                if (!(fieldBusNode is NodeInfo_EIP_Base nodeInfo))
                {
                    continue;
                }

                foreach (var module in nodeInfo.CommunicationModuleBaseList)
                {
                    if (module.FieldBus.EtherNetIp == null)
                    {
                        continue;
                    }

                    foreach (var tagPort in module.FieldBus.EtherNetIp.PortList)
                    {
                        strIpList.Add(tagPort.IpAddress.ToIpAddressString());
                    }
                }
            }

            return strIpList;
        }

        /// <summary>
        /// Set Copy Node.
        /// </summary>
        /// <param name="isCut">Is cut.</param>
        /// <param name="newElement">New node.</param>
        private void SetCopyNode(bool isCut, BuildingBlock newElement)
        {
            // These three fields form the shared clipboard that PasteCutNode and PasteCopyNode
            // later read. IsCut decides which of the two paste paths applies.
            CopyCutSourceElement.IsCut = isCut;
            CopyCutSourceElement.Element = newElement;
            CopyCutSourceElement.DataSourceFrom = SourceFrom.Network;
        }

        /// <summary>
        /// Add EIP Master or slave or adapter node.
        /// </summary>
        /// <param name="nodeInfo">carry NodeInfo_EIP_Slave or NodeInfo_EIP_AsRtu.</param>
        private void AddNode(NodeInfo_EIP_Slave nodeInfo)
        {
            // The node is added before its name is generated. AutoGenerateNodeUserDefinedName
            // scans Nodes, so the node's own old name (for example, the name a clone inherited)
            // counts as taken.
            Nodes.Add(nodeInfo);

            // Only the first communication module gets new port IPs and a new name. Each port
            // takes its own value from GetNextNotRepeatIp.
            foreach (var port in nodeInfo.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.PortList)
            {
                port.IpAddress = GetNextNotRepeatIp();
            }

            // Update UserDefine Name.
            nodeInfo.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.UserDefineName = AutoGenerateNodeUserDefinedName();

            // Auto switch to ScannerNodes and AdapterNodes.
            if (IsScannerNode(nodeInfo.GetMainModuleEdsInfo()))
            {
                // The node goes to ScannerNodes or AdapterNodes based on its main module's EDS, in
                // addition to Nodes.
                ScannerNodes.Add(nodeInfo);
            }
            else
            {
                AdapterNodes.Add(nodeInfo);
            }
        }

        /// <summary>
        /// Add EIP Master or slave or adapter node  in multiples.
        /// </summary>
        /// <param name="deviceId">DiaDevice Id.</param>
        /// <param name="quantity">Quantity.</param>
        /// <returns>List OfNodeInfo_EIP_Slave.</returns>
        private IList<NodeInfo_EIP_Slave> AddNodeMulti(int deviceId, uint quantity)
        {
            // Builds quantity nodes from one device's EDS. It returns null, not an empty list,
            // when CanAddNode refuses the EDS.
            var nodes = new List<NodeInfo_EIP_Slave>();

            var eds = DiaReader.GetEdsInfo(deviceId);
            var isAsRtu = eds.IsAsRtu();
            var isAhRtu = eds.IsAhRtu();

            if (!CanAddNode(eds))
            {
                return null;
            }

            // An AS RTU device takes precedence over an AH RTU device, and anything else becomes a
            // plain slave. All three are stored as NodeInfo_EIP_Slave.
            NodeInfo_EIP_Slave node = null;
            if (isAsRtu)
            {
                node = new NodeInfo_EIP_AsRtu(Guid.NewGuid(), deviceId, MessageBoxService, MasterNode.ConnectorSetting);
            }
            else if (isAhRtu)
            {
                node = new NodeInfo_EIP_AhRtu(Guid.NewGuid(), deviceId, MessageBoxService, MasterNode.ConnectorSetting);
            }
            else
            {
                node = new NodeInfo_EIP_Slave(Guid.NewGuid(), deviceId, MessageBoxService, MasterNode.ConnectorSetting);
            }

            nodes.Add(node);

            // The first node counts as one, so quantity 3 gives the node plus 2 clones. Quantity 0
            // or 1 still gives exactly one node.
            for (var index = 1; index < quantity; index++)
            {
                nodes.Add(node.Clone());
            }

            // All nodes join Nodes before any renaming. The clones start with the first node's
            // name, and each later name is generated with every node already present in Nodes.
            Nodes.AddRange(nodes);

            // Each node in turn gets new port IPs and a name. Because each name is generated after
            // the previous node was renamed, three nodes can take "Dev_n" names such as Dev_5,
            // Dev_6 and Dev_7 when those names are free.
            foreach (var tagNode in nodes)
            {
                foreach (var port in tagNode.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.PortList)
                {
                    port.IpAddress = GetNextNotRepeatIp();
                }

                // Update UserDefine Name.
                tagNode.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.UserDefineName = AutoGenerateNodeUserDefinedName();
            }

            // The EDS is the same for all nodes, so one check classifies the whole batch.
            if (IsScannerNode(eds))
            {
                ScannerNodes.AddRange(nodes);
            }
            else
            {
                AdapterNodes.AddRange(nodes);
            }

            return nodes;
        }

        /// <summary>
        /// Auto Generate Node UserDefined Name.
        /// </summary>
        /// <returns>Node UserDefined Name.</returns>
        private string AutoGenerateNodeUserDefinedName()
        {
            // The existing names are read once, before the loop, and the loop compares candidates
            // against that list.
            var userDefinedNodeInfoNames = GetAllNodeUserDefinedName();
            var newName = string.Empty;

            // Each attempt advances _autoUserDefinedDevId through SafeIncrement and formats "Dev_"
            // with the result. If that produces an existing name such as Dev_3, the loop asks
            // again until it finds a free name. The counter is never moved back.
            do
            {
                newName = string.Format("Dev_{0}", _autoUserDefinedDevId.SafeIncrement());
            }
            while (userDefinedNodeInfoNames.Any(x => x == newName));

            return newName;
        }

        /// <summary>
        /// Get All Node UserDefined Name.
        /// </summary>
        /// <returns>Node UserDefined Name List.</returns>
        private IList<string> GetAllNodeUserDefinedName()
        {
            // Every module of every node contributes its name, so a node with several modules adds
            // several entries.
            var userDefinedNodeInfoNames = new List<string>();

            foreach (var fieldBusNode in Nodes)
            {
                // Every node is cast to NodeInfo_EIP_Base, and each must have EtherNetIp data on
                // all its modules.
                var nodeInfo = fieldBusNode as NodeInfo_EIP_Base;
                foreach (var module in nodeInfo.CommunicationModuleBaseList)
                {
                    userDefinedNodeInfoNames.Add(module.FieldBus.EtherNetIp.UserDefineName);
                }
            }

            return userDefinedNodeInfoNames;
        }

        /// <summary>
        /// Get project network bus.
        /// </summary>
        /// <returns>ProjectNetwork.</returns>
        public override ProjectNetworkBase GetProjectNetwork()
        {
            // The master is exported first together with its annotation and the network Id.
            // Connections, buses and slave nodes are then added to it.
            var projectMasterNodeInfo = MasterNode.NodeInfoBase.GetProjectNode();

            var network = new ProjectNetworkEtherNetIP(
                new ProjectNodeInfo_EIP_Master { ProjectNode = projectMasterNodeInfo, UserDefinedAnnotation = MasterNode.NodeAnnotation },
                Id);

            // Connections and buses are copied field by field into project records and keep their
            // ids, so the links from connection to bus survive a save.
            foreach (var connectionInfo in Connections)
            {
                network.Connections.Add(new ProjectConnection(connectionInfo.Id, connectionInfo.BusId, connectionInfo.BuildingBlock));
            }

            foreach (var bus in Buses)
            {
                network.Buses.Add(new ProjectBus(bus.Protocol, bus.Id, bus.UserDefineName, bus.Color));
            }

            // NodeInfo_EIP_AsRtu is tested before NodeInfo_EIP_Slave because an AS RTU node is
            // also a NodeInfo_EIP_Slave. Reversing the order would send AS RTU nodes down the
            // slave branch.
            foreach (var fieldBusNode in Nodes)
            {
                if (fieldBusNode is NodeInfo_EIP_AsRtu nodeInAsRtu)
                {
                    // An AS RTU node is saved through its NodeInfoShell, taken as NodeInfo_AS,
                    // which carries the whole shell's project node.
                    var nodeInfo = nodeInAsRtu.NodeInfoShell as NodeInfo_AS;
                    network.Nodes.Add(new ProjectNodeInfo_EIP_AsRtu(nodeInfo.GetProjectNode(), nodeInAsRtu.Id, nodeInAsRtu.NodeAnnotation));
                }
                else if (fieldBusNode is NodeInfo_EIP_Slave nodeInfoEipSlave)
                {
                    // Other slave nodes, including AH RTU nodes, are saved through their first
                    // module only. Nodes that are not NodeInfo_EIP_Slave are not exported.
                    var firstModule = nodeInfoEipSlave.AllModuleBaseList.FirstOrDefault();
                    network.Nodes.Add(new ProjectNodeInfo_EIP_Slave(firstModule.GetProjectModule(), nodeInfoEipSlave.Id, nodeInfoEipSlave.NodeAnnotation));
                }
            }

            return network;
        }

        /// <summary>
        /// Get tag list.
        /// </summary>
        /// <returns>tag list.</returns>
        public List<DataExchangeTag> GetTagList()
        {
            var tagList = new List<DataExchangeTag>();
            var directoryPath = GetStationDirectoryPath(true);
            // The tag file is named after the station, with an .etg extension, in the station
            // directory. When the file is missing, the list is empty.
            var path = Path.Combine(directoryPath.Item1, directoryPath.Item2 + ".etg");
            if (File.Exists(path))
            {
                var sr = new StreamReader(path, System.Text.Encoding.Default);
                var line = string.Empty;
                int i = 0;
                while ((line = sr.ReadLine()) != null)
                {
                    if (i > 0)
                    {
                        var words = line.Split(',');
                        var temp = new DataExchangeTag();
                        bool result = false;
                        for (int j = 0; j < words.Length; j++)
                        {
                            if (j == 1) // Identifier.
                            {
                                temp.Identifiers = words[j];
                            }
                            else if (j == 2) // Local Address.
                            {
                                if (!string.IsNullOrWhiteSpace(words[j]))
                                {
                                    // Everything from the first '.' onward is dropped, so "M100.2"
                                    // becomes "M100".
                                    var localAddress = words[j].Split('.').Length != 1 ? words[j].Split('.')[0] : words[j];

                                    foreach (var eType in EnumExtension.GetEnumList<EthernetIPLocalAddressType>())
                                    {
                                        var typeName = eType.GetDisplayName();

                                        if (!string.IsNullOrWhiteSpace(typeName))
                                        {
                                            // The address must be an address-type display name
                                            // followed only by digits, ignoring case. For an
                                            // illustrative display name M, "m100" matches ^M\d+$
                                            // and "M100A" does not.
                                            var pattern = "^" + typeName + "\\d+$";
                                            if (System.Text.RegularExpressions.Regex.Match(localAddress, pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success)
                                            {
                                                temp.AddressType = eType;

                                                // The digits left after the display-name prefix is
                                                // trimmed become Address, so "M100" gives 100. A
                                                // failed parse leaves Address at 0, but the row
                                                // still counts as matched.
                                                uint.TryParse(localAddress.TrimStart(typeName), out var address);
                                                temp.Address = address;
                                                result = true;
                                            }
                                        }

                                        // TotalAddress gets the same trimmed text on every pass of
                                        // the loop, whether or not a type matched.
                                        temp.TotalAddress = localAddress;
                                    }
                                }
                            }
                            else if (j == 3) // Total Address.
                            {
                                // The type text becomes a byte length. A length above 65535 makes
                                // Convert.ToUInt16 throw.
                                temp.Length = (int)Convert.ToUInt16(FindLengthofTAG(words[j]));
                            }
                        }

                        // Only rows whose local address matched an address type are kept. Rows
                        // with a blank or unknown address are dropped even when the other columns
                        // are filled in.
                        if (result)
                        {
                            tagList.Add(temp);
                        }
                    }

                    i++;
                }

                sr.Close();
            }

            return tagList;
        }

        /// <summary>
        /// Returns a byte size for a data-type name. BOOL counts as 1, the 16-, 32- and 64-bit
        /// types as 2, 4 and 8, and unknown names as 0. The comparison is exact and case-sensitive.
        /// </summary>
        private int FindLengthofTAG(string type)
        {
            var result = 0;

            if (type.Equals("BOOL"))
            {
                result = 1;
            }
            else if (type.Equals("WORD") || type.Equals("INT"))
            {
                result = 2;
            }
            else if (type.Equals("DWORD") || type.Equals("DINT") || type.Equals("REAL"))
            {
                result = 4;
            }
            else if (type.Equals("LWORD") || type.Equals("LINT") || type.Equals("LREAL"))
            {
                result = 8;
            }

            // Any name containing ARRAY is sized as an array, whatever the exact checks above
            // produced.
            if (type.Contains("ARRAY"))
            {
                return GetArrayTypeLength(type);
            }

            return result;
        }

        /// <summary>
        /// Expects text of the form "ARRAY [n] OF TYPE". For example, "ARRAY [10] OF INT" gives 10
        /// × 2 = 20 bytes.
        /// </summary>
        private int GetArrayTypeLength(string typeStr)
        {
            // TrimStart strips the characters A, R, Y, space and '[' from the front, and the count
            // is the text before the first ']'. "ARRAY [10] OF INT" gives 10.
            var arrayCount = Convert.ToInt16(typeStr.TrimStart("ARRAY [".ToCharArray()).Split(']')[0]);
            // The fourth space-separated word is the element type. This relies on single spaces,
            // as in "ARRAY [10] OF INT".
            var originType = typeStr.Split(' ')[3];
            double lengthAll = arrayCount * FindLengthofTAG(originType);
            if (originType.Contains("BOOL"))
            {
                // BOOL arrays are packed eight elements to a byte, rounded up. "ARRAY [20] OF
                // BOOL" gives 20 × 1 = 20, and Ceiling(20 / 8.0) gives 3 bytes.
                lengthAll = System.Math.Ceiling(lengthAll / 8.0);
            }

            return (int)lengthAll;
        }
    }
}
