/*
 * Shows a handwheel shape with a port shape beside it on the right, inside a transparent container
 * that can't be moved, edited or deleted. The constructor runs Initial for defaults, then builds a
 * port shape that can't be selected and sits at the right centre. It also builds the handwheel
 * shape from reId and the EtherCAT port's Port value. AddContainer adds both shapes and aligns,
 * and Alignment runs again before reId is stored. Alignment places the port from the handwheel's
 * position and sizes the container from both shapes. ChangeReId passes the new id only to the
 * handwheel shape.
 */
using SolsaVel.Common.CustomUI.Appearance;
using System;
using System.Windows.Forms;
using SolsaVel.Common.Utility;
using SolsaVel.ProjectFile.V0008;
using PelreLin.DranoVel.Network.EtherCAT;
using Properties = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
    /// <summary>
    /// 含轉接Port的手搖輪
    /// </summary>
    internal class DiagramContainer_Node_RE : DiagramContainer_Node, ISkinChangeable
    {
        #region Member

        /// <summary>
        /// The port shape placed to the right of the handwheel; the Port property exposes it
        /// read-only.
        /// </summary>
        protected DiagramShape_Port _port;

        /// <summary>
        /// 手搖輪
        /// </summary>
        protected DiagramShape_RE _reDiagramShape;

        /// <summary>
        /// ReID
        /// </summary>
        private uint _reId;
        private static readonly Int32 HEIGHT = 85;
        private static readonly Int32 WIDTH = 300;

        #endregion Member

        #region Public Property

        public DiagramShape_Port Port
        {
            get { return _port; }
        }

        #endregion Public Property

        #region Public Constructor

        public DiagramContainer_Node_RE(NodeInfo_ECAT_Base nodeInfo, PortEtherCAT port, uint reId)
            : base(nodeInfo, true)
        {
            Initial();
            // Both shapes are built only when they aren't set yet. AddContainer and Alignment read
            // both, so neither may be null when they run.
            if (_port == null)
            {
                _port = new DiagramShape_Port(port);
                _port.CanSelect = false;
                _port.PortPosition = DiagramPortHelper.PortPosition.Right_Center;
            }
            if (_reDiagramShape == null)
            {
                // The last argument is false here, while DiagramContainer_Node_Slave.AddRe passes
                // true for its handwheels.
                _reDiagramShape = new DiagramShape_RE(reId, port.Port, _nodeInfo, false);
            }
            AddContainer();
            Alignment();
            _reId = reId;
        }

        #endregion Public Constructor

        public void ChangeReId(uint changedReId)
        {
            _reDiagramShape.ChangeReId(changedReId);
        }

        /// <summary>
        /// 畫面內的物件調整
        /// 水平/垂直置中、Border加入間距後的大小
        /// </summary>
        public override void Alignment()
        {
            // The port starts two paddings past the handwheel's right edge. For example, a
            // handwheel at X 0 that is 200 wide with a padding of 5 puts the port at X 210.
            _port.X = _reDiagramShape.X + _reDiagramShape.Width + (DiagramParameters.PADDING_SIZE * 2);
            // This centres the port vertically on the handwheel. A handwheel at Y 0 that is 60
            // high and a port 20 high give Y = 30 - 10 = 20.
            _port.Y = _reDiagramShape.Y + (_reDiagramShape.Height / 2) - (_port.Height / 2);

            // The height comes only from the handwheel, while the width reaches the port's right
            // edge plus two paddings.
            Height = _reDiagramShape.Height + (DiagramParameters.PADDING_SIZE * 2);
            Width = _port.X + _port.Width + (DiagramParameters.PADDING_SIZE * 2);
        }

        protected override void AddContainer()
        {
            // The port is added before the handwheel shape, and both are added before the layout
            // is computed.
            Items.Add(_port);
            Items.Add(_reDiagramShape);
            Alignment();
        }

        private void Initial()
        {
            Padding = new Padding(DiagramParameters.PADDING_SIZE);
            Width = WIDTH;
            Height = HEIGHT;
            CanResize = false;
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            CanAddItems = false; //禁止於容器中加入元件
            CanEdit = false;
            CanMove = false;
            CanSelect = true;
            ItemsCanSelect = true;
            CanDelete = false;
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            CanAttachConnectorBeginPoint = false;
            CanAttachConnectorEndPoint = false;
            ConnectionPoints = null;
            ClipItemsToBounds = false;
        }
    }
}
