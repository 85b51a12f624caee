/*
 * Implements the controller's pin and block toolbar commands for the CFC diagram: adding or
 * removing the EN input, adding or removing input pins, toggling negation, edge and storage
 * modifiers, and switching blocks active or inactive. Each command reads the designer's current
 * selection, opens an undo group on _undoList when undo recording is allowed, changes the Block
 * model or the pin graphic while adding matching undo entries, then closes the group. It then asks
 * the designer to redraw and refreshes the button states. Apart from ToolEnableEN, every command
 * also notifies _cfcWorkSheet.ProgramModified with a data-changed action. Block-level commands
 * walk the whole selection, while pin-attribute commands act only on the first selected element,
 * and only when it is a connector whose parent is a pin graphic.
 */
using Obledex.GraphicEngine.CFC.UndoManager;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Dalssoft.DiagramNet;
using Obledex.GraphicEngine.CFC.UiComponent;
using SolsaVel.Programming.CFC.GraphicObject;
using SolsaVel.Programming.CFC.UndoManager;
using PelreLin.DIAStudio.Tag.Type;
using PelreLin.DranoVel.Tag.Type;
using SolsaVel.Programming.CFC.DataChangedAction;

namespace Obledex.GraphicEngine.CFC
{
    // 區塊功能
    public partial class Controller
    {
        #region En相關
        /// <summary>
        /// Adds or removes the EN input on every selected function block. A null argument returns
        /// before any state is reset. Unlike the other commands, this one sends no data-changed
        /// notification.
        /// </summary>
        public void ToolEnableEN(bool? isEnabledEn)
        {
            if (isEnabledEn == null) return;
            var enableStatus = isEnabledEn.Value;

            ResetInitialState();

            var selectedElements = this._cfcGraphicControl.Designer.Document.SelectedElements;
            //是否可以新增undo
            if (this._undoList.IsAllowedToAddUndo)
            {
                // One undo group wraps the changes to all selected blocks, so a single undo
                // reverts the whole command.
                this._undoList.StartUndoGroup();
            }

            foreach (var element in selectedElements)
            {
                if (element is CAVFBGraphic cavfbGraphic)
                {
                    // Blocks that do not support EN but still have one pass this check. Because
                    // HaveEn is true for them, only the removal branch can run, so an unsupported
                    // EN can be taken away but never added back.
                    if (cavfbGraphic.Block.CanEnSetVisible ||
                        (!cavfbGraphic.Block.IsSupportEn && cavfbGraphic.Block.HaveEn))
                    {
                        var haveEn = cavfbGraphic.Block.HaveEn;
                        // A new BOOL pin named "En" goes in at index 0, so EN is always the first
                        // input, and the undo entry records that same index.
                        if (haveEn == false && enableStatus)
                        {
                            var item = new BlockInVariable("En", this._cfcWorkSheet.ProgramModified);
                            item.AddPinType(new ElementaryType(ElementaryDataType.BOOL));
                            cavfbGraphic.Block.InputVariables.Insert(0, item);

                            if (this._undoList.IsAllowedToAddUndo)
                            {
                                this._undoList.AddUndo(new CAVUndoAddInPin(cavfbGraphic.Block, item, 0));
                            }
                        }
                        else if (haveEn == true && enableStatus == false)
                        {
                            // The pin is located by its IsEnPin flag rather than by position. If
                            // no such pin is found, the block is left unchanged.
                            var item = cavfbGraphic.Block.InputVariables.FirstOrDefault(x => x.IsEnPin);

                            if (item != null)
                            {
                                // Wires attached to the pin are removed before the pin leaves the
                                // block, so no connection is left pointing at a pin the block no
                                // longer holds.
                                this.RemoveConnection(item);

                                cavfbGraphic.Block.InputVariables.Remove(item);

                                if (this._undoList.IsAllowedToAddUndo)
                                {
                                    this._undoList.AddUndo(new CAVUndoRemoveInPin(cavfbGraphic.Block, item, 0));
                                }
                            }
                        }
                    }
                }
            }

            //是否可以新增undo
            if (this._undoList.IsAllowedToAddUndo)
            {
                this._undoList.StopUndoGroup(false);
            }

            // Redraw and a button refresh run even when nothing changed, so the toolbar always
            // matches the current selection.
            this._cfcGraphicControl.Designer.RequireRedraw();
            this.UpdateButtonStatus();
        }
        #endregion

