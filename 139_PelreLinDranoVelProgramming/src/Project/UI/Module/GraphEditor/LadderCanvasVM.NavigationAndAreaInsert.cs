/*
 * Handles navigation requests from the search-results editor and inserts ladder elements
 * (contacts, jumps, coils, vertical lines and transition blocks) into the canvas. Navigation
 * methods hand the move to GraphicCanvasData, then hide focus lines, area selection or editors so
 * the view follows the new position. The insert methods share one flow: create a network if none
 * exists, take the first selected network, unfold it, then insert either against the area
 * selection or against the active shape or last hit object. The area path goes through
 * GetAreaSelectionInsertionInfo and InsertBlocksOnGroupBlock, and the single-block path calls an
 * undo-redo insert on GraphicCanvasData. Most paths end by raising OnContentChangedEvent.
 */
using PelreLin.DranoVel.IntelliSense;
using PelreLin.DranoVel.Programming.Model;
using static PelreLin.DranoVel.Programming.Model.ProgrammingDef;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.GraphicLangModel;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// 图形化编辑器的画布类
    /// </summary>
    public partial class LadderCanvasVM : Canvas, IGraphicLangAddressUsages, IDisposable, IGraphicEventObject, ICommandRerouter, ICommonEdit, IFindReplace
    {
        #region UT
        /// <summary>
        /// Changes the trigger type through the undo-redo path first, then writes the same value
        /// into activeShape.Condition so the focused shape matches the model; activeShape must be
        /// non-null here.
        /// </summary>
        private void OnNotTransition(long networkID, long objID)
        {
            GraphicCanvasData.ChangeTriggerTypeUseUndoRedo(networkID, objID, TRIGGER_TYPE.TT_NOT);
            activeShape.Condition = (int)TRIGGER_TYPE.TT_NOT;
        }

        /// <summary>
        /// Same two-step update as OnNotTransition, with TT_ASCEND stored both in the model and on
        /// the active shape.
        /// </summary>
        private void OnPositiveTransition(long networkID, long objID)
        {
            GraphicCanvasData.ChangeTriggerTypeUseUndoRedo(networkID, objID, TRIGGER_TYPE.TT_ASCEND);
            activeShape.Condition = (int)TRIGGER_TYPE.TT_ASCEND;
        }

        /// <summary>
        /// Same two-step update as OnNotTransition, with TT_DESCEND stored both in the model and on
        /// the active shape.
        /// </summary>
        private void OnNegativeTransition(long networkID, long objID)
        {
            GraphicCanvasData.ChangeTriggerTypeUseUndoRedo(networkID, objID, TRIGGER_TYPE.TT_DESCEND);
            activeShape.Condition = (int)TRIGGER_TYPE.TT_DESCEND;
        }
        #endregion

        #region 搜索结果编辑器跳转
        /// <summary>
        /// [搜索结果编辑器用]
        /// 将当前网络标题移动到窗口
        /// 当前网络不变
        /// </summary>
        public void MoveToCurrentNetworkLabel()
        {
            // Looks up the network at CurrentNetworkIndex; a null result leaves the label, focus
            // and selection unchanged.
            var networkVm = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex);
            if (networkVm == null)
            {
                return;
            }
            // The label is brought into view first, and the focus lines and area selection are
            // hidden afterwards, since they still belong to the previous position.
            GraphicCanvasData.ShowNetworkLabel(networkVm.ID);
            HideActiveFocusLines();
            HideActiveAreaSelection();

            // The content-changed handler runs before RefreshFocusElements, so focus is recomputed
            // against the updated content for this network ID.
            OnContentChangedHandler();

            RefreshFocusElements(networkVm.ID, false);
        }
        /// <summary>
        /// [搜索结果编辑器用]
        /// 将当前网络标题展开或折叠
        /// </summary>
        public void ToggleCurrentNetworkCommentFolding()
        {
            // Folding changes the layout, so the focus lines and area selection are hidden after
            // the toggle rather than left at their old positions.
            GraphicCanvasData.ToggleCurrentNetworkCommentFolding();
            HideActiveFocusLines();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// [搜索结果编辑器用]
        /// 将当前网络标题移动到窗口
        /// </summary>
        public void MoveToCurrentNetworkTitle()
        {
            // Title and comment moves follow the same pattern as the folding toggle:
            // GraphicCanvasData moves, then both overlays are hidden.
            GraphicCanvasData.MoveToCurrentNetworkTitle();
            HideActiveFocusLines();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// [搜索结果编辑器用]
        /// 激活焦点并将当前网络变为焦点网络
        /// </summary>
        public void MoveToCurrentNetworkComment()
        {
            GraphicCanvasData.MoveToCurrentNetworkComment();
            HideActiveFocusLines();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// [搜索结果编辑器用]
        /// 网络操作
        /// 即激活焦点并将当前网络变为焦点网络
        /// </summary>
        public bool NetworkOperations(IObject obj, bool canSelectNetworkContinuously = true, bool isUserOperation = false)
        {
            // Return value of the method; it becomes false only when a Ctrl-click removes one
            // network from a multi-selection, and every other path returns true.
            bool isNotContinue = true;
            // Clicking a network object toggles its folding instead of changing the selection.
            if (obj != null && obj.ObjectType == OBJECT_TYPE.NETWORK)
            {
                // When the toggle returns true, open editors are hidden. When it returns false,
                // the visible device list is refreshed and the block layout of this network is
                // recalculated.
                var isFolding = GraphicCanvasData.ToggleNetworkFolding(obj.ID);
                HideFocusElements(obj.ID);
                if (isFolding)
                {
                    HideActiveEditors();
                }
                // Content-changed fires once here for both outcomes, and a second time in the true
                // branch below.
                OnContentChangedEvent?.Invoke();
                if (isFolding == false)
                {
                    OnUpdateVisibleDeviceListHandler();
                    GraphicCanvasData.GraphicLayoutCalculator.CalculateNetworkBlocksCanvasData(GraphicCanvasData, obj.ID);
                }
                else
                {
                    OnContentChangedEvent?.Invoke();
                }
            }
            else if (obj != null && obj.ObjectType == OBJECT_TYPE.NETWORK_TITLE_PANEL)
            {
                // A title panel click toggles only the comment folding; the selection and editors
                // are hidden, then focus is refreshed with true after the content event.
                GraphicCanvasData.ToggleNetworkCommentFolding(obj.ID);
                HideActiveAreaSelection();
                HideActiveEditors();

                OnContentChangedEvent?.Invoke();
                RefreshFocusElements(obj.ID, true);
            }
            else if (OnlineMode == ONLINE_MODE.MODE_EDIT || OnlineMode == ONLINE_MODE.ARRAY_MONITOR)
            {
                var isHandled = false;
                if (obj != null && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
                {
                    // While an undo/redo action is executing, Ctrl handling is skipped and
                    // isHandled stays false, so the click falls through to the Shift or
                    // plain-click handling below.
                    if (undoavleActionManager.ActionIsExecuting == false)
                    {
                        // Ctrl + 点击网络选中
                        // 如果当前网络已经被选中
                        // 则取消
                        if (GraphicCanvasData.IsNetworkSelected(obj.ID))
                        {
                            // A selected network is removed only if several are selected, so
                            // Ctrl-click never empties the selection. Example: networks 3 and 5
                            // selected, Ctrl-click 5 leaves only 3 and returns false. Ctrl-click 3
                            // when it is the only selection changes nothing and returns true.
                            if (GraphicCanvasData.IsMultiSelectNetworks())
                            {
                                GraphicCanvasData.UnSelectNetworkByUUID(obj.ID);
                                isNotContinue = false;
                            }
                        }
                        else
                        {
                            GraphicCanvasData.SelectNetworkByUUID(obj.ID, true);
                        }

                        // Recorded for every Ctrl-click handled here, whether the network was
                        // added, removed or kept.
                        GraphicCanvasData.LastSelectedNetworkID = obj.ID;
                        isHandled = true;
                    }
                }
                // Shift is only checked when the caller allows continuous selection and Ctrl did
                // not already handle the click.
                if (isHandled == false && canSelectNetworkContinuously && obj != null)
                {
                    if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                    {
                        // Shift-clicking the current network selects nothing new but still counts
                        // as handled, so the existing selection is not reset below.
                        if (obj.ID != GraphicCanvasData.CurrentNetworkID)
                        {
                            GraphicCanvasData.SelectNetworkContinuouslyByUUID(obj.ID);
                        }
                        isHandled = true;
                    }
                }
                if (isHandled == false)
                {
                    // Plain click: the selection is cleared before the clicked network is
                    // selected, leaving exactly that one selected.
                    GraphicCanvasData.UnSelectAllNetworks();
                    // Guards against a null object by selecting ID 0. The ctrl and shift branches
                    // above and the monitor branch below skip obj.ID when it is null.
                    var tempID = obj == null ? 0 : obj.ID;
                    GraphicCanvasData.SelectNetworkByUUID(tempID, true);
                }
            }
            else if (OnlineMode == ONLINE_MODE.MODE_MONITOR || OnlineMode == ONLINE_MODE.DEBUG_NETWORK || OnlineMode == ONLINE_MODE.DEBUG_BLOCK)
            {
                // 点击网络进行dropdown
                if (obj != null)
                {
                    // In monitor and debug modes the selection is not touched; a non-null click is
                    // passed to NetworkHit for the dropdown.
                    GraphicCanvasData.NetworkHit(obj.ID);
                }
            }
            // For calls that are not user operations, the active editor flag is cleared for obj
            // and editors are hidden. Content-changed is raised unless obj is a device, symbol-tag
            // or data-block description; a null obj short-circuits the test and raises it.
            if (isUserOperation == false)
            {
                SetActiveEditorFlag(obj, false);
                HideActiveEditors();
                if (obj == null || obj.ObjectType != OBJECT_TYPE.DEVICE_DESC && obj.ObjectType != OBJECT_TYPE.SYM_TAG_DESC && obj.ObjectType != OBJECT_TYPE.DATA_BLOCKS_DESC)
                {
                    OnContentChangedEvent?.Invoke();
                }
            }
            return isNotContinue;
        }


        /// <summary>
        /// [搜索结果编辑器用]
        /// </summary>
        public void MoveToFirstNetwork()
        {
            // With several networks selected, all of them are cleared; otherwise only the one at
            // CurrentNetworkIndex is, before the first network is selected.
            if (GraphicCanvasData.IsMultiSelectNetworks())
            {
                GraphicCanvasData.UnSelectAllNetworks();
            }
            else
            {
                GraphicCanvasData.UnSelectNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex);
            }
            GraphicCanvasData.SelectFirstNetwork();
        }
        /// <summary>
        /// [搜索结果编辑器用]
        /// 焦点移动并激活
        /// </summary>
        /// <param name="focusBlockID"></param>
        private void MoveToNextFocusPosition(long focusBlockID)
        {
            // At the last end block of a network, focus moves on to the next network's first
            // block; otherwise it moves to the next block in the same network.
            if (IsLastEndBlockInNetwork(focusBlockID))
            {
                MoveToNextFocusableNetwork();
            }
            else
            {
                MoveToNextFocusableBlock();
            }
        }
        /// <summary>
        /// [搜索结果编辑器用]
        /// </summary>
        private void MoveToNextEditablePosition(ObjCommonEditor edt, NextEditorDirection direction = NextEditorDirection.None)
        {
            // 结束编辑
            this.ConfirmAndCheckEditorConetnt(edt, true);
            // The editor content is confirmed first, then the direction handler runs, and finally
            // focus and activation move to the block with edt.ID; the confirmation must come
            // before the move.
            OnConfirmMoveToNextEditorHandler(direction);
            // 移动并激活
            OnFocusOnNetworkBlock(edt.ID, true);
        }


        /// <summary>
        /// [搜索结果编辑器用]
        /// 将下一个可编辑的网络设置为当前网络
        /// </summary>
        public void MoveToNextEditableNetwork()
        {
            // The current network is passed on as the cast result;
            // MoveToNextNetworkFirstBlockEditor reports through isChanged whether the position
            // changed.
            var network = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData;
            // 隐藏当前编辑节点
            var isChanged = false;
            GraphicCanvasData.MoveToNextNetworkFirstBlockEditor(network, ref isChanged);
            // A change hides the active editor; no change shows it again at its current place.
            if (isChanged)
            {
                HideActiveEditor();
            }
            else
            {
                ShowActiveEditor();
            }
        }

        /// <summary>
        /// [搜索结果编辑器用]
        /// 将下一个有效的网络设置为当前网络
        /// </summary>
        private void MoveToNextFocusableNetwork()
        {
            var network = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData;
            // 隐藏当前编辑节点
            var isChanged = false;
            // Same flow as MoveToNextEditableNetwork, but it moves the focus shape instead of an
            // editor and hides or shows it depending on isChanged.
            GraphicCanvasData.MoveToNextNetworkFirstBlock(network, ref isChanged);
            if (isChanged)
            {
                HideActiveFocusShape();
            }
            else
            {
                ShowActiveFocusShape();
            }
        }

        /// <summary>
        /// 移动到下一个有效块
        /// </summary>
        private bool MoveToNextFocusableBlock()
        {
            var isChanged = false;
            // The network at CurrentNetworkIndex is dereferenced without a check, so a current
            // network must exist when this is called.
            var network = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData;
            // The next block is searched from activeShape.ID. A null result means there is no
            // following block, and the method returns false without moving focus.
            var curBlock = network.FindNextBlockByUUID(activeShape.ID) as BlockCanvasData;
            if (curBlock != null)
            {
                OnFocusOnNetworkBlock(curBlock.ID);
                isChanged = true;
            }
            return isChanged;
        }

        /// <summary>
        /// [搜索结果编辑器用]
        /// </summary>
        public void MoveToFoundNetwork(IObject obj)
        {
            // Clears the selection like MoveToFirstNetwork, then moves to the found network; obj
            // must be non-null because its ID is read.
            if (GraphicCanvasData.IsMultiSelectNetworks())
            {
                GraphicCanvasData.UnSelectAllNetworks();
            }
            else
            {
                GraphicCanvasData.UnSelectNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex);
            }
            GraphicCanvasData.MoveToFoundNetworkByUUID(obj.ID);
        }
        #endregion

        #region 外部接口
        #region 对框选的网元素进行操作
        /// <summary>
        /// 对字块进行编辑
        /// </summary>
        /// <param name="selectedBlocks"></param>
        /// <param name="insertedObjType"></param>
        /// <param name="hitType"></param>
        private BLOCK_TYPE GetAreaSelectionInsertionInfo(List<ObjectBase> selectedBlocks, OBJECT_TYPE insertedObjType, ref HIT_TYPE hitType, ref long hitObjsID)
        {
            // Returns the block type the insertion will use and writes the hit type and target ID
            // through the ref parameters. BLOCK_EMPTY means the area cannot take the block. A
            // non-null list must hold at least one element, since its last element is read.
            BLOCK_TYPE curBlockType = BLOCK_TYPE.BLOCK_EMPTY;
            // 如果没有字块被框选，则返回相关字块类型
            if (selectedBlocks == null) { return curBlockType; }
            // 获得被框选字块的右下角的字块
            IObject blockObj = GraphicLayoutCalculator().FindBottomRightBlock(selectedBlocks[selectedBlocks.Count - 1] as BlockBase);
            // 判断被框选的字块是否存在连线字块
            var wasOutlinkBlockExisted = GraphicCanvasData.IsOutlinkBlockExisted(selectedBlocks);
            // 判断当前插入的字块是否为连线字块
            var isOutLinkBlock = IsOutLinkBlock(insertedObjType);
            // 如果已经存在连线字块，并且插入字块为连线字块，则显示无效区域
            if (wasOutlinkBlockExisted && isOutLinkBlock)
            {
                // 插入条件点或线圈
                hitType = PelreLin.DranoVel.Programming.Model.Utilities.GetHitType((blockObj as BlockCanvasData).ObjectType, INSERT_DIRECTION.IDIR_DOWN);
                // With an outlink block already in the selection and an outlink block being
                // inserted, the target is the bottom-right block found from the last selected
                // element, with a downward hit on its object type.
                hitObjsID = blockObj.ID;
                curBlockType = BLOCK_TYPE.CONTACT_OR_COIL;
            }
            // 如果已经存在连线字块，并且插入字块非连线字块，则不显示插入位置条
            else if (wasOutlinkBlockExisted && !isOutLinkBlock)
            {
                // An outlink block in the selection combined with a non-outlink insert yields
                // BLOCK_EMPTY, and the ref values are left as passed in.
                curBlockType = BLOCK_TYPE.BLOCK_EMPTY;
            }
            else
            {
                // The direction comes from the hitType passed in; the callers in this file pass
                // HT_NONE.
                INSERT_DIRECTION insertDir = PelreLin.DranoVel.Programming.Model.Utilities.GetDirection(hitType, true);
                // 只有一个块
                if (selectedBlocks.Count == 1)
                {
                    // A single selected block is treated as a group branch and becomes the hit
                    // target itself.
                    hitType = PelreLin.DranoVel.Programming.Model.Utilities.GetHitType(BLOCK_TYPE.GROUP_BRANCH, insertDir);
                    hitObjsID = ((selectedBlocks[0] as BlockBase)).ID;
                    curBlockType = BLOCK_TYPE.GROUP_BRANCH;
                }
                else if (selectedBlocks.Count > 1)
                {
                    BlockBase curBlock = selectedBlocks[selectedBlocks.Count - 1] as BlockBase;
                    // When the last selected block is a group branch, an up or down insert targets
                    // its last BlockParts element; any other direction targets the group itself.
                    // Example: a group with parts [A, B] and a downward hit gives B's ID.
                    if (curBlock.BlockType == BLOCK_TYPE.GROUP_BRANCH)
                    {
                        hitType = PelreLin.DranoVel.Programming.Model.Utilities.GetHitType(BLOCK_TYPE.GROUP_BRANCH, insertDir);
                        if (PelreLin.DranoVel.Programming.Model.Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.IDIR_UP || PelreLin.DranoVel.Programming.Model.Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.IDIR_DOWN)
                        {
                            hitObjsID = ((curBlock.BlockParts[curBlock.BlockParts.Count - 1]) as BlockBase).ID;
                        }
                        else
                        {
                            hitObjsID = curBlock.ID;
                        }
                        curBlockType = BLOCK_TYPE.GROUP_BRANCH;
                    }
                    else
                    {
                        // Otherwise the last selected block is used as a contact or coil target
                        // with the hit type of its own object type.
                        hitType = PelreLin.DranoVel.Programming.Model.Utilities.GetHitType((curBlock as BlockCanvasData).ObjectType, insertDir);
                        hitObjsID = curBlock.ID;
                        curBlockType = BLOCK_TYPE.CONTACT_OR_COIL;
                    }
                }
            }
            return curBlockType;
        }

        /// <summary>
        /// 插入串联接点
        /// </summary>
        /// <param name="switchType"></param>
        /// <param name="value"></param>
        /// <param name="hitType"></param>
        /// <param name="targetBlockID"></param>
        private void InsertSeriesSwitch(CONTACT_TYPE switchType, string value = "", HIT_TYPE hitType = HIT_TYPE.HT_NONE, long targetBlockID = 0)
        {
            // 如果网络为空，则先创建一个空network
            if (GraphicCanvasModel().IsNetworkExist() == false)
            {
                // Creates a network downward when none exists, so that a network is available to
                // select below.
                AddNetwork(INSERT_DIRECTION.IDIR_DOWN);
            }

            // Inserts into the first selected network only; with no selection the method returns
            // and nothing changes.
            var network = GraphicCanvasData.GetFirstSelectedNetwork() as NetworkCanvasData;
            if (network == null)
            {
                return;
            }
            // 如果网络处于折叠状态，则打开
            if (network.IsFoldingIn())
            {
                // A folded network is unfolded before insertion.
                GraphicCanvasData.ToggleNetworkFolding(network.ID);
            }

            HIT_TYPE activeBlockHitType = HIT_TYPE.HT_NONE;
            long hitObjsID = 0;
            // 如果框选区域被显示出来
            if (IsShowActiveAreaSelection())
            {
                // 判断框选的区域如果是有效的
                if (GetAreaSelectionInsertionInfo(GetCurrentAreaSelection(), OBJECT_TYPE.CONTACT_BLOCK, ref activeBlockHitType, ref hitObjsID) == BLOCK_TYPE.BLOCK_EMPTY)
                {
                    // When the area result is BLOCK_EMPTY, the selection is hidden, an error
                    // message is shown and no block is inserted.
                    HideActiveAreaSelection();
                    // 如果该区域无效将不插入图块
                    ShowInvalidErrorMessge("");
                }
                else
                {
                    // 将字块插入
                    var contactBlock = network.CreateSeriesSwitch(switchType, value);
                    var selectedBlocks = new List<ObjectBase>() { contactBlock };
                    // In the area path the block goes in through InsertBlocksOnGroupBlock, with
                    // the direction taken from the hitType argument.
                    InsertBlocksOnGroupBlock(network, selectedBlocks, PelreLin.DranoVel.Programming.Model.Utilities.GetDirection(hitType, true));
                    HideActiveAreaSelection();
                }
            }
            // 如果是单个字块显示
            else
            {
                // 通过获得当前字块的信息
                activeBlockHitType = GetCurrentHitType(ActiveShape, network.HitObjType, hitType);
                // The target is the active shape when it is visible, else the last entry of
                // HitObjsID; a non-zero targetBlockID overrides both. Example: hidden shape and
                // HitObjsID [12, 40] gives 40; targetBlockID 7 gives 7. Zero means no explicit
                // target.
                hitObjsID = ActiveShape.Visibility == Visibility.Visible ? ActiveShape.ID : network.HitObjsID[network.HitObjsID.Count - 1];
                hitObjsID = (targetBlockID == 0) ? hitObjsID : targetBlockID;
                GraphicCanvasData.InsertSeriesSwitchUseUndoRedo(network, switchType, hitObjsID, activeBlockHitType, value);
            }
            // Content-changed fires on every path that got past the null-network check, including
            // the invalid-area path.
            OnContentChangedEvent?.Invoke();
        }
        /// <summary>
        /// 插入跳转块
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <param name="hitType"></param>
        /// <param name="targetBlockID"></param>
        private bool InsertJump(string value = "", HIT_TYPE hitType = HIT_TYPE.HT_NONE, long targetBlockID = 0)
        {
            // True only when the group insert succeeds or InsertJumpUseUndoRedo returns a non-null
            // block.
            var isSuccess = false;
            if (GraphicCanvasModel().IsNetworkExist() == false)
            {
                AddNetwork(INSERT_DIRECTION.IDIR_DOWN);
            }

            var network = GraphicCanvasData.GetFirstSelectedNetwork() as NetworkCanvasData;
            if (network == null)
            {
                return false;
            }
            // 如果网络处于折叠状态，则打开
            if (network.IsFoldingIn())
            {
                GraphicCanvasData.ToggleNetworkFolding(network.ID);
            }

            HIT_TYPE activeBlockHitType = HIT_TYPE.HT_NONE;
            long hitObjsID = 0;
            // 如果框选区域被显示出来
            if (IsShowActiveAreaSelection())
            {
                // 判断框选的区域如果是有效的
                GetAreaSelectionInsertionInfo(GetCurrentAreaSelection(), OBJECT_TYPE.JUMP_BLOCK, ref activeBlockHitType, ref hitObjsID);
                // 将字块插入
                var jumpBlock = network.CreateJump(value);
                var selectedBlocks = new List<ObjectBase>() { jumpBlock };
                // The block type returned by GetAreaSelectionInsertionInfo is not checked here, so
                // success depends only on InsertBlocksOnGroupBlock.
                isSuccess = InsertBlocksOnGroupBlock(network, selectedBlocks, PelreLin.DranoVel.Programming.Model.Utilities.GetDirection(hitType, true));
                HideActiveAreaSelection();
            }
            // 如果是单个字块显示
            else
            {
                // 通过获得当前字块的信息
                activeBlockHitType = GetCurrentHitType(ActiveShape, network.HitObjType, hitType);
                hitObjsID = ActiveShape.Visibility == Visibility.Visible ? ActiveShape.ID : network.HitObjsID[network.HitObjsID.Count - 1];
                hitObjsID = (targetBlockID == 0) ? hitObjsID : targetBlockID;
                // A non-null block from the undo-redo insert is taken as success.
                isSuccess = (GraphicCanvasData.InsertJumpUseUndoRedo(network, hitObjsID, activeBlockHitType, value) != null);
            }
            OnContentChangedEvent?.Invoke();
            return isSuccess;
        }
        /// <summary>
        /// 插入线圈
        /// </summary>
        /// <param name="coilType"></param>
        /// <param name="value"></param>
        /// <param name="hitType"></param>
        /// <param name="isReadOnly"></param>
        /// <param name="targetBlockID"></param>
        private bool InsertCoil(COIL_TYPE coilType, string value = "", HIT_TYPE hitType = HIT_TYPE.HT_NONE, bool isReadOnly = false, long targetBlockID = 0)
        {
            bool isSuccess = false;
            // 如果网络为空，则先创建一个空network
            if (GraphicCanvasModel().IsNetworkExist() == false)
            {
                AddNetwork(INSERT_DIRECTION.IDIR_DOWN);
            }

            var network = GraphicCanvasData.GetFirstSelectedNetwork() as NetworkCanvasData;
            if (network == null)
            {
                return false;
            }

            // #单击跳变块提示替换未隐藏
            if (network.OnIsTransitionHandler())
            {
                // When OnIsTransitionHandler returns true, IsLoad is set on the network before the
                // coil is inserted.
                network.IsLoad = true;
            }

            // 如果网络处于折叠状态，则打开
            if(network.IsFoldingIn())
            {
                GraphicCanvasData.ToggleNetworkFolding(network.ID);
            }

            HIT_TYPE activeBlockHitType = HIT_TYPE.HT_NONE;
            long hitObjsID = 0;
            // 如果框选区域被显示出来
            if (IsShowActiveAreaSelection())
            {
                // 判断框选的区域如果是有效的
                GetAreaSelectionInsertionInfo(GetCurrentAreaSelection(), OBJECT_TYPE.COIL_BLOCK, ref activeBlockHitType, ref hitObjsID);
                // 将字块插入
                var coilBlock = network.CreateCoil(coilType, value, false);
                // The area path creates the coil with false as its third argument, so isReadOnly
                // only reaches the single-block insert below.
                var selectedBlocks = new List<ObjectBase>() { coilBlock };
                isSuccess = InsertBlocksOnGroupBlock(network, selectedBlocks, PelreLin.DranoVel.Programming.Model.Utilities.GetDirection(hitType, true));
                HideActiveAreaSelection();
            }
            // 如果是单个字块显示
            else
            {
                // 通过获得当前字块的信息
                activeBlockHitType = GetCurrentHitType(ActiveShape, network.HitObjType, hitType);
                hitObjsID = ActiveShape.Visibility == Visibility.Visible ? ActiveShape.ID : network.HitObjsID[network.HitObjsID.Count - 1];
                hitObjsID = (targetBlockID == 0) ? hitObjsID : targetBlockID;
                // Success means InsertCoilUseUndoRedo returned a non-null block; the target is
                // chosen by the same rules as in InsertSeriesSwitch.
                isSuccess = (GraphicCanvasData.InsertCoilUseUndoRedo(network, coilType, hitObjsID, activeBlockHitType, value, isReadOnly) != null);
            }
            OnContentChangedEvent?.Invoke();
            return isSuccess;
        }
        /// <summary>
        /// 插入垂直线
        /// </summary>
        /// <param name="lineType"></param>
        /// <param name="hitType"></param>
        /// <param name="isReadOnly"></param>
        private void InsertVerticalLine(VERTICAL_LINE_TYPE lineType, HIT_TYPE hitType = HIT_TYPE.HT_NONE, bool isReadOnly = false)
        {
            // 验证
            if (lineType != VERTICAL_LINE_TYPE.CLOSE)
            {
                // Only CLOSE is accepted; any other line type returns before anything is read or
                // changed.
                return;
            }
            // Unlike the other inserts, this method does not create a network or unfold a folded
            // one.
            var network = GraphicCanvasData.GetFirstSelectedNetwork() as NetworkCanvasData;
            if (network == null)
            {
                return;
            }
            // 如果激活的字块未显示出来
            var activeBlockHitType = (hitType == HIT_TYPE.HT_NONE) ? network.HitObjType : hitType;
            // The hit type is the passed hitType, or network.HitObjType when it is HT_NONE, with
            // no call to GetCurrentHitType. There is no targetBlockID override, so the target is
            // the visible active shape or the last hit ID.
            var hitObjsID = ActiveShape.Visibility == Visibility.Visible ? ActiveShape.ID : network.HitObjsID[network.HitObjsID.Count - 1];

            // The line is inserted through the branch undo-redo call and the content-changed event
            // follows.
            GraphicCanvasData.InsertBranchUndoRedo(network, lineType, hitObjsID, activeBlockHitType);
            OnContentChangedEvent?.Invoke();
        }
        /// <summary>
        /// 插入跳变块
        /// </summary>
        /// <param name="triggerType"></param>
        /// <param name="value"></param>
        /// <param name="hitType"></param>
        /// <param name="targetBlockID"></param>
        private void InsertTrigger(TRIGGER_TYPE triggerType, string value = "", HIT_TYPE hitType = HIT_TYPE.HT_NONE, long targetBlockID = 0)
        {
            // 如果网络为空，则先创建一个空network
            if (GraphicCanvasModel().IsNetworkExist() == false)
            {
                AddNetwork(INSERT_DIRECTION.IDIR_DOWN);
            }

            var network = GraphicCanvasData.GetFirstSelectedNetwork() as NetworkCanvasData;
            if (network == null)
            {
                return;
            }
            // 如果网络处于折叠状态，则打开
            if (network.IsFoldingIn())
            {
                GraphicCanvasData.ToggleNetworkFolding(network.ID);
            }
            HIT_TYPE activeBlockHitType = HIT_TYPE.HT_NONE;
            long hitObjsID = 0;
            // 如果框选区域被显示出来
            if (IsShowActiveAreaSelection())
            {
                // 判断框选的区域如果是有效的
                if (GetAreaSelectionInsertionInfo(GetCurrentAreaSelection(), OBJECT_TYPE.TRIGGER, ref activeBlockHitType, ref hitObjsID) == BLOCK_TYPE.BLOCK_EMPTY)
                {
                    // As in InsertSeriesSwitch, an invalid area hides the selection, shows an
                    // error and inserts nothing.
                    HideActiveAreaSelection();
                    // 如果该区域无效将不插入图块
                    ShowInvalidErrorMessge("");
                }
                else
                {
                    // 将字块插入
                    var triggerBlock = network.CreateTrigger(triggerType);
                    var selectedBlocks = new List<ObjectBase>() { triggerBlock };
                    // The trigger is created from triggerType alone and placed with a direction
                    // from the hitType argument.
                    InsertBlocksOnGroupBlock(network, selectedBlocks, PelreLin.DranoVel.Programming.Model.Utilities.GetDirection(hitType, true));
                    HideActiveAreaSelection();
                }
            }
            // 如果是单个字块显示
            else
            {
                // 通过获得当前字块的信息
                activeBlockHitType = GetCurrentHitType(ActiveShape, network.HitObjType, hitType);
                // The target follows the same rules as in InsertSeriesSwitch: visible active
                // shape, else last hit ID, with a non-zero targetBlockID overriding both.
                hitObjsID = ActiveShape.Visibility == Visibility.Visible ? ActiveShape.ID : network.HitObjsID[network.HitObjsID.Count - 1];
                hitObjsID = (targetBlockID == 0) ? hitObjsID : targetBlockID;
                // The single-block path inserts through undo-redo without a value argument.
                GraphicCanvasData.InsertTriggerUseUndoRedo(network, triggerType, hitObjsID, activeBlockHitType);
            }
            OnContentChangedEvent?.Invoke();
        }

        /// <summary>
        /// The hit type is resolved in priority order: a non-HT_NONE nextHitType wins, else a
        /// non-HT_NONE currHitType. The third branch is only reached when both are HT_NONE. If the
        /// active shape is hidden at that point, the value cast from 2 is returned. Example: next
        /// HT_NONE and current X gives X.
        /// </summary>
        private HIT_TYPE GetCurrentHitType(ObjActiveShape activeObj, HIT_TYPE currHitType, HIT_TYPE nextHitType = (HIT_TYPE)2)
        {
            HIT_TYPE hitType = (HIT_TYPE)2;
            // 如果插入的新接点
            if (nextHitType != HIT_TYPE.HT_NONE)
            {
                hitType = nextHitType;
            }
            // 如果不是新节点，并在当前连接时换方向
            else if (currHitType != HIT_TYPE.HT_NONE)
            {
                hitType = currHitType;
            }
            // 如果插入的新接点的方向为竖直
            else if (activeObj.Visibility == Visibility.Visible)
            {
                // Here the object type and direction are derived from the inputs. An up or down
                // direction builds a new hit type from them; any other direction falls back to
                // nextHitType or currHitType.
                var objType = currHitType.GetObjectType();
                var nextBlockDirection = PelreLin.DranoVel.Programming.Model.Utilities.GetDirection(nextHitType, true);
                if (nextBlockDirection == INSERT_DIRECTION.IDIR_DOWN || nextBlockDirection == INSERT_DIRECTION.IDIR_UP)
                {
                    hitType = PelreLin.DranoVel.Programming.Model.Utilities.GetHitType(objType, nextBlockDirection);
                }
                else
                {
                    if (nextHitType != HIT_TYPE.HT_NONE)
                    {
                        hitType = nextHitType;
                    }
                    else
                    {
                        hitType = currHitType;
                    }
                }
            }
            return hitType;
        }

        /// <summary>
        /// Follows the InsertTrigger flow, but the area path builds the block with CreateTriggerFb
        /// and a fixed literal.
        /// </summary>
        private void InsertTriggerFb(TRIGGER_TYPE triggerType, string value = "", HIT_TYPE hitType = HIT_TYPE.HT_NONE, long targetBlockID = 0)
        {
            // 如果网络为空，则先创建一个空network
            if (GraphicCanvasModel().IsNetworkExist() == false)
            {
                AddNetwork(INSERT_DIRECTION.IDIR_DOWN);
            }

            var network = GraphicCanvasData.GetFirstSelectedNetwork() as NetworkCanvasData;
            if (network == null)
            {
                return;
            }
            // 如果网络处于折叠状态，则打开
            if (network.IsFoldingIn())
            {
                GraphicCanvasData.ToggleNetworkFolding(network.ID);
            }
            HIT_TYPE activeBlockHitType = HIT_TYPE.HT_NONE;
            long hitObjsID = 0;
            // 如果框选区域被显示出来
            if (IsShowActiveAreaSelection())
            {
                // 判断框选的区域如果是有效的
                if (GetAreaSelectionInsertionInfo(GetCurrentAreaSelection(), OBJECT_TYPE.TRIGGER, ref activeBlockHitType, ref hitObjsID) == BLOCK_TYPE.BLOCK_EMPTY)
                {
                    HideActiveAreaSelection();
                    // 如果该区域无效将不插入图块
                    ShowInvalidErrorMessge("");
                }
                else
                {
                    // 将字块插入
                    var triggerBlock = network.CreateTriggerFb(triggerType, "???");
                    var selectedBlocks = new List<ObjectBase>() { triggerBlock };
                    // Placed the same way as in InsertTrigger, using the hitType argument for the
                    // direction.
                    InsertBlocksOnGroupBlock(network, selectedBlocks, PelreLin.DranoVel.Programming.Model.Utilities.GetDirection(hitType, true));
                    HideActiveAreaSelection();
                }
            }
            // 如果是单个字块显示
            else
            {
                // 通过获得当前字块的信息
                activeBlockHitType = (hitType == HIT_TYPE.HT_NONE) ? network.HitObjType : hitType;
                hitObjsID = (ActiveShape.Visibility == Visibility.Visible ? ActiveShape.ID : network.HitObjsID[network.HitObjsID.Count - 1]);
                hitObjsID = (targetBlockID == 0) ? hitObjsID : targetBlockID;
                // This shares InsertTriggerUseUndoRedo with InsertTrigger, adding string.Empty and
                // true as extra arguments.
                GraphicCanvasData.InsertTriggerUseUndoRedo(network, triggerType, hitObjsID, activeBlockHitType, string.Empty, true);
            }
            OnContentChangedEvent?.Invoke();
        }

        #endregion
        #endregion
    }
}
