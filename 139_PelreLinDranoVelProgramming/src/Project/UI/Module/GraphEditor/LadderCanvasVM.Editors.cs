/*
 * Routes ladder-editor commands onto this canvas: inserting contacts, coils, jumps, edge triggers,
 * vertical lines and networks, plus two block actions (editing high-speed-counter inputs and
 * toggling EN/ENO). Each handler is a thin guard around an Insert*, AddNetwork or
 * GraphicCanvasData call. Most handlers take keyboard focus, refuse placements that the
 * transition-output state rules out, call the helper, and then hide the active editors and area
 * selection. The parallel-insert handlers share one placement rule: default to HIT_TYPE.kAfter,
 * but ask Utilities.GetHitType for a hit above or below ActiveShape when something is highlighted.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.LadderEditor;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using Caliburn.Micro;
using DeviceOption = PelreLin.DIAStudio.Programming.UI.Utility.Device.DeviceOption;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderCanvasVM : Canvas, IGraphicLangAddressUsages, IDisposable, IGraphicEventObject, ICommandRerouter, ICommonEdit, IFindReplace
    {
        /// <summary>
        /// Inserts an open contact in parallel below the current element. A contact cannot branch
        /// off a transition output, so that case is rejected before any position is computed.
        /// </summary>
        public void OnContactParallelUnder()
        {
            Keyboard.Focus(this);
            if (IsOnTransitionOutput())
            {
                ShowInvalidErrorMessge("");
                return;
            }


            // kAfter is the fallback when nothing is highlighted. If ActiveShape, ActiveLine or an
            // area selection is showing, the hit type comes from ActiveShape.ObjectType with a
            // downward direction, even when only the line or the selection is visible.
            HIT_TYPE ht = HIT_TYPE.kAfter;
            if (ActiveShape.Visibility == Visibility.Visible ||
                ActiveLine.Visibility == Visibility.Visible || IsShowActiveAreaSelection())
                ht = Utilities.GetHitType(ActiveShape.ObjectType, INSERT_DIRECTION.kToDown);

            // The parallel placement is carried entirely by ht; InsertSeriesSwitch gets no
            // separate branch flag.
            InsertSeriesSwitch(CONTACT_TYPE.ST_OPEN, "", ht);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// Mirror of OnContactParallelUnder. The only difference is that INSERT_DIRECTION.kToUp is
        /// passed to GetHitType, so the contact is branched above.
        /// </summary>
        public void OnContactParallelAbove()
        {
            Keyboard.Focus(this);
            if (IsOnTransitionOutput())
            {
                ShowInvalidErrorMessge("");
                return;
            }

            HIT_TYPE ht = HIT_TYPE.kAfter;
            if (ActiveShape.Visibility == Visibility.Visible ||
                ActiveLine.Visibility == Visibility.Visible || IsShowActiveAreaSelection())
                ht = Utilities.GetHitType(ActiveShape.ObjectType, INSERT_DIRECTION.kToUp);

            InsertSeriesSwitch(CONTACT_TYPE.ST_OPEN, "", ht);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// Inserts an output coil and returns InsertCoil's result, so callers placing coils
        /// programmatically (value, hitType, targetBlockID) can tell whether the insert took place.
        /// </summary>
        public bool OnCoil(string value = "", HIT_TYPE hitType = HIT_TYPE.HT_NONE, bool isReadOnly = false, long targetBlockID = 0)
        {
            Keyboard.Focus(this);
            // Coils are refused outright while OnIsTransitionHandler reports true. This check is
            // stricter than the transition-output check below, which only blocks up or down
            // branches.
            if (OnIsTransitionHandler())
            {
                ShowInvalidErrorMessge("");
                return false;
            }

            if (IsOnTransitionOutput())
            {
                // On a transition output a coil may still go in series. Only a hit whose direction
                // resolves to kToDown or kToUp, meaning a parallel branch, is refused.
                if (Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.kToDown
                    || Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.kToUp)
                {
                    ShowInvalidErrorMessge("");
                    return false;
                }
            }


            bool ret = InsertCoil(COIL_TYPE.CT_OUT, value, hitType, isReadOnly, targetBlockID);
            HideActiveEditors();
            HideActiveAreaSelection();
            return ret;
        }

        /// <summary>
        /// Delegates to the network at GraphicCanvasData.CurrentNetworkIndex, so it affects only
        /// the network currently selected by index, not the one holding ActiveShape.
        /// </summary>
        public void InitTransitionOutput()
        {
            (GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData).InitTransitionOutput();
        }

        /// <summary>
        /// Places the transition-output coil kind. No transition checks are made here, since this
        /// is the element those checks guard. InsertCoil's result is discarded.
        /// </summary>
        public void OnTransitionOutput(string value = "", HIT_TYPE hitType = HIT_TYPE.HT_NONE, bool isReadOnly = false)
        {
            Keyboard.Focus(this);
            InsertCoil(COIL_TYPE.CT_OUT_TRANSITION, value, hitType, isReadOnly);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// Set coil. The order of the tests is the reverse of OnCoil: the direction is tested
        /// first, and IsOnTransitionOutput is only consulted for up or down hits, with the same
        /// outcome of refusing parallel branches on a transition output.
        /// </summary>
        public bool OnCoilSet(string value = "", HIT_TYPE hitType = HIT_TYPE.HT_NONE, long targetBlockID = 0)
        {
            Keyboard.Focus(this);

            if (Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.kToDown
                    || Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.kToUp)
            {
                if (IsOnTransitionOutput())
                {
                    ShowInvalidErrorMessge("");
                    return false;
                }
            }

            // isReadOnly is always false for set coils; only OnCoil and OnTransitionOutput forward
            // a caller-supplied value.
            bool ret = InsertCoil(COIL_TYPE.CT_SET, value, hitType, false, targetBlockID);
            HideActiveEditors();
            HideActiveAreaSelection();
            return ret;
        }

        /// <summary>
        /// Reset coil; same guard and return contract as OnCoilSet, differing only in
        /// COIL_TYPE.CT_RST.
        /// </summary>
        public bool OnCoilReset(string value = "", HIT_TYPE hitType = HIT_TYPE.HT_NONE, long targetBlockID = 0)
        {
            Keyboard.Focus(this);

            if (Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.kToDown
                    || Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.kToUp)
            {
                if (IsOnTransitionOutput())
                {
                    ShowInvalidErrorMessge("");
                    return false;
                }
            }

            bool ret = InsertCoil(COIL_TYPE.CT_RST, value, hitType, false, targetBlockID);
            HideActiveEditors();
            HideActiveAreaSelection();
            return ret;
        }

        /// <summary>
        /// Negated coil; same guard as OnCoilSet, but returns nothing, so a refused or failed
        /// insert is invisible to the caller.
        /// </summary>
        public void OnCoilNot(string value = "", HIT_TYPE hitType = HIT_TYPE.HT_NONE, long targetBlockID = 0)
        {
            Keyboard.Focus(this);

            if (Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.kToDown
                    || Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.kToUp)
            {
                if (IsOnTransitionOutput())
                {
                    ShowInvalidErrorMessge("");
                    return;
                }
            }

            InsertCoil(COIL_TYPE.CT_NOT, value, hitType, false, targetBlockID);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// Parallel output coil below the current element, using the same hit-type rule as
        /// OnContactParallelUnder.
        /// </summary>
        public void OnCoilParallelUnder()
        {
            Keyboard.Focus(this);
            if (IsOnTransitionOutput())
            {
                ShowInvalidErrorMessge("");
                return;
            }

            HIT_TYPE ht = HIT_TYPE.kAfter;
            if (ActiveShape.Visibility == Visibility.Visible ||
                ActiveLine.Visibility == Visibility.Visible || IsShowActiveAreaSelection())
                ht = Utilities.GetHitType(ActiveShape.ObjectType, INSERT_DIRECTION.kToDown);

            InsertCoil(COIL_TYPE.CT_OUT, "", ht, false);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// Parallel output coil above the current element; identical to OnCoilParallelUnder apart
        /// from the kToUp direction.
        /// </summary>
        public void OnCoilParallelAbove()
        {
            Keyboard.Focus(this);
            if (IsOnTransitionOutput())
            {
                ShowInvalidErrorMessge("");
                return;
            }

            HIT_TYPE ht = HIT_TYPE.kAfter;
            if (ActiveShape.Visibility == Visibility.Visible ||
                ActiveLine.Visibility == Visibility.Visible || IsShowActiveAreaSelection())
                ht = Utilities.GetHitType(ActiveShape.ObjectType, INSERT_DIRECTION.kToUp);

            InsertCoil(COIL_TYPE.CT_OUT, "", ht);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// Inserts a jump and returns InsertJump's result. Series jumps are allowed on a transition
        /// output, parallel ones are not.
        /// </summary>
        public bool OnJump(string value = "", HIT_TYPE hitType = HIT_TYPE.HT_NONE, long targetBlockID = 0)
        {
            Keyboard.Focus(this);

            if (Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.kToDown
                    || Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.kToUp)
            {
                if (IsOnTransitionOutput())
                {
                    ShowInvalidErrorMessge("");
                    return false;
                }
            }

            bool ret = InsertJump(value, hitType, targetBlockID);
            HideActiveEditors();
            HideActiveAreaSelection();
            return ret;
        }

        /// <summary>
        /// Parallel jump below. Unlike the contact and coil variants, the position test looks only
        /// at ActiveShape and the area selection, so a visible ActiveLine on its own leaves ht at
        /// kAfter.
        /// </summary>
        public void OnJumpParallelUnder()
        {
            Keyboard.Focus(this);
            if (IsOnTransitionOutput())
            {
                ShowInvalidErrorMessge("");
                return;
            }

            HIT_TYPE ht = HIT_TYPE.kAfter;
            if (ActiveShape.Visibility == Visibility.Visible || IsShowActiveAreaSelection())
                ht = Utilities.GetHitType(ActiveShape.ObjectType, INSERT_DIRECTION.kToDown);

            InsertJump("", ht);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// Parallel jump above; same reduced visibility test as OnJumpParallelUnder, with kToUp.
        /// </summary>
        public void OnJumpParallelAbove()
        {
            Keyboard.Focus(this);
            if (IsOnTransitionOutput())
            {
                ShowInvalidErrorMessge("");
                return;
            }

            HIT_TYPE ht = HIT_TYPE.kAfter;
            if (ActiveShape.Visibility == Visibility.Visible || IsShowActiveAreaSelection())
                ht = Utilities.GetHitType(ActiveShape.ObjectType, INSERT_DIRECTION.kToUp);

            InsertJump("", ht);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// Edits the two input variables of the block under ActiveShape through the high-speed
        /// counter dialog.
        /// </summary>
        public void OnOpenHighSpeedCounter()
        {
            Keyboard.Focus(this);

            // Resolves ActiveShape's network by NetworkID, then its block by ID, and collects that
            // block's ObjBlockInVarEditor parts in display order.
            var inVars = ((GraphicCanvasData.FindNetworkByUUID(ActiveShape.NetworkID) as NetworkCanvasData)
                .FindBlockByUUID(ActiveShape.ID) as BlockCanvasData)
                .BlockParts.OfType<ObjBlockInVarEditor>().ToList();

            // The dialog is only offered when the block has exactly two input editors; inVars[0]
            // and inVars[1] are passed in that order.
            if (inVars.Count == 2)
            {
                string tmpA;
                string tmpB;
                // The texts are only written back when the dialog returns true; cancelling leaves
                // both editors untouched.
                if (ProjectEventObject.ShowHighSpeedCounterDialog(inVars[0].Text, inVars[1].Text, out tmpA, out tmpB))
                {
                    inVars[0].Text = tmpA;
                    inVars[1].Text = tmpB;

                    // Changing Text alone does not redraw, so each editor is invalidated to
                    // repaint with the new value.
                    inVars[0].InvalidateVisual();
                    inVars[1].InvalidateVisual();
                }
            }
            else
            {
                // With any other input count, an information message appears only when
                // DeviceInfoObject is non-null and its ProductType equals this literal; otherwise
                // the command does nothing.
                if (DeviceInfoObject is object && DeviceInfoObject.ProductType == "AS300N-A")
                {
                    MessageBoxService.Show(
                        UIFrameworkManager.LanguageManager.GetString("HPC_UI_ERROR_NO_INPUT_POINTS"),
                        UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION"),
                        System.Windows.MessageBoxImage.Asterisk);
                }
            }
        }

        /// <summary>
        /// Delegates to GraphicCanvasData so the EN/ENO toggle is recorded for undo and redo.
        /// </summary>
        public void OnToggleEnEno(long networkID, long objID)
        {
            GraphicCanvasData.ToggleBlockEnEnoUseUndoRedo(networkID, objID);
        }

        /// <summary>
        /// Adds a network above or below the current one and returns its ID, or 0 when nothing was
        /// added.
        /// </summary>
        public long OnAddNetwork(bool isToUnder, bool isFromPaste = false)
        {
            // Paste calls skip the focus requirement, because a paste can add a network even when
            // no network currently has focus.
            if (!isFromPaste)
            {
                if (IsNoFocusOnNetwork())
                    return 0;

                Keyboard.Focus(this);
            }


            long networkID = 0;

            // Adding networks is refused while a transition handler is active; networkID is still
            // 0 here.
            if (OnIsTransitionHandler())
                return networkID;

            // Enforces the network limit. For example, with MaxNetworkAmount 5 and NetworkCount 5,
            // a warning naming the limit appears and 0 is returned.
            if (GraphicCanvasData.NetworkCount >= GraphicCanvasData.MaxNetworkAmount)
            {
                DevExpress.Xpf.Core.DXMessageBox.Show(IoC.Get<ILanguageManager>().GetString("PRG_LD_MSG_MORETHAN_MAX_NETWORKS") + " " + GraphicCanvasData.MaxNetworkAmount.ToString(), "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                return networkID;
            }

            if (isToUnder)
            {
                networkID = AddNetwork(INSERT_DIRECTION.kToDown, isFromPaste);
            }
            else
            {
                networkID = AddNetwork(INSERT_DIRECTION.kToUp, isFromPaste);
            }

            // For a paste, the caller handles the cleanup and scrolling, so only the interactive
            // path clears the active overlays and scrolls.
            if (!isFromPaste)
            {
                HideActiveEditors();

                // The active shape is hidden rather than moved, since the new network has no
                // selected element yet.
                ActiveShape.Visibility = Visibility.Hidden;
                HideActiveFocusLines();
                HideActiveAreaSelection();
                // The area selection is hidden and then refreshed so its state matches the new
                // network layout.
                RefreshActiveAreaSelection();

                // The new network is located by ID, and its index and bounds are used to scroll it
                // into view before listeners are told the content changed.
                int networkIndex = GraphicCanvasData.FindNetworkIndexByID(networkID);
                var boundary = GraphicCanvasData.FindNetworkByUUID(networkID) as IBoundary;
                OnScrollToNetworkHandler(networkIndex, boundary.X, boundary.Y, boundary.Width, boundary.Height);
                OnContentChangedEvent?.Invoke();
            }

            return networkID;
        }

        /// <summary>
        /// Inserts a vertical line with no connection to the element before it. The three
        /// vertical-line commands differ only in the VERTICAL_LINE_TYPE passed.
        /// </summary>
        public void OnInsertVerticalLine()
        {
            Keyboard.Focus(this);
            InsertVerticalLine(VERTICAL_LINE_TYPE.kNoConnectBefore);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// Vertical line that opens a branch.
        /// </summary>
        public void OnInsertVerticalLineWithOpenBranch()
        {
            Keyboard.Focus(this);
            InsertVerticalLine(VERTICAL_LINE_TYPE.kOpenBranch);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// Vertical line that closes a branch.
        /// </summary>
        public void OnInsertVerticalLineWithCloseBranch()
        {
            Keyboard.Focus(this);
            InsertVerticalLine(VERTICAL_LINE_TYPE.kCloseBranch);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// Rising-edge trigger (TT_ASCEND). Series placement is allowed on a transition output, but
        /// up or down branches are refused.
        /// </summary>
        public void OnTriggerR(string value = "", HIT_TYPE hitType = HIT_TYPE.HT_NONE, long targetBlockID = 0)
        {
            Keyboard.Focus(this);

            if (Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.kToDown
                    || Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.kToUp)
            {
                if (IsOnTransitionOutput())
                {
                    ShowInvalidErrorMessge("");
                    return;
                }
            }

            InsertTrigger(TRIGGER_TYPE.TT_ASCEND, value, hitType, targetBlockID);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// Falling-edge trigger (TT_DESCEND), guarded like OnTriggerR.
        /// </summary>
        public void OnTriggerF(string value = "", HIT_TYPE hitType = HIT_TYPE.HT_NONE, long targetBlockID = 0)
        {
            Keyboard.Focus(this);

            if (Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.kToDown
                    || Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.kToUp)
            {
                if (IsOnTransitionOutput())
                {
                    ShowInvalidErrorMessge("");
                    return;
                }
            }

            InsertTrigger(TRIGGER_TYPE.TT_DESCEND, value, hitType, targetBlockID);
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// Negation trigger (kTriggerN), guarded like OnTriggerR.
        /// </summary>
        public void OnTriggerNot(string value = "", HIT_TYPE hitType = HIT_TYPE.HT_NONE, long targetBlockID = 0)
        {
            Keyboard.Focus(this);

            if (Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.kToDown
                    || Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.kToUp)
            {
                if (IsOnTransitionOutput())
                {
                    ShowInvalidErrorMessge("");
                    return;
                }
            }

            // The answer from OnIsFunctionBlockEvent selects the insert path: InsertTriggerFb when
            // it returns true, the plain InsertTrigger otherwise.
            if (OnIsFunctionBlockEvent.Invoke())
            {
                InsertTriggerFb(TRIGGER_TYPE.kTriggerN, value, hitType, targetBlockID);
            }
            else
            {
                InsertTrigger(TRIGGER_TYPE.kTriggerN, value, hitType, targetBlockID);
            }

            HideActiveEditors();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// Parallel trigger below, using the same hit-type rule as the contact and coil parallel
        /// commands.
        /// </summary>
        public void OnTriggerParallelUnder()
        {
            Keyboard.Focus(this);
            if (IsOnTransitionOutput())
            {
                ShowInvalidErrorMessge("");
                return;
            }

            HIT_TYPE ht = HIT_TYPE.kAfter;
            if (ActiveShape.Visibility == Visibility.Visible ||
                ActiveLine.Visibility == Visibility.Visible || IsShowActiveAreaSelection())
                ht = Utilities.GetHitType(ActiveShape.ObjectType, INSERT_DIRECTION.kToDown);

            // TT_ASCEND is used only when OnIsToolExisted reports the trigger tool and the device
            // platform is not FWPLAT_705; otherwise it falls back to kTriggerN.
            if (OnIsToolExisted(LDToolPattern.TRIGGER_TYPE)
                && DeviceOption.GetFwPlatform(DeviceInfoObject.ProductType, DeviceInfoObject.ProductSeries) != DeviceOption.E_FW_PLATFORM.FWPLAT_705)
            {
                InsertTrigger(TRIGGER_TYPE.TT_ASCEND, "", ht);
            }
            else
            {
                InsertTrigger(TRIGGER_TYPE.kTriggerN, "", ht);
            }
            HideActiveEditors();
            HideActiveAreaSelection();
        }

        /// <summary>
        /// Parallel trigger above; same kind selection as OnTriggerParallelUnder, with kToUp.
        /// </summary>
        public void OnTriggerParallelAbove()
        {
            Keyboard.Focus(this);
            if (IsOnTransitionOutput())
            {
                ShowInvalidErrorMessge("");
                return;
            }

            HIT_TYPE ht = HIT_TYPE.kAfter;
            if (ActiveShape.Visibility == Visibility.Visible ||
                ActiveLine.Visibility == Visibility.Visible || IsShowActiveAreaSelection())
                ht = Utilities.GetHitType(ActiveShape.ObjectType, INSERT_DIRECTION.kToUp);

            if (OnIsToolExisted(LDToolPattern.TRIGGER_TYPE)
                && DeviceOption.GetFwPlatform(DeviceInfoObject.ProductType, DeviceInfoObject.ProductSeries) != DeviceOption.E_FW_PLATFORM.FWPLAT_705)
            {
                InsertTrigger(TRIGGER_TYPE.TT_ASCEND, "", ht);
            }
            else
            {
                InsertTrigger(TRIGGER_TYPE.kTriggerN, "", ht);
            }
            HideActiveEditors();
            HideActiveAreaSelection();
        }
        /// <summary>
        /// Rising-edge function-block trigger with no position argument, relying on
        /// InsertTriggerFb's own defaults. No transition-output check is made on this path.
        /// </summary>
        public void OnTriggerFbR()
        {
            Keyboard.Focus(this);
            InsertTriggerFb(TRIGGER_TYPE.TT_ASCEND, "");
            HideActiveEditors();
            HideActiveAreaSelection();
        }
        /// <summary>
        /// Overload for a caller-supplied value and hit type. Up or down hits are refused on a
        /// transition output, as in OnTriggerR.
        /// </summary>
        public void OnTriggerFbR(string value, HIT_TYPE hitType, long targetBlockID = 0)
        {
            Keyboard.Focus(this);
            if (Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.kToDown
                    || Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.kToUp)
            {
                if (IsOnTransitionOutput())
                {
                    ShowInvalidErrorMessge("");
                    return;
                }
            }
            InsertTriggerFb(TRIGGER_TYPE.TT_ASCEND, value, hitType, targetBlockID);
            HideActiveEditors();
            HideActiveAreaSelection();
        }
        /// <summary>
        /// Falling-edge function-block trigger with InsertTriggerFb's default placement and no
        /// transition check.
        /// </summary>
        public void OnTriggerFbF()
        {
            Keyboard.Focus(this);
            InsertTriggerFb(TRIGGER_TYPE.TT_DESCEND, "");
            HideActiveEditors();
            HideActiveAreaSelection();
        }
        /// <summary>
        /// Falling-edge overload with value, hit type and target block; guarded like OnTriggerFbR.
        /// Afterwards it hides only the active editors.
        /// </summary>
        public void OnTriggerFbF(string value, HIT_TYPE hitType, long targetBlockID = 0)
        {
            Keyboard.Focus(this);
            if (Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.kToDown
                    || Utilities.GetDirection(hitType, true) == INSERT_DIRECTION.kToUp)
            {
                if (IsOnTransitionOutput())
                {
                    ShowInvalidErrorMessge("");
                    return;
                }
            }
            InsertTriggerFb(TRIGGER_TYPE.TT_DESCEND, value, hitType, targetBlockID);
            HideActiveEditors();
        }
        /// <summary>
        /// Parallel function-block trigger below. There is no transition-output check, and the
        /// trigger kind follows the same tool and platform rule as OnTriggerParallelUnder.
        /// </summary>
        public void OnTriggerFbParallelUnder()
        {
            Keyboard.Focus(this);
            HIT_TYPE ht = HIT_TYPE.kAfter;
            if (ActiveShape.Visibility == Visibility.Visible ||
                ActiveLine.Visibility == Visibility.Visible || IsShowActiveAreaSelection())
                ht = Utilities.GetHitType(ActiveShape.ObjectType, INSERT_DIRECTION.kToDown);

            if (OnIsToolExisted(LDToolPattern.TRIGGER_TYPE)
                && DeviceOption.GetFwPlatform(DeviceInfoObject.ProductType, DeviceInfoObject.ProductSeries) != DeviceOption.E_FW_PLATFORM.FWPLAT_705)
            {
                InsertTriggerFb(TRIGGER_TYPE.TT_ASCEND, "", ht);
            }
            else
            {
                InsertTriggerFb(TRIGGER_TYPE.kTriggerN, "", ht);
            }
            HideActiveEditors();
            HideActiveAreaSelection();
        }
    }
}
