/*
 * Inserts coils, jumps, branches, triggers and instruction blocks into this network's block tree,
 * and rebuilds and checks function-block pins against the project's POU definitions. Each public
 * Insert helper first creates its object, then passes it through InsertBlockWithUpdateCanvas to
 * the core InsertBlock, and returns null when insertion fails. Undo and redo paths come in through
 * InsertBlockUseUndoRedo and InsertBlockWithUncondition; the latter can also regroup sibling
 * blocks under a new branch. UpdateBlock copies the old block's values, clears its parts, rebuilds
 * them with CreateBlockParts and then re-resolves them by name. All of these work on the shared
 * Blocks tree and use eventObject for lookups, redraws and recalculation.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using System.Windows.Media;
using System.Runtime.InteropServices;
using System;
using System.Windows.Threading;
namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 畫布資料Model
    /// </summary>
    public partial class NetworkCanvasData : IGraphicLangAddressUsages, INetwork, IBoundary, IMonitorEventObject, INumberOfDecimalPlaceEventObject
    {
        /// <summary>
        /// 插入線圈功能
        /// </summary>
        /// <param name="coilType">線圈類型</param>
        /// <param name="currHitObjID">命中目標物件</param>
        /// <param name="currHitType">命中區域</param>
        /// <param name="value">線圈參數(希望作為唯一讀屬性)</param>
        /// <param name="isReadOnly">是否可進行編輯</param>
        /// <param name="isCalcuateCanvas">判斷Block是否插入成功</param>
        /// <returns>畫布物件實體</returns>
        public BlockBase InsertCoil(COIL_TYPE coilType, long currHitObjID, HIT_TYPE currHitType, string value = "???", bool isReadOnly = false, bool isCalcuateCanvas = true, Guid blockID = default(Guid), List<int> posIndexList = null)
        {
            // OUT_TRANSITION一定為ReadOnly
            if (coilType == COIL_TYPE.CT_OUT_TRANSITION)
            {
                isReadOnly = true;
            }
            // The coil is built before insertion is tried, so a failed insertion just drops it and
            // returns null; callers must check for null, as no separate success flag is returned.
            BlockBase coilBlock = CreateCoil(coilType, value, isReadOnly, blockID);
            // Every coil is inserted as OBJ_COIL whatever coilType is; coilType only affects the
            // object that CreateCoil builds.
            bool success = InsertBlockWithUpdateCanvas(currHitObjID, currHitType, OBJECT_TYPE.OBJ_COIL, coilBlock, isCalcuateCanvas, posIndexList);
            if (!success)
            {
                coilBlock = null;
            }
            return coilBlock;
        }
        /// <summary>
        /// 插入Jump功能
        /// </summary>
        /// <param name="currHitObjID">命中目標物件</param>
        /// <param name="currHitType">命中區域</param>
        /// <param name="value">Jump參數名稱</param>
        /// <returns>畫布物件實體</returns>
        public BlockBase InsertJump(long currHitObjID, HIT_TYPE currHitType, string value = "???", bool isCalcuateCanvas = true, Guid blockID = default(Guid), List<int> posIndexList = null)
        {
            // Follows the same create, insert, null-on-failure pattern as InsertCoil, with value
            // used as the jump's name and OBJ_JUMP as the inserted type.
            BlockBase jumpBlock = CreateJump(value, blockID);
            bool success = InsertBlockWithUpdateCanvas(currHitObjID, currHitType, OBJECT_TYPE.OBJ_JUMP, jumpBlock, isCalcuateCanvas, posIndexList);
            if (!success)
            {
                jumpBlock = null;
            }
            return jumpBlock;
        }
        /// <summary>
        /// 插入分支功能
        /// </summary>
        /// <param name="branchType">分支類型</param>
        /// <param name="currHitObjID">命中目標物件</param>
        /// <param name="currHitType">命中區域</param>
        /// <returns>畫布物件實體</returns>
        public BlockBase InsertBranch(VERTICAL_LINE_TYPE branchType, long currHitObjID, HIT_TYPE currHitType)
        {
            BlockBase branchBlock = CreateOpenBranch(branchType);
            // Unlike the other insert helpers, branch insertion always redraws the canvas and
            // passes no posIndexList, because neither is exposed as a parameter.
            bool success = InsertBlockWithUpdateCanvas(currHitObjID, currHitType, OBJECT_TYPE.OBJ_OPEN_BRANCH, branchBlock, true, null);
            if (!success)
            {
                branchBlock = null;
            }
            return branchBlock;
        }
        /// <summary>
        /// 插入Trigger功能
        /// </summary>
        /// <param name="triggerType">Trigger類型</param>
        /// <param name="currHitObjID">命中目標物件</param>
        /// <param name="currHitType">命中區域</param>
        /// <returns>畫布物件實體</returns>
        public BlockBase InsertTrigger(TRIGGER_TYPE triggerType, long currHitObjID, HIT_TYPE currHitType, bool isCalcuateCanvas = true, Guid blockID = default(Guid), List<int> posIndexList = null)
        {
            // Triggers take no value string; only triggerType and the optional blockID reach
            // CreateTrigger.
            BlockBase triggerBlock = CreateTrigger(triggerType, blockID);
            bool success = InsertBlockWithUpdateCanvas(currHitObjID, currHitType, OBJECT_TYPE.OBJ_TRIGGER, triggerBlock, isCalcuateCanvas, posIndexList);
            if (!success)
            {
                triggerBlock = null;
            }
            return triggerBlock;
        }
        /// <summary>
        /// Function-block form of a trigger: unlike InsertTrigger it carries a value string and is
        /// inserted as OBJ_TRIGGER_FB. A null return means the insertion failed.
        /// </summary>
        public BlockBase InsertTriggerFb(TRIGGER_TYPE triggerType, long currHitObjID, HIT_TYPE currHitType, string value = "???", bool isCalcuateCanvas = true, Guid blockID = default(Guid), List<int> posIndexList = null)
        {
            BlockBase triggerTBlock = CreateTriggerFb(triggerType, value, blockID);
            bool success = InsertBlockWithUpdateCanvas(currHitObjID, currHitType, OBJECT_TYPE.OBJ_TRIGGER_FB, triggerTBlock, isCalcuateCanvas, posIndexList);
            if (!success)
            {
                triggerTBlock = null;
            }
            return triggerTBlock;
        }
        /// <summary>
        /// 插入Block功能
        /// </summary>
        /// <param name="api">api命令</param>
        /// <param name="currHitObjID">命中目標物件</param>
        /// <param name="currHitType">命中區域</param>
        /// <param name="instr">指令型態</param>
        /// <returns>畫布物件實體</returns>
        public BlockBase InsertBlock(BlockInfo api, long currHitObjID, ref HIT_TYPE currHitType, INSTRUCTION_TYPE instr = INSTRUCTION_TYPE.INSTR_API_BLOCK, bool isCalcuateCanvas = true, Guid blockID = default(Guid), List<BlockParameter> inputs = null, List<BlockParameter> outputs = null, List<int> posIndexList = null)
        {
            // CreateBlock must return a BlockCanvasData, because the result is cast to that type
            // below and its members are used directly.
            BlockBase apiBlock = CreateBlock(api, instr, blockID);
            // Pin lists are applied only when both inputs and outputs are supplied; if only one is
            // given, it is ignored and the block keeps the pins it was created with from api.
            if (inputs != null && outputs != null)
            {
                (apiBlock as BlockCanvasData).UpdateFunctionBlocksInfo(inputs, outputs);
            }
            // The inserted object type is read from the created block itself. currHitType is
            // received by ref but is passed on by value, so this method leaves the caller's
            // variable as it was passed.
            bool success = InsertBlockWithUpdateCanvas(currHitObjID, currHitType, (apiBlock as BlockCanvasData).ObjectType, apiBlock, isCalcuateCanvas, posIndexList);
            if (!success)
            {
                apiBlock = null;
            }
            return apiBlock;
        }
        /// <summary>
        /// 插入指定block方法
        /// 透過software的undo redo 進行
        /// </summary>
        /// <param name="currHitObjID">命中目標物件</param>
        /// <param name="currHitType">命中區域</param>
        /// <param name="block">插入的block</param>
        /// <returns></returns>
        public bool InsertBlock(BlockBase block, long currHitObjID, HIT_TYPE currHitType)
        {
            // On success this overload recalculates the network's block canvas data through
            // OnCalculateNetworkBlocksCanvasDataHandler, rather than calling UpdateCanvas. The
            // object type is taken from the block, which must be a BlockCanvasData.
            bool result = InsertBlock(currHitObjID, ref currHitType, (block as BlockCanvasData).ObjectType, block);
            if (result)
            {
                this.eventObject.OnCalculateNetworkBlocksCanvasDataHandler(this.ID);
            }
            return result;
        }
        /// <summary>
        /// 插入指定block方法
        /// 由software的undo redo所呼叫
        /// </summary>
        /// <param name="currHitObjID">命中目標物件</param>
        /// <param name="currHitType">命中區域</param>
        /// <param name="insertedObjType">實際插入之物件類型</param>
        /// <param name="block">插入的block</param>
        /// <returns></returns>
        public bool InsertBlockUseUndoRedo(long currHitObjID, HIT_TYPE currHitType, OBJECT_TYPE insertedObjType, BlockBase block)
        {
            // The caller supplies the object type explicitly, and nothing is redrawn or
            // recalculated after the insertion.
            return InsertBlock(currHitObjID, ref currHitType, insertedObjType, block);
        }
        /// <summary>
        /// 插入指定block方法
        /// 提供給else 分支呼叫
        /// 將畫布內容進行更新
        /// </summary>
        /// <param name="currHitObjID">命中目標物件</param>
        /// <param name="currHitType">命中區域</param>
        /// <param name="insertedObjType">外部插入之物件類型</param>
        /// <param name="block">插入的block</param>
        /// <param name="isCalcuateCanvas">是否需要更新畫布</param>
        /// <returns></returns>
        public bool InsertBlockWithUpdateCanvas(long currHitObjID, HIT_TYPE currHitType, OBJECT_TYPE insertedObjType, BlockBase block, bool isCalcuateCanvas = true, List<int> posIndexList = null)
        {
            // All public insert helpers above pass through this call. Because currHitType is this
            // method's own parameter, the core insertion may change it through ref without
            // affecting any caller.
            bool result = InsertBlock(currHitObjID, ref currHitType, insertedObjType, block, posIndexList);
            if (result)
            {
                if (isCalcuateCanvas)
                {
                    // The canvas is redrawn only on success and only when asked, so a series of
                    // inserts with isCalcuateCanvas false can be followed by a single
                    // UpdateCanvas.
                    this.eventObject.UpdateCanvas(ID);
                }

            }
            return result;
        }
        /// <summary>
        /// Checks whether parent is still attached to this network. A null parent stands for the
        /// top-level Blocks list and always counts as present. Only branch blocks are compared or
        /// searched, and normal blocks are skipped. So a parent is found only if it is a top-level
        /// branch block or is reported by a branch's own IsParentBlockExisted.
        /// </summary>
        private bool IsParentBlockExisted(BlockBase parent)
        {
            bool result = false;
            if (parent == null)
            {
                result = true;
            }
            else
            {
                foreach (BlockBase blk in Blocks)
                {
                    switch (blk.BlockType)
                    {
                        case BLOCK_TYPE.BLOCK_NORMAL:
                            break;
                        case BLOCK_TYPE.BLOCK_BRANCH:
                            if (parent == blk)
                            {
                                result = true;
                            }
                            else
                            {
                                result = blk.IsParentBlockExisted(parent);
                            }
                            break;
                    }

                    // Stopping at the first match matters: without the break, a later branch would
                    // overwrite a true result with its own false.
                    if (result)
                    {
                        break;
                    }
                }
            }
            
            return result;
        }
        /// <summary>
        /// Attaches block to a recorded group of sibling blocks as one unit. The first two
        /// references are merged into a new branch block, and any further references are appended
        /// to that branch. All references are then removed from parent. Finally the branch and
        /// block are wrapped in a continuous block, which is added to parent. UndoGroupReference
        /// needs at least two entries, and every entry from index 2 on must be a BlockBase.
        /// </summary>
        private void ReOrganizeBlockGroups(BlockBase parent, BlockBase block, List<ObjectBase> UndoGroupReference, INSERT_DIRECTION direction)
        {
            ObjectBase originObjBase1 = UndoGroupReference[0];
            ObjectBase originObjBase2 = UndoGroupReference[1];
            BlockBase originBlock1 = originObjBase1 as BlockBase;
            BlockBase originBlock2 = originObjBase2 as BlockBase;

            // Example: for references A, B and C, the branch is built from A and B, and C is added
            // in the loop below, giving a branch of three parts.
            BlockBase branchBlock = CreateBranchBlock(originBlock1, originBlock2, INSERT_DIRECTION.BRANCH_DIRECTION_NEXT);
            for (int idx = 2; idx < UndoGroupReference.Count; idx++)
            {
                branchBlock.BlockParts.Add(UndoGroupReference[idx]);
                (UndoGroupReference[idx] as BlockBase).Parent = branchBlock;
            }
            
            // Removal runs after the branch already holds the parts and works on the original
            // parent list. The new continuous block is added at the end of parent.BlockParts, not
            // at the position the removed items had.
            foreach (ObjectBase objBase in UndoGroupReference)
            {
                parent.BlockParts.Remove(objBase);
            }

            // direction places the inserted block relative to the regrouped branch. Both parent
            // links are set so the branch points to the new continuous block, and that block
            // points to parent.
            BlockBase newBlock = CreateContinuousBlock(branchBlock, block, direction);
            branchBlock.Parent = newBlock;
            parent.BlockParts.Add(newBlock);
            newBlock.Parent = parent;
        }
        /// <summary>
        /// Reinserts a block described by a DeleteInfo record. A non-negative refIndex puts it back
        /// at that index of the top-level list (when parent is null) or of parent. A negative index
        /// restores it in one of two ways: by regrouping the recorded sibling group, or by a
        /// hit-based insert next to info.refBlockID.
        /// </summary>
        public bool InsertBlockWithUncondition(BlockBase parent, BlockBase block, DeleteInfo info)
        {
            bool retValue = false;
            if (IsParentBlockExisted(parent))
            {
                // refIndex goes straight to List.Insert, so it must not exceed the target list's
                // count.
                if (info.refIndex >= 0)
                {
                    if (parent == null)
                    {
                        Blocks.Insert(info.refIndex, block);
                    }
                    else
                    {
                        parent.BlockParts.Insert(info.refIndex, block);
                    }
                }
                else
                {
                    if (info.UndoGroupReference.Count > 0)
                    {
                        BlockBase originBlock1 = info.UndoGroupReference[0] as BlockBase;
                        BlockBase PartsParent = originBlock1.Parent;
                        ReOrganizeBlockGroups(PartsParent, block, info.UndoGroupReference, info.direction);
                    }
                    else
                    {
                        // The hit type is derived from the block's own object type and the
                        // recorded direction, so the block returns to the same side of refBlockID.
                        // This public InsertBlock overload also recalculates the network on
                        // success.
                        InsertBlock(block, info.refBlockID, Utilities.GetHitType((block as BlockCanvasData).ObjectType, info.direction));
                    }
                }
                // When the parent was found, the result is true whichever of the paths above ran.
                retValue = true;
            }
            else
            {
                // When the parent is no longer in the tree, regrouping uses the recorded group's
                // current parent instead. Only the hit-based path below sets the result.
                if (info.UndoGroupReference.Count > 0)
                {
                    BlockBase originBlock1 = info.UndoGroupReference[0] as BlockBase;
                    BlockBase PartsParent = originBlock1.Parent;
                    ReOrganizeBlockGroups(PartsParent, block, info.UndoGroupReference, info.direction); 
                }
                else
                {
                    retValue = InsertBlock(block, info.refBlockID, Utilities.GetHitType((block as BlockCanvasData).ObjectType, info.direction));
                }
                
            }
            return retValue;
        }
        /// <summary>
        /// 產生block真正組成物件
        /// </summary>
        /// <param name="objID">UUID</param>
        /// <param name="api">巨集資訊</param>
        /// <param name="instr">命令類型</param>
        /// <returns>block所含物件</returns>
        private List<ObjectBase> CreateBlockParts(long objID, BlockInfo api, INSTRUCTION_TYPE instr = INSTRUCTION_TYPE.INSTR_API_BLOCK)
        {
            // Builds the full part list for an instruction block. It starts with six base objects:
            // the body, its name editor, a body hit rectangle, and hit directions for body,
            // parallel and next insertion. Any instr other than INSTR_API_BLOCK adds two instance
            // hit objects. Function blocks, and functions that declare an instance, add an
            // instance editor. Each input and output pin then adds five objects. Example: a
            // function block with two inputs and one output gets 6 + 2 + 1 + 3×5 = 24 parts.
            // tabOrder numbers the editors in creation order.
            int tabOrder = 0;
            OBJECT_TYPE objType = Utilities.GetObjectType(instr);
            // The body is sized for the longer pin side. Example: 3 inputs and 2 outputs give
            // inOutMaxCount 3.
            int inOutMaxCount = api.InputVariableList.Count > api.OutputVariableList.Count ? api.InputVariableList.Count : api.OutputVariableList.Count;
            bool isUndoExisted = OnIsToolExisted(LDToolPattern.LD_MENU_UNDO);
            ObjBlock objBlock = new ObjBlock(objID, api.OwnerName, api.Name, false, api.EN, api.ENO, api.IsOutputQ, api.IsPulse, blockSizeDef.BLOCK_DEFAULT_INOUT_EDIT_SIZE, blockSizeDef.BLOCK_DEFAULT_BODY_SIZE, blockSizeDef.BLOCK_DEFAULT_INOUT_DESC_SIZE, inOutMaxCount, api.InputVariableList, api.OutputVariableList, this.bEnabled, isUndoExisted, instr) { ParentNetwork = this };
            // IsHideEneno is nullable; when it is unset, the ObjBlock keeps the EN/ENO state it
            // was constructed with. When it is set, SetEnEnoType receives the inverse, so hiding
            // passes false.
            if (api.IsHideEneno != null)
            {
                objBlock.IsHideEnEno = (bool)api.IsHideEneno;
                objBlock.SetEnEnoType(!objBlock.IsHideEnEno);
            }
            ObjBlockNameEditor objBlockEditor = new ObjBlockNameEditor(eventObject.Colors, objID, api.Name, this.bEnabled, instr);
            // Each hit object's type comes from the block's object type combined with an insert
            // direction. This keeps body, parallel and next hits distinct even though they all
            // carry the same objID.
            HIT_TYPE blockBodyHitType = Utilities.GetHitType(objType, INSERT_DIRECTION.BLOCK_BODY);
            ObjHitRect objRect = new ObjHitRect(objID, blockBodyHitType) { ParentNetwork = this };
            objRect.ParentObjectType = objBlock.ObjectType;
            ObjHitDirection objDirection = new ObjHitDirection(objID, blockBodyHitType);
            HIT_TYPE parallelHitType = Utilities.GetHitType(objType, INSERT_DIRECTION.BRANCH_DIRECTION_PARALLEL);
            ObjHitDirection objParallel = new ObjHitDirection(objID, parallelHitType);
            HIT_TYPE branchHitType = Utilities.GetHitType(objType, INSERT_DIRECTION.BRANCH_DIRECTION_NEXT);
            ObjHitDirection objBranch = new ObjHitDirection(objID, branchHitType);
            List<ObjectBase> objBaseList = new List<ObjectBase>() { objBlock, objBlockEditor, objRect, objDirection, objParallel, objBranch }; // 基礎物件
            // Instance區塊物件
            if (instr != INSTRUCTION_TYPE.INSTR_API_BLOCK)
            {
                HIT_TYPE blockInstHitType = Utilities.GetHitType(objType, INSERT_DIRECTION.BLOCK_INAME);
                ObjHitRect objInstRect = new ObjHitRect(objID, blockInstHitType) { ParentNetwork = this };
                objInstRect.ParentObjectType = objBlock.ObjectType;
                ObjHitDirection objInstDirection = new ObjHitDirection(objID, blockInstHitType);
                objBaseList.AddRange(new List<ObjectBase> { objInstRect, objInstDirection });
            }

            // Every function block gets an instance editor, but a function gets one only when api
            // says an instance is declared. Other instructions get none, and then the pin editors
            // start at tab order 0.
            if (instr == INSTRUCTION_TYPE.INSTR_FUNCTION_BLOCK || (instr == INSTRUCTION_TYPE.INSTR_FUNCTION && api.IsInstanceDecalreExist))
            {
                // The instance name falls back to FB_DEFAULT_STR when VarName is null or empty,
                // and to the block name when no instance is declared. It is fixed before the
                // lookup below, so only the declare flag and the visibility reflect the refreshed
                // info.
                string instanceName = api.VarName == null || api.VarName == string.Empty ? GraphicProgCommon.FB_DEFAULT_STR : api.VarName;
                instanceName = api.IsInstanceDecalreExist ? instanceName : api.Name; // 沒有宣告變數
                ObjBlockInstEditor objBlockInstEditor = new ObjBlockInstEditor(objID, instanceName, api.Name, this.bEnabled, instr);
                objBlockInstEditor.AcceptVarTypeList = new List<BaseType> { new DerivedType(api.Name) };
                objBlockInstEditor.TabOrder = tabOrder++;
                if (eventObject != null)
                {
                    // api is passed by ref, so the handler may replace it. Later reads of api,
                    // including the pin lists in the loops below, see the refreshed info, while
                    // objBlock and inOutMaxCount were already built from the original.
                    eventObject.OnTryGetApiInfoByNameHandler(api.Name, ref api);
                }
                objBlockInstEditor.IsInstanceDecalreExist = api.IsInstanceDecalreExist;
                // In WPF, Hidden keeps the editor's layout space, so the block's layout does not
                // shift when no instance is declared.
                objBlockInstEditor.Visibility = api.IsInstanceDecalreExist ? Visibility.Visible : Visibility.Hidden;
                objBaseList.Add(objBlockInstEditor);
            }

            // 輸入輸出物件
            string inOutDesc = instr == INSTRUCTION_TYPE.INSTR_FUNCTION_BLOCK ? GraphicProgCommon.FB_DEFAULT_IN_STR : GraphicProgCommon.FC_DEFAULT_IN_STR;
            // For each input pin, one new Guid and a long id taken from a second new Guid are
            // shared by the pin's address info, editor, online value, symbol and comment objects,
            // which ties them to that pin.
            for (int idx = 0; idx < api.InputVariableList.Count; idx++)
            {
                Guid guid = Guid.NewGuid();
                long uuid = Utilities.GuidToLong(Guid.NewGuid());
                // Inputs of jump-related APIs are marked as not being a variable or address.
                bool isVarOrAddr = !objBlock.IsJumpRelatedAPI;
                ObjAddressInfo addrInfo = new ObjAddressInfo(objID, guid, uuid, api.InputVariableList[idx], HorizontalAlignment.Right) { NumberOfDecimalPlaceEventObject = this, IsVarOrAddr = isVarOrAddr };
                ObjBlockInVarEditor objInput = new ObjBlockInVarEditor(objID, guid, uuid, api.InputVariableList[idx], inOutDesc, this.bEnabled, instr) { NumberOfDecimalPlaceEventObject = this, IsVarOrAddr = isVarOrAddr };
                ObjOnlineValue objOnlineValue = new ObjOnlineValue(objID, guid, uuid, api.InputVariableList[idx], HorizontalAlignment.Left) { EventObject = this, IsVarOrAddr = isVarOrAddr };
                ObjSymbolAddressComment objSymbol = new ObjSymbolAddressComment(objID, uuid, GraphicProgCommon.COMMENT_DEFAULT_STR, false, api.InputVariableList[idx], HorizontalAlignment.Center) { IsVarOrAddr = isVarOrAddr };
                ObjSymbolAddressComment objComment = new ObjSymbolAddressComment(objID, uuid, GraphicProgCommon.COMMENT_DEFAULT_STR, true, api.InputVariableList[idx], HorizontalAlignment.Center) { IsVarOrAddr = isVarOrAddr };
                // Example of tab order: a function block with two inputs and one output numbers
                // the instance editor 0, the inputs 1 and 2, and the output 3. For an API block,
                // the inputs start at 0.
                objInput.TabOrder = tabOrder++;
                addrInfo.ParentObjType = objType;
                objBaseList.AddRange(new List<ObjectBase> { objInput, addrInfo, objOnlineValue, objSymbol, objComment });
                // Four of the pin objects record the pin name; the comment object does not receive
                // it.
                addrInfo.ReferencePinName = objOnlineValue.ReferencePinName = objSymbol.ReferencePinName = objInput.ReferencePinName = api.InputVariableList[idx].Name;

                // A hidden first pin hides four of the five pin objects; the comment object keeps
                // its visibility.
                if (objBlock.IsHideFirstInPin(api.InputVariableList[idx].Name))
                {
                    objInput.Visibility = addrInfo.Visibility = objOnlineValue.Visibility = objSymbol.Visibility = Visibility.Hidden;
                }
            }
            // Output pins mirror the inputs, but their alignments are reversed: address info is on
            // the left and the online value on the right. Their address info and symbols get no
            // decimal-place object or IsVarOrAddr setting.
            for (int idx = 0; idx < api.OutputVariableList.Count; idx++)
            {
                Guid guid = Guid.NewGuid();
                long uuid = Utilities.GuidToLong(Guid.NewGuid());
                ObjAddressInfo addrInfo = new ObjAddressInfo(objID, guid, uuid, api.OutputVariableList[idx], HorizontalAlignment.Left);
                ObjBlockOutVarEditor objOutput = new ObjBlockOutVarEditor(objID, guid, uuid, api.OutputVariableList[idx], inOutDesc, this.bEnabled, instr) { NumberOfDecimalPlaceEventObject = this };
                ObjOnlineValue objOnlineValue = new ObjOnlineValue(objID, guid, uuid, api.OutputVariableList[idx], HorizontalAlignment.Right) { EventObject = this };
                ObjSymbolAddressComment objSymbol = new ObjSymbolAddressComment(objID, uuid, GraphicProgCommon.COMMENT_DEFAULT_STR, false, api.OutputVariableList[idx], HorizontalAlignment.Center);
                ObjSymbolAddressComment objComment = new ObjSymbolAddressComment(objID, uuid, GraphicProgCommon.COMMENT_DEFAULT_STR, true, api.OutputVariableList[idx], HorizontalAlignment.Center);
                objOutput.TabOrder = tabOrder++;
                addrInfo.ParentObjType = objType;
                objBaseList.AddRange(new List<ObjectBase> { objOutput, addrInfo, objOnlineValue, objSymbol, objComment });
                addrInfo.ReferencePinName = objOnlineValue.ReferencePinName = objSymbol.ReferencePinName = objOutput.ReferencePinName = api.OutputVariableList[idx].Name;

                if (objBlock.IsHideFirstOutPin(api.OutputVariableList[idx].Name))
                {
                    objOutput.Visibility = addrInfo.Visibility = objOnlineValue.Visibility = objSymbol.Visibility = Visibility.Hidden;
                }
            }
            return objBaseList;
        }
        /// <summary>
        /// Refreshes a block's pins and object type from the project's definitions. The block name
        /// is looked up first as a function-block POU, then as a function POU, then as a
        /// function-block method. A match rewrites the pins, sets OBJ_FB_BLOCK or
        /// OBJ_FUNCTION_BLOCK, and marks the body valid; no match marks it invalid. The result is
        /// true only for a function-block match, not for a function or method match.
        /// </summary>
        private bool UpdateFunctionBlocksInfo(BlockCanvasData blk)
        {
            List<BlockParameter> fbInputs = new List<BlockParameter>();
            List<BlockParameter> fbOutputs = new List<BlockParameter>();
            bool isHaveMethodOutput = false;
            bool isFbExist;
            bool isFunctionExist = false;
            bool isFbMethodExist = false;
            string str;
            // IsLibraryItem fills str, which is passed only to the function-block lookup.
            eventObject.ProjectEventObject.IsLibraryItem(out str, false);
            isFbExist = eventObject.OnTryGetFbPouParametersByNameHandler(blk.BlockName(), ref fbInputs, ref fbOutputs, out isHaveMethodOutput, str);
            if (!isFbExist)
            {
                isFunctionExist = eventObject.OnTryGetFunctionPouParametersByNameHandler(blk.BlockName(), ref fbInputs, ref fbOutputs, out isHaveMethodOutput);
                if (!isFunctionExist)
                {
                    string fbMethodName = blk.BlockName();
                    string ownerName = blk.OwnerName();
                    // Example: a method Run owned by Motor is looked up as Motor.Run, while a name
                    // that is already qualified, such as Motor.Run, is used as it is.
                    if (!fbMethodName.Contains("."))
                        fbMethodName = ownerName + "." + fbMethodName;
                    isFbMethodExist = eventObject.OnTryGetFbMethodParametersByNameHandler(fbMethodName, ref fbInputs, ref fbOutputs, out isHaveMethodOutput);
                }
            }
            if (isFbExist || isFunctionExist || isFbMethodExist)
            {
                blk.UpdateFunctionBlocksInfo(fbInputs, fbOutputs);
                if (isFbExist)
                {
                    blk.ObjectType = OBJECT_TYPE.OBJ_FB_BLOCK;
                }
                else if (isFunctionExist || isFbMethodExist)
                {
                    blk.ObjectType = OBJECT_TYPE.OBJ_FUNCTION_BLOCK;
                }

                // The body part may carry either block object type, so both types are tried before
                // its validity flag is set.
                ObjBlock blockObj = blk.FindBlockPart(OBJECT_TYPE.OBJ_FB_BLOCK, HIT_TYPE.HIT_NONE) as ObjBlock;
                if (blockObj == null)
                {
                    blockObj = blk.FindBlockPart(OBJECT_TYPE.OBJ_FUNCTION_BLOCK, HIT_TYPE.HIT_NONE) as ObjBlock;
                }
                if (blockObj != null)
                {
                    blockObj.IsValidUsage = true;
                    // InvalidateVisual makes WPF redraw the body, so a change in validity shows
                    // immediately.
                    blockObj.InvalidateVisual();
                }
            }
            else
            {
                ObjBlock blockObj = blk.FindBlockPart(OBJECT_TYPE.OBJ_FB_BLOCK, HIT_TYPE.HIT_NONE) as ObjBlock;
                if (blockObj == null)
                {
                    blockObj = blk.FindBlockPart(OBJECT_TYPE.OBJ_FUNCTION_BLOCK, HIT_TYPE.HIT_NONE) as ObjBlock;
                }
                if (blockObj != null)
                {
                    blockObj.IsValidUsage = false;
                    blockObj.InvalidateVisual();
                }
            }
            fbInputs.Clear(); fbInputs = null;
            fbOutputs.Clear(); fbOutputs = null;

            return isFbExist;
        }
        /// <summary>
        /// Rebuilds an existing block in place from api. It keeps the block's instance name and,
        /// when allowed, its pin values, then replaces all parts with new ones. It then refreshes
        /// pin info according to the instruction kind and recalculates the network. blockID must
        /// identify a BlockCanvasData in this network, because the lookup result is used directly.
        /// </summary>
        public void UpdateBlock(long blockID, BlockInfo api, List<Variable> inputs = null, List<Variable> outputs = null, int instrs = (int)INSTRUCTION_TYPE.INSTR_FUNCTION, bool IsSetValue = true)
        {
            // 當更新block的instance name為UNKNOWN時，設定instType為INSTR_ERROR
            if (api.Name == GraphicProgCommon.UNKNOWN_STR)
            {
                // An UNKNOWN name forces INSTR_ERROR, whatever instrs the caller passed.
                instrs = (int)INSTRUCTION_TYPE.INSTR_ERROR;

            }

            BlockCanvasData blockbase = FindBlockByUUID(blockID) as BlockCanvasData;
            if (!IsSetValue)
            {
                // When the caller does not ask for values to be copied, they are still copied if
                // the old pin count equals the new inputs plus outputs. In that case inputs and
                // outputs must be non-null.
                IsSetValue = IsPinCountMatch(blockbase, inputs, outputs);
            }
            // Values are read from the old parts before those parts are cleared below; doing the
            // steps in the other order would lose them.
            SyncFBInstanceValues(blockbase, ref api, IsSetValue);
            blockbase.BlockParts.Clear();
            blockbase.ClearBlockUIObjs();
            // 分類Block函式類型
            List<ObjectBase> objBaseList = CreateBlockParts(blockbase.ID, api, (INSTRUCTION_TYPE)instrs);
            blockbase.BlockParts.AddRange(objBaseList);
            if (Utilities.OnIsTypeExisted(instrs, INSTRUCTION_TYPE.INSTR_FUNCTION_BLOCK) ||
                Utilities.OnIsTypeExisted(instrs, INSTRUCTION_TYPE.INSTR_FUNCTION))
            {
                // Function blocks and functions are resolved again against POU definitions, and
                // command blocks get their own refresh. Other kinds keep their parts exactly as
                // created, but the network is still recalculated below.
                UpdateFunctionBlocksInfo(blockbase);
            }
            else if (Utilities.OnIsTypeExisted(instrs, INSTRUCTION_TYPE.INSTR_COMMAND_BLOCK))
            {
                UpdateLogicCommandBlocksInfo(blockbase);
            }
            this.eventObject.OnCalculateNetworkBlocksCanvasDataHandler(ID, true);
        }
        /// <summary>
        /// Copies state from the old block into blockInfo before the block is rebuilt. A non-empty
        /// instance name replaces blockInfo.VarName. With IsSetValue, each new parameter takes the
        /// value of the old pin with the same GlobalId, otherwise the value of the old pin with the
        /// same name, otherwise the default in or out string.
        /// </summary>
        private void SyncFBInstanceValues(BlockCanvasData originaleBlock, ref BlockInfo blockInfo, bool IsSetValue = true)
        {
            string FBInstanceName = originaleBlock.FBInstanceName();
            if (FBInstanceName != string.Empty)
            {
                blockInfo.VarName = FBInstanceName;
            }
            if (IsSetValue)
            {
                // GlobalId matches take priority over name matches. Example: an old input IN1
                // holds X1 under a different GlobalId, so the new IN1 takes X1 by name, while a
                // newly added IN3 gets FB_DEFAULT_IN_STR.
                Dictionary<Guid, string> pinValues = originaleBlock.PinsValue();
                Dictionary<string, string> pinInputValues = new Dictionary<string, string>();
                originaleBlock.PinsNameInputValue(pinInputValues);
                Dictionary<string, string> pinOutputValues = new Dictionary<string, string>();
                originaleBlock.PinsNameOutputValue(pinOutputValues);
                int idx = 0;
                int udx = 0;
                foreach (BlockParameter param in blockInfo.InputVariableList)
                {
                    if (pinValues.ContainsKey(param.VarInst.GlobalId))
                    {
                        param.Value = pinValues[param.VarInst.GlobalId];
                    }
                    else if (pinInputValues.ContainsKey(param.Name))
                    {
                        param.Value = pinInputValues[param.Name];
                    }
                    else
                    {
                        param.Value = GraphicProgCommon.FB_DEFAULT_IN_STR;
                    }
                    idx++;
                }
                foreach (BlockParameter param in blockInfo.OutputVariableList)
                {
                    if (pinValues.ContainsKey(param.VarInst.GlobalId))
                    {
                        param.Value = pinValues[param.VarInst.GlobalId];
                    }
                    else if (pinOutputValues.ContainsKey(param.Name))
                    {
                        param.Value = pinOutputValues[param.Name];
                    }
                    else
                    {
                        param.Value = GraphicProgCommon.FB_DEFAULT_OUT_STR;
                    }
                    udx++;
                }
            }
        }
        /// <summary>
        /// Reports whether any function block or function in this network no longer matches its POU
        /// definition. Names of mismatching blocks are added to DirtyPouList, which may be null.
        /// </summary>
        public bool IsFunctionBlockDirty(List<string> DirtyPouList)
        {
            return SearchDirtyFunctionBlock(DirtyPouList);
        }

        /// <summary>
        /// Compares the old block's stored pin values with the new pin count. Example: an old block
        /// with three stored values matches two new inputs plus one output. Both lists must be
        /// non-null, because their Count is read directly.
        /// </summary>
        private bool IsPinCountMatch(BlockCanvasData originaleBlock, List<Variable> inputs = null, List<Variable> outputs = null)
        {
            bool retVal = false;
            if ((originaleBlock.PinsValue()).Count == inputs.Count + outputs.Count)
            {
                retVal = true;
            }
            return retVal;
        }
        /// <summary>
        /// Walks the top-level blocks, visiting only normal and branch blocks; branches are handled
        /// by the nested overload. A block is dirty when its number of input or output editors
        /// differs from the definition's pin count. A function block is also dirty when its first
        /// part is marked invalid. Each name is listed at most once, and the result is true if any
        /// block is dirty.
        /// </summary>
        private bool SearchDirtyFunctionBlock(List<string> DirtyPouList)
        {
            bool retValue = false;
            foreach (BlockBase block in Blocks)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        BlockCanvasData root = block as BlockCanvasData;
                        if (root.ObjectType == OBJECT_TYPE.OBJ_FB_BLOCK ||
                            root.ObjectType == OBJECT_TYPE.OBJ_FUNCTION_BLOCK)
                        {
                            List<BlockParameter> fbInputs = new List<BlockParameter>();
                            List<BlockParameter> fbOutputs = new List<BlockParameter>();
                            bool isHaveMethodOutput = false;
                            bool isFbExist;
                            bool isFunctionExist = false;
                            bool isFbMethodExist = false;
                            string name = root.BlockName();

                            string str;
                            eventObject.ProjectEventObject.IsLibraryItem(out str, false);
                            isFbExist = eventObject.OnTryGetFbPouParametersByNameHandler(name, ref fbInputs, ref fbOutputs, out isHaveMethodOutput, str);
                            if (!isFbExist)
                            {
                                isFunctionExist = eventObject.OnTryGetFunctionPouParametersByNameHandler(name, ref fbInputs, ref fbOutputs, out isHaveMethodOutput);
                                if (!isFunctionExist)
                                {
                                    // An unqualified method name is prefixed with its owner, as
                                    // UpdateFunctionBlocksInfo does.
                                    string fbMethodName = name.Contains(".") ? name : root.OwnerName() + "." + name;
                                    isFbMethodExist = eventObject.OnTryGetFbMethodParametersByNameHandler(fbMethodName, ref fbInputs, ref fbOutputs, out isHaveMethodOutput);
                                }
                            }
                            if (isFbExist || isFunctionExist || isFbMethodExist)
                            {
                                // Example: a block with two input editors checked against a
                                // definition that now has three inputs is reported as dirty.
                                List<ObjBlockInVarEditor> inputObjs = root.BlockParts.OfType<ObjBlockInVarEditor>().ToList();
                                List<ObjBlockOutVarEditor> outputObjs = root.BlockParts.OfType<ObjBlockOutVarEditor>().ToList();
                                if (inputObjs.Count != fbInputs.Count || outputObjs.Count != fbOutputs.Count)
                                {
                                    retValue = true;
                                    if (DirtyPouList != null && !DirtyPouList.Contains(name))
                                    {
                                        DirtyPouList.Add(name);
                                    }
                                }
                            }
                            if (isFbExist)
                            {
                                // This check runs whether or not the pin counts differed. On an
                                // empty part list, FirstOrDefault with ?. yields null, which is
                                // not equal to false, so an empty block is not flagged here.
                                if (block.BlockParts.FirstOrDefault()?.IsValidUsage == false)
                                {
                                    retValue = true;
                                    if (DirtyPouList != null && !DirtyPouList.Contains(name))
                                    {
                                        DirtyPouList.Add(name);
                                    }
                                }
                            }
                            fbInputs.Clear(); fbInputs = null;
                            fbOutputs.Clear(); fbOutputs = null;
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        // Using |= keeps a true result from earlier blocks while the scan
                        // continues, so every dirty name in the network is collected.
                        retValue |= SearchDirtyFunctionBlock(block, DirtyPouList);
                        break;
                }
            }
            return retValue;
        }
        /// <summary>
        /// Scans a branch's parts and recurses into both coil branches and branches. Nested blocks
        /// are checked with only the function-block and function lookups and the pin-count
        /// comparison.
        /// </summary>
        private bool SearchDirtyFunctionBlock(BlockBase block, List<string> DirtyPouList)
        {
            bool retValue = false;
            foreach (BlockBase blk in block.BlockParts)
            {
                switch (blk.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        BlockCanvasData root = blk as BlockCanvasData;
                        if (root.ObjectType == OBJECT_TYPE.OBJ_FB_BLOCK ||
                            root.ObjectType == OBJECT_TYPE.OBJ_FUNCTION_BLOCK)
                        {
                            List<BlockParameter> fbInputs = new List<BlockParameter>();
                            List<BlockParameter> fbOutputs = new List<BlockParameter>();
                            bool isHaveMethodOutput = false;
                            bool isFbExist;
                            bool isFunctionExist = false;
                            string str;
                            ProjectEventObject.IsLibraryItem(out str, false);
                            isFbExist = eventObject.OnTryGetFbPouParametersByNameHandler(root.BlockName(), ref fbInputs, ref fbOutputs, out isHaveMethodOutput, str);
                            if (!isFbExist)
                            {
                                isFunctionExist = eventObject.OnTryGetFunctionPouParametersByNameHandler(root.BlockName(), ref fbInputs, ref fbOutputs, out isHaveMethodOutput);
                            }
                            if (isFbExist || isFunctionExist)
                            {

                                List<ObjBlockInVarEditor> inputObjs = root.BlockParts.OfType<ObjBlockInVarEditor>().ToList();
                                List<ObjBlockOutVarEditor> outputObjs = root.BlockParts.OfType<ObjBlockOutVarEditor>().ToList();
                                if (inputObjs.Count != fbInputs.Count || outputObjs.Count != fbOutputs.Count)
                                {
                                    retValue = true;
                                    if (DirtyPouList != null && !DirtyPouList.Contains(root.BlockName()))
                                    {
                                        DirtyPouList.Add(root.BlockName());
                                    }
                                }
                            }
                            fbInputs.Clear(); fbInputs = null;
                            fbOutputs.Clear(); fbOutputs = null;
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_COIL_BRANCH:
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        // Recursion follows branches to any depth, and the results are combined
                        // with |= just as at the top level.
                        retValue |= SearchDirtyFunctionBlock(blk, DirtyPouList);
                        break;
                }
            }
            return retValue;
        }
    }
}
