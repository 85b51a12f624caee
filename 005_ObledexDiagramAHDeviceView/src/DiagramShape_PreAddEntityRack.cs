/*
 * A placeholder shape for a rack about to be added, tied to a node and rack. It has zero width,
 * height 23, a dashed border two units wide and one connection point at its center. All of its
 * colors start transparent, so the dashed outline is not visible while they stay that way.
 */
using SolsaVel.Common.CustomUI.Appearance;
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using System;
using System.Collections.Generic;

namespace Obledex.Diagram.AH.DeviceView
{
    public sealed class DiagramShape_PreAddEntityRack : DiagramShape
    {
        public DiagramShape_PreAddEntityRack(Guid nodeId, Guid rackId)
        {
            Initial();
            NodeId = nodeId;
            RackId = rackId;
        }

        public Guid NodeId { get; set; }
        public Guid RackId { get; set; }

        private void Initial()
        {
            Position = new PointFloat(0f, 0f);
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
            Appearance.BorderSize = 2;
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.ForeColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            //虛線框
            Appearance.BorderDashPattern = new DiagramDoubleCollection(new List<double> { 5 });

            // 0.5表示叢繪製圖標的中心點
            ConnectionPoints = new PointCollection(new PointFloat[] { new PointFloat(0.5f, 0.5f) });
        }
    }
}
