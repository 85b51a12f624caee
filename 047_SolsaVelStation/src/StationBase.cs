/*
 * Represents one station: a master node plus the EtherNet/IP and EtherCAT networks attached to it.
 * It builds node operators on demand from a node id, and creates networks either from a controller
 * building block or from saved project data. Each constructor creates the master node through the
 * abstract CreateMasterNodeInfo. The same master node is then handed to every network created
 * here. Network creation and the EtherCAT lookup helpers branch on the concrete station subtype
 * (Station_AH or Station_AS) or on the module's hardware configuration, and throw
 * NotImplementedException for any other type.
 */
using SolsaVel.Common.Utility;
using SolsaVel.Network;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Interface;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Station.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Network.EtherCAT;
using SolsaVel.Network.EtherCAT.Communication;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.Common.Interface.EIP;
using SolsaVel.Network.Operator;
using SolsaVel.IProjectTreeManager;
using SolsaVel.Common.Interface;
using SolsaVel.Common.CustomUI;
using SolsaVel.Network.Structure.Node;
using SolsaVel.Common.Utility.Extension;
using MoreLinq;
using SolsaVel.Define.Enum;

namespace SolsaVel.Station
{
    public abstract class StationBase : IStationNotify, INetworkStation, IStationUnique
    {
        #region Properties

        /// <summary>
        /// Takes the station id and a flag choosing the buffered directory, and returns both paths;
        /// GetStationDirectoryPath binds it to this station's Id so that networks receive a
        /// one-argument callback.
        /// </summary>
        protected readonly Func<Guid, bool, (string dir, string dirBuffered)> _GetStationDirectoryPath;
        /// <summary>
        /// Starts as an empty map in the two parameterized constructors; the parameterless
        /// constructor leaves it null.
        /// </summary>
        private readonly Dictionary<ProtocolType, ReferenceInt> _protocolUiDisplayIdMap;

        #endregion

        /// <summary>
        /// Called from every constructor, so an override runs before the derived class's own
        /// constructor body and cannot rely on fields that body sets. The constructors always pass
        /// true for isMasterNode and default for hostDevice.
        /// </summary>
        protected abstract NodeInfoBase CreateMasterNodeInfo(int deviceId, Guid newNodeId, IMessageBoxService messageBoxService, bool isMasterNode, RoughProductSeries hostDevice);

        #region construct

        public StationBase(Guid stationId
            , int masterDeviceId
            , IMessageBoxService messageBoxService
            , Func<Guid, bool, (string dir, string dirBuffered)> getStationDirectoryPath
            , Guid masterNodeIdFromFile)
        {
            // An empty Guid, as when the id is absent from a file, is replaced with a fresh one,
            // so Id is never Guid.Empty after construction.
            Id = stationId == default ? Guid.NewGuid() : stationId;
            StationUiId = null;
            _protocolUiDisplayIdMap = new Dictionary<ProtocolType, ReferenceInt>();
            MessageBoxService = messageBoxService;
            _GetStationDirectoryPath = getStationDirectoryPath;

            // Keeps the saved master node id when loading, so that nodes, connections and
            // GetNodeOperator lookups that refer to it still match.
            Guid newNodeId = masterNodeIdFromFile == default ? Guid.NewGuid() : masterNodeIdFromFile;
            MasterNode = CreateMasterNodeInfo(masterDeviceId, newNodeId, MessageBoxService, true, default);

            // The operator is not stored; it is built only to reset the master node's connector
            // setting to the default source once, at creation.
            NodeOperator nodeOperator = new NodeOperator(MasterNode, MessageBoxService);
            nodeOperator.ConnectorSetting.SetSourceToCommgrDefault();

            Networks = new ObservableCollectionEx<NetworkBase>();
            AddedNetworkNotify = new MyEventHandler<AddedNetworkEventArgs>();
            RemovedNetworkNotify = new MyEventHandler<RemovedNetworkEventArgs>();
        }
        /// <summary>
        /// Same sequence as the public constructor, except that the master node is created with
        /// device id -1 instead of a caller-supplied one.
        /// </summary>
        protected StationBase(Guid stationId
            , IMessageBoxService messageBoxService
            , Func<Guid, bool, (string dir, string dirBuffered)> getStationDirectoryPath
            , Guid masterNodeIdFromFile)
        {
            Id = stationId == default ? Guid.NewGuid() : stationId;
            StationUiId = null;
            _protocolUiDisplayIdMap = new Dictionary<ProtocolType, ReferenceInt>();
            MessageBoxService = messageBoxService;
            _GetStationDirectoryPath = getStationDirectoryPath;

            Guid newNodeId = masterNodeIdFromFile == default ? Guid.NewGuid() : masterNodeIdFromFile;
            MasterNode = CreateMasterNodeInfo(-1, newNodeId, MessageBoxService, true, default);

            NodeOperator nodeOperator = new NodeOperator(MasterNode, MessageBoxService);
            nodeOperator.ConnectorSetting.SetSourceToCommgrDefault();

            Networks = new ObservableCollectionEx<NetworkBase>();
            AddedNetworkNotify = new MyEventHandler<AddedNetworkEventArgs>();
            RemovedNetworkNotify = new MyEventHandler<RemovedNetworkEventArgs>();
        }

