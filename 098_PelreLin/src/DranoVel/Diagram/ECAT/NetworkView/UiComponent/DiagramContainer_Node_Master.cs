/*
 * Draws an EtherCAT master node as a module area with an optional state icon centred above it and
 * a single port B on its right. It also reports which node is linked to that port. The constructor
 * stores the node model and calls AddContainer, then Init removes the name label and runs the
 * first alignment, so Alignment never places a label. Alignment rebuilds the container's size from
 * the module area and port B, so it must run after those items exist.
 */
using System;
using System.Linq;

using PelreLin.DranoVel.Network.EtherCAT;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
    /// <summary>
    /// Master 節點
    /// </summary>
    internal sealed class DiagramContainer_Node_Master : DiagramContainer_Node
    {
        #region Member

        /// <summary>
        /// 網路模型
        /// </summary>
        private NodeInfo_ECAT_Master _masterNodeInfo;

        #endregion Member

        #region Public Constructor

        public DiagramContainer_Node_Master(NodeInfo_ECAT_Master masterNodeInfo)
            : base(masterNodeInfo, true)
        {
            // Kept for GetFirstSlaveNodeId, which reads port B's link from this model.
            _masterNodeInfo = masterNodeInfo;
            AddContainer();
            Init();
        }

        #endregion Public Constructor

        #region Public Function

        /// <summary>
        /// 取得串接到EtherCAT主站的EtherCAT從站ID
        /// </summary>
        /// <returns>EtherCAT從站節點ID</returns>
        public Guid? GetFirstSlaveNodeId()
        {
            // Returns null when the model's port B has no link; otherwise it returns the Id of the
            // node at the other end.
            if (_masterNodeInfo.PortB.ConnectTo != null)
            {
                return _masterNodeInfo.PortB.ConnectTo.Node.Id;
            }
            return null;
        }

        #endregion Public Function

        /// <summary>
        /// 畫面內的物件調整
        /// 水平/垂直置中、Border加入間距後的大小
        /// </summary>
        public override void Alignment()
        {
            // First throws if PortList holds no port B, so this layout relies on that port being
            // present.
            var portB = PortList.First(x => x.Port == SolsaVel.ProjectFile.V0008.Port.B);

            // The module area is reset to (1,1) on each call, so repeated alignments don't stack
            // the icon offset below.
            _moduleArea.Y = 1;
            _moduleArea.X = 1;
            //NodeStateIcon
            if (Items.Any(x => x == _nodeStateIcon))
            {
                // This centres the icon on the module area. For example, an area at X 1 that is
                // 100 wide and an icon 20 wide give X = 1 + 50 - 10 = 41.
                _nodeStateIcon.X = (_moduleArea.X + (_moduleArea.Width / 2) - (_nodeStateIcon.Width / 2));
                _nodeStateIcon.Y = 0;
                _moduleArea.Y += _nodeStateIcon.Height + DiagramParameters.PADDING_SIZE;
            }

            // Port B sits flush against the module area's right edge and is centred vertically on
            // it.
            portB.X = _moduleArea.X + _moduleArea.Width;
            portB.Y = _moduleArea.Y + (_moduleArea.Height / 2) - (portB.Height / 2);

            Height = _moduleArea.Y + _moduleArea.Height + (DiagramParameters.PADDING_SIZE * 2);
            Width = portB.X + portB.Width + (DiagramParameters.PADDING_SIZE * 2);
            portB.PortPosition = DiagramPortHelper.PortPosition.Right_Center;
        }

        private void Init()
        {
            Items.Remove(_nodeNameLabel);
            Alignment();
        }
    }
}