        /// <summary>
        /// Inserts a new, unnamed BOOL input pin into each block that accepts one. Selecting a
        /// block appends the pin after its last input. Selecting an input pin's connector inserts
        /// it right after that pin; for example, a selected pin at index 2 gives a new pin at index
        /// 3.
        /// </summary>
        public void ToolAddInPin()
        {
            this.ResetInitialState();

            if (!this._cfcGraphicControl.Designer.Document.SelectedElements.Any())
            {
                return;
            }

            if (this._undoList.IsAllowedToAddUndo)
            {
                this._undoList.StartUndoGroup();
            }

            foreach (BaseElement selectedElement in this._cfcGraphicControl.Designer.Document.SelectedElements)
            {
                Block block;
                int index = -1;
                if (selectedElement is CAVFBGraphic bGraphic)
                {
                    block = bGraphic.Block;
                    index = block.InputVariables.Count;
                }
                else if (selectedElement is ConnectorElement cElement)
                {
                    // Only connectors that belong to an input pin sitting on a block graphic are
                    // handled; any other connector is skipped.
                    if (!(cElement.ParentElement is CAVFBInPinGraphic inGraphic) || !(inGraphic.Parent is CAVFBGraphic bGraphic2))
                    {
                        continue;
                    }

                    block = bGraphic2.Block;
                    // If the pin is not found in the list, IndexOf returns -1 and the new pin
                    // lands at index 0.
                    index = block.InputVariables.IndexOf(inGraphic.BlockVariable) + 1;
                }
                else
                {
                    continue;
                }

                if (block == null)
                {
                    continue;
                }

                // The block must allow editing its pin count. The MaxInPinNumber limit is checked
                // only when CanAddInputVariable is true; for example, with a maximum of 4 and 4
                // inputs already present, the block is skipped.
                if (block.CanEditInPinNumber && (!block.CanAddInputVariable || block.InputVariables.Count < block.MaxInPinNumber))
                {
                    var item = new BlockInVariable(string.Empty, this._cfcWorkSheet.ProgramModified);
                    item.AddPinType(new ElementaryType(ElementaryDataType.BOOL));

                    if (this._undoList.IsAllowedToAddUndo)
                    {
                        // The undo entry is created before the insertion and carries the target
                        // index that the pin will occupy.
                        this._undoList.AddUndo(new CAVUndoAddInPin(block, item, index));
                    }

                    block.InsertInputVariable(index, item);

                    // One notification is sent for each pin added, so a selection of three
                    // eligible blocks raises three.
                    this._cfcWorkSheet.ProgramModified?.InformApplicationDataChanged(new CfcBlockAddInPinAction());
                }
            }

            if (this._undoList.IsAllowedToAddUndo)
            {
                this._undoList.StopUndoGroup(false);
            }

            this._cfcGraphicControl.Designer.RequireRedraw();
            this.UpdateButtonStatus();
        }

