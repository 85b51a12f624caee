/*
 * Builds and edits the EtherCAT network tree of this partial Network class. A legacy project is
 * imported through a converter that pairs each legacy node and module id with a tree node id, and
 * every later import step finds its node through that pairing, so devices must be created first.
 * IO mappings are found by station address, so addresses are assigned before them. Other members
 * move a slave to a free port with checks and a dry-run mode, set station addresses, clear or
 * generate IO symbols and empty the network; edits that touch tags end with OnECatTagChanged.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.Common.Interface.ProductList;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.IO;
using SolsaVel.Communication.EtherCAT;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherCAT.HotConnect;
using SolsaVel.Network.EtherCAT.IoMapping;
using SolsaVel.Network.EtherCAT.OverwriteSettingFromXml;
using SolsaVel.Network.ProjectConverter.ECAT;
using SolsaVel.ProjectFile.V0008;
using MoreLinq.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.RegularExpressions;
using EtherCATCommunicationLanguage = SolsaVel.Common.Communication.Language;

namespace SolsaVel.Network.EtherCAT
{
    public partial class Network : SolsaVel.Network.Structure.NetworkBase
    {
        /// <summary>
        /// Load the legacy EACD project to tree.
        /// </summary>
        /// <param name="converter"></param>
        /// <returns></returns>
        public MyResult LoadEcatBuilderProject(EcatBuilderProjectConverter converter)
        {
            // Holds the master and every slave that was created; each later step looks nodes up
            // here, so a slave that was skipped is quietly ignored by them.
            var allNodes = new List<NodeInfo_ECAT_Base>();

            // master
            converter.SetNodeIdMappingTable(this.MasterNode.Id, 0, -1);
            // The master is registered in the converter's table under legacy node 0, module -1, so
            // links from legacy node 0 resolve to it.
            allNodes.Add(this.MasterNode);

            // slaves
            var slaveInfos = converter.GetSlavesNodeEsiInfoList();
            foreach (var (vendorId, productCode, revisionNo, nodeId, moduleId) in slaveInfos)
            {
                // The device identity is read from the node's INI data, not from the tuple's own
                // id fields.
                Ini iniData = converter.GetNodeIniData(nodeId, moduleId);
                var esiProductCode = (uint)iniData.ReadInteger("Device", "ProductCode", 0);
                var esiRevisionNumbere = (uint)iniData.ReadInteger("Device", "RevisionNo", 0);
                // A missing vendor id defaults to -1, which becomes 0xFFFFFFFF after the uint
                // cast; a missing product code or revision becomes 0.
                var esiVendorId = (uint)iniData.ReadInteger("Vendor", "Id", -1);
                MyResult<int> diaIdResult = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, new EsiDevice() { VendorId = esiVendorId, ProductCode = esiProductCode, RevisionNo = esiRevisionNumbere });

                // When the ESI lookup or CreateDevice fails, the slave gets no table entry and is
                // left out of allNodes.
                if (diaIdResult.Result)
                {
                    MyResult<NodeInfo_ECAT_Device> deviceResult = this.CreateDevice(diaIdResult.ReturnValue);
                    if (deviceResult.Result)
                    {
                        // This entry is what lets GetGuidNodeId and GetLegacyNodeId translate
                        // between this node's id and its legacy pair in the steps below.
                        converter.SetNodeIdMappingTable(deviceResult.ReturnValue.Id, nodeId, moduleId);
                        allNodes.Add(deviceResult.ReturnValue);
                    }
                }
            }

            // connection relationship
            var relationInfos = converter.GetNodeConnectionRelationShipList();
            foreach (var (previousNodeId, previousModuleId, currentNodeId, currentModuleId, port) in relationInfos)
            {
                // Either lookup gives null when its legacy pair belongs to a skipped slave.
                var currentDevice = allNodes.FirstOrDefault(x => x.Id == converter.GetGuidNodeId(currentNodeId, currentModuleId));
                var previousDevice = allNodes.FirstOrDefault(x => x.Id == converter.GetGuidNodeId(previousNodeId, previousModuleId));

                // connect Port: 0 => PortB not in file
                var currentPort = SolsaVel.ProjectFile.V0008.Port.B;
                // A legacy port number n above zero is cast to the Port value n - 1; for example 1
                // gives the member whose value is 0. Port 0 keeps Port.B.
                if (port > 0)
                {
                    currentPort = (SolsaVel.ProjectFile.V0008.Port)(port - 1);
                }


                // The result of InsertSlave is discarded, so a failed insert does not stop the
                // import.
                _ = this.InsertSlave(currentDevice as NodeInfo_ECAT_Device, previousDevice, currentPort);
            }

            // Master-level settings are copied from the converter and do not depend on the slave
            // list.
            this.MasterNode.SyncCycleTime = converter.GetMasterNodeCycleTime();
            this.MasterNode.IsDisableAllSlaves = converter.GetFlagIsDisableAllDeviceWhileDownloading();

            // node comment
            var nodeCommentInfos = converter.GetNodeCommentList();
            foreach (var (legacyNodeId, legacyModuleId, comment) in nodeCommentInfos)
            {
                // A comment on a skipped slave finds no node and is ignored.
                var commentNode = allNodes.FirstOrDefault(x => x.Id == converter.GetGuidNodeId(legacyNodeId, legacyModuleId));
                if (commentNode != null) commentNode.Comment = comment;
            }

            // statiom address
            var stationAddressInfos = converter.GetSlaveNodeStationAddressList();
            foreach (var (nodeId, moduleId, address) in stationAddressInfos)
            {
                // Only device nodes take an address; a pair that resolves to the master or to
                // nothing is skipped by the pattern match.
                if (allNodes.FirstOrDefault(x => x.Id == converter.GetGuidNodeId(nodeId, moduleId)) is NodeInfo_ECAT_DeviceBase addressDevice) addressDevice.Information.StationAddress = address;
            }

            // startup checking
            var startupCheckingInfos = converter.GetSlaveNodeStartupCheckingList();
            foreach (var (nodeId, moduleId, checkVendor, checkProductCode, checkRevisionMode) in startupCheckingInfos)
            {
                // Entries for missing nodes are skipped, as with comments and addresses.
                if (allNodes.FirstOrDefault(x => x.Id == converter.GetGuidNodeId(nodeId, moduleId)) is NodeInfo_ECAT_DeviceBase nodeDevice)
                {
                    nodeDevice.Options.StartupChecking_CheckProductCode = checkProductCode;
                    nodeDevice.Options.StartupChecking_CheckVendorId = checkVendor;
                    // The legacy revision mode is cast straight to the enum, so its integer must
                    // match a RevisionNumberCheckType value.
                    nodeDevice.Options.StartupChecking_CheckRevisionNumber = (SlaveOptions.RevisionNumberCheckType)checkRevisionMode;

                    // 目前規劃給用戶的版本都沒有此參數，所以不讀取
                    nodeDevice.Options.StartupChecking_CheckSerialNumber = false;
                }
            }

            // rtu module & op mode & pdo & initcmd & iomapping
            foreach (NodeInfo_ECAT_Base node in allNodes)
            {
                // The master is not a device node, so it gets no slots, op mode, PDO, init
                // commands or IO mapping.
                if (node is NodeInfo_ECAT_DeviceBase nodeECAT)
                {
                    (var nodeId, var moduleId) = converter.GetLegacyNodeId(node.Id);

                    // slot info
                    if (nodeECAT.HasSlotsInfo)
                    {
                        // Each legacy module is placed by its slot index and hardware id.
                        IEnumerable<(uint slotIndex, uint hardwareId)> modules = converter.GetRtuModuleList(nodeId, moduleId);
                        foreach ((uint slotIndex, uint hardwareId) in modules)
                        {
                            nodeECAT.AddModuleToSlot(slotIndex, hardwareId);
                        }
                    }

                    // op mode
                    var ini = converter.GetNodeIniData(nodeId, moduleId);
                    // The op mode is set only when the device supports distributed clocks, the INI
                    // exists and has OpMode/SelectDesc; an empty value is then also skipped.
                    if (nodeECAT.DistributedClock.IsSupportDistributedClock && ini != null && ini.HasKeyUnderSection("OpMode", "SelectDesc"))
                    {
                        var opModeSelect = ini.ReadString("OpMode", "SelectDesc", string.Empty);
                        if (opModeSelect != string.Empty)
                        {
                            nodeECAT.DistributedClock.SetOpMode(opModeSelect);
                        }
                    }

                    // PDO
                    this.LoadLegacyPdoMapping(nodeECAT, ini);

                    // Initial command
                    this.LoadLegacyInitCmd(nodeECAT, ini);

                    // iomapping
                    var ioMappingInfoResult = converter.GetIoMappingByStationAddress(nodeECAT.Information.StationAddress);
                    // The lookup uses the station address set earlier, so the address step has to
                    // run before this loop.
                    if (ioMappingInfoResult != null)
                    {
                        // Existing mappings are removed so the legacy list fully replaces them.
                        nodeECAT.IoMappingImpl.IoMappings.Clear();
                        // The first and fourth elements of each entry are ignored, and the last is
                        // a nested pair holding symbol and comment.
                        foreach (var (_, bitLength, dataType, _, startAddr, deviceAddr, deviceLength, (symbol, comment)) in ioMappingInfoResult)
                        {
                            var ioMappingTuple = (dataType, bitLength, symbol, comment, startAddr, deviceAddr, deviceLength);
                            // Entries with zero bit length or zero device address are dropped; for
                            // example bitLength 16 with deviceAddr 0 is never added.
                            if (ioMappingTuple.bitLength > 0 && ioMappingTuple.deviceAddr > 0)
                            {
                                IoMapping.IoMappingInfo newIoMappingInfo;
                                // Only editable mappings keep the legacy symbol; the others get an
                                // empty symbol but still keep the comment.
                                if (nodeECAT.IoMapping.IsEditable)
                                {
                                    newIoMappingInfo = new IoMapping.IoMappingInfo(Guid.NewGuid(), (uint)ioMappingTuple.startAddr, (uint)ioMappingTuple.deviceAddr, (uint)ioMappingTuple.deviceLength, nodeECAT.IoMappingImpl)
                                    {
                                        DataType = ioMappingTuple.dataType,
                                        BitLen = ioMappingTuple.bitLength,
                                        Symbol = ioMappingTuple.symbol,
                                        Comment = ioMappingTuple.comment
                                    };
                                }
                                else
                                {
                                    newIoMappingInfo = new IoMapping.IoMappingInfo(Guid.NewGuid(), (uint)ioMappingTuple.startAddr, (uint)ioMappingTuple.deviceAddr, (uint)ioMappingTuple.deviceLength, nodeECAT.IoMappingImpl)
                                    {
                                        DataType = ioMappingTuple.dataType,
                                        BitLen = ioMappingTuple.bitLength,
                                        Symbol = string.Empty,
                                        Comment = ioMappingTuple.comment,
                                    };
                                }

                                nodeECAT.IoMappingImpl.IoMappings.Add(newIoMappingInfo);
                            }
                        }

                        // Runs after all legacy entries have been added.
                        nodeECAT.IoMappingImpl.ResetToDefault();
                    }
                }
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Monitor hot connect status.
        /// </summary>
        public event Action<Guid> HotConnectStatusChanged;

        /// <summary>
        /// Monitor slave node re-connect.
        /// </summary>
        public event Action<Guid, Guid> NodeReconnectedEvent;

        /// <summary>
        /// Monitor all EtherCAT tag changed.
        /// </summary>
        public event EventHandler<IReadOnlyDictionary<int, EcatTagInfo>> EcatTagsChanged;

        /// <summary>
        /// Get the customized EtherCAT rule manager. Default is null, and has customized must override this property.
        /// </summary>
        public virtual ICustomizedEtherCATRuleManager OverwriteManager => null;

        /// <summary>
        /// Master node.
        /// </summary>
        public NodeInfo_ECAT_Master MasterNode { get; set; }

        /// <summary>
        /// EtherCAT communication.
        /// </summary>
        public Communication.IEtherCATCommunication EtherCATCommunication { get; set; }

        /// <summary>
        /// Get master candidates callback.
        /// </summary>
        public Func<IEnumerable<(int SlotId, int ModuleId, ModuleBase module)>> GetMasterCandidates { get; set; }

        /// <summary>
        /// Get supported cycle times.
        /// </summary>
        public ReadOnlyCollection<uint> CycleTimes { get; protected set; }

        /// <summary>
        /// Set protocol.
        /// </summary>
        public override ProtocolType Protocol => ProtocolType.EtherCAT;

        /// <summary>
        /// Get all mixed network view slaves (include master).
        /// </summary>
        public ObservableCollectionEx<NodeInfo_ECAT_DeviceBase> Slaves { get; }

        /// <summary>
        /// Get all non-fixed group members.
        /// </summary>
        public ReadOnlyCollection<NodeInfo_ECAT_DeviceBase> NonFixedHotConnectMasters => _nonFixedHotConnectMasters.AsReadOnly();

        /// <summary>
        /// PLC layout changed state callback.
        /// </summary>
        public Action<StateType> StateChanged { get; set; }

        /// <summary>
        /// Layout with protocol headers.
        /// </summary>
        /// <returns>true if layout with header.</returns>
        public virtual bool LayoutWithProtocolHeaders => false;

        /// <summary>
        /// If mulitple device "StationAddress" are changed, it need to disenable event. Ex: F0020, F0030.
        /// </summary>
        public bool AllowTriggerSlaveDetailedChanged => _allowTriggerSlaveDetailedChanged;

        /// <summary>
        /// Derived networks can override this 33000 offset.
        /// </summary>
        protected virtual int FirmwareIomappingOffset => 33000;

        /// <summary>
        /// Get ESI network view product list to add to network view tree.
        /// </summary>
        /// <returns>The esi network view product list.</returns>
        public virtual MyResult<IEnumerable<IEsiNetworkViewProductInfo>> GetEsiNetworkViewProductList() => MyResult<IEnumerable<IEsiNetworkViewProductInfo>>.OK(DiaReader.GetEsiNetworkViewProductList());

        /// <summary>
        /// Set the EtherCAT master module.
        /// </summary>
        /// <param name="moduleBase">module base.</param>
        /// <returns>true if success.</returns>
        public bool SetMasterModuleBase(ModuleBase moduleBase)
        {
            // Without the candidate callback, no module can be checked, so the call fails.
            if (this.GetMasterCandidates == null)
            {
                return false;
            }

            // The module must be one of the candidates by equality; any other module is rejected
            // and the master is left unchanged.
            if (!this.GetMasterCandidates().Any(x => x.module == moduleBase))
            {
                return false;
            }

            this.MasterNode.ReferenceModule.SetMasterModule(moduleBase);
            // Flags the master as having a module once the reference has been set.
            this.MasterNode.IsMasterModuleExists = true;
            return true;
        }

        public override void Clear()
        {
            // Cuts the link from the master to the first slave before the slave list is emptied.
            this.MasterNode.PortB.ConnectTo = null;
            this._nonFixedHotConnectMasters.Clear();

            // A copy is made so RemoveRange walks a separate list, not the collection it removes
            // from.
            List<NodeInfo_ECAT_DeviceBase> devices = new List<NodeInfo_ECAT_DeviceBase>(this.Slaves); //重新生成網路後，網路中仍然有東西 F0020220323C
            this.Slaves.RemoveRange(devices);
            devices.Clear();
            devices = null;

            // Tag data keyed by section name is dropped along with the nodes.
            this._ecatTagInfosBySecName.Clear();
            // Forces a full collection after the network is emptied.
            GC.Collect();
        }

        /// <summary>
        /// Blanks the symbol and comment of every IO mapping of every slave and raises a single
        /// tag-change notice at the end.
        /// </summary>
        public void ClearAllTag()
        {
            foreach (var nodeInfo in this.Slaves)
            {
                if (nodeInfo != null)
                {
                    if (nodeInfo?.IoMapping != null)
                    {
                        foreach (var mapping in nodeInfo?.IoMapping?.IoMappings)
                        {
                            mapping.Symbol = string.Empty;
                            mapping.Comment = string.Empty;
                        }
                    }
                }
            }

            this.OnECatTagChanged();
        }

        /// <summary>
        /// For each editable device mapping with an empty symbol, builds one from the mapping name.
        /// One counter is shared by every device in the call, so numeric suffixes never repeat
        /// within a run. Mappings that already have a symbol are left as they are.
        /// </summary>
        public void AutoFillSymbol()
        {
            int index = 0;
            foreach (var node in this.Nodes)
            {
                if (node is NodeInfo_ECAT_Device devNode && devNode != null)
                {
                    if (devNode?.IoMapping != null && devNode.IoMapping.IsEditable)
                    {
                        foreach (var mapping in devNode?.IoMapping?.IoMappings)
                        {
                            string strSymbol;
                            if (string.IsNullOrEmpty(mapping.Symbol))
                            {
                                // Example: name "Status Word 1" gives "_Status Word 1", and the
                                // replace below turns it into "_Status_Word_1".
                                strSymbol = "_" + mapping.Name;
                                strSymbol = Regex.Replace(strSymbol, "[^A-Za-z0-9]", "_", RegexOptions.IgnoreCase);

                                // Collapses runs of underscores, so "_A__B" becomes "_A_B".
                                while (strSymbol.Contains("__"))
                                    strSymbol = strSymbol.Replace("__", "_");

                                // Trailing underscores are removed, but a lone "_" is kept because
                                // the length must stay above 1.
                                while (strSymbol.Length > 1 && strSymbol.Right(1).Equals("_"))
                                    strSymbol = strSymbol.Substring(0, strSymbol.Length - 1);

                                int nMaxLenth = 40;
                                int iIndexMaxLenth = 5;
                                // A symbol longer than 40 characters keeps its first 35 characters
                                // and gets a five-digit counter; with index 3 this gives the 35
                                // characters plus "00003", 40 in total.
                                if (strSymbol.Length > nMaxLenth)
                                {
                                    strSymbol = strSymbol.Substring(0, nMaxLenth - iIndexMaxLenth) + index.ToString().PadLeft(iIndexMaxLenth, '0');
                                    index++;
                                    strSymbol = strSymbol.TrimEnd('_');
                                }

                                // On a clash with a symbol already on this device, the symbol is
                                // cut to at most 35 characters and the next counter is appended;
                                // "_Status_Word_1" with index 0 becomes "_Status_Word_100000".
                                while (devNode.IoMapping.IoMappings.Any(x => x.Symbol == strSymbol))
                                {
                                    strSymbol = strSymbol.Substring(0, Math.Min(strSymbol.Length, nMaxLenth - iIndexMaxLenth)) + index.ToString().PadLeft(iIndexMaxLenth, '0');
                                    index++;
                                    strSymbol = strSymbol.TrimEnd('_');
                                }

                                // When the device has a legality callback, the symbol keeps
                                // getting the next counter until the callback's Result is true.
                                if (devNode.CheckSymbolLegal != null)
                                {
                                    while (!devNode.CheckSymbolLegal(mapping.Id, strSymbol).Result)
                                    {
                                        strSymbol = strSymbol.Substring(0, Math.Min(strSymbol.Length, nMaxLenth - iIndexMaxLenth)) + index.ToString().PadLeft(iIndexMaxLenth, '0');
                                        index++;
                                        strSymbol = strSymbol.TrimEnd('_');
                                    }
                                }

                                // Stored only now, so the clash check above never matches the
                                // mapping's own new symbol.
                                mapping.Symbol = strSymbol;
                            }
                        }
                    }
                }
            }

            // One notice is raised after all devices have been processed.
            this.OnECatTagChanged();
        }

        public virtual MyResult SetDeviceStationAddress(Guid nodeId, uint stationAddress)
        {
            // Only nodes in Slaves can be given an address.
            var baseDevice = this.Slaves.FirstOrDefault(x => x.Id == nodeId);
            if (baseDevice == null)
            {
                return MyResult.Failure(Message.CannotFindSlave);
            }
            // Another slave holding the same address causes failure; the node may keep its own
            // current address, because it is excluded by id.
            if (this.Slaves.Any(x => x.Information.StationAddress == stationAddress && x.Id != nodeId))
            {
                return MyResult.Failure(EtherCATCommunicationLanguage.StationConflict);
            }
            baseDevice.Information.StationAddress = stationAddress;
            // Called after the address is stored, since IO mappings are looked up by station
            // address.
            this.OnECatTagChanged();
            return MyResult.OK();
        }

        /// <summary>
        /// Moves a slave, together with everything connected behind it, onto a free port of another
        /// node. With forReal false the call only runs the checks and returns OK without changing
        /// anything.
        /// </summary>
        public MyResult ReconnectNodeToAvailablePort(Guid moveNodeId, Guid attachToNodeId, Port attachToPortType, bool forReal)
        {
            if (moveNodeId == this.MasterNode.Id)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCannotMoveMaster);
            }

            // find node
            var nodeToMove = this.Nodes.FirstOrDefault(x => x.Id == moveNodeId);
            // Only device nodes can be moved; an id that is missing or not a device fails.
            if (!(nodeToMove is NodeInfo_ECAT_DeviceBase movingNode))
            {
                return MyResult.Failure(string.Format(Message_EtherCAT.ErrorCannotFindNode, moveNodeId));
            }

            // Sub-devices cannot be moved on their own.
            if (movingNode is NodeInfo_ECAT_SubDevice)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCannotCopySubDevice);
            }

            var nodetoConnectToOne = this.Nodes.FirstOrDefault(x => x.Id == attachToNodeId);
            if (!(nodetoConnectToOne is NodeInfo_ECAT_Base node))
            {
                return MyResult.Failure(string.Format(Message_EtherCAT.ErrorCannotFindNode, attachToNodeId));
            }

            // The target must be a device or the master.
            if (!(node is NodeInfo_ECAT_DeviceBase) && node.Id != this.MasterNode.Id)
            {
                return MyResult.Failure(string.Format(Message_EtherCAT.ErrorCannotFindNode, attachToNodeId));
            }

            // validation
            var movingNodePortA = movingNode.Ports.FirstOrDefault(x => x.Port == Port.A);
            var attachToNodePort = node.Ports.FirstOrDefault(x => x.Port == attachToPortType);

            if (attachToNodePort.ConnectTo != null)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCannotConnectPortHaveConnectedDevice);
            }

            if (attachToNodePort.ConnectTo != null)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorPortAlreadyConnectedToDevice);
            }

            // Every physics flag of the target port must also be set on the moving node's port A.
            if (!movingNodePortA.PhysicsType.HasFlag(attachToNodePort.PhysicsType))
            {
                return MyResult.Failure(Message_EtherCAT.ErrorPhysicsDifferent);
            }

            // The target must not be the moving node itself or one of its downstream devices.
            if (node.Id == movingNode.Id
                || movingNode.Ports.Where(p => p.Port != Port.A && p.ConnectTo != null)
                    .SelectMany(p => this.GetAllSlaveConnectedToSpecificPort(p))
                    .Any(x => x.Id == node.Id))
            {
                return MyResult.Failure(Message_EtherCAT.ErrorCannotConnectPortHaveConnectedDevice);
            }

            // Dry run ends here, after all checks have passed.
            if (!forReal)
            {
                return MyResult.OK();
            }

            var connection = movingNode.PortA.ConnectTo;

            // A port A with no link is allowed only for a group master, which is then taken out of
            // the non-fixed hot connect master list.
            if (connection == null)
            {
                if (!movingNode.Group.IsGroupMaster)
                {
                    // this value should not be null.
                    return MyResult.Failure(EtherCATCommunicationLanguage.InternalError);
                }

                this.RemoveNodeFromNonFixMasterList(movingNode);
            }
            else
            {
                // Finds the upstream node's port that points back to the moving node, so that side
                // of the link can be cleared.
                var port = connection.Node.Ports.FirstOrDefault(x => x.ConnectTo?.Node == movingNode);

                if (port == null)
                {
                    return MyResult.Failure(EtherCATCommunicationLanguage.InternalError);
                }

                // The old upstream port is freed before the new links are made.
                port.ConnectTo = null;
            }

            // connect back attach target
            attachToNodePort.ConnectTo = new ConnectTo(movingNode, Port.A);

            // connect portA to moving node.
            movingNode.PortA.ConnectTo = new ConnectTo(node, attachToPortType);

            // notify event
            this.NodeReconnectedEvent?.Invoke(movingNode.Id, node.Id);

            // Null when the target is the master.
            var attachToGroupNode = node as NodeInfo_ECAT_DeviceBase;

            // Nodes downstream of the target port, which now include the moved node, take on the
            // target's group.
            if (attachToGroupNode != null && attachToGroupNode.Group != null)
            {
                // If the target's group has a master in the non-fixed list, every downstream node
                // joins it; otherwise the walk stops at the next group master, so a nested group
                // keeps its own members.
                if (this._nonFixedHotConnectMasters.Any(x => x.Group.GroupName == attachToGroupNode.Group.GroupName))
                {
                    this.GetAllSlaveConnectedToSpecificPort(attachToNodePort, 0).ForEach(x => x.Group = HotConnect.Group.GetGroupMember(attachToGroupNode.Group.GroupName));
                }
                else
                {
                    this.GetAllSlaveConnectedToSpecificPortUntilGroupMaster(attachToNodePort, 0).ForEach(x => x.Group = HotConnect.Group.GetGroupMember(attachToGroupNode.Group.GroupName));
                }
            }
            else
            {
                // Attaching to the master or to a node with no group clears the group of the moved
                // subtree, up to the next group master.
                this.GetAllSlaveConnectedToSpecificPortUntilGroupMaster(attachToNodePort, 0).ForEach(x => x.Group = null);
            }

            // Raised only after links and groups have been updated.
            this.OnECatTagChanged();

            return MyResult.OK();
        }

        /// <summary>
        /// Checks, without changing the tree, whether a new device can be inserted after the given
        /// port of the given node.
        /// </summary>
        public MyResult CanInsertAfterMultipleSlaves(
            Guid previousNodeId,
            Port previousPortType,
            bool isNewDeviceHasSubDevice,
            PhysicsType[] newDevicePhysicsPortArray)
        {
            // Devices with sub-devices are rejected before any lookup.
            if (isNewDeviceHasSubDevice)
            {
                // 中繼設備,不支援接到多個port
                return MyResult.Failure(Message_EtherCAT.ErrorJunctionDeviceNotSupportMutipleJoin);
            }

            var previousNode = this.Nodes.OfType<NodeInfo_ECAT_Base>().FirstOrDefault(x => x.Id == previousNodeId);
            if (previousNode == null)
            {
                return MyResult.Failure(string.Format(Message_EtherCAT.ErrorCannotFindNodeByNodeId, previousNodeId));
            }

            // 檢查前一個node對應port
            var previousNodePort = previousNode.Ports.FirstOrDefault(x => x.Port == previousPortType);
            if (previousNodePort == null)
            {
                return MyResult.Failure(string.Format(Message_EtherCAT.ErrorCannotFindPortFromNode, previousPortType));
            }

            // 設備準備插入的port類型必須匹配到接線的port類型
            var currentPhysicsPorts = newDevicePhysicsPortArray.Where(x => x == previousNodePort.PhysicsType);
            if (!currentPhysicsPorts.Any())
            {
                return MyResult.Failure(string.Format(Message_EtherCAT.ErrorFindPhysicsInNewDevice, previousNodePort.PhysicsType));
            }

            // Exactly two ports must match; for example with target type X, [X, X, Y] passes,
            // while [X, Y, Y] has one match and [X, X, X] has three, so both fail.
            if (currentPhysicsPorts.Count() != 2)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorPhysicsCountShouldBeTwo);
            }

            return MyResult.OK();
        }
    }
}
