/*
 * Keeps the topology diagram, its model and its tables in step when a device parameter's value
 * changes. ParameterItem_PropertyChanged maps the changed item through ParaMappedNwModelDict to a
 * device id and a port id. It then finds that device's diagram container, port shape, connection,
 * port infos and the matching port-list and network-line table rows. The new value is turned into
 * decimal text and dispatched on the parameter's address; each branch writes the model infos first
 * and then whichever views exist. Branches that set doFurtherSync finally push the value to the
 * data-exchange tables of every line that holds the port.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.ProjectFile.Latest;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Tc.Function.Parameter;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Diagram;
using EnumData = PelreLin.DranoVel.Configuration.CommonModel.EnumData;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    public partial class NetworkTopologyViewModel : PelreLin.DranoVel.Configuration.NetworkTopology.Base.NetworkTopologyViewModel, INetworkFileInfo, IDisposable, ICommandRerouter, INotifyPropertyChanged
    {
        #region ParameterItem_PropertyChanged
        #region Function of ParameterItem_PropertyChanged

        /// <summary>
        /// Runs for every property notification of a parameter item. The sender must be an
        /// IParameterItem that has an entry in ParaMappedNwModelDict, and that entry holds the
        /// device id and the port id joined by SLASH. The lookups before the try block are not
        /// covered by its catch, so any exception they raise reaches the caller. Everything after
        /// the try is logged and swallowed, so a failed sync leaves the earlier writes in place and
        /// stops the later ones.
        /// </summary>
        private void ParameterItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Senders that are not IParameterItem become null here. The dictionary lookup on the
            // next line is the first use, and it runs before the try block.
            var paraItem = sender as IParameterItem;
            // Element 0 is compared with DeviceId and with container Uid, and element 1 with
            // connection PortID text and with NetworkInfoCollectionDict keys. The unsplit mapping
            // string is also searched for inside shape Uids further down.
            var identityArray = ParaMappedNwModelDict[paraItem].Split(SLASH);
            // The device is matched by exact DeviceId string equality. When no device in
            // NetworkDevices carries that id, the change is ignored and no view is touched.
            var recoverModel = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == identityArray[0]);
            if (recoverModel == null)
            {
                return;
            }

            // 修改OperatingMode時，更新EIP Port
            if (NetworkModelMappedIDeviceDic.TryGetValue(recoverModel, out IDevice outDevice))
            {
                // A PLC operating-mode parameter is handled on its own for any property name, not
                // only BufferValueText. UpdateDVPEX3_EIPPort receives the PLC's current
                // Ethernet2OpMode rather than the parameter's text, and the method returns
                // afterwards, so none of the port synchronisation below runs for this address.
                if (outDevice is PLCDeviceBase plc && paraItem.Address == plc.OperatingModeAddress)
                {
                    // The message text comes back through the out parameter. A warning is added to
                    // the error list only when the text is non-empty, and it is tagged with the
                    // topology title and the device name.
                    string messageContent = string.Empty;
                    UpdateDVPEX3_EIPPort(recoverModel, plc.Ethernet2OpMode, out messageContent);
                    if (!string.IsNullOrEmpty(messageContent))
                    {
                        this.fileFormatRepositoy.ShowMessageInErrorListLayout(ErrorListItemType.Warning, messageContent, UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"), recoverModel.DeviceName);
                    }

                    // The return skips the whole BufferValueText path, even when the same change
                    // would also match an address handled further down.
                    return;
                }
            }

            // Every failure from here on, such as a missing dictionary key, a non-numeric port id
            // or a null shape, ends in the catch. The catch writes a localized message and the
            // exception to NWMessageLog and does not rethrow.
            try
            {
                // Only edits to BufferValueText are synchronised, and only while the diagram holds
                // at least one DiagramContainer. Any other property name falls through and leaves
                // the method with nothing changed.
                if (e.PropertyName == "BufferValueText" && this.Items.OfType<DiagramContainer>().Any())
                {
                    // When the address text parses as NwRelatedParasAddress, paraAddress drives
                    // every later branch. When it does not parse, only the fieldbus-type refresh
                    // below can run, because the error check, the value sync and the data-exchange
                    // sync all require this flag.
                    bool bIsPortIdSyncNWPara = Enum.TryParse(paraItem.Address.ToString(), out NwRelatedParasAddress paraAddress);
                    // A device has no container on the diagram until it is drawn there. In that
                    // case nothing is synchronised, and the port-list rows are left untouched as
                    // well.
                    var recoverContainer = this.Items.OfType<DiagramContainer>().FirstOrDefault(container => container.Uid == identityArray[0]);
                    if (recoverContainer == null)
                    {
                        return;
                    }

                    // The port shape is found by Uid containing the whole mapping string, not by
                    // equality, and the cast yields null for a non-shape item. The station-id, IP,
                    // node-id and address branches below write to this shape's Content.
                    var recoverShape = recoverContainer.Items.FirstOrDefault(item => item.Uid.Contains(this.ParaMappedNwModelDict[paraItem])) as DiagramShape;
                    // A port counts as connected when one of the device's connections has a PortID
                    // whose text equals the port id from the mapping.
                    var recoverConnInfo = recoverModel.ConnectionStatus.Connections.FirstOrDefault(conn => conn.PortID.ToString() == identityArray[1]);

                    // A connected port uses the infos held by its connection. An unconnected port
                    // uses the device's own collection for that port number. Convert.ToInt32
                    // throws on a non-numeric port id and the indexer throws for an unknown port;
                    // both are handled by the catch.
                    NetworkInfoCollection recoverPortInfoCollection = recoverConnInfo != null ? recoverConnInfo.ConnectedPortInfoCollection : recoverModel.NetworkInfoCollectionDict[Convert.ToInt32(identityArray[1])];
                    // The null-conditional chain leaves productSeries null when the description or
                    // product is missing. In that case every SOLRADEX-A3/B3 test below is false
                    // and the general path is taken.
                    string productSeries = recoverModel?.DeviceDescription?.Product?.ProdSeries;
                    var decimalValue = string.Empty;
                    PortListTableRowModel recoverPortListModel;
                    // For the SOLRADEX-A3/B3 series, a network-related parameter always looks up the
                    // text-fieldbus row. Other devices take the fieldbus type from the first port
                    // info, or use the default lookup when the port has no info.
                    if (bIsPortIdSyncNWPara && productSeries is "SOLRADEX-A3" or "SOLRADEX-B3")
                    {
                        recoverPortListModel = this.GetPortRowModel(recoverModel.DeviceId, identityArray[1], FieldbusType.TextFieldbus);
                    }
                    else if (recoverPortInfoCollection is not null && recoverPortInfoCollection.FirstOrDefault() is not null)
                    {
                        recoverPortListModel = this.GetPortRowModel(recoverModel.DeviceId, identityArray[1], recoverPortInfoCollection.FirstOrDefault().FieldbusType);
                    }
                    else
                    {
                        recoverPortListModel = this.GetPortRowModel(recoverModel.DeviceId, identityArray[1]);
                    }

                    // Returns the network-line table row for this device and port, and the open
                    // line-table view model through the out parameter. Every later use checks each
                    // of them for null, so the code keeps working when the line-table view is
                    // closed or has no row for the port.
                    var recoverNetworkLineTableRowModel = this.CheckNetworkLineTableViewOpen(recoverModel, identityArray[1], out var recoverNetworkLineTableViewModel);

                    // 當使用者於網路佈線設定工作區更改Ethernet模組或子模組設定時，一併更動
                    if ((recoverPortListModel != null) && (recoverNetworkLineTableViewModel?.NwLineModel is { InterfaceType: not null }))
                    {
                        // Ethernet ports keep their port type. Any other port takes the interface
                        // type of the line shown in the open line-table view. This step runs
                        // before the format check below, so text that is badly formatted or out of
                        // range still updates the fieldbus type.
                        if (recoverPortListModel.PortType != EnumHelper.GetDescription(InterfaceType.Ethernet))
                        {
                            recoverPortListModel.SelectedFiedlbusType = EnumHelper.GetDescription(recoverNetworkLineTableViewModel.NwLineModel.InterfaceType);
                        }
                    }

                    // ErrorList added when the text format or range is incorrect.
                    if (paraItem.IsBufferValueTextFormatErrorOrOutOfRange & bIsPortIdSyncNWPara)
                    {
                        // The single & evaluates both operands, and the method stops only for a
                        // network-related parameter whose text is flagged as invalid. Nothing is
                        // written to the model or the views, so they keep their last good value.
                        return;
                    }

                    // Text with an 'x' after its first character is read as hexadecimal, and all
                    // other text is used as is. For example, "0x1F" has its 'x' at index 1, so
                    // Convert.ToInt32 with base 16 gives 31 and the text becomes "31". Both "12"
                    // (no 'x') and "x1F" ('x' at index 0) are kept unchanged.
                    decimalValue = paraItem.BufferValueText.ToLower().IndexOf('x') <= 0 ? paraItem.BufferValueText : Convert.ToInt32(paraItem.BufferValueText, 16).ToString();

                    // An empty value stops the sync. The FieldBus4 refresh and the data-exchange
                    // sync below sit inside this block, so they are skipped as well.
                    if (decimalValue != string.Empty & bIsPortIdSyncNWPara)
                    {
                        // Only branches that actually changed a station id, node id or IP address
                        // set this flag. It decides whether the data-exchange tables are updated
                        // after the dispatch.
                        var doFurtherSync = false;
                        // DeviceMultiTableViewDict must hold the device id, or the indexer throws
                        // into the catch. The as-cast gives null when the DataContext is another
                        // type. The baud-rate, MODBUS and working-mode branches read this view
                        // model.
                        var deviceMultiTableViewModel = this.NetworkTableViewModel.DeviceMultiTableViewDict[recoverModel.DeviceId].DataContext as DeviceMultiTableViewModel;

                        // Station-id parameters of several product families share one path. The
                        // helper writes the decimal text into the port infos, the shape and both
                        // table rows, and it reports through the ref flag whether the
                        // data-exchange sync should follow.
                        if (((recoverModel.ProductClass == ProductClassCode.Servo) && (paraItem.Id == NwRelatedParasId.QUAMEVIK_RS485_ADDR))
                            || ((recoverModel.ProductClass == ProductClassCode.Tc) && (paraAddress == NwRelatedParasAddress.TC_Slave_Address))
                            || (paraAddress == NwRelatedParasAddress.ASDA2_Slave_Address) || (paraAddress == NwRelatedParasAddress.ASDB2_Slave_Address)
                            || (paraAddress == NwRelatedParasAddress.CIMR_SV_Slave_Address) || (paraAddress == NwRelatedParasAddress.PIO_Slave_Address)
                            || (paraAddress == NwRelatedParasAddress.MS300_SerSlaveAdd) || (paraAddress == NwRelatedParasAddress.CH2000_MODBUS_Slave_Address)
                            || (paraAddress == NwRelatedParasAddress.MS300_3691_3696_Ser_SlaveAdd))
                        {
                            this.ParameterItem_PropertyChanged_UpdatePortStationId_Valid(decimalValue, recoverPortInfoCollection, recoverShape, recoverPortListModel, recoverNetworkLineTableRowModel, ref doFurtherSync);
                        }
                        else if (paraAddress == NwRelatedParasAddress.ASDA2_EC_CAN_NodelID)
                        {
                            // Comparing with the shape's current Content makes a repeated
                            // identical node id a no-op. In that case doFurtherSync stays false
                            // and no CANopen view is touched.
                            if (decimalValue != recoverShape.Content)
                            {
                                // model sync
                                foreach (var item in recoverPortInfoCollection)
                                {
                                    // Every info on the port gets the new station text.
                                    // IsInvalidData is cleared, so a value entered through the
                                    // parameter is treated as valid data.
                                    item.StationInfo = decimalValue;
                                    item.IsInvalidData = false;
                                }

                                // UI sync
                                recoverShape.Content = decimalValue;
                                // Each time a shape's Content changes in this method,
                                // UpdatePortShapeFontSize is called for that shape right after.
                                UpdatePortShapeFontSize(recoverShape);
                                if (recoverPortListModel != null)
                                {
                                    recoverPortListModel.StationInfo = decimalValue;
                                }

                                // for NetworkLineTable
                                if (recoverNetworkLineTableRowModel != null)
                                {
                                    recoverNetworkLineTableRowModel.NetworkInfo = decimalValue;
                                }

                                int tmpPortId;
                                // SOLRADEX-A3/B3 locate their CANopen port through the API list. Other
                                // devices take the first port whose first info is FieldBus0. When
                                // none matches, the default key 0 is used, and the ContainsKey
                                // check below then guards it.
                                if (productSeries is "SOLRADEX-A3" or "SOLRADEX-B3")
                                {
                                    tmpPortId = NetworkDataAPI.GetNetworkInfoList(recoverModel, FieldbusType.FieldBus0).FirstOrDefault().Item1;
                                }
                                else
                                {
                                    tmpPortId = recoverModel.NetworkInfoCollectionDict.FirstOrDefault(x => x.Value.FirstOrDefault().FieldbusType == FieldbusType.FieldBus0).Key;
                                }

                                // sync CANopen Edit View
                                if (recoverModel.NetworkInfoCollectionDict.ContainsKey(tmpPortId))
                                {
                                    // The CANopen port is a second shape in the same container,
                                    // found by the Name "CANopen". It differs from recoverShape,
                                    // which is the port whose parameter changed, so both shapes
                                    // end up showing the same node id.
                                    var recoverShape_CANopenPort = recoverContainer.Items.FirstOrDefault(port => port.Name == "CANopen") as DiagramShape;
                                    recoverShape_CANopenPort.Content = decimalValue;
                                    UpdatePortShapeFontSize(recoverShape_CANopenPort);

                                    // These are the device's own infos for the CANopen port, taken
                                    // from NetworkInfoCollectionDict rather than from any
                                    // connection. All of them receive the node id and are marked
                                    // valid.
                                    foreach (var item in recoverModel.NetworkInfoCollectionDict[tmpPortId])
                                    {
                                        item.StationInfo = decimalValue;
                                        item.IsInvalidData = false;
                                    }

                                    // 也要順便改NetworkTable中的Preview (NetworkInfo)
                                    {
                                        // Only the row is needed here, so the view model from the
                                        // out parameter is discarded. The row is looked up for the
                                        // CANopen port id rather than for the port that was
                                        // edited.
                                        var recoverNetworkLineTableRowModel_CopeView = this.CheckNetworkLineTableViewOpen(recoverModel, tmpPortId.ToString(), out _);
                                        if (recoverNetworkLineTableRowModel_CopeView != null)
                                        {
                                            recoverNetworkLineTableRowModel_CopeView.NetworkInfo = decimalValue;
                                        }
                                    }
                                }

                                // Runs after the ContainsKey check, so the CANopen multi-table
                                // receives the node id even when no CANopen port id was found.
                                UpdateCANopenMultiTabNodeId(recoverModel.DeviceId, decimalValue);

                                // set value also to NetworkPortListView data
                                var recoverPortListModel_CANopen = this.GetPortRowModel(recoverModel.DeviceId, tmpPortId.ToString(), FieldbusType.FieldBus0);
                                if (recoverPortListModel_CANopen != null)
                                {
                                    recoverPortListModel_CANopen.StationInfo = decimalValue;
                                }

                                // The flag is set only inside the changed-value check, so the
                                // data-exchange sync and the CANopen second pass at the end run
                                // only for a real node-id change.
                                doFurtherSync = true;
                            }
                        }
                        else if (((recoverModel.ProductClass == ProductClassCode.Servo) && (paraItem.Id == NwRelatedParasId.QUAMEVIK_IP_ADDR))
                                 || (paraAddress == NwRelatedParasAddress.E2P_IP1) || (paraAddress == NwRelatedParasAddress.E2P_IP2)
                                 || (NetworkModelMappedIDeviceDic.TryGetValue(recoverModel, out outDevice) && (paraItem.Address == (outDevice as PLCDeviceBase)?.IP2_ipAddress)))
                        {
                            // Reached for the servo IP parameter, the E2P IP addresses, or the
                            // PLC's second IP address. The TryGetValue in the condition reassigns
                            // outDevice, and for a device that is not a PLCDeviceBase the ?. gives
                            // null, so that last test never matches.
                            foreach (var item in recoverPortInfoCollection)
                            {
                                item.IPAddress = decimalValue;
                                item.IsInvalidData = false;
                            }

                            // UI sync
                            recoverShape.Content = decimalValue.Split('.').LastOrDefault();
                            UpdatePortShapeFontSize(recoverShape);
                            if (recoverPortListModel != null)
                            {
                                recoverPortListModel.IPAddress = decimalValue;
                            }

                            // for NetworkLineTable
                            if (recoverNetworkLineTableRowModel != null)
                            {
                                recoverNetworkLineTableRowModel.NetworkInfo = decimalValue;
                            }

                            doFurtherSync = true;
                        }
                        else
                        {
                            // Addresses that match no case below leave doFurtherSync false. The
                            // FieldBus4 refresh after the switch still runs for them.
                            switch (paraAddress)
                            {
                                #region BaudRate(StationSubInfo)

                                case NwRelatedParasAddress.ASDA2_Slave_BaudRate:
                                case NwRelatedParasAddress.ASDA2_Slave_BaudRateIndex:
                                case NwRelatedParasAddress.ASDA2_Slave_DataLength:
                                case NwRelatedParasAddress.ASDA2_Slave_Parity:
                                case NwRelatedParasAddress.ASDA2_Slave_StopBit:
                                case NwRelatedParasAddress.ASDB2_Slave_BaudRate:
                                case NwRelatedParasAddress.ASDB2_Slave_BaudRateIndex:
                                case NwRelatedParasAddress.ASDB2_Slave_DataLength:
                                case NwRelatedParasAddress.ASDB2_Slave_Parity:
                                case NwRelatedParasAddress.ASDB2_Slave_StopBit:
                                case NwRelatedParasAddress.CIMR_SV_Slave_BR:
                                case NwRelatedParasAddress.CIMR_SV_Slave_DataLength:
                                case NwRelatedParasAddress.CIMR_SV_Slave_CHR1:
                                case NwRelatedParasAddress.CIMR_SV_Slave_CHR2:
                                case NwRelatedParasAddress.PIO_Slave_BaudRate:
                                case NwRelatedParasAddress.PIO_Slave_DataLength:
                                case NwRelatedParasAddress.PIO_Slave_Parity:
                                case NwRelatedParasAddress.PIO_Slave_StopBit:
                                case NwRelatedParasAddress.TC_Slave_BaudRate:
                                case NwRelatedParasAddress.TC_Slave_DataLength:
                                case NwRelatedParasAddress.TC_Slave_Parity:
                                case NwRelatedParasAddress.TC_Slave_StopBit:
                                {
                                    // The first info's StationSubInfo is a comma-separated list
                                    // whose fields are baud rate (0), data length (1), parity (2)
                                    // and stop bit (3), as the inner cases assign them. Only the
                                    // first info is rewritten here, and the collection must hold
                                    // at least one info with a StationSubInfo.
                                    var loadDataModel = recoverPortInfoCollection.FirstOrDefault();
                                    var strArrBaudrate = loadDataModel.StationSubInfo.Split(COMMA);
                                    switch (paraAddress)
                                    {
                                        // BaudRate
                                        case NwRelatedParasAddress.ASDA2_Slave_BaudRate:
                                        case NwRelatedParasAddress.ASDB2_Slave_BaudRate:
                                        case NwRelatedParasAddress.CIMR_SV_Slave_BR:
                                        case NwRelatedParasAddress.PIO_Slave_BaudRate:
                                        case NwRelatedParasAddress.TC_Slave_BaudRate:
                                        {
                                            // The combo box items are a dictionary from display
                                            // text to value. IndexOf gives the position of the
                                            // entry whose key equals the decimal text, or -1 when
                                            // no key matches.
                                            var objComboItems = paraItem.ComboboxItem as Dictionary<string, object>;
                                            var indexForCustom = objComboItems.IndexOf(pair => pair.Key == decimalValue);

                                            // Non-numeric text in the last combo box position
                                            // selects the custom baud rate. Numeric text is
                                            // written straight to field 0 even when it sits in the
                                            // last position, and non-numeric text elsewhere is
                                            // also written as is.
                                            if (!int.TryParse(decimalValue, out _) && indexForCustom == objComboItems.Count - 1)
                                            {
                                                // get the custom mapping Index
                                                var customBaudrate = NetworkParameterItemHelper.GetPLCCustomBaudRateParameter(NetworkModelMappedIDeviceDic[recoverModel], identityArray[1]);
                                                // The custom value is read from the device's PLC
                                                // custom-baud-rate parameter for the same port. If
                                                // that parameter is missing or not an integer, field
                                                // 0 keeps its old value, and the combined text is
                                                // rewritten unchanged.
                                                if ((customBaudrate is not null) && int.TryParse(customBaudrate.BufferValueText, out var customIndex))
                                                {
                                                    // For example, a custom index of 96 gives "9600",
                                                    // which then replaces field 0.
                                                    strArrBaudrate[0] = (customIndex * 100).ToString(); // by *100 to get the modbus dictionary
                                                }
                                            }
                                            else
                                            {
                                                strArrBaudrate[0] = decimalValue;
                                            }

                                            break;
                                        }

                                        // Data length
                                        case NwRelatedParasAddress.ASDA2_Slave_DataLength:
                                        case NwRelatedParasAddress.ASDB2_Slave_DataLength:
                                        case NwRelatedParasAddress.CIMR_SV_Slave_DataLength:
                                        case NwRelatedParasAddress.PIO_Slave_DataLength:
                                        case NwRelatedParasAddress.TC_Slave_DataLength:
                                            // Only a TcParameter on the TC data-length address is
                                            // converted by the helper. Every other device writes
                                            // the decimal text into field 1 unchanged. Parity and
                                            // stop bit below use the same split for fields 2 and
                                            // 3.
                                            if ((paraItem is TcParameter) && (paraAddress == NwRelatedParasAddress.TC_Slave_DataLength))
                                            {
                                                // DDF包含多種表達方式，藉由UIExpression轉換成原来Network Table可理解的內容,目前衹有TC在使用
                                                strArrBaudrate[1] = NetworkParameterItemHelper.ConvertDtcDdfParameterTextToNetworkTableDisplayText(paraItem, paraAddress, decimalValue);
                                            }
                                            else
                                            {
                                                strArrBaudrate[1] = decimalValue;
                                            }

                                            break;

                                        // Parity
                                        case NwRelatedParasAddress.ASDA2_Slave_Parity:
                                        case NwRelatedParasAddress.ASDB2_Slave_Parity:
                                        case NwRelatedParasAddress.CIMR_SV_Slave_CHR1:
                                        case NwRelatedParasAddress.PIO_Slave_Parity:
                                        case NwRelatedParasAddress.TC_Slave_Parity:
                                            if ((paraItem is TcParameter) && (paraAddress == NwRelatedParasAddress.TC_Slave_Parity))
                                            {
                                                // DDF包含多種表達方式，藉由UIExpression轉換成原来Network Table可理解的內容,目前衹有TC在使用
                                                strArrBaudrate[2] = NetworkParameterItemHelper.ConvertDtcDdfParameterTextToNetworkTableDisplayText(paraItem, paraAddress, decimalValue);
                                            }
                                            else
                                            {
                                                strArrBaudrate[2] = decimalValue;
                                            }

                                            break;

                                        // Stop Bit
                                        case NwRelatedParasAddress.ASDA2_Slave_StopBit:
                                        case NwRelatedParasAddress.ASDB2_Slave_StopBit:
                                        case NwRelatedParasAddress.CIMR_SV_Slave_CHR2:
                                        case NwRelatedParasAddress.PIO_Slave_StopBit:
                                        case NwRelatedParasAddress.TC_Slave_StopBit:
                                            if ((paraItem is TcParameter) && (paraAddress == NwRelatedParasAddress.TC_Slave_StopBit))
                                            {
                                                // DDF包含多種表達方式，藉由UIExpression轉換成原来Network Table可理解的內容,目前衹有TC在使用
                                                strArrBaudrate[3] = NetworkParameterItemHelper.ConvertDtcDdfParameterTextToNetworkTableDisplayText(paraItem, paraAddress, decimalValue);
                                            }
                                            else
                                            {
                                                strArrBaudrate[3] = decimalValue;
                                            }

                                            break;

                                        // BaudRate given as index
                                        case NwRelatedParasAddress.ASDA2_Slave_BaudRateIndex:
                                        case NwRelatedParasAddress.ASDB2_Slave_BaudRateIndex:
                                            // For example, an index of 96 becomes "9600" in field
                                            // 0. Text that is not an integer leaves the field
                                            // unchanged, but the list is still recombined and
                                            // pushed to the views.
                                            if (int.TryParse(decimalValue, out var index))
                                            {
                                                strArrBaudrate[0] = (index * 100).ToString();
                                            }

                                            break;
                                    }

                                    // The recombined text is written to the model first and then
                                    // copied unchanged into the port-list row and the line-table
                                    // row, so all three show the same string.
                                    loadDataModel.StationSubInfo = NetworkDataAPI.CombineBaudrateFormate(strArrBaudrate);

                                    if (recoverPortListModel != null)
                                    {
                                        recoverPortListModel.StationSubInfo = loadDataModel.StationSubInfo;
                                    }

                                    // for NetworkLineTable
                                    if (recoverNetworkLineTableRowModel != null)
                                    {
                                        recoverNetworkLineTableRowModel.StationSubInfo = loadDataModel.StationSubInfo;
                                    }

                                    break;
                                }

                                #endregion

                                // CANopen Node Id
                                case NwRelatedParasAddress.ASA_CAN_NodeID:
                                case NwRelatedParasAddress.VFD_CAN_NodeID:
                                case NwRelatedParasAddress.CH2000_CANOB_Index:
                                case NwRelatedParasAddress.PIO_SOLRADEX_CAN_NodelID:
                                {
                                    // Every info on the port gets the node id, even when the shape
                                    // and the port-list row show MINUS instead.
                                    foreach (var item in recoverPortInfoCollection)
                                    {
                                        item.StationInfo = decimalValue;
                                        item.IsInvalidData = false;
                                    }

                                    // UI sync
                                    if ((paraAddress == NwRelatedParasAddress.ASA_CAN_NodeID) && !CheckASCANopenWorkingModeIsDS301(FieldbusType.FieldBus0, recoverModel))
                                    {
                                        recoverShape.Content = MINUS.ToString();
                                    }
                                    else
                                    {
                                        recoverShape.Content = paraItem.IsReadOnly ? MINUS.ToString() : decimalValue;
                                    }

                                    UpdatePortShapeFontSize(recoverShape);

                                    if (recoverPortListModel != null)
                                    {
                                        // The port-list row uses only the read-only test and
                                        // ignores the DS301 check, while the line-table row always
                                        // receives the raw node id.
                                        recoverPortListModel.StationInfo = paraItem.IsReadOnly ? MINUS.ToString() : decimalValue;
                                    }

                                    // for NetworkLineTable
                                    if (recoverNetworkLineTableRowModel != null)
                                    {
                                        recoverNetworkLineTableRowModel.NetworkInfo = decimalValue;
                                    }

                                    UpdateCANopenMultiTabNodeId(recoverModel.DeviceId, decimalValue);
                                    doFurtherSync = true;
                                    break;
                                }

                                // CANopen BaudRate of the CANopen table
                                case NwRelatedParasAddress.ASA_CAN_Baudrate:
                                {
                                    // The combo box maps the display text to the numeric baud
                                    // rate, which is converted to uint. Text with no matching key
                                    // gives 0.
                                    var objComboItems = paraItem.ComboboxItem as Dictionary<string, object>;
                                    var baudRate = objComboItems.ContainsKey(decimalValue) ? Convert.ToUInt32(objComboItems[decimalValue]) : 0u;
                                    // When the CANopen multi-table has a master property view, the
                                    // baud rate goes there. Otherwise it goes to the slave entry
                                    // in CANopenNetworkInfos whose device id text equals this
                                    // device id, and nothing is written when no such slave exists.
                                    if ((deviceMultiTableViewModel.CANMultiTableVM != null) && (deviceMultiTableViewModel.CANMultiTableVM.MasterPropertyVM != null))
                                    {
                                        deviceMultiTableViewModel.CANMultiTableVM.MasterPropertyVM.BaudRate = baudRate;
                                    }
                                    else
                                    {
                                        var canopenSlave = CANopenNetworkInfos.Slaves.FirstOrDefault(slaves => slaves.DeviceId.ToString() == identityArray[0]);
                                        if (canopenSlave != null)
                                        {
                                            canopenSlave.Baudrate = baudRate;
                                        }
                                    }

                                    // The port info and both rows store the display text, not the
                                    // numeric rate. The first info of the collection must exist.
                                    recoverPortInfoCollection.FirstOrDefault().StationSubInfo = decimalValue;
                                    if (recoverPortListModel != null)
                                    {
                                        recoverPortListModel.StationSubInfo = decimalValue;
                                    }

                                    // for NetworkLineTable
                                    if (recoverNetworkLineTableRowModel != null)
                                    {
                                        recoverNetworkLineTableRowModel.StationSubInfo = decimalValue;
                                    }

                                    break;
                                }

                                // CANopen BaudRate(StationSubInfo)
                                case NwRelatedParasAddress.VFDEL_CANopen_Baudrate:
                                case NwRelatedParasAddress.CH2000_CANB_Boudrate:
                                case NwRelatedParasAddress.ASDA2_CAN_Baudrate:
                                {
                                    // Only the FieldBus0 info of the port is changed. A port
                                    // without one leaves the case with nothing written.
                                    var canOpenNwInfo = recoverPortInfoCollection.FirstOrDefault(x => x.FieldbusType == FieldbusType.FieldBus0);
                                    if (canOpenNwInfo == null)
                                    {
                                        break;
                                    }

                                    if (recoverModel.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(EnumData.VFDSeriesName.VFD_CP2000))
                                    {
                                        if (double.TryParse(decimalValue, out var bitRate))
                                        {
                                            // For CP2000 the number is divided by 1000 and "k" is
                                            // appended. For example, "500000" becomes "500k" and
                                            // "125000" becomes "125k". Text that does not parse is
                                            // stored as is.
                                            canOpenNwInfo.StationSubInfo = string.Format("{0}k", bitRate / 1000d);
                                        }
                                        else
                                        {
                                            canOpenNwInfo.StationSubInfo = decimalValue;
                                        }
                                    }
                                    else if (recoverModel.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(EnumData.VFDSeriesName.VFD_C2000))
                                    {
                                        // For C2000 an "M" suffix becomes "000k". For example,
                                        // "1M" becomes "1000k", and text without "M" is stored
                                        // unchanged.
                                        canOpenNwInfo.StationSubInfo = decimalValue.Replace("M", "000k");
                                    }
                                    else
                                    {
                                        // All other subseries take the text from
                                        // NetworkDataAPI.GetVFD_CANopen_BitRate, and both rows
                                        // copy whatever it returns.
                                        canOpenNwInfo.StationSubInfo = NetworkDataAPI.GetVFD_CANopen_BitRate(decimalValue);
                                    }

                                    if (recoverPortListModel != null)
                                    {
                                        recoverPortListModel.StationSubInfo = canOpenNwInfo.StationSubInfo;
                                    }

                                    // for NetworkLineTable
                                    if (recoverNetworkLineTableRowModel != null)
                                    {
                                        recoverNetworkLineTableRowModel.StationSubInfo = canOpenNwInfo.StationSubInfo;
                                    }

                                    break;
                                }

                                // MODBUS and CANopen BaudRate
                                case NwRelatedParasAddress.VFDEL_RS485_MODBUS_BIT:
                                {
                                    // The MODBUS port is the one whose first info is TextFieldbus.
                                    // SingleOrDefault throws when more than one port qualifies,
                                    // which ends in the catch. When none qualifies the key
                                    // defaults to 0, and the ContainsKey test then decides whether
                                    // any MODBUS sync runs.
                                    var modbusPortID = recoverModel.NetworkInfoCollectionDict.SingleOrDefault(x => x.Value.FirstOrDefault().FieldbusType == FieldbusType.TextFieldbus).Key;
                                    if (recoverModel.NetworkInfoCollectionDict.ContainsKey(modbusPortID))
                                    {
                                        // For AC_A2, how far the views are updated depends on
                                        // whether the device has any connection. Every other
                                        // series takes the simpler loop in the else branch.
                                        if (productSeries == EnumHelper.GetDescription(EnumData.ASDASeriesName.AC_A2))
                                        {
                                            foreach (var item in recoverModel.NetworkInfoCollectionDict[modbusPortID])
                                            {
                                                // This is the unconnected case. Only text-fieldbus
                                                // infos are rewritten, and no line-table row or
                                                // connector is touched.
                                                if (!((recoverModel != null) && (recoverModel.ConnectionStatus.Connections.Count > 0)))
                                                {
                                                    if (item.FieldbusType == FieldbusType.TextFieldbus)
                                                    {
                                                        var strArrBaudrate = item.StationSubInfo.Split(COMMA);

                                                        if (item.InterfaceType == InterfaceType.MODBUS_RTU)
                                                        {
                                                            // The bit rate is derived from the raw
                                                            // BufferValueText, not from decimalValue. MODBUS_RTU
                                                            // infos use the B2 RS485 helper, and any other
                                                            // interface uses the A2B2 helper.
                                                            strArrBaudrate[0] = NetworkDataAPI.GetB2_MODBUS_RS485_BitRate(paraItem.BufferValueText);
                                                        }
                                                        else
                                                        {
                                                            strArrBaudrate[0] = NetworkDataAPI.GetA2B2_MODBUS_BitRate(paraItem.BufferValueText);
                                                        }

                                                        item.StationSubInfo = NetworkDataAPI.CombineBaudrateFormate(strArrBaudrate);
                                                        var recoverPortListModel_CopyView = this.GetPortRowModel(recoverModel.DeviceId, modbusPortID.ToString(), FieldbusType.TextFieldbus);
                                                        // The port's infos can carry different interface
                                                        // types, since the loop tests each one's
                                                        // InterfaceType. The port-list row is refreshed only
                                                        // for the info whose interface matches the MODBUS
                                                        // interface currently selected in the device list
                                                        // table.
                                                        if ((recoverPortListModel_CopyView != null)
                                                            && (deviceMultiTableViewModel?.GeneralMultiTableVM?.NetworkDeviceListTableVM != null)
                                                            && (deviceMultiTableViewModel.GeneralMultiTableVM.NetworkDeviceListTableVM.CurrentSelectedMODBUSInterfaceTypeForShowNWParaSetting == EnumHelper.GetDescription(item.InterfaceType)))
                                                        {
                                                            recoverPortListModel_CopyView.StationSubInfo = NetworkDataAPI.GetCommunicationEnumLanguageDesc(recoverModel, item.StationSubInfo);
                                                        }
                                                    }
                                                }
                                                else if (item.FieldbusType == FieldbusType.TextFieldbus)
                                                {
                                                    var strArrBaudrate = item.StationSubInfo.Split(COMMA);

                                                    if (item.InterfaceType == InterfaceType.MODBUS_RTU)
                                                    {
                                                        strArrBaudrate[0] = NetworkDataAPI.GetB2_MODBUS_RS485_BitRate(paraItem.BufferValueText);
                                                    }
                                                    else
                                                    {
                                                        strArrBaudrate[0] = NetworkDataAPI.GetA2B2_MODBUS_BitRate(paraItem.BufferValueText);
                                                    }

                                                    item.StationSubInfo = NetworkDataAPI.CombineBaudrateFormate(strArrBaudrate);

                                                    // This finds the network line whose
                                                    // DeviceIndexDictionary maps this device to the
                                                    // MODBUS port. When no line matches, the result is
                                                    // null and no row sync runs for the info.
                                                    var lineTableModel = NetworkLines.FirstOrDefault(s => s.DeviceIndexDictionary.TryGetValue(recoverModel.DeviceId, out int outIndex) && outIndex == modbusPortID);
                                                    // This is the mismatch case: the line's interface
                                                    // differs from the selected MODBUS interface and no
                                                    // line-table row is open for the port. The connector
                                                    // is then removed with a warning, and the continue
                                                    // skips the normal row sync for this info.
                                                    if ((lineTableModel != null)
                                                        && (lineTableModel.InterfaceType != null)
                                                        && (deviceMultiTableViewModel?.GeneralMultiTableVM?.NetworkDeviceListTableVM != null)
                                                        && (EnumHelper.GetDescription(lineTableModel.InterfaceType) != deviceMultiTableViewModel.GeneralMultiTableVM.NetworkDeviceListTableVM.CurrentSelectedMODBUSInterfaceTypeForShowNWParaSetting)
                                                        && (recoverNetworkLineTableRowModel == null))
                                                    {
                                                        // 撤除舊的連線
                                                        this.fileFormatRepositoy.ShowMessageInErrorListLayout(ErrorListItemType.Warning, UIFrameworkManager.LanguageManager.GetString("NWC_FCCARD_SYNC_MSG"), UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"), recoverModel.DeviceName);
                                                        DeleteSingleVerticalConnectorAndUpdateModel(recoverModel, recoverConnInfo);
                                                        var recoverPortListModel_CopyView = this.GetPortRowModel(recoverModel.DeviceId, modbusPortID.ToString(), FieldbusType.TextFieldbus);

                                                        if ((recoverPortListModel_CopyView != null) && (deviceMultiTableViewModel.GeneralMultiTableVM.NetworkDeviceListTableVM.CurrentSelectedMODBUSInterfaceTypeForShowNWParaSetting == EnumHelper.GetDescription(item.InterfaceType)))
                                                        {
                                                            recoverPortListModel_CopyView.StationSubInfo = NetworkDataAPI.GetCommunicationEnumLanguageDesc(recoverModel, item.StationSubInfo);
                                                        }

                                                        // 更新Text Interface-Preview Port
                                                        if (recoverPortListModel_CopyView != null)
                                                        {
                                                            // The port-list row's fieldbus type follows the
                                                            // interface selected in the device list table, so
                                                            // the row no longer shows the interface of the
                                                            // removed line.
                                                            recoverPortListModel_CopyView.SelectedFiedlbusType = deviceMultiTableViewModel.GeneralMultiTableVM.NetworkDeviceListTableVM.CurrentSelectedMODBUSInterfaceTypeForShowNWParaSetting;
                                                        }

                                                        continue;
                                                    }

                                                    // sync the PortList view
                                                    var recoverPortListModel_ = this.GetPortRowModel(recoverModel.DeviceId, modbusPortID.ToString(), FieldbusType.TextFieldbus);
                                                    if ((recoverPortListModel_ != null) && (lineTableModel != null))
                                                    {
                                                        if ((lineTableModel.InterfaceType != null) && (lineTableModel.InterfaceType == item.InterfaceType))
                                                        {
                                                            recoverPortListModel_.StationSubInfo = NetworkDataAPI.GetCommunicationEnumLanguageDesc(recoverModel, item.StationSubInfo);
                                                        }
                                                    }

                                                    // for NetworkLineTable only
                                                    if ((recoverNetworkLineTableRowModel != null) && (lineTableModel != null))
                                                    {
                                                        if ((lineTableModel.InterfaceType != null) && (lineTableModel.InterfaceType == item.InterfaceType))
                                                        {
                                                            // On SOLRADEX-A3/B3 a line-table row may belong to the
                                                            // CANopen port, so only a text-fieldbus row takes
                                                            // the MODBUS format.
                                                            if (productSeries is "SOLRADEX-A3" or "SOLRADEX-B3")
                                                            {
                                                                if (recoverNetworkLineTableRowModel.FieldBusType == FieldbusType.TextFieldbus)
                                                                {
                                                                    recoverNetworkLineTableRowModel.StationSubInfo = NetworkDataAPI.GetCommunicationEnumLanguageDesc(recoverModel, item.StationSubInfo);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                recoverNetworkLineTableRowModel.StationSubInfo = NetworkDataAPI.GetCommunicationEnumLanguageDesc(recoverModel, item.StationSubInfo);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Outside AC_A2, every text-fieldbus info on the
                                            // MODBUS port gets its rate from the A2B2 helper
                                            // whatever its interface. The port-list row is
                                            // refreshed without any test of the selected
                                            // interface.
                                            foreach (var item in recoverModel.NetworkInfoCollectionDict[modbusPortID])
                                            {
                                                if (item.FieldbusType == FieldbusType.TextFieldbus)
                                                {
                                                    var strArrBaudrate = item.StationSubInfo.Split(COMMA);
                                                    strArrBaudrate[0] = NetworkDataAPI.GetA2B2_MODBUS_BitRate(paraItem.BufferValueText);
                                                    item.StationSubInfo = NetworkDataAPI.CombineBaudrateFormate(strArrBaudrate);
                                                    var recoverPortListModel_CopyView = this.GetPortRowModel(recoverModel.DeviceId, modbusPortID.ToString(), FieldbusType.TextFieldbus);
                                                    if (recoverPortListModel_CopyView != null)
                                                    {
                                                        recoverPortListModel_CopyView.StationSubInfo = NetworkDataAPI.GetCommunicationEnumLanguageDesc(recoverModel, item.StationSubInfo);
                                                    }

                                                    // for NetworkLineTable
                                                    if (recoverNetworkLineTableRowModel != null)
                                                    {
                                                        // On SOLRADEX-A3/B3 the line-table row takes the
                                                        // MODBUS text only when that row is a text-fieldbus
                                                        // row. Other series always write it.
                                                        if (productSeries is "SOLRADEX-A3" or "SOLRADEX-B3")
                                                        {
                                                            if (recoverNetworkLineTableRowModel.FieldBusType == FieldbusType.TextFieldbus)
                                                            {
                                                                recoverNetworkLineTableRowModel.StationSubInfo = NetworkDataAPI.GetCommunicationEnumLanguageDesc(recoverModel, item.StationSubInfo);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            recoverNetworkLineTableRowModel.StationSubInfo = NetworkDataAPI.GetCommunicationEnumLanguageDesc(recoverModel, item.StationSubInfo);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // get the related CANopen NetworkInfo
                                    int canOpenPortID = 0;
                                    // The same parameter also sets the CANopen bit rate. This
                                    // lookup runs after the MODBUS part, even when no MODBUS port
                                    // was found.
                                    NetworkInfo canOpenNwInfo = null;
                                    if (productSeries is "SOLRADEX-A3" or "SOLRADEX-B3")
                                    {
                                        var extractNetworkInfo = NetworkDataAPI.GetNetworkInfoList(recoverModel, FieldbusType.FieldBus0);
                                        if (extractNetworkInfo.Any())
                                        {
                                            // On SOLRADEX-A3/B3 the first FieldBus0 pair supplies
                                            // both the port id and its info. When the list is
                                            // empty, canOpenNwInfo stays null and nothing below
                                            // changes.
                                            var (portID, networkInfo) = extractNetworkInfo.First();
                                            canOpenPortID = portID;
                                            canOpenNwInfo = networkInfo;
                                        }
                                    }
                                    else
                                    {
                                        // Other series take the port whose first info is
                                        // FieldBus0. SingleOrDefault throws when two ports
                                        // qualify. The second SingleOrDefault throws when that
                                        // port holds more than one info, and gives null when it
                                        // holds none.
                                        canOpenPortID = recoverModel.NetworkInfoCollectionDict.SingleOrDefault(x => x.Value.FirstOrDefault().FieldbusType == FieldbusType.FieldBus0).Key;
                                        if (recoverModel.NetworkInfoCollectionDict.ContainsKey(canOpenPortID))
                                        {
                                            canOpenNwInfo = recoverModel.NetworkInfoCollectionDict[canOpenPortID].SingleOrDefault();
                                        }
                                    }

                                    if (canOpenNwInfo is not null)
                                    {
                                        // used BufferValueText to get the exactly value
                                        canOpenNwInfo.StationSubInfo = NetworkDataAPI.GetA2B2_CANopen_BitRate(paraItem.BufferValueText);

                                        // sync PortList view
                                        var recoverPortListModel_CANopen = this.GetPortRowModel(recoverModel.DeviceId, canOpenPortID.ToString(), FieldbusType.FieldBus0);
                                        if (recoverPortListModel_CANopen != null)
                                        {
                                            recoverPortListModel_CANopen.StationSubInfo = canOpenNwInfo.StationSubInfo;
                                        }

                                        // sync Preview view
                                        if ((recoverNetworkLineTableRowModel == null) && (recoverNetworkLineTableViewModel != null))
                                        {
                                            // With no line-table row for the edited port but an
                                            // open line-table view, the preview entry for this
                                            // device's CANopen port is updated instead.
                                            recoverNetworkLineTableViewModel.DeviceInfos.FirstOrDefault(info => info.DeviceModel.DeviceId == recoverModel.DeviceId && info.PortID == canOpenPortID.ToString()).StationSubInfo = canOpenNwInfo.StationSubInfo;
                                        }

                                        // Only a SOLRADEX-A3/B3 row of FieldBus0 type takes the
                                        // CANopen rate directly. Rows of other series are left to
                                        // the preview update above.
                                        if ((recoverNetworkLineTableRowModel != null) && productSeries is "SOLRADEX-A3" or "SOLRADEX-B3" && recoverNetworkLineTableRowModel.FieldBusType == FieldbusType.FieldBus0)
                                        {
                                            recoverNetworkLineTableRowModel.StationSubInfo = canOpenNwInfo.StationSubInfo;
                                        }
                                    }

                                    break;
                                }

                                // MODBUS communication format
                                case NwRelatedParasAddress.SOLRADEX_MODBUS_Protocol:
                                {
                                    // This address is handled only for servo drives. Other product
                                    // classes leave the case with nothing changed.
                                    if (recoverModel.ProductClass != ProductClassCode.ServoDrive)
                                    {
                                        break;
                                    }

                                    // SOLRADEX-B2 keeps separate RTU and ASCII infos on one port. Each
                                    // info reads its format digit from a different position in the
                                    // buffer text.
                                    if (recoverModel.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(EnumData.ASDASeriesName.ASDB2))
                                    {
                                        // The connection state decides which views are refreshed
                                        // for each info: the port-list row alone when the device
                                        // is unconnected, or the line-based sync when it is
                                        // connected.
                                        var hasConnections = (recoverModel != null) && (recoverModel.ConnectionStatus.Connections.Count > 0);
                                        var communicationText = string.Empty;
                                        var modbusPortID_B2 = recoverModel.NetworkInfoCollectionDict.SingleOrDefault(x => x.Value.FirstOrDefault().FieldbusType == FieldbusType.TextFieldbus).Key;
                                        // The returned row and view model are discarded. The
                                        // recoverNetworkLineTableRowModel found at the start is
                                        // the row used below.
                                        this.CheckNetworkLineTableViewOpen(recoverModel, modbusPortID_B2.ToString(), out _);
                                        foreach (var item in recoverModel.NetworkInfoCollectionDict[modbusPortID_B2])
                                        {
                                            if (item.InterfaceType == InterfaceType.MODBUS_ASCII)
                                            {
                                                // The format digit comes from a fixed position at
                                                // the end of the buffer text. For example, with text
                                                // ending in "35", an ASCII info reads "5" and an RTU
                                                // info reads "3". The text needs at least two
                                                // characters, or Substring throws into the catch.
                                                communicationText = paraItem.BufferValueText.Substring(paraItem.BufferValueText.Length - 1, 1);
                                            }
                                            else
                                            {
                                                communicationText = paraItem.BufferValueText.Substring(paraItem.BufferValueText.Length - 2, 1);
                                            }

                                            // IsDefined is needed because Enum.TryParse also
                                            // accepts any integer text and returns values that
                                            // have no name. None is rejected as well, and an info
                                            // whose digit fails these tests is left unchanged.
                                            if (Enum.TryParse(communicationText, out EnumData.ASDACommunication communication)
                                                && Enum.IsDefined(typeof(EnumData.ASDACommunication), communication)
                                                && communication != EnumData.ASDACommunication.None)
                                            {
                                                // The enum name is split at UNDERSCORE, and its
                                                // parts 1 to 3 replace fields 1 to 3 (data length,
                                                // parity, stop bit). Field 0, the baud rate, is
                                                // kept, and the name must have at least four parts.
                                                var strArrCommunication = communication.ToString().Split(UNDERSCORE);
                                                var strArrBufferValue = item.StationSubInfo.Split(COMMA);
                                                strArrBufferValue[1] = strArrCommunication[1];
                                                strArrBufferValue[2] = strArrCommunication[2];
                                                strArrBufferValue[3] = strArrCommunication[3];
                                                item.StationSubInfo = NetworkDataAPI.CombineBaudrateFormate(strArrBufferValue);

                                                if (!hasConnections)
                                                {
                                                    var recoverPortListModel_CopyView = this.GetPortRowModel(recoverModel.DeviceId, modbusPortID_B2.ToString(), FieldbusType.TextFieldbus);
                                                    if ((recoverPortListModel_CopyView != null)
                                                        && (deviceMultiTableViewModel?.GeneralMultiTableVM?.NetworkDeviceListTableVM != null)
                                                        && (deviceMultiTableViewModel.GeneralMultiTableVM.NetworkDeviceListTableVM.CurrentSelectedMODBUSInterfaceTypeForShowNWParaSetting == EnumHelper.GetDescription(item.InterfaceType)))
                                                    {
                                                        recoverPortListModel_CopyView.StationSubInfo = NetworkDataAPI.GetCommunicationEnumLanguageDesc(recoverModel, item.StationSubInfo);
                                                    }
                                                }
                                                else
                                                {
                                                    NetworkLineInfo lineTableModel = null;
                                                    if (NetworkLines != null)
                                                    {
                                                        lineTableModel = NetworkLines.FirstOrDefault(s => s.DeviceIndexDictionary.TryGetValue(recoverModel.DeviceId, out int outIndex) && outIndex == modbusPortID_B2);
                                                    }

                                                    if ((lineTableModel != null)
                                                        && (lineTableModel.InterfaceType != null)
                                                        && (deviceMultiTableViewModel?.GeneralMultiTableVM?.NetworkDeviceListTableVM != null)
                                                        && (EnumHelper.GetDescription(lineTableModel.InterfaceType) != deviceMultiTableViewModel.GeneralMultiTableVM.NetworkDeviceListTableVM.CurrentSelectedMODBUSInterfaceTypeForShowNWParaSetting)
                                                        && (recoverNetworkLineTableRowModel == null))
                                                    {
                                                        // In the B2 mismatch case, the connector is removed
                                                        // only when the line of this connection is
                                                        // MODBUS_RTU. The port-list row is then compared
                                                        // with its own SelectedFiedlbusType rather than with
                                                        // the selected interface of the device list table.
                                                        if (NetworkLines.FirstOrDefault(line => line.NetworkLineID == recoverConnInfo.ID).InterfaceType == InterfaceType.MODBUS_RTU)
                                                        {
                                                            this.fileFormatRepositoy.ShowMessageInErrorListLayout(ErrorListItemType.Warning, UIFrameworkManager.LanguageManager.GetString("NWC_FCCARD_SYNC_MSG"), UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"), recoverModel.DeviceName);
                                                            DeleteSingleVerticalConnectorAndUpdateModel(recoverModel, recoverConnInfo);
                                                        }

                                                        var recoverPortListModel_CopyView = this.GetPortRowModel(recoverModel.DeviceId, modbusPortID_B2.ToString(), FieldbusType.TextFieldbus);
                                                        if ((recoverPortListModel_CopyView != null) && (recoverPortListModel_CopyView.SelectedFiedlbusType == EnumHelper.GetDescription(item.InterfaceType)))
                                                        {
                                                            recoverPortListModel_CopyView.StationSubInfo = NetworkDataAPI.GetCommunicationEnumLanguageDesc(recoverModel, item.StationSubInfo);
                                                        }

                                                        continue;
                                                    }

                                                    // sync the PortList view
                                                    var recoverPortListModel_ = this.GetPortRowModel(recoverModel.DeviceId, modbusPortID_B2.ToString(), FieldbusType.TextFieldbus);
                                                    if ((recoverPortListModel_ != null) && (lineTableModel != null))
                                                    {
                                                        if ((lineTableModel.InterfaceType != null) && (lineTableModel.InterfaceType == item.InterfaceType))
                                                        {
                                                            recoverPortListModel_.StationSubInfo = NetworkDataAPI.GetCommunicationEnumLanguageDesc(recoverModel, item.StationSubInfo);
                                                        }
                                                    }

                                                    // for NetworkLineTable only
                                                    if ((recoverNetworkLineTableRowModel != null) && (lineTableModel != null))
                                                    {
                                                        if ((lineTableModel.InterfaceType != null) && (lineTableModel.InterfaceType == item.InterfaceType))
                                                        {
                                                            if (productSeries is "SOLRADEX-A3" or "SOLRADEX-B3")
                                                            {
                                                                if (recoverNetworkLineTableRowModel.FieldBusType == FieldbusType.TextFieldbus)
                                                                {
                                                                    recoverNetworkLineTableRowModel.StationSubInfo = NetworkDataAPI.GetCommunicationEnumLanguageDesc(recoverModel, item.StationSubInfo);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                recoverNetworkLineTableRowModel.StationSubInfo = NetworkDataAPI.GetCommunicationEnumLanguageDesc(recoverModel, item.StationSubInfo);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else if (Enum.TryParse(paraItem.BufferValueText.Substring(paraItem.BufferValueText.Length - 1, 1), out EnumData.ASDACommunication asdaCommunication)
                                             && Enum.IsDefined(typeof(EnumData.ASDACommunication), asdaCommunication)
                                             && asdaCommunication != EnumData.ASDACommunication.None)
                                    {
                                        var loadDataModel = recoverPortInfoCollection.FirstOrDefault();
                                        var strArrCommunication = asdaCommunication.ToString().Split(UNDERSCORE);
                                        var strArrBufferValue = loadDataModel.StationSubInfo.Split(COMMA);
                                        strArrBufferValue[1] = strArrCommunication[1];
                                        strArrBufferValue[2] = strArrCommunication[2];
                                        strArrBufferValue[3] = strArrCommunication[3];
                                        loadDataModel.StationSubInfo = NetworkDataAPI.CombineBaudrateFormate(strArrBufferValue);

                                        // Port List UI
                                        if (recoverPortListModel != null)
                                        {
                                            // This overload receives the parsed enum instead of
                                            // the device, and the line-table row below is written
                                            // only when the line-table view shows an interface
                                            // type.
                                            recoverPortListModel.StationSubInfo = NetworkDataAPI.GetCommunicationEnumLanguageDesc(asdaCommunication, loadDataModel.StationSubInfo);
                                        }

                                        // for NetworkLineTable
                                        if ((recoverNetworkLineTableRowModel != null) && (recoverNetworkLineTableViewModel?.NwLineModel?.InterfaceType != null))
                                        {
                                            recoverNetworkLineTableRowModel.StationSubInfo = NetworkDataAPI.GetCommunicationEnumLanguageDesc(asdaCommunication, loadDataModel.StationSubInfo);
                                        }
                                    }

                                    break;
                                }

                                // partial IP Address
                                case NwRelatedParasAddress.VFD_IP_BIT0:
                                case NwRelatedParasAddress.VFD_IP_BIT1:
                                case NwRelatedParasAddress.VFD_IP_BIT2:
                                case NwRelatedParasAddress.VFD_IP_BIT3:
                                case NwRelatedParasAddress.CH2000_IP_BIT0:
                                case NwRelatedParasAddress.CH2000_IP_BIT1:
                                case NwRelatedParasAddress.CH2000_IP_BIT2:
                                case NwRelatedParasAddress.CH2000_IP_BIT3:
                                case NwRelatedParasAddress.SOLRADEX_IP_BIT0:
                                case NwRelatedParasAddress.SOLRADEX_IP_BIT1:
                                case NwRelatedParasAddress.SOLRADEX_IP_BIT2:
                                case NwRelatedParasAddress.SOLRADEX_IP_BIT3:
                                {
                                    // The device must have a mapped IDevice.
                                    // NetworkDataAPI.ReplaceSubIP builds the full address from the
                                    // device for this address part, and nothing changes when no
                                    // IDevice is mapped.
                                    if (NetworkModelMappedIDeviceDic.ContainsKey(recoverModel))
                                    {
                                        var partialIp = NetworkDataAPI.ReplaceSubIP(NetworkModelMappedIDeviceDic[recoverModel], paraAddress);

                                        // model sync
                                        foreach (var item in recoverPortInfoCollection)
                                        {
                                            item.IPAddress = partialIp;
                                            item.IsInvalidData = false;
                                        }

                                        // UI sync
                                        recoverShape.Content = partialIp.Split('.').LastOrDefault();
                                        UpdatePortShapeFontSize(recoverShape);
                                        if (recoverPortListModel != null)
                                        {
                                            recoverPortListModel.IPAddress = partialIp;
                                        }

                                        // for NetworkLineTable
                                        if (recoverNetworkLineTableRowModel != null)
                                        {
                                            recoverNetworkLineTableRowModel.NetworkInfo = partialIp;
                                        }

                                        // decimalValue is replaced so the data-exchange sync at
                                        // the end carries the whole address, not the single part
                                        // that was edited.
                                        decimalValue = partialIp;
                                        doFurtherSync = true;
                                    }

                                    break;
                                }

                                // 更改Modbus Type
                                case NwRelatedParasAddress.ASDA2_EC_CAN_ModbusType:
                                {
                                    // ASDA2 is matched on ProdSeries and ASDB2 on ProdSubseries. A
                                    // device that matches neither leaves the case unchanged.
                                    if (recoverModel.DeviceDescription.Product.ProdSeries == EnumHelper.GetDescription(EnumData.ASDASeriesName.ASDA2))
                                    {
                                        // The interface change rewrites the port infos and the
                                        // shape. The port-list row is updated when it exists.
                                        UpdateASDA2MODBUSInterface(recoverPortInfoCollection, decimalValue, recoverShape);

                                        //更改Port List UI
                                        if (recoverPortListModel != null)
                                        {
                                            // The port type is read back from the first info after
                                            // the interface change. When the collection is empty
                                            // it gets the description of a null interface.
                                            recoverPortListModel.PortType = EnumHelper.GetDescription(recoverPortInfoCollection.FirstOrDefault()?.InterfaceType);
                                        }

                                        //移除連線及UI & 撤線
                                        if (recoverConnInfo is not null)
                                        {
                                            // An existing connection is removed with a warning,
                                            // since its line was made for the previous interface.
                                            this.fileFormatRepositoy.ShowMessageInErrorListLayout(ErrorListItemType.Warning, UIFrameworkManager.LanguageManager.GetString("NWC_FCCARD_SYNC_MSG"), UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"), recoverModel.DeviceName);
                                            DeleteSingleVerticalConnectorAndUpdateModel(recoverModel, recoverConnInfo);
                                        }
                                    }
                                    else if (recoverModel.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(EnumData.ASDASeriesName.ASDB2))
                                    {
                                        // The port-list row is passed by ref, so the helper can
                                        // replace the row that the rest of this case uses.
                                        UpdateASDB2MODBUSInterface(recoverModel, recoverConnInfo, recoverPortInfoCollection, decimalValue, ref recoverPortListModel);
                                    }

                                    break;
                                }

                                // MODBUS BaudRate
                                case NwRelatedParasAddress.CIMR_SV_MODBUS_BitRate:
                                case NwRelatedParasAddress.MS300_3656_BaudRate:
                                case NwRelatedParasAddress.MS300_3691_3696_Ser_BaudRate:
                                case NwRelatedParasAddress.PIO_SER_INTF_BaudRate:
                                {
                                    // tmpStr keeps the text combined for the last info in the
                                    // collection. When the collection is empty it stays empty, and
                                    // both rows are given that empty input.
                                    string tmpStr = string.Empty;
                                    foreach (var item in recoverPortInfoCollection)
                                    {
                                        var strArrBaudrate = item.StationSubInfo.Split(COMMA);

                                        // 特殊處理COM-1, 不需要轉成千位數
                                        if (recoverModel.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(EnumData.VFDSeriesName.VFD_E))
                                        {
                                            strArrBaudrate[0] = NetworkDataAPI.GetVFDEL_MODBUS_BitRate(decimalValue);
                                        }
                                        else if (recoverModel.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(EnumData.VFDSeriesName.VFD_CP2000))
                                        {
                                            strArrBaudrate[0] = decimalValue;
                                        }
                                        else
                                        {
                                            // 先取出千為後再乘以千
                                            var cachedVal = Convert.ToDouble(decimalValue);
                                            strArrBaudrate[0] = (cachedVal * 1000).ToString();
                                        }

                                        tmpStr = NetworkDataAPI.CombineBaudrateFormate(strArrBaudrate);
                                        item.StationSubInfo = tmpStr;
                                    }

                                    if (recoverPortListModel != null)
                                    {
                                        // Both rows take the text of the last info processed. This
                                        // equals every info's text only when all the infos started
                                        // with the same fields 1 to 3.
                                        recoverPortListModel.StationSubInfo = NetworkDataAPI.GetCommunicationEnumLanguageDesc(recoverModel, tmpStr);
                                    }

                                    // for NetworkLineTable
                                    if (recoverNetworkLineTableRowModel != null)
                                    {
                                        recoverNetworkLineTableRowModel.StationSubInfo = NetworkDataAPI.GetCommunicationEnumLanguageDesc(recoverModel, tmpStr);
                                    }

                                    break;
                                }

                                // VFD-E/CP2000組字元(bit rate,parity(E=Even,N=None,O=Odd),data length,stop bit)
                                case NwRelatedParasAddress.VFDEL_CCM_Com1_MODBUS_Byte:
                                case NwRelatedParasAddress.VFDE_CcLinkIE_TSN_ModbusByte:
                                case NwRelatedParasAddress.VFDEL_CCM_Com1_CANopen_Byte:
                                case NwRelatedParasAddress.VFDEL_RS485_MODBUS_ByteFormat:
                                case NwRelatedParasAddress.VFDEL_RS485_Modbus_DataBit:
                                {
                                    string[] strArrBaudrate = null;
                                    // A null array means nothing parsed, and the port info and
                                    // rows are left unchanged. idx carries the parsed enum to
                                    // GetCommunicationEnumLanguageDesc and stays null for CP2000
                                    // and CC100.
                                    System.Enum idx = null;

                                    if (recoverModel.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(EnumData.VFDSeriesName.VFD_E)) // for VFD-E(Com1)
                                    {
                                        if (Enum.TryParse(decimalValue, out EnumData.VFDELCommunication communication) && Enum.IsDefined(typeof(EnumData.VFDELCommunication), communication))
                                        {
                                            strArrBaudrate = communication.ToString().Split(UNDERSCORE);
                                        }

                                        // A failed Enum.TryParse leaves its out value at the
                                        // enum's default, so idx is set even when strArrBaudrate
                                        // stays null.
                                        idx = communication;
                                    }
                                    else if (recoverModel.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(EnumData.VFDSeriesName.VFD_CP2000) || recoverModel.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(EnumData.VFDSeriesName.VFD_CC100)) // for VFD-CP(Com2) and VFD-CC100
                                    {
                                        // The text is cut at commas and parentheses, and its first
                                        // three pieces become fields 1 to 3. Field 0 is a "0"
                                        // placeholder that is never copied, because only fields 1
                                        // to 3 reach the port info.
                                        var strArr = decimalValue.Split(COMMA, LEFT_PARENTHESES, RIGHT_PARENTHESES);

                                        // set the corresponding station id
                                        strArrBaudrate = new string[] { "0", strArr[0], strArr[1], strArr[2] };
                                        // Only field 2 is translated. "E" is tested first, then
                                        // "N", then "O", and any other text stays as it is.
                                        if (strArrBaudrate[2].Contains("E"))
                                        {
                                            strArrBaudrate[2] = UIFrameworkManager.LanguageManager.GetString("NWC_MODBUS_EVEN");
                                        }
                                        else if (strArrBaudrate[2].Contains("N"))
                                        {
                                            strArrBaudrate[2] = UIFrameworkManager.LanguageManager.GetString("NWC_MODBUS_NONE");
                                        }
                                        else if (strArrBaudrate[2].Contains("O"))
                                        {
                                            strArrBaudrate[2] = UIFrameworkManager.LanguageManager.GetString("NWC_MODBUS_ODD");
                                        }
                                    }
                                    else
                                    {
                                        // The other subseries parse a VFDCom1Communication value.
                                        // The one value named in the condition is rejected like an
                                        // undefined one.
                                        if (Enum.TryParse(decimalValue, out EnumData.VFDCom1Communication communication) && Enum.IsDefined(typeof(EnumData.VFDCom1Communication), communication) && communication != EnumData.VFDCom1Communication.VFDE_9600vN81)
                                        {
                                            strArrBaudrate = communication.ToString().Split(UNDERSCORE);
                                        }

                                        idx = communication;
                                    }

                                    // 更改格式
                                    if (strArrBaudrate != null)
                                    {
                                        // Only the port's text-fieldbus info is rewritten. Without
                                        // one, neither row is touched.
                                        var ni = recoverPortInfoCollection.FirstOrDefault(x => x.FieldbusType == FieldbusType.TextFieldbus);
                                        if (ni is not null)
                                        {
                                            var strArrBufferValue = ni.StationSubInfo.Split(COMMA);

                                            // assign the value
                                            strArrBufferValue[1] = strArrBaudrate[1];
                                            strArrBufferValue[2] = strArrBaudrate[2];
                                            strArrBufferValue[3] = strArrBaudrate[3];
                                            ni.StationSubInfo = NetworkDataAPI.CombineBaudrateFormate(strArrBufferValue);
                                        }

                                        // Port List UI
                                        if ((recoverPortListModel != null) && (ni != null))
                                        {
                                            recoverPortListModel.StationSubInfo = NetworkDataAPI.GetCommunicationEnumLanguageDesc(idx, ni.StationSubInfo);
                                        }

                                        // for NetworkLineTable
                                        if ((recoverNetworkLineTableRowModel != null) && (ni != null))
                                        {
                                            recoverNetworkLineTableRowModel.StationSubInfo = NetworkDataAPI.GetCommunicationEnumLanguageDesc(idx, ni.StationSubInfo);
                                        }
                                    }

                                    break;
                                }

                                // CANopen working mode
                                case NwRelatedParasAddress.ASA_CANopen_WorkingMode:
                                {
                                    // Nothing happens unless the device's CANopen working mode can
                                    // be read.
                                    if (TryGetCANopenWorkingMode(recoverModel, out EnumData.DeviceData.ASCANopenMode workingMode))
                                    {
                                        foreach (var item in recoverPortInfoCollection)
                                        {
                                            // Each info's IsMaster follows whether the working
                                            // mode is DS301.
                                            item.IsMaster = NetworkDataAPI.CheckASCANopenWorkingModelIsDS301(workingMode);
                                            // An info that stops being master while the port is
                                            // connected loses its data exchange, and its master
                                            // port highlight is turned off. The data-exchange
                                            // toolbar is then rebuilt. This runs once for each
                                            // such info in the collection.
                                            if (!item.IsMaster && (recoverConnInfo != null))
                                            {
                                                var lineInfo = NetworkLines.FirstOrDefault(line => line.NetworkLineID == recoverConnInfo.ID);
                                                SyncDeleteDataExchangeEvent?.Invoke(recoverConnInfo, recoverModel, lineInfo, CANopenNetworkInfos);
                                                // MasterDevicePort holds the master device id as Key
                                                // and its port number as Value, and the highlight
                                                // call takes them in the reverse order.
                                                UpdateHighlightPort("CANopen", lineInfo.MasterDevicePort.Value.ToString(), lineInfo.MasterDevicePort.Key, false);
                                                CreateDataExchangeToolBarItem();
                                            }
                                        }

                                        if (recoverConnInfo != null)
                                        {
                                            var lineInfo = NetworkLines.FirstOrDefault(line => line.NetworkLineID == recoverConnInfo.ID);
                                            // For a connected port the tree node of its line is
                                            // rebuilt, whether or not the master role changed.
                                            CreateTreeNodeEvent?.Invoke(lineInfo);
                                        }

                                        SyncDeleteConnectionsWhenChangedCANopenWorkMode(recoverModel, recoverConnInfo);

                                        if (int.TryParse(identityArray[1], out int portId))
                                        {
                                            // The master station id is rechecked only when the
                                            // mapped port id is an integer.
                                            CheckAndUpdateMasterStationIdForCANopen(recoverModel, portId);
                                        }

                                        if (recoverPortListModel != null)
                                        {
                                            // The row shows a localized yes or no, and its station
                                            // id becomes read-only only when the mode is Disable.
                                            recoverPortListModel.IsMaster = NetworkDataAPI.CheckASCANopenWorkingModelIsDS301(workingMode) ? UIFrameworkManager.LanguageManager.GetString("BOP_YES") : UIFrameworkManager.LanguageManager.GetString("BOP_NO");
                                            recoverPortListModel.IsStationIdReadOnly = workingMode == EnumData.DeviceData.ASCANopenMode.Disable;
                                        }

                                        // The CANopen tab state is recalculated and the mode
                                        // change is raised only when the CAN multi-table has a
                                        // master or slave property view.
                                        if ((deviceMultiTableViewModel.CANMultiTableVM?.MasterPropertyVM != null) || (deviceMultiTableViewModel.CANMultiTableVM?.SlavePropertyVM != null))
                                        {
                                            recoverModel.FieldbusConfigInfoModel.CANopenConfigInfos.IsCANopenTabEnable = GetIsCANopenTabEnable(recoverModel);
                                            deviceMultiTableViewModel.CANMultiTableVM.RaiseCANopenModeChanged(workingMode == EnumData.DeviceData.ASCANopenMode.Disable);
                                        }
                                    }

                                    break;
                                }
                            }
                        }

                        // Devices that support FieldBus4 have that row set refreshed after every
                        // address except the working mode, whether or not anything else changed.
                        if ((paraAddress != NwRelatedParasAddress.ASA_CANopen_WorkingMode) && NetworkDataAPI.GetSupportedFieldbus(recoverModel).Contains(FieldbusType.FieldBus4)) // update only when present
                        {
                            UpdateNetworkDeviceTableRowDatas(recoverModel, FieldbusType.FieldBus4, true);
                        }

                        // 需求：每當Port List UI更改port設定值時要讀取相對應數值
                        if (doFurtherSync)
                        {
                            // The edited port acts as the slave side. Its device id and port
                            // number identify it in each line's DeviceIndexDictionary.
                            var slaveDevID = identityArray[0];
                            var curPortID = Convert.ToInt32(identityArray[1]);
                            // These are the lines with a non-blank master that list this device on
                            // this port. Where is deferred, so the filter runs again every time
                            // slaveLines is enumerated.
                            var slaveLines = NetworkLines.Where(item => !string.IsNullOrWhiteSpace(item.MasterDevicePort.Key) && item.DeviceIndexDictionary.Any(pair => pair.Key == slaveDevID && pair.Value == curPortID));
                            foreach (var lineInfo in slaveLines)
                            {
                                var slavePair = new KeyValuePair<string, int>(slaveDevID, curPortID);
                                // Every entry of the line, including this device's own pair, is
                                // sent as master with this port as slave.
                                foreach (var item in lineInfo.DeviceIndexDictionary)
                                {
                                    var masterPair = new KeyValuePair<string, int>(item.Key, item.Value);
                                    this.SyncNwInfoToDataExchangeTableEvent?.Invoke(masterPair, slavePair, decimalValue);
                                }
                            }

                            // update corresponding CANopen table as well as its value
                            if (paraAddress == NwRelatedParasAddress.ASDA2_EC_CAN_NodelID)
                            {
                                // For an ASDA2 node id, the CANopen port's lines are updated as
                                // well. The port comes from the FieldBus0 info list.
                                var tmpCANPortId = NetworkDataAPI.GetNetworkInfoList(recoverModel, FieldbusType.FieldBus0).FirstOrDefault().Item1;
                                if (recoverModel.NetworkInfoCollectionDict.ContainsKey(tmpCANPortId))
                                {
                                    // The filter of slaveLines captures curPortID. Because the
                                    // query is deferred, setting curPortID to the CANopen port
                                    // here makes the loop below select lines that hold the CANopen
                                    // port, not the edited one.
                                    curPortID = tmpCANPortId;

                                    var sericesLinesRequireChange = slaveLines != null ? slaveLines.Where(item => item.FieldbusType == FieldbusType.FieldBus0) : null;
                                    foreach (var lineInfo in sericesLinesRequireChange)
                                    {
                                        // In this pass the line's master is passed first and this
                                        // device's CANopen port second, the reverse of the loop
                                        // above.
                                        var slavePair = new KeyValuePair<string, int>(lineInfo.MasterDevicePort.Key, lineInfo.MasterDevicePort.Value);
                                        var masterPair = new KeyValuePair<string, int>(slaveDevID, curPortID);
                                        this.SyncNwInfoToDataExchangeTableEvent?.Invoke(slavePair, masterPair, decimalValue);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                //Log message for ErrorList.
                NWMessageLog.WriteToFileLog(UIFrameworkManager.LanguageManager.GetString("NWC_SYNCPARA_CHANGE_ERROR"), ex);
            }
        }

        #endregion
        #endregion
    }
}
