/*
 * Runs the delete, copy, cut and paste commands of the AS device diagram, plus the double-click
 * and keyboard handlers that trigger them. Each overridden command takes a forReal flag: false
 * only asks the node operator whether the action is allowed for the current focus and selection,
 * and true carries it out. Every command is blocked outside the Edit UI state and while the node
 * operator reports online mode. The type of the diagram's primary selection (function card box,
 * function card slot or AS module) picks which operator call is made, and CurrentFocus supplies
 * the rack, module and port ids. After a real action succeeds, SetUiState(UiState, true) is called
 * on the current state.
 */
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraDiagram;
using Obledex.Diagram.AS.DeviceView.Forms;
using Obledex.Diagram.Base.DeviceView;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Linq;
using System.Windows.Forms;
using Message = SolsaVel.Language.Message;

namespace Obledex.Diagram.AS.DeviceView
{
    public sealed partial class UserControl_AS_DeviceView : DeviceViewBase, ISkinChangeable
    {
        /// <summary>
        /// With forReal false this only reports whether deletion is possible for the current focus;
        /// with forReal true it removes the selected box, slot or module.
        /// </summary>
        public override bool Delete(bool forReal)
        {
            // The local function holds both modes, so the outer method can apply the Edit-state
            // gate and the refresh after success in one place.
            bool RunDelete()
            {
                // Online mode blocks the query as well as the action, so the enabled check also
                // answers false while IsOnlineMode is true.
                if (_nodeOperatorAS.IsOnlineMode())
                {
                    return false;
                }

                if (!forReal)
                {
                    // The operator is told whether the box container itself is selected, because
                    // the same focus ids can stand for a box, one of its slots or the module.
                    bool isFunctionCardBox = diagramControl.PrimarySelection is DiagramContainer_FunctionCardBox;
                    return _nodeOperatorAS.DeleteEnabled(CurrentFocus.RackId, CurrentFocus.ModuleId, CurrentFocus.FunctionCardPhysicalPortId, isFunctionCardBox);
                }

                bool result = false;

                // Selection types are tested in order: function card box, then a slot inside a
                // box, then anything else, which is treated as the focused module.
                if (diagramControl.PrimarySelection is DiagramContainer_FunctionCardBox deleteFunctionCardBox)
                {
                    // A box only counts when its parent is an AS module container, because that
                    // module's rack and module ids drive every later lookup.
                    if (!(deleteFunctionCardBox.ParentItem is DiagramContainer_Module_As moduleAs))
                    {
                        return result;
                    }

                    var findModuleBase = _nodeOperatorAS.GetModuleBase(moduleAs.RackId, moduleAs.ModuleId);

                    if (findModuleBase == null)
                    {
                        return result;
                    }

                    var deleteEnabled = _nodeOperatorAS.CanRemoveFunctionCardBox(moduleAs.RackId, moduleAs.ModuleId);

                    if (!deleteEnabled)
                    {
                        return result;
                    }

                    // For a group master module, the whole rack is removed rather than only the
                    // box.
                    if (findModuleBase.IsGroupMaster)
                    {
                        // Confirmation is asked only when the environment setting enables prompts,
                        // and answering No leaves the model untouched.
                        var promptConfirmation = EnvironmentSettingInfo.Instance.GeneralInfo.EnablePromptConfirmation;

                        if (promptConfirmation &&
                            MyRestrictMessageBox.ShowDialog(
                                Message.RemoveModuleConfirm,
                                Common.Confirm,
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question,
                                MessageBoxDefaultButton.Button1) == DialogResult.No)
                        {
                            return result;
                        }

                        _nodeOperatorAS.RemoveRack(moduleAs.RackId);
                        return result;
                    }

                    // Because the flag is inverted, the || short-circuits: with prompts off no
                    // dialog is shown, and with prompts on only an explicit No cancels.
                    var notPromptConfirmation = !EnvironmentSettingInfo.Instance.GeneralInfo.EnablePromptConfirmation;

                    if (notPromptConfirmation ||
                        MyRestrictMessageBox.ShowDialog(
                            Message.RemoveModuleConfirm,
                            Common.Confirm,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question,
                            MessageBoxDefaultButton.Button1) != DialogResult.No)
                    {
                        // The box object is not removed; its type is reset to BlockBox and the
                        // module redraws its box so the diagram matches the model.
                        _nodeOperatorAS.ChangeFunctionCardBoxType(moduleAs.RackId, moduleAs.ModuleId, FunctionCardBoxType.BlockBox);
                        moduleAs.RedrawFunctionCardBox();
                    }
                }
                else if (diagramControl.PrimarySelection is DiagramContainer_FunctionCardSlot deleteFunctionCardSlot)
                {
                    // A slot must sit inside a box that itself sits inside an AS module; if any
                    // link in that chain is missing, the delete ends with false.
                    if (!(deleteFunctionCardSlot.ParentItem is DiagramContainer_FunctionCardBox functionCardBox))
                    {
                        return result;
                    }

                    if (!(functionCardBox.ParentItem is DiagramContainer_Module_As moduleAs))
                    {
                        return result;
                    }

                    var findModuleBase = _nodeOperatorAS.GetModuleBase(moduleAs.RackId, moduleAs.ModuleId);
                    if (findModuleBase == null)
                    {
                        return result;
                    }

                    // Permission is checked per physical port, so one slot of a module can be
                    // removable while another is not.
                    var deleteEnabled = _nodeOperatorAS.CanRemoveFunctionCardSlot(moduleAs.RackId, moduleAs.ModuleId, deleteFunctionCardSlot.FunctionCardPhysicalPortId);

                    if (!deleteEnabled)
                    {
                        return result;
                    }

                    var notPromptConfirmation = !EnvironmentSettingInfo.Instance.GeneralInfo.EnablePromptConfirmation;

                    if (notPromptConfirmation ||
                        MyRestrictMessageBox.ShowDialog(
                            Message.RemoveModuleConfirm,
                            Common.Confirm,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question,
                            MessageBoxDefaultButton.Button1) != DialogResult.No)
                    {
                        // Passing the slot's port id limits the delete to that card; the Result
                        // flag of the returned object becomes the method's answer.
                        result = _nodeOperatorAS.DeleteDevice(moduleAs.RackId, moduleAs.ModuleId, deleteFunctionCardSlot.FunctionCardPhysicalPortId).Result;

                        if (result)
                        {
                            // The redraw happens only on success, so a failed delete leaves the
                            // box exactly as drawn.
                            moduleAs.RedrawFunctionCardBox();
                        }
                    }
                }
                else
                {
                    // Any other selection falls back to CurrentFocus, and a default module id
                    // means no module is focused, so nothing is deleted.
                    if (CurrentFocus.ModuleId == default)
                    {
                        return result;
                    }

                    // The ids are captured before the model changes, so the rack lookups and
                    // reselection below work from the values that held at the time of the delete.
                    var nodeId = CurrentFocus.NodeId;
                    var rackId = CurrentFocus.RackId;
                    var moduleId = CurrentFocus.ModuleId;
                    var moduleBase = _nodeOperatorAS.GetModuleBase(rackId, moduleId);

                    if (moduleBase == null)
                    {
                        return result;
                    }

                    // The main module is never deleted through this path; the method returns false
                    // for it.
                    if (moduleBase.IsMainModule)
                    {
                        return result;
                    }

                    var promptConfirmation = EnvironmentSettingInfo.Instance.GeneralInfo.EnablePromptConfirmation;

                    if (promptConfirmation &&
                        MyRestrictMessageBox.ShowDialog(
                            Message.RemoveModuleConfirm,
                            Common.Confirm,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question,
                            MessageBoxDefaultButton.Button1) == DialogResult.No)
                    {
                        return result;
                    }

                    // BeginUpdate batches the removal and reselection, and the finally makes sure
                    // EndUpdate runs even after an early return, so the control is not left in
                    // update mode.
                    try
                    {
                        diagramControl.BeginUpdate();

                        switch (moduleBase.IsGroupMaster)
                        {
                            /// 刪除裝置後必須重整，因功能卡的擴充關係，所以刪除後必須重新選取模組
                            /// 產品要求刪除後必須連機架一起刪除，因此將畫面從小到大刪除再重畫
                            case true:
                                // The next group master and its building block are looked up while
                                // the current rack still exists, before RemoveRack runs.
                                var nextVirtualRack = _nodeOperatorAS.GetNextGroupMaster(rackId);
                                var nextBuildingBlock = _nodeOperatorAS.GetBuildingBlockByModuleBase(nextVirtualRack);

                                var deleteRackResult = _nodeOperatorAS.RemoveRack(rackId);
                                if (!deleteRackResult)
                                {
                                    return result;
                                }

                                // When the next group master is the main module, the slot at
                                // FunctionCard_1 is removed from its field-bus hardware
                                // configuration through IFunctionCardBehavior.
                                if (nextVirtualRack.IsMainModule)
                                {
                                    ((IFunctionCardBehavior)nextVirtualRack.FieldBus.HardwareConfiguration)
                                        .RemoveFunctionCardSlot(((IFunctionCardBehavior)nextVirtualRack.FieldBus.HardwareConfiguration).FunctionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.FunctionCard_1));
                                }

                                // The next rack's container is found by node id and by the rack id
                                // of the next building block.
                                var nextRack = diagramControl.Items.OfType<DiagramContainer_VirtualRack>().FirstOrDefault(x => x.NodeId == nodeId && x.RackId == nextBuildingBlock.RackId);

                                if (nextBuildingBlock.ModuleId != default)
                                {
                                    // ModifySelectionMode.New replaces the current selection
                                    // instead of adding to it.
                                    diagramControl.SelectItem(nextRack.GetModule(nextBuildingBlock.ModuleId), ModifySelectionMode.New);
                                }
                                break;

                            /// 刪除裝置的過程中會自動調整其餘裝置的位置，刪除後也會重新選取其他裝置
                            default:
                                /// 因為要調整裝置順序，記住刪除後下一個裝置坐標
                                var focusElement = _nodeOperatorAS.GetNextBuildingBlockByModuleBase(moduleBase, AppendDirection.Forward);
                                // The forward neighbour is preferred; when it has a default module
                                // id, the backward neighbour is used instead.
                                if (focusElement.ModuleId == default)
                                {
                                    focusElement = _nodeOperatorAS.GetNextBuildingBlockByModuleBase(moduleBase, AppendDirection.Backward);
                                }

                                // A null port id deletes the whole module rather than a single
                                // card slot.
                                var deleteModuleResult = _nodeOperatorAS.DeleteDevice(rackId, moduleId, null);

                                result = deleteModuleResult.Result;
                                // On failure, the operator's error message is logged and false is
                                // returned, while EndUpdate still runs in the finally block.
                                if (!deleteModuleResult.Result)
                                {
                                    Log.Write(Level.Error, deleteModuleResult.ErrorMessage);
                                    return result;
                                }

                                // Reselection searches the same rack as the deleted module,
                                // because in this branch only the module is deleted, not the rack.
                                var virtualRack = diagramControl.Items.OfType<DiagramContainer_VirtualRack>().FirstOrDefault(x => x.NodeId == nodeId && x.RackId == rackId);

                                if (focusElement.ModuleId != default)
                                {
                                    diagramControl.SelectItem(virtualRack.GetModule(focusElement.ModuleId), ModifySelectionMode.New);
                                }
                                break;
                        }
                    }
                    finally
                    {
                        diagramControl.EndUpdate();
                    }
                }

                return result;
            }

