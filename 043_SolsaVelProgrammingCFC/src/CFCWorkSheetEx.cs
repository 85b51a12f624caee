/*
 * Holds one CFC worksheet as three observable lists (blocks, variables, comments) and moves it to
 * and from XML. ParseXml reads child elements into the lists, then rebuilds pin connections from
 * saved ConnectedOutPinId indexes. On writing, AppendCFCXml may auto-order first, then
 * ScanAndOrderOutpin renumbers LocalId, OutPinId and ConnectedOutPinId so those indexes match the
 * order in which the lists are written. Any change to the block list renumbers ExecutionOrderId
 * from 1, and the ordering methods reorder that list by position or by data flow. Renames are
 * grouped into one undo step, and ScanUsingInfoEvent turns variable expressions into address usage
 * records.
 */
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag.Type;
using SolsaVel.Common.Utility;
using SolsaVel.Programming.CFC.Binding;
using SolsaVel.Programming.CFC.Command;
using SolsaVel.Programming.CFC.EditorParameter;
using SolsaVel.Programming.CFC.GraphicObject;
using SolsaVel.Programming.CFC.Interface;
using SolsaVel.Programming.CFC.UndoManager;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;

namespace SolsaVel.Programming.CFC
{
    /// <summary>
    /// Under the NonShared policy MEF creates a separate instance for every import, and the class
    /// is exported under its own concrete type.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(CFCWorkSheetEx))]
    public class CFCWorkSheetEx : ICodeWorkSheet, IXMLObject, IDisposable, IProgrammingComponent, IAddressUsageFunction
    {
        #region Event field
        /// <summary>
        /// Created once in the constructor and exposed through the IProgrammingComponent
        /// properties; this one receives the sheet itself and is later used to normalize device
        /// names during usage scans.
        /// </summary>
        private SolsaVel.Programming.CFC.Command.UpdateGraphicInfomation bUpdateFbInform;
        private SolsaVel.Programming.CFC.Command.ProgramModified bProgramModified;
        private SolsaVel.Programming.CFC.EditorParameter.EditorParameters bEditorParameters;
        /// <summary>
        /// Built from the update, modification and binding helpers, so those must exist first; when
        /// it implements IAppImpDataChangedEventHandler, its data-change event is forwarded as
        /// ProjectModified.
        /// </summary>
        private CfcAppImpFuncObject bAppImpObject;
        private SolsaVel.Programming.CFC.Binding.BindingControl bBindingControlObj;
        #endregion

        /// <summary>
        /// Backing delegate for ProjectModified; it is invoked only from ComponentDataChanged and
        /// can be wiped by CleanProjectModifiedEvent.
        /// </summary>
        private EventHandler<ProjectModifiedEventArgs> projectModified;
        private readonly CUndoList _undoList;

        /// <summary>
        /// Explicit accessors store handlers in projectModified, the same field that
        /// ComponentDataChanged invokes and CleanProjectModifiedEvent resets.
        /// </summary>
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified
        {
            add
            {
                this.projectModified += value;
            }
            remove
            {
                this.projectModified -= value;
            }
        }

        /// <summary>
        /// The order of this list is the execution order: BlockListCollectionChanged writes each
        /// block's one-based index into ExecutionOrderId.
        /// </summary>
        private readonly ObservableCollectionEx<Block> cfcBlockList = new ObservableCollectionEx<Block>();
        /// <summary>
        /// Holds InVariable and OutVariable objects; pin numbering treats the InVariables here as
        /// output sources that come after all block outputs.
        /// </summary>
        private readonly ObservableCollectionEx<IFBDObject> cfcVariableList = new ObservableCollectionEx<IFBDObject>();
        private readonly ObservableCollectionEx<Comment> cfcCommentList = new ObservableCollectionEx<Comment>();

        public CFCWorkSheetEx()
        {
            // Hooked before anything is added, so every later insert, removal or move renumbers
            // execution order.
            this.cfcBlockList.CollectionChanged += this.BlockListCollectionChanged;

            this._undoList = new CUndoList();

            this.bUpdateFbInform = new UpdateGraphicInfomation(this);
            this.bProgramModified = new ProgramModified();
            this.bEditorParameters = new EditorParameters();
            this.bBindingControlObj = new BindingControl();

            // Created last because it is handed the update, modification and binding helpers built
            // just above.
            this.bAppImpObject = new CfcAppImpFuncObject(this.bUpdateFbInform, this.bProgramModified, this.bBindingControlObj);
            var poDataChangeEvent = this.bAppImpObject as IAppImpDataChangedEventHandler;
            if (poDataChangeEvent != null)
            {
                // Removed again in Dispose; until then the helper holds a reference to this sheet
                // through the handler.
                poDataChangeEvent.InformDataChangeEvent += this.ComponentDataChanged;
            }
        }

