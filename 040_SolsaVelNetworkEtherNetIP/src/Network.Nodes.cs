/*
 * Manages the slave nodes of an EtherNetIP network: it builds them from an EDS device ID or from a
 * saved project node, adds several at once and can wire them to a bus, removes or reorders them,
 * and looks them up by index. Each added node goes into Nodes and also into either ScannerNodes or
 * AdapterNodes, depending on its EDS data. The remove methods take a node out of all three
 * collections after dropping its connections. The master-series checks read the hardware
 * configuration of the master's main module. Two test helpers overwrite the state of every
 * connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Interface.EIP;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Common.Logger;
using SolsaVel.DescriptionFile.Manager;

namespace SolsaVel.Network.EtherNetIP
{
    public partial class Network : NetworkBusType
    {
        #region TEST

        /// <summary>
        /// 將所有連線線設定狀態皆設定為連線中
        /// 僅供測試使用
        /// </summary>
        public void TestConnectionStateOnline()
        {
            // Next(0, 2) yields 0 or 1, so each connection gets the ConnectionState whose
            // underlying value is 0 or 1, picked independently per connection.
            var random = new Random();

            // Iterates over a ToList snapshot rather than the live Connections collection while
            // each state is changed.
            foreach (var connection in Connections.ToList())
                ChangeConnectorState(connection.Id, (ConnectionInfo.ConnectionState)random.Next(0, 2));
        }

        /// <summary>
        /// 將所有連線線設定狀態皆設定為離線
        /// 僅供測試使用
        /// </summary>
        public void TestConnectionStateOffine()
        {
            // ReSharper disable once NotAccessedVariable
            var random = new Random();

            // Same snapshot loop as the online helper, but every connection gets the fixed Error
            // state instead of a random one.
            foreach (var connection in Connections.ToList())
            {
                ChangeConnectorState(connection.Id, ConnectionInfo.ConnectionState.Error);
            }
        }
        #endregion
        #region IsAreSeries
        /// <summary>
        /// 判斷 master 是否為 AS 系列
        /// </summary>
        /// <returns>true 表示此 master 為 AS 系列</returns>
        public bool IsMasterAsSeries()
        {
            // Both this check and the AH500 check return false when the master has no main module
            // or that module has no hardware configuration.
            ModuleBase moduleBase = this.MasterNode.NodeInfoBase.GetMainModuleBase();
            if (moduleBase == null || moduleBase.FieldBus.HardwareConfiguration == null)
                return false;

            // Only a configuration deriving from As300VariantCpuBase counts as AS series.
            if (moduleBase.FieldBus.HardwareConfiguration is As300VariantCpuBase)
                return true;

            return false;
        }

        /// <summary>
        /// 判斷 master 是否為 AH500 系列
        /// </summary>
        /// <returns>true 表示此 master 為 AH500 系列</returns>
        public bool IsMasterAh500Series()
        {
            ModuleBase moduleBase = this.MasterNode.NodeInfoBase.GetMainModuleBase();
            if (moduleBase == null || moduleBase.FieldBus.HardwareConfiguration == null)
                return false;

            // Either CPU base family, 5x0 or 5x1, counts as AH500.
            if (moduleBase.FieldBus.HardwareConfiguration is AhCpu5x0Base)
                return true;
            if (moduleBase.FieldBus.HardwareConfiguration is AhCpu5x1Base)
                return true;

            return false;
        }

        /// <summary>
        /// 判斷 master 是否為 DVP系列
        /// </summary>
        /// <returns>true 表示此 master 為 DVP系列</returns>
        public bool IsMasterDvpSeries()
        {
            // Returns false for every master, so callers never treat the master as DVP.
            return false;
        }

        /// <summary>
        /// 增加一個判斷checkbox是否要checked 的判斷 為DvpMc系列
        /// </summary>
        /// <returns></returns>
        public bool IsMasterDvpMcSeries()
        {
            // Returns false for every master.
            return false;
        }

        /// <summary>
        /// 增加一個判斷checkbox是否要checked 的判斷 為DVP ES3系列
        /// </summary>
        /// <returns></returns>
        public bool IsMasterDvpEs3Series()
        {
            // Returns false for every master.
            return false;
        }

        #endregion


        /// <summary>
        /// Resets the network to only its master: the base state is cleared, both role lists are
        /// emptied, and the master is put back into Nodes.
        /// </summary>
        public override void Clear()
        {
            base.Clear();

            // RemoveRange is given a ToList copy so the collection being emptied is not the one
            // being enumerated.
            ScannerNodes.RemoveRange(ScannerNodes.ToList());
            AdapterNodes.RemoveRange(AdapterNodes.ToList());

            Nodes.Add(MasterNode);
            // Sets _autoUserDefinedDevId back to -1 as part of the reset.
            _autoUserDefinedDevId.Value = -1;

            // Forces a garbage collection once the removed node graphs are no longer referenced
            // here.
            GC.Collect();
        }

        /// <summary>
        /// 增加一個 node
        /// </summary>
        /// <param name="deviceId">EDS 裝置集內的裝置 ID</param>
        /// <returns>新增的 node，如果無法增加 node 則回傳 <see langword="null"/></returns>
        public NodeInfo_EIP_Slave AddNode(int deviceId)
        {
            // 其實 DeviceId 實際上就是該裝置的 EDS 註冊檔 ID
            IEdsInfo edsInfo = DiaReader.GetEdsInfo(deviceId);
            // An unknown device ID does not fail here: it falls back to the general-device EDS,
            // while the original deviceId is still passed to the node constructor.
            if (edsInfo == null)
                edsInfo = DiaReader.GetGeneralDeviceEdsInfo();

            // These flags choose the concrete node class; AS RTU is tested before AH RTU, so an
            // EDS reporting both builds an AS RTU node.
            var isAsRtu = edsInfo.IsAsRtu();
            var isAhRtu = edsInfo.IsAhRtu();

            // Returns null without touching any collection when the node is refused, for example
            // an AH RTU under an AS master.
            if (CanAddNode(edsInfo) == false)
            {
                return null;
            }

            NodeInfo_EIP_Slave nodeInfo;

            // Every node gets a fresh GUID; AddNode(ProjectNodeInfo_EIP_Slave, ...) overwrites it
            // with the saved Id afterwards.
            var nodeId = Guid.NewGuid();

            if (isAsRtu)
            {
                // All three node kinds share the network's MessageBoxService and the master's
                // ConnectorSetting.
                nodeInfo = new NodeInfo_EIP_AsRtu(nodeId, deviceId, MessageBoxService, MasterNode.ConnectorSetting);
            }
            else if (isAhRtu)
            {
                nodeInfo = new NodeInfo_EIP_AhRtu(nodeId, deviceId, MessageBoxService, MasterNode.ConnectorSetting);
            }
            else
            {
                nodeInfo = new NodeInfo_EIP_Slave(nodeId, deviceId, MessageBoxService, MasterNode.ConnectorSetting);
            }

            // 為節點自動產生不重複的 UserDefine Node name
            nodeInfo.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.UserDefineName = AutoGenerateNodeUserDefinedName();
            // The node is registered in Nodes before its ports get IP addresses, and before it is
            // sorted into ScannerNodes or AdapterNodes below. Each port of the first communication
            // module gets its own GetNextNotRepeatIp result.
            Nodes.Add(nodeInfo);

            // 設置 IP Address
            foreach (var etherNetIpPort in nodeInfo.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.PortList)
                etherNetIpPort.IpAddress = GetNextNotRepeatIp();

            // 如果 Node 為 scanner 則加入至 ScannerNodeCollection
            if (IsScannerNode(edsInfo))
                ScannerNodes.Add(nodeInfo);
            // AS 200 ETN 類型
            else
                AdapterNodes.Add(nodeInfo);

            // The returned node already has its generated user-defined name, its IP addresses and
            // its role list.
            return nodeInfo;
        }

        /// <summary>
        /// 增加一個 node
        /// </summary>
        /// <param name="projectNode">用來儲存 EIP slave 的資料</param>
        /// <param name="projectObject">專案資料</param>
        /// <returns>新增的 node，如果無法增加 node 則回傳 <see langword="null"/></returns>
        public NodeInfo_EIP_Slave AddNode(ProjectNodeInfo_EIP_Slave projectNode, ProjectStructure projectObject)
        {
            // The saved vendor code, product type, product code and major/minor revision identify
            // which DIA device to rebuild.
            ProjectEtherNetIp projectEtherNetIp = projectNode.ProjectModule.ProjectEtherNetIp;

            MyResult<int> edsInfoResult = DiaReader.GetDiaDeviceIdByEipIdentity(projectEtherNetIp.VendCode,
                                                                                projectEtherNetIp.ProdType,
                                                                                projectEtherNetIp.ProdCode,
                                                                                projectEtherNetIp.MajRev,
                                                                                projectEtherNetIp.MinRev);
            var edsDeviceId = edsInfoResult.ReturnValue;

            // 讀取不到已記錄的 device 資訊改為使用
            if (edsInfoResult.Result == false)
            {
                // When the identity is not found, a warning naming all five identity values is
                // logged and loading carries on rather than aborting.
                var message = String.Format(Message.EipEdsFileNotFound, projectEtherNetIp.VendCode,
                                                                        projectEtherNetIp.ProdType,
                                                                        projectEtherNetIp.ProdCode,
                                                                        projectEtherNetIp.MajRev,
                                                                        projectEtherNetIp.MinRev);
                Log.Write(Level.Warning, message);

                // -1 is passed to AddNode(int), which falls back to the general-device EDS if the
                // lookup for -1 returns null.
                edsDeviceId = -1;
            }

            // The node is first built with defaults (generated name, new IPs); the saved values
            // are applied over them below.
            var nodeInfo = this.AddNode(edsDeviceId);
            if (nodeInfo != null)
            {
                // Restores the saved node Id and annotation in place of the generated GUID.
                nodeInfo.Id = projectNode.Id;
                nodeInfo.NodeAnnotation = projectNode.UserDefinedAnnotation;
            }

            // AsRtu is matched first because NodeInfo_EIP_AsRtu is assigned to a
            // NodeInfo_EIP_Slave variable, so it would also match the Slave case. AH RTU and plain
            // slaves share the Slave case. A null node, from a refused add, reaches default and
            // throws.
            switch (nodeInfo)
            {
                // The AS shell loads its own saved project, using the version of the project file
                // being opened.
                case NodeInfo_EIP_AsRtu _:
                    (((NodeInfo_EIP_AsRtu)nodeInfo).NodeInfoShell as NodeInfo_AS).LoadNodeProjectAndReturnMessage((projectNode as ProjectNodeInfo_EIP_AsRtu).ProjectNode, projectObject.OriginalProjectFileVersion, null);

                    var entNodeInfo = projectNode as ProjectNodeInfo_EIP_AsRtu;
                    var projectModuleTarget = entNodeInfo.ProjectNode.GetModuleProject();
                    var projectEtherNetIpTarget = projectModuleTarget.ProjectEtherNetIp;
                    var etherNetIp = (((NodeInfo_EIP_AsRtu)nodeInfo).NodeInfoShell as NodeInfo_AS).GetMainModuleBase().FieldBus.EtherNetIp;
                    // AS RTU nodes take their version string from the saved EdsVersion, whereas
                    // plain slaves rebuild it from the EDS revision.
                    etherNetIp.Version = projectEtherNetIpTarget.EdsVersion;
                    etherNetIp.UserDefineName = projectEtherNetIpTarget.UserDefineName;
                    // Each port receives the saved IP of the saved port with the same Id.
                    etherNetIp.PortList.ForEach(x => x.IpAddress = projectEtherNetIpTarget.ProjectPortEtherNetIpList.FirstOrDefault(y => y.Id == x.Id).IpAddress);
                    etherNetIp.DeviceParameterValue.ForEach(x =>
                    {
                        // Parameters are matched by No; any parameter with no saved entry keeps
                        // its default value.
                        var item = projectEtherNetIpTarget.ProjectEipDeviceParameterList.FirstOrDefault(y => y.No == x.No);
                        if (item != null)
                            x.SetNewValue(item.SetValue);
                    });

                    break;

                case NodeInfo_EIP_Slave _:
                    var nodeInfoSlave = nodeInfo as NodeInfo_EIP_Slave;
                    var projectNodeInfoSlave = projectNode as ProjectNodeInfo_EIP_Slave;
                    var projectEtherNetIp1 = projectNodeInfoSlave.ProjectModule.ProjectEtherNetIp;

                    var mainModuleBase = nodeInfoSlave.CommunicationModuleBaseList.FirstOrDefault();
                    // Restores the saved module GUID on the main communication module.
                    mainModuleBase.Id = projectNodeInfoSlave.ProjectModule.Guid;

                    var etherNetIp1 = mainModuleBase.FieldBus.EtherNetIp;
                    // Built from the loaded EDS revision, e.g. MajRev 1 and MinRev 3 give "1.3",
                    // so it reflects the EDS actually found, possibly the general device.
                    etherNetIp1.Version = $"{etherNetIp1.EdsInfo.Device.MajRev}.{etherNetIp1.EdsInfo.Device.MinRev}";
                    etherNetIp1.UserDefineName = projectEtherNetIp1.UserDefineName;
                    // Restores each port's IP address from the saved port with the matching Id.
                    etherNetIp1.PortList.ForEach(x => x.IpAddress = projectEtherNetIp1.ProjectPortEtherNetIpList.FirstOrDefault(y => y.Id == x.Id).IpAddress);
                    etherNetIp1.DeviceParameterValue.ForEach(x =>
                    {
                        // Applies saved values by parameter number; parameters that were not saved
                        // keep their defaults.
                        var item = projectEtherNetIp1.ProjectEipDeviceParameterList.FirstOrDefault(y => y.No == x.No);
                        if (item != null)
                            x.SetNewValue(item.SetValue);
                    });

                    break;

                default:
                    // Throws ArgumentOutOfRangeException when no node was created.
                    throw new ArgumentOutOfRangeException();
            }

            return nodeInfo;
        }

        /// <summary>
        /// 同時增加多個相同 device 給定的數量
        /// </summary>
        /// <param name="deviceId">EDS 裝置集內的裝置 ID</param>
        /// <param name="quantity">裝置數量</param>
        /// <param name="connectingNetworkId">欲建立連接至次網路識別碼，若裝置無可連接的網路則不進行網路連接</param>
        public void AddMultiNodesWithConnections(int deviceId, uint quantity, Guid? connectingNetworkId)
        {
            // AddNodeMulti creates the quantity copies of the device; a null connectingNetworkId
            // means the nodes are added without any connections.
            var result = AddNodeMulti(deviceId, quantity);
            if (result != null && connectingNetworkId != null)
            {
                // BuildingBlock 不使用 DynamicData 有需要時請連 NetworkBusType 一起改
                var buildingBlockList = new List<BuildingBlock>();
                // Only the first port building block of each new node is considered. Blocks that
                // fail CanAddConnection are dropped. Guid.Empty asks for a new bus, created
                // through AddBus only if at least one block remains. Otherwise the given ID is
                // used, so with no blocks left AddConnectionMulti still runs with Guid.Empty and
                // an empty list.
                foreach (var resultNode in result)
                {
                    // FirstOrDefault can add null for a node without port building blocks; that
                    // entry then goes through the CanAddConnection filter like the others.
                    buildingBlockList.Add(resultNode.GetPortBuildingBlockList().FirstOrDefault());
                }
                // 濾掉其中無法連線的 BuildingBlock
                buildingBlockList.RemoveAll(x => this.CanAddConnection(x, true).Result == false);

                // 當 networkId 來源參數為 Guid.Empty 且 buildingBlockList 有值則建立一條新網路
                if (buildingBlockList.Any() && connectingNetworkId == Guid.Empty)
                {
                    // 建立一條新網路
                    connectingNetworkId = this.AddBus();
                }

                // 連線
                AddConnectionMulti(connectingNetworkId.Value, buildingBlockList);
            }
        }

        /// <summary>
        /// 檢驗裝置是否可以新增
        /// </summary>
        /// <param name="deviceId">EDS 裝置集內的裝置 ID</param>
        /// <returns>如果可以則回傳 <see langword="true"/>，否則回傳 <see langword="false"/></returns>
        public bool CanAddNode(int deviceId)
        {
            // Unlike AddNode(int), an unknown device ID has no general-device fallback here: a
            // null EDS makes this return false.
            IEdsInfo edsInfo = DiaReader.GetEdsInfo(deviceId);

            return CanAddNode(edsInfo);
        }

        /// <summary>
        /// 檢驗裝置是否可以新增
        /// </summary>
        /// <param name="edsInfo">Eds 資訊</param>
        /// <returns>如果可以則回傳 <see langword="true"/>，否則回傳 <see langword="false"/></returns>
        public bool CanAddNode(IEdsInfo edsInfo)
        {
            // A null EDS can never be added.
            if (edsInfo == null)
                return false;

            // An AH RTU is refused only when the master's node info is NodeInfo_AS; every other
            // combination, including an AS RTU under any master, is accepted.
            var isAsRtu = edsInfo.IsAsRtu();
            var isAhRtu = edsInfo.IsAhRtu();

            // AS300 EIP 和 AH EIP 只能擇一, 不可混用等到硬體及EDS 判斷不知道 這邊階段性限制
            if (this.MasterNode.NodeInfoBase is NodeInfo_AS && isAhRtu)
                return false;

            // Returns true for any non-null EDS that is not an AH RTU under an AS master.
            return true;
        }

        /// <summary>
        /// 移除一個 node
        /// </summary>
        /// <param name="nodeId">Node GUID</param>
        /// <returns>如果是 master node 或無法移除則回傳 <see langword="false"/>，否則回傳 <see langword="true"/></returns>
        public bool RemoveNode(Guid nodeId)
        {
            // The master can never be removed.
            if (MasterNode.Id == nodeId)
                return false;

            // 找到需要移除的 node
            var removeNodes = Nodes.Where(x => x.Id == nodeId).ToList();
            // Connections are removed before the nodes, so that RemoveConnectionByNodeId runs
            // while the node is still in Nodes.
            if (removeNodes.Any())
            {
                // 移除所有被刪除節點的所關聯之網路線
                foreach (var removeNode in removeNodes)
                    RemoveConnectionByNodeId(removeNode.Id);
            }

            // 將資料從 Network.Nodes 移除
            foreach (var removeNode in removeNodes)
                Nodes.Remove(removeNode);

            // 將資料從 ScannerNodes 移除
            foreach (var removeNode in ScannerNodes.Where(x => x.Id == nodeId).ToList())
                ScannerNodes.Remove(removeNode);

            // 將資料從 AdapterNodes 移除
            foreach (var removeNode in AdapterNodes.Where(x => x.Id == nodeId).ToList())
                AdapterNodes.Remove(removeNode);

            // Also returns true when no node has the given ID; only the master check returns
            // false.
            return true;
        }

        /// <summary>
        /// 為提高效能移除多個Node
        /// </summary>
        /// <param name="nodeIds">node ID 集合</param>
        /// <returns>如果是 master node 或無法移除則回傳 <see langword="false"/>，否則回傳 <see langword="true"/></returns>
        public bool RemoveNodes(IEnumerable<Guid> nodeIds)
        {
            // If the batch contains the master ID, the whole call is refused and nothing is
            // removed.
            if (nodeIds.Contains(MasterNode.Id))
                return false;

            // Materialized once because nodeIds is enumerated again in each of the three filters
            // below.
            var nodeIdsList = nodeIds.ToList();

            // Matching nodes are listed first so that their connections can be dropped before
            // RemoveRange takes them out of Nodes.
            var removeNodeList = Nodes.Where(x => nodeIdsList.Contains(x.Id)).ToList();
            // 找到需要移除的 node
            if (removeNodeList.Any())
            {
                // 移除所有被刪除節點的所關聯之網路線
                foreach (var removeNode in removeNodeList)
                    RemoveConnectionByNodeId(removeNode.Id);
            }

            // 將資料從 Network.Nodes 移除
            Nodes.RemoveRange(removeNodeList);

            // Scanner and adapter entries are matched by ID separately, since those lists hold
            // their own references.
            var scannerRemoveNodeList = ScannerNodes.Where(x => nodeIdsList.Contains(x.Id)).ToList();
            // 將資料從 ScannerNodes 移除
            ScannerNodes.RemoveRange(scannerRemoveNodeList);

            var adapterRemoveNodeList = AdapterNodes.Where(x => nodeIdsList.Contains(x.Id)).ToList();
            // 將資料從 AdapterNodes 移除
            AdapterNodes.RemoveRange(adapterRemoveNodeList);

            // Also returns true when none of the IDs matched.
            return true;
        }

        /// <summary>
        /// 交換兩下指定之節點
        /// </summary>
        /// <param name="nodeAId">A 的 guid</param>
        /// <param name="nodeBId">B 的 guid</param>
        /// <returns>交換成功返回 true ,反知失败返回 false</returns>
        public bool SwapNode(Guid nodeAId, Guid nodeBId)
        {
            // The master cannot take part in a swap.
            if (MasterNode.Id == nodeAId || MasterNode.Id == nodeBId)
                return false;

            // 若交換雙方都為 Adapter 類型
            if (AdapterNodes.Any(x => x.Id == nodeAId) && AdapterNodes.Any(x => x.Id == nodeBId))
            {
                // Swaps are only allowed within one role list. One scanner and one adapter, or an
                // unknown ID, gives false. Only the order inside AdapterNodes or ScannerNodes
                // changes, not Nodes.
                var nodeAIndex = AdapterNodes.IndexOf(AdapterNodes.First(x => x.Id == nodeAId));
                var nodeBIndex = AdapterNodes.IndexOf(AdapterNodes.First(x => x.Id == nodeBId));
                AdapterNodes.SwapItems(nodeAIndex, nodeBIndex);
            }
            // 若交換雙方都為 Scanner 類型
            else if (ScannerNodes.Any(x => x.Id == nodeAId) && ScannerNodes.Any(x => x.Id == nodeBId))
            {
                // Indexes are looked up from the first node with each ID, then SwapItems exchanges
                // those two positions.
                var nodeAIndex = ScannerNodes.IndexOf(ScannerNodes.First(x => x.Id == nodeAId));
                var nodeBIndex = ScannerNodes.IndexOf(ScannerNodes.First(x => x.Id == nodeBId));
                ScannerNodes.SwapItems(nodeAIndex, nodeBIndex);
            }
            // 若交換雙方皆不存在於兩個集合當中則回傳 false
            else
                return false;

            // True means both IDs were found in the same role list and were exchanged.
            return true;
        }

        /// <summary>
        /// 獲取 Scanner 節點元素
        /// </summary>
        public Guid GetScanneNodeByIndex(int index)
        {
            // An out-of-range index, negative or at least Count, returns Guid.Empty instead of
            // throwing.
            if (ScannerNodes.Count() > index && index >= 0)
                return ScannerNodes[index].Id;
            else
                return Guid.Empty;
        }

        /// <summary>
        /// 獲取 Adapter 節點元素
        /// </summary>
        public Guid GetAdapterNodeIdByIndex(int index)
        {
            // Same bounds rule as the scanner lookup: e.g. with 3 adapters, index 3 returns
            // Guid.Empty.
            if (AdapterNodes.Count() > index && index >= 0)
                return AdapterNodes[index].Id;
            else
                return Guid.Empty;
        }
    }
}
