/*
 * Merges parsed SFC columns into macro blocks and compares column spans to decide nesting.
 * TrainingCompleteSearchTable cycles through the shared CompleteSearchTable and asks
 * TryMergeMacroBlock whether the columns buffered under a key account for as many connect-ins as
 * relateTable lists for that key. When they do, it wraps them in a MacroBlockData, continues the
 * walk from the key's incoming connection with GetColumninData, and files the result under the
 * item where that walk stops. IntegrateIntoMacroBlock applies the same merge to a local buffer,
 * recursing until the groups converge. CheckInOut and the InMacroBlock overloads classify how the
 * X spans of two columns relate.
 */
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    public partial class SFCParserAlgorithm : IParserBase
    {
        /// <summary>
        /// Drains CompleteSearchTable by visiting its entries round-robin through DataNumber; each
        /// successful merge removes the visited key and may add or extend the entry for the item
        /// where the continued walk stops, so the table shrinks as groups of columns collapse into
        /// macro blocks.
        /// </summary>
        public void TrainingCompleteSearchTable()
        {
            int DataNumber = 0;
            // BreakPoint counts consecutive failed merges and is reset after any success; the loop
            // gives up once it exceeds five times the current entry count, e.g. with 3 entries
            // left it stops on the 16th failure in a row, leaving those entries in the table.
            int BreakPoint = 0;
            while (CompleteSearchTable.Count > 0)
            {
                if (BreakPoint > CompleteSearchTable.Count * 5)
                {
                    break;
                }
                // ElementAt reaches position DataNumber in the dictionary's enumeration order,
                // which relies on DataNumber having been wrapped below Count at the end of the
                // previous pass.
                KeyValuePair <ISFCObject, List<ColumnData>> ItemData = CompleteSearchTable.ElementAt(DataNumber);
                ISFCObject LastItem = null;
                MacroBlockData macroBlock = new MacroBlockData();
                // A fresh MacroBlockData is used on each visit; on success TryMergeMacroBlock has
                // filled it with this key's columns and its ConnectionIn.
                if (TryMergeMacroBlock(ItemData.Key, ItemData.Value, 1, out LastItem, ref macroBlock, true, false))
                {
                    int NewDataNumber = 0;
                    ISFCObject NewLastItem = null;
                    ColumnData columnData = new ColumnData();
                    // The merged block becomes the first item of a new column, and the walk
                    // resumes from the key's incoming connection so the column keeps growing past
                    // the merge point until GetColumninData reports where it stopped.
                    columnData.AddColumnData(macroBlock, this.CodeBody);
                    GetColumninData(((dynamic)ItemData.Key).ConnectionIn.GlobalId, columnData, 0, ref NewDataNumber, out NewLastItem, true, true, false);
                    // A non-null stop item means the column waits there for sibling columns, so it
                    // is filed under that item, extending the list if another column already
                    // stopped at the same place; null means the walk reached an end and the column
                    // goes to SearchEndProcess.
                    if (NewLastItem != null)
                    {
                        if (CompleteSearchTable.ContainsKey(NewLastItem))
                        {
                            CompleteSearchTable[NewLastItem].AddRange(new List<ColumnData> { columnData });
                        }
                        else
                        {
                            CompleteSearchTable.Add(NewLastItem, new List<ColumnData> { columnData });
                        }
                    }
                    else
                    {
                        SearchEndProcess(columnData, NewLastItem);
                    }
                    // The merged key is removed only after the new column has been filed, and
                    // removal shifts the positions that ElementAt sees on later passes.
                    CompleteSearchTable.Remove(ItemData.Key);
                    BreakPoint = 0;
                }
                else
                {
                    BreakPoint++;
                }
                // Advancing and wrapping DataNumber here keeps it a valid index for the next
                // ElementAt, including after the table shrank.
                DataNumber++;
                if (DataNumber >= CompleteSearchTable.Count)
                {
                    DataNumber = 0;
                }
            }
        }

        /// <summary>
        /// Merges only when relateTable holds columnKey and its list length equals the connect-in
        /// total GetConnectInCount computes over columnDataBuffer; a key with 3 related entries
        /// merges once the buffered columns account for 3 connect-ins. LastItem comes back null
        /// whenever the counts match and as columnKey otherwise.
        /// </summary>
        private bool TryMergeMacroBlock(ISFCObject columnKey, List<ColumnData> columnDataBuffer,int IsLastColumn, out ISFCObject LastItem, ref MacroBlockData MacroBlock, bool AutoFix, bool IsColumnItem)
        {
            bool flag = false;
            Dictionary<ISFCObject, List<ColumnData>> newColumnDataBuffer = new Dictionary<ISFCObject, List<ColumnData>>();
            ISFCObject itemData = columnKey;
            if (relateTable.ContainsKey(columnKey))
            {
                int ItemNumber = 0;
                GetConnectInCount(columnDataBuffer, ref ItemNumber);
                if (relateTable[columnKey].Count == ItemNumber)
                {
                    ISFCObject LastKey = null;
                    // A SelectionDivergence with no incoming connection yields a block with null
                    // ConnectionIn while the method still returns false, so the caller treats it
                    // as not merged.
                    if (columnKey is SelectionDivergence && (columnKey as SelectionDivergence).ConnectionIn == null)
                    {
                        MacroBlock.ConnectionIn = null;
                    }
                    else
                    {
                        MacroBlock.ConnectionIn = new ConnectionPointIn()
                        {
                            GlobalId = ((dynamic)columnKey).ConnectionIn.GlobalId
                        };
                        // CalculateMarcoBlockInfo is called only after all buffered columns are in
                        // the block.
                        MacroBlock.ColumnContent.AddRange(columnDataBuffer);
                        CalculateMarcoBlockInfo(MacroBlock);
                        flag = true;
                    }
                    itemData = LastKey;
                }
            }
            LastItem = itemData;
            return flag;
        }

        /// <summary>
        /// 整合資料，將資料集結成後將資料分流
        /// </summary>
        private ISFCObject IntegrateIntoMacroBlock(Dictionary<ISFCObject, List<ColumnData>> columnDataBuffer, ISFCObject itemData, int IsLastColumn, ref MacroBlockData MacroBlock, bool AutoFix, bool IsColumnItem)
        {
            // newColumnDataBuffer collects the next round's groups: merged columns under their new
            // stop item, plus unmerged or BreakPoint groups carried over unchanged; keys neither
            // in relateTable nor BreakPoint are not carried. ConnectInNumber counts keys first
            // added by being carried, so comparing it to the input count shows whether this round
            // changed anything.
            Dictionary<ISFCObject, List<ColumnData>> newColumnDataBuffer = new Dictionary<ISFCObject, List<ColumnData>>();
            int ConnectInNumber = 0;
            foreach (KeyValuePair<ISFCObject, List<ColumnData>> item in columnDataBuffer)
            {
                if (relateTable.ContainsKey(item.Key))
                {
                    int ItemNumber = 0;
                    GetConnectInCount(item.Value, ref ItemNumber);
                    // A group whose connect-in count matches relateTable is complete: it is
                    // wrapped in its own macro block taking the key's incoming connection, then
                    // walked onward as in TrainingCompleteSearchTable, passing on the caller's
                    // AutoFix and IsColumnItem.
                    if (relateTable[item.Key].Count == ItemNumber)
                    {
                        ColumnData column = new ColumnData();
                        int NewDateNumner = 0;
                        ISFCObject NewLastItem = null;
                        MacroBlockData macroBlock = new MacroBlockData()
                        {
                            ConnectionIn = new ConnectionPointIn()
                            {
                                GlobalId = ((dynamic)item.Key).ConnectionIn.GlobalId
                            }
                        };
                        macroBlock.ColumnContent.AddRange(item.Value);
                        CalculateMarcoBlockInfo(macroBlock);
                        column.AddColumnData(macroBlock, this.CodeBody);
                        GetColumninData(((dynamic)item.Key).ConnectionIn.GlobalId, column, 0, ref NewDateNumner, out NewLastItem, true, AutoFix, IsColumnItem);
                        if (NewLastItem != null)//無盡
                        {
                            if (newColumnDataBuffer.ContainsKey(NewLastItem))
                            {
                                newColumnDataBuffer[NewLastItem].AddRange(new List<ColumnData> { column });
                            }
                            else
                            {
                                newColumnDataBuffer.Add(NewLastItem, new List<ColumnData>() { column });
                            }
                        }
                        else
                        {
                            SearchEndProcess(column, NewLastItem);
                        }
                        // itemData tracks the stop item of the latest merge in enumeration order,
                        // and is null when that walk reached an end.
                        itemData = NewLastItem;
                    }
                    else
                    {
                        if (newColumnDataBuffer.ContainsKey(item.Key))
                        {
                            newColumnDataBuffer[item.Key].AddRange(item.Value);
                        }
                        else
                        {
                            newColumnDataBuffer.Add(item.Key, item.Value);
                            ConnectInNumber++;
                        }
                    }
                }
                else if (item.Key is BreakPoint)
                {
                    if(newColumnDataBuffer.ContainsKey(item.Key))
                    {
                        newColumnDataBuffer[item.Key].AddRange(item.Value);
                    }
                    else
                    {
                        newColumnDataBuffer.Add(item.Key, item.Value);
                        ConnectInNumber++;
                    }
                }
            }
            // More than one remaining group means the branches have not converged; if this round
            // changed something, for example 2 input groups with one merged and one carried gives
            // ConnectInNumber 1 against 2, the method recurses on the new groups.
            if (newColumnDataBuffer.Count > 1)
            {
                if (ConnectInNumber != columnDataBuffer.Count)
                {
                    itemData = IntegrateIntoMacroBlock(newColumnDataBuffer, itemData, IsLastColumn, ref MacroBlock, AutoFix, IsColumnItem);
                }
                else//當欄位最後的item跳轉下一欄時不要存起來
                {
                    // When every group was carried over unchanged, recursing would make no
                    // progress, so each column is closed with its own key item and all columns are
                    // gathered into a replacement MacroBlock marked ParserFinished false, returned
                    // with a fresh BreakPoint as the stop item.
                    MacroBlockData breakData = new MacroBlockData();

                    foreach (KeyValuePair<ISFCObject, List<ColumnData>> item in columnDataBuffer)
                    {
                        foreach (ColumnData data in item.Value)
                        {
                            data.AddColumnData(item.Key, this.CodeBody);
                            breakData.ColumnContent.Add(data);
                        }
                    }
                    MacroBlock = breakData;
                    breakData.ParserFinished = false;
                    itemData = new BreakPoint();
                }
            }
            else if (newColumnDataBuffer.Count == 1)
            {
                // A single remaining group is appended to the caller's MacroBlock; with no groups
                // left, MacroBlock stays as it was.
                MacroBlock.ColumnContent.AddRange(newColumnDataBuffer.First().Value);

            }
            return itemData;
        }
        /// <summary>
        /// Returns the first CodeBody item whose GlobalId equals ParentGuid, or null if none
        /// matches; a matched BaseGraphObject that is disabled is set enabled before it is
        /// returned.
        /// </summary>
        private ISFCObject GetParentObjectByGuid(Guid ParentGuid)
        {
            foreach (ISFCObject item in this.CodeBody)
            {
                if (item.GlobalId == ParentGuid)
                {
                    if (item is BaseGraphObject && !(item as BaseGraphObject).IsEnable)
                    {
                        (item as BaseGraphObject).IsEnable = true;
                    }
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Classifies the spans [point11, point12] and [point21, point22]: "first" when the first
        /// encloses the second, "second" when the second encloses the first, "out" when they do not
        /// overlap, otherwise "error"; only the two enclosure cases return true.
        /// </summary>
        private bool CheckInOut(double point11, double point12, double point21, double point22, out string Result)
        {
            string outResult = "";
            bool IsMacroBlock = false;
            // Examples: (0,10,2,5) gives first; (3,4,0,10) gives second; (0,3,5,8) and (6,8,0,3)
            // give out; (0,6,5,8) gives error. Equal spans such as (0,10,0,10) give error, while a
            // shared left edge as in (0,5,0,10) counts as second.
            if (point11 < point21)
            {
                if (point12 > point22)
                {
                    outResult = "first";
                    IsMacroBlock = true;
                }
                else if (point12 < point21)
                {
                    outResult = "out";
                }
                else
                {
                    outResult = "error";
                }
            }
            else
            {
                if (point12 < point22)
                {
                    outResult = "second";
                    IsMacroBlock = true;
                }
                else if (point11 > point22)
                {
                    outResult = "out";
                }
                else
                {
                    outResult = "error";
                }

            }
            Result = outResult;
            return IsMacroBlock;
        }
        /// <summary>
        /// For Column
        /// </summary>
        private bool InMacroBlock(ColumnData currentColumn, List<ColumnData> completeColumn, out string Result)
        {
            string outResult = "";
            bool IsMacroBlock = false;
            // Only a single completed column is compared; any other count returns false with an
            // empty Result.
            if (completeColumn.Count == 1)
            {
                ColumnData data = completeColumn.First();
                // Both columns recompute their positions before their X spans are read.
                currentColumn.ReStartCalculatePosition();
                data.ReStartCalculatePosition();
                Double x11 = currentColumn.FirstPositionX;
                Double x12 = currentColumn.LastPositionX;
                Double x21 = data.FirstPositionX;
                Double x22 = data.LastPositionX;
                // The span test runs when at least one of the two columns ends in a
                // MacroBlockData, and all three branches make the same call; with no macro block
                // on either side the result stays false and empty.
                if (currentColumn.LastItem is MacroBlockData && data.LastItem is MacroBlockData)
                {
                    IsMacroBlock = CheckInOut(x11, x12, x21, x22, out outResult);
                }
                else if (currentColumn.LastItem is MacroBlockData)
                {
                    IsMacroBlock = CheckInOut(x11, x12, x21, x22, out outResult);
                }
                else if (data.LastItem is MacroBlockData)
                {
                    IsMacroBlock = CheckInOut(x11, x12, x21, x22, out outResult);
                }
            }
            Result = outResult;
            return IsMacroBlock;
        }
        /// <summary>
        /// For Column
        /// </summary>
        private bool InMacroBlock(ColumnData currentColumn, ColumnData completeColumn, out string Result)
        {
            string outResult = "";
            bool IsMacroBlock = false;

            currentColumn.ReStartCalculatePosition();
            completeColumn.ReStartCalculatePosition();
            Double x11 = currentColumn.FirstPositionX;
            Double x12 = currentColumn.LastPositionX;
            Double x21 = completeColumn.FirstPositionX;
            Double x22 = completeColumn.LastPositionX;
            if (currentColumn.LastItem is MacroBlockData && completeColumn.LastItem is MacroBlockData)
            {
                IsMacroBlock = CheckInOut(x11, x12, x21, x22, out outResult);
            }
            else if (currentColumn.LastItem is MacroBlockData)
            {
                // When only the current column ends in a macro block, the other column must begin
                // with a JumpStep for the spans to be compared; the next branch applies the same
                // rule the other way round.
                if (completeColumn.GetColumnData().First() is JumpStep)
                {
                    IsMacroBlock = CheckInOut(x11, x12, x21, x22, out outResult);
                }
            }
            else if (completeColumn.LastItem is MacroBlockData)
            {
                if (currentColumn.GetColumnData().First() is JumpStep)
                {
                    IsMacroBlock = CheckInOut(x11, x12, x21, x22, out outResult);
                }
            }
            Result = outResult;
            return IsMacroBlock;
        }

    }
}
