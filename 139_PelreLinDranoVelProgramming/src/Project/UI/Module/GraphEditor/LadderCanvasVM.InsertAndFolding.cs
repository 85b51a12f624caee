/*
 * Editing commands for the ladder canvas: inserting trigger, API, contact and POU blocks into the
 * selected network, rebuilding existing blocks from an API or POU definition, re-focusing the
 * highlighted block or line after a layout reload, showing and hiding drop arrows while dragging,
 * and folding networks and their comments. Most public handlers follow one pattern: take keyboard
 * focus, change GraphicCanvasData (inserts go through its undo/redo path), hide active editors and
 * the area selection, then raise a content-changed notification so the canvas is recalculated.
 * Insertion methods share state through ActiveShape, ActiveLine, ActiveDefaultLine and the area
 * selection, whose visibility decides the target object and hit type. A folded target network is
 * unfolded before anything is inserted into it.
 */
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using DevExpress.Mvvm.UI.Interactivity;
using PelreLin.DranoVel.Tag;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Controls;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using System.Windows.Input;
using IObject = PelreLin.DranoVel.Programming.Utility.GraphicDefition.IObject;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Utility.Option;
using DeviceOption = PelreLin.DIAStudio.Programming.UI.Utility.Device.DeviceOption;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderCanvasVM : Canvas, IGraphicLangAddressUsages, IDisposable, IGraphicEventObject, ICommandRerouter, ICommonEdit, IFindReplace
    {
        #region Event Handlers

        /// <summary>
        /// Event when trigger FB and PN operation is triggered.
        /// </summary>
        public void OnTriggerFbParallelAbove()
        {
            // Moves keyboard focus to the canvas so key input after the toolbar action is handled
            // by this editor.
            Keyboard.Focus(this);

            // Downward insertion is not allowed on a transition output, so the command shows the
            // invalid-operation message and stops without changing the network.
            if (IsOnTransitionOutput())
            {
                ShowInvalidErrorMessge("");
                return;
            }

            // With nothing focused or selected, the trigger block goes to the END position;
            // otherwise the hit type comes from the active shape's object type with a downward
            // direction, placing the block in parallel below it.
            HIT_TYPE hitType = HIT_TYPE.END;

            if (ActiveShape.Visibility == Visibility.Visible || ActiveLine.Visibility == Visibility.Visible || IsShowActiveAreaSelection())
            {
                hitType = Utilities.GetHitType(ActiveShape.ObjectType, INSERT_DIRECTION.IDIR_DOWN);
            }

            // Both conditions must hold for FB_PN: the TS_INSERT_ADR_TP tool must exist and the
            // firmware platform of the current device must not be EXTERNAL; in every other case
            // FB_NP is inserted.
            if (OnIsToolExisted(LDToolPattern.TS_INSERT_ADR_TP) && DeviceOption.GetFwPlatform(DeviceInfoObject.ProductType, DeviceInfoObject.ProductSeries) != DeviceOption.E_FW_PLATFORM.EXTERNAL)
            {
                this.InsertTriggerFb(TRIGGER_TYPE.FB_PN, "", hitType);
            }
            else
            {
                this.InsertTriggerFb(TRIGGER_TYPE.FB_NP, "", hitType);
            }

            // Editors and the area selection are cleared after insertion so no overlay stays over
            // the changed network.
            this.HideActiveEditors();
            this.HideActiveAreaSelection();
        }

        /// <summary>
        /// Event when insert trigger NOT or NP or PN operation is triggered.
        /// </summary>
        public void InsertTrigger(ProgrammingApi api)
        {
            Keyboard.Focus(this);
            // Only the API names NOT, NP and PN insert a trigger; any other name falls to the
            // default case and leaves the canvas unchanged apart from the keyboard focus.
            switch (api.Name)
            {
                case "NOT":
                    this.InsertTrigger(TRIGGER_TYPE.TT_NOT, "");
                    break;
                case "NP":
                    this.InsertTrigger(TRIGGER_TYPE.NP, "");
                    break;
                case "PN":
                    this.InsertTrigger(TRIGGER_TYPE.PN, "");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Event when symbol and address mode setting in cancas is changed.
        /// </summary>
        public void OnContentSymbolAndAddressMode(SYMBOL_MODE symbolMode)
        {
            Keyboard.Focus(this);
            // The mode is applied to the canvas data first; editors and selection are hidden
            // before the change event so the redraw uses the new symbol/address display. The event
            // is raised only when a handler is attached.
            this.GraphicCanvasData.UpdateContentSymbolAddressMode(symbolMode);
            this.HideActiveEditors();
            this.HideActiveAreaSelection();
            this.OnContentChangedEvent?.Invoke();
        }

        #endregion

        #region Functions

        /// <summary>
        /// Clears every focus indicator: the block focus shape, the focus lines and the area
        /// selection.
        /// </summary>
        private void HideFocusElements(long currNetworkID = 0)
        {
            this.HideActiveFocusShape();
            this.HideActiveFocusLines();
            this.HideActiveFocusLines();
            this.HideActiveAreaSelection();
        }

        /// <summary>
        /// Refresh focus elements after network layout is reloaded.
        /// </summary>
        /// <param name="currNetworkID">Current network's id.</param>
        /// <param name="isRefreshNetwork">Is refresh network or only update focus shapes.</param>
        /// <returns>A boolean value to indicate whether the block under the focus is refreshed.</returns>
        public bool RefreshFocusElements(long currNetworkID = 0, bool isRefreshNetwork = true)
        {
            bool isRefreshed = false;
            // Only one kind of focus is refreshed, checked in this order: block focus shape, focus
            // line, default focus line. A currNetworkID of 0 means any network; otherwise focus
            // that lies in a different network is hidden instead of refreshed. Example:
            // currNetworkID 5 with ActiveShape.NetworkID 3 hides the shape and returns false.
            if (this.IsShowActiveFocusShape())
            {
                if (currNetworkID == 0)
                {
                    isRefreshed = RefreshFocusBlock();
                }
                else if (ActiveShape.NetworkID == currNetworkID)
                {
                    isRefreshed = RefreshFocusBlock();
                }
                else
                {
                    this.HideActiveFocusShape();
                }
            }
            else if (this.IsShowActiveFocusLine())
            {
                if (currNetworkID == 0)
                {
                    isRefreshed = RefreshFocusLine(isRefreshNetwork);
                }
                else if (ActiveLine.NetworkID == currNetworkID)
                {
                    isRefreshed = RefreshFocusLine(isRefreshNetwork);
                }
                else
                {
                    this.HideActiveFocusLines();
                }
            }
            else if (this.IsShowActiveDefaultFocusLine())
            {
                // The default focus line is hidden through HideActiveFocusLines, the same call
                // used for the ordinary focus line.
                if (currNetworkID == 0)
                {
                    isRefreshed = RefreshFocusLine(isRefreshNetwork);
                }
                else if (ActiveDefaultLine.NetworkID == currNetworkID)
                {
                    isRefreshed = RefreshFocusLine(isRefreshNetwork);
                }
                else
                {
                    this.HideActiveFocusLines();
                }
            }

            // False when nothing was focused, the focus was hidden, or the focused object could
            // not be found again.
            return isRefreshed;
        }

        /// <summary>
        /// Re-resolves the network and block from the IDs stored on ActiveShape and asks that
        /// network to focus the block again; returns false if the shape is hidden or either lookup
        /// finds nothing, for example when the block no longer exists after a reload.
        /// </summary>
        private bool RefreshFocusBlock()
        {
            bool isRefreshed = false;
            if (ActiveShape.Visibility == Visibility.Visible)
            {
                NetworkCanvasData focusNetwork = this.GraphicCanvasModel().FindNetworkByUUID(ActiveShape.NetworkID) as NetworkCanvasData;
                if (focusNetwork != null)
                {
                    BlockCanvasData focusData = focusNetwork.FindBlockByUUID(ActiveShape.ID) as BlockCanvasData;
                    if (focusData != null)
                    {
                        focusNetwork.OnFocusOnBlock(focusData);
                        isRefreshed = true;
                    }
                }
            }

            return isRefreshed;
        }

        private bool RefreshFocusLine(bool isRefreshNetwork = true)
        {
            bool isRefreshed = false;
            // ActiveLine takes priority over ActiveDefaultLine when both are visible.
            ObjActiveShape activeLine = null;
            if (ActiveLine.Visibility == Visibility.Visible)
            {
                activeLine = ActiveLine;
            }
            else if (ActiveDefaultLine.Visibility == Visibility.Visible)
            {
                activeLine = ActiveDefaultLine;
            }

            if (activeLine != null)
            {
                NetworkCanvasData focusNetwork = this.GraphicCanvasModel().FindNetworkByUUID(activeLine.NetworkID) as NetworkCanvasData;
                if (focusNetwork != null)
                {
                    // The line's ID is first resolved as a block and, failing that, as a branch
                    // block; the stored hit type is passed so the same side of the object gets the
                    // focus again, and isRefreshNetwork is forwarded unchanged.
                    BlockCanvasData focusData = focusNetwork.FindBlockByUUID(activeLine.ID) as BlockCanvasData;
                    if (focusData != null)
                    {
                        focusNetwork.OnFocusOnLine(focusData, activeLine.HitType, isRefreshNetwork);
                        isRefreshed = true;
                    }
                    else
                    {
                        BlockBranchData focusLineData = focusNetwork.FindBranchBlockByUUID(activeLine.ID) as BlockBranchData;
                        if (focusLineData != null)
                        {
                            focusNetwork.OnFocusOnLine(focusLineData, activeLine.HitType, isRefreshNetwork);
                            isRefreshed = true;
                        }
                    }
                }
            }

            return isRefreshed;
        }

        /// <summary>
        /// Event when the default position is focused.
        /// </summary>
        public void OnFocusOnDefaultPosition()
        {
            // Focuses the first block of the network at index 0. If there is no network, that
            // network is folded, or it has no block, the focus shape is hidden instead; online
            // editors are hidden in every case.
            INetwork firstNetwork = this.GraphicCanvasModel().FindNetworkByIndex(0);
            if (firstNetwork == null || (firstNetwork as NetworkCanvasData).IsFoldingIn())
            {
                ActiveShape.Visibility = Visibility.Hidden;
            }
            else
            {
                NetworkCanvasData network = firstNetwork as NetworkCanvasData;
                IObject firstBlock = network.FindFirstBlock();
                if (firstBlock == null)
                {
                    ActiveShape.Visibility = Visibility.Hidden;
                }
                else
                {
                    network.OnFocusOnBlock(firstBlock as BlockCanvasData);
                }
            }

            HideOnlineEditors();
        }

        /// <summary>
        /// Hide all editors for online.
        /// </summary>
        private void HideOnlineEditors()
        {
            // Hides the active editor and puts both the boolean and value editors into their
            // folded-in state.
            this.HideActiveEditor();
            activeBooleanEditor.FoldingInSetting();
            activeValueEditor.FoldingInSetting();
        }

        /// <summary>
        /// Insert an API instruction block.
        /// </summary>
        /// <param name="api">API to be inserted.</param>
        /// <returns>True is success, false is failure.</returns>
        public bool InsertAPIBlock(ProgrammingApi api)
        {
            Keyboard.Focus(this);
            // An empty canvas gets one network first, so there is always a network to select and
            // insert into.
            if (!this.GraphicCanvasModel().IsNetworkExist())
            {
                AddNetwork(INSERT_DIRECTION.BRANCH_DOWN, false, false);
            }

            NetworkCanvasData firstSelectedNetwork = this.GraphicCanvasData.GetFirstSelectedNetwork() as NetworkCanvasData;
            // No selected network means there is no insertion target; returns false before any
            // editor or selection is touched.
            if (firstSelectedNetwork == null)
            {
                return false;
            }

            // Inserting into a folded network unfolds it first.
            if (firstSelectedNetwork.IsFoldingIn())
            {
                this.GraphicCanvasData.ToggleNetworkFolding(firstSelectedNetwork.ID);
            }

            // A focused shape gives a hit type with a leftward direction; without one the hit type
            // starts as HT_NONE and is filled in below.
            HIT_TYPE hitType = this.IsShowActiveFocusShape() ? Utilities.GetHitType(ActiveShape.ObjectType, INSERT_DIRECTION.IDIR_LEFT) : HIT_TYPE.HT_NONE;
            long hitObjID = 0;
            if (IsShowActiveAreaSelection())
            {
                // With an area selection, the insertion point and hit type are taken from the
                // selection through the ref arguments, and the selection is then removed.
                this.GetAreaSelectionInsertionInfo(this.GetCurrentAreaSelection(), OBJECT_TYPE.BLOCK, ref hitType, ref hitObjID);
                this.HideActiveAreaSelection();
            }
            else
            {
                hitType = hitType == HIT_TYPE.HT_NONE ? firstSelectedNetwork.HitObjType : hitType;
                // Without a selection the caller's focus decides: the visible ActiveShape's ID,
                // otherwise the last entry of the network's HitObjsID, which therefore must not be
                // empty when no shape is visible.
                hitObjID = ActiveShape.Visibility == Visibility.Visible ? ActiveShape.ID : firstSelectedNetwork.HitObjsID[firstSelectedNetwork.HitObjsID.Count - 1];
            }

            // The insert goes through the undo/redo path and yields null on failure; editors are
            // hidden and the change event raised whatever the outcome.
            var block = this.GraphicCanvasData.InsertBlockUseUndoRedo(firstSelectedNetwork, InstructionUIUtility.GetBlockInfo(api), hitObjID, hitType, INSTRUCTION_TYPE.INSTR_API_BLOCK);

            this.HideActiveEditors();
            this.HideActiveAreaSelection();
            this.OnContentChangedEvent?.Invoke();

            if (block == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Event when adding a new block in network.
        /// </summary>
        /// <param name="api">New block info.</param>
        /// <param name="hitType">Hit type of canvas object.</param>
        /// <param name="targetBlockID">Target block id.</param>
        /// <param name="isOrInstruction">Is or instruction.</param>
        public bool InsertBlock(BlockInfo api, HIT_TYPE hitType, INSTRUCTION_TYPE instr = INSTRUCTION_TYPE.INSTR_API_BLOCK, long targetBlockID = 0, bool isOrInstruction = false)
        {
            bool isInserted = false;
            Keyboard.Focus(this);

            // GetDirection is called with the same hitType twice; a result of IDIR_DOWN or
            // BRANCH_DOWN counts as a downward insertion, which is rejected on a transition
            // output.
            if (Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.IDIR_DOWN || Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.BRANCH_DOWN)
            {
                if (IsOnTransitionOutput())
                {
                    ShowInvalidErrorMessge("");
                    return isInserted;
                }
            }

            if (!this.GraphicCanvasModel().IsNetworkExist())
            {
                // As with API blocks, an empty canvas gets a network before the selected network
                // is looked up.
                AddNetwork(INSERT_DIRECTION.BRANCH_DOWN, false, false);
            }

            NetworkCanvasData firstSelectedNetwork = this.GraphicCanvasData.GetFirstSelectedNetwork() as NetworkCanvasData;
            if (firstSelectedNetwork == null)
            {
                return isInserted;
            }

            if (firstSelectedNetwork.IsFoldingIn())
            {
                this.GraphicCanvasData.ToggleNetworkFolding(firstSelectedNetwork.ID);
            }

            // The focused shape's hit type only matters for the area-selection branch; the other
            // branch overwrites blockHitType.
            HIT_TYPE blockHitType = this.IsShowActiveFocusShape() ? Utilities.GetHitType(ActiveShape.ObjectType, INSERT_DIRECTION.IDIR_LEFT) : HIT_TYPE.HT_NONE;
            long hitObjID = 0;
            if (IsShowActiveAreaSelection())
            {
                // The selection is checked against the object type that instr maps to;
                // BLOCK_TYPE.NONE means the selection cannot take this kind of block, so the
                // selection is hidden, the error is shown and isInserted stays false.
                BLOCK_TYPE result = this.GetAreaSelectionInsertionInfo(this.GetCurrentAreaSelection(), Utilities.GetObjectType(instr), ref blockHitType, ref hitObjID);
                if (result == BLOCK_TYPE.NONE)
                {
                    this.HideActiveAreaSelection();
                    ShowInvalidErrorMessge("");
                }
                else
                {
                    // Create a block.
                    BlockBase newBlock = firstSelectedNetwork.CreateBlock(api, instr);
                    // InsertBlocksOnGroupBlock works on a list of objects, so the single new block
                    // is wrapped in a one-item list.
                    List<ObjectBase> blocks = new List<ObjectBase>() { newBlock };

                    // The direction is derived from the caller's hitType and the OR-instruction
                    // flag, not from the hit type computed for the selection.
                    INSERT_DIRECTION direction = GetOrInstructionInsertDirection(hitType, isOrInstruction);

                    // Insert a block into network.
                    isInserted = this.InsertBlocksOnGroupBlock(firstSelectedNetwork, blocks, direction);
                    this.HideActiveAreaSelection();
                }
            }
            else
            {
                // A caller-supplied hit type wins; HT_NONE falls back to the network's HitObjType.
                // Example: hitType HT_NONE with a focused shape still uses
                // firstSelectedNetwork.HitObjType here.
                blockHitType = hitType == HIT_TYPE.HT_NONE ? firstSelectedNetwork.HitObjType : hitType;
                hitObjID = ActiveShape.Visibility == Visibility.Visible ? ActiveShape.ID : firstSelectedNetwork.HitObjsID[firstSelectedNetwork.HitObjsID.Count - 1];
                // A nonzero targetBlockID overrides the focus-derived object. Example:
                // targetBlockID 42 inserts relative to block 42 regardless of ActiveShape.
                hitObjID = targetBlockID == 0 ? hitObjID : targetBlockID;

                // When the TS_INSERT_EN_ENO tool is present, the block is inserted without EN and
                // ENO pins.
                if (this.OnIsToolExisted(LDToolPattern.TS_INSERT_EN_ENO))
                {
                    api.EN = false;
                    api.ENO = false;
                }

                // Success is judged only by a non-null result from the undo/redo insert.
                if (this.GraphicCanvasData.InsertBlockUseUndoRedo(firstSelectedNetwork, api, hitObjID, blockHitType, instr) != null)
                {
                    isInserted = true;
                }
            }

            // Runs after both branches, including the rejected-selection case, so the canvas is
            // always refreshed before the result is returned.
            this.HideActiveEditors();
            this.HideActiveAreaSelection();
            this.OnContentChangedEvent?.Invoke();
            return isInserted;
        }

        /// <summary>
        /// Event when update a block after interface edit is completed.
        /// </summary>
        /// <param name="networkID">Network ID.</param>
        /// <param name="blockID">Block's id.</param>
        /// <param name="api">API that is selected.</param>
        public void OnUpdateBlock(long networkID, long blockID, ProgrammingApi api)
        {
            Keyboard.Focus(this);
            // The network is looked up and cast without a null check, so networkID must name an
            // existing network; a null api produces an empty BlockInfo with EN and ENO both false.
            BlockInfo info = null;
            if (api == null)
            {
                info = new BlockInfo(false, false);
            }
            else
            {
                info = this.InstructionUIUtility.GetBlockInfo(api);
            }

            (this.GraphicCanvasData.FindNetworkByUUID(networkID) as NetworkCanvasData).UpdateBlock(blockID, info);
            this.OnContentChangedEvent?.Invoke();
        }

        /// <summary>
        /// Event when update a block pou.
        /// </summary>
        /// <param name="networkID">Network ID.</param>
        /// <param name="blockID">Block's id.</param>
        /// <param name="pou">Pou that is selected.</param>
        public void OnUpdateBlock(long networkID, long blockID, POU pou, PelreLin.DranoVel.Programming.Model.BlockInfo blkInfo,bool IsSetValue= true, bool IsCalcuateCanvas = true)
        {
            Keyboard.Focus(this);
            // A null pou leaves the instruction type as INSTR_API_BLOCK and passes null input and
            // output lists along with an empty BlockInfo.
            PelreLin.DranoVel.Programming.Model.BlockInfo info = null;
            List<Variable> inputInfo = null;
            List<Variable> outputInfo = null;
            INSTRUCTION_TYPE objType = INSTRUCTION_TYPE.INSTR_API_BLOCK;
            if (pou == null)
            {
                info = new PelreLin.DranoVel.Programming.Model.BlockInfo(false, false);
            }
            else
            {
                //Find object type from POU's type.
                objType = GetObjectType(pou.PouType);

                //Retrieve function definition: inputs and outputs information.
                PelreLin.DranoVel.Programming.Project.VariableWorkSheet.VarWorkSheet varWorkSheet = pou.GetVarWorkSheet();
                // Inputs include both input and in-out variables; both lists are materialised so
                // the output list can be modified below.
                inputInfo = varWorkSheet.GetInputAndInOutVariables().ToList();
                outputInfo = varWorkSheet.GetOutputVariables().ToList();

                // A function's return value is added as the first output, named after the POU with
                // its return type. Example: a function named Add returning INT gets an output list
                // starting with Add of type INT.
                if (objType == INSTRUCTION_TYPE.FC)
                {
                    outputInfo.Insert(0, new Variable(pou.Name, pou.ReturnType, VarScope.VAR_OUTPUT));
                }

                //FB: for instance, name doesn't contain namespace. FC: name may contain no namespace, as dummy function. 
                string nameSpace = pou.NameSpace;
                // The namespace is only kept in the block name when the TS_INSERT_PRG_NM tool is
                // present; otherwise an empty namespace is used.
                if (!this.OnIsToolExisted(LDToolPattern.TS_INSERT_PRG_NM))
                {
                    nameSpace = string.Empty;
                }

                // The new block info is built from the definition and then aligned with the
                // existing block's values through SynchronizeBlockValues.
                info = this.InstructionUtility.GetBlockInfo(nameSpace, pou.Name, inputInfo, outputInfo);

                //Because addresses need to be re-calculated again, there is no need to refer to IEC address.
                info.SynchronizeBlockValues(objType, blkInfo);
            }

            (this.GraphicCanvasData.FindNetworkByUUID(networkID) as NetworkCanvasData).UpdateBlock(blockID, info, inputInfo, outputInfo,(int)objType,IsSetValue);
            // When IsCalcuateCanvas is false no content-changed event is raised here, leaving
            // canvas recalculation to the caller.
            if (IsCalcuateCanvas)
            {
                this.OnContentChangedEvent?.Invoke();
            }
        }

        /// <summary>
        /// Get Object Type from pouType.
        /// </summary>
        /// <param name="pouType">POU's type.</param>
        /// <returns>Object type.</returns>
        private static INSTRUCTION_TYPE GetObjectType(PouType pouType)
        {
            // Only PouType.FUNCTION maps to FC; FUNCTION_BLOCK and any other POU type map to FB.
            INSTRUCTION_TYPE objType = INSTRUCTION_TYPE.FB;
            if (pouType == PouType.FUNCTION_BLOCK)
            {
                objType = INSTRUCTION_TYPE.FB;
            }
            else if (pouType == PouType.FUNCTION)
            {
                objType = INSTRUCTION_TYPE.FC;
            }

            return objType;
        }

        #endregion

        #region Allow / Disallow insert arrow display

        /// <summary>
        /// Show all arrows for inserting.
        /// </summary>
        /// <param name="displayArea">Canvas's display area.</param>
        /// <param name="commandType">Current command type.</param> 
        /// <param name="excludeObjID">Excludes which object's ID.</param> 
        /// <param name="direction">Direction condition of insertion.</param> 
        public void ShowAllowedDraggingArrow(Rect displayArea, OBJECT_TYPE commandType, long excludeObjID = 0, INSERT_DIRECTION direction = INSERT_DIRECTION.UNKNOWN)
        {
            // Drop arrows are never shown in monitor, force or operate mode; in simulation they
            // are suppressed when the canvas is read-only or the FB-instance check returns true,
            // and a missing handler counts as false.
            if (this.OnlineMode == ProgrammingDef.ONLINE_MODE.MODE_MONITOR || this.OnlineMode == ProgrammingDef.ONLINE_MODE.FORCE
                || this.OnlineMode == ProgrammingDef.ONLINE_MODE.OPERATE)
            {
                return;
            }
            else if (this.OnlineMode == ProgrammingDef.ONLINE_MODE.SIMULATION)
            {
                if (this.IsReadOnlyMode() || (this.OnIsFBInstanceEvent?.Invoke() ?? false))
                {
                    return;
                }
            }

            // No arrows are drawn while an area selection is visible.
            bool isShowActiveAreaSelection = this.IsShowActiveAreaSelection();
            if (isShowActiveAreaSelection)
            {
                return;
            }

            foreach (INetwork network in this.GraphicCanvasData.networks)
            {
                NetworkCanvasData networkCanvasData = network as NetworkCanvasData;

                // Only unfolded networks with non-negative position and size whose rectangle
                // intersects displayArea get arrows, filtered by the canvas rules, the excluded
                // object ID and the direction.
                if (!networkCanvasData.IsFoldingIn())
                {
                    if (networkCanvasData.X < 0 || networkCanvasData.Y < 0 || networkCanvasData.Width < 0 || networkCanvasData.Height < 0)
                    {
                        // Do not display if out of canvase
                    }
                    else
                    {
                        Rect networkRect = new Rect(networkCanvasData.X, networkCanvasData.Y, networkCanvasData.Width, networkCanvasData.Height);
                        if (displayArea.IntersectsWith(networkRect))
                        {
                            networkCanvasData.ShowAllowedDraggingArrow(commandType, this.GraphicCanvasData.Rules, excludeObjID, direction);
                        }
                    }
                }
            }
        }       

        /// <summary>
        /// Event when show drag rectangle by vertical line.
        /// </summary>
        public void OnShowAllowedDraggingRectByVerticalLineHanlder(object sender, EventArgs e)
        {
            ShowAllowedDraggingRectByVerticalLine();
        }

        /// <summary>
        /// Show drag rectangle by vertical line.
        /// </summary>
        public void ShowAllowedDraggingRectByVerticalLine()
        {
            // The network at CurrentNetworkIndex is cast and used without a null check, so the
            // index must refer to an existing network.
            var network = this.GraphicCanvasData.FindNetworkByIndex(this.GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData;
            network.ShowAllowedDraggingRectByVerticalLine();
        }
        
		/// <summary>
        /// Hide all dragging arrow.
        /// </summary>
        /// <param name="displayArea">Canvas's display area.</param>
        /// <param name="isLeaveDragging">Leave dragging invoked?</param>
        public void HideAllDraggingArrow(Rect displayArea, bool isLeaveDragging = false)
        {
            // Unlike the show path, folded networks are not skipped here; the same bounds and
            // display-area intersection test decides which networks hide their arrows.
            foreach (var network in this.GraphicCanvasData.networks)
            {
                NetworkCanvasData networkCanvasData = network as NetworkCanvasData;
                if (networkCanvasData.X < 0 || networkCanvasData.Y < 0 || networkCanvasData.Width < 0 || networkCanvasData.Height < 0)
                {
                    // Do not display if out of canvase
                }
                else
                {
                    Rect networkRect = new Rect(networkCanvasData.X, networkCanvasData.Y, networkCanvasData.Width, networkCanvasData.Height);
                    if (displayArea.IntersectsWith(networkRect))
                    {
                        networkCanvasData.HideAllDraggingArrow(isLeaveDragging);
                    }
                }
            }
        }

        #endregion

        #region Folding In/out

        /// <summary>
        /// whether show all networks comment.
        /// </summary>
        private bool IsShowNetworkComment { get; set; }

        /// <summary>
        /// Event when show or hide all networks'comment is triggered.
        /// </summary>
        public void OnShowHideAllNetworksComment(bool state)
        {
            Keyboard.Focus(this);
            // The stored state decides whether every network comment is folded out or folded in.
            IsShowNetworkComment = state;

            if (IsShowNetworkComment)
            {
                this.GraphicCanvasData.FoldingOutAllNetworksComment();
            }
            else
            {
                this.GraphicCanvasData.FoldingInAllNetworksComment();
            }

            this.HideActiveEditors();
            this.HideActiveAreaSelection();
            // After the change notification only the current network's data is refreshed, and only
            // when the index is non-negative. Example: index 2 calls RefreshNetworksData(2, 2).
            this.OnContentChangedHandler();
            if (this.GraphicCanvasData.CurrentNetworkIndex >= 0)
            {
                this.GraphicCanvasData.RefreshNetworksData(this.GraphicCanvasData.CurrentNetworkIndex, this.GraphicCanvasData.CurrentNetworkIndex);
            }
        }

        /// <summary>
        /// whether show all blocks' register comment.
        /// </summary>
        private bool IsShowRegisterComment { get; set; }

        /// <summary>
        /// Event when show or hide all blocks'low comment is triggered.
        /// </summary>
        public void OnShowHideRegisterComment(bool state)
        {
            Keyboard.Focus(this);
            // The stored state selects folding out or in of every block's register comment;
            // OnShowHideComment then does the shared refresh.
            IsShowRegisterComment = state;

            if (IsShowRegisterComment)
            {
                this.GraphicCanvasData.FoldingOutAllBlockRegistersComment();
            }
            else
            {
                this.GraphicCanvasData.FoldingInAllBlockRegistersComment();
            }

            OnShowHideComment();
        }

        /// <summary>
        /// Event when show or hide all blocks'low comment is triggered.
        /// </summary>
        public void OnShowHideVarComment(bool state)
        {
            Keyboard.Focus(this);
            // Same flow as the register comment, but for every block's variable comment.
            IsShowVarComment = state;

            if (IsShowVarComment)
            {
                this.GraphicCanvasData.FoldingOutAllBlockVarsComment();
            }
            else
            {
                this.GraphicCanvasData.FoldingInAllBlockVarsComment();
            }

            OnShowHideComment();
        }

        /// <summary>
        /// Event when enable or disable network is triggered.
        /// </summary>
        public void OnEnableDisableNetwork()
        {
            Keyboard.Focus(this);
            // With several networks selected all of them are toggled; otherwise only the network
            // at CurrentNetworkIndex is toggled by its ID.
            if (this.GraphicCanvasData.IsMultiSelectNetworks())
            {
                this.GraphicCanvasData.ToggleSelectedNetworks();
            }
            else
            {
                long currentNetworkID = this.GraphicCanvasData.FindNetworkIDByIndex(this.GraphicCanvasData.CurrentNetworkIndex);
                this.GraphicCanvasData.ToggleSingleNetwork(currentNetworkID);
            }

            // The modification is reported before the canvas is redrawn, then editors and
            // selection are cleared.
            this.OnContentModifiedByOperationHandler();
            this.UpdateCanvas();
            this.HideActiveEditors();
            this.HideActiveAreaSelection();
        }

        /// <summary>
        /// Event when expand all networks is triggered.
        /// </summary>
        public void OnExpandAllNetworks()
        {
            Keyboard.Focus(this);
            // Expanding changes the layout of every network, so focus shapes and lines are hidden
            // rather than refreshed.
            this.GraphicCanvasData.ExpandAllNetworks();
            this.UpdateCanvas();
            this.HideActiveEditors();
            this.HideActiveAreaSelection();
            this.HideActiveFocusLines();
            this.HideActiveFocusShape();
        }

        /// <summary>
        /// Event when collapse all networks is triggered.
        /// </summary>
        public void OnCollapseAllNetworks()
        {
            Keyboard.Focus(this);
            this.GraphicCanvasData.CollapseAllNetworks();
            // After collapsing, the data of every network is refreshed before the redraw. Example:
            // with four networks this calls RefreshNetworksData(0, 3); with none it passes (0,
            // -1).
            this.GraphicCanvasData.RefreshNetworksData(0, this.GraphicCanvasData.networks.Count - 1);
            this.UpdateCanvas(true);
            this.HideActiveEditors();
            this.HideActiveAreaSelection();
            this.HideActiveFocusLines();
            this.HideActiveFocusShape();
        }

        /// <summary>
        /// Event when collapse all disabled networks is triggered.
        /// </summary>
        public void OnCollapseAllDisableNetworks()
        {
            Keyboard.Focus(this);
            // Only disabled networks are collapsed, but every network's data is refreshed, and the
            // canvas is redrawn with the default UpdateCanvas call.
            this.GraphicCanvasData.CollapseAllDisableNetworks();
            this.GraphicCanvasData.RefreshNetworksData(0, this.GraphicCanvasData.networks.Count - 1);
            this.UpdateCanvas();
            this.HideActiveEditors();
            this.HideActiveAreaSelection();
            this.HideActiveFocusLines();
            this.HideActiveFocusShape();
        }
        #endregion
        #region Show Rectangle

        /// <summary>
        /// Event when select all networks is triggered.
        /// </summary>
        public void SelectAllNetworks()
        {
			Keyboard.Focus(this);
            // Selects every network, passing false, then moves the focus to a network default
            // line.
            this.GraphicCanvasData.SelectAllNetworks(false);
            this.OnFocusOnNetworkDefaultLine(false);
            this.HideActiveEditors();
            this.HideActiveAreaSelection();
        }

        /// <summary>
        /// Event when toggle all networks(expanded/collapsed) is triggered.
        /// </summary>
        public void OnToggleAllNetworks()
        {
            Keyboard.Focus(this);
            // Toggles every network between expanded and collapsed and reports it as a modifying
            // operation before redrawing.
            this.GraphicCanvasData.ToggleAllNetworks();
            this.OnContentModifiedByOperationHandler();
            this.UpdateCanvas();
            this.HideActiveEditors();
            this.HideActiveAreaSelection();
        }

        /// <summary>
        /// Event when insert multi-segment moves for each block .
        /// </summary>
        public void OnInsertMSM()
        {
            // Only takes focus and clears editors and the area selection; no block is inserted
            // here.
            Keyboard.Focus(this);
            this.HideActiveEditors();
            this.HideActiveAreaSelection();
        }

        /// <summary>
        /// Event when toolbar label button is clicked.
        /// </summary>
        public void OnToolbarLabel()
        {
            Keyboard.Focus(this);
            this.HideActiveEditors();
            // The block focus shape is hidden before the label appears because the label changes
            // the network layout.
            this.ActiveShape.Visibility = Visibility.Hidden;
            this.HideActiveAreaSelection();

            // The label is shown on the network at CurrentNetworkIndex.
            long networkID = this.GraphicCanvasData.FindNetworkIDByIndex(this.GraphicCanvasData.CurrentNetworkIndex);
            this.GraphicCanvasData.ShowNetworkLabel(networkID);

            this.OnContentChangedHandler();
            // Refreshes focus for this network only, with isRefreshNetwork false so the network
            // layout is not rebuilt again; focus lines in other networks are hidden.
            this.RefreshFocusElements(networkID, false);
        }


        #endregion

        #region ihm
        /// <summary>
        /// Inserts a CONTACT block whose EN setting comes from enEno, at the given hit type and
        /// optional target block, after the same transition-output check used for downward inserts.
        /// </summary>
        public void OnInsertBlock(bool enEno, HIT_TYPE hitType = HIT_TYPE.HT_NONE, long targetBlockID = 0)
        {
            Keyboard.Focus(this);
            if (Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.IDIR_DOWN || Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.BRANCH_DOWN)
            {
                if (IsOnTransitionOutput())
                {
                    ShowInvalidErrorMessge("");
                    return;
                }
            }
            // ENO is always false for this contact block; only EN follows the argument.
            BlockInfo info = new BlockInfo(enEno, false);

            this.InsertBlock(info, hitType, INSTRUCTION_TYPE.CONTACT, targetBlockID);
            this.HideActiveEditors();
            this.HideActiveAreaSelection();
        }

        /// <summary>
        /// Drop from edge then action as toolbar parallel under ch 
        /// </summary>
        public void OnToolbarEmptyBlockParallelUnder()
        {
            Keyboard.Focus(this);

            // Like the parallel-above trigger command, a transition output rejects this insert
            // with the error message.
            if (IsOnTransitionOutput())
            {
                ShowInvalidErrorMessge("");
                return;
            }

            // END is used when nothing is focused; otherwise the active shape's object type with
            // BRANCH_DOWN gives a parallel branch below, and unlike the trigger command the
            // default focus line also counts as a focus.
            HIT_TYPE hitType = HIT_TYPE.END;

            if (ActiveShape.Visibility == Visibility.Visible || ActiveLine.Visibility == Visibility.Visible || ActiveDefaultLine.Visibility == Visibility.Visible || IsShowActiveAreaSelection())
            {
                hitType = Utilities.GetHitType(ActiveShape.ObjectType, INSERT_DIRECTION.BRANCH_DOWN);
            }



            var info = new BlockInfo(false, false);
            // Inserts an empty CONTACT block with EN and ENO both false through InsertBlock, which
            // applies its own checks and refreshes the canvas.
            InsertBlock(info, hitType, INSTRUCTION_TYPE.CONTACT);
            this.HideActiveEditors();
            this.HideActiveAreaSelection();
        }
        #endregion
    }
}