        /// <summary>
        /// Only Id, MasterNode and Networks are set here. MessageBoxService is still null when it
        /// is passed to CreateMasterNodeInfo, and the event handlers, the delegate and the
        /// display-id map stay null.
        /// </summary>
        protected StationBase()
        {
            Id = Guid.NewGuid();
            MasterNode = CreateMasterNodeInfo(-1, Guid.NewGuid(), MessageBoxService, true, default);
            Networks = new ObservableCollectionEx<NetworkBase>();
        }

        #endregion  
        
        #region Public Property
        /// <summary>
        /// Fired when a network is added
        /// </summary>
        public MyEventHandler<AddedNetworkEventArgs> AddedNetworkNotify { get; set; }
        /// <summary>
        /// Fired when a network is removed
        /// </summary>
        public MyEventHandler<RemovedNetworkEventArgs> RemovedNetworkNotify { get; set; }
        public HWPurchasingListManager HWPurchasingListManager { get; protected set; }
        public HWCommunicationManager HWCommunicationManager { get; protected set; }
        public HWTagManager HWTagManager { get; protected set; }
        /// <summary>
        /// The three project tree managers have internal setters, so only code in this assembly can
        /// assign them.
        /// </summary>
        public IProjectTreeManager.IProjectTreeManager HWProjectTreeManager { get; internal set; }
        public IProjectTreeManager.IProjectTreeManager EipProjectTreeManager { get; internal set; }
        public IProjectTreeManager.IProjectTreeManager EcatProjectTreeManager { get; internal set; }
        /// <summary>
        /// networks going to be managered info list
        /// </summary>
        public ObservableCollectionEx<NetworkBase> Networks { get; }
        /// <summary>
        /// station object unique id
        /// </summary>
        public Guid Id { get; set; }
        /// <summary>
        /// station UI id
        /// </summary>
        public ulong? StationUiId { get; set; }
        /// <summary>
        /// master node unique id
        /// </summary>
        public virtual Guid MasterNodeId { get => MasterNode.Id; }
        /// <summary>
        /// "station name + uiId"
        /// </summary>
        public string Name
        {
            get
            {
                // Reads the product name through the main module's hardware configuration. For
                // example, with StationUiId 3 and a product name P, the result is the localized
                // device label followed by "3 (P)"; a null StationUiId leaves an empty slot.
                string deviceName = this.MasterNode.GetMainModuleInfo().Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Name;
                return $"{Language.UserInterface.Device} {StationUiId} ({deviceName})";
            }
        }
        /// <summary>
        /// master node info
        /// </summary>
        public NodeInfoBase MasterNode { get; }
        internal IMessageBoxService MessageBoxService { get; }
        #endregion

