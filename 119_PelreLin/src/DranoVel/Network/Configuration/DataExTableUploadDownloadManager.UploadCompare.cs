/*
 * Handles the end of a data exchange table upload made for comparison by turning each uploaded
 * table into a check entry in onlineCheckInfo. On success it resolves the device through
 * GetDeviceByIdEvent, then adds one CheckData for each fieldbus and master port not already
 * listed. For a single-IP PLC, ModbusTcp and EtherNetIP ports are merged. Every path ends by
 * setting isUploadForCompareCheckFinished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DIAStudio.Configuration.DataExchangeTable;
using PelreLin.DranoVel.Configuration.DataExchangeTable;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Network.Configuration
{
    /// <summary>
    /// 管理 DataExTable 上傳和下載邏輯的類別。
    /// </summary>
    internal partial class DataExTableUploadDownloadManager
    {
        /// <summary>
        /// dataExTableInfoList is read only when resultStatus is Success and a device is found for
        /// deviceID.
        /// </summary>
        private void CommunicationProcessMgr_OnFinishUploadDataExchangeTableEvent_ForCompare(string deviceID, List<DataExTableInfo> dataExTableInfoList, ResultStatus resultStatus)
        {
            if (resultStatus == ResultStatus.Success)
            {
                IDevice device = null;
                // The lookup runs when the ID is mapped or non-empty, so only an empty ID that is
                // not in the dictionary leaves device null.
                if (NetworkNodeMappedInfoDict.ContainsKey(deviceID) || !string.IsNullOrEmpty(deviceID))//!string.IsNullOrEmpty(deviceID) 代表master
                {
                    device = GetDeviceByIdEvent?.Invoke(deviceID);
                }

                // With no device nothing is recorded, but the finished flag is still set before
                // returning.
                if (device == null)
                {
                    isUploadForCompareCheckFinished = true;
                    return;
                }

                foreach (var dataInfo in dataExTableInfoList)
                {
                    string fieldbusType = dataInfo.Fieldbus.ToString();
                    string portID = dataInfo.DataExInfo.MasterPortNumber.ToString();
                    CheckData hasSameMasterPort = null;
                    PLCDeviceBase plc = device as PLCDeviceBase;

                    // In Single_IP mode, an existing entry of the same fieldbus on port 3 or 6
                    // counts as a match whatever this table's port is. For example, a ModbusTcp
                    // table on port 6 matches an existing ModbusTcp entry on port 3.
                    if (plc != null && plc.Ethernet2OpMode == Ethernet2_OperatingMode.Single_IP && (dataInfo.Fieldbus == DataExTableInfo.FieldbusType.ModbusTcp || dataInfo.Fieldbus == DataExTableInfo.FieldbusType.EtherNetIP))
                    {
                        //兩種通訊協議合併為一、有相同主方通訊埠再合併為一
                        hasSameMasterPort = onlineCheckInfo?.CheckList.Where(x => x.FieldbusType == dataInfo.Fieldbus.ToString())
                            .FirstOrDefault(x => Convert.ToInt32(x.PortID) == 3 || Convert.ToInt32(x.PortID) == 6);
                    }
                    else
                    {
                        hasSameMasterPort = onlineCheckInfo?.CheckList.FirstOrDefault(item => item.FieldbusType == dataInfo.Fieldbus.ToString() && item.PortID == dataInfo.DataExInfo.MasterPortNumber.ToString());
                    }
                    // A new entry is added only when no match exists, so repeated fieldbus and
                    // port pairs collapse into one entry.
                    if (hasSameMasterPort == null)
                    {
                        // The last CheckData argument is false when the table has slave
                        // connections, and true when the list is empty or null.
                        if (dataInfo.DataExInfo.GetSlaveDevicesConnectionInfo()?.Count > 0)
                        {
                            onlineCheckInfo.Add(new CheckData(fieldbusType, portID, dataInfo.IsCPUorNIO, dataInfo.SlotNo, false));
                        }
                        else
                        {
                            onlineCheckInfo.Add(new CheckData(fieldbusType, portID, dataInfo.IsCPUorNIO, dataInfo.SlotNo, true));
                        }
                    }
                }
            }


            // This is reached on failure too, so completion is flagged even when no entries were
            // added.
            isUploadForCompareCheckFinished = true;
        }
    }
}
