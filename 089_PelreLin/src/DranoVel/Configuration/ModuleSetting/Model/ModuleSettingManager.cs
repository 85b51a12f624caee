/*
 * Holds the hardware-configuration state of one controller device and relays events between its
 * rack model and the hosting window. The constructor builds an entity rack list or a virtual rack
 * list, depending on the device's rack mode. For a virtual rack list it subscribes to that list's
 * events, so module-list changes are forwarded to host delegates and reported through
 * notifyHWchange. It then creates the edit, config-info, remote-network and rule helpers, passing
 * itself in so they share this state. Online mode, loading and the power alert are exposed as
 * bindable properties, and Dispose detaches and releases everything in reverse.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.UIFramework;
using Caliburn.Micro;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using static PelreLin.DranoVel.Configuration.CommonModel.Hardware.ConfigFormat;
using System.Windows.Threading;
using static PelreLin.DranoVel.Configuration.CommonModel.Hardware.HWinfo;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DIAStudio.Configuration.ModuleSetting.Model;


namespace PelreLin.DranoVel.Configuration.ModuleSetting.Model
{
    /// <summary>
    /// MEF exports this class as IModuleSettingManager with a shared creation policy, so a
    /// container hands out one instance to every importer.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IModuleSettingManager))]
    public class ModuleSettingManager : NotifyPropertyChangedModel, IModuleSettingManager, IDisposable
    {
        #region Event

        #region UI Host(Window page) interface        

        /// <summary>
        /// Host-facing callbacks are plain delegate fields or properties, not events: assigning one
        /// replaces any earlier handler, and each call site invokes it with ?. so an unassigned
        /// callback is silently skipped.
        /// </summary>
        public Action<IControllerModuleBase> Event_DoubleClickOnModule;

        public Action<IControllerModuleBase> Event_HW_OpenIOMappingTable;

        public Action<IControllerModuleBase> Event_HW_OpenLCWizard;

         public Action<IControllerModuleBase> Event_OpenASFFTP01ParameterSetting;

        /// <summary>
        /// A real event, so several handlers may subscribe; IsDeviceOnLine reads only the value the
        /// invocation returns, which for a multicast Func is the last handler's result.
        /// </summary>
        public event Func<bool> Event_HW_GetIsDeviceOnLine;

        public Action<bool, FieldbusType> Event_HW_Online;

        public Action<FieldbusType> Event_HW_IOScan;

        public Func<IControllerModuleBase, IVirtualRack, bool> Event_HW_ModuleEdit_Copy_FocusModuleParameter;

        public Func<IControllerModuleBase, IVirtualRack, bool> Event_HW_ModuleEdit_Restore_FocusModuleParameter;

        public Action Event_HW_Upload_ModuleArrangement_Parameter_Done;

        /// <summary>
        /// Returns true only when a host handler is assigned and that handler returns true; a
        /// missing handler and a false result both give false.
        /// </summary>
        public bool Method_Event_HW_ModuleEdit_Copy_FocusModuleParameter(IControllerModuleBase UIModule, IVirtualRack moduleRack)
        {
            bool retValue = false;

            if (Event_HW_ModuleEdit_Copy_FocusModuleParameter?.Invoke(UIModule, moduleRack) == true)
            {
                retValue = true;
            }

            return retValue;
        }

        /// <summary>
        /// Same shape as the copy wrapper: false unless an assigned handler returns true.
        /// </summary>
        public bool Method_Event_HW_ModuleEdit_Restore_FocusModuleParameter(IControllerModuleBase UIModule, IVirtualRack moduleRack)
        {
            bool retValue = false;

            if (Event_HW_ModuleEdit_Restore_FocusModuleParameter?.Invoke(UIModule, moduleRack) == true)
            {
                retValue = true;
            }

            return retValue;
        }

        public Action<FieldbusType> Event_Open_NW_Topology { get; set; }

        public Action<bool, FieldbusType> Event_RequestNWEnableRTUAutoAssignNetworkParameter { get; set; }

        public Func<FieldbusType, bool> Event_NW_TopologyView_Or_EtherNetIP_DataEx_IsNull { get; set; }
        #endregion

        #region Hardware Configuration interface

        /// <summary>
        /// Receives the main-rack module-list changes forwarded by
        /// MainRack_ModuleLists_CollectionChanged; the per-network properties below play the same
        /// role for their racks.
        /// </summary>
        public Action<object, NotifyCollectionChangedEventArgs> Event_MainRack_Module_CollectionChanged { get; set; }

        public Action<object, NotifyCollectionChangedEventArgs> Event_DeviceNetRack_ModuleLists_CollectionChanged { get; set; }

        public Action<object, NotifyCollectionChangedEventArgs> Event_CANopenRack_ModuleLists_CollectionChanged { get; set; }

        public Action<object, NotifyCollectionChangedEventArgs> Event_EIPRack_ModuleLists_CollectionChanged { get; set; }

        public Action<object, NotifyCollectionChangedEventArgs> Event_ModbusTcpRack_ModuleLists_CollectionChanged { get; set; }

        public Action<IControllerModuleBase> Event_CallSetUpFunctionCardView { get; set; }

         public Action<FieldbusType, IVirtualRack, IControllerModuleBase, bool> Event_RTURequestToIOScan { get; set; }

         #endregion



        #endregion

        /// <summary>
        /// Backing field for IsDetailVisible, which raises change notification on every set, even
        /// when the value is unchanged.
        /// </summary>
        private bool isDetailVisible;
        /// <summary>
        /// Backing field for IsEnableOnLine; its setter also copies the value into FLAG_StopEdit.
        /// </summary>
        private bool isEnableOnLine;
        private bool isConsistentHWArrangement_OnlineCheck;
        private CommonHWinfo cpuHWinfo;
        private VirtualRackList virtualRackList;
        private EntityRackList entityRackList;
        private const string PACK_URIPATH = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/";
        /// <summary>
        /// Backing field for the alert label's visibility; its property uses the base
        /// GetProperty/SetProperty helpers instead of a hand-written RaisePropertyChanged.
        /// </summary>
        private Visibility isEnablePwrConsumptionAlertLabel;
        /// <summary>
        /// Set at the end of Dispose(bool) so later calls skip all cleanup.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// hwInfo must not be null, because its DevRackMode is read straight away. Only one of
        /// EntityRackList and VirtualRackList is created here; the other stays null. Members that
        /// use VirtualRackList without a null check therefore assume the virtual rack mode.
        /// </summary>
        public ModuleSettingManager(CommonHWinfo hwInfo)
        {
            // The base view starts enabled; IsHwBaseViewEnable reads this field directly.
            _isHwViewEnable = true;            
            notifyHWchange = new NotifyHWCfgChange(HWFuncList.NULL);

            // The backing field and the property are both set to empty. The property set goes
            // through SetProperty, so bindings see an empty label that starts hidden.
            pwrConsumptionAlertLabel = "";
            IsEnablePwrConsumptionAlertLabel = Visibility.Hidden;
            PwrConsumptionAlertLabel = "";

            cpuHWinfo = hwInfo;
            if (cpuHWinfo.DevRackMode == DevUseRackMode.ENUM_ENTITY_RACK_MODE)
            {
                EntityRackList = new EntityRackList(cpuHWinfo);
            }            
            else
            {
                VirtualRackList = new VirtualRackList(cpuHWinfo);
                // Each rack-list event is routed to a private handler that forwards it to the
                // matching host delegate. Dispose removes these same subscriptions.
                VirtualRackList.Event_MainRack_Module_CollectionChanged             += MainRack_ModuleLists_CollectionChanged;               
                VirtualRackList.Event_CANopenRack_ModuleLists_CollectionChanged     += CANopenRack_ModuleLists_CollectionChanged;
                VirtualRackList.Event_DeviceNetRack_ModuleLists_CollectionChanged   += DeviceNetRack_ModuleLists_CollectionChanged;
                VirtualRackList.Event_EIPRack_ModuleLists_CollectionChanged         += EIPRack_ModuleLists_CollectionChanged;
                VirtualRackList.Event_ModbusTcpRack_ModuleLists_CollectionChanged   += ModbusTcpRack_ModuleLists_CollectionChanged;
                VirtualRackList.Event_CallSetUpFunctionCardView                     += Method_Event_CallSetUpFunctionCardView;
                VirtualRackList.Event_GetCloneModuleInstance                        += VirtualRackList_Event_GetCloneModuleInstance;

                // Loading-icon requests from the rack list end up in PopLoadingIcon, and
                // power-supply overload reports end up in the alert label properties.
                VirtualRackList.Event_TriggerShowLoadingIcon                       += Method_Event_TriggerShowLoadingIcon;
                VirtualRackList.Event_MainRack_AlertModuleCurrentConsumedMoreThanPowerSupply += Method_Event_MainRack_AlertModuleCurrentConsumedMoreThanPowerSupply;

            }
            // The helpers take this manager in their constructors, so the rack lists and host
            // delegates must already be set up when they are created.
            ModuleEdit = new ModuleEdit(this);
            ModuleConfigInfo = new ModuleConfigInfo(this);
            ModuleRemoteNetwork = new ModuleRemoteNetwork(this);


            // The rule manager only builds the rule objects. ModuleRegisterAllocator is taken from
            // it only when the table view is visible, and otherwise stays null.
            ModuleRuleManager ruleMgr = new ModuleRuleManager(this);
            ModuleCheckRule = ruleMgr.ModuleCheckRule;
            if (hwInfo.IsTableViewVisible)
            {
                ModuleRegisterAllocator = ruleMgr.ModuleRegisterAllocator;
            }
            IsDetailVisible = false;
            // The field is written directly, so FLAG_StopEdit keeps its default of false and no
            // change notification is raised here.
            isEnableOnLine = false;

            // Subscribes to the global language-change event so the alert text can be translated
            // again. Dispose unsubscribes, which keeps this instance from being held by the shared
            // language manager.
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageChangeUpdate;
            
        }


        private bool _isHwViewEnable;

        public NotifyHWCfgChange notifyHWchange;
        /// <summary>
        /// Re-translates the alert text only while the label is visible and a key is stored. A
        /// hidden label keeps its old text until the next alert sets it.
        /// </summary>
        private void LanguageChangeUpdate(object sender, EventArgs e)
        {
            if (IsEnablePwrConsumptionAlertLabel == Visibility.Visible &&
               PwrConsumptionAlertLabel_key != null &&
               PwrConsumptionAlertLabel_key != "" )
            {
                PwrConsumptionAlertLabel = UIFrameworkManager.LanguageManager.GetString(PwrConsumptionAlertLabel_key);
            }
        }


        /// <summary>
        /// Called by the virtual rack list when the main rack's module current draw is checked
        /// against its power supply. isEnable only toggles visibility. A null or empty msg_key is
        /// still stored, but the displayed text is then left as it was. For example, (rack, true,
        /// "K") shows the label with the translation of "K", and a later (rack, false, "") hides it
        /// and keeps that text.
        /// </summary>
        private void Method_Event_MainRack_AlertModuleCurrentConsumedMoreThanPowerSupply(IVirtualRack rack, bool isEnable , string msg_key)
        {
            if(isEnable)
            {
                IsEnablePwrConsumptionAlertLabel = Visibility.Visible;
            }
            else
            {
                IsEnablePwrConsumptionAlertLabel = Visibility.Hidden;
            }
            PwrConsumptionAlertLabel_key = msg_key;

            if(PwrConsumptionAlertLabel_key != null &&
               PwrConsumptionAlertLabel_key != "")
            {
                PwrConsumptionAlertLabel = UIFrameworkManager.LanguageManager.GetString( PwrConsumptionAlertLabel_key);
            }
        }
        private string pwrConsumptionAlertLabel;
        public Visibility IsEnablePwrConsumptionAlertLabel
        {
            get { return GetProperty(() => isEnablePwrConsumptionAlertLabel); }
            set { SetProperty(() => isEnablePwrConsumptionAlertLabel, value); }
        }

        public string PwrConsumptionAlertLabel
        {
            get { return GetProperty(() => pwrConsumptionAlertLabel); }
            set { SetProperty(() => pwrConsumptionAlertLabel, value); }
        }

        /// <summary>
        /// Holds the language key rather than the translated text, so LanguageChangeUpdate can look
        /// the text up again after a language switch.
        /// </summary>
        public string PwrConsumptionAlertLabel_key { get; set; }


        /// <summary>
        /// These properties use the base-class expression helpers with the property itself as the
        /// key, so the value is stored by the base class and not in a field of this class.
        /// </summary>
        public bool IsEnableHandModelInView
        {
            get { return GetProperty(() => IsEnableHandModelInView); }
            set { SetProperty(() => IsEnableHandModelInView, value); }
        }

        public object ContentId
        {
            get { return GetProperty(() => ContentId); }
            set { SetProperty(() => ContentId, value); }
        }

        /// <summary>
        /// Set true as the first step of Dispose, so code that runs during teardown can check it.
        /// </summary>
        public bool IsInDisposing { get; internal set; }


        public bool IsDetailVisible
        {
            get
            {
                return isDetailVisible;
            }
            set
            {
                isDetailVisible = value;
                RaisePropertyChanged("IsDetailVisible");
            }
        }

        /// <summary>
        /// Going online also sets FLAG_StopEdit, which blocks OpenLCWizard. The Can…CommadExecute
        /// checks that test IsEnableOnLine then return false, disabling upload, download, network
        /// change and I/O scan.
        /// </summary>
        public bool IsEnableOnLine
        {
            get
            {
                return isEnableOnLine;
            }
            set
            {
                isEnableOnLine = value;
                FLAG_StopEdit = value;

                RaisePropertyChanged("IsEnableOnLine");
            }
        }
        public bool IsDeviceObjectOnline
        {
            get { return GetProperty(() => IsDeviceObjectOnline); }
            set { SetProperty(() => IsDeviceObjectOnline, value); }
        }
        public bool IsConsistentHWArrangement_OnlineCheck
        {
            get
            {
                return isConsistentHWArrangement_OnlineCheck;
            }
            set
            {
                isConsistentHWArrangement_OnlineCheck = value;
                RaisePropertyChanged("IsConsistentHWArrangement_OnlineCheck");
            }
        }

        /// <summary>
        /// Mirrors IsEnableOnLine whenever that property is set, but it can also be assigned on its
        /// own.
        /// </summary>
        public bool FLAG_StopEdit { get; set; }

        public bool IsHWOnlineArragmentNotMatch
        {
            get { return GetProperty(() => IsHWOnlineArragmentNotMatch); }
            set { SetProperty(() => IsHWOnlineArragmentNotMatch, value); }
        }
        public string Str_HWOnlineArragmentNotMatch
        {
            get { return GetProperty(() => Str_HWOnlineArragmentNotMatch); }
            set { SetProperty(() => Str_HWOnlineArragmentNotMatch, value); }
        }
        public string Str_HWOnlineDisMatchDesc
        {
            get { return GetProperty(() => Str_HWOnlineDisMatchDesc); }
            set { SetProperty(() => Str_HWOnlineDisMatchDesc, value); }
        }

        /// <summary>
        /// Unlike the neighbouring hand-written properties, this one raises PropertyChanged only
        /// when the value actually changes.
        /// </summary>
        public bool IsHwBaseViewEnable
        {
            get
            {
                return _isHwViewEnable;
            }
            set
            {
                if (value != _isHwViewEnable)
                {
                    _isHwViewEnable = value;
                    RaisePropertyChanged("IsHwBaseViewEnable");
                }
            }
        }

        public VirtualRackList VirtualRackList
        {
            get
            {
                return virtualRackList;
            }
            set
            {
                virtualRackList = value;
                RaisePropertyChanged("VirtualRackList");
            }
        }
        public EntityRackList EntityRackList
        {
            get
            {
                return entityRackList;
            }
            set
            {
                entityRackList = value;
                RaisePropertyChanged("EntityRackList");
            }
        }
        public CommonHWinfo CpuHWinfo
        {
            get
            {
                return cpuHWinfo;
            }
            set
            {
                cpuHWinfo = value;
            }
        }
        /// <summary>
        /// Reads through cpuHWinfo, which Dispose sets to null, so this getter throws after
        /// disposal.
        /// </summary>
        public DevUseRackMode DevRackMode
        {
            get
            {
                return cpuHWinfo.DevRackMode;
            }
        }
        /// <summary>
        /// Set once in the constructor and cleared to null in Dispose; callers after disposal will
        /// get null.
        /// </summary>
        public IModuleEdit ModuleEdit { get; private set; }

        public IModuleConfigInfo ModuleConfigInfo { get; private set; }

        public IModuleCheckRule ModuleCheckRule { get; private set; }

        /// <summary>
        /// Null unless the hardware info had its table view visible when this manager was built.
        /// </summary>
        public IModuleRegisterAllocator ModuleRegisterAllocator { get; private set; }

        public IModuleRemoteNetwork ModuleRemoteNetwork { get; set; }


        public bool IsViewShowOnScreen
        {
            get { return GetProperty(() => IsViewShowOnScreen); }
            set { SetProperty(() => IsViewShowOnScreen, value); }
        }

        #region Dialog present

        /// <summary>
        /// Driven by the rack list's Event_TriggerShowLoadingIcon through
        /// Method_Event_TriggerShowLoadingIcon.
        /// </summary>
        public bool PopLoadingIcon
        {
            get { return GetProperty(() => PopLoadingIcon); }
            set { SetProperty(() => PopLoadingIcon, value); }
        }

        #endregion

        /// <summary>
        /// Together with IsViewShowOnScreen and the table-view flag below, this gates
        /// IsViewReadyForOnline.
        /// </summary>
        public bool IsViewLoadingDone_ModuleSettingBaseView
        {
            get { return GetProperty(() => IsViewLoadingDone_ModuleSettingBaseView); }
            set { SetProperty(() => IsViewLoadingDone_ModuleSettingBaseView, value); }
        }

        public bool IsViewLoadingDone_ModuleSettingBaseTableView
        {
            get { return GetProperty(() => IsViewLoadingDone_ModuleSettingBaseTableView); }
            set { SetProperty(() => IsViewLoadingDone_ModuleSettingBaseTableView, value); }
        }


        /// <summary>
        /// treeNode_contentId must not be null, because ToString is called on it. The id is stored
        /// both as the bindable ContentId and, as text, in the hardware info next to the display
        /// name.
        /// </summary>
        public void UpdateDeviceTreeNodeInfo(string name, object treeNode_contentId)
        {
            ContentId = treeNode_contentId;
            cpuHWinfo.mainDeviceProjectTreeNodeID = treeNode_contentId.ToString();
            cpuHWinfo.mainDeviceProjectTreeNodeDisplayName = name;

        }
         #region public Method

        public void DoubleClickOnModule(IControllerModuleBase srcModule)
        {
            Event_DoubleClickOnModule?.Invoke(srcModule);
        }
        
        public void OpenASFFTP01ParameterSetting(IControllerModuleBase controllerModule)
        {
            Event_OpenASFFTP01ParameterSetting?.Invoke(controllerModule);
        }
        
        /// <summary>
        /// Asks the host to open the I/O mapping table for the module. Both paths hand the same
        /// module to the host, so the online and mismatch check does not change what is invoked.
        /// </summary>
        public void OpenIOMappingTable(IControllerModuleBase srcModule)
        {
            if (IsEnableOnLine && srcModule.StatusIndicator.StatusMatch == StatusIndicator.STATUS_MATCH.MISMATCH)
            {
                Event_HW_OpenIOMappingTable?.Invoke(srcModule);
                return;
            }
            Event_HW_OpenIOMappingTable?.Invoke(srcModule);
        }

        /// <summary>
        /// Skipped while FLAG_StopEdit is true, which is the case whenever IsEnableOnLine was last
        /// set to true.
        /// </summary>
        public void OpenLCWizard(IControllerModuleBase srcModule)
        {
            if (FLAG_StopEdit == false)
                Event_HW_OpenLCWizard?.Invoke(srcModule);
        }


        #region Network

        /// <summary>
        /// Converts the nullable result to a plain bool: with no subscriber the invocation yields
        /// null and the device counts as offline.
        /// </summary>
        private bool IsDeviceOnLine()
        {
            bool retValue = false;

            bool? result = Event_HW_GetIsDeviceOnLine?.Invoke();
            if (result == null)
            {
                retValue = false;
            }
            else
            {
                retValue = (bool)result;
            }

            return retValue;
        }

        /// <summary>
        /// Looks up the shared upload command through the Caliburn IoC container and runs it only
        /// if it is registered and its CanExecute allows it. Otherwise nothing happens and no error
        /// is raised.
        /// </summary>
        public void Upload(FieldbusType selectedRemoteNetworkView)
        {
            CommandViewModel commandViewModel = IoC.Get<ICommandManager>().GetCommand(typeof(UploadCommand));
            if (commandViewModel != null)
            {
                if (commandViewModel.Command.CanExecute(null)) { commandViewModel.Command.Execute(null); }
            }

        }

        public bool CanUploadCommadExecute()
        {
            return IsEnableOnLine == false;
        }

        /// <summary>
        /// Only acts when EtherNetIP is selected and the EIP rack list holds a single entry. In
        /// application or maintenance mode it then clears the selection to NONE and reports true.
        /// For example, EtherNetIP with one EIP rack in application mode returns true, while the
        /// same case with two EIP racks returns false and leaves the selection alone. Requires
        /// VirtualRackList and ModuleRemoteNetwork to exist.
        /// </summary>
        public bool HasSwitchSelectNetwork(ENUM_AS_FCOPM_WORK_MODE workMode)
        {
            if(ModuleRemoteNetwork.SelectedNetwork == FieldbusType.EtherNetIP &&
                virtualRackList.EIPRackList.Count == 1 )   //< 只有mainrack的EIP adapter
            {
                if((workMode == ENUM_AS_FCOPM_WORK_MODE.APPLICATIONMODE) ||
                   (workMode == ENUM_AS_FCOPM_WORK_MODE.MAINTENANCEMODE))
                {
                    ModuleRemoteNetwork.Set_SelectedNetwork(FieldbusType.NONE);
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Same lookup-and-execute pattern as Upload, but with the download command.
        /// </summary>
        public void Download(FieldbusType selectedRemoteNetworkView)
        {
            CommandViewModel commandViewModel = IoC.Get<ICommandManager>().GetCommand(typeof(DownloadCommand));
            if (commandViewModel != null)
            {
                if (commandViewModel.Command.CanExecute(null)){ commandViewModel.Command.Execute(null); }
            }

        }

        public bool CanDownloadCommadExecute()
        {
            return IsEnableOnLine == false;
        }

        /// <summary>
        /// The host is told the state only after the rack list has been updated, and it receives
        /// the resulting IsEnableOnLine rather than the raw argument.
        /// </summary>
        public void SetOnlineMode(FieldbusType selNetworkType, bool setOnlineValue)
        {
            SetOnlineStatus(selNetworkType, setOnlineValue);
            Event_HW_Online?.Invoke(IsEnableOnLine, selNetworkType);
        }
        /// <summary>
        /// The order matters. The mismatch flag and the rack list's online state are reset for the
        /// chosen network first. Then the online flag is set, which also sets FLAG_StopEdit. Only
        /// after that is the new flag pushed to the module list, so modules never sync against
        /// stale status.
        /// </summary>
        private void SetOnlineStatus(FieldbusType selNetworkType, bool setOnlineValue)
        {
            IsHWOnlineArragmentNotMatch = false;
            VirtualRackList.SetOnlineStatusToDefault(selNetworkType);

            IsEnableOnLine = setOnlineValue;
            VirtualRackList.SyncOnLineStatusToModuleList(selNetworkType, IsEnableOnLine);
        }

        public bool CanOnlineCommadExecute()
        {
            return true;
        }

        /// <summary>
        /// True only when the view is on screen and both the base view and the table view report
        /// loading done; any one false flag gives false.
        /// </summary>
        public bool IsViewReadyForOnline()
        {
            bool retValue = false;
            if (IsViewShowOnScreen == true &&
                IsViewLoadingDone_ModuleSettingBaseView == true &&
                IsViewLoadingDone_ModuleSettingBaseTableView == true)
            {
                retValue = true;
            }
            return retValue;
        }

        /// <summary>
        /// Rebuilds the rack list shown in the UI for the newly chosen network; the rack list must
        /// exist, so this assumes virtual rack mode.
        /// </summary>
        public void OnNetworkChange(FieldbusType selNetworkType)
        {
            VirtualRackList.UpdateRackListForUIWhenChangeDisplayRemoteRackListOrNetwork(selNetworkType);
        }

        public bool CanNWChangeCmdExecute()
        {
            return IsEnableOnLine == false;
        }

        public void IOScan(FieldbusType selectedRemoteNetworkView)
        {
            Event_HW_IOScan?.Invoke(selectedRemoteNetworkView);
        }

        public bool CanIOScanCommadExecute()
        {
            return IsEnableOnLine == false;
        }
        #endregion

        #region VirtualRack

        /// <summary>
        /// Subscribers are told which module is being cloned, but the clone returned to the rack
        /// list always comes from ModuleConfigInfo.
        /// </summary>
        public event Func<IControllerModuleBase, IControllerModuleBase> Event_GetCloneModuleInstance;

        #endregion

        /// <summary>
        /// Handles the rack list's clone request by delegating to
        /// ModuleConfigInfo.CloneControllerModule, then notifies this class's own subscribers with
        /// the source module. Their return value is not used.
        /// </summary>
        private IControllerModuleBase VirtualRackList_Event_GetCloneModuleInstance(IControllerModuleBase arg)
        {
            IControllerModuleBase retValue= ModuleConfigInfo.CloneControllerModule(arg);


            Event_GetCloneModuleInstance?.Invoke(arg);

            return retValue;
        }
        #endregion

        #region Main Configuration Save and Load

        /// <summary>
        /// Turns off the rack list's automatic allocation while ModuleConfigInfo loads the saved
        /// structure, then turns it back on. If loading throws, the flag stays false.
        /// </summary>
        public void LoadProjectStructure(Project_VirtualRack projectVirtualRack)
        {
            virtualRackList.AllowAutoAllocate = false;

            this.ModuleConfigInfo.LoadProjectStructure(projectVirtualRack);

            virtualRackList.AllowAutoAllocate = true;
        }

        /// <summary>
        /// Same allocation guard as LoadProjectStructure, wrapped around parsing an XML
        /// configuration.
        /// </summary>
        public void LoadConfigFromFile(XElement source)
        {
            virtualRackList.AllowAutoAllocate = false;
            this.ModuleConfigInfo.ParserXml(source);
            virtualRackList.AllowAutoAllocate = true;
        }

        /// <summary>
        /// Unlike LoadConfigFromFile, this leaves automatic allocation on during and after the
        /// parse.
        /// </summary>
        public void RecoverLoadConfigFromFile(XElement source)
        {
            virtualRackList.AllowAutoAllocate = true;
            this.ModuleConfigInfo.ParserXml(source);
        }

        /// <summary>
        /// Delegates to ModuleConfigInfo, which must not yet be disposed.
        /// </summary>
        public Project_VirtualRack GetLatestProjectStructure()
        {
            return this.ModuleConfigInfo.GetLatestProjectStructure();
        }


        /// <summary>
        /// 支援Virtual Device只有FuncCard不同時切換CPU和FuncCard所需的程式碼
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public XElement TransferXmlDataBeforeLoading(XElement source, string newPartNumber, bool isNeedToHandleFuncCard)
        {
            //< 頂層的device type
            XElement parentTreeNodeToChange = source.Descendants("ParentTreeNode")?.FirstOrDefault();
            // Only the first ParentTreeNode found anywhere in the source is changed, and only when
            // it already has a PartNumber attribute; a missing attribute is not added.
            if (parentTreeNodeToChange != null)
            {
                string partNo = parentTreeNodeToChange.Attribute("PartNumber")?.Value;
                if ((partNo != null) && (partNo != newPartNumber))
                {
                    parentTreeNodeToChange.SetAttributeValue("PartNumber", newPartNumber);
                }
            }

            //< Rack下主機的device type
            IEnumerable<XElement> moduleToChange = source.Descendants("VirtualRackList")?.First()?.Descendants("MainRack")?.First()?.Descendants("ModuleList")?.First()?.Descendants("Module");
            if (moduleToChange != null)
            {
                foreach (XElement module in moduleToChange)
                {
                    string moduleType = module.Attribute("ModuleType")?.Value;
                    // Only modules whose ModuleType is CPU are changed. For example, a CPU module
                    // with PartNumber "A" and newPartNumber "B" ends up with PartNumber "B".
                    if (moduleType != null && moduleType == "CPU")
                    {
                        string partNo = module.Attribute("PartNumber")?.Value;
                        if ((partNo != null) && (partNo != newPartNumber))
                        {
                            module.SetAttributeValue("PartNumber", newPartNumber);
                        }

                        // Appends a new FuncCardList child to the CPU module and marks the module
                        // with IsSupFuncCard=true.
                        if (isNeedToHandleFuncCard) //< 如果是Virtual Device但只有FuncCard不同時,需要塞入FuncCard
                        {
                            XElement changedFuncCardList = new XElement("FuncCardList");

                            // Dummy
                            XElement dummyFuncCard = new XElement("FuncCard");
                            // Index 0 is a dummy entry; the real card at index 1 is given the
                            // fixed part number, DDF version and an empty comment shown below.
                            dummyFuncCard.Add(new XAttribute("Index", 0));
                            dummyFuncCard.Add(new XAttribute("IsDummy", true));
                            changedFuncCardList.Add(dummyFuncCard);

                            // FuncCard
                            XElement funcCard = new XElement("FuncCard");
                            funcCard.Add(new XAttribute("Index", 1));
                            funcCard.Add(new XAttribute("IsDummy", false));
                            funcCard.Add(new XAttribute("PartNumber", "AS-FCOPM"));
                            funcCard.Add(new XAttribute("DDFVersion", "01.00.00"));
                            funcCard.Add(new XAttribute("Comment", ""));
                            changedFuncCardList.Add(funcCard);
                            module.SetAttributeValue("IsSupFuncCard", true);
                                module.Add(changedFuncCardList);
                        }
                    }
                }
            }
            // The same XElement is edited in place and returned, so the caller's tree is modified
            // too.
            return source;
        }
        #endregion

        #region Common File Save and Load

        /// <summary>
        /// Writes this device's configuration into the given XML through ModuleConfigInfo, in the
        /// format chosen by configType.
        /// </summary>
        public void AppendConfigToXml(XElement source, ConfigFormat.CFG_TYPE configType)
        {
            this.ModuleConfigInfo.AppendXml(source, configType);
        }

        #endregion
        #region Call back function 

        /// <summary>
        /// Unlike the other rack handlers, the configuration-change notice is raised only when a
        /// host delegate is assigned, so with no host handler a main-rack change goes unreported.
        /// </summary>
        private void MainRack_ModuleLists_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (Event_MainRack_Module_CollectionChanged != null)
            {
                Event_MainRack_Module_CollectionChanged(sender, e);


                notifyHWchange.RaiseConfigChanged("MainRack_ModuleLists_Chg");
            }
        }


        /// <summary>
        /// The host handler is optional here, but the configuration-change notice is raised on
        /// every change.
        /// </summary>
        private void DeviceNetRack_ModuleLists_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Event_DeviceNetRack_ModuleLists_CollectionChanged?.Invoke(sender, e);

            notifyHWchange.RaiseConfigChanged("DeviceNetRack_ModuleLists_Chg");
        }


        private void CANopenRack_ModuleLists_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Event_CANopenRack_ModuleLists_CollectionChanged?.Invoke(sender, e);

            notifyHWchange.RaiseConfigChanged("CANopenRack_ModuleLists_Chg");
        }

        private void EIPRack_ModuleLists_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Event_EIPRack_ModuleLists_CollectionChanged?.Invoke(sender, e);

            notifyHWchange.RaiseConfigChanged("EIPRack_ModuleLists_Chg");
        }

        /// <summary>
        /// Subscribed to the Modbus TCP rack's module-list changes but does nothing, so neither the
        /// host delegate nor a configuration-change notice is triggered for that rack.
        /// </summary>
        private void ModbusTcpRack_ModuleLists_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

        }

        private void Method_Event_CallSetUpFunctionCardView(IControllerModuleBase target)
        {
            Event_CallSetUpFunctionCardView?.Invoke(target);
        }

        /// <summary>
        /// The rack list decides when the loading icon shows; this only copies its request into the
        /// bindable PopLoadingIcon.
        /// </summary>
        private void Method_Event_TriggerShowLoadingIcon(bool needToShow)
        {
            PopLoadingIcon = needToShow;
        }
        #endregion

        #region Case 1143 Combo Box Disable

        /// <summary>
        /// Allowed only when a host handler is subscribed and returns true, and the device is
        /// offline. No subscriber gives false, so the device type stays locked.
        /// </summary>
        public bool IsAllowToChangeDeviceType()
        {
            return (Event_IsAllowToChangeDeviceType?.Invoke() == true && IsEnableOnLine == false);
        }

        public event Func<bool> Event_IsAllowToChangeDeviceType;

        public Action Event_ChangeDeviceType { get; set; }

        #endregion
        /// <summary>
        /// Host-assigned callback carrying the chosen third-party item with the rack and module it
        /// applies to.
        /// </summary>
        public Action<ThirdPartyItem, IVirtualRack, IControllerModuleBase> LaunchThirdPartyApp { get; set; }

        #region Dispose Function


        /// <summary>
        /// The disposedValue guard makes repeated calls no-ops. The disposing flag is not checked,
        /// so managed cleanup runs either way. Dispose only runs this method and does not suppress
        /// finalization.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                IsInDisposing = true;

                UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageChangeUpdate;

                cpuHWinfo = null;

                // Remote racks are removed before the handlers are detached, so any
                // collection-change events that removal raises still reach this class's handlers.
                if (VirtualRackList != null)
                {
                    VirtualRackList.RemoveAllRemoteRacks();
                    VirtualRackList.Event_MainRack_Module_CollectionChanged         -= MainRack_ModuleLists_CollectionChanged;
                    VirtualRackList.Event_CANopenRack_ModuleLists_CollectionChanged -= CANopenRack_ModuleLists_CollectionChanged;
                    VirtualRackList.Event_DeviceNetRack_ModuleLists_CollectionChanged -= DeviceNetRack_ModuleLists_CollectionChanged;
                    VirtualRackList.Event_EIPRack_ModuleLists_CollectionChanged     -= EIPRack_ModuleLists_CollectionChanged;

                    VirtualRackList.Event_CallSetUpFunctionCardView                 -= Method_Event_CallSetUpFunctionCardView;
                    VirtualRackList.Event_GetCloneModuleInstance                    -= VirtualRackList_Event_GetCloneModuleInstance;

                    VirtualRackList.Event_TriggerShowLoadingIcon                    -= Method_Event_TriggerShowLoadingIcon;
                    VirtualRackList.Event_MainRack_AlertModuleCurrentConsumedMoreThanPowerSupply -= Method_Event_MainRack_AlertModuleCurrentConsumedMoreThanPowerSupply;


                }


                // Each helper is disposed and then set to null, so later access through these
                // properties yields null rather than a disposed object.
                if (ModuleEdit != null)
                {
                    ModuleEdit.Dispose();
                    ModuleEdit = null;
                }

                if (ModuleConfigInfo != null)
                {
                    ModuleConfigInfo.Dispose();
                    ModuleConfigInfo = null;
                }

                if (ModuleCheckRule != null)
                {
                    ModuleCheckRule.Dispose();
                    ModuleCheckRule = null;
                }

                if (ModuleRegisterAllocator != null)
                {
                    ModuleRegisterAllocator.Dispose();
                    ModuleRegisterAllocator = null;
                }

                if (ModuleRemoteNetwork != null)
                {
                    ModuleRemoteNetwork.Dispose();
                    ModuleRemoteNetwork = null;
                }

                // The rack list is disposed last, after the helpers that were built around it.
                if (VirtualRackList != null)
                {
                    VirtualRackList.Dispose();
                    VirtualRackList = null;                    
                }

                disposedValue = true;
            }
        }



        /// <summary>
        /// Public entry point; it runs the full cleanup through Dispose(true).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

    }
}
