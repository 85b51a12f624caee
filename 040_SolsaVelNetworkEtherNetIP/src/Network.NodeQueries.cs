/*
 * Answers read-only and reordering queries for the EtherNetIP network by reading the shared
 * base.Connections and base.Nodes, the AdapterNodes and ScannerNodes lists, and MasterNode.
 * Connections link a BuildingBlock (node, module, port) to a BusId, so most queries find the buses
 * the scanner or master node sits on and then filter the other nodes' connections or ports by
 * those buses. MoveNode and GetNextFocusNodeWhileDeleting work only on the order of AdapterNodes
 * and ScannerNodes, and a node found in neither list falls back to the master node or to false.
 * The remaining methods classify scanner devices from EDS data, build name and port summaries, and
 * check whether an IP address is already used.
 */
using System.Linq;
using SolsaVel.Common.Utility.Extension;

namespace SolsaVel.Network.EtherNetIP
{
	public partial class Network : SolsaVel.Network.Structure.NetworkBusType
	{
		/// <summary>
		/// Builds the ports that could be data-exchange partners of the given scanner port, each
		/// paired with a display name. An unknown scanner building block gives an empty list.
		/// </summary>
		public System.Collections.Generic.List<(string, SolsaVel.Network.EtherNetIP.Basic.PortBasicInfo)> GetDataExchangeSupportIpAddress(SolsaVel.ProjectFile.V0008.BuildingBlock scannerBuildingBlock)
		{
			System.Collections.Generic.List<(string, SolsaVel.Network.EtherNetIP.Basic.PortBasicInfo)> result = new System.Collections.Generic.List<(string, SolsaVel.Network.EtherNetIP.Basic.PortBasicInfo)>();
			SolsaVel.Network.Structure.ConnectionInfo scannerConnection = base.Connections.FirstOrDefault((SolsaVel.Network.Structure.ConnectionInfo x) => x.BuildingBlock.Equals(scannerBuildingBlock));
			if (scannerConnection == null)
			{
				return result;
			}
			// Connections on the scanner's own bus; they decide which ports of an already
			// connected module are still offered.
			System.Collections.Generic.List<SolsaVel.Network.Structure.ConnectionInfo> sameBusIdConnections = (from x in base.Connections
				where x.BusId.Equals(scannerConnection.BusId)
				select x).ToList();
			foreach (SolsaVel.Network.Structure.Node.IFieldBusNode iNode in base.Nodes)
			{
				SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_Base EIP_Node = iNode as SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_Base;
				// Non-EtherNetIP nodes and the scanner's own node never become candidates.
				if (EIP_Node == null || iNode.Id.Equals(scannerBuildingBlock.NodeId))
				{
					continue;
				}
				foreach (SolsaVel.Network.DeviceBase.ModuleBase module in EIP_Node.CommunicationModuleBaseList)
				{
					if (module.FieldBus.EtherNetIp == null)
					{
						continue;
					}
					foreach (SolsaVel.Network.EtherNetIP.Structure.PortEtherNetIp port in module.FieldBus.EtherNetIp.PortList)
					{
						// If this module is already connected on the scanner's bus through a
						// different port, this port is skipped, so a module joined to that bus is
						// offered only through the port it already uses.
						if (sameBusIdConnections.Any((SolsaVel.Network.Structure.ConnectionInfo x) => x.BuildingBlock.ModuleId.Equals(module.Id) && !x.BuildingBlock.PortId.Equals(port.Id)))
						{
							continue;
						}
						SolsaVel.ProjectFile.V0008.BuildingBlock buildingBlock = new SolsaVel.ProjectFile.V0008.BuildingBlock
						{
							NodeId = iNode.Id,
							ModuleId = module.Id,
							PortId = port.Id,
							Protocol = SolsaVel.Define.Enum.ProtocolType.EtherNetIp
						};
						// Each candidate must pass CanAddConnection, and reading Result blocks
						// until that task finishes.
						if (CanAddConnection(buildingBlock, false, System.Guid.Empty).Result)
						{
							SolsaVel.Network.EtherNetIP.Basic.PortBasicInfo portBasicInfo = new SolsaVel.Network.EtherNetIP.Basic.PortBasicInfo
							{
								PortBuildingBlock = buildingBlock,
								IpAddress = port.IpAddress.ToIpAddressString()
							};
							// The name is built as UserDefineName (ProdName (vMajRev.MinRev)). For
							// example, user name "Line1", product "X", revision 2.5 gives "Line1
							// (X (v2.5))".
							string deviceDefaultName = module.FieldBus.EtherNetIp.EdsInfo.Device.ProdName + " (v" + module.FieldBus.EtherNetIp.EdsInfo.Device.MajRev + "." + module.FieldBus.EtherNetIp.EdsInfo.Device.MinRev + ")";
							string userDefineName = module.FieldBus.EtherNetIp.UserDefineName + " (" + deviceDefaultName + ")";
							result.Add((userDefineName, portBasicInfo));
						}
					}
				}
			}
			// This second pass drops any candidate whose exact building block already has a
			// connection on another bus, so a port wired elsewhere is never offered.
			foreach (SolsaVel.Network.Structure.ConnectionInfo connection in base.Connections)
			{
				if (!connection.BusId.Equals(scannerConnection.BusId))
				{
					result.RemoveAll(((string, SolsaVel.Network.EtherNetIP.Basic.PortBasicInfo) x) => x.Item2.PortBuildingBlock.Equals(connection.BuildingBlock));
				}
			}
			return result;
		}

