/*
 * Handles the EtherNetIP network diagram's toolbar and popup clicks, switches the menus and
 * diagram between the Normal and Online UI states, and drives drag-and-drop rearranging of nodes
 * plus the start of connector drawing. Most click handlers forward to ShowEditAreaFocusPage, to
 * the clipboard methods with true, or to Notify_ShowDeviceView, using CurrentFocus for the node,
 * rack, module and slot. SetUiState stores the new state, applies NormalUi or OnlineUi, then
 * passes the state on to the child controls. During a drag, CustomItemQueryContinueDrag records
 * the hovered item in _dcTargetItem and shows highlight and arrow cues. CustomItemDragResult then
 * reads _dcTargetItem and _lastHighLightedItem to move or swap nodes, and clears the cues
 * afterwards.
 */
using DragAction = System.Windows.Forms.DragAction;
using CsvHelper;
using DevExpress.Data.Filtering;
using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using Obledex.Diagram.AH.DeviceView;
using Obledex.Diagram.AS.DeviceView;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Base.NetworkView;
using Obledex.Diagram.EIP.NetworkView.Forms;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Network;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile.V0008;
using MoreLinq;
using Ookii.Dialogs.WinForms;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

namespace Obledex.Diagram.EIP.NetworkView
{
    /// <summary>
    ///     EtherNetIP 圖面
    /// </summary>
    public sealed partial class UserControl_EIP_NetworkView : NetworkViewBase, ICaption
    {
        #region Event handlers

        private void BarButtonItemInformation_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Finds the focused node by id. A NodeInfo_EIP_Master opens the master diagnose tab,
            // and anything else opens the slave tab, including when no node matches and
            // FirstOrDefault returns null.
            EditAreaInnerTab selectedTabIndex = _network.Nodes.FirstOrDefault(x => x.Id == CurrentFocus.NodeId) is NodeInfo_EIP_Master ? EditAreaInnerTab.Diagnose_EIP_Master : EditAreaInnerTab.Diagnose_EIP_Slave;
            ShowEditAreaFocusPage(selectedTabIndex);
        }

        private void BarButtonItemEIPParameter_ItemClick(object sender, ItemClickEventArgs e)
        {
            ShowEditAreaFocusPage(EditAreaInnerTab.Parameter);
        }

        private void BarButtonItemDeviceParameter_ItemClick(object sender, ItemClickEventArgs e)
        {
            ShowEditAreaFocusPage(EditAreaInnerTab.DeviceProperty);
        }

