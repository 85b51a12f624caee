/*
 * Keeps the diagram designer's elements in step with the worksheet's comment, variable and block
 * collections by reacting to their CollectionChanged events. On Add, each handler builds the
 * matching graphic and puts it into the designer document. It pushes an undo entry when the undo
 * list allows it, then selects the new graphics as one group. On Remove, it finds the graphic
 * whose model is the removed item, pushes an undo entry, then deletes and disposes the graphic.
 * The variable and block handlers also attach ConnectionList_CollectionChanged and
 * Variables_CollectionChanged on add and detach them on removal, so later pin and connection edits
 * reach the controller only while the model is on the sheet. Only Add and Remove actions are
 * handled; Replace, Move and Reset events fall through with no effect.
 */
using Obledex.GraphicEngine.CFC.UndoManager;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using DevExpress.Utils.Extensions;
using Dalssoft.DiagramNet;
using Obledex.GraphicEngine.CFC.UiComponent;
using SolsaVel.Common.Utility;
using SolsaVel.Programming.CFC;
using SolsaVel.Programming.CFC.GraphicObject;
using SolsaVel.Programming.CFC.UndoManager;

namespace Obledex.GraphicEngine.CFC
{
    /// <summary>
    /// CFC編輯器
    /// </summary>
    public partial class Controller : PropertyObservable, IGraphicParent, IDisposable
    {
        /// <summary>
        /// Mirrors the worksheet comment list; undo entries here are created with index -1, not the
        /// event's starting index.
        /// </summary>
        private void CfcCommentList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Graphics made in this event are gathered so they can be selected together after
                // the loop.
                LinkedList<BaseElement> newElementList = new LinkedList<BaseElement>();

                // The foreach cast throws InvalidCastException if NewItems holds anything that is
                // not a Comment.
                foreach (Comment item in e.NewItems)
                {
                    var graphic = new CAVCommentGraphic(item, _gParam, _undoList, this);

                    _cfcGraphicControl.Designer.Document.AddElement(graphic);

                    // When IsAllowedToAddUndo is false the graphic is still added; only the undo
                    // entry is left out.
                    if (_undoList.IsAllowedToAddUndo)
                    {
                        _undoList.AddUndo(new CAVUndoAddItem<Comment>(_cfcWorkSheet.CfcCommentList, item, -1));
                    }
                    newElementList.AddLast(graphic);
                }

