/*
 * Walks the tree of drawing blocks in Blocks, where normal blocks are leaves and branch and
 * continuous blocks hold child parts in BlockParts. It looks blocks up by ID, finds a block's
 * 1-based position and direct container, and rebuilds Parent links. Several of these walks also
 * rewrite Parent on each block they visit: top-level blocks get null, and nested parts get their
 * container. GetHitTypeAndPreviousObj reads those links, picks the neighbour of a block, and turns
 * the neighbour's object type into a HIT_TYPE through the Up, Down and Left mapping helpers. Other
 * methods recompute per-branch display flags from each branch's position in its list, build
 * variable comments, test mouse events and resolve dropped address info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 繪圖網路
    /// </summary>
    public partial class NetworkCanvasData :
        IGraphicLangAddressUsages,
        INetwork,
        IBoundary,
        IMonitorEventObject,
        INumberOfDecimalPlaceEventObject
    {
        #region Public Method
        /// <summary>
        /// 尋找指定物件UUID的IGraphicObj
        /// </summary>
        /// <param name="objID">UUID</param>
        /// <returns>IGraphicObj</returns>
        public IObject FindBlockByUUID(long objID)
        {
            // Searches the top-level Blocks in order and returns the first match or null. Normal
            // blocks are compared directly, and branch blocks are searched depth-first through
            // FindBlockPartByUUID. Top-level continuous blocks are not searched by this method.
            IObject findObj = null;

            // The counter is passed by ref into the nested search and is raised only when the
            // match is a COMMUNICATION_OBJ_INSERT block. Because it starts at 0, the value written
            // to the match is 1.
            int inlineBlockIndex = 0;

            foreach (BlockBase block in Blocks)
            {
                // A branch search in the previous iteration may have set findObj, and this stops
                // the loop so that match is returned.
                if (findObj != null)
                {
                    break;
                }

                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:

                        if (block.ID == objID)
                        {

                            findObj = block;

                            OBJECT_TYPE objType = block.ObjectType;
                            // When the block is a BlockCanvasData, its ObjectType is read through
                            // that type rather than through BlockBase.
                            if (block is BlockCanvasData)
                            {
                                objType = (block as BlockCanvasData).ObjectType;
                            }
                            // Only a COMMUNICATION_OBJ_INSERT match gets InlineBlockIndex written,
                            // and the cast assumes that match is a BlockCanvasData.
                            if (objType == OBJECT_TYPE.COMMUNICATION_OBJ_INSERT)
                            {
                                inlineBlockIndex = inlineBlockIndex + 1;
                                (block as BlockCanvasData).InlineBlockIndex = inlineBlockIndex;
                            }
                            return findObj;
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:

                        // A null result leaves findObj null, and the loop goes on to the next
                        // top-level block.
                        findObj = FindBlockPartByUUID(block, objID, ref inlineBlockIndex);
                        break;
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        break;
                    default:
                        break;
                }


            }
            return findObj;
        }
        /// <summary>
        /// 尋找指定物件UUID的IGraphicObj
        /// </summary>
        /// <param name="objID"></param>
        /// <returns></returns>
        private IObject FindBlockPartByUUID(BlockBase block, long objID, ref int inlineBlockIndex)
        {
            // Searches the parts of block depth-first and returns the first normal part with the
            // ID, or null. Unlike the top-level search, it descends into both branch and
            // continuous parts. Each part is cast to BlockBase before its BlockType is read.
            IObject findObj = null;

            foreach (ObjectBase b in block.BlockParts)
            {
                if (findObj != null)
                {
                    break;
                }

                BlockBase blockData = b as BlockBase;
                switch (blockData.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:

                        if (blockData.ID == objID)
                        {
                            findObj = blockData;

                            // Here the type comes from the matched child. InlineBlockIndex is
                            // written on the child when it is a COMMUNICATION_OBJ_INSERT block.
                            OBJECT_TYPE objType = blockData.ObjectType;

                            if (blockData is BlockCanvasData)
                            {
                                objType = (blockData as BlockCanvasData).ObjectType;
                            }

                            if (objType == OBJECT_TYPE.COMMUNICATION_OBJ_INSERT)
                            {
                                inlineBlockIndex = inlineBlockIndex + 1;
                                (blockData as BlockCanvasData).InlineBlockIndex = inlineBlockIndex;
                            }

                            return findObj;
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        // The same counter reference is passed down, so a match at any depth
                        // writes its InlineBlockIndex from it.
                        findObj = FindBlockPartByUUID(blockData, objID, ref inlineBlockIndex);
                        break;
                    default:
                        break;
                }
            }

            return findObj;
        }
        public HIT_TYPE GetHitTypeAndPreviousObj(long objID, ref BlockBase previousObj)
        {
            // Returns the value of new HIT_TYPE() and leaves previousObj untouched in two cases:
            // the block has no Parent, or the parent is neither continuous nor branch. The answer
            // therefore depends on Parent links being current, as RefreshBlockParent or the index
            // searches leave them.
            HIT_TYPE hitType = new HIT_TYPE();
            // objID must name a BlockCanvasData, because the result is dereferenced without a null
            // check.
            BlockCanvasData blockData = FindBlockByUUID(objID) as BlockCanvasData;
            if (blockData.Parent != null)
            {
                BlockBase parentBlock = blockData.Parent;
                if (parentBlock.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                {
                    // In a continuous parent, only the first part gets a hit type, and later parts
                    // keep the default value. The neighbour is part 1, so the continuous block
                    // needs a second part. Its type goes through GetLeftHitType into a RIGHT_*
                    // value. Here previousObj is that part itself, not resolved through
                    // GetBlockObj.
                    if (parentBlock.BlockParts.IndexOf(blockData) == 0)
                    {
                        #region [找到前一個物件]
                        BlockBase previousblockBase = parentBlock.BlockParts[1] as BlockBase;
                        previousObj = previousblockBase;
                        OBJECT_TYPE previousObjType = GetBlockObjectTypeByBlockBase(previousblockBase);
                        hitType = GetLeftHitType(previousObjType);
                        #endregion

                    }
                }
                else if (parentBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {
                    // Each entry of a branch's BlockParts is one row of the branch, and index is
                    // the target's row.
                    int index = parentBlock.BlockParts.IndexOf(blockData);
                    OBJECT_TYPE previousObjType = OBJECT_TYPE.ROOT_OBJ;
                    #region [找到前一個物件]
                    // For any row after the first, the neighbour is the row above. For example,
                    // index 2 uses part 1, which GetBlockObj resolves to its first normal block.
                    // Its type then maps through GetDownHitType to an UNDER_* value.
                    if (index != 0)
                    {
                        #region [往上]
                        BlockBase previousBlockBase = parentBlock.BlockParts[index - 1] as BlockBase;
                        previousObj = GetBlockObj(previousBlockBase);
                        previousObjType = GetBlockObjectTypeByBlockBase(previousBlockBase);
                        hitType = GetDownHitType(previousObjType);
                        #endregion
                    }
                    else
                    {
                        #region [往下]
                        // For the first row, the neighbour is the row below at index 1, which
                        // requires the branch to have a second part. Its type maps through
                        // GetUpHitType to an ABOVE_* value.
                        BlockBase previousblockBase = parentBlock.BlockParts[index + 1] as BlockBase;
                        previousObj = GetBlockObj(previousblockBase);
                        previousObjType = GetBlockObjectTypeByBlockBase(previousblockBase);
                        hitType = GetUpHitType(previousObjType);
                        #endregion
                    }
                    #endregion
                }

            }
            return hitType;
        }
        #endregion
        #region Private Method

        /// <summary>
        /// 從BlockBase取得ObjectType
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        private OBJECT_TYPE GetBlockObjectTypeByBlockBase(BlockBase block)
        {
            // A normal block gives its own ObjectType, and a composite block gives the type of its
            // first part, found recursively. For example, a branch whose first row is a continuous
            // block starting with a COMPARE yields COMPARE. Any other block type yields ROOT_OBJ.
            // First() throws on an empty parts list, so composite blocks must have at least one
            // part.
            OBJECT_TYPE objType = OBJECT_TYPE.ROOT_OBJ;
            if (block.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
            {
                objType = (block as BlockCanvasData).ObjectType;
            }
            else if (block.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
            {
                BlockBase firstPart = ((block as BlockBranchData).BlockParts.First()) as BlockBase;
                objType = GetBlockObjectTypeByBlockBase(firstPart);
            }
            else if (block.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
            {
                BlockBase firstPart = ((block as BlockContinuousData).BlockParts.First()) as BlockBase;
                objType = GetBlockObjectTypeByBlockBase(firstPart);
            }
            return objType;
        }

        private BlockBase GetBlockObj(BlockBase block)
        {
            // Follows first parts down until it reaches a normal block and returns that block. A
            // null input, an empty composite (FirstOrDefault gives null) or an unlisted block type
            // gives null.
            BlockBase blockObj = null;
            if (block != null)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        blockObj = block;
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        BlockBase firstPart = block.BlockParts.FirstOrDefault() as BlockBase;
                        blockObj = GetBlockObj(firstPart);
                        break;
                    default:
                        break;
                }
            }
            return blockObj;
        }

        /// <summary>
        /// 取得上面物件的HitType
        /// </summary>
        /// <param name="objType"></param>
        /// <returns></returns>
        private HIT_TYPE GetDownHitType(OBJECT_TYPE objType)
        {
            // Maps the object type of the neighbour above to an UNDER_* member.
            // CONVER_FUNCTION_BLOCK and NORMAL_OPERATION_BLOCK share one member, and FUNCTION,
            // FUNCTION_BLOCK and FUNCTION_BLOCK_RETURN share another. Any unlisted type, including
            // ROOT_OBJ, returns the value of new HIT_TYPE().
            HIT_TYPE hitType = new HIT_TYPE();
            switch (objType)
            {
                case OBJECT_TYPE.COMPARE:
                    //大於小於比較
                    hitType = HIT_TYPE.UNDER_COMPARE_OBJ;
                    break;
                case OBJECT_TYPE.NORMAL_FUNCTION_BLOCK:
                    //一般functionblock
                    hitType = HIT_TYPE.UNDER_NORMAL_FUNCTION;
                    break;
                case OBJECT_TYPE.MOVE_FUNCTION_BLOCK:
                    //move block
                    hitType = HIT_TYPE.UNDER_MOVE_FUNCTION_BLOCK;
                    break;
                case OBJECT_TYPE.CONVER_FUNCTION_BLOCK:
                case OBJECT_TYPE.NORMAL_OPERATION_BLOCK:
                    //一般functionblock
                    hitType = HIT_TYPE.UNDER_CONVEY_OPERATION_FUNCTION_BLOCK;
                    break;
                case OBJECT_TYPE.FUNCTION:
                case OBJECT_TYPE.FUNCTION_BLOCK:
                case OBJECT_TYPE.FUNCTION_BLOCK_RETURN:
                    //function
                    hitType = HIT_TYPE.UNDER_FUNCTION_OBJ;
                    break;
                case OBJECT_TYPE.JUMP:
                    //jump
                    hitType = HIT_TYPE.UNDER_JUMP_OBJ;
                    break;
                case OBJECT_TYPE.JUMP_LABEL:
                    //jump lable
                    hitType = HIT_TYPE.UNDER_JUMP_LAB_OBJ;
                    break;
                case OBJECT_TYPE.COMMUNICATION_OBJ_INSERT:
                    //COMMUNICATION_OBJ
                    hitType = HIT_TYPE.UNDER_COMMUNICATION_OBJ;
                    break;
            }
            return hitType;
        }
        /// <summary>
        /// 取得下面物件的hitType
        /// </summary>
        /// <param name="objType"></param>
        /// <returns></returns>
        private HIT_TYPE GetUpHitType(OBJECT_TYPE objType)
        {
            // Same grouping and fallback as GetDownHitType, but it yields ABOVE_* members.
            // GetHitTypeAndPreviousObj uses it when the neighbour is the row below.
            HIT_TYPE hitType = new HIT_TYPE();
            switch (objType)
            {
                case OBJECT_TYPE.COMPARE:
                    //大於小於比較
                    hitType = HIT_TYPE.ABOVE_COMPARE_OBJ;
                    break;
                case OBJECT_TYPE.NORMAL_FUNCTION_BLOCK:
                    //一般functionblock
                    hitType = HIT_TYPE.ABOVE_NORMAL_FUNCTION;
                    break;
                case OBJECT_TYPE.MOVE_FUNCTION_BLOCK:
                    //move block
                    hitType = HIT_TYPE.ABOVE_MOVE_FUNCTION_BLOCK;
                    break;
                case OBJECT_TYPE.CONVER_FUNCTION_BLOCK:
                case OBJECT_TYPE.NORMAL_OPERATION_BLOCK:
                    //一般functionblock
                    hitType = HIT_TYPE.ABOVE_CONVEY_OPERATION_FUNCTION_BLOCK;
                    break;
                case OBJECT_TYPE.FUNCTION:
                case OBJECT_TYPE.FUNCTION_BLOCK:
                case OBJECT_TYPE.FUNCTION_BLOCK_RETURN:
                    //function
                    hitType = HIT_TYPE.ABOVE_FUNCTION_OBJ;
                    break;
                case OBJECT_TYPE.JUMP:
                    //jump
                    hitType = HIT_TYPE.ABOVE_JUMP_OBJ;
                    break;
                case OBJECT_TYPE.JUMP_LABEL:
                    //jump lable
                    hitType = HIT_TYPE.ABOVE_JUMP_LAB_OBJ;
                    break;
                case OBJECT_TYPE.COMMUNICATION_OBJ_INSERT:
                    //COMMUNICATION_OBJ
                    hitType = HIT_TYPE.ABOVE_COMMUNICATION_OBJ;
                    break;
            }
            return hitType;
        }
        /// <summary>
        /// 取得左邊物件的HitType
        /// </summary>
        /// <param name="objType"></param>
        /// <returns></returns>
        private HIT_TYPE GetLeftHitType(OBJECT_TYPE objType)
        {

            // Same grouping and fallback again, with RIGHT_* members. GetHitTypeAndPreviousObj
            // uses it for the first part of a continuous block, with part 1 as the object.
            HIT_TYPE hitType = new HIT_TYPE();

            switch (objType)
            {
                case OBJECT_TYPE.COMPARE:
                    //大於小於比較
                    hitType = HIT_TYPE.RIGHT_COMPARE_OBJ;
                    break;
                case OBJECT_TYPE.NORMAL_FUNCTION_BLOCK:
                    //一般functionblock
                    hitType = HIT_TYPE.RIGHT_NORMAL_FUNCTION;
                    break;
                case OBJECT_TYPE.MOVE_FUNCTION_BLOCK:
                    //move block
                    hitType = HIT_TYPE.RIGHT_MOVE_FUNCTION_BLOCK;
                    break;
                case OBJECT_TYPE.CONVER_FUNCTION_BLOCK:
                case OBJECT_TYPE.NORMAL_OPERATION_BLOCK:
                    //一般functionblock
                    hitType = HIT_TYPE.RIGHT_CONVEY_OPERATION_FUNCTION_BLOCK;
                    break;
                case OBJECT_TYPE.FUNCTION:
                case OBJECT_TYPE.FUNCTION_BLOCK:
                case OBJECT_TYPE.FUNCTION_BLOCK_RETURN:
                    //function
                    hitType = HIT_TYPE.RIGHT_FUNCTION_OBJ;
                    break;
                case OBJECT_TYPE.JUMP:
                    //jump
                    hitType = HIT_TYPE.RIGHT_JUMP_OBJ;
                    break;
                case OBJECT_TYPE.JUMP_LABEL:
                    //jump lable
                    hitType = HIT_TYPE.RIGHT_JUMP_LAB_OBJ;
                    break;
                case OBJECT_TYPE.COMMUNICATION_OBJ_INSERT:
                    //COMMUNICATION_OBJ
                    hitType = HIT_TYPE.RIGHT_COMMUNICATION_OBJ;
                    break;
            }

            return hitType;

        }
        /// <summary>
        /// 尋找所在的BlockIndex
        /// </summary>
        /// <param name="block"></param>
        /// <param name="currBlockIndex"></param>
        /// <returns></returns>
        private bool FindBlockPartInfo(BlockBase parent, BlockBase block, long currHitObjID, ref BlockBase parentBlock, ref BlockBase currBlock, ref int currentBlockIndex, ref BlockBase lastBlock)
        {
            // Searches the parts of block depth-first for a normal block with the ID. On success,
            // parentBlock is the container holding the match directly, currBlock is the match, and
            // currentBlockIndex is the match's 1-based position in that container. A nested result
            // replaces the count of the outer level.
            currentBlockIndex = 0;
            bool result = false;

            foreach (ObjectBase bb in block.BlockParts)
            {
                if (result)
                {
                    break;
                }
                // The count is 1-based, so the first part gives 1.
                currentBlockIndex = currentBlockIndex + 1;
                BlockBase blockBase = bb as BlockBase;

                switch (blockBase.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        if (blockBase.ID == currHitObjID)
                        {
                            parentBlock = block;
                            currBlock = blockBase;
                            result = true;
                        }
                        // Records the container of the most recently visited normal part.
                        // FindBlockIndex falls back to it when nothing matches.
                        lastBlock = block;
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        // The nested search gets its own counter, which is copied out only on
                        // success. This way a failed nested search leaves this level's position
                        // count intact.
                        int childIndex = 0;
                        result = FindBlockPartInfo(block, blockBase, currHitObjID, ref parentBlock, ref currBlock, ref childIndex, ref lastBlock);
                        if (result)
                        {
                            currentBlockIndex = childIndex;
                        }
                        break;
                    default:
                        break;
                }
                // Parent is rewritten for every part visited, including the match, because this
                // runs before the loop checks result. Parts after the match keep their old links.
                blockBase.Parent = block;

            }

            return result;
        }
        private int FindBlockIndex(long currHitObjID, HIT_TYPE hitType, ref BlockBase parentBlock, ref BlockBase currBlock)
        {
            // Returns the 1-based position of the block with the ID, either in the top-level list
            // or in its direct container. For example, with Blocks = [A, B] and B a branch with
            // parts [C, D], searching D sets parentBlock to B and currBlock to D and returns 2.
            // Searching A sets parentBlock to null and returns 1.
            int currentBlockIndex = 0;
            bool result = false;
            BlockBase lastblock = null;

            foreach (BlockBase block in Blocks)
            {
                if (result)
                {
                    break;
                }
                // The first top-level block gives 1.
                currentBlockIndex = currentBlockIndex + 1;

                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        if (block.ID == currHitObjID)
                        {
                            // A null parentBlock tells callers such as IsFocusOnTailBlock that the
                            // block sits in the top-level list.
                            parentBlock = null;
                            currBlock = block;
                            result = true;
                        }
                        lastblock = block;
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        int childIndex = 0;
                        result = FindBlockPartInfo(null, block, currHitObjID, ref parentBlock, ref currBlock, ref childIndex, ref lastblock);
                        if (result)
                        {
                            currentBlockIndex = childIndex;
                        }
                        break;
                    default:
                        break;
                }
                // Every visited top-level block has its Parent reset to null.
                block.Parent = null;

            }
            // If nothing matched and the caller passed currBlock as null, lastblock is used
            // instead. The returned index then equals Blocks.Count, because the loop ran to the
            // end.
            if (currBlock == null)
            {
                currBlock = lastblock;

            }
            return currentBlockIndex;
        }

        private int FindBranchBlockIndex(long findObjID, ref BlockBase parentBlock)
        {
            // Locates a branch block by ID and returns its 1-based position. If it sits in the
            // top-level list, parentBlock becomes null; otherwise the position is counted within
            // its direct container. With no match, it returns Blocks.Count and parentBlock is
            // unchanged. Normal blocks are counted but never matched.
            int currentBlockIndex = 0;
            bool result = false;

            foreach (BlockBase block in Blocks)
            {
                if (result)
                {
                    break;
                }
                currentBlockIndex = currentBlockIndex + 1;

                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        // A matching branch is not searched further, so a nested branch with the
                        // same ID is not reached.
                        if (block.ID == findObjID)
                        {
                            parentBlock = null;
                            result = true;
                        }
                        else
                        {
                            int childIndex = 0;
                            result = FindBranchBlockIndex(block, findObjID, ref parentBlock, ref childIndex);
                            if (result)
                            {
                                currentBlockIndex = childIndex;
                            }
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        {
                            int childIndex = 0;
                            result = FindBranchBlockIndex(block, findObjID, ref parentBlock, ref childIndex);
                            if (result)
                            {
                                currentBlockIndex = childIndex;
                            }

                            break;
                        }
                    default:
                        break;
                }
                block.Parent = null;

            }

            return (currentBlockIndex);
        }
        private bool FindBranchBlockIndex(BlockBase block, long findObjID, ref BlockBase parentBlock, ref int currentBlockIndex)
        {
            // Recursive step of FindBranchBlockIndex. It returns whether a branch with the ID lies
            // under block, and on success sets parentBlock to its direct container and
            // currentBlockIndex to its 1-based position there. Every visited part, normal parts
            // included, gets Parent set to block.
            currentBlockIndex = 0;
            bool result = false;

            foreach (ObjectBase bb in block.BlockParts)
            {
                if (result)
                {
                    break;
                }
                currentBlockIndex = currentBlockIndex + 1;
                BlockBase blockBase = bb as BlockBase;

                switch (blockBase.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        if (blockBase.ID == findObjID)
                        {
                            parentBlock = block;
                            result = true;
                        }
                        else
                        {
                            int childIndex = 0;
                            result = FindBranchBlockIndex(blockBase, findObjID, ref parentBlock, ref childIndex);
                            if (result)
                            {
                                currentBlockIndex = childIndex;
                            }
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        int childIndex2 = 0;
                        result = FindBranchBlockIndex(blockBase, findObjID, ref parentBlock, ref childIndex2);
                        if (result)
                        {
                            currentBlockIndex = childIndex2;
                        }
                        break;
                    default:
                        break;
                }
                blockBase.Parent = block;
            }

            return result;
        }
        private void RefreshBlockParent()
        {
            // Rebuilds all Parent links depth-first. Top-level blocks get null, and every part of
            // a branch or continuous block gets its container. Unlike the index searches, it never
            // stops early.
            foreach (BlockBase block in Blocks)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        RefreshBlockParent(block);
                        break;
                    default:
                        break;
                }
                block.Parent = null;
            }
        }

        private void RefreshBlockParent(BlockBase block)
        {
            // Every part is cast to BlockBase by the foreach, so parts must all derive from it.
            foreach (BlockBase b in block.BlockParts)
            {
                switch (b.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_BRANCH:
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        RefreshBlockParent(b);
                        break;
                    default:
                        break;
                }
                b.Parent = block;
            }
        }

        private int FindBlockIndex(long blockID)
        {
            // Returns the 0-based position of the block in the top-level list only. For example,
            // in [A, B, C], B gives 1 and an absent ID gives 3, which equals Blocks.Count.
            int index = 0;

            foreach (ObjectBase b in Blocks)
            {

                if (b.ID == blockID)
                {
                    break;
                }

                index = index + 1;
            }

            return index;
        }

        public List<BlockBase> FindSelectedBlocks()
        {
            // Keeps the order of Blocks. Top-level normal blocks are added when IsSelected() is
            // true, and branch blocks contribute their own FindSelectedBlocks result. Top-level
            // blocks of other types are not inspected here.
            List<BlockBase> zoneAreas = new List<BlockBase>();
            foreach (BlockBase block in Blocks)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        if (block.IsSelected())
                        {
                            zoneAreas.Add(block);
                        }
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        List<BlockBase> branchSelectedBlocks = block.FindSelectedBlocks();
                        zoneAreas.AddRange(branchSelectedBlocks);
                        break;
                    default:
                        break;
                }



            }
            return zoneAreas;
        }


        /// <summary>
        /// 檢查是否為最後一個物件
        /// </summary>
        /// <param name="blockID"></param>
        /// <returns></returns>
        public bool IsFocusOnTailBlock(long blockID, PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE objType)
        {
            // Tells whether the block is last in its own list. For the top level, the position
            // must equal Blocks.Count; in a continuous parent, it must equal the parent's part
            // count. Any block found directly in a branch counts as a tail. For example, with
            // three top-level normal blocks, the third gives 3 == 3, so the result is true.
            bool _IsFocusOnTailBlock = false;

            BlockBase parent = null;
            BlockBase current = null;
            // objType is used only to build the hit type passed along. parent and current start as
            // null, so FindBlockIndex's fallback block applies when the ID is not found.
            int currentBlockIndex = this.FindBlockIndex(blockID, Utilities.GetHitType(objType, INSERT_DIRECTION.IDIR_RIGHT), ref parent, ref current);

            if (current != null)
            {
                if (parent == null)
                {
                    if (currentBlockIndex == Blocks.Count)
                    {
                        _IsFocusOnTailBlock = true;
                    }
                }
                else if (parent.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                {
                    if (currentBlockIndex == parent.BlockParts.Count)
                    {
                        _IsFocusOnTailBlock = true;
                    }
                }
                else if (parent.BlockType == BLOCK_TYPE.BLOCK_BRANCH)//分支時也可加外部插入指令
                {
                    _IsFocusOnTailBlock = true;
                }

            }

            return _IsFocusOnTailBlock;
        }
        /// <summary>
        /// 更新外部分支線狀態
        /// </summary>
        /// <param name="Blocks"></param>
        public void RefreshOutlinkBranchState(List<ObjectBase> Blocks)
        {
            // The parameter Blocks hides the field, so any list, such as a block's parts, can be
            // passed. Only branch entries are changed. Each call to SetLinkBranchState passes
            // false for isTopLinkBranch, so every nested branch ends with IsTopOutlinkBranch
            // false.
            for (int i = 0; i < Blocks.Count; i++)
            {
                BlockBase block = Blocks[i] as BlockBase;
                if (block.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {
                    BlockBranchData branckData = block as BlockBranchData;
                    // Only the last entry of the list can become a top outlink branch; every
                    // earlier branch has both flags cleared below.
                    if (i == (Blocks.Count - 1))
                    {
                        if (IsOutlinkBranch(branckData))
                        {
                            branckData.IsTopOutlinkBranch = true;
                            branckData.IsTopInlinkBranchOnLastPosision = false;//讓水平線不會往右延伸
                            // This is the only call that passes isInTopOutlink as true.
                            SetLinkBranchState(branckData, false, true);
                        }
                        else
                        {
                            branckData.IsTopOutlinkBranch = false;
                            // For a last entry that is not an outlink branch,
                            // IsTopInlinkBranchOnLastPosision mirrors IsExistCloseBranch.
                            if (branckData.IsExistCloseBranch)
                            {
                                branckData.IsTopInlinkBranchOnLastPosision = true;
                            }
                            else
                            {
                                branckData.IsTopInlinkBranchOnLastPosision = false;
                            }
                            SetLinkBranchState(branckData, false);
                        }

                    }
                    else
                    {
                        branckData.IsTopOutlinkBranch = false;
                        branckData.IsTopInlinkBranchOnLastPosision = false;//讓水平線不會往右延伸
                        SetLinkBranchState(branckData, false);
                    }
                }
            }
        }
        /// <summary>
        /// 刷新垂直線刪除按鈕的顯示狀態
        /// </summary>
        /// <param name="Blocks"></param>
        /// <returns></returns>
        public int RefreshDeletableVerticalLine(List<ObjectBase> Blocks)
        {
            // A branch at position i is marked deletable only in one case: an entry follows at i +
            // 1, that entry is a branch, and it has IsExistCloseBranch. The result counts the
            // branches marked here plus those marked in nested parts. For example, in [Br1, Br2
            // with a close branch, N], Br1 is marked (count 1) and Br2 is not, because a normal
            // block follows it.
            int branchCount = 0;

            int index = 0;
            foreach (BlockBase block in Blocks)
            {
                switch (block.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        // A list with one entry has no neighbour, so its branch can never be
                        // marked.
                        if (Blocks.Count == 1)
                        {
                            (block as BlockBranchData).IsDeletableCloseBranch = false;
                        }
                        else if (Blocks.Count > (index + 1))
                        {
                            if ((Blocks[index + 1] as BlockBase).BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                            {
                                if ((Blocks[index + 1] as BlockBranchData).IsExistCloseBranch)
                                {
                                    (block as BlockBranchData).IsDeletableCloseBranch = true;
                                    branchCount = branchCount + 1;
                                }
                                else
                                {
                                    (block as BlockBranchData).IsDeletableCloseBranch = false;
                                }
                            }
                            else
                            {
                                (block as BlockBranchData).IsDeletableCloseBranch = false;
                            }
                        }
                        else
                        {
                            (block as BlockBranchData).IsDeletableCloseBranch = false;
                        }
                        // Nested branches are checked against their own sibling lists, and their
                        // count is added.
                        branchCount = branchCount + RefreshDeletableVerticalLine(block);
                        break;
                }
                // index runs alongside the foreach so that the entry at index + 1 can be read.
                index = index + 1;
            }
            return branchCount;
        }
        /// <summary>
        /// 刷新垂直線刪除按鈕的顯示狀態
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        private int RefreshDeletableVerticalLine(BlockBase block)
        {
            // Applies the same neighbour rule to the parts of block and returns the number marked
            // at this level and below. Continuous parts are not marked themselves, but their parts
            // are searched.
            int branchCount = 0;
            int index = 0;
            foreach (ObjectBase b in block.BlockParts)
            {
                BlockBase blockBase = b as BlockBase;
                switch (blockBase.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_NORMAL:
                        break;
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        branchCount = branchCount + RefreshDeletableVerticalLine(blockBase);
                        break;
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        if (block.BlockParts.Count == 1)
                        {
                            (blockBase as BlockBranchData).IsDeletableCloseBranch = false;
                        }
                        else if (block.BlockParts.Count > (index + 1))
                        {
                            if ((block.BlockParts[index + 1] as BlockBase).BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                            {
                                if ((block.BlockParts[index + 1] as BlockBranchData).IsExistCloseBranch)
                                {
                                    (blockBase as BlockBranchData).IsDeletableCloseBranch = true;
                                    branchCount = branchCount + 1;
                                }
                                else
                                {
                                    (blockBase as BlockBranchData).IsDeletableCloseBranch = false;
                                }
                            }
                            else
                            {
                                (blockBase as BlockBranchData).IsDeletableCloseBranch = false;
                            }
                        }
                        else
                        {
                            (blockBase as BlockBranchData).IsDeletableCloseBranch = false;
                        }
                        branchCount = branchCount + RefreshDeletableVerticalLine(blockBase);
                        break;
                }
                index = index + 1;
            }
            return branchCount;
        }
        /// <summary>
        /// 設定一式樓的分支狀態
        /// </summary>
        /// <param name="block"></param>
        /// <param name="isTopLinkBranch"></param>
        /// <param name="isInTopOutlink"></param>
        private void SetLinkBranchState(BlockBase block, bool isTopLinkBranch, bool isInTopOutlink = false)
        {
            // Walks the parts depth-first. Every nested branch gets IsTopOutlinkBranch set to
            // isTopLinkBranch. It gets IsInlinkBranchOnLastPosision true only when it is the last
            // part of its container: parts [Br1, N, Br2] give Br1 false and Br2 true. Continuous
            // parts pass the same flags down.
            int index = 0;
            foreach (BlockBase b in block.BlockParts)
            {
                switch (b.BlockType)
                {
                    case BLOCK_TYPE.BLOCK_BRANCH:
                        BlockBranchData branchBlock = b as BlockBranchData;
                        branchBlock.IsTopOutlinkBranch = isTopLinkBranch;

                        if (index == (block.BlockParts.Count - 1))
                        {
                            branchBlock.IsInlinkBranchOnLastPosision = true;
                        }
                        else
                        {
                            branchBlock.IsInlinkBranchOnLastPosision = false;
                        }

                        SetLinkBranchState(b, isTopLinkBranch, isInTopOutlink);
                        break;
                    case BLOCK_TYPE.BLOCK_CONTINUOUS:
                        SetLinkBranchState(b, isTopLinkBranch, isInTopOutlink);
                        break;
                }
                index = index + 1;
            }
        }
        #endregion

        #region Check Area, Block is able to select or unselect

        public bool IsBlockInCloseBranch(long blockID)
        {
            // Returns false when no block has the ID or the match is not a BlockCanvasData.
            // Otherwise it hands the block to the overload that takes it.
            bool isBlockInClose = false;
            var targetBlock = this.FindBlockByUUID(blockID) as BlockCanvasData;
            if (targetBlock != null)
            {
                isBlockInClose = IsBlockInCloseBranch(targetBlock);
            }
            return isBlockInClose;
        }

        public string GetVariableComment(string varName, out bool isSubCmt)
        {
            // Starts from COMMENT_DEFAULT_STR and false. isSubCmt reports whether varName
            // addresses a part of the variable, such as an element or member, rather than the
            // whole variable.
            isSubCmt = false;
            string varComment = GraphicProgCommon.COMMENT_DEFAULT_STR;
            // The lookup uses the name returned by Utilities.GetVariableNameWithoutAt, while the
            // full varName is kept for the sub-comment lookups below.
            var variable = OnTryGetVarInLocalAndGlobalHandler(Utilities.GetVariableNameWithoutAt(varName));
            if (variable != null)
            {
                if (variable.DataType is ArrayType)
                {
                    // For an array variable, a sub comment is sought only when
                    // Utilities.IsArray(varName) is true. isSubCmt is set even if no sub comment
                    // is found. A null EventObject makes the ?. call give null, which is not ==
                    // true.
                    if (Utilities.IsArray(varName))
                    {
                        //是Array的二維陣列，要提供使用者是哪一個子陣列的提示
                        string subCmt = null;
                        if (EventObject?.OnTryGetVarSubCmtInLocalAndGlobalHandler(varName, out subCmt) == true)
                        {
                            varComment = subCmt;
                        }
                        isSubCmt = true;
                    }
                }
                else if (variable.DataType is DerivedType)
                {
                    DataType derivedType;
                    // The derived type is resolved by name through TryGetDutHandler. Only struct
                    // and union bases get sub comments, looked up through their member list.
                    if (this.TryGetDutHandler((variable.DataType as DerivedType).Name, out derivedType))
                    {
                        if (derivedType.BaseType is StructType || derivedType.BaseType is UnionType)
                        {
                            if (derivedType.BaseType is StructType)
                            {
                                if (TryGetStructVariableSubCmt(varName, (derivedType.BaseType as StructType).StructBody, out isSubCmt, out var subCmt))
                                {
                                    varComment = subCmt;
                                }
                            }
                            else if (derivedType.BaseType is UnionType)
                            {
                                if (TryGetStructVariableSubCmt(varName, (derivedType.BaseType as UnionType).UnionBody, out isSubCmt, out var subCmt))
                                {
                                    varComment = subCmt;
                                }
                            }
                        }
                    }
                }
                else if (variable.DataType is ElementaryType)
                {
                    // For an elementary type, any "[" in the name marks a sub access.
                    if (varName.Contains("["))
                    {
                        isSubCmt = true;
                    }
                    else
                    {
                        // A dotted name is a sub access unless it has exactly two parts and the
                        // second parses as an int. For example, "Motor.Speed" gives true, "W.3"
                        // gives false and "a.b.c" gives true.
                        string[] arryVarName = varName.Split('.');
                        if (arryVarName.Length > 1)
                        {
                            isSubCmt = (arryVarName.Length != 2 || !int.TryParse(arryVarName[1], out _));
                        }
                    }
                }

                // A non-empty comment on the variable replaces any sub comment found above, while
                // isSubCmt keeps its value.
                if (!string.IsNullOrEmpty(variable.Comment))
                {
                    varComment = variable.Comment;
                }
            }

            return varComment;
        }

        private bool TryGetStructVariableSubCmt(string varName, System.Collections.ObjectModel.ObservableCollection<Variable> vars, out bool isSubCmt, out string subCmt)
        {
            // isSubCmt becomes true when any member name appears, ignoring case, anywhere in
            // varName: "Tank.Level" with a member "level" matches. The method returns true only
            // when EventObject exists and its handler supplies a sub comment.
            isSubCmt = false;
            subCmt = null;
            isSubCmt = vars.Any(v => varName.ToUpper().Contains(v.Name.ToUpper()));
            if (isSubCmt)
            {
                if (EventObject?.OnTryGetVarSubCmtInLocalAndGlobalHandler(varName, out subCmt) == true)
                {
                    return true;
                }
            }
            return false;
        }

        private bool CheckBlockCanvasDataExist(BlockCanvasData block)
        {
            // Only a null test; it does not look the block up.
            if (block == null)
            {
                return false;
            }
            return true;
        }

        private bool GetIsUserHitToEditorMode(MouseButtonEventArgs eventArgs)
        {
            // True only for a single press of the left button with non-null args and Source. A
            // double click, with ClickCount 2, gives false.
            if (eventArgs == null || eventArgs.Source == null)
            {
                return false;
            }

            if (eventArgs.LeftButton != MouseButtonState.Pressed || eventArgs.ClickCount != 1)
            {
                return false;
            }
            return true;
        }
        #endregion


        #region Drag & Drop
        private bool TryGetVarObjForDroppingAddressInfo(ObjectTextBase textObj, out ObjectSymbolBase result)
        {
            // Applies only to ObjAddressInfo. The block is looked up by the info's own ID, and the
            // result is the part just before the info in that block's BlockParts, cast to
            // ObjectSymbolBase. Any exception is swallowed, which leaves result null and returns
            // false.
            result = null;
            try
            {
                if (textObj is ObjAddressInfo)
                {
                    var info = textObj as ObjAddressInfo;
                    var block = FindBlockByUUID(info.ID) as BlockCanvasData;
                    if (block != null)
                    {
                        // For example, info at index 3 gives varObjIdx 2, and Skip(2).Take(1)
                        // yields part 2.
                        int varObjIdx = block.BlockParts.IndexOf(info) - 1;
                        var blockPart = block.BlockParts.Skip(varObjIdx).Take(1).FirstOrDefault();
                        if (blockPart != null)
                        {
                            result = blockPart as ObjectSymbolBase;
                            return true;
                        }
                    }
                }
            }
            catch { }
            return false;
        }
        #endregion



    }
}