        /// <summary>
        ///     快速連線按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BarButtonItemFastConnect_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The form receives AddNewNetworkConnectorByFastConnect as its callback, plus the
            // current bus, connection and node lists. ShowDialog keeps it modal until it closes.
            Form_FastConnect frm = new Form_FastConnect(AddNewNetworkConnectorByFastConnect,
                _network.GetNetworkBusBasicInfoList(), _network.GetBasicConnectionInfoList(), _network.GetNodeBasicInfoList());
            frm.ShowDialog();
        }

        /// <summary>
        ///     進行Parameter之InformationBackUp
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BarButtonItem_ParameterBackup_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Backs up parameters only for the node that currently has focus.
            OpenParameterBackup(CurrentFocus.NodeId);
        }

        /// <summary>
        ///     按下Delete按鈕(Toolbar on Mainform, 左上角的操作)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BarButtonItemDelete_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Passing true performs the delete. NormalUi calls the same method with false and uses
            // only the returned bool to enable Edit.Delete.
            Delete(true);
        }

        /// <summary>
        ///     按下Cut按鈕(Toolbar on Mainform, 左上角的操作)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BarButtonItemCut_ItemClick(object sender, ItemClickEventArgs e)
        {
            // true performs the cut. NormalUi calls Cut(false) to decide whether Edit.Cut is
            // enabled.
            Cut(true);
        }

        /// <summary>
        ///     按下Paste按鈕(Toolbar on Mainform, 左上角的操作)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BarButtonItemPaste_ItemClick(object sender, ItemClickEventArgs e)
        {
            // true performs the paste. NormalUi calls Paste(false) to decide whether Edit.Paste is
            // enabled.
            Paste(true);
        }

        /// <summary>
        ///     按下Copy按鈕(Toolbar on Mainform, 左上角的操作)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BarButtonItemCopy_ItemClick(object sender, ItemClickEventArgs e)
        {
            // true performs the copy. NormalUi calls Copy(false) to decide whether Edit.Copy is
            // enabled.
            Copy(true);
        }

        /// <summary>
        ///     檢視機架
        /// </summary>
        private void BarButtonItem_HardwareConfiguration_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Opens the device view on the HardwareConfiguration tab for the focused node, rack,
            // module and slot. raiseNotify is false.
            Notify_ShowDeviceView?.Invoke(new ShowDeviceViewEventArgs(CurrentFocus.NodeId, CurrentFocus.RackId, CurrentFocus.ModuleId, CurrentFocus.SlotIndex), raiseNotify: false, tab: EditAreaInnerTab.HardwareConfiguration);
        }

        private void BarButtonItem_RtuConfiguration_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Passes exactly the same arguments and tab as the hardware configuration handler.
            Notify_ShowDeviceView?.Invoke(new ShowDeviceViewEventArgs(CurrentFocus.NodeId, CurrentFocus.RackId, CurrentFocus.ModuleId, CurrentFocus.SlotIndex), raiseNotify: false, tab: EditAreaInnerTab.HardwareConfiguration);
        }

        #endregion EventHandlers
        #region Private methods

        /// <summary>
        /// 當我透過快速連線來增加物件
        /// </summary>
        /// <param name="dataList"></param>
        private void AddNewNetworkConnectorByFastConnect(IEnumerable<(Guid busId, BuildingBlock data)> dataList)
        {
            // An empty list adds nothing and creates no bus.
            if (dataList.Any())
            {
                var busId = Guid.Empty;
                // Only the building blocks are collected here. The per-entry bus ids are read
                // again later from dataList.
                var buildingBlocks = new List<BuildingBlock>();
                foreach (var buildingData in dataList)
                {
                    var building = buildingData.data;
                    buildingBlocks.Add(building);
                }

                // Drops every block whose CanAddConnection result is false. If none remain,
                // nothing is added and no bus is created.
                buildingBlocks.RemoveAll(x => _network.CanAddConnection(x).Result == false);
                if (buildingBlocks.Any())
                {
                    // If any entry has an empty bus id, one new bus is created and receives all
                    // remaining blocks. For example, entries (B1, x) and (Empty, y) put both x and
                    // y on the new bus.
                    if (dataList.Any(x => x.busId == Guid.Empty))
                    {
                        busId = _network.AddBus();
                    }

                    // With no new bus, every remaining block goes to the first entry's bus. For
                    // example, entries (B1, x) and (B2, y) put both on B1.
                    if (busId == Guid.Empty)
                    {
                        _network.AddConnectionMulti(dataList.First().busId, buildingBlocks);
                    }
                    else
                    {
                        _network.AddConnectionMulti(busId, buildingBlocks);
                    }
                }
            }
        }

        /// <summary>
        ///     取得Item本身和父Item當中第一個可以選取的Item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private DiagramItem GetFirstSelectableParentItem(DiagramItem item)
        {
            // Stays null only when the item has no parent. Otherwise it ends up holding the last
            // ancestor the loop visited.
            DiagramItem result = null;
            if (item == null)
            {
                return null;
            }

            // The item itself is preferred over any parent when it is selectable.
            if (item.CanSelect == true)
            {
                return item;
            }

            // Walks up the parent chain and stops at the first selectable ancestor. If none is
            // selectable, the loop ends at the topmost ancestor and returns that one.
            while (item.ParentItem != null)
            {
                result = item.ParentItem;
                item = item.ParentItem;
                if (item.CanSelect == true)
                {
                    break;
                }
            }

            return result;
        }

        private void ShowEditAreaInPopmenu(bool isOnlineMode, bool isSupportDataExchange)
        {
            // The submenu and device-parameter entries are always shown. Data exchange follows its
            // flag, Information appears only offline, and EIP Parameter appears only online.
            barSubItem1.Visibility = BarItemVisibility.Always;
            barButtonItemDataExchangePopup.Visibility = isSupportDataExchange ? BarItemVisibility.Always : BarItemVisibility.Never;
            barButtonItemInformation.Visibility = isOnlineMode ? BarItemVisibility.Never : BarItemVisibility.Always;
            barButtonItemEIPParameter.Visibility = isOnlineMode ? BarItemVisibility.Always : BarItemVisibility.Never;
            barButtonItemDeviceParameter.Visibility = BarItemVisibility.Always;
        }

        #endregion Private methods
        #region UI State - 介面狀態

        /// <summary>
        ///     設定介面的狀態
        /// </summary>
        /// <param name="uiState"></param>
        /// <param name="raiseNotify"></param>
        public override void SetUiState(UiState uiState, bool raiseNotify = true)
        {
            // The whole update, including storing UiState, runs inside the SafeInvoke delegate.
            this.SafeInvoke(() =>
            {
                UiState = uiState;
                // Only Normal and Online have a menu setup. Any other value leaves the menu items
                // as they were, but is still stored and passed to the child controls.
                switch (uiState)
                {
                    case UiState.Normal:
                        NormalUi();
                        break;

                    case UiState.Online:
                        OnlineUi();
                        break;
                }

                // The null-conditional calls skip child controls that do not exist yet.
                _userControl_ProductList?.SetUiState(UiState);
                _userControl_EditArea?.SetUiState(UiState);
                _userControlRackInfo?.SetUiState(UiState);
                // These run after the state-wide menu setup and receive the stored UiState
                // together with the caller's raiseNotify.
                SetOneNodeSelectedControlAboutEnable(UiState, raiseNotify);
                SetDynamicBarItems();
            });
        }

        protected override void SetUiStatePromptToDiagramView()
        {
            // The online prompt shape needs both the Online UI state and the network itself
            // reporting online mode. If either is false, the shape is removed.
            if (UiState == UiState.Online && _network.IsOnlineMode)
            {
                // Checks for an existing shape so that at most one prompt shape is ever added.
                if (!diagramControl.Items.OfType<DiagramShape_UiState>().Any())
                {
                    var diagramShapeOnline = new DiagramShape_UiState();
                    // Control.Invoke runs the add synchronously on the diagram control's thread,
                    // so this method can be called from another thread.
                    diagramControl.Invoke(new Action(() => diagramControl.Items.Add(diagramShapeOnline)));
                }
            }
            else
            {
                // Only the first prompt shape found is removed. That is enough because the add
                // branch never creates a second one.
                var diagramShapeOnline = diagramControl.Items.OfType<DiagramShape_UiState>().FirstOrDefault();
                if (diagramShapeOnline != null)
                {
                    diagramControl.Invoke(new Action(() => diagramControl.Items.Remove(diagramShapeOnline)));
                }
            }
        }

        /// <summary>
        ///     一般介面
        /// </summary>
        private void NormalUi()
        {
            // NormalUi enables the menu items and also sets each one's visibility, because
            // OnlineUi only changes Enabled.
            barButtonItem_ShowTagPage.Enabled = true;
            barButtonItemClearNode.Enabled = true;
            /* <File> */
            File.AddDevice.Enabled = true;
            File.AddDevice.Visibility = BarItemVisibility.Always;
            File.New.Enabled = true;
            File.New.Visibility = BarItemVisibility.Always;
            File.Open.Enabled = true;
            File.Open.Visibility = BarItemVisibility.Always;
            File.Save.Enabled = true;
            File.Save.Visibility = BarItemVisibility.Always;
            // In Standalone startup, Save As is both disabled and hidden. Every other startup type
            // shows and enables it.
            File.SaveAs.Enabled = ProjectInfo.StartupType != AppStartupMethod.Standalone;
            File.SaveAs.Visibility = ProjectInfo.StartupType == AppStartupMethod.Standalone ? BarItemVisibility.Never : BarItemVisibility.Always;
            File.Print.Enabled = true;
            File.Print.Visibility = BarItemVisibility.Always;
            File.Exit.Enabled = true;
            File.Exit.Visibility = BarItemVisibility.Always;

            /* </File> */

            /* <Edit> */
            Edit.Paste.Enabled = Paste(false);
            Edit.Paste.Visibility = BarItemVisibility.Always;
            Edit.Cut.Enabled = Cut(false);
            Edit.Cut.Visibility = BarItemVisibility.Always;
            Edit.Copy.Enabled = Copy(false);
            Edit.Copy.Visibility = BarItemVisibility.Always;
            Edit.Delete.Enabled = Delete(false);
            Edit.Delete.Visibility = BarItemVisibility.Always;
            /* </Edit> */

            /* <View> */
            View.OutputWindow.Enabled = true;
            View.OutputWindow.Visibility = BarItemVisibility.Always;
            View.ResetLayout.Enabled = true;
            View.ResetLayout.Visibility = BarItemVisibility.Always;
            /* </View> */

            /* <Communication> */
            Communication.Upload.Enabled = true;
            Communication.Upload.Visibility = BarItemVisibility.Always;
            Communication.Download.Enabled = true;
            Communication.Download.Visibility = BarItemVisibility.Always;
            Communication.Scan.Enabled = true;
            Communication.Scan.Visibility = BarItemVisibility.Always;
            Communication.OnlineMode.Enabled = true;
            Communication.OnlineMode.Visibility = BarItemVisibility.Always;
            Communication.CommunicationSetting.Enabled = true;
            Communication.CommunicationSetting.Visibility = BarItemVisibility.Always;
            /* </Communication> */

            /* <Tool> */
            Tool.DeviceDescriptionFileManager.Enabled = true;
            Tool.DeviceDescriptionFileManager.Visibility = BarItemVisibility.Always;
            Tool.Environment.Enabled = true;
            Tool.Environment.Visibility = BarItemVisibility.Always;
            Tool.PingTestTool.Enabled = true;
            Tool.PingTestTool.Visibility = BarItemVisibility.Always;
            Tool.IpManagerTool.Enabled = true;
            Tool.IpManagerTool.Visibility = BarItemVisibility.Always;
            Tool.DhcpServer.Enabled = true;
            Tool.DhcpServer.Visibility = BarItemVisibility.Always;
            /* </Tool> */

            /* <Help> */
            Help.About.Enabled = true;
            Help.About.Visibility = BarItemVisibility.Always;
            // Revision history is disabled and hidden in Normal state, while OnlineUi enables it.
            Help.RevisionHistory.Enabled = false;
            Help.RevisionHistory.Visibility = BarItemVisibility.Never;
            Help.About.Visibility = BarItemVisibility.Always;
            Help.Help.Enabled = true;
            Help.About.Visibility = BarItemVisibility.Always;
            /* </Help> */

            foreach (var connector in diagramControl.Items.OfType<DiagramConnector_NetworkConnector>())
            {
                connector.CanDragEndPoint = true;
            }
        }

        /// <summary>
        ///     連線介面
        /// </summary>
        private void OnlineUi()
        {
            // OnlineUi changes only Enabled, so visibility stays whatever NormalUi last set.
            barButtonItem_ShowTagPage.Enabled = false;
            barButtonItemClearNode.Enabled = false;
            /* <File> */
            File.AddDevice.Enabled = false;
            File.New.Enabled = false;
            File.Open.Enabled = false;
            File.Save.Enabled = false;
            File.SaveAs.Enabled = false;
            File.Print.Enabled = false;
            File.Exit.Enabled = false;
            /* </File> */

            /* <Edit> */
            Edit.Cut.Enabled = false;
            Edit.Copy.Enabled = false;
            Edit.Delete.Enabled = false;
            Edit.Paste.Enabled = false;
            /* </Edit> */

            /* <View> */
            View.OutputWindow.Enabled = true;
            View.ResetLayout.Enabled = true;
            /* </View> */

            /* <Communication> */
            Communication.Upload.Enabled = false;
            Communication.Download.Enabled = false;
            Communication.Scan.Enabled = false;
            // Online mode is the only Communication item left enabled in this state.
            Communication.OnlineMode.Enabled = true;
            Communication.CommunicationSetting.Enabled = false;
            /* </Communication> */

            /* <Tool> */
            Tool.DeviceDescriptionFileManager.Enabled = false;
            Tool.Environment.Enabled = false;
            // POList is disabled here, and NormalUi never sets it back to enabled.
            Tool.POList.Enabled = false;
            // The ping, IP manager and DHCP tools stay usable while online.
            Tool.PingTestTool.Enabled = true;
            Tool.IpManagerTool.Enabled = true;
            Tool.DhcpServer.Enabled = true;
            /* </Tool> */

            /* <Help> */
            Help.About.Enabled = true;
            Help.Help.Enabled = true;
            Help.RevisionHistory.Enabled = true;
            /* </Help> */

            foreach (var connector in diagramControl.Items.OfType<DiagramConnector_NetworkConnector>())
            {
                // Locks connector endpoints to match the disabled editing commands.
                connector.CanDragEndPoint = false;
            }
        }

        #endregion UI State - 介面狀態
        #region Drawing - 繪圖相關

        /// <summary>
        /// 取得預設的Diagram工具
        /// </summary>
        /// <returns></returns>
        private DiagramTool GetDefaultActiveTool()
        {
            // The pan tool takes the place of the pointer tool whenever IsEnablePanTool is set.
            // The cursor and mouse-down handlers also return early in that case.
            return IsEnablePanTool ? diagramControl.OptionsBehavior.PanTool : diagramControl.OptionsBehavior.PointerTool;
        }

        #region CustomCursor - 滑鼠繪圖圖示
        private void DiagramControl_CustomCursor(object sender, DiagramCustomCursorEventArgs e)
        {
            // With panning on, the cursor is left to the pan tool.
            if (IsEnablePanTool)
            {
                return;
            }

            DiagramContainer_RtuArea rtuArea = null;
            // The predicate captures the matching RtuArea into the local, so the hit test both
            // tests for an RTU area and hands it over.
            if (e.HitInfo.MatchHitInfo(
                x =>
            {
                if (x is DiagramContainer_RtuArea temp)
                {
                    rtuArea = temp;
                    return true;
                }

                return false;
            }) && rtuArea != null)
            {
                // Converts the screen cursor position to client coordinates, and then to document
                // coordinates, so it can be compared with diagram positions.
                var point = diagramControl.PointToDocument(new PointFloat(diagramControl.PointToClient(Cursor.Position).X, diagramControl.PointToClient(Cursor.Position).Y));
                // The hand cursor appears only over the top band of the RTU area, whose height is
                // Height minus the client height, excluding the right 30 units. For example,
                // position (100,50), width 200, height 120 and client height 90 give x 100 to 270
                // and y 50 to 80.
                if (new Rect(rtuArea.DiagramPosition().X, rtuArea.DiagramPosition().Y, rtuArea.Width - 30, rtuArea.Height - rtuArea.ClientBounds().Height).Contains(point.X, point.Y))
                {
                    e.Cursor = Cursors.Hand;
                }
            }
        }

        #endregion

        #region ItemDrag - 指定寄件打包為DiagramItem
        private void DiagramControl_CustomItemQueryContinueDrag(object sender, DiagramCustomItemQueryContinueDragEventArgs e)
        {
            // Dragging items is allowed only in Normal state, so an online diagram cannot be
            // rearranged.
            if (UiState != UiState.Normal)
            {
                e.Action = DragAction.Cancel;
                return;
            }

            if (!e.Items.Any())
            {
                e.Action = DragAction.Cancel;
                return;
            }

            // Client coordinates of the pointer are used both for the empty-space check and for
            // the target hit test.
            var pointerPos = diagramControl.PointToClient(Cursor.Position);
            // Over empty space the target, arrow and highlight are cleared, so a drop there
            // changes nothing.
            if (diagramControl.CalcHitItem(pointerPos) == null)
            {
                _dcTargetItem = null;
                AddArrowOnTopMiddle(null, false);
                Highlight(null);
                return;
            }

            {
                // Only node areas can be dragged. Any other primary selection cancels the drag.
                if (diagramControl.PrimarySelection is DiagramContainer_NodeArea startNode)
                {
                    //檢查是否拖曳對象為Master，如果是Master則會cancel操作
                    var startNodeContainer = this.GetContainer<DiagramContainer_Node>(startNode);
                    // Master nodes, and node areas without a node container, cannot be dragged.
                    if (startNodeContainer == null || startNodeContainer.IsMasterNode)
                    {
                        e.Action = DragAction.Cancel;
                        return;
                    }

                    // This target is remembered for DiagramControl_CustomItemDragResult, which
                    // decides on the drop from it.
                    _dcTargetItem = diagramControl.CalcHitItem(pointerPos);
                    var targetContainer = this.GetContainer<DiagramContainer_Node>(_dcTargetItem);

                    //主要做兩件事情
                    //1. 上下出入一些高亮提示
                    //2. 移除一些高亮

                    // 左邊非腳節點 hover在相同GROUP節點上顯示視覺提示
                    if (targetContainer != null)
                    {
                        // Cues appear only for a different node in the same group role. Hovering
                        // the node's own container or another role gives no cue.
                        if (startNodeContainer != targetContainer && startNodeContainer.GroupRole == targetContainer.GroupRole)
                        {
                            // A pre-add shape inside a node container gets the insert arrow, where
                            // false marks it as not a swap.
                            if (_dcTargetItem is DiagramShape_PreAddNode)
                            {
                                // 上弧線指示箭
                                Highlight(_dcTargetItem);
                                AddArrowOnTopMiddle(_dcTargetItem, false);
                                return;
                            }

                            // 交換場景
                            Highlight(targetContainer.GetNodeArea());
                            AddArrowOnTopMiddle(targetContainer.GetNodeArea(), true);
                            return;
                        }
                    }

                    // 右邊腳節點 hover在相同GROUP腳節點上顯示視覺提示
                    else if (_dcTargetItem is DiagramShape_PreAddNode targetedItem)
                    {
                        if (targetedItem.NodeId == Guid.Empty && targetedItem.GroupRole == startNode.GroupRole)
                        {
                            Highlight(_dcTargetItem);
                            AddArrowOnTopMiddle(_dcTargetItem, false);
                            return;
                        }
                    }

                    // 沒任何視覺提示
                    AddArrowOnTopMiddle(null, false);
                }
                else
                {
                    e.Action = DragAction.Cancel;
                    return;
                }

                //從選中Item移除Highlight顯示
                Highlight(null);
            }
        }
        #endregion

        #region ItemDragDrop - 指寄件絲帶滑鼠懸浮到Diagram

        private void DiagramControl_CustomItemDragResult(object sender, DiagramCustomItemDragResultEventArgs e)
        {
            void CancelOperation()
            {
            }

            try
            {
                // BeginUpdate is inside the try, so the finally block's EndUpdate pairs with it on
                // every early return.
                diagramControl.BeginUpdate();
                if (e.Canceled)
                {
                    return;
                }

                // Only a drop whose first item is a node area can rearrange nodes.
                if (!(e.Items.FirstOrDefault() is DiagramContainer_NodeArea startNodeArea))
                {
                    return;
                }

                //檢查目標物件是否為空
                if (_dcTargetItem == null || _lastHighLightedItem == null)
                {
                    // 如果沒有，放棄換場矩陣的操作
                    CancelOperation();
                    return;
                }

                var targetNode = this.GetContainer<DiagramContainer_Node>(_dcTargetItem);
                if (targetNode != null)
                {
                    // Dropping a node onto its own container changes nothing.
                    if (targetNode.NodeId == startNodeArea.NodeId)
                    {
                        CancelOperation();
                        return;
                    }
                }

                // ＸＸＸＸXX Node移動到pre-node上XXXXXＸＸＸＸ
                if (_dcTargetItem is DiagramShape_PreAddNode preAdd && preAdd.GroupRole == startNodeArea.GroupRole)
                {
                    if (preAdd.NodeId == Guid.Empty)
                    {
                        _network.MoveNode(startNodeArea.NodeId, preAdd.NodeId, false);
                    }
                    else
                    {
                        _network.MoveNode(startNodeArea.NodeId, preAdd.NodeId, true);
                    }
                }

                // ＸＸＸＸXX Node移動到node的位置 XXXXXＸＸＸＸ
                else
                {
                    // Any other target swaps the two nodes in the network model.
                    _network.SwapNode(targetNode.NodeId, startNodeArea.NodeId);
                }
            }
            finally
            {
                // Cleanup runs after every outcome. It ends the batch update, restores focus, and
                // removes the arrow and highlight left from the drag.
                diagramControl.EndUpdate();
                UpdateFocus(CurrentFocus, true);

                //隱藏和移除箭頭
                AddArrowOnTopMiddle(null, false);

                //從選中Item移除Highlight顯示
                Highlight(null);
            }
        }

        #endregion

        #endregion Drawing - 繪圖相關
        #region DiagramControler2 MouseEvent

        private void DiagramControl_MouseDown(object sender, MouseEventArgs e)
        {
            // Set before the state check, so it is set even when the control is not in Normal
            // state.
            _canSelectionChanged = true;
            if (UiState != UiState.Normal)
            {
                return;
            }
            // Pre-add bus shapes become selectable on each mouse down in Normal state, before the
            // pan tool check.
            GetContainerNetworkGroup().SetPreAddNetworkBusesSelectable(true);

            if (IsEnablePanTool)
            {
                return;
            }
            {
                var item = diagramControl.CalcHitItem(e.Location);
                // Pressing on a logic port switches to the connector tool and records that port as
                // the start of a new connector.
                if (item is DiagramShape_LogicPort logicPortItem)
                {
                    // 開始繪畫
                    diagramControl.OptionsBehavior.ActiveTool = diagramControl.OptionsBehavior.ConnectorTool;
                    virtualConnectorDrawStarted = true;
                    startPort = logicPortItem;
                }

                // 如果連接線被選中，則開始一個使用虛擬聯繫物件繪畫的操作
                else if (item is DiagramConnector_NetworkConnector startConnector && startConnector.IsSelected)
                {
                    modifyConnectorDrawStarted = true;
                    modifyConnectorDrawDiagramItem = startConnector;
                    startPort = GetAllDiagramPorts().FirstOrDefault(x => x.BuildingBlock.Equals(_network.GetLinkPortByConnectionId(startConnector.Id)));
                }
            }
        }
        #endregion
    }
}
