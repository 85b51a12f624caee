/*
 * Handles drag-and-drop and paste in the device diagram. Dropping a product-list node on an
 * add-placeholder appends one or more modules, and dropping a device name on a function card box
 * or slot changes the box type or adds a slot. Existing modules and slots dragged inside the
 * diagram are checked on every drag step and moved when the drag ends. The query-continue handler
 * stores its target in the fields _dcTargetFunctionCardSlot, _dcTargetModule and _insertDirection,
 * and the drag-result handler reads them, so it relies on that handler having run first during the
 * same drag. All model changes go through _nodeOperatorAS.
 */
using DevExpress.Diagram.Core;

using DevExpress.Diagram.Core.Native;
using DevExpress.XtraDiagram;
using Obledex.Diagram.AS.DeviceView.Forms;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.HWCONFIG.MappingTable;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.ViewModel;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.ViewInfo;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

using TEConcept.IOLink;

using Obledex.Diagram.Base.DeviceView.ProductList;
using TreeNode = DevExpress.XtraTreeList.Nodes.TreeListNode;



namespace Obledex.Diagram.AS.DeviceView
{
    public sealed partial class UserControl_AS_DeviceView : DeviceViewBase, ISkinChangeable
    {
        /// <summary>
        /// Finishes dropping a product-list node. It acts only when the pending connector
        /// _connectorNormal ends on a DiagramImage_PreAddModule; any other end item leaves the
        /// model untouched.
        /// </summary>
        void AddFriendlyModuleEnd(ProductListCustomNode node, DragEventArgs e)
        {
            // The finally clears _connectorNormal on every exit, including the early return and
            // exceptions, so a stale connector cannot affect the next drop.
            try
            {
                //a module is dropped on top of a DiagramImage_PreAddModule
                if ( _connectorNormal == null ) return;

                IDiagramItem targetDiagramItem = _connectorNormal.EndItem;

                if ( targetDiagramItem is DiagramImage_PreAddModule targetImage )
                {
                    MyResult<Guid> addResult = new MyResult<Guid>();
                    int deviceId = node.DeviceId;
                    var deviceName = node.Text;

                    // In WinForms DragEventArgs.KeyState, bit 4 is the Shift key. A Shift-drop on
                    // an Append placeholder opens a quantity dialog; every other drop adds exactly
                    // one module.
                    if ( (e.KeyState & 4) != 0 && targetImage.Direction == AppendDirection.Append )
                    {
                        var focusM390 = new BuildingBlock()
                        {
                            NodeId = targetImage.NodeId,
                            RackId = targetImage.RackId
                        };

                        // The dialog invokes this callback with a rack and an amount. The rack
                        // argument is ignored, and modules are added to the placeholder's own
                        // RackId.
                        var frm = new Form_AddMultiple(DiagramView.Shell_Module, deviceId, _nodeInfoShell, focusM390, false, (targetRack,amount) => {

                            addResult = AddMultipleByUiPreModule(targetImage, deviceId, amount);

                        });
                        frm.ShowDialog();
                    }
                    else
                    {
                        addResult = AddByUiPreModule(targetImage, deviceId);
                    }

                    // The connector is removed from the diagram before the result is checked, so
                    // it disappears whether or not the add succeeded.
                    diagramControl.Items.Remove(_connectorNormal);
                    _connectorNormal = null;
                    // A failed add is only written to the log; nothing is shown to the user here.
                    if ( !addResult.Result )
                    {
                        Log.Write(Level.Error, addResult.ErrorMessage);
                    }
                }
            }
            finally
            {
                _connectorNormal = null;
            }
        }

        /// <summary>
        /// Uses the module nearest to the placeholder in its virtual rack, which is the image's
        /// grandparent item. It appends in that module's rack, in the direction the placeholder
        /// shows.
        /// </summary>
        MyResult<Guid> AddByUiPreModule(DiagramImage_PreAddModule targetImage, int deviceId)
        {
            var neighborModule = (targetImage.ParentItem.ParentItem as DiagramContainer_VirtualRack).GetNearestModule(targetImage);

            return _nodeOperatorAS.AppendModule(neighborModule.RackId, deviceId, targetImage.Direction, false);
        }

