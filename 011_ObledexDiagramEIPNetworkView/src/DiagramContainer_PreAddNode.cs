/*
 * Wraps a fixed-size, transparent placeholder slot for a node that can show a single marker image
 * above itself. For any group role other than Parent, the constructor adds one placeholder shape
 * sized to fill the area inside the padding. For Parent the container stays empty and
 * GetPreAddNode returns null. AddArrowOnTopMiddle places at most one marker until ResetArrow
 * removes it.
 */
using Obledex.Diagram.EIP.NetworkView.Properties;
using DevExpress.XtraDiagram;
using System;

namespace Obledex.Diagram.EIP.NetworkView
{
    internal sealed class DiagramContainer_PreAddNode : DiagramContainer
    {
        private DiagramImage _arrow;
        private DiagramShape_PreAddNode _preAddNode;

        public DiagramContainer_PreAddNode(Guid nodeId, DiagramContainer_NodeGroup.NodeGroupRole nodeGroupRole)
        {
            Initial();
            NodeId = nodeId;
            GroupRole = nodeGroupRole;

            if (GroupRole != DiagramContainer_NodeGroup.NodeGroupRole.Parent)
            {
                _preAddNode = new DiagramShape_PreAddNode(NodeId, GroupRole)
                {
                    Width = DiagramParameters.SHAPE_PRE_ADD_NODE_WIDTH,
                    Height = 106
                };
                Items.Add(_preAddNode);
            }
        }

        public Guid NodeId { get; set; }
        public DiagramContainer_NodeGroup.NodeGroupRole GroupRole { get; }

        #region public method implement

        /// <summary>
        /// The marker is created only once: later calls, even with a different item or isSwap, are
        /// ignored until ResetArrow clears it. X centres the 16-wide image on the item, so an item
        /// at X 40 with width 100 gives 40 + 50 - 8 = 82, spanning 82 to 98 around the centre 90.
        /// </summary>
        public void AddArrowOnTopMiddle(DiagramItem item, bool isSwap = false)
        {
            if (_arrow == null)
            {
                _arrow = new DiagramImage
                {
                    Image = isSwap ? Resources.swap_32x32 : Resources.red_down_arrow_32x32,
                    X = item.X + item.Width / 2 - 8,
                    Height = 16,
                    Width = 16,
                    MinSize = new System.Drawing.SizeF(1, 1)
                };
                // Y = -16 - 5 = -21 puts the marker above the container's top edge; it stays
                // visible because Initial turns off ClipItemsToBounds.
                _arrow.Y = -_arrow.Height + -5f;
                Items.Add(_arrow);
            }
        }

        public void ResetArrow()
        {
            if (_arrow != null)
            {
                Items.Remove(_arrow);
                _arrow = null;
            }
        }

        #endregion

        internal DiagramShape_PreAddNode GetPreAddNode()
        {
            return _preAddNode;
        }

        #region private method implement

        private void Initial()
        {
            Padding = new System.Windows.Forms.Padding(DiagramParameters.PADDING_SIZE);
            // The size is the inner shape's box (SHAPE_PRE_ADD_NODE_WIDTH wide, 106 high) plus
            // PADDING_SIZE on each side, so the two must change together.
            Width = DiagramParameters.SHAPE_PRE_ADD_NODE_WIDTH + 2 * DiagramParameters.PADDING_SIZE;
            Height = 106 + 2 * DiagramParameters.PADDING_SIZE;
            MinWidth = 6;
            MinHeight = 12;
            CanCopy = false;
            CanDelete = false;
            CanEdit = false;
            CanResize = false;
            CanRotate = false;
            CanMove = false;
            CanSelect = false;
            CanDelete = false;
            CanAttachConnectorBeginPoint = false;
            CanAttachConnectorEndPoint = false;
            Appearance.BorderSize = DiagramParameters.BORDER_SIZE;
            Appearance.BackColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.ForeColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.TRANSPARENT;
            ClipItemsToBounds = false;
            Appearance.BorderColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.TRANSPARENT;
        }
        #endregion
    }
}