        /// <summary>
        /// The same undo list receives the grouped entries recorded by UpdateVariableName.
        /// </summary>
        public CUndoList UndoList
        {
            get
            {
                return this._undoList;
            }
        }

        public ObservableCollectionEx<Block> CfcBlockList
        {
            get { return this.cfcBlockList; }
        }

        public ObservableCollectionEx<IFBDObject> CfcVariableList
        {
            get { return this.cfcVariableList; }
        }

        public ObservableCollectionEx<Comment> CfcCommentList
        {
            get { return this.cfcCommentList; }
        }

        #region ICodeWorkSheet Members

        public ProgrammingLanguage CodeLanguage
        {
            get { return ProgrammingLanguage.CFC; }
        }

        public object DataSource { get; set; }

        #endregion

        #region  IProgrammingComponent Members

        public UpdateGraphicInfomation UpdateFbInform
        {
            get { return this.bUpdateFbInform; }
        }

        public ProgramModified ProgramModified
        {
            get { return this.bProgramModified; }
        }

        public EditorParameters EditorParameters
        {
            get { return this.bEditorParameters; }
        }

        public IAppImpFuncObject AppImpFuncObj
        {
            get { return this.bAppImpObject; }
        }

        public BindingControl BindingControlObj
        {
            get { return this.bBindingControlObj; }
        }

        /// <summary>
        /// Empties all three lists; clearing the block list fires its change handler, which then
        /// has no blocks to renumber.
        /// </summary>
        public void ClearAll()
        {
            this.cfcBlockList.Clear();
            this.cfcVariableList.Clear();
            this.cfcCommentList.Clear();
        }

        /// <summary>
        /// Writes the sheet for compilation with both local and global ids. The id flags are static
        /// settings shared by every object, so they are set only around the write and reset
        /// afterwards.
        /// </summary>
        public void AppendCompileXml(XElement source)
        {
            BaseObjectSettings.IsSaveXmlUseLocalId = true;
            BaseObjectSettings.IsSaveXmlUseGlobalId = true;

            this.AppendCFCXml(source);

            BaseObjectSettings.IsSaveXmlUseLocalId = false;
            BaseObjectSettings.IsSaveXmlUseGlobalId = false;
        }

        /// <summary>
        /// Writes the sheet for saving with global ids only, then marks the program as unmodified
        /// because the saved XML now matches the lists.
        /// </summary>
        public void AppendXml(XElement source)
        {
            BaseObjectSettings.IsSaveXmlUseGlobalId = true;

            this.AppendCFCXml(source);

            // Only this save path clears the modified flag; a compile write leaves it unchanged.
            this.bProgramModified.IsModified.Value = false;

            BaseObjectSettings.IsSaveXmlUseGlobalId = false;
        }