        /// <summary>
        /// Repeats a single append quantity times and stops at the first failure, returning that
        /// failure. Earlier appends are not undone: with quantity 3 and the second append failing,
        /// one module stays added. A quantity of 0 returns the freshly constructed result.
        /// </summary>
        MyResult<Guid> AddMultipleByUiPreModule(DiagramImage_PreAddModule targetImage, int deviceId, uint quantity)
        {
            if ( targetImage == null )
            {
                return MyResult<Guid>.Failure("targetImage not found");
            }

            var result = new MyResult<Guid>();
            for ( uint i = 0; i < quantity; i++ )
            {
                result = _nodeOperatorAS.AppendModule(targetImage.RackId, deviceId, targetImage.Direction, false);
                if ( !result.Result ) return result;
            }
            return result;
        }

        /// <summary>
        /// Accepts a device name dropped on a function card box. It maps the name to a box type and
        /// changes the box only if the owning module lists that type as supported. It returns false
        /// for a blank name, a null container, a box not inside an AS module, or a module the
        /// operator does not know.
        /// </summary>
        bool AddByUiFunctionCardBox(DiagramContainer_FunctionCardBox targetContainer, string deviceName)
        {
            if ( string.IsNullOrWhiteSpace(deviceName) || targetContainer == null ) return false;
            if ( targetContainer.ParentItem is not DiagramContainer_Module_As dcMOdule_As ) return false;
            if ( _nodeOperatorAS.GetModuleBase(dcMOdule_As.RackId, dcMOdule_As.ModuleId) == null ) return false;

            var functionCardBoxType = FunctionCardMap.GetBoxTypeFromDeviceName(deviceName);

            var ls = _nodeOperatorAS.GetSupportFunctionCardBoxTypes(dcMOdule_As.RackId, dcMOdule_As.ModuleId);

            if ( ls.Any(x => x == functionCardBoxType) == false ) return false;

            _nodeOperatorAS.ChangeFunctionCardBoxType(dcMOdule_As.RackId, dcMOdule_As.ModuleId, functionCardBoxType);

            diagramControl.Focus();
            return true;
        }

        /// <summary>
        /// Adds a slot for a device dropped on a function card slot. The slot must sit in a box,
        /// and that box in an AS module, with the module known to the operator.
        /// </summary>
        bool AddByUiFunctionCardSlot(DiagramContainer_FunctionCardSlot targetContainer, string deviceName)
        {
            if ( string.IsNullOrWhiteSpace(deviceName) || targetContainer == null ) return false;
            if ( targetContainer.ParentItem is not DiagramContainer_FunctionCardBox dcFunctionCardBox ) return false;
            if ( dcFunctionCardBox.ParentItem is not DiagramContainer_Module_As dcMOdule_As ) return false;

            var moduleBase = _nodeOperatorAS.GetModuleBase(dcMOdule_As.RackId, dcMOdule_As.ModuleId);

            if ( moduleBase == null ) return false;

            var functionCardSlotType = GetFunctionCardSlotType(deviceName);

            // A CPU CAN port on the main module needs confirmation in a dialog; cancelling aborts
            // before anything is added. On other modules no dialog is shown.
            if ( functionCardSlotType == FunctionCardSlotType.CpuCanPort )
            {
                if ( moduleBase.IsMainModule == true )
                {
                    var frm = new Form_SetAsCpuCanPort(_nodeInfoShell, dcMOdule_As.NodeId, moduleBase, targetContainer.FunctionCardPhysicalPortId);
                    if ( frm.ShowDialog() == DialogResult.Cancel )
                    {
                        return false;
                    }
                }
            }

            var r = _nodeOperatorAS.AddFunctionCardSlot(dcMOdule_As.RackId, dcMOdule_As.ModuleId, targetContainer.FunctionCardPhysicalPortId, functionCardSlotType);
            if ( r == false ) return false;

            diagramControl.Focus();

            return r;
        }

        public bool IsFunctionBox()
        {
            return this.diagramControl.PrimarySelection is DiagramContainer_FunctionCardBox;
        }

