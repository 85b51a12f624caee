/*
 * Handles the callbacks that fire when a data exchange table upload from a device finishes. The
 * main handler finds the device's mapping entry. When the second Ethernet port runs in dual mode,
 * it splits the ModbusTCP and EtherNet/IP tables into one table per master port. It records each
 * successful table as mapped slave devices and collects the fieldbus names of failed ones. If
 * uploaded model data is present, it opens the network configuration view, waits for it to bind,
 * may ask before replacing the current topology, and restores the configuration. The CANopen
 * callbacks both forward to one shared display routine.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.ProjectFile.Latest;
using System.Text;
using PelreLin.DranoVel.IO;
using System.Windows;
using PelreLin.DranoVel.Plc;
using System.Threading;
using EnumData = PelreLin.DranoVel.Configuration.CommonModel.EnumData;

namespace PelreLin.DranoVel.Network.Configuration
{
    internal partial class DataExTableUploadDownloadManager
    {
        /// <summary>
        /// Display results for ModbusTCP and EIP.
        /// </summary>
        private void CommunicationProcessMgr_OnFinishUploadDataExchangeTableEvent(string deviceID, List<DataExTableInfo> dataExTableInfoList, ResultStatus resultStatus)
        {

            // Unknown device IDs end the handler early, so nothing is shown and
            // OnFinishResults_Common is left unchanged for that device.
            UploadDownloadMappedDeviceDict upDownInfo = null;
            if (this.NetworkNodeMappedInfoDict.ContainsKey(deviceID))
            {
                upDownInfo = this.NetworkNodeMappedInfoDict[deviceID];
            }
            if (upDownInfo == null)
            {
                return;
            }

            // Splitting by port applies only in dual mode; in any other mode each uploaded table
            // is handled as one unit below.
            if ((upDownInfo.ProjectDevice as PLC.Devices.PLCDeviceBase).Ethernet2OpMode == EnumData.DeviceData.Ethernet2_OperatingMode.Dual)
            {
                //ModbusTCP
                var modbusTcpInfo = dataExTableInfoList.FirstOrDefault(x => x.Fieldbus == DataExTableInfo.FieldbusType.ModbusTcp);
                // FirstOrDefault returns null when no ModbusTCP table came back, so this pattern
                // test then fails and the split is skipped.
                if (modbusTcpInfo?.DataExInfo is DataExTableInfo.ModbusTCPInfo modbusTCP)
                {
                    // Groups the ModbusTCP entries by master port index. For example, entries on
                    // ports 0, 0 and 1 become {0: [a, b], 1: [c]}.
                    Dictionary<int, List<DataExTableInfo.ModbusTCPInfo.Data>> tcpDataExInfoList = new Dictionary<int, List<DataExTableInfo.ModbusTCPInfo.Data>>();
                    foreach (var dataExInfo in modbusTCP.DataList)
                    {
                        byte masterPortIndex = dataExInfo.GetMasterPortIndex(dataExInfo.MasterSlavePortIndex);
                        if (tcpDataExInfoList.ContainsKey(masterPortIndex))
                        {
                            tcpDataExInfoList[masterPortIndex].Add(dataExInfo);
                        }
                        else
                        {
                            tcpDataExInfoList.Add(masterPortIndex, new List<DataExTableInfo.ModbusTCPInfo.Data> { dataExInfo });
                        }
                    }
                    // The combined table is removed before the per-port tables are appended. If
                    // DataList is empty, no groups exist and the ModbusTCP table drops out of the
                    // results entirely.
                    dataExTableInfoList.Remove(modbusTcpInfo);
                    foreach (var item in tcpDataExInfoList)
                    {
                        // Each port group gets its own table built from the original one, so
                        // fieldbus type and result status carry over while the data list is
                        // replaced.
                        DataExTableInfo exInfo = new DataExTableInfo(modbusTcpInfo);
                        DataExTableInfo.ModbusTCPInfo tcp = exInfo.DataExInfo as DataExTableInfo.ModbusTCPInfo;
                        // The port ID passed here comes from mapping the group's master port index
                        // through Plc_PortIdMap; the start mode is shared by all groups.
                        tcp.SetData(item.Value, modbusTCP.StartMode, (int)Plc_PortIdMap.MasterPortIndexToId((byte)item.Key));
                        tcp.MaxIOConnections = modbusTCP.MaxIOConnections;
                        tcp.MasterPortIndex = item.Key;
                        dataExTableInfoList.Add(exInfo);
                    }
                }

                //EIP
                var eipInfo = dataExTableInfoList.FirstOrDefault(x => x.Fieldbus == DataExTableInfo.FieldbusType.EtherNetIP);
                if (eipInfo?.DataExInfo is DataExTableInfo.EIPInfo eip)
                {
                    Dictionary<int, List<DataExTableInfo.EIPInfo.ASData>> eipDataExInfoList = new Dictionary<int, List<DataExTableInfo.EIPInfo.ASData>>();
                    // With a null DataList the EtherNet/IP table is neither removed nor split and
                    // stays in the list unchanged.
                    if (eip.DataList != null)
                    {
                        foreach (var dataExInfo in eip.DataList as List<DataExTableInfo.EIPInfo.ASData>)
                        {
                            byte masterPortIndex = dataExInfo.GetMasterPortIndex(dataExInfo.MasterSlavePortIndex);
                            if (eipDataExInfoList.ContainsKey(masterPortIndex))
                            {
                                eipDataExInfoList[masterPortIndex].Add(dataExInfo);
                            }
                            else
                            {
                                eipDataExInfoList.Add(masterPortIndex, new List<DataExTableInfo.EIPInfo.ASData> { dataExInfo });
                            }
                        }
                        // Same replace-by-port scheme as ModbusTCP, except that MasterPortIndex is
                        // not set on the new EtherNet/IP tables.
                        dataExTableInfoList.Remove(eipInfo);
                        foreach (var item in eipDataExInfoList)
                        {
                            DataExTableInfo exInfo = new DataExTableInfo(eipInfo);
                            DataExTableInfo.EIPInfo eipData = exInfo.DataExInfo as DataExTableInfo.EIPInfo;
                            eipData.SetData(item.Value, (int)Plc_PortIdMap.MasterPortIndexToId((byte)item.Key));
                            eipData.MaxIOConnections = eip.MaxIOConnections;
                            dataExTableInfoList.Add(exInfo);
                        }
                    }
                }
            }

            // Collects the fieldbus names of tables whose own upload failed; it becomes the list
            // half of OnFinishResults_Common.
            List<string> portTypeNames = new List<string>();

            //Result list
            foreach (var item in dataExTableInfoList)
            {
                // Fieldbus types not listed in the switch fall back to Ethernet. ModbusTcp and RTU
                // both map to ModbusRtu.
                FieldbusType networkFieldbus = FieldbusType.Ethernet;
                switch (item.Fieldbus)
                {

                    case DataExTableInfo.FieldbusType.EtherNet:
                        networkFieldbus = FieldbusType.Ethernet;
                        break;
                    case DataExTableInfo.FieldbusType.ModbusTcp:
                    case DataExTableInfo.FieldbusType.RTU:
                        networkFieldbus = FieldbusType.ModbusRtu;
                        break;
                    case DataExTableInfo.FieldbusType.EtherNetIP:
                        networkFieldbus = FieldbusType.EtherNetIP;
                        break;
                    default:
                        break;
                }

                // Each table is judged by its own ResultStatus here, independent of the overall
                // resultStatus argument.
                if (item.ResultStatus == ResultStatus.Success)
                {
                    //Set MappedDevices Info. 
                    SetSlaveDevicesInfo(deviceID, networkFieldbus, item);
                }
                else
                {
                    portTypeNames.Add(item.Fieldbus.ToString());

                    // Only an EtherNet/IP table failing as Incompatible gets a dedicated error
                    // list entry; other failures are only recorded by name.
                    if (item.Fieldbus == DataExTableInfo.FieldbusType.EtherNetIP && item.ErrorType == FailureType.Incompatible)
                    {
                        string addErrorMsg = UIFrameworkManager.LanguageManager.GetString("COM_E_SIMULATOR_NOT_SUPPORT_EIP_UPLOADING");
                        ErrorListManager.AddItem(ErrorListType.Real
                                , ErrorListItemType.Error
                                , $"{UIFrameworkManager.LanguageManager.GetString("NWC_EIP_UPLOAD_FAILED")}{addErrorMsg}"
                                , UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable")
                                , upDownInfo.ProjectDevice.Name
                                , "0200.0093"
                                );
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Real);
                    }
                }
            }

            // Update catch data in the network.
            Nullable<bool> isSkipRecovery = null;
            // Recovery runs only when the mapping entry holds uploaded model data. Otherwise
            // isSkipRecovery stays null and no recovery warning is raised later.
            if (upDownInfo.DataExchangeUploadModelData != null
                && upDownInfo.DataExchangeUploadModelData.Count > 0
                )
            {
                if (upDownInfo.DataExchangeUploadModelData.Any(item => item.Value != null))
                {
                    // BeginInvoke only queues the view opening on the UI dispatcher. The wait loop
                    // below polls every 200 ms until the topology view exists and reports it has
                    // finished binding. This relies on the handler running off the dispatcher
                    // thread, since otherwise the queued work could not run while this loop
                    // blocks.
                    networkTreeNodeManager.IsUploadingDataExchangeStatus = true;
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        // Open NetworkConfiguration
                        networkTreeNodeManager.OnNWCONFIGDocAdd();
                        return;
                    }));
                    while (networkTreeNodeManager.NetworkTopologyView == null || !networkTreeNodeManager.NetworkTopologyView.IsNetworkTopologyFinishBound)
                    {
                        SpinWait.SpinUntil(() => { return false; }, 200);
                    }
                }

                // A confirmation is needed only when the option is explicitly false; null or true
                // goes straight to recovery.
                if (this.LabelDifferentStillExecuteIsChecked.HasValue && !this.LabelDifferentStillExecuteIsChecked.Value)
                {
                    // SkipWhile drops only the leading devices whose ID matches the uploaded
                    // device, so any other device left in the view makes the count non-zero and
                    // triggers the prompt. For example, [uploaded PLC, switch] leaves one device.
                    if (networkTreeNodeManager.NetworkTopologyView != null && networkTreeNodeManager.NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices.SkipWhile(dev => dev.DeviceId == upDownInfo.ProjectDevice.ID.ToString()).Count() > 0)
                    {
                        string key = UIFrameworkManager.LanguageManager.GetString("BOP_Warning");
                        // Answering No skips recovery, which leaves isSkipRecovery null so no
                        // recovery warning follows.
                        if (MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("NWC_UPLOADREPLACE_MSG"), key, "", MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.DefaultButton) == MessageBoxResult.Yes)
                        {
                            networkTreeNodeManager.RecoverNetworkConfigAfterUpload(upDownInfo.ProjectDevice.ID.ToString(), upDownInfo.DataExchangeUploadModelData, out isSkipRecovery);
                        }
                    }
                    else
                    {
                        networkTreeNodeManager.RecoverNetworkConfigAfterUpload(upDownInfo.ProjectDevice.ID.ToString(), upDownInfo.DataExchangeUploadModelData, out isSkipRecovery);
                    }
                }
                else
                {
                    networkTreeNodeManager.RecoverNetworkConfigAfterUpload(upDownInfo.ProjectDevice.ID.ToString(), upDownInfo.DataExchangeUploadModelData, out isSkipRecovery);
                }


                //For close NetworkConfiguration editing.
                if (networkTreeNodeManager != null
                    && networkTreeNodeManager.NetworkTopologyView != null
                    && networkTreeNodeManager.NetworkTopologyView.NetworkTopologyViewModel != null)
                {
                    // Both the manager's flag and the view model's flag are reset, ending the
                    // editing block set before the view was opened.
                    networkTreeNodeManager.IsUploadingDataExchangeStatus = false;
                    networkTreeNodeManager.NetworkTopologyView.NetworkTopologyViewModel.IsUploadingDataExchangeStatus = false;
                }
            }

            // The key is true only when the overall upload succeeded; the value lists the failed
            // fieldbus names, for example ["EtherNetIP"].
            upDownInfo.OnFinishResults_Common = new KeyValuePair<Nullable<bool>, List<string>>(resultStatus == ResultStatus.Success, portTypeNames);

            // A warning is raised only when recovery ran and reported false through
            // isSkipRecovery.
            if (isSkipRecovery != null && !isSkipRecovery.Value)
            { //Recovery Error
                string content = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
                string message = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_UPLOAD_DATA_EXCHANGE_TABLE_FAIL");
                ErrorListManager.AddItem(ErrorListType.Real
                    , ErrorListItemType.Warning
                    , message
                    , content
                    , upDownInfo.ProjectDevice.Name
                    , string.Empty
                    );
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Real);
            }
        }

        /// <summary>
        /// Catches and logs any exception from displaying the CANopen result, so it does not escape
        /// the communication callback.
        /// </summary>
        private void CommunicationProcessMgr_OnFinishUploadCANopenDataExchangeTableEvent(string deviceID
            , CANopenNetwork uploadNetwork
            , string errorCode
            , ResultStatus result)
        {
            try
            {
                DisplayResult_UploadCANopenDataExchangeTable(deviceID, uploadNetwork, errorCode, result);
            }
            catch (Exception ex)
            {
                LogService.Error("Unexpected exception.", ex);
            }
        }

        /// <summary>
        /// Simulator path to the same CANopen display routine, without the try/catch, so exceptions
        /// reach the caller.
        /// </summary>
        private void FinishCANopenUploadBySimulator(string deviceID
            , CANopenNetwork uploadNetwork
            , string errorCode
            , ResultStatus result)
        {
            DisplayResult_UploadCANopenDataExchangeTable(deviceID, uploadNetwork, errorCode, result);
        }
    }


}