        #region Public Functions
        /// <summary>
        /// get my station's all nodes' operator
        /// </summary>
        /// <param name="nodeId"></param>
        public NodeOperator GetNodeOperator(Guid? nodeId)
        {
            // A null id yields null rather than an operator.
            if (!nodeId.HasValue)
                return null;

            // The master node gets a plain NodeOperator built on MasterNode itself, not a subtype
            // operator.
            if (MasterNode.Id == nodeId)
                return new NodeOperator(MasterNode, MessageBoxService);

            foreach (var item in Networks)
            {
                // Only the first node with this id in each network is checked; networks are
                // searched in collection order.
                var tempNode = item.Nodes.FirstOrDefault(x => x.Id == nodeId);

                if (tempNode != null)
                {
                    // RTU nodes are wrapped through their NodeInfoShell. A matching node of any
                    // other type is skipped, and the search moves on to the next network.
                    if (tempNode is NodeInfo_EIP_AsRtu asRtu)
                        return new NodeOperatorAsRtu(asRtu.NodeInfoShell, MessageBoxService);

                    if (tempNode is NodeInfo_EIP_AhRtu ahRtu)
                        return new NodeOperator(ahRtu.NodeInfoShell, MessageBoxService);
                }
            }

            return null;
        }
        /// <summary>
        /// get my station's all AS-RTU nodes' operator
        /// </summary>
        /// <param name="nodeId"></param>
        public NodeOperatorAS GetNodeOperatorAS(Guid? nodeId)
        {
            if (!nodeId.HasValue)
                return null;

            // The "as" cast yields null if the master is not NodeInfo_AS, so a non-AS master still
            // produces an operator, wrapping null.
            if (this.MasterNode.Id == nodeId)
                return new NodeOperatorAS(MasterNode as NodeInfo_AS, MessageBoxService);

            foreach (var item in this.Networks)
            {
                // A node with this id that is not an AS-RTU becomes null here and is skipped, so
                // only AS-RTU nodes in networks can match.
                var tempNode = item.Nodes.FirstOrDefault(x => x.Id == nodeId) as NodeInfo_EIP_AsRtu;

                if (tempNode != null)
                    return new NodeOperatorAsRtu(tempNode.NodeInfoShell, MessageBoxService);
            }

            return null;
        }
        /// <summary>
        /// get my station's all AH-RTU nodes' operator
        /// </summary>
        /// <param name="nodeId"></param>
  
        public NodeOperatorAH GetNodeOperatorAH(Guid? nodeId)
        {
            if (!nodeId.HasValue)
                return null;

            // Unlike the AS variant, this uses a direct cast, which throws if the master node is
            // not NodeInfo_AH.
            if (this.MasterNode.Id == nodeId)
                return new NodeOperatorAH((NodeInfo_AH)MasterNode, MessageBoxService);
            
            foreach (var item in this.Networks)
            {
                // Only AH-RTU nodes match; the operator is built on the node's shell rather than
                // on the node itself.
                var tempNode = item.Nodes.FirstOrDefault(x => x.Id == nodeId) as NodeInfo_EIP_AhRtu;

                if (tempNode != null)
                    return new NodeOperatorAH(tempNode.NodeInfoShell, MessageBoxService);
            }

            return null;
        }
        /// <summary>
        /// get my station's all IFD-RTU nodes' operator
        /// </summary>
        /// <param name="nodeId"></param>
        public NodeOperatorIFD GetNodeOperatorIFD(Guid? nodeId)
        {
            if (!nodeId.HasValue)
                return null;

            // The master and any matching network node are cast directly to NodeInfo_IFD, so a
            // match of another type throws instead of returning null.
            if (this.MasterNode.Id == nodeId)
                return new NodeOperatorIFD((NodeInfo_IFD)MasterNode, MessageBoxService);

            foreach (var networkBase in this.Networks)
            {
                var tempNode = networkBase.Nodes.FirstOrDefault(x => x.Id == nodeId);

                if (tempNode != null)
                    return new NodeOperatorIFD((NodeInfo_IFD)tempNode, MessageBoxService);
            }

            return null;
        }
        /// <summary>
        /// get my station's all ASDA-QUAMEVIK nodes' operator
        /// </summary>
        /// <param name="nodeId"></param>
        public NodeOperatorQUAMEVIK GetNodeOperatorQUAMEVIK(Guid? nodeId)
        {
            if (!nodeId.HasValue)
                return null;

            if (this.MasterNode.Id == nodeId)
                return new NodeOperatorQUAMEVIK((NodeInfo_QUAMEVIK)MasterNode, MessageBoxService);

            foreach (var item in this.Networks)
            {
                var tempNode = item.Nodes.FirstOrDefault(x => x.Id == nodeId);

                // The first node with the given id in any network is cast directly to NodeInfo_QUAMEVIK
                // and throws if it is another node type.
                if (tempNode != null)
                    return new NodeOperatorQUAMEVIK((NodeInfo_QUAMEVIK)tempNode, MessageBoxService);
            }

            return null;
        }

