/*
 * Lays out the master group of an EtherNet/IP network diagram as a horizontal row of node
 * containers. `Redraw` replaces every existing node container with a single one built for the
 * network's master node, then calls `Alignment`. `AddNodeContainer` appends a node to the right of
 * the current rightmost one and gives it the next index. `Alignment` re-places nodes by index and
 * sizes the group to fit them, falling back to a minimum size when it is empty. `Move` is empty
 * here, so index reordering has no effect in this group.
 */
namespace Obledex.Diagram.EIP.NetworkView
{
    using System;
    using System.Linq;
    using System.Windows.Forms;
    using DevExpress.XtraDiagram;
    using SolsaVel.Network.EtherNetIP;
    using MoreLinq;

    /// <summary>
    /// The diagram container master node.
    /// </summary>
    internal sealed class DiagramContainer_NodeGroup_Master : DiagramContainer_NodeGroup
    {
        /// <summary>
        /// The HEIGHT variable.
        /// </summary>
        private static readonly int HEIGHT = 147 + DiagramContainer_Module.LOGIC_PORT_AREA_HEIGHT + (2 * DiagramParameters.PADDING_SIZE);

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagramContainer_NodeGroup_Master"/> class.
        /// </summary>
        /// <param name="network">The network.</param>
        public DiagramContainer_NodeGroup_Master(Network network)
            : base(network, NodeGroupRole.Master)
        {
            Initial();
        }

        /// <summary>
        /// Redraws this instance.
        /// </summary>
        public override void Redraw()
        {
            // Removes previous node containers through the owning diagram; when the group is not
            // in a diagram, the null-conditional call skips removal.
            this.GetDiagram()?.DeleteItems(this.Items.OfType<DiagramContainer_Node>());

            // Only the master node is shown, tagged with this group's role.
            this.AddNodeContainer(new DiagramContainer_Node(Network.MasterNode, GroupRole));

            this.Alignment(); // Re Align
        }

        public override void Move(int oldStartIndex, int newStartIndex)
        {
        }

        public override void AddNodeContainer(DiagramContainer_Node nodeContainer)
        {
            if (Items.OfType<DiagramContainer_Node>().Any())
            {
                // MoreLinq `MaxBy` returns every container tied for the largest X, and `First`
                // picks one as the anchor.
                var maxX = Items.OfType<DiagramContainer_Node>().MaxBy(x => x.Position.X).First();
                // Example: an anchor at X 0 with width 100 and index 0 puts the new node at X 100
                // + PADDING_SIZE with index 1.
                nodeContainer.X = maxX.X + maxX.Width + DiagramParameters.PADDING_SIZE;
                nodeContainer.Index = maxX.Index + 1;
            }
            else
            {
                // The first node starts at the left edge with index 0.
                nodeContainer.X = 0;
                nodeContainer.Index = 0;
            }

            Items.Add(nodeContainer);
        }

        public override void Alignment()
        {
            if (Items.OfType<DiagramContainer_Node>().Any())
            {
                float maxHeight = 0;
                float totalWidth = 0;
                // Sorting by `Index`, not current X, lets the index order decide left-to-right
                // placement.
                var childList = Items.OfType<DiagramContainer_Node>()
                    .OrderBy(x => x.Index)
                    .ToList();

                for (int i = 0; i < childList.Count(); i++)
                {
                    if (i == 0)
                    {
                        childList[i].X = 0;
                        totalWidth += 0;
                    }
                    else
                    {
                        // Each later node starts one padding gap after the previous node's right
                        // edge.
                        childList[i].X = childList[i - 1].X + childList[i - 1].Width + DiagramParameters.PADDING_SIZE;
                    }

                    if (maxHeight < childList[i].Height)
                    {
                        maxHeight = childList[i].Height;
                    }

                    // Width accumulates node width plus one padding per node, e.g. widths 100 and
                    // 120 with padding 10 give 240.
                    totalWidth += childList[i].Width + DiagramParameters.PADDING_SIZE;
                }

                this.Width = totalWidth;
                // Height fits the tallest node plus padding above and below.
                this.Height = maxHeight + (2 * DiagramParameters.PADDING_SIZE);
            }
            else
            {
                // With no node containers, the group falls back to the minimum group width plus
                // side padding and the fixed `HEIGHT`.
                this.Width = DiagramParameters.CONTAINER_GROUP_MIN_WIDTH + (2 * DiagramParameters.PADDING_SIZE);
                this.Height = HEIGHT;
            }
        }

        /// <summary>
        /// Intitals this instance.
        /// </summary>
        private void Initial()
        {
            // Sets the padding, an initial 200-wide size and a transparent borderless look, and
            // makes the group non-interactive. `ConnectionPoints` is null and `ClipItemsToBounds`
            // is false, so child nodes drawn past the edges stay visible.
            this.Padding = new Padding(DiagramParameters.PADDING_SIZE);
            Width = 200;
            Height = HEIGHT;
            CanResize = false;
            CanMove = false;
            this.Appearance.BackColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.TRANSPARENT;
            CanEdit = false;
            CanAddItems = false;
            CanSelect = false;
            this.ItemsCanSelect = false;
            CanDelete = false;
            this.Appearance.BorderSize = 0;
            this.Appearance.BorderColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.TRANSPARENT;
            this.CanAttachConnectorBeginPoint = false;
            this.CanAttachConnectorEndPoint = false;
            this.ConnectionPoints = null;
            this.ClipItemsToBounds = false;
        }
    }
}
