/*
 * Places newly created CFC input and output variables on the worksheet canvas, optionally
 * attaching and aligning them to a function-block pin, and manages bookmarks on function-block
 * graphics. The create commands build a variable model, add it to the worksheet's variable list
 * and take the last element of the matching graphic type from the designer document as its
 * graphic. They then position it through the Update*VarGraphicPosition methods, connect it to the
 * pin when one applies, and hand the graphic to the designer's AddNewItem inside an undo group.
 * Positioning uses grid-based pin offsets, falls back to the designer's default add position, and
 * can shift the result through a collision search while undo recording is paused. The bookmark
 * members toggle, clear and step backwards through bookmarked blocks ordered by canvas position.
 */
using Obledex.GraphicEngine.CFC.UiComponent;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dalssoft.DiagramNet;
using SolsaVel.Programming.CFC;
using SolsaVel.Programming.CFC.Command;
using SolsaVel.Programming.CFC.DataChangedAction;
using SolsaVel.Programming.CFC.GraphicObject;
using SolsaVel.Programming.CFC.UndoManager;
using PelreLin.Component.Common.Utils.Interface;
using Block = SolsaVel.Programming.CFC.GraphicObject.Block;
using RedrawObject = Dalssoft.DiagramNet.Designer.RedrawObject;

namespace Obledex.GraphicEngine.CFC
{
    public partial class Controller : SolsaVel.Common.Utility.PropertyObservable, UiComponent.IGraphicParent, IDisposable
    {
        /// <summary>
        /// Returns the first element in the collection that matches the given global id, or null. A
        /// comment graphic matches on its comment's id. A pin graphic whose block variable has the
        /// id yields the pin's first connector rather than the pin itself. Any other pin is
        /// searched for a child comment graphic with that id.
        /// </summary>
        private BaseElement FindSubElementByGuid(ElementCollection subElements, Guid guid)
        {
            BaseElement findSubElement = null;
            foreach (BaseElement subElement in subElements)
            {
                if (subElement is CAVCommentGraphic commentElement &&
                    commentElement.Comment != null && commentElement.Comment.GlobalId.Equals(guid))
                {
                    findSubElement = subElement;
                    break;
                }

                if (subElement is CAVPinGraphic pinElement)
                {
                    if ((pinElement is CAVFBInPinGraphic inPin &&
                         inPin.BlockVariable != null && inPin.BlockVariable.GlobalId.Equals(guid)) ||
                        (pinElement is CAVFBOutPinGraphic outPin &&
                         outPin.BlockVariable != null && outPin.BlockVariable.GlobalId.Equals(guid)))
                    {
                        findSubElement = pinElement.Connectors.FirstOrDefault();
                    }
                    else
                    {
                        findSubElement = pinElement.SubElements.FirstOrDefault(x => x is CAVCommentGraphic element
                                                                                   && element.Comment.GlobalId.Equals(guid));
                    }

                    if (findSubElement != null)
                    {
                        break;
                    }
                }
            }

            return findSubElement;
        }

        /// <summary>
        /// Returns the vertical pixel distance from a block's top edge to the given pin's row: one
        /// row per list position plus one, possibly plus an extra row, times the grid size. It
        /// returns 0 when the block or pin is null or the pin belongs to a different block.
        /// </summary>
        private int CalculatePinOffset(Block block, BlockVariable blockPin)
        {
            if (block == null || blockPin == null || !blockPin.ParentBlock.Equals(block))
            {
                return 0;
            }

            int pinOffsetCount = 0;

            if (blockPin is BlockInVariable blockInVar)
            {
                // Example: the third input (index 2) gives 3 rows. If the block has ENO and its
                // first input is not an EN pin, this becomes 4 rows, which is 40 pixels with a
                // grid size of 10.
                pinOffsetCount = block.InputVariables.IndexOf(blockInVar) + 1;
                if (!block.InputVariables.FirstOrDefault().IsEnPin && block.HaveEno)
                {
                    pinOffsetCount++;
                }
            }
            else if (blockPin is BlockOutVariable blockOutVar)
            {
                pinOffsetCount = block.OutputVariables.IndexOf(blockOutVar) + 1;
                if (block.HaveEn && !block.OutputVariables.FirstOrDefault().IsEnoPin)
                {
                    pinOffsetCount++;
                }
            }

            return pinOffsetCount * _cfcGraphicControl.Designer.Document.GraphicParameters.GridSize;
        }

