/*
 * Copies a device's network parameter values into the network info records of each of its ports
 * and into the port shapes of the topology diagram. For each port key in the node's
 * NetworkInfoCollectionDict, a helper returns the parameter set that the port depends on. The
 * station value is normalised, and a switch on that parameter's address then decides which records
 * (Modbus, CANopen or IP) get a station number, a comma-joined sub-info string of baud rate, data
 * bits, parity and stop bits, or an IP text. The multi-table view model for the device receives
 * the CANopen node id and bit rate, and the port shape labels are refreshed after the switch. Once
 * every port is handled, the device table rows are refreshed; any exception stops the remaining
 * ports and is only logged.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Effects;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Base;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.ProjectFile.Latest;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;
using PelreLin.DIAStudio.UIFramework;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using DevExpress.Mvvm;
using DevExpress.Xpf.Diagram;
using PelreLin.DIAStudio.Product;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.ProjectFile;
using PelreLin.DranoVel.Communication;
using System.Net;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    public partial class NetworkTopologyViewModel
    {
        /// <summary>
        /// targetDevice supplies the parameter values and the port enable flags, and devModel is
        /// the diagram node whose records are rewritten. targetDev comes from
        /// NetworkModelMappedIDeviceDic and is used only in the IP-station check and in the PLC
        /// second-IP case. The whole body runs inside one try block, so a failure on one port
        /// leaves earlier ports updated and skips the rest.
        /// </summary>
        private void DoUpdateDeviceNWInfoOnNetwork(IDevice targetDevice, NetworkNodeInfo devModel)
        {
            try
            {
                // Null-propagated, so a node without a description gives a null series; the later
                // series comparisons then simply fail instead of throwing.
                var devModelSeries = devModel?.DeviceDescription?.Product?.ProdSeries;
                var targetDev = NetworkModelMappedIDeviceDic[devModel];

                // Each key is a port id. Its ToString form is the port text used in shape Uids and
                // connection lookups, and the key itself is compared against PortId when checking
                // whether the port is enabled.
                foreach (var devicePortPair in devModel.NetworkInfoCollectionDict)
                {
                    DeviceParameterInfo updateParaInstance = null;
                    string currentPort = devicePortPair.Key.ToString();
                    // When no parameter set is returned, the port is skipped completely, including
                    // the CANopen working-mode step at the end.
                    updateParaInstance =
                        NetworkParameterItemHelper.GetNWNeedParameter(targetDevice, currentPort, devModel);
                    if (updateParaInstance != null)
                    {
                        // The port shape is found by the "DeviceId/Port" text in its Uid. The
                        // first match drives the single-shape label update, and the full set is
                        // used for SOLRADEX-A3/B3 devices, whose port can show more than one shape.
                        DiagramContainer device =
                            Items.OfType<DiagramContainer>().FirstOrDefault(container => container.Uid == devModel.DeviceId);
                        // The first item whose Uid contains "DeviceId/Port" is cast with as, so if
                        // that first match is not a DiagramShape the result is null even when a
                        // later item would match.
                        DiagramShape diagramShape = device?.Items.FirstOrDefault(item => 
                            item.Uid.Contains($"{devModel.DeviceId}{SLASH}{currentPort}")) as DiagramShape;
                        // A deferred query that is evaluated again at each Count and foreach, so
                        // it reflects the container's items at those points rather than at this
                        // line.
                        IEnumerable<DiagramShape> diagramShapes = device?.Items.OfType<DiagramShape>()
                            .Where(item => item.Uid.Contains($"{devModel.DeviceId}{SLASH}{currentPort}"));

                        // Stays empty in the four-part IP branch until a switch case assigns it.
                        // In the single-value branches it holds the label text used for records
                        // and shapes.
                        string newStationInfo = String.Empty;

                        var networkInfoCollection = devicePortPair.Value;
                        // Both flags only block the single-shape update after the switch. The
                        // multi-shape SOLRADEX-A3/B3 path ignores them.
                        bool isContainErrorIP = false;
                        bool isCANopenSwitchToDefaultSetting = false;

                        // A port is treated as IP-style when all four octet parameters exist.
                        if (updateParaInstance.StationIP != null
                            && updateParaInstance.StationIP2 != null
                            && updateParaInstance.StationIP3 != null
                            && updateParaInstance.StationIP4 != null)
                        {
                            // Set whenever all four parts exist, not only when one of them is in
                            // error. This keeps the generic single-shape update off for these
                            // ports, whose label is written inside the switch instead.
                            isContainErrorIP = true;

                            if (updateParaInstance.StationIP.IsBufferValueTextFormatErrorOrOutOfRange ||
                                updateParaInstance.StationIP2.IsBufferValueTextFormatErrorOrOutOfRange ||
                                updateParaInstance.StationIP3.IsBufferValueTextFormatErrorOrOutOfRange ||
                                updateParaInstance.StationIP4.IsBufferValueTextFormatErrorOrOutOfRange)
                            {
                                // ToList makes a copy so ForEach can be used. Every record of the
                                // port is flagged invalid, and the IP text is still built and
                                // written in the EIP case.
                                networkInfoCollection.ToList().ForEach(x => x.IsInvalidData = true);
                            }
                        }
                        else if (updateParaInstance.StationIP != null
                             && updateParaInstance.StationIP.IsBufferValueTextFormatErrorOrOutOfRange)
                        {
                            // With a single station parameter in error, the raw text is kept as
                            // the label so the bad value stays visible, and all records are
                            // flagged invalid.
                            newStationInfo = updateParaInstance.StationIP.BufferValueText;
                            networkInfoCollection.ToList().ForEach(x => x.IsInvalidData = true);
                        }
                        else
                        {
                            // Hex text is turned into decimal: "0x1F" has 'x' at index 1, and
                            // Convert.ToInt32 with base 16 accepts the 0x prefix, giving "31".
                            // Plain "12" is kept as is. Only a lowercase x is detected here. This
                            // branch also runs when StationIP is set but some of the other octets
                            // are missing.
                            newStationInfo = updateParaInstance.StationIP.BufferValueText.IndexOf('x') > 0
                                ? Convert.ToInt32(updateParaInstance.StationIP.BufferValueText, 16).ToString()
                                : updateParaInstance.StationIP.BufferValueText;
                        }

                        // The numeric address is turned into a string, and Enum.TryParse also
                        // accepts numbers that are not named members. Such values reach the
                        // default case unless the PLC second-IP guard matches. The switch runs
                        // only when the helper confirms that the address is a station or IP
                        // parameter for this device.
                        if (Enum.TryParse(updateParaInstance.StationIP.Address.ToString(), out
                                NwRelatedParasAddress paraAddress) &&
                            NetworkParameterItemHelper.CheckNwAddressIsIPStation(paraAddress, targetDev,
                                updateParaInstance.StationIP))
                        {
                            // Stays null when no multi-table view is registered for the device, or
                            // when that view's DataContext is a different type. Later uses check
                            // for null before touching it.
                            DeviceMultiTableViewModel deviceMultiTableViewModel = null;
                            if (NetworkTableViewModel.DeviceMultiTableViewDict.Count > 0 &&
                                NetworkTableViewModel.DeviceMultiTableViewDict.ContainsKey(devModel.DeviceId))
                            {
                                deviceMultiTableViewModel = NetworkTableViewModel.DeviceMultiTableViewDict[devModel.DeviceId].DataContext as
                                    DeviceMultiTableViewModel;
                            }

                            // The order of the case labels matters for the pattern case with a
                            // when guard: it is tried only after the constant labels above it have
                            // failed to match.
                            switch (paraAddress)
                            {
                                case NwRelatedParasAddress.SerialStationID:
                                case NwRelatedParasAddress.Actual_StationId:
                                case NwRelatedParasAddress.PLC_MODBUSStationNumber:
                                case NwRelatedParasAddress.RDOStationId:
                                    // Serial, Modbus and RDO station parameters all update only
                                    // the first Modbus record of the port.
                                    var networkInfo = networkInfoCollection.FirstOrDefault(x => x.FieldbusType == FieldbusType.Modbus);

                                    if (networkInfo != null)
                                    {
                                        networkInfo.StationInfo = newStationInfo;

                                        // A fresh four-slot array is used when no sub-info is
                                        // stored yet. Otherwise the stored comma-joined text is
                                        // split, and it must give at least four parts, or the
                                        // index writes below throw and the catch ends the update.
                                        string[] subInfo = new string[4];
                                        if (string.IsNullOrEmpty(networkInfo.StationSubInfo) == false)
                                        {
                                            subInfo = networkInfo.StationSubInfo.Split(COMMA);
                                        }

                                        // Slots 0 to 3 are baud rate, data bits, parity and stop
                                        // bits, copied as display texts straight from the
                                        // parameters.
                                        subInfo[0] = updateParaInstance.BaudRate.BufferValueText;
                                        subInfo[1] = updateParaInstance.DataBit.BufferValueText;
                                        subInfo[2] = updateParaInstance.ParityBit.BufferValueText;
                                        subInfo[3] = updateParaInstance.StopBit.BufferValueText;

                                        // Rejoins the four slots into the stored sub-info format,
                                        // so the next update can split it again at COMMA.
                                        networkInfo.StationSubInfo = NetworkDataAPI.CombineBaudrateFormate(subInfo);
                                    }
                                    break;

                                case NwRelatedParasAddress.MODBUSStationNumber_SOLRADEX_A3:
                                    // Same slot layout as the serial case. StationSubInfo is split
                                    // here without an empty check, so a record with no stored
                                    // sub-info throws and stops the update.
                                    var networkInfo_SOLRADEX_A3 = networkInfoCollection.FirstOrDefault(x => x.FieldbusType == FieldbusType.Modbus);
                                    if (networkInfo_SOLRADEX_A3 != null)
                                    {
                                        networkInfo_SOLRADEX_A3.StationInfo = newStationInfo;
                                        string[] subInfo = networkInfo_SOLRADEX_A3.StationSubInfo.Split(COMMA);
                                        subInfo[0] = updateParaInstance.BaudRate.BufferValueText;
                                        subInfo[1] = updateParaInstance.DataBit.BufferValueText;
                                        subInfo[2] = updateParaInstance.ParityBit.BufferValueText;
                                        subInfo[3] = updateParaInstance.StopBit.BufferValueText;
                                        networkInfo_SOLRADEX_A3.StationSubInfo = NetworkDataAPI.CombineBaudrateFormate(subInfo);
                                    }
                                    break;
                                case NwRelatedParasAddress.CANopenStationNumber:
                                    // First every record of the port gets the station number. The
                                    // Modbus records are then rewritten below with their own
                                    // sub-info, and the CANopen record gets its bit rate.
                                    foreach (var networkInfo1 in networkInfoCollection)
                                    {
                                        networkInfo1.StationInfo = newStationInfo;
                                    }

                                    int devicePortKey;
                                    // SOLRADEX-A3/B3 look up the CANopen port through the API, because
                                    // their port entries are not found by the first item's
                                    // fieldbus type.
                                    if (devModelSeries == "SOLRADEX-A3" || devModelSeries == "SOLRADEX-B3")
                                    {
                                        devicePortKey = NetworkDataAPI.GetNetworkInfoList(devModel, FieldbusType.CANopen).FirstOrDefault().Item1;
                                    }
                                    else
                                    {
                                        // The first port whose first record is CANopen is chosen.
                                        // If none matches, FirstOrDefault yields the default key,
                                        // and the ContainsKey check below decides whether the
                                        // multi-tab node id is updated.
                                        devicePortKey = devModel.NetworkInfoCollectionDict
                                            .FirstOrDefault(x => x.Value.FirstOrDefault().FieldbusType == FieldbusType.CANopen).Key;
                                    }

                                    if (devModel.NetworkInfoCollectionDict.ContainsKey(devicePortKey))
                                    {
                                        // Pushes the new node id into the CANopen multi-table tab
                                        // of this device.
                                        UpdateCANopenMultiTabNodeId(devModel.DeviceId, newStationInfo);
                                    }

                                    // Starts empty, so the Modbus sub-info loop below does nothing
                                    // when no device is selected in the designer.
                                    IEnumerable<NetworkInfo> updateNetworkInfo = new List<NetworkInfo>();
                                    // The Modbus group chosen depends on the designer's selected
                                    // device model, not on devModel, and on the first Modbus
                                    // network line that lists that device.
                                    if (curSelectedDeviceModel != null)
                                    {
                                        var connectLine = NetworkLines.FirstOrDefault(s =>
                                             s.FieldbusType == FieldbusType.Modbus &&
                                             curSelectedDeviceModel.DeviceId != null &&
                                             s.DeviceIndexDictionary.ContainsKey(curSelectedDeviceModel.DeviceId));

                                        //20231027 Model ASDA_A3-A/B Modbus - TCP's dependency on parameter ports is translated into one-to-many should not use Port1/2 to update Modbus group, because Modbus 1/2/3 can have Modbus - RTU function at the same time
                                        if (devModelSeries == EnumHelper.GetDescription(ASDASeriesName.SOLRADEX_A3) && connectLine != null && connectLine.InterfaceType != null)
                                        {
                                            // For SOLRADEX-A3 with a connected line that has an
                                            // interface type, only records of that interface type
                                            // are updated, instead of every Modbus record.
                                            updateNetworkInfo = networkInfoCollection.Where(x => x.InterfaceType == connectLine.InterfaceType);
                                        }
                                        else
                                        {
                                            updateNetworkInfo = networkInfoCollection.Where(x => x.FieldbusType == FieldbusType.Modbus);
                                        }
                                    }

                                    foreach (var networkInfo1 in updateNetworkInfo)
                                    {
                                        networkInfo1.StationInfo = newStationInfo;

                                        // Requires stored sub-info on each record: a null
                                        // StationSubInfo throws here.
                                        string[] subInfo = networkInfo1.StationSubInfo.Split(COMMA);
                                        // On SOLRADEX-A3 the baud rate mapping depends on each
                                        // record's interface type, while every other series uses
                                        // the A2/B2 Modbus mapping.
                                        if (devModelSeries == EnumHelper.GetDescription(ASDASeriesName.SOLRADEX_A3) && networkInfo1 != null)
                                        {
                                            if (networkInfo1.InterfaceType == InterfaceType.Modbus)
                                            {
                                                subInfo[0] = NetworkDataAPI.GetB2_MODBUS_RS485_BitRate(updateParaInstance.BaudRate.BufferValueText);//對齊Modbus RTU選項 B2:MODBUS RS-485 
                                            }
                                            else
                                            {
                                                subInfo[0] = NetworkDataAPI.GetA2B2_MODBUS_BitRate(updateParaInstance.BaudRate.BufferValueText);//Model ASDA_A3-A/B CANOpen on transfer mode for SDO Modbus RTU mode for PDO
                                            }
                                        }
                                        else
                                        {
                                            subInfo[0] = NetworkDataAPI.GetA2B2_MODBUS_BitRate(updateParaInstance.BaudRate.BufferValueText);
                                        }
                                        //00：2_Wire, N, 8, 2
                                        //01：2_Wire, O, 8, 1
                                        //10：2_Wire, E, 8, 1
                                        //11：2_Wire, N, 8, 1

                                        //00：4_Wire, N, 8, 2
                                        //01：4_Wire, O, 8, 1
                                        //10：4_Wire, E, 8, 1
                                        //11：4_Wire, N, 8, 1
                                        string transferMode = string.Empty;
                                        // SOLRADEX-A3 reads the second-to-last character of the
                                        // protocol text and other series read the last one. For a
                                        // text "0x12", A3 takes "1" and the others take "2". An
                                        // empty protocol text makes Substring throw.
                                        if (devModelSeries == EnumHelper.GetDescription(ASDASeriesName.SOLRADEX_A3))
                                        {
                                            transferMode = updateParaInstance.Protocol.BufferValueText.Substring(updateParaInstance.Protocol.BufferValueText.Length - 2, 1);
                                        }
                                        else
                                        {
                                            transferMode = updateParaInstance.Protocol.BufferValueText.Substring(updateParaInstance.Protocol.BufferValueText.Length - 1, 1);
                                        }

                                        // The single character parses as a numeric enum value.
                                        // IsDefined drops numbers with no named member, and -1 is
                                        // excluded as well, so the data, parity and stop slots
                                        // keep their old values in those cases.
                                        if (Enum.TryParse(transferMode, out ASDACommunication transferMode_) &&
                                            Enum.IsDefined(typeof(ASDACommunication), transferMode_) &&
                                            (int)transferMode_ != -1)
                                        {
                                            // The member name is split at UNDERSCORE. Parts 1 to 3
                                            // fill the data bits, parity and stop bits slots, so
                                            // every member used here needs at least four
                                            // underscore-separated parts.
                                            string[] transferModeArray = transferMode_.ToString().Split(UNDERSCORE);
                                            subInfo[1] = transferModeArray[1];//DataBits
                                            subInfo[2] = transferModeArray[2];//ParityBit
                                            subInfo[3] = transferModeArray[3];//StopBits
                                        }

                                        // The baud slot is always rewritten, while the other three
                                        // slots change only when the protocol character mapped to
                                        // a member.
                                        networkInfo1.StationSubInfo = NetworkDataAPI.CombineBaudrateFormate(subInfo);
                                    }

                                    // The first CANopen record of the port gets the station number
                                    // and the baud rate converted by the CANopen bit-rate mapping.
                                    var ASDA_A3Info = networkInfoCollection.FirstOrDefault(x => x.FieldbusType == FieldbusType.CANopen);

                                    if (ASDA_A3Info != null)
                                    {
                                        ASDA_A3Info.StationInfo = newStationInfo;
                                        ASDA_A3Info.StationSubInfo =
                                            NetworkDataAPI.GetA2B2_CANopen_BitRate(updateParaInstance.BaudRate.BufferValueText);
                                    }

                                    // A Modbus interface parameter can switch the port's interface
                                    // type. This applies only when the port already has a Modbus
                                    // record.
                                    if (updateParaInstance.MODBUSInterface != null)
                                    {
                                        if (networkInfoCollection.Any(x => x.FieldbusType == FieldbusType.Modbus))
                                        {
                                            // Lowercasing first means "0X" prefixes are caught
                                            // here too. For example "0x2" becomes "2", and decimal
                                            // text passes through unchanged.
                                            string passToNetworkCapacitorInterface = updateParaInstance.MODBUSInterface.BufferValueText.ToLower().IndexOf('x') > 0 ? Convert.ToInt32(updateParaInstance.MODBUSInterface.BufferValueText, 16).ToString() : updateParaInstance.MODBUSInterface.BufferValueText;

                                            // The connection attached to this port, matched by
                                            // comparing port ids as strings; null when nothing is
                                            // connected.
                                            var connInfo = devModel.ConnectionStatus.Connections.FirstOrDefault((IConnectionInfo info) => info.PortID.ToString() == currentPort);
                                            // SOLRADEX-A2 is compared against ProdSeries, while
                                            // the SOLRADEX-B2 check below uses ProdSubseries.
                                            if (devModel.DeviceDescription.Product.ProdSeries == EnumHelper.GetDescription(ASDASeriesName.SOLRADEX_A2))
                                            {
                                                InterfaceType? interfaceType = NetworkDataAPI.GetASDA2MODBUSInterface(passToNetworkCapacitorInterface);

                                                // Nothing changes unless the interface mapped from
                                                // the parameter differs from the interface of the
                                                // port's first record.
                                                if (interfaceType != networkInfoCollection.FirstOrDefault().InterfaceType)
                                                {
                                                    // Rewrites the records and the shape for the new
                                                    // interface. If a connector was attached, a warning
                                                    // goes to the error list and that connector is
                                                    // removed.
                                                    UpdateASDA2MODBUSInterface(networkInfoCollection, passToNetworkCapacitorInterface, diagramShape);
                                                    if (connInfo != null)
                                                    {
                                                        fileFormatRepositoy.ShowMessageInErrorListLayout(ErrorListItemType.Warning, UIFrameworkManager.LanguageManager.GetString("NWC_FCCARD_SYNC_MSG"), UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"), devModel.DeviceName);
                                                        DeleteSingleVerticalConnectorAndUpdateModel(devModel, connInfo);
                                                    }

                                                    if (deviceMultiTableViewModel != null)
                                                    {
                                                        var portRowModel = GetPortRowModel(devModel.DeviceId, currentPort);
                                                        // Keeps the port row in the multi-table view in line
                                                        // with the first record's new interface type.
                                                        portRowModel.PortType = networkInfoCollection.FirstOrDefault()?.InterfaceType.ToString();
                                                    }
                                                }
                                            }
                                            else if (devModel.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(ASDASeriesName.SOLRADEX_B2) && deviceMultiTableViewModel != null)
                                            {
                                                var portRowModel = GetPortRowModel(devModel.DeviceId, currentPort);
                                                // The row model is passed by ref, so the helper can
                                                // replace the row the caller holds.
                                                UpdateASDB2MODBUSInterface(devModel, connInfo, networkInfoCollection, passToNetworkCapacitorInterface, ref portRowModel);
                                            }
                                        }
                                    }

                                    break;
                                case NwRelatedParasAddress.MechatrolinkStationNumber:
                                case NwRelatedParasAddress.C2000_MechatrolinkStationNumber:
                                case NwRelatedParasAddress.MechatrolinkStationNumber_UI:
                                    // All three Mechatrolink station addresses update the first
                                    // Modbus record of the port. How the sub-info is built depends
                                    // on the product subseries.
                                    var networkInfoM = networkInfoCollection.FirstOrDefault(x => x.FieldbusType == FieldbusType.Modbus);
                                    if (networkInfoM != null)
                                    {
                                        networkInfoM.StationInfo = newStationInfo;
                                        // As in the serial case, a fresh array is used when
                                        // nothing is stored, and stored text must split into at
                                        // least four parts.
                                        string[] subInfo = new string[4];
                                        if (string.IsNullOrEmpty(networkInfoM.StationSubInfo) == false)
                                        {
                                            subInfo = networkInfoM.StationSubInfo.Split(COMMA);
                                        }

                                        string strBaudRate;
                                        string[] arrComma;
                                        if (devModel.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(VFDSeriesName.VFD_E))
                                        {
                                            if (updateParaInstance.BaudRate != null)
                                            {
                                                // VFD_E maps the baud text through its own helper.
                                                // Slot 0 is left unchanged when there is no baud
                                                // rate parameter.
                                                strBaudRate = NetworkDataAPI.GetVFDEL_MODBUS_BitRate(updateParaInstance.BaudRate.BufferValueText);
                                                subInfo[0] = strBaudRate;
                                            }

                                            // The protocol text is parsed by member name or
                                            // number, and only defined members are accepted. Parts
                                            // 1 to 3 of the member name then fill the data, parity
                                            // and stop slots.
                                            if (updateParaInstance.Protocol != null
                                                && Enum.TryParse(updateParaInstance.Protocol.BufferValueText,
                                                    out VFDELCommunication result)
                                                && Enum.IsDefined(typeof(VFDELCommunication), result))
                                            {
                                                arrComma = result.ToString().Split(UNDERSCORE);
                                                subInfo[1] = arrComma[1];
                                                subInfo[2] = arrComma[2];
                                                subInfo[3] = arrComma[3];
                                            }
                                        }
                                        else if (devModel.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(VFDSeriesName.VFD_EL)
                                            || devModel.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(VFDSeriesName.VFD_EL_S))
                                        {
                                            if (updateParaInstance.BaudRate != null)
                                            {
                                                // VFD_EL keeps the baud text as it is. VFD_EL_S
                                                // scales it by 1000, so "9.6" becomes "9600", parsed
                                                // with the current culture.
                                                if (devModel.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(VFDSeriesName.VFD_EL))
                                                {
                                                    subInfo[0] = updateParaInstance.BaudRate.BufferValueText;
                                                }
                                                else
                                                {
                                                    double dStrBaudRate = Convert.ToDouble(updateParaInstance.BaudRate.BufferValueText);
                                                    subInfo[0] = (dStrBaudRate * 1000).ToString();
                                                }
                                            }

                                            if (updateParaInstance.Protocol != null)
                                            {
                                                // The protocol text is split at commas and
                                                // parentheses. Text such as "8,N,2" yields parts 8,
                                                // N and 2, which become data bits, parity and stop
                                                // bits after a leading "0" placeholder for the baud
                                                // slot. The text needs at least three parts.
                                                var protocol = updateParaInstance.Protocol.BufferValueText
                                                    .Split(COMMA, LEFT_PARENTHESES, RIGHT_PARENTHESES);
                                                var transferArray = new[] { "0", protocol[0], protocol[1], protocol[2] };

                                                // The parity part is replaced by its localized name.
                                                // E is tested first, then N, then O, and any other
                                                // text is kept unchanged.
                                                if (transferArray[2].Contains("E"))
                                                {
                                                    transferArray[2] = UIFrameworkManager.LanguageManager.GetString("NWC_MODBUS_EVEN");
                                                }
                                                else if (transferArray[2].Contains("N"))
                                                {
                                                    transferArray[2] = UIFrameworkManager.LanguageManager.GetString("NWC_MODBUS_NONE");
                                                }
                                                else if (transferArray[2].Contains("O"))
                                                {
                                                    transferArray[2] = UIFrameworkManager.LanguageManager.GetString("NWC_MODBUS_ODD");
                                                }

                                                subInfo[1] = transferArray[1];
                                                subInfo[2] = transferArray[2];
                                                subInfo[3] = transferArray[3];
                                            }
                                        }
                                        else
                                        {
                                            if (updateParaInstance.BaudRate != null)
                                            {
                                                // Baud text is scaled by 1000 here as well, parsed
                                                // with the current culture.
                                                double dStrBaudRate = Convert.ToDouble(updateParaInstance.BaudRate.BufferValueText);
                                                subInfo[0] = (dStrBaudRate * 1000).ToString();
                                            }

                                            // No IsDefined check is made here. An undefined number
                                            // such as "99" parses, its ToString is "99", it splits
                                            // into one part, and all three slots become "N/A".
                                            if (updateParaInstance.Protocol != null
                                                && Enum.TryParse(updateParaInstance.Protocol.BufferValueText,
                                                    out VFDCom1Communication result))
                                            {
                                                arrComma = result.ToString().Split(UNDERSCORE);
                                                if (arrComma.Length >= 4)
                                                {
                                                    subInfo[1] = arrComma[1];
                                                    subInfo[2] = arrComma[2];
                                                    subInfo[3] = arrComma[3];
                                                }
                                                else
                                                {
                                                    subInfo[1] = "N/A";
                                                    subInfo[2] = "N/A";
                                                    subInfo[3] = "N/A";
                                                }
                                            }
                                        }

                                        // All Mechatrolink variants rejoin their slots into the
                                        // stored sub-info format.
                                        networkInfoM.StationSubInfo = NetworkDataAPI.CombineBaudrateFormate(subInfo);
                                    }

                                    break;

                                case NwRelatedParasAddress.ModbusIP1Address_ASEMotion:
                                case NwRelatedParasAddress.ModbusIP2Address_ASEMotion:
                                // Covers any address equal to the PLC's second IP address
                                // parameter when the mapped device is a PLC, because the constant
                                // labels above did not match.
                                case NwRelatedParasAddress _ when targetDev is PLCDeviceBase && updateParaInstance.StationIP.Address == (targetDev as PLCDeviceBase).IP2_ipAddress:
                                    {
                                        // The IP is written only when the station parameter is
                                        // valid. An invalid value leaves the previous IPAddress on
                                        // every record.
                                        if (updateParaInstance.StationIP.IsBufferValueTextFormatErrorOrOutOfRange == false)
                                        {
                                            foreach (var networkInfo1 in networkInfoCollection)
                                            {
                                                networkInfo1.IPAddress = newStationInfo;
                                            }
                                        }
                                        break;
                                    }

                                case NwRelatedParasAddress.EIP_DeviceIP_VFD:
                                case NwRelatedParasAddress.EIP_DeviceIP2_VFD:
                                case NwRelatedParasAddress.EIP_LocalIP_VFD:
                                    // The four octet texts are joined into one IP string and
                                    // written to every record of the port, even when an octet is
                                    // in error.
                                    string ipValue = NetworkDataAPI.CombineIPFormate(new[] { updateParaInstance.StationIP.BufferValueText, updateParaInstance.StationIP2.BufferValueText,
                                        updateParaInstance.StationIP3.BufferValueText, updateParaInstance.StationIP4.BufferValueText });
                                    foreach (var networkInfo1 in networkInfoCollection)
                                    {
                                        networkInfo1.IPAddress = ipValue;
                                    }

                                    // Replacing newStationInfo lets the disabled-port check and
                                    // the multi-shape update further down use the IP text.
                                    newStationInfo = ipValue;

                                    if (diagramShape != null)
                                    {
                                        if (updateParaInstance.StationIP.IsBufferValueTextFormatErrorOrOutOfRange ||
                                            updateParaInstance.StationIP2.IsBufferValueTextFormatErrorOrOutOfRange ||
                                            updateParaInstance.StationIP3.IsBufferValueTextFormatErrorOrOutOfRange ||
                                            updateParaInstance.StationIP4.IsBufferValueTextFormatErrorOrOutOfRange)
                                        {
                                            diagramShape.Content = NetworkDataAPI.GetErrorNwInfoTemplateStr();
                                        }
                                        else
                                        {
                                            // Port shapes show only the last octet, so "a.b.c.d"
                                            // is labelled "d". An error template replaces it when
                                            // any octet is invalid.
                                            diagramShape.Content = ipValue.Split('.').LastOrDefault();
                                        }

                                        // This case sets the shape itself, because
                                        // isContainErrorIP keeps the generic single-shape update
                                        // off for four-part IP ports.
                                        UpdatePortShapeFontSize(diagramShape);
                                    }
                                    break;
                                case NwRelatedParasAddress.CANopenNodeID:
                                    var networkInfoCANopen = networkInfoCollection.FirstOrDefault(x => x.FieldbusType == FieldbusType.CANopen);
                                    if (networkInfoCANopen != null)
                                    {
                                        networkInfoCANopen.StationInfo = newStationInfo;
                                        // The CANopen sub-info is the bit rate display text as it
                                        // is, with no conversion.
                                        networkInfoCANopen.StationSubInfo = updateParaInstance.BitRate.BufferValueText;
                                    }

                                    if (diagramShape != null)
                                    {
                                        // Outside the DS301 working mode the shape shows MINUS,
                                        // and the flag keeps the generic update after the switch
                                        // from overwriting it.
                                        if (!CheckASCANopenWorkingModeIsDS301(FieldbusType.CANopen, devModel))
                                        {
                                            diagramShape.Content = MINUS.ToString();
                                            isCANopenSwitchToDefaultSetting = true;
                                        }
                                        else
                                        {
                                            diagramShape.Content = updateParaInstance.StationIP.IsBufferValueTextFormatErrorOrOutOfRange ? NetworkDataAPI.GetErrorNwInfoTemplateStr() : newStationInfo;
                                        }
                                    }

                                    UpdatePortShapeFontSize(diagramShape);

                                    UpdateCANopenMultiTabNodeId(devModel.DeviceId, newStationInfo);

                                    if (deviceMultiTableViewModel?.CANMultiTableVM?.MasterPropertyVM != null)
                                    {
                                        if (updateParaInstance.BitRate != null)
                                        {
                                            // The bit rate display text is looked up in the
                                            // parameter's combo box items, and the mapped value is
                                            // converted to uint. Text that is not a key gives 0.
                                            uint bitRateValue = updateParaInstance.BitRate.ComboboxItem.ContainsKey(updateParaInstance.BitRate.BufferValueText) ? Convert.ToUInt32(updateParaInstance.BitRate.ComboboxItem[updateParaInstance.BitRate.BufferValueText]) : 0;
                                            deviceMultiTableViewModel.CANMultiTableVM.MasterPropertyVM.BaudRate = bitRateValue;
                                        }
                                    }
                                    break;

                                case NwRelatedParasAddress.CANopenStationNumber_VFD:
                                case NwRelatedParasAddress.CANopenStationNumber_UI_VFD:
                                case NwRelatedParasAddress.OhterCANopenNodeID:
                                    // All VFD CANopen addresses update the first CANopen record.
                                    // Only the bit-rate formatting differs between subseries.
                                    var networkInfoCO = networkInfoCollection.FirstOrDefault(x => x.FieldbusType == FieldbusType.CANopen);
                                    if (networkInfoCO != null)
                                    {
                                        if (devModel.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(VFDSeriesName.VFD_EL))
                                        {
                                            networkInfoCO.StationInfo = newStationInfo;

                                            if (double.TryParse(updateParaInstance.BitRate.BufferValueText, out double bitRate))
                                            {
                                                // VFD_EL bit rate is numeric text divided by 1000
                                                // with a k suffix, so "125000" becomes "125k". Text
                                                // that does not parse leaves the sub-info unchanged.
                                                networkInfoCO.StationSubInfo = $"{bitRate / 1000}k";
                                            }
                                        }
                                        else if (devModel.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(VFDSeriesName.VFD_E_S))
                                        {
                                            networkInfoCO.StationInfo = newStationInfo;
                                            // VFD_E_S replaces M with 000k, so "1M" becomes
                                            // "1000k".
                                            networkInfoCO.StationSubInfo = updateParaInstance.BitRate.BufferValueText.Replace("M", "000k");
                                        }
                                        else
                                        {
                                            networkInfoCO.StationInfo = newStationInfo;
                                            networkInfoCO.StationSubInfo =
                                                NetworkDataAPI.GetVFD_CANopen_BitRate(updateParaInstance.BitRate.BufferValueText);
                                        }
                                    }

                                    // Runs even when the port has no CANopen record, so the
                                    // multi-table tab still gets the node id.
                                    UpdateCANopenMultiTabNodeId(devModel.DeviceId, newStationInfo);
                                    break;
                                default:
                                    break;
                            }

                            // A disabled port only changes the label: the records above already
                            // hold the new values, but the shapes show NON_VALUE_STR.
                            if (targetDevice != null
                                && targetDevice.DeviceCommunicationPort != null
                                && targetDevice.DeviceCommunicationPort.PortsList != null)
                            {
                                if (targetDevice.DeviceCommunicationPort.PortsList
                                        .FirstOrDefault(s => s.PortId == devicePortPair.Key)?.EnablePort == false)
                                {
                                    newStationInfo = NON_VALUE_STR;
                                }
                            }

                            // SOLRADEX-A3/B3 ports with several matching shapes update all of them,
                            // even when the IP or CANopen flags are set.
                            if ((devModelSeries == "SOLRADEX-A3" || devModelSeries == "SOLRADEX-B3")
                                && diagramShapes != null && diagramShapes.Count() > 1)
                            {
                                foreach (var shape in diagramShapes)
                                {
                                    UpdatePortShape(shape, updateParaInstance, newStationInfo);
                                }
                            }
                            else if (diagramShape != null && !isContainErrorIP && !isCANopenSwitchToDefaultSetting)
                            {
                                UpdatePortShape(diagramShape, updateParaInstance, newStationInfo);
                            }
                        }

                        // Runs for every port with a parameter set, even when the address check
                        // before the switch failed. It reuses paraAddress for the CANopen mode
                        // parameter's address.
                        if (updateParaInstance.CANopenMode != null)
                        {
                            if (Enum.TryParse(updateParaInstance.CANopenMode.Address.ToString(), out paraAddress)
                                && paraAddress == NwRelatedParasAddress.EtherNetCANMode
                                && TryGetCANopenWorkingMode(devModel, out ASCANopenMode workingMode)
                                )
                            {
                                foreach (var networkInfo1 in networkInfoCollection)
                                {
                                    // Every record of the port is marked as master exactly when
                                    // the device's CANopen working mode is DS301.
                                    networkInfo1.IsMaster = NetworkDataAPI.CheckASCANopenWorkingModelIsDS301(workingMode);
                                }
                            }
                        }
                    }
                }
                // Called once after all ports, so the device table sees the final state of every
                // record.
                UpdateNetworkDeviceTableRowDatas(devModel);
            }
            catch (Exception ex)
            {
                // The exception is swallowed after two log entries. Ports processed before the
                // failure keep their changes, and later ports and the table refresh are skipped.
                NWMessageLog.WriteToFileLog($"{devModel.DeviceName} loss some parameter, so it can't update device NW info !");
                NWMessageLog.WriteToFileLog(nameof(DoUpdateDeviceNWInfoOnNetwork), ex);
            }
        }
    }
}
