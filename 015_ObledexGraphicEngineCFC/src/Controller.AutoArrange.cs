/*
 * Lays out every function block, variable and comment of the CFC worksheet on the canvas, zooms to
 * fit, applies the options dialog, and moves selected blocks one step earlier or later in
 * execution order. Auto-arrange walks the block list, and from each block not yet placed it grows
 * a group through its pin connections, putting downstream elements to the right and sources to the
 * left. Groups are stacked downward through a shared lowest-bottom value, and a group is shifted
 * right as a whole if it spills past the left margin. Moves and reorders are recorded in the undo
 * list when it allows it, and the change is then reported to the program's application data.
 */
using Obledex.GraphicEngine.CFC.UndoManager;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dalssoft.DiagramNet;
using Obledex.GraphicEngine.CFC.UiComponent;
using SolsaVel.Programming.CFC;
using SolsaVel.Programming.CFC.DataChangedAction;
using SolsaVel.Programming.CFC.EditorParameter;
using SolsaVel.Programming.CFC.GraphicObject;
using SolsaVel.Programming.CFC.UndoManager;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Interface;
using Color = System.Drawing.Color;

namespace Obledex.GraphicEngine.CFC
{
    public partial class Controller : SolsaVel.Common.Utility.PropertyObservable, IGraphicParent, IDisposable
    {
        //---------------------------------------------------------------------
        public void ToolAutoArrange()
        {
            // Positions come in grid units from GraphicParameters.GridSize; with a grid of 10 the
            // horizontal gap between linked elements is 60, the vertical gap between stacked
            // elements is 30, and the left margin groups are pushed back to is 70.
            ResetInitialState();

            // Execution order is recomputed from data flow only in automatic data-flow mode, and
            // before any position is changed.
            if (_cfcWorkSheet.EditorParameters.OrderMode.Equals(OrderMode.AutoDataFlow))
            {
                _cfcWorkSheet.AutoOrder();
            }

            // Ids of elements already positioned; this keeps an element reached through several
            // connections, or a block met again in the outer scan, from being placed twice.
            HashSet<Guid> layoutOverList = new HashSet<Guid>(); // check guid for arrange
            // Bounding rectangles of the columns used by the current group; it is cleared when a
            // group finishes, so collision checks happen only within one group, while groups are
            // kept apart by maxLevelHeight.
            var alreadyOccupySpaceMap = new List<Rectangle>();
            // Elements placed in the current group, kept so the whole group can be moved right
            // together if any of them ended left of the margin.
            var mayBeNeedToShiftList = new List<BaseGraphObject>();

            // Lowest bottom edge reached by anything placed so far; it only ever grows, and each
            // new group or leftover variable or comment starts below it.
            int maxLevelHeight = 0;
            int xGap = GraphicParameters.GridSize * 6;
            // Negative offset: an input source is placed so its right edge sits this far left of
            // the block it feeds.
            int xBackGap = -GraphicParameters.GridSize * 6;
            int downOffset = GraphicParameters.GridSize * 3;
            int rightOffset = GraphicParameters.GridSize * 7;

            // Pushes a candidate rectangle down until it clears each column it horizontally
            // overlaps, merges it into those columns, or starts a new column when it overlaps
            // none. Example with downOffset 30: a 40-high candidate at Y 0 overlapping a column
            // covering Y 0 to 100 moves to Y 130, and the column grows to cover Y 0 to 170.
            Rectangle GetNextFreeSpace(Rectangle nowRectangle)
            {
                bool IsXpositionOccupied = false;
                for (int i = 0; i < alreadyOccupySpaceMap.Count; i++)
                {
                    // The test is on the candidate's left edge first. If that edge lies outside
                    // the column, the candidate still counts as overlapping unless it lies wholly
                    // left of the column or wholly right of it.
                    if (nowRectangle.X < alreadyOccupySpaceMap[i].X || nowRectangle.X > alreadyOccupySpaceMap[i].X + alreadyOccupySpaceMap[i].Width)
                    {
                        if (nowRectangle.X + nowRectangle.Width < alreadyOccupySpaceMap[i].X)
                        {
                            continue;
                        }

                        if (nowRectangle.X > alreadyOccupySpaceMap[i].X + alreadyOccupySpaceMap[i].Width)
                        {
                            continue;
                        }
                    }

                    // Reached only when the candidate shares some horizontal span with this
                    // column, touching edges included.
                    IsXpositionOccupied = true;

                    // Y only moves down here; a candidate already below the column's bottom keeps
                    // its position.
                    if (nowRectangle.Y < alreadyOccupySpaceMap[i].Y + alreadyOccupySpaceMap[i].Height)
                    {
                        nowRectangle.Y = alreadyOccupySpaceMap[i].Y + alreadyOccupySpaceMap[i].Height + downOffset;
                    }

                    // The column grows to cover the candidate, so later candidates in the same
                    // column are stacked under it.
                    alreadyOccupySpaceMap[i] = Rectangle.Union(alreadyOccupySpaceMap[i], nowRectangle);

                    if (maxLevelHeight < alreadyOccupySpaceMap[i].Y + alreadyOccupySpaceMap[i].Height)
                    {
                        maxLevelHeight = alreadyOccupySpaceMap[i].Y + alreadyOccupySpaceMap[i].Height;
                    }
                }

                // A candidate that overlaps no column starts a new one and is returned unchanged.
                if (!IsXpositionOccupied)
                {
                    Rectangle newRect = new Rectangle(nowRectangle.X, nowRectangle.Y, nowRectangle.Width, nowRectangle.Height);
                    alreadyOccupySpaceMap.Add(newRect);

                    if (maxLevelHeight < newRect.Y + newRect.Height)
                    {
                        maxLevelHeight = newRect.Y + newRect.Height;
                    }
                }

                return nowRectangle;
            }

            // Returns the start point for a new group or leftover element: kept if already at or
            // below everything placed, otherwise moved downOffset under maxLevelHeight. With
            // maxLevelHeight 300 and downOffset 30, (70, 30) becomes (70, 330); X is never
            // changed.
            Point GetNextFreeLevelSpace(Point nowPoint)
            {
                if (nowPoint.Y >= maxLevelHeight)
                {
                    maxLevelHeight = nowPoint.Y;
                    return nowPoint;
                }
                else
                {
                    return new Point(nowPoint.X, maxLevelHeight + downOffset);
                }
            }

            // Moves every element of the current group right by the same distance, recording an
            // undo move for each, so the group keeps its internal layout.
            void NeedToShift(int shiftXDistance)
            {
                foreach (var ao in mayBeNeedToShiftList)
                {
                    if (_undoList.IsAllowedToAddUndo)
                    {
                        _undoList.AddUndo(new CAVUndoMove(ao));
                    }

                    ao.GraphPosition = new Position(ao.GraphPosition.X + shiftXDistance, ao.GraphPosition.Y);
                }
            }

            // Smallest X in the current group; int.MaxValue means nothing has been placed since
            // the last reset.
            int ProcessMinX = int.MaxValue;

            ClearSelection();

            // The undo group opened here is stopped only after the last placement, so all the move
            // records of this run belong to it.
            if (_undoList.IsAllowedToAddUndo)
            {
                _undoList.StartUndoGroup();
            }

            ToolOrderDataFlow(false);

            // Groups start at the left margin, three grid units from the top; ProcessPoint keeps
            // this X for the whole run and only its Y moves down.
            Point ProcessPoint = new Point(rightOffset, GraphicParameters.GridSize * 3);

            // LeftCalcQueue holds elements to place next, OutputCalcQueue holds further input
            // sources taken only once LeftCalcQueue is empty, and PastePositionData holds a new
            // group's seed block with its start point.
            Queue<(BaseGraphObject, Point)> LeftCalcQueue = new Queue<(BaseGraphObject, Point)>();
            Queue<(BaseGraphObject, Point)> OutputCalcQueue = new Queue<(BaseGraphObject, Point)>();
            Queue<(BaseGraphObject, Point)> PastePositionData = new Queue<(BaseGraphObject, Point)>();

            int idx;

            // Each pass seeds at most one group from the block list, in list order; a block
            // already placed in an earlier group adds no seed, and that pass ends at once.
            for (idx = 0; PastePositionData.Count > 0 || idx < _cfcWorkSheet.CfcBlockList.Count; idx++)
            {
                if (idx < _cfcWorkSheet.CfcBlockList.Count && !layoutOverList.Contains(_cfcWorkSheet.CfcBlockList[idx].GlobalId))
                {
                    ProcessPoint = GetNextFreeLevelSpace(ProcessPoint);
                    PastePositionData.Enqueue((_cfcWorkSheet.CfcBlockList[idx], ProcessPoint));
                }

                // The seed is taken only on the first turn of the inner loop; after that, the
                // queues filled from it are drained.
                bool FirstProcess = true;
                mayBeNeedToShiftList.Clear();
                while (true) // using break to exit in the middle
                {
                    (BaseGraphObject Ele, Point PasteRefPt) TempValue;
                    if (PastePositionData.Count > 0 && FirstProcess)
                    {
                        FirstProcess = false; //let leftside function process first
                        TempValue = PastePositionData.Dequeue();
                        TempValue.PasteRefPt = GetNextFreeLevelSpace(TempValue.PasteRefPt);
                    }
                    else if (LeftCalcQueue.Count > 0)
                    {
                        TempValue = LeftCalcQueue.Dequeue();
                    }
                    else if (OutputCalcQueue.Count > 0)
                    {
                        TempValue = OutputCalcQueue.Dequeue();
                    }
                    else // no any item in queue => leave this loop
                    {
                        // The group is complete: its column map is dropped so the next group is
                        // checked only against maxLevelHeight.
                        alreadyOccupySpaceMap.Clear();

                        // A group whose leftmost element is at or right of the margin stays put;
                        // ProcessMinX is not reset then and carries into the next group's minimum.
                        if (ProcessMinX >= rightOffset) // process finish, exit loop
                        {
                            break;
                        }
                        else //process need to shift
                        {
                            // Example with rightOffset 70: if an input source landed at X -40,
                            // every element of the group moves right by 110, bringing that source
                            // to 70.
                            NeedToShift(rightOffset - ProcessMinX);
                            mayBeNeedToShiftList.Clear();
                            ProcessMinX = int.MaxValue;
                            break;
                        }
                    }

                    // An element can be queued several times from different pins before it is
                    // placed; only the first dequeue places it.
                    if (layoutOverList.Contains(TempValue.Ele.GlobalId))
                    {
                        continue; //already process finish
                    }
                    else // start processing again
                    {
                        layoutOverList.Add(TempValue.Ele.GlobalId);
                        mayBeNeedToShiftList.Add(TempValue.Ele);
                        // The queued point is only a starting wish; the returned rectangle may be
                        // lower to avoid columns of the same group.
                        Rectangle po = GetNextFreeSpace(new Rectangle(TempValue.PasteRefPt.X, TempValue.PasteRefPt.Y, TempValue.Ele.Width, TempValue.Ele.Height));
                        
                        if (_undoList.IsAllowedToAddUndo)
                        {
                            _undoList.AddUndo(new CAVUndoMove(TempValue.Ele));
                        }

                        TempValue.Ele.GraphPosition = new Position(po.X, po.Y);

                        if (ProcessMinX > po.X)
                        {
                            //is need to update X minimum position
                            ProcessMinX = po.X;
                        }

                        // Blocks fan out both ways: elements on output connections go to the right
                        // at the same Y, and sources on input connections go to the left, each
                        // queued only if not yet placed.
                        if (TempValue.Ele is Block objectBlock)
                        {
                            //perform input correspond
                            bool IsFirstInput = true;

                            //perform output correspond
                            foreach (BlockOutVariable Outvar in objectBlock.OutputVariables)
                            {
                                foreach (IPinBase item in Outvar.ConnectionList)
                                {
                                    if (!layoutOverList.Contains(item.Parent.GlobalId))
                                    {
                                        // Target X is this block's right edge plus xGap; a block
                                        // at X 70 and 100 wide with grid 10 gives 230.
                                        LeftCalcQueue.Enqueue((item.Parent, new Point((TempValue.Ele.GraphPosition.X + (TempValue.Ele.Width) + xGap), TempValue.Ele.GraphPosition.Y)));
                                        IsFirstInput = false;
                                    }
                                }
                            }

                            // The offset never changes, so every input source is aimed with its
                            // right edge at the same point and the same Y, and they are separated
                            // only by the column stacking in GetNextFreeSpace.
                            int lastInputProcessY = xBackGap;

                            foreach (BlockInVariable item in objectBlock.InputVariables)
                            {
                                foreach (IPinBase conn in item.ConnectionList)
                                {
                                    if (!layoutOverList.Contains(conn.Parent.GlobalId))
                                    {
                                        // Only when no output target was queued does the first
                                        // input source go to LeftCalcQueue; every other source
                                        // waits in OutputCalcQueue until LeftCalcQueue is empty.
                                        if (IsFirstInput)
                                        {
                                            // X is the block's left edge minus six grid units
                                            // minus the source's width: a block at X 70 with grid
                                            // 10 and a 50-wide source gives -40, which later
                                            // triggers the group shift.
                                            LeftCalcQueue.Enqueue((conn.Parent, new Point(TempValue.Ele.GraphPosition.X + lastInputProcessY - conn.Parent.Width, TempValue.Ele.GraphPosition.Y)));
                                            IsFirstInput = false;
                                        }
                                        else //special rule for correspond input variable(fb & fb line layout)
                                        {
                                            OutputCalcQueue.Enqueue((conn.Parent, new Point(TempValue.Ele.GraphPosition.X + lastInputProcessY - conn.Parent.Width, TempValue.Ele.GraphPosition.Y)));
                                        }
                                    }
                                }
                            }
                        }
                        else if (TempValue.Ele is InVariable inVariable)
                        {
                            // Each unplaced element connected to an input variable is queued to
                            // the right of it at the same Y.
                            foreach (IPinBase item in inVariable.ConnectionList)
                            {
                                if (!layoutOverList.Contains(item.Parent.GlobalId))
                                {
                                    LeftCalcQueue.Enqueue((item.Parent, new Point(TempValue.Ele.GraphPosition.X + TempValue.Ele.Width + xGap, TempValue.Ele.GraphPosition.Y)));
                                }
                            }
                        }
                    }
                }
            }

            // Variables not reached through any block are stacked one under another at the left
            // margin, below everything placed so far.
            for (int i = 0; i < _cfcWorkSheet.CfcVariableList.Count; i++)
            {
                if (!layoutOverList.Contains(_cfcWorkSheet.CfcVariableList[i].GlobalId))
                {
                    ProcessPoint = GetNextFreeLevelSpace(ProcessPoint);
                    Rectangle po = GetNextFreeSpace(new Rectangle(ProcessPoint.X, ProcessPoint.Y, _cfcWorkSheet.CfcVariableList[i].Width, _cfcWorkSheet.CfcVariableList[i].Height));

                    if (_undoList.IsAllowedToAddUndo)
                    {
                        _undoList.AddUndo(new CAVUndoMove(_cfcWorkSheet.CfcVariableList[i]));
                    }

                    _cfcWorkSheet.CfcVariableList[i].GraphPosition = new Position(po.X, po.Y);
                }
            }

            // Comments not yet placed are stacked the same way after the variables, so they end up
            // below them.
            for (int i = 0; i < _cfcWorkSheet.CfcCommentList.Count; i++)
            {
                if (!layoutOverList.Contains(_cfcWorkSheet.CfcCommentList[i].GlobalId))
                {
                    ProcessPoint = GetNextFreeLevelSpace(ProcessPoint);
                    Rectangle po = GetNextFreeSpace(new Rectangle(ProcessPoint.X, ProcessPoint.Y, _cfcWorkSheet.CfcCommentList[i].Width, _cfcWorkSheet.CfcCommentList[i].Height));

                    if (_undoList.IsAllowedToAddUndo)
                    {
                        _undoList.AddUndo(new CAVUndoMove(_cfcWorkSheet.CfcCommentList[i]));
                    }

                    _cfcWorkSheet.CfcCommentList[i].GraphPosition = new Position(po.X, po.Y);
                }
            }

            _cfcGraphicControl.Designer.ScrollToZeroPoint();

            if (_undoList.IsAllowedToAddUndo)
            {
                _undoList.StopUndoGroup(true);
            }

            // Every graphic's HasUndoMove flag is reset after the undo group is stopped.
            foreach (var element in _cfcGraphicControl.Designer.Document.Elements)
            {
                if (element is CAVGraphicBase IsMove)
                {
                    IsMove.HasUndoMove = false;
                }
            }

            _cfcGraphicControl.Designer.RequireRedraw(Designer.RedrawObject.All, true);
            _cfcGraphicControl.Designer.UpdateAutoScrollMinSize();

            var applicationData = _cfcWorkSheet.ProgramModified;

            // The change is reported only when ProgramModified is set; a null value skips it.
            applicationData?.InformApplicationDataChanged(new CfcAutoRangeAction());

            UpdateButtonStatus();
        }

