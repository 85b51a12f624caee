/*
 * Mirrors each EtherCAT network of one station into the shared project-tree node list and keeps it
 * current. A rebuild first runs and clears the network's queued detach actions. It then removes
 * every node of that network except its network folder, and adds the master, device, hot-connect
 * group, slots-folder and module nodes again, reusing each earlier node ID whose identification
 * key still matches. Handlers attached during a build go onto a per-network stack so the next
 * rebuild or a network removal can detach them. The nodes also supply context menus and route
 * clicks and selections to the network or device view.
 */
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Extensions;
using DevExpress.XtraBars;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView;
using PelreLin.DIAStudio.Network.EtherCAT;
using PelreLin.DIAStudio.Station;
using PelreLin.DranoVel.NetworkView.EcatProjectTreeManager;
using PelreLin.DranoVel.Network.EtherCAT;
using SolsaVel.Station.Core;
using Obledex.Diagram.IControlManager;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.ProjectTreeManager;
using SolsaVel.ProjectTreeManager.Core;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Collections.Generic;
using SolsaVel.IProjectTreeManager;

// ReSharper disable SpecifyACultureInStringConversionExplicitly

namespace PelreLin.DIAStudio.NetworkView.EcatProjectTreeManager
{
    using Network = PelreLin.DranoVel.Network.EtherCAT.Network;
    using SlotInfo = PelreLin.DranoVel.Network.EtherCAT.SlotInfo;

    /// <summary>
    /// Tree nodes created here carry callbacks that close over this instance. Their menu clicks and
    /// selections reach the diagram views through GetDiagramControlManager, which is invoked anew
    /// on each use.
    /// </summary>
    public class EcatProjectTreeManager : ProjectManagerBase
    {
        public Action<BarButtonEventArgs> Notify_BarButtonClick;

        private readonly StyleParameters _styleParameters;
        /// <summary>
        /// Its Networks collection is the source of every tree. A network's index in it becomes the
        /// networkUiId stored in each tree node.
        /// </summary>
        private readonly INetworkStation _networkStation;

        /// <summary>
        /// One stack of detach actions per network, filled while a tree is built and drained by
        /// UnsubscribeNetworkEvent; popping runs the actions in reverse order of attachment. A
        /// network's entry is dropped only when that network is removed from the station.
        /// </summary>
        private readonly Dictionary<Network, Stack<Action>> _deferredUnsubscribeActions = new();

        public EcatProjectTreeManager(
            INetworkStation stationBase,
            BindingListEx<ProjectTreeCustomNodeBase> projectTreeCustomNodeList,
            Func<IDiagramControlManager?> getDiagramControlManager,
            Obledex.Diagram.Shared.IExternalSoftwareHelper externalSoftwareHelper,
            StyleParameters styleParameters)
            : base(projectTreeCustomNodeList, getDiagramControlManager, externalSoftwareHelper)
        {
            _networkStation = stationBase;
            // Only the collection subscription happens here; no tree nodes exist until Redraw runs
            // or a network is added to the collection.
            _networkStation.Networks.CollectionChanged += Networks_ListChanged;
            _styleParameters = styleParameters;
        }

        public override void Redraw()
        {
            // OfType skips entries that are not the EtherCAT Network type, and RedrawNetwork skips
            // networks whose protocol is not EtherCAT, so only those trees are rebuilt.
            _networkStation.Networks.OfType<Network>().ForEach(x => RedrawNetwork(x));
        }

        /// <summary>
        /// Picks the context menu for a diagram block by finding its tree node: a module node
        /// first, otherwise the device's node folder, and null when neither exists. A
        /// BuildingBlockNetwork must also match on network ID; any other block is matched by node
        /// and module IDs alone, so the first match across all networks is taken.
        /// </summary>
        public override BarItemLinkCollection? GetBarItemLinkCollection(
            BarManager barManager,
            UiState uiState,
            BuildingBlock buildingBlock)
        {
            var bbNetwork = buildingBlock as BuildingBlockNetwork;

            var withoutInsertDeviceNode = bbNetwork != null
                ? ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>().FirstOrDefault(x =>
                    x.NetworkId == bbNetwork.NetworkId && x.NodeId == bbNetwork.NodeId && x.ModuleId == bbNetwork.ModuleId && x.NodeType == EcatNodeType.Module)
                : ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>().FirstOrDefault(x =>
                    x.NodeId == buildingBlock.NodeId && x.ModuleId == buildingBlock.ModuleId && x.NodeType == EcatNodeType.Module);

            // A module block gets the module node's menu unchanged.
            if (withoutInsertDeviceNode != null)
            {
                return withoutInsertDeviceNode.GetBarItemLinkCollection(barManager, uiState);
            }

            // Otherwise the device folder supplies the menu, which is then trimmed depending on
            // whether a port of the device or the device itself was clicked.
            var slaveNode = bbNetwork != null
                ? ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>().FirstOrDefault(x =>
                    x.NetworkId == bbNetwork.NetworkId && x.NodeId == bbNetwork.NodeId && x.NodeType == EcatNodeType.NodeFolder)
                : ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>().FirstOrDefault(x =>
                    x.NodeId == buildingBlock.NodeId && x.NodeType == EcatNodeType.NodeFolder);

            if (slaveNode != null)
            {
                var barItemLinks = slaveNode.GetBarItemLinkCollection(barManager, uiState);
                // A PortId above -1 marks a click on one of the device's ports; -1 or lower means
                // the device itself.
                if (buildingBlock.PortId > -1)
                {
                    // Port 0 loses the Insert Device entry, and Paste is disabled on the
                    // collection that remains.
                    if (buildingBlock.PortId == 0)
                    {
                        barItemLinks = RemoveInsertBarItemLink(barItemLinks);

                        var pasteBarItemLink = barItemLinks.FirstOrDefault(x => x.Caption == UserInterface.Popup_Paste);
                        if (pasteBarItemLink != null)
                        {
                            pasteBarItemLink.Item.Enabled = false;
                        }
                    }
                    else
                    {
                        // Other ports lose Insert Device only when the port already connects to a
                        // sub-device. For example, PortId 2 whose ConnectTo node is a
                        // NodeInfo_ECAT_SubDevice loses it, while an unconnected port keeps it.
                        // The network and the port must exist, since both lookups are
                        // dereferenced.
                        var network =
                            _networkStation.Networks.OfType<Network>()
                                .FirstOrDefault(x => x.Id == slaveNode.NetworkId);
                        if (network!.Nodes.FirstOrDefault(x => x.Id == slaveNode.NodeId) is NodeInfo_ECAT_Base nodeBase)
                        {
                            var port = nodeBase.Ports.FirstOrDefault(x => (int)x.Port == buildingBlock.PortId);
                            if (port!.ConnectTo != null && port.ConnectTo.Node is NodeInfo_ECAT_SubDevice)
                            {
                                barItemLinks = RemoveInsertBarItemLink(barItemLinks);
                            }
                        }
                    }
                }
                else
                {
                    var network =
                        _networkStation.Networks.OfType<Network>()
                            .FirstOrDefault(x => x.Id == slaveNode.NetworkId);
                    var networkNode = network!.Nodes.FirstOrDefault(x => x.Id == slaveNode.NodeId);
                    // A master keeps the full menu. Any other device loses Insert Device when
                    // exactly three of its ports have IsAvailable false. Ports reading false,
                    // true, false, false count 3 and lose the entry; a count of 2 or 4 keeps it.
                    if (networkNode is not NodeInfo_ECAT_Master)
                    {
                        if (networkNode is NodeInfo_ECAT_Base nodeBase &&
                            nodeBase.Ports.Count(x => x.IsAvailable == false) == 3)
                        {
                            barItemLinks = RemoveInsertBarItemLink(barItemLinks);
                        }
                    }
                }

                return barItemLinks;
            }

            return null;

            // Builds its result from a fresh call to slaveNode.GetBarItemLinkCollection, not from
            // the collection passed in. It removes the entry captioned Popup_InsertDevice when
            // present, and callers continue with the returned collection.
            BarItemLinkCollection RemoveInsertBarItemLink(BarItemLinkCollection barItemLinks)
            {
                var links = slaveNode!.GetBarItemLinkCollection(barManager, uiState);
                var insertBarItemLink = links.FirstOrDefault(x => x.Caption == UserInterface.Popup_InsertDevice);
                if (insertBarItemLink != null)
                {
                    links.Remove(insertBarItemLink);
                }

                return links;
            }
        }

