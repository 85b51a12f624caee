/*
 * Models one station: a master node plus the networks attached to it, with lookups and setup for
 * both. Node operators are found by id across the master node and every network's node list.
 * EtherNet/IP and EtherCAT networks are added either interactively from a building block or
 * rebuilt from saved project data. Adding a network always goes through AddNetwork(BuildingBlock,
 * ProtocolType), which reuses an existing network where one fits. The master node, the message box
 * service and the directory callback set up in the constructor are shared by every network the
 * station creates.
 */
using SolsaVel.Station.Core;
using SolsaVel.Define.Enum;
using PelreLin.DIAStudio.Station;
using System;
using System.Linq;
using System.Collections.Generic;
using SolsaVel.Network.Structure;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Network.Structure.Node;
using SolsaVel.DeviceRule;
using SolsaVel.Network.Operator;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Network.DeviceBase;
using SolsaVel.IProjectTreeManager;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.Network.EtherCAT.Interface;
using EcatNetwork = PelreLin.DranoVel.Network.EtherCAT;
using EIPNetwork = SolsaVel.Network.EtherNetIP.Network;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.EtherNetIP.Structure;
using PelreLin.DranoVel.Network.EtherCAT.Communication;
using MoreLinq;

namespace PelreLin.DranoVel.Station
{
    public abstract class StationBase : IStationNotify, INetworkStation, IStationUnique
    {
        /// <summary>
        /// Takes the station id and a buffered-directory flag and returns the station and device
        /// directory paths; GetStationDirectoryPath is the only caller and always passes this
        /// station's Id.
        /// </summary>
        protected readonly Func<Guid, bool, (string stationDirectory, string deviceDirectory)> _GetStationDirectoryPath;
        private readonly Dictionary<ProtocolType, ReferenceInt> _protocolUiDisplayIdMap;
        public MyEventHandler<AddedNetworkEventArgs> AddedNetworkNotify { get; set; }
        public MyEventHandler<RemovedNetworkEventArgs> RemovedNetworkNotify { get; set; }
        public HWPurchasingListManager HWPurchasingListManager { get; protected set; }
        public HWCommunicationManager HWCommunicationManager { get; protected set; }
        public HWTagManager HWTagManager { get; protected set; }
        public ObservableCollectionEx<NetworkBase> Networks { get; }
        public Guid Id { get; set; }
        public ulong? StationUiId { get; set; }
        /// <summary>
        /// Overridable, but by default it is the id of the master node created in the constructor.
        /// </summary>
        public virtual Guid MasterNodeId => MasterNode.Id;
        public string Name
        {
            get
            {
                // Walks from the master node's main module down to its product info, so the label
                // follows whatever hardware the master node currently has.
                var productName = MasterNode.GetMainModuleInfo().Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Name;
                // With StationUiId 3 the result is the localized device label, then " 3 (", the
                // product name and ")"; a null StationUiId leaves an empty slot between the label
                // and the parenthesis.
                return $"{SolsaVel.Language.UserInterface.Device} {StationUiId} ({productName})";
            }
        }
        public NodeInfoBase MasterNode { get; }
        internal IMessageBoxService MessageBoxService { get; }
        protected abstract NodeInfoBase CreateMasterNodeInfo(int deviceId, Guid newNodeId, IMessageBoxService messageBoxService, bool isMasterNode, RoughProductSeries hostDevice);
        public StationBase(Guid stationId, int masterDeviceId, IMessageBoxService messageBoxService, Func<Guid, bool, (string stationDirectory, string deviceDirectory)> getStationDirectoryPath, Guid masterNodeIdFromFile)
        {
            // A default (all-zero) station id is treated as "not yet assigned" and replaced with a
            // fresh Guid; the master node id below follows the same rule.
            Id = stationId == default ? Guid.NewGuid() : stationId;
            StationUiId = null;
            _protocolUiDisplayIdMap = new Dictionary<ProtocolType, ReferenceInt>();
            MessageBoxService = messageBoxService;
            _GetStationDirectoryPath = getStationDirectoryPath;
            var newMasterId = masterNodeIdFromFile == default ? Guid.NewGuid() : masterNodeIdFromFile;
            // CreateMasterNodeInfo is abstract and is called from the base constructor, so the
            // derived override runs before the derived class's own constructor body and must not
            // rely on fields that body sets.
            MasterNode = CreateMasterNodeInfo(masterDeviceId, newMasterId, MessageBoxService, true, default);
            // Resets the master node's connector source to the default right after creation; this
            // happens before Networks exists, so no network is affected.
            new NodeOperator(MasterNode, MessageBoxService).ConnectorSetting.SetSourceToCommgrDefault();
            Networks = new ObservableCollectionEx<NetworkBase>();
            AddedNetworkNotify = new MyEventHandler<AddedNetworkEventArgs>();
            RemovedNetworkNotify = new MyEventHandler<RemovedNetworkEventArgs>();
        }

