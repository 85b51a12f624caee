/*
 * Reorders the function blocks of a CFC worksheet and keeps the diagram's drawing order in step
 * with their execution order. The front, back, data-flow and topology commands each build (from,
 * to) index pairs for the blocks involved. They put those pairs in an undo entry when the undo
 * list allows it, apply them to the designer's element list, redraw and notify the program's
 * modified handler. The pairs assume ExecutionOrderId is 1-based and that GetFBGraphicsWithIndex
 * lists block graphics by execution position. Init builds graphics and change subscriptions from
 * the worksheet, ResetGraphicControl reruns it for a new control, and
 * GetAvailableCAVPinGraphicList gathers candidate pins for a new link.
 */
using Obledex.GraphicEngine.CFC.UndoManager;
using Obledex.GraphicEngine.CFC.UiComponent;
using DevExpress.Utils;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using Dalssoft.DiagramNet;
using static Dalssoft.DiagramNet.Designer;
using SolsaVel.Common.Utility;
using SolsaVel.Programming.CFC;
using SolsaVel.Programming.CFC.DataChangedAction;
using SolsaVel.Programming.CFC.GraphicObject;
using SolsaVel.Programming.CFC.UndoManager;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.DIAStudio.Tag;
using PelreLin.Component.Common.UI;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Obledex.GraphicEngine.CFC
{
    /// <summary>
    /// 圖層元件，此部分為兩個元件中的 UI 呈現及設計的部分
    /// </summary>
    public partial class Controller : PropertyObservable, UiComponent.IGraphicParent, IDisposable
    {
        /// <summary>
        /// Tool Order 在最前 執行。
        /// </summary>
        public void ToolOrderFront()
        {
            ResetInitialState();
            // With nothing selected the order stays as it is, and no undo entry or change
            // notification is produced.
            if (!_cfcGraphicControl.Designer.Document.SelectedElements.Any())
            {
                return;
            }
            // When the selection qualifies for output-variable reordering, only the output
            // variables move and block order is left untouched.
            if (IsOutVarCanOrder())
            {
                ToolOrder_OutVarToFrontOrBack(true);
                return;
            }

            // Only function-block graphics take part; any other selected elements are ignored.
            List<CAVFBGraphic> selfbs = _cfcGraphicControl.Designer.Document.SelectedElements.OfType<CAVFBGraphic>().ToList();
            int selFBCount = selfbs.Count();
            // Ascending order fills target slots 0, 1, 2… lowest id first, so selected blocks keep
            // their relative order. Example: selected ids 5 and 3 give pairs {2,0} then {4,1}.
            var sortedSelFbs = selfbs.OrderBy(x => x.Block.ExecutionOrderId);

            // Entry i holds the block graphic at execution position i together with its index in
            // the designer's element list.
            IList<(CAVFBGraphic fb, int indx)> fbgraphics = GetFBGraphicsWithIndex();
            var undoOrders = new List<(int[] Order, Block fb)>(selFBCount);
            var undoZOrders = new List<(int[] order, BaseElement el)>(selFBCount);
            int i = 0;
            foreach (CAVFBGraphic selFB in sortedSelFbs)
            {
                // Converts the 1-based execution id into a 0-based position in CfcBlockList and
                // fbgraphics.
                int fbZIndex = selFB.Block.ExecutionOrderId - 1;
                // Each pair is {current position, target position} plus the block; the undo entry
                // and MoveItems both consume these pairs.
                undoOrders.Add(new(new[] { fbZIndex, i }, _cfcWorkSheet.CfcBlockList[fbZIndex]));
                // The drawing-order pair uses element-list indices, so the graphic moves to where
                // the graphic of the block now at the target position is drawn.
                undoZOrders.Add((order: new[] { fbgraphics[fbZIndex].indx, fbgraphics[i].indx }, el: fbgraphics[fbZIndex].fb));
                i++;
            }
            // A selection without function blocks ends here with nothing recorded.
            if (!undoOrders.Any())
            {
                return;
            }
            // The undo entry is built from the block list before MoveItems changes it.
            if (_undoList.IsAllowedToAddUndo)
            {
                _undoList.AddUndo(new CAVUndoExecutionOrder(_cfcWorkSheet.CfcBlockList, undoOrders));
            }
            // Drawing order and block list are moved with the same pairs, so display order and
            // execution order end up matching.
            _cfcGraphicControl.Designer.Document.Elements.MoveOrderItems(new UndoZOrderIterator<BaseElement>(undoZOrders));
            _cfcWorkSheet.CfcBlockList.MoveItems(new UndoZOrderIterator<Block>(undoOrders));
            _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.All, true);

            UpdateButtonStatus();
            // The change action is sent only when a modified handler is attached.
            ICommponentDataChangedMethod blockOrderChangedEvent = _cfcWorkSheet.ProgramModified;
            if (blockOrderChangedEvent != null && blockOrderChangedEvent != null)
            {
                blockOrderChangedEvent.InformApplicationDataChanged(new CfcBlockOrderToFrontAction());
            }
        }

        /// <summary>
        /// Tool Order 在最後 執行。
        /// </summary>
        public void ToolOrderBack()
        {
            ResetInitialState();
            if (!_cfcGraphicControl.Designer.Document.SelectedElements.Any())
            {
                return;
            }
            if (IsOutVarCanOrder())
            {
                ToolOrder_OutVarToFrontOrBack(false);
                return;
            }

            List<CAVFBGraphic> selfbs = _cfcGraphicControl.Designer.Document.SelectedElements.OfType<CAVFBGraphic>().ToList();
            int selFBCount = selfbs.Count();
            // Descending order fills slots from the end, highest id first. Example: four blocks
            // with ids 1 and 3 selected give pairs {2,3} then {0,2}.
            var sortedSelFbs = selfbs.OrderByDescending(x => x.Block.ExecutionOrderId);

            IList<(CAVFBGraphic fb, int indx)> fbgraphics = GetFBGraphicsWithIndex();
            var undoOrders = new List<(int[] Order, Block fb)>(selFBCount);
            var undoZOrders = new List<(int[] order, BaseElement el)>(selFBCount);
            // Target slots count down from the last index, one per selected block.
            int i = _cfcWorkSheet.CfcBlockList.Count - 1;
            foreach (CAVFBGraphic selFB in sortedSelFbs)
            {
                int fbZIndex = selFB.Block.ExecutionOrderId - 1;
                undoOrders.Add(new(new[] { fbZIndex, i }, _cfcWorkSheet.CfcBlockList[fbZIndex]));
                undoZOrders.Add((order: new[] { fbgraphics[fbZIndex].indx, fbgraphics[i].indx }, el: fbgraphics[fbZIndex].fb));
                i--;
            }
            if (!undoOrders.Any())
            {
                return;
            }
            if (_undoList.IsAllowedToAddUndo)
            {
                _undoList.AddUndo(new CAVUndoExecutionOrder(_cfcWorkSheet.CfcBlockList, undoOrders));
            }
            _cfcGraphicControl.Designer.Document.Elements.MoveOrderItems(new UndoZOrderIterator<BaseElement>(undoZOrders));
            _cfcWorkSheet.CfcBlockList.MoveItems(new UndoZOrderIterator<Block>(undoOrders));
            _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.All, true);

            UpdateButtonStatus();
            ICommponentDataChangedMethod blockOrderChangedEvent = _cfcWorkSheet.ProgramModified;
            if (blockOrderChangedEvent != null && blockOrderChangedEvent != null)
            {
                blockOrderChangedEvent.InformApplicationDataChanged(new CfcBlockOrderToBackAction());
            }
        }

        /// <summary>
        /// Tool Order 按照資料流排序 執行。
        /// </summary>
        public void ToolOrderDataFlow(bool isNeedReDrawFB = true)
        {
            var blocks = _cfcWorkSheet.CfcBlockList;
            // The undo group joins the output-variable reorders below and the block reorder into
            // one undo step.
            if (_undoList.IsAllowedToAddUndo)
            {
                _undoList.StartUndoGroup();
            }

            // Each block's execution id is captured before any reorder, because the worksheet call
            // changes ExecutionOrderId in place.
            var beforeOrders = new Dictionary<Block, int>();
            foreach (var fb in blocks)
            {
                beforeOrders.Add(fb, fb.ExecutionOrderId);
                foreach (BlockOutVariable outVar in fb.OutputVariables)
                {
                    // Output variables of every block are ordered before the blocks themselves.
                    OutVarOrderWithTopology(outVar);
                }
            }

            // Pairs are built and applied only when OrderDataFlow returns true. Otherwise the undo
            // group still closes and the notification still fires.
            if (_cfcWorkSheet.OrderDataFlow())
            {
                IList<(CAVFBGraphic fb, int indx)> fbgraphics = GetFBGraphicsWithIndex();
                var modifyOrders = new List<(int[] Order, Block fb)>();
                var modifyZOrders = new List<(int[] order, BaseElement el)>();
                foreach (var oriData in beforeOrders)
                {
                    // Every block gets a pair, including unmoved ones where from equals to.
                    int oriZIndex = oriData.Value - 1;
                    int nowZIndex = oriData.Key.ExecutionOrderId - 1;
                    modifyOrders.Add(new(new[] { oriZIndex, nowZIndex }, oriData.Key));
                    modifyZOrders.Add((order: new[] { fbgraphics[oriZIndex].indx, fbgraphics[nowZIndex].indx }, el: fbgraphics[oriZIndex].fb));
                }
                if (_undoList.IsAllowedToAddUndo)
                {
                    _undoList.AddUndo(new CAVUndoExecutionOrder(_cfcWorkSheet.CfcBlockList, modifyOrders));
                }
                _cfcGraphicControl.Designer.Document.Elements.MoveOrderItems(new UndoZOrderIterator<BaseElement>(modifyZOrders));
                // Callers can pass false to skip the redraw.
                if (isNeedReDrawFB)
                {
                    _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.All, true);
                }
            }
            if (_undoList.IsAllowedToAddUndo)
            {
                _undoList.StopUndoGroup();
            }

            UpdateButtonStatus();
            ICommponentDataChangedMethod blockOrderChangedEvent = _cfcWorkSheet.ProgramModified;
            if (blockOrderChangedEvent != null && blockOrderChangedEvent != null)
            {
                blockOrderChangedEvent.InformApplicationDataChanged(new CfcBlockDataFlowOrderAction());
            }
        }

        /// <summary>
        /// Tool Order 按照拓樸排序 執行。
        /// </summary>
        public void ToolOrderTopology()
        {
            // When the selected connector qualifies for ordering output variables, only those
            // variables are reordered and block order is left alone.
            if (IsSelectConnectorCanOrderOutVariables())
            {
                ToolOrder_OutVarWithTopology();
                return;
            }

            if (_undoList.IsAllowedToAddUndo)
            {
                _undoList.StartUndoGroup();
            }
            var blocks = _cfcWorkSheet.CfcBlockList;

            var beforeOrders = new Dictionary<Block, int>();
            foreach (var fb in blocks)
            {
                beforeOrders.Add(fb, fb.ExecutionOrderId);
                foreach (BlockOutVariable outVar in fb.OutputVariables)
                {
                    OutVarOrderWithTopology(outVar);
                }
            }

            // The result of OrderWithTopology isn't checked, so pairs are always built from the
            // ids it leaves behind.
            this._cfcWorkSheet.OrderWithTopology();

            IList<(CAVFBGraphic fb, int indx)> fbgraphics = GetFBGraphicsWithIndex();
            var modifyOrders = new List<(int[] Order, Block fb)>();
            var modifyZOrders = new List<(int[] order, BaseElement el)>();
            foreach (var oriData in beforeOrders)
            {
                int oriZIndex = oriData.Value - 1;
                int nowZIndex = oriData.Key.ExecutionOrderId - 1;
                modifyOrders.Add(new(new[] { oriZIndex, nowZIndex }, oriData.Key));
                modifyZOrders.Add((order: new[] { fbgraphics[oriZIndex].indx, fbgraphics[nowZIndex].indx }, el: fbgraphics[oriZIndex].fb));

            }
            if (_undoList.IsAllowedToAddUndo)
            {
                _undoList.AddUndo(new CAVUndoExecutionOrder(_cfcWorkSheet.CfcBlockList, modifyOrders));
            }
            // The group closes before the designer elements are moved; that move isn't recorded in
            // the undo list here.
            if (_undoList.IsAllowedToAddUndo)
            {
                _undoList.StopUndoGroup();
            }

            _cfcGraphicControl.Designer.Document.Elements.MoveOrderItems(new UndoZOrderIterator<BaseElement>(modifyZOrders));
            _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.All, true);

            UpdateButtonStatus();
            ICommponentDataChangedMethod blockOrderChangedEvent = _cfcWorkSheet.ProgramModified;
            if (blockOrderChangedEvent != null && blockOrderChangedEvent != null)
            {
                blockOrderChangedEvent.InformApplicationDataChanged(new CfcBlockTopologyOrderAction());
            }
        }

        /// <summary>
        /// For an output pin, candidates are the unconnected inputs of every block, plus
        /// unconnected output-variable pins when the pin belongs to a block. For an input pin,
        /// candidates are every block output whether connected or not, plus input-variable pins
        /// when the pin belongs to a block. The pin's own block is not excluded. A ConcurrentBag
        /// holds the results because Parallel.ForEach adds from several threads, so their order is
        /// unspecified.
        /// </summary>
        public ConcurrentBag<CAVPinGraphic> GetAvailableCAVPinGraphicList(CAVPinGraphic pinGraphic)
        {
            //獲取所有未發生關聯性的連接器
            var availablePinGraphicList = new ConcurrentBag<CAVPinGraphic>();
            if (pinGraphic is CAVOutPinGraphic)
            {
                Parallel.ForEach(_cfcGraphicControl.Designer.Document.Elements.OfType<CAVFBGraphic>(), fbGraphic =>
                {
                    foreach (BlockInVariable input in fbGraphic.Block.InputVariables)
                    {
                        if (!input.ConnectionList.Any())
                        {
                            // Item1 of the block's variable dictionary entry is the pin graphic
                            // for that variable.
                            availablePinGraphicList.Add(fbGraphic.BlockVariableDictionary[input].Item1);
                        }
                    }
                });
                if (pinGraphic.Parent is CAVFBGraphic)
                {
                    Parallel.ForEach(_cfcGraphicControl.Designer.Document.Elements.OfType<CAVVariableOutGraphic>(), variableOutGraphic =>
                    {
                        if (!variableOutGraphic.OutVariable.ConnectionList.Any())
                        {
                            availablePinGraphicList.Add(variableOutGraphic.CAVVariableInPinGraphic);
                        }
                    });
                }
            }
            else
            {
                Parallel.ForEach(_cfcGraphicControl.Designer.Document.Elements.OfType<CAVFBGraphic>(), fbGraphic =>
                {
                    foreach (var output in fbGraphic.Block.OutputVariables)
                    {
                        availablePinGraphicList.Add(fbGraphic.BlockVariableDictionary[output].Item1);
                    }
                });
                if (pinGraphic.Parent is CAVFBGraphic)
                {
                    Parallel.ForEach(_cfcGraphicControl.Designer.Document.Elements.OfType<CAVVariableInGraphic>(), variableInGraphic =>
                    {
                        availablePinGraphicList.Add(variableInGraphic.CAVVariableOutPinGraphic);
                    });
                }
            }
            return availablePinGraphicList;
        }

        internal void ResetGraphicControl(CfcGraphicControl control)
        {
            // The new control replaces the old one before its events are registered and before
            // Init adds elements to its document.
            _cfcGraphicControl = control;
            RegisterDesignerEvent();
            Init(_cfcWorkSheet);
            UpdateButtonStatus();
        }

        private void Init(CFCWorkSheetEx cfcWorkSheet)
        {
            // Recording is stopped so building graphics doesn't create undo entries. It is only
            // restarted at the end, so an exception in between leaves recording off.
            _undoList.StopRecording();

            // Comments are added first, then variables, then blocks; variable graphics are in the
            // document before any block links are added.
            foreach (Comment cfcCmt in cfcWorkSheet.CfcCommentList)
            {
                CAVCommentGraphic cmtGraphic = new(cfcCmt, _gParam, _undoList, this);
                _cfcGraphicControl.Designer.Document.AddElement(cmtGraphic);
            }
            foreach (IFBDObject cfcVariable in cfcWorkSheet.CfcVariableList)
            {
                CAVVariableGraphic variableGraphic;
                if (cfcVariable is InVariable inVariable)
                {
                    variableGraphic = new CAVVariableInGraphic(inVariable, _gParam, _undoList, this);
                    // The controller subscribes to each variable's connection list so later link
                    // changes reach ConnectionList_CollectionChanged.
                    inVariable.ConnectionList.CollectionChanged += ConnectionList_CollectionChanged;
                }
                else if (cfcVariable is OutVariable outVariable)
                {
                    variableGraphic = new CAVVariableOutGraphic(outVariable, _gParam, _undoList, this);
                    outVariable.ConnectionList.CollectionChanged += ConnectionList_CollectionChanged;
                }
                else
                {
                    // Variables that are neither input nor output kinds get no graphic and no
                    // subscription.
                    continue;
                }
                _cfcGraphicControl.Designer.Document.AddElement(variableGraphic);
            }
            foreach (Block cfcBlock in cfcWorkSheet.CfcBlockList)
            {
                CAVFBGraphic fbGraphic = new(cfcBlock, _gParam, _undoList, this);
                _cfcGraphicControl.Designer.Document.AddElement(fbGraphic);

                foreach (BlockInVariable bInVar in cfcBlock.InputVariables)
                {
                    foreach (IPinBase pinBase in bInVar.ConnectionList)
                    {
                        // A link is requested for each connection on each input and each output of
                        // the block.
                        AddLinkByConnectionList(pinBase, bInVar.ConnectionList);
                    }
                    bInVar.ConnectionList.CollectionChanged += ConnectionList_CollectionChanged;
                }

                foreach (BlockOutVariable bOutVar in cfcBlock.OutputVariables)
                {
                    foreach (IPinBase pinBase in bOutVar.ConnectionList)
                    {
                        AddLinkByConnectionList(pinBase, bOutVar.ConnectionList);
                    }
                    bOutVar.ConnectionList.CollectionChanged += ConnectionList_CollectionChanged;
                }

                // Subscribing to the block's input and output collections routes pin additions and
                // removals to Variables_CollectionChanged.
                cfcBlock.InputVariables.CollectionChanged += Variables_CollectionChanged;
                cfcBlock.OutputVariables.CollectionChanged += Variables_CollectionChanged;
            }

            _undoList.StartRecording();
        }
    }
}
