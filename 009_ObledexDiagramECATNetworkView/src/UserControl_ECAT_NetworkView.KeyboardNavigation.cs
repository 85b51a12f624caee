/*
 * Moves the diagram selection in response to arrow keys and Enter, and routes tooltip requests to
 * handlers for the shape under the mouse. KeyBoardFocusNextBlock picks a rule from the type of the
 * focused item. Right and Left follow the EtherCAT port links in the node data. Up and Down pick
 * the nearest node container by position. Modules step through their module area, and port shapes
 * hand focus to their parent. Port links are followed by a local helper, which uses
 * GetReNodeContainerById and GetNodeContainerById to turn a node id into the container to select.
 */
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using Obledex.Diagram.Base.NetworkView;
using Obledex.Diagram.ECAT.NetworkView.UiComponent;
using SolsaVel.Common.Communication;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Network;
using SolsaVel.Network.EtherCAT;
using MoreLinq;
using System;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;

namespace Obledex.Diagram.ECAT.NetworkView
{
    public sealed partial class UserControl_ECAT_NetworkView : NetworkViewBase, ICaption
    {
        #region Event

        private void KeyBoardFocusNextBlock(DiagramItem diagramContainer, Keys direction)
        {
            // Follows one port of a node to its neighbour. A linked port selects the RE container
            // for the target node whose own port points back at this node, or else the target's
            // plain node container. An unlinked port A has nothing upstream, so selection falls
            // back to this node's hot-connect header and then to the master. An unlinked B, C or D
            // port changes nothing.
            void FocusNextNodeContainer(Obledex.Diagram.ECAT.NetworkView.UiComponent.DiagramContainer_Node v, SolsaVel.ProjectFile.V0008.Port port)
            {
                var port_obj = v.NodeInfo.Ports.FirstOrDefault(x => x.Port == port);
                if (port_obj.ConnectTo != null)
                {

                    // Both ids are matched so that, when one node has several RE containers, the
                    // one drawn next to the current node is picked.
                    var nextRE = GetReNodeContainerById(port_obj.ConnectTo.Node.Id, v.NodeId);
                    if (nextRE != null)
                    {
                        this.diagramControl.SelectItem(nextRE);
                    }
                    else
                    {
                        var nextSl = GetNodeContainerById(port_obj.ConnectTo.Node.Id);
                        if (nextSl != null)
                        {
                            this.diagramControl.SelectItem(nextSl);
                        }
                    }
                }
                else
                {
                    if (port == SolsaVel.ProjectFile.V0008.Port.A)
                    {
                        // The header is found by sharing the current node's NodeId.
                        var hcHeader = this.GetScopeContainer().Items.OfType<DiagramContainer_Node_NonFixedHcHeader>().FirstOrDefault(x => x.NodeId == v.NodeId);
                        if (hcHeader != null)
                        {
                            this.diagramControl.SelectItem(hcHeader);
                        }
                        else
                        {
                            this.diagramControl.SelectItem(this.GetScopeContainer().Items.OfType<DiagramContainer_Node_Master>().FirstOrDefault());
                        }
                    }
                }
            }

            // With nothing focused there is no reference item, so the key is ignored.
            if (diagramContainer == null)
            {
                return;
            }

            // Only the four arrows and Enter are handled; any other key leaves the selection
            // unchanged.
            if (!(direction == Keys.Right
                || direction == Keys.Left
                || direction == Keys.Up
                || direction == Keys.Down
                || direction == Keys.Enter))
            {
                return;
            }

            // Only the first matching type branch runs, so an item that matches an earlier check
            // never reaches a later, more general branch.
            if (diagramContainer is DiagramContainer_Node_Master containerMaster)
            {
                if (direction == Keys.Right)
                {
                    // The nullable id comes from the master container. The null test and HasValue
                    // check the same thing, and when the id has no value nothing is selected.
                    var firstSlaveGuidNullable = containerMaster.GetFirstSlaveNodeId();
                    if (firstSlaveGuidNullable != null && firstSlaveGuidNullable.HasValue)
                    {
                        var nextNodeContainer = this.GetNodeContainerById(firstSlaveGuidNullable.Value);
                        if (nextNodeContainer != null)
                        {
                            this.diagramControl.SelectItem(nextNodeContainer);
                        }
                    }
                }
                else
                {
                    return;
                }
            }
            else if (diagramContainer is DiagramContainer_Node_RE re_node)
            {
                if (direction == Keys.Right)
                {
                    // An RE container follows the single port it represents rather than working
                    // out port positions.
                    FocusNextNodeContainer(re_node, re_node.Port.Port);
                }
                else if (direction == Keys.Enter)
                {
                    var node = this.GetNodeContainerById(re_node.NodeId);
                    if (node != null)
                    {
                        this.diagramControl.BringItemsIntoView(new DiagramContainer_Node[] { node }, BringIntoViewMode.ScrollToCenter);
                        this.diagramControl.SelectItem(node);
                    }
                }
            }
            else if (diagramContainer is DiagramContainer_Node_NonFixedHcHeader nonFixedHcHeaderContainer)
            {
                if (direction == Keys.Right)
                {
                    // Right moves from a hot-connect header to the slave container that shares its
                    // NodeId.
                    var nextNodeContainer = this.GetScopeContainer().Items.OfType<DiagramContainer_Node_Slave>().FirstOrDefault(x => x.NodeId == nonFixedHcHeaderContainer.NodeId);
                    if (nextNodeContainer != null)
                    {
                        this.diagramControl.SelectItem(nextNodeContainer);
                    }
                }
                else
                {
                    return;
                }
            }
            else if (diagramContainer is DiagramContainer_Node currentNodeContainer)
            {
                // The tuple gives where each port is drawn. Fields portType_2, portType_3 and
                // portType_4 are checked against ports B, C and D in the Right branch below.
                var currentNodeInfo_PortPosition = DiagramPortHelper.GetPosition(currentNodeContainer.NodeInfo);
                var currentNodeInfo_Port1Position = currentNodeInfo_PortPosition.portType_2;
                var currentNodeInfo_Port2Position = currentNodeInfo_PortPosition.portType_3;
                var currentDevice_Port3Position = currentNodeInfo_PortPosition.portType_4;

                // Right follows whichever of B, C or D is drawn at the right centre, trying them
                // in that order. If none is there, nothing happens.
                if (direction == Keys.Right)
                {
                    if (currentNodeInfo_Port1Position == DiagramPortHelper.PortPosition.Right_Center)
                    {
                        FocusNextNodeContainer(currentNodeContainer, SolsaVel.ProjectFile.V0008.Port.B);
                    }
                    else if (currentNodeInfo_Port2Position == DiagramPortHelper.PortPosition.Right_Center)
                    {
                        FocusNextNodeContainer(currentNodeContainer, SolsaVel.ProjectFile.V0008.Port.C);
                    }
                    else if (currentDevice_Port3Position == DiagramPortHelper.PortPosition.Right_Center)
                    {
                        FocusNextNodeContainer(currentNodeContainer, SolsaVel.ProjectFile.V0008.Port.D);
                    }
                }
                else if (direction == Keys.Left)
                {
                    // Left always follows port A, whatever its drawn position.
                    FocusNextNodeContainer(currentNodeContainer, SolsaVel.ProjectFile.V0008.Port.A);
                }
                else if (direction == Keys.Up)
                {
                    // Only containers strictly above (smaller Y) are candidates. MoreLinq's MinBy
                    // keeps every item tied at the minimum, so the first pass keeps the smallest
                    // vertical gap and the second keeps the smallest horizontal distance among
                    // those. For example, from Y=300, X=100 with candidates at (Y=200, X=400),
                    // (Y=200, X=120) and (Y=100, X=100), the gaps 100, 100 and 200 keep the first
                    // two, and the X distances 300 and 20 pick (200, 120).
                    var nextNodeContainer = this.GetScopeContainer().Items
                        .OfType<DiagramContainer_Node>()
                        .Where(x => currentNodeContainer.Y - x.Y > 0)
                        .MinBy(x => currentNodeContainer.Y - x.Y)
                        .MinBy(x => Math.Abs(currentNodeContainer.X - x.X))
                        .FirstOrDefault();
                    if (nextNodeContainer != null)
                    {
                        this.diagramControl.SelectItem(nextNodeContainer);
                    }
                }
                else if (direction == Keys.Down)
                {
                    // This mirrors Up, using only containers strictly below and the smallest
                    // downward gap.
                    var nextNodeContainer = this.GetScopeContainer().Items
                        .OfType<DiagramContainer_Node>()
                        .Where(x => x.Y - currentNodeContainer.Y > 0)
                        .MinBy(x => x.Y - currentNodeContainer.Y)
                        .MinBy(x => Math.Abs(currentNodeContainer.X - x.X))
                        .FirstOrDefault();
                    if (nextNodeContainer != null)
                    {
                        this.diagramControl.SelectItem(nextNodeContainer);
                    }
                }
            }
            else if (diagramContainer is DiagramShape currentShape)
            {
                // A shape inside a module container is moved relative to its owning slave node
                // container, which is matched by NodeId.
                var parent = currentShape.ParentItem;
                if (parent is DiagramContainer_Module moduleContainer)
                {
                    var nodeContainer = this.GetScopeContainer().Items.OfType<DiagramContainer_Node_Slave>().FirstOrDefault(x => x.NodeId == moduleContainer.NodeId);
                    if (direction == Keys.Up)
                    {
                        // Up and Down measure from the owning node container, not from the module
                        // shape, so they land on the node row above or below.
                        var nextNodeContainer = this.GetScopeContainer().Items
                            .OfType<DiagramContainer_Node>()
                            .Where(x => nodeContainer.Y - x.Y > 0)
                            .MinBy(x => nodeContainer.Y - x.Y)
                            .MinBy(x => Math.Abs(nodeContainer.X - x.X))
                            .FirstOrDefault();
                        if (nextNodeContainer != null)
                        {
                            this.diagramControl.SelectItem(nextNodeContainer);
                        }
                    }
                    else if (direction == Keys.Down)
                    {
                        var nextNodeContainer = this.GetScopeContainer().Items
                            .OfType<DiagramContainer_Node>()
                            .Where(x => x.Y - nodeContainer.Y > 0)
                            .MinBy(x => x.Y - nodeContainer.Y)
                            .MinBy(x => Math.Abs(nodeContainer.X - x.X))
                            .FirstOrDefault();
                        if (nextNodeContainer != null)
                        {
                            this.diagramControl.SelectItem(nextNodeContainer);
                        }
                    }
                    else if (direction == Keys.Right)
                    {
                        // Right steps to the module with the next index in the same module area.
                        // Past the last module, focus returns to the owning node container.
                        var nextModuleContainer = (moduleContainer.ParentItem as DiagramContainer_ModuleArea).GetNextIndexModule(moduleContainer.ModuleIndex);
                        if (nextModuleContainer != null)
                        {
                            this.diagramControl.SelectItem(nextModuleContainer);
                        }
                        else
                        {
                            this.diagramControl.SelectItem(nodeContainer);
                        }
                    }
                    else if (direction == Keys.Left)
                    {
                        // Left steps to the previous index. Before the first module, focus returns
                        // to the owning node container.
                        var previousModuleContainer = (moduleContainer.ParentItem as DiagramContainer_ModuleArea).GetPreviousIndexModule(moduleContainer.ModuleIndex);
                        if (previousModuleContainer != null)
                        {
                            this.diagramControl.SelectItem(previousModuleContainer);
                        }
                        else
                        {
                            this.diagramControl.SelectItem(nodeContainer);
                        }
                    }
                }
                else if (diagramContainer is DiagramShape_Port portShape)
                {
                    switch (direction)
                    {
                        case Keys.Up:
                        case Keys.Down:
                        case Keys.Right:
                        case Keys.Left:
                            // Any arrow moves focus from a port shape to its parent item. Enter
                            // does nothing here.
                            this.diagramControl.SelectItem(portShape.ParentItem);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Header containers share NodeId with their slave, so they are excluded here to return the
        /// node's main container. The result is null when no container matches.
        /// </summary>
        private DiagramContainer_Node GetNodeContainerById(Guid nodeId)
        {
            return this.GetScopeContainer().Items.OfType<DiagramContainer_Node>()
                .FirstOrDefault(x => x.NodeId == nodeId && !(x is DiagramContainer_Node_NonFixedHcHeader));
        }

        /// <summary>
        /// The result is null when no RE container for the next node has its port connected to the
        /// current node.
        /// </summary>
        private DiagramContainer_Node_RE GetReNodeContainerById(Guid nextNodeId, Guid currentNodeId)
        {
            return this.GetScopeContainer().Items
                .OfType<DiagramContainer_Node_RE>()
                .FirstOrDefault(x => x.NodeId == nextNodeId && x.Port.ConnectTo.Id == currentNodeId);
        }

        /// <summary>
        /// Tooltips are suppressed while a virtual connector is being drawn. Otherwise the item
        /// under the mouse is hit-tested, and module, hot-connect group and hot-connect header
        /// shapes each get their own handler. Any other hit leaves the event arguments untouched.
        /// </summary>
        private void ToolTipController_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            if (this.virtualConnectorDrawStarted)
            { return; }

            var hit_DiagramItem = this.diagramControl.CalcHitItem(e.ControlMousePosition);

            if (hit_DiagramItem is DiagramShape_Module moduleShape)
            {
                this.ToolTipController_GetActiveObjectInfo_Module(e, moduleShape);
            }
            else if (hit_DiagramItem is DiagramShape_HotConnectGroup hcGroupConnectorJoint)
            {
                this.ToolTipController_GetActiveObjectInfo_HotConnectGroup(e, hcGroupConnectorJoint);
            }
            else if (hit_DiagramItem is DiagramShape_NonFixHcHeader hcHeadershape)
            {
                // A header shape shares the group handler and passes its HcGroup, so it shows the
                // same group information as the connector joint.
                this.ToolTipController_GetActiveObjectInfo_HotConnectGroup(e, hcHeadershape, hcHeadershape.HcGroup);
            }
        }
        #endregion
    }
}
