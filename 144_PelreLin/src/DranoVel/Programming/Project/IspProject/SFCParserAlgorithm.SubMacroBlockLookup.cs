/*
 * Resolves a macro item into a macro block by following each of its incoming branches, grouping
 * the branches by the object each one ends at, and then either queuing the block as a break item
 * or merging and finishing it. Per-branch data comes from GetColumninData. When branches end at
 * different objects, the groups go through mergeColumnDataFromTable and IntegrateIntoMacroBlock.
 * When they all agree, the block goes through CatchExtraColumn and the fix checks instead.
 * PendingTable is parser state keyed by the macro item, so a block that cannot be closed yet stays
 * there for a later pass.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Tag;

#endregion

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    #region ParserBase class.

    public partial class SFCParserAlgorithm : IParserBase
    {
        #region Public member fields

        #endregion

        #region Private member fields

        #endregion

        #region Constructors and Destructor

        #endregion

        #region Implementation of Interface methods

        /// <summary>
        /// Returns the object the branches of marcoItem lead to, or a BreakPoint when the block
        /// must wait. macroBlock is filled in and may be marked unfinished or invalid, and
        /// LayerCount is passed through every GetColumninData call.
        /// </summary>
        private ISFCObject GetSubMarcoBlockObjectByGuid(dynamic marcoItem, ref MacroBlockData macroBlock, ColumnData MajorColumn, int IsLastColumn, ref int LayerCount, bool AutoFix, bool IsColumnItem)
        {
            ISFCObject RetItem = null;
            //marcoItem 為分支 
            Dictionary<ISFCObject, List<ColumnData>> SubMarcoItemObjs = new Dictionary<ISFCObject, List<ColumnData>>();
            // After the loop, index equals the last branch index and is stored as BreakIndex; for
            // example, three branches give BreakIndex 2. With an empty branch list, index stays 0
            // and RetItem stays null.
            int index = 0;
            bool IsNullGUID = false;
            int i = 0;
            while (i < (marcoItem.ConnectionInList.Count))
            {
                index = i;
                Guid columnGuid = marcoItem.ConnectionInList[i].GlobalId;//取得第j個分支的Guid
                ColumnData columnData = new ColumnData();//初始化分支資訊

                columnData.ConnectionInItem = marcoItem;

                // The last-branch test comes first, so a single-branch item passes 1, not 0. With
                // three branches the flags are 0, -1, 1.
                if (i == marcoItem.ConnectionInList.Count - 1)
                {
                    GetColumninData(columnGuid, columnData, 1, ref LayerCount, out RetItem, true, false, true);
                }
                else if (i == 0)
                {
                    GetColumninData(columnGuid, columnData, 0, ref LayerCount, out RetItem, true, false, true);
                }
                else
                {
                    GetColumninData(columnGuid, columnData, -1, ref LayerCount, out RetItem, true, false, true);
                }
                columnData.MacroBlockIndex = index;

                if (RetItem == null)
                {
                    // A branch with no result is keyed by a new BreakPoint so its column data is
                    // still kept, and IsNullGUID sends the block down the invalid path below.
                    SubMarcoItemObjs.Add(new BreakPoint(), new List<ColumnData>() { columnData });
                    IsNullGUID = true;
                }
                else
                {
                    if (RetItem is BreakPoint)
                    {
                        macroBlock.ParserFinished = false;
                    }

                    // Branches that end at the same object share one entry, so the dictionary
                    // count is the number of distinct end objects found.
                    if (!SubMarcoItemObjs.ContainsKey(RetItem))
                    {
                        SubMarcoItemObjs.Add(RetItem, new List<ColumnData>() { columnData });
                    }
                    else
                    {
                        SubMarcoItemObjs[RetItem].Add(columnData);
                    }

                    if (RetItem is SimultaneousDivergence)
                    {
                        // If several branches return a SimultaneousDivergence, the last one sets
                        // ConnectionIn.
                        macroBlock.ConnectionIn = (RetItem as SimultaneousDivergence).ConnectionIn;
                    }
                }
                i++;
            }
            // Only the RetItem of the last branch is tested here; a BreakPoint from an earlier
            // branch has already cleared ParserFinished inside the loop.
            if (RetItem is BreakPoint && !IsNullGUID)
            {
                macroBlock.ParserFinished = false;

                foreach (KeyValuePair<ISFCObject, List<ColumnData>> dic in SubMarcoItemObjs)
                {
                    macroBlock.ColumnContent.AddRange(dic.Value);
                }

                BreakItem breakItem = new BreakItem() { BreakIndex = index, Convergence = marcoItem, MacroBlock = macroBlock };

                // Setting the entry replaces any break item already queued for marcoItem.
                PendingTable[marcoItem] = breakItem;
            }
            else if (IsNullGUID)
            {
                // Null results make the block invalid, but its column data is still collected and
                // queued, replacing any earlier entry for marcoItem.
                foreach (KeyValuePair<ISFCObject, List<ColumnData>> dic in SubMarcoItemObjs)
                {
                    macroBlock.ColumnContent.AddRange(dic.Value);
                }

                BreakItem breakItem = new BreakItem() { BreakIndex = index, Convergence = marcoItem, MacroBlock = macroBlock };

                PendingTable[marcoItem] = breakItem;

                macroBlock.IsValid = false;
                macroBlock.ParserFinished = false;
            }
            else
            {
                // More than one key means the branches end at different objects, so their columns
                // are merged and integrated, which can produce a new RetItem.
                if (SubMarcoItemObjs.Count > 1)
                {
                    mergeColumnDataFromTable(SubMarcoItemObjs, AutoFix);

                    RetItem = IntegrateIntoMacroBlock(SubMarcoItemObjs, RetItem, IsLastColumn, ref macroBlock, AutoFix, IsColumnItem);

                    if (RetItem is BreakPoint)
                    {
                        // A break item is queued only the first time; an existing entry for
                        // marcoItem is left as it is.
                        if (!PendingTable.ContainsKey(marcoItem))
                        {
                            macroBlock.ParserFinished = false;

                            BreakItem breakItem = new BreakItem() { BreakIndex = index, Convergence = marcoItem, MacroBlock = macroBlock };

                            PendingTable.Add(marcoItem, breakItem);
                        }
                    }
                }
                else
                {
                    // Exactly one key means all branches agreed, so its column list is copied into
                    // the block before extra columns are caught.
                    macroBlock.ColumnContent.AddRange(SubMarcoItemObjs.First().Value);

                    CatchExtraColumn(ref macroBlock, MajorColumn, RetItem, marcoItem, IsColumnItem);

                    if (AutoFix)
                    {
                        if (!CheckFixStatus(macroBlock))
                        {
                            // The repair runs only when IsLastColumn is -2; otherwise a block
                            // failing CheckFixStatus is left unchanged on this path.
                            if (IsLastColumn == -2)
                            {
                                bool NeedAddRow;

                                FixMacroBlock(RetItem, ref macroBlock, out NeedAddRow);

                                if (!CheckFixStatus(macroBlock))
                                {
                                    if (!PendingTable.ContainsKey(marcoItem))
                                    {
                                        macroBlock.ParserFinished = false;

                                        BreakItem breakItem = new BreakItem() { BreakIndex = index, Convergence = marcoItem, MacroBlock = macroBlock };

                                        PendingTable.Add(marcoItem, breakItem);
                                    }
                                    else
                                    {
                                        macroBlock.ParserFinished = false;

                                        // When marcoItem is already pending, its entry is pointed
                                        // at this block and a BreakPoint is returned instead of
                                        // the resolved object.
                                        PendingTable[marcoItem].MacroBlock = macroBlock;

                                        RetItem = new BreakPoint();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without AutoFix, a column count that differs from the number of incoming
                        // branches leads to the same pending logic. When the counts match,
                        // CheckFixStatus is still called, and its result is ignored.
                        if (macroBlock.columnContent.Count != (marcoItem as IConnectionPointIns).ConnectionInList.Count)
                        {
                            if (!CheckFixStatus(macroBlock))
                            {
                                if (!PendingTable.ContainsKey(marcoItem))
                                {
                                    macroBlock.ParserFinished = false;

                                    BreakItem breakItem = new BreakItem() { BreakIndex = index, Convergence = marcoItem, MacroBlock = macroBlock };

                                    PendingTable.Add(marcoItem, breakItem);
                                }
                                else
                                {
                                    macroBlock.ParserFinished = false;

                                    PendingTable[marcoItem].MacroBlock = macroBlock;

                                    RetItem = new BreakPoint();
                                }
                            }
                        }
                        else
                        {
                            CheckFixStatus(macroBlock);
                        }
                    }
                }

                // Block info is recalculated only on the merge or single-result paths, not when
                // the block was queued because of a break or a null branch above.
                CalculateMarcoBlockInfo(macroBlock, false);
            }
            return RetItem;
        }

        #endregion
    }

    #endregion

}
