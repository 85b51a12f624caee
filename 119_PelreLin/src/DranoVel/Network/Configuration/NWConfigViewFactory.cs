/*
 * Builds the network configuration views: an editable topology view from a device list, a data
 * exchange topology view from already connected node models, and the network and data exchange
 * table views. Both topology builders fill a CommonNetworkData with node models plus a map from
 * each node back to its device, then pass it to NetworkTopologyView. The data exchange builder
 * works on copies of the incoming nodes and reports adapters whose EDS lacks data exchange support
 * to the error list.
 */
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.Configuration.DataExchangeTable;
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PelreLin.DranoVel.Network.Configuration
{
    public static class NWConfigViewFactory
    {
        /// <summary>
        /// Creates one movable node per non-null device, with IsUsedForDataExchange off and no
        /// fieldbus or selected line set.
        /// </summary>
        public static NetworkTopologyView CreateTopologyView(IEnumerable<IDevice> devices,
            bool isUploadingDataExchangStatus)
        {
            var commonNetworkData = new CommonNetworkData();
            commonNetworkData.NetworkModelMappedIDeviceDic = new Dictionary<NetworkNodeInfo, IDevice>();
            commonNetworkData.IsUsedForDataExchange = false;

            commonNetworkData.NetworkInfoManagerDict = new Dictionary<string, INetworkInfoManager>();
            foreach (var device in devices)
            {
                if (device != null)
                {
                    // Keys are the device ID as a string, so two devices with the same ID make
                    // Dictionary.Add throw ArgumentException. The description is cast with "as",
                    // so a description of another type reaches NetworkInfoManager as null.
                    commonNetworkData.NetworkInfoManagerDict.Add(device.ID.ToString(),
                        new NetworkInfoManager(
                            device.DeviceDescription as DeviceDescription, null));

                    var topology = new NetworkNodeInfo
                    {
                        DeviceId = device.ID.ToString(),
                        DeviceDescription = device.DeviceDescription,
                        ProductClassCode = device.DeviceDescription?.Product?.ProdClassCode,
                        ProductCode = device.DeviceDescription?.Product?.ProdCode,
                        DeviceType = device.Type,
                        DeviceName = device.Name,
                        NetworkInfoCollectionDict =
                            commonNetworkData.NetworkInfoManagerDict[device.ID.ToString()]
                                .NetworkInfoCollectionDict,
                        CanMove = true,
                    };

                    // VirtualRack is set only when an HWCONFIG entry exists and is a
                    // HardwareConfiguration; otherwise it stays at its default.
                    if (device.FunctionNode.ContainsKey("HWCONFIG"))
                    {
                        if (device.FunctionNode["HWCONFIG"] is HardwareConfiguration hardware)
                        {
                            topology.VirtualRack = hardware.NW_GetVirtualRackInfo_MainRack() as VirtualRack;
                        }
                    }

                    commonNetworkData.NetworkNodes.Add(topology);
                    // Keyed by the node object itself, so later code can find the device behind
                    // any node model.
                    commonNetworkData.NetworkModelMappedIDeviceDic.Add(topology, device);
                }
            }

            return new NetworkTopologyView(commonNetworkData, isUploadingDataExchangStatus);
        }

        /// <summary>
        /// Data exchange variant: takes prebuilt node models rather than devices, and the devices
        /// are used only to look up each node's device.
        /// </summary>
        public static NetworkTopologyView CreateTopologyView(IEnumerable<IDevice> devices, FieldbusType fieldbusPara,
            List<NetworkNodeInfo> connectedDevModels,
            NetworkLineInfo networkLineOfSelectedModel, int selectedPortId)
        {
            var commonNetworkData = new CommonNetworkData();
            commonNetworkData.IsUsedForDataExchange = true;
            commonNetworkData.FieldbusParameter = fieldbusPara;
            commonNetworkData.NetworkLineModelOfSelectedDevice = networkLineOfSelectedModel;
            commonNetworkData.NetworkModelMappedIDeviceDic = new Dictionary<NetworkNodeInfo, IDevice>();
            commonNetworkData.SelectedPortId = selectedPortId;

            foreach (var networkInfo in connectedDevModels)
            {
                // The tooltip is a format string whose {0} becomes the device name; a null tooltip
                // stays null.
                networkInfo.GetOpacityAndToolTipInfo(out double opacity, out string tooltip);
                // IsCommentReadOnly comes out true here because IsUsedForDataExchange was set to
                // true above.
                var networkInfoCopy = new NetworkNodeInfo(networkInfo)
                {
                    IsCommentReadOnly = commonNetworkData.IsUsedForDataExchange,
                    CanMove = false,
                    Opacity = opacity,
                    ToolTip = tooltip == null ? null : string.Format(tooltip, networkInfo.DeviceName)
                };

                commonNetworkData.NetworkNodes.Add(networkInfoCopy);
                // Only an explicit false warns; a missing EDS info object or a null flag compares
                // unequal to false and is skipped.
                if (networkInfo?.EDSNetworkNodeInfo?.IsSupportInDataExchange == false)
                {
                    string networkInfoListItemText =
                        string.Format(UIFrameworkManager.LanguageManager.GetString(
                        "NWC_THE_EDS_OF_ADAPTER_DOES_NOT_SUPPORT_DATA_EXCHANGE_CONNECTION"),
                        networkInfo.DeviceName);

                    string listItemCategory = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");

                    UIFrameworkManager.ErrorListManager.AddItem(
                        ErrorListType.Regular, ErrorListItemType.Warning,
                        networkInfoListItemText, listItemCategory, string.Empty, string.Empty);
                    // Runs once for each unsupported adapter, so the error list is shown again for
                    // every warning.
                    UIFrameworkManager.ErrorListManager.ShowLayout();
                }
                // If no device ID matches, FirstOrDefault yields null and the copy is still
                // mapped, to a null device.
                commonNetworkData.NetworkModelMappedIDeviceDic.Add(networkInfoCopy,
                    devices.Where(x => x.ID.ToString() == networkInfo.DeviceId).FirstOrDefault());
            }

            // The upload status flag is always passed as false on this path.
            return new NetworkTopologyView(commonNetworkData, false);
        }

        public static NetworkTableView CreateNetworkTableView()
        {
            return new NetworkTableView();
        }

        public static DataExchangeTableView CreateDataExchangeTableView(DataExNetworkInfo dataExNetworkInfo)
        {
            return DataExchangeTableView.Create(dataExNetworkInfo);
        }

        public static void InitialDataExchangeTable(DataExchangeTableView view,
            List<NetworkNodeInfo> connectedDevModels)
        {
            // When the DataContext is not a DataExchangeTableViewModel, the table is left
            // uninitialised without any error.
            if (view.DataContext is DataExchangeTableViewModel viewModel)
            {
                DataExchangeTableView.InitialDataExchangeTable(viewModel, connectedDevModels);
            }
        }
    }
}
