/*
 * Places a new or dragged block into the network's block tree. The top-level `blocks` list holds
 * normal, branch and continuous blocks, and each block links to its container through Parent and
 * to its children through BlockParts. The insertion methods turn the hit type under the cursor
 * into an INSERT_DIRECTION with Utilities.GetDirection and ask eventObject whether object types
 * are outlink handlers or whether an insertion is valid. They then edit a list directly, call
 * InsertBlock, or find the container and index with FindBlockIndex and hand the rest to
 * CombineBehindBlocksInTopBranch. The query helpers match blocks by ID and walk Parent links
 * upward or BlockParts downward to find top ancestors, following siblings and last blocks, and to
 * decide whether a branch holds an outlink-handler block. IsValidBlockInsertion asks the top-level
 * blocks in turn and stops at the first one that accepts the hit.
 */
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Programming.Address;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 整個network data樹狀結構的定義
    /// </summary>
    public partial class NetworkCanvasData :
        IGraphicLangAddressUsages, INetwork, IBoundary, IMonitorEventObject,
        INumberOfDecimalPlaceEventObject
    {
        #region 插入Block
        /// <summary>
        /// 在所在的Inlink block中,插入進來的Block OutLink block.
        /// NOTE:會視目前停留的objHitRectType, currHitType 座落的物件, 來決定你要插入哪位置.比如站在indent位置代表 上一個物件的下方.
        /// </summary>
        /// <param name="currBlock"></param>
        /// <param name="objHitRectType"></param>
        /// <param name="currHitType"></param>
        /// <param name="insertedObjType"></param>
        /// <param name="block"></param>
        /// <param name="isInOutLink"></param>
        /// <returns></returns>
        private bool InsertOutlinkBlockInLink(BlockBase currBlock, HIT_TYPE objHitRectType, HIT_TYPE currHitType, OBJECT_TYPE insertedObjType, BlockBase block, bool isInOutLink = false)
        {
            bool isInsertBlock = false;
            // The direction comes from the cursor's hit type. Later paths may rewrite both
            // currHitType and this direction, for example turning an up hit into an indent hit.
            INSERT_DIRECTION curHitDirection = Utilities.GetDirection(currHitType, true);
            // This first path runs when the cursor points right, or when the hit object's own
            // rectangle faces right or up, even if currHitType itself points down or to the
            // indent.
            if (curHitDirection == INSERT_DIRECTION.INSERT_RI_DIRECT ||
                                Utilities.GetDirection(objHitRectType, true) == INSERT_DIRECTION.INSERT_RI_DIRECT ||
                                Utilities.GetDirection(objHitRectType, true) == INSERT_DIRECTION.INSERT_UP_DIRECT)
            {
                // 如果指到自己
                if (eventObject.IsOutLinkBlockHandler(((currBlock as BlockCanvasData).ObjectType)))
                {
                    // When the block under the cursor is itself an outlink handler, the new block
                    // is placed directly at the hit position and no neighbour is examined.
                    InsertBlock(currBlock.ID, currHitType, block);
                    isInsertBlock = true;
                }
                else
                {
                    // The following block in currBlock's group decides the case. None means
                    // currBlock ends its group; otherwise the next block's type and the group
                    // layout choose the placement.
                    BlockBase currNextBlock = FindNextBlockBaseInSameGroupByInstance(currBlock);
                    if (currNextBlock == null)
                    {
                        BlockBase targetBlockInGroup = null;
                        // Unless the cursor points right, the target container is resolved again.
                        // An up hit is first changed into the down side of the block's indent hit,
                        // so the new block lands after currBlock rather than above it.
                        if (curHitDirection != INSERT_DIRECTION.INSERT_RI_DIRECT)
                        {
                            if (curHitDirection == INSERT_DIRECTION.INSERT_UP_DIRECT)
                            {
                                currHitType = Utilities.GetHitDownType(Utilities.GetHitType(((currBlock as BlockCanvasData).ObjectType), INSERT_DIRECTION.INSERT_IN_DIRECT));
                                curHitDirection = INSERT_DIRECTION.INSERT_IN_DIRECT;
                            }
                            // FindBlockIndex takes currBlock by ref and may replace it, so the
                            // InsertBlock call below uses the block it resolved, not necessarily
                            // the one passed in.
                            FindBlockIndex(currBlock.ID, currHitType, ref targetBlockInGroup, ref currBlock);
                        }
                        List<ObjectBase> blockContainer = GetCurrentBlockList(targetBlockInGroup);
                        InsertBlock(currBlock.ID, currHitType, block);
                        isInsertBlock = true;
                    }
                    else
                    {
                        // A block in a continuous group nested inside a branch (see
                        // IsBlockInBranchGroup) is placed by editing its parents' lists directly.
                        // In/out link insertions skip this and take the general path below.
                        if (!isInOutLink && IsBlockInBranchGroup(currBlock))
                        {
                            if (currBlock.Parent == null)
                            {
                                blocks.Add(block);
                                isInsertBlock = true;
                            }
                            else if (currBlock.Parent.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                            {
                                // Right-down and indent directions put the new block after
                                // currBlock; other directions use currBlock's own index and put it
                                // before. Example: currBlock at index 1 with an indent hit gives
                                // index 2.
                                int foundIndex = FindBlockIndex(currBlock.Parent.BlockParts, currBlock);
                                if (curHitDirection == INSERT_DIRECTION.INSERT_RD_DIRECT || curHitDirection == INSERT_DIRECTION.INSERT_IN_DIRECT)
                                {
                                    foundIndex++;
                                }
                                currBlock.Parent.BlockParts.Insert(foundIndex, block);
                                isInsertBlock = true;
                            }
                            else if (currBlock.Parent.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                            {
                                // 是否在第0位
                                if ((FindBlockIndex(currBlock.Parent.BlockParts, currBlock) == 0 && Utilities.GetDirection(currHitType, true) == INSERT_DIRECTION.INSERT_UP_DIRECT))
                                {
                                    // The new block goes beside the whole continuous group, in the
                                    // list that encloses the group. Example: the group sits at
                                    // index 2 of its branch and the hit points up, so the index
                                    // becomes 3 and the new block follows the group.
                                    int currblockIndex = FindBlockIndex(currBlock.Parent.Parent.BlockParts, currBlock.Parent);
                                    if (curHitDirection == INSERT_DIRECTION.INSERT_UP_DIRECT || curHitDirection == INSERT_DIRECTION.INSERT_IN_DIRECT)
                                    {
                                        currblockIndex++;
                                    }
                                    currBlock.Parent.Parent.BlockParts.Insert(currblockIndex, block);
                                }
                                else
                                {

                                    // Any other position inside the continuous group is handled as
                                    // a middle insertion relative to the next block.
                                    isInsertBlock = InsertBlockInMiddleItem(currNextBlock, currBlock, curHitDirection, currHitType, block);
                                }
                                isInsertBlock = true;
                            }
                        }
                        else
                        {
                            // When the next block is a branch, up, indent and down hits merge the
                            // new block with the blocks behind currBlock. Right hits and the other
                            // hits go through the middle-item logic.
                            if (currNextBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                            {
                                if (curHitDirection == INSERT_DIRECTION.INSERT_UP_DIRECT ||
                                    curHitDirection == INSERT_DIRECTION.INSERT_IN_DIRECT ||
                                    curHitDirection == INSERT_DIRECTION.INSERT_DN_DIRECT)
                                {
                                    BlockBase targetBlockInGroup = null;
                                    // FindBlockIndex returns the index of the resolved block and
                                    // sets targetBlockInGroup to the owner of its container.
                                    // GetCurrentBlockList turns that owner into the list to edit.
                                    int foundIndex = FindBlockIndex(currBlock.ID, currHitType, ref targetBlockInGroup, ref currBlock);
                                    List<ObjectBase> blockContainer = GetCurrentBlockList(targetBlockInGroup);
                                    // The up-to-indent rewrite happens after FindBlockIndex. The
                                    // index therefore reflects the original up hit, while the
                                    // merge receives the indent direction.
                                    if (curHitDirection == INSERT_DIRECTION.INSERT_UP_DIRECT)
                                    {
                                        currHitType = Utilities.GetHitDownType(Utilities.GetHitType(((currBlock as BlockCanvasData).ObjectType), INSERT_DIRECTION.INSERT_IN_DIRECT));
                                        curHitDirection = INSERT_DIRECTION.INSERT_IN_DIRECT;
                                    }
                                    CombineBehindBlocksInTopBranch(targetBlockInGroup, blockContainer, foundIndex, currBlock, block, curHitDirection);
                                    isInsertBlock = true;
                                    // Returns at once; the result is true on every run of this
                                    // path.
                                    return isInsertBlock;
                                }
                                else
                                {
                                    // Right hits on a branch, and next blocks of any other type,
                                    // take the middle-item path with the next block as its first
                                    // argument.
                                    isInsertBlock = InsertBlockInMiddleItem(currNextBlock, currBlock, curHitDirection, currHitType, block);
                                }
                            }
                            else
                            {
                                isInsertBlock = InsertBlockInMiddleItem(currNextBlock, currBlock, curHitDirection, currHitType, block);
                            }
                        }
                    }
                }
            }
            else if (curHitDirection == INSERT_DIRECTION.INSERT_DN_DIRECT || curHitDirection == INSERT_DIRECTION.INSERT_IN_DIRECT)
            {
                // Down and indent hits are gated by eventObject's validity check. When it rejects
                // the hit, nothing changes and false is returned.
                if (eventObject.IsValidBlockInsertion(this, currBlock, currHitType, (block as BlockCanvasData).ObjectType, false))
                {
                    // 如果指到自己
                    if (eventObject.IsOutLinkBlockHandler(((currBlock as BlockCanvasData).ObjectType)))
                    {
                        InsertBlock(currBlock.ID, currHitType, block);
                        isInsertBlock = true;
                    }
                    else
                    {
                        // Blocks that are not handlers are placed by the up/down insertion,
                        // anchored at currBlock's ID.
                        isInsertBlock = InsertOutlinkBlockInUpDown(currBlock.ID, objHitRectType, currHitType, block, true);
                    }
                }
            }
            else if (curHitDirection == INSERT_DIRECTION.INSERT_UP_DIRECT)
            {
                BlockBase targetBlock = null;
                // This path handles an up hit whose object rectangle faces neither right nor up.
                // currBlock is cleared so that FindBlockIndex can fill it, together with the
                // container, from the saved ID.
                long refBlockId = currBlock.ID;
                currBlock = null;
                int foundIndex = FindBlockIndex(refBlockId, currHitType, ref targetBlock, ref currBlock);
                // A null container means the block was found at top level. The hit is then changed
                // to that block's indent hit, and the up/down insertion places the new block
                // there.
                if (targetBlock == null)
                {
                    currHitType = Utilities.GetHitType(((currBlock as BlockCanvasData).ObjectType), INSERT_DIRECTION.INSERT_IN_DIRECT);
                    isInsertBlock = InsertOutlinkBlockInUpDown(currBlock.ID, default(HIT_TYPE), currHitType, block, true);
                }
                else
                {
                    // Inside a container, an up hit is treated as indent, so the merge places the
                    // new block after the resolved block within targetBlock's parts.
                    curHitDirection = Utilities.GetDirection(currHitType, true);
                    if (curHitDirection == INSERT_DIRECTION.INSERT_UP_DIRECT)
                    {
                        curHitDirection = INSERT_DIRECTION.INSERT_IN_DIRECT;
                    }
                    // The container's own parts are passed as the list, since targetBlock is
                    // non-null on this path.
                    CombineBehindBlocksInTopBranch(targetBlock, targetBlock.BlockParts, foundIndex, currBlock, block, curHitDirection);
                    isInsertBlock = true;
                }
            }
            return isInsertBlock;
        }

        /// <summary>
        /// 在中間插入block
        /// </summary>
        /// <param name="targetBlockInGroup"></param>
        /// <param name="currBlock"></param>
        /// <param name="direction"></param>
        /// <param name="currHitType"></param>
        /// <param name="block"></param>
        /// <returns></returns>
        private bool InsertBlockInMiddleItem(BlockBase targetBlockInGroup, BlockBase currBlock, INSERT_DIRECTION direction, HIT_TYPE currHitType, BlockBase block)
        {

            // At the call sites here, the first parameter is the block that follows currBlock, and
            // its type decides the anchor. Normal and branch types are handled; for a continuous
            // block nothing is inserted and false is returned.
            bool isInsertBlock = false;
            if (targetBlockInGroup.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
            {
                BlockBase targetBlock = null;
                int foundIndex = 0;
                // A right hit moves the anchor to the next block itself. currBlock is cleared, the
                // hit becomes the next block's indent-down hit, and FindBlockIndex resolves the
                // container, index and currBlock from the next block's ID.
                if (direction == INSERT_DIRECTION.INSERT_RI_DIRECT)
                {
                    var v = targetBlockInGroup as BlockCanvasData;
                    currBlock = null;
                    currHitType = Utilities.GetHitDownType(Utilities.GetHitType((v.ObjectType), INSERT_DIRECTION.INSERT_IN_DIRECT));
                    foundIndex = FindBlockIndex(v.ID, currHitType, ref targetBlock, ref currBlock);
                    direction = INSERT_DIRECTION.INSERT_IN_DIRECT;
                }
                else if (direction == INSERT_DIRECTION.INSERT_UP_DIRECT)
                {
                  
                        // An up hit becomes currBlock's indent-down hit, so the new block goes
                        // after currBlock instead of above it.
                        currHitType = Utilities.GetHitDownType(Utilities.GetHitType((currBlock as BlockCanvasData).ObjectType, INSERT_DIRECTION.INSERT_IN_DIRECT));
                        foundIndex = FindBlockIndex(currBlock.ID, currHitType, ref targetBlock, ref currBlock);
                        direction = INSERT_DIRECTION.INSERT_IN_DIRECT;

                }
                else
                {
                    // Other directions keep the caller's hit type and anchor on currBlock.
                    foundIndex = FindBlockIndex(currBlock.ID, currHitType, ref targetBlock, ref currBlock);
                }
                List<ObjectBase> blockContainer = GetCurrentBlockList(targetBlock);
                // The merge receives the rewritten direction, so right and up hits reach it as
                // indent.
                CombineBehindBlocksInTopBranch(targetBlock, blockContainer, foundIndex, currBlock, block, direction);
                isInsertBlock = true;
            }
            else if (targetBlockInGroup.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
            {
                // When the branch is the last top-level block or the last child of its parent, a
                // right hit places the new block inside the branch. Other hits anchor on currBlock
                // as for normal blocks. IsLastBlock reads the last entry of blocks, so that list
                // must not be empty here.
                if (IsLastBlock(targetBlockInGroup) || IsLastChildBlock(targetBlockInGroup))
                {
                    if (direction == INSERT_DIRECTION.INSERT_RI_DIRECT)
                    {
                        var hitDirection = Utilities.GetDirection(currHitType, true);
                        // InsertBlockInBranch receives the hit's own direction, which decides
                        // between the front and the back of the branch's parts.
                        isInsertBlock = InsertBlockInBranch(targetBlockInGroup as BlockBranchData, block, direction, hitDirection);
                    }
                    else
                    {
                        BlockBase targetBlock = null;
                        int foundIndex = 0;

                        if (direction == INSERT_DIRECTION.INSERT_UP_DIRECT)
                        {
                            currHitType = Utilities.GetHitDownType(Utilities.GetHitType((currBlock as BlockCanvasData).ObjectType, INSERT_DIRECTION.INSERT_IN_DIRECT));
                            foundIndex = FindBlockIndex(currBlock.ID, currHitType, ref targetBlock,ref currBlock);
                            direction = INSERT_DIRECTION.INSERT_IN_DIRECT;
                        }
                        else
                        {
                           foundIndex = FindBlockIndex(currBlock.ID, currHitType, ref targetBlock, ref currBlock);
                        }
                        List<ObjectBase> blockContainer = GetCurrentBlockList(targetBlock);
                        CombineBehindBlocksInTopBranch(targetBlock, blockContainer, foundIndex, currBlock, block, direction);
                        isInsertBlock = true;
                    }
                }
                else
                {
                    // When more blocks follow the branch, a right hit carrying an outlink-handler
                    // block is treated as an indent hit.
                    if (direction == INSERT_DIRECTION.INSERT_RI_DIRECT &&
                        eventObject.IsOutLinkBlockHandler(((block as BlockCanvasData).ObjectType)))
                    {
                        direction = INSERT_DIRECTION.INSERT_IN_DIRECT;
                    }

                    BlockBase findBlock = null;
                    // FindBranchBlockIndex finds the branch's container and index. A null
                    // container means the branch sits in the top-level list.
                    int findIndex = FindBranchBlockIndex(targetBlockInGroup.ID, ref findBlock);
                    if (findBlock == null)
                    {
                        // The merged result lives in the top-level list, so its Parent is cleared.
                        CombineBehindBlocksInTopBranch(null, this.blocks, findIndex, targetBlockInGroup, block, direction).Parent = null;
                        isInsertBlock = true;
                    }
                    else
                    {
                        CombineBehindBlocksInTopBranch(findBlock, findBlock.BlockParts, findIndex, targetBlockInGroup, block, direction);
                        isInsertBlock = true;
                    }
                }
            }
            return isInsertBlock;
        }

        /// <summary>
        /// 在目標底下插入block
        /// </summary>
        /// <param name="blockBranch"></param>
        /// <param name="block"></param>
        /// <param name="direction"></param>
        /// <param name="hitDirection"></param>
        /// <returns></returns>
        private bool InsertBlockInBranch(BlockBranchData blockBranch, BlockBase block, INSERT_DIRECTION direction, INSERT_DIRECTION hitDirection)
        {
            // A down hit puts the block first in the branch's parts; a right direction or an
            // indent hit appends it last. The down check comes first, so a right direction
            // combined with a down hit still inserts at the front. Any other combination leaves
            // the branch unchanged and returns false. Parent is set by hand next to each list
            // edit.
            bool isInsertBlock = false;
            if (hitDirection == INSERT_DIRECTION.INSERT_DN_DIRECT)
            {
                blockBranch.BlockParts.Insert(0, block);
                block.Parent = blockBranch;
                isInsertBlock = true;
            }
            else if (direction == INSERT_DIRECTION.INSERT_RI_DIRECT || hitDirection == INSERT_DIRECTION.INSERT_IN_DIRECT)
            {
                blockBranch.BlockParts.Add(block);
                block.Parent = blockBranch;
                isInsertBlock = true;
            }
            return isInsertBlock;
        }
        #endregion

        #region 處理Branch
        /// <summary>
        /// 是否為此group有第1個物件
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        private bool IsFirstBlcokInGroup(BlockBase block)
        {
            // A top-level block counts as first only at index 0 of blocks. A nested block counts
            // as first at any position inside a branch, but only at index 0 inside any other
            // container. A null block, or a parent with no parts, gives false.
            bool isFind = false;
            if (block != null)
            {
                if (block.Parent == null)
                {
                    if (blocks.Count > 0 && (blocks[0] as BlockBase).ID == block.ID)
                    {
                        isFind = true;
                    }
                }
                else
                {
                    if (block.Parent.BlockParts.Count > 0)
                    {
                        if (block.Parent != null && block.Parent.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                        {
                            isFind = true;
                        }
                        else if ((block.Parent.BlockParts[0] as BlockBase).ID == block.ID)
                        {
                            isFind = true;
                        }
                    }
                }
            }
            return isFind;
        }

        /// <summary>
        /// 下個block, 是否為Branch
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        private bool IsNextBlcokIsBranchBlock(BlockBase block)
        {
            // Returns true only when the block that follows in the same top-level list or
            // continuous group is a branch. A block directly inside a branch has no follower here
            // and gives false.
            bool isNextBranchBlock = false;
            BlockBase blockTemp = FindNextBlockInContinuousBlock(block);
            if (blockTemp != null)
            {
                if (blockTemp.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {
                    isNextBranchBlock = true;
                }
            }

            return isNextBranchBlock;
        }

        /// <summary>
        /// 從proj中直線型的找到下個block
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        private BlockBase FindNextBlockInContinuousBlock(BlockBase block)
        {
            // Siblings are found by ID, either in the top-level list or in a continuous parent.
            // Example: IDs [5, 7, 9] and block 7 give index 1, so the block with ID 9 is returned.
            // Null is returned for a last block, for an ID missing from the list (the index ends
            // at Count), and for any block whose parent is a branch.
            BlockBase foundBlock = null;

            BlockBase parentBlock = block.Parent;
            // 是否為parent的第1層block
            if (block.Parent == null)
            {
                int index = 0;
                foreach (ObjectBase item in blocks)
                {
                    if ((item as BlockBase).ID == block.ID)
                    {
                        break;
                    }
                    index++;
                }
                if (index + 1 < blocks.Count)
                {
                    foundBlock = blocks[index + 1] as BlockBase;
                }
            }
            else if (block.Parent != null && parentBlock.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
            {
                int index = 0;
                foreach (ObjectBase item in parentBlock.BlockParts)
                {
                    if ((item as BlockBase).ID == block.ID)
                    {
                        break;
                    }
                    index++;
                }
                if (index + 1 < parentBlock.BlockParts.Count)
                {
                    foundBlock = parentBlock.BlockParts[index + 1] as BlockBase;
                }
            }

            return foundBlock;
        }

        /// <summary>
        /// 支援block確定是在branch group裡面
        /// </summary>
        /// <param name="currBlock"></param>
        /// <returns></returns>
        private bool IsBlockInBranchGroup(BlockBase currBlock)
        {
            // True when the parent is continuous and the grandparent is a branch, and that branch
            // either has no parent or passes the same test itself, checked by recursion upward.
            // Example: a top-level branch B holding a continuous group C that holds block X gives
            // true. A block directly in the top-level list gives false.
            bool isBlockInBranchGroup = false;
            if (currBlock.Parent != null &&
                currBlock.Parent.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS &&
                currBlock.Parent.Parent != null &&
                currBlock.Parent.Parent.BlockType == BLOCK_TYPE.BLOCK_BRANCH
                )
            {
                if (currBlock.Parent.Parent.Parent == null)
                {
                    isBlockInBranchGroup = true;
                }
                else
                {
                    isBlockInBranchGroup = IsBlockInBranchGroup(currBlock.Parent.Parent);
                }
            }
            return isBlockInBranchGroup;
        }
        #endregion

        #region 插入Block For In/Out Link
        /// <summary>
        /// 在所在的Inlink block中,插入進來的Block OutLink block. in/out link時,比較特別.
        /// </summary>
        /// <param name="currBlock"></param>
        /// <param name="objHitRectType"></param>
        /// <param name="currHitType"></param>
        /// <param name="insertedObjType"></param>
        /// <param name="block"></param>
        /// <returns></returns>
        private bool InsertOutlinkBlockInInLink(BlockBase currBlock, HIT_TYPE objHitRectType, HIT_TYPE currHitType, OBJECT_TYPE insertedObjType, BlockBase block)
        {
            // For right hits, nothing is inserted when the block under the cursor is an outlink
            // handler. Otherwise the block that follows it picks the case.
            bool isInsertBlock = false;
            var insertDirect = Utilities.GetDirection(currHitType, true);
            if (insertDirect == INSERT_DIRECTION.INSERT_RI_DIRECT || Utilities.GetDirection(objHitRectType, true) == INSERT_DIRECTION.INSERT_RI_DIRECT)
            {
                // 指到自己時不插入
                if (!eventObject.IsOutLinkBlockHandler(((currBlock as BlockCanvasData).ObjectType)))
                {
                    var nextBlock = FindNextBlockBaseInSameGroupByInstance(currBlock);
                    // 如果指的位置沒有接著物件
                    if (nextBlock == null)
                    {
                        if (currBlock.Parent == null)
                        {
                            // Only a top-level block gets the new block appended here. For a
                            // nested block the list is left unchanged, and no insertion is
                            // reported.
                            blocks.Add(block);
                            isInsertBlock = true;
                        }
                    }
                    else
                    {
                        if (IsBlockInBranchGroup(currBlock))
                        {
                            if (currBlock.Parent == null)
                            {
                                blocks.Add(block);
                                isInsertBlock = true;
                            }
                        }
                        else
                        {
                            switch (nextBlock.BlockType)
                            {
                                // A following normal block becomes the anchor. A right hit is
                                // first rewritten to that block's indent-down hit.
                                case BLOCK_TYPE.BLOCK_NORMAL:
                                    // 如果指到right, 先將currHitType更新到indent上.
                                    if (insertDirect == INSERT_DIRECTION.INSERT_RI_DIRECT)
                                    {
                                        // 只有Normal, 才需要做換
                                        currHitType = Utilities.GetHitDownType(Utilities.GetHitType(((nextBlock as BlockCanvasData).ObjectType), INSERT_DIRECTION.INSERT_IN_DIRECT));
                                    }
                                    isInsertBlock = InsertOutlinkBlockInUpDown(nextBlock.ID, objHitRectType, currHitType, block, true);
                                    break;
                                case BLOCK_TYPE.BLOCK_BRANCH:
                                    // A following branch takes the new block directly: right or
                                    // indent hits append it to the branch's parts, down hits put
                                    // it first, and up hits insert nothing.
                                    if (insertDirect == INSERT_DIRECTION.INSERT_RI_DIRECT || Utilities.GetDirection(currHitType, true) == INSERT_DIRECTION.INSERT_IN_DIRECT)
                                    {
                                        nextBlock.BlockParts.Add(block);
                                        block.Parent = nextBlock;
                                        isInsertBlock = true;
                                    }
                                    else if (Utilities.GetDirection(currHitType, true) == INSERT_DIRECTION.INSERT_DN_DIRECT)
                                    {
                                        nextBlock.BlockParts.Insert(0, block);
                                        block.Parent = nextBlock;
                                        isInsertBlock = true;
                                    }
                                    break;
                                case BLOCK_TYPE.BLOCK_CONTINUOUS:
                                    // A following continuous group keeps currBlock as the anchor.
                                    isInsertBlock = InsertOutlinkBlockInUpDown(currBlock.ID, objHitRectType, currHitType, block, true);
                                    break;
                            }
                        }
                    }
                }
            }
            else if (insertDirect == INSERT_DIRECTION.INSERT_DN_DIRECT || insertDirect == INSERT_DIRECTION.INSERT_IN_DIRECT)
            {
                // Down and indent hits go through eventObject's validity check first and insert
                // nothing when rejected.
                if (eventObject.IsValidBlockInsertion(this, currBlock, currHitType, (block as BlockCanvasData).ObjectType, false))
                {
                    isInsertBlock = InsertOutlinkBlockInUpDown(currBlock.ID, objHitRectType, currHitType, block, true);
                }
            }
            return isInsertBlock;
        }
        /// <summary>
        /// 確認是否可以插入Inlink, FB + outlink行為null時.
        /// </summary>
        /// <param name="block"></param>
        /// <param name="hitDirection"></param>
        /// <param name="insertDirection"></param>
        /// <returns></returns>
        private bool IsInsertBlockInInlink(BlockBase block, INSERT_DIRECTION hitDirection, INSERT_DIRECTION insertDirection)
        {
            // Starts from true. For a right hit in either the insertion direction or the cursor
            // direction, the check moves to the block after the given one, found by ID. Without a
            // follower, the given block is kept.
            bool isNotInsert = true;
            if (insertDirection == INSERT_DIRECTION.INSERT_RI_DIRECT)
            {
                BlockBase objectTemp = FindNextBlockByUUID(block.ID) as BlockBase;
                if (objectTemp != null)
                {
                    block = objectTemp;
                }
            }
            else if (hitDirection == INSERT_DIRECTION.INSERT_RI_DIRECT)
            {
                BlockBase objectTemp = FindNextBlockByUUID(block.ID) as BlockBase;
                if (objectTemp != null)
                {
                    block = objectTemp;
                }
            }
            // 因為要決定吃掉下一個物件,所以需要修正一下.

            if (eventObject.IsOutLinkBlockHandler(((block as BlockCanvasData).ObjectType)))
            {
                // An outlink-handler block gives false.
                isNotInsert = false;
            }
            else
            {
                // Otherwise IsCheckBlockInInLink judges the block within its top ancestor.
                var topParentBlock = FindTopParentBlock(block);
                var blockId = block.ID;
                isNotInsert = IsCheckBlockInInLink(topParentBlock, block);
            }
            return isNotInsert;
        }
        /// <summary>
        /// 看目前目標的Block是否Outlink.
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        private bool IsOutlinkBranch(BlockBase block)
        {
            // A normal block answers by its own object type. A container returns true as soon as
            // any normal block among its parts, at any depth, is an outlink handler. The loop
            // breaks on the pass after a true result, so later parts cannot reset it. An empty
            // container gives false.
            bool isOutLinkBranch = false;
            // 檢查起始Block
            if (block.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
            {
                isOutLinkBranch = eventObject.IsOutLinkBlockHandler(block.ObjectType);
                return isOutLinkBranch;
            }
            else
            {
                // 檢查這個BlokPart把優先順序換過來.
                foreach (BlockBase item in block.BlockParts)
                {
                    if (isOutLinkBranch == true)
                    {
                        break;
                    }
                    switch (item.BlockType)
                    {
                        case BLOCK_TYPE.BLOCK_NORMAL:
                            {
                                if (eventObject.IsOutLinkBlockHandler(((item as BlockCanvasData).ObjectType)))
                                {
                                    isOutLinkBranch = true;
                                    continue;
                                }
                            }
                            break;
                        case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        case BLOCK_TYPE.BLOCK_BRANCH:
                            isOutLinkBranch = IsOutlinkBranch(item);

                            break;
                    }
                }
            }
            return isOutLinkBranch;
        }
        /// <summary>
        /// 是否為block是InLink, 並在它的最後一個指標.
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        public bool IsBlockInLastBranchInlink(BlockBase block)
        {
            // True when the block's top ancestor is the last top-level block, matched by ID. An
            // empty list gives false.
            bool isTrue = false;
            var topParentBlock = FindTopParentBlock(block);
            if (blocks.Count > 0 && (blocks.Last() as BlockBase).ID ==  topParentBlock.ID)
            {
                isTrue = true;
            }
            return isTrue;
        }

        /// <summary>
        /// 檢查是否為Inlink block
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        public bool IsBlockInBranchInlink(BlockBase block)
        {
            // RefreshBlockParent is called before any Parent link is read below. A top-level block
            // gives false. Otherwise the top ancestor must be a branch, and the answer is true
            // when no normal block inside it is an outlink handler.
            bool isBlockInLink = false;
            // Final Block更新Block Parent
            RefreshBlockParent();
            if (block.Parent != null)
            {
                var topParentBlock = FindTopParentBlock(block);
                if (topParentBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {
                    isBlockInLink = IsBlockInBranchInlink(topParentBlock as BlockBranchData);
                }
            }
            return isBlockInLink;
        }
        /// <summary>
        /// 檢查是否為Inlink branch block
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        private bool IsBlockInBranchInlink(BlockBranchData block)
        {
            // Starts true and turns false at the first normal outlink-handler block found at any
            // depth, after which the loop stops. An empty branch gives true. Each child is cast to
            // its container type, so the matching overload is chosen at compile time.
            bool isBlockInLink = true;
            foreach (BlockBase item in block.BlockParts)
            {
                if (isBlockInLink == false)
                {
                    break;
                }
                switch (item.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        {
                            if (eventObject.IsOutLinkBlockHandler(((item as BlockCanvasData).ObjectType)))
                            {
                                isBlockInLink = false;
                            }
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        isBlockInLink = IsBlockInBranchInlink(item as BlockContinuousData);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        isBlockInLink = IsBlockInBranchInlink(item as BlockBranchData);
                        break;
                }
            }
            return isBlockInLink;
        }

        /// <summary>
        /// 檢查是否為Inlink branch block
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        private bool IsBlockInBranchInlink(BlockContinuousData block)
        {
            // Performs the same walk as the branch overload, for a continuous group; the two
            // overloads call each other for nested containers. Example: a group holding a normal
            // block and a branch whose only child is an outlink handler returns false.
            bool isBlockInLink = true;
            foreach (BlockBase item in block.BlockParts)
            {
                if (isBlockInLink == false)
                {
                    break;
                }
                switch (item.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        {
                            if (eventObject.IsOutLinkBlockHandler(((item as BlockCanvasData).ObjectType)))
                            {
                                isBlockInLink = false;
                            }
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        isBlockInLink = IsBlockInBranchInlink(item as BlockContinuousData);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        isBlockInLink = IsBlockInBranchInlink(item as BlockBranchData);
                        break;
                }
            }
            return isBlockInLink;
        }

        /// <summary>
        /// 檢查某Parent裡面的Blcok是否為Inlink
        /// </summary>
        /// <param name="topParentBlock"></param>
        /// <param name="block"></param>
        /// <returns></returns>
        private bool IsBlockInInlink(BlockBase topParentBlock, BlockBase block)
        {
            // Performs the same check on a general container: the result is true unless some
            // normal block at any depth under topParentBlock is an outlink handler.
            bool isBlockInLink = true;
            // 檢查這個BlokPart把優先順序換過來.
            foreach (BlockBase item in topParentBlock.BlockParts)
            {
                if (isBlockInLink == false)
                {
                    break;
                }
                switch (item.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        {
                            if (eventObject.IsOutLinkBlockHandler(((item as BlockCanvasData).ObjectType)))
                            {
                                isBlockInLink = false;
                            }
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        isBlockInLink = IsBlockInInlink(item, block);
                        break;
                }
            }
            return isBlockInLink;
        }
        /// <summary>
        /// 找到Block在指定集合中所屬的上層Block
        /// </summary>
        /// <param name="blocks"></param>
        /// <param name="block"></param>
        /// <returns></returns>
        private BlockBase FindTopParentBlock(List<ObjectBase> blocks, BlockBase block)
        {
            // Climbs Parent links until it reaches a block whose ID is directly in the given list,
            // and returns that ancestor. The block must lie in the list or below one of its items,
            // because the climb has no other stop.
            BlockBase findBlock = null;
            if (IsListContainsBlock(blocks, block.ID))
            {
                findBlock = block;
            }
            else
            {
                findBlock = FindTopParentBlock(blocks, block.Parent);
            }
            return findBlock;
        }

        /// <summary>
        /// 是否在存在["現有Block集合"]中
        /// </summary>
        /// <param name="blocks"></param>
        /// <param name="blockID"></param>
        /// <returns></returns>
        private bool IsListContainsBlock(List<ObjectBase> blocks, long blockID)
        {
            // Compares by ID, not by reference, and stops at the first match. An empty list gives
            // false.
            bool isListContainsblock = false;
            foreach (var item in blocks)
            {
                if ((item as BlockBase).ID == blockID)
                {
                    isListContainsblock = true;
                    break;
                }
            }

            return isListContainsblock;
        }

        /// <summary>
        /// 找到Block的最上層Parent.
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        private BlockBase FindTopParentBlock(BlockBase block)
        {
            // Follows Parent links to the root. A block with no parent is its own top.
            BlockBase findBlock = null;
            if (block.Parent == null)
            {
                findBlock = block;
            }
            else
            {
                findBlock = FindTopParentBlock(block.Parent);
            }
            return findBlock;
        }

        #endregion

        #region 插入指定最後一個位置
        /// <summary>
        /// 儲存物件到定義好的最後一個位置,沒有檢查.
        /// </summary>
        /// <returns></returns>
        private bool InsertBlockToLastDefaultPosition(OBJECT_TYPE insertedObjType, BlockBase block, BlockBase lastBlock = null)
        {
            // The tail block defaults to LastBlock(), and with no tail the block is appended at
            // top level. A normal tail accepts the block at its default hit type only when
            // eventObject allows that hit for the object type. A continuous tail inserts nothing
            // and returns false.
            bool isInsertBlock = false;
            if (lastBlock == null)
            {
                lastBlock = LastBlock();
            }
            if (lastBlock == null)
            {
                block.Parent = null;
                blocks.Add(block);
                isInsertBlock = true;
            }
            else
            {
                if (lastBlock.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
                {
                    // 決定需要插入的HitType.
                    HIT_TYPE hitType = DefaultHitType(lastBlock);
                    if (eventObject.IsValidNetworkTailInsertion(hitType, insertedObjType))
                    {
                        block.Parent = null;
                        InsertBlock(lastBlock.ID, hitType, block);
                        isInsertBlock = true;
                    }
                }
                else if (lastBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {
                    // Note: for delayed to Timer, RTO , 如果此系列FB block是Outlink, 請注意
                    UpdateCompilerInfoWithInOutLink();

                    // The in/out link state is updated before IsOutLink is read. An outlink branch
                    // anchors the new block on the last child block, gated by the same tail check.
                    // Any other branch gets the new block appended after it at top level.
                    if ((lastBlock as BlockBranchData).IsOutLink)
                    {
                        BlockBase targetBlock = LastChildBlock();
                        // 決定需要插入的HitType.
                        HIT_TYPE hitType = DefaultHitType(targetBlock);
                        if (eventObject.IsValidNetworkTailInsertion(hitType, insertedObjType))
                        {
                            block.Parent = null;
                            InsertBlock(targetBlock.ID, hitType, block);
                            isInsertBlock = true;
                        }
                    }
                    else
                    {
                        // lastBlock不往下指.
                        block.Parent = null;
                        blocks.Add(block);
                        isInsertBlock = true;
                    }

                }
            }
            return isInsertBlock;
        }
        #endregion

        #region Track/Indicator methods
        /// <summary>
        /// Compares the block's ID with the last top-level entry. blocks must not be empty.
        /// </summary>
        private bool IsLastBlock(BlockBase block)
        {
            if (block.ID == (blocks[blocks.Count - 1] as BlockBase).ID)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 是否為最後使用block
        /// </summary>
        /// <param name="blockID"></param>
        /// <returns></returns>
        public bool IsLastEndTopBlock(long blockID)
        {
            // With no blocks, any ID counts as last. If FindLastBlock finds a block, only its ID
            // matches. Otherwise the last child top block of the last top-level block decides, and
            // a null result gives false.
            if (blocks.Count == 0)
            {
                return true;
            }
            bool isIs = false;

            // 是否有outlinkBlock
            BlockBase outLinkBlock = FindLastBlock() as BlockBase;
            if (outLinkBlock != null)
            {
                if (blockID == outLinkBlock.ID)
                {
                    isIs = true;
                }
            }
            else
            {
                var blockBase = blocks[blocks.Count - 1] as BlockBase;
                var lastChild = FindLastChildTopBlock(blockBase);
                if (lastChild != null)
                {
                    if (blockID == lastChild.ID)
                    {
                        isIs = true;
                    }
                }
            }
            return isIs;
        }
        /// <summary>
        /// The list must not be empty; only the ID of its last entry is compared.
        /// </summary>
        private bool IsLastEndBlockInHorizentalList(List<ObjectBase> blockList, BlockCanvasData block)
        {
            if ((blockList[blockList.Count - 1] as BlockBase).ID == block.ID)
                return true;
            return false;
        }
        /// <summary>
        /// 是否為最後使用block.顯示時要用
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        public bool IsLastEndBlockInHorizentalList(BlockCanvasData block)
        {
            // With no blocks, any block counts. Otherwise the block must be the network's last end
            // block and sit at top level or inside a continuous group. A last block placed
            // directly inside a branch gives false.
            if (blocks.Count == 0)
            {
                return true;
            }
            bool isIs = false;
            isIs = IsLastEndBlock(block.ID);
            if (isIs)
            {
                // 是否在top layer
                if (block.Parent == null || block.Parent.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                {
                    isIs = true;
                }
                else
                {
                    isIs = false;
                }
            }
            return isIs;
        }

        /// <summary>
        /// 是否為最後使用block.是給Split使用,因為不會有顯示require....
        /// </summary>
        /// <param name="blockID"></param>
        /// <returns></returns>
        public bool IsLastEndBlock(long blockID)
        {
            // Only the last top-level block is examined. A normal one matches by ID, a branch
            // answers through its own IsLastEndBlock, and a continuous one gives false. An empty
            // network gives true for any ID.
            if (blocks.Count == 0)
            {
                return true;
            }
            bool isLast = false;
            var lastBlock = blocks[blocks.Count - 1] as BlockBase;

            switch (lastBlock.BlockType)
            {
                case BLOCK_TYPE.BLOCK_NORMAL:
                    if (lastBlock.ID == blockID)
                    {
                        isLast = true;
                    }
                    break;
                case BLOCK_TYPE.BLOCK_BRANCH:
                    isLast = lastBlock.IsLastEndBlock(blockID);
                    break;
            }
            return isLast;
        }
        /// <summary>
        /// 該Branch Block是否為此Branch container屬的最後一個物件.
        /// Note:有可能選到hit的物件為indent, 而"被插入的那個物件"為該Branch的最後一個.
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        private bool IsLastChildBlock(BlockBase block)
        {
            // True when the block is the last entry of its parent's parts. A top-level block gives
            // false; IsLastBlock covers that case instead.
            bool isLast = false;
            if (block.Parent != null && block.ID == (block.Parent.BlockParts[block.Parent.BlockParts.Count - 1] as BlockBase).ID)
            {
                isLast = true;
            }
            return isLast;
        }
        #endregion
        #region Network level functions
        /// <summary>
        /// 此block是否可以被此類別inlink. false為不可以
        /// </summary>
        /// <param name="currBlock"></param>
        /// <param name="hitType"></param>
        /// <param name="commandType"></param>
        /// <param name="rules"></param>
        /// <param name="excludeObjID">忽略(目前拉移的)block</param>
        public bool IsValidBlockInsertion(BlockBase currBlock, HIT_TYPE hitType, OBJECT_TYPE commandType, IGraphicProgEditingRules rules, long excludeObjID = 0)
        {
            // Walks the top-level blocks in order and stops after the first one that accepts.
            // blockIndex is 1-based after its increment, so blockIndex < Blocks.Count tells a
            // normal block whether more top-level blocks follow it. Example: with three blocks, a
            // normal one at position 3 gives 3 < 3, which is false.
            bool isValid = false;

            int blockIndex = 0;

            foreach (BlockBase each in Blocks)
            {
                if (isValid)
                {
                    break;
                }
                blockIndex++;
                switch (each.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        {
                            var isLastBlock = IsLastBlock(each as BlockBranchData);
                            // Branch-specific rejection rules apply only when the branch has a
                            // close branch; otherwise null is passed in their place.
                            if ((each as BlockBranchData).IsExistCloseBranch)
                            {
                                isValid = each.IsValidBlockInsertion(currBlock, hitType, commandType,
                                    rules.AllowInsertionRules, rules.RejectGeneralRules, rules.RejectBranchRules, true, excludeObjID, isLastBlock);
                            }
                            else
                            {
                                isValid = each.IsValidBlockInsertion(currBlock, hitType, commandType,
                                    rules.AllowInsertionRules, rules.RejectGeneralRules, null, true, excludeObjID, isLastBlock);
                            }
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        // Continuous groups always receive the branch rules and false as their
                        // last-block flag.
                        isValid = each.IsValidBlockInsertion(currBlock, hitType, commandType,
                        rules.AllowInsertionRules, rules.RejectGeneralRules, rules.RejectBranchRules, true, excludeObjID, false);
                        break;
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        {
                            // A normal block answers only when it is the block under the cursor
                            // and not the excluded dragged one. It then looks among its parts for
                            // a hit-direction object whose HitType equals the requested hit, and
                            // accepts when that hit passes the rules.
                            if ((each as BlockCanvasData).ID != excludeObjID && currBlock.ID == (each as BlockCanvasData).ID)
                            {
                                foreach (var objHitDirection in each.BlockParts)
                                {
                                    if (objHitDirection.ObjectType == OBJECT_TYPE.OBJ_HIT_DIRECTION && hitType == (objHitDirection as ObjHitDirection).HitType)
                                    {
                                        if (each.IsValidInsertion((
                                            objHitDirection as ObjHitDirection).HitType, commandType, rules.AllowInsertionRules,
                                        rules.RejectGeneralRules, null, blockIndex < Blocks.Count, IsLastBlock(each)))
                                        {
                                            isValid = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                }
            }
            return isValid;
        }
        #endregion
    }
}
