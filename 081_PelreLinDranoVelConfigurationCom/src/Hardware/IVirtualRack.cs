using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Configuration.CommonModel.DragDrop;
using PelreLin.DranoVel.ProjectFile.Latest;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    /// <summary>
    /// A virtual rack that can be dragged and dropped and holds an ordered module list and a main
    /// device module, with register start addresses and ranges held as text.
    /// </summary>
    public interface IVirtualRack : IDragable, IDropable, IDisposable, INotifyPropertyChanged
    {
        #region Property

        /// <summary>
        /// Arguments are the rack, the candidate module, the slot index, whether to apply checking
        /// rules, and a module to skip; the handler returns whether adding is allowed.
        /// </summary>
        event Func<IVirtualRack, IControllerModuleBase, int, bool, IControllerModuleBase, bool> Event_GetIsAllowToAddModule;

        /// <summary>
        /// Free-text user note for the rack.
        /// </summary>
        string comment { set; get; }

        /// <summary>
        /// Whether the user may edit the X, Y and D start addresses of this rack.
        /// </summary>
        bool CanModifyAddress { set; get; }

        /// <summary>
        /// D暫存器 起始位置.
        /// </summary>
        string DStartAddress { set; get; }

        /// <summary>
        /// X暫存器 起始位置.
        /// </summary>
        string XStartAddress { set; get; }

        /// <summary>
        /// Y暫存器起始位置.
        /// </summary>
        string YStartAddress { set; get; }

        /// <summary>
        /// D暫存器 結束位置.
        /// </summary>
        string DAddressRange { set; get; }

        /// <summary>
        /// X暫存器結束位置.
        /// </summary>
        string XAddressRange { set; get; }

        /// <summary>
        /// Y暫存器結束位置.
        /// </summary>
        string YAddressRange { set; get; }

        /// <summary>
        /// 用於對UI->(ModulePHYCombine::RackNo)去認定Label上顯示的數值為何
        /// 以及當增加啟用安裝按鈕時，需要更動此數值
        /// </summary>
        int IndexLabel { set; get; }

        /// <summary>
        /// 描述Rack種類.
        /// </summary>
        EnumRackType RackType { get; }

        /// <summary>
        /// Remote模組本身的Fieldbus類型
        /// </summary>
        FieldbusType FieldBusType { set; get; }

        /// <summary>
        /// 將此rack歸類為local機構或是remote機構
        /// </summary>
        bool IsDummyRack { get; }
        
        /// <summary>
        /// 具體英文名稱，用於登錄在Project File中.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// ModuleList 此機構包含的模組插槽容量上限數.
        /// </summary>
        int MaxSlotQuantityInModuleList { get; }

        /// <summary>
        /// 此機構透過TotalRegInputLength和TotalRegOutputLength算出給ModbusTCPMaster的InitReq的總InputRegister數目
        /// background information: 如果是來自DVPEN01遙控機構，那麼機構內部模組INPUT寫入至output_wait直到收到REMOTE端DVPEN01的DATA後，傳來
        /// 的DATA寫入INPUT_MAP_IO
        /// </summary>
        int RegisterInputLengthOfModuleList_NoRTU_InByte { get; }

        /// <summary>
        /// 此機構透過TotalRegInputLength和TotalRegOutputLength算出給ModbusTCPMaster的InitReq的總outputRegister數目
        /// background information: 觀念同rackInputLengthInByleOfIORouterOrCom value
        /// </summary>
        int RegisterOutputLengthOfModuleList_NoRTU_InByte { get; }

        /// <summary>
        /// 可升級、擴充的模組插槽清單 ModuleList實體為Observable Collection型態物件.
        /// </summary>
        ObservableCollection<IControllerModuleBase> ModuleLists { set; get; }

        /// <summary>
        /// 主系統機殼._原先稱為CPUModuleInfo
        /// </summary>
        IControllerModuleBase MainDeviceModule { get; }

        /// <summary>
        /// 在TreeView被選中的Rack / Module.
        /// </summary>
        ControllerModule SelectedModule { set; get; }

        #endregion

        #region Method
        /// <summary>
        /// 移除所有模組百
        /// </summary>
        void RemoveEntireModuleList();

        /// <summary>
        /// 移除單一模組
        /// </summary>
        /// <param name="targetModule"></param>
        void RemoveModule(IControllerModuleBase targetModule);

        /// <summary>
        /// 取代掉ModuleList中的Slot i單一模組
        /// </summary>
        void ReplaceModuleBySlotIndex(IControllerModuleBase insertModule,int slotIdx);

        /// <summary>
        /// 源模組清單與目的模組交換
        /// </summary>
        /// <param name="srcModule"></param>
        /// <param name="targetModule"></param>
        void ReplaceTargetModuelBySrcModule(ControllerModule srcModule, ControllerModule targetModule);

        /// <summary>
        ///  將srcModule插入到ModuleList中的targetModule的位置，原targetModule位置往右移
        /// </summary>
        /// <param name="srcModule"></param>
        /// <param name="targetModule"></param>
        void InsertModule(IControllerModuleBase srcModule, IControllerModuleBase targetModule);

        /// <summary>
        /// 底接模組
        /// </summary>
        /// <param name="insertModule"></param>
        void AddModuleToLast(IControllerModuleBase insertModule);

        /// <summary>
        /// 在指定索引加入模組
        /// </summary>
        /// <param name="insertModule"></param>
        void AddModuleBySlotIndex(IControllerModuleBase insertModule, int slotIdx);

        /// <summary>
        /// 交由外部插入ModuleList功能
        /// </summary>
        /// <param name="insertModule"></param>
        void AddModuleOnAddModuleIcon(IControllerModuleBase insertModule);

        /// <summary>
        /// 插入機構最左側
        /// </summary>
        /// <param name="insertModule"></param>
        void AddModuleOnLeftmostAddModuleIcon(IControllerModuleBase insertModule);

        /// <summary>
        /// Toolbox按兩下或UI Drag模組清單零組件到ModuleList按兩下的話，會執行此命令
        /// </summary>
        /// <param name="newModuleItem"></param>
        /// <param name="targetModule"></param>
        void InsertNewModuleIntoModuleList(ProdListToolBoxItem newModuleItem, IControllerModuleBase targetModule);

        /// <summary>
        /// remote模組啟用
        /// </summary>
        void OnClickToAddOneRemoteRack();

        /// <summary>
        /// 移除remote模組按鈕觸發
        /// </summary>
        /// <returns></returns>
        bool Invoke_Event_OnClickToRemoveRemoteRack();

        /// <summary>
        /// 原理：彙整模組清單中哪一個模組為CPU Module.
        /// </summary>
        /// <returns></returns>
        int RetIndexOfCPUModule();

        /// <summary>
        /// 重置主機模組
        /// </summary>
        /// <param name="insertModule"></param>
        void MainDeviceModule_Set(IControllerModuleBase insertModule);

        /// <summary>
        /// 設定模組產品型號
        /// </summary>
        /// <param name="module"></param>
        /// <param name="deviceModel"></param>
        void SetDeviceModel(IControllerModuleBase module, DeviceModel deviceModel);

        /// <summary>
        /// Disposes the modules in the list and refreshes the displayed language text.
        /// </summary>
        void DisposeModuleListAndLanguageUpdate();

        /// <summary>
        /// config 使用
        /// </summary>
        /// <param name="cfgRack"></param>
        void LoadCfgRack(IVirtualRack cfgRack);

        /// <summary>
        /// config使用，不載入DefaultMainDevice
        /// </summary>
        /// <param name="cfgRack"></param>
        void LoadCfgRackModuleWithoutMainDevice(IVirtualRack cfgRack);

        /// <summary>
        /// The total digital IO points over the modules in the list.
        /// </summary>
        int RetSumOfDigitalIOPoint();

        /// <summary>
        /// How many modules in the list have the given function type.
        /// </summary>
        int RetSumOfModuleType(PelreLin.DranoVel.ProjectFile.Latest.HWProductFunction moduleType);

        /// <summary>
        /// Counts the modules whose function type is not in exceptionList, limited to the given
        /// setup position.
        /// </summary>
        int RetSumOfModuleWithExceptionList(
            System.Collections.ObjectModel.ObservableCollection<PelreLin.DranoVel.ProjectFile.Latest.HWProductFunction> exceptionList
            , Product.DescriptionFile.SetupPosition setupPosition);

        /// <summary>
        /// The last two flags suppress error-list messages and skip one module in the checks, so a
        /// replace can ignore the module being replaced.
        /// </summary>
        bool IsAllowToAddModule(IControllerModuleBase srcModule, int slotIndex, bool needUseCheckingRule, bool hideMsgToErrorList, IControllerModuleBase skipConfirmModule);

        /// <summary>
        /// Same check as IsAllowToAddModule, but for adding on the left side of the rack.
        /// </summary>
        bool IsAllowToAddLeftModule(IControllerModuleBase srcModule, int slotIndex, bool needUseCheckingRule, bool hideMsgToErrorList, IControllerModuleBase skipConfirmModule);
        #endregion

        #region OnLine, OffLine During Status Behavior

        /// <summary>
        /// Add By Offline: 因PulicAll, Dev.UseRemoteMode改變，對Local，Remote Rack所產生的影響.
        /// </summary>
        void RemoveModuleListDueToAddByOnLine();

        /// <summary>
        /// 設置上線模式
        /// </summary>
        void SetOnlineStatusToDefault();

        /// <summary>
        /// 背板不相同時，設置模組狀態錯誤
        /// </summary>
        void SetOnlineStatusToMismacth();

        /// <summary>
        /// 機構不匹配時同步錯誤狀態
        /// </summary>
        void SyncOnlineEntireRackModuleStatusToMismacthError();

        /// <summary>
        /// 同步模組資訊
        /// </summary>
        /// <param name="onlineRack"></param>
        void SyncOnLineStatusAndModuleArrangement(ProtocolRack onlineRack, PelreLin.DranoVel.Product.DDF.IoAllocationSettingWhenPowerOnMode mode);

        /// <summary>
        /// 上線後同步
        /// </summary>
        /// <param name="compareTargetRack"></param>
        void SyncOnLineModuleArrangement_DVP(ProtocolRack compareTargetRack);

        #endregion
    }
}
