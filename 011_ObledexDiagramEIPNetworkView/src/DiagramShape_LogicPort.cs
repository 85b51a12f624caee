/*
 * Draws one EtherNet/IP port as a small red 17 by 17 square that shows the last part of the port's
 * IP address and serves as a starting point for connectors. The constructor records the node,
 * module and port ids both as properties and in a BuildingBlock tagged with the EtherNetIp
 * protocol, then sets the label. SetContent can be called again later to relabel the shape, and it
 * picks a smaller font as the shown number gets longer.
 */
using SolsaVel.Define.Enum;
using Obledex.Diagram.Base.NetworkView;
using SolsaVel.ProjectFile.V0008;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraDiagram;

namespace Obledex.Diagram.EIP.NetworkView
{
    internal sealed class DiagramShape_LogicPort : DiagramShape
    {
        /// <summary>
        /// These fonts are shared by every port shape. The size shrinks from 9 to 7.5 to 6.5 points
        /// for one-, two- and three-character labels inside the 17-wide square.
        /// </summary>
        private static readonly Font FONT_THREE_IP_ADDR = new Font("Tahoma", 6.5f, FontStyle.Bold);
        private static readonly Font FONT_TWO_IP_ADDR = new Font("Tahoma", 7.5f, FontStyle.Bold);
        private static readonly Font FONT_ONE_IP_ADDR = new Font("Tahoma", 9f, FontStyle.Bold);
        private static readonly float WIDTH = 17;
        private static readonly float HEIGHT = 17;
        private IContainer components = null;

        internal DiagramShape_LogicPort(Guid nodeId, Guid moduleId, int portId, DiagramContainer_NodeGroup.NodeGroupRole nodeGroupLocation, string ipAddress)
        {
            Initial();

            BuildingBlock = new BuildingBlock
            {
                NodeId = nodeId,
                ModuleId = moduleId,
                PortId = portId,
                Protocol = ProtocolType.EtherNetIp
            };
            NodeId = nodeId;
            ModuleId = moduleId;
            PortId = portId;
            GroupLocation = nodeGroupLocation;
            SetContent(ipAddress);
            SelectionLayer = UniqueSelectionLayer.NewInstance;
        }

        public Guid NodeId { get; }
        public Guid ModuleId { get; }
        public int PortId { get; }

        public string IpAddress { get; private set; }

        internal BuildingBlock BuildingBlock { get; set; }
        internal DiagramContainer_NodeGroup.NodeGroupRole GroupLocation { get; }

        public void SetContent(string ipAddr)
        {
            IpAddress = ipAddr;
            var str = ipAddr.Split('.')[3];
            Content = str ?? "";
            if (str.Length == 1)
                Appearance.Font = FONT_ONE_IP_ADDR;
            else if (str.Length == 2)
                Appearance.Font = FONT_TWO_IP_ADDR;
            else
                Appearance.Font = FONT_THREE_IP_ADDR;
        }

        #region Private method implement

        private void Initial()
        {
            Position = new PointFloat(0f, 0f);
            Width = WIDTH;
            Height = HEIGHT;
            CanCopy = false;
            CanDelete = false;
            CanEdit = false;
            CanResize = false;
            CanRotate = false;
            CanMove = false;
            // Unlike the surrounding containers, this shape stays selectable and can begin a
            // connector but never end one. Its only connection point is the centre, (0.5, 0.5) in
            // relative coordinates.
            CanSelect = true;
            CanAttachConnectorBeginPoint = true;
            CanAttachConnectorEndPoint = false;
            Padding = new Padding(0);
            Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            Appearance.TextOptions.VAlignment = VertAlignment.Center;
            Appearance.BorderSize = DiagramParameters.BORDER_SIZE;
            Appearance.BorderColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.Font = FONT_THREE_IP_ADDR;
            Appearance.BackColor = Color.Red;
            Appearance.ForeColor = Color.White;
            ConnectionPoints = new PointCollection(new[]
            {
                new PointFloat(0.5f, 0.5f)
            });
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            components = new Container();
        }

        #endregion
    }
}
