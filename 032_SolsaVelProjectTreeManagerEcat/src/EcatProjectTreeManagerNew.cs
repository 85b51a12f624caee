/*
 * Keeps a flat list of project-tree nodes in step with one station's EtherCAT networks: one node
 * per network, master and slave device, slot folder and module. Redraw and the station's Networks
 * collection events build the network nodes. After that, each network's NodesCollectionChanged and
 * each slotted slave's SlotHasModuleList events add, remove or replace the nodes beneath them. The
 * only shared state is the inherited ProjectTreeCustomNodeList, where nodes are tied together by
 * parent IDs and by network, slave and slot ids. A node's position in that list decides where it
 * is placed. Handlers subscribed in AddNetwork and AddSlotNode are unsubscribed in
 * RemovedNetworkNode and RemovedSlaveNode.
 */
using DevExpress.Utils.Extensions;
using DevExpress.XtraBars;
using Obledex.Diagram.IControlManager;
using Obledex.Diagram.ECAT.NetworkView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Utility;
using SolsaVel.IProjectTreeManager;
using SolsaVel.Language;
using SolsaVel.Network.EtherCAT;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile.V0008;
using SlotInfo = SolsaVel.Network.EtherCAT.SlotInfo;
using SolsaVel.Station;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace SolsaVel.ProjectTreeManager.Ecat
{
    public class EcatProjectTreeManagerNew : ProjectManagerStationBase
    {
        public Action<BarButtonEventArgs> Notify_BarButtonClick;

        public EcatProjectTreeManagerNew(StationBase stationBase, ObservableCollectionEx<StationBase> stations, BindingListEx<ProjectTreeCustomNodeBase> projectList, Func<IDiagramControlManager> getDiagramControlManager, IExternalSoftwareHelper externalSoftwareHelper) : base(stationBase, stations, projectList, getDiagramControlManager, externalSoftwareHelper)
        {
            // Networks added or removed after construction reach the tree through this handler;
            // networks already present are only added when Redraw is called.
            StationBase.Networks.CollectionChanged += Networks_ListChanged;
        }

        /// <summary>
        /// A module node matching both the block's node id and module id wins over its slave's
        /// menu. Null is returned when neither a module nor a slave node matches.
        /// </summary>
        public override BarItemLinkCollection GetBarItemLinkCollection(BarManager barManager, UiState uiState, BuildingBlock buildingBlock)
        {
            BarItemLinkCollection barItemLinkCollection = null;
            EcatProjectTreeModuleNode moduleNode = ProjectTreeCustomNodeList.OfType<EcatProjectTreeModuleNode>().FirstOrDefault(x => x.SlaveId == buildingBlock.NodeId && x.SlotId == buildingBlock.ModuleId);
            if (moduleNode != null)
            {
                barItemLinkCollection = moduleNode.GetBarItemLinkCollection(barManager, uiState);
                return barItemLinkCollection;
            }
            EcatProjectTreeSlaveNode slaveNode = ProjectTreeCustomNodeList.OfType<EcatProjectTreeSlaveNode>().FirstOrDefault(x => x.SlaveId == buildingBlock.NodeId);
            if (slaveNode != null)
            {
                barItemLinkCollection = slaveNode.GetBarItemLinkCollection(barManager, uiState);
                // For a block on port 0 the slave menu is returned without its insert-device item.
                if (buildingBlock.PortId == 0)
                {
                    BarItemLink barItemLink = barItemLinkCollection.FirstOrDefault(x => x.Caption == UserInterface.Popup_InsertDevice);
                    barItemLinkCollection.Remove(barItemLink);
                }
                return barItemLinkCollection;
            }
            return barItemLinkCollection;
        }

        public override void Redraw()
        {
            // Only EtherCAT networks are drawn, and AddNetwork skips networks that already have a
            // node, so calling Redraw again adds only the missing ones.
            StationBase.Networks.OfType<Network.EtherCAT.Network>().ForEach(x =>
            {
                AddNetwork(x);
            });
        }

        private void AddNetwork(Network.EtherCAT.Network network)
        {
            // This guard keeps a network from getting a second node and a second
            // NodesCollectionChanged subscription.
            if (ProjectTreeCustomNodeList.OfType<EcatProjectTreeNetworkNode>().Any(x => x.NetworkId == network.Id))
            {
                return;
            }
            // The network node is parented to this station's node. If that node is not in the list
            // yet, nothing is added and no handler is attached.
            StationProjectTreeCustomNodeBase station = ProjectTreeCustomNodeList.OfType<StationProjectTreeCustomNodeBase>().FirstOrDefault(x => x.StationId == StationBase.Id);
            if (station == null)
            {
                return;
            }
            // The network's position in the station's Networks collection becomes the node's UI
            // id, which is copied into every child node as NetworkUiId.
            int networkIndex = StationBase.Networks.IndexOf(network);
            EcatProjectTreeNetworkNode node = new EcatProjectTreeNetworkNode(GetDiagramControlManager, station.ID, "EtherCAT", StationBase, network.Id, networkIndex);
            ProjectTreeCustomNodeList.Add(node);

            // The master goes in first because AddSlave drops any slave whose PortA neighbour has
            // no node yet.
            AddSlave(node, network.MasterNode);
            // The walk starts at the device on the master's PortB. It then collects, for each
            // connected output port of that device, every slave that
            // GetAllSlaveConnectedToSpecificPort reports, adding each one after its upstream
            // neighbour.
            ConnectTo next1ConnectTo = network.MasterNode.PortB.ConnectTo;
            if (next1ConnectTo != null)
            {
                NodeInfo_ECAT_DeviceBase next1Node = next1ConnectTo.Node as NodeInfo_ECAT_DeviceBase;
                if (next1Node != null)
                {
                    AddSlave(node, next1Node);
                }
                IEnumerable<PortEtherCAT> next1Ports = next1ConnectTo.Node.Ports.Where(x => !x.Input && x.ConnectTo != null);
                foreach (var next1Port in next1Ports)
                {
                    var nodes = network.GetAllSlaveConnectedToSpecificPort(next1Port, 0);
                    foreach (var nodeTmp in nodes)
                    {
                        AddSlave(node, nodeTmp);
                    }
                }
            }
            // The subscription comes after the initial walk, so later node additions and removals
            // are handled by Nodes_ListChanged.
            network.NodesCollectionChanged += Nodes_ListChanged;
        }

        private void AddSlave(EcatProjectTreeNetworkNode networkNode, NodeInfo_ECAT_Base deviceBase)
        {
            // An existing node for this device, with its direct sub-slaves and slot handler, is
            // removed first, so AddSlave rebuilds the entry rather than duplicating it.
            // AddSlotNode then subscribes the slot handler once again.
            if (ProjectTreeCustomNodeList.OfType<EcatProjectTreeSlaveNode>().FirstOrDefault(x => x.SlaveId == deviceBase.Id) != null)
            {
                RemovedSlaveNode(deviceBase);
            }

            switch (deviceBase)
            {
                case NodeInfo_ECAT_Master masterNode:
                    {
                        // The master gets a plain node under the network node and never a slot
                        // folder.
                        EcatProjectTreeSlaveNode node = new EcatProjectTreeSlaveNode(GetDiagramControlManager, networkNode.ID, "Master", networkNode.Station, networkNode.NetworkId, networkNode.NetworkUiId, deviceBase.Id);
                        ProjectTreeCustomNodeList.Add(node);
                        break;
                    }

                case NodeInfo_ECAT_DeviceBase slaveNode:
                    // The device's network must still exist in the station and be EtherCAT;
                    // otherwise the device gets no node.
                    Network.Structure.NetworkBase networkBase = StationBase.Networks.FirstOrDefault(x => x.Id == networkNode.NetworkId);
                    if (networkBase == null)
                    {
                        return;
                    }
                    Network.EtherCAT.Network networkEcat = networkBase as Network.EtherCAT.Network;
                    if (networkEcat == null)
                    {
                        return;
                    }

                    // The upstream neighbour on PortA must already be in the tree. If it is
                    // missing, or PortA has no connection, the slave is skipped.
                    ConnectTo previousSlave = deviceBase.PortA.ConnectTo;
                    EcatProjectTreeSlaveNode existSlaveNode = ProjectTreeCustomNodeList.OfType<EcatProjectTreeSlaveNode>().FirstOrDefault(x => x.SlaveId == previousSlave?.Node.Id);
                    if (existSlaveNode == null)
                    {
                        return;
                    }

                    bool isMaster = (networkEcat.MasterNode.Id == previousSlave.Node.Id);
                    // Special placement applies when the upstream node is the master or enters
                    // over an MII PortA, has any of ports B to D, and this slave also enters over
                    // MII. The new node is then inserted directly after its neighbour's node
                    // rather than appended, still under the network node.
                    if (previousSlave.Node.PortA.IsMII | isMaster)
                    {
                        bool isHasSubNode = previousSlave.Node.PortB != null || previousSlave.Node.PortC != null || previousSlave.Node.PortD != null;
                        if (isHasSubNode && slaveNode.PortA.IsMII)
                        {
                            EcatProjectTreeSlaveNode node = new EcatProjectTreeSlaveNode(GetDiagramControlManager, networkNode.ID, slaveNode.Information.Name, networkNode.Station, networkNode.NetworkId, networkNode.NetworkUiId, deviceBase.Id);
                            int index = ProjectTreeCustomNodeList.IndexOf(existSlaveNode);
                            index = index + 1;
                            ProjectTreeCustomNodeList.Insert(index, node);
                            AddSlotNode(slaveNode, node);
                            break;
                        }
                    }

                    // Any other slave whose PortA is MII is appended at the end of the list under
                    // the network node.
                    if (slaveNode.PortA.IsMII)
                    {
                        EcatProjectTreeSlaveNode node = new EcatProjectTreeSlaveNode(GetDiagramControlManager, networkNode.ID, slaveNode.Information.Name, networkNode.Station, networkNode.NetworkId, networkNode.NetworkUiId, deviceBase.Id);
                        ProjectTreeCustomNodeList.Add(node);
                        AddSlotNode(slaveNode, node);
                        break;
                    }
                    {
                        // A slave whose PortA is not MII is nested under the nearest upstream MII
                        // slave, or under the master. Its parent ID, station and network ids come
                        // from that ancestor's node.
                        NodeInfo_ECAT_Base miiSlave = FindPreviousMiiSlave(slaveNode);
                        if (miiSlave == null)
                        {
                            return;
                        }
                        EcatProjectTreeSlaveNode existMiiSlave = ProjectTreeCustomNodeList.OfType<EcatProjectTreeSlaveNode>().FirstOrDefault(x => x.SlaveId == miiSlave.Id);
                        if (existMiiSlave == null)
                        {
                            return;
                        }
                        EcatProjectTreeSlaveNode node = new EcatProjectTreeSlaveNode(GetDiagramControlManager, existMiiSlave.ID, slaveNode.Information.Name, existMiiSlave.Station, existMiiSlave.NetworkId, existMiiSlave.NetworkUiId, slaveNode.Id);
                        ProjectTreeCustomNodeList.Add(node);
                        AddSlotNode(slaveNode, node);
                        break;
                    }
            }
        }

        /// <summary>
        /// Slaves without slot information get neither a slot folder nor a slot-change
        /// subscription.
        /// </summary>
        private void AddSlotNode(NodeInfo_ECAT_DeviceBase slave, EcatProjectTreeSlaveNode slaveNode)
        {
            if (!slave.HasSlotsInfo)
            {
                return;
            }

            EcatProjectTreeSlotNode slotsNode = new EcatProjectTreeSlotNode(GetDiagramControlManager, slaveNode.ID, UserInterface.Slot, slaveNode.Station, slaveNode.NetworkId, slaveNode.NetworkUiId, slaveNode.SlaveId);
            ProjectTreeCustomNodeList.Add(slotsNode);
            // The handler is attached before existing modules are added. Later module additions in
            // this slave's slots are then routed to SlotsModule_ListChanged.
            slave.Slots.SlotHasModuleList.CollectionChanged += SlotsModule_ListChanged;
            // Existing modules are added under the folder in SlotInfoList order, skipping empty
            // slots.
            foreach (var slot in slave.Slots.SlotInfoList)
            {
                if (slot.Module != null)
                {
                    AddModule(slotsNode, slot);
                }
            }
        }

        private void AddModule(EcatProjectTreeSlotNode ecatProjectTreeSlotNode, SlotInfo slotInfo)
        {
            if (slotInfo.Module == null)
            {
                return;
            }

            // The module node is parented to the slot folder and carries the folder's slave id, so
            // GetBarItemLinkCollection and the slot handlers can find it by slave and slot.
            EcatProjectTreeModuleNode node = new EcatProjectTreeModuleNode(GetDiagramControlManager, ecatProjectTreeSlotNode.ID, slotInfo.GetDiplayNameInProjectTree(), ecatProjectTreeSlotNode.Station, ecatProjectTreeSlotNode.NetworkId, ecatProjectTreeSlotNode.NetworkUiId, ecatProjectTreeSlotNode.SlaveId, slotInfo);
            ProjectTreeCustomNodeList.Add(node);
        }

        private void ReplaceModule(EcatProjectTreeModuleNode ecatProjectTreeModuleNode, SlotInfo slotInfo)
        {
            if (slotInfo.Module == null)
            {
                return;
            }

            // The new node keeps the old node's parent and, because it is written to the same
            // index, its position among the sibling modules.
            EcatProjectTreeModuleNode node = new EcatProjectTreeModuleNode(GetDiagramControlManager, ecatProjectTreeModuleNode.ParentID.Value, slotInfo.GetDiplayNameInProjectTree(), ecatProjectTreeModuleNode.Station, ecatProjectTreeModuleNode.NetworkId, ecatProjectTreeModuleNode.NetworkUiId, ecatProjectTreeModuleNode.SlaveId, slotInfo);
            int index = ProjectTreeCustomNodeList.IndexOf(ecatProjectTreeModuleNode);
            ProjectTreeCustomNodeList.ReplaceIntoBindingListEx(index, node);
        }

        private void RemovedNetworkNode(Network.EtherCAT.Network network)
        {
            // Every node deriving from EcatProjectTreeNodeBase with this network's id is collected
            // into a list first. The list is then emptied from ProjectTreeCustomNodeList, so
            // removing items does not disturb the enumeration.
            var networkNodes = ProjectTreeCustomNodeList.OfType<EcatProjectTreeNodeBase>().Where(x => x.NetworkId == network.Id).ToList();
            if (networkNodes == null)
            {
                return;
            }

            foreach (var networkNode in networkNodes)
            {
                ProjectTreeCustomNodeList.Remove(networkNode);
            }
            network.NodesCollectionChanged -= Nodes_ListChanged;
        }

        private void RemovedSlaveNode(NodeInfo_ECAT_Base device)
        {
            // Every EcatProjectTreeSlaveNode carrying this device's id is removed.
            var slaveNode = ProjectTreeCustomNodeList.OfType<EcatProjectTreeSlaveNode>().Where(x => x.SlaveId == device.Id)?.ToList();
            if (slaveNode == null)
            {
                return;
            }

            foreach (var node in slaveNode)
            {
                ProjectTreeCustomNodeList.Remove(node);

                // When a removed node is a root slave folder, nodes parented directly to it are
                // removed too, each through its SlaveId, so one level of nested slaves goes along
                // with it.
                if (node.EcatNodeType == EcatNodeType.NodeFolder && node.IsRootSlave)
                {
                    var subNodes = ProjectTreeCustomNodeList.OfType<EcatProjectTreeSlaveNode>().Where(x => x.ParentID == node.ID)?.ToList();
                    if (subNodes != null)
                    {
                        foreach (var subSlaveNode in subNodes)
                        {
                            var subSubNodes = ProjectTreeCustomNodeList.OfType<EcatProjectTreeSlaveNode>().Where(x => x.SlaveId == subSlaveNode.SlaveId)?.ToList();
                            if (subSubNodes != null)
                            {
                                foreach (var subSubNode in subSubNodes)
                                {
                                    ProjectTreeCustomNodeList.Remove(subSubNode);
                                }
                            }
                        }
                    }
                }
            }

            // This pairs with the subscription made in AddSlotNode. The master takes no part here,
            // since it never gets a slot folder.
            if (device is NodeInfo_ECAT_DeviceBase slaveTemp)
            {
                slaveTemp.Slots.SlotHasModuleList.CollectionChanged -= SlotsModule_ListChanged;
            }
        }

        /// <summary>
        /// The module node is matched on both slot index and slot id, and only the first match is
        /// removed.
        /// </summary>
        private void RemovedModuleNode(uint slotIndex, Guid moduleId)
        {
            EcatProjectTreeModuleNode node = ProjectTreeCustomNodeList.OfType<EcatProjectTreeModuleNode>().FirstOrDefault(x => x.SlotIndex == slotIndex && x.SlotId == moduleId);
            if (node == null)
            {
                return;
            }
            ProjectTreeCustomNodeList.Remove(node);
        }

        private void Networks_ListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // A network that is not EtherCAT ends the loop, so later networks in the same
                    // event are not handled. Actions other than Add and Remove are ignored.
                    foreach (NetworkBase networkBase in e.NewItems)
                    {
                        if (networkBase.Protocol != SolsaVel.Define.Enum.ProtocolType.EtherCAT)
                        {
                            break;
                        }
                        AddNetwork(networkBase as Network.EtherCAT.Network);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (NetworkBase networkBase in e.OldItems)
                    {
                        if (networkBase.Protocol != SolsaVel.Define.Enum.ProtocolType.EtherCAT)
                        {
                            break;
                        }
                        RemovedNetworkNode(networkBase as Network.EtherCAT.Network);
                    }
                    break;
            }
        }

        private void Nodes_ListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (NodeInfo_ECAT_DeviceBase deviceBase in e.NewItems)
                    {
                        // The owning network is found by scanning every network in the station for
                        // the device id.
                        Guid networkId = GetNetworkId(deviceBase.Id);
                        Network.EtherCAT.Network network = GetNetwork(networkId) as Network.EtherCAT.Network;
                        if (network == null)
                        {
                            // If the network or its tree node cannot be found, the whole event is
                            // abandoned, including any devices after this one.
                            return;
                        }
                        EcatProjectTreeNetworkNode networkNode = ProjectTreeCustomNodeList.OfType<EcatProjectTreeNetworkNode>().FirstOrDefault(x => x.NetworkId == networkId);
                        if (networkNode == null)
                        {
                            return;
                        }
                        // The device is added, then every slave downstream of its connected output
                        // ports. A branch inserted in one step thus gets all its descendants, each
                        // after its upstream neighbour.
                        AddSlave(networkNode, deviceBase);
                        IEnumerable<PortEtherCAT> ports = deviceBase.Ports.Where(x => !x.Input && x.ConnectTo != null);
                        if (!ports.Any())
                        {
                            continue;
                        }
                        foreach (var port in ports)
                        {
                            var nodes = network.GetAllSlaveConnectedToSpecificPort(port, 0);
                            foreach (var nodeTmp in nodes)
                            {
                                AddSlave(networkNode, nodeTmp);
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (NodeInfo_ECAT_DeviceBase deviceBase in e.OldItems)
                    {
                        RemovedSlaveNode(deviceBase);
                    }
                    break;
            }
        }

        private void SlotsModule_ListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                    {
                        if (item is SlotInfo slotInfo)
                        {
                            // The owning slave is found by searching every slotted slave in the
                            // station for this slot id.
                            Guid slaveId = GetSlaveId(slotInfo.Id);
                            if (ProjectTreeCustomNodeList.OfType<EcatProjectTreeSlaveNode>().FirstOrDefault(x => x.SlaveId == slaveId) == null)
                            {
                                // A slot whose slave or slot folder has no node ends the whole
                                // event, including any items after this one.
                                return;
                            }
                            EcatProjectTreeSlotNode ecatProjectTreeSlotNode = ProjectTreeCustomNodeList.OfType<EcatProjectTreeSlotNode>().FirstOrDefault(x => x.SlaveId == slaveId);
                            if (ecatProjectTreeSlotNode == null)
                            {
                                return;
                            }
                            IEnumerable<EcatProjectTreeModuleNode> ecatModuleNodes = ProjectTreeCustomNodeList.OfType<EcatProjectTreeModuleNode>().Where(x => x.SlaveId == slaveId && x.EcatNodeType == EcatNodeType.Module);
                            if (ecatModuleNodes != null)
                            {
                                // The new module is inserted before the first module of the same
                                // slave with a higher slot index, so modules stay sorted by slot.
                                // For example, with modules in slots 1 and 4, a module added to
                                // slot 2 goes in front of the slot-4 node. If no higher slot
                                // exists, the node is appended.
                                EcatProjectTreeModuleNode ecatProjectTreeModuleNode = ecatModuleNodes.FirstOrDefault(x => x.SlotIndex > slotInfo.Index);
                                EcatProjectTreeModuleNode node = new EcatProjectTreeModuleNode(GetDiagramControlManager, ecatProjectTreeSlotNode.ID, slotInfo.GetDiplayNameInProjectTree(), ecatProjectTreeSlotNode.Station, ecatProjectTreeSlotNode.NetworkId, ecatProjectTreeSlotNode.NetworkUiId, ecatProjectTreeSlotNode.SlaveId, slotInfo);

                                if (ecatProjectTreeModuleNode == null)
                                {
                                    ProjectTreeCustomNodeList.Add(node);
                                }
                                else
                                {
                                    int index = ProjectTreeCustomNodeList.IndexOf(ecatProjectTreeModuleNode);
                                    ProjectTreeCustomNodeList.Insert(index, node);
                                }
                            }
                            else
                            {
                                AddModule(ecatProjectTreeSlotNode, slotInfo);
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                    {
                        if (item is SlotInfo slotInfo)
                        {
                            // SlotInfo.Id is passed as the module id, matching the SlotId each
                            // module node was built with.
                            RemovedModuleNode(slotInfo.Index, slotInfo.Id);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // The old node is found by the new item's Id, so a replacing SlotInfo only
                    // takes effect when it carries the same Id as the slot it replaces.
                    foreach (var item in e.NewItems)
                    {
                        if (item is SlotInfo slotInfo)
                        {
                            EcatProjectTreeModuleNode ecatProjectTreeModuleNode = ProjectTreeCustomNodeList.OfType<EcatProjectTreeModuleNode>().FirstOrDefault(x => x.SlotId == slotInfo.Id);
                            if (ecatProjectTreeModuleNode != null)
                            {
                                ReplaceModule(ecatProjectTreeModuleNode, slotInfo);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Guid.Empty is returned when no network contains the node. GetNetwork then finds no
        /// network, and Nodes_ListChanged stops.
        /// </summary>
        private Guid GetNetworkId(Guid nodeId)
        {
            foreach (var network in StationBase.Networks)
            {
                if (network.Nodes.FirstOrDefault(x => x.Id == nodeId) != null)
                {
                    return network.Id;
                }
            }
            return new Guid();
        }

        /// <summary>
        /// Null is returned when the station has no network with this id.
        /// </summary>
        private NetworkBase GetNetwork(Guid networkId)
        {
            var network = StationBase.Networks.FirstOrDefault(x => x.Id == networkId);
            if (network != null)
            {
                return network;
            }
            return null;
        }

        /// <summary>
        /// Every node of every network is searched, but only slaves with slot information are
        /// checked. Guid.Empty is returned when no slot has this id.
        /// </summary>
        private Guid GetSlaveId(Guid slotId)
        {
            foreach (var network in StationBase.Networks)
            {
                foreach (var node in network.Nodes)
                {
                    if (node is NodeInfo_ECAT_DeviceBase slaveNode)
                    {
                        if (slaveNode.HasSlotsInfo)
                        {
                            if (slaveNode.Slots.SlotInfoList.FirstOrDefault(x => x.Id == slotId) != null)
                            {
                                return node.Id;
                            }
                        }
                    }
                }
            }

            return new Guid();
        }

        /// <summary>
        /// This walks upstream over PortA links until it reaches the master or a node whose own
        /// PortA is MII, and returns that node. For a chain master, A with MII, B, then C, calling
        /// it for C looks at B first. B is not MII, so it recurses on B and returns A, and C is
        /// placed under A's node.
        /// </summary>
        private NodeInfo_ECAT_Base FindPreviousMiiSlave(NodeInfo_ECAT_Base slaveNode)
        {
            // Null is returned when the node has no PortA; AddSlave then skips the slave.
            if (slaveNode.PortA == null)
            {
                return null;
            }
            if (slaveNode.PortA.ConnectTo.Node is NodeInfo_ECAT_Master masterNode)
            {
                return masterNode;
            }
            ConnectTo previousSlave = slaveNode.PortA.ConnectTo;
            if (previousSlave.Node.PortA.IsMII)
            {
                return previousSlave.Node;
            }
            return FindPreviousMiiSlave(previousSlave.Node);
        }
    }
}
