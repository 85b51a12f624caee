/*
 * Sets the contract for a manager of the data-exchange tables of network devices. Callers use it
 * to add and delete entries per network node or device ID, pack the tables for download, restore
 * uploaded data, and switch to online mode with a communication manager. Many of its methods share
 * name and signature with IModbusTableManager. Several Func events let the manager pull data it
 * does not hold, such as a module's CPU name or all tables for a device, port and fieldbus type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.ProjectFile.Latest;
using EnumData = PelreLin.DranoVel.Configuration.CommonModel.EnumData;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    public interface IDataExchangeTableManager : INetworkFileInfo
    {
        /// <summary>
        /// 線上模式值變更事件
        /// </summary>
        event Action<KeyValuePair<(string DeviceID, int PortID, FieldbusType FbType), ObservableCollection<OnlineData>>> OnlineStatusEvent;

        event Action OnDataChangedEvent;

        event Func<string, string> GetCPUNameOfTheModuleEvent;

        event Action<string, FieldbusType> RefreshTableRowNumberEvent;

        /// <summary>
        /// Arguments are two strings and a fieldbus type; the result is an untyped list of tables.
        /// </summary>
        event Func<string, string, FieldbusType, List<object>> GetAllTableEvent;

        event Func<string, EnumData.DeviceData.Ethernet2_OperatingMode> GetEthernet2OperatingModeEvent;

        bool CanAddExecute(NetworkNodeInfo networkNodeInfo);

        void AddExecute(NetworkNodeInfo networkNodeInfo);

        void DeleteExecute(string deviceID); 

        bool DataExDownloadExecute(out object outputData);

        void DataExRecoverUploadDataExecute(DataExTableInfo dataInfo);

        void GetMasterDeviceInfo(ref string deviceId, ref string portID, ref string deviceName, ref string fieldbusType);

        void UpdateNwInfo(string devID, int portID, string newNwInfo);

        void UpdateDeviceName(string deviceID, string deviceName);

        void UpdateStartMode(byte startMode);
        /// <summary>
        /// 轉換為線上模式
        /// </summary>
        /// <param name="isOnline"></param>
        /// <param name="CommunicationProcessMgr"></param>
        void OnlineModeTrigger(bool isOnline, CommProcessManager CommunicationProcessMgr, DeviceInfoObject DeviceInfoObject = null);

        bool IsTheSameConfigSettingFromDevice(CommProcessManager CommunicationProcessMgr);

        void UpdateDataInfo(string oldDeviceID, string newDeviceID = "");

        void DeleteAllConnections();

        /// <summary>
        /// Returns a nullable bool with a message out, so callers must handle three outcomes, not
        /// two.
        /// </summary>
        bool? PreCheckForDownload(out string msg);

        int GetQuantityOfDataExchangeTable();

        void RefreshRowNumberByMultiPort(int quantity);
    }
}