        /// <summary>
        /// Selects the diagram item matching a rack-info focus, falling back to the root item. The
        /// module is matched by ModuleId alone. The module's ModuleId and RackId are then written
        /// back into the caller's focus object.
        /// </summary>
        public void UpdateFocusByRackInfoFocus(BuildingBlock focus)
        {

            if ( focus == null )
            {
                diagramControl.SelectItem(diagramControl.RootItem());
                return;
            }

            var dcSelectModule = diagramControl
                .GetAllDiagramItem<DiagramContainer_Module_As>()
                .FirstOrDefault(x => x.ModuleId == focus.ModuleId);

            if ( dcSelectModule == null )
            {
                diagramControl.SelectItem(diagramControl.RootItem());
                return;
            }

            focus.ModuleId = dcSelectModule.ModuleId;
            focus.RackId = dcSelectModule.RackId;

            // Without a port id the whole module is selected. A module with exactly one function
            // card slot selects its box instead of a slot. Otherwise the slot with the matching
            // port is selected, and if none matches, the current selection is left as it is.
            if ( focus.FunctionCardPhysicalPortId == null )
            {
                diagramControl.SelectItem(dcSelectModule);
                return;
            }

            if ( _nodeOperatorAS.GetFunctionCardSlotCount(focus.RackId, focus.ModuleId) == 1 )
            {
                diagramControl.SelectItem(dcSelectModule.FunctionCardBox);
                return;
            }

            var dcChildFcBoxSelect
                = dcSelectModule.FunctionCardBox.FunctionCardSlotList
                    .FirstOrDefault(x => x.FunctionCardPhysicalPortId == focus.FunctionCardPhysicalPortId);

            if ( dcChildFcBoxSelect == null )
            {
                return;
            }

            diagramControl.SelectItem(dcChildFcBoxSelect);
        }

        /// <summary>
        /// Pastes a copied module relative to the selection; this is refused in online mode. With
        /// forReal false, the same path only tests whether the paste would succeed, so errors are
        /// logged only on a real paste. Every failure returns an empty message.
        /// </summary>
        MyResult PasteModule(bool forReal)
        {
            if ( _nodeOperatorAS.IsOnlineMode() )
            {
                return new MyResult() { Result = false };
            }

            var nodeId = this.CurrentFocus.NodeId;
            DiagramContainer_Module_As sourceDCModule = null;
            AppendDirection da;

            // On a placeholder, the nearest module in its virtual rack and the placeholder's
            // direction are used.
            if ( diagramControl.PrimarySelection is DiagramImage_PreAddModule preAddModule )
            {
                sourceDCModule = (diagramControl.PrimarySelection.ParentItem.ParentItem as DiagramContainer_VirtualRack).GetNearestModule(diagramControl.PrimarySelection as DiagramImage_PreAddModule);
                da = preAddModule.Direction;
            }
            else
            {
                sourceDCModule = diagramControl.PrimarySelection as DiagramContainer_Module_As;
                if ( sourceDCModule == null ) return MyResult.Failure(string.Empty);
                var moduleBase = sourceDCModule.GetModuleBase();
                // Main and group-master modules can only be pasted after (Append); any other
                // selected module gets the paste inserted at its position.
                if ( moduleBase.IsGroupMaster || moduleBase.IsMainModule )
                {
                    da = AppendDirection.Append;
                }
                else
                {
                    da = AppendDirection.Insert;
                }
            }

            if ( sourceDCModule == null ) return MyResult.Failure(string.Empty);

            var rackId = sourceDCModule.RackId;
            var moduleId = sourceDCModule.ModuleId;

            if ( _nodeOperatorAS == null ) return MyResult.Failure(string.Empty);

            var draggingResult = _nodeOperatorAS.PasteDevice(rackId, moduleId, this.CurrentFocus.FunctionCardPhysicalPortId, da, forReal);

            if ( draggingResult.Result == false )
            {
                if ( forReal == true )
                {
                    Log.Write(Level.Error, draggingResult.ErrorMessage);
                }

                return MyResult.Failure(string.Empty);
            }

            return MyResult.OK();
        }

