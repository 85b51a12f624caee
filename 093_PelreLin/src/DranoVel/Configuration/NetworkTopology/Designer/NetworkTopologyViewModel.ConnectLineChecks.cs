/*
 * Attaches devices to horizontal network lines, checks proposed connections, and writes CANopen
 * and EIP settings back into diagram shapes, parameters and tables for the network topology
 * designer. A line records its members in NetworkLineInfo.DeviceIndexDictionary, keyed by device
 * id, with the connected port id as the value. The connecting methods first edit that dictionary
 * and then call NetworkDataAPI.SetConnectionStatus so the device's connection state names the same
 * line. Diagram connectors, containers and port shapes are found by matching their Uid against
 * line ids, device ids and port ids. The Can and Check methods add null guards and otherwise hand
 * the decision to SCM-specific checks, while the error-message methods choose an A2-specific
 * message when a device belongs to that series.
 */
using PelreLin.DranoVel.Common.Utility.Extension;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.Communication.UI;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Solradex;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.ProjectFile.Latest;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;
using DevExpress.Xpf.Diagram;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using DevExpress.Xpf.Grid;
using PelreLin.DranoVel.DevExpressExtension;
using PelreLin.DranoVel.Plc;
using PelreLin.DranoVel.Configuration.NetworkTopology.Base;
using PelreLin.DranoVel.Programming.Function;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;

