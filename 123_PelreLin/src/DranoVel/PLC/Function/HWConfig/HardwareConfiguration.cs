/*
 * Holds the hardware configuration of one PLC device and connects it to the rest of the tool. The
 * constructor builds the managers on a shared CommonHWinfo and ModuleSettingManager, picks a
 * communication manager by product series, and hooks their events. Rack and module changes are
 * then passed on to network-side subscribers through the public delegate fields, with the device
 * ID as sender. IsInInitProcess is raised during construction and during loads so that internal
 * change notifications do not surface as Event_DataChange. The configuration is kept as XML (an
 * encrypted file, or a section of the project XML) and as project-structure objects, and it adds
 * or removes a Modbus TCP status data type in the programming project. Dispose detaches the
 * handlers and releases every manager it still holds.
 */
using static PelreLin.DranoVel.Configuration.CommonModel.Hardware.ConfigFormat;
using FuncCardBaseView = PelreLin.DIAStudio.Configuration.ModuleSetting.Base.FuncCardBaseView;
using System;
using DataType = PelreLin.DranoVel.Tag.DataType;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml.Linq;
using Caliburn.Micro;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.ModuleSetting.Base;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DIAStudio.Interface;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.IspProgramming.Function;
using PelreLin.DranoVel.Plc.Devices;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.Plc.Function.Parameter.Utility;
using PelreLin.DranoVel.Plc.Function.HWConfig.ThirdParty;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Device.Options;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Product.Interface;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Programming.Function;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;


namespace PelreLin.DranoVel.Plc.Function.HWConfig
{
    /// <summary>
    /// Tool-node implementation for a device's hardware configuration. It holds the managers for
    /// one device and acts as the bridge between them and the external network and project code.
    /// Many interface members are not supported and throw NotSupportedException, so callers must
    /// only use the members implemented here.
    /// </summary>
    public class HardwareConfiguration : IToolNode, IHardwareConfiguration, IChangeProdType, IDisposable
    {
        /// <summary>
        /// Product series names that select the DVP communication manager and turn off config
        /// upload and download. Filled in the constructor and compared by exact string match
        /// against the device description's ProdSeries.
        /// </summary>
        private readonly List<string> ProductSeries_DVP;

        #region Field

        /// <summary>
        /// Appended after a dot to the path given to SaveHWCfgToXML and LoadHWCfgFromFile. For
        /// example, "dev1" becomes "dev1.diahwcfg".
        /// </summary>
        private const string FilenameExtension = "diahwcfg";

        /// <summary>
        /// Used as the node name (through HW_FUNCTION_NAME) and as the key under which load
        /// failures are reported to IProjectExceptionManager.
        /// </summary>
        public const string NODE_NAME = "HWCONFIG";

        private IPlcResource plcResource;
        /// <summary>
        /// Shared by the module setting manager and holds the device description, tree display name
        /// and part number captured at construction.
        /// </summary>
        private CommonHWinfo commonHWinfo;
        private ModuleSettingManager moduleSettingManager;
        private HWTreeManager hwTreeManager;
        private HWModuleManager hwModuleManager;
        private IHWCommunicationManager hwCommunicationManager;
        private HWIOMappingTableManager hwIOMappingTableManager;
        private ThirdPartyManager thirdPartyManager;
        private DeviceInfoObject DeviceInfoObject;
        private ExtraToolGenerator extraToolGenerator;
        /// <summary>
        /// Mirrors HWTreeManager.HWViewModelDisplayName and is refreshed only through
        /// HwTreeManager_PropertyChanged.
        /// </summary>
        private string hwViewModelDisplayName;
        private HWMsg HWMsg;
        /// <summary>
        /// A single instance reused for every Event_DataChange; only SourceId is set on it, so
        /// subscribers should not keep it.
        /// </summary>
        private DeviceEventArgs eventArgs;
        /// <summary>
        /// Set once Dispose(bool) has run, which makes later Dispose calls and the finalizer do
        /// nothing.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Public delegate fields assigned by outside code; most handlers below invoke them with
        /// plcResource.Device.ID as the first argument so the receiver can tell which device
        /// changed. Any field left null is simply skipped by the ?.Invoke calls.
        /// </summary>
        public Action<IVirtualRack> Event_MainRack_Event_OnFinishUpdateModuleIndex;
        public Action<object, NotifyCollectionChangedEventArgs, IControllerModuleBase> Event_SyncNW_MainRack_Module_Change;
        public Action<object, NotifyCollectionChangedEventArgs, IControllerModuleBase, IParametersUnit> Event_SyncNW_MainRack_NIO_Module_Change;
        /// <summary>
        /// Receives the device ID, the collection change, the fieldbus, the RTU module, its
        /// parameter items and the source rack, in that order, from
        /// Method_Event_SyncNW_RemoteRack_RTU_Module_Change.
        /// </summary>
        public Action<object, NotifyCollectionChangedEventArgs, FieldbusType, IControllerModuleBase, Dictionary<int, IParameterItem>, IVirtualRack> Event_SyncNW_RemoteRack_RTU_Module_Change;
        public Action<DeviceEventArgs> Event_DataChange;
        public Action<bool, FieldbusType> Event_RequestNWEnableRTUAutoAssignNetworkParameter;
        public Action<object, FieldbusType, IVirtualRack, IControllerModuleBase> Event_RemoteRackList_Index_Change;
        public Action<IDevice> Event_ChangeDeviceType;
        public Action<IDevice, FieldbusType> Event_Open_NW_Topology;
        /// <summary>
        /// Queried by NW_TopologyView_Or_EtherNetIP_DataEx_IsNull; when no delegate is assigned,
        /// the answer there is false.
        /// </summary>
        public Func<IDevice, FieldbusType, bool> Event_NW_TopologyView_Or_EtherNetIP_DataEx_IsNull;
        public Action<object, IControllerModuleBase, bool> Event_HWScanUploadStatus_Changed;
        public Action<object, IControllerModuleBase, bool> Event_HWIOScanStatus_Changed;
        public Action<object, IControllerModuleBase, bool> Event_HWUploadStatus_Changed;

        /// <summary>
        /// Raised with this object as sender whenever the communication manager reports its
        /// ConfirmConnectionCPUToRTU event.
        /// </summary>
        public event EventHandler Event_ConfirmConnectionCPUToRTU;
        /// <summary>
        /// Declared for outside subscribers; the module setting manager's own permission check is
        /// answered by ModuleSettingManagerOnEventIsAllowToChangeDeviceType instead.
        /// </summary>
        public event Func<bool> Event_IsAllowToChangeDeviceType;
        /// <summary>
        /// Backup and restore callbacks used around a module edit: the backup returns an opaque
        /// object that is kept in Backup_NW_DataExchange_ConnectionInfo and later handed back to
        /// the restore callback.
        /// </summary>
        public event Func<IControllerModuleBase, object> Event_NW_Backup_Module_DataExchange_And_NW_Connection_Info;
        public event Func<IControllerModuleBase, object, bool> Event_NW_Restore_Module_DataExchange_And_NW_Connection_Info;

        #endregion Field

        #region Property

        /// <summary>
        /// Set to NODE_NAME in the constructor and returned by Name.
        /// </summary>
        public string HW_FUNCTION_NAME { get; private set; }

        /// <summary>
        /// 這個Flag會影響在HWIO Mapping 時Show的Variable是否需要屏蔽
        /// true 會屏蔽
        /// false 不會
        /// </summary>
        public bool IsInInitProcess { get; internal set; }

        /// <summary>
        /// Tool-node name; always equals HW_FUNCTION_NAME.
        /// </summary>
        public string Name
        {
            get
            {
                return HW_FUNCTION_NAME;
            }
        }

        public bool IsInIOScan
        {
            get
            {
                // Reads false instead of throwing when the manager or its rack list is missing,
                // which is the case after Dispose.
                return moduleSettingManager != null && moduleSettingManager.VirtualRackList != null && moduleSettingManager.VirtualRackList.IsScan;
            }
        }

        public IHWCommunicationManager HWCommunicationManager
        {
            get
            {
                return hwCommunicationManager;
            }
        }

