/*
 * Shows a hot-connect group header as a red 50x40 ellipse labelled with its id. It keeps the node
 * passed in as a NodeInfo_ECAT_DeviceBase and exposes that node's Id and Group. ChangeReId can
 * relabel it later with a new id.
 */
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Network.EtherCAT;
using SolsaVel.Network.EtherCAT.HotConnect;
using System;
using System.Drawing;

namespace Obledex.Diagram.ECAT.NetworkView.UiComponent
{
    internal sealed class DiagramShape_NonFixHcHeader : DiagramShape
    {
        private static readonly float WIDTH = 50f;
        private static readonly float HEIGHT = 40f;
        private NodeInfo_ECAT_DeviceBase _device;

        /// <summary>
        /// The node is cast with "as". HcGroup and NodeId read through _device, so they need
        /// nodeInfo to be a NodeInfo_ECAT_DeviceBase.
        /// </summary>
        public DiagramShape_NonFixHcHeader(uint hcId, NodeInfo_ECAT_Base nodeInfo)
        {
            _device = nodeInfo as NodeInfo_ECAT_DeviceBase;
            ChangeReId(hcId);

            Initial();
        }

        public IGroup HcGroup => _device.Group;
        public uint HcId { get; private set; }

        public Guid NodeId => _device.Id;

        /// <summary>
        /// Stores the id and rebuilds the label. For example, 5 gives "HC5", while 1234 (1000 or
        /// more) gives "HC" and "1234" on two lines.
        /// </summary>
        internal void ChangeReId(uint changedReId)
        {
            HcId = changedReId;

            Content = HcId < 1000 ? string.Format("HC{0}", HcId)
                                        : string.Format("HC\n{0}", HcId);
        }

        private void Initial()
        {
            Position = new PointFloat(0, 0);
            this.CanCopy = false;
            this.CanDelete = false;
            this.CanEdit = false;
            this.CanResize = false;
            this.CanRotate = false;
            this.CanMove = false;
            // Connectors may begin here but not end here. They use the single centre connection
            // point set below.
            this.CanAttachConnectorBeginPoint = true;
            this.CanAttachConnectorEndPoint = false;
            this.CanChangeParameter = false;
            this.Shape = BasicShapes.Ellipse;
            this.Appearance.BorderSize = DiagramParameters.BORDER_SIZE;
            this.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            this.Appearance.BackColor = System.Drawing.Color.Red;
            this.Appearance.ForeColor = System.Drawing.Color.White;
            this.ConnectionPoints = new PointCollection(new PointFloat[] { new PointFloat(0.5f, 0.5f) });
            Width = WIDTH;
            Height = HEIGHT;
            this.CanSelect = false;
            this.Appearance.Font = new Font("Tahoma", 9, FontStyle.Bold);
        }
    }
}
