/*
 * Builds the pieces of a ladder network (coils, jumps, triggers, function blocks, branches and
 * horizontal runs) and splices them into the network's block tree. It also recolours single
 * objects for selection, disabled and monitor display. Each Create factory derives one long id,
 * either fresh or converted from a given Guid. It gives that id to the drawn object and to all of
 * its hit rectangles, hit directions, editors and address or comment parts, then wraps the list in
 * a BlockCanvasData. InsertBlock places a block left, right, above or below an existing one,
 * either in the top-level Blocks list or inside a parent branch or continuous block, and resets
 * Parent links after every move. A branch's parts are rows and a continuous block's parts run left
 * to right, so a horizontal insert into a branch goes through CreateContinuousBlock and a vertical
 * insert into a continuous block or the top level goes through CreateBranchBlock.
 */
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Model
{
    public partial class NetworkCanvasData
    {

        /// <summary>
        /// 建立 線圈區塊
        /// </summary>
        /// <param name="coilType"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public BlockBase CreateCoil(COIL_TYPE coilType, string value, bool isReadOnly = false, Guid blockID = default)
        {
            // A null or empty value becomes the unknown placeholder, so the address info and the
            // editor built below always get a text to show.
            value = (value == string.Empty || value == null) ? GraphicProgCommon.UNKNOWN_STR : value;
            // With no Guid given, a fresh id comes from GetUUID. Otherwise the id is converted
            // from the Guid, so a block rebuilt from a stored Guid gets the id derived from it.
            // Every part created below shares this one id.
            long id = blockID == Guid.Empty ? Utilities.GetUUID() : Utilities.GuidToLong(blockID);
            ///////////////////////////////////////////////////////////////////
            // 建立方塊的所有組成零件
            ObjCoil coil = new ObjCoil(id, coilType, bEnabled, isReadOnly)
            {
                ParentNetwork = this,
                EventObject = this
            };
            // The two comment objects differ only in their last flag: false for the one named V
            // and true for the one named H.
            ObjSymbolAddressComment symbolComentV = new ObjSymbolAddressComment(id, GraphicProgCommon.COMMENT_DEFAULT_STR, false);
            ObjSymbolAddressComment symbolComentH = new ObjSymbolAddressComment(id, GraphicProgCommon.COMMENT_DEFAULT_STR, true);
            // The transition flag is read from eventObject once, at creation time, and handed to
            // both the address info and the editor.
            ObjAddressInfo addrInfo = new ObjAddressInfo(id, value, eventObject.OnIsTransitionHandler());
            // Marks the address info as belonging to a coil block rather than to a trigger or
            // another block type.
            addrInfo.ParentObjType = OBJECT_TYPE.OBJ_COIL;
            ObjCoilEditor editor = new ObjCoilEditor(id, value, bEnabled, eventObject.OnIsTransitionHandler());
            // The hit rectangle covers the coil body. It gets the coil's object type so a hit on
            // it can be traced back to its owner.
            ObjHitRect hitRectCoil = new ObjHitRect(id, HIT_TYPE.HIT_COIL)
            {
                ParentNetwork = this
            };
            hitRectCoil.ParentObjectType = coil.ObjectType;
            // Three hit directions sit around the coil. Only the left one reuses the plain
            // HIT_COIL type; bottom and right have their own types.
            ObjHitDirection left = new ObjHitDirection(id, HIT_TYPE.HIT_COIL);
            ObjHitDirection bottom = new ObjHitDirection(id, HIT_TYPE.HIT_COIL_BOTTOM);
            ObjHitDirection right = new ObjHitDirection(id, HIT_TYPE.HIT_COIL_RIGHT);
            // The drawn coil comes first in the part list. GetBlockObjectType reports a normal
            // block's type from its first part.
            List<ObjectBase> objs = new List<ObjectBase>() { coil, hitRectCoil, left, bottom, right, editor, addrInfo,
                                                         symbolComentV,symbolComentH
            };
            // The block's type is OBJ_COIL regardless of which coilType was passed; coilType only
            // reaches the ObjCoil itself.
            BlockCanvasData blockData = new BlockCanvasData(id, objs, OBJECT_TYPE.OBJ_COIL);
            // blockID is overwritten with the built block's own Guid. CompilerRefGuid therefore
            // holds that Guid, whereas the other factories store the blockID argument as passed.
            blockID = blockData.Guid();
            blockData.CompilerRefGuid = blockID;
            return blockData;
        }

        /// <summary>
        /// 建立 跳躍區塊
        /// </summary>
        /// <param name="value"></param>
        /// <param name="blockID"></param>
        /// <returns></returns>
        public BlockBase CreateJump(string value, Guid blockID = default)
        {
            // Same empty-value rule as for coils: null or empty becomes the unknown placeholder.
            value = (value == string.Empty || value == null) ? GraphicProgCommon.UNKNOWN_STR : value;
            // Same id rule as for coils: a fresh id, or one converted from the given Guid.
            long id = blockID == Guid.Empty ? Utilities.GetUUID() : Utilities.GuidToLong(blockID);
            ///////////////////////////////////////////////////////////////////
            // 建立方塊的所有組成零件
            ObjJump jump = new ObjJump(id, bEnabled)
            {
                ParentNetwork = this,
            };
            // The jump editor gets the user value together with the FC default string.
            ObjJumpEditor editor = new ObjJumpEditor(id, value, GraphicProgCommon.FC_DEFAULT_STR, bEnabled);
            ObjHitRect hitRect = new ObjHitRect(id, HIT_TYPE.HIT_JUMP)
            {
                ParentNetwork = this
            };
            // The hit rectangle takes the jump's object type, so a hit on it resolves to the jump
            // block.
            hitRect.ParentObjectType = jump.ObjectType;
            // As with coils, only the left direction reuses the plain HIT_JUMP type.
            ObjHitDirection left = new ObjHitDirection(id, HIT_TYPE.HIT_JUMP);
            ObjHitDirection bottom = new ObjHitDirection(id, HIT_TYPE.HIT_JUMP_BOTTOM);
            ObjHitDirection right = new ObjHitDirection(id, HIT_TYPE.HIT_JUMP_RIGHT);
            // A jump block has no address info or symbol comments, only the drawn jump, its hit
            // areas and its editor.
            List<ObjectBase> objs = new List<ObjectBase>() { jump, hitRect, left, bottom, right, editor };
            BlockCanvasData blockData = new BlockCanvasData(id, objs, OBJECT_TYPE.OBJ_JUMP);
            // CompilerRefGuid keeps the blockID argument as passed, so it is Guid.Empty when the
            // caller omitted it.
            blockData.CompilerRefGuid = blockID;
            return blockData;
        }

        /// <summary>
        /// 取得分支立線後面的所有方塊
        /// </summary>
        /// <param name="startBlockIdx"></param>
        /// <returns></returns>
        private List<ObjectBase> TakeLeftSideBlocks(int startBlockIdx)
        {
            // Moves the tail of the top-level Blocks list, from startBlockIdx to the end, into a
            // new list in its original order. For example, with five blocks and a start of 2,
            // blocks 2, 3 and 4 are returned and Blocks keeps 0 and 1. A start equal to
            // Blocks.Count returns an empty list and removes nothing.
            List<ObjectBase> blocks = new List<ObjectBase>();
            // 由下往上把 array 裡剩餘的加入到分支中
            for (int i = startBlockIdx; i < Blocks.Count; i++)
            {
                blocks.Add(Blocks[i]);
            }
            // 把 arry 裡剩餘的刪除掉
            Blocks.RemoveRange(startBlockIdx, Blocks.Count - startBlockIdx);

            // The returned blocks no longer appear in Blocks. Their Parent values are left
            // unchanged here.
            return blocks;
        }

        /// <summary>
        /// 建立 開始立線區塊
        /// </summary>
        /// <param name="branchType"></param>
        /// <returns></returns>
        private BlockBase CreateOpenBranch(VERTICAL_LINE_TYPE branchType)
        {
            // An open-branch block always gets a fresh id, has no hit areas, and consists of a
            // single part.
            long id = Utilities.GetUUID();
            ///////////////////////////////////////////////////////////////////
            // 建立方塊的所有組成零件
            ObjOpenBranch openBranch = new ObjOpenBranch(id, branchType, bEnabled);
            List<ObjectBase> objs = new List<ObjectBase>() { openBranch };
            BlockCanvasData blockData = new BlockCanvasData(id, objs, OBJECT_TYPE.OBJ_OPEN_BRANCH);
            return blockData;
        }

        /// <summary>
        /// 建立 連接功能方塊
        /// </summary>
        /// <param name="triggerType"></param>
        /// <param name="blockID"></param>
        /// <returns></returns>
        public BlockBase CreateTrigger(TRIGGER_TYPE triggerType, Guid blockID = default)
        {
            // Same id rule as the other factories: a fresh id, or one converted from the given
            // Guid.
            long id = blockID == Guid.Empty ? Utilities.GetUUID() : Utilities.GuidToLong(blockID);
            // 建立方塊的所有組成零件
            ObjTrigger trigger = new ObjTrigger(id, triggerType, bEnabled)
            {
                ParentNetwork = this, 
            };
            // A trigger has separate left and right hit rectangles, both carrying the trigger's
            // object type.
            ObjHitRect hitLeftRect = new ObjHitRect(id, HIT_TYPE.HIT_TRIGGER_LEFT)
            {
                ParentNetwork = this
            };
            hitLeftRect.ParentObjectType = trigger.ObjectType;
            ObjHitRect hitRightRect = new ObjHitRect(id, HIT_TYPE.HIT_TRIGGER_RIGHT)
            {
                ParentNetwork = this
            };
            hitRightRect.ParentObjectType = trigger.ObjectType;
            // Four hit directions (left, right, bottom-left, bottom-right) match the two hit
            // rectangles.
            ObjHitDirection left = new ObjHitDirection(id, HIT_TYPE.HIT_TRIGGER_LEFT);
            ObjHitDirection right = new ObjHitDirection(id, HIT_TYPE.HIT_TRIGGER_RIGHT);
            ObjHitDirection bottomLeft = new ObjHitDirection(id, HIT_TYPE.HIT_TRIGGER_BOTTOM_LEFT);
            ObjHitDirection bottomRight = new ObjHitDirection(id, HIT_TYPE.HIT_TRIGGER_BOTTOM_RIGHT);
            // The trigger comes first in the part list, followed by its hit rectangles and then
            // its directions.
            List<ObjectBase> objs = new List<ObjectBase>() { trigger, hitLeftRect, hitRightRect, left, right, bottomLeft, bottomRight };
            BlockCanvasData blockData = new BlockCanvasData(id, objs, OBJECT_TYPE.OBJ_TRIGGER);
            // CompilerRefGuid keeps the blockID argument, which is Guid.Empty when it was omitted.
            blockData.CompilerRefGuid = blockID;
            return blockData;
        }

        /// <summary>
        /// 創 連接功能方塊 FBD
        /// </summary>
        /// <param name="triggerType"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public BlockBase CreateTriggerFb(TRIGGER_TYPE triggerType, string value = "???", Guid blockID = default)
        {
            // Even an explicit empty or null value falls back to the unknown placeholder, just as
            // in CreateCoil.
            value = (value == string.Empty || value == null) ? GraphicProgCommon.UNKNOWN_STR : value;
            long id = blockID == Guid.Empty ? Utilities.GetUUID() : Utilities.GuidToLong(blockID);
            ///////////////////////////////////////////////////////////////////
            // 建立方塊的所有組成零件
            ObjFbTrigger trigger = new ObjFbTrigger(id, triggerType, bEnabled)
            {
                ParentNetwork = this,
            };
            // The online state colour is switched off when CheckIsInFBDefinition returns true.
            trigger.CanShowOnlineStateColor = !CheckIsInFBDefinition();
            ObjSymbolAddressComment symbolComentV = new ObjSymbolAddressComment(id, GraphicProgCommon.COMMENT_DEFAULT_STR, false);
            ObjSymbolAddressComment symbolComentH = new ObjSymbolAddressComment(id, GraphicProgCommon.COMMENT_DEFAULT_STR, true);
            // Unlike the coil, the address info's transition flag is fixed to false instead of
            // being read from eventObject.
            ObjAddressInfo addrInfo = new ObjAddressInfo(id, value, false);
            // Tags the address info as belonging to an FB trigger block.
            addrInfo.ParentObjType = OBJECT_TYPE.OBJ_TRI_FB;
            ObjFbTriggerEditor editor = new ObjFbTriggerEditor(id, value, bEnabled);
            ObjHitRect hitLeftRect = new ObjHitRect(id, HIT_TYPE.HIT_TRIGGER_LEFT)
            {
                ParentNetwork = this
            };
            hitLeftRect.ParentObjectType = trigger.ObjectType;
            ObjHitRect hitRightRect = new ObjHitRect(id, HIT_TYPE.HIT_TRIGGER_RIGHT)
            {
                ParentNetwork = this
            };
            hitRightRect.ParentObjectType = trigger.ObjectType;
            ObjHitDirection left = new ObjHitDirection(id, HIT_TYPE.HIT_TRIGGER_LEFT);
            ObjHitDirection right = new ObjHitDirection(id, HIT_TYPE.HIT_TRIGGER_RIGHT);
            ObjHitDirection bottomLeft = new ObjHitDirection(id, HIT_TYPE.HIT_TRIGGER_BOTTOM_LEFT);
            ObjHitDirection bottomRight = new ObjHitDirection(id, HIT_TYPE.HIT_TRIGGER_BOTTOM_RIGHT);
            // Besides the four trigger directions, an FB trigger adds two more, typed
            // BOTTOM_LEFT_TOP and BOTTOM_LEFT_RIGHT, for nine hit parts in all.
            ObjHitDirection top = new ObjHitDirection(id, HIT_TYPE.HIT_TRIGGER_BOTTOM_LEFT_TOP);
            ObjHitDirection bottom = new ObjHitDirection(id, HIT_TYPE.HIT_TRIGGER_BOTTOM_LEFT_RIGHT);
            // The part order is: trigger, hit rectangles, six directions, editor, address info,
            // then the two comments.
            List<ObjectBase> objs = new List<ObjectBase>() { trigger, hitLeftRect, hitRightRect, left, right, bottomLeft, bottomRight, top, bottom,
                                                         editor, addrInfo,
                                                         symbolComentV,symbolComentH};
            BlockCanvasData blockData = new BlockCanvasData(id, objs, OBJECT_TYPE.OBJ_TRI_FB);
            blockData.CompilerRefGuid = blockID;
            return blockData;
        }

        /// <summary>
        /// 建立 功能方塊
        /// </summary>
        /// <param name="api"></param>
        /// <returns></returns>
        public BlockBase CreateBlock(BlockInfo api, INSTRUCTION_TYPE instr = INSTRUCTION_TYPE.INSTR_API_BLOCK, Guid blockID = default)
        {
            // A BlockInfo whose Name is the unknown placeholder is always built as a command
            // block, whatever instr was passed.
            if (api.Name == GraphicProgCommon.UNKNOWN_STR)
            {
                instr = INSTRUCTION_TYPE.INSTR_COMMAND_BLOCK; // 指令方塊
            }
            // Same id rule as the other factories: a fresh id, or one converted from the given
            // Guid.
            long id = blockID == Guid.Empty ? Utilities.GetUUID() : Utilities.GuidToLong(blockID);
            // 建立方塊的所有組成零件
            List<ObjectBase> objs = CreateBlockParts(id, api, instr);
            // The block's object type is mapped from instr after the override, so an unknown-named
            // API block becomes a command-block object.
            OBJECT_TYPE blockType = Utilities.GetObjectType(instr);
            BlockCanvasData blockData = new BlockCanvasData(id, objs, blockType);
            // CompilerRefGuid keeps the blockID argument, which is Guid.Empty when it was omitted.
            blockData.CompilerRefGuid = blockID;

            // The port order is refreshed only after the block exists: function blocks and
            // functions through one routine, command blocks through another, and plain API blocks
            // through neither.
            if (instr == INSTRUCTION_TYPE.INSTR_FUNCTION_BLOCK || instr == INSTRUCTION_TYPE.INSTR_FUNCTION)
            {
                //=========================================
                // 重新更新 編輯器的也所有輸出入端點順序
                //----------------------------------------
                UpdateFunctionBlocksInfo(blockData);
            }
            else if (instr == INSTRUCTION_TYPE.INSTR_COMMAND_BLOCK)
            {
                //=========================================
                // 重新更新 編輯器的也所有輸出入端點順序
                //----------------------------------------
                UpdateLogicCommandBlocksInfo(blockData);
            }
            return blockData;
        }


        /// <summary>
        /// 建立 連續區塊
        /// 將多個區塊透過水平組合成 連續區塊
        /// </summary>
        /// <param name="blocks"></param>
        /// <returns></returns>
        private BlockBase CreateContinuousBlock(List<ObjectBase> blocks)
        {
            // The given blocks are wrapped, in list order, into a new continuous block with a
            // fresh id. Every item must be a BlockBase, because the loop casts each one to set its
            // Parent.
            BlockContinuousData newCBlock = new BlockContinuousData(Utilities.GetUUID(), blocks, OBJECT_TYPE.OBJ_CBLOCK);
            // 設定水平區塊組成零件的 parent
            foreach (ObjectBase obj in blocks)
            {
                BlockBase block = (BlockBase)obj;
                block.Parent = newCBlock;
            }
            return newCBlock;
        }

        /// <summary>
        /// 建立 連續區塊
        /// 將插入的區塊透過水平組合成 連續區塊
        /// </summary>
        /// <param name="currBlock"></param>
        /// <param name="insertBlocks"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        private BlockBase CreateContinuousBlock(BlockBase currBlock, List<ObjectBase> insertBlocks, INSERT_DIRECTION direction = INSERT_DIRECTION.INSERT_RIGHT)
        {
            // currBlock starts the row. For example, with current block C and inserts [A, B], LEFT
            // gives [A, B, C] and any other direction gives [C, A, B].
            List<ObjectBase> blocks = new List<ObjectBase>() { currBlock };
            // 如果是往左插入的話,需要將 insertBlocks 插入 到 currBlock 前面
            // 如果是往右插入的話,需要將 insertBlocks 插入 到 currBlock 後面
            if (direction == INSERT_DIRECTION.INSERT_LEFT) blocks.InsertRange(0, insertBlocks);
            else blocks.AddRange(insertBlocks);
            // The new continuous block gets a fresh id, and both currBlock and every inserted
            // block point to it as their Parent.
            BlockContinuousData newCBlock = new BlockContinuousData(Utilities.GetUUID(), blocks, OBJECT_TYPE.OBJ_CBLOCK);
            currBlock.Parent = newCBlock;
            foreach (ObjectBase obj in insertBlocks)
            {
                BlockBase block = (BlockBase)obj;
                block.Parent = newCBlock;
            }
            return newCBlock;
        }

        /// <summary>
        /// 建立 連續區塊
        /// 將插入的區塊透過水平組合成 連續區塊
        /// </summary>
        /// <param name="currBlock"></param>
        /// <param name="direction"></param>
        /// <param name="insertBlock"></param>
        /// <returns></returns>
        private BlockBase CreateContinuousBlock(BlockBase currBlock, BlockBase insertBlock, INSERT_DIRECTION direction)
        {
            // LEFT gives [insert, current] and RIGHT gives [current, insert]. For TOP or BOTTOM
            // neither branch runs, so the list holds only currBlock.
            List<ObjectBase> blocks = new List<ObjectBase>() { currBlock };
            // 如果是往左插入的話,需要將 insertBlocks 插入 到 currBlock 前面
            // 如果是往右插入的話,需要將 insertBlocks 插入 到 currBlock 後面
            if (direction == INSERT_DIRECTION.INSERT_LEFT)
            {
                blocks.Insert(0, insertBlock);
            }
            else if (direction == INSERT_DIRECTION.INSERT_RIGHT)
            {
                blocks.Insert(1, insertBlock);
            }
            // The wrapper gets a fresh id, and both blocks have their Parent set to it whichever
            // direction was passed.
            BlockContinuousData newCBlock = new BlockContinuousData(Utilities.GetUUID(), blocks, OBJECT_TYPE.OBJ_CBLOCK);
            currBlock.Parent = newCBlock;
            insertBlock.Parent = newCBlock;
            return newCBlock;
        }

        /// <summary>
        /// 插入區塊 currBlock 可能是分支方塊,也可能是水平連接方塊
        /// </summary>
        /// <param name="parentBlock"></param>
        /// <param name="currBlock"></param>
        /// <param name="direction"></param>
        /// <param name="insertBlock"></param>
        /// <returns></returns>
        private BlockBase InsertBlock(BlockBase parentBlock, BlockBase currBlock, INSERT_DIRECTION direction, BlockBase insertBlock)
        {
            // Holds the container that now holds insertBlock. It stays null for a horizontal
            // insert at the top level, because there the block goes straight into Blocks.
            BlockBase pBlockData = null;
            try
            {
                // Horizontal insert: the block joins currBlock's row.
                if (direction == INSERT_DIRECTION.INSERT_LEFT || direction == INSERT_DIRECTION.INSERT_RIGHT)
                {
                    // At the top level the block is inserted beside currBlock in Blocks. For
                    // example, with currBlock at index 3, RIGHT inserts at 4, while LEFT inserts
                    // at 3 and pushes currBlock to 4.
                    if (parentBlock == null)
                    {
                        // 找方塊在 arry 中的索引
                        int index = FindBlockIndex(currBlock.ID);
                        // currBlock 要插入到右邊
                        if (direction == INSERT_DIRECTION.INSERT_RIGHT)
                        {
                            index++;
                        }
                        // 插入方塊
                        Blocks.Insert(index, insertBlock);
                        // 設定 插入方塊的 父方塊 
                        insertBlock.Parent = null;
                    }
                    // 有父方塊
                    else
                    {
                        // 分支方塊
                        if (parentBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                        {
                            // object object branch
                            //     └ object
                            // 找方塊在 parentBlock 中的索引
                            int index = parentBlock.FindBlockPartIndex(currBlock.ID);
                            // A branch's parts are rows, so a side-by-side insert cannot go into
                            // the branch directly. currBlock and insertBlock are wrapped into a
                            // new continuous block, which then replaces currBlock at the index
                            // found before the wrap.
                            BlockBase bData = CreateContinuousBlock(currBlock, insertBlock, direction);
                            pBlockData = bData;
                            insertBlock.Parent = pBlockData; 
                            // 將原本在 index 位置的方塊刪除
                            parentBlock.BlockParts.RemoveAt(index);
                            // 將連續方塊插入到 parentBlock
                            parentBlock.BlockParts.Insert(index, bData);
                            // The wrapper hangs under the branch. The check that follows casts
                            // insertBlock to BlockCanvasData, so here insertBlock must be one.
                            bData.Parent = parentBlock;

                            //============================================
                            // 當連續方塊內有遇到短路方塊時,需要將父方塊 關閉 立線結束
                            if (eventObject.IsOutLinkBlockHandler(((BlockCanvasData)insertBlock).ObjectType))
                            {
                                ((BlockBranchData)parentBlock).IsExistCloseBranch = false;
                            }

                        }
                        else if (parentBlock.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS) // 連續方塊
                        {
                            // 找方塊在 parentBlock 中的索引
                            int index = parentBlock.FindBlockPartIndex(currBlock.ID);
                            // currBlock 要插入到右邊
                            if (direction == INSERT_DIRECTION.INSERT_RIGHT)
                            {
                                // A continuous block already runs left to right, so the new block
                                // is inserted straight into its parts, after currBlock for RIGHT
                                // and before it for LEFT.
                                index++;
                            }
                            // 插入方塊
                            parentBlock.BlockParts.Insert(index, insertBlock);
                            // The continuous parent itself is returned as the container.
                            pBlockData = parentBlock;
                            insertBlock.Parent = parentBlock;

                        }
                    }
                }
                else if (direction == INSERT_DIRECTION.INSERT_TOP || direction == INSERT_DIRECTION.INSERT_BOTTOM)
                {

                    // Vertical insert at the top level: currBlock's slot in Blocks is taken by a
                    // new branch holding currBlock and insertBlock as rows. The index is read
                    // before the branch is built.
                    if (parentBlock == null)
                    {
                        int index = FindBlockIndex(currBlock.ID);
                        pBlockData = CreateBranchBlock(currBlock, insertBlock, direction);
                        Blocks.RemoveAt(index);
                        // 插入 index 位置
                        Blocks.Insert(index, pBlockData);
                        // The new branch sits at the top level, so it has no parent.
                        pBlockData.Parent = null;
                    }
                    else
                    {
                        // 分支方塊
                        if (parentBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                        {
                            // 找方塊在 parentBlock 中的索引
                            int index = parentBlock.FindBlockPartIndex(currBlock.ID);
                            // 從 currBlock 的下方新增一行插入方塊
                            if (direction == INSERT_DIRECTION.INSERT_BOTTOM)
                            {
                                // Inside a branch, a vertical insert just adds a row: at
                                // currBlock's index for TOP, or one past it for BOTTOM.
                                index++;
                            }
                            // 插入方塊
                            parentBlock.BlockParts.Insert(index, insertBlock);
                            // The existing branch is returned as the container.
                            pBlockData = parentBlock;
                            insertBlock.Parent = parentBlock;

                        }
                        // 連續方塊
                        else if (parentBlock.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                        {
                            // 找方塊在 parentBlock 中的索引
                            int index = parentBlock.FindBlockPartIndex(currBlock.ID);
                            // object
                            // object -> object branch
                            //           └object
                            // object
                            // 前面新插入一行
                            pBlockData = CreateBranchBlock(currBlock, insertBlock, direction);
                            // 將原本的從parentBlock中刪除
                            parentBlock.BlockParts.RemoveAt(index);
                            // 插入 index 位置
                            parentBlock.BlockParts.Insert(index, pBlockData);
                            // Inside a continuous block, a vertical insert replaces currBlock with
                            // a new branch holding both blocks, at the same place in the row.
                            pBlockData.Parent = parentBlock;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // Any exception thrown above is caught and discarded, so the caller gets pBlockData as
            // it stood at that point, which may be null.
            return pBlockData;
        }

        /// <summary>
        /// 取得方塊物件類型
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        private OBJECT_TYPE GetBlockObjectType(BlockBase block)
        {
            // Only a normal block reports a type, taken from its first part. Branch and continuous
            // blocks, and a normal block with no parts, give OBJ_UNKNOWN.
            OBJECT_TYPE retObjType = OBJECT_TYPE.OBJ_UNKNOWN;
            if (block.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
            {
                if (block.BlockParts.Count > 0)
                {
                    retObjType = block.BlockParts[0].ObjectType;
                }
            }
            return retObjType;
        }

        //=====================================================================
        /// <summary>
        /// 綁定  感應區塊 滑鼠事件處理器
        /// </summary>
        /// <param name="hitRect"></param>
        /// <param name="obj"></param>
        private void BindingEventHandler(ObjHitRect hitRect, IObject obj)
        {
            // 滑鼠移下事件
            hitRect.PreviewMouseDown += new MouseButtonEventHandler((s, e) =>
            {
                // On a preview mouse-down over the hit rectangle, the network is selected first if
                // it isn't already. The hit list is then reset so it holds only this rectangle's
                // id, and its hit type is recorded.
                if (!IsSelected)
                {
                    eventObject.OnSelectNetworkHandler(obj, true, false);
                }
                ClearHitObjects();
                HitObjsID.Add(hitRect.ID);
                HitObjType = hitRect.HitType;
            });
        }

        /// <summary>
        /// 建立 分支方塊
        /// </summary>
        /// <param name="currBlock"></param>
        /// <param name="insertBlock"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        private BlockBase CreateBranchBlock(BlockBase currBlock, BlockBase insertBlock, INSERT_DIRECTION direction)
        {
            // currBlock starts as the only row. TOP gives [insert, current] and BOTTOM gives
            // [current, insert].
            List<ObjectBase> blocks = new List<ObjectBase>() { currBlock };
            // 當插入方塊是在 currBlock 的上方時,將 insertBlock 插入到 currBlock 上方
            if (direction == INSERT_DIRECTION.INSERT_TOP) blocks.Insert(0, insertBlock);
            // 當插入方塊是在 currBlock 的下方時,將 insertBlock 插入到 currBlock 下方
            else if (direction == INSERT_DIRECTION.INSERT_BOTTOM) blocks.Insert(1, insertBlock);

            // 強制引線
            long id = Utilities.GetUUID();
            // The left branch line and its hit rectangle are created hidden. All line parts share
            // one fresh id, which also becomes the branch's id.
            ObjBranchLine branchLineLeft = new ObjBranchLine(id, HIT_TYPE.HIT_BRANCH, bEnabled) { ParentNetwork = this };
            branchLineLeft.Visibility = Visibility.Hidden;
            ObjHitRect hitBranchLineLeft = new ObjHitRect(id, HIT_TYPE.HIT_BRANCH) { ParentNetwork = this };
            hitBranchLineLeft.ParentObjectType = branchLineLeft.ObjectType;
            hitBranchLineLeft.Visibility = Visibility.Hidden;
            // The opening vertical line shows its folding-out part, and its hit rectangle carries
            // the line's object type.
            ObjBranchLine openBranchVerticalLine = new ObjBranchLine(id, HIT_TYPE.HIT_BRANCH_VL, bEnabled) { ParentNetwork = this };
            openBranchVerticalLine.FoldingOutVisibility = Visibility.Visible;
            ObjHitRect hitOpenBranchVerticalLine = new ObjHitRect(id, HIT_TYPE.HIT_BRANCH_VL) { ParentNetwork = this };
            hitOpenBranchVerticalLine.ParentObjectType = openBranchVerticalLine.ObjectType;
            // These four line parts are in every branch; the closing parts below are added only
            // when the check allows them.
            List<ObjectBase> objs = new List<ObjectBase>() { branchLineLeft, hitBranchLineLeft, openBranchVerticalLine, hitOpenBranchVerticalLine };
            // 有關閉線
            bool isExistClosedLine = false;
            // 只有 branch 或 短路線 才有關閉線
            if (LDSyntaxChecker.IsValidCloseBranch(BLOCK_TYPE.BLOCK_BRANCH, GetBlockObjectType(currBlock), GetBlockObjectType(insertBlock)))
            {
                // The close line, its hit rectangle, the right branch line and the right hit
                // rectangle are added only when LDSyntaxChecker.IsValidCloseBranch accepts the two
                // rows' types. A row that isn't a normal block is passed in as OBJ_UNKNOWN. The
                // right hit rectangle is created hidden.
                ObjBranchLine closeBranchVerticalLine = new ObjBranchLine(id, HIT_TYPE.HIT_BRANCH_LINE_CLOSE, bEnabled) { ParentNetwork = this };
                objs.Add(closeBranchVerticalLine);
                ObjHitRect hitCloseBranchVerticalLine = new ObjHitRect(id, HIT_TYPE.HIT_BRANCH_LINE_CLOSE) { ParentNetwork = this };
                hitCloseBranchVerticalLine.ParentObjectType = closeBranchVerticalLine.ObjectType;
                objs.Add(hitCloseBranchVerticalLine);
                ObjBranchLine branchLineRight = new ObjBranchLine(id, HIT_TYPE.HIT_BRANCH_RIGHT, bEnabled) { ParentNetwork = this };
                objs.Add(branchLineRight);
                ObjHitRect hitBranchLineRight = new ObjHitRect(id, HIT_TYPE.HIT_BRANCH_RIGHT) { ParentNetwork = this };
                hitBranchLineRight.ParentObjectType = branchLineRight.ObjectType;
                hitBranchLineRight.Visibility = Visibility.Hidden;
                objs.Add(hitBranchLineRight);
                isExistClosedLine = true;
            }
            // The rows and the line parts are kept apart: the rows are the block's parts, and the
            // lines are passed separately.
            BlockBranchData bData = new BlockBranchData(id, blocks, OBJECT_TYPE.OBJ_BRANCH_BLOCK, objs);
            // 綁定 分支區塊事件處理函式
            BindingBranchBlockHandler(bData);
            // Both rows point to the new branch, which has its handlers bound just before this.
            currBlock.Parent = bData;
            insertBlock.Parent = bData;
            // 設定是否有關閉線
            if (isExistClosedLine)
            {
                // IsExistCloseBranch is set only when the closing parts were added; otherwise it
                // keeps whatever value the constructor gave it.
                bData.IsExistCloseBranch = true;
            }
            return bData;
        }

        /// <summary>
        /// Restores the normal, unselected look. Contacts, commands and branch blocks get the
        /// enabled stroke and the inactive fill. Coil, jump, open-branch, address and symbol
        /// objects get the enabled brush as foreground, and coil, address and symbol objects also
        /// as stroke. Any other type is left unchanged.
        /// </summary>
        private void UnSelectObj(IObject obj)
        {
            OBJECT_TYPE ObjType = obj.ObjectType;
            switch (ObjType)
            {
                case OBJECT_TYPE.OBJ_NC_CONTACT:
                case OBJECT_TYPE.OBJ_NO_CONTACT:
                case OBJECT_TYPE.OBJ_COMMAND:
                case OBJECT_TYPE.OBJ_BRANCH_BLOCK:
                    IColorProperty clrProperty = obj as IColorProperty;
                    ObjectBase objBase = obj as ObjectBase;
                    if (objBase != null)
                    {
                        // When the object doesn't implement IColorProperty, both brushes become
                        // null.
                        objBase.Stroke = clrProperty != null ? clrProperty.EnableStrokeBrush() : null;
                        objBase.Fill = clrProperty != null ? clrProperty.InactiveFillBrush() : null;
                        objBase.InvalidateVisual();
                    }
                    // The rendering shape is redrawn as well when it is a ShapeBase; otherwise the
                    // method ends after repainting the object itself.
                    ShapeBase shape = (objBase.RenderingShape == null) ? null : (objBase.RenderingShape as ShapeBase);
                    if (shape == null)
                    {
                        return;
                    }
                    shape.InvalidateVisual();
                    return;
                case OBJECT_TYPE.OBJ_COIL:
                case OBJECT_TYPE.OBJ_JUMP:
                case OBJECT_TYPE.OBJ_OPEN_BRANCH:
                case OBJECT_TYPE.OBJ_CBLOCK_ADDRESS:
                case OBJECT_TYPE.OBJ_CBLOCK_SYMBOL:
                    ObjectTextBase objTextBase = obj as ObjectTextBase;
                    // Text objects look the same in the selected and unselected states, because
                    // both methods use the enabled stroke brush here.
                    objTextBase.Foreground = objTextBase != null ? objTextBase.EnableStrokeBrush() : null;

                    if (obj.ObjectType == OBJECT_TYPE.OBJ_CBLOCK_ADDRESS || obj.ObjectType == OBJECT_TYPE.OBJ_CBLOCK_SYMBOL || obj.ObjectType == OBJECT_TYPE.OBJ_COIL)
                        objTextBase.Stroke = objTextBase != null ? objTextBase.EnableStrokeBrush() : null;

                    // The text shape is redrawn only when it is a ShapeTextBase.
                    ShapeTextBase shapeText = (objTextBase.RenderingShape == null) ? null : (objTextBase.RenderingShape as ShapeTextBase);
                    if (shapeText == null)
                    {
                        return;
                    }
                    shapeText.InvalidateVisual();
                    return;
            }
        }

        /// <summary>
        /// Same as UnSelectObj except that contacts, commands and branch blocks get the active fill
        /// brush instead of the inactive one.
        /// </summary>
        private void SelectObj(IObject obj)
        {
            OBJECT_TYPE ObjType = obj.ObjectType;
            switch (ObjType)
            {
                case OBJECT_TYPE.OBJ_NC_CONTACT:
                case OBJECT_TYPE.OBJ_NO_CONTACT:
                case OBJECT_TYPE.OBJ_COMMAND:
                case OBJECT_TYPE.OBJ_BRANCH_BLOCK:
                    IColorProperty clrProperty = obj as IColorProperty;
                    ObjectBase objBase = obj as ObjectBase;
                    if (objBase != null)
                    {
                        objBase.Stroke = clrProperty != null ? clrProperty.EnableStrokeBrush() : null;
                        // Only this fill differs from the unselected look; the stroke stays the
                        // enabled brush.
                        objBase.Fill = clrProperty != null ? clrProperty.ActiveFillBrush() : null;
                        objBase.InvalidateVisual();
                    }
                    ShapeBase shape = (objBase.RenderingShape == null) ? null : (objBase.RenderingShape as ShapeBase);
                    if (shape == null)
                    {
                        return;
                    }
                    shape.InvalidateVisual();
                    return;
                case OBJECT_TYPE.OBJ_COIL:
                case OBJECT_TYPE.OBJ_JUMP:
                case OBJECT_TYPE.OBJ_OPEN_BRANCH:
                case OBJECT_TYPE.OBJ_CBLOCK_ADDRESS:
                case OBJECT_TYPE.OBJ_CBLOCK_SYMBOL:
                    ObjectTextBase objTextBase = obj as ObjectTextBase;
                    objTextBase.Foreground = objTextBase != null ? objTextBase.EnableStrokeBrush() : null; // prevent error.

                    if (obj.ObjectType == OBJECT_TYPE.OBJ_CBLOCK_ADDRESS || obj.ObjectType == OBJECT_TYPE.OBJ_CBLOCK_SYMBOL || obj.ObjectType == OBJECT_TYPE.OBJ_COIL)
                        objTextBase.Stroke = objTextBase != null ? objTextBase.EnableStrokeBrush() : null; // prevent error.

                    // The text shape is redrawn only when it is a ShapeTextBase.
                    ShapeTextBase shapeText = (objTextBase.RenderingShape == null) ? null : (objTextBase.RenderingShape as ShapeTextBase);
                    if (shapeText == null)
                    {
                        return;
                    }
                    shapeText.InvalidateVisual();
                    return;
            }
        }
        //=====================================================================
        // Edit Mode
        //=====================================================================
        private bool SelectDisableObj(IObject obj)
        {
            // Returns true when the object's type is handled and has been recoloured, and false
            // for any other type, which is left unchanged.
            bool ret = false;
            OBJECT_TYPE ObjType = obj.ObjectType;
            switch (ObjType)
            {
                case OBJECT_TYPE.OBJ_NC_CONTACT:
                case OBJECT_TYPE.OBJ_NO_CONTACT:
                case OBJECT_TYPE.OBJ_COMMAND:
                case OBJECT_TYPE.OBJ_BRANCH_BLOCK:
                    IColorProperty clrProperty = obj as IColorProperty;
                    ObjectBase objBase = obj as ObjectBase;
                    if (objBase != null)
                    {
                        // Disabled look with the active fill: the disabled-active fill and the
                        // disabled stroke.
                        objBase.Fill = clrProperty != null ? clrProperty.DisableActiveFillBrush() : null;
                        objBase.Stroke = clrProperty != null ? clrProperty.DisableStrokeBrush() : null;
                        objBase.InvalidateVisual();
                    }

                    ShapeBase shape = (objBase.RenderingShape == null) ? null : (objBase.RenderingShape as ShapeBase);
                    if (shape == null) { }
                    else
                    {
                        shape.InvalidateVisual();
                    }
                    ret = true;
                    break;

                case OBJECT_TYPE.OBJ_COIL:
                case OBJECT_TYPE.OBJ_JUMP:
                case OBJECT_TYPE.OBJ_OPEN_BRANCH:
                case OBJECT_TYPE.OBJ_CBLOCK_ADDRESS:
                case OBJECT_TYPE.OBJ_CBLOCK_SYMBOL:
                    ObjectTextBase objTextBase = obj as ObjectTextBase;
                    // Text parts get the disabled brush as foreground, and coil, address and
                    // symbol objects also as stroke.
                    objTextBase.Foreground = objTextBase != null ? objTextBase.DisableStrokeBrush() : null; // prevent error.

                    if (obj.ObjectType == OBJECT_TYPE.OBJ_CBLOCK_ADDRESS || obj.ObjectType == OBJECT_TYPE.OBJ_CBLOCK_SYMBOL || obj.ObjectType == OBJECT_TYPE.OBJ_COIL)
                        objTextBase.Stroke = objTextBase != null ? objTextBase.DisableStrokeBrush() : null; // prevent error.

                    // The text shape is redrawn only when it is a ShapeTextBase.
                    ShapeTextBase shapeText = (objTextBase.RenderingShape == null) ? null : (objTextBase.RenderingShape as ShapeTextBase);
                    if (shapeText == null) { }
                    else
                    {
                        shapeText.InvalidateVisual();
                    }
                    ret = true;
                    break;
            }
            return ret;
        }

        private bool UnSelectDisableObj(IObject obj)
        {
            // Like SelectDisableObj but with the disabled-inactive fill. It returns true only for
            // the handled types.
            bool ret = false;
            OBJECT_TYPE ObjType = obj.ObjectType;
            switch (ObjType)
            {
                case OBJECT_TYPE.OBJ_NC_CONTACT:
                case OBJECT_TYPE.OBJ_NO_CONTACT:
                case OBJECT_TYPE.OBJ_COMMAND:
                case OBJECT_TYPE.OBJ_BRANCH_BLOCK:
                    IColorProperty clrProperty = obj as IColorProperty;
                    ObjectBase objBase = obj as ObjectBase;
                    if (objBase != null)
                    {
                        // Only this fill differs from the selected disabled look.
                        objBase.Fill = clrProperty != null ? clrProperty.DisableInactiveFillBrush() : null;
                        objBase.Stroke = clrProperty != null ? clrProperty.DisableStrokeBrush() : null;
                        objBase.InvalidateVisual();
                    }

                    ShapeBase shape = (objBase.RenderingShape == null) ? null : (objBase.RenderingShape as ShapeBase);
                    if (shape == null) { }
                    else
                    {
                        shape.InvalidateVisual();
                    }
                    ret = true;
                    break;

                case OBJECT_TYPE.OBJ_COIL:
                case OBJECT_TYPE.OBJ_JUMP:
                case OBJECT_TYPE.OBJ_OPEN_BRANCH:
                case OBJECT_TYPE.OBJ_CBLOCK_ADDRESS:
                case OBJECT_TYPE.OBJ_CBLOCK_SYMBOL:
                    ObjectTextBase objTextBase = obj as ObjectTextBase;
                    // Text objects get the same disabled brush as in the selected disabled state.
                    objTextBase.Foreground = objTextBase != null ? objTextBase.DisableStrokeBrush() : null; // prevent error.

                    if (obj.ObjectType == OBJECT_TYPE.OBJ_CBLOCK_ADDRESS || obj.ObjectType == OBJECT_TYPE.OBJ_CBLOCK_SYMBOL || obj.ObjectType == OBJECT_TYPE.OBJ_COIL)
                        objTextBase.Stroke = objTextBase != null ? objTextBase.DisableStrokeBrush() : null; // prevent error.

                    ShapeTextBase ShapeText = (objTextBase.RenderingShape == null) ? null : (objTextBase.RenderingShape as ShapeTextBase);
                    if (ShapeText == null) { }
                    else
                    {
                        ShapeText.InvalidateVisual();
                    }
                    ret = true;
                    break;
            }
            return ret;
        }

        //=====================================================================
        // Monitor Mode
        //=====================================================================
        private bool MonitoredObj(IObject obj)
        {
            // Monitor mode covers contacts and branch blocks but not OBJ_COMMAND, which falls
            // through and returns false. Text types are handled as in disabled mode.
            bool ret = false;
            OBJECT_TYPE ObjType = obj.ObjectType;
            switch (ObjType)
            {
                case OBJECT_TYPE.OBJ_NC_CONTACT:
                case OBJECT_TYPE.OBJ_NO_CONTACT:
                case OBJECT_TYPE.OBJ_BRANCH_BLOCK:

                    ObjectBase objBase = obj as ObjectBase;
                    if (objBase != null)
                    {
                        // Fill and stroke come from the fixed monitored colours in ColorPattern,
                        // not from the object's own IColorProperty brushes.
                        objBase.Fill = ColorPattern.MonitoredFill;
                        objBase.Stroke = ColorPattern.MonitoredStroke;
                        objBase.InvalidateVisual();
                    }

                    ShapeBase shape = (objBase.RenderingShape == null) ? null : (objBase.RenderingShape as ShapeBase);
                    if (shape == null) { }
                    else
                    {
                        shape.InvalidateVisual();
                    }
                    ret = true;
                    break;

                case OBJECT_TYPE.OBJ_COIL:
                case OBJECT_TYPE.OBJ_JUMP:
                case OBJECT_TYPE.OBJ_OPEN_BRANCH:
                case OBJECT_TYPE.OBJ_CBLOCK_ADDRESS:
                case OBJECT_TYPE.OBJ_CBLOCK_SYMBOL:
                    ObjectTextBase objTextBase = obj as ObjectTextBase;
                    // Monitored text objects use the disabled stroke brush for their foreground,
                    // and coil, address and symbol objects also for their stroke.
                    objTextBase.Foreground = objTextBase != null ? objTextBase.DisableStrokeBrush() : null; // prevent error.

                    if (obj.ObjectType == OBJECT_TYPE.OBJ_CBLOCK_ADDRESS || obj.ObjectType == OBJECT_TYPE.OBJ_CBLOCK_SYMBOL || obj.ObjectType == OBJECT_TYPE.OBJ_COIL)
                        objTextBase.Stroke = objTextBase != null ? objTextBase.DisableStrokeBrush() : null; // prevent error.

                    // The text shape is redrawn only when it is a ShapeTextBase.
                    ShapeTextBase ShapeText = (objTextBase.RenderingShape == null) ? null : (objTextBase.RenderingShape as ShapeTextBase);
                    if (ShapeText == null) { }
                    else
                    {
                        ShapeText.InvalidateVisual();
                    }
                    ret = true;
                    break;
            }
            return ret;
        }

    }
}
