/*
 * Supports inline editing on the CFC canvas. It fills the element combobox with intellisense
 * suggestions typed by whatever is selected, and moves the selection between linked blocks through
 * the cached, position-ordered `_allLinkedBlocks` set. It also shows expression errors on the
 * combobox and scales the instruction wizard icon with zoom on hover. The rest switches element
 * editability recursively, exposes the order-mode settings stored in the worksheet's editor
 * parameters, and shifts output variables one step in execution order with undo and change
 * notification.
 */
using Obledex.GraphicEngine.CFC.UndoManager;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Obledex.GraphicEngine.CFC.Intellisense;
using Obledex.GraphicEngine.CFC.UiComponent;
using Obledex.GraphicEngine.CFC.UiSupport;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Programming.CFC;
using SolsaVel.Programming.CFC.DataChangedAction;
using SolsaVel.Programming.CFC.EditorParameter;
using SolsaVel.Programming.CFC.GraphicObject;
using SolsaVel.Programming.CFC.UndoManager;
using SolsaVel.Programming.MultiLanguage;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.DIAStudio.Tag.Type;
using PelreLin.DranoVel.Tag.Type;
using Dalssoft.DiagramNet;
using static Dalssoft.DiagramNet.Designer;
using PelreLin.Component.Common.UI.Dialog;
using PelreLin.Component.Common.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BaseElement = Dalssoft.DiagramNet.BaseElement;
using LabelElement = Dalssoft.DiagramNet.LabelElement;
using Point = System.Drawing.Point;
using ResourceProgramminigEditor = SolsaVel.Programming.MultiLanguage.ResourceProgramminigEditor;
using Obledex.GraphicEngine.Control;

namespace Obledex.GraphicEngine.CFC
{
    public partial class Controller : PropertyObservable, UiComponent.IGraphicParent, IDisposable
    {
        #region SuggestionList
        /// <summary>
        /// Rebuilds the combobox items from the current text. The type filter comes from the
        /// selection: a variable contributes the type lists of all its connections, and a combobox
        /// inside a function block contributes that block's type name as a `DerivedType`. For a
        /// label block the list is left empty.
        /// </summary>
        private void UpdateSuggestionList(ComboBoxEdit combobox)
        {
            // Returns the index of the last '.' that is not between '[' and ']', or -1 if there is
            // none. For "a.b[c.d].e" the dots are at 1, 5 and 8; 5 is inside brackets, so the
            // result is 8. A single flag is used, not a depth counter.
            int GetLastPointPosition(string identifierStr)
            {
                int position = -1;
                bool isInsideArray = false;

                for (int i = 0; i < identifierStr.Length; i++)
                {
                    char specific = identifierStr[i];

                    if (specific.Equals('['))
                    {
                        isInsideArray = true;
                    }

                    if (specific.Equals(']'))
                    {
                        isInsideArray = false;
                    }

                    if (!isInsideArray && specific.Equals('.'))
                    {
                        position = i;
                    }
                }

                return position;
            }

            try
            {
                // `BeginUpdate` is paired with the `EndUpdate` in `finally`, so the item list is
                // released even on the early label return or an exception.
                combobox.Properties.Items.BeginUpdate();
                combobox.Properties.Items.Clear();

                var editedText = combobox.Text;
                // A set, so a type shared by several connections is passed only once.
                HashSet<BaseType> baseTypes = new HashSet<BaseType>();

                BaseElement selectedElement = _cfcGraphicControl.Designer.SelectedElement;

                if (selectedElement is CAVVariableGraphic variableElement)
                {
                    if (variableElement.GraphObject is IPinBase pinBase)
                    {
                        foreach (var connection in pinBase.ConnectionList)
                        {
                            baseTypes.UnionWith(connection.TypeList);
                        }
                    }
                }
                else if (selectedElement is ComboBoxElement cBoxElement)
                {
                    if (cBoxElement.Parent != null && cBoxElement.Parent is CAVFBGraphic fb)
                    {
                        if (fb.Block.IsLabel)
                        {
                            // Label blocks take no suggestions; the list stays cleared and
                            // `finally` still ends the update.
                            return;
                        }

                        string fbTypeName = fb.Block.TypeName;

                        baseTypes.Add(new DerivedType(fbTypeName));
                    }
                }

                // When the selection is neither a variable nor a block combobox, `baseTypes` is
                // passed empty.
                IEnumerable<ISuggestedItem> suggestedItemList = this.bIntellisense.GetSpecifyDataTypeIdentifierSuggestedList(editedText, baseTypes);
                string parentPart = string.Empty;

                int position = GetLastPointPosition(editedText);

                // The part up to and including the last top-level dot is kept, so a chosen
                // suggestion replaces only the final segment. For "motor.sp" the position is 5,
                // `parentPart` is "motor." and a suggestion "speed" becomes "motor.speed".
                if (position > -1)
                {
                    parentPart = editedText.Substring(0, position + 1);
                }


                if (suggestedItemList == null)
                {
                    // A null suggestion list yields these three fixed entries instead.
                    combobox.Properties.Items.Add("TAG_0");
                    combobox.Properties.Items.Add("TAG_1");
                    combobox.Properties.Items.Add("TAG_2");
                }
                else
                {
                    // The image map is refreshed before any icon lookup below.
                    CompletionIcon.UpdateCompletionImageMap();

                    foreach (ISuggestedItem item in suggestedItemList)
                    {
                        // Only `SuggestedItem` instances are kept, because `FullName` is written
                        // on them and they are stored as the item's `Tag`; items whose `ImageId`
                        // has no icon are skipped as well.
                        if (!(item is SuggestedItem converted))
                        {
                            continue;
                        }

                        if (!CompletionIcon.TryGetValue(item.ImageId, out var imageItem))
                        {
                            continue;
                        }

                        converted.FullName = parentPart + item.Name;
                        ImageListBoxItem box = new ImageListBoxItem(converted.FullName,
                                                                    string.Empty,
                                                                    imageItem.Item2)
                        { Tag = converted };
                        combobox.Properties.Items.Add(box);
                    }
                }
            }
            finally
            {
                combobox.Properties.Items.EndUpdate();
            }
        }