            // Commands run only in the Edit state; any other state returns false before the online
            // check or the selection is looked at.
            if (UiState != UiState.Edit)
            {
                return false;
            }

            var deleteResult =
                RunDelete();

            // The refresh runs only after a real, successful action, so a query with forReal false
            // never touches the UI state.
            if (forReal && deleteResult)
            {
                SetUiState(UiState, true);
            }

            return deleteResult;
        }

        /// <summary>
        /// Copies a module given by explicit rack and module ids instead of by the selection, with
        /// a null port id, and returns the Result flag without the SetUiState refresh that Copy
        /// performs.
        /// </summary>
        public bool CopyForReal(
            Guid rackId,
            Guid moduleId)
        {
            bool result = false;

            if (UiState != UiState.Edit)
            {
                return result;
            }

            var isOnlineMode = _nodeOperatorAS.IsOnlineMode();
            if (isOnlineMode)
            {
                return false;
            }

            result = _nodeOperatorAS.CopyDevice(
                rackId,
                moduleId, null).Result;

            return result;
        }

        /// <summary>
        /// Follows the same query and perform split as Delete; the enabled check uses
        /// CopyCutEnabled, which Cut also uses.
        /// </summary>
        public override bool Copy(bool forReal)
        {
            bool RunCopy()
            {
                if (_nodeOperatorAS.IsOnlineMode())
                {
                    return false;
                }

                if (!forReal)
                {
                    bool isFunctionCardBox = diagramControl.PrimarySelection is DiagramContainer_FunctionCardBox;
                    return _nodeOperatorAS.CopyCutEnabled(CurrentFocus.RackId, CurrentFocus.ModuleId, CurrentFocus.FunctionCardPhysicalPortId, isFunctionCardBox);
                }

                var result = false;

                // A selected box itself is not copied, so only slots and modules reach CopyDevice.
                if (diagramControl.PrimarySelection is DiagramContainer_FunctionCardBox)
                {
                    return result;
                }
                else
                if (diagramControl.PrimarySelection is DiagramContainer_FunctionCardSlot)
                {
                    // A default module id means no module is focused, so there is nothing to copy
                    // from.
                    if (CurrentFocus.ModuleId == default)
                    {
                        return result;
                    }

                    // With a slot selected, the focused physical port id limits the copy to that
                    // card.
                    result = _nodeOperatorAS.CopyDevice(
                        CurrentFocus.RackId,
                        CurrentFocus.ModuleId,
                        CurrentFocus.FunctionCardPhysicalPortId).Result;
                }
                else
                if (diagramControl.PrimarySelection is DiagramContainer_Module_As)
                {
                    if (CurrentFocus.ModuleId == default)
                    {
                        return result;
                    }

                    var rackId = CurrentFocus.RackId;
                    var moduleId = CurrentFocus.ModuleId;

                    // For a module selection, the focused port id is passed on to CopyDevice as it
                    // is.
                    result = _nodeOperatorAS.CopyDevice(
                        rackId,
                        moduleId,
                        CurrentFocus.FunctionCardPhysicalPortId).Result;
                }

                return result;
            }

            if (UiState != UiState.Edit)
            {
                return false;
            }

            var copyResult =
                RunCopy();

            if (forReal && copyResult)
            {
                SetUiState(UiState, true);
            }

            return copyResult;
        }

