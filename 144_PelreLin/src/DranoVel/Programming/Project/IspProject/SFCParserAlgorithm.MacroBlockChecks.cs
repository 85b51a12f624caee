/*
 * Groups the columns of a parsed SFC graph into nested macro blocks and checks whether a block
 * covers every branch leaving one selection or simultaneous divergence. A column counts as a
 * branch of a divergence when its last item has an incoming connection whose GlobalId equals the
 * divergence's. If that last item is a block, the count is taken from the columns nested inside
 * it. The total is compared with the divergence's list in relateTable, with columns found
 * elsewhere added in. TryMergeColumn runs these steps in order: it counts branches, folds extra
 * columns in by horizontal position, nests columns inside blocks whose span holds them, and then
 * builds the merged block.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    using PelreLin.DranoVel.Programming.Project.GraphObject;
    using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
    using System.Collections.Generic;

    public partial class SFCParserAlgorithm : IParserBase
    {
        /// <summary>
        /// Compares the horizontal span of a block with the span of a column. The block runs from
        /// its first column's FirstPositionX to its last column's LastPositionX. The boolean says
        /// whether CheckInOut found the spans inside each other, and Result carries its text
        /// verdict, which callers test against "first".
        /// </summary>
        private bool InMacroBlock(MacroBlockData macroItem, ColumnData completeColumn,out string Result)
        {
            string Temp = "";
            // The block is sorted first, so First() and Last() below give its leftmost and
            // rightmost columns.
            macroItem.Sort();
            if(completeColumn.LastItem as MacroBlockData!=null)
            {
                (completeColumn.LastItem as MacroBlockData).Sort();
            }
            // The column's extent is read only after this call and after the sort of its trailing
            // block, so the comparison uses positions taken in that order.
            completeColumn.ReStartCalculatePosition();
            double mFirstX = macroItem.columnContent.First().FirstPositionX;
            double mLastX = macroItem.columnContent.Last().LastPositionX;
            double CompleteFirstX = completeColumn.FirstPositionX;
            double completeLastX = completeColumn.LastPositionX;
            bool isInside = CheckInOut(mFirstX, mLastX, CompleteFirstX, completeLastX, out Temp);
            Result = Temp;
            return isInside;
        }

        /// <summary>
        /// Sorts depth first: the columns inside a nested block are sorted before that block
        /// itself, so each block's own sort sees children that are already ordered.
        /// </summary>
        private void Sort(List<ColumnData> columnList)
        {
            foreach (var item in columnList)
            {
                foreach (var child in item.GetColumnData())
                {
                    if(child as MacroBlockData!=null)
                    {
                        Sort((child as MacroBlockData).columnContent);
                        (child as MacroBlockData).Sort();
                    }
                }
            }
        }

        /// <summary>
        /// Drops the key from PendingTable; a key that is not present is ignored.
        /// </summary>
        private void RemoveBreakItem(ISFCObject key)
        {
            if(PendingTable.ContainsKey(key))
            {
                PendingTable.Remove(key);
            }
        }
        /// <summary>
        /// Finds the one incoming connection shared by every column of the block, descending into
        /// trailing blocks. The code only ever sets IsCommon to false, so the caller must pass it
        /// in as true. Example: with key Guid.Empty and three columns whose last items connect in
        /// from G, the first column sets G, the others match, and G is returned with IsCommon
        /// untouched. If the second column connected from H, IsCommon becomes false and G is still
        /// returned.
        /// </summary>
        private Guid IsCommonSet(MacroBlockData macro, Guid key, ref bool IsCommon)
        {
            // Starting from the caller's key lets a nested block be checked against the GUID
            // already found in its enclosing block.
            Guid ConnectInGUID = key;
            foreach (var item in macro.columnContent)
            {
                // A column ending in a BreakPoint means the block is not a common set, and the
                // loop stops scanning.
                if (item.LastItem as BreakPoint != null)
                {
                    IsCommon = false;
                    break;
                }
                // A nested block is checked with the GUID found so far, so its columns must share
                // the same connection as the outer ones.
                if (item.LastItem as MacroBlockData != null)
                {
                    ConnectInGUID = IsCommonSet((item.LastItem as MacroBlockData), ConnectInGUID, ref IsCommon);
                    if (IsCommon)
                    {
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    // Guid.Empty means no column has supplied a GUID yet, so the first plain
                    // column fixes the value the rest must match.
                    if (ConnectInGUID == Guid.Empty)
                    {
                        ConnectInGUID = (item.LastItem as IConnectionPointIn).ConnectionIn.GlobalId;
                    }
                    else
                    {
                        if (ConnectInGUID != (item.LastItem as IConnectionPointIn).ConnectionIn.GlobalId)
                        {
                            IsCommon = false;
                            break;
                        }
                    }
                }
            }
            // Returns the last GUID held, even when IsCommon was cleared, so callers must check
            // the flag before trusting it.
            return ConnectInGUID;
        }
        /// <summary>
        /// Takes the column stored for the convergence out of RemainTable, so a second call for the
        /// same key returns null.
        /// </summary>
        private ColumnData GetRemainData(ISFCObject Convergence)
        {
            if (RemainTable.ContainsKey(Convergence))
            {
                ColumnData ReturnColumn = RemainTable[Convergence];
                RemainTable.Remove(Convergence);
                return ReturnColumn;
            }
            else
                return null;
        }
        /// <summary>
        /// Clears IsCommon when the branches that reach the divergence named by guid do not add up
        /// to its relateTable list. Keys that are not divergences, or have no relateTable entry,
        /// leave the flag as it was.
        /// </summary>
        private void CheckMacroBlockContent(MacroBlockData macro, ISFCObject Convergence, Guid guid, ref bool IsCommon)
        {
            int ConnectInObjectNum = 0;
            // The guid is resolved to its graph object; only a divergence has branches to count.
            ISFCObject convergenceKey = GetParentObjectByGuid(guid);
            if (convergenceKey as SelectionDivergence != null | convergenceKey as SimultaneousDivergence != null)
            {
                if (relateTable.ContainsKey(convergenceKey))
                {
                    List<ISFCObject> MatchList = relateTable[convergenceKey];
                    bool IsFindData = false;
                    // Columns already collected for this divergence in CompleteSearchTable count
                    // toward the total along with the block's own columns.
                    List<ColumnData> RemainColumns = GetRelateData(convergenceKey, out IsFindData);
                    #region ComputeMacroBlock
                    // A trailing block contributes however many of its nested columns connect to
                    // guid; a plain column contributes 1 when its last item connects to guid.
                    foreach (var item in macro.columnContent)
                    {
                        if (typeof(MacroBlockData).IsInstanceOfType(item.LastItem))
                        {
                            ConnectInObjectNum += (item.LastItem as MacroBlockData).GetConnectInNum(guid);
                        }
                        else
                        {
                            if ((item.LastItem as IConnectionPointIn).ConnectionIn.GlobalId == guid)
                            {
                                ConnectInObjectNum++;
                            }
                        }
                    }
                    #endregion
                    #region ComputeRemainData
                    // Example: relateTable lists 3 objects for the divergence, the block has 2
                    // matching columns and CompleteSearchTable holds 1 more, so 3 equals 3 and
                    // IsCommon stays. Without the stored columns the count is 2, and the flag is
                    // cleared.
                    if (RemainColumns != null)
                    {
                        foreach (var item in RemainColumns)
                        {
                            if (typeof(MacroBlockData).IsInstanceOfType(item.LastItem))
                            {
                                if ((item.LastItem as MacroBlockData).ParserFinished == false)
                                {
                                    Console.WriteLine();
                                }
                                ConnectInObjectNum += (item.LastItem as MacroBlockData).GetConnectInNum(guid);
                            }
                            else
                            {
                                if ((item.LastItem as IConnectionPointIn).ConnectionIn.GlobalId == guid)
                                {
                                    ConnectInObjectNum++;
                                }
                            }
                        }
                        if (ConnectInObjectNum != MatchList.Count)
                        {
                            IsCommon = false;
                            return;
                        }
                    }
                    else
                    {
                        if (ConnectInObjectNum != MatchList.Count)
                        {
                            IsCommon = false;
                        }
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Same count as the overload above, but the divergence is given directly and its own
        /// GlobalId is the GUID being matched. The columns come from the given list rather than
        /// from a block.
        /// </summary>
        private void CheckMacroBlockContent(ISFCObject Key, List<ColumnData> Value,ref bool IsCommon)
        {
            int ConnectInObjectNum = 0;
            // Both type tests are evaluated, since the operator is the non-short-circuit |; a key
            // that is not a divergence, or has no relateTable entry, leaves IsCommon unchanged.
            if ((Key as SelectionDivergence != null | Key as SimultaneousDivergence != null) && relateTable.ContainsKey(Key))
            {
                List<ISFCObject> MatchList = relateTable[Key];
                bool IsFindData = false;
                // IsFindData is not consulted here; a null list is what selects the branch below.
                List<ColumnData> RemainColumns = GetRelateData(Key, out IsFindData);
                #region ComputeMacroBlock
                foreach (var item in Value)
                {
                    if (typeof(MacroBlockData).IsInstanceOfType(item.LastItem))
                    {
                        ConnectInObjectNum += (item.LastItem as MacroBlockData).GetConnectInNum(Key.GlobalId);
                    }
                    else
                    {
                        if ((item.LastItem as IConnectionPointIn).ConnectionIn.GlobalId == Key.GlobalId)
                        {
                            ConnectInObjectNum++;
                        }
                    }
                }
                #endregion
                #region ComputeRemainData
                if (RemainColumns != null)
                {
                    foreach (var item in RemainColumns)
                    {
                        if (typeof(MacroBlockData).IsInstanceOfType(item.LastItem))
                        {
                            if ((item.LastItem as MacroBlockData).ParserFinished==false)
                            {
                                Console.WriteLine();
                            }
                            ConnectInObjectNum += (item.LastItem as MacroBlockData).GetConnectInNum(Key.GlobalId);
                        }
                        else
                        {
                            if ((item.LastItem as IConnectionPointIn).ConnectionIn.GlobalId == Key.GlobalId)
                            {
                                ConnectInObjectNum++;
                            }
                        }
                    }
                    if (ConnectInObjectNum != MatchList.Count)
                    {
                        IsCommon = false;
                        return;
                    }
                }
                else
                {
                    if (ConnectInObjectNum != MatchList.Count)
                    {
                        IsCommon = false;
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Decides whether the block already holds every branch of the divergence that its first
        /// column connects from. When it does, the block takes that divergence's own incoming
        /// connection. Returns false when no GUID can be found, when the divergence has no
        /// relateTable entry, or when the counts differ.
        /// </summary>
        private bool CheckFixStatus(MacroBlockData macro)
        {
            Guid InitConnectInGUID = Guid.Empty;
            bool IsSettledConnectIn = false;
            int GetConnectInItmNum = 0;
            // Only the first column's connection is used as the reference, so a block whose
            // columns come from different divergences is judged by its first one.
            InitConnectInGUID = GetConnectInGuid(macro);
            if (InitConnectInGUID != Guid.Empty)
            {
                foreach (var item in macro.columnContent)
                {
                    if (typeof(MacroBlockData).IsInstanceOfType(item.LastItem))
                    {
                        GetConnectInItmNum += (item.LastItem as MacroBlockData).GetConnectInNum(InitConnectInGUID);
                    }
                    else
                    {
                        if ((item.LastItem as IConnectionPointIn).ConnectionIn.GlobalId == InitConnectInGUID)
                        {
                            GetConnectInItmNum++;
                        }
                    }
                }
                // The reference GUID is treated as the parent divergence; its relateTable list
                // gives how many branches a complete block must hold.
                var parent = GetParentObjectByGuid(InitConnectInGUID);
                if (relateTable.ContainsKey(parent))
                {
                    // Example: a divergence with 2 entries in relateTable and a block whose 2
                    // columns both connect from it give 2 == 2, so the block is settled.
                    if (relateTable[parent].Count == GetConnectInItmNum)
                    {
                        // A divergence without an incoming connection still counts as settled; the
                        // block's ConnectionIn is then left as it was.
                        if ((parent as IConnectionPointIn).ConnectionIn != null)
                        {
                            macro.ConnectionIn = new GraphObject.Element.ConnectionPointIn() { GlobalId = (parent as IConnectionPointIn).ConnectionIn.GlobalId };
                        }
                        IsSettledConnectIn = true;
                    }
                }
            }
            return IsSettledConnectIn;
        }

        /// <summary>
        /// Only the first column is examined: the loop returns on its first pass. Nested blocks are
        /// followed through their first columns until a plain item is reached.
        /// </summary>
        private Guid GetConnectInGuid(MacroBlockData macro)
        {

            foreach (var item in macro.columnContent)
            {
                if (item.LastItem as MacroBlockData != null)
                {
                    // Example: the first column ends in a block whose first column ends in a step
                    // connected from G, so G is returned and the other columns are never read.
                    return GetConnectInGuid(item.LastItem as MacroBlockData);
                }
                else
                {
                    return (item.LastItem as IConnectionPointIn).ConnectionIn.GlobalId;
                }
            }
            // Reached only when the block has no columns.
            return Guid.Empty;
        }

        /// <summary>
        /// Looks up the columns gathered for a divergence in CompleteSearchTable. A null or unknown
        /// key gives null with IsFindData set to false.
        /// </summary>
        private List<ColumnData> GetRelateData(ISFCObject key, out bool IsFindData)
        {
            if (key != null)
            {
                if (CompleteSearchTable.ContainsKey(key))
                {
                    IsFindData = true;
                    return CompleteSearchTable[key];
                }
                else
                {
                    IsFindData = false;
                    return null;
                }
            }
            IsFindData = false;
            return null;
        }

        /// <summary>
        /// Tries to merge the columns of one divergence into a single block. The merge happens only
        /// when the branches in Value and ExtraItem add up to the divergence's relateTable list.
        /// Macro is always assigned: it is a new, empty block when the merge fails.
        /// </summary>
        private bool TryMergeColumn(ISFCObject Key, List<ColumnData> Value, List<ColumnData> ExtraItem, out MacroBlockData Macro)
        {
            bool Result = false;
            MacroBlockData macroBlock = new MacroBlockData();
            // Only selection and simultaneous divergences can be merged; any other key returns
            // false.
            if (Key as SimultaneousDivergence != null | Key as SelectionDivergence != null)
            {
                int ConnectInObjectNum = 0;
                #region ComputeMacroBlock
                foreach (var item in Value)
                {
                    if (item.LastItem as MacroBlockData != null)
                    {
                        if ((item.LastItem as MacroBlockData).ParserFinished == false)
                        {
                            Console.WriteLine();
                        }
                        ConnectInObjectNum += (item.LastItem as MacroBlockData).GetConnectInNum(Key.GlobalId);
                    }
                    else
                    {
                        if ((item.LastItem as IConnectionPointIn).ConnectionIn.GlobalId == Key.GlobalId)
                        {
                            ConnectInObjectNum++;
                        }
                    }
                }
                #endregion
                #region ComputeRemainData
                if (ExtraItem != null)
                {
                    foreach (var item in ExtraItem)
                    {
                        if (item.LastItem as MacroBlockData != null)
                        {
                            if ((item.LastItem as MacroBlockData).ParserFinished == false)
                            {
                                Console.WriteLine();
                            }
                            ConnectInObjectNum += (item.LastItem as MacroBlockData).GetConnectInNum(Key.GlobalId);
                        }
                        else
                        {
                            if ((item.LastItem as IConnectionPointIn).ConnectionIn.GlobalId == Key.GlobalId)
                            {
                                ConnectInObjectNum++;
                            }
                        }
                    }
                }
                #endregion
                // A key missing from relateTable, or any count mismatch, fails the merge and
                // leaves Value unchanged.
                if (relateTable.ContainsKey(Key) && relateTable[Key].Count == ConnectInObjectNum)
                {
                    // Extra columns are folded in before nesting, because the nesting pass below
                    // only walks Value.
                    if (ExtraItem != null)
                    {
                        CheckColumnCorrectPosition(Value, ExtraItem);
                    }
                    List<ColumnData> removeItem = new List<ColumnData>();
                    // Columns that fit inside another block's span are moved into that block and
                    // recorded in removeItem. Value is not changed while it is being iterated,
                    // which would throw; the removal happens in the loop after.
                    CheckColumnCorrectPosition(null, Value, removeItem);
                    foreach (var item in removeItem)
                    {
                        if (Value.Contains(item))
                        {
                            Value.Remove(item);
                        }
                    }
                    // The block takes the divergence's own incoming connection, if it has one, so
                    // to the code that handles it next, the merged block stands in for the divergence.
                    if ((Key as dynamic).ConnectionIn != null)
                    {
                        macroBlock.ConnectionIn = new GraphObject.Element.ConnectionPointIn { GlobalId = (Key as dynamic).ConnectionIn.GlobalId };
                    }
                    macroBlock.ColumnContent.AddRange(Value);
                    // The block's own data is computed only after all its columns are in place.
                    CalculateMarcoBlockInfo(macroBlock, false);
                    Result = true;
                }
            }
            Macro = macroBlock;
            return Result;
        }

        /// <summary>
        /// Tries each column of Value, in turn, as the candidate to be nested inside a block. The
        /// incoming compareData argument is overwritten straight away.
        /// </summary>
        private void CheckColumnCorrectPosition(ColumnData compareData, List<ColumnData> Value, List<ColumnData> RemoveList)
        {
            foreach (var item2 in Value)
            {
                compareData = item2;
                CheckMacroBlockCorrectPosition(compareData, Value, RemoveList);
            }
        }

        /// <summary>
        /// Walks every block reachable from Value, nested blocks included, and moves compareData
        /// into the first one that claims it. The "first" verdict from InMacroBlock is what
        /// triggers the move, and the column is recorded in RemoveList for later removal.
        /// </summary>
        private void CheckMacroBlockCorrectPosition(ColumnData compareData, List<ColumnData> Value, List<ColumnData> RemoveList)
        {
            for (int i = 0; i < Value.Count; i++)
            {
                if (Value[i].LastItem as MacroBlockData != null)
                {
                    // Recursing before testing the outer block lets the innermost containing block
                    // claim the column before an enclosing one can.
                    CheckMacroBlockCorrectPosition(compareData, (Value[i].LastItem as MacroBlockData).columnContent, RemoveList);
                    // A column already claimed at a deeper level is not added to a second block.
                    if (!RemoveList.Contains(compareData))
                    {
                        var InMacroBlock = "";
                        if (this.InMacroBlock(Value[i], compareData, out InMacroBlock))
                        {
                            // Only the "first" verdict moves the column; any other result from
                            // CheckInOut leaves it where it is.
                            if (InMacroBlock == "first")
                            {
                                RemoveList.Add(compareData);
                                if (Value[i].LastItem as MacroBlockData != null)
                                {
                                    (Value[i].LastItem as MacroBlockData).columnContent.Add(compareData);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Places each extra column inside the block of every Value column whose span claims it
        /// with "first", re-sorting that block afterwards. Extras that no column claims are
        /// appended to Value as new top-level columns.
        /// </summary>
        private void CheckColumnCorrectPosition(List<ColumnData> Value, List<ColumnData> ExtraItem)
        {
            List<ColumnData> removeItem = new List<ColumnData>();
            foreach (var Column in Value)
            {
                List<ColumnData> removeList = new List<ColumnData>();
                foreach (var item in ExtraItem)
                {
                    string InValue = "";
                    // Every extra is tested against every column, so an extra that two columns
                    // both claim is added to both blocks.
                    if (InMacroBlock(Column, item, out InValue))
                    {
                        if (InValue == "first")
                        {
                            removeList.Add(item);
                            removeItem.Add(item);
                        }
                    }
                }
                // The block is re-sorted only when it actually received columns.
                if (removeList.Count > 0)
                {
                    (Column.LastItem as MacroBlockData).columnContent.AddRange(removeList);
                    (Column.LastItem as MacroBlockData).Sort();
                    removeList.Clear();
                }
            }
            // Runs after all columns are checked, so an extra claimed by any column is not also
            // added to Value.
            foreach (var item in ExtraItem)
            {
                if (!removeItem.Contains(item))
                {
                    Value.Add(item);
                }
            }
        }
    }
}
