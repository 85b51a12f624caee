/*
 * An invisible port marker for a rack, identified by node, rack and port type. Its single
 * connection point sits at its center, so connectors meet the middle of the marker. It is 6 by 12,
 * or 3 by 12 for a backup rack.
 */
using SolsaVel.Common.CustomUI.Appearance;
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using System;

namespace Obledex.Diagram.AH.DeviceView
{
    public sealed class DiagramShape_EntityRackPort : DiagramShape
    {
        public DiagramShape_EntityRackPort(Guid? nodeId, Guid? rackId, DiagramContainer_EntityRackArea.RackPort portType,bool isBackupRack = false)
        {
            Initial();
            NodeId = nodeId;
            RackId = rackId;
            RackPortType = portType;
            SetShapeSize(isBackupRack);
        }

        public Guid? NodeId { get; set; }
        public Guid? RackId { get; set; }
        public DiagramContainer_EntityRackArea.RackPort RackPortType { get; set; }
        /// <summary>
        /// Width and minimum width change together, so the shape cannot be narrower than its set
        /// size; calling again with the other flag switches between the normal and backup widths.
        /// </summary>
        public void SetShapeSize(bool isBackupRack = false)
        {
            if(!isBackupRack)
            {
                Width = 6;
                MinWidth = 6;
                Height = 12;
                MinHeight = 12;
            }
            else
            {
                Width = 3;
                MinWidth = 3;
                Height = 12;
                MinHeight = 12;
            }
        }

        private void Initial()
        {
            // These 6 by 12 sizes are defaults that SetShapeSize, run right after this in the
            // constructor, keeps or narrows.
            Position = new PointFloat(0f, 0f);
            Width = 6;
            Height = 12;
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
            Appearance.BorderSize = 0;
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.ForeColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;

            // 0.5表示叢繪製圖標的中心點
            ConnectionPoints = new PointCollection(new PointFloat[] { new PointFloat(0.5f, 0.5f) });

        }
    }
}