        protected StationBase(Guid stationId, IMessageBoxService messageBoxService, Func<Guid, bool, (string stationDirectory, string deviceDirectory)> getStationDirectoryPath, Guid masterNodeIdFromFile)
        {
            Id = stationId == default ? Guid.NewGuid() : stationId;
            StationUiId = null;
            _protocolUiDisplayIdMap = new Dictionary<ProtocolType, ReferenceInt>();
            MessageBoxService = messageBoxService;
            _GetStationDirectoryPath = getStationDirectoryPath;
            var newMasterId = masterNodeIdFromFile == default ? Guid.NewGuid() : masterNodeIdFromFile;
            // Same sequence as the public constructor, but the master node is created with device
            // id -1 instead of a caller-supplied device id.
            MasterNode = CreateMasterNodeInfo(-1, newMasterId, MessageBoxService, true, default);
            new NodeOperator(MasterNode, MessageBoxService).ConnectorSetting.SetSourceToCommgrDefault();
            Networks = new ObservableCollectionEx<NetworkBase>();
            AddedNetworkNotify = new MyEventHandler<AddedNetworkEventArgs>();
            RemovedNetworkNotify = new MyEventHandler<RemovedNetworkEventArgs>();
        }
        protected StationBase(Guid newNodeId)
        {
            Id = Guid.NewGuid();
            // Only Id, MasterNode and Networks are set here, so MessageBoxService is still unset
            // when it is passed on and the notify handlers stay null.
            MasterNode = CreateMasterNodeInfo(-1, newNodeId, MessageBoxService, true, default);
            Networks = new ObservableCollectionEx<NetworkBase>();
        }

