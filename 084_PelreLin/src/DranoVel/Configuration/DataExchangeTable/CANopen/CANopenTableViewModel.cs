using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Xml.Linq;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.DataExchangeTable.Command;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using EnumData = PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using FieldbusType = PelreLin.DranoVel.ProjectFile.Latest.FieldbusType;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.CANopen
{
    /// <summary>
    /// The CANopen data exchange table of a master: one row per slave of the CANopen network, whose
    /// PDO mappings carry the master's tags.
    /// </summary>
    public class CANopenTableViewModel : DocumentPanelViewModel, IDataExchangeTableManager, ICommandRerouter, IDataExCommand
    {
        private ICommand addCommand, deleteCommand, cutCommand, copyCommand, pasteCommand, upCommand, downCommand;
        private DataExNetworkInfo dataExNetworkInfo;
        private readonly List<CANopenData> copiedRows = new List<CANopenData>();

        public ObservableCollection<CANopenData> DataList { get; private set; } = new ObservableCollection<CANopenData>();

        public MasterDevInfo MasterDevInfo { get; set; } = new MasterDevInfo();

        public List<NetworkNodeInfo> ConnectedDevModels { get; set; }

        public CustomDictionary<string, GlobalVarManager> GlobalVarManagerDic { get; set; }

        public bool IsOnline { get; private set; }

        public object SelectRow
        {
            get { return GetProperty(() => SelectRow); }
            set { SetProperty(() => SelectRow, value); }
        }

        public event Action<KeyValuePair<(string DeviceID, int PortID, FieldbusType FbType), ObservableCollection<OnlineData>>> OnlineStatusEvent;
        public event Action OnDataChangedEvent;
        public event Func<string, string> GetCPUNameOfTheModuleEvent;
        public event Action<string, FieldbusType> RefreshTableRowNumberEvent;
        public event Func<string, string, FieldbusType, List<object>> GetAllTableEvent;
        public event Func<string, EnumData.DeviceData.Ethernet2_OperatingMode> GetEthernet2OperatingModeEvent;

        /// <summary>Starts an empty table for the network (its master and CANopen configuration).</summary>
        public void CreateDataExchangeTable(DataExNetworkInfo networkInfo)
        {
            dataExNetworkInfo = networkInfo;
            DataList = new ObservableCollection<CANopenData>();
            MasterDevInfo = new MasterDevInfo { CurFieldbusType = FieldbusType.CANopen };
        }

        #region Rows

        /// <summary>The master's data, then a row for every slave of the CANopen network.</summary>
        public void AddExecute(List<NetworkNodeInfo> connectedDevModels)
        {
            NetworkNodeInfo master = connectedDevModels?.FirstOrDefault(n => n.IsMaster);
            if (master != null)
            {
                MasterDevInfo.MasterDeviceId = master.DeviceId;
                MasterDevInfo.DeviceName = master.DeviceName;
                MasterDevInfo.MasterProductName = master.ProductType;
                MasterDevInfo.DeviceDescription = master.DeviceDescription;
                MasterDevInfo.SelectedPortId = dataExNetworkInfo?.MasterPortId.ToString();
                if (GlobalVarManagerDic != null && GlobalVarManagerDic.ContainsKey(master.DeviceId))
                    MasterDevInfo.GlobalVarManager = GlobalVarManagerDic[master.DeviceId];
            }
            foreach (NetworkNodeInfo node in connectedDevModels ?? new List<NetworkNodeInfo>())
                AddExecute(node, dataExNetworkInfo?.CANopenNetworkInfos);
        }

        public bool CanAddExecute(NetworkNodeInfo networkNodeInfo)
        {
            return networkNodeInfo != null && !networkNodeInfo.IsMaster && DataList.All(d => d.SelectedSlaveDeviceName?.DeviceID != networkNodeInfo.DeviceId);
        }

        public void AddExecute(NetworkNodeInfo networkNodeInfo) => AddExecute(networkNodeInfo, dataExNetworkInfo?.CANopenNetworkInfos);

        /// <summary>Adds the row of a slave found in the CANopen network (by its device ID).</summary>
        public void AddExecute(NetworkNodeInfo networkNodeInfo, CANopenNetwork canopenNetwork)
        {
            CANopenSlave slave = null;
            if (!CanAddExecute(networkNodeInfo) || canopenNetwork == null || !canopenNetwork.GetSlave(networkNodeInfo.DeviceId, ref slave))
                return;
            var data = new CANopenData
            {
                CANopenSlaveInfo = slave,
                SlaveEdsName = slave.EdsFileName,
                StationAddress = slave.NodeId,
                DeviceDescription = networkNodeInfo.DeviceDescription,
                GlobalVarManager = MasterDevInfo.GlobalVarManager,
                SlaveDeviceNameItemList = new ObservableCollection<DeviceNameItem> { new DeviceNameItem(networkNodeInfo.DeviceName, networkNodeInfo.DeviceId) },
            };
            data.SelectedSlaveDeviceName = data.SlaveDeviceNameItemList[0];
            data.SetDefaultConfig(true, MasterDevInfo);
            data.CANopenDataChangedEvent += (s, e) => OnDataChangedEvent?.Invoke();
            DataList.Add(data);
            RefreshRowNumber();
            SelectRow = data;
            OnDataChangedEvent?.Invoke();
        }

        public void DeleteExecute(string deviceID)
        {
            foreach (CANopenData data in DataList.Where(d => d.SelectedSlaveDeviceName?.DeviceID == deviceID).ToList())
                RemoveRow(data);
            OnDataChangedEvent?.Invoke();
        }

        /// <summary>A removed row takes its tags off the slave and stops exchanging data.</summary>
        private void RemoveRow(CANopenData data)
        {
            if (data.IsTagEnable)
                data.RemoveTag();
            if (data.CANopenSlaveInfo != null)
                data.CANopenSlaveInfo.EnableDataExchangement = false;
            DataList.Remove(data);
            RefreshRowNumber();
            SelectRow = DataList.LastOrDefault();
        }

        private void RefreshRowNumber()
        {
            for (int i = 0; i < DataList.Count; i++)
                DataList[i].RowNumber = i;
        }

        public void DeleteAllConnections()
        {
            foreach (CANopenData data in DataList.ToList())
                RemoveRow(data);
        }

        /// <summary>Empties the master's CANopen tag table.</summary>
        public void ClearVariableTable()
        {
            var sheet = MasterDevInfo.GlobalVarManager?.GlobalVarWorkSheetList.FirstOrDefault(s => s is CanOpenGlobalVarWorkSheet);
            sheet?.RemoveAllVariables();
        }

        #endregion

        #region Commands

        public ICommand AddCommand => addCommand ?? (addCommand = DelegateCommandFactory.Create(
            new Action(() => (ConnectedDevModels ?? new List<NetworkNodeInfo>()).ForEach(AddExecute)),
            new Func<bool>(() => !IsOnline && ConnectedDevModels?.Any(CanAddExecute) == true)));

        public ICommand DeleteCommand => deleteCommand ?? (deleteCommand = DelegateCommandFactory.Create(
            new Action(() => { if (SelectRow is CANopenData row) { RemoveRow(row); OnDataChangedEvent?.Invoke(); } }),
            new Func<bool>(() => !IsOnline && SelectRow is CANopenData)));

        public ICommand CutCommand => cutCommand ?? (cutCommand = DelegateCommandFactory.Create(
            new Action(() => { CopyCommand.Execute(null); DeleteCommand.Execute(null); }), new Func<bool>(() => !IsOnline && SelectRow is CANopenData)));

        public ICommand CopyCommand => copyCommand ?? (copyCommand = DelegateCommandFactory.Create(
            new Action(() => { copiedRows.Clear(); if (SelectRow is CANopenData row) copiedRows.Add(row); }), new Func<bool>(() => SelectRow is CANopenData)));

        /// <summary>A slave has one row, so pasting brings back a copied row that was removed.</summary>
        public ICommand PasteCommand => pasteCommand ?? (pasteCommand = DelegateCommandFactory.Create(
            new Action(() =>
            {
                foreach (CANopenData row in copiedRows.Where(r => !DataList.Contains(r)).ToList())
                {
                    row.CANopenSlaveInfo.EnableDataExchangement = true;
                    DataList.Add(row);
                }
                RefreshRowNumber();
                OnDataChangedEvent?.Invoke();
            }),
            new Func<bool>(() => !IsOnline && copiedRows.Any(r => !DataList.Contains(r)))));

        public ICommand UpCommand => upCommand ?? (upCommand = DelegateCommandFactory.Create(new Action(() => Move(-1)), new Func<bool>(() => SelectRow is CANopenData d && DataList.IndexOf(d) > 0)));

        public ICommand DownCommand => downCommand ?? (downCommand = DelegateCommandFactory.Create(new Action(() => Move(1)), new Func<bool>(() => SelectRow is CANopenData d && DataList.IndexOf(d) < DataList.Count - 1)));

        private void Move(int step)
        {
            if (!(SelectRow is CANopenData row))
                return;
            int index = DataList.IndexOf(row);
            DataList.Move(index, index + step);
            RefreshRowNumber();
            OnDataChangedEvent?.Invoke();
        }

        public ICommandHandler GetCommandHandler(CommandViewModel command) => DataExCommandRouter.GetCommandHandler(this, command);

        #endregion

        #region Download / online

        /// <summary>The CANopen network and the tags of the enabled rows with their master addresses.</summary>
        public bool DataExDownloadExecute(out object outputData)
        {
            var info = new DataExTableInfo.CANopenInfo { canopenNetwork = dataExNetworkInfo?.CANopenNetworkInfos, MasterPortNumber = dataExNetworkInfo?.MasterPortId ?? 0 };
            bool result = true;
            foreach (CANopenData data in DataList.Where(d => d.IsDataExEnable && d.CANopenSlaveInfo != null))
            {
                foreach (var mapping in data.CANopenSlaveInfo.TxPdos.Concat(data.CANopenSlaveInfo.RxPdos).SelectMany(p => p.PdoMappings).Where(m => !string.IsNullOrEmpty(m.TagName)))
                {
                    Tag.Variable variable = null;
                    if (MasterDevInfo.GlobalVarManager?.TryGetVariableByName(mapping.TagName, out variable) == true)
                        info.AddTag(mapping.TagName, variable.Address);
                    else
                        result = false;
                }
            }
            outputData = new DataExTableInfo(DataExTableInfo.FieldbusType.CANopen) { DataExInfo = info };
            return result;
        }

        public void DataExRecoverUploadDataExecute(DataExTableInfo dataInfo)
        {
            // the CANopen configuration comes back through the network topology; the rows follow its slaves
            OnDataChangedEvent?.Invoke();
        }

        public void GetMasterDeviceInfo(ref string deviceId, ref string portID, ref string deviceName, ref string fieldbusType)
        {
            deviceId = MasterDevInfo.MasterDeviceId;
            portID = MasterDevInfo.SelectedPortId;
            deviceName = MasterDevInfo.DeviceName;
            fieldbusType = FieldbusType.CANopen.ToString();
        }

        public void UpdateNwInfo(string devID, int portID, string newNwInfo)
        {
            foreach (CANopenData data in DataList.Where(d => d.SelectedSlaveDeviceName?.DeviceID == devID))
                if (uint.TryParse(newNwInfo, out uint nodeId))
                    data.StationAddress = nodeId;
        }

        public void UpdateDeviceName(string deviceID, string deviceName)
        {
            if (MasterDevInfo.MasterDeviceId == deviceID)
                MasterDevInfo.DeviceName = deviceName;
            foreach (CANopenData data in DataList)
                foreach (DeviceNameItem item in data.SlaveDeviceNameItemList?.Where(i => i.DeviceID == deviceID) ?? Enumerable.Empty<DeviceNameItem>())
                    item.DisplayName = deviceName;
        }

        public void UpdateStartMode(byte startMode)
        {
            var mode = MasterDevInfo.StartModeList?.FirstOrDefault(m => Convert.ToByte(m.Value) == startMode);
            if (mode != null)
                MasterDevInfo.StartMode = mode;
        }

        public void OnlineModeTrigger(bool isOnline, CommProcessManager CommunicationProcessMgr, DeviceInfoObject DeviceInfoObject = null)
        {
            IsOnline = isOnline;
        }

        public bool IsTheSameConfigSettingFromDevice(CommProcessManager CommunicationProcessMgr) => true;

        public void UpdateDataInfo(string oldDeviceID, string newDeviceID = "")
        {
            if (string.IsNullOrEmpty(newDeviceID))
                DeleteExecute(oldDeviceID);
        }

        public bool? PreCheckForDownload(out string msg)
        {
            bool ok = DataExDownloadExecute(out _);
            msg = ok ? string.Empty : FieldbusType.CANopen + " " + UIFramework.UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_DATA_EXCHANGE_TABLE_DATA_TRANSFORM_FORMAT_ERROR");
            return ok;
        }

        public int GetQuantityOfDataExchangeTable() => DataList.Count;

        public void RefreshRowNumberByMultiPort(int quantity)
        {
            for (int i = 0; i < DataList.Count; i++)
                DataList[i].RowNumber = i + quantity;
        }

        #endregion

        #region Project file (the rows live in the CANopen network of the topology)

        public void AppendXml(object directorySource) { }

        public void LoadXml(object directorySource) { }

        public void Load(object structure) { }

        public object GetProjectstructure() => null;

        #endregion
    }
}