        /// <summary>
        /// Rebuilds one network's tree in place. Handlers of the previous build are detached first,
        /// so rebuilding does not stack duplicate subscriptions. Before the existing nodes are
        /// removed, they are turned into an identification-to-ID cache, which lets AddNetwork give
        /// recreated nodes their former IDs. The network folder stays in the list and is passed on
        /// as the root to reuse.
        /// </summary>
        private void RedrawNetwork(Network network)
        {
            if (network.Protocol != ProtocolType.EtherCAT)
            {
                return;
            }

            UnsubscribeNetworkEvent(network);

            var treeNodes = ProjectTreeCustomNodeList
                .OfType<EcatProjectTreeCustomNode>()
                .Where(x => x.Station == _networkStation && x.NetworkId == network.Id).ToList();

            Dictionary<string, Guid> prevTreeNodeIdCache = new();
            EcatProjectTreeCustomNode? treeRoot = null;
            foreach (var node in treeNodes)
            {
                var identification = GetTreeNodeIdentificaion(
                    node.Text,
                    node.NodeType,
                    node.NetworkId,
                    node.NetworkUiId,
                    node.NodeId,
                    node.ModuleId,
                    node.SlotIndexId,
                    node.RecreationTag);
                // Dictionary.Add throws on a repeated key, so the existing nodes of one network
                // must all have distinct identifications. Hot-connect folders get theirs through
                // their recreation tag.
                prevTreeNodeIdCache.Add(identification, node.ID);

                // Only the network folder survives. Removing everything under it also lets the Any
                // check in AddNetwork pass for the rebuild.
                if (node.NodeType == EcatNodeType.NetworkFolder)
                {
                    treeRoot = node;
                }
                else
                {
                    ProjectTreeCustomNodeList.Remove(node);
                }
            }

            AddNetwork(network, prevTreeNodeIdCache, treeRoot);
        }