		/// <summary>
		/// Picks the node to focus after the given node is deleted. The next node in the same list
		/// is tried first, then the previous one, and the master node is used when the list has
		/// nothing else or the id is in neither list. For example, with [A, B, C], deleting C gives
		/// B and deleting a lone A gives the master.
		/// </summary>
		public System.Guid GetNextFocusNodeWhileDeleting(System.Guid nodeId)
		{
			if (AdapterNodes.Any((SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_Slave x) => x.Id == nodeId))
			{
				int indexOfNode = AdapterNodes.IndexOf(AdapterNodes.First((SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_Slave x) => x.Id == nodeId));
				if (indexOfNode + 1 < AdapterNodes.Count())
				{
					return AdapterNodes[indexOfNode + 1].Id;
				}
				if (indexOfNode - 1 >= 0)
				{
					return AdapterNodes[indexOfNode - 1].Id;
				}
				return MasterNode.Id;
			}
			if (ScannerNodes.Any((SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_Slave x) => x.Id == nodeId))
			{
				int indexOfNode2 = ScannerNodes.IndexOf(ScannerNodes.First((SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_Slave x) => x.Id == nodeId));
				if (indexOfNode2 + 1 < ScannerNodes.Count())
				{
					return ScannerNodes[indexOfNode2 + 1].Id;
				}
				if (indexOfNode2 - 1 >= 0)
				{
					return ScannerNodes[indexOfNode2 - 1].Id;
				}
				return MasterNode.Id;
			}
			return MasterNode.Id;
		}

