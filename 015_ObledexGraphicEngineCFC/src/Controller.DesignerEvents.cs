/*
 * Keeps the diagram designer and the CFC worksheet model in step through designer and collection
 * events. Changes to a pin's connection list add or delete the matching link between pin graphics,
 * which are found by scanning the document's elements. Move and paste events open and close groups
 * on _undoList so that one drag or paste undoes as a single step, then report a CfcMoveAction
 * through the worksheet's ProgramModified. Hint events refresh the status shown for the hovered
 * element, and the canvas can be rendered to a bitmap. Start-moving must come before end-moving,
 * since the end handler closes the undo group that the start handler opened.
 */
using Obledex.GraphicEngine.CFC.UndoManager;
using Obledex.GraphicEngine.CFC.UiComponent;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dalssoft.DiagramNet;
using static Dalssoft.DiagramNet.Designer;
using SolsaVel.Common.Utility;
using SolsaVel.Programming.CFC;
using SolsaVel.Programming.CFC.DataChangedAction;
using SolsaVel.Programming.CFC.GraphicObject;
using SolsaVel.Programming.CFC.UndoManager;

namespace Obledex.GraphicEngine.CFC
{
    /// <summary>
    ///=============================================================================================
    ///	畫面顯示邏輯的主要處理程式
    ///=============================================================================================
    ///</summary>
    public partial class Controller : PropertyObservable, IGraphicParent, IDisposable
    {
        #region Event Handler

        /// <summary>
        /// Handles changes to one pin's ConnectionList, where sender is that list and the added or
        /// removed items are the pins on the far side of each connection.
        /// </summary>
        private void ConnectionList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Collects the idle connectors of newly linked pins so that one of them can be
                // selected after an undo that restores pins.
                var needSelectItems = new LinkedList<BaseElement>();

                foreach (IPinBase newItem in e.NewItems)
                {
                    var target = (ObservableCollectionEx<IPinBase>)sender;
                    // The link is drawn only when both pin graphics exist on the canvas and the
                    // designer allows the link; otherwise null comes back and nothing is selected
                    // for this pin.
                    BaseElement addConnector = AddLinkByConnectionList(newItem, target);
                    ConnectorElement addConnectorIdle = null;
                    if (addConnector != null)
                    {
                        // The connector selected is the one on the added pin's own graphic, not
                        // the connector that AddLinkByConnectionList returns.
                        addConnectorIdle = GetPinGraphciByIPinBase(newItem)?.Connectors[0];
                    }

                    // A pin is queued only while an undo is running whose affected items are Pins,
                    // so links added by ordinary editing never change the selection.
                    if (addConnectorIdle == null || !_undoList.IsUndoing ||
                        _undoList.AffectedOfUndoInProgress != AffectedItems.Pins) continue;
                    needSelectItems.AddLast(addConnectorIdle);
                }

