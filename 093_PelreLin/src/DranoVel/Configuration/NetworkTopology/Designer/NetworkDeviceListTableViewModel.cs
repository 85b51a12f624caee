using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.TabView;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// The port list of one device (NetworkDeviceListTableView, the general tab): a row per port and fieldbus with the
    /// station or IP address, the line the port is connected to and whether the device is the master there. Edits of a
    /// row's network info are reported through <see cref="UpdateNwInfoEvent"/>.
    /// </summary>
    public class NetworkDeviceListTableViewModel : UIViewModelBase, ITabItemViewModel
    {
        private NetworkDeviceListTableView view;

        public event Action<PortListTableRowModel, string> UpdateNwInfoEvent;
        public event Func<NetworkNodeInfo, IParametersUnit> GetRTUParameterUnitEvent;
        public event Func<NetworkNodeInfo, IParametersUnit> GetSCMParameterUnitEvent;

        public NetworkDeviceListTableViewModel(NetworkNodeInfo curSelectedDeviceModel, ObservableCollection<NetworkLineInfo> networklines)
        {
            Key = "NWC_DEVICE_LIST";
        }

        public object Content
        {
            get
            {
                if (view == null)
                {
                    view = new NetworkDeviceListTableView { DataContext = this };
                }
                return view;
            }
        }

        public object ContentId => null;

        public IDevice ProjectDevice { get; set; }

        public ObservableCollection<PortListTableRowModel> PortInfos { get; } = new ObservableCollection<PortListTableRowModel>();

        /// <summary>The MODBUS interface (its description) whose parameters the parameter setting shows.</summary>
        public string CurrentSelectedMODBUSInterfaceTypeForShowNWParaSetting { get; set; }

        /// <summary>The message of the last cell check; empty when the value was taken.</summary>
        public string ErrorMessage { get; set; }

        /// <summary>Builds a row per port of the device: its fieldbuses, station or IP address and the line it is on.</summary>
        public void GeneratePortData(NetworkNodeInfo networkNodeInfo, ObservableCollection<NetworkLineInfo> networkLines)
        {
            ClearRows();
            if (networkNodeInfo == null)
            {
                return;
            }
            foreach (KeyValuePair<int, NetworkInfoCollection> port in networkNodeInfo.NetworkInfoCollectionDict.OrderBy(p => p.Key))
            {
                NetworkInfo first = port.Value.FirstOrDefault();
                if (first == null)
                {
                    continue;
                }
                NetworkLineInfo line = networkLines?.FirstOrDefault(l => l.DeviceIndexDictionary.TryGetValue(networkNodeInfo.DeviceId, out int portId) && portId == port.Key);
                string fieldbuses = string.Join(", ", port.Value.Select(info => EnumHelper.GetDescription(info.FieldbusType)).Distinct());
                var row = new PortListTableRowModel
                {
                    DeviceModel = networkNodeInfo,
                    Name = first.Name,
                    PortType = EnumHelper.GetDescription(first.InterfaceType),
                    FieldbusType = fieldbuses,
                    SelectedFiedlbusType = line?.FieldbusType != null ? EnumHelper.GetDescription(line.FieldbusType.Value) : EnumHelper.GetDescription(first.FieldbusType),
                    PortID = port.Key.ToString(),
                    StationInfo = first.StationInfo,
                    IPAddress = first.IPAddress,
                    StationSubInfo = first.StationSubInfo,
                    NetworkName = line?.NetworkLineName,
                    IsMaster = (line != null && line.MasterDevicePort.Key == networkNodeInfo.DeviceId && line.MasterDevicePort.Value == port.Key).ToString()
                };
                row.UpdateNetworkInfoEvent += Row_UpdateNetworkInfoEvent;
                PortInfos.Add(row);
            }
        }

        /// <summary>Checks the station or IP address typed into a port cell and, when valid, writes it to the port's network info.</summary>
        public string CheckAndUpdateInputValueForParameter(NetworkNodeInfo deviceModel, string portID, string inputValue, List<FieldbusType> fieldbusTypes)
        {
            return PortInputRule.CheckAndUpdate(deviceModel, portID, inputValue, fieldbusTypes);
        }

        private void Row_UpdateNetworkInfoEvent(PortListTableRowModel row)
        {
            UpdateNwInfoEvent?.Invoke(row, ErrorMessage ?? string.Empty);
        }

        private void ClearRows()
        {
            foreach (PortListTableRowModel row in PortInfos)
            {
                row.UpdateNetworkInfoEvent -= Row_UpdateNetworkInfoEvent;
            }
            PortInfos.Clear();
        }

        protected override void OnDispose()
        {
            ClearRows();
            ProjectDevice = null;
        }
    }

    /// <summary>
    /// The rule of a station or IP address typed into the network tables: not empty, an IPv4 address on ports that carry
    /// one, else a station number; a taken value is written to the port's network info of those fieldbuses.
    /// </summary>
    internal static class PortInputRule
    {
        public static string CheckAndUpdate(NetworkNodeInfo deviceModel, string portID, string inputValue, IEnumerable<FieldbusType> fieldbusTypes)
        {
            if (deviceModel == null || !int.TryParse(portID, out int portId)
                || !deviceModel.NetworkInfoCollectionDict.TryGetValue(portId, out NetworkInfoCollection infos))
            {
                return string.Empty;
            }
            List<NetworkInfo> targets = infos.Where(info => fieldbusTypes == null || !fieldbusTypes.Any() || fieldbusTypes.Contains(info.FieldbusType)).ToList();
            if (targets.Count == 0)
            {
                return string.Empty;
            }
            if (string.IsNullOrWhiteSpace(inputValue))
            {
                return UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY");
            }
            bool isIPAddress = targets.Any(info => !string.IsNullOrEmpty(info.IPAddress) || !string.IsNullOrEmpty(info.DefaultIPAddress));
            bool isValid = isIPAddress ? NetworkDataAPI.IsValidateIp(inputValue) : uint.TryParse(inputValue, out uint _);
            if (!isValid)
            {
                return UIFrameworkManager.LanguageManager.GetString("NWC_INVALID_NETWORKINFO");
            }
            foreach (NetworkInfo info in targets)
            {
                if (isIPAddress)
                {
                    info.IPAddress = inputValue;
                }
                else
                {
                    info.StationInfo = inputValue;
                }
            }
            return string.Empty;
        }
    }
}