        public NodeOperator GetNodeOperator(Guid? nodeId)
        {
            // A null id returns null at once, so callers can pass optional node ids straight
            // through.
            if (!nodeId.HasValue) return null;
            // The master node always gets a plain NodeOperator, whatever its concrete node type.
            if (MasterNode.Id == nodeId) return new NodeOperator(

                MasterNode, MessageBoxService);
            foreach (var network in Networks)
            {
                // Only RTU nodes inside a network are wrapped, and always through their
                // NodeInfoShell; a matching node of any other type is skipped and the search
                // continues in the next network, ending in null.
                var node = network.Nodes.FirstOrDefault(x => x.Id == nodeId);
                if (node != null && node is NodeInfo_EIP_AsRtu nodeAsRtu)
                {
                    return new NodeOperatorAsRtu(nodeAsRtu.NodeInfoShell, MessageBoxService);
                }
                else if (node != null && node is NodeInfo_EIP_AhRtu nodeAhRtu)
                {
                    return new NodeOperator(nodeAhRtu.NodeInfoShell, MessageBoxService);
                }
            }
            return null;
        }
        public NodeOperatorAS GetNodeOperatorAS(Guid? nodeId)
        {
            if (!nodeId.HasValue) return null;
            if (MasterNode.Id == nodeId)
            {
                // The master node is converted with an as-cast, and among network nodes only AsRtu
                // ones qualify; the returned object is a NodeOperatorAsRtu, which is assignable to
                // NodeOperatorAS.
                return new NodeOperatorAS(MasterNode as NodeInfo_AS, MessageBoxService);
            }
            foreach (var network in Networks)
            {
                if (network.Nodes.FirstOrDefault(x => x.Id == nodeId) is NodeInfo_EIP_AsRtu nodeAsRtu)
                {
                    return new NodeOperatorAsRtu(nodeAsRtu.NodeInfoShell, MessageBoxService);
                }
            }
            return null;
        }
        public NodeOperatorAH GetNodeOperatorAH(Guid? nodeId)
        {
            if (!nodeId.HasValue) return null;
            // Unlike GetNodeOperatorAS, the master node is cast directly, so a master that is not
            // NodeInfo_AH throws InvalidCastException instead of yielding a wrapper.
            if (MasterNode.Id == nodeId) return new NodeOperatorAH((NodeInfo_AH)MasterNode, MessageBoxService);
            foreach (var network in Networks)
            {
                // Only nodes of type NodeInfo_EIP_AhRtu match, and the operator wraps the node's
                // shell rather than the network node itself.
                if (network.Nodes.FirstOrDefault(x => x.Id == nodeId) is NodeInfo_EIP_AhRtu nodeConnectToAH)
                {
                    return new NodeOperatorAH(nodeConnectToAH.NodeInfoShell, MessageBoxService);
                }
            }
            return null;
        }
        public NodeOperatorIFD GetNodeOperatorIFD(Guid? nodeId)
        {
            if (!nodeId.HasValue) return null;
            if (MasterNode.Id == nodeId) return new NodeOperatorIFD((NodeInfo_IFD)MasterNode, MessageBoxService);
            foreach (var network in Networks)
            {
                // Any node with the id in the first network that holds it is cast to NodeInfo_IFD
                // without a type check, so the id is expected to belong to an IFD node.
                var node = network.Nodes.FirstOrDefault(x => x.Id == nodeId);
                if (node != null)
                {
                    return new NodeOperatorIFD((NodeInfo_IFD)node, MessageBoxService);
                }
            }
            return null;
        }
        public NodeOperatorQUAMEVIK GetNodeOperatorQUAMEVIK(Guid? nodeId)
        {
            if (!nodeId.HasValue) return null;
            if (MasterNode.Id == nodeId) return new NodeOperatorQUAMEVIK((NodeInfo_QUAMEVIK)MasterNode, MessageBoxService);
            foreach (var network in Networks)
            {
                // Same lookup as the IFD variant: the first match is cast to NodeInfo_QUAMEVIK
                // with no type check.
                var node = network.Nodes.FirstOrDefault(x => x.Id == nodeId);
                if (node != null)
                {
                    return new NodeOperatorQUAMEVIK((NodeInfo_QUAMEVIK)node, MessageBoxService);
                }
            }
            return null;
        }
        public MyResult CompileHardwareConfiguration()
        {
            // Delegates to the master node only; network nodes are not compiled here.
            return MasterNode.CompileHardwareConfiguration();
        }
        public MyResult CompileDataExchangeTable()
        {
            return MasterNode.CompileDataExchangeTable();
        }
        /// <summary>
        /// 取得所有Node 的ID
        /// </summary>
        public List<Guid> GetAllNodeId()
        {
            // The master id always comes first, followed by each network's node ids in network
            // order; ids are not de-duplicated.
            var nodeIdList = new List<Guid> { MasterNode.Id };
            foreach (var network in Networks)
            {
                foreach (var node in network.Nodes)
                {
                    nodeIdList.Add(node.Id);
                }
            }
            return nodeIdList;
        }
        public NetworkBase AddNetwork(BuildingBlock buildingBlock, ProtocolType type)
        {
            // The new id is checked against existing networks before use; a clash throws rather
            // than producing two networks with one id.
            var nextNetworkId = Guid.NewGuid();
            if (Networks.Any(n => n.Id == nextNetworkId))
            {
                throw new InvalidOperationException($"Network ID {nextNetworkId} already exists");
            }
            switch (type)
            {
                case ProtocolType.EtherNetIp:
                    // A station holds at most one EtherNet/IP network: an existing one is returned
                    // as is, and the fresh id is used only when the first one is created.
                    var network = Networks.OfType<EIPNetwork>().FirstOrDefault();
                    if (network == null)
                    {
                        network = new EIPNetwork(nextNetworkId, MasterNode, MessageBoxService, GetStationDirectoryPath);
                        Networks.Add(network);
                    }
                    return network;
                case ProtocolType.EtherCAT:
                    // The building block's node, rack and module ids locate the module that will
                    // act as EtherCAT master; a node id that GetNodeOperator cannot resolve gives
                    // a null operator here.
                    var moduleBase = GetNodeOperator(buildingBlock.NodeId).GetModuleBase(buildingBlock.RackId, buildingBlock.ModuleId);
                    var ecatNetwork = GetEtherCATNetwork(moduleBase);
                    // EtherCAT networks are keyed by master module, so a second request for the
                    // same module returns the existing network and creates nothing new.
                    if (ecatNetwork != null) return ecatNetwork;
                    ecatNetwork = CreateEtherCATNetwork(moduleBase, nextNetworkId);
                    {
                        // Communication is attached before the network is added to Networks; which
                        // implementation is used depends on the station and network types, as
                        // chosen in GetEtherCATCommunication.
                        ecatNetwork.EtherCATCommunication = GetEtherCATCommunication(buildingBlock, ecatNetwork);
                        // The handler runs each time candidates are requested, so it reflects the
                        // modules and networks present at that moment rather than at creation.
                        ecatNetwork.GetMasterCandidates += () =>
                        {
                            var result = new List<(int rackId, int moduleId, ModuleBase moduleBase)>();
                            var allModules = MasterNode.GetAllModuleInfoList().Select(x => x.Modulebase);
                            var localNodeOperator = GetNodeOperator(MasterNode.Id);
                            foreach (var module in allModules)
                            {
                                // Modules whose rack and slot cannot be resolved on the master
                                // node are skipped without error.
                                if (localNodeOperator.GetModuleLocation(module, out var moduleRackId, out var moduleId))
                                {
                                    if (module.FieldBus.HardwareConfiguration is IExternalBuilderSupport support)
                                    {
                                        var isSoftMaster = support.CurrentSupportBuilder.Any(x => x.ExternalBuilder == SolsaVel.Common.Utility.ExternalExecute.Soft.ECAT_BUILDER);
                                        var isAlreadyHaveNetwork = Networks.OfType<EcatNetwork.Network>().Any(x => x.MasterNode.ReferenceModule is ECATMasterModuleInfo ecatMasterModuleInfo && ecatMasterModuleInfo.ModuleBase == module);
                                        // A module qualifies only if it supports the software
                                        // EtherCAT builder and no EtherCAT network already uses it
                                        // as master, so already-used modules are never offered
                                        // again.
                                        if (isSoftMaster && !isAlreadyHaveNetwork) result.Add((moduleRackId, moduleId, module));
                                    }
                                }
                            }
                            return result;
                        };
                        Networks.Add(ecatNetwork);
                        return ecatNetwork;
                    }
                default:
                    throw new NotImplementedException();
            }
        }
        public void AddMockNetwork(NetworkBase network)
        {
            // Adds the network as given, with no protocol check, id check or communication setup.
            Networks.Add(network);
        }
        public NetworkBase AddNetwork(ProjectNetworkBase projectNetwork, ProjectStructure projectObject)
        {
            switch (projectNetwork)
            {
                case ProjectNetworkEtherNetIP projectNetworkEtherNetIP:
                    {
                        // Saved EtherNet/IP networks are always rebuilt on the master node's main
                        // module, going through the same AddNetwork path as interactive creation.
                        var moduleBase = MasterNode.GetMainModuleBase();
                        var projectBuildBlock = GetBuildingBlockByModuleBase(moduleBase);
                        var network = AddNetwork(projectBuildBlock, ProtocolType.EtherNetIp) as EIPNetwork;
                        //zh-TW: 建立主要節點
                        //en-US: Create main node
                        var projectMasterNode = projectNetworkEtherNetIP.MasterNode;
                        var projectEtherNetIp = projectMasterNode.ProjectNode.GetModuleProject().ProjectEtherNetIp;
                        var eipMasterDevice = moduleBase.FieldBus.EtherNetIp;
                        // The saved EDS version and user name are written straight onto the live
                        // master device, replacing its current values.
                        eipMasterDevice.Version = projectEtherNetIp.EdsVersion;
                        eipMasterDevice.UserDefineName = projectEtherNetIp.UserDefineName;
                        // Each live port takes the IP of the saved port with the same Id; a port
                        // with no saved match makes FirstOrDefault return null and its IpAddress
                        // access throws.
                        eipMasterDevice.PortList.ForEach(x => x.IpAddress = projectEtherNetIp.ProjectPortEtherNetIpList.FirstOrDefault(y => y.Id == x.Id).IpAddress);
                        network.MasterNode.NodeAnnotation = projectMasterNode.UserDefinedAnnotation;
                        eipMasterDevice.DeviceParameterValue.ForEach(x =>
                        {
                            // Device parameters are matched by No; a live parameter with no saved
                            // entry keeps its current value.
                            var projectValue = projectEtherNetIp.ProjectEipDeviceParameterList.FirstOrDefault(y => y.No == x.No);
                            if (projectValue != null)
                            {
                                x.SetNewValue(projectValue.SetValue);
                            }
                        });
                        {
                            //zh-TW: 建立從屬節點
                            //en-US: Create subordinate node
                            foreach (var projectNodeInfoSlave in projectNetworkEtherNetIP.Nodes.OfType<ProjectNodeInfo_EIP_Slave>())
                            {
                                // Slaves must exist before buses and connections are restored,
                                // since connections refer to nodes and buses.
                                network.AddNode(projectNodeInfoSlave, projectObject);
                            }
                        }
                        //zh-TW: 訊號
                        //en-US: Bus
                        {
                            foreach (var projectBus in projectNetwork.Buses)
                            {
                                // Every saved bus is added first; buses that end up with no
                                // connection are removed further down.
                                network.AddBus(projectBus);
                            }
                        }
                        //zh-TW: 連線
                        //en-US: connect
                        {
                            //zh-TW: 在讀取走線時如果遇到訊息框要跳過，直接指定使用者按下"取代"部分的按鈕。
                            //en-US: The message box is to skip while read routing ,"取代" is default button that assign.
                            try
                            {
                                // Collection-changed events are switched off for the bulk load, so
                                // listeners are not notified once per added entry.
                                DataExchangeManager_AS.RaiseCollectionChangedEvents = false;
                                foreach (var projectConnection in projectNetwork.Connections)
                                {
                                    var newConnectionId = network.AddConnection(projectConnection);
                                    // AddConnection returns a default Guid when it does not add a
                                    // connection; the first such result turns on skipping of
                                    // dialog prompts for the rest of the loop.
                                    if (newConnectionId == default && !SolsaVel.Common.CustomUI.MyRestrictMessageBox.IsSkipDialogAsk) SolsaVel.Common.CustomUI.MyRestrictMessageBox.IsSkipDialogAsk = true;
                                }
                            }
                            finally
                            {
                                // Runs even if a connection throws, so the skip flag and
                                // collection events never stay in their load-time state.
                                SolsaVel.Common.CustomUI.MyRestrictMessageBox.IsSkipDialogAsk = false;
                                DataExchangeManager_AS.RaiseCollectionChangedEvents = true;
                            }
                            // Iterates a copy because buses are removed from network.Buses inside
                            // the loop; with buses A and B and connections only on A, B is
                            // removed.
                            foreach (var busInfo in network.Buses.ToList())
                            {
                                if (!network.Connections.Any(x => x.BusId == busInfo.Id))
                                {
                                    network.Buses.Remove(busInfo);
                                }
                            }
                        }
                        //zh-TW: 讀取AsRtu 硬體設定
                        //en-US: Load AsRtu setting
                        foreach (var projectNodeInfoAsRtu in projectNetworkEtherNetIP.Nodes.OfType<ProjectNodeInfo_EIP_AsRtu>())
                        {
                            // AsRtu device ranges are loaded after connections, once the nodes
                            // they belong to exist in the network.
                            network.LoadAsRtuDeviceRangeFromProjectNode(projectNodeInfoAsRtu);
                        }
                        //zh-TW: 讀取AH 的Data Exchange Table
                        //en-US: Load AH data exchange table
                        foreach (var projectDataExchangeTable in projectMasterNode.ProjectNode.VirtualRackInfoList.FirstOrDefault().ModuleInfoList.FirstOrDefault(x => x.ProjectHardwareConfiguration.IsMainModule).ProjectEtherNetIp.ProjectEipDataExchangeTableList)
                        {
                            eipMasterDevice.DataExchangeBehavior.AddDataExchangeTable(projectDataExchangeTable.BusId, projectDataExchangeTable.PortId);
                            // This looks up the table just added by its PortId and BusId, so tables
                            // that share a port on different buses each get their own values.
                            var allModuleParameter = eipMasterDevice.DataExchangeBehavior.DataExchangeTableList.FirstOrDefault(x => x.PortId == projectDataExchangeTable.PortId && x.BusId == projectDataExchangeTable.BusId);
                            // The assumed scan time is restored once per table, before its data
                            // exchange entries are added.
                            allModuleParameter.AssumeScanTime = projectDataExchangeTable.AssumeScanTime;
                            foreach (var dataExchangeInfo in projectDataExchangeTable.DataExchangeInfoList)
                            {
                                // Each entry gets a copy of the master's building block with only
                                // PortId overridden, so every entry targets the port of the table
                                // it belongs to.
                                var buildingBlock = new BuildingBlock(projectBuildBlock) { PortId = projectDataExchangeTable.PortId, };
                                var newId = network.AddDataExchangeInfo(projectDataExchangeTable.BusId, buildingBlock, dataExchangeInfo.BuildingBlock);
                                // The entry is located by the id AddDataExchangeInfo returned; if
                                // no entry with that id exists, the saved values for it are not
                                // applied.
                                var newEipDeviceParameter = allModuleParameter.DataExchangeInfoList.FirstOrDefault(x => x.Id == newId);
                                if (newEipDeviceParameter != null)
                                {
                                    newEipDeviceParameter.SetDataExchangeInfo(dataExchangeInfo, allModuleParameter.CheckEipTagNamelegal, network.GetTagList());
                                }
                            }
                        }
                        // The saved network id is applied last and overwrites the id the network
                        // had so far, including when an existing network was reused.
                        network.Id = projectNetwork.Id;
                        return network;
                    }
                default:
                    throw new NotImplementedException();
            }
        }
        public NetworkBase AddEcatNetwork(ProjectEcatNetwork projectEcatNetwork)
        {
            // The master module is found by the saved ModuleId across all modules the station
            // knows, including those inside its networks.
            var moduleBase = GetAllModuleBases().FirstOrDefault(x => x.Id == projectEcatNetwork.Master.ModuleId);
            var projectBuildBlock = GetBuildingBlockByModuleBase(moduleBase);
            // Goes through the interactive path, so an EtherCAT network already bound to that
            // module is reused instead of duplicated.
            var result = AddNetwork(projectBuildBlock, ProtocolType.EtherCAT) as EcatNetwork.Network;
            {
                // Saved EtherCAT contents are then applied to the network, passing false for the
                // method's flag.
                result.ImplementEcatProject(projectEcatNetwork, false);
            }
            return result;
        }
        public IEnumerable<Guid> GetAllNetworkId()
        {
            // Returns a materialized list, so later changes to Networks do not alter a result
            // already handed out.
            return Networks.Select(n => n.Id).ToList();
        }

