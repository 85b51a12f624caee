/*
 * Removes this manager's handlers from each project device's hardware-configuration node, and
 * supplies the callbacks that hardware configuration raises to back up and restore a module's
 * network-topology data and data-exchange table. A backup builds an XML root with a topology child
 * and a data-exchange-table child. A restore reads the first descendant of each child, passes it
 * back to the topology view model and the table parser, and then refreshes port highlighting. Both
 * backup and restore depend on the topology view and its view model existing. The file also orders
 * connected devices by their UI position list and forwards loading-view toggles to the
 * configuration view model.
 */
using PelreLin.DranoVel.Common.Utility.Extension;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.Configuration.CommonModel.Network;
using PelreLin.DranoVel.Configuration.DataExchangeTable;
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.ErrorCodeDefinition;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Vfd.Function;
using PelreLin.DranoVel.Vfd.Function.HWConfig;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Network.Configuration
{
    public partial class NetworkTreeNodeManager : IDisposable, PelreLin.DranoVel.Configuration.CommonModel.INetworkTreeNodeManager, IDataExTableInfo
    {
        private void ClearProjectDevicesEvents()
        {
            // Applies the per-device removal below to every device in _projectDevices.
            foreach (var d in this._projectDevices)
                this.ClearProjectDevicesEvents(d);
        }

        /// <summary>
        /// Each -= builds a new delegate over the same target and method, which matches the
        /// subscribed one by delegate equality, so the handler is removed. Controllers index
        /// HWCONFIG directly, while VFDs look it up with TryGetValue and are skipped without it.
        /// </summary>
        private void ClearProjectDevicesEvents(IDevice device)
        {
            this.UnSubscribeDataExTableInfoEvent(device);
            this.NetworkTreeNodeManager_UnSubscribeHwConfigEvent(device);
            switch (device.DeviceDescription.Product.ProductClass)
            {
                case ProductClassCode.Controller:
                    HardwareConfiguration functionNode1 = device.FunctionNode["HWCONFIG"] as HardwareConfiguration;
                    functionNode1.Event_SyncNW_MainRack_Module_Change -= new Action<object, NotifyCollectionChangedEventArgs, IControllerModuleBase>(this.SyncNW_MainRack_Module_Change);
                    functionNode1.Event_SyncNW_RemoteRack_RTU_Module_Change -= new Action<object, NotifyCollectionChangedEventArgs, FieldbusType, IControllerModuleBase, Dictionary<int, IParameterItem>, IVirtualRack>(this.SyncNW_RemoteRack_RTU_Module_Change);
                    functionNode1.Event_ConfirmConnectionCPUToRTU -= new EventHandler(this.Hwconfig_Event_ConfirmConnectionCPUToRTU);
                    functionNode1.Event_RequestNWEnableRTUAutoAssignNetworkParameter -= new Action<bool, FieldbusType>(this.RequestNWEnableRTUAutoAssignNetworkParameter);
                    functionNode1.Event_RemoteRackList_Index_Change -= new Action<object, FieldbusType, IVirtualRack, IControllerModuleBase>(this.RemoteRackListIndexChange);
                    functionNode1.Event_SyncNW_MainRack_NIO_Module_Change -= new Action<object, NotifyCollectionChangedEventArgs, IControllerModuleBase, IParametersUnit>(this.Event_SyncNW_MainRack_NIO_Module_Changed);
                    functionNode1.Event_MainRack_Event_OnFinishUpdateModuleIndex -= new Action<IVirtualRack>(this.Event_MainRack_Event_OnFinishUpdateModuleIndex);
                    functionNode1.Event_NW_Backup_Module_DataExchange_And_NW_Connection_Info -= new Func<IControllerModuleBase, object>(this.Hwconfig_Event_NW_Backup_Module_DataExchange_And_NW_Connection_Info);
                    functionNode1.Event_NW_Restore_Module_DataExchange_And_NW_Connection_Info -= new Func<IControllerModuleBase, object, bool>(this.Hwconfig_Event_NW_Restore_Module_DataExchange_And_NW_Connection_Info);
                    functionNode1.Event_HWIOScanStatus_Changed -= new Action<object, IControllerModuleBase, bool>(this.Event_HWIOScanStatus_Changed);
                    functionNode1.Event_HWUploadStatus_Changed -= new Action<object, IControllerModuleBase, bool>(this.Event_HWUploadStatus_Changed);
                    // This callback is a delegate member set by assignment, so clearing it means
                    // setting it to null instead of using -=.
                    functionNode1.HWCommunicationManager.GetRTUCommunicationIPAddress = null;
                    functionNode1.HWCommunicationManager.DownloadRTUParameterCompleted -= this.Event_OnDownloadRTUParameterCompleted;
                    break;
                case ProductClassCode.Vfd:
                    IToolNode functionNode2;
                    if (!device.FunctionNode.TryGetValue("HWCONFIG", out functionNode2))
                        break;
                    VfdHardwareConfig functionNode3 = functionNode2 as VfdHardwareConfig;
                    functionNode3.Event_CommunicationCardChange -= new Action<object, IHWModuleBase>(this.SyncNW_VfdCommCardChange);
                    break;
            }
        }

        /// <summary>
        /// Nodes without a controller module have nothing subscribed here and are left as they are.
        /// </summary>
        private void ClearFunctionCardEventsInNWModel(NetworkNodeInfo newNetworkNode)
        {
            if (newNetworkNode.ControllerModule != null)
            {
                IControllerModuleBase controllerModule = newNetworkNode.ControllerModule;
                controllerModule.Event_ChangeFunctionCard -= new Action<IControllerModuleBase>(this.FunctionCardChanged);
            }
        }

        private void NetworkTopologyViewModel_UpdateLoadingViewEvent(bool isShowLoadingView)
        {
            // With no view or no matching view-model type, the toggle is dropped after the
            // null-conditional calls do nothing.
            NetworkConfigurationViewModel dataContext = this.NWCONFIGView?.DataContext as NetworkConfigurationViewModel;
            dataContext?.Activate();
            if (dataContext == null)
                return;
            dataContext.UpdateLoadingView(isShowLoadingView);
        }

        /// <summary>
        /// Without a topology view model, the input list instance itself is returned unordered.
        /// </summary>
        private List<NetworkNodeInfo> GetOrderedConnectedDevModels(
          List<NetworkNodeInfo> connectedDevModels)
        {
            if (this.NetworkTopologyView == null || this.NetworkTopologyView.NetworkTopologyViewModel == null)
                return connectedDevModels;
            List<NetworkNodeInfo> networkNodeInfoList = new List<NetworkNodeInfo>();
            List<object[]> networkNodesUiPosition = this.NetworkTopologyView.NetworkTopologyViewModel.GetNetworkNodesUiPosition();
            // Works on a copy, so the removals below leave the caller's list intact.
            List<NetworkNodeInfo> list = new List<NetworkNodeInfo>();
            foreach (NetworkNodeInfo connectedDevModel in connectedDevModels)
                list.Add(connectedDevModel);
            // Each position entry is expected as { deviceId, x, y }. The first malformed entry
            // ends the scan (break, not continue), so later entries are ignored. For example,
            // input [A,B,C] with positions [C, A] yields [C, A] from this loop.
            foreach (object[] objArray in networkNodesUiPosition)
            {
                if (!(objArray[0] is string) || !(objArray[1] is double) || !(objArray[2] is double))
                    break;
                string deviceId = objArray[0] as string;
                // Matching uses ordinal string equality and takes the first match. Removing it
                // means two entries with the same id pick up two different nodes rather than one
                // node twice.
                NetworkNodeInfo networkNodeInfo = list.Find((Predicate<NetworkNodeInfo>)(d => string.Equals(d.DeviceId, deviceId)));
                if (networkNodeInfo != null)
                {
                    networkNodeInfoList.Add(networkNodeInfo);
                    list.Remove(networkNodeInfo);
                }
            }
            // Devices with no position entry keep their original relative order at the end, so the
            // example gives [C, A, B].
            foreach (NetworkNodeInfo networkNodeInfo in list)
                networkNodeInfoList.Add(networkNodeInfo);
            return networkNodeInfoList;
        }

        private object Hwconfig_Event_NW_Backup_Module_DataExchange_And_NW_Connection_Info(
          IControllerModuleBase arg)
        {
            // The root is returned even when arg is null or the view is missing, in that case with
            // no children.
            XElement xmlElement = new XElement(ROOT);
            if (arg != null && this.NetworkTopologyView != null && this.NetworkTopologyView.NetworkTopologyViewModel != null)
            {
                // The topology child is added for every module, but it is filled only for SCM
                // modules, so restore finds it empty for other modules.
                XElement element1 = new XElement(NWCONFIG_TOPOLOGY_KEY);
                if (arg.IsASSCMModule)
                    this.NetworkTopologyView.NetworkTopologyViewModel.AppendSCMDeviceData(arg.ID.ToString(), element1);
                xmlElement.Add(element1);
                XElement element2 = new XElement(DataExchangeTableOpenXMLTag.FILENAME);
                // The table content is keyed by the module ID string, the same key restore uses.
                element2.Add(this.AppendSpecifyDataExchangeTable(arg.ID.ToString()));
                xmlElement.Add(element2);
            }
            return xmlElement;
        }

        private bool Hwconfig_Event_NW_Restore_Module_DataExchange_And_NW_Connection_Info(
          IControllerModuleBase arg1,
          object arg2)
        {
            // Returns false only when an argument is null or a parse reports failure. A missing
            // view or a non-XElement arg2 leaves flag true with nothing restored.
            bool flag = true;
            if (arg1 != null && arg2 != null)
            {
                XElement xmlElement = arg2 as XElement;
                if (this.NetworkTopologyView != null && this.NetworkTopologyView.NetworkTopologyViewModel != null && xmlElement != null)
                {
                    XElement element1 = xmlElement.Element(NWCONFIG_TOPOLOGY_KEY);
                    // Takes the first descendant in document order, which is the element appended
                    // under the wrapper by backup. A missing wrapper passes null on to the parser.
                    XElement scmElement = element1 == null ? (XElement)null : element1.Descendants().FirstOrDefault<XElement>();
                    if (arg1.IsASSCMModule)
                        flag &= this.NetworkTopologyView.NetworkTopologyViewModel.ParserSCMDeviceData(arg1.ID.ToString(), scmElement);
                    XElement element2 = xmlElement.Element(DataExchangeTableOpenXMLTag.FILENAME);
                    XElement specifyDataExchangeTableEle = element2 == null ? (XElement)null : element2.Descendants().FirstOrDefault<XElement>();
                    flag &= this.ParseSpecifyDataExchangeTable(arg1.ID.ToString(), specifyDataExchangeTableEle);
                    // Highlighting is recomputed for both the view-model and the view dictionaries
                    // after the table is parsed, so restored ports show their data-exchange state.
                    this.UpdateHighlightCreateDataExchangeTablePort(this._dataExchangeViewModelDict, this.NetworkTopologyView.NetworkTopologyViewModel);
                    this.UpdateHighlightCreateDataExchangeTablePort(this._dataExchangeViewDict, this.NetworkTopologyView.NetworkTopologyViewModel);
                }
            }
            else
                flag = false;
            return flag;
        }
    }
}
