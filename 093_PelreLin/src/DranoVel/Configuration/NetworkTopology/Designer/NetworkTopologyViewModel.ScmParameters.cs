/*
 * Keeps device parameter items and the network topology model and diagram in step with each other.
 * The Initial methods copy values between a NetworkInfo and parameter items, and may relabel a
 * port shape. The Subscribe methods attach change handlers to a parameter item and record a
 * "deviceId/port" key for it in ParaMappedNwModelDict. SCM_ParameterItem_PropertyChanged later
 * uses that key to find the container, port shape, device and network info, and writes the edited
 * value into the model, the port table row and, when flagged, the data-exchange tables. A
 * parameter must be subscribed before its edits can reach the model; unsubscribing removes both
 * the handler and the key.
 */
namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    using DevExpress.Xpf.Diagram;
    using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
    using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
    using PelreLin.DranoVel.Product.Function.Parameter;
    using PelreLin.DranoVel.UIFramework.Helpers;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO.Ports;
    using System.Linq;
    using FieldbusType = PelreLin.DranoVel.ProjectFile.Latest.FieldbusType;

    /// <summary>
    /// The NetworkTopologyViewModel defines methods (commands) and properties (Config files) that are used in Design-Time.
    /// </summary>
    public partial class NetworkTopologyViewModel : Base.NetworkTopologyViewModel
    {
        #region Private Functions

        /// <summary>
        /// Copies station info in the direction set by needUpdateParameterItem: true writes
        /// networkInfo.StationInfo into the item's BufferValueText, false writes the item's text
        /// into StationInfo. StationInfo must already be non-empty even for the second direction.
        /// Returns true when the copy is made, and false, with a log entry, on a null argument, an
        /// empty StationInfo or any exception.
        /// </summary>
        private bool InitialNetworkNodeStationId(CommonModel.NetworkInfo networkInfo, bool needUpdateParameterItem, IParameterItem parameterItem, DiagramShape portShape)
        {
            var result = false;
            try
            {
                if (networkInfo != null && parameterItem != null && !string.IsNullOrEmpty(networkInfo.StationInfo))
                {
                    if (needUpdateParameterItem)
                    {
                        parameterItem.BufferValueText = networkInfo.StationInfo;
                    }
                    else
                    {
                        networkInfo.StationInfo = parameterItem.BufferValueText;
                    }

                    if (portShape != null)
                    {
                        if (networkInfo.StationInfo.IndexOf('.') > 0)
                        {
                            portShape.Content = networkInfo.StationInfo.Split('.').LastOrDefault();
                        }
                        else
                        {
                            portShape.Content = networkInfo.StationInfo;
                        }
                        // The font size is recomputed after each content change, because label
                        // lengths differ between dotted and plain values.
                        UpdatePortShapeFontSize(portShape);
                    }

                    result = true;
                }
                else
                {
                    result = false;
                    // The StationInfo check sits in an else-if so it only runs when networkInfo is
                    // not null. parameterItem is checked on its own, so one call can log two
                    // messages.
                    if (networkInfo == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "networkInfo is null");
                    }
                    else if (string.IsNullOrEmpty(networkInfo.StationInfo))
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "string.IsNullOrEmpty(networkInfo.StationInfo)");
                    }
                    if (parameterItem == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "parameterItem is null");
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                NWMessageLog.WriteErrorLogMessage(true, true, string.Empty, ex);
            }
            return result;
        }

        /// <summary>
        /// Rebuilds StationSubInfo as four comma-separated fields: baud rate, data bits, parity
        /// name and stop bits. For example, baud "9600" with protocol "8E1" gives the fields
        /// "9600", "8", "Even" and "1", which are then passed to CombineBaudrateFormate. Returns
        /// false and logs on a null argument, an empty StationInfo or an exception.
        /// </summary>
        private bool InitialModbusStationSubInfo(CommonModel.NetworkInfo networkInfo, IParameterItem baudRateParameterItem, IParameterItem protocolParameterItem)
        {
            var result = false;
            try
            {
                if (networkInfo != null && baudRateParameterItem != null && protocolParameterItem != null && !string.IsNullOrEmpty(networkInfo.StationInfo))
                {
                    // The empty four-slot array is used only when there is no existing sub info.
                    // Otherwise the existing fields are split and overwritten in place, and any
                    // fields after the fourth are kept as they are.
                    var networkInfoSplit = new string[4];
                    if (!string.IsNullOrEmpty(networkInfo.StationSubInfo))
                    {
                        networkInfoSplit = networkInfo.StationSubInfo.Split(COMMA);
                    }

                    networkInfoSplit[0] = baudRateParameterItem.BufferValueText;

                    // The protocol text is read one character per field, so it needs at least
                    // three characters: data bits, parity letter and stop bits.
                    var protocolArray = protocolParameterItem.BufferValueText.ToArray();
                    networkInfoSplit[1] = protocolArray[0].ToString();
                    if (protocolArray[1].ToString() == CommonModel.EnumData.DeviceData.SCMParityAbbreviation.E.ToString())
                    {
                        networkInfoSplit[2] = Parity.Even.ToString();
                    }
                    else if (protocolArray[1].ToString() == CommonModel.EnumData.DeviceData.SCMParityAbbreviation.N.ToString())
                    {
                        networkInfoSplit[2] = Parity.None.ToString();
                    }
                    else if (protocolArray[1].ToString() == CommonModel.EnumData.DeviceData.SCMParityAbbreviation.O.ToString())
                    {
                        networkInfoSplit[2] = Parity.Odd.ToString();
                    }
                    else
                    {
                        // A parity letter that is not E, N or O is stored as the raw character
                        // rather than as a Parity name.
                        networkInfoSplit[2] = protocolArray[1].ToString();
                    }
                    networkInfoSplit[3] = protocolArray[2].ToString();
                    networkInfo.StationSubInfo = NetworkDataAPI.CombineBaudrateFormate(networkInfoSplit);
                    result = true;
                }
                else
                {
                    result = false;
                    if (networkInfo == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "networkInfo is null");
                    }
                    else if (string.IsNullOrEmpty(networkInfo.StationInfo))
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "string.IsNullOrEmpty(networkInfo.StationInfo)");
                    }
                    if (baudRateParameterItem == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "baudRateParameterItem is null");
                    }
                    if (protocolParameterItem == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "protocolParameterItem is null");
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                NWMessageLog.WriteErrorLogMessage(true, true, string.Empty, ex);
            }
            return result;
        }

        /// <summary>
        /// Sets up the first ModbusTcp network info of the given port and returns early if there is
        /// none. On the first open after a file load, the stored value is checked for duplicates,
        /// and that call takes the node by ref. On later calls, the IP parameter's current text
        /// replaces the model's IP address.
        /// </summary>
        private void InitialPortForModbusTcp(NetworkNodeInfo networkNodeInfo, IParametersUnit parameterSetting, Int32 portId)
        {
            var networkInfo = NetworkDataAPI.GetNetworkInfoList(networkNodeInfo, portId, FieldbusType.ModbusTcp).FirstOrDefault();

            if (networkInfo == null) { return; }

            if (FirstOpenAfterLoadedFile == true)
            {
                CheckAndGetNonDuplicateNetworkInfo(ref networkNodeInfo, portId);
            }
            else
            {
                var ipParamItem = parameterSetting.GetParameterByAddress((Int32)CommonModel.EnumData.DeviceData.PlcNwRelatedParasAddress.IPAddress);
                networkInfo.IPAddress = ipParamItem.BufferValueText;
            }

            // Only controller modules flagged IsDVPEN02SLModule get their IP parameter subscribed
            // and their port shape refreshed from the model's IP address.
            if (networkNodeInfo.ControllerModule != null && networkNodeInfo.ControllerModule.IsDVPEN02SLModule == true)
            {
                SubscribeSCMParaByAddress(parameterSetting, CommonModel.EnumData.DeviceData.PlcNwRelatedParasAddress.IPAddress, networkNodeInfo.DeviceId, portId);

                var device = this.Items.OfType<DiagramContainer>().FirstOrDefault(s => s != null && s.Uid == networkNodeInfo.DeviceId);
                // Port shapes are found by a Uid that contains "deviceId/portId", the same key
                // format that SubscribeSCMParaByAddress stores.
                var port = device?.Items.OfType<DiagramShape>().FirstOrDefault(shape => shape.Uid.Contains($"{networkNodeInfo.DeviceId}{SLASH}{portId.ToString()}"));
                if (port != null)
                {
                    UpdatePortUIAndParaSetting(port, networkInfo.IPAddress);
                }
            }
        }

        /// <summary>
        /// Decides whether a function card and port may be created in a slot. It returns false when
        /// any part of the selected item's network info chain is null. It returns true for any
        /// fieldbus other than ModbusRtu, judged by the first info of the first dictionary entry.
        /// </summary>
        private bool CanSCMCreateFunctionCardAndPort(NetworkNodeInfo networkNodeInfo, CommonModel.Hardware.FuncCardPortInfo newFunctionCardPortInfo, Int32 slotIndex)
        {
            var result = false;
            if (newFunctionCardPortInfo != null && newFunctionCardPortInfo.UserSelectItem != null && newFunctionCardPortInfo.UserSelectItem.NetworkInfoManager != null && newFunctionCardPortInfo.UserSelectItem.NetworkInfoManager.NetworkInfoCollectionDict != null)
            {
                var networkInfoCollection = newFunctionCardPortInfo.UserSelectItem.NetworkInfoManager.NetworkInfoCollectionDict.FirstOrDefault().Value;
                if (networkInfoCollection?.FirstOrDefault()?.FieldbusType == FieldbusType.ModbusRtu)
                {
                    var carrierParamUnit = GetSCMParameterUnit(networkNodeInfo);
                    if (carrierParamUnit != null)
                    {
                        IParameterItem parameterItem = null;
                        // Slot 0 maps to FunctionCard1Protocol and slot 1 to
                        // FunctionCard2Protocol. Any other slot leaves parameterItem null and
                        // passes it on as null.
                        if (slotIndex == 0)
                        {
                            parameterItem = carrierParamUnit.GetParameterByAddress((Int32)CommonModel.EnumData.DeviceData.PlcNwRelatedParasAddress.FunctionCard1Protocol);
                        }
                        else if (slotIndex == 1)
                        {
                            parameterItem = carrierParamUnit.GetParameterByAddress((Int32)CommonModel.EnumData.DeviceData.PlcNwRelatedParasAddress.FunctionCard2Protocol);
                        }

                        result = CanCreateModbusFunctionCardAndPort(networkNodeInfo, parameterItem);
                        // When creation is refused, the slot's protocol parameter is subscribed
                        // under port slotIndex + 1, so slot 0 is keyed "deviceId/1". A later
                        // protocol change then reaches the protocol handler.
                        if (result == false)
                        {
                            if (slotIndex == 0)
                            {
                                SubscribeSCMParaByAddress(carrierParamUnit, CommonModel.EnumData.DeviceData.PlcNwRelatedParasAddress.FunctionCard1Protocol, networkNodeInfo.DeviceId, slotIndex + 1);
                            }
                            else if (slotIndex == 1)
                            {
                                SubscribeSCMParaByAddress(carrierParamUnit, CommonModel.EnumData.DeviceData.PlcNwRelatedParasAddress.FunctionCard2Protocol, networkNodeInfo.DeviceId, slotIndex + 1);
                            }
                        }
                    }
                }
                else
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true only when both arguments are present and the parameter text equals the
        /// description of Master or Slave. Any other text, or a null argument, gives false, so the
        /// initial true is always replaced.
        /// </summary>
        private bool CanSCMCreateModbusFunctionCardAndPort(NetworkNodeInfo networkNodeInfo, IParameterItem parameterItem)
        {
            var result = true;
            if (networkNodeInfo != null && parameterItem != null)
            {
                if (parameterItem.BufferValueText == EnumHelper.GetDescription(CommonModel.EnumData.DeviceData.SCMModbusProtocol.Master) || parameterItem.BufferValueText == EnumHelper.GetDescription(CommonModel.EnumData.DeviceData.SCMModbusProtocol.Slave))
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Removes the node's connections one at a time, taking the first each time and calling
        /// itself again. It depends on DeleteSingleVerticalConnectorAndUpdateModel taking that
        /// connection out of Connections so that the count falls to zero. The result of the inner
        /// call is ignored.
        /// </summary>
        private bool DeleteNetworkNodeInfoConnectedLine(NetworkNodeInfo existedNetworkNodeInfo)
        {
            var result = false;
            try
            {
                if (existedNetworkNodeInfo != null && existedNetworkNodeInfo.ConnectionStatus.Connections.Count > 0)
                {
                    var connectionInfo = existedNetworkNodeInfo.ConnectionStatus.Connections.FirstOrDefault();
                    DeleteSingleVerticalConnectorAndUpdateModel(existedNetworkNodeInfo, connectionInfo);

                    DeleteNetworkNodeInfoConnectedLine(existedNetworkNodeInfo);

                    result = true;
                }
                else
                {
                    result = false;
                    // Reaching this branch with a non-null node means it has no connections left,
                    // which counts as success. Only a null node, or an exception, yields false.
                    if (existedNetworkNodeInfo == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "existedNetworkNodeInfo is null");
                    }
                    else
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                NWMessageLog.WriteErrorLogMessage(true, true, string.Empty, ex);
            }
            return result;
        }

        /// <summary>
        /// Removes one connector and, when a line table view is open for that connection's port,
        /// also removes the matching device row from it.
        /// </summary>
        private bool DeleteNetworkNodeInfoSpecifiedConnectedLine(NetworkNodeInfo existedNetworkNodeInfo, CommonModel.IConnectionInfo specifiedConnection)
        {
            //1.deleteVerticalConnector
            //2.update the information of DeviceListTableRowModel and PortListTableRowModel
            var result = false;
            try
            {
                if (existedNetworkNodeInfo != null && specifiedConnection != null)
                {
                    DeleteSingleVerticalConnectorAndUpdateModel(existedNetworkNodeInfo, specifiedConnection);

                    NetworkLineTableViewModel networkLineTableViewModel = null;
                    var deviceListTableRowModel = CheckNetworkLineTableViewOpen(existedNetworkNodeInfo, specifiedConnection.PortID.ToString(), out networkLineTableViewModel);
                    if (deviceListTableRowModel != null && networkLineTableViewModel != null && networkLineTableViewModel.DeviceInfos != null && networkLineTableViewModel.DeviceInfos.Contains(deviceListTableRowModel))
                    {
                        networkLineTableViewModel.DeviceInfos.Remove(deviceListTableRowModel);
                        // Focus is cleared once the last row is gone, so the table does not keep a
                        // selection with no row behind it.
                        if (networkLineTableViewModel.DeviceInfos.Count <= 0)
                        {
                            NetworkTableViewModel.ClearFocus();
                        }
                    }

                    result = true;
                }
                else
                {
                    // A null connection counts as nothing to delete and returns true, even when
                    // the node is also null; in that case the null node is still logged.
                    result = false;
                    if (existedNetworkNodeInfo == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "existedNetworkNodeInfo is null");
                    }
                    if (specifiedConnection == null)
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                NWMessageLog.WriteErrorLogMessage(true, true, string.Empty, ex);
            }
            return result;
        }

        #region Working with SCM

        /// <summary>
        /// Get the parameter unit mapped to the controller module of the device.
        /// </summary>
        public IParametersUnit GetSCMParameterUnit(NetworkNodeInfo devModel)
        {
            // Returns null when the device, its controller module or the mapping entry is missing.
            // Parameter units are keyed by the controller module object.
            if (devModel == null) { return null; }
            if (devModel.ControllerModule == null) { return null; }

            IParametersUnit targetParameterUnit;
            if (this.SCMIControllerModuleBasMappedParametersUnit.TryGetValue(devModel.ControllerModule, out targetParameterUnit) == false)
            {
                return null;
            }

            return targetParameterUnit;
        }

        /// <summary>
        /// The dictionary check ensures a parameter item is subscribed once. A second call for the
        /// same item under another device or port is ignored, so the first "deviceId/port" key
        /// stays.
        /// </summary>
        private void SubscribeSCMParaByAddress(IParametersUnit paraSettingUnit, CommonModel.EnumData.DeviceData.PlcNwRelatedParasAddress nwRelatedParasAddress, string deviceId, Int32 port)
        {
            IParameterItem paraItem = null;
            if (paraSettingUnit != null)
            {
                paraItem = paraSettingUnit.GetParameterByAddress((Int32)nwRelatedParasAddress);
            }
            if (paraItem != null && ParaMappedNwModelDict.ContainsKey(paraItem) == false)
            {
                paraItem.PropertyChanged += SCM_ParameterItem_PropertyChanged;
                if (nwRelatedParasAddress == CommonModel.EnumData.DeviceData.PlcNwRelatedParasAddress.FunctionCard1Protocol ||
                    nwRelatedParasAddress == CommonModel.EnumData.DeviceData.PlcNwRelatedParasAddress.FunctionCard2Protocol)
                {
                    // Removing before adding leaves exactly one protocol handler on the item, even
                    // if it was attached earlier by another path.
                    paraItem.PropertyChanged -= SCM_ParameterItem_ModbusProtocol_PropertyChanged;
                    paraItem.PropertyChanged += SCM_ParameterItem_ModbusProtocol_PropertyChanged;
                }
                ParaMappedNwModelDict.Add(paraItem, $"{deviceId}{SLASH}{port.ToString()}");
            }
        }

        /// <summary>
        /// Integer-address overload: it attaches only the general handler, whatever the address,
        /// and never adds the protocol handler.
        /// </summary>
        private void SubscribeSCMParaByAddress(IParametersUnit paraSettingUnit, Int32 nwRelatedParasAddress, string deviceId, Int32 port)
        {
            IParameterItem paraItem = paraSettingUnit?.GetParameterByAddress(nwRelatedParasAddress);
            if (paraItem != null && ParaMappedNwModelDict.ContainsKey(paraItem) == false)
            {
                paraItem.PropertyChanged += SCM_ParameterItem_PropertyChanged;
                ParaMappedNwModelDict.Add(paraItem, $"{deviceId}{SLASH}{port.ToString()}");
            }
        }

        private void UnSubscribeSCMParaByAddress(IParametersUnit paraSettingUnit, CommonModel.EnumData.DeviceData.PlcNwRelatedParasAddress nwRelatedParasAddress)
        {
            //Unsubscribe event, and remove the stored settings in dictionary
            UnSubscribeSCMParaByAddress(paraSettingUnit, (Int32)nwRelatedParasAddress);
        }

        /// <summary>
        /// Does nothing unless the item is both found and recorded in ParaMappedNwModelDict. It
        /// detaches the general handler and drops the key together, so a later subscribe can attach
        /// the handler again.
        /// </summary>
        private void UnSubscribeSCMParaByAddress(IParametersUnit paraSettingUnit, Int32 nwRelatedParasAddress)
        {
            IParameterItem paraItem = null;
            if (paraSettingUnit != null)
            {
                paraItem = paraSettingUnit.GetParameterByAddress(nwRelatedParasAddress);
            }
            if (paraItem != null && ParaMappedNwModelDict.ContainsKey(paraItem) == true)
            {
                paraItem.PropertyChanged -= SCM_ParameterItem_PropertyChanged;
                ParaMappedNwModelDict.Remove(paraItem);
            }
        }

        /// <summary>
        /// Reacts only to BufferValueText changes, and only while the diagram holds at least one
        /// device container. Items with no recorded key, or whose device container is gone, are
        /// ignored.
        /// </summary>
        private void SCM_ParameterItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var paraItem = sender as IParameterItem;
            if (paraItem == null) { }
            else
            {
                if (e.PropertyName == "BufferValueText" && this.Items.OfType<DiagramContainer>().Count() > 0)
                {
                    //Get the DiagramShape and NetworkNodeInfo according to the specific parameter address.
                    //First get the DeviceId and PortID from identifyFlagArrary.
                    //If can't get DiagramShape from Port Uid, directly return due to User didn't use the Module which has this parameter.
                    if (ParaMappedNwModelDict.ContainsKey(paraItem) == false) { return; }
                    // The stored key splits into the device id at index 0 and the port number at
                    // index 1.
                    var identityArrary = ParaMappedNwModelDict[paraItem].Split(SLASH);
                    var deviceContainer = this.Items.OfType<DiagramContainer>().FirstOrDefault(container => container.Uid == identityArrary[0]);
                    if (deviceContainer == null) { return; }
                    // portShape may be null here; each use below checks it before touching it.
                    var portShape = deviceContainer.Items.FirstOrDefault(item => item.Uid.Contains(ParaMappedNwModelDict[paraItem])) as DiagramShape;
                    var connectedDevice = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == identityArrary[0]);
                    var connectedPort = connectedDevice.ConnectionStatus.Connections.FirstOrDefault(conn => conn.PortID.ToString() == identityArrary[1]);
                    CommonModel.NetworkInfoCollection networkInfoCollection = null;
                    // A connected port supplies the info of its connected side. An unconnected
                    // port falls back to the device's own dictionary, keyed by the numeric port.
                    if (connectedPort == null)
                    {
                        connectedDevice.NetworkInfoCollectionDict.TryGetValue(Convert.ToInt32(identityArrary[1]), out networkInfoCollection);
                    }
                    else
                    {
                        networkInfoCollection = connectedPort.ConnectedPortInfoCollection;
                    }

                    var settingAddressEnum = CommonModel.EnumData.DeviceData.PlcNwRelatedParasAddress.CommportFormat;
                    // The address is parsed from its numeric text, and a numeric string parses to
                    // the enum type for any in-range number. Only the branches below decide
                    // whether the address is acted on.
                    Boolean converAddresstoEnum = Enum.TryParse(paraItem.Address.ToString(), out settingAddressEnum);

                    PortListTableRowModel portRowModel;
                    if (networkInfoCollection != null && networkInfoCollection.GetEnumerator() != null)
                    {
                        // When network info exists, the row lookup is narrowed by the fieldbus
                        // type of its first entry.
                        portRowModel = GetPortRowModel(connectedDevice.DeviceId, identityArrary[1], networkInfoCollection.FirstOrDefault().FieldbusType);
                    }
                    else
                    {
                        portRowModel = GetPortRowModel(connectedDevice.DeviceId, identityArrary[1]);
                    }

                    if (paraItem.IsBufferValueTextFormatErrorOrOutOfRange == false &&
                        converAddresstoEnum == true && portRowModel != null)
                    {
                        var decimalValue = paraItem.BufferValueText.ToLower().IndexOf('x') > 0 ? Convert.ToInt32(paraItem.BufferValueText, 16).ToString() : paraItem.BufferValueText;
                        if (string.IsNullOrEmpty(decimalValue) == false)
                        {
                            var needUpdateDataExchange = false;

                            NetworkLineTableViewModel theNetworkLineTableViewModel;

                            var theDeviceListTableRowModel = CheckNetworkLineTableViewOpen(connectedDevice, portRowModel.PortID, out theNetworkLineTableViewModel);

                            // Only the station-id branch can set needUpdateDataExchange, because
                            // it alone receives the flag by ref.
                            if (settingAddressEnum == CommonModel.EnumData.DeviceData.PlcNwRelatedParasAddress.RTUSalveID || settingAddressEnum == CommonModel.EnumData.DeviceData.PlcNwRelatedParasAddress.TCPSlaveID)
                            {
                                ParameterItem_PropertyChanged_UpdatePortStationId_Valid(decimalValue, networkInfoCollection, portShape, portRowModel, theDeviceListTableRowModel, ref needUpdateDataExchange);
                            }
                            else if (settingAddressEnum == CommonModel.EnumData.DeviceData.PlcNwRelatedParasAddress.CommportFormat || settingAddressEnum == CommonModel.EnumData.DeviceData.PlcNwRelatedParasAddress.Commport2Format)
                            {
                                // The same call runs for either port's format address, and it is
                                // given both addresses each time.
                                UpdateSCMModbusStationSubInfo(connectedDevice, networkInfoCollection, portRowModel, theDeviceListTableRowModel, CommonModel.EnumData.DeviceData.PlcNwRelatedParasAddress.CommportFormat, CommonModel.EnumData.DeviceData.PlcNwRelatedParasAddress.Commport2Format);
                            }
                            else if (settingAddressEnum == CommonModel.EnumData.DeviceData.PlcNwRelatedParasAddress.CCProtocol || settingAddressEnum == CommonModel.EnumData.DeviceData.PlcNwRelatedParasAddress.CC2Protocol)
                            {
                                UpdateSCMModbusStationSubInfo(connectedDevice, networkInfoCollection, portRowModel, theDeviceListTableRowModel, CommonModel.EnumData.DeviceData.PlcNwRelatedParasAddress.CCProtocol, CommonModel.EnumData.DeviceData.PlcNwRelatedParasAddress.CC2Protocol);
                            }
                            else if (((Int32)settingAddressEnum) == (Int32)CommonModel.EnumData.DeviceData.PlcNwRelatedParasAddress.IPAddress)
                            {
                                if (networkInfoCollection != null)
                                {
                                    foreach (var networkInfo in networkInfoCollection)
                                    {
                                        networkInfo.IPAddress = decimalValue;
                                        networkInfo.IsInvalidData = false;
                                    }
                                }
                                if (portShape != null)
                                {
                                    portShape.Content = decimalValue.Split('.').LastOrDefault();
                                    UpdatePortShapeFontSize(portShape);
                                }
                                if (portRowModel != null)
                                {
                                    portRowModel.IPAddress = decimalValue;
                                }
                                if (theDeviceListTableRowModel != null)
                                {
                                    theDeviceListTableRowModel.NetworkInfo = decimalValue;
                                }
                            }

                            // CANopen port rows also pass the value on as the node id, whichever
                            // address branch ran above.
                            if (portRowModel != null && portRowModel.FieldbusType == EnumHelper.GetDescription(FieldbusType.CANopen))
                            {
                                UpdateCANopenMultiTabNodeId(connectedDevice.DeviceId, decimalValue);
                            }

                            if (needUpdateDataExchange == true)
                            {
                                UpdateSCMDataExchangeWhenParameterChanged(identityArrary, decimalValue);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The port number is read from the stored key with Convert.ToInt32, so the key's second
        /// part must be numeric.
        /// </summary>
        private void UpdateSCMDataExchangeWhenParameterChanged(string[] identityArrary, string decimalValue)
        {
            var slaveDevID = identityArrary[0];
            var curPortID = Convert.ToInt32(identityArrary[1]);
            // Only lines that have a master port and include this device port are affected. Each
            // device port on those lines is passed first, as the handler's master side (only real
            // masters have tables), and the changed port second, as the port whose info is updated.
            var theLines = NetworkLines.Where(item => string.IsNullOrWhiteSpace(item.MasterDevicePort.Key) == false &&
                                                      item.DeviceIndexDictionary.Any(pair => pair.Key == slaveDevID && pair.Value == curPortID));
            // This pair is built from the changed device and port, and is sent second in every
            // call below.
            var masterPortInfo = new KeyValuePair<string, int>(slaveDevID, curPortID);
            // There is one invoke for every device-port entry on every matching line, including
            // the changed port itself. For a line holding A/1 and B/2 where B/2 changed, the calls
            // are (A/1, B/2) and (B/2, B/2).
            foreach (var line in theLines)
            {
                foreach (var pairInfo in line.DeviceIndexDictionary)
                {
                    var slavePortInfo = new KeyValuePair<string, int>(pairInfo.Key, pairInfo.Value);
                    SyncNwInfoToDataExchangeTableEvent?.Invoke(slavePortInfo, masterPortInfo, decimalValue);
                }
            }
        }

        #endregion Working with SCM

        #endregion Private Functions
    }
}
