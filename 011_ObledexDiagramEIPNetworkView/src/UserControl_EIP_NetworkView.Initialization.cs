using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Diagram.Core;
using DevExpress.XtraBars;
using Obledex.Diagram.Base.NetworkView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;

namespace Obledex.Diagram.EIP.NetworkView
{
    /// <summary>Asks the host to open the device view (and the edit-area tab) of a node.</summary>
    public delegate void ShowDeviceViewHandler(ShowDeviceViewEventArgs e, bool raiseNotify, EditAreaInnerTab tab);

    // The init, layout, focus and online members that the other files of this view call.
    public sealed partial class UserControl_EIP_NetworkView
    {
        public event ShowDeviceViewHandler Notify_ShowDeviceView;

        public event Action<ShowPLCTagViewEventArgs> Notify_ShowPLCTagView;

        /// <summary>Set to cancel the comparison/download and the checks of the online mode.</summary>
        public ReferenceBool IsOnlineCanceled { get; } = new ReferenceBool();

        private void RaiseNotify_ShowTagPage(ShowPLCTagViewEventArgs e) => Notify_ShowPLCTagView?.Invoke(e);

        private void InitForm()
        {
            diagramControl.OptionsBehavior.AllowEmptySelection = false;
            diagramControl.OptionsView.ShowRulers = false;
            diagramControl.OptionsView.ShowGrid = false;
            diagramControl.OptionsView.ShowPageBreaks = false;
            diagramControl.OptionsBehavior.SnapToGrid = false;
            diagramControl.OptionsBehavior.SnapToItems = false;
            diagramControl.OptionsView.CanvasSizeMode = CanvasSizeMode.Fill;
            diagramControl.OptionsBehavior.ActiveTool = GetDefaultActiveTool();
            diagramControl.OptionsBehavior.ConnectorTool = _factoryConnectorTool;
            diagramControl.ToolTipController = toolTipController;
            diagramControl.ToolTipController.GetActiveObjectInfo += ToolTipController_GetActiveObjectInfo;
            _diagramPanZoomHelper.Setup();
        }

        private void UserControl_EIP_NetworkView_Load(object sender, EventArgs e)
        {
            Redraw(false);
        }

        /// <summary>
        /// Puts the empty groups in place: the master (controller) group, the scanner group, the
        /// network bus group and the adapter group; each realigns the whole diagram when its
        /// size changes.
        /// </summary>
        private void InitGroup()
        {
            foreach (var group in new[]
            {
                new DiagramContainer_NodeGroup_Master(_network),
                new DiagramContainer_NodeGroup(_network, DiagramContainer_NodeGroup.NodeGroupRole.Scanner),
            })
            {
                group.Notify_AlignmentChanged += Alignment;
                diagramControl.Items.Add(group);
            }
            diagramControl.Items.Add(new DiagramContainer_NetworkBusGroup());
            var adapter = new DiagramContainer_NodeGroup(_network, DiagramContainer_NodeGroup.NodeGroupRole.Adapter);
            adapter.Notify_AlignmentChanged += Alignment;
            diagramControl.Items.Add(adapter);
        }

        /// <summary>
        /// Lays the groups out top to bottom in the order InitGroup added them, each group sized
        /// to its content first.
        /// </summary>
        private void Alignment()
        {
            float y = DiagramParameters.DIAGRAM_LEFT_TOP_RESERVE_SPACE;
            foreach (var item in diagramControl.Items.ToList())
            {
                if (item is DiagramContainer_NodeGroup nodeGroup)
                    nodeGroup.Alignment();
                else if (item is DiagramContainer_NetworkBusGroup busGroup)
                    busGroup.Alignment();
                else
                    continue;
                item.X = DiagramParameters.DIAGRAM_LEFT_TOP_RESERVE_SPACE;
                item.Y = y;
                y += item.Height + DiagramParameters.CONTAINER_GROUP_DISTANCE;
            }
        }

        /// <summary>Selects the node area of the focused node without raising the selection handling again.</summary>
        private void UpdateFocusByBuildingBlock(BuildingBlock focus)
        {
            var node = GetContainerNodeByNodeId(focus.NodeId);
            _canSelectionChanged = false;
            try
            {
                if (node == null)
                    diagramControl.ClearSelection();
                else
                    diagramControl.SelectItem(node.GetNodeArea(), ModifySelectionMode.ReplaceSelection);
            }
            finally
            {
                _canSelectionChanged = true;
            }
        }

        /// <summary>The node commands are enabled only when one node is selected and the view is not online.</summary>
        private void SetOneNodeSelectedControlAboutEnable(UiState uiState, bool raiseNotify)
        {
            bool enable = uiState != UiState.Online && diagramControl.SelectedItems.OfType<DiagramContainer_NodeArea>().Count() == 1;
            foreach (BarButtonItem item in BarButtonCollection.Values)
                item.Enabled = enable;
        }

        /// <summary>
        /// Watches the connection of a module while the network is online: the connection shows
        /// no error while the module answers a ping at its IP address, else an error.
        /// </summary>
        private Task OnlineModule(ModuleBase module, Guid connectionId)
        {
            return Task.Run(() =>
            {
                string ip = module.FieldBus?.EtherNetIp?.PortList?.FirstOrDefault()?.IpAddress.ToIpAddressString();
                using (var ping = new Ping())
                {
                    while (_network.IsOnlineMode && !IsOnlineCanceled.Value)
                    {
                        bool ok;
                        try { ok = !string.IsNullOrEmpty(ip) && ping.Send(ip, 1000).Status == IPStatus.Success; }
                        catch (PingException) { ok = false; }
                        _network.ChangeConnectorState(connectionId, ok ? ConnectionInfo.ConnectionState.NoError : ConnectionInfo.ConnectionState.Error);
                        Thread.Sleep(1000);
                    }
                }
            });
        }
    }

    /// <summary>
    /// The EtherNet/IP network page of the configurator: the product list on the right, the
    /// network diagram and the edit area below it.
    /// </summary>
    public class UserControl_EIP_NetworkViewContainer : DevExpress.XtraEditors.XtraUserControl, IDiagramViewContainer
    {
        private readonly UserControl_EIP_NetworkView _view;

        public UserControl_EIP_NetworkViewContainer(Guid stationId, SolsaVel.Network.EtherNetIP.Network network)
        {
            var productList = new UserControl_ProductList(SolsaVel.DescriptionFile.Manager.DiaReader.GetEipNetworkViewProductList()) { Dock = System.Windows.Forms.DockStyle.Right, Width = 220 };
            var editArea = new UserControl_EditArea { Dock = System.Windows.Forms.DockStyle.Bottom, Height = 260 };
            var rackInfo = new Obledex.Diagram.Base.DeviceView.UserControl_RackInfo();
            _view = new UserControl_EIP_NetworkView(stationId, network, productList, editArea, rackInfo) { Dock = System.Windows.Forms.DockStyle.Fill };
            Controls.Add(_view);
            Controls.Add(editArea);
            Controls.Add(productList);
        }

        public DiagramViewBase GetDiagramViewBase() => _view;
    }
}
