/*
 * Handles master assignment for remote terminal units (RTUs) and CANopen devices in the network
 * topology: checking the fieldbus, replacing the old master link, and rebuilding the node.
 * RTUMasterRelationDict maps each RTU's DeviceId to its master's DeviceId, and
 * NetworkModelMappedIDeviceDic links topology nodes to device objects; both are read throughout.
 * SetMaster checks that every RTU already under the master supports the fieldbus, deletes the
 * device's old link or diagram item, and raises an add event. It then locates the newly added
 * node, copies the scanned data onto it and disposes the old model. For scanned EtherNet/IP
 * devices, a modal combo box picks a master before each device is added under it. A CANopen
 * station id of "0" can also be renumbered to a free value.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Plc;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ComboBox;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Diagram;
using PelreLin.DranoVel.Configuration.NetworkTopology.Base;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Commands;
using Point = System.Windows.Point;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    public partial class NetworkTopologyViewModel : Base.NetworkTopologyViewModel, INetworkFileInfo, IDisposable, ICommandRerouter
    {
        #region Properties
        #region private

        /// <summary>
        /// One converter shared by every instance; the static initializer creates it once per type.
        /// </summary>
        private static BrushConverter BrushConverter { get; set; } = new BrushConverter();
        /// <summary>
        /// Internal, so other classes in the assembly can show the same placeholder where a value
        /// is absent.
        /// </summary>
        internal static readonly string NON_VALUE_STR = "-"; //The no-value placeholder
        /// <summary>
        /// Compared as text, so only the literal "0" triggers the renumbering in
        /// InitialCANopenStationIdWhenVFDCommCardUpdated; "00" would not.
        /// </summary>
        private static readonly string CANOPEN_VFDCOMMCARD_STATIONID_DEFAULT = "0";

        #endregion

        #endregion



        #region Private methods
        /// <summary>
        /// A node counts as the CANopen master by DeviceId alone, not by object identity.
        /// </summary>
        private bool IsCANopenMasterNode(NetworkNodeInfo x)
        {
            return x.DeviceId == this.CANopenMasterNodeId;
        }

        /// <summary>
        /// An existing multi-table view is refreshed through UpdateDeviceMultiTableViewDict before
        /// a new one is generated. Handlers are then attached to the master property VM or, only
        /// when there is none, to the slave property VM.
        /// </summary>
        private void UpdateCANopenMasterPropertyVM(NetworkNodeInfo networkNodeInfo)
        {
            if (this.NetworkTableViewModel.DeviceMultiTableViewDict.ContainsKey(networkNodeInfo.DeviceId))
            {
                UpdateDeviceMultiTableViewDict(new List<string>() { networkNodeInfo.DeviceId });
            }

            this.NetworkTableViewModel.GenerateDeviceMultiTableView(networkNodeInfo, NetworkModelMappedIDeviceDic[networkNodeInfo], this.NetworkLines);

            if (this.NetworkTableViewModel.DeviceMultiTableViewDict.TryGetValue(networkNodeInfo.DeviceId, out DeviceMultiTableView deviceMultiTableView))
            {
                var dataContextVm = deviceMultiTableView.DataContext as DeviceMultiTableViewModel;
                if (dataContextVm.CANMultiTableVM?.MasterPropertyVM != null)
                {
                    // Removing before adding keeps exactly one subscription when this runs
                    // repeatedly for the same device; removing a handler that is not attached does
                    // nothing.
                    dataContextVm.CANMultiTableVM.MasterPropertyVM.PropertyChanged -= MasterPropertyVM_PropertyChanged;
                    dataContextVm.CANMultiTableVM.MasterPropertyVM.PropertyChanged += MasterPropertyVM_PropertyChanged;
                }
                else if (dataContextVm.CANMultiTableVM?.SlavePropertyVM != null)
                {
                    dataContextVm.CANMultiTableVM.SlavePropertyVM.PropertyChanged -= SlavePropertyVM_PropertyChanged;
                    dataContextVm.CANMultiTableVM.SlavePropertyVM.PropertyChanged += SlavePropertyVM_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Only compares: true when dev is the master recorded for the currently selected device.
        /// The indexer requires the selected device to have an entry in RTUMasterRelationDict.
        /// </summary>
        private bool SetMasterDeviceRelation(NetworkNodeInfo dev)
        {
            return dev.DeviceId == this.RTUMasterRelationDict[CurSelectedDeviceModel.DeviceId];
        }

        /// <summary>
        /// Sets the master.
        /// </summary>
        /// <param name="masterModel">The master model.</param>
        /// <param name="curFieldbusType">Type of the cur fieldbus.</param>
        /// <param name="curModel">The current model.</param>
        /// <returns></returns>
        private bool SetMaster(NetworkNodeInfo masterModel, FieldbusType curFieldbusType, NetworkNodeInfo curModel)
        {
            // Stays true when masterModel is not mapped to a device, so the method then does
            // nothing and still reports success.
            bool canSetMaster = true;
            if (NetworkModelMappedIDeviceDic.ContainsKey(masterModel))
            {
                // Values are master ids, so this gathers every RTU currently attached to
                // masterModel.
                var list = RTUMasterRelationDict.Where(x => x.Value == masterModel.DeviceId).ToList();

                //determinate whether the fieldbus that R2R connection needed is able to transmit in the device
                foreach (KeyValuePair<string, string> currentRTUKeyPair in list)
                {
                    // RTUs missing from NetworkDevices are skipped and do not block the
                    // assignment.
                    NetworkNodeInfo rtu = NetworkDevices.FirstOrDefault(x => x.DeviceId == currentRTUKeyPair.Key);
                    if (rtu != null)
                    {
                        // A single attached RTU that lacks the fieldbus rejects the whole
                        // assignment and shows the warning below.
                        if (!NetworkDataAPI.GetSupportedFieldbus(rtu).Contains(curFieldbusType))
                        {
                            canSetMaster = false;
                            break;
                        }
                    }
                }
                if (canSetMaster)
                {
                    // True while the removal and re-adding below run; cleared once this branch
                    // finishes.
                    isSetMappedMasterExecute_RTURemoveAndAddCase = true;
                    string scannedAddress = null;
                    List<Product.DescriptionFile.Models.DeviceModel> devices = null;
                    // Converts by member name, so ExtFileProtocolType needs a member named like
                    // the fieldbus value (e.g. EtherNetIP); otherwise Enum.Parse throws
                    // ArgumentException.
                    ExtFileProtocolType extFileProtocolType = (ExtFileProtocolType)Enum.Parse(typeof(ExtFileProtocolType), curFieldbusType.ToString());
                    var networkInfo = NetworkDataAPI.GetNetworkInfoList(curModel).FirstOrDefault().Item2;
                    // EtherNet/IP description info supplies an IP address as the scanned address,
                    // while CANopen info supplies the station. With neither, devices stays null
                    // and no device is re-added.
                    if (curModel.EDSNetworkNodeInfo != null)
                    {
                        devices = DdfManager.GetDevices(extFileProtocolType, curModel.EDSNetworkNodeInfo.EdsName, out bool _, out WorkingMode _).ToList();
                        scannedAddress = networkInfo?.IPAddress;
                    }
                    else if (curModel.EDSNetworkNodeCANopenInfo != null)
                    {
                        devices = DdfManager.GetDevices(extFileProtocolType, curModel.EDSNetworkNodeCANopenInfo.EdsName, out _, out _).ToList();
                        scannedAddress = networkInfo?.StationInfo;
                    }
                    if (devices != null && devices.Count > 0)
                    {
                        // Only the first description-file device match is used for the product
                        // type and the lookup below.
                        DeviceModel deviceInfo = devices[0];
                        // Diagram containers whose Uid is curModel's DeviceId are the copies of
                        // this device already on the canvas.
                        var containers = this.Items.OfType<DiagramContainer>().Where(item => item.Uid == curModel.DeviceId);
                        if (containers.Any())
                        {
                            // If curModel already has a master link, each old master is told
                            // through SyncDeleteRTUToHWEvent to drop it; with no link, the bare
                            // diagram containers are deleted directly.
                            var list2 = RTUMasterRelationDict.Where(x => x.Key == curModel.DeviceId).ToList();
                            if (list2.Count > 0)
                            {
                                foreach (KeyValuePair<string, string> item in list2)
                                {
                                    NetworkNodeInfo networkNodeInfo = NetworkDevices.FirstOrDefault(s => s.DeviceId == item.Value);
                                    if (networkNodeInfo != null && NetworkModelMappedIDeviceDic.ContainsKey(networkNodeInfo))
                                    {
                                        IDevice oldMaster = NetworkModelMappedIDeviceDic[networkNodeInfo];
                                        if (oldMaster != null && curModel != null)
                                            SyncDeleteRTUToHWEvent?.Invoke(oldMaster, curFieldbusType, curModel.ControllerModule);
                                        else if (oldMaster == null)
                                            NWMessageLog.WriteErrorLogMessage(true, true, "oldMaster is null", null);
                                        else
                                            NWMessageLog.WriteErrorLogMessage(true, true, "curModel is null", null);

                                    }
                                    else if (networkNodeInfo == null)
                                        NWMessageLog.WriteErrorLogMessage(true, true, "networkNodeInfo is null", null);
                                    else
                                        NWMessageLog.WriteErrorLogMessage(true, true, "!NetworkModelMappedIDeviceDic.ContainsKey(networkNodeInfo)", null);

                                }
                            }
                            else
                            {
                                DeleteCaseOfDevicesOnly(containers);
                            }
                        }
                        ArrangeNetworkDevicesUI();

                        // Nothing is returned from this event; the new RTU is found afterwards in
                        // NetworkDevices, so the lookup below relies on handlers of this event
                        // having added it.
                        SyncAddRTUToHWEvent?.Invoke(NetworkModelMappedIDeviceDic[masterModel], curFieldbusType, deviceInfo.ProdType);

                        var addScannedDevModel = new AddScannedDevModel()
                        {
                            ScannedSerialNum = curModel.SerialNumber,
                            ScannedAddress = scannedAddress,
                            FieldbusType = curFieldbusType
                        };
                        // Matches product class code, product code and having network info for
                        // this fieldbus. If several devices match, LastOrDefault picks the one
                        // latest in the collection.
                        var newRTU = this.NetworkDevices.LastOrDefault(dev => dev.DeviceDescription != null
                                                                            && dev.DeviceDescription.Product.ProdClassCode == deviceInfo.ProdClassCode
                                                                            && dev.DeviceDescription.Product.ProdCode == deviceInfo.ProdCode
                                                                            && NetworkDataAPI.GetNetworkInfoList(dev, addScannedDevModel.FieldbusType).Any());
                        if (newRTU != null)
                        {
                            // The new node inherits whether the replaced device came from a scan.
                            newRTU.IsAddByScan = curModel.IsAddByScan;
                            // For EtherNet/IP, the EDS node info is resolved again from curModel's
                            // EDS name, and its table rows are refreshed before the generic scan
                            // data is applied.
                            if (curFieldbusType == FieldbusType.EtherNetIP && curModel != null)
                            {
                                newRTU.EDSNetworkNodeInfo = NetworkDataAPI.GetEIPEDSNetworkNodeInfo(curModel.EDSNetworkNodeInfo?.EdsName);
                                UpdateNetworkDeviceEIPTableRowDatas(newRTU);
                            }
                            // Passed by ref, so SetScannedInfoToNewDevModel may replace the node
                            // reference used below.
                            SetScannedInfoToNewDevModel(addScannedDevModel, ref newRTU);
                            // The port key is the new DeviceId, SLASH, then curModel's first port
                            // key; the scanned address is shown on that port.
                            UpdatePortUIInNetworkTopology($"{newRTU.DeviceId}{SLASH}{curModel.NetworkInfoCollectionDict.FirstOrDefault().Key}", addScannedDevModel.ScannedAddress);
                            UpdateNetworkDeviceTableRowDatas(newRTU);
                            // Uses the connection on the new RTU's first port; data exchange is
                            // synced only when both that connection and its drawn line exist.
                            var curConnectionInfo = newRTU.ConnectionStatus.Connections.FirstOrDefault(s => s?.PortID == newRTU.NetworkInfoCollectionDict?.FirstOrDefault().Key);
                            var connectionLine = this.NetworkLines?.FirstOrDefault(line => line?.NetworkLineID == curConnectionInfo?.ID);
                            /* Sync data exchange to the master device for the scanned slave that replaced the existing one */
                            if (curConnectionInfo != null && connectionLine != null)
                                SyncAddDataExchangeEvent?.Invoke(curConnectionInfo, newRTU, connectionLine, this.CANopenNetworkInfos);
                            // curModel's data has all been copied by now; it must not be used
                            // after disposal.
                            curModel.Dispose();
                            ScannedRTUAfterAdd?.Invoke(NetworkModelMappedIDeviceDic[masterModel], curFieldbusType, newRTU.ControllerModule);
                        }
                    }
                    isSetMappedMasterExecute_RTURemoveAndAddCase = false;
                }
                else
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("NWC_RTU_DIFF_WARN"),
                        UIFrameworkManager.LanguageManager.GetString("BOP_Warning"),
                        string.Empty,
                        MessageBoxButton.OK,
                        MessageBoxImage.Exclamation,
                        ButtonType.None);
                }
            }

            // Reports only the fieldbus check; it is still true when no description-file device or
            // new RTU was found.
            return canSetMaster;
        }

        /// <summary>
        /// A null list does nothing. The Where query is deferred, so Any, the loop and the later
        /// First each re-read NetworkModelMappedIDeviceDic when they run.
        /// </summary>
        internal void ViewModel_AddEIPSCMDevicesAndChooseMasterEvent(List<AddScannedDevModel> addScannedDevModelList)
        {
            if (addScannedDevModelList != null)
            {
                var networkNodeInfos = this.NetworkDevices.Where(x => NetworkModelMappedIDeviceDic.ContainsKey(x));
                // With no mapped device to act as master, each scanned device is added on its own
                // (last argument false) and no dialog is shown.
                if (!networkNodeInfos.Any())
                {
                    foreach (AddScannedDevModel scanModel in addScannedDevModelList)
                    {
                        SetEDSDeviceNameAndAddIntoTopology(scanModel?.EdsName, scanModel, false);
                    }
                }
                else
                {
                    List<PelreLin.DranoVel.UIFramework.Modules.ComboBox.Item> masterDropDownItems = new List<PelreLin.DranoVel.UIFramework.Modules.ComboBox.Item>();
                    foreach (var master in networkNodeInfos)
                    {
                        // Shown as "DeviceName(ProductType)"; Data holds the DeviceId used to find
                        // the chosen master on confirm.
                        masterDropDownItems.Add(new PelreLin.DranoVel.UIFramework.Modules.ComboBox.Item
                        {
                            Name = master.DeviceName + "(" + master.ProductType + ")",
                            Data = master.DeviceId
                        });
                    }

                    var masterSelectionView = new ComboBoxView();

                    var masterSelectionVM = new PelreLin.DranoVel.UIFramework.Modules.ComboBox.ComboBoxViewModel("NWC_SELECT_EIP_MASTER_DEVICE", masterDropDownItems);
                    masterSelectionView.DataContext = masterSelectionVM;

                    StackPanel topoContentPresenter = new StackPanel();
                    topoContentPresenter.Orientation = Orientation.Vertical;
                    topoContentPresenter.Children.Add(masterSelectionView);

                    PopupWindowView window = new PopupWindowView()
                    {
                        Title = UIFrameworkManager.LanguageManager.GetString("NWC_SELECT_EIP_MASTER_CONNECT_TITLE"),
                        CustomContent = topoContentPresenter,
                        ShowIcon = false,
                        ResizeMode = ResizeMode.NoResize,
                        SizeToContent = SizeToContent.WidthAndHeight,
                        Owner = Application.Current.MainWindow,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    };

                    // The handlers are local functions so they can capture addScannedDevModelList.
                    // Devices are added only after the user confirms, each under the chosen master.
                    void ChooseMasterOnConfirmed(object confirmSender, EventArgs confirmArgs)
                    {
                        window.Close();
                        // The selected item's Data is matched back to a DeviceId; First throws if
                        // that device is no longer mapped by the time the query runs.
                        NetworkNodeInfo masterNetworkNodeInfo = networkNodeInfos.First(x => x.DeviceId == (confirmArgs as ProductEventArgs).Item.Data.ToString());
                        foreach (AddScannedDevModel scanModel in addScannedDevModelList)
                        {
                            // Each scanned device is created first and then assigned to the chosen
                            // master, in list order.
                            SetMappedMasterExecute(FieldbusType.EtherNetIP, masterNetworkNodeInfo, SetEDSDeviceNameAndAddIntoTopology(scanModel?.EdsName, scanModel));
                        }
                    }

                    void ChooseMasterOnCanceled(object cancelSender, EventArgs cancelArgs)
                    {
                        window.Close();
                    }

                    // Escape closes the window like cancel does, so no device is added.
                    void KeyDownExecute(object sender, KeyEventArgs e)
                    {
                        if (e.Key == Key.Escape)
                        {                        //force cancel when user hit ESC key
                            window.Close();
                        }
                    }

                    window.KeyDown += KeyDownExecute;
                    masterSelectionVM.Confirmed += ChooseMasterOnConfirmed;
                    masterSelectionVM.Canceled += ChooseMasterOnCanceled;

                    // ShowDialog blocks until the window closes; the confirm handler does its work
                    // while the dialog is still modal.
                    window.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Acts only when the station is exactly "0": it becomes "1" and is then raised past any
        /// duplicates. Any other nonempty station returns false without logging; null inputs or an
        /// empty station return false and are logged.
        /// </summary>
        private bool InitialCANopenStationIdWhenVFDCommCardUpdated(NetworkNodeInfo networkNodeInfo, NetworkInfo networkInfo)
        {
            bool updateResult = false;
            if (networkNodeInfo != null && networkInfo != null && !string.IsNullOrEmpty(networkInfo.StationInfo))
            {
                if (networkInfo.StationInfo == CANOPEN_VFDCOMMCARD_STATIONID_DEFAULT)
                {
                    // Here StationInfo equals "0", so value is 0 and the new station is "1".
                    updateResult = int.TryParse(networkInfo.StationInfo, out int value);
                    if (updateResult)
                    {
                        networkInfo.StationInfo = (value + 1).ToString();

                        /* check if there are same number stationId in the network device,if there are same number, increase 1 of the network stationId until no same number stationId */
                        updateResult = this.CheckAndGetNonDuplicateStationId(networkNodeInfo, FieldbusType.CANopen, null);
                    }
                    else
                    {
                        updateResult = false;
                        NWMessageLog.WriteErrorLogMessage(true, true, $"int.TryParse(networkInfo.StationInfo, out value) failed", null);
                    }
                }
            }
            else
            {
                updateResult = false;
                if (networkNodeInfo == null)
                    NWMessageLog.WriteErrorLogMessage(true, true, $"networkNodeInfo is null", null);
                if (networkInfo == null)
                    NWMessageLog.WriteErrorLogMessage(true, true, $"networkInfo is null", null);
                else if (string.IsNullOrEmpty(networkInfo.StationInfo))
                    NWMessageLog.WriteErrorLogMessage(true, true, $"networkInfo.StationInfo is null or empty", null);
            }
            // After renumbering, this is the result of CheckAndGetNonDuplicateStationId; otherwise
            // it is false.
            return updateResult;
        }



        #endregion
    }
}
