/*
 * Dashed, transparent, non-interactive placeholder box that records which node and group role it
 * stands for.
 */
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using Obledex.Diagram.Base.NetworkView;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Interface;
using System;

namespace Obledex.Diagram.EIP.NetworkView
{
    internal sealed class DiagramShape_PreAddNode : DiagramShape
    {
        public DiagramShape_PreAddNode(Guid nodeId, DiagramContainer_NodeGroup.NodeGroupRole nodeGroupRole)
        {
            Initial();
            NodeId = nodeId;
            GroupRole = nodeGroupRole;
        }

        public Guid NodeId { get; set; }
        public DiagramContainer_NodeGroup.NodeGroupRole GroupRole { get; }

        #region Private method implement

        private void Initial()
        {
            Position = new PointFloat(0, 0);
            // Width 0 and height 23 are only starting values; DiagramContainer_PreAddNode replaces
            // them with SHAPE_PRE_ADD_NODE_WIDTH and 106 right after construction.
            Width = 0;
            Height = 23;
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
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.ForeColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            // The dashes apply to the border, which is drawn in the skin's transparent colour
            // here; setting a visible BorderColor makes the dashed outline appear.
            Appearance.BorderDashPattern = new DiagramDoubleCollection(new double[] { 5 });
        }
        #endregion
    }
}