        /// <summary>
        /// Parsed objects are appended to whatever the lists already hold; nothing is cleared here.
        /// An element with no children leaves the sheet untouched, including the editor parameters.
        /// </summary>
        public void ParseXml(XElement source)
        {
            if (!source.HasElements)
            {
                return;
            }

            this.EditorParameters.ParseXml(source);

            //取得各Object
            foreach (var obj in source.Elements())
            {
                // Element names are matched exactly, and any other child element is skipped. Each
                // new object receives the shared ProgramModified helper.
                if (obj.Name.LocalName.Equals("block"))
                {
                    var ele = new Block(this.ProgramModified);
                    ele.ParseXml(obj);

                    this.cfcBlockList.Add(ele);
                }
                else if (obj.Name.LocalName.Equals("inVariable"))
                {
                    var ele = new InVariable(this.ProgramModified);
                    ele.ParseXml(obj);

                    this.cfcVariableList.Add(ele);
                }
                else if (obj.Name.LocalName.Equals("outVariable"))
                {
                    var ele = new OutVariable(this.ProgramModified);
                    ele.ParseXml(obj);

                    this.cfcVariableList.Add(ele);
                }
                else if (obj.Name.LocalName.Equals("comment"))
                {
                    var ele = new Comment(0, this.ProgramModified);
                    ele.ParseXml(obj);

                    this.cfcCommentList.Add(ele);
                }
            }

            // Build relation
            var allGraphobjs = this.GetAllGraphics();

            // Rebuilds the out-pin index used on saving. Blocks come first in GetAllGraphics and
            // each contributes its outputs in order, then InVariables from the variable list
            // follow, mirroring the order that ScanAndOrderOutpin numbers. Example: block A with
            // outputs o0 and o1, block B with o2, then InVariable v gives [o0, o1, o2, v], so a
            // saved id of 3 means v.
            var allOutputVariable = new List<IPinBase>();
            foreach (var item in allGraphobjs)
            {
                var block = item as Block;
                if (block != null)
                {
                    allOutputVariable.AddRange(block.OutputVariables);
                }

                var inVar = item as InVariable;
                if (inVar != null)
                {
                    allOutputVariable.Add(inVar);
                }
            }

            // Build connect to inVariable pin
            foreach (var item in allGraphobjs)
            {
                var block = item as Block;
                if (block != null)
                {
                    foreach (var inpin in block.InputVariables)
                    {
                        // An id of -1 means no connection, and an id past the end of the index is
                        // ignored. Both sides record the link, so connections can be walked from
                        // either pin.
                        if (inpin.ConnectedOutPinId > -1 && allOutputVariable.Count > inpin.ConnectedOutPinId)
                        {
                            var outpin = allOutputVariable[inpin.ConnectedOutPinId];
                            inpin.ConnectionList.Add(outpin);
                            outpin.ConnectionList.Add(inpin);
                        }
                    }
                }
                var outVriable = item as OutVariable;
                if (outVriable != null)
                {
                    if (outVriable.ConnectedOutPinId > -1 && allOutputVariable.Count > outVriable.ConnectedOutPinId)
                    {
                        var outpin = allOutputVariable[outVriable.ConnectedOutPinId];
                        outVriable.ConnectionList.Add(outpin);
                        // The reverse link from the source pin to the OutVariable is added with
                        // change notifications off; they are switched back on right after.
                        outpin.ConnectionList.RaiseCollectionChangedEvents = false;
                        outpin.ConnectionList.Add(outVriable);
                        outpin.ConnectionList.RaiseCollectionChangedEvents = true;
                    }
                }
            }

            // Order block output connnection list order
            foreach (var block in this.cfcBlockList)
            {
                foreach (var outPin in block.OutputVariables)
                {
                    // Each block output's connection list is rebuilt silently so that OutVariables
                    // appear in ascending ExecutionOrderId, while pairs involving anything else
                    // compare as equal. Example: OutVariables with ids 5 and 2 end up ordered 2,
                    // 5.
                    outPin.ConnectionList.RaiseCollectionChangedEvents = false;
                    var allConnections = outPin.ConnectionList.ToList<IPinBase>();
                    allConnections.Sort((e1, e2) =>
                    {
                        // e1 is outVariable or multiply out variable of Block
                        var e1Out = e1 as OutVariable;
                        if (e1Out != null)
                        {
                            var e2Out = e2 as OutVariable;
                            if (e2Out != null)
                            {
                                return e1Out.ExecutionOrderId.CompareTo(e2Out.ExecutionOrderId);
                            }
                        }
                        return 0;
                    });
                    outPin.ConnectionList.Clear();
                    outPin.ConnectionList.AddRange(allConnections);
                    outPin.ConnectionList.RaiseCollectionChangedEvents = true;
                }
            }
        }

        /// <summary>
        /// Copying is not available for this sheet type, and any call throws NotSupportedException.
        /// </summary>
        public ICodeWorkSheet DeepCopy()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Order matters here. Auto-ordering runs only in AutoDataFlow mode and may move blocks, so
        /// ScanAndOrderOutpin must run after it for the written LocalId, OutPinId and
        /// ConnectedOutPinId values to match the final list order. Items are then written as
        /// blocks, variables, comments: the same order ParseXml reads them back into the lists,
        /// which keeps the saved pin indexes valid.
        /// </summary>
        private void AppendCFCXml(XElement source)
        {
            if (this.bEditorParameters.OrderMode.Equals(OrderMode.AutoDataFlow))
            {
                this.AutoOrder();
            }

            this.ScanAndOrderOutpin();

            this.EditorParameters.AppendXml(source);

            foreach (var item in this.cfcBlockList)
            {
                item.AppendXml(source);
            }

            foreach (var item in this.cfcVariableList)
            {
                item.AppendXml(source);
            }

            foreach (var item in this.cfcCommentList)
            {
                item.AppendXml(source);
            }
        }

        #endregion