        /// <summary>
        /// Cuts by explicit rack and module ids, but takes the port id from CurrentFocus rather
        /// than from a parameter.
        /// </summary>
        public bool CutForReal(
            Guid rackId,
            Guid moduleId)
        {
            if (UiState != UiState.Edit)
            {
                return false;
            }

            var isOnlineMode = _nodeOperatorAS.IsOnlineMode();
            if (isOnlineMode)
            {
                return false;
            }

            return _nodeOperatorAS.CutDevice(
                rackId,
                moduleId,
                CurrentFocus.FunctionCardPhysicalPortId).Result;
        }

        /// <summary>
        /// Mirrors Copy, with CutDevice as the operator call and an extra guard for empty slots.
        /// </summary>
        public override bool Cut(bool forReal)
        {
            bool RunCut()
            {
                if (_nodeOperatorAS.IsOnlineMode())
                {
                    return false;
                }

                if (!forReal)
                {
                    bool isFunctionCardBox = diagramControl.PrimarySelection is DiagramContainer_FunctionCardBox;
                    return _nodeOperatorAS.CopyCutEnabled(CurrentFocus.RackId, CurrentFocus.ModuleId, CurrentFocus.FunctionCardPhysicalPortId, isFunctionCardBox);
                }

                var result = false;

                if (diagramControl.PrimarySelection is DiagramContainer_FunctionCardBox)
                {
                    return result;
                }
                else
                if (diagramControl.PrimarySelection is DiagramContainer_FunctionCardSlot diagramContainer_FunctionCardSlot)
                {
                    // An empty slot holds no card, so the cut ends with false before any operator
                    // call.
                    if (diagramContainer_FunctionCardSlot.FunctionCardSlotType == FunctionCardSlotType.EmptySlot)
                    {
                        return result;
                    }

                    if (CurrentFocus.ModuleId == default)
                    {
                        return result;
                    }

                    result = _nodeOperatorAS.CutDevice(
                        CurrentFocus.RackId,
                        CurrentFocus.ModuleId,
                        CurrentFocus.FunctionCardPhysicalPortId).Result;
                }
                else
                if (diagramControl.PrimarySelection is DiagramContainer_Module_As)
                {
                    if (CurrentFocus.ModuleId == default)
                    {
                        return result;
                    }

                    var rackId = CurrentFocus.RackId;
                    var moduleId = CurrentFocus.ModuleId;

                    result = _nodeOperatorAS.CutDevice(
                        rackId,
                        moduleId,
                        CurrentFocus.FunctionCardPhysicalPortId).Result;
                }

                return result;
            }

            if (UiState != UiState.Edit)
            {
                return false;
            }

            var cutResult =
                RunCut();

            if (forReal && cutResult)
            {
                SetUiState(UiState, true);
            }

            return cutResult;
        }