        /// <summary>
        /// Adds an input variable with the given expression. An empty or null name does nothing.
        /// </summary>
        private void CreateCommandInputVariable(string varName, bool isFixedAfterAdd = false)
        {
            if (string.IsNullOrEmpty(varName))
            {
                return;
            }

            ResetInitialState();

            bool needsAutoConnectAndPosition = false;
            BlockInVariable blockInVar = null;
            // When the selection is the connector of an input pin with no connections yet, the new
            // variable will be wired to that pin. The item is then forced to be fixed on add. It
            // is aligned beside the pin only if the caller had not already asked for a fixed add.
            if (_cfcGraphicControl.Designer.SelectedElement is ConnectorElement pinConnector &&
                pinConnector.ParentElement is CAVFBInPinGraphic blockInPin && blockInPin.BlockVariable.ConnectionList.Count == 0)
            {
                blockInVar = blockInPin.BlockVariable;
                needsAutoConnectAndPosition = !isFixedAfterAdd;
                isFixedAfterAdd = true;
            }

            // Undo recording is stopped for items that are not fixed after add. The undo group
            // below is opened only if the undo list still allows adding.
            if (!isFixedAfterAdd)
            {
                _undoList.StopRecording();
            }

            if (_undoList.IsAllowedToAddUndo)
            {
                _undoList.StartUndoGroup();
            }

            var gridSize = _cfcGraphicControl.Designer.Document.GraphicParameters.GridSize;
            // The variable is three grid cells wide and one high, e.g. 30 by 10 pixels with a grid
            // size of 10.
            var variable = new InVariable(0, _cfcWorkSheet.ProgramModified) { Width = gridSize * 3, Height = gridSize, Expression = varName };
            bUpdateFbInform?.UpdateCurrentVariableStatus(variable);
            _cfcWorkSheet.CfcVariableList.Add(variable);

            // Adding to the worksheet list is expected to create the graphic. The position update
            // returns without changes if this last input graphic does not belong to the new
            // variable.
            var cavElement = _cfcGraphicControl.Designer.Document.Elements.LastOrDefault(x => x is CAVVariableInGraphic);
            if (blockInVar != null && blockInVar.Parent is Block block)
            {
                var pinOffset = CalculatePinOffset(block, blockInVar);
                // When connecting to a pin, the collision check is always on. Pin alignment
                // happens only in the auto-connect case.
                UpdateInVarGraphicPosition(variable, cavElement, needsCollisionCheck: true,
                    isAlignedToBlockPin: needsAutoConnectAndPosition, blockInVar, pinOffset);
                ConnectObjectToPin(variable, blockInVar);
            }
            else
            {
                UpdateInVarGraphicPosition(variable, cavElement, needsCollisionCheck: false);
            }

            // The graphic is handed to the designer only after it has been positioned and
            // connected, so the designer receives its final placement.
            _cfcGraphicControl.Designer.AddNewItem(cavElement, isFixedAfterAdd: isFixedAfterAdd, false);
            if (_undoList.IsAllowedToAddUndo)
            {
                _undoList.StopUndoGroup();
            }

            _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.Canvas);
            UpdateButtonStatus();

            // Data-changed notification is skipped when the worksheet has no ProgramModified
            // owner.
            _cfcWorkSheet.ProgramModified?.InformApplicationDataChanged(new CfcAddGraphicsAction());
        }

