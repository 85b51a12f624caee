/*
 * Keeps the station master's EtherNet/IP data exchange tables in step with the connections on the
 * station's networks. The constructor watches the station's network collection, and each
 * EtherNet/IP network added later gets its connection collection watched too. When a connection is
 * added, removed or replaced, the manager either adds or removes a table on a master module, or
 * adds or removes a slave's info entry in the master main module's tables. For a slave it also
 * attaches or detaches handlers for the slave's name, port IP and rack changes. Those handlers
 * copy names, IP addresses, start addresses and quantities into the matching info entries.
 */
using DataExchangeInfoRowTypeOptions = SolsaVel.ProjectFile.V0008.DataExchangeInfoRowTypeOptions;
using SolsaVel.Define.Enum;
using PelreLin.DIAStudio.Station;
using SolsaVel.Common.Communication;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Define;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.IProjectTreeManager;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using MoreLinq;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Network_EtherNetIP = SolsaVel.Network.EtherNetIP.Network;

namespace PelreLin.DranoVel.Station
{
    public class DataExchangeManager_AS
    {
        /// <summary>
        /// Static, so it is shared by every manager: setting it to false makes all of them ignore
        /// connection changes, while network add and remove events are still handled.
        /// </summary>
        public static bool RaiseCollectionChangedEvents { get; set; } = true;
        /// <summary>
        /// Set once in the constructor; the handlers read its Networks, MasterNode and
        /// node-to-network lookup.
        /// </summary>
        protected Station_AS _station;

        public DataExchangeManager_AS(Station_AS station)
        {
            _station = station;
            // Only Add events hook a network's connections, so networks already in the collection
            // when this runs are not hooked here.
            SubscribeEvent();
        }

        void SubscribeEvent()
        {
            _station.Networks.CollectionChanged += Networks_CollectionChanged;
        }

        #region 檢查所有Network集合中是否有網路加入或刪除 

        /// <summary>
        /// Items that are not EtherNet/IP networks fail the as-cast and are skipped; actions other
        /// than Add and Remove are ignored.
        /// </summary>
        void Networks_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:

