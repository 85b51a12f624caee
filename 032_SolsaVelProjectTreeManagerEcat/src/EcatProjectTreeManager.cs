/*
 * Builds the EtherCAT part of a project tree and keeps it in sync with one station's networks. For
 * each EtherCAT network it adds a network folder, a master folder, slave folders, per-slave Slot
 * folders and module entries to the shared ProjectTreeCustomNodeList. RedrawNetwork is the central
 * path: it detaches the handlers registered by the previous build, records the old entries' Guids
 * under identity strings, removes those entries except the network folder, and rebuilds through
 * AddNetwork so rebuilt entries get their old Guids back. Node-list, hot-connect and reconnection
 * events trigger a full rebuild, while renames and slot add/replace/remove events patch single
 * entries. Each entry also carries callbacks that send selection and context-menu commands to the
 * diagram control manager or to the network model.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using DevExpress.Utils;
using DevExpress.Utils.Extensions;
using DevExpress.XtraBars;
using Obledex.Diagram.ECAT.NetworkView;
using Obledex.Diagram.IControlManager;
using Obledex.Diagram.Shared;
using Obledex.Diagram.Base.NetworkView;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.IProjectTreeManager;
using SolsaVel.Network.EtherCAT;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Station;
using SolsaVel.Station.Core;
using SlotInfo = SolsaVel.Network.EtherCAT.SlotInfo;
using SolsaVel.Language;
using SolsaVel.Common.CustomUI;

namespace SolsaVel.ProjectTreeManager.Ecat
{
    /// <summary>
    /// Lookups here filter EcatProjectTreeCustomNode entries by Station, NetworkId, NodeId,
    /// ModuleId and NodeType. ParentID links form the hierarchy, and the sibling order of module
    /// entries follows their position in the list.
    /// </summary>
    public class EcatProjectTreeManager : ProjectManagerBase
    {
        /// <summary>
        /// Passed unchanged to every tree entry built by CreateEcatProjectTreeCustomNode.
        /// </summary>
        private readonly StyleParameters _styleParameters;
        /// <summary>
        /// Station whose Networks collection is mirrored. Entries are tied to it by reference
        /// through their Station property, and a network's UI id is its index in this collection.
        /// </summary>
        private readonly INetworkStation _networkStation;
        /// <summary>
        /// Per-network stack of detach actions pushed while that network's tree is built, covering
        /// network events and slave Information rename handlers. UnsubscribeNetworkEvent pops and
        /// runs them before each rebuild, so handlers do not pile up across rebuilds. The
        /// dictionary entry is dropped only when the network leaves the station.
        /// </summary>
        private readonly Dictionary<Network.EtherCAT.Network, Stack<Action>> _deferredUnsubscribeActions =
            new Dictionary<Network.EtherCAT.Network, Stack<Action>>();

        public Action<BarButtonEventArgs> Notify_BarButtonClick;

        /// <summary>
        /// Only subscribes to later changes of the network list. Networks already present get their
        /// entries when Redraw is called.
        /// </summary>
        public EcatProjectTreeManager(INetworkStation stationBase, BindingListEx<ProjectTreeCustomNodeBase> projectTreeCustomNodeList,
            Func<IDiagramControlManager> getDiagramControlManager, IExternalSoftwareHelper externalSoftwareHelper, StyleParameters styleParameters)
            : base(projectTreeCustomNodeList, getDiagramControlManager, externalSoftwareHelper)
        {
            _networkStation = stationBase;
            _networkStation.Networks.CollectionChanged += Networks_ListChanged;
            _styleParameters = styleParameters;
        }

        /// <summary>
        /// Rebuilds every EtherCAT network of the station. RedrawNetwork returns early for any
        /// network whose Protocol is not EtherCAT.
        /// </summary>
        public override void Redraw()
        {
            _networkStation.Networks.OfType<Network.EtherCAT.Network>().ForEach(x => RedrawNetwork(x));
        }

        /// <summary>
        /// Picks the context menu for a diagram building block. It first looks for a Module entry
        /// matching node and module ids, adding the network id when the block is a
        /// BuildingBlockNetwork. Otherwise it uses the device's NodeFolder entry, whose menu is
        /// then trimmed according to the port. Returns null when neither entry exists.
        /// </summary>
        public override BarItemLinkCollection GetBarItemLinkCollection(BarManager barManager, UiState uiState, BuildingBlock buildingBlock)
        {
            var bbNetwork = buildingBlock as BuildingBlockNetwork;
            // Without a network id, a node/module pair is matched across all networks, and the
            // first match in list order wins.
            var node = bbNetwork != null
                ? ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>().FirstOrDefault(x => x.NetworkId == bbNetwork.NetworkId && x.NodeId == bbNetwork.NodeId && x.ModuleId == bbNetwork.ModuleId && x.NodeType == EcatNodeType.Module)
                : ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>().FirstOrDefault(x => x.NodeId == buildingBlock.NodeId && x.ModuleId == buildingBlock.ModuleId && x.NodeType == EcatNodeType.Module);
            if (node != null)
            {
                return node.GetBarItemLinkCollection(barManager, uiState);
            }

            var slaveNode = bbNetwork != null
                ? ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>().FirstOrDefault(x => x.NetworkId == bbNetwork.NetworkId && x.NodeId == bbNetwork.NodeId && x.NodeType == EcatNodeType.NodeFolder)
                : ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>().FirstOrDefault(x => x.NodeId == buildingBlock.NodeId && x.NodeType == EcatNodeType.NodeFolder);
            if (slaveNode != null)
            {
                var barItemLinks = slaveNode.GetBarItemLinkCollection(barManager, uiState);

                // A PortId of -1 or lower means the block is the device itself rather than one of
                // its ports.
                if (buildingBlock.PortId > -1)
                {
                    // On port 0 the Insert Device entry is removed and Paste, found by its
                    // localized caption, is disabled.
                    if (buildingBlock.PortId == 0)
                    {
                        barItemLinks = RemoveInsertDeviceFunction(barItemLinks);
                        var paste = barItemLinks.FirstOrDefault(x => x.Caption == UserInterface.Popup_Paste);
                        if (paste != null)
                        {
                            paste.Item.Enabled = false;
                        }
                    }
                    else
                    {
                        // For any other port, the port is found on the node model by its numeric
                        // value. Insert Device is removed when that port already leads to a
                        // NodeInfo_ECAT_SubDevice.
                        var slaveNodeInfo = _networkStation.Networks.OfType<Network.EtherCAT.Network>().FirstOrDefault(x => x.Id == slaveNode.NetworkId).Nodes.FirstOrDefault(x => x.Id == slaveNode.NodeId) as NodeInfo_ECAT_Base;
                        if (slaveNodeInfo != null)
                        {
                            var port = slaveNodeInfo.Ports.FirstOrDefault(x => (int)x.Port == buildingBlock.PortId);
                            if (port.ConnectTo != null && port.ConnectTo.Node is NodeInfo_ECAT_SubDevice)
                            {
                                barItemLinks = RemoveInsertDeviceFunction(barItemLinks);
                            }
                        }
                    }
                }
                else
                {
                    // On the device itself, a master keeps its menu unchanged. Any other ECAT
                    // device loses Insert Device once exactly three of its ports report
                    // IsAvailable false; with two unavailable ports it keeps the entry.
                    var nodeInfoEcat = _networkStation.Networks.OfType<Network.EtherCAT.Network>().FirstOrDefault(x => x.Id == slaveNode.NetworkId)?.Nodes.FirstOrDefault(x => x.Id == slaveNode.NodeId);
                    if (!(nodeInfoEcat is NodeInfo_ECAT_Master) && nodeInfoEcat is NodeInfo_ECAT_Base nodeInfoEcatBase)
                    {
                        //可新增3種port，但port不可插入device，且全部port都不可新增才做
                        if (nodeInfoEcatBase.Ports.Where(x => x.IsAvailable == false).Count() == 3)
                        {
                            barItemLinks = RemoveInsertDeviceFunction(barItemLinks);
                        }
                    }
                }

                return barItemLinks;
            }

            return null;

            // Builds a fresh menu from the device folder entry and removes its Insert Device link,
            // matched by localized caption. The returned collection replaces the one being
            // adjusted.
            BarItemLinkCollection RemoveInsertDeviceFunction(BarItemLinkCollection links)
            {
                var barItemLinkCollection = slaveNode
                    .GetBarItemLinkCollection(barManager, uiState);
                var selectNodeCollection = barItemLinkCollection.FirstOrDefault(x => x.Caption == UserInterface.Popup_InsertDevice);
                if (selectNodeCollection != null)
                {
                    barItemLinkCollection.Remove(selectNodeCollection);
                }
                return barItemLinkCollection;
            }
        }

        /// <summary>
        /// Rebuilds one network's entries, and the order of steps matters. Handlers from the
        /// previous build are detached first. Then the old entries' Guids are recorded, every old
        /// entry except the network folder is removed, and AddNetwork recreates them using the
        /// recorded Guids with the kept folder as root.
        /// </summary>
        private void RedrawNetwork(Network.EtherCAT.Network network)
        {
            if (network.Protocol != ProtocolType.EtherCAT)
            {
                return;
            }

            UnsubscribeNetworkEvent(network);
            // Entries are selected by station reference and network id, so entries of other
            // stations sharing the list are left alone.
            var prevTreeNodes = ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>().Where(x => x.Station == _networkStation && x.NetworkId == network.Id).ToList();
            var prevTreeNodeIdCache = new Dictionary<string, Guid>();
            EcatProjectTreeCustomNode newTreeRoot = null;
            foreach (var node in prevTreeNodes)
            {
                // The key comes from GetTreeNodeIdentificaion. Keys must be unique within the
                // network, because Dictionary.Add throws on a repeated key.
                var id = GetTreeNodeIdentificaion(node.Text, node.NodeType, node.NetworkId, node.NetworkUiId, node.NodeId, node.ModuleId, node.SlotIndexId, node.RecreationTag);
                prevTreeNodeIdCache.Add(id, node.ID);

                // The folder stays in the list and keeps its Guid and position. Without it,
                // AddNetwork would create a new folder appended at the end of the list.
                if (node.NodeType == EcatNodeType.NetworkFolder)
                {
                    newTreeRoot = node;
                }
                else
                {
                    ProjectTreeCustomNodeList.Remove(node);
                }
            }

            AddNetwork(network, prevTreeNodeIdCache, newTreeRoot);
        }

        /// <summary>
        /// Builds one network's entries in this order: the network folder, the master folder, and
        /// the chain behind the master's PortB. Next comes one HCn folder with its slaves for each
        /// non-fixed hot-connect group master. Finally it subscribes to network events and records
        /// how to detach them.
        /// </summary>
        private void AddNetwork(Network.EtherCAT.Network network, Dictionary<string, Guid> prevTreeNodeIdCache, EcatProjectTreeCustomNode treeRoot)
        {
            if (network.Protocol != ProtocolType.EtherCAT)
            {
                return;
            }

            // Any existing entry other than the folder makes the whole call a no-op, including the
            // event subscriptions at the end.
            if (ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>().Any(x => x.NetworkId == network.Id && x.NodeType != EcatNodeType.NetworkFolder))
            {
                return;
            }

            // The network folder is parented to the station's entry. Without a station entry,
            // nothing is built.
            var station = ProjectTreeCustomNodeList.OfType<StationProjectTreeCustomNodeBase>().FirstOrDefault(x => x.StationId == _networkStation.Id);
            if (station == null)
            {
                return;
            }

            // The UI id is the network's position in the station's list and is part of every
            // entry's identity key. Reordering networks therefore gives their entries new Guids on
            // the next rebuild.
            var networkUiId = _networkStation.Networks.IndexOf(network);
            EcatProjectTreeCustomNode networkNode;
            if (treeRoot != null)
            {
                networkNode = treeRoot;
            }
            else
            {
                networkNode = CreateEcatProjectTreeCustomNode(
                    prevTreeNodeIdCache,
                    station.ID,
                    network.Protocol.GetDisplayName(),
                    EcatNodeType.NetworkFolder,
                    _networkStation,
                    network.Id,
                    networkUiId,
                    Guid.Empty,
                    Guid.Empty);
                ProjectTreeCustomNodeList.Add(networkNode);
            }

            // AddMasterNode returns null only when the network is missing from the station or is
            // not EtherCAT. That ends the build before any event is subscribed.
            var masterNode = AddMasterNode(network.Id, network.MasterNode, prevTreeNodeIdCache);
            if (masterNode == null)
            {
                return;
            }

            // Only the master's PortB is followed, and the device connected there is the root of
            // the fixed chain.
            var port = network.MasterNode.PortB.ConnectTo;
            if (port != null && port.Node is NodeInfo_ECAT_DeviceBase nodeInfoEcatDeviceBase)
            {
                AddSlaveNodesUnderNode(network, nodeInfoEcatDeviceBase, masterNode, prevTreeNodeIdCache);
            }

            // Group folders are numbered from 1: the first group master gets HC1 and the second
            // gets HC2. Each folder is parented to the network folder, and that group's slaves are
            // nested under it.
            var groups = network.NonFixedHotConnectMasters;
            if (groups.Any())
            {
                for (var i = 0; i < groups.Count; i++)
                {
                    var gm = groups[i];
                    var gmFolder = AddNonFixedHotConnectGroupFolder($"HC{i + 1}", network, gm, networkNode, prevTreeNodeIdCache);
                    AddSlaveNodesUnderNode(network, gm, gmFolder, prevTreeNodeIdCache);
                }
            }

            // A node-list change, a hot-connect status change or a reconnection each rebuilds this
            // network through HandleNodeChangedEvent.
            network.NodesCollectionChanged += Nodes_ListChanged;
            // The local functions capture the network, so UnsubscribeAction can later remove these
            // exact delegate instances.
            void NetworkOnHotConnectStatusChanged(Guid sid)
            {
                HandleNodeChangedEvent(network);
            }
            void NetworkOnNodeReconnectedEvent(Guid first, Guid second)
            {
                HandleNodeChangedEvent(network);
            }
            network.HotConnectStatusChanged += NetworkOnHotConnectStatusChanged;
            network.NodeReconnectedEvent += NetworkOnNodeReconnectedEvent;
            // Same bookkeeping as DeferUnsubscribe: the stack is created on first use and kept
            // while the network belongs to the station.
            if (!_deferredUnsubscribeActions.TryGetValue(network, out var stack))
            {
                stack = new Stack<Action>();
                _deferredUnsubscribeActions[network] = stack;
            }
            stack.Push(UnsubscribeAction);
            void UnsubscribeAction()
            {
                network.HotConnectStatusChanged -= NetworkOnHotConnectStatusChanged;
                network.NodeReconnectedEvent -= NetworkOnNodeReconnectedEvent;
                network.NodesCollectionChanged -= Nodes_ListChanged;
            }
        }

        /// <summary>
        /// Adds the master's folder under the network folder, named after UserDefinedName. It
        /// attaches MasterNodePropertyChanged so later renames update the entry's text. The network
        /// folder must already exist, because its ID is used as the parent.
        /// </summary>
        private EcatProjectTreeCustomNode AddMasterNode(Guid networkId, NodeInfo_ECAT_Master masterNode, Dictionary<string, Guid> prevTreeNodeIdCache)
        {
            if (!(_networkStation.Networks.FirstOrDefault(x => x.Id == networkId) is Network.EtherCAT.Network network) || network.Protocol != ProtocolType.EtherCAT)
            {
                return null;
            }

            var networkUiId = _networkStation.Networks.IndexOf(network);
            var prevParentNode =
                ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>()
                    .FirstOrDefault(x => x.NodeType == EcatNodeType.NetworkFolder && x.NetworkId == networkId);
            masterNode.PropertyChanged += MasterNodePropertyChanged;
            var treeNode = CreateEcatProjectTreeCustomNode(
                prevTreeNodeIdCache,
                prevParentNode.ID,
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
        /// Adds a NodeFolder for an MII-connected device directly under the given parent, which is
        /// the master's folder or a hot-connect group folder. The entry's text follows
        /// Information.Name. Devices with slot info also get a Slot folder and module entries, and
        /// their slot list is watched by SlotsNotifyChanged.
        /// </summary>
        private void AddMiiSlaveNode(Guid networkId, NodeInfo_ECAT_DeviceBase slaveNode, EcatProjectTreeCustomNode masterNode, Dictionary<string, Guid> prevTreeNodeIdCache)
        {
            var network = _networkStation.Networks.FirstOrDefault(x => x.Id == networkId) as Network.EtherCAT.Network;
            var networkUiId = _networkStation.Networks.IndexOf(network);
            var treeNode = CreateEcatProjectTreeCustomNode(
                prevTreeNodeIdCache,
                masterNode.ID,
                slaveNode.Information.Name,
                EcatNodeType.NodeFolder,
                _networkStation,
                network.Id,
                networkUiId,
                slaveNode.Id,
                Guid.Empty);
            ProjectTreeCustomNodeList.Add(treeNode);
            // This handler is detached by UnsubscribeNetworkEvent before the next rebuild, so each
            // rebuild leaves only one handler on the slave.
            var information = slaveNode.Information;
            // Only a Name change raised by an Information sender updates the entry. The closure
            // holds this device's treeNode, so each handler renames only its own entry.
            PropertyChangedEventHandler onNameChanged = (sender, e) =>
            {
                if (!(sender is Information infoEcat))
                {
                    return;
                }

                if (e.PropertyName != nameof(Information.Name))
                {
                    return;
                }
                treeNode.Text = infoEcat.Name;
            };
            information.PropertyChanged += onNameChanged;
            DeferUnsubscribe(network, () => { information.PropertyChanged -= onNameChanged; });

            if (slaveNode.HasSlotsInfo)
            {
                AddSlotModuleNode(network.Id, slaveNode, prevTreeNodeIdCache);
                // This subscription is not on the deferred stack. UnsubscribeNetworkEvent removes
                // it by walking network.Slaves.
                slaveNode.Slots.SlotHasModuleList.CollectionChanged += SlotsNotifyChanged;
            }
        }

        /// <summary>
        /// Adds a NodeFolder for a device reached over EBus, nested under the folder of its nearest
        /// upstream MII device as found by FindPreviousMiiSlave. That folder must already be in the
        /// list. Name tracking and slot handling work as in AddMiiSlaveNode.
        /// </summary>
        private void AddEbusSlaveNode(Guid networkId, NodeInfo_ECAT_DeviceBase slaveNode, Dictionary<string, Guid> prevTreeNodeIdCache)
        {
            if (!(_networkStation.Networks.FirstOrDefault(x => x.Id == networkId) is Network.EtherCAT.Network network) || network.Protocol != ProtocolType.EtherCAT)
            {
                return;
            }
            var networkUiId = _networkStation.Networks.IndexOf(network);
            var miiSlave = FindPreviousMiiSlave(slaveNode);
            // The parent is looked up by station, network and the MII device's id, and the first
            // matching NodeFolder is used.
            var prevParentNode =
                ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>().FirstOrDefault(x => x.NodeType == EcatNodeType.NodeFolder &&
                    x.Station == _networkStation && x.NetworkId == network.Id && x.NodeId == miiSlave.Id);
            var treeNode = CreateEcatProjectTreeCustomNode(
                prevTreeNodeIdCache,
                prevParentNode.ID,
                slaveNode.Information.Name,
                EcatNodeType.NodeFolder,
                _networkStation,
                network.Id,
                networkUiId,
                slaveNode.Id,
                Guid.Empty);
            ProjectTreeCustomNodeList.Add(treeNode);
            var information = slaveNode.Information;
            PropertyChangedEventHandler onNameChanged = (sender, e) =>
            {
                if (!(sender is Information infoEcat))
                {
                    return;
                }

                if (e.PropertyName != nameof(Information.Name))
                {
                    return;
                }
                treeNode.Text = infoEcat.Name;
            };
            information.PropertyChanged += onNameChanged;
            DeferUnsubscribe(network, () => { information.PropertyChanged -= onNameChanged; });

            if (slaveNode.HasSlotsInfo)
            {
                AddSlotModuleNode(network.Id, slaveNode, prevTreeNodeIdCache);
                slaveNode.Slots.SlotHasModuleList.CollectionChanged += SlotsNotifyChanged;
            }
        }

        /// <summary>
        /// Adds a Slot folder under the device's folder, then a Module entry for each slot that
        /// holds a module. Nothing is added if the device has no slot info, the network is not an
        /// EtherCAT network of this station, or no device folder matches, including on NetworkUiId.
        /// </summary>
        private void AddSlotModuleNode(Guid networkId, NodeInfo_ECAT_DeviceBase slaveNode, Dictionary<string, Guid> prevTreeNodeIdCache)
        {
            if (!slaveNode.HasSlotsInfo)
            {
                return;
            }
            if (!(_networkStation.Networks.FirstOrDefault(x => x.Id == networkId) is Network.EtherCAT.Network network) || network.Protocol != ProtocolType.EtherCAT)
            {
                return;
            }

            var networkUiId = _networkStation.Networks.IndexOf(network);
            var prevParentNode = ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>().FirstOrDefault(
                x => x.NodeType == EcatNodeType.NodeFolder && x.Station == _networkStation
                    && x.NetworkId == network.Id && x.NetworkUiId == networkUiId && x.NodeId == slaveNode.Id);
            if (prevParentNode == null)
            {
                return;
            }

            var treeFolderNode = CreateEcatProjectTreeCustomNode(
                prevTreeNodeIdCache,
                prevParentNode.ID,
                UserInterface.Slot,
                EcatNodeType.SlotsFolder,
                _networkStation,
                network.Id,
                networkUiId,
                slaveNode.Id,
                Guid.Empty);
            // On a cache hit the folder gets its previous Guid, and this check keeps a second
            // entry with that ID out of the list. With a freshly generated Guid the check always
            // passes.
            if (ProjectTreeCustomNodeList.FirstOrDefault(x => x.ID == treeFolderNode.ID) == null)
            {
                ProjectTreeCustomNodeList.Add(treeFolderNode);
            }

            // Empty slots, where Module is null, get no entry. Slots are visited in SlotInfoList
            // order.
            foreach (var modele in slaveNode.Slots.SlotInfoList)
            {
                if (modele.Module == null)
                {
                    continue;
                }
                AddModuleNode(modele, treeFolderNode.ID, network.Id, networkUiId, slaveNode.Id, prevTreeNodeIdCache);
            }
        }

        /// <summary>
        /// Creates the folder for one non-fixed hot-connect group. Its node and module ids are both
        /// empty, so the tag carrying the group master's id is what keeps identities apart. Without
        /// the tag, HC1 and HC2 of one network would produce the same key and collide in the id
        /// cache on the next rebuild.
        /// </summary>
        private EcatProjectTreeCustomNode AddNonFixedHotConnectGroupFolder(string name, Network.EtherCAT.Network network, NodeInfo_ECAT_DeviceBase groupMaster, EcatProjectTreeCustomNode parent, Dictionary<string, Guid> prevTreeNodeIdCache)
        {
            var recreationTag = $"HC_gm_{groupMaster.Id}";
            var node = CreateEcatProjectTreeCustomNode(
                prevTreeNodeIdCache,
                parent.ID,
                name,
                EcatNodeType.NodeFolder,
                _networkStation,
                network.Id,
                parent.NetworkUiId,
                Guid.Empty,
                Guid.Empty,
                0,
                recreationTag);
            ProjectTreeCustomNodeList.Add(node);
            return node;
        }

        /// <summary>
        /// Adds slaveRoot as an MII device under parentNode, then every device reached from its
        /// output ports that have a connection. MII devices become siblings under parentNode, and
        /// the others are nested under their upstream MII device. A null argument makes this a
        /// no-op.
        /// </summary>
        private void AddSlaveNodesUnderNode(Network.EtherCAT.Network network, NodeInfo_ECAT_DeviceBase slaveRoot, EcatProjectTreeCustomNode parentNode, Dictionary<string, Guid> prevTreeNodeIdCache)
        {
            if (network == null || parentNode == null || slaveRoot == null)
            {
                return;
            }

            AddMiiSlaveNode(network.Id, slaveRoot, parentNode, prevTreeNodeIdCache);
            foreach (var port in slaveRoot.Ports.Where(x => x.Input == false && x.ConnectTo != null))
            {
                // Devices are added in the order GetAllSlaveConnectedToSpecificPort yields them.
                // An EBus device needs its upstream MII device's folder to have been added before
                // it.
                var slaveConnected = network.GetAllSlaveConnectedToSpecificPort(port);
                foreach (var slaveNode in slaveConnected)
                {
                    if (slaveNode.PortA.IsMII)
                    {
                        AddMiiSlaveNode(network.Id, slaveNode, parentNode, prevTreeNodeIdCache);
                    }
                    else
                    {
                        AddEbusSlaveNode(network.Id, slaveNode, prevTreeNodeIdCache);
                    }
                }
            }
        }

        /// <summary>
        /// Walks upstream through PortA connections and returns the first node whose own PortA is
        /// MII. For example, with EBus C behind EBus B behind MII device A, C's PortA leads to B,
        /// whose PortA is not MII, so the walk continues and returns A. A node without PortA gives
        /// null.
        /// </summary>
        private NodeInfo_ECAT_Base FindPreviousMiiSlave(NodeInfo_ECAT_Base slaveNode)
        {
            if (slaveNode.PortA == null)
            {
                return null;
            }

            ConnectTo connectPort = slaveNode.PortA.ConnectTo;
            if (connectPort.Node.PortA.IsMII)
            {
                return connectPort.Node;
            }

            return FindPreviousMiiSlave(connectPort.Node);
        }

        /// <summary>
        /// Subscribed per network in AddNetwork, with the changed network as sender. A sender that
        /// is not an EtherCAT network becomes null and is ignored.
        /// </summary>
        private void Nodes_ListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            HandleNodeChangedEvent(sender as Network.EtherCAT.Network);
        }

        /// <summary>
        /// List notifications are switched off during the rebuild, so bound controls do not react
        /// to each removal and addition. ResetBindings then sends one reset for the whole list.
        /// </summary>
        private void HandleNodeChangedEvent(Network.EtherCAT.Network network)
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
        /// Only Add and Remove are handled; other actions such as Reset or Move leave the tree as
        /// it is. An added EtherCAT network is built through RedrawNetwork, which finds no old
        /// entries and starts with an empty id cache.
        /// </summary>
        private void Networks_ListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                    {
                        if (item is Network.EtherCAT.Network x)
                        {
                            RedrawNetwork(x);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                    {
                        // Removed items are cast to NetworkBase. For an EtherCAT network, every
                        // entry with its id is removed, including the folder. Its handlers are
                        // then detached and its stack is forgotten.
                        var network = (NetworkBase)item;
                        if (network is Network.EtherCAT.Network networkEtherCAT)
                        {
                            foreach (var node in ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>().Where(x => x.NetworkId == network.Id).ToList())
                            {
                                ProjectTreeCustomNodeList.Remove(node);
                            }

                            UnsubscribeNetworkEvent(networkEtherCAT);
                            _deferredUnsubscribeActions.Remove(networkEtherCAT);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs every pushed detach action, most recent first, leaving the stack empty but still
        /// registered. It then detaches SlotsNotifyChanged from each current slave that has slot
        /// info.
        /// </summary>
        private void UnsubscribeNetworkEvent(Network.EtherCAT.Network network)
        {
            if (_deferredUnsubscribeActions.TryGetValue(network, out var stack))
            {
                while (stack.Any())
                {
                    stack.Pop().Invoke();
                }
            }

            // Slot handlers are tracked through the network's current Slaves rather than the
            // stack, so only slaves still in that list are detached here.
            foreach (var slave in network.Slaves)
            {
                if (slave.HasSlotsInfo)
                {
                    slave.Slots.SlotHasModuleList.CollectionChanged -= SlotsNotifyChanged;
                }
            }
        }

        /// <summary>
        /// Records a detach action for the network, creating its stack on first use. The actions
        /// run when the network is next rebuilt or removed.
        /// </summary>
        private void DeferUnsubscribe(Network.EtherCAT.Network network, Action unsubscribe)
        {
            if (!_deferredUnsubscribeActions.TryGetValue(network, out var stack))
            {
                stack = new Stack<Action>();
                _deferredUnsubscribeActions[network] = stack;
            }
            stack.Push(unsubscribe);
        }

        /// <summary>
        /// Every tree entry is created here. When a cache is given and holds the identity key, the
        /// entry reuses that Guid; on a miss, TryGetValue leaves Guid.Empty, which is replaced by a
        /// new Guid. A null cache, as used for live slot updates, always yields a new Guid. The
        /// entry also receives its selection and menu callbacks.
        /// </summary>
        private EcatProjectTreeCustomNode CreateEcatProjectTreeCustomNode(
            Dictionary<string, Guid> prevTreeNodeIdCache,
            Guid parentId, string name, EcatNodeType type, INetworkStation station,
            Guid networkId, int networkUiId, Guid nodeId, Guid moduleId,
            uint slotIndex = 0, string recreationTag = null)
        {
            // Entries created here, and their identity keys, use an empty string rather than null
            // for the tag.
            if (recreationTag == null)
            {
                recreationTag = string.Empty;
            }

            Guid id;
            if (prevTreeNodeIdCache != null)
            {
                var nodeIdentity = GetTreeNodeIdentificaion(name, type, networkId, networkUiId, nodeId, moduleId, slotIndex, recreationTag);
                prevTreeNodeIdCache.TryGetValue(nodeIdentity, out id);
                if (id == Guid.Empty)
                {
                    id = Guid.NewGuid();
                }
            }
            else
            {
                id = Guid.NewGuid();
            }

            var treeNode = new EcatProjectTreeCustomNode(
                id,
                parentId,
                name,
                type,
                station,
                networkId,
                networkUiId,
                nodeId,
                moduleId,
                slotIndex,
                recreationTag, _styleParameters);
            // Selecting a network or device folder opens the network view on
            // Tcp_Communication_Setup with false. Selecting a module entry or Slot folder opens it
            // on EtherCAT_Channel with true. In both cases this entry's network, node and module
            // ids are passed.
            treeNode.Notify_NodeSelected = () =>
            {
                if (treeNode != null)
                {
                    var node = treeNode;
                    switch (node.NodeType)
                    {
                        case EcatNodeType.NetworkFolder:
                        case EcatNodeType.NodeFolder:
                            GetDiagramControlManager?.Invoke().ShowNetworkView(
                                new ShowNetworkViewEventArgs(treeNode.NetworkId, treeNode.NodeId, treeNode.ModuleId),
                                false, EditAreaInnerTab.Tcp_Communication_Setup);
                            break;
                        case EcatNodeType.Module:
                        case EcatNodeType.SlotsFolder:
                            GetDiagramControlManager?.Invoke().ShowNetworkView(
                                new ShowNetworkViewEventArgs(treeNode.NetworkId, treeNode.NodeId, treeNode.ModuleId),
                                true, EditAreaInnerTab.EtherCAT_Channel);
                            break;
                    }
                }
            };
            // Menu commands look up the network by the captured networkId when clicked. A network
            // that is no longer in the station, or is not EtherCAT, makes the click a no-op.
            treeNode.Notify_BarButtonClick = (args) =>
            {
                var network = _networkStation.Networks.FirstOrDefault(x => x.Id == networkId) as Network.EtherCAT.Network;
                if ((network == null) || (network.Protocol != ProtocolType.EtherCAT))
                    return;

                // Finds, among all diagram views, the ECAT network view showing this network. It
                // returns null when the manager or the view is missing, and each diagramView()?.
                // call then does nothing.
                Obledex.Diagram.ECAT.NetworkView.UserControl_ECAT_NetworkView diagramView()
                {
                    var control = GetDiagramControlManager?.Invoke();
                    return control?.GetAllDiagramViews()
                                  .OfType<Obledex.Diagram.ECAT.NetworkView.UserControl_ECAT_NetworkView>()
                                  .FirstOrDefault(x => x.NetworkId == networkId);
                }

                switch (args.BarButtonActionType)
                {
                    default:
                        break;
                    case BarButtonActionType.Insert_Device:
                        diagramView()?.InsertDevice();
                        break;
                    case BarButtonActionType.Add_Group:
                        diagramView()?.AddGroup(args.NodeId);
                        break;
                    case BarButtonActionType.Remove_Group:
                        diagramView()?.RemoveGroup(args.NodeId);
                        break;
                    // Delete and Copy act on the network model directly, so they work without an
                    // open view.
                    case BarButtonActionType.Delete:
                        network.RemoveSlave(args.NodeId, true);
                        break;
                    case BarButtonActionType.Copy:
                        network.CopyNode(args.NodeId, true);
                        break;
                    case BarButtonActionType.Paste:
                        diagramView()?.Paste(true);
                        break;
                    // Opens the device view for the clicked node, passing Guid.Empty for the other
                    // two ids.
                    case BarButtonActionType.HardwareConfiguration:
                        var arg = new ShowDeviceViewEventArgs(args.NodeId,
                            Guid.Empty,
                            Guid.Empty);
                        GetDiagramControlManager?.Invoke().ShowDeviceView(arg, false,
                            EditAreaInnerTab.TCP_CommunicationSettings);
                        break;
                    case BarButtonActionType.EditArea_Master_General:
                        diagramView()?.OpenFocusTab(args.NodeId, EditAreaInnerTab.EtherCAT_General);
                        break;
                    case BarButtonActionType.EditArea_Master_IOMapping:
                        diagramView()?.OpenFocusTab(args.NodeId, EditAreaInnerTab.EtherCAT_Master_IO_Mapping);
                        break;
                    case BarButtonActionType.EditArea_Master_AdvancedOption:
                        diagramView()?.OpenFocusTab(args.NodeId, EditAreaInnerTab.EtherCAT_Master_Advanced_Options);
                        break;
                    case BarButtonActionType.EditArea_Master_Parameter:
                        diagramView()?.OpenFocusTab(args.NodeId, EditAreaInnerTab.EtherCAT_Master_Parameter);
                        break;
                    case BarButtonActionType.EditArea_Slave_General:
                        diagramView()?.OpenFocusTab(args.NodeId, EditAreaInnerTab.EtherCAT_CoE);
                        break;
                    case BarButtonActionType.EditArea_Slave_Modules:
                        diagramView()?.OpenFocusTab(args.NodeId, EditAreaInnerTab.EtherCAT_Channel);
                        break;
                    case BarButtonActionType.EditArea_Slave_PdoMapping:
                        diagramView()?.OpenFocusTab(args.NodeId, EditAreaInnerTab.EtherCAT_PDO_Mapping);
                        break;
                    case BarButtonActionType.EditArea_Slave_IOMapping:
                        diagramView()?.OpenFocusTab(args.NodeId, EditAreaInnerTab.EtherCAT_Slave_IO_Mapping);
                        break;
                    case BarButtonActionType.EditArea_Slave_AdvancedOption:
                        diagramView()?.OpenFocusTab(args.NodeId, EditAreaInnerTab.EtherCAT_Slave_Advanced_Options);
                        break;
                    case BarButtonActionType.EditArea_Slave_DistributedClocks:
                        diagramView()?.OpenFocusTab(args.NodeId, EditAreaInnerTab.EtherCAT_Distributed_Clock);
                        break;
                    case BarButtonActionType.EditArea_Slave_InitCommands:
                        diagramView()?.OpenFocusTab(args.NodeId, EditAreaInnerTab.EtherCAT_Init_Command);
                        break;
                    case BarButtonActionType.EditArea_Slave_Parameter:
                        diagramView()?.OpenFocusTab(args.NodeId, EditAreaInnerTab.EtherCAT_Slave_Parameter);
                        break;
                    case BarButtonActionType.AttachGroup:
                        diagramView()?.AttachGroup(args.NodeId);
                        break;
                    case BarButtonActionType.DetachGroup:
                        diagramView()?.DetachGroup(args.NodeId);
                        break;
                    // This action, like any action not listed, does nothing here.
                    case BarButtonActionType.EtherCAT_EditArea:
                        break;
                }
            };
            return treeNode;
        }

        /// <summary>
        /// Adds a Module entry for one slot under the Slot folder. The text is the index padded to
        /// three digits plus the module name, so index 7 with module Foo gives "007 : Foo". Slot
        /// order is kept by inserting before the first sibling, in list order, whose index is
        /// larger.
        /// </summary>
        private void AddModuleNode(SlotInfo slotInfo, Guid slotsFolderNode, Guid networkId, int networkUiId, Guid nodeId, Dictionary<string, Guid> prevTreeNodeIdCache)
        {
            string text = string.Format("{0:d3} : {1}", slotInfo.Index, slotInfo.Module.Name);
            var treeNode = CreateEcatProjectTreeCustomNode(
                prevTreeNodeIdCache,
                slotsFolderNode,
                text,
                EcatNodeType.Module,
                _networkStation,
                networkId,
                networkUiId,
                nodeId,
                slotInfo.Id,
                slotInfo.Index);
            var nodes = ProjectTreeCustomNodeList
                .OfType<EcatProjectTreeCustomNode>()
                .Where(x => x.ParentID == slotsFolderNode);
            // For example, with siblings at slots 1 and 5 and a new slot 3, the slot 5 entry is
            // found and the new entry takes its position, between the two. With no larger index,
            // or no siblings, the entry is appended.
            if (nodes.Any())
            {
                var upNode = nodes.FirstOrDefault(x => x.SlotIndexId > slotInfo.Index);
                if (upNode != null)
                {
                    var index = ProjectTreeCustomNodeList.IndexOf(upNode);
                    ProjectTreeCustomNodeList.Insert(index, treeNode);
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
        /// Builds a new entry for a replaced slot with a fresh Guid, since the cache is null. It
        /// puts the entry at the position of the sibling with the same slot index, keeping order.
        /// If no sibling has that index, nothing is added.
        /// </summary>
        private void ReplaceModuleNode(SlotInfo slotInfo, Guid slotsFolderNode, Guid networkId, int networkUiId, Guid nodeId)
        {
            string text = string.Format("{0:d3} : {1}", slotInfo.Index, slotInfo.Module.Name);
            var treeNode = CreateEcatProjectTreeCustomNode(
                null,
                slotsFolderNode,
                text,
                EcatNodeType.Module,
                _networkStation,
                networkId,
                networkUiId,
                nodeId,
                slotInfo.Id,
                slotInfo.Index);
            var nodes = ProjectTreeCustomNodeList
                .OfType<EcatProjectTreeCustomNode>()
                .Where(x => x.ParentID == slotsFolderNode);
            if (nodes.Any())
            {
                var upNode = nodes.FirstOrDefault(x => x.SlotIndexId == slotInfo.Index);
                if (upNode != null)
                {
                    var index = ProjectTreeCustomNodeList.IndexOf(upNode);
                    ProjectTreeCustomNodeList.ReplaceIntoBindingListEx(index, treeNode);
                }
            }
        }

        /// <summary>
        /// Removes the entry that matches parent, network, device, slot id and slot index together.
        /// With no match, the list is unchanged.
        /// </summary>
        private void RemoveModuleNode(SlotInfo slotInfo, Guid slotsFolderNode, Guid networkId, int networkUiId, Guid nodeId)
        {
            var node = ProjectTreeCustomNodeList
                .OfType<EcatProjectTreeCustomNode>()
                .FirstOrDefault(x => x.ParentID == slotsFolderNode &&
                    x.NetworkId == networkId &&
                    x.NodeId == nodeId && x.ModuleId == slotInfo.Id && x.SlotIndexId == slotInfo.Index);
            if (node != null)
            {
                ProjectTreeCustomNodeList.Remove(node);
            }
        }

        /// <summary>
        /// Applies slot-list changes without a full rebuild. Each SlotInfo is traced to its network
        /// and device by GetConnectedIdBySlotId. The device's Slot folder is then found by device
        /// id alone, and the change is applied under it.
        /// </summary>
        private void SlotsNotifyChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                    {
                        if (item is SlotInfo modele)
                        {
                            var res = GetConnectedIdBySlotId(modele.Id);
                            // An unresolved slot id ends the whole handler, so later items of the
                            // same event are skipped.
                            if (!res.Result)
                            {
                                return;
                            }
                            var node = ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>().
                                FirstOrDefault(x => x.NodeId == res.ReturnValue.nodeId && x.NodeType == EcatNodeType.SlotsFolder);
                            if (node != null)
                            {
                                // The null cache gives the new entry a fresh Guid.
                                AddModuleNode(modele, node.ID, res.ReturnValue.networkId, res.ReturnValue.networkUiId, res.ReturnValue.nodeId, null);
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    foreach (var item in e.NewItems)
                    {
                        if (item is SlotInfo modele)
                        {
                            var res = GetConnectedIdBySlotId(modele.Id);
                            if (!res.Result)
                            {
                                return;
                            }
                            var node = ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>().
                                FirstOrDefault(x => x.NodeId == res.ReturnValue.nodeId && x.NodeType == EcatNodeType.SlotsFolder);
                            if (node != null)
                            {
                                ReplaceModuleNode(modele, node.ID, res.ReturnValue.networkId, res.ReturnValue.networkUiId, res.ReturnValue.nodeId);
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                    {
                        if (item is SlotInfo modele)
                        {
                            // Removed slots are resolved by id through each slave's SlotInfoList,
                            // not through the event's collection.
                            var res = GetConnectedIdBySlotId(modele.Id);
                            if (!res.Result)
                            {
                                return;
                            }

                            var node = ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>().
                                FirstOrDefault(x => x.NodeId == res.ReturnValue.nodeId && x.NodeType == EcatNodeType.SlotsFolder);
                            if (node != null)
                            {
                                RemoveModuleNode(modele, node.ID, res.ReturnValue.networkId, res.ReturnValue.networkUiId, res.ReturnValue.nodeId);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Linear search over every EtherCAT network, every slave with slot info and every slot.
        /// The first slot with a matching id yields its network id, that network's index in the
        /// station list and the owning slave's id. No match yields a failure carrying the slot id.
        /// </summary>
        private MyResult<(Guid networkId, int networkUiId, Guid nodeId)> GetConnectedIdBySlotId(Guid slotId)
        {
            foreach (var n in _networkStation.Networks)
            {
                if (n is Network.EtherCAT.Network network)
                {
                    foreach (var b in network.Slaves)
                    {
                        if (b.HasSlotsInfo)
                        {
                            foreach (var s in b.Slots.SlotInfoList)
                            {
                                if (s.Id == slotId)
                                {
                                    var networkUiId = _networkStation.Networks.IndexOf(n);
                                    return MyResult<(Guid networkId, int networkUiId, Guid nodeId)>.OK((n.Id, networkUiId, b.Id));
                                }
                            }
                        }
                    }
                }
            }

            return MyResult<(Guid networkId, int networkUiId, Guid nodeId)>.Failure($"Error slot id : {slotId}");
        }

        /// <summary>
        /// Updates the master folder's text when a master's UserDefinedName changes. The owning
        /// network is the first one containing a master with the same ReferenceModule.ModuleId as
        /// the sender.
        /// </summary>
        private void MasterNodePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(NodeInfo_ECAT_DeviceBase.UserDefinedName))
            {
                return;
            }

            if (!(sender is NodeInfo_ECAT_Master nodeInfoEcatMaster))
            {
                return;
            }

            // default(Guid) marks "not found". The check after the inner loop ends the outer loop
            // once a match has been set.
            var networkId = default(Guid);
            foreach (var network in _networkStation.Networks)
            {
                foreach (var node in network.Nodes)
                {
                    if ((node is NodeInfo_ECAT_Master master) && (master.ReferenceModule.ModuleId == nodeInfoEcatMaster.ReferenceModule.ModuleId))
                    {
                        networkId = network.Id;
                        break;
                    }
                }

                if (networkId != default(Guid))
                {
                    break;
                }
            }

            if (networkId == default(Guid))
            {
                return;
            }

            // The entry is matched by network id and the master's own id.
            var treeNode = ProjectTreeCustomNodeList.OfType<EcatProjectTreeCustomNode>()
                .FirstOrDefault(x => x.NetworkId == networkId && x.NodeId == nodeInfoEcatMaster.Id);
            if (treeNode == null)
            {
                return;
            }

            treeNode.Text = nodeInfoEcatMaster.UserDefinedName;

        }

        /// <summary>
        /// Builds the key that carries Guids across rebuilds. For example, type Module, network N,
        /// UI id 1, node D, module M, slot 3 and no tag give "Module_N_1_D_M_3_".
        /// </summary>
        private string GetTreeNodeIdentificaion(string name, EcatNodeType type, Guid networkId, int networkUiId, Guid nodeId, Guid moduleId, uint slotIndex, string recreationTag)
        {
            return $"{type}_{networkId}_{networkUiId}_{nodeId}_{moduleId}_{slotIndex}_{recreationTag}";
        }
    }
}
