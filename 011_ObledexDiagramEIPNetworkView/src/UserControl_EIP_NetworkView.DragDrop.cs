/*
 * Turns mouse gestures and product drags on the network diagram into edits of the `_network`
 * model. MouseUp finishes a connector gesture that begins with `startPort` set. It reads the hit
 * bus or port and then adds buses, moves connections or creates them, and it always resets the
 * gesture state afterwards. MouseMove swaps border colors to highlight one hover target at a time.
 * DragEnter, DragOver, DragDrop and DragLeave share `_canAddNode`, `_availableNodeList`,
 * `_closestAvailableNode` and `_connectorNormal`. DragEnter highlights candidate slots, DragOver
 * draws a dashed line to the nearest one, DragDrop adds the device there, and both DragDrop and
 * DragLeave undo the highlights. Item moves and connection changes made through the control's own
 * tools are cancelled, so these handlers change the diagram only through the model.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Obledex.Diagram.Base.NetworkView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Utility;
using SolsaVel.Define;
using SolsaVel.Language;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using DevExpress.XtraTreeList.Nodes;
using Message = SolsaVel.Language.Message;

namespace Obledex.Diagram.EIP.NetworkView
{
    public sealed partial class UserControl_EIP_NetworkView : NetworkViewBase, ICaption
    {
        #region DiagramEvent
        /// <summary>
        /// Completes a connector gesture. It acts only in the normal UI state and only when a start
        /// port was recorded. Whichever branch returns early inside the try, the finally block
        /// clears the drawing flags and `startPort` and restores the default tool, so the next
        /// gesture starts from a clean state.
        /// </summary>
        private void DiagramControl_MouseUp(object sender, MouseEventArgs e)
        {
            if (UiState != UiState.Normal)
            {
                return;
            }

            if (startPort is null)
            {
                return;
            }

            try
            {
                // Runs before hit testing, so the hit item is computed with the pre-add buses of
                // the container group no longer selectable.
                GetContainerNetworkGroup().SetPreAddNetworkBusesSelectable(false);

                var item = diagramControl.CalcHitItem(e.Location);

                // Releasing on the start port itself changes nothing, but the return still passes
                // through the finally reset.
                if (item == startPort)
                {
                    return;
                }

                // Three hit cases are handled: a bus container, a bus shape, and a logic port. Any
                // other item, or empty space, falls straight through to the reset.
                if (item is DiagramContainer_NetworkBus networkBusContainer)
                {
                    // Aborts without any message when the network refuses a connection for the
                    // start port.
                    if (!CheckStartPortConnectonRestriction()) { return; }

                    // `modifyConnectorDrawStarted` selects re-routing the start port's existing
                    // connection instead of creating a new one.
                    if (modifyConnectorDrawStarted)
                    {
                        // A start port on the master node needs a Yes before its connection is
                        // moved. Choosing No leaves the network unchanged.
                        if (_network.MasterNode.Id == startPort.BuildingBlock.NodeId)
                        {
                            if (MyRestrictMessageBox.ShowDialog(Message.RemoveEipBusorConnectionConfirm, Common.Confirm,
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                            {
                                return;
                            }
                        }

                        ModifyNetworkConnectorByHitBus(networkBusContainer);
                    }
                    else
                    {
                        CreateNetworkConnectorByHitBus(networkBusContainer);
                    }
                }
                else if (item is DiagramShape_NetworkBus networkBusShape)
                {
                    if (!CheckStartPortConnectonRestriction()) { return; }

                    // A hit on the bus shape is resolved to its parent container, so both bus
                    // cases share the same helper methods.
                    var networkBusContainerParnet = networkBusShape.ParentItem as DiagramContainer_NetworkBus;

                    if (modifyConnectorDrawStarted)
                    {
                        if (_network.MasterNode.Id == startPort.BuildingBlock.NodeId)
                        {
                            if (MyRestrictMessageBox.ShowDialog(Message.RemoveEipBusorConnectionConfirm, Common.Confirm,
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                            {
                                return;
                            }
                        }

                        ModifyNetworkConnectorByHitBus(networkBusContainerParnet);
                    }
                    else
                    {
                        // Master 的 Port 若連線則詢問一次(Master的線只有一條，若不詢問會直接將連線移除!)
                        if (_network.CheckConnectionIsExisted(startPort.BuildingBlock) &&
                            _network.MasterNode.Id == startPort.BuildingBlock.NodeId)
                        {
                            if (MyRestrictMessageBox.ShowDialog(Message.RemoveEipBusorConnectionConfirm, Common.Confirm,
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                            {
                                return;
                            }
                        }

                        CreateNetworkConnectorByHitBus(networkBusContainerParnet);
                    }
                }
                else if (item is DiagramShape_LogicPort endPort)
                {
                    if (!CheckStartPortConnectonRestriction()) { return; }

                    if (startPort == endPort) { return; }

                    // Two ports of the same module may not be joined. The user is warned and the
                    // gesture ends.
                    if (startPort.BuildingBlock.ModuleId == endPort.BuildingBlock.ModuleId)
                    {
                        MyRestrictMessageBox.ShowDialog(Message.ErrorPortConnectToSameNetworkForSameModule, Common.Warning,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        return;
                    }

                    {
                        // Unlike the silent start-port check, a refusal for the end port is shown
                        // with the network's own error message. The extra braces only scope
                        // `result`.
                        var result = _network.CanAddConnection(endPort.BuildingBlock, true);
                        if (!result.Result)
                        {
                            MyRestrictMessageBox.ShowDialog(result.ErrorMessage, Common.Warning,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            return;
                        }
                    }

                    if (modifyConnectorDrawStarted)
                    {
                        if (_network.MasterNode.Id == startPort.BuildingBlock.NodeId)
                        {
                            if (MyRestrictMessageBox.ShowDialog(Message.RemoveEipBusorConnectionConfirm, Common.Confirm,
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                            {
                                return;
                            }
                        }

                        ModifyNetworkConnectorByHitEndPort(endPort);
                    }
                    else
                    {
                        // Master 的 Port 若連線則詢問一次(Master的線只有一條，若不詢問會直接將連線移除!)
                        if (_network.CheckConnectionIsExisted(startPort.BuildingBlock) &&
                            _network.MasterNode.Id == startPort.BuildingBlock.NodeId)
                        {
                            // 連到相同的Bus不用詢問(直接略過)
                            if (_network.GetNetworkBusIdByPortBuildingBlock(startPort.BuildingBlock) ==
                                _network.GetNetworkBusIdByPortBuildingBlock(endPort.BuildingBlock))
                            {
                                return;
                            }

                            if (MyRestrictMessageBox.ShowDialog(Message.RemoveEipBusorConnectionConfirm, Common.Confirm,
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                            {
                                return;
                            }
                        }

                        CreateNetworkConnectorByHitEndPort(endPort);
                    }
                }
            }
            finally
            {
                virtualConnectorDrawStarted = false;
                modifyConnectorDrawStarted = false;
                startPort = null;
                diagramControl.OptionsBehavior.ActiveTool = GetDefaultActiveTool();
            }

            // Returns only the Result flag of `CanAddConnection` for the start port, with true as
            // the second argument. The error message is discarded here.
            bool CheckStartPortConnectonRestriction()
            {
                if (!_network.CanAddConnection(startPort.BuildingBlock, true).Result)
                {
                    return false;
                }
                return true;
            }

            // Moves the start port's connection onto the hit bus. A container with an empty Id
            // whose bus is NotConnected has no bus in `_network` yet, so `AddBus` creates one and
            // its returned id is used instead of `Guid.Empty`.
            void ModifyNetworkConnectorByHitBus(DiagramContainer_NetworkBus networkBusContainer)
            {
                var busId = networkBusContainer.Id;
                if (networkBusContainer.Id == Guid.Empty && networkBusContainer.GetNetworkBus().State == DiagramShape_NetworkBus.BusState.NotConnected)
                {
                    busId = _network.AddBus();
                }

                _network.ChangeConnectorNetworkBusId(startPort.BuildingBlock, busId);
            }

            // Works with whichever side already has a connection. Example: the start port is on
            // bus A. If the end port has no connection, the end port is added to A. If the end
            // port is on bus B, the start port is moved to B.
            void ModifyNetworkConnectorByHitEndPort(DiagramShape_LogicPort endPort)
            {
                var endPortConnectionInfo = _network.GetConnectionByPortBuildingBlock(endPort.BuildingBlock);
                var startPortConnectionInfo = _network.GetConnectionByPortBuildingBlock(startPort.BuildingBlock);

                if (endPortConnectionInfo is null)
                {
                    var busId = startPortConnectionInfo.BusId;
                    TryAddConnection(busId, endPort.BuildingBlock);
                }
                else
                {
                    var busId = endPortConnectionInfo.BusId;
                    _network.ChangeConnectorNetworkBusId(startPort.BuildingBlock, busId);
                }
            }

            // Acts only while a virtual connector is being drawn with the ConnectorTool active;
            // otherwise nothing changes. The start port's old connection is removed before it is
            // added to the target, so the port is not left on its previous bus. If the port is
            // already on this bus, nothing happens.
            void CreateNetworkConnectorByHitBus(DiagramContainer_NetworkBus networkBusContainer)
            {
                // Normal case
                if (virtualConnectorDrawStarted && diagramControl.OptionsBehavior.ActiveTool is ConnectorTool && startPort is not null)
                {
                    //此情況是最後一個Endport並不存在
                    if (networkBusContainer.Id == Guid.Empty && networkBusContainer.GetNetworkBus().State == DiagramShape_NetworkBus.BusState.NotConnected)
                    {
                        var busId = _network.AddBus();

                        _network.RemoveConnectionByPortBuildingBlock(startPort.BuildingBlock);

                        TryAddConnection(busId, startPort.BuildingBlock);
                    }
                    else if (!_network.CheckConnectionIsExisted(networkBusContainer.Id, startPort.BuildingBlock))
                    {
                        _network.RemoveConnectionByPortBuildingBlock(startPort.BuildingBlock);

                        TryAddConnection(networkBusContainer.Id, startPort.BuildingBlock);
                    }
                }
            }

            // The end port's connection is looked up in `_network.Connections`. Example: if the
            // end port is unconnected, a new bus is created and both ports are added to it. If the
            // end port is on bus B, the start port leaves its old bus and joins B.
            void CreateNetworkConnectorByHitEndPort(DiagramShape_LogicPort endPort)
            {
                // Normal case
                if (virtualConnectorDrawStarted && diagramControl.OptionsBehavior.ActiveTool is ConnectorTool && startPort is not null)
                {
                    var targetConnection = _network.Connections.FirstOrDefault(x => x.BuildingBlock.Equals(endPort.BuildingBlock));
                    if (targetConnection is null)
                    {
                        var busId = _network.AddBus();

                        _network.RemoveConnectionByPortBuildingBlock(startPort.BuildingBlock);

                        TryAddConnection(busId, startPort.BuildingBlock);
                        TryAddConnection(busId, endPort.BuildingBlock);
                    }
                    else
                    {
                        _network.RemoveConnectionByPortBuildingBlock(startPort.BuildingBlock);

                        TryAddConnection(targetConnection.BusId, startPort.BuildingBlock);
                    }
                }
            }

            // Calls to `TryAddConnection` inside MouseUp resolve to this local function rather
            // than to the class method of the same name. A failed add shows the network's error
            // message, and `ReturnValue` is returned either way.
            Guid TryAddConnection(Guid busId, BuildingBlock bb)
            {
                var result = _network.AddConnection(busId, bb);
                if (!result.Result)
                {
                    MyRestrictMessageBox.ShowDialog(result.ErrorMessage, Common.Warning,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }

                return result.ReturnValue;
            }
        }

        /// <summary>
        /// Moved items get no new-parent highlight. Cancelling at the Finished stage discards the
        /// move, so dragging an item never changes its position in the diagram.
        /// </summary>
        private void DiagramControl_ItemsMoving(object sender, DiagramItemsMovingEventArgs e)
        {
            foreach (var diagramItem in e.Items)
            {
                diagramItem.HighlightNewParent = false;
            }

            switch (e.Stage)
            {
                case DiagramActionStage.Finished:
                    e.Cancel = true;
                    break;
            }
        }

        /// <summary>
        /// Highlights at most one hover target. While a connector is being drawn or modified, buses
        /// and ports qualify; otherwise only logic ports do.
        /// </summary>
        private void DiagramControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (UiState != UiState.Normal)
            {
                return;
            }

            var overItem = diagramControl.CalcHitItem(e.Location);

            // The previous hover item's saved color is restored first. Example: leaving port P for
            // bus B returns P to its old border before B is recolored.
            if (tmpHoverItem is not null)
            {
                tmpHoverItem.Appearance.BorderColor = tmpHoverDefaultColor;
                tmpHoverItem = null;
            }

            if (overItem is not null)
            {
                // Pointing at an inner shape highlights the nearest selectable item it belongs to
                // rather than the inner shape.
                var canSelectHoverItem = GetFirstCanSelectParentItem(overItem);

                if (virtualConnectorDrawStarted &&
                    diagramControl.OptionsBehavior.ActiveTool is ConnectorTool ||
                    modifyConnectorDrawStarted)
                {
                    if (canSelectHoverItem is DiagramShape_NetworkBus)
                    {
                        ChangeHoverItemSelectable(canSelectHoverItem);
                    }
                    else if (overItem is DiagramContainer_NetworkBus)
                    {
                        if (overItem is DiagramContainer_NetworkBus bus)
                        {
                            ChangeHoverItemSelectable(bus.GetNetworkBus());
                        }
                    }
                    else if (canSelectHoverItem is DiagramShape_LogicPort)
                    {
                        ChangeHoverItemSelectable(canSelectHoverItem);
                    }
                }
                else
                {
                    if (canSelectHoverItem is DiagramShape_LogicPort)
                    {
                        ChangeHoverItemSelectable(canSelectHoverItem);
                    }
                }
            }

            // Stores the item's current border color in `tmpHoverDefaultColor` before recoloring
            // it. The next MouseMove uses that stored color to restore the item.
            void ChangeHoverItemSelectable(DiagramItem canSelectHoverItem)
            {
                tmpHoverItem = canSelectHoverItem;
                tmpHoverDefaultColor = tmpHoverItem.Appearance.BorderColor;
                tmpHoverItem.Appearance.BorderColor = AutoColorDefine.FromSkin.DIAGRAM_SELECTED;
            }
        }

        /// <summary>
        /// Every attempt to re-attach a connector through the control is cancelled. Connections
        /// change only through the model edits made in MouseUp.
        /// </summary>
        private void DiagramControl_ConnectionChanging(object sender, DiagramConnectionChangingEventArgs e)
        {
            // Set to true, user should can't change connections
            e.Cancel = true;
        }

        /// <summary>
        /// Returns the item itself if it can be selected. Otherwise it walks up `ParentItem` and
        /// stops at the first selectable ancestor. If no ancestor is selectable, `result` ends as
        /// the topmost ancestor. An unselectable item with no parent returns null.
        /// </summary>
        private DiagramItem GetFirstCanSelectParentItem(DiagramItem item)
        {
            if (item is null)
            {
                return null;
            }

            if (item.CanSelect)
            {
                if (item.CanSelect)
                {
                    return item;
                }
            }

            DiagramItem result = null;
            while (item.ParentItem is not null)
            {
                result = item.ParentItem;
                item = item.ParentItem;
                if (item.CanSelect)
                {
                    if (item.CanSelect)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Walks up `ParentItem` recursively and returns the first item, starting with the argument
        /// itself, that is of type T. Example: a shape inside a node container inside a group
        /// returns the node container. The result is null when the chain ends without a match.
        /// </summary>
        private T GetContainer<T>(DiagramItem item) where T : class
        {
            if (item is null)
            {
                return null;
            }

            if (item is T t)
            {
                return t;
            }

            return GetContainer<T>(item.ParentItem);
        }

        #region Diagram Item Click, Highlight
        /// <summary>
        /// Only one item stays highlighted. The previous one is set back to a transparent border
        /// before the new one is colored, and passing null just clears the highlight.
        /// </summary>
        private void Highlight(DiagramItem item)
        {
            if (_lastHighLightedItem is not null)
            {
                if (_lastHighLightedItem.Appearance is not null)
                {
                    _lastHighLightedItem.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
                }
            }

            if (item is null)
            {
                _lastHighLightedItem = null;
                return;
            }

            item.Appearance.BorderColor = AutoColorDefine.FromSkin.DIAGRAM_SELECTED;
            _lastHighLightedItem = item;
        }

        /// <summary>
        /// Arrows are reset on every node and pre-add node in every node group first, so at most
        /// one arrow remains. An enclosing node container takes precedence over a pre-add node
        /// container, and only the node container receives `isSwap`.
        /// </summary>
        private void AddArrowOnTopMiddle(DiagramItem item, bool isSwap = false)
        {
            // Clear all pre add arrow
            foreach (var item1 in diagramControl.Items.OfType<DiagramContainer_NodeGroup>())
            {
                foreach (var item2 in item1.Items.OfType<DiagramContainer_Node>())
                {
                    item2.ResetArrow();
                }

                foreach (var item2 in item1.Items.OfType<DiagramContainer_PreAddNode>())
                {
                    item2.ResetArrow();
                }
            }

            var nodeContainerItem = GetContainer<DiagramContainer_Node>(item);
            if (nodeContainerItem is not null)
            {
                nodeContainerItem.AddArrowOnTopMiddle(item, isSwap);
                return;
            }

            var preAddNodeItem = GetContainer<DiagramContainer_PreAddNode>(item);
            if (preAddNodeItem is not null)
            {
                preAddNodeItem.AddArrowOnTopMiddle(item, false);
            }
        }
        #endregion

        // Handler for drop event
        public void DiagramControl_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // Drops are ignored outside the normal UI state.
            if (UiState != UiState.Normal)
            {
                return;
            }

            // Retrieve existing TreeListNode from dragdrop handler data
            var node = GetDragNode(e.Data);

            // Only handle leaf TreeListNode objects so that they
            // can't be moved into another parent
            if (node is not null && !node.HasChildren)
            {
                // The device id comes from the `ProductListCustomNode` record bound to the dragged
                // tree node.
                int deviceId = (node.TreeList.GetDataRecordByNode(node) as ProductListCustomNode).DeviceId;

                // A null result means the node was not added. In that case no move happens, but
                // the cleanup below still runs.
                var addResult = _network.AddNode(deviceId);

                if (addResult is not null)
                {
                    // Relies on DragOver having set `_closestAvailableNode`. WinForms raises
                    // DragDrop only after DragOver left a non-None effect, and that happens only
                    // once a connector to a slot was drawn. The slot's parent decides the
                    // placement: default placement for a pre-add node, and after the destination
                    // for a node or node area.
                    var itemAndNodeInfo = _closestAvailableNode.ParentItem;

                    if (itemAndNodeInfo is DiagramContainer_PreAddNode preAddNodeContainer)
                    {
                        _network.MoveNode(addResult.Id, preAddNodeContainer.NodeId);
                    }
                    else if (itemAndNodeInfo is DiagramContainer_Node nodeContainer)
                    {
                        _network.MoveNode(addResult.Id, nodeContainer.NodeId, isMoveAfterDstNode: true);
                    }
                    else if (itemAndNodeInfo is DiagramContainer_NodeArea nodeArea)
                    {
                        _network.MoveNode(addResult.Id, nodeArea.NodeId, isMoveAfterDstNode: true);
                    }
                }

                // The same cleanup as DragLeave: the dashed connector is removed, the chosen slot
                // is forgotten, `_canAddNode` is reset and the slot highlights are cleared.
                if (_connectorNormal is not null)
                {
                    diagramControl.Items.Remove(_connectorNormal);
                    _connectorNormal = null;
                }

                if (_closestAvailableNode is not null)
                {
                    _closestAvailableNode = null;
                }

                _canAddNode = false;

                ClearAvailablePreAddNodeArea();
            }
        }

        /// <summary>
        /// Clears all drag feedback when the pointer leaves the diagram, so a later drag starts
        /// without a stale connector or slot.
        /// </summary>
        public void DiagramControl_DragLeave(object sender, EventArgs e)
        {
            if (_connectorNormal is not null)
            {
                diagramControl.Items.Remove(_connectorNormal);
                _connectorNormal = null;
            }

            if (_closestAvailableNode is not null)
            {
                _closestAvailableNode = null;
            }

            _canAddNode = false;

            ClearAvailablePreAddNodeArea();
        }

        // Handler for dragover
        public void DiagramControl_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // The effect is All only when DragEnter found the device addable and a connector to a
            // slot could be drawn. Any other case sets None, which blocks the drop.
            if (UiState != UiState.Normal)
            {
                return;
            }

            // Retrieve existing TreeListNode from dragdrop handler data
            var node = GetDragNode(e.Data);

            // Only handle leaf nodes so that they can't be moved to nonleaf level
            if (node is not null && !node.HasChildren)
            {
                ProductListCustomNode prodNode = node.TreeList.GetDataRecordByNode(node) as ProductListCustomNode;

                if (_canAddNode)
                {
                    // Runs on every DragOver event, so the dashed line follows the pointer.
                    if (DrawArrowConnector(prodNode.DeviceId))
                    {
                        e.Effect = System.Windows.Forms.DragDropEffects.All;
                    }
                    else
                    {
                        e.Effect = System.Windows.Forms.DragDropEffects.None;
                    }
                }
                else
                {
                    e.Effect = System.Windows.Forms.DragDropEffects.None;
                }
            }
            else
            {
                e.Effect = System.Windows.Forms.DragDropEffects.None;
            }
        }

        /// <summary>
        /// Decides `_canAddNode` once per drag entry. When it is true, the candidate slots are
        /// highlighted and cached in `_availableNodeList` for DragOver and DragDrop. Non-product
        /// records are ignored.
        /// </summary>
        public void DiagramControl_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            var node = GetDragNode(e.Data);

            if (node is not null && !node.HasChildren)
            {
                ProductListCustomNode prodNode = node.TreeList.GetDataRecordByNode(node) as ProductListCustomNode;

                if (prodNode is null)
                {
                    return;
                }

                _canAddNode = _network.CanAddNode(prodNode.DeviceId);

                if (_canAddNode)
                {
                    var deviceId = prodNode.DeviceId;
                    _availableNodeList = ShowAvailablePreAddNodeArea(deviceId);
                }
            }
        }

        /// <summary>
        /// Picks the scanner group or the adapter group according to the device kind. It collects
        /// the pre-add item of each pre-add container and each node container in that group. Null
        /// entries are kept in the list and skipped when coloring, and the collected items are
        /// brought to the front so the dashed connector can reach them.
        /// </summary>
        public List<DiagramItem> ShowAvailablePreAddNodeArea(int deviceId)
        {
            var itemList = new List<DiagramItem>();
            var containerNodeGroup = _network.IsScannerNode(deviceId) ?
                GetContainerNodeGroupByGroupRole(DiagramContainer_NodeGroup.NodeGroupRole.Scanner)
                : GetContainerNodeGroupByGroupRole(DiagramContainer_NodeGroup.NodeGroupRole.Adapter);


            foreach (var item in containerNodeGroup.Items)
            {
                if (item is DiagramContainer_PreAddNode)
                {
                    itemList.Add(((DiagramContainer_PreAddNode)item).GetPreAddNode());
                }
                else if (item is DiagramContainer_Node)
                {
                    itemList.Add(((DiagramContainer_Node)item).GetPreAddNode());
                }
            }



            foreach (var item in itemList)
            {
                if (item is not null)
                {
                    item.Appearance.BorderColor = AutoColorDefine.FromSkin.DIAGRAM_SELECTED;
                }
            }

            diagramControl.BringItemsToFront(itemList);

            return itemList;
        }

        /// <summary>
        /// Returns the dragged `TreeListNode`, or null when the drag data holds something else.
        /// </summary>
        private TreeListNode GetDragNode(System.Windows.Forms.IDataObject data)
        {
            if (data.GetData(typeof(TreeListNode)) is not TreeListNode node)
            {
                return null;
            }

            return node;
        }

        // ProductTreeList
        private bool DrawArrowConnector(int deviceId)
        {
            try
            {
                // `BeginUpdate` and `EndUpdate` in finally batch the removal of the old connector
                // and the addition of the new one into a single redraw.
                diagramControl.BeginUpdate();

                DiagramItem closestItem = null;

                if (_connectorNormal is not null)
                {
                    diagramControl.Items.Remove(_connectorNormal);
                    _connectorNormal = null;
                }

                var mousePoint = GetMousePoint();

                // Only the X coordinate is compared. The first item whose horizontal span contains
                // the pointer wins. Otherwise, while no slot is remembered, the item whose right
                // edge lies closest to the left of the pointer is chosen. Example with spans
                // [0,100] and [200,300]: at X=350 the second item wins (gap 50 against 250), and
                // at X=150 the first item stays chosen.
                for (int i = 0; i < _availableNodeList.Count; i++)
                {
                    var item = _availableNodeList[i];
                    if (item is null)
                    {
                        continue;
                    }
                    var itemLocationX = item.DiagramPosition().X;
                    var itemRightLimitX = itemLocationX + item.Width;

                    if ((mousePoint.X >= itemLocationX) && (mousePoint.X <= itemRightLimitX))
                    {
                        closestItem = item;
                        break;
                    }
                    else
                    {
                        // Once a slot is remembered, a pointer outside every span keeps that slot
                        // instead of picking a new one by distance.
                        if (_closestAvailableNode is null)
                        {
                            if (closestItem is null)
                            {
                                closestItem = item;
                            }
                            else
                            {
                                if (mousePoint.X - itemRightLimitX > 0)
                                {
                                    if ((mousePoint.X - itemRightLimitX) <
                                        mousePoint.X - (closestItem.DiagramPosition().X + closestItem.Width))
                                    {
                                        closestItem = item;
                                    }
                                }
                            }
                        }
                    }
                }

                if (_closestAvailableNode is not null)
                {
                    if (closestItem is null)
                    {
                        closestItem = _closestAvailableNode;
                    }
                }

                if (closestItem is not null)
                {
                    // A straight dashed line, pattern 2,2 and width 1, runs from the pointer to
                    // the chosen slot.
                    var connector = new DiagramConnector()
                    {
                        EndItem = closestItem,
                        Type = DevExpress.XtraDiagram.ConnectorType.Straight,
                    };

                    var beginPoint = new PointFloat((float)mousePoint.X, (float)mousePoint.Y);
                    connector.BeginPoint = beginPoint;
                    connector.Appearance.BorderDashPattern = new DiagramDoubleCollection(new List<double>() { 2, 2 });
                    connector.Appearance.BorderSize = 1;
                    connector.Appearance.BorderColor = AutoColorDefine.FromSkin.CONNECTOR_LINE;

                    _connectorNormal = connector;
                    // The chosen slot is remembered so that later DragOver calls and DragDrop use
                    // it.
                    _closestAvailableNode = closestItem;

                    diagramControl.Items.Add(_connectorNormal);
                }

                // Returns false only when no slot was remembered and none of the listed items
                // qualified.
                return _connectorNormal is not null;
            }
            finally
            {
                diagramControl.EndUpdate();
            }
        }

        // ProductListTreeList
        private System.Windows.Point GetMousePoint()
        {
            // The cursor position is converted from screen to client to document coordinates, so
            // it matches the `DiagramPosition` space used in the comparisons.
            System.Drawing.Point point = diagramControl.PointToClient(Cursor.Position);
            PointFloat value = diagramControl.PointToDocument(new PointFloat()
            {
                X = point.X,
                Y = point.Y,
            });

            return new System.Windows.Point(value.X, value.Y);
        }

        /// <summary>
        /// Only the borders are reset to transparent. `_availableNodeList` keeps its items until
        /// the next DragEnter replaces it.
        /// </summary>
        private void ClearAvailablePreAddNodeArea()
        {
            if (_availableNodeList is null)
            {
                return;
            }

            foreach (var item in _availableNodeList)
            {
                if (item is null)
                {
                    continue;
                }
                item.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            }
        }

        #endregion

        /// <summary>
        /// Adds the device only in the normal UI state and when `CanAddNode` allows it. The node is
        /// not moved afterwards, so it keeps whatever position `AddNode` gives it.
        /// </summary>
        public void AddByMouseDoubleClick(int deviceId, string deviceName)
        {
            if (UiState != UiState.Normal)
            {
                return;
            }

            if (_network.CanAddNode(deviceId))
            {
                _network.AddNode(deviceId);
            }
        }

        /// <summary>
        /// Tries to add the building block to the bus and warns with the network's error message on
        /// failure. `ReturnValue` is returned whether or not the add succeeded.
        /// </summary>
        private Guid TryAddConnection(Guid busId, BuildingBlock bb)
        {
            var result = _network.AddConnection(busId, bb);
            if (!result.Result)
            {
                MyRestrictMessageBox.ShowDialog(result.ErrorMessage, Common.Warning,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }

            return result.ReturnValue;
        }
    }
}
