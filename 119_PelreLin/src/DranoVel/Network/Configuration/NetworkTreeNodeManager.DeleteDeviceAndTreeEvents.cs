/*
 * Keeps a device tree in step with the network topology view model. The tree has a topology node,
 * a connected folder holding one protocol node per network line, and an unconnected folder. New
 * devices get a node in the unconnected folder, and deleted devices are stripped from that folder,
 * from the view model's collections, lines, tables and common network data, and then disposed. The
 * create handler gathers a line's devices under a protocol node named "LineName(description)" and
 * removes their unconnected entries. The update handler takes a device out of that protocol node
 * and returns it to the unconnected folder once it has no connections left. Each path ends by
 * recomputing the display content of the folders it touched.
 */
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.CommonModel.Network;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Plc;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.ProjectFile.Latest;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;
using PelreLin.DIAStudio.UIFramework;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Caliburn.Micro;
using PelreLin.DranoVel.Product.DDF;

namespace PelreLin.DranoVel.Network.Configuration
{
    public partial class NetworkTreeNodeManager : IDisposable, INetworkTreeNodeManager, IDataExTableInfo
    {
        /// <summary>
        /// 同步新增一台尚未連接的設備節點到設備樹
        /// </summary>
        private void SyncNewUnconnectedDevIntoTreeNode(IDevice device, NetworkNodeInfo newNetworkNode)
        {
            // A null node model returns at once; a null device is still allowed and only changes
            // which constructor is used below.
            if (newNetworkNode == null)
            {
                return;
            }
            // Device nodes are matched by MappedDeviceId with an ordinal string comparison, so a
            // second call for the same device adds nothing.
            bool isDevNotInUnconnectedFolder = !UnconnectedFolderNode.Nodes.OfType<NetworkTreeNode>()
                                      .Any(deviceNode => string.Equals(deviceNode.MappedDeviceId, newNetworkNode.DeviceId));
            bool isCreateUnconnectedDevNodeRequired = false;
            // For RTU nodes and models on the side of the main rack, an existing node under a
            // protocol node also blocks creation, so such a device is not listed in both folders.
            if (NetworkDataAPI.IsCurrentNetworkNodeInfoRTU(newNetworkNode) || (newNetworkNode?.IsModelRightLeftSideOfMainRack ?? false))
            {
                // Searches two levels down: every protocol node in the connected folder, then each
                // device node beneath it.
                bool isRTUDevInConnectedNodeExisted = ConnectedFolderNode.Nodes.Any(protocolNode => protocolNode.Nodes.OfType<NetworkTreeNode>()
                                       .Any(deviceNode => string.Equals(deviceNode.MappedDeviceId, newNetworkNode.DeviceId)));
                isCreateUnconnectedDevNodeRequired = isDevNotInUnconnectedFolder && !isRTUDevInConnectedNodeExisted;
            }
            else
            {
                // For all other devices, only the unconnected folder is checked.
                isCreateUnconnectedDevNodeRequired = isDevNotInUnconnectedFolder;
            }
            if (isCreateUnconnectedDevNodeRequired)
            {
                // ProductType is looked up only when it is still null, and the value is written
                // back into the node model, so later readers see it too.
                newNetworkNode.ProductType = newNetworkNode.ProductType ?? NetworkDataAPI.GetDeviceProductType(newNetworkNode);
                // Example: DeviceName "Dev1" with ProductType "T2" gives the display name
                // "Dev1(T2)".
                string nodeDisplayName = string.Format("{0}({1})", newNetworkNode.DeviceName, newNetworkNode.ProductType);
                var unconnectedDevNode = device != null ? new NetworkTreeNode(device, nodeDisplayName, nodeDisplayName, null) :
                                                          new NetworkTreeNode(nodeDisplayName, nodeDisplayName, null);
                // MappedDeviceId is the key that the delete, create and update paths in this class
                // use to find this node again.
                unconnectedDevNode.MappedDeviceId = newNetworkNode.DeviceId;
                unconnectedDevNode.Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_Device.ico"));
                UnconnectedFolderNode.Nodes.Add(unconnectedDevNode);
                // The folder summary is rebuilt after each add so that its content matches the
                // current children.
                UnconnectedFolderNode.DisplayContent = GetUnConnectedFolderDisplayContent(UnconnectedFolderNode);
            }
        }
        /// <summary>
        /// 在統一組態中刪除設備後，從設備樹同步刪除設備
        /// </summary>    
        public void SynchronizeDeleteDeviceInNWCONFIG(IDevice device)
        {
            // Any exception is logged rather than rethrown, so steps that finished before the
            // failure stay done.
            try
            {
                // The unconnected tree node is removed first, matched by the device ID converted
                // to a string.
                SyncDeleteUnconnectedEDSDeviceFromTree(device.ID.ToString());
                SyncDeleteRightSideSCMDevice(device);
                // Removal from the topology only runs when a topology view already exists.
                if (NetworkTopologyView != null)
                {
                    // Topology nodes are matched by comparing DeviceId with device.ID.ToString().
                    var networkDevices = NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices;
                    var curNetworkNode = networkDevices.FirstOrDefault(model => string.Equals(model.DeviceId, device.ID.ToString()));
                    if (curNetworkNode != null)
                    {
                    // Parameter-setting event subscriptions are dropped before the node leaves the
                    // collections.
                    NetworkTopologyView.NetworkTopologyViewModel.UnSubscribeParaSettingEvents(curNetworkNode);
                    if (curNetworkNode.ControllerModule != null)
                    {
                        // When the node has a controller module, the main rack check gets a Remove
                        // change event for that module, as if it had been taken out of a
                        // collection.
                        NetworkTopologyView.NetworkTopologyViewModel.CheckAndUpdateMainRack(device.ID.ToString(), new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Remove, curNetworkNode.ControllerModule), curNetworkNode.ControllerModule, null);
                    }
                    // The node's index is recorded before removal; it was just found in this same
                    // collection, so FindIndex returns a valid position rather than -1.
                    NetworkTopologyView.NetworkTopologyViewModel.indexBeforeChangeDeviceModel = NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices.FindIndex((o) => string.Equals(o.DeviceId, curNetworkNode.DeviceId));
                    DeleteProjDeviceAndprojDevDict(device, networkDevices, curNetworkNode);
                    // Connector positions and interval shapes are regenerated only when the view
                    // model is not loading a file.
                    if (!NetworkTopologyView.NetworkTopologyViewModel.IsLoadedFile)
                    {
                        NetworkTopologyView.NetworkTopologyViewModel.UpdateConnectorPositionOfVerticalLines();
                        NetworkTopologyView.NetworkTopologyViewModel.GenerateIntervalShapes();
                    }
                    }
                }
                // The project device entry and its data exchange table event subscriptions are
                // removed whether or not a topology view exists.
                if (_projectDevices.Contains(device))
                {
                    UnSubscribeDataExTableInfoEvent(device);
                    _projectDevices.Remove(device);
                }
            }
            catch (Exception ex)
            {
                // Only the localized error text and the exception reach the file log.
                NWMessageLog.WriteToFileLog(UIFrameworkManager.LanguageManager.GetString("NWC_SYNCDELETE_DEV_ERROR"), ex);
            }
        }