        /// <summary>
        /// True when the box holds a two-slot card. Such a card fills the whole box, so its single
        /// slots cannot receive a paste.
        /// </summary>
        bool IsFunctionCardOccupiesAllSlots(DiagramContainer_FunctionCardBox dcFunctionCardSlot)
        {
            return FunctionCardMap.IsTwoSlotFunctionCard(dcFunctionCardSlot.FunctionCardBoxType);
        }

        /// <summary>
        /// Pastes a copied function card into the selected slot; this is refused in online mode or
        /// when the box itself is selected. If no slot is selected, the ids stay at their defaults
        /// (Guid.Empty and a null port) and are passed to PasteDevice as they are.
        /// </summary>
        private bool PasteFunctionCardSlot(bool forReal)
        {
            if ( _nodeOperatorAS.IsOnlineMode() )
            {
                return false;
            }

            if ( diagramControl.PrimarySelection is DiagramContainer_FunctionCardBox ) return false;

            var nodeId = this.CurrentFocus.NodeId;

            Guid rackId = default;
            Guid moduleId = default;
            int? fcpi = default;

            if ( diagramControl.PrimarySelection is DiagramContainer_FunctionCardSlot dcFcs )
            {
                var dcFunctionCardBox = dcFcs.ParentItem as DiagramContainer_FunctionCardBox;

                if ( IsFunctionCardOccupiesAllSlots(dcFunctionCardBox) ) return false;

                var dcModule_As = dcFunctionCardBox.ParentItem as DiagramContainer_Module_As;

                rackId = dcModule_As.RackId;
                moduleId = dcModule_As.ModuleId;

                var dcSelectFcs = diagramControl.PrimarySelection as DiagramContainer_FunctionCardSlot;

                if ( dcSelectFcs == null ) return false;

                fcpi = dcSelectFcs.FunctionCardPhysicalPortId;
            }

            var dragResult = _nodeOperatorAS.PasteDevice(rackId, moduleId, fcpi, AppendDirection.Insert, forReal);

            // After a real paste succeeds, the slot that PasteDevice reports is selected so the
            // user sees where the card landed.
            if ( forReal && dragResult.Result == true )
            {
                var targetIdTuple = dragResult.ReturnValue;

                var dcTargetFcs = this.GetDcFunctionCardSlot(targetIdTuple.RackId, targetIdTuple.ModuleId, targetIdTuple.FunctionCardPhysicalPortId);
                diagramControl.SelectItem(dcTargetFcs);
            }

            return dragResult.Result;
        }

