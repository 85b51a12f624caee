/*
 * Draws a locked 50 by 40 ellipse labelled with a HotConnect id. A connector can start from its
 * single center point, but it cannot end there, and the shape cannot be selected. The node passed
 * in is kept only when it is a device, and the group and node id are read through it on demand, so
 * both HcGroup and NodeId throw if a non-device node was given.
 */
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI.Appearance;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.Network.EtherCAT.HotConnect;
using System;
using System.Drawing;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
    /// <summary>
    /// A red ellipse which is used as the start shape of a HotConnect group.
    /// </summary>
    internal sealed class DiagramShape_NonFixHcHeader : DiagramShape
    {
        private NodeInfo_ECAT_DeviceBase _device;
        private static readonly float WIDTH = 50;
        private static readonly float HEIGHT = 40;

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
        /// Rewrites both the id and the label. Ids below 1000 fit on one line, so 42 becomes HC42.
        /// Ids of 1000 and above are split, so 1234 becomes HC, a line break, then 1234.
        /// </summary>
        internal void ChangeReId(uint changedReId)
        {
            HcId = changedReId;
            Content = (HcId  < 1000) ?
                    string.Format("HC{0}", HcId) :
                    string.Format("HC\n{0}", HcId);
        }

        private void Initial()
        {
            Position = new PointFloat(0, 0);

            CanCopy = false;
            CanDelete = false;
            CanEdit = false;
            CanResize = false;
            CanRotate = false;
            CanMove = false;

            CanAttachConnectorBeginPoint = true;
            CanAttachConnectorEndPoint = false;
            CanChangeParameter = false;


            Shape = BasicShapes.Ellipse;
            Appearance.BorderSize = DiagramParameters.BORDER_SIZE;
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.BackColor = Color.Red;
            Appearance.ForeColor = Color.White;
            ConnectionPoints = new PointCollection(new[] { new PointFloat(.5f, .5f) });
            Width = WIDTH;
            Height = HEIGHT;
            CanSelect = false;
            Appearance.Font = new Font("Tahoma", 9, FontStyle.Bold);
        }
    }
}
