/*
 * Lays out one role's row of node containers (master, scanner or adapter) inside an EtherNet/IP
 * network diagram. Redraw deletes the current node items, rebuilds them from the network's node
 * list for that role, then calls Alignment. Each node's Index is the shared ordering state:
 * AddNodeContainer appends after the rightmost node, Swap, Move and RemoveNode renumber it, and
 * Alignment turns that order into X positions and a group size. Groups other than Master also hold
 * a pre-add node at the left, and its width shifts where the first node starts.
 */
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Network.EtherNetIP.Node;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MoreLinq;
using SolsaVel.ProjectFile.V0008;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace Obledex.Diagram.EIP.NetworkView
{
    internal class DiagramContainer_NodeGroup : DiagramContainer, ISkinChangeable
    {
        /// <summary>
        /// Height used at construction and whenever the group holds no nodes: 97 plus the module's
        /// logic port area height plus padding above and below.
        /// </summary>
        private static readonly int HEIGHT = 97 + DiagramContainer_Module.LOGIC_PORT_AREA_HEIGHT + 2 * DiagramParameters.PADDING_SIZE;
        protected readonly Network Network;
        /// <summary>
        /// Created only for roles other than Master and null for Master; every place that reads its
        /// width runs only for Scanner or Adapter.
        /// </summary>
        private readonly DiagramContainer_PreAddNode _preAddNode;

        public enum NodeGroupRole
        {
            Master,
            Scanner,
            Adapter,
            // A node area that is not (yet) placed in a group.
            Unknown,
            Parent,
        }

        #region Notify

        public event System.Action Notify_AlignmentChanged;

        #endregion Notify

        #region Property

        /// <summary>
        /// 決定這個 NodeGroup 是沿存什麼資訊
        /// </summary>
        public NodeGroupRole GroupRole { get; }

        #endregion Property

        #region Constructors

        public DiagramContainer_NodeGroup(Network network, NodeGroupRole groupRole)
        {
            this.GroupRole = groupRole;
            this.Network = network;

            this.Initial();

            // 如果不是 Master，則添加 PreAddNode
            if (this.GroupRole != NodeGroupRole.Master)
            {
                // The pre-add item carries an empty Guid, so NodeId lookups never match it, and Y
                // = 0 pins it to the top of the group.
                this._preAddNode = new DiagramContainer_PreAddNode(Guid.Empty, this.GroupRole);
                this._preAddNode.Y = 0;
                this.Items.Add(this._preAddNode);
            }
        }

        #endregion Constructors

        #region Method

        /// <summary>
        /// Deletion goes through the owning diagram; when GetDiagram returns null nothing is
        /// deleted before new nodes are added.
        /// </summary>
        public virtual void Redraw()
        {
            // 先刪除所有 Node
            this.GetDiagram()?.DeleteItems(this.Items.OfType<DiagramContainer_Node>());

            // 再依類別畫新的 Node
            if (this.GroupRole == NodeGroupRole.Adapter)
            {
                foreach (var slave in this.Network.AdapterNodes)
                {
                    this.AddNodeContainer(new DiagramContainer_Node(slave, this.GroupRole));
                }
            }
            else if (this.GroupRole == NodeGroupRole.Scanner)
            {
                foreach (var slave in this.Network.ScannerNodes)
                {
                    this.AddNodeContainer(new DiagramContainer_Node(slave, this.GroupRole));
                }
            }
            else
            {
                // Every role other than Adapter or Scanner, including Unknown and Parent, draws
                // the single master node here.
                this.AddNodeContainer(new DiagramContainer_Node(this.Network.MasterNode, this.GroupRole));
            }

            // Positions set while adding are provisional; Alignment recomputes them by Index and
            // resizes the group once all nodes exist.
            this.Alignment();
        }

        /// <summary>
        /// Only the two Index values are exchanged, so nothing moves on screen until Alignment
        /// runs; both ids must be present in the group.
        /// </summary>
        public void Swap(Guid aNodeId, Guid bNodeId)
        {
            var aNode = this.Items.OfType<DiagramContainer_Node>().FirstOrDefault(x => x.NodeId == aNodeId);
            var bNode = this.Items.OfType<DiagramContainer_Node>().FirstOrDefault(x => x.NodeId == bNodeId);

            float aIndex = aNode.Index;
            aNode.Index = bNode.Index;
            bNode.Index = aIndex;
        }

        /// <summary>
        /// Moves the node at oldStartIndex to newStartIndex and shifts the nodes in between by one.
        /// Example: indexes 0..4, Move(3, 1) collects 1..3, sets node 3 to 0, sorts and renumbers
        /// from 1, giving old3=1, old1=2, old2=3.
        /// </summary>
        public virtual void Move(int oldStartIndex, int newStartIndex)
        {
            if (oldStartIndex > newStartIndex)
            {
                List<DiagramContainer_Node> moveNodeContainers = this.Items.OfType<DiagramContainer_Node>().Where(x => x.Index <= oldStartIndex && x.Index >= newStartIndex).ToList();
                // Setting the moved node one below the range makes it sort first before
                // renumbering; a node must hold oldStartIndex or this line throws.
                moveNodeContainers.FirstOrDefault(x => x.Index == oldStartIndex).Index = newStartIndex - 1;

                List<DiagramContainer_Node> sortedMoveNodeContainers = moveNodeContainers.OrderBy(x => x.Index).ToList();

                int index = newStartIndex;
                foreach (var nodeContainer in sortedMoveNodeContainers)
                {
                    nodeContainer.Index = index++;
                }
            }
            else
            {
                List<DiagramContainer_Node> moveNodeContainers = this.Items.OfType<DiagramContainer_Node>().Where(x => x.Index <= newStartIndex && x.Index >= oldStartIndex).ToList();
                // Moving forward, e.g. Move(1, 3): node 1 becomes 4, so sorting gives old2, old3,
                // old1, renumbered to 1, 2, 3 starting from oldStartIndex, the lowest index in the
                // range.
                moveNodeContainers.FirstOrDefault(x => x.Index == oldStartIndex).Index = newStartIndex + 1;

                List<DiagramContainer_Node> sortMoveNodeContainers = moveNodeContainers.OrderBy(x => x.Index).ToList();

                int index = oldStartIndex;
                foreach (var nodeContainer in sortMoveNodeContainers)
                {
                    nodeContainer.Index = index++;
                }
            }
        }

        /// <summary>
        /// An unknown id leaves the group unchanged.
        /// </summary>
        public void RedrawNode(Guid nodeId)
        {
            var nodeContainer = this.GetNodeContainer(nodeId);

            nodeContainer?.Redraw();
        }

        public void RedrawPartialRtuNode(Guid nodeId)
        {
            var nodeContainer = this.GetNodeContainer(nodeId);

            nodeContainer?.RedrawPartialRtu();
        }

        /// <summary>
        /// Returns null when no node has that index.
        /// </summary>
        public DiagramContainer_Node GetNodeContainerByIndex(int index)
        {
            return this.Items.OfType<DiagramContainer_Node>().FirstOrDefault(x => x.Index == index);
        }

        public DiagramContainer_Node GetNodeContainer(Guid nodeId)
        {
            return this.Items.OfType<DiagramContainer_Node>().FirstOrDefault(x => x.NodeId == nodeId);
        }

        public IEnumerable<DiagramContainer_Node> GetAllNodeContainer()
        {
            return this.Items.OfType<DiagramContainer_Node>();
        }

        public virtual void AddNodeContainer(DiagramContainer_Node nodeContainer)
        {
            // 根據現有的 NodeContainer，決定 NodeContainer 的 X 座標
            if (this.Items.OfType<DiagramContainer_Node>().Any())
            {
                // MaxBy from MoreLinq yields every item sharing the largest X; First takes one.
                // The new node goes right of it, e.g. rightmost X 100 and width 80 gives X = 180
                // plus padding, and takes the next index.
                var lastNode = this.Items.OfType<DiagramContainer_Node>().MaxBy(x => x.Position.X).First();

                nodeContainer.X = lastNode.X + lastNode.Width + DiagramParameters.PADDING_SIZE;
                nodeContainer.Index = lastNode.Index + 1;
            }
            else
            {
                // For the first node only Scanner and Adapter get an X offset past the pre-add
                // node; other roles keep the node's own X.
                if (this.GroupRole == NodeGroupRole.Scanner)
                {
                    nodeContainer.X = this._preAddNode.Width + DiagramParameters.PADDING_SIZE;
                }
                else if (this.GroupRole == NodeGroupRole.Adapter)
                {
                    nodeContainer.X = this._preAddNode.Width + DiagramParameters.CONTAINER_GROUP_OFFSET + DiagramParameters.PADDING_SIZE;
                }

                nodeContainer.Index = 0;
            }

            // 解決 NodeContainer 的 Y 座標，則交由 NodeContainer 自行設定
            this.Items.Add(nodeContainer);
        }

        /// <summary>
        /// The list is copied first because removing from Items while enumerating it would change
        /// the collection; unlike RemoveNode, removed items are not disposed here.
        /// </summary>
        public void RemoveAllNodes()
        {
            var allNodes = this.Items.OfType<DiagramContainer_Node>().ToList();

            foreach (var item in allNodes)
            {
                this.Items.Remove(item);
            }
        }

        public void RemoveNode(Guid nodeId)
        {
            var nodeContainer = this.Items.OfType<DiagramContainer_Node>().FirstOrDefault(x => x.NodeId == nodeId);

            if (nodeContainer != null)
            {
                this.Items.Remove(nodeContainer);
                nodeContainer.Dispose();
                nodeContainer = null;

                // 重新命名其它 NodeContainer 的 Index
                List<DiagramContainer_Node> restNodes = this.Items.OfType<DiagramContainer_Node>().OrderBy(x => x.Index).ToList();
                for (int i = 0; i < restNodes.Count(); i++)
                {
                    restNodes[i].Index = i;
                }
            }
        }

        public void SendNotifyAlignment()
        {
            // Invoke has no null check, so a handler must be subscribed before this is called.
            Notify_AlignmentChanged.Invoke();
        }

        /// <summary>
        /// Positions nodes left to right by Index and sizes the group to fit them; with no nodes it
        /// falls back to fixed dimensions.
        /// </summary>
        public virtual void Alignment()
        {
            if (this.Items.OfType<DiagramContainer_Node>().Any())
            {
                float containerHeitht = 0;
                float containerWidth = 0;
                List<DiagramContainer_Node> sortedNodes = this.Items.OfType<DiagramContainer_Node>().OrderBy(x => x.Index).ToList();

                for (int i = 0; i < sortedNodes.Count(); i++)
                {
                    if (i == 0)
                    {
                        // Only Scanner and Adapter shift the first node past the pre-add node; for
                        // other roles it keeps its current X and adds nothing extra to the width.
                        if (this.GroupRole == NodeGroupRole.Scanner)
                        {
                            sortedNodes[i].X = this._preAddNode.Width + DiagramParameters.PADDING_SIZE;
                            containerWidth += this._preAddNode.Width + DiagramParameters.PADDING_SIZE;
                        }
                        else if (this.GroupRole == NodeGroupRole.Adapter)
                        {
                            sortedNodes[i].X = this._preAddNode.Width + DiagramParameters.CONTAINER_GROUP_OFFSET + DiagramParameters.PADDING_SIZE;
                            // The adapter's width allowance uses NETWORKNAME_OFFSET here while its
                            // X uses PADDING_SIZE.
                            containerWidth += this._preAddNode.Width + DiagramParameters.CONTAINER_GROUP_OFFSET + DiagramParameters.NETWORKNAME_OFFSET;
                        }
                    }
                    else
                    {
                        // Each later node starts at the previous node's right edge plus padding,
                        // so widths set before this call decide the spacing.
                        sortedNodes[i].X = sortedNodes[i - 1].X + sortedNodes[i - 1].Width + DiagramParameters.PADDING_SIZE;
                    }

                    // The group height follows the tallest node.
                    if (containerHeitht < sortedNodes[i].Height)
                    {
                        containerHeitht = sortedNodes[i].Height;
                    }

                    containerWidth += sortedNodes[i].Width + DiagramParameters.PADDING_SIZE;
                }

                // Width never drops below CONTAINER_GROUP_MIN_WIDTH.
                if (containerWidth > DiagramParameters.CONTAINER_GROUP_MIN_WIDTH)
                {
                    this.Width = containerWidth;
                }
                else
                {
                    this.Width = DiagramParameters.CONTAINER_GROUP_MIN_WIDTH;
                }

                this.Height = containerHeitht + 2 * DiagramParameters.PADDING_SIZE;
            }
            else
            {
                // An empty group gets the minimum width plus padding on both sides and the fixed
                // HEIGHT.
                this.Width = DiagramParameters.CONTAINER_GROUP_MIN_WIDTH + 2 * DiagramParameters.PADDING_SIZE;
                this.Height = HEIGHT;
            }

            if (this.GroupRole == NodeGroupRole.Adapter)
            {
                // Keeps the adapter's pre-add node at the same offset that the first adapter
                // node's X includes.
                this._preAddNode.X = DiagramParameters.CONTAINER_GROUP_OFFSET;
            }
        }

        public void ChangeSkin()
        {
            // Passes the skin change to every child item that implements ISkinChangeable.
            foreach (var nodeContainer in this.Items.OfType<ISkinChangeable>())
            {
                nodeContainer.ChangeSkin();
            }
        }

        #endregion Method

        #region Private

        /// <summary>
        /// Sets up a fixed, non-selectable, non-editable group with a transparent, borderless
        /// frame; its starting width adds one padding, while Alignment's empty width adds two.
        /// </summary>
        private void Initial()
        {
            this.Padding = new Padding(DiagramParameters.PADDING_SIZE);

            this.Width = DiagramParameters.CONTAINER_GROUP_MIN_WIDTH + DiagramParameters.PADDING_SIZE;
            this.Height = HEIGHT;

            this.CanResize = false;
            this.CanMove = false;
            this.Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;

            this.CanEdit = false;

            this.CanAddItems = false;

            this.CanSelect = false;
            this.ItemsCanSelect = false;
            this.CanDelete = false;
            this.Appearance.BorderSize = 0;
            this.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;

            this.CanAttachConnectorBeginPoint = false;
            this.CanAttachConnectorEndPoint = false;
            // With no connection points, and attach flags off, connectors cannot attach to the
            // group itself.
            this.ConnectionPoints = null;

            // Child items may draw past the group's bounds instead of being clipped.
            this.ClipItemsToBounds = false;
        }

        #endregion Private
    }
}