        /// <summary>
        /// Set Execute order when Block add or remove
        /// </summary>
        /// <param name="sender">event trigger object</param>
        /// <param name="e">NotifyCollectionChangedEventArgs</param>
        private void BlockListCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Every collection change renumbers all blocks from 1 in list order; for example,
            // removing the second of three blocks leaves the other two with 1 and 2.
            for (int i = 0; i < this.cfcBlockList.Count; ++i)
            {
                this.cfcBlockList[i].ExecutionOrderId = i + 1;
            }
        }

        public void UpdateVariableName(BaseType dataType, string oldName, string newName)
        {
            // True only when the expression's leading token, cut at the first delimiter, equals
            // oldname ignoring case. For example, "Motor.Speed" matches "motor", while "A+Motor"
            // does not because its first token is "A".
            bool CanReplaceExpression(string expression, string oldname)
            {
                string testString = expression;
                testString = testString.Split(new char[] {
                    '.', '\n', ' ', '(', ')', '[', ']', ':', '^',
                    '+', '-', '*', '/', '*', '<', '>', '=', '&', ';', ',', '@', '#' }).FirstOrDefault();
                if (!string.IsNullOrWhiteSpace(testString) && testString.ToUpper().Equals(oldname.ToUpper()))
                {
                    return true;
                }
                return false;
            }

            // Replaces only the first case-insensitive occurrence and keeps the text around it, so
            // "Motor.Speed" with newname "Pump" becomes "Pump.Speed". Callers check
            // CanReplaceExpression first, so the first match is the leading token.
            string ReplaceFirstOccurString(string expression, string oldname, string newname)
            {
                var preStr = expression.Substring(0, expression.ToUpper().IndexOf(oldname.ToUpper()));
                var nextStr = expression.Substring(expression.ToUpper().IndexOf(oldname.ToUpper()) + oldname.Length);
                return preStr + newname + nextStr;
            }

            // All changes below form one undo group. Each renamed object records its undo entry
            // before it is changed, so undoing restores the old value.
            this._undoList.StartUndoGroup();
            foreach (var block in this.CfcBlockList)
            {
                // Block instance names are compared exactly, case included, unlike the variable
                // expressions below.
                if (block.InstanceName.Equals(oldName))
                {
                    if (this._undoList != null
                             && this._undoList.IsAllowedToAddUndo)
                    {
                        this._undoList.AddUndo(new SolsaVel.Programming.CFC.UndoManager.CAVUndoInstanceName(block));
                    }
                    block.InstanceName = newName;
                }
            }
            // Each InVariable or OutVariable whose expression starts with the old name gets that
            // name replaced; other IFBDObject types are ignored.
            foreach (var graphic in this.cfcVariableList)
            {
                if (graphic is InVariable)
                {
                    var inVariable = (InVariable)graphic;
                    if (CanReplaceExpression(inVariable.Expression, oldName))
                    {
                        if (this._undoList != null
                            && this._undoList.IsAllowedToAddUndo)
                        {
                            this._undoList.AddUndo(new SolsaVel.Programming.CFC.UndoManager.CAVUndoInVariable(inVariable));
                        }
                        inVariable.Expression = ReplaceFirstOccurString(inVariable.Expression, oldName, newName);
                    }
                }
                else
                {
                    var outVax = graphic as OutVariable;
                    if (outVax != null
                        && CanReplaceExpression(outVax.Expression, oldName))
                    {
                        if (this._undoList != null
                            && this._undoList.IsAllowedToAddUndo)
                        {
                            this._undoList.AddUndo(new SolsaVel.Programming.CFC.UndoManager.CAVUndoOutVariable(outVax));
                        }
                        outVax.Expression = ReplaceFirstOccurString(outVax.Expression, oldName, newName);
                    }
                }
            }
            // Closes the group opened above; the binding control then asks the canvas to refresh.
            this._undoList.StopUndoGroup(false);

            this.bBindingControlObj.OnRefreshControlCanvas();
        }

        /// <summary>
        /// Renames the type on blocks whose instance name is enabled and whose TypeName matches
        /// exactly. No undo entries are recorded and no refresh is requested here.
        /// </summary>
        public void ReNameBlockName(string oldName, string newName)
        {
            foreach (var block in this.CfcBlockList)
            {
                if (block.IsEnableInstanceName && block.TypeName.Equals(oldName))
                {
                    block.TypeName = newName;
                }
            }
        }

        /// <summary>
        /// Drops every ProjectModified subscriber at once, so ComponentDataChanged notifies no one
        /// until handlers are added again.
        /// </summary>
        public void CleanProjectModifiedEvent()
        {
            this.projectModified = null;
        }

        public void SetFbInstanceFlag(bool isFbInstance)
        {

        }

