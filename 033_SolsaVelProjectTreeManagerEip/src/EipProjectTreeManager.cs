/*
 * Keeps the EtherNetIP part of one station's project tree in step with that station's networks.
 * For each EtherNetIP network it adds a folder holding a connected group and a not-connected
 * group, and puts one folder per device node under one of the two groups. AddNetwork first places
 * every node under the not-connected group through AddNode, then moves each node that has a
 * connection under the connected group through AddConnection. Handlers on the station's network
 * list and on each network's node and connection lists apply later additions and removals to the
 * shared ProjectTreeCustomNodeList. Each created tree node carries callbacks that open the network
 * view or run bar-button actions on that network's diagram view.
 */
using DevExpress.XtraBars;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.IProjectTreeManager;
using SolsaVel.Network.DeviceBase;
using System.Linq;
using SolsaVel.Network.EtherNetIP.Node;
using MoreLinq;
using SolsaVel.Language;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections.Specialized;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Station;
using SolsaVel.Network.Structure.Node;
using SolsaVel.Network.Structure;
using Obledex.Diagram.IControlManager;
using Obledex.Diagram.Shared;
using SolsaVel.Define.Enum;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using Obledex.Diagram.EIP.NetworkView;

namespace SolsaVel.ProjectTreeManager.Eip
{
    /// <summary>
    /// Project-tree manager for the EtherNetIP networks of the station passed to the base
    /// constructor.
    /// </summary>
    public class EipProjectTreeManager : ProjectManagerStationBase
    {
        /// <summary>
        /// Only the station-level network list is watched here; node and connection handlers are
        /// attached per network in AddNetwork. The constructor itself builds no tree entries, so
        /// existing networks appear only after Redraw or a later network addition.
        /// </summary>
        public EipProjectTreeManager(StationBase stationBase, ObservableCollectionEx<StationBase> stations, BindingListEx<ProjectTreeCustomNodeBase> projectTreeCustomNodeList, Func<IDiagramControlManager> getDiagramControlManager, IExternalSoftwareHelper externalSoftwareHelper) : base(stationBase, stations, projectTreeCustomNodeList, getDiagramControlManager, externalSoftwareHelper)
        {
            StationBase.Networks.CollectionChanged += new NotifyCollectionChangedEventHandler(Networks_ListChanged);
        }

        public override void Redraw()
        {
            // Only EtherNetIP networks are visited, and AddNetwork returns early for networks that
            // already have a folder, so calling Redraw again adds only networks that are still
            // missing.
            StationBase.Networks.OfType<Network.EtherNetIP.Network>().ForEach(x =>
            {
                // When the network has no folder yet, handlers are detached before AddNetwork
                // attaches them, so a redraw does not leave two Nodes or Connections handlers on
                // the same network.
                if (!ProjectTreeCustomNodeList.OfType<EipProjectTreeCustomNode>().Any(n => n.NetworkId == x.Id))
                {
                    UnsubscribeNetworkEvent(x);
                }
                AddNetwork(x);
            });
        }

        public override BarItemLinkCollection GetBarItemLinkCollection(BarManager barManager, UiState uiState, BuildingBlock buildingBlock)
        {
            // Returns the first EtherNetIP tree node whose NodeId matches the building block's
            // node.
            EipProjectTreeCustomNode node = ProjectTreeCustomNodeList.OfType<EipProjectTreeCustomNode>().FirstOrDefault(x => x.NodeId == buildingBlock.NodeId);

            if (node == null)
            {
                // A building block with no tree node in this manager gets no bar menu.
                return null;
            }

            return node.GetBarItemLinkCollection(barManager, uiState);
        }

