/*
 * Finds a device node's master-side fieldbus connection and wraps it in a DataExNetworkInfo. That
 * info either goes to IsCurrentDataExchangeExistEvent subscribers, to ask whether a data exchange
 * table already exists, or to DataExchangeExecute, to build one. The file also keeps a node's
 * controller module and virtual rack in step with rack collection changes. On removing the
 * attached CPU, it unsubscribes from function card changes and stashes cloned function card
 * connections. It then deletes those ports from the diagram container and clears the function card
 * list. The cloning must run first, because it reads that list and the live connections.
 */
using PelreLin.DranoVel.Common.Utility.Extension;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.NetworkTopology.Base;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Product;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.ProjectFile.Latest;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;
using PelreLin.DIAStudio.UIFramework;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using DevExpress.Diagram.Core;
using DevExpress.Xpf.Diagram;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xaml;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    ///  一個"網路拓樸" 的ViewModel
    /// </summary>
    public partial class NetworkTopologyViewModel : Base.NetworkTopologyViewModel, INetworkFileInfo, IDisposable, ICommandRerouter, INotifyPropertyChanged
    {
        /// <summary>
        /// 是否已存在DataExchange
        /// </summary>
        public Boolean IsCurrentDataExchangeExist(IDevice selectedDevice
            , FieldbusType curFieldbusType)
        {
            Boolean tmpReturnResult = false;
            //拿到當前設備節點
            var currentNode = NetworkDevices.FirstOrDefault(x => x.DeviceId == selectedDevice.ID.ToString());
            // Nodes are matched by comparing DeviceId with the device ID's string form; an
            // unmatched device simply reports no data exchange.
            if (currentNode == null)
            {
                //NOTE:正常不會發生拿不到節點
                return false;
            }
            //判斷所有的Conn是啥類型
            var currentFreldBusConnection = currentNode.ConnectionStatus.Connections.Find(conn => conn.ConnectedPortInfoCollection.Any(nwInfo => nwInfo.FieldbusType == curFieldbusType) && conn.ConnectedPortInfoCollection.All(nwInfo => nwInfo.IsMaster) == true);
            // A connection qualifies only if at least one port info has the requested fieldbus
            // type and every port info is a master. A connection mixing master and slave port
            // infos is skipped, and the first qualifying one wins.
            if (currentFreldBusConnection == null)
            {
                //找不到此連線類型的資訊，就乾脆略過
                return false;
            }
            // Only the first network info for that port and fieldbus type is used.
            var networkInfo = NetworkDataAPI.GetNetworkInfoList(currentNode, currentFreldBusConnection.PortID, curFieldbusType).FirstOrDefault();
            // Despite its name, this holds the data exchange struct version; it stays 0 when no
            // network info is found.
            int nwOffset = 0;
            if (networkInfo != null)
            {
                nwOffset = networkInfo.DataExchStructVersion;
            }
            // Unlike the build path below, NetworkLine is left unset here, so subscribers get only
            // the fieldbus type, version, master port and node.
            var dataExInfo = new DataExNetworkInfo()
            {
                FieldbusType = curFieldbusType,
                DataExchStructVersion = nwOffset,
                MasterPortId = currentFreldBusConnection.PortID,
                Master = currentNode
            };
            // With no subscribers the null-conditional invoke yields null, which ?? turns into
            // false. With several subscribers, only the last handler's return value counts.
            tmpReturnResult = IsCurrentDataExchangeExistEvent?.Invoke(dataExInfo) ?? false;
            return tmpReturnResult;
        }

        /// <summary>
        /// 建置指定DataExchange列表
        /// </summary>
        public void CreateSpecifiedDataExchangeTable(IDevice selectedDevice
            , FieldbusType curFieldbusType)
        {
            //拿到當前設備節點
            var currentNode = NetworkDevices.FirstOrDefault(x => x.DeviceId == selectedDevice.ID.ToString());
            if (currentNode != null)
            {
                //判斷所有的Conn是啥類型
                var currentFreldBusConnection = currentNode.ConnectionStatus.Connections.FirstOrDefault(conn => conn.ConnectedPortInfoCollection.Any(nwInfo => nwInfo.FieldbusType == curFieldbusType) && conn.ConnectedPortInfoCollection.All(nwInfo => nwInfo.IsMaster) == true);
                // When no master connection of this fieldbus type exists, the method returns
                // without building anything and without reporting it.
                if (currentFreldBusConnection == null)
                {
                    //找不到此連線類型的資訊，就乾脆略過
                }
                else
                {

                    // The line must carry the same fieldbus type and map this device's ID string
                    // to the master port. For example, device "5" on port 2 picks the line whose
                    // dictionary has "5" → 2. ContainsKey guards the indexer against a missing
                    // key, and curLine stays null if no line matches.
                    var curLine = NetworkLines.FirstOrDefault(line => ((line.FieldbusType == curFieldbusType) && (line.DeviceIndexDictionary.ContainsKey(selectedDevice.ID.ToString()) && line.DeviceIndexDictionary[selectedDevice.ID.ToString()] == currentFreldBusConnection.PortID)));
                    var networkInfo = NetworkDataAPI.GetNetworkInfoList(currentNode, currentFreldBusConnection.PortID, curFieldbusType).FirstOrDefault();
                    int nwOffset = 0;
                    if (networkInfo != null)
                    {
                        nwOffset = networkInfo.DataExchStructVersion;
                    }
                    var dataExInfo = new DataExNetworkInfo()
                    {
                        FieldbusType = curFieldbusType,
                        DataExchStructVersion = nwOffset,
                        MasterPortId = currentFreldBusConnection.PortID,
                        NetworkLine = curLine,
                        Master = currentNode
                    };

                    // Builds the table from the assembled info, which here also carries the
                    // matched network line.
                    DataExchangeExecute(dataExInfo);

                }


            }
        }

        /// <summary>
        /// Called with the master device ID and the change arguments of a rack module collection;
        /// only CPU modules affect the node.
        /// </summary>
        public void CheckAndUpdateMainRack(string masterDeviceId, NotifyCollectionChangedEventArgs eventArgs, IControllerModuleBase controllerModule, IVirtualRack virtualRack)
        {
            var devModel = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == masterDeviceId);
            if (devModel != null && controllerModule != null)
            {
                // Only Add and Remove are handled; Replace, Move and Reset leave the node
                // unchanged.
                if (eventArgs.Action == NotifyCollectionChangedAction.Add)
                {
                    if (controllerModule.ModuleType == HWProductFunction.CPU)
                    {
                        // The first CPU added wins; a further CPU added while one is attached is
                        // ignored.
                        if (devModel.ControllerModule == null)
                        {
                            // The casts require the concrete ControllerModuleBase and VirtualRack
                            // types; any other implementation throws InvalidCastException.
                            devModel.ControllerModule = (ControllerModuleBase)controllerModule;
                            devModel.VirtualRack = (VirtualRack)virtualRack;
                            // Subscribes so that function card changes on this CPU are pushed to
                            // CheckAndUpdateCPUFunctionCard.
                            devModel.ControllerModule.Event_ChangeFunctionCard = devModel.ControllerModule.Event_ChangeFunctionCard + CheckAndUpdateCPUFunctionCard;
                        }
                    }
                }
                else if (eventArgs.Action == NotifyCollectionChangedAction.Remove)
                {
                    if (controllerModule.ModuleType == HWProductFunction.CPU)
                    {
                        // ReferenceEquals ensures that only the exact instance attached earlier is
                        // detached, not another CPU of the same type.
                        if (devModel.ControllerModule != null && ReferenceEquals(devModel.ControllerModule, controllerModule))
                        {
                            // The handler must be removed before the reference is cleared, or the
                            // module would keep calling back into this view model.
                            devModel.ControllerModule.Event_ChangeFunctionCard = devModel.ControllerModule.Event_ChangeFunctionCard - CheckAndUpdateCPUFunctionCard;
                            devModel.ControllerModule = null;
                            devModel.VirtualRack = null;
                            // Runs before the ports are deleted and the list cleared, since both
                            // are read to build the clones.
                            this.CheckAndCloneFcConnectionInfos(ref devModel);
                            // The CPU's diagram container is found by a Uid equal to the device ID
                            // and may be null.
                            var containerOfCurCPU = Items.OfType<DiagramContainer>().FirstOrDefault(item => item.Uid == devModel.DeviceId);
                            //首先清除所有FunctionCard元件上的連線
                            devModel.NetworkFunctionCardInfoList.ForEach(fcInfo =>
                            {
                                this.DeleteFunctionCardPortOfCPU(devModel, containerOfCurCPU, fcInfo);
                            });
                            //再把 networkFunctionCardInfoList 給clear 掉
                            devModel.NetworkFunctionCardInfoList.Clear();
                        }
                    }
                }
            }
            else
            {
                // Each missing input is logged separately, then one error list entry is shown for
                // both cases.
                if (devModel == null)
                {
                    NWMessageLog.WriteErrorLogMessage(true, true, $"devModel is null");
                }
                if (controllerModule == null)
                {
                    NWMessageLog.WriteErrorLogMessage(true, true, $"controllerModule is null");
                }
                // controllerModule?.ModuleName passes null as the source name when the module
                // itself is missing.
                fileFormatRepositoy.ShowMessageInErrorListLayout(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("BOP_MODULE_SYSCHRONIZE_FAILED"), UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"), controllerModule?.ModuleName);
            }
        }

        /// <summary>
        /// 檢查舊的控制器模組上連接信息
        /// 並且將連線暫存起來
        /// </summary>
        private void CheckAndCloneFcConnectionInfos(ref NetworkNodeInfo devModel)
        {
            // Function cards without a connection on their port are skipped and get no stored
            // clone.
            foreach (var fcInfo in devModel.NetworkFunctionCardInfoList)
            {
                // The type pattern both filters out a null FirstOrDefault result and binds the
                // match.
                if (devModel.ConnectionStatus.Connections.FirstOrDefault(conn => fcInfo.PortId == conn.PortID) is ConnectionInfo connInfo)
                {
                    // Replaces any earlier clone collection, so repeated calls don't accumulate
                    // stale entries on the connection.
                    connInfo.ClonedNetworkInfos = new ObservableCollection<ClonedNetworkInfo>();
                    foreach (var connectedPortInfoCollection in connInfo.ConnectedPortInfoCollection)
                    {
                        // Copies each property value of the connected port info into a separate
                        // ClonedNetworkInfo that is kept on the connection.
                        var clonedNetworkInfo = new ClonedNetworkInfo()
                        {
                            InterfaceType = connectedPortInfoCollection.InterfaceType,
                            FieldbusType = connectedPortInfoCollection.FieldbusType,
                            StationInfo = connectedPortInfoCollection.StationInfo,
                            DataExchStructVersion = connectedPortInfoCollection.DataExchStructVersion,
                            DefaultStationInfo = connectedPortInfoCollection.DefaultStationInfo,
                            IPAddress = connectedPortInfoCollection.IPAddress,
                            DefaultIPAddress = connectedPortInfoCollection.DefaultIPAddress,
                            StationSubInfo = connectedPortInfoCollection.StationSubInfo,
                            IsMaster = connectedPortInfoCollection.IsMaster,
                            IsInvalidData = connectedPortInfoCollection.IsInvalidData,
                            Name = connectedPortInfoCollection.Name,
                        };
                        connInfo.ClonedNetworkInfos.Add(clonedNetworkInfo);
                    }
                    // Stores the connection, with its clones, keyed by the function card info it
                    // belongs to.
                    devModel.ClonedFunctionCardConnectionInfos.Add(fcInfo, connInfo);
                }
            }
        }
    }
}
