/*
 * Models an AS-family PLC module (an AS CPU, or an SCM module either local or in a remote rack)
 * and keeps its function card slots and its parameter set in step in both directions. When a card
 * is picked, SetFCtoParameterSettingEditor writes the card's ParameterID into the slot's
 * parameter. When a registered parameter's BufferValueText changes, ParameterItem_PropertyChanged
 * routes it by Id: it selects the matching card, recomputes the CANopen slave limit from the work
 * mode, or forwards a new bit rate through an event. DicOfRemoteWorkParameter stays null until
 * Method_RegisterParameterItemValueChange builds it, so the work-mode and bit-rate lookups depend
 * on that call having run. Dispose unhooks the same handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Plc.Function.Communication;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.PLC.Product;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using System.Text;
using PelreLin.DranoVel.Configuration.CommonModel;

namespace PelreLin.DranoVel.Plc.Devices
{
    /// <summary>
    /// Members used here but not declared here, such as ParameterSetting, UIModuleInstane, IsRTU,
    /// ModuleType, Name and scmCommunicationInstance, come from PLCModuleBase. This class adds the
    /// linking between card slots and parameters.
    /// </summary>
    public class ASModule : PLCModuleBase
    {
        /// <summary>
        /// 是否在 CheckFieldbusTemp 中有用到 Funciton Card (當 Module 沒有自己的 Fieldbus 選項, 需要用到 Card 的 Fieldbus 設定才有 Fieldbus 清單) 2020/06/13
        /// </summary>
        public bool iSUsingInCheckFieldbusTempModule;

        /// <summary>
        /// Starts true. The only write in this class sets it to false, in the sync-back, when no
        /// matching card is found while iSUsingInCheckFieldbusTempModule is set. Nothing here sets
        /// it back to true.
        /// </summary>
        public bool iSCheckFieldbusSelectCorrect = true; // 在 CheckFieldbusTemp 中有用到此時才需要判斷 (2020/06/15)
        /// <summary>
        /// Set only as a side effect of
        /// Parameter_GetMaxRemoteRackAmountFromSetting_AS_FCOPM_WORKING_MODE when the Param-615
        /// value is 0 to 3. In every other case it keeps its last value.
        /// </summary>
        public HWinfo.ENUM_AS_FCOPM_WORK_MODE AS_CANOPEN_WORK_MODE
        {
            get; internal set;
        }
        /// <summary>
        /// Maps each slot's card parameter item to its slot index. On a two-slot AS this is
        /// Param-501 → 0 and Param-601 → 1. Its keys decide which items the sync-back acts on.
        /// </summary>
        private Dictionary<IParameterItem, int> DicOfFunctionCardParameter = null; // 所有 Card 的 Parameter items
        /// <summary>
        /// Maps parameter items to their bare numbers (615, 617, 625, 623, 616). Lookups search by
        /// value, e.g. FirstOrDefault(x =&gt; x.Value == 615).Key, which yields null when that
        /// number was not found.
        /// </summary>
        private Dictionary<IParameterItem, int> DicOfRemoteWorkParameter = null; // 目前不只 AS-FCOPM 使用

        #region Event
        /// <summary>
        /// Raised with the new CANopen slave limit (15, 7 or 0) and the UI module whenever the
        /// Param-615 work mode is re-evaluated.
        /// </summary>
        public Action<int, IControllerModuleBase> Event_ChangeCANOpen_MaxRemoteRackAmount { get; set; }
        /// <summary>
        /// Queried by the slot-1 card change handler for the CPU's CANopen frequency text. A null
        /// or empty answer means nothing is copied.
        /// </summary>
        public Func<string> Event_GetCPU_FCOPM_WorkFrequency; // RTU skip 超過 1 個 Card 的問題 (2020/06/04)
        #endregion

        /// <summary>
        /// Text of the last Param-615 value that raised a limit update. A repeat of the same text
        /// is ignored.
        /// </summary>
        private string FCOPM_WorkMode_CPU = "";
        /// <summary>
        /// Last Param-623 text that was forwarded. It starts empty, so the first non-empty rate
        /// always fires the event.
        /// </summary>
        private string FCOPM_WorkFrequency_CPU = "";
        /// <summary>
        /// Raised with the new bit-rate text when Param-623 changes to a value different from
        /// FCOPM_WorkFrequency_CPU.
        /// </summary>
        public Action<string> Event_ToUpdateRTUFreqDueCPUFreqIsChange { get; set; }

        #region Construction
        /// <summary>
        /// Sets the device type code first, then hooks into parameters. An AS CPU that is given a
        /// parameter set adopts it and listens to Param-4. An RTU SCM with exactly two card slots
        /// listens for card changes in slot index 1.
        /// </summary>
        public ASModule(bool IsRTU,
                        FieldbusType RTUFieldbusType,
                        IPlcCommunication Communication,
                        IControllerModuleBase UIModule,
                        PlcParameterSetting CPUParameterSetting = null)
            : base(IsRTU, RTUFieldbusType, Communication, UIModule)
        {
            InitialAsDevice();
            if (CPUParameterSetting != null &&
                UIModule != null &&
                UIModule.ModuleType == HWProductFunction.AS)
            {
                // Starts empty; Method_RegisterParameterItemValueChange replaces it with the real
                // slot map.
                DicOfFunctionCardParameter = new Dictionary<IParameterItem, int>();


                // Assigning the CPU's setting object means later GetParameterById calls in this
                // class read and write the items of that same object.
                ParameterSetting = CPUParameterSetting;
                // CPU 設定的參數出來後做連結
                // 找到 Param-4
                var Param4Item = CPUParameterSetting.GetParameterById(4.ToString(), true);
                // Param-4 is watched so its value can be passed on as an
                // IoAllocationSettingWhenPowerOnMode through the UI module's delegate. Dispose
                // removes this handler under the same conditions.
                Param4Item.PropertyChanged += ParameterItem_PropertyChanged;
            }

            // 本身也是有卡的 RTU
            if (IsRTU == true &&
                UIModule.ModuleType == HWProductFunction.SCM &&
                UIModule.IsSupportExtenCard == true &&
                UIModule.CardSlotQuan == 2)
            {
                // Only slot index 1 is watched. A card chosen there receives the CPU CANopen
                // frequency from Method_NIO_Slot1_Event_ChangeFunctionCard.
                UIModule.FunctionCardManager.GetFCInfoBySlot(1).Event_ChangeFunctionCard += Method_NIO_Slot1_Event_ChangeFunctionCard;
            }
        }

        /// <summary>
        /// Copies the CPU's CANopen work frequency into StationSubInfo of every CANopen entry in
        /// the newly selected card's first network collection. Only the first dictionary entry from
        /// FirstOrDefault is touched; any other collections keep their values.
        /// </summary>
        private void Method_NIO_Slot1_Event_ChangeFunctionCard(FuncCardPortInfo fcPortInfo)
        {
            // With no subscriber the ?. yields null, which sends control to the else branch.
            string cpu_FreSet = Event_GetCPU_FCOPM_WorkFrequency?.Invoke();
            if (!(cpu_FreSet == "" || cpu_FreSet == null))
            {
                IFunctionCardBase userSelectFC = fcPortInfo.UserSelectItem;
                if (userSelectFC != null && userSelectFC.NetworkInfoManager != null)
                {
                    var firstOne = userSelectFC.NetworkInfoManager.NetworkInfoCollectionDict.FirstOrDefault();
                    // FirstOrDefault on an empty dictionary returns a default KeyValuePair whose
                    // Value is null, so this check covers a card that has no collections.
                    if (firstOne.Value != null)
                    {
                        foreach (var email in firstOne.Value)
                        {
                            if (email.FieldbusType == FieldbusType.CANopen)
                            {
                                email.StationSubInfo = cpu_FreSet;
                            }
                        }
                    }
                }
            }
            else
            {
                // Reached when the CPU frequency is null or empty. No entry is changed in that
                // case.
                HWMsg.WriteToLog("HW Function Card using item is null");
            }
        }
        /// <summary>
        /// Performs the same copy as the slot-1 handler, but with a frequency passed in by the
        /// caller. It only acts on an RTU SCM with two card slots, and ignores a null or empty
        /// frequency.
        /// </summary>
        public void Parameter_Set_CANopen_WorkFrequency(string frequency)
        {
            if (!(frequency == "" || frequency == null))
            {
                if (IsRTU == true &&
                              UIModuleInstane.ModuleType == HWProductFunction.SCM &&
                              UIModuleInstane.IsSupportExtenCard == true &&
                              UIModuleInstane.CardSlotQuan == 2)
                {
                    // Slot index 1 is the only slot whose card receives the frequency.
                    IFunctionCardBase userSelectFC = UIModuleInstane.FunctionCardManager.GetFCInfoBySlot(1).UserSelectItem;

                    // The ?. chain turns a missing card or network manager into null, so the body
                    // is skipped instead of throwing.
                    Dictionary<int, NetworkInfoCollection> CollectionDict = userSelectFC?.NetworkInfoManager?.NetworkInfoCollectionDict;
                    if (CollectionDict != null)
                    {
                        var firstOne = CollectionDict.FirstOrDefault();
                        if (firstOne.Value != null)
                        {
                            foreach (var email in firstOne.Value)
                            {
                                if (email.FieldbusType == FieldbusType.CANopen)
                                {
                                    email.StationSubInfo = frequency;
                                }
                            }
                        }
                    }

                }
            }
            
        }
        #endregion

        #region 設置 Device Type Code
        private void InitialAsDevice()
        {
            // Fixes the type code to AS_MODULE. It is set before any parameter wiring in the
            // constructor.
            this.DeviceTypeCode = PlcDeviceTypeCode.AS_MODULE;
        }
        #endregion Device Type Code

        #region Initialization
        /// <summary>
        /// 初始化所有 Function Card 的設定為 None 後再設定
        /// </summary>
        /// <param name="UIModule"></param>
        private void InitFunctionCardToNoneToParameterSettingEditor(IControllerModuleBase UIModule)
        {
            // Modules without extension card support, or without a card manager, are left
            // untouched.
            if (UIModule.IsSupportExtenCard == true &&
                UIModule.FunctionCardManager != null)
            {
                int slotQuan = UIModule.CardSlotQuan;
                // Slots run from 0 to CardSlotQuan − 1, so a two-slot AS writes Param-501 and then
                // Param-601.
                for (int i = 0; i < slotQuan; i++)
                {
                    IFunctionCardBase functionCard = UIModule.FunctionCardManager.GetFCInfoBySlot(i).GetUserSelectFunctinCard();
                    SetFCtoParameterSettingEditor(i, functionCard);
                }
            }
        }
        #endregion Initialization

        #region Property 與 Method
        /// <summary>
        /// 設備是否能加入指定 Fieldbus
        /// </summary>
        public override int? Method_Event_GetMaxRemoteRackAmountFromParameterByFieldbus(FieldbusType fieldbus, IControllerModuleBase UIModule)
        {
            // null means this module cannot take the fieldbus. That happens when it is not an AS,
            // or when neither the module itself nor the card in slot index 1 supports the
            // fieldbus.
            int? result = null;
            if (UIModule != null && UIModule.ModuleType == HWProductFunction.AS)
            {
                // AS COP模組加入FCOPM 卡
                //添加至AMC CANOpen
                if (UIModule.NetworkInfoManager.IsSupportFieldbusType(fieldbus) == true)
                {
                    // Embedded support is checked before the card. For example, CANopen on the
                    // module itself returns 15 without reading Param-615.
                    result = Parameter_GetMaxRemoteRackAmountFromParameterItemMaxValue(fieldbus, FieldbusSource.MODULE_EMBEDDED);
                }
                //添加至FC CANOpen
                else if (UIModule.IsSupportExtenCard == true &&
                    UIModule.FunctionCardManager != null)
                {
                    //預設 FCOPM 卡只會在擴充卡的 Slot 2 在 Slot 0 不考慮
                    IFunctionCardBase fcBase = UIModule.FunctionCardManager.GetFCInfoBySlot(1).GetUserSelectFunctinCard();
                    // Only the card in slot index 1 is checked, matching FUNCTION_CARD_SLOT2. A
                    // card in slot 0 never counts here.
                    if (fcBase.NetworkInfoManager != null &&
                        fcBase.NetworkInfoManager.IsSupportFieldbusType(fieldbus) == true)
                    {
                        // For CANopen this reads Param-615 through DicOfRemoteWorkParameter, so
                        // registration must already have built that map.
                        result = this.Parameter_GetMaxRemoteRackAmountFromParameterItemMaxValue(fieldbus, FieldbusSource.FUNCTION_CARD_SLOT2);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 取得 CANOpen 用途 Module 設定的 Param-623 傳輸速度波特率
        /// </summary>
        /// <returns>傳輸速率波特率</returns>
        public string Parameter_GetCPU_CANOpen_PARAM_NO_AS_FCOPM_BIT_RATE()
        {
            // Returns the display text of Param-623. It returns empty when the module is not an AS
            // or when 623 is not in the remote-work map.
            string result = "";
            if (ModuleType == HWProductFunction.AS)
            {
                #region 取得 ParameterItem 與 Value
                // When 623 is absent, FirstOrDefault gives a default pair with a null Key, which
                // the check below catches. The map itself must already exist.
                var tempItem = DicOfRemoteWorkParameter.FirstOrDefault(x => x.Value == 623).Key;
                if (tempItem != null)
                {
                    result = tempItem.BufferValueText;
                }
                #endregion

            }
            return result;
        }
        /// <summary>
        /// 取得特定的 Fieldbus 最大從站上限數 聯動 PARAM_NO_AS_FCOPM_WORK_MODE 615 最佳化用的
        /// </summary>
        private int Parameter_GetMaxRemoteRackAmountFromParameterItemMaxValue(FieldbusType fieldbus,
                                                                              FieldbusSource fieldbusSrc)
        {
            // 0 is returned for any fieldbus other than CANopen and EtherNetIP, and for CANopen
            // from any source other than the two handled below.
            int MaxSlaveCount = 0;
            switch (fieldbus)
            {
                // Custom CANOpen
                //預設 FCOPM 卡只會在擴充卡的 Slot 2 在 Slot 0 不考慮
                case FieldbusType.CANopen:
                    //添加至AMC CANOpen
                    if (fieldbusSrc == FieldbusSource.MODULE_EMBEDDED)
                    {
                        // Module-embedded CANopen has a fixed limit of 15 whatever the work mode.
                        MaxSlaveCount = 15;
                    }
                    //添加至FC CANOpen
                    else if (fieldbusSrc == FieldbusSource.FUNCTION_CARD_SLOT2)
                    {
                        // 針對 615 CANOpen 連線模式進行判斷
                        #region 取得 ParameterItem 與 Value
                        var tempItem = DicOfRemoteWorkParameter.FirstOrDefault(x => x.Value == 615).Key;
                        #endregion

                        // A missing Param-615 item passes null here, and the callee turns that
                        // into its default of 15.
                        MaxSlaveCount = this.Parameter_GetMaxRemoteRackAmountFromSetting_AS_FCOPM_WORKING_MODE(tempItem);
                    }
                    break;
                case FieldbusType.EtherNetIP:
                    // EtherNetIP has a fixed limit of 15 whatever the source.
                    MaxSlaveCount = 15;
                    break;
            }
            return MaxSlaveCount;
        }

        //! 實作 基底的抽象方法
        public override void Method_Event_ChangeFunctionCard(FuncCardPortInfo functionCardPortInfo)
        {
            // The slot's parameter is updated first. Because of that, the IP lookup below, which
            // reads the slot-1 card parameter, already sees the new card.
            SetFCtoParameterSettingEditor(functionCardPortInfo.SlotIndex, functionCardPortInfo.UserSelectItem);

            if (UIModuleInstane != null && UIModuleInstane.IsInRemoteRack && !UIModuleInstane.IsDummyModule)
            {
                if (UIModuleInstane.FieldBusType == FieldbusType.EtherNetIP)
                {
                    //如果使用者選RTU , 而且擴卡有支援而且不是DummyModule(RTU Skip Module )所加入的模組
                    if (UIModuleInstane.IsSupportExtenCard &&
                    UIModuleInstane.FunctionCardManager != null && functionCardPortInfo.UserSelectItem.ModuleName == "AS-FEN02")
                    {
                        // The IP comes from Param-64 and is empty unless the slot-1 parameter
                        // currently names AS-FEN02. The DDF is cast with as, so a DDF that is not
                        // a DeviceDescription is passed as null.
                        scmCommunicationInstance = ScmCommunication.CreateWithDdf(Parameter_GetIP_From_AS_SCM_RTU_with_FEN02(), functionCardPortInfo.UserSelectItem.DDF as DeviceDescription);
                    }
                }
            }
        }
       

        /// <summary>
        /// On an AS, a card with a nonzero ParameterID first switches the slot's mode parameter
        /// (Param-500 or Param-600) to manual set-up, then the slot's card parameter is set. An SCM
        /// only gets the card parameter. Every other module type is left unchanged.
        /// </summary>
        private void SetFCtoParameterSettingEditor(int slotIndex, IFunctionCardBase functionCard)
        {
            if (ModuleType == HWProductFunction.AS)
            {
                // ParameterID 0 is the value the sync-back treats as None. Such a card leaves the
                // mode parameter as it is.
                if (functionCard.ParameterID != 0)
                {
                    Parameter_SetFunctionCardToManualSetUp(ModuleType, slotIndex, functionCard);
                }
                Parameter_SetUsingFunctionCard(ModuleType, slotIndex, functionCard);
            }
            else if (ModuleType == HWProductFunction.SCM)
            {
                Parameter_SetUsingFunctionCard(ModuleType, slotIndex, functionCard);
            }
        }
        /// <summary>
        /// Finds the combobox entry whose value equals the card's ParameterID and writes that
        /// entry's text into BufferValueText. If the ParameterID is not in the list, nothing
        /// changes.
        /// </summary>
        private void Parameter_SetUsingFunctionCard(HWProductFunction modelType, int slotIndex, IFunctionCardBase functionCard)
        {
            string id = "";
            // The id depends on module type, RTU flag and slot. For example, AS slot 1 gives
            // Param-601 and RTU SCM slot 1 gives Param-44.
            id = Parameter_GetUsingFunctionCardParameterIDString(modelType, IsRTU, slotIndex);

            if (ParameterSetting != null)
            {
                var parameterItem = ParameterSetting.GetParameterById(id, false);
                Double ModeValue = functionCard.ParameterID;
                if (parameterItem.ComboboxItem.ContainsValue(ModeValue))
                {
                    //讀取功能卡 id
                    var result = parameterItem.ComboboxItem.FirstOrDefault(x => (Double)x.Value == ModeValue);
                    String bufferValueText = result.Key;

                    // Writing only on a real change avoids a PropertyChanged that would send a
                    // registered item through the sync-back again.
                    if (bufferValueText != parameterItem.BufferValueText)
                    {
                        parameterItem.BufferValueText = bufferValueText;
                    }
                }
            }
            else
            {
                // Reached when no parameter set is attached to this module.
                HWMsg.WriteToLog("Don't fine the parameterID = " + id + " . Fail to set up using function card in slot = " + slotIndex.ToString() + "in Module = " + UIModuleInstane.ModuleName);
            }
        }

        private String GetParameterIDStr(int parameterID)
        {
            // Builds ids in the "Param-N" form; for example, 501 becomes "Param-501".
            return "Param-" + parameterID;
        }
        /// <summary>
        /// Sets Param-500 (slot 0) or Param-600 (slot 1) to the entry whose value is 1.0, which the
        /// local name calls manual set-up. Any other slot index is logged and ignored.
        /// </summary>
        private void Parameter_SetFunctionCardToManualSetUp(HWProductFunction modelType, int slotIndex, IFunctionCardBase functionCard)
        {
            string id = "";
            if (slotIndex == 0)
            {
                id = "Param-500";
            }
            else if (slotIndex == 1)
            {
                id = "Param-600";
            }
            else
            {
                HWMsg.WriteToLog("HWConfig: function card slot index is out of range");
                return;
            }

            if (ParameterSetting != null)
            {
                var parameterItem = ParameterSetting.GetParameterById(id, false);

                if (parameterItem != null)
                {
                    Double ManualSetUp = 1.0;
                    if (parameterItem.ComboboxItem.ContainsValue(ManualSetUp))
                    {
                        //讀取模式
                        var result = parameterItem.ComboboxItem.FirstOrDefault(x => (Double)x.Value == ManualSetUp);
                        String bufferValueText = result.Key;

                        // The write is skipped when the text already matches, so no change event
                        // is raised for an unchanged mode.
                        if (bufferValueText != parameterItem.BufferValueText)
                        {
                            parameterItem.BufferValueText = bufferValueText;
                        }
                    }
                    else
                    {
                        // The mode is left as it was when 1.0 is not offered.
                        HWMsg.WriteToLog("HWConfig: function card mode is not in the list.");
                    }
                }
                else
                {
                    HWMsg.WriteToLog("Fail to get the parameter item by the ID " + id + "of " + Name);
                }
            }
        }
        private String Parameter_GetUsingFunctionCardParameterIDString(HWProductFunction moduleType, bool isRTU, int slotIndex)
        {
            // Mapping: AS slot 0 → Param-501, slot 1 → Param-601. SCM slot 0 → Param-0; SCM slot 1
            // → Param-44 in an RTU, Param-20 otherwise. Any other slot or module type gives an
            // empty string plus a log entry.
            string id = "";
            // The switch reads UIModuleInstane.ModuleType, not the moduleType argument, so the
            // argument does not affect the result.
            switch (UIModuleInstane.ModuleType)
            {
                case HWProductFunction.AS:
                    if (slotIndex == 0) id = "Param-501";
                    else if (slotIndex == 1) id = "Param-601";
                    break;
                case HWProductFunction.SCM:
                    if (isRTU == true)
                    {
                        if (slotIndex == 0) id = "Param-0";
                        else if (slotIndex == 1) id = "Param-44";
                    }
                    else if (isRTU == false)
                    {
                        if (slotIndex == 0) id = "Param-0";
                        else if (slotIndex == 1) id = "Param-20";
                    }
                    break;
            }

            if (id == "")
            {
                HWMsg.WriteToLog("HWConfig: function card slot index is out of range");
            }
            return id;
        }
        /// <summary>
        /// 記錄一下 AS 或 AS-SCM HW 用來連動 Function Card, 用來做更新的參數清單
        /// </summary>
        public override void Method_RegisterParameterItemValueChange(bool registerOrUngegister)
        {
            // Registration unhooks first, so calling it twice still leaves one subscription per
            // item. It then rebuilds both maps from the current ParameterSetting and hooks them.
            // Unregistration unhooks and empties the maps but keeps the objects.
            if (registerOrUngegister == true)
            {
                // 先取消 註冊 後, 再做獨立的註冊 (避免註冊到兩次)
                RegOrUnRegisterParameterItemValueChange(false);

                // 先清除後再設定  
                if (DicOfFunctionCardParameter != null)
                {
                    // Clearing happens after the unhook, because the unhook walks these same
                    // entries to remove the handler.
                    DicOfFunctionCardParameter.Clear();
                }
                // Rebuilding here picks up a ParameterSetting that was replaced since the last
                // registration.
                DicOfFunctionCardParameter = GetFunctionCardParameterItemDic(ParameterSetting, UIModuleInstane);

                // This map is empty unless the UI module is a non-dummy AS with a parameter set.
                DicOfRemoteWorkParameter = GetRemoteWorkParameterItemDic(ParameterSetting, UIModuleInstane);

                // 再做註冊
                RegOrUnRegisterParameterItemValueChange(true);
            }
            else if (registerOrUngegister == false)
            {
                // 全部取消註冊
                RegOrUnRegisterParameterItemValueChange(false);
                // The maps are emptied only after every handler has been detached.
                if (DicOfFunctionCardParameter != null)
                {
                    DicOfFunctionCardParameter.Clear();
                }
                if (DicOfRemoteWorkParameter != null)
                {
                    DicOfRemoteWorkParameter.Clear();
                }
            }
        }

        private Dictionary<IParameterItem, int> GetRemoteWorkParameterItemDic(PlcParameterSetting parameterEditor, IControllerModuleBase uiModule)
        {
            // Returns an empty map unless the UI module is a non-dummy AS and a parameter set is
            // given. Numbers not found in the set are skipped.
            Dictionary<IParameterItem, int> result = new Dictionary<IParameterItem, int>();
            // 先清除先前資料
            result.Clear();

            //范例  () = (key = ParameterItem , Value = Param-XXX 之 XXX)
            //(Parameter_615 , 615)
            List<int> allRemoteWorkParamList = new List<int>();
            // Lookups elsewhere find 615 as the work mode and 623 as the bit rate. The order of
            // this list only sets the order in which handlers are attached.
            allRemoteWorkParamList.Add(615);
            allRemoteWorkParamList.Add(617);
            allRemoteWorkParamList.Add(625);
            allRemoteWorkParamList.Add(623);
            allRemoteWorkParamList.Add(616);

            if (uiModule != null &&
                !uiModule.IsDummyModule &&
                uiModule.ModuleType == HWProductFunction.AS &&
                parameterEditor != null)
            {
                foreach (var RemoteWorkParamNo in allRemoteWorkParamList)
                {
                    // Looked up by bare number with true, the same form used for Param-4 and
                    // Param-64.
                    var tempParameterItem = parameterEditor.GetParameterById((RemoteWorkParamNo).ToString(), true);
                    if (tempParameterItem != null)
                    {
                        result.Add(tempParameterItem, RemoteWorkParamNo);
                    }
                }
            }

            return result;
        }
        private Dictionary<IParameterItem, int> GetFunctionCardParameterItemDic(PlcParameterSetting parameterEditor, IControllerModuleBase uiModule)
        {
            // Produces one entry per slot, keyed by the slot's card parameter; for example, a
            // two-slot AS yields Param-501 → 0 and Param-601 → 1. The map is empty for dummy
            // modules and for modules without extension card support.
            Dictionary<IParameterItem, int> result = new Dictionary<IParameterItem, int>();
            // 先清除先前資料
            result.Clear();

            //范例  () = (key = ParameterItem , Value = 插槽索引)
            //(Parameter_501 , 0)

            if (uiModule != null &&
                !uiModule.IsDummyModule &&
                uiModule.IsSupportExtenCard == true)
            {
                //    列出所有 Parameter , 然後再 Register 進去
                int SlotQuan = uiModule.CardSlotQuan;
                for (int i = 0; i < SlotQuan; i++)
                {
                    var id = "";

                    // This object's IsRTU is used, so an SCM maps slot 1 to Param-44 in an RTU and
                    // to Param-20 otherwise.
                    id = Parameter_GetUsingFunctionCardParameterIDString(uiModule.ModuleType, IsRTU, i);

                    if (parameterEditor != null)
                    {
                        var tempParameterItem = parameterEditor.GetParameterById(id, false);
                        if (tempParameterItem != null)
                        {
                            result.Add(tempParameterItem, i);
                        }
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Attaches or detaches the single shared handler on every key of both maps. With a
        /// standard event, removing a handler that is not attached does nothing, so the
        /// unhook-first step in registration is harmless.
        /// </summary>
        private void RegOrUnRegisterParameterItemValueChange(bool RegisterOrUnRegister)
        {
            if (DicOfFunctionCardParameter != null &&
                DicOfFunctionCardParameter.Count() != 0)
            {
                foreach (var item in DicOfFunctionCardParameter)
                {
                    var tempParamItem = item.Key;
                    if (RegisterOrUnRegister == true)
                    {
                        tempParamItem.PropertyChanged += ParameterItem_PropertyChanged;
                    }
                    else
                    {
                        tempParamItem.PropertyChanged -= ParameterItem_PropertyChanged;
                    }
                }
            }
            if (DicOfRemoteWorkParameter != null &&
                DicOfRemoteWorkParameter.Count() != 0)
            {
                foreach (var item in DicOfRemoteWorkParameter)
                {
                    var tempParamItem = item.Key;
                    if (RegisterOrUnRegister == true)
                    {
                        tempParamItem.PropertyChanged += ParameterItem_PropertyChanged;
                    }
                    else
                    {
                        tempParamItem.PropertyChanged -= ParameterItem_PropertyChanged;
                    }
                }
            }
        }
        /// <summary>
        /// Keeps, in order, every char outside U+4E00–U+9FFF, the CJK Unified Ideographs block. For
        /// example, "AS-FCOPM 卡" becomes "AS-FCOPM " with the space kept.
        /// </summary>
        private string DeleteChineseWord(string str)
        {
            var result = str;
            result = string.Empty;
            var arrs = str.ToCharArray(); // 以逐字切割的方式轉成陣列
            for (int i = 0; i < arrs.Length; i++)
            {
                // 只保留非中文的字元
                if (arrs[i] < 0x4e00 || arrs[i] > 0x9fff) result += arrs[i];
            }
            return result;
        }
        /// <summary>
        /// Turns a changed slot parameter back into a card choice. It decides None from the
        /// combobox value, trims the display text down to the model name, then picks the matching
        /// card from that slot's support list.
        /// </summary>
        private void ParameterItem_FunctionCardSetting_SyncBack(IParameterItem parameterItem)
        {
            if (UIModuleInstane == null)
            {
                HWMsg.WriteToLog("UIModule Instance is null. Name = " + this.Name);
                return;
            }
            try
            {
                // Items that are not keys are ignored. Param-500 and Param-600 are routed here but
                // are never keys, so their changes do nothing in this method.
                bool checkID = DicOfFunctionCardParameter.ContainsKey(parameterItem);
                // isNone starts true, so text missing from the combobox, or a value that does not
                // parse as an integer, selects the None item.
                bool isNone = true;

                if (checkID == true)
                {
                    var bufferValText = parameterItem.BufferValueText.ToString();
                    if (parameterItem.ComboboxItem.ContainsKey(bufferValText))  // 防止 Parameter_139 中傳來的模組清單沒有此卡, 造成設定功能卡 Fail, 最後導致 RTU + CPU 兩模組, 瀏覽的控制器型號不同(2020/08/26)
                    {
                        var tempParamValueText = -1;
                        // The value goes through ToString and int.TryParse; for example, a double
                        // 3.0 prints as "3" and parses. 0 means None and any other integer means a
                        // real card.
                        if (int.TryParse(parameterItem.ComboboxItem[bufferValText].ToString(), out tempParamValueText))
                        {
                            if (tempParamValueText == 0)
                            {
                                isNone = true;
                            }
                            else
                            {
                                isNone = false;
                            }
                        }
                    }

                    // Only the text before the first space is kept; for example, "AS-FCOPM
                    // (CANopen)" becomes "AS-FCOPM".
                    if (bufferValText.Contains(" "))
                    {
                        int NPos = bufferValText.IndexOf(" ");
                        bufferValText = bufferValText.Remove(NPos, bufferValText.Length - NPos);
                    }
                    // A bare "0" is renamed None, but the choice between None and a real card was
                    // already made through isNone.
                    if (bufferValText == "0")
                    {
                        bufferValText = "None";
                    }
                    #region 累加遮掉中文, Bug 1903 (2018/09/08)
                    // Chinese characters are stripped after the trim, so a label with no space,
                    // such as "AS-FCOPM卡", still reduces to the model name.
                    bufferValText = DeleteChineseWord(bufferValText);
                    #endregion
                    // The slot index comes from the registration map, e.g. 1 for Param-601.
                    var slotIndex = DicOfFunctionCardParameter[parameterItem];
                    if (UIModuleInstane != null && UIModuleInstane.FunctionCardManager != null)
                    {
                        var fcPortInfo = UIModuleInstane.FunctionCardManager.GetFCInfoBySlot(slotIndex);
                        if (fcPortInfo != null)
                        {
                            IFunctionCardBase functionCardBase = null;
                            if (isNone)
                            {
                                functionCardBase = fcPortInfo.GetNoneItemInSupportList();
                            }
                            else
                            {
                                // The card is matched by the trimmed model name within that slot's
                                // support list only.
                                functionCardBase = fcPortInfo.GetFCFromSupportList(bufferValText);
                            }

                            if (functionCardBase != null)
                            {
                                //bug 1732
                                if (functionCardBase != fcPortInfo.GetUserSelectFunctinCard())
                                {
                                    fcPortInfo.SetUserSelectFunctinCard(functionCardBase);
                                }
                            }
                            else
                            {
                                // When no card matches, the failure is recorded in
                                // iSCheckFieldbusSelectCorrect for the CheckFieldbusTemp case, and
                                // otherwise only logged. Either way the slot keeps its previous
                                // card.
                                if (iSUsingInCheckFieldbusTempModule == true) // 都沒有找到可用的卡才需要將此旗標修改
                                {
                                    iSCheckFieldbusSelectCorrect = false;
                                }
                                else
                                {
                                    // 原本的參數集中沒有 Function Card
                                    // 原參數集沒給值, 一律當作 None , 因為參數集中沒有 None 的值
                                    HWMsg.WriteToLog("ParameterItem_FunctionCardSetting_SyncBack fail to find card = " + bufferValText + " from id = " + parameterItem.Id + " in the support list of  module name = " + UIModuleInstane.ModuleName + " in slot " + slotIndex);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, such as a card manager member returning null, is logged and
                // swallowed, so the property change that triggered this still completes.
                HWMsg.WriteToLog(e.ToString());
            }
        }
        /// <summary>
        /// A single handler serves every watched item. Only BufferValueText changes count, and the
        /// item's Id chooses the action.
        /// </summary>
        private void ParameterItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var parameterItem = sender as IParameterItem;
            if (parameterItem != null && e.PropertyName == "BufferValueText")
            {
                // Slot mode and card ids of both AS and SCM go to the sync-back, which only acts
                // on the ids registered as keys.
                if (parameterItem.Id == "Param-500" ||
                    parameterItem.Id == "Param-501" ||
                    parameterItem.Id == "Param-600" ||
                    parameterItem.Id == "Param-601" ||
                    parameterItem.Id == "Param-0" ||
                    parameterItem.Id == "Param-20" ||
                    parameterItem.Id == "Param-44"
                   )
                {
                    ParameterItem_FunctionCardSetting_SyncBack(parameterItem);
                }
                else if (parameterItem.Id == "Param-615")
                {
                    // A work-mode change recomputes the CANopen slave limit and raises
                    // Event_ChangeCANOpen_MaxRemoteRackAmount.
                    Parameter_Change_AS_FCOPM_WORKING_MODE(parameterItem);
                }
                else if (parameterItem.Id == "Param-617" || parameterItem.Id == "Param-625")
                {
                    //注意限制 AS-FCOPM 模式功率
                }
                else if (parameterItem.Id == "Param-623")
                {
                    // The new rate is read back through the remote-work map rather than from the
                    // sender. The event fires only when the rate differs from the cached text, and
                    // the cache is updated afterwards.
                    string cpu_FreSet = Parameter_GetCPU_CANOpen_PARAM_NO_AS_FCOPM_BIT_RATE();

                    if (FCOPM_WorkFrequency_CPU != cpu_FreSet)
                    {
                        this.Event_ToUpdateRTUFreqDueCPUFreqIsChange?.Invoke(cpu_FreSet);
                        FCOPM_WorkFrequency_CPU = cpu_FreSet;
                    }
                }
                else if (parameterItem.Id == "Param-4")
                {
                    var plcParameter = parameterItem as PlcParameter;
                    if (plcParameter != null && UIModuleInstane.DdfIoAllocationSettingWhenPowerOnChanged != null)
                    {
                        // BufferValue is cast to int and then to the enum, so it must hold a
                        // number for the cast to succeed.
                        IoAllocationSettingWhenPowerOnMode value = (IoAllocationSettingWhenPowerOnMode)(int)plcParameter.BufferValue;

                        UIModuleInstane.DdfIoAllocationSettingWhenPowerOnChanged.Invoke(value);
                    }
                }
            }
        }
        /// <summary>
        /// 依 IOScan 掃描到的值設定 AS-FCOPM 工作模式 (Param-615), 並更新最大從站數
        /// </summary>
        public void Parameter_Set_AS_FCOPM_WORKING_MODE_FromIOScan(int scanValue)
        {
            // Raises the limit for the mode that is current before the scan, then writes the
            // scanned mode. If that write raises PropertyChanged, the work-mode handler then sends
            // the limit for the new mode.
            try
            {
                #region 取得 ParameterItem 與 Value
                // A missing 615 gives a null key, and Dictionary.ContainsKey(null) throws
                // ArgumentNullException, which the catch below logs.
                var WorkModeItem = DicOfRemoteWorkParameter.FirstOrDefault(x => x.Value == 615).Key;
                #endregion

                if (DicOfRemoteWorkParameter.ContainsKey(WorkModeItem))//進行 IOScan 判斷速度先全部通通印出來
                {
                    int maxRemoteRackAmount = Parameter_GetMaxRemoteRackAmountFromSetting_AS_FCOPM_WORKING_MODE(WorkModeItem);
                    //執行 IoScan 之檢查與改值
                    Event_ChangeCANOpen_MaxRemoteRackAmount?.Invoke(maxRemoteRackAmount, this.UIModuleInstane);

                    //執行設備所有模式之參數設定功能 Begin
                    //由於IOScan 前需設計好才會針對 - 進行設計 , 在IOScan如果有錯則修正
                    //  - 自動鎖定機制 (找掃描到設備的的設備模式)
                    var targetMode = WorkModeItem.ComboboxItem.FirstOrDefault(x => x.Value.ToString() == scanValue.ToString()).Key;
                    // The scan value is compared with each combobox value's string form; for
                    // example, scanValue 1 matches a stored 1 or 1.0. When nothing matches, the
                    // mode is left unchanged.
                    if (targetMode != null)
                    {
                        WorkModeItem.BufferValueText = targetMode;
                    }
                }

            }
            catch (Exception e)
            {
                HWMsg.WriteToLog(e.ToString());
            }
        }

        /// <summary>
        /// 連動 Remote 模式 Parameter 615, 模式變更時更新最大從站數
        /// </summary>
        /// <param name="parameterItem"></param>
        private void Parameter_Change_AS_FCOPM_WORKING_MODE(IParameterItem parameterItem)
        {
            if (UIModuleInstane == null)
            {
                HWMsg.WriteToLog("UIModuleInstane is null. Name = " + this.Name);
                return;
            }
            try
            {
                // Only items held in the remote-work map are handled, so Param-615 from an
                // unregistered parameter set is ignored.
                if (this.DicOfRemoteWorkParameter.ContainsKey(parameterItem))
                {
                    var tempStr = parameterItem.BufferValueText.ToString();

                    // Text equal to the last handled mode is skipped, so the limit event fires
                    // once per actual mode change.
                    if (tempStr != FCOPM_WorkMode_CPU) // 避免相同設定情況會出現的下拉頁顯示 All 的 Bug (2021/05/31)
                    {
                        int maxRemoteRackAmount = Parameter_GetMaxRemoteRackAmountFromSetting_AS_FCOPM_WORKING_MODE(parameterItem);
                        //執行 IoScan 之檢查與改值
                        Event_ChangeCANOpen_MaxRemoteRackAmount?.Invoke(maxRemoteRackAmount, this.UIModuleInstane);

                        // The cache is updated only after the event has been raised for the new
                        // mode.
                        FCOPM_WorkMode_CPU = tempStr;
                    }
                }
            }
            catch (Exception e)
            {
                HWMsg.WriteToLog(e.ToString());
            }
        }

        /// <summary>
        /// Maps Param-615's combobox value to a mode and a slave limit: 0 → General_Automation with
        /// 15, 1 → CNC_Automation with 7, 2 → Temp_Automation with 0, 3 → Big_Chuckle_Automation
        /// with 7. A null item, unknown text or any other value returns 15 and leaves
        /// AS_CANOPEN_WORK_MODE unchanged.
        /// </summary>
        private int Parameter_GetMaxRemoteRackAmountFromSetting_AS_FCOPM_WORKING_MODE(IParameterItem parameterItem)
        {
            //取得 Slave 數量
            int result = 15;
            if (parameterItem != null)
            {
                var parameterItemValue = parameterItem.BufferValueText.ToString();
                if (parameterItem.ComboboxItem.ContainsKey(parameterItemValue))
                {
                    //讀取模式
                    var pageItems = parameterItem.ComboboxItem.FirstOrDefault(x => x.Key == parameterItemValue);//3G Parameter 物件
                    // The value is compared as a string, so a double 1.0 prints as "1" and matches
                    // case "1".
                    switch (pageItems.Value.ToString())
                    {
                        case "0":
                            AS_CANOPEN_WORK_MODE = HWinfo.ENUM_AS_FCOPM_WORK_MODE.General_Automation;
                            result = 15;
                            break;
                        case "1":
                            AS_CANOPEN_WORK_MODE = HWinfo.ENUM_AS_FCOPM_WORK_MODE.CNC_Automation;
                            result = 7;
                            break;
                        case "2":
                            AS_CANOPEN_WORK_MODE = HWinfo.ENUM_AS_FCOPM_WORK_MODE.Temp_Automation;
                            result = 0;
                            break;
                        case "3":
                            AS_CANOPEN_WORK_MODE = HWinfo.ENUM_AS_FCOPM_WORK_MODE.Big_Chuckle_Automation;
                            result = 7;
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 將 AS-FCOPM 工作模式設回預設值 (AS_REMOTE)
        /// </summary>
        public void Parameter_Set_AS_FCOPM_WORKING_MODE_ToDefault_AS_REMOTE()
        {
            // Acts only on an AS. It finds the combobox entry whose value prints as "0" and writes
            // its text into Param-615 when different. With no such entry it logs and leaves the
            // mode as is.
            if (UIModuleInstane != null && UIModuleInstane.ModuleType == HWProductFunction.AS)
            {
                #region 取得 ParameterItem 與 Value
                var WorkModeItem = DicOfRemoteWorkParameter.FirstOrDefault(x => x.Value == 615).Key;
                #endregion

                if (WorkModeItem != null)
                {
                    String defaultValue = "0";

                    var targetMode = "";
                    //執行設備所有模式之參數設定功能 Begin

                    var result = false;

                    //讀取模式
                    var pageItems = WorkModeItem.ComboboxItem; //3G Parameter 物件
                    foreach (var item in pageItems)
                    {
                        if (item.Value.ToString() == defaultValue)  //這邊只去過濾界面上 PC-PLC 的設定
                        {
                            targetMode = item.Key;
                            result = true;//有成功找到模式
                            break;
                        }
                    }
                    
                    if (result == true)
                    {
                        // Skipping an equal write avoids a PropertyChanged that would rerun the
                        // work-mode handler for no change.
                        if (targetMode != WorkModeItem.BufferValueText)
                        {
                            WorkModeItem.BufferValueText = targetMode;
                        }
                    }
                    else
                    {
                        HWMsg.WriteToLog("HWConfig: ASFCOPM mode is not in the support list. Value = " + defaultValue);
                    }
                }
            }
        }

        private void Parameter_SetUsingFunctionCardByParameterIDStr(string parameterIDStr, int fcSettingValue)
        {
            // 1. 如果 AS 不支援 Function Card 單卡模式, 卡必為 0 號卡比較沒問題, RTU 插卡模式應該設定 Param 44 無誤
            // 2. 如果 AS 支援 Function Card 但卡只有 1 張, 卡槽可能在 0 也可能在 1 號 -> 找到設定中的卡號比較好
            // 3. 如果 AS 支援 Function Card 有 2 張, 卡槽就是在 0, 1 號 -> 比較好一點 (2021/04/12)
            if (UIModuleInstane?.IsSupportExtenCard == false)
            {
                return;
            }
            // -1 is treated as 0, so it selects the entry whose value is 0.
            if (fcSettingValue == -1)
            {
                fcSettingValue = 0;
            }
            if (this.ParameterSetting == null)
            {
                return;
            }
            // The lookup uses the full "Param-N" id with false, unlike the bare-number lookups.
            var parameterItem = ParameterSetting.GetParameterById(parameterIDStr, false);
            if (parameterItem == null)
            {
                HWMsg.WriteToLog("Fail to get the parameterItem by parameterIDStr = " + parameterIDStr + " Module Name = " + UIModuleInstane?.ModuleName);
                return;
            }
            var expectValue = (double)fcSettingValue;

            //讀取 Parameter-0 ~ 4 設定用 Function Card (對齊原本功能卡型號 ID 定義)
            foreach (var item in parameterItem.ComboboxItem)
            {
                var Value = item.Value;

                double fcId;
                // Only entries whose value is a boxed double can match. Ints or strings in the
                // combobox are skipped, so the parameter falls back to its default.
                if (Value is double)
                {
                    fcId = (double)Value;
                    if (fcId == expectValue)
                    {
                        // 找到想要的 Function Card => 離開此函數
                        if (parameterItem.BufferValueText != item.Key)
                        {
                            parameterItem.BufferValueText = item.Key;
                        }
                        return;
                    }
                }
            }
            // Reached only when no entry matched. The parameter is reset to its default text
            // before the warning is posted.
            var defalutValue = parameterItem.DefaultValueText;
            if (parameterItem.BufferValueText != defalutValue)
            {
                parameterItem.BufferValueText = defalutValue;
            }

            // The prefix reads like "[<remote group> - 2 (3)] " in a remote rack, or "[<CPU group>
            // (3)] " otherwise. It becomes "[---] " when there is no UI module.
            StringBuilder sb = new StringBuilder();
            sb.Append('[');
            if (UIModuleInstane == null)
            {
                sb.Append("---");
            }
            else
            {
                if (UIModuleInstane.IsInRemoteRack)
                {
                    sb.Append(Language.HWC_TBL_REMOTE_GROUP).Append(" - ").Append(UIModuleInstane.IdxOfRack);
                }
                else
                {
                    sb.Append(Language.HWC_TBL_CPU_GROUP);
                }
                sb.Append(" (").Append(UIModuleInstane.ExtensionNo).Append(')');
            }

            // A PlcParameter shows its group before its description, as "Group > Description".
            // Other items show only the description.
            var parameterPath = parameterItem is PlcParameter plcItem ? plcItem.ParameterGroup.Name + " > " + parameterItem.Description : parameterItem.Description;
            sb.Append("] ").Append(string.Format(Language.HWC_IOSCAN_MODULE_PARAMETER_FALLBACK, parameterPath));
            UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.HwConfiguration,
                                                        ErrorListItemType.Warning,
                                                        sb.ToString(),
                                                        Language.BOP_HWconfig,
                                                        this.Name, string.Empty);

            // Opens the hardware-configuration error list so the fallback warning is visible.
            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.HwConfiguration);
        }
        public void Parameter_SetCPUUsingFunctionCard(int idx_card1,int idx_card2,int FCOPMWorkingMode)
        {
            String id = "";
            id = GetParameterIDStr(501);

            // 寫 CPU Item 的 Card
            foreach (var fcPortInfo in UIModuleInstane.FunctionCardManager.FCList)
            {
                // Searches each slot's support list in turn for a card with ParameterID equal to
                // idx_card1, and stops at the first slot that has one.
                var fcBase = fcPortInfo.SupportList.FirstOrDefault(x => x.ParameterID == idx_card1);
                if (fcBase != null)
                {
                    if (!FuncCardPortInfo.FuncCardNeed2SlotList.Contains(fcBase.ModuleName))
                    {
                        break;
                    }
                    else
                    {
                        // If that card's model name is in FuncCardNeed2SlotList, slot 0 is written
                        // as 0 instead of the card value.
                        idx_card1 = 0;
                        break;
                    }
                }
            }

            // Slot 0 (Param-501) is written before slot 1 (Param-601), each through the same
            // lookup with default fallback.
            Parameter_SetUsingFunctionCardByParameterIDStr(id, idx_card1);

            id = GetParameterIDStr(601);
            Parameter_SetUsingFunctionCardByParameterIDStr(id, idx_card2);
        }

        /// <summary>
        /// AS 前製設定 PARAM_NO_2_FUNCTION_1 & PARAM_NO_2_FUNCTION_2 功能卡不會影響 AS 連接功能 (沒有 Fieldbus(比較接近 Slient Slave , 獨立的 Slave))
        /// </summary>
        public void Parameter_Set_AS_SCM_UsingFunctionCard(bool isInRTU, int idx_card1, int idx_card2)
        {
            // Acts only on an SCM with extension card support. Slot 0 gets idx_card1 and slot 1
            // gets idx_card2. The isInRTU argument picks Param-0/Param-44 or Param-0/Param-20.
            if (ModuleType == HWProductFunction.SCM &&
                UIModuleInstane != null && UIModuleInstane.IsSupportExtenCard)
            {
                //插槽 1 的 功能卡設定 
                String id = "";
                id = Parameter_GetUsingFunctionCardParameterIDString(ModuleType, isInRTU, 0);
                Parameter_SetUsingFunctionCardByParameterIDStr(id, idx_card1);

                //插槽 2 的 功能卡設定
                id = Parameter_GetUsingFunctionCardParameterIDString(ModuleType, isInRTU, 1);
                Parameter_SetUsingFunctionCardByParameterIDStr(id, idx_card2);
            }
        }
        /// <summary>
        /// 取得設定的 Fieldbus, AS-SCM 因外插 Fieldbus 的關係, 因此會需要這個函數以取得外插欄位 (2021/04/12)
        /// </summary>
        /// <returns></returns>
        public FieldbusType GetIsWhichFieldbusFrom_AS_SCM_RTU()
        {
            // Reads the slot-1 card parameter using the RTU id Param-44 and maps its model text:
            // AS-FEN02 → EtherNetIP, AS-FCOPM → CANopen. Any other text gives UnKnown, and so does
            // an item that is not registered.
            FieldbusType isWhichFieldbus = FieldbusType.UnKnown;
            if (ModuleType == HWProductFunction.SCM &&
                UIModuleInstane != null && UIModuleInstane.IsSupportExtenCard)
            {
                //插槽 2 的 功能卡設定
                String id = "";
                id = Parameter_GetUsingFunctionCardParameterIDString(ModuleType, true, 1);
                if (ParameterSetting != null)
                {
                    var parameterItem = ParameterSetting.GetParameterById(id, false);

                    //讀取功能卡設定 Parameter-0
                    if (DicOfFunctionCardParameter.ContainsKey(parameterItem))
                    {
                        var bufferStr = parameterItem.BufferValueText.ToString();
                        // Chinese is stripped here before the space trim. For text like "AS-FEN02
                        // 卡" the result is "AS-FEN02" in either order.
                        bufferStr = DeleteChineseWord(bufferStr);
                        if (bufferStr.Contains(" "))
                        {
                            int NPos = bufferStr.IndexOf(" ");
                            bufferStr = bufferStr.Remove(NPos, bufferStr.Length - NPos);
                        }
                        // A "0" becomes None, which maps to UnKnown like any other unlisted name.
                        if (bufferStr == "0")
                        {
                            bufferStr = "None";
                        }
                        if (bufferStr == "AS-FEN02")
                        {
                            isWhichFieldbus = FieldbusType.EtherNetIP;
                        }
                        else if (bufferStr == "AS-FCOPM")
                        {
                            isWhichFieldbus = FieldbusType.CANopen;
                        }
                    }
                }
            }
            return isWhichFieldbus;
        }
        /// <summary>
        /// 取得設定的 IP AS-SCM 因外插 Fieldbus 的關係, 因此會需要這個函數以取得外插欄位 (2021/04/12)
        /// </summary>
        /// <returns></returns>
        public string Parameter_GetIP_From_AS_SCM_RTU_with_FEN02()
        {
            // Returns Param-64's display text only when slot 1 holds AS-FEN02, and an empty string
            // otherwise. It depends on the card map through GetIsWhichFieldbusFrom_AS_SCM_RTU.
            var result = string.Empty;
            if (this.ParameterSetting == null)
            {
                return result;
            }
            if (this.GetIsWhichFieldbusFrom_AS_SCM_RTU() == FieldbusType.EtherNetIP)
            {
                var Parameter_NO_2_IP_COUNT_1 = this.ParameterSetting.GetParameterById(64.ToString(), true);
                if (Parameter_NO_2_IP_COUNT_1 != null)
                {
                    result = Parameter_NO_2_IP_COUNT_1.BufferValueText;
                }
            }
            return result;
        }
        /// <summary>
        /// 產生 AS 可以看到的所有參數 (AS)
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, IParameterItem> GetNetworkItemListFromParameter()
        {
            // Flattens every group of the parameter set into one map keyed by Address. Add throws
            // if two parameters share an address.
            var dict = new Dictionary<int, IParameterItem>();
            foreach (var subPath in this.ParameterSetting.GetGroupNamePathList())
            {
                var group = this.ParameterSetting.GetGroupbyNamePath(subPath);
                if (group != null)
                {
                    foreach (var item in group.Parameters)
                    {
                        dict.Add(item.Address, item);
                    }
                }
            }
            return dict;
        }
        #endregion

        #region IDisposable Support
        // 偵測多餘的呼叫
        private bool disposedValue = false;

        /// <summary>
        /// The body runs once. It unhooks the handlers while the maps still hold their items, drops
        /// both maps, removes the Param-4 handler on an AS, then disposes the base. The finalizer
        /// takes the same path, because disposing is not checked.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // 釋放功能卡 Parameter 清單
                if (DicOfFunctionCardParameter != null)
                {
                    // 先取消註冊
                    RegOrUnRegisterParameterItemValueChange(false);
                    // The unhook comes before Clear because it walks the map entries; clearing
                    // first would leave those items subscribed.
                    DicOfFunctionCardParameter.Clear();
                    DicOfFunctionCardParameter = null;
                }
                if (DicOfRemoteWorkParameter != null)
                {
                    // Its items were already unhooked by the call above, which covers both maps.
                    DicOfRemoteWorkParameter.Clear();
                    DicOfRemoteWorkParameter = null;
                }
                if (ParameterSetting != null &&
                UIModuleInstane != null &&
                UIModuleInstane.ModuleType == HWProductFunction.AS)
                {
                    var Param4Item = ParameterSetting.GetParameterById(4.ToString(), true);
                    // Removes the handler the constructor attached to Param-4 for an AS CPU.
                    Param4Item.PropertyChanged -= ParameterItem_PropertyChanged;
                }

                // The base cleanup runs after this class has detached its own handlers.
                base.Dispose();

                // Setting the flag last means a later call skips the whole body.
                disposedValue = true;
            }
        }

        // 僅當上方的 Dispose(bool disposing) 具有會釋放非受控資源的程式碼時，才覆寫完成項。
        ~ASModule()
        {
            // 請勿變更這個程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 中。
            Dispose(false);
        }

        /// <summary>
        /// Hides the base Dispose, so a call through an ASModule reference runs the cleanup above.
        /// A call through a PLCModuleBase reference reaches the base method instead.
        /// </summary>
        public new void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