        /// <summary>
        /// Get all graphic objects
        /// </summary>
        /// <param name="includeSubComments">Include sub-comments in Block and Variable as part of graphic objects.</param>
        /// <returns></returns>
        public IEnumerable<IBaseGraphObject> GetAllGraphics(bool includeSubComments = false)
        {
            // Returns a new list with blocks first, then variables, then comments. Pin numbering
            // in ParseXml and ScanAndOrderOutpin depends on this order. Sub-comments, if
            // requested, are appended after all top-level objects.
            List<IBaseGraphObject> graphictObjects = new List<IBaseGraphObject>();
            graphictObjects.AddRange(this.cfcBlockList);
            graphictObjects.AddRange(this.cfcVariableList);
            graphictObjects.AddRange(this.cfcCommentList);

            if (includeSubComments)
            {
                // Each block adds its own comments, then those of its input pins, then those of
                // its output pins.
                foreach (Block block in cfcBlockList)
                {
                    graphictObjects.AddRange(block.CommentList);

                    foreach (BlockInVariable bInVar in block.InputVariables)
                    {
                        graphictObjects.AddRange(bInVar.CommentList);
                    }

                    foreach (BlockOutVariable bOutVar in block.OutputVariables)
                    {
                        graphictObjects.AddRange(bOutVar.CommentList);
                    }
                }

                // Variables that are neither InVariable nor OutVariable add no sub-comments.
                foreach (IFBDObject iFDObj in cfcVariableList)
                {
                    InVariable inVar = iFDObj as InVariable;
                    if (inVar != null)
                    {
                        graphictObjects.AddRange(inVar.CommentList);
                        graphictObjects.AddRange(inVar.ConnectorCommentList);
                    }
                    else
                    {
                        OutVariable outVar = iFDObj as OutVariable;
                        if (outVar != null)
                        {
                            graphictObjects.AddRange(outVar.CommentList);
                            graphictObjects.AddRange(outVar.ConnectorCommentList);
                        }
                    }
                }
            }

            return graphictObjects;
        }

        public IEnumerable<IBaseGraphObject> GetAllGraphicByTopologyOrder(bool includeSubComments = false)
        {
            // Sorts top to bottom, then left to right; LINQ ordering is stable, so objects at the
            // same point keep their GetAllGraphics order.
            return this.GetAllGraphics(includeSubComments).OrderBy(g => g.GraphPosition.Y).ThenBy(g1 => g1.GraphPosition.X).ToList<IBaseGraphObject>();
        }

        public IEnumerable<IBaseGraphObject> GetComboboxGraphicsByTopologyOrder()
        {
            // Offers only blocks that have an enabled instance name or are labels, together with
            // all variables; comments are left out. The result is sorted by Y, then X.
            List<IBaseGraphObject> comboboxItems = new List<IBaseGraphObject>();
            comboboxItems.AddRange(this.cfcBlockList.Where(x => x.IsEnableInstanceName || x.IsLabel));
            comboboxItems.AddRange(this.cfcVariableList);
            return comboboxItems.OrderBy(g => g.GraphPosition.Y).ThenBy(g1 => g1.GraphPosition.X).ToList<IBaseGraphObject>();
        }

        /// <summary>
        /// Paste graphic obojects array
        /// </summary>
        /// <param name="graphicObjects"></param>
        public void AddAllGraphics(IEnumerable<IBaseGraphObject> graphicObjects)
        {
            // Each object goes into the list for its type. Blocks are checked first, then
            // comments, then variables, and anything else is skipped. Adding a block renumbers
            // execution order through the list's change handler.
            foreach (var graphObject in graphicObjects)
            {
                var block = graphObject as Block;
                if (block != null)
                {
                    this.cfcBlockList.Add(block);
                    continue;
                }

                var comment = graphObject as Comment;
                if (comment != null)
                {
                    this.cfcCommentList.Add(comment);
                    continue;
                }

                var variable = graphObject as IFBDObject;
                if (variable != null)
                {
                    this.cfcVariableList.Add(variable);
                }
            }
        }

        #region Member function

        /// <summary>
        /// Only detaches the data-change handler attached in the constructor; the lists and helpers
        /// are left as they are.
        /// </summary>
        public void Dispose()
        {
            var poDataChangeEvent = this.bAppImpObject as IAppImpDataChangedEventHandler;
            if (poDataChangeEvent != null)
            {
                poDataChangeEvent.InformDataChangeEvent -= this.ComponentDataChanged;
            }
        }

