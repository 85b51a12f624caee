/*
 * Checks and applies name and IP address changes for modules and buses on an EtherNetIP network,
 * and builds data-exchange entries that pair a scanner with adapters. Modules are found through a
 * BuildingBlock (node, module and port ids) matched against the class's Nodes and each EIP node's
 * CommunicationModuleBaseList. The rename and address setters scan all nodes or buses for clashes
 * before writing anything, and they report problems as MyResult failures rather than exceptions.
 * AddDataExchangeInfo reads connection data from the adapter's EDS and adds a row set to the
 * scanner's table for one bus, with extra sizing for AS RTU adapters. AutoAddDataExchangeInfo
 * picks the next adapter to pair: it first tries a new connection through CanAddConnection and
 * AddConnection, then falls back to connections already on the bus and hands them to
 * AddDataExchangeInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherNetIP.Basic;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile.V0008;
using ProtocolType = SolsaVel.Define.Enum.ProtocolType;
using RoughProductSeries = SolsaVel.Define.Enum.RoughProductSeries;

namespace SolsaVel.Network.EtherNetIP
{
    public partial class Network : NetworkBusType
    {
        /// <summary>
        /// Set module or connection devices' ipAddress flag. 
        /// </summary>
        /// <param name="changingNodeUserDefineName">ipAddress is changing node's userDefinedName.</param>
        /// <param name="changingNodeIpAddress">Current module's new ipAddress.</param>
        public MyResult CanModifyIpAdress(string changingNodeUserDefineName, string changingNodeIpAddress)
        {
            // Null, empty or whitespace-only input fails here, before any parsing is attempted.
            if (string.IsNullOrWhiteSpace(changingNodeIpAddress)) return MyResult.Failure("ipAddress is empty");
            try
            {
                // The parse only checks the format, and its value is thrown away. A
                // FormatException turns into the invalid-address message; other exception types
                // are not caught here.
                changingNodeIpAddress.IpAddressStringToUint();
            }
            catch (FormatException)
            {
                return MyResult.Failure(Message.IpAddressInvalid);
            }

            // Collects every module, on every node, that has at least one port whose address
            // equals the requested one.
            var nodeBasicInfoList = GetNodeBasicInfoList();
            var moduleBasicInfoList = new List<ModuleBasicInfo>();
            foreach (var node in nodeBasicInfoList)
            {
                node.ModuleBasicInfoList.ForEach(x =>
                {
                    if (x.PortBasicInfoList.Any(y => y.IpAddress == changingNodeIpAddress)) moduleBasicInfoList.Add(x);
                });
            }

            // Several modules may clash, but only the first one found is named in the message.
            if (moduleBasicInfoList.Any())
                return MyResult.Failure(
                    $"{changingNodeUserDefineName} 欲設定 IP 地址 ({changingNodeIpAddress}) 已與裝置 {moduleBasicInfoList.FirstOrDefault().ModuleUserDefinedName} 重複。");

            return MyResult.OK();
        }

        /// <summary>
        /// 查詢目前所有隸屬於此網路實體下，指定的通訊插卡，
        /// 是否已經存在。
        /// </summary>
        /// <param name="connectionInfo"></param>
        /// <returns>模組本身的資訊。</returns>
        public ModuleBase GetModuleBaseByConnectionInfo(ConnectionInfo connectionInfo)
        {
            // Only the connection's BuildingBlock is used, so connectionInfo must not be null.
            return GetModuleBaseByBuildingBlock(connectionInfo.BuildingBlock);
        }

        /// <summary>
        /// 透過 BuildingBlock 取 ModuleBase
        /// </summary>
        /// <param name="buildingBlock"></param>
        /// <returns></returns>
        public ModuleBase GetModuleBaseByBuildingBlock(BuildingBlock buildingBlock)
        {
            // Returns null when no node has the id, when that node is not an EIP node (through
            // ?.), or when no module has both the module id and a port with the port id. The port
            // id only filters the search; the whole module is returned.
            return (Nodes.FirstOrDefault(x => x.Id.Equals(buildingBlock.NodeId)) as NodeInfo_EIP_Base)
                ?.CommunicationModuleBaseList
                .FirstOrDefault(x => x.Id.Equals(buildingBlock.ModuleId) &&
                                     x.FieldBus.EtherNetIp.PortList.Any(
                                         y => y.Id.Equals(buildingBlock.PortId)));
        }

        /// <summary>
        /// Get next non-repeat ip address.
        /// </summary>
        /// <returns></returns>
        public uint GetNextNotRepeatIp()
        {
            // Returns the first address in _completeIpList order that no node uses. For example,
            // with candidates A, B, C and A and B taken, the result is C.
            var notExistIpList = _completeIpList.Except(GetAllIpUnderNodes());
            if (null != notExistIpList && notExistIpList.Any()) return notExistIpList.First();
            // Reached when every candidate is taken, so the returned start address may already be
            // in use.
            return NodeIpStart;
        }

        public MyResult CanJoin(IEdsInfo edsInfo)
        {
            // True for either an AS or a DVP master.
            var isMasterSeries = IsMasterAsSeries() || IsMasterDvpSeries();
            var isMasterEs3Series = IsMasterDvpEs3Series();
            var masterIsDvpSeries = IsMasterDvpSeries();
            var isAsRtu = edsInfo.IsAsRtu();
            var isAhRtu = edsInfo.IsAhRtu();
            // A DVP ES3 master rejects both AH and AS RTU adapters. This check runs first, so such
            // a master gets "NOT_RTU" rather than the AH-specific message below.
            if (masterIsDvpSeries && isMasterEs3Series && (isAhRtu || isAsRtu))
            {
                return MyResult.Failure("NOT_RTU");
            }

            // Any other AS or DVP master rejects only AH RTU adapters; AS RTU is allowed.
            if (isMasterSeries && isAhRtu)
            {
                return MyResult.Failure("AS_NOT_SUPPORT_AHRTU");
            }

            return MyResult.OK();
        }

        public MyResult TrySetUserDefinedName(Guid moduleId, string newName)
        {
            // The limit counts bytes in Encoding.Default, not characters, so multibyte characters
            // use up more of it.
            if (Encoding.Default.GetBytes(newName).Length > MaxModuleUserDefinedNameByteLen)
            {
                return MyResult.Failure(Message.EIP_SlaveNameTooLong);
            }

            ModuleBase changedModule = null;
            // 此核心網路實體底下列出的所有節點
            foreach (var node in Nodes)
            {
                // Only EIP nodes are checked, so module names on other node types never count as
                // clashes.
                switch (node)
                {
                    // 節點底下可設定的所有模組
                    case NodeInfo_EIP_Base nodeEip:
                        {
                            // 此節點底下的所有通訊模組
                            foreach (var module in nodeEip.CommunicationModuleBaseList)
                            {
                                // 有找到計畫要更改的模組
                                if (module.Id == moduleId)
                                {
                                    // The loop does not stop here, so every other module is still
                                    // compared against the new name. Giving a module its own
                                    // current name is therefore allowed.
                                    changedModule = module;
                                }
                                // 找到的模組名稱和欲更名的名稱相同時，需要離開並且回應錯誤。
                                else if (module.FieldBus.EtherNetIp.UserDefineName == newName)
                                {
                                    // Nothing has been written yet, so a clash leaves all names
                                    // unchanged.
                                    return MyResult.Failure(Message.EipSameModuleName);
                                }
                            }

                            break;
                        }
                }
            }

            // An unknown module id fails even when no name clash was found.
            if (null == changedModule) return MyResult.Failure(Message.SetModuleUserDefinedNameFailed);
            changedModule.FieldBus.EtherNetIp.UserDefineName = newName;

            return MyResult.OK();
        }

        public MyResult TrySetModulePortIpAddress(Guid nodeId, Guid moduleId, int portId, uint trySetIpAddr,
            bool isNeedToCheck = true)
        {
            // Uniqueness is checked across all nodes before the target is looked up. Passing
            // isNeedToCheck false skips this check completely.
            if (isNeedToCheck && GetAllIpUnderNodes().Any(x => x == trySetIpAddr))
            {
                return MyResult.Failure(Message.EipSameIpAddr);
            }

            var node = Nodes.FirstOrDefault(x => x.Id == nodeId) as NodeInfo_EIP_Base;
            if (null != node)
            {
                var changedModule = node.CommunicationModuleBaseList.FirstOrDefault(x => x.Id == moduleId);
                if (null != changedModule)
                {
                    // Only the first port with a matching id is updated.
                    changedModule.FieldBus.EtherNetIp.PortList.FirstOrDefault(x => x.Id == portId).IpAddress =
                        trySetIpAddr;
                    return MyResult.OK();
                }
            }

            // Reached when the node is missing or is not an EIP node, or when the module is not on
            // it.
            return MyResult.Failure(Message.SetIpAddrFailed);
        }

        /// <summary>
        /// 設定 Ether/IP 向量名稱
        /// </summary>
        /// <param name="busId"> 將要被更名的向量 Id</param>
        /// <param name="newName"> 新的名稱字串 </param>
        /// <returns></returns>
        public MyResult TrySetBusName(Guid busId, string newName)
        {
            // Unlike module names, bus names are limited by character count, not bytes.
            if (newName.Length > MaxBusUserDefineNameLen)
            {
                return MyResult.Failure(Message.EipEnterWordMoreThanMaxLength);
            }


            BusInfo changedModule = null;
            // Same scan as the module rename: finding the target does not end the loop, so every
            // other bus name is still checked for a clash.
            foreach (var bus in Buses)
            {
                // 有找到計畫要更改的向量
                if (bus.Id == busId)
                {
                    changedModule = bus;
                }
                // 找到的向量名稱和欲更名的名稱相同時，需要離開並且回應錯誤。
                else if (bus.UserDefineName == newName)
                {
                    return MyResult.Failure(Message.DonotSetSameNetworkBusName);
                }
            }

            // Fails when no bus has the id, after the name clash checks have passed.
            if (null == changedModule) return MyResult.Failure(Message.SetNetworkBusNameFailed);
            changedModule.UserDefineName = newName;

            return MyResult.OK();
        }

        /// <summary>
        /// Check if a connection is exist, if is not exist, add new connection with default value set.
        /// 新增到網路時，自動新增資料交換項目時
        /// 取數量當作預設值，是曾經發生不知道哪邊出 Bug EDS 上設定的輸入數量會等於最大連線數量，造成網路有
        /// 存在超出存容量的字節數的資料交換項設定，並且無法顯示。 
        /// </summary>
        /// <param name="busId"></param>
        /// <param name="scannerBuildingBlock"></param>
        /// <param name="adapterBuildingBlock"></param>
        /// <returns></returns>
        public Guid AddDataExchangeInfo(Guid busId, BuildingBlock scannerBuildingBlock, BuildingBlock adapterBuildingBlock)
        {
            // The scanner's EDS gives the connection limit passed to the table; the adapter's EDS
            // gives the candidate connections.
            var scanner = GetModuleBaseByBuildingBlock(scannerBuildingBlock);
            var adapter = GetModuleBaseByBuildingBlock(adapterBuildingBlock);
            var maxConnectionQty = EdsReader.GetMaxConnection(scanner.FieldBus.EtherNetIp.EdsInfo);
            var allConnection = EdsReader.GetAllConnection(adapter.FieldBus.EtherNetIp.EdsInfo, true);
            var tsTagList = GetTagList();
            // When every adapter connection is tag-based and there are no tags, nothing can be
            // added. An empty list also passes All, so with no connections and no tags the method
            // returns here; with tags it returns on the next line.
            if (allConnection.All(x => EdsReader.IsTagConnection(x)) && !tsTagList.Any()) return Guid.Empty;
            if (!allConnection.Any()) return Guid.Empty;
            // Builds a display label such as "ProdName (v1.2)" from the adapter EDS product name
            // and revisions.
            var device = adapter.FieldBus.EtherNetIp.EdsInfo.Device.ProdName + " (v" + adapter.FieldBus.EtherNetIp.EdsInfo.Device.MajRev + "." +
                         adapter.FieldBus.EtherNetIp.EdsInfo.Device.MinRev + ")";
            var remoteNodeName = adapter.FieldBus.EtherNetIp.UserDefineName;
            var remoteNodePort = adapter.FieldBus.EtherNetIp.PortList.FirstOrDefault(x => x.Id == adapterBuildingBlock.PortId);
            if (null == remoteNodePort) return Guid.Empty;
            var remoteNodeEds = adapter.FieldBus.EtherNetIp.EdsInfo;
            var scannerVector = scanner.FieldBus.EtherNetIp.DataExchangeBehavior.DataExchangeTableList
                .FirstOrDefault(x => x.BusId.Equals(busId));
            // A scanner with no table for this bus cannot take the entry.
            if (scannerVector == null) return Guid.Empty;
            
            MyResult<IDataExchangeInfo> addRes = null;
            // Tag 論質
            if (EdsReader.IsTagConnection(allConnection.First()))
            {
                if (tsTagList.Any())
                {
                    // Adds the first tag connection, then replaces its default tag settings with
                    // the current tag list.
                    addRes = scannerVector.AddNewDataExchangeInfo(
                        maxConnectionQty,
                        adapterBuildingBlock,
                        device, remoteNodeName, remoteNodePort.IpAddress, remoteNodeEds,
                        allConnection.First());
                    if (!addRes.Result)
                    {
                        // more than scanner max connections.
                        Log.Write(Define.Enum.Level.Error, addRes.ErrorMessage);
                        return Guid.Empty;
                    }

                    if (EdsReader.IsTagConnection(allConnection.First()))
                    {
                        scannerVector.ChangeDefaultTagConnection(addRes.ReturnValue, allConnection.First().Number, tsTagList);
                    }
                }
                else
                {
                    // With no tags, this uses the first non-tag connection. Because the check
                    // above already returned when all connections are tag-based, at least one
                    // exists here.
                    addRes = scannerVector.AddNewDataExchangeInfo(
                        maxConnectionQty, 
                        adapterBuildingBlock,
                        device, remoteNodeName, remoteNodePort.IpAddress, remoteNodeEds,
                        allConnection.FirstOrDefault(x => !EdsReader.IsTagConnection(x)));
                    if (!addRes.Result)
                    {
                        // more than scanner max connections.
                        Log.Write(Define.Enum.Level.Error, addRes.ErrorMessage);
                        return Guid.Empty;
                    }
                }
            }
            else
            {
                // add default connection.
                addRes = scannerVector.AddNewDataExchangeInfo(
                    maxConnectionQty, 
                    adapterBuildingBlock, 
                    device, remoteNodeName, remoteNodePort.IpAddress, remoteNodeEds,
                    allConnection.FirstOrDefault(x => !EdsReader.IsTagConnection(x)));
                if (!addRes.Result)
                {
                    // more than scanner max connections.
                    Log.Write(Define.Enum.Level.Error, addRes.ErrorMessage);
                    return Guid.Empty;
                }
            }

            // Adds up the register word counts (input or output, following rowType) of every
            // non-main module in the AS node, then doubles the sum to get bytes. For example,
            // expansion modules of 3 and 5 words give 16.
            uint GetTotalLength(NodeInfo_AS nodeInfoAs, DataExchangeInfoRowTypeOptions rowType)
            {
                uint total = 0;
                foreach (var target in nodeInfoAs.GetAllModuleInfoList())
                {
                    if (!target.IsMainModule)
                    {
                        if (rowType == DataExchangeInfoRowTypeOptions.Input)
                        {
                            total += target.Modulebase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input
                                .WordCountFillSize;
                        }
                        else
                        {
                            total += target.Modulebase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output
                                .WordCountFillSize;
                        }
                    }
                }

                return total * 2;
            }

            // 對 AS 主站時特別處理...
            // 如果 Adapter 是 AsRtu 
            if (addRes.ReturnValue.RemoteRowType == DataExchangeRemoteRowType.MAX_384_Byte)
            {
                // The adapter must be an AsRtu node; otherwise the method returns Guid.Empty.
                var adapterNode = Nodes.OfType<NodeInfo_EIP_AsRtu>()
                    .FirstOrDefault(x => x.Id == adapterBuildingBlock.NodeId);
                if (null == adapterNode)
                {
                    return Guid.Empty;
                }

                var nodeInfoAs = adapterNode.NodeInfoShell as NodeInfo_AS;
                foreach (var row in addRes.ReturnValue.Rows)
                {
                    if (row is IDataExchangeInfoRow_AsRtu asRow)
                    {
                        decimal addr = 0;
                        // Input rows start at the main module's input StartValue and take their
                        // size from the T→O (target to originator) fields. Output rows use the
                        // output start value and the O→T fields.
                        if (asRow.RowType == DataExchangeInfoRowTypeOptions.Input)
                        {
                            asRow.LocalStartAddressInteger =
                                nodeInfoAs.GetMainModuleBase().FieldBus.HardwareConfiguration.Register.DeviceRange.Input
                                    .StartValue;
                            addr = EdsReader.GetQuantity(addRes.ReturnValue.SelectConnection.TtoOSizeField,
                                addRes.ReturnValue.SelectConnection.TtoOSize, addRes.ReturnValue.SelectConnection.TtoOFormatField,
                                addRes.ReturnValue.SelectConnection.TtoOFormat, out var paramN);
                        }
                        else
                        {
                            asRow.LocalStartAddressInteger =
                                nodeInfoAs.GetMainModuleBase().FieldBus.HardwareConfiguration.Register.DeviceRange
                                    .Output.StartValue;
                            addr = EdsReader.GetQuantity(addRes.ReturnValue.SelectConnection.OtoTSizeField,
                                addRes.ReturnValue.SelectConnection.OtoTSize, addRes.ReturnValue.SelectConnection.OtoTFormatField,
                                addRes.ReturnValue.SelectConnection.OtoTFormat, out var paramN);
                        }

                        // The size is the EDS quantity plus the expansion bytes. For example, 32
                        // from the EDS plus 16 from the modules gives 48. All three arguments get
                        // the same value, so the quantity is fixed.
                        var totalLength = addr + GetTotalLength(nodeInfoAs, asRow.RowType);
                        asRow.Quantity.UpdateValueAndRange(totalLength, totalLength, totalLength);
                    }
                }
            }

            // Returns the id of the new entry. Every failure path above returns Guid.Empty
            // instead.
            return addRes.ReturnValue.Id;
        }

        /// <summary>
        /// 自動化連線加入邏輯。
        /// 先處理當前 Connection 需要加入的 Row。
        /// </summary>
        /// <param name="dataExchangeTable"></param>
        /// <param name="scannerBuildingBlock"></param>
        /// <returns></returns>
        public Guid AutoAddDataExchangeInfo(IDataExchangeTable dataExchangeTable, BuildingBlock scannerBuildingBlock)
        {
            // The scanner's connection supplies the BusId used for the whole search.
            var scannerConnection =
                Connections.FirstOrDefault(x => x.BuildingBlock.Equals(scannerBuildingBlock));
            // Ids of AsRtu nodes, used in the last fallback pass.
            var asList = Nodes.Where(x => x is NodeInfo_EIP_AsRtu).Select(x => x.Id);
            foreach (var node in Nodes)
            {
                // Skips the scanner's own node and any node that is not an EIP node.
                if (node is NodeInfo_EIP_Base nodeEip && !node.Id.Equals(scannerBuildingBlock.NodeId))
                {
                    foreach (var module in nodeEip.CommunicationModuleBaseList)
                    {
                        if (module.FieldBus.EtherNetIp != null)
                        {
                            foreach (var port in module.FieldBus.EtherNetIp.PortList)
                            {
                                // Each port of each module becomes a candidate building block.
                                var blk = new BuildingBlock
                                {
                                    NodeId = node.Id,
                                    ModuleId = module.Id,
                                    PortId = port.Id,
                                    Protocol = ProtocolType.EtherNetIp
                                };
                                // 已經有一樣的隸屬關係，不用再加了。
                                if (dataExchangeTable.DataExchangeInfoList.Any(x =>
                                    x.BuildingBlock.Equals(blk)))
                                {
                                    continue;
                                }

                                // The first candidate accepted by CanAddConnection is added. If
                                // AddConnection then fails, the method gives up with Guid.Empty
                                // and tries no other ports.
                                if (CanAddConnection(blk, false, scannerConnection.BusId).Result)
                                {
                                    var res = AddConnection(scannerConnection.BusId, blk);
                                    if (res.Result)
                                    {
                                        return res.ReturnValue;
                                    }

                                    return Guid.Empty;
                                }
                            }
                        }
                    }
                }
            }

            // 加入順序：
            // 1. 與 Addpt 在同一台模組內加入；
            // 2. 與 Addpt 在同一 Bus 內加入(包含 AS 及 AsRtu)；
            // 3. 有其它隸屬設定在此 Bus 內者依順序加入。
            // ※ 能加入的設定不會出現在清單內。

            var existConnections = Connections
                .Where(x => x.BusId.Equals(scannerConnection.BusId) && !x.BuildingBlock.Equals(scannerBuildingBlock))
                .ToList();
            foreach (var connection in existConnections)
            {
                // First pass: add a table entry for the first connection that has none yet.
                if (!dataExchangeTable.DataExchangeInfoList.Any(x =>
                    x.BuildingBlock.Equals(connection.BuildingBlock)))
                {
                    return AddDataExchangeInfo(dataExchangeTable.BusId, scannerBuildingBlock, connection.BuildingBlock);
                }
            }

            // Reached only when every existing connection already has an entry. It adds another
            // entry for the first connection whose node is not AsRtu.
            foreach (var connection in existConnections)
            {
                if (!asList.Any(y => y.Equals(connection.BuildingBlock.NodeId)))
                {
                    return AddDataExchangeInfo(dataExchangeTable.BusId, scannerBuildingBlock, connection.BuildingBlock);
                }
            }

            // 找不到可以自動新增的隸屬項目？ 
            Log.Write(Define.Enum.Level.Error, Message.CannotFindAnyAdapter);
            // Reached when there are no usable ports and every remaining connection is on an AsRtu
            // node, or when there are no other connections at all.
            return Guid.Empty;
        }

    }
}
