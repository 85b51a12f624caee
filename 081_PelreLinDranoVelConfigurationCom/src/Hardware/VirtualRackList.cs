/*
 * Models one controller's hardware layout: a main rack plus four per-fieldbus lists of remote
 * racks, flattened into RackList as the main rack followed by one bus's racks. Each bus list ends
 * with a placeholder rack that serves as the add-rack entry. Insert helpers place real racks
 * before it, and CollectionChanged handlers hook or unhook rack events, renumber labels, restore
 * the placeholder and forward changes through public delegate fields. Per-bus rack limits live in
 * a dictionary and are enforced by trimming from the end. Function-card installation, online sync
 * and I/O allocation visibility all act on the same main rack and lists.
 */
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    /// <summary>
    /// Implements IDisposable to unwind the many event hooks it installs on racks and modules, and
    /// ICloneable through a shallow copy.
    /// </summary>
    public class VirtualRackList : NotifyPropertyChangedModel, IDisposable, ICloneable
    {
        #region Events declaration

        /// <summary>
        /// Outgoing notifications are plain public delegate fields, not events, so the owner sets
        /// them by assignment or +=. This class only calls them through ?.Invoke, so a null field
        /// silently drops the notification. List-level ones are raised after RackList has been
        /// rebuilt; module-level ones are raised before any I/O-allocation handling.
        /// </summary>
        public Action<object, NotifyCollectionChangedEventArgs> Event_MainRack_Module_CollectionChanged;
        public Action<object, NotifyCollectionChangedEventArgs> Event_DeviceNetRack_ModuleLists_CollectionChanged;
        public Action<object, NotifyCollectionChangedEventArgs> Event_CANopenRack_ModuleLists_CollectionChanged;
        public Action<object, NotifyCollectionChangedEventArgs> Event_EIPRack_ModuleLists_CollectionChanged;
        public Action<object, NotifyCollectionChangedEventArgs> Event_ModbusTcpRack_ModuleLists_CollectionChanged;
        public Action<object, NotifyCollectionChangedEventArgs> Event_CanopenRackList_CollectionChanged;
        public Action<object, NotifyCollectionChangedEventArgs> Event_EipRackList_CollectionChanged;
        public Action<object, NotifyCollectionChangedEventArgs> Event_DeviceNetRackList_CollectionChanged;
        public Action<object, NotifyCollectionChangedEventArgs> Event_ModbusTcpRackList_CollectionChanged;
        public Action<IControllerModuleBase> Event_CallSetUpFunctionCardView;
        public Action<bool> Event_TriggerShowLoadingIcon;
        public Action<IVirtualRack, bool, string> Event_MainRack_AlertModuleCurrentConsumedMoreThanPowerSupply;
        public Action<IVirtualRack> Event_MainRack_Event_OnFinishUpdateModuleIndex;
        /// <summary>
        /// Raised once for each remote rack whose IndexLabel actually changes during
        /// UpdateRackListContent, together with the bus type being rebuilt.
        /// </summary>
        public Action<FieldbusType, IVirtualRack> Event_RemoteRack_Index_Change;
        public Action<bool> Event_DeviceIOScanStatus_Changed;
        public Action<bool> Event_DeviceUploadStatus_Changed;
        public Action<IControllerModuleBase> Event_ModuleDigitalIOPointsChanged;
        /// <summary>
        /// Forwarded unchanged from the main rack's event of the same name.
        /// </summary>
        public Action<IControllerModuleBase> MainRackModuleListChangedByManualEvent;


        #endregion Events declaration



        #region Constructure
        /// <summary>
        /// hwInfo is stored first because RackListInit reads it through GetMainRack and the
        /// product-series checks. The limit dictionary is filled before any rack exists.
        /// </summary>
        public VirtualRackList(CommonHWinfo commonhwInfo)
        {
            hwInfo = commonhwInfo;
            InitMaxRackAmount();
            RackListInit();
        }
        #endregion




        #region Private field
        /// <summary>
        /// Series and type strings compared against hwInfo.Ddf.Product and the main device's DDF to
        /// decide the power-module, left-side-module, remote-rack and function-card rules.
        /// </summary>
        private const string ProdSeries_AS100 = "AS100";

        private const string ProductType_DVP_ES3 = "DVP-ES3";
        private const string ProductType_DVP_EX3 = "DVP-EX3";
        private const string ProductType_DVP_SV3 = "DVP-SV3";
        private const string ProductType_DVP_SX3 = "DVP-SX3";

        private const string ProductSeries_DVP = "DVP";


        /// <summary>
        /// allowAutoAllocate starts true; the scan and upload flags start false.
        /// </summary>
        private bool allowAutoAllocate = true;
        private bool isScan;
        private bool isRunningHWUpload;
        /// <summary>
        /// Main-device hardware info passed to the constructor; the same instance is handed back to
        /// every rack that raises Event_GetCPUHwInfo.
        /// </summary>
        private CommonHWinfo hwInfo;
        private int index_mainRack;  //計算main rack index/label
        private IVirtualRack selectedRack;
        /// <summary>
        /// rackList is the display list rebuilt by UpdateRackListContent; remoteRackList refers to
        /// one of the four bus lists rather than holding its own racks.
        /// </summary>
        private ObservableCollection<IVirtualRack> rackList;
        private ObservableCollection<IVirtualRack> remoteRackList;
        private ProtocolOnLineConfig onLineReadbackConfig;
        private bool disposedValue;
        #endregion


        #region Public Func
        /// <summary>
        /// Callbacks answered by the owner. With no subscriber, ?.Invoke yields null (a null bool?
        /// or a null module); with several subscribers, the last one's result is returned, as with
        /// any multicast delegate.
        /// </summary>
        public event Func<FieldbusType, bool> Event_GetIsNextRackEqlMaxAmount;
        public event Func<FieldbusType, string, bool> Event_GetIsAllowToAddRack;
        public event Func<IControllerModuleBase, IControllerModuleBase> Event_GetCloneModuleInstance;

        #endregion



        #region Public field, Properties
        public ObservableCollection<IVirtualRack> RackList
        {
            get { return rackList; }
            set
            {
                SetProperty(ref rackList, value, () => rackList);
            }
        }

        /// <summary>
        /// Raises no change notification, unlike RackList. It is reassigned only by
        /// UpdateRackListForUIWhenChangeDisplayRemoteRackListOrNetwork and otherwise keeps
        /// referring to the last chosen bus list.
        /// </summary>
        public ObservableCollection<IVirtualRack> RemoteRackList
        {
            get { return remoteRackList; }
            set
            {
                remoteRackList = value;
            }
        }

        /// <summary>
        /// The four bus lists are created once and never replaced, so the CollectionChanged
        /// handlers attached in RackListInit stay valid for the object's whole life.
        /// </summary>
        public ObservableCollection<IVirtualRack> CANopenRackList { get; } = new ObservableCollection<IVirtualRack>();

        public ObservableCollection<IVirtualRack> DeviceNetRackList { get; } = new ObservableCollection<IVirtualRack>();

        public ObservableCollection<IVirtualRack> EIPRackList { get; } = new ObservableCollection<IVirtualRack>();

        public ObservableCollection<IVirtualRack> ModbusTcpRackList { get; } = new ObservableCollection<IVirtualRack>();

        /// <summary>
        /// False only when the main device's series equals ProductSeries_DVP; every other series
        /// reports remote-rack support.
        /// </summary>
        public bool HasRemoteRack
        {
            get
            {
                if (hwInfo.Ddf.Product.ProdSeries == ProductSeries_DVP)
                {
                    return false;
                }
                return true;
            }
        }


        /// <summary>
        /// True only for ProductType_DVP_SV3 and ProductType_DVP_SX3; the flag is passed into the
        /// main rack constructor.
        /// </summary>
        public bool CanConfigLeftSideModuleOfCPU
        { 
            get
            {
                if (hwInfo.Ddf.Product.ProdType == ProductType_DVP_SV3 ||
                    hwInfo.Ddf.Product.ProdType == ProductType_DVP_SX3)
                {
                    return true;
                }
                return false;
            }
        }


        /// <summary>
        /// False for ProductSeries_DVP and ProdSeries_AS100. It is passed to the main rack
        /// constructor together with the left-side flag.
        /// </summary>
        public bool CanConfigPowerModule
        {
            get
            {
                if (hwInfo.Ddf.Product.ProdSeries == ProductSeries_DVP ||
                    hwInfo.Ddf.Product.ProdSeries == ProdSeries_AS100)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Written only by UpdateIoAllocationSetting when a CPU module reports a new power-on mode.
        /// It is read by SetIOAllocationSettingProperty and passed into the online sync calls.
        /// </summary>
        public IoAllocationSettingWhenPowerOnMode IoAllocationMode { get; private set; }

        public bool AllowAutoAllocate
        {
            get => allowAutoAllocate;
            set
            {
                SetProperty(ref allowAutoAllocate, value, () => AllowAutoAllocate);
            }
        }

        /// <summary>
        /// The status delegate is invoked before SetProperty stores the value, so listeners run
        /// while IsScan still holds the old value. Setting the same value invokes nothing.
        /// </summary>
        public bool IsScan
        {
            get { return isScan; }
            set
            {
                if (value != isScan)
                {
                    Event_DeviceIOScanStatus_Changed?.Invoke(value);
                }
                SetProperty(ref isScan, value, () => IsScan);
            }
        }

        /// <summary>
        /// Stored by the base class's expression-based GetProperty/SetProperty rather than by a
        /// field here; nothing else in this class reads it.
        /// </summary>
        public bool IsMigrating
        {
            get
            {
                return GetProperty(() => IsMigrating);
            }
            set
            {
                SetProperty(() => IsMigrating, value);
            }
        }

        /// <summary>
        /// Same pattern as IsScan: the upload delegate fires first. Together with IsScan, this flag
        /// suppresses the rack-limit checks in Method_event_MainRackChangeFunctionCard.
        /// </summary>
        public bool IsRunningHWUpload
        {
            get { return isRunningHWUpload; }
            set
            {
                if (value != isRunningHWUpload)
                {
                    Event_DeviceUploadStatus_Changed?.Invoke(value);
                }
                SetProperty(ref isRunningHWUpload, value, () => IsRunningHWUpload);
            }
        }

        /// <summary>
        /// Null assignments are ignored, so once a rack is selected, this property cannot clear the
        /// selection.
        /// </summary>
        public IVirtualRack SelectedRack
        {
            get { return selectedRack; }
            set
            {
                if (value != null)
                {
                    SetProperty(ref selectedRack, value, () => SelectedRack);
                }
            }
        }

        /// <summary>
        /// Created once by GetMainRack and set to null only in Dispose. Most members dereference it
        /// without a null check, so they need an undisposed instance.
        /// </summary>
        public VirtualRack MainRack
        {
            get;
            private set;
        }

        #endregion


        #region Private field
        /// <summary>
        /// Writes range and lookup failures to the log and posts rack-limit errors to the error
        /// list.
        /// </summary>
        private HWMsg HWMsg = new HWMsg();





        /// <summary>
        /// Holds limits only for CANopen, EtherNet/IP and DeviceNet. Modbus TCP has no entry, so
        /// setting its limit is ignored and reading it returns the default 15.
        /// </summary>
        private Dictionary<FieldbusType, int> DicMaxRemoteRackAmount { get; } = new Dictionary<FieldbusType, int>();
        #endregion




        #region for init usage

        /// <summary>
        /// Called once from the constructor; Dictionary.Add throws on a duplicate key, so a second
        /// call would throw.
        /// </summary>
        private void InitMaxRackAmount()
        {
            DicMaxRemoteRackAmount.Add(FieldbusType.CANopen, 15);
            DicMaxRemoteRackAmount.Add(FieldbusType.EtherNetIP, 15);
            DicMaxRemoteRackAmount.Add(FieldbusType.DeviceNet, 15);
        }


        /// <summary>
        /// Lazily creates the main rack and wires all of its events to this list. The CPU module
        /// present at creation is subscribed for power-on mode changes here, because it was added
        /// before MainRack_ModuleLists_CollectionChanged was attached and so produces no Add
        /// notification for that handler.
        /// </summary>
        private VirtualRack GetMainRack()
        {
            if (MainRack == null)
            {
                MainRack = new VirtualRack(this.hwInfo.mainDevicePartNumber, CanConfigPowerModule, CanConfigLeftSideModuleOfCPU);
                //監聽 DdfIoAllocationSettingWhenPowerOnChanged
                IControllerModuleBase cpuModule = MainRack.ModuleLists.FirstOrDefault(x => x.ModuleType == HWProductFunction.CPU);
                if (cpuModule != null)
                {
                    cpuModule.DdfIoAllocationSettingWhenPowerOnChanged += UpdateIoAllocationSetting;
                }

                // Label 0 for the main rack; UpdateRackListContent numbers remote racks from 1.
                MainRack.IndexLabel = 0;
                MainRack.Event_OnFinishUpdateModuleIndex += MainRack_Event_OnFinishUpdateModuleIndex;
                MainRack.Event_VRModuleLists_CollectionChanged += MainRack_ModuleLists_CollectionChanged;
                MainRack.Event_CallSetUpFunctionCardView += Method_Event_CallSetUpFunctionCardView;
                MainRack.Event_ChangeFunctionCard += Method_event_MainRackChangeFunctionCard;
                MainRack.Event_GetCloneModuleInstance += VirtualRackList_Event_GetCloneModuleInstance;
                MainRack.Event_GetCPUHwInfo += Rack_Event_GetCPUHwInfo;

                MainRack.Event_AlertModuleCurrentConsumedMoreThanPowerSupply += Method_Event_AlertModuleCurrentConsumedMoreThanPowerSupply;
                MainRack.Event_ModuleDIOPointsChanged += Method_Event_ModuleDigitalIOPointsChanged;
                MainRack.MainRackModuleListChangedByManualEvent += Method_MainRackModuleListChangedByManualEvent;
            }
            return MainRack;
        }

        private void Method_MainRackModuleListChangedByManualEvent(IControllerModuleBase controllerModuleBase)
        {
            MainRackModuleListChangedByManualEvent?.Invoke(controllerModuleBase);
        }

        /// <summary>
        /// Relays the main rack's index-update notification outward; the neighbouring private
        /// forwarders do the same for their own events.
        /// </summary>
        private void MainRack_Event_OnFinishUpdateModuleIndex(IVirtualRack rack)
        {
            Event_MainRack_Event_OnFinishUpdateModuleIndex?.Invoke(rack);
        }

        private void Method_Event_AlertModuleCurrentConsumedMoreThanPowerSupply(IVirtualRack rack, bool isEnable, string msg_key)
        {
            Event_MainRack_AlertModuleCurrentConsumedMoreThanPowerSupply?.Invoke(rack, isEnable, msg_key);
        }

        /// <summary>
        /// Every rack receives the same CommonHWinfo instance; the rack argument is not consulted.
        /// </summary>
        private CommonHWinfo Rack_Event_GetCPUHwInfo(IVirtualRack arg)
        {
            return hwInfo;
        }

        #endregion



        #region
        /// <summary>
        /// Builds the initial state. Each bus handler is attached before that bus's placeholder is
        /// inserted, so the placeholder's add-click and other events are hooked like any other
        /// rack. Each insert also rebuilds RackList for that bus, so the final call decides what is
        /// shown. CANopen is shown when the device supports remote racks; otherwise
        /// FieldbusType.UnKnown leaves RackList holding only the main rack and RemoteRackList
        /// unset.
        /// </summary>
        private void RackListInit()
        {
            RackList = new ObservableCollection<IVirtualRack>();

            //當main device為無Remote Rack, main rack 與 power module 圖示呈現空白且 mouse over/click 無作用
            //当main device为有Remote Rack, Main rack & power module 图示一律为CPU slot图示 (灰色)且 mouse over/click 有作用。        
            MainRack = GetMainRack();

            // The default power module is hidden for ProdSeries_AS100 and ProductSeries_DVP main
            // devices and added for any other series. This test reads the main device's DDF, not
            // hwInfo.
            if (MainRack.MainDeviceModule.DDF.Product.ProdSeries == ProdSeries_AS100 ||
                MainRack.MainDeviceModule.DDF.Product.ProdSeries == ProductSeries_DVP)
            {
                MainRack.HideDefaultPowerModule();
            }
            else
            {
                MainRack.AddDefaultPowerModule();
            }

            SelectedRack = MainRack;

            CANopenRackList.CollectionChanged += CanopenRackList_CollectionChanged;
            InsertAddRackIconToLastInRemoteRackByFieldBus(FieldbusType.CANopen);

            EIPRackList.CollectionChanged += EipRackList_CollectionChanged;
            InsertAddRackIconToLastInRemoteRackByFieldBus(FieldbusType.EtherNetIP);

            ModbusTcpRackList.CollectionChanged += ModbusTcpRackList_CollectionChanged;
            InsertAddRackIconToLastInRemoteRackByFieldBus(FieldbusType.ModbusTcp);

            DeviceNetRackList.CollectionChanged += DeviceNetRackList_CollectionChanged;
            InsertAddRackIconToLastInRemoteRackByFieldBus(FieldbusType.DeviceNet);

            if (HasRemoteRack)
            {
                UpdateRackListForUIWhenChangeDisplayRemoteRackListOrNetwork(FieldbusType.CANopen);
            }
            else
            {
                UpdateRackListForUIWhenChangeDisplayRemoteRackListOrNetwork(FieldbusType.UnKnown);
            }
        }

        #region UpdateRackListForUIWhenChangeDisplayRemoteRackListOrNetwork
        /// <summary>
        /// Points RemoteRackList at the chosen bus list, leaving it unchanged for a bus with no
        /// list, then rebuilds RackList for that bus.
        /// </summary>
        public void UpdateRackListForUIWhenChangeDisplayRemoteRackListOrNetwork(FieldbusType selNetworkType)
        {
            bool isExist;
            ObservableCollection<IVirtualRack> rackCollection = RetRemoteRackInstaceByType(selNetworkType, out isExist);
            if (isExist)
            {
                RemoteRackList = rackCollection;
            }

            UpdateRackListContent(selNetworkType);
        }

        /// <summary>
        /// Rebuilds RackList as the main rack followed by every entry of the given bus list,
        /// placeholder included, and sets each IndexLabel to its position. For [r1, r2,
        /// placeholder], labels become 1, 2, 3 and RackList becomes [main, r1, r2, placeholder].
        /// Only labels that differ are rewritten and reported. When the bus list is non-empty, its
        /// last entry becomes SelectedRack, which is the placeholder when one is present.
        /// </summary>
        private void UpdateRackListContent(FieldbusType selNetworkType)
        {
            bool isExist = false;
            if (RackList != null)
            {
                // RackList is cleared and refilled in place rather than replaced, so anything
                // bound to this collection instance sees the new content.
                RackList.Clear();
                if (MainRack != null)
                {
                    RackList.Add(MainRack);
                }
            }

            ObservableCollection<IVirtualRack> rackCollection = RetRemoteRackInstaceByType(selNetworkType, out isExist);
            if (isExist)
            {
                int virRackCnt = rackCollection.Count;
                for (int i = 0; i < virRackCnt; i++)
                {
                    int index = i + 1;
                    if (rackCollection[i].IndexLabel != index)
                    {
                        rackCollection[i].IndexLabel = index;
                        Event_RemoteRack_Index_Change?.Invoke(selNetworkType, rackCollection[i]);
                    }
                    RackList.Add(rackCollection[i]);
                }

                if (rackCollection.Count > 0)
                {
                    SelectedRack = rackCollection.Last();
                }
            }

        }


        private void Method_Event_ModuleDigitalIOPointsChanged(IControllerModuleBase module)
        {
            Event_ModuleDigitalIOPointsChanged?.Invoke(module);
        }
        #endregion UpdateRackListForUIWhenChangeDisplayRemoteRackListOrNetwork

        #region RackList_CollectionChanged
        /// <summary>
        /// Hooks events on added DeviceNet racks and unhooks them from removed ones, then rebuilds
        /// RackList for DeviceNet, restores the placeholder if needed and forwards the change, so
        /// outside listeners hear of it after RackList is current. Only Add and Remove run the hook
        /// loops. Replace, Move and Reset (which Clear raises) skip them but still run the last
        /// three steps.
        /// </summary>
        private void DeviceNetRackList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (DeviceNetRack oneDeviceNet in e.NewItems.OfType<DeviceNetRack>())
                    {
                        // The bus type is stamped on each added rack of this bus's class, so racks
                        // built elsewhere carry the right FieldBusType once they are in the list.
                        oneDeviceNet.FieldBusType = FieldbusType.DeviceNet;
                        oneDeviceNet.Event_VRModuleLists_CollectionChanged += DeviceNetRack_ModuleLists_CollectionChanged;
                        oneDeviceNet.Event_OnClickToAddNewRemoteRack += DeviceNetRack_OnClickToAddOneRack;
                        oneDeviceNet.Event_OnClickToRemoveRemoteRack += RemoteRack_OnClickToRemoveRack;
                        oneDeviceNet.Event_CallSetUpFunctionCardView += Method_Event_CallSetUpFunctionCardView;
                        oneDeviceNet.Event_GetCloneModuleInstance += VirtualRackList_Event_GetCloneModuleInstance;
                        oneDeviceNet.Event_GetCPUHwInfo += Rack_Event_GetCPUHwInfo;
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (DeviceNetRack oneDeviceNet in e.OldItems.OfType<DeviceNetRack>())
                    {
                        oneDeviceNet.Event_VRModuleLists_CollectionChanged -= DeviceNetRack_ModuleLists_CollectionChanged;
                        oneDeviceNet.Event_OnClickToAddNewRemoteRack -= DeviceNetRack_OnClickToAddOneRack;
                        oneDeviceNet.Event_OnClickToRemoveRemoteRack -= RemoteRack_OnClickToRemoveRack;
                        oneDeviceNet.Event_CallSetUpFunctionCardView -= Method_Event_CallSetUpFunctionCardView;
                        oneDeviceNet.Event_GetCloneModuleInstance -= VirtualRackList_Event_GetCloneModuleInstance;
                        oneDeviceNet.Event_GetCPUHwInfo -= Rack_Event_GetCPUHwInfo;
                    }
                    break;
            }
            UpdateRackListContent(FieldbusType.DeviceNet);
            CheckToAddOrRemoveAddRackIcon(FieldbusType.DeviceNet, e);
            Method_Event_DeviceNetRackList_CollectionChanged(sender, e);
        }

        /// <summary>
        /// Same wiring as the DeviceNet handler, plus selection: an added rack becomes SelectedRack
        /// and a removal falls back to MainRack. UpdateRackListContent, which runs right after,
        /// then selects the list's last entry whenever the list is non-empty. RackList is rebuilt
        /// from the CANopen list even if another bus was on display.
        /// </summary>
        private void CanopenRackList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (CANopenRack oneCanopen in e.NewItems.OfType<CANopenRack>())
                    {
                        oneCanopen.FieldBusType = FieldbusType.CANopen;
                        oneCanopen.Event_VRModuleLists_CollectionChanged += CANopenRack_ModuleLists_CollectionChanged;
                        oneCanopen.Event_OnClickToAddNewRemoteRack += CANOpenRack_OnClickToAddOneRack;
                        oneCanopen.Event_OnClickToRemoveRemoteRack += RemoteRack_OnClickToRemoveRack;
                        oneCanopen.Event_CallSetUpFunctionCardView += Method_Event_CallSetUpFunctionCardView;
                        oneCanopen.Event_GetCloneModuleInstance += VirtualRackList_Event_GetCloneModuleInstance;
                        oneCanopen.Event_GetCPUHwInfo += Rack_Event_GetCPUHwInfo;

                        SelectedRack = oneCanopen;
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (CANopenRack oneCanopen in e.OldItems.OfType<CANopenRack>())
                    {
                        oneCanopen.Event_VRModuleLists_CollectionChanged -= CANopenRack_ModuleLists_CollectionChanged;
                        oneCanopen.Event_OnClickToAddNewRemoteRack -= CANOpenRack_OnClickToAddOneRack;
                        oneCanopen.Event_OnClickToRemoveRemoteRack -= RemoteRack_OnClickToRemoveRack;
                        oneCanopen.Event_CallSetUpFunctionCardView -= Method_Event_CallSetUpFunctionCardView;
                        oneCanopen.Event_GetCloneModuleInstance -= VirtualRackList_Event_GetCloneModuleInstance;
                        oneCanopen.Event_GetCPUHwInfo -= Rack_Event_GetCPUHwInfo;

                        SelectedRack = MainRack;
                    }
                    break;
            }
            UpdateRackListContent(FieldbusType.CANopen);
            CheckToAddOrRemoveAddRackIcon(FieldbusType.CANopen, e);
            Method_Event_CanopenRackList_CollectionChanged(sender, e);
        }

        /// <summary>
        /// Mirrors the DeviceNet handler for EtherNet/IP racks and does not set SelectedRack
        /// itself.
        /// </summary>
        private void EipRackList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (EIPRack oneEIP in e.NewItems.OfType<EIPRack>())
                    {
                        oneEIP.FieldBusType = FieldbusType.EtherNetIP;
                        oneEIP.Event_VRModuleLists_CollectionChanged += EIPRack_ModuleLists_CollectionChanged;
                        oneEIP.Event_OnClickToAddNewRemoteRack += EIPRack_OnClickToAddOneRack;
                        oneEIP.Event_OnClickToRemoveRemoteRack += RemoteRack_OnClickToRemoveRack;
                        oneEIP.Event_CallSetUpFunctionCardView += Method_Event_CallSetUpFunctionCardView;
                        oneEIP.Event_GetCloneModuleInstance += VirtualRackList_Event_GetCloneModuleInstance;
                        oneEIP.Event_GetCPUHwInfo += Rack_Event_GetCPUHwInfo;
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (EIPRack oneEIP in e.OldItems.OfType<EIPRack>())
                    {
                        oneEIP.Event_VRModuleLists_CollectionChanged -= EIPRack_ModuleLists_CollectionChanged;
                        oneEIP.Event_OnClickToAddNewRemoteRack -= EIPRack_OnClickToAddOneRack;
                        oneEIP.Event_OnClickToRemoveRemoteRack -= RemoteRack_OnClickToRemoveRack;
                        oneEIP.Event_CallSetUpFunctionCardView -= Method_Event_CallSetUpFunctionCardView;
                        oneEIP.Event_GetCloneModuleInstance -= VirtualRackList_Event_GetCloneModuleInstance;
                        oneEIP.Event_GetCPUHwInfo -= Rack_Event_GetCPUHwInfo;
                    }
                    break;
            }
            UpdateRackListContent(FieldbusType.EtherNetIP);
            CheckToAddOrRemoveAddRackIcon(FieldbusType.EtherNetIP, e);
            Method_Event_EipRackList_CollectionChanged(sender, e);
        }

        /// <summary>
        /// Mirrors the DeviceNet handler for Modbus TCP racks.
        /// </summary>
        private void ModbusTcpRackList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (ModbusTcpRack oneModbus in e.NewItems.OfType<ModbusTcpRack>())
                    {
                        oneModbus.FieldBusType = FieldbusType.ModbusTcp;
                        oneModbus.Event_VRModuleLists_CollectionChanged += ModbusTcpRack_ModuleLists_CollectionChanged;
                        oneModbus.Event_OnClickToAddNewRemoteRack += ModbusTcpRack_OnClickToAddOneRack;
                        oneModbus.Event_OnClickToRemoveRemoteRack += RemoteRack_OnClickToRemoveRack;
                        oneModbus.Event_CallSetUpFunctionCardView += Method_Event_CallSetUpFunctionCardView;
                        oneModbus.Event_GetCloneModuleInstance += VirtualRackList_Event_GetCloneModuleInstance;
                        oneModbus.Event_GetCPUHwInfo += Rack_Event_GetCPUHwInfo;
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (ModbusTcpRack oneModbus in e.OldItems.OfType<ModbusTcpRack>())
                    {
                        oneModbus.Event_VRModuleLists_CollectionChanged -= ModbusTcpRack_ModuleLists_CollectionChanged;
                        oneModbus.Event_OnClickToAddNewRemoteRack -= ModbusTcpRack_OnClickToAddOneRack;
                        oneModbus.Event_OnClickToRemoveRemoteRack -= RemoteRack_OnClickToRemoveRack;
                        oneModbus.Event_CallSetUpFunctionCardView -= Method_Event_CallSetUpFunctionCardView;
                        oneModbus.Event_GetCloneModuleInstance -= VirtualRackList_Event_GetCloneModuleInstance;
                        oneModbus.Event_GetCPUHwInfo -= Rack_Event_GetCPUHwInfo;
                    }
                    break;
            }
            UpdateRackListContent(FieldbusType.ModbusTcp);
            CheckToAddOrRemoveAddRackIcon(FieldbusType.ModbusTcp, e);
            Method_Event_ModbusTcpRackList_CollectionChanged(sender, e);
        }

        /// <summary>
        /// Delegates cloning to the owner; returns null when no one has subscribed.
        /// </summary>
        private IControllerModuleBase VirtualRackList_Event_GetCloneModuleInstance(IControllerModuleBase arg)
        {
            return Event_GetCloneModuleInstance?.Invoke(arg);
        }

        #endregion
        /// <summary>
        /// Maps a bus type to its list. Any other type, such as FieldbusType.UnKnown, returns null
        /// with isExist false, and every caller in this class checks isExist before touching the
        /// list.
        /// </summary>
        public ObservableCollection<IVirtualRack> RetRemoteRackInstaceByType(FieldbusType fieldBusType, out bool isExist)
        {
            isExist = false;
            ObservableCollection<IVirtualRack> rackCollection = null;
            if (fieldBusType == FieldbusType.CANopen)
            {
                rackCollection = CANopenRackList;
                isExist = true;
            }
            else if (fieldBusType == FieldbusType.DeviceNet)
            {
                rackCollection = DeviceNetRackList;
                isExist = true;
            }
            else if (fieldBusType == FieldbusType.EtherNetIP)
            {
                rackCollection = EIPRackList;
                isExist = true;
            }
            else if (fieldBusType == FieldbusType.ModbusTcp)
            {
                rackCollection = ModbusTcpRackList;
                isExist = true;
            }
            return rackCollection;
        }

        /// <summary>
        /// Inserting at Count appends after every existing entry, placeholder included; this is how
        /// the placeholder itself is put at the end.
        /// </summary>
        public void InsertRemoteRackToLast(FieldbusType fieldBusType, IVirtualRack insertRack)
        {
            if (insertRack != null)
            {
                ObservableCollection<IVirtualRack> targetRackList;
                bool exist;

                targetRackList = RetRemoteRackInstaceByType(fieldBusType, out exist);
                if (exist)
                {
                    int count = targetRackList.Count;
                    targetRackList.Insert(count, insertRack);
                }
            }
        }

        /// <summary>
        /// Inserts just before the last entry, on the premise that the last entry is the
        /// placeholder: with [r1, placeholder] (count 2) the new rack goes to index 1, giving [r1,
        /// new, placeholder]. An empty list gets a plain Add. Returns false for a null rack or a
        /// bus with no list. The insert raises CollectionChanged, so the rack is hooked and
        /// RackList rebuilt before this returns.
        /// </summary>
        public bool InsertRemoteRackBeforeAddRackIcon(FieldbusType fieldBusType, IVirtualRack insertRack)
        {
            bool result = false;
            if (insertRack != null)
            {
                ObservableCollection<IVirtualRack> targetRackList = null;
                bool exist;

                targetRackList = RetRemoteRackInstaceByType(fieldBusType, out exist);
                if (exist)
                {
                    int count = targetRackList.Count;
                    if (count == 0)
                    {
                        targetRackList.Add(insertRack);
                    }
                    else
                    {
                        targetRackList.Insert(count - 1, insertRack);
                    }
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// An index equal to the count appends. Anything above the count or negative is logged, and
        /// the rack is not inserted.
        /// </summary>
        public void InsertRemoteRackByIndex(FieldbusType fieldBusType, IVirtualRack insertRack, int index)
        {
            if (insertRack != null)
            {
                ObservableCollection<IVirtualRack> targetRackList;
                bool exist;

                targetRackList = RetRemoteRackInstaceByType(fieldBusType, out exist);
                if (exist)
                {
                    int count = targetRackList.Count;
                    if (index > count || index < 0)
                    {
                        // MethodBase.GetCurrentMethod().Name puts this method's name at the front
                        // of the log line.
                        string strErrorMsg = string.Format("{0} - index  = {1} > targetRackList.count = {2} is out of range", MethodBase.GetCurrentMethod().Name, index, count);
                        HWMsg.WriteToLog(strErrorMsg);
                    }
                    else
                    {
                        targetRackList.Insert(index, insertRack);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the rack's position and removes it through RemoveRemoteRackByRackIndex. A rack
        /// not in the list gives IndexOf -1, which that method logs as out of range. A null rack
        /// does nothing.
        /// </summary>
        public void RemoveRemoteRack(FieldbusType fieldBusType, IVirtualRack targetRack)
        {
            if (targetRack != null)
            {
                ObservableCollection<IVirtualRack> targetRackList;
                bool exist;

                targetRackList = RetRemoteRackInstaceByType(fieldBusType, out exist);
                if (exist)
                {
                    int rackIndex = targetRackList.IndexOf(targetRack);
                    RemoveRemoteRackByRackIndex(fieldBusType, rackIndex);
                }
                else
                {
                    string strErrorMsg = string.Format("{0} - targetRack is null", MethodBase.GetCurrentMethod().Name);
                    HWMsg.WriteToLog(strErrorMsg);
                }
            }
        }

        /// <summary>
        /// Removes the rack at rackIndex in three steps. Its modules are cleared, then it is
        /// removed from the list, where the bus handler unhooks its events and rebuilds RackList,
        /// and only after that is it disposed. Indexes outside 0 to count-1 are logged and ignored.
        /// </summary>
        private void RemoveRemoteRackByRackIndex(FieldbusType fieldBusType, int rackIndex)
        {
            ObservableCollection<IVirtualRack> targetRackList;
            bool exist;

            targetRackList = RetRemoteRackInstaceByType(fieldBusType, out exist);
            if (exist)
            {
                int count = targetRackList.Count;
                if (rackIndex >= count || rackIndex < 0)
                {
                    string strErrorMsg = string.Format("{0} - rackIndex = {1} > lastRackIndex = {2} is out of range", MethodBase.GetCurrentMethod().Name, rackIndex, count);
                    HWMsg.WriteToLog(strErrorMsg);
                    return;
                }

                IVirtualRack targetRack = targetRackList[rackIndex];
                targetRack.RemoveEntireModuleList();
                targetRackList.RemoveAt(rackIndex);

                targetRack.Dispose();
            }
            else
            {
                string strErrorMsg = string.Format("{0} - rackIndex = 0  is not allowed to remove", MethodBase.GetCurrentMethod().Name);
                HWMsg.WriteToLog(strErrorMsg);
            }
        }

        /// <summary>
        /// Selects the main rack and its main device module. The module goes through an as-cast to
        /// ControllerModule, so a main device of another type leaves SelectedModule null while the
        /// method still returns true.
        /// </summary>
        public bool SetSelectRackAndModuleToMainRackAndMainDeviceModule()
        {
            bool isSetSuccess = false;
            if (MainRack != null && MainRack.MainDeviceModule != null)
            {
                SelectedRack = MainRack;
                SelectedRack.SelectedModule = SelectedRack.MainDeviceModule as ControllerModule;
                isSetSuccess = true;
            }
            return isSetSuccess;
        }


        /// <summary>
        /// Counts only real racks, so a list holding just the placeholder reports false.
        /// </summary>
        public bool isExistAnyRemoteRackByFieldbus(FieldbusType fieldbusType)
        {
            bool isExist = false;
            if (GetRackAmountByFieldBusType(fieldbusType) != 0)
            {
                isExist = true;
            }
            return isExist;
        }

        /// <summary>
        /// Counts entries whose IsDummyRack is false: [r1, r2, placeholder] gives 2. A bus with no
        /// list gives 0.
        /// </summary>
        public int GetRackAmountByFieldBusType(FieldbusType busType)
        {
            int cnt = 0;
            ObservableCollection<IVirtualRack> busRackList = RetRemoteRackInstaceByType(busType, out bool existType);
            if (existType)
            {
                foreach (var oneRack in busRackList)
                {
                    if (oneRack.IsDummyRack == false)
                    {
                        ++cnt;
                    }
                }
            }
            return cnt;
        }


        /// <summary>
        /// Replaces a bus list with racks loaded from a saved configuration. The limit is reset to
        /// 15 first, which may already trim racks through SetMaxRemoteRackAmountByFieldbus.
        /// Existing racks lose their modules, and the list is cleared and reseeded with one
        /// placeholder. Each non-null source then gets a fresh rack inserted before that
        /// placeholder and filled by LoadCfgRack. A placeholder is appended at the end only if none
        /// is left.
        /// </summary>
        public void LoadCfgRemoteRackList(ObservableCollection<IVirtualRack> remoteRackList, FieldbusType fieldbus)
        {
            ObservableCollection<IVirtualRack> targetRackCol = RetRemoteRackInstaceByType(fieldbus, out bool isExist);
            if (isExist)
            {
                SetMaxRemoteRackAmountByFieldbus(fieldbus, 15);

                #region Clear remoteRackObsCol


                int count = targetRackCol.Count();
                if (count != 0)
                {
                    // Module lists are emptied from the last rack back to the first before Clear.
                    // Clear raises a Reset notification, which the bus handlers' Add and Remove
                    // branches do not match.
                    for (int i = count - 1; i >= 0; i--)
                    {
                        targetRackCol[i].RemoveEntireModuleList();
                    }
                }
                targetRackCol.Clear();
                IVirtualRack remoteRack = CreateDummyRackByFieldBus(fieldbus);
                if ((remoteRack != null))
                {
                    targetRackCol.Add(remoteRack);
                }


                #endregion Clear remoteRackObsCol

                #region Load data to remoteRackObsCol

                // Each new rack is inserted before LoadCfgRack fills it, so the bus handler has
                // already hooked it when its modules arrive.
                foreach (var srcRack in remoteRackList)
                {
                    if ((srcRack != null))
                    {
                        remoteRack = CreateDummyRackByFieldBus(fieldbus);
                        InsertRemoteRackBeforeAddRackIcon(fieldbus, remoteRack);
                        remoteRack.LoadCfgRack(srcRack);
                    }
                }
                #endregion Load data to remoteRackObsCol

                //判斷遠端Rack是否有"+"圖示, 有load from file時沒有該筆.ㄝ就要加一個
                bool hasDummyRack = targetRackCol.Where(x => x.IsDummyRack).Any();
                if (!hasDummyRack)
                {
                    InsertAddRackIconToLastInRemoteRackByFieldBus(fieldbus);
                }
            }
        }

        /// <summary>
        /// Builds a rack of the bus's type with a null part number, the kind used as the trailing
        /// add-rack entry. Returns null for buses without a list.
        /// </summary>
        IVirtualRack CreateDummyRackByFieldBus(FieldbusType busType)
        {
            IVirtualRack newAddrack = null;
            if (busType == FieldbusType.CANopen)
            {
                newAddrack = new CANopenRack(null);
            }
            else if (busType == FieldbusType.DeviceNet)
            {
                newAddrack = new DeviceNetRack(null);
            }
            else if (busType == FieldbusType.EtherNetIP)
            {
                newAddrack = new EIPRack(null);
            }
            else if (busType == FieldbusType.ModbusTcp)
            {
                newAddrack = new ModbusTcpRack(null);
            }
            return newAddrack;
        }

        /// <summary>
        /// Appends such a placeholder; a bus with no list gets nothing.
        /// </summary>
        private void InsertAddRackIconToLastInRemoteRackByFieldBus(FieldbusType fieldbus)
        {
            IVirtualRack dummyRack = CreateDummyRackByFieldBus(fieldbus);
            if (dummyRack != null)
            {
                InsertRemoteRackToLast(fieldbus, dummyRack);
            }
        }

        private void RemoveAddRackIconInRemoteRackByFieldBus(FieldbusType fieldBusType)
        {
            bool existRemoteRackType;
            ObservableCollection<IVirtualRack> isExistRackCol = RetRemoteRackInstaceByType(fieldBusType, out existRemoteRackType);
            if (existRemoteRackType)
            {
                IVirtualRack dummyRack = isExistRackCol.Where(x => x.IsDummyRack).FirstOrDefault();
                if (dummyRack != null)
                {
                    RemoveRemoteRack(fieldBusType, dummyRack);
                }
            }
        }

        /// <summary>
        /// Re-adds the placeholder after a real rack is removed, when no placeholder remains and at
        /// least one real rack is still listed; Add actions are ignored. Removing r1 from [r1, r2]
        /// with no placeholder leaves [r2] and appends one. Removing the only real rack from a list
        /// without a placeholder leaves it empty.
        /// </summary>
        private void CheckToAddOrRemoveAddRackIcon(FieldbusType fieldBusType, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (IVirtualRack oneRack in e.OldItems.OfType<IVirtualRack>())
                    {
                        if (oneRack.IsDummyRack == false)
                        {
                            bool isExist;
                            ObservableCollection<IVirtualRack> busRackList = RetRemoteRackInstaceByType(fieldBusType, out isExist);
                            if (isExist)
                            {
                                bool hasDummyRack = busRackList.Any(x => x.IsDummyRack);
                                bool chkRackExist = busRackList.Any(x => x.IsDummyRack == false);
                                if (!hasDummyRack && chkRackExist)
                                {
                                    InsertAddRackIconToLastInRemoteRackByFieldBus(fieldBusType);
                                }
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the first rack of the bus whose module list contains the given module, or null
        /// if none does or the bus has no list.
        /// </summary>
        public IVirtualRack FindRackByUIModule(FieldbusType fieldbusType, IControllerModuleBase UImodule)
        {
            IVirtualRack rack = null;
            bool isExist;
            ObservableCollection<IVirtualRack> busRackList = RetRemoteRackInstaceByType(fieldbusType, out isExist);
            if (isExist)
            {
                var tmpSelectRack = busRackList.Where(oneRack => oneRack.ModuleLists.Contains(UImodule));
                if (tmpSelectRack.Any())
                {
                    rack = tmpSelectRack.FirstOrDefault();
                }
            }
            return rack;
        }

        /// <summary>
        /// Goes through FindRackByUIModule and returns that rack's main device module, or null when
        /// no rack of the bus holds the module.
        /// </summary>
        public IControllerModuleBase GetRemoteRackMainUIModuleByUIModule(FieldbusType fieldbusType, IControllerModuleBase UImodule)
        {
            IControllerModuleBase MainUIModule = null;
            IVirtualRack rack = FindRackByUIModule(fieldbusType, UImodule);
            if (rack != null)
            {
                MainUIModule = rack.MainDeviceModule;
            }
            return MainUIModule;
        }



        /// <summary>
        /// Only buses already in the dictionary accept a limit. After storing it, racks above the
        /// effective limit from GetMaxRemoteRackAmountByFieldbus are removed, with an error-list
        /// message.
        /// </summary>
        public void SetMaxRemoteRackAmountByFieldbus(FieldbusType fieldbus, int amount)
        {
            if (DicMaxRemoteRackAmount.ContainsKey(fieldbus))
            {
                DicMaxRemoteRackAmount[fieldbus] = amount;

                RemoveRemoteRacksToMeetMaxRemoteRackAmount(fieldbus);
            }
        }

        /// <summary>
        /// Starts at 15 and uses the stored value when the bus has one. For EtherNet/IP, the stored
        /// value is overridden with 8 when the main device's series is the literal tested below or
        /// ProdSeries_AS100, so on those series a stored 15 still reads as 8. Modbus TCP, having no
        /// entry, reads 15.
        /// </summary>
        public int GetMaxRemoteRackAmountByFieldbus(FieldbusType fieldbus)
        {
            int amount = 15;
            if (DicMaxRemoteRackAmount.ContainsKey(fieldbus))
            {
                amount = DicMaxRemoteRackAmount[fieldbus];

                if (fieldbus == FieldbusType.EtherNetIP &&
                    MainRack != null && MainRack.MainDeviceModule != null &&
                    MainRack.MainDeviceModule.DDF != null)
                {
                    if (MainRack.MainDeviceModule.DDF.Product.ProdSeries == "AS200")
                    {
                        amount = 8;
                    }
                    else if (MainRack.MainDeviceModule.DDF.Product.ProdSeries == ProdSeries_AS100)
                    {
                        amount = 8;
                    }
                }
            }
            return amount;
        }

        /// <summary>
        /// Defaults to true. A missing main rack, main device or DDF yields false, as do the two
        /// series in the inner test.
        /// </summary>
        public bool CheckMainRackHasFunctionCard()
        {
            bool canHave = true;
            if (MainRack != null && MainRack.MainDeviceModule != null && MainRack.MainDeviceModule.DDF != null)
            {
                if (MainRack.MainDeviceModule.DDF.Product.ProdSeries == "AS200" || MainRack.MainDeviceModule.DDF.Product.ProdSeries == ProdSeries_AS100 )
                {
                    //AS200 & AS100 cannot have function card
                    canHave = false;
                }
            }
            else
            {
                canHave = false;
            }
            return canHave;
        }

        /// <summary>
        /// Marks every module of the main rack and of each rack on the chosen bus online or
        /// offline, and enables I/O mapping on all of them regardless of isOnline. The power-module
        /// hide step tests ProdSeries_AS100 by equality, but tests ProductSeries_DVP by asking
        /// whether the device's series string is contained in that constant.
        /// </summary>
        public void SyncOnLineStatusToModuleList(FieldbusType selNetworkType, bool isOnline)
        {
            //cpu
            foreach (IControllerModuleBase oneModule in MainRack.ModuleLists)
            {
                oneModule.IsOnline = isOnline;
                oneModule.IsOnline_IOMappingEnable = true;
            }
            if (MainRack.MainDeviceModule.DDF.Product.ProdSeries == ProdSeries_AS100 ||
                ProductSeries_DVP.Contains(MainRack.MainDeviceModule.DDF.Product.ProdSeries))
            {
                MainRack.HideDefaultPowerModule();
            }

            bool isExist;
            ObservableCollection<IVirtualRack> busRackList = RetRemoteRackInstaceByType(selNetworkType, out isExist);
            if (isExist)
            {
                foreach (IVirtualRack oneRack in busRackList)
                {
                    foreach (IControllerModuleBase oneModule in oneRack.ModuleLists)
                    {
                        oneModule.IsOnline = isOnline;
                        oneModule.IsOnline_IOMappingEnable = true;
                    }
                }
            }
        }

        /// <summary>
        /// Resets online state on the main rack and on every rack of the chosen bus; racks on the
        /// other buses are left alone.
        /// </summary>
        public void SetOnlineStatusToDefault(FieldbusType selNetworkType)
        {
            MainRack.SetOnlineStatusToDefault();

            bool isExist;
            ObservableCollection<IVirtualRack> busRackList = RetRemoteRackInstaceByType(selNetworkType, out isExist);
            if (isExist)
            {
                foreach (IVirtualRack oneRack in busRackList)
                {
                    oneRack.SetOnlineStatusToDefault();
                }
            }
        }

        /// <summary>
        /// Acts only when going offline: the main rack and each rack of the chosen bus drop the
        /// modules they gained from online readback. Going online does nothing here.
        /// </summary>
        public void OnLine_RemoveSyncBackModuleList(bool isGoOnLine, FieldbusType selectedRemoteNetworkView)
        {
            if (!isGoOnLine)
            {
                MainRack.RemoveModuleListDueToAddByOnLine();

                bool isExist;
                ObservableCollection<IVirtualRack> busRackList = RetRemoteRackInstaceByType(selectedRemoteNetworkView, out isExist);
                if (isExist)
                {
                    foreach (IVirtualRack oneRack in busRackList)
                    {
                        oneRack.RemoveModuleListDueToAddByOnLine();
                    }
                }
            }
        }

        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the same instance is set again.
        /// </summary>
        public ProtocolOnLineConfig OnLineReadbackConfig
        {
            get => onLineReadbackConfig;
            set
            {
                onLineReadbackConfig = value;
                RaisePropertyChanged(nameof(OnLineReadbackConfig));
            }
        }

        /// <summary>
        /// Applies the readback to the main rack, then, for CANopen only, to each real remote rack
        /// by position. Rack idx takes the protocol rack whose RackIdx is idx + 2, so the first
        /// remote rack matches RackIdx 2 and the second matches 3. The loop indexes busRackList up
        /// to the real-rack count, relying on real racks preceding the placeholder. Does nothing
        /// while OnLineReadbackConfig is null.
        /// </summary>
        public void SyncOnLineStatusAndModuleArrangement(FieldbusType fieldbusType)
        {
            if (OnLineReadbackConfig != null)
            {
                MainRack.SyncOnLineStatusAndModuleArrangement(OnLineReadbackConfig.ProtocolRackList.ProtocolMainRack, IoAllocationMode);

                if (fieldbusType == FieldbusType.CANopen)
                {
                    bool isExist;
                    ObservableCollection<IVirtualRack> busRackList = RetRemoteRackInstaceByType(fieldbusType, out isExist);
                    if (isExist)
                    {
                        int rackAmtInDesign = GetRackAmountByFieldBusType(fieldbusType);
                        var remoteProtolRackList = OnLineReadbackConfig.ProtocolRackList.RemoteRackList;
                        for (int idx = 0; idx < rackAmtInDesign; idx++)
                        {
                            var targetRack = busRackList[idx];
                            //如果該遠端盒子有傳來該站號表示有在線上
                            if (remoteProtolRackList?.FirstOrDefault(x => x.RackIdx == idx + 2) != null)
                            {
                                var sourceProtocol = remoteProtolRackList.FirstOrDefault(x => x.RackIdx == idx + 2);
                                targetRack.SyncOnLineStatusAndModuleArrangement(sourceProtocol, IoAllocationMode);
                            }
                            else
                            {
                                //沒有該站號syncBack站號為1,2,3,4的magirator頂替位置,來保持離線設計時的站號接續,以確保index正確
                                var sourceProtocol = new ProtocolRack(); //不需要塞值
                                targetRack.SyncOnLineStatusAndModuleArrangement(sourceProtocol, IoAllocationMode);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the readback to the main rack only; remote racks are untouched, and nothing
        /// happens while no readback config is set.
        /// </summary>
        public void SyncOnLineModuleArrangement_DVP()
        {
            if (OnLineReadbackConfig != null)
            {
                MainRack.SyncOnLineModuleArrangement_DVP(OnLineReadbackConfig.ProtocolRackList.ProtocolMainRack);
            }
        }

        //insert automatic, 使用者不能自己在ui edit options, UI開啟時, 按照FC規則進行設置----//

        public bool AutoInstallFunctionCardInMainRackCPUByFieldbus(FieldbusType fieldbus,
            bool isSkipConfirmMsg, out bool userDecideInstallOrNotFC, out bool isSupportFieldbus)
        {
            // Default card part number shown in the confirmation prompt: one value for CANopen,
            // one for EtherNet/IP, and null for any other bus.
            string GetDefaultFCPartNumberByFiedbus()
            {
                string partNumber = null;
                switch (fieldbus)
                {
                    case FieldbusType.CANopen:
                        partNumber = "AS-FCOPM";
                        break;

                    case FieldbusType.EtherNetIP:
                        partNumber = "AS-FEN02"; //eip预设为AS-FEN02
                        break;

                    default:
                        partNumber = null;
                        break;
                }
                return partNumber;
            }

            // Makes sure the main CPU can serve the bus. If the CPU already supports it, nothing
            // happens. Otherwise, when the CPU takes extension cards, a card for the bus is
            // installed directly (isSkipConfirmMsg) or after a Yes to a prompt; a No sets
            // userDecideInstallOrNotFC false. Returns the install result, false when no install
            // was tried. isSupportFieldbus is read again at the end, so it reflects a card just
            // installed.
            bool rlt = false;
            userDecideInstallOrNotFC = false; // create CANopen f/c in main rack cpu or not by user
            isSupportFieldbus = false;

            // Read without a null check, so MainRack and its main device must exist when this is
            // called.
            IControllerModuleBase cpuModule = MainRack.MainDeviceModule;
            if (cpuModule.IsSupportFieldbus(fieldbus))
            {
                //do nothing
            }
            else
            {
                if (cpuModule.IsSupportExtenCard)
                {
                    //auto insert FC
                    if (isSkipConfirmMsg)
                    {
                        rlt = cpuModule.AutoInstallFunctionCardByFieldbus(fieldbus);
                        userDecideInstallOrNotFC = true; // do create CANopen rack
                    }
                    //show msg and ask if auto insert
                    else
                    {
                        // The prompt is the localized hardware-config caption, a line break, and
                        // the localized question with the default part number filled in.
                        string SZ_HW_STR_HARDWARE_CONFIG = UIFrameworkManager.LanguageManager.GetString("HWC_HWconfig") + ": ";
                        string SZ_HW_CONFIRM_AUTO_INSERT_FC = string.Format(UIFrameworkManager.LanguageManager.GetString("HWC_CONFIRM_AUTO_INSERT_FC"), GetDefaultFCPartNumberByFiedbus());
                        string strMsg = SZ_HW_STR_HARDWARE_CONFIG + "\r\n" + SZ_HW_CONFIRM_AUTO_INSERT_FC;

                        if (MessageBoxService.Show(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxQuestion"), "", MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.Yes) == MessageBoxResult.Yes)
                        {
                            rlt = cpuModule.AutoInstallFunctionCardByFieldbus(fieldbus);
                            userDecideInstallOrNotFC = true;
                        }
                        else //底下setting remote rack---->會把creation也block掉
                        {
                            userDecideInstallOrNotFC = false;
                        }
                    }
                }
                else
                {
                    //DDF中slot.count = 0, 不進行任何操作
                }
            }
            isSupportFieldbus = cpuModule.IsSupportFieldbus(fieldbus);
            return rlt; // indicate Is Auto Insert FC Successful
        }

        /// <summary>
        /// Assigns cards to both slots of a two-slot main device by part-number name. Each name is
        /// looked up in that slot's supported list; an unknown name leaves the slot untouched and
        /// its out flag false. Devices without extension cards, with a slot count other than 2, or
        /// without a card manager are not changed. Returns true only when both slots succeed: slot
        /// 0 set and slot 1 name not found gives rltSlot0 true, rltSLot1 false, result false.
        /// </summary>
        public bool SetFunctionCardBySlotIdx(string slot0_CardModuleName, out bool rltSlot0, string slot1_CardModuleName, out bool rltSLot1)
        {
            bool rlt = false;
            bool microResult = false;

            rltSlot0 = false;
            rltSLot1 = false;

            IControllerModuleBase mainDevice = null;
            if (MainRack != null && MainRack.MainDeviceModule != null)
            {
                mainDevice = MainRack.MainDeviceModule;
            }
            else
            {
                HWMsg.WriteToLog("SetFunctionCardBySlotIdx, mainDevice is not exist ");
                return rlt;
            }

            if (mainDevice.IsSupportExtenCard && mainDevice.CardSlotQuan == 2 && mainDevice.FunctionCardManager != null)
            {
                for (int i_slotOrder = 0; i_slotOrder < mainDevice.CardSlotQuan; ++i_slotOrder)
                {
                    string slotCardName = "";
                    if (i_slotOrder == 0)
                    {
                        slotCardName = slot0_CardModuleName;
                    }
                    else if (i_slotOrder == 1)
                    {
                        slotCardName = slot1_CardModuleName;
                    }

                    //slot number = "0000" or slot order = 0
                    FuncCardPortInfo fcPortInfo = mainDevice.FunctionCardManager.GetFCInfoBySlot(i_slotOrder);

                    IFunctionCardBase targetCard = fcPortInfo.GetFCInstanceByPartNumberFromSupportList(slotCardName);

                    if (targetCard != null)
                    {
                        microResult = fcPortInfo.SetUserSelectFunctinCard(targetCard);

                        //根据slot order/idx判断CPU slot0，slot1 function card if set successful or not
                        if (i_slotOrder == 0)
                        {
                            rltSlot0 = microResult;
                        }
                        else if (i_slotOrder == 1)
                        {
                            rltSLot1 = microResult;
                        }
                    }
                }
            }

            if (rltSlot0 == true)
            {
                if (rltSLot1 == true)
                {
                    rlt = true;
                }
            }

            return rlt;
        }

        /// <summary>
        /// Returns the module name of the card the user selected in the given slot. Returns an
        /// empty string when there is no main device or it is not a two-slot card device. slotIndex
        /// is used directly as the FCList index.
        /// </summary>
        public string GetFunctionCardBySlotIdx(int slotIndex)
        {
            IControllerModuleBase mainDevice = null;
            if (MainRack != null && MainRack.MainDeviceModule != null)
            {
                mainDevice = MainRack.MainDeviceModule;
            }
            else //error msg display in CPU setup panel usercontrol
            {
                return string.Empty;
            }

            if (mainDevice.IsSupportExtenCard && mainDevice.CardSlotQuan == 2 && mainDevice.FunctionCardManager != null)
            {
                return mainDevice.FunctionCardManager.FCList[slotIndex].UserSelectItem.ModuleName;
            }

            return string.Empty;
        }

        /// <summary>
        /// Re-checks CANopen and EtherNet/IP rack limits whenever the main rack's function card
        /// changes, except while a scan or a hardware upload is running.
        /// </summary>
        private void Method_event_MainRackChangeFunctionCard(IControllerModuleBase module)
        {
            if (IsScan == false && IsRunningHWUpload == false) // scan時久記在main rack setup panel click scan 的按鈕, deivce upload 時久持續機載, 需要此兩項判斷
            {
                MainRackMainDevice_ConfirmRemoteRackAmount(module, FieldbusType.CANopen);
                MainRackMainDevice_ConfirmRemoteRackAmount(module, FieldbusType.EtherNetIP);
            }
        }

        /// <summary>
        /// Runs only for a CPU that takes extension cards and whose own network info does not
        /// support the bus, so the bus depends on the card in slot 1. If that card lacks the bus,
        /// the limit becomes 0, removing every real rack of the bus. Otherwise the limit is the CPU
        /// parameter value, or 15 when the parameter is absent. Example: a parameter of 4 with 6
        /// CANopen racks trims the list to 4.
        /// </summary>
        void MainRackMainDevice_ConfirmRemoteRackAmount(IControllerModuleBase module, FieldbusType checkFieldbusType)
        {
            if (module != null && module.ModuleType == HWProductFunction.CPU &&
                module.IsSupportExtenCard &&
                module.FunctionCardManager != null &&
                module.NetworkInfoManager != null &&
                module.NetworkInfoManager.IsSupportFieldbusType(checkFieldbusType) == false)
            {
                IFunctionCardBase oneFuncCard = module.FunctionCardManager.GetFCInfoBySlot(1).GetUserSelectFunctinCard();
                int targetAmount = 15;

                //選擇的card data 中 不含有指定的filedbus=CANopen的NetworkManager
                if (oneFuncCard.NetworkInfoManager == null || oneFuncCard.NetworkInfoManager.IsSupportFieldbusType(checkFieldbusType) == false)
                {
                    targetAmount = 0;
                }
                //選擇的card data中 含有指定的filedbus=CANopen的NetworkManager
                else if (oneFuncCard.NetworkInfoManager != null && oneFuncCard.NetworkInfoManager.IsSupportFieldbusType(checkFieldbusType) == true)
                {
                    //setting max remote rack from function card data
                    targetAmount = GetMaxRemoteRackAmountByFieldbus(checkFieldbusType);

                    //setting max remote rack from CPU parameters
                    int? paramMaxRemoteRack = module.Method_GetMaxRemoteRackAmountFromParameterByFieldbus(checkFieldbusType);
                    if (paramMaxRemoteRack != null)
                    {
                        targetAmount = (int)paramMaxRemoteRack;
                    }
                    else
                    {
                        targetAmount = 15;     //default max amount
                    }
                }

                SetMaxRemoteRackAmountByFieldbus(checkFieldbusType, targetAmount);
            }
        }
        #endregion


        #region Event Handle

        /// <summary>
        /// Forwards the change first, then keeps power-on mode tracking in step with the main rack.
        /// Added CPU modules are subscribed and removed ones unsubscribed. Every added module gets
        /// its enable-status visibility from the current IoAllocationMode.
        /// </summary>
        private void MainRack_ModuleLists_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Event_MainRack_Module_CollectionChanged?.Invoke(sender, e);

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (IControllerModuleBase oneModule in e.NewItems.OfType<IControllerModuleBase>())
                    {
                        if (oneModule.ModuleType == HWProductFunction.CPU)
                        {
                            oneModule.DdfIoAllocationSettingWhenPowerOnChanged += UpdateIoAllocationSetting;
                        }

                        SetIOAllocationSettingProperty(oneModule);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (IControllerModuleBase oneModule in e.OldItems.OfType<IControllerModuleBase>())
                    {
                        if (oneModule.ModuleType == HWProductFunction.CPU)
                        {
                            oneModule.DdfIoAllocationSettingWhenPowerOnChanged -= UpdateIoAllocationSetting;
                        }
                    }
                    break;
            }
        }

        private void DeviceNetRack_ModuleLists_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Event_DeviceNetRack_ModuleLists_CollectionChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Only CANopen racks apply I/O allocation visibility to newly added modules; the
        /// DeviceNet, EtherNet/IP and Modbus TCP handlers just forward.
        /// </summary>
        private void CANopenRack_ModuleLists_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Event_CANopenRack_ModuleLists_CollectionChanged?.Invoke(sender, e);

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (object newItem in e.NewItems)
                {
                    IControllerModuleBase addedModule = newItem as IControllerModuleBase;
                    if (addedModule != null)
                    {
                        SetIOAllocationSettingProperty(addedModule);
                    }
                }
            }

        }
        private void EIPRack_ModuleLists_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Event_EIPRack_ModuleLists_CollectionChanged?.Invoke(sender, e);
        }

        private void ModbusTcpRack_ModuleLists_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Event_ModbusTcpRack_ModuleLists_CollectionChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Each list-level forwarder is called last in its bus handler, after RackList and the
        /// placeholder are up to date.
        /// </summary>
        private void Method_Event_DeviceNetRackList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Event_DeviceNetRackList_CollectionChanged?.Invoke(sender, e);
        }

        private void Method_Event_CanopenRackList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Event_CanopenRackList_CollectionChanged?.Invoke(sender, e);
        }

        private void Method_Event_EipRackList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Event_EipRackList_CollectionChanged?.Invoke(sender, e);
        }

        private void Method_Event_ModbusTcpRackList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Event_ModbusTcpRackList_CollectionChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Stores the new power-on mode and reapplies visibility to the main rack's modules and to
        /// modules of racks in RemoteRackList, the single bus list currently referenced there.
        /// Racks on other buses keep their previous visibility. Ignored once MainRack is null.
        /// </summary>
        private void UpdateIoAllocationSetting(IoAllocationSettingWhenPowerOnMode mode)
        {
            if (MainRack == null)
            {
                return;
            }
            IoAllocationMode = mode;

            foreach (IControllerModuleBase oneModule in MainRack.ModuleLists)
            {
                SetIOAllocationSettingProperty(oneModule);
            }
            if (RemoteRackList != null)
            {
                foreach (IVirtualRack oneRack in RemoteRackList)
                {
                    foreach (IControllerModuleBase oneModule in oneRack.ModuleLists)
                    {
                        SetIOAllocationSettingProperty(oneModule);
                    }
                }
            }
        }

        /// <summary>
        /// Resets EnableStatusIsVisible to false, then shows it according to the mode.
        /// WithoutRemoteSlaves shows it only on modules outside remote racks. AllDevice shows it on
        /// every module except one that is both in a remote rack and an ASSCM module. Any other
        /// mode leaves it hidden. A remote-rack ASSCM module is hidden in both modes; a main-rack
        /// module is shown in both.
        /// </summary>
        private void SetIOAllocationSettingProperty(IControllerModuleBase module)
        {
            //UI 不需要再監聽CPU的mode 改變
            module.EnableStatusIsVisible = false;
            switch (IoAllocationMode)
            {
                //Show Enable/Disable without CANopen remote I/O devices.
                //enable状态栏恒会显示在最左侧的master机种上。 
                case IoAllocationSettingWhenPowerOnMode.EnableDisableState_WithoutRemoteSlaves:
                    if (!module.IsInRemoteRack)
                    {
                        module.EnableStatusIsVisible = true;
                    }
                    break;
                //Show Enable/Disable on all devices.
                case IoAllocationSettingWhenPowerOnMode.EnableDisableState_AllDevice:
                    if (!module.IsInRemoteRack || !module.IsASSCMModule)
                    {
                        module.EnableStatusIsVisible = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Handler for a rack's remove click; the boolean result goes back to the rack that raised
        /// it.
        /// </summary>
        private bool RemoteRack_OnClickToRemoveRack(IVirtualRack srcRack)
        {

            return RemoveRemoteRack(srcRack); // return true to remove the node
        }

        /// <summary>
        /// Removes a virtual remote rack after a confirmation prompt, unless skipConfirmMsg is
        /// true. Other rack types are left alone and return false, as does a No answer. The loading
        /// indicator is switched on at the start and off at the end on every path. Modules are
        /// removed one by one from last to first, so the indexes still to visit do not shift.
        /// </summary>
        public bool RemoveRemoteRack(IVirtualRack srcRack, bool skipConfirmMsg = false)
        {
            bool result = false;
            Event_TriggerShowLoadingIcon?.Invoke(true);

            if (srcRack.RackType == EnumRackType.VIRTUAL_REMOTE)
            {
                MessageBoxResult showMessageBox = MessageBoxResult.Yes;
                if (!skipConfirmMsg)
                {
                    showMessageBox = MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("HWC_HWconfig") + ": " + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_REMOVE_RACK_CONFIRM"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxQuestion"), "", MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.Yes);
                }
                if (showMessageBox == MessageBoxResult.Yes)
                {
                    for (int i = srcRack.ModuleLists.Count() - 1; i >= 0; i--)
                    {
                        IControllerModuleBase module = srcRack.ModuleLists[i];
                        srcRack.RemoveModule(module);
                    }
                    // The rack is removed from the bus list that holds it before disposal, so the
                    // CollectionChanged handler unhooks events from a rack not yet disposed.
                    ObservableCollection<IVirtualRack> ownerList = new[] { CANopenRackList, EIPRackList, ModbusTcpRackList, DeviceNetRackList }.FirstOrDefault(x => x.Contains(srcRack)) ?? RemoteRackList;
                    ownerList?.Remove(srcRack);
                    srcRack.Dispose();
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            Event_TriggerShowLoadingIcon?.Invoke(false);
            return result;
        }

        private void Method_Event_CallSetUpFunctionCardView(IControllerModuleBase target)
        {
            Event_CallSetUpFunctionCardView?.Invoke(target);
        }

        /// <summary>
        /// Builds a real remote rack from the part number for CANopen, EtherNet/IP or Modbus TCP.
        /// DeviceNet and any other bus get null, so adding a DeviceNet rack through this path
        /// creates nothing.
        /// </summary>
        IVirtualRack CreateVirtualRemoteRackByFieldbus(FieldbusType fieldbus, string RTUPartNumber)
        {
            IVirtualRack virtualRemoteRack = null;
            switch (fieldbus)
            {
                case FieldbusType.CANopen:
                    virtualRemoteRack = new CANopenRack(RTUPartNumber);
                    break;

                case FieldbusType.EtherNetIP:
                    virtualRemoteRack = new EIPRack(RTUPartNumber);
                    break;

                case FieldbusType.ModbusTcp:
                    virtualRemoteRack = new ModbusTcpRack(RTUPartNumber);
                    break;

                default:
                    break;
            }
            return virtualRemoteRack;
        }

        /// <summary>
        /// Shared add-click path: picks the bus's default RTU module name and runs the full add
        /// flow, which may first prompt about a function card.
        /// </summary>
        void RemoteRack_OnClickToAddOneRack(IVirtualRack srcRack, FieldbusType fieldbus)
        {
            string defaultRTUName = "";
            defaultRTUName = FieldbusInfo.GetDefaultRTUModuleNameByFieldbus(fieldbus);

            RemoteRack_Add_with_AutoInsertFunctionCard(EnumRackType.VIRTUAL_REMOTE, fieldbus, defaultRTUName);
        }

        /// <summary>
        /// Creates the rack, clears the modules its constructor added, and inserts it before the
        /// placeholder, which hooks it and rebuilds RackList. A second rack with the same part
        /// number then gets the bus's default function card when its main device takes cards.
        /// LoadCfgRack copies that rack's configuration into the inserted one, which then also gets
        /// the default card. Returns true once the insert succeeded; a null rack returns false. The
        /// loading indicator brackets the whole step.
        /// </summary>
        bool CreateVirtualRemoteRackAndInsertIntoRemoteRackList(FieldbusType fieldbus, string RTUpartNumber)
        {
            bool rlt = false;
            Event_TriggerShowLoadingIcon?.Invoke(true);

            IVirtualRack newRemoteRack = CreateVirtualRemoteRackByFieldbus(fieldbus, RTUpartNumber);
            if (newRemoteRack != null)
            {
                //清除依據該服務所建立出來的Rack預設被加入的Module
                newRemoteRack.ModuleLists.Clear();

                //insert to remote rack list
                if (InsertRemoteRackBeforeAddRackIcon(fieldbus, newRemoteRack) == true)
                {
                    //repair the empty rack problem
                    IVirtualRack newCANopenRack = CreateVirtualRemoteRackByFieldbus(fieldbus, RTUpartNumber);

                    //auto insert FC
                    if ( newCANopenRack.MainDeviceModule!= null && (bool)newCANopenRack.MainDeviceModule?.IsSupportExtenCard)
                    {
                        newCANopenRack.MainDeviceModule?.FunctionCardManager.InsertDefaultFunctionCardByFiedbus(fieldbus);
                    }

                    newRemoteRack.LoadCfgRack(newCANopenRack);

                    if (newRemoteRack.MainDeviceModule != null && (bool)newRemoteRack.MainDeviceModule?.IsSupportExtenCard)
                    {
                        newRemoteRack.MainDeviceModule?.FunctionCardManager.InsertDefaultFunctionCardByFiedbus(fieldbus);
                    }
                    rlt = true;
                }
            }
            Event_TriggerShowLoadingIcon?.Invoke(false);
            return rlt;
        }

        /// <summary>
        /// Adds a virtual remote rack only for EnumRackType.VIRTUAL_REMOTE and a non-empty part
        /// number. The main CPU is first offered a function card for the bus, and
        /// Event_GetIsAllowToAddRack is asked only if the bus is then supported. A true answer
        /// creates the rack. A false answer, when the user accepted the card, asks once more and
        /// creates on true. A null answer (no subscriber) or an unsupported bus creates nothing.
        /// </summary>
        public bool RemoteRack_Add_with_AutoInsertFunctionCard(EnumRackType rackType, FieldbusType fieldbus, string RTUpartNumber, bool isSkipConfirmMsg = false)
        {
            bool rlt = false;
            if (rackType == EnumRackType.VIRTUAL_REMOTE)
            {
                if (RTUpartNumber != "")
                {
                    bool userDecideInstallFCOrNot;
                    bool isSupportFieldbus;
                    //insert automatic, 使用者不能自己在ui edit options, UI開啟時, 按照FC規則進行設置----//
                    AutoInstallFunctionCardInMainRackCPUByFieldbus(fieldbus, isSkipConfirmMsg, out userDecideInstallFCOrNot, out isSupportFieldbus);

                    bool? IsAllowToAddRack = false;
                    if (isSupportFieldbus)
                    {
                        IsAllowToAddRack = Event_GetIsAllowToAddRack?.Invoke(fieldbus, RTUpartNumber);
                    }
                    if (IsAllowToAddRack == false && userDecideInstallFCOrNot)
                    {
                        if (userDecideInstallFCOrNot)
                        {
                            if (isSupportFieldbus)
                            {
                                if (Event_GetIsAllowToAddRack?.Invoke(fieldbus, RTUpartNumber) == true)
                                {
                                    rlt = CreateVirtualRemoteRackAndInsertIntoRemoteRackList(fieldbus, RTUpartNumber);
                                }
                            }
                        }
                    }
                    else if (IsAllowToAddRack == true)
                    {
                        if (isSupportFieldbus)
                        {
                            rlt = CreateVirtualRemoteRackAndInsertIntoRemoteRackList(fieldbus, RTUpartNumber);
                        }
                    }

                }
            }

            return rlt;
        }

        /// <summary>
        /// Per-bus add-click adapters: the rack only reports itself, so the bus type comes from
        /// which adapter its bus handler attached.
        /// </summary>
        void CANOpenRack_OnClickToAddOneRack(IVirtualRack srcRack)
        {
            RemoteRack_OnClickToAddOneRack(srcRack, FieldbusType.CANopen);
        }

        void DeviceNetRack_OnClickToAddOneRack(IVirtualRack srcRack)
        {
            RemoteRack_OnClickToAddOneRack(srcRack, FieldbusType.DeviceNet);
        }

        void EIPRack_OnClickToAddOneRack(IVirtualRack srcRack)
        {
            RemoteRack_OnClickToAddOneRack(srcRack, FieldbusType.EtherNetIP);
        }

        void ModbusTcpRack_OnClickToAddOneRack(IVirtualRack srcRack)
        {
            RemoteRack_OnClickToAddOneRack(srcRack, FieldbusType.ModbusTcp);
        }

        /// <summary>
        /// remove remote rack if currentRemoteRackAmount > maxAmount
        /// Param:
        ///     FieldbusType fieldbus
        /// </summary>
        public void RemoveRemoteRacksToMeetMaxRemoteRackAmount(FieldbusType fieldbus)
        {
            //get fieldbus list-----------------------------------
            int maxAmount = GetMaxRemoteRackAmountByFieldbus(fieldbus);

            bool isExist;
            ObservableCollection<IVirtualRack> busRackList = RetRemoteRackInstaceByType(fieldbus, out isExist);
            if (isExist)
            {
                int currentRackAmount = busRackList.Where(x => x.IsDummyRack == false).Count();
                // With limit 2 and [r1, r2, r3, r4, placeholder], indexes 4 down to 2 are visited:
                // the placeholder at 4 is skipped, and r4 and r3 are removed, leaving [r1, r2,
                // placeholder]. Walking backwards keeps lower indexes valid during removal. The
                // error-list entry is posted once, before any removal, and states the limit.
                if (currentRackAmount > maxAmount)
                {
                    string SZ_RTU_SHOW_WARNINGMSG_REMOVE =
                    UIFrameworkManager.LanguageManager.GetString("HWC_MSG_REMOVE_RACK_DUE_PARAMETER_MODIFY");
                    string SZ_HW_MSG_MAX_RTU_AMOUNT = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MAX_RTU_AMOUNT") + " " + maxAmount.ToString() + ".";

                    string errMsg = (SZ_RTU_SHOW_WARNINGMSG_REMOVE + " \r\n" + SZ_HW_MSG_MAX_RTU_AMOUNT);

                    HWMsg.MessageToErrorList(ErrorListItemType.Error,
                             errMsg,
                             UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"),
                             hwInfo.mainDeviceProjectTreeNodeDisplayName);

                    //start remove rack------------------------------
                    for (int rackCnt = busRackList.Count() - 1; rackCnt >= maxAmount; rackCnt--)
                    {
                        var targetRack = busRackList[rackCnt];
                        if (targetRack != null && targetRack.IsDummyRack == false)
                        {
                            RemoveRemoteRackByRackIndex(fieldbus, rackCnt);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes every real rack of the bus from the end backwards, then appends a placeholder if
        /// none remains, so the list ends holding only the add-rack entry.
        /// </summary>
        public void RemoveRemoteRacksToZero(FieldbusType fieldbus)
        {
            bool isExist;
            ObservableCollection<IVirtualRack> busRackList = RetRemoteRackInstaceByType(fieldbus, out isExist);
            if (isExist)
            {
                //start remove rack------------------------------
                for (int rackCnt = busRackList.Count() - 1; rackCnt >= 0; rackCnt--)
                {
                    var targetRack = busRackList[rackCnt];
                    if (targetRack != null && targetRack.IsDummyRack == false)
                    {
                        RemoveRemoteRackByRackIndex(fieldbus, rackCnt);
                    }
                }
                //是否有DummyRack
                bool hasDummyRack = busRackList.Where(x => x.IsDummyRack).Any();
                if (!hasDummyRack)
                {
                    InsertAddRackIconToLastInRemoteRackByFieldBus(fieldbus);
                }
            }
        }

        /// <summary>
        /// Empties all four bus lists, placeholders included, by removing index 0 as many times as
        /// the list held entries at the start. Each removal disposes the rack and, through the bus
        /// handler, unhooks it. For [r1, r2, placeholder], three removals leave the list empty.
        /// </summary>
        public void RemoveAllRemoteRacks()
        {
            void RemoveRemoteRack(FieldbusType fieldbusType, IList<IVirtualRack> list)
            {
                if (list.Count == 0)
                {
                    return;
                }

                for (int i = list.Count - 1; i >= 0; i--)
                {
                    RemoveRemoteRackByRackIndex(fieldbusType, 0);
                }
            }

            RemoveRemoteRack(FieldbusType.CANopen, CANopenRackList);
            RemoveRemoteRack(FieldbusType.EtherNetIP, EIPRackList);
            RemoveRemoteRack(FieldbusType.ModbusTcp, ModbusTcpRackList);
            RemoveRemoteRack(FieldbusType.DeviceNet, DeviceNetRackList);
        }

        #endregion End Event Handle




        #region Dispose

        /// <summary>
        /// Runs once. RemoveAllRemoteRacks comes first, while the bus handlers are still attached,
        /// so each removed rack is unhooked. The handlers are detached next, then the main rack is
        /// unhooked, disposed and cleared, and the display lists and limits are emptied. With
        /// disposing false, nothing is released and disposedValue stays false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposedValue) return;
            if (disposing)
            {
                RemoveAllRemoteRacks();

                CANopenRackList.CollectionChanged -= CanopenRackList_CollectionChanged;
                EIPRackList.CollectionChanged -= EipRackList_CollectionChanged;
                ModbusTcpRackList.CollectionChanged -= ModbusTcpRackList_CollectionChanged;
                DeviceNetRackList.CollectionChanged -= DeviceNetRackList_CollectionChanged;

                if (MainRack != null)
                {
                    IControllerModuleBase cpuModule = MainRack.ModuleLists.FirstOrDefault(x => x.ModuleType == HWProductFunction.CPU);
                    if (cpuModule != null)
                    {
                        cpuModule.DdfIoAllocationSettingWhenPowerOnChanged -= UpdateIoAllocationSetting;
                    }

                    MainRack.Event_ModuleDIOPointsChanged -= Method_Event_ModuleDigitalIOPointsChanged;
                    MainRack.Event_OnFinishUpdateModuleIndex -= MainRack_Event_OnFinishUpdateModuleIndex;
                    MainRack.Event_VRModuleLists_CollectionChanged -= MainRack_ModuleLists_CollectionChanged;
                    MainRack.Event_CallSetUpFunctionCardView -= Method_Event_CallSetUpFunctionCardView;
                    MainRack.Event_ChangeFunctionCard -= Method_event_MainRackChangeFunctionCard;
                    MainRack.Event_GetCloneModuleInstance -= VirtualRackList_Event_GetCloneModuleInstance;
                    MainRack.Event_GetCPUHwInfo -= Rack_Event_GetCPUHwInfo;
                    MainRack.Event_AlertModuleCurrentConsumedMoreThanPowerSupply -= Method_Event_AlertModuleCurrentConsumedMoreThanPowerSupply;
                    MainRack.MainRackModuleListChangedByManualEvent -= Method_MainRackModuleListChangedByManualEvent;

                    MainRack.Dispose();
                    MainRack = null;
                }
                // RemoteRackList refers to one of the bus lists, so this clears that bus list in
                // place.
                if(RemoteRackList!= null)
                {
                    RemoteRackList.Clear();
                }

                // Disposes whatever racks RackList still holds, then empties it.
                if (RackList != null)
                {
                    foreach (IVirtualRack rack in RackList)
                    {
                        rack.Dispose();
                    }
                    RackList.Clear();
                }
                // After this the limit dictionary is empty, so GetMaxRemoteRackAmountByFieldbus
                // falls back to 15 for every bus.
                DicMaxRemoteRackAmount.Clear();

                disposedValue = true;
            }

        }

        ~VirtualRackList()
        {
            // 請勿變更此程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 中。
            Dispose(false);
        }


        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 中。
            Dispose(true);
            // The finalizer is suppressed because the managed cleanup above has already run.
            GC.SuppressFinalize(this);
        }

        #endregion Dispose

        #region ICloneable support
        /// <summary>
        /// Create a new object that is a copy of the current instance.
        /// create 機制參考微軟相關的建議
        /// </summary>
        public VirtualRackList Clone()
        {
            // MemberwiseClone copies fields shallowly: the clone shares the same rack lists,
            // MainRack, hwInfo and delegate fields. The handlers attached to those lists and racks
            // still target the original instance.
            return MemberwiseClone() as VirtualRackList;
        }
        object ICloneable.Clone()
        {
            return Clone();
        }
        #endregion ICloneable support
    }
}
