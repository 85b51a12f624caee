/*
 * Shows one EtherCAT port as a small 11x15 labelled box. It is coloured by the skin's E-Bus or MII
 * colour, depending on PortEtherCAT.IsMII. The two-argument constructor also keeps the owning
 * node. IsReMaster, IsGroupMaster and IsSubGroupMaster ask DiagramPortHelper.GetPosition for a
 * node's port layout and compare its Item2, Item3 and Item4 values, which belong to ports B, C and
 * D. Without a node, all three return false and NodeId cannot be read. Only a port whose Port is
 * NONE gets a connection point for starting connectors.
 */
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using Obledex.Diagram.Base.NetworkView;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Network.EtherCAT;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Drawing;

namespace Obledex.Diagram.ECAT.NetworkView.UiComponent
{
    internal sealed class DiagramShape_Port : DiagramShape
    {
        private PortEtherCAT _port;
        private NodeInfo_ECAT_Base _device;
        public static readonly float WIDTH = 11;
        public static readonly float HEIGHT = 15;

        public DiagramShape_Port(PortEtherCAT port, NodeInfo_ECAT_Base nodeInfo)
        {
            _port = port;
            Initial();
            // The colour is set after Initial so that it replaces the red default Initial applies.
            if (!_port.IsMII)
            {
                this.Appearance.BackColor = AutoColorDefine.FromSkin.ECAT_EBUS_COLOR;
            }
            else
            {
                this.Appearance.BackColor = AutoColorDefine.FromSkin.ECAT_MII_COLOR;
            }

            _device = nodeInfo;
            Content = _port.Port.ToString();
            SelectionLayer = UniqueSelectionLayer.NewInstance;
        }

        /// <summary>
        /// No node is kept, so IsJunctionSubDevice and the three role checks return false.
        /// </summary>
        public DiagramShape_Port(PortEtherCAT port)
        {
            _port = port;
            Initial();
            if (!_port.IsMII)
            {
                this.Appearance.BackColor = AutoColorDefine.FromSkin.ECAT_EBUS_COLOR;
            }
            else
            {
                this.Appearance.BackColor = AutoColorDefine.FromSkin.ECAT_MII_COLOR;
            }

            Content = _port.Port.ToString();
            SelectionLayer = UniqueSelectionLayer.NewInstance;
        }

        public PortEtherCAT PortEtherCAT => _port;
        public Port Port => _port.Port;
        public bool IsJunctionSubDevice => _device is NodeInfo_ECAT_SubDevice;
        /// <summary>
        /// True only when the port has a link and the node at its far end is a
        /// NodeInfo_ECAT_SubDevice.
        /// </summary>
        public bool IsConnectedJunctionSubDevice => _port.ConnectTo != null && _port.ConnectTo.Node is NodeInfo_ECAT_SubDevice;
        public DiagramPortHelper.PortPosition PortPosition { get; set; }
        public PhysicsType PhysicsType => _port.PhysicsType;
        public bool IsMii => _port.IsMII;
        public string PortLabel => _port.PortLabel;