        private void AddNetwork(Network.EtherNetIP.Network network)
        {
            // Each network gets at most one folder, so a second call for the same network does
            // nothing and attaches no second set of handlers.
            if (ProjectTreeCustomNodeList.OfType<EipProjectTreeCustomNode>().Any(x => x.NetworkId == network.Id))
            {
                return;
            }

            StationProjectTreeCustomNodeBase stationNode = ProjectTreeCustomNodeList
                .OfType<StationProjectTreeCustomNodeBase>()
                .FirstOrDefault(x => x.StationId == StationBase.Id);

            // Without the station's own tree node the folder has no parent, so nothing is built
            // and no handlers are attached; a later Redraw can try again.
            if (stationNode == null)
            {
                return;
            }

            // Position of the network in the station's list, stored on every tree node of this
            // network; for example, the second network gets 1.
            int networkUiIndex = StationBase.Networks.IndexOf(network);

            EipProjectTreeCustomNode eipNodeFolder = CreateEipProjectTreeCustomNode(stationNode.ID, network.Protocol.GetDisplayName(), EipNodeType.NetworkFolder, StationBase, network.Id, networkUiIndex);
            ProjectTreeCustomNodeList.Add(eipNodeFolder);
            ProjectTreeCustomNodeList.Add(CreateEipProjectTreeCustomNode(eipNodeFolder.ID, UserInterface.Network_UiConnectedToTopology, EipNodeType.Connected, StationBase, network.Id, networkUiIndex));
            ProjectTreeCustomNodeList.Add(CreateEipProjectTreeCustomNode(eipNodeFolder.ID, UserInterface.Network_UiNotConnectedToTopology, EipNodeType.Disconnected, StationBase, network.Id, networkUiIndex));

            // Nodes must be added before connections are walked: AddConnection moves an existing
            // node folder, and if it ran first, AddNode would later add a second folder for the
            // same node under the not-connected group.
            network.Nodes.ForEach(node =>
            {
                AddNode(network.Id, node);
            });
            // These handlers are removed again by UnsubscribeNetworkEvent, either when the network
            // is removed or before Redraw rebuilds a network that has no folder.
            network.Nodes.CollectionChanged += new NotifyCollectionChangedEventHandler(Nodes_ListChanged);

            network.Connections.CollectionChanged += new NotifyCollectionChangedEventHandler(Connections_ListChanged);
            foreach (ConnectionInfo connection in network.Connections)
            {
                AddConnection(connection);
            }
        }

        private void AddConnection(ConnectionInfo connection)
        {
            // The network is found from the connection's node, so only connections whose node
            // belongs to one of this station's EtherNetIP networks get placed.
            Guid networkId = StationBase.GetNetworkIdByNodeId(connection.BuildingBlock.NodeId, ProtocolType.EtherNetIp);
            EipProjectTreeCustomNode connectedNode = ProjectTreeCustomNodeList.OfType<EipProjectTreeCustomNode>()
                .FirstOrDefault(x => x.NodeType == EipNodeType.Connected && x.NetworkId == networkId);

            if (connectedNode == null)
            {
                return;
            }

            // Despite its name, this is the node's current folder in whichever group it sits; it
            // is removed and rebuilt under the connected group, which moves the node.
            EipProjectTreeCustomNode disconnectedNode = ProjectTreeCustomNodeList.OfType<EipProjectTreeCustomNode>()
                .FirstOrDefault(x => x.NetworkId == networkId && x.NodeType == EipNodeType.NodeFolder && x.NodeId == connection.BuildingBlock.NodeId);

            ProjectTreeCustomNodeList.Remove(disconnectedNode);

            Network.EtherNetIP.Network network = StationBase.Networks.FirstOrDefault(x => x.Id == networkId) as Network.EtherNetIP.Network;
            int networkUiIndex = StationBase.Networks.IndexOf(network);

            NodeInfo_EIP_Base node = network.Nodes.FirstOrDefault(x => x.Id == connection.BuildingBlock.NodeId) as NodeInfo_EIP_Base;

            // The main module supplies the user-defined name and the ModuleId stored on the
            // folder, while the version check below reads the first module in the list.
            ModuleBase mainModule = node.CommunicationModuleBaseList.FirstOrDefault(x => x.IsMainModule);
            string userDefineName = mainModule.FieldBus.EtherNetIp.UserDefineName;

            string nodeName = node.NodeName;
            // When another version of the device exists, the version is appended; for example,
            // node "N1" at version 2 is shown as "N1 (v2)".
            if (node.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.IsExistOtherVersionDevice)
            {
                nodeName = $"{node.NodeName} (v{node.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.Version})";
            }

            // The rebuilt folder keeps the same NetworkId and ModuleId, so the name-change
            // callback set up in AddNode, which looks folders up by those two ids, still finds it
            // after the move.
            ProjectTreeCustomNodeList.Add(
                CreateEipProjectTreeCustomNode(
                    connectedNode.ID,
                    GenerateDisplayTextInTreeList(network, node, mainModule, userDefineName, nodeName),
                    EipNodeType.NodeFolder,
                    StationBase,
                    network.Id,
                    networkUiIndex,
                    connection.BuildingBlock.NodeId,
                    mainModule.Id
                    )
                );
        }

