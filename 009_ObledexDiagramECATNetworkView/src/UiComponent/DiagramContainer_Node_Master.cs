/*
 * Draws the master node as its module area with port B on the right. The base constructor receives
 * the master info, then AddContainer and Init run in that order. Init places and sizes the parts
 * from the module area and removes the node name label.
 */
using SolsaVel.Network.EtherCAT;
using SolsaVel.ProjectFile.V0008;
using DevExpress.XtraDiagram;
using System;
using System.Linq;

namespace Obledex.Diagram.ECAT.NetworkView.UiComponent
{
    internal sealed class DiagramContainer_Node_Master : DiagramContainer_Node
    {
        #region -----Constructor-----
        private NodeInfo_ECAT_Master _masterNodeInfo;
        public DiagramContainer_Node_Master(NodeInfo_ECAT_Master masterNodeInfo) : base(masterNodeInfo)
        {
            this._masterNodeInfo = masterNodeInfo;
            this.AddContainer();
            this.Init();
        }
        #endregion

        public Guid? GetFirstSlaveNodeId()
        {
            // Returns the Id of the node wired to port B, or null when nothing is connected there.
            if (this._masterNodeInfo.PortB.ConnectTo!=null)
            {
                return _masterNodeInfo.PortB.ConnectTo.Node.Id;
            }
            return null;
        }

        // 初始後置作業
        private void Init()
        {
            DiagramShape_Port port = this.PortList.First(x => x.Port == Port.B);

            this._moduleArea.Y = 1;
            this._moduleArea.X = 1;

            // The port starts at the module area's right edge and is centred on its height; the
            // node width reaches 2·PADDING_SIZE past the port.
            port.X = this._moduleArea.X + this._moduleArea.Width;
            port.Y = this._moduleArea.Y + (this._moduleArea.Height / 2) - (port.Height / 2);

            this.Height = this._moduleArea.Height + DiagramParameters.PADDING_SIZE * 3;
            this.Width = port.X + port.Width + DiagramParameters.PADDING_SIZE * 2;
            port.PortPosition = DiagramPortHelper.PortPosition.Right_Center;
            this.Items.Remove(_nodeNameLabel);
        }
    }
}
