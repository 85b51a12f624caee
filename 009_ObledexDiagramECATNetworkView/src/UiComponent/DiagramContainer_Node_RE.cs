/*
 * Draws a node made of an RE shape with a port to its right. The constructor creates both parts,
 * adds them to Items through AddContainer and lays them out. Alignment derives the port position
 * and the container size from the RE shape, and ChangeReId relabels the shape with a new id.
 */
using SolsaVel.Network.EtherCAT;
using DevExpress.Diagram.Core;
using DevExpress.XtraDiagram;
using SolsaVel.Common.Utility;
using SolsaVel.Common.CustomUI.Appearance;

namespace Obledex.Diagram.ECAT.NetworkView.UiComponent
{
    internal class DiagramContainer_Node_RE : DiagramContainer_Node, ISkinChangeable
    {
        #region -----Define-----
        private static readonly int HEIGHT = 85;
        private static readonly int WIDTH = 300;

        protected DiagramShape_Port _port;
        protected DiagramShape_RE _reDiagramShape;

        private uint _reId;
        #endregion

        #region -----Constructor-----
        public DiagramContainer_Node_RE(NodeInfo_ECAT_Base nodeInfo, PortEtherCAT port, uint reId) : base(nodeInfo)
        {
            Initial();
            // Each part is created only while its field is still null; the port itself is not
            // selectable and is marked as sitting right-centre.
            if (_port == null)
            {
                this._port = new DiagramShape_Port(port);
                _port.CanSelect = false;
                this._port.PortPosition = DiagramPortHelper.PortPosition.Right_Center;
            }

            if (_reDiagramShape == null)
            {
                // The shape is built from the RE id, the port's Port value and the node info, with
                // isUseToConnectedPort set to false.
                this._reDiagramShape = new DiagramShape_RE(reId, port.Port, _nodeInfo, isUseToConnectedPort: false);
            }

            AddContainer();
            Alignment();
            _reId = reId;
        }
        #endregion

        #region -----Property-----
        public DiagramShape_Port Port
        {
            get
            {
                return _port;
            }
        }
        #endregion

        #region -----Public Method-----
        /// <summary>
        /// Passes the new id to the RE shape, which updates its own display.
        /// </summary>
        public void ChangeReId(uint changedReId)
        {
            _reDiagramShape.ChangeReId(changedReId);
        }

        // 排版編排
        public override void Alignment()
        {
            // Places the port 2·PADDING_SIZE right of the RE shape, vertically centred on it. For
            // example, with the shape at X 10, width 200 and height 60, and a port of height 20,
            // the port X is 210 + 2P and its Y is the shape's Y + 20.
            this._port.X = this._reDiagramShape.X + this._reDiagramShape.Width + DiagramParameters.PADDING_SIZE * 2;
            this._port.Y = this._reDiagramShape.Y + (this._reDiagramShape.Height / 2) - (this._port.Height / 2);

            // The container height is the shape height plus 2P, and the width runs to the port's
            // right edge plus 2P.
            this.Height = this._reDiagramShape.Height + DiagramParameters.PADDING_SIZE * 2;
            this.Width = this._port.X + this._port.Width + DiagramParameters.PADDING_SIZE * 2;
        }

        protected override void AddContainer()
        {
            // Both parts must be in Items before Alignment, which reads their sizes.
            this.Items.Add(this._port);
            this.Items.Add(this._reDiagramShape);
            Alignment();
        }

        private new void Initial()
        {
            // Unlike the module area, this container has PADDING_SIZE padding and can itself be
            // selected.
            this.Padding = new System.Windows.Forms.Padding(DiagramParameters.PADDING_SIZE);
            this.Width = WIDTH;
            this.Height = HEIGHT;
            this.CanResize = false;
            this.Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;

            CanAddItems = false;
            this.CanEdit = false;
            this.CanMove = false;
            this.CanSelect = true;
            ItemsCanSelect = true;
            this.CanDelete = false;

            this.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;

            // 禁止連線
            this.CanAttachConnectorBeginPoint = false;
            this.CanAttachConnectorEndPoint = false;
            // Without connection points and with both attach flags off, connectors cannot attach
            // to the container itself.
            this.ConnectionPoints = null;

            ClipItemsToBounds = false;
        }
        #endregion
    }
}
