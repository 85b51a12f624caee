/*
 * Rebuilds the EtherNetIP network from data uploaded from a device. GetAsRtuBusinessLogic pairs
 * each AS RTU slave connected to the master with its connector setting and an AS300 business logic
 * object, keyed by node id. ImplementUploadResult clears the network and, if there are upload
 * packets, builds one bus on the master's main module port. For each packet it finds a slave by
 * label name or adds one, fills its data exchange entry, and applies AS RTU hardware and SCM
 * parameters. It then loads tag data into the master's AS node and gives new addresses to
 * duplicated IPv4 ports that have no connection.
 */
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.Communication.Protocol;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Communication.AsSeries;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile.V0008;
using ProtocolType = SolsaVel.Define.Enum.ProtocolType;
using RoughProductSeries = SolsaVel.Define.Enum.RoughProductSeries;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Network.EtherNetIP
{
    public partial class Network : NetworkBusType
    {
        #region Methods

        /// <summary>
        /// The out dictionary is created before any check, so callers always get a non-null one. It
        /// stops at the first slave whose setting fails IsSettingValid and returns that failure,
        /// with only earlier slaves in the dictionary. Dictionary.Add throws if two slaves share an
        /// id.
        /// </summary>
        private MyResult GetAsRtuBusinessLogic(out Dictionary<Guid, (ConnectorSetting, AsSeriesBusinessLogic)> asRtuConnectionList, ReferenceBool isTaskCanceled)
        {
            asRtuConnectionList = new Dictionary<Guid, (ConnectorSetting, AsSeriesBusinessLogic)>();
            foreach (NodeInfo_EIP_AsRtu node in GetConnectedToMasterNodeAsRtuSlaves())
            {
                Guid id = node.Id;
                ConnectorSetting connectorSetting = node.ConnectorSetting;
                AsSeriesBusinessLogic asSeriesBusinessLogic = null;
                var (result, errMsg) = connectorSetting.IsSettingValid();
                if (!result)
                {
                    connectorSetting = null;
                    asSeriesBusinessLogic = null;
                    return MyResult.Failure(Message.InvalidCommunicationSetting);
                }
                // Every slave gets the As300 logic type, whatever its own model, bound to the
                // connector its setting produces.
                asSeriesBusinessLogic = AsSeriesBusinessLogic.Create(AsSeriesBusinessLogic.BusinessLogicType.As300, connectorSetting.GetConnector());
                var s = (connectorSetting, asSeriesBusinessLogic);
                asRtuConnectionList.Add(id, s);
            }
            return MyResult.OK();
        }

        /// <summary>
        /// Implement upload result
        /// </summary>
        /// <returns>true if success, false if any node failed</returns>
        private bool ImplementUploadResult(
            List<(int? modulePortId, DataExFwPacketAS dataExFwPacket)> uploadConnectionTable,
            List<(ushort rtuId, AsSeriesInfo paramGroup)> asRtuModuleParamUpload,
            List<(uint ipv4Address, AsSeriesInfo paramGroup)> asRtuScmParamUpload,
            TagRawData tagRawData)
        {
            // Clear is called before any bus, connection or node is added, so every Add call below
            // works on whatever state Clear leaves.
            Clear();

            // Implement Master
            NodeInfo_EIP_Master masterNode = MasterNode;
            // This assumes the master has a main module with an EtherNetIP field bus and at least
            // one port. If any of these is missing, the member accesses below throw
            // NullReferenceException.
            var mainModule = masterNode.CommunicationModuleBaseList.FirstOrDefault(x => x.IsMainModule);
            var masterFieldBus = mainModule.FieldBus.EtherNetIp;
            var masterPort = masterFieldBus.PortList.FirstOrDefault();
            BuildingBlock masterBuildingBlock = new BuildingBlock
            {
                NodeId = masterNode.Id,
                ModuleId = mainModule.Id,
                PortId = masterPort.Id,
                Protocol = ProtocolType.EtherNetIp,
            };
            // Create bus
            if (uploadConnectionTable.Any())
            {
                // A bus is made only when there are packets. With an empty table, the SCM
                // parameter loop is skipped too.
                Guid newBusId = AddBus();
                var result = AddConnection(newBusId, masterBuildingBlock);
                // A failed connection is only logged, and the rebuild goes on.
                if (!result.Result)
                {
                    Log.Write(Define.Enum.Level.Error, result.ErrorMessage);
                }
                var dataExchangeBus = masterFieldBus.DataExchangeBehavior.DataExchangeTableList.FirstOrDefault(x => x.BusId.Equals(newBusId));

                // Create slaves
                foreach ((int? modulePortId, DataExFwPacketAS dataExFwPacket) in uploadConnectionTable)
                {
                    // Slaves are matched by the user-defined name on their first communication
                    // module, compared with the packet's label name.
                    NodeInfo_EIP_Slave node = Nodes.FirstOrDefault(x => x is NodeInfo_EIP_Slave cs && cs.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.UserDefineName == dataExFwPacket.LabelName) as NodeInfo_EIP_Slave;
                    bool isExistingNode = node != null;
                    if (node is null)
                    {
                        // New nodes need a modulePortId; a null value throws
                        // InvalidOperationException. If AddNode returns null, the packet is
                        // skipped.
                        node = AddNode(modulePortId.Value);
                        if (node is null)
                        {
                            continue;
                        }
                    }
                    var slaveFieldBus = node.AllModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp;
                    slaveFieldBus.UserDefineName = dataExFwPacket.LabelName;
                    var slavePort = slaveFieldBus.PortList.FirstOrDefault();
                    slavePort.IpAddress = dataExFwPacket.HostIp;

                    var slavePortBlock = node.GetPortBuildingBlockList().FirstOrDefault(x => x.PortId == slavePort.Id);
                    IDataExchangeInfo dataExchangeInfo = null;
                    // An existing node gets a new data exchange entry on the bus, and Guid.Empty
                    // means that add failed. A new node is connected instead, and its entry is
                    // then found by its port building block.
                    if (isExistingNode)
                    {
                        Guid newInfoId = AddDataExchangeInfo(newBusId, masterBuildingBlock, slavePortBlock);
                        if (newInfoId == Guid.Empty)
                        {
                            continue;
                        }
                        dataExchangeInfo = dataExchangeBus.DataExchangeInfoList.FirstOrDefault(x => x.Id.Equals(newInfoId));
                    }
                    else
                    {
                        result = AddConnection(newBusId, slavePortBlock);
                        if (!result.Result)
                        {
                            Log.Write(Define.Enum.Level.Error, result.ErrorMessage);
                        }
                        dataExchangeInfo = dataExchangeBus.DataExchangeInfoList.FirstOrDefault(x => x.BuildingBlock.Equals(slavePortBlock));
                    }
                    // If filling the entry fails, only the entry is removed. The node and its new
                    // name and IP stay.
                    if (!ImplementDataExchangeInfo(dataExchangeBus, dataExchangeInfo, dataExFwPacket))
                    {
                        dataExchangeBus.DataExchangeInfoList.Remove(dataExchangeInfo);
                    }

                    // ImplementAsRtu
                    var asRtuInfo = asRtuModuleParamUpload.FirstOrDefault(x => x.rtuId == dataExFwPacket.RtuIndex);
                    // When no rtuId matches the packet's RtuIndex, FirstOrDefault returns a
                    // default tuple whose paramGroup is null. Such packets get no hardware
                    // configuration. For example, RtuIndex 3 needs an entry with rtuId 3.
                    if (asRtuInfo.paramGroup != null)
                    {
                        var asRtu = node as NodeInfo_EIP_AsRtu;
                        if (asRtu is null)
                        {
                            Log.Write(Define.Enum.Level.Warning, $"Cannot restore hardware configuration of a AS RTU node '{dataExFwPacket.LabelName}'");
                            // Returning false here stops all later packets, SCM parameters, tag
                            // data and IP fixes. Changes already made are not undone.
                            return false;
                        }
                        if (!ImplementResult_AsRtuHwconfigFromAsCpu(asRtu, asRtuInfo.paramGroup))
                        {
                            return false;
                        }
                    }
                }

                // Set scmSite parameter
                foreach((uint ipAddress, AsSeriesInfo paramGroup) in asRtuScmParamUpload)
                {
                    // The uint address is compared with every port on the node's first
                    // communication module. A missing node is logged and skipped.
                    NodeInfo_EIP_AsRtu eip_AsRtu = Nodes.OfType<NodeInfo_EIP_AsRtu>().FirstOrDefault(x => x.CommunicationModuleBaseList.First().FieldBus.EtherNetIp.PortList.Any(p => p.IpAddress == ipAddress));
                    if (eip_AsRtu is null)
                    {
                        Log.Write(Define.Enum.Level.Warning, $"Cannot find node {ipAddress.ToIpAddressString()} on topography.");
                        continue;
                    }
                    if (!ImplementResult_AsRtuScmParameter(eip_AsRtu, paramGroup))
                    {
                        return false;
                    }
                }
            }

            // Implement AS Node
            var nodeInfo = MasterNode.NodeInfoBase as NodeInfo_AS;
            if (nodeInfo != null)
            {
                // Tag data is applied only when the master's node base is a NodeInfo_AS.
                var asResult = nodeInfo.ImplementAllNodeUploadTagInfo(tagRawData);
                if (!asResult.Result)
                {
                    Log.Write(Define.Enum.Level.Warning, $"Failed to implement {MasterNode.NodeName}");
                    return false;
                }
            }

            // Fix conflicting ip
            var repeatIp = GetAllIpUnderNodes().GroupBy(x => x).Where(y => y.Count() > 1).Select(x => x.First());
            // repeatIp is a deferred LINQ query, so each Contains call below runs
            // GetAllIpUnderNodes again and sees addresses already changed. If two unconnected
            // ports share an address, the first one is renumbered, the address is no longer
            // repeated, and the second port keeps it.
            if (repeatIp.Any())
            {
                foreach (IFieldBusNode node in Nodes)
                {
                    if (node is NodeInfo_EIP_Base n)
                    {
                        foreach (ModuleBase module in n.CommunicationModuleBaseList)
                        {
                            var fieldBus = module.FieldBus;
                            if (fieldBus.EtherNetIp != null)
                            {
                                foreach (var port in fieldBus.EtherNetIp.PortList)
                                {
                                    var usingIp = repeatIp.Contains(port.IpAddress);
                                    // Ports used by any connection keep their address. Only
                                    // unconnected ports that hold a repeated address get one from
                                    // GetNextNotRepeatIp.
                                    var hasManyConnection = Connections.Any(x => x.BuildingBlock.ModuleId == module.Id && x.BuildingBlock.PortId == port.Id);
                                    if (usingIp && !hasManyConnection)
                                    {
                                        port.IpAddress = GetNextNotRepeatIp();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Returns true even when connections failed or packets were skipped, because those
            // cases are only logged.
            return true;
        }
        #endregion
    }
}