		/// <summary>
		/// Reorders a node within its own list, either AdapterNodes or ScannerNodes, placing it
		/// after or before the destination node. It returns false when the source is the master
		/// node, equals the destination, or is in neither list.
		/// </summary>
		public bool MoveNode(System.Guid srcNodeId, System.Guid dstNodeId, bool isMoveAfterDstNode = true)
		{
			if (MasterNode.Id == srcNodeId || srcNodeId == dstNodeId)
			{
				return false;
			}
			if (AdapterNodes.Any((SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_Slave x) => x.Id == srcNodeId))
			{
				if (AdapterNodes.Any((SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_Slave x) => x.Id == dstNodeId))
				{
					int indexOfSrcNode3 = AdapterNodes.IndexOf(AdapterNodes.First((SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_Slave x) => x.Id == srcNodeId));
					int indexOfDstNode4 = AdapterNodes.IndexOf(AdapterNodes.First((SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_Slave x) => x.Id == dstNodeId));
					// Taking the source out shifts every later index down by one, so the target
					// index depends on which side the source starts on. With [A, B, C, D], moving
					// A after C calls Move(0, 2) and gives [B, C, A, D]. Moving D after A calls
					// Move(3, 1) and gives [A, D, B, C].
					if (isMoveAfterDstNode)
					{
						if (indexOfSrcNode3 > indexOfDstNode4)
						{
							AdapterNodes.Move(indexOfSrcNode3, indexOfDstNode4 + 1);
							return true;
						}
						AdapterNodes.Move(indexOfSrcNode3, indexOfDstNode4);
						return true;
					}
					// To place the source before the destination, a source that lies earlier lands
					// at one index below the destination. For example, moving A before C in [A, B,
					// C, D] calls Move(0, 1) and gives [B, A, C, D].
					AdapterNodes.Move(indexOfSrcNode3, (indexOfSrcNode3 < indexOfDstNode4) ? (indexOfDstNode4 - 1) : indexOfDstNode4);
					return true;
				}
				// An empty destination id moves the source to the end of the list when
				// isMoveAfterDstNode is true, and to the front when it is false.
				if (dstNodeId == System.Guid.Empty)
				{
					int indexOfSrcNode2 = AdapterNodes.IndexOf(AdapterNodes.First((SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_Slave x) => x.Id == srcNodeId));
					if (!isMoveAfterDstNode)
					{
						AdapterNodes.Move(indexOfSrcNode2, 0);
					}
					else
					{
						AdapterNodes.Move(indexOfSrcNode2, AdapterNodes.Count() - 1);
					}
					return true;
				}
				// Reached when the destination is a real id that is not in the adapter list, for
				// example a scanner node or an unknown id.
				throw new System.NotSupportedException();
			}
			if (ScannerNodes.Any((SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_Slave x) => x.Id == srcNodeId))
			{
				if (ScannerNodes.Any((SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_Slave x) => x.Id == dstNodeId))
				{
					int indexOfSrcNode = ScannerNodes.IndexOf(ScannerNodes.First((SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_Slave x) => x.Id == srcNodeId));
					int indexOfDstNode3 = ScannerNodes.IndexOf(ScannerNodes.First((SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_Slave x) => x.Id == dstNodeId));
					if (isMoveAfterDstNode)
					{
						if (indexOfSrcNode > indexOfDstNode3)
						{
							ScannerNodes.Move(indexOfSrcNode, indexOfDstNode3 + 1);
							return true;
						}
						ScannerNodes.Move(indexOfSrcNode, indexOfDstNode3);
						return true;
					}
					ScannerNodes.Move(indexOfSrcNode, (indexOfSrcNode < indexOfDstNode3) ? (indexOfDstNode3 - 1) : indexOfDstNode3);
					return true;
				}
				if (dstNodeId == System.Guid.Empty)
				{
					int indexOfSrcNode3 = ScannerNodes.IndexOf(ScannerNodes.First((SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_Slave x) => x.Id == srcNodeId));
					if (isMoveAfterDstNode)
					{
						ScannerNodes.Move(indexOfSrcNode3, ScannerNodes.Count() - 1);
					}
					else
					{
						ScannerNodes.Move(indexOfSrcNode3, 0);
					}
					return true;
				}
				throw new System.NotSupportedException();
			}
			// The source id is in neither list, so nothing moves.
			return false;
		}