        public BuildingBlock GetBuildingBlockByModuleBase(ModuleBase moduleBase)
        {
            // The master node is searched first; its result wins even if an RTU node holds an
            // equal module.
            var buildingBlock = MasterNode.GetBuildingBlockByModuleBase(moduleBase);
            if (buildingBlock != null)
            {
                return buildingBlock;
            }
            // Modules of RTU nodes inside EtherNet/IP networks are searched next.
            foreach (var network in Networks.OfType<EIPNetwork>())
            {
                foreach (var node in network.Nodes)
                {
                    // Each RTU node's shell is searched, AsRtu before AhRtu; EtherCAT networks are
                    // not searched, and null is returned when no node holds the module.
                    buildingBlock = (node as NodeInfo_EIP_AsRtu)?.NodeInfoShell.GetBuildingBlockByModuleBase(moduleBase)
                        ?? (node as NodeInfo_EIP_AhRtu)?.NodeInfoShell.GetBuildingBlockByModuleBase(moduleBase);
                    if (buildingBlock != null)
                    {
                        return buildingBlock;
                    }
                }
            }
            return null;
        }
        public List<ModuleBase> GetAllModuleBases()
        {
            var result = new List<ModuleBase>();
            // Order is master node modules, then EtherNet/IP modules, then EtherCAT modules;
            // networks of any other type contribute nothing.
            result.AddRange(MasterNode.GetAllModuleInfoList().Select(x => x.Modulebase));
            foreach (var network in Networks.OfType<EIPNetwork>())
            {
                result.AddRange(network.GetAllModuleBases());
            }
            foreach (var network in Networks.OfType<EcatNetwork.Network>())
            {
                result.AddRange(network.GetAllModuleBases());
            }
            return result;
        }

