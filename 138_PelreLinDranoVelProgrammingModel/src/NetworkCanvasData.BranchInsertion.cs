/*
 * Inserts and pastes blocks next to, above or below existing blocks in this network's block tree,
 * building new branch blocks when needed. PasteBlocks finds the start and end targets by ID
 * (falling back to an index path), then picks a right-side, vertical or bottom helper based on
 * direction and on the number and kind of blocks being inserted. The helpers check whether the
 * inserted blocks and the target blocks contain outlink blocks. Depending on the result they
 * splice blocks into the parent's list, merge them into an existing branch, or wrap the targets
 * and the inserts into a new branch that CreateBranchBlock assembles with its line and hit-rect
 * parts. Blocks that move have their Parent reassigned to the block whose list now holds them, and
 * refused inserts are reported through eventObject's invalid-input notification.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Tag;
using System.Collections.Generic;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 網路資料類別
    /// </summary>
    public partial class NetworkCanvasData : IGraphicLangAddressUsages, INetwork, IBoundary, IMonitorEventObject, INumberOfDecimalPlaceEventObject
    {
        /// <summary>
        /// 創造支流流程塊時，一併產生支流流程塊的各個Part
        /// </summary>
        /// <param name="objID">支流流程塊ID</param>
        /// <param name="isValidCloseBranch">是否建立下方水平線與結尾</param>
        private List<ObjectBase> GetBranchElements(long objID, bool isValidCloseBranch)
        {
            // Builds the drawable parts of one branch, all keyed by objID: the top line and its
            // hit rect, the title line and its hit rect, and only when isValidCloseBranch is true,
            // the bottom line, its hit rect and the end line. An open branch therefore gets 4
            // parts and a closed branch gets 7.
            List<ObjectBase> branchBlockList = new List<ObjectBase>();

            //上方水平線
            ObjBranchLine branchLineUP = new ObjBranchLine(
                objID,
                HIT_TYPE.BRANCH_UP,
                bEnabled
                );
            branchLineUP.ParentNetwork = this;
            // The top line and its hit rect start hidden, and nothing in this method makes them
            // visible again.
            branchLineUP.Visibility = Visibility.Hidden;
            branchBlockList.Add(branchLineUP);

            ObjHitRect upRect = new ObjHitRect(
               objID,
               HIT_TYPE.BRANCH_UP
               );
            upRect.ParentNetwork = this;
            // Each hit rect copies ParentObjectType from the line built just before it, so that
            // line has to exist first.
            upRect.ParentObjectType = branchLineUP.ObjectType;
            upRect.Visibility = Visibility.Hidden;
            branchBlockList.Add(upRect);

            //strLogicTitle
            ObjBranchLine branchLineTitle = new ObjBranchLine(
                objID,
                HIT_TYPE.BRANCH_TITLE,
                bEnabled
                );
            branchLineTitle.ParentNetwork = this;
            // Only the title line has its folding control made visible here.
            branchLineTitle.FoldingOutVisibility = Visibility.Visible;
            branchBlockList.Add(branchLineTitle);

            ObjHitRect titleRect = new ObjHitRect(
               objID,
               HIT_TYPE.BRANCH_TITLE);
            titleRect.ParentNetwork = this;
            titleRect.ParentObjectType = branchLineTitle.ObjectType;
            branchBlockList.Add(titleRect);
            //end

            if (isValidCloseBranch)
            {
                //下方水平線
                ObjBranchLine branchLineDown = new ObjBranchLine(
                objID,
                HIT_TYPE.BRANCH_DOWN,
                bEnabled
                );
                // These lower parts exist only for a closed branch. The end line added after them
                // has no hit rect of its own.
                branchLineDown.ParentNetwork = this;
                branchBlockList.Add(branchLineDown);

                ObjHitRect downRect = new ObjHitRect(
                   objID,
                   HIT_TYPE.BRANCH_DOWN);
                downRect.ParentNetwork = this;
                downRect.ParentObjectType = branchLineDown.ObjectType;
                branchBlockList.Add(downRect);
                //end
                ObjBranchLine branchLineEnd = new ObjBranchLine(
                    objID,
                    HIT_TYPE.BRANCH_END,
                    bEnabled
                    );
                branchLineEnd.ParentNetwork = this;
                branchBlockList.Add(branchLineEnd);
            }

            // Parts are added in top-to-bottom order: up, title, then down and end for a closed
            // branch.
            return branchBlockList;
        }


        /// <summary>
        /// 創造支流流程塊
        /// </summary>
        /// <param name="blocks">流程塊集合</param>
        private BlockBase CreateBranchBlock(List<ObjectBase> blocks, bool isValidCloseBranch, bool isRecordParent = true)
        {
            // One new UUID serves as both the branch's ID and the objID of every part from
            // GetBranchElements, so the branch and all its parts share a single ID.
            long b_uuid = Utilities.GetUUID();
            List<ObjectBase> branchBlockList = GetBranchElements(b_uuid,isValidCloseBranch);
            BlockBranchData data = new BlockBranchData(
                 b_uuid,
                 blocks,
                 OBJECT_TYPE.BLOCK_BRANCH,
                 branchBlockList);

            // Handlers are bound as soon as the branch exists. The matching
            // UnBindingBranchBlockHandler call happens when a branch is merged into another one
            // and discarded.
            BindingBranchBlockHandler(data);
            //● 更新block的Parent
            if (isRecordParent)
            {
                // With isRecordParent true (the default, and the only way this file calls it),
                // each child in data.BlockParts is re-pointed to the new branch. The cast assumes
                // every child is a BlockBase.
                foreach (var item in data.BlockParts)
                {
                    (item as BlockBase).Parent = data;
                }
            }
            // IsExistCloseBranch is only ever set to true here. When isValidCloseBranch is false,
            // the value the constructor gave is left as it is.
            if(isValidCloseBranch == true)
            {
                data.IsExistCloseBranch = true;
            }
            return data;
        }

        /// <summary>
        /// 創造支流流程塊
        /// </summary>
        /// <param name="currBlock">藉以建構支流流程塊之目前方塊</param>
        /// <param name="direction">插入支流流程塊的方向</param>
        private BlockBase CreateBranchBlock(BlockBase currBlock, List<ObjectBase> insertBlocks, INSERT_DIRECTION direction, bool isValidCloseBranch)
        {
            //建立BlockBase的列表進行傳遞參數
            List<ObjectBase> combineBlocks = new List<ObjectBase>() { currBlock };

            // Places the inserts around currBlock C. With inserts [A,B], TOP gives [A,B,C] and
            // BOTTOM gives [C,A,B]. Any other direction leaves only [C], so the inserts are
            // dropped.
            if (direction == INSERT_DIRECTION.TOP)
            {
                combineBlocks.InsertRange(0, insertBlocks);
            }
            else if (direction == INSERT_DIRECTION.BOTTOM)
            {
                combineBlocks.InsertRange(1, insertBlocks);
            }
            //● 創造支流流程塊
            return CreateBranchBlock(combineBlocks, isValidCloseBranch);
        }

        /// <summary>
        ///  插入支流流程塊至支流流程塊，中間或兩端方塊對象可選
        /// </summary>
        /// <param name="currBranchBlock">目前支流流程塊</param>
        /// <param name="insertBlock">已選中中或兩端的插入方塊對象</param>
        /// <param name="direction">中間或兩端選取方向</param>
        private bool InsertBlockInBranchHorizontalDirection(
            BlockBranchData currBranchBlock,
            BlockCanvasData insertBlock,
            INSERT_DIRECTION direction = INSERT_DIRECTION.IDIR_RIGHT)
        {
            // The branch is wrapped in a one-item list so IsOutlinkBlockExisted can check it. The
            // check always uses IDIR_RIGHT, whatever direction was passed in.
            List<ObjectBase> blocks = new List<ObjectBase>() { currBranchBlock };
            //判斷是否為外聯方塊，若為外聯方塊，則不可插入
            if(IsOutlinkBlockExisted(blocks, INSERT_DIRECTION.IDIR_RIGHT))
            {
                eventObject.OnSendInvalidInputNotificationHandler(string.Empty);
                return false;
            }
            // If the check passes, the insert and canvas refresh are delegated using the branch ID
            // and a hit type derived from the branch's block type and the direction. Its result is
            // returned unchanged.
            return InsertBlockWithUpdateCanvas(currBranchBlock.ID, Utilities.GetHitType(currBranchBlock.BlockType, direction), insertBlock.ObjectType, insertBlock, true);
        }

        /// <summary>
        ///  插入支流流程塊至支流流程塊，中間或兩端方塊對象可選
        /// </summary>
        /// <param name="currBranchBlock">目前支流流程塊</param>
        /// <param name="insertBlocks">已選中中或兩端的插入方塊對象</param>
        /// <param name="direction">中間或兩端選取方向</param>
        private bool InsertBlocksInBranchRight(
            BlockBranchData currBranchBlock,
            List<ObjectBase> insertBlocks,
            INSERT_DIRECTION direction = INSERT_DIRECTION.IDIR_RIGHT)
        {
            // An empty selection returns false without raising the notification.
            if (insertBlocks.Count == 0)
            {
                return false;
            }

            bool isSucceeded = false;
            bool isNeedNotification = false;

            BlockBase parentOfBranchBlock = null;
            // FindBranchBlockIndex fills parentOfBranchBlock through ref. A null parent means the
            // branch sits in the top-level list.
            int branchBlockIndex = FindBranchBlockIndex(currBranchBlock.ID, ref parentOfBranchBlock);
            List<ObjectBase> blockList = GetCurrentBlockList(parentOfBranchBlock);

            //判斷是否為外聯方塊，若為外聯方塊，則不可插入
            bool isExistInserOutlinktBlock = IsOutlinkBlockExisted(insertBlocks, INSERT_DIRECTION.IDIR_RIGHT);
            bool isExistCurrOutlinktBlock = IsOutlinkBlockExisted(currBranchBlock.BlockParts, INSERT_DIRECTION.IDIR_RIGHT);
            // Inserting is allowed only when neither the inserts nor the branch's own parts
            // contain an outlink block.
            if (!isExistInserOutlinktBlock && !isExistCurrOutlinktBlock)
            {
                // Elsewhere in this file the branch's own slot is the returned index minus one. So
                // with the branch at slot 2 (returned 3), a right insert goes in at 3, just after
                // it, and a left insert goes in at 2, pushing the branch right.
                if (direction == INSERT_DIRECTION.IDIR_LEFT)
                {
                    //插入方塊左側
                    blockList.InsertRange(branchBlockIndex - 1, insertBlocks);
                }
                else
                {
                    //插入方塊右側
                    blockList.InsertRange(branchBlockIndex, insertBlocks);
                }
                // The inserts become siblings of the branch, so they take its parent, which is
                // null at top level.
                foreach (var item in insertBlocks)
                {
                    (item as BlockBase).Parent = parentOfBranchBlock;
                }

                isSucceeded = true;
            }
            else
            {
                isNeedNotification = true;
            }
            //● 無插入成功之方塊時，跳出Dialog提醒操作之方塊無放置成功之長條方塊(退回原方塊狀態)
            if (isNeedNotification)
            {
                eventObject.OnSendInvalidInputNotificationHandler(string.Empty);
            }
            return isSucceeded;
        }

        /// <summary>
        /// 插入支流流程塊下方區域
        /// </summary>
        /// <param name="currBlock">目前流程塊</param>
        /// <param name="insertBlock">插入方塊</param>
        private bool InsertBlockInBranchBottom(BlockBranchData currBlock, BlockCanvasData insertBlock)
        {
            // Wraps the single block in a list and follows the list-based bottom insert.
            return InsertBlocksInBranchBottom(currBlock, new List<ObjectBase>() { insertBlock });

        }
        /// <summary>
        /// 插入支流流程塊上方或下方區域
        /// </summary>
        /// <param name="currBlock">目前流程塊</param>
        /// <param name="insertBlock">插入方塊</param>
        /// <param name="direction">插入方向(上方或下方)</param>
        private bool InsertBlockInBranchVerticalDirection(
            BlockBranchData currBlock,
            BlockCanvasData insertBlock,
            INSERT_DIRECTION direction)
        {
            // Wraps the single block in a list so both overloads share one path.
            return InsertBlockInBranchVerticalDirection(
                currBlock,
                new List<ObjectBase>() { insertBlock },
                direction);
        }

        /// <summary>
        /// 插入支流流程塊上方或下方區域
        /// </summary>
        /// <param name="currBranchBlock">目前支流流程塊</param>
        /// <param name="insertBlocks">插入方塊集合</param>
        /// <param name="direction">插入方向(上方或下方)</param>
        private bool InsertBlockInBranchVerticalDirection(
            BlockBranchData currBranchBlock,
            List<ObjectBase> insertBlocks,
            INSERT_DIRECTION direction)
        {
            // An empty selection returns false without raising the notification.
            if (insertBlocks.Count == 0)
            {
                return false;
            }

            bool isSucceeded = false;
            bool isNeedNotification = false;

            //判斷是否為外聯方塊，若為外聯方塊，則不可插入
            bool isExistInserOutlinktBlock = IsOutlinkBlockExisted(insertBlocks, INSERT_DIRECTION.IDIR_RIGHT);
            bool isExistCurrOutlinktBlock = IsOutlinkBlockExisted(currBranchBlock.BlockParts, INSERT_DIRECTION.IDIR_RIGHT);

            // These three cases cover every combination except "inserts have an outlink, branch
            // parts do not". That remaining combination is handled by the else-if below.
            if (((isExistInserOutlinktBlock && isExistCurrOutlinktBlock) ||
                (!isExistInserOutlinktBlock && !isExistCurrOutlinktBlock) ||
                (!isExistInserOutlinktBlock && isExistCurrOutlinktBlock)))
            {
                // A single branch being dropped is dissolved: its parts are appended to the end of
                // this branch, whatever the direction.
                if (insertBlocks.Count == 1 && (insertBlocks[0] as BlockBase).BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {
                    BlockBase combanBranchBlock = (insertBlocks[0] as BlockBase);
                    List<ObjectBase> combanBranchParts = combanBranchBlock.BlockParts;

                    currBranchBlock.BlockParts.AddRange(combanBranchParts);
                    foreach (var item in combanBranchParts)
                    {
                        (item as BlockBase).Parent = currBranchBlock;
                    }
                    // The emptied source branch is detached and its handlers unbound, so only its
                    // former children remain in the tree.
                    combanBranchBlock.Parent = null;
                    UnBindingBranchBlockHandler(combanBranchBlock as BlockBranchData);
                }
                else
                {
                    BlockBase combineInsertBlock = null;
                    //Only one of selected block
                    if (insertBlocks.Count == 1)
                    {
                        combineInsertBlock = insertBlocks[0] as BlockBase;
                        combineInsertBlock.Parent = currBranchBlock;
                    }
                    else
                    {
                        //combine selected blocks to a block
                        BlockBase continuousBlock = CreateContinuousBlock(insertBlocks);
                        continuousBlock.Parent = currBranchBlock;
                        combineInsertBlock = continuousBlock;
                    }

                    //調整子支流流程塊至支流流程塊
                    if (direction == INSERT_DIRECTION.BOTTOM)
                    {
                        currBranchBlock.BlockParts.Add(combineInsertBlock);
                    }
                    else
                    {
                        currBranchBlock.BlockParts.Insert(0, combineInsertBlock);
                    }
                }

                isSucceeded = true;
            }
            else if(isExistInserOutlinktBlock && !isExistCurrOutlinktBlock)
            {
                // The outlink inserts cannot go inside the branch, so the branch's position among
                // its siblings is found and the inserts are chained after it.
                List<ObjectBase> currBlocks = GetCurrentBlockList(currBranchBlock.Parent);
                int index = FindBlockIndex(currBlocks, currBranchBlock);

                BlockBase combineBlock = null;
                if (insertBlocks.Count == 1)
                {
                    //串聯在支流流程塊後端
                    if (currBranchBlock.Parent == null ||
                        (currBranchBlock.Parent != null && currBranchBlock.Parent.Parent?.BlockType == BLOCK_TYPE.BLOCK_BRANCH && 
                        (currBranchBlock.Parent.Parent as BlockBranchData).IsExistCloseBranch == false))
                    {
                        //變成支流內部方塊＋支流外部方塊
                        combineBlock = CombineBehindBlocksInBranch( 
                                                    currBranchBlock.Parent,
                                                    currBlocks, 
                                                    index,
                                                    insertBlocks[0] as BlockBase);
                    }
                }
                else if (insertBlocks.Count > 1)
                {
                    //串聯在支流流程塊後端
                    if (currBranchBlock.Parent == null ||
                        (currBranchBlock.Parent != null && currBranchBlock.Parent.Parent?.BlockType == BLOCK_TYPE.BLOCK_BRANCH &&
                        (currBranchBlock.Parent.Parent as BlockBranchData).IsExistCloseBranch == false))
                    {
                        //變成支流內部方塊＋支流外部方塊
                        combineBlock = CombineBehindBlocksInBranch(
                                                currBranchBlock,
                                                currBlocks,
                                                index,
                                                insertBlocks);
                    }
                }
                // A null result from CombineBehindBlocksInBranch, or a skipped call, counts as a
                // refused insert.
                if (combineBlock == null)
                {
                    isNeedNotification = true;
                }
                else
                {
                    isSucceeded = true;
                }
            }
            else
            {
                isNeedNotification = true;
            }

            //● 無插入成功之方塊時，跳出Dialog提醒操作之方塊無放置成功之長條方塊(退回原方塊狀態)
            if (isNeedNotification)
            {
                // The notification is raised once, whichever path refused the insert.
                eventObject.OnSendInvalidInputNotificationHandler(string.Empty);
            }
            return isSucceeded;
        }

        /// <summary>
        /// 插入支流流程塊下方區域
        /// </summary>
        /// <param name="currBranchBlock"></param>
        /// <param name="insertBlocks"></param>
        /// <returns></returns>
		private bool InsertBlocksInBranchBottom(BlockBranchData currBranchBlock, List<ObjectBase> insertBlocks)
        {
            //● 判斷插入的方塊數是為零
            if (insertBlocks.Count == 0)
            {
                // Nothing to insert: returns false without the notification.
                return false;
            }

            bool isSucceeded = false;
            bool isNeedNotification = false;

            //判斷是否為外聯方塊，若為外聯方塊，則不可插入
            bool isExistInserOutlinktBlock = IsOutlinkBlockExisted(insertBlocks, INSERT_DIRECTION.IDIR_RIGHT);
            bool isExistCurrOutlinktBlock = IsOutlinkBlockExisted(currBranchBlock.BlockParts, INSERT_DIRECTION.IDIR_RIGHT);

            // Same outlink rule as the vertical variant: everything passes except "inserts have an
            // outlink, branch parts do not".
            if (((isExistInserOutlinktBlock && isExistCurrOutlinktBlock) ||
                (!isExistInserOutlinktBlock && !isExistCurrOutlinktBlock) ||
                (!isExistInserOutlinktBlock && isExistCurrOutlinktBlock)))
            {
                // A single dropped branch is dissolved: its parts are appended here, and it is
                // detached and unbound.
                if (insertBlocks.Count == 1 && (insertBlocks[0] as BlockBase).BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {
                    BlockBase combanBranchBlock = (insertBlocks[0] as BlockBase);
                    List<ObjectBase> combanBranchParts = combanBranchBlock.BlockParts;

                    currBranchBlock.BlockParts.AddRange(combanBranchParts);
                    foreach (var item in combanBranchParts)
                    {
                        (item as BlockBase).Parent = currBranchBlock;
                    }
                    combanBranchBlock.Parent = null;
                    UnBindingBranchBlockHandler(combanBranchBlock as BlockBranchData);
                }
                else
                {
                    //● 轉換選中方塊至CONTINUOUS模組(selectedObjects)
                    BlockBase combineInsertBlock = CreateContinuousBlock(insertBlocks);
                    // Even a single block is wrapped in a continuous block here, unlike
                    // InsertBlockInBranchVerticalDirection, which inserts a lone block as it is.
                    combineInsertBlock.Parent = currBranchBlock;

                    //● 重組串聯方塊
                    //【串聯上段】
                    //　將目前所選中的List<ObjectBase>塞入CONTINUOUS集合後，作為支流內部新流程塊(取代目前選中的區塊集合)
                    currBranchBlock.BlockParts.Add(combineInsertBlock);
                }
                // Reached by both the merge path and the wrap path, so either one reports success.
                isSucceeded = true;
            }
            else if (isExistInserOutlinktBlock && !isExistCurrOutlinktBlock)
            {
                // Outlink inserts are chained after the branch in its parent's list, under the
                // same top-level or open-grandparent rule as the vertical variant.
                List<ObjectBase> currBlocks = GetCurrentBlockList(currBranchBlock.Parent);
                int index = FindBlockIndex(currBlocks, currBranchBlock);

                BlockBase combineBlock = null;
                if (insertBlocks.Count == 1)
                {
                    //串聯在支流流程塊後端
                    if (currBranchBlock.Parent == null ||
                        (currBranchBlock.Parent != null && currBranchBlock.Parent.Parent?.BlockType == BLOCK_TYPE.BLOCK_BRANCH &&
                        (currBranchBlock.Parent.Parent as BlockBranchData).IsExistCloseBranch == false))
                    {
                        //變成支流內部方塊＋支流外部方塊
                        combineBlock = CombineBehindBlocksInBranch(
                                                    currBranchBlock.Parent,
                                                    currBlocks,
                                                    index,
                                                    insertBlocks[0] as BlockBase);
                    }
                }
                else if (insertBlocks.Count > 1)
                {
                    //串聯在支流流程塊後端
                    if (currBranchBlock.Parent == null ||
                        (currBranchBlock.Parent != null && currBranchBlock.Parent.Parent?.BlockType == BLOCK_TYPE.BLOCK_BRANCH &&
                        (currBranchBlock.Parent.Parent as BlockBranchData).IsExistCloseBranch == false))
                    {
                        //變成支流內部方塊＋支流外部方塊
                        combineBlock = CombineBehindBlocksInBranch(
                                                currBranchBlock,
                                                currBlocks,
                                                index,
                                                insertBlocks);
                    }
                }
                // A null result from CombineBehindBlocksInBranch, or a skipped call, counts as a
                // refused insert.
                if (combineBlock == null)
                {
                    isNeedNotification = true;
                }
                else
                {
                    isSucceeded = true;
                }
            }
            else
            {
                isNeedNotification = true;
            }

            //● 無插入成功之方塊時，跳出Dialog提醒操作之方塊無放置成功之長條方塊(退回原方塊狀態)
            if (isNeedNotification)
            {
                eventObject.OnSendInvalidInputNotificationHandler(string.Empty);
            }
            return isSucceeded;
        }

        /// <summary>
        /// 貼上方塊
        /// </summary>
        /// <param name="startBlockID">複製起始方塊ID</param>
        /// <param name="endBlockID">複製起始方塊ID，若為single複製，則起始點等於終點</param>
        /// <param name="direction">貼上方向(若多選tag有上下兩端，則終點方向才有效)</param>
        /// <param name="insertBlocks">貼上方塊</param>
        /// <returns></returns>
        public bool PasteBlocks(long startBlockID, long endBlockID, INSERT_DIRECTION direction, List<ObjectBase> insertBlocks, List<int> startPosIndexList = null, List<int> endPosIndexList = null)
        {
            // Stays false when either target cannot be found or when no direction case below
            // applies.
            bool isSucceeded = false;

            //前方之ID選取項目不動，藉以取得後方之貼上選取之項目
            IObject startBlock = FindBlockByUUID(startBlockID);
            IObject endBlock = FindBlockByUUID(endBlockID);

            // Each ID is searched both as an ordinary block and as a branch block.
            IObject startBranchBlock = FindBranchBlockByUUID(startBlockID);
            IObject endBranchBlock = FindBranchBlockByUUID(endBlockID);

            //outlink in branch
            if(startBlock == null && startBranchBlock == null)
            {
                // If neither search finds the ID, the block is looked up by its index path
                // instead, as for an outlink inside a branch.
                startBranchBlock = FindBlockByIndexList(startPosIndexList);
            }
            if (endBlock == null && endBranchBlock == null)
            {
                endBranchBlock = FindBlockByIndexList(endPosIndexList);
            }

            // A match as an ordinary block takes priority over a match as a branch block. The
            // result is cast to BlockBase.
            BlockBase objStartBlock = (startBlock != null ? 
                startBlock: startBranchBlock != null ? 
                startBranchBlock : null) as BlockBase;

            BlockBase objEndBlock = (endBlock != null ? 
                endBlock : endBranchBlock != null ? 
                endBranchBlock : null) as BlockBase;

            // Both targets must resolve. Otherwise the method returns false without the
            // notification.
            if (objStartBlock != null && objEndBlock != null)
            {
                // A single normal block pasted to the right goes next to the end block. Which
                // helper runs depends on whether the end block is normal or a branch.
                if (insertBlocks.Count == 1 && 
                    (insertBlocks[0] as BlockBase).BlockType == BLOCK_TYPE.BLOCK_NORMAL)
                {
                    if (direction == INSERT_DIRECTION.IDIR_RIGHT)
                    {
                        if (objEndBlock.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
                        {
                            isSucceeded = InsertBlockInBlockRight(
                            objEndBlock as BlockCanvasData,
                            insertBlocks[0] as BlockCanvasData);
                        }
                        else if (objEndBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                        {
                            isSucceeded = InsertBlockInBranchHorizontalDirection(objEndBlock as BlockBranchData, insertBlocks[0] as BlockCanvasData);
                        }
                    }
                    else if (direction == INSERT_DIRECTION.BOTTOM || direction == INSERT_DIRECTION.TOP)
                    {
                        // For TOP or BOTTOM, the whole start-to-end range is handed over, so both
                        // ends matter.
                        isSucceeded = InsertBlockInBlocksVerticalDirection(objStartBlock, objEndBlock, insertBlocks[0] as BlockCanvasData, direction);
                    }
                }
                else if (direction == INSERT_DIRECTION.IDIR_RIGHT)
                {
                    // Several blocks, or a single non-normal block, pasted to the right use the
                    // list-based helpers and again depend on the end block's type.
                    if (objEndBlock.BlockType == BLOCK_TYPE.BLOCK_NORMAL)
                    {
                        isSucceeded = InsertBlocksInBlockHorizontalDirection(
                            objEndBlock as BlockCanvasData,
                            insertBlocks,
                            INSERT_DIRECTION.IDIR_RIGHT);
                    }
                    else if (objEndBlock.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                    {
                        isSucceeded = InsertBlocksInBranchRight(objEndBlock as BlockBranchData, insertBlocks);
                    }
                }
                else if (direction == INSERT_DIRECTION.BOTTOM)
                {
                    // Only BOTTOM is handled for several blocks. TOP with several blocks matches
                    // no case and returns false.
                    isSucceeded = InsertBlocksInBlocksBottom(objStartBlock, objEndBlock, insertBlocks);
                }
            }

            return isSucceeded;
        }

        /// <summary>
        /// A null parent selects the network's top-level Blocks, otherwise the parent's BlockParts.
        /// Callers insert into and remove from the returned list directly.
        /// </summary>
        private List<ObjectBase> GetCurrentBlockList(BlockBase parent)
        {
            List<ObjectBase> blockList = null;
            if (parent == null)
            {
                blockList = Blocks;
            }
            else
            {
                blockList = parent.BlockParts;
            }
            return blockList;
        }

        /// <summary>
        /// Copies an inclusive range. For start 1 and end 3 it returns three items, and when start
        /// is greater than end it returns an empty list.
        /// </summary>
        private List<ObjectBase> GetTargetBlockList(List<ObjectBase> blockList ,int startIndex, int endIndex)
        {
            List<ObjectBase> blocks = new List<ObjectBase>();
            for (int i = startIndex; i <= endIndex; ++i)
            {
                blocks.Add(blockList[i]);
            }
            return blocks;
        }

        /// <summary>
        /// Wraps the single block in a list and follows the list-based bottom insert.
        /// </summary>
        private bool InsertBlockInBlocksBottom(BlockBase startBlock ,BlockBase endBlock, BlockCanvasData insertBlock)
        {
            return InsertBlocksInBlocksBottom(startBlock ,endBlock, new List<ObjectBase>() { insertBlock });
        }

        /// <summary>
        /// Wraps the single block in a list and follows the list-based vertical insert.
        /// </summary>
        private bool InsertBlockInBlocksVerticalDirection(BlockBase startBlock, BlockBase endBlock, BlockCanvasData insertBlock, INSERT_DIRECTION direction)
        {
            return InsertBlockInBlocksVerticalDirection(startBlock, endBlock, new List<ObjectBase>() { insertBlock }, direction);
        }

        /// <summary>
        /// 選中中間或兩端時，插入支流流程塊上方或下方區域
        /// </summary>
        /// <param name="startBlock">開始block</param>
        /// <param name="endBlock">結束block</param>
        /// <param name="insertBlocks">已選中中間或兩端的方塊集合</param>
        /// <param name="direction">中間或兩端的選取方向</param>
        /// <returns></returns>
        private bool InsertBlockInBlocksVerticalDirection(BlockBase startBlock, BlockBase endBlock, List<ObjectBase> insertBlocks, INSERT_DIRECTION direction)
        {
            bool isSucceeded = false;

            //● 判斷插入的方塊數是否為零
            if (insertBlocks.Count == 0)
            {
                // Unlike the branch helpers, an empty selection here also raises the notification.
                eventObject.OnSendInvalidInputNotificationHandler(string.Empty);
                return isSucceeded;
            }

            // blockList is taken from the start block's parent before the index lookups. A branch
            // lookup through ref can then replace parent, which is the value later used for Parent
            // and the continuous check.
            BlockBase parent = startBlock.Parent;
            List<ObjectBase> blockList = GetCurrentBlockList(parent);

            // A normal block's slot comes straight from FindBlockIndex. A branch's slot is
            // FindBranchBlockIndex minus one, matching the convention used in
            // InsertBlocksInBranchRight.
            int startBlockIndex = startBlock.BlockType == BLOCK_TYPE.BLOCK_NORMAL ? FindBlockIndex(blockList, startBlock) : FindBranchBlockIndex((startBlock).ID, ref parent) - 1;
            int endBlockIndex = endBlock.BlockType == BLOCK_TYPE.BLOCK_NORMAL ? FindBlockIndex(blockList, endBlock) : FindBranchBlockIndex((endBlock).ID, ref parent) - 1;

            //● 判斷是否為外聯方塊，若為外聯方塊，則不可插入
            bool isExistInserOutlinktBlock = IsOutlinkBlockExisted(insertBlocks, INSERT_DIRECTION.BOTTOM);
            List<ObjectBase> targetBlocks = GetTargetBlockList(blockList, startBlockIndex, endBlockIndex);
            bool isExistCurrOutlinktBlock = IsOutlinkBlockExisted(targetBlocks, INSERT_DIRECTION.IDIR_RIGHT);

            // This flag becomes the close flag of any new branch, so a new branch is closed only
            // when neither side contains an outlink.
            bool isInCloseBranch = ((!isExistInserOutlinktBlock && !isExistCurrOutlinktBlock));

            // Proceeds only when both sides have outlinks or neither does. A mixed case returns
            // false with the notification.
            if (((isExistInserOutlinktBlock && isExistCurrOutlinktBlock) ||
                (!isExistInserOutlinktBlock && !isExistCurrOutlinktBlock)))
            {
                //insert targetBlocks in Close Branch
                if (insertBlocks.Count == 1 && (insertBlocks[0] as BlockBase).BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {
                    // If the range is the whole content of a continuous parent, nothing is
                    // wrapped. The dropped branch's parts are placed right after that continuous
                    // block in the grandparent's list.
                    if (IsPasteOnEntireContinuousBlock(parent, blockList, startBlockIndex, endBlockIndex))
                    {
                        BlockBase tmpGrandParent = parent.Parent;
                        blockList = GetCurrentBlockList(tmpGrandParent);
                        int index= FindBlockIndex(blockList, parent);
                        // For example, with the grandparent list [P, X] and P at index 0, parts
                        // [A,B] produce [P, A, B, X].
                        blockList.InsertRange(index + 1, (insertBlocks[0] as BlockBase).BlockParts);
                        foreach (var item in(insertBlocks[0] as BlockBase).BlockParts)
                        {
                            (item as BlockBase).Parent = tmpGrandParent;
                        }
                    }
                    else
                    {
                        // Otherwise the range is wrapped into one continuous block, and a new
                        // branch is built holding that block followed by the dropped branch's
                        // parts.
                        BlockBase continuousBlock = CreateContinuousBlock(targetBlocks);
                        BlockBase createdBranchBlock = CreateBranchBlock(continuousBlock, (insertBlocks[0] as BlockBase).BlockParts, INSERT_DIRECTION.BOTTOM, isInCloseBranch);
                        createdBranchBlock.Parent = parent;

                        // The range is replaced in place. For [A,B,C,D] with start 1 and end 2, B
                        // and C are removed and the new branch goes in at slot 1, giving [A,
                        // branch, D].
                        blockList.RemoveRange(startBlockIndex, endBlockIndex - startBlockIndex + 1);
                        blockList.Insert(startBlockIndex, createdBranchBlock);
                    }

                    isSucceeded = true;
                }
                //insert targetBlocks in non-CLose Branch
                else
                {
                    if (IsPasteOnEntireContinuousBlock(parent, blockList, startBlockIndex, endBlockIndex))
                    {
                        BlockBase tmpGrandParent = parent.Parent;
                        blockList = GetCurrentBlockList(tmpGrandParent);
                        int index = FindBlockIndex(blockList, parent);
                        // A lone normal block is inserted directly after the continuous parent.
                        // Anything else is first merged into one continuous block.
                        if(IsANormalBlock(insertBlocks))
                        {
                            BlockBase combineInsertBlock = insertBlocks[0] as BlockBase;
                            combineInsertBlock.Parent = tmpGrandParent;
                            blockList.Insert(index + 1, combineInsertBlock);
                        }
                        else
                        {
                            //combine insert blocks to a block
                            BlockBase combineInsertBlock = CreateContinuousBlock(insertBlocks);
                            combineInsertBlock.Parent = tmpGrandParent;
                            blockList.Insert(index + 1, combineInsertBlock);
                        }
                        
                    }
                    else
                    {
                        BlockBase continuousBlock = CreateContinuousBlock(targetBlocks);
                        BlockBase createdBranchBlock = null;
                        //Only one of insert blocks
                        if (insertBlocks.Count == 1)
                        {
                            // Only this single-insert case passes on the caller's direction, so
                            // TOP puts the insert above the wrapped range inside the new branch.
                            createdBranchBlock = CreateBranchBlock(continuousBlock, new List<ObjectBase>() { insertBlocks[0] }, direction, isInCloseBranch);
                        }
                        else
                        {
                            BlockBase combineInsertBlock = CreateContinuousBlock(insertBlocks);
                            // Several inserts are merged into one continuous block and always
                            // placed below the wrapped range.
                            createdBranchBlock = CreateBranchBlock(continuousBlock, new List<ObjectBase>() { combineInsertBlock }, INSERT_DIRECTION.BOTTOM, isInCloseBranch);
                        }
                        createdBranchBlock.Parent = parent;

                        blockList.RemoveRange(startBlockIndex, endBlockIndex - startBlockIndex + 1);
                        blockList.Insert(startBlockIndex, createdBranchBlock);
                    }
                    isSucceeded = true;
                }
            }
            // Both accepted paths set success, so this fires only for the mixed outlink case.
            if(!isSucceeded)
            {
                eventObject.OnSendInvalidInputNotificationHandler(string.Empty);
            }
            return isSucceeded;
        }


        /// <summary>
        /// 選中中間或兩端時，插入支流流程塊下方區域
        /// </summary>
        /// <param name="startBlock">開始block</param>
        /// <param name="endBlock">結束block</param>
        /// <param name="insertBlocks">已選中中間或兩端的方塊集合</param>
        /// <returns></returns>
        private bool InsertBlocksInBlocksBottom(BlockBase startBlock, BlockBase endBlock, List<ObjectBase> insertBlocks)
        {
            // Follows InsertBlockInBlockVerticalDirection step for step, except that every new
            // branch puts the inserts below the wrapped range.
            bool isSucceeded = false;

            //● 判斷插入的方塊數是否為零
            if (insertBlocks.Count == 0)
            {
                eventObject.OnSendInvalidInputNotificationHandler(string.Empty);
                return isSucceeded;
            }

            BlockBase parent = startBlock.Parent;
            List<ObjectBase> blockList = GetCurrentBlockList(parent);

            // A branch's own slot is FindBranchBlockIndex minus one, and the ref call can replace
            // parent.
            int startBlockIndex = startBlock.BlockType == BLOCK_TYPE.BLOCK_NORMAL ? FindBlockIndex(blockList, startBlock) : FindBranchBlockIndex((startBlock).ID, ref parent) - 1;
            int endBlockIndex = endBlock.BlockType == BLOCK_TYPE.BLOCK_NORMAL ? FindBlockIndex(blockList, endBlock) : FindBranchBlockIndex((endBlock).ID, ref parent) - 1;

            //● 判斷是否為外聯方塊，若為外聯方塊，則不可插入
            bool isExistInserOutlinktBlock = IsOutlinkBlockExisted(insertBlocks, INSERT_DIRECTION.BOTTOM);
            List<ObjectBase> targetBlocks = GetTargetBlockList(blockList, startBlockIndex, endBlockIndex);
            bool isExistCurrOutlinktBlock = IsOutlinkBlockExisted(targetBlocks, INSERT_DIRECTION.IDIR_RIGHT);

            // A new branch is closed only when neither the inserts nor the target range contain an
            // outlink.
            bool isInCloseBranch = ((!isExistInserOutlinktBlock && !isExistCurrOutlinktBlock));

            if (((isExistInserOutlinktBlock && isExistCurrOutlinktBlock) ||
                (!isExistInserOutlinktBlock && !isExistCurrOutlinktBlock)))
            {
                //insert targetBlocks in Close Branch
                if (insertBlocks.Count == 1 && (insertBlocks[0] as BlockBase).BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {
                    // If the range fills a continuous parent, the dropped branch's parts go right
                    // after that parent in the grandparent's list.
                    if (IsPasteOnEntireContinuousBlock(parent, blockList, startBlockIndex, endBlockIndex))
                    {
                        BlockBase tmpGrandParent = parent.Parent;
                        blockList = GetCurrentBlockList(tmpGrandParent);
                        int index = FindBlockIndex(blockList, parent);
                        blockList.InsertRange(index + 1, (insertBlocks[0] as BlockBase).BlockParts);
                        foreach (var item in (insertBlocks[0] as BlockBase).BlockParts)
                        {
                            (item as BlockBase).Parent = tmpGrandParent;
                        }
                    }
                    else
                    {
                        BlockBase continuousBlock = CreateContinuousBlock(targetBlocks);
                        BlockBase createdBranchBlock = CreateBranchBlock(continuousBlock, (insertBlocks[0] as BlockBase).BlockParts, INSERT_DIRECTION.BOTTOM, isInCloseBranch);
                        createdBranchBlock.Parent = parent;

                        // The selected range collapses into the single new branch at the start
                        // slot.
                        blockList.RemoveRange(startBlockIndex, endBlockIndex - startBlockIndex + 1);
                        blockList.Insert(startBlockIndex, createdBranchBlock);
                    }

                    isSucceeded = true;
                }
                //insert targetBlocks in non-CLose Branch
                else
                {
                    if (IsPasteOnEntireContinuousBlock(parent, blockList, startBlockIndex, endBlockIndex))
                    {
                        BlockBase tmpGrandParent = parent.Parent;
                        blockList = GetCurrentBlockList(tmpGrandParent);
                        int index = FindBlockIndex(blockList, parent);
                        // A lone normal block goes directly after the continuous parent. Several
                        // blocks are merged into one continuous block first.
                        if (IsANormalBlock(insertBlocks))
                        {
                            BlockBase combineInsertBlock = insertBlocks[0] as BlockBase;
                            combineInsertBlock.Parent = tmpGrandParent;
                            blockList.Insert(index + 1, combineInsertBlock);
                        }
                        else
                        {
                            //combine insert blocks to a block
                            BlockBase combineInsertBlock = CreateContinuousBlock(insertBlocks);
                            combineInsertBlock.Parent = tmpGrandParent;
                            blockList.Insert(index + 1, combineInsertBlock);
                        }
                    }
                    else
                    {
                        BlockBase continuousBlock = CreateContinuousBlock(targetBlocks);
                        BlockBase createdBranchBlock = null;
                        //Only one of insert blocks
                        if (insertBlocks.Count == 1)
                        {
                            // Even a single insert uses BOTTOM here, so it always lands below the
                            // wrapped range.
                            createdBranchBlock = CreateBranchBlock(continuousBlock, new List<ObjectBase>() { insertBlocks[0] }, INSERT_DIRECTION.BOTTOM, isInCloseBranch);
                        }
                        else
                        {
                            BlockBase combineInsertBlock = CreateContinuousBlock(insertBlocks);
                            createdBranchBlock = CreateBranchBlock(continuousBlock, new List<ObjectBase>() { combineInsertBlock }, INSERT_DIRECTION.BOTTOM, isInCloseBranch);
                        }
                        createdBranchBlock.Parent = parent;

                        blockList.RemoveRange(startBlockIndex, endBlockIndex - startBlockIndex + 1);
                        blockList.Insert(startBlockIndex, createdBranchBlock);
                    }

                    isSucceeded = true;
                }
            }
            // Both accepted paths set success, so this fires only for the mixed outlink case.
            if (!isSucceeded)
            {
                eventObject.OnSendInvalidInputNotificationHandler(string.Empty);
            }
            return isSucceeded;
        }

        private bool IsANormalBlock(List<ObjectBase> blocks)
        {
            // True only for exactly one block of type BLOCK_NORMAL. An empty list or two normal
            // blocks give false.
            if (blocks.Count == 1 &&
                            ((blocks[0] as BlockBase)).BlockType == BLOCK_TYPE.BLOCK_NORMAL)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private bool IsPasteOnEntireContinuousBlock(BlockBase parent, List<ObjectBase> blockList, int startBlockIndex, int endBlockIndex)
        {
            // True when the range covers all of a continuous parent's list. With 3 children, start
            // 0 and end 2 give true, while start 0 and end 1 give false.
            if (parent != null && 
                parent.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS 
                &&startBlockIndex == 0 && endBlockIndex == (blockList.Count-1))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //用來判定現有的方塊是否處於CLOSE_BRANCH的Contitue中或者direct child branch
        private bool IsBlockInCloseBranch(BlockBase block)
        {
            // Only a normal block with a parent can qualify. It must sit directly in a closed
            // branch, or in a continuous block whose parent is a closed branch.
            bool isInCB = false;
            if (block.BlockType == BLOCK_TYPE.BLOCK_NORMAL && block.Parent != null)
            {
                BlockBase parent = block.Parent;
                if (parent.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                {
                    if ((parent as BlockBranchData).IsExistCloseBranch == true)
                    {
                        isInCB = true;
                    }
                }
                else if (parent.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS)
                {
                    // The search stops at this second level, so deeper nesting is not reported as
                    // inside a closed branch.
                    BlockBase parent2 = parent.Parent;
                    if (parent2 != null && parent2.BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                    {
                        if ((parent2 as BlockBranchData).IsExistCloseBranch == true)
                        {
                            isInCB = true;
                        }
                    }
                }
            }
            return isInCB;
        }

        /// <summary>
        /// 插入外聯方塊，只有outlink才為true，非outlink預設為false
        /// call by 移動/撤銷/回復 for 外聯方塊
        /// </summary>
        /// <param name="currBlock"></param>
        /// <param name="currHitType"></param>
        /// <param name="insertedObjType"></param>
        /// <param name="block"></param>
        /// <param name="isInBranch"></param>
        /// <returns></returns>
        private bool InsertBlockInOutLink(BlockBase currBlock ,ref HIT_TYPE currHitType , OBJECT_TYPE insertedObjType, BlockBase block, bool isInBranch)
        {
            // currHitType is passed by ref, so a switch to a bottom hit type below is also seen by
            // the caller.
            bool res = false;


            // When the inserted block is an outlink and the current block is also an outlink, a
            // left or right hit is turned into the current block's bottom hit before the outlink
            // insert.
            if (eventObject.IsOutLinkBlockHandler((block as BlockCanvasData).ObjectType))
            {
                //當方塊向right且是outlink時，說明直接有兩個outlink，並且是由一個outlink起點開始插入於另一個outlink之後
                if (eventObject.IsOutLinkBlockHandler((currBlock as BlockCanvasData).ObjectType))
                {
                    if(Utilities.GetDirection(currHitType, true) == INSERT_DIRECTION.IDIR_RIGHT || Utilities.GetDirection(currHitType, true) == INSERT_DIRECTION.IDIR_LEFT)
                    {
                        currHitType = Utilities.GetHitType((currBlock as BlockCanvasData).ObjectType, INSERT_DIRECTION.BOTTOM);
                    }
                }
                // The outlink insert receives the class's HitObjType and the possibly adjusted hit
                // type, with the final flag set to true.
                res = InsertOutlinkBlockInLink(currBlock, HitObjType, currHitType, insertedObjType, block, true);
            }
            else
            {
                // A non-outlink block is inserted only when eventObject accepts the hit type and
                // block type for this position.
                if (eventObject.IsValidBlockInsertion(
                    this,
                    currBlock,
                    currHitType,
                    (block as BlockCanvasData).ObjectType,
                    isInBranch))
                {
                    //● 插入block
                    InsertBlock(currBlock.ID, currHitType, block);
                    res = true;
                }
                else if(eventObject.IsOutLinkBlockHandler((currBlock as BlockCanvasData).ObjectType) &&
                        Utilities.GetDirection(currHitType, true) == INSERT_DIRECTION.IDIR_RIGHT)
                {
                    //若無法插入至非outlink時，則嘗試插入至下方
                    currHitType = Utilities.GetHitType((currBlock as BlockCanvasData).ObjectType, INSERT_DIRECTION.BOTTOM);
                    // If the direct insert is refused but the target is an outlink hit on its
                    // right, the hit is moved to its bottom and the inlink-on-outlink path is
                    // tried. Any other refusal returns false.
                    res = InsertInlinkBlockOnOutLinkBlock(currBlock, HitObjType, currHitType, insertedObjType, block, true);
                }
            }
            return res;
        }
        private bool InsertInlinkBlockOnOutLinkBlock(BlockBase currBlock, HIT_TYPE objHitRectType, HIT_TYPE currHitType, OBJECT_TYPE insertedObjType, BlockBase block, bool isInOutLink = false)
        {
            // Forwards to InsertOutlinkBlockInLink with the final flag false, where the outlink
            // path above passes true.
            return InsertOutlinkBlockInLink(currBlock, objHitRectType, currHitType, insertedObjType, block, false);
        }
    }
}
