using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using EnumData = PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using FieldbusType = PelreLin.DranoVel.ProjectFile.Latest.FieldbusType;
using IDeviceDescription = PelreLin.DranoVel.Product.DDF.IDeviceDescription;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus
{
    /// <summary>
    /// The Modbus commands of one master port: each row reads from and writes to a slave (a device
    /// of the topology or a standard Modbus device type) between master and slave registers.
    /// </summary>
    public abstract class ModbusTable<TData> : ModbusTableBase, IModbusTableManager where TData : ModbusData, new()
    {
        /// <summary>Most command rows one master port holds when its description gives no count.</summary>
        public const int DefaultMaxCommands = 100;

        protected readonly FieldbusType fieldbusType;
        private ObservableCollection<TData> dataList = new ObservableCollection<TData>();
        private ObservableCollection<TData> backupDataList = new ObservableCollection<TData>();
        private readonly List<TData> copiedRows = new List<TData>();
        private readonly List<NetworkNodeInfo> slaveNodes = new List<NetworkNodeInfo>();
        private ObservableCollection<DeviceNameItem> slaveDeviceNameList = new ObservableCollection<DeviceNameItem>();

        protected ModbusTable(FieldbusType fieldbusType)
        {
            this.fieldbusType = fieldbusType;
        }

        public CustomDictionary<string, GlobalVarManager> GlobalVarManagerDic { get; set; }

        public bool IsShowStartMode => fieldbusType == FieldbusType.Modbus;

        public string UsedTcpQuantity { get; set; }

        public string UsedCommandQuantity { get; set; }

        public event Action<KeyValuePair<(string DeviceID, int PortID, FieldbusType FbType), ObservableCollection<OnlineData>>> OnlineStatusEvent;
        public event Action OnDataChangedEvent;
        public event Action<string, FieldbusType> RefreshTableRowNumberEvent;
        public event Func<string, string, FieldbusType, List<object>> GetAllTableEvent;
        public event Action<string, FieldbusType, byte> SyncMultiPortStartModeEvent;
        public event Func<string, EnumData.DeviceData.Ethernet2_OperatingMode> GetEthernet2OperatingModeEvent;

        #region Row hooks of the table kinds

        /// <summary>The slave's address on the row: IP (Modbus TCP) or station (Modbus RTU).</summary>
        protected abstract void SetSlaveAddress(TData row, NetworkNodeInfo slave);

        protected abstract void SetDefaultConfig(TData row, IDeviceDescription deviceDescription);

        /// <summary>The rows in the controller's form, into dataInfo.DataExInfo.</summary>
        protected abstract bool ToFirmwareRows(List<TData> rows, DataExTableInfo dataInfo);

        protected abstract IEnumerable<TData> FromFirmwareRows(DataExTableInfo dataInfo, Func<TData> newRow);

        protected abstract void RowAppendXml(TData row, XElement device);

        protected abstract void RowLoadXml(TData row, XElement item);

        protected abstract object RowAppend(TData row);

        protected abstract void RowLoad(TData row, object item);

        #endregion

        #region Master / slaves

        public void SetMasterDevInfo(NetworkNodeInfo networkNodeInfo, string portID, Func<string, string> getCPUNameOfTheModuleEvent)
        {
            MasterDevInfo.MasterDeviceId = networkNodeInfo.DeviceId;
            MasterDevInfo.DeviceName = networkNodeInfo.DeviceName;
            MasterDevInfo.MasterProductName = networkNodeInfo.ProductType;
            MasterDevInfo.DeviceDescription = networkNodeInfo.DeviceDescription;
            MasterDevInfo.ControllerModule = networkNodeInfo.ControllerModule;
            MasterDevInfo.SelectedPortId = portID;
            MasterDevInfo.CurFieldbusType = fieldbusType;
            MasterDevInfo.GetCPUNameOfTheModuleEvent = getCPUNameOfTheModuleEvent;
            if (MasterDevInfo.MaxIOConnections <= 0)
                MasterDevInfo.MaxIOConnections = DefaultMaxCommands;
            if (GlobalVarManagerDic != null && GlobalVarManagerDic.ContainsKey(networkNodeInfo.DeviceId))
                MasterDevInfo.GlobalVarManager = GlobalVarManagerDic[networkNodeInfo.DeviceId];
        }

        /// <summary>A device of the topology joins the slaves the rows can address.</summary>
        public void AddData(NetworkNodeInfo networkNodeInfo)
        {
            if (!CanAddData(networkNodeInfo))
                return;
            slaveNodes.Add(networkNodeInfo);
            slaveDeviceNameList.Add(new DeviceNameItem(networkNodeInfo.DeviceName, networkNodeInfo.DeviceId));
        }

        public bool CanAddData(NetworkNodeInfo networkNodeInfo)
        {
            return networkNodeInfo != null && !networkNodeInfo.IsMaster && slaveNodes.All(n => n.DeviceId != networkNodeInfo.DeviceId);
        }

        public void GetMasterDeviceInfo(ref string deviceId, ref string portID, ref string deviceName, ref string fieldbusType)
        {
            deviceId = MasterDevInfo.MasterDeviceId;
            portID = MasterDevInfo.SelectedPortId;
            deviceName = MasterDevInfo.DeviceName;
            fieldbusType = this.fieldbusType.ToString();
        }

        public void UpdateNwInfo(string devID, int portID, string newNwInfo)
        {
            NetworkNodeInfo node = slaveNodes.FirstOrDefault(n => n.DeviceId == devID);
            foreach (TData row in dataList.Where(r => r.SelectedSlaveDeviceName?.DeviceID == devID))
            {
                if (row is ModbusTcpData tcp) tcp.IPAddress = newNwInfo;
                else if (row is ModbusTcpData_V2 tcp2) tcp2.IPAddress = newNwInfo;
                else if (uint.TryParse(newNwInfo, out uint station)) row.StationAddress = station;
            }
            OnDataChangedEvent?.Invoke();
        }

        public void UpdateDeviceName(string deviceID, string deviceName)
        {
            if (MasterDevInfo.MasterDeviceId == deviceID)
                MasterDevInfo.DeviceName = deviceName;
            foreach (DeviceNameItem item in slaveDeviceNameList.Concat(dataList.SelectMany(r => r.SlaveDeviceNameItemList ?? new ObservableCollection<DeviceNameItem>())).Where(i => i.DeviceID == deviceID))
                item.DisplayName = deviceName;
        }

        public void UpdateStartMode(byte startMode)
        {
            var mode = MasterDevInfo.StartModeList?.FirstOrDefault(m => Convert.ToByte(m.Value) == startMode);
            if (mode == null || mode == MasterDevInfo.StartMode)
                return;
            MasterDevInfo.StartMode = mode;
            SyncMultiPortStartModeEvent?.Invoke(MasterDevInfo.MasterDeviceId, fieldbusType, startMode);
        }

        /// <summary>A device ID that changed is carried into the rows; an empty new ID removes the device and its rows.</summary>
        public void UpdateDataInfo(string oldDeviceID, string newDeviceID = "")
        {
            if (string.IsNullOrEmpty(newDeviceID))
            {
                DeleteData(oldDeviceID);
                slaveNodes.RemoveAll(n => n.DeviceId == oldDeviceID);
                foreach (DeviceNameItem item in slaveDeviceNameList.Where(i => i.DeviceID == oldDeviceID).ToList())
                    slaveDeviceNameList.Remove(item);
                return;
            }
            foreach (TData row in dataList.Where(r => r.SelectedSlaveDeviceName?.DeviceID == oldDeviceID))
                row.SelectedSlaveDeviceName = new DeviceNameItem(row.SelectedSlaveDeviceName.DisplayName, newDeviceID);
        }

        #endregion

        #region Rows

        public object GetDataExTbList() => dataList;

        public void SetBackupDataExTbList() => backupDataList = new ObservableCollection<TData>(dataList);

        public object GetBackupDataExTbList() => backupDataList;

        public bool CanAddData() => dataList.Count < Math.Max(1, MasterDevInfo.MaxIOConnections) && (slaveNodes.Count > 0 || SlaveDeviceManager?.CurSupportedSlaveDeviceTypeList?.Count > 0);

        /// <summary>A new row addresses the first slave of the topology (else the first standard device type).</summary>
        public object AddData()
        {
            if (!CanAddData())
                return null;
            TData row = NewRow(slaveNodes.FirstOrDefault());
            AddRow(row);
            return row;
        }

        public object AddData(NetworkNodeInfo networkNodeInfo, ObservableCollection<DeviceNameItem> devNameList, bool isSyncAddDevice = false)
        {
            AddData(networkNodeInfo);
            if (!CanAddData())
                return null;
            TData row = NewRow(networkNodeInfo);
            if (devNameList != null)
                row.SlaveDeviceNameItemList = devNameList;
            AddRow(row);
            return row;
        }

        private TData NewRow(NetworkNodeInfo slave)
        {
            // a new command exchanges word registers until the user picks another data type
            var row = new TData { IsDataExEnable = true, SelectedReadDataType = nameof(Product.DDF.Parser.Type.WORD), SelectedWriteDataType = nameof(Product.DDF.Parser.Type.WORD) };
            var names = new ObservableCollection<DeviceNameItem>(slaveDeviceNameList.Select(i => i.DeepClone()));
            if (SlaveDeviceManager != null)
                SetDefaultSlaveDeviceNameList(ref names);
            row.SlaveDeviceNameItemList = names;
            row.GetMasterDeviceInformationEvent += GetMasterDeviceInformationEvent;
            SetSlave(row, slave, slave == null ? SlaveDeviceManager?.CurSupportedSlaveDeviceTypeList?.FirstOrDefault() : null);
            return row;
        }

        /// <summary>Points the row at a topology device or a standard slave type and takes its default registers.</summary>
        private void SetSlave(TData row, NetworkNodeInfo slave, ISlaveDevice slaveDevice)
        {
            string id = slave?.DeviceId ?? slaveDevice?.KeyID;
            row.SelectedSlaveDeviceName = row.SlaveDeviceNameItemList.FirstOrDefault(i => i.DeviceID == id);
            row.SlaveDevice = slaveDevice;
            if (slave != null)
                SetSlaveAddress(row, slave);
            if (slaveDevice != null)
                slaveDevice.SetSlaveDeviceModbusAddress();
            // master registers from the master's description, slave registers from the slave type or the slave's description
            var slaveTables = slave?.DeviceDescription is Product.DDF.DeviceDescription slaveDdf ? DDFDeviceParser.GetSlaveRegisterTable(slaveDdf) : null;
            row.RegisterTables = new PelreLin.DIAStudio.Configuration.DataExchangeTable.RegisterTables
            {
                ReadLocalRegTableList = MasterDevInfo.ReadLocalRegTableList ?? new List<Product.DDF.Parser.RegisterUnit>(),
                WriteLocalRegTableList = MasterDevInfo.WriteLocalRegTableList ?? new List<Product.DDF.Parser.RegisterUnit>(),
                ReadRemoteRegTableList = slaveDevice?.ReadRemoteRegTableList ?? slaveTables?.Item1 ?? new List<Product.DDF.Parser.RegisterUnit>(),
                WriteRemoteRegTableList = slaveDevice?.WriteRemoteRegTableList ?? slaveTables?.Item2 ?? new List<Product.DDF.Parser.RegisterUnit>(),
            };
            SetDefaultConfig(row, slave?.DeviceDescription);
        }

        private void AddRow(TData row)
        {
            dataList.Add(row);
            RefreshDataExTblListRowNumber();
            OnDataChangedEvent?.Invoke();
        }

        public object SetCorrespondingDataInfoByDeviceName(object selectRow)
        {
            if (!(selectRow is TData row) || row.SelectedSlaveDeviceName == null)
                return selectRow;
            string id = row.SelectedSlaveDeviceName.DeviceID;
            SetSlave(row, slaveNodes.FirstOrDefault(n => n.DeviceId == id),
                SlaveDeviceManager?.CurSupportedSlaveDeviceTypeList?.FirstOrDefault(d => d.KeyID == id));
            OnDataChangedEvent?.Invoke();
            return row;
        }

        public void DeleteAllData()
        {
            dataList.Clear();
            OnDataChangedEvent?.Invoke();
        }

        public object DeleteData(List<object> selectRows)
        {
            object next = null;
            foreach (TData row in selectRows.OfType<TData>().ToList())
                next = DeleteRowItem(dataList, row);
            RefreshDataExTblListRowNumber();
            OnDataChangedEvent?.Invoke();
            return next;
        }

        public object DeleteData(string deviceName)
        {
            return DeleteData(dataList.Where(r => r.SelectedSlaveDeviceName?.DeviceID == deviceName || r.SelectedSlaveDeviceName?.DisplayName == deviceName).Cast<object>().ToList());
        }

        public bool CanDeleteData() => dataList.Count > 0 && !IsOnline;

        public void MoveDownData(object selectedRows) => Move(selectedRows, 1);

        public bool CanMoveDownData(object selectedRows) => selectedRows is TData row && dataList.IndexOf(row) >= 0 && dataList.IndexOf(row) < dataList.Count - 1;

        public void MoveUpData(object selectedRows) => Move(selectedRows, -1);

        public bool CanMoveUpData(object selectedRows) => selectedRows is TData row && dataList.IndexOf(row) > 0;

        private void Move(object selectedRow, int step)
        {
            if (!(selectedRow is TData row) || dataList.IndexOf(row) + step < 0 || dataList.IndexOf(row) + step >= dataList.Count)
                return;
            dataList.Move(dataList.IndexOf(row), dataList.IndexOf(row) + step);
            RefreshDataExTblListRowNumber();
            OnDataChangedEvent?.Invoke();
        }

        public void CutData(List<object> selectRows)
        {
            CopyData(selectRows);
            DeleteData(selectRows);
        }

        public bool CanCutData() => CanDeleteData();

        public void CopyData(List<object> selectRows)
        {
            copiedRows.Clear();
            copiedRows.AddRange(selectRows.OfType<TData>());
        }

        public bool CanCopyData() => dataList.Count > 0;

        /// <summary>A pasted row is a new row of the same slave with the copied registers and lengths.</summary>
        public void PasteData()
        {
            foreach (TData copied in copiedRows)
            {
                if (!CanAddData())
                    break;
                string id = copied.SelectedSlaveDeviceName?.DeviceID;
                TData row = NewRow(slaveNodes.FirstOrDefault(n => n.DeviceId == id));
                row.ReadLocalReg = copied.ReadLocalReg;
                row.WriteLocalReg = copied.WriteLocalReg;
                row.ReadRemoteReg = copied.ReadRemoteReg;
                row.WriteRemoteReg = copied.WriteRemoteReg;
                row.ReadLength = copied.ReadLength;
                row.WriteLength = copied.WriteLength;
                AddRow(row);
            }
        }

        public bool CanPasteData() => copiedRows.Count > 0 && CanAddData();

        public void RefreshDataExTblListRowNumber()
        {
            for (int i = 0; i < dataList.Count; i++)
                dataList[i].RowNumber = i;
            UsedCommandQuantity = dataList.Count.ToString();
            RefreshTableRowNumberEvent?.Invoke(MasterDevInfo.MasterDeviceId, fieldbusType);
        }

        public void RefreshRowNumberByMultiPort(int quantity)
        {
            for (int i = 0; i < dataList.Count; i++)
                dataList[i].RowNumber = i + quantity;
        }

        public int GetQuantityOfDataExchangeTable() => dataList.Count;

        #endregion

        #region Download / upload / online

        public bool ToFirmwareData(out DataExTableInfo dataInfo)
        {
            dataInfo = new DataExTableInfo(fieldbusType == FieldbusType.Modbus ? DataExTableInfo.FieldbusType.Modbus
                : this is ModbusTcpTable_V2 ? DataExTableInfo.FieldbusType.ModbusTcp_V2 : DataExTableInfo.FieldbusType.ModbusTcp);
            return dataList.All(r => r.IsValidSWStruct()) & ToFirmwareRows(dataList.ToList(), dataInfo);
        }

        public void ToUserData(DataExTableInfo dataInfo)
        {
            dataList.Clear();
            foreach (TData row in FromFirmwareRows(dataInfo, () => NewRow(null)))
                dataList.Add(row);
            RefreshDataExTblListRowNumber();
            OnDataChangedEvent?.Invoke();
        }

        public bool? PreCheckForDownload(out string msg)
        {
            var bad = dataList.Where(r => !r.IsValidSWStruct()).ToList();
            msg = string.Join("\n", bad.Select(r => fieldbusType + " " + UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_DATA_EXCHANGE_TABLE_DATA_TRANSFORM_FORMAT_ERROR") + ", "
                + UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_UI_NUMBER") + " " + r.RowNumber));
            return bad.Count == 0;
        }

        public void OnlineModeTrigger(bool isOnline, CommProcessManager CommunicationProcessMgr, DeviceInfoObject DeviceInfoObject = null)
        {
            IsOnline = isOnline;
            CommunicationProcessMgr_ = isOnline ? CommunicationProcessMgr : null;
            IsDisplayedMonitorStatus = isOnline;
            IsDisplayedErrorDescription = isOnline;
            IsEnableGridControl = !isOnline;
        }

        private CommProcessManager CommunicationProcessMgr_;

        public bool IsTheSameConfigSettingFromDevice(CommProcessManager CommunicationProcessMgr) => !IsDiffConfigFromDevice;

        #endregion

        #region Project file

        /// <summary>Adds the port's NetworkDevice element with an Item per row.</summary>
        public void AppendXml(object source)
        {
            if (!(source is XElement parent))
                return;
            var device = new XElement(DataExchangeTableOpenXMLTag.NetworkDevice,
                new XAttribute(DataExchangeTableOpenXMLTag.DeviceName, MasterDevInfo.DeviceName ?? string.Empty),
                new XAttribute(DataExchangeTableOpenXMLTag.DeviceId, MasterDevInfo.MasterDeviceId ?? string.Empty),
                new XAttribute(DataExchangeTableOpenXMLTag.PortID, MasterDevInfo.SelectedPortId ?? string.Empty),
                new XAttribute(DataExchangeTableOpenXMLTag.FieldbusType, fieldbusType),
                new XAttribute(DataExchangeTableOpenXMLTag.StartMode, MasterDevInfo.StartMode?.Value.ToString() ?? string.Empty));
            foreach (TData row in dataList)
                RowAppendXml(row, device);
            parent.Add(device);
        }

        public object Append()
        {
            var device = new Project_exNetworkDevice
            {
                DeviceName = MasterDevInfo.DeviceName,
                DeviceId = MasterDevInfo.MasterDeviceId,
                PortID = MasterDevInfo.SelectedPortId,
                FieldbusType = fieldbusType,
            };
            if (MasterDevInfo.StartMode != null)
                device.StartMode = MasterDevInfo.StartMode.Value;
            foreach (TData row in dataList)
                device.ItemList.Add(RowAppend(row) as Project_exItem);
            return device;
        }

        public void LoadXml(object source, bool isNeedUpdateRWLocalRegister = false)
        {
            if (!(source is XElement element))
                return;
            XElement device = element.Name == DataExchangeTableOpenXMLTag.NetworkDevice ? element
                : element.Descendants(DataExchangeTableOpenXMLTag.NetworkDevice).FirstOrDefault(d => d.Attribute(DataExchangeTableOpenXMLTag.DeviceId)?.Value == MasterDevInfo.MasterDeviceId
                    && (d.Attribute(DataExchangeTableOpenXMLTag.PortID)?.Value ?? string.Empty) == (MasterDevInfo.SelectedPortId ?? string.Empty));
            if (device == null)
                return;
            dataList.Clear();
            foreach (XElement item in device.Elements(DataExchangeTableOpenXMLTag.Item))
            {
                string id = FileldbusType.Modbus.Model.ModbusTable_FileCompatibility.ModbusTableDataExchangeTableOpenXMLTag_ItemDeviceIdConverter(item.Attribute(DataExchangeTableOpenXMLTag.DeviceId)?.Value);
                TData row = NewRow(slaveNodes.FirstOrDefault(n => n.DeviceId == id));
                RowLoadXml(row, item);
                dataList.Add(row);
            }
            RefreshDataExTblListRowNumber();
        }

        public void Load(object source, bool isNeedUpdateRWLocalRegister = false)
        {
            if (!(source is Project_exNetworkDevice device))
                return;
            dataList.Clear();
            foreach (Project_exItem item in device.ItemList)
            {
                TData row = NewRow(slaveNodes.FirstOrDefault(n => n.DeviceId == item.DeviceId));
                RowLoad(row, item);
                dataList.Add(row);
            }
            RefreshDataExTblListRowNumber();
        }

        #endregion
    }

    /// <summary>Modbus TCP commands of a master port (also the serial Modbus table, whose rows address a station).</summary>
    public class ModbusTcpTable : ModbusTable<ModbusTcpData>
    {
        public ModbusTcpTable(FieldbusType fieldbusType = FieldbusType.ModbusTcp) : base(fieldbusType) { }

        protected override void SetSlaveAddress(ModbusTcpData row, NetworkNodeInfo slave)
        {
            var info = slave.NetworkInfoCollectionDict.Values.SelectMany(c => c).FirstOrDefault(n => n.FieldbusType == fieldbusType);
            if (fieldbusType == FieldbusType.Modbus)
                row.StationAddress = uint.TryParse(info?.StationInfo, out uint station) ? station : 1;
            else
                row.IPAddress = info?.IPAddress ?? slave.NetworkInfoCollectionDict.Values.SelectMany(c => c).FirstOrDefault(n => !string.IsNullOrEmpty(n.IPAddress))?.IPAddress ?? "127.0.0.1";
        }

        protected override void SetDefaultConfig(ModbusTcpData row, IDeviceDescription deviceDescription) => row.SetDefaultConfig(deviceDescription, MasterDevInfo);

        protected override bool ToFirmwareRows(List<ModbusTcpData> rows, DataExTableInfo dataInfo)
        {
            var blocks = new List<DataExTableInfo.ModbusTCPInfo.Data>();
            foreach (ModbusTcpData row in rows)
            {
                var block = new DataExTableInfo.ModbusTCPInfo.Data();
                row.SWStructToFWStruct(ref block, MasterDevInfo.MasterProductName);
                blocks.Add(block);
            }
            byte startMode = MasterDevInfo.StartMode == null ? (byte)0 : Convert.ToByte(MasterDevInfo.StartMode.Value);
            int port = int.TryParse(MasterDevInfo.SelectedPortId, out int p) ? p : 0;
            if (dataInfo.DataExInfo is DataExTableInfo.ModbusTCPInfo tcpInfo)
                tcpInfo.SetData(blocks, startMode, port);
            else if (dataInfo.DataExInfo is DataExTableInfo.ModbusInfo rtuInfo)
                rtuInfo.SetData(blocks.Select(CopyFields<DataExTableInfo.ModbusInfo.Data>).ToList(), startMode, port);
            else
                return false;
            return true;
        }

        protected override IEnumerable<ModbusTcpData> FromFirmwareRows(DataExTableInfo dataInfo, Func<ModbusTcpData> newRow)
        {
            IEnumerable<DataExTableInfo.ModbusTCPInfo.Data> blocks = (dataInfo?.DataExInfo as DataExTableInfo.ModbusTCPInfo)?.DataList
                ?? (dataInfo?.DataExInfo as DataExTableInfo.ModbusInfo)?.DataList?.Select(CopyFields<DataExTableInfo.ModbusTCPInfo.Data>)
                ?? Enumerable.Empty<DataExTableInfo.ModbusTCPInfo.Data>();
            foreach (var block in blocks)
            {
                ModbusTcpData row = newRow();
                row.FWStructToSWStruct(block, MasterDevInfo.MasterProductName);
                yield return row;
            }
        }

        /// <summary>The serial and the TCP command blocks carry the same fields; copies those of the same name.</summary>
        private static T CopyFields<T>(object source) where T : new()
        {
            var target = new T();
            foreach (var field in typeof(T).GetFields())
            {
                var from = source.GetType().GetField(field.Name);
                if (from != null && field.FieldType == from.FieldType && !field.IsInitOnly)
                    field.SetValue(target, from.GetValue(source));
            }
            foreach (var property in typeof(T).GetProperties().Where(x => x.CanWrite))
            {
                var from = source.GetType().GetProperty(property.Name);
                if (from != null && property.PropertyType == from.PropertyType && from.CanRead)
                    property.SetValue(target, from.GetValue(source));
            }
            return target;
        }

        protected override void RowAppendXml(ModbusTcpData row, XElement device) => row.AppendXml(device);

        protected override void RowLoadXml(ModbusTcpData row, XElement item) => row.LoadXml(item);

        protected override object RowAppend(ModbusTcpData row) => row.Append();

        protected override void RowLoad(ModbusTcpData row, object item) => row.Load(item);
    }

    /// <summary>Modbus TCP commands in the second structure version (the controller keeps the DUT address of the table).</summary>
    public class ModbusTcpTable_V2 : ModbusTable<ModbusTcpData_V2>
    {
        /// <summary>The DataExchStructVersion of a network whose Modbus TCP table has this structure.</summary>
        public const int DataExchangeStructureVersion = 2;

        public ModbusTcpTable_V2() : base(FieldbusType.ModbusTcp) { }

        protected override void SetSlaveAddress(ModbusTcpData_V2 row, NetworkNodeInfo slave)
        {
            row.IPAddress = slave.NetworkInfoCollectionDict.Values.SelectMany(c => c).FirstOrDefault(n => !string.IsNullOrEmpty(n.IPAddress))?.IPAddress ?? "127.0.0.1";
        }

        protected override void SetDefaultConfig(ModbusTcpData_V2 row, IDeviceDescription deviceDescription) => row.SetDefaultConfig(deviceDescription, MasterDevInfo);

        protected override bool ToFirmwareRows(List<ModbusTcpData_V2> rows, DataExTableInfo dataInfo)
        {
            if (!(dataInfo.DataExInfo is DataExTableInfo.ModbusTCPInfo_V2 info))
                return false;
            var blocks = new List<DataExTableInfo.ModbusTCPInfo_V2.Data>();
            foreach (ModbusTcpData_V2 row in rows)
            {
                var block = new DataExTableInfo.ModbusTCPInfo_V2.Data();
                row.SWStructToFWStruct(ref block, MasterDevInfo.MasterProductName);
                blocks.Add(block);
            }
            uint dutAddr = 0;
            uint.TryParse(new string((MasterDevInfo.Dut?.Address ?? string.Empty).Where(char.IsDigit).ToArray()), out dutAddr);
            info.SetData(blocks, dutAddr);
            info.SetPortNumber(int.TryParse(MasterDevInfo.SelectedPortId, out int port) ? port : 0);
            return true;
        }

        protected override IEnumerable<ModbusTcpData_V2> FromFirmwareRows(DataExTableInfo dataInfo, Func<ModbusTcpData_V2> newRow)
        {
            foreach (var block in (dataInfo?.DataExInfo as DataExTableInfo.ModbusTCPInfo_V2)?.DataList ?? new List<DataExTableInfo.ModbusTCPInfo_V2.Data>())
            {
                ModbusTcpData_V2 row = newRow();
                row.FWStructToSWStruct(block, MasterDevInfo.MasterProductName);
                yield return row;
            }
        }

        protected override void RowAppendXml(ModbusTcpData_V2 row, XElement device) => row.AppendXml(device);

        protected override void RowLoadXml(ModbusTcpData_V2 row, XElement item) => row.LoadXml(item);

        protected override object RowAppend(ModbusTcpData_V2 row) => row.Append();

        protected override void RowLoad(ModbusTcpData_V2 row, object item) => row.Load(item);
    }
}
