/*
 * Keeps the per-port data exchange tables, keyed by device id, port id and fieldbus type, in step
 * with the network topology. When a device is connected on a line, it is added to the table of
 * each matching master instance. If that instance's view already exists, the add goes through the
 * view's topology and table view models; otherwise only the lazily fetched table view model is
 * updated. Name and comment edits are pushed to the instances, a missing instance can be rebuilt
 * from the connected devices and then filled from saved data, and save and structure queries go to
 * dataExTableSaveLoadManager. AppendSpecifyDeviceConnectionInfo stores the device id in
 * connectedDeviceId, and ParseSpecifyDeviceConnectionInfo reads it later, so the append has to run
 * first.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.Common.Utility.Extension;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.Configuration.DataExchangeTable;
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.ProjectFile.Latest;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using UiFramework = PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Communication.CommProcessMgr;

namespace PelreLin.DranoVel.Network.Configuration
{
    /// <summary>
    /// Struct tuple key to target Data exchange instance
    /// </summary>
    using DataExchangeInstanceKey = System.ValueTuple<String, Int32, FieldbusType>;

    public partial class NetworkTreeNodeManager : IDisposable, INetworkTreeNodeManager, IDataExTableInfo
    {
        /// <summary>
        /// Event to trigger add device case, for example: drag & drop the port to a empty space
        /// </summary>
        /// <param name="newConnInfo"></param>
        /// <param name="newNetworkNode"></param>
        /// <param name="horizontalLineModel"></param>
        /// <param name="CANopenNetworkInfos"></param>
        private void SyncAddDataExchangeEvent(IConnectionInfo newConnInfo, NetworkNodeInfo newNetworkNode, NetworkLineInfo horizontalLineModel, CANopenNetwork CANopenNetworkInfos)
        {
            // Any exception in the whole sync is written to the file log and not rethrown, so a
            // failure on one instance stops the remaining pairs without reaching the caller.
            try
            {
                // Each entry pairs a device id (Key) with a value that is compared against an
                // instance's port id (Item2) below.
                foreach (var pair in horizontalLineModel.DeviceIndexDictionary)
                {
                    // Only instances whose device id (Item1) equals the line's device key are
                    // visited. One device can own several instances, one per port and fieldbus
                    // type.
                    foreach (var eachPair in DicDataExchangeInstances.Where(item => string.Equals(item.Key.Item1, pair.Key)))
                    {
                        //-------------------------------------------------------------Determine the condition
                        bool isMasterPortId = pair.Value == eachPair.Key.Item2;
                        // Keeps the newly connected device from being added to the table of its
                        // own instance.
                        bool isNotSameDevice = !string.Equals(eachPair.Key.Item1, newNetworkNode.DeviceId);
                        // True when any port of the new connection uses the instance's fieldbus
                        // type. For VFD products that have EIP config, ModbusTCPMaster and
                        // EtherNetIPScanner also count as matching each other.
                        bool hasFieldbusTypeExisted = newConnInfo.ConnectedPortInfoCollection.Any((nwInfo) =>
                        {
                            // A direct fieldbus match is accepted before any product check.
                            if (nwInfo.FieldbusType == eachPair.Key.Item3) { return true; }
                            // The null-conditional chain gives null when the node, its description
                            // or its product is missing, and then no cross match is tried.
                            switch (newNetworkNode?.DeviceDescription?.Product?.ProdType)
                            {
                                case null:
                                    break;

                                default:
                                    // Example: the instance key has ModbusTCPMaster, ProdType
                                    // starts with "VFD", EIPConfigInfos is set, and the port is
                                    // EtherNetIPScanner, so the port counts as a match. A VFD
                                    // instance with any other fieldbus falls through to false.
                                    if (newNetworkNode.DeviceDescription.Product.ProdType.StartsWith("VFD") && newNetworkNode.FieldbusConfigInfoModel != null && newNetworkNode.FieldbusConfigInfoModel.EIPConfigInfos != null)
                                    {
                                        if (eachPair.Key.Item3 == FieldbusType.ModbusTCPMaster)
                                        {
                                            return nwInfo.FieldbusType == FieldbusType.EtherNetIPScanner;
                                        }
                                        else if (eachPair.Key.Item3 == FieldbusType.EtherNetIPScanner)
                                        {
                                            return nwInfo.FieldbusType == FieldbusType.ModbusTCPMaster;
                                        }
                                    }

                                    break;
                            }

                            // Not a direct match and no VFD cross match, so this port does not
                            // count.
                            return false;
                        });

                        // The flag only matters for ModbusTCPMaster connections (see the check
                        // below). An ASSCM node passes only when RTUMasterRelationDict maps this
                        // node (Key) to the instance's device (Value). Every other node passes by
                        // default.
                        bool isAssignMemberToMasterFieldbusIsRTU = false;
                        if (newNetworkNode != null && newNetworkNode.ControllerModule != null && newNetworkNode.ControllerModule.IsASSCMModule)
                        {
                            if (NetworkTopologyView?.NetworkTopologyViewModel?.RTUMasterRelationDict != null && NetworkTopologyView.NetworkTopologyViewModel.RTUMasterRelationDict.Any((s) => { return string.Equals(s.Value, eachPair.Key.Item1) && string.Equals(s.Key, newNetworkNode.DeviceId); }))
                            { isAssignMemberToMasterFieldbusIsRTU = true; }
                        }
                        else
                        {
                            isAssignMemberToMasterFieldbusIsRTU = true;
                        }

                        // The instance must be on the line's port, belong to another device and
                        // share a fieldbus type with the new connection.
                        if (isMasterPortId && isNotSameDevice && hasFieldbusTypeExisted)
                        {
                            // Connections other than ModbusTCPMaster always go on. A
                            // ModbusTCPMaster connection goes on only when the RTU relation flag
                            // allows it.
                            if (newConnInfo?.FieldbusType != FieldbusType.ModbusTCPMaster ||
                                (newConnInfo?.FieldbusType == FieldbusType.ModbusTCPMaster && isAssignMemberToMasterFieldbusIsRTU))
                            {
                                // There are two paths. If the instance's view was already created,
                                // it is updated through its view models; if not, only the table
                                // view model is updated.
                                if (DicDataExchangeViewCreated.TryGetValue(eachPair.Key, out System.Windows.FrameworkElement fe))
                                {
                                    // The chain expects a NetworkConfigurationView whose view
                                    // model holds a NetworkTopologyView and a
                                    // DataExchangeTableView. These `as` results are dereferenced
                                    // without checks, so any other shape throws and ends in the
                                    // catch below.
                                    var networkConfView = fe as NetworkConfigurationView;
                                    var networkConfVM = networkConfView.DataContext as NetworkConfigurationViewModel;
                                    var nwTopoView = networkConfVM.NetworkTopologyView as NetworkTopologyView;
                                    var nwTopoVM = nwTopoView.NetworkTopologyViewModel;
                                    var dxTableVM = (networkConfVM.NetworkTableView as DataExchangeTableView).ViewModel;
                                    var nwCoreData = nwTopoView.CommonNetworkData;

                                    //綁定連線訊息
                                    nwCoreData.NewConnectionInfo = newConnInfo;

                                    // This is the device collection of the instance's own
                                    // topology, not the main topology.
                                    ObservableCollection<NetworkNodeInfo> networkDevices = nwTopoVM.NetworkDevices;

                                    // Only a device not yet in this instance's topology is added.
                                    // A device already present goes to the else branch, which
                                    // reruns auto connection.
                                    if (!networkDevices.Any(dev => string.Equals(dev.DeviceId, newNetworkNode.DeviceId)))
                                    {
                                        // The copy constructor gives the data exchange page its
                                        // own node, separate from the main topology node.
                                        var newDevInDataExchange = new NetworkNodeInfo(newNetworkNode) { CanMove = false };                      //don't allows device move in data exchange configuration page

                                        // Opacity and a tooltip format string come from the node's
                                        // own state.
                                        newDevInDataExchange.GetOpacityAndToolTipInfo(out var opacity, out var toolTipformatResource);
                                        newDevInDataExchange.Opacity = opacity;

                                        // A null format leaves the tooltip null instead of calling
                                        // string.Format with null.
                                        newDevInDataExchange.ToolTip = toolTipformatResource != null ? string.Format(toolTipformatResource, newDevInDataExchange.DeviceName) : null;                   //prevent exception, no one assign value should be show blank
                                        // The selection is set to the new node before it is added
                                        // to networkDevices.
                                        nwCoreData.SelectedDevModel = newDevInDataExchange;

                                        // Maps the node to the project device whose ID string
                                        // equals its DeviceId. FirstOrDefault stores null when
                                        // none matches.
                                        nwTopoVM.NetworkModelMappedIDeviceDic.Add(newDevInDataExchange, _projectDevices.FirstOrDefault((x) => string.Equals(x.ID.ToString(), newDevInDataExchange.DeviceId)));   //最重要的，有了Device instance才能夠進入StudioDevicManager創建device, 而不能直接建立DataExchangeTable，否則設備故障訊息混亂

                                        //為了驅動建置MasterDatEx畫面，會驅動EtherNetIP, ModbusTCP的Member的設備連線判斷不能少的，不然EtherNetIP行為將不如預期
                                        networkDevices.Add(newDevInDataExchange);

                                        //Add Execute
                                        dxTableVM.AddExecute(newDevInDataExchange, CANopenNetworkInfos);

                                        // A one-item list lets the same SetGlobalVarManager call
                                        // serve a single device.
                                        List<NetworkNodeInfo> tmpNewDevNodesInDataExchange = new List<NetworkNodeInfo>() { newDevInDataExchange };

                                        // Fills the table's GlobalVarManagerDic for the new
                                        // device.
                                        SetGlobalVarManager(dxTableVM.GlobalVarManagerDic, tmpNewDevNodesInDataExchange);

                                        // If the layout is open, perform the check. Otherwise the check and ErrorList interactions are not meaningful.
                                        if (UIFrameworkManager.LayoutManager.CheckDocumentPanelIsExist(networkConfVM.ContentId))
                                        {
                                            //檢查劃線設備不支援DataExchange
                                            dxTableVM.CheckSlaveDeviceHasSupport(newDevInDataExchange.DeviceId);
                                        }

                                        //為了驅動數交換設置Node的位置，第一次查Connected一定驅動，才會Nodes拓譜位置
                                        if (NetworkTopologyView != null && NetworkTopologyView.NetworkTopologyViewModel != null)
                                        {
                                            // Node positions are read from the main topology view
                                            // model and applied to this instance's topology, so
                                            // both layouts agree.
                                            var positionInfos = NetworkTopologyView.NetworkTopologyViewModel.GetNetworkNodesUiPosition();
                                            nwTopoVM.UpdateNetworkNodesPosition(positionInfos);
                                        }

                                        //Basically, this condition never be occured, because any device need to check Ethernet Support Connection. (Any Device Version VFD/ASDA/Inverter)
                                        {
                                            // The braces only limit variable scope.
                                            // checkNodeSupport cannot be null here because it was
                                            // just constructed.
                                            var checkNodeSupport = newDevInDataExchange;
                                            // Only an explicit false raises the warning. A null
                                            // EDSNetworkNodeInfo gives null, and no warning is
                                            // raised.
                                            if (checkNodeSupport != null && checkNodeSupport.EDSNetworkNodeInfo?.IsSupportInDataExchange == false)
                                            {
                                                var msg = string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_THE_EDS_OF_ADAPTER_DOES_NOT_SUPPORT_DATA_EXCHANGE_CONNECTION"), newDevInDataExchange.DeviceName);
                                                var validationSource = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");

                                                // Adds a DataView warning with empty extra fields,
                                                // then ShowLayout brings the error list into view.
                                                UIFrameworkManager.ErrorListManager.AddItem(UiFramework.Modules.ErrorList.ErrorListType.Warning, UiFramework.Modules.ErrorList.ErrorListItemType.DataView, msg, validationSource, string.Empty, string.Empty);
                                                UIFrameworkManager.ErrorListManager.ShowLayout();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The device is already in this topology. The original
                                        // node, not a copy, is selected, and lines are reconnected
                                        // automatically.
                                        nwTopoVM.IsDataExchangeCollectionChanged = true;
                                        nwCoreData.SelectedDevModel = newNetworkNode;
                                        nwTopoVM.AutoConnectNetworkLines(nwCoreData);
                                    }
                                }
                                else /* This case describes we have to delay attach the view when the light bulb is clicked on (Lazy loading) */
                                {
                                    // Lazy path: a null view model means no table exists for this
                                    // key, so nothing is done.
                                    DataExchangeTableViewModel dxTableVM = this.GetDataExchangeTableViewModel(eachPair.Key);
                                    if (dxTableVM != null)
                                    {
                                        // Unlike the view path, this one has a CanAddExecute gate
                                        // and does no project device mapping, no position update
                                        // and no panel check.
                                        if (dxTableVM.CanAddExecute(newNetworkNode))
                                        {
                                            // Built the same way as in the view path: an immovable
                                            // copy with opacity and tooltip.
                                            var newDevInDataExchange = new NetworkNodeInfo(newNetworkNode) { CanMove = false };                      //don't allows device move in data exchange configuration page

                                            newDevInDataExchange.GetOpacityAndToolTipInfo(out var opacity, out var toolTipformatResource);
                                            newDevInDataExchange.Opacity = opacity;

                                            //Load DataExchanges node in Custom property Story
                                            newDevInDataExchange.ToolTip = toolTipformatResource != null ? string.Format(toolTipformatResource, newDevInDataExchange.DeviceName) : null;                   //prevent exception, no one assign value should be show blank

                                            // The table gets the copy together with the CANopen
                                            // network info.
                                            dxTableVM.AddExecute(newDevInDataExchange, CANopenNetworkInfos);

                                            List<NetworkNodeInfo> tmpNewDevNodesInDataExchange = new List<NetworkNodeInfo>() { newDevInDataExchange };

                                            // Global variables are set up for the new device, as
                                            // in the view path.
                                            SetGlobalVarManager(dxTableVM.GlobalVarManagerDic, tmpNewDevNodesInDataExchange);

                                            //Basically, this condition never be occured, because any device need to check Ethernet Support Connection. (Any Device Version VFD/ASDA/Inverter)
                                            if (newDevInDataExchange.EDSNetworkNodeInfo?.IsSupportInDataExchange == false)
                                            {
                                                // Same localized warning as the view path, raised
                                                // only when EDS support is explicitly false.
                                                var msg = string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_THE_EDS_OF_ADAPTER_DOES_NOT_SUPPORT_DATA_EXCHANGE_CONNECTION"), newDevInDataExchange.DeviceName);
                                                var validationSource = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");

                                                UIFrameworkManager.ErrorListManager.AddItem(UiFramework.Modules.ErrorList.ErrorListType.Warning, UiFramework.Modules.ErrorList.ErrorListItemType.DataView, msg, validationSource, string.Empty, string.Empty);
                                                UIFrameworkManager.ErrorListManager.ShowLayout();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                // Logs a localized message together with the exception.
                NWMessageLog.WriteToFileLog(UIFrameworkManager.LanguageManager.GetString("NWC_SYNCUPDATE_DATAEX_ERROR"), ex);
            }
        }

        /// <summary>
        /// Sync Device Name of network to Network Table
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="propertyName"></param>
        /// <param name="newValue"></param>
        private void NetworkTopologyViewModel_SyncDeviceInfoToDataExchangeTableEvent(string deviceId, string propertyName, string newValue)
        {
            // Only DeviceName and Comment are handled. Any other property name is ignored.
            switch (propertyName)
            {
                case nameof(NetworkNodeInfo.DeviceName):
                    // Every instance key is visited. The tab title changes only for instances
                    // owned by the renamed device whose view exists, but the coordinate and table
                    // view models of every instance are updated, because the device can appear as
                    // a member in other masters' tables.
                    foreach (DataExchangeInstanceKey portKey in DicDataExchangeInstances.Keys)
                    {
                        //Data exchange tabular text section
                        if (string.Equals(portKey.Item1, deviceId) && DicDataExchangeViewCreated.TryGetValue(portKey, out var fe))
                        {
                            // A null view model skips only the title update; the other updates in
                            // this pass still run.
                            var networkConfVM = fe.DataContext as NetworkConfigurationViewModel;
                            if (networkConfVM != null)
                            {
                                // The title has the form "{newValue}_{fieldbus
                                // description}_{localized table label}", for example
                                // "PLC1_<desc>_<label>" after renaming to PLC1.
                                networkConfVM.DisplayName = $"{newValue}_{portKey.Item3.GetDescription()}_{UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable")}";

                                // The tooltip repeats the title.
                                networkConfVM.ToolTip = networkConfVM.DisplayName;
                            }
                        }

                        //Data exchange coordinate section
                        var dataExCoordinateVm = this.GetDataExchangeNetworkTopologyViewModel(portKey);
                        // The view model is null when no topology exists for the key, and then the
                        // update is skipped.
                        if (dataExCoordinateVm != null)
                            dataExCoordinateVm.UpdateDeviceNameByUsers(newValue, deviceId);


                        //Data exchange tabular table section
                        var dataExtableVM = this.GetDataExchangeTableViewModel(portKey);
                        // Same null skip for the table view model.
                        if (dataExtableVM != null)
                            dataExtableVM.UpdateDeviceName(deviceId, newValue);
                    }
                    // Ends the name case.
                    break;

                // A comment change reaches only instance topologies.
                case nameof(NetworkNodeInfo.Comment):
                    // This loop covers only instances whose view has been created, unlike the name
                    // loop, which covers all instances.
                    foreach (var portKey in DicDataExchangeViewCreated.Keys)
                    {
                        // A topology view model that is missing for the key skips that instance.
                        var dataExCoordinateVm = this.GetDataExchangeNetworkTopologyViewModel(portKey);
                        if (dataExCoordinateVm != null)
                        {
                            // Instances that do not contain the device are skipped.
                            var node = dataExCoordinateVm.NetworkDevices.FirstOrDefault(dev => string.Equals(dev.DeviceId, deviceId));
                            if (node != null)
                                node.Comment = newValue;
                        }
                    }
                    // Ends the comment case.
                    break;
            }
        }

        /// <summary>
        /// Check Specifing Site is existed and has entered data exchange setting.
        /// </summary>
        /// <param name="nwLineModel"></param>
        /// <param name="eachPortId"></param>
        /// <param name="checkDevId"></param>
        /// <returns>
        /// Yes: The DataExchange setting is existed
        /// No: The DataExchange setting is not yet existed.
        /// </returns>
        private string NwTableVM_CheckDataExchangeSettingEvent(NetworkLineInfo nwLineModel, Int32 eachPortId, String checkDevId)
        {
            // On Ethernet lines a table of either fieldbus type counts. Example: only (D1, 2,
            // EtherNetIPScanner) exists, so D1 port 2 reports YES even on a ModbusTCP line.
            if (nwLineModel.InterfaceType != null && nwLineModel.InterfaceType == InterfaceType.Ethernet)
            {
                //ModbusTCP具有Master帶表格不存在時，搜尋一下，EtherNetIP+Master是否存在，兩個其中之一的數交換設定表有值皆可判定有輸入設定
                var keyTCP = new DataExchangeInstanceKey(checkDevId, eachPortId, FieldbusType.ModbusTCPMaster);
                // The EtherNetIP counterpart key for the same device and port.
                var keyENIP = new DataExchangeInstanceKey(checkDevId, eachPortId, FieldbusType.EtherNetIPScanner);
                // The result is localized display text, not a bool.
                if (DicDataExchangeInstances.ContainsKey(keyTCP) || DicDataExchangeInstances.ContainsKey(keyENIP))
                    return UIFrameworkManager.LanguageManager.GetString("BOP_YES");
                else
                    return UIFrameworkManager.LanguageManager.GetString("BOP_NO");
            }

            // Other interfaces check only the line's own fieldbus type.
            var key = new DataExchangeInstanceKey(checkDevId, eachPortId, (FieldbusType)nwLineModel.FieldbusType);
            // An exact key match means a table exists for this device, port and fieldbus.
            if (DicDataExchangeInstances.ContainsKey(key))
            {
                // Localized YES for an existing table.
                return UIFrameworkManager.LanguageManager.GetString("BOP_YES");
            }
            else
            {
                // Localized NO when no table exists.
                return UIFrameworkManager.LanguageManager.GetString("BOP_NO");
            }
        }

        /// <summary>
        /// Save Data Exchange Table to the specified files.
        /// </summary>
        /// <param name="directory"></param>
        private void NetworkTopologyViewModel_DataExchangeTableSaveEvent(string directory)
        {
            // Writing the tables is left entirely to the save/load manager.
            dataExTableSaveLoadManager.SaveDataExchangeTable(directory);
        }

        /// <summary>
        /// Get specified Data Exchange Table amounts and changed flag
        /// </summary>
        /// <returns></returns>
        private Project_DataExchange NetworkTopologyViewModel_GetDataExchangeTableStructure()
        {
            // The structure is built by the save/load manager.
            return dataExTableSaveLoadManager.GetDataExchangeTableStructure();
        }

        /// <summary>
        /// Get specified Data Exchange Table amounts and changed flag
        /// </summary>
        /// <returns></returns>
        private List<DataExNetworkDeviceInfo> NetworkTopologyViewModel_GetDataExchangeMasterListEvent(string directory)
        {
            // Returns the save/load manager's total-amount query for the directory.
            return dataExTableSaveLoadManager.GetDataExchangeTableTotalAmount(directory);
        }

        /// <summary>
        /// Builds a table instance for the master's port and fieldbus only when none exists for
        /// that key. An existing key leaves everything unchanged.
        /// </summary>
        private void RestoreDataExchangeInstance(FieldbusType fieldbusType,
                                                 List<NetworkNodeInfo> networkNodeInfos,
                                                 Int32 selectedPortId,
                                                 NetworkLineInfo networkLineOfSelectedModel,
                                                 CANopenNetwork canopenNetworkInfos)
        {
            var selectFieldbusType = fieldbusType;
            var allDevicesInfo = networkNodeInfos;
            // The master is the first IsMaster device. With none, master is null and
            // master.DeviceId on the next line throws.
            var master = allDevicesInfo.Find((device) => device.IsMaster);

            var key = new DataExchangeInstanceKey(master.DeviceId, selectedPortId, selectFieldbusType);
            // Skips the whole rebuild when an instance for this master, port and fieldbus is
            // already registered.
            if (!DicDataExchangeInstances.ContainsKey(key))
            {
                // Despite its name, this list ends up holding the master as well, since the master
                // also reaches the default add.
                List<NetworkNodeInfo> slaves = new List<NetworkNodeInfo>();
                // Each device is sorted once into the list passed to InitialDataExchangeTable.
                foreach (var networkInfo in allDevicesInfo)
                {
                    // ASSCM devices on ModbusTCPMaster are included only when
                    // RTUMasterRelationDict maps them to this master; otherwise they are left out.
                    if (networkInfo.ControllerModule != null && networkInfo.ControllerModule.IsASSCMModule && fieldbusType == FieldbusType.ModbusTCPMaster)
                    {
                        //2023.03.10 exemptions Master->Member relationship is MasterRTUInfos MasterModbus is ModbusTCP and Member is ModbusTCP
                        //2023.12.26, Gets RTUMasterRelationDict to compare the relationship between Opened NetworkModel and devices. 
                        if (NetworkTopologyView?.NetworkTopologyViewModel?.RTUMasterRelationDict != null && NetworkTopologyView.NetworkTopologyViewModel.RTUMasterRelationDict.Any((s) => { return string.Equals(s.Key, networkInfo.DeviceId) && string.Equals(s.Value, master?.DeviceId); }))
                        {
                            // Adds the ASSCM device paired with this master.
                            slaves.Add(networkInfo);
                        }
                    }
                    else
                    {
                        //DVPEN02SL support Master EtherNetIP
                        if (networkInfo.ControllerModule != null && networkInfo.ControllerModule.IsDVPEN02SLModule && fieldbusType == FieldbusType.EtherNetIPScanner)
                        {
                            // A DVPEN02SL on EtherNetIP is added here.
                            slaves.Add(networkInfo);
                            // Skips the default add so the DVPEN02SL is not listed twice.
                            continue;
                        }

                        // Every device outside that case is added here, including the master
                        // itself. A DVPEN02SL on EtherNetIP has already been added once above and
                        // skips this add.
                        slaves.Add(networkInfo);
                    }
                }

                // The structure version comes from the first network info entry for this master,
                // port and fieldbus.
                var networkInfos = NetworkDataAPI.GetNetworkInfoList(master, selectedPortId, fieldbusType);
                // The first entry is null when the list is empty.
                var networkInfo_ = networkInfos.FirstOrDefault();
                // Stays 0 when there is no entry.
                var dataExStructVersion = 0;
                if (networkInfo_ != null)
                {
                    // Takes the version from the first entry.
                    dataExStructVersion = networkInfo_.DataExchStructVersion;
                }

                // DataExNetworkInfo bundles the fieldbus, master, port, line and CANopen info that
                // define the table.
                var dataExchagneTable = new DataExchangeTableViewModel(new DataExNetworkInfo()
                {
                    FieldbusType = fieldbusType,
                    DataExchStructVersion = dataExStructVersion,
                    MasterPortId = selectedPortId,
                    NetworkLine = networkLineOfSelectedModel,
                    Master = master,
                    CANopenNetworkInfos = canopenNetworkInfos
                });

                // Events are subscribed before initialisation, so events raised while the table is
                // filled already reach this manager.
                SubscribeDataExchangeTableEvent(dataExchagneTable);

                // Fills the table from the device list built above.
                dataExchagneTable.InitialDataExchangeTable(slaves);

                // Global variables are set up for every connected device, including ASSCM devices
                // left out of the slave list.
                SetGlobalVarManager(dataExchagneTable.GlobalVarManagerDic, allDevicesInfo);

                // Registers the new table under its key.
                _dataExchangeViewModelDict.Add(key, dataExchagneTable);
            }
        }

        /// <summary>
        /// Event when need restore data exchange instance, for example: CPU Change
        /// </summary>
        /// <param name="dataExNetworkInfo"></param>
        /// <param name="projectDataExchange">
        /// Binding DataExchange data structure of instance data.
        /// The type is Object is to avoid coding behavior for being unclear:  this method is already invoked and never call "LoadDataExchangeProcess".
        /// </param>
        private void NetworkTopologyViewModel_RestoreDataExchangeInstanceEvent(DataExNetworkInfo dataExNetworkInfo, object projectDataExchange = null)
        {
            // A null argument throws before the try, so it reaches the caller and is not logged.
            if (dataExNetworkInfo == null) throw new ArgumentNullException(nameof(dataExNetworkInfo));
            // Errors from here on are logged and not thrown.
            try
            {
                // Connected devices come from the main topology view model for this master, line
                // and fieldbus.
                var networkInfos = NetworkTopologyView.NetworkTopologyViewModel.GetDataExchangeTableConnectedDeviceModel(dataExNetworkInfo.FieldbusType, dataExNetworkInfo.NetworkLine, dataExNetworkInfo.Master.DeviceId).ToList();
                // Rebuilds the instance for this master, port and fieldbus when it is missing.
                RestoreDataExchangeInstance(dataExNetworkInfo.FieldbusType,
                                            networkInfos,
                                            dataExNetworkInfo.MasterPortId,
                                            dataExNetworkInfo.NetworkLine,
                                            dataExNetworkInfo.CANopenNetworkInfos);

                // Saved data is loaded only after the instance exists. It may be a
                // Project_DataExchange object or a path string; any other type is ignored.
                if (projectDataExchange != null)
                {
                    // The `as` cast is null for any other type, which falls through to the path
                    // check.
                    var dataExStructObj = (projectDataExchange as Project_DataExchange);
                    if (dataExStructObj != null)
                    {
                        // Loads from an in-memory structure.
                        dataExTableSaveLoadManager.LoadDataExchangeTable(dataExStructObj);
                    }
                    else
                    {
                        // Treated as a file path when it is a string.
                        var dataExPathObj = projectDataExchange as string;
                        if (dataExPathObj != null)
                        {
                            // Loads the table data from that path.
                            dataExTableSaveLoadManager.LoadDataExchangeTable(dataExPathObj);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs a localized restore message together with the exception.
                NWMessageLog.WriteToFileLog(UIFrameworkManager.LanguageManager.GetString("NWC_RESTORE_DATAEX_ERROR"), ex);
            }
        }

        /// <summary>
        /// Get Specify Device Connection Information and append connected xml element
        /// </summary>
        /// <param name="inTargetDeviceID"></param>
        /// <returns></returns>
        public XElement AppendSpecifyDeviceConnectionInfo(object inTargetDeviceID)
        {
            // Stored even when there is no view, so the next ParseSpecifyDeviceConnectionInfo uses
            // this id.
            connectedDeviceId = inTargetDeviceID;
            // Without a view, null is returned and nothing is appended.
            if (NetworkTopologyView == null)
                return null;

            // When the DataContext is not a NetworkTopologyViewModel, null is returned.
            var nwTopoVM = (NetworkTopologyView.DataContext as NetworkTopologyViewModel);
            // Builds the connection XML through the topology view model.
            return nwTopoVM?.AppendSpecifyDeviceXml(inTargetDeviceID);
        }

        /// <summary>
        /// Parse Specify Device Connection Information from connected xml element
        /// </summary>
        /// <param name="xElement"></param>
        public void ParseSpecifyDeviceConnectionInfo(XElement xElement)
        {
            // Without a topology view model, nothing is parsed.
            NetworkTopologyViewModel nwTopoVM = (NetworkTopologyView as FrameworkElement)?.DataContext as NetworkTopologyViewModel;
            if (nwTopoVM != null)
            {
                // Hardware SCM data from the project devices is passed on as the auto-connect
                // info.
                var autoConnectInfo = GetHWSCMData(nwTopoVM.ProjectDevices);
                // Applies the parsed connection XML to the device id stored by the last append.
                nwTopoVM.ParseSpecifyDeviceXml(connectedDeviceId, xElement, autoConnectInfo);
            }
        }

        /// <summary>
        /// Get Specify Data Exchange Table Information and append datex xml element
        /// </summary>
        /// <param name="networkDeviceID"></param>
        /// <returns></returns>
        public XElement AppendSpecifyDataExchangeTable(string networkDeviceID)
        {
            // The root is named by the table file tag and is returned even when no instance
            // matches.
            XElement xElement = new XElement(DataExchangeTableOpenXMLTag.FILENAME);
            // Iterates key/value pairs so each matching instance can be reached through its Value.
            foreach (var portKey in DicDataExchangeInstances)
            {
                // Only instances whose key's device id equals the requested device are included.
                if (string.Equals(portKey.Key.Item1, networkDeviceID))
                {
                    // Every matching instance appends its own XML into the same root.
                    portKey.Value.AppendXml(xElement);
                }
            }

            // Returns the shared root holding all appended table XML.
            return xElement;
        }
    }
}
