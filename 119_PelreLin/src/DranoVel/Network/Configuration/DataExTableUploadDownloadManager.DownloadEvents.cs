/*
 * Prepares and tracks data exchange table downloads for one network node. The collection routine
 * asks each port's table view model for its download data and groups the results by fieldbus. For
 * some controllers it adds default tables. It then rewrites each row's packed master/slave port
 * index and, depending on the PLC's Ethernet2 operating mode, adds tables as they are or merges
 * their rows into one Ethernet table. Handlers for communication events settle label-mismatch
 * prompts, turn progress counts into percentages, and store finish results. All of them look up
 * per-device state in NetworkNodeMappedInfoDict by the device id as a string.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using PelreLin.DranoVel.Communication.CommProcessMgr;

using PelreLin.DranoVel.Configuration.DataExchangeTable;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System.Windows;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus;
using PelreLin.DranoVel.Configuration.DataExchangeTable.EIP;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Common.Utility.Extension;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData;
using PelreLin.DranoVel.Configuration.CommonModel;
#endregion
namespace PelreLin.DranoVel.Network.Configuration
{
    internal partial class DataExTableUploadDownloadManager
    {
        #region Private Methods

        /// <summary>
        /// Appends the tables to download to the list passed by ref and returns false as soon as
        /// any table view model reports bad data format. A null node yields true with nothing
        /// added. Tables are first collected into a per-fieldbus dictionary and only copied into
        /// the list at the end, so an early false return adds nothing from this call.
        /// </summary>
        private bool FindAllOfTheExistedDataExchangeTables(UploadDownloadMappedDeviceDict upDownMapInfo, NetworkNodeInfo curNetworkNodeInfo, ref List<object> dataExTableDownlaodInfoList)
        {
            bool isAllDataExDataFormatCorrect = true;
            if (curNetworkNodeInfo == null)
            {
                return isAllDataExDataFormatCorrect;
            }
            // Tables for the same fieldbus can come from several connections and ports, so they
            // are grouped here and handled together after the scan.
            Dictionary<FieldbusType, List<DataExTableInfo>> fieldbusGroup = new Dictionary<FieldbusType, List<DataExTableInfo>>();
            foreach (ConnectionInfo costatus in curNetworkNodeInfo.ConnectionStatus.Connections)
            {
                foreach (NetworkInfo networkInfo in costatus.ConnectedPortInfoCollection)
                {
                    // The view model is keyed by (device id, port id, fieldbus type); a port and
                    // fieldbus pair with no table view model is skipped.
                    if (this.networkTreeNodeManager.DicDataExchangeInstances.TryGetValue((curNetworkNodeInfo.DeviceId, costatus.PortID, networkInfo.FieldbusType), out DataExchangeTableViewModel dataExchangeTableVM) == false) continue;
                    object dataExTableDownlaodInfo = null;
                    // The view model call goes through the UI dispatcher. Its format check result
                    // is written to the shared mapping info, which the next line reads.
                    UIFrameworkManager.Dispatcher.SafeInvoke(() => { upDownMapInfo.IsAllDataExDataFormatCorrect = dataExchangeTableVM.DataExDownloadExecute(out dataExTableDownlaodInfo); });
                    if (upDownMapInfo.IsAllDataExDataFormatCorrect == false)
                    {
                        return false;
                    }
                    // Output that is null or not a DataExTableInfo is skipped rather than treated
                    // as a failure.
                    if (!(dataExTableDownlaodInfo is DataExTableInfo dataExTableDownlaodInfoBase))
                    {
                        continue;
                    }
                    if (fieldbusGroup.ContainsKey(networkInfo.FieldbusType))
                    {
                        fieldbusGroup[networkInfo.FieldbusType].Add(dataExTableDownlaodInfoBase);

                    }
                    else
                    {
                        fieldbusGroup.Add(networkInfo.FieldbusType, new List<DataExTableInfo>() { dataExTableDownlaodInfoBase });
                    }
                }//foreach (NetworkInfo...
            }
            #region check if CANOpen table exist
            // For nodes with this flag, a default table is queued per controller model so that the
            // listed ports get a download entry even without a user table. An ASSCM module gets
            // Modbus serial entries for ports 1 and 2. A DVP-EN02 module gets one Modbus TCP entry
            // on its fixed port id. Any other module gets no entries.
            if (curNetworkNodeInfo.IsModelRightLeftSideOfMainRack)
            {
                List<(FieldbusType fieldtype, DataExTableInfo.FieldbusType downFieldType, DataExTableInfo.FunCardType downCardType, int port)> downloadList = new List<(FieldbusType fieldtype, DataExTableInfo.FieldbusType downFieldType, DataExTableInfo.FunCardType downCardType, int port)>();
                if (curNetworkNodeInfo.ControllerModule.IsASSCMModule)
                {
                    downloadList.Add((FieldbusType.ModbusSerial, DataExTableInfo.FieldbusType.Modbus, DataExTableInfo.FunCardType.DVPCOPM, 1));
                    downloadList.Add((FieldbusType.ModbusSerial, DataExTableInfo.FieldbusType.Modbus, DataExTableInfo.FunCardType.DVPCOPM, 2));
                }
                else if (curNetworkNodeInfo.ControllerModule.IsDVPEN02SLModule) // DVP-EN02 use Modbus TCP port2
                {
                    downloadList.Add((FieldbusType.ModbusTcp, DataExTableInfo.FieldbusType.ModbusTcp, DataExTableInfo.FunCardType.Ethernet, ModbusTableBase.DVPEN02_SL_PORT_ID));
                }

                foreach (var downloadItem in downloadList)
                {
                    DataExTableInfo downCANopenTable = new DataExTableInfo(downloadItem.downFieldType);
                    downCANopenTable.IsRightLeftSide = false;
                    downCANopenTable.FunCard = DataExTableInfo.FunCardType.Ethernet;
                    // The default table carries the controller module's own rack and slot
                    // location.
                    curNetworkNodeInfo.ControllerModule.GetModuleLocation(out int downRackNo, out int downSlotNo);
                    downCANopenTable.RackNo = downRackNo;
                    downCANopenTable.SlotNo = downSlotNo;
                    downCANopenTable.FunCard = downloadItem.downCardType;
                    downCANopenTable.DataExInfo.SetPortNumber(downloadItem.port);
                    // A default table is added only when no existing table in that fieldbus group
                    // uses the same master port. For example, if a user table already covers
                    // Modbus serial port 1, only the port 2 default is added.
                    if (fieldbusGroup.ContainsKey(downloadItem.fieldtype))
                    {
                        var curFieldBusGroup = fieldbusGroup[downloadItem.fieldtype];
                        if (curFieldBusGroup.Any(x => x.DataExInfo.MasterPortNumber == downloadItem.port) == false)
                        {
                            curFieldBusGroup.Add(downCANopenTable);
                        }
                    }
                    else
                    {
                        var group = new List<DataExTableInfo>() { downCANopenTable };
                        fieldbusGroup.Add(downloadItem.fieldtype, group);
                    }
                }
            }
            #endregion
            // If the project device is not a PLCDeviceBase, plc is null and every Ethernet2 mode
            // check below is false. Version 1 Modbus TCP tables and EtherNet/IP tables are then
            // not added at all, while version 2, Modbus serial and other tables still are.
            PLCDeviceBase plc = upDownMapInfo.ProjectDevice as PLCDeviceBase;
            foreach (var item in fieldbusGroup)
            {
                if (item.Key == FieldbusType.ModbusTcp) // filter and merge
                {
                    List<DataExTableInfo.ModbusTCPInfo.Data> matchedEthernet2Item = new List<DataExTableInfo.ModbusTCPInfo.Data>();
                    // Tables are handled in ascending master port order, which is also the order
                    // they are appended to the download list.
                    foreach (DataExTableInfo dataExTable in item.Value.OrderBy(x => x.DataExInfo.MasterPortNumber))
                    {
                        // Version 2 Modbus TCP data only gets its master and slave index
                        // rewritten and is added to the download list as it is. The continue
                        // skips the version 1 handling below.
                        var data_v2 = dataExTable.DataExInfo as DataExTableInfo.ModbusTCPInfo_V2;
                        if (data_v2 != null)
                        {
                            // Enum.ToObject turns the integer port number into a Plc_PortId even
                            // when no named member has that value.
                            var masterPortId = (Plc_PortId)Enum.ToObject(typeof(Plc_PortId), data_v2.MasterPortNumber);
                            foreach (var data in data_v2.DataList)
                            {
                                // The slave part is read from the current packed value and then
                                // repacked with the master index mapped from the port id and
                                // fieldbus. This changes the row objects in place, so the view
                                // model's table data carries the new index afterwards.
                                byte slavePortIndex = data.GetSlavePortIndex(data.MasterSlavePort);
                                data.MasterSlavePort = data.SetMasterAndSlaveIndex(Plc_PortIdMap.MasterPortIdToIndex(masterPortId, item.Key), slavePortIndex);
                            }
                            dataExTableDownlaodInfoList.Add(dataExTable);
                            continue;
                        }
                        var data_v1 = dataExTable.DataExInfo as DataExTableInfo.ModbusTCPInfo;
                        var masterPortId_v1 = (Plc_PortId)Enum.ToObject(typeof(Plc_PortId), data_v1.MasterPortNumber);
                        foreach (DataExTableInfo.ModbusTCPInfo.Data data in data_v1.DataList)
                        {
                            byte slavePortIndex = data.GetSlavePortIndex(data.MasterSlavePortIndex);
                            data.MasterSlavePortIndex = data.SetMasterAndSlaveIndex(Plc_PortIdMap.MasterPortIdToIndex(masterPortId_v1, item.Key), slavePortIndex);
                            // In fallback mode every version 1 row from every table is gathered so
                            // they can be merged into a single table after the loop.
                            if (plc != null && plc.Ethernet2OpMode == Ethernet2_OperatingMode.Ethernet2_FallBack)
                            {
                                matchedEthernet2Item.Add(data);
                            }
                        }
                        // In Ethernet1_For_Both mode each table is downloaded on its own, with its
                        // rewritten indexes.
                        if (plc != null && plc.Ethernet2OpMode == Ethernet2_OperatingMode.Ethernet1_For_Both)
                        {
                            dataExTableDownlaodInfoList.Add(dataExTable);
                        }

                    }

                    // In fallback mode one new Ethernet Modbus TCP table is built from all
                    // gathered rows. Its start mode, master port and MaxIOConnections come from
                    // the first table added to the group, which is not necessarily the lowest port
                    // after sorting.
                    if (plc != null && plc.Ethernet2OpMode == Ethernet2_OperatingMode.Ethernet2_FallBack)
                    {
                        var ethernetAsModbusTcpTable = new DataExTableInfo(DataExTableInfo.FieldbusType.ModbusTcp, true, DataExTableInfo.FunCardType.Ethernet, false);
                        DataExTableInfo.ModbusTCPInfo ethernetAsModbusTcp = fieldbusGroup[item.Key][0].DataExInfo as DataExTableInfo.ModbusTCPInfo;
                        DataExTableInfo.ModbusTCPInfo downloadItem = ethernetAsModbusTcpTable.DataExInfo as DataExTableInfo.ModbusTCPInfo;
                        downloadItem.SetData(matchedEthernet2Item, ethernetAsModbusTcp.StartMode, ethernetAsModbusTcp.MasterPortNumber);
                        downloadItem.MaxIOConnections = ethernetAsModbusTcp.MaxIOConnections;
                        dataExTableDownlaodInfoList.Add(ethernetAsModbusTcpTable);
                    }
                }
                else if (item.Key == FieldbusType.EtherNetIP) // filter and merge
                {
                    // EtherNet/IP follows the Modbus TCP pattern, except that rows are gathered
                    // regardless of mode; the gathered list is only used in fallback mode.
                    List<DataExTableInfo.EIPInfo.ASData> matchedEthernet2Item = new List<DataExTableInfo.EIPInfo.ASData>();
                    foreach (DataExTableInfo dataExTable in item.Value.OrderBy(x => x.DataExInfo.MasterPortNumber))
                    {
                        var ethernetIpData = dataExTable.DataExInfo as DataExTableInfo.EIPInfo;
                        // DataList must hold a List of ASData for this cast to yield the rows the
                        // loop needs.
                        List<DataExTableInfo.EIPInfo.ASData> listData = ethernetIpData.DataList as List<DataExTableInfo.EIPInfo.ASData>;
                        var masterPortId = (Plc_PortId)Enum.ToObject(typeof(Plc_PortId), ethernetIpData.MasterPortNumber);
                        foreach (DataExTableInfo.EIPInfo.ASData data in listData)
                        {
                            byte slavePortIndex = data.GetSlavePortIndex(data.MasterSlavePortIndex);
                            data.MasterSlavePortIndex = data.SetMasterAndSlaveIndex(Plc_PortIdMap.MasterPortIdToIndex(masterPortId, item.Key), slavePortIndex);
                            matchedEthernet2Item.Add(data);
                        }
                        if (plc != null && plc.Ethernet2OpMode == Ethernet2_OperatingMode.Ethernet1_For_Both)
                        {
                            dataExTableDownlaodInfoList.Add(dataExTable);
                        }
                    }
                    if (plc != null && plc.Ethernet2OpMode == Ethernet2_OperatingMode.Ethernet2_FallBack)
                    {
                        var ethernetAsEipTable = new DataExTableInfo(DataExTableInfo.FieldbusType.EtherNetIP, true, DataExTableInfo.FunCardType.Ethernet, false);
                        DataExTableInfo.EIPInfo ethernetAsEip = fieldbusGroup[item.Key][0].DataExInfo as DataExTableInfo.EIPInfo;
                        DataExTableInfo.EIPInfo downloadItem = ethernetAsEipTable.DataExInfo as DataExTableInfo.EIPInfo;
                        downloadItem.SetData(matchedEthernet2Item, ethernetAsEip.MasterPortNumber);
                        downloadItem.MaxIOConnections = ethernetAsEip.MaxIOConnections;
                        dataExTableDownlaodInfoList.Add(ethernetAsEipTable);
                    }
                }
                else if (item.Key == FieldbusType.ModbusSerial)
                {
                    // Modbus serial tables are never merged: each one has its indexes rewritten
                    // and is added separately, whatever the Ethernet2 mode.
                    foreach (DataExTableInfo dataExTable in item.Value.OrderBy(x => x.DataExInfo.MasterPortNumber))
                    {
                        var modbusData = dataExTable.DataExInfo as DataExTableInfo.ModbusInfo;
                        var masterPortId = (Plc_PortId)Enum.ToObject(typeof(Plc_PortId), modbusData.MasterPortNumber);
                        foreach (DataExTableInfo.ModbusInfo.Data data in modbusData.DataList)
                        {
                            byte slavePortIndex = data.GetSlavePortIndex(data.MasterSlavePortIndex);
                            data.MasterSlavePortIndex = data.SetMasterAndSlaveIndex(Plc_PortIdMap.MasterPortIdToIndex(masterPortId, item.Key), slavePortIndex);
                        }
                        dataExTableDownlaodInfoList.Add(dataExTable);
                    }
                }
                else
                {
                    // Any other fieldbus is passed through unchanged, in master port order.
                    foreach (DataExTableInfo dataExTable in item.Value.OrderBy(x => x.DataExInfo.MasterPortNumber))
                    {
                        dataExTableDownlaodInfoList.Add(dataExTable);
                    }
                }
            }
            return isAllDataExDataFormatCorrect;
        }

        /// <summary>
        /// Decides how a download proceeds when the device's label name differs.
        /// LabelDifferentStillExecuteIsChecked acts as a three-way setting: true continues, false
        /// exits, and neither asks the user. Each exit path also sets isCancelCommunicate so the
        /// rest of the communication is cancelled.
        /// </summary>
        private UserAction CommunicationProcessMgr_Download_OnDiffLabelNameEvent(UserAction curAction)
        {
            UserAction newAction = UserAction.IgnoreAndContinue;
            if (this.LabelDifferentStillExecuteIsChecked == true)
            {
                newAction = UserAction.IgnoreAndContinue;
            }
            else if (this.LabelDifferentStillExecuteIsChecked == false)
            {
                newAction = UserAction.IgnoreAndExit;
                this.isCancelCommunicate = true;
            }
            else
            {

                string lineOne = UIFrameworkManager.LanguageManager.GetString("HWC_PLC_LABEL_DIFFERENT");
                string lineTwo = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_CONFIRM_EXECUTE");
                string msgInfo = lineOne + "\n" + lineTwo + "\n";
                string msgBoxTitle =UIFrameworkManager.LanguageManager.GetString("BOP_Confirmation");
                // The dialog puts No first; answering No exits and cancels, and any other result
                // continues.
                if (MessageBoxService.Show(msgInfo, msgBoxTitle, string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.NoFirst) == MessageBoxResult.No)
                {
                    newAction = UserAction.IgnoreAndExit;
                    this.isCancelCommunicate = true;
                }
                else
                {
                    newAction = UserAction.IgnoreAndContinue;
                }
            }
            return newAction;
        }

        /// <summary>
        /// Reports download progress as a percentage of total, with one extra step counted when the
        /// device has a CANopen table. For example, count 3 of total 5 with a CANopen table gives 3
        /// / 6 * 100 = 50. The value is clamped to 0..100 and rounded by Convert.ToInt32 before it
        /// is shown.
        /// </summary>
        private void CommunicationProcessMgr_OnProgressDownloadDataExchangeTableEvent(
            ProgressStatus progressStatus, object deviceID, int count, int total)
        {
            if (deviceID == null)
                return;
            // Events for devices not in the mapping dictionary are ignored.
            if (!this.NetworkNodeMappedInfoDict.ContainsKey(deviceID.ToString()))
            {
                return;
            }
            double value = 0;

            int mod = total;

            if (this.NetworkNodeMappedInfoDict[deviceID.ToString()].IsExistCANOpenTable == true)
            {
                mod++;
            }

            value = Convert.ToDouble(count) / Convert.ToDouble(mod) * 100;

            if (value < 0)
                value = 0;
            if (value > 100)
                value = 100;

            this.NetworkNodeMappedInfoDict[deviceID.ToString()].DownloadItem.SetStatus(Convert.ToInt32(value));
        }

        /// <summary>
        /// Records the outcome of a device's data exchange download in OnFinishResults_Common as a
        /// nullable success flag plus a list of messages. The list holds one localized reason for
        /// label or controller mismatch failures. Otherwise it holds the fieldbus name of each
        /// failed table.
        /// </summary>
        private void CommunicationProcessMgr_OnFinishDownloadDataExchangeTableEvent(string deviceId, List<DataExTableInfo> dataExTableInfoBaseList, ResultStatus resultStatus, FailureType type = FailureType.IsNotDefined)
        {
            UploadDownloadMappedDeviceDict info;

            if (!this.NetworkNodeMappedInfoDict.TryGetValue(deviceId, out info) || info == null)
            {
                return;
            }

            List<string> fieldBusTypeList = new List<string>();

            if (type == FailureType.DeviceLabelDifferent)
            {
                // A label mismatch replaces the per-table details with a single message, and the
                // table list is not examined.
                fieldBusTypeList.Add(UIFrameworkManager.LanguageManager.GetString("HWC_PLC_LABEL_DIFFERENT"));
            }
            else if (type == FailureType.Connect2DiffCtr)
            {
                fieldBusTypeList.Add(UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_PWD_INCONSISTENT"));
            }
            else
            {
                foreach (DataExTableInfo v in dataExTableInfoBaseList)
                {
                    string fieldBusType = v.Fieldbus.ToString();

                    if (v.ResultStatus != ResultStatus.Success)
                    {
                        // Each failed table adds its fieldbus name, so two failed tables on the
                        // same bus put the name in the list twice.
                        fieldBusTypeList.Add(fieldBusType);
                    }
                    // An EtherNet/IP table that failed with an IP mismatch for the station also
                    // gets an error list entry, and the error list is brought into view.
                    if (v.ResultStatus != ResultStatus.Success && v.Fieldbus == DataExTableInfo.FieldbusType.EtherNetIP && v.ErrorType == FailureType.IPMisMatchForStation)
                    {
                        string errorList = UIFrameworkManager.LanguageManager.GetString("COM_E_SIMULATOR_NOT_SUPPORT_EIP_DOWNLOADING");
                        this.ErrorListManager.AddItem(ErrorListType.ErrorList, ErrorListItemType.Message, UIFrameworkManager.LanguageManager.GetString("NWC_EIP_DOWNLOAD_FAILED") + errorList, UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable"), info.ProjectDevice.Name, "0200.0093");
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.ErrorList);
                    }
                }
            }

            // Success maps to true, Failure to false, and any other status to null.
            if (resultStatus == ResultStatus.Success)
            {
                info.OnFinishResults_Common = new KeyValuePair<bool?, List<string>>(true, fieldBusTypeList);
            }
            else if (resultStatus == ResultStatus.Failure)
            {
                info.OnFinishResults_Common = new KeyValuePair<bool?, List<string>>(false, fieldBusTypeList);
            }
            else
            {
                info.OnFinishResults_Common = new KeyValuePair<bool?, List<string>>(null, fieldBusTypeList);
            }
        }

        /// <summary>
        /// Both CANopen finish paths, from the communication manager and from the simulator,
        /// resolve the device's info and share one display routine. The info is null when the id is
        /// null or unknown.
        /// </summary>
        private void CommunicationProcessMgr_OnFinishDownloadByCANopenEvent(object deviceID, string errorCode, ResultStatus resultStatus)
        {
            UploadDownloadMappedDeviceDict info = GetUpDownloadInfo(deviceID);
            DisplayResult_DownloadCANopenDataExchangeTable(info, deviceID, errorCode, resultStatus);
        }

        private void FinishCANopenDownloadBySimulator(object deviceID, string errorCode, ResultStatus resultStatus)
        {
            UploadDownloadMappedDeviceDict info = GetUpDownloadInfo(deviceID);
            DisplayResult_DownloadCANopenDataExchangeTable(info, deviceID, errorCode, resultStatus);
        }

        /// <summary>
        /// A null id gives null; any other object is looked up by its string form, matching how
        /// progress events key the dictionary.
        /// </summary>
        private UploadDownloadMappedDeviceDict GetUpDownloadInfo(object deviceID)
        {
            if (deviceID == null)
            {
                return null;
            }
            return GetUpDownloadInfo(deviceID.ToString());
        }

        /// <summary>
        /// Returns null for a null or empty id and for an id with no entry in
        /// NetworkNodeMappedInfoDict.
        /// </summary>
        private UploadDownloadMappedDeviceDict GetUpDownloadInfo(string deviceID)
        {
            UploadDownloadMappedDeviceDict info = null;
            if (string.IsNullOrEmpty(deviceID))
            {
                return null;
            }
            if (this.NetworkNodeMappedInfoDict.ContainsKey(deviceID))
            {
                info = this.NetworkNodeMappedInfoDict[deviceID];
            }
            return info;
        }
        #endregion

    }
}