        /// <summary>
        /// Runs the data-flow arrangement over this sheet, then reorders the connection list of
        /// every block output. AppendCFCXml calls this before each write in AutoDataFlow mode.
        /// </summary>
        public void AutoOrder()
        {
            AutoOrderArrangement autoOrder = new AutoOrderArrangement(this);
            autoOrder.Execute();
            this.OrderOutVairablesWithTopology();
        }

        /// <summary>
        /// Bubble-sorts blocks top to bottom, then left to right, swapping neighbours with Move.
        /// Example: blocks at (X 5, Y 10) then (X 2, Y 10) share the same Y, so the one with the
        /// larger X moves after. Change events are off during the swaps, and ResetBindings runs
        /// once at the end. Always returns true.
        /// </summary>
        public bool OrderWithTopology()
        {
            var objs = this.CfcBlockList;
            objs.RaiseCollectionChangedEvents = false;

            for (int i = objs.Count() - 2; i >= 0; i--)
            {
                for (int j = 0; j <= i; j++)
                {
                    if (objs[j].GraphPosition.Y > objs[j + 1].GraphPosition.Y
                        || (objs[j].GraphPosition.Y == objs[j + 1].GraphPosition.Y
                        && objs[j].GraphPosition.X > objs[j + 1].GraphPosition.X))
                    {
                        objs.Move(j, j + 1);
                    }
                }
            }

            objs.RaiseCollectionChangedEvents = true;
            objs.ResetBindings();

            return true;
        }

        /// <summary>
        /// Moves each block into the next order slot once every single-connected input is fed by an
        /// already placed block or by something that is not a block, then restarts the scan from
        /// the first unplaced slot.
        /// </summary>
        public bool OrderDataFlow()
        {
            var targetObjs = this.CfcBlockList;
            targetObjs.RaiseCollectionChangedEvents = false;

            List<Block> orderedBlockList = new List<Block>();
            int index = 0, order = 0;
            for (index = 0; index < targetObjs.Count(); index++)
            {
                bool chk = false;
                Block targetBlock = targetObjs[index];
                foreach (var item in targetBlock.InputVariables)
                {
                    // Only inputs with exactly one connection are checked. Unconnected inputs,
                    // inputs with several connections, and inputs fed by something other than a
                    // block never hold a block back.
                    if (item.ConnectionList.Count == 1)
                    {
                        Block block = item.ConnectionList[0].Parent as Block;
                        if (block != null)
                        {
                            if (!orderedBlockList.Contains(block))
                            {
                                chk = true;
                                break;
                            }
                        }
                    }
                }
                // no unordered block feeds the inputs, move it to the next order position
                if (!chk)
                {
                    // After the move, index is set to order, and the loop's increment lands on the
                    // new first unplaced slot. Example: in [B, A] with B fed by A, B is skipped, A
                    // moves to slot 0, then B is checked again and placed at slot 1. Blocks caught
                    // in a cycle stay after the placed ones, in their old relative order.
                    orderedBlockList.Add(targetBlock);
                    int breakIndex = targetObjs.IndexOf(targetBlock);
                    targetObjs.Move(breakIndex, order);
                    index = order;
                    order++;
                }
            }

            targetObjs.RaiseCollectionChangedEvents = true;
            if (orderedBlockList.Count > 0)
            {
                targetObjs.ResetBindings();
            }
            // True when at least one block was placed; false only for an empty sheet or one where
            // every block waits on another unplaced block.
            return orderedBlockList.Count > 0 ? true : false;
        }

        /// <summary>
        /// Asks each block output pin to reorder its own connections; AutoOrder calls this after
        /// arranging.
        /// </summary>
        public void OrderOutVairablesWithTopology()
        {
            foreach (var block in this.cfcBlockList)
            {
                foreach (var outVriable in block.OutputVariables)
                {
                    outVriable.ReOrderWithTopology();
                }
            }
        }

        #region Handler

