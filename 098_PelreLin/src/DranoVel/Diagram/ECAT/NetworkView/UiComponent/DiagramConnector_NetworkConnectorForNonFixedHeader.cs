// Adapted from 009 (./UiComponent/DiagramConnector_NetworkConnectorForNonFixedHeader.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using DevExpress.Diagram.Core;
using DevExpress.XtraDiagram;
using System;
using System.Drawing;
using static DevExpress.Utils.Svg.CommonSvgImages;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
    /// <summary>
    /// Line from a non-fixed header shape to a port. Users may select, delete and reroute it, but
    /// cannot move, detach or drag its end points.
    /// </summary>
    class DiagramConnector_NetworkConnectorForNonFixedHeader : DiagramConnector
    {
        public DiagramConnector_NetworkConnectorForNonFixedHeader(
            Guid id,
            DiagramShape_NonFixHcHeader startHeader,
            DiagramShape_Port endPort
            )
        {
            // Defaults are applied before the id and ends, so the constructor arguments are never
            // overwritten.
            Intital();
            Id = id;
            // Each connector gets its own selection layer instance.
            SelectionLayer = Obledex.Diagram.Base.NetworkView.UniqueSelectionLayer.NewInstance;
            StartHeader = startHeader;
            EndPort = endPort;
        }
        public Guid Id { get; }
        public DiagramShape_NonFixHcHeader StartHeader { get; set; }
        public DiagramShape_Port EndPort { get; set; }

        /// <summary>
        /// Always null, so the line ends without an arrowhead.
        /// </summary>
        public override ArrowDescription EndArrow
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Dashed means gray with a 7-on, 3-off pattern. Solid clears the pattern and reads the
        /// skin colour at the time of the call.
        /// </summary>
        public void SetDashConnector(bool isDash)
        {
            if (isDash)
            {
                this.Appearance.BorderDashPattern = new DiagramDoubleCollection(new[] { 7.0, 3.0 });
                Appearance.BorderColor = Color.Gray;
            }
            else
            {
                this.Appearance.BorderDashPattern = null;
                Appearance.BorderColor = AutoColorDefine.FromSkin.ECAT_MII_COLOR;
            }
        }

        private void Intital()
        {
            CanCopy = false;
            CanEdit = false;
            CanResize = false;
            CanRotate = false;
            CanMove = false;
            CanSelect = true;
            CanDelete = true;
            CanChangeRoute = true;
            CanAttachConnectorBeginPoint = false;
            CanAttachConnectorEndPoint = false;
            CanDragEndPoint = false;
            CanDragBeginPoint = false;
            CanDeleteWithoutParent = false;

            Type = ConnectorType.Straight;
            Appearance.BorderSize = 2;
            Appearance.BorderColor = AutoColorDefine.FromSkin.ECAT_MII_COLOR;
        }
    }
}