                // Skips the selection call when no graphic was created, for example when NewItems
                // is empty.
                if (newElementList.Any())
                {
                    _cfcGraphicControl.Designer.Document.AddSelectElements(newElementList);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Each removed comment triggers a linear scan of the document elements, so removal
                // costs removed items times element count.
                foreach (Comment item in e.OldItems)
                {
                    for (var i = 0; i < _cfcGraphicControl.Designer.Document.Elements.Count; i++)
                    {
                        var graphic = _cfcGraphicControl.Designer.Document.Elements[i] as CAVCommentGraphic;

                        if (graphic != null && graphic.Comment == item)
                        {
                            if (_undoList.IsAllowedToAddUndo)
                            {
                                _undoList.AddUndo(new CAVUndoRemoveItem<Comment>(_cfcWorkSheet.CfcCommentList, item, -1));
                            }

                            // The undo entry is pushed first, and the element is deleted from the
                            // document before Dispose, so the document never holds a disposed
                            // graphic.
                            _cfcGraphicControl.Designer.Document.DeleteElement(graphic);

                            graphic.Dispose();

                            // Stops at the first match, so at most one graphic is removed per
                            // comment; it also ends the loop right after the element list has
                            // shrunk.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the variable list; OfType drops items that are not IFBDObject, and the else
        /// branch skips objects that are neither InVariable nor OutVariable.
        /// </summary>
        void CfcVariableList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                LinkedList<BaseElement> newElementList = new LinkedList<BaseElement>();

                foreach (var item in e.NewItems.OfType<IFBDObject>())
                {
                    CAVVariableGraphic graphic;
                    
                    var inVariable = item as InVariable;

                    if (inVariable != null)
                    {
                        graphic = new CAVVariableInGraphic(inVariable, _gParam, _undoList, this);
                        // Attaching to the variable's own connection list lets
                        // ConnectionList_CollectionChanged react when connections are added or
                        // removed later.
                        inVariable.ConnectionList.CollectionChanged += ConnectionList_CollectionChanged;
                    }
                    else
                    {
                        var outVariable = item as OutVariable;

                        if (outVariable == null)
                        {
                            // Such items get no graphic, no undo entry and no subscription, and
                            // are left out of the selection.
                            continue;
                        }

                        graphic = new CAVVariableOutGraphic(outVariable, _gParam, _undoList, this);
                        outVariable.ConnectionList.CollectionChanged += ConnectionList_CollectionChanged;
                    }

                    _cfcGraphicControl.Designer.Document.AddElement(graphic);

                    if (_undoList.IsAllowedToAddUndo)
                    {
                        _undoList.AddUndo(new CAVUndoAddItem<IFBDObject>(_cfcWorkSheet.CfcVariableList, item, -1));
                    }

                    newElementList.AddLast(graphic);
                }

                if (newElementList.Any())
                {
                    _cfcGraphicControl.Designer.Document.AddSelectElements(newElementList);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Each element is tested against both the input and the output graphic type, since
                // either may hold the removed item.
                foreach (var item in e.OldItems.OfType<IFBDObject>())
                {
                    for (var i = 0; i < _cfcGraphicControl.Designer.Document.Elements.Count; i++)
                    {
                        var inVariableGraphic = _cfcGraphicControl.Designer.Document.Elements[i] as CAVVariableInGraphic;

                        if (inVariableGraphic != null && inVariableGraphic.InVariable == item)
                        {
                            // RemoveConnection runs while the connection handler is still
                            // attached, so any change it makes to this variable's list still
                            // reaches ConnectionList_CollectionChanged.
                            RemoveConnection(inVariableGraphic.InVariable);

                            if (_undoList.IsAllowedToAddUndo)
                            {
                                _undoList.AddUndo(new CAVUndoRemoveItem<IFBDObject>(_cfcWorkSheet.CfcVariableList, item, -1));
                            }

                            // Detaching stops the removed variable from calling back into this
                            // controller.
                            inVariableGraphic.InVariable.ConnectionList.CollectionChanged -= ConnectionList_CollectionChanged;

                            _cfcGraphicControl.Designer.Document.DeleteElement(inVariableGraphic);

                            inVariableGraphic.Dispose();
                            break;
                        }

                        var outVariableGraphic = _cfcGraphicControl.Designer.Document.Elements[i] as CAVVariableOutGraphic;

                        if (outVariableGraphic != null && outVariableGraphic.OutVariable == item)
                        {
                            RemoveConnection(outVariableGraphic.OutVariable);

                            if (_undoList.IsAllowedToAddUndo)
                            {
                                _undoList.AddUndo(new CAVUndoRemoveItem<IFBDObject>(_cfcWorkSheet.CfcVariableList, item, -1));
                            }

                            outVariableGraphic.OutVariable.ConnectionList.CollectionChanged -= ConnectionList_CollectionChanged;

                            _cfcGraphicControl.Designer.Document.DeleteElement(outVariableGraphic);

                            outVariableGraphic.Dispose();
                            break;
                        }
                    }
                }
            }
        }       
        
        /// <summary>
        /// Mirrors the block list. On add, orderId starts at NewStartingIndex and grows by one per
        /// block, so three blocks inserted at index 5 record undo positions 5, 6 and 7.
        /// </summary>
        void CfcBlockList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                LinkedList<BaseElement> newElementList = new LinkedList<BaseElement>();

                var orderId = e.NewStartingIndex;

                foreach (Block block in e.NewItems)
                {
                    // By default the new block graphic goes to the end of the element list.
                    var orgZIndex = _cfcGraphicControl.Designer.Document.Elements.Count;

                    // Finds the first block graphic with a larger ExecutionOrderId and inserts
                    // before it, so block graphics stay ordered by execution order. Other element
                    // types are skipped. For example, with blocks 1 and 3 at element indices 0 and
                    // 2, a new block 2 is inserted at index 2.
                    for (int i = 0; i < _cfcGraphicControl.Designer.Document.Elements.Count; i++)
                    {
                        var graphic = _cfcGraphicControl.Designer.Document.Elements[i] as CAVFBGraphic;

                        if (graphic != null)
                        {
                            if (graphic.Block.ExecutionOrderId > block.ExecutionOrderId)
                            {
                                orgZIndex = i;
                                break;
                            }
                        }
                    }

                    var blockGraphic = new CAVFBGraphic(block, _gParam, _undoList, this);

                    _cfcGraphicControl.Designer.Document.InsertElement(orgZIndex, blockGraphic);

                    // Connections already present on the block's pins are drawn as links right
                    // away; each cPoint is a pin this input is connected to.
                    foreach (BlockVariable variable in block.InputVariables)
                    {
                        foreach (var cPoint in variable.ConnectionList)
                        {
                            AddLinkByConnectionList(cPoint, variable.ConnectionList);

                            if (_undoList.IsAllowedToAddUndo)
                            {
                                // The undo pair is the connected output and this input. For
                                // outputs the order is swapped.
                                _undoList.AddUndo(
                                    CAVUndoAddConnection.GetUndoAdd(cPoint, variable));
                            }
                        }

                        variable.ConnectionList.CollectionChanged += ConnectionList_CollectionChanged;
                    }

                    // Output pins are handled the same way, but the undo pair is built from the
                    // connected pin's side.
                    foreach (BlockVariable variable in block.OutputVariables)
                    {
                        foreach (var cPoint in variable.ConnectionList)
                        {
                            AddLinkByConnectionList(cPoint, variable.ConnectionList);

                            if (_undoList.IsAllowedToAddUndo)
                            {
                                _undoList.AddUndo(
                                    CAVUndoAddConnection.GetUndoAdd(cPoint.ConnectionList.FirstOrDefault(), cPoint));
                            }
                        }

                        variable.ConnectionList.CollectionChanged += ConnectionList_CollectionChanged;
                    }

                    // Watching the pin collections lets Variables_CollectionChanged attach the
                    // connection handler to pins added to the block later.
                    block.InputVariables.CollectionChanged += Variables_CollectionChanged;
                    block.OutputVariables.CollectionChanged += Variables_CollectionChanged;

                    if (_undoList.IsAllowedToAddUndo)
                    {
                        // orderId is the block's index in CfcBlockList as reported by the event.
                        _undoList.AddUndo(new CAVUndoAddItem<Block>(_cfcWorkSheet.CfcBlockList, block, orderId));
                    }
                    newElementList.AddLast(blockGraphic);

                    orderId++;
                }

                if (newElementList.Any())
                {
                    _cfcGraphicControl.Designer.Document.AddSelectElements(newElementList);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // With the extended event args, each block's original index is read from
                // OldStartingIndexList, walked from 0. Otherwise indices are taken as consecutive
                // from OldStartingIndex. For example, plain args with OldStartingIndex 4 and two
                // blocks give 4 and 5; an extended list of [1, 7] gives 1 and 7.
                var args = e as NotifyCollectionChangedEventArgsEx;

                var orderIdIndex = args != null ? 0 : e.OldStartingIndex;

                foreach (Block block in e.OldItems)
                {
                    // Links are removed before the connection handlers are detached, in the same
                    // order as for variables.
                    block.InputVariables.ForEach(x => RemoveConnection(x));
                    block.OutputVariables.ForEach(x => RemoveConnection(x));

                    foreach (BlockVariable variable in block.InputVariables)
                    {
                        variable.ConnectionList.CollectionChanged -= ConnectionList_CollectionChanged;
                    }

                    foreach (BlockVariable variable in block.OutputVariables)
                    {
                        variable.ConnectionList.CollectionChanged -= ConnectionList_CollectionChanged;
                    }

                    // Detaching from the pin collections stops later pin additions on the removed
                    // block from attaching new handlers.
                    block.InputVariables.CollectionChanged -= Variables_CollectionChanged;
                    block.OutputVariables.CollectionChanged -= Variables_CollectionChanged;


                    for (var i = 0; i < _cfcGraphicControl.Designer.Document.Elements.Count; i++)
                    {
                        var graphic = _cfcGraphicControl.Designer.Document.Elements[i] as CAVFBGraphic;

                        if (graphic != null && graphic.Block == block)
                        {
                            if (_undoList.IsAllowedToAddUndo)
                            {
                                if (args != null)
                                {
                                    _undoList.AddUndo(new CAVUndoRemoveItem<Block>(_cfcWorkSheet.CfcBlockList, block, args.OldStartingIndexList[orderIdIndex]));
                                }
                                else
                                {
                                    _undoList.AddUndo(new CAVUndoRemoveItem<Block>(_cfcWorkSheet.CfcBlockList, block, orderIdIndex));
                                }
                            }

                            _cfcGraphicControl.Designer.Document.DeleteElement(graphic);

                            graphic.Dispose();

                            break;
                        }
                    }
                    
                    // Advances for every removed block, even when no graphic matched, so the index
                    // stays aligned with OldItems and OldStartingIndexList.
                    orderIdIndex++;
                }
            }
        }

        /// <summary>
        /// Handles pins added to or removed from a block's input or output list. It attaches or
        /// detaches the connection handler on each pin's ConnectionList, and each item is cast to
        /// IPinBase.
        /// </summary>
        void Variables_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (IPinBase item in e.NewItems)
                {
                    item.ConnectionList.CollectionChanged += ConnectionList_CollectionChanged;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (IPinBase item in e.OldItems)
                {
                    item.ConnectionList.CollectionChanged -= ConnectionList_CollectionChanged;
                }
            }
        }
    }
}
