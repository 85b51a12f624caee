/*
 * Edits a tree of blocks rooted in Blocks, where each block is a normal leaf, a branch container
 * or a continuous container, and containers hold children in BlockParts with Parent pointing back
 * up. DeleteBlock finds a block through FindBlockIndex and uses GetDeleteInfo to record in a
 * DeleteInfo where the block sat: the neighbour to reinsert against and a direction. It then
 * detaches the block and calls RefreshBlockParent. The insertion helpers take a hit object ID and
 * hit type and turn the hit type into an INSERT_DIRECTION through Utilities.GetDirection. They
 * then either insert straight into a list or wrap the target and the blocks after it into new
 * continuous and branch containers. InsertOutlinkBlockInUpDown and CombineBehindBlocksInTopBranch
 * call each other, and the inserting helpers edit shared lists in place and set Parent fields by
 * hand, so list membership and Parent must be kept in step at each step.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// NetworkCanvasData 的摘要描述
    /// </summary>
    public partial class NetworkCanvasData : IGraphicLangAddressUsages, INetwork, IBoundary, IMonitorEventObject, INumberOfDecimalPlaceEventObject
    {
        /// <summary>
        /// Fills info with currBlock's position among blockParts so the block can be put back
        /// later. refBlockID names the preceding sibling, and direction says whether to insert
        /// below it or, with no preceding sibling, at the first slot; the branch variants are
        /// chosen when the parent is a branch. It must run before the block is removed, since it
        /// finds currBlock by ID in the list. It returns true in every case.
        /// </summary>
        private bool GetDeleteInfo(BLOCK_TYPE parentBlockType, List<ObjectBase> blockParts, BlockBase currBlock, ref DeleteInfo info)
        {
            // idx counts parts passed before the match. If no part matches, the loop runs out with
            // idx equal to blockParts.Count, so the last part becomes the reference.
            int idx = 0;
            for (int j = 0; j < blockParts.Count; ++j)
            {
                //找到要被刪除的區塊
                if ((blockParts[j] as BlockBase).ID == currBlock.ID)
                {
                    //預刪除此節點
                    bool isDeleteCheck = false;
                    // refIndex is recorded only when the neighbour directly before or after is
                    // itself a branch block; otherwise the loop stops with refIndex left as it
                    // was.
                    if (!(j - 1 < 0))
                    {
                        if ((blockParts[j - 1] as BlockBase).BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                        {
                            isDeleteCheck = true;
                        }
                    }
                    if (j + 1 < blockParts.Count)
                    {
                        if ((blockParts[j + 1] as BlockBase).BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                            isDeleteCheck = true;
                    }
                    if (!isDeleteCheck) break;

                    info.refIndex = idx;
                    break;
                }
                ++idx;
            }

            // Example: deleting B from a branch whose parts are [A, B, C] leaves idx = 1, giving
            // refBlockID = A and INSERT_BRANCH_BOTTOM. Deleting A gives idx = 0 and
            // INSERT_BRANCH_TOP with refBlockID untouched. A parent type not listed leaves
            // direction unchanged.
            if (idx == 0)
            {
                //如果不小於0,代表是非branch區塊
                if (parentBlockType == BLOCK_TYPE.BLOCK_EMPTY || parentBlockType == BLOCK_TYPE.BLOCK_NORMAL || parentBlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                {
                    info.direction = INSERT_DIRECTION.INSERT_UP;
                }
                else if (parentBlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {
                    info.direction = INSERT_DIRECTION.INSERT_BRANCH_TOP;
                }
            }
            else
            {
                info.refBlockID = (blockParts[idx - 1] as BlockBase).ID;
                if (parentBlockType == BLOCK_TYPE.BLOCK_EMPTY || parentBlockType == BLOCK_TYPE.BLOCK_NORMAL || parentBlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                {
                    info.direction = INSERT_DIRECTION.INSERT_DOWN;
                }
                else if (parentBlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {
                    info.direction = INSERT_DIRECTION.INSERT_BRANCH_BOTTOM;
                }
            }

            return true;
        }

        /// <summary>
        /// Removes the block with objID and returns the DeleteInfo describing where it was, or null
        /// when FindBlockIndex finds no block.
        /// </summary>
        public DeleteInfo DeleteBlock(long objID)
        {
            BlockBase pBlock = null;
            BlockBase parentBlock = null;
            // HIT_OBJECT asks for the object itself; parentBlock stays null for an entry of the
            // top-level Blocks list.
            FindBlockIndex(objID, HIT_TYPE.HIT_OBJECT, ref parentBlock, ref pBlock);
            DeleteInfo info = null;
            if (pBlock != null)
            {
                info = new DeleteInfo(pBlock);

                // A top-level block is measured against Blocks with BLOCK_EMPTY, which yields
                // plain INSERT_UP/INSERT_DOWN, then it is removed from Blocks and disposed.
                if (parentBlock == null)
                {
                    info.parent = parentBlock;
                    GetDeleteInfo(BLOCK_TYPE.BLOCK_EMPTY, Blocks, pBlock, ref info);
                    Blocks.Remove(pBlock);
                    pBlock.Dispose();
                }
                else
                {
                    // Only branch and continuous parents are handled; with a parent of any other
                    // type nothing is removed, yet the new DeleteInfo is still returned.
                    switch (parentBlock.BlockType)
                    {
                        case BLOCK_TYPE.BLOCK_BRANCH:
                            {
                                // Count - 1 == 1 means the container holds exactly two parts, so
                                // removing one would leave a single child; that case goes to
                                // ReOrganizeBlockGroup instead of a plain removal.
                                if (parentBlock.BlockParts.Count - 1 == 1)
                                {
                                    ReOrganizeBlockGroup(parentBlock, pBlock, ref info);
                                }
                                else
                                {
                                    // info.parent keeps the container the block was taken from,
                                    // alongside the position GetDeleteInfo fills in before Remove
                                    // changes the list.
                                    info.parent = parentBlock;
                                    GetDeleteInfo(BLOCK_TYPE.BLOCK_BRANCH, parentBlock.BlockParts, pBlock, ref info);
                                    parentBlock.BlockParts.Remove(pBlock);
                                }
                                break;
                            }

                        case BLOCK_TYPE.BLOCK_CONTINUOUS:
                            {
                                if (parentBlock.BlockParts.Count - 1 == 1)
                                {
                                    ReOrganizeBlockGroup(parentBlock, pBlock, ref info);
                                }
                                else
                                {
                                    info.parent = parentBlock;
                                    GetDeleteInfo(BLOCK_TYPE.BLOCK_CONTINUOUS, parentBlock.BlockParts, pBlock, ref info);
                                    parentBlock.BlockParts.Remove(pBlock);
                                }
                                break;
                            }
                    }
                }
            }

            // Runs after every call, including when no block was found.
            RefreshBlockParent();
            return info;
        }

        /// <summary>
        /// Places insertBlock relative to the block hit by currHitObjID. currHitType selects the
        /// target and its direction, and objHitRectType selects which edge of the hit rectangle
        /// decides the case. Depending on where the target sits, it calls InsertBlock for a plain
        /// insert, adds insertBlock as a sibling of a continuous run in the enclosing branch, or
        /// has CombineBehindBlocksInTopBranch regroup the target with the blocks after it. It
        /// returns false when no case applies, and then nothing is inserted.
        /// </summary>
        private bool InsertOutlinkBlockInUpDown(long currHitObjID, HIT_TYPE objHitRectType, HIT_TYPE currHitType, 
            BlockBase insertBlock, bool isFocusNext = true)
        {
            bool isInserted = false;
            BlockBase currBlock = null;
            BlockBase parentBlock = null;
            var objIdx = FindBlockIndex(currHitObjID, currHitType, ref parentBlock, ref currBlock);

            //直向並排
            //先向上連接
            INSERT_DIRECTION dir = Utilities.GetDirection(currHitType, true);
            //先找到指定的最上區塊
            if (parentBlock == null)
            {
                //區塊不在branch內
                if (objIdx == Blocks.Count)
                {
                    // objIdx equal to Blocks.Count leaves nothing after the target to regroup, so
                    // a plain InsertBlock is enough. An objIdx beyond Count matches neither case
                    // and inserts nothing.
                    InsertBlock(currBlock.ID, currHitType, insertBlock);
                    isInserted = true;
                }
                else if (objIdx < Blocks.Count)
                {
                    //如果為直接向上
                    if (dir == INSERT_DIRECTION.INSERT_UP)
                        dir = INSERT_DIRECTION.INSERT_BRANCH_BOTTOM;
                    // A top-level target with blocks after it is regrouped with them into a new
                    // branch together with insertBlock.
                    var pBlock = CombineBehindBlocksInTopBranch(parentBlock, Blocks, objIdx, currBlock, 
                        insertBlock, dir);
                    // The returned container replaces entries in Blocks, so it is set back to top
                    // level.
                    pBlock.Parent = null;
                    isInserted = true;
                }
            }
            else
            {
                //代表區塊在branch內
                //InLink區塊最上方 CountinuousBlock
                //如為continuous區塊
                if (parentBlock.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS && eventObject.IsOutLinkBlockHandler((currBlock as BlockCanvasData).ObjectType))
                {
                    // Inside a continuous run, a target whose own object type is an outlink
                    // handler gets a plain InsertBlock.
                    InsertBlock(currBlock.ID, currHitType, insertBlock);
                    isInserted = true;
                }
                else if (parentBlock.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS && parentBlock.IsFirstBlock(currBlock.ID)
                    && Utilities.GetDirection(objHitRectType, true) == INSERT_DIRECTION.INSERT_UP)
                {
                    //是第一筆資料
                    var idx = (parentBlock.Parent as BlockBranchData).FindBlockPartIndex(parentBlock.ID);
                    // When the first block of a continuous run is hit on its upper edge,
                    // insertBlock becomes a sibling of the whole run in the enclosing branch,
                    // which is cast to BlockBranchData for the lookup. With the run at index 2,
                    // INSERT_BRANCH_TOP inserts at 2 and any other direction at 3.
                    var orgIdx = Utilities.GetDirection(currHitType, true) == INSERT_DIRECTION.INSERT_BRANCH_TOP ? idx : idx + 1;
                    parentBlock.Parent.BlockParts.Insert(orgIdx, insertBlock);
                    isInserted = true;
                }
                else if (Utilities.GetDirection(objHitRectType, true) == INSERT_DIRECTION.INSERT_DOWN)
                {
                    // A hit on the lower edge applies only to a normal target: the target is
                    // resolved again with a derived hit type and then regrouped in its parent's
                    // list.
                    var upBlock = currBlock;

                    if (currBlock.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
                    {
                        var orgBlock = upBlock as BlockCanvasData;
                        // For a downward dir the hit type is rebuilt from the block's object type
                        // as the branch-bottom hit and mapped through GetHitDownType, so the
                        // second FindBlockIndex resolves against that edge.
                        if (dir == INSERT_DIRECTION.INSERT_DOWN)
                            currHitType = Utilities.GetHitDownType(Utilities.GetHitType(orgBlock.ObjectType, INSERT_DIRECTION.INSERT_BRANCH_BOTTOM));

                        // currBlock is cleared so FindBlockIndex fills it afresh; parentBlock and
                        // objIdx are overwritten by the same call.
                        currBlock = null;
                        objIdx = FindBlockIndex(orgBlock.ID, currHitType, ref parentBlock, ref currBlock);

                        if (dir == INSERT_DIRECTION.INSERT_UP)
                            dir = INSERT_DIRECTION.INSERT_BRANCH_BOTTOM;

                        // Regrouping edits parentBlock.BlockParts, the list holding the target as
                        // resolved again; the returned container is not used here.
                        CombineBehindBlocksInTopBranch(parentBlock, parentBlock.BlockParts, objIdx, currBlock,
                            insertBlock, dir);
                        isInserted = true;
                    }
                }
            }

            return isInserted;
        }

        /// <summary>
        /// Linear scan that returns true if any entry's ID equals blockID. It keeps scanning after
        /// a match and gives false for an empty list. The direct cast throws InvalidCastException
        /// for an entry that is not a BlockBase.
        /// </summary>
        private bool IsContainsBlock(List<ObjectBase> blockList, long blockID)
        {
            bool isContain = false;

            foreach(ObjectBase item in blockList)
            {
                if (((BlockBase)item).ID == blockID) isContain = true;
            }

            return isContain;
        }

        /// <summary>
        /// Attaches insertBlock beside currBlock and returns the container that ends up holding it.
        /// If currBlock sits in a branch, or is the first block of a continuous run, insertBlock is
        /// added to that branch or the branch holding the run. Otherwise currBlock and the blocks
        /// after it become a continuous run, paired with insertBlock in a new branch that replaces
        /// them in blockList. When nothing follows, the work goes to InsertOutlinkBlockInLink or
        /// back to InsertOutlinkBlockInUpDown.
        /// </summary>
        private BlockBase CombineBehindBlocksInTopBranch(BlockBase orgParent, List<ObjectBase> blockList, int currBlockIdx, 
            BlockBase currBlock, BlockBase insertBlock, INSERT_DIRECTION direction)
        {
            var orgBlock = currBlock.Parent;

            BlockBase returnBlock = null;

            // && binds tighter than ||, so this reads: the parent is a branch, or the parent is a
            // continuous run whose first block is currBlock.
            if (orgBlock != null && (orgBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH || 
                orgBlock.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS && orgBlock.IsFirstBlock(currBlock.ID)))
            {
                //最底下的區塊
                var parentBlock = currBlock.Parent;
                BlockBase bBlock = null;
                var partIdx = 0;

                // bBlock is the branch to insert into and partIdx is the slot of whatever stands
                // for currBlock there: currBlock itself in a branch, or its whole continuous run
                // in the grandparent.
                if (parentBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {
                    bBlock = currBlock.Parent;
                    partIdx = bBlock.FindBlockPartIndex(currBlock.ID);
                }
                else if (parentBlock.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                {
                    bBlock = (currBlock.Parent).Parent;
                    partIdx = bBlock.FindBlockPartIndex(currBlock.Parent.ID);
                }

                if (direction == INSERT_DIRECTION.INSERT_UP)
                    direction = INSERT_DIRECTION.INSERT_BRANCH_BOTTOM;

                // With partIdx 1, INSERT_BRANCH_TOP inserts at 1 (before) and INSERT_BRANCH_BOTTOM
                // at 2 (after). Any other direction inserts nothing, but insertBlock.Parent is
                // still set to bBlock and bBlock is returned.
                if (direction == INSERT_DIRECTION.INSERT_BRANCH_TOP)
                    bBlock.BlockParts.Insert(partIdx, insertBlock);
                else if (direction == INSERT_DIRECTION.INSERT_BRANCH_BOTTOM)
                    bBlock.BlockParts.Insert(partIdx + 1, insertBlock);
                insertBlock.Parent = bBlock;
                returnBlock = bBlock;        
            }
            else
            {
                //取得該區塊的下一筆區塊keep在insertedList
                List<ObjectBase> insertedList = new List<ObjectBase>();
                // Copies the tail from currBlockIdx to the end; it is empty when currBlockIdx is
                // at or past the end.
                for (int j = currBlockIdx; j < blockList.Count; ++j)
                {
                    insertedList.Add(blockList[j]);
                }

                //判斷複製插入區塊後是否有剩餘區塊
                if (insertedList.Count == 0)
                {
                    // With no tail, upward and branch-bottom directions go through
                    // InsertOutlinkBlockInLink with a branch-bottom hit type. Other directions
                    // re-enter InsertOutlinkBlockInUpDown with HIT_NONE for the rectangle hit.
                    // Either way the result is read from insertBlock.Parent after the call.
                    if (direction == INSERT_DIRECTION.INSERT_UP || direction == INSERT_DIRECTION.INSERT_BRANCH_BOTTOM)
                    {
                        direction = INSERT_DIRECTION.INSERT_BRANCH_BOTTOM;
                        HIT_TYPE insertAboveBlockType = Utilities.GetHitType((currBlock as BlockCanvasData).ObjectType, direction);
                        InsertOutlinkBlockInLink(currBlock, HIT_TYPE.HIT_NONE, insertAboveBlockType,
                            (insertBlock as BlockCanvasData).ObjectType, insertBlock, false);
                        returnBlock = insertBlock.Parent;                        
                    }
                    else
                    {
                        HIT_TYPE insertAboveBlockType = Utilities.GetHitType((currBlock as BlockCanvasData).ObjectType, direction);
                        InsertOutlinkBlockInUpDown(currBlock.ID, HIT_TYPE.HIT_NONE, insertAboveBlockType,
                            insertBlock);
                        returnBlock = insertBlock.Parent;                        
                    }

                }
                else
                {
                    // currBlock and the copied tail become one continuous run, and
                    // CreateBranchBlock pairs that run with insertBlock according to direction.
                    BlockBase bears_continuousBlock = CreateContinuousBlock(currBlock, insertedList, INSERT_DIRECTION.INSERT_DOWN);
                    BlockBase bears_newBranchBlock = CreateBranchBlock(bears_continuousBlock, insertBlock, direction);
                    bears_continuousBlock.Parent = bears_newBranchBlock;

                    // Removal starts one slot before currBlockIdx. Under the objIdx rule
                    // InsertBlock uses (INSERT_UP at objIdx - 1, INSERT_DOWN at objIdx), that slot
                    // is currBlock's own. Example: [A, B, C, D] with currBlockIdx 2 copies [C, D],
                    // removes B, C and D, and leaves [A, newBranch].
                    blockList.RemoveRange(currBlockIdx - 1, blockList.Count - (currBlockIdx - 1));
                    blockList.Insert(currBlockIdx - 1, bears_newBranchBlock);

                    // The new branch takes orgParent, which is null when blockList is the
                    // top-level Blocks list.
                    bears_newBranchBlock.Parent = orgParent;
                    returnBlock = bears_newBranchBlock;
                }
            }

            return returnBlock;
        }

        /// <summary>
        /// Inserts block beside the target hit by currHitObjID as a sibling in the same list, or
        /// passes branch-top/bottom placement to the InsertBlock overload taking a parent and
        /// direction. objIdx is treated as one past the target's slot. Example: a target at index 2
        /// gives objIdx 3, so INSERT_UP inserts at 2 (before it) and INSERT_DOWN at 3 (after it).
        /// </summary>
        private void InsertBlock(long currHitObjID, HIT_TYPE currHitType, BlockBase block)
        {
            BlockBase currBlock = null;
            BlockBase parentBlock = null;
            var objIdx = FindBlockIndex(currHitObjID, currHitType, ref parentBlock, ref currBlock);
            INSERT_DIRECTION direction = Utilities.GetDirection(currHitType, true);
            if (parentBlock == null)
            {
                // An empty canvas takes the block as its only entry, and Parent is not assigned on
                // this path.
                if (Blocks.Count == 0)
                {
                    Blocks.Add(block);
                    return;
                }
                else
                {
                    switch (direction)
                    {
                        // INSERT_OUTLINK leaves the tree unchanged here, and likewise in the
                        // continuous case below.
                        case INSERT_DIRECTION.INSERT_OUTLINK:
                            {
                                break;
                            }
                        case INSERT_DIRECTION.INSERT_UP:
                            {
                                Blocks.Insert(objIdx - 1, block);
                                block.Parent = null;
                                return;
                            }
                        case INSERT_DIRECTION.INSERT_DOWN:
                            {
                                Blocks.Insert(objIdx, block);
                                block.Parent = null;
#pragma warning disable S1751 // Loops with at most one iteration should be refactored
                                return;
#pragma warning restore S1751 // Loops with at most one iteration should be refactored
                            }
                        case INSERT_DIRECTION.INSERT_BRANCH_TOP:
                        case INSERT_DIRECTION.INSERT_BRANCH_BOTTOM:
                            {
                                // Reached with parentBlock still null, since the target is a
                                // top-level entry.
                                parentBlock = InsertBlock(parentBlock, currBlock, direction, block);
                                return;
                            }
                    }
                }
            }
            else if (parentBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
            {
                //方向困難.若其父層是branch時
                parentBlock = InsertBlock(parentBlock, currBlock, direction, block);
            }
            else if (parentBlock.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
            {
                // Inside a continuous run the same index rule applies to its BlockParts, and the
                // inserted block is parented to the run. Parents of types other than branch and
                // continuous are ignored.
                switch (direction)
                {
                    case INSERT_DIRECTION.INSERT_OUTLINK:
                        {
                            break;
                        }
                    case INSERT_DIRECTION.INSERT_UP:
                        {
                            parentBlock.BlockParts.Insert(objIdx - 1, block);
                            block.Parent = parentBlock;
#pragma warning disable S1751 // Loops with at most one iteration should be refactored
                            return;
#pragma warning restore S1751 // Loops with at most one iteration should be refactored
                        }
                    case INSERT_DIRECTION.INSERT_DOWN:
                        {
                            parentBlock.BlockParts.Insert(objIdx, block);
                            block.Parent = parentBlock;
#pragma warning disable S1751 // Loops with at most one iteration should be refactored
                            return;
#pragma warning restore S1751 // Loops with at most one iteration should be refactored
                        }
                    case INSERT_DIRECTION.INSERT_BRANCH_TOP:
                    case INSERT_DIRECTION.INSERT_BRANCH_BOTTOM:
                        {
                            parentBlock = InsertBlock(parentBlock, currBlock, direction, block);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Returns the last top-level entry without descending into it, or null for an empty
        /// canvas.
        /// </summary>
        private BlockBase LastBlock()
        {
            BlockBase block = null;

            if (Blocks.Count > 0)
                block = Blocks[Blocks.Count - 1] as BlockBase;

            return block;
        }

        /// <summary>
        /// 取得最後的子區塊
        /// </summary>
        /// <returns>Block區塊</returns>
        private BlockBase LastChildBlock()
        {
            BlockBase block = null;

            // Descends from the last top-level entry through FindLastChildBlock to its bottom-most
            // normal block.
            if (Blocks.Count > 0)
            {
                block = Blocks[Blocks.Count - 1] as BlockBase;
                return FindLastChildBlock(block);
            }

            return block;
        }

        /// <summary>
        /// Finds a normal block under rootBlock, but enters a branch root through its first part
        /// and only then follows last parts on the way down. It returns null for a type other than
        /// the three handled. An empty BlockParts makes the indexing throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private BlockBase FindLastChildTopBlock(BlockBase rootBlock)
        {
            BlockBase block = null;

            switch (rootBlock.BlockType)
            {
                case BLOCK_TYPE.BLOCK_NORMAL:
                    {
                        block = rootBlock;
                        break;
                    }

                case BLOCK_TYPE.BLOCK_BRANCH:
                    {
                        block = FindLastChildBlock(rootBlock.BlockParts[0] as BlockBase);
                        break;
                    }

                case BLOCK_TYPE.BLOCK_CONTINUOUS:
                    {
                        block = FindLastChildBlock(rootBlock.BlockParts[rootBlock.BlockParts.Count - 1] as BlockBase);
                        break;
                    }
            }

            return block;
        }

        /// <summary>
        /// Recursively follows the last part of each branch or continuous container until it
        /// reaches a normal block. Example: continuous[A, branch[B, C]] resolves to C. Any other
        /// type yields null.
        /// </summary>
        private BlockBase FindLastChildBlock(BlockBase rootBlock)
        {
            BlockBase block = null;

            switch (rootBlock.BlockType)
            {
                case BLOCK_TYPE.BLOCK_NORMAL:
                    {
                        block = rootBlock;
                        break;
                    }

                case BLOCK_TYPE.BLOCK_BRANCH:
                case BLOCK_TYPE.BLOCK_CONTINUOUS:
                    {
                        block = FindLastChildBlock(rootBlock.BlockParts[rootBlock.BlockParts.Count - 1] as BlockBase);
                        break;
                    }
            }

            return block;
        }

        /// <summary>
        /// Picks a HIT_TYPE from a normal block's object type. A null block, a non-normal block and
        /// any unlisted object type all get HIT_BOTTOM, which LADDER_CHECT_OPENED also gets.
        /// </summary>
        private HIT_TYPE DefaultHitType(BlockBase block)
        {
            HIT_TYPE type = HIT_TYPE.HIT_BOTTOM;

            if (block == null)
            {
                return type;
            }

            if (block.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
            {
                // Every normal block is expected to be a BlockCanvasData; otherwise the as-cast
                // yields null and the next line throws NullReferenceException.
                BlockCanvasData blockCanvasData = block as BlockCanvasData;
                if (blockCanvasData.ObjectType == OBJECT_TYPE.LADDER_CHECT_OPENED)
                {
                    type = HIT_TYPE.HIT_BOTTOM;
                }
                else if (blockCanvasData.ObjectType == OBJECT_TYPE.INVOKE_P2)
                {
                    type = HIT_TYPE.HIT_BOTTOM_RIGHT;
                }
                else if (blockCanvasData.ObjectType == OBJECT_TYPE.CALL_P2)
                {
                    type = HIT_TYPE.HIT_BOTTOM_RIGHT_2;
                }
                else if (blockCanvasData.ObjectType == OBJECT_TYPE.RETURN_P2)
                {
                    type = HIT_TYPE.HIT_BOTTOM_RIGHT_3;
                }
                else if (blockCanvasData.ObjectType == OBJECT_TYPE.INVOKE_P3)
                {
                    type = HIT_TYPE.HIT_BOTTOM_RIGHT_3;
                }
                else if (blockCanvasData.ObjectType == OBJECT_TYPE.CALL_P3)
                {
                    type = HIT_TYPE.HIT_RIGHT;
                }
                else if (blockCanvasData.ObjectType == OBJECT_TYPE.RETURN_P3)
                {
                    type = HIT_TYPE.HIT_RIGHT_2;
                }
                else if (blockCanvasData.ObjectType == OBJECT_TYPE.BREAK_POINT)
                {
                    type = HIT_TYPE.HIT_DOWN;
                }
                else if (blockCanvasData.ObjectType == OBJECT_TYPE.LADDER_MSG_P2_2)
                {
                    type = HIT_TYPE.HIT_HEAD_TOP;
                }
                else if (blockCanvasData.ObjectType == OBJECT_TYPE.LADDER_MSG_P2_3)
                {
                    type = HIT_TYPE.HIT_HEAD_BOTTOM;
                }
            }

            return type;
        }

        private bool isFirstBlock(long blockID)
        {
            // True only when the first top-level entry is a normal block with blockID. A match
            // nested inside a container at index 0 does not count, and an empty canvas gives
            // false.
            bool mode = false;

            if (Blocks.Count > 0)
            {
                BlockBase block = Blocks[0] as BlockBase;
                if (block.BlockType == BLOCK_TYPE.BLOCK_NORMAL && block.ID == blockID)
                {
                    mode = true;
                }
            }

            return mode;
        }

        /// <summary>
        /// 尋找branch區塊下的Block Index
        /// </summary>
        /// <param name="insertBlock">即將塞入的區塊</param>
        private int FindLastBlockIndexInInlink(BlockBase insertBlock)
        {
            // Returns Blocks.Count when IsCheckBlockInInLink accepts insertBlock against the last
            // top-level entry, otherwise Blocks.Count - 1. Example: 4 entries give 4 or 3, and an
            // empty canvas gives 0.
            int idx = 0;
            if (Blocks.Count > 0)
            {
                BlockBase topBlock = Blocks[Blocks.Count - 1] as BlockBase;
                if (IsCheckBlockInInLink(topBlock, insertBlock))
                {
                    idx = Blocks.Count;
                }
                else
                {
                    idx = Blocks.Count - 1;
                }
            }
            return idx;
        }

        /// <summary>
        /// 確認連接區塊是否需做檢查
        /// </summary>
        /// <param name="topParentBlock">最上方歸屬區塊</param>
        /// <param name="block">檢查區塊</param>
        private bool IsCheckBlockInInLink(BlockBase topParentBlock, BlockBase block)
        {
            // For a normal top block, the result is true only when neither block's object type is
            // an outlink handler, and both must be BlockCanvasData. Branch and continuous blocks
            // are judged by IsBlockInInlink, and any other type gives false.
            bool isOk = false;

            switch (topParentBlock.BlockType)
            {
                case BLOCK_TYPE.BLOCK_NORMAL:
                    {
                        if (eventObject.IsOutLinkBlockHandler((block as BlockCanvasData).ObjectType))
                        {
                            isOk = false;
                            break;
                        }

                        if (eventObject.IsOutLinkBlockHandler((topParentBlock as BlockCanvasData).ObjectType))
                        {
                            isOk = false;
                            break;
                        }

                        isOk = true;

                        break;
                    }

                case BLOCK_TYPE.BLOCK_BRANCH:
                case BLOCK_TYPE.BLOCK_CONTINUOUS:
                    {
                        isOk = IsBlockInInlink(topParentBlock, block);
                        break;
                    }
            }

            return isOk;
        }

        /// <summary>
        /// Regroups entries from blockIndex on so that insertBlocks, wrapped in a continuous run,
        /// sit beside them in a branch. Nothing happens unless IsOutlinkBlockExisted finds an
        /// outlink block in blockList and currBlock is normal or a branch. It returns null when
        /// nothing was done, and otherwise either the new branch or currBlock's parent depending on
        /// the case. A currBlock whose parent is a branch matches no inner case and also gets null.
        /// </summary>
        private BlockBase CombineBehindBlocksInBranch(BlockBase currBlock, List<ObjectBase> blockList, int blockIndex, 
            List<ObjectBase> insertBlocks)
        {
            var parentBlock = currBlock.Parent;
            var branchBlock = null as BlockBase;

            bool isArrived = IsOutlinkBlockExisted(blockList, INSERT_DIRECTION.INSERT_DOWN);

            bool isValid = false;

            if (currBlock.BlockType == BLOCK_TYPE.BLOCK_NORMAL || currBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                isValid = true;

            if (isArrived && isValid)
            {
                var insertedBlocks = insertBlocks; 
                // Only the entry at blockIndex remains. It and a continuous run of insertBlocks
                // form a new branch built with INSERT_BRANCH_BOTTOM that takes the entry's slot.
                // The return is currBlock's parent, null at top level.
                if (blockList.Count - blockIndex == 1)
                {
                    //只有該筆資料
                    BlockBase insertContinuousBlock = CreateContinuousBlock(insertedBlocks);
                    BlockBase branchBlock1 = CreateBranchBlock(blockList[blockIndex] as BlockBase, insertContinuousBlock,
                        INSERT_DIRECTION.INSERT_BRANCH_BOTTOM);
                    insertContinuousBlock.Parent = branchBlock1;
                    blockList.RemoveAt(blockIndex);
                    blockList.Insert(blockIndex, branchBlock1);
                    branchBlock1.Parent = parentBlock;
                    branchBlock = parentBlock;
                }
                else if (blockIndex == 0)
                {
                    //無parent的區塊且非continuous區塊
                    if (currBlock.Parent == null)
                    {
                        //第一個區塊
                        BlockBase orgContinuousBlock = CreateContinuousBlock(blockList);
                        BlockBase insertContinuousBlock = CreateContinuousBlock(insertedBlocks);
                        BlockBase branchBlock1 = CreateBranchBlock(new List<ObjectBase> { orgContinuousBlock, insertContinuousBlock }, false, true);
                        orgContinuousBlock.Parent = branchBlock1;
                        insertContinuousBlock.Parent = branchBlock1;
                        branchBlock1.Parent = parentBlock;
                        // The whole list was already turned into one continuous run, so it is
                        // emptied and left holding only the new branch, which is returned.
                        blockList.Clear();
                        blockList.Add(branchBlock1);
                        branchBlock = branchBlock1;
                    }
                    else if (currBlock.Parent != null && currBlock.Parent.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                    {
                        //前面有區塊且在continuous中且有parent的區塊
                        BlockBase insertContinuousBlock = CreateContinuousBlock(insertedBlocks);
                        // Inside a continuous run at index 0, no new branch is made. The inserted
                        // run is added to the enclosing branch's list right after currBlock's run,
                        // and currBlock's run is returned.
                        branchBlock = currBlock.Parent.Parent;
                        insertContinuousBlock.Parent = branchBlock;

                        var bp = GetCurrentBlockList(branchBlock);
                        var pIdx = FindBlockIndex(bp, currBlock.Parent);
                        bp.Insert(pIdx + 1, insertContinuousBlock);
                        branchBlock = parentBlock;
                    }
                }
                else
                {
                    //無parent的區塊且非continuous區塊
                    if (currBlock.Parent == null)
                    {
                        //分享父親的區塊
                        List<ObjectBase> olBlocks1 = new List<ObjectBase>();
                        // Example: [A, B, C] at blockIndex 1 copies [B, C], wraps them in a run,
                        // pairs it with the inserted run in a new branch and leaves [A,
                        // newBranch]; that branch is returned.
                        for (int j = blockIndex; j < blockList.Count; ++j)
                        {
                            olBlocks1.Add(blockList[j]);
                        }

                        BlockBase orgContinuousBlock = CreateContinuousBlock(olBlocks1);
                        BlockBase insertContinuousBlock = CreateContinuousBlock(insertedBlocks);
                        BlockBase branchBlock1 = CreateBranchBlock(new List<ObjectBase> { orgContinuousBlock, insertContinuousBlock }, false, true);
                        orgContinuousBlock.Parent = branchBlock1;
                        insertContinuousBlock.Parent = branchBlock1;
                        branchBlock1.Parent = parentBlock;

                        blockList.RemoveRange(blockIndex, blockList.Count - blockIndex);
                        blockList.Insert(blockIndex, branchBlock1);

                        branchBlock = branchBlock1;
                    }
                    else if (currBlock.Parent != null && currBlock.Parent.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                    {
                        //前面有區塊且在continuous中且有parent的區塊
                        List<ObjectBase> olBlocks1 = new List<ObjectBase>();
                        // Same regrouping within the continuous run's own list, but currBlock's
                        // parent is returned instead of the new branch.
                        for (int j = blockIndex; j < blockList.Count; ++j)
                        {
                            olBlocks1.Add(blockList[j]);
                        }

                        BlockBase orgContinuousBlock = CreateContinuousBlock(olBlocks1);
                        BlockBase insertContinuousBlock = CreateContinuousBlock(insertedBlocks);
                        BlockBase branchBlock1 = CreateBranchBlock(new List<ObjectBase> { orgContinuousBlock, insertContinuousBlock }, false, true);
                        orgContinuousBlock.Parent = branchBlock1;
                        insertContinuousBlock.Parent = branchBlock1;
                        branchBlock1.Parent = parentBlock;

                        blockList.RemoveRange(blockIndex, blockList.Count - blockIndex);
                        blockList.Insert(blockIndex, branchBlock1);
                        branchBlock = parentBlock;
                    }
                }
            }

            return branchBlock;
        }

        /// <summary>
        /// Overload for one inserted block, either a normal block or a branch whose parts are
        /// spliced in. It restructures blockList from blockIndex on and returns the container now
        /// holding the block, or null when insertedBlock is neither normal nor a branch. diffCount
        /// is the number of entries at or after blockIndex.
        /// </summary>
        private BlockBase CombineBehindBlocksInBranch(BlockBase parent, List<ObjectBase> blockList, int blockIndex, 
            BlockBase insertedBlock)
        {
            BlockBase branchBlock = parent;
            var diffCount = blockList.Count - blockIndex;
            // Nothing follows blockIndex: a normal block is appended, while a branch contributes
            // its parts rather than itself, and parent is returned.
            if (diffCount == 0)
            {
                if (insertedBlock.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
                {                    
                    blockList.Add(insertedBlock);
                }
                else if (insertedBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {
                    blockList.AddRange(insertedBlock.BlockParts);
                }
                else
                    branchBlock = null;
            }
            else if (diffCount == 1 && (blockList[blockIndex] as BlockBase).BlockType == BLOCK_TYPE.BLOCK_NORMAL)
            {
                // Exactly one normal entry remains. CreateBranchBlock pairs it with insertedBlock,
                // or with an inserted branch's parts, using INSERT_BRANCH_BOTTOM. The new branch
                // takes the entry's slot and is returned.
                if (insertedBlock.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
                {
                    BlockBase branchBlock1 = CreateBranchBlock(blockList[blockIndex] as BlockBase, insertedBlock,
                        INSERT_DIRECTION.INSERT_BRANCH_BOTTOM);
                    blockList.RemoveAt(blockIndex);
                    blockList.Insert(blockIndex, branchBlock1);

                    branchBlock = branchBlock1;
                }
                else if (insertedBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {
                    BlockBase branchBlock1 = CreateBranchBlock(blockList[blockIndex] as BlockBase, insertedBlock.BlockParts,
                        INSERT_DIRECTION.INSERT_BRANCH_BOTTOM, false);
                    blockList.RemoveAt(blockIndex);
                    blockList.Insert(blockIndex, branchBlock1);

                    branchBlock = branchBlock1;
                }
                else
                    branchBlock = null;
            }
            else
            {
                //分享父親的區塊
                List<ObjectBase> olBlocks1 = new List<ObjectBase>();
                // Otherwise the remainder from blockIndex is copied so it can be wrapped.
                for (int j = blockIndex; j < blockList.Count; ++j)
                {
                    olBlocks1.Add(blockList[j]);
                }

                if (insertedBlock.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
                {
                    // A remainder made of one branch takes the normal block as its first part
                    // instead of a new branch being built.
                    if (olBlocks1.Count == 1 && (olBlocks1[0] as BlockBase).BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                    {
                        BlockBase branchBlock1 = olBlocks1[0] as BlockBase;                        
                        branchBlock1.BlockParts.Insert(0, insertedBlock);
                        insertedBlock.Parent = branchBlock1;
                        branchBlock = branchBlock1;
                    }
                    else
                    {
                        // Otherwise the remainder becomes a continuous run, and CreateBranchBlock
                        // pairs it with insertedBlock using INSERT_BRANCH_TOP. Example: [A, B, C]
                        // at blockIndex 1 becomes [A, newBranch] holding insertedBlock and run[B,
                        // C].
                        BlockBase orgContinuousBlock = CreateContinuousBlock(olBlocks1);
                        BlockBase insertContinuousBlock = CreateBranchBlock(insertedBlock, new List<ObjectBase> { orgContinuousBlock },
                            INSERT_DIRECTION.INSERT_BRANCH_TOP, false);
                        orgContinuousBlock.Parent = insertContinuousBlock;
                        insertContinuousBlock.Parent = parent;

                        blockList.RemoveRange(blockIndex, blockList.Count - blockIndex);
                        blockList.Insert(blockIndex, insertContinuousBlock);

                        branchBlock = insertContinuousBlock;
                    }
                }
                else if (insertedBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {                    
                    // For an inserted branch at top level, the remainder run and the inserted
                    // branch's parts form a new top-level branch in place of the remainder.
                    if (parent == null)
                    {
                        BlockBase orgContinuousBlock = CreateContinuousBlock(olBlocks1);
                        BlockBase insertContinuousBlock = CreateBranchBlock(orgContinuousBlock, insertedBlock.BlockParts, 
                            INSERT_DIRECTION.INSERT_BRANCH_BOTTOM, false);
                        orgContinuousBlock.Parent = insertContinuousBlock;
                        insertContinuousBlock.Parent = parent;

                        blockList.RemoveRange(blockIndex, blockList.Count - blockIndex);
                        blockList.Insert(blockIndex, insertContinuousBlock);

                        branchBlock = insertContinuousBlock;
                    }
                    else if (blockIndex == 0)
                    {
                        // At index 0 inside a parent, the inserted branch's parts are spliced into
                        // the grandparent's list right after parent and reparented to the
                        // grandparent, which is returned. Reassigning blockList only redirects
                        // this local variable.
                        var pBlock = parent.Parent;
                        blockList = GetCurrentBlockList(pBlock);
                        var pIdx = FindBlockIndex(blockList, parent);
                        blockList.InsertRange(pIdx + 1, insertedBlock.BlockParts);
                        foreach (var block in insertedBlock.BlockParts)
                            ((BlockBase)block).Parent = pBlock;

                        branchBlock = pBlock;
                    }
                    else
                    {
                        // Same regrouping as the top-level case, with the new branch parented to
                        // parent.
                        BlockBase orgContinuousBlock = CreateContinuousBlock(olBlocks1);
                        BlockBase insertContinuousBlock = CreateBranchBlock(orgContinuousBlock, insertedBlock.BlockParts,
                            INSERT_DIRECTION.INSERT_BRANCH_BOTTOM, false);
                        orgContinuousBlock.Parent = insertContinuousBlock;
                        insertContinuousBlock.Parent = parent;

                        blockList.RemoveRange(blockIndex, blockList.Count - blockIndex);
                        blockList.Insert(blockIndex, insertContinuousBlock);
                        branchBlock = insertContinuousBlock;
                    }
                }
                else
                    branchBlock = null;
            }

            return branchBlock;
        }
       
        /// <summary>
        /// Inserts insertedBlock next to a branch-level entry found by currHitObjID.
        /// FindBranchBlockIndex supplies objIdx and the containing block, and GetCurrentBlockList
        /// gives the list to edit. Returns whether the block was placed.
        /// </summary>
        private bool InsertBlockBetweenBranchBlocks(long currHitObjID, HIT_TYPE currHitType, OBJECT_TYPE insertedObjType, 
            BlockBase insertedBlock)
        {
            bool isInserted = false;

            BlockBase currBlock = null;
            var objIdx = FindBranchBlockIndex(currHitObjID, ref currBlock);

            List<ObjectBase> blockList = GetCurrentBlockList(currBlock);

            #region 如果左右插入條件的物件依然要做盤查
            // Outlink-type blocks are regrouped through CombineBehindBlocksInBranch rather than
            // given a plain insert.
            if (eventObject.IsOutLinkBlockHandler(insertedObjType))
            {
                var parentBlock = currBlock;

                if (parentBlock == null)
                {
                    // At top level, an index at or past the end means a plain append; otherwise
                    // success depends on the regrouping returning a container.
                    if (objIdx >= blockList.Count)
                    {
                        blockList.Add(insertedBlock);
                        isInserted = true;
                    }
                    else if (CombineBehindBlocksInBranch(parentBlock, blockList, objIdx, insertedBlock) != null)
                    {
                        isInserted = true;
                    }
                }
                else
                {
                    //Block是否已存在於橫向連接裡
                    var branchBlock = FindBranchBlockByUUID(currHitObjID) as BlockBase;
                    // Because && short-circuits, the regrouping runs only when the branch's
                    // grandparent already holds an outlink block; otherwise the list is untouched
                    // and false is returned. branchBlock, its Parent and its Parent.Parent must
                    // all be non-null here.
                    if (IsOutlinkBlockExisted(branchBlock.Parent.Parent.BlockParts, INSERT_DIRECTION.INSERT_DOWN)
                        && CombineBehindBlocksInBranch(parentBlock, blockList, objIdx, insertedBlock) != null)
                    {
                        isInserted = true;
                    }
                }
            }
            else
            {
                // Other blocks go in directly; an upward hit moves the index back one. Example:
                // objIdx 3 with INSERT_UP inserts at 2, and any other direction at 3.
                if (Utilities.GetDirection(currHitType, true) == INSERT_DIRECTION.INSERT_UP)
                    --objIdx;

                blockList.Insert(objIdx, insertedBlock);
                isInserted = true;
            }
            #endregion

            return isInserted;
        }
    }
}