        private void AddNode(Guid networkId, IFieldBusNode fieldBusNode)
        {
            Network.EtherNetIP.Network network = StationBase.Networks.FirstOrDefault(x => x.Id == networkId) as Network.EtherNetIP.Network;
            if (network.Protocol != ProtocolType.EtherNetIp)
            {
                return;
            }

            // The not-connected group is created by AddNetwork, so nodes reported before their
            // network has a folder are skipped here.
            EipProjectTreeCustomNode disconnectedNode = ProjectTreeCustomNodeList.OfType<EipProjectTreeCustomNode>()
                .FirstOrDefault(x => x.NodeType == EipNodeType.Disconnected && x.NetworkId == networkId);

            if (disconnectedNode == null)
            {
                return;
            }

            int networkUiIndex = StationBase.Networks.IndexOf(network);

            NodeInfo_EIP_Base node = network.Nodes.FirstOrDefault(x => x.Id == fieldBusNode.Id) as NodeInfo_EIP_Base;

            // The main module's user-defined name goes into the display text, and its Id is what
            // the name-change callback uses to find this folder.
            ModuleBase moduleBase = node.CommunicationModuleBaseList.FirstOrDefault(x => x.IsMainModule);
            string userDefineName = moduleBase.FieldBus.EtherNetIp.UserDefineName;

            string nodeName = node.NodeName;
            if (node.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.IsExistOtherVersionDevice)
            {
                nodeName = $"{node.NodeName} (v{node.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.Version})";
            }

            EipProjectTreeCustomNode eipNode = CreateEipProjectTreeCustomNode(
                disconnectedNode.ID,
                GenerateDisplayTextInTreeList(network, node, moduleBase, userDefineName, nodeName),
                EipNodeType.NodeFolder,
                StationBase,
                network.Id,
                networkUiIndex,
                fieldBusNode.Id,
                moduleBase.Id
                );

            ProjectTreeCustomNodeList.Add(eipNode);
            // Unsubscribing this manager first leaves exactly one callback from it on the module,
            // even when AddNode runs again for the same node.
            moduleBase.FieldBus.EtherNetIp.Raise_UserDefineNameChangeNotify.Unsubscribe(this);
            moduleBase.FieldBus.EtherNetIp.Raise_UserDefineNameChangeNotify.Subscribe(this, (newUserDefineName) =>
            {
                // The folder is looked up each time rather than captured, so the callback follows
                // it after AddConnection or a connection removal rebuilds it; if no folder
                // matches, FirstOrDefault gives null, the assignment throws, and the empty catch
                // drops the update. nodeName is the value captured when the subscription was made.
                try
                {
                    ProjectTreeCustomNodeList.OfType<EipProjectTreeCustomNode>()
                    .FirstOrDefault(x => x.NetworkId == networkId && x.ModuleId == moduleBase.Id).Text
                        = GenerateDisplayTextInTreeList(network, node, moduleBase, newUserDefineName, nodeName);
                }
                catch
                {
                }
            });
        }

        private string GenerateDisplayTextInTreeList(Network.EtherNetIP.Network network, NodeInfo_EIP_Base node, ModuleBase moduleBase, string userDefineName, string nodeName)
        {
            // The network's master node shows its module type as well: for example, module type
            // "M", node "N1" and name "Axis1" give "M (N1) - Axis1", while any other node gives
            // "Axis1 (N1)".
            if (network.MasterNode.Id == node.Id)
            {
                string moduleName = moduleBase.FieldBus.HardwareConfiguration.ProductInfo.GetModuleTypeName();
                return $"{moduleName} ({nodeName}) - {userDefineName}";
            }
            else
            {
                return $"{userDefineName} ({nodeName})";
            }
        }

