/*
 * Builds the network configuration view once, connects this manager to the view models inside it,
 * and seeds the topology with selected modules read from each PLC's main rack.
 * CreateNetworkConfigurationView first checks two description readers. If either is missing, it
 * shows and logs an error and reports false. Otherwise, while nwconfigView is still null, it
 * creates the view and hooks up handlers by weak registration, direct assignment and subscription.
 * It may then recover hardware info, re-subscribes each PLC's tree-node-manager request, and feeds
 * GetHWSCMData results into CheckAndUpdateMainRackNIOModule. GetHWSCMData also answers the
 * topology view model's GetScmData request, and the paired subscribe and unsubscribe helpers use
 * the same handler so that removal matches addition.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Programming.Project.UI;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Handler;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Plc;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DIAStudio.Product;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Project;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DIAStudio.UIFramework;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DIAStudio.Vfd;
using PelreLin.DranoVel.Vfd;
using ProductClassCode = PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode;

namespace PelreLin.DranoVel.Network.Configuration
{
    public partial class NetworkTreeNodeManager : IDisposable, INetworkTreeNodeManager, IDataExTableInfo
    {
        /// <summary>
        /// Returns false only when a description reader is missing. If the view already exists,
        /// nothing is rebuilt and the result is true. Passing isCallByLoadFile as true skips the
        /// recovery of PLC and VFD hardware info.
        /// </summary>
        public bool CreateNetworkConfigurationView(bool isCallByLoadFile)
        {
            // Starts true and is cleared only inside the measured lambda, on the missing-reader
            // path.
            bool isCreatedSuccessful = true;
            Time.Measure(() =>
            {
                // Both the EIP and CANopen readers must be non-null. If either is null, nothing is
                // built.
                if (DeviceFileReader.LoadEIPEdsit == null || DeviceFileReader.LoadCANopenEdsit == null)
                {
                    isCreatedSuccessful = false;
                    string message = string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_LACK_EDSIT"), UIFrameworkManager.LanguageManager.GetString("BOP_DEVICE_REPOSITORY"));
                    MessageBoxService.Show(message, UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                    NWMessageLog.WriteToFileLog(message, null);
                    // Leaves only the lambda. nwconfigView stays null, so a later call tries the
                    // whole build again.
                    return;
                }
                // The build runs only while nwconfigView is null. Nothing in this method resets
                // it, so later calls skip every subscription below.
                if (null == nwconfigView)
                {
                    Stopwatch sw = null;
                    // sw is passed by ref so StartCalculateTime can store a new running Stopwatch
                    // here. StopCalculateTime at the end of the block reads it.
                    StartCalculateTime(ref sw);

                    nwconfigView = new NetworkConfigurationView(this.TopologyNode, toolboxItems);
                    var vm = nwconfigView.DataContext as NetworkConfigurationViewModel;
                    // Click and drag-drop from the product list both lead to
                    // AddDeviceFromProductList. They are registered through WeakEventHandler with
                    // add and remove lambdas and this as the listener, instead of a direct +=.
                    WeakEventHandler<ProductListEventArgs>.Register(vm, (source, eventHandler) => source.ClickEventTrigger += eventHandler, (source, eventHandler) => source.ClickEventTrigger -= eventHandler, this, (Listener, sender, eventArgs) => Listener.AddDeviceFromProductList(sender, eventArgs as ProductListEventArgs));
                    WeakEventHandler<ProductListEventArgs>.Register(vm, (source, eventHandler) => source.DragDropEventTrigger += eventHandler, (source, eventHandler) => source.DragDropEventTrigger -= eventHandler, this, (Listener, sender, eventArgs) => Listener.AddDeviceFromProductList(sender, eventArgs as ProductListEventArgs));

                    // The topology view is built from the project devices and the upload status.
                    // The cast result is kept in the nwTopologyView field, and later lines reach
                    // its view model through the NetworkTopologyView property.
                    vm.NetworkTopologyView = NWConfigViewFactory.CreateTopologyView(this._projectDevices, IsUploadingDataExchangeStatus);
                    nwTopologyView = vm.NetworkTopologyView as NetworkTopologyView;

                    //再次订阅前，先移除硬件的改变推送的订阅
                    foreach (var device in this._projectDevices)
                    {
                        UnSubscribeHwEventsAfterNwOpened(device);
                    }

                    vm.NetworkTableView = NWConfigViewFactory.CreateNetworkTableView();
                    networkTableView = vm.NetworkTableView as NetworkTableView;
                    // The table view model is taken from the table view's DataContext. The
                    // handlers subscribed next answer its lookups (device by ID, RTU and SCM
                    // parameter units, CANopen mode) and carry table edits back into network info.
                    NetworkTableViewModel nwTableVM = (this.NetworkTableView as FrameworkElement).DataContext as NetworkTableViewModel;
                    nwTableVM.CheckDataExchangeSettingEvent += NwTableVM_CheckDataExchangeSettingEvent;
                    nwTableVM.UpdateNwInfoFromLineTableEvent += NwTableVM_UpdateNwInfoFromLineTableEvent;
                    nwTableVM.UpdateNwInfoFromDevPortTableEvent += NwTableVM_UpdateNwInfoFromDevPortTableEvent;
                    nwTableVM.GetDeviceByIdEvent += NwTableVM_GetDeviceByIdEvent;
                    nwTableVM.GetRTUParameterUnitEvent += NwTableVM_GetRTUParameterUnitEvent;
                    nwTableVM.GetCANopenWorkingModeEvent += NwTableVM_GetCANopenWorkingModeEvent;
                    nwTableVM.GetSCMParameterUnitEvent += GetSCMParameterUnitEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.NetworkTableViewModel = nwTableVM;                    
                    // These three are assigned with = rather than +=, so each replaces any
                    // delegate already set and holds exactly one handler.
                    this.NetworkTopologyView.NetworkTopologyViewModel.IsCurrentDataExchangeExistEvent = NetworkTopologyViewModel_IsCurrentDataExchangeExist;
                    this.NetworkTopologyView.NetworkTopologyViewModel.RestoreDataExchangeInstanceEvent = NetworkTopologyViewModel_RestoreDataExchangeInstanceEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.RestoreDataExchangeInstanceEvent_CDM = NetworkTopologyViewModel_RestoreDataExchangeInstanceEvent_CDM;
                    // From here on the handlers are added with +=. These events cover
                    // data-exchange tables, tree nodes, download and upload, RTU and SCM sync, VFD
                    // info and device position changes.
                    this.NetworkTopologyView.NetworkTopologyViewModel.CreateDataExchangeEvent += NetworkTopologyViewModel_CreateDataExchangeEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.CreateAddDeviceViewEvent += CreateAddDeviceView;
                    this.NetworkTopologyView.NetworkTopologyViewModel.ChangeSelectedDeviceEvent += ChangeSelectedDevice;
                    this.NetworkTopologyView.NetworkTopologyViewModel.UpdateUnconnectedEDSTreeNodeEvent += this.SyncUpdateUnconnectedEDSDevIntoTreeNode;
                    this.NetworkTopologyView.NetworkTopologyViewModel.CreateTreeNodeEvent += NetworkTopologyViewModel_CreateTreeNodeEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.UpdateTreeNodeEvent += NetworkTopologyViewModel_UpdateTreeNodeEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.ModifyTreeNodeEvent += NetworkTopologyViewModel_ModifyTreeNodeEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.DownloadEvent += this.DownloadDeviceEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.UploadEvent += this.UploadDeviceEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.DeleteDeviceEvent += DeleteDeviceNotifyEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.SyncDeleteDataExchangeEvent += SyncDeleteDataExchangeEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.SyncAddDataExchangeEvent += SyncAddDataExchangeEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.DataExchangeTableSaveEvent += NetworkTopologyViewModel_DataExchangeTableSaveEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.GetDataExchangeTableStructureEvent += NetworkTopologyViewModel_GetDataExchangeTableStructure;
                    this.NetworkTopologyView.NetworkTopologyViewModel.GetDataExchangeMasterListEvent += NetworkTopologyViewModel_GetDataExchangeMasterListEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.GetDicDataExchangeViewListEvent += NetworkTopologyViewModel_GetDicDataExchangeViewListEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.RestoreDataExchangeTableInfoEvent += NetworkTopologyViewModel_RestoreDataExchangeTableInfoEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.SyncNwInfoToDataExchangeTableEvent += NetworkTopologyViewModel_SyncNwInfoToDataExchangeTableEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.SyncDeviceInfoToDataExchangeTableEvent += NetworkTopologyViewModel_SyncDeviceInfoToDataExchangeTableEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.AddScannedDeviceEvent += NetworkTopologyViewModel_AddScannedDeviceEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.SubscribeHwconfigSyncEvent += NetworkTopologyViewModel_SubscribeHwconfigSyncEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.RecoverHwconfigSyncEvent += NetworkTopologyViewModel_RecoverHwconfigSyncEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.SubscribeVFDCommCardSyncEvent += NetworkTopologyViewModel_SubscribeVFDCommCardSyncEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.RecoverVFDCommCardSyncEvent += NetworkTopologyViewModel_RecoverVFDCommCardSyncEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.SubscribeHwconfigAndParaSettingEvents(null, true);
                    this.NetworkTopologyView.NetworkTopologyViewModel.GetCommProcessManagerEvent += NetworkTopologyViewModel_GetCommProcessManagerEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.SyncMonitorAdaptorInfoToDataExchangeTableEvent += NetworkTopologyViewModel_SyncMonitorAdaptorInfoToDataExchangeTableEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.SyncEIPMSNSLampInfoToDataExchangeTableEvent += NetworkTopologyViewModel_SyncEIPMSNSLampInfoToDataExchangeTableEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.SyncDeleteRTUToHWEvent += NetworkTopologyViewModel_SyncDeleteRTUToHWEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.SyncAddRTUToHWEvent += NetworkTopologyViewModel_SyncAddRTUToHWEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.ScannedRTUAfterAdd += NetworkTopologyViewModel_ScannedRTUAfterAdd;
                    this.NetworkTopologyView.NetworkTopologyViewModel.UpdateLoadingViewEvent += NetworkTopologyViewModel_UpdateLoadingViewEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.GetRTUParameterUnitEvent += NetworkTopologyViewModel_GetRTUParameterUnitEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.OpenRTUParameterViewEvent += NetworkTopologyViewModel_OpenRTUParameterViewEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.GetVfdDevInfoEvent += NetworkTopologyViewModel_GetVfdDevInfoEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.GetVfdDevInfoByCommgrEvent += NetworkTopologyViewModel_GetVfdDevInfoByCommgrEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.GetProjectMaxDeviceCountEvent += NetworkTopologyViewModel_GetProjectMaxDeviceCountEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.CheckInvalidDeviceNameInProjectEvent += NetworkTopologyViewModel_CheckInvalidDeviceNameInProjectEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.OpenUpdateDeviceViewEvent += NetworkTopologyViewModel_OpenUpdateDeviceViewEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.DeviceUiPositionChangedEvent += NetworkTopologyViewModel_DeviceUiPositionChangedEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.GetScmData += NetworkTopologyViewModel_GetScmData;
                    this.NetworkTopologyView.NetworkTopologyViewModel.SyncDeleteUnconnectedEDSDeviceFromTree += this.SyncDeleteUnconnectedEDSDeviceFromTree;
                    this.NetworkTopologyView.NetworkTopologyViewModel.SyncDeleteRightSideSCMDeviceViaCPUEvent += NetworkTopologyViewModel_SyncDeleteRightSideSCMDeviceEvent;
                    this.NetworkTopologyView.NetworkTopologyViewModel.GetSCMMasterVirtualRack += NetworkTopologyViewModel_GetSCMMasterVirtualRack;

                    // Hardware recovery runs only when the view is not being created during file
                    // loading. Both PLC and VFD info are recovered.
                    if (!isCallByLoadFile && this.NetworkTopologyView != null && this.NetworkTopologyView.NetworkTopologyViewModel != null)
                    {
                        this.NetworkTopologyView.NetworkTopologyViewModel.RecoverPLCHwconfigInfoWhenInit();
                        this.NetworkTopologyView.NetworkTopologyViewModel.RecoverVfdHwconfigInfoWhenInit();
                    }
                    // Modification notices from the table and from the topology go to the same
                    // handler.
                    this.NetworkTopologyView.NetworkTopologyViewModel.NetworkTableViewModel.IsModify += this.NetworkTableViewModel_IsModify;
                    this.NetworkTopologyView.NetworkTopologyViewModel.IsModify += this.NetworkTableViewModel_IsModify;
                    // Removes the tree-node-manager handler before adding it again, which stops
                    // repeated subscriptions from stacking. Both helpers act on
                    // GetTreeNodeManagerResourceEvent with the same handler. Removing a handler
                    // that is not attached does nothing.
                    UnSubscribeDataExTableInfoEvent();
                    SubscribeDeviceLayerAndNetworkTreeNodeManagerInfoEvent();

                    #region 解析文件的时候，需要实时获取当前的HW情况
                    // The result is keyed by device.ID.ToString(), so each device is looked up
                    // with the same string form. Null devices and devices without a key are
                    // skipped.
                    var getHwScmData = GetHWSCMData(this._projectDevices);
                    if ((getHwScmData != null))
                    {
                        foreach (var device in this._projectDevices)
                        {
                            if ((null != device) && getHwScmData.ContainsKey(device.ID.ToString()))
                            {
                                // Each tuple holds (change args, module, parameter unit). Example:
                                // a device whose main rack has two qualifying modules gets two
                                // tuples, and so two calls below.
                                foreach (var comp in getHwScmData[device.ID.ToString()])
                                {
                                    if (comp != null)
                                    {
                                        // GetHWSCMData only adds keys for devices whose HWCONFIG
                                        // is a HardwareConfiguration, so a keyed device normally
                                        // passes this check. The else branch passes a null rack
                                        // instead.
                                        var hwconfig = device.FunctionNode["HWCONFIG"] as HardwareConfiguration;
                                        if ((null != hwconfig))
                                        {
                                            // The final argument is always true in this method.
                                            this.NetworkTopologyView.NetworkTopologyViewModel.CheckAndUpdateMainRackNIOModule(device.ID.ToString(), comp.Item1, comp.Item2, comp.Item3, hwconfig.NW_GetVirtualRackInfo_MainRack(), true);
                                        }
                                        else
                                        {
                                            this.NetworkTopologyView.NetworkTopologyViewModel.CheckAndUpdateMainRackNIOModule(device.ID.ToString(), comp.Item1, comp.Item2, comp.Item3, null, true);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion

                    // Stops the timer started above and labels it NetworkTopologyView. It is
                    // reached only when the view was built in this call.
                    StopCalculateTime(sw, "NetworkTopologyView");

                }

            }, "CreateNetworkConfigurationView");
            return isCreatedSuccessful;
        }

        /// <summary>
        /// Collects, per device, the main-rack modules flagged IsASSCMModule or IsDVPEN02SLModule,
        /// each paired with its parameter unit. It throws ArgumentNullException for a null
        /// sequence. Null devices, devices without HWCONFIG, a HWCONFIG of another type, or an
        /// empty or null main rack add nothing. The dictionary is never null but may be empty.
        /// </summary>
        public Dictionary<string, List<Tuple<NotifyCollectionChangedEventArgs, IControllerModuleBase, IParametersUnit>>> GetHWSCMData(IEnumerable<IDevice> projectDevices)
        {
            if (null == projectDevices)
            {
                throw new ArgumentNullException("projectDevices");
            }
            var hwSCMInfo = new Dictionary<string, List<Tuple<NotifyCollectionChangedEventArgs, IControllerModuleBase, IParametersUnit>>>();
            foreach (var device in projectDevices)
            {
                if ((device != null) && (device.FunctionNode != null))
                {
                    // ContainsKey is checked before the indexer, so a device without HWCONFIG is
                    // skipped rather than indexed.
                    if (device.FunctionNode.ContainsKey("HWCONFIG"))
                    {
                        var plc = device.FunctionNode["HWCONFIG"] as HardwareConfiguration;
                        if (null != plc)
                        {
                            var rack = plc.NW_GetVirtualRackInfo_MainRack();
                            if (rack != null && rack.ModuleLists != null && rack.ModuleLists.Count > 0)
                            {
                                // One args object per device, with action Add and device.ID as the
                                // changed item. Every tuple for that device shares it.
                                var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, device.ID);
                                foreach (var singleRack in rack.ModuleLists)
                                {
                                    // Example: a rack with three modules, where only the second is
                                    // an SCM-type module, gives one tuple for that device.
                                    if (singleRack.IsASSCMModule || singleRack.IsDVPEN02SLModule)
                                    {
                                        var parUnit = plc.NW_GetParameterUnitByUIModule(singleRack);
                                        var unit = Tuple.Create(args, singleRack, parUnit);
                                        // The key's list is created on the first qualifying
                                        // module. If the same ID appears twice in projectDevices,
                                        // both devices' modules go into one list.
                                        if (hwSCMInfo.ContainsKey(device.ID.ToString()))
                                        {
                                            hwSCMInfo[device.ID.ToString()].Add(unit);
                                        }
                                        else
                                        {
                                            hwSCMInfo.Add(device.ID.ToString(), new List<Tuple<NotifyCollectionChangedEventArgs, IControllerModuleBase, IParametersUnit>>());
                                            hwSCMInfo[device.ID.ToString()].Add(unit);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return hwSCMInfo;
        }

        /// <summary>
        /// Answers the topology view model's GetScmData request. It recomputes from the current
        /// project devices on every call and keeps no cache.
        /// </summary>
        public Dictionary<string, List<Tuple<NotifyCollectionChangedEventArgs, IControllerModuleBase, IParametersUnit>>> NetworkTopologyViewModel_GetScmData()
        {
            return GetHWSCMData(this._projectDevices);
        }

        /// <summary>
        /// Applies the single-device overload to every project device. That overload reads
        /// device.DeviceDescription without a null check, so every entry must be non-null.
        /// </summary>
        public void SubscribeDeviceLayerAndNetworkTreeNodeManagerInfoEvent()
        {
            foreach (var device in this._projectDevices)
            {
                SubscribeDeviceLayerAndNetworkTreeNodeManagerInfoEvent(device);
            }
        }

        /// <summary>
        /// Only devices whose product category is PLC, whose class code is Plc and which are
        /// PLCDeviceBase get the handler. Any other device is left untouched. The handler answers
        /// the device's request for this manager's tree-node resources.
        /// </summary>
        public void SubscribeDeviceLayerAndNetworkTreeNodeManagerInfoEvent(IDevice device)
        {
            if (device.DeviceDescription.Product.ProdCategory == ProdCate.PLC)
            {
                var prodClassCode = device.DeviceDescription.Product.ProductClass;
                if (prodClassCode == ProductClassCode.Plc)
                {
                    var tmpPlc = device as PLCDeviceBase;
                    if (tmpPlc != null)
                    {
                        tmpPlc.GetTreeNodeManagerResourceEvent += NetworkTreeNodeManager_GetTreeNodeManager;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the subscribe loop over the same project devices. Every entry must be non-null
        /// for the same reason.
        /// </summary>
        public void UnSubscribeDataExTableInfoEvent()
        {
            foreach (var device in this._projectDevices)
            {
                UnSubscribeDataExTableInfoEvent(device);
            }
        }

        /// <summary>
        /// Uses the same three-step filter as the subscribe overload, so removal reaches the same
        /// set of devices that subscription added to.
        /// </summary>
        public void UnSubscribeDataExTableInfoEvent(IDevice device)
        {
            if (device.DeviceDescription.Product.ProdCategory == ProdCate.PLC)
            {
                var prodClassCode = device.DeviceDescription.Product.ProductClass;
                if (prodClassCode == ProductClassCode.Plc)
                {
                    var tmpPlc = device as PLCDeviceBase;
                    if (tmpPlc != null)
                    {
                        tmpPlc.GetTreeNodeManagerResourceEvent -= NetworkTreeNodeManager_GetTreeNodeManager;
                    }
                }
            }
        }

        /// <summary>
        /// Each call replaces the caller's variable with a new Stopwatch and starts it. The Reset
        /// on a new instance leaves the elapsed time at zero.
        /// </summary>
        public void StartCalculateTime(ref Stopwatch sw)
        {
            sw = new Stopwatch();
            sw.Reset();
            sw.Start();
        }
    }
}