        /// <summary>
        /// Output counterpart of CreateCommandInputVariable. Unlike inputs, the selected output pin
        /// is used even when it already has connections, because the output positioning stacks new
        /// variables below existing ones.
        /// </summary>
        private void CreateCommandOutputVariable(string varName, bool isFixedAfterAdd = false)
        {
            if (string.IsNullOrEmpty(varName))
            {
                return;
            }

            ResetInitialState();

            bool needsAutoConnectAndPosition = false;
            BlockOutVariable blockOutVar = null;
            if (_cfcGraphicControl.Designer.SelectedElement is ConnectorElement pinConnector &&
                pinConnector.ParentElement is CAVFBOutPinGraphic blockOutPin)
            {
                blockOutVar = blockOutPin.BlockVariable;
                needsAutoConnectAndPosition = !isFixedAfterAdd;
                isFixedAfterAdd = true;
            }

            if (!isFixedAfterAdd)
            {
                _undoList.StopRecording();
            }

            if (_undoList.IsAllowedToAddUndo)
            {
                _undoList.StartUndoGroup();
            }

            var gridSize = _cfcGraphicControl.Designer.Document.GraphicParameters.GridSize;
            var variable = new OutVariable(0, _cfcWorkSheet.ProgramModified) { Width = gridSize * 3, Height = gridSize, Expression = varName };
            bUpdateFbInform?.UpdateCurrentVariableStatus(variable);
            _cfcWorkSheet.CfcVariableList.Add(variable);

            var cavElement = _cfcGraphicControl.Designer.Document.Elements.LastOrDefault(x => x is CAVVariableOutGraphic);
            if (blockOutVar != null && blockOutVar.Parent is Block block)
            {
                var pinOffset = CalculatePinOffset(block, blockOutVar);
                UpdateOutVarGraphicPosition(variable, cavElement, needsCollisionCheck: true,
                    isAlignedToBlockPin: needsAutoConnectAndPosition, blockOutVar, pinOffset);
                ConnectObjectToPin(variable, blockOutVar);
            }
            else
            {
                UpdateOutVarGraphicPosition(variable, cavElement, needsCollisionCheck: false);
            }

            _cfcGraphicControl.Designer.AddNewItem(cavElement, isFixedAfterAdd: isFixedAfterAdd, false);
            if (_undoList.IsAllowedToAddUndo)
            {
                _undoList.StopUndoGroup();
            }

            _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.Canvas);
            UpdateButtonStatus();

