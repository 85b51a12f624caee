/*
 * Adds devices described by EDS files (EtherNet/IP and CANopen, including scanned SCM devices) to
 * the topology's NetworkDevices collection, and sets the lamp images of CANopen nodes from their
 * status indicators. Each add method builds a NetworkNodeInfo with a new Guid id, hidden lamp
 * images, a device image from EDSManager and a port dictionary from NetworkInfoManager. On paste
 * it copies port settings from oldPortsDict, then either hands the node to
 * DisplayNotProjectDeviceIntoTopology or inserts it into NetworkDevices, and finally raises
 * UpdateUnconnectedEDSTreeNodeEvent. AutoConnectToEIPMaster picks candidate masters and opens the
 * SelectPLCMaster dialog: confirming adds the node and maps it to the chosen master, while
 * cancelling rebuilds it through the EtherNet/IP add method. The insert position is shared state
 * read and reset across all add paths (FrontDeviceIndexOfIntervalShape, NeedToResetProperty,
 * HasRecordIntervalShapeIndex).
 */
namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer {
    using DevExpress.Xpf.Diagram;
    using PelreLin.DranoVel.Communication;
    using PelreLin.DranoVel.Communication.CommProcessMgr;
    using PelreLin.DranoVel.Communication.UI;
    using PelreLin.DranoVel.Configuration.CommonModel;
    using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
    using PelreLin.DranoVel.Configuration.NetworkTopology.Base;
    using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
    using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
    using PelreLin.DranoVel.Product;
    using PelreLin.DranoVel.Product.DDF;
    using PelreLin.DranoVel.Product.Device.Options;
    using PelreLin.DranoVel.Product.Function;
    using PelreLin.DranoVel.ProjectFile.Latest;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Helpers;
    using PelreLin.DranoVel.UIFramework.Modules.ComboBox;
    using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
    using PelreLin.DranoVel.UIFramework.Modules.WindowView;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using ProductClassCode = PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode;
    
    public partial class NetworkTopologyViewModel : PelreLin.DranoVel.Configuration.NetworkTopology.Base.NetworkTopologyViewModel, PelreLin.DranoVel.Configuration.CommonModel.INetworkFileInfo {
        
        /// <summary>
        /// 更新CANOpen設備的Run和NS燈號
        /// </summary>
        /// <param name="updatedNodeInfo"></param>
        public void UpdateCANOpenRTULampUI(PelreLin.DranoVel.Configuration.NetworkTopology.Model.NetworkNodeInfo updatedNodeInfo) {
            // The three indicator states are read once; the run state drives only the LightImage
            // properties, while the match and error states drive only the StatusImage properties.
            StatusIndicator.STATUS_RUN statusRun = updatedNodeInfo.ControllerModule.StatusIndicator.StatusRun;
            StatusIndicator.STATUS_ERROR statusError = updatedNodeInfo.ControllerModule.StatusIndicator.StatusError;
            StatusIndicator.STATUS_MATCH statusMatch = updatedNodeInfo.ControllerModule.StatusIndicator.StatusMatch;
            // Run state mapping: OFF shows the OFF image, FAST_FLASH shows the Auto_Idle image,
            // and SOLID hides the light. Any other value leaves the light image as it was after
            // the previous update.
            switch (statusRun) {
                case StatusIndicator.STATUS_RUN.OFF:
                    updatedNodeInfo.LightImageVisible = Visibility.Visible;
                    updatedNodeInfo.LightImageSource = NetworkDataAPI.GetLightImage(DeviceStatus.OFF);
                    break;
                case StatusIndicator.STATUS_RUN.FAST_FLASH:
                    updatedNodeInfo.LightImageVisible = Visibility.Visible;
                    updatedNodeInfo.LightImageSource = NetworkDataAPI.GetLightImage(DeviceStatus.Auto_Idle);
                    break;
                case StatusIndicator.STATUS_RUN.SOLID:
                    updatedNodeInfo.LightImageVisible = Visibility.Hidden;
                    break;
                default:
                    break;
            }
            //CANOpen Master的Run燈 和 Slave的NS燈是組合再一起
            if (statusMatch == StatusIndicator.STATUS_MATCH.NO_CHECK) {
                // NO_CHECK overrides every error state: the combined image GetStatusImage(true,
                // true) is shown and the return skips the error switch entirely.
                updatedNodeInfo.StatusImageVisible = Visibility.Visible;
                updatedNodeInfo.StatusImageSource = NetworkDataAPI.GetStatusImage(true, true);
                return;
            }
            else {
                // Error mapping to image flags: SOLID_RED gives (true, false), OFF gives (false,
                // true) and FLASHING_ONCE_RED gives (false, false). NO_RESPONSE hides the status
                // image, and other values leave it unchanged. For example, match not NO_CHECK with
                // error OFF shows GetStatusImage(false, true).
                switch (statusError) {
                    case StatusIndicator.STATUS_ERROR.SOLID_RED:
                        updatedNodeInfo.StatusImageVisible = Visibility.Visible;
                        updatedNodeInfo.StatusImageSource = NetworkDataAPI.GetStatusImage(true, false);
                        break;
                    case StatusIndicator.STATUS_ERROR.OFF:
                        updatedNodeInfo.StatusImageVisible = Visibility.Visible;
                        updatedNodeInfo.StatusImageSource = NetworkDataAPI.GetStatusImage(false, true);
                        break;
                    case StatusIndicator.STATUS_ERROR.FLASHING_ONCE_RED:
                        updatedNodeInfo.StatusImageVisible = Visibility.Visible;
                        updatedNodeInfo.StatusImageSource = NetworkDataAPI.GetStatusImage(false, false);
                        break;
                    case StatusIndicator.STATUS_ERROR.NO_RESPONSE:
                        updatedNodeInfo.StatusImageVisible = Visibility.Hidden;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 辨識成功EDS節點時，將productType改為掃描獲得的EDS name，辨識失敗時，將productType改為獲得的EDS name
        /// 並將device加入設備樹
        /// </summary>
        /// <param name="edsName"></param>
        public NetworkNodeInfo SetEDSDeviceNameAndAddIntoTopology(string edsName, AddScannedDevModel addScannedDevModel = null, bool isCopyPaste = false, Dictionary<int, NetworkInfoCollection> oldPortsDict = null, string newProdType = null, int portId = -1)
        {
            // Stays null when IsUsedForDataExchange is true: nothing is built or added, and the
            // caller receives null.
            NetworkNodeInfo itemData = null;
            if (!this.IsUsedForDataExchange) {
                // A new Guid on every call keeps a pasted or re-added device from sharing DeviceId
                // with its source. IsAddByScan is true only when a scan model is passed.
                itemData = new NetworkNodeInfo() {
                    DeviceId = Guid.NewGuid().ToString(),
                    EDSNetworkNodeInfo = NetworkDataAPI.GetEIPEDSNetworkNodeInfo(edsName),
                    ProductClass = ProductClassCode.Unknown,
                    IsAddByScan = addScannedDevModel != null
                };

                //if can't find eds file, display device name as product name
                if(!itemData.EDSNetworkNodeInfo.HasEIPEDSFile) {
					// With no EDS file, the device name falls back to newProdType, which may be
					// null, and ProdName is forced to a generic label.
					itemData.DeviceName = newProdType;
                    itemData.EDSNetworkNodeInfo.ProdName = "General Device";
                }
                
                // Because ProdName is set in the no-EDS case, the fallback after ?? is used only
                // when an EDS file is found but reports a null ProdName. It takes the part of
                // newProdType before its first UNDERSCORE separator, and yields null when
                // newProdType is null.
                itemData.ProductType = itemData.EDSNetworkNodeInfo.ProdName ?? newProdType?.Split(UNDERSCORE)[0];
                // Every lamp image starts hidden; a new node shows no status until its status
                // properties are set elsewhere.
                itemData.LightImageVisible = Visibility.Hidden;

                itemData.StatusImageVisible = Visibility.Hidden;
                itemData.MSLampImageVisible = Visibility.Hidden;
                itemData.NSLampImageVisible = Visibility.Hidden;
                // EDSManager returns the image location as a string, which is wrapped in a Uri to
                // load the BitmapImage for the EtherNet/IP device.
                itemData.DeviceImageSource = new BitmapImage(new Uri(EDSManager.GetEdsDevImageByName(edsName, FieldbusType.EtherNetIP)));
                itemData.CanMove = GetIfDeviceCanMove(itemData);

                itemData.IsCopyPaste = isCopyPaste;

                // The port dictionary is always rebuilt from the EDS with station "1" and a fixed
                // default address. The paste branch below then overwrites addresses where the
                // source device had ports.
                itemData.NetworkInfoCollectionDict = new NetworkInfoManager(edsName, FieldbusType.EtherNetIP, "1", "192.168.1.1").NetworkInfoCollectionDict;

                // On paste, each new port whose id also appears in oldPortsDict takes the
                // IPAddress of that old port's first entry. Ports missing from the old dictionary,
                // or whose old list is empty, keep their defaults.
                if (isCopyPaste && oldPortsDict != null) {
                    var tupleList = NetworkDataAPI.GetNetworkInfoList(itemData);

                    foreach (var portID_and_infoList in tupleList) {
                        if (oldPortsDict.TryGetValue(portID_and_infoList.Item1, out var portInfoList)) {
                            var copiedInfo = portInfoList.FirstOrDefault();
                            if (copiedInfo != null) {
                                portID_and_infoList.Item2.IPAddress = copiedInfo.IPAddress;
                            }
                        }
                    }
                }

                // Comment is copied from ProductType as it stands at this point, before any scan
                // data is applied.
                itemData.Comment = itemData.ProductType;

                //若掃描到的設備，需在此處設值
                if (addScannedDevModel != null) {
                    // itemData is passed by ref, so whatever the callee leaves in it is the node
                    // that gets added, notified and returned. portId is forwarded and defaults to
                    // -1.
                    SetScannedInfoToNewDevModel(addScannedDevModel, ref itemData, portId);
                }

                // Right after a project file is loaded, placement is delegated to
                // DisplayNotProjectDeviceIntoTopology instead of inserting into NetworkDevices
                // here.
                if (FirstOpenAfterLoadedFile) {
                    DisplayNotProjectDeviceIntoTopology(itemData);
                }
                else {
                    if (!NetworkDevices.Contains(itemData)) {
                        // When an interval-shape index is recorded, the node goes just after it,
                        // so a value of 2 inserts at index 3. The index is cleared only when
                        // NeedToResetProperty is set. Otherwise the next add inserts at index 3
                        // again and pushes this node to index 4.
                        if (FrontDeviceIndexOfIntervalShape != null) {
                            NetworkDevices.Insert(FrontDeviceIndexOfIntervalShape.Value + 1, itemData);
                            if (NeedToResetProperty) {
                                FrontDeviceIndexOfIntervalShape = null;
                                HasRecordIntervalShapeIndex = false;
                            }
                        }
                        else {
                            NetworkDevices.Add(itemData);
                        }
                    }
                }

                // The event is raised with true for the node just created, whichever placement
                // branch ran.
                UpdateUnconnectedEDSTreeNodeEvent?.Invoke(itemData, true);
            }

            return itemData;
        }
    
        public void SelectPLCMaster(System.Collections.Generic.IEnumerable<PelreLin.DranoVel.Configuration.NetworkTopology.Model.NetworkNodeInfo> allCPU, PelreLin.DranoVel.Configuration.NetworkTopology.Model.NetworkNodeInfo networkNodeInfo, PelreLin.DIAStudio.Configuration.NetworkTopology.Model.AddScannedDevModel addScannedDevModel = null) {
            // Each entry shows "DeviceName(ProductType)" and carries the DeviceId, which the
            // Confirmed handler uses to look up the chosen master.
            var items = new List<Item>();

            foreach (var cpu in allCPU) {
                items.Add(new Item() {
                    Name = cpu.DeviceName + "(" + cpu.ProductType + ")",
                    Data = cpu.DeviceId
                });
            }

            var comboBoxView = new ComboBoxView();
            var itemList = new ComboBoxViewModel("NWC_SELECT_EIP_MASTER_DEVICE", items);
            comboBoxView.DataContext = itemList;

            StackPanel stackPanel = new StackPanel();
            stackPanel.Orientation = Orientation.Vertical;
            // The header line appears only for a scanned device whose model has a non-empty
            // ProdType and ScannedAddress. It shows the ProdType followed by the address in
            // parentheses, above the combo box.
            if (addScannedDevModel != null && addScannedDevModel.AddDeviceInfo != null && !string.IsNullOrEmpty(addScannedDevModel.AddDeviceInfo.ProdType) && !string.IsNullOrEmpty(addScannedDevModel.ScannedAddress)) {
                TextBlock textBlock = new TextBlock();
                textBlock.Name = "PART_Editor";
                textBlock.Text = addScannedDevModel.AddDeviceInfo.ProdType + LEFT_PARENTHESES + addScannedDevModel.ScannedAddress + RIGHT_PARENTHESES;
                textBlock.Height = 25;
                stackPanel.Children.Add(textBlock);
            }
            stackPanel.Children.Add(comboBoxView);

            // The modal popup is owned by and centred on the main window, and sizes itself to the
            // stack panel's content.
            var window = new PopupWindowView {
                Title = UIFrameworkManager.LanguageManager.GetString("NWC_SELECT_EIP_MASTER_CONNECT_TITLE"),
                CustomContent = stackPanel,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowIcon = false
            };
            // This handler only closes the window; it does not itself run the Canceled handler
            // below.
            window.KeyDown += (s, arg) =>
            {
                if (arg.Key == Key.Escape)
                {
                    arg.Handled = true;
                    window.Close();
                }
            };
            itemList.Confirmed += (s, eventArg) =>
            {
                // Only ProductEventArgs is acted on; any other argument type leaves the dialog
                // open and the device unadded.
                if (eventArg is ProductEventArgs) {
                    var arg = eventArg as ProductEventArgs;
                    // When AutoConnectToEIPMaster is the caller, the candidate ids come from
                    // NetworkDevices, so a match exists; First would throw
                    // InvalidOperationException for an unknown id.
                    NetworkNodeInfo mastNetworkNodeInfo = NetworkDevices.First(x => x.DeviceId == arg.Item.Data.ToString());

                    // This uses the same placement logic as the add methods, except that the scan
                    // model is also passed to DisplayNotProjectDeviceIntoTopology.
                    if (FirstOpenAfterLoadedFile) {
                        DisplayNotProjectDeviceIntoTopology(networkNodeInfo, addScannedDevModel);
                    }
                    else {

                        if (!NetworkDevices.Contains(networkNodeInfo)) {
                            if (FrontDeviceIndexOfIntervalShape != null) {
                                NetworkDevices.Insert(FrontDeviceIndexOfIntervalShape.Value + 1, networkNodeInfo);
                                if (NeedToResetProperty) {
                                    FrontDeviceIndexOfIntervalShape = null;
                                    HasRecordIntervalShapeIndex = false;
                                }
                            }
                            else {
                                NetworkDevices.Add(networkNodeInfo);
                            }
                        }
                    }

                    // The window is closed first, and the master mapping then runs with the slave
                    // already in the collection or handed to the display method.
                    window.Close();

                    SetMappedMasterExecute(FieldbusType.EtherNetIP, mastNetworkNodeInfo, networkNodeInfo);
                }
            };

            itemList.Canceled += (s, eventArg) =>
            {
                window.Close();
                // Cancelling does not add networkNodeInfo. It builds a fresh node from the same
                // EDS name through the EtherNet/IP overload, with a new id and rebuilt ports, so
                // the node is still added but without a master.
                SetEDSDeviceNameAndAddIntoTopology(networkNodeInfo.EDSNetworkNodeInfo.EdsName, addScannedDevModel);
            };

            // ShowDialog blocks until the window closes, so both the confirm and cancel handlers
            // run before this method returns.
            window.ShowDialog();
        }

        public void AutoConnectToEIPMaster(NetworkNodeInfo newDevModel, AddScannedDevModel addScannedDevModel = null) {
            // The deferred query keeps devices with a DeviceDescription, the EIP product function
            // and a non-DVP series. It is evaluated by Any and again when the dialog lists the
            // candidates.
            var possibleEIPMaster = NetworkDevices.Where(dev => {
                var deviceInfo = dev.DeviceDescription as DeviceDescription;
                if (deviceInfo == null) return false;
                // master device must have eip product function
                if (deviceInfo.Product.ProductFunction != HWProductFunction.EIP) return false;
                // filter out DVP series which is not slim device
                if (DeviceOption.IsDvpSeries(deviceInfo.Product.ProdSeries)) return false;
                return true;
            });

            var edsName = newDevModel.EDSNetworkNodeInfo.EdsName;
            if (possibleEIPMaster.Any()) {
                // Unlike the EtherNet/IP add method, ProductType comes from ProdName with no
                // fallback, and the node is only prepared here; it is added by the dialog's
                // confirm or cancel path.
                newDevModel.ProductType = newDevModel.EDSNetworkNodeInfo.ProdName;
                newDevModel.LightImageVisible = Visibility.Hidden;

                newDevModel.StatusImageVisible = Visibility.Hidden;
                newDevModel.MSLampImageVisible = Visibility.Hidden;
                newDevModel.NSLampImageVisible = Visibility.Hidden;
                newDevModel.DeviceImageSource = new BitmapImage(new Uri(EDSManager.GetEdsDevImageByName(edsName, FieldbusType.EtherNetIP)));
                newDevModel.CanMove = GetIfDeviceCanMove(newDevModel);
                // Station "1" and the default address match what the EtherNet/IP add method uses
                // for a new node.
                newDevModel.NetworkInfoCollectionDict = new NetworkInfoManager(edsName, FieldbusType.EtherNetIP, "1", "192.168.1.1").NetworkInfoCollectionDict;
                
                //若掃描到的設備，需在此處設值
                if (addScannedDevModel != null) {
                    // The node is passed by ref, so the callee may replace newDevModel before it
                    // is handed to the dialog. The port id keeps its default value.
                    SetScannedInfoToNewDevModel(addScannedDevModel, ref newDevModel);
                }

                // addScannedDevModel is passed on, so the dialog shows the scanned-device
                // header and its Cancel path re-adds the device with its scan data.
                SelectPLCMaster(possibleEIPMaster, newDevModel, addScannedDevModel);
            }
            else {
                // With no eligible master, an information message is shown first, and the device
                // is then added unconnected.
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("NWC_SET_DEVICE_NO_EIP_MASTER"), UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION"), string.Empty,
                        MessageBoxButton.OK, MessageBoxImage.Asterisk);

                // A fresh node is built from the EDS name, so the node prepared by the caller is
                // dropped here.
                SetEDSDeviceNameAndAddIntoTopology(edsName, addScannedDevModel);
            }
        }

        /// <summary>
        /// 辨識成功CANopen EDS節點時，將productType改為掃描獲得的EDS name，辨識失敗時，將productType改為獲得的EDS name
        /// 並將device加入設備樹
        /// </summary>
        /// <param name="canOpenDeviceInfo"></param>
        public bool SetEDSDeviceNameAndAddIntoTopology(ProdListToolBoxItem canOpenDeviceInfo, bool isCopyPaste = false, Dictionary<int, NetworkInfoCollection> oldPortsDict = null, string stationId = "1", bool isAddByScan = false) {
            // All exceptions are logged and turned into false. true is also returned when
            // IsUsedForDataExchange skips the add entirely.
            try {
                if (!this.IsUsedForDataExchange) {
                    NetworkNodeInfo itemData = new NetworkNodeInfo() {
                        DeviceId = Guid.NewGuid().ToString(),
                        ProductClass = ProductClassCode.Unknown,
                        EDSNetworkNodeCANopenInfo = NetworkDataAPI.GetCANopenEDSNetworkNodeInfo(canOpenDeviceInfo)
                    };
                    // 如果是Master，設為RTU
                    if (canOpenDeviceInfo != null && canOpenDeviceInfo.DeviceProductType == DeviceProduct.Master) {
                        // Master-type entries become RTU; every other node, including one built
                        // with a null argument, stays Unknown.
                        itemData.ProductClass = ProductClassCode.RTU;
                    }
                    // DisplayName is read through the UIViewModelBase cast and becomes the product
                    // type, and later the comment.
                    itemData.ProductType = ((UIViewModelBase)canOpenDeviceInfo).DisplayName;
                    itemData.LightImageVisible = Visibility.Hidden;

                    itemData.StatusImageVisible = Visibility.Hidden;
                    itemData.MSLampImageVisible = Visibility.Hidden;
                    itemData.NSLampImageVisible = Visibility.Hidden;
                    itemData.DeviceImageSource = new BitmapImage(new Uri(EDSManager.GetEdsDevImageByName(canOpenDeviceInfo.EDSName, FieldbusType.CANopen)));
                    itemData.CanMove = GetIfDeviceCanMove(itemData);

                    itemData.IsCopyPaste = isCopyPaste;

                    // The station id comes from the caller (default "1"), in place of the fixed
                    // "1" used for EtherNet/IP nodes.
                    itemData.NetworkInfoCollectionDict = new NetworkInfoManager(canOpenDeviceInfo.EDSName, FieldbusType.CANopen, stationId, "192.168.1.1").NetworkInfoCollectionDict;
                    itemData.IsAddByScan = isAddByScan;

                    // On paste, each matching port takes the StationInfo of the old port's first
                    // entry; unmatched or empty ports keep the station built above.
                    if (isCopyPaste && oldPortsDict != null) {
                        var tupleList = NetworkDataAPI.GetNetworkInfoList(itemData);

                        foreach (var portID_and_infoList in tupleList) {
                            if (oldPortsDict.TryGetValue(portID_and_infoList.Item1, out var portInfoList)) {
                                var copiedInfo = portInfoList.FirstOrDefault();
                                if (copiedInfo != null) {
                                    portID_and_infoList.Item2.StationInfo = copiedInfo.StationInfo;
                                }
                            }
                        }
                    }

                    itemData.Comment = itemData.ProductType;
                    if (FirstOpenAfterLoadedFile) {
                        DisplayNotProjectDeviceIntoTopology(itemData);
                    }
                    else {
                        if (!NetworkDevices.Contains(itemData)) {
                            if (FrontDeviceIndexOfIntervalShape != null) {
                                NetworkDevices.Insert(FrontDeviceIndexOfIntervalShape.Value + 1, itemData);
                                if (NeedToResetProperty) {
                                    FrontDeviceIndexOfIntervalShape = null;
                                    HasRecordIntervalShapeIndex = false;
                                }
                            }
                            else {
                                NetworkDevices.Add(itemData);
                            }
                        }
                    }

                    UpdateUnconnectedEDSTreeNodeEvent?.Invoke(itemData, true);
                }

                return true;
            }
            catch (Exception ex) {
                // The error is written to the file log under this tag, and the caller sees only
                // false.
                NWMessageLog.WriteToFileLog("SetEDSDeviceNameAndAddIntoTopology[CANopen Case]", ex);
                return false;
            }
        }

        public bool SetSCMEDSDeviceNameAndAddIntoTopology(AddScannedDevModel addScannedDevModel, bool isCopyPaste = false, Dictionary<int, NetworkInfoCollection> oldPortsDict = null)
        {
              try {
                // A null scan model or data-exchange mode adds nothing, yet the method still
                // returns true.
                if (!this.IsUsedForDataExchange && addScannedDevModel != null) {
                    // Scanned SCM nodes are always RTU class, always marked as added by scan, and
                    // get the serial number "N/A".
                    NetworkNodeInfo itemData = new NetworkNodeInfo() {
                        DeviceId = Guid.NewGuid().ToString(),
                        ProductClass = ProductClassCode.RTU,
                        EDSNetworkNodeCANopenInfo = NetworkDataAPI.GetSCMCANopenEDSNetworkNodeInfo(addScannedDevModel),
                        IsAddByScan = (addScannedDevModel != null),
                        SerialNumber = "N/A"
                    };

                    // ProductType is set only when AddDeviceInfo exists; the working-mode suffix
                    // is appended afterwards either way.
                    if (addScannedDevModel.AddDeviceInfo != null) {
                        itemData.ProductType = addScannedDevModel.AddDeviceInfo.ProdType;
                    }

                    itemData.LightImageVisible = Visibility.Hidden;
                    itemData.StatusImageVisible = Visibility.Hidden;
                    itemData.MSLampImageVisible = Visibility.Hidden;
                    itemData.NSLampImageVisible = Visibility.Hidden;
                    itemData.DeviceImageSource = new BitmapImage(new Uri(EDSManager.GetEdsDevImageByName(addScannedDevModel.EdsName, FieldbusType.CANopen)));
                    itemData.CanMove = GetIfDeviceCanMove(itemData);

                    itemData.IsCopyPaste = isCopyPaste;

                    // The scanned address becomes the station id of the new port dictionary.
                    itemData.NetworkInfoCollectionDict = new NetworkInfoManager(addScannedDevModel.EdsName, FieldbusType.CANopen, 
                                                                                addScannedDevModel.ScannedAddress, "192.168.1.1").NetworkInfoCollectionDict;
                    
                    // On paste, every port of the new node is looked up by key among the old
                    // ports, and the StationInfo of the first entry is copied across.
                    if (isCopyPaste && oldPortsDict != null) {                        
                        foreach (var pair in itemData.NetworkInfoCollectionDict) {
                            var oldInfo = oldPortsDict.FirstOrDefault(p => p.Key == pair.Key);
                            pair.Value.FirstOrDefault().StationInfo = oldInfo.Value.FirstOrDefault().StationInfo;
                        }                        
                    }

                    // For example, a ProdType of "X" and a working-mode description of "Y" give "X
                    // Y", which is then copied into Comment.
                    itemData.ProductType = itemData.ProductType + ' ' + EnumHelper.GetDescription(addScannedDevModel.WorkingMode);
                    itemData.Comment = itemData.ProductType;
                    if (FirstOpenAfterLoadedFile) {
                        DisplayNotProjectDeviceIntoTopology(itemData);
                    }
                    else {
                        if (!NetworkDevices.Contains(itemData)) {
                            if (FrontDeviceIndexOfIntervalShape != null) {
                                NetworkDevices.Insert(FrontDeviceIndexOfIntervalShape.Value + 1, itemData);
                                if (NeedToResetProperty) {
                                    FrontDeviceIndexOfIntervalShape = null;
                                    HasRecordIntervalShapeIndex = false;
                                }
                            }
                            else {
                                NetworkDevices.Add(itemData);
                            }
                        }
                    }

                    // The notification fires only when a node was actually created, in the same
                    // way as the other add paths.
                    UpdateUnconnectedEDSTreeNodeEvent?.Invoke(itemData, true);
                }

                return true;
            }
            catch (Exception ex) {
                // Failures here are logged under the same tag as the CANopen overload and reported
                // as false.
                NWMessageLog.WriteToFileLog("SetEDSDeviceNameAndAddIntoTopology[CANopen Case]", ex);
                return false;
            }
        }
    }
}
