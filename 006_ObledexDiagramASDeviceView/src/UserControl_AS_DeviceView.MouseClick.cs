/*
 * Builds the device diagram's right-click menu. It hit-tests the click and selects the first
 * selectable item under the cursor. It then hides every popup menu item and re-shows only those
 * that fit the item's kind (module, function card slot, function card box or pre-add module), the
 * current UiState and whether the AS node operator reports online mode. The rest of the file holds
 * thin wrappers that forward rack info and product list requests to base-class operations. It also
 * holds a handler that redraws and reselects a module's function card box after a slot change, and
 * SetUiState, which sets the UI state and passes it on to the bar items, the three child controls
 * and the base class. All paths share the popupMenu and its bar items, so what a click shows
 * depends only on the visibility set during that click.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Obledex.Diagram.Base.DeviceView;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.HWCONFIG.MappingTable;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.ProjectFile.V0008;

namespace Obledex.Diagram.AS.DeviceView
{
    public sealed partial class UserControl_AS_DeviceView : DeviceViewBase, ISkinChangeable
    {
        /// <summary>
        /// Only a right click builds and shows the menu. Any other button still sets the selection
        /// flag and runs the hit test, but ends without further effect.
        /// </summary>
        private void DiagramControl_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The flag is set to true for every click, before the hit test and whatever button was
            // pressed.
            this._canSelectionChanged = true;
            // The hit item is walked up to its first selectable parent. The result is null when
            // the click lands on empty space.
            var diagramItem = this.GetFirstSelectableParentItem(this.diagramControl.CalcHitItem(e.Location));
            if (e.Button == MouseButtons.Right)
            {

                // 取得右鍵點選的Item
                diagramItem = this.GetFirstSelectableParentItem(this.diagramControl.CalcHitItem(e.Location));

                // 未點選到任何Item
                if (diagramItem == null)
                {
                    // Right-clicking empty space shows no popup at all, and the previous selection
                    // is kept.
                    return;
                }

                // 將點選到的Item選取起來
                this.diagramControl.SelectItem(diagramItem);

                // 右鍵功能表：把 EtherNet/IP 工具的Tag設成null
                this.barButtonItem_Eip.Tag = null;

                // 隱藏所有右鍵功能表下的項目 
                foreach (var item in this.popupMenu.ItemLinks)
                {
                    (item as BarItemLink).Item.Visibility = BarItemVisibility.Never;
                }

                // 判斷右鍵點到的項目是否是Module，是的話顯示Module的右鍵功能表
                if (diagramItem is DiagramContainer_Module_As module_As)
                {
                    // ShowMenuSoftAll(false) runs before the null check, so it is applied even
                    // when the method returns early below.
                    this.ShowMenuSoftAll(false);
                    var moduleBase = module_As.GetModuleBase();

                    // A module with no ModuleBase ends here. The popup is never shown, and every
                    // item stays hidden from the loop above.
                    if (moduleBase == null)
                    {
                        return;
                    }

                    // 外部軟體開啟中：依目標模組所屬配置查支援旗標
                    if (UiState == UiState.ExternalSoftwareOpened)
                    {
                        // While external software is open, only four items are considered: the
                        // hardware configuration submenu, General, DataExchange and ASFFTP01. The
                        // online/offline checks are skipped entirely.
                        var moduleHardwareConfiguration = moduleBase.FieldBus.HardwareConfiguration;
                        if (moduleHardwareConfiguration == null)
                        {
                            return;
                        }
                        // Example: IsSupportEditArea true, IsSupportDataExchange false and box
                        // type AsFFTP01 give a visible hardware configuration submenu, General and
                        // ASFFTP01, with DataExchange hidden. If IsSupportEditArea is false,
                        // ASFFTP01 stays hidden even for an AsFFTP01 box.
                        var isSupportEditArea = moduleHardwareConfiguration.SupportInfo.IsSupportEditArea;
                        this.barSubItemHardwareConfiguration.Visibility = isSupportEditArea ? BarItemVisibility.Always : BarItemVisibility.Never;
                        this.barButtonItemGeneral.Visibility = isSupportEditArea ? BarItemVisibility.Always : BarItemVisibility.Never;
                        this.barButtonItemDataExchange.Visibility = moduleHardwareConfiguration.SupportInfo.IsSupportDataExchange ? BarItemVisibility.Always : BarItemVisibility.Never;
                        // Reads the same configuration again through moduleBase.FieldBus. The null
                        // return above guards this access.
                        var isFTP1 = moduleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.Type == FunctionCardBoxType.AsFFTP01;
                        this.barButtonItemASFFTP01.Visibility = isSupportEditArea && isFTP1 ? BarItemVisibility.Always : BarItemVisibility.Never;
                    }
                    else
                    {
                        // Module：依模組的配置與模式顯示硬體配置子選單
                        this.ShowHardwareConfiguration(this._nodeOperatorAS.IsOnlineMode(), moduleBase);

                        // Online modules get the online menu. Offline modules branch on group
                        // master, then main module, then everything else.
                        if (this._nodeOperatorAS.IsOnlineMode())
                        {
                            // 線上模式：顯示線上功能表
                            this.ShowMenuOnline(moduleBase);
                        }
                        else
                        {
                            // An offline group master only gains Delete besides the hardware
                            // configuration items. It gets no edit menu and no communication
                            // software entries.
                            if (moduleBase.IsGroupMaster)
                            {
                                this.barButtonItemDelete.Visibility = BarItemVisibility.Always;
                            }
                            else
                            {
                                if (moduleBase.IsMainModule)
                                {
                                    // Only main modules whose configuration is As100Series or
                                    // As200Series get the CAN working mode item. Other main
                                    // modules add nothing here beyond the communication software
                                    // entries below.
                                    if (moduleBase.FieldBus.HardwareConfiguration is As100Series || moduleBase.FieldBus.HardwareConfiguration is As200Series)
                                    {
                                        this.barButtonItemSetCanWorkingMode.Visibility = BarItemVisibility.Always;
                                    }
                                }
                                else
                                {
                                    // Non-main modules get the edit menu with slot type None,
                                    // because the click is on the module itself rather than on a
                                    // slot.
                                    this.ShowMenuEdit(FunctionCardSlotType.None);
                                }

                                // Module 本機：顯示可啟動的通訊軟體項目
                                this.ShowCommunicationSoftware(moduleBase);
                            }
                        }
                    }
                }
                else if (diagramItem is DiagramContainer_FunctionCardSlot functionCardSlot)
                {
                    // Slot path: it mirrors the module path, but the online and group-master cases
                    // show the popup and return early.
                    this.ShowMenuSoftAll(false);
                    var moduleBase = functionCardSlot.GetModuleBase();

                    if (moduleBase == null)
                    {
                        return;
                    }

                    // Same external-software visibility rules as the module path, read from the
                    // slot's owning module.
                    if (UiState == UiState.ExternalSoftwareOpened)
                    {
                        // 外部軟體開啟中：依目標模組所屬配置查支援旗標
                        var moduleHardwareConfiguration = moduleBase.FieldBus.HardwareConfiguration;
                        if (moduleHardwareConfiguration == null)
                        {
                            return;
                        }
                        var isSupportEditArea = moduleHardwareConfiguration.SupportInfo.IsSupportEditArea;
                        this.barSubItemHardwareConfiguration.Visibility = isSupportEditArea ? BarItemVisibility.Always : BarItemVisibility.Never;
                        this.barButtonItemGeneral.Visibility = isSupportEditArea ? BarItemVisibility.Always : BarItemVisibility.Never;
                        this.barButtonItemDataExchange.Visibility = moduleHardwareConfiguration.SupportInfo.IsSupportDataExchange ? BarItemVisibility.Always : BarItemVisibility.Never;
                        var isFTP1 = moduleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.Type == FunctionCardBoxType.AsFFTP01;
                        this.barButtonItemASFFTP01.Visibility = isSupportEditArea && isFTP1 ? BarItemVisibility.Always : BarItemVisibility.Never;
                    }
                    else
                    {
                        // Slot：依 Module 配置與模式顯示硬體配置子選單
                        this.ShowHardwareConfiguration(this._nodeOperatorAS.IsOnlineMode(), moduleBase);

                        // In online mode the popup is shown here and the method returns, so only
                        // the hardware configuration items set just above are visible.
                        if (this._nodeOperatorAS.IsOnlineMode())
                        {
                            // Slot 線上：只顯示既有 popupMenu 項目，不調整子選單
                            this.popupMenu.ShowPopup(Cursor.Position);
                            return;
                        }
                        // A group master's slot also stops after the hardware configuration items,
                        // with no add, edit or communication software entries.
                        if (moduleBase.IsGroupMaster)
                        {
                            this.popupMenu.ShowPopup(Cursor.Position);
                            return;
                        }

                        // Slot 本機：依 slot 類型顯示新增（Undefined）或編輯（非 Undefined）子選單
                        if (functionCardSlot.FunctionCardSlotType == FunctionCardSlotType.None)
                        {
                            // An empty slot (type None) offers the add menu for that slot. An
                            // occupied slot offers the edit menu for its card type.
                            this.ShowMenuAdd(functionCardSlot);
                        }
                        else
                        {
                            this.ShowMenuEdit(functionCardSlot.FunctionCardSlotType);
                        }

                        // Slot 本機：顯示可啟動的通訊軟體項目
                        this.ShowCommunicationSoftware(moduleBase);
                    }
                }
                else if (diagramItem is DiagramContainer_FunctionCardBox functionCardBox)
                {
                    // Function card box path: the online and non-main-module cases return early
                    // with their own ShowPopup call, so the trailing ShowPopup only runs for
                    // offline main modules and the external-software branch.
                    this.ShowMenuSoftAll(false);
                    var moduleBase = functionCardBox.GetModuleBase();

                    if (moduleBase == null)
                    {
                        return;
                    }

                    if (UiState == UiState.ExternalSoftwareOpened)
                    {
                        // 外部軟體開啟中：依目標模組所屬配置查支援旗標
                        var moduleHardwareConfiguration = moduleBase.FieldBus.HardwareConfiguration;
                        if (moduleHardwareConfiguration == null)
                        {
                            return;
                        }
                        var isSupportEditArea = moduleHardwareConfiguration.SupportInfo.IsSupportEditArea;
                        this.barSubItemHardwareConfiguration.Visibility = isSupportEditArea ? BarItemVisibility.Always : BarItemVisibility.Never;
                        this.barButtonItemGeneral.Visibility = isSupportEditArea ? BarItemVisibility.Always : BarItemVisibility.Never;
                        this.barButtonItemDataExchange.Visibility = moduleHardwareConfiguration.SupportInfo.IsSupportDataExchange ? BarItemVisibility.Always : BarItemVisibility.Never;
                        var isFTP1 = moduleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.Type == FunctionCardBoxType.AsFFTP01;
                        this.barButtonItemASFFTP01.Visibility = isSupportEditArea && isFTP1 ? BarItemVisibility.Always : BarItemVisibility.Never;
                    }
                    else
                    {
                        // FunctionCardBox：依 Module 配置與模式顯示硬體配置子選單
                        this.ShowHardwareConfiguration(this._nodeOperatorAS.IsOnlineMode(), moduleBase);

                        if (this._nodeOperatorAS.IsOnlineMode())
                        {
                            // FunctionCardBox 線上：只顯示既有 popupMenu 項目
                            this.popupMenu.ShowPopup(Cursor.Position);
                            return;
                        }
                        // For a non-main module, the edit and communication software entries are
                        // added only when it is not a group master. A group master's box shows
                        // just the hardware configuration items.
                        if (!moduleBase.IsMainModule)
                        {
                            if (!moduleBase.IsGroupMaster)
                            {
                                this.ShowMenuEdit(FunctionCardSlotType.None);
                                // 非主模組且非群組主站：再顯示通訊軟體
                                this.ShowCommunicationSoftware(moduleBase);
                            }
                            this.popupMenu.ShowPopup(Cursor.Position);
                            return;
                        }

                        // 主模組：若該盒型有專用 slot 則顯示編輯類選單，再顯示通訊軟體
                        var dedicatedSlotType = FunctionCardMap.GetDedicatedSlotByBox(functionCardBox.FunctionCardBoxType);
                        // The box type maps to a dedicated slot type. None means the box has no
                        // dedicated slot, so no edit menu is added and only the communication
                        // software entries follow.
                        if (dedicatedSlotType != FunctionCardSlotType.None)
                        {
                            this.ShowMenuEdit(dedicatedSlotType);
                        }
                        this.ShowCommunicationSoftware(moduleBase);
                    }
                }
                else if (diagramItem is DiagramImage_PreAddModule preAddModule)
                {
                    // 預新增模組：顯示新增選單
                    if (UiState == UiState.ExternalSoftwareOpened)
                    {
                        // While external software is open, a pre-add placeholder shows no menu.
                        return;
                    }

                    // The add menu is built from the placeholder itself, since no ModuleBase
                    // exists for it yet.
                    this.ShowMenuAdd(preAddModule);
                }

                // 顯示右鍵功能表
                this.popupMenu.ShowPopup(Cursor.Position);
            }
        }

        #region Edit Layout

        /// <summary>
        /// rack 的水平偏移
        /// </summary>
        private static readonly int RackHorizonOffset = 60;

        /// <summary>
        /// Takes the box's CustomParentItem, redraws that item's function card box, then selects
        /// the redrawn FunctionCardBox. Selection comes after the redraw so it targets the box that
        /// is current after the redraw.
        /// </summary>
        private void MouseDoubleClickInEditLayout(DiagramContainer_FunctionCardBox sourceFunctionCardBox)
        {
            var srcFunctionCardBox = sourceFunctionCardBox.CustomParentItem;
            srcFunctionCardBox.RedrawFunctionCardBox();
            this.diagramControl.SelectItem(srcFunctionCardBox.FunctionCardBox);
        }

        #endregion

        #region RackInfo

        private void ScrollBar_MouseEnter(DevExpress.XtraEditors.HScrollBar scrollBar)
        {
            scrollBar.MouseEnter += this.ScrollBar_MouseEnter;
        }

        private void ScrollBar_MouseEnter(DevExpress.XtraEditors.VScrollBar scrollBar)
        {
            scrollBar.MouseEnter += this.ScrollBar_MouseEnter;
        }

        /// <summary>
        /// This and the following wrappers adapt rack info callbacks to the base operations. Each
        /// one that takes a flag passes a fixed true.
        /// </summary>
        private void FocusModuleInAS(BuildingBlock focus)
        {
            this.UpdateFocus(focus, true);
        }

        private void Delete()
        {
            this.Delete(true);
        }

        private void Cut()
        {
            this.Cut(true);
        }

        private void Copy()
        {
            this.Copy(true);
        }

        /// <summary>
        /// forReal is passed through unchanged, and the base Paste result is returned as is.
        /// </summary>
        private bool PasteByRackInfo(bool forReal)
        {
            return this.Paste(forReal);
        }

        private void RackInfoMouseDoubleClickAddModule(BuildingBlock focus)
        {
            this.MouseDoubleClickRackInfoAddModule(focus);
        }

        private void AddByRackInfoFocusModule(BuildingBlock focus)
        {
            this.AddByRackInfoFocus(focus);
        }

        private void ProductListAddByMouseDoubleClick(int deviceId, string deviceName)
        {
            this.AddByMouseDoubleClick(deviceId, deviceName);
        }

        /// <summary>
        /// Returns the base class's visibility and flag pair for the given device name without
        /// change.
        /// </summary>
        private (BarItemVisibility, bool) ProductListCanAddMultipleModule(string deviceName)
        {
            return this.CanAddMultipleModule(deviceName);
        }

        #endregion RackInfo

        #region FunctionCardSlotChanged

        /// <summary>
        /// MainModule 的功能卡新增及移除後，會通知此func
        /// </summary>
        /// <param name="nodeId"></param>
        /// <param name="rackId"></param>
        /// <param name="moduleId"></param>
        /// <param name="weakModuleBase"></param>
        /// <param name="args"></param>
        private void SlotFunctionCardSlotUpdatedNotified(Guid nodeId, Guid rackId, Guid moduleId, WeakReference<ModuleBase> weakModuleBase, SlotChangedEventArgs args)
        {
            // The whole refresh runs inside diagramControl.SafeInvoke, and the connection drawing
            // at the end runs inside the same lambda.
            this.diagramControl.SafeInvoke(() =>
            {
                // BeginUpdate and EndUpdate bracket the redraw and the selection change.
                // DrawRemoteModuleConnection runs only after EndUpdate.
                this.diagramControl.BeginUpdate();
                // The virtual rack is matched on both NodeId and RackId, so racks with the same
                // RackId under different nodes are not confused.
                var virtualRack =
                    this.diagramControl.Items.OfType<DiagramContainer_VirtualRack>().FirstOrDefault(x =>
                        x.NodeId == nodeId && x.RackId == rackId);
                var moduleWithUpdatedFunctionCard = virtualRack.GetModule(moduleId);
                moduleWithUpdatedFunctionCard.RedrawFunctionCardBox();
                virtualRack.RefreshText();

                // A card that spans two slots has no single slot to pick, so the whole function
                // card box is selected.
                if (FunctionCardMap.IsTwoSlotFunctionCard(args.FunctionCardSlotType))
                {
                    this.diagramControl.SelectItem(moduleWithUpdatedFunctionCard.FunctionCardBox);
                }
                else
                {
                    // 找到新的 slot
                    // 忽略群組 master
                    if (weakModuleBase.TryGetTarget(out var moduleBase) && !moduleBase.IsGroupMaster)
                    {
                        // The new slot is matched by physical port id. Nothing is selected if the
                        // weak reference's target is gone, the module is a group master, or no
                        // slot has that port id.
                        var newFunctionCardSlot = moduleWithUpdatedFunctionCard.FunctionCardBox.FunctionCardSlotList
                            .FirstOrDefault(x => x.FunctionCardPhysicalPortId == args.FunctionCardPhysicalPortId);
                        if (newFunctionCardSlot != null)
                        {
                            this.diagramControl.SelectItem(newFunctionCardSlot);
                        }
                    }
                }
                this.diagramControl.EndUpdate();

                // 畫新 slot 連線
                this.DrawRemoteModuleConnection(nodeId);
            });
        }

        /// <summary>
        /// Reruns the selection-changed handler with null for both sender and event args.
        /// </summary>
        private void RelatedToolbarParameterChangedNotified()
        {
            this.DiagramControl_SelectionChanged(null, null);
        }

        #endregion FunctionCardSlotChanged

        /// <summary>
        /// 距離計算的門檻值
        /// </summary>
        private struct DistanceAlgorithm
        {
            /// <summary>
            /// Both thresholds are static readonly fields on a nested struct that has no instance
            /// members.
            /// </summary>
            public static readonly double THRESHOLD_EUCLIDEAN_DISTANCE = 100.0;
            public static readonly double THRESHOLD_WEIGHTING = 3000000.0;
        }

        #region CursorChange

        /// <summary>
        /// 方向
        /// </summary>
        public enum Direction
        {
            /// <summary>
            /// 左
            /// </summary>
            Left,
            /// <summary>
            /// 上
            /// </summary>
            Up,
            /// <summary>
            /// 右
            /// </summary>
            Right,
            /// <summary>
            /// 下
            /// </summary>
            Down,
            /// <summary>
            /// 左上
            /// </summary>
            UpLeft,
            /// <summary>
            /// 右上
            /// </summary>
            UpRight,
            /// <summary>
            /// 左下
            /// </summary>
            DownLeft,
            /// <summary>
            /// 右下
            /// </summary>
            DownRight
        }

        /// <summary>
        /// 紀錄目標節點與原始節點的坐標
        /// </summary>
        private class DistancePoint
        {
            /// <summary>
            /// 紀錄目標節點的坐標
            /// </summary>
            public System.Windows.Point PointTarget { get; set; }
            /// <summary>
            /// 紀錄原始節點的坐標
            /// </summary>
            public System.Windows.Point PointSource { get; set; }
        }

        #endregion

        /// <summary>
        /// Each member's Display attribute carries its menu text. LC_WIZARD also sets ResourceType
        /// to UserInterface, so its Name is read as a key into that resource class rather than as
        /// literal text.
        /// </summary>
        private enum BarItemAction
        {
            /// <summary>
            /// EtherNet/IP
            /// </summary>
            [Display(Name = "EtherNet/IP")]
            EtherNetIP,
            /// <summary>
            /// EtherCAT
            /// </summary>
            [Display(Name = "EtherCAT")]
            EtherCAT,
            /// <summary>
            /// DeviceNet Builder
            /// </summary>
            [Display(Name = "DeviceNet Builder")]
            DEVICENET_BUILDER,
            /// <summary>
            /// CANopen Builder
            /// </summary>
            [Display(Name = "CANopen Builder")]
            CANOPEN_BUILDER,
            /// <summary>
            /// CANopen Builder (AS-FCOPM)
            /// </summary>
            [Display(Name = "CANopen Builder (AS-FCOPM)")]
            CANOPEN_BUILDER_FCOPM,
            /// <summary>
            /// SCMSoft
            /// </summary>
            [Display(Name = "SCMSoft")]
            SCMSOFT,
            /// <summary>
            /// LCWizard
            /// </summary>
            [Display(ResourceType = typeof(UserInterface), Name = "LCWizard")]
            LC_WIZARD,
            /// <summary>
            /// IO-Link
            /// </summary>
            [Display(Name = "IO-Link")]
            IOLink
        }

        /// <summary>
        ///     設定 UI 狀態並更新各子畫面
        /// </summary>
        private void SetUiState(bool shouldCheckSaveDialog, UiState uiState, bool raiseNotify)
        {
            // UiState is assigned first, so the helpers in the switch and the child SetUiState
            // calls all see the new state.
            this.UiState = uiState;
            // A state other than these three skips the switch. The child controls, the base class
            // and the dynamic bar items are still updated.
            switch (uiState)
            {
                // When connecting online, bar enablement comes first, then OnlineUiUpdate, then
                // OnlineUi. Every case calls SetBarEnable before its state-specific method.
                case UiState.OnlineConnecting:
                    this.SetBarEnable();
                    this.OnlineUiUpdate();
                    this.OnlineUi();
                    break;

                case UiState.Normal:
                    this.SetBarEnable();
                    this.NormalUi();
                    break;

                case UiState.ExternalSoftwareOpened:
                    this.SetBarEnable();
                    this.ExternalSoftwareOpenedUi();
                    break;
            }

            // The rack info, edit area and product list controls each receive the state just
            // stored, before the base class is told.
            this.userControl_DdfRackInfo.SetUiState(this.UiState);
            this._userControl_EditArea.SetUiState(this.UiState);
            this._userControl_ProductList.SetUiState(this.UiState);
            // raiseNotify is passed to the base class, which receives the same uiState argument.
            base.SetUiState(uiState, raiseNotify);
            // Dynamic bar items are set last, after the child controls and the base class have
            // been given the new state.
            this.SetDynamicBarItems();
        }
    }
}