using SolsaVel.Network.EtherNetIP.Structure;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// NetworkTopologyViewModel
    /// </summary>
    public partial class NetworkTopologyViewModel : Base.NetworkTopologyViewModel, INetworkFileInfo, IDisposable, ICommandRerouter, INotifyPropertyChanged
    {
        /// <summary>
        /// Moves a CANopen master from the given line onto its CANopen master line and brings the
        /// related RTU connections along. Returns false only when an argument is null. A missing
        /// target line still yields true, with only the removal from the old line applied.
        /// </summary>
        public bool ChangeConnectedLineForCANopenPLCAndRelatedRemoteRTU(NetworkNodeInfo masterDevice, NetworkLineInfo netNetworkLine)
        {
            bool isSucceed = true;
            if (masterDevice != null && netNetworkLine != null)
            {
                // The removal happens first, outside the dispatcher call, so the old line stops
                // listing the master even when no target line can be obtained.
                netNetworkLine.DeviceIndexDictionary.Remove(masterDevice.DeviceId);

                NetworkLineInfo anotherNwLineModel = null;
                // Dispatcher.Invoke runs the lambda synchronously on the UI thread, where the
                // diagram Items are touched. anotherNwLineModel is assigned inside the lambda and
                // is final once Invoke returns.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    anotherNwLineModel = this.GetOrSetHorizontalLineForNetworkNodeInfo(masterDevice.DeviceId,FieldbusType.CANopen, InterfaceType.Master);
                    if (anotherNwLineModel != null)
                    {
                        // The connector for the target line is the one whose Uid equals the line
                        // id. The vertical connector is replaced only when both this connector and
                        // the master's CANopen connection exist.
                        var connector = this.Items.OfType<DiagramConnector>().FirstOrDefault(conn => conn.Uid == anotherNwLineModel?.NetworkLineID);
                        var connection = masterDevice.ConnectionStatus.Connections.Find(s => s.FieldbusType == FieldbusType.CANopen);
                        if (connector != null && connection != null)
                        {
                            // The old vertical connector for this connection is deleted before the
                            // connection status is pointed at the target line, so the port's
                            // status ends on anotherNwLineModel.
                            this.DeleteSingleVerticalConnectorAndUpdateModel(masterDevice, connection);
                            NetworkDataAPI.SetConnectionStatus(connection.PortID, anotherNwLineModel, masterDevice);
                        }
                        // Runs whether or not the connector was rebuilt, moving RTU connections
                        // tied to this master onto the same line. The event that follows lets
                        // listeners add a tree node for that line.
                        this.ChangeConnectedLineForRTU(masterDevice, anotherNwLineModel, FieldbusType.CANopen);
                        this.CreateTreeNodeEvent?.Invoke(anotherNwLineModel);
                    }
                });
            }
            else
            {
                isSucceed = false;
            }
            return isSucceed;
        }

        /// <summary>
        /// Fills TagName on each mapping of the slave's enabled PDOs from the built-in global
        /// variable sheet, matching each mapping by a computed register address. isRead alone
        /// selects the Tx PDOs and isWrite alone the Rx PDOs. Any other combination uses the Tx
        /// PDOs with the read start address but keeps the default offset constant. Returns false
        /// when an argument or the selected PDO list is null.
        /// </summary>
        private bool UpdateDataExchangePdoMappingTagName(CANopenSlave canopenSlave, IProgrammingDevice programmingDevice, bool isRead, bool isWrite)
        {
            var isSucceed = true;
            if (canopenSlave != null && programmingDevice != null)
            {
                // This value works as a running byte counter: each mapping adds its bit length
                // divided by 8. Halving the counter turns bytes into 16-bit register steps.
                int modbusStationId = DATAEXCHANGE_PDOMAPPING_ALLOCATEDSTARTADDRESS;
                int PdoStartOffset = DATAEXCHANGE_PDOMAPPING_OFFSET;
                int StartAddress;
                ObservableCollection<PDO> pdos;
                if (isRead && !isWrite)
                {
                    StartAddress = DATAEXCHANGE_PDOMAPPING_STARTADDRESS_READ;
                    PdoStartOffset = canopenSlave.TxPdoStartOffset;
                    pdos = canopenSlave.TxPdos;
                }
                else if (!isRead && isWrite)
                {
                    StartAddress = DATAEXCHANGE_PDOMAPPING_STARTADDRESS_WRITE;
                    PdoStartOffset = canopenSlave.RxPdoStartOffset;
                    pdos = canopenSlave.RxPdos;
                }
                else
                {
                    StartAddress = DATAEXCHANGE_PDOMAPPING_STARTADDRESS_READ;
                    pdos = canopenSlave.TxPdos;
                }

                if (pdos!=null)
                {
                    // The counter is not reset between PDOs, so the mappings of later PDOs
                    // continue after those of earlier enabled PDOs. Disabled PDOs and null
                    // mappings leave the counter unchanged.
                    for (int j = 0; j < pdos.Count; j++)
                    {
                        var currentPdo = pdos[j];
                        if (currentPdo?.Enable == true && currentPdo.PdoMappings != null)
                        {
                            for (int i = 0;i< currentPdo.PdoMappings.Count;i++)
                            {
                                var item = currentPdo.PdoMappings[i];
                                if (item != null)
                                {
                                    // The address uses the counter value from before this mapping
                                    // is added. Example with the counter starting at 0 and
                                    // mappings of 16, 8 and 8 bits: the counter reads 0, 2 and 3,
                                    // giving register offsets 0, 1 and 1. The two byte-sized
                                    // mappings therefore share one register.
                                    string Address = DATAEXCHANGE_PDOMAPPING_REGISTER_TITLE
                                        + (StartAddress + PdoStartOffset + modbusStationId / 2).ToString();

                                    // The counter advances even when no global variable sheet is
                                    // found, so later addresses stay aligned.
                                    modbusStationId += item?.Length / 8 ?? 0;

                                    // The built-in sheet is looked up again for each mapping. A
                                    // null link anywhere in this chain leaves TagName unchanged.
                                    var globalvar = programmingDevice.ProgrammingProjectFunction?.ProgrammingProject?.GlobalVarManager?.GlobalVarWorkSheetList?.FirstOrDefault(x => x.Type == GlobalVarSheetType.BuildIn);
                                    if (globalvar != null && globalvar.VariableWorkSheet != null)
                                    {
                                        // When no variable has this address, TagName becomes null,
                                        // which clears any earlier name.
                                        item.TagName = globalvar.VariableWorkSheet.FirstOrDefault(o => o.Address == Address)?.Name;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    isSucceed = false;
                }
            }
            else
            {
                isSucceed = false;
            }
            return isSucceed;
        }

        /// <summary>
        ///  Gets the comma-separated "Fieldbus" string used in Port Shape's Uid
        /// </summary>
        /// <param name="connectedPortInfoCollection"> Port Info</param>
        /// <param name="fieldbusType">Fieldbus Type</param>
        /// <param name="devModel">NetWork Node Info</param>
        /// <returns></returns>
        private string GetFieldbusStringInPortShapeUid(NetworkInfoCollection connectedPortInfoCollection, FieldbusType? fieldbusType, NetworkNodeInfo devModel)
        {
            // The builder starts with the first entry's fieldbus type as a fallback. Each entry
            // that matches fieldbusType clears the builder and replaces its content, so the last
            // matching entry decides the result. With a null fieldbusType or a null devModel no
            // entry matches, and the fallback is returned.
            StringBuilder connectedPortFieldbusString = new StringBuilder();
            if (connectedPortInfoCollection != null && connectedPortInfoCollection.Any())
            {
                connectedPortFieldbusString.AppendFormat("{0},", connectedPortInfoCollection.FirstOrDefault().FieldbusType.ToString());
            }
            foreach (NetworkInfo info in connectedPortInfoCollection)
            {
                if (info != null && fieldbusType != null)
                {
                    if (info.FieldbusType == fieldbusType && devModel != null)
                    {
                        connectedPortFieldbusString.Clear();
                        // For Ethernet or UpperLevelModbus, a device that has some port listing
                        // both types gets the combined "UpperLevelModbus,Ethernet," segment. The
                        // continue then skips the single-type append below.
                        if (info.FieldbusType == FieldbusType.Ethernet || info.FieldbusType == FieldbusType.UpperLevelModbus)
                        {
                            if (devModel.NetworkInfoCollectionDict.Any(s => s.Value.Any(t => t.FieldbusType == FieldbusType.Ethernet) && s.Value.Any(t => t.FieldbusType == FieldbusType.UpperLevelModbus)))
                            {
                                connectedPortFieldbusString.AppendFormat("{0},{1},", FieldbusType.UpperLevelModbus.ToString(), FieldbusType.Ethernet.ToString());
                                continue;
                            }
                        }
                        connectedPortFieldbusString.AppendFormat("{0},", info.FieldbusType.ToString());
                    }
                }
            }

            // Each segment appended ends in a comma, so the last character is cut off. Worked
            // example: "CANopen," becomes "CANopen", and "UpperLevelModbus,Ethernet," becomes
            // "UpperLevelModbus,Ethernet". If nothing was appended, an empty string is returned.
            return connectedPortFieldbusString.Length == 0 ? string.Empty : connectedPortFieldbusString.ToString().Substring(0, connectedPortFieldbusString.Length - 1);
        }

        /// <summary>
        ///  The module that determines whether the function card can be installed and confirms the control calibration port
        /// </summary>
        /// <param name="networkNodeInfo">Network Node Info</param>
        /// <param name="newFunctionCardPortInfo">Function Card Port Info</param>
        /// <param name="slotIndex">slotIndex</param>
        /// <returns></returns>
        private bool CanCreateFunctionCardAndPort(NetworkNodeInfo networkNodeInfo, FuncCardPortInfo newFunctionCardPortInfo, int slotIndex)
        {
            // The result is true only when the node exists, lies to the right or left of the main
            // rack, and CanSCMCreateFunctionCardAndPort agrees. A null node or any other position
            // returns false.
            bool canCreateFunctionCardAndPort = true;
            if (networkNodeInfo != null && networkNodeInfo.IsModelRightLeftSideOfMainRack)
            {
                if (networkNodeInfo.IsModelRightLeftSideOfMainRack)
                {
                    canCreateFunctionCardAndPort = this.CanSCMCreateFunctionCardAndPort(networkNodeInfo, newFunctionCardPortInfo, slotIndex);
                }
            }
            else
            {
                canCreateFunctionCardAndPort = false;
            }
            return canCreateFunctionCardAndPort;
        }

        /// <summary>
        ///  Determine whether modbus can be established
        /// </summary>
        /// <param name="networkNodeInfo">Network Node Info</param>
        /// <param name="parameterItem">Parameter's Item</param>
        /// <returns></returns>
        private bool CanCreateModbusFunctionCardAndPort(NetworkNodeInfo networkNodeInfo, IParameterItem parameterItem)
        {
            // Unlike CanCreateFunctionCardAndPort, a node that is not beside the main rack stays
            // true here. Only side-of-rack nodes go to CanSCMCreateModbusFunctionCardAndPort, and
            // a null argument gives false.
            bool canCreateModbusFunctionCardAndPort = true;
            if (networkNodeInfo != null && parameterItem != null)
            {
                if (networkNodeInfo.IsModelRightLeftSideOfMainRack)
                {
                    canCreateModbusFunctionCardAndPort = this.CanSCMCreateModbusFunctionCardAndPort(networkNodeInfo, parameterItem);
                }
            }
            else
            {
                canCreateModbusFunctionCardAndPort = false;
            }
            return canCreateModbusFunctionCardAndPort;

        }

        /// <summary>
        ///  Determine whether is the ModbusRTU of the difference between the query
        /// </summary>
        /// <param name="devModel_Begin">Begin Device</param>
        /// <param name="devModel_End">End Device</param>
        /// <returns></returns>
        private string GetDiffModbusInterfaceErrorMessage(NetworkNodeInfo devModel_Begin, NetworkNodeInfo devModel_End)
        {
            string modbusInterfaceErrorMsg = string.Empty;
            // A device counts as A2 when its product series text equals the description of
            // SOLRADEX_A2. A null device or a null description counts as not A2.
            bool isBeginDeviceA2 = devModel_Begin != null && devModel_Begin.DeviceDescription != null && devModel_Begin.DeviceDescription.Product.ProdSeries == ASDASeriesName.SOLRADEX_A2.GetDescription();
            bool isEndDeviceA2 = devModel_End != null && devModel_End.DeviceDescription != null && devModel_End.DeviceDescription.Product.ProdSeries == ASDASeriesName.SOLRADEX_A2.GetDescription();

            // The begin device is checked first, so when both ends are A2 the message is built
            // from the begin device. When neither is A2, the localized generic NWC_DIFF_INTERFACE
            // text is used.
            if (isBeginDeviceA2)
            {
                modbusInterfaceErrorMsg = this.GetA2DiffModbusInterfaceErrorMessage(devModel_Begin);
            }
            else if (isEndDeviceA2)
            {
                modbusInterfaceErrorMsg = this.GetA2DiffModbusInterfaceErrorMessage(devModel_End);
            }
            else
            {
                modbusInterfaceErrorMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DIFF_INTERFACE");
            }
            return modbusInterfaceErrorMsg;
        }

        /// <summary>
        ///  Determine whether is the ModbusRTU of the difference between the query
        /// </summary>
        /// <param name="devModel">Network Node Info</param>
        /// <returns></returns>
        private string GetDiffModbusInterfaceErrorMessage(NetworkNodeInfo devModel)
        {
            string modbusInterfaceErrorMsg = string.Empty;
            // This is the single-device form of the same rule: an A2 device gets its specific
            // message, and everything else, null included, gets NWC_DIFF_INTERFACE.
            bool isBeginDeviceA2 = devModel != null && devModel.DeviceDescription != null && devModel.DeviceDescription.Product.ProdSeries == ASDASeriesName.SOLRADEX_A2.GetDescription();

            if (isBeginDeviceA2)
            {
                modbusInterfaceErrorMsg = this.GetA2DiffModbusInterfaceErrorMessage(devModel);
            }
            else
            {
                modbusInterfaceErrorMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DIFF_INTERFACE");
            }
            return modbusInterfaceErrorMsg;
        }

        /// <summary>
        ///  Check whether this is a valid Connect Line
        /// </summary>
        /// <param name="fieldbusType">FieldbusType</param>
        /// <param name="curDevModel">NetWork Node Info</param>
        /// <param name="lineUid">Network Line's Uid</param>
        /// <returns></returns>
        private bool CheckIsValidConnectLine(FieldbusType fieldbusType, NetworkNodeInfo curDevModel, string lineUid)
        {
            // A null device or an empty uid fails without any lookup. Otherwise the horizontal
            // line is resolved from the uid and the SCM check decides.
            if (curDevModel != null && !string.IsNullOrEmpty(lineUid))
            {
                var networkLine = this.GetHorizontalNWLineModel(lineUid);
                return this.CheckIsValidSCMConnect(fieldbusType, curDevModel, networkLine);
            }
            return false;
        }

        /// <summary>
        ///  Updated in EIP Device Add Communication Test
        /// </summary>
        /// <param name="masterDevice">Network Node Info: master device</param>
        /// <param name="slaveDevice">Network Node Info: slave Device</param>
        /// <param name="slaveIpAddress">slaveIpAddress</param>
        /// <param name="masterPortId">masterPortId</param>
        /// <returns></returns>
        public bool ConnectEIPLineForMasterAndSlave(NetworkNodeInfo masterDevice, NetworkNodeInfo slaveDevice, string slaveIpAddress, int masterPortId = -1)
        {
            // Both devices are required here, and a null throws instead of returning false as most
            // helpers in this class do.
            if (masterDevice == null)
            {
                throw new ArgumentNullException("masterDevice", "masterDevice is null.");
            }
            if (slaveDevice == null)
            {
                throw new ArgumentNullException("slaveDevice", "slaveDevice is null.");
            }

            // Reuses the Ethernet line the master already belongs to, if there is one, so repeated
            // calls add slaves to one shared line.
            NetworkLineInfo networkLine = this.NetworkLines.FirstOrDefault(s => s.FieldbusType == FieldbusType.Ethernet && s.DeviceIndexDictionary.ContainsKey(masterDevice.DeviceId));
            if (networkLine != null)
            {
                // A port id of -1, or one the master does not own, falls back to the port the
                // master is already registered with on this line.
                if (masterPortId == -1 || !masterDevice.NetworkInfoCollectionDict.ContainsKey(masterPortId))
                {
                    masterPortId = networkLine.DeviceIndexDictionary[masterDevice.DeviceId];
                }
            }
            else
            {
                // Without such a line, an Ethernet line with an empty membership dictionary is set
                // up through SetHorizontalNWLineModel. The fallback port is then the master's
                // first Ethernet port.
                networkLine = this.SetHorizontalNWLineModel(FieldbusType.Ethernet,
                                            new Dictionary<string, int>(),
                                            InterfaceType.Null);
                if (masterPortId == -1 || !masterDevice.NetworkInfoCollectionDict.ContainsKey(masterPortId))
                {
                    masterPortId = NetworkDataAPI.GetNetworkInfoList(masterDevice, FieldbusType.Ethernet).FirstOrDefault().Item1;
                }
                // The master is registered before the slave checks below, so a call that later
                // returns false still leaves this line holding the master.
                networkLine.DeviceIndexDictionary.Add(masterDevice.DeviceId, masterPortId);
            }

            // A slave already on the line is rejected rather than added again; a second
            // Dictionary.Add with the same key would throw.
            if (networkLine.DeviceIndexDictionary.ContainsKey(slaveDevice.DeviceId))
            {
                return false;
            }
            // The slave port is chosen by IP address: the first Ethernet port whose IPAddress
            // equals slaveIpAddress is used, and no match means false.
            var networkInfoCollection = NetworkDataAPI.GetNetworkInfoList(slaveDevice, FieldbusType.Ethernet)
                                                      .Where(t => t.Item2.IPAddress == slaveIpAddress);
            if (!networkInfoCollection.Any())
            {
                return false;
            }
            int devicePortId = networkInfoCollection.First().Item1;
            networkLine.DeviceIndexDictionary.Add(slaveDevice.DeviceId, devicePortId);

            // Both devices are in DeviceIndexDictionary before either connection status is set.
            NetworkDataAPI.SetConnectionStatus(masterPortId, networkLine, masterDevice);
            NetworkDataAPI.SetConnectionStatus(devicePortId, networkLine, slaveDevice);

            // The data exchange event fires only when the slave has a connection on the chosen
            // port, and it passes the CANopen network infos along with the line.
            IConnectionInfo slaveConnection = slaveDevice.ConnectionStatus.Connections.FirstOrDefault(o => o.PortID == devicePortId);
            if (slaveConnection != null)
            {
                SyncAddDataExchangeEvent?.Invoke(slaveConnection, slaveDevice, networkLine, this.CANopenNetworkInfos);
            }
            return true;
        }

        /// <summary>
        /// Get InterfaceType From FieldbusType
        /// </summary>
        /// <param name="currentFieldbus">current Fieldbus</param>
        /// <returns></returns>
        public InterfaceType GetInterfaceTypeFromFieldbusType(string currentFieldbus)
        {
            // Parses a fieldbus description that may carry an interface type between
            // LEFT_PARENTHESES and RIGHT_PARENTHESES. The text before the first separator is taken
            // as the fieldbus description. A separator at index 0 is ignored, so the whole string
            // is used as the fieldbus text.
            InterfaceType interfaceType = InterfaceType.Null;
            if (currentFieldbus.IndexOf(LEFT_PARENTHESES) > 0)
            {
                interfaceType = EnumHelper.GetEnumFromDescription<InterfaceType>(
                    currentFieldbus.Split(LEFT_PARENTHESES)[1].Trim().Split(RIGHT_PARENTHESES)[0].Trim());
                currentFieldbus = currentFieldbus.Split(LEFT_PARENTHESES)[0].Trim();
            }
            // The fieldbus type then overrides the parsed interface type: CANopen gives Master,
            // DeltaMMC gives DeltaMMCSlave, and Ethernet and UpperLevelModbus give Slave. The
            // other listed types and any unlisted type keep the parenthesized value, or Null when
            // there was none.
            switch (EnumHelper.GetEnumFromDescription<FieldbusType>(currentFieldbus))
            {
                case FieldbusType.CANopen:
                    interfaceType = InterfaceType.Master;
                    break;
                case FieldbusType.DeltaMMC:
                    interfaceType = InterfaceType.DeltaMMCSlave;
                    break;
                case FieldbusType.Ethernet:
                    interfaceType = InterfaceType.Slave;
                    break;
                case FieldbusType.UpperLevelModbus:
                    interfaceType = InterfaceType.Slave;
                    break;
                case FieldbusType.Modbus:
                    break;
                case FieldbusType.MP2200NetworkMaster:
                    break;
                case FieldbusType.MP2200NetworkSlave:
                    break;
                case FieldbusType.RS485Modbus:
                    break;
            }
            return interfaceType;
        }

        /// <summary>
        /// Writes the master's CANopen station id text onto its CANopen port shape. Returns true
        /// when both the parameter and the working mode were available, and false when any piece is
        /// missing.
        /// </summary>
        private bool CheckAndUpdateMasterStationIdForCANopen(NetworkNodeInfo masterModel, int masterPortId)
        {
            bool isMasterCanopen = false;
            if (masterModel != null && this.NetworkDevices != null)
            {
                // The master's container is matched by a Uid equal to the device id. The port
                // shape inside it is matched by a Uid that contains the device id, the port id
                // text and the CANopen description.
                var masterContainer = this.Items.OfType<DiagramContainer>().FirstOrDefault(container => container?.Uid == masterModel.DeviceId);
                var shape = masterContainer?.Items?.FirstOrDefault(item => item.Uid.Contains(masterModel.DeviceId)
                                                            && item.Uid.Contains(masterPortId.ToString())
                                                            && item.Uid.Contains(FieldbusType.CANopen.GetDescription())) as DiagramShape;

                if (masterModel.NetworkInfoCollectionDict != null
                    && masterModel.NetworkInfoCollectionDict.ContainsKey(masterPortId) && shape != null && this.NetworkModelMappedIDeviceDic.ContainsKey(masterModel))
                {
                    IParameterItem parameterItem = NetworkParameterItemHelper.GetNetworkParameter(this.NetworkModelMappedIDeviceDic[masterModel], NwRelatedParasAddress.CANopen_StationId);

                    // Without the station id parameter or a readable working mode, the shape
                    // content is left as it is, but its font size is still updated below.
                    if (parameterItem != null && this.TryGetCANopenWorkingMode(masterModel, out PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData.ASCANopenMode workingMode))
                    {
                        // Invalid buffer text shows the error template. Otherwise the station id
                        // is shown only in DS301 mode, and other modes show the MINUS character.
                        if (parameterItem.IsBufferValueTextFormatErrorOrOutOfRange)
                        {
                            shape.Content = NetworkDataAPI.GetErrorNwInfoTemplateStr();
                        }
                        else
                        {
                            shape.Content = NetworkDataAPI.CheckASCANopenWorkingModelIsDS301(workingMode) ? parameterItem.BufferValueText
                                                                                                                : this.MINUS.ToString();
                        }
                        isMasterCanopen = true;
                    }
                    else
                    {
                        isMasterCanopen = false;
                    }

                    this.UpdatePortShapeFontSize(shape);
                }
                else
                {
                    isMasterCanopen = false;
                }
            }
            else
            {
                isMasterCanopen = false;
            }
            return isMasterCanopen;
        }

        /// <summary>
        /// Copies NodeId and Baudrate from the CANopen master data into the matching device's
        /// CANopen parameters. Does nothing when the id is empty, the data is null, or the device
        /// is unknown or has no mapping.
        /// </summary>
        private void UpdateCANopenMasterStationIdAndBitRate(string masterId, CANopenMaster currentCANopenMasterData)
        {
            if (!string.IsNullOrEmpty(masterId) && currentCANopenMasterData != null)
            {
                NetworkNodeInfo nodeInfo = this.NetworkDevices.FirstOrDefault(s => s != null && s.DeviceId == masterId);
                if (nodeInfo != null && this.NetworkModelMappedIDeviceDic.ContainsKey(nodeInfo))
                {
                    // The CANopen parameter model is resolved from the "ParameterSetting" function
                    // unit, with the device's first CANopen port id used as the component id.
                    var canopenFunUnit = this.NetworkModelMappedIDeviceDic[nodeInfo].FunctionNode["ParameterSetting"] as IParametersUnit;
                    var canopenComponentId = NetworkDataAPI.GetNetworkInfoList(nodeInfo, FieldbusType.CANopen).FirstOrDefault().Item1.ToString();
                    var canopenModel = NetworkParameterItemHelper.GetNWNeedParameter(this.NetworkModelMappedIDeviceDic[nodeInfo], canopenComponentId, nodeInfo, canopenFunUnit);
                    if (canopenModel != null)
                    {
                        // The node id and baud rate are passed in their string forms, together
                        // with the device's ProductClass.
                        NetworkDataAPI.UpdateCANopenStationIdAndBitRate(nodeInfo.ProductClass, canopenModel, currentCANopenMasterData.NodeId.ToString(), currentCANopenMasterData.Baudrate.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the EIP tab of the device's multi-table view. When no table view is registered
        /// for the device, nothing happens, and the EIP config is not reset either.
        /// </summary>
        public void UpdateNetworkDeviceEIPTableRowDatas(NetworkNodeInfo selectDeviceModel)
        {
            if (this.NetworkTableViewModel != null
                && this.NetworkTableViewModel.DeviceMultiTableViewDict != null
                && this.NetworkTableViewModel.DeviceMultiTableViewDict.ContainsKey(selectDeviceModel.DeviceId))
            {
                var deviceMultiTableViewModel = this.NetworkTableViewModel.DeviceMultiTableViewDict[selectDeviceModel.DeviceId].DataContext as DeviceMultiTableViewModel;
                // The order matters: the old tab is removed, the EIP config model is discarded and
                // reinitialized from the device, and only then is the tab regenerated, so it is
                // built from the fresh config.
                deviceMultiTableViewModel.RemoveEIPMultiTableTabItem();
                selectDeviceModel.FieldbusConfigInfoModel.RemoveEIPConfigInfoModel();
                selectDeviceModel.FieldbusConfigInfoModel.InitialEIPConfigInfoModel(selectDeviceModel);
                deviceMultiTableViewModel.GenerateEIPMultiTableTabItem(selectDeviceModel);
            }
        }
    }
}
