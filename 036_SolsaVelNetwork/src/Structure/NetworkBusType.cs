/*
 * Keeps a network's buses and the connections that tie a port building block to a bus, alongside
 * the node list it inherits. Buses are either created with a generated unique name or restored
 * from a project bus keeping its saved Id. Subclasses supply how connections are added and
 * removed, while lookups here scan Connections by connection Id, bus Id or building block. Each
 * lookup falls back to Guid.Empty, an empty string or null when nothing matches. Removing a bus
 * drops its connections first, and Clear resets the collections and the name counter together.
 */
using SolsaVel.Common.Utility;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Network.Structure
{
    /// <summary>
    /// Subclasses provide connection add and remove, the duplicate IP check, module listing and
    /// project export; this base owns the shared bus and connection lists.
    /// </summary>
    public abstract class NetworkBusType : NetworkBase
    {
        #region 宣告, 建構&解構

        /// <summary>
        /// Counter behind generated bus names; it only moves forward until Clear sets it back to
        /// -1.
        /// </summary>
        private readonly ReferenceInt _autoBusId = new ReferenceInt(-1);

        public NetworkBusType(Guid networkId, IMessageBoxService messageBoxService, Func<bool, (string, string)> getStationDirectoryPath) : base(networkId, messageBoxService, getStationDirectoryPath)
        {
            Buses = new ObservableCollectionEx<BusInfo>();
            Connections = new ObservableCollectionEx<ConnectionInfo>();
            // The copy/cut buffer starts tagged with node as its source kind.
            CopyCutSourceElement = new CopyCutSource() { DataSourceFrom = CopyCutSource.SourceFrom.Node };
        }

        #endregion

        #region 公開方法

        /// <summary>
        /// 匯流排集合
        /// </summary>
        public ObservableCollectionEx<BusInfo> Buses { get; }

        /// <summary>
        /// 設備連線集合
        /// </summary>
        public ObservableCollectionEx<ConnectionInfo> Connections { get; }

        /// <summary>
        /// 初始化資料
        /// </summary>
        public override void Clear()
        {
            // Connections go first so that at no step does a connection still refer to a bus or
            // node already removed.
            Connections.Clear();
            Buses.Clear();
            Nodes.Clear();
            CopyCutSourceElement.Clear();
            // Resetting the counter lets generated names start over once every bus is gone.
            _autoBusId.Value = -1;
        }

        #region 網路匯流排領域

        /// <summary>
        /// 新增網路匯流排
        /// </summary>
        /// <param name="name">名稱</param>
        public Guid AddBus(string name = null)
        {
            // A null or empty name means the caller wants a generated name that no existing bus
            // uses.
            if (String.IsNullOrEmpty(name))
            {
                name = AutoGenerateNetworkBusName();
            }
            // A new bus takes the network's current Protocol, and BusInfo assigns its Id.
            var bus = new BusInfo(Protocol, name);
            Buses.Add(bus);
            return bus.Id;
        }

        /// <summary>
        /// 新增網路匯流排
        /// </summary>
        /// <param name="projectBus">專案 投影 專案路線</param>
        public Guid AddBus(ProjectBus projectBus)
        {
            var bus = new BusInfo(projectBus.Protocol, projectBus.UserDefineName);
            // The saved Id overwrites the new one so that bus Id lookups against
            // ConnectionInfo.BusId match data restored with that Id; the saved name is used as is,
            // with no uniqueness check.
            bus.Id = projectBus.Id;
            Buses.Add(bus);
            return bus.Id;
        }

        /// <summary>
        /// 取出連線清單(匯流排Id和原始連接埠BuildingBlock)
        /// </summary>
        public IEnumerable<(Guid, BuildingBlock)> GetBasicConnectionInfoList()
        {
            // Returns a copy, so callers may change Connections while walking the result.
            var list = new List<(Guid, BuildingBlock)>();
            foreach (var connection in Connections)
            {
                list.Add((connection.BusId, connection.BuildingBlock));
            }
            return list;
        }

        /// <summary>
        /// BuildingBlock取得連線物件
        /// </summary>
        public ConnectionInfo GetConnectionByPortBuildingBlock(BuildingBlock buildingBlock)
        {
            // Returns the first connection whose building block is equal, or null when the port
            // has no connection.
            return Connections.FirstOrDefault(x => x.BuildingBlock.Equals(buildingBlock));
        }

        /// <summary>
        /// BusId取得匯流排名稱
        /// </summary>
        /// <param name="busId">匯流排Id</param>
        public string GetNetworkBusUserDefineNameByNetworkBusId(Guid busId)
        {
            var bus = Buses.FirstOrDefault(x => x.Id == busId);
            // An unknown bus Id yields an empty string rather than null.
            return bus?.UserDefineName ?? String.Empty;
        }

        /// <summary>
        /// ConnId取得BusId
        /// </summary>
        public Guid GetNetworkBusIdByConnectionId(Guid connectionId)
        {
            var conn = Connections.FirstOrDefault(x => x.Id == connectionId);
            // Guid.Empty stands for "no such connection", so callers must test for it before using
            // the result as a bus Id.
            return conn?.BusId ?? Guid.Empty;
        }

        /// <summary>
        /// BuildingBlock取得BusId
        /// </summary>
        public Guid GetNetworkBusIdByPortBuildingBlock(BuildingBlock buildingBlock)
        {
            var conn = Connections.FirstOrDefault(x => x.BuildingBlock.Equals(buildingBlock));
            return conn?.BusId ?? Guid.Empty;
        }

        /// <summary>
        /// 取匯流路線Id和名稱
        /// </summary>
        public IEnumerable<(Guid, string)> GetNetworkBusBasicInfoList()
        {
            // Snapshot of Id and name pairs in the order of Buses.
            var list = new List<(Guid, string)>();
            foreach (var bus in Buses)
            {
                list.Add((bus.Id, bus.UserDefineName));
            }
            return list;
        }

        /// <summary>
        /// 檢查當連線的節點是否已存在
        /// </summary>
        public bool CheckConnectionIsExisted(Guid busId, BuildingBlock buildingBlock)
        {
            // Both the bus and the port must match; the overload below ignores the bus.
            return Connections.Any(x => x.BusId == busId && x.BuildingBlock.Equals(buildingBlock));
        }

        /// <summary>
        /// 檢查當連線的節點是否已存在
        /// </summary>
        public bool CheckConnectionIsExisted(BuildingBlock buildingBlock)
        {
            return Connections.Any(x => x.BuildingBlock.Equals(buildingBlock));
        }

        /// <summary>
        /// 檢查從節點是否有連接主節點
        /// </summary>
        public bool CheckIsConnectMasterNode(IFieldBusNode slaveNode)
        {
            // The master is taken to be the first entry of Nodes; with nodes [A, B], A is the
            // master.
            IFieldBusNode masterNode = Nodes.FirstOrDefault();
            if (masterNode == null) return false;
            // Only the first connection on one of the master's ports counts, even if the master
            // has ports on several buses.
            var masterConnection = Connections.FirstOrDefault(x => x.BuildingBlock.NodeId == masterNode.Id);
            if (masterConnection == null) return false;
            var slaveConnection = Connections.FirstOrDefault(x => x.BuildingBlock.NodeId == slaveNode.Id);
            if (slaveConnection == null) return false;
            // True only when both nodes sit on the same bus; if slaveNode is the master itself,
            // the same connection is found twice and the result is true.
            if (masterConnection.BusId == slaveConnection.BusId)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 修改連線的狀態
        /// </summary>
        public void ChangeConnectorState(Guid connectionId, ConnectionInfo.ConnectionState state)
        {
            var connection = Connections.FirstOrDefault(x => x.Id == connectionId);
            if (connection == null) return;
            var connectionIndex = Connections.IndexOf(connection);
            if (connectionIndex == -1) return;
            // Only the item's State changes; the Connections list itself is left as it is.
            connection.State = state;
        }

        /// <summary>
        /// BuildingBlock刪除路線
        /// </summary>
        /// <returns></returns>
        public bool RemoveConnectionByPortBuildingBlock(BuildingBlock buildingBlock)
        {
            var connection = Connections.FirstOrDefault(x => x.BuildingBlock.Equals(buildingBlock));
            // A port without a connection counts as removed and returns true; otherwise the
            // subclass removal decides the result.
            if (connection == null) return true;
            return RemoveConnectionByConnectionId(connection.Id);
        }

        /// <summary>
        /// 新增連線 由Id建立
        /// </summary>
        public abstract MyResult<Guid> AddConnection(Guid busId, BuildingBlock buildingBlock);

        /// <summary>
        /// 新增連線
        /// </summary>
        public abstract Guid AddConnection(ProjectConnection projectConnection);

        /// <summary>
        /// 新增連線
        /// </summary>
        /// <param name="busId">匯流排Id</param>
        /// <param name="buildingBlockList">連接埠清單</param>
        public abstract void AddConnectionMulti(Guid busId, IList<BuildingBlock> buildingBlockList);

        /// <summary>
        /// 刪除連線
        /// </summary>
        public abstract bool RemoveConnectionByConnectionId(Guid connectionId);

        /// <summary>
        /// 節點Id刪除本身節點和關聯連線
        /// </summary>
        public abstract bool RemoveConnectionByNodeId(Guid nodeId);

        #endregion

        #region 網路區域

        /// <summary>
        /// 依主機位址取該位置目錄路徑
        /// </summary>
        public (string, string) GetStationDirectoryPath(bool useBufferedDir)
        {
            // Invokes the stored path delegate with the flag passed unchanged and returns its pair
            // as is.
            return _GetStationDirectoryPath.Invoke(useBufferedDir);
        }

        /// <summary>
        /// conndId取得連接的連接埠
        /// </summary>
        public BuildingBlock GetLinkPortByConnectionId(Guid connectionId)
        {
            var connectionInfo = Connections.FirstOrDefault(x => x.Id == connectionId);
            if (connectionInfo != null)
            {
                return connectionInfo.BuildingBlock;
            }
            // An unknown connection Id yields null.
            return null;
        }

        /// <summary>
        /// 取得所有模組基底清單
        /// </summary>
        public abstract List<ModuleBase> GetAllModuleBases();

        #endregion

        #region 匯流排領域

        /// <summary>
        /// 依bus Id刪除bus
        /// </summary>
        public bool RemoveBusByBusId(Guid busId)
        {
            // With an unknown busId this is null; the loop below still removes any connections
            // carrying that Id, and the method returns true in every case.
            var bus = Buses.FirstOrDefault(x => x.Id == busId);
            // 1. 刪除bus底下的connection
            var connections = Connections.Where(x => x.BusId == busId).ToList();
            // The matches were copied with ToList first, since removing items while the live Where
            // query is still enumerating Connections would fail.
            Connections.RemoveRange(connections);
            // The bus goes after its connections so that none is left pointing at it.
            Buses.Remove(bus);
            return true;
        }

        #endregion

        /// <summary>
        /// 取得ProjectFile
        /// </summary>
        public abstract ProjectNetworkBase GetProjectNetwork();

        /// <summary>
        /// 檢查是否存在相同的Ip在網路匯流排
        /// </summary>
        /// <param name="busId">匯流排Id</param>
        /// <param name="wantToConnectPortBuildingBlock">連接埠</param>
        /// <returns>是否存在</returns>
        protected abstract bool CheckIsExistSameIpInNetworkBus(Guid busId, BuildingBlock wantToConnectPortBuildingBlock);

        /// <summary>
        /// 自動產生網路匯流排名稱
        /// </summary>
        private string AutoGenerateNetworkBusName()
        {
            string replacedName;
            do
            {
                // Draws counter values until the name is free; if the counter yields 3 while
                // Network_3 exists, the loop draws again. Names of deleted buses are not reused
                // until Clear.
                replacedName = $"Network_{_autoBusId.SafeIncrement()}";
            } while (IsExistSameBusName(replacedName));
            return replacedName;
        }

        /// <summary>
        /// 該busname是否已存在
        /// </summary>
        /// <param name="name">匯流排名稱</param>
        private bool IsExistSameBusName(string name)
        {
            // Exact, case-sensitive match on UserDefineName; an empty bus list gives false.
            return Buses != null && Buses.Any() && Buses.Any(x => x.UserDefineName == name);
        }

        #endregion
    }
}