        public void Clear()
        {
            // Each network is cleared before the collection is emptied, so their contents are
            // released while they are still reachable.
            Networks.ForEach(x => x.Clear());
            Networks.Clear();
        }

        public (string stationDirectory, string deviceDirectory) GetStationDirectoryPath(bool useBufferedDir = false)
        {
            // The station id is always passed, so callers only choose whether the buffered
            // directory is wanted.
            return _GetStationDirectoryPath(Id, useBufferedDir);
        }

        public Guid GetNetworkIdByNodeId(Guid nodeId, ProtocolType protocolType)
        {
            // Both protocol and membership must match; with no match the default Guid is returned
            // instead of throwing.
            var network = Networks.FirstOrDefault(x => x.Protocol == protocolType && x.Nodes.Any(y => y.Id == nodeId));
            if (network == null) return default;
            return network.Id;
        }

        private IEtherCATCommunication GetEtherCATCommunication(BuildingBlock buildingBlock, EcatNetwork.Network network)
        {
            // The operator comes from the building block's node; its connector setting is shared
            // with the communication object that is created.
            var nodeOperator = GetNodeOperator(buildingBlock.NodeId);
            switch (this)
            {
                case Station_AH _:
                    {
                        // AH stations always use EMC communication; the local function turns the
                        // operator's bool/out lookup into a MyResult with an empty failure
                        // message.
                        return EtherCATCommunicationFactory.GetEtherCATCommunication_EMC(nodeOperator.ConnectorSetting, GetModuleLocation, network);
                        MyResult<(int rackId, int moduleId)> GetModuleLocation(ModuleBase moduleBase)
                        {
                            if (!nodeOperator.GetModuleLocation(moduleBase, out var rackId, out var moduleId))
                            {
                                return MyResult<(int rackId, int moduleId)>.Failure(string.Empty);
                            }
                            return MyResult<(int rackId, int moduleId)>.OK((rackId, moduleId));
                        }
                    }
                case Station_AS _:
                    // AS stations branch on the network type: an AS-FECAT network gets its
                    // dedicated communication, any other network uses the AS-Plus variant with the
                    // same location helper.
                    switch (network)
                    {
                        case Network_ASFECAT networkAsFecat:
                            return EtherCATCommunicationFactory.GetEtherCATCommunication_ASFECAT(nodeOperator.ConnectorSetting, networkAsFecat);
                        default:
                            return EtherCATCommunicationFactory.GetEtherCATCommunication_ASPlus(nodeOperator.ConnectorSetting, GetModuleLocation, network);
                            MyResult<(int rackId, int moduleId)> GetModuleLocation(ModuleBase moduleBase)
                            {
                                if (!nodeOperator.GetModuleLocation(moduleBase, out var rackId, out var moduleId))
                                {
                                    return MyResult<(int rackId, int moduleId)>.Failure(string.Empty);
                                }
                                return MyResult<(int rackId, int moduleId)>.OK((rackId, moduleId));
                            }
                    }
                default:
                    // Station types other than AH and AS throw, so EtherCAT networks can only be
                    // added to those two.
                    throw new NotImplementedException();
            }
        }

