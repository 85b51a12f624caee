/*
 * Tears down a network tree node manager and relays hardware scan and upload status to the network
 * topology view model. Dispose(bool) detaches this manager's handlers from the topology and
 * network table view models, then disposes the views, data exchange view models, data exchange
 * instances, project device hooks and tree nodes. The disposedValue flag is set only after every
 * step finishes, so a later call does nothing. The scan and upload handlers set isHWScanStatus and
 * isHWUploadStatus, which Dispose reads to decide whether variable tables are cleared. The
 * remaining helpers bridge SCM devices between the topology view model and the main rack of a
 * device's HWCONFIG function node.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Common.Utility.Extension;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.CommonModel.Network;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.Configuration.DataExchangeTable;
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.ErrorCodeDefinition;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.ProjectFile;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Vfd;
using System;
using System.Linq;
using System.Windows;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using System.Diagnostics.CodeAnalysis;
using DeviceModel = PelreLin.DranoVel.Product.DescriptionFile.Models.DeviceModel;

namespace PelreLin.DranoVel.Network.Configuration
{
    public partial class NetworkTreeNodeManager : IDisposable, INetworkTreeNodeManager, IDataExTableInfo
    {
        #region IDisposable Support
        /// <summary>
        /// The disposing argument is never read; the whole teardown runs whenever disposedValue is
        /// still false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (NetworkTopologyView != null)
                {
                    // These three delegates are set to null rather than unsubscribed, so every
                    // handler they hold is dropped, not only this manager's.
                    NetworkTopologyView.NetworkTopologyViewModel.IsCurrentDataExchangeExistEvent = null;
                    NetworkTopologyView.NetworkTopologyViewModel.RestoreDataExchangeInstanceEvent = null;
                    NetworkTopologyView.NetworkTopologyViewModel.RestoreDataExchangeInstanceEvent_CDM = null;
                    // Each removal must name the same method that was attached. Removing a handler
                    // that was never attached does nothing, so this list is harmless for events
                    // that were not subscribed.
                    NetworkTopologyView.NetworkTopologyViewModel.CreateDataExchangeEvent -= NetworkTopologyViewModel_CreateDataExchangeEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.CreateAddDeviceViewEvent -= CreateAddDeviceView;
                    NetworkTopologyView.NetworkTopologyViewModel.ChangeSelectedDeviceEvent -= ChangeSelectedDevice;
                    NetworkTopologyView.NetworkTopologyViewModel.UpdateUnconnectedEDSTreeNodeEvent -= SyncUpdateUnconnectedEDSDevIntoTreeNode;
                    NetworkTopologyView.NetworkTopologyViewModel.CreateTreeNodeEvent -= NetworkTopologyViewModel_CreateTreeNodeEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.UpdateTreeNodeEvent -= NetworkTopologyViewModel_UpdateTreeNodeEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.ModifyTreeNodeEvent -= NetworkTopologyViewModel_ModifyTreeNodeEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.DownloadEvent -= DownloadDeviceEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.UploadEvent -= UploadDeviceEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.DeleteDeviceEvent -= DeleteDeviceNotifyEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.SyncDeleteDataExchangeEvent -= SyncDeleteDataExchangeEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.SyncAddDataExchangeEvent -= SyncAddDataExchangeEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.DataExchangeTableSaveEvent -= NetworkTopologyViewModel_DataExchangeTableSaveEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.GetDataExchangeTableStructureEvent -= NetworkTopologyViewModel_GetDataExchangeTableStructure;
                    NetworkTopologyView.NetworkTopologyViewModel.GetDataExchangeMasterListEvent -= NetworkTopologyViewModel_GetDataExchangeMasterListEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.GetDicDataExchangeViewListEvent -= NetworkTopologyViewModel_GetDicDataExchangeViewListEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.RestoreDataExchangeTableInfoEvent -= NetworkTopologyViewModel_RestoreDataExchangeTableInfoEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.SyncNwInfoToDataExchangeTableEvent -= NetworkTopologyViewModel_SyncNwInfoToDataExchangeTableEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.SyncDeviceInfoToDataExchangeTableEvent -= NetworkTopologyViewModel_SyncDeviceInfoToDataExchangeTableEvent;

                    NetworkTopologyView.NetworkTopologyViewModel.AddScannedDeviceEvent -= NetworkTopologyViewModel_AddScannedDeviceEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.SubscribeHwconfigSyncEvent -= NetworkTopologyViewModel_SubscribeHwconfigSyncEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.RecoverHwconfigSyncEvent -= NetworkTopologyViewModel_RecoverHwconfigSyncEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.GetCommProcessManagerEvent -= NetworkTopologyViewModel_GetCommProcessManagerEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.SyncMonitorAdaptorInfoToDataExchangeTableEvent -= NetworkTopologyViewModel_SyncMonitorAdaptorInfoToDataExchangeTableEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.SyncEIPMSNSLampInfoToDataExchangeTableEvent -= NetworkTopologyViewModel_SyncEIPMSNSLampInfoToDataExchangeTableEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.SyncDeleteRTUToHWEvent -= NetworkTopologyViewModel_SyncDeleteRTUToHWEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.SyncAddRTUToHWEvent -= NetworkTopologyViewModel_SyncAddRTUToHWEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.ScannedRTUAfterAdd -= NetworkTopologyViewModel_ScannedRTUAfterAdd;
                    NetworkTopologyView.NetworkTopologyViewModel.UpdateLoadingViewEvent -= NetworkTopologyViewModel_UpdateLoadingViewEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.GetRTUParameterUnitEvent -= NetworkTopologyViewModel_GetRTUParameterUnitEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.OpenRTUParameterViewEvent -= NetworkTopologyViewModel_OpenRTUParameterViewEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.GetVfdDevInfoEvent -= NetworkTopologyViewModel_GetVfdDevInfoEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.GetVfdDevInfoByCommgrEvent -= NetworkTopologyViewModel_GetVfdDevInfoByCommgrEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.GetProjectMaxDeviceCountEvent -= NetworkTopologyViewModel_GetProjectMaxDeviceCountEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.CheckInvalidDeviceNameInProjectEvent -= NetworkTopologyViewModel_CheckInvalidDeviceNameInProjectEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.SubscribeVFDCommCardSyncEvent -= NetworkTopologyViewModel_SubscribeVFDCommCardSyncEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.RecoverVFDCommCardSyncEvent -= NetworkTopologyViewModel_RecoverVFDCommCardSyncEvent;
                    // The parameter-setting events are released by the view model's own method
                    // rather than one by one here.
                    NetworkTopologyView.NetworkTopologyViewModel.UnSubscribeParaSettingEvents();
                    // ToList takes a snapshot of NetworkDevices, so the per-device cleanup walks a
                    // fixed copy even if it changes the live collection.
                    NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices.ToList().ForEach(dev => ClearFunctionCardEventsInNWModel(dev));
                    // The same IsModify handler is attached both to the table view model and to
                    // the topology view model, so it is removed from both.
                    NetworkTopologyView.NetworkTopologyViewModel.NetworkTableViewModel.IsModify -= NetworkTableViewModel_IsModify;
                    NetworkTopologyView.NetworkTopologyViewModel.IsModify -= NetworkTableViewModel_IsModify;
                    NetworkTopologyView.NetworkTopologyViewModel.OpenUpdateDeviceViewEvent -= NetworkTopologyViewModel_OpenUpdateDeviceViewEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.DeviceUiPositionChangedEvent -= NetworkTopologyViewModel_DeviceUiPositionChangedEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.GetScmData -= NetworkTopologyViewModel_GetScmData;
                    NetworkTopologyView.NetworkTopologyViewModel.SyncDeleteUnconnectedEDSDeviceFromTree -= SyncDeleteUnconnectedEDSDeviceFromTree;
                    NetworkTopologyView.NetworkTopologyViewModel.SyncDeleteRightSideSCMDeviceViaCPUEvent -= NetworkTopologyViewModel_SyncDeleteRightSideSCMDeviceEvent;
                    NetworkTopologyView.NetworkTopologyViewModel.GetSCMMasterVirtualRack -= NetworkTopologyViewModel_GetSCMMasterVirtualRack;

                    // The view is disposed only after all handlers above are detached.
                    NetworkTopologyView.Dispose();
                }
                // nwTopologyView is reset even when no topology view existed.
                nwTopologyView = null;
                if (NetworkTableView != null)
                {
                    // The seven handlers detached below are taken from the table view's data
                    // context, not from a stored field.
                    var vm = NetworkTableView.DataContext as NetworkTableViewModel;
                    vm.CheckDataExchangeSettingEvent -= NwTableVM_CheckDataExchangeSettingEvent;
                    vm.UpdateNwInfoFromLineTableEvent -= NwTableVM_UpdateNwInfoFromLineTableEvent;
                    vm.UpdateNwInfoFromDevPortTableEvent -= NwTableVM_UpdateNwInfoFromDevPortTableEvent;
                    vm.GetDeviceByIdEvent -= NwTableVM_GetDeviceByIdEvent;
                    vm.GetRTUParameterUnitEvent -= NwTableVM_GetRTUParameterUnitEvent;
                    // GetSCMParameterUnitEvent is the method in this file that forwards to the
                    // topology view model.
                    vm.GetSCMParameterUnitEvent -= GetSCMParameterUnitEvent;
                    vm.GetCANopenWorkingModeEvent -= NwTableVM_GetCANopenWorkingModeEvent;

                    NetworkTableView.Dispose();
                }
                networkTableView = null;
                if (NWCONFIGView != null)
                {
                    var configVM = nwconfigView.DataContext as NetworkConfigurationViewModel;
                    if (configVM != null)
                    {
                        // IsEnableDisposeWhenClosed is raised before Dispose is called. The same
                        // pair of steps is used for each data exchange view below.
                        configVM.IsEnableDisposeWhenClosed = true;
                        configVM.Dispose();
                    }
                    // The data context is cleared so the view no longer holds the disposed view
                    // model.
                    nwconfigView.DataContext = null;
                }
                nwconfigView = null;

                // The upload/download manager loses its device lookup handler, and its mapped-info
                // dictionary is emptied before both references are dropped. The ?. skips the Clear
                // when the dictionary is already null.
                if (dataExTableUploadDownloadManager != null)
                {
                    dataExTableUploadDownloadManager.GetDeviceByIdEvent -= DataExTableUploadDownloadManager_GetDeviceByIdEvent;
                    dataExTableUploadDownloadManager.NetworkNodeMappedInfoDict?.Clear();
                    dataExTableUploadDownloadManager.NetworkNodeMappedInfoDict = null;
                    dataExTableUploadDownloadManager = null;
                }

                dataExTableSaveLoadManager = null;
                // Only views that are NetworkConfigurationView are torn down. For each one, the
                // nested topology view is disposed before the view model itself, and entries of
                // any other type are skipped.
                foreach (var view in DicDataExchangeViewCreated.Values)
                {
                    if (view is NetworkConfigurationView dataExView)
                    {
                        var vm = dataExView.DataContext as NetworkConfigurationViewModel;
                        if (vm != null)
                        {
                            vm.IsEnableDisposeWhenClosed = true;
                            (vm.NetworkTopologyView as NetworkTopologyView)?.Dispose();
                            vm.Dispose();
                        }
                        dataExView.DataContext = null;
                    }
                }
                // The view dictionary is emptied only after every view has been disposed.
                _dataExchangeViewDict.Clear();

                foreach (var item in DicDataExchangeInstances.Values)
                {
                    // While a hardware scan or upload is in progress, variable tables are kept.
                    // For example, with isHWScanStatus true, ClearVariableTable is skipped, but
                    // the instance is still unsubscribed and disposed.
                    if (!(isHWScanStatus || isHWUploadStatus))
                    {
                        item.ClearVariableTable();
                    }
                    UnsubscribeDataExchangeTableEvent(item);
                    item.Dispose();
                }
                _dataExchangeViewModelDict.Clear();

                // Project device handlers are detached before the list is emptied, because after
                // Clear those devices can no longer be reached from here.
                ClearProjectDevicesEvents();
                _projectDevices.Clear();

                // NWconfigNode and TopologyNode are dereferenced without a null check, so Dispose
                // relies on both being set. The folder nodes below are checked first.
                NWconfigNode.Dispose();
                NWconfigNode = null;

                TopologyNode.Dispose();
                TopologyNode = null;

                if (ConnectedFolderNode != null)
                {
                    ConnectedFolderNode.Dispose();
                    ConnectedFolderNode = null;
                }
                if (UnconnectedFolderNode != null)
                {
                    UnconnectedFolderNode.Dispose();
                    UnconnectedFolderNode = null;
                }

                AddScannedDevModel = null;

                // The flag is set last, so it only becomes true after the teardown has fully run.
                disposedValue = true;
            }
        }

        /// <summary>
        /// Public entry point that runs the teardown with disposing set to true.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Called when a hardware IO scan starts or stops. deviceId is converted with ToString so
        /// that it can be matched against the string DeviceId of network devices.
        /// </summary>
        public void Event_HWIOScanStatus_Changed(object deviceId, IControllerModuleBase controllerModule, bool isHWScaning)
        {
            if (isHWScaning)
            {
                // The flag is raised before the topology view model is notified, so Dispose sees
                // the scan as running from this point.
                isHWScanStatus = true;
                NetworkTopologyView?.NetworkTopologyViewModel?.Event_HWScanUploadStatus_Changed(deviceId.ToString(), controllerModule, isHWScaning);
            }
            else
            {
                // When the scan ends, the flag is cleared and the view model is notified. The open
                // data exchange table for the scanned device then has its IO values refreshed.
                isHWScanStatus = false;
                NetworkTopologyView?.NetworkTopologyViewModel?.Event_HWScanUploadStatus_Changed(deviceId.ToString(), controllerModule, isHWScaning);

                // Through the ?. chain, device is null when the topology view or its view model is
                // missing, and no refresh happens then.
                var device = NetworkTopologyView?.NetworkTopologyViewModel?.NetworkDevices.FirstOrDefault(x => x.DeviceId == deviceId.ToString());
                if (DicDataExchangeViewCreated.Count > 0 && device != null)
                {
                    // The refresh is marshalled to the UI dispatcher because it reads checkbox
                    // state and writes row values that views display.
                    Application.Current.Dispatcher.SafeInvoke(() =>
                    {
                        foreach (var view in DicDataExchangeViewCreated.Values)
                        {
                            NetworkConfigurationView dataExchangeView = view as NetworkConfigurationView;
                            // Each created view is cast straight to NetworkConfigurationView, and
                            // its table view to DataExchangeTableView, with no type check.
                            DataExchangeTableView dataExchangeTableView = dataExchangeView.NetworkConfigurationViewModel.NetworkTableView as DataExchangeTableView;
                            DataExchangeTableViewModel dataExchangeTableViewModel = dataExchangeTableView.DataContext as DataExchangeTableViewModel;
                            // Only a table whose NetworkNodeInfo equals the scanned device and
                            // which is currently shown gets refreshed.
                            if (dataExchangeTableViewModel.NetworkNodeInfo.Equals(device) && dataExchangeTableViewModel.IsShow)
                            {
                                dataExchangeTableViewModel.TabItems.ForEach(tabitem =>
                                {
                                    tabitem.VariableUnitViewModel.VariableTable.ForEach(row =>
                                    {
                                        // The lookup key joins device name and integer offset. For
                                        // example, DeviceName "Dev1" with Offset 12 gives
                                        // "Dev1_12", and rows without a matching entry in
                                        // DicIOModelViewData keep their value.
                                        var key = row.VariableTableRow.DeviceName + "_" + (int)row.VariableTableRow.IOFields.Offset;
                                        if (dataExchangeTableViewModel.DicIOModelViewData.TryGetValue(key, out var monitorModel))
                                        {
                                            // Display choice: with the IO data checkbox ticked,
                                            // the raw IOViewData is shown. Otherwise, the decimal
                                            // checkbox selects conversion with EnmBinHexType.Bin,
                                            // and with neither ticked EnmBinHexType.Hex is used.
                                            if (dataExchangeTableView.ChkBoxShowIOData.IsChecked == true)
                                                row.VariableTableRow.IOFields.Value = monitorModel.IOViewData;
                                            else if (dataExchangeTableView.ChkShowDecValues.IsChecked == true)
                                                row.VariableTableRow.IOFields.Value = BinOrHexStringConvert.ConvertStringDecValueToCurrentLanguage(monitorModel.IOViewData, EnmBinHexType.Bin);
                                            else
                                                row.VariableTableRow.IOFields.Value = BinOrHexStringConvert.ConvertStringDecValueToCurrentLanguage(monitorModel.IOViewData, EnmBinHexType.Hex);
                                        }
                                    });
                                });
                                // After the first matching table is updated, the remaining views
                                // are not checked.
                                break;

                            }
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Unlike scanning, the upload flag copies the argument directly. The same view model
        /// notification is used for both start and end of an upload.
        /// </summary>
        public void Event_HWUploadStatus_Changed(object deviceId, IControllerModuleBase controllerModule, bool isHWUploading)
        {
            isHWUploadStatus = isHWUploading;
            NetworkTopologyView?.NetworkTopologyViewModel?.Event_HWScanUploadStatus_Changed(deviceId.ToString(), controllerModule, isHWUploading);
        }

        /// <summary>
        /// Gives the network table view model access to SCM parameters through the topology view
        /// model. It returns null when either the view or its view model is missing.
        /// </summary>
        private IParametersUnit GetSCMParameterUnitEvent(NetworkNodeInfo devModel)
        {
            if (NetworkTopologyView != null && NetworkTopologyView.NetworkTopologyViewModel != null)
            {
                return NetworkTopologyView.NetworkTopologyViewModel.GetSCMParameterUnit(devModel);
            }
            return null;
        }

        /// <summary>
        /// Removes a controller module from the main rack of the device's HWCONFIG function node.
        /// Nothing happens when device is null or that node is not a HardwareConfiguration.
        /// </summary>
        private void NetworkTopologyViewModel_SyncDeleteRightSideSCMDeviceEvent(Product.Device.IDevice device, IControllerModuleBase controllerModuleBase)
        {
            if (device != null)
            {
                if ((device.FunctionNode["HWCONFIG"] as HardwareConfiguration) is var hwconfig && hwconfig != null)
                {
                    hwconfig.NW_MainRack_NIO_Remove(controllerModuleBase);
                }
            }
        }

        /// <summary>
        /// Forwards the device ID as a string to the topology view model. It is skipped when the
        /// device, the view or the view model is missing.
        /// </summary>
        private void SyncDeleteRightSideSCMDevice(Product.Device.IDevice device)
        {
            if (device != null && NetworkTopologyView != null && NetworkTopologyView.NetworkTopologyViewModel != null)
            {
                NetworkTopologyView.NetworkTopologyViewModel.SyncDeleteRightSideSCMDevice(device.ID.ToString());
            }
        }

        /// <summary>
        /// After module indexes on the main rack are updated, modules flagged IsASSCMModule or
        /// IsDVPEN02SLModule get their device names refreshed. The layout is then rearranged once
        /// after the loop rather than per module.
        /// </summary>
        private void Event_MainRack_Event_OnFinishUpdateModuleIndex(IVirtualRack virtualRack)
        {
            if (NetworkTopologyView != null && NetworkTopologyView.NetworkTopologyViewModel != null && virtualRack != null && virtualRack.ModuleLists != null)
            {
                foreach (var module in virtualRack.ModuleLists)
                {
                    if (module.IsASSCMModule || module.IsDVPEN02SLModule)
                    {
                        NetworkTopologyView.NetworkTopologyViewModel.UpdateDeviceNameOfExistedModule(module);
                    }
                }
                NetworkTopologyView.NetworkTopologyViewModel.ArrangeNetworkDevicesUI();
            }
        }

        /// <summary>
        /// Returns the main rack of the device's HWCONFIG function node, or null when device is
        /// null or that node is not a HardwareConfiguration.
        /// </summary>
        private IVirtualRack NetworkTopologyViewModel_GetSCMMasterVirtualRack(Product.Device.IDevice device)
        {
            IVirtualRack virtualRack = null;
            if (device != null)
            {
                if ((device.FunctionNode["HWCONFIG"] as HardwareConfiguration) is var hwconfig && hwconfig != null)
                {
                    virtualRack = hwconfig.NW_GetVirtualRackInfo_MainRack();
                }
            }
            return virtualRack;
        }
        #endregion
    }
}
