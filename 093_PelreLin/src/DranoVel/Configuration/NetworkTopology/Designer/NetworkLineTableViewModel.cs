using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// The table of one network line (NetworkLineTableView): a row per connected device with the port it is connected
    /// by, its station or IP address and its data exchange setting. Edits of a row's network info are reported through
    /// <see cref="UpdateNwInfoEvent"/>; what the table needs from the topology it asks through the other events.
    /// </summary>
    public class NetworkLineTableViewModel : UIViewModelBase
    {
        public event Func<NetworkLineInfo, int, string, string> DataExchangeSettingEvent;
        public event Action<DeviceListTableRowModel, string> UpdateNwInfoEvent;
        public event Func<string, IDevice> GetDeviceByIdEvent;
        public event Func<NetworkNodeInfo, IParametersUnit> GetRTUParameterUnitEvent;
        public event Func<List<NetworkNodeInfo>, string> GetCANopenWorkingModeEvent;
        public event Func<NetworkNodeInfo, IParametersUnit> GetSCMParameterUnitEvent;

        public ObservableCollection<DeviceListTableRowModel> DeviceInfos { get; } = new ObservableCollection<DeviceListTableRowModel>();

        public NetworkLineInfo NwLineModel { get; private set; }

        /// <summary>The message of the last check; empty when the value was taken.</summary>
        public string ErrorMessage { get; set; }

        /// <summary>Checks the station or IP address typed into a row and, when valid, writes it to the device's port.</summary>
        public string CheckAndUpdateInputValueForParameter(NetworkNodeInfo deviceModel, string portID, string inputValue, PelreLin.DranoVel.ProjectFile.Latest.FieldbusType? fieldbusType)
        {
            return PortInputRule.CheckAndUpdate(deviceModel, portID, inputValue, fieldbusType.HasValue ? new[] { fieldbusType.Value } : null);
        }

        /// <summary>
        /// The baud rate check of a serial line: the devices on it must use one baud rate (the first field of their
        /// communication settings). Returns whether they do; ErrorMessage names the line otherwise.
        /// </summary>
        public bool CheckNetworkParaInfo()
        {
            bool isSame = DeviceInfos.Select(row => row.StationSubInfo?.Split(',')[0].Trim())
                .Where(baudRate => !string.IsNullOrEmpty(baudRate)).Distinct().Count() <= 1;
            ErrorMessage = isSame ? string.Empty : UIFrameworkManager.LanguageManager.GetString("NWC_INVALID_NETWORKINFO") + " " + NwLineModel?.NetworkLineName;
            return isSame;
        }

        /// <summary>Builds the rows of the devices connected to the line; online, the rows are read-only.</summary>
        public void GenerateDeviceData(NetworkLineInfo networkLineInfo, List<NetworkNodeInfo> connectedDevList, bool isTopologyOnline)
        {
            ClearRows();
            NwLineModel = networkLineInfo;
            foreach (NetworkNodeInfo dev in connectedDevList ?? new List<NetworkNodeInfo>())
            {
                if (networkLineInfo == null || !networkLineInfo.DeviceIndexDictionary.TryGetValue(dev.DeviceId, out int portId))
                {
                    continue;
                }
                NetworkInfo networkInfo = null;
                if (dev.NetworkInfoCollectionDict.TryGetValue(portId, out NetworkInfoCollection infos))
                {
                    networkInfo = infos.FirstOrDefault(info => info.FieldbusType == networkLineInfo.FieldbusType) ?? infos.FirstOrDefault();
                }
                var row = new DeviceListTableRowModel
                {
                    DeviceModel = dev,
                    ProductType = dev.ProductType,
                    PortID = portId.ToString(),
                    FieldBusType = networkLineInfo.FieldbusType,
                    NetworkInfo = string.IsNullOrEmpty(networkInfo?.IPAddress) ? networkInfo?.StationInfo : networkInfo.IPAddress,
                    StationSubInfo = networkInfo?.StationSubInfo,
                    DataExchangeSetting = DataExchangeSettingEvent?.Invoke(networkLineInfo, portId, dev.DeviceId),
                    IsReadOnly = isTopologyOnline
                };
                row.UpdateNetworkInfoEvent += Row_UpdateNetworkInfoEvent;
                DeviceInfos.Add(row);
            }
        }

        private void Row_UpdateNetworkInfoEvent(DeviceListTableRowModel row)
        {
            UpdateNwInfoEvent?.Invoke(row, string.Empty);
        }

        private void ClearRows()
        {
            foreach (DeviceListTableRowModel row in DeviceInfos)
            {
                row.UpdateNetworkInfoEvent -= Row_UpdateNetworkInfoEvent;
            }
            DeviceInfos.Clear();
        }

        protected override void OnDispose()
        {
            ClearRows();
            NwLineModel = null;
        }
    }
}