        /// <summary>
        /// 刪除ProjectDevice與ProjDeviceDict
        /// </summary>
        private void DeleteProjDeviceAndprojDevDict(IDevice device, ObservableCollection<NetworkNodeInfo> nwTopologyDevices, NetworkNodeInfo curNetworkNode)
        {
            // Each removal is guarded by Contains or ContainsKey, so entries that are already gone
            // are skipped.
            if (nwTopologyDevices.Contains(curNetworkNode)) { nwTopologyDevices.Remove(curNetworkNode); }
            var projectDevices = NetworkTopologyView.NetworkTopologyViewModel.ProjectDevices;
            if (projectDevices.Contains(device)) { projectDevices.Remove(device); }
            // This dictionary is keyed by the node model object itself, so removing it needs the
            // same instance that was found.
            var projDevDict = NetworkTopologyView.NetworkTopologyViewModel.NetworkModelMappedIDeviceDic;
            if (projDevDict.ContainsKey(curNetworkNode)) { projDevDict.Remove(curNetworkNode); }

            // Clipboard entries are removed by device ID, and the node is dropped from any
            // highlight set that exists.
            NetworkTopologyView.NetworkTopologyViewModel.SyncDeleteDiagramClipboard(curNetworkNode.DeviceId);
            NetworkTopologyView.NetworkTopologyViewModel.CurHighlightedDevices?.Remove(curNetworkNode);
            SyncDeletingDevOnlyInDataExchange(curNetworkNode);
            // Every connection of the node is looked up in NetworkLines by ID and passed to
            // UpdateNetworkLineModel with null as the third argument.
            foreach (var conn in curNetworkNode.ConnectionStatus.Connections)
            {
                var tobeDeletedNWLine = NetworkTopologyView.NetworkTopologyViewModel.NetworkLines.FirstOrDefault(line => line.NetworkLineID == conn.ID);
                NetworkTopologyView.NetworkTopologyViewModel.UpdateNetworkLineModel(tobeDeletedNWLine.NetworkLineID, curNetworkNode, null);
            }
            // CANopen network data is deleted only when the node's supported fieldbuses include
            // CANopen.
            if (NetworkDataAPI.GetSupportedFieldbus(curNetworkNode).Contains(FieldbusType.CANopen))
            {
                NetworkTopologyView.NetworkTopologyViewModel.DeleteCANopenNetworkInfos(curNetworkNode);
            }
            // The table view for this device is removed and the table focus is cleared.
            NetworkTopologyView.NetworkTopologyViewModel.NetworkTableViewModel.RemoveDeviceMultiTableView(curNetworkNode);
            NetworkTopologyView.NetworkTopologyViewModel.NetworkTableViewModel.ClearFocus();

            // The common network data keeps its own node list, matched again by device ID, and its
            // dictionary entry is removed by the object found there.
            var ndDeviceToDeleted = NetworkTopologyView.CommonNetworkData.NetworkNodes.FirstOrDefault(dev => string.Equals(dev.DeviceId, device.ID.ToString()));
            if (ndDeviceToDeleted != null)
            {
                NetworkTopologyView.CommonNetworkData.NetworkNodes.Remove(ndDeviceToDeleted);
                if (NetworkTopologyView.CommonNetworkData.NetworkModelMappedIDeviceDic.ContainsKey(ndDeviceToDeleted))
                {
                    NetworkTopologyView.CommonNetworkData.NetworkModelMappedIDeviceDic.Remove(ndDeviceToDeleted);
                }
            }
            // Remaining RTUs are checked by the deleted node's ID.
            NetworkTopologyView.NetworkTopologyViewModel.CheckAndDeleteRemainRTUs(curNetworkNode.DeviceId);
            ClearProjectDevicesEvents(device);
            ClearFunctionCardEventsInNWModel(curNetworkNode);
            // The node is disposed last, after the collections, dictionaries and event
            // subscriptions above stop referring to it.
            curNetworkNode.Dispose();
        }