        /// <summary>
        /// Builds one network's tree under the station node. It returns without change while the
        /// network still has nodes other than a folder, so on its own it only fills a network that
        /// has no tree yet; RedrawNetwork clears those first. Without a station node carrying the
        /// station's ID, nothing is built and no handlers are attached.
        /// </summary>
        private void AddNetwork(Network network, Dictionary<string,Guid> prevTreeNodeIdCache, EcatProjectTreeCustomNode? treeRoot = null)
        {
            if (network.Protocol != ProtocolType.EtherCAT)
            {
                return;
            }

            if (ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>()
                    .Any(x => x.NetworkId == network.Id && x.NodeType != EcatNodeType.NetworkFolder))
            {
                return;
            }

            var station =
                ProjectTreeCustomNodeList.OfType<StationProjectTreeCustomNodeBase>()
                    .FirstOrDefault(x => x.StationId == _networkStation.Id);
            if (station == null)
            {
                return;
            }

            // The network's position in the station list is stored in every node and is part of
            // the identification key. If networks before it are removed or reordered, the keys
            // change and earlier IDs are not matched.
            var networkUiId = _networkStation.Networks.IndexOf(network);

            EcatProjectTreeCustomNode treeNetworkNode;
            // A folder kept by RedrawNetwork is reused as is. Otherwise a new folder is created,
            // taking its earlier ID from the cache when one matches.
            if (treeRoot != null)
            {
                treeNetworkNode = treeRoot;
            }
            else
            {
                treeNetworkNode = CreateEcatProjectTreeCustomNode(
                    prevTreeNodeIdCache,
                    station.ID,
                    network.Protocol.GetDisplayName(),
                    EcatNodeType.NetworkFolder,
                    _networkStation,
                    network.Id,
                    networkUiId,
                    Guid.Empty,
                    Guid.Empty);
                ProjectTreeCustomNodeList.Add(treeNetworkNode);
            }

            // The network folder must already be in the list here, because AddMasterNode finds its
            // parent there by type and network ID.
            var treeMaster = AddMasterNode(network.Id, network.MasterNode, prevTreeNodeIdCache);
            if (treeMaster == null)
            {
                return;
            }

            // Devices are hung under the master's tree node starting from whatever is connected to
            // the master's PortB. Only a NodeInfo_ECAT_DeviceBase there starts the walk.
            var nodeAtPort0 = network.MasterNode.PortB.ConnectTo;
            if (nodeAtPort0 != null)
            {
                if (nodeAtPort0.Node is NodeInfo_ECAT_DeviceBase subDevice)
                {
                    AddSlaveNodesUnderNode(network, subDevice, treeMaster, prevTreeNodeIdCache);
                }
            }

            // Each non-fixed hot-connect group gets its own folder under the network folder,
            // numbered from 1: the group at index 0 is shown as HC1, index 1 as HC2. Its devices
            // are then added starting from the group's connected device.
            var nonFixedHotConnectMasters = network.NonFixedHotConnectMasters;
            if (nonFixedHotConnectMasters.Any())
            {
                for (var i = 0; i < nonFixedHotConnectMasters.Count; i++)
                {
                    var connectedSlave = nonFixedHotConnectMasters[i];
                    var folderNode = AddNonFixedHotConnectGroupFolder($"HC{i + 1}", network, connectedSlave, treeNetworkNode, prevTreeNodeIdCache);
                    AddSlaveNodesUnderNode(network, connectedSlave, folderNode, prevTreeNodeIdCache);
                }
            }

            // The handlers are kept in locals so the very same delegate instances can be removed
            // later. Both ignore their arguments and rebuild the whole network.
            Action<Guid, Guid> nodeReconnectedHandler = (a, b) => HandleNodeChangedEvent(network);
            Action<Guid> hotConnectStatusChangedHandler = _ => HandleNodeChangedEvent(network);

            network.NodesCollectionChanged += Nodes_ListChanged;
            network.NodeReconnectedEvent += nodeReconnectedHandler;
            network.HotConnectStatusChanged += hotConnectStatusChangedHandler;

            // Pushed after the per-device detach actions queued during this build, so when the
            // stack is drained these three subscriptions are removed first.
            if (!_deferredUnsubscribeActions.TryGetValue(network, out var actions))
            {
                actions = new Stack<Action>();
                _deferredUnsubscribeActions[network] = actions;
            }
            actions.Push(() =>
            {
                network.HotConnectStatusChanged -= hotConnectStatusChangedHandler;
                network.NodeReconnectedEvent -= nodeReconnectedHandler;
                network.NodesCollectionChanged -= Nodes_ListChanged;
            });
        }

        /// <summary>
        /// Creates the master's folder under the network folder, named after UserDefinedName and
        /// keyed by the master's node ID, and attaches MasterNodePropertyChanged so later renames
        /// update the text. It returns null when the network is not EtherCAT. The network must
        /// exist in the station and its folder must be in the list, since both lookups are
        /// dereferenced.
        /// </summary>
        private EcatProjectTreeCustomNode? AddMasterNode(Guid networkId, NodeInfo_ECAT_Master masterNode, Dictionary<string,Guid> prevTreeNodeIdCache)
        {
            var network = _networkStation.Networks.FirstOrDefault(x => x.Id == networkId) as Network;
            if (network!.Protocol != ProtocolType.EtherCAT)
            {
                return null;
            }

            var networkUiId = _networkStation.Networks.IndexOf(network);

            var parentNode =
                ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>().FirstOrDefault(x =>
                    x.NodeType == EcatNodeType.NetworkFolder && x.NetworkId == networkId);

            masterNode.PropertyChanged += MasterNodePropertyChanged;

            var treeNode = CreateEcatProjectTreeCustomNode(
                prevTreeNodeIdCache,
                parentNode!.ID,
                masterNode.UserDefinedName,
                EcatNodeType.NodeFolder,
                _networkStation,
                network.Id,
                networkUiId,
                masterNode.Id,
                Guid.Empty);
            ProjectTreeCustomNodeList.Add(treeNode);

            return treeNode;
        }

        /// <summary>
        /// Adds the folder of a device treated as MII directly under the given parent tree node,
        /// which is the master folder or a hot-connect folder. The folder text follows later
        /// changes of Information.Name. When the device has slots, its slots folder and module
        /// nodes are added and its slot list is watched.
        /// </summary>
        private void AddMiiSlaveNode(Guid networkId, NodeInfo_ECAT_DeviceBase slaveNode, EcatProjectTreeCustomNode masterNode, Dictionary<string,Guid> prevTreeNodeIdCache)
        {
            var network = _networkStation.Networks.FirstOrDefault(x => x.Id == networkId) as Network;
            var networkUiId = _networkStation.Networks.IndexOf(network);

            var treeNode = CreateEcatProjectTreeCustomNode(
                prevTreeNodeIdCache,
                masterNode.ID,
                slaveNode.Information.Name,
                EcatNodeType.NodeFolder,
                _networkStation,
                network!.Id,
                networkUiId,
                slaveNode.Id,
                Guid.Empty);
            ProjectTreeCustomNodeList.Add(treeNode);

            // This closure captures the tree node of this build. It is detached through the
            // deferred stack by UnsubscribeNetworkEvent before the next rebuild.
            System.ComponentModel.PropertyChangedEventHandler nameChangedHandler = (sender, e) =>
            {
                // Only a Name change from an Information sender updates the text; other properties
                // are ignored.
                if (sender is not Information info) return;
                if (e.PropertyName != nameof(Information.Name)) return;

                treeNode.Text = info.Name;
            };
            slaveNode.Information.PropertyChanged += nameChangedHandler;
            DeferUnsubscribe(network, () => slaveNode.Information.PropertyChanged -= nameChangedHandler);

            // A device without slot information ends here with just its folder.
            if (!slaveNode.HasSlotsInfo)
            {
                return;
            }

            AddSlotModuleNode(network.Id, slaveNode, prevTreeNodeIdCache);

            // This subscription is not on the deferred stack; UnsubscribeNetworkEvent removes it
            // by walking the network's slaves.
            slaveNode.Slots.SlotHasModuleList.CollectionChanged += SlotsNotifyChanged;
        }