        /// <summary>
        /// 自動縮放
        /// </summary>
        public void ToolAutoZoom()
        {
            ResetInitialState();
            // The designer returns a fraction; Convert.ToInt32 rounds it to the nearest whole
            // percent, so 1.25 becomes 125.
            float zoom = _cfcGraphicControl.Designer.GetAutoZoomRatio();
            ZoomPercent = Convert.ToInt32(zoom * 100F);
            OnZooming();
        }

        /// <summary>
        /// Set cfc option like define control parameters
        /// </summary>
        public void ToolOption()
        {
            // The view model is built from this controller, and its values are read back only when
            // the dialog closes with OK; any other result leaves the settings untouched.
            var dialogViewModel = new Dialog.XtraForm_CfcOptions_ViewModel(this);
            var ui = new Dialog.XtraForm_CfcOptions(dialogViewModel);
            if (ui.ShowDialog() == DialogResult.OK)
            {
                EditOrderMode = PelreLin.Component.Common.Utils.EnumHelper<OrderMode>.Parse(dialogViewModel.VmComboPar_ExecutionOrder.CurrentValue.Index);

                IsDisplayOutVariableExecutionOrderId = dialogViewModel.VmCheckBox_DisplayOutVarOrder.Checked;
                _cfcGraphicControl.Designer.RequireRedraw(Designer.RedrawObject.All, true);

                // Both histories are emptied after an options change, so no earlier edit can be
                // undone across it.
                WorkSheet.UndoList.ClearRedo();
                WorkSheet.UndoList.ClearUndo();
            }
        }

