/*
 * Handles the device view's toolbar and context-menu items. Click handlers check the UI state and
 * the focused node. They then either raise a notification (action dialog, network view), call the
 * external software helper, or run clipboard, replace, clear and online commands. Visibility
 * helpers show, hide, enable or disable items for the selected product. ShowMenuAdd stores the
 * target diagram item in barButtonItemAdd.Tag, and BarButtonItemAdd_ItemClick later reads it back
 * to build the block to add. Diagram handlers recolour the selection border, cancel finished drags
 * and paint the background from the current skin.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using Obledex.Diagram.AS.DeviceView.Forms;
using Obledex.Diagram.Base.DeviceView.Forms;
using Obledex.Diagram.Shared.Forms;
using SolsaVel.Common.Logger;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol;
using SolsaVel.Define.Protocol.HWCONFIG;
using SolsaVel.Network.Operator;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Language;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Utility;
using SolsaVel.ProjectFile.V0008;
using MoreLinq;
using System;
using SolsaVel.Network.DeviceBase;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using SolsaVel.Common.Interface;
using DevExpress.XtraDiagram;
using Obledex.Diagram.Shared.Forms.ActionDialog;
using DevExpress.Diagram.Core;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraTab;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using Convert = System.Convert;

using Message = SolsaVel.Language.Message;

namespace Obledex.Diagram.AS.DeviceView
{
    public sealed partial class UserControl_AS_DeviceView : DeviceViewBase, ISkinChangeable
    {
        #region Functions

        /// <summary>
        /// 複製事件
        /// </summary>
        /// <returns>Copy status.</returns>
        private bool CopyClickEvent()
        {
            // Makes the same Copy(true) call as BarButtonItemCopy_ItemClick, but returns Copy's
            // result to the caller.
            return Copy(true);
        }

        /// <summary>
        /// 貼上事件
        /// </summary>
        /// <returns>Paste status.</returns>
        private bool PasteClickEvent()
        {
            // Calls Paste with true, whereas ShowMenuEdit and ShowMenuAdd call Paste(false) and
            // use only its result to set the Paste item's visibility.
            return Paste(true);
        }

        /// <summary>
        /// Upload functional block parameter click event.
        /// </summary>
        /// <returns>Upload functional block parameter status.</returns>
        private bool UploadClickEvent()
        {
            // Uploading needs the view in Edit state; any other state returns false before any
            // dialog is raised.
            if (UiState != UiState.Edit)
            {
                return false;
            }

            Guid nodeId = CurrentFocus.NodeId;
            // An empty Guid means no node is focused, so there is nothing to upload from.
            if (nodeId == default(Guid))
            {
                return false;
            }

            ActionDialogEventArgs args = new ActionDialogEventArgs
            {
                NodeId = nodeId,
                BarAction = CommunicationAction.Upload,
                ProtocolType = ProtocolType.Undefined,
                TaskTab = ActionDialogTaskTab.Undefined
            };
            // Returns true only when the dialog closes with OK; any other dialog result yields
            // false.
            if (RaiseNotify_OpenActionDialog(args) == DialogResult.OK)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Download functional block parameter click event.
        /// </summary>
        /// <returns>Download functional block parameter status.</returns>
        private bool DownloadClickEvent()
        {
            if (UiState != UiState.Edit)
            {
                return false;
            }

            Guid nodeId = CurrentFocus.NodeId;
            if (nodeId == default(Guid))
            {
                return false;
            }

            ActionDialogEventArgs args = new ActionDialogEventArgs
            {
                NodeId = nodeId,
                BarAction = CommunicationAction.Download,
                ProtocolType = ProtocolType.Undefined,
                TaskTab = ActionDialogTaskTab.Undefined
            };
            // The dialog result is not checked here; the method returns true whenever the dialog
            // has been raised, unlike upload and scan.
            RaiseNotify_OpenActionDialog(args);

            return true;
        }
        /// <summary>
        /// Scan runs the same Edit-state and node-id checks as upload, plus two device checks. A
        /// simulator connection is refused with a logged warning. A main module whose hardware
        /// configuration reports no scan support is refused without a message.
        /// </summary>
        private bool ScanClickEvent()
        {
            if (UiState != UiState.Edit)
            {
                return false;
            }

            Guid nodeId = CurrentFocus.NodeId;
            // The simulator check runs before the node-id check, so a simulator connection logs
            // its warning even when no node is focused.
            if (_nodeOperatorAS.ConnectorSetting.IsSimulator)
            {
                Log.Write(Level.Warning, Message.SimulatorNotSupport);
                return false;
            }
            //根據選擇從模組讀取的絞集資訊由進行對應
            //例如:81P014支持，但81Pxxx不支持
            if (_nodeOperatorAS.GetMainModuleBase().FieldBus.HardwareConfiguration != null&&!_nodeOperatorAS.GetMainModuleBase().FieldBus.HardwareConfiguration.
                Communication.SupportScan)
            {
                // Reached only when a hardware configuration exists and its
                // Communication.SupportScan is false; a null configuration skips this check and
                // the scan goes ahead.
                return false;
            }
            if (nodeId == default(Guid))
            {
                return false;
            }

            ActionDialogEventArgs args = new ActionDialogEventArgs
            {
                NodeId = nodeId,
                BarAction = CommunicationAction.Scan,
                ProtocolType = ProtocolType.Undefined,
                TaskTab = ActionDialogTaskTab.Undefined
            };
            // As with upload, true means the dialog closed with OK.
            if (RaiseNotify_OpenActionDialog(args) == DialogResult.OK)
            {
                return true;

            }

            return false;
        }

        #endregion Functions

        #region Open External Builder

        /// <summary>
        /// 開啟SCMsoft
        /// </summary>
        private void OpenScmsoft()
        {
            // The current focus is passed as is; picking the target node and module from it is
            // left to the external software helper.
            _externalSoftwareHelper.OpenScmsoft(CurrentFocus);
        }

        /// <summary>
        /// 開啟DciSoft
        /// </summary>
        private void OpenDciSoft()
        {
            _externalSoftwareHelper.OpenDciSoft(CurrentFocus);
        }

        /// <summary>
        /// 開啟Ecat Builder
        /// </summary>
        private void OpenEcatBuilder()
        {
            // EtherCAT does not go through the external software helper; a network-view
            // notification is raised for the focused item with the EtherCAT protocol type.
            RaiseNotify_OpenNetworkView(CurrentFocus, ProtocolType.EtherCAT);
        }

        /// <summary>
        /// 開啟DeviceNet Builder
        /// </summary>
        private void OpenDeviceNet()
        {
            _externalSoftwareHelper.OpenDeviceNetBuilder(CurrentFocus);
        }

        /// <summary>
        /// 開啟CanOpen Builder
        /// </summary>
        private void OpenCanopenBuilder()
        {
            _externalSoftwareHelper.OpenCanopenBuilder(CurrentFocus);
        }

        /// <summary>
        /// 開啟Eip Builder
        /// </summary>
        private void OpenEipBuilder(bool isFromFEN02)
        {
            // Like EtherCAT, Ethernet/IP opens through a network-view notification rather than the
            // external software helper, using the telegram-level protocol type.
            RaiseNotify_OpenNetworkView(CurrentFocus, ProtocolType.Ethernet_IP_Telegram_Level);
        }

        /// <summary>
        /// 開啟LC Wizard
        /// </summary>
        private void OpenAsLcWizard()
        {
            _externalSoftwareHelper.OpenAsLcWizard(CurrentFocus);
        }

        #endregion Open External Builder
        #region Toolbar events

        /// <summary>
        /// The bar button item add item click.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Item click event arguments.</param>
        private void BarButtonItemAdd_ItemClick(object sender, ItemClickEventArgs e)
        {
            // ShowMenuAdd set the Tag to the item the add menu was shown for. A pre-add
            // placeholder supplies node and rack, and its Direction is passed along unchanged.
            if (barButtonItemAdd.Tag is DiagramImage_PreAddModule item)
            {
                var buildingBlock = new BuildingBlock
                {
                    NodeId = item.NodeId,
                    RackId = item.RackId
                };
                AddByMouseDoubleClickOnPreAddDiagram(buildingBlock, item.Direction);
            }
            else
            {
                // A Tag that is neither a pre-add placeholder nor a function card slot, null
                // included, makes the click do nothing.
                if (!(barButtonItemAdd.Tag is DiagramContainer_FunctionCardSlot functionCardSlot))
                {
                    return;
                }

                // Node, rack and module come from the slot's parent item, and the slot adds only
                // its physical port id, so the new block is addressed to that port of the parent
                // module.
                var buildingBlock = new BuildingBlock
                {
                    NodeId = functionCardSlot.CustomParentItem.NodeId,
                    RackId = functionCardSlot.CustomParentItem.RackId,
                    ModuleId = functionCardSlot.CustomParentItem.ModuleId,
                    FunctionCardPhysicalPortId = functionCardSlot.FunctionCardPhysicalPortId
                };
                AddByMouseDoubleClickOnFunctionCardSlotDiagram(buildingBlock);
            }
        }

        /// <summary>
        /// Rearranges device registers only after confirmation; with a Yes/No box, any answer other
        /// than No continues.
        /// </summary>
        private void BarButtonRearrange_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (MyRestrictMessageBox.ShowDialog(Message.TheAddressWillBeRearrange + " " + Message.AreYouSureToContinue,
                Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button1) == DialogResult.No)
            {
                return;
            }

            _nodeOperatorAS.DeviceRange.RearrangeDeviceRegister();
            Log.Write(Level.Information, Message.InputOutputDeviceRearrangeCompleted);
        }

        private void BarButtonItemCut_ItemClick(object sender, ItemClickEventArgs e)
        {
            Cut(true);
        }

        private void BarButtonItemCopy_ItemClick(object sender, ItemClickEventArgs e)
        {
            Copy(true);
        }

        private void BarButtonItemPaste_ItemClick(object sender, ItemClickEventArgs e)
        {
            Paste(true);
        }

        private void BarButtonItemDelete_ItemClick(object sender, ItemClickEventArgs e)
        {
            Delete(true);
        }

        private void BarButtonSameType_ItemClick(object sender, ItemClickEventArgs e)
        {
            // SameType passes true and AllType passes false as ReplaceContainer's second argument;
            // otherwise the two calls are identical.
            ReplaceContainer(CurrentFocus, true);
        }

        private void BarButtonAllType_ItemClick(object sender, ItemClickEventArgs e)
        {
            ReplaceContainer(CurrentFocus, false);
        }
        #endregion Toolbar events

        #region Diagram events

        /// <summary>
        /// Get the first selected parent container
        /// </summary>
        /// <param name="item"> DiagramItem </param>
        /// <returns> DiagramContainer</returns>
        private DiagramItem GetFirstSelectableParentItem(DiagramItem item)
        {
            // Walks up the ParentItem links of a non-selectable item and stops at the first
            // selectable ancestor. If no ancestor is selectable, found ends as the topmost
            // ancestor, not null. Example: a non-selectable text inside a non-selectable slot
            // inside a parentless rack returns the rack. A non-selectable item with no parent
            // returns null.
            DiagramItem found = null;
            if (item == null)
            {
                return null;
            }

            // A selectable item is returned as is, without walking up.
            if (item.CanSelect)
            {
                return item;
            }

            while (item?.ParentItem != null)
            {
                found = item.ParentItem;
                item = item.ParentItem;
                if (item.CanSelect)
                {
                    break;
                }
            }

            return found;
        }

        private void DiagramControl_SelectionChanged(object sender, DiagramSelectionChangedEventArgs e)
        {
            // Ignores the event once disposal has begun, so no selection work runs against a
            // control being disposed.
            if (Disposing || IsDisposed)
            {
                return;
            }

            // When CanSelectionChanged refuses, neither the selection handling nor the UI-state
            // refresh runs.
            if (!CanSelectionChanged())
            {
                return;
            }
            DiagramControl_SelectionChanged();
            // Re-applies the current UiState, passing true, after the parameterless handler has
            // processed the new selection.
            SetUiState(UiState, true);
        }

        /// <summary>
        /// DiagramControl Item 繪圖完成後的事件
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Custom draw item event arguments.</param>
        private void DiagramControl_CustomDrawItem(object sender, CustomDrawItemEventArgs e)
        {
            // Unselected items keep the control's default drawing; only selected ones are drawn
            // here.
            if (!e.Item.IsSelected)
            {
                return;
            }

            //把藍色框框拿掉
            e.Appearance.BorderColor = AutoColorDefine.FromSkin.DIAGRAM_SELECTED;
            // Draws the whole item with the skin's selected-border colour in place of the default
            // one.
            e.DefaultDraw(CustomDrawItemMode.All);

            // Marking the event handled stops the control from drawing the item again with its own
            // selection border on top.
            e.Handled = true;
        }
        #endregion Diagram events

        #region Context menu and buttom visibility

        /// <summary>
        /// 顯示通訊軟體功能按鈕
        /// </summary>
        /// <param name="moduleBase">moduleBase object.</param>
        private void ShowCommunicationSoftware(ModuleBase moduleBase)
        {
            // Only hardware configurations that implement IExternalBuilderSupport list builders;
            // for any other module no item is changed.
            if (!(moduleBase.FieldBus.HardwareConfiguration is IExternalBuilderSupport externalBuilderAdapter))
            {
                return;
            }

            // The parent Communication Software item becomes visible as soon as one builder is
            // supported, even if none is currently usable.
            if (externalBuilderAdapter.SupportBuilder.Any())
            {
                barButtonItemCommunicationSoftware.Visibility = BarItemVisibility.Always;
            }

            //總是顯示所有可能的通訊軟體
            foreach (var builder in externalBuilderAdapter.SupportBuilder)
            {
                // First pass: each supported builder gets its item shown but disabled. DCI soft
                // has no case here, so its item keeps its previous state.
                switch (builder.ExternalBuilder)
                {
                    case ExternalExecute.Soft.DEVICENET_BUILDER:
                        barButtonItem_DeviceNet.Visibility = BarItemVisibility.Always;
                        barButtonItem_DeviceNet.Enabled = false;
                        break;

                    case ExternalExecute.Soft.CANOPEN_BUILDER:
                        // CANopen builders are split by name: a ShowName containing "FCOPM"
                        // (case-sensitive) uses the separate FCOPM item, and any other uses the
                        // plain CANopen item.
                        if (builder.ShowName.Contains("FCOPM"))
                        {
                            barButtonItem_CanopenFcopm.Visibility = BarItemVisibility.Always;
                            barButtonItem_CanopenFcopm.Enabled = false;
                        }
                        else
                        {
                            barButtonItem_Canopen.Visibility = BarItemVisibility.Always;
                            barButtonItem_Canopen.Enabled = false;
                        }

                        break;

                    case ExternalExecute.Soft.EIP_BUILDER:
                        barButtonItem_Eip.Visibility = BarItemVisibility.Always;
                        barButtonItem_Eip.Enabled = false;
                        break;

                    case ExternalExecute.Soft.ECAT_BUILDER:
                        barButtonItem_Ecat.Visibility = BarItemVisibility.Always;
                        barButtonItem_Ecat.Enabled = false;
                        break;

                    case ExternalExecute.Soft.SCMSoft:
                        barButtonItem_Scmsoft.Visibility = BarItemVisibility.Always;
                        barButtonItem_Scmsoft.Enabled = false;
                        break;

                    case ExternalExecute.Soft.LC_WIZARD:
                        barButtonItem_LcWizard.Visibility = BarItemVisibility.Always;
                        barButtonItem_LcWizard.Enabled = false;
                        break;
                    default:
                        continue;
                }
            }
            //根據底下支援且可以顯示的軟體開啟相對應的按鈕
            foreach (var builder in externalBuilderAdapter.CurrentSupportBuilder)
            {
                //等於右鍵有啟用通訊軟體
                switch (builder.ExternalBuilder)
                {
                    // Second pass: builders in CurrentSupportBuilder are enabled through the
                    // ShowMenu helpers, which also set visibility. A builder listed there but not
                    // in SupportBuilder still ends up visible and enabled.
                    case ExternalExecute.Soft.DEVICENET_BUILDER:
                        ShowMenuDevicenetBuilder();
                        break;

                    case ExternalExecute.Soft.CANOPEN_BUILDER:
                        if (builder.ShowName.Contains("FCOPM"))
                        {
                            ShowMenuCanopenFcopmBuilder();
                        }
                        else
                        {
                            ShowMenuCanopenBuilder();
                        }

                        break;

                    case ExternalExecute.Soft.EIP_BUILDER:
                        ShowMenuEipBuilder();
                        break;

                    case ExternalExecute.Soft.ECAT_BUILDER:
                        ShowMenuEcatBuilder();
                        break;

                    case ExternalExecute.Soft.SCMSoft:
                        ShowMenuScmsoft();
                        break;

                    case ExternalExecute.Soft.LC_WIZARD:
                        ShowMenuLcWizard();
                        break;
                    default:
                        continue;
                }
            }
        }


        /// <summary>
        /// Show menu edit.
        /// </summary>
        private void ShowMenuEdit(FunctionCardSlotType functionCardSlotType = FunctionCardSlotType.None)
        {
            // Two-slot function cards hide cut, copy and all replace items, leaving delete and,
            // when available, paste; other slot types show them all.
            bool isTwoSloteFunctionCard = FunctionCardMap.IsTwoSlotFunctionCard(functionCardSlotType);

            if (isTwoSloteFunctionCard)
            {
                barButtonItemCut.Visibility = BarItemVisibility.Never;
                barButtonItemCopy.Visibility = BarItemVisibility.Never;
                barSubItemReplace.Visibility = BarItemVisibility.Never;
                barButtonAllType.Visibility = BarItemVisibility.Never;
                barButtonSameType.Visibility = BarItemVisibility.Never;
            }
            else
            {
                barButtonItemCut.Visibility = BarItemVisibility.Always;
                barButtonItemCopy.Visibility = BarItemVisibility.Always;
                barSubItemReplace.Visibility = BarItemVisibility.Always;
                barButtonAllType.Visibility = BarItemVisibility.Always;
                barButtonSameType.Visibility = BarItemVisibility.Always;
            }

            // The edit menu always offers Delete and never Add, the reverse of ShowMenuAdd.
            barButtonItemDelete.Visibility = BarItemVisibility.Always;
            barButtonItemAdd.Visibility = BarItemVisibility.Never;
            // Paste(false) decides whether the Paste item is shown at all, rather than shown
            // disabled.
            if (Paste(false))
            {
                barButtonItemPaste.Visibility = BarItemVisibility.Always;
            }
            else
            {
                barButtonItemPaste.Visibility = BarItemVisibility.Never;
            }
        }

        /// <summary>
        /// Shows the menu add.
        /// </summary>
        private void ShowMenuAdd(DiagramItem product)
        {
            // Storing the item in Tag is how BarButtonItemAdd_ItemClick learns which placeholder
            // or slot to add to.
            barButtonItemAdd.Tag = product;
            barButtonAllType.Visibility = BarItemVisibility.Never;
            barButtonSameType.Visibility = BarItemVisibility.Never;
            barSubItemReplace.Visibility = BarItemVisibility.Never;
            barButtonItemCut.Visibility = BarItemVisibility.Never;
            barButtonItemCopy.Visibility = BarItemVisibility.Never;
            barButtonItemDelete.Visibility = BarItemVisibility.Never;
            barButtonItemAdd.Visibility = BarItemVisibility.Always;
            if (Paste(false))
            {
                barButtonItemPaste.Visibility = BarItemVisibility.Always;
            }
            else
            {
                barButtonItemPaste.Visibility = BarItemVisibility.Never;
            }
        }

        /// <summary>
        /// Sets online items on the barButtonItem_ set. The master node's main module gets Run and
        /// Stop. Other modules in Running, Error or Stopping state get the module-state item only
        /// if IsOnlineOperatableModule passes, and here it is hidden otherwise. In other states it
        /// is left unchanged. Diagnosis is shown in every case.
        /// </summary>
        private void ShowBarButtonOnline(ModuleBase modulebase)
        {
            if (Operator.GetNodeOperatorAS(_nodeInfoShell).Node.IsMasterNode() && modulebase.IsMainModule)
            {
                barButtonItem_Run.Visibility = BarItemVisibility.Always;
                barButtonItem_Stop.Visibility = BarItemVisibility.Always;
            }
            else if (modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Running
                || modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Error
                || modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Stopping)
            {
                if (IsOnlineOperatableModule(modulebase))
                {
                    barButtonItem_ModuleState.Visibility = BarItemVisibility.Always;
                }
                else
                {
                    barButtonItem_ModuleState.Visibility = BarItemVisibility.Never;
                }
            }
            barButtonItem_Diagnosis.Visibility = BarItemVisibility.Always;
        }

        /// <summary>
        /// 顯示右鍵產品在線按鈕
        /// </summary>
        /// <param name="modulebase">Module base.</param>
        private void ShowMenuOnline(ModuleBase modulebase)
        {
            // Works on the second item set (barButtonItemRun and related items) and only ever
            // makes items visible: unlike ShowBarButtonOnline, it never hides the module-state
            // item and does not touch diagnosis.
            if (Operator.GetNodeOperatorAS(_nodeInfoShell).Node.IsMasterNode() && modulebase.IsMainModule)
            {
                barButtonItemRun.Visibility = BarItemVisibility.Always;
                barButtonItemStop.Visibility = BarItemVisibility.Always;
            }
            else
            {
                if (modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Running
                    || modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Error
                    || modulebase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.Stopping)
                {
                    if (IsOnlineOperatableModule(modulebase))
                    {
                        barButtonItemModuleState.Visibility = BarItemVisibility.Always;
                    }
                }
            }
        }
        /// <summary>
        /// Each ShowMenu builder helper makes the parent Communication Software item and its own
        /// item visible and enabled; ShowCommunicationSoftware calls them for builders that are
        /// currently usable.
        /// </summary>
        private void ShowMenuScmsoft()
        {
            barButtonItemCommunicationSoftware.Visibility = BarItemVisibility.Always;
            barButtonItem_Scmsoft.Visibility = BarItemVisibility.Always;
            barButtonItem_Scmsoft.Enabled = true;
        }
        private void ShowMenuDevicenetBuilder()
        {
            barButtonItemCommunicationSoftware.Visibility = BarItemVisibility.Always;
            barButtonItem_DeviceNet.Visibility = BarItemVisibility.Always;
            barButtonItem_DeviceNet.Enabled = true;
        }
        private void ShowMenuCanopenBuilder()
        {
            barButtonItemCommunicationSoftware.Visibility = BarItemVisibility.Always;
            barButtonItem_Canopen.Visibility = BarItemVisibility.Always;
            barButtonItem_Canopen.Enabled = true;
        }
        private void ShowMenuCanopenFcopmBuilder()
        {
            barButtonItemCommunicationSoftware.Visibility = BarItemVisibility.Always;
            barButtonItem_CanopenFcopm.Visibility = BarItemVisibility.Always;
            barButtonItem_CanopenFcopm.Enabled = true;
        }
        private void ShowMenuEipBuilder()
        {
            barButtonItemCommunicationSoftware.Visibility = BarItemVisibility.Always;
            barButtonItem_Eip.Visibility = BarItemVisibility.Always;
            barButtonItem_Eip.Enabled = true;
        }
        private void ShowMenuEcatBuilder()
        {
            barButtonItemCommunicationSoftware.Visibility = BarItemVisibility.Always;
            barButtonItem_Ecat.Visibility = BarItemVisibility.Always;
            barButtonItem_Ecat.Enabled = true;
        }
        private void ShowMenuLcWizard()
        {
            barButtonItemCommunicationSoftware.Visibility = BarItemVisibility.Always;
            barButtonItem_LcWizard.Visibility = BarItemVisibility.Always;
            barButtonItem_LcWizard.Enabled = true;
        }
        /// <summary>
        /// Applies one visibility to the parent item and all eight builder items, DCI soft
        /// included, and leaves Enabled untouched.
        /// </summary>
        private void ShowMenuSoftAll(bool isShow = true)
        {
            BarItemVisibility itemVisibility = isShow ? BarItemVisibility.Always : BarItemVisibility.Never;
            barButtonItemCommunicationSoftware.Visibility = itemVisibility;
            barButtonItem_Scmsoft.Visibility = itemVisibility;
            barButtonItem_Eip.Visibility = itemVisibility;
            barButtonItem_Ecat.Visibility = itemVisibility;
            barButtonItem_Canopen.Visibility = itemVisibility;
            barButtonItem_CanopenFcopm.Visibility = itemVisibility;
            barButtonItem_DeviceNet.Visibility = itemVisibility;
            barButtonItem_Dcisoft.Visibility = itemVisibility;
            barButtonItem_LcWizard.Visibility = itemVisibility;
        }
        #endregion Context menu and buttom visibility

        #region Barbutton Online

        /// <summary>
        /// 禁止拖拉物件堆疊進去
        /// </summary>
        private void DiagramControl_ItemsMoving(object sender, DiagramItemsMovingEventArgs e)
        {
            // Turning off HighlightNewParent stops the control from marking a container as a drop
            // target while items are dragged.
            foreach (var item in e.Items)
            {
                item.HighlightNewParent = false;
            }

            switch (e.Stage)
            {
                case DiagramActionStage.Start:
                case DiagramActionStage.Continue:
                case DiagramActionStage.Canceled:
                    break;
                // Start, Continue and Canceled pass through so the drag runs, but Finished is
                // cancelled, so a dragged move is never applied.
                case DiagramActionStage.Finished:
                    e.Cancel = true;
                    break;
                default:
                    return;
            }
        }
        private void ScrollBar_MouseEnter(object sender, EventArgs e)
        {
            // Whatever tool is active, entering the scroll bar resets the diagram to the pointer
            // tool.
            diagramControl.OptionsBehavior.ActiveTool = diagramControl.OptionsBehavior.PointerTool;
        }
        #endregion Barbutton Online

        #region 選單事件出口

        /// <summary>
        /// Run, Stop and module-state each have two handlers, one per item set, and both call the
        /// same online method.
        /// </summary>
        private void BarButtonItemRun_ItemClick(object sender, ItemClickEventArgs e)
        {
            OnlineRun();
        }

        private void BarButtonItemStop_ItemClick(object sender, ItemClickEventArgs e)
        {
            OnlineStop();
        }

        private void BarButtonItem_Dcisoft_ItemClick(object sender, ItemClickEventArgs e)
        {
            OpenDciSoft();
        }

        private void BarButtonItem_Eip_ItemClick(object sender, ItemClickEventArgs e)
        {
            OpenEipBuilder(false);
        }

        private void BarButtonItem_EipFen02_ItemClick(object sender, ItemClickEventArgs e)
        {
            OpenEipBuilder(true);
        }

        private void BarButtonItem_Ecat_ItemClick(object sender, ItemClickEventArgs e)
        {
            OpenEcatBuilder();
        }

        private void BarButtonItem_Scmsoft_ItemClick(object sender, ItemClickEventArgs e)
        {
            OpenScmsoft();
        }

        private void BarButtonItem_DeviceNet_ItemClick(object sender, ItemClickEventArgs e)
        {
            OpenDeviceNet();
        }

        private void BarButtonItem_Canopen_ItemClick(object sender, ItemClickEventArgs e)
        {
            OpenCanopenBuilder();
        }

        private void BarButtonItem_LcWizard_ItemClick(object sender, ItemClickEventArgs e)
        {
            OpenAsLcWizard();
        }

        private void BarButtonItemModuleState_ItemClick(object sender, ItemClickEventArgs e)
        {
            OnlineModuleState(CurrentFocus);
        }

        #endregion 選單事件出口

        #region 其他函數

        /// <summary>
        /// Diagrams the background custom draw.
        /// </summary>
        private void DiagramControl_CustomDrawBackground(object sender, CustomDrawBackgroundEventArgs e)
        {
            // Fills the diagram's total bounds, not just the visible area, with the skin's
            // background colour on each background paint.
            e.GraphicsCache.FillRectangle(
                new SolidBrush(AutoColorDefine.FromSkin.BACKCOLOR),
                e.TotalBounds);
        }
        private void DiagramControl_MouseMove(object sender, MouseEventArgs e)
        {
            // Forwards to the shared DiagramControlMouseMove with the original sender and
            // arguments.
            DiagramControlMouseMove(sender, e);
        }

        #endregion 其他函數

        #region 設備資訊
        private void BarButtonItemDeviceInformation_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Flips the shared ShowInfo flag; the change only appears after the redraw, which
            // passes false here, whereas clearing the node passes true.
            ShowInfo.Value = !ShowInfo.Value;
            // 畫面重繪
            Redraw(false);
        }

        #endregion 設備資訊

        #region 在線功能
        private void BarButtonItem_Run_ItemClick(object sender, ItemClickEventArgs e)
        {
            OnlineRun();
        }
        private void BarButtonItem_Stop_ItemClick(object sender, ItemClickEventArgs e)
        {
            OnlineStop();
        }
        private void BarButtonItem_ModuleState_ItemClick(object sender, ItemClickEventArgs e)
        {
            OnlineModuleState(CurrentFocus);
        }
        private void BarButtonItem_Diagnosis_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Points the edit area's diagnosis at the current item before asking for the floating
            // edit area to be shown.
            _userControl_EditArea.FocusDiagnosis(CurrentFocus);
            RaiseNotify_ShowFloatingEditArea();
        }
        #endregion 在線功能

        /// <summary>
        /// Bar the button clear module item click.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Item click event arguments.</param>
        private void BarButtonClearModule_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The node id is read before the focus records are reset and written back into both
            // afterwards, so both still refer to the same node after it is emptied.
            Guid nodeId = CurrentFocus.NodeId;
            if (MyRestrictMessageBox.ShowDialog(
                Message.NewFileDeviceViewConfirm, Common.Confirm, MessageBoxButtons.YesNo,
                MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                Log.Write(Level.Information, Message.CleanDeviceView);
                // Runs only on Yes; No leaves the node and both focus records untouched.
                _nodeOperatorAS.Node.ClearNode();
                CurrentFocus.Reset();
                PreviousFocus.Reset();
                CurrentFocus.NodeId = nodeId;
                PreviousFocus.NodeId = nodeId;
                // Redraws with true after the node's contents are cleared, unlike the information
                // toggle.
                Redraw(true);
            }
        }

        /// <summary>
        /// Bars the edit item2 item click.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Item click event arguments.</param>
        private void BarEditItem2_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Opens the remark form modally for the current node shell, with this control as
            // owner.
            new Form_Remark(_nodeInfoShell).ShowDialog(this);
        }

        /// <summary>
        /// Determines whether the specified modulebase is online operatable module.
        /// </summary>
        /// <param name="modulebase">The modulebase.</param>
        /// <returns><c>true</c> if the specified modulebase is online operatable module; otherwise, <c>false</c>.</returns>
        private bool IsOnlineOperatableModule(ModuleBase modulebase)
        {
            // Only PowerCpu, HighSpeedCpu and FunctionCard modules count as operatable online;
            // both online-item helpers use this to decide whether the module-state item appears.
            return modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.PowerCpu
                   || modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.HighSpeedCpu
                   || modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.FunctionCard;
        }


    }
}
