/*
 * Manages the overlay editors, focus shapes, focus lines and area-selection rectangle that sit on
 * top of the ladder canvas, and routes navigation, validation, symbol auto-declaration and comment
 * updates through them. Almost every show/hide method switches one overlay element between Visible
 * and Hidden and leaves a Collapsed element as it is, so the Is…Visible queries read the same
 * Visibility values. Some state is shared across calls: ActiveEditorFlag skips the next
 * HideActiveEditor, preBlockGuid remembers the block resolved by the previous IsTheSameBlock call,
 * and _addSymbolCanceled blocks one auto-declare attempt. Area selection must begin with
 * StartAreaSelection, which records the anchor point that IsSelectingArea measures each drag
 * against.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Xml.Linq;

using DevExpress.XtraEditors.DXErrorProvider;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.LibraryDeveloper;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.IntelliSense;

using PelreLin.DranoVel.Programming.Checker;
using ICSharpCode.AvalonEdit.Highlighting;
using PelreLin.DranoVel.Programming.Library;
using System.Reflection;
using GraphicDefition = PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderCanvasVM : System.Windows.Controls.Canvas, IGraphicLangAddressUsages, IDisposable, IGraphicEventObject, PelreLin.DranoVel.UIFramework.Commands.ICommandRerouter, ICommonEdit, PelreLin.DranoVel.UIFramework.Modules.SearchResults.IFindReplace
    {
        /// <summary>
        /// Looks up the network at CurrentNetworkIndex and reports whether it is folded in. Returns
        /// false when that index does not resolve to a NetworkCanvasData.
        /// </summary>
        public bool IsCurrentNetworkFoldingIn()
        {
            bool isFoldingIn = false;
            PelreLin.DranoVel.Programming.Model.NetworkCanvasData network = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as PelreLin.DranoVel.Programming.Model.NetworkCanvasData;
            if (network != null)
            {
                isFoldingIn = network.IsFoldingIn();
            }

            return isFoldingIn;
        }

        /// <summary>
        /// Unfolds the current network back to its stored FoldingOutHeight. Does nothing when there
        /// is no current NetworkCanvasData.
        /// </summary>
        public void TriggerCurrentNetworkFoldingOut()
        {
            PelreLin.DranoVel.Programming.Model.NetworkCanvasData network = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as PelreLin.DranoVel.Programming.Model.NetworkCanvasData;
            if (network != null)
            {
                network.TriggerFoldingOut(network.FoldingOutHeight);
            }
        }

        /// <summary>
        /// Navigates to a compiler or search position. If the block ID names the network itself,
        /// the network is unfolded and its default line is focused. Any network found is then
        /// unfolded and redrawn. The model performs the actual jump: outside monitor mode it always
        /// does so after the editors are hidden, and in monitor mode only for a non-empty block ID,
        /// with the editors left open.
        /// </summary>
        public void GotoPosition(int networkIndex, Guid blockID, int txtLine, int txtOffset, int txtLength, bool isJumpToBreakPoint, Guid pinID)
        {
            Model.NetworkCanvasData network = GraphicCanvasData.FindNetworkByIndex(networkIndex) as Model.NetworkCanvasData;

            // The network's long ID and its CompilerRefGuid are both compared with blockID after
            // GuidToLong, so a match on either one counts as a jump to the network rather than to
            // a block inside it.
            if ((network != null) && (network.ID == Utilities.GuidToLong(blockID) | Utilities.GuidToLong(network.CompilerRefGuid) == Utilities.GuidToLong(blockID)))
            {
                if (network.IsFoldingIn())
                {
                    network.TriggerFoldingOut(network.FoldingOutHeight);
                }

                // Set before OnFocusOnNetworkDefaultLine runs, so the focus handler sees that the
                // jump came from a label/position request.
                this.IsGotoPositionWithLabel = true;
                OnFocusOnNetworkDefaultLine(network);
            }

            // Runs whether or not the ID matched, so any existing target network is unfolded and
            // redrawn before the model moves to the position.
            if (network != null)
            {
                if (network.IsFoldingIn())
                {
                    network.TriggerFoldingOut(network.FoldingOutHeight);
                }
                this.GraphicCanvasData?.UpdateCanvas(network);
            }

            // Outside monitor mode the overlay editors are closed first, so no open editor keeps a
            // stale position after the jump.
            if (this.OnlineMode != ProgrammingDef.ONLINE_MODE.MONITOR_MODE)
            {
                this.HideActiveEditors();
                this.GraphicCanvasModel().GotoPosition(networkIndex, blockID, txtLine, txtOffset, txtLength, isJumpToBreakPoint, pinID);
            }
            else if (this.OnlineMode == ProgrammingDef.ONLINE_MODE.MONITOR_MODE && blockID != Guid.Empty)
            {
                // In monitor mode an empty block ID causes no model navigation. Only the unfolding
                // and redraw above take effect.
                this.GraphicCanvasModel().GotoPosition(networkIndex, blockID, txtLine, txtOffset, txtLength, isJumpToBreakPoint, pinID);
            }

            // Raised in every case, even when the network index did not resolve.
            this.OnContentChangedHandler();
        }       
        
        // Check is the both BlockObject have the same Guid
        public bool IsTheSameBlock(int networkIndex, Guid blockID, Guid pinID)
        {
            // x and y only receive the coordinates found by FindBlockObjectByGUID. This method
            // reads only the returned block GUID.
            double x = 0;
            double y = 0;
            Guid outBlockGuid;

            // The Network index with error is not vaild
            if (this.CanGoToPosition(networkIndex) == false)
            {
                // An out-of-range index returns false without updating preBlockGuid, so the next
                // valid call still compares against the earlier block.
                return false;
            }

            (this.GraphicCanvasModel().networks[networkIndex] as NetworkCanvasData).FindBlockObjectByGUID(blockID, pinID, ref x, ref y, out outBlockGuid);

            // preBlockGuid holds the block resolved by the previous call. Example: successive
            // calls resolving blocks A, A, B, B return true, true, false, true, because the first
            // call only records A.
            if (preBlockGuid == System.Guid.Empty)
            {
                preBlockGuid = outBlockGuid;
                return true;
            }
            else if (preBlockGuid == outBlockGuid)
            {
                return true;
            }
            else
            {
                // Replacing the remembered GUID on a mismatch means the next call is compared
                // against the newly reached block.
                preBlockGuid = outBlockGuid;
                return false;
            }
        }        
        
        /// <summary>
        /// Get current hit block ID and type
        /// </summary>
        /// <param name="blockID"></param>
        /// <param name="hitType"></param>
        public bool FindCurrentBlockInfo(ref long blockID, ref GraphicDefition.HIT_TYPE hitType)
        {
            // Wraps TryFindCurrentBlockInfo for ref callers and drops the network ID. On failure
            // the ref arguments keep whatever the caller passed in.
            if (TryFindCurrentBlockInfo(out long tempBlockId, out GraphicDefition.HIT_TYPE tempHitType, out _))
            {
                blockID = tempBlockId;
                hitType = tempHitType;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fills the block ID and hit type from the current network. They come from the visible
        /// focus shape, or else from the network's own hit record. Returns false with zeroed
        /// outputs and HT_NONE when there is no current network.
        /// </summary>
        public bool TryFindCurrentBlockInfo(out long blockID, out GraphicDefition.HIT_TYPE hitType, out long networkID)
        {
            blockID = 0;
            hitType = GraphicDefition.HIT_TYPE.HT_NONE;
            networkID = 0;
            PelreLin.DranoVel.Programming.Model.NetworkCanvasData network = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as PelreLin.DranoVel.Programming.Model.NetworkCanvasData;
            if (network != null)
            {
                // Without a visible focus shape, the last entry of HitObjsID is read, so that list
                // must hold at least one ID at this point.
                blockID = ActiveShape.Visibility == System.Windows.Visibility.Visible ? ActiveShape.ID : network.HitObjsID[network.HitObjsID.Count - 1];
                // The hit type also comes from ActiveShape while an area selection is shown. In
                // that state the ID can come from HitObjsID while the type comes from ActiveShape.
                hitType = ActiveShape.Visibility == System.Windows.Visibility.Visible || this.IsShowActiveAreaSelection() ? ActiveShape.HitType : network.HitObjType;
                networkID = network.ID;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Apart from reporting the last block of the current network, this also selects that block
        /// through the network's hit-select handler. Calling it changes the current selection.
        /// </summary>
        public bool FindLastBlockInfo(ref long blockID, ref GraphicDefition.HIT_TYPE hitType)
        {
            bool isSet = false;
            PelreLin.DranoVel.Programming.Model.NetworkCanvasData network = this.GraphicCanvasData.FindNetworkByIndex(this.GraphicCanvasData.CurrentNetworkIndex) as PelreLin.DranoVel.Programming.Model.NetworkCanvasData;
            if (network != null)
            {
                PelreLin.DranoVel.Programming.Model.BlockCanvasData block = network.FindLastBlock() as Model.BlockCanvasData;
                if (block != null)
                {
                    blockID = block.ID;
                    // The hit type is derived as an insert to the right of the block, given its
                    // object type.
                    hitType = Utilities.GetHitType(block.ObjectType, PelreLin.DranoVel.Programming.Utility.GraphicDefition.INSERT_DIRECTION.IDIR_RIGHT);
                    // The block part with HT_NONE is passed to OnObjHitSelectHandler with a null
                    // second argument, which makes it the network's selected object.
                    PelreLin.DranoVel.Programming.Utility.GraphicDefition.IObject iobj = block.FindBlockPart(block.ObjectType, PelreLin.DranoVel.Programming.Utility.GraphicDefition.HIT_TYPE.HT_NONE);
                    network.OnObjHitSelectHandler(iobj, null);
                    isSet = true;
                }
            }

            return isSet;
        }

        /// <summary>
        /// Closes every overlay editor kind, then cancels IntelliSense. HideActiveEditor may use up
        /// a pending ActiveEditorFlag and return early, in which case the main editor stays
        /// visible.
        /// </summary>
        public void HideActiveEditors()
        {
            this.HideActiveEditor();
            this.HideActiveInlineEditor();
            this.HideActiveCmntEditor();
            this.HideActiveOnlineEditors();
            this.OnCancelIntelliSenseContentHandler();
        }

        /// <summary>
        /// Switches only from Hidden to Visible. A Collapsed shape is left unchanged.
        /// </summary>
        public void ShowActiveAreaSelection()
        {
            if (this.ActiveAreaSelectionShape.Visibility == System.Windows.Visibility.Hidden)
            {
                this.ActiveAreaSelectionShape.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Switches only from Visible to Hidden, and the same holds for the other Hide… toggles
        /// below.
        /// </summary>
        public void HideActiveAreaSelection()
        {
            if (this.ActiveAreaSelectionShape.Visibility == System.Windows.Visibility.Visible)
            {
                this.ActiveAreaSelectionShape.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        public void HideActiveVerticalLine()
        {
            if (this.ActiveVerticalLines.Visibility == System.Windows.Visibility.Visible)
            {
                this.ActiveVerticalLines.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Refreshes only a visible selection, for the network recorded in its NetworkID by
        /// StartAreaSelection.
        /// </summary>
        public void RefreshActiveAreaSelection()
        {
            if (this.ActiveAreaSelectionShape.Visibility == System.Windows.Visibility.Visible)
            {
                this.GraphicCanvasData.RefreshActiveAreaSelection(this.ActiveAreaSelectionShape.NetworkID);
            }
        }

        public void HideActiveFocusShape()
        {
            if (ActiveShape.Visibility == System.Windows.Visibility.Visible)
            {
                ActiveShape.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private bool IsShowActiveFocusShape()
        {
            return ActiveShape.Visibility == System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Resets ActiveLine.HitType to HT_NONE when hiding, so later reads of the line's hit type
        /// see no hit. The default line has no hit type to reset.
        /// </summary>
        public void HideActiveFocusLines()
        {
            if (this.ActiveLine.Visibility == System.Windows.Visibility.Visible)
            {
                this.ActiveLine.Visibility = System.Windows.Visibility.Hidden;
                this.ActiveLine.HitType = GraphicDefition.HIT_TYPE.HT_NONE;
            }
            if (this.ActiveDefaultLine.Visibility == System.Windows.Visibility.Visible)
            {
                this.ActiveDefaultLine.Visibility = System.Windows.Visibility.Hidden;
            }

        }

        private bool IsShowActiveFocusLine()
        {
            return ActiveLine.Visibility == System.Windows.Visibility.Visible;
        }

        private bool IsShowActiveDefaultFocusLine()
        {
            return ActiveDefaultLine.Visibility == System.Windows.Visibility.Visible;
        }

        private void ShowActiveFocusShape()
        {
            if (ActiveShape.Visibility == System.Windows.Visibility.Hidden)
            {
                ActiveShape.Visibility = System.Windows.Visibility.Visible;
            }
        }      
        
        /// <summary>
        /// InlineSTView is null-checked here because it can be absent. The other editors are read
        /// directly.
        /// </summary>
        public bool IsShowActiveInlineEditor()
        {
            return this.InlineSTView != null && this.InlineSTView.Visibility == System.Windows.Visibility.Visible;
        }
        
        /// <summary>
        /// True when either the main symbol editor or the box editor is showing.
        /// </summary>
        public bool IsShowActiveEditor()
        {
            return this.ActiveEditor.Visibility == System.Windows.Visibility.Visible || this.ActiveBoxEditor.Visibility == System.Windows.Visibility.Visible;
        }
        
        public bool IsShowActiveBoxEditor()
        {
            return this.ActiveBoxEditor.Visibility == System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Forwards the canvas wheel event to the box editor so it can scroll its own content.
        /// </summary>
        public void ActiveBoxEditor_MouseWheel(MouseWheelEventArgs e)
        {
            this.ActiveBoxEditor.EditorMouseWheel(e);
        }

        public bool IsShowActiveAreaSelection()
        {
            return this.ActiveAreaSelectionShape.Visibility == System.Windows.Visibility.Visible;
        }

        private bool IsShowActiveVerticalLine()
        {
            return this.ActiveVerticalLines.Visibility == System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Because C# prefers the overload that needs no default arguments, a call with no
        /// arguments reaches the public parameterless version. This overload runs only with an
        /// explicit argument, and when that argument is true it sets Hidden even from Collapsed.
        /// </summary>
        private void HideActiveAreaSelection(bool isCondition = false)
        {
            if (isCondition)
            {
                this.ActiveAreaSelectionShape.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Sets ActiveEditorFlag. The next HideActiveEditor call then only clears it and returns
        /// without hiding anything.
        /// </summary>
        public void SetActiveEditorFlag(GraphicDefition.IObject obj, bool flag)
        {
            ActiveEditorFlag = flag;
        }

        /// <summary>
        /// Writes the inline editor's value back to the text only if it was visible. It then always
        /// hides the editor and lets listeners refresh the tool-button enable state.
        /// </summary>
        public void HideActiveInlineEditor()
        {
            if (InlineSTView != null)
            {
                if (InlineSTView.Visibility == System.Windows.Visibility.Visible)
                {
                    SyncActiveEditorValueToText(InlineSTView, false, true);
                }

                InlineSTView.Visibility = System.Windows.Visibility.Hidden;

                this.OnUpdateToolButtonsEnableStateEvent?.Invoke();
            }
        }
        
        public void HideActiveEditor()
        {
            // The flag makes exactly one hide request be skipped. Clearing it here means the
            // following call hides normally.
            if (this.ActiveEditorFlag)
            {
                this.ActiveEditorFlag = false;
                return;
            }
            if (this.ActiveEditor.Visibility == System.Windows.Visibility.Visible)
            {
                this.ActiveEditor.Visibility = System.Windows.Visibility.Hidden;
                this.ActiveEditorInstructionWizard.Visibility = System.Windows.Visibility.Hidden;
                // After a label-name edit closes, the current network checks for an empty label.
                // The cast result is not null-checked, so a current network must exist here.
                if (ActiveEditor.ObjectType == Utility.GraphicDefition.OBJECT_TYPE.LABEL_NAME)
                {
                    (this.GraphicCanvasData.FindNetworkByIndex(this.GraphicCanvasData.CurrentNetworkIndex) as PelreLin.DranoVel.Programming.Model.NetworkCanvasData).OnCheckEmptyLabel();
                }
            }
            // Box editor closing is skipped along with everything else when the flag consumed the
            // call.
            if (this.ActiveBoxEditor.Visibility == System.Windows.Visibility.Visible)
            {
                this.ActiveBoxEditor.Visibility = System.Windows.Visibility.Hidden;
            }
        }
       
        /// <summary>
        /// Returns the box editor field while the box editor is shown. Otherwise it returns the
        /// main editor field, or falls back to the ActiveEditor property when that field is null or
        /// was not chosen.
        /// </summary>
        public UIElement OnGetActiveEditorHandler()
        {
            PelreLin.DranoVel.Programming.Utility.GraphicDefition.IActiveEditor activeEditor = null;
            if (!this.IsShowActiveBoxEditor())
            {
                // The editor's Visibility is compared with the canvas's own Visibility, not with
                // Visible. So the field is also chosen when both are Hidden or both are Collapsed.
                activeEditor = this.ActiveEditor.Visibility == this.Visibility ? this.activeEditor : null;
            }
            else
            {
                activeEditor = this.activeBoxEditor;
            }

            if (activeEditor == null)
            {
                activeEditor = this.ActiveEditor;
            }
            return activeEditor as UIElement;
        }
        
        /// <summary>
        /// When the editor goes from Hidden to Visible, the instruction wizard is placed at the
        /// editor's right edge (X + Width) and top Y, using its height and object type.
        /// </summary>
        private void ShowActiveEditor()
        {
            if (this.ActiveEditor.Visibility == System.Windows.Visibility.Hidden)
            {
                this.ActiveEditor.Visibility = System.Windows.Visibility.Visible;
                this.UpdateActiveEditorInstructionWizard(this.ActiveEditor.ID, this.ActiveEditor.X + this.ActiveEditor.Width, 
                    this.ActiveEditor.Y, this.ActiveEditor.Height, this.ActiveEditor.ObjectType);
            }
        }

        private bool IsShowActiveCmntEditor()
        {
            return ActiveCmntEditor.Visibility == System.Windows.Visibility.Visible;
        }

        private void ShowActiveVerticalLine()
        {
            if (this.ActiveVerticalLines.Visibility == System.Windows.Visibility.Hidden)
            {
                this.ActiveVerticalLines.Visibility = System.Windows.Visibility.Visible;
            }
        }
       
        public void HideActiveCmntEditor()
        {
            if (this.ActiveCmntEditor.Visibility == System.Windows.Visibility.Visible)
            {
                this.ActiveCmntEditor.Visibility = System.Windows.Visibility.Hidden;
            }
        }
        
        public void ShowActiveCmntEditor()
        {
            if (this.ActiveCmntEditor.Visibility == System.Windows.Visibility.Hidden)
            {
                this.ActiveCmntEditor.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// The null-conditional reads make a missing online editor compare unequal to Visible, so
        /// it is simply skipped.
        /// </summary>
        public void HideActiveOnlineEditors()
        {
            if (this.ActiveBooleanEditor?.Visibility == System.Windows.Visibility.Visible)
            {
                this.ActiveBooleanEditor.Visibility = System.Windows.Visibility.Hidden;
            }
            if (this.ActiveValueEditor?.Visibility == System.Windows.Visibility.Visible)
            {
                this.ActiveValueEditor.Visibility = System.Windows.Visibility.Hidden;
                // The inner EditingValue element is hidden together with the value editor.
                // ShowActiveOnlineEditor makes both visible again.
                this.ActiveValueEditor.EditingValue.Visibility = System.Windows.Visibility.Hidden;
            }
        }
        
        /// <summary>
        /// No null check here, so ActiveValueEditor must exist before this is called.
        /// </summary>
        public void ShowActiveOnlineEditor()
        {
            if (this.ActiveValueEditor.Visibility == System.Windows.Visibility.Hidden)
            {
                this.ActiveValueEditor.Visibility = System.Windows.Visibility.Visible;
                this.ActiveValueEditor.EditingValue.Visibility = System.Windows.Visibility.Visible;
            }
        }
        
        private bool IsShowActiveOnlineValueEditor()
        {
            return this.ActiveValueEditor.Visibility == System.Windows.Visibility.Visible;
        }
        
        internal bool IsShowActiveOnlineBooleanEditor()
        {
            return this.ActiveBooleanEditor.Visibility == System.Windows.Visibility.Visible;
        }
        
        /// <summary>
        /// Recomputes the layout of all network blocks and stores the resulting total size as the
        /// canvas's scroll extent.
        /// </summary>
        public void CalculateNetworkBlocksCanvasData()
        {
            Size size = GraphicLayoutCalculator().CalculateNetworkBlocksCanvasData(this.GraphicCanvasData, false, false);
            this.CanvasWidth = size.Width;
            this.CanvasHeight = size.Height;
        }

        /// <summary>
        /// OnActivateDocumentHandler
        /// </summary>
        public void OnActivateDocumentHandler()
        {
            OnActivateDocumentEvent?.Invoke();
        }
        
        private void ShowInvalidErrorMessge(string detailMessage = "")
        {
            MsgUtility.ShowInvalidErrorMessge(detailMessage, "");
        }
        
        /// <summary>
        /// Valid indexes run from 0 to Count - 1. With three networks, 0, 1 and 2 pass while -1 and
        /// 3 fail, and with no networks every index fails.
        /// </summary>
        public bool CanGoToPosition(long networkIndex)
        {
            if (networkIndex < 0 || networkIndex > this.GraphicCanvasModel().networks.Count - 1)
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Uses the first selected network's hit type as the fallback, with LEFT_LINE passed to the
        /// overload. A selected network must exist, because its HitObjType is read without a null
        /// check.
        /// </summary>
        public GraphicDefition.HIT_TYPE GetCurrentHitType()
        {
            Model.NetworkCanvasData network = this.GraphicCanvasData.GetFirstSelectedNetwork() as Model.NetworkCanvasData;
            return GetCurrentHitType(this.ActiveShape, network.HitObjType, GraphicDefition.HIT_TYPE.LEFT_LINE);
        }
        
        /// <summary>
        /// EditValue must be non-null, since ToString is called on it directly.
        /// </summary>
        public string GetActiveEditorText()
        {
            return ActiveEditor.EditValue.ToString();
        }

        /// <summary>
        /// A null editor or a null value counts as valid. Text that is invalid produces an error
        /// message, cancels IntelliSense, hands focus back to the editor, and hides the wizard.
        /// When the focus shape is visible, it also restores the original text and refocuses the
        /// block.
        /// </summary>
        private bool CheckEditorIsValidForNedAndPed(ObjCommonEditor editor)
        {
            bool isValid = true;
            if (editor != null && editor.EditValue != null)
            {
                string editorText = editor.EditValue.ToString();
                // With no subscriber, the null-conditional call yields null, not false, so the FB
                // instruction check counts as passed.
                if (!this.CheckStringIsValidForNedAndPed(editorText) || this.OnIsValidFBInstructionsForASEvent?.Invoke(editorText) == false)
                {
                    isValid = false;
                }
                
                if (isValid == false)
                {
                    this.ShowInvalidErrorMessge();
                    this.OnCancelIntelliSenseContentEvent();

                    // BeginInvoke defers the refocus until the current input handling has
                    // finished. Without it, the focus change that triggered validation could win.
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
                    {
                        this.FocusOnActiveEditor(editor);
                    }));

                    if (this.IsShowActiveFocusShape())
                    {
                        // Text and EditValue are both restored, so the shown text and the bound
                        // value match OriginalText again.
                        editor.Text = editor.OriginalText;
                        editor.EditValue = editor.OriginalText;
                        this.OnFocusOnNetworkBlock(this.ActiveShape.ID, false);
                    }
                    this.ActiveEditorInstructionWizard.Visibility = Visibility.Hidden;
                }
            }
            return isValid;
        }

        /// <summary>
        /// Outside an FB definition, "ned" and "ped" are rejected in any letter case: "NED" fails,
        /// while "ned1" passes. Inside an FB definition every string passes. inputCheck must be
        /// non-null.
        /// </summary>
        public bool CheckStringIsValidForNedAndPed(string inputCheck)
        {
            bool isValid = true;
            if (!this.OnIsFbDefHandler())
            {
                if (inputCheck.ToLower().Equals("ned"))
                {
                    isValid = false;
                }

                if (inputCheck.ToLower().Equals("ped"))
                {
                    isValid = false;
                }
            }

            return isValid;
        }

        /// <summary>
        /// return all diagram count
        /// </summary>
        /// <returns></returns>
        public int NetworksBlockCount()
        {
            // Delegates the count to the canvas data model. This class keeps no count of its own.
            return this.GraphicCanvasData.BlockCount();
        }

        public bool IsExistMultipleNetworksBlocks()
        {
            return this.GraphicCanvasData.IsExistMultipleNetworksBlocks();
        }

        public int NetworksBreakPointCount()
        {
            return this.GraphicCanvasData.BreakpointCount();
        }

        public bool IsExistMultipleNetworksBreakPoints()
        {
            return this.GraphicCanvasData.IsExistMultipleNetworksBreakPoints();
        }
  
        /// <summary>
        /// With no subscriber, subCmt stays null and the result is false.
        /// </summary>
        public bool OnTryGetVarSubCmtInLocalAndGlobalHandler(string varName, out string subCmt, bool isAllSubCmt = false)
        {
            subCmt = null;
            return this.TryGetVarSubCmtInLocalAndGlobalEvent?.Invoke(varName, out subCmt, isAllSubCmt) ?? false;
        }

        /// <summary>
        /// True only when the lookup by network and block ID returns a BlockCanvasData. A missing
        /// block or an object of another type gives false.
        /// </summary>
        private bool CheckBlockIsExist(long networkID, long blockID)
        {
            PelreLin.DranoVel.Programming.Model.BlockCanvasData block = GraphicCanvasData.FindBlockByUUID(networkID, blockID) as BlockCanvasData;
            if (block != null)
            {
                return true;
            }
            return false;
        }

        private bool IsNeedVarNameError(Utility.GraphicDefition.OBJECT_TYPE objType, string text, string nameError)
        {
            bool isNeedError = true;
            string varCharOverMaxErrorString = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_MAXIMUM_CHARACTERS_VIOLATION");
            string varSpeCharErrorString = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_SPECIAL_CHARACTERS_VIOLATION");
            switch (objType)
            {
                case Utility.GraphicDefition.OBJECT_TYPE.INSTRUCTION_NED:
                case Utility.GraphicDefition.OBJECT_TYPE.INSTRUCTION_PED:
                case Utility.GraphicDefition.OBJECT_TYPE.INSTRUCTION_TP_READ:
                case Utility.GraphicDefition.OBJECT_TYPE.INSTRUCTION_TP_WRITE:
                    if (nameError.Equals(varCharOverMaxErrorString))
                    {
                        if (text.Contains(".") || text.Contains("[") || text.Contains("]"))
                        {
                            isNeedError = false;
                        }
                    }
                    else if (nameError.Equals(varSpeCharErrorString))
                    {
                        if (text.Contains("@E"))
                        {
                            // IndexOf finds the first '@', which must exist because "@E" matched.
                            // For "abc@E1" the prefix looked up is "abc".
                            string strTemp = text.Substring(0, text.IndexOf("@"));
                            if (this.OnTryGetVarInLocalAndGlobalEvent?.Invoke(strTemp) != null)
                            {
                                isNeedError = false;
                            }
                        }
                    }
                    break;
                default:
                    break;
            }

            return isNeedError;
        }

        /// <summary>
        /// Only symbol editors are handled. When the user clicked an editor that still holds one of
        /// the two placeholder texts, the placeholder is deleted and IntelliSense is refreshed with
        /// the empty text.
        /// </summary>
        private void TriggerIntelliSenseWithDefaultText(object sender)
        {
            if (sender is ObjSymbolEditor editor)
            {
                var text = editor.Text;
                if ((text == GraphicProgCommon.UNKNOWN_STR || text == GraphicProgCommon.FB_DEFAULT_STR) && editor.IsUserHit)
                {
                    editor.Delete();
                    this.UpdateIntelliSenseContentEvent(sender);
                }
            }
        }

        /// <summary>
        /// Runs auto-declaration for a symbol editor that has been hidden. _addSymbolCanceled is
        /// reset on every path after the setting check, so a cancellation suppresses only one
        /// attempt.
        /// </summary>
        private void ShowAddSymbolForHiddenSymbolEditor(object sender)
        {
            if (!CanAddSymbol(sender))
            {
                return;
            }

            var editor = sender as ObjSymbolEditor;
            if (!_addSymbolCanceled && CanAddSymbolProcess(editor, OnlineMode) && CanAddSymbolIfLostFocusForHiddenEditor(editor))
            {
                HandleAddSymbol(editor);
            }

            _addSymbolCanceled = false;
        }

        /// <summary>
        /// Requires the variable-table auto-declare option to be on and the sender to be an
        /// ObjSymbolEditor.
        /// </summary>
        private static bool CanAddSymbol(object editor)
        {
            var varTableSettings = PelreLin.DranoVel.Programming.UI.Utility.Option.VariableTableSettingOption.Instance();
            return varTableSettings.IsVariableTableAutoDeclare && editor is ObjSymbolEditor;
        }

        /// <summary>
        /// Allowed only offline, and only when the IntelliSense-content query explicitly returns
        /// false. A null subscriber yields null, which fails this test, and the active shape must
        /// also permit it.
        /// </summary>
        private bool CanAddSymbolProcess(ObjCommonEditor editor, ProgrammingDef.ONLINE_MODE onlineMode)
        {
            if (onlineMode == ProgrammingDef.ONLINE_MODE.NO_ONLINE_MODE)
            {
                if (this.OnIsIntelliSenseContentExistEvent?.Invoke()  == false)
                {
                    if (this.CanAddSymbolOnActiveShape(editor) == true)
                    {
                        return true;
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds one requirement to the hidden-editor rule: the editor must not already be bound to
        /// a variable instance.
        /// </summary>
        private static bool CanAddSymbolIfLostFocus(ObjSymbolEditor editor)
        {
            return CanAddSymbolIfLostFocusForHiddenEditor(editor) && editor.VarInstance == null;
        }

        /// <summary>
        /// Requires a user click, non-blank text, and text that differs from OriginalText.
        /// Unchanged or cleared text never triggers a declaration.
        /// </summary>
        private static bool CanAddSymbolIfLostFocusForHiddenEditor(ObjSymbolEditor editor)
        {
            return editor != null && editor.IsUserHit && !string.IsNullOrWhiteSpace(editor.Text) &&
                    editor.OriginalText != editor.Text;
        }

        /// <summary>
        /// When AddSymbolProcess returns true, the editor is left as it is. Otherwise the editor
        /// gets a fresh VarID from a new GUID and its VarInstance is cleared. The process may set
        /// _addSymbolCanceled through the ref argument.
        /// </summary>
        private void HandleAddSymbol(ObjSymbolEditor editor)
        {
            if (AddSymbolProcess(editor, ref _addSymbolCanceled))
            {
                return;
            }

            editor.VarID = Utilities.GuidToLong(Guid.NewGuid());
            editor.VarInstance = null;
        }

        /// <summary>
        /// OR instructions always insert below. Any other instruction takes its direction from the
        /// hit type.
        /// </summary>
        private static GraphicDefition.INSERT_DIRECTION GetOrInstructionInsertDirection(GraphicDefition.HIT_TYPE hitType, bool isOrInstruction)
        {
            return isOrInstruction ? GraphicDefition.INSERT_DIRECTION.OR_BELOW : Utilities.GetDirection(hitType, true);
        }

        /// <summary>
        /// Closes all editors and the area selection before the redraw, then marks the content
        /// changed and refreshes only the current network. Nothing is refreshed when no network is
        /// current (index below zero).
        /// </summary>
        private void OnShowHideComment()
        {
            this.HideActiveEditors();
            this.HideActiveAreaSelection();

            OnContentChangedHandler();
            if (GraphicCanvasData.CurrentNetworkIndex >= 0)
            {
                GraphicCanvasData.RefreshNetworksData(GraphicCanvasData.CurrentNetworkIndex, GraphicCanvasData.CurrentNetworkIndex);
            }
        }

        /// <summary>
        /// Writes the edited comment back to the address when it differs from the stored one. A
        /// null value is treated as the default comment text, and the default text is stored as
        /// empty. The editor and canvas are re-laid out only when the rendered text height changes.
        /// </summary>
        private void TrySetAddressCmt(ObjCommonEditor edt, string address)
        {
            var symbolComment = this.OnTryGetCommentByAddressHandler(address);
            var curComment = edt.EditValue?.ToString() ?? GraphicProgCommon.COMMENT_DEFAULT_STR;
            if (!string.Equals(curComment, symbolComment))
            {
                bool isAvailable = false;
                // Proceeds only when the availability handler returns true. An unavailable address
                // leaves the stored comment untouched.
                if (this.OnIsCommentAvailableHandler(address, ref isAvailable))
                {
                    if(curComment == GraphicProgCommon.COMMENT_DEFAULT_STR)
                    {
                        this.OnTrySetCommentHandler(address, string.Empty);
                    }
                    else
                    {
                        this.OnTrySetCommentHandler(address, curComment);
                    }

                    // The default placeholder is measured as an empty string, so its height is
                    // compared on the same basis as the stored comment.
                    curComment = curComment == GraphicProgCommon.COMMENT_DEFAULT_STR ? string.Empty : curComment;
                    var height1 = GraphicDefition.TextPattern.GetFormattedTextHeight(curComment, GraphicDefition.TextPattern.TextHeight, TextTrimming.None);
                    var height2 = GraphicDefition.TextPattern.GetFormattedTextHeight(symbolComment, GraphicDefition.TextPattern.TextHeight, TextTrimming.None);
                    // The tolerance absorbs floating-point noise. Only a real change in line count
                    // or height forces the sync, redraw and focus refresh.
                    if (Math.Abs(height1 - height2) > 0.001)
                    {   
                        this.SyncActiveEditorValueToText(edt, false, true);
                        this.UpdateCanvas(false);
                        this.RefreshFocusElements(0, true);
                    }

                    this.OnContentChangedEvent?.Invoke();
                }
            }
        }

        public bool IsLoadContentOnly { get; set; }

		/// <summary>
		/// Gets the list of currently selected area blocks
		/// </summary>
		/// <returns></returns>
		public List<ObjectBase> GetCurrentAreaSelection()
		{
			// Returns only the blocks inside the network recorded when the selection started.
			return this.GraphicCanvasData.GetCurrentAreaSelection(this.ActiveAreaSelectionShape.NetworkID);
		}

		public NetworkCanvasData GetDestAreaSelectionNetwork()
		{
			return this.GraphicCanvasData.DestAreaSelectionNetworkData;
		}

		/// <summary>
		/// An empty list does nothing. The current network's XML is taken before deletion and
		/// passed to the undo/redo delete, so the prior state can be restored. If no blocks remain
		/// afterwards, the focus shape is hidden because it has nothing to mark.
		/// </summary>
		public void DeleteGroupBlock(List<long> blockIDList)
		{
			if (blockIDList.Count==0)
			{
				return;
			}
			var sourceNetwork = this.GraphicCanvasModel().FindNetworkByIndex(this.GraphicCanvasModel().CurrentNetworkIndex) as NetworkCanvasData;
			XElement source = OnGetNetworkXMLHandler(sourceNetwork.ID);
			this.GraphicCanvasModel().DeleteGroupBlockUseUndoRedo(sourceNetwork, blockIDList, source);

			if (sourceNetwork.BlockObjs().Count==0)
			{
				this.HideActiveFocusShape();
			}
			
		}

		public void DeleteMultipleSelectedBlocks(List<ObjectBase> blockList)
		{
		}

		/// <summary>
		/// Anchors a 1x1 selection rectangle at the press point and remembers that point for
		/// distance checks. The rectangle is not shown here; IsSelectingArea decides when it
		/// appears.
		/// </summary>
		private void StartAreaSelection(long networkID, Point p)
		{
			var activeAreaSelectionShape = this.ActiveAreaSelectionShape;
			activeAreaSelectionShape.NetworkID = networkID;
			activeAreaSelectionShape.X = p.X;
			activeAreaSelectionShape.Y = p.Y;
			activeAreaSelectionShape.Width = 1;
			activeAreaSelectionShape.Height = 1;
			this.startAreaPoint.X = p.X;
			this.startAreaPoint.Y = p.Y;
			this.isAreaPreselection = false;
		}

		/// <summary>
		/// While a drag is active and the left button is held, the rectangle shows only once the
		/// pointer is more than 20 units from the anchor. From (0,0), a point at (12,16) is exactly
		/// 20 away and stays hidden, while (15,16) is about 21.9 away and shows. Otherwise the last
		/// stored result is returned unchanged.
		/// </summary>
		private bool IsSelectingArea(Point p, MouseEventArgs e)
		{
			if (this.isAreaDragInProgress && e.LeftButton == MouseButtonState.Pressed)
			{
				Size size = new Size(Math.Abs(this.startAreaPoint.X - p.X), Math.Abs(this.startAreaPoint.Y - p.Y));
				double distance = Math.Sqrt((size.Width * size.Width) + (size.Height * size.Height));
				var activeAreaSelectionShape = this.ActiveAreaSelectionShape;

				if (distance > 20)
				{
					this.ShowActiveAreaSelection();
					this.isAreaDragInProgressValidation = true;
				}
				else
				{
					this.HideActiveAreaSelection();
					this.isAreaDragInProgressValidation = false;
				}
			}
			return this.isAreaDragInProgressValidation;
		}
	}
}
