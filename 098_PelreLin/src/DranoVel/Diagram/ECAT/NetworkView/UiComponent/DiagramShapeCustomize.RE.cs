/*
 * Draws a dark green, locked RE box in one of two forms chosen at construction. When
 * isUseToConnectedPort is true it is a small 25 by 15 tag that can be selected; otherwise it is a
 * 50 by 50 box that cannot. The constructor stores the flag and the port, sets the id through
 * ChangeReId, and only then runs Initial. Initial's font choice reads ReId, so reversing that
 * order would size the font from an id of zero.
 */
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI.Appearance;
using PelreLin.DranoVel.Network.EtherCAT;
using System;
using System.Drawing;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
    /// <summary>
    /// A dark green rectagle which used to present a RE device.
    /// It can connect either MII or BUS port.
    /// If it connects with MII port, shapes more larger.
    /// </summary>
    internal sealed class DiagramShape_RE : DiagramShape
    {
        private static readonly float WIDTH = 50;
        private static readonly float HEIGHT = 50;
        private static readonly float CONNECTED_PORT_WIDTH = 25;
        private static readonly float CONNECTED_PORT_HEIGHT = 15;
        private NodeInfo_ECAT_DeviceBase _device;
        private readonly bool _isUseToConnectedPort;

        public DiagramShape_RE(uint reId, SolsaVel.ProjectFile.V0008.Port port, NodeInfo_ECAT_Base nodeInfo, bool isUseToConnectedPort = true)
        {
            // Null if nodeInfo is not a device; NodeId then throws.
            _device = nodeInfo as NodeInfo_ECAT_DeviceBase;
            PortType = port;
            _isUseToConnectedPort = isUseToConnectedPort;
            ChangeReId(reId);
            Initial();
        }

        public SolsaVel.ProjectFile.V0008.Port PortType { get;  }
        public uint ReId { get; private set; }
        public bool IsUseToConnectedPort => _isUseToConnectedPort;
        public Guid NodeId => _device.Id;

        /// <summary>
        /// The tag form shows RE plus the id and splits it onto two lines from 1000 up: 17 gives
        /// RE17, while 1500 gives RE, a line break, then 1500. The box form always puts the id on
        /// the first line and the device's station address on the second. That second line is blank
        /// when the node is not a device, because string.Format writes a null argument as empty
        /// text.
        /// </summary>
        internal void ChangeReId(uint changedReId)
        {
            ReId = changedReId;
            if (_isUseToConnectedPort)
            {
                Content = (ReId < 1000) ?
                    string.Format("RE{0}", ReId) :
                    string.Format("RE\n{0}", ReId);
            }
            else
            {
                Content = string.Format("RE{0}\n{1}",
                                    ReId,
                                    _device?.Information.StationAddress);
            }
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

            CanAttachConnectorBeginPoint = false;
            CanAttachConnectorEndPoint = false;
            CanChangeParameter = false;

            Shape = BasicShapes.RoundCornerRectangle;
            Appearance.BorderSize = DiagramParameters.BORDER_SIZE;
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.BackColor = Color.DarkOliveGreen;
            Appearance.ForeColor = Color.White;
            ConnectionPoints = new PointCollection(new[] { new PointFloat(.5f, .5f) });

            // The tag's font size depends on the id's digit count at construction: under 10 uses 7
            // points, under 100 uses 6, and anything larger uses 5. For example, 7 gets 7 points,
            // 42 gets 6 and 512 gets 5. A later ChangeReId updates the text but keeps this font.
            if (_isUseToConnectedPort)
            {
                Width = CONNECTED_PORT_WIDTH;
                MinHeight = CONNECTED_PORT_HEIGHT;
                Height = CONNECTED_PORT_HEIGHT;

                CanSelect = true;
                if (ReId < 10)
                {
                    Appearance.Font = new Font("Tahoma", 7, FontStyle.Bold);
                }
                else if (ReId < 100)
                {
                    Appearance.Font = new Font("Tahoma", 6, FontStyle.Bold);
                }
                else
                {
                    Appearance.Font = new Font("Tahoma", 5, FontStyle.Bold);
                } 
            }
            else
            {
            Width = WIDTH;
            Height = HEIGHT;
            CanSelect = false;
            Appearance.Font = new Font("Tahoma", 9, FontStyle.Bold);
            }
        }
  }
 }
