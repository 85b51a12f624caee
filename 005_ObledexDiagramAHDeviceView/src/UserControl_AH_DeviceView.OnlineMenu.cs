/*
 * Builds the right-click menu for the AH device diagram and handles that menu and the diagram's
 * own events. Each time the menu opens, ShowMenuOnline and UpdateShowRackVersionButtonItem set
 * which items are visible and enabled from the focused module's ModuleState, its product type and
 * the focused rack's state. The click handlers act on CurrentFocus, which they share with the rest
 * of the class, and pass it to the online Run, Stop, ModuleState, diagnosis and rack-replace
 * operations. Clear, tag and remark actions ask the user to confirm before they call the node
 * operator.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Base.DeviceView.EditAreaPage;
using Obledex.Diagram.Base.DeviceView.ProductList;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.Network;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.ViewModel;
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraDiagram;
using Message = SolsaVel.Language.Message;

namespace Obledex.Diagram.AH.DeviceView
{
    public sealed partial class UserControl_AH_DeviceView : DeviceViewBase
    {
        #region Diagram 控制項右鍵功能.

        /// <summary>
        /// Sets Run, Stop, Diagnosis and ModuleState for one module. A redundant module hides Run
        /// and Stop whatever its state. When Run and Stop are shown, at most one of them is
        /// enabled, and the ModuleState value picks which one.
        /// </summary>
        private void ShowMenuOnline(SolsaVel.Network.DeviceBase.ModuleBase modulebase, bool isRedundantModule = false)
        {

            // A main module accepts a wider set of states for Run and Stop than other modules do.
            if (modulebase.IsMainModule)
            {
                if (isRedundantModule)
                {
                    barButtonItemRun.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                    barButtonItemStop.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                }
                else
                {
                    barButtonItemRun.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                    barButtonItemStop.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;

                    // Editing or idle states (Modified, OnlineModified, OnlineCheck, ModuleError,
                    // Ready) allow only Run. The running, warning and error states allow only
                    // Stop.
                    if (modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Modified
                    || modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.OnlineModified
                    || modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.OnlineCheck
                    || modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.ModuleError
                    || modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Ready)
                    {
                        barButtonItemRun.Enabled = true;
                        barButtonItemStop.Enabled = false;
                    }
                    else if (modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Run
                    || modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Error
                    || modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.ErrorStop
                    || modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.WarningStop
                    || modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.WarningRun)
                    {
                        barButtonItemRun.Enabled = false;
                        barButtonItemStop.Enabled = true;
                    }
                    else
                    {
                        // Any other state disables both items, so neither command can be sent.
                        barButtonItemRun.Enabled = false;
                        barButtonItemStop.Enabled = false;
                    }
                }

                // The early return means a main module never reaches the Diagnosis and ModuleState
                // logic below, so those two items keep whatever visibility they last had.
                return;
            }
            else
            {
                if (isRedundantModule)
                {
                    barButtonItemRun.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                    barButtonItemStop.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                }
                else
                {
                    barButtonItemRun.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                    barButtonItemStop.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;

                    // A non-main module is narrower: only Modified enables Run and only Run
                    // enables Stop. ModuleError, Ready and every other state disable both.
                    if (modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.ModuleError
                        || modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Ready)
                    {
                        barButtonItemRun.Enabled = false;
                        barButtonItemStop.Enabled = false;
                    }
                    else if (modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Modified)
                    {
                        barButtonItemRun.Enabled = true;
                        barButtonItemStop.Enabled = false;
                    }
                    else if (modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Run)
                    {
                        barButtonItemRun.Enabled = false;
                        barButtonItemStop.Enabled = true;
                    }
                    else
                    {
                        barButtonItemRun.Enabled = false;
                        barButtonItemStop.Enabled = false;
                    }
                }
            }


            // Diagnosis is offered only in these six states. Error, WarningStop, OnlineModified
            // and OnlineCheck hide it.
            if ((modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Modified
                || modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.ModuleError
                || modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Ready
                || modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Run
                || modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.ErrorStop
                || modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.WarningRun))
            {
                // The machine code is a hex string. It is read here because both branches below
                // decide from it.
                string moduleCode = modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode;
                if (modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.AhMotionPower)
                {
                    // Bit 10 of the parsed code sets the flag. For example, "0400" parses to
                    // 0x0400, and shifting right by 10 leaves 1, so the flag is true. "03FF"
                    // shifts to 0, so the flag is false.
                    bool hasExtendBoard = ((moduleCode.ConvertHexStringToUInt16() >> 10) & 0x0001) == 0x0001;

                    if (hasExtendBoard)
                        barButtonItemDiagnosis.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                    else
                        barButtonItemDiagnosis.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                }
                else
                {
                    //M9, D6 已移除 NI Diag 功能
                    if (moduleCode.Equals(EnumExtension.GetPrimaryKeyword(ModuleMachineCode.M9_AHU06_MX_MODEL))
                        || moduleCode.Equals(EnumExtension.GetPrimaryKeyword(ModuleMachineCode.D6_AHU08_DNET0202_MOTION_MODEL)))
                    {
                        // These two machine codes hide Diagnosis even in an allowed state. Every
                        // other non-motion-power module shows it.
                        barButtonItemDiagnosis.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                    }
                    else
                    {
                        barButtonItemDiagnosis.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                    }
                }
            }
            else
            {
                // States outside the allowed set hide Diagnosis for every module type.
                barButtonItemDiagnosis.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            }

            //沒有Main SubMain 顯示 ModuleState
            if (modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.AhSubMain
                || modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.AhMotionPower
                || modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.AhNetworkInterface)
            {
                // ModuleState is shown only for sub-main, motion power and network interface
                // modules, and only in the same six states that allow Diagnosis.
                if (modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Modified
                    || modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.ModuleError
                    || modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Ready
                    || modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Run
                    || modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.WarningRun
                    || modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.ErrorStop)
                {
                    barButtonItemModuleState.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                }
                else
                {
                    barButtonItemModuleState.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                }
            }
            else
            {
                barButtonItemModuleState.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            }
        }

        #endregion Diagram 控制項右鍵功能.

        /// <summary>
        /// Sets the rack-version item from the main module's hardware family and the focused rack.
        /// Visibility and Enabled are decided separately, so an item can be visible but disabled.
        /// </summary>
        private void UpdateShowRackVersionButtonItem()
        {
            ModuleBase mainModule = this._nodeOperator.GetMainModuleBase();
            // An AhXxEmc main module shows the item on every rack.
            if (mainModule.FieldBus.HardwareConfiguration is AhXxEmc)
            {
                this.barButtonItem_ShowRackVersion.Visibility = BarItemVisibility.Always;
            }
            else if (mainModule.FieldBus.HardwareConfiguration is AhCpu5x0Base || mainModule.FieldBus.HardwareConfiguration is AhCpu5x1Base)
            {
                // On these CPU families the item is shown only for racks after index 0. For rack 0
                // the item is hidden.
                if (this._nodeOperator.GetRackIndexByRackId(this.CurrentFocus.RackId) > 0)
                {
                    this.barButtonItem_ShowRackVersion.Visibility = BarItemVisibility.Always;
                }
                else
                {
                    this.barButtonItem_ShowRackVersion.Visibility = BarItemVisibility.Never;
                }
            }
            else
            {
                // Any other main-module family hides the item.
                this.barButtonItem_ShowRackVersion.Visibility = BarItemVisibility.Never;
            }

            // The focused rack's info is cast to EntityRack to read its RackState.
            var rackState = (this._nodeOperator.GetRackInfo(this.CurrentFocus.RackId) as EntityRack).RackState;
            // A Modified or OnlineFaild rack disables the item. Every other rack state enables it.
            if (rackState == RackState.Modified || rackState == RackState.OnlineFaild)
            {
                this.barButtonItem_ShowRackVersion.Enabled = false;
            }
            else
            {
                this.barButtonItem_ShowRackVersion.Enabled = true;
            }
        }
        /// <summary>
        /// Passes mouse movement to the shared base-class handler.
        /// </summary>
        private void DiagramControl_MouseMove(object sender, MouseEventArgs e)
        {
            DiagramControlMouseMove(sender, e);
        }

        /// <summary>
        /// Turns off new-parent highlighting while items are dragged, and cancels the move at the
        /// Finished stage, so a drag never commits a new position this way.
        /// </summary>
        private void DiagramControl_ItemsMoving(object sender, DiagramItemsMovingEventArgs e)
        {
            foreach (DiagramItem item in e.Items)
            {
                item.HighlightNewParent = false;
            }

            switch (e.Stage)
            {
                case DiagramActionStage.Finished:
                    e.Cancel = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Assigns the dock visibility only when it differs, so a panel that already matches is
        /// left alone.
        /// </summary>
        private void SetPanelVisibility(DockPanel panel, bool isVisible)
        {
            var curState = panel.Visibility;

            if (isVisible)
            {
                if (curState != DockVisibility.Visible)
                {
                    panel.Visibility = DockVisibility.Visible;
                }
            }
            else
            {
                // Any state other than Hidden, including auto-hide, is changed to Hidden when
                // isVisible is false.
                if (curState != DockVisibility.Hidden)
                {
                    panel.Visibility = DockVisibility.Hidden;
                }
            }
        }

        #region 事件.

        #region Diagram 功能條事件.

        /// <summary>
        /// Switches back to the pointer tool when the mouse enters the scroll bar, so another
        /// active tool does not stay in effect there.
        /// </summary>
        private void ScrollBar_MouseEnter(object sender, EventArgs e)
        {
            diagramControl.OptionsBehavior.ActiveTool = diagramControl.OptionsBehavior.PointerTool;
        }

        #endregion Diagram 功能條事件.

        #region Diagram 控制項右鍵功能.

        /// <summary>
        /// This handler and the BarButtonItem_Run handler further down both send the focused item
        /// to OnlineRun. The Stop and ModuleState handlers are paired the same way.
        /// </summary>
        private void BarButtonItemRun_ItemClick(object sender, ItemClickEventArgs e)
        {
            OnlineRun(this.CurrentFocus);
        }

        private void BarButtonItemStop_ItemClick(object sender, ItemClickEventArgs e)
        {
            OnlineStop(this.CurrentFocus);
        }

        private void BarButtonItemModuleState_ItemClick(object sender, ItemClickEventArgs e)
        {
            OnlineModuleState(this.CurrentFocus);
        }

        #endregion Diagram 控制項右鍵功能.

        /// <summary>
        /// Fills the whole diagram area with the skin's back colour on every background paint.
        /// </summary>
        private void DiagramControl_CustomDrawBackground(object sender, CustomDrawBackgroundEventArgs e)
        {
            e.GraphicsCache.FillRectangle(new SolidBrush(AutoColorDefine.FromSkin.BACKCOLOR), e.TotalBounds);
        }

        /// <summary>
        /// Toggles the shared ShowInfo flag, then redraws so the change is shown.
        /// </summary>
        private void BarButtonItemDeviceInformation_ItemClick(object sender, ItemClickEventArgs e)
        {
            ShowInfo.Value = !ShowInfo.Value;
            this.Redraw(false);
        }

        #region DiagramContextMenuBar 選單項目結果.

        private void BarButtonItem_Run_ItemClick(object sender, ItemClickEventArgs e)
        {
            OnlineRun(this.CurrentFocus);
        }

        private void BarButtonItem_Stop_ItemClick(object sender, ItemClickEventArgs e)
        {
            OnlineStop(this.CurrentFocus);
        }

        private void BarButtonItem_ModuleState_ItemClick(object sender, ItemClickEventArgs e)
        {
            OnlineModuleState(this.CurrentFocus);
        }

        /// <summary>
        /// The edit area is pointed at the focused item first, so the floating edit area shows the
        /// diagnosis page when the notification makes it appear.
        /// </summary>
        private void BarButtonItem_Diagnosis_ItemClick(object sender, ItemClickEventArgs e)
        {
            _userControl_EditArea.FocusDiagnosis(this.CurrentFocus);
            RaiseNotify_ShowFloatingEditArea();
        }

        /// <summary>
        /// Asks for confirmation, then clears the node and resets both focus objects.
        /// </summary>
        private void BarButtonClearModule_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The node id is saved before the resets and written back afterwards, so both
            // CurrentFocus and PreviousFocus still refer to this node.
            var nodeId = CurrentFocus.NodeId;
            var result = MyRestrictMessageBox.ShowDialog(Message.NewFileDeviceViewConfirm,
                                        Common.Confirm,
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Question,
                                        MessageBoxDefaultButton.Button1);

            // No leaves the node and both focus objects unchanged.
            if (result == DialogResult.Yes)
            {
                Log.Write(Level.Debug, Message.CleanDeviceView);

                _nodeOperator.Node.ClearNode();
                CurrentFocus.Reset();
                PreviousFocus.Reset();

                CurrentFocus.NodeId = nodeId;
                PreviousFocus.NodeId = nodeId;

                // Redraws with true after the clear, while the info toggle above redraws with
                // false.
                this.Redraw(true);
            }
        }

        private void BarEditItem2_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Shows the remark form modally, owned by this control, for the current node.
            new Form_Remark(this._nodeInfoShell).ShowDialog(this);
        }

        /// <summary>
        /// Passes the focused container to ReplaceContainer with true as the second argument.
        /// </summary>
        private void BarButtonItemReplaceRack_ItemClick(object sender, ItemClickEventArgs e)
        {
            ReplaceContainer(CurrentFocus, true);
        }

        #endregion DiagramContextMenuBar 選單項目結果.

        /// <summary>
        /// Shows the product list when the control loads.
        /// </summary>
        private void UserControl_AH_DeviceView_Load(object sender, EventArgs e)
        {
            _userControl_ProductList.ShowProductList();
        }

        /// <summary>
        /// Default height is 60% of the control, truncated by the int cast. A height of 500 gives
        /// 300, and 333 gives 199.
        /// </summary>
        private int GetProductListPanelDefaultHeight()
        {
            return (int)(this.Height * 0.6);
        }

        /// <summary>
        /// Yes, No and Cancel lead to three outcomes: Yes calls SetDefaultTagName with false, No
        /// calls it with true, and Cancel does nothing.
        /// </summary>
        private void BarButtonItem_SetAllTag_ItemClick(object sender, ItemClickEventArgs e)
        {
            var nodeOperator = Operator.GetNodeOperatorAH(this._nodeInfoShell);
            _ = MasterBuildingBlock.NodeId;
            {
                var result = MyRestrictMessageBox.ShowDialog(Message.SetAllTag,
                                        Common.Confirm,
                                        MessageBoxButtons.YesNoCancel,
                                        MessageBoxIcon.Question,
                                        MessageBoxDefaultButton.Button1);
                if (result == DialogResult.Yes)
                {
                    nodeOperator.SetDefaultTagName(TagType.Symbol, false);
                }
                else if (result == DialogResult.No)
                {
                    nodeOperator.SetDefaultTagName(TagType.Symbol, true);
                }
            }
        }

        /// <summary>
        /// Only Yes clears the Symbol tags. No leaves them as they are.
        /// </summary>
        private void BarButtonItem_ClearAllTag_ItemClick(object sender, ItemClickEventArgs e)
        {
            var nodeOperator = Operator.GetNodeOperator(this._nodeInfoShell);
            _ = MasterBuildingBlock.NodeId;
            {
                var result = MyRestrictMessageBox.ShowDialog(Message.ClearAllTag,
                                        Common.Confirm,
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Question,
                                        MessageBoxDefaultButton.Button1);

                if (result == DialogResult.Yes)
                {
                    nodeOperator.ClearAllTag(TagType.Symbol);
                }
            }
        }

        /// <summary>
        /// Opens Syconnet from the context menu.
        /// </summary>
        private void BarButtonItem_Syconnet_ItemClick(object sender, ItemClickEventArgs e)
        {
            OpenSyconnet();
        }

        /// <summary>
        /// Hit-tests the diagram at the mouse position to choose the tooltip.
        /// </summary>
        private void ToolTipController_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            var hitItem = this.diagramControl.CalcHitItem(e.ControlMousePosition);

            // Empty space gives no hit item, so no tooltip is set.
            if (hitItem == null)
                return;

            // Only DiagramImage_Icon items get a tooltip, and its text is the icon's ErrorMessage.
            // Other hit items leave e.Info unset.
            DiagramImage_Icon cell = hitItem as DiagramImage_Icon;
            if (cell != null)
            {
                ToolTipControlInfo info = null;

                info = new ToolTipControlInfo(cell, cell.ErrorMessage);
                if (info != null)
                    e.Info = info;
            }
        }

        #endregion 事件.

        /// <summary>
        /// Disposes the designer components only when called with disposing true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // UnsubscribeEvents runs after base.Dispose, whatever the value of disposing.
            base.Dispose(disposing);
            UnsubscribeEvents();
        }
    }
}