        /// <summary>
        /// Move select blocks up execute order one order(to minus eid)
        /// </summary>
        public void ToolOrderUp()
        {
            ResetInitialState();

            if (!_cfcGraphicControl.Designer.Document.SelectedElements.Any())
            {
                return;
            }

            // When IsOutVarCanOrder holds, output variables are reordered instead and blocks are
            // not touched.
            if (IsOutVarCanOrder())
            {
                ToolOrder_OutVar(true);
                return;
            }

            // Only function block graphics take part; other selected elements are ignored.
            var selectedBlockCollection = _cfcGraphicControl.Designer.Document.SelectedElements.OfType<CAVFBGraphic>().ToList();
            var blockCount = selectedBlockCollection.Count;

            if (blockCount == 0)
            {
                return;
            }

            // Sorted ascending, the lowest selected id comes first; if it is already 1 the whole
            // request is refused and no selected block moves.
            var orderedSelectedBlockCollection = selectedBlockCollection.OrderBy(x => x.Block.ExecutionOrderId);
            var first = orderedSelectedBlockCollection.First();
            if (first.Block.ExecutionOrderId == 1)
            {
                return;
            }

            var allFBs = GetFBGraphicsWithIndex();

            var undoData = new List<(int[], Block)>(blockCount);
            var moves = new List<(int[], BaseElement)>(blockCount);

            foreach (var selectedElem in orderedSelectedBlockCollection)
            {
                // Execution ids are used as 1-based positions in CfcBlockList, so id n sits at
                // index n-1. Example: selected ids 3 and 5 give the pairs (2,1) and (4,3), lowest
                // first.
                int index = selectedElem.Block.ExecutionOrderId - 1; // exeOrderId -1 = index
                int preIndex = selectedElem.Block.ExecutionOrderId - 2;

                undoData.Add((new[] { index, preIndex }, _cfcWorkSheet.CfcBlockList[index]));
                // The drawing-order positions come from GetFBGraphicsWithIndex at the same list
                // indexes, so Document.Elements and CfcBlockList are changed with matching pairs.
                moves.Add((new[] { allFBs[index].Item2, allFBs[preIndex].Item2 }, (BaseElement)allFBs[index].Item1));
            }

            if (_undoList.IsAllowedToAddUndo)
            {
                // The undo entry is added before either list is changed and holds the same pairs
                // as the move.
                _undoList.AddUndo(new CAVUndoExecutionOrder(_cfcWorkSheet.CfcBlockList, undoData));
            }

            _cfcGraphicControl.Designer.Document.Elements.MoveOrderItems(new UndoZOrderIterator<BaseElement>(moves));
            _cfcWorkSheet.CfcBlockList.MoveItems(new UndoZOrderIterator<Block>(undoData));

            _cfcGraphicControl.Designer.RequireRedraw(Designer.RedrawObject.All, true);

            UpdateButtonStatus();

            var applicationData = _cfcWorkSheet.ProgramModified;

            applicationData?.InformApplicationDataChanged(new CfcBlockOrderUpAction());
        }