        public bool DoesSupportConfigDownloadFunc
        {
            get
            {
                // Exact, case-sensitive match against the three DVP entries, so a series string
                // with any other spelling or suffix counts as supporting config download.
                if (ProductSeries_DVP.Contains(((DeviceDescription)plcResource.DeviceDescription).Product.ProdSeries))
                {
                    return false;
                }
                return true;
            }
        }

        public bool DoesSupportConfigUploadFunc
        {
            get
            {
                // Same series test as DoesSupportConfigDownloadFunc, so upload and download
                // support always agree.
                if (ProductSeries_DVP.Contains(((DeviceDescription)plcResource.DeviceDescription).Product.ProdSeries))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// This and the following interface properties throw NotSupportedException on every read;
        /// callers must not touch them for this node.
        /// </summary>
        public bool Enable
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public object PasswordWindows
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public DownloadItem DownloadItem
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public UploadItem UploadItem
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public IFindReplace FindReplace
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public bool HasToBeRetainData
        {
            get
            {
                // Constant true: hardware configuration data is always retained.
                return true;
            }
        }

        #endregion Property

        #region Ctor

        /// <summary>
        /// Builds and wires all managers for one device. The order matters: ModuleSettingManager
        /// comes first because every other manager takes it, and IsInInitProcess stays true until
        /// the last step, so change notifications raised by the initial CPU IO mapping, main-rack
        /// module setup and device-model selection never reach Event_DataChange.
        /// </summary>
        public HardwareConfiguration(IPlcResource resource, ExtraToolGenerator extraToolGenerator)
        {
            // Must be filled before the series check below that chooses the communication manager.
            ProductSeries_DVP = new List<string> { "DVP-E", "DVP-S", "DVP" };
            hwViewModelDisplayName = "";
            HWMsg = new HWMsg();
            eventArgs = new DeviceEventArgs();

            IsInInitProcess = true;

            HW_FUNCTION_NAME = NODE_NAME;

            this.plcResource = resource;

            commonHWinfo = new CommonHWinfo();
            // Throws InvalidCastException if the resource's description is not a
            // DeviceDescription; every later series check relies on the same cast.
            commonHWinfo.Ddf = (DeviceDescription)plcResource.DeviceDescription;
            commonHWinfo.mainDeviceProjectTreeNodeDisplayName = plcResource.DeviceName;
            commonHWinfo.mainDevicePartNumber = commonHWinfo.Ddf.Product.ProdType;
            commonHWinfo.IsTableViewVisible = true;
            this.extraToolGenerator = extraToolGenerator;

            moduleSettingManager = new ModuleSettingManager(this.commonHWinfo);
            // FunctionConfig_Changed is shared by the setting, module and IO-mapping managers, so
            // all three funnel into Method_NotifyDataChange.
            moduleSettingManager.notifyHWchange.NotifyChg += FunctionConfig_Changed;
            moduleSettingManager.Event_Open_NW_Topology += Open_NW_Topology;
            moduleSettingManager.Event_NW_TopologyView_Or_EtherNetIP_DataEx_IsNull += NW_TopologyView_Or_EtherNetIP_DataEx_IsNull;
            // Assigned rather than added, so this replaces any delegate the manager already held;
            // Dispose clears it by setting it to null.
            moduleSettingManager.Event_RequestNWEnableRTUAutoAssignNetworkParameter = this.Method_Event_RequestNWEnableRTUAutoAssignNetworkParameter;

            this.hwModuleManager = new HWModuleManager(plcResource, moduleSettingManager);
            hwModuleManager.notifyHWchange.NotifyChg += FunctionConfig_Changed;

            thirdPartyManager = new ThirdPartyManager(resource, hwModuleManager, moduleSettingManager);

            hwTreeManager = new HWTreeManager(plcResource, moduleSettingManager, hwModuleManager);
            hwTreeManager.PropertyChanged += HwTreeManager_PropertyChanged;

            // DVP series devices get the DVP communication manager; every other series uses the AS
            // manager. Both expose the same events, which are hooked right after.
            if (this.ProductSeries_DVP.Contains(((DeviceDescription)plcResource.DeviceDescription).Product.ProdSeries))
            {
                hwCommunicationManager = new DVPHWCommunicationManager(plcResource, moduleSettingManager, hwModuleManager);
            }
            else
            {
                hwCommunicationManager = new ASHWCommunicationManager(plcResource, moduleSettingManager, hwModuleManager);
            }
            hwCommunicationManager.ConfirmConnectionCPUToRTU += HwCommunicationManager_Event_ConfirmConnectionCPUToRTU;
            hwCommunicationManager.IOScanedEvent += HwCommunicationManager_IOScanedEvent;

            // IO Mapping Init
            hwIOMappingTableManager = new HWIOMappingTableManager(plcResource, moduleSettingManager, hwModuleManager, extraToolGenerator);
            hwIOMappingTableManager.NotifyHWchange.NotifyChg += FunctionConfig_Changed;
            // Initialises IO mapping for the main rack's CPU module before that module's
            // parameters are created on the next call.
            hwIOMappingTableManager.InitCPUIOMapping(
                this.plcResource,
                this.moduleSettingManager.VirtualRackList.MainRack.MainDeviceModule
            );

            hwModuleManager.InitNewHWModule_MainRack(
                this.moduleSettingManager.VirtualRackList.MainRack.MainDeviceModule
            );
            // Resets the IO register allocation for the AS remote RTU fieldbus after the main rack
            // module has been set up.
            this.moduleSettingManager.ModuleRegisterAllocator.ResetIO(FieldbusType.AS_Remote_RTU);

            // The rack-list handlers are attached only after the main rack setup above, so they
            // see only later changes, starting with the SetDeviceModel call below.
            moduleSettingManager.VirtualRackList.Event_MainRack_Module_CollectionChanged += MainRack_ModuleLists_CollectionChanged;
            moduleSettingManager.VirtualRackList.Event_RemoteRack_Index_Change += Method_Event_RemoteRack_Index_Change;
            moduleSettingManager.VirtualRackList.Event_MainRack_Event_OnFinishUpdateModuleIndex += Method_Event_MainRack_Event_OnFinishUpdateModuleIndex;
            moduleSettingManager.VirtualRackList.Event_DeviceIOScanStatus_Changed += this.Method_Event_DeviceIOScanStatus_Changed;
            moduleSettingManager.VirtualRackList.Event_DeviceUploadStatus_Changed += this.Method_Event_DeviceUploadStatus_Changed;
            moduleSettingManager.VirtualRackList.MainRackModuleListChangedByManualEvent += this.Method_MainRackModuleListChangedByManualEvent;
            moduleSettingManager.Event_ChangeDeviceType += Method_EventChangeDeviceType;
            moduleSettingManager.Event_IsAllowToChangeDeviceType += ModuleSettingManagerOnEventIsAllowToChangeDeviceType;

            moduleSettingManager.Event_HW_ModuleEdit_Copy_FocusModuleParameter += this.Method_Event_HW_ModuleEdit_Copy_FocusModuleParameter;
            moduleSettingManager.Event_HW_ModuleEdit_Restore_FocusModuleParameter += this.Method_Event_HW_ModuleEdit_Restore_FocusModuleParameter;

            hwModuleManager.Event_SyncNW_MainRack_NIO_Module_Change += this.Method_Event_SyncNW_MainRack_NIO_Module_Change;
            hwModuleManager.Event_SyncNW_RemoteRack_RTU_Module_Change += this.Method_Event_SyncNW_RemoteRack_RTU_Module_Change;

            // When the main device module lists any hardware models, the first one becomes the
            // active model; with an empty list no model is set.
            if (moduleSettingManager.VirtualRackList.MainRack.MainDeviceModule.HWModels.Any())
            {
                moduleSettingManager.VirtualRackList.MainRack.SetDeviceModel(
                    moduleSettingManager.VirtualRackList.MainRack.MainDeviceModule,
                    moduleSettingManager.VirtualRackList.MainRack.MainDeviceModule.HWModels[0]
                );
            }

            //取得Device 實體
            DeviceInfoObject = ((IProgrammingDevice)plcResource.Device).DeviceInfoObject;
            // Tracks the device's IsOnline property so the module settings switch between online
            // and offline mode.
            DeviceInfoObject.PropertyChanged += Event_DeviceOnlineChange;
            IsInInitProcess = false;
        }

        /// <summary>
        /// After an IO scan completes, the IO-module config check runs with no specific module, so
        /// only the whole-module-list test can trigger its warning.
        /// </summary>
        private void HwCommunicationManager_IOScanedEvent(object sender, EventArgs e)
        {
            this.IOModuleConfigSelectionParameterCheck();
        }

        /// <summary>
        /// Converts the rack list's bool-only status event into the public three-argument form,
        /// adding the device ID and the main device module.
        /// </summary>
        private void Method_Event_DeviceUploadStatus_Changed(bool status)
        {
            this.Event_HWUploadStatus_Changed?.Invoke(
                this.plcResource.Device.ID,
                moduleSettingManager.VirtualRackList.MainRack.MainDeviceModule,
                status
            );
        }

        private void Method_Event_DeviceIOScanStatus_Changed(bool status)
        {
            this.Event_HWIOScanStatus_Changed?.Invoke(
                this.plcResource.Device.ID,
                moduleSettingManager.VirtualRackList.MainRack.MainDeviceModule,
                status
            );
        }

        #region Private Method

        /// <summary>
        /// Raises Event_DataChange with SourceId set to HardwareConfig unless initialisation or
        /// loading is in progress. funcType and method are accepted for the handler signature but
        /// not passed on.
        /// </summary>
        private void Method_NotifyDataChange(HWFuncList funcType, string method)
        {
            if (!IsInInitProcess)
            {
                eventArgs.SourceId = SourceId.HardwareConfig;
                Event_DataChange?.Invoke(eventArgs);
            }
        }

        #region NW - Clone DataExchange & Connection Info

        /// <summary>
        /// Filled by the copy handler and read by the restore handler, so a restore uses whatever
        /// the most recent copy stored, including null.
        /// </summary>
        private object Backup_NW_DataExchange_ConnectionInfo = null;

        /// <summary>
        /// Runs when a module edit starts. It stores the network data-exchange and connection
        /// backup, but only for AS SCM modules on the virtual main rack. The previous backup is
        /// cleared first so a stale one is never restored for another module. Returns true unless
        /// the callback throws; in that case the failure is logged and false is returned.
        /// </summary>
        private bool Method_Event_HW_ModuleEdit_Copy_FocusModuleParameter(IControllerModuleBase UImodule, IVirtualRack moduleRack)
        {
            bool ret = false;
            this.Backup_NW_DataExchange_ConnectionInfo = null;

            try
            {
                if ((UImodule != null) && UImodule.IsASSCMModule && (moduleRack != null) && moduleRack.RackType == EnumRackType.VIRTUAL_MAIN)
                {
                    this.Backup_NW_DataExchange_ConnectionInfo = this.Event_NW_Backup_Module_DataExchange_And_NW_Connection_Info?.Invoke(UImodule);
                }

                ret = true;
            }
            catch (Exception)
            {
                HWMsg.WriteToLog("Backup DataExchange_And_NW_Connection_Info fail. Module Name: " + UImodule.ModuleName, null);
            }

            return ret;
        }

        /// <summary>
        /// Counterpart of the copy handler: it passes the stored backup to the restore callback for
        /// AS SCM modules on the virtual main rack. A null result, meaning no subscriber or a
        /// module outside that case, is treated as success. A callback returning false, or an
        /// exception (which is logged), gives false.
        /// </summary>
        private bool Method_Event_HW_ModuleEdit_Restore_FocusModuleParameter(IControllerModuleBase UImodule, IVirtualRack moduleRack)
        {
            bool ret = false;
            bool? result = null;

            try
            {
                if ((UImodule != null) && UImodule.IsASSCMModule && (moduleRack != null) && moduleRack.RackType == EnumRackType.VIRTUAL_MAIN)
                {
                    result = this.Event_NW_Restore_Module_DataExchange_And_NW_Connection_Info?.Invoke(UImodule, this.Backup_NW_DataExchange_ConnectionInfo);
                }

                if (result == null)
                {
                    result = true;
                }
            }
            catch (Exception)
            {
                HWMsg.WriteToLog("Restore DataExchange_And_NW_Connection_Info fail. Module Name: " + UImodule.ModuleName, null);
            }

            if (result == true)
            {
                ret = true;
            }

            return ret;
        }

        #endregion

        private void Method_Event_MainRack_Event_OnFinishUpdateModuleIndex(IVirtualRack rack)
        {
            this.Event_MainRack_Event_OnFinishUpdateModuleIndex?.Invoke(rack);
        }

        /// <summary>
        /// Always allows a device type change; it answers the module setting manager's query.
        /// </summary>
        private bool ModuleSettingManagerOnEventIsAllowToChangeDeviceType()
        {
            return true;
        }

        private void FunctionConfig_Changed(HWFuncList funcType, string method)
        {
            Method_NotifyDataChange(funcType, method);
        }

        /// <summary>
        /// Only the HWViewModelDisplayName property is mirrored; other property changes on the tree
        /// manager are ignored.
        /// </summary>
        private void HwTreeManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HWViewModelDisplayName")
            {
                this.hwViewModelDisplayName = this.hwTreeManager.HWViewModelDisplayName;
            }
        }

        /// <summary>
        /// On an IsOnline change, online mode is applied for the currently selected remote network
        /// before the manager's own online flag is updated.
        /// </summary>
        private void Event_DeviceOnlineChange(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsOnline")
            {
                moduleSettingManager.SetOnlineMode(
                    moduleSettingManager.ModuleRemoteNetwork.SelectedNetwork,
                    this.DeviceInfoObject.IsOnline
                );
                moduleSettingManager.IsDeviceObjectOnline = this.DeviceInfoObject.IsOnline;
            }
        }

        /// <summary>
        /// A manual change to the main rack's module list runs the IO-module config check for that
        /// module.
        /// </summary>
        private void Method_MainRackModuleListChangedByManualEvent(IControllerModuleBase controllerModuleBase)
        {
            this.IOModuleConfigSelectionParameterCheck(controllerModuleBase);
        }

        /// <summary>
        /// Forwards main-rack additions and removals of MainSCM and CPU modules that have a DDF to
        /// Event_SyncNW_MainRack_Module_Change, once per module, with the original change args.
        /// Replace, Move and Reset actions, and modules of any other type, are not forwarded.
        /// </summary>
        private void MainRack_ModuleLists_CollectionChanged(
            object sender, NotifyCollectionChangedEventArgs e
        )
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                    {
                        if (item is IControllerModuleBase)
                        {
                            IControllerModuleBase addModule = item as IControllerModuleBase;
                            if ((addModule != null) && (addModule.DDF != null))
                            {
                                if ((addModule.ModuleType == HWProductFunction.MainSCM)
                                    || (addModule.ModuleType == HWProductFunction.CPU))
                                {
                                    this.Event_SyncNW_MainRack_Module_Change?.Invoke(
                                        this.plcResource.Device.ID, e, addModule
                                    );
                                }
                            }
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                    {
                        if (item is IControllerModuleBase)
                        {
                            IControllerModuleBase removeModule = item as IControllerModuleBase;
                            if ((removeModule != null) && (removeModule.DDF != null))
                            {
                                if ((removeModule.ModuleType == HWProductFunction.MainSCM)
                                    || (removeModule.ModuleType == HWProductFunction.CPU))
                                {
                                    this.Event_SyncNW_MainRack_Module_Change?.Invoke(
                                        this.plcResource.Device.ID, e, removeModule
                                    );
                                }
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Network subscribers are notified first; then the Modbus TCP status data type is added or
        /// removed to match the NIO module change.
        /// </summary>
        private void Method_Event_SyncNW_MainRack_NIO_Module_Change(
            NotifyCollectionChangedEventArgs args,
            IControllerModuleBase module,
            IParametersUnit parameterSetting
        )
        {
            this.Event_SyncNW_MainRack_NIO_Module_Change?.Invoke(
                this.plcResource.Device.ID, args, module, parameterSetting
            );

            AddSystemDutWithModbusTcpDataExchange(args, module, parameterSetting);
        }

        #region NW_AS_ModbusTCP Add

        /// <summary>
        /// Keeps a system data type named "Modbus_TCP_DXC_State_" plus the max item count in the
        /// programming project. The structure version and max item count come from the first port
        /// item that has both set. The type is only handled for version 2 with a non-zero count;
        /// otherwise nothing happens. If no item qualifies, both values stay 0 and the method does
        /// nothing.
        /// </summary>
        private void AddSystemDutWithModbusTcpDataExchange(
            NotifyCollectionChangedEventArgs args,
            IControllerModuleBase module,
            IParametersUnit parameterSetting
        )
        {
            int structureVer = 0;
            int dataExchangeMaxItem = 0;
            bool found = false;

            // The inner break only leaves the port-item loop; the found flag then stops the outer
            // port loop as well, so the first qualifying item wins.
            foreach (PortModel port in module.DDF.Communication.Ports)
            {
                foreach (PortItemModel portItem in port.PortItems)
                {
                    if (portItem.DEStructVer != null)
                    {
                        if (portItem.DEMaxItem != null)
                        {
                            structureVer = portItem.DEStructVer.Value;
                            dataExchangeMaxItem = portItem.DEMaxItem.Value;
                            found = true;
                            break;
                        }
                    }
                }

                if (found)
                {
                    break;
                }
            }

            if (args.Action == NotifyCollectionChangedAction.Add)
            {
                if ((structureVer == 2) && (dataExchangeMaxItem != 0))
                {
                    // Example: DEMaxItem 8 gives the type "Modbus_TCP_DXC_State_8", with done,
                    // error, error_code and resp_time each declared as an array indexed 0 to 7.
                    string dataTypeName = "Modbus_TCP_DXC_State_";
                    StructType dataType_Definition = new StructType();
                    dataType_Definition.AddVariable(
                        new Variable(
                            "done",
                            new ArrayType(
                                new List<Dimension> {
                                    new Dimension(0,
                                    dataExchangeMaxItem - 1)
                                },
                                new ElementaryType(ElementaryDataType.BOOL)
                            ), VarScope.VAR
                        )
                    );
                    dataType_Definition.AddVariable(
                        new Variable(
                            "error",
                            new ArrayType(
                                new List<Dimension> {
                                    new Dimension(0,
                                    dataExchangeMaxItem - 1)
                                },
                                new ElementaryType(ElementaryDataType.BOOL)
                            ), VarScope.VAR
                        )
                    );
                    dataType_Definition.AddVariable(
                        new Variable(
                            "error_code",
                            new ArrayType(
                                new List<Dimension> {
                                    new Dimension(0,
                                    dataExchangeMaxItem - 1)
                                },
                                new ElementaryType(ElementaryDataType.UINT)
                            ), VarScope.VAR
                        )
                    );
                    dataType_Definition.AddVariable(
                        new Variable(
                            "resp_time",
                            new ArrayType(
                                new List<Dimension> {
                                    new Dimension(0,
                                    dataExchangeMaxItem - 1)
                                },
                                new ElementaryType(ElementaryDataType.UINT)
                            ), VarScope.VAR
                        )
                    );

                    DataType dutData = new DataType(dataTypeName + dataExchangeMaxItem.ToString(), dataType_Definition);
                    dutData.IsSystemDefault = true;
                    dutData.IsValid = true;

                    // Without a programming project or DUT manager, the type is neither added nor
                    // removed.
                    ProgrammingProject project = ((IProgrammingDevice)plcResource.Device).ProgrammingProjectFunction?.ProgrammingProject;

                    if (project == null)
                    {
                        return;
                    }

                    if (project.DutManager == null)
                    {
                        return;
                    }

                    // check is contain
                    if (project.DutManager.DataTypeList.Any(x =>
                    x.Name == dataTypeName + dataExchangeMaxItem.ToString()
                    ))
                    {
                        return;
                    }

                    project.DutManager.AddDataType(dutData);
                }
            }
            else if (args.Action == NotifyCollectionChangedAction.Remove)
            {
                if ((structureVer == 2) && (dataExchangeMaxItem != 0))
                {
                    // Removal undoes the add: the DUT is deleted and every global variable
                    // declared with it is removed.
                    ProgrammingProject project = ((IProgrammingDevice)plcResource.Device).ProgrammingProjectFunction?.ProgrammingProject;

                    if (project == null)
                    {
                        return;
                    }

                    if (project.DutManager == null)
                    {
                        return;
                    }

                    // The DUT is shared by all modules with the same max item count, so it stays
                    // while another main-rack module still uses it.
                    if (moduleSettingManager.VirtualRackList.MainRack.ModuleLists.Any(m =>
                        m != null && m.ID != module.ID && m.DDF?.Communication?.Ports != null &&
                        m.DDF.Communication.Ports.OfType<PortModel>().Any(p => p.PortItems != null &&
                        p.PortItems.OfType<PortItemModel>().Any(pi => pi.DEStructVer == 2 && pi.DEMaxItem == dataExchangeMaxItem))))
                    {
                        return;
                    }

                    // If no DUT with the expected name exists, nothing is removed, global
                    // variables included.
                    var modbusTcpDut = project.DutManager.DataTypeList.FirstOrDefault(x => x.Name == "Modbus_TCP_DXC_State_" + dataExchangeMaxItem.ToString());

                    if (modbusTcpDut == null)
                    {
                        return;
                    }

                    project.DutManager.RemoveDataType(modbusTcpDut);

                    foreach (var globalVarWorkSheet in project.GlobalVarManager.GlobalVarWorkSheetList)
                    {
                        // ToLookup builds the matching set before any removal, so RemoveVariable
                        // does not change the sequence being iterated. Indexing with true gives an
                        // empty sequence when no variable uses the type.
                        foreach (var variable in globalVarWorkSheet.VariableWorkSheet.ToLookup(x => IsDerivedTypeNamed(x.DataType, modbusTcpDut.Name))[true])
                        {
                            globalVarWorkSheet.RemoveVariable(variable);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when dataType is a DerivedType whose name equals the given name exactly;
        /// elementary, array and other types give false.
        /// </summary>
        internal static bool IsDerivedTypeNamed(BaseType dataType, string dutDataTypeName)
        {
            var x = dataType as DerivedType;
            if (x != null && x.Name == dutDataTypeName)
            {
                return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Passes remote-rack RTU module changes through unchanged, with the device ID added in
        /// front.
        /// </summary>
        private void Method_Event_SyncNW_RemoteRack_RTU_Module_Change(
            NotifyCollectionChangedEventArgs args,
            FieldbusType fieldbusType,
            IControllerModuleBase module,
            Dictionary<int, IParameterItem> ParameterItemList,
            IVirtualRack srcRack
        )
        {
            this.Event_SyncNW_RemoteRack_RTU_Module_Change?.Invoke(
                this.plcResource.Device.ID, args, fieldbusType, module, ParameterItemList, srcRack
            );
        }

        private void HwCommunicationManager_Event_ConfirmConnectionCPUToRTU(object sender, EventArgs e)
        {
            RaiseEvent_ConfirmConnectionCPUToRTU();
        }

        private void RaiseEvent_ConfirmConnectionCPUToRTU()
        {
            this.Event_ConfirmConnectionCPUToRTU?.Invoke(this, EventArgs.Empty);
        }

        private void Method_Event_RequestNWEnableRTUAutoAssignNetworkParameter(bool turnOnOff, FieldbusType fieldbusType)
        {
            this.Event_RequestNWEnableRTUAutoAssignNetworkParameter?.Invoke(turnOnOff, fieldbusType);
        }

        /// <summary>
        /// Dummy racks and null racks are filtered out; only a real remote rack is reported,
        /// together with its main device module.
        /// </summary>
        private void Method_Event_RemoteRack_Index_Change(
            FieldbusType fieldbusType, IVirtualRack rack
        )
        {
            if ((rack != null) && (!rack.IsDummyRack))
            {
                this.Event_RemoteRackList_Index_Change?.Invoke(
                    this.plcResource.Device.ID,
                    fieldbusType,
                    rack,
                    rack.MainDeviceModule
                );
            }
        }

        private void Method_EventChangeDeviceType()
        {
            this.Event_ChangeDeviceType?.Invoke(plcResource.Device);
        }

        /// <summary>
        /// Returns null instead of throwing when the manager or rack list is gone.
        /// </summary>
        public IVirtualRack NW_GetVirtualRackInfo_MainRack()
        {
            return moduleSettingManager?.VirtualRackList?.MainRack;
        }

        public ObservableCollection<IVirtualRack> NW_GetVirtualRackInfo_RemoteRackByFieldbus(FieldbusType fieldbus)
        {
            bool hasRack;
            // The out flag that says whether any rack exists is discarded; only the returned
            // collection is passed back.
            return moduleSettingManager.VirtualRackList.RetRemoteRackInstaceByType(fieldbus, out hasRack);
        }

        public bool NW_RemoteRack_RTU_GetIsAllowToAddRack(FieldbusType fieldbusType)
        {
            // The check is made against the fieldbus's default RTU part number, not against a
            // specific module.
            string partNumber = FieldbusInfo.GetDefaultRTUModuleNameByFieldbus(fieldbusType);
            return moduleSettingManager.ModuleCheckRule.RetEvent_GetIsAllowToAddRack(fieldbusType, partNumber);
        }

        /// <summary>
        /// Adds a virtual remote rack for the fieldbus with the given RTU part number. The selected
        /// network is then switched to that fieldbus whether or not the add succeeded. Returns
        /// false when the rack list is not available.
        /// </summary>
        public bool NW_RemoteRack_RTU_Add_ByFieldbus(FieldbusType fieldbusType, string RTUpartNumber)
        {
            bool ret = false;
            if (moduleSettingManager != null && moduleSettingManager.VirtualRackList != null)
            {
                ret = moduleSettingManager.VirtualRackList.RemoteRack_Add_with_AutoInsertFunctionCard(
                    EnumRackType.VIRTUAL_REMOTE, fieldbusType, RTUpartNumber, true
                );

                moduleSettingManager.ModuleRemoteNetwork?.Set_SelectedNetwork(fieldbusType);
            }

            return ret;
        }

        /// <summary>
        /// Finds the rack that holds the given RTU on the fieldbus and removes it; the selected
        /// network changes only when such a rack was found.
        /// </summary>
        public bool NW_RemoteRack_RTU_Remove_ByFieldbus(FieldbusType fieldbusType, IControllerModuleBase RTU)
        {
            bool ret = false;
            if (moduleSettingManager != null && moduleSettingManager.VirtualRackList != null)
            {
                IVirtualRack rack = moduleSettingManager.VirtualRackList.FindRackByUIModule(fieldbusType, RTU);
                if (rack != null)
                {
                    ret = moduleSettingManager.VirtualRackList.RemoveRemoteRack(rack, true);
                    moduleSettingManager.ModuleRemoteNetwork?.Set_SelectedNetwork(fieldbusType);
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns null when the module is null, the manager is gone, or the parameter setting does
        /// not implement IParametersUnit.
        /// </summary>
        public IParametersUnit NW_GetParameterUnitByUIModule(IControllerModuleBase uiModule)
        {
            IPlcParameterSetting ret = null;
            if (hwModuleManager != null && uiModule != null)
            {
                ret = hwModuleManager.GetParameterByModule(uiModule);
            }
            return ret as IParametersUnit;
        }

        /// <summary>
        /// Opens the module's parameter view through the same path as a double-click on the module.
        /// </summary>
        public void NW_GetParameterView(IControllerModuleBase uiModule)
        {
            if (hwModuleManager != null)
            {
                hwModuleManager.DoubleClickOnModule(uiModule);
            }
        }

        public void Open_NW_Topology(FieldbusType fieldbusType)
        {
            if (this.plcResource != null)
            {
                this.Event_Open_NW_Topology?.Invoke(this.plcResource.Device, fieldbusType);
            }
        }

        public bool NW_TopologyView_Or_EtherNetIP_DataEx_IsNull(FieldbusType fieldbusType)
        {
            // With no delegate assigned, the answer is false.
            return this.Event_NW_TopologyView_Or_EtherNetIP_DataEx_IsNull?.Invoke(this.plcResource.Device, fieldbusType) ?? false;
        }

        /// <summary>
        /// Builds a throwaway module from the part number to ask the check rule whether it could be
        /// added at the last index of the main rack, then disposes it. For example, with 5 entries
        /// in the rack the check uses index 4.
        /// </summary>
        public bool NW_MainRack_GetIsAllowToAddNIOModule(string partNumber)
        {
            IControllerModuleBase module = AddModuleManager.CreateModuleByPartNumber(partNumber);
            IVirtualRack rack = moduleSettingManager.VirtualRackList.MainRack;
            bool ret = moduleSettingManager.ModuleCheckRule.RetEvent_GetIsAllowToAddModule(rack, module, rack.ModuleLists.Count() - 1, false, null);
            module.Dispose();
            module = null;
            return ret;
        }

        /// <summary>
        /// The module is created from the part number and placed as if it were added through the
        /// add-module icon; rule checks are left to the rack.
        /// </summary>
        public void NW_MainRack_NIO_Add(string partNumber)
        {
            IControllerModuleBase module = AddModuleManager.CreateModuleByPartNumber(partNumber);
            moduleSettingManager.VirtualRackList.MainRack.AddModuleOnAddModuleIcon(module);
        }

        public void NW_MainRack_NIO_Remove(IControllerModuleBase module)
        {
            IVirtualRack rack = moduleSettingManager.VirtualRackList.MainRack;
            // The ID lookup only decides whether the removal runs; RemoveModule receives the
            // module object that was passed in.
            var searchModule = rack.ModuleLists.Where(selModule => selModule.ID == module.ID).FirstOrDefault();
            if (searchModule != null)
            {
                rack.RemoveModule(module);
            }
        }

        /// <summary>
        /// 開啟MainRack Cpu 的 Card 設定頁
        /// </summary>
        public void NW_FunctionCardView_MainRackCPU_Open()
        {
            // Opens the function-card dialog modally for the main rack's CPU module.
            FuncCardBaseView view = new FuncCardBaseView(moduleSettingManager.VirtualRackList.MainRack.MainDeviceModule);
            view.ShowDialog();
        }

        /// <summary>
        /// 開啟Remote Rack 的 Card 設定頁
        /// </summary>
        public void NW_FunctionCardView_Open(IControllerModuleBase module)
        {
            // Modules that are null or do not support extension cards are ignored, so no dialog
            // opens.
            if ((module != null) && (module.IsSupportExtenCard))
            {
                FuncCardBaseView view = new FuncCardBaseView(module);
                view.SizeToContent = SizeToContent.WidthAndHeight;
                view.ShowIcon = false;
                view.ShowDialog();
            }
        }

        /// <summary>
        /// 依據網路被選取的選項 FIELDBUS_SELECTED_IDX 安裝Module
        /// </summary>
        public bool AutoInstallFunctionCardInMainRackCPUByFieldbus(FieldbusType fieldbus, out bool isSupportFieldbus)
        {
            // isSupportFieldbus and the return value come from the rack list; the other out result
            // is discarded. Both report false when the rack list is not available.
            bool ret = false;
            bool tmpRlt = true;
            isSupportFieldbus = false;

            if (moduleSettingManager != null && moduleSettingManager.VirtualRackList != null)
            {
                ret = moduleSettingManager.VirtualRackList.AutoInstallFunctionCardInMainRackCPUByFieldbus(fieldbus, true, out tmpRlt, out isSupportFieldbus);
            }

            return ret;
        }

        /// <summary>
        /// 依據 Index 安裝 FunctionCard
        /// </summary>
        /// <param name="slot0_CardModuleName"></param>
        /// <param name="rltSlot0"></param>
        /// <param name="slot1_CardModuleName"></param>
        /// <param name="rltSLot1"></param>
        /// <returns></returns>
        public bool SetFunctionCardBySlotIdx(string slot0_CardModuleName, out bool rltSlot0,
                                             string slot1_CardModuleName, out bool rltSLot1)
        {
            // All three results stay false when the rack list is not available.
            bool ret = false;
            rltSlot0 = false;
            rltSLot1 = false;
            if (moduleSettingManager != null && moduleSettingManager.VirtualRackList != null)
            {
                ret = moduleSettingManager.VirtualRackList.SetFunctionCardBySlotIdx(slot0_CardModuleName, out rltSlot0,
                                                                                    slot1_CardModuleName, out rltSLot1);
            }

            return ret;
        }

        /// <summary>
        /// 依據index 取得 FunctionCard 的編號
        /// </summary>
        /// <param name="slotIndex"></param>
        /// <returns></returns>
        public string GetFunctionCardBySlotIdx(int slotIndex)
        {
            if (moduleSettingManager != null && moduleSettingManager.VirtualRackList != null)
            {
                return this.moduleSettingManager.VirtualRackList.GetFunctionCardBySlotIdx(slotIndex);
            }
            // An empty string signals that the rack list is not available.
            return System.String.Empty;
        }

        public void SetDownloadInfoToParameterEditor()
        {
            // Delegates directly and so requires the communication manager, which Dispose
            // releases.
            this.hwCommunicationManager.SetDownloadInfoToParameterEditor();
        }

        public void Upload_Register_EventFromParameter()
        {
            // Registers upload events on the parameter side by passing true to the communication
            // manager.
            this.hwCommunicationManager.RegisterUploadEventFromParameter(true);
        }

        public bool IsContainsLCModule()
        {
            return hwModuleManager.IsContainsLCModule();
        }

        public bool IsOnlineCheckPass_LabelName()
        {
            // This check and the next return false once the communication manager is gone.
            return this.hwCommunicationManager?.IsOnlineCheckPassLabelName() ?? false;
        }

        public bool IsOnlineCheckPass_HWArrangement()
        {
            return this.hwCommunicationManager?.IsOnlineCheckPassHWArrangement() ?? false;
        }

        /// <summary>
        /// Each tuple is built by the communication manager and returned as it comes.
        /// </summary>
        public List<Tuple<bool, int, string, List<uint>>> GetModulesErrorCode()
        {
            return this.hwCommunicationManager.GetModulesErrorCode();
        }

        /// <summary>
        /// 非手動模式下若有insert任意IO Module 必須要彈出訊息告知用戶
        /// </summary>
        private void IOModuleConfigSelectionParameterCheck(IControllerModuleBase controllerModuleBase = null)
        {
            if (
                PelreLin.DIAStudio.Programming.UI.Utility.Device.DeviceOption.IsDvpDevice(this.commonHWinfo.Ddf.Product.ProdType, this.commonHWinfo.Ddf.Product.ProdSeries)
            )
            {
                var parameter = this.plcResource.ParameterUnit.GetParameterByAddress(this.plcResource.IOModuleConfigSelectionAddress);
                if (parameter != null && this.plcResource.ParameterUnit.IsOrphanParameter(parameter) == false)
                {
                    // A buffer value with no matching combobox entry counts as not manual, so the
                    // warning path stays open.
                    if (
                        !(parameter.ComboboxItem.ContainsKey(parameter.BufferValueText) &&
                        PlcConditionalParametersHelper.IsManualForIOModuleConfigSelection(parameter.ComboboxItem[parameter.BufferValueText].ToString()))
                    )
                    {
                        if (
                            (controllerModuleBase != null &&
                            this.hwModuleManager.GetParameterByModule(controllerModuleBase) != null) ||
                            this.hwModuleManager.GetModuleListInstance().Any(s => s.Value.ParameterSetting != null)
                        )
                        {
                            HWMsg.MessageToErrorList(
                                ErrorListItemType.Warning,
                                UIFrameworkManager.LanguageManager.GetString("HWC_DVP_IO_MODULE_CONFIG_SELECT_PARAMETER_CHECK_INFO"),
                                UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"),
                                this.commonHWinfo.mainDeviceProjectTreeNodeDisplayName
                            );
                        }
                    }
                }
            }
        }
        #endregion Private Method

        #region Public Method

        /// <summary>
        /// The tree manager builds the hardware config nodes under the given node.
        /// </summary>
        public void AppendHWConfigNode(ITreeNodeItem baseNode)
        {
            hwTreeManager.AppendHWConfigTreeNode(baseNode);
        }

        #endregion Public Method

        #region Public Method

        #region Interface

        public FrameworkElement GetView()
        {
            // No view is provided for this node; null is returned.
            return null;
        }

        /// <summary>
        /// Removing the tool node disposes this object, so it must not be used afterwards.
        /// </summary>
        public void CleanBeforeRemoveToolNode()
        {
            Dispose();
        }

        #endregion Interface

        #region 取func操作

        public static string GetCurrentMethodInfo()
        {
            // MethodBase.GetCurrentMethod is called inside this method, so the text always names
            // this class and GetCurrentMethodInfo itself, not the caller.
            var info = "" +
                "Namespace:" + MethodBase.GetCurrentMethod().DeclaringType.Namespace + "\n" +
                "class Name:" + MethodBase.GetCurrentMethod().DeclaringType.FullName + "\n" +
                "Method:" + MethodBase.GetCurrentMethod().Name + "\n";
            return info;
        }

        /// <summary>
        /// HWCfg file not exist and error occur msg
        /// </summary>
        public static void WriteToLog(string errorMessage, Exception ex = null)
        {
            if (ex == null)
            {
                LogService.Error(errorMessage);
            }
            else
            {
                LogService.Error(errorMessage, ex);
            }
        }

        #endregion 取func操作

        /// <summary>
        /// override to append HW Config information to ProjectSaving XML Format
        /// </summary>
        public XElement CloneSpecificData(XElement element)
        {
            if (null != element)
            {
                XElement HWArrangmentElement = new XElement(XName.Get("HWConfigArrangment"));
                this.moduleSettingManager.AppendConfigToXml(HWArrangmentElement, CFG_TYPE.HW_CONFIG);
                element.Add(HWArrangmentElement);
                this.hwModuleManager.CloneModulesParameterData(element);

                var fftpParameterSetting = hwModuleManager.GetFftpParameterSetting();
                if (fftpParameterSetting != null)
                {
                    fftpParameterSetting.AppendConfigToXml(HWArrangmentElement, CFG_TYPE.HW_CONFIG);
                }
            }

            return element;
        }

        /// <summary>
        /// Restores a cloned configuration only when the old and new device types are allowed to
        /// synchronise; otherwise the current configuration is left as is.
        /// </summary>
        public void RecoverSpecificData(OldDeviceInfo oldDeviceInfo, XElement element)
        {
            if (!PelreLin.DranoVel.Product.Device.Options.DeviceOption.CanDeviceConfigureSynchronize(
                    oldDeviceInfo.ProductSeries,
                    oldDeviceInfo.ProductType,
                    ((DeviceDescription)plcResource.DeviceDescription).Product.ProdSeries,
                    ((DeviceDescription)plcResource.DeviceDescription).Product.ProdType))
            {

                return;
            }


            if (null != element)
            {
                // Notifications are suppressed only while the arrangement and FFTP data load. The
                // flag is cleared before module parameters and IO mapping are recovered, so those
                // steps can raise Event_DataChange.
                IsInInitProcess = true;

                // First throws InvalidOperationException when the element has no
                // HWConfigArrangment descendant.
                XElement HwArrangementElement = element.Descendants(XName.Get("HWConfigArrangment")).First();
                string productType = this.DeviceInfoObject.ProductType;
                bool IsUpwardCompatibleChanging = (plcResource.ParameterUnit as PlcParameterSetting).IsUpwardCompatibleChanging;

                // The saved arrangement is converted for the current product type and the
                // upward-compatible flag before it is loaded.
                XElement transferHwArrangementElement = this.moduleSettingManager.TransferXmlDataBeforeLoading(
                    HwArrangementElement,
                    productType,
                    IsUpwardCompatibleChanging
                );

                moduleSettingManager.RecoverLoadConfigFromFile(transferHwArrangementElement);

                // For AS remote RTU the number of RTUs shown in the UI is written back into the
                // parameters after the racks load.
                if (this.moduleSettingManager.VirtualRackList.SelectedRack.FieldBusType == FieldbusType.AS_Remote_RTU)
                {
                    this.hwModuleManager.UpdateUIASRemoteRTUAmoutToParameter(FieldbusType.AS_Remote_RTU);
                }

                var fftpParameterSetting = hwModuleManager.GetFftpParameterSetting();
                if (fftpParameterSetting != null)
                {
                    fftpParameterSetting.LoadConfigFromFile(element);
                }

                this.IsInInitProcess = false;
                hwModuleManager.RecoverModulesParameterData(oldDeviceInfo, element);

                if (this.hwIOMappingTableManager != null)
                {
                    this.hwIOMappingTableManager.RecoverModulesIOMappingData(element);
                }
            }
        }

        #region ToolFile TreeNode

        /// <summary>
        /// Encrypts the full hardware config XML to the path with the diahwcfg extension added, and
        /// returns the unencrypted element that was written.
        /// </summary>
        public XElement SaveHWCfgToXML(string fullPath)
        {
            var content = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));
            var XmlInfo = GetAppendXml(CFG_TYPE.HW_CONFIG);

            content.Add(XmlInfo);

            // Encryptxml
            CryptionService.EncryptXml(content, fullPath + "." + FilenameExtension, null);
            return XmlInfo;
        }

        /// <summary>
        /// Builds a HWConfig root from the rack arrangement, then modules and parameters, then FFTP
        /// settings when present. If asked, it gives each AS00SCM-A module a new ID.
        /// </summary>
        private XElement GetAppendXml(CFG_TYPE configType, bool NeedRviseMainSCMModuleID = false)
        {

            XElement result = new XElement(XName.Get("HWConfig"));
            this.AppenModuleArrangementInfoIntoXml(result, configType);

            this.AppenModuleInfoParameterInfoIntoXml(result, configType);

            var fftpParameterSetting = hwModuleManager.GetFftpParameterSetting();
            if (fftpParameterSetting != null)
            {
                fftpParameterSetting.AppendConfigToXml(result, configType);
            }

            XElement revisedResult = result;
            if (NeedRviseMainSCMModuleID)
            {
                revisedResult = this.ReviseRacksSCMModuleID(result);
            }

            return revisedResult;
        }
        /// <summary>
        /// For each AS00SCM-A entry under the rack list's ModuleList elements, it finds the
        /// parameter Module with the same part number and ModuleID. A new GUID is then written to
        /// both so they stay paired. For example, two SCM modules with IDs A and B get two
        /// different new GUIDs, each shared only with its own parameter entry. Entries without a
        /// matching parameter Module keep their ID. The element is changed in place and returned.
        /// </summary>
        private XElement ReviseRacksSCMModuleID(XElement srcHWConfigSaveCfg)
        {
            IEnumerable<XElement> moduleListEle =
                srcHWConfigSaveCfg.Element(XName.Get("VirtualRackList")).Descendants(XName.Get("ModuleList"))
                .Elements().Where(el => el?.Attribute(XName.Get("PartNumber"))?.Value == "AS00SCM-A");
            if (moduleListEle != null)
            {
                // ToList takes a snapshot first, because the loop changes the same attributes the
                // query filters on.
                foreach (var scmItem in moduleListEle.ToList())
                {
                    XElement scmModuleEle =
                        srcHWConfigSaveCfg.Element(XName.Get("ParameterInfoList")).Descendants(XName.Get("Module"))
                        .Where(el => el.Attribute(XName.Get("PartNumber")).Value == "AS00SCM-A" &&
                        el.Attribute(XName.Get("ModuleID")).Value == scmItem.Attribute(XName.Get("ModuleID")).Value).FirstOrDefault();

                    if (scmModuleEle != null)
                    {
                        var scmModuleID = Guid.NewGuid();
                        scmItem.Attribute(XName.Get("ModuleID")).SetValue(scmModuleID.ToString());
                        scmModuleEle.Attribute(XName.Get("ModuleID")).SetValue(scmModuleID.ToString());
                    }
                }
            }

            return srcHWConfigSaveCfg;
        }

        /// <summary>
        /// Same XML as the save path; the caller chooses whether SCM module IDs are regenerated.
        /// </summary>
        public XElement GetHWConfigCurrentCfgXML(bool NeedRviseMainSCMModuleID)
        {
            return GetAppendXml(CFG_TYPE.HW_CONFIG, NeedRviseMainSCMModuleID);
        }

        public void AppendXml(XElement source)
        {
            var resultXMlInfo = GetAppendXml(CFG_TYPE.HW_CONFIG);
            source.Add(resultXMlInfo);
        }

        private void AppenModuleArrangementInfoIntoXml(XElement source, CFG_TYPE configType)
        {
            this.moduleSettingManager.AppendConfigToXml(source, configType);
        }

        private void AppenModuleInfoParameterInfoIntoXml(XElement source, CFG_TYPE configType)
        {
            this.hwModuleManager.AppendModuleAndParameterIntoXml(source, configType);
        }

        /// <summary>
        /// Decryption errors are reported to the project exception manager under NODE_NAME and end
        /// the call. A null result is reported the same way and also logged.
        /// </summary>
        public void LoadHWCfgFromFile(string fullPath)
        {
            XDocument xDocument = null;
            string filePath = fullPath + "." + FilenameExtension;
            try
            {
                xDocument = CryptionService.DecryptXml(filePath);
            }
            catch (Exception ex)
            {
                IoC.Get<IProjectExceptionManager>().AddException(NODE_NAME, ex);
                return;
            }
            if (xDocument == null)
            {
                string message = "Get null from DecryptXml, File is incorrct.";
                Exception exception = new Exception(message);
                IoC.Get<IProjectExceptionManager>().AddException(NODE_NAME, exception);
                HWMsg.WriteToLog(message);
                return;

            }
        }

        /// <summary>
        /// False whenever there is no remote rack; otherwise the answer depends on the CPU's AS
        /// FCOPM work mode.
        /// </summary>
        public bool HasSwitchSelectNetwork()
        {
            bool ret = false;
            if (moduleSettingManager.VirtualRackList.HasRemoteRack)
            {
                HWinfo.ENUM_AS_FCOPM_WORK_MODE asFcopmWorkMode = hwModuleManager.GetCpuAsFcopmWorkMode();
                ret = moduleSettingManager.HasSwitchSelectNetwork(asFcopmWorkMode);
            }

            return ret;
        }

        public ModuleSettingManager GetModuleSettingManager()
        {
            return this.moduleSettingManager;
        }

        public HWModuleManager GetHWModuleManager()
        {
            return this.hwModuleManager;
        }

        public HWIOMappingTableManager GetHWIOMappingTableManager()
        {
            return this.hwIOMappingTableManager;
        }

        /// <summary>
        /// The document is reparsed from its string form, so the configuration is read from a
        /// detached copy of the XML.
        /// </summary>
        private void LoadXDocumentToHWCfg(XDocument doc)
        {
            if (null == doc)
            {
                HWMsg.WriteToLog("local xml file is null");
                return;
            }

            XElement source = XElement.Parse(doc.ToString());
            if (null != source)
            {
                this.ParserXml(source);
            }
        }

        /// <summary>
        /// Loads the rack arrangement before module parameters, and FFTP settings last.
        /// Notifications are suppressed for the whole load. An exception in between leaves
        /// IsInInitProcess true.
        /// </summary>
        public void ParserXml(XElement source)
        {
            this.IsInInitProcess = true;
            moduleSettingManager.LoadConfigFromFile(source);
            hwModuleManager.LoadConfigFromFile(source);

            var fftpParameterSetting = hwModuleManager.GetFftpParameterSetting();
            if (fftpParameterSetting != null)
            {
                fftpParameterSetting.LoadConfigFromFile(source);
            }

            this.IsInInitProcess = false;
        }

        public void RestoreModulesIOMappingVariable()
        {
            if (this.hwIOMappingTableManager != null)
            {
                this.hwIOMappingTableManager.LoadIOMapSavedVariable();
            }
        }
        #endregion ToolFile TreeNode

        #region Get Project Structure

        /// <summary>
        /// Collects rack and module parameters, plus IOT data when FFTP settings exist. On any
        /// exception it shows a message box and returns the project filled as far as it got.
        /// </summary>
        public virtual object GetLatestProjectStructure()
        {
            // the method will get Project Structure form all function object.
            var project = new Project_HardwareConfiguration();

            try
            {
                project.VirtualRack = moduleSettingManager.GetLatestProjectStructure();
                this.hwModuleManager.GetLatestProjectStructure_ParameterSetting(project.VirtualRack);
                var fftpParameterSetting = hwModuleManager.GetFftpParameterSetting();
                if (fftpParameterSetting != null)
                {
                    project.IOT = (Project_IOT)fftpParameterSetting.GetLatestProjectStructure();
                }

                return project;
            }
            catch (Exception ex)
            {
                MessageBoxService.Show(ex.ToString(), "Get Hardware Configuration Project Structure ", "", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return project;
            }
        }
        #endregion
        #region Load Project Structure method

        /// <summary>
        /// Skips everything when the device has no hardware configuration. Racks and module
        /// parameters load only when VirtualRack is present, but the FFTP settings are still given
        /// the whole device structure.
        /// </summary>
        public void LoadProjectStructure(Project_Device projectDevice)
        {
            if (projectDevice.HardwareConfiguration == null)
            {
                return;
            }

            if (projectDevice.HardwareConfiguration.VirtualRack != null)
            {
                this.moduleSettingManager.LoadProjectStructure(projectDevice.HardwareConfiguration.VirtualRack);
                this.hwModuleManager.LoadProjectStructure(projectDevice.HardwareConfiguration.VirtualRack);
            }

            var fftpParameterSetting = hwModuleManager.GetFftpParameterSetting();
            if (fftpParameterSetting != null)
            {
                fftpParameterSetting.LoadProjectStructure(projectDevice);
            }

            if (extraToolGenerator != null)
            {
                // The selected device mode follows the main module's selected model and becomes
                // null when any link in the chain is missing.
                extraToolGenerator.SelectDeviceMode = this.moduleSettingManager?.VirtualRackList?.MainRack?.MainDeviceModule?.SelectedDeviceModel?.ProductType;
            }
        }

        #endregion

        #region Event
        /// <summary>
        /// Direct download and upload are not supported and throw; the virtual start and stop hooks
        /// below do nothing unless overridden.
        /// </summary>
        public void DownloadToDevice(object information)
        {
            throw new NotSupportedException();
        }

        public void UploadFromDevice(object information)
        {
            throw new NotSupportedException();
        }

        public virtual void StartDownloadToDevice(object information)
        {
        }

        public virtual void StopDownloadToDevice(object information)
        {

        }

        public virtual void StartUploadFromDevice(object information)
        {
        }

        public virtual void StopUploadFromDevice(object information)
        {
        }

        
        #endregion Event

        #endregion Public Method

        public void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            throw new NotSupportedException();
        }

        public bool IsConnected
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// False once Dispose has cleared plcResource, or when the resource has no device.
        /// </summary>
        public virtual bool IsOnline
        {
            get
            {
                return this.plcResource != null && this.plcResource.Device != null && this.plcResource.Device.IsOnLine;
            }
        }

        #endregion Public Method

        #region IDisposable 成員

        /// <summary>
        /// Detaches handlers from each manager, disposes it and clears the reference, so a second
        /// call finds nothing left. The disposing flag is not checked, so the finalizer runs the
        /// same cleanup. The rack-list handlers are detached before the setting manager is
        /// disposed, because the list is reached through that manager.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (this.DeviceInfoObject != null)
                {
                    this.DeviceInfoObject.PropertyChanged -= Event_DeviceOnlineChange;
                }

                if (null != hwTreeManager)
                {
                    this.hwTreeManager.PropertyChanged -= HwTreeManager_PropertyChanged;
                    this.hwTreeManager.Dispose();
                    this.hwTreeManager = null;
                }

                if (null != hwIOMappingTableManager)
                {
                    if (hwIOMappingTableManager.NotifyHWchange?.NotifyChg != null)
                    {
                        this.hwIOMappingTableManager.NotifyHWchange.NotifyChg -= FunctionConfig_Changed;
                    }
                    this.hwIOMappingTableManager.Dispose();
                    this.hwIOMappingTableManager = null;
                }

                if (null != hwCommunicationManager)
                {
                    hwCommunicationManager.ConfirmConnectionCPUToRTU -= HwCommunicationManager_Event_ConfirmConnectionCPUToRTU;
                    hwCommunicationManager.IOScanedEvent -= HwCommunicationManager_IOScanedEvent;
                    this.hwCommunicationManager.Dispose();
                    this.hwCommunicationManager = null;
                }

                if (null != thirdPartyManager)
                {
                    thirdPartyManager.Dispose();
                    thirdPartyManager = null;
                }

                if (null != hwModuleManager)
                {
                    hwModuleManager.Event_SyncNW_RemoteRack_RTU_Module_Change -= Method_Event_SyncNW_RemoteRack_RTU_Module_Change;
                    this.hwModuleManager.Dispose();
                    this.hwModuleManager = null;
                }

                if (null != moduleSettingManager)
                {
                    if (moduleSettingManager?.notifyHWchange?.NotifyChg != null)
                    {
                        this.moduleSettingManager.notifyHWchange.NotifyChg -= FunctionConfig_Changed;
                    }

                    if (this.moduleSettingManager.VirtualRackList != null)
                    {
                        this.moduleSettingManager.VirtualRackList.Event_MainRack_Module_CollectionChanged -= MainRack_ModuleLists_CollectionChanged;
                        this.moduleSettingManager.VirtualRackList.Event_RemoteRack_Index_Change -= Method_Event_RemoteRack_Index_Change;
                        this.moduleSettingManager.VirtualRackList.Event_MainRack_Event_OnFinishUpdateModuleIndex -= Method_Event_MainRack_Event_OnFinishUpdateModuleIndex;
                        this.moduleSettingManager.VirtualRackList.Event_DeviceIOScanStatus_Changed -= this.Method_Event_DeviceIOScanStatus_Changed;
                        this.moduleSettingManager.VirtualRackList.Event_DeviceUploadStatus_Changed -= this.Method_Event_DeviceUploadStatus_Changed;
                        this.moduleSettingManager.VirtualRackList.MainRackModuleListChangedByManualEvent -= this.Method_MainRackModuleListChangedByManualEvent;
                    }

                    this.moduleSettingManager.Event_ChangeDeviceType -= Method_EventChangeDeviceType;
                    moduleSettingManager.Event_IsAllowToChangeDeviceType -= ModuleSettingManagerOnEventIsAllowToChangeDeviceType;
                    moduleSettingManager.Event_HW_ModuleEdit_Copy_FocusModuleParameter -= this.Method_Event_HW_ModuleEdit_Copy_FocusModuleParameter;
                    moduleSettingManager.Event_HW_ModuleEdit_Restore_FocusModuleParameter -= this.Method_Event_HW_ModuleEdit_Restore_FocusModuleParameter;
                    moduleSettingManager.Event_Open_NW_Topology -= Open_NW_Topology;
                    moduleSettingManager.Event_NW_TopologyView_Or_EtherNetIP_DataEx_IsNull -= NW_TopologyView_Or_EtherNetIP_DataEx_IsNull;
                    // This delegate was assigned rather than added, so it is cleared by setting it
                    // to null.
                    moduleSettingManager.Event_RequestNWEnableRTUAutoAssignNetworkParameter = null;

                    this.moduleSettingManager.Dispose();
                    this.moduleSettingManager = null;
                }

                this.DeviceInfoObject = null;

                if (null != this.commonHWinfo)
                {
                    this.commonHWinfo.Dispose();
                    this.commonHWinfo = null;
                }

                this.plcResource = null;

                disposedValue = true;
            }
        }

        // 覆寫完成項
        ~HardwareConfiguration()
        {
            // Finalization runs the same cleanup path unless Dispose has already set
            // disposedValue.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion IDisposable 成員

        public void ParserXml(Project_Device source)
        {
            // Loading from a Project_Device through this overload is not supported; the XElement
            // overload is the working one.
            throw new NotSupportedException();
        }
    }
}