        /// <summary>
        /// Builds address usage records for the POU passed as sender and hands them to args under
        /// its GlobalId. A sender that is not IBaseInfo produces nothing.
        /// </summary>
        public void ScanUsingInfoEvent(object sender, ScanUsageEventArgs args)
        {
            var item = sender as IBaseInfo;
            if (item == null)
            {
                return;
            }

            string memberName = string.Empty;

            List<AddressUsingInfo> usings = new List<AddressUsingInfo>();

            // Scan block input and output pins
            foreach (var block in this.CfcBlockList)
            {
                // A block input fed by an InVariable yields one record per connection, so one
                // InVariable wired to two inputs appears twice. The pin's EN flag is passed on.
                foreach (var inVariable in block.InputVariables)
                {
                    foreach (var cItem in inVariable.ConnectionList)
                    {
                        var inVar = cItem as InVariable;
                        if (inVar != null)
                        {
                            var addresses = new List<string>();
                            if (AnalysisExpression(inVar.Expression, out addresses))
                            {
                                var ad = NewAddressUsingInfo(item, block, inVar, addresses, inVariable.IsEnPin);
                                usings.Add(ad);
                            }
                        }
                    }
                }
                // Block outputs record every OutVariable they drive, and output records never
                // carry the EN flag.
                foreach (var outVariable in block.OutputVariables)
                {
                    foreach (var cItem in outVariable.ConnectionList)
                    {
                        var outVar = cItem as OutVariable;
                        if (outVar != null)
                        {
                            var addresses = new List<string>();
                            if (AnalysisExpression(outVar.Expression, out addresses))
                            {
                                var ad = NewAddressUsingInfo(item, block, outVar, addresses, false);
                                usings.Add(ad);
                            }
                        }
                    }
                }
            }

            // Scan Invariable which connect to nothing.
            foreach (var item2 in this.CfcVariableList.Where(
                x => (x is InVariable && ((InVariable)x).ConnectionList.Count == 0)
                || (x is OutVariable && ((OutVariable)x).ConnectionList.Count == 0)))
            {
                // Variables with no connections are recorded without a block, which marks them as
                // disconnected.
                var inVar = item2 as InVariable;
                if (inVar != null)
                {
                    var addresses = new List<string>();
                    if (AnalysisExpression(inVar.Expression, out addresses))
                    {
                        var ad = NewAddressUsingInfo(item, null, inVar, addresses, false);
                        usings.Add(ad);
                    }
                }
                else
                {
                    var outVar = item2 as OutVariable;
                    if (outVar != null)
                    {
                        var addresses = new List<string>();
                        if (AnalysisExpression(outVar.Expression, out addresses))
                        {
                            var ad = NewAddressUsingInfo(item, null, outVar, addresses, false);
                            usings.Add(ad);
                        }
                    }
                }
            }

            args.AddNewUsageList(item.GlobalId, usings);

            // memberName is always empty here. With a block, Line and MainLocation take its
            // execution order and the key is the block type name, with " En" added for an
            // enable-pin input. Without a block, MainLocation is 0 and the key is the disconnected
            // text. StartLocation is -1 in both cases.
            AddressUsingInfo NewAddressUsingInfo(IBaseInfo pouInfo, Block block, BaseGraphObject variable, List<string> addresses, bool isEn)
            {
                AddressUsingInfo ad = new AddressUsingInfo();
                ad.ParentGuid = pouInfo.GlobalId;
                ad.UsingItemGuid = variable.GlobalId;
                ad.Location = new PelreLin.DranoVel.Programming.Utility.Debug.ProgramLocation(pouInfo.Name, memberName, ad.Line, ad.UsingItemGuid);

                if (block != null)
                {
                    ad.Line = block.ExecutionOrderId;
                    ad.Location.MainLocation = block.ExecutionOrderId;
                    ad.ObjBlockGuid = block.GlobalId;
                    if (isEn)
                    {
                        ad.UsingObjectKey = block?.TypeName + " En";
                    }
                    else
                    {
                        ad.UsingObjectKey = block?.TypeName;
                    }

                    if (variable is InVariable)
                    {
                        ad.Location.LocationShowingKey = nameof(SolsaVel.Programming.MultiLanguage.ResourceProgramminigEditor.PRG_CFC_InVariable);
                    }
                    else if (variable is OutVariable)
                    {
                        ad.Location.LocationShowingKey = nameof(SolsaVel.Programming.MultiLanguage.ResourceProgramminigEditor.PRG_CFC_OutVariable);
                    }
                    ad.Location.StartLocation = -1;
                }
                else
                {
                    ad.Location.MainLocation = 0;
                    ad.UsingObjectKey = SolsaVel.Programming.MultiLanguage.ResourceProgramminigEditor.PRG_CFC_Disconnected;
                    if (variable is InVariable)
                    {
                        ad.Location.LocationShowingKey = nameof(SolsaVel.Programming.MultiLanguage.ResourceProgramminigEditor.PRG_CFC_InVariable);
                    }
                    else if (variable is OutVariable)
                    {
                        ad.Location.LocationShowingKey = nameof(SolsaVel.Programming.MultiLanguage.ResourceProgramminigEditor.PRG_CFC_OutVariable);
                    }
                    ad.Location.StartLocation = -1;
                }

                ad.RangeList = addresses;
                ad.Category = UsageCategory.AddressDevice;

                return ad;
            }

            // Normalizes the register device name first, then accepts the expression only if it
            // parses as a valid variable token. The body comes first in addresses, followed by the
            // bit and word parts when they are present. False means no record is created.
            bool AnalysisExpression(string expression, out List<string> addresses)
            {
                addresses = new List<string>();

                expression = bUpdateFbInform.NormalizeRegisterDeviceName(expression);

                VariableNameUtils va;
                if (VariableNameUtils.AnalysisVariableValidToken(expression, out va))
                {
                    addresses.Add(va.UnmodifiedBody);
                    if (!string.IsNullOrEmpty(va.EpBitStr))
                    {
                        addresses.Add(va.EpBitStr);
                    }
                    if (!string.IsNullOrEmpty(va.EpWordStr))
                    {
                        addresses.Add(va.EpWordStr);
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Scan and order out pin with top to bottom
        /// </summary>
        private void ScanAndOrderOutpin()
        {
            // First pass: every graphic gets a LocalId in GetAllGraphics order, and out pins are
            // numbered from 0. A graphic that is itself an out pin takes one number, and a block
            // takes one per output. Example: block A with two outputs followed by one InVariable
            // numbered as an out pin gives A's outputs 0 and 1 and the InVariable 2.
            // Dictionary.Add throws if two pins share a GlobalId.
            IEnumerable<IBaseGraphObject> graphics = this.GetAllGraphics();
            int localId = 0;
            int outPinId = 0;
            Dictionary<Guid, IOutPinBase> pins = new Dictionary<Guid, IOutPinBase>();
            foreach (var g in graphics)
            {
                g.LocalId = localId++;

                IOutPinBase outPin = g as IOutPinBase;
                if (outPin != null)
                {
                    outPin.OutPinId = outPinId++;
                    pins.Add(g.GlobalId, outPin);
                    continue;
                }

                Block block = g as Block;
                if (block != null)
                {
                    foreach (var bOutPin in block.OutputVariables)
                    {
                        IOutPinBase bOutPinIO = bOutPin;
                        if (bOutPinIO != null)
                        {
                            bOutPinIO.OutPinId = outPinId++;
                            pins.Add(bOutPin.GlobalId, bOutPinIO);
                        }
                    }
                }
            }

            // Second pass: each input side stores the OutPinId of its first connection, or -1.
            // OutVariables, reached through IInPinBase, keep an id only when fed by a block
            // output. Block inputs accept an InVariable or block output that was numbered in the
            // first pass.
            foreach (var g in graphics)
            {
                if (g is IInPinBase)
                {
                    var inVar = g as OutVariable;
                    if (inVar != null)
                    {
                        var pin = inVar.ConnectionList.FirstOrDefault();
                        inVar.ConnectedOutPinId = -1;
                        var bOutputVar = pin as BlockOutVariable;
                        if (bOutputVar != null)
                        {
                            inVar.ConnectedOutPinId = bOutputVar.OutPinId;
                        }
                    }
                    continue;
                }

                Block block = g as Block;
                if (block != null)
                {
                    foreach (var inpin in block.InputVariables)
                    {
                        if (inpin != null)
                        {
                            var bInPinIO = inpin;
                            if (bInPinIO != null)
                            {
                                var pin = bInPinIO.ConnectionList.FirstOrDefault();
                                bInPinIO.ConnectedOutPinId = -1;
                                var InputVar = pin as InVariable;
                                IOutPinBase connectedPin;
                                if (InputVar != null && pins.TryGetValue(InputVar.GlobalId, out connectedPin))
                                {
                                    bInPinIO.ConnectedOutPinId = InputVar.OutPinId;
                                }
                                else
                                {
                                    var bOutputVar = pin as BlockOutVariable;
                                    if (bOutputVar != null && pins.TryGetValue(bOutputVar.GlobalId, out connectedPin))
                                    {
                                        bInPinIO.ConnectedOutPinId = bOutputVar.OutPinId;
                                    }
                                }
                            }
                        }

                    }
                }
            }

        }

        /// <summary>
        /// Forwards any data change from the helper as ProjectModified with true, and does nothing
        /// when there are no subscribers.
        /// </summary>
        private void ComponentDataChanged(IDataChangeAction obj)
        {
            if (this.projectModified != null)
            {
                this.projectModified(this, new ProjectModifiedEventArgs(true));
            }
        }
        #endregion

        #endregion
    }
}
