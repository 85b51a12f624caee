using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DDF;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml.Linq;
using CoreProject = PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    /// <summary>
    /// The shared contract for every module in a rack, covering the DDF, placement, register
    /// ranges, function cards and online sync state; it adds clone, change notification and
    /// dispose.
    /// </summary>
    public interface IControllerModuleBase : ICloneable, INotifyPropertyChanged, IDisposable
    {
        #region Action

        /// <summary>
        /// Settable callbacks, not events, so assigning one replaces any handler set before.
        /// </summary>
        Action<IControllerModuleBase> Event_ChangeFunctionCard { set; get; }

        Action<string> Event_FirmwareVersionChanged { set; get; }

        Action<IoAllocationSettingWhenPowerOnMode> DdfIoAllocationSettingWhenPowerOnChanged { set; get; }

        #endregion

        #region Event

        /// <summary>
        /// The owner supplies the XML form of the module's IO mapping through this event.
        /// </summary>
        event Func<IControllerModuleBase, XElement> Event_SaveIOMappingTableToXml;

        event Func<CoreProject.Project_IOMappingTable> Event_SaveIOMappingTableLatestSaveStructure;

        event Func<XElement, bool> Event_TempLoadIOMappingTableToXml;

        /// <summary>
        /// It returns null when the parameters give no limit for that fieldbus.
        /// </summary>
        event Func<CoreProject.FieldbusType, IControllerModuleBase, int?> Event_GetMaxRemoteRackAmountFromParameterByFieldbus;

        /// <summary>
        /// The handler returns the clone to use for the given module.
        /// </summary>
        event Func<IControllerModuleBase, IControllerModuleBase> Event_GetCloneModuleInstance;

        event Func<List<IDataExchInfo>> Event_GetModuleDataExchangeInfo;

        /// <summary>
        /// Raised when IsOnline_IOMappingEnable changes.
        /// </summary>
        event EventHandler Event_IsOnline_IOMappingEnable_Changed;

        #endregion

        #region Parameter

        /// <summary>
        /// 這個是對應到 value = "CTP01ka.Status.RegisterInfo", 內部對映的register xml節點.
        /// </summary>
        XElement GeneralRegisterDataXml { get; }

        /// <summary>
        ///  這個是對應到 value = "CTP01ka.Status.RTURegisterInfo", 內部對映的register xml節點.
        /// </summary>
        XElement RTURegisterDataXml { get; }

        /// <summary>
        /// UI System使用Key 的對應
        /// </summary>
        object ID { get; }

        /// <summary>
        /// ddf 裝置描述檔物件
        /// </summary>
        DeviceDescription DDF { get; }

        /// <summary>
        /// 所屬機構番號(ProtocolRack.RackIndex).
        /// </summary>
        int IdxOfRack { get; set; }

        /// <summary>
        /// 是否位在Remote機構
        /// </summary>
        bool IsInRemoteRack { get; set; }

        /// <summary>
        /// 模組使用的fieldBusType
        /// </summary>
        CoreProject.FieldbusType FieldBusType { get; set; }

        /// <summary>
        /// 描述在模組上能通訊的port可見性
        /// </summary>
        bool IsCompPortVisible { get; set; }

        /// <summary>
        /// 圖片透明度
        /// </summary>
        double Transparency { get; set; }

        /// <summary>
        /// Flag表示是否已做過局部取代動作，再重新上線做同步時，不需要跑同步的動作。 
        /// </summary>
        bool IsSyncBackFromOnLine { get; set; }

        /// <summary>
        /// 模組通訊acceptPort
        /// </summary>
        ObservableCollection<PortBase> CommunicationPorts { get; }

        /// <summary>
        /// 1. 用於processing虛擬模組是否需要控制佔點隱藏顯示
        /// 2. 用於讀取comprehensive.Json時，確認該DUMMY占點種類為何
        /// </summary>
        CoreProject.DUMMY_MODULE_TYPE DummyType { set; get; }

        /// <summary>
        /// 判斷是否為虛擬模組
        /// </summary>
        bool IsDummyModule { set; get; }

        /// <summary>
        /// The index.
        /// </summary>
        int Index { set; get; }

        /// <summary>
        /// 2nd protocol 使用的Index
        /// </summary>
        int CommModuleIndex_2ndProtocol { set; get; }

        /// <summary>
        /// ModuleEnable.
        /// </summary>
        bool ModuleEnable { set; get; }

        /// <summary>
        /// [AUTOMATION-123] Explorer中新增【啟用狀態】Tab
        /// 可用於NoDevice、runStop等DDF描述EnableStatus時
        /// 用於判斷該模組是否能夠顯示TreeView【啟用狀態】Node
        /// </summary>
        bool EnableStatusIsVisible {get; set; }

        /// <summary>
        /// 模組韌體版本; a reference to a member of 'CTP01ka.Status.RTURegisterInfo'.
        /// </summary>
        string FWVersion { set; get; }

        /// <summary>
        /// Firmware versions on offer for this module, next to the FWVersion that is currently
        /// chosen.
        /// </summary>
        List<string> FWVersionList { get; }

        /// <summary>
        /// 模組硬體版本; a reference to a member of 'CTP01ka.Status.RTURegisterInfo'
        /// </summary>
        string HWVersion { set; get; }

        /// <summary>
        /// 模組符合此條件，需進行模組替換
        /// </summary>
        bool IsASSCMModule { set; get; }

        /// <summary>
        /// 模組符合此條件，需進行模組替換
        /// </summary>
        bool IsDVPEN02SLModule { set; get; }

        /// <summary>
        /// The IO Registers' range of mapping.
        /// </summary>
        CoreProject.Project_IOMappingTable ProjectIOMappingTable { set; get; }

        /// <summary>
        /// 備註_機構模組編號
        /// <remarks>
        /// 這個變數與 Offline上線後, 裝置底層傳回來的資訊必須聯合處理.
        /// Rack Index + SiteId 的字首.
        /// </remarks>
        /// </summary>
        string ExtensionNo { set; get; }

        /// <summary>
        /// 模組的代號名稱
        /// </summary>
        string Name_UserDefine { set; get; }

        /// <summary>
        /// 模組類型名稱
        /// </summary>
        string ModuleTypeName { set; get; }

        /// <summary>
        /// Product File中的 Model Name.
        /// Syntax: ProductClassCode + ProductCode
        /// </summary>
        string ModuleName { set; get; }

        /// <summary>
        /// DDF描述檔版本
        /// </summary>
        string DDFversion { set; get; }

        /// <summary>
        /// 模組描述
        /// </summary>
        string ModuleDescription { set; get; }
        
        /// <summary>
        /// 註解
        /// </summary>
        string Comment { set; get; }

        /// <summary>
        /// statusbar schema 模式  false:Offline，true Online
        /// </summary>
        bool IsOnline { set; get; }

        /// <summary>
        /// 描述此模組為何種型態，如DI_8等
        /// </summary>
        CoreProject.HWProductFunction ModuleType { set; get; }

        /// <summary>
        /// 用於登錄目前硬體配置清單
        /// </summary>
        List<DeviceModel> HWModels { get; }

        /// <summary>
        /// 描述目前選中的硬體型號
        /// </summary>
        DeviceModel SelectedDeviceModel { get; }

        /// <summary>
        /// 模組厚度
        /// </summary>
        int ModuleWidth { get; }

        /// <summary>
        /// 內部耗電電流
        /// </summary>
        int CurrentConsumption { get; }

        /// <summary>
        /// 外部耗電電流
        /// </summary>
        int ExtCurrentConsumption { get; }

        #endregion

        #region Read Only

        /// <summary>
        /// 依據模組支援何類型Fieldbus來描述Rack通道上限
        /// </summary>
        /// <param name="fieldbusType"></param>
        /// <returns></returns>
        int? Method_GetMaxRemoteRackAmountFromParameterByFieldbus(CoreProject.FieldbusType fieldbusType);

        /// <summary>
        /// 安裝置模板描述檔，描述模組的設置位置
        /// </summary>
        SetupPosition SetupPosition { get; }
        
        /// <summary>
        /// True : 可以容納功能卡模組(PS200S00, CM600S01, IO_Router)
        /// False : 無法容納功能卡模組.
        /// </summary>
        bool IsSupportExtenCard { get; }

        /// <summary>
        /// FCItem 的清單
        /// </summary>
        ObservableCollection<IFunctionCardBase> FCCardBaseList { get; set; }

        /// <summary>
        /// 計算該模組可以安裝幾張功能卡
        /// 目前小型CPU(20,30,50)為1，中型CPU(60,65)為2，AH-3X則為4，其他機型為0(不可安裝)
        /// </summary>
        int CardSlotQuan { get; }

        /// <summary>
        /// 目前此model所屬的functionCardManager
        /// </summary>
        IFuncCardManagercs FunctionCardManager { get; set; }

        /// <summary>
        /// 與CPU或IORouter連接的boardkits
        /// </summary>
        NetworkInfoManager NetworkInfoManager { get; }

        #endregion

        #region Method
        /// <summary>
        /// 判斷模組是否支援Fieldbus類別
        /// </summary>
        /// <param name="fieldbusType"></param>
        /// <returns></returns>
        bool IsSupportFieldbus(CoreProject.FieldbusType fieldbusType);

        /// <summary>
        /// Fieldbusche
        /// </summary>
        /// <param name="fieldbusType"></param>
        /// <returns></returns>
        bool AutoInstallFunctionCardByFieldbus(CoreProject.FieldbusType fieldbusType);

        /// <summary>
        /// 模組運作狀態
        /// </summary>
        int OperationStatus { get; }

        /// <summary>
        /// 模組錯誤碼
        /// </summary>
        int Error { get; }

        /// <summary>
        /// 模組運作狀態載體
        /// </summary>
        StatusIndicator StatusIndicator { get; set; }

        /// <summary>
        /// 根據模組各種狀態推送當前提示訊息
        /// </summary>
        string StatusHintMessage { get; set; }

        /// <summary>
        /// 模組IO占點
        /// </summary>
        int IOPoints { get; }

        /// <summary>
        /// 模組In占點
        /// </summary>
        int InputPoints { get; }

        /// <summary>
        /// 模組Out占點
        /// </summary>
        int OutputPoints { get; }

        /// <summary>
        /// 模組輸入Register資訊_simple概念
        /// </summary>
        RegisterType RegInputType { get; }

        /// <summary>
        /// 模組輸入Register起始位置
        /// </summary>
        int RegInputAddressStart { set; get; }

        /// <summary>
        /// 模組輸入Register長度
        /// </summary>
        int RegInputAddressLength { set; get; }

        /// <summary>
        /// 模組輸入Register結束位置
        /// </summary>
        int RegInputAddressEnd { set; get; }

        /// <summary>
        /// 模組輸入Register範圍文字
        /// </summary>
        string RegInputAddressRange { set; get; }

        /// <summary>
        /// 模組輸出Register資訊_simple概念
        /// </summary>
        RegisterType RegOutputType { get; }

        /// <summary>
        /// 模組輸出Register起始位置
        /// </summary>
        int RegOutputAddressStart { set; get; }

        /// <summary>
        /// 模組輸出Register長度
        /// </summary>
        int RegOutputAddressLength { set; get; }

        /// <summary>
        /// 模組輸出Register結束位置
        /// </summary>
        int RegOutputAddressEnd { set; get; }

        /// <summary>
        /// 模組輸出Register範圍文字
        /// </summary>
        string RegOutputAddressRange { set; get; }

        /// <summary>
        /// Load CPU預設DDF→ModuleParameter的IO表資料
        /// </summary>
        void SetRegisterInfo_CPU_LoadDefault();

        /// <summary>
        /// 模組上線後透過driver回來的Xml(IOInfo)
        /// </summary>
        XElement IOMappingXmlInfo { get; set; }

        /// <summary>
        /// 判斷onlineTable資訊是否要同步(過濾非IO部分)
        /// </summary>
        bool IsOnline_IOMappingEnable { get; set; }

        //----Method----

        void Method_EventChangeFirmwareVersion(string version);

        /// <summary>
        /// 將register range文字轉換為IO table的statr address和length
        /// </summary>
        /// <param name="regRange"></param>
        /// <param name="isInput"></param>
        /// <returns></returns>
        bool InterpreteRegisterRangeToRegisterInfo(string regRange, bool isInput);

        /// <summary>
        /// 重新設定register的資料給IO table
        /// </summary>
        /// <param name="startAddr"></param>
        /// <param name="length"></param>
        /// <param name="isInput"></param>
        void SetRegisterInfo(int startAddr, int length, bool isInput);

        /// <summary>
        /// 萃取出此模組目前與Host端Data交換的關鍵資訊
        /// </summary>
        /// <param name="dataExchangeInfoList"></param>
        void GetModuleDataExchangeInfo(out List<IDataExchInfo> dataExchangeInfoList);


        /// <summary>
        /// 儲存所有與IO_Table相關的資料(xml) 
        /// </summary>
        /// <returns>The IO mapping.</returns>
        XElement SaveIOMappingInfo();

          

        /// <summary>
        /// 回傳原理同SaveIOMappingInfo
        /// 差異只是這裡回傳是ProjectIOMappingTable
        /// </summary>
        CoreProject.Project_IOMappingTable SaveIOMappingTableLatestSaveStructure();


        /// <summary>
        /// 載入IOMapping資料
        /// </summary>
        /// <remarks>若Xml異常則回傳false以利上層處理</remarks>
        /// <param name="xml">Xml.</param>
        bool LoadIOMappingInfo(XElement xml);

        /// <summary>
        /// 模組位置
        /// </summary>
        /// <param name="rackNo">0:機構主體 1～31:remote機構</param>
        /// <param name="slotNo">slot,若值為0為主機slot號碼</param>
        void GetModuleLocation(out int rackNo, out int slotNo);

        #endregion
    }
}