        /// <summary>
        /// Adds the folder of a device whose PortA is not MII, under the folder of the closest
        /// upstream MII device. That folder must already be in the list. For example, with master,
        /// then A on MII, then B and C not on MII, both B and C are placed under A's folder.
        /// </summary>
        private void AddEbusSlaveNode(Guid networkId, NodeInfo_ECAT_DeviceBase slaveNode, Dictionary<string, Guid> prevTreeNodeIdCache)
        {
            var network = _networkStation.Networks.FirstOrDefault(x => x.Id == networkId) as Network;
            if (network!.Protocol != ProtocolType.EtherCAT)
            {
                return;
            }

            var networkUiId = _networkStation.Networks.IndexOf(network);

            var miiSlave = FindPreviousMiiSlave(slaveNode);
            // The parent must match station, network and device ID and be a node folder, so only a
            // folder built for this network can be chosen.
            var parentNode = ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>().FirstOrDefault(x =>
                x.NodeType == EcatNodeType.NodeFolder && x.Station == _networkStation &&
                x.NetworkId == network.Id && x.NodeId == miiSlave!.Id);

            var treeNode = CreateEcatProjectTreeCustomNode(
                prevTreeNodeIdCache,
                parentNode!.ID,
                slaveNode.Information.Name,
                EcatNodeType.NodeFolder,
                _networkStation,
                network.Id,
                networkUiId,
                slaveNode.Id,
                Guid.Empty);
            ProjectTreeCustomNodeList.Add(treeNode);

            System.ComponentModel.PropertyChangedEventHandler nameChangedHandler = (sender, e) =>
            {
                if (sender is not Information info) return;
                if (e.PropertyName != nameof(Information.Name)) return;

                treeNode.Text = info.Name;
            };
            // Detached through the deferred stack before the next rebuild, like the MII variant,
            // so each rebuild attaches one fresh handler per device.
            slaveNode.Information.PropertyChanged += nameChangedHandler;
            DeferUnsubscribe(network, () => slaveNode.Information.PropertyChanged -= nameChangedHandler);

            if (!slaveNode.HasSlotsInfo)
            {
                return;
            }

            AddSlotModuleNode(network.Id, slaveNode, prevTreeNodeIdCache);

            // As in AddMiiSlaveNode, this subscription is removed by UnsubscribeNetworkEvent
            // rather than by the deferred stack.
            slaveNode.Slots.SlotHasModuleList.CollectionChanged += SlotsNotifyChanged;
        }

        /// <summary>
        /// Adds a slots folder under the device's folder and a module node for each occupied slot.
        /// It does nothing when the device has no slot information, the network is not EtherCAT, or
        /// no device folder with matching network, list position and node ID exists.
        /// </summary>
        private void AddSlotModuleNode(Guid networkId, NodeInfo_ECAT_DeviceBase slaveNode, Dictionary<string, Guid> prevTreeNodeIdCache)
        {
            if (!slaveNode.HasSlotsInfo)
            {
                return;
            }

            var network = _networkStation.Networks.FirstOrDefault(x => x.Id == networkId) as Network;
            if (network!.Protocol != ProtocolType.EtherCAT)
            {
                return;
            }

            var networkUiId = _networkStation.Networks.IndexOf(network);

            var slavesFolderNode = ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>().FirstOrDefault(x =>
                x.NodeType == EcatNodeType.NodeFolder && x.Station == _networkStation &&
                x.NetworkId == network.Id && x.NetworkUiId == networkUiId && x.NodeId == slaveNode.Id);
            if (slavesFolderNode == null)
            {
                return;
            }

            var treeFolderNode = CreateEcatProjectTreeCustomNode(
                prevTreeNodeIdCache,
                slavesFolderNode.ID,
                UserInterface.Slot,
                EcatNodeType.SlotsFolder,
                _networkStation,
                network.Id,
                networkUiId,
                slaveNode.Id,
                Guid.Empty);
            // The folder is added only if no entry already has its ID. When the cache yields an ID
            // already in the list, the existing folder is kept and the module nodes below still go
            // under that ID.
            if (ProjectTreeCustomNodeList.FirstOrDefault(x => x.ID == treeFolderNode.ID) == null)
            {
                ProjectTreeCustomNodeList.Add(treeFolderNode);
            }

            foreach (var slotInfo in slaveNode.Slots.SlotInfoList)
            {
                // Slots without a module get no tree node.
                if (slotInfo.Module == null)
                {
                    continue;
                }

                AddModuleNode(
                    slotInfo,
                    treeFolderNode.ID,
                    network.Id,
                    networkUiId,
                    slaveNode.Id,
                    prevTreeNodeIdCache);
            }
        }

        /// <summary>
        /// Creates a hot-connect group folder with no node or module ID, taking its list position
        /// from the parent. The name is not part of the identification key, so the recreation tag
        /// built from the group device's ID tells these folders apart. For example, devices X and Y
        /// yield tags HC_gm_X and HC_gm_Y, and each folder keeps its own ID across rebuilds.
        /// </summary>
        private EcatProjectTreeCustomNode AddNonFixedHotConnectGroupFolder(
            string name,
            Network network,
            NodeInfo_ECAT_DeviceBase groupMaster,
            EcatProjectTreeCustomNode parent,
            Dictionary<string, Guid> prevTreeNodeIdCache)
        {
            var recreationTag = $"HC_gm_{groupMaster.Id}";

            var treeNode = CreateEcatProjectTreeCustomNode(
                prevTreeNodeIdCache,
                parent.ID,
                name,
                EcatNodeType.NodeFolder,
                _networkStation,
                network.Id,
                parent.NetworkUiId,
                Guid.Empty,
                Guid.Empty,
                recreationTag: recreationTag);
            ProjectTreeCustomNodeList.Add(treeNode);

            return treeNode;
        }

