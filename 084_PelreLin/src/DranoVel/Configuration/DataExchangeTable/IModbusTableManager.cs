/*
 * Sets the contract for the Modbus data-exchange table of one master port. The table holds a list
 * of rows and a backup copy, and supports grid editing with a Can check paired with each action,
 * XML append and load, conversion between UI rows and firmware data, and online monitoring. The
 * master is described by MasterDevInfo, which is set from a network node and a port ID. Table
 * contents cross this interface as untyped object values, so implementers and callers must agree
 * on the concrete list type. Events hand row-number refreshes, start-mode sync across ports and
 * table lookups to the owner.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Project.Instance;
using EnumData = PelreLin.DranoVel.Configuration.CommonModel.EnumData;


namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    public interface IModbusTableManager
    {
        CustomDictionary<string, GlobalVarManager> GlobalVarManagerDic { get; set; }

        MasterDevInfo MasterDevInfo { get; set; }

        bool IsDisplayedMonitorStatus { get; set; }

        bool IsDisplayedErrorDescription { get; set; }

        /// <summary>
        /// 按鈕可用性
        /// </summary>
        bool IsEnableGridControl { get; set; }

        bool IsDisplayedConfigDiffDesc { get; set; }

        string ConfigDiffDesc { get; set; }

        /// <summary>
        /// Read-only, unlike the other display flags.
        /// </summary>
        bool IsShowStartMode { get; }

        /// <summary>
        /// 被使用了多少個TCP Connections
        /// </summary>
        string UsedTcpQuantity { get; set; }

        /// <summary>
        /// 被使用了多少個Command
        /// </summary>
        string UsedCommandQuantity { get; set; }

        /// <summary>
        /// 線上模式值變更事件
        /// </summary>
        event Action<KeyValuePair<(string DeviceID, int PortID, FieldbusType FbType), ObservableCollection<OnlineData>>> OnlineStatusEvent;

        event Action OnDataChangedEvent;

        event Action<string, FieldbusType> RefreshTableRowNumberEvent;

        event Func<string, string, FieldbusType, List<object>> GetAllTableEvent;

        /// <summary>
        /// Carries a device ID, a fieldbus type and the same byte start mode that UpdateStartMode
        /// takes.
        /// </summary>
        event Action<string, FieldbusType, byte> SyncMultiPortStartModeEvent;

        event Func<string, EnumData.DeviceData.Ethernet2_OperatingMode> GetEthernet2OperatingModeEvent;

        /// <summary>
        /// AppendXml and LoadXml take a source object, while Append returns one; both load methods
        /// accept an optional flag, default false, for updating the read/write local registers.
        /// </summary>
        void AppendXml(object source);

        object Append();

        void LoadXml(object source, bool isNeedUpdateRWLocalRegister = false);

        void Load(object source, bool isNeedUpdateRWLocalRegister = false);

        /// <summary>
        /// Takes the CPU-name lookup as a parameter, with the same Func&lt;string, string&gt; shape
        /// as GetCPUNameOfTheModuleEvent on the table manager.
        /// </summary>
        void SetMasterDevInfo(NetworkNodeInfo networkNodeInfo, string portID, Func<string, string> getCPUNameOfTheModuleEvent);

        void SetSlaveDeviceManager(MasterDevInfo masterDevInfo);

        /// <summary>
        /// The list is passed by ref, so the method may replace the caller's collection, not only
        /// fill it.
        /// </summary>
        void SetDefaultSlaveDeviceNameList(ref ObservableCollection<DeviceNameItem> slaveDevNameList);

        object GetDataExTbList();

        void SetBackupDataExTbList();

        object GetBackupDataExTbList();

        object AddData();

        /// <summary>
        /// Overload that adds a row for a given node using a supplied device name list;
        /// isSyncAddDevice defaults to false.
        /// </summary>
        object AddData(NetworkNodeInfo networkNodeInfo, ObservableCollection<DeviceNameItem> devNameList, bool isSyncAddDevice = false);

        void AddData(NetworkNodeInfo networkNodeInfo);

        bool CanAddData();

        bool CanAddData(NetworkNodeInfo networkNodeInfo);

        void DeleteAllData();

        object DeleteData(List<object> selectRows);

        object DeleteData(string deviceName);

        bool CanDeleteData();

        void MoveDownData(object selectedRows);

        bool CanMoveDownData(object selectedRows);

        void MoveUpData(object selectedRows);

        bool CanMoveUpData(object selectedRows);

        void CutData(List<object> selectRows);

        bool CanCutData();

        void CopyData(List<object> selectRows);

        bool CanCopyData();

        void PasteData();

        bool CanPasteData();
        /// <summary>
        /// 將UI顯示內容轉換為等同於update指令中的內容
        /// </summary>
        /// <param name="dataInfo"></param>
        bool ToFirmwareData(out DataExTableInfo dataInfo);

        /// <summary>
        /// Takes the same DataExTableInfo type that ToFirmwareData produces.
        /// </summary>
        void ToUserData(DataExTableInfo dataInfo);

        object SetCorrespondingDataInfoByDeviceName(object selectRow);

        void SetMasterDeviceModbusAddress(NetworkNodeInfo networkNodeInfo);

        void RefreshDataExTblListRowNumber();

        void GetMasterDeviceInfo(ref string deviceId, ref string portID, ref string deviceName, ref string fieldbusType);

        void UpdateNwInfo(string devID, int portID, string newNwInfo);

        void UpdateDeviceName(string deviceID, string deviceName);

        void UpdateStartMode(byte startMode);

        void UpdateDataInfo(string oldDeviceID, string newDeviceID = "");

        void AddDefaultExistedSlaveDeviceTypes(ObservableCollection<DeviceNameItem> devNameList);
        /// <summary>
        /// 轉換為線上模式
        /// </summary>
        /// <param name="isOnline"></param>
        /// <param name="CommunicationProcessMgr"></param>
        void OnlineModeTrigger(bool isOnline, CommProcessManager CommunicationProcessMgr, DeviceInfoObject DeviceInfoObject = null);

        bool IsTheSameConfigSettingFromDevice(CommProcessManager CommunicationProcessMgr);

        /// <summary>
        /// Nullable bool plus message, as in IDataExchangeTableManager.
        /// </summary>
        bool? PreCheckForDownload(out string msg);

        int GetQuantityOfDataExchangeTable();

        void RefreshRowNumberByMultiPort(int quantity);
    }
}
