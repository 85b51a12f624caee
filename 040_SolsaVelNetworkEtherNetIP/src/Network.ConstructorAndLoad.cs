/*
 * Builds an EtherNetIP network model and fills it from an EipBuilderProjectConverter. The
 * constructor creates the master node, the empty scanner and adapter collections and a pool of
 * candidate slave addresses. Load then works in a fixed order: master settings, slave nodes,
 * buses, connections between them, removal of buses with no connection, and finally data exchange
 * entries on the master's bus. Later steps find nodes and buses through the id mapping tables that
 * earlier steps record in the converter. The IsOnlineMode setter drops any pending clipboard
 * element when going online, and the test methods set module and LED states for UI display.
 */
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.EIP;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Communication.AsSeries;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.Network.ProjectConverter.EIP;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Network.EtherNetIP
{
    public partial class Network : NetworkBusType
    {
        #region ---ConstFields---
        public readonly int MaxModuleUserDefinedNameByteLen = 16;

        /// <summary>
        /// The default ip start for slave node.192.168.1.0
        /// </summary>
        public readonly uint NodeIpStart = (192u << 24) | (168u << 16) | (1u << 8);

        public readonly int MaxBusUserDefineNameLen = 30;

        public readonly int MaxNodeCommentLen = 30;
        #endregion

        #region ---Fields---
        private readonly ReferenceInt _autoUserDefinedDevId = new ReferenceInt(-1);
        #endregion

        #region ---Constructors---
        /// <summary>
        /// The master is added to Nodes as soon as it is created, so it is already present when
        /// Load adds slave nodes through AddNode.
        /// </summary>
        public Network(Guid networkId, NodeInfoBase masterNode, IMessageBoxService messageBoxService,
                       Func<bool, (string, string)> getStationDirectoryPath)
            : base(networkId, messageBoxService, getStationDirectoryPath)
        {
            ScannerNodes = new ObservableCollectionEx<NodeInfo_EIP_Slave>();
            AdapterNodes = new ObservableCollectionEx<NodeInfo_EIP_Slave>();
            MasterNode = new NodeInfo_EIP_Master(masterNode);
            Nodes.Add(MasterNode);

            var fullIpList = new List<uint>();
            for (uint i = 1; i < 1024; i++)
            {
                fullIpList.Add(NodeIpStart + i);
            }
            _completeIpList = fullIpList;

            // The backing field is written directly, so the setter's clipboard handling does not
            // run during construction.
            _isOnlineMode = false;
        }
        #endregion

        #region ---Properties---
        public NodeInfo_EIP_Master MasterNode { get; }
        public ObservableCollectionEx<NodeInfo_EIP_Slave> ScannerNodes { get; }
        public ObservableCollectionEx<NodeInfo_EIP_Slave> AdapterNodes { get; }
        public bool IsOnlineMode
        {
            // Setting false only stores the value. Setting true first resets a node cut from an
            // EtherNetIP source, if it is still in Nodes, back to Normal status so it no longer
            // shows as cut, and then clears the copy/cut element.
            set
            {
                _isOnlineMode = value;
                if (_isOnlineMode == true)
                {
                    if (CopyCutSourceElement.DataSourceFrom == CopyCutSource.SourceFrom.EthernetIp &&
                        CopyCutSourceElement.IsCut)
                    {
                        IFieldBusNode fieldBusNode = Nodes.FirstOrDefault(x =>
                        {
                            return x.Id == CopyCutSourceElement.Element.NodeId;
                        });
                        if (fieldBusNode != null)
                        {
                            (fieldBusNode as NodeInfo_EIP_Base).NodeStatus = NodeEditStatus.Normal;
                        }
                    }
                    // This runs for any copy/cut source, not just EtherNetIP, every time true is
                    // assigned, even when the mode was already on.
                    CopyCutSourceElement.Clear();
                }
            }
            get { return _isOnlineMode; }
        }

        public override ProtocolType Protocol => ProtocolType.EtherNetIp;
        #endregion

        #region ---Methods---
        /// <summary>
        /// Load
        /// </summary>
        public MyResult Load(EipBuilderProjectConverter converter)
        {
            //ALM_Check_UU: Master基本信息
            var masterNodeIinfo = converter.GetNodeBasicInfo(MasterNode.Id);
            MasterNode.NodeAnnotation = masterNodeIinfo.Node_Comment;
            // The master's first communication module carries every later master setting,
            // including the data exchange table filled at the end of Load.
            var masterModuleBase = MasterNode.CommunicationModuleBaseList.FirstOrDefault();

            //ALM_Check_UU: Master IP 設定
            foreach (var ipSetting in masterNodeIinfo.CIP_Output_1)
            {
                // PortID is used as a position in PortList through ElementAt, not matched against
                // port Ids, so entry 0 sets the first port.
                int portId = ipSetting.PortID;
                uint ipAddress = ipSetting.IPAddr;
                masterModuleBase.FieldBus.EtherNetIp.PortList.ElementAt(portId).IpAddress = ipAddress;
            }

            //ALM_Check_UU: Master各終端裝置參數設定
            var masterNode_CIP_Output_1 = converter.GetPara1(MasterNode.Id);
            // When GetPara1 returns null, the master's parameters keep their current values.
            if (masterNode_CIP_Output_1 != null)
            {
                foreach (IDeviceParameterItem parameter in MasterNode.CommunicationModuleBaseList.FirstOrDefault()
                                                                     .FieldBus.EtherNetIp.DeviceParameterValue)
                {
                    // Parameters are matched by number. The stored value is converted to a string
                    // and written only when it differs from SetValue. For example, a stored 5 for
                    // a parameter whose SetValue is "5" causes no SetNewValue call.
                    if (masterNode_CIP_Output_1.Any(x => x.Key == parameter.IParamN.Number))
                    {
                        string paraValue = Convert
                                           .ToString(masterNode_CIP_Output_1
                                                    .FirstOrDefault(x => x.Key == parameter.IParamN.Number)
                                                    .Value.Value);
                        if (parameter.SetValue != paraValue)
                        {
                            parameter.SetNewValue(paraValue);
                        }
                    }
                }
            }

            //  ALM_Check_UU: 加入終端裝置
            foreach ((ushort, ushort, ushort, byte, byte, int) slaveNodeEdsUniqueIdList in
                converter.GetSlaveNodeEdsUniqueIdList())
            {
                //   ALM_Check_UU: CIP補充資訊
                MyResult<int> devId =
                    DiaReader.GetDiaDeviceIdByEipIdentity(slaveNodeEdsUniqueIdList.Item1,
                                                          slaveNodeEdsUniqueIdList.Item2,
                                                          slaveNodeEdsUniqueIdList.Item3,
                                                          slaveNodeEdsUniqueIdList.Item4,
                                                          slaveNodeEdsUniqueIdList.Item5);
                // The first five tuple items form the device identity passed to the lookup. Item6
                // is the node id as the converter knows it, and it is mapped to the new node's Id
                // once AddNode returns.
                int userDefinedDevId = devId.ReturnValue;

                // A failed lookup is logged and the node is still added with id -1, so loading
                // continues with the remaining devices. The mapping is recorded before the
                // converter is queried with the new node Id.
                if (!devId.Result)
                {
                    string errorMessageEipEdsFileNotFound = string.Format(Message.EipEdsFileNotFound,
                                                                          slaveNodeEdsUniqueIdList.Item1,
                                                                          slaveNodeEdsUniqueIdList.Item2,
                                                                          slaveNodeEdsUniqueIdList.Item3,
                                                                          slaveNodeEdsUniqueIdList.Item4,
                                                                          slaveNodeEdsUniqueIdList.Item5);
                    Log.Write(Level.Error, errorMessageEipEdsFileNotFound);
                    userDefinedDevId = -1;
                }
                //   ALM_Check_UU: 加入一個終端裝置節點
                var nodeInfo_EIP_Slave = AddNode(userDefinedDevId);

                //   ALM_Check_UU: 建立NodeIdMappingTable[原本的NodeID, 新的NodeID]
                converter.SetNodeIdMappingTable(nodeInfo_EIP_Slave.Id, slaveNodeEdsUniqueIdList.Item6);

                //   ALM_Check_UU: Slave基本信息
                var slaveNodeBaseInfo = converter.GetNodeBasicInfo(nodeInfo_EIP_Slave.Id);

                //   ALM_Check_UU: 設定Slave註解
                nodeInfo_EIP_Slave.NodeAnnotation = slaveNodeBaseInfo.Node_Comment;
                //   ALM_Check_UU:  設定Slave自訂名稱
                nodeInfo_EIP_Slave.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.UserDefineName =
                    slaveNodeBaseInfo.Device_Name;

                //   ALM_Check_UU: Slave終端裝置IP設定
                foreach ((int portId, uint ipAddr) in slaveNodeBaseInfo.CIP_Output_1)
                {
                    // Only ports whose Id exists on the slave's first module are written. As in
                    // the master loop, the write goes by position through ElementAt.
                    IEnumerable<PortEtherNetIp> portList =
                        nodeInfo_EIP_Slave.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.PortList;
                    if (portList.Any(x => x.Id == portId))
                    {
                        portList.ElementAt(portId).IpAddress = ipAddr;
                    }
                }

                //   ALM_Check_UU: Slave參數細節存取
                var slaveParameter = converter.GetPara1(nodeInfo_EIP_Slave.Id);
                // As with the master, a null parameter set leaves the slave's parameters
                // unchanged.
                if (slaveParameter != null)
                {
                    //    ALM_Check_UU: 設定Slave參數值
                    foreach (IDeviceParameterItem parameter in nodeInfo_EIP_Slave.CommunicationModuleBaseList
                                                                                 .FirstOrDefault()
                                                                                 .FieldBus.EtherNetIp
                                                                                 .DeviceParameterValue)
                    {
                        // Same rule as for the master: match by number, and write only when the
                        // string value differs.
                        if (slaveParameter.Any(x => x.Key == parameter.IParamN.Number))
                        {
                            string paraValue = Convert
                                               .ToString(slaveParameter
                                                        .FirstOrDefault(x => x.Key == parameter.IParamN.Number)
                                                        .Value.Value);
                            if (parameter.SetValue != paraValue)
                            {
                                parameter.SetNewValue(paraValue);
                            }
                        }
                    }
                }
            }

            //  ALM_Check_UU: 加入網路總線並建立BusIdMappingTable
            foreach ((int netBusId, string networkBusName) in converter.GetNetworkBusList())
            {
                // Each bus is created by name, and its new Guid is recorded against the
                // converter's bus id, which GetGuidNetworkBusId resolves later when connections
                // are built.
                Guid newGuid = AddBus(networkBusName);
                converter.SetNetworkBusIdMappingTable(newGuid, netBusId);
            }

            //  ALM_Check_UU: 連線網路總線與終端設備
            foreach ((int busGuid, int nodeGuid, int portId, int nullPortId) in converter.GetNetworkConnectionList())
            {
                if (nullPortId != -1)
                {
                    throw new NotImplementedException("還沒做");
                }

                // Node ids in the connection list are the converter's ids. The converter's mapping
                // table turns them into the Guids used in Nodes.
                Guid id = converter.GetGuidNodeId(nodeGuid);
                NodeInfo_EIP_Base node =
                    Nodes.FirstOrDefault(x => x.Id == id) as NodeInfo_EIP_Base;

                // A connection whose port Id is absent on the node's first communication module is
                // skipped without a log message.
                if (node.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.PortList.Any(
                        x => x.Id == portId))
                {
                    var buildingBlock = new BuildingBlock();
                    buildingBlock.NodeId = id;
                    buildingBlock.ModuleId = node.CommunicationModuleBaseList.FirstOrDefault().Id;
                    buildingBlock.PortId = portId;
                    buildingBlock.Protocol = ProtocolType.EtherNetIp;
                    //   ALM_Check_UU: 建立Connection
                    Guid busId = converter.GetGuidNetworkBusId(busGuid);
                    // Guid.Empty is treated as an unmapped bus, and no connection is made.
                    if (busId != Guid.Empty)
                    {
                        MyResult<Guid> connectBuildingBlockResult = AddConnection(busId, buildingBlock);
                        // A failed connection is logged, and loading goes on with the next entry.
                        if (!connectBuildingBlockResult.Result)
                        {
                            Log.Write(Level.Error, connectBuildingBlockResult.ErrorMessage);
                        }
                    }
                }
            }

            //  ALM_Check_UU: 刪除沒有連結裝置的總線
            foreach (BusInfo networkBus in Buses.ToList())
            {
                // Buses.ToList() iterates over a copy, so buses can be removed from Buses inside
                // the loop. A bus that no connection in Connections refers to is dropped, even if
                // it came from the converter.
                if (!Connections.Any(x => x.BusId == networkBus.Id))
                {
                    Buses.Remove(networkBus);
                }
            }

            //  ALM_Check_UU: 取得Master連線的Buses的各種資訊
            var materConnection = Connections.FirstOrDefault(x => x.BuildingBlock.NodeId.Equals(MasterNode.Id));

            // Without a master connection there is no bus to attach data exchange entries to, so
            // loading ends successfully here.
            if (materConnection == null)
            {
                return MyResult.OK();
            }

            var materBuildingBlock = new BuildingBlock();
            materBuildingBlock.NodeId = MasterNode.Id;
            materBuildingBlock.ModuleId = masterModuleBase.Id;
            // The master's port is taken from the first IP entry in its basic info. First requires
            // that at least one entry exists.
            materBuildingBlock.PortId = masterNodeIinfo.CIP_Output_1.First().Item1;
            materBuildingBlock.Protocol = ProtocolType.EtherNetIp;

            var materDataExchangeTable =
                masterModuleBase.FieldBus.EtherNetIp.DataExchangeBehavior.DataExchangeTableList
                                .FirstOrDefault(x => x.BusId.Equals(materConnection.BusId));
            // The table for the master's bus is emptied before the packets are applied, so only
            // entries from this load remain.
            materDataExchangeTable.ClearAllInfo();
            //  ALM_Check_UU: Master終端裝置中，給定每對終端裝置的數據交換封包用於生成DataExchangeInfo
            foreach (DataExFwPacketAS dataExFwPacket in converter.DataExFwPacketList)
            {
                byte maj = (byte)dataExFwPacket.MajorVersion;
                // Only the low seven bits of the major version are kept before the identity
                // comparison. For example, 0x81 becomes 0x01 and 0x02 stays 0x02.
                maj = (byte)(maj & 0x0000007f);
                // A slave matches when its first module's user-defined name equals the packet's
                // label and its EDS identity matches the vendor, device type, product code and the
                // masked major and minor versions.
                NodeInfo_EIP_Slave targetNode =
                    Nodes.FirstOrDefault(x => x is NodeInfo_EIP_Slave
                                                  && x.CastTo<NodeInfo_EIP_Slave>().AllModuleBaseList.FirstOrDefault()
                                                      .FieldBus
                                                      .EtherNetIp
                                                      .UserDefineName == dataExFwPacket.LabelName
                                                  && x.CastTo<NodeInfo_EIP_Slave>().AllModuleBaseList.FirstOrDefault()
                                                      .FieldBus.EtherNetIp
                                                      .EdsInfo
                                                      .Basic.Device.IsIdentical(dataExFwPacket.Vendor,
                                                                                dataExFwPacket.DeviceType,
                                                                                dataExFwPacket.ProductCode,
                                                                                maj,
                                                                                (byte)dataExFwPacket.MinorVersion))
                        as NodeInfo_EIP_Slave;

                // Fallback: match by name alone, so a slave whose identity differs from the packet
                // can still receive the entry.
                if (targetNode is null)
                {
                    targetNode =
                        Nodes.FirstOrDefault(x => x is NodeInfo_EIP_Slave
                                                      && x.CastTo<NodeInfo_EIP_Slave>().AllModuleBaseList
                                                          .FirstOrDefault()
                                                          .FieldBus
                                                          .EtherNetIp
                                                          .UserDefineName == dataExFwPacket.LabelName)
                               as NodeInfo_EIP_Slave;
                }

                // A packet with no matching slave is logged and skipped.
                if (targetNode is null)
                {
                    string errorMessage =
                        string.Format(Message.CannotFindEipUserDefineName,
                                      dataExFwPacket.LabelName);
                    Log.Write(Level.Error, errorMessage);
                }
                else
                {
                    var slaveConnection = Connections.FirstOrDefault(x =>
                                                                         x.BuildingBlock.NodeId.Equals(targetNode.Id));
                    // A matched slave with no connection gets no data exchange entry, and nothing
                    // is logged.
                    if (slaveConnection != null)
                    {
                        Guid newInfoId = AddDataExchangeInfo(materConnection.BusId, materBuildingBlock,
                                                             slaveConnection.BuildingBlock);
                        // Guid.Empty means no entry was added. Otherwise the new entry is looked
                        // up in the master's table and filled from the packet.
                        if (newInfoId != Guid.Empty)
                        {
                            IDataExchangeInfo newInfo = materDataExchangeTable.DataExchangeInfoList.FirstOrDefault(
                                x => x.Id.Equals(newInfoId));
                            // If filling fails, the entry is removed again, so the table holds no
                            // partially configured entry.
                            if (!ImplementDataExchangeInfo(materDataExchangeTable, newInfo, dataExFwPacket))
                            {
                                materDataExchangeTable.DataExchangeInfoList.Remove(newInfo);
                            }
                        }
                    }
                }
            }


            return MyResult.OK();
        }
        #endregion

        #region ---just_test---
        /// <summary>
        /// Sets random LED states on all nodes for UI testing.
        /// </summary>
        public void TestUILedLightOnline()
        {
            // Next(0, 2) yields 0 or 1 and Next(0, 6) yields 0 to 5. These integers are cast
            // straight to the LED enums, so only those underlying values are produced.
            Random testRandom = new Random();
            foreach (IFieldBusNode fieldBusNode in Nodes)
            {
                // The master updates every communication module it has, while a slave updates only
                // its first one.
                if (fieldBusNode is NodeInfo_EIP_Master masterNode)
                {
                    foreach (ModuleBase masterModuleBase in masterNode.CommunicationModuleBaseList)
                    {
                        masterModuleBase.FieldBus.EtherNetIp.ModuleState = EipModuleState.Operational;
                        masterModuleBase.FieldBus.EtherNetIp.ErrorLightState =
                            (ErrorLedLightState)testRandom.Next(0, 2);
                        masterModuleBase.FieldBus.EtherNetIp.RunLightState =
                            (RunLedLightState)testRandom.Next(0, 2);

                        masterModuleBase.FieldBus.EtherNetIp.MsLightState =
                            (MsLedLightState)testRandom.Next(0, 6);
                        masterModuleBase.FieldBus.EtherNetIp.NsLightState =
                            (NsLedLightState)testRandom.Next(0, 6);
                    }
                }
                else if (fieldBusNode is NodeInfo_EIP_Slave slaveNode)
                {
                    var slaveModuleBase = slaveNode.CommunicationModuleBaseList.FirstOrDefault();
                    slaveModuleBase.FieldBus.EtherNetIp.ModuleState = EipModuleState.Operational;
                    slaveModuleBase.FieldBus.EtherNetIp.ErrorLightState =
                        (ErrorLedLightState)testRandom.Next(0, 2);
                    slaveModuleBase.FieldBus.EtherNetIp.RunLightState =
                        (RunLedLightState)testRandom.Next(0, 2);

                    slaveModuleBase.FieldBus.EtherNetIp.MsLightState =
                        (MsLedLightState)testRandom.Next(0, 6);
                    slaveModuleBase.FieldBus.EtherNetIp.NsLightState =
                        (NsLedLightState)testRandom.Next(0, 6);
                }
            }
        }

        /// <summary>
        /// Sets module state back to NotPowered on the same modules the online test touches. LED
        /// states are left as they were.
        /// </summary>
        public void TestUILedLightOffine()
        {
            foreach (IFieldBusNode fieldBusNode in Nodes)
            {
                if (fieldBusNode is NodeInfo_EIP_Master masterNode)
                {
                    foreach (ModuleBase masterModuleBase in masterNode.CommunicationModuleBaseList)
                    {
                        masterModuleBase.FieldBus.EtherNetIp.ModuleState = EipModuleState.NotPowered;
                    }
                }
                else if (fieldBusNode is NodeInfo_EIP_Slave slaveNode)
                {
                    var slaveModuleBase = slaveNode.CommunicationModuleBaseList.FirstOrDefault();
                    slaveModuleBase.FieldBus.EtherNetIp.ModuleState = EipModuleState.NotPowered;
                }
            }
        }
        #endregion
    }
}