        /// <summary>
        /// compile my station's hardware configuration
        /// </summary>
        public MyResult CompileHardwareConfiguration()
        {
            // Both compile calls cover the whole station through the master node alone; networks
            // are not visited here.
            return MasterNode.CompileHardwareConfiguration();
        }
        /// <summary>
        /// compile my station's data exchange table
        /// </summary>
        public MyResult CompileDataExchangeTable()
        {
            return MasterNode.CompileDataExchangeTable();
        }
        /// <summary>
        /// get my station's all nodes' id
        /// </summary>
        public List<Guid> GetAllNodeId()
        {
            // The master node's id is always first, followed by each network's node ids in network
            // order, so the list is never empty.
            List<Guid> idList = new List<Guid>() { MasterNode.Id };

            foreach (var networkInfo in Networks)
            {
                foreach (var node in networkInfo.Nodes)
                {
                    idList.Add(node.Id);
                }
            }

            return idList;
        }
        /// <summary>
        /// create a new network instance from controller tree
        /// </summary>
        /// <param name="buildingBlock"></param>
        /// <param name="type"></param>
        /// <exception cref="InvalidOperationException"></exception>
        /// <exception cref="NotImplementedException"></exception>
        public NetworkBase AddNetwork(BuildingBlock buildingBlock, ProtocolType type)
        {
            // A fresh id is drawn for every call, even when an existing network ends up being
            // returned and the id goes unused.
            Guid nextNetworkId = Guid.NewGuid();

            if (this.Networks.Any(n => n.Id == nextNetworkId))
            {
                throw new InvalidOperationException($"Network ID {nextNetworkId} already exists");
            }

            switch (type)
            {
                case ProtocolType.EtherNetIp:
                    {
                        // At most one EtherNet/IP network is kept per station: an existing one is
                        // returned as is, and the building block is not used on this path.
                        var network = this.Networks.OfType<Network.EtherNetIP.Network>().FirstOrDefault();
                        if (network is null)
                        {
                            network = new Network.EtherNetIP.Network(
                                networkId: nextNetworkId
                                , masterNode: MasterNode
                                , messageBoxService: MessageBoxService
                                , GetStationDirectoryPath);

                            this.Networks.Add(network);
                        }
                        return network;
                    }
                case ProtocolType.EtherCAT:
                    {
                        // The building block identifies the module that acts as EtherCAT master;
                        // its node must resolve to an operator for this lookup to work.
                        var moduleBase = this.GetNodeOperator(buildingBlock.NodeId)
                            .GetModuleBase(buildingBlock.RackId, buildingBlock.ModuleId);
                        // One EtherCAT network is kept per master module, so asking again for the
                        // same module returns the existing network without any changes.
                        var network = this.GetEtherCATNetwork(moduleBase);

                        if (network is not null)
                            return network;

                        // else of if
                        network = this.CreateEtherCATNetwork(moduleBase, nextNetworkId);

                        // The communication object is chosen after creation because it depends on
                        // both the station type and the concrete network type.
                        network.EtherCATCommunication = this.GetEtherCATCommunication(buildingBlock, network);

                        // The delegate is evaluated each time it is invoked, so it reflects the
                        // networks that exist at that moment, not those present when the network
                        // was created.
                        network.GetMasterCandidates += () =>
                        {
                            var candidates = new List<(int nodeId, int rackId, ModuleBase moduleBase)>();
                            var allModules = this.MasterNode.GetAllModuleInfoList().Select(x => x.Modulebase);
                            var nodeOperator = this.GetNodeOperator(this.MasterNode.Id);
                            foreach (var item in allModules)
                            {
                                // Modules whose node and rack cannot be resolved are skipped.
                                if (nodeOperator.GetModuleLocation(item, out var nodeId, out var rackId))
                                {
                                    var supportBuilder = item.FieldBus.HardwareConfiguration as IExternalBuilderSupport;

                                    if (supportBuilder is not null)
                                    {
                                        // A module qualifies only if its hardware supports
                                        // external builders, one of them is the EtherCAT builder,
                                        // and it is not already the master module of an existing
                                        // EtherCAT network.
                                        var externalBuilderEnabled = supportBuilder.CurrentSupportBuilder.Any(x => x.ExternalBuilder == ExternalExecute.Soft.ECAT_BUILDER);
                                        var existedAsMaster = this.Networks.OfType<Network.EtherCAT.Network>().Any(x =>
                                        {
                                            var mainInfo = x.MasterNode.ReferenceModule as ECATMasterModuleInfo;
                                            return mainInfo is not null && mainInfo.ModuleBase == item;
                                        });

                                        if (externalBuilderEnabled && !existedAsMaster)
                                            candidates.Add((nodeId, rackId, item));
                                    }
                                }
                            }

                            return candidates;
                        };

                        // The new network is added only after its communication object and
                        // candidate delegate are in place, so collection listeners see a fully
                        // wired network.
                        this.Networks.Add(network);
                        
                        return network;
                    }
                default:
                    // Only EtherNet/IP and EtherCAT are handled; any other protocol throws.
                    throw new NotImplementedException();
            }
        }
        /// <summary>
        /// add an existing network instance
        /// </summary>
        /// <param name="network"></param>
        public void AddMockNetwork(NetworkBase network)
        {
            // Adds the given instance directly, bypassing the id, protocol and one-per-module
            // rules of AddNetwork.
            this.Networks.Add(network);
        }
        /// <summary>
        /// create a new network instance from project file
        /// </summary>
        /// <param name="projectNetwork"></param>
        /// <param name="projectObject"></param>
        /// <exception cref="System.NotImplementedException"></exception>
        public NetworkBase AddNetwork(ProjectNetworkBase projectNetwork, ProjectStructure projectObject)
        {
            if (projectNetwork is ProjectNetworkEtherNetIP projectNetwworkEtherNetIp)
            {
                // The EtherNet/IP network is always tied to the master node's main module, so the
                // network is obtained, or reused, through that module's building block.
                var moduleBase = this.MasterNode.GetMainModuleBase();
                var buildingBlock = this.GetBuildingBlockByModuleBase(moduleBase);
                var network = this.AddNetwork(buildingBlock, ProtocolType.EtherNetIp) as Network.EtherNetIP.Network;

                var projectMasterNode = projectNetwworkEtherNetIp.MasterNode;

                var projectEtherNetIp = projectMasterNode.ProjectNode.GetModuleProject().ProjectEtherNetIp;
                var eip = moduleBase.FieldBus.EtherNetIp;
                // The EDS version, user name, port addresses and device parameters are copied from
                // the project onto the live module before any nodes are added.
                eip.Version = projectEtherNetIp.EdsVersion;
                eip.UserDefineName = projectEtherNetIp.UserDefineName;

                // Each live port must have a project entry with the same Id; otherwise
                // FirstOrDefault yields null and reading IpAddress throws.
                eip.PortList.ForEach(x => x.IpAddress = projectEtherNetIp.ProjectPortEtherNetIpList.FirstOrDefault(y => y.Id == x.Id).IpAddress);
                network.MasterNode.NodeAnnotation = projectMasterNode.UserDefinedAnnotation;

                eip.DeviceParameterValue.ForEach(x =>
                {
                    // Parameters matched by number; live parameters that have no saved value keep
                    // their current value.
                    var paramValue = projectEtherNetIp.ProjectEipDeviceParameterList.FirstOrDefault(y => y.No == x.No);

                    if (paramValue is not null)
                        x.SetNewValue(paramValue.SetValue);
                });

                // Nodes are added before buses, and buses before connections, because each
                // connection refers to a bus and to nodes that must already exist.
                foreach (var projectNode in projectNetwworkEtherNetIp.Nodes.OfType<ProjectNodeInfo_EIP_Slave>())
                {
                    network.AddNode(projectNode, projectObject);
                }

                foreach (var projectBus in projectNetwork.Buses)
                {
                    network.AddBus(projectBus);
                }

                try
                {
                    // Collection-changed events are turned off while connections are loaded in
                    // bulk. After the first connection that fails to add (a default result), the
                    // dialog-skip flag is set, so later failures do not each prompt the user.
                    DataExchangeManager_AS.RaiseCollectionChangedEvents = false;
                    foreach (var projectConnection in projectNetwork.Connections)
                    {
                        if (network.AddConnection(projectConnection) == default)
                        {
                            if (!MyRestrictMessageBox.IsSkipDialogAsk)
                                MyRestrictMessageBox.IsSkipDialogAsk = true;
                        }
                    }
                }
                finally
                {
                    // The finally block restores both flags even if loading throws, so later
                    // interactive edits again show dialogs and raise events.
                    MyRestrictMessageBox.IsSkipDialogAsk = false;
                    DataExchangeManager_AS.RaiseCollectionChangedEvents = true;
                }

                // Iterates over a copy so that buses can be removed during the loop; a saved bus
                // that ends up with no connection is dropped.
                foreach (var busInfo in network.Buses.ToList())
                {
                    if (!network.Connections.Any(x => x.BusId == busInfo.Id))
                    {
                        network.Buses.Remove(busInfo);
                    }
                }

                // AS-RTU device ranges are loaded only after the nodes and connections they apply
                // to exist.
                foreach (var projectNode in projectNetwworkEtherNetIp.Nodes.OfType<ProjectNodeInfo_EIP_AsRtu>())
                {
                    network.LoadAsRtuDeviceRangeFromProjectNode(projectNode);
                }

                // Reads the saved tables from the first virtual rack's main module. Any missing
                // link gives null, and the following foreach then throws.
                var projectDataExchangeTableList = projectMasterNode
                    .ProjectNode.VirtualRackInfoList.FirstOrDefault()?
                    .ModuleInfoList.FirstOrDefault(x => x.ProjectHardwareConfiguration.IsMainModule)?.ProjectEtherNetIp.ProjectEipDataExchangeTableList;

                foreach (var projectDataExchangeTable in projectDataExchangeTableList)
                {
                    // A table is added for each project entry and then looked up by PortId and
                    // BusId, so entries that share a port on different buses each get their own.
                    eip.DataExchangeBehavior.AddDataExchangeTable(projectDataExchangeTable.BusId, projectDataExchangeTable.PortId);
                    
                    var dataExchangeTable = eip.DataExchangeBehavior.DataExchangeTableList
                        .FirstOrDefault(x => x.PortId == projectDataExchangeTable.PortId && x.BusId == projectDataExchangeTable.BusId);

                    dataExchangeTable.AssumeScanTime = projectDataExchangeTable.AssumeScanTime;

                    foreach (var projectDataExchangeInfo in projectDataExchangeTable.DataExchangeInfoList)
                    {
                        // Each entry copies the main module's building block and overrides only
                        // the port, so the data exchange info is tied to the table's port.
                        var eipBuildingBlock = new BuildingBlock(buildingBlock) 
                        { 
                            PortId = projectDataExchangeTable.PortId 
                        };
                        var dataExchangeInfoId = network.AddDataExchangeInfo(projectDataExchangeTable.BusId, eipBuildingBlock, projectDataExchangeInfo.BuildingBlock);

                        // The id returned by AddDataExchangeInfo is used to find the entry in the
                        // table; if no entry has that id, the saved settings are skipped for that
                        // entry.
                        var dataExchangeInfo = dataExchangeTable.DataExchangeInfoList.FirstOrDefault(x => x.Id == dataExchangeInfoId);
                        
                        if (dataExchangeInfo is not null)
                        {
                            dataExchangeInfo.SetDataExchangeInfo(
                                projectDataExchangeInfo, dataExchangeTable.CheckEipTagNamelegal, network.GetTagList());
                        }
                    }
                }

                // The saved network id replaces the freshly generated one only at the end, after
                // all loading steps, so that references in the project resolve to this network.
                network.Id = projectNetwork.Id;

                return network;
            }

            // Only EtherNet/IP project networks are supported here; EtherCAT goes through
            // AddEcatNetwork.
            throw new NotImplementedException();
        }
        /// <summary>
        /// create a new ecat network instance from project file
        /// </summary>
        /// <param name="projectEcatNetwork"></param>
        /// <exception cref="System.NotImplementedException"></exception>
        public NetworkBase AddEcatNetwork(ProjectEcatNetwork projectEcatNetwork)
        {
            // The saved master module is looked up by module id across the whole station,
            // including modules inside networks.
            var master = this.GetAllModuleBases().FirstOrDefault(x => x.Id == projectEcatNetwork.Master.ModuleId);
            var buildingBlock = this.GetBuildingBlockByModuleBase(master);
            // Goes through AddNetwork, so an existing EtherCAT network for this module is reused
            // and then filled from the project.
            var network = this.AddNetwork(buildingBlock, ProtocolType.EtherCAT) as Network.EtherCAT.Network;

            // implement network info structure
            network.ImplementEcatProject(projectEcatNetwork, false);

            return network;
        }
        /// <summary>
        /// get all networks' index number
        /// </summary>
        public IEnumerable<Guid> GetAllNetworkId()
        {
            // Returns a copied list, so later changes to Networks do not affect it.
            return this.Networks.Select(n => n.Id).ToList();
        }
        /// <summary>
        /// convert a module base to a building block
        /// </summary>
        /// <param name="moduleBase"></param>
        public BuildingBlock GetBuildingBlockByModuleBase(ModuleBase moduleBase)
        {
            // The master node's own modules are searched first, so they take precedence over RTU
            // modules with the same module base.
            var masterBlock = this.MasterNode.GetBuildingBlockByModuleBase(moduleBase);

            if (masterBlock != null)
                return masterBlock;

            // Modules of RTU nodes inside EtherNet/IP networks are searched next; if none
            // matches, null is returned.
            foreach (var network in this.Networks.OfType<Network.EtherNetIP.Network>())
            {
                foreach (var node in network.Nodes)
                {
                    var block = (node as NodeInfo_EIP_AsRtu)?.NodeInfoShell.GetBuildingBlockByModuleBase(moduleBase)
                        ?? (node as NodeInfo_EIP_AhRtu)?.NodeInfoShell.GetBuildingBlockByModuleBase(moduleBase);

                    if (block != null)
                        return block;
                }
            }

            return null;
        }
        /// <summary>
        /// get all module bases within the whole station
        /// </summary>
        public List<ModuleBase> GetAllModuleBases()
        {
            List<ModuleBase> moduleBaseList = new List<ModuleBase>();

            // The list is assembled in a fixed order: master modules first, then EtherNet/IP
            // network modules, then EtherCAT network modules.
            moduleBaseList.AddRange(MasterNode.GetAllModuleInfoList().Select(x => x.Modulebase));

            // get module bases from Ethernet/IP networks
            foreach (var ethernetIpNetwork in Networks.OfType<Network.EtherNetIP.Network>())
            {
                moduleBaseList.AddRange(ethernetIpNetwork.GetAllModuleBases());
            }

            // get module bases from EtherCAT networks
            foreach (var etherCATNetwork in Networks.OfType<Network.EtherCAT.Network>())
            {
                moduleBaseList.AddRange(etherCATNetwork.GetAllModuleBases());
            }

            return moduleBaseList;
        }

