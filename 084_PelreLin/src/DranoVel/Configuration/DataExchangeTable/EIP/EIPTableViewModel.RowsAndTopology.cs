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
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Mvvm;
using ASData = PelreLin.DranoVel.Communication.CommProcessMgr.DataExTableInfo.EIPInfo.ASData;
using FieldbusType = PelreLin.DranoVel.ProjectFile.Latest.FieldbusType;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    /// <summary>
    /// The table-manager side of the EIP scanner table: slave templates from the topology, row
    /// editing commands, download/upload conversion and the project file.
    /// </summary>
    public partial class EIPTableViewModel
    {
        #region Commands

        public ICommand DeleteCommand => deleteCommand ?? (deleteCommand = DelegateCommandFactory.Create(new Action(() => DeleteData(GetSelectedRows())), new Func<bool>(() => GetSelectedRows().Count > 0)));

        public ICommand CutCommand => cutCommand ?? (cutCommand = DelegateCommandFactory.Create(new Action(() => { CopyRows(); DeleteData(GetSelectedRows()); }), new Func<bool>(() => GetSelectedRows().Count > 0)));

        public ICommand CopyCommand => copyCommand ?? (copyCommand = DelegateCommandFactory.Create(new Action(CopyRows), new Func<bool>(() => GetSelectedRows().Count > 0)));

        public ICommand PasteCommand => pasteCommand ?? (pasteCommand = DelegateCommandFactory.Create(new Action(PasteRows), new Func<bool>(() => CopiedRowHandles?.Count > 0 && CanAddExecute())));

        public ICommand UpCommand => upCommand ?? (upCommand = DelegateCommandFactory.Create(new Action(() => MoveRow(-1)), new Func<bool>(() => SelectRow is EIPData d && DataList.IndexOf(d) > 0)));

        public ICommand DownCommand => downCommand ?? (downCommand = DelegateCommandFactory.Create(new Action(() => MoveRow(1)), new Func<bool>(() => SelectRow is EIPData d && DataList.IndexOf(d) >= 0 && DataList.IndexOf(d) < DataList.Count - 1)));

        public ICommandHandler GetCommandHandler(CommandViewModel command) => DataExCommandRouter.GetCommandHandler(this, command);

        private List<object> GetSelectedRows()
        {
            var rows = SelectRows.OfType<EIPData>().Cast<object>().ToList();
            if (rows.Count == 0 && SelectRow is EIPData row)
                rows.Add(row);
            return rows;
        }

        private void CopyRows()
        {
            CopiedRowHandles = new ObservableCollection<EIPData>(GetSelectedRows().Cast<EIPData>().Select(d => d.DeepClone()));
        }

        private void PasteRows()
        {
            foreach (EIPData copied in CopiedRowHandles.ToList())
            {
                if (!CanAddExecute())
                    break;
                AddRow(copied.DeepClone());
            }
            ViewModel_OnDataChangedEvent();
        }

        private void MoveRow(int step)
        {
            if (!(SelectRow is EIPData row))
                return;
            int index = DataList.IndexOf(row);
            if (index + step < 0 || index + step >= DataList.Count)
                return;
            DataList.Move(index, index + step);
            RefreshDataExTblListRowNumber();
            SelectRow = row;
            ViewModel_OnDataChangedEvent();
        }

        private void AddRow(EIPData newData)
        {
            newData.SubscribePropertyChangedEvent(newData);
            SubscribeEIP_DataEvent(newData);
            DataList.Add(newData);
            newData.RowNumber = DataList.IndexOf(newData);
            SelectRow = newData;
        }

        /// <summary>
        /// A row can be added while the master has templates of slaves and the connections are not
        /// all used.
        /// </summary>
        private bool CanAddExecute()
        {
            return !IsOnline && BackupDataList?.Count > 0 && DataList != null
                && (MasterDevInfo == null || MasterDevInfo.MaxIOConnections <= 0 || DataList.Count < MasterDevInfo.MaxIOConnections);
        }

        /// <summary>Adds a row for a variable dropped on the table; its name becomes the consumed tag when the row supports tags.</summary>
        public void AddData(Variable variable)
        {
            int count = DataList.Count;
            AddExecute();
            if (variable == null || DataList.Count == count)
                return;
            EIPData row = DataList.Last();
            if (row.IsSupportTagMode() && row.IsTagEditable(false))
            {
                row.IsTagEnable = true;
                if (!row.ConsumedTagList.Contains(variable.Name))
                    row.ConsumedTagList.Add(variable.Name);
                row.SelectedConsumedTag = variable.Name;
            }
        }

        #endregion

        #region Rows

        public void DeleteData(List<object> selectRows)
        {
            foreach (EIPData row in selectRows.OfType<EIPData>().ToList())
            {
                UnsubscribeEIP_DataEvent(row);
                DataList.Remove(row);
                SelectRows.Remove(row);
                row.ClearData();
            }
            SelectRow = DataList.LastOrDefault();
            RefreshDataExTblListRowNumber();
            RefreshTableRowNumberEvent?.Invoke(MasterDevInfo?.MasterDeviceId, FieldbusType.EtherNetIP);
            ViewModel_OnDataChangedEvent();
        }

        public void RefreshDataExTblListRowNumber(ObservableCollection<EIPData> dataList = null)
        {
            dataList = dataList ?? DataList;
            for (int i = 0; i < dataList.Count; i++)
                dataList[i].RowNumber = i;
        }

        /// <summary>The row takes the settings of the template of the device chosen for it.</summary>
        public void SelectedDeviceNameChanged(object selectedRow)
        {
            if (!(selectedRow is EIPData row) || row.SelectedSlaveDeviceName == null)
                return;
            EIPData template = BackupDataList.FirstOrDefault(b => b.SelectedSlaveDeviceName?.DeviceID == row.SelectedSlaveDeviceName.DeviceID);
            int index = DataList.IndexOf(row);
            if (template == null || index < 0)
                return;
            EIPData newData = template.DeepClone();
            UnsubscribeEIP_DataEvent(row);
            newData.SubscribePropertyChangedEvent(newData);
            SubscribeEIP_DataEvent(newData);
            DataList[index] = newData;
            newData.RowNumber = index;
            SelectRow = newData;
            ViewModel_OnDataChangedEvent();
        }

        /// <summary>An AS00SCM RTU module may stand in one row only.</summary>
        public bool IsSelectedDeviceNameCanBeUsed(EIPData rowData, string displayName)
        {
            EIPData template = BackupDataList.FirstOrDefault(b => b.SelectedSlaveDeviceName?.DisplayName == displayName);
            if (template == null || !template.IsAS00SCM_RTU_Module())
                return true;
            return !DataList.Any(d => d != rowData && d.SelectedSlaveDeviceName?.DisplayName == displayName);
        }

        /// <summary>
        /// Reports rows whose slave is not supported by the master (all rows, or those of deviceID).
        /// </summary>
        public void CheckSlaveDeviceHasSupport(string deviceID = null)
        {
            foreach (EIPData data in DataList.Where(d => deviceID == null || d.SelectedSlaveDeviceName?.DeviceID == deviceID))
            {
                if (data.IsDataFormatSupport)
                    continue;
                string content = string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_CONNECTION_NOT_SUPPORT_MASTER_REGISTER_TYPE"), data.SelectedSlaveDeviceName?.DisplayName);
                ErrorListManager.AddItem(ErrorListType.ErrorList, ErrorListItemType.Level0, content, UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable"), MasterDevInfo?.DeviceName ?? string.Empty, string.Empty);
            }
        }

        /// <summary>The IPs and rows of every EIP table of the master (both ports in double-port mode).</summary>
        private void DoubleEipPortGetAllTable(ref List<string> ipGroup, ref List<ASData> asData)
        {
            List<object> tables = GetAllTableEvent?.Invoke(MasterDevInfo.MasterDeviceId, MasterDevInfo.SelectedPortId, FieldbusType.EtherNetIP) ?? new List<object> { this };
            foreach (object table in tables)
            {
                IEnumerable<EIPData> rows = (table as EIPTableViewModel)?.DataList ?? (table as IEnumerable<EIPData>) ?? Enumerable.Empty<EIPData>();
                foreach (EIPData row in rows)
                {
                    if (!ipGroup.Contains(row.IPAddress))
                        ipGroup.Add(row.IPAddress);
                    var fw = new ASData();
                    if (row.SWStructToFWStruct(ref fw, MasterDevInfo.MasterProductName))
                        asData.Add(fw);
                }
            }
        }

        #endregion

        #region Topology

        public bool CanAddExecute(NetworkNodeInfo networkNodeInfo)
        {
            return networkNodeInfo != null && !networkNodeInfo.IsMaster
                && !string.IsNullOrEmpty(networkNodeInfo.EDSNetworkNodeInfo?.EdsName)
                && !BackupDataList.Any(b => b.SelectedSlaveDeviceName?.DeviceID == networkNodeInfo.DeviceId);
        }

        /// <summary>The master first (its registers and connection count), then a template per slave.</summary>
        public void AddExecute(List<NetworkNodeInfo> connectedDevModels)
        {
            backupDataList = backupDataList ?? new ObservableCollection<EIPData>();
            NetworkNodeInfo master = connectedDevModels?.FirstOrDefault(n => n.IsMaster);
            if (master != null)
            {
                MasterDevInfo.MasterDeviceId = master.DeviceId;
                MasterDevInfo.DeviceName = master.DeviceName;
                MasterDevInfo.MasterProductName = master.ProductType;
                MasterDevInfo.DeviceDescription = master.DeviceDescription;
                MasterDevInfo.SelectedPortId = _dataExNetworkInfo?.MasterPortId.ToString();
                MasterDevInfo.CurFieldbusType = FieldbusType.EtherNetIP;
                if (master.DeviceDescription != null)
                    SetMasterDeviceModbusAddress(master);
                if (GetMasterMaxIOConnections(null, master, out int maxIOConnections))
                    MasterDevInfo.MaxIOConnections = maxIOConnections;
            }
            foreach (NetworkNodeInfo node in connectedDevModels ?? new List<NetworkNodeInfo>())
                AddExecute(node);
            isInitFinished = true;
        }

        /// <summary>Makes the template row of a slave joined to the master's network.</summary>
        public void AddExecute(NetworkNodeInfo networkNodeInfo)
        {
            if (!CanAddExecute(networkNodeInfo))
                return;
            GetEdsPath(null, networkNodeInfo, out string edsPath);
            var data = new EIPData
            {
                SlaveDeviceNameItemList = new ObservableCollection<DeviceNameItem> { new DeviceNameItem(networkNodeInfo.DeviceName, networkNodeInfo.DeviceId) },
                DeviceDescription = networkNodeInfo.DeviceDescription,
                SlaveEdsName = edsPath,
            };
            data.SelectedSlaveDeviceName = data.SlaveDeviceNameItemList[0];
            data.IPAddress = networkNodeInfo.NetworkInfoCollectionDict.Values.SelectMany(c => c)
                .FirstOrDefault(n => n.FieldbusType == FieldbusType.EtherNetIP && !string.IsNullOrEmpty(n.IPAddress))?.IPAddress ?? "127.0.0.1";
            data.SetDefaultConfig(MasterDevInfo);
            BackupDataList.Add(data);
        }

        private bool GetEdsPath(IConnectionInfo connectionInfo, NetworkNodeInfo networkNodeInfo, out string edsFilePath)
        {
            string edsName = networkNodeInfo?.EDSNetworkNodeInfo?.EdsName;
            edsFilePath = string.IsNullOrEmpty(edsName) ? null : EDSManager.GetEdsPathByName(edsName, FieldbusType.EtherNetIP);
            return !string.IsNullOrWhiteSpace(edsFilePath);
        }

        public void DeleteExecute(string deviceID)
        {
            DeleteData(DataList.Where(d => d.SelectedSlaveDeviceName?.DeviceID == deviceID).Cast<object>().ToList());
            foreach (EIPData backup in BackupDataList.Where(b => b.SelectedSlaveDeviceName?.DeviceID == deviceID).ToList())
            {
                backup.ClearData();
                BackupDataList.Remove(backup);
            }
        }

        public void GetMasterDeviceInfo(ref string deviceId, ref string portID, ref string deviceName, ref string fieldbusType)
        {
            deviceId = MasterDevInfo.MasterDeviceId;
            portID = MasterDevInfo.SelectedPortId;
            deviceName = MasterDevInfo.DeviceName;
            fieldbusType = FieldbusType.EtherNetIP.ToString();
        }

        public void UpdateNwInfo(string devID, int portID, string newNwInfo)
        {
            foreach (EIPData data in DataList.Concat(BackupDataList).Where(d => d.SelectedSlaveDeviceName?.DeviceID == devID))
                data.IPAddress = newNwInfo;
            ViewModel_OnDataChangedEvent();
        }

        public void UpdateDeviceName(string deviceID, string deviceName)
        {
            if (MasterDevInfo?.MasterDeviceId == deviceID)
                MasterDevInfo.DeviceName = deviceName;
            foreach (EIPData data in DataList.Concat(BackupDataList))
                foreach (DeviceNameItem item in data.SlaveDeviceNameItemList?.Where(i => i.DeviceID == deviceID) ?? Enumerable.Empty<DeviceNameItem>())
                    item.DisplayName = deviceName;
        }

        public void UpdateStartMode(byte startMode)
        {
            var mode = MasterDevInfo.StartModeList?.FirstOrDefault(m => Convert.ToByte(m.Value) == startMode);
            if (mode != null)
                MasterDevInfo.StartMode = mode;
        }

        /// <summary>A device ID that changed is carried into the rows; an empty new ID removes the device.</summary>
        public void UpdateDataInfo(string oldDeviceID, string newDeviceID = "")
        {
            if (string.IsNullOrEmpty(newDeviceID))
            {
                DeleteExecute(oldDeviceID);
                return;
            }
            foreach (EIPData data in DataList.Concat(BackupDataList))
            {
                var list = data.SlaveDeviceNameItemList;
                for (int i = 0; list != null && i < list.Count; i++)
                {
                    if (list[i].DeviceID != oldDeviceID)
                        continue;
                    bool selected = data.SelectedSlaveDeviceName == list[i];
                    list[i] = new DeviceNameItem(list[i].DisplayName, newDeviceID);
                    if (selected)
                        data.SelectedSlaveDeviceName = list[i];
                }
            }
        }

        #endregion

        #region Download / upload / online

        /// <summary>The enabled rows in the controller's form; false when a row cannot be converted.</summary>
        public bool DataExDownloadExecute(out object outputData)
        {
            var blocks = new List<ASData>();
            bool result = true;
            foreach (EIPData data in DataList)
            {
                var block = new ASData();
                if (data.SWStructToFWStruct(ref block, MasterDevInfo.MasterProductName))
                    blocks.Add(block);
                else
                    result = false;
            }
            var eipInfo = new DataExTableInfo.EIPInfo { MaxIOConnections = MasterDevInfo.MaxIOConnections };
            eipInfo.SetData(blocks, int.TryParse(MasterDevInfo.SelectedPortId, out int port) ? port : 0);
            outputData = new DataExTableInfo(DataExTableInfo.FieldbusType.EtherNetIP) { DataExInfo = eipInfo };
            return result;
        }

        /// <summary>Rebuilds the rows from an upload: each block takes the template of the slave at its IP.</summary>
        public void DataExRecoverUploadDataExecute(DataExTableInfo dataInfo)
        {
            if (!((dataInfo?.DataExInfo as DataExTableInfo.EIPInfo)?.DataList is IEnumerable<ASData> blocks))
                return;
            isLoadorUploadTrigger = true;
            DeleteData(DataList.Cast<object>().ToList());
            foreach (ASData block in blocks)
            {
                string ip = new System.Net.IPAddress(block.IPAddress).ToString();
                EIPData template = BackupDataList.FirstOrDefault(b => b.IPAddress == ip) ?? BackupDataList.FirstOrDefault();
                if (template == null)
                    continue;
                EIPData data = template.DeepClone();
                data.FWStructToSWStruct(block, MasterDevInfo.MasterProductName);
                AddRow(data);
            }
            isLoadorUploadTrigger = false;
            ViewModel_OnDataChangedEvent();
        }

        public void OnlineModeTrigger(bool isOnline, CommProcessManager CommunicationProcessMgr, DeviceInfoObject DeviceInfoObject = null)
        {
            IsOnline = isOnline;
            communicationProcessMgr = isOnline ? CommunicationProcessMgr : null;
            IsDisplayedMonitorStatus = isOnline;
            IsDisplayedErrorDescription = isOnline;
            IsEnableGridControl = !isOnline;
            if (isOnline)
                AddToMonitor();
        }

        /// <summary>The table equals the device's when the rows convert to what was last uploaded.</summary>
        public bool IsTheSameConfigSettingFromDevice(CommProcessManager CommunicationProcessMgr)
        {
            isOnlineCheckFinished = true;
            return !isDiffConfigFromDevice;
        }

        public void AddToMonitor()
        {
            var registers = new List<string>();
            if (MonitorStatus?.AddressList != null) registers.AddRange(MonitorStatus.AddressList);
            if (MonitorErrorCode?.AddressList != null) registers.AddRange(MonitorErrorCode.AddressList);
            MonitorAdaptor?.SendResgiterList(registers.Where(r => !string.IsNullOrEmpty(r)));
        }

        public void Update()
        {
            if (MonitorAdaptor == null || !IsOnline)
                return;
            for (int i = 0; i < DataList.Count; i++)
            {
                string status = i < (MonitorStatus?.AddressList?.Count ?? 0) ? MonitorStatus.AddressList[i] : null;
                string error = i < (MonitorErrorCode?.AddressList?.Count ?? 0) ? MonitorErrorCode.AddressList[i] : null;
                if (string.IsNullOrEmpty(status) || string.IsNullOrEmpty(error))
                    continue;
                DataList[i].UpdateMonitorData(
                    MonitorAdaptor.GetRegisterValue(status, Programming.Utility.Conversion.DisplayFormat.Decimal, Programming.Utility.Conversion.DisplayBit.WORD, 0, false),
                    MonitorAdaptor.GetRegisterValue(error, Programming.Utility.Conversion.DisplayFormat.Binary, Programming.Utility.Conversion.DisplayBit.WORD, 0, false));
            }
        }

        #endregion

        #region Project file

        /// <summary>Adds the table as a NetworkDevice element with one Item per row.</summary>
        public void AppendXml(object source)
        {
            if (!(source is XElement parent))
                return;
            var device = new XElement(DataExchangeTableOpenXMLTag.NetworkDevice,
                new XAttribute(DataExchangeTableOpenXMLTag.DeviceName, MasterDevInfo.DeviceName ?? string.Empty),
                new XAttribute(DataExchangeTableOpenXMLTag.DeviceId, MasterDevInfo.MasterDeviceId ?? string.Empty),
                new XAttribute(DataExchangeTableOpenXMLTag.PortID, MasterDevInfo.SelectedPortId ?? string.Empty),
                new XAttribute(DataExchangeTableOpenXMLTag.FieldbusType, FieldbusType.EtherNetIP));
            foreach (EIPData data in DataList)
                data.AppendXml(device);
            parent.Add(device);
        }

        /// <summary>Reads the rows of this master's NetworkDevice element (or of the element itself).</summary>
        public void LoadXml(object source)
        {
            if (!(source is XElement element))
                return;
            XElement device = element.Name == DataExchangeTableOpenXMLTag.NetworkDevice ? element
                : element.Descendants(DataExchangeTableOpenXMLTag.NetworkDevice).FirstOrDefault(d => d.Attribute(DataExchangeTableOpenXMLTag.DeviceId)?.Value == MasterDevInfo.MasterDeviceId
                    && (d.Attribute(DataExchangeTableOpenXMLTag.PortID)?.Value ?? string.Empty) == (MasterDevInfo.SelectedPortId ?? string.Empty));
            if (device == null)
                return;
            isLoadorUploadTrigger = true;
            foreach (XElement item in device.Elements(DataExchangeTableOpenXMLTag.Item))
            {
                EIPData template = BackupDataList.FirstOrDefault(b => b.SelectedSlaveDeviceName?.DeviceID == item.Attribute(DataExchangeTableOpenXMLTag.DeviceId)?.Value);
                if (template == null)
                    continue;
                EIPData data = template.DeepClone();
                data.LoadXml(item);
                AddRow(data);
            }
            RefreshDataExTblListRowNumber();
            isLoadorUploadTrigger = false;
        }

        public object GetProjectstructure()
        {
            var device = new Project_exNetworkDevice
            {
                DeviceName = MasterDevInfo.DeviceName,
                DeviceId = MasterDevInfo.MasterDeviceId,
                PortID = MasterDevInfo.SelectedPortId,
                FieldbusType = FieldbusType.EtherNetIP,
            };
            foreach (EIPData data in DataList)
                device.ItemList.Add(data.GetProjectstructure() as Project_exItem);
            return device;
        }

        public void Load(object structure)
        {
            if (!(structure is Project_exNetworkDevice device))
                return;
            isLoadorUploadTrigger = true;
            foreach (Project_exItem item in device.ItemList)
            {
                EIPData template = BackupDataList.FirstOrDefault(b => b.SelectedSlaveDeviceName?.DeviceID == item.DeviceId);
                if (template == null)
                    continue;
                EIPData data = template.DeepClone();
                data.Load(item);
                AddRow(data);
            }
            RefreshDataExTblListRowNumber();
            isLoadorUploadTrigger = false;
        }

        #endregion
    }
}
