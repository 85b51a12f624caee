/*
 * Moves the diagram's selection from block to block with the arrow keys and Return, and supplies
 * hover tooltip content for diagram shapes. KeyBoardFocusNextBlock decides where to go from the
 * type of the focused item: master, RE, non-fixed HC header, ordinary node, module shape or port
 * shape. Port links and on-canvas position pick the target, and every move ends in a
 * diagramControl.SelectItem call. GetNodeContainerById and GetReNodeContainerById look up targets
 * among the scope container's items. ToolTipController_GetActiveObjectInfo hit-tests the mouse
 * position and hands the shape found to a type-specific tooltip builder.
 */
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent;
using PelreLin.DranoVel.Network.EtherCAT;
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using Keys = System.Windows.Forms.Keys;
using MoreLinq;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{
    using System;
    using System.Linq;
    using System.Windows.Forms;
    using Obledex.Diagram.Base.NetworkView;
    using Obledex.Diagram.Shared;
    using SolsaVel.Common.CustomUI;
    using SolsaVel.Common.Interface;
    using SolsaVel.Common.Logger;
    using SolsaVel.Common.Utility;
    using SolsaVel.DescriptionFile.Manager;
    using SolsaVel.DescriptionFile.Structure;
    using SolsaVel.Language;
    using SolsaVel.Network;
    using SolsaVel.Network.Structure.Node;

    /// <summary>
    /// EtherCAT計畫深度下的Diagram的介面
    /// </summary>
    /// <seealso cref="Delta.Diagram.Base.NetworkView.NetworkViewBase" />
    public sealed partial class UserControl_ECAT_NetworkView : NetworkViewBase, ICaption
    {
        /// <summary>
        /// 鍵盤焦點移動到下個積木
        /// </summary>
        /// <param name="diagramContainer">當前焦點的積木</param>
        /// <param name="direction">鍵盤上下左右方向</param>
        private void KeyBoardFocusNextBlock(DiagramItem diagramContainer, Keys direction)
        {
            // 向子層級移動
            void FocusNextNodeContainer(DiagramContainer_Node v, SolsaVel.ProjectFile.V0008.Port port)
            {
                // Finds the entry for the requested port in the node's port list; when that port
                // is linked, the jump follows the link to the neighbouring node.
                var p = v.NodeInfo.Ports.FirstOrDefault(x => x.Port == port);
                if (p.ConnectTo != null)
                {
                    // An RE container is tried first because several may share the next node's id;
                    // only the one whose own port links back to the current node is the right
                    // mirror of this link.
                    var nextNodeContainerRE = this.GetReNodeContainerById(p.ConnectTo.Node.Id, v.NodeId);
                    if (nextNodeContainerRE != null)
                    {
                        this.diagramControl.SelectItem(nextNodeContainerRE);
                        return;
                    }

                    // With no matching RE container, fall back to the regular container of the
                    // linked node; if neither exists the selection stays where it is.
                    var nextNodeContainer = this.GetNodeContainerById(p.ConnectTo.Node.Id);
                    if (nextNodeContainer != null)
                    {
                        this.diagramControl.SelectItem(nextNodeContainer);
                    }
                }
                else if (port == SolsaVel.ProjectFile.V0008.Port.A)
                {
                    // An unlinked port A means there is no upstream node, so Left goes to this
                    // node's non-fixed HC header if it has one, otherwise to the first master
                    // container.
                    var scopeContainer = this.GetScopeContainer().Items.OfType<DiagramContainer_Node_NonFixedHcHeader>().FirstOrDefault(x => x.NodeId == v.NodeId);
                    if (scopeContainer != null)
                    {
                        this.diagramControl.SelectItem(scopeContainer);
                    }
                    else
                    {
                        this.diagramControl.SelectItem(this.GetScopeContainer().Items.OfType<DiagramContainer_Node_Master>().FirstOrDefault());
                    }
                }
            }

            // Nothing is focused, so there is no starting point to move from.
            if (diagramContainer == null)
            {
                return;
            }

            // Only the four arrow keys and Return are handled; any other key leaves the selection
            // unchanged.
            if (direction != Keys.Right && direction != Keys.Left && direction != Keys.Up && direction != Keys.Down && direction != Keys.Return)
            {
                return;
            }

            // The branches form one if/else chain, so the specific container types are tested
            // before the general DiagramContainer_Node branch and an item matching an earlier
            // pattern never reaches a later one.
            if (diagramContainer is DiagramContainer_Node_Master nodeMasterContainer)
            {
                if (direction == Keys.Right)
                {
                    // 因為是EMG目前只做第一個Slave面板
                    var nodeId = nodeMasterContainer.GetFirstSlaveNodeId();
                    // A master with no slave yields no id, and Right then does nothing.
                    if (nodeId.HasValue)
                    {
                        var nodeContainer = this.GetNodeContainerById(nodeId.Value);
                        if (nodeContainer != null)
                        {
                            this.diagramControl.SelectItem(nodeContainer);
                        }
                    }
                }
            }
            else if (diagramContainer is DiagramContainer_Node_RE nodeRtcContainer)
            {
                // Right follows the port this RE container stands for, using the same link lookup
                // as ordinary nodes.
                if (direction == Keys.Right)
                {
                    FocusNextNodeContainer(nodeRtcContainer, nodeRtcContainer.Port.Port);
                }
                else if (direction == Keys.Return)
                {
                    // Return jumps from the RE container to the real container of the same node,
                    // scrolling only as far as needed to show it before selecting it.
                    var nodeContainer = this.GetNodeContainerById(nodeRtcContainer.NodeId);
                    if (nodeContainer != null)
                    {
                        this.diagramControl.BringItemsIntoView(new[] { nodeContainer }, BringIntoViewMode.MinimalNeeded);
                        this.diagramControl.SelectItem(nodeContainer);
                    }
                }
            }
            else if (diagramContainer is DiagramContainer_Node_NonFixedHcHeader nonFixedHcHeaderContainer)
            {
                if (direction == Keys.Right)
                {
                    // Right on a header goes to the slave container with the same NodeId; header
                    // and slave share that id.
                    var scopeContainer = this.GetScopeContainer().Items.OfType<DiagramContainer_Node_Slave>().FirstOrDefault(x => x.NodeId == nonFixedHcHeaderContainer.NodeId);
                    if (scopeContainer != null)
                    {
                        this.diagramControl.SelectItem(scopeContainer);
                    }
                }
            }
            else if (diagramContainer is DiagramContainer_Node currentNodeContainer)
            {
                // Only the last three port positions are used here; the first tuple element is
                // discarded.
                var (_, portPosition1, portPosition2, portPosition3) = DiagramPortHelper.GetPosition(currentNodeContainer.NodeInfo);
                if (direction == Keys.Right)
                {
                    // Right takes the first of ports B, C, D (checked in that order) whose
                    // position is Right_Center; if none is there, Right does nothing.
                    if (portPosition1 == DiagramPortHelper.PortPosition.Right_Center)
                    {
                        FocusNextNodeContainer(currentNodeContainer, SolsaVel.ProjectFile.V0008.Port.B);
                    }
                    else if (portPosition2 == DiagramPortHelper.PortPosition.Right_Center)
                    {
                        FocusNextNodeContainer(currentNodeContainer, SolsaVel.ProjectFile.V0008.Port.C);
                    }
                    else if (portPosition3 == DiagramPortHelper.PortPosition.Right_Center)
                    {
                        FocusNextNodeContainer(currentNodeContainer, SolsaVel.ProjectFile.V0008.Port.D);
                    }
                }
                else if (direction == Keys.Left)
                {
                    // Left always follows port A, the link back toward the previous node.
                    FocusNextNodeContainer(currentNodeContainer, SolsaVel.ProjectFile.V0008.Port.A);
                }
                else if (direction == Keys.Up)
                {
                    // Only nodes strictly above are candidates, so nodes on the same row are
                    // excluded. MoreLinq's MinBy keeps all ties: first every node at the smallest
                    // vertical gap, then of those the smallest horizontal gap. Example: current at
                    // (X=50, Y=100), A(10,40), B(70,40), C(50,20) give gaps 60, 60, 80, so A and B
                    // remain; horizontal gaps 40 and 20 leave B.
                    var closestNode = this.GetScopeContainer().Items.OfType<DiagramContainer_Node>()
                        .Where(x => currentNodeContainer.Y - x.Y > 0).MinBy(x => currentNodeContainer.Y - x.Y).MinBy(x => Math.Abs(currentNodeContainer.X - x.X)).FirstOrDefault();
                    if (closestNode != null)
                    {
                        this.diagramControl.SelectItem(closestNode);
                    }
                }
                else if (direction == Keys.Down)
                {
                    // Mirror of the Up search: only nodes strictly below count, nearest row first,
                    // then the closest X.
                    var closestNode = this.GetScopeContainer().Items.OfType<DiagramContainer_Node>()
                        .Where(x => x.Y - currentNodeContainer.Y > 0).MinBy(x => x.Y - currentNodeContainer.Y).MinBy(x => Math.Abs(currentNodeContainer.X - x.X)).FirstOrDefault();
                    if (closestNode != null)
                    {
                        this.diagramControl.SelectItem(closestNode);
                    }
                }
            }
            else if (diagramContainer is DiagramShape diagramShapeNodeContainer && diagramShapeNodeContainer.ParentItem is DiagramContainer_Module moduleContainer)
            {
                // A module shape has no row position of its own among the nodes, so Up and Down
                // measure from the slave container that owns the module (same NodeId).
                var nodeContainer = this.GetScopeContainer().Items.OfType<DiagramContainer_Node_Slave>().FirstOrDefault(x => x.NodeId == moduleContainer.NodeId);
                if (direction == Keys.Up)
                {
                    var closestNode = this.GetScopeContainer().Items.OfType<DiagramContainer_Node>()
                        .Where(x => nodeContainer.Y - x.Y > 0).MinBy(x => nodeContainer.Y - x.Y).MinBy(x => Math.Abs(nodeContainer.X - x.X)).FirstOrDefault();
                    if (closestNode != null)
                    {
                        this.diagramControl.SelectItem(closestNode);
                    }
                }
                else if (direction == Keys.Down)
                {
                    var closestNode = this.GetScopeContainer().Items.OfType<DiagramContainer_Node>()
                        .Where(x => x.Y - nodeContainer.Y > 0).MinBy(x => x.Y - nodeContainer.Y).MinBy(x => Math.Abs(nodeContainer.X - x.X)).FirstOrDefault();
                    if (closestNode != null)
                    {
                        this.diagramControl.SelectItem(closestNode);
                    }
                }
                else if (direction == Keys.Right)
                {
                    // The module's parent must be a DiagramContainer_ModuleArea; the direct cast
                    // throws otherwise. When there is no next module, Right returns to the owning
                    // slave node.
                    var nextModule = ((DiagramContainer_ModuleArea)moduleContainer.ParentItem).GetNextIndexModule(moduleContainer.ModuleIndex);
                    if (nextModule != null)
                    {
                        this.diagramControl.SelectItem(nextModule);
                    }
                    else
                    {
                        this.diagramControl.SelectItem(nodeContainer);
                    }
                }
                else if (direction == Keys.Left)
                {
                    // Left steps back by module index and likewise falls back to the owning slave
                    // node at the first module.
                    var previousModule = ((DiagramContainer_ModuleArea)moduleContainer.ParentItem).GetPreviousIndexModule(moduleContainer.ModuleIndex);
                    if (previousModule != null)
                    {
                        this.diagramControl.SelectItem(previousModule);
                    }
                    else
                    {
                        this.diagramControl.SelectItem(nodeContainer);
                    }
                }
            }
            else if (diagramContainer is DiagramShape_Port diagramShapePortContainer)
            {
                // Any arrow key on a port shape selects the shape's parent item; Return does
                // nothing here.
                if (direction is Keys.Right or Keys.Left or Keys.Up or Keys.Down)
                {
                    this.diagramControl.SelectItem(diagramShapePortContainer.ParentItem);
                }
            }
        }

        /// <summary>
        /// Gets the node container by identifier.
        /// </summary>
        /// <param name="nodeId">The node identifier.</param>
        /// <returns>DiagramContainer_Node.</returns>
        private DiagramContainer_Node GetNodeContainerById(Guid nodeId)
        {
            // Only direct items of the scope container are searched.
            var containers = this.GetScopeContainer().Items.OfType<DiagramContainer_Node>();
            // Headers are skipped because a non-fixed HC header carries the same NodeId as its
            // node, and the caller needs the node's own container.
            return containers.FirstOrDefault(x => x.NodeId == nodeId && x is not DiagramContainer_Node_NonFixedHcHeader);
        }

        /// <summary>
        /// Gets the re node container by identifier.
        /// </summary>
        /// <param name="nextNodeId">The next node identifier.</param>
        /// <param name="currentNodeId">The current node identifier.</param>
        /// <returns>DiagramContainer_Node_RE.</returns>
        private DiagramContainer_Node_RE GetReNodeContainerById(Guid nextNodeId, Guid currentNodeId)
        {
            var containers = this.GetScopeContainer().Items.OfType<DiagramContainer_Node_RE>();
            // Matches on both ends of the link: the container must represent nextNodeId and its
            // port must point back at currentNodeId, which tells apart several RE containers of
            // one node.
            return containers.FirstOrDefault(x => x.NodeId == nextNodeId && x.Port.ConnectTo.Id == currentNodeId);
        }

        /// <summary>
        /// 取得Diagram的ToolTipController的提示顯示內容
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ToolTipControllerGetActiveObjectInfoEventArgs"/> instance containing the event data.</param>
        private void ToolTipController_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            // While a virtual connector is being drawn, no tooltip is produced, so none gets in
            // the way of the drag.
            if (this.virtualConnectorDrawStarted)
                return;

            // Hit-tests the diagram item under the mouse; that item's type decides which tooltip
            // builder runs.
            var item = this.diagramControl.CalcHitItem(e.ControlMousePosition);

            // Items of any other type, or no item at all, leave e.Info untouched, so no tooltip
            // content is supplied for them.
            switch (item)
            {
                case DiagramShape_Module module:
                    this.ToolTipController_GetActiveObjectInfo_Module(e, module);
                    break;
                case DiagramShape_HotConnectGroup shapeHotConnectGroup:
                    this.ToolTipController_GetActiveObjectInfo_HotConnectGroup(e, shapeHotConnectGroup);
                    break;
                case DiagramShape_NonFixHcHeader shapeNonFixedHcHeader:
                    // A non-fixed HC header shape reuses the hot-connect group tooltip and passes
                    // its own HcGroup in explicitly.
                    this.ToolTipController_GetActiveObjectInfo_HotConnectGroup(e, shapeNonFixedHcHeader, shapeNonFixedHcHeader.HcGroup);
                    break;
                case DiagramImage_Icon image:
                    {
                        // An icon inside a node shows the module-style tooltip built from that
                        // node's NodeInfo; the node container is found by walking up to the first
                        // selectable parent that is a DiagramContainer_Node.
                        if (this.GetFirstSelectableParentItem(image, x => x is DiagramContainer_Node) is DiagramContainer_Node nodeContainer)
                        {
                            this.ToolTipController_GetActiveObjectInfo_Module(e, image, nodeContainer.NodeInfo);
                        }
                        else
                        {
                            // With no owning node container, the tooltip text is simply the icon's
                            // ErrorMessage, keyed to the icon object.
                            var info = new ToolTipControlInfo(image, image.ErrorMessage);
                            e.Info = info;
                            break;
                        }

                        break;
                    }
            }
        }
    }
}