        /// <summary>
        /// clear network related events and connection behaviors
        /// </summary>
        public void Clear()
        {
            // Each network clears its own events and connections before the collection is emptied;
            // once emptied, those networks can no longer be reached through the station.
            this.Networks.ForEach(x => x.Clear());
            this.Networks.Clear();
        }

        public (string dir, string dirBuffered) GetStationDirectoryPath(bool useBufferedDir = false) 
            => _GetStationDirectoryPath(Id, useBufferedDir);

        public Guid GetNetworkIdByNodeId(Guid nodeId, ProtocolType protocolType)
        {
            // Both the protocol and membership must match; for example, a node that exists only in
            // an EtherNet/IP network gives no result when EtherCAT is asked for.
            var network = this.Networks
                .FirstOrDefault(x => x.Protocol == protocolType && x.Nodes.Any(y => y.Id == nodeId));

            if (network is null)
                return default;

            return network.Id;
        }

        #endregion

        private IEtherCATCommunication GetEtherCATCommunication(BuildingBlock buildingBlock, Network.EtherCAT.Network network)
        {
            var nodeOperator = this.GetNodeOperator(buildingBlock.NodeId);

            // Maps a module to its node and slot for the factories; a module that cannot be
            // located gives a failure result with an empty message.
            MyResult<(int nodeId, int slot)> sl(ModuleBase moduleBase)
            {
                if (!nodeOperator.GetModuleLocation(moduleBase, out var nodeId, out var slot)) { return MyResult<(int nodeId, int slot)>.Failure(string.Empty); }
                return MyResult<(int nodeId, int slot)>.OK((nodeId, slot));
            }


            // Branches on the concrete station type: AH stations use the EMC communication, and AS
            // stations use ASFECAT or ASPlus depending on the network type.
            switch (this)
            {
                case Station_AH _:
                    return EtherCATCommunicationFactory.GetEtherCATCommunication_EMC(
                        nodeOperator.ConnectorSetting,
                        sl,
                        network);
                case Station_AS _:
                    // An AS station's network is a Network_ASFECAT when the master module is
                    // AS300-series (see CreateEtherCATNetwork), and that path needs no slot
                    // lookup.
                    if (network is Network_ASFECAT asFecatNetwork)
                        return EtherCATCommunicationFactory.GetEtherCATCommunication_ASFECAT(
                            nodeOperator.ConnectorSetting,
                            asFecatNetwork);

                    return EtherCATCommunicationFactory.GetEtherCATCommunication_ASPlus(
                        nodeOperator.ConnectorSetting,
                        sl,
                        network);
                default:
                    throw new NotImplementedException();
            }

        }
        private Network.EtherCAT.Network GetEtherCATNetwork(ModuleBase moduleBase)
        {
            switch (this)
            {
                case Station_AH _:
                    return this.Networks.OfType<Network.EtherCAT.Network>()
                        .FirstOrDefault(x =>
                        {
                            var mainInfo = x.MasterNode.ReferenceModule as ECATMasterModuleInfo;
                            return mainInfo is not null && mainInfo.ModuleBase == moduleBase;
                        });
                case Station_AS _:
                    // AS stations search only Network_ASFECAT instances, so a plain EtherCAT
                    // network in an AS station never matches here.
                    return this.Networks.OfType<Network.EtherCAT.Network_ASFECAT>()
                        .FirstOrDefault(x =>
                        {
                            var mainInfo = x.MasterNode.ReferenceModule as ECATMasterModuleInfo;
                            return mainInfo is not null && mainInfo.ModuleBase == moduleBase;
                        });
                default:
                    throw new NotImplementedException();
            }
        }
        private Network.EtherCAT.Network CreateEtherCATNetwork(ModuleBase moduleBase, Guid nextNetworkId)
        {
            // The network type follows the module's hardware: AS300-series modules get
            // Network_ASFECAT, AH EMC modules get the base EtherCAT network, and any other
            // hardware throws.
            switch (moduleBase.FieldBus.HardwareConfiguration)
            {
                case As300Series _:
                    return new Network_ASFECAT(
                        new ECATMasterModuleInfo(moduleBase), nextNetworkId, MasterNodeId, MessageBoxService, GetStationDirectoryPath, false);
                case AhXxEmc _:
                    return new Network.EtherCAT.Network( 
                        new ECATMasterModuleInfo(moduleBase), nextNetworkId, MasterNodeId, MessageBoxService, GetStationDirectoryPath, false);
                default:
                    throw new NotImplementedException();
            }
        }

    }
}
