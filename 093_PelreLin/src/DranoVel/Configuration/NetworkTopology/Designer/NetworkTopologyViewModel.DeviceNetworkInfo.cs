/*
 * Keeps a device's network port data in step with changes to its settings. It switches a
 * controller's port 6 between single and double EIP mode, switches the MODBUS interface of two
 * drive types, and removes connections that are no longer valid after a CANopen work mode change.
 * Each change is made to the node's NetworkInfoCollectionDict, the port entries, the diagram
 * container ports or the network lines, and then the device table rows are refreshed. Small
 * helpers find rows in the open table views, and UpdateDeviceNWInfoOnNetwork matches each project
 * device to its network node before updating it.
 */
using PelreLin.DranoVel.Common.Utility.Extension;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData;
using PelreLin.DranoVel.Configuration.NetworkTopology.Base;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Product;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DIAStudio.UIFramework;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.Output;
using DevExpress.Diagram.Core;
using DevExpress.Mvvm.Native;
using DevExpress.Utils;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Diagram;
using DevExpress.Xpf.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    public partial class NetworkTopologyViewModel : PelreLin.DranoVel.Configuration.NetworkTopology.Base.NetworkTopologyViewModel, INetworkFileInfo, IDisposable, ICommandRerouter, INotifyPropertyChanged
    {
        /// <summary>
        /// Acts only when the requested mode and the node's port 6 entry disagree: single mode with
        /// port 6 present removes it, and double mode with port 6 absent adds it. In every other
        /// case the method changes nothing and the message stays empty.
        /// </summary>
        private void UpdateDVPEX3_EIPPort(NetworkNodeInfo networkNodeInfo, Ethernet2_OperatingMode ethernet2_OperatingMode, out string message)
        {
            // An out parameter must be assigned on every path, so it starts empty; only the
            // single-port branch gives it a text.
            message = string.Empty;

            // Runs before the branch checks, so the toolbar item is rebuilt on every call,
            // including calls that change nothing.
            this.CreateDataExchangeToolBarItem();
            IConnectionInfo devConnInfo;
            NetworkLineInfo syncToBeDeletedConnectionLine;
            if (ethernet2_OperatingMode == Ethernet2_OperatingMode.SingleEipPort && networkNodeInfo.NetworkInfoCollectionDict.ContainsKey((int)Plc_PortId.Port_6))
            {
                // Null entries in Connections are skipped; a null result means nothing is
                // connected on port 6.
                devConnInfo = networkNodeInfo.ConnectionStatus.Connections.Find(conn => conn != null && conn.PortID == (int)Plc_PortId.Port_6);
                if (devConnInfo != null)
                {
                    // The line is fetched before DeleteSingleVerticalConnectorAndUpdateModel runs,
                    // so the event gets the line as it stood before the delete. The value may be
                    // null if no line carries this connection's ID.
                    syncToBeDeletedConnectionLine = this.NetworkLines.FirstOrDefault(line => line.NetworkLineID == devConnInfo?.ID);
                    this.DeleteSingleVerticalConnectorAndUpdateModel(networkNodeInfo, devConnInfo);
                    // The event is raised only when it has a subscriber.
                    this.SyncDeleteDataExchangeEvent?.Invoke(devConnInfo, networkNodeInfo, syncToBeDeletedConnectionLine, this.CANopenNetworkInfos);
                }

                // The diagram container of a device is the one whose Uid equals the node's
                // DeviceId.
                DiagramContainer diagramCPUContainer = this.Items.OfType<DiagramContainer>().FirstOrDefault(item => item.Uid == networkNodeInfo.DeviceId);
                if (diagramCPUContainer != null)
                {
                    // The container ports are updated while port 6 is still in the dictionary,
                    // with isSynchonization false, so the KeyValuePair passed here still holds the
                    // port 6 entry.
                    this.UpdatePortsInCPUContainers(networkNodeInfo, diagramCPUContainer,
                    networkNodeInfo.NetworkInfoCollectionDict.FirstOrDefault((KeyValuePair<int, NetworkInfoCollection> s) => s.Key == (int)Plc_PortId.Port_6),
                    isSynchonization: false);
                }

                // Port 6 is removed only after the container update above, which still needs the
                // entry.
                networkNodeInfo.NetworkInfoCollectionDict.Remove((int)Plc_PortId.Port_6);
                this.UpdateNetworkDeviceTableRowDatas(networkNodeInfo);
                message = UIFrameworkManager.LanguageManager.GetString("NWC_PLC_DOUBLE_EIP_PORT_SWITCH_TO_SINGLE_EIP_PORT");

            }
            else if (ethernet2_OperatingMode == Ethernet2_OperatingMode.DoubleEipPort && !networkNodeInfo.NetworkInfoCollectionDict.ContainsKey((int)Plc_PortId.Port_6))
            {
                // commInfo stays null when the description is not the DDF DeviceDescription type,
                // and then nothing is added.
                CommunicationInfo commInfo = null;
                (networkNodeInfo.DeviceDescription as PelreLin.DranoVel.Product.DDF.DeviceDescription)?.Parser.GetCommunicationInfo(networkNodeInfo.DeviceDescription.CurrentVersion, out commInfo);
                if (commInfo != null)
                {
                    NetworkInfoCollection dvpEX3NetworkInfoCollection = new NetworkInfoCollection();
                    // The port 6 definition comes from the description file's port list for the
                    // current version.
                    PelreLin.DranoVel.Product.DDF.Parser.Port port6 = commInfo.Ports.Find(s => s.Id == (int)Plc_PortId.Port_6);
                    if (port6 != null)
                    {
                        foreach (PelreLin.DranoVel.Product.DDF.Parser.PortItem portItem in port6.PortItems)
                        {
                            FieldbusType fieldbusType;
                            // The protocol text is parsed to FieldbusType, ignoring case. A null
                            // protocol or a name with no matching member gives UnKnown.
                            if (!Enum.TryParse(portItem.Protocol?.ToString(), true, out fieldbusType))
                            {
                                fieldbusType = FieldbusType.UnKnown;
                            }

                            // One NetworkInfo is built for each port item, and each one takes the
                            // port's name.
                            var networkInfo = new NetworkInfo
                            {
                                InterfaceType = (InterfaceType)portItem.Interface,
                                FieldbusType = fieldbusType,
                                IsMaster = portItem.DataExchangeMaster,
                                Name = port6.Name
                            };

                            //IsMaster === DataExchangeMaster  => If it's defined to (true) then it is to be host(master), anothe is slave.  Default value is false
                            switch (portItem.Protocol)
                            {
                                // A ServerClient item gets its default station number, or empty
                                // text when it has none. The default fields copy the initial
                                // station and IP values.
                                case IAProtocolType.ServerClient:
                                    networkInfo.StationInfo = !portItem.DefaultStationNumber.HasValue ? string.Empty : portItem.DefaultStationNumber.ToString();
                                    networkInfo.DefaultStationInfo = networkInfo.StationInfo;
                                    networkInfo.DataExchStructVersion = networkInfo.DataExchStructVersion;
                                    networkInfo.IPAddress = portItem.DefaultIPNumber ?? string.Empty;
                                    networkInfo.DefaultIPAddress = networkInfo.IPAddress;
                                    //When port interface is EIP port -> StationSub won't be used
                                    networkInfo.StationSubInfo = string.Empty;
                                    break;
                                // A TCP item gets only its IP address. Its StationInfo keeps the
                                // initializer's value, and other protocols set only the
                                // initializer fields.
                                case IAProtocolType.TCP:
                                    networkInfo.IPAddress = portItem.DefaultIPNumber ?? string.Empty;
                                    networkInfo.DefaultIPAddress = networkInfo.IPAddress;
                                    networkInfo.DataExchStructVersion = networkInfo.DataExchStructVersion;
                                    networkInfo.StationSubInfo = string.Empty;
                                    break;
                            }

                            dvpEX3NetworkInfoCollection.Add(networkInfo);
                        }

                        // Add cannot hit an existing key here, because this branch runs only when
                        // port 6 is absent.
                        networkNodeInfo.NetworkInfoCollectionDict.Add((int)Plc_PortId.Port_6, dvpEX3NetworkInfoCollection);

                        // When the node maps to a device, that device's StationIP parameter
                        // replaces the description defaults on every new entry, unless the value
                        // is flagged as a format error or out of range.
                        if (this.NetworkModelMappedIDeviceDic.TryGetValue(networkNodeInfo, out IDevice dvpEX3))
                        {
                            DeviceParameterInfo ethernetPortParameter = NetworkParameterItemHelper.GetNWNeedParameter(dvpEX3, Plc_PortId.Port_6.ToString(), networkNodeInfo);
                            if (!ethernetPortParameter.StationIP.IsBufferValueTextFormatErrorOrOutOfRange)
                            {
                                foreach (NetworkInfo networkInfo in dvpEX3NetworkInfoCollection)
                                {
                                    networkInfo.IPAddress = ethernetPortParameter.StationIP.BufferValueText;
                                }
                            }
                        }

                        // Here isSynchonization is true, while the removal branch passes false.
                        DiagramContainer diagramCPUContainer = this.Items.OfType<DiagramContainer>().FirstOrDefault(item => item.Uid == networkNodeInfo.DeviceId);
                        if (diagramCPUContainer != null)
                        {
                            this.UpdatePortsInCPUContainers(networkNodeInfo, diagramCPUContainer,
                            networkNodeInfo.NetworkInfoCollectionDict.FirstOrDefault(s => s.Key == (int)Plc_PortId.Port_6), isSynchonization: true);
                        }

                        this.UpdateNetworkDeviceTableRowDatas(networkNodeInfo);
                    }
                    else
                    {
                        // With no port 6 in the description, only an error is logged and the
                        // dictionary is left unchanged.
                        NWMessageLog.WriteErrorLogMessage(true, true, "DVP-EX3 DDF Communication second EIP port content missing!!");
                    }
                }
            }
        }
        /// <summary>
        /// Follows the MODBUS interface setting of an SOLRADEX-B2 drive. In USB mode the port offers an
        /// RS485 entry next to USB. In RS485 mode that extra entry is removed, and any connection
        /// drawn on it is deleted.
        /// </summary>
        private void UpdateASDB2MODBUSInterface(NetworkNodeInfo recoverModel, IConnectionInfo recoverConnInfo, NetworkInfoCollection nwInfoCollection, string decimalValue, ref PortListTableRowModel portRowModel)
        {
            // decimalValue is compared to the decimal text of the enum's integer value, so text
            // with extra zeros or spaces matches neither branch.
            if (decimalValue == ((int)SOLRADEXModbusPort.USB).ToString())
            {
                // The text is built from the entries present before the RS485 entry may be added
                // below, so an entry added by this call does not show in PortType until a later
                // call.
                StringBuilder portList = new StringBuilder();
                foreach (var nwInfo in nwInfoCollection)
                {
                    portList.AppendFormat("{0}, ", nwInfo.InterfaceType.GetDescription());
                }

                // The trailing ", " is cut off. For example, entries with descriptions A and B
                // give "A, B, ", which becomes "A, B".
                portRowModel.PortType = portList.ToString().Substring(0, portList.Length - 2);

                // The first entry is treated as the USB entry and serves as the template for the
                // RS485 entry.
                var usbNwInfo = nwInfoCollection.FirstOrDefault();

                if (usbNwInfo != null)
                {
                    // The check stops repeated USB calls from adding a second RS485 entry.
                    if (!nwInfoCollection.Any(nwInfo => nwInfo.InterfaceType == InterfaceType.Rs485))
                    {
                        // Station, fieldbus and master settings are copied from the first entry;
                        // the IP address is not copied.
                        NetworkInfo rs485NwInfo = new NetworkInfo
                        {
                            InterfaceType = InterfaceType.Rs485,
                            FieldbusType = usbNwInfo.FieldbusType,
                            StationInfo = usbNwInfo.StationInfo,
                            DefaultStationInfo = usbNwInfo.DefaultStationInfo,
                            DataExchStructVersion = usbNwInfo.DataExchStructVersion,
                            StationSubInfo = usbNwInfo.StationSubInfo,
                            IsMaster = usbNwInfo.IsMaster,
                            IsInvalidData = usbNwInfo.IsInvalidData
                        };

                        nwInfoCollection.Add(rs485NwInfo);
                    }
                }
            }
            else if (decimalValue == ((int)SOLRADEXModbusPort.RS485).ToString())
            {
                // In RS485 mode the port type shows only the first entry's interface.
                portRowModel.PortType = nwInfoCollection.FirstOrDefault()?.InterfaceType.GetDescription();

                // Only the first RS485 entry is removed.
                NetworkInfo rs485NwInfo = nwInfoCollection.FirstOrDefault(nwInfo => nwInfo.InterfaceType == InterfaceType.Rs485);
                if (rs485NwInfo != null)
                {
                    nwInfoCollection.Remove(rs485NwInfo);
                }

                if (recoverConnInfo != null)
                {
                    // The connection is deleted only when its line runs on the RS485 interface.
                    // The warning is shown before the delete.
                    if (this.NetworkLines.FirstOrDefault(line => line.NetworkLineID == recoverConnInfo.ID).InterfaceType == InterfaceType.Rs485)
                    {
                        this.fileFormatRepositoy.ShowMessageInErrorListLayout(
                            ErrorListItemType.Warning,
                            UIFrameworkManager.LanguageManager.GetString("NWC_FCCARD_SYNC_MSG"),
                            UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"),
                            recoverModel.DeviceName);

                        this.DeleteSingleVerticalConnectorAndUpdateModel(recoverModel, recoverConnInfo);
                    }
                }
            }
        }

        /// <summary>
        /// For an SOLRADEX-A2 drive, every entry on the port and the port shape's Tag get the same
        /// interface. When the helper returns null for the value, nothing changes.
        /// </summary>
        private void UpdateASDA2MODBUSInterface(NetworkInfoCollection nwInfoCollection, string decimalValue, DiagramShape portShape)
        {
            // The helper maps the setting text to an interface, and a null result leaves the
            // entries and the shape untouched.
            InterfaceType? changedNWInfo = NetworkDataAPI.GetASDA2MODBUSInterface(decimalValue);
            if (changedNWInfo != null)
            {
                foreach (NetworkInfo nwInfo in nwInfoCollection)
                {
                    nwInfo.InterfaceType = (InterfaceType)changedNWInfo;
                }
                
                if (portShape != null)
                {
                    // The port shape's Tag holds the interface value.
                    portShape.Tag = (InterfaceType)changedNWInfo;
                }
            }
        }

        /// <summary>
        /// Deletes or reroutes a connection that is no longer valid after a CANopen work mode
        /// change. It returns early on null input, on a connection with no drawn line, or when
        /// CheckIsValidCANopenConnect still accepts the line.
        /// </summary>
        private void SyncDeleteConnectionsWhenChangedCANopenWorkMode(NetworkNodeInfo recoverModel, IConnectionInfo recoverConnInfo)
        {
            if (recoverModel == null || recoverConnInfo == null)
            {
                return;
            }

            NetworkLineInfo toBeDeleteLineInfo = this.NetworkLines.FirstOrDefault(line => line.NetworkLineID == recoverConnInfo.ID);
            if (toBeDeleteLineInfo == null)
            {
                return;
            }

            if (CheckIsValidCANopenConnect(recoverModel, toBeDeleteLineInfo))
            {
                return;
            }

            // A device that appears as a value in RTUMasterRelationDict has its line changed
            // together with the related remote RTU instead of being deleted outright.
            if (this.RTUMasterRelationDict.Values.Any(x => string.Equals(x, recoverModel.DeviceId)))
            {
                this.ChangeConnectedLineForCANopenPLCAndRelatedRemoteRTU(recoverModel, toBeDeleteLineInfo);
            }
            else
            {
                this.DeleteSingleVerticalConnectorAndUpdateModel(recoverModel, recoverConnInfo);
            }

            this.UpdateNetworkDeviceTableRowDatas(recoverModel);
            // Focus is cleared only when the network line table is the view currently shown.
            if (this.NetworkTableViewModel?.ContentView is NetworkLineTableView)
            {
                this.NetworkTableViewModel.ClearFocus();
            }

            // The warning is raised only after a line has actually been rerouted or deleted,
            // because every earlier exit returns first.
            this.fileFormatRepositoy.ShowMessageInErrorListLayout(
                ErrorListItemType.Warning,
                UIFrameworkManager.LanguageManager.GetString("NWC_FCCARD_SYNC_MSG"),
                UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"),
                recoverModel.DeviceName);

            this.CreateDataExchangeToolBarItem();
        }

        /// <summary>
        /// Returns the row of the open network line table that matches the device and port. It
        /// returns null when no table is open, when the DataContext is missing or of another type,
        /// or when no row matches. networkLineTableVM is still set whenever the DataContext is a
        /// NetworkLineTableViewModel, even if no row matches.
        /// </summary>
        private DeviceListTableRowModel CheckNetworkLineTableViewOpen(NetworkNodeInfo recoverModel, string portID, out NetworkLineTableViewModel networkLineTableVM)
        {
            DeviceListTableRowModel devRowModel = null;
            networkLineTableVM = null;
            if (this.NetworkTableViewModel?.ContentView != null)
            {
                NetworkLineTableView networkLineTableView = this.NetworkTableViewModel?.ContentView as NetworkLineTableView;
                if (networkLineTableView?.DataContext != null)
                {
                    networkLineTableVM = networkLineTableView.DataContext as NetworkLineTableViewModel;
                    var toBeDeleteCANopenDevModel = networkLineTableVM?.DeviceInfos.FirstOrDefault(x => x.DeviceModel.DeviceId == recoverModel.DeviceId && x.PortID == portID);
                    if (toBeDeleteCANopenDevModel != null)
                    {
                        devRowModel = toBeDeleteCANopenDevModel;
                    }
                }
            }

            return devRowModel;
        }

        /// <summary>
        /// Looks up a port row in the device's multi-table view and returns null when no view
        /// exists for deviceId.
        /// </summary>
        private PortListTableRowModel GetPortRowModel(string deviceId, string portId, FieldbusType? fieldbusType = null)
        {
            if (this.NetworkTableViewModel.DeviceMultiTableViewDict.Count > 0 && this.NetworkTableViewModel.DeviceMultiTableViewDict.ContainsKey(deviceId))
            {
                DeviceMultiTableViewModel devMultiViewModel = this.NetworkTableViewModel.DeviceMultiTableViewDict[deviceId].DataContext as DeviceMultiTableViewModel;
                if (fieldbusType != null)
                {
                    // The row's FieldbusType text only has to contain the description, so a row
                    // that lists several fieldbus types also matches.
                    string fieldbusTypeString = fieldbusType.Value.GetDescription();
                    return devMultiViewModel.GeneralMultiTableVM.NetworkDeviceListTableVM.PortInfos.FirstOrDefault((PortListTableRowModel portModel) =>
                    {
                        return portModel.PortID == portId && portModel.FieldbusType.Contains(fieldbusTypeString);
                    });
                }

                // Without a fieldbus type, the first row with the port ID is returned.
                return devMultiViewModel.GeneralMultiTableVM.NetworkDeviceListTableVM.PortInfos.FirstOrDefault((PortListTableRowModel portModel) =>
                {
                    return portModel.PortID == portId;
                });
            }

            return null;
        }

        /// <summary>
        /// Nodes are matched to project devices by comparing their IDs as text. Project devices
        /// with no matching node are skipped.
        /// </summary>
        public void UpdateDeviceNWInfoOnNetwork()
        {
            if (this.ProjectDevices != null && this.ProjectDevices.Count > 0)
            {
                foreach (IDevice targetDevice in this.ProjectDevices)
                {
                    NetworkNodeInfo networkNodeInfo = this.NetworkDevices.FirstOrDefault(dev => dev.DeviceId == targetDevice.ID.ToString());
                    if (networkNodeInfo == null)
                    {
                        // When no match is found, FirstOrDefault on the dictionary returns a
                        // default pair whose Key is null, so the device is skipped by the check
                        // below.
                        networkNodeInfo = this.networkModelMappedGeneralDeviceDic.FirstOrDefault(query => query.Value.ID.ToString() == targetDevice.ID.ToString()).Key;
                    }
                    
                    if (networkNodeInfo != null)
                    {
                        this.DoUpdateDeviceNWInfoOnNetwork(targetDevice, networkNodeInfo);
                    }
                }
            }
        }
    }
}
