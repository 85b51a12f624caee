/*
 * Turns mouse and text events from the network topology diagram into selection, editing and
 * configuration actions on the view model. Clicking a device item sets CurSelectedDeviceModel,
 * builds that node's CANopen or EtherNet/IP configuration if needed, and asks
 * NetworkTableViewModel for the device's table view. Clicking a connector shows that line's table
 * instead, and clicking anything else clears the selection. Double-clicking opens a hardware
 * configuration, an RTU parameter view or a parameter-setting panel, depending on the product
 * class. Device nodes and lines are loaded from common network data, and connector hover events
 * record DropSource so that CheckCanBeDrop can validate a vertical connector drag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.NetworkTopology.Base;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DIAStudio.Product;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DIAStudio.UIFramework;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Mvvm;
using DevExpress.Xpf.Diagram;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    public partial class NetworkTopologyViewModel : Base.NetworkTopologyViewModel, INetworkFileInfo, IDisposable, ICommandRerouter, INotifyPropertyChanged
    {
        /// <summary>
        /// for Set DeviceComment of attribute
        /// </summary>
        internal void SubscribeDeviceCommentChangedEvenets(ReadOnlyCollection<DiagramItem> generatedItems)
        {
            // Only DiagramContainer items are handled; other generated items are skipped.
            foreach (var item in generatedItems)
            {
                var container = item as DiagramContainer;
                if (container != null)
                {
                    // The comment text item is taken to be the first DiagramContentItem with no
                    // ContentTemplateSelector; other content items in the container are not
                    // hooked.
                    var textItem = container.Items.OfType<DiagramContentItem>().FirstOrDefault(subItem => subItem.ContentTemplateSelector == null);
                    if (textItem != null)
                    {
                        textItem.PreviewTextInput += CommentTextEdit_PreviewTextInput;
                    }
                }
            }
        }

        private void CommentTextEdit_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The item's Uid is matched against DeviceId, so text typed into an item with no
            // matching device is ignored.
            var dev = NetworkDevices.FirstOrDefault(x => x.DeviceId == (e.Source as DiagramContentItem).Uid);
            // The sync is queued on the dispatcher, and the lambda reads dev.Comment only when it
            // runs. PreviewTextInput is raised before the typed text is applied, so reading the
            // comment here would give the old value.
            if (dev != null)
            {
                ((DiagramContentItem)e.Source).Dispatcher.BeginInvoke(new Action(() =>
                    this.SyncDeviceInfoToDataExchangeTableEvent?.Invoke(dev.DeviceId, "Comment", dev.Comment)));
            }
        }

        /// <summary>
        /// Opens an editor for the currently selected node; nothing happens in data-exchange mode.
        /// </summary>
        internal void SetDeviceDoubleClickEvent()
        {
            if (IsUsedForDataExchange) return;

            // If CurSelectedDeviceModel is null, both null-conditional comparisons are false and
            // control moves to the next branch, which checks for null itself.
            if (CurSelectedDeviceModel?.ProductClass == ProductClassCode.Solradex ||
                CurSelectedDeviceModel?.ProductClass == ProductClassCode.TSLP)
            {
                // A Solradex or TSLP node with its own mapped device opens its hardware
                // configuration. An RTU node without one opens its master's RTU parameter view,
                // passing the RTU's controller module.
                if (NetworkModelMappedIDeviceDic.ContainsKey(CurSelectedDeviceModel))
                {
                    var device = NetworkModelMappedIDeviceDic[CurSelectedDeviceModel];
                    if (device != null && CanOpenHwConfigExecute(device))
                    {
                        OpenHwConfigExecute(device);
                    }
                }
                else if (NetworkDataAPI.IsCurrentNetworkNodeInfoRTU(CurSelectedDeviceModel)
                    && RTUMasterRelationDict.ContainsKey(CurSelectedDeviceModel.DeviceId))
                {
                    // RTUMasterRelationDict maps an RTU's DeviceId to the DeviceId of its master
                    // node.
                    var masterNetworkNode = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == RTUMasterRelationDict[CurSelectedDeviceModel.DeviceId]);
                    if (masterNetworkNode != null && NetworkModelMappedIDeviceDic.ContainsKey(masterNetworkNode))
                    {
                        var masterDevice = NetworkModelMappedIDeviceDic[masterNetworkNode];
                        OpenRTUParameterViewEvent?.Invoke(masterDevice, CurSelectedDeviceModel.ControllerModule);
                    }
                }
            }
            else if (CurSelectedDeviceModel != null &&
                    (CurSelectedDeviceModel.ProductClass == ProductClassCode.ASDA_A3 ||
                     CurSelectedDeviceModel.ProductClass == ProductClassCode.ASDB ||
                     (
                     CurSelectedDeviceModel.ProductClass == ProductClassCode.EtherCatSlave
                     && CurSelectedDeviceModel.DeviceDescription.Product.ProdSubseries != null
                     && (CurSelectedDeviceModel.DeviceDescription.Product.ProdSubseries.StartsWith("SOLRADEX-A2") ||
                     CurSelectedDeviceModel.DeviceDescription.Product.ProdSubseries.StartsWith("SOLRADEX-B2"))
                     )
            ))
            {
                // Servo-type classes reach this point: ASDA_A3, ASDB, and EtherCAT slaves whose
                // subseries starts with one of the two listed prefixes. Nodes without a mapped
                // device are ignored.
                if (!NetworkModelMappedIDeviceDic.ContainsKey(CurSelectedDeviceModel)) return;
                var device = NetworkModelMappedIDeviceDic[CurSelectedDeviceModel];
                // The panel opens only when the device exposes a ParameterSetting function node;
                // its view is added as a document panel.
                if (device.FunctionNode != null && device.FunctionNode.ContainsKey("ParameterSetting"))
                {
                    var ui = device.FunctionNode["ParameterSetting"].GetView();
                    UIFrameworkManager.LayoutManager.AddDocumentPanel(ui, true);
                }
            }
        }

        /// <summary>
        /// Dispatches a left-button press by diagram item type: device items select a node,
        /// connectors show a line, and anything else clears the selection.
        /// </summary>
        internal void SetDeviceLeftButtonDownClickEvent(DiagramItem deviceItem)
        {
            if (IsUsedForDataExchange) return;

            bool isVerticalNetworkUsed = false;
            // Any Tag text that parses as a boolean, "True" or "False" alike, marks a DiagramShape
            // as a vertical-network shape. Such a shape is not treated as a device and falls to
            // the final branch.
            var verticalNetworkTagIsUsed = deviceItem.Tag != null && bool.TryParse(deviceItem.Tag.ToString(), out isVerticalNetworkUsed);
            if (deviceItem is DiagramContainer || deviceItem is DiagramImage || deviceItem is DiagramContentItem ||
                (deviceItem is DiagramShape && !verticalNetworkTagIsUsed))
            {
                // The clicked item's DataContext holds the node model that becomes the current
                // selection.
                CurSelectedDeviceModel = (deviceItem as DiagramItem).DataContext as NetworkNodeInfo;

                // The supported fieldbuses decide which configuration models are prepared. CANopen
                // is built only once per node, while EtherNet/IP initialization runs on every
                // click.
                var usingFieldbusTypeList = NetworkDataAPI.GetSupportedFieldbus(this.CurSelectedDeviceModel);
                if (usingFieldbusTypeList.Contains(FieldbusType.CANopen))
                {
                    this.InitCANopenConfigInfoModel();
                }

                if (usingFieldbusTypeList.Contains(FieldbusType.EtherNetIP))
                {
                    CurSelectedDeviceModel.FieldbusConfigInfoModel.InitialEIPConfigInfoModel(CurSelectedDeviceModel);
                }

                // A node with no mapped device still gets a table view, with a null device.
                var device = NetworkModelMappedIDeviceDic.ContainsKey(CurSelectedDeviceModel) ? NetworkModelMappedIDeviceDic[CurSelectedDeviceModel] : null;
                this.NetworkTableViewModel?.GenerateDeviceMultiTableView(CurSelectedDeviceModel, device, NetworkLines);
                // This indexes DeviceMultiTableViewDict by DeviceId, so it relies on
                // GenerateDeviceMultiTableView having added an entry for this node.
                var deviceViewModel = this.NetworkTableViewModel.DeviceMultiTableViewDict[CurSelectedDeviceModel.DeviceId].DataContext as DeviceMultiTableViewModel; //IMPORTANT: the CurSelectedDeviceModel.DeviceId = instaceId during add ID process, otherwise instaceId.
                if (deviceViewModel.CANMultiTableVM?.MasterPropertyVM != null)
                {
                    // Removing the handler before adding it keeps a single subscription when the
                    // same device is clicked repeatedly. A master property VM takes precedence
                    // over a slave one.
                    deviceViewModel.CANMultiTableVM.MasterPropertyVM.PropertyChanged -= MasterPropertyVM_PropertyChanged;
                    deviceViewModel.CANMultiTableVM.MasterPropertyVM.PropertyChanged += MasterPropertyVM_PropertyChanged;
                }
                else if (deviceViewModel.CANMultiTableVM?.SlavePropertyVM != null)
                {
                    deviceViewModel.CANMultiTableVM.SlavePropertyVM.PropertyChanged -= SlavePropertyVM_PropertyChanged;
                    deviceViewModel.CANMultiTableVM.SlavePropertyVM.PropertyChanged += SlavePropertyVM_PropertyChanged;
                }

                // Highlighting and shift multi-selection are refreshed only after the new
                // selection and its table are in place.
                this.UpdateHotKeyHighlighter();
                this.MultiSelectionByShift();

            }
            else if (deviceItem is DiagramConnector)
            {
                // A connector's Uid is the NetworkLineID of its line model.
                var match = NetworkLines.FirstOrDefault(line => line.NetworkLineID == deviceItem.Uid);
                if (match != null)
                {
                    var deviceInfos = new List<NetworkNodeInfo>();
                    // DeviceIndexDictionary keys are device IDs. A key with no matching device
                    // adds null, so the list holds one entry per key.
                    foreach (KeyValuePair<string, int> pair in match.DeviceIndexDictionary)
                    {
                        deviceInfos.Add(this.NetworkDevices.FirstOrDefault(dev => dev.DeviceId == pair.Key));
                    }
                
                    this.NetworkTableViewModel?.GenerateLineTableView(match, deviceInfos, this.IsTopologyOnline);
                    // Lines flagged for a baud-rate check are validated through the generated line
                    // table's view model, after the view exists.
                    if (match.IsNeedCheckBaudRateSetting)
                    {
                        ((this.NetworkTableViewModel?.ContentView as NetworkLineTableView).DataContext as NetworkLineTableViewModel).CheckNetworkParaInfo();
                    }
                }
                else
                {
                    this.NetworkTableViewModel?.ClearFocus();
                }

                // Selecting a line drops any device selection.
                ClearDeviceLeftButtonDownClickEvent();
            }
            else
            {
                // A click on anything else clears both the device selection and the table focus.
                ClearDeviceLeftButtonDownClickEvent();
                this.NetworkTableViewModel?.ClearFocus();
            }
        }

        /// <summary>
        /// Builds the CANopen configuration for devModelPara, or for the current selection when it
        /// is null. It does nothing if the node already has one.
        /// </summary>
        private void InitCANopenConfigInfoModel(NetworkNodeInfo devModelPara = null)
        {
            var devModel = devModelPara == null ? this.CurSelectedDeviceModel : devModelPara;
            if (devModel.FieldbusConfigInfoModel.CANopenConfigInfos == null)
            {
                // A node is the master only when a master ID is set and equals its DeviceId.
                var isInitIsMaster = CANopenMasterNodeId != null && devModel.DeviceId == CANopenMasterNodeId;
                // A non-master node missing from CANopenNetworkInfos.Slaves (compared as strings)
                // gets a "lack EDS file" warning and no model. When CANopenNetworkInfos is null,
                // this check is skipped and the model is built anyway.
                if (!isInitIsMaster &&
                    CANopenNetworkInfos != null &&
                    !CANopenNetworkInfos.Slaves.Any(slave => slave.DeviceId.ToString() == devModel.DeviceId))
                {
                    this.fileFormatRepositoy.ShowMessageInErrorListLayout(ErrorListItemType.Warning,
                        string.Format("{0} - {1} {2}",
                        devModel.ProductType,
                        FieldbusType.CANopen,
                        UIFrameworkManager.LanguageManager.GetString("NWC_LACK_DEVICE_EDS_FILE")),
                         UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"),
                         devModel.DeviceName);
                    return;
                }

                IParametersUnit parametersUnit = null;
                CommProcessManager slavePlcCommProcMgr = null;
                CommProcessManager commProcMgr = null;
                if (NetworkModelMappedIDeviceDic.ContainsKey(devModel))
                {
                    // Stays null unless the ParameterSetting function node is an IParametersUnit.
                    parametersUnit = NetworkModelMappedIDeviceDic[devModel].FunctionNode["ParameterSetting"] as IParametersUnit;
                }
                // Communication managers are looked up only when a master is set. Otherwise
                // commProcMgr and slavePlcCommProcMgr stay null.
                if (this.CANopenMasterNodeId != null)
                {
                    IDevice master = null;
                    // For the master itself, its own mapped device is used; for any other node,
                    // the device mapped to the node whose DeviceId equals CANopenMasterNodeId is
                    // used.
                    if (isInitIsMaster && NetworkModelMappedIDeviceDic.ContainsKey(devModel))
                    {
                        master = NetworkModelMappedIDeviceDic[devModel];
                    }
                    else if (NetworkDevices.Any(s => s.DeviceId == CANopenMasterNodeId) &&
                        NetworkModelMappedIDeviceDic.ContainsKey(NetworkDevices.FirstOrDefault(dev => dev.DeviceId == CANopenMasterNodeId)))
                    {
                        master = NetworkModelMappedIDeviceDic[NetworkDevices.FirstOrDefault(dev => dev.DeviceId == CANopenMasterNodeId)];
                    }

                    if (master != null)
                    {
                        // Resolved through an event, so it is null when no handler is attached.
                        commProcMgr = GetCommProcessManagerEvent?.Invoke(master);
                    }

                    // A slave also gets the manager of its own device, kept separately as
                    // SlavePlcCommProcMgr.
                    if (!isInitIsMaster && NetworkModelMappedIDeviceDic.ContainsKey(devModel))
                    {
                        slavePlcCommProcMgr = GetCommProcessManagerEvent?.Invoke(NetworkModelMappedIDeviceDic[devModel]);
                    }
                }

                var canOpenConfigInfoModel = new CANopenConfigInfoModel(
                    devModel,
                    isInitIsMaster,
                    parametersUnit,
                    this.CANopenNetworkInfos,
                    commProcMgr,
                    GetCANopenNodeIDsExceptSelf);

                // The master ID and the new model are stored on the node, which also makes later
                // calls return early for it.
                devModel.FieldbusConfigInfoModel.CANopenMasterNodeId = this.CANopenMasterNodeId;
                devModel.FieldbusConfigInfoModel.CANopenConfigInfos = canOpenConfigInfoModel;

                if (slavePlcCommProcMgr != null)
                {
                    canOpenConfigInfoModel.SlavePlcCommProcMgr = slavePlcCommProcMgr;
                }

                // Back-fills earlier-built non-master configurations whose PlcCommProcMgr is still
                // null. For example, a slave built before any master manager could be resolved
                // gets this master manager here, plus its own slave manager when one is found.
                if (this.CANopenMasterNodeId != null && commProcMgr != null)
                {
                    foreach (var otherDevModel in this.NetworkDevices
                                                    .Where(dev => dev.DeviceId != this.CANopenMasterNodeId &&
                                                                dev.FieldbusConfigInfoModel?.CANopenConfigInfos != null &&
                                                                dev.FieldbusConfigInfoModel?.CANopenConfigInfos.PlcCommProcMgr == null))
                    {
                        otherDevModel.FieldbusConfigInfoModel.CANopenConfigInfos.PlcCommProcMgr = commProcMgr;

                        var otherSlavePlcCommProcMgr = NetworkModelMappedIDeviceDic.ContainsKey(otherDevModel) ? GetCommProcessManagerEvent?.Invoke(NetworkModelMappedIDeviceDic[otherDevModel]) : null;
                        if (otherSlavePlcCommProcMgr != null)
                        {
                            otherDevModel.FieldbusConfigInfoModel.CANopenConfigInfos.SlavePlcCommProcMgr = otherSlavePlcCommProcMgr;
                        }
                    }
                }

                // Tab enablement is evaluated last, once the node holds the finished model.
                devModel.FieldbusConfigInfoModel.CANopenConfigInfos.IsCANopenTabEnable = this.GetIsCANopenTabEnable(devModel);
            }
        }

        /// <summary>
        /// Selection listeners are notified of the cleared selection only when rtuEventfromNW is
        /// set.
        /// </summary>
        internal void ClearDeviceLeftButtonDownClickEvent()
        {
            CurSelectedDeviceModel = null;
            if (rtuEventfromNW)
            {
                ChangeSelectedDeviceEvent?.Invoke(null);
            }
        }

        /// <summary>
        /// Wraps each source node in a new NetworkNodeInfo and, when a device map is supplied, maps
        /// the wrapper to the source node's device.
        /// </summary>
        private void InitNetworkNodesAndDic(CommonNetworkData commonNetworkData)
        {
            foreach (var dev in commonNetworkData.NetworkNodes)
            {
                var newDevModel = new NetworkNodeInfo(dev);
                // Outside data-exchange mode, opacity, tooltip and connection status are reset to
                // a plain design look.
                if (!this.IsUsedForDataExchange)
                {
                    newDevModel.Opacity = 1d;
                    newDevModel.ToolTip = null;
                    newDevModel.ConnectionStatus.Connections.Clear();
                }
                this.NetworkDevices.Add(newDevModel);

                if (commonNetworkData.NetworkModelMappedIDeviceDic != null)
                {
                    // The source map is keyed by the original node, but the view model's map is
                    // keyed by the new wrapper.
                    this.NetworkModelMappedIDeviceDic.Add(newDevModel, commonNetworkData.NetworkModelMappedIDeviceDic[dev]);
                }
            }
        }

        internal void SetNetworkLinesConnectorEventsAndModel()
        {
            var diagramConnectorItems = Items.OfType<DiagramConnector>();
            // With no connectors, neither line models nor handlers are set up.
            if (!diagramConnectorItems.Any()) return;

            // Line models are created from connectors (Uid and stroke color) only when none exist
            // yet; an existing list is kept as is.
            if (this.NetworkLines.Count <= 0)
            {
                foreach (var conn in diagramConnectorItems)
                {
                    this.NetworkLines.Add(new NetworkLineInfo()
                    {
                        NetworkLineID = conn.Uid,
                        FieldbusColor = conn.Stroke
                    });
                }
            }

            // Hover and mouse-up handlers are attached on every call.
            foreach (var conn in diagramConnectorItems)
            {
                var element = conn as UIElement;
                element.MouseEnter += EachLines_MouseEnter;
                element.MouseLeave += EachLines_MouseLeave;
                element.MouseUp += EachLines_MouseUp;
            }
        }

        private void EachLines_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button over a connector ends any drag, so the drag source and drop
            // target are both cleared.
            this.VerticalConnDragSource = null;
            this.DropSource = null;
        }

        private void EachLines_MouseEnter(object sender, MouseEventArgs e)
        {
            // Entering a connector with the left button held marks it as the current drop target.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var Test = e.Source as DiagramConnector;
                DropSource = Test;
            }
        }

        private void EachLines_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the connector during a drag clears the target, so a drop elsewhere is not
            // checked against it.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DropSource = null;
            }
        }

        /// <summary>
        /// Allows the drop when there is no drag source or no drop target. Otherwise it defers to
        /// the overload taking both connectors.
        /// </summary>
        internal bool CheckCanBeDrop()
        {
            if (this.VerticalConnDragSource == null) return true;
            if (this.DropSource == null) return true;
            return CheckCanBeDrop(this.DropSource, this.VerticalConnDragSource);
        }
    }
}