        /// <summary>
        /// Removes one input pin for each selected element. A selected block loses its last input,
        /// and a selected pin connector loses that exact pin.
        /// </summary>
        public void ToolRemoveInPin()
        {
            this.ResetInitialState();

            if (!this._cfcGraphicControl.Designer.Document.SelectedElements.Any())
            {
                return;
            }

            if (this._undoList.IsAllowedToAddUndo)
            {
                this._undoList.StartUndoGroup();
            }

            // Holds the parent block of the last pin connector seen in the loop, so that block can
            // be selected once the loop ends and its selected pin may be gone.
            BaseElement selectedElementTag = null;

            foreach (BaseElement selectedElement in this._cfcGraphicControl.Designer.Document.SelectedElements)
            {
                Block currentBlock = null;
                BlockInVariable blockInVariable = null;
                int index = -1;

                if (selectedElement is CAVFBGraphic cgGraphic)
                {
                    currentBlock = cgGraphic.Block;
                    // A block with no inputs leaves blockInVariable null, so nothing is removed
                    // for it.
                    if (currentBlock.InputVariables.Count > 0)
                    {
                        blockInVariable = currentBlock.InputVariables.Last();
                        index = currentBlock.InputVariables.Count - 1;
                    }

                }
                else if (selectedElement is ConnectorElement lcElement)
                {
                    if (lcElement.ParentElement is CAVFBInPinGraphic inGraphic)
                    {
                        if (inGraphic.Parent is CAVFBGraphic cgGraphic2)
                        {
                            selectedElementTag = cgGraphic2;

                            currentBlock = cgGraphic2.Block;
                            blockInVariable = inGraphic.BlockVariable;
                            index = currentBlock.InputVariables.IndexOf(blockInVariable);
                        }
                    }
                }

                if (currentBlock == null)
                {
                    continue;
                }

                // The pin count must stay at or above MinInPinNumber. With a minimum of 2, a block
                // with 3 inputs drops to 2, while a block with 2 is left alone.
                if (currentBlock.CanEditInPinNumber && currentBlock.InputVariables.Count > currentBlock.MinInPinNumber)
                {
                    if (blockInVariable != null)
                    {
                        //移除線
                        this.RemoveConnection(blockInVariable);

                        if (this._undoList.IsAllowedToAddUndo)
                        {
                            // The undo entry keeps the pin's original index, so an undo can put
                            // the pin back in the same position.
                            this._undoList.AddUndo(new CAVUndoRemoveInPin(currentBlock, blockInVariable, index));
                        }

                        //移除腳位
                        currentBlock.InputVariables.Remove(blockInVariable);

                        this._cfcWorkSheet.ProgramModified?.InformApplicationDataChanged(new CfcBlockRemoveInPinAction());
                    }
                }
            }

            if (this._undoList.IsAllowedToAddUndo)
            {
                this._undoList.StopUndoGroup(false);
            }

            if (selectedElementTag != null)
            {
                this._cfcGraphicControl.Designer.SelectElement(selectedElementTag, true);
            }

            this._cfcGraphicControl.Designer.RequireRedraw();
            this.UpdateButtonStatus();
        }

        /// <summary>
        /// Toggles negation on the pin of the first selected connector, and only when
        /// CanChangeNegate allows it; any other selected elements are ignored.
        /// </summary>
        public void ToolSetPinNegate()
        {
            this.ResetInitialState();

            if (!this._cfcGraphicControl.Designer.Document.SelectedElements.Any())
            {
                return;
            }

            if (!(this._cfcGraphicControl.Designer.Document.SelectedElements[0] is ConnectorElement cElement) || !(cElement.ParentElement is CAVPinGraphic cGraphic) || !this.CanChangeNegate)
            {
                return;
            }

            if (this._undoList.IsAllowedToAddUndo)
            {
                this._undoList.StartUndoGroup();
            }

            // Both undo entries are created before the pin is modified. The edge-modifier entry is
            // added only when a modifier is about to be cleared.
            if (this._undoList.IsAllowedToAddUndo)
            {
                if (cGraphic.PinGraphicBase.EdgeModifier != EdgeModifierType.none)
                {
                    this._undoList.AddUndo(new CAVUndoEdgeModifierType(cGraphic.PinGraphicBase));
                }

                this._undoList.AddUndo(new CAVUndoNegate(cGraphic.PinGraphicBase));
            }

            // Negation and edge modifiers are kept mutually exclusive: any edge modifier is
            // cleared whichever way the negation flips.
            if (cGraphic.PinGraphicBase.EdgeModifier != EdgeModifierType.none)
            {
                cGraphic.PinGraphicBase.EdgeModifier = EdgeModifierType.none;
            }

            cGraphic.PinGraphicBase.Negated = !cGraphic.PinGraphicBase.Negated;

            if (this._undoList.IsAllowedToAddUndo)
            {
                this._undoList.StopUndoGroup(false);
            }

            this._cfcGraphicControl.Designer.RequireRedraw();
            this.UpdateButtonStatus();

            this._cfcWorkSheet.ProgramModified?.InformApplicationDataChanged(new CfcSetPinNegateAction());
        }

