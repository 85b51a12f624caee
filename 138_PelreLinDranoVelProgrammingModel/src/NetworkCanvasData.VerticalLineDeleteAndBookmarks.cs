/*
 * Removes a vertical line in a ladder network by merging two sibling branch blocks into one. It
 * also holds helpers that find a neighbouring object by position, and members that show, hide and
 * remove a network's bookmark. DeleteVerticalLine locates the two branches and calls
 * CombineGroupsByHorizental, which flattens each branch into an indexed list with
 * GetBlockPartsExpanded, pairs entries at the same index into new continuous blocks appended to
 * the left branch, and regroups nested branches whose lengths do not line up. The left branch's
 * original parts are then dropped, the right branch is removed from its parent collection, and
 * RecheckParallelStructureLegitimacy flattens a parent left holding a single branch. Bookmark
 * members work on ForegroundItems and Head and report changes through eventObject.
 */
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 梯級畫布資料類別
    /// </summary>
    public partial class NetworkCanvasData : IGraphicLangAddressUsages, INetwork, IBoundary, IMonitorEventObject, INumberOfDecimalPlaceEventObject
    {
        /// <summary>
        /// Returns an entry of posReference that lies in the same row band (Y difference strictly
        /// within plus or minus diffYPosThreshhold) and to the left of currPosition. Every match
        /// overwrites targetObj, so the result is the last qualifying entry in enumeration order,
        /// not necessarily the nearest one. The result is null when nothing qualifies or the
        /// threshold is zero or negative.
        /// </summary>
        private IObject FindLeftBlock(Point currPosition, double diffYPosThreshhold, Dictionary<Point, IObject> posReference)
        {
            IObject targetObj = null;

            foreach (KeyValuePair<Point, IObject> item in posReference)
            {
                double diffPos = currPosition.Y - item.Key.Y;
                if (diffPos < diffYPosThreshhold && diffPos > -diffYPosThreshhold)
                {
                    if (currPosition.X > item.Key.X)
                    {
                        targetObj = item.Value;
                    }
                }
            }

            return targetObj;
        }

        /// <summary>
        /// Uses the same row-band test as FindLeftBlock but for entries to the right of
        /// currPosition; the loop stops at the first match, so the result is the first qualifying
        /// entry in enumeration order, or null.
        /// </summary>
        private IObject FindRightBlock(Point currPosition, double diffYPosThreshhold, Dictionary<Point, IObject> posReference)
        {
            IObject targetObj = null;

            foreach (KeyValuePair<Point, IObject> item in posReference)
            {
                double diffPos = currPosition.Y - item.Key.Y;
                if (diffPos < diffYPosThreshhold && diffPos > -diffYPosThreshhold)
                {
                    if (currPosition.X < item.Key.X)
                    {
                        targetObj = item.Value;
                        break;
                    }
                }
            }

            return targetObj;
        }

        /// <summary>
        /// Searches a column band (X difference strictly within plus or minus diffXPosThreshhold)
        /// for entries above currPosition, smaller Y being higher. Among matches it keeps the
        /// smallest signed X difference: with currPosition.X at 100, a candidate at X 98
        /// (difference 2) is replaced by one at X 103 (difference -3). A stored difference of
        /// exactly 0 counts as nothing chosen yet, so the next match replaces it.
        /// </summary>
        private IObject FindUpBlock(Point currPosition, double diffXPosThreshhold, Dictionary<Point, IObject> posReference)
        {
            IObject targetObj = null;
            double targetDiff = 0;

            foreach (KeyValuePair<Point, IObject> item in posReference)
            {
                double diffPos = currPosition.X - item.Key.X;
                if (diffPos < diffXPosThreshhold && diffPos > -diffXPosThreshhold)
                {
                    if (currPosition.Y > item.Key.Y)
                    {
                        if (targetDiff == 0)
                        {
                            targetDiff = diffPos;
                            targetObj = item.Value;
                        }
                        else if (targetDiff > diffPos)
                        {
                            targetDiff = diffPos;
                            targetObj = item.Value;
                        }
                    }
                }
            }

            return targetObj;
        }

        /// <summary>
        /// Same column-band search as FindUpBlock, but for entries below currPosition.
        /// </summary>
        private IObject FindDownBlock(Point currPosition, double diffXPosThreshhold, Dictionary<Point, IObject> posReference)
        {
            IObject targetObj = null;
            double targetDiff = 0;

            foreach (KeyValuePair<Point, IObject> item in posReference)
            {
                double diffPos = currPosition.X - item.Key.X;
                if (diffPos < diffXPosThreshhold && diffPos > -diffXPosThreshhold)
                {
                    if (currPosition.Y < item.Key.Y)
                    {
                        if (targetDiff == 0)
                        {
                            targetDiff = diffPos;
                            targetObj = item.Value;

                            // A first match lying exactly in the same column ends the search at
                            // once.
                            if (targetDiff == 0)
                            {
                                break;
                            }
                        }
                        else if (targetDiff > diffPos)
                        {
                            targetDiff = diffPos;
                            targetObj = item.Value;
                        }
                    }
                }
            }

            return targetObj;
        }

        /// <summary>
        /// 刪除垂直線
        /// </summary>
        /// <param name="branchBlockID">分行ID</param>
        /// <returns>是否成功刪除垂直線</returns>
        public bool DeleteVerticalLine(long branchBlockID)
        {
            var result = false;

            BlockBase orgParent = null;
            // FindBranchBlockIndex reports the parent holding the branch (null for the top-level
            // Blocks list) and the index used below to pick the second branch from that same
            // collection.
            int startIndex = FindBranchBlockIndex(branchBlockID, ref orgParent);

            var blockCollection = orgParent == null ? Blocks : orgParent.BlockParts;
            foreach (BlockBase item in blockCollection)
            {
                if (item.ID == branchBlockID)
                {
                    BlockBase branch2 = null;
                    if (orgParent == null)
                    {
                        branch2 = Blocks[startIndex] as BlockBase;
                    }
                    else
                    {
                        branch2 = orgParent.BlockParts[startIndex] as BlockBase;
                    }

                    // Listeners are told that the whole second branch goes away before its parts
                    // are moved into the first branch.
                    NotifyToDeleteEntireBranch(branch2);
                    CombineGroupsByHorizental(orgParent, startIndex, item, branch2);
                    result = true;
                    // Leaving the loop at once matters because the merge has just removed branch2
                    // from the collection being enumerated.
                    break;
                }
            }

            // False when no block in the collection carries branchBlockID.
            return result;
        }

        /// <summary>
        /// Raises both deletion events for this block inside this network, passing false as the
        /// third argument of the branch event.
        /// </summary>
        private void NotifyToDeleteEntireBranch(BlockBase block)
        {
            eventObject.OnDeleteNetworkBranchHandler(ID, block.ID, false);
            eventObject.OnDeleteNetworkBranchChildBlocksHandler(ID, block.ID);
        }

        /// <summary>
        /// Merges branch2 into branch1 side by side and returns the parent that finally holds the
        /// result. New parts are appended after branch1's original parts, and those originals are
        /// cut off at the end, so helpers that take the last N parts of branch1 only see merged
        /// output. Each index i pairs branch1's entry with branch2's entry. When a nested group
        /// (GroupIndex above 0) on either side closes or runs out, the pairs built for it are
        /// rewrapped into a new branch, and the two flags carry an open group into later
        /// iterations.
        /// </summary>
        private BlockBase CombineGroupsByHorizental(BlockBase orgParent, int startIndex, BlockBase branch1, BlockBase branch2)
        {
            BlockBase rtnNewParent = orgParent;
            try
            {
                // Remembered so the original parts, which stay at the front while new ones are
                // appended, can be removed once merging is done.
                var orgBranchBlockCount = branch1.BlockParts.Count;

                //取得分行展開並合併的分行集合
                var block1Expanded = GetBlockPartsExpanded(branch1, true);
                // Branch1 is expanded as the left side (continuous parts ending in a branch) and
                // branch2 as the right side (continuous parts starting with a branch).
                var block2Expanded = GetBlockPartsExpanded(branch2, false);

                var branch1HaveLeftIncompleteBlocks = false;
                var branch2HaveLeftIncompleteBlocks = false;
                for (int i = 0; i < block1Expanded.Count; i++)
                {
                    // 取得指定Index的區塊
                    var partObjs = new List<ObjectBase>();
                    if (block1Expanded.Count > i)
                    {
                        // An expanded entry contributes itself if it is a normal block, or its own
                        // direct parts if it is continuous or a branch, so a pair can hold more
                        // than two objects.
                        partObjs.AddRange(GetBlockParts(block1Expanded[i].Block as BlockBase));
                    }

                    // 把兩個分行的Block放在同一個集合裡頭
                    if (block1Expanded.Count == block2Expanded.Count)
                    {
                        // Across the three cases, branch2's entry at i is added exactly when i is
                        // below block2Expanded.Count; in the last case i is always below
                        // block1Expanded.Count, which is then the smaller count.
                        partObjs.AddRange(GetBlockParts(block2Expanded[i].Block as BlockBase));
                    }
                    else if (block1Expanded.Count > block2Expanded.Count)
                    {
                        if (i < block2Expanded.Count)
                        {
                            partObjs.AddRange(GetBlockParts(block2Expanded[i].Block as BlockBase));
                        }
                    }
                    else
                    {
                        if (i < block1Expanded.Count)
                        {
                            partObjs.AddRange(GetBlockParts(block2Expanded[i].Block as BlockBase));
                        }
                    }

                    // A single object means only one side supplied something at this index, so
                    // nothing is paired. It goes straight into branch1, unless branch2 has a group
                    // left open; in that case the remaining entries are regrouped and i is moved
                    // past them.
                    if (partObjs.Count == 1)
                    {
                        if (branch2HaveLeftIncompleteBlocks)
                        {
                            if (HandleIncompleteLeftBlocksForCombiningHorizontal(branch1, block1Expanded, ref i))
                            {
                                branch2HaveLeftIncompleteBlocks = false;
                            }
                            continue;
                        }

                        branch1.BlockParts.Add(partObjs[0]);
                        (partObjs[0] as BlockBase).Parent = branch1;
                        continue;
                    }
                    // Indices past the end of either expanded list yield a fresh BlockGroupInfo
                    // from GetCurrentBlockGroupInfo instead of throwing.
                    var currentBranch1GroupInfo = GetCurrentBlockGroupInfo(block1Expanded, i);
                    var currentBranch2GroupInfo = GetCurrentBlockGroupInfo(block2Expanded, i);

                    if (branch2HaveLeftIncompleteBlocks)
                    {
                        // Branch2 ran out inside a group and this index is not part of a branch2
                        // group, so the rest of branch1 is regrouped together with the last merged
                        // part and i jumps ahead.
                        if (currentBranch2GroupInfo.GroupIndex == 0)
                        {
                            if (HandleIncompleteLeftBlocksForCombiningHorizontal(branch1, block1Expanded, ref i))
                            {
                                branch2HaveLeftIncompleteBlocks = false;
                            }
                            continue;
                        }
                    }

                    // The pair is wrapped in a new continuous block so both sides sit on one row
                    // inside branch1, and each object is reparented to it.
                    var continuousData = new BlockContinuousData(Utilities.GetUUID(), partObjs, OBJECT_TYPE.BLOCK_CONTINUOUS_DATA);
                    continuousData.Parent = branch1;
                    foreach (BlockBase item in partObjs)
                    {
                        item.Parent = continuousData;
                    }
                    branch1.BlockParts.Add(continuousData);

                    if (currentBranch1GroupInfo.GroupIndex > 0)
                    {
                        // Branch1's group closes at this index.
                        if (currentBranch1GroupInfo.GroupIndex == currentBranch1GroupInfo.GroupCount)
                        {
                            // If branch2's group closed earlier, branch1's remaining blocks are
                            // pushed into the last continuous block of that earlier wrapper
                            // instead of starting a new one.
                            if (branch2HaveLeftIncompleteBlocks && currentBranch1GroupInfo.RemainingBlocks.Any())
                            {
                                AddRemaingBlocksInLastBlockToCombineHorizontal(branch1, currentBranch1GroupInfo, true);
                                branch2HaveLeftIncompleteBlocks = false;

                                if (currentBranch2GroupInfo.GroupIndex > 0)
                                {
                                    //因為branch2的左邊block還需要處理，所以這裡需讓branch1有好像左邊確實是分行且內容做得到的感覺，以讓下面條件成立（i+1後）
                                    branch1HaveLeftIncompleteBlocks = true;
                                }
                            }
                            else
                            {
                                // Takes the GroupCount pairs just appended for this group off
                                // branch1's tail, wraps them in a new branch and puts branch1's
                                // remaining blocks in front of it. For example, a branch1 group of
                                // 3 leaves pairs c1, c2 and c3 at the tail, which become one
                                // branch preceded by the remaining blocks.
                                var continuousObjs1 = GetContinuousObjsWithNewBranchToCombineHorizontal(branch1, currentBranch1GroupInfo.GroupCount, currentBranch1GroupInfo.RemainingBlocks);

                                if (currentBranch2GroupInfo.GroupIndex > 0 && currentBranch2GroupInfo.GroupIndex < currentBranch2GroupInfo.GroupCount)
                                {
                                    //因為branch2的左邊block還需要處理，所以這裡需讓branch1有好像左邊確實是分行且內容做得到的感覺，以讓下面條件成立（i+1後）
                                    branch1HaveLeftIncompleteBlocks = true;
                                }
                                //有Continue合并的Block，就直接添加合并之后的节点
                                else if (currentBranch2GroupInfo.GroupIndex > 0 && currentBranch2GroupInfo.GroupIndex == currentBranch2GroupInfo.GroupCount)
                                {
                                    // Both groups close here, and the difference in their lengths
                                    // decides how branch2's remaining blocks are attached.
                                    var group2Or1 = currentBranch1GroupInfo.GroupCount - currentBranch2GroupInfo.GroupCount;
                                    if (group2Or1 > 0)
                                    {
                                        // Branch1's group is longer. With counts 3 and 2, the new
                                        // branch holds c1, c2 and c3: c1 is taken off, and c2 and
                                        // c3 go into branch11, followed by branch2's remaining
                                        // blocks in one continuous block. Branch12 then holds c1
                                        // and that continuous block, replacing the original new
                                        // branch.
                                        var rightContinuousObj = continuousObjs1.Last();
                                        continuousObjs1.Remove(rightContinuousObj);
                                        var contObjs = (rightContinuousObj as BlockBranchData).BlockParts;
                                        var retireObjs = new List<ObjectBase>();

                                        var rightRetireObjs = contObjs.Take(group2Or1).ToArray();
                                        contObjs.RemoveRange(0, group2Or1);
                                        var branch11 = CreateBranchBlock(contObjs, true, true);
                                        var contForBranch11 = new List<ObjectBase>();
                                        contForBranch11.Add(branch11);
                                        contForBranch11.AddRange(currentBranch2GroupInfo.RemainingBlocks);

                                        retireObjs.AddRange(rightRetireObjs);
                                        retireObjs.Add(CreateContinuousBlock(contForBranch11));
                                        var branch12 = CreateBranchBlock(retireObjs, true, true);
                                        continuousObjs1.Add(branch12);
                                    }
                                    else if (group2Or1 < 0)
                                    {
                                        // Branch2's group is longer, so its extra pairs were
                                        // appended to branch1 before this group's pairs. That many
                                        // parts are taken from branch1's current end, which no
                                        // longer holds this group. They are combined with the
                                        // wrapped group into branch12, followed by branch2's
                                        // remaining blocks.
                                        var leftOverObjCount = System.Math.Abs(group2Or1);
                                        var retireObjs = new List<ObjectBase>();
                                        var idx = branch1.BlockParts.Count - leftOverObjCount;
                                        var rightRetireObjs = branch1.BlockParts.Skip(idx).Take(leftOverObjCount).ToArray();
                                        branch1.BlockParts.RemoveRange(idx, leftOverObjCount);
                                        retireObjs.AddRange(rightRetireObjs);

                                        var contForBranch11 = continuousObjs1.ToList();
                                        continuousObjs1.Clear();
                                        retireObjs.Add(CreateContinuousBlock(contForBranch11));
                                        var branch12 = CreateBranchBlock(retireObjs, true, true);
                                        continuousObjs1.Add(branch12);
                                        continuousObjs1.AddRange(currentBranch2GroupInfo.RemainingBlocks);
                                    }
                                    else
                                    {
                                        // Equal lengths: branch2's remaining blocks simply follow
                                        // the new branch.
                                        continuousObjs1.AddRange(currentBranch2GroupInfo.RemainingBlocks);
                                    }
                                }
                                AddContinuousBlockInBranchLeftToCombineHorizontal(branch1, continuousObjs1);
                            }
                        }
                        else if (i == block2Expanded.Count - 1)
                        {
                            // Branch2 ends at this index while branch1's group is still open. If
                            // branch2 is itself in a group, that group's count of pairs is wrapped
                            // and its remaining blocks are placed after it; otherwise the pairs so
                            // far in branch1's group are wrapped. The flag then makes later
                            // indices regroup branch1's leftovers.
                            if (currentBranch1GroupInfo.GroupIndex < currentBranch1GroupInfo.GroupCount)
                            {
                                if (currentBranch2GroupInfo.GroupIndex > 0)
                                {
                                    var continuousObjs1 = GetContinuousObjsWithNewBranchToCombineHorizontal(branch1, currentBranch2GroupInfo.GroupCount);
                                    continuousObjs1.AddRange(currentBranch2GroupInfo.RemainingBlocks);
                                    AddContinuousBlockInBranchLeftToCombineHorizontal(branch1, continuousObjs1);
                                }
                                else
                                {
                                    var continuousObjs1 = GetContinuousObjsWithNewBranchToCombineHorizontal(branch1, currentBranch1GroupInfo.GroupIndex);
                                    AddContinuousBlockInBranchLeftToCombineHorizontal(branch1, continuousObjs1);

                                    // 右側是主線產生區塊
                                }

                                branch2HaveLeftIncompleteBlocks = true;
                            }
                        }
                        else
                        {
                            // Branch1 is mid-group while branch2 closes its group here. Branch2's
                            // GroupIndex pairs are wrapped with its remaining blocks, and the flag
                            // sends the rest of branch1's group to regrouping.
                            if (currentBranch2GroupInfo.GroupIndex > 0 && currentBranch2GroupInfo.GroupIndex == currentBranch2GroupInfo.GroupCount)
                            {
                                var continuousObjs1 = GetContinuousObjsWithNewBranchToCombineHorizontal(branch1, currentBranch2GroupInfo.GroupIndex);
                                continuousObjs1.AddRange(currentBranch2GroupInfo.RemainingBlocks);
                                AddContinuousBlockInBranchLeftToCombineHorizontal(branch1, continuousObjs1);
                                branch2HaveLeftIncompleteBlocks = true;
                            }
                        }
                    }
                    else if (currentBranch2GroupInfo.GroupIndex > 0)
                    {
                        // Only branch2 is in a group, and it closes here.
                        if (currentBranch2GroupInfo.GroupIndex == currentBranch2GroupInfo.GroupCount)
                        {
                            // Branch1 ran out inside an earlier group, so branch2's remaining
                            // blocks are appended to the last continuous block of that group's
                            // wrapper.
                            if (branch1HaveLeftIncompleteBlocks && currentBranch2GroupInfo.RemainingBlocks.Any())
                            {
                                AddRemaingBlocksInLastBlockToCombineHorizontal(branch1, currentBranch2GroupInfo, false);
                                branch1HaveLeftIncompleteBlocks = false;
                            }
                            else
                            {
                                // 左側是主線產生區塊
                                var continuousObjs1 = GetContinuousObjsWithNewBranchToCombineHorizontal(branch1, currentBranch2GroupInfo.GroupIndex);
                                continuousObjs1.AddRange(currentBranch2GroupInfo.RemainingBlocks);
                                AddContinuousBlockInBranchLeftToCombineHorizontal(branch1, continuousObjs1);

                                //原本BLOCK集合分行的處理迴圈尚未結束
                                if (currentBranch1GroupInfo?.GroupIndex > 0 && currentBranch1GroupInfo?.GroupIndex < currentBranch1GroupInfo?.GroupCount)
                                {
                                    branch2HaveLeftIncompleteBlocks = true;
                                }
                            }
                        }
                        else if (i == block1Expanded.Count - 1)
                        {
                            // Branch1 ends while branch2's group is still open. The pairs so far
                            // are wrapped, and the flag sends branch2's rest to
                            // HandleIncompleteRightBlocksForCombiningHorizontal after the loop.
                            var continuousObjs1 = GetContinuousObjsWithNewBranchToCombineHorizontal(branch1, currentBranch2GroupInfo.GroupIndex);
                            AddContinuousBlockInBranchLeftToCombineHorizontal(branch1, continuousObjs1);

                            branch1HaveLeftIncompleteBlocks = true;
                        }
                    }
                }

                // With a group still open, branch2's entries from index block1Expanded.Count
                // onward are regrouped; otherwise they are moved into branch1 one by one and
                // reparented.
                if (branch1HaveLeftIncompleteBlocks)
                {
                    if (HandleIncompleteRightBlocksForCombiningHorizontal(branch1, block1Expanded, block2Expanded))
                    {
                        branch1HaveLeftIncompleteBlocks = false;
                    }
                }
                else
                {
                    for (int i = block1Expanded.Count; i < block2Expanded.Count; i++)
                    {
                        branch1.BlockParts.Add(block2Expanded[i].Block);
                        UpdateNormalBlockParentToCombineHorizontal(branch1, block2Expanded[i].Block);
                    }
                }

                // Drops branch1's original parts from the front, leaving only the merged output
                // appended during this call.
                branch1.BlockParts.RemoveRange(0, orgBranchBlockCount);

                // Branch2 is removed from whichever collection held both branches.
                if (orgParent == null)
                {
                    Blocks.Remove(branch2);
                }
                else
                {
                    orgParent.BlockParts.Remove(branch2);
                }

                // May replace rtnNewParent with its own parent when the merge left a continuous
                // block wrapping just one branch.
                RecheckParallelStructureLegitimacy(ref rtnNewParent);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return rtnNewParent;
        }

        /// <summary>
        /// When newParent is a continuous block whose only part is a branch, that branch is
        /// dissolved. Its parts are inserted into the grandparent's list right after newParent, the
        /// branch's deletion is announced, newParent is removed, parents are refreshed, and
        /// newParent becomes the grandparent. Returns true only in that case; a null newParent or
        /// any other shape is left unchanged.
        /// </summary>
        private bool RecheckParallelStructureLegitimacy(ref BlockBase newParent)
        {
            var result = false;
            if (newParent != null)
            {
                if (newParent.BlockType == BLOCK_TYPE.BLOCK_CONTINUOUS && newParent.BlockParts.Count == 1)
                {
                    if ((newParent.BlockParts[0] as BlockBase).BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                    {
                        var p = newParent.Parent;
                        var pBlockParts = GetCurrentBlockList(p);

                        var parentIndex = FindBlockIndex(pBlockParts, newParent);
                        // Inserting after newParent first keeps parentIndex valid for the RemoveAt
                        // below.
                        pBlockParts.InsertRange(parentIndex + 1, (newParent.BlockParts[0] as BlockBase).BlockParts);

                        NotifyToDeleteEntireBranch(newParent.BlockParts[0] as BlockBase);

                        pBlockParts.RemoveAt(parentIndex);

                        RefreshBlockParent(p);
                        result = true;
                        newParent = p;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Normal blocks yield themselves, continuous and branch blocks yield their direct parts,
        /// and any other block type yields an empty list.
        /// </summary>
        private List<ObjectBase> GetBlockParts(BlockBase block)
        {
            List<ObjectBase> result = new List<ObjectBase>();
            switch (block.BlockType)
            {
                case BLOCK_TYPE.BLOCK_NORMAL:
                    result.Add(block);
                    break;
                case BLOCK_TYPE.BLOCK_CONTINUOUS:
                case BLOCK_TYPE.BLOCK_BRANCH:
                    result.AddRange(block.BlockParts);
                    break;
                default:
                    break;
            }

            return result;
        }

        public void OnContentChanged()
        {
            // Forwards to the shared event object so listeners learn that this network's content
            // changed.
            eventObject.OnContentChangedHandler();
        }

        /// <summary>
        /// Allowed only when the branch found by ID has a next sibling in its parent's list and
        /// that sibling is a branch block. A missing branch, or a branch that is last in the list,
        /// gives false.
        /// </summary>
        public bool IsAllowDeleteVerticalLine(long branchBlockID)
        {
            var result = false;

            var orgBranch = FindBranchBlockByUUID(branchBlockID) as BlockBase;
            if (orgBranch != null)
            {
                var orgParent = orgBranch.Parent;
                var orgBlockList = GetCurrentBlockList(orgParent);

                int branchIndex = FindBlockIndex(orgBlockList, orgBranch);
                if (branchIndex < (orgBlockList.Count - 1))
                {
                    if ((orgBlockList[branchIndex + 1] as BlockBase).BlockType == BLOCK_TYPE.BLOCK_BRANCH)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 往左合併水平分行時，把集合放入分行後再放入左側分行
        /// </summary>
        /// <param name="branchLeft"></param>
        /// <param name="continuousBlockObjs"></param>
        private void AddContinuousBlockInBranchLeftToCombineHorizontal(BlockBase branchLeft, List<ObjectBase> continuousBlockObjs)
        {
            if (branchLeft != null)
            {
                // A null branchLeft leaves the objects untouched; otherwise they become one
                // continuous block appended to branchLeft's tail, with its parent set.
                var contObj = CreateContinuousBlock(continuousBlockObjs);
                branchLeft.BlockParts.Add(contObj);
                UpdateNormalBlockParentToCombineHorizontal(branchLeft, contObj);
            }
        }

        /// <summary>
        /// Removes the last groupCount parts of branchLeft, wraps them in a new branch, and returns
        /// that branch after any leftRemainingBlocks. For example, parts a to e with groupCount 3
        /// give index 2: the branch holds c, d and e, and branchLeft keeps a and b. A groupCount
        /// above the part count makes the index negative, and RemoveRange then throws.
        /// </summary>
        private List<ObjectBase> GetContinuousObjsWithNewBranchToCombineHorizontal(BlockBase branchLeft, int groupCount, List<ObjectBase> leftRemainingBlocks = null)
        {
            List<ObjectBase> result = new List<ObjectBase>();
            if (branchLeft != null)
            {
                var iaaaIdx = branchLeft.BlockParts.Count - groupCount;
                var branchObjs = branchLeft.BlockParts.Skip(iaaaIdx).Take(groupCount).ToList();
                branchLeft.BlockParts.RemoveRange(iaaaIdx, groupCount);

                var newLeftSideBranch1 = CreateBranchBlock(branchObjs, true, true);

                if (leftRemainingBlocks != null)
                {
                    result.AddRange(leftRemainingBlocks);
                }

                result.Add(newLeftSideBranch1);
            }

            return result;
        }


        /// <summary>
        /// Missing keys, such as an index past the end of the shorter branch, return a fresh
        /// BlockGroupInfo so callers can read its fields without checks.
        /// </summary>
        private static BlockGroupInfo GetCurrentBlockGroupInfo(Dictionary<int, BlockGroupInfo> branchExpanded, int i)
        {
            if (!branchExpanded.ContainsKey(i))
            {
                return new BlockGroupInfo();
            }

            return branchExpanded[i];
        }

        /// <summary>
        /// Attaches a group's remaining blocks to an already built wrapper. It takes the part
        /// GroupCount places from branchLeft's end, then that part's last branch child, then that
        /// branch's last continuous child. The blocks are inserted at its front for the left side
        /// or appended at its end for the right side. Any step that finds nothing ends the call
        /// without change.
        /// </summary>
        private static void AddRemaingBlocksInLastBlockToCombineHorizontal(BlockBase branchLeft, BlockGroupInfo targetBlockGroup, bool insertLeftSide)
        {
            BlockBase branch11;
            BlockBranchData branch11LeftContinuousBranch;
            BlockContinuousData branch11LeftLastContinuous;
            if (branchLeft == null || targetBlockGroup == null)
            {
                return;
            }

            var b10 = branchLeft.BlockParts.Skip(branchLeft.BlockParts.Count - targetBlockGroup.GroupCount).Take(1).FirstOrDefault();
            if (b10 == null)
            {
                return;
            }

            branch11 = b10 as BlockBase;
            branch11LeftContinuousBranch = branch11?.BlockParts.LastOrDefault(p => p is BlockBranchData) as BlockBranchData;
            if (branch11LeftContinuousBranch == null)
            {
                return;
            }

            branch11LeftLastContinuous = branch11LeftContinuousBranch.BlockParts.LastOrDefault(p => p is BlockContinuousData) as BlockContinuousData;
            if (branch11LeftLastContinuous != null)
            {
                if (insertLeftSide)
                {
                    branch11LeftLastContinuous.BlockParts.InsertRange(0, targetBlockGroup.RemainingBlocks);
                }
                else
                {
                    branch11LeftLastContinuous.BlockParts.AddRange(targetBlockGroup.RemainingBlocks);
                }

                UpdateNormalBlockParentToCombineHorizontal(branch11LeftLastContinuous, targetBlockGroup.RemainingBlocks);
            }
        }

        /// <summary>
        /// Regroups branch2's entries starting at index block1Expanded.Count, the first entry
        /// branch1 had no partner for; that key must exist. Always returns true.
        /// </summary>
        private bool HandleIncompleteRightBlocksForCombiningHorizontal(BlockBase branchLeft, Dictionary<int, BlockGroupInfo> branch1Expanded, Dictionary<int, BlockGroupInfo> branch2Expanded)
        {
            var branch2Group = branch2Expanded[branch1Expanded.Count];
            HandleIncompleteBlocksForCombiningHorizontal(branchLeft, branch2Expanded, branch1Expanded.Count, branch2Group, false /*false代表branch2位於右側*/ );

            return true;
        }

        private static void UpdateNormalBlockParentToCombineHorizontal(BlockBase parentBlock, IEnumerable<ObjectBase> childBlocks)
        {
            foreach (var block in childBlocks)
            {
                UpdateNormalBlockParentToCombineHorizontal(parentBlock, block);
            }
        }

        private static void UpdateNormalBlockParentToCombineHorizontal(BlockBase parentBlock, ObjectBase childBlock)
        {
            if (childBlock is BlockBase)
            {
                (childBlock as BlockBase).Parent = parentBlock;
            }
        }

        /// <summary>
        /// Regroups branch1's entries from i and moves i to the last index consumed, so the
        /// caller's loop increment resumes after them. Always returns true.
        /// </summary>
        private bool HandleIncompleteLeftBlocksForCombiningHorizontal(BlockBase branchLeft, Dictionary<int, BlockGroupInfo> branch1Expanded, ref int i)
        {
            var block1Group = branch1Expanded[i];
            i = HandleIncompleteBlocksForCombiningHorizontal(branchLeft, branch1Expanded, i, block1Group, true /*true代表branch1位於左側*/ );

            return true;
        }

        /// <summary>
        /// 往左合併水平分行時：可以做結束段的拆解與轉接，把前段也包在分行，
        /// 左邊可以把左側的集合資料跟自己Block放在新分行，
        /// 右邊可以把自己block跟右側集合放在新分行，缺的部份塞入分行殘留集合
        /// </summary>
        /// <param name="branchLeft">目標分行</param>
        /// <param name="branchExpanded">目標分行展開集合</param>
        /// <param name="index">分行展開集合的index</param>
        /// <param name="blockGroup">此次要展開並合併的BLOCK結構</param>
        /// <param name="branchInLeft">塊分行是左邊的真假</param>
        private int HandleIncompleteBlocksForCombiningHorizontal(BlockBase branchLeft, Dictionary<int, BlockGroupInfo> branchExpanded, int index, BlockGroupInfo blockGroup, bool branchInLeft)
        {
            // The last part already in branchLeft is pulled out and becomes the first member of
            // the first new branch only; later ranges start from a cleared list.
            var contObjsForNewBranch1 = GetNewCombineBranchObjsToCombineHorizontal(branchLeft);
            int startIndex = index;
            // Each range runs from an entry to the end of its group: GroupIndex 2 of 3 at index 4
            // gives end index 5.
            int endIndex = GetEndBlockIndexToComineHorizontal(startIndex, blockGroup);
            index = AddNewContinuousToHandleIncompleteBlocks(branchLeft, branchExpanded, contObjsForNewBranch1, startIndex, endIndex, branchInLeft);

            // Expanded keys run from 0 to Count - 1 without gaps, so the loop consumes ranges up
            // to the last entry of the list.
            while (endIndex < (branchExpanded.Count - 1))
            {
                startIndex = endIndex + 1;
                endIndex = GetEndBlockIndexToComineHorizontal(startIndex, branchExpanded[startIndex]);
                contObjsForNewBranch1.Clear();
                index = AddNewContinuousToHandleIncompleteBlocks(branchLeft, branchExpanded, contObjsForNewBranch1, startIndex, endIndex, branchInLeft);
            }

            return index;
        }

        /// <summary>
        /// 處理水平合併錯位時的殘留block，只有一個block（因展開所以一定是block）
        /// </summary>
        /// <param name="branchLeft">左分行</param>
        /// <param name="branchExpanded">水平分行展開的集合</param>
        /// <param name="branchObjs">要放進殘留block結合的項目</param>
        /// <param name="startIndex">開始殘留BLOCK的Index</param>
        /// <param name="endIndex">結束殘留BLOCK的Index</param>
        /// <param name="branchInLeft">水平分行是否在左側</param>
        private int AddNewContinuousToHandleIncompleteBlocks(BlockBase branchLeft, Dictionary<int, BlockGroupInfo> branchExpanded, List<ObjectBase> branchObjs, int startIndex, int endIndex, bool branchInLeft)
        {
            var continuousObjs1 = new List<ObjectBase>();

            // Appends entries startIndex to endIndex after whatever branchObjs already holds, and
            // all of them go into one new branch.
            for (int saveIndex = startIndex; saveIndex <= endIndex; saveIndex++)
            {
                branchObjs.Add(branchExpanded[saveIndex].Block);
            }

            // Remaining blocks sit on the outer side: before the new branch for the left branch,
            // after it for the right one.
            if (branchInLeft)
            {
                continuousObjs1.AddRange(branchExpanded[endIndex].RemainingBlocks);
                continuousObjs1.Add(CreateBranchBlock(branchObjs, true, true));
            }
            else
            {
                continuousObjs1.Add(CreateBranchBlock(branchObjs, true, true));
                continuousObjs1.AddRange(branchExpanded[endIndex].RemainingBlocks);
            }

            AddContinuousBlockInBranchLeftToCombineHorizontal(branchLeft, continuousObjs1);

            // Returning endIndex tells callers the last entry consumed.
            return endIndex;
        }

        /// <summary>
        /// Counts the entries left in the group after the start: startIndex 0 with GroupIndex 1 and
        /// GroupCount 4 gives 0 + 3 = 3, and an entry whose GroupIndex equals GroupCount ends at
        /// itself.
        /// </summary>
        private static int GetEndBlockIndexToComineHorizontal(int startIndex, BlockGroupInfo blockGroup)
        {
            int blockIndex = blockGroup.GroupIndex; // 要用Group的集合數而非Index
            int blockCount = blockGroup.GroupCount;

            return startIndex + (blockCount - blockIndex);
        }

        /// <summary>
        /// Removes the last part of branchLeft and returns it as a one-item list. Last() throws
        /// when branchLeft has no parts, and a null branch yields an empty list.
        /// </summary>
        private static List<ObjectBase> GetNewCombineBranchObjsToCombineHorizontal(BlockBase branchLeft)
        {
            List<ObjectBase> result = new List<ObjectBase>();
            if (branchLeft != null)
            {
                var accIdx = branchLeft.BlockParts.Last();
                branchLeft.BlockParts.Remove(accIdx);
                result.Add(accIdx);
            }

            return result;
        }

        /// <summary>
        /// Flattens branch's parts into a dictionary keyed from 0. For the left branch, a
        /// continuous part whose last child is a branch is replaced by that branch's parts; for the
        /// right branch, the test uses the first child. Other parts keep one key each, shifted by
        /// iAddCount. Left-side example: parts A, C and D, where C ends in a branch of P, Q and R,
        /// give keys 0 A, 1 P, 2 Q, 3 R and 4 D.
        /// </summary>
        private static Dictionary<int, BlockGroupInfo> GetBlockPartsExpanded(BlockBase branch, bool isBranchInLeft)
        {
            Dictionary<int, BlockGroupInfo> result = new Dictionary<int, BlockGroupInfo>();

            int iAddCount = 0;
            for (int i = 0; i < branch.BlockParts.Count; i++)
            {
                // && binds tighter than ||, so this reads as the right-side test or the left-side
                // test. First and Last throw on a continuous part with no children.
                if (!isBranchInLeft && (branch.BlockParts[i] is BlockContinuousData) && ((branch.BlockParts[i] as BlockContinuousData).BlockParts.First() is BlockBranchData) ||
                   (isBranchInLeft && (branch.BlockParts[i] is BlockContinuousData) && ((branch.BlockParts[i] as BlockContinuousData).BlockParts.Last() is BlockBranchData)))
                {
                    AddBlockGroupInfoExpaneded(result, branch, ref iAddCount, i, isBranchInLeft);
                }
                else
                {
                    result.Add(i + iAddCount, new BlockGroupInfo() { Block = branch.BlockParts[i] });
                }
            }

            return result;
        }

        /// <summary>
        /// Adds one entry per part of the chosen branch, with GroupIndex 1 to GroupCount. Only the
        /// last entry gets RemainingBlocks: the continuous part's BlockCanvasData children plus its
        /// other branch children, with the branches after the canvas blocks on the left side and
        /// before them on the right. expandCount grows by the part count minus one, which shifts
        /// later keys; in the earlier example, C adds 3 entries and later keys move up by 2.
        /// </summary>
        private static void AddBlockGroupInfoExpaneded(Dictionary<int, BlockGroupInfo> result, BlockBase parentBlock, ref int expandCount, int index, bool isBranchInLeft)
        {
            var continuousObj = parentBlock.BlockParts[index] as BlockContinuousData;
            var tempBlockArray = continuousObj.BlockParts.Where(p => p is BlockBranchData).ToArray();
            var branchObj = (isBranchInLeft ? tempBlockArray.Last() : tempBlockArray.First()) as BlockBranchData;

            for (int i = 0; i < branchObj.BlockParts.Count; i++)
            {
                var isLastItem = i == (branchObj.BlockParts.Count() - 1);

                var blockGroup = new BlockGroupInfo() { Block = branchObj.BlockParts[i], GroupIndex = i + 1, GroupCount = branchObj.BlockParts.Count };
                if (isLastItem)
                {
                    IEnumerable<ObjectBase> blocksLeft = continuousObj.BlockParts.Where(p => p is BlockCanvasData);

                    if (isBranchInLeft)
                    {
                        blockGroup.RemainingBlocks.AddRange(blocksLeft);

                        for (int j = 0; j < tempBlockArray.Length - 1; j++)
                        {
                            blockGroup.RemainingBlocks.Add(tempBlockArray[j]);
                        }
                    }
                    else
                    {
                        for (int j = 1; j < tempBlockArray.Length; j++)
                        {
                            blockGroup.RemainingBlocks.Add(tempBlockArray[j]);
                        }

                        blockGroup.RemainingBlocks.AddRange(blocksLeft);
                    }
                }

                result.Add(index + i + expandCount, blockGroup);
            }

            expandCount += branchObj.BlockParts.Count - 1;
        }

        public bool IsBookmark
        {
            get => isBookmark;
            // Only a real change is stored and mirrored to Head, which is then redrawn; setting
            // the same value does nothing.
            set
            {
                if (isBookmark != value)
                {
                    isBookmark = value;
                    if (Head != null)
                    {
                        Head.IsBookmark = value;
                        Head.InvalidateVisual();
                    }
                }
            }
        }

        /// <summary>
        /// True when the offset lies in BOOKMARK_AREA, with the left edge included and the right
        /// edge excluded.
        /// </summary>
        public bool IsToggleBookmark(double hitHorizOffset)
        {
            // 如果在書籤區域
            if (hitHorizOffset >= NetworkSize.BOOKMARK_AREA.Left && hitHorizOffset < NetworkSize.BOOKMARK_AREA.Right)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 新增書籤
        /// </summary>
        public void AddBookmark()
        {
            Utilities.GetUUID();
            // Asks listeners to recalculate this network's head canvas data.
            eventObject.OnCalculateNetworkHeadCanvasDataHandler(ID);
        }

        /// <summary>
        /// 移除書
        /// </summary>
        /// <returns></returns>
        public long RemoveBookmark()
        {
            // Hides, redraws and removes the first foreground item of type BOOKMARK_HEADER and
            // returns its ID, or 0 when the list is empty or holds no such item.
            long bookmarkId = 0;
            if (ForegroundItems.Count == 0)
            {
                return bookmarkId;
            }

            foreach (UIElement item in ForegroundItems)
            {
                var i = item as IObject;
                if (i.ObjectType == OBJECT_TYPE.BOOKMARK_HEADER)
                {
                    bookmarkId = i.ID;
                    item.Visibility = Visibility.Hidden;
                    item.InvalidateVisual();
                    ForegroundItems.Remove(item);
                }

                // Stopping once an ID is recorded ends the enumeration of ForegroundItems, which
                // has just been modified.
                if (bookmarkId != 0)
                {
                    break;
                }
            }

            return bookmarkId;
        }

        /// <summary>
        /// 顯示網路梯級的書籤
        /// ＊這支要注意Foreground的書籤物件是否為null，曾經發生過書籤為null造成開啟工程檔Exception狀況
        /// </summary>
        public void ShowBookmark()
        {
            // Only a foreground header that is an ObjBookmark is shown; if there is none, nothing
            // happens.
            var bookmark = FindForegroundObject(OBJECT_TYPE.BOOKMARK_HEADER) as ObjBookmark;
            if (bookmark != null)
            {
                bookmark.IsShowBookmark = true;
                bookmark.InvalidateVisual();
            }
        }

        /// <summary>
        /// 隱藏書籤並回傳是否要反灰龜狀按鈕功能表列
        /// </summary>
        /// <returns></returns>
        public long HideBookmark()
        {
            // Returns the ID of the bookmark just hidden, or 0 when the foreground is empty or
            // holds no ObjBookmark header. Unlike RemoveBookmark, the item stays in
            // ForegroundItems.
            long result = 0;
            if (ForegroundItems.Count == 0)
            {
                return result;
            }

            var bookmark = FindForegroundObject(OBJECT_TYPE.BOOKMARK_HEADER) as ObjBookmark;
            if (bookmark != null)
            {
                bookmark.IsShowBookmark = false;
                bookmark.InvalidateVisual();
                result = bookmark.ID;
            }

            return result;
        }

        private void OnBookmarkRemovedHandler(object sender, MouseEventArgs e)
        {
            ObjBookmark bookmark = sender as ObjBookmark;

            // The hit is reported to listeners before RemoveBookmark runs, so handlers still find
            // the bookmark in ForegroundItems; sender is expected to be the ObjBookmark.
            HitObjType = HIT_TYPE.HIT_NETWORK_BOOKMARK;

            eventObject.OnHitObjectActionHandler(ID, bookmark.ID, HitObjType, bookmark.ObjectType, 0, "");

            RemoveBookmark();
        }
    }
}
