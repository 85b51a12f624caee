/*
 * Builds a non-interactive strip that holds one red port shape for each EtherNet/IP port and keeps
 * each shape's label in step with its port's IP address. The constructor sets a fixed size and
 * appearance, adds a shape per port while subscribing to that port's address-change event, and
 * then spaces the shapes in one row. Address changes arrive through the event and are matched to a
 * shape by port id. They are applied on the diagram control's thread, and Dispose removes the same
 * subscriptions.
 */
using SolsaVel.Network.EtherNetIP.Structure;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define;
using SolsaVel.Define.Appearance;
using DevExpress.XtraDiagram;

namespace Obledex.Diagram.EIP.NetworkView
{
    internal class DiagramContainer_LogicPortArea : DiagramContainer
    {
        private readonly IEnumerable<PortEtherNetIp> _portList;
        private readonly Guid _nodeId;
        private readonly Guid _moduleId;
        private readonly DiagramContainer_NodeGroup.NodeGroupRole _groupRole;
        private int _portSpace = 5;

        public DiagramContainer_LogicPortArea(Guid nodeId, Guid moduleId, DiagramContainer_NodeGroup.NodeGroupRole groupRole, float width, IEnumerable<PortEtherNetIp> portList)
        {
            _portList = portList;
            _nodeId = nodeId;
            _moduleId = moduleId;
            _groupRole = groupRole;

            // Initial must set the width before Alignment centres the row against it, and
            // DrawOnBoardPort must add the shapes before Alignment can measure and place them.
            Initial(width);
            DrawOnBoardPort();
            Alignment();
        }

        public void ChangeOpacity(float percent)
        {
            // Only the exact TRANSPARENT_IMAGE value gives translucent red, with alpha
            // TRANSPARENT_IMAGE * 255; any other percent restores opaque red.
            if (percent == AppearanceDefine.TRANSPARENT_IMAGE)
            {
                foreach (var item in Items.OfType<DiagramShape_LogicPort>())
                    item.Appearance.BackColor = Color.FromArgb((int)(AppearanceDefine.TRANSPARENT_IMAGE * 255), Color.Red);
            }
            else
            {
                foreach (var item in Items.OfType<DiagramShape_LogicPort>())
                    item.Appearance.BackColor = Color.Red;
            }
        }

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            // Detaching releases the handlers the ports hold, so later address changes no longer
            // reach this disposed strip.
            if (_portList != null)
            {
                foreach (var port in _portList)
                    port.PortChangedIpAddress -= Action_PortIpAdressChanged;
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Private method implement

        private void Alignment()
        {
            // No port shape is added when the port list is null or empty, so there is nothing to
            // lay out.
            var firstPort = Items.OfType<DiagramShape_LogicPort>().FirstOrDefault();
            if (firstPort == null)
                return;
            var itemWidth = firstPort.Width;
            // Row width is all items' widths, plus one gap between each pair, plus padding on both
            // sides: three 17-wide ports give 51 + 10 + 2 * PADDING_SIZE.
            var shapeTotalWidth = (Items.Count() * itemWidth) + ((Items.Count() - 1) * _portSpace) + DiagramParameters.PADDING_SIZE * 2;
            var extraPixel = 0f;
            // A row wider than the strip widens the strip and starts at x 0; otherwise the spare
            // width is split evenly, so a 70-wide row in a 100-wide strip starts at 15.
            if (shapeTotalWidth > Width)
                Width = shapeTotalWidth;
            else
                extraPixel = (Width - shapeTotalWidth) / 2;

            var posX = extraPixel;
            foreach (var item in Items.OfType<DiagramShape_LogicPort>())
            {
                item.X = posX;
                posX = item.X + item.Width + _portSpace;
            }
        }

        private void DrawOnBoardPort()
        {
            if (_portList != null)
            {
                foreach (var port in _portList)
                {
                    AddLogicalPort(port.Id, port.IpAddress.ToIpAddressString());
                    port.PortChangedIpAddress += Action_PortIpAdressChanged;
                }
            }
        }

        private void Action_PortIpAdressChanged(PortEtherNetIp portEtherNet, int id, uint ipAddress)
        {
            // The matching shape is relabelled through the diagram control's Invoke, which runs
            // the update on the control's thread whichever thread raised the event. An unknown
            // port id or a null diagram control leaves everything unchanged.
            var portShape = Items.OfType<DiagramShape_LogicPort>().FirstOrDefault(x => x.PortId == id);
            if (portShape != null)
            {
                var diagramControl = GetDiagram();
                diagramControl?.Invoke(new Action(() => { portShape.SetContent(ipAddress.ToIpAddressString()); }));
            }
        }

        private void AddLogicalPort(int portId, string ipAddress)
        {
            var portShape = new DiagramShape_LogicPort(_nodeId, _moduleId, portId, _groupRole, ipAddress);
            Items.Add(portShape);
        }

        private void Initial(float width)
        {
            // The extra 6 equals the 3-unit padding set below, on top and bottom.
            Height = DiagramContainer_Module.LOGIC_PORT_AREA_HEIGHT + 6;
            Width = width;
            CanCopy = false;
            CanDelete = false;
            CanEdit = false;
            CanResize = false;
            CanRotate = false;
            CanMove = false;
            CanSelect = false;
            CanAttachConnectorEndPoint = false;
            CanAttachConnectorBeginPoint = false;
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.BorderSize = 0;
            Padding = new Padding(3);
        }
        #endregion
    }
}