        #region Toggle Block Enable
        /// <summary>
        /// Flips IsActivate on each selected block independently, so in a mixed selection active
        /// blocks become inactive and inactive ones become active. Non-block elements are ignored,
        /// but the notification is still sent once the selection is non-empty.
        /// </summary>
        public void ToolToggleBlockEnable()
        {
            this.ResetInitialState();

            if (!this._cfcGraphicControl.Designer.Document.SelectedElements.Any())
            {
                return;
            }

            if (this._undoList.IsAllowedToAddUndo)
            {
                this._undoList.StartUndoGroup();
            }

            foreach (var selectedElement in this._cfcGraphicControl.Designer.Document.SelectedElements)
            {
                if (selectedElement is CAVFBGraphic cgGraphic)
                {
                    var block = cgGraphic.Block;

                    if (this._undoList.IsAllowedToAddUndo)
                    {
                        this._undoList.AddUndo(new CAVUndoEnabled(block));
                    }

                    // 設定block的Active狀態
                    block.IsActivate = !block.IsActivate;
                }
            }

            if (this._undoList.IsAllowedToAddUndo)
            {
                this._undoList.StopUndoGroup(false);
            }

            // 重置相關資料
            this._cfcGraphicControl.Designer.RequireRedraw();
            this.UpdateButtonStatus();

            this._cfcWorkSheet.ProgramModified?.InformApplicationDataChanged(new CfcToggleBlockEnableAction());
        }
        #endregion

        #region InoutPin Edge Modifier
        /// <summary>
        /// Cycles the edge modifier on the first selected pin through none, rising, falling,
        /// non_rising, non_falling and back to none. Any unlisted value resets to none.
        /// </summary>
        public void ToolSetPinTrigger()
        {
            this.ResetInitialState();

            if (!this._cfcGraphicControl.Designer.Document.SelectedElements.Any())
            {
                return;
            }

            if (!(this._cfcGraphicControl.Designer.Document.SelectedElements[0] is ConnectorElement cElement) || !(cElement.ParentElement is CAVPinGraphic cGraphic))
            {
                return;
            }

            // Only input pins whose first declared type is BOOL qualify. An empty TypeList makes
            // FirstOrDefault return null, the pattern fails, and the method returns.
            if (!(cGraphic is CAVFBInPinGraphic) || !(cGraphic.PinGraphicBase.TypeList.FirstOrDefault() is ElementaryType et && et.DataType == ElementaryDataType.BOOL))
            {
                return;
            }

            // The undo group opens only after every check has passed, so a rejected selection
            // leaves no empty group behind.
            if (this._undoList.IsAllowedToAddUndo)
            {
                this._undoList.StartUndoGroup();
            }

            if (this._undoList.IsAllowedToAddUndo)
            {
                if (cGraphic.PinGraphicBase.Negated)
                {
                    this._undoList.AddUndo(new CAVUndoNegate(cGraphic.PinGraphicBase));
                }

                this._undoList.AddUndo(new CAVUndoEdgeModifierType(cGraphic.PinGraphicBase));
            }

            // Setting an edge modifier clears negation, mirroring ToolSetPinNegate, which clears
            // the edge modifier.
            if (cGraphic.PinGraphicBase.Negated)
            {
                cGraphic.PinGraphicBase.Negated = false;
            }

            switch (cGraphic.PinGraphicBase.EdgeModifier)
            {
                case EdgeModifierType.none:
                    cGraphic.PinGraphicBase.EdgeModifier = EdgeModifierType.rising;
                    break;
                case EdgeModifierType.rising:
                    cGraphic.PinGraphicBase.EdgeModifier = EdgeModifierType.falling;
                    break;
                case EdgeModifierType.falling:
                    cGraphic.PinGraphicBase.EdgeModifier = EdgeModifierType.non_rising;
                    break;
                case EdgeModifierType.non_rising:
                    cGraphic.PinGraphicBase.EdgeModifier = EdgeModifierType.non_falling;
                    break;
                case EdgeModifierType.non_falling:
                    cGraphic.PinGraphicBase.EdgeModifier = EdgeModifierType.none;
                    break;
                default:
                    cGraphic.PinGraphicBase.EdgeModifier = EdgeModifierType.none;
                    break;
            }

            if (this._undoList.IsAllowedToAddUndo)
            {
                this._undoList.StopUndoGroup(false);
            }

            this._cfcGraphicControl.Designer.RequireRedraw();
            this.UpdateButtonStatus();

            this._cfcWorkSheet.ProgramModified?.InformApplicationDataChanged(new CfcSetPinTriggerAction());
        }

