/*
 * Holds the EtherCAT network's shared state and the editing operations that change its topology.
 * The state includes the slave list, the hot-connect group masters without an upstream link, tag
 * info and cycle times. The operations clear the network, fill or clear IO-mapping symbols, set
 * station addresses, move a node to another port, check multi-slave insertion, and copy or paste
 * devices. Several operations take a forReal flag: false runs only the validation and returns OK,
 * true applies the change. A link is stored as a ConnectTo on both the upstream port and the
 * downstream node's port A, so both sides are always set or cleared together. Operations that
 * change symbols, addresses or connections end with OnECatTagChanged so listeners see updated tag
 * data.
 */
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Network.Structure;
using SolsaVel.Define.Enum;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using MoreLinq;
using PelreLin.DranoVel.Network.EtherCAT.Communication;
using PelreLin.DranoVel.Network.EtherCAT.OverwriteSettingFromXml;
using PelreLin.DranoVel.Network.EtherCAT.HotConnect;
using System.Collections.ObjectModel;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.Network.Structure.Node;
using SolsaVel.Common.Utility;
using static SolsaVel.Network.Structure.CopyCutSource;
using SolsaVel.Common.Interface.ProductList;
using SolsaVel.Network.DeviceBase;
using PelreLin.DranoVel.Network.EtherCAT.IoMapping;
using System.Security.Cryptography;
using Language = SolsaVel.Common.Communication.Language;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using SolsaVel.Common.Utility.Extension;
using Group = PelreLin.DranoVel.Network.EtherCAT.HotConnect.Group;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    public partial class Network : NetworkBase
    {
        /// <summary>
        /// Largest value that fits in an unsigned 16-bit number.
        /// </summary>
        protected const int MAX_DEVICES = 65535;
        /// <summary>
        /// Tag information keyed by an integer; Clear empties it together with the slave list.
        /// </summary>
        protected Dictionary<Int32, EcatTagInfo> _ecatTagInfosBySecName;
        private readonly ObservableCollectionExEx<NodeInfo_ECAT_DeviceBase> _slaves;
        /// <summary>
        /// Hot-connect group masters with nothing attached on port A. ReconnectNodeToAvailablePort
        /// removes a moved group master from this list and looks up group names here to decide how
        /// far a reattached branch is regrouped.
        /// </summary>
        private readonly List<NodeInfo_ECAT_DeviceBase> _nonFixedHotConnectMasters;
        private readonly CycleTime[] _cycleTimes;
        private bool disposedValue;
        protected bool _loadingProject;
        private const string ECAT_ZIP_PROJECT_NAME = "j.json";
        private const string ECAT_ZIP_METADATA_NAME = "m.json";
        public event Action<Guid> HotConnectStatusChanged;
        /// <summary>
        /// Raised by ReconnectNodeToAvailablePort with the moved node's id followed by the id of
        /// its new upstream node.
        /// </summary>
        public event Action<Guid, Guid> NodeReconnectedEvent;
        public event EventHandler<IReadOnlyDictionary<int, EcatTagInfo>> EcatTagsChanged;
        public event EventHandler DevicesAddressingChanged;
        public event EventHandler ArAddressesChanged;

        /// <summary>
        /// No customised rule manager by default; derived networks override this to supply one.
        /// </summary>
        public virtual OverwriteSettingFromXml.ICustomizedEtherCATRuleManager OverwriteManager => null;

        public NodeInfo_ECAT_Master MasterNode { get; set; }

        public IEtherCATCommunication EtherCATCommunication { get; set; }

        /// <summary>
        /// Supplies the modules that may act as master; SetMasterModuleBase only accepts a module
        /// found in this sequence.
        /// </summary>
        public Func<IEnumerable<(int index, int port, ModuleBase module)>> GetMasterCandidates { get; set; }

        public override ProtocolType Protocol => ProtocolType.EtherCAT;

        public SolsaVel.Common.Utility.ObservableCollectionEx<NodeInfo_ECAT_DeviceBase> Slaves { get; }

        public ReadOnlyCollection<NodeInfo_ECAT_DeviceBase> NonFixedHotConnectMasters => _nonFixedHotConnectMasters.AsReadOnly();

        public virtual bool LayoutWithProtocolHeaders => false;

        public Action<StateType> StateChanged { get; set; }

        /// <summary>
        /// Starts as an empty list so readers get an empty collection, not null, before any data
        /// flow is computed.
        /// </summary>
        internal IReadOnlyCollection<DeviceAddressingInfo> CurrentDataFlow { get; private set; } = new List<DeviceAddressingInfo>();

        /// <summary>
        /// Starts empty for the same reason as CurrentDataFlow.
        /// </summary>
        internal IReadOnlyCollection<PdoEntryVariableInfo> CurrentPdoEntryVariableInfos { get; private set; } = new List<PdoEntryVariableInfo>();

        public ReadOnlyCollection<UInt32> CycleTimes { get; protected set; }

        /// <summary>
        /// Virtual so derived networks can use their own IO-mapping offset.
        /// </summary>
        protected virtual int FirmwareIomappingOffset => 33000;

        protected virtual long FirmwareIomappingMax => -1L;

        protected IIoMappingResetMessageBox IoMappingResetMessageBox => _ioMappingResetMessageBox;

        private IIoMappingResetMessageBox _ioMappingResetMessageBox;

        /// <summary>
        /// Wraps the product list from DiaReader in a successful result; virtual so a derived
        /// network can return its own list or a failure.
        /// </summary>
        public virtual MyResult<IEnumerable<IEsiNetworkViewProductInfo>> GetEsiNetworkViewProductList()
        {
            return MyResult<IEnumerable<IEsiNetworkViewProductInfo>>.OK(DiaReader.GetEsiNetworkViewProductList());
        }

        /// <summary>
        /// Fails when no candidate provider is set or the module is not among the candidates;
        /// otherwise the master node's reference module is switched and marked as present.
        /// </summary>
        public bool SetMasterModuleBase(ModuleBase moduleBase)
        {
            if (GetMasterCandidates is null) return false;
            if (GetMasterCandidates().Any(x => x.module == moduleBase))
            {
                MasterNode.ReferenceModule.SetMasterModule(moduleBase);
                MasterNode.IsMasterModuleExists = true;
                return true;
            }
            else
            {
                return false;
            }
        }

        #region Connect Flow

        /// <summary>
        /// Resets the topology to a bare master: detaches port B of the master, empties the
        /// hot-connect master list, removes every slave, unhooks its IO-mapping handlers and breaks
        /// its port links, then clears the tag table.
        /// </summary>
        public override void Clear()
        {
            MasterNode.PortB.ConnectTo = null;

            this._nonFixedHotConnectMasters.Clear();
            // A snapshot is taken because RemoveRange changes Slaves; the later loops still need
            // the removed devices.
            var slaves = new List<NodeInfo_ECAT_DeviceBase>(this.Slaves);

            this.Slaves.RemoveRange(slaves);

            foreach (var slave in slaves)
            {
                // Unsubscribing stops removed devices' mapping changes from calling back into this
                // network.
                slave.IoMapping.IoMappings.CollectionChanged -= IoMappings_CollectionChanged;
                slave.IoMapping.EveryIoMappingInfoPropertyChanged -= IoMapping_EveryIoMappingInfoPropertyChanged;
            }

            // Breaks the links held by the removed slaves' own ports, so none of them still points
            // at another removed node.
            foreach (var port in slaves.SelectMany(
                                device => device.Ports.Where(
                                    port => port.IsAvailable && port.ConnectTo != null)))
            {
                port.ConnectTo = null;
            }

            slaves.Clear();
            slaves = null;

            _ecatTagInfosBySecName.Clear();

            GC.Collect();
        }

        /// <summary>
        /// Blanks the symbol and comment of every IO mapping on every slave, skipping null devices
        /// or devices without a mapping, then raises one tag-changed notification for the whole
        /// batch.
        /// </summary>
        public void ClearAllTag()
        {
            foreach (NodeInfo_ECAT_DeviceBase device in Slaves as IEnumerable<NodeInfo_ECAT_DeviceBase>)
            {
                if (device != null)
                {
                    if (device?.IoMapping != null)
                    {
                        foreach (var mapping in device?.IoMapping?.IoMappings as IEnumerable<IoMappingInfo>)
                        {
                            mapping.Symbol = String.Empty;
                            mapping.Comment = String.Empty;
                        }
                    }
                }
            }
            OnECatTagChanged();
        }

        /// <summary>
        /// Gives every empty symbol on editable device mappings a generated name, leaving existing
        /// symbols untouched. For example, the name "Motor Speed [rpm]" becomes "_Motor Speed
        /// [rpm]", then "_Motor_Speed__rpm_", then "_Motor_Speed_rpm_" after collapsing double
        /// underscores, and "_Motor_Speed_rpm" after trimming.
        /// </summary>
        public virtual void AutoFillSymbol()
        {
            // One serial counter is shared across all devices in this run, so every appended
            // 5-digit suffix is unique within the call.
            int index = 0;

            // Walks all Nodes and keeps only NodeInfo_ECAT_Device entries, so the master and other
            // node types are skipped.
            foreach (IFieldBusNode node in Nodes as IEnumerable<IFieldBusNode>)
            {
                NodeInfo_ECAT_Device device = node as NodeInfo_ECAT_Device;

                if (device != null)
                {
                    if (device != null)
                    {
                        if (device?.IoMapping != null
                            && device.IoMapping.IsEditable)
                        {
                            foreach (var mapping in device?.IoMapping?.IoMappings as IEnumerable<IoMappingInfo>)
                            {
                                if (string.IsNullOrEmpty(mapping.Symbol))
                                {
                                    string oldSymbol = "_" + mapping.Name;
                                    string newSymbol = Regex.Replace(oldSymbol, @"[^A-Za-z0-9]", "_", RegexOptions.IgnoreCase);

                                    while (newSymbol.Contains("__"))
                                    {
                                        newSymbol = newSymbol.Replace("__", "_");
                                    }

                                    while ((newSymbol.Length > 1) && (newSymbol.Right(1).Equals("_")))
                                    {
                                        newSymbol = newSymbol.Substring(0, newSymbol.Length - 1);
                                    }

                                    int maxLength = 40;// PLCEditor限制的長度
                                    int serialLength = 5;

                                    // A long symbol keeps its first 35 characters and gets a
                                    // 5-digit suffix, giving exactly 40 characters. For example,
                                    // with index 0 the suffix is "00000".
                                    if (newSymbol.Length > maxLength)
                                    {
                                        newSymbol = newSymbol.Substring(0, maxLength - serialLength) + index.ToString().PadLeft(serialLength, '0');
                                        ++index;
                                        newSymbol = newSymbol.TrimEnd('_');
                                    }

                                    // Checks against every symbol on the same device, including
                                    // ones generated earlier in this loop. Each retry cuts back to
                                    // at most 35 characters, which drops the previous suffix, and
                                    // appends the next serial.
                                    while (device.IoMapping.IoMappings.Any(x => x.Symbol == newSymbol))
                                    {
                                        newSymbol = newSymbol.Substring(0, Math.Min(newSymbol.Length, maxLength - serialLength)) + index.ToString().PadLeft(serialLength, '0');
                                        ++index;
                                        newSymbol = newSymbol.TrimEnd('_');
                                    }

                                    // When the device has a legality callback, it is awaited
                                    // synchronously through Result. New suffixes are tried until
                                    // the callback accepts one.
                                    if (device.CheckSymbolLegal != null)
                                    {
                                        while (!device.CheckSymbolLegal(mapping.Id, newSymbol).Result)
                                        {
                                            newSymbol = newSymbol.Substring(0, Math.Min(newSymbol.Length, maxLength - serialLength)) + index.ToString().PadLeft(serialLength, '0');
                                            ++index;
                                            newSymbol = newSymbol.TrimEnd('_');
                                        }
                                    }

                                    mapping.Symbol = newSymbol;
                                }
                            }
                        }
                    }
                }
            }
            OnECatTagChanged();
        }

        /// <summary>
        /// Fails if no slave has this id or another slave already uses the address. Reassigning the
        /// slave's own current address is allowed.
        /// </summary>
        public virtual MyResult SetDeviceStationAddress(Guid nodeId, uint stationAddress)
        {
            var slave = this.Slaves.FirstOrDefault(x => x.Id == nodeId);
            if (slave == null)
            {
                return MyResult.Failure(Message.CannotFindSlave);
            }
            if (this.Slaves.Any(x => x.Information.StationAddress == stationAddress && x.Id != nodeId))
            {
                return MyResult.Failure(Language.StationConflict);
            }
            slave.Information.StationAddress = stationAddress;

            OnECatTagChanged();

            return MyResult.OK();
        }

        /// <summary>
        /// Moves a non-master, non-sub-device node so that its port A is attached to the given port
        /// of another device or the master. With forReal false it returns after validation; with
        /// forReal true it detaches the old upstream link, links both sides, raises
        /// NodeReconnectedEvent and regroups the downstream chain.
        /// </summary>
        public MyResult ReconnectNodeToAvailablePort(Guid moveNodeId, Guid attachToNodeId, Port attachToPortType, bool forReal)
        {
            if (moveNodeId == this.MasterNode.Id)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCannotMoveMaster);
            }
            var movingNode = base.Nodes.FirstOrDefault(x => x.Id == moveNodeId) as NodeInfo_ECAT_DeviceBase;
            if (movingNode == null)
            {
                return MyResult.Failure(String.Format(Message_EtherCAT.ErrorCannotFindNode, moveNodeId));
            }
            if (movingNode is NodeInfo_ECAT_SubDevice)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCannotCopySubDevice);
            }
            var attachToNode = base.Nodes.FirstOrDefault(x => x.Id == attachToNodeId) as NodeInfo_ECAT_Base;
            if (attachToNode == null)
            {
                return MyResult.Failure(String.Format(Message_EtherCAT.ErrorCannotFindNode, attachToNodeId));
            }
            if (!(attachToNode is NodeInfo_ECAT_DeviceBase)
                && attachToNode.Id != this.MasterNode.Id)
            {
                return MyResult.Failure(String.Format(Message_EtherCAT.ErrorCannotFindNode, attachToNodeId));
            }
            var thisPortA = movingNode.Ports.FirstOrDefault(x => x.Port == Port.A);
            var currentChoosingPort = attachToNode.Ports.FirstOrDefault(x => x.Port == attachToPortType);
            if (currentChoosingPort.ConnectTo != null)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCannotConnectPortHaveConnectedDevice);
            }
            else if (currentChoosingPort.ConnectTo != null)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorPortAlreadyConnectedToDevice);
            }
            else if (!thisPortA.PhysicsType.HasFlag(currentChoosingPort.PhysicsType))
            {
                return MyResult.Failure(Message_EtherCAT.ErrorPhysicsDifferent);
            }
            // The target must not be the moving node itself or one of its downstream devices.
            if (attachToNode.Id == movingNode.Id
                || movingNode.Ports.Where(p => p.Port != Port.A && p.ConnectTo != null)
                    .SelectMany(p => this.GetAllSlaveConnectedToSpecificPort(p))
                    .Any(x => x.Id == attachToNode.Id))
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCannotConnectPortHaveConnectedDevice);
            }
            // Dry run: every check has passed and nothing has been changed.
            if (!forReal)
            {
                return MyResult.OK();
            }
            //deprecate prev connection
            var previousAttachToMeNode = movingNode.PortA.ConnectTo;
            if (previousAttachToMeNode == null)
            {
                //Has no previous node, suppose it is a group
                if (!movingNode.Group.IsGroupMaster)
                {
                    return MyResult.Failure(Language.InternalError);
                }
                // A node without an upstream link is accepted only as a hot-connect group master,
                // and it stops being a non-fixed master once it is attached.
                RemoveNodeFromNonFixMasterList(movingNode);
            }
            else
            {
                // Finds the upstream port whose link points at the moving node so the reverse link
                // can be cleared as well.
                var attachToMeNodeCurrentlyConnectPort = previousAttachToMeNode.Node.Ports.FirstOrDefault(x => x.ConnectTo?.Node == (object)movingNode);
                if (attachToMeNodeCurrentlyConnectPort == null)
                {
                    return MyResult.Failure(Language.InternalError);
                }
                attachToMeNodeCurrentlyConnectPort.ConnectTo = null;
            }
            //connect
            currentChoosingPort.ConnectTo = new ConnectTo(movingNode, Port.A);
            movingNode.PortA.ConnectTo = new ConnectTo(attachToNode, attachToPortType);
            this.NodeReconnectedEvent?.Invoke(movingNode.Id, attachToNode.Id);
            var attachToGroupNode = attachToNode as NodeInfo_ECAT_DeviceBase;
            if (attachToGroupNode != null && attachToGroupNode.Group != null)
            {
                //check if there exists a group master with the same group name
                if (_nonFixedHotConnectMasters.Any(x => x.Group.GroupName == attachToGroupNode.Group.GroupName))
                {
                    //if exists, set this node with the found group
                    this.GetAllSlaveConnectedToSpecificPort(currentChoosingPort)
                        .ForEach(x => x.Group = Group.GetGroupMember(attachToGroupNode.Group.GroupName));
                }
                else
                {
                    //otherwise, set this node with the nearest group master
                    this.GetAllSlaveConnectedToSpecificPortUntilGroupMaster(currentChoosingPort)
                        .ForEach(x => x.Group = Group.GetGroupMember(attachToGroupNode.Group.GroupName));
                }
            }
            else
            {
                //if this node is an upward device, set this node to null until we meets the export
                this.GetAllSlaveConnectedToSpecificPortUntilGroupMaster(currentChoosingPort)
                        .ForEach(x => x.Group = null);
            }
            OnECatTagChanged();
            return MyResult.OK();
        }

        /// <summary>
        /// Validation only. A device with sub-devices is rejected, the previous node and port must
        /// exist, and exactly two of the new device's ports must equal the previous port's physics
        /// type. For example, with an MII port, [MII, MII, EBUS] passes, while [MII, EBUS] fails
        /// because it has only one match.
        /// </summary>
        public MyResult CanInsertAfterMultipleSlaves(Guid previousNodeId, Port previousPortType, bool isNewDeviceHasSubDevice, PhysicsType[] newDevicePhysicsPortArray)
        {
            if (isNewDeviceHasSubDevice)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorJunctionDeviceNotSupportMutipleJoin);
            }
            var previousNode = base.Nodes.OfType<NodeInfo_ECAT_Base>().FirstOrDefault(x => x.Id == previousNodeId);
            if (previousNode == null)
            {
                return MyResult.Failure(string.Format(Message_EtherCAT.ErrorCannotFindNodeByNodeId, previousNodeId));
            }
            var previousNodePort = previousNode.Ports.FirstOrDefault(x => x.Port == previousPortType);
            if (previousNodePort == null)
            {
                return MyResult.Failure(string.Format(Message_EtherCAT.ErrorCannotFindPortFromNode, previousPortType));
            }
            // Uses plain equality here, unlike the flag test in ReconnectNodeToAvailablePort.
            var matchPhysicsPorts = newDevicePhysicsPortArray.Where(x => x == previousNodePort.PhysicsType);
            if (!matchPhysicsPorts.Any())
            {
                return MyResult.Failure(String.Format(Message_EtherCAT.ErrorFindPhysicsInNewDevice, previousNodePort.PhysicsType));
            }
            else if (matchPhysicsPorts.Count() != 2)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorPhysicsCountShouldBeTwo);
            }
            else
            {
                return MyResult.OK();
            }
        }

        /// <summary>
        /// Puts a device on the copy source after rejecting masters and sub-devices. A dry run
        /// stops after those checks.
        /// </summary>
        public MyResult CopyNode(Guid nodeId, bool forReal)
        {
            var baseNode = base.Nodes.FirstOrDefault(x => x.Id == nodeId);
            if (baseNode == null)
            {
                return MyResult.Failure(String.Format(Message_EtherCAT.ErrorCannotFindNode, nodeId));
            }
            if (baseNode is NodeInfo_ECAT_Master)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCannotCopyMasterDevice);
            }
            if (baseNode is NodeInfo_ECAT_SubDevice)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCannotCopySubDevice);
            }
            if (!forReal)
            {
                return MyResult.OK();
            }
            // If the current source is a cut from this network, the original node and its
            // sub-devices return to Normal status, because the new copy replaces that cut.
            if (base.CopyCutSourceElement.DataSourceFrom == SourceFrom.Network
                && base.CopyCutSourceElement.IsCut)
            {
                var originNode = base.Nodes.FirstOrDefault(x => x.Id == base.CopyCutSourceElement.Element.NodeId);
                if (originNode != null)
                {
                    (originNode as NodeInfo_ECAT_Device).NodeStatus = SolsaVel.Define.Enum.NodeEditStatus.Normal;
                    (originNode as NodeInfo_ECAT_Device).SubDevices.ForEach(x => x.NodeStatus = SolsaVel.Define.Enum.NodeEditStatus.Normal);
                }
            }
            // Only the node id is recorded; the device itself is cloned later, when PasteCopyNode
            // runs.
            var newElement = new BuildingBlock
            {
                NodeId = nodeId,
            };
            this.SetCopyNode(false, newElement);
            return MyResult.OK();
        }

        /// <summary>
        /// Returns the port A physics type of the copied or cut node. It falls back to MII when
        /// there is no source element, when the source is the master, or when the node is no longer
        /// in the network.
        /// </summary>
        public PhysicsType GetCopyCutPhysicsTypePortA()
        {
            if (base.CopyCutSourceElement.Element == null)
            {
                return PhysicsType.MII;
            }
            var oldNodeInfo = base.Nodes.FirstOrDefault(x => x.Id == base.CopyCutSourceElement.Element.NodeId);
            if (oldNodeInfo is NodeInfo_ECAT_Master)
            {
                return PhysicsType.MII;
            }
            else if (oldNodeInfo != null)
            {
                return (oldNodeInfo as NodeInfo_ECAT_Device).PortA.PhysicsType;
            }
            return PhysicsType.MII;
        }

        /// <summary>
        /// Clones the source slave and inserts the clone after the destination node's given port,
        /// returning the id produced by InsertSlave.
        /// </summary>
        public MyResult<Guid> PasteCopyNode(Guid dstNodeId, Port dstPortType, bool forReal)
        {
            var _cutDevice = this.Slaves.FirstOrDefault(x => x.Id == this.CopyCutSourceElement.Element.NodeId);
            if (_cutDevice == null)
            {
                // The source must still be among Slaves; this failure carries an empty message.
                return MyResult<Guid>.Failure(string.Empty);
            }
            var previousNode = base.Nodes.FirstOrDefault(x => x.Id == dstNodeId);
            if (previousNode == null)
            {
                return MyResult<Guid>.Failure(Message_EtherCAT.ErrorTargetNodeNotExist);
            }
            NodeInfo_ECAT_Device _newDevice = (_cutDevice as NodeInfo_ECAT_Device).Clone() as NodeInfo_ECAT_Device;

            // The compatibility check only blocks a real paste. A dry run reports OK with
            // Guid.Empty even when the check fails.
            var checkResult = CopyCutDeviceCheck(_cutDevice, _newDevice);
            if (!checkResult.Result)
            {
                if (!forReal)
                {
                    return MyResult<Guid>.OK(Guid.Empty);
                }
                else
                {
                    return MyResult<Guid>.Failure(checkResult.ErrorMessage);
                }
            }

            if (!forReal)
            {
                return MyResult<Guid>.OK(Guid.Empty);
            }
            // The clone, not the source device, is inserted, so the source stays where it is.
            return this.InsertSlave(_newDevice, previousNode as NodeInfo_ECAT_Base, dstPortType);
        }

        #endregion
    }
}