        private EcatNetwork.Network GetEtherCATNetwork(ModuleBase moduleBase)
        {
            switch (this)
            {
                case Station_AH _:
                    // AH stations match any EtherCAT network whose master module is the given
                    // module.
                    return
                        Networks.OfType<EcatNetwork.Network>()
                            .FirstOrDefault(
                                x => x.MasterNode.ReferenceModule is ECATMasterModuleInfo ecatMasterModuleInfo
                                     && ecatMasterModuleInfo.ModuleBase == moduleBase);
                case Station_AS _:
                    // AS stations consider only Network_ASFECAT networks, so a base EtherCAT
                    // network on the same module is not found here.
                    return
                        Networks.OfType<Network_ASFECAT>()
                            .FirstOrDefault(
                                x => x.MasterNode.ReferenceModule is ECATMasterModuleInfo ecatMasterModuleInfo
                                     && ecatMasterModuleInfo.ModuleBase == moduleBase);
                default:
                    throw new NotImplementedException();
            }
        }
        private EcatNetwork.Network CreateEtherCATNetwork(ModuleBase moduleBase, Guid nextNetworkId)
        {
            var hardwarConfiguration = moduleBase.FieldBus.HardwareConfiguration;
            // The module's hardware type picks the network class: As300Series gets
            // Network_ASFECAT, AhXxEmc gets the base EtherCAT network, and anything else throws.
            switch (hardwarConfiguration)
            {
                case SolsaVel.Network.DeviceBase.As300Series _:
                    // Both branches wrap the module in a new ECATMasterModuleInfo, which is what
                    // GetEtherCATNetwork later compares against to find the network again.
                    return new Network_ASFECAT(new ECATMasterModuleInfo(moduleBase),
                        nextNetworkId,
                        MasterNodeId,
                        MessageBoxService,
                        GetStationDirectoryPath,
                        new IoMappingResetMessageBoxDefault());
                case SolsaVel.Network.DeviceBase.AhXxEmc _:
                    return new EcatNetwork.Network(new ECATMasterModuleInfo(moduleBase),
                        nextNetworkId,
                        MasterNodeId,
                        MessageBoxService,
                        GetStationDirectoryPath,
                        new IoMappingResetMessageBoxDefault());
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
