/*
 * Shows the IP address of one EtherNet/IP port of a module as a diagram label, and keeps it
 * current by subscribing to that port's address-change event until the shape is disposed. The
 * handler passes each update through the owning diagram's Invoke. A parameterless constructor
 * builds a rotated "  ..." placeholder that is bound to no module. Both constructors share the
 * fixed 87x20 locked-down setup in Initial.
 */
#nullable enable
using SolsaVel.Network.EtherNetIP.Structure;
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using Obledex.Diagram.Base.DeviceView;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define;
using SolsaVel.Network.DeviceBase;
using System;
using System.Drawing;
using System.Linq;

namespace Obledex.Diagram.EIP.NetworkView
{
    internal class DiagramShape_IpLabel : DiagramShape, ISkinChangeable
    {
        private ModuleBase _moduleBase;
        private int HEIGHT = 20;
        private int WIDTH = 87;
        /// <summary>
        /// Scans the module's ports for the one whose Id equals portId, shows its address and
        /// subscribes to its change event. If several ports share that Id, each is subscribed and
        /// the last one's address is shown. If none match, Content stays unset.
        /// </summary>
        internal DiagramShape_IpLabel(Guid nodeId, ModuleBase moduleBase, int portId, float textSize = 5, System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular) : base()
        {

            _moduleBase = moduleBase;
            _ = _moduleBase;
            NodeId = nodeId;
            PortId = portId;
            if (_moduleBase.FieldBus.EtherNetIp.PortList != null)
            {
                foreach (var item in _moduleBase.FieldBus.EtherNetIp.PortList)
                {
                    if (item.Id == PortId)
                    {
                        Content = item.IpAddress.ToIpAddressString();
                        item.PortChangedIpAddress += Action_PortIpAdressChanged;
                    }
                }
            }
            // Far alignment right-aligns the address text within the 87-wide box.
            Initial(textSize, fontStyle, HorzAlignment.Far);
            CanEditLabel = true;
        }
        /// <summary>
        /// Placeholder form, which leaves _moduleBase unset. Initial sets CanSelect to true, so the
        /// later CanSelect = false has to stay after the Initial call.
        /// </summary>
        internal DiagramShape_IpLabel(float textSize = 5, System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular) : base()
        {
            Initial(textSize, fontStyle, HorzAlignment.Center);
            Appearance.TextOptions.VAlignment = VertAlignment.Bottom;
            CanEditLabel = false;
            Content = "  ...";
            Angle = 90;
            CanSelect = false;
        }

        public bool CanEditLabel { get; }

        public Guid NodeId { get; }

        public Guid ModuleId => _moduleBase.Id;
       
        public int PortId { get; }

        /// <summary>
        /// Looks the port up again on every read, so it reports the port's current address rather
        /// than the label's Content.
        /// </summary>
        public string IpAddress => _moduleBase.FieldBus.EtherNetIp.PortList.FirstOrDefault(x => x.Id == PortId).IpAddress.ToIpAddressString();

        public void ChangeSkin()
        {
            Appearance.ForeColor = AutoColorDefine.FromSkin.TEXT_DEFAULT;
        }
        /// <summary>
        /// Removes the handler from every port with the matching Id, mirroring the constructor, so
        /// the ports stop holding a reference to this shape. The null checks let the placeholder
        /// form dispose without touching a module.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_moduleBase is not null && _moduleBase.FieldBus.EtherNetIp is not null && _moduleBase.FieldBus.EtherNetIp.PortList != null)
            {
                foreach (var item in _moduleBase.FieldBus.EtherNetIp.PortList)
                {
                    if (item.Id == PortId)
                    {
                        item.PortChangedIpAddress -= Action_PortIpAdressChanged;
                    }
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Filters by id again, then sets Content through the diagram's Invoke. If the shape is not
        /// in a diagram, GetDiagram returns null and the update is dropped.
        /// </summary>
        private void Action_PortIpAdressChanged(PortEtherNetIp portEtherNet, int id, uint ipAddress)
        {
            if (id == PortId)
            {
                GetDiagram()?.Invoke(new Action(() =>
                {
                    Content = ipAddress.ToIpAddressString();
                }));
            }
        }
        /// <summary>
        /// Places the shape at 0,0, disables copy, delete, edit, resize, rotate, move and connector
        /// attachment, and makes the background and border transparent. ChangeSkin reapplies only
        /// the text color.
        /// </summary>
        private void Initial(float textSize = 5, System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular, HorzAlignment aligment = HorzAlignment.Far)
        {
            Appearance.TextOptions.HAlignment = aligment;
            Height = HEIGHT;
            Width = WIDTH;
            Position = new PointFloat(0, 0);
            CanCopy = false;
            CanDelete = false;
            CanEdit = false;
            CanResize = false;
            CanRotate = false;
            CanMove = false;
            CanSelect = true;
            CanAttachConnectorEndPoint = false;
            CanAttachConnectorBeginPoint = false;
            Appearance.Font = new System.Drawing.Font("Tahoma", textSize, fontStyle);
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.ForeColor = AutoColorDefine.FromSkin.TEXT_DEFAULT;
            SelectionLayer = UniqueSelectionLayer.NewInstance;
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.BorderSize = 0;
        }
    }
}