        /// <summary>
        /// Adds the root device, then every device reached from the root's connected output ports.
        /// Devices with an MII PortA go directly under parentNode; the others go under their
        /// upstream MII device's folder. Any null argument adds nothing.
        /// </summary>
        private void AddSlaveNodesUnderNode(Network network, NodeInfo_ECAT_DeviceBase slaveRoot, EcatProjectTreeCustomNode parentNode, Dictionary<string, Guid> prevTreeNodeIdCache)
        {
            if (network is null || parentNode is null || slaveRoot is null)
            {
                return;
            }

            // The root is added as an MII device whatever its PortA reports.
            AddMiiSlaveNode(network.Id, slaveRoot, parentNode, prevTreeNodeIdCache);

            foreach (var port in slaveRoot.Ports.Where(x => x.Input == false && x.ConnectTo != null))
            {
                // The order of this sequence matters: a non-MII device can only be placed once the
                // folder of its upstream MII device exists.
                foreach (var slave in network.GetAllSlaveConnectedToSpecificPort(port))
                {
                    if (slave.PortA.IsMII)
                    {
                        AddMiiSlaveNode(network.Id, slave, parentNode, prevTreeNodeIdCache);
                    }
                    else
                    {
                        AddEbusSlaveNode(network.Id, slave, prevTreeNodeIdCache);
                    }
                }
            }
        }

        /// <summary>
        /// Walks upstream through PortA connections and returns the first device reached whose own
        /// PortA is MII; the starting device's own PortA is not tested. For example, for C
        /// connected to B connected to A, with only A on MII: B fails, A matches, and A is
        /// returned. It returns null only when the starting device or its PortA is null, and each
        /// PortA along the way must be connected.
        /// </summary>
        private NodeInfo_ECAT_Base? FindPreviousMiiSlave(NodeInfo_ECAT_Base? slaveNode)
        {
            if (slaveNode?.PortA is null)
            {
                return null;
            }

            var connectTo = slaveNode.PortA.ConnectTo;
            return connectTo.Node.PortA.IsMII ? connectTo.Node : FindPreviousMiiSlave(connectTo.Node);
        }

        private void Nodes_ListChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // The sender is cast to Network; a sender of any other type becomes null and is
            // ignored by HandleNodeChangedEvent.
            HandleNodeChangedEvent(sender as Network);
        }

        /// <summary>
        /// Rebuilds one network's tree as a batch. List change notifications are switched off
        /// during RedrawNetwork so bound controls do not react to each remove and add. They are
        /// then turned back on, and ResetBindings raises a single refresh.
        /// </summary>
        private void HandleNodeChangedEvent(Network? network)
        {
            if (network == null)
            {
                return;
            }

            ProjectTreeCustomNodeList.RaiseListChangedEvents = false;

            RedrawNetwork(network);

            ProjectTreeCustomNodeList.RaiseListChangedEvents = true;
            ProjectTreeCustomNodeList.ResetBindings();
        }

