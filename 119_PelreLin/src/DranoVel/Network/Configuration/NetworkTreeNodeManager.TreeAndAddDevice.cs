/*
 * Builds the network-configuration branch of the project tree and keeps it, and the topology view
 * model behind it, in step with the project's devices. AppendNWCONFIGChildrenNodes fills
 * _projectDevices and creates the root, topology, connected-folder and unconnected-folder nodes,
 * storing them in properties that later calls read. SynchronizeAddDeviceInNWCONFIG later adds one
 * device to that state, choosing among three paths: the topology layout is open, the view object
 * exists but is not shown, or no view exists yet. Double-clicking the topology node calls
 * OnNWCONFIGDocAdd, which, like OpenNetworkTopologyView, creates the view if needed and docks or
 * activates it. AppendNWCONFIGChildrenNodes has to run first, because later updates write to
 * TopologyNode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Network;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.ErrorCodeDefinition;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Plc;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DIAStudio.Product;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DIAStudio.UIFramework;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DIAStudio.Vfd;
using PelreLin.DranoVel.Vfd;
using PelreLin.DranoVel.Vfd.Device.Module;
using PelreLin.DranoVel.Vfd.Function.HWConfig;
using ProductClassCode = PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode;

namespace PelreLin.DranoVel.Network.Configuration
{
    public partial class NetworkTreeNodeManager : IDisposable, INetworkTreeNodeManager, IDataExTableInfo
    {
        public void StopCalculateTime(Stopwatch sw,string label)
        {
            // Stopping first freezes Elapsed, so the time read on the next line is the time up to
            // this call; the label and the milliseconds are then formatted into one bracketed
            // text.
            sw.Stop();
            var timecost = sw.Elapsed.TotalMilliseconds.ToString();
            var message = "<" + label + ": 1: Convtime: " + timecost + " ms >";
        }

        private void NetworkTableViewModel_IsModify()
        {
            // Forwards the table view model's modification notice to this manager's own IsModify
            // subscribers; nothing happens when there are none.
            if (IsModify != null)
            {
                IsModify();
            }
        }

        private void NetworkTopologyViewModel_OpenUpdateDeviceViewEvent(IDevice selectedDev)
        {
            // Relays the selected device from the topology view model to whoever listens on
            // OpenUpdateDeviceViewEvent; without listeners the request is dropped.
            if (OpenUpdateDeviceViewEvent != null)
            {
                OpenUpdateDeviceViewEvent(selectedDev);
            }
        }

        private void NetworkTopologyViewModel_DeviceUiPositionChangedEvent()
        {
            // Node positions are read from the topology view model, so there is nothing to copy
            // until both the view and its view model exist.
            if (NetworkTopologyView == null || NetworkTopologyView.NetworkTopologyViewModel == null)
            {
                return;
            }
            // sync device position changed to data exchange view by model
            var results = NetworkTopologyView.NetworkTopologyViewModel.GetNetworkNodesUiPosition();
            // device position in data exchange view just sync the PDO Fieldbus
            foreach (var key in DicDataExchangeViewCreated.Keys)
            {
                // Each data-exchange view that has been created receives the same position set;
                // keys whose view model cannot be found are skipped.
                var tableViewModel = GetDataExchangeNetworkTopologyViewModel(key);
                if (tableViewModel != null)
                {
                    tableViewModel.UpdateNetworkNodesPosition(results);
                }
            }
        }

        public void AppendNWCONFIGChildrenNodes(ITreeNodeItem projectNode, IEnumerable<IDevice> devices)
        {
            // The stored device list is replaced rather than appended to, so calling this again
            // rebuilds the children from the new set only.
            _projectDevices.Clear();
            _projectDevices.AddRange(devices);
            /* 1. Generate root node of NetworkConfiguration(NWC_NetworkConfiguration) */
            NetworkTreeNode netWorkConfigNode = new NetworkTreeNode(String.Empty);
            // The key identifies the node in later lookups; the visible text comes from
            // DisplayContent, and the node text is left empty.
            netWorkConfigNode.Key = "NWC_NetworkConfiguration_Root"; // Don't use this display string.
            netWorkConfigNode.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Network/NWC_Network.ico"));

            projectNode.Nodes.Add(netWorkConfigNode);

            // NWconfigNode is set right after the root is attached, because the three child nodes
            // below are added through this property.
            NWconfigNode =  netWorkConfigNode;
            
            NetworkTreeNode topologyNode = new NetworkTreeNode(String.Empty);
            topologyNode.Key = NWCONFIG_TOPOLOGY_KEY; // Don't use this display string.
            topologyNode.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Network/NWC_NWView.ico"));
            // The tooltip-style content is built from the devices argument; at this point
            // ConnectedFolderNode may still be unset, which makes the protocol figure 0.
            topologyNode.DisplayContent = GetNetworkTopologyDisplayContent(devices);

            
            // Double-clicking the topology node opens or activates the network configuration
            // document through OnNWCONFIGDocAdd.
            topologyNode.DoubleClick = OnNWCONFIGDocAdd;

            TopologyNode = topologyNode;
            NWconfigNode.Nodes.Add(topologyNode);

            NetworkTreeNode connectedFolderNode = new NetworkTreeNode(String.Empty, "/PelreLin.DIAStudio.PI;component/Resources/Images/Network/NWC_Line.ico");
            connectedFolderNode.Key = "NWC_NetworkConfiguration_Connected";// Don't use this display string.
            connectedFolderNode.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Network/NWC_Line.ico"));
            NWconfigNode.Nodes.Add(connectedFolderNode);
            // The connected folder has no children yet at this point, so the count it shows starts
            // at 0.
            connectedFolderNode.DisplayContent = GetConnectedFolderDisplayContent(connectedFolderNode);
            ConnectedFolderNode = connectedFolderNode;
            
            NetworkTreeNode unConnectedFolderNode = new NetworkTreeNode(String.Empty);
            unConnectedFolderNode.Key = "NWC_NetworkConfiguration_Unconnected"; // Don't use this display string.
            unConnectedFolderNode.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Network/NWC_Node.ico"));
            NWconfigNode.Nodes.Add(unConnectedFolderNode);
            // Children are generated before the folder's display content is computed, so the count
            // reflects every device; for example, three project devices give "Unconnected Network
            // Devices Number : 3".
            GenerateUnConnectedChildren(unConnectedFolderNode);
            unConnectedFolderNode.DisplayContent = GetUnConnectedFolderDisplayContent(unConnectedFolderNode);
            // These properties expose the nodes that the sync methods use later, for example
            // TopologyNode in UpdateProjDevicesAndProjDevDict.
            UnconnectedFolderNode = unConnectedFolderNode;
        }

        private TextBlock GetNetworkTopologyDisplayContent(IEnumerable<IDevice> devices)
        {
            // The protocol count is the number of child nodes under the connected folder, falling
            // back to 0 before that folder exists; the device count enumerates the passed
            // sequence.
            return new TextBlock()
            {
                Text = string.Format("All Network lines Number : {0}" +
                                   "\nAll protocols Number : {1}" +
                                   "\nAll devices Number : {2}",
                                   5.ToString(),
                                        ConnectedFolderNode != null ? ConnectedFolderNode.Nodes.Count.ToString() : 0.ToString(),
                                   devices.Count().ToString())
            };
        }


        /// <summary>
        /// Open Network Topology View Automatic
        /// </summary>
        public void OpenNetworkTopologyView()
        {
            try
            {
                //when open from tree, the networkTopologyView may be null
                if (NetworkTopologyView == null)
                {
                    // The view is built without the loading step here; afterwards nwconfigView is
                    // expected to hold the view whose DataContext is the configuration view model.
                    var requireLoading = false;
                    CreateNetworkConfigurationView(requireLoading);                    
                }
                var networkConfigViewModel = nwconfigView.DataContext as NetworkConfigurationViewModel;
                Func<ILayout, bool> isNetworkTopologyViewIsOpend = (layout) => (String.Equals(layout.Key, NWCONFIG_TOPOLOGY_KEY));
                // The topology document counts as open when any docked layout carries the topology
                // key; then the panel is only activated instead of being added a second time.
                var isOpend = UIFrameworkManager.LayoutManager.Layouts.Any(isNetworkTopologyViewIsOpend);
                if (!isOpend)
                {
                    IDocumentPanel docPanel = NWCONFIGView.DataContext as IDocumentPanel;
                    // After the first open following a file load, the panel's own decorator is
                    // turned off and the shared loading decorator for the topology is started
                    // instead; in every other case the panel shows its own decorator.
                    if (docPanel != null && NetworkTopologyView != null && NetworkTopologyView.NetworkTopologyViewModel != null && !NetworkTopologyView.NetworkTopologyViewModel.FirstOpenAfterLoadedFile)
                    {
                        docPanel.IsShowLoadingDecorator = false;
                        UIFrameworkManager.LoadingDecoratorManager.Start(LoadState.NetworkTopology);
                    }
                    else if(docPanel != null)
                    {
                        docPanel.IsShowLoadingDecorator = true;
                    }
                    // Open NWC
                    UIFrameworkManager.LayoutManager.AddDocumentPanel(NWCONFIGView);
                    // Setting IsActive after AddDocumentPanel brings the newly docked panel to the
                    // front.
                    networkConfigViewModel.IsActive = true;
                }
                else
                {
                    networkConfigViewModel.IsActive = true;
                }
            }
            catch (Exception e)
            {
                // Any failure while creating or docking the view is written to the file log rather
                // than rethrown.
                NWMessageLog.WriteToFileLog(nameof(OnNWCONFIGDocAdd),e);
            }
        }

        /// <summary>
        /// when double-click the network topology node , the event will be trigger 
        /// </summary>
        public void OnNWCONFIGDocAdd()
        {
            try
            {
                // The whole open sequence is timed under this method's name.
                Time.Measure(() =>
                {
                    // Docking happens only when CreateNetworkConfigurationView reports success; on
                    // false the double-click does nothing visible.
                    if (CreateNetworkConfigurationView(false))
                    {

                        NetworkConfigurationViewModel networkConfigViewModel = nwconfigView.DataContext as NetworkConfigurationViewModel;

                        Func<ILayout, bool> isNetworkTopologyViewIsOpend = (layout) => (String.Equals(layout.Key, NWCONFIG_TOPOLOGY_KEY));
                        var isOpend = UIFrameworkManager.LayoutManager.Layouts.Any(isNetworkTopologyViewIsOpend);
                        // Unlike OpenNetworkTopologyView, this path always shows the panel's own
                        // loading decorator before docking.
                        if (!isOpend)
                        {
                            (NWCONFIGView.DataContext as IDocumentPanel).IsShowLoadingDecorator = true;
                            // Open NWC                        
                            UIFrameworkManager.LayoutManager.AddDocumentPanel(NWCONFIGView);
                            networkConfigViewModel.IsActive = true;
                        }
                        else
                        {
                            networkConfigViewModel.IsActive = true;
                        }
                    }
                }, nameof(OnNWCONFIGDocAdd));
                
            }
            catch (Exception e)
            {
                NWMessageLog.WriteToFileLog(nameof(OnNWCONFIGDocAdd), e);
            }
        }

        private TextBlock GetConnectedFolderDisplayContent(TreeNodeItem connectedFolderNode)
        {
            // The shared connectedFolderTextBlock instance is updated in place, so every caller
            // gets the same control, and a later call changes text already on screen.
            connectedFolderTextBlock.Text =
                string.Format("Connected Network Lines Folder" + 
                "\nConnected Network Lines Number : {0}",
                connectedFolderNode.Nodes.Count.ToString());

            return connectedFolderTextBlock;
        }

        private void GenerateUnConnectedChildren(TreeNodeItem unConnectedFolderNode)
        {
            foreach (IDevice projDevice in _projectDevices)
            {
                // ProdType of the device's product is used both in the label and as the lookup key
                // into the DDF data.
                var product = (projDevice.DeviceDescription as DeviceDescription).Product;
                string productType = product.ProdType;
                // Label format is name followed by product type in parentheses; a device named
                // "Dev1" whose type is "T1" becomes "Dev1(T1)", used as both key and text of the
                // node.
                string shortDisplayName = string.Format("{0}({1})", projDevice.Name, productType);
                NetworkTreeNode unConnectedDevicesNode = new NetworkTreeNode(projDevice, shortDisplayName, shortDisplayName);
                DeviceModel deviceModel;
                if (DdfManager.TryGetDeviceByProdType(productType, out deviceModel))
                {
                    // Stored spec names hold the two characters backslash and n as a line break
                    // marker, and these are turned into real newlines for display.
                    unConnectedDevicesNode.DisplayContent = new TextBlock() { Text = deviceModel.ProdSpecName?.Replace("\\n", "\n") };
                }
                else
                {
                    // Without a matching DDF entry the node still gets an empty content block, so
                    // the device is listed, and an error message is logged.
                    unConnectedDevicesNode.DisplayContent = new TextBlock();
                    NWMessageLog.WriteErrorLogMessage(true, true, "Can't find Card DDF");
                }
                unConnectedDevicesNode.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_Device.ico"));
                unConnectedFolderNode.Nodes.Add(unConnectedDevicesNode);
            }
        }

        private TextBlock GetUnConnectedFolderDisplayContent(TreeNodeItem unConnectedFolderNode)
        {
            // Like the connected folder, the single unConnectedFolderTextBlock instance is
            // rewritten and returned.
            unConnectedFolderTextBlock.Text =
                string.Format("Unconnected Network Devices Folder" +
                "\nUnconnected Network Devices Number : {0}",
                unConnectedFolderNode.Nodes.Count.ToString());

            return unConnectedFolderTextBlock;
        }




        /// <summary>
        /// Add a new node, and Update the associated ComboBoxListLable 
        /// Add to unconnected network
        /// </summary>
        /// <param name="device">IDevice</param>
        /// <param name="addScannedDevModel">The model saved to create node</param>
        public void SynchronizeAddDeviceInNWCONFIG(IDevice device, AddScannedDevModel addScannedDevModel = null)
        {
            try
            {
                // The device joins the local list first, so it is included in the list even when a
                // later step throws.
                _projectDevices.Add(device);
                // The NetworkInfoManager supplies the node's network info collection and, later,
                // the check for which fieldbus types the device supports without an added card.
                NetworkInfoManager networkInfoManager = new NetworkInfoManager(device.DeviceDescription as DeviceDescription);

                // IsAddByScan is true exactly when a scan model was passed, and it selects between
                // the scan path and the name de-duplication path below.
                var newNetworkNode = new NetworkNodeInfo()
                {
                    DeviceId = device.ID.ToString(),
                    DeviceDescription = device.DeviceDescription,
                    DeviceType = device.Type,
                    DeviceName = device.Name,
                    ProductClassCode = device.DeviceDescription.Product.ProdClassCode,
                    ProductCode = device.DeviceDescription.Product.ProdCode,
                    NetworkInfoCollectionDict = networkInfoManager.NetworkInfoCollectionDict,
                    IsAddByScan = addScannedDevModel != null,
                };

                // The class code is converted only for scanned devices; for manual adds it stays
                // null, so the interface and card setup block is skipped.
                ProductClassCode? newConvertedProdClassCode = null;
                if (addScannedDevModel != null)
                {
                    newConvertedProdClassCode = TypeHelper.ToProdClass(addScannedDevModel.AddDeviceInfo.ProdClassCode);
                }
                // update node
                SyncNewUnconnectedDevIntoTreeNode(device, newNetworkNode);
                Func<ILayout, bool> isNetworkTopologyViewIsOpend = (layout) => (String.Equals(layout.Key, NWCONFIG_TOPOLOGY_KEY));
                var isOpend = UIFrameworkManager.LayoutManager.Layouts.Any(isNetworkTopologyViewIsOpend);
                // Full synchronisation happens only while the topology layout is docked; this
                // branch also dereferences NetworkTopologyView without a null check.
                if (isOpend)
                {// only NWC is opened, update view

                    // update proj devices and IDevice_NetworkNodeInfo dict

                    UpdateProjDevicesAndProjDevDict(device, newNetworkNode);
                    // The Contains check keeps a node from being listed twice when the sync runs
                    // again for the same node.
                    var unConnectedDevices = NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices;
                    if (!unConnectedDevices.Contains(newNetworkNode))
                    {
                        //  new unconnected ecad device will add to FrontDevice of Interval Shape,
                        if (NetworkTopologyView.NetworkTopologyViewModel.FrontDeviceIndexOfIntervalShape != null)
                        {
                            // A remembered interval index places the new node right after it; with
                            // FrontDeviceIndexOfIntervalShape 3 the node is inserted at index 4.
                            int frontIndex = NetworkTopologyView.NetworkTopologyViewModel.FrontDeviceIndexOfIntervalShape ?? -1;
                            unConnectedDevices.Insert(frontIndex + 1, newNetworkNode);
                            // When the view model asks for a reset, the remembered index is
                            // cleared so the next added device goes back to being appended.
                            if (NetworkTopologyView.NetworkTopologyViewModel.NeedToResetProperty == true)
                            {
                                NetworkTopologyView.NetworkTopologyViewModel.FrontDeviceIndexOfIntervalShape = null;
                                NetworkTopologyView.NetworkTopologyViewModel.HasRecordIntervalShapeIndex = false;
                            }
                        }
                        else
                        {
                            // Without a remembered position the node goes to the end; devices are
                            // rearranged only on the first open after loading and not while a
                            // device model change is running.
                            unConnectedDevices.Add(newNetworkNode);
                            //If the NWC is not open after loading the project , when adding a new card (for example ECMC), this error will happen when open the NWC
                            if (NetworkTopologyView != null && NetworkTopologyView.NetworkTopologyViewModel != null && NetworkTopologyView.NetworkTopologyViewModel.FirstOpenAfterLoadedFile && !NetworkTopologyView.NetworkTopologyViewModel.changeDeviceModelProcess)
                            {
                                NetworkTopologyView.NetworkTopologyViewModel.ArrangeNetworkDevicesUI();
                            }
                        }
                    }

              
                    // Connector positions are recalculated after the device list has changed, so
                    // vertical lines follow the inserted or appended node.
                    NetworkTopologyView.NetworkTopologyViewModel.UpdateConnectorPositionOfVerticalLines();


                    // subscribe hwconfig relation event
                    NetworkTopologyView.NetworkTopologyViewModel.SubscribeHwconfigAndParaSettingEvents(newNetworkNode);
                       // Both subscriptions use the node as it stands before the scan handling
                       // below, which may replace the variable through ref.
                       NetworkTopologyView.NetworkTopologyViewModel.SubscribeDeviceDataChangedEvents(newNetworkNode);


                    // update new added network node info by add scanned devices
                    if (newNetworkNode.IsAddByScan)
                    {
                        // This flag gates the EDS lookup and the copying of scanned info; it stays
                        // false when no communication path could be set up.
                        bool haveSetHWConfigProtocolCard = false;
                        // set interface type
                        if (newConvertedProdClassCode != null)
                        {
                            // When the scan supplied commgr setup data, the connector is switched
                            // to the serial port interface, the data is stored, and it is saved
                            // before any card handling.
                            if (addScannedDevModel.CommgrSetupData != null)
                            {
                                // Modbus tcp model,when cable is auto scanned ,chang the connector interface to Ethernet or RS-485
                                device.Communication.Setup.ConnectorInterface = ConnectorInterfaceType.SERIAL_PORT;
                                device.Communication.Setup.CommgrSetup.SetupData = addScannedDevModel.CommgrSetupData;
                                device.Communication.Setup.CommgrSetup.Save();
                            }

                            // For a PLC whose fieldbus is not natively supported, a communication
                            // card is auto-installed in the main rack CPU and the install result
                            // becomes the flag.
                            if (newConvertedProdClassCode == ProductClassCode.Plc)
                            {
                                if (!networkInfoManager.IsSupportFieldbusType(addScannedDevModel.FieldbusType))
                                {
                                    // Set communication function card into main rack
                                    var plcModule = device.FunctionNode[PLCFunctionKeys.HWCONFIG.ToString()] as HardwareConfiguration;
                                    bool canAutoInstall;
                                    haveSetHWConfigProtocolCard = plcModule.AutoInstallFunctionCardInMainRackCPUByFieldbus(addScannedDevModel.FieldbusType, out canAutoInstall);
                                }
                                else
                                {
                                    // support ethernet
                                    haveSetHWConfigProtocolCard = true;
                                }

                            }
                            else if (newConvertedProdClassCode == ProductClassCode.Vfd)
                            {
                                // For a VFD only EtherNetIP and CANopen are handled; any other
                                // unsupported fieldbus leaves the flag false.
                                if (!networkInfoManager.IsSupportFieldbusType(addScannedDevModel.FieldbusType))
                                {
                                    // Set communication function card into VFD
                                    var vfdModule = device.FunctionNode[PLCFunctionKeys.HWCONFIG.ToString()] as VfdHardwareConfig;

                                    if (addScannedDevModel.FieldbusType == FieldbusType.EtherNetIP)
                                    {
                                        // Without NeedAddExternalModule no card is created on the
                                        // EtherNetIP path, so the flag stays false and no scanned
                                        // info is applied.
                                        if (addScannedDevModel.NeedAddExternalModule)
                                        {
                                            // The card description is built from the first entry
                                            // of AddModuleInfos, which must therefore be present
                                            // here.
                                            var commCardDDF = DeviceDescription.CreateDDFByFullProductCode(addScannedDevModel.AddModuleInfos.FirstOrDefault().ProductClass, addScannedDevModel.AddModuleInfos.FirstOrDefault().ProductCode, addScannedDevModel.AddModuleInfos.FirstOrDefault().FirmwareVersion) as DeviceDescription;

                                            var commCard = new VfdCommunicationCard(commCardDDF);
                                            // The scanned address is given to the temporary card
                                            // so that it can report a host station number below.
                                            commCard.Communication.SetIpAddress(addScannedDevModel.ScannedAddress);
                                            // check if vfd can install the card
                                            haveSetHWConfigProtocolCard = vfdModule.SetCommunicationUsingCardByBasicInfo(
                                                commCardDDF.Product.ProdClassCode,
                                                commCardDDF.Product.ProdCode, commCardDDF.CurrentVersion);
                                            // The device's own setup is switched to Ethernet
                                            // whatever the card install returned.
                                            var comm = device.Communication;
                                            comm.Setup.ConnectorInterface = ConnectorInterfaceType.ETHERNET;
                                            var etherSetup = comm.Setup.EthernetSetup;
                                            if (etherSetup != null)
                                            {
                                                var setupData = etherSetup.SetupData;
                                                setupData.IP = addScannedDevModel.ScannedAddress;
                                                // The scanned IP and the fixed port 502 are written
                                                // into the copied setup data, and the copy is
                                                // assigned back below.
                                                setupData.Port = 502;
                                                byte newStationNumber;
                                                // The station number is updated only when the card
                                                // reports one, and it is also written back to the
                                                // scan model as text, for example 5 becomes "5".
                                                if (commCard.Communication.GetHostStationNumber(out newStationNumber))
                                                {
                                                    setupData.StationNumber = newStationNumber;
                                                    addScannedDevModel.ScannedStationNumber = newStationNumber.ToString();
                                                }
                                                // The edited copy is assigned back, applied, then
                                                // saved, in that order.
                                                etherSetup.SetupData = setupData;
                                                etherSetup.Apply();
                                                etherSetup.Save();
                                            }

                                        }
                                    }
                                    else if (addScannedDevModel.FieldbusType == FieldbusType.CANopen)
                                    {
                                        // check if vfd can install the card
                                        haveSetHWConfigProtocolCard = vfdModule.SetCommunicationUsingCardByFieldbus(addScannedDevModel.FieldbusType);

                                    }
                                }
                                else
                                {
                                    // support ethernet
                                    haveSetHWConfigProtocolCard = true;
                                }
                            }
                            else if (newConvertedProdClassCode == ProductClassCode.MMS)
                            {
                                //VFDM's Fieldbus,Even if CANOPEN isn't a Card.VFDM-EC support CANOPEN,VFDM-EI does not support CANOPEN
                                haveSetHWConfigProtocolCard = true;
                            }
                        }
                        // EDS data is loaded only for a named EDS file and only for EtherNetIP or
                        // CANopen; other fieldbus types skip straight to copying the scanned info.
                        if (haveSetHWConfigProtocolCard)
                        {
                            // try to load eds corresponding file
                            if (!string.IsNullOrEmpty(addScannedDevModel.EdsName))
                            {
                                if (addScannedDevModel.FieldbusType == FieldbusType.EtherNetIP )
                                {
                                    // The EtherNetIP lookup goes by EDS name alone.
                                    newNetworkNode.EDSNetworkNodeInfo = NetworkDataAPI.GetEIPEDSNetworkNodeInfo(addScannedDevModel.EdsName);
                                }
                                else if (addScannedDevModel.FieldbusType == FieldbusType.CANopen)
                                {
                                    //Need edsname and addon cannot support for find sapprototype
                                    newNetworkNode.EDSNetworkNodeCANopenInfo = NetworkDataAPI.GetCANopenEDSNetworkNodeInfo(new ProdListToolBoxItem() { EDSName = addScannedDevModel.EdsName,
                                        DeviceProductType = DeviceProduct.CANopen,
                                        DisplayName = newNetworkNode.ProductType });
                                }
                            }
                            // Set Scanned info to NetworkNodeInfo
                            NetworkTopologyView.NetworkTopologyViewModel.SetScannedInfoToNewDevModel(addScannedDevModel, ref newNetworkNode);
                        }
                    }
                    else
                    {
                        // adjust Recommended Name and Description if exsit.
                        NetworkTopologyView.NetworkTopologyViewModel.CheckAndGetNonDuplicateNetworkInfo(ref newNetworkNode, null);

                    }
                }
                else if (NetworkTopologyView != null)
                {
                    // The view exists but is not docked: the device is recorded and listed at the
                    // end, with no repositioning, connector update or scan handling.
                    UpdateProjDevicesAndProjDevDict(device, newNetworkNode);
                    var unConnectedDevices = NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices;
                    if (!unConnectedDevices.Contains(newNetworkNode))
                    {
                        unConnectedDevices.Add(newNetworkNode);
                    }

                    NetworkTopologyView.NetworkTopologyViewModel.SubscribeHwconfigAndParaSettingEvents(newNetworkNode);
                    NetworkTopologyView.NetworkTopologyViewModel.SubscribeDeviceDataChangedEvents(newNetworkNode);

                }
                else
                {
                    // With no view at all, only the HWCONFIG module event is hooked directly, so
                    // module changes are still seen before the topology view exists.
                    SubscribeHwEventsBeforeNwOpen(device);
                }

                // Reached on all three paths unless an earlier step threw.
                SubscribeDeviceLayerAndNetworkTreeNodeManagerInfoEvent(device);
            }
            catch (Exception ex)
            {
                // Failures are logged with a localized message and are not rethrown, so a partial
                // add, such as the device already in _projectDevices, can remain.
                NWMessageLog.WriteToFileLog(UIFrameworkManager.LanguageManager.GetString("NWC_SYNCADD_ERROR"), ex);
            }
        }

        /// <summary>
        /// subscribe device HWCONFIG and event, since NWC is not opened yet, cannot continue other subscription in NetworkTopologyView.
        /// </summary>
        /// <param name="device"></param>
        private void SubscribeHwEventsBeforeNwOpen(IDevice device)
        {
            // Only a HWCONFIG function node that is a HardwareConfiguration is hooked; other node
            // types are passed over.
            if (device != null && device.FunctionNode.ContainsKey(PLCFunctionKeys.HWCONFIG.ToString()))
            {
                var module = device.FunctionNode[PLCFunctionKeys.HWCONFIG.ToString()] as HardwareConfiguration;
                if (module != null)
                {
                    module.Event_SyncNW_MainRack_NIO_Module_Change +=
                        Event_SyncNW_MainRack_NIO_Module_Changed;
                }
            }
        }

        /// <summary>
        /// unsubscribe the device HWCONFIG event that was subscribed before NWC was opened.
        /// </summary>
        /// <param name="device"></param>
        private void UnSubscribeHwEventsAfterNwOpened(IDevice device)
        {
            if (device != null && device.FunctionNode != null && device.FunctionNode.ContainsKey(PLCFunctionKeys.HWCONFIG.ToString()))
            {
                var module = device.FunctionNode[PLCFunctionKeys.HWCONFIG.ToString()] as HardwareConfiguration;
                // Each removal undoes one matching subscription made by
                // SubscribeHwEventsBeforeNwOpen; the null check skips modules that have no
                // handlers at all.
                if (module != null && module.Event_SyncNW_MainRack_NIO_Module_Change != null)
                {
                    module.Event_SyncNW_MainRack_NIO_Module_Change -=
                        Event_SyncNW_MainRack_NIO_Module_Changed;
                }
            }
        }

        private void UpdateProjDevicesAndProjDevDict(IDevice device, NetworkNodeInfo newNetworkNode)
        {
            // The device is added to the view model's project list once, and the topology node
            // text is then rebuilt from that list, so its device count includes the new device.
            var projDevices = NetworkTopologyView.NetworkTopologyViewModel.ProjectDevices;
            if (!projDevices.Contains(device))
            {
                projDevices.Add(device);
            }
            TopologyNode.DisplayContent = GetNetworkTopologyDisplayContent(projDevices);

            var networkModelMappedIDeviceDic = NetworkTopologyView.NetworkTopologyViewModel.NetworkModelMappedIDeviceDic;
            // The map is keyed by node instance, so the same node is never mapped twice; a
            // different node for the same device still gets its own entry.
            if (!networkModelMappedIDeviceDic.ContainsKey(newNetworkNode))
            {
                networkModelMappedIDeviceDic.Add(newNetworkNode, device);
            }
        }


        /// <summary>
        /// According to the whether the device is added. synchronize the device data to Model
        /// </summary>
        /// <param name="newNetworkNode"></param>
        /// <param name="isAddDev"></param>
        private void SyncUpdateUnconnectedEDSDevIntoTreeNode(NetworkNodeInfo newNetworkNode, bool isAddDev)
        {
            
            // For an add, the node goes to the tree without an IDevice, and none of the removal
            // steps below run.
            if (isAddDev) //add device
            {
                SyncNewUnconnectedDevIntoTreeNode(null, newNetworkNode);
                return;
            }
            //remove tree node
            SyncDeleteUnconnectedEDSDeviceFromTree(newNetworkNode.DeviceId);

            // deal with some UI situation
            NetworkTopologyView.NetworkTopologyViewModel.NetworkTableViewModel.ClearFocus();

            //sync modbus var
            SyncDeletingDevOnlyInDataExchange(newNetworkNode);
        }
    }
}
