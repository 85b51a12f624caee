using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.ProjectFile.Latest;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Model
{
    /// <summary>
    /// Identifies the external helper tool passed to LaunchThirdPartyApp. The first value is fixed
    /// at 0 and the rest follow in order, so reordering changes the numeric values.
    /// </summary>
    public enum ThirdPartyItem
    {
        SCMSoft = 0,
        CANopenBuilder,
        DeviceNetBuilder,
        DCISoft,
        LCSoft,
        NTCWizard,
        TUConfig,
        TemperatureMonitorWizard,
        ExtensionModuleMonitor
    }

    /// <summary>
    /// Coordinates the module setting views. Most members are delegate properties that the host
    /// assigns; only Event_IsAllowToChangeDeviceType is a real event.
    /// </summary>
    public interface IModuleSettingManager
    {
        // Event
        /// <summary>
        /// RUT request to execute AutoIOScan
        /// FieldbusType fieldbusType, IVirtualRack rack, IControllerModuleBase module, bool checkSCMIDMatch
        /// </summary>
        Action<FieldbusType, IVirtualRack, IControllerModuleBase, bool> Event_RTURequestToIOScan { get; set; }

        /// <summary>
        /// 調用NW_Topology View細節設定頁面
        /// FieldbusType 當前Fieldbus
        /// </summary>
        Action<FieldbusType> Event_Open_NW_Topology { get; set; }

        #region [EnableAuto Set Connection Parameter] Active Event

        // For Open NW Topologt View
        Action<bool, FieldbusType> Event_RequestNWEnableRTUAutoAssignNetworkParameter { get; set; }
        // For Open NW Topologt View
        Func<FieldbusType, bool> Event_NW_TopologyView_Or_EtherNetIP_DataEx_IsNull { get; set; }

        // Model下達Set Connection Parameter步驟完成
        Action Event_ChangeDeviceType { get; set; }

        #endregion

        // 啟動第三方工具程式: 工具項目, 機架, 模組
        Action<ThirdPartyItem, IVirtualRack, IControllerModuleBase> LaunchThirdPartyApp { get; set; }

        /// <summary>
        /// Event For Submit the request to change device type
        /// </summary>
        event Func<bool> Event_IsAllowToChangeDeviceType;

        // 所有NW為空的ModuleLists
        Action<object, NotifyCollectionChangedEventArgs> Event_MainRack_Module_CollectionChanged { get; set; }

        // 激活DeviceNet機架的ModuleLists
        Action<object, NotifyCollectionChangedEventArgs> Event_DeviceNetRack_ModuleLists_CollectionChanged { get; set; }

        // 激活CANopen機架的ModuleLists
        Action<object, NotifyCollectionChangedEventArgs> Event_CANopenRack_ModuleLists_CollectionChanged { get; set; }

        // 激活EtherNetIP機架的ModuleLists
        Action<object, NotifyCollectionChangedEventArgs> Event_EIPRack_ModuleLists_CollectionChanged { get; set; }

        // 激活ModbusTcp機架的ModuleLists
        Action<object, NotifyCollectionChangedEventArgs> Event_ModbusTcpRack_ModuleLists_CollectionChanged { get; set; }
        
        // Module Setting Page View
        Action<IControllerModuleBase> Event_CallSetUpFunctionCardView { get; set; }

        // 與遠端模組連線有關的Property依存物件
        IModuleRemoteNetwork ModuleRemoteNetwork { get; }

        // Interface顯示元素
        object ContentId { get; set; }

        // 是否在在線模式下
        bool IsEnableOnLine { get; }

        /// <summary>
        /// 手持模式UI開關
        /// </summary>
        bool IsEnableHandModelInView { get; set; }

        // 是否允許顯示模組資訊細節
        bool IsDetailVisible { get; set; }

        //List of Virtual Racks
        VirtualRackList VirtualRackList { get; set; }

        //List of Entity Rack
        EntityRackList EntityRackList { get; set; }

        // 當前虛擬機架的組態型態
        DevUseRackMode DevRackMode { get; }

        // 所有模組規則檢查
        IModuleCheckRule ModuleCheckRule { get; }

        // 所有模組類型異動
        IModuleEdit ModuleEdit { get; }

        // 所有模組暫存器/IO點數位址分配
        IModuleRegisterAllocator ModuleRegisterAllocator { get; }

        /// <summary>
        /// 已上線硬體資訊
        /// </summary>
        CommonHWinfo CpuHWinfo { get; set; }

        // Model下達Set Connection Parameter步驟並且完成
        bool FLAG_StopEdit { get; set; }

        // SettingView 是否在螢幕上
        bool IsViewShowOnScreen { get; set; }

        /// <summary>
        /// Controls whether the loading indicator is shown during long operations.
        /// </summary>
        bool PopLoadingIcon { get; set; }

        /// <summary>
        /// 是否為順序模式上線組態未匹配
        /// </summary>
        bool IsHWOnlineArragmentNotMatch { get; set; }
        /// <summary>
        /// 要顯示的訊息
        /// </summary>
        string Str_HWOnlineArragmentNotMatch { get; }

        /// <summary>
        /// HW主要作動的使能
        /// </summary>
        bool IsHwBaseViewEnable { get; set; }

        //=================================【Method: 開啟IO Mapping Table View Page】=================================
        void OpenIOMappingTable(IControllerModuleBase srcModule);

        //=================================【Method: 打開模組的詳細資訊 overlay】=================================
        void DoubleClickOnModule(IControllerModuleBase clickedModule);

        //=================================【Method: 開啟ASFFT01 Setting overlay】=================================
        void OpenASFFTP01ParameterSetting(IControllerModuleBase clickedModule);

        //=================================【Method: 開啟溫度控制模組 Setting overlay】=================================
        void OpenLCWizard(IControllerModuleBase srcModule);

        #region ------------------------------Method------------------------------

        /// <summary>
        /// Asks the Event_IsAllowToChangeDeviceType subscribers for permission before the device
        /// type is changed.
        /// </summary>
        bool IsAllowToChangeDeviceType();
        /// <summary>
        /// Called when the user selects another fieldbus network, to switch the view to that
        /// network's racks.
        /// </summary>
        void OnNetworkChange(FieldbusType selNetworkType);

        // Paste: Assign copy-FocusModule's Parameter from model-SetFocusModule, and then refresh UI's focusModuleCfg
        bool Method_Event_HW_ModuleEdit_Copy_FocusModuleParameter(IControllerModuleBase UIModule, IVirtualRack moduleRack);
        /// <summary>
        /// The counterpart of the Copy method above: it restores the focus module's parameters for
        /// the UI module in the given rack.
        /// </summary>
        bool Method_Event_HW_ModuleEdit_Restore_FocusModuleParameter(IControllerModuleBase UIModule, IVirtualRack moduleRack);
        #endregion
    }
}
