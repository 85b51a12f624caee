/*
 * Holds the SFC layout data that the parser builds up: a MacroBlockData groups ColumnData columns,
 * and each column is an ordered list of SFC objects that may end in another nested MacroBlockData.
 * Whenever a column changes, it recomputes its horizontal extent from its last item, and
 * MacroBlockData.Sort orders columns by that extent. When a column is given the code body, it
 * records the element whose input connection points at the column's first object.
 * MacroBlockData.AppendXml classifies the block as a simultaneous or selection divergence or
 * convergence by looking at its first and last real elements, then hands the XML writing to that
 * new object. BreakPoint and BreakItem carry break indices and do nothing when serialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CFC = PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using System.Collections;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using Microsoft.CSharp.RuntimeBinder;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    public partial class SFCParserAlgorithm : IParserBase
    {
    }

    /// <summary>
    /// A block of parallel SFC columns. Columns can nest other blocks, and the private helpers
    /// below descend through that nesting until they reach plain elements.
    /// </summary>
    public class MacroBlockData : BaseGraphObject, ISFCObject, IColumnListData, IConnectionPointIn
    {
        private bool parserFinished = true;

        private bool isValid = true;

        public bool ParserFinished
        {
            get { return this.parserFinished; }
            set { this.parserFinished = value; }
        }

        public bool IsValid
        {
            get { return this.isValid; }
            set { this.isValid = value; }
        }

        private string Type = String.Empty;

        public Guid GlobalId { get; set; }
        public int LocalId { get; set; }
        private ConnectionPointIn connectionIn;
        public ConnectionPointIn ConnectionIn
        {
            get { return this.connectionIn; }
            set { this.SetProperty(ref this.connectionIn, value); }
        }

        public int Row { get; set; }

        public int Column { get; set; }

        public List<int> RowList = new List<int>();

        /// <summary>
        /// Public field behind ColumnContent. Sort replaces it with a new list, so a reference
        /// taken earlier keeps the old order.
        /// </summary>
        public List<ColumnData> columnContent = new List<ColumnData>();

        public Position GraphPosition { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }

        private List<ConnectionPointIn> connectionInList = new List<ConnectionPointIn>();
        public List<ConnectionPointIn> ConnectionInList
        {
            get
            {
                return this.connectionInList;
            }
            set
            {
                this.connectionInList = value;
            }
        }

        public List<ColumnData> ColumnContent
        {
            get { return this.columnContent; }
        }

        /// <summary>
        /// Counts the columns whose last item's input connection has the given GlobalId, adding the
        /// counts from nested blocks recursively. Every plain last item must implement
        /// IConnectionPointIn and have a non-null ConnectionIn; otherwise reading GlobalId throws.
        /// </summary>
        public int GetConnectInNum(Guid guid)
        {
            int count = 0;
            for (int i = 0; i < this.columnContent.Count; i++)
            {
                if (this.columnContent[i].LastItem is MacroBlockData)
                {
                    count += (this.columnContent[i].LastItem as MacroBlockData).GetConnectInNum(guid);
                    continue;
                }
                if ((this.columnContent[i].LastItem as IConnectionPointIn).ConnectionIn.GlobalId == guid)
                {
                    count++;
                    continue;
                }
            }
            return count;
        }

        /// <summary>
        /// Orders columns by LastPositionX, ascending and stable, so X values 40, 10, 25 become 10,
        /// 25, 40. Columns whose extent is the -9999 marker sort first.
        /// </summary>
        public void Sort()
        {
            var sortable = this.columnContent.Select((x, i) => new KeyValuePair<ColumnData, double>(x, i)).OrderBy(x => x.Key.LastPositionX).ToList();
            this.columnContent = sortable.Select(x => x.Key).ToList();
        }

        /// <summary>
        /// Checks every column after the first one. In each column it takes the first
        /// non-VerticalLine item, resolved downward through nested blocks, and stops at the first
        /// column where that item is not a JumpStep, reporting that item through Buttom and
        /// returning false. If resolution throws, the exception is swallowed and the next item is
        /// tried. With one column, or when every checked item is a JumpStep, it returns true and
        /// sets Buttom to null.
        /// </summary>
        private bool CheckJumpStep(out ISFCObject Buttom)
        {
            bool flag = true;
            ISFCObject temp = null;
            if(this.ColumnContent.Count > 1)
            {
                for(int i = 1 ; i < this.ColumnContent.Count; i++)
                {
                    ISFCObject find = null;
                    foreach(var item in this.ColumnContent[i].GetColumnData())
                    {
                        try
                        {
                            if (!(item is VerticalLine) & find == null)
                            {
                                find = GetMarcoType(item, false);
                                if (find.GetType() != typeof(JumpStep))
                                {
                                    flag = false;
                                    temp = find;
                                    break;
                                }
                            }  
                        }
                        catch(Exception)
                        {

                        }

                    }
                    if (temp != null)
                        break;
                }
            }
            Buttom = temp;
            return flag;
        }

        /// <summary>
        /// Requires at least one column, because First() is called outside the try block. In the
        /// first column, the first non-VerticalLine item becomes first, resolved with IsSearchTop
        /// false; if that is a JumpStep, the first non-JumpStep found in another column replaces
        /// it. Each later item becomes last, resolved with IsSearchTop true, so the final one wins.
        /// </summary>
        private ISFCObject GetObjType()
        {
            ISFCObject last = null, first = null;
            foreach (var item in this.ColumnContent.First().GetColumnData())
            {
                try
                {
                    if (!(item is VerticalLine))
                    {
                        if(first == null)
                        {
                            first = GetMarcoType(item, false);
                            if (first.GetType() == typeof(JumpStep))
                            {
                                ISFCObject closeJump = null;
                                if(!this.CheckJumpStep(out closeJump))
                                {
                                    first = closeJump;
                                }
                            }
                            last = first;
                        }
                        else
                        {
                            last = GetMarcoType(item, true);
                        }
                    }
                }
                catch (Exception)
                {

                }

            }

            // A column that holds exactly one real item overrides both ends: that single item is
            // resolved in both directions to supply first and last.
            ColumnData tempColumn = this.DoubleCheckMacroType();
            if(tempColumn != null)
            {
                ISFCObject single = GetLastItem(tempColumn.GetColumnData());
                last = GetMarcoType(single, true);
                first = GetMarcoType(single, false);
            }

            // The result depends on two questions: is last a Step, and is first a Step or a
            // JumpStep? Yes/yes gives SimultaneousDivergence, yes/no gives SelectionConvergence,
            // no/yes gives SimultaneousConvergence, and no/no gives SelectionDivergence. Each
            // result copies LocalId and GlobalId and sizes its sfc Macro from Column and Row.
            try
            {
                
                if (last is Step)
                {
                    if ((first is Step) || (first is JumpStep))
                    {
                        return new SimultaneousDivergence(this.LocalId)
                        {   
                            GlobalId = this.GlobalId,
                            IsCompilable = true,
                            Macro = new Macro(MacroType.sfc) { ColumnCount = this.Column, RowCount = this.Row }
                        };
                    }
                    else
                    {
                        return new SelectionConvergence(this.LocalId)
                        {
                            GlobalId = this.GlobalId,
                            IsCompilable = true,
                            Macro = new Macro(MacroType.sfc) { ColumnCount = this.Column, RowCount = this.Row }
                        };
                    }
                }
                else
                {
                    if ((first is Step) || (first is JumpStep))
                    {
                        return new SimultaneousConvergence(this.LocalId)
                        {
                            GlobalId = this.GlobalId,
                            IsCompilable = true,
                            Macro = new Macro(MacroType.sfc) { ColumnCount = this.Column, RowCount = this.Row }
                        };
                    }
                    else
                    {
                        return new SelectionDivergence(this.LocalId)
                        {
                            GlobalId = this.GlobalId,
                            IsCompilable = true,
                            Macro = new Macro(MacroType.sfc) { ColumnCount = this.Column, RowCount = this.Row }
                        };
                    }

                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the first column that has exactly one item which is neither a VerticalLine nor
        /// an EmptyObject, or null if there is no such column.
        /// </summary>
        private ColumnData DoubleCheckMacroType()
        {
            ColumnData temp = null;
            foreach (ColumnData obj in this.columnContent)
            {
                if (GetItemCount(obj.GetColumnData()) == 1)
                {
                    temp = obj;
                    break;
                }
            }
            return temp;
        }

        private int GetItemCount(List<ISFCObject> list)
        {
            int temp = 0;
            foreach (var item in list)
            {
                if (!(item is VerticalLine) && !(item is EmptyObject))
                {
                    temp++;
                }

            }
            return temp;
        }

        /// <summary>
        /// Despite its name, this returns the earliest item in list order that is neither a
        /// VerticalLine nor an EmptyObject, or null if there is none.
        /// </summary>
        private ISFCObject GetLastItem(List<ISFCObject> list)
        {
            ISFCObject last = null;
            foreach (var item in list)
            {
                if (!(item is VerticalLine) && !(item is EmptyObject))
                {
                    last = item;
                    break;
                }

            }
            return last;
        }

        /// <summary>
        /// Returns the latest qualifying item in list order, found by scanning the list from its
        /// end.
        /// </summary>
        private ISFCObject GetFirstItem(List<ISFCObject> list)
        {
            ISFCObject first = null;
            // Searches a reversed copy, so the caller's list keeps its order.
            list = list.AsEnumerable().Reverse().ToList();
            foreach (var item in list)
            {
                if (!(item is VerticalLine) && !(item is EmptyObject))
                {
                    first = item;
                    break;
                }
            }
            return first;
        }

        /// <summary>
        /// Replaces nested blocks with plain elements. With IsSearchTop true it follows the latest
        /// real item of each block's first column; otherwise it follows the earliest. It can return
        /// null when a block's column has no real items.
        /// </summary>
        private ISFCObject GetMarcoType(ISFCObject Data, bool IsSearchTop)
        {
            ISFCObject temp = Data;
            while (temp is MacroBlockData)
            {
                if (IsSearchTop)
                {
                    temp = GeFirstObject(temp as MacroBlockData);
                }
                else
                {
                    temp = GetLastObject(temp as MacroBlockData);
                }
            }
            return temp;
        }

        /// <summary>
        /// Uses only the block's first column and recurses while the chosen item is itself a block.
        /// That column must exist.
        /// </summary>
        private ISFCObject GetLastObject(MacroBlockData block)
        {
            ISFCObject temp = GetLastItem(block.columnContent.First().GetColumnData());
            if (temp is MacroBlockData)
            {
                return GetLastObject(temp as MacroBlockData);
            }
            else
            {
                return temp;
            }
        }

        private ISFCObject GeFirstObject(MacroBlockData block)
        {
            ISFCObject temp = GetFirstItem(block.columnContent.First().GetColumnData());
            if (temp is MacroBlockData)
            {
                return GeFirstObject(temp as MacroBlockData);
            }
            else
            {
                return temp;
            }
        }

        public override void AppendXml(XElement source)
        {
            this.GetObjType().AppendXml(source);
        }

        public override void ParseXml(XElement source)
        {
        }
    }

    /// <summary>
    /// One vertical column of SFC objects. LastItem tracks the most recently added or inserted
    /// object, and every edit through the methods below refreshes the position extent.
    /// </summary>
    public class ColumnData : BaseGraphObject, ISFCObject, IConnectionPointIn
    {
        public double LastPositionX { get; set; }

        public double FirstPositionX { get; set; }
        private List<ISFCObject> content = new List<ISFCObject>();

        private ConnectionPointIn connectionIn;
        private ISFCObject lastItem;

        public int MacroBlockIndex = -1;

        public ISFCObject LastItem
        {
            get { return this.lastItem; }
        }

        private ISFCObject connectionInItem;

        public ISFCObject ConnectionInItem
        {
            get {
                return this.connectionInItem;
            }
            set {
                this.connectionInItem = value;
            }
        }

        /// <summary>
        /// Returns the live list itself. Changes made directly to it bypass the LastItem and
        /// position updates until ReStartCalculatePosition is called.
        /// </summary>
        public List<ISFCObject> GetColumnData()
        {
            return this.content;
        }

        /// <summary>
        /// The appended object becomes LastItem. The input connection is looked up only when a code
        /// body is passed.
        /// </summary>
        public void AddColumnData(ISFCObject obj, ISFCObject[] CodeBody)
        {
            this.content.Add(obj);
            this.lastItem = obj;
            this.CalculatePositionX();
            SetConnectIn(CodeBody);
        }

        /// <summary>
        /// The sequence is enumerated by AddRange and again by Last(). An empty sequence makes
        /// Last() throw before the position and connection are updated.
        /// </summary>
        public void AddColumnDataRange(IEnumerable<ISFCObject> obj, ISFCObject[] CodeBody)
        {
            this.content.AddRange(obj);
            this.lastItem = obj.Last();
            this.CalculatePositionX();
            SetConnectIn(CodeBody);
        }

        /// <summary>
        /// The inserted object becomes LastItem even when it is not placed at the end of the list.
        /// </summary>
        public void InsertColumnData(int index, ISFCObject obj, ISFCObject[] CodeBody)
        {
            this.content.Insert(index, obj);
            this.lastItem = obj;
            this.CalculatePositionX();
            SetConnectIn(CodeBody);
        }

        public void InsertColumnDataRange(int index, IEnumerable<ISFCObject> obj, ISFCObject[] CodeBody)
        {
            this.content.InsertRange(index, obj);
            this.lastItem = obj.Last();
            this.CalculatePositionX();
            SetConnectIn(CodeBody);
        }

        /// <summary>
        /// Looks up the connection for the column's first object. If that object is a block, the
        /// lookup uses searchColumnFirstItem on the block's columns instead.
        /// </summary>
        private void SetConnectIn(ISFCObject[] CodeBody)
        {
            if (CodeBody != null && this.content.Count > 0)
            {
                MacroBlockData macroObj;
                ISFCObject firstobj;
                if (this.content.First() is MacroBlockData)
                {
                    macroObj = this.content.First() as MacroBlockData;
                    firstobj = searchColumnFirstItem(macroObj.columnContent);
                    this.SearchConnectIn(firstobj, CodeBody);
                }
                else
                {    
                    firstobj = this.content.First();
                    this.SearchConnectIn(firstobj, CodeBody);
                }
            }
        }

        /// <summary>
        /// Sets ConnectionInItem to the first code body element whose input connection has
        /// firstObj's GlobalId. If nothing matches, the previous ConnectionInItem is kept, and any
        /// exception is swallowed.
        /// </summary>
        private void SearchConnectIn(ISFCObject firstObj, ISFCObject[] CodeBody)
        {
            try
            {
                foreach (var item in CodeBody)
                {
                    if ((item is IConnectionPointIn) && (item as IConnectionPointIn).ConnectionIn != null && firstObj != null)
                        if ((item as IConnectionPointIn).ConnectionIn.GlobalId == firstObj.GlobalId)
                        {
                            this.ConnectionInItem = item;
                            break;
                        }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Every column overwrites temp, so the result is the first item of the last column,
        /// descending into nested blocks. An empty collection gives null, and an empty column makes
        /// First() throw.
        /// </summary>
        private ISFCObject searchColumnFirstItem(List<ColumnData> collection)
        {
            ISFCObject temp = null;
            foreach (var item in collection)
            {
                if (item.GetColumnData().First() is MacroBlockData)
                {
                    temp = searchColumnFirstItem((item.GetColumnData().First() as MacroBlockData).columnContent);
                }
                else
                {
                    temp = item.GetColumnData().First();
                }
            }

            return temp;
        }

        /// <summary>
        /// Unlike the add and insert methods, removal does not repeat the connection lookup, so
        /// ConnectionInItem is left unchanged.
        /// </summary>
        public void RemoveColumnData(int index)
        {
            this.content.RemoveAt(index);
            // Clears the last item when the removal empties the column.
            this.lastItem = content.LastOrDefault();
            this.CalculatePositionX();
        }

        public void RemoveAll()
        {
            this.content.Clear();
            this.lastItem = null;
            this.CalculatePositionX();
        }

        /// <summary>
        /// Marks an existing entry as the last item; an index outside the list throws.
        /// </summary>
        public void SetLastItem(int index)
        {
            this.lastItem = content[index];
            this.CalculatePositionX();
        }

        public void ClearColumnData()
        {
            this.content.Clear();
            this.lastItem = null;
            this.CalculatePositionX();
        }

        public void ReStartCalculatePosition()
        {
            this.CalculatePositionX();
        }

        /// <summary>
        /// A missing last item or a BreakPoint sets both extents to the -9999 marker. A plain item
        /// sets both to its X. A block sets LastPositionX to the largest and FirstPositionX to the
        /// smallest X among its columns' plain last items; for example, leaves at 30, 80 and 50
        /// give 80 and 30.
        /// </summary>
        private void CalculatePositionX()
        {
            if (this.lastItem != null && !(this.lastItem is BreakPoint))
            {
                if (this.lastItem is MacroBlockData)
                {
                    double temp = 0;
                    this.GetLastColumnPositionX(this.lastItem as MacroBlockData, true, ref temp);
                    this.LastPositionX = temp;

                    double tempFirst = 0;
                    this.GetFirstColumnPositionX(this.lastItem as MacroBlockData, true, ref tempFirst);
                    this.FirstPositionX = tempFirst;
                }
                else
                {
                    this.LastPositionX = lastItem.GraphPosition.X;
                    this.FirstPositionX = lastItem.GraphPosition.X;
                }
            }
            else
            {
                this.LastPositionX = -9999;
                this.FirstPositionX = -9999;
            }
        }
        /// <summary>
        /// The plain last item in column 0 seeds PositionX while InitialFlag is true, and any later
        /// plain item only raises it. InitialFlag is passed by value, so clearing it inside a
        /// nested call does not affect the caller's loop.
        /// </summary>
        private void GetLastColumnPositionX(MacroBlockData macroBlock, bool InitialFlag, ref double PositionX)
        {
            for(int i = 0; i<macroBlock.columnContent.Count; i++)
            {
                if (!(macroBlock.columnContent[i].LastItem is BreakPoint))
                {
                    if (macroBlock.columnContent[i].LastItem is MacroBlockData)
                    {
                        this.GetLastColumnPositionX((macroBlock.columnContent[i].LastItem as MacroBlockData), InitialFlag, ref PositionX);
                    }
                    else
                    {
                        if (i == 0 & InitialFlag)
                        {
                            PositionX = macroBlock.columnContent[i].LastItem.GraphPosition.X;
                            InitialFlag = false;
                        }
                        else
                        {
                            double tempPosX = macroBlock.columnContent[i].LastItem.GraphPosition.X;
                            if (PositionX < tempPosX)
                            {
                                PositionX = tempPosX;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the method above but keeps the minimum X instead of the maximum.
        /// </summary>
        private void GetFirstColumnPositionX(MacroBlockData macroBlock, bool InitialFlag, ref double PositionX)
        {
            for (int i = 0; i < macroBlock.columnContent.Count; i++)
            {
                if (!(macroBlock.columnContent[i].LastItem is BreakPoint))
                {
                    if (macroBlock.columnContent[i].LastItem is MacroBlockData)
                    {
                        this.GetFirstColumnPositionX((macroBlock.columnContent[i].LastItem as MacroBlockData), InitialFlag, ref PositionX);
                    }
                    else
                    {
                        if (i == 0 & InitialFlag)
                        {
                            PositionX = macroBlock.columnContent[i].LastItem.GraphPosition.X;
                            InitialFlag = false;
                        }
                        else
                        {
                            double tempPosX = macroBlock.columnContent[i].LastItem.GraphPosition.X;
                            if (PositionX > tempPosX)
                            {
                                PositionX = tempPosX;
                            }
                        }
                    }
                }
            }
        }

        public ConnectionPointIn ConnectionIn
        {
            get { return this.connectionIn; }
            set { this.SetProperty(ref this.connectionIn, value); }
        }

        public override void AppendXml(XElement source)
        {
        }

        public override void ParseXml(XElement source)
        {
        }
    }

    /// <summary>
    /// Marks a break inside a column. CalculatePositionX and the extent helpers skip it when they
    /// measure positions.
    /// </summary>
    public class BreakPoint : BaseGraphObject , ISFCObject, IConnectionPointIn
    {
        public int BreakIndex { get; set; }

        public ConnectionPointIn ConnectionIn { get; set; }
        public Guid GlobalId { get; set; }
        public Position GraphPosition { get; set; }
        public int Height { get; set; }
        public int LocalId { get; set; }
        public int Width { get; set; }

        public override void AppendXml(XElement source)
        {
        }

        public override void ParseXml(XElement source)
        {
        }
    }

    public class BreakItem
    {
        public ISFCObject Convergence { get; set; }
        public int BreakIndex { get; set; }
        public MacroBlockData MacroBlock { get; set; }
        public bool IsFixed { get; set; }
    }
}