                // Only the first queued connector is selected, even when the undo restored several
                // connections.
                if (!_undoList.IsUndoing || !needSelectItems.Any()) return;
                _cfcGraphicControl.Designer.SelectElement(needSelectItems.First.Value, true);
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // For each disconnected pin, finds its graphic by GlobalId, then the graphic that
                // owns the sender list, and deletes the link between them.
                foreach (IPinBase pinBase in e.OldItems)
                {
                    // The same lookup as GetPinGraphciByIPinBase: the first element whose pin
                    // matches the removed pin's GlobalId wins.
                    CAVPinGraphic directPinGraphic = null;
                    foreach (var frontElement in _cfcGraphicControl.Designer.Document.Elements)
                    {
                        if (frontElement is CAVFBGraphic fbGraphic)
                        {
                            // FirstOrDefault on a dictionary returns a default pair with a null
                            // Key when nothing matches, so a null Key means this block does not
                            // hold the pin.
                            var hasPinBase = fbGraphic.BlockVariableDictionary.FirstOrDefault(x => x.Key.GlobalId.Equals(pinBase.GlobalId));
                            if (hasPinBase.Key == null) continue;
                            directPinGraphic = hasPinBase.Value.Item1;
                            break;
                        }

                        if (frontElement is CAVVariableInGraphic variableIn)
                        {
                            if (!variableIn.CAVVariableOutPinGraphic.PinGraphicBase.GlobalId.Equals(pinBase.GlobalId))
                                continue;
                            directPinGraphic = variableIn.CAVVariableOutPinGraphic;
                            break;
                        }

                        if (frontElement is CAVVariableOutGraphic variableOut)
                        {
                            if (!variableOut.CAVVariableInPinGraphic.PinGraphicBase.GlobalId.Equals(pinBase.GlobalId))
                                continue;
                            directPinGraphic = variableOut.CAVVariableInPinGraphic;
                            break;
                        }
                    }

                    // The pin that raised the event is identified by comparing each pin's
                    // ConnectionList with the sender collection itself.
                    CAVPinGraphic frontPinGraphic = null;
                    foreach (var directElement in _cfcGraphicControl.Designer.Document.Elements)
                    {
                        if (directElement is CAVFBGraphic fbGraphic)
                        {
                            var hasPinBase = fbGraphic.BlockVariableDictionary.FirstOrDefault(x => x.Key.ConnectionList.Equals(sender));
                            if (hasPinBase.Key == null) continue;
                            frontPinGraphic = hasPinBase.Value.Item1;
                            break;
                        }

                        if (directElement is CAVVariableInGraphic variableIn)
                        {
                            if (!variableIn.CAVVariableOutPinGraphic.PinGraphicBase.ConnectionList.Equals(sender))
                                continue;
                            frontPinGraphic = variableIn.CAVVariableOutPinGraphic;
                            break;
                        }

                        if (directElement is CAVVariableOutGraphic variableOut)
                        {
                            if (!variableOut.CAVVariableInPinGraphic.PinGraphicBase.ConnectionList.Equals(sender))
                                continue;
                            frontPinGraphic = variableOut.CAVVariableInPinGraphic;
                            break;
                        }
                    }

                    // A link can be stored in either direction depending on which end was the
                    // output pin, so both orders are searched and deleted.
                    var linkElement = _cfcGraphicControl.Designer.Document.Elements.OfType<BaseLinkElement>()
                        .FirstOrDefault(x => x.Connector1 == frontPinGraphic.Connectors[0] && x.Connector2 == directPinGraphic.Connectors[0]);
                    if (linkElement != null)
                    {
                        _cfcGraphicControl.Designer.Document.DeleteLink(linkElement);
                    }

                    // This reverse-direction search uses the same two connectors, with Connector1
                    // and Connector2 swapped.
                    var link2Element = _cfcGraphicControl.Designer.Document.Elements.OfType<BaseLinkElement>()
                        .FirstOrDefault(x =>x.Connector1 == directPinGraphic.Connectors[0] && x.Connector2 == frontPinGraphic.Connectors[0]);
                    if (link2Element != null) _cfcGraphicControl.Designer.Document.DeleteLink(link2Element);
                }
            }
        }

        /// <summary>
        /// 依據IPinBase資訊，回找CAVPinGraphic
        /// </summary>
        /// <param name="pinBase"></param>
        /// <returns></returns>
        private CAVPinGraphic GetPinGraphciByIPinBase(IPinBase pinBase)
        {
            CAVPinGraphic pinGraphic = null;
            // Scans elements in document order and stops at the first match. Function blocks are
            // searched through their BlockVariableDictionary. A variable-in element exposes its
            // out pin and a variable-out element its in pin. Null is returned when no element
            // holds the pin.
            foreach (var baseElement in _cfcGraphicControl.Designer.Document.Elements)
            {
                if (baseElement is CAVFBGraphic fbGraphic)
                {
                    var hasPinBase = fbGraphic.BlockVariableDictionary.FirstOrDefault(x => x.Key.GlobalId.Equals(pinBase.GlobalId));
                    if (hasPinBase.Key == null) continue;
                    pinGraphic = hasPinBase.Value.Item1;
                    break;
                }

                if (baseElement is CAVVariableInGraphic variableIn)
                {
                    if (!variableIn.CAVVariableOutPinGraphic.PinGraphicBase.GlobalId.Equals(pinBase.GlobalId))
                        continue;
                    pinGraphic = variableIn.CAVVariableOutPinGraphic;
                    break;
                }

                if (baseElement is CAVVariableOutGraphic variableOut)
                {
                    if (!variableOut.CAVVariableInPinGraphic.PinGraphicBase.GlobalId.Equals(pinBase.GlobalId))
                        continue;
                    pinGraphic = variableOut.CAVVariableInPinGraphic;
                    break;
                }
            }

            return pinGraphic;
        }

        /// <summary>
        /// 被動連線 (主動連線不會觸發連線是否要進行連線)
        /// </summary>
        /// <param name="directPin">當前連線鎖觸發的</param>
        /// <param name="frontSender">連線的對象</param>
        /// <returns></returns>
        private BaseElement AddLinkByConnectionList(IPinBase directPin, ObservableCollectionEx<IPinBase> frontSender)
        {
            // Creates the link that a connection-list change implies. directPin is the added pin,
            // and frontSender identifies the pin whose list grew.
            CAVPinGraphic directPinGraphic = GetPinGraphciByIPinBase(directPin);
            CAVPinGraphic frontPinGraphic = null;
            // Finds the graphic that owns frontSender by reference equality of ConnectionList,
            // using the same per-type rules as GetPinGraphciByIPinBase.
            foreach (var baseElement in _cfcGraphicControl.Designer.Document.Elements)
            {
                if (baseElement is CAVFBGraphic fbGraphic)
                {
                    var hasPinBase = fbGraphic.BlockVariableDictionary.FirstOrDefault(x => x.Key.ConnectionList.Equals(frontSender));
                    if (hasPinBase.Key  == null) continue;
                    frontPinGraphic = hasPinBase.Value.Item1;
                    break;
                }

                if (baseElement is CAVVariableInGraphic variableIn)
                {
                    if (!variableIn.CAVVariableOutPinGraphic.PinGraphicBase.ConnectionList.Equals(frontSender))
                        continue;
                    frontPinGraphic = variableIn.CAVVariableOutPinGraphic;
                    break;
                }

                if (baseElement is CAVVariableOutGraphic variableOut)
                {
                    if (!variableOut.CAVVariableInPinGraphic.PinGraphicBase.ConnectionList.Equals(frontSender)) continue;
                    frontPinGraphic = variableOut.CAVVariableInPinGraphic;
                    break;
                }
            }

            // Both graphics must be found and the designer must accept the pair; otherwise no link
            // is added and null is returned.
            if (directPinGraphic != null && frontPinGraphic != null && _cfcGraphicControl.Designer.Document.CanAddLink(directPinGraphic.Connectors[0], frontPinGraphic.Connectors[0]))
            {
                // Links always run from the output side to the input side and take the output
                // pin's GlobalId. The returned connector is the input-side end, for example the
                // front pin when directPin is an output.
                if (directPinGraphic is CAVOutPinGraphic)
                {
                    _cfcGraphicControl.Designer.Document.AddLink(directPinGraphic.Connectors[0], frontPinGraphic.Connectors[0], directPinGraphic.PinGraphicBase.GlobalId);
                    return frontPinGraphic.Connectors[0];
                }
                else
                {
                    // Here directPin is not an output pin, so the front pin is taken as the source
                    // and its GlobalId tags the link.
                    _cfcGraphicControl.Designer.Document.AddLink(frontPinGraphic.Connectors[0], directPinGraphic.Connectors[0], frontPinGraphic.PinGraphicBase.GlobalId);
                    return directPinGraphic.Connectors[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Opens an undo group so that the individual position changes of a drag are gathered into
        /// one undo step, but only when undo recording is currently allowed.
        /// </summary>
        private void Designer_OnStartMovingElements()
        {
            if(_undoList.IsAllowedToAddUndo)
                _undoList.StartUndoGroup();
        }

        /// <summary>
        /// 移動物件後觸發,彙整Undo
        /// </summary>
        private void Designer_OnEndMovingElements()
        {
            // The group is closed here without checking IsAllowedToAddUndo, unlike the opening
            // call.
            _undoList.StopUndoGroup();
            bool isMoveCfcBlock = false;
            // Records whether any selected graphic marked itself as moved, and clears every such
            // HasUndoMove flag so that the next drag starts fresh.
            foreach (var element in _cfcGraphicControl.Designer.Document.SelectedElements)
            {
                if (!(element is CAVGraphicBase graphicBase)) continue;
                if (graphicBase.HasUndoMove)
                {
                    isMoveCfcBlock = true;
                }
                graphicBase.HasUndoMove = false;
            }

            var selectElement = _cfcGraphicControl.Designer.SelectedElement;
            // A change is reported only if a real move was recorded and something is still
            // selected.
            if (isMoveCfcBlock && _cfcGraphicControl.Designer.Document.SelectedElements.Count > 0)
            {
                ICommponentDataChangedMethod programModified = _cfcWorkSheet.ProgramModified;
                // The check uses the designer's single SelectedElement, so a move is not reported
                // when that element is a monitoring graphic.
                if (programModified != null && (!(selectElement is CAVMonitoringGraphic)))
                {
                    programModified?.InformApplicationDataChanged(new CfcMoveAction());
                }
            }
        }

        /// <summary>
        /// Ctrl + V貼上後觸發
        /// </summary>
        private void Designer_OnEndMovingNewElements()
        {
            // With nothing selected after a paste there is nothing to record, so the handler
            // returns before touching the undo list or reporting a change.
            if (_cfcGraphicControl.Designer.Document.SelectedElements.Count <= 0) return;

            // Recording is started before the permission check so that IsAllowedToAddUndo reflects
            // the active recording state.
            _undoList.StartRecording();

            if (_undoList.IsAllowedToAddUndo)
            {
                _undoList.StartUndoGroup();
                // Each pasted element adds an undo entry that reverses its insertion into the
                // matching worksheet list. Entries are added in reverse selection order, and
                // element types outside the four handled here add nothing.
                foreach (var baseElement in _cfcGraphicControl.Designer.Document.SelectedElements.Reverse())
                {
                    if (baseElement is CAVFBGraphic fbGraphic)
                    {
                        _undoList.AddUndo(new CAVUndoAddItem<Block>(_cfcWorkSheet.CfcBlockList, fbGraphic.Block));
                        // Only the first connection of each input variable is recorded; inputs
                        // without a connection are skipped.
                        foreach (var inputVariable in fbGraphic.Block.InputVariables)
                        {
                            var pinBase = inputVariable.ConnectionList.FirstOrDefault();
                            if (pinBase == null) continue;

                            _undoList.AddUndo(CAVUndoAddConnection.GetUndoAdd(pinBase,inputVariable));
                        }

                        // Only the first connection of each output variable is recorded as well.
                        foreach (var outputVariable in fbGraphic.Block.OutputVariables)
                        {
                            var pinBase = outputVariable.ConnectionList.FirstOrDefault();
                            if (pinBase == null) continue;

                            // The undo pair is taken from the connected pin's own first
                            // connection, so the output-side connected pin goes in the second
                            // argument, matching the input case above.
                            _undoList.AddUndo(CAVUndoAddConnection.GetUndoAdd(pinBase.ConnectionList.FirstOrDefault(),pinBase));
                        }

                        continue;
                    }

                    if (baseElement is CAVVariableInGraphic variableInGraphic)
                    {
                        _undoList.AddUndo(new CAVUndoAddItem<IFBDObject>(_cfcWorkSheet.CfcVariableList,
                            variableInGraphic.InVariable));
                        // Refreshes the pasted variable's status at once, so its display reflects
                        // its current state.
                        UpdateVariableStatus(new List<IFBDObject>() { variableInGraphic.InVariable});
                        continue;
                    }

                    if (baseElement is CAVVariableOutGraphic variableOutGraphic)
                    {
                        _undoList.AddUndo(new CAVUndoAddItem<IFBDObject>(_cfcWorkSheet.CfcVariableList, variableOutGraphic.OutVariable));
                        UpdateVariableStatus(new List<IFBDObject>() { variableOutGraphic.OutVariable });
                        continue;
                    }
                    if (baseElement is CAVCommentGraphic commentGraphic)
                    {
                        _undoList.AddUndo(
                            new CAVUndoAddItem<Comment>(_cfcWorkSheet.CfcCommentList, commentGraphic.Comment));
                        continue;
                    }

                }
                _undoList.StopUndoGroup();
            }
            // A pasted change is reported even when undo recording was not allowed.
            ICommponentDataChangedMethod programModified2 = _cfcWorkSheet.ProgramModified;
            if (programModified2 != null)
            {
                programModified2.InformApplicationDataChanged(new CfcMoveAction());
            }
        }

        /// <summary>
        /// Refreshes the status of the element under the hint before the hint is shown. Elements of
        /// other types are left unchanged.
        /// </summary>
        private void Designer_OnStartShowningHint(BaseElement baseElem)
        {
            if (baseElem is CAVVariableGraphic cavVariableGraphic)
            {
                UpdateVariableGraphicStatus(cavVariableGraphic);
            }
            else if (baseElem is CAVVariableInPinGraphic variableInPinGraphic)
            {
                // A variable-in pin belongs to a variable-out element, so its status comes from
                // OutVariable; the out-pin case below is the mirror image.
                UpdateVariableStatus(new List<IFBDObject>() { variableInPinGraphic.OutVariable});
            }
            else if (baseElem is CAVVariableOutPinGraphic variableOutPinGraphic)
            {
                UpdateVariableStatus(new List<IFBDObject>() { variableOutPinGraphic.InVariable });
            }
            else if (baseElem is CAVFBGraphic fbGraphic)
            {
                UpdateFBGraphicStatus(fbGraphic, false);
            }
        }

        /// <summary>
        /// 回傳FB的物件以及對應的Index
        /// </summary>
        /// <returns></returns>
        private IList<(CAVFBGraphic FBGraphic, int Index)> GetFBGraphicsWithIndex()
        {
            var result = new List<(CAVFBGraphic FBGraphic, int Index)>();
            var elementCollection = _cfcGraphicControl.Designer.Document.Elements;
            // The index is the element's position in the whole Elements collection, not among
            // blocks only. For elements [link, block A, comment, block B] the result is (A, 1) and
            // (B, 3).
            for (int i = 0; i < elementCollection.Count; i++)
            {
                if (elementCollection[i] is CAVFBGraphic item)
                {
                    result.Add((item, i));
                }
            }

            return result;
        }

        /// <summary>
        /// Detaches each comment graphic from the comment collection of its owner. Graphics whose
        /// Parent does not implement IComment are skipped entirely.
        /// </summary>
        private void DeleteCommentHaveOwner(
            List<CAVCommentGraphic> removeCommentGraphics)
        {
            foreach (var commentGraphic in removeCommentGraphics)
            {
                if (commentGraphic.Parent is IComment owner)
                {
                    // Owners with their own comment list lose the comment there; otherwise a
                    // variable pin's comment is removed from the ConnectorCommentList of the
                    // variable behind that pin.
                    if (owner.GetCommentList() != null)
                    {
                        owner.GetCommentList().CommentList.Remove(commentGraphic.Comment);

                    }
                    else if (owner is CAVVariableOutPinGraphic outPin)
                    {
                        outPin.InVariable.ConnectorCommentList.Remove(commentGraphic.Comment);
                    }
                    else if (owner is CAVVariableInPinGraphic inPin)
                    {
                        inPin.OutVariable.ConnectorCommentList.Remove(commentGraphic.Comment);
                    }
                    // After detaching, the graphic is passed to the document's
                    // RemoveSelectElement.
                    BaseElement baseElement = (BaseElement)commentGraphic;
                    if (baseElement != null)
                    {
                        _cfcGraphicControl.Designer.Document.RemoveSelectElement(baseElement);
                    }
                }
            }
        }

        /// <summary>
        /// Requests a canvas redraw. The null-conditional calls make this a no-op when the control
        /// or its designer is absent.
        /// </summary>
        private void OnRefreshControlCanvas()
        {
            _cfcGraphicControl?.Designer?.RequireRedraw(RedrawObject.Canvas);
        }

        #endregion

        #region Transfer File Function

        public Bitmap GetAllRegionCanvasBitmap()
        {
            // Selection is cleared before drawing, so the image is taken with nothing selected.
            ClearSelection();
            var rectAngle = _cfcGraphicControl.Designer.GetCanvasFullRegion();
            // The bitmap is 20 pixels wider and taller than the full canvas region, for example
            // 420 by 320 for a 400 by 300 region, and the designer draws from the top-left corner.
            // The caller receives the bitmap.
            var bitmap = new Bitmap(rectAngle.Width + 20, rectAngle.Height + 20);
            Graphics map = Graphics.FromImage(bitmap);
            _cfcGraphicControl.Designer.DrawOn(map, 0, 0);
            return bitmap;
        }

        #endregion
    }
}