            _cfcWorkSheet.ProgramModified?.InformApplicationDataChanged(new CfcAddGraphicsAction());
        }

        /// <summary>
        /// Creates a variable for a block pin, aligns it to that pin and connects it. Unlike the
        /// create commands, it does not open an undo group, redraw, raise a data-changed
        /// notification or call AddNewItem. It returns at once when the pin has no parent block.
        /// </summary>
        private void AutoAddVarAndConnectPin(string varName, BlockVariable blockPin, int pinOffset, bool isInPin, bool needsCollisionCheck)
        {
            if (blockPin?.ParentBlock == null)
            {
                return;
            }

            var gridSize = _cfcGraphicControl.Designer.Document.GraphicParameters.GridSize;

            if (isInPin)
            {
                var variable = new InVariable(0, _cfcWorkSheet.ProgramModified) { Expression = varName, Width = gridSize * 3, Height = gridSize };
                _cfcWorkSheet.CfcVariableList.Add(variable);

                var cavElement = _cfcGraphicControl.Designer.Document.Elements.LastOrDefault(x => x is CAVVariableInGraphic);
                UpdateInVarGraphicPosition(variable, cavElement, needsCollisionCheck, isAlignedToBlockPin: true,
                    blockInVar: blockPin, pinOffset: pinOffset);
                ConnectObjectToPin(variable, blockPin);
            }
            else
            {
                var variable = new OutVariable(0, _cfcWorkSheet.ProgramModified) { Expression = varName, Width = gridSize * 3, Height = gridSize };
                _cfcWorkSheet.CfcVariableList.Add(variable);

                var cavElement = _cfcGraphicControl.Designer.Document.Elements.LastOrDefault(x => x is CAVVariableOutGraphic);
                UpdateOutVarGraphicPosition(variable, cavElement, needsCollisionCheck, isAlignedToBlockPin: true,
                    blockOutVar: blockPin, pinOffset: pinOffset);
                ConnectObjectToPin(variable, blockPin);
            }
        }

        /// <summary>
        /// Positions an input variable. With a block pin and alignment requested, the variable goes
        /// left of the block on the pin's row. Otherwise it goes to the designer's default add
        /// position. It does nothing if the graphic is not a CAV graphic for this variable.
        /// </summary>
        private void UpdateInVarGraphicPosition(InVariable inVariable, BaseElement inGraphic, bool needsCollisionCheck,
            bool isAlignedToBlockPin = false, BlockVariable blockInVar = null, int pinOffset = 0)
        {
            if (!(inGraphic is CAVGraphicBase cavInVarGraphic) || inVariable == null ||
                !inVariable.Equals(cavInVarGraphic.GraphObject))
            {
                return;
            }

            var gridSize = _cfcGraphicControl.Designer.Document.GraphicParameters.GridSize;
            Point addItemDefaultPosition = _cfcGraphicControl.Designer.AddItemDefaultPosition;
            if (blockInVar != null && blockInVar.Parent is Block block)
            {
                if (isAlignedToBlockPin)
                {
                    // Recording is paused only if it was active, and resumed only in that case, so
                    // the placement is not recorded as an undoable move and the previous recording
                    // state is restored.
                    var isUndoRecordStop = _undoList.IsRecording;
                    if (isUndoRecordStop)
                    {
                        _undoList.StopRecording();
                    }

                    // Example: block at (100, 40), variable width 30, grid 10, pin offset 20 gives
                    // (40, 60). A block at X 50 would give -10, which is clamped to 0 below.
                    addItemDefaultPosition = new Point(block.GraphPosition.X - inVariable.Width - gridSize * 3,
                        block.GraphPosition.Y + pinOffset);
                    if (addItemDefaultPosition.X < 0)
                    {
                        addItemDefaultPosition.X = 0;
                    }

                    inVariable.GraphPosition = new Position(addItemDefaultPosition.X, addItemDefaultPosition.Y);

                    if (needsCollisionCheck)
                    {
                        UpdateGaphicPositionOnCollision(inVariable, inGraphic);
                    }

                    // Clears the move flag so the automatic placement is not treated as a user
                    // move for undo.
                    cavInVarGraphic.HasUndoMove = false;

                    if (isUndoRecordStop)
                    {
                        _undoList.StartRecording();
                    }

                    return;
                }
            }

            inVariable.GraphPosition = new Position(addItemDefaultPosition.X, addItemDefaultPosition.Y);
        }

        /// <summary>
        /// Positions an output variable right of its block on the pin's row, or directly under the
        /// lowest object already connected to that pin. It falls back to the default add position
        /// the same way as the input version.
        /// </summary>
        private void UpdateOutVarGraphicPosition(OutVariable outVariable, BaseElement outGraphic, bool needsCollisionCheck,
            bool isAlignedToBlockPin = false, BlockVariable blockOutVar = null, int pinOffset = 0)
        {
            // Among the objects wired to the pin, picks the one whose bottom edge (Y plus Height)
            // is lowest. An entry counts as the OutVariable itself or as the parent of the
            // connected pin.
            BaseGraphObject GetConnectedBottomObject(BlockOutVariable myBlockOutVar)
            {
                BaseGraphObject bottomObject = null;
                foreach (var connectPin in myBlockOutVar?.ConnectionList)
                {
                    var graphObjects = connectPin as OutVariable ?? connectPin.Parent;
                    if (bottomObject == null || (graphObjects != null &&
                        graphObjects.GraphPosition.Y + graphObjects.Height > bottomObject.GraphPosition.Y + bottomObject.Height))
                    {
                        bottomObject = graphObjects;
                    }
                }

                return bottomObject;
            }

            if (!(outGraphic is CAVGraphicBase cavOutVarGraphic) || outVariable == null ||
                !outVariable.Equals(cavOutVarGraphic.GraphObject))
            {
                return;
            }

            var gridSize = _cfcGraphicControl.Designer.Document.GraphicParameters.GridSize;
            Point addItemDefaultPosition = _cfcGraphicControl.Designer.AddItemDefaultPosition;
            if (blockOutVar != null && blockOutVar.Parent is Block block)
            {
                var blockConnectPin = GetConnectedBottomObject(blockOutVar as BlockOutVariable);
                if (isAlignedToBlockPin)
                {
                    var isUndoRecordStop = _undoList.IsRecording;
                    if (isUndoRecordStop)
                    {
                        _undoList.StopRecording();
                    }

                    if (blockConnectPin == null)
                    {
                        // With no existing connection, e.g. block at (100, 40), width 60, grid 10,
                        // offset 20, the variable is placed at (190, 60).
                        outVariable.GraphPosition = new Position(block.GraphPosition.X + block.Width + gridSize * 3,
                            block.GraphPosition.Y + pinOffset);
                    }
                    else
                    {
                        // Stacks under the lowest connected object. An object at (190, 60) with
                        // height 10 puts the new variable at (190, 70).
                        outVariable.GraphPosition = new Position(blockConnectPin.GraphPosition.X,
                            blockConnectPin.GraphPosition.Y + blockConnectPin.Height);
                    }

                    if (needsCollisionCheck)
                    {
                        UpdateGaphicPositionOnCollision(outVariable, outGraphic);
                    }

                    cavOutVarGraphic.HasUndoMove = false;

                    if (isUndoRecordStop)
                    {
                        _undoList.StartRecording();
                    }

                    return;
                }
            }

            outVariable.GraphPosition = new Position(addItemDefaultPosition.X, addItemDefaultPosition.Y);
        }

        /// <summary>
        /// Moves the object to a collision-free point found by the designer document, avoiding the
        /// obstacles supplied by the graphic control. An empty result means no move. Because
        /// Point.IsEmpty is true at (0, 0), a free point at the origin is also ignored.
        /// </summary>
        private void UpdateGaphicPositionOnCollision(IBaseGraphObject baseGraphObject, BaseElement curElement)
        {
            if (!(curElement is CAVGraphicBase cavGraphic) || baseGraphObject == null)
            {
                return;
            }

            var obstacles = _cfcGraphicControl.GetObstaclesForCollision(curElement);
            var collisionFreeLocation = _cfcGraphicControl.Designer.Document.GetPointWithoutCollision(curElement, obstacles);
            if (!collisionFreeLocation.IsEmpty)
            {
                baseGraphObject.GraphPosition = new Position(collisionFreeLocation.X, collisionFreeLocation.Y);
                cavGraphic.HasUndoMove = false;
            }
        }


        /// <summary>
        /// True only while the current selection is a function-block graphic.
        /// </summary>
        public bool CanBookmarkEnable
        {
            get
            {
                var selectedElement = _cfcGraphicControl.Designer.SelectedElement;
                return selectedElement != null && selectedElement is CAVFBGraphic;
            }
        }

        /// <summary>
        /// Flips the bookmark flag of the selected function-block graphic and redraws. It returns
        /// false and sets the out value to null when the selection is anything else.
        /// </summary>
        public bool SetResetBookmark(out CAVFBGraphic fbGraphic)
        {
            fbGraphic = null;
            var selectedElement = _cfcGraphicControl.Designer.SelectedElement;
            if (selectedElement != null && selectedElement is CAVFBGraphic cavFBGraphic)
            {
                fbGraphic = cavFBGraphic;
                fbGraphic.IsBookmark = !fbGraphic.IsBookmark;
                _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.Canvas);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clears every bookmarked function-block graphic in the document. It always redraws, even
        /// when nothing was bookmarked.
        /// </summary>
        public void ClearBookmark()
        {
            foreach (var fb in _cfcGraphicControl.Designer.Document.Elements.Where(el => el is CAVFBGraphic)
                         .OfType<CAVFBGraphic>().Where(fb => fb.IsBookmark))
            {
                fb.IsBookmark = false;
            }

            _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.Canvas);
        }

        /// <summary>
        /// Selects the previous bookmarked block, ordered top to bottom and then left to right,
        /// wrapping around from the first to the last.
        /// </summary>
        public void PreviousBookmark()
        {
            var selectedElement = _cfcGraphicControl.Designer.SelectedElement;
            if (WorkSheet.CfcBlockList.Count == 0)
            {
                return;
            }

            var bookmarkFBs = _cfcGraphicControl.Designer.Document.Elements.Where(el => el is CAVFBGraphic)
                .OfType<CAVFBGraphic>().Where(fb => fb.IsBookmark).ToList();
            // An unbookmarked selected block is added temporarily so its place in the order can be
            // found. This way "previous" is relative to it.
            if (selectedElement is CAVFBGraphic selectedFbGraphic && !selectedFbGraphic.IsBookmark)
            {
                bookmarkFBs.Add(selectedFbGraphic);
            }

            var sortedFBGraphics = bookmarkFBs.OrderBy(b0 => b0.Block.GraphPosition.Y).ThenBy(b1 => b1.Block.GraphPosition.X).ToList();
            if (sortedFBGraphics.Count == 0)
            {
                return;
            }

            // With no function-block selected, jumps to the last block in the order.
            if (selectedElement == null || !(selectedElement is CAVFBGraphic curFBGraphic))
            {
                JumpToPosition(sortedFBGraphics[sortedFBGraphics.Count - 1].Block.GlobalId);
                return;
            }

            // Example: bookmarks at Y 10, 50 and 90. With the block at Y 50 selected, it jumps to
            // Y 10. With Y 10 selected, it wraps to Y 90.
            var index = sortedFBGraphics.IndexOf(curFBGraphic);
            if (index == 0)
            {
                JumpToPosition(sortedFBGraphics[sortedFBGraphics.Count - 1].Block.GlobalId);
            }
            else
            {
                JumpToPosition(sortedFBGraphics[index - 1].Block.GlobalId);
            }
        }
    }
}
