using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Xml.Linq;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.DataExchangeTable.Command;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Mvvm;
using EnumData = PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using FieldbusType = PelreLin.DranoVel.ProjectFile.Latest.FieldbusType;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus
{
    /// <summary>
    /// The Modbus (RTU or TCP) data exchange table document: the grid's commands and the table-wide
    /// operations go to the port's table manager made by the factory.
    /// </summary>
    public class ModbusTableViewModel : DocumentPanelViewModel, IDataExchangeTableManager, ICommandRerouter, IDataExCommand
    {
        private IModbusTableManager manager;
        private ICommand addCommand, deleteCommand, cutCommand, copyCommand, pasteCommand, upCommand, downCommand;

        public ModbusTableViewFactory ModbusTableViewFactory { get; set; }

        public List<NetworkNodeInfo> ConnectedDevModels { get; set; }

        public bool IsEditing { get; set; }

        public object SelectRow
        {
            get { return GetProperty(() => SelectRow); }
            set { SetProperty(() => SelectRow, value); }
        }

        public ObservableCollection<object> SelectRows { get; } = new ObservableCollection<object>();

        /// <summary>The manager's events reach this table's listeners.</summary>
        public IModbusTableManager IModbusTableManager
        {
            get { return manager; }
            set
            {
                if (manager != null)
                {
                    manager.OnDataChangedEvent -= RaiseDataChanged;
                    manager.OnlineStatusEvent -= RaiseOnlineStatus;
                    manager.RefreshTableRowNumberEvent -= RaiseRefreshTableRowNumber;
                    manager.GetAllTableEvent -= RaiseGetAllTable;
                    manager.GetEthernet2OperatingModeEvent -= RaiseGetEthernet2OperatingMode;
                }
                manager = value;
                if (manager != null)
                {
                    manager.OnDataChangedEvent += RaiseDataChanged;
                    manager.OnlineStatusEvent += RaiseOnlineStatus;
                    manager.RefreshTableRowNumberEvent += RaiseRefreshTableRowNumber;
                    manager.GetAllTableEvent += RaiseGetAllTable;
                    manager.GetEthernet2OperatingModeEvent += RaiseGetEthernet2OperatingMode;
                }
            }
        }

        public event Action<KeyValuePair<(string DeviceID, int PortID, FieldbusType FbType), ObservableCollection<OnlineData>>> OnlineStatusEvent;
        public event Action OnDataChangedEvent;
        public event Func<string, string> GetCPUNameOfTheModuleEvent;
        public event Action<string, FieldbusType> RefreshTableRowNumberEvent;
        public event Func<string, string, FieldbusType, List<object>> GetAllTableEvent;
        public event Func<string, EnumData.DeviceData.Ethernet2_OperatingMode> GetEthernet2OperatingModeEvent;

        private void RaiseDataChanged() => OnDataChangedEvent?.Invoke();
        private void RaiseOnlineStatus(KeyValuePair<(string DeviceID, int PortID, FieldbusType FbType), ObservableCollection<OnlineData>> status) => OnlineStatusEvent?.Invoke(status);
        private void RaiseRefreshTableRowNumber(string deviceID, FieldbusType type) => RefreshTableRowNumberEvent?.Invoke(deviceID, type);
        private List<object> RaiseGetAllTable(string deviceID, string portID, FieldbusType type) => GetAllTableEvent?.Invoke(deviceID, portID, type);
        private EnumData.DeviceData.Ethernet2_OperatingMode RaiseGetEthernet2OperatingMode(string deviceID) => GetEthernet2OperatingModeEvent == null ? default : GetEthernet2OperatingModeEvent(deviceID);

        #region Topology

        /// <summary>The master's port and registers, then the connected devices as the slaves the rows can address.</summary>
        public void AddExecute(List<NetworkNodeInfo> connectedDevModels)
        {
            NetworkNodeInfo master = connectedDevModels?.FirstOrDefault(n => n.IsMaster);
            if (manager == null || master == null)
                return;
            manager.SetMasterDevInfo(master, ModbusTableViewFactory?.PortId, GetCPUNameOfTheModuleEvent);
            if (master.DeviceDescription != null)
                manager.SetMasterDeviceModbusAddress(master);
            manager.SetSlaveDeviceManager(manager.MasterDevInfo);
            foreach (NetworkNodeInfo node in connectedDevModels)
                manager.AddData(node);
        }

        public bool CanAddExecute(NetworkNodeInfo networkNodeInfo) => manager?.CanAddData(networkNodeInfo) == true;

        public void AddExecute(NetworkNodeInfo networkNodeInfo) => manager?.AddData(networkNodeInfo);

        public void DeleteExecute(string deviceID) => manager?.UpdateDataInfo(deviceID);

        /// <summary>The row takes the registers of the device chosen for it.</summary>
        public void SelectedDeviceNameChanged(object selectedRow) => SelectRow = manager?.SetCorrespondingDataInfoByDeviceName(selectedRow);

        /// <summary>Loads the table kept while the SCM's rack changed, with the local registers recomputed.</summary>
        public void LoadXmlForSCM_ChangeRackCase(object source) => manager?.LoadXml(source, true);

        #endregion

        #region Commands

        private List<object> Selected() => SelectRows.Count > 0 ? SelectRows.ToList() : (SelectRow == null ? new List<object>() : new List<object> { SelectRow });

        public ICommand AddCommand => addCommand ?? (addCommand = DelegateCommandFactory.Create(new Action(() => SelectRow = manager.AddData()), new Func<bool>(() => manager?.CanAddData() == true)));

        public ICommand DeleteCommand => deleteCommand ?? (deleteCommand = DelegateCommandFactory.Create(new Action(() => SelectRow = manager.DeleteData(Selected())), new Func<bool>(() => manager?.CanDeleteData() == true && Selected().Count > 0)));

        public ICommand CutCommand => cutCommand ?? (cutCommand = DelegateCommandFactory.Create(new Action(() => manager.CutData(Selected())), new Func<bool>(() => manager?.CanCutData() == true && Selected().Count > 0)));

        public ICommand CopyCommand => copyCommand ?? (copyCommand = DelegateCommandFactory.Create(new Action(() => manager.CopyData(Selected())), new Func<bool>(() => manager?.CanCopyData() == true && Selected().Count > 0)));

        public ICommand PasteCommand => pasteCommand ?? (pasteCommand = DelegateCommandFactory.Create(new Action(() => manager.PasteData()), new Func<bool>(() => manager?.CanPasteData() == true)));

        public ICommand UpCommand => upCommand ?? (upCommand = DelegateCommandFactory.Create(new Action(() => manager.MoveUpData(SelectRow)), new Func<bool>(() => manager?.CanMoveUpData(SelectRow) == true)));

        public ICommand DownCommand => downCommand ?? (downCommand = DelegateCommandFactory.Create(new Action(() => manager.MoveDownData(SelectRow)), new Func<bool>(() => manager?.CanMoveDownData(SelectRow) == true)));

        public ICommandHandler GetCommandHandler(CommandViewModel command) => DataExCommandRouter.GetCommandHandler(this, command);

        #endregion

        #region Table manager

        public bool DataExDownloadExecute(out object outputData)
        {
            outputData = null;
            if (manager == null || !manager.ToFirmwareData(out DataExTableInfo dataInfo))
                return false;
            outputData = dataInfo;
            return true;
        }

        public void DataExRecoverUploadDataExecute(DataExTableInfo dataInfo) => manager?.ToUserData(dataInfo);

        public void GetMasterDeviceInfo(ref string deviceId, ref string portID, ref string deviceName, ref string fieldbusType) => manager?.GetMasterDeviceInfo(ref deviceId, ref portID, ref deviceName, ref fieldbusType);

        public void UpdateNwInfo(string devID, int portID, string newNwInfo) => manager?.UpdateNwInfo(devID, portID, newNwInfo);

        public void UpdateDeviceName(string deviceID, string deviceName) => manager?.UpdateDeviceName(deviceID, deviceName);

        public void UpdateStartMode(byte startMode) => manager?.UpdateStartMode(startMode);

        public void OnlineModeTrigger(bool isOnline, CommProcessManager CommunicationProcessMgr, DeviceInfoObject DeviceInfoObject = null) => manager?.OnlineModeTrigger(isOnline, CommunicationProcessMgr, DeviceInfoObject);

        public bool IsTheSameConfigSettingFromDevice(CommProcessManager CommunicationProcessMgr) => manager?.IsTheSameConfigSettingFromDevice(CommunicationProcessMgr) != false;

        public void UpdateDataInfo(string oldDeviceID, string newDeviceID = "") => manager?.UpdateDataInfo(oldDeviceID, newDeviceID);

        public void DeleteAllConnections() => manager?.DeleteAllData();

        public bool? PreCheckForDownload(out string msg)
        {
            msg = string.Empty;
            return manager?.PreCheckForDownload(out msg) ?? true;
        }

        public int GetQuantityOfDataExchangeTable() => manager?.GetQuantityOfDataExchangeTable() ?? 0;

        public void RefreshRowNumberByMultiPort(int quantity) => manager?.RefreshRowNumberByMultiPort(quantity);

        public void AppendXml(object directorySource) => manager?.AppendXml(directorySource);

        public void LoadXml(object directorySource) => manager?.LoadXml(directorySource);

        public void Load(object structure) => manager?.Load(structure);

        public object GetProjectstructure() => manager?.Append();

        #endregion
    }

    /// <summary>The Modbus TCP table document of the second structure version.</summary>
    public class ModbusTcpTableViewModel_V2 : ModbusTableViewModel
    {
    }
}
