/*
 * Builds the macro block for one convergence item by walking each incoming connection and grouping
 * the columns each branch yields by the parallel-merge object where that branch ends. If a branch
 * ends with no merge object, the item is parked in PendingTable as a BreakItem. A BreakItem holds
 * the partial block and the index where the walk stopped. Otherwise the groups are merged (several
 * targets) or appended directly (one target), optionally auto-fixed, and summarized by
 * CalculateMarcoBlockInfo. The merge and fix steps may reset the returned merge object to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Programming.Utility;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    public partial class SFCParserAlgorithm : IParserBase
    {
        #region Column Parser Method

        /// <summary>
        /// Parse Column
        /// </summary>
        public ISFCObject MergeColumnData(dynamic marcoItem, out MacroBlockData MacroBlock, bool AutoFix)
        {
            MacroBlockData currentMacroBlock = new MacroBlockData();
            ISFCObject ParallelMergeObj = null;
            int ContentIndex = 1;      // Start is 1 because index of '0' element is macro
            var currentMergToulObj = new Dictionary<ISFCObject, List<ColumnData>>(); //Record current number of parallel branch last one

            //==MacroBlock加入Sfc內容
            MarcoDataCopy(marcoItem, currentMacroBlock);

            // breakIndex keeps the index of the last connection visited, so after a break it names
            // the branch that stopped the walk. With an empty list it stays 0.
            int breakIndex = 0;
            for (int i = 0; i < marcoItem.ConnectionInList.Count; i++)
            {
                breakIndex = i;
                #region Getinner content
                Guid preValue = marcoItem.ConnectionInList[i].GlobalId;
                ColumnData outValue = new ColumnData();
                // The last connection gets 1, the first 0, and any between them -1. With three
                // connections, i = 0, 1, 2 gives 0, -1, 1. A single connection gets 1 because the
                // last-index test is checked first.
                int Orientation = i == marcoItem.ConnectionInList.Count - 1 ? 1 : i == 0 ? 0 : -1;
                // ContentIndex is passed by ref, so any advance made while reading one branch
                // carries into the next branch.
                GetColumninData(preValue, outValue, Orientation, ref ContentIndex, out ParallelMergeObj, true, AutoFix, true);
                if (ParallelMergeObj != null)
                    Console.WriteLine("i : {0} , Guid = {1}", i, ParallelMergeObj.GlobalId);
                #endregion

                #region Add Into Table
                // Branches ending at the same merge object share one list, so the dictionary has
                // one entry per distinct merge target.
                if (ParallelMergeObj != null)
                {
                    if (!currentMergToulObj.ContainsKey(ParallelMergeObj))
                    {
                        currentMergToulObj.Add(ParallelMergeObj, new List<ColumnData>() { outValue });
                    }
                    else
                    {
                        currentMergToulObj[ParallelMergeObj].Add(outValue);
                    }
                }
                if (ParallelMergeObj is SimultaneousDivergence)
                {
                    // Simultaneous Divergence(Convergence)是為了 BlockA + Step + BlockB 需要的接續訊息，此時外部接回方式也不知道，所以外部要接接從這裡返回巨集時所需的訊息。
                    currentMacroBlock.ConnectionIn = (ParallelMergeObj as SimultaneousDivergence).ConnectionIn;
                }
                if (ParallelMergeObj == null)
                {
                    //==分支的下一層類型是終點
                    break;
                }
                #endregion
            }

            // Reached when a branch broke the loop or when ConnectionInList is empty. The indexer
            // overwrites any earlier pending entry for this item with the new partial block.
            if (ParallelMergeObj == null)    // 特化命令
            {
                // This takes only the first group. If the very first branch stopped the loop,
                // nothing was added to the dictionary and no columns are taken.
                if (currentMergToulObj.Count > 0)
                    currentMacroBlock.ColumnContent.AddRange(currentMergToulObj.First().Value);
                BreakItem breakItem = new BreakItem();
                breakItem.BreakIndex = breakIndex;
                breakItem.Convergence = marcoItem;
                breakItem.MacroBlock = currentMacroBlock;
                PendingTable[marcoItem] = breakItem;
            }
            #region Integrate Context
            //假如是並行分支 / 重疊分支 加入最短分支後再將所有資料加入 否則直接加入主要分支
            #region MergeColumn
            else
            {
                // Several distinct merge targets require the table to be merged before
                // integration. -2 is passed as the orientation argument here.
                if (currentMergToulObj.Count > 1)
                {
                    mergeColumnDataFromTable(currentMergToulObj, AutoFix);
                    ParallelMergeObj = IntegrateIntoMacroBlock(currentMergToulObj, ParallelMergeObj, -2, ref currentMacroBlock, AutoFix, true);
                    if (ParallelMergeObj == null)
                    {
                        // An existing pending entry is left unchanged here, unlike the fix path
                        // below, which replaces its stored block.
                        if (!PendingTable.ContainsKey(marcoItem))
                        {
                            BreakItem breakItem = new BreakItem();
                            breakItem.BreakIndex = breakIndex;
                            breakItem.Convergence = marcoItem;
                            breakItem.MacroBlock = currentMacroBlock;
                            PendingTable.Add(marcoItem, breakItem);
                        }
                    }
                }
                else
                {
                    // One merge target means the loop never broke, so this single group holds
                    // every branch's columns. Because it exists, First() cannot fail here.
                    currentMacroBlock.ColumnContent.AddRange(currentMergToulObj.First().Value);
                    // Do Fix Here
                    if (AutoFix && !CheckFixStatus(currentMacroBlock))
                    {
                        // The out flag from FixMacroBlock is not used; only the second
                        // CheckFixStatus call decides whether the item goes pending.
                        FixMacroBlock(ParallelMergeObj, ref currentMacroBlock, out bool ck);
                        if (!CheckFixStatus(currentMacroBlock))
                        {
                            if (!PendingTable.ContainsKey(marcoItem))
                            {
                                BreakItem breakItem = new BreakItem();
                                breakItem.BreakIndex = breakIndex;
                                breakItem.Convergence = marcoItem;
                                breakItem.MacroBlock = currentMacroBlock;
                                PendingTable.Add(marcoItem, breakItem);
                            }
                            else
                            {
                                // When the item was already pending, its stored block is refreshed
                                // and null is returned. A first-time failure adds the entry but
                                // still returns the merge object.
                                PendingTable[marcoItem].MacroBlock = currentMacroBlock;
                                ParallelMergeObj = null;
                            }
                        }
                    }
                }
                // Runs for every item whose branches all reached a merge object, even when the
                // block was just placed in PendingTable.
                CalculateMarcoBlockInfo(currentMacroBlock);
            }
            #endregion

            #endregion
            // The block is returned even when incomplete, so callers get the partial content
            // alongside any pending entry.
            MacroBlock = currentMacroBlock;
            return ParallelMergeObj;
        }
        #endregion
    }
}
