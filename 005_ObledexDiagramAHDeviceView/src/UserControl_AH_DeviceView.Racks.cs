/*
 * Handles the rack and module layout of a device diagram: adding modules and racks through a
 * product-picker dialog, stacking rack containers vertically, swapping and reflowing their
 * positions, replacing modules, drawing connector lines between consecutive racks, and checking
 * drag targets. Model changes go through _nodeOperator, while the methods here create or move
 * DiagramControl items and write each rack's new X and Y back with UpdateRackPosition so the
 * stored positions follow the drawing. InsertRack and AddRackLine find neighbouring racks by rack
 * index, and stacked racks are separated by RACK_CONTAINER_Y_OFFSET. Module replacement makes a
 * trial call with forReal false before the real one, and the drag handler uses the same kind of
 * trial calls only to decide what to highlight.
 */
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraDiagram;
using DevExpress.Diagram.Core.Native;
using Obledex.Diagram.AH.DeviceView.Forms;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Base.DeviceView.ProductList;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Obledex.Diagram.AH.DeviceView
{
    public sealed partial class UserControl_AH_DeviceView : DeviceViewBase
    {
        /// <summary>
        /// Asks the operator to put the device into the given slot of the focused rack; the method
        /// returns nothing, so a failure shows only in the log.
        /// </summary>
        private void AddModuleOnSlotDiagram(BuildingBlock focus, int? slotIndex, int deviceId)
        {
            MyResult<Guid> insertResult = _nodeOperator.AddModuleToSlot(focus.RackId, slotIndex, deviceId, true, false);
            if (insertResult.Result == false)
            {
                Log.Write(Level.Error, insertResult.ErrorMessage);
            }
        }

        /// <summary>
        /// Adds a rack from the device id, passing the focused rack id along, and turns the
        /// operator's result into a bool: Guid.Empty means no rack was created.
        /// </summary>
        private bool AddRack(BuildingBlock focus, int deviceId)
        {
            Guid rackId = _nodeOperator.AddRack(deviceId, focus.RackId);
            if (rackId == Guid.Empty)
                return false;
            return true;
        }

        /// <summary>
        /// Opens the add-device dialog limited to module products for a double-clicked slot. The
        /// selection callback adds the chosen module to that slot and returns false whatever the
        /// add result was. When the form reports no module in its list, the dialog is not shown at
        /// all.
        /// </summary>
        private void AddByMouseDoubleClickOnSlotDiagram(BuildingBlock focus, int? slotIndex)
        {
            Form_AddDevice form = new Form_AddDevice(new Forms.Form_AddDevice_ViewControllerAH(
                nodeInfoShell: _nodeInfoShell,
                focus: focus,
                productType: ProductType.Module,
                prodList: _userControl_ProductList.ProdList.ToList(),
                action: delegate (Obledex.Diagram.Base.DeviceView.ProductList.ProductListCustomNode selectedNode)
                {
                    AddModuleOnSlotDiagram(focus, slotIndex, selectedNode.DeviceId);
                    return false;
                }));

            if (!form.HasAnyModuleInList)
                return;

            form.ShowDialog();
        }

        /// <summary>
        /// Rack counterpart of the slot dialog: the callback returns whether AddRack created a
        /// rack, and the dialog is skipped when HasAnyModuleInList is false.
        /// </summary>
        private void AddByMouseDoubleClickOnRack(BuildingBlock focus)
        {
            Form_AddDevice form = new Form_AddDevice(new Forms.Form_AddDevice_ViewControllerAH(
                nodeInfoShell: _nodeInfoShell,
                focus: focus,
                productType: ProductType.Rack,
                prodList: _userControl_ProductList.ProdList.ToList(),
                action: delegate (Obledex.Diagram.Base.DeviceView.ProductList.ProductListCustomNode selectedNode)
                {
                    return AddRack(focus, selectedNode.DeviceId);
                }));

            if (!form.HasAnyModuleInList)
                return;

            form.ShowDialog();
        }

        /// <summary>
        /// Draws a module container inside an existing rack container. For a redundant rack the
        /// lookup matches only nodeId among master rack containers, and the module goes in through
        /// AddRedundantModule; it is selected only in online mode and the method returns before
        /// SubscribeModuleEvent. Otherwise the search uses both nodeId and rackId, and the new
        /// module is always selected and has its events subscribed.
        /// </summary>
        private DiagramContainer_Module_Ah AddModule(Guid nodeId, Guid rackId, Guid moduleId, bool isRedundantRack = false)
        {
            DiagramContainer_EntityRack rackContainer = null;

            if (isRedundantRack)
            {
                rackContainer = (diagramControl.Items.OfType<DiagramContainer_MasterEntityRack>().FirstOrDefault(x => x.NodeId == nodeId));
            }
            else
            {
                rackContainer = diagramControl.Items.OfType<DiagramContainer_EntityRack>().FirstOrDefault(x => x.NodeId == nodeId && x.RackId == rackId);
            }

            if (isRedundantRack)
            {
                if (rackContainer is DiagramContainer_MasterEntityRack masterEntityRack)
                {
                    var moduleInsertIntoRedundantRack = masterEntityRack.AddRedundantModule(moduleId);

                    if (_nodeOperator.IsOnlineMode())
                        diagramControl.SelectItem(moduleInsertIntoRedundantRack);
                    return moduleInsertIntoRedundantRack;
                }
            }

            var moduleInsertIntoRack = rackContainer.AddModule(moduleId);
            diagramControl.SelectItem(moduleInsertIntoRack);
            SubscribeModuleEvent(nodeId, rackId, moduleId);
            return moduleInsertIntoRack;
        }

        /// <summary>
        /// Creates the container for a rack already in the model: a master container when the rack
        /// holds the main module, a plain one otherwise. It goes under the lowest existing rack
        /// container, the one with the largest Y, at that rack's Y plus its Height plus
        /// RACK_CONTAINER_Y_OFFSET; for example Y 100 and Height 200 give 300 plus the offset. With
        /// no rack on the diagram, only the offset is added to the container's initial Y.
        /// </summary>
        private DiagramContainer_EntityRack AddRack(Guid nodeId, Guid rackId)
        {
            string rackName = _nodeOperator.GetRackName(rackId);
            DiagramContainer_EntityRack currRackContainer = null;
            if (_nodeOperator.IsMainModuleRack(rackId))
            {
                currRackContainer = new DiagramContainer_MasterEntityRack(_nodeInfoShell, nodeId, rackId, ShowInfo);
            }
            else
            {
                currRackContainer = new DiagramContainer_EntityRack(_nodeInfoShell, nodeId, rackId, ShowInfo);
            }

            if (diagramControl.Items.OfType<DiagramContainer_EntityRack>().Any())
            {
                // MoreLinq's MaxBy yields every item sharing the maximum Y, so First picks one of
                // them.
                currRackContainer.Y = diagramControl.Items.OfType<DiagramContainer_EntityRack>().MaxBy(r => r.Y).First().Y +
                                   diagramControl.Items.OfType<DiagramContainer_EntityRack>().MaxBy(r => r.Y).First().Height;
            }

            currRackContainer.Y += RACK_CONTAINER_Y_OFFSET;
            diagramControl.Items.Add(currRackContainer);
            // The position is saved after the item is in the diagram, and AddRackLine needs the
            // container present to find its ports.
            _nodeOperator.UpdateRackPosition(rackId, currRackContainer.X, currRackContainer.Y);
            diagramControl.SelectItem(currRackContainer.GetRackDiagramEntityRackArea());
            AddRackLine(nodeId, rackId);
            return currRackContainer;
        }

        /// <summary>
        /// Exchanges the Y positions of two rack containers, leaving X unchanged, and saves both in
        /// the model. Both ids need a container on the diagram, since First throws when none
        /// matches. Returns the two moved containers.
        /// </summary>
        private List<DiagramContainer_EntityRack> SwapRack(Guid nodeId, Guid srcRackId, Guid dstRackId)
        {
            List<DiagramContainer_EntityRack> reDrawRackContainerList = new List<DiagramContainer_EntityRack>();
            var sourceRack = diagramControl.Items.OfType<DiagramContainer_EntityRack>().First(x => x.RackId == srcRackId);
            var destinRack = diagramControl.Items.OfType<DiagramContainer_EntityRack>().First(x => x.RackId == dstRackId);

            float tmpYPos = sourceRack.Y;
            sourceRack.Y = destinRack.Y;
            destinRack.Y = tmpYPos;
            _nodeOperator.UpdateRackPosition(sourceRack.RackId, sourceRack.X, sourceRack.Y);
            _nodeOperator.UpdateRackPosition(destinRack.RackId, destinRack.X, destinRack.Y);

            reDrawRackContainerList.Add(sourceRack);
            reDrawRackContainerList.Add(destinRack);

            return reDrawRackContainerList;
        }

        /// <summary>
        /// Always adds a plain rack container, never a master one, then reflows it and every rack
        /// after it through InsertRack.
        /// </summary>
        private List<DiagramContainer_EntityRack> AddAndInsertRack(Guid nodeId, Guid rackId)
        {
            DiagramContainer_EntityRack rackContainer = new DiagramContainer_EntityRack(_nodeInfoShell, nodeId, rackId, ShowInfo);
            diagramControl.Items.Add(rackContainer);

            return InsertRack(nodeId, rackId);
        }

        /// <summary>
        /// Restacks the given rack and all racks after it by index, starting just below the rack at
        /// index currRackIndex - 1, which keeps its place. Each container takes the running Y,
        /// which then grows by its Height plus RACK_CONTAINER_Y_OFFSET, and the new position is
        /// saved. For example, a previous rack at Y 50 with Height 100 puts the first moved rack at
        /// 150 plus the offset; if that rack is 80 high, the next goes at 230 plus twice the
        /// offset.
        /// </summary>
        private List<DiagramContainer_EntityRack> InsertRack(Guid nodeId, Guid rackId)
        {
            List<DiagramContainer_EntityRack> reDrawRackContainerList = new List<DiagramContainer_EntityRack>();
            string rackName = _nodeOperator.GetRackName(rackId);

            var currRackIndex = _nodeOperator.GetRackIndexByRackId(rackId);
            // A rack one index earlier must have a container on the diagram, as First throws
            // otherwise.
            var theLastNotInfluencesRackId = _nodeOperator.GetRackIdByRackIndex(currRackIndex - 1);

            float tmpYPos = diagramControl.Items.OfType<DiagramContainer_EntityRack>()
                                .First(x => x.RackId == theLastNotInfluencesRackId).Y +
                            diagramControl.Items.OfType<DiagramContainer_EntityRack>()
                                .First(x => x.RackId == theLastNotInfluencesRackId).Height +
                            RACK_CONTAINER_Y_OFFSET;

            List<Guid> influencesRackIdList = new List<Guid>();
            // Ids are gathered first and resolved to containers afterwards; every rack from this
            // index to the end must already be drawn.
            for (int i = currRackIndex; i < _nodeOperator.GetAllRackId().Count(); i++)
            {
                influencesRackIdList.Add(_nodeOperator.GetRackIdByRackIndex(i));
            }
            foreach (var influencesRackId in influencesRackIdList)
            {
                reDrawRackContainerList.Add(diagramControl.Items.OfType<DiagramContainer_EntityRack>()
                    .First(x => x.RackId == influencesRackId));
            }

            for (int i = 0; i < reDrawRackContainerList.Count(); i++)
            {
                DiagramContainer_EntityRack reDrawInfluencesRackContainerTemp = reDrawRackContainerList[i];
                reDrawInfluencesRackContainerTemp.Y = tmpYPos;
                tmpYPos += reDrawInfluencesRackContainerTemp.Height + RACK_CONTAINER_Y_OFFSET;
                _nodeOperator.UpdateRackPosition(reDrawInfluencesRackContainerTemp.RackId,
                    reDrawInfluencesRackContainerTemp.X, reDrawInfluencesRackContainerTemp.Y);
            }

            return reDrawRackContainerList;
        }

        /// <summary>
        /// Replaces the focused rack's device, the focused module, or with isReplaceAll every
        /// module sharing the focused module's device. Nothing happens without a focus or with a
        /// blank deviceName, which is otherwise unused here. Diagram changes are batched between
        /// BeginUpdate and EndUpdate, the latter in finally so it runs even when a step throws.
        /// </summary>
        private void ReplaceModule(BuildingBlock focus, int deviceId, string deviceName, bool isReplaceAll, ProductType productType)
        {
            if (focus == null)
                return;
            if (string.IsNullOrWhiteSpace(deviceName))
                return;

            try
            {
                diagramControl.BeginUpdate();
                if (productType == ProductType.Rack)
                {
                    _nodeOperator.ReplaceRackInfo(focus.RackId, deviceId);
                }
                else
                {
                    if (isReplaceAll)
                    {
                        // Global notifications stay suspended for the whole batch and are resumed
                        // in finally, where one Redraw(true) repaints everything.
                        GlobalMyEventHandlerNotify.SuspendNotify();
                        var sourceModuleBase = _nodeOperator.GetModuleBase(focus.RackId, focus.ModuleId);
                        // Every rack the operator returns is scanned, so matches are replaced
                        // beyond the focused rack too.
                        foreach (Guid rackId in _nodeOperator.GetAllRackId())
                        {
                            var entityRack = _nodeOperator.GetRackInfo(rackId) as EntityRack;
                            foreach (var moduleBase in _nodeOperator.GetAllModuleBasesInRack(rackId))
                            {
                                // Group master modules are never replaced here, even when their
                                // device matches.
                                if (moduleBase.IsGroupMaster)
                                    continue;

                                // to check if is source Module's alternate Module in other racks.
                                if (!moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device.Equals(sourceModuleBase.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device))
                                    continue;

                                // Each match gets its own BuildingBlock from its rack, id and
                                // slot, since it may sit in a different rack than the focus.
                                var buildingBlock = new BuildingBlock()
                                {
                                    RackId = rackId,
                                    ModuleId = moduleBase.Id,
                                    SlotIndex = entityRack.GetSlotIndex(moduleBase.Id)
                                };
                                
                                // A trial run with forReal false comes first; the real replacement
                                // runs only if it passes.
                                var result1 = _nodeOperator.ReplaceModule(buildingBlock, deviceId, forReal: false);
                                if (result1.Result)
                                {
                                    var result2 = _nodeOperator.ReplaceModule(buildingBlock, deviceId, forReal: true);
                                    if (!result2.Result)
                                    {
                                        Log.Write(Level.Error, result2.ErrorMessage);
                                        // Here and below, break leaves only the inner loop, so the
                                        // rest of this rack is skipped but the next rack is still
                                        // processed.
                                        break;
                                    }
                                }
                                else
                                {
                                    Log.Write(Level.Error, result1.ErrorMessage);
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A single replacement uses the same trial-then-real sequence on the focus
                        // itself; either failure is only logged.
                        var result1 = _nodeOperator.ReplaceModule(focus, deviceId, forReal: false);
                        if (result1.Result)
                        {
                            var result2 = _nodeOperator.ReplaceModule(focus, deviceId, forReal: true);
                            if (!result2.Result)
                            {
                                Log.Write(Level.Error, result2.ErrorMessage);
                            }
                        }
                        else
                        {
                            Log.Write(Level.Error, result1.ErrorMessage);
                        }
                    }
                }
            }
            finally
            {
                diagramControl.EndUpdate();
                // Resume and the full redraw run whenever isReplaceAll is set, independent of the
                // product type.
                if (isReplaceAll)
                {
                    GlobalMyEventHandlerNotify.ResumeNotify();
                    Redraw(true);
                }
            }
        }

        /// <summary>
        /// Draws connectors from a rack's top ports to the matching bottom ports of the rack one
        /// index earlier: Top pairs with Bottom and is the main line, TopBackup pairs with
        /// BottomBackup. A port the container lacks is left out, so a rack without backup ports
        /// gets at most one line. Each connector is added to both the diagram and _connectorList.
        /// </summary>
        private void AddRackLine(Guid nodeId, Guid rackId)
        {
            DiagramContainer_EntityRack currRackContainer = diagramControl.Items.OfType<DiagramContainer_EntityRack>().FirstOrDefault(x => x.RackId == rackId && x.NodeId == nodeId);

            List<DiagramShape_EntityRackPort> rackPortList = new List<DiagramShape_EntityRackPort>();
            DiagramShape_EntityRackPort rackPort = currRackContainer.GetRackPort(DiagramContainer_EntityRackArea.RackPort.Top);
            if (rackPort != null)
                rackPortList.Add(rackPort);
            rackPort = currRackContainer.GetRackPort(DiagramContainer_EntityRackArea.RackPort.TopBackup);
            if (rackPort != null)
                rackPortList.Add(rackPort);

            foreach (var currPort in rackPortList)
            {
                // At index 0 there is no decrement, so the lookup uses the rack's own index.
                var preRackIndex = _nodeOperator.GetRackIndexByRackId(rackId);
                if (preRackIndex > 0)
                    preRackIndex = preRackIndex - 1;

                Guid preRackId = _nodeOperator.GetRackIdByRackIndex(preRackIndex);
                DiagramContainer_EntityRack preRackContainer = diagramControl.Items.OfType<DiagramContainer_EntityRack>().FirstOrDefault(x => x.RackId == preRackId && x.NodeId == nodeId);
                DiagramShape_EntityRackPort fromPort = null;
                if (currPort.RackPortType == DiagramContainer_EntityRackArea.RackPort.Top)
                {
                    fromPort = preRackContainer.GetRackPort(DiagramContainer_EntityRackArea.RackPort.Bottom);
                }
                else if (currPort.RackPortType == DiagramContainer_EntityRackArea.RackPort.TopBackup)
                {
                    fromPort = preRackContainer.GetRackPort(DiagramContainer_EntityRackArea.RackPort.BottomBackup);
                }

                if (fromPort != null)
                {
                    // Both ends are port centres, diagram position plus half the width and height;
                    // the begin point lies on this rack's port and the end point on the previous
                    // rack's port.
                    DevExpress.Utils.PointFloat fromPointFloat = new DevExpress.Utils.PointFloat((float)(currPort.DiagramPosition().X + currPort.Width / 2), (float)(currPort.DiagramPosition().Y + currPort.Height / 2));
                    DevExpress.Utils.PointFloat toPointFloat = new DevExpress.Utils.PointFloat((float)(fromPort.DiagramPosition().X + fromPort.Width / 2), (float)(fromPort.DiagramPosition().Y + fromPort.Height / 2));

                    // The connector is tagged with the previous rack's id and its
                    // PortRackLineState starts as Unknown.
                    DiagramConnector_RackLine lineRack = new DiagramConnector_RackLine(preRackId)
                    {
                        BeginPoint = fromPointFloat,
                        EndPoint = toPointFloat,
                        BeginArrowSize = new SizeF(1f, 1f),
                        EndArrowSize = new SizeF(1f, 1f),
                        IsMainRackLine = currPort.RackPortType == DiagramContainer_EntityRackArea.RackPort.Top?true:false,
                        PortRackLineState = LowPortState.Unknown
                    };

                    // Lines below a main-module rack get their own routing: the main line uses
                    // SetPointCollection, and the backup line is retagged with the master
                    // container's RedundantRackId before SetExtendRedundantPointCollection. The
                    // cast relies on main-module racks being drawn as master containers, as
                    // AddRack does.
                    if(_nodeOperator.IsMainModuleRack(preRackContainer.RackId) )
                    {
                        if (fromPort != null && currPort.RackPortType == DiagramContainer_EntityRackArea.RackPort.Top)
                        {
                            lineRack.SetPointCollection();
                        }
                        else if (fromPort != null && currPort.RackPortType == DiagramContainer_EntityRackArea.RackPort.TopBackup)
                        {
                            lineRack.RackId = (preRackContainer as DiagramContainer_MasterEntityRack).RedundantRackId;
                            lineRack.SetExtendRedundantPointCollection();
                        }
                    }

                    diagramControl.Items.Add(lineRack);

                    _connectorList.Add(lineRack);
                }
            }
        }

        /// <summary>
        /// Decides on each drag step whether the drag may go on and what to mark as the drop
        /// target. A state other than Idle, an empty item set, online mode, or a selection that is
        /// neither a module nor a rack area cancels the drag. A valid target keeps its highlight
        /// and arrow and returns early; otherwise the arrow is cleared and the final
        /// Highlight(null) removes the highlight.
        /// </summary>
        public void DiagramControl_CustomItemQueryContinueDrag(object sender, DiagramCustomItemQueryContinueDragEventArgs e)
        {
            if (UiState != UiState.Idle)
            {
                e.Action = DragAction.Cancel;
                return;
            }

            if (!e.Items.Any())
            {
                e.Action = DragAction.Cancel;
                return;
            }

            // Cursor.Position is in screen coordinates, so it is mapped to the control before
            // hit-testing.
            Point pointClient = diagramControl.PointToClient(Cursor.Position);

            if (diagramControl.PrimarySelection is DiagramContainer_Module_Ah moduleContainer)
            {
                if (_nodeOperator.IsOnlineMode())
                {
                    e.Action = DragAction.Cancel;
                    return;
                }

                var module = _nodeOperator.GetModuleBase(moduleContainer.RackId, moduleContainer.ModuleId);
                // Main modules, group masters and redundant modules cannot be dragged, nor can a
                // container whose module the operator does not return.
                if (module == null || module.IsMainModule || module.IsGroupMaster || module.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.RedundantModule)
                {
                    e.Action = DragAction.Cancel;
                    return;
                }

                // The hit item is kept in the _dcTargetItem field rather than a local, and the
                // slot containing it is the candidate target.
                _dcTargetItem = diagramControl.CalcHitItem(pointClient);
                var slotContainer = GetContainer<DiagramContainer_Slot>(_dcTargetItem);

                // Checks an empty slot: it must be selectable and a trial MoveModule with forReal
                // false must succeed before the slot gets an arrow and highlight and is brought to
                // the front.
                bool HighlightForMoveTarget()
                {
                    if (slotContainer.CanSelect != true)
                        return false;
                    var moveResult = _nodeOperator.MoveModule(moduleContainer.RackId, moduleContainer.ModuleId,
                        slotContainer.RackId, slotContainer.SlotIndex, forReal: false);
                    if (moveResult.Result == false)
                        return false;
                    AddArrowOnTopMiddle(slotContainer);
                    Highlight(slotContainer);
                    diagramControl.BringItemsToFront(new[] { slotContainer });
                    return true;
                }

                // Checks an occupied slot for a swap: the module already there must be selectable
                // and a trial SwapModule between the dragged module's slot and this slot must
                // succeed.
                bool SwapHighlightForMoveTarget()
                {
                    if (slotContainer.ModuleContainer.CanSelect != true)
                        return false;
                    var sourceSlotContainer = moduleContainer.ParentItem as DiagramContainer_Slot;
                    var moduleInSlotContainer = slotContainer.ModuleContainer;
                    var swapResult =
                        _nodeOperator.SwapModule(
                            moduleContainer.RackId, sourceSlotContainer.SlotIndex, moduleContainer.ModuleId,
                            moduleInSlotContainer.RackId, slotContainer.SlotIndex, moduleInSlotContainer.ModuleId,
                            forReal: false);
                    if (swapResult.Result == false)
                        return false;
                    AddArrowOnTopMiddle(slotContainer, isSwap:true);
                    Highlight(slotContainer);
                    diagramControl.BringItemsToFront(new[] { slotContainer });
                    return true;
                }

                // && binds tighter than ||, so an empty slot is tried as a move and an occupied
                // one as a swap; short-circuiting runs the local function, with its highlighting,
                // only for the matching case and never for the slot holding the dragged module.
                if (slotContainer != null && slotContainer.ModuleContainer != moduleContainer &&
                    (slotContainer.ModuleContainer == null && HighlightForMoveTarget() || slotContainer.ModuleContainer != null && SwapHighlightForMoveTarget()))
                {
                    return;
                }

                AddArrowOnTopMiddle(null);
            }
            else if (diagramControl.PrimarySelection is DiagramContainer_EntityRackArea entityRackArea)
            {
                DiagramContainer_EntityRack rackContainer = GetContainer<DiagramContainer_EntityRack>(diagramControl.PrimarySelection);

                if (_nodeOperator.IsOnlineMode())
                {
                    e.Action = DragAction.Cancel;
                    return;
                }

                // Main-module racks cannot be dragged.
                if (_nodeOperator.IsMainModuleRack(rackContainer.RackId))
                {
                    e.Action = DragAction.Cancel;
                    return;
                }

                _dcTargetItem = diagramControl.CalcHitItem(pointClient);
                DiagramShape_PreAddEntityRack preAddEntityRackTemp = null;
                // The scan is used only for its side effect: the lambda captures the first
                // DiagramShape_PreAddEntityRack under the cursor, and the FirstOrDefault result is
                // discarded.
                diagramControl.CalcHitInfo(pointClient).FirstOrDefault(x => x.MatchHitInfo(y =>
                {
                    if (!(y is DiagramShape_PreAddEntityRack))
                        return false;
                    preAddEntityRackTemp = y as DiagramShape_PreAddEntityRack;
                    return true;
                }));

                // A pre-add shape under the cursor takes precedence over the plain hit item as the
                // target.
                if (preAddEntityRackTemp != null)
                {
                    _dcTargetItem = preAddEntityRackTemp;
                }

                var targetRackContainer = GetContainer<DiagramContainer_EntityRack>(_dcTargetItem);

                // Used for pre-add shapes: refused when the target rack's index is exactly one
                // below the source's, for example a source at index 3 over the shape of the rack
                // at index 2.
                bool HighlightForSwapRack()
                {
                    var sourceRackIndex = _nodeOperator.GetRackIndexByRackId(rackContainer.RackId);
                    var destRackIndex = _nodeOperator.GetRackIndexByRackId(targetRackContainer.RackId);
                    if (sourceRackIndex - 1 == destRackIndex)
                    {
                        return false;
                    }

                    Highlight(_dcTargetItem);
                    AddArrowOnLeftMiddle(_dcTargetItem);
                    return true;
                }
                // Used for other targets: a main-module rack is refused; otherwise the target
                // rack's area, not the hit item, gets the arrow and highlight.
                bool HighlightForMove()
                {
                    if (_nodeOperator.IsMainModuleRack(targetRackContainer.RackId))
                    {
                        return false;
                    }
                    var highlightedElementTemp = targetRackContainer.GetRackDiagramEntityRackArea();
                    AddArrowOnLeftMiddle(highlightedElementTemp, true);
                    Highlight(highlightedElementTemp);
                    return true;
                }

                // Pre-add targets go to HighlightForSwapRack and others to HighlightForMove, each
                // only when the target rack differs from the dragged one.
                if (_dcTargetItem is DiagramShape_PreAddEntityRack && rackContainer != targetRackContainer && HighlightForSwapRack() ||
                    !(_dcTargetItem is DiagramShape_PreAddEntityRack) && targetRackContainer != null && rackContainer != targetRackContainer && HighlightForMove())
                { 
                    return;
                }

                AddArrowOnLeftMiddle(null);
            }
            else
            {
                // Any other primary selection cannot be dragged.
                e.Action = DragAction.Cancel;
                return;
            }

            // Reached when no valid target was found, clearing any highlight left by an earlier
            // drag step.
            Highlight(null);
        }
    }
}
