/*
 * Rebuilds SFC columns by walking backward from a starting element along each element's
 * ConnectionIn link, appending every visited element to a ColumnData. Convergences are parsed into
 * nested macro blocks through GetSubMarcoBlockObjectByGuid. Partial results are parked in
 * RemainTable, keyed by the convergence, and merged back once a later pass finishes that
 * convergence. Break items left in PendingTable are retried by TrainingPendingTable through
 * FixBreakItem, which resumes the backward walk and hands the finished column to SearchEndProcess.
 * TryConnectProcess then joins entries of correctColumn and drops the ones gathered by its
 * helpers.
 */
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    public partial class SFCParserAlgorithm : IParserBase
    {
        /// <summary>
        /// Walks upward from the element with marcoItemGuid, adding elements to columnData until it
        /// reaches a divergence, an element without input or an unfinished convergence. LastItem
        /// reports where the walk stopped: the divergence reached, a BreakPoint from an unfinished
        /// sub block, or null. layerCount counts the convergences entered on the way.
        /// </summary>
        public void GetColumninData(Guid marcoItemGuid, ColumnData columnData, int IsLastColumn, ref int layerCount, out ISFCObject LastItem, bool IsMacroColumn = false, bool AutoFix = false, bool IsColumnItem = false)
        {
            ISFCObject returnObj = null;
            // An unknown guid leaves returnObj null, so LastItem comes back null and columnData is
            // left untouched.
            ISFCObject item = this.GetParentObjectByGuid(marcoItemGuid);
            if (item != null)
            {
                if (item is SimultaneousConvergence || item is SelectionConvergence)
                {
                    // Inputs are sorted before MarcoDataCopy takes them into the new macro block.
                    this.SortinConvergence(item as IConnectionPointIns);
                    MacroBlockData macroBlock = new MacroBlockData();
                    this.MarcoDataCopy(item, macroBlock);
                    // layerCount rises once for each convergence entered; the divergence branch
                    // lowers it only when IsLastColumn is 1.
                    layerCount++;
                    returnObj = GetSubMarcoBlockObjectByGuid(item, ref macroBlock, columnData, IsLastColumn, ref layerCount, AutoFix, IsColumnItem);
                    // A BreakPoint or an unfinished parse means the column cannot be closed yet,
                    // so a copy of everything gathered so far is stored under the convergence for
                    // a later pass to resume from.
                    if (returnObj is BreakPoint || !macroBlock.ParserFinished)
                    {
                        ColumnData remainData = new ColumnData();
                        remainData.AddColumnDataRange(columnData.GetColumnData().ToArray(), CodeBody);
                        this.RemainTable[item] = remainData;
                    }
                    else
                    {
                        // When this convergence completes on a later pass, the parked elements are
                        // appended first and their entry is removed, so the macro block lands
                        // after them.
                        if (this.RemainTable.ContainsKey(item))
                        {
                            columnData.AddColumnDataRange(this.RemainTable[item].GetColumnData(), CodeBody);
                            this.RemainTable.Remove(item);
                        }
                    }
                    // The macro block is added whether or not parsing finished, and it stands for
                    // the whole convergence in this column.
                    columnData.AddColumnData(macroBlock, CodeBody);

                    // The walk continues only past a fully parsed block that yielded a real
                    // upstream element.
                    if (returnObj != null && !(returnObj is BreakPoint) && macroBlock.ParserFinished)
                    {
                        int inCnt = 0;
                        // inCnt counts the incoming connections found inside the block's columns.
                        GetConnectInCount(macroBlock.ColumnContent, ref inCnt);
                        if (IsMacroColumn)
                        {
                            // In macro column mode the walk goes on only when relateTable's entry
                            // count for the returned element equals inCnt. For example, 3 related
                            // entries against 2 counted inputs stops here, and the element is
                            // returned as LastItem.
                            if (relateTable[returnObj].Count() == inCnt)
                            {
                                // A selection divergence with no input is the top of its chain, so
                                // the walk stops and that divergence is returned.
                                if (!(returnObj is SelectionDivergence && ((returnObj as SelectionDivergence).ConnectionIn == null)))
                                {
                                    // ConnectionIn is read through dynamic binding because
                                    // returnObj is typed only as ISFCObject.
                                    GetColumninData(((dynamic)returnObj).ConnectionIn.GlobalId, columnData, IsLastColumn, ref layerCount, out returnObj, IsMacroColumn, AutoFix, IsColumnItem);
                                }
                            }
                        }
                        else
                        {
                            if (!(returnObj is SelectionDivergence && ((returnObj as SelectionDivergence).ConnectionIn == null)))
                            {
                                GetColumninData(((dynamic)returnObj).ConnectionIn.GlobalId, columnData, IsLastColumn, ref layerCount, out returnObj, IsMacroColumn, AutoFix, IsColumnItem);
                            }
                        }
                    }
                    else if (!(returnObj is BreakPoint) || macroBlock.ParserFinished)
                    {
                        // This is reached when returnObj is null, a BreakPoint, or the block is
                        // unfinished. Only an unfinished block ending at a BreakPoint keeps the
                        // BreakPoint; every other case returns null.
                        returnObj = null;
                    }
                }
                else if (item is SimultaneousDivergence || item is SelectionDivergence)
                {
                    // With AutoFix, the divergence's branches are merged. A copy of the current
                    // column goes first in the list, followed by the related columns from
                    // GetRelateData, and the list is handed to TryMergeColumn.
                    if (AutoFix)
                    {
                        bool IsRelateEnd = false;
                        List<ColumnData> relateDatas = this.GetRelateData(item, out IsRelateEnd);
                        if (relateDatas != null)
                        {
                            MacroBlockData returnMacroBlock = null;
                            ColumnData sourceData = new ColumnData();
                            sourceData.AddColumnDataRange(columnData.GetColumnData(), this.CodeBody);
                            List<ColumnData> trainData = new List<ColumnData>() { sourceData }; // source first
                            trainData.AddRange(relateDatas); // relate
                            // After a successful merge, the walk restarts above the merged block
                            // with a fresh layer counter, and IsMacroColumn and AutoFix are forced
                            // on. The result replaces columnData's content. The element where that
                            // walk stopped becomes the return value, which is null when the merged
                            // block has no input.
                            if (TryMergeColumn(item, trainData, null, out returnMacroBlock))
                            {
                                int cnt = 0;
                                ISFCObject obj = null;
                                ColumnData trainNextData = new ColumnData();
                                trainNextData.AddColumnData(returnMacroBlock, this.CodeBody);
                                // The divergence is dropped from CompleteSearchTable before the
                                // walk restarts above the merged block.
                                CompleteSearchTable.Remove(item);
                                if (returnMacroBlock.ConnectionIn != null)
                                    GetColumninData(returnMacroBlock.ConnectionIn.GlobalId, trainNextData, IsLastColumn, ref cnt, out obj, true, true, IsColumnItem);
                                columnData.ClearColumnData();
                                columnData.AddColumnDataRange(trainNextData.GetColumnData(), this.CodeBody);
                                item = obj; // new item
                            }
                        }
                    }

                    // All three branches return item; only IsLastColumn == 1 also undoes one level
                    // of layerCount.
                    if (IsLastColumn == 1)
                    {
                        layerCount--;
                        returnObj = item;
                    }
                    else if (layerCount > 1)
                    {
                        returnObj = item;
                    }
                    else
                    {
                        returnObj = item;
                    }
                }
                else
                {
                    // Ordinary elements are appended and the walk recurses through their input. An
                    // EmptyObject or an element without input ends the chain with returnObj null.
                    columnData.AddColumnData(item, this.CodeBody);
                    if (!(item is EmptyObject) && ((dynamic)item).ConnectionIn != null)
                    {
                        GetColumninData((Guid)((dynamic)item).ConnectionIn.GlobalId, columnData, IsLastColumn, ref layerCount, out returnObj, IsMacroColumn, AutoFix, IsColumnItem);
                    }
                }
            }
            LastItem = returnObj;
        }
        /// <summary>
        /// Try Connect to Pending Column, if connect success, return IsFix is true, else return false
        /// </summary>
        public void FixBreakItem(ref BreakItem item, ref bool IsFix, ref bool IsStable, ref bool IsPass)
        {
            // An invalid macro block returns at once, leaving all three flags as the caller set
            // them.
            MacroBlockData macroItem = item.MacroBlock;
            if (!macroItem.IsValid)
            {
                return;
            }
            // FixBreakMacroBlock takes the block by ref, so the result is written back into item.
            IsFix = this.FixBreakMacroBlock(ref macroItem, item.Convergence, out IsStable, out IsPass);
            item.MacroBlock = macroItem;
            if (!IsPass)
            {
                // When the block is neither fixed nor stable, the method retries recursively until
                // it is fixed, settles or passes.
                if (!IsStable && !IsFix)
                {
                    this.FixBreakItem(ref item, ref IsFix, ref IsStable, ref IsPass);
                }
                else if (IsStable && !IsFix)
                {
                    //尋找共通區域
                    bool IsFixCommon = true;
                    Guid CommonGuid = new Guid();
                    // For a stable but unfixed block, IsCommonSet looks for a shared element; if
                    // IsFixCommon comes back false, nothing more is done here and the item stays
                    // pending.
                    CommonGuid = IsCommonSet(macroItem, CommonGuid, ref IsFixCommon);
                    if (IsFixCommon)
                    {
                        ISFCObject CommonObject = this.GetParentObjectByGuid(CommonGuid);
                        ColumnData column = new ColumnData();
                        // If parked data exists for the convergence, it is rejoined with the block
                        // into one column and the parked entry is dropped.
                        if (this.RemainTable.ContainsKey(item.Convergence))
                        {
                            column.AddColumnDataRange(this.RemainTable[item.Convergence].GetColumnData(), this.CodeBody);
                            column.AddColumnData(macroItem, this.CodeBody);
                            this.RemainTable.Remove(item.Convergence);
                            List<ColumnData> dataList = new List<ColumnData>();
                            dataList.Add(column);
                            // A column that starts with a JumpStep is recorded under the common
                            // element in CompleteSearchTable, added to any columns already stored
                            // there; otherwise the block is only marked finished.
                            if (column.GetColumnData().First() is JumpStep)
                            {
                                if (this.CompleteSearchTable.ContainsKey(CommonObject))
                                {
                                    this.CompleteSearchTable[CommonObject].AddRange(dataList);
                                }
                                else
                                {
                                    this.CompleteSearchTable.Add(CommonObject, dataList);
                                }
                            }
                            else
                            {
                                macroItem.ParserFinished = true;
                            }
                        }
                        else
                        {
                            // Without parked data, the block's own columns replace whatever
                            // CompleteSearchTable held for the common element.
                            if (this.CompleteSearchTable.ContainsKey(CommonObject))
                            {
                                this.CompleteSearchTable[CommonObject].Clear();
                                this.CompleteSearchTable[CommonObject].AddRange(macroItem.columnContent);
                            }
                            else
                            {
                                List<ColumnData> dataList = new List<ColumnData>();
                                dataList.AddRange(macroItem.columnContent.ToArray());
                                this.CompleteSearchTable.Add(CommonObject, dataList);
                            }
                        }
                        // In both cases the break item for this convergence is removed once a
                        // common element was found.
                        this.RemoveBreakItem(item.Convergence);
                    }
                }
                else
                {
                    // This is reached when the block was fixed, whether stable or not.
                    macroItem.ParserFinished = true;
                }
            }
        }
        /// <summary>
        /// Cycles over PendingTable, trying to fix each unfixed break item, until the table is
        /// empty or six full passes in a row make no progress. For example, with three stuck items,
        /// finishedCnt reaches 6 after 18 visits and the loop breaks, leaving the table non-empty.
        /// </summary>
        private void TrainingPendingTable()
        {
            int finishedCnt = 0;
            int index = 0;
            while (PendingTable.Count > 0)
            {
                bool IsFix = false;
                bool IsStable = true;
                bool IsPass = false;
                // Entries are addressed by position; the wrap check below keeps index in range
                // after removals.
                BreakItem item = this.PendingTable.ElementAt(index).Value;
                if (!item.IsFixed)
                {
                    this.FixBreakItem(ref item, ref IsFix, ref IsStable, ref IsPass);
                    Console.WriteLine("IsFix : {0}, IsStable : {1}, index : {2}", IsFix, IsStable, index);
                    if (!IsPass)
                    {
                        // A fix or an unstable result counts as progress and restarts the count of
                        // idle passes.
                        if (IsFix || !IsStable)
                        {
                            //Reset Counter
                            finishedCnt = 0;
                        }
                        if (IsFix)
                        {
                            // A fixed block is appended to the column parked under its
                            // convergence, or to a new column when none is parked. The backward
                            // walk then resumes from the column's last item with AutoFix on.
                            ColumnData column = GetRemainData(item.Convergence);
                            if (column == null)
                                column = new ColumnData();
                            column.AddColumnData(item.MacroBlock, this.CodeBody);
                            int cnt = 0;
                            ISFCObject returnObj = null;
                            // Passing -2 as IsLastColumn is not 1, so any divergence reached
                            // leaves cnt unchanged.
                            GetColumninData((column.LastItem as IConnectionPointIn).ConnectionIn.GlobalId, column, -2, ref cnt, out returnObj, false, true, false);
                            // SearchEndProcess receives the rebuilt column and the element where
                            // the walk ended.
                            SearchEndProcess(column, returnObj);
                            this.RemoveBreakItem(item.Convergence);
                        }
                    }
                }
                index++;
                // Wrapping back to 0 counts one completed pass. The check uses the count after any
                // removal above, so an emptied table also resets index and the while condition
                // ends the loop.
                if (index > this.PendingTable.Count - 1)
                {
                    index = 0;
                    finishedCnt++;
                }
                if (finishedCnt > 5)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// For each entry of correctColumn, the two helpers gather columns into NewCompelteColumns,
        /// and those gathered columns are then removed from correctColumn.
        /// </summary>
        private bool TryConnectProcess()
        {
            bool IsConnect = false;
            List<ColumnData> NewCompelteColumns = new List<ColumnData>();
            // correctColumn.Count is read again on every iteration.
            for (int i = 0; i < this.correctColumn.Count; i++)
            {
                AddColumnfromOtherColumn(this.correctColumn[i], NewCompelteColumns);
                AppendColumntoOtherColumn(this.correctColumn[i], NewCompelteColumns);
            }
            // Removing only after the loop keeps positions in correctColumn unchanged while it is
            // indexed above.
            foreach (var column in NewCompelteColumns)
            {
                if (this.correctColumn.Contains(column))
                {
                    this.correctColumn.Remove(column);
                }
            }
            NewCompelteColumns.Clear();
            NewCompelteColumns = null;
            return IsConnect;
        }


    }
}
