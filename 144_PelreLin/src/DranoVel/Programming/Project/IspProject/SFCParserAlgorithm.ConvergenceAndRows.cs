/*
 * Orders and merges the columns of an SFC chart into nested macro blocks, then sizes those blocks
 * as row grids. Horizontal position X is the ordering key throughout: the two compareNum overloads
 * give the index that keeps columns or objects left to right, both when sorting convergence inputs
 * and when placing extra columns. Columns related to a divergence are merged into a major list,
 * either when their connection count matches relateTable or unconditionally under AutoFix, and
 * each handled key is removed from CompleteSearchTable. Sizing runs bottom-up: nested blocks are
 * measured first, each block's Row is its tallest column, and shorter columns are padded at the
 * top.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using System.Xml.Linq;
using System.Windows;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    public partial class SFCParserAlgorithm : IParserBase
    {

        #region [Private Method]
        /// <summary>
        /// Reorders a convergence's inputs left to right by the X position of each input's parent
        /// object. It does not move the ConnectionPointIn entries; it rewrites their GlobalId
        /// values, so slot i ends up pointing at the i-th object from the left.
        /// </summary>
        private void SortinConvergence(IConnectionPointIns Convergence)
        {
            List<ISFCObject> ConnectionContent = new List<ISFCObject>();
            foreach (ConnectionPointIn ConnectionIn in Convergence.ConnectionInList)
            {
                // The first parent is added directly. Later ones go before the first object with a
                // larger X, so equal X values keep their arrival order.
                if (ConnectionContent.Count == 0)
                {
                    ConnectionContent.Add(GetParentObjectByGuid(ConnectionIn.GlobalId));
                    continue;
                }
                ISFCObject item = GetParentObjectByGuid(ConnectionIn.GlobalId);
                int index = compareNum(ConnectionContent, item);
                if (index == -1)
                {
                    ConnectionContent.Add(item);
                }
                else
                {
                    ConnectionContent.Insert(index, item);
                }
            }
            // Both lists have one entry per input, so index i lines up one-to-one. Example:
            // parents at X 80, 20, 50 are sorted to 20, 50, 80, and slot 0 then gets the GlobalId
            // of the object at X 20.
            for (int i = 0; i < Convergence.ConnectionInList.Count; i++)
            {
                Convergence.ConnectionInList[i].GlobalId = ConnectionContent[i].GlobalId;
            }
        }

        /// <summary>
        /// Attaches the columns related to lastItem to macroBlock. macroBlock is passed by ref
        /// because the "second" case can replace it with the result of SwitchMacroBlock. Nothing
        /// happens when GetRelateData returns null or when CheckMacroBlockContent clears
        /// continueNext.
        /// </summary>
        private void CatchExtraColumn(ref MacroBlockData macroBlock, ColumnData MajorColumn, ISFCObject lastItem, dynamic marcoItem, bool IsColumnItem)
        {
            bool IsExistRelate = false;
            List<ColumnData> MatchBuffer = GetRelateData(lastItem, out IsExistRelate);

            if (MatchBuffer != null)
            {
                bool continueNext = true;
                // The block is sorted before CheckMacroBlockContent and before any compareNum
                // call, because compareNum assumes columnContent is already in left-to-right
                // order.
                macroBlock.Sort();
                CheckMacroBlockContent(macroBlock, marcoItem, lastItem.GlobalId, ref continueNext);

                if (continueNext)
                {
                    // For a non-column item, InMacroBlock classifies each match. "first" appends
                    // the match to this block, and "second" swaps in a different block. Any other
                    // match is inserted by X position, and -1 means append.
                    if (!IsColumnItem)
                    {
                        for (int index = 0; index < MatchBuffer.Count; index++)
                        {
                            string inMacroString = "";
                            if (InMacroBlock(macroBlock, MatchBuffer[index], out inMacroString))
                            {
                                if (inMacroString == "first")
                                {
                                    macroBlock.columnContent.Add(MatchBuffer[index]);
                                }
                                else if (inMacroString == "second")
                                {
                                    macroBlock = SwitchMacroBlock(macroBlock, MajorColumn, marcoItem, MatchBuffer[index]);
                                }
                            }
                            else
                            {
                                int ins_index = compareNum(macroBlock.columnContent, MatchBuffer[index].LastItem);
                                if (ins_index == -1)
                                {
                                    macroBlock.columnContent.Add(MatchBuffer[index]);
                                }
                                else
                                {
                                    macroBlock.columnContent.Insert(ins_index, MatchBuffer[index]);
                                }
                            }
                        }
                    }
                    else // IsColumnItem
                    {
                        // The column count is taken before the loop, so the right boundary used
                        // below stays the original last column even after matches are appended.
                        int BlockColumnCount = macroBlock.columnContent.Count;
                        for (int index = 0; index < MatchBuffer.Count; index++)
                        {
                            MatchBuffer[index].ReStartCalculatePosition();
                            double MacroBlock_FirstPositionX = MatchBuffer[index].FirstPositionX;
                            double MacroBlock_LastPositionX = MatchBuffer[index].LastPositionX;

                            // A match is kept only if its recalculated span lies strictly inside
                            // the block. Example: block spans 100 to 400; a match spanning 150 to
                            // 300 is added, while one starting at exactly 100 is not.
                            if (macroBlock.columnContent.First().FirstPositionX < MacroBlock_FirstPositionX && macroBlock.columnContent[BlockColumnCount - 1].LastPositionX > MacroBlock_LastPositionX)
                            {
                                macroBlock.columnContent.Add(MatchBuffer[index]);
                            }
                        }
                    }

                    // Removing lastItem marks it as handled. Later passes through
                    // FindParentFromTable then no longer see it.
                    CompleteSearchTable.Remove(lastItem);
                }
            }
        }

        /// <summary>
        /// Returns the index of the first column whose last item lies to the right of newItem. Both
        /// sides measure a macro block by the LastPositionX of its last column, and any other
        /// object by GraphPosition.X.
        /// </summary>
        private int compareNum(List<ColumnData> list, ISFCObject newItem)
        {
            //  return -1表示最後插入
            if (list.Count == 0)
            {
                // An empty list gives 0. Insert and Add then have the same effect.
                return 0;
            }
            double currentPositionX = 0;
            double comparePositionX = 0;
            if (newItem is MacroBlockData)
            {
                comparePositionX = (newItem as MacroBlockData).columnContent.Last().LastPositionX;
            }
            else
            {
                comparePositionX = newItem.GraphPosition.X;
            }
            for (int Counter = 0; Counter < list.Count; Counter++)
            {
                if ((list[Counter].LastItem) is MacroBlockData)
                {
                    currentPositionX = ((list[Counter].LastItem as MacroBlockData).columnContent.Last().LastPositionX);
                }
                else
                {
                    currentPositionX = ((list[Counter].LastItem).GraphPosition.X);
                }
                // The comparison is strict, so a tie goes after the existing column. Example: last
                // items at X 10, 30, 50 and a new X of 30 give 2; a new X of 60 gives -1.
                if (currentPositionX > comparePositionX)
                {
                    return Counter;
                }
            }
            return -1;
        }

        /// <summary>
        /// Same search as the ColumnData overload, but over plain objects, using only
        /// GraphPosition.X.
        /// </summary>
        private int compareNum(List<ISFCObject> list, ISFCObject newItem)
        {
            //  return -1表示最後插入
            if (list.Count == 0)
            {
                return 0;
            }
            for (int Counter = 0; Counter < list.Count; Counter++)
            {
                if (list[Counter].GraphPosition.X > newItem.GraphPosition.X)
                {
                    return Counter;
                }
            }
            return -1;
        }

        /// <summary>
        /// Calls FindParentFromTable for each buffered key. The lists are changed in place by
        /// AddRange, so the dictionary entries see any merged columns.
        /// </summary>
        private void mergeColumnDataFromTable(Dictionary<ISFCObject, List<ColumnData>> columnDataBuffer, bool AutoFix)
        {
            foreach (var item in columnDataBuffer)
            {
                List<ColumnData> value = item.Value;
                FindParentFromTable(item.Key, ref value, AutoFix);
            }
        }
        
        /// <summary>
        /// For a key that is still pending in CompleteSearchTable, merges its extra columns into
        /// ColumnValue. Without AutoFix, the merge and removal happen only when the connection
        /// counts match. With AutoFix, both happen unconditionally.
        /// </summary>
        private void FindParentFromTable(ISFCObject Key, ref List<ColumnData> ColumnValue, bool AutoFix)
        {
            if (CompleteSearchTable.ContainsKey(Key))
            {
                if (!AutoFix)
                {
                    if (IsConnectInMatch(Key, ColumnValue, CompleteSearchTable[Key]))
                    {
                        CompleteSearchTable.Remove(Key);
                    }
                }
                else
                {
                    AddColumntoMajorData(ColumnValue, CompleteSearchTable[Key]);
                    CompleteSearchTable.Remove(Key);
                }
            }
        }

        /// <summary>
        /// Applies only to simultaneous and selection divergences; any other key returns false. It
        /// counts how many column endings lead back to Key, across both the major and the extra
        /// columns.
        /// </summary>
        private bool IsConnectInMatch(ISFCObject Key, List<ColumnData> ColumnValue, List<ColumnData> ExtraItem)
        {
            bool IsConnectInMatch = false;
            if (Key is SimultaneousDivergence || Key is SelectionDivergence)
            {
                int totalConnectInNum = 0;
                foreach (ColumnData item in ColumnValue)
                {
                    // A macro block reports its own count for Key through GetConnectInNum. Any
                    // other last item counts as one when its single ConnectionIn targets Key.
                    if (item.LastItem is MacroBlockData)
                    {
                        if ((item.LastItem as MacroBlockData).ParserFinished == false)
                        {
                            Console.WriteLine();
                        }
                        totalConnectInNum += (item.LastItem as MacroBlockData).GetConnectInNum(Key.GlobalId);
                    }
                    else if ((item.LastItem as IConnectionPointIn).ConnectionIn.GlobalId == Key.GlobalId)
                    {
                        totalConnectInNum += 1;
                    }
                }
                if (ExtraItem != null)
                {
                    foreach (ColumnData item in ExtraItem)
                    {
                        if (item.LastItem is MacroBlockData)
                        {
                            if ((item.LastItem as MacroBlockData).ParserFinished == false)
                            {
                                Console.WriteLine();
                            }
                            totalConnectInNum += (item.LastItem as MacroBlockData).GetConnectInNum(Key.GlobalId);
                        }
                        else if ((item.LastItem as IConnectionPointIn).ConnectionIn.GlobalId == Key.GlobalId)
                        {
                            totalConnectInNum += 1;
                        }

                    }
                }

                // The merge happens only when relateTable lists exactly as many entries for Key as
                // the total counted. Example: a divergence with three related entries needs three
                // endings in total, such as two in ColumnValue and one in ExtraItem.
                if (relateTable.ContainsKey(Key) && relateTable[Key].Count == totalConnectInNum && ExtraItem != null)
                {
                    IsConnectInMatch = AddColumntoMajorData(ColumnValue, ExtraItem);
                }
            }
            return IsConnectInMatch;
        }

        /// <summary>
        /// Adds every extra column to MajorColumn. Before that, it also files each one inside the
        /// first major macro block for which InMacroBlock reports "first". The result is always
        /// true.
        /// </summary>
        private bool AddColumntoMajorData(List<ColumnData> MajorColumn, List<ColumnData> ExtraColumn)
        {
            List<ColumnData> TempList = new List<ColumnData>();
            foreach (ColumnData column in ExtraColumn)
            {
                foreach (ColumnData MajorItem in MajorColumn)
                {
                    string inMacroString = "";
                    if (InMacroBlock(MajorItem, column, out inMacroString))
                    {
                        if (inMacroString == "first")
                        {
                            (MajorItem.LastItem as MacroBlockData).columnContent.Add(column);
                            break;
                        }
                    }
                }
                // This line runs whether or not the column was filed into a macro block, so a
                // filed column appears both inside the block and at the top level.
                TempList.Add(column);
            }
            MajorColumn.AddRange(TempList);
            TempList.Clear();
            return true;
        }

        /// <summary>
        /// Uses the same counting rule as IsConnectInMatch, applied to a single list.
        /// </summary>
        private int GetConnectInTotalNum(ISFCObject Key, List<ColumnData> Value)
        {
            int totalConnectInNum = 0;
            foreach (ColumnData item in Value)
            {
                if (item.LastItem is MacroBlockData)
                {
                    totalConnectInNum += (item.LastItem as MacroBlockData).GetConnectInNum(Key.GlobalId);
                }
                else if ((item.LastItem as IConnectionPointIn).ConnectionIn.GlobalId == Key.GlobalId)
                {
                    totalConnectInNum += 1;
                }
            }
            return totalConnectInNum;
        }

        /// <summary>
        /// Counts leaf columns recursively, adding the result into Counter. Example: two plain
        /// columns plus a macro block holding three plain columns give 5.
        /// </summary>
        private void GetConnectInCount(List<ColumnData> ColumnContent, ref int Counter)
        {
            foreach (ColumnData ColumnItems in ColumnContent)
            {
                if (ColumnItems.LastItem is MacroBlockData)
                {
                    GetConnectInCount(((ColumnItems.LastItem) as MacroBlockData).ColumnContent, ref Counter);
                }
                else
                {
                    Counter += 1;
                }
            }
        }

        /// <summary>
        /// Processes nested macro blocks before their parent. CalculateRowNumber reads each nested
        /// block's Row, so that value must already be up to date.
        /// </summary>
        private void GetMarcoBlockInfo(MacroBlockData macroBlock)
        {
            foreach (ColumnData column in macroBlock.columnContent)
            {
                foreach (ISFCObject block in column.GetColumnData())
                {
                    if (block is MacroBlockData)
                    {
                        GetMarcoBlockInfo(block as MacroBlockData);
                    }
                }
            }
            // RowList is appended to, and Column is incremented, by CalculateMarcoBlockInfo. Both
            // are reset here so a repeat call does not accumulate entries.
            macroBlock.RowList.Clear();
            macroBlock.Row = 0;
            macroBlock.Column = 0;
            CalculateMarcoBlockInfo(macroBlock, true);
            Console.WriteLine("Row : {0}, Column : {1}", macroBlock.Row, macroBlock.Column);
        }

        /// <summary>
        /// Moves sibling columns that belong inside a macro-block column into that block. Nested
        /// blocks are handled first.
        /// </summary>
        private void CheckMarcoBlockColumnPosition(MacroBlockData macroBlock)
        {
            List<ColumnData> removeBuffer = new List<ColumnData>();
            List<ColumnData> addBuffer = new List<ColumnData>();

            foreach (ColumnData column in macroBlock.columnContent)
            {
                if (column.LastItem is MacroBlockData)
                {
                    CheckMarcoBlockColumnPosition(column.LastItem as MacroBlockData);
                    removeBuffer.Add(column);
                }
            }

            // Columns claimed by a nested block are collected in buffers. They are removed from
            // this block only after both loops, because columnContent cannot be changed while a
            // foreach is running over it.
            foreach (ColumnData column_j in removeBuffer)
            {
                List<ColumnData> TempBuffer = new List<ColumnData>();
                foreach (ColumnData column_i in macroBlock.columnContent)
                {
                    string inMacroString = "";
                    if (column_j != column_i && InMacroBlock(column_j, column_i, out inMacroString))
                    {
                        if (inMacroString == "first")
                        {
                            TempBuffer.Add(column_i);
                            addBuffer.Add(column_i);
                        }
                    }
                }
                if (TempBuffer.Count > 0)
                {
                    (column_j.LastItem as MacroBlockData).columnContent.AddRange(TempBuffer);
                    (column_j.LastItem as MacroBlockData).Sort();
                    TempBuffer.Clear();
                }
            }

            foreach (ColumnData column in addBuffer)
            {
                macroBlock.columnContent.Remove(column);
            }
            removeBuffer.Clear();
            addBuffer.Clear();
        }

        /// <summary>
        /// Sets Row to the height of the tallest column. A macro block inside a column counts as
        /// its own Row, and any other object counts as 1. Column grows by one per column, and
        /// RowList gets that column's height, in column order.
        /// </summary>
        private void CalculateMarcoBlockInfo(MacroBlockData macroBlock, bool IsCreatVerticalLine = true)
        {
            int MaxColumn = 0;
            for (int i = 0; i < macroBlock.ColumnContent.Count; i++)
            {
                int RowNum = 0;
                CalculateRowNumber(ref RowNum, macroBlock.ColumnContent[i]);

                if (MaxColumn < RowNum)
                {
                    MaxColumn = RowNum;
                }
                macroBlock.RowList.Add(RowNum);
                macroBlock.Column += 1;
            }
            macroBlock.Row = MaxColumn;

            if (IsCreatVerticalLine)
            {
                // InsertVerticalLine indexes RowList by column position. It therefore relies on
                // RowList having been empty before this call.
                InsertVerticalLine(MaxColumn, macroBlock);
            }
        }

        /// <summary>
        /// Pads each column that is shorter than MaxColumn up to MaxColumn rows by adding fillers
        /// at the top.
        /// </summary>
        private void InsertVerticalLine(int MaxColumn, MacroBlockData macroBlockData)
        {
            List<ISFCObject> InsertTemp = null;
            bool IsStartWithJump = false;
            for (int Column_Counter = 0; Column_Counter < macroBlockData.ColumnContent.Count; Column_Counter++)
            {
                if (macroBlockData.RowList[Column_Counter] < MaxColumn)
                {
                    InsertTemp = new List<ISFCObject>(macroBlockData.ColumnContent[Column_Counter].GetColumnData());
                    // A column that begins with a JumpStep is padded with EmptyObject. Every other
                    // column is padded with VerticalLine.
                    if (InsertTemp.First() is JumpStep)
                    {
                        IsStartWithJump = true;
                    }
                    else
                    {
                        IsStartWithJump = false;
                    }
                    // Inserting at index 0 puts the fillers above the existing content. Example:
                    // MaxColumn 5 and a 3-row column give two VerticalLine objects ahead of the
                    // original three rows.
                    for (int Row_Counter = 0; Row_Counter < MaxColumn - macroBlockData.RowList[Column_Counter]; Row_Counter++)
                    {
                        if (IsStartWithJump)
                        {
                            InsertTemp.Insert(0, new EmptyObject());
                        }
                        else
                        {
                            InsertTemp.Insert(0, new VerticalLine());
                        }
                    }
                    // The column is rebuilt from the padded copy, because InsertTemp was copied
                    // out of GetColumnData.
                    macroBlockData.ColumnContent[Column_Counter].ClearColumnData();
                    macroBlockData.ColumnContent[Column_Counter].AddColumnDataRange(InsertTemp.ToArray(), CodeBody);
                    InsertTemp.Clear();
                }
            }
        }

        /// <summary>
        /// Adds the height of one column to Counter. Each object counts as one row, and a macro
        /// block counts as its Row.
        /// </summary>
        private void CalculateRowNumber(ref int Counter, ColumnData columnBuffer)
        {
            foreach (ISFCObject column in columnBuffer.GetColumnData())
            {
                if (column is MacroBlockData)
                {
                    Counter += (column as MacroBlockData).Row;
                }
                else
                {
                    Counter += 1;
                }
            }
        }
        #endregion

    }
}
