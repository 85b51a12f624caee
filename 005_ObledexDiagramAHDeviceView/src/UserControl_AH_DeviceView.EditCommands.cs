/*
 * Carries out the editing commands of a rack and module device diagram: dragging modules between
 * slots and racks between positions, cut, copy, paste and delete, restoring the selection from a
 * focus record, and double-click handling. Each command first requires the normal UI state and
 * offline mode, then passes the model change to _nodeOperator, reading the target from
 * CurrentFocus, diagramControl.PrimarySelection or, for drops, _dcTargetItem. Most commands take a
 * forReal flag: false only asks whether the command is currently allowed, and true carries it out.
 * A successful real change re-applies the current UI state through SetUiState(UiState, true).
 * Failed drags resync the diagram from the model instead of repairing it item by item.
 */
using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using DevExpress.XtraEditors.Controls;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;
using SolsaVel.Network;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.ProjectFile.V0008;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Obledex.Diagram.AH.DeviceView
{
    public sealed partial class UserControl_AH_DeviceView : DeviceViewBase
    {
        #region 畫面處理
        #region 拖曳
        /// <summary>
        /// Handles the end of a drag on the main diagram. The first dragged item decides the case:
        /// a module is moved into an empty slot or swapped with the module in an occupied slot, and
        /// a rack area is either inserted at a pre-add marker or swapped with another rack. The
        /// target is _dcTargetItem, not anything in the event args.
        /// </summary>
        public void DiagramControl_CustomItemDragResult(object sender, DiagramCustomItemDragResultEventArgs e)
        {
            //drop on MainWindow
            try
            {
                // Redraws are suspended for the whole drop; the finally block ends the update and
                // always resets focus, the top-middle arrow and highlighting, even when the drag
                // was cancelled.
                diagramControl.BeginUpdate();
                if (e.Canceled)
                    return;
                // Only the first dragged item is considered; any others in e.Items are ignored.
                DiagramItem firstDIInfo = e.Items.FirstOrDefault();
                DiagramContainer_Module_Ah srcModule = firstDIInfo as DiagramContainer_Module_Ah;
                if (srcModule != null)
                {
                    // In online mode the model is never changed by a drag; the resync puts the
                    // dragged item back where the model says it is.
                    if (_nodeOperator.IsOnlineMode())
                    {
                        //refresh diagram after sync
                        SyncDiagramAndNodeOperator();
                        return;
                    }

                    //先將原本的模組圖元移除
                    diagramControl.Items.Remove(srcModule);

                    // The dragged module item was already removed above, so every refusal from
                    // here on must resync, or the module would disappear from the view.
                    if (_dcTargetItem == null)
                    {
                        //refresh diagram after fail
                        SyncDiagramAndNodeOperator();
                        return;
                    }

                    // The drop target may be a child item of the slot, so the enclosing slot
                    // container is looked up.
                    DiagramContainer_Slot container = GetContainer<DiagramContainer_Slot>(_dcTargetItem);
                    if (container != null)
                    {
                        // An empty slot means a move; an occupied slot, handled below, means a
                        // swap.
                        if (container.ModuleContainer == null)
                        {
                            if (container.CanSelect != true)
                            {
                                //refresh diagram after fail
                                SyncDiagramAndNodeOperator();
                                return;
                            }
                            // The same move is requested twice, first with the last argument false
                            // and then with true; the second request is made only when the first
                            // one reports success, and a failure at either step resyncs and stops.
                            if (!_nodeOperator.MoveModule(srcModule.RackId, srcModule.ModuleId, container.RackId, container.SlotIndex, false).Result)
                            {
                                SyncDiagramAndNodeOperator();
                                return;
                            }
                            if (!_nodeOperator.MoveModule(srcModule.RackId, srcModule.ModuleId, container.RackId, container.SlotIndex, true).Result)
                            {
                                SyncDiagramAndNodeOperator();
                                return;
                            }
                        }
                        else
                        {
                            var dstContainer = container.ModuleContainer;
                            // Dropping a module onto itself, or onto a module that cannot be
                            // selected, is refused.
                            if (dstContainer == srcModule || dstContainer.CanSelect != true)
                            {
                                //refresh diagram after sync
                                SyncDiagramAndNodeOperator();
                                return;
                            }

                            // The source slot index comes from the dragged module's parent slot
                            // and the destination slot index from the target slot. As with moves,
                            // the swap is requested with false and then with true, stopping at the
                            // first failure.
                            if (!_nodeOperator.SwapModule(srcModule.RackId, (srcModule.ParentItem as DiagramContainer_Slot).SlotIndex, srcModule.ModuleId, dstContainer.RackId, container.SlotIndex, dstContainer.ModuleId, false).Result)
                            {
                                SyncDiagramAndNodeOperator();
                                return;
                            }
                            if (!_nodeOperator.SwapModule(srcModule.RackId, (srcModule.ParentItem as DiagramContainer_Slot).SlotIndex, srcModule.ModuleId, dstContainer.RackId, container.SlotIndex, dstContainer.ModuleId, true).Result)
                            {
                                SyncDiagramAndNodeOperator();
                                return;
                            }
                        }
                    }
                    else
                    {
                        //refresh diagram after fail
                        SyncDiagramAndNodeOperator();
                        return;
                    }
                }
                else
                {
                    //Rack Drag
                    DiagramItem fisrstSrcItem = e.Items.FirstOrDefault();
                    // Any dragged item that is neither a module nor a rack area changes nothing
                    // here; only the finally block runs.
                    DiagramContainer_EntityRackArea srcItemEntityRackArea = fisrstSrcItem as DiagramContainer_EntityRackArea;
                    if (srcItemEntityRackArea != null)
                    {
                        if (_nodeOperator.IsOnlineMode())
                        {
                            //refresh diagram after sync
                            SyncDiagramAndNodeOperator();
                            return;
                        }

                        //先將原本的模組圖元移除
                        diagramControl.Items.Remove(srcItemEntityRackArea);

                        // Both racks are taken as the EntityRack containers that enclose the
                        // dragged area and the drop target.
                        var srcContainer = GetContainer<DiagramContainer_EntityRack>(srcItemEntityRackArea);

                        if (_dcTargetItem == null)
                        {
                            //refresh diagram after sync
                            SyncDiagramAndNodeOperator();
                            return;
                        }

                        var dstContainer = GetContainer<DiagramContainer_EntityRack>(_dcTargetItem);
                        // Dropping on the pre-add marker inserts the source rack next to the
                        // destination rack; dropping anywhere else swaps the two racks.
                        if (_dcTargetItem is DiagramShape_PreAddEntityRack)
                        {
                            // Each index is read only when its container was found; the check
                            // below refuses the drop when either container is missing.
                            var srcRackIndex = srcContainer == null ? default : _nodeOperator.GetRackIndexByRackId(srcContainer.RackId);
                            var dstRackIndex = dstContainer == null ? default : _nodeOperator.GetRackIndexByRackId(dstContainer.RackId);
                                // Inserting is refused when the destination is the rack just
                                // before the source. For example, source index 3 and destination
                                // index 2 give 3 - 1 == 2, so the drop only resyncs; destination
                                // index 0 would call InsertRack.
                                if (dstContainer != null && srcContainer != null && srcContainer != dstContainer && (srcRackIndex - 1) != dstRackIndex)
                                {
                                    if (!_nodeOperator.InsertRack(srcContainer.RackId, dstContainer.RackId))
                                    {
                                        SyncDiagramAndNodeOperator();
                                        return;
                                    }
                                }
                                else
                                {
                                    //refresh diagram after sync
                                    SyncDiagramAndNodeOperator();
                                    return;
                                }
                        }
                        else
                        {
                            // A swap needs two different racks and is refused when the destination
                            // rack holds the main module.
                            if (dstContainer != null && srcContainer != null && srcContainer != dstContainer && !_nodeOperator.IsMainModuleRack(dstContainer.RackId))
                            {
                                if (!_nodeOperator.SwapRack(srcContainer.RackId, dstContainer.RackId))
                                {
                                    SyncDiagramAndNodeOperator();
                                    return;
                                }
                            }
                            else
                            {
                                //refresh diagram after sync
                                SyncDiagramAndNodeOperator();
                                return;
                            }
                        }
                    }
                }


            }
            finally
            {
                // Paired with the BeginUpdate at the top of the try, on every exit path.
                diagramControl.EndUpdate();
                // Focus is re-applied from CurrentFocus after the end of the update, so the
                // selection follows the diagram as it stands once any resync is done.
                UpdateFocus(CurrentFocus, true);
                AddArrowOnTopMiddle(null, false);
                Highlight(null);
            }
        }
        #endregion

        #region DiagramContainer_ModuleRack
        /// <summary>
        /// Adds a module at the current focus only when no module sits in the focused rack and slot
        /// and the view is offline. The focus argument is not read; CurrentFocus is used
        /// throughout.
        /// </summary>
        public void MouseDoubleClickAddModule(BuildingBlock focus)
        {
            if (_nodeOperator.GetModuleBase(this.CurrentFocus.RackId, this.CurrentFocus.ModuleId) == null && !_nodeOperator.IsOnlineMode())
                AddByRackInfoFocus(this.CurrentFocus);
        }
        #endregion

        #region DiagramContainer_Slot
        /// <summary>
        /// Adds at the slot stored in the given focus, through the same path as a double-click on a
        /// slot.
        /// </summary>
        public void AddByRackInfoFocus(BuildingBlock focus)
        {
            AddByMouseDoubleClickOnSlotDiagram(focus, focus.SlotIndex);
        }
        #endregion

        #region RackInfoRack
        /// <summary>
        /// With forReal false this only reports whether the rack may be deleted: never online,
        /// never the main module rack, and only when the rack exists. With true it may ask the
        /// user, removes the rack and moves focus to a neighbouring rack.
        /// </summary>
        public bool DeleteRack(Guid rackId, bool forReal = false)
        {
            if (_nodeOperator.IsOnlineMode() || _nodeOperator.IsMainModuleRack(rackId)) return false;

            var dstModule = _nodeOperator.GetRackInfo(rackId);
            if (dstModule == null) return false;

            // The check mode stops here, before any confirmation dialog is shown.
            if (!forReal) return true;

            //如果啟動確認視窗
            if (EnvironmentSettingInfo.Instance.GeneralInfo.EnablePromptConfirmation
                && MyRestrictMessageBox.ShowDialog(Message.RemoveModuleConfirm, SolsaVel.Language.Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
            {
                return false;
            }

            // Whether the rack is the last one is worked out before removal, since the rack count
            // changes afterwards.
            var dstModuleIndex = _nodeOperator.GetRackIndexByRackId(rackId);
            var isLastIndex = _nodeOperator.GetAllRackId().Count() == (dstModuleIndex + 1);
            //確實刪除
            var result = _nodeOperator.RemoveRack(rackId);
            if (result)
            {
                // With four racks, deleting index 3 (the last) focuses index 2; deleting index 1
                // focuses whatever rack is then at index 1. Only the node and rack ids are set in
                // the new focus, so no module or slot is selected.
                Guid focusRackId = isLastIndex ? _nodeOperator.GetRackIdByRackIndex(dstModuleIndex - 1) : _nodeOperator.GetRackIdByRackIndex(dstModuleIndex);
                //Update Focus
                UpdateFocusByRackInfoFocus(new BuildingBlock() { NodeId = CurrentFocus.NodeId, RackId = focusRackId });
            }
            return result;
        }
        #endregion

        #region DiagramContainer_Module
        /// <summary>
        /// Deletes, or checks deletion of, the module at CurrentFocus by passing its rack id,
        /// module id and slot index to the overload below.
        /// </summary>
        public bool DeleteModule(bool forReal)
        {
            var rackId = CurrentFocus.RackId;
            var moduleId = CurrentFocus.ModuleId;
            var slotIndex = CurrentFocus.SlotIndex;
            return DeleteModule(rackId, moduleId, slotIndex, forReal);
        }

        /// <summary>
        /// The check mode asks _nodeOperator.DeleteEnabled with no port argument. The real mode
        /// calls the three-argument overload keyed by the focused node id, rack id and slot index,
        /// and returns false when no slot index is given.
        /// </summary>
        public bool DeleteModule(Guid rackId, Guid moduleId, int? slotIndex, bool forReal)
        {
            if (_nodeOperator.IsOnlineMode()) return false;

            // Online mode has already returned false above, so this check is reached only offline.
            if (!forReal)
                return _nodeOperator.DeleteEnabled(rackId, moduleId, null, false);

            var result = false;

            var dstDeviceNodeId = CurrentFocus.NodeId;
            if (slotIndex != null)
                result = DeleteModule(dstDeviceNodeId, rackId, slotIndex.Value);

            return result;
        }
        #endregion

        #region Cut
        /// <summary>
        /// Cuts a module, or a whole rack when isEntityRack is true, into the node operator's
        /// clipboard. It works only in the normal UI state and offline; a module cut with an empty
        /// module id returns false without calling the operator.
        /// </summary>
        public bool CutForReal(Guid rackId, Guid moduleId, int? slotIndex, bool isEntityRack)
        {
            if (UiState != UiState.Normal)
                return false;
            if (this._nodeOperator.IsOnlineMode())
                return false;

            var result = false;

            if (!isEntityRack)
            {
                if (moduleId == Guid.Empty)
                    return result;
                // The rack id and slot index are passed with the module id, and the port argument
                // is null.
                result = _nodeOperator.CutDevice(rackId, moduleId, null, slotIndex).Result;
            }
            else
                result = _nodeOperator.CutRack(rackId).Result;

            // Re-applying the same UI state with the second argument true is how the change is
            // announced, so the paste command can be re-evaluated.
            if (result)
            {
                //有成功複製，觸發UI State Change
                SetUiState(UiState, true);
            }

            return result;
        }

        /// <summary>
        /// With forReal false, enabling depends on CopyCutEnabled for the focused rack, module and
        /// port, and on whether the primary selection is a rack area. With true, a selected module
        /// is cut as a module and a selected rack area as a whole rack; any other selection returns
        /// false.
        /// </summary>
        public override bool Cut(bool forReal)
        {
            if (UiState != UiState.Normal)
                return false;
            if (this._nodeOperator.IsOnlineMode())
                return false;

            if (!forReal)
            {
                //condition2: 非模組Rack & Slot節點，則不可開啟貼上指令
                bool _isEntityRackArea = diagramControl.PrimarySelection is DiagramContainer_EntityRackArea;
                return _nodeOperator.CopyCutEnabled(CurrentFocus.RackId, CurrentFocus.ModuleId, CurrentFocus.FunctionCardPhysicalPortId, false, _isEntityRackArea);
            }
            else
            {
                bool reult = false;
                //選取的是slot,module -> cut module
                if (diagramControl.PrimarySelection is DiagramContainer_Module_Ah)
                {
                    if (CurrentFocus.ModuleId == Guid.Empty)
                        return reult;

                    reult = CutForReal(CurrentFocus.RackId, CurrentFocus.ModuleId, CurrentFocus.SlotIndex, false);
                }
                //選取的是rack area -> cut rack
                else if (diagramControl.PrimarySelection is DiagramContainer_EntityRackArea)
                {
                    // Rack cuts pass Guid.Empty and a null slot, since only the rack id is used on
                    // the rack path of CutForReal.
                    reult = CutForReal(CurrentFocus.RackId, Guid.Empty, null, true);
                }
                return reult;
            }
        }
        #endregion Cut

        #region Copy
        /// <summary>
        /// Mirrors CutForReal with copy operations: same UI state, online and empty module id
        /// guards, and the same UI state re-application on success.
        /// </summary>
        public bool CopyForReal(Guid rackId, Guid moduleId, int? slotIndex, bool isEntityRack)
        {
            bool result = false;
            if (UiState != UiState.Normal)
                return result;
            if (this._nodeOperator.IsOnlineMode())
                return false;
            //copy
            if (!isEntityRack)
            {
                if (moduleId == Guid.Empty)
                    return result;
                result = _nodeOperator.CopyDevice(rackId, moduleId, null, slotIndex).Result;
            }
            else
                result = _nodeOperator.CopyRack(rackId).Result;

            if (result)
            {
                //有成功複製，觸發UI State Change
                SetUiState(UiState, true);
            }

            return result;
        }

        /// <summary>
        /// Decides enabling and performs copying in the same way as Cut. A module is copied only
        /// when the primary selection is a module item with a non-empty module id.
        /// </summary>
        public override bool Copy(bool forReal)
        {
            bool result = false;
            if (UiState != UiState.Normal)
                return result;
            if (this._nodeOperator.IsOnlineMode())
                return false;
            //check
            if (!forReal)
            {
                //condition2: 非模組Rack & Slot節點，則不可開啟貼上指令
                bool _isEntityRackArea = diagramControl.PrimarySelection is DiagramContainer_EntityRackArea;
                result = _nodeOperator.CopyCutEnabled(CurrentFocus.RackId, CurrentFocus.ModuleId, CurrentFocus.FunctionCardPhysicalPortId, false, _isEntityRackArea);
            }
            //copy
            else
            {
                //選取的是slot,module -> copy module
                if (diagramControl.PrimarySelection is DiagramContainer_Module_Ah)
                {
                    if (CurrentFocus.ModuleId == Guid.Empty)
                        return result;
                    result = CopyForReal(CurrentFocus.RackId, CurrentFocus.ModuleId, CurrentFocus.SlotIndex, false);
                }
                //選取的是rack area -> copy rack
                else if (diagramControl.PrimarySelection is DiagramContainer_EntityRackArea)
                {
                    result = CopyForReal(CurrentFocus.RackId, Guid.Empty, null, true);
                }
            }
            // CopyForReal has already re-applied the UI state on success, so a successful real
            // copy through this method applies it a second time.
            if (forReal)
            {
                if (result)
                {
                    //有成功複製，觸發UI State Change
                    SetUiState(UiState, true);
                }
            }

            return result;
        }
        #endregion Copy

        #region Paste
        /// <summary>
        /// Paste Rack
        /// </summary>
        /// <param name="forReal"></param>
        /// <returns></returns>
        public MyResult PasteRack(Guid rackId, bool forReal, bool isAppendMode = false)
        {
            // Pastes, or checks pasting of, the clipboard rack relative to rackId. Errors are
            // returned as MyResult failures rather than thrown; the real failure is logged, and
            // the returned failure message is empty so it is not shown a second time.
            if (_nodeOperator == null)
                return MyResult.Failure("Internal error");

            if (this._nodeOperator.IsOnlineMode())
                return MyResult.Failure("Internal error");

            var dstDeviceNodeId = CurrentFocus.NodeId;

            //新增並取得新增模組資訊
            var moduleInfoResult = _nodeOperator.PasteRack(rackId, forReal, isAppendMode);
            if (forReal && !moduleInfoResult.Result) //貼上不成功，顯示原因。
            {
                Log.Write(Level.Error, moduleInfoResult.ErrorMessage);
                return MyResult.Failure(String.Empty);
            }
            if (!forReal && !moduleInfoResult.Result) //檢查結果失敗，則直接返回
            {
                return MyResult.Failure(String.Empty);
            }

            // After a real paste the selection moves to the rack area of the rack id returned by
            // the operator, found inside the rack container that has the same id.
            if (forReal && moduleInfoResult.Result) //Set Focus
            {
                var rack = diagramControl.Items.OfType<DiagramContainer_EntityRack>().FirstOrDefault(x => x.RackId == moduleInfoResult.ReturnValue.RackId);
                var rackArea = rack.Items.OfType<DiagramContainer_EntityRackArea>().FirstOrDefault(x => x.RackId == moduleInfoResult.ReturnValue.RackId);

                if (rackArea != null)
                    diagramControl.SelectItem(rackArea, ModifySelectionMode.ReplaceSelection);
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Paste Device
        /// </summary>
        /// <param name="forReal"></param>
        /// <returns></returns>
        public MyResult PasteModule(Guid rackId, int? slotIndex, bool forReal, bool isControlV = false)
        {
            // Pastes, or checks pasting of, the clipboard module into a slot. An occupied slot
            // fails at once without asking the operator; the error is logged only when the request
            // came from Ctrl+V.
            if (_nodeOperator == null)
                return MyResult.Failure("Internal error");

            if (this._nodeOperator.IsOnlineMode())
                return MyResult.Failure("Internal error");

            // A null slot index is passed on as is to the slot lookup.
            var alreadyHasModule = _nodeOperator.GetModuleBaseBySlotIndex(rackId, slotIndex) != null;

            //貼上時nodeEditor會自動加上使用的slot檢查，這邊再額外檢查一次是為了確實通知已有Module
            if (alreadyHasModule)
            {
                if (isControlV)
                {
                    Log.Write(Level.Error, Message.SlotAreadyHasModule);
                }
                return MyResult.Failure(String.Empty);
            }



            //新增並取得新增模組資訊
            var moduleInfoResult = _nodeOperator.PasteDevice(rackId, slotIndex, forReal);

            // The checks run in order: a failed real paste is logged; a failed check from Ctrl+V
            // is also logged; any other failed check returns quietly. For example, forReal false
            // with isControlV true logs at the second branch, while both false returns at the
            // third branch with no log.
            if (forReal && !moduleInfoResult.Result) //貼上不成功，顯示原因。
            {
                Log.Write(Level.Error, moduleInfoResult.ErrorMessage);
                return MyResult.Failure(String.Empty);
            }
            if (isControlV && !moduleInfoResult.Result) //貼上不成功，畫面上不影響，也不fail
            {
                Log.Write(Level.Error, moduleInfoResult.ErrorMessage);
                return MyResult.Failure(String.Empty);
            }

            if (!forReal && !moduleInfoResult.Result) //檢查結果失敗，則直接返回
            {
                return MyResult.Failure(String.Empty);
            }

            return MyResult.OK();
        }


        /// <summary>
        /// Chooses by primary selection: a slot or module item pastes a module, and a rack area or
        /// the diagram root pastes a rack; any other selection returns false. The real paste
        /// re-applies the UI state on success.
        /// </summary>
        public override bool Paste(bool forReal)
        {
            bool result = false;
            if (UiState != UiState.Normal)
                return result;
            if (this._nodeOperator.IsOnlineMode())
                return result;
            // The module paste used here is the overload taking forReal and isControlV, with
            // isControlV false.
            if (diagramControl.PrimarySelection is DiagramContainer_Slot ||
        diagramControl.PrimarySelection is DiagramContainer_Module_Ah)
            {
                result = PasteModule(forReal, false).Result;
            }
            else if (diagramControl.PrimarySelection is DiagramContainer_EntityRackArea)
            {
                result = PasteRack(forReal).Result;
            }
            else if (diagramControl.PrimarySelection is DiagramRoot)
            {
                result = PasteRack(forReal).Result;
            }

            //有成功複製，觸發UI State Change
            if (forReal && result)
            {
                SetUiState(UiState, true);
            }

            return result;
        }
        /// <summary>
        /// Works the same as Paste(bool) but passes isControlV to the module paste, so an occupied
        /// slot or a failed paste reached from the keyboard is logged.
        /// </summary>
        public bool Paste(bool forReal, bool isControlV)
        {
            bool result = false;
            if (UiState != UiState.Normal)
                return result;
            if (this._nodeOperator.IsOnlineMode())
                return result;
            if (diagramControl.PrimarySelection is DiagramContainer_Slot ||
        diagramControl.PrimarySelection is DiagramContainer_Module_Ah)
            {
                result = PasteModule(forReal, isControlV).Result;
            }
            else if (diagramControl.PrimarySelection is DiagramContainer_EntityRackArea)
            {
                result = PasteRack(forReal).Result;
            }
            else if (diagramControl.PrimarySelection is DiagramRoot)
            {
                result = PasteRack(forReal).Result;
            }

            //有成功複製，觸發UI State Change
            if (forReal && result)
            {
                SetUiState(UiState, true);
            }

            return result;
        }
        #endregion Paste

        /// <summary>
        /// Deletes a rack when the focus has a rack id and no slot index, and deletes a module
        /// otherwise; a real deletion that succeeds re-applies the UI state.
        /// </summary>
        public override bool Delete(bool forReal)
        {
            if (UiState != UiState.Normal)
                return false;
            bool result;
            //if module focus is null, then delete rack.
            if (!CurrentFocus.SlotIndex.HasValue && CurrentFocus.RackId != Guid.Empty)
                result = DeleteRack(CurrentFocus.RackId, forReal);
            else
                result = DeleteModule(forReal);

            //有刪除，觸發UI State Change
            if (forReal && result)
            {
                SetUiState(UiState, true);
            }

            return result;
        }
        #endregion 畫面處理

        #region Unit Test Helper
        /// <summary>
        /// Update Focus By RackInfo (rackId & ModuleId)
        /// rackId和moduleId => 找到ModuleRack => 找到Slot => 所以要依序回傳實際的BuildingBlock屬性
        /// diagramContainer_ModuleRack.ContainerRackId = focus.RackId
        /// diagramContainer_Module.ModuleId = focus.ModuleId
        /// diagramContainer_Slot.SlotIndex = focus.SlotIndex;
        /// </summary>
        /// <param name="focus"></param>
        public void UpdateFocusByRackInfoFocus(BuildingBlock focus)
        {
            // Restores the diagram selection from a focus record, trying in order the module by
            // id, then the slot by index, then the rack area. When no rack container matches, the
            // diagram root is selected; when the rack is found but none of the three items is, the
            // selection is left unchanged.
            if (focus == null) return;
            DiagramContainer_EntityRack diagramContainer_ModuleRack = diagramControl.Items.OfType<DiagramContainer_EntityRack>().FirstOrDefault(x => x.RackId == focus.RackId);
            // A redundant rack id has no container of its own, so the first master rack container
            // stands in for it.
            if (diagramContainer_ModuleRack == null && focus != null && _nodeOperator.IsRedundantRackId(focus.RackId))
                diagramContainer_ModuleRack = diagramControl.Items.OfType<DiagramContainer_MasterEntityRack>().FirstOrDefault();

            if (diagramContainer_ModuleRack == null)
            {
                diagramControl.SelectItem(diagramControl.RootItem(), ModifySelectionMode.ReplaceSelection);
            }
            else
            {
                // Case 1 matches on module id alone, so a module that still exists is selected
                // even when its slot index has changed.
                DiagramContainer_Module_Ah taget_module = diagramContainer_ModuleRack.GetModule(focus.ModuleId);
                //case 1: 找到相同的ModuleId
                if (taget_module != null)
                {
                    diagramControl.SelectItem(taget_module, ModifySelectionMode.ReplaceSelection);
                    // The parent slot of the module is brought to the front, as the existing
                    // comment explains, so it is not covered by the item drawn above the selected
                    // module.
                    diagramControl.BringItemsToFront(new[] { taget_module.ParentItem }); //Select時觸發aboveSelectedModule，所以需要下移到前景
                                                                                         //結束
                    return;
                }
                //case 2: 找到相同的SlotIndex（代表模組被刪除但Slot還在）
                DiagramContainer_Slot taget_slot = _nodeOperator.IsRedundantRackId(focus.RackId) ?
                    (diagramContainer_ModuleRack as DiagramContainer_MasterEntityRack).GetRedundantSlot(focus.SlotIndex) : diagramContainer_ModuleRack.GetSlot(focus.SlotIndex);
                // For a redundant rack id the slot is looked up among the master rack's redundant
                // slots, and otherwise among the rack's own slots.
                if (taget_slot != null)
                {
                    diagramControl.SelectItem(taget_slot, ModifySelectionMode.ReplaceSelection);
                    diagramControl.BringItemsToFront(new[] { taget_slot }); //Select時觸發aboveSelectedModule，所以需要下移到前景
                                                                            //結束
                    return;
                }

                // Case 3 is reached when both the module and the slot are missing, for example
                // when the focus holds only a rack id, as after DeleteRack.
                DiagramContainer_EntityRackArea taget_rackArea = diagramContainer_ModuleRack.Items.OfType<DiagramContainer_EntityRackArea>().FirstOrDefault(x => x.RackId == focus.RackId);
                if (taget_rackArea != null)
                {
                    diagramControl.SelectItem(taget_rackArea, ModifySelectionMode.ReplaceSelection);
                    return;
                }

            }
        }
        #endregion

        #region Control Event
        /// <summary>
        /// 雙擊選取Container時需要讓model接收事件，判斷在剛才滑鼠down時的地方可不可以新增Module，可以則觸發新增Module機制。
        /// 因為在畫面上每個Container分成Slot與NonSlot，由於Slot是空的沒有自己的響應事件，因此全部用共用事件來管理同步。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DiagramControl_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            //呼叫本身流程進行Item選取
            var item = GetFirstSelectableItem(e);
            //Select parent item，因為選到的可能是子物件，比方說Port。
            var parentItem = GetFirstSelectableParentItem(item);

            // A double-click on a slot adds a module there, but only in the normal UI state and
            // offline; the focus carries the node and rack ids, and the slot index is passed
            // separately.
            if (parentItem is DiagramContainer_Slot slotItem)
            {
                if (UiState != UiState.Normal) return;
                BuildingBlock focus = new BuildingBlock() { NodeId = slotItem.NodeId, RackId = slotItem.RackId };

                if (_nodeOperator.IsOnlineMode()) return;
                AddByMouseDoubleClickOnSlotDiagram(focus, slotItem.SlotIndex);
            }
            else if (parentItem != null && parentItem is DiagramContainer_Module_Ah)
            {
                // A double-click on a module does not add anything; it raises the request to show
                // the floating edit area. Double-clicks on any other item are ignored.
                RaiseNotify_ShowFloatingEditArea();
            }
        }
        #endregion
    }
}