        /// <summary>
        /// 同步刪除尚未連結過節點樹上的EDS設備
        /// </summary>        
        private void SyncDeleteUnconnectedEDSDeviceFromTree(string deviceId)
        {
            // Only the first matching node is removed; the duplicate check at creation keeps this
            // to one node per device.
            var device = UnconnectedFolderNode.Nodes.OfType<NetworkTreeNode>()
                                             .FirstOrDefault(deviceNode => string.Equals(deviceNode.MappedDeviceId, deviceId));
            if (device != null)
            {
                UnconnectedFolderNode.Nodes.Remove(device);
                UnconnectedFolderNode.DisplayContent = GetUnConnectedFolderDisplayContent(UnconnectedFolderNode);
            }
        }
        #region event handler

        /// <summary>
        /// Method to handle CreateTreeNodeEvent from NetworkTopologyViewModel
        /// </summary>
        /// <param name="connectedNetworkLine">Connected Network Line</param>
        private void NetworkTopologyViewModel_CreateTreeNodeEvent(NetworkLineInfo connectedNetworkLine)
        {
            // The protocol node name is built from the line name and a description. EtherCAT ports
            // use the fieldbus type; other lines use the interface type when it is set and the
            // fieldbus type otherwise. FieldbusType must have a value whenever it is read.
            string protocolNodeName = string.Empty;
            if (connectedNetworkLine.InterfaceType == InterfaceType.EcatPort)
            {
                protocolNodeName = string.Format("{0}({1})", connectedNetworkLine.NetworkLineName, EnumHelper.GetDescription(connectedNetworkLine.FieldbusType.Value));
            }
            else
            {
                protocolNodeName = string.Format("{0}({1})", connectedNetworkLine.NetworkLineName, connectedNetworkLine.InterfaceType != null ? EnumHelper.GetDescription(connectedNetworkLine.InterfaceType) : EnumHelper.GetDescription(connectedNetworkLine.FieldbusType.Value));
            }

            NetworkTreeNode protocolNode = null;
            // An existing protocol node is found by a prefix match on its display name. For
            // example, "L1(CANopen)" matches the node named "L1(CANopen)" but not "L10(CANopen)",
            // because the parenthesis follows the line name.
            var createdProtocolNode = ConnectedFolderNode.Nodes.FirstOrDefault(node => node.DisplayName.StartsWith(protocolNodeName));
            if (createdProtocolNode == null)
            {
                protocolNode = new NetworkTreeNode(protocolNodeName, protocolNodeName, null);
                protocolNode.Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Network/NWC_Protocol.ico"));
                ConnectedFolderNode.Nodes.Add(protocolNode);
            }
            else
            {
                protocolNode = createdProtocolNode as NetworkTreeNode;
            }
            // The devices connected on this line come from the view model and are copied to a list
            // before the loop.
            var connectedNodeModels = NetworkTopologyView.NetworkTopologyViewModel.GetConnectedDeviceModel(connectedNetworkLine).ToList();
            connectedNodeModels.ForEach(device =>
            {
                string deviceDisplayName = string.Format("{0}({1})", device.DeviceName, device.ProductType);
                var deviceInProtocolNode = protocolNode.Nodes.OfType<NetworkTreeNode>().FirstOrDefault(node => string.Equals(node.MappedDeviceId, device.DeviceId));
                // Only the connections that belong to this line, matched by ID, feed the display
                // text and the menu.
                var connectionInfos = device.ConnectionStatus.Connections.ToList().FindAll(conn => conn.ID == connectedNetworkLine.NetworkLineID);
                if (deviceInProtocolNode == null)
                {
                    var deviceUnderUnconnectedNode = UnconnectedFolderNode.Nodes.OfType<NetworkTreeNode>().FirstOrDefault(node => string.Equals(node.MappedDeviceId, device.DeviceId));
                    // The device must already have a node, either in the unconnected folder or
                    // under a protocol node; if it has neither, nothing is added for it.
                    var deviceInNWModels = GetNetworkTreeNodePara(deviceUnderUnconnectedNode, protocolNode, device);

                    if (deviceInNWModels != null)
                    {
                        // A new node is always built here, even when one was found, and the found
                        // node is only used for its Device.
                        NetworkTreeNode protocolDevice = new NetworkTreeNode(deviceInNWModels.Device, deviceDisplayName, deviceDisplayName, null);
                        // The device ID is used only if the constructor left MappedDeviceId null.
                        protocolDevice.MappedDeviceId = protocolDevice.MappedDeviceId ?? device.DeviceId;

                        List<string> displayContentList = new List<string>();
                        // Each connection adds one line showing the port ID and the interface type
                        // of the first connected port info.
                        connectionInfos.ForEach(connectionInfo =>
                        {
                            displayContentList.Add(string.Format("Connected Port Id : {0} / Interface Type : {1}",
                                  connectionInfo.PortID.ToString(), EnumHelper.GetDescription(connectionInfo.ConnectedPortInfoCollection.FirstOrDefault().InterfaceType)));
                        });
                        protocolDevice.DisplayContent = new System.Windows.Controls.TextBlock() { Text = string.Join("\n", displayContentList.ToArray()) };

                        // RTUs and RTU gateways get the mapping icon. They get a context menu
                        // unless the line is CANopen and the DS301 working-mode check fails.
                        if (device.DeviceDescription != null && ((device.DeviceDescription as DeviceDescription).Product.ProductFunction == HWProductFunction.RTU || (device.DeviceDescription as DeviceDescription).Product.ProductFunction == HWProductFunction.RTUGateway))
                        {
                            protocolDevice.Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Network/NWC_Mapping.ico"));
                            if (connectedNetworkLine.FieldbusType.Value != FieldbusType.CANopen ||
                               (connectedNetworkLine.FieldbusType.Value == FieldbusType.CANopen && NetworkTopologyView.NetworkTopologyViewModel.CheckASCANopenWorkingModeIsDS301(connectedNetworkLine.FieldbusType.Value, device)))
                            {
                                protocolDevice.ContextMenuViewModel = new NetworkTreeNodeMenu(protocolDevice, device, connectedNetworkLine, connectionInfos, this);
                                // A menu with zero commands is removed, so the node shows no empty
                                // menu.
                                if (protocolDevice.ContextMenuViewModel != null && protocolDevice.ContextMenuViewModel.ContextMenuCommands != null && protocolDevice.ContextMenuViewModel.ContextMenuCommands.Count <= 0)
                                {
                                    protocolDevice.ContextMenuViewModel = null;
                                }
                            }
                        }
                        else
                        {
                            protocolDevice.Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_Device.ico"));
                        }
                        protocolNode.Nodes.Add(protocolDevice);
                        protocolNode.DisplayContent = GetProtocolDisplayContent(protocolNode);
                        protocolNode.IsExpanded = true;
                        // Only the node taken from the unconnected folder is deleted. A node found
                        // under another protocol node stays, so a device can be listed under
                        // several protocol nodes.
                        if (deviceUnderUnconnectedNode != null) { deviceUnderUnconnectedNode.Delete(); }
                    }
                }
                else
                {
                    // For a device already under this protocol node, only the RTU context menu is
                    // refreshed, and other devices are left unchanged.
                    if (device.DeviceDescription != null)
                    {
                        if ((device.DeviceDescription as DeviceDescription).Product.ProductFunction == HWProductFunction.RTU || (device.DeviceDescription as DeviceDescription).Product.ProductFunction == HWProductFunction.RTUGateway)
                        {
                            if (connectedNetworkLine.FieldbusType.Value == FieldbusType.CANopen)
                            {
                                if (!NetworkTopologyView.NetworkTopologyViewModel.CheckASCANopenWorkingModeIsDS301(connectedNetworkLine.FieldbusType.Value, device))
                                {
                                    deviceInProtocolNode.ContextMenuViewModel = null;
                                    // This return leaves only the current lambda call, so the loop
                                    // goes on to the next device, and the summaries below are
                                    // still refreshed.
                                    return;
                                }
                            }
                            deviceInProtocolNode.ContextMenuViewModel = new NetworkTreeNodeMenu(deviceInProtocolNode, device, connectedNetworkLine, connectionInfos, this);
                        }
                    }
                }
            });
            // The summaries are refreshed once, after every device of the line has been handled.
            TopologyNode.DisplayContent = GetNetworkTopologyDisplayContent(_projectDevices);
            ConnectedFolderNode.DisplayContent = GetConnectedFolderDisplayContent(ConnectedFolderNode);
            UnconnectedFolderNode.DisplayContent = GetUnConnectedFolderDisplayContent(UnconnectedFolderNode);
        }
        /// <summary>
        /// Method to handle UpdateTreeNodeEvent from NetworkTopologyViewModel
        /// </summary>
        /// <param name="connectedNetworkLine">Connected Network Line</param>
        /// <param name="networkNodeModel">Network node model</param>
        private void NetworkTopologyViewModel_UpdateTreeNodeEvent(NetworkLineInfo connectedNetworkLine, NetworkNodeInfo networkNodeModel, IConnectionInfo deleteConnInfo)
        {
            // The same naming rule as the create handler is used, so both handlers resolve the
            // same protocol node.
            string protocolNodeName = string.Empty;
            if (connectedNetworkLine.InterfaceType == InterfaceType.EcatPort)
            {
                protocolNodeName = string.Format("{0}({1})", connectedNetworkLine.NetworkLineName, EnumHelper.GetDescription(connectedNetworkLine.FieldbusType.Value));
            }
            else
            {
                protocolNodeName = string.Format("{0}({1})", connectedNetworkLine.NetworkLineName, connectedNetworkLine.InterfaceType != null ? EnumHelper.GetDescription(connectedNetworkLine.InterfaceType) : EnumHelper.GetDescription(connectedNetworkLine.FieldbusType.Value));
            }
            var protocolNode = ConnectedFolderNode.Nodes.FirstOrDefault(node => node.DisplayName.StartsWith(protocolNodeName));
            if (protocolNode != null)
            {
                var deviceToBeDeleted = protocolNode.Nodes.OfType<NetworkTreeNode>().FirstOrDefault(node => string.Equals(node.MappedDeviceId, networkNodeModel.DeviceId));
                if (deviceToBeDeleted != null)
                {
                    protocolNode.Nodes.Remove(deviceToBeDeleted);
                    // A protocol node left with no device nodes is deleted from the tree.
                    if (protocolNode.Nodes.Count <= 0) { protocolNode.Delete(); }
                    // The device goes back to the unconnected folder, without a menu, only when it
                    // has no connections left. Otherwise it stays under its other protocol nodes.
                    if (networkNodeModel.ConnectionStatus.Connections.Count <= 0)
                    {
                        deviceToBeDeleted.ContextMenuViewModel = null;
                        UnconnectedFolderNode.Nodes.Add(deviceToBeDeleted);
                    }
                }
            }
            TopologyNode.DisplayContent = GetNetworkTopologyDisplayContent(_projectDevices);
            ConnectedFolderNode.DisplayContent = GetConnectedFolderDisplayContent(ConnectedFolderNode);
            UnconnectedFolderNode.DisplayContent = GetUnConnectedFolderDisplayContent(UnconnectedFolderNode);
        }
        #endregion