        /// <summary>
        /// Move select blocks down execute order one order(to plus eId)
        /// </summary>
        public void ToolOrderDown()
        {
            ResetInitialState();

            if (!_cfcGraphicControl.Designer.Document.SelectedElements.Any())
            {
                return;
            }

            if (IsOutVarCanOrder())
            {
                ToolOrder_OutVar(false);
                return;
            }

            var selectedBlockCollection = _cfcGraphicControl.Designer.Document.SelectedElements.OfType<CAVFBGraphic>().ToList();
            var blockCount = selectedBlockCollection.Count;
            if (blockCount == 0)
            {
                return;
            }

            // Sorted descending, the highest selected id comes first; if it equals the id of the
            // last block in CfcBlockList, no selected block moves.
            var orderedSelectedBlockCollection = selectedBlockCollection.OrderByDescending(x => x.Block.ExecutionOrderId);
            var first = orderedSelectedBlockCollection.First();

            if (first.Block.ExecutionOrderId == _cfcWorkSheet.CfcBlockList.Last().ExecutionOrderId)
            {
                return;
            }

            var allFBs = GetFBGraphicsWithIndex();

            var undoData = new List<(int[], Block)>(blockCount);
            var moves = new List<(int[], BaseElement)>(blockCount);

            foreach (var selectedElem in orderedSelectedBlockCollection)
            {
                // Example: selected ids 4 and 2 give the pairs (3,4) then (1,2), highest first.
                int index = selectedElem.Block.ExecutionOrderId - 1; // exeOrderId -1 = index
                int postIndex = selectedElem.Block.ExecutionOrderId;

                undoData.Add((new[] { index, postIndex }, _cfcWorkSheet.CfcBlockList[index]));
                moves.Add((new[] { allFBs[index].Item2, allFBs[postIndex].Item2 }, (BaseElement)allFBs[index].Item1));
            }

            if (_undoList.IsAllowedToAddUndo)
            {
                _undoList.AddUndo(new CAVUndoExecutionOrder(_cfcWorkSheet.CfcBlockList, undoData));
            }

            _cfcGraphicControl.Designer.Document.Elements.MoveOrderItems(new UndoZOrderIterator<BaseElement>(moves));

            _cfcWorkSheet.CfcBlockList.MoveItems(new UndoZOrderIterator<Block>(undoData));
            _cfcGraphicControl.Designer.RequireRedraw(Designer.RedrawObject.All, true);

            UpdateButtonStatus();

            var applicationData = _cfcWorkSheet.ProgramModified;

            applicationData?.InformApplicationDataChanged(new CfcBlockOrderDownAction());
        }
    }
}