        private void Connections_ListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // List-change events are held back while several folders are removed and added, then
            // turned back on and followed by a single reset at the end. Both closing lines must
            // run on every path, or the bound tree stops updating.
            ProjectTreeCustomNodeList.RaiseListChangedEvents = false;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Only Add and Remove are handled; other actions change nothing, but the
                    // bindings are still reset.
                    foreach (ConnectionInfo connection in e.NewItems)
                    {
                        AddConnection(connection);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (ConnectionInfo connection in e.OldItems)
                    {
                        Guid networkId = StationBase.GetNetworkIdByNodeId(connection.BuildingBlock.NodeId, ProtocolType.EtherNetIp);
                        // Despite its name, this is the not-connected group: a node whose
                        // connection is removed is rebuilt under it.
                        EipProjectTreeCustomNode connectedNode = ProjectTreeCustomNodeList.OfType<EipProjectTreeCustomNode>().FirstOrDefault(x => x.NodeType == EipNodeType.Disconnected && x.NetworkId == networkId);

                        if (connectedNode != null)
                        {
                            EipProjectTreeCustomNode disconnectedNode = ProjectTreeCustomNodeList.OfType<EipProjectTreeCustomNode>()
                            .FirstOrDefault(x => x.NetworkId == networkId && x.NodeType == EipNodeType.NodeFolder && x.NodeId == connection.BuildingBlock.NodeId);

                            ProjectTreeCustomNodeList.Remove(disconnectedNode);

                            Network.EtherNetIP.Network network = StationBase.Networks.FirstOrDefault(x => x.Id == networkId) as Network.EtherNetIP.Network;
                            int networkUiIndex = StationBase.Networks.IndexOf(network);

                            NodeInfo_EIP_Base node = network.Nodes.FirstOrDefault(x => x.Id == connection.BuildingBlock.NodeId) as NodeInfo_EIP_Base;

                            ModuleBase mainModule = node.CommunicationModuleBaseList.FirstOrDefault(x => x.IsMainModule);
                            string userDefineName = mainModule.FieldBus.EtherNetIp.UserDefineName;

                            string nodeName = node.NodeName;
                            if (node.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.IsExistOtherVersionDevice)
                            {
                                nodeName = $"{node.NodeName} (v{node.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.Version})";
                            }

                            ProjectTreeCustomNodeList.Add(
                                CreateEipProjectTreeCustomNode(
                                    connectedNode.ID,
                                    GenerateDisplayTextInTreeList(network, node, mainModule, userDefineName, nodeName),
                                    EipNodeType.NodeFolder,
                                    StationBase,
                                    network.Id,
                                    networkUiIndex,
                                    connection.BuildingBlock.NodeId,
                                    mainModule.Id
                                    )
                                );
                        }
                    }
                    break;
            }

            ProjectTreeCustomNodeList.RaiseListChangedEvents = true;
            ProjectTreeCustomNodeList.ResetBindings();
        }

        private void Nodes_ListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ProjectTreeCustomNodeList.RaiseListChangedEvents = false;

            // The network is found by comparing its node list with the sender by reference, which
            // identifies the list this handler was attached to in AddNetwork.
            NetworkBase network = StationBase
                .Networks
                .FirstOrDefault(x => x.Nodes == sender);

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (IFieldBusNode node in e.NewItems)
                    {
                        AddNode(network.Id, node);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Only EtherNetIP node objects are handled; other items in OldItems are
                    // skipped.
                    foreach (NodeInfo_EIP_Base node in e.OldItems.OfType<NodeInfo_EIP_Base>())
                    {
                        // ToList copies the matches first, because removing from the live list
                        // while it is being enumerated would break the enumeration.
                        foreach (EipProjectTreeCustomNode eipNode in ProjectTreeCustomNodeList.OfType<EipProjectTreeCustomNode>().Where(x => x.NetworkId == network.Id && x.NodeId == node.Id).ToList())
                        {
                            ProjectTreeCustomNodeList.Remove(eipNode);
                        }

                        //撤銷訂閱資料狀態Changed的訂閱
                        node.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.Raise_UserDefineNameChangeNotify.Unsubscribe(this);
                    }
                    break;
            }