        #region private method

        /// <summary>
        /// Method to get the tree node of a device, taken from the unconnected folder or else from the protocol nodes of the connected folder
        /// </summary>
        /// <param name="deviceFromUnconnected">Device node in the unconnected folder</param>
        /// <param name="protocolNode">Protocol node</param>
        /// <param name="deviceModel">Device Model</param>
        /// <returns>The found device tree node, or null</returns>
        private NetworkTreeNode GetNetworkTreeNodePara(NetworkTreeNode deviceFromUnconnected, NetworkTreeNode protocolNode, NetworkNodeInfo deviceModel)
        {
            // The search runs only when no unconnected node was passed in. It walks every child of
            // the protocol node's parent, including the protocol node itself, and returns the
            // first match.
            if (deviceFromUnconnected == null)
            {
                foreach (ITreeNodeItem child in protocolNode.ParentNode.Nodes)
                {
                    var deviceUnderConnectedNode = child.Nodes.OfType<NetworkTreeNode>().FirstOrDefault(eachDeviceNode => string.Equals(eachDeviceNode.MappedDeviceId, deviceModel.DeviceId));
                    if (deviceUnderConnectedNode != null)
                    {
                        deviceFromUnconnected = deviceUnderConnectedNode;
                        break;
                    }
                }
            }
            return deviceFromUnconnected;
        }

        /// <summary>
        /// 獲取連接協議內容。
        /// </summary>
        /// <param name="protocolNode">協議節點。</param>
        /// <returns>協議顯示資訊。</returns>
        private TextBlock GetProtocolDisplayContent(TreeNodeItem protocolNode)
        {
            TextBlock textBlock = new TextBlock();
            // The master device is taken to be the first child that has a glyph.
            var masterDeviceNode = protocolNode.Nodes.FirstOrDefault(node => node.Glyph != null);
            // The protocol name is the text after the first '(' with the trailing ')' trimmed, so
            // "L1(CANopen)" gives "CANopen". The count includes every child node.
            textBlock.Text = string.Format("Protocol Name : {0}\nMaster device under the protocol : {1}\nNumber of all devices under the protocol : {2}", protocolNode.DisplayName.Split('(')[1].TrimEnd(')'), masterDeviceNode != null ? masterDeviceNode.DisplayName : "None", (protocolNode.Nodes.Count).ToString());
            return textBlock;
        }
        #endregion
    }
}
