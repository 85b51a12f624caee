/*
 * Block, branch, vertical-line, paste and coil/contact/trigger edits on the ladder canvas are
 * routed through undoable actions, with direct methods that change a NetworkCanvasData in place.
 * Each ...UseUndoRedo wrapper checks UndoableActionManager.ActionIsExecuting and
 * PasteNetworkIsRun. When both are false it packs its arguments into a CreateBlockParameter, hands
 * a new action to RecordAction and reads the result back from the action. Otherwise it calls the
 * matching direct method. Wrappers also record absolute position index lists, and DeleteBlock
 * falls back to such a list when a block ID is no longer found. The rest forwards queries,
 * tooltips and layout recalculation to eventObject or LayoutCalculator.
 */
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Undo;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 梯形图的画布的数据
    /// </summary>
    public partial class GraphicProgCanvasData : GraphicProgBase, IFindReplace, IAddressUsageFunction,
                                                 IGraphicLangAddressUsages, INetworkEventObject, IDisposable
    {
        /// <summary>
        /// Direct insert without undo recording, used as the worker for block insertion. The
        /// caller's BlockInfo is completed with pin information looked up by api.Name before the
        /// network inserts the block. Without that lookup the network would build the block from
        /// whatever pins the caller supplied.
        /// </summary>
        public BlockBase InsertBlock(NetworkCanvasData nw, BlockInfo api, long currHitObjID, HIT_TYPE currHitType,
                                             INSTRUCTION_TYPE instr = INSTRUCTION_TYPE.INSTR_API_BLOCK,
                                             bool isCalcuateCanvas = true, Guid blockID = new Guid(),
                                             List<int> posIndexList = null)
        {
            // 取得API管脚信息
            eventObject.OnTryGetApiInfoByNameHandler(api.Name, ref api);

            // currHitType is passed by ref to the network, but the parameter is a local copy, so
            // any adjustment made there does not reach this method's caller. The two null
            // arguments are left to the network's defaults.
            return nw.InsertBlock(api, currHitObjID, ref currHitType, instr, isCalcuateCanvas, blockID, null, null, posIndexList);
        }

        /// <summary>
        /// Undo-aware branch insertion. Unlike the other wrappers, it also goes straight to
        /// InsertBranch while content is only being loaded (OnIsLoadContentOnlyHandler), so loading
        /// never produces undo entries.
        /// </summary>
        public BlockBase InsertBranchUndoRedo(NetworkCanvasData nw, VERTICAL_LINE_TYPE lineType,
                                                      long currHitObjID, HIT_TYPE currHitType)
        {
            BlockBase ret = null;

            // 判断是否执行撤消重做，如果执行了，则记录动作，如果没有执行，则直接执行
            if (!UndoableActionManager.ActionIsExecuting &&
                !PasteNetworkIsRun && !eventObject.OnIsLoadContentOnlyHandler())
            {
                // The position index list lets the action find its target by position later. It
                // stays null when the hit object is neither a branch nor the network itself.
                List<int> globalStartPosIndexList = null;
                // A branch hit type or a branch block ID both resolve through the branch index
                // lookup, using the insert direction implied by the hit type.
                if (Utilities.IsBranchHitType(currHitType)
                    || nw.FindBranchBlockByUUID(currHitObjID) != null)
                {
                    globalStartPosIndexList = nw.FindAbsoluteBranchBlockIndexListByUUID(currHitObjID,
                        Utilities.GetDirection(currHitType, true));
                }
                else if (currHitObjID == nw.ID)
                {
                    globalStartPosIndexList = nw.FindAbsoluteDefaultIndex();
                }

                var param = new CreateBlockParameter
                {
                    LineType = lineType,
                    CurrHitObjID = currHitObjID,
                    CurrHitType = currHitType,
                    GlobalStartPosIndexList = globalStartPosIndexList
                };
                var action = new AddBranchUndoableAction(this, nw.ID, param);
                UndoableActionManager.RecordAction(action);
                // The action produced no block, for example because InsertBranch rejected an IN
                // direction. The just-recorded entry is popped so undo does not hold a step that
                // changed nothing.
                if(null == action.Block)
                {
                    UndoableActionManager.RemoveLastAction();
                }
                ret = action.Block;
            }
            else
            {
                ret = InsertBranch(nw, lineType, currHitObjID, currHitType);
            }

            return ret;
        }

        /// <summary>
        /// Direct branch insertion. An IN direction cannot host a new branch and yields null. Any
        /// other hit type is first mapped through GetHitDownType, so the network always receives
        /// the downward variant of the hit.
        /// </summary>
        public BlockBase InsertBranch(NetworkCanvasData nw, VERTICAL_LINE_TYPE lineType,
                                              long currHitObjID, HIT_TYPE currHitType)
        {
            if (Utilities.GetDirection(currHitType, true) == INSERT_DIRECTION.IN)
            {
                return null;
            }
            currHitType = Utilities.GetHitDownType(currHitType);

            return nw.InsertBranch(lineType, currHitObjID, currHitType);
        }

        /// <summary>
        /// Undo-aware deletion of several blocks. nwXml is carried into the action's parameter
        /// alongside the ID list. The returned flag comes from action.IsRemove after recording.
        /// </summary>
        public bool DeleteGroupBlockUseUndoRedo(NetworkCanvasData nw, List<long> blockIDList, XElement nwXml = null)
        {
            bool ret = false;

            // 判断是否执行撤消重做，如果执行了，则记录动作，如果没有执行，则直接执行
            if (!UndoableActionManager.ActionIsExecuting && !PasteNetworkIsRun)
            {
                var param = new CreateBlockParameter
                {
                    DeleteBlocksID = blockIDList,
                    NetworkXml = nwXml
                };
                var action = new DeleteGroupBlockUndoableAction(this, nw.ID, param);
                UndoableActionManager.RecordAction(action);
                ret = action.IsRemove;
            }
            else
            {
                DeleteGroupBlock(nw, blockIDList);
            }

            return ret;
        }

        /// <summary>
        /// Active editors are hidden before the network removes the blocks, so no editor remains
        /// open on a block that no longer exists. Afterwards the content-modified notification is
        /// raised. The method returns true without checking what the network removed.
        /// </summary>
        public bool DeleteGroupBlock(NetworkCanvasData nw, List<long> blockIDList)
        {
            eventObject.HideActiveEditors();
            nw.DeleteGroupBlock(blockIDList);
            eventObject.OnContentModifiedByOperationHandler();
            return true;
        }

        /// <summary>
        /// Undo-aware single-block deletion. The block's absolute index list is captured before the
        /// action runs, so a later redo can locate the block by position even if its ID has
        /// changed. DeleteBlock supports exactly that fallback.
        /// </summary>
        public bool DeleteBlockUseUndoRedo(NetworkCanvasData nw, long blockID, XElement nwXml = null,
                                           bool isRefreshFocus = true)
        {
            bool ret = false;

            // 判断是否执行撤消重做，如果执行了，则记录动作，如果没有执行，则直接执行
            if (!UndoableActionManager.ActionIsExecuting && !PasteNetworkIsRun)
            {
                List<int> globalStartPosIndexList = nw.FindAbsoluteBlockIndexListByUUID(blockID);
                var param = new CreateBlockParameter
                {
                    DeleteBlockID = blockID,
                    NetworkXml = nwXml,
                    IsRefreshFocus = isRefreshFocus,
                    GlobalStartPosIndexList = globalStartPosIndexList
                };
                var action = new DeleteBlockUndoableAction(this, nw.ID, param);
                UndoableActionManager.RecordAction(action);
                ret = action.IsRemove;
            }
            else
            {
                DeleteBlock(nw, blockID);
            }

            return ret;
        }

        /// <summary>
        /// Focus changes go through the undo stack too, so undo can move the focus back to
        /// srcNetworkID. The direct path looks the destination up and focuses it.
        /// </summary>
        public bool FocusOnNetworkUseUndoRedo(long srcNetworkID, long destNetworkID)
        {
            bool ret = false;
            // 判断是否执行撤消重做，如果执行了，则记录动作，如果没有执行，则直接执行
            if (!UndoableActionManager.ActionIsExecuting && !PasteNetworkIsRun)
            {
                var action = new FocusNetworkUndoableAction(this, srcNetworkID, destNetworkID);
                UndoableActionManager.RecordAction(action);
                return ret;
            }

            // FindNetworkByUUID returns a base type; the 'as' cast yields null if the ID belongs
            // to something that is not a NetworkCanvasData.
            var network = FindNetworkByUUID(destNetworkID) as NetworkCanvasData;
            OnFocusOnNetwork(network);
            return ret;
        }

        /// <summary>
        /// Same scheme as FocusOnNetworkUseUndoRedo, but for a block within a network. Both source
        /// and destination pairs go into the action so it can restore either side.
        /// isUpdateFocusOnly is forwarded unchanged to eventObject.OnFocusOnBlock.
        /// </summary>
        public bool FocusOnBlockUseUndoRedo(long srcNetworkID, long srcBlockID, long destNetworkID, long destBlockID,
            bool isUpdateFocusOnly = false)
        {
            bool ret = false;
            // 判断是否执行撤消重做，如果执行了，则记录动作，如果没有执行，则直接执行
            if (!UndoableActionManager.ActionIsExecuting && !PasteNetworkIsRun)
            {
                var action = new FocusBlockUndoableAction(this, srcNetworkID, srcBlockID, destNetworkID, destBlockID,
                    isUpdateFocusOnly);
                UndoableActionManager.RecordAction(action);
                return ret;
            }

            eventObject.OnFocusOnBlock(destNetworkID, destBlockID, isUpdateFocusOnly);
            return ret;
        }

        /// <summary>
        /// Direct single-block deletion and the worker behind the undo actions. The block is looked
        /// up by ID first and by posIndexList second. It returns false only when neither lookup
        /// finds an object, and in that case nothing is hidden or notified.
        /// </summary>
        public bool DeleteBlock(NetworkCanvasData nw, long blockID, List<int> posIndexList = null)
        {
            var obj = default(IObject);

            // 如果根据ID找不到block，则根据索引列表来查找block
            if (!nw.IsBlockExisted(blockID, ref obj))
            {
                // Fallback for replays where the ID no longer matches, e.g. a block recreated by
                // undo with a new ID. The position list recorded at action time still identifies
                // it.
                obj = nw.FindBlockByIndexList(posIndexList);
            }

            if (null != obj)
            {
                // The editor flag is cleared and open editors are hidden before removal, so no
                // editor stays bound to the deleted block.
                eventObject.SetActiveEditorFlag(null, false); // 隐藏编辑器
                eventObject.HideActiveEditors();
                // The canvas is notified with obj.ID before nw.DeleteBlock runs. The order keeps
                // the object present in the network while the canvas update handles it.
                nw.OnDeleteBlockUpdateToCanvas(obj.ID);
                nw.DeleteBlock(obj.ID);
                eventObject.OnContentModifiedByOperationHandler();
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断垂直线线是否可以被删除
        /// </summary>
        private bool IsAllowDeleteVerticalLine(long networkID, long branchBlockID)
        {
            var ret = false;

            NetworkCanvasData nw = FindNetworkByUUID(networkID) as NetworkCanvasData;
            if (null != nw)
            {
                return nw.IsAllowDeleteVerticalLine(branchBlockID);
            }

            return ret;
        }

        /// <summary>
        /// The permission check runs before either path, so a disallowed deletion neither enters
        /// the undo history nor changes the network directly. rect and nwXml are only used on the
        /// recorded path.
        /// </summary>
        public bool DeleteVerticalLineUseUndoRedo(long networkID, long branchBlockID, Rect rect, XElement nwXml)
        {
            // 判断垂直线是否可以被删除，如果不可以则退出
            if (!IsAllowDeleteVerticalLine(networkID, branchBlockID))
            {
                return false;
            }

            // 判断是否执行撤消重做，如果执行了，则记录动作，如果没有执行，则直接执行
            if (!UndoableActionManager.ActionIsExecuting && !PasteNetworkIsRun)
            {
                var param = new CreateBlockParameter
                {
                    BranchBlockID = branchBlockID,
                    ReferenceRect = rect,
                    NetworkXml = nwXml
                };
                var action = new DeleteVerticalLineUndoableAction(this, networkID, param);
                UndoableActionManager.RecordAction(action);
                return action.IsRemove;
            }

            return DeleteVerticalLine(networkID, branchBlockID);
        }

        /// <summary>
        /// Undo-aware vertical-line connection between a source and a destination hit. It returns
        /// true when the action reports that it recorded something (IsNoRecord false). On the
        /// direct path it returns the network's own result.
        /// </summary>
        public bool AddVerticalLineUseUndoRedo(long networkID, long srcObjID, HIT_TYPE srcHitType,
                                               long descObjID, HIT_TYPE destHitType)
        {
            // 判断是否执行撤消重做，如果执行了，则记录动作，如果没有执行，则直接执行
            if (!UndoableActionManager.ActionIsExecuting && !PasteNetworkIsRun)
            {
                var param = new CreateBlockParameter
                {
                    SrcObjID = srcObjID,
                    SrcHitType = srcHitType,
                    DescObjID = descObjID,
                    DestHitType = destHitType
                };
                var action = new AddVerticalLineUndoableAction(this, networkID, param);

                UndoableActionManager.RecordAction(action);

                return !action.IsNoRecord;
            }

            return AddVerticalLine(networkID, srcObjID, srcHitType, descObjID, destHitType);
        }

        public void OnHideActiveAreaSelectionHandler()
        {
            eventObject.HideActiveAreaSelection();
        }

        public void OnHideActiveEditors()
        {
            eventObject.HideActiveEditors();
        }

        public void OnHideActiveFocusLinesHandler()
        {
            eventObject.HideActiveFocusLines();
        }

        /// <summary>
        /// The cast result is dereferenced directly, so networkID must name an existing
        /// NetworkCanvasData.
        /// </summary>
        public bool DeleteVerticalLine(long networkID, long branchBlockID)
        {
            return (FindNetworkByUUID(networkID) as NetworkCanvasData).DeleteVerticalLine(branchBlockID);
        }

        /// <summary>
        /// Uses the network's AddVerticalForUndoRedo entry point, the same one reached when undo
        /// actions replay, and has the same requirement that networkID resolve to a
        /// NetworkCanvasData.
        /// </summary>
        public bool AddVerticalLine(long networkID, long srcObjID, HIT_TYPE srcHitType, long descObjID, HIT_TYPE destHitType)
        {
            return (FindNetworkByUUID(networkID) as NetworkCanvasData).AddVerticalForUndoRedo(srcObjID, srcHitType, descObjID, destHitType);
        }
        #region 设置线圈类型。

        /// <summary>
        /// The coil type change is recorded with the target ID in CurrHitObjID and the new type in
        /// CoilType. Unlike the insert/delete wrappers, this method records regardless of
        /// ActionIsExecuting or PasteNetworkIsRun.
        /// </summary>
        public void ChangeCoilTypeUseUndoRedo(long networkID, long objID, COIL_TYPE type)
        {
            var param = new CreateBlockParameter { CurrHitObjID = objID, CoilType = type };
            var action = new ChangeCoilTypeUndoableAction(this, networkID, param);
            UndoableActionManager.RecordAction(action);
        }

        /// <summary>
        /// Direct form that applies the coil type through the network without touching undo
        /// history.
        /// </summary>
        public void ChangeCoilType(NetworkCanvasData nw, long objID, COIL_TYPE type)
        {
            nw.ChangeCoilType(objID, type);
        }

        #endregion

        #region 设置触点的类型

        /// <summary>
        /// Mirrors ChangeCoilTypeUseUndoRedo for contacts. The new contact type travels in
        /// SwitchType, and the action is recorded unconditionally.
        /// </summary>
        public void ChangeContactTypeUseUndoRedo(long networkID, long objID, CONTACT_TYPE type)
        {
            var param = new CreateBlockParameter { CurrHitObjID = objID, SwitchType = type };
            var action = new ChangeContactTypeUndoableAction(this, networkID, param);
            UndoableActionManager.RecordAction(action);
        }

        public void ChangeContactType(NetworkCanvasData nw, long objID, CONTACT_TYPE type)
        {
            nw.ChangeContactType(objID, type);
        }
        #endregion

        #region 获取线圈和触点类型

        /// <summary>
        /// Reads the current coil type of a block. It falls back to CT_OUT when the network is
        /// missing or the object is not a BlockCanvasData. Callers therefore cannot tell "not
        /// found" apart from a real output coil.
        /// </summary>
        public COIL_TYPE GetCoilType(long networkID, long objID)
        {
            var nw = FindNetworkByUUID(networkID) as NetworkCanvasData;
            if (null != nw)
            {
                var block = nw.FindBlockByUUID(objID) as BlockCanvasData;
                if (null != block)
                {
                    return block.CoilType(block);
                }
            }

            return COIL_TYPE.CT_OUT;
        }

        /// <summary>
        /// Contact counterpart of GetCoilType. It defaults to ST_OPEN when the network or
        /// BlockCanvasData cannot be found.
        /// </summary>
        public CONTACT_TYPE GetContactType(long networkID, long objID)
        {
            CONTACT_TYPE type = CONTACT_TYPE.ST_OPEN;
            var nw = FindNetworkByUUID(networkID) as NetworkCanvasData;
            if (null != nw)
            {
                var block = nw.FindBlockByUUID(objID) as BlockCanvasData;
                if (null != block)
                {
                    type = block.ContactType(block);
                }
            }

            return type;
        }
        #endregion

        /// <summary>
        /// Trigger type changes follow the same unconditional recording as the coil and contact
        /// setters, with the new value in TriggerType.
        /// </summary>
        public void ChangeTriggerTypeUseUndoRedo(long networkID, long objID, TRIGGER_TYPE triggerType)
        {
            var param = new CreateBlockParameter { CurrHitObjID = objID, TriggerType = triggerType };
            var action = new ChangeTriggerTypeUndoableAction(this, networkID, param);
            UndoableActionManager.RecordAction(action);
        }

        public void ChangeTriggerType(NetworkCanvasData nw, long objID, TRIGGER_TYPE triggerType)
        {
            nw.ChangeTriggerType(objID, triggerType);
        }

        /// <summary>
        /// Flips EN and ENO together as one undoable step. The parameter keeps the current state
        /// and the action receives the negated state. Example: a block with EN/ENO enabled gives EN
        /// = ENO = true in the parameter and false, false as the new values. Nothing is recorded
        /// when the network or block cannot be found.
        /// </summary>
        public void ToggleBlockEnEnoUseUndoRedo(long networkID, long blockID)
        {
            var network = FindNetworkByUUID(networkID);
            if (null != network)
            {
                var block = (network as NetworkCanvasData).FindBlockByUUID(blockID) as BlockCanvasData;
                if (null != block)
                {
                    bool enEnoEnabled = block.IsEnEnoEnabled();
                    var param = new CreateBlockParameter
                    {
                        BlockGUID = Utilities.LongToGuid(blockID),
                        EN = enEnoEnabled,
                        ENO = enEnoEnabled
                    };
                    var action = new SetEnEnoUndoableAction(this, networkID, param, !enEnoEnabled, !enEnoEnabled);
                    UndoableActionManager.RecordAction(action);
                }
            }
        }

        /// <summary>
        /// Undo-aware paste at a single anchor block; start and end are both set to blockID. The
        /// anchor's index list always uses INSERT_DIRECTION.IN, while hitType only decides whether
        /// the branch lookup applies. focusBlockID receives the action's focus block on the
        /// recorded path and is left unchanged on the direct path.
        /// </summary>
        public bool PasteBlocksUseUndoRedo(NetworkCanvasData nw, long blockID, INSERT_DIRECTION direction, HIT_TYPE hitType,
             List<ObjectBase> pasteBlocks, ref long focusBlockID, XElement nwXml = null, long srcNetworkID = 0)
        {
            bool ret = false;

            // 判断是否执行撤消重做，如果执行了，则记录动作，如果没有执行，则直接执行
            if (!UndoableActionManager.ActionIsExecuting && !PasteNetworkIsRun)
            {
                // 寻找插入的目标块的索引编号
                List<int> globalStartPosIndexList = null;
                if (Utilities.IsBranchHitType(hitType)
                    || nw.FindBranchBlockByUUID(blockID) != null)
                {
                    globalStartPosIndexList = nw.FindAbsoluteBranchBlockIndexListByUUID(blockID, INSERT_DIRECTION.IN);
                }
                else if (blockID == nw.ID)
                {
                    // Pasting onto the network object itself anchors at the network's default
                    // index, as in InsertBranchUndoRedo.
                    globalStartPosIndexList = nw.FindAbsoluteDefaultIndex();
                }

                var param = new CreateBlockParameter
                {
                    StartBlockID = blockID,
                    EndBlockID = blockID,
                    Blocks = pasteBlocks,
                    InsertDirection = direction,
                    NetworkXml = nwXml,
                    GlobalStartPosIndexList = globalStartPosIndexList
                };
                var action = new PasteGroupBlockUndoableAction(this, nw.ID, srcNetworkID, param);
                UndoableActionManager.RecordAction(action);
                ret = action.IsPaste;
                focusBlockID = action.FocusBlockID;
            }
            else
            {
                ret = PasteBlocks(nw, blockID, direction, pasteBlocks);
            }

            return ret;
        }

        /// <summary>
        /// Range variant of the paste wrapper, for pastes spanning a start and an end block. Index
        /// lists are captured only for anchors that are branch blocks; any other anchor keeps a
        /// null list. There is no special case for the network ID here.
        /// </summary>
        public bool PasteBlocksUseUndoRedo(NetworkCanvasData nw, long startBlockID, long endBlockID, INSERT_DIRECTION direction,
            List<ObjectBase> pasteBlocks, XElement nwXml = null, long srcNetworkID = 0)
        {
            bool ret = false;

            // 判断是否执行撤消重做，如果执行了，则记录动作，如果没有执行，则直接执行
            if (!UndoableActionManager.ActionIsExecuting && !PasteNetworkIsRun)
            {
                List<int> globalStartPosIndexList = null;
                List<int> globalEndPosIndexList = null;

                if (nw.FindBranchBlockByUUID(startBlockID) != null)
                {
                    globalStartPosIndexList = nw.FindAbsoluteBranchBlockIndexListByUUID(startBlockID, INSERT_DIRECTION.IN);
                }

                if (nw.FindBranchBlockByUUID(endBlockID) != null)
                {
                    globalEndPosIndexList = nw.FindAbsoluteBranchBlockIndexListByUUID(endBlockID, INSERT_DIRECTION.IN);
                }

                var param = new CreateBlockParameter
                {
                    StartBlockID = startBlockID,
                    EndBlockID = endBlockID,
                    Blocks = pasteBlocks,
                    InsertDirection = direction,
                    NetworkXml = nwXml,
                    GlobalStartPosIndexList = globalStartPosIndexList,
                    GlobalEndPosIndexList = globalEndPosIndexList
                };
                var action = new PasteGroupBlockUndoableAction(this, nw.ID, srcNetworkID, param);
                UndoableActionManager.RecordAction(action);
                ret = action.IsPaste;
            }
            else
            {
                ret = PasteBlocks(nw, startBlockID, endBlockID, direction, pasteBlocks);
            }

            return ret;
        }

        /// <summary>
        /// Appends the pasted objects at the end of the network without undo recording.
        /// </summary>
        public bool PasteBlocksOnTail(NetworkCanvasData nw, List<ObjectBase> pasteBlocks)
        {
            return nw.PasteBlocksOnTail(pasteBlocks);
        }

        /// <summary>
        /// Direct single-anchor paste; posIndexList lets an undo replay locate the anchor by
        /// position.
        /// </summary>
        public bool PasteBlocks(NetworkCanvasData nw, long blockID, INSERT_DIRECTION direction, List<ObjectBase> pasteBlocks, List<int> posIndexList = null)
        {
            return nw.PasteBlocks(blockID, direction, pasteBlocks, posIndexList);
        }

        /// <summary>
        /// Direct range paste; the optional start and end index lists play the same role as
        /// posIndexList in the single-anchor form.
        /// </summary>
        public bool PasteBlocks(NetworkCanvasData nw, long startBlockID, long endBlockID, INSERT_DIRECTION direction,
            List<ObjectBase> pasteBlocks, List<int> startPosIndexList = null, List<int> endPosIndexList = null)
        {
            return nw.PasteBlocks(startBlockID, endBlockID, direction, pasteBlocks, startPosIndexList, endPosIndexList);
        }

        #region 区域选择

        /// <summary>
        /// Raises the unselecting notification with no sender or arguments.
        /// </summary>
        public void OnAreaSelectionUnSelecting()
        {
            eventObject.OnAreaSelectionUnSelectingHandler(null, null);
        }
        #endregion
        #region 计算布局相关函数 

        /// <summary>
        /// Layout helper delegating to GraphicLayoutCalculator to find the top-left object of a
        /// block's area.
        /// </summary>
        public IObject FindTopLeftBlock(BlockBase block)
        {
            return GraphicLayoutCalculator.FindTopLeftBlock(block);
        }

        public IObject FindBottomRightBlock(BlockBase block)
        {
            return GraphicLayoutCalculator.FindBottomRightBlock(block);
        }

        /// <summary>
        /// Returns the same object as FindTopLeftBlock, typed as object for callers that do not use
        /// IObject.
        /// </summary>
        public object FindTopLeftBlockObject(BlockBase block)
        {
            return GraphicLayoutCalculator.FindTopLeftBlock(block);
        }

        #endregion
        /// <summary>
        /// Returns the lower-right corner of the first network's annotation background that
        /// qualifies. Example: a background at X = 10 with Width = 200 and Y = 5 with Height = 40
        /// gives (210, 45). When IsShowNetworkComment is true the first network always qualifies.
        /// With no qualifying network the result stays (0, 0).
        /// </summary>
        public Point MaxBackgroundBoundary()
        {
            Point result = new Point(0, 0);
            foreach (NetworkCanvasData item in networks)
            {
                //取第一个折叠或显示注释的网络的背景图边界作为最大边界
                if (item.IsFoldingIn() || IsShowNetworkComment)
                {
                    // The background is fetched as IBoundary and used without a null check, so a
                    // qualifying network must have an annotation background object.
                    IBoundary nwBackgroundBoundary = item.FindBackgroundObject(OBJECT_TYPE.OT_NETWORK_ANNOTATION) as IBoundary;
                    result.X = nwBackgroundBoundary.X + nwBackgroundBoundary.Width;
                    result.Y = nwBackgroundBoundary.Y + nwBackgroundBoundary.Height;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Clears all network selections first, then selects the given network. The result is
        /// whatever SelectNetworkByUUID reports.
        /// </summary>
        public bool SetDefaultSelectedNetworkByUUID(long networkID)
        {
            UnSelectAllNetworks(true);
            return SelectNetworkByUUID(networkID, true);
        }

        /// <summary>
        /// Same as SetDefaultSelectedNetworkByUUID after turning the list position into a network
        /// ID.
        /// </summary>
        public bool SetDefaultSelectedNetworkByIndex(int networkIndex)
        {
            UnSelectAllNetworks(true);
            long networkID = FindNetworkIDByIndex(networkIndex);
            return SelectNetworkByUUID(networkID, true);
        }

        /// <summary>
        /// The value passed on is the anchor, not the new ID: the ID of the last existing network,
        /// or 0 when the list is empty. Inserting BOTTOM of it appends the new network at the end.
        /// networkID is the GUID handed to the new network.
        /// </summary>
        public NetworkCanvasData AddEmptyNetwork(Guid networkID = default(Guid))
        {
            var newNetworkID = networks.Count == 0 ? 0 : networks[networks.Count - 1].ID;
            return AddEmptyNetwork(newNetworkID, INSERT_DIRECTION.BOTTOM, networkID);//默认追加到网络结尾
        }

        /// <summary>
        /// Appends like AddEmptyNetwork, then binds the network's events and raises the
        /// content-loading notification.
        /// </summary>
        public NetworkCanvasData AddNetwork(Guid networkID = default(Guid))
        {
            var newNetworkID = networks.Count == 0 ? 0 : networks[networks.Count - 1].ID;

            var network = AddNetwork(newNetworkID, INSERT_DIRECTION.BOTTOM, networkID);

            BindingNetworkModelEvents(network);

            eventObject.OnContentLoadingHandler();
            return network;
        }

        private void BindingNetworkModelEvents(NetworkCanvasData network)
        {
        }

        /// <summary>
        /// Chooses the undoable action type from arg.AddObjType and records it. The four
        /// compute/API block types share AddBlockUndoableAction, and GOTO/GOSUB definitions share
        /// AddTriggerUndoableAction with a false/true flag. Types with no case, and the default,
        /// get no action and the method returns null with arg untouched. Example: OT_CONTACT while
        /// no action is executing records an AddContactUndoableAction and returns its Block.
        /// </summary>
        public BlockBase AddBlockUseUndoRedoHandler(CreateBlockParameter arg)
        {
            BlockBase block = null;
            LDUndoableActionBase action = null;
            switch (arg.AddObjType)
            {
                case OBJECT_TYPE.OT_CONTACT:
                    action = new AddContactUndoableAction(this, arg.networkID, arg);
                    break;
                case OBJECT_TYPE.OT_CLAW:
                    action = new AddCoilUndoableAction(this, arg.networkID, arg);
                    break;
                case OBJECT_TYPE.OT_JUMP:
                    action = new AddJumpUndoableAction(this, arg.networkID, arg);
                    break;
                case OBJECT_TYPE.OT_GOTO_DEFINE:
                    action = new AddTriggerUndoableAction(this, arg.networkID, arg, false);
                    break;
                case OBJECT_TYPE.OT_GOSUB_DEFINE:
                    action = new AddTriggerUndoableAction(this, arg.networkID, arg, true);
                    break;
                case OBJECT_TYPE.OT_API_BLOCK:
                case OBJECT_TYPE.OT_DIRECTCOMPUTEAPI:
                case OBJECT_TYPE.OT_RELATIVECOMPUTEAPI:
                case OBJECT_TYPE.OT_DETERMINECOMPUTEAPI:
                    action = new AddBlockUndoableAction(this, arg.networkID, arg);
                    break;
                case OBJECT_TYPE.OT_INLINE_BLOCK:
                    action = new AddInlineBlockUndoableAction(this, arg.networkID, arg);
                    break;
                case OBJECT_TYPE.OT_BRANCH_LINE:
                    action = new AddVerticalLineUndoableAction(this, arg.networkID, arg);
                    break;
                case OBJECT_TYPE.OT_NETWORK:
                case OBJECT_TYPE.OT_ROOT:
                case OBJECT_TYPE.OT_NETWORK_HEAD:
                case OBJECT_TYPE.OT_BACKGROUND_FRAME:
                case OBJECT_TYPE.OT_RUNG_PIN_ANNOTATION:
                case OBJECT_TYPE.OT_BLOCK_ANNOTATION:
                case OBJECT_TYPE.OT_PARAMETER:
                case OBJECT_TYPE.OT_HORIZONTAL_LINE:
                case OBJECT_TYPE.OT_VERTICAL_LINE:
                case OBJECT_TYPE.OT_INDICATOR:
                case OBJECT_TYPE.OT_NETWORK_ANNOTATION:
                case OBJECT_TYPE.OT_BACKGROUND_LINE:
                default:
                    break;
            }

            // 判断是否执行撤消重做，如果执行了，则记录动作，如果没有执行，则直接执行
            if (null != action)
            {
                // Besides the usual guards, recording is skipped while LayoutCalculator is loading
                // content.
                if (!UndoableActionManager.ActionIsExecuting && !PasteNetworkIsRun
                    && !LayoutCalculator.IsLoadingContent())
                {
                    UndoableActionManager.RecordAction(action);
                    // An action that reports IsNoRecord is popped again, but its Block is still
                    // returned below.
                    if (action.IsNoRecord)
                    {
                        UndoableActionManager.RemoveLastAction();
                    }

                    block = action.Block;

                    if (action is AddVerticalLineUndoableAction)
                    {
                        // Tells the caller through arg whether the vertical line was actually
                        // added, since the returned block alone does not convey that for lines.
                        arg.IsAddVerticalLine = (!action.IsNoRecord);
                    }
                }
                else
                {
                    // Nothing was executed here; the flag tells the caller it must perform the
                    // addition itself without undo recording.
                    arg.IsUndoRedoNotRun = true;
                }
            }

            return block;
        }

        /// <summary>
        /// Pops the most recent undo entry, for callers that find an operation changed nothing.
        /// </summary>
        public void OnRemoveLastUndoRedoHandler()
        {
            UndoableActionManager.RemoveLastAction();
        }

        /// <summary>
        /// Closes the transaction opened by OnStartRecordUndoRedoHandler and returns
        /// CommitTransaction's result.
        /// </summary>
        public bool OnStopRecordUndoRedoHandler()
        {
            return UndoableActionManager.CommitTransaction();
        }

        /// <summary>
        /// Opens an undo transaction; actions recorded until OnStopRecordUndoRedoHandler fall
        /// inside it. obj is forwarded unchanged to CreateTransaction.
        /// </summary>
        public void OnStartRecordUndoRedoHandler(bool obj = false)
        {
            UndoableActionManager.CreateTransaction(obj);
        }

        public void OnPopupPinsTooltip(ObjectBase block)
        {
            EventObject.OnPopupPinsTooltip(block);
        }

        public void OnPopupBlockNameTooltip(ObjectBase block, Point cursorLocation)
        {
            EventObject.OnPopupBlockNameTooltip(block, cursorLocation);
        }

        public ToolTip OnGetCommentTooltipHandler()
        {
            return eventObject.OnGetCommentTooltipHandler();
        }

        /// <summary>
        /// Reports this canvas's own IsShowRegisterComment setting; no event handler is involved.
        /// </summary>
        public bool OnIsShowRegisterCommentHandler()
        {
            return IsShowRegisterComment;
        }

        public bool GetIsShowVarComment()
        {
            return IsShowVarComment;
        }

        /// <summary>
        /// isCanEdit is filled in by the handler alongside the returned availability flag.
        /// </summary>
        public bool OnIsCommentAvailableHandler(string address, ref bool isCanEdit)
        {
            return eventObject.OnIsCommentAvailableHandler(address, ref isCanEdit);
        }

        public string OnTryGetCommentByAddressHandler(string address)
        {
            return eventObject.OnTryGetCommentByAddressHandler(address);
        }

        #region 根据名称获取变量信息
        public Variable OnTryGetVarInLocalAndGlobalHandler(string varName)
        {
            return eventObject.OnTryGetVarInLocalAndGlobalHandler(varName);
        }

        public Variable OnTryGetVarInGlobalHandler(string varName)
        {
            return eventObject.OnTryGetVarInGlobalHandler(varName);
        }

        /// <summary>
        /// dataType is cleared first and then assigned by the handler through out.
        /// </summary>
        public bool TryGetDutHandler(string typeName, out DataType dataType)
        {
            dataType = null;
            return eventObject.TryGetDutHandler(typeName, out dataType);
        }

        /// <summary>
        /// Resolves the element reached by following nextElements inside the given data type.
        /// </summary>
        public Variable TryGetDutLastElementHandler(DataType dutType, string[] nextElements)
        {
            return eventObject.TryGetDutLastElementHandler(dutType, nextElements);
        }

        public Variable OnTryGetVarInLocalHandler(string varName)
        {
            return eventObject.OnTryGetVarInLocalHandler(varName);
        }
        #endregion

        #region 根据地址获取变量信息
        /// <summary>
        /// 获取变量的地址信息
        /// </summary>
        public bool OnTryGetVarAddressInLocalAndGlobalScopeHandler(string varName, ref string address)
        {
            return eventObject.OnTryGetVarAddressInLocalAndGlobalScopeHandler(varName, ref address);
        }

        /// <summary>
        /// 获取地址和类型
        /// </summary>
        public bool OnTryGetVarAddressTypeInLocalAndGlobalScopeHandler(string varName, ref string address, ref BaseType dataType)
        {
            return eventObject.OnTryGetVarAddressTypeInLocalAndGlobalScopeHandler(varName, ref address, ref dataType);
        }

        /// <summary>
        /// 在局部变量和全局变量范围内根据地址查找
        /// </summary>
        public bool OnTryGetVarInstanceInLocalAndGlobalByAddressHandler(string address, ref Variable variable)
        {
            return eventObject.OnTryGetVarInstanceInLocalAndGlobalByAddressHandler(address, ref variable);
        }

        /// <summary>
        /// 在局部变量和全局变量范围内根据地址查找
        /// </summary>
        public bool OnTryGetVarInLocalAndGlobalByAddressHandler(string address, ref string varName)
        {
            return eventObject.OnTryGetVarInLocalAndGlobalByAddressHandler(address, ref varName);
        }

        #endregion

        /// <summary>
        /// Fills the input count, the per-input type lists and the OR-block flag by ref from the
        /// handler.
        /// </summary>
        public bool OnTryGetLogicCommandInfoByNameHandler(string instructionName, ref int inputAmount, ref List<List<BaseType>> inputTypes,
                                                              ref bool isOrBlock)
        {
            return eventObject.OnTryGetLogicCommandInfoByNameHandler(instructionName, ref inputAmount, ref inputTypes, ref isOrBlock);
        }

        public bool OnTryGetApiInfoByNameHandler(string apiName, ref BlockInfo info)
        {
            return eventObject.OnTryGetApiInfoByNameHandler(apiName, ref info);
        }

        public bool OnTryGetApiNumberByNameHandler(string apiName, out int apiNumber)
        {
            return eventObject.OnTryGetApiNumberByNameHandler(apiName, out apiNumber);
        }

        /// <summary>
        /// networkRealSize starts as Size.Empty and is filled by ref by LayoutCalculator. If the
        /// calculator does not write it, Size.Empty is returned.
        /// </summary>
        public Size OnUpdateNetworkHeightEvent(long networkID, double Yoffset)
        {
            var networkRealSize = Size.Empty;
            LayoutCalculator.UpdateNetworkHeight(this, networkID, Yoffset, ref networkRealSize);
            return networkRealSize;
        }

        /// <summary>
        /// Both shift flags default to true, so the folding arrow and the title move with the
        /// comments unless the caller opts out.
        /// </summary>
        public void OnCalculateUpdateNetworkCommentsYOffsetHandler(long networkID, double Yoffset, bool isShiftNetworkFoldingArrow = true, bool isShiftNetworkTitle = true)
        {
            LayoutCalculator.UpdateNetworkCommentsYOffset(this, networkID, Yoffset, isShiftNetworkFoldingArrow, isShiftNetworkTitle);
        }

        public void OnCalculateUpdateNetworkObjsYoffsetHandler(long networkID, double Yoffset)
        {
            LayoutCalculator.UpdateNetworkObjsYoffset(this, networkID, Yoffset);
        }

        /// <summary>
        /// Recalculates the networks from startNetworkID onwards and reports the new size together
        /// with RealBoundary, so the view can resize its scroll area.
        /// </summary>
        public Size OnCalculateUpdateRemainingNetworksHandler(long startNetworkID)
        {
            var networkRealSize = LayoutCalculator.UpdateRemainingNetworks(this, startNetworkID);

            eventObject.OnGraphicalSizeChangedHandler(networkRealSize, RealBoundary);
            return networkRealSize;
        }

        /// <summary>
        /// isOffsetAllObjs is forwarded unchanged to CalculateNetworkBlocksCanvasData. The
        /// resulting size goes to OnGraphicalSizeChangedHandler with RealBoundary.
        /// </summary>
        public void OnCalculateNetworkBlocksCanvasDataHandler(long networkID, bool isOffsetAllObjs = false)
        {
            var networkRealSize = LayoutCalculator.CalculateNetworkBlocksCanvasData(this, networkID, isOffsetAllObjs);
            eventObject.OnGraphicalSizeChangedHandler(networkRealSize, RealBoundary);
        }

        /// <summary>
        /// Recomputes only the network head's canvas data; unlike the two methods above, no size
        /// change is reported.
        /// </summary>
        public void OnCalculateNetworkHeadCanvasDataHandler(long networkID)
        {
            LayoutCalculator.CalculateNetworkHeadCanvasData(this, networkID);
        }

        private void UnBindingNetworkModelEvents(NetworkCanvasData network)
        {
        }

        /// <summary>
        /// GetBlockCanvasItem receives the network's object list by ref and may replace it before
        /// iteration. Each BlockBase in the final list is detached from the network's block
        /// handler; other objects are skipped.
        /// </summary>
        private void UnBindingBlockElements(NetworkCanvasData network)
        {
            List<ObjectBase> nwObjList = network.BlockObjs();
            GetBlockCanvasItem(ref nwObjList);
            foreach (ObjectBase obj in nwObjList)
            {
                if (obj is BlockBase)
                {
                    network.UnBindingBlockHandler(obj as BlockBase);
                }
            }
        }
    }
}
