/*
 * A diagram shape labelled with an RE id and tied to one port of a node. In connected-port mode it
 * is 25 x 15 and selectable, and its font shrinks as the id gains digits. Otherwise it is 50 x 50,
 * not selectable, and shows the id together with the device's station address. It has a single
 * connection point at its centre. ChangeReId can relabel the shape later, but the font is chosen
 * only once, during construction.
 */
using System;
using System.Drawing;
using Obledex.Diagram.Base.NetworkView;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Network.EtherCAT;
using SolsaVel.ProjectFile.V0008;
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;

namespace Obledex.Diagram.ECAT.NetworkView.UiComponent
{
    /// <summary>
    /// 外部遠端連接橋接器
    /// </summary>
    internal sealed class DiagramShape_RE : DiagramShape
    {
        #region Static Field
        private static readonly float WIDTH = 50f;
        private static readonly float HEIGHT = 50f;

        private static readonly float CONNECTED_PORT_WIDTH = 25f;
        private static readonly float CONNECTED_PORT_HEIGHT = 15f;
        #endregion

        #region Private Fields

        /// <summary>
        /// 是否用來連接Port的RE
        /// </summary>
        private readonly bool _isUseToConnectedPort;

        private NodeInfo_ECAT_DeviceBase _device;
        #endregion

        #region Constructor
        /// <summary>
        /// ChangeReId runs before Initial so that ReId is already set when Initial picks the font
        /// size from it.
        /// </summary>
        public DiagramShape_RE(uint reId, Port port, NodeInfo_ECAT_Base nodeInfo, bool isUseToConnectedPort = true)
        {
            // The node may not be a device. In that case _device is null, and NodeId would fail.
            this._device = nodeInfo as NodeInfo_ECAT_DeviceBase;
            this.PortType = port;
            this._isUseToConnectedPort = isUseToConnectedPort;
            this.ChangeReId(reId);

            this.Initial();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The slave container matches this value against a port to find, relabel or remove the RE
        /// for that port.
        /// </summary>
        public Port PortType { get; }

        public uint ReId { get; private set; }
        public bool IsUseToConnectedPort { get => this._isUseToConnectedPort; }
        public Guid NodeId
        {
            get
            {
                return this._device.Id;
            }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// For example, id 5 gives "RE5", and id 1234 gives "RE" with "1234" on the next line. The
        /// font is not recomputed here, so changing an id from 5 to 150 keeps the 7-point font.
        /// </summary>
        internal void ChangeReId(uint changedReId)
        {
            this.ReId = changedReId;
            if (this._isUseToConnectedPort)
            {
                this.Content = this.ReId < 1000 ? string.Format("RE{0}", this.ReId) : string.Format("RE\n{0}", this.ReId);
            }
            else
            {
                // When the node is not a device, the station address argument is null, and
                // string.Format writes it as an empty string.
                this.Content = string.Format("RE{0}\n{1}", this.ReId, this._device?.Information.StationAddress);
            }
        }
        #endregion

        #region Private Methods
        private void Initial()
        {
            this.Position = new PointFloat(0, 0);
            this.CanCopy = false;
            this.CanDelete = false;

            this.CanEdit = false;
            this.CanResize = false;
            this.CanRotate = false;
            this.CanMove = false;

            this.CanAttachConnectorBeginPoint = false;
            this.CanAttachConnectorEndPoint = false;

            CanChangeParameter = false;
            Shape = BasicShapes.RoundCornerRectangle;

            this.Appearance.BorderSize = DiagramParameters.BORDER_SIZE;
            this.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            this.Appearance.BackColor = System.Drawing.Color.DarkOliveGreen;
            this.Appearance.ForeColor = System.Drawing.Color.White;

            // One connection point at the relative centre, so connectors end in the middle of the
            // shape.
            this.ConnectionPoints = new PointCollection(new[] { new PointFloat(0.5f, 0.5f) });

            if (this._isUseToConnectedPort is true)
            {
                this.Width = CONNECTED_PORT_WIDTH;
                // MinHeight is set as well so the shape can be 15 high.
                this.MinHeight = CONNECTED_PORT_HEIGHT;
                this.Height = CONNECTED_PORT_HEIGHT;

                this.CanSelect = true;

                // Thresholds: ids below 10 use 7 point, ids below 100 use 6 point, and all others
                // use 5 point. For example, id 42 gets 6 point.
                if (this.ReId < 10)
                {
                    this.Appearance.Font = new System.Drawing.Font("Tahoma", 7, FontStyle.Bold);
                }
                else if (this.ReId < 100)
                {
                    this.Appearance.Font = new System.Drawing.Font("Tahoma", 6, FontStyle.Bold);
                }
                else
                {
                    this.Appearance.Font = new System.Drawing.Font("Tahoma", 5, FontStyle.Bold);
                }
            }
            else
            {
                this.Width = WIDTH;
                this.Height = HEIGHT;

                this.CanSelect = false;
                this.Appearance.Font = new System.Drawing.Font("Tahoma", 9, FontStyle.Bold);
            }
        }
        #endregion
    }
}
