/*
 * Builds one node of an AH station's project tree: it picks the node's state icon from its kind
 * and the current skin, and it builds the node's right-click menu from its kind, the UI state and
 * the station's node operator. GetBarItemLinks is the entry point. It hands off to per-kind
 * builders, which append items to the inherited _barItemLinks collection. A Paste item is offered
 * only when a dry-run paste (forReal false) through the operator succeeds. Every button carries a
 * BarButtonActionType tag, and every click goes to one handler, which passes the tag and this
 * node's ids to Notify_BarButtonClick.
 */
#region Using directives

using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using static SolsaVel.Common.Utility.ExternalExecute;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.IProjectTreeManager;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;
using SolsaVel.Network;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.ProjectTreeManager.Core.Properties;
using SolsaVel.Station;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

#endregion

namespace SolsaVel.ProjectTreeManager.AH
{
    /// <summary>
    /// One node type serves station folders, hardware configuration folders, rack folders and
    /// slots; NodeType picks which icon and menu apply.
    /// </summary>
    public class AHProjectTreeCustomNode : StationProjectTreeCustomNodeBase
    {
        /// <summary>
        /// Set by the owner of the node to receive menu clicks; while it is null, clicks are
        /// dropped silently because the handler invokes it with a null-conditional call.
        /// </summary>
        public Action<BarButtonEventArgs> Notify_BarButtonClick;
        /// <summary>
        /// Used on every menu build to look up the operator for the station's master node, so menus
        /// always reflect the operator's current state.
        /// </summary>
        private readonly StationBase _station;

        /// <summary>
        /// station must not be null, because station.Id is read for the base constructor before the
        /// body runs; slotIndex is nullable and is passed as is to the operator's slot lookups and
        /// paste calls.
        /// </summary>
        public AHProjectTreeCustomNode(Guid parentId, string name, AHStationNodeType type, StationBase station, Guid nodeId, Guid rackId,
            Guid moduleId, int? slotIndex) : base(parentId, name, station.Id)
        {
            _station = station;
            NodeType = type;
            NodeId = nodeId;
            RackId = rackId;
            ModuleId = moduleId;
            SlotIndex = slotIndex;

            // Rack folders for any rack other than the main module's rack start collapsed; all
            // other nodes keep the base default for ExpandedAtInitial.
            if (type == AHStationNodeType.RackFolder && !_station.MasterNode.IsMainModuleRack(rackId))
            {
                base.ExpandedAtInitial = false;
            }
        }

        public AHStationNodeType NodeType { get; }
        public Guid NodeId { get; }
        public Guid RackId { get; }
        /// <summary>
        /// The only settable id; Guid.Empty (default) marks an empty slot, which both StateImage
        /// and CreatePopupMenu_Slot test, and the click handler reads the current value when it
        /// fires.
        /// </summary>
        public Guid ModuleId { get; set; }
        public int? SlotIndex { get; }