        /// <summary>
        /// True when this port is B, C or D and its layout slot (Item2 for B, Item3 for C, Item4
        /// for D) is any Bottom_ position. For example, port C with Item3 at Bottom_Center gives
        /// true, while port A goes to the default case and gives false.
        /// </summary>
        public bool IsReMaster
        {
            get
            {
                if (_device == null)
                {
                    return false;
                }

                if (_port.Port == Port.NONE)
                {
                    return false;
                }

                // The layout is looked up again on every read; nothing is cached.
                var positions = DiagramPortHelper.GetPosition(_device);

                var port1Pos = positions.Item2;
                var port2Pos = positions.Item3;
                var port3Pos = positions.Item4;

                switch (_port.Port)
                {
                    case Port.B:
                        if (port1Pos == DiagramPortHelper.PortPosition.Bottom_Left
                           || port1Pos == DiagramPortHelper.PortPosition.Bottom_Center
                           || port1Pos == DiagramPortHelper.PortPosition.Bottom_Right)
                        {
                            return true;
                        }
                        break;

                    case Port.C:
                        if (port2Pos == DiagramPortHelper.PortPosition.Bottom_Left
                           || port2Pos == DiagramPortHelper.PortPosition.Bottom_Center
                           || port2Pos == DiagramPortHelper.PortPosition.Bottom_Right)
                        {
                            return true;
                        }

                        break;

                    case Port.D:
                        if (port3Pos == DiagramPortHelper.PortPosition.Bottom_Left
                           || port3Pos == DiagramPortHelper.PortPosition.Bottom_Center
                           || port3Pos == DiagramPortHelper.PortPosition.Bottom_Right)
                        {
                            return true;
                        }
                        break;

                    default:
                        return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Checks the layout of the node at the other end of the link, not this device. It is true
        /// when any port of that node sits at Left_Lower, whatever its number. Only connected MII
        /// ports reach the lookup; an MII port with no link gives false.
        /// </summary>
        public bool IsSubGroupMaster
        {
            get
            {
                if (_device == null)
                {
                    return false;
                }

                if (_port.Port == Port.NONE || _port.IsMII == false || _port.ConnectTo == null)
                {
                    return false;
                }

                var positions = DiagramPortHelper.GetPosition(_port.ConnectTo.Node);

                var port1Pos = positions.Item2;
                var port2Pos = positions.Item3;
                var port3Pos = positions.Item4;

                if (port1Pos == DiagramPortHelper.PortPosition.Left_Lower
                    || port2Pos == DiagramPortHelper.PortPosition.Left_Lower
                    || port3Pos == DiagramPortHelper.PortPosition.Left_Lower)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Unlike IsSubGroupMaster, this checks this device's own layout, and the slot must match
        /// the port letter. Port D with Item4 at Left_Lower gives true, but port B with only Item4
        /// at Left_Lower gives false. Non-MII ports always give false.
        /// </summary>
        public bool IsGroupMaster
        {
            get
            {
                if (_device == null)
                {
                    return false;
                }

                if (_port.Port == Port.NONE)
                {
                    return false;
                }

                if (_port.IsMII == true)
                {
                    var positions = DiagramPortHelper.GetPosition(_device);

                    var port1Pos = positions.Item2;
                    var port2Pos = positions.Item3;
                    var port3Pos = positions.Item4;

                    if ((port1Pos == DiagramPortHelper.PortPosition.Left_Lower && Port == Port.B)
                        || (port2Pos == DiagramPortHelper.PortPosition.Left_Lower && Port == Port.C)
                        || (port3Pos == DiagramPortHelper.PortPosition.Left_Lower && Port == Port.D))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Null when the port has no link.
        /// </summary>
        public NodeInfo_ECAT_Base ConnectTo => _port.ConnectTo?.Node;

        /// <summary>
        /// Needs the two-argument constructor, since _device is null otherwise.
        /// </summary>
        public Guid NodeId => _device.Id;

        /// <summary>
        /// Reads the Port property, so _port must be assigned before this runs, as both
        /// constructors do.
        /// </summary>
        private void Initial()
        {
            Position = new PointFloat(0, 0);
            this.MinWidth = 1;
            this.MinHeight = 1;
            Width = WIDTH;
            Height = HEIGHT;
            this.CanCopy = false;
            this.CanDelete = false;
            this.CanEdit = false;
            this.CanResize = false;
            this.CanRotate = false;
            this.CanMove = false;
            // Unlike the other shapes here, ports can be selected.
            this.CanSelect = true;
            this.CanAttachConnectorEndPoint = false;
            this.Appearance.BorderSize = DiagramParameters.BORDER_SIZE;
            this.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            this.Appearance.Font = new Font("Tahoma", 7, FontStyle.Bold);
            this.Appearance.BackColor = System.Drawing.Color.Red;
            this.Appearance.ForeColor = System.Drawing.Color.White;

            // Only a port with no letter gets a centre point and lets connectors begin on it.
            // Every real port has no connection points.
            if (Port == Port.NONE)
            {
                this.ConnectionPoints = new PointCollection(new PointFloat[] { new PointFloat(0.5f, 0.5f) });
                this.CanAttachConnectorBeginPoint = true;
            }
            else
            {
                this.ConnectionPoints = null;
                this.CanAttachConnectorBeginPoint = false;
            }
        }
    }
}