        /// <summary>
        /// Reacts only to Add and Remove; Replace, Move and Reset change no tree nodes. An added
        /// network gets its tree built. A removed network loses all tree nodes carrying its ID,
        /// including its folder, has its handlers detached and its stack entry dropped.
        /// </summary>
        private void Networks_ListChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                foreach (var eNewItem in e.NewItems.OfType<Network>())
                {
                    if (eNewItem is { } network)
                    {
                        RedrawNetwork(network);
                    }
                }
                break;
                case NotifyCollectionChangedAction.Remove:
                foreach (var network in e.OldItems.OfType<Network>())
                {
                    if (network is { } removedNetwork)
                    {
                        var treeNodes = ProjectTreeCustomNodeList
                            .OfType<EcatProjectTreeCustomNode>()
                            .Where(x => x.NetworkId == removedNetwork.Id).ToList();

                        foreach (var node in treeNodes)
                        {
                            ProjectTreeCustomNodeList.Remove(node);
                        }

                        // The removed network object is still at hand, so its deferred actions can
                        // run and its slaves can still be walked to detach the slot handlers.
                        UnsubscribeNetworkEvent(removedNetwork);
                        _deferredUnsubscribeActions.Remove(removedNetwork);
                    }
                }
                break;
            }
        }

        /// <summary>
        /// Runs and clears every deferred detach action of the network in reverse order of
        /// attachment. It then removes SlotsNotifyChanged from each of the network's current slaves
        /// that has slot information. Removing a handler that is not attached does nothing, so this
        /// can run before any build.
        /// </summary>
        private void UnsubscribeNetworkEvent(Network network)
        {
            if (_deferredUnsubscribeActions.TryGetValue(network, out var actions))
            {
                while (actions.Any())
                {
                    var action = actions.Pop();
                    action();
                }
            }

            foreach (var slave in network.Slaves)
            {
                if (!slave.HasSlotsInfo)
                {
                    continue;
                }
                slave.Slots.SlotHasModuleList.CollectionChanged -= SlotsNotifyChanged;
            }
        }

        /// <summary>
        /// Queues a detach action on the network's stack, creating the stack on first use;
        /// AddNetwork pushes its own action through the same pattern.
        /// </summary>
        private void DeferUnsubscribe(Network network, Action unsubscribe)
        {
            if (!_deferredUnsubscribeActions.TryGetValue(network, out var actions))
            {
                actions = new Stack<Action>();
                _deferredUnsubscribeActions[network] = actions;
            }
            actions.Push(unsubscribe);
        }

        /// <summary>
        /// Creates a tree node and wires its selection and menu callbacks. With a cache, the node
        /// reuses the ID stored under its identification key and gets a new Guid only when none is
        /// stored. Without a cache (null, as from ReplaceModuleNode and slot events), it always
        /// gets a new Guid. A null recreationTag is stored as an empty string, so both give the
        /// same key.
        /// </summary>
        private EcatProjectTreeCustomNode CreateEcatProjectTreeCustomNode(
            Dictionary<string, Guid>? prevTreeNodeIdCache, Guid parentId, string name, EcatNodeType type,
            INetworkStation station, Guid networkId, int networkUiId, Guid nodeId, Guid moduleId, uint slotIndex = 0,
            string? recreationTag = null)
        {
            Guid guid;
            if (recreationTag == null)
                recreationTag = string.Empty;
            if (prevTreeNodeIdCache != null)
            {
                string treeNodeIdentificaion = GetTreeNodeIdentificaion(name, type, networkId, networkUiId, nodeId, moduleId, slotIndex, recreationTag);
                // TryGetValue leaves the default Guid when the key is missing, which the check
                // below replaces with a new one.
                prevTreeNodeIdCache.TryGetValue(treeNodeIdentificaion, out guid);
                if (guid == Guid.Empty)
                {
                    guid = Guid.NewGuid();
                }
            }
            else
                guid = Guid.NewGuid();
            EcatProjectTreeCustomNode treeCustomNode = new EcatProjectTreeCustomNode(guid, parentId, name, type, station, networkId, networkUiId, nodeId, moduleId, slotIndex, recreationTag, _styleParameters);
            // Network folders open the network view. Module and device folders open it with the
            // second argument true on the slave modules tab. Slots folders and other types do
            // nothing on selection.
            treeCustomNode.Notify_NodeSelected = () =>
            {
                switch (treeCustomNode.NodeType)
                {
                    case EcatNodeType.SingleNetworkFolder:
                    case EcatNodeType.NetworkFolder:
                        GetDiagramControlManager?.Invoke().ShowNetworkView(
                            new ShowNetworkViewEventArgs(treeCustomNode.NetworkId, treeCustomNode.NodeId, treeCustomNode.ModuleId), false,
                            EditAreaInnerTab.EtherCAT_NetworkView);
                        break;
                    case EcatNodeType.Module:
                    case EcatNodeType.NodeFolder:
                        GetDiagramControlManager?.Invoke().ShowNetworkView(
                            new ShowNetworkViewEventArgs(treeCustomNode.NetworkId, treeCustomNode.NodeId, treeCustomNode.ModuleId), true,
                            EditAreaInnerTab.EtherCAT_Slave_ModulesTab);
                        break;
                }
            };
            // Resolves the network and its open network view on every click, and returns at once
            // when the network is missing or not EtherCAT. Delete and Copy act on the network
            // model and HardwareConfiguration opens the device view, so these work without an open
            // view. Every other action does nothing when no view for this network is open.
            treeCustomNode.Notify_BarButtonClick = args =>
            {
                var network = _networkStation.Networks.FirstOrDefault(x => x.Id == networkId) as Network;
                if (network == null || network.Protocol != ProtocolType.EtherCAT)
                    return;
                // Of all diagram views, only EtherCAT network views whose NetworkId matches the
                // network this node was built for are considered.
                var networkViewBase = GetDiagramControlManager?.Invoke().GetAllDiagramViews()
                    .OfType<UserControl_ECAT_NetworkView>()
                    .FirstOrDefault(x => x.NetworkId == networkId);
                switch (args.BarButtonActionType)
                {
                    case BarButtonActionType.Insert_Device:
                        if (networkViewBase == null)
                            break;
                        networkViewBase.InsertDevice();
                        break;
                    case BarButtonActionType.Add_Group:
                        if (networkViewBase == null)
                            break;
                        networkViewBase.AddGroup(args.NodeId);
                        break;
                    case BarButtonActionType.Remove_Group:
                        if (networkViewBase == null)
                            break;
                        networkViewBase.RemoveGroup(args.NodeId);
                        break;
                    case BarButtonActionType.Delete:
                        network.RemoveSlave(args.NodeId, true);
                        break;
                    case BarButtonActionType.Copy:
                        network.CopyNode(args.NodeId, true);
                        break;
                    case BarButtonActionType.Paste:
                        if (networkViewBase == null)
                            break;
                        ((DiagramViewBase) networkViewBase).Paste(true);
                        break;
                    case BarButtonActionType.HardwareConfiguration:
                        ShowDeviceViewEventArgs e = new ShowDeviceViewEventArgs(args.NodeId, Guid.Empty, Guid.Empty);
                        GetDiagramControlManager?.Invoke().ShowDeviceView(e);
                        break;
                    case BarButtonActionType.EditArea_Master_General:
                        if (networkViewBase == null)
                            break;
                        networkViewBase.OpenFocusTab(args.NodeId, EditAreaInnerTab.EtherCAT_Master_GeneralTab);
                        break;
                    case BarButtonActionType.EditArea_Master_IOMapping:
                        if (networkViewBase == null)
                            break;
                        networkViewBase.OpenFocusTab(args.NodeId, EditAreaInnerTab.EtherCAT_Master_IOMappingTab);
                        break;
                    case BarButtonActionType.EditArea_Master_AdvancedOption:
                        if (networkViewBase == null)
                            break;
                        networkViewBase.OpenFocusTab(args.NodeId, EditAreaInnerTab.EtherCAT_Master_AdvancedOptionTab);
                        break;
                    case BarButtonActionType.EditArea_Master_Parameter:
                        if (networkViewBase == null)
                            break;
                        networkViewBase.OpenFocusTab(args.NodeId, EditAreaInnerTab.EtherCAT_Master_ParameterTab);
                        break;
                    case BarButtonActionType.EditArea_Slave_General:
                        if (networkViewBase == null)
                            break;
                        networkViewBase.OpenFocusTab(args.NodeId, EditAreaInnerTab.EtherCAT_Slave_GeneralTab);
                        break;
                    case BarButtonActionType.EditArea_Slave_Modules:
                        if (networkViewBase == null)
                            break;
                        networkViewBase.OpenFocusTab(args.NodeId, EditAreaInnerTab.EtherCAT_Slave_ModulesTab);
                        break;
                    case BarButtonActionType.EditArea_Slave_PdoMapping:
                        if (networkViewBase == null)
                            break;
                        networkViewBase.OpenFocusTab(args.NodeId, EditAreaInnerTab.EtherCAT_Slave_PdoMappingTab);
                        break;
                    case BarButtonActionType.EditArea_Slave_IOMapping:
                        if (networkViewBase == null)
                            break;
                        networkViewBase.OpenFocusTab(args.NodeId, EditAreaInnerTab.EtherCAT_Slave_IOMappingTab);
                        break;
                    case BarButtonActionType.EditArea_Slave_AdvancedOption:
                        if (networkViewBase == null)
                            break;
                        networkViewBase.OpenFocusTab(args.NodeId, EditAreaInnerTab.EtherCAT_Slave_AdvancedOptionTab);
                        break;
                    case BarButtonActionType.EditArea_Slave_DistributedClocks:
                        if (networkViewBase == null)
                            break;
                        networkViewBase.OpenFocusTab(args.NodeId, EditAreaInnerTab.EtherCAT_Slave_DistributedClockTab);
                        break;
                    case BarButtonActionType.EditArea_Slave_InitCommands:
                        if (networkViewBase == null)
                            break;
                        networkViewBase.OpenFocusTab(args.NodeId, EditAreaInnerTab.EtherCAT_Slave_InitCommandTab);
                        break;
                    case BarButtonActionType.EditArea_Slave_Parameter:
                        if (networkViewBase == null)
                            break;
                        networkViewBase.OpenFocusTab(args.NodeId, EditAreaInnerTab.EtherCAT_Slave_ParameterTab);
                        break;
                    case BarButtonActionType.AttachGroup:
                        if (networkViewBase == null)
                            break;
                        networkViewBase.AttachGroup(args.NodeId);
                        break;
                    case BarButtonActionType.DetachGroup:
                        networkViewBase?.DetachGroup(args.NodeId);
                        break;
                }
            };
            return treeCustomNode;
        }

        /// <summary>
        /// Adds a module node under a slots folder and keeps siblings ordered by slot index. The
        /// node is inserted before the first sibling with a larger SlotIndexId, or appended when
        /// none is larger. The text pads the index to three digits, so index 5 with module name DI8
        /// reads 005 : DI8.
        /// </summary>
        private void AddModuleNode(SlotInfo slotInfo, Guid slotsFolderNode, Guid networkId, int networkUiId, Guid nodeId, Dictionary<string,Guid> prevTreeNodeIdCache)
        {
            var nodeDisplayName = $"{slotInfo.Index:d3} : {slotInfo.Module.Name}";
            var treeNode = CreateEcatProjectTreeCustomNode(
                prevTreeNodeIdCache,
                slotsFolderNode,
                nodeDisplayName,
                EcatNodeType.Module,
                _networkStation,
                networkId,
                networkUiId,
                nodeId,
                slotInfo.Id,
                slotInfo.Index);

            var existingSlotNodes = ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>().Where(x => x.ParentID == slotsFolderNode);
            if (existingSlotNodes.Any())
            {
                // FirstOrDefault follows list order, and siblings are kept sorted, so the first
                // larger index is the direct successor. For example, with siblings at indices 1
                // and 4, a module at index 3 is inserted at the position of index 4.
                var largerIndexSlot = existingSlotNodes.FirstOrDefault(x => x.SlotIndexId > slotInfo.Index);
                if (largerIndexSlot != null)
                {
                    var indexOfSlot = ProjectTreeCustomNodeList.IndexOf(largerIndexSlot);
                    ProjectTreeCustomNodeList.Insert(indexOfSlot, treeNode);
                }
                else
                {
                    ProjectTreeCustomNodeList.Add(treeNode);
                }
            }
            else
            {
                ProjectTreeCustomNodeList.Add(treeNode);
            }
        }

        /// <summary>
        /// Replaces the sibling with the same slot index with a new node for the slot's current
        /// module. The new node always gets a fresh ID because no cache is passed. Nothing happens
        /// when no sibling has that index.
        /// </summary>
        private void ReplaceModuleNode(SlotInfo slotInfo, Guid slotsFolderNode, Guid networkId, int networkUiId,
            Guid nodeId)
        {
            var nodeDisplayName = $"{slotInfo.Index:d3} : {slotInfo.Module.Name}";
            var treeNode = CreateEcatProjectTreeCustomNode(
                null,
                slotsFolderNode,
                nodeDisplayName,
                EcatNodeType.Module,
                _networkStation,
                networkId,
                networkUiId,
                nodeId,
                slotInfo.Id,
                slotInfo.Index);

            var existingSlotNodes = ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>().Where(x => x.ParentID == slotsFolderNode);
            if (existingSlotNodes.Any())
            {
                var slotNode = existingSlotNodes.FirstOrDefault(x => x.SlotIndexId == slotInfo.Index);
                if (slotNode != null)
                {
                    var indexOfNode = ProjectTreeCustomNodeList.IndexOf(slotNode);
                    ProjectTreeCustomNodeList.ReplaceIntoBindingListEx(indexOfNode, treeNode);
                }
            }

        }

        /// <summary>
        /// Removes the module node whose parent, network, device, module ID and slot index all
        /// match; a mismatch on any of them leaves the list unchanged.
        /// </summary>
        private void RemoveModuleNode(SlotInfo slotInfo, Guid slotsFolderNode, Guid networkId, int networkUiId, Guid nodeId)
        {
            var node = ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>()
                .FirstOrDefault(x => x.ParentID == slotsFolderNode &&
                                     x.NetworkId == networkId && x.NodeId == nodeId &&
                                     x.ModuleId == slotInfo.Id && x.SlotIndexId == slotInfo.Index);
            if (node != null)
            {
                ProjectTreeCustomNodeList.Remove(node);
            }
        }

        /// <summary>
        /// Applies slot list changes to module nodes without a full rebuild. For each SlotInfo
        /// item, it finds the owning network, list position and device, then that device's slots
        /// folder, and adds, replaces or removes the module node. A failed lookup returns from the
        /// whole handler, so later items of the same event are skipped. Move and Reset are not
        /// handled.
        /// </summary>
        private void SlotsNotifyChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                    {
                        if (item is SlotInfo isi)
                        {
                            // Item1 is the network ID, Item2 the network's position in the station
                            // list, Item3 the device ID.
                            var idResult = GetConnectedIdBySlotId(isi.Id);
                            if (!idResult.Result)
                            {
                                return;
                            }

                            // The slots folder is matched by device ID and type only, without the
                            // network ID.
                            var slotsFolderNode = ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>()
                                .FirstOrDefault(x => x.NodeId == idResult.ReturnValue.Item3 && x.NodeType == EcatNodeType.SlotsFolder);
                            if (slotsFolderNode != null)
                            {
                                AddModuleNode(isi,
                                    slotsFolderNode.ID,
                                    idResult.ReturnValue.Item1,
                                    idResult.ReturnValue.Item2,
                                    idResult.ReturnValue.Item3,
                                    null);
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    foreach (var item in e.NewItems)
                    {
                        if (item is SlotInfo isi)
                        {
                            var idResult = GetConnectedIdBySlotId(isi.Id);
                            if (!idResult.Result)
                            {
                                return;
                            }

                            var slotsFolderNode = ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>()
                                .FirstOrDefault(x => x.NodeId == idResult.ReturnValue.Item3 && x.NodeType == EcatNodeType.SlotsFolder);
                            if (slotsFolderNode != null)
                            {
                                ReplaceModuleNode(isi,
                                    slotsFolderNode.ID,
                                    idResult.ReturnValue.Item1,
                                    idResult.ReturnValue.Item2,
                                    idResult.ReturnValue.Item3);
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                    {
                        if (item is SlotInfo isi)
                        {
                            // The lookup searches SlotInfoList, so a removed item is handled only
                            // while that list still holds its slot ID.
                            var idResult = GetConnectedIdBySlotId(isi.Id);
                            if (!idResult.Result)
                            {
                                return;
                            }

                            var slotsFolderNode = ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>()
                                .FirstOrDefault(x => x.NodeId == idResult.ReturnValue.Item3 && x.NodeType == EcatNodeType.SlotsFolder);
                            if (slotsFolderNode != null)
                            {
                                RemoveModuleNode(isi,
                                    slotsFolderNode.ID,
                                    idResult.ReturnValue.Item1,
                                    idResult.ReturnValue.Item2,
                                    idResult.ReturnValue.Item3);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Searches the slaves with slot information in each EtherCAT network for a slot with this
        /// ID. It returns the network ID, the network's position in the station list and the device
        /// ID of the first match; otherwise it returns a failure that carries the slot ID.
        /// </summary>
        private MyResult<(Guid, int, Guid)> GetConnectedIdBySlotId(Guid slotId)
        {
            foreach (var v in _networkStation.Networks)
            {
                if (v is not Network network)
                {
                    continue;
                }

                foreach (var slave in network.Slaves)
                {
                    if (slave.HasSlotsInfo)
                    {
                        var slot = slave.Slots.SlotInfoList.FirstOrDefault(x => x.Id == slotId);
                        if (slot != null)
                        {
                            var networkUiId = _networkStation.Networks.IndexOf(v);
                            return MyResult<(Guid, int, Guid)>.OK((v.Id, networkUiId, slave.Id));
                        }
                    }
                }
            }

            return MyResult<(Guid, int, Guid)>.Failure($"Error slot id : {slotId}");
        }

        /// <summary>
        /// Updates the master folder text when a master's UserDefinedName changes. The network is
        /// found by comparing the ReferenceModule.ModuleId of the masters in all networks with the
        /// sender's. The tree node is then the first node of that network whose NodeId is the
        /// master's ID, and nothing changes when either lookup finds nothing.
        /// </summary>
        private void MasterNodePropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(NodeInfo_ECAT_Master.UserDefinedName))
            {
                return;
            }

            if (sender is not NodeInfo_ECAT_Master nodeInfoEcatMaster)
            {
                return;
            }

            var networkId = Guid.Empty;
            foreach (var network in _networkStation.Networks)
            {
                foreach (var node in network.Nodes)
                {
                    if (node is NodeInfo_ECAT_Master master && master.ReferenceModule.ModuleId == nodeInfoEcatMaster.ReferenceModule.ModuleId)
                    {
                        networkId = network.Id;
                        // This break only leaves the node loop; the check below ends the network
                        // loop as well.
                        break;
                    }
                }
                if (networkId != Guid.Empty)
                {
                    break;
                }
            }

            if (networkId == Guid.Empty)
            {
                return;
            }

            var treeNode = ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>().FirstOrDefault(x =>
                x.NetworkId == networkId && x.NodeId == nodeInfoEcatMaster.Id);
            if (treeNode == null)
            {
                return;
            }

            treeNode.Text = nodeInfoEcatMaster.UserDefinedName;
        }

        /// <summary>
        /// Builds the key that links a rebuilt node to its earlier ID from type, network ID, list
        /// position, node ID, module ID, slot index and recreation tag. The name is accepted but
        /// left out, so a renamed node keeps its ID, and two nodes that differ only in name share
        /// one key.
        /// </summary>
        private string GetTreeNodeIdentificaion(string name, EcatNodeType type, Guid networkId, int networkUiId,
            Guid nodeId, Guid moduleId, uint slotIndex, string recreationTag)
        {
            return $"{type}_{networkId}_{networkUiId}_{nodeId}_{moduleId}_{slotIndex}_{recreationTag}";
        }
    }
}
