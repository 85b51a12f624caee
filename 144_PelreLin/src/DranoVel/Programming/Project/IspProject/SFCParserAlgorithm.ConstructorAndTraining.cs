/*
 * Parses an SFC chart from the bottom up into columns and decides whether they form one process.
 * TrainingStart clears the errors and disables every non-comment graph object. It then starts one
 * upward search per JumpStep that has an incoming connection. GetColumnData follows each search,
 * parks columns that stop at a shared item in CompleteSearchTable, and merges them into macro
 * blocks once they can be combined. SearchEndProcess moves a column into correctColumn when it
 * reaches a Step with no incoming connection. IsParserSuccess, TryGetCompilerContent and
 * GetErrorMessage read the resulting tables, so TrainingStart must run before them.
 */
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    public partial class SFCParserAlgorithm : IParserBase
    {

        /// <summary>
        /// Every object of the chart, supplied by the caller; TrainingInit and TrainingStart walk
        /// it in array order.
        /// </summary>
        private ISFCObject[] CodeBody;

        /// <summary>
        /// Keys left here are reported by GetErrorMessage as unbalanced branches, one error per
        /// key, and any entry makes parsing fail.
        /// </summary>
        Dictionary<ISFCObject, BreakItem> PendingTable = new Dictionary<ISFCObject, BreakItem>();
        /// <summary>
        /// Supplied by the caller. GetColumnData compares the length of an item's list with the
        /// number of connections a finished column brings in, to decide whether the search may go
        /// on past that item. Indexing it with an item that has no key throws KeyNotFoundException.
        /// </summary>
        private Dictionary<ISFCObject, List<ISFCObject>> relateTable = null;

        /// <summary>
        /// Maps the item where an upward search stopped to the columns that stopped there and still
        /// wait for their siblings. It must be empty for the parse to succeed.
        /// </summary>
        Dictionary<ISFCObject, List<ColumnData>> CompleteSearchTable = new Dictionary<ISFCObject, List<ColumnData>>();

        /// <summary>
        /// Only read in GetErrorMessage, where a non-empty table with no finished column yields
        /// error 0500.0231.
        /// </summary>
        Dictionary<ISFCObject, ColumnData> RemainTable = new Dictionary<ISFCObject, ColumnData>();

        /// <summary>
        /// Columns whose search ended at a Step with no incoming connection, re-sorted after each
        /// add. Success requires exactly one; with two or more, TrainingStart calls
        /// TryConnectProcess to join them.
        /// </summary>
        List<ColumnData> correctColumn = new List<ColumnData>();

        private string POUName = string.Empty;

        private List<ErrorMessage> errorList = new List<ErrorMessage>();
        /// <summary>
        /// Only stores its arguments; no parsing happens until TrainingStart is called.
        /// </summary>
        public SFCParserAlgorithm(ISFCObject[] CodeBody, Dictionary<ISFCObject, List<ISFCObject>> relateTable,string POUName)
        {
            this.CodeBody = CodeBody;
            this.relateTable = relateTable;
            this.POUName = POUName;
            errorList.Clear();
        }
        /// <summary>
        /// Needs the same three table conditions as TryGetCompilerContent, plus a pass from
        /// CheckSFCObjectUseage. TryGetCompilerContent does not make that extra check.
        /// </summary>
        public bool IsParserSuccess()
        {
            bool result = false;
            if (PendingTable.Count == 0 && CompleteSearchTable.Count == 0 && correctColumn.Count==1)
            {
                if (CheckSFCObjectUseage(null))
                {
                    result = true;
                }
            }
            return result;
        }
        /// <summary>
        /// On failure columnData is set to null, so callers must check the return value before
        /// using it.
        /// </summary>
        public bool TryGetCompilerContent(out ColumnData columnData)
        {   
            bool result = false;
            ColumnData ResultColumn = null;
            if (PendingTable.Count == 0 && CompleteSearchTable.Count == 0 && correctColumn.Count == 1)
            {
                result = true;
                ResultColumn = correctColumn.First();
            }
            columnData = ResultColumn;
            return result;
        }
        /// <summary>
        /// Errors are appended to errorList, which keeps the messages TrainingStart added, so the
        /// returned array holds those too. Only TrainingStart clears the list, so calling this
        /// twice reports the same errors twice.
        /// </summary>
        public ErrorMessage[] GetErrorMessage()
        {
            // The table checks run only when CompilerInitial returns true. Otherwise only the
            // unbalanced-branch errors are produced.
            if (CompilerInitial(errorList))
            {
                if (PendingTable.Count > 0)
                {
                    // One error per pending key, with the key's GlobalId and its graph position
                    // formatted as "(X, Y)", so each unbalanced branch can be located in the
                    // chart.
                    foreach (var item in PendingTable)
                    {
                        string errormsg = String.Format(UIFrameworkManager.LanguageManager.GetString("PRG_E_SFC_BRANCH_UNBALANCE"));
                        ErrorMessage pouError = new ErrorMessage();
                        pouError.Source = POUName;
                        pouError.CompilerType = ErrorListType.Compiler;
                        pouError.Description = errormsg;
                        pouError.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.SFC;
                        pouError.ErrorCode = "0500.0229";
                        pouError.Guid = item.Key.GlobalId;
                        pouError.Position = String.Format("({0}, {1})", item.Key.GraphPosition.X, item.Key.GraphPosition.Y);
                        errorList.Add(pouError);
                    }
                }
                else if (correctColumn.Count != 1)
                {
                    if (correctColumn.Count > 1)
                    {
                        string errormsg = String.Format(UIFrameworkManager.LanguageManager.GetString("PRG_E_SFC_PROCESS_NOT_ONLY"));

                        ErrorMessage pouError = new ErrorMessage();
                        pouError.CompilerType = ErrorListType.Compiler;
                        pouError.Description = errormsg;
                        pouError.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.SFC;
                        pouError.Source = POUName;
                        pouError.ErrorCode = "0500.0230";
                        errorList.Add(pouError);
                    }
                    else
                    {
                        if (PendingTable.Count > 0 || CompleteSearchTable.Count > 0 || RemainTable.Count > 0)
                        {
                            string errormsg = String.Format(UIFrameworkManager.LanguageManager.GetString("PRG_E_SFC_COMPILER_PARSER_ERROR"));

                            ErrorMessage pouError = new ErrorMessage();
                            pouError.CompilerType = ErrorListType.Compiler;
                            pouError.Description = errormsg;
                            pouError.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.SFC;
                            pouError.Source = POUName;
                            pouError.ErrorCode = "0500.0231";
                            errorList.Add(pouError);
                        }
                    }
                }
                
                
            }
            else
            {
                if (PendingTable.Count > 0)
                {
                    foreach (var item in PendingTable)
                    {
                        string errormsg = String.Format(UIFrameworkManager.LanguageManager.GetString("PRG_E_SFC_BRANCH_UNBALANCE"));

                        ErrorMessage pouError = new ErrorMessage();
                        pouError.CompilerType = ErrorListType.Compiler;
                        pouError.Description = errormsg;
                        pouError.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.SFC;
                        pouError.Source = POUName;
                        pouError.Guid = item.Key.GlobalId;
                        pouError.ErrorCode = "0500.0229";
                        pouError.Position = String.Format("({0}, {1})", item.Key.GraphPosition.X, item.Key.GraphPosition.Y);
                        errorList.Add(pouError);
                    }
                }
            }
            return errorList.ToArray();
        }



        /// <summary>
        /// Comments are switched on and every other BaseGraphObject is switched off. The search
        /// then re-enables the objects it reaches, such as the JumpStep in GetColumnData. Objects
        /// that are not BaseGraphObject are left unchanged.
        /// </summary>
        private void TrainingInit()
        {
            foreach (var item in CodeBody)
            {
                if (item is BaseGraphObject)
                {
                    if (!(item is GraphObject.Common.Comment))
                    {
                        (item as BaseGraphObject).IsEnable = false;
                    }
                    else
                    {
                        (item as GraphObject.Common.Comment).IsEnable = true;
                    }
                }
            }
        }
        /// <summary>
        /// Only errorList is reset here. PendingTable, CompleteSearchTable, RemainTable and
        /// correctColumn keep whatever an earlier run left in them.
        /// </summary>
        public void TrainingStart()
        {
            errorList.Clear();
            TrainingInit();

            // Each JumpStep with an incoming connection starts its own column. A JumpStep whose
            // ConnectionIn is null is skipped.
            foreach (var item in CodeBody)
            {
                JumpStep jumpStep = item as JumpStep;
                if (item is JumpStep && jumpStep.ConnectionIn != null)
                {
                    GetColumnData(item as JumpStep, false);
                }
            } 
            // These two passes resolve columns still parked after the first sweep, before the
            // tables are judged.
            TrainingPendingTable();
            TrainingCompleteSearchTable();
            // Macro block info is collected only when both tables are empty and exactly one column
            // exists, either at once or after TryConnectProcess joins several. If joining still
            // leaves more than one, no error is added here; GetErrorMessage reports it later.
            if (correctColumn.Count > 0)
            {
                if (PendingTable.Count == 0 && CompleteSearchTable.Count == 0)
                {
                    if (correctColumn.Count == 1)
                    {
                        foreach (var item in correctColumn.First().GetColumnData())
                        {
                            if (item is MacroBlockData)
                            {
                                CheckMarcoBlockColumnPosition(item as MacroBlockData);
                                GetMarcoBlockInfo(item as MacroBlockData);
                            }
                        }
                    }
                    else
                    {
                        TryConnectProcess();
                        if (correctColumn.Count == 1)
                        {
                            foreach (var item in correctColumn.First().GetColumnData())
                            {
                                if (item is MacroBlockData)
                                {
                                    CheckMarcoBlockColumnPosition(item as MacroBlockData);
                                    GetMarcoBlockInfo(item as MacroBlockData);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The tables still hold unfinished searches even though some columns ended,
                    // and this is reported as error 0500.0232.
                    string errormsg = String.Format(UIFrameworkManager.LanguageManager.GetString("PRG_E_SFC_COMPILER_PARSER_ERROR_1"));

                    ErrorMessage pouError = new ErrorMessage();
                    pouError.CompilerType = ErrorListType.Compiler;
                    pouError.Description = errormsg;
                    pouError.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.SFC;
                    pouError.Source = POUName;
                    pouError.ErrorCode = "0500.0232";
                    errorList.Add(pouError);
                    return;
                }
            }
            else
            {
                // No search reached a Step without an incoming connection, which also yields error
                // 0500.0232.
                string errormsg = String.Format(UIFrameworkManager.LanguageManager.GetString("PRG_E_SFC_COMPILER_PARSER_ERROR_1"));

                ErrorMessage pouError = new ErrorMessage();
                pouError.CompilerType = ErrorListType.Compiler;
                pouError.Description = errormsg;
                pouError.SourceType = PelreLin.DranoVel.Programming.Utility.Error.SourceType.SFC;
                pouError.Source = POUName;
                pouError.ErrorCode = "0500.0232";
                errorList.Add(pouError);
            }
        }
        /// <summary>
        /// Return whether Search Process is End
        /// </summary>
        /// <param name="column">Current Column Data</param>
        /// <param name="OutPutItem">End Element</param>
        /// <returns></returns>
        public bool SearchEndProcess(ColumnData column, ISFCObject OutPutItem)
        {
            if (column.LastItem is Step && (column.LastItem as Step).ConnectionIn == null)
            {
                correctColumn.Add(column);

                Sort(correctColumn);
                return true;
            }
            // An unfinished macro block is not used as a key, so the column is neither parked nor
            // finished.
            if (OutPutItem is MacroBlockData && (OutPutItem as MacroBlockData).ParserFinished == false)
            {
                return false;
            }
            if (OutPutItem != null)
            {
                if (CompleteSearchTable.ContainsKey(OutPutItem))
                {
                    CompleteSearchTable[OutPutItem].Add(column);
                }
                else
                {
                    List<ColumnData> ArrowList = new List<ColumnData>();
                    ArrowList.Add(column);
                    CompleteSearchTable.Add(OutPutItem, ArrowList);
                }
            }
            return false;
        }



        /// <summary>
        /// Parser process
        /// </summary>
        /// <param name="JumpStep">Current Parser Element</param>
        public void GetColumnData(JumpStep JumpStep, bool AutoFix)
        {
            int connectionNum = 0;
            ISFCObject outPutItem = null;
            ColumnData columnData = new ColumnData();
            columnData.ConnectionInItem = JumpStep;
            columnData.AddColumnData(JumpStep, CodeBody);
            JumpStep.IsEnable = true;
            GetColumninData(JumpStep.ConnectionIn.GlobalId, columnData, -2, ref connectionNum, out outPutItem, true, AutoFix, false);
            // A non-BreakPoint stop item either joins columns already waiting there or starts a
            // new waiting list.
            if (outPutItem != null && !(outPutItem is BreakPoint))
            {
                if(CompleteSearchTable.ContainsKey(outPutItem))
                {
                    string MarcoBlockOrder = "";
                    // InMacroBlock sets MarcoBlockOrder to pick the direction of the merge: with
                    // "first" the waiting columns go into this column's trailing macro block; with
                    // "second" this column goes into the first waiting column's macro block.
                    if (InMacroBlock(columnData, CompleteSearchTable[outPutItem],out MarcoBlockOrder) == true)
                    {
                        if (MarcoBlockOrder == "first")
                        {
                            (columnData.LastItem as MacroBlockData).columnContent.AddRange(CompleteSearchTable[outPutItem]);
                            CompleteSearchTable.Remove(outPutItem);
                        }
                        else if (MarcoBlockOrder == "second")
                        {
                            ColumnData AddMarcoBlockColumn = columnData;
                            ColumnData column = CompleteSearchTable[outPutItem].First();
                            (column.LastItem as MacroBlockData).columnContent.Add(AddMarcoBlockColumn);
                            List<ColumnData> DelteColumnList = new List<ColumnData>();
                            // After this column is added, CheckColumnCorrectPosition collects
                            // columns that no longer belong in the macro block, and they are
                            // removed. The search then goes on with the waiting column that holds
                            // the block.
                            CheckColumnCorrectPosition(null, (column.LastItem as MacroBlockData).columnContent, DelteColumnList);
                            foreach (var item in DelteColumnList)
                            {
                                if ((column.LastItem as MacroBlockData).columnContent.Contains(item))
                                {
                                    (column.LastItem as MacroBlockData).columnContent.Remove(item);
                                }
                            }

                            columnData = column;
                            CompleteSearchTable.Remove(outPutItem);

                        }
                        else
                        {
                            MessageBox.Show("Not Complete");
                        }
                        if (AutoFix == false)
                        {

                            // Example: if relateTable lists two entries for outPutItem and the
                            // trailing macro block counts two incoming connections, every branch
                            // has arrived. The search then goes on above outPutItem. Otherwise the
                            // column is parked again to wait for the others.
                            if (GetLastItemConnectNum(columnData.LastItem) == relateTable[outPutItem].Count())
                            {
                                int ConnectOutNum = 0;
                                ISFCObject LastItem;
                                GetColumninData((outPutItem as IConnectionPointIn).ConnectionIn.GlobalId, columnData, -2, ref ConnectOutNum, out LastItem, true, AutoFix, false);
                                bool isEnd = SearchEndProcess(columnData, LastItem);
                            }
                            else
                            {
                                if (CompleteSearchTable.ContainsKey(outPutItem))
                                    CompleteSearchTable[outPutItem].Add(columnData);
                                else
                                    CompleteSearchTable.Add(outPutItem, new List<ColumnData>() { columnData });
                            }
                        }
                        
                    }
                    else
                    {
                        // The new column joins the waiting list before the merge, so
                        // TryMergeColumn sees every column that stopped at outPutItem.
                        CompleteSearchTable[outPutItem].Add(columnData);
                        MacroBlockData macroBlock = null;
                        if (TryMergeColumn(outPutItem, CompleteSearchTable[outPutItem], null, out macroBlock))
                        {
                            int macroBlockconnectionOutNum = 0;
                            ISFCObject outPutMacroBlockItem = null;
                            ColumnData macroBlockcolumnData = null;
                            // A merge of several columns is wrapped in a new column that starts
                            // with the macro block. A single column is reused as it is, so no
                            // extra level is added.
                            if(macroBlock.columnContent.Count>1)
                            {
                                macroBlockcolumnData = new ColumnData();
                                macroBlockcolumnData.AddColumnData(macroBlock,CodeBody);
                            }
                            else
                            {
                                macroBlockcolumnData = macroBlock.columnContent.First();
                            }
                            CompleteSearchTable.Remove(outPutItem);
                            // With no incoming connection on the block, outPutMacroBlockItem stays
                            // null. SearchEndProcess then either finishes the column or drops it.
                            if (macroBlock.ConnectionIn != null)
                                GetColumninData(macroBlock.ConnectionIn.GlobalId, macroBlockcolumnData, -2, ref macroBlockconnectionOutNum, out outPutMacroBlockItem, true, true, false);
                            bool isEnd = SearchEndProcess(macroBlockcolumnData, outPutMacroBlockItem);

                        }
                    }
                }
                else
                {
                    // This is the first column to stop at outPutItem, so it starts the waiting
                    // list.
                    if (CompleteSearchTable.ContainsKey(outPutItem))
                        CompleteSearchTable[outPutItem].Add(columnData);
                    else
                        CompleteSearchTable.Add(outPutItem, new List<ColumnData>() { columnData });
                  
                }
            }
            else if (outPutItem != null)
            {
                if (!(outPutItem is BreakPoint))
                {
                    SearchEndProcess(columnData, outPutItem);
                }
            }
            else
            {
                //Break with no ConnectionTo
                if (AutoFix == false)
                {
                    if (outPutItem != null)
                    {
                        SearchEndProcess(columnData, outPutItem);
                    }
                    else
                    {
                        // With no stop item, the column's own last item becomes the key. The
                        // column either finishes or waits under that item. With AutoFix true, the
                        // column is dropped.
                        SearchEndProcess(columnData, columnData.LastItem);
                    }
                }
            }
          
        }
        /// <summary>
        /// Returns an empty column and a null LastItem when TryMergeColumn fails. On success the
        /// column starts with the macro block and is searched upward with AutoFix set. LastItem is
        /// the item where that search stopped, or null when the block has no incoming connection.
        /// </summary>
        public ColumnData MergeColumnToMacroBlock(ISFCObject Key, List<ColumnData> Value, out ISFCObject LastItem)
        {
            MacroBlockData macroBlock = null;
            ColumnData column = new ColumnData();
            int macroBlockconnectionOutNum = 0;
            ISFCObject outPutMacroBlockItem = null;
            if(TryMergeColumn(Key, Value, null, out macroBlock))
            {
                column.AddColumnData(macroBlock, CodeBody);
                if (macroBlock.ConnectionIn != null)
                    GetColumninData(macroBlock.ConnectionIn.GlobalId, column, 0, ref macroBlockconnectionOutNum, out outPutMacroBlockItem, true,true,false);
            }
            LastItem = outPutMacroBlockItem;
            return column;
        }
        /// <summary>
        /// Gives the number of connections a column's last item brings into a join. A macro block
        /// counts the connections of its inner columns through GetConnectInCount, and any other
        /// item counts as 1.
        /// </summary>
        private int GetLastItemConnectNum(ISFCObject LastItem)
        {
            if(LastItem is MacroBlockData)
            {
                int LastItemConnectNum = 0;
				GetConnectInCount((LastItem as MacroBlockData).ColumnContent,ref LastItemConnectNum);
                return LastItemConnectNum;
            }
            return 1;
        }

    }
}
