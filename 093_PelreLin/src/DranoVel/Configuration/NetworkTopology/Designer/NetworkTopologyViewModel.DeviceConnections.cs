/*
 * Checks and carries out quick connections of selected devices onto horizontal network lines of a
 * topology diagram. CheckIsValidConnect returns an empty string when a proposed connection is
 * allowed, or a message otherwise. ConnectSelectedDevices parses the fieldbus label and runs
 * CANopen pair checks for manual connections. It then collects one selected port per device into a
 * device-to-port dictionary. That dictionary either extends the line already holding a scanned
 * device or fills a default-coloured line through SetHorizontalNWLineModel. It then builds the
 * line connector, lets DoDevicesConnections set port status, vertical connectors and data-exchange
 * events, and raises tree-node and modification events; all steps read and change the shared
 * NetworkLines, NetworkDevices and Items collections.
 */
using DevExpress.Diagram.Core;
using DevExpress.Mvvm;
using DevExpress.Xpf.Diagram;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Base;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.ProjectFile.Latest;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Common.Utility.Extension;
using System.Collections;
using System.Linq.Expressions;
using System.Numerics;
using PelreLin.DranoVel.Communication;
using TreeNode = DevExpress.Xpf.Grid.TreeListNode;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    public partial class NetworkTopologyViewModel : Base.NetworkTopologyViewModel, INetworkFileInfo, ICommandRerouter
    {
        /// <summary>
        /// CheckIs the valid connect.
        /// </summary>
        /// <param name="selectedDevices">The selected devices.</param>
        /// <returns>System.String.</returns>
        private string CheckIsValidConnect(FieldbusType fieldbusType, List<QuickConnectionNetworkDevice> selectedDevices)
        {
            // Only the first selected device found on any line decides which line every selected
            // device is checked against.
            NetworkLineInfo networkLineOfTargetDevice = null;

            foreach (QuickConnectionNetworkDevice device in selectedDevices)
            {
                // DeviceIndexDictionary is keyed by device ID, so a matching key means the device
                // is already connected to that line.
                networkLineOfTargetDevice = NetworkLines.FirstOrDefault(y => y.DeviceIndexDictionary.ContainsKey(device.ID));

                if (networkLineOfTargetDevice != null)
                {
                    break;
                }
            }

            // None of the selected devices is on a line yet, so the devices are checked against
            // each other instead of against a line.
            if (networkLineOfTargetDevice == null)
            {
                // A single device has no partner to check, so only the rule about its position
                // beside the main rack applies, and only under CANopen.
                if (selectedDevices.Count == 1)
                {
                    var device = NetworkDevices.FirstOrDefault(x => x.DeviceId == selectedDevices[0].ID);

                    if (device == null)
                    {
                        return "Cannot find device";
                    }

                    if(device.IsModelRightLeftSideOfMainRack && fieldbusType == FieldbusType.CANopen)
                    {
                        return "NWC_WANING_MESSAGE_SCM_CONNECT_LIMIT";
                    }

                    return string.Empty;
                }

                // Each unordered pair is checked once, with the earlier device passed as master;
                // for devices A, B, C the pairs are (A,B), (A,C), (B,C), and the first failing
                // pair ends the check.
                for (var i = 0; i < selectedDevices.Count - 1; i++)
                {
                    for (var j = i + 1; j < selectedDevices.Count; j++)
                    {
                        var masterDev = NetworkDevices.FirstOrDefault(x => x.DeviceId == selectedDevices[i].ID);
                        var slaveDev = NetworkDevices.FirstOrDefault(x => x.DeviceId == selectedDevices[j].ID);
                        if (masterDev == null || slaveDev == null)
                        {
                            return "Cannot find device";
                        }

                        if (!CheckIsValidSCMConnect(fieldbusType, masterDev, slaveDev))
                        {
                            // The message key depends only on the fieldbus: CANopen gets its own
                            // key, and every other fieldbus shares the second one.
                            if (fieldbusType == FieldbusType.CANopen)
                            {
                                return "NWC_WANING_MESSAGE_SCM_CONNECT_LIMIT";
                            }

                            return "NWC_WANING_MESSAGE_SCM_CONNECT_LIMIT_MODBUS";
                        }
                    }
                }

            }
            else
            {
                // Every selected device, including the one already on the line, is checked against
                // that line rather than against the other devices.
                foreach (QuickConnectionNetworkDevice device in selectedDevices)
                {
                    NetworkNodeInfo connectDevice = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == device.ID);
                    if (connectDevice == null)
                    {
                        return "Cannot find device";
                    }

                    if (!CheckIsValidSCMConnect(fieldbusType, connectDevice, networkLineOfTargetDevice))
                    {
                        if (fieldbusType == FieldbusType.CANopen)
                        {
                            return "NWC_WANING_MESSAGE_SCM_CONNECT_LIMIT";
                        }

                        return "NWC_WANING_MESSAGE_SCM_CONNECT_LIMIT_MODBUS";
                    }
                }
            }

            // An empty result means the connection may go ahead; callers tell success from failure
            // by emptiness alone.
            return string.Empty;
        }

        /// <summary>
        /// Connects the selected devices.
        /// </summary>
        /// <param name="currentFieldbus">The current fieldbus.</param>
        /// <param name="masterList">The master list.</param>
        /// <param name="slaveList">The slave list.</param>
        private void ConnectSelectedDevices(string currentFieldbus, List<QuickConnectionNetworkDevice> masterList, List<QuickConnectionNetworkDevice> slaveList, string scanDeviceId = "", bool? isConnectByScan = null)
        {
            // None marks that the label carried no interface type yet, which lets the fallback
            // below detect it.
            InterfaceType currentInterfaceType = InterfaceType.None;

            // A label such as "Bus (Iface)" yields interface type "Iface" and fieldbus "Bus";
            // IndexOf greater than zero needs at least one character before the parenthesis.
            if (currentFieldbus.IndexOf(LEFT_PARENTHESES) > 0)
            {
                currentInterfaceType = EnumHelper.GetEnumFromDescription<InterfaceType>(currentFieldbus.Split(LEFT_PARENTHESES)[1].Trim().Split(RIGHT_PARENTHESES)[0].Trim());
                currentFieldbus = currentFieldbus.Split(LEFT_PARENTHESES)[0].Trim();
            }

            // The fieldbus type is parsed from the label after any parenthesised suffix has been
            // removed.
            var currentFieldbusType = EnumHelper.GetEnumFromDescription<FieldbusType>(currentFieldbus);

            // When no parenthesised suffix gave an interface type, it is taken from the fieldbus
            // name, and this value is the one passed on to the line model.
            if (currentInterfaceType == InterfaceType.None)
            {
                currentInterfaceType = GetInterfaceTypeFromFieldbusType(currentFieldbus);
            }

            // CANopen compatibility is checked only for manual connections (isConnectByScan null);
            // any failing pair writes a warning naming the master device and returns before any
            // line is changed.
            if (isConnectByScan == null && currentFieldbusType == FieldbusType.CANopen)
            {
                foreach (QuickConnectionNetworkDevice qcDevModel in masterList)
                {
                    var deviceMasterModel = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == qcDevModel.ID);
                    // With slaves present, each master is checked against each slave.
                    if (slaveList != null && slaveList.Count > 0)
                    {
                        foreach (QuickConnectionNetworkDevice slave in slaveList)
                        {
                            var deviceSlaveModel = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == slave.ID);
                            if (!CheckIsValidCANopenConnect(deviceMasterModel, deviceSlaveModel))
                            {
                                fileFormatRepositoy.ShowMessageInErrorListLayout(ErrorListItemType.Warning, UIFrameworkManager.LanguageManager.GetString("NWC_CANOPEN_MODE_ERROR"), UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"), deviceMasterModel.DeviceName);
                                return;
                            }
                        }
                    }
                    else
                    {
                        // Without slaves, masters are checked against one another, so each pair of
                        // distinct masters is checked in both directions.
                        if (masterList.Count > 1)
                        {
                            foreach (QuickConnectionNetworkDevice masterSlave in masterList)
                            {
                                // Skips comparing a master with itself.
                                if (masterSlave.ID != deviceMasterModel.DeviceId)
                                {
                                    var deviceSlaveMasterModel = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == masterSlave.ID);

                                    if (!CheckIsValidCANopenConnect(deviceMasterModel, deviceSlaveMasterModel))
                                    {
                                        fileFormatRepositoy.ShowMessageInErrorListLayout(ErrorListItemType.Warning, UIFrameworkManager.LanguageManager.GetString("NWC_CANOPEN_MODE_ERROR"), UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"), deviceMasterModel.DeviceName);
                                        return;
                                    }
                                }
                            }


                        }
                    }

                }
            }

            //Filter out master ports that are not on the selected line
            //And create a Dictionary to store device index and port id(No children)
            Dictionary<string, int> deviceIndexDict = new Dictionary<string, int>();

            //Handle master device
            masterList.ForEach(master =>
            {
                // Only the first selected port of each device is kept; the ContainsKey guard drops
                // later ones, so a device with ports 1 and 3 selected maps to 1.
                master.Ports.FindAll(port => port.IsSelected)
                .ForEach(port =>
                {
                    if (deviceIndexDict.ContainsKey(master.ID))
                    {
                        return;
                    }

                    deviceIndexDict.Add(master.ID, port.ID);
                });
            });
            //Handle slave device
            slaveList.ForEach(slave =>
            {
                // Slaves follow the same rule, and a device already added as a master keeps its
                // master port.
                slave.Ports.FindAll(port => port.IsSelected)
                .ForEach(port =>
                {
                    if (deviceIndexDict.ContainsKey(slave.ID))
                    {
                        return;
                    }

                    deviceIndexDict.Add(slave.ID, port.ID);
                });
            });

            // No selected port on any device means nothing to connect, so no line model is
            // touched.
            if (deviceIndexDict.Count <= 0)
            {
                return;
            }

            //Determine whether it contains a line of the same fieldbus type, and if so, connect the device to this line
            NetworkLineInfo unconnectedLineModel = null;

            // In scan mode the devices join the line of the same fieldbus that already holds the
            // scan device, defaulting to the CANopen master node ID; only devices missing from it
            // are added and existing ports stay.
            if (isConnectByScan != null && (bool)isConnectByScan)
            {
                if (string.IsNullOrEmpty(scanDeviceId))
                {
                    scanDeviceId = CANopenMasterNodeId;
                }

                unconnectedLineModel = NetworkLines.FirstOrDefault(line => line.FieldbusType == currentFieldbusType && line.DeviceIndexDictionary.ContainsKey(scanDeviceId));
                if (unconnectedLineModel != null)
                {
                    foreach (var item in deviceIndexDict)
                    {
                        if (!unconnectedLineModel.DeviceIndexDictionary.ContainsKey(item.Key))
                        {
                            unconnectedLineModel.DeviceIndexDictionary.Add(item.Key, item.Value);
                        }
                    }
                }
                else
                {
                    // No such line exists yet, so a fresh line is built from a default-coloured
                    // one as in manual mode.
                    unconnectedLineModel = SetHorizontalNWLineModel(currentFieldbusType, deviceIndexDict, currentInterfaceType);
                }
            }
            else
            {
                // Manual connections always fill a default-coloured line and replace its device
                // dictionary.
                unconnectedLineModel = SetHorizontalNWLineModel(currentFieldbusType, deviceIndexDict, currentInterfaceType);
            }

            // The connector is created only after the model's fieldbus, name, colour and devices
            // are set, and the same connector is passed to both calls below.
            DiagramConnector networkLineConnector = SetNetworkLineConnectorByModel(unconnectedLineModel);

            // Masters are processed before slaves, and both share one line model and connector.
            DoDevicesConnections(masterList, unconnectedLineModel, networkLineConnector);
            DoDevicesConnections(slaveList, unconnectedLineModel, networkLineConnector);

            //All ports are on the current line and OK to trigger
            CreateTreeNodeEvent?.Invoke(unconnectedLineModel);

            // When no connector with a dash pattern is left on the diagram, a new default line is
            // created, numbered one past the current count; with two default lines it gets 3.
            if (!Items.OfType<DiagramConnector>().Any(conn => conn.StrokeDashArray != null))
            {
                CreateNewDefaultLine(defaultLines.Count + 1);
            }

            // Signals that the project has changed after the whole connection has been applied.
            IsModify?.Invoke();
        }

        /// <summary>
        /// Do device connection actions
        /// </summary>
        private void DoDevicesConnections(List<QuickConnectionNetworkDevice> deviceList, NetworkLineInfo unconnectedLineModel, DiagramConnector networkLineConnector)
        {
            foreach (var selectedDevice in deviceList)
            {
                // Maps the quick-connection entry back to the topology device by ID.
                var device = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == selectedDevice.ID);
                // Only the first network info for the line's fieldbus is used; a negative index or
                // null second item means the device offers nothing for this fieldbus, and it is
                // skipped.
                var getNetworkInfos = NetworkDataAPI.GetNetworkInfoList(device, unconnectedLineModel.FieldbusType.Value).FirstOrDefault();

                if (getNetworkInfos.Item1 < 0 || getNetworkInfos.Item2 == null)
                {
                    continue;
                }

                var selectedPorts = selectedDevice.Ports.FindAll(port => port.IsSelected);

                foreach (var item in selectedPorts)
                {
                    // Every selected port gets a connection status, even though the line
                    // dictionary keeps only the first one.
                    NetworkDataAPI.SetConnectionStatus(item.ID, unconnectedLineModel, device);
                }

                // The vertical connector is drawn after the port statuses are set on the device.
                ConnectVerticalLineWithPortId(networkLineConnector, device, unconnectedLineModel);

                foreach (var eachPort in selectedPorts)
                {
                    // Each port's entry from the device's connection status, which may be null if
                    // none matches, is passed with the device, line and CANopen infos to
                    // data-exchange subscribers.
                    var connList = device.ConnectionStatus.Connections.FirstOrDefault(connInfo => connInfo.PortID == eachPort.ID);
                    SyncAddDataExchangeEvent?.Invoke(connList, device, unconnectedLineModel, CANopenNetworkInfos);
                }
            }
        }

        /// <summary>
        /// Get specify Network Line Model via given id
        /// </summary>
        /// <param name="lineUid">Indicate line id</param>
        /// <returns>Network Line Model</returns>
        private NetworkLineInfo GetHorizontalNWLineModel(string lineUid)
        {
            // Returns null when no line has the given ID.
            return NetworkLines.FirstOrDefault(line => line.NetworkLineID == lineUid);
        }

        /// <summary>
        /// Set the Horizontal Line Model
        /// </summary>
        /// <param name="currentFieldbusType">Indicate the fieldbus type</param>
        /// <param name="deviceIndexDict">Indicate the content of line device index and port id</param>
        /// <returns></returns>
        private NetworkLineInfo SetHorizontalNWLineModel(FieldbusType currentFieldbusType, IDictionary<string, int> deviceIndexDict = null, InterfaceType currentInterfaceType = InterfaceType.None)
        {
            //line may not existed or port is not on the selected line
            NetworkLineInfo unconnectedLineModel = NetworkLines.FirstOrDefault(line => line.FieldbusColor == NetworkDataAPI.GetDefaultNetworkLineColor());

            // The default-coloured line is the free line this method turns into a real one, and
            // its fieldbus type is overwritten first.
            unconnectedLineModel.FieldbusType = currentFieldbusType;

            int idx = 0;
            // Ethernet-family lines are named from the interface description plus the next index;
            // in data-exchange mode the name is copied from the selected device's line; otherwise
            // the interface type comes from the first dictionary entry.
            if (this.CheckFieldbusIsEthernet(currentFieldbusType))
            {
                unconnectedLineModel.InterfaceType = InterfaceType.Ethernet;
                idx = GetNetworkLineIndex(unconnectedLineModel.InterfaceType.Value);
                unconnectedLineModel.NetworkLineName = $"{EnumHelper.GetDescription(unconnectedLineModel.InterfaceType.Value)}_{idx.ToString()}";
            }
            else if (IsUsedForDataExchange)
            {
                unconnectedLineModel.NetworkLineName = NetworkLineModelOfSelectedDevice.NetworkLineName;
            }
            else
            {
                if (deviceIndexDict.IsAny())
                {
                    SetInterfaceTypeInMODBUSCase(currentFieldbusType, deviceIndexDict.FirstOrDefault(), string.Empty, ref unconnectedLineModel, currentInterfaceType);
                }
                // The index is counted per fieldbus type, so the name reads as the fieldbus
                // description, an underscore and that index.
                idx = GetNetworkLineIndex(unconnectedLineModel.FieldbusType.Value);
                unconnectedLineModel.NetworkLineName = $"{EnumHelper.GetDescription(currentFieldbusType)}_{idx.ToString()}";
            }

            // Colour is set after naming, and the device dictionary is replaced rather than
            // merged, unlike the scan path that adds only missing devices.
            unconnectedLineModel.FieldbusColor = NetworkDataAPI.GetFieldbusColor(currentFieldbusType);
            unconnectedLineModel.DeviceIndexDictionary.Clear();

            if (deviceIndexDict.IsAny())
            {
                foreach (var item in deviceIndexDict)
                {
                    unconnectedLineModel.DeviceIndexDictionary.Add(item.Key, item.Value);
                }
            }

            return unconnectedLineModel;
        }

        /// <summary>
        /// Set the Horizontal Line Model
        /// </summary>
        /// <param name="lineUid">Indicate the horizontal line model</param>
        /// <param name="currentFieldbusType">Indicate the fieldbus type</param>
        /// <param name="deviceIndexDict">Indicate the content of line device index and port id</param>
        /// <returns></returns>
        private NetworkLineInfo SetHorizontalNWLineModel(string lineUid, FieldbusType currentFieldbusType, Dictionary<string, int> deviceIndexDict, bool isCallByLineChanged, string portID = "", InterfaceType currentInterfaceType = InterfaceType.None)
        {
            //line may not existed or port is not on the selected line
            NetworkLineInfo unconnectedLineModel = GetHorizontalNWLineModel(lineUid);

            // The line is found by its ID, and its fieldbus type is replaced before the interface
            // type is worked out.
            unconnectedLineModel.FieldbusType = currentFieldbusType;

            // The interface type is set before naming because the Ethernet branch below reads it
            // back for the line name.
            if (this.CheckFieldbusIsEthernet(currentFieldbusType))
            {
                unconnectedLineModel.InterfaceType = InterfaceType.Ethernet;
            }

            else
            {
                // Non-Ethernet lines take their interface type from the first dictionary entry and
                // the given port ID.
                SetInterfaceTypeInMODBUSCase(currentFieldbusType, deviceIndexDict.FirstOrDefault(), portID, ref unconnectedLineModel, currentInterfaceType);
            }

            // When the call comes from a line change, the existing line name is kept and only
            // type, colour and devices are updated.
            if (!isCallByLineChanged)
            {
                int idx = 0;
                if (this.CheckFieldbusIsEthernet(currentFieldbusType))
                {
                    idx = GetNetworkLineIndex(unconnectedLineModel.InterfaceType.Value);
                    unconnectedLineModel.NetworkLineName = $"{EnumHelper.GetDescription(unconnectedLineModel.InterfaceType.Value)}_{idx.ToString()}";
                }
                else
                {
                    idx = GetNetworkLineIndex(unconnectedLineModel.FieldbusType.Value);
                    unconnectedLineModel.NetworkLineName = $"{EnumHelper.GetDescription(currentFieldbusType)}_{idx.ToString()}";
                }
            }

            unconnectedLineModel.FieldbusColor = NetworkDataAPI.GetFieldbusColor(currentFieldbusType);
            // The device dictionary is replaced wholesale by the given entries, so devices not
            // passed in leave the line.
            unconnectedLineModel.DeviceIndexDictionary.Clear();

            foreach (var item in deviceIndexDict)
            {
                unconnectedLineModel.DeviceIndexDictionary.Add(item.Key, item.Value);
            }

            return unconnectedLineModel;
        }

        /// <summary>
        /// True only for EtherNetIP or DeviceNet and only outside data-exchange mode, so in
        /// data-exchange mode every fieldbus takes the non-Ethernet branches above.
        /// </summary>
        private bool CheckFieldbusIsEthernet(FieldbusType currentFieldbusType)
        {
            return !this.IsUsedForDataExchange && (currentFieldbusType == FieldbusType.EtherNetIP || currentFieldbusType == FieldbusType.DeviceNet);
        }
    }
}
