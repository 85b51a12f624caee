/*
 * Lays out an EtherCAT slave node with a name label on top, an optional state icon, a module area,
 * and up to four ports A to D. Each port goes on the left, right or bottom side as
 * DiagramPortHelper.GetPosition decides for the node model. AddRe hangs a handwheel shape under a
 * port, adding at most one per port and only changing the id on later calls. RemoveRe takes the
 * handwheel away and realigns. AddRe does not realign, so Alignment must run for a new handwheel
 * to make the container taller. GetRtuModuleByModuleId finds a module container in the module area
 * by its id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.ProjectFile.V0008;
using PelreLin.DranoVel.Network.EtherCAT;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
    /// <summary>
    /// Slave 節點
    /// </summary>
    internal class DiagramContainer_Node_Slave : DiagramContainer_Node
    {
        #region Public Constructor

        public DiagramContainer_Node_Slave(NodeInfo_ECAT_Base nodeInfo)
            : base(nodeInfo, true)
        {
            AddContainer();
            Alignment();
            // Padding is cleared only after the first alignment, which uses PADDING_SIZE directly
            // rather than this property.
            Padding = new System.Windows.Forms.Padding(0);
        }

        #endregion Public Constructor

        /// <summary>
        /// 在指定的Port底下加入手搖輪，若已存在則更新其ReID
        /// </summary>
        /// <param name="reId"></param>
        /// <param name="port"></param>
        public void AddRe(uint reId, DiagramShape_Port port)
        {
            // The shape is built before the existence check. When a handwheel already sits under
            // the port, this new one is thrown away and only the id changes.
            var reDiagramShape = new DiagramShape_RE(reId, port.Port, _nodeInfo, true);

            // The position comes from the port's current X and Y, so the ports must already be
            // aligned. A port at X 100 that is 20 wide and a handwheel 40 wide give X = 100 + 10 -
            // 20 = 90.
            reDiagramShape.X = port.X + (port.Width / 2) - (reDiagramShape.Width / 2);
            reDiagramShape.Y = port.Y + port.Height + DiagramParameters.PADDING_SIZE;

            //檢查是否已有建立RE
            if (!Items.OfType<DiagramShape_RE>().Any(x => x.PortType == port.Port))
            {
                Items.Add(reDiagramShape);
            }
            else
            {
                // This can't return null, because Any has just matched the same port.
                Items.OfType<DiagramShape_RE>().FirstOrDefault(x => x.PortType == port.Port)
                    .ChangeReId(reId);
            }
        }

        /// <summary>
        /// 取得RTU模組
        /// </summary>
        public DevExpress.XtraDiagram.DiagramShape GetRtuModuleByModuleId(Guid moduleId)
        {
            // This searches only the direct DiagramContainer_Module items of the module area by
            // ModuleId, and returns null when none match.
            DiagramContainer_Module NewModule = _moduleArea.Items.OfType<DiagramContainer_Module>()
                .FirstOrDefault(x => x.ModuleId == moduleId);
            return NewModule == null ? null
                : NewModule.GetDiagramShape();
        }

        public void RemoveRe(Port port)
        {
            // This removes only the first handwheel under the port. When there is none, nothing is
            // removed but the container is still realigned.
            var re = Items.OfType<DiagramShape_RE>().FirstOrDefault(x => x.PortType == port);
            if (re != null)
            {
                Items.Remove(re);
            }
            Alignment();
        }

        /// <summary>
        /// 畫面內的物件調整
        /// 水平/垂直置中、Border加入間距後的大小
        /// </summary>
        public override void Alignment()
        {
            // The width starts as the module area plus two paddings, and the left and right port
            // widths are added below.
            Width = _moduleArea.Width + (DiagramParameters.PADDING_SIZE * 2);
            _nodeNameLabel.X = 0;
            _nodeNameLabel.Y = 0;
            _nodeNameLabel.Height = 25;

            // The module area starts one padding below the label, which is fixed at 25 high.
            _moduleArea.Y = _nodeNameLabel.Height + DiagramParameters.PADDING_SIZE;

            //NodeStateIcon
            if (Items.Any(x => x == _nodeStateIcon))
            {
                // The icon sits just under the label, and its X is set at the end once the module
                // area's X is final.
                _nodeStateIcon.Y = _nodeNameLabel.Height;
                _moduleArea.Y += _nodeStateIcon.Height + DiagramParameters.PADDING_SIZE;
            }

            // GetPosition gives one position for each of ports A to D, and ports missing from
            // PortList are skipped below.
            var(positionAPort, positionBPort, positionCPort, positionDPort) = DiagramPortHelper.GetPosition(_nodeInfo);
            var portA = PortList.FirstOrDefault(x => x.Port == Port.A);
            var portB = PortList.FirstOrDefault(x => x.Port == Port.B);
            var portC = PortList.FirstOrDefault(x => x.Port == Port.C);
            var portD = PortList.FirstOrDefault(x => x.Port == Port.D);

            if (portA != null)
            {
                portA.PortPosition = positionAPort;
            }
            if (portB != null)
            {
                portB.PortPosition = positionBPort;
            }
            if (portC != null)
            {
                portC.PortPosition = positionCPort;
            }
            if (portD != null)
            {
                portD.PortPosition = positionDPort;
            }

            // These queries are lazy, so they run only after the positions above have been
            // assigned.
            var leftPortList = PortList.Where(x => DiagramPortHelper.AnyLeft(x.PortPosition));
            var rightPortList = PortList.Where(x => DiagramPortHelper.AnyRight(x.PortPosition));
            var bottomPortList = PortList.Where(x => DiagramPortHelper.AnyBottom(x.PortPosition));

            if (leftPortList.Any())
            {
                var leftPortListFristOne = leftPortList.First();
                // The module area moves right so the left ports fit. Only the first left port's
                // width is used, both for this shift and for the extra width.
                _moduleArea.X = leftPortListFristOne.Width + (DiagramParameters.PADDING_SIZE * 2);
                Width += leftPortListFristOne.Width; //加入端口大小
            }
            foreach (var leftPort in leftPortList) OrderPort(leftPort);

            if (rightPortList.Any())
            {
                var rightPortListFristOne = rightPortList.First();
                // The right side adds the first right port's width plus one padding.
                Width += rightPortListFristOne.Width + DiagramParameters.PADDING_SIZE; //加入端口大小
            }
            foreach (var rightPort in rightPortList) OrderPort(rightPort);

            // Bottom ports are placed before the height is computed, because the height reads the
            // first one's Y.
            foreach (var bottomPort in bottomPortList) OrderPort(bottomPort);

            if (bottomPortList.Any())
            {
                var bottomPortListFristOne = bottomPortList.First();
                // The bottom edge of the first bottom port sets the height. A module area at Y 35
                // that is 100 high puts that port at Y 135, so Height = 135 + port height +
                // padding.
                Height = bottomPortListFristOne.Y + bottomPortListFristOne.Height + DiagramParameters.PADDING_SIZE;
            }
            else
            {
                Height = _moduleArea.Y + _moduleArea.Height + DiagramParameters.PADDING_SIZE;
            }

            var re = Items.OfType<DiagramShape_RE>().FirstOrDefault();
            if (re != null)
            {
                // The height of a single handwheel plus padding is added, however many handwheels
                // exist.
                Height += re.Height + DiagramParameters.PADDING_SIZE;
            }

            _nodeNameLabel.Width = Width;
            // The icon is centred on the first module, not on the whole module area.
            _nodeStateIcon.X = (_moduleArea.X + (_moduleArea.GetFirstModuleWidth() / 2) - (_nodeStateIcon.Width / 2));
        }

        /// <summary>
        /// Sets a port's X and Y from the module area according to its PortPosition. Bottom
        /// positions also swap the port to HEIGHT by WIDTH, so it lies rotated under the area. A
        /// position not listed here leaves the port unchanged.
        /// </summary>
        private void OrderPort(DiagramShape_Port shapePort)
        {
            switch (shapePort.PortPosition)
            {
                case DiagramPortHelper.PortPosition.Left_Upper:
                    shapePort.X = DiagramParameters.PADDING_SIZE;
                    // The port is centred on the upper quarter of the module area. An area at Y 35
                    // that is 100 high and a port 20 high give Y = 25 - 10 + 35 = 50.
                    shapePort.Y = ((_moduleArea.Height / 4) - (shapePort.Height / 2)) + _moduleArea.Y;
                    break;

                case DiagramPortHelper.PortPosition.Left_Center:
                    shapePort.X = DiagramParameters.PADDING_SIZE;
                    shapePort.Y = _moduleArea.Y + (_moduleArea.Height / 2) - (shapePort.Height / 2);
                    break;

                case DiagramPortHelper.PortPosition.Left_Lower:
                    shapePort.X = DiagramParameters.PADDING_SIZE;
                    // The port is centred on the lower quarter. With the same numbers, Y = 75 - 10
                    // + 35 = 100.
                    shapePort.Y = (((_moduleArea.Height * 3) / 4) - (shapePort.Height / 2)) + _moduleArea.Y;
                    break;

                case DiagramPortHelper.PortPosition.Right_Upper:
                    shapePort.X = _moduleArea.X + _moduleArea.Width;
                    shapePort.Y = (_moduleArea.Height / 4) - (shapePort.Height / 2) + _moduleArea.Y;
                    break;

                case DiagramPortHelper.PortPosition.Right_Center:
                    shapePort.X = _moduleArea.X + _moduleArea.Width;
                    shapePort.Y = _moduleArea.Y + (_moduleArea.Height / 2) - (shapePort.Height / 2);
                    break;

                case DiagramPortHelper.PortPosition.Right_Lower:
                    shapePort.X = _moduleArea.X + ((_moduleArea.Width * 3) / 4) - (shapePort.Height / 2);
                    shapePort.Y = _moduleArea.Y + _moduleArea.Height + _moduleArea.Y;
                    break;

                case DiagramPortHelper.PortPosition.Bottom_Left:
                    shapePort.Width = DiagramShape_Port.HEIGHT;
                    shapePort.Height = DiagramShape_Port.WIDTH;
                    // The port is centred a quarter of the way across the first module and sits on
                    // the module area's bottom edge.
                    shapePort.X = _moduleArea.X + (_moduleArea.GetFirstModuleWidth() / 4) - (shapePort.Width / 2) - 1;
                    shapePort.Y = _moduleArea.Y + _moduleArea.Height;
                    break;

                case DiagramPortHelper.PortPosition.Bottom_Center:
                    shapePort.Width = DiagramShape_Port.HEIGHT;
                    shapePort.Height = DiagramShape_Port.WIDTH;
                    shapePort.X = _moduleArea.X + (_moduleArea.GetFirstModuleWidth() / 2) - (shapePort.Width / 2) + 1;
                    shapePort.Y = _moduleArea.Y + _moduleArea.Height;
                    break;

                case DiagramPortHelper.PortPosition.Bottom_Right:
                    shapePort.Width = DiagramShape_Port.HEIGHT;
                    shapePort.Height = DiagramShape_Port.WIDTH;
                    shapePort.X = _moduleArea.X + ((3 * _moduleArea.GetFirstModuleWidth()) / 4) - (shapePort.Width / 2);
                    shapePort.Y = _moduleArea.Y + _moduleArea.Height;
                    break;
            }
        }
    }
}
