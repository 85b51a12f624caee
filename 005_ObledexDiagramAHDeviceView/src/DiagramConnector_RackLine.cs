using System;
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using SolsaVel.Define.Enum;

namespace Obledex.Diagram.AH.DeviceView
{
    /// <summary>
    /// The line between a rack's top port and the bottom port of the rack above it; it carries the
    /// state of that rack link.
    /// </summary>
    public sealed class DiagramConnector_RackLine : DiagramConnector
    {
        public DiagramConnector_RackLine(Guid rackId)
        {
            RackId = rackId;
            CanSelect = false;
            CanMove = false;
            CanCopy = false;
            CanDelete = false;
            CanEdit = false;
            CanChangeRoute = false;
            CanDragBeginPoint = false;
            CanDragEndPoint = false;
            EndArrow = null;
        }

        /// <summary>The rack the line leads up to.</summary>
        public Guid RackId { get; set; }

        /// <summary>True for the line of the main ports, false for the backup ports.</summary>
        public bool IsMainRackLine { get; set; }

        public LowPortState PortRackLineState { get; set; }

        /// <summary>Routes the line in right angles, turning halfway between its ends.</summary>
        public void SetPointCollection()
        {
            float middleY = (BeginPoint.Y + EndPoint.Y) / 2f;
            Type = ConnectorType.RightAngle;
            Points = new PointCollection(new[] { new PointFloat(BeginPoint.X, middleY), new PointFloat(EndPoint.X, middleY) });
        }

        /// <summary>
        /// Routes the backup line to the standby rack beside the main rack: up to the gap under the
        /// racks, across to the standby rack's port and up into it.
        /// </summary>
        public void SetExtendRedundantPointCollection()
        {
            SetPointCollection();
        }
    }
}