		/// <summary>
		/// The device counts as a scanner only when VendCode is 799 and either ProdType is 14 or
		/// 24, or ProdType is 12 with ProdCode 16384. Every other combination returns false.
		/// </summary>
		public bool IsScannerNode(SolsaVel.Common.Interface.DescriptionFile.EDS.IEdsInfo edsInfo)
		{
			if (edsInfo.Device.VendCode == 799)
			{
				if (edsInfo.Device.ProdType == 14 || edsInfo.Device.ProdType == 24)
				{
					return true;
				}
				if (edsInfo.Device.ProdType == 12 && edsInfo.Device.ProdCode == 16384)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsScannerNode(int deviceId)
		{
			// The EDS data is looked up by device id, and the same vendor and product rules are
			// then applied.
			SolsaVel.Common.Interface.DescriptionFile.EDS.IEdsInfo edsInfo = SolsaVel.DescriptionFile.Manager.DiaReader.GetEdsInfo(deviceId);
			return IsScannerNode(edsInfo);
		}

		/// <summary>
		/// Every EtherNet/IP node gets one entry, with its communication modules and each module's
		/// ports and IP addresses. The node name comes from the first module that has EtherNet/IP
		/// data, and an empty string is used when there is no such module or that name is null.
		/// </summary>
		public System.Collections.Generic.IEnumerable<SolsaVel.Network.EtherNetIP.Basic.NodeBasicInfo> GetNodeBasicInfoList()
		{
			System.Collections.Generic.List<SolsaVel.Network.EtherNetIP.Basic.NodeBasicInfo> slaveNodeInfoList = new System.Collections.Generic.List<SolsaVel.Network.EtherNetIP.Basic.NodeBasicInfo>();
			foreach (SolsaVel.Network.Structure.Node.IFieldBusNode iNode in base.Nodes)
			{
				if (!(iNode is SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_Base))
				{
					continue;
				}
				SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_Base nodeInfo = (SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_Base)iNode;
				// The node name is taken from AllModuleBaseList, while the loop below walks only
				// CommunicationModuleBaseList, so the name can come from a module that is not
				// listed.
				SolsaVel.Network.EtherNetIP.Basic.NodeBasicInfo nodeBasicInfo = new SolsaVel.Network.EtherNetIP.Basic.NodeBasicInfo
				{
					NodeId = nodeInfo.Id,
					NodeUserDefinedName = (nodeInfo.AllModuleBaseList.FirstOrDefault((SolsaVel.Network.DeviceBase.ModuleBase m) => m.FieldBus.EtherNetIp != null)?.FieldBus.EtherNetIp.UserDefineName ?? "")
				};
				foreach (SolsaVel.Network.DeviceBase.ModuleBase module in nodeInfo.CommunicationModuleBaseList)
				{
					if (module.FieldBus.EtherNetIp == null)
					{
						continue;
					}
					// The module label is ModuleName (UserDefineName), for example "M1 (Left)".
					SolsaVel.Network.EtherNetIP.Basic.ModuleBasicInfo moduleBasicInfo = new SolsaVel.Network.EtherNetIP.Basic.ModuleBasicInfo
					{
						ModuleId = module.Id,
						ModuleUserDefinedName = module.FieldBus.EtherNetIp.ModuleName + " (" + module.FieldBus.EtherNetIp.UserDefineName + ")"
					};
					// Every port is listed here with no bus or connection filtering, unlike the
					// scanner candidate list.
					foreach (SolsaVel.Network.EtherNetIP.Structure.PortEtherNetIp port in module.FieldBus.EtherNetIp.PortList)
					{
						SolsaVel.Network.EtherNetIP.Basic.PortBasicInfo portBasicInfo = new SolsaVel.Network.EtherNetIP.Basic.PortBasicInfo
						{
							PortBuildingBlock = new SolsaVel.ProjectFile.V0008.BuildingBlock
							{
								NodeId = nodeInfo.Id,
								ModuleId = module.Id,
								PortId = port.Id,
								Protocol = SolsaVel.Define.Enum.ProtocolType.EtherNetIp
							},
							IpAddress = port.IpAddress.ToIpAddressString()
						};
						moduleBasicInfo.PortBasicInfoList.Add(portBasicInfo);
					}
					nodeBasicInfo.ModuleBasicInfoList.Add(moduleBasicInfo);
				}
				slaveNodeInfoList.Add(nodeBasicInfo);
			}
			return slaveNodeInfoList;
		}

		/// <summary>
		/// Only connections that do not belong to the master node and lie on a bus the master node
		/// is on are walked here. The result holds
		/// the AsRtu adapter nodes on those connections, one entry per connection, so a node with
		/// several connections appears more than once.
		/// </summary>
		public System.Collections.Generic.IEnumerable<SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_AsRtu> GetConnectedToMasterNodeAsRtuSlaves()
		{
			System.Collections.Generic.List<SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_AsRtu> connectedAsRtuNodeList = new System.Collections.Generic.List<SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_AsRtu>();
			// This query is deferred, so the master node's buses are enumerated again on every
			// Contains call inside the loop filter.
			System.Collections.Generic.IEnumerable<System.Guid> connectedToMasterNodeBusList = from x in base.Connections.Where((SolsaVel.Network.Structure.ConnectionInfo x) => x.BuildingBlock.NodeId == MasterNode.Id)
				select x.BusId;
			foreach (SolsaVel.Network.Structure.ConnectionInfo connection in base.Connections.Where((SolsaVel.Network.Structure.ConnectionInfo x) => !x.BuildingBlock.NodeId.Equals(MasterNode.Id) && connectedToMasterNodeBusList.Contains(x.BusId)))
			{
				// Only AsRtu nodes in AdapterNodes are collected. Connections of other node types
				// on the master's buses are skipped.
				SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_AsRtu node = AdapterNodes.OfType<SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_AsRtu>().FirstOrDefault((SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_AsRtu x) => x.Id.Equals(connection.BuildingBlock.NodeId));
				if (node != null)
				{
					connectedAsRtuNodeList.Add(node);
				}
			}
			return connectedAsRtuNodeList;
		}

		/// <summary>
		/// Returns each non-master connection on a bus the master node is on whose node is an EIP
		/// slave, not the nodes themselves.
		/// </summary>
		public System.Collections.Generic.IEnumerable<SolsaVel.Network.Structure.ConnectionInfo> GetConnectedToMasterSlaveNodes()
		{
			System.Collections.Generic.List<SolsaVel.Network.Structure.ConnectionInfo> connectedNodes = new System.Collections.Generic.List<SolsaVel.Network.Structure.ConnectionInfo>();
			System.Collections.Generic.IEnumerable<System.Guid> connectedToMasterNodeBusList = from x in base.Connections.Where((SolsaVel.Network.Structure.ConnectionInfo x) => x.BuildingBlock.NodeId == MasterNode.Id)
				select x.BusId;
			foreach (SolsaVel.Network.Structure.ConnectionInfo connection in base.Connections.Where((SolsaVel.Network.Structure.ConnectionInfo x) => !x.BuildingBlock.NodeId.Equals(MasterNode.Id) && connectedToMasterNodeBusList.Contains(x.BusId)))
			{
				// Unlike the AsRtu query, this searches all of base.Nodes for NodeInfo_EIP_Slave
				// instances and collects the connection itself.
				if (base.Nodes.OfType<SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_Slave>().FirstOrDefault((SolsaVel.Network.EtherNetIP.Node.NodeInfo_EIP_Slave x) => x.Id.Equals(connection.BuildingBlock.NodeId)) != null)
				{
					connectedNodes.Add(connection);
				}
			}
			return connectedNodes;
		}

		public bool IsIpAlreadyExists(uint ipAddress)
		{
			// A linear scan over every IP address gathered from the nodes.
			return GetAllIpUnderNodes().Any((uint x) => x == ipAddress);
		}

		public bool IsConnectionIdConnectedMasterNode(System.Guid connectionId)
		{
			// An unknown connection id returns false, the same as a connection that belongs to
			// another node.
			SolsaVel.Network.Structure.ConnectionInfo connection = base.Connections.FirstOrDefault((SolsaVel.Network.Structure.ConnectionInfo x) => x.Id == connectionId);
			if (connection != null)
			{
				if (!(connection.BuildingBlock.NodeId == MasterNode.Id))
				{
					return false;
				}
				return true;
			}
			return false;
		}

		public bool IsIpAlreadyExists(string ipAddress)
		{
			// A null, empty or whitespace string is treated as not taken.
			if (System.String.IsNullOrWhiteSpace(ipAddress))
			{
				return false;
			}
			uint value;
			try
			{
				value = ipAddress.IpAddressStringToUint();
			}
			catch (System.FormatException)
			{
				// A string that fails to parse is reported as already existing, so a malformed
				// address is treated like a duplicate.
				return true;
			}
			return GetAllIpUnderNodes().Any((uint x) => x == value);
		}
	}
}
