/*
 * Shows the EtherNet/IP addresses of one node's communication modules as a small fixed-size block
 * of label shapes. The constructor stores the node id, group role and module list before calling
 * `Initial` and `Redraw`, because `Redraw` reads those fields. `Redraw` counts all ports: with
 * more than two it shows only the first port plus a bold summary label and enables the tooltip
 * flag. Otherwise it adds labels per module through `AddIpLabel`. `UpdateUiState` and `ChangeSkin`
 * restyle the labels already present, and `GetNodeAllIpList` reports every port address regardless
 * of what is drawn.
 */
namespace Obledex.Diagram.EIP.NetworkView
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using DevExpress.XtraDiagram;
    using SolsaVel.Common.CustomUI.Appearance;
    using SolsaVel.Common.Utility;
    using SolsaVel.Common.Utility.Extension;
    using SolsaVel.Define.Appearance;
    using SolsaVel.Define.Enum;
    using SolsaVel.Network.DeviceBase;
    using MoreLinq;

    internal class DiagramContainer_IpArea : DiagramContainer, ISkinChangeable
    {
        /// <summary>
        /// Default container size used by `Initial`.
        /// </summary>
        private int HEIGHT = 40;
        private int WIDTH = 90;
        /// <summary>
        /// Total port count across all communication modules, recomputed on each `Redraw`.
        /// </summary>
        private int _nowIpNumCount;
        private IList<ModuleBase> _communicationModuleBaseList;
        /// <summary>
        /// Group role decides whether a single-port module gets one bottom-anchored label in
        /// `AddIpLabel`.
        /// </summary>
        private DiagramContainer_NodeGroup.NodeGroupRole _groupRole;

        public DiagramContainer_IpArea(Guid nodeId, DiagramContainer_NodeGroup.NodeGroupRole nodeGroupRole, IList<ModuleBase> communicationModuleBaseList)
        {
            this.NodeId = nodeId;
            this.IsEnableToolTip = false;
            this._communicationModuleBaseList = communicationModuleBaseList;
            this._groupRole = nodeGroupRole;
            Initial();
            this.Redraw();
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        public Guid NodeId { get; }

        /// <summary>
        /// Set to true only by `Redraw` when labels are collapsed; nothing here resets it to false.
        /// </summary>
        public bool IsEnableToolTip { get; private set; }

        public void ChangeSkin()
        {
            // Skin changes are forwarded to every child item that implements `ISkinChangeable`.
            var itemList = Items.OfType<ISkinChangeable>();
            foreach (var item in itemList)
            {
                item.ChangeSkin();
            }
        }

        /// <summary>
        /// Returns one tuple per port of every module, in the order (node id, module id, port id,
        /// address string), including ports not drawn as labels.
        /// </summary>
        public IList<(Guid, Guid, int, string)> GetNodeAllIpList()
        {
            var ipInfo_List = new List<(Guid, Guid, int, string)>();

            foreach (var module in this._communicationModuleBaseList)
            {
                foreach (var port in module.FieldBus.EtherNetIp.PortList)
                {
                    ipInfo_List.Add((this.NodeId, module.Id, port.Id, port.IpAddress.ToIpAddressString()));
                }
            }

            return ipInfo_List;
        }

        internal void Redraw()
        {
            // Old labels are removed before new ones are added; when the container is not yet in a
            // diagram, as during construction, the null-conditional call skips deletion.
            this.GetDiagram()?.DeleteItems(this.Items.OfType<DiagramShape_IpLabel>());

            _nowIpNumCount = 0;
            foreach (var m in this._communicationModuleBaseList)
            {
                // Example: two modules with 1 and 2 ports give a count of 3, which selects the
                // collapsed display.
                _nowIpNumCount += m.FieldBus.EtherNetIp.PortList.Count();
            }

            if (_nowIpNumCount > 2)
            {
                //if more than two IPs, show only the first IP and add a summary label below it
                this.IsEnableToolTip = true;

                ModuleBase moduleBase = this._communicationModuleBaseList.First();
                DiagramShape_IpLabel diagramShape_IpLabel_Top = new DiagramShape_IpLabel(this.NodeId, this._communicationModuleBaseList.First(), moduleBase.FieldBus.EtherNetIp.PortList.First().Id, 8f, FontStyle.Regular);
                DiagramShape_IpLabel diagramShape_IpLabel_Bottom = new DiagramShape_IpLabel(10f, FontStyle.Bold);
                // The summary label is placed directly under the top label.
                diagramShape_IpLabel_Bottom.Y = diagramShape_IpLabel_Top.Y + diagramShape_IpLabel_Top.Height;
                Items.Add(diagramShape_IpLabel_Bottom);
                Items.Add(diagramShape_IpLabel_Top);
            }
            else
            {
                //Show all IP
                foreach (var module in this._communicationModuleBaseList)
                {
                    AddIpLabel(module);
                }
            }
            this.Alignment();
        }

        internal void UpdateUiState(NodeEditStatus status)
        {
            if (status == NodeEditStatus.Online)
            {
                foreach (var item in Items.OfType<DiagramShape_IpLabel>())
                {
                    // Online labels keep the default skin text color with alpha
                    // `TRANSPARENT_IMAGE` × 255 truncated to int, e.g. a factor of 0.5 gives alpha
                    // 127.
                    item.Appearance.ForeColor = Color.FromArgb((int)(AppearanceDefine.TRANSPARENT_IMAGE * 255), AutoColorDefine.FromSkin.TEXT_DEFAULT);
                }
            }
            else
            {
                foreach (var item in Items.OfType<DiagramShape_IpLabel>())
                {
                    // Any other status restores the fully opaque default text color.
                    item.Appearance.ForeColor = AutoColorDefine.FromSkin.TEXT_DEFAULT;
                }
            }
        }

        internal void Alignment()
        {
        }

        private void AddIpLabel(ModuleBase moduleBase)
        {
            if (moduleBase.FieldBus.EtherNetIp.PortList != null)
            {
                // A module with exactly one port in a Master or Scanner group gets one label for
                // port id 0, anchored to the container's bottom edge, and the `return` skips the
                // per-port loop.
                if (moduleBase.FieldBus.EtherNetIp.PortList.Count() == 1)
                {
                    if (this._groupRole == DiagramContainer_NodeGroup.NodeGroupRole.Master || this._groupRole == DiagramContainer_NodeGroup.NodeGroupRole.Scanner)
                    {
                        DiagramShape_IpLabel diagramShape_IpLabel = new DiagramShape_IpLabel(this.NodeId, moduleBase, 0, 8f, FontStyle.Regular);
                        diagramShape_IpLabel.Y = this.Height - diagramShape_IpLabel.Height;

                        Items.Add(diagramShape_IpLabel);
                        return;
                    }
                }

                // In all other cases every port of the module gets its own label.
                foreach (var port in moduleBase.FieldBus.EtherNetIp.PortList)
                {
                    DiagramShape_IpLabel diagramShape_IpLabel = new DiagramShape_IpLabel(this.NodeId, moduleBase, port.Id, 8f, FontStyle.Regular);
                    if (Items.OfType<DiagramShape_IpLabel>().Any())
                    {
                        // MoreLinq `MaxBy` yields all items sharing the largest Y, so `First`
                        // picks one reference label.
                        var maxY = Items.OfType<DiagramShape_IpLabel>().MaxBy(x => x.Position.Y).First();
                        diagramShape_IpLabel.Y = maxY.X + maxY.Height;
                    }
                    else
                    {
                        // The first label added starts at the top of the container.
                        diagramShape_IpLabel.Y = 0;
                    }
                    Items.Add(diagramShape_IpLabel);
                }
            }
        }

        /// <summary>
        /// Fixes the block at `WIDTH` × `HEIGHT` with a transparent background and no border, and
        /// disables moving, selecting, editing, deleting and connector attachment.
        /// `ClipItemsToBounds` is false, so labels beyond the block stay visible.
        /// </summary>
        private void Initial()
        {
            this.Padding = new Padding(1);
            this.Width = this.WIDTH;
            this.Height = this.HEIGHT;
            this.CanResize = false;
            this.Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            this.CanAddItems = false;
            this.CanEdit = false;
            this.CanMove = false;
            this.CanSelect = false;
            this.ItemsCanSelect = false;
            this.ItemsCanMove = false;
            this.Appearance.BorderSize = 0;
            this.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            this.CanAttachConnectorEndPoint = false;
            this.CanAttachConnectorBeginPoint = false;
            this.CanDelete = false;
            this.ClipItemsToBounds = false;
        }
    }
}
