/*
 * Wraps one EtherCAT port of a node as a small 11 by 15 selectable shape labelled with its port
 * letter. It is filled with the skin's MII color for MII ports and its E-Bus color otherwise, and
 * port A is the only one given a center connection point from which connectors may start. The role
 * properties IsReMaster, IsSubGroupMaster and IsGroupMaster ask DiagramPortHelper.GetPosition for
 * layout slots and test how this port relates to them. Each of them returns false for port A and
 * when no owning node was given.
 */
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI.Appearance;
using PelreLin.DranoVel.Network.EtherCAT;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
    internal sealed class DiagramShape_Port : DiagramShape
    {
        private PelreLin.DranoVel.Network.EtherCAT.PortEtherCAT _port;
        private PelreLin.DranoVel.Network.EtherCAT.NodeInfo_ECAT_Base _device;
        public static readonly float WIDTH = 11;
        public static readonly float HEIGHT = 15;

        /// <summary>
        /// The port must be stored before Initial runs, because Initial reads Port to decide the
        /// connection points. The red fill that Initial sets is then replaced by the MII or E-Bus
        /// skin color.
        /// </summary>
        public DiagramShape_Port(PelreLin.DranoVel.Network.EtherCAT.PortEtherCAT port, PelreLin.DranoVel.Network.EtherCAT.NodeInfo_ECAT_Base nodeInfo)
        {
            _port = port;
            Initial();
            if (!_port.IsMII)
            {
                Appearance.BackColor = AutoColorDefine.FromSkin.ECAT_EBUS_COLOR;
            }
            else
            {
                Appearance.BackColor = AutoColorDefine.FromSkin.ECAT_MII_COLOR;
            }
            _device = nodeInfo;
            this.Content = _port.Port.ToString();

            this.SelectionLayer = Obledex.Diagram.Base.NetworkView.UniqueSelectionLayer.NewInstance;
        }
        /// <summary>
        /// Leaves the owning node null, so every role property returns false and NodeId throws a
        /// NullReferenceException for shapes built this way.
        /// </summary>
        public DiagramShape_Port(PelreLin.DranoVel.Network.EtherCAT.PortEtherCAT port)
        {
            _port = port;
            Initial();
            if (!_port.IsMII)
            {
                Appearance.BackColor = AutoColorDefine.FromSkin.ECAT_EBUS_COLOR;
            }
            else
            {
                Appearance.BackColor = AutoColorDefine.FromSkin.ECAT_MII_COLOR;
            }
            this.Content = _port.Port.ToString();
            this.SelectionLayer = Obledex.Diagram.Base.NetworkView.UniqueSelectionLayer.NewInstance;
        }
        public PelreLin.DranoVel.Network.EtherCAT.PortEtherCAT PortEtherCAT => _port;
        public SolsaVel.ProjectFile.V0008.Port Port => _port.Port;
        /// <summary>
        /// True when the owning node itself is a NodeInfo_ECAT_SubDevice; a null owner gives false.
        /// </summary>
        public bool IsJunctionSubDevice => _device is NodeInfo_ECAT_SubDevice;
        /// <summary>
        /// Looks at the node on the far side of the port rather than at the owner; an unconnected
        /// port gives false.
        /// </summary>
        public bool IsConnectedJunctionSubDevice => (_port.ConnectTo != null && _port.ConnectTo.Node is NodeInfo_ECAT_SubDevice);
        public DiagramPortHelper.PortPosition PortPosition { get; set; }
        public SolsaVel.ProjectFile.V0008.PhysicsType PhysicsType => _port.PhysicsType;
        public bool IsMii => _port.IsMII;
        /// <summary>
        /// Maps ports B, C and D to the first, second and third slot returned for the owning node.
        /// It is true only when that slot is on the bottom row, for example port C whose second
        /// slot is Bottom_Center. Ports A and NONE fall through to false.
        /// </summary>
        public bool IsReMaster
        {
            get
            {
                if (_device == null) return false;
                if (_port.Port == SolsaVel.ProjectFile.V0008.Port.A) return false;
                (DiagramPortHelper.PortPosition physicsShapePosition, DiagramPortHelper.PortPosition PortPosition1, DiagramPortHelper.PortPosition PortPosition2, DiagramPortHelper.PortPosition PortPosition3) = DiagramPortHelper.GetPosition(_device);

                switch (_port.Port)
                {
                    case SolsaVel.ProjectFile.V0008.Port.A: break;
                    case SolsaVel.ProjectFile.V0008.Port.B:
                        if (PortPosition1 == DiagramPortHelper.PortPosition.Bottom_Left ||
                            PortPosition1 == DiagramPortHelper.PortPosition.Bottom_Center ||
                            PortPosition1 == DiagramPortHelper.PortPosition.Bottom_Right)
                        {
                            return true;
                        }
                        break;
                    case SolsaVel.ProjectFile.V0008.Port.C:
                        if (PortPosition2 == DiagramPortHelper.PortPosition.Bottom_Left ||
                            PortPosition2 == DiagramPortHelper.PortPosition.Bottom_Center ||
                            PortPosition2 == DiagramPortHelper.PortPosition.Bottom_Right)
                        {
                            return true;
                        }
                        break;
                    case SolsaVel.ProjectFile.V0008.Port.D:
                        if (PortPosition3 == DiagramPortHelper.PortPosition.Bottom_Left ||
                            PortPosition3 == DiagramPortHelper.PortPosition.Bottom_Center ||
                            PortPosition3 == DiagramPortHelper.PortPosition.Bottom_Right)
                        {
                            return true;
                        }
                        break;
                    case SolsaVel.ProjectFile.V0008.Port.NONE: break;
                    default:
                        return false;
                }
                return false;
            }
        }
        /// <summary>
        /// Requires an MII port other than A that is connected, then examines the layout of the
        /// connected node, not the owner. If any of that node's three slots is Left_Lower, the
        /// result is true, whichever letter this port has.
        /// </summary>
        public bool IsSubGroupMaster
        {
            get
            {
                if (_device == null) return false;
                if (_port.Port == SolsaVel.ProjectFile.V0008.Port.A) return false;
                if (!_port.IsMII)
                {
                    return false;
                }
                if (_port.ConnectTo == null) return false;
                (DiagramPortHelper.PortPosition physicsShapePosition, DiagramPortHelper.PortPosition PortPosition1, DiagramPortHelper.PortPosition PortPosition2, DiagramPortHelper.PortPosition PortPosition3) = DiagramPortHelper.GetPosition(_port.ConnectTo.Node);

                if (PortPosition1 == DiagramPortHelper.PortPosition.Left_Lower ||
                    PortPosition2 == DiagramPortHelper.PortPosition.Left_Lower ||
                    PortPosition3 == DiagramPortHelper.PortPosition.Left_Lower)
                {
                    return true;
                }

                return false;
            }
        }
        /// <summary>
        /// Requires an MII port other than A and checks the owner's layout. It is true only when
        /// the slot matching this port's own letter is Left_Lower: port B with a first slot of
        /// Left_Lower qualifies, but port B with only its third slot at Left_Lower does not.
        /// </summary>
        public bool IsGroupMaster
        {
            get
            {
                if (_device == null) return false;
                if (_port.Port == SolsaVel.ProjectFile.V0008.Port.A) return false;
                if (_port.IsMII)
                {
                    (DiagramPortHelper.PortPosition physicsShapePosition, DiagramPortHelper.PortPosition PortPosition1, DiagramPortHelper.PortPosition PortPosition2, DiagramPortHelper.PortPosition PortPosition3) = DiagramPortHelper.GetPosition(_device);
                    if ((PortPosition1 == DiagramPortHelper.PortPosition.Left_Lower && Port == SolsaVel.ProjectFile.V0008.Port.B) ||
                        (PortPosition2 == DiagramPortHelper.PortPosition.Left_Lower && Port == SolsaVel.ProjectFile.V0008.Port.C) ||
                        (PortPosition3 == DiagramPortHelper.PortPosition.Left_Lower && Port == SolsaVel.ProjectFile.V0008.Port.D))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Null when the port is unconnected.
        /// </summary>
        public PelreLin.DranoVel.Network.EtherCAT.NodeInfo_ECAT_Base ConnectTo => _port.ConnectTo?.Node;
        public System.Guid NodeId => _device.Id;

        private void Initial()
        {
            Position = new PointFloat(0, 0);
            MinWidth = 1;
            MinHeight = 1;
            Width = WIDTH;
            Height = HEIGHT;

            CanCopy = false;
            CanDelete = false;
            CanEdit = false;
            CanResize = false;
            CanRotate = false;
            CanMove = false;
            CanSelect = true;

            CanAttachConnectorEndPoint = false;
            Appearance.BorderSize = DiagramParameters.BORDER_SIZE;
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.Font = new System.Drawing.Font("Tahoma", 7f, System.Drawing.FontStyle.Bold);
            Appearance.BackColor = System.Drawing.Color.Red;
            Appearance.ForeColor = System.Drawing.Color.White;
            // Only port A gets a center connection point and may begin a connector. Other ports
            // have no connection points, so connectors can neither start nor end on them.
            if (Port == SolsaVel.ProjectFile.V0008.Port.A)
            {
                ConnectionPoints = new PointCollection(new[] { new PointFloat(.5f, .5f) });
                CanAttachConnectorBeginPoint = true;
            }
            else
            {
                ConnectionPoints = null;
                CanAttachConnectorBeginPoint = false;
            }
        }
    }
}
