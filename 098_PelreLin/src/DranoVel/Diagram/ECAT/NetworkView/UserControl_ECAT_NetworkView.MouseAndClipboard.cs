/*
 * Lets the user rewire EtherCAT nodes by dragging on the diagram, and provides the delete, copy,
 * cut and paste commands. Mouse down on a drag-start port asks the network for candidate ports,
 * highlights them and stores them in a 2‑D k‑d tree keyed by diagram position. While dragging,
 * mouse move snaps a magnetic connector to the nearest candidate within 80 document units;
 * otherwise it only switches the active tool for the hovered item. Mouse up tests the reconnect,
 * performs it if the test passes, removes the connector and resets the drag state. The clipboard
 * overrides take a forReal flag: false only checks whether the action is possible, true performs
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Obledex.Diagram.Base.NetworkView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.IProjectTreeManager;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent;
using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using KdTree;
using KdTree.Math;
using LanguageRes = PelreLin.DranoVel.Diagram.ECAT.NetworkView.Properties.Resources;
using Point = System.Windows.Point;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{

    /// <summary>
    /// Diagram Network View for EtherCAT
    /// </summary>
    public sealed partial class UserControl_ECAT_NetworkView : NetworkViewBase, ICaption
    {
        #region Field/Property/Event/Cosnstructor

        public event Action OnDiagramControlSelectionChanged;

        #endregion

        #region Method

        /// <summary>
        /// Picks the tool to fall back to after a drag or when leaving a port: the pan tool if
        /// panning is enabled, otherwise the pointer tool.
        /// </summary>
        private DiagramTool GetDefaultActiveTool()
        {
            if (IsEnabledPanTool == false)
            {
                return this.diagramControl.OptionsBehavior.PointerTool;
            }
            return this.diagramControl.OptionsBehavior.PanTool;
        }
        private void DiagramControl_MouseDown(object sender, MouseEventArgs e)
        {
            // Set on every mouse down, before the UI-state and pan-tool checks, so even ignored
            // clicks set it.
            this._canSelectionChanged = true;

            if (this.UiState != UiState.Enabled)
            {
                return;
            }

            if (IsEnabledPanTool == true)
            {
                return;
            }

            DiagramItem itemOfMouseDown = this.diagramControl.CalcHitItem(e.Location);
            var hitInfoList = this.diagramControl.CalcHitInfo(e.Location);

            var canSelectPortItemList = new List<DiagramItem>();

            // The Where predicate only collects hit ports and non-fixed hot-connect headers into
            // the list; ToList forces it to run over all hit infos, and its result is discarded.
            _ = hitInfoList.Where(hitInfo =>
            {
                return hitInfo.MatchHitInfo(
                    item: diagramItem =>
                    {
                        if (diagramItem is DiagramShape_Port
                                        || diagramItem is DiagramShape_NonFixHcHeader)
                        {
                            canSelectPortItemList.Add(diagramItem);
                            return true;
                        }
                        return false;
                    });
            }).ToList();

            // A port or header found by hit info takes precedence over CalcHitItem, which may
            // return an enclosing container instead of the small shape under the cursor.
            if (canSelectPortItemList.Any())
            {
                itemOfMouseDown = canSelectPortItemList.FirstOrDefault();
            }


            // A fresh tree is built on each mouse down, so candidate positions from an earlier
            // drag never linger; GetAvailableConnectorEnd fills it.
            this._availablePinTree = new KdTree<float, DiagramShape_Port>(2, new FloatMath());

            switch (itemOfMouseDown)
            {
                case DiagramShape_Port diagramShapePort:
                    // Master ports cannot start a drag, so no candidates are gathered and no drag
                    // state is set.
                    if (diagramShapePort.ParentItem is DiagramContainer_Node_Master)
                    {
                        return; // Can't connect master Ecat slave 0
                    }

                    // Only port A of a device that is not a junction sub-device starts a
                    // reconnect; the device's other ports are ignored here.
                    if (diagramShapePort.Port == Port.A && diagramShapePort.IsJunctionSubDevice == false)
                    {
                        GetAvailableConnectorEnd(diagramShapePort, diagramShapePort.NodeId);
                    }
                    break;
                case DiagramShape_NonFixHcHeader diagramShapePort:
                    GetAvailableConnectorEnd(diagramShapePort, diagramShapePort.NodeId);
                    break;
            }
        }
        /// <summary>
        /// Looks up a node container in the cache, skipping non-fixed hot-connect header
        /// containers, and returns its port shape of the given type; it returns null if the node or
        /// that port is missing.
        /// </summary>
        private DiagramShape_Port GetDiagramShapePortByNodeIdAndPortType(Guid nodeId, Port portType)
        {

            var nodeShape = this._diagramContainerNodeCacheList.FirstOrDefault(x => x.NodeId == nodeId && x is not DiagramContainer_Node_NonFixedHcHeader);
            if (nodeShape == null)
            {
                return null;
            }
            return nodeShape.Items.OfType<DiagramShape_Port>().FirstOrDefault((x) =>
            {
                return x.Port == portType;
            });
        }
        /// <summary>
        /// Does nothing unless GetAvailableConnectorEnd set a start item on mouse down, i.e. a drag
        /// with at least one candidate is in progress.
        /// </summary>
        private void DiagramControl_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.UiState != UiState.Enabled)
            {
                return;
            }
            if (this._currentFocusStartItem == null)
            {
                return;
            }
            try
            {
                var currentPortNodeId = Guid.Empty;
                // The default branch returns early, but the finally block still resets the drag
                // state.
                switch (this._currentFocusStartItem)
                {
                    case DiagramShape_Port diagramShapePort:
                        currentPortNodeId = diagramShapePort.NodeId;
                        break;
                    case DiagramShape_NonFixHcHeader diagramShapePort:
                        currentPortNodeId = diagramShapePort.NodeId;
                        break;
                    default:
                        return;
                }

                // The connector counts only if it is currently in the diagram; MouseMove adds it
                // while snapped and removes it when out of range, so releasing away from a
                // candidate reconnects nothing.
                if (this._magneticConnector != null
                    && this.diagramControl.Items.OfType<DiagramConnector>().Any((item) =>
                    {
                        return item == this._magneticConnector;

                    }))
                {
                    if (this._magneticConnector.EndItem is DiagramShape_Port diagramShapePort)
                    {
                        // The first call passes false and acts as a dry run; only if it succeeds
                        // is the reconnect repeated with true to perform it. The result of the
                        // second call is not checked.
                        if (this.Network.ReconnectNodeToAvailablePort(currentPortNodeId,
                                                                    diagramShapePort.NodeId,
                                                                    diagramShapePort.Port,
                                                                    false).Result)
                        {
                            this.Network.ReconnectNodeToAvailablePort(currentPortNodeId,
                                                                    diagramShapePort.NodeId,
                                                                    diagramShapePort.Port,
                                                                    true);
                        }
                    }

                    this.diagramControl.Items.Remove(this._magneticConnector);
                }
            }
            finally
            {
                // Runs on every exit path, including an early return or an exception, so the
                // cursor, drag flags, active tool and candidate highlighting are always reset.
                Cursor = Cursors.Default;
                this.virtualConnectorDrawStarted = false;
                this._currentFocusStartItem = null;
                this.diagramControl.OptionsBehavior.ActiveTool = this.GetDefaultActiveTool();

                // Clears only the highlight colors; the chosen-port list and tree are replaced on
                // the next mouse down.
                this.ClearAvailablePort();
            }
        }
        private void DiagramControl_MouseMove(object sender, MouseEventArgs e)
        {
            // Remembers the hovered item so the next move can undo its highlight; the restore
            // color is fixed to transparent, not read from the shape.
            void ChangeHoverPortSelectable(DiagramShape canSelectHoverItem)
            {
                this._tmpHoverItem = canSelectHoverItem;
                this.tmpHoverPortDefaultColor = AutoColorDefine.FromSkin.TRANSPARENT;

                switch (canSelectHoverItem)
                {
                    case DiagramShape_Port port:
                        // Uses the same IsMii color choice as ShowAvailablePort, so a hovered port
                        // matches the candidate highlighting.
                        this._tmpHoverItem.Appearance.BorderColor = port.IsMii ? AutoColorDefine.FromSkin.DIAGRAM_SELECTED : AutoColorDefine.FromSkin.ECAT_MII_COLOR; ;
                        break;
                    case DiagramShape_NonFixHcHeader port:
                        this._tmpHoverItem.Appearance.BorderColor = AutoColorDefine.FromSkin.DIAGRAM_SELECTED;
                        break;
                }
            }
            if (this.UiState != UiState.Enabled)
            {
                return;
            }

            if (IsEnabledPanTool == true)
            {
                return;
            }

            // Hover mode, with no drag in progress: it only picks the tool and hover highlight for
            // the item under the cursor.
            if (this.virtualConnectorDrawStarted == false)
            {
                // With a button held, the tool is not switched under the user mid-gesture.
                if (e.Button != MouseButtons.None)
                {
                    return;
                }
                var hitInfoList = this.diagramControl.CalcHitInfo(e.Location);
                var canSelectItemList = new List<DiagramItem>();
                _ = hitInfoList.Where(hitInfo =>
                {
                    return hitInfo.MatchHitInfo(
                        item: diagramItem =>
                        {
                            if (diagramItem is DiagramShape_Port
                                            || diagramItem is DiagramShape_NonFixHcHeader)
                            {
                                canSelectItemList.Add(diagramItem);
                                return true;
                            }
                            return false;
                        });
                }).ToList();

                // The previous hover highlight is undone before the new hit is checked, so at most
                // one item is highlighted at a time.
                if (this._tmpHoverItem != null)
                {
                    this._tmpHoverItem.Appearance.BorderColor = this.tmpHoverPortDefaultColor;
                    this._tmpHoverItem = null;
                }
                var canSelectItem = canSelectItemList.FirstOrDefault();
                if (canSelectItem != null)
                {
                    if (this.virtualConnectorDrawStarted == false
                        || this.diagramControl.OptionsBehavior.ActiveTool is ConnectorTool == false)
                    {
                        if (canSelectItem is DiagramShape_Port diagramShapePort)
                        {
                            // Master ports get the pointer tool so a connector drag cannot start
                            // from them, matching the check in MouseDown.
                            if (diagramShapePort.ParentItem is DiagramContainer_Node_Master)
                            {
                                this.diagramControl.OptionsBehavior.ActiveTool = this.diagramControl.OptionsBehavior.PointerTool;
                                return;
                            }
                            // Switching to the connector tool here lets the following mouse down
                            // start a connector drag from this port; other ports keep the default
                            // tool.
                            if (diagramShapePort.IsJunctionSubDevice == false && diagramShapePort.Port == Port.A)
                            {
                                this.diagramControl.OptionsBehavior.ActiveTool = this.diagramControl.OptionsBehavior.ConnectorTool;
                                ChangeHoverPortSelectable(diagramShapePort);
                            }
                            else
                            {
                                this.diagramControl.OptionsBehavior.ActiveTool = this.GetDefaultActiveTool();
                            }
                        }
                        else if (canSelectItem is DiagramShape_NonFixHcHeader diagramShape_NonFixHcHeader)
                        {
                            this.diagramControl.OptionsBehavior.ActiveTool = this.diagramControl.OptionsBehavior.ConnectorTool;
                            ChangeHoverPortSelectable(diagramShape_NonFixHcHeader);
                        }
                        else
                        {
                            this.diagramControl.OptionsBehavior.ActiveTool = this.GetDefaultActiveTool();
                        }
                    }
                }
                else
                {
                    // Nothing selectable is under the cursor, so the default pointer or pan tool
                    // is restored.
                    this.diagramControl.OptionsBehavior.ActiveTool = this.GetDefaultActiveTool();
                    return;
                }
            }
            else
            {
                // Drag mode: a magnetic connector is drawn from the cursor to the nearest
                // candidate if it lies within minPointDistance in document units.
                Cursor cursor = Cursors.Default;
                double minPointDistance = 80d;
                bool anyPointIsLessThanDistance = false;
                Point getPoint = new Point(0, 0);
                DiagramItem getDiagramItem = null;

                // The cursor is converted from control to document coordinates, the same space as
                // the DiagramPosition values stored in the tree, so zoom and scroll do not affect
                // the distance.
                var cursorDocumentPos = diagramControl.PointToDocument(new PointFloat { X = e.X, Y = e.Y });
                var cursorPoint = new Point(cursorDocumentPos.X, cursorDocumentPos.Y);

                // Asks for one nearest neighbour; an empty tree yields no neighbours and the code
                // falls through to the not-snapped branch.
                var nearestNeighbours = this._availablePinTree.GetNearestNeighbours(new float[] { cursorDocumentPos.X, cursorDocumentPos.Y }, 1);
                if (nearestNeighbours != null && nearestNeighbours.Any())
                {
                    var nearestPort = nearestNeighbours[0].Value;

                    var diagramPortPoint = nearestPort.DiagramPosition();
                    // Euclidean distance check. With the port at (100,100) and the cursor at
                    // (160,140), the distance is sqrt(3600+1600), about 72.1, so it snaps; with
                    // the cursor at (180,100) the distance is exactly 80, which is not less, so it
                    // does not snap.
                    if (Point.Subtract(diagramPortPoint, cursorPoint).Length < minPointDistance)
                    {
                        getPoint = diagramPortPoint;
                        getDiagramItem = nearestPort;
                        anyPointIsLessThanDistance = true;
                    }
                }

                if (anyPointIsLessThanDistance == true && getDiagramItem != null)
                {
                    // The connector runs from the cursor to the port, and its EndItem is what
                    // MouseUp reads as the reconnect target.
                    this._magneticConnector.BeginPoint = new PointFloat((float)cursorPoint.X, (float)cursorPoint.Y);
                    this._magneticConnector.EndPoint = new PointFloat((float)getPoint.X, (float)getPoint.Y);
                    this._magneticConnector.EndItem = getDiagramItem;

                    cursor = Cursors.Default;

                    // The connector is added only once and then moved on later events, which
                    // avoids duplicate items in the diagram.
                    if (diagramControl.Items.Any((item) =>
                    {
                        return item == this._magneticConnector;
                    }) == false)
                    {
                        diagramControl.Items.Add(this._magneticConnector);
                    }
                }
                else
                {
                    // Removing the connector when out of range makes MouseUp skip the reconnect;
                    // the No cursor shows that releasing here does nothing.
                    diagramControl.Items.Remove(this._magneticConnector);
                    cursor = Cursors.No;
                }

                Cursor = cursor;
            }
        }
        /// <summary>
        /// Resets the candidates' borders to transparent but keeps the list;
        /// GetAvailableConnectorEnd clears it at the next drag start.
        /// </summary>
        private void ClearAvailablePort()
        {
            foreach (var eachItem in this._chosenPortList)
            {
                eachItem.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            }
        }
        /// <summary>
        /// Highlights all candidate ports in one color, chosen by the first port's IsMii flag; an
        /// empty list leaves isMII false and changes nothing.
        /// </summary>
        private void ShowAvailablePort()
        {
            bool isMII = false;
            if (this._chosenPortList.Any())
            {
                isMII = this._chosenPortList.FirstOrDefault().IsMii;
            }

            var canSelectItemList = this._chosenPortList;
            var onAvailable = isMII ? AutoColorDefine.FromSkin.DIAGRAM_SELECTED : AutoColorDefine.FromSkin.ECAT_MII_COLOR;

            foreach (var eachItem in canSelectItemList)
            {
                eachItem.Appearance.BorderColor = onAvailable;
            }

            // Candidates are brought to the front so their highlighted borders are not covered by
            // overlapping shapes.
            this.diagramControl.BringItemsToFront(canSelectItemList);
        }
        /// <summary>
        /// Walks up the ParentItem chain, starting with the item itself, and returns the first item
        /// of type T; it returns null once the chain ends.
        /// </summary>
        private T GetContainer<T>(DiagramItem item) where T : class
        {
            if (item == null)
            {
                return null;
            }

            var resultContainer = item as T;
            if (resultContainer != null)
            {
                return resultContainer;
            }
            return GetContainer<T>(item.ParentItem);
        }
        public void InsertDevice()
        {
            // Without a focused node there is nothing to insert next to, so no dialog opens; the
            // form is disposed when the method returns.
            if (CurrentFocus.NodeId == Guid.Empty) { return; }

            using var form = new Forms.Form_InsertDevice(this.Network, this.CurrentFocus.NodeId, this.CurrentFocus.PortId);
            form.ShowDialog();
        }
        #endregion

        #region ELucidatorControl
        /// <summary>
        /// forReal is passed straight to RemoveSlave, and its Result is returned as both the check
        /// answer and the outcome.
        /// </summary>
        public override bool Delete(bool forReal)
        {
            if (UiState != UiState.Enabled)
                return false;
            return this.Network.RemoveSlave(CurrentFocus.NodeId, forReal).Result;
        }
        /// <summary>
        /// Copy and cut are refused when the UI is not enabled, when no node is given, for the
        /// master node, and when a DiagramContainer_Node_RE is primarily selected.
        /// </summary>
        public bool IsCopyCutEnable(Guid nodeId)
        {
            if (UiState != UiState.Enabled)
                return false;

            if (nodeId == Guid.Empty)
                return false;

            if (this._diagramContainerNodeCacheList.OfType<DiagramContainer_Node_Master>().FirstOrDefault().NodeId == nodeId)
                return false;

            if (diagramControl.PrimarySelection is DiagramContainer_Node_RE)
                return false;

            return true;
        }
        public override bool Cut(bool forReal)
        {
            if (UiState != UiState.Enabled)
                return false;
            return CutForReal(CurrentFocus.NodeId, forReal);
        }
        public bool CutForReal(Guid nodeId, bool forReal)
        {
            return false;
        }
        public override bool Copy(bool forReal)
        {
            // In check mode the answer comes from IsCopyCutEnable; in real mode it comes from
            // CopyForReal, which asks the network to copy the node.
            bool canCopyForReal = false;
            if (UiState != UiState.Enabled)
                return canCopyForReal;

            if (!forReal)
            {
                canCopyForReal = IsCopyCutEnable(CurrentFocus.NodeId);
            }
            else
            {
                canCopyForReal = CopyForReal(CurrentFocus.NodeId);
            }

            // Only a real copy that succeeded reapplies the current UI state.
            if (forReal & canCopyForReal)
            {
                SetUiState(UiState, true);
            }
            return canCopyForReal;
        }
        public bool CopyForReal(Guid nodeId)
        {
            if (UiState != UiState.Enabled)
                return false;
            return this.Network.CopyNode(nodeId, true).Result;
        }
        /// <summary>
        /// The paste target depends on the primary selection: a port pastes at that port, a slave
        /// container lets SelectPort pick a port, and a module resolves its slave or master three
        /// parents up. Any other selection returns false.
        /// </summary>
        public override bool Paste(bool forReal)
        {
            if (UiState != UiState.Enabled)
                return false;

            bool pasteSuccess = false;

            if (diagramControl.PrimarySelection is DiagramShape_Port port)
            {
                pasteSuccess = PasteForReal(port.NodeId, port.Port, forReal);
            }
            else if (diagramControl.PrimarySelection is DiagramContainer_Node_Slave diagramContainer_Node_Slave)
            {
                pasteSuccess = SelectPort(diagramContainer_Node_Slave, diagramContainer_Node_Slave.NodeId);

            }
            else if (diagramControl.PrimarySelection is DiagramShape_Module module)
            {
                var slave = module.ParentItem?.ParentItem?.ParentItem as DiagramContainer_Node_Slave;
                if (slave != null)
                {
                    pasteSuccess = SelectPort(slave, slave.NodeId);
                }
                else
                {
                    var master = module.ParentItem?.ParentItem?.ParentItem as DiagramContainer_Node_Master;
                    if (master != null)
                    {
                        // A module inside the master pastes at the master's port B.
                        pasteSuccess = PasteForReal(master.NodeId, Port.B, forReal);
                    }
                }
            }
            return pasteSuccess;


            // Candidates are the slave's ports other than A whose known physics type matches that
            // of port A on the copied or cut node. With exactly one candidate it pastes there;
            // with several, check mode reports false and real mode opens a dialog and returns true
            // whatever the dialog does.
            bool SelectPort(DiagramContainer_Node_Slave nodeSlave, Guid nodeId)
            {
                var physicsType = this.Network.GetCopyCutPhysicsTypePortA();
                if (physicsType == PhysicsType.Unknown) { return false; }

                var availablePorts = nodeSlave.PortList.Where(x => x.Port != Port.A
                                                                && x.PhysicsType != PhysicsType.Unknown
                                                                && x.PhysicsType == physicsType).ToList();
                if (!availablePorts.Any()) { return false; }

                if (availablePorts.Count == 1)
                {
                    var port = availablePorts.FirstOrDefault();
                    if (port == null) { return false; }
                    return PasteForReal(port.NodeId, port.Port, forReal);
                }
                else
                {
                    if (forReal == false) { return false; }
                    var form = new Forms.Form_PasteDevice(this.Network, nodeId);
                    form.ShowDialog();
                    return true;
                }
            }

        }

        /// <summary>
        /// Gathers the ports a drag from this shape may end on. Failures fetching the node info
        /// return silently, a failed candidate query shows its error, and an empty candidate list
        /// returns without starting a drag.
        /// </summary>
        private void GetAvailableConnectorEnd(DiagramShape diagramShape, Guid nodeId)
        {
            var gResult = this.Network.GetNodePropInfoById(nodeId);
            if (!gResult.Result)
            {
                return;
            }
            var nodeInfoItem = gResult.ReturnValue;
            if (nodeInfoItem == null)
            {
                return;
            }

            var gResult1 = this.Network.GetReconnectPortCandidate(nodeInfoItem.NodeId);
            if (!gResult1.Result)
            {
                MyRestrictMessageBox.ShowDialog(gResult1.ErrorMessage, SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            var availablePorts = gResult1.ReturnValue;
            if (availablePorts == null)
            {
                MyRestrictMessageBox.ShowDialog("availablePorts is null", SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (availablePorts.Any() == false)
            {
                return;
            }
            // Drag state is set only after candidates exist, which is the condition MouseUp and
            // MouseMove depend on.
            this._currentFocusStartItem = diagramShape;
            this.virtualConnectorDrawStarted = true;
            this._chosenPortList.Clear();
            foreach (var tmpDown in availablePorts)
            {
                // Each candidate port type is looked up on the node container that encloses the
                // drag start shape; if no container encloses it, no candidate is added.
                var tmpDragStartParentContainer = GetContainer<DiagramContainer_Node>(diagramShape);
                if (tmpDragStartParentContainer == null)
                {
                    continue;
                }

                var tmpShape = GetDiagramShapePortByNodeIdAndPortType(tmpDragStartParentContainer.NodeId, tmpDown);

                if (tmpShape != null)
                {
                    // A port is skipped if its IsMii flag differs from the node's, unless the
                    // shape is a DiagramShape_NonFixHcHeader.
                    if (tmpShape.IsMii != nodeInfoItem.IsMii && (DiagramShape)tmpShape is not DiagramShape_NonFixHcHeader)
                    {
                        continue;
                    }
                    this._chosenPortList.Add(tmpShape);
                    double xd = tmpShape.DiagramPosition().X;
                    double yd = tmpShape.DiagramPosition().Y;
                    var nNode = new float[] { (float)xd, (float)yd };
                    // The key is the port's diagram position, in the same coordinate space
                    // MouseMove uses for the cursor.
                    this._availablePinTree.Add(nNode, tmpShape);
                }
            }
            ShowAvailablePort();
        }
        /// <summary>
        /// If the network cannot provide group candidates, its error is shown and no dialog opens;
        /// otherwise a modal form is opened with the candidates.
        /// </summary>
        public void AddGroup(Guid groupHeaderId)
        {
            var gcandidate = this.Network.GetGroupCandidate(groupHeaderId);
            if (!gcandidate.Result)
            {
                MyRestrictMessageBox.ShowDialog(gcandidate.ErrorMessage, SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            var availableCandidate = gcandidate.ReturnValue;

            var form = new Forms.Form_AddGroup(this.Network, availableCandidate);
            form.ShowDialog();
        }
        #endregion
    }
}