        /// <summary>
        /// Sets a specific edge modifier rather than cycling, using the same pin checks as
        /// ToolSetPinTrigger and the same notification action.
        /// </summary>
        public void ToolSetPinTriggerModifierType(EdgeModifierType modifierType)
        {
            this.ResetInitialState();

            if (!this._cfcGraphicControl.Designer.Document.SelectedElements.Any())
            {
                return;
            }

            if (!(this._cfcGraphicControl.Designer.Document.SelectedElements[0] is ConnectorElement cElement) || !(cElement.ParentElement is CAVPinGraphic cGraphic))
            {
                return;
            }

            if (!(cGraphic is CAVFBInPinGraphic) ||
                !(cGraphic.PinGraphicBase.TypeList.FirstOrDefault() is ElementaryType et && et.DataType == ElementaryDataType.BOOL))
            {
                return;
            }

            // When the pin already has the requested modifier, the method returns before opening
            // an undo group, so a no-op leaves no undo step and sends no notification.
            if (cGraphic.PinGraphicBase.EdgeModifier.Equals(modifierType))
            {
                return;
            }

            if (this._undoList.IsAllowedToAddUndo)
            {
                this._undoList.StartUndoGroup();
            }

            if (this._undoList.IsAllowedToAddUndo)
            {
                if (cGraphic.PinGraphicBase.Negated)
                {
                    this._undoList.AddUndo(new CAVUndoNegate(cGraphic.PinGraphicBase));
                }

                this._undoList.AddUndo(new CAVUndoEdgeModifierType(cGraphic.PinGraphicBase));
            }

            if (cGraphic.PinGraphicBase.Negated)
            {
                cGraphic.PinGraphicBase.Negated = false;
            }

            cGraphic.PinGraphicBase.EdgeModifier = modifierType;

            if (this._undoList.IsAllowedToAddUndo)
            {
                this._undoList.StopUndoGroup(false);
            }

            this._cfcGraphicControl.Designer.RequireRedraw();
            this.UpdateButtonStatus();

            this._cfcWorkSheet.ProgramModified?.InformApplicationDataChanged(new CfcSetPinTriggerAction());
        }
        #endregion

        #region InoutPin Storage modifier
        /// <summary>
        /// Cycles the storage modifier on the first selected pin through none, set, reset and back
        /// to none, gated only by CanSetReset. Negation and edge modifiers are not touched here.
        /// </summary>
        public void ToolSetPinSet()
        {
            this.ResetInitialState();

            if (!this._cfcGraphicControl.Designer.Document.SelectedElements.Any())
            {
                return;
            }

            if (!(this._cfcGraphicControl.Designer.Document.SelectedElements[0] is ConnectorElement cElement) || !(cElement.ParentElement is CAVPinGraphic cGraphic) || !this.CanSetReset)
            {
                return;
            }

            if (this._undoList.IsAllowedToAddUndo)
            {
                this._undoList.StartUndoGroup();
            }

            if (this._undoList.IsAllowedToAddUndo)
            {
                // A single undo entry is added before the switch, so it is created while the pin
                // still holds its previous storage modifier.
                this._undoList.AddUndo(new CAVUndoStorageModifierType(cGraphic.PinGraphicBase));
            }


            switch (cGraphic.PinGraphicBase.StorageModifier)
            {
                case StorageModifierType.none:
                    // S
                    cGraphic.PinGraphicBase.StorageModifier = StorageModifierType.set;
                    break;
                case StorageModifierType.set:
                    // R
                    cGraphic.PinGraphicBase.StorageModifier = StorageModifierType.reset;
                    break;
                case StorageModifierType.reset:
                    // -
                    cGraphic.PinGraphicBase.StorageModifier = StorageModifierType.none;
                    break;
                default:
                    // -
                    cGraphic.PinGraphicBase.StorageModifier = StorageModifierType.none;
                    break;
            }

            if (this._undoList.IsAllowedToAddUndo)
            {
                this._undoList.StopUndoGroup(false);
            }

            this._cfcGraphicControl.Designer.RequireRedraw();
            this.UpdateButtonStatus();

            this._cfcWorkSheet.ProgramModified?.InformApplicationDataChanged(new CfcSetPinSetAction());
        }
        #endregion
    }
}