        /// <summary>
        /// Pastes at an explicit rack and module, choosing the append direction from the kind of
        /// target module.
        /// </summary>
        public bool PasteForReal(
            Guid rackId,
            Guid moduleId)
        {
            if (UiState != UiState.Edit)
            {
                return false;
            }

            var isOnlineMode = _nodeOperatorAS.IsOnlineMode();
            if (isOnlineMode)
            {
                return false;
            }

            var findModuleBase = _nodeOperatorAS.GetModuleBase(rackId, moduleId);
            // Group master and main module targets paste in AppendDirection.Forward, and any other
            // module uses Backward.
            var appendDirection = findModuleBase.IsGroupMaster || findModuleBase.IsMainModule ? AppendDirection.Forward : AppendDirection.Backward;

            var pasteResult = _nodeOperatorAS.PasteDevice(
                rackId,
                moduleId,
                CurrentFocus.FunctionCardPhysicalPortId,
                appendDirection,
                true);

            // On failure, the operator's error message is logged and false is returned, so the
            // caller can tell the paste did not happen.
            if (!pasteResult.Result)
            {
                Log.Write(Level.Error, pasteResult.ErrorMessage);
                return false;
            }

            return true;
        }

        public override bool Paste(bool forReal)
        {
            bool RunPaste()
            {
                if (_nodeOperatorAS.IsOnlineMode())
                {
                    return false;
                }

                // A slot selection takes priority, and either a pre-add placeholder image or an AS
                // module counts as a module target; any other selection leaves the result false.
                var pasteOnFunctionCardSlot = diagramControl.PrimarySelection is DiagramContainer_FunctionCardSlot;
                var pasteOnModule = diagramControl.PrimarySelection is DiagramImage_PreAddModule || diagramControl.PrimarySelection is DiagramContainer_Module_As;
                bool result = false;

                if (pasteOnFunctionCardSlot)
                {
                    // PasteFunctionCardSlot and PasteModule receive forReal, so the same calls
                    // serve both the enabled query and the real paste.
                    result = PasteFunctionCardSlot(forReal);
                }
                else
                if (pasteOnModule)
                {
                    result = PasteModule(forReal).Result;
                }

                return result;
            }

            if (UiState != UiState.Edit)
            {
                return false;
            }

            var pasteResult =
                RunPaste();

            if (forReal && pasteResult)
            {
                SetUiState(UiState, true);
            }

            return pasteResult;
        }