                    foreach (var item in e.NewItems)
                    {
                        Network_EtherNetIP network = item as Network_EtherNetIP;
                        if (network != null)
                        {
                            // From now on, connection changes on this network reach
                            // Connections_CollectionChanged.
                            network.Connections.CollectionChanged += Connections_CollectionChanged;
                        }
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:

                    foreach (var item in e.OldItems)
                    {
                        Network_EtherNetIP network = item as Network_EtherNetIP;
                        if (network != null)
                        {
                            network.Connections.CollectionChanged -= Connections_CollectionChanged;
                            // After detaching, every table of each master communication module is
                            // emptied; the null-conditional skips modules that have no EtherNet/IP
                            // part.
                            network.MasterNode.CommunicationModuleBaseList.ForEach(x => x.FieldBus.EtherNetIp?.DataExchangeBehavior.DataExchangeTableList.Clear());
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Decides per connection by its building block's node: if that node is the network's
        /// master, a whole table on the master module is added or removed; otherwise a slave entry
        /// and its event handlers are added or removed.
        /// </summary>
        void Connections_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // When the static switch is off, the event is dropped entirely and nothing is re-run
            // later.
            if (!RaiseCollectionChangedEvents)
                return;

            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:

                    foreach (ConnectionInfo connection in e.NewItems)
                    {
                        // The owning network is found in two steps: the station maps the
                        // connection's node id to a network id, then the EtherNet/IP network with
                        // that Id is picked.
                        Guid networkId = _station.GetNetworkIdByNodeId(connection.BuildingBlock.NodeId, ProtocolType.EtherNetIp);

                        Network_EtherNetIP network = _station.Networks.OfType<Network_EtherNetIP>().FirstOrDefault(x => x.Id == networkId);

                        // Networks in online mode are skipped with continue, so their tables are
                        // left untouched while the other items are still processed.
                        if (network.IsOnlineMode == true) continue;

                        if (network.MasterNode.Id == connection.BuildingBlock.NodeId)
                        {
                            // The master's own connection creates a table on the communication
                            // module named by ModuleId, keyed by the connection's BusId and its
                            // port; PortId must have a value here.
                            network.MasterNode.CommunicationModuleBaseList
                                .FirstOrDefault(x => x.Id.Equals(connection.BuildingBlock.ModuleId)).FieldBus.EtherNetIp.DataExchangeBehavior
                                .AddDataExchangeTable(connection.BusId, connection.BuildingBlock.PortId.Value);
                        }
                        else
                        {
                            // A false result leaves the whole handler with return, so later
                            // connections in the same event are not processed.
                            if (!AddDataExchangeInfoByAddConnection(network, connection)) return;
                        }
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:

                    foreach (ConnectionInfo connection in e.OldItems)
                    {
                        Guid networkId = _station.GetNetworkIdByNodeId(connection.BuildingBlock.NodeId, ProtocolType.EtherNetIp);

                        Network_EtherNetIP network = _station.Networks.OfType<Network_EtherNetIP>().FirstOrDefault(x => x.Id == networkId);
                        if (network.IsOnlineMode == true) continue;

                        if (network.MasterNode.Id == connection.BuildingBlock.NodeId)
                        {
                            // The master's table for this BusId is dropped as a whole, along with
                            // whatever slave entries it held.
                            network.MasterNode.CommunicationModuleBaseList
                                .FirstOrDefault(x => x.Id.Equals(connection.BuildingBlock.ModuleId)).FieldBus.EtherNetIp.DataExchangeBehavior
                                .RemoveDataExchangeTable(connection.BusId);
                        }
                        else
                        {
                            #region 從每個模組的dataExchangeInfo 排除此主站底下子站模組
                            // Every communication module is searched for a table with the
                            // connection's BusId, and entries for this slave building block are
                            // taken out of it.
                            foreach (var moduleBase in network.MasterNode.CommunicationModuleBaseList)
                            {
                                // Modules without an EtherNet/IP part hold no tables and are
                                // passed over.
                                if (moduleBase.FieldBus.EtherNetIp == null) continue;
                                var exchangeTable = moduleBase.FieldBus.EtherNetIp.DataExchangeBehavior.DataExchangeTableList.FirstOrDefault(x => x.BusId.Equals(connection.BusId));
                                if (exchangeTable != null)
                                    exchangeTable.RemoveInfoListByConnectionChanged(connection.BuildingBlock);
                            }
                            #endregion

                            #region 取消Event 連結
                            //取消Event 連結
                            ModuleBase moduleBaseOrigin = network.GetModuleBaseByBuildingBlock(connection.BuildingBlock);
                            // Undoes the subscriptions made in AddDataExchangeInfoByAddConnection,
                            // using the same port filter so only the connection's own port is
                            // detached.
                            moduleBaseOrigin.FieldBus.EtherNetIp.PropertyChanged -= EtherNetIp_PropertyChanged;
                            foreach (PortEtherNetIp portEtherNetIp in moduleBaseOrigin.FieldBus.EtherNetIp.PortList)
                            {
                                if (portEtherNetIp.Id.Equals(connection.BuildingBlock.PortId))
                                    portEtherNetIp.PortChangedIpAddress -= Action_PortIpAdressChanged;
                            }

                            // Rack handlers exist only for AS RTU slaves, so only a node of that
                            // type found on this network is unsubscribed.
                            var nodeAsRtu = network.Nodes.OfType<NodeInfo_EIP_AsRtu>().FirstOrDefault(x => x.Id == connection.BuildingBlock.NodeId);
                            if (nodeAsRtu != null)
                            {
                                var nodeInfoAs = nodeAsRtu.NodeInfoShell as NodeInfo_AS;
                                UnsubscribeRackEvent(nodeInfoAs);
                            }

                            #endregion
                        }
                    }
                    break;
                // A replace is treated as removes of the old items followed by adds of the new
                // ones, so a table or entry at the same BusId is dropped and then built again.
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:

                    //刪除
                    foreach (ConnectionInfo connection in e.OldItems)
                    {
                        Guid networkId = _station.GetNetworkIdByNodeId(connection.BuildingBlock.NodeId, ProtocolType.EtherNetIp);
                        Network_EtherNetIP network = _station.Networks.OfType<Network_EtherNetIP>().FirstOrDefault(x => x.Id == networkId);
                        if (network.IsOnlineMode == true) continue;

                        if (network.MasterNode.Id == connection.BuildingBlock.NodeId)
                        {
                            // The master module is looked up in AllModuleBaseList here, while the
                            // add path uses CommunicationModuleBaseList.
                            network.MasterNode.AllModuleBaseList.FirstOrDefault(x => x.Id.Equals(connection.BuildingBlock.ModuleId)).FieldBus.EtherNetIp.DataExchangeBehavior.RemoveDataExchangeTable(connection.BusId);
                        }
                        else
                        {
                            #region 從每個模組的dataExchangeInfo 排除此主站底下子站模組
                            // Unlike the remove branch, this one walks all modules, not only the
                            // communication modules, and skips those without EtherNet/IP.
                            foreach (var moduleBase in network.MasterNode.AllModuleBaseList)
                            {
                                // Only modules that have an EtherNet/IP part are searched for a
                                // matching table.
                                if (moduleBase.FieldBus.EtherNetIp != null)
                                {
                                    IDataExchangeTable exchangeTable = moduleBase.FieldBus.EtherNetIp.DataExchangeBehavior.DataExchangeTableList.FirstOrDefault(x => x.BusId.Equals(connection.BusId));
                                    if (exchangeTable != null)
                                        exchangeTable.RemoveInfoListByConnectionChanged(connection.BuildingBlock);
                                }
                            }
                            #endregion

                            #region 取消Event 連結
                            //取消Event 連結
                            ModuleBase moduleBaseOrigin = network.GetModuleBaseByBuildingBlock(connection.BuildingBlock);
                            moduleBaseOrigin.FieldBus.EtherNetIp.PropertyChanged -= EtherNetIp_PropertyChanged;
                            foreach (PortEtherNetIp portEtherNetIp in moduleBaseOrigin.FieldBus.EtherNetIp.PortList)
                            {
                                if (portEtherNetIp.Id.Equals(connection.BuildingBlock.PortId))
                                    portEtherNetIp.PortChangedIpAddress -= Action_PortIpAdressChanged;
                            }

                            var nodeAsRtu = network.Nodes.OfType<NodeInfo_EIP_AsRtu>().FirstOrDefault(x => x.Id == connection.BuildingBlock.NodeId);
                            if (nodeAsRtu != null)
                            {
                                var nodeInfoAs = nodeAsRtu.NodeInfoShell as NodeInfo_AS;
                                UnsubscribeRackEvent(nodeInfoAs);
                            }
                            #endregion
                        }
                    }

                    //新增
                    foreach (ConnectionInfo connection in e.NewItems)
                    {
                        Guid networkId = _station.GetNetworkIdByNodeId(connection.BuildingBlock.NodeId, ProtocolType.EtherNetIp);

                        Network_EtherNetIP network = _station.Networks.OfType<Network_EtherNetIP>().FirstOrDefault(x => x.Id == networkId);
                        // As in the Add case, online networks are skipped per item.
                        if (network.IsOnlineMode == true) continue;

                        if (network.MasterNode.Id == connection.BuildingBlock.NodeId)
                        {
                            network.MasterNode.CommunicationModuleBaseList
                                .FirstOrDefault(x => x.Id.Equals(connection.BuildingBlock.ModuleId)).FieldBus.EtherNetIp.DataExchangeBehavior
                                .AddDataExchangeTable(connection.BusId, connection.BuildingBlock.PortId.Value);
                        }
                        else
                        {
                            // Same rule as the Add case: a false result leaves the handler and
                            // skips the remaining new items.
                            if (!AddDataExchangeInfoByAddConnection(network, connection)) return;
                        }
                    }
                    break;
            }
        }

        #endregion

        /// <summary>
        /// 訂閱 與rack 相關事件
        /// </summary>
        /// <param name="nodeInfoAs"></param>
        void SubscribeRackEvent(NodeInfo_AS nodeInfoAs)
        {
            // When the slave main module's input device range gets a new StartValue, every Input
            // row of this slave's entries in the master main module's tables takes that value as
            // its local start address.
            nodeInfoAs.GetMainModuleBase().FieldBus.HardwareConfiguration.Register.DeviceRange.Input.PropertyChanged += delegate (object sender, PropertyChangedEventArgs e)
            {
                // Any other property change on the range is ignored.
                if (e.PropertyName != "StartValue") return;

                // Entries are gathered first, across all tables, by matching the entry's node id
                // to this slave; a slave present in two tables yields two entries.
                BindingListEx<IDataExchangeInfo> list = new BindingListEx<IDataExchangeInfo>();
                foreach (IDataExchangeTable exchangeTable in _station.MasterNode.GetMainModuleBase().FieldBus.EtherNetIp.DataExchangeBehavior.DataExchangeTableList)
                    foreach (IDataExchangeInfo exchangeInfo in exchangeTable.DataExchangeInfoList)
                        if (exchangeInfo.BuildingBlock.NodeId.Equals(nodeInfoAs.Id))
                            list.Add(exchangeInfo);

                foreach (IDataExchangeInfo dataExchangeInfo in list)
                {
                    foreach (IDataExchangeInfoRow row in dataExchangeInfo.Rows)
                    {
                        IDataExchangeInfoRow_AsRtu rowAsRtu = row as IDataExchangeInfoRow_AsRtu;
                        // Example: StartValue changes to 100, so each AS RTU Input row of those
                        // entries gets LocalStartAddressInteger 100; Output rows and rows of other
                        // types are left as they are.
                        if (rowAsRtu != null && rowAsRtu.RowType == DataExchangeInfoRowTypeOptions.Input)
                            rowAsRtu.LocalStartAddressInteger = (sender as IDeviceRangeInformation).StartValue;
                    }
                }
            };

            // Mirror of the input handler: an output StartValue change is copied into the Output
            // rows only.
            nodeInfoAs.GetMainModuleBase().FieldBus.HardwareConfiguration.Register.DeviceRange.Output.PropertyChanged += delegate (object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName != "StartValue") return;

                BindingListEx<IDataExchangeInfo> list = new BindingListEx<IDataExchangeInfo>();
                foreach (IDataExchangeTable exchangeTable in _station.MasterNode.GetMainModuleBase().FieldBus.EtherNetIp.DataExchangeBehavior.DataExchangeTableList)
                    foreach (IDataExchangeInfo exchangeInfo in exchangeTable.DataExchangeInfoList)
                        if (exchangeInfo.BuildingBlock.NodeId.Equals(nodeInfoAs.Id))
                            list.Add(exchangeInfo);

                foreach (IDataExchangeInfo dataExchangeInfo in list)
                {
                    foreach (IDataExchangeInfoRow row in dataExchangeInfo.Rows)
                    {
                        IDataExchangeInfoRow_AsRtu rowAsRtu = row as IDataExchangeInfoRow_AsRtu;
                        if (rowAsRtu != null && rowAsRtu.RowType == DataExchangeInfoRowTypeOptions.Output)
                            rowAsRtu.LocalStartAddressInteger = (sender as IDeviceRangeInformation).StartValue;
                    }
                }
            };

            #region 訂閱 NodeInfo_AS 事件: Rack 改變時 / 新增Rack / 刪除Rack

            #region 當NodeInfoAs 改變時，更新DataExchange Info 總長度，並通知 Station 端處理其他動作
            // Each Subscribe call passes this as its owner, which lets UnsubscribeRackEvent remove
            // the subscription by owner alone.
            System.Action NodeInfoChangedAction = RedrawNodeAction;
            nodeInfoAs.RedrawNodeNotify.Subscribe(this, NodeInfoChangedAction);
            #endregion

            #region 當NodeInfoAs 新增模組(Rack 不變)，更新DataExchange Info 總長度
            // For each added rack, four module notifications (first module added, appended,
            // inserted, removed) are all routed to RedrawNodeAction, so any module change on that
            // rack recomputes the quantities.
            System.Action<AddedRackEventArgs> NodeInfoAddRackAction = delegate (AddedRackEventArgs addedRackArgs)
            {
                // The rack is looked up in RackInfoList by the id carried in the event.
                VirtualRack tempRack = nodeInfoAs.RackInfoList.FirstOrDefault(x => x.Id.Equals(addedRackArgs.RackId));

                System.Action<AddedFirstModuleEventArgs> AddedFirstModuleAction = args =>
                {
                    RedrawNodeAction();
                };
                tempRack.AddedFirstModuleNotify.Subscribe(this, AddedFirstModuleAction);

                System.Action<AppendedModuleEventArgs> AppendModuleAction = args =>
                {
                    RedrawNodeAction();
                };
                tempRack.AppendedModuleNotify.Subscribe(this, AppendModuleAction);

                System.Action<InsertedModuleEventArgs> InsertedModuleAction = args =>
                {
                    RedrawNodeAction();
                };
                tempRack.InsertedModuleNotify.Subscribe(this, InsertedModuleAction);

                System.Action<RemoveModuleEventArgs> RemoveModuleAction = args =>
                {
                    RedrawNodeAction();
                };
                tempRack.RemoveModuleNotify.Subscribe(this, RemoveModuleAction);
            };

            nodeInfoAs.AddedRackNotify.Subscribe(this, NodeInfoAddRackAction);
            // Run once at once for the first rack in RackInfoList so its module events are hooked
            // without waiting for an event; this needs at least one rack. Other racks are hooked
            // only when AddedRackNotify raises them.
            NodeInfoAddRackAction(new AddedRackEventArgs() { RackId = nodeInfoAs.RackInfoList.FirstOrDefault().Id });

            #endregion

            #region 當NodeInfoAs 刪除模組(Rack不變)，再更新DataExchangeInfo 總長度
            // Removing a rack only triggers a recompute; no rack-level unsubscribing happens here.
            System.Action<RemovedRackEventArgs> NodeInfoRemovedRackAction = delegate (RemovedRackEventArgs args)
            {
                RedrawNodeAction();
            };

            nodeInfoAs.RemovedRackNotify.Subscribe(this, NodeInfoRemovedRackAction);
            #endregion

            #region Local

            // Recomputes the quantity of each AS RTU row of this slave's entries as the
            // connection's base size plus the size of the slave's rack modules.
            void RedrawNodeAction()
            {
                BindingListEx<IDataExchangeInfo> list = new BindingListEx<IDataExchangeInfo>();
                foreach (IDataExchangeTable exchangeTable in _station.MasterNode.GetMainModuleBase().FieldBus.EtherNetIp.DataExchangeBehavior.DataExchangeTableList)
                    foreach (IDataExchangeInfo exchangeInfo in exchangeTable.DataExchangeInfoList)
                        if (exchangeInfo.BuildingBlock.NodeId.Equals(nodeInfoAs.Id))
                            list.Add(exchangeInfo);

                foreach (IDataExchangeInfo dataExchangeInfo in list)
                {
                    foreach (IDataExchangeInfoRow row in dataExchangeInfo.Rows)
                    {
                        IDataExchangeInfoRow_AsRtu rowAsRtu = row as IDataExchangeInfoRow_AsRtu;

                        if (rowAsRtu != null)
                        {
                            decimal leftSize = 0;
                            IParamN paramN;
                            if (rowAsRtu.RowType == DataExchangeInfoRowTypeOptions.Input)
                            {
                                // Input rows take their base size from the connection's
                                // target-to-originator size and format fields; output rows take it
                                // from the originator-to-target ones.
                                leftSize = EdsReader.GetQuantity(dataExchangeInfo.SelectConnection.TtoOSizeField,
                                    dataExchangeInfo.SelectConnection.TtoOSize, dataExchangeInfo.SelectConnection.TtoOFormatField,
                                    dataExchangeInfo.SelectConnection.TtoOFormat, out paramN);
                            }
                            else
                            {
                                leftSize = EdsReader.GetQuantity(dataExchangeInfo.SelectConnection.OtoTSizeField,
                                    dataExchangeInfo.SelectConnection.OtoTSize, dataExchangeInfo.SelectConnection.OtoTFormatField,
                                    dataExchangeInfo.SelectConnection.OtoTFormat, out paramN);
                            }

                            // Example: base size 4, and input modules with fill sizes of 2 and 3
                            // words give a rack size of 10, so the row's quantity becomes 14; the
                            // total is passed as all three arguments.
                            decimal rightSize = leftSize + GetRackSize(rowAsRtu.RowType);
                            (rowAsRtu as IDataExchangeInfoRow).Quantity.UpdateValueAndRange(rightSize, rightSize, rightSize);
                        }
                    }
                }
            }

            // Sums the input or output WordCountFillSize of every module of the node that is not a
            // main module.
            uint GetRackSize(DataExchangeInfoRowTypeOptions rowType)
            {
                uint wordCountAll = 0;

                foreach (ModuleInfo moduleInfo in nodeInfoAs.GetAllModuleInfoList())
                {
                    // The main module is not counted in the rack size.
                    if (moduleInfo.IsMainModule == true) continue;

                    if (rowType == DataExchangeInfoRowTypeOptions.Input)
                    {
                        wordCountAll += moduleInfo.Modulebase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize;
                    }
                    else
                    {
                        wordCountAll += moduleInfo.Modulebase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize;
                    }
                }

                // Doubles the word total, for example 5 words gives 10.
                return wordCountAll * 2;
            }

            #endregion
            #endregion
        }

        /// <summary>
        /// 解除與rack相關事件
        /// </summary>
        /// <param name="nodeInfoAs"></param>
        void UnsubscribeRackEvent(NodeInfo_AS nodeInfoAs)
        {
            // Removes, by owner, every subscription made through notify objects in
            // SubscribeRackEvent, covering each rack now in RackInfoList.
            nodeInfoAs.RedrawNodeNotify.Unsubscribe(this);
            nodeInfoAs.AddedRackNotify.Unsubscribe(this);
            nodeInfoAs.RemovedRackNotify.Unsubscribe(this);
            nodeInfoAs.RackInfoList.ForEach(x =>
            {
                x.AddedFirstModuleNotify.Unsubscribe(this);
                x.AppendedModuleNotify.Unsubscribe(this);
                x.InsertedModuleNotify.Unsubscribe(this);
                x.RemoveModuleNotify.Unsubscribe(this);
            });
        }

        /// <summary>
        /// Finds the network whose node's communication modules hold this very port object, matched
        /// by reference, and returns if there is none.
        /// </summary>
        void Action_PortIpAdressChanged(PortEtherNetIp portEtherNet, int id, uint ipAddress)
        {
            Network_EtherNetIP network = _station.Networks.OfType<Network_EtherNetIP>().FirstOrDefault(x => x.Nodes.OfType<NodeInfo_EIP_Base>().Any(
                                       y => y.CommunicationModuleBaseList.Any(z => z.FieldBus.EtherNetIp.PortList.Any(a => a == portEtherNet))));
            if (network == null)
                return;

            // Only the master main module's tables are scanned, as that is where
            // AddDataExchangeInfoByAddConnection puts slave entries.
            foreach (IDataExchangeTable exchangeTable in _station.MasterNode.GetMainModuleBase().FieldBus.EtherNetIp.DataExchangeBehavior.DataExchangeTableList)
            {
                foreach (IDataExchangeInfo exchangeInfo in exchangeTable.DataExchangeInfoList)
                {
                    // Each entry's building block is resolved to its module on the network found
                    // above, and that module's ports are checked for the changed one.
                    ModuleBase moduleBase = network.GetModuleBaseByBuildingBlock(exchangeInfo.BuildingBlock);
                    foreach (PortEtherNetIp portEtherNetIp in moduleBase.FieldBus.EtherNetIp.PortList)
                    {
                        if (portEtherNetIp == portEtherNet)
                        {
                            // Device Port or Adapter port's IP on current BB changed
                            if (portEtherNetIp.Id.Equals(exchangeInfo.BuildingBlock.PortId))
                            {
                                // The entry takes the port's new address only when the changed
                                // port is the one its building block names.
                                exchangeInfo.AdapterIpAddress = portEtherNetIp.IpAddress;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reacts only to UserDefineName changes on an EtherNet/IP part this manager subscribed to,
        /// and copies the new name to every entry whose building block resolves to that same part.
        /// </summary>
        void EtherNetIp_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("UserDefineName"))
            {
                // The network is the one with a communication module whose EtherNet/IP part is the
                // sender; with none, nothing is updated.
                Network_EtherNetIP network = _station.Networks.OfType<Network_EtherNetIP>().FirstOrDefault(x => x.Nodes.OfType<NodeInfo_EIP_Base>().Any(
                    y => y.CommunicationModuleBaseList.Any(z => z.FieldBus.EtherNetIp == sender)));
                if (network == null)
                    return;

                foreach (IDataExchangeTable exchangeTable in _station.MasterNode.GetMainModuleBase().FieldBus.EtherNetIp.DataExchangeBehavior.DataExchangeTableList)
                {
                    foreach (IDataExchangeInfo exchangeInfo in exchangeTable.DataExchangeInfoList)
                    {
                        if (network.GetModuleBaseByBuildingBlock(exchangeInfo.BuildingBlock).FieldBus.EtherNetIp.Equals(sender))
                        {
                            // The sender is read as the EtherNetIP structure type to get the new
                            // name.
                            exchangeInfo.AdapterUserDefineName = (sender as SolsaVel.Network.EtherNetIP.Structure.EtherNetIP).UserDefineName;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 新增關係時，新增&amp;更新DataExchangeInfo資訊
        /// </summary>
        /// <param name="network"></param>
        /// <param name="connection"></param>
        bool AddDataExchangeInfoByAddConnection(Network_EtherNetIP network, ConnectionInfo connection)
        {
            // The slave's module is resolved first; its name handler is attached before any check
            // below, so it stays attached even when the method returns false.
            ModuleBase moduleBase = network.GetModuleBaseByBuildingBlock(connection.BuildingBlock);
            moduleBase.FieldBus.EtherNetIp.PropertyChanged += EtherNetIp_PropertyChanged;

            //訂閱 PortChanged 事件
            foreach (PortEtherNetIp portEtherNetIp in moduleBase.FieldBus.EtherNetIp.PortList)
            {
                if (portEtherNetIp.Id.Equals(connection.BuildingBlock.PortId))
                {
                    // Only the port named by the connection's building block reports IP changes to
                    // this manager.
                    portEtherNetIp.PortChangedIpAddress += Action_PortIpAdressChanged;
                }
            }

            //取得此節點的主模組、PortID
            ModuleBase ModuleBase = network.MasterNode.NodeInfoBase.GetMainModuleBase();
            // The local side of every new entry is the master's main module and the first port in
            // its port list.
            BuildingBlock buildingBlock = new BuildingBlock()
            {
                NodeId = network.MasterNode.Id,
                ModuleId = ModuleBase.Id,
                PortId = ModuleBase.FieldBus.EtherNetIp.PortList.First().Id,
                Protocol = ProtocolType.EtherNetIp
            };

            IDataExchangeTable dataExchangeTable = ModuleBase.FieldBus.EtherNetIp.DataExchangeBehavior.DataExchangeTableList.FirstOrDefault(x => x.BusId.Equals(connection.BusId));
            // The master main module needs a table for this BusId already; without one the caller
            // gets false.
            if (dataExchangeTable == null) return false;

            //新增一筆 DataExchangeInfo 到主站中
            if (!dataExchangeTable.DataExchangeInfoList.Any(x => x.BuildingBlock.Equals(connection.BuildingBlock)))
            {
                // The network creates the entry and returns its id; an empty Guid counts as
                // failure and returns false. An entry already present for this building block
                // skips this block and goes on to the rack subscription.
                Guid guid = network.AddDataExchangeInfo(connection.BusId, buildingBlock, connection.BuildingBlock);
                if (dataExchangeTable == null || guid == Guid.Empty) return false;

                IDataExchangeInfo dataExchangeInfo = dataExchangeTable.DataExchangeInfoList.FirstOrDefault(x => x.Id.Equals(guid));

                // Entries whose remote row type is A_Disp_Bit or A_Disp_Double_Word are left
                // without automatic local offset and connection switching.
                if (dataExchangeInfo.RemoteRowType != DataExchangeRemoteRowType.A_Disp_Bit
                    && dataExchangeInfo.RemoteRowType != DataExchangeRemoteRowType.A_Disp_Double_Word)
                {
                    // The master main module's device type is passed so the table can place the
                    // new entry's local address.
                    dataExchangeTable.AutoOffsetLocalAddressAndAutoSwitchConnection(ModuleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType, guid);
                }
            }

            //依照connection 的nodeId 取得在網路集合中的nodeInfo
            var nodeAsRtu = network.GetConnectedToMasterNodeAsRtuSlaves().FirstOrDefault(x => x.Id == connection.BuildingBlock.NodeId);
            // Only AS RTU slaves connected to the master get rack subscriptions; any other node
            // ends here with success.
            if (nodeAsRtu == null) return true;

            var nodeInfoAs = nodeAsRtu.NodeInfoShell as NodeInfo_AS;
            // Rack handlers are attached last, once the entry exists, so the first recompute finds
            // the entry in the master's tables.
            SubscribeRackEvent(nodeInfoAs);
            return true;
        }
    }
}