        /// <summary>
        /// Runs repeatedly while an item is dragged. It decides whether the drag may continue and
        /// records and highlights the drop target for DiagramControl_CustomItemDragResult. The drag
        /// is cancelled outside Modifying state, when nothing is dragged, or when a function card
        /// box is dragged.
        /// </summary>
        public void DiagramControl_CustomItemQueryContinueDrag(object sender, DevExpress.XtraDiagram.DiagramCustomItemQueryContinueDragEventArgs e)
        {
            if ( this.UiState != UiState.Modifying ) { e.Action = DragAction.Cancel; return; }

            if ( e.Items.Any() == false ) { e.Action = DragAction.Cancel; return; }

            var mousePos = diagramControl.PointToClient(Cursor.Position);

            // Only the first dragged item is considered. A slot takes the slot branch below;
            // anything else takes the module branch.
            var dcSrc = e.Items.FirstOrDefault() as DiagramContainer_FunctionCardSlot;
            if ( e.Items.FirstOrDefault() is DiagramContainer_FunctionCardBox )
            {
                e.Action = DragAction.Cancel;
                return;
            }

            if ( dcSrc != null )
            {
                if ( dcSrc.FunctionCardSlotType == FunctionCardSlotType.PortNoExist )
                {
                    e.Action = DragAction.Cancel;
                    return;
                }

                // The slot under the cursor is kept in a field, because the result handler
                // exchanges the dragged slot with it.
                _dcTargetFunctionCardSlot = GetDcFunctionCardSlotByPoint();

                if ( _dcTargetFunctionCardSlot != null )
                {
                    var srcDcModule = GetDcModule(dcSrc);
                    // Returning without setting e.Action keeps the drag going and leaves the
                    // previous highlight unchanged.
                    if ( srcDcModule == null ) return;
                    var targetDcModule = GetDcModule(_dcTargetFunctionCardSlot);
                    if ( targetDcModule == null ) return;
                    var srcModule = _nodeOperatorAS.GetModuleBase(srcDcModule.RackId, srcDcModule.ModuleId);
                    var targetModule = _nodeOperatorAS.GetModuleBase(targetDcModule.RackId, targetDcModule.ModuleId);
                    // Dragging a slot out of a group-master module cancels the whole drag. A
                    // group-master target only clears the highlight, so the user can move on to
                    // another slot.
                    if ( srcModule.IsGroupMaster )
                    {
                        e.Action = DragAction.Cancel;
                        return;
                    }
                    if ( targetModule.IsGroupMaster )
                    {
                        Highlight(null);
                        return;
                    }

                    //check  port type tariget
                    if ( _nodeOperatorAS.SupportFunctionCardSlot(
                        targetDcModule.RackId,
                        targetDcModule.ModuleId,
                        _dcTargetFunctionCardSlot.FunctionCardPhysicalPortId,
                        _dcTargetFunctionCardSlot.FunctionCardSlotType) == false )
                    {
                        Highlight(null);
                        return;
                    }

                    // A slot in another module, or another port in the same module, is highlighted
                    // as a valid target. Hovering the source slot itself leaves the previous
                    // highlight unchanged.
                    if ( srcDcModule.ModuleId != targetDcModule.ModuleId )
                    {
                        Highlight(_dcTargetFunctionCardSlot);
                        return;
                    }

                    if (
                        _dcTargetFunctionCardSlot.FunctionCardPhysicalPortId != dcSrc.FunctionCardPhysicalPortId
                        )
                    {
                        Highlight(_dcTargetFunctionCardSlot);
                        return;
                    }
                }
            }
            else
            {
                // The module branch reads the primary selection, not e.Items. Main and
                // group-master modules, or modules the operator does not know, cannot be dragged.
                var dcSrcModule = this.diagramControl.PrimarySelection as DiagramContainer_Module_As;

                if ( dcSrcModule == null ) { e.Action = DragAction.Cancel; return; }

                var moduleBase = _nodeOperatorAS.GetModuleBase(dcSrcModule.RackId, dcSrcModule.ModuleId);
                if ( moduleBase == null || moduleBase.IsMainModule || moduleBase.IsGroupMaster ) { e.Action = DragAction.Cancel; return; }

                mousePos = diagramControl.PointToClient(Cursor.Position);
                var destEntity = diagramControl.CalcHitItem(mousePos);

                // Over empty space the target is cleared, so the result handler just redraws the
                // dragged module instead of moving it.
                if ( destEntity == null )//empty area
                {
                    _dcTargetModule = null;
                    Highlight(null);
                    AddArrowOnTopLeft(null);
                    return;
                }

                if ( destEntity is DiagramImage_PreAddModule preAddModule )//pre add module
                {
                    // Insert placeholders are ignored, and the target fields keep their previous
                    // values. An Append placeholder targets the nearest module with Append
                    // direction, and it is highlighted only if the model allows adding the module
                    // at the rack's tail.
                    if ( preAddModule.Direction == AppendDirection.Insert ) return;

                    if ( preAddModule.ParentItem.ParentItem is DiagramContainer_VirtualRack diagramContainer_VirtualRack )
                    {
                        _dcTargetModule = diagramContainer_VirtualRack.GetNearestModule(preAddModule);
                        var canAdd = _nodeOperatorAS.CanAddModuleToTailForShowAvailable(_dcTargetModule.RackId, dcSrcModule.RackId, moduleBase).Result;
                        _insertDirection = AppendDirection.Append;

                        if ( canAdd )
                        {
                            AddArrowOnTopLeft(preAddModule);
                            Highlight(preAddModule);
                        }
                    }

                    return;
                }

                //module
                _dcTargetModule = GetDcModule(diagramControl.CalcHitItem(mousePos));
                if ( _dcTargetModule != null && _dcTargetModule != dcSrcModule )
                {
                    // Here srcModule holds the model of the target module. Main and group-master
                    // targets cannot be exchanged.
                    var srcModule = _dcTargetModule.GetModuleBase();
                    if ( !srcModule.IsMainModule && !srcModule.IsGroupMaster ) // can not exchange to main module
                    {
                        bool canAdd = false;
                        // The target's install restriction chooses the check: End tests adding at
                        // the tail, and Front tests adding at the front. Any other position leaves
                        // canAdd false, so nothing is highlighted.
                        if ( srcModule.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.InstallRestrictions.Position == ModulePosition.End )
                        {
                            canAdd = _nodeOperatorAS.CanAddModuleToTailForShowAvailable(_dcTargetModule.RackId, dcSrcModule.RackId, moduleBase).Result;
                        }
                        else if ( srcModule.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.InstallRestrictions.Position == ModulePosition.Front )
                        {
                            canAdd = _nodeOperatorAS.CanAddModuleToFrontForShowAvailable(_dcTargetModule.RackId, dcSrcModule.RackId, moduleBase).Result;
                        }

                        // The direction is set to Insert even when canAdd is false. It is also set
                        // when nothing gets highlighted.
                        _insertDirection = AppendDirection.Insert; // Exchange Decided By ModuleId, same as pre add;

                        if ( canAdd )
                        {
                            AddArrowOnTopLeft(_dcTargetModule);
                            Highlight(_dcTargetModule);
                        }

                        return;
                    }
                }

                // Reached for the source module itself, a main or group-master target, or no
                // module under the cursor. The highlight and arrow are cleared, but
                // _dcTargetModule may still hold the source, and the result handler treats that as
                // no move.
                Highlight(null);
                AddArrowOnTopLeft(null);
            }
        }