        /// <summary>
        /// Adds a function card at the given building block, but only in the Edit state.
        /// </summary>
        private void AddByRackInfoFocus(BuildingBlock focusElement)
        {
            if (UiState != UiState.Edit)
            {
                return;
            }

            AddFunctionCardByRackInfoFocus(focusElement);
        }

        /// <summary>
        /// Right-button double-clicks are ignored, and the hit item is resolved to its first
        /// selectable parent before any type test.
        /// </summary>
        private void DiagramControl_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                return;
            }

            var item = this.GetFirstSelectableParentItem(diagramControl.CalcHitItem(e.Location));

            // A miss (null) or an item that cannot be selected ends the handler with no action.
            if (item?.CanSelect != true)
            {
                return;
            }

            // A pre-add placeholder builds a focus with only node and rack ids, because there is
            // no module yet, and adds in the placeholder's Direction.
            if (item is DiagramImage_PreAddModule addModuleWhereEqualTo)
            {
                if (UiState != UiState.Edit)
                {
                    return;
                }

                BuildingBlock focusElement = new BuildingBlock()
                {
                    NodeId = addModuleWhereEqualTo.NodeId,
                    RackId = addModuleWhereEqualTo.RackId,
                };

                // In online mode the handler returns before anything is added, even though the
                // focus has already been built.
                var isOnlineMode = _nodeOperatorAS.IsOnlineMode();
                if (isOnlineMode)
                {
                    return;
                }

                AddByMouseDoubleClickOnPreAddDiagram(focusElement, addModuleWhereEqualTo.Direction);
            }
            else
            if (item is DiagramContainer_FunctionCardSlot addFunctionCardWhereEqualTo)
            {
                if (UiState != UiState.Edit)
                {
                    return;
                }

                // A slot double-click builds a focus whose module and port come from the slot's
                // parent module and its physical port id.
                BuildingBlock focusElement = new BuildingBlock()
                {
                    NodeId = addFunctionCardWhereEqualTo.CustomParentItem.NodeId,
                    RackId = addFunctionCardWhereEqualTo.CustomParentItem.RackId,
                    ModuleId = addFunctionCardWhereEqualTo.CustomParentItem.ModuleId,
                    FunctionCardPhysicalPortId = addFunctionCardWhereEqualTo.FunctionCardPhysicalPortId,
                };

                var isOnlineMode = _nodeOperatorAS.IsOnlineMode();
                if (isOnlineMode)
                {
                    return;
                }

                var findModuleBase = _nodeOperatorAS.GetModuleBase(focusElement.RackId, focusElement.ModuleId);
                // Slots on a group master module are ignored.
                if (findModuleBase.IsGroupMaster)
                {
                    return;
                }

                // An Ethernet port on the main module opens the Form_SetAsCpuCanPort dialog
                // modally, owned by this control, instead of adding a card.
                if (addFunctionCardWhereEqualTo.FunctionCardSlotType == FunctionCardSlotType.EthernetPort && findModuleBase.IsMainModule)
                {
                    var setAsCpuForm = new Form_SetAsCpuCanPort(base._nodeInfoShell, focusElement.NodeId, findModuleBase, addFunctionCardWhereEqualTo.FunctionCardPhysicalPortId);
                    setAsCpuForm.ShowDialog(this);
                }
                else
                {
                    AddByMouseDoubleClickOnFunctionCardSlotDiagram(focusElement);
                }
            }
            else
            {
                // Double-clicking any other selectable item raises the notification that shows the
                // floating edit area.
                RaiseNotify_ShowFloatingEditArea();
            }
        }

        /// <summary>
        /// Maps Ctrl+X, Ctrl+C, Ctrl+V and Delete to the real commands; each command repeats its
        /// own Edit-state and online checks, and its return value is discarded.
        /// </summary>
        private void DiagramControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (UiState != UiState.Edit)
            {
                return;
            }

            if (e.Control && e.KeyCode == Keys.X)
            {
                Cut(true);
            }

            if (e.Control && e.KeyCode == Keys.C)
            {
                Copy(true);
            }

            if (e.Control && e.KeyCode == Keys.V)
            {
                Paste(true);
            }

            // The Delete key is tested without a Ctrl check, and because these are separate ifs
            // rather than else-ifs, it fires on its own as well as alongside a held modifier.
            if (e.KeyCode == Keys.Delete)
            {
                Delete(true);
            }
        }
    }
}
