/*
 * Keeps the topology designer in step with SCM communication modules and with EtherNet/IP devices
 * added from a scan. When a mapped SCM baud-rate parameter changes, the code either rebuilds the
 * controller's function card or removes that port's nodes and lines. Other methods copy parameter
 * values into station sub-info rows, hand SCM device data to FileFormatRepositoy in both
 * directions, and check SCM links in both directions. The flag isSCMAppendAndParserCase is set by
 * AppendSCMDeviceData and cleared at the end of ParserSCMDeviceData. Scanned devices are built,
 * added to NetworkDevices, bound to their master, and then the master's EtherNet/IP data exchange
 * table is opened.
 */
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.DevExpressExtension;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Diagram;
using DevExpress.Xpf.Editors.Settings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    public partial class NetworkTopologyViewModel
    {
        /// <summary>
        /// Acts only on BufferValueText changes of parameters that are keys of
        /// ParaMappedNwModelDict and whose new text is not empty. Any other property change, an
        /// unmapped parameter or an empty value is ignored.
        /// </summary>
        private void SCM_ParameterItem_ModbusProtocol_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IParameterItem parameterItem;
            parameterItem = sender as IParameterItem;
            if (parameterItem != null && e.PropertyName == "BufferValueText" && ParaMappedNwModelDict.ContainsKey(parameterItem) && parameterItem.BufferValueText != string.Empty)
            {
                // The mapped string is split on SLASH. The first segment must equal a DeviceId,
                // and the second must parse as an integer that is compared with the device's index
                // on a line. For example, segments "X" and "2" select device X at index 2.
                var identityArrary = ParaMappedNwModelDict[parameterItem].Split(SLASH);
                var devModel = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == identityArrary[0]);

                // When this check passes, the controller module's function card is rebuilt and the
                // method returns, so no port removal happens.
                if (CanCreateModbusFunctionCardAndPort(devModel, parameterItem))
                {
                    Module_Event_ChangeFunctionCard(devModel.ControllerModule);
                    return;
                }
                var connectedDeviceIndex = 0;
                // Removal needs at least one network line, a device found by id, and a second
                // segment that parses as an integer. Otherwise nothing more happens.
                if (NetworkLines.Count > 0 && devModel != null && identityArrary != null && identityArrary.Count() > 1 && int.TryParse(identityArrary[1], out connectedDeviceIndex))
                {
                    PlcNwRelatedParasAddress nwRelatedParasAddressEnumObj;
                    // The address is matched to a member name without regard to case.
                    // Enum.TryParse also accepts a numeric string, which maps to the member with
                    // that value.
                    if (Enum.TryParse(parameterItem.Address.ToString(),
                        true, out nwRelatedParasAddressEnumObj))
                    {
                        // A connected device loses a port only for SCM lines that list it at the
                        // parsed index. The loop does not stop, so the removal is called once for
                        // each matching line.
                        if (devModel.ConnectionStatus.Connections.Count > 0)
                        {
                            foreach (var item in NetworkLines)
                            {
                                if (item != null && item.FieldbusType != null)
                                {
                                    if (item.FieldbusType == FieldbusType.SCM
                                        && item.DeviceIndexDictionary.Keys.Contains(devModel.DeviceId)
                                        && item.DeviceIndexDictionary[devModel.DeviceId] == connectedDeviceIndex)
                                    {
                                        // Only the port 0 and port 1 baud-rate addresses lead to
                                        // removal. Any other recognised address does nothing.
                                        if (nwRelatedParasAddressEnumObj == PlcNwRelatedParasAddress.eScmPort0BaudRate)
                                        {
                                            RemoveModuleNetworkNodePortsAndConnectLine(devModel, 0);
                                        }
                                        else if (nwRelatedParasAddressEnumObj == PlcNwRelatedParasAddress.eScmPort1BaudRate)
                                        {
                                            RemoveModuleNetworkNodePortsAndConnectLine(devModel, 1);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // With no connections there is no line to match, so the port named by
                            // the address is removed directly.
                            if (nwRelatedParasAddressEnumObj == PlcNwRelatedParasAddress.eScmPort0BaudRate)
                            {
                                RemoveModuleNetworkNodePortsAndConnectLine(devModel, 0);
                                return;
                            }
                            else if (nwRelatedParasAddressEnumObj == PlcNwRelatedParasAddress.eScmPort1BaudRate)
                            {
                                RemoveModuleNetworkNodePortsAndConnectLine(devModel, 1);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the parameter unit mapped to the device's controller module and reads the given
        /// baud-rate and protocol-format parameters from it. Each network info for which
        /// InitialModbusStationSubInfo returns true writes its localised text to both rows. If
        /// several succeed, the last one's text stays on the rows.
        /// </summary>
        private void UpdateSCMModbusStationSubInfo(NetworkNodeInfo devModel, NetworkInfoCollection nwInfoCollection,
      PortListTableRowModel portRowModel, DeviceListTableRowModel deviceListTableRowModel,
      PlcNwRelatedParasAddress nwRelatedParasAddress_BaudRate,
      PlcNwRelatedParasAddress nwRelatedParasAddress_ProtocolFormat)
        {
            IParametersUnit paraUnt;
            // A null collection, device or controller module, or a module with no mapped unit,
            // leaves both rows unchanged.
            if (nwInfoCollection != null && devModel != null && devModel.ControllerModule != null && SCMIControllerModuleBasMappedParametersUnit.TryGetValue(devModel.ControllerModule, out paraUnt))
            {
                if (paraUnt != null)
                {
                    foreach (var nwInfo in nwInfoCollection)
                    {
                        if (this.InitialModbusStationSubInfo(nwInfo,
                        paraUnt.GetParameterByAddress((int)nwRelatedParasAddress_BaudRate),
                        paraUnt.GetParameterByAddress((int)nwRelatedParasAddress_ProtocolFormat)))
                        {
                            if (portRowModel != null)
                            {
                                portRowModel.StationSubInfo = NetworkDataAPI.GetSCMPortStationSubInfoLanguageDesc(nwInfo);
                            }
                            if (deviceListTableRowModel != null)
                            {
                                deviceListTableRowModel.StationSubInfo = NetworkDataAPI.GetSCMPortStationSubInfoLanguageDesc(nwInfo);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes into xmlRoot in place and returns the same element. An empty or unknown id
        /// returns it unchanged, but the flag is still set.
        /// </summary>
        public XElement AppendSCMDeviceData(string deviceId, XElement xmlRoot)
        {
            isSCMAppendAndParserCase = true;
            if (!string.IsNullOrEmpty(deviceId) && NetworkDevices.Any(s => s.DeviceId == deviceId))
            {
                var currentDeviceModel = NetworkDevices.FirstOrDefault(s => s.DeviceId == deviceId);

                FileFormatRepositoy.AppendSCMDeviceData(NetworkLines, currentDeviceModel, xmlRoot);
            }
            return xmlRoot;
        }
        /// <summary>
        /// Returns false when the id is empty or unknown, or when the found model is not a
        /// NetworkNodeInfo. Otherwise it returns the repository's parse result. The single return
        /// path always clears isSCMAppendAndParserCase.
        /// </summary>
        public bool ParserSCMDeviceData(string deviceId, XElement xmlRoot)
        {
            var res = true;
            if (!string.IsNullOrEmpty(deviceId) && NetworkDevices.Any(s => s.DeviceId == deviceId))
            {
                var currentDeviceModel = NetworkDevices.FirstOrDefault(s => s.DeviceId == deviceId);

                if (currentDeviceModel is NetworkNodeInfo)
                {
                    res = FileFormatRepositoy.ParserSCMDeviceData(xmlRoot, NetworkLines, currentDeviceModel);

                    // Reconnection runs even when the repository returns false. Every line that
                    // lists the device gets a connector built from the line model, is joined to
                    // the device's port, and is reported through CreateTreeNodeEvent.
                    if (NetworkLines != null)
                    {
                        foreach (var lineModel in NetworkLines)
                        {
                            if (lineModel != null && lineModel.DeviceIndexDictionary.ContainsKey(deviceId))
                            {
                                var tmpConnect = SetNetworkLineConnectorByModel(lineModel);
                                this.ConnectVerticalLineWithPortId(tmpConnect, (NetworkNodeInfo)currentDeviceModel, lineModel);
                                CreateTreeNodeEvent?.Invoke(lineModel);
                            }
                        }
                    }
                }
                else
                {
                    res = false;
                }
            }
            else
            {
                res = false;
            }
            isSCMAppendAndParserCase = false;
            return res;
        }

        /// <summary>
        /// The local check is applied in both directions, so either node can veto the link.
        /// </summary>
        private bool CheckIsValidSCMConnect(FieldbusType fieldbusType, NetworkNodeInfo a, NetworkNodeInfo b)
        {
            // Rules apply only when from sits beside the main rack and has a controller module.
            // All other cases pass.
            bool validateSCMConnect(NetworkNodeInfo from, NetworkNodeInfo to)
            {
                if (from.IsModelRightLeftSideOfMainRack && from.ControllerModule != null)
                {
                    if (fieldbusType == FieldbusType.UnKnown)
                    {
                        return false;
                    }
                    // An AS SCM module may not link to a single-station communication processor,
                    // to another node beside a main rack, or to a master above the line.
                    if (from.ControllerModule.IsASSCMModule)
                    {
                        if (to.ControllerModule?.ModuleType == HWProductFunction.SingleStationCommunicationProcessor)
                        {
                            return false;
                        }
                        if (to.IsModelRightLeftSideOfMainRack)
                        {
                            return false;
                        }
                        if (GetIsAboveLine(to) && to.IsMaster)
                        {
                            return false;
                        }
                    }
                    else if (from.ControllerModule.IsDVPEN02SLModule)
                    {
                        if (from.MasterIdOfModule == to.DeviceId)
                        {
                            return false;
                        }

                        if (from.MasterIdOfModule == to.MasterIdOfModule)
                        {
                            return false;
                        }
                    }

                }
                return true;
            }
            // For example, an AS SCM module beside the rack and a master above the line fail in
            // the first direction, so the result is false without the reverse check.
            return validateSCMConnect(a, b) && validateSCMConnect(b, a);
        }
        /// <summary>
        /// Throws on null arguments. An unknown fieldbus with a node beside the main rack is
        /// rejected at once. Otherwise the node is checked pairwise against every other device on
        /// the line and fails at the first refusal. A line with no devices returns true.
        /// </summary>
        public bool CheckIsValidSCMConnect(FieldbusType fieldbusType, NetworkNodeInfo networkNodeInfo, NetworkLineInfo networkLineInfo)
        {
            if (networkNodeInfo == null)
            {
                throw new ArgumentNullException(nameof(networkNodeInfo));
            }

            if (networkLineInfo == null)
            {
                throw new ArgumentNullException(nameof(networkLineInfo));
            }

            if (networkNodeInfo.IsModelRightLeftSideOfMainRack && fieldbusType == FieldbusType.UnKnown)
            {
                return false;
            }

            foreach (var networkNode in GetConnectedDeviceModel(networkLineInfo))
            {
                if (networkNode != networkNodeInfo && !CheckIsValidSCMConnect(fieldbusType, networkNodeInfo, networkNode))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Adds a Warnings_PS001 entry to the error list. The message is localised from the key,
        /// the topology title serves as its source, and position is passed through unchanged.
        /// </summary>
        private void ShowMessageInErrorListLayout(string multiLanguageKey, string position = null)
        {
            fileFormatRepositoy.ShowMessageInErrorListLayout(ErrorListItemType.Warnings_PS001
                , UIFrameworkManager.LanguageManager.GetString(multiLanguageKey)
                , UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"),
                position);
        }

        /// <summary>
        /// Needs a non-null list and a non-empty master id. First throws if no device has that id.
        /// </summary>
        private void ViewModel_AddEIPSCMDevicesEvent(List<AddScannedDevModel> addScannedDevModelList, string masterId)
        {
            if (addScannedDevModelList != null && !string.IsNullOrEmpty(masterId))
            {
                var needOpenDataExchangeTable = true;
                var masterModel = NetworkDevices.First(x => x.DeviceId == masterId);
                foreach (var addScannedModel in addScannedDevModelList)
                {
                    // Each scanned device gets a new GUID id, the EDS node info for its EDS name,
                    // and the scanned mark.
                    var newNetworkNodeInfo = new NetworkNodeInfo()
                    {
                        DeviceId = Guid.NewGuid().ToString(),
                        EDSNetworkNodeInfo = NetworkDataAPI.GetEIPEDSNetworkNodeInfo(addScannedModel.EdsName),
                        IsAddByScan = true
                    };
                    ProductClassCode result;
                    // A missing or unparsable class code falls back to Uncheckable.
                    if (addScannedModel != null && addScannedModel.AddDeviceInfo != null && !string.IsNullOrEmpty(addScannedModel.AddDeviceInfo.ProdClassCode)
                        && Enum.TryParse<ProductClassCode>(addScannedModel.AddDeviceInfo.ProdClassCode, out result))
                    {
                        newNetworkNodeInfo.ProductClass = result;
                    }
                    else
                    {
                        newNetworkNodeInfo.ProductClass = ProductClassCode.Uncheckable;
                    }

                    //委派給另一個Method AddEIPSCMEdsDevice來執行EDS設備的決測共用邏輯
                    AddEIPSCMEdsDevice(newNetworkNodeInfo, addScannedModel);
                    // Once SetMaster returns false, later devices are no longer passed to it and
                    // no table is opened. For example, with three devices and a failure on the
                    // second, the third is never bound this way.
                    if (needOpenDataExchangeTable)
                    {
                        needOpenDataExchangeTable &= SetMaster(masterModel, FieldbusType.EtherNetIP, newNetworkNodeInfo);
                    }
                }
                if (needOpenDataExchangeTable)
                {
                    // The notice appears only when the master has no EtherNet/IP table yet. The
                    // creation call below runs either way.
                    if (!IsCurrentDataExchangeExist(NetworkModelMappedIDeviceDic[masterModel], FieldbusType.EtherNetIP))
                    {
                        var mesg1 = UIFrameworkManager.LanguageManager.GetString("NWC_MSG_Open_DataExchangeTable");
                        var mesg2 = UIFrameworkManager.LanguageManager.GetString("NWC_MSG_Already_Open_DataExchangeTable");
                        var mesg = mesg1 + "\r\n" + mesg2;
                        var caption = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxInformation");
                        MessageBoxService.Show(mesg, caption, MessageBoxImage.Information);
                    }
                    CreateSpecifiedDataExchangeTable(NetworkModelMappedIDeviceDic[masterModel], FieldbusType.EtherNetIP);
                }
            }
        }

        /// <summary>
        /// Needs at least one device whose product function is DeltaCPUEIPMaster. Without one, the
        /// user is told and the device goes through SetEDSDeviceNameAndAddIntoTopology instead.
        /// </summary>
        private void AddEIPSCMEdsDevice(NetworkNodeInfo newDevModel, AddScannedDevModel addScannedDevModel)
        {
            var eipMasterDevice = NetworkDevices
                .Where(dev => dev.DeviceDescription != null && (dev.DeviceDescription as PelreLin.DranoVel.Product.DDF.DeviceDescription).Product.ProductFunction == HWProductFunction.DeltaCPUEIPMaster);
            var edsFileName = newDevModel.EDSNetworkNodeInfo.EdsName;
            //只有存在EtherNet/IP Master设备时才可进行EtherNet/IP功能设备配置操作
            if (eipMasterDevice.Any())
            {
                newDevModel.ProductType = newDevModel.EDSNetworkNodeInfo.ProdName;
                //因為EIP/EDS不會有Display和Plc Status Led Lamp，因此將其預設為顯示，但會有直接原始建檔的EIP/EDS顯示值(NS/MS = 1 1)
                newDevModel.LightImageVisible = Visibility.Visible;
                newDevModel.StatusImageVisible = Visibility.Visible;
                newDevModel.MSLampImageVisible = Visibility.Visible;
                newDevModel.NSLampImageVisible = Visibility.Visible;

                // The image URI comes from the EDS manager for this EDS name on EtherNet/IP.
                newDevModel.DeviceImageSource = new BitmapImage(new Uri(EDSManager.GetEdsDevImageByName(edsFileName, FieldbusType.EtherNetIP)));
                newDevModel.CanMove = GetIfDeviceCanMove(newDevModel);
                // A fresh NetworkInfoManager is built from the EDS file only to take its network
                // info dictionary.
                newDevModel.NetworkInfoCollectionDict = new NetworkInfoManager(edsFileName, FieldbusType.EtherNetIP).NetworkInfoCollectionDict;
                if (addScannedDevModel != null)
                {
                    // Scanned values are copied onto the model with index -1.
                    SetScannedInfoToNewDevModel(addScannedDevModel, ref newDevModel, -1);
                }

                // On the first opening after a file load, the device is shown as one that is not
                // in the project rather than added to NetworkDevices.
                if (FirstOpenAfterLoadedFile)
                {
                    DisplayNotProjectDeviceIntoTopology(newDevModel, addScannedDevModel);
                }
                else
                {
                    // A model already in NetworkDevices is not added again.
                    if (!NetworkDevices.Contains(newDevModel))
                    {
                        if(FrontDeviceIndexOfIntervalShape != null)
                        {
                            // Inserts just after the recorded device index. If the record is not
                            // reset, the next device is also inserted at that slot and ends up
                            // before this one. For example, with index 3, A goes to 4 and a later
                            // B goes to 4, which moves A to 5.
                            NetworkDevices.Insert(FrontDeviceIndexOfIntervalShape.Value + 1, newDevModel);
                            if (NeedToResetProperty)
                            {
                                this.FrontDeviceIndexOfIntervalShape = null;
                                this.HasRecordIntervalShapeIndex = false;
                            }
                        }
                        else
                        {
                            NetworkDevices.Add(newDevModel);
                        }
                    }
                }
            }
            else
            {
                // The notice is informational only, and the device is still handed on for naming
                // and placement.
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("NWC_SET_DEVICE_NO_EIP_MASTER"), UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION"),
                string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
                SetEDSDeviceNameAndAddIntoTopology(edsFileName, addScannedDevModel);
            }
        }
    }
}