        /// <summary>
        /// Applies the drop that the query handler prepared. BeginUpdate and EndUpdate batch the
        /// diagram changes. The finally refocuses CurrentFocus and clears the arrow and highlight
        /// on every exit, a cancelled drag included.
        /// </summary>
        public void DiagramControl_CustomItemDragResult(object sender, DevExpress.XtraDiagram.DiagramCustomItemDragResultEventArgs e)
        {
            try
            {
                diagramControl.BeginUpdate();

                if ( e.Canceled ) return;

                var dcSrcFcBox = e.Items.FirstOrDefault() as DiagramContainer_FunctionCardSlot;
                var sourceFunctionCardBox = e.Items.FirstOrDefault() as DiagramContainer_FunctionCardBox;
                // A dragged box is taken off the diagram and ExchangeFcBox performs the change.
                if ( sourceFunctionCardBox != null )
                {
                    diagramControl.Items.Remove(sourceFunctionCardBox);

                    ExchangeFcBox();

                    return;
                }

                if ( dcSrcFcBox != null )
                {
                    //slot碰到slot的話只需要交換
                    SlotExchange(dcSrcFcBox, _dcTargetFunctionCardSlot);

                    return;
                }

                var srcModule = e.Items.FirstOrDefault() as DiagramContainer_Module_As;
                if ( srcModule == null ) return;

                // The dragged container is removed first. Without a target, with the source itself
                // as target, or with no highlighted item, RefreshNode redraws the module where it
                // was.
                diagramControl.Items.Remove(srcModule);

                if ( _dcTargetModule == null || srcModule == _dcTargetModule || _lastHighLightedItem == null )
                {
                    RefreshNode(srcModule);

                    return;
                }
                // Moves the module next to the target in the direction chosen while dragging. On
                // failure the module is redrawn at its old place and the error is logged.
                var r = _nodeOperatorAS.MoveModule(srcModule.RackId, srcModule.ModuleId, _dcTargetModule.RackId, _dcTargetModule.ModuleId, _insertDirection, true);
                if ( !r.Result )
                {
                    RefreshNode(srcModule);
                    Log.Write(Level.Error, r.ErrorMessage);
                }
            }
            finally
            {
                diagramControl.EndUpdate();
                UpdateFocus(this.CurrentFocus, true);
                AddArrowOnTopLeft(null);
                Highlight(null);
            }
        }
    }
}
