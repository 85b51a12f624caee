using System;
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;

namespace Obledex.Diagram.AH.DeviceView
{
    /// <summary>
    /// One of the two fiber lines (RX, TX) between the main-module slots of a main rack and its
    /// standby rack; it runs above both racks and carries the cable status.
    /// </summary>
    public sealed class DiagramConnector_CpuRedundantLine : DiagramConnector
    {
        /// <summary>How far above the slots the RX line runs; the TX line runs twice as high.</summary>
        private const float LineRise = 8f;

        public enum LineType
        {
            RX,
            TX
        }

        public enum LineStatus
        {
            Normal,
            Abnormal
        }

        public DiagramConnector_CpuRedundantLine(Guid rackId)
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

        /// <summary>The master rack the line belongs to.</summary>
        public Guid RackId { get; }

        public LineStatus FiberOpticCableStatus { get; set; }

        /// <summary>
        /// Routes the line up from the begin point, across to above the end point and down into
        /// it; RX and TX run at different heights so both stay visible.
        /// </summary>
        public void SetRedundantPointCollection(LineType lineType)
        {
            float top = Math.Min(BeginPoint.Y, EndPoint.Y) - LineRise * (lineType == LineType.RX ? 1 : 2);
            Type = ConnectorType.RightAngle;
            Points = new PointCollection(new[] { new PointFloat(BeginPoint.X, top), new PointFloat(EndPoint.X, top) });
        }
    }
}
