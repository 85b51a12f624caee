/*
 * Inserts and pastes blocks into the network's block tree. The top-level Blocks list holds normal
 * blocks and branch or continuous containers; a container's children sit in BlockParts and point
 * back to it through Parent. The entry points InsertBlock, PasteBlocks and PasteBlocksOnTail find
 * a target by ID or by position index. They pass the work to horizontal, bottom or branch helpers,
 * which splice lists in place and wrap neighbours into new continuous or branch containers where
 * needed. A block counts as outlink when eventObject.IsOutLinkBlockHandler accepts its ObjectType,
 * and much of the branching keeps outlink blocks at the right-hand end of a row. Refused
 * placements are reported through eventObject.OnSendInvalidInputNotificationHandler, and each
 * method returns whether it changed the tree.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Linq;

using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

using PelreLin.DranoVel.UIFramework;


namespace PelreLin.DranoVel.Programming.Model
{
    public partial class NetworkCanvasData : IGraphicLangAddressUsages, INetwork, IBoundary, IMonitorEventObject, INumberOfDecimalPlaceEventObject
    {
        /// <summary>
        /// Places one block relative to the hit object, choosing a path by hit type. Middle-top and
        /// middle-left hits go between branch parts; top, node and bottom hits, or an empty
        /// network, add near the end of Blocks; any other hit works around the block with that ID.
        /// currHitType is passed by ref because it is rewritten along the way, and the caller sees
        /// the final value. A notification is raised only when isInvalidInput is set, so some
        /// refusals return false silently.
        /// </summary>
        private bool InsertBlock(long currHitObjID, ref HIT_TYPE currHitType, OBJECT_TYPE insertedObjType, BlockBase block, List<int> posIndexList = null)
        {
            bool isInsert = false;
            bool isInvalidInput = false;
            // Message sent with the notification. It stays empty except for the inlink-branch
            // refusal below.
            string exception = string.Empty;

            // MIDDLE and MIDDLE_BOTTOM are folded into BOTTOM before dispatch, so they take the
            // near-tail path further down.
            if (currHitType == HIT_TYPE.MIDDLE || currHitType == HIT_TYPE.MIDDLE_BOTTOM)
            {
                currHitType = HIT_TYPE.BOTTOM;
            }
            if (currHitType == HIT_TYPE.MIDDLE_TOP || currHitType == HIT_TYPE.MIDDLE_LEFT)
            {
                // The hit ID is first tried as a branch ID. If that fails, posIndexList locates
                // the branch by position instead.
                IObject findBranchBlock = FindBranchBlockByUUID(currHitObjID);
                if (findBranchBlock != null)
                {
                    isInsert = InsertBlockBetweenBranchBlocks(currHitObjID, currHitType, insertedObjType, block);
                }
                else
                {
                    findBranchBlock = FindBlockByIndexList(posIndexList);
                    if (findBranchBlock != null)
                    {
                        isInsert = InsertBlockBetweenBranchBlocks(findBranchBlock.ID, currHitType, insertedObjType, block);
                    }
                    else
                    {
                        isInvalidInput = true;
                    }
                }
                // Any failure of InsertBlockBetweenBranchBlocks, including the branch-not-found
                // case, ends up flagged invalid here because isInsert is still false.
                isInvalidInput = !isInsert;
            }
            else if (IsEmptyContent() || currHitType == HIT_TYPE.TOP || currHitType == HIT_TYPE.NODE || currHitType == HIT_TYPE.BOTTOM)
            {
                // This path ignores currHitObjID and works from the last top-level block.
                var findLastBlock = LastBlock();
                if (findLastBlock == null)
                {
                    // With no last block, the new block becomes the only content of Blocks.
                    Blocks.Add(block);
                    isInsert = true;
                }
                else if (findLastBlock.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
                {
                    var findLastBlockCanvas = findLastBlock as BlockCanvasData;
                    // When the tail block is outlink, a new non-outlink block goes just before it
                    // so the tail stays last. A new outlink block is handed to the three-argument
                    // InsertBlock with a MOVE_TOP hit type on the tail. If the tail is a read-only
                    // coil, nothing is inserted and false is returned without a notification.
                    if (eventObject.IsOutLinkBlockHandler(findLastBlockCanvas.ObjectType))
                    {
                        if (eventObject.IsOutLinkBlockHandler((block as BlockCanvasData).ObjectType))
                        {
                            if (!((findLastBlockCanvas.ObjectType == OBJECT_TYPE.COIL) &&
                                ((findLastBlockCanvas.FindBlockShapePart() as ObjCoil).IsReadOnly)))
                            {
                                currHitType = Utilities.GetHitType((findLastBlock as BlockCanvasData).ObjectType, INSERT_DIRECTION.MOVE_TOP);
                                InsertBlock(findLastBlock.ID, currHitType, block);
                                isInsert = true;
                            }
                        }
                        else
                        {
                            // Example: Blocks = [A, Out] becomes [A, new, Out].
                            Blocks.Insert(Blocks.Count - 1, block);
                            isInsert = true;
                        }
                    }
                    else
                    {
                        // A non-outlink tail lets the new block be appended after it, whatever the
                        // new block's type.
                        Blocks.Add(block);
                        isInsert = true;
                    }
                }
                else if (findLastBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {
                    // Outlink state of the branches is recomputed before IsTopOutlinkBranch is
                    // read, so the flag reflects the current Blocks.
                    RefreshOutlinkBranchState(Blocks);
                    if ((findLastBlock as BlockBranchData).IsTopOutlinkBranch)
                    {
                        // An outlink block joins the top branch through InsertBlockInBranch. Any
                        // other block is placed just before the branch, so the branch stays last.
                        if (eventObject.IsOutLinkBlockHandler((block as BlockCanvasData).ObjectType))
                        {
                            isInsert = InsertBlockInBranch(findLastBlock as BlockBranchData, block, INSERT_DIRECTION.MOVE_TOP, INSERT_DIRECTION.MOVE_TOP);
                        }
                        else
                        {
                            Blocks.Insert(Blocks.Count - 1, block);
                            isInsert = true;
                        }
                    }
                    else
                    {
                        // When the tail branch is not a top outlink branch, the block is appended
                        // after it regardless of its type.
                        Blocks.Add(block);
                        isInsert = true;
                    }
                }
            }
            else
            {
                // The remaining hit types work around the block with the hit ID. If that block is
                // not found, isOperationValid becomes false and the method returns false with no
                // notification.
                var findCurrBlock = FindBlockByUUID(currHitObjID) as BlockBase;

                bool isOperationValid = true;
                bool isOutlinkCloseBranch = false;

                if (findCurrBlock != null)
                {
                    // True when the hit block sits directly inside a branch. It is passed on to
                    // InsertBlockInOutLink at the end.
                    isOutlinkCloseBranch = ((findCurrBlock.Parent != null && findCurrBlock.Parent.BlockType == BLOCK_TYPE.BLOCK_BRANCH) ? true : false);

                    // An outlink block is checked against where the hit block sits. Inside the
                    // last branch's inlink it is allowed. Inside another branch inlink it is
                    // refused with a localized message. Elsewhere it is refused only when the next
                    // block in the same group is a read-only coil.
                    if (eventObject.IsOutLinkBlockHandler((block as BlockCanvasData).ObjectType))
                    {
                        if (IsBlockInLastBranchInlink(findCurrBlock))
                        {
                            isOperationValid = true;
                        }
                        else if (IsBlockInBranchInlink(findCurrBlock))
                        {
                            isInvalidInput = true;
                            // The message key is resolved through the language manager, and the
                            // resulting text is sent with the notification at the end.
                            exception = UIFrameworkManager.LanguageManager.GetString("PRG_E_LD_API_Insert_Position");
                            isOperationValid = false;
                        }
                        else
                        {
                            var findNext = FindNextBlockBaseInSameGroupByInstance(findCurrBlock);
                            // Only a read-only coil as the next block refuses the insertion here;
                            // any other next block leaves it valid.
                            if (findNext.BlockType == BLOCK_TYPE.BLOCK_NORMAL &&
                               ((findNext as BlockCanvasData).ObjectType == OBJECT_TYPE.COIL) &&
                               ((((findNext as BlockCanvasData).FindBlockShapePart()) as ObjCoil).IsReadOnly))
                            {
                                isOperationValid = false;
                            }
                            else
                            {
                                isOperationValid = true;
                            }
                        }
                    }
                    // Runs after the outlink checks and can override them: inside a close branch,
                    // an outlink type is refused and flagged. This check tests insertedObjType,
                    // while the checks above read the block's own ObjectType.
                    if (IsBlockInCloseBranch(findCurrBlock))
                    {
                        if (eventObject.IsOutLinkBlockHandler(insertedObjType))
                        {
                            isInvalidInput = true;
                            isOperationValid = false;
                        }
                    }
                }
                else
                {
                    isOperationValid = false;
                }

                if (isOperationValid)
                {
                    // IsInsertBlockInInlink decides, from the directions of the HitObjType
                    // property and of currHitType, which of the two strategies below is used.
                    if (IsInsertBlockInInlink(findCurrBlock, Utilities.GetDirection(HitObjType), Utilities.GetDirection(currHitType)))
                    {
                        // With a single top-level block, an outlink block is simply appended. A
                        // non-outlink block must pass IsValidBlockInsertion before it goes through
                        // the three-argument InsertBlock. If validation fails, isInsert stays
                        // false and nothing is reported.
                        if (Blocks.Count == 1)
                        {
                            if (eventObject.IsOutLinkBlockHandler((block as BlockCanvasData).ObjectType))
                            {
                                Blocks.Add(block);
                                isInsert = true;
                            }
                            else if (eventObject.IsValidBlockInsertion(this, findCurrBlock, currHitType, (block as BlockCanvasData).ObjectType, false))
                            {
                                InsertBlock(findCurrBlock.ID, currHitType, block);
                                isInsert = true;
                            }
                        }
                        else
                        {
                            // With more than one top-level block, outlink blocks go through
                            // InsertOutlinkBlockInLink, which receives both HitObjType and
                            // currHitType.
                            if (eventObject.IsOutLinkBlockHandler((block as BlockCanvasData).ObjectType))
                            {
                                isInsert = InsertOutlinkBlockInLink(findCurrBlock, HitObjType, currHitType, insertedObjType, block);
                            }
                            else if (eventObject.IsValidBlockInsertion(this, findCurrBlock, currHitType, (block as BlockCanvasData).ObjectType, false))
                            {
                                InsertBlock(findCurrBlock.ID, currHitType, block);
                                isInsert = true;
                            }
                        }
                    }
                    else
                    {
                        OBJECT_TYPE findCurrBlockType = (findCurrBlock as BlockCanvasData).ObjectType;
                        // A non-outlink block dropped to the right of an outlink block is
                        // redirected to that block's left side, so the outlink block keeps the end
                        // position. The rewritten currHitType reaches the caller through ref.
                        if (eventObject.IsOutLinkBlockHandler(findCurrBlockType) && !eventObject.IsOutLinkBlockHandler(insertedObjType) &&
                            Utilities.GetDirection(currHitType) == INSERT_DIRECTION.MOVE_RIGHT)
                        {
                            currHitType = Utilities.GetHitType(findCurrBlockType, INSERT_DIRECTION.MOVE_LEFT);
                        }
                        // currHitType is passed by ref here too, so any change
                        // InsertBlockInOutLink makes also reaches this method's caller.
                        isInsert = InsertBlockInOutLink(findCurrBlock, ref currHitType, insertedObjType, block, isOutlinkCloseBranch);
                    }
                }
            }

            // The notification is sent once, at the end. Its message is empty unless the
            // inlink-branch refusal set it.
            if (isInvalidInput)
            {
                eventObject.OnSendInvalidInputNotificationHandler(exception);
            }
            return isInsert;
        }

        /// <summary>
        /// Appends all given blocks to the end of Blocks without any outlink or type check, and
        /// always returns true.
        /// </summary>
        public bool PasteBlocksOnTail(List<ObjectBase> insertBlocks)
        {
            bool isInsert = true;
            Blocks.AddRange(insertBlocks);
            return isInsert;
        }

        /// <summary>
        /// Pastes at a top-level index taken from a one-element posIndexList. A null list or any
        /// other length returns false, and this method sends no notification for it.
        /// </summary>
        private bool InsertBlocksInPosIndexs(List<ObjectBase> insertBlocks, List<int> posIndexList, INSERT_DIRECTION direction)
        {
            bool isInsert = false;

            if (posIndexList != null && posIndexList.Count == 1)
            {
                int blockCount = posIndexList[0];

                // For a horizontal paste, LEFT inserts at the index and anything else inserts
                // after it, falling back to append when the index is past the end. Example with 3
                // blocks: LEFT at 1 uses slot 1, RIGHT at 1 uses slot 2, RIGHT at 2 uses slot 3
                // (the end), and RIGHT or LEFT at 5 appends.
                if (direction == INSERT_DIRECTION.MOVE_LEFT || direction == INSERT_DIRECTION.MOVE_RIGHT)
                {
                    if (direction == INSERT_DIRECTION.MOVE_LEFT && blockCount <= Blocks.Count)
                    {
                        Blocks.InsertRange(blockCount, insertBlocks);
                        isInsert = true;
                    }
                    else if ((blockCount + 1) <= Blocks.Count)
                    {
                        Blocks.InsertRange(blockCount + 1, insertBlocks);
                        isInsert = true;
                    }
                    else
                    {
                        Blocks.AddRange(insertBlocks);
                        isInsert = true;
                    }
                }
                else if (direction == INSERT_DIRECTION.MOVE_BOTTOM || direction == INSERT_DIRECTION.MOVE_TOP)
                {
                    // For a vertical paste, an index equal to Count appends. An index inside the
                    // list places the blocks below the normal or branch block there. An index past
                    // the end returns false.
                    if (blockCount <= Blocks.Count)
                    {
                        if (blockCount == Blocks.Count)
                        {
                            Blocks.InsertRange(blockCount, insertBlocks);
                            isInsert = true;
                        }
                        else
                        {
                            // A continuous block at this index matches neither case below and
                            // leaves isInsert false.
                            var posBlockBlock = Blocks[blockCount] as BlockBase;

                            if (posBlockBlock.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
                            {
                                isInsert = InsertBlocksInBlockBottom(posBlockBlock as BlockCanvasData, insertBlocks);
                            }
                            else if (posBlockBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                            {
                                isInsert = InsertBlocksInBranchBottom(posBlockBlock as BlockBranchData, insertBlocks);
                            }
                        }
                    }
                }
            }

            return isInsert;
        }

        /// <summary>
        /// Public paste entry point. Targets are resolved in this order: a single normal block
        /// aimed at a branch, then a one-element posIndexList, then a block by ID (left, right or
        /// bottom), then a branch by ID or by posIndexList (right or bottom). Directions that are
        /// not handled for the chosen target fall through with false. Any false result sends an
        /// empty-message notification, in addition to any the helpers already sent.
        /// </summary>
        public bool PasteBlocks(long currBlockID, INSERT_DIRECTION direction, List<ObjectBase> insertBlocks, List<int> posIndexList = null)
        {
            bool isInsert = false;

            // Only a single normal block that does not target an element is treated as a branch
            // insertion. Several blocks, or a branch, fall through to the general paths.
            if (insertBlocks.Count == 1 && (insertBlocks[0] as BlockBase).BlockType == BLOCK_TYPE.BLOCK_NORMAL && FindBlockByUUID(currBlockID) == null)
            {
                // The branch is looked up by ID first, then by position. If both lookups fail,
                // isInsert stays false.
                IObject findInsertParent = FindBranchBlockByUUID(currBlockID);
                if (findInsertParent == null)
                {
                    findInsertParent = FindBlockByIndexList(posIndexList);
                }
                if (findInsertParent != null)
                {
                    BlockBranchData branchBlock = findInsertParent as BlockBranchData;
                    if (direction == INSERT_DIRECTION.MOVE_LEFT || direction == INSERT_DIRECTION.MOVE_RIGHT)
                    {
                        isInsert = InsertBlockInBranchHorizontalDirection(branchBlock, insertBlocks[0] as BlockCanvasData, direction);
                    }
                    else if (direction == INSERT_DIRECTION.MOVE_BOTTOM || direction == INSERT_DIRECTION.MOVE_TOP)
                    {
                        isInsert = InsertBlockInBranchVerticalDirection(branchBlock, insertBlocks[0] as BlockCanvasData, direction);
                    }
                }
            }
            else if (posIndexList != null && posIndexList.Count == 1)
            {
                // The single index addresses Blocks directly, so a position paste only ever lands
                // at top level.
                isInsert = InsertBlocksInPosIndexs(insertBlocks, posIndexList, direction);
            }
            else
            {
                // The ID is looked up with FindBlockByUUID and the result is used as
                // BlockCanvasData. LEFT and RIGHT go beside it, BOTTOM goes below it, and TOP is
                // not handled.
                var findInsertParent = FindBlockByUUID(currBlockID);
                if (findInsertParent != null)
                {
                    BlockCanvasData block = findInsertParent as BlockCanvasData;

                    if (direction == INSERT_DIRECTION.MOVE_LEFT || direction == INSERT_DIRECTION.MOVE_RIGHT)
                    {
                        isInsert = InsertBlocksInBlockHorizontalDirection(block, insertBlocks, direction);
                    }
                    else if (direction == INSERT_DIRECTION.MOVE_BOTTOM)
                    {
                        isInsert = InsertBlocksInBlockBottom(block, insertBlocks);
                    }
                }
                else
                {
                    findInsertParent = FindBranchBlockByUUID(currBlockID);
                    if (findInsertParent == null)
                    {
                        findInsertParent = FindBlockByIndexList(posIndexList);
                    }
                    if (findInsertParent != null)
                    {
                        var block = findInsertParent as BlockBranchData;

                        // Only RIGHT and BOTTOM are handled for a branch target.
                        if (direction == INSERT_DIRECTION.MOVE_RIGHT)
                        {
                            isInsert = InsertBlocksInBranchRight(block, insertBlocks, INSERT_DIRECTION.MOVE_RIGHT);
                        }
                        else if (direction == INSERT_DIRECTION.MOVE_BOTTOM)
                        {
                            isInsert = InsertBlocksInBranchBottom(block, insertBlocks);
                        }
                    }
                }
            }

            if (!isInsert)
            {
                eventObject.OnSendInvalidInputNotificationHandler(string.Empty);
            }

            return isInsert;
        }

        private bool InsertBlockInBlockRight(BlockCanvasData currBlock, BlockCanvasData insertBlock)
        {
            // Single-block wrapper that pastes to the right of currBlock.
            return InsertBlocksInBlockHorizontalDirection(currBlock, new List<ObjectBase>() { insertBlock }, INSERT_DIRECTION.MOVE_RIGHT);
        }

        /// <summary>
        /// Inserts blocks left or right of currBlock within the list GetCurrentBlockList returns
        /// for its parent. The rules depend on whether currBlock is outlink and whether the
        /// inserted set contains an outlink block. With neither, either side is allowed. With an
        /// outlink currBlock, only the left side is allowed. With outlink inserted blocks, only the
        /// right side is allowed, and at top or continuous level only after the list's last block
        /// outside a close branch. An empty set returns false silently.
        /// </summary>
        private bool InsertBlocksInBlockHorizontalDirection(BlockCanvasData currBlock, List<ObjectBase> insertBlocks, INSERT_DIRECTION direction = INSERT_DIRECTION.MOVE_RIGHT)
        {
            if (insertBlocks.Count == 0)
            {
                return false;
            }
            bool isInsert = false;
            bool isInvalidInput = false;

            var currParent = currBlock.Parent;
            var blockList = GetCurrentBlockList(currParent);

            bool isExistOutlinkBlocksList = IsOutlinkBlockExisted(insertBlocks);
            // currBlock is wrapped in a one-element list so the same recursive outlink check can
            // be reused.
            bool isExistOutlinkBlocksNext = IsOutlinkBlockExisted(new List<ObjectBase>() { currBlock });
            if (currParent == null)
            {
                if (!isExistOutlinkBlocksNext && !isExistOutlinkBlocksList)
                {
                    // At top level the blocks are spliced straight into blockList, at currBlock's
                    // index for LEFT and at the next index otherwise.
                    int blockIdx = FindBlockIndex(blockList, currBlock);
                    if (direction == INSERT_DIRECTION.MOVE_LEFT)
                    {
                        blockList.InsertRange(blockIdx, insertBlocks);
                    }
                    else
                    {
                        blockList.InsertRange((blockIdx + 1), insertBlocks);
                    }
                    isInsert = true;
                }
                else if (isExistOutlinkBlocksNext && !isExistOutlinkBlocksList)
                {
                    int blockIdx = FindBlockIndex(blockList, currBlock);
                    if (direction == INSERT_DIRECTION.MOVE_LEFT)
                    {
                        blockList.InsertRange(blockIdx, insertBlocks);
                        isInsert = true;
                    }
                    else
                    {
                        isInvalidInput = true;
                    }
                }
                else if (!isExistOutlinkBlocksNext && IsLastEndBlockInHorizentalList(blockList, currBlock) && !IsBlockInCloseBranch(currBlock))
                {
                    if (direction == INSERT_DIRECTION.MOVE_LEFT)
                    {
                        isInvalidInput = true;
                    }
                    else
                    {
                        int blockIdx = FindBlockIndex(blockList, currBlock);
                        blockList.InsertRange((blockIdx + 1), insertBlocks);
                        isInsert = true;
                    }
                }
                else
                {
                    isInvalidInput = true;
                }
            }
            else
            {
                // Inside a branch, the blocks are not spliced into the branch's parts. currBlock
                // is replaced at its index by a new continuous block built from currBlock and the
                // inserted blocks, with direction passed on and Parent set to the branch. Example:
                // parts [X, Y] with currBlock Y become [X, C], where C is built from Y and the
                // inserted blocks. A parent of any other type leaves isInsert false with no
                // notification.
                switch (currParent.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        {
                            int blockIdx = FindBlockIndex(blockList, currBlock);

                            if (!isExistOutlinkBlocksNext && !isExistOutlinkBlocksList)
                            {
                                var createBlock = CreateContinuousBlock(currBlock, insertBlocks, direction);
                                createBlock.Parent = currParent;
                                // Calling RemoveAt then Insert at the same index keeps the
                                // replaced block's position in the branch.
                                blockList.RemoveAt(blockIdx);
                                blockList.Insert(blockIdx, createBlock);
                                isInsert = true;
                            }
                            else if (isExistOutlinkBlocksNext && !isExistOutlinkBlocksList)
                            {
                                if (direction == INSERT_DIRECTION.MOVE_LEFT)
                                {
                                    var createBlock = CreateContinuousBlock(currBlock, insertBlocks, direction);
                                    createBlock.Parent = currParent;
                                    blockList.RemoveAt(blockIdx);
                                    blockList.Insert(blockIdx, createBlock);
                                    isInsert = true;
                                }
                                else
                                {
                                    isInvalidInput = true;
                                }
                            }
                            else if (!isExistOutlinkBlocksNext && isExistOutlinkBlocksList && !IsBlockInCloseBranch(currBlock))
                            {
                                if (direction == INSERT_DIRECTION.MOVE_LEFT)
                                {
                                    isInvalidInput = true;
                                }
                                else
                                {
                                    var createBlock = CreateContinuousBlock(currBlock, insertBlocks, direction);
                                    createBlock.Parent = currParent;
                                    blockList.RemoveAt(blockIdx);
                                    blockList.Insert(blockIdx, createBlock);
                                    isInsert = true;
                                }
                            }
                            else
                            {
                                isInvalidInput = true;
                            }
                        }
                        break;
                    // Within a continuous block, the blocks are spliced directly into its parts
                    // under the same rules as at top level.
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        {
                            int blockIdx = FindBlockIndex(blockList, currBlock);

                            if (!isExistOutlinkBlocksNext && !isExistOutlinkBlocksList)
                            {
                                if (direction == INSERT_DIRECTION.MOVE_LEFT)
                                {
                                    blockList.InsertRange(blockIdx, insertBlocks);
                                }
                                else
                                {
                                    blockList.InsertRange(blockIdx + 1, insertBlocks);
                                }
                                isInsert = true;
                            }
                            else if (isExistOutlinkBlocksNext && !isExistOutlinkBlocksList)
                            {
                                if (direction == INSERT_DIRECTION.MOVE_LEFT)
                                {
                                    blockList.InsertRange(blockIdx, insertBlocks);
                                    isInsert = true;
                                }
                                else
                                {
                                    isInvalidInput = true;
                                }
                            }
                            else if (!isExistOutlinkBlocksNext && IsLastEndBlockInHorizentalList(blockList, currBlock) && !IsBlockInCloseBranch(currBlock))
                            {
                                if (direction == INSERT_DIRECTION.MOVE_LEFT)
                                {
                                    isInvalidInput = true;
                                }
                                else
                                {
                                    blockList.InsertRange(blockIdx + 1, insertBlocks);
                                    isInsert = true;
                                }
                            }
                            else
                            {
                                isInvalidInput = true;
                            }
                        }
                        break;
                }
            }

            if (isInvalidInput)
            {
                eventObject.OnSendInvalidInputNotificationHandler(string.Empty);
            }

            return isInsert;
        }

        /// <summary>
        /// Places blocks below currBlock as a parallel path. A single pasted branch has its parts
        /// either merged into currBlock's branch or wrapped with currBlock into a new branch.
        /// Several blocks are first wrapped into one continuous block. When the inserted set has an
        /// outlink block and currBlock does not, the work goes to CombineBehindBlocksInBranch
        /// instead. An empty set returns false silently.
        /// </summary>
        private bool InsertBlocksInBlockBottom(BlockCanvasData currBlock, List<ObjectBase> insertBlocks)
        {
            if (insertBlocks.Count == 0)
            {
                return false;
            }
            bool isInsert = false;
            bool isInvalidInput = false;

            var currParent = currBlock.Parent;
            var blockList = GetCurrentBlockList(currParent);
            // blockIdx is computed once, before any splice, and every path below uses it.
            int blockIdx = FindBlockIndex(blockList, currBlock);

            bool isExistOutlinkBlocksList = IsOutlinkBlockExisted(insertBlocks);
            bool isExistOutlinkBlocksNext = IsOutlinkBlockExisted(new List<ObjectBase>() { currBlock });

            // True only when neither the inserted set nor currBlock contains an outlink block. It
            // is passed to each CreateBranchBlock call below.
            bool isBranchExistCloseBranch = !isExistOutlinkBlocksList && !isExistOutlinkBlocksNext;

            // A single inserted block is handled only when it is a branch. A single normal or
            // continuous block leaves isInsert false and sends no notification.
            if (insertBlocks.Count == 1)
            {
                if ((insertBlocks[0] as BlockBase).BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {
                    // Accepted when both sides agree on outlink, or when currBlock is a normal
                    // block inside a branch that has no close branch.
                    if ((isExistOutlinkBlocksList && isExistOutlinkBlocksNext) ||
                        (!isExistOutlinkBlocksList && !isExistOutlinkBlocksNext) ||
                        (currBlock.BlockType == BLOCK_TYPE.BLOCK_NORMAL && currBlock.Parent != null && currBlock.Parent.BlockType == BLOCK_TYPE.BLOCK_BRANCH && !(currBlock.Parent as BlockBranchData).IsExistCloseBranch)
                    )
                    {
                        // When currBlock already sits in a branch, the pasted branch's parts are
                        // spliced into that branch right after currBlock instead of nesting a new
                        // branch. Every item in the list then gets the branch as Parent, which
                        // reparents the spliced parts. Example: parts [P, Q] with currBlock P and
                        // pasted parts [R, S] become [P, R, S, Q].
                        if (currBlock.Parent != null && currBlock.Parent.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                        {
                            BlockBase tmpParent = currBlock.Parent;
                            blockList.InsertRange((blockIdx + 1), (insertBlocks[0] as BlockBase).BlockParts);

                            foreach (var item in blockList)
                            {
                                (item as BlockBase).Parent = tmpParent;
                            }
                        }
                        else
                        {
                            // Otherwise currBlock is replaced at its index by a new branch built
                            // from currBlock and the pasted branch's parts. The new branch takes
                            // currBlock's old parent.
                            var createBranchBlock = CreateBranchBlock(currBlock, (insertBlocks[0] as BlockBranchData).BlockParts, INSERT_DIRECTION.MOVE_BOTTOM, isBranchExistCloseBranch);
                            createBranchBlock.Parent = currParent;
                            blockList.RemoveAt(blockIdx);
                            blockList.Insert(blockIdx, createBranchBlock);
                        }
                        isInsert = true;
                    }
                    else if (isExistOutlinkBlocksList && !isExistOutlinkBlocksNext)
                    {
                        // Outlink pasted blocks below a non-outlink block are attempted only when
                        // currBlock is at top level, or when its parent or grandparent is a branch
                        // without a close branch. A null result from CombineBehindBlocksInBranch
                        // counts as failure.
                        BlockBase combineAfterBlocks = null;
                        if (currBlock.Parent == null ||
                          (currBlock.Parent != null && currBlock.Parent.BlockType == BLOCK_TYPE.BLOCK_BRANCH && !(currBlock.Parent as BlockBranchData).IsExistCloseBranch) ||
                          (currBlock.Parent != null && currBlock.Parent.Parent != null && currBlock.Parent.Parent.BlockType == BLOCK_TYPE.BLOCK_BRANCH && !(currBlock.Parent.Parent as BlockBranchData).IsExistCloseBranch))
                        {
                            // This call passes currBlock.Parent and the single branch, while the
                            // multi-block path further down passes currBlock and the whole list.
                            combineAfterBlocks = CombineBehindBlocksInBranch(currBlock.Parent, blockList, blockIdx, (insertBlocks[0] as BlockBase));
                        }

                        if (combineAfterBlocks == null)
                        {
                            isInvalidInput = true;
                        }
                        else
                        {
                            isInsert = true;
                        }
                    }
                    else
                    {
                        isInvalidInput = true;
                    }
                }
            }
            else if ((isExistOutlinkBlocksList && isExistOutlinkBlocksNext) ||
                     (!isExistOutlinkBlocksList && isExistOutlinkBlocksNext) ||
                     (!isExistOutlinkBlocksList && !isExistOutlinkBlocksNext))
            {
                // Within a branch, the new continuous block becomes one more part placed right
                // after currBlock. Elsewhere, currBlock and the continuous block are wrapped
                // together in a new branch that replaces currBlock. Example at top level: [A, B]
                // with currBlock A and pasted [X, Y] becomes [Br, B], where Br is built from A and
                // C(X, Y).
                if (currBlock.Parent != null && currBlock.Parent.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {
                    var createContinuousBlock = CreateContinuousBlock(insertBlocks);
                    BlockBase tmpParent = currBlock.Parent;
                    createContinuousBlock.Parent = tmpParent;
                    blockList.InsertRange((blockIdx + 1), new List<ObjectBase>() { createContinuousBlock });
                }
                else
                {
                    var createContinuousBlock = CreateContinuousBlock(insertBlocks);
                    var createBranchBlock = CreateBranchBlock(currBlock, new List<ObjectBase>() { createContinuousBlock }, INSERT_DIRECTION.MOVE_BOTTOM, isBranchExistCloseBranch);
                    // The continuous block's Parent is the new branch, and the branch's Parent is
                    // currBlock's old parent, as in the single-branch case.
                    createContinuousBlock.Parent = createBranchBlock;
                    createBranchBlock.Parent = currParent;
                    blockList.RemoveAt(blockIdx);
                    blockList.Insert(blockIdx, createBranchBlock);
                }
                isInsert = true;
            }
            else if (isExistOutlinkBlocksList && !isExistOutlinkBlocksNext)
            {
                BlockBase combineAfterBlocks = null;
                if (currBlock.Parent == null ||
                   (currBlock.Parent != null && currBlock.Parent.BlockType == BLOCK_TYPE.BLOCK_BRANCH && !(currBlock.Parent as BlockBranchData).IsExistCloseBranch) ||
                   (currBlock.Parent != null && currBlock.Parent.Parent != null && currBlock.Parent.Parent.BlockType == BLOCK_TYPE.BLOCK_BRANCH && !(currBlock.Parent.Parent as BlockBranchData).IsExistCloseBranch))
                {
                    combineAfterBlocks = CombineBehindBlocksInBranch(currBlock, blockList, blockIdx, insertBlocks);
                }

                if (combineAfterBlocks == null)
                {
                    isInvalidInput = true;
                }
                else
                {
                    isInsert = true;
                }
            }
            else
            {
                isInvalidInput = true;
            }

            if (isInvalidInput)
            {
                eventObject.OnSendInvalidInputNotificationHandler(string.Empty);
            }

            return isInsert;
        }

        /// <summary>
        /// Takes the blocks from currBlockIdx to the end of blockList and replaces them with one
        /// new branch. The branch is built from those blocks and from the inserted content. A
        /// single collected block is used as is, and several are wrapped in a continuous block. A
        /// pasted branch contributes its BlockParts, and continuous content is wrapped in a fresh
        /// continuous block. Example: [A, B, C] at index 1 with a continuous insert becomes [A,
        /// Br], with Br built from C(B, C) and C(inserted).
        /// </summary>
        private BlockBase CombineBehindBlocksInTopBranch(BlockBase orgParent, List<ObjectBase> blockList, int currBlockIdx, BlockBase currBlock, BLOCK_TYPE insertBlockType, List<ObjectBase> insertBlocks, INSERT_DIRECTION direction, bool isCloseBranch = false)
        {
            BlockBase resultBlockBase = null;
            List<ObjectBase> combineBlocks = new List<ObjectBase>();
            // The loop starts at currBlockIdx itself, so the block at that index moves into the
            // new branch.
            for (int idx = currBlockIdx; idx < blockList.Count; idx++)
            {
                combineBlocks.Add(blockList[idx]);
            }

            // When nothing is collected, currBlock stands in for the collected blocks. An insert
            // type other than branch or continuous changes nothing in either case.
            if (combineBlocks.Count == 0)
            {
                if (insertBlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {
                    var createBranchBlock = CreateBranchBlock(currBlock, (insertBlocks[0] as BlockBranchData).BlockParts, direction, isCloseBranch);
                    createBranchBlock.Parent = orgParent;
                    blockList.RemoveAt(currBlockIdx);
                    blockList.Insert(currBlockIdx, createBranchBlock);
                }
                else if (insertBlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                {
                    var createContinuousBlock = CreateContinuousBlock(insertBlocks);
                    var createBranchBlock = CreateBranchBlock(currBlock, new List<ObjectBase>() { createContinuousBlock }, direction, isCloseBranch);
                    createContinuousBlock.Parent = createBranchBlock;
                    createBranchBlock.Parent = orgParent;
                    blockList.RemoveAt(currBlockIdx);
                    blockList.Insert(currBlockIdx, createBranchBlock);
                }
            }
            else
            {
                if (insertBlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {
                    if (combineBlocks.Count == 1)
                    {
                        var createBranchBlock = CreateBranchBlock(combineBlocks[0] as BlockBase, (insertBlocks[0] as BlockBranchData).BlockParts, direction, isCloseBranch);
                        createBranchBlock.Parent = orgParent;
                        // RemoveRange from currBlockIdx to the end drops exactly the collected
                        // blocks, and the branch is inserted in their place.
                        blockList.RemoveRange(currBlockIdx, blockList.Count - currBlockIdx);
                        blockList.Insert(currBlockIdx, createBranchBlock);
                    }
                    else
                    {
                        var createContinuousBlock = CreateContinuousBlock(combineBlocks);
                        var createBranchBlock = CreateBranchBlock(createContinuousBlock, (insertBlocks[0] as BlockBranchData).BlockParts, direction, isCloseBranch);
                        createContinuousBlock.Parent = createBranchBlock;
                        createBranchBlock.Parent = orgParent;
                        blockList.RemoveRange(currBlockIdx, blockList.Count - currBlockIdx);
                        blockList.Insert(currBlockIdx, createBranchBlock);
                    }
                }
                else if (insertBlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                {
                    if (combineBlocks.Count == 1)
                    {
                        var createContinuousBlock = CreateContinuousBlock(insertBlocks);
                        var createBranchBlock = CreateBranchBlock(combineBlocks[0] as BlockBase, new List<ObjectBase>() { createContinuousBlock }, direction, isCloseBranch);
                        createContinuousBlock.Parent = createBranchBlock;
                        createBranchBlock.Parent = orgParent;
                        blockList.RemoveRange(currBlockIdx, blockList.Count - currBlockIdx);
                        blockList.Insert(currBlockIdx, createBranchBlock);
                    }
                    else
                    {
                        // When both sides have several blocks, two continuous blocks are built and
                        // both get the new branch as Parent.
                        var createContinuousBlock1 = CreateContinuousBlock(combineBlocks);
                        var createContinuousBlock2 = CreateContinuousBlock(insertBlocks);
                        var createBranchBlock = CreateBranchBlock(createContinuousBlock1, new List<ObjectBase>() { createContinuousBlock2 }, direction, isCloseBranch);
                        createContinuousBlock1.Parent = createBranchBlock;
                        createContinuousBlock2.Parent = createBranchBlock;
                        createBranchBlock.Parent = orgParent;
                        blockList.RemoveRange(currBlockIdx, blockList.Count - currBlockIdx);
                        blockList.Insert(currBlockIdx, createBranchBlock);
                    }
                }
            }

            // resultBlockBase is never reassigned, so this returns null; the method's effect is
            // the change made to blockList.
            return resultBlockBase;
        }

        /// <summary>
        /// Searches for a normal block with blockID, setting findBlock only on a match and stopping
        /// at the first one. Top-level branches are searched recursively, but a top-level
        /// continuous block is not searched here. The private overload descends into both branch
        /// and continuous containers. Container IDs themselves are never matched at either level.
        /// </summary>
        public bool IsBlockExisted(long blockID, ref IObject findBlock)
        {
            bool isFind = false;
            foreach (BlockBase block in Blocks)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        {
                            if (block.ID == blockID)
                            {
                                findBlock = block;
                                isFind = true;
                            }
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        {
                            // The loop breaks as soon as isFind is true, so a later false result
                            // cannot overwrite a hit.
                            isFind = IsBlockExisted(block, blockID, ref findBlock);
                        }
                        break;
                }

                if (isFind)
                {
                    break;
                }
            }
            return isFind;
        }

        private bool IsBlockExisted(BlockBase block, long blockID, ref IObject findBlock)
        {
            bool isFind = false;
            // Only BlockParts are searched; the ID of the block passed in is not compared.
            foreach (BlockBase child in block.BlockParts)
            {
                switch (child.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        {
                            if (child.ID == blockID)
                            {
                                findBlock = child;
                                isFind = true;
                            }
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        {
                            isFind = IsBlockExisted(child, blockID, ref findBlock);
                        }
                        break;
                }

                if (isFind)
                {
                    break;
                }
            }

            return isFind;
        }

        /// <summary>
        /// Returns true when any normal block in blocks, at any depth inside branch or continuous
        /// containers, is outlink according to eventObject. A list made of exactly one branch with
        /// no close branch also counts for LEFT or RIGHT; RIGHT is the default. The recursive calls
        /// pass RIGHT, so a container whose only part is such a branch counts too. A null or empty
        /// list returns false.
        /// </summary>
        public bool IsOutlinkBlockExisted(List<ObjectBase> blocks, INSERT_DIRECTION direction = INSERT_DIRECTION.MOVE_RIGHT)
        {
            if (blocks == null)
            {
                return false;
            }

            foreach (var item in blocks)
            {
                // Each item is treated as a BlockBase and classified by its BlockType.
                var block = item as BlockBase;
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        {
                            if (eventObject.IsOutLinkBlockHandler((block as BlockCanvasData).ObjectType))
                            {
                                return true;
                            }
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        {
                            if (IsOutlinkBlockExisted(block.BlockParts, INSERT_DIRECTION.MOVE_RIGHT))
                            {
                                return true;
                            }
                        }
                        break;
                }
            }

            // Checked only after the loop has found no outlink normal block.
            if (blocks.Count == 1 && (blocks[0] as BlockBase).BlockType == BLOCK_TYPE.BLOCK_BRANCH && !(blocks[0] as BlockBranchData).IsExistCloseBranch)
            {
                if (direction == INSERT_DIRECTION.MOVE_RIGHT || direction == INSERT_DIRECTION.MOVE_LEFT)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks block and every block after it in its parent's BlockParts for outlink content; a
        /// block with no parent is checked alone. If block is not in its parent's list, IndexOf
        /// returns -1 and Skip then keeps the whole list. A null block returns false, and any
        /// exception is swallowed and also gives false.
        /// </summary>
        public bool CheckIfOutlinkBlocksExisted(BlockCanvasData block)
        {
            try
            {
                if (block != null)
                {
                    List<ObjectBase> bufList = new List<ObjectBase>();
                    var parentBlock = block.Parent;
                    if (parentBlock != null)
                    {
                        List<ObjectBase> fullList = parentBlock.BlockParts;
                        int cpIdx = fullList.IndexOf(block);
                        var cpBlocks = fullList.Skip(cpIdx);
                        bufList.AddRange(cpBlocks);
                    }
                    else
                    {
                        bufList.Add(block);
                    }

                    if (IsOutlinkBlockExisted(bufList))
                    {
                        return true;
                    }
                }
            }
            catch
            {
            }

            return false;
        }
    }
}