        /// <summary>
        /// Finds the element that should take the selection next, or returns `curSelectEl` when
        /// nothing is found. On the first call, with the cache empty, it fills `_allLinkedBlocks`
        /// from the elements linked to the current one. `isBackwardSearch` only affects the path
        /// that starts from a variable.
        /// </summary>
        private BaseElement GetNextComboboxEdit(BaseElement curSelectEl, bool isBackwardSearch, bool stopAtLast)
        {
            if (!_allLinkedBlocks.Any())
            {
                // Both function block graphics and their child elements count; a child contributes
                // its parent's block, and the set keeps each block once.
                foreach (BaseElement el in _cfcGraphicControl.Designer.Document.GetLinkedElements(curSelectEl).Where(x => x is CAVFBGraphic || x.Parent is CAVFBGraphic))
                {
                    if (el is CAVFBGraphic fb)
                    {
                        _allLinkedBlocks.Add(fb.Block);
                        continue;
                    }

                    if (el.Parent is CAVFBGraphic parentFb)
                    {
                        _allLinkedBlocks.Add(parentFb.Block);
                    }
                }

                // Sorted top to bottom, then left to right. Blocks at (100,50), (20,50) and
                // (10,80) become (20,50), (100,50), (10,80).
                _allLinkedBlocks = _allLinkedBlocks.OrderBy(g => g.GraphPosition.Y)
                    .ThenBy(g => g.GraphPosition.X)
                    .ToHashSet();

                // Nothing linked: stay on the current element. The cache stays empty, so the next
                // call rebuilds it.
                if (!_allLinkedBlocks.Any())
                {
                    return curSelectEl;
                }
            }


            Tuple<BaseGraphObject, BaseGraphObject> findResult = null;

            if (curSelectEl.Parent is CAVFBGraphic fbGraphic)
            {
                findResult = FindNextElement(fbGraphic.Block, false, false);
            }
            else if (curSelectEl is CAVVariableGraphic eVariableElement)
            {
                if (eVariableElement.GraphObject is IPinBase specifyPin)
                {
                    // A variable with no connections has nowhere to go.
                    if (!specifyPin.ConnectionList.Any()) return curSelectEl;

                    Block linkedBlock = null;

                    //Prioritize processing currently edited block
                    if (_currentLinkBlock != null)
                    {
                        // If `_currentLinkBlock` is set but not connected to this pin,
                        // `linkedBlock` stays null and the cache is not searched.
                        if (IsBlockConnectWithVariable(_currentLinkBlock, specifyPin))
                        {
                            linkedBlock = _currentLinkBlock;
                        }
                    }
                    else //Find the first block specifyPin belongs to
                    {
                        foreach (var block in _allLinkedBlocks)
                        {
                            if (IsBlockConnectWithVariable(block, specifyPin))
                            {
                                linkedBlock = block;
                                break;
                            }
                        }
                    }

                    if (linkedBlock != null)
                    {
                        // The direction depends on the pin kind. For an input, the reverse path is
                        // taken on a forward search; for an output, it is taken on a backward
                        // search.
                        bool isReverseFind = false;

                        if (specifyPin is InVariable inVariable)
                        {
                            findResult = FindNextElement(linkedBlock, inVariable);
                            isReverseFind = !isBackwardSearch;
                        }
                        else if (specifyPin is OutVariable outVariable)
                        {
                            findResult = FindNextElement(linkedBlock, outVariable);
                            isReverseFind = isBackwardSearch;
                        }

                        // When nothing follows from the variable itself, the search falls back.
                        // The reverse path steps to the block before `linkedBlock` via
                        // `FindPreBlock` and searches it with (true, true). Otherwise the same
                        // block is searched with (false, true).
                        if (findResult == null)
                        {
                            if (isReverseFind)
                            {
                                linkedBlock = FindPreBlock(linkedBlock);
                                findResult = FindNextElement(linkedBlock, true, true);
                            }
                            else
                            {
                                findResult = FindNextElement(linkedBlock, false, true);
                            }
                        }
                    }
                }
            }

            BaseElement basedElement = null;

            if (findResult != null)
            {
                // Maps the found graph object (`Item1`) back to its designer element, and the
                // first matching element in `Document.Elements` wins.
                basedElement = _cfcGraphicControl.Designer.Document.Elements.FirstOrDefault(ele =>
                {
                    switch (ele)
                    {
                        case CAVFBGraphic cavFBGraphic:
                            if (findResult.Item1 is Block block1)
                            {
                                return cavFBGraphic.Block.Equals(block1);
                            }

                            // A condition block with an empty `CondVarTag` is matched by its
                            // `CondVarGraphic`; otherwise it is matched by its block.
                            if (findResult.Item1 is ConditionBlock condition)
                            {
                                if (condition.CondVarTag.Equals(string.Empty))
                                {
                                    return cavFBGraphic.Equals(condition.CondVarGraphic);
                                }

                                return cavFBGraphic.Block.Equals(condition);
                            }

                            break;
                        case CAVVariableGraphic cavVariableGraphic:

                            // For a library variable, any variable graphic whose object is among
                            // its displayed out variables matches, so the first such graphic in
                            // document order is chosen.
                            if (findResult.Item1 is LibraryVariable output)
                            {
                                var index = output.GetDisplayOutVariables().IndexOf(x =>
                                {
                                    if (x.Value is OutVariable firGraphObject)
                                    {
                                        return firGraphObject.Equals(cavVariableGraphic.GraphObject);
                                    }

                                    return false;
                                });

                                if (index > -1)
                                {
                                    return true;
                                }
                            }
                            else if (findResult.Item1 is OutVariable)
                            {
                                return findResult.Item1.Equals(cavVariableGraphic.GraphObject);
                            }

                            break;
                    }

                    return false;
                });
            }

            // Falls back to the current element when no match was found.
            return basedElement ?? curSelectEl;
        }


