/*
 * Prepares one POU's graph objects for output and appends them to an XML element. The constructor
 * indexes each divergence by the objects wired directly below it, collects all divergences and
 * convergences, and hands the objects and that index to a language-specific parser. Callers then
 * run StartParser, check IsParserSuccess or GetErrorMessage, and call GetParserResult to write the
 * parsed columns. MergeColumnData and its helpers follow ConnectionIn links back from a
 * convergence's incoming branches to the divergence they came from. They nest those branches into
 * MacroBlockData blocks and pad shorter columns with vertical lines, sharing relateTable, the
 * compilerError flag and errorList along the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Programming.Project.IspProject;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.Language;
using System.Xml.Linq;
using Comment = PelreLin.DranoVel.Programming.Project.GraphObject.Common.Comment;

namespace PelreLin.DranoVel.Programming.Project.BaseProject
{
    public class ParserToPLCOpenXml
    {
        /// <summary>
        /// All graph objects of the POU; every Guid lookup walks this array in order, and every
        /// column insert receives it.
        /// </summary>
        private ISFCObject[] CodeBody;
        /// <summary>
        /// Maps each simultaneous or selection divergence to the objects whose ConnectionIn points
        /// at it; a group of branch columns counts as closing a divergence only when its
        /// leaf-column count equals this list's Count.
        /// </summary>
        Dictionary<ISFCObject, List<ISFCObject>> relateTable = new Dictionary<ISFCObject, List<ISFCObject>>();
        /// <summary>
        /// Every divergence and convergence found in the code body, in array order, exposed through
        /// MergeData.
        /// </summary>
        List<ISFCObject> mergeData = new List<ISFCObject>();
        List<ErrorMessage> errorList = new List<ErrorMessage>();
        /// <summary>
        /// Set when IntegrateIntoMacroBlock cannot merge any branch group; after that the merge
        /// methods return null early or leave their loops, and nothing in this class clears it
        /// again.
        /// </summary>
        bool compilerError;

        private IParserBase parserManager;
        /// <summary>
        /// CodeBody and relateTable must be filled before GetParser runs, because the SFC parser is
        /// built from both and receives the relate table itself rather than a rebuilt one.
        /// </summary>
        public ParserToPLCOpenXml(ISFCObject[] codeBody, ProgrammingLanguage ProgrammingType, string POUName)
        {
            compilerError = false;
            errorList.Clear();
            CodeBody = codeBody;
            SetRelateTable(codeBody);
            parserManager = GetParser(ProgrammingType, POUName);
        }

        /// <summary>
        /// Only SFC gets a parser; for any other language this returns null, so StartParser does
        /// nothing, IsParserSuccess returns false, GetErrorMessage returns null and GetParserResult
        /// appends nothing.
        /// </summary>
        private IParserBase GetParser(ProgrammingLanguage ProgrammingType, string POUName)
        {
            switch (ProgrammingType)
            {
                case ProgrammingLanguage.SFC:
                    return new SFCParserAlgorithm(CodeBody, relateTable, POUName);
                default:
                    return null;
            }
        }

        public void StartParser()
        {
            if (parserManager != null)
            {
                parserManager.TrainingStart();
            }
        }

        public bool IsParserSuccess()
        {
            return parserManager != null ? parserManager.IsParserSuccess() : false;
        }

        public ErrorMessage[] GetErrorMessage()
        {
            return parserManager != null ? parserManager.GetErrorMessage() : null;
        }
        /// <summary>
        /// Writes the parser's column content into source in its column order, then appends every
        /// ActionBlock from the full code body. Action blocks therefore always come after the
        /// parsed structure, whether or not the parser's columns contain them.
        /// </summary>
        public void GetParserResult(XElement source)
        {
            if (parserManager != null)
            {
                ColumnData parserResult;
                parserManager.TryGetCompilerContent(out parserResult);
               
                List<ISFCObject> filterBuffer = new List<ISFCObject>(CodeBody);

                foreach (ISFCObject item in parserResult.GetColumnData())
                {
                    // A step with no incoming connection is the start of the chart, so it is
                    // flagged as initial before its XML is written.
                    if(item is Step && (item as Step).ConnectionIn == null)
                    {
                        (item as Step).InitialObject = true; 
                    }

                    // The contents of a macro block are written depth first, innermost blocks
                    // before their parents, and the block's own element follows them.
                    if (item is MacroBlockData)
                    {
                        GetMacroInfo(source, item as MacroBlockData);
                        item.AppendXml(source);
                    }else
                        item.AppendXml(source);
                }
                foreach (ISFCObject item in filterBuffer)
                {
                    if (item is ActionBlock)
                    {
                        item.AppendXml(source);
                    }
                }
            }
        }

        /// <summary>
        /// Recurses through every column of the macro block, so a block nested three deep has its
        /// innermost objects appended first, then each enclosing block after its own contents.
        /// </summary>
        private void GetMacroInfo(XElement source, MacroBlockData macro)
        {
            foreach (ColumnData item in macro.ColumnContent)
            {
                foreach (ISFCObject objectItem in item.GetColumnData())
                {
                    if (objectItem is MacroBlockData)
                    {
                        GetMacroInfo(source, objectItem as MacroBlockData);
                        objectItem.AppendXml(source);
                    }else
                        objectItem.AppendXml(source);
                }
            }
        }

        /// <summary>
        /// Only divergences get a relate-table entry, filled by scanning the whole array again for
        /// their children. Vertical lines, empty cells and comments are ignored entirely.
        /// </summary>
        private void SetRelateTable(ISFCObject[] codeBody)
        {
            foreach(ISFCObject graphObject in codeBody)
            {
                if (!(graphObject is VerticalLine) &&
                    !(graphObject is EmptyObject) &&
                    !(graphObject is Comment))
                {
                    if (graphObject is SimultaneousDivergence |
                        graphObject is SelectionDivergence)
                    {
                        relateTable.Add(graphObject, new List<ISFCObject>());
                        // Last() is used to reach the entry that was just added.
                        AddRelateItem(relateTable.Last(), codeBody);
                    }

                    if (graphObject is SimultaneousDivergence |
                        graphObject is SimultaneousConvergence |
                        graphObject is SelectionDivergence |
                        graphObject is SelectionConvergence)
                    {
                        mergeData.Add(graphObject);
                    }
                }
            }
        }

        /// <summary>
        /// Adds to the entry's list each object whose ConnectionIn carries the same GlobalId as the
        /// divergence, i.e. the divergence's direct children.
        /// </summary>
        private void AddRelateItem(KeyValuePair<ISFCObject, List<ISFCObject>> parentData, ISFCObject[] codeBody)
        {
            foreach (dynamic graphObject in codeBody)
            {
                if (!(graphObject is VerticalLine) &&
                    !(graphObject is EmptyObject) &&
                    !(graphObject is Comment) &&
                    !(graphObject is SimultaneousConvergence) &&
                    !(graphObject is SelectionConvergence))
                {
                    // Convergences are excluded above because they carry a ConnectionInList rather
                    // than a single ConnectionIn, as MarcoDataCopy also treats them, so the
                    // dynamic ConnectionIn access is only made on single-input objects.
                    if (graphObject.ConnectionIn != null)
                    {
                        if (graphObject.ConnectionIn.GlobalId == parentData.Key.GlobalId)
                        {
                            if (parentData.Value != null)
                            {
                                parentData.Value.Add(graphObject);
                            }
                        }
                    }
                }
            }
        }

        public List<ISFCObject> MergeData
        {
            get
            {
                return mergeData;
            }
        }

        public List<ErrorMessage> ErrorList
        {
            get
            {
                return errorList;
            }
        }

        public bool CompilerError
        {
            get
            {
                return compilerError;
            }
        }

        /// <summary>
        /// Builds a macro block for a convergence by tracing each incoming link back to the
        /// divergence it leaves from. Columns that end at the same divergence are grouped, and
        /// groups from several divergences are nested by IntegrateIntoMacroBlock. Returns the
        /// divergence the outermost walk stopped at, with the block in MacroBlock.
        /// </summary>
        public ISFCObject MergeColumnData(dynamic marcoItem, out MacroBlockData MacroBlock)
        {
            MacroBlockData macroBlock = new MacroBlockData();
            ISFCObject lastItem = null;
            int LayerCount = 1;

            Dictionary<ISFCObject, List<ColumnData>> columnDataBuffer = new Dictionary<ISFCObject, List<ColumnData>>();
            MarcoDataCopy(marcoItem, macroBlock);

            for (int i = 0; i < marcoItem.ConnectionInList.Count; i++)
            {

                Guid ParallelBranchGuid = marcoItem.ConnectionInList[i].GlobalId;
                ColumnData columnData = new ColumnData();
                // The flag passed down marks the column's position: with three links the columns
                // get 0, -1 and 1; with a single link the first test fails on the count check, so
                // that column gets 0.
                if (i == marcoItem.ConnectionInList.Count - 1 && marcoItem.ConnectionInList.Count > 1)
                {
                    GetColumninData(ParallelBranchGuid, columnData, 1, ref LayerCount, out lastItem);
                    if(lastItem != null)
                        Console.WriteLine("i : {0} , Guid = {1}", i, lastItem.GlobalId);
                }else if (i == 0)
                {
                    GetColumninData(ParallelBranchGuid, columnData, 0, ref LayerCount, out lastItem);
                    if (lastItem != null)
                        Console.WriteLine("i : {0} , Guid = {1}", i, lastItem.GlobalId);
                }else
                {
                    GetColumninData(ParallelBranchGuid, columnData, -1, ref LayerCount, out lastItem);
                    if (lastItem != null)
                        Console.WriteLine("i : {0} , Guid = {1}", i, lastItem.GlobalId);
                }
                //getColumnData Done

                // 此處可以紀錄那些 Column 來自同一個 Parallel object
                if (lastItem != null)
                {
                    // Groups columns by the divergence their walk ended on, so branches of the
                    // same divergence stay together for the closure check.
                    if (!columnDataBuffer.ContainsKey(lastItem))
                    {
                        columnDataBuffer.Add(lastItem, new List<ColumnData>() { columnData });
                    }
                    else
                    {
                        columnDataBuffer[lastItem].Add(columnData);
                    }
                }
  
                // When a branch reaches a simultaneous divergence, the block is hung from that
                // divergence's own input.
                if (lastItem is SimultaneousDivergence)
                {
                    macroBlock.ConnectionIn = (lastItem as SimultaneousDivergence).ConnectionIn;
                }
                if (compilerError)
                    break;
            }
            // Requires at least one branch to have reached a divergence; with an empty buffer,
            // First() throws.
            if (columnDataBuffer.Count > 1)
            {
                lastItem = IntegrateIntoMacroBlock(columnDataBuffer, lastItem, ref LayerCount, ref macroBlock);
            }
            else
            {
                // 單樹狀結構之單純閉合 select or parallel convergence 就不用往內層做結構化了
                macroBlock.ColumnContent.AddRange(columnDataBuffer.First().Value);
            }

            CalculateMarcoBlockInfo(macroBlock);

            MacroBlock = macroBlock;

            return lastItem;
        }

        /// <summary>
        /// Follows ConnectionIn links back from the object with the given Guid, adding each plain
        /// object to the column until it meets a divergence, which is returned through LastItem. An
        /// unknown Guid yields null.
        /// </summary>
        private void GetColumninData(Guid marcoItemGuid, ColumnData columnData, int IsLastColumn, ref int layerCount, out ISFCObject LastItem)
        {
            ISFCObject CurrentDataItem = null;
            ISFCObject currentObject = GetParentObjectByGuid(marcoItemGuid);

            if(currentObject != null)
            {

                // A convergence met on the way opens a nested structure: one more nesting layer is
                // counted and its branches are folded into a sub-block that occupies a single cell
                // of this column.
                if (currentObject is SimultaneousConvergence |
                    currentObject is SelectionConvergence)
                {
                    MacroBlockData macroBlock = new MacroBlockData();
                    // copy or combination
                    MarcoDataCopy(currentObject, macroBlock);

                    layerCount += 1;

                    CurrentDataItem = GetSubMarcoBlockObjectByGuid(currentObject, macroBlock, ref layerCount);
          
                    columnData.AddColumnData(macroBlock, CodeBody);

                    int ConnectInCounter = 0;
                    GetConnectInCount(macroBlock.ColumnContent, ref ConnectInCounter);
                    // If the sub-block's leaf columns account for all children of the divergence
                    // it closed, that divergence is fully enclosed, so the walk continues from the
                    // divergence's input; otherwise that divergence is reported.
                    if (CurrentDataItem != null && relateTable.ContainsKey(CurrentDataItem) &&
                        relateTable[CurrentDataItem].Count() == ConnectInCounter)
                    {
                        GetColumninData(((dynamic)CurrentDataItem).ConnectionIn.GlobalId, columnData, IsLastColumn, ref layerCount, out CurrentDataItem);

                    }

                }
                else if (currentObject is SimultaneousDivergence |
                         currentObject is SelectionDivergence)
                {
                    // Every case stops at the divergence; only the last column of a set decrements
                    // the layer count, undoing the increment made when the enclosing convergence
                    // was entered.
                    if (IsLastColumn == 1)
                    {
                        layerCount -= 1;
                        CurrentDataItem = currentObject;
                    }
                    else if (layerCount > 1)
                    {
                        CurrentDataItem = currentObject;
                    }
                    else
                    {
                        CurrentDataItem = currentObject;
                    }
                }
                else
                {
                    // Ordinary objects always have a single ConnectionIn, which the walk follows
                    // back to the next object.
                    columnData.AddColumnData(currentObject, CodeBody);

                    Guid ParentGuid = ((dynamic)currentObject).ConnectionIn.GlobalId;
                    GetColumninData(ParentGuid, columnData, IsLastColumn, ref layerCount, out CurrentDataItem);

                    LastItem = CurrentDataItem;
                }
            }

            LastItem = CurrentDataItem;
        }

        /// <summary>
        /// Does for a nested convergence what MergeColumnData does for the outer one, filling the
        /// supplied block. With no grouped columns it leaves the block's content empty instead of
        /// throwing.
        /// </summary>
        private ISFCObject GetSubMarcoBlockObjectByGuid(dynamic marcoItem, MacroBlockData macroBlock, ref int LayerCount)
        {
            if(compilerError == true)
                return null;

            ISFCObject lastItem = null;
            Dictionary<ISFCObject, List<ColumnData>> columnDataBuffer = new Dictionary<ISFCObject, List<ColumnData>>();

            for (int i = 0; i < marcoItem.ConnectionInList.Count; i++)
            {
                Guid ParallelBranchGuid = marcoItem.ConnectionInList[i].GlobalId;
                ColumnData columnData = new ColumnData();
                if (i == marcoItem.ConnectionInList.Count - 1 && marcoItem.ConnectionInList.Count > 1)
                {
                    GetColumninData(ParallelBranchGuid, columnData, 1, ref LayerCount, out lastItem);
                }
                else if (i == 0)
                {
                    GetColumninData(ParallelBranchGuid, columnData, 0, ref LayerCount, out lastItem);
                }
                else
                {
                    GetColumninData(ParallelBranchGuid, columnData, -1, ref LayerCount, out lastItem);
                }
                //getColumnData Done

                // 此處可以紀錄那些 Column 來自同一個 Parallel object
                if (lastItem != null)
                {
                    if (!columnDataBuffer.ContainsKey(lastItem))
                    {
                        columnDataBuffer.Add(lastItem, new List<ColumnData>() { columnData });
                    }
                    else
                    {
                        columnDataBuffer[lastItem].Add(columnData);
                    }
                }

                if (lastItem is SimultaneousDivergence)
                {
                    macroBlock.ConnectionIn = (lastItem as SimultaneousDivergence).ConnectionIn;
                }

                if (compilerError)
                    break;
            }

            if (columnDataBuffer.Count > 1)
            {
                lastItem = IntegrateIntoMacroBlock(columnDataBuffer, lastItem, ref LayerCount, ref macroBlock);
                // A failed integration records an error message against this convergence, in
                // errorList, separate from the parser's own messages.
                if (compilerError)
                {
                    AddErrorInfo(marcoItem);
                }
            }
            else if (columnDataBuffer.Count == 1)
            {
                // 單樹狀結構之單純閉合 select or parallel convergence 就不用往內層做結構化了
                macroBlock.ColumnContent.AddRange(columnDataBuffer.First().Value);
            }

            CalculateMarcoBlockInfo(macroBlock);

            return lastItem;
        }

        /// <summary>
        /// Repeatedly merges groups of columns keyed by the divergence they stopped at. A group
        /// whose leaf count equals that divergence's child count is wrapped into a block and walked
        /// further back. The remaining groups are carried over, and the method recurses until one
        /// group is left or a pass makes no progress.
        /// </summary>
        private ISFCObject IntegrateIntoMacroBlock(Dictionary<ISFCObject, List<ColumnData>> columnDataBuffer, ISFCObject itemData, ref int layerCount, ref MacroBlockData MacroBlock)
        {

            if (compilerError == true)
                return null;


            Dictionary<ISFCObject, List<ColumnData>> tempColumnData = new Dictionary<ISFCObject, List<ColumnData>>();

            ISFCObject lastData = null;

            int CheckerVaribel = 0;

            Guid ParallelBranchGuid;

            lastData = itemData;

            foreach (KeyValuePair<ISFCObject, List<ColumnData>> item in columnDataBuffer)
            {
                // Groups keyed by anything other than a divergence are dropped from further
                // merging.
                if (relateTable.ContainsKey(item.Key))
                {
                    int ConnectInCounter = 0;
                    GetConnectInCount(item.Value, ref ConnectInCounter);
                    // Example: a divergence with three children in relateTable and three plain
                    // columns grouped under it closes; with only two of those columns present the
                    // group waits for a later pass.
                    if (relateTable[item.Key].Count == ConnectInCounter)
                    {
                        ColumnData columnData = new ColumnData();
                        ISFCObject currenctObject = null;
                        MacroBlockData macroBlock = new MacroBlockData();
                        // The new block takes the closed divergence's input, so it stands in the
                        // column where the divergence stood.
                        macroBlock.ConnectionIn = new ConnectionPointIn()
                        {
                            GlobalId = ((dynamic)item.Key).ConnectionIn.GlobalId
                        };

                        macroBlock.ColumnContent.AddRange(item.Value);
                        CalculateMarcoBlockInfo(macroBlock);

                        columnData.AddColumnData(macroBlock, CodeBody);

                        ParallelBranchGuid = ((dynamic)item.Key).ConnectionIn.GlobalId;
                        // Get resource Layer start 
                        GetColumninData(ParallelBranchGuid, columnData, 0, ref layerCount, out currenctObject);

                        if (tempColumnData.ContainsKey(currenctObject) //key 已存在
                            )
                        {
                            tempColumnData[currenctObject].AddRange(new List<ColumnData>() { columnData });
                        }
                        else
                        {
                            tempColumnData.Add(currenctObject, new List<ColumnData>() { columnData });
                        }

                        lastData = currenctObject;

                    }else
                    {
                        // CheckerVaribel counts groups carried over unchanged under a key of their
                        // own; if it equals the input group count, nothing merged in this pass.
                        if(tempColumnData.ContainsKey(item.Key))
                        {
                            tempColumnData[item.Key].AddRange(item.Value);
                        }else
                        {
                            tempColumnData.Add(item.Key, item.Value);
                            CheckerVaribel++;
                        }
                    }
                }

            }

            // More than one group means more nesting to resolve; a pass with no progress instead
            // prints the stuck items and sets compilerError. A single group goes into the block,
            // and with no groups at all First() throws.
            if (tempColumnData.Count > 1)
            {
                if(CheckerVaribel != columnDataBuffer.Count)
                {
                    lastData = IntegrateIntoMacroBlock(tempColumnData, lastData, ref layerCount, ref MacroBlock);
                }else
                {
                    CheckerErrorItem(columnDataBuffer);
                    compilerError = true;
                }
            }
            else
            {
                // 單樹狀結構之單純閉合 select or parallel convergence 就不用往內層做結構化了
                MacroBlock.ColumnContent.AddRange(tempColumnData.First().Value);
            }

            return lastData;
        }

        /// <summary>
        /// Counts leaf columns: a column whose last item is a macro block contributes its inner
        /// leaf columns instead of one, e.g. two plain columns plus one ending in a two-column
        /// block give 4.
        /// </summary>
        private void GetConnectInCount(List<ColumnData> ColumnContent, ref int Counter)
        {
            foreach(var item in ColumnContent)
            {
                if (item.LastItem is MacroBlockData)
                {
                    GetConnectInCount((item.LastItem as MacroBlockData).ColumnContent, ref Counter);
                }else
                {
                    Counter += 1;
                }
            }
        }
        /// <summary>
        /// Pads each column shorter than MaxColumn with vertical lines at its front. Example:
        /// RowList [3, 1] with MaxColumn 3 prepends two lines to the second column. It relies on
        /// RowList being index-aligned with ColumnContent.
        /// </summary>
        private void InsertVerticalLine(int MaxColumn, MacroBlockData macroBlockData)
        {
            List<ISFCObject> Buffer = null;

            for (int i = 0; i < macroBlockData.ColumnContent.Count; i++)
            {
                if (macroBlockData.RowList[i] < MaxColumn)
                {
                    Buffer = new List<ISFCObject>(macroBlockData.ColumnContent[i].GetColumnData());

                    for (int j = 0; j < (MaxColumn - macroBlockData.RowList[i]); j++)
                    {
                        Buffer.Insert(0, new VerticalLine());
                    }
                    macroBlockData.ColumnContent[i].ClearColumnData();

                    macroBlockData.ColumnContent[i].AddColumnDataRange(Buffer.ToArray(), CodeBody);

                    Buffer.Clear();
                }
            }
        }

        /// <summary>
        /// Linear search returning the first object with that GlobalId, or null if none matches.
        /// </summary>
        private ISFCObject GetParentObjectByGuid(Guid ParentGuid)
        {
            foreach (ISFCObject objectItem in CodeBody)
            {
                if (objectItem.GlobalId == ParentGuid)
                    return objectItem;
            }
            return null;
        }

        /// <summary>
        /// Row height is the tallest column, counting nested blocks by their own Row. Example:
        /// [Step, Transition, Step] gives 3 and [block of Row 4, Step] gives 5, so Row is 5 and the
        /// first column gets two vertical lines. Nested blocks must be calculated before their
        /// parent, which the bottom-up construction ensures.
        /// </summary>
        private void CalculateMarcoBlockInfo(MacroBlockData macroBlock)
        {
            // Calculate Row
            int Row = 0;
            for (int i = 0; i < macroBlock.ColumnContent.Count; i++)
            {
                int localCounter = 0;
                CalculateRowNumber(ref localCounter, macroBlock.ColumnContent[i]);

                if (Row < localCounter)
                {
                    Row = localCounter;
                }
                macroBlock.RowList.Add(localCounter);
                // Column and RowList are added to rather than reset, so calling this twice on one
                // block would count its columns twice.
                macroBlock.Column += 1;
            }
            macroBlock.Row = Row;
            InsertVerticalLine(Row, macroBlock);
        }

        /// <summary>
        /// Plain items, including padding lines, count 1 each and nested blocks count their Row, so
        /// after padding every column sums to the block's Row.
        /// </summary>
        private void CalculateRowNumber(ref int Counter, ColumnData columnBuffer)
        {
            foreach (ISFCObject item in columnBuffer.GetColumnData())
            {
                if (item is MacroBlockData)
                {
                    Counter += (item as MacroBlockData).Row;
                }
                else
                {
                    Counter += 1;
                }
            }
        }

        /// <summary>
        /// Convergences pass their incoming-link list to the block; other sources give it a new
        /// ConnectionPointIn built from theirs. The position is copied into a new Position in both
        /// cases.
        /// </summary>
        private void MarcoDataCopy(dynamic source, MacroBlockData target)
        {
            if (source is SimultaneousConvergence |
                source is SelectionConvergence)
            {
                target.ConnectionInList.AddRange(source.ConnectionInList);
            }
            else
            {
                target.ConnectionIn = new ConnectionPointIn(source.ConnectionIn);
            }

            target.GraphPosition = new Position(source.GraphPosition.X, source.GraphPosition.Y);
        }

        /// <summary>
        /// Collects one label per unmerged group from the first column's last item: the step name
        /// or the transition's condition reference, leaving other item types null. Then writes them
        /// to the console only; the caller sets compilerError.
        /// </summary>
        private void CheckerErrorItem(Dictionary<ISFCObject,List<ColumnData>> columnDataBuffer)
        {
            string[] ErrorItem = new string[columnDataBuffer.Count];
            int index = 0;
            foreach (KeyValuePair<ISFCObject, List<ColumnData>> item in columnDataBuffer)
            {
                if (item.Value.First().LastItem is Step)
                {
                    ErrorItem[index] = (item.Value.First().LastItem as Step).Name;
                }else if (item.Value.First().LastItem is TransitionGraphObject)
                {
                    ErrorItem[index] = (item.Value.First().LastItem as TransitionGraphObject).Condition.Reference;
                }
                index++;
            }

            string Buff = string.Join(" ,",ErrorItem.Select(array => string.Join(" ,", array)));
            Console.WriteLine("Please Check Item : " + Buff);
        }

        /// <summary>
        /// Only convergences produce an entry, tagged as SFC and carrying the convergence's
        /// GlobalId so the message can be traced to that object.
        /// </summary>
        private void AddErrorInfo(ISFCObject ErrorItem)
        {
            if (ErrorItem is SimultaneousConvergence |
                ErrorItem is SelectionConvergence)
            {
                ErrorMessage errorInfo = new ErrorMessage();
                errorInfo.Description = "Error : Branch is on a path that is not reachable due to unblanced convergences";
                errorInfo.SourceType = SourceType.SFC;
                errorInfo.Guid = ErrorItem.GlobalId;
                errorList.Add(errorInfo);
            }
        }
    }
}