            ProjectTreeCustomNodeList.RaiseListChangedEvents = true;
            ProjectTreeCustomNodeList.ResetBindings();
        }

        /// <summary>
        /// Unlike the node and connection handlers, this one does not hold back list-change events
        /// around its removals.
        /// </summary>
        private void Networks_ListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // OfType keeps only EtherNetIP network objects out of the added items.
                    foreach (Network.EtherNetIP.Network network in e.NewItems.OfType<Network.EtherNetIP.Network>())
                    {
                        if (network.Protocol != ProtocolType.EtherNetIp)
                        {
                            return;
                        }
                        AddNetwork(network);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (NetworkBase network in e.OldItems)
                    {
                        if (network.Protocol != ProtocolType.EtherNetIp)
                        {
                            return;
                        }

                        // The folder, both groups and every node folder carry this NetworkId, so
                        // this single pass removes the network's whole branch.
                        foreach (EipProjectTreeCustomNode eipNode in ProjectTreeCustomNodeList.OfType<EipProjectTreeCustomNode>().Where(x => x.NetworkId == network.Id).ToList())
                        {
                            ProjectTreeCustomNodeList.Remove(eipNode);
                        }

                        // Detaching stops the removed network's node and connection lists from
                        // changing the tree.
                        UnsubscribeNetworkEvent(network);
                    }
                    break;
            }
        }

        /// <summary>
        /// Removing with a new delegate works because C# delegates compare equal when target and
        /// method match; removing a handler that was never attached does nothing, which is why
        /// Redraw can call this unconditionally.
        /// </summary>
        private void UnsubscribeNetworkEvent(NetworkBase network)
        {
            network.Nodes.CollectionChanged -= new NotifyCollectionChangedEventHandler(Nodes_ListChanged);
            if (network is NetworkBusType networkBusType)
            {
                networkBusType.Connections.CollectionChanged -= new NotifyCollectionChangedEventHandler(Connections_ListChanged);
            }
        }

        /// <summary>
        /// nodeId and moduleId stay Guid.Empty for network folders and group nodes, which belong to
        /// no single device.
        /// </summary>
        private EipProjectTreeCustomNode CreateEipProjectTreeCustomNode(Guid parentId, string name, EipNodeType type, StationBase station, Guid networkId, int networkUiId, Guid nodeId = default(Guid), Guid moduleId = default(Guid))
        {
            EipProjectTreeCustomNode treeNode = new EipProjectTreeCustomNode(parentId, name, type, station, networkId, networkUiId,nodeId, moduleId);
            treeNode.Notify_NodeSelected = () =>
            {
                // Selecting the master node opens the network view on the EIP tab; any other tree
                // node opens it on the EIP_NODE tab.
                EditAreaInnerTab tabType = treeNode.NodeId == StationBase.MasterNodeId ? EditAreaInnerTab.EIP : EditAreaInnerTab.EIP_NODE;
                GetDiagramControlManager?.Invoke().ShowNetworkView(new ShowNetworkViewEventArgs(treeNode.NetworkId, treeNode.NodeId, treeNode.ModuleId), false, tabType);
            };

            // The diagram view is looked up when the callback runs, not when the tree node is
            // created, so views opened or closed later are found; the result is null when no
            // manager is available or no open view shows this network.
            UserControl_EIP_NetworkView GetEipDiagramView()
            {
                return GetDiagramControlManager?.Invoke().GetAllDiagramViews()
                    .OfType<UserControl_EIP_NetworkView>()
                    .FirstOrDefault(x => x.NetworkId == networkId);
            }

            treeNode.Notify_BarButtonClick = (args) =>
            {
                //照理講能接到這個東西就要有一張畫布，不然應該要 disable 掉了
                UserControl_EIP_NetworkView diagramView = GetEipDiagramView();
                // Every action except opening the hardware configuration needs the network's
                // diagram view and silently does nothing without one.
                switch (args.BarButtonActionType)
                {
                    case BarButtonActionType.Copy:
                        if (diagramView != null)
                        {
                            diagramView.CopyForReal(args.NodeId);
                        }
                        break;
                    case BarButtonActionType.Cut:
                        if (diagramView != null)
                        {
                            diagramView.CutForReal(args.NodeId);
                        }
                        break;
                    case BarButtonActionType.Delete:
                        if (diagramView != null)
                        {
                            diagramView.DeleteNodeForReal(args.NodeId);
                        }
                        break;
                    case BarButtonActionType.Paste:
                        if (diagramView != null)
                        {
                            diagramView.PasteForReal(args.NodeId, true);
                        }
                        break;
                    case BarButtonActionType.Open_Hardware_Config:
                        // Hardware configuration is opened through the diagram manager by node id
                        // alone, with empty ids for the other two arguments, so no network diagram
                        // view is required.
                        ShowDeviceViewEventArgs deviceViewArgs = new ShowDeviceViewEventArgs(args.NodeId, Guid.Empty, Guid.Empty);
                        GetDiagramControlManager?.Invoke().ShowDeviceView(deviceViewArgs, false, EditAreaInnerTab.HardwareConfig);

                        break;
                    case BarButtonActionType.Open_Parameter_Backup:
                        if (diagramView != null)
                        {
                            diagramView.OpenParameterBackup(args.NodeId);
                        }

                        break;
                    case BarButtonActionType.Open_DataExchange:
                        if (diagramView != null)
                        {
                            diagramView.OpenDataExchange(args.NodeId);
                        }

                        break;
                    case BarButtonActionType.Open_Information:
                        if (diagramView != null)
                        {
                            diagramView.OpenInformation(args.NodeId);
                        }

                        break;

                    //EIP 行為不一樣的東西
                    case BarButtonActionType.Open_EipParameter:
                        if (diagramView != null)
                        {
                            diagramView.OpenEipParameter(args.NodeId);
                        }

                        break;
                    case BarButtonActionType.Open_DeviceParameter:

                        // The null-conditional call behaves like the explicit null checks in the
                        // other cases.
                        diagramView?.OpenDeviceParameter(args.NodeId);
                        break;
                }
            };
            return treeNode;
        }
    }
}