        #endregion SuggestionList

        /// <summary>
        /// Sets or clears the error shown on the combobox by validating its `EditValue` text as a
        /// variable expression. Label blocks, type-name elements and other selections return
        /// without touching the existing error state. `EditValue` is expected to be non-null here.
        /// </summary>
        private void UpdateComboErrorInformation(DComboBoxEdit combo)
        {
            BaseElement baseElement = _cfcGraphicControl.Designer.SelectedElement;

            if (baseElement is CAVVariableGraphic)
            {
                string errorMessage = this.bUiSupportHandler.GetVariableExpressionErrorMessage(combo.EditValue.ToString());
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    UiControlUtils.SetError(combo, errorMessage);
                }
                else
                {
                    // An empty message clears a previously set error.
                    UiControlUtils.SetError(combo, string.Empty);
                }
            }
            else if (baseElement is ComboBoxElement cBoxElement)
            {
                if (cBoxElement.Parent != null && cBoxElement.Parent is CAVFBGraphic fb)
                {
                    if (fb.Block.IsLabel)
                    {
                        return;
                    }

                    // The block's type-name element is not validated as an expression.
                    if (baseElement is IFBTypeName)
                    {
                        return;
                    }

                    string errorMessage = this.bUiSupportHandler.GetVariableExpressionErrorMessage(combo.EditValue.ToString());
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        UiControlUtils.SetError(combo, errorMessage);
                    }
                    else
                    {
                        UiControlUtils.SetError(combo, string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Swaps in the hover image, or the initial one if there is none, at `DefaultHeight` times
        /// zoom, and shows the tooltip near the cursor. With `DefaultHeight` 24 and zoom 1.5 the
        /// image is 36 high.
        /// </summary>
        private void InstructionWizard_MouseEnter(object sender, EventArgs e)
        {            
            DPictureBox pictureBoxSender = sender as DPictureBox;

            if (pictureBoxSender != null && pictureBoxSender.InitialImage != null)
            {
                float focusRate = _cfcGraphicControl.Designer.Document.Zoom;

                Rectangle viewPoint = _cfcGraphicControl.Designer.GetDocumentViewport();
                Image focusImage = pictureBoxSender.HoverImage ?? pictureBoxSender.InitialImage;

                int focusHeight = (int)Math.Round(pictureBoxSender.DefaultHeight * focusRate);
                pictureBoxSender.Image = focusImage.ResizeImage(focusHeight);
                // The cursor goes from screen to designer client coordinates, then to document
                // coordinates via `Gsc2Goc`.
                Point initialPoint = _cfcGraphicControl.Designer.Gsc2Goc(_cfcGraphicControl.Designer.PointToClient(Cursor.Position));
                // Back to client pixels: the viewport origin is subtracted, 20 units are added
                // below the cursor, and the result is scaled by zoom. A document point (300,200)
                // with viewport (100,50) and zoom 2 gives ((300-100)*2, (200+20-50)*2) =
                // (400,340).
                Point actualPoint = new Point((int)((initialPoint.X - viewPoint.X) * focusRate), (int)((initialPoint.Y + 20 - viewPoint.Y) * focusRate));
                pictureBoxSender.ToolTip.Show(ResourceProgramminigEditor.PRG_API_EDITOR_BASIC, _cfcGraphicControl.Designer, actualPoint, _showToolTipTime);
            }
        }

        /// <summary>
        /// Restores the initial image at the current zoom and hides the tooltip shown on enter.
        /// </summary>
        private void InstructionWizard_MouseLeave(object sender, EventArgs e)
        {
            
            DPictureBox pictureBoxSender = sender as DPictureBox;

            if (pictureBoxSender != null && pictureBoxSender.InitialImage != null)
            {
                int focusHeight = (int)Math.Round(pictureBoxSender.DefaultHeight * _cfcGraphicControl.Designer.Document.Zoom);
                pictureBoxSender.Image = pictureBoxSender.InitialImage.ResizeImage(focusHeight);

                pictureBoxSender.ToolTip.Hide(_cfcGraphicControl.Designer);
            }
        }

        private void InstructionWizard_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the left button opens the wizard handler.
            if (e.Button == MouseButtons.Left)
            {
                this.bInstructionWizardHandler.OnMouseDown();
            }
        }


        /// <summary>
        /// Applies `canEdit` to movement and read-only state, recursing into the sub-elements of
        /// blocks, variables and pins. Pins only recurse, and element types not listed are left
        /// unchanged.
        /// </summary>
        private void CanGraphicEdit(IList<BaseElement> elements, bool canEdit)
        {
            bool isReadOnly = !canEdit;
            foreach (BaseElement ele in elements)
            {
                switch (ele)
                {
                    case CAVCommentGraphic cavComment:
                        ((IMoveController)cavComment.GetController()).CanMove = canEdit;
                        cavComment.Label.ReadOnly = isReadOnly;
                        break;
                    case CAVFBGraphic fb:
                        ((IMoveController)fb.GetController()).CanMove = canEdit;

                        if (fb.InstanceNameElement != null)
                        {
                            fb.InstanceNameElement.ReadOnly = isReadOnly;
                        }

                        // The type-name element is switched only when it can be selected.
                        if (fb.BlockTypeNameElement != null && fb.BlockTypeNameElement.CanSelect)
                        {
                            fb.BlockTypeNameElement.ReadOnly = isReadOnly;
                        }

                        CanGraphicEdit(ele.SubElements, canEdit);
                        break;
                    case CAVVariableGraphic cavVariable:
                        ((IMoveController)cavVariable.GetController()).CanMove = canEdit;
                        if (cavVariable is IComboBoxElement comCavVariable)
                        {
                            comCavVariable.ComboBoxElement.ReadOnly = isReadOnly;
                        }

                        CanGraphicEdit(ele.SubElements, canEdit);
                        break;

                    case CAVPinGraphic cavPinGraphic:
                        CanGraphicEdit(cavPinGraphic.SubElements, canEdit);
                        break;
                }
            }

            // Runs on every recursive call too, so the final value is always `canEdit`.
            _cfcGraphicControl.Designer.IsConnectionBehavior = canEdit;
        }

        /// <summary>
        /// The getter reads the worksheet setting, while the setter also drives the display
        /// parameter `_gParam`.
        /// </summary>
        public bool IsDisplayOutVariableExecutionOrderId
        {
            get => _cfcWorkSheet.EditorParameters.IsDisplayOutVariableExecutionOrderId;
            set
            {
                // In AutoDataFlow mode the display is forced off, although the worksheet setting
                // below still stores the requested value.
                if (EditOrderMode.Equals(OrderMode.AutoDataFlow))
                {
                    _gParam.DisplayOutVarExecutionOrdId.Value = false;
                }
                else
                {
                    _gParam.DisplayOutVarExecutionOrdId.Value = value;
                }

                // `_gParam` has already been updated at this point; only the worksheet write is
                // skipped when unchanged.
                if (_cfcWorkSheet.EditorParameters.IsDisplayOutVariableExecutionOrderId == value)
                {
                    return;
                }

                _cfcWorkSheet.EditorParameters.IsDisplayOutVariableExecutionOrderId = value;
            }
        }

        public OrderMode EditOrderMode
        {
            get => _cfcWorkSheet.EditorParameters.OrderMode;
            // Setting the same mode does nothing. A change is stored, the canvas order display is
            // refreshed, and the application is told the program changed.
            set
            {
                if (_cfcWorkSheet.EditorParameters.OrderMode == value)
                {
                    return;
                }

                _cfcWorkSheet.EditorParameters.OrderMode = value;
                UpdateCanvasOrderDisplay();
                _cfcWorkSheet.ProgramModified?.InformApplicationDataChanged(new CfcEditOrderModeChangedAction());
            }
        }

        /// <summary>
        /// Delegates ordering to the worksheet's `AutoOrder`.
        /// </summary>
        public void AutoDataFlow()
        {
            _cfcWorkSheet.AutoOrder();
        }

        /// <summary>
        /// Moves the selected output variables one step up or down in execution order within the
        /// connection list of the block they connect to. It records undo, redraws, refreshes
        /// buttons and reports the change. It returns early when ordering is not allowed or the
        /// move would pass an end.
        /// </summary>
        public void ToolOrder_OutVar(bool isUp)
        {
            if (!IsOutVarCanOrder())
            {
                return;
            }

            // The selection is snapshotted by `ToList`, while the projection and sort rerun on
            // each enumeration below. The result is ascending by execution order.
            var selectedVariable = _cfcGraphicControl.Designer.Document.SelectedElements.OfType<CAVVariableOutGraphic>()
                .ToList()
                .Select(x => x.OutVariable)
                .OrderBy(x => x.ExecutionOrderId);

            int variableCount = selectedVariable.Count();
            // All moves use the first selected variable's first connection as the owning block.
            IPinBase selectedBlock = selectedVariable.FirstOrDefault().ConnectionList.FirstOrDefault();

            if (isUp)
            {
                // Returns when the selection is empty (null != false) or the first variable is
                // already at order 0.
                if (selectedVariable.FirstOrDefault()?.ExecutionOrderId.Equals(0) != false)
                {
                    return;
                }
            }
            else
            {
                // `lastOrder` is the highest execution order among the block's output variables;
                // moving down stops if the last selected variable already has it.
                int lastOrder = selectedBlock.ConnectionList.OfType<OutVariable>().ToList().OrderBy(x => x.ExecutionOrderId)
                    .LastOrDefault()
                    .ExecutionOrderId;
                if (selectedVariable.LastOrDefault()?.ExecutionOrderId.Equals(lastOrder) != false)
                {
                    return;
                }
            }

            var undoItems = new List<(int[] indexMoveItem, IPinBase outVariable)>(variableCount);

            foreach (var variable in selectedVariable)
            {
                int itemIndex = selectedBlock.ConnectionList.IndexOf(variable);
                int executeId = variable.ExecutionOrderId;

                // The target is the neighbour whose order is one less when moving up, or one more
                // when moving down. Moving up with orders 2 and 3 selected pairs 2 with 1 and 3
                // with 2.
                var targetVariable = selectedBlock.ConnectionList.FirstOrDefault(x => x is OutVariable ele && ele.ExecutionOrderId == executeId + (isUp ? -1 : 1));

                int targetIndex = selectedBlock.ConnectionList.IndexOf(targetVariable);

                // Each pair holds the variable's current index and its target's index in the
                // connection list.
                undoItems.Add((new[] { itemIndex, targetIndex }, variable));
            }

            if (!isUp)
            {
                // Moving down, the pairs are reversed so the variable with the highest order comes
                // first, mirroring the ascending order used for moving up.
                undoItems.Reverse();
            }

            // The undo entry is recorded before the list changes, and only when the undo list
            // allows it.
            if (_undoList.IsAllowedToAddUndo)
            {
                _undoList.AddUndo(new CAVUndoOutVarsExecutionOrder(undoItems, selectedBlock));
            }

            // `MoveItems` applies the same pairs stored in the undo entry.
            selectedBlock.ConnectionList.MoveItems(undoItems);

            // Redraw and button refresh follow the move; then a direction-specific action reports
            // the change.
            _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.Element, true);
            UpdateButtonStatus();

            if (isUp)
            {
                _cfcWorkSheet.ProgramModified?.InformApplicationDataChanged(new CfcOutVariableOrderUpAction());
            }
            else
            {
                _cfcWorkSheet.ProgramModified?.InformApplicationDataChanged(new CfcOutVariableOrderDownAction());
            }
        }
    }
}
