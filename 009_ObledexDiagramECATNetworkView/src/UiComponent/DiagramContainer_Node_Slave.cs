/*
 * Lays out a slave node: a name label on top, the module area beneath it, and port shapes placed
 * left of, right of or below the area. The container widens and grows taller to fit them. Port
 * positions for ports A to D come from DiagramPortHelper, and OrderPort turns each position into
 * coordinates measured against the module area. RE shapes are added or relabelled per port with
 * AddRe and removed with RemoveRe. Only RemoveRe runs Alignment again, so a caller of AddRe has to
 * run it to account for a new RE's height. GetRtuModuleByModuleId returns the drawable shape of
 * one module container in the module area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Network.EtherCAT;
using SolsaVel.ProjectFile.V0008;

namespace Obledex.Diagram.ECAT.NetworkView.UiComponent
{
    internal class DiagramContainer_Node_Slave : DiagramContainer_Node
    {
        #region Constructor

        /// <summary>
        /// The base constructor receives its default of true, so the module area is always asked to
        /// register the RTU slot event.
        /// </summary>
        public DiagramContainer_Node_Slave(NodeInfo_ECAT_Base nodeInfo) : base(nodeInfo)
        {
            // Children must be inserted before Alignment, because the RE adjustment in Alignment
            // searches Items.
            AddContainer();
            Alignment();

            // Cleared after layout. Alignment positions children with
            // DiagramParameters.PADDING_SIZE, not with this property.
            Padding = new System.Windows.Forms.Padding(0);
        }

        #endregion

        /// <summary>
        /// Centres the RE under the port, one padding below it. For example, a port at X 10 and 30
        /// wide with a 25-wide RE gives X = 10 + 15 - 12.5 = 12.5.
        /// </summary>
        public void AddRe(uint reId, DiagramShape_Port port)
        {
            DiagramShape_RE newRe = new DiagramShape_RE(reId, port.Port, _nodeInfo);
            newRe.X = port.X + port.Width / 2 - newRe.Width / 2;
            newRe.Y = port.Y + port.Height + DiagramParameters.PADDING_SIZE;

            // Each port type keeps at most one RE. If one already exists, only its id changes, and
            // it keeps its old position while the newly built shape is dropped.
            if (!this.Items.OfType<DiagramShape_RE>().Any(x => x.PortType == port.Port))
            {
                this.Items.Add(newRe);
            }
            else
            {
                this.Items.OfType<DiagramShape_RE>()
                .FirstOrDefault(x => x.PortType == port.Port)
                .ChangeReId(reId);
            }
        }

        /// <summary>
        /// Searches only the direct module containers of the module area and returns null when none
        /// has this id.
        /// </summary>
        public DevExpress.XtraDiagram.DiagramShape GetRtuModuleByModuleId(Guid moduleId)
        {
            var rtuModule = this._moduleArea.Items
                .OfType<DiagramContainer_Module>()
                .FirstOrDefault(x => x.ModuleId == moduleId);
            if (rtuModule == null)
                return null;
            return rtuModule.GetDiagramShape();
        }

        /// <summary>
        /// Alignment runs even when no RE was found for the port, so the height is recomputed
        /// either way.
        /// </summary>
        public void RemoveRe(Port port)
        {
            var reShape = this.Items.OfType<DiagramShape_RE>().FirstOrDefault(x => x.PortType == port);
            if (reShape != null)
                this.Items.Remove(reShape);
            this.Alignment();
        }

        /// <summary>
        /// Width starts as the module area plus two paddings. The first left port and the first
        /// right port then each add their own width, and the right side adds one more padding.
        /// </summary>
        public override void Alignment()
        {
            this.Width = _moduleArea.Width + DiagramParameters.PADDING_SIZE * 2;

            // The label is pinned to the top-left and is 25 high. The module area starts one
            // padding below it, and every port's Y position is measured from the module area.
            this._nodeNameLabel.X = 0;
            this._nodeNameLabel.Y = 0;
            this._nodeNameLabel.Height = 25;

            this._moduleArea.Y = this._nodeNameLabel.Height + DiagramParameters.PADDING_SIZE;

            //設定Port
            (DiagramPortHelper.PortPosition p0Posi,
                DiagramPortHelper.PortPosition p1Posi,
                DiagramPortHelper.PortPosition p2Posi,
                DiagramPortHelper.PortPosition p3Posi) =
                  DiagramPortHelper.GetPosition(this._nodeInfo);

            // Ports A to D map in order to the four positions from the helper. A port without a
            // shape is skipped.
            var p0Shape = this.PortList.FirstOrDefault(x => x.Port == Port.A);
            var p1Shape = this.PortList.FirstOrDefault(x => x.Port == Port.B);
            var p2Shape = this.PortList.FirstOrDefault(x => x.Port == Port.C);
            var p3Shape = this.PortList.FirstOrDefault(x => x.Port == Port.D);

            if (p0Shape != null)
                p0Shape.PortPosition = p0Posi;
            if (p1Shape != null)
                p1Shape.PortPosition = p1Posi;
            if (p2Shape != null)
                p2Shape.PortPosition = p2Posi;
            if (p3Shape != null)
                p3Shape.PortPosition = p3Posi;

            // These queries are lazy, so they are evaluated only after the positions above are
            // set. A port whose position matches none of the three sides is never placed.
            var leftPorts = this.PortList.Where(x => DiagramPortHelper.AnyLeft(x.PortPosition));
            var rightPorts = this.PortList.Where(x => DiagramPortHelper.AnyRight(x.PortPosition));
            var bottomPorts = this.PortList.Where(x => DiagramPortHelper.AnyBottom(x.PortPosition));

            // Only the first left port is measured. With port width W and padding P, the module
            // area moves to X = W + 2P, and the container grows by W.
            if (leftPorts.Any())
            {
                DiagramShape_Port firstLeftPort = leftPorts.First();
                if (firstLeftPort != null)
                {
                    this._moduleArea.X = firstLeftPort.Width + DiagramParameters.PADDING_SIZE * 2;
                    this.Width += firstLeftPort.Width;
                }
            }

            // OrderPort reads the module area's X, Y and size, so it must run after the area has
            // been placed.
            foreach (var port in leftPorts)
            {
                this.OrderPort(port);
            }

            if (rightPorts.Any())
            {
                DiagramShape_Port firstRightPort = rightPorts.First();
                if (firstRightPort != null)
                {
                    this.Width += firstRightPort.Width + DiagramParameters.PADDING_SIZE;
                }
            }

            foreach (var port in rightPorts)
            {
                this.OrderPort(port);
            }

            // OrderPort swaps the width and height of bottom ports, so the height below must be
            // computed after this loop.
            foreach (var port in bottomPorts)
            {
                this.OrderPort(port);
            }


            {
                // With bottom ports, the height ends one padding below the first bottom port.
                // Otherwise it ends one padding below the module area.
                if (bottomPorts.Any())
                {
                    DiagramShape_Port lastBottomPort = bottomPorts.First();
                    this.Height = lastBottomPort.Y + lastBottomPort.Height + DiagramParameters.PADDING_SIZE;
                }
                else
                {
                    this.Height = _moduleArea.Y + _moduleArea.Height + DiagramParameters.PADDING_SIZE;
                }
            }

            #region 調整RE
            // Only the first RE found is measured, so several REs add height only once.
            var rePortShape = this.Items.OfType<DiagramShape_RE>().FirstOrDefault();
            if (rePortShape != null)
            {
                this.Height += rePortShape.Height + DiagramParameters.PADDING_SIZE; //若有任一RE，則需再加上Node的下Padding
            }
            #endregion

            //設定LabelName的寬度
            this._nodeNameLabel.Width = this.Width;
        }

        /// <summary>
        /// Maps a port's position to coordinates relative to the module area. Left ports sit at X =
        /// padding. Left and upper-right ports are centred vertically at one quarter, one half or
        /// three quarters of the area's height. For example, an area at Y 30 and 80 high with a
        /// 20-high port gives Left_Upper Y = 20 - 10 + 30 = 40. A position not listed leaves the
        /// port unchanged.
        /// </summary>
        private void OrderPort(DiagramShape_Port shapePort)
        {
            switch (shapePort.PortPosition)
            {
                case DiagramPortHelper.PortPosition.Left_Upper:
                    shapePort.X = DiagramParameters.PADDING_SIZE;
                    shapePort.Y = _moduleArea.Height / 4 - shapePort.Height / 2 + _moduleArea.Y;
                    break;
                case DiagramPortHelper.PortPosition.Left_Center:
                    shapePort.X = DiagramParameters.PADDING_SIZE;
                    shapePort.Y = (_moduleArea.Y) + (_moduleArea.Height / 2) - shapePort.Height / 2;
                    break;
                case DiagramPortHelper.PortPosition.Left_Lower:
                    shapePort.X = DiagramParameters.PADDING_SIZE;
                    shapePort.Y = _moduleArea.Height * 3 / 4 - shapePort.Height / 2 + _moduleArea.Y;
                    break;
                case DiagramPortHelper.PortPosition.Right_Upper:
                    shapePort.X = (_moduleArea.X) + (_moduleArea.Width);
                    shapePort.Y = _moduleArea.Height / 4 - shapePort.Height / 2 + _moduleArea.Y;
                    break;
                case DiagramPortHelper.PortPosition.Right_Center:
                    shapePort.X = (_moduleArea.X) + (_moduleArea.Width);
                    shapePort.Y = (_moduleArea.Y) + (_moduleArea.Height / 2) - shapePort.Height / 2;
                    break;
                case DiagramPortHelper.PortPosition.Right_Lower:
                    shapePort.X = (_moduleArea.X) + (_moduleArea.Width * 3 / 4) - shapePort.Height / 2;
                    shapePort.Y = (_moduleArea.Y) + (_moduleArea.Height) + (_moduleArea.Y);
                    break;
                case DiagramPortHelper.PortPosition.Bottom_Left:
                    // Bottom ports are turned on their side by swapping the port constants. They
                    // are spread at one quarter, one half or three quarters of the first module's
                    // width, not of the whole area.
                    shapePort.Width = DiagramShape_Port.HEIGHT;
                    shapePort.Height = DiagramShape_Port.WIDTH;
                    shapePort.X = (_moduleArea.X) + (_moduleArea.GetFirstModuleWidth() / 4f) - shapePort.Width / 2 - 1;
                    shapePort.Y = (_moduleArea.Y) + (_moduleArea.Height);
                    break;
                case DiagramPortHelper.PortPosition.Bottom_Center:
                    shapePort.Width = DiagramShape_Port.HEIGHT;
                    shapePort.Height = DiagramShape_Port.WIDTH;
                    shapePort.X = (_moduleArea.X) + (_moduleArea.GetFirstModuleWidth() / 2f) - shapePort.Width / 2 + 1;
                    shapePort.Y = (_moduleArea.Y) + (_moduleArea.Height);
                    break;
                case DiagramPortHelper.PortPosition.Bottom_Right:
                    shapePort.Width = DiagramShape_Port.HEIGHT;
                    shapePort.Height = DiagramShape_Port.WIDTH;
                    shapePort.X = (_moduleArea.X) + (3f * _moduleArea.GetFirstModuleWidth() / 4f) - shapePort.Width / 2;
                    shapePort.Y = (_moduleArea.Y) + (_moduleArea.Height);
                    break;
            }
        }
    }
}