        /// <summary>
        /// Recomputed on every read from NodeType and the skin setting, so a skin change shows up
        /// without rebuilding the node; some dark resources go through ToBitmap first.
        /// </summary>
        public override Image StateImage
        {
            get
            {
                switch (NodeType)
                {
                    case AHStationNodeType.StationFolder:
                        return EnvironmentSettingInfo.Instance.GeneralInfo.Skin == EnvironmentSettingThemeStyle.Dark ? Resources.BOP_Device_EXOn_dark_128x128.ToBitmap() : Resources.BOP_Device_ExOff_light_128x128;
                    case AHStationNodeType.HardwareConfigurationFolder:
                        return EnvironmentSettingInfo.Instance.GeneralInfo.Skin == EnvironmentSettingThemeStyle.Dark ? Resources.HWC_HWConfig_dark_128x128.ToBitmap() : Resources.HWC_HWConfig_light_128x128;
                    case AHStationNodeType.RackFolder:
                        return EnvironmentSettingInfo.Instance.GeneralInfo.Skin == EnvironmentSettingThemeStyle.Dark ? Resources.HWC_Module_dark_128x128 : Resources.HWC_Module_light_128x128;
                    // Slots show a slot image while empty and a device image once ModuleId is set,
                    // in both skins.
                    case AHStationNodeType.Slot:
                    {
                        if (EnvironmentSettingInfo.Instance.GeneralInfo.Skin == EnvironmentSettingThemeStyle.Dark)
                        {
                            return ModuleId == default ? Resources.BOP_Slot_dark_128x128 : Resources.BOP_Device_dark_128x128;
                        }

                        return ModuleId == default ? Resources.BOP_Slot_light_128x128 : Resources.BOP_Device_light_128x128;
                    }

                    // Other node kinds have no state image.
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Returns _barItemLinks unchanged when the master node has no operator. Station folders
        /// get Remove only in Edit state and only when the app was started as a Project. Rack
        /// folders in Edit get Add when the operator allows another rack; the main module's rack
        /// gets only Replace beyond that, and other racks get cut, copy, paste, delete and replace.
        /// In Monitor they get the rack-version item. Slots are handled by CreatePopupMenu_Slot,
        /// and other kinds add nothing here.
        /// </summary>
        protected override BarItemLinkCollection GetBarItemLinks(BarManager barManager, UiState uiState)
        {
            NodeOperatorAH nodeOperator = _station.GetNodeOperatorAH(_station.MasterNodeId);
            if (nodeOperator == null)
            {
                return _barItemLinks;
            }

            switch (NodeType)
            {
                case AHStationNodeType.StationFolder:
                {
                    if (uiState == UiState.Edit && ProjectInfo.StartupType == AppStartupMethod.Project)
                    {
                        AddButtonItemToPopupMenu_AH(UserInterface.Popup_RemoveDevice, BarButtonActionType.Remove_Controller);
                    }
                }
                    break;
                case AHStationNodeType.RackFolder:
                {
                    if (uiState == UiState.Edit)
                    {
                        if (nodeOperator.CanAddRack())
                        {
                            AddButtonItemToPopupMenu_AH(UserInterface.Popup_Add, BarButtonActionType.Add_Rack);
                        }

                        if (nodeOperator.IsMainModuleRack(RackId))
                        {
                            AddButtonItemToPopupMenu_AH(UserInterface.Popup_Replace, BarButtonActionType.Replace_Rack);
                        }
                        else
                        {
                            AddButtonItemToPopupMenu_AH(UserInterface.Popup_Cut, BarButtonActionType.Cut_Rack);
                            AddButtonItemToPopupMenu_AH(UserInterface.Popup_Copy, BarButtonActionType.Copy_Rack);
                            // Dry run only: the Paste item appears when the operator reports the
                            // paste would succeed for this rack, so an empty clipboard or an unfit
                            // rack hides it.
                            if (PasteRack(false).Result)
                            {
                                AddButtonItemToPopupMenu_AH(UserInterface.Popup_Paste, BarButtonActionType.Paste_Rack);
                            }

                            AddButtonItemToPopupMenu_AH(UserInterface.Popup_Delete, BarButtonActionType.Delete_Rack);
                            AddButtonItemToPopupMenu_AH(UserInterface.Popup_Replace, BarButtonActionType.Replace_Rack);
                        }
                    }
                    else if (uiState == UiState.Monitor)
                    {
                        // Whether the rack-version item appears depends on the main module's
                        // hardware type and this rack's state.
                        AddShowRackVersionBarButtonIfAllowed();
                    }
                }
                    break;
                case AHStationNodeType.Slot:
                {
                    CreatePopupMenu_Slot(barManager, uiState);
                }
                    break;
            }

            return _barItemLinks;
        }

        /// <summary>
        /// 貼上Rack的動作模擬，透過此方法模擬Paste Rack的動作分為兩種，模擬與執行
        /// </summary>
        /// <param name="forReal">模擬or執行,為ture的時候則是實際執行貼上的動作,為false的時候則為模擬</param>
        /// <returns>執行結果</returns>
        private MyResult PasteRack(bool forReal)
        {
            // With forReal false this is used while building the menu, so every failure there
            // returns silently; the operator's error message is logged only for a real paste. The
            // missing-operator case is the only failure that returns a non-empty message.
            NodeOperatorAH nodeOperator = _station.GetNodeOperatorAH(_station.MasterNodeId);
            if (nodeOperator == null)
            {
                return MyResult.Failure("internal error");
            }

            // Pasting is refused in online mode in both dry-run and real mode, which hides Paste
            // from the menu.
            if (nodeOperator.IsOnlineMode())
            {
                return MyResult.Failure(string.Empty);
            }

            var pasteRackResult = nodeOperator.PasteRack(RackId, forReal, false);
            // Both failure branches return an empty message, so callers can only test Result and
            // the operator's message reaches the log alone.
            if (forReal && !pasteRackResult.Result)
            {
                Log.Write(Level.Error, pasteRackResult.ErrorMessage);
                return MyResult.Failure(string.Empty);
            }
            if (!forReal && !pasteRackResult.Result)
            {
                return MyResult.Failure(string.Empty);
            }

            return MyResult.OK();
        }

        /// <summary>
        /// 貼上Module的動作模擬，透過此方法模擬Paste Module的動作分為兩種，模擬與執行
        /// </summary>
        /// <param name="forReal">模擬or執行,為ture的時候則是實際執行貼上的動作,為false的時候則為模擬</param>
        /// <param name="isControlV">
        /// 是否是Ctrl+V直接貼上
        /// (會有部分動作在Ctrl+V時會完全與右鍵貼上分流避免使用者誤貼)
        /// </param>
        /// <returns>執行結果</returns>
        private MyResult PasteModule(bool forReal, bool isControlV = false)
        {
            // The checks run in order: the operator must exist, the station must be offline, and
            // the slot must be free; only then is PasteDevice called. For Ctrl+V, the
            // occupied-slot case and an operator failure are both logged even in dry-run mode. A
            // right-click dry run stays silent.
            NodeOperatorAH nodeOperator = _station.GetNodeOperatorAH(_station.MasterNodeId);
            if (nodeOperator == null)
            {
                return MyResult.Failure("internal error");
            }

            if (nodeOperator.IsOnlineMode())
            {
                return MyResult.Failure(string.Empty);
            }

            // A module found at this rack and slot means the slot is taken, so no paste is tried.
            if (nodeOperator.GetModuleBaseBySlotIndex(RackId, SlotIndex) != null)
            {
                if (isControlV)
                {
                    Log.Write(Level.Error, Message.SlotAreadyHasModule);
                }

                return MyResult.Failure(string.Empty);
            }

            MyResult<BuildingBlock> pasteResult = nodeOperator.PasteDevice(RackId, SlotIndex, forReal);
            if (forReal && !pasteResult.Result)
            {
                Log.Write(Level.Error, pasteResult.ErrorMessage);
                return MyResult.Failure(string.Empty);
            }
            // Reached only when forReal is false, since a real failure already returned above.
            // Example: Ctrl+V with forReal false and a failing paste logs the message here and
            // fails. A failing real paste is logged once, by the branch above.
            if (isControlV && !pasteResult.Result)
            {
                Log.Write(Level.Error,pasteResult.ErrorMessage);
                return MyResult.Failure(string.Empty);
            }

            // Right-click dry-run failure: no log, so building the menu stays quiet.
            if (!forReal && !pasteResult.Result)
            {
                return MyResult.Failure(string.Empty);
            }

            return MyResult.OK();
        }

        /// <summary>
        /// 按下版本回報鍵的函式,與GetBarItemLinks分流的原因在於有些狀態下不會有版本回報鍵
        /// 因此將添加Button的程序獨立出來避免混淆
        /// </summary>
        private void AddShowRackVersionBarButtonIfAllowed()
        {
            // Nothing is added when no operator exists or when the main module's hardware is
            // neither of the types tested below.
            NodeOperatorAH nodeOperator = _station.GetNodeOperatorAH(_station.MasterNodeId);
            if (nodeOperator == null)
            {
                return;
            }

            ModuleBase mainModuleBase = nodeOperator.GetMainModuleBase();
            if (mainModuleBase.FieldBus.HardwareConfiguration is AhXxEmc)
            {
                // For this main-module type the item is offered for every rack and slot node that
                // reaches this method.
                AddButtonItemToPopupMenu_AH(UserInterface.Popup_ShowRackVersion, BarButtonActionType.Online_Show_Rack_Version, false, Resources.show_rack_version_16x16);
            }
            else if (mainModuleBase.FieldBus.HardwareConfiguration is AhCpu5x0Base || mainModuleBase.FieldBus.HardwareConfiguration is AhCpu5x1Base)
            {
                // Example: a rack at index 2 whose state is Offline gets the item, while the rack
                // at index 0 never does, whatever its state.
                var rackNumber = nodeOperator.GetRackIndexByRackId(RackId);
                RackState rackState = (nodeOperator.GetRackInfo(RackId) as EntityRack).RackState;
                //在Run Back 狀態時，主機面板不會及時根據底板的連接狀況更新爲Offline狀態，導致STOP或RUN狀態下過多顯示ShowRackVersion
                if (rackNumber > 0 && rackState == RackState.Offline)
                {
                    AddButtonItemToPopupMenu_AH(UserInterface.Popup_ShowRackVersion, BarButtonActionType.Online_Show_Rack_Version, false, Resources.show_rack_version_16x16);
                }
            }
        }

        /// <summary>
        /// 新增右鍵菜單的按鈕(AH專用)，專門針對AH軟件使用，其他系列不使用此方法以免造成刪除、日後合併時造成困擾
        /// </summary>
        /// <param name="caption">顯示在菜單項的文字</param>
        /// <param name="tag">帶入一個BarButtonActionType 來分辨每個按鈕的作用</param>
        /// <param name="beginGroup">是否要放在上一個menu項目的新區塊，True的話則會和其他menu項目存在一個分隔間隔(藍色)藉以區分</param>
        /// <param name="icon">該項目是否擁有可顯示距離文字前方的Icon</param>
        private BarButtonItem AddButtonItemToPopupMenu_AH(string caption, BarButtonActionType tag, bool beginGroup = false, Image icon = null)
        {
            // The base helper wires every item to BarButtonItem_ItemClick, so each click is
            // reported through Notify_BarButtonClick with this tag. Glyph is assigned even when
            // icon is null. The item is returned so callers can change Glyph or Enabled
            // afterwards.
            var item = AddButtonItemToPopupMenuWithTag(caption, BarButtonItem_ItemClick, tag, beginGroup);
            item.Glyph = icon;
            return item;
        }

        /// <summary>
        /// 創建slot右鍵菜單
        /// </summary>
        private void CreatePopupMenu_Slot(BarManager barManager, UiState uiState)
        {
            // Empty slot: Edit offers Add, plus Paste when a dry-run module paste succeeds;
            // Monitor offers only the rack-version item; other states add nothing.
            if (ModuleId == Guid.Empty)
            {

                switch (uiState)
                {
                    case UiState.Edit:
                        AddButtonItemToPopupMenu_AH(UserInterface.Popup_Add, BarButtonActionType.Add_Module);
                        if (PasteModule(false).Result)
                        {
                            AddButtonItemToPopupMenu_AH(UserInterface.Popup_Paste, BarButtonActionType.Paste_Module);
                        }
                        break;
                    case UiState.Monitor:
                        AddShowRackVersionBarButtonIfAllowed();
                        break;
                }
            }
            else
            {
                // Occupied slot: the menu depends on the module's detail type and on the UI state.
                NodeOperatorAH nodeOperator = _station.GetNodeOperatorAH(_station.MasterNodeId);
                if (nodeOperator == null)
                {
                    return;
                }

                ModuleBase module = nodeOperator.GetModuleBase(RackId, ModuleId);
                switch (uiState)
                {
                    case UiState.Edit:
                    {
                        DetailModuleType detailModuleType = module.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType;
                        // MPU modules in Edit get only Replace with the same type, and no submenus
                        // or clipboard items.
                        if (detailModuleType == DetailModuleType.MPU)
                        {
                            AddButtonItemToPopupMenu_AH(UserInterface.Popup_Replace, BarButtonActionType.Replace_Module_SameType);
                        }
                        else
                        {
                            // Null when the module's hardware supports no external builder, and
                            // then no submenu is added.
                            BarSubItem subMenu = CreateCommunicationSoftwareSubMenu(barManager, module);
                            if (subMenu != null)
                            {
                                _barItemLinks.Add(subMenu);
                            }
                            //以上是指通訊軟體項目
                            //------------------------------------------------------------------
                            //以下是指各項功能項目

                            BarSubItem hardwareConfigsubMenu = CreateHardwareConfigurationSubMenu(barManager, module);
                            if (hardwareConfigsubMenu != null)
                            {
                                _barItemLinks.Add(hardwareConfigsubMenu);
                            }

                            // Power modules keep their submenus but get no cut, copy, delete or
                            // replace items; Cut starts a new menu group.
                            if (detailModuleType != DetailModuleType.Power)
                            {
                                AddButtonItemToPopupMenu_AH(UserInterface.Popup_Cut, BarButtonActionType.Cut_Module, true);
                                AddButtonItemToPopupMenu_AH(UserInterface.Popup_Copy, BarButtonActionType.Copy_Module);
                                AddButtonItemToPopupMenu_AH(UserInterface.Popup_Delete, BarButtonActionType.Delete_Module);

                                // Replace becomes a submenu with same-type and all-types choices,
                                // and both report through the shared click handler.
                                BarSubItem replaceSubMenu = new BarSubItem(barManager, UserInterface.Popup_Replace);
                                BarButtonItem replaceSameTypeItem =
                                    CreateBarButtonItemWithTag(UserInterface.Popup_SameType, BarButtonItem_ItemClick, BarButtonActionType.Replace_Module_SameType);

                                BarButtonItem replaceAllTypesItem =
                                    CreateBarButtonItemWithTag(UserInterface.Popup_AllTypes, BarButtonItem_ItemClick, BarButtonActionType.Replace_Module_AllTypes);

                                replaceSubMenu.AddItem(replaceSameTypeItem);
                                replaceSubMenu.AddItem(replaceAllTypesItem);
                                _barItemLinks.Add(replaceSubMenu);
                            }
                        }
                    }
                        break;
                    case UiState.Monitor:
                        CreateOnlineModeMenu(barManager, module);
                        break;
                    case UiState.SimpleMonitor:
                        CreateHardwareConfigurationSubMenu(barManager, module);
                        break;
                }
            }
        }

        /// <summary>
        /// 創建OnlineMode菜單，以Module的選項為主
        /// </summary>
        private void CreateOnlineModeMenu(BarManager barManager, ModuleBase moduleBase, bool isRedundantModule = false)
        {
            // Flags are decided first and items added after, in a fixed order: hardware
            // configuration submenu, module state, diagnosis inside that submenu, Run, Stop, then
            // rack version. A null Run or Stop flag means the item is left out; true or false
            // means it is shown enabled or disabled. When isRedundantModule is true the method
            // returns before adding anything.
            ModuleState currentModuleState = moduleBase.FieldBus.HardwareConfiguration.ModuleState;
            DetailModuleType detailModuleType = moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType;
            bool showHardwareConfig = false;
            bool showDiagnosisItem = false;
            bool showModuleStateItem = false;
            bool? runSubMenuEnable = null;
            bool? stopSubMenuEnable = null;
            // Main module: the hardware configuration submenu is always shown. Error, conflict and
            // fault states (including their PwChgFuWr variants) enable Run. Run, Stop and update
            // states enable Stop. Any other state shows both disabled. Example: a main module in
            // Stop gets Run disabled and Stop enabled.
            if (moduleBase.IsMainModule)
            {
                if (isRedundantModule)
                {
                    return;
                }

                showHardwareConfig = true;
                if (currentModuleState == ModuleState.Error ||
                    currentModuleState == ModuleState.ErrorPwChgFuWr ||
                    currentModuleState == ModuleState.Conflict ||
                    currentModuleState == ModuleState.ConflictPwChgFuWr ||
                    currentModuleState == ModuleState.ConfigurationFault)
                {
                    runSubMenuEnable = true;
                    stopSubMenuEnable = false;
                }
                else if (currentModuleState == ModuleState.Run ||
                         currentModuleState == ModuleState.RunPwChgFuWr ||
                         currentModuleState == ModuleState.Stop ||
                         currentModuleState == ModuleState.StopPwChgFuWr ||
                         currentModuleState == ModuleState.DirectoryUpdate)
                {
                    runSubMenuEnable = false;
                    stopSubMenuEnable = true;
                }
                else
                {
                    runSubMenuEnable = false;
                    stopSubMenuEnable = false;
                }
            }
            else
            {
                if (isRedundantModule)
                {
                    return;
                }
                // Non-main module: fault or conflict shows Run and Stop both disabled, Error
                // enables Run, and Run enables Stop. Any other state, Stop included, leaves both
                // flags null. Example: a non-main module in Stop gets no Run or Stop item at all.
                if (currentModuleState == ModuleState.ConfigurationFault ||
                   currentModuleState == ModuleState.Conflict)
                {
                    showHardwareConfig = true;
                    runSubMenuEnable = false;
                    stopSubMenuEnable = false;
                }
                else if (currentModuleState == ModuleState.Error)
                {
                    showHardwareConfig = true;
                    runSubMenuEnable = true;
                    stopSubMenuEnable = false;
                }
                else if (currentModuleState == ModuleState.Run)
                {
                    showHardwareConfig = true;
                    runSubMenuEnable = false;
                    stopSubMenuEnable = true;
                }
                else
                {
                    showHardwareConfig = true;
                }

                // Non-main MPU modules lose the hardware configuration submenu, and with it any
                // diagnosis item, which can only be added inside that submenu.
                if (detailModuleType == DetailModuleType.MPU)
                {
                    showHardwareConfig = false;
                }
                // The diagnosis item is considered only in these six states; in any other state it
                // stays hidden.
                if (currentModuleState == ModuleState.Error              ||
                    currentModuleState == ModuleState.Conflict           ||
                    currentModuleState == ModuleState.ConfigurationFault ||
                    currentModuleState == ModuleState.Run                ||
                    currentModuleState == ModuleState.Stop               ||
                    currentModuleState == ModuleState.DirectoryUpdate)
                {
                    // 連結的模組，只有Ax1x需要有誤斷定顯示和不顯示功能。
                    string moduleCode = moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode;
                    if (detailModuleType == DetailModuleType.MC)
                    { // Ax1x模組有模式切換開關，需依開關狀態判斷訊息功能的顯示和不顯示。
                        // The module code is parsed as hex, and bit 10 switches the item on; >>
                        // binds tighter than &, so this is (value >> 10) & 1. Example: "0400"
                        // gives 0x0400 >> 10 = 1, so it is shown; "0000" gives 0, so it is hidden.
                        showDiagnosisItem = (moduleCode.ConvertHexStringToUInt16() >> 10 & 0x01) == 1;
                    }
                    else if (moduleCode.Equals(ModuleMachineCode.AH10SCMD_E_NO_EXT.GetPrimaryKeyword()) ||
                             moduleCode.Equals(ModuleMachineCode.AH10SCM2_NO_EXT.GetPrimaryKeyword()))
                    {//手上的AH10SCMD-E 需求為沒有功能按鈕，yaml的敘述為step2，都有週邊服務功能，和開發的規格不符。
                     //AH10SCM2-5AN 只有最上層有週邊服務功能，連結的無週邊服務功能
                        showDiagnosisItem = false;
                    }
                    else
                    {
                        // Every other non-main module in an eligible state gets the diagnosis
                        // item.
                        showDiagnosisItem = true;
                    }
                }

                // The module-state item is limited to DIO, MC and G1Counter modules in the same
                // six states used for diagnosis.
                if (detailModuleType == DetailModuleType.DIO ||
                    detailModuleType == DetailModuleType.MC || 
                    detailModuleType == DetailModuleType.G1Counter)
                {
                    if (currentModuleState == ModuleState.Error ||
                        currentModuleState == ModuleState.Conflict ||
                        currentModuleState == ModuleState.ConfigurationFault ||
                        currentModuleState == ModuleState.Run ||
                        currentModuleState == ModuleState.Stop ||
                        currentModuleState == ModuleState.DirectoryUpdate)
                    {
                        showModuleStateItem = true;
                    }
                }

            }

            // Kept in a local so the diagnosis item can be added into it below after it has been
            // linked.
            BarSubItem hardwareConfigsubMenu = null;
            if (showHardwareConfig)
            {
                hardwareConfigsubMenu = CreateHardwareConfigurationSubMenu(barManager, moduleBase);
                if (hardwareConfigsubMenu != null)
                {
                    _barItemLinks.Add(hardwareConfigsubMenu);
                }
            }

            if (showModuleStateItem)
            {
                AddButtonItemToPopupMenu_AH(UserInterface.Popup_ModuleState, BarButtonActionType.Online_Module_State,
                    true, Resources.report_16x16);
            }

            // Diagnosis needs the hardware configuration submenu, because it is added as an entry
            // inside it rather than at the top level.
            if (showDiagnosisItem && hardwareConfigsubMenu != null)
            {
                BarButtonItem item = CreateBarButtonItemWithTag(UserInterface.Popup_Diagnosis, BarButtonItem_ItemClick,
                    BarButtonActionType.Open_Hardware_Config_Diagnosis);
                item.Glyph = Resources.report_16x16;
                hardwareConfigsubMenu.AddItem(item);
            }

            if (runSubMenuEnable != null)
            {
                // Run starts a new group unless the module-state item, which starts its own group,
                // comes right before it. Example: with module state shown, Run continues that
                // group.
                bool begin = !showModuleStateItem;
                BarButtonItem item = AddButtonItemToPopupMenu_AH(UserInterface.Popup_Run,
                    BarButtonActionType.Online_Set_To_Run, begin);
                item.Glyph = Resources.checkbox_16x16;
                // This cast cannot fail, because the flag was checked for null just above.
                item.Enabled = (bool)runSubMenuEnable;
            }

            if (stopSubMenuEnable != null)
            {
                // Stop starts a group only when neither the module-state item nor Run comes before
                // it.
                bool begin = !showModuleStateItem && (runSubMenuEnable == null);
                BarButtonItem item = AddButtonItemToPopupMenu_AH(UserInterface.Popup_Stop,
                    BarButtonActionType.Online_Set_To_Stop, begin);
                item.Glyph = Resources.close_16x16;
                item.Enabled = (bool)stopSubMenuEnable;
            }
            // Reached by every module that did not return early, so the rack-version check runs
            // last for both main and non-main modules.
            AddShowRackVersionBarButtonIfAllowed();
        }

        private BarSubItem CreateHardwareConfigurationSubMenu(BarManager barManager, ModuleBase moduleBase)
        {
            // A null module yields null, and callers skip adding the submenu. The submenu is
            // returned unlinked; the caller decides whether to add it to _barItemLinks.
            if (moduleBase == null)
            {
                return null;
            }

            BarSubItem subMenu = new BarSubItem(barManager, UserInterface.Popup_HardwareConfiguration);
            BarButtonItem generalitem = CreateBarButtonItemWithTag(UserInterface.Popup_General, BarButtonItem_ItemClick, BarButtonActionType.Open_Hardware_Config_General);
            subMenu.AddItem(generalitem);

            // The data-exchange entry needs both a DataExchangeBehavior and at least one Modbus
            // exchange entry; General is always present.
            if (moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior != null && moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.ModbusDataExchangeList.Any())
            {
                BarButtonItem dataExchangeitem = CreateBarButtonItemWithTag(UserInterface.Popup_DataExchange, BarButtonItem_ItemClick, BarButtonActionType.Open_Hardware_Config_DataExchange);
                subMenu.AddItem(dataExchangeitem);
            }

            return subMenu;
        }

        private BarSubItem CreateCommunicationSoftwareSubMenu(BarManager barManager, ModuleBase moduleBase)
        {
            // Returns null when the hardware does not implement IExternalBuilderSupport or lists
            // no supported builder, so the caller adds no submenu.
            if (!(moduleBase.FieldBus.HardwareConfiguration is IExternalBuilderSupport hardwareConfigBase) ||
                !hardwareConfigBase.SupportBuilder.Any())
            {
                return null;
            }

            var subMenu = new BarSubItem(barManager, UserInterface.Popup_CommunicationSoftware);
            Builder[] currentSupportBuilders = hardwareConfigBase.CurrentSupportBuilder;
            foreach (Builder supportBuilder in hardwareConfigBase.SupportBuilder)
            {
                Soft builder = supportBuilder.ExternalBuilder;
                switch (builder)
                {
                    case Soft.DEVICENET_BUILDER:
                        BarButtonItem deviceNetBuilderItem = CreateBarButtonItemWithTag(supportBuilder.ShowName, BarButtonItem_ItemClick, BarButtonActionType.Open_ExtSoft_DeviceNetBuilder);
                        subMenu.AddItem(deviceNetBuilderItem);
                        break;
                    case Soft.CANOPEN_BUILDER:
                        BarButtonItem canOpenBuilderItem = CreateBarButtonItemWithTag(supportBuilder.ShowName, BarButtonItem_ItemClick, BarButtonActionType.Open_ExtSoft_CANopenBuilder);
                        subMenu.AddItem(canOpenBuilderItem);
                        break;
                    case Soft.EIP_BUILDER:
                        BarButtonItem eipBuilderItem = CreateBarButtonItemWithTag(supportBuilder.ShowName, BarButtonItem_ItemClick, BarButtonActionType.Open_ExtSoft_EipBuilder);
                        subMenu.AddItem(eipBuilderItem);
                        break;
                    case Soft.ECAT_BUILDER:
                        // The EtherCAT entry is labeled with the protocol's display name instead
                        // of the builder's ShowName.
                        BarButtonItem ecatBuilderItem = CreateBarButtonItemWithTag(ProtocolType.EtherCAT.GetDisplayName(), BarButtonItem_ItemClick, BarButtonActionType.Open_ExtSoft_EcatBuilder);
                        subMenu.AddItem(ecatBuilderItem);
                        break;
                    case Soft.SCMSoft:
                        BarButtonItem scmSoftItem = CreateBarButtonItemWithTag(supportBuilder.ShowName, BarButtonItem_ItemClick, BarButtonActionType.Open_ExtSoft_ScmSoft);
                        subMenu.AddItem(scmSoftItem);
                        break;
                    case Soft.Enconfig:
                        BarButtonItem enConfigItem = CreateBarButtonItemWithTag(supportBuilder.ShowName, BarButtonItem_ItemClick, BarButtonActionType.Open_ExtSoft_EnConfig);
                        subMenu.AddItem(enConfigItem);
                        break;
                    case Soft.Syconnet:
                        BarButtonItem syconNetItem = CreateBarButtonItemWithTag(supportBuilder.ShowName, BarButtonItem_ItemClick, BarButtonActionType.Open_ExtSoft_SyconNet);
                        subMenu.AddItem(syconNetItem);
                        break;
                    case Soft.FirmwareUpdateTool:
                        BarButtonItem fwUpdateToolItem = CreateBarButtonItemWithTag(supportBuilder.ShowName, BarButtonItem_ItemClick, BarButtonActionType.Open_ExtSoft_FwUpdateTool);
                        subMenu.AddItem(fwUpdateToolItem);
                        break;
                    default:
                        // Builder kinds not listed above add no item and skip the availability
                        // check below.
                        continue;
                }

                // If any listed builder is missing from CurrentSupportBuilder, the whole submenu
                // is disabled, not only that entry. Example: DeviceNet and EIP are supported but
                // only DeviceNet is current, so the submenu is disabled.
                if (!currentSupportBuilders.Any(x => x.ExternalBuilder == supportBuilder.ExternalBuilder))
                {
                    subMenu.Enabled = false;
                }
            }

            return subMenu;
        }

        private void BarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Clicks on items without a BarButtonActionType tag are ignored. Otherwise the station
            // and this node's ids, with ModuleId read at click time, are sent to the listener if
            // one is set.
            var barItem = e.Item;
            if (barItem == null)
            {
                return;
            }

            BarButtonActionType actionType;
            object itemTag = barItem.Tag;
            if (itemTag is BarButtonActionType)
            {
                actionType = (BarButtonActionType)itemTag;
            }
            else
            {
                return;
            }

            Notify_BarButtonClick?.Invoke(
                new BarButtonEventArgs(_station, actionType, NodeId, RackId, ModuleId, SlotIndex));
        }
    }
}
