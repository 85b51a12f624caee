/*
 * Builds and lays out one node's box in an EtherNet/IP network diagram: a name label, an IP area,
 * one module shape per communication module, an optional user-define-name label, an optional RTU
 * area and a pre-add placeholder. The constructor creates the fixed child shapes and subscribes to
 * the node's PropertyChanged. Redraw re-creates the module shapes, shows or hides the placeholder
 * according to the RTU area state, and finally calls Alignment, which sizes the container from the
 * rightmost module. Module creation subscribes to each module's EtherNetIp PropertyChanged when
 * the role is not Unknown, and Dispose removes both kinds of subscription. Node status changes
 * fade or restore the children, and EtherNetIp changes update the user-define-name text or raise
 * Notify_ModulesStateChanged.
 */
using Obledex.Diagram.Base.NetworkView;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Appearance;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.Structure;
using DevExpress.XtraDiagram;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Obledex.Diagram.EIP.NetworkView
{
    internal sealed class DiagramContainer_NodeArea : DiagramContainer, ISkinChangeable
    {
        #region Static Readonly Filed
        /// <summary>
        /// Define Height and Width size
        /// </summary>
        private static readonly int HEIGHT = 85;
        /// <summary>
        /// Initialize uses these only as the starting size; Alignment later replaces Width and,
        /// when an RTU area exists, Height.
        /// </summary>
        private static readonly int WIDTH = 300;
        #endregion

        #region Readonly Filed
        private readonly DiagramShape_Label _nodeMainModuleName;
        /// <summary>
        /// Created only when the group role is not Unknown, so it stays null for Unknown nodes;
        /// Redraw adds it to Items only under the same role check.
        /// </summary>
        private readonly DiagramShape_Label _nodeMainModuleUserDefineName;
        /// <summary>
        /// Always created, but not added to Items here: Redraw and RedrawPartialRtu add or remove
        /// it depending on the RTU area state.
        /// </summary>
        private readonly DiagramShape_PreAddNode _preAddNode;
        #endregion

        #region Private Filed
        /// <summary>
        /// Set only when NodeInfo is an AsRtu or AhRtu node; a null value is reported by
        /// GetRtuAreaState as NotSupported.
        /// </summary>
        private DiagramContainer_RtuArea _rtuArea;
        private DiagramContainer_IpArea _ipArea;
        #endregion

        #region Public Event
        /// <summary>
        /// Raised by EtherNetIp_PropertyChanged with MyResult.OK() when the main module goes
        /// offline, or with its ModuleOnlineState while it is online.
        /// </summary>
        public event Action<MyResult> Notify_ModulesStateChanged;
        #endregion

        #region Public Property
        public Guid NodeId
        {
            get
            {
                return NodeInfo.Id;
            }
        }

        /// <summary>
        /// The main module is the first entry of CommunicationModuleBaseList; a null NodeInfo
        /// yields Guid.Empty, while an empty list makes First throw.
        /// </summary>
        public Guid MainModuleId
        {
            get
            {
                if (NodeInfo == null)
                {
                    return Guid.Empty;
                }

                return NodeInfo.CommunicationModuleBaseList.First().Id;
            }
        }

        public DiagramContainer_NodeGroup.NodeGroupRole GroupRole { get; }

        public NodeInfo_EIP_Base NodeInfo { get; }
        #endregion Public Property

        #region Constructor
        public DiagramContainer_NodeArea(NodeInfo_EIP_Base nodeInfo, DiagramContainer_NodeGroup.NodeGroupRole nodeGroupRole)
        {
            NodeInfo = nodeInfo;
            GroupRole = nodeGroupRole;

            // The name label gets its alignment and text here; its position is set later by
            // Alignment.
            _nodeMainModuleName = new DiagramShape_Label(7, FontStyle.Bold);
            // Adapter高度較小所以偏上對齊
            if (nodeGroupRole == DiagramContainer_NodeGroup.NodeGroupRole.Adapter)
            {
                _nodeMainModuleName.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            }
            else // 一般設備置下對齊
            {
                _nodeMainModuleName.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Bottom;
            }

            // A version suffix is added only when other versions of the device exist, e.g.
            // NodeName "N1" with Version 2 gives "N1 (v2)".
            if (nodeInfo.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.IsExistOtherVersionDevice)
            {
                _nodeMainModuleName.Content = nodeInfo.NodeName + $" (v{nodeInfo.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.Version})";
            }
            else
            {
                _nodeMainModuleName.Content = nodeInfo.NodeName;
            }

            _nodeMainModuleName.Width = 90;
            _nodeMainModuleName.Height = 40;
            Items.Add(_nodeMainModuleName);

            // The IP area is added to Items before any module shape, because AddModule places the
            // first module to its right.
            _ipArea = new DiagramContainer_IpArea(NodeId, GroupRole, nodeInfo.CommunicationModuleBaseList);
            Items.Add(_ipArea);

            if (nodeGroupRole != DiagramContainer_NodeGroup.NodeGroupRole.Unknown)
            {
                // Not added to Items here; Redraw adds it after the module shapes.
                _nodeMainModuleUserDefineName = new DiagramShape_Label(9, FontStyle.Bold);
                _nodeMainModuleUserDefineName.Content = nodeInfo.CommunicationModuleBaseList.FirstOrDefault().FieldBus.EtherNetIp.UserDefineName;
                _nodeMainModuleUserDefineName.Height = 20;
                _nodeMainModuleUserDefineName.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
                _nodeMainModuleUserDefineName.CanSelect = true;
            }

            _preAddNode = new DiagramShape_PreAddNode(NodeId, nodeGroupRole);

            if (nodeInfo is NodeInfo_EIP_AsRtu asRtu)
            {
                _rtuArea = new DiagramContainer_AsRtuArea(asRtu.NodeInfoShell, asRtu.NodeInfoShell.Id);
                Items.Add(_rtuArea);
            }
            else if (nodeInfo is NodeInfo_EIP_AhRtu ahRtu)
            {
                _rtuArea = new DiagramContainer_AhRtuArea(ahRtu.NodeInfoShell, ahRtu.NodeInfoShell.Id);
                Items.Add(_rtuArea);
            }


            // No module shapes exist yet, so Redraw must run before Alignment, which takes First
            // over the module shapes.
            Initialize();

            NodeInfo.PropertyChanged += NodeInfo_PropertyChanged;

            SelectionLayer = UniqueSelectionLayer.NewInstance;
        }
        #endregion

        #region Public Method
        public void ChangeSkin()
        {
            // Forwards the skin change to each direct child that implements ISkinChangeable.
            foreach (ISkinChangeable skinChangeable in Items.OfType<ISkinChangeable>())
            {
                skinChangeable.ChangeSkin();
            }
        }

        public bool IsHitModuleDefineName(object obj)
        {
            return obj == _nodeMainModuleUserDefineName;
        }
        #endregion Public Method

        #region Private Method
        protected override void Dispose(bool disposing)
        {
            // Unsubscribes with the same role check AddModuleList uses when subscribing, then
            // detaches from the node itself before the base disposal.
            if (NodeInfo != null)
            {
                foreach (ModuleBase module in NodeInfo.CommunicationModuleBaseList)
                {
                    if (GroupRole != DiagramContainer_NodeGroup.NodeGroupRole.Unknown)
                    {
                        module.FieldBus.EtherNetIp.PropertyChanged -= EtherNetIp_PropertyChanged;
                    }
                }

                NodeInfo.PropertyChanged -= NodeInfo_PropertyChanged;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Redraw all Module
        /// </summary>
        internal void Redraw()
        {
            // Rebuild module list
            GetDiagram()?.DeleteItems(Items.OfType<DiagramContainer_Module>());
            // Creates one shape per communication module, each placed right of the current
            // rightmost one, and subscribes to its EtherNetIp changes.
            AddModuleList();

            DiagramContainer_RtuArea.RtuAreaStateType rtuAreaState = GetRtuAreaState();

            // The placeholder is shown only when an RTU area exists and is expanded; the Items
            // checks keep it from being added twice or removed when absent.
            if (rtuAreaState == DiagramContainer_RtuArea.RtuAreaStateType.NotSupported ||
                rtuAreaState == DiagramContainer_RtuArea.RtuAreaStateType.Collapse)
            {
                if (Items.OfType<DiagramShape_PreAddNode>().Any())
                {
                    Items.Remove(_preAddNode);
                }
            }
            else
            {
                if (!Items.OfType<DiagramShape_PreAddNode>().Any())
                {
                    Items.Add(_preAddNode);
                }
            }

            if (_rtuArea != null)
            {
                // The RTU area redraws its own content before Alignment reads its size.
                _rtuArea.Redraw();
            }

            if (GroupRole != DiagramContainer_NodeGroup.NodeGroupRole.Unknown)
            {
                // Removing and re-adding puts the label after the module shapes just created in
                // Items.
                if (Items.Any(x => x == _nodeMainModuleUserDefineName))
                {
                    Items.Remove(_nodeMainModuleUserDefineName);
                }

                Items.Add(_nodeMainModuleUserDefineName);
            }

            // Layout runs last so positions and sizes reflect the new module shapes and
            // placeholder state.
            Alignment();
        }

        internal void RedrawPartialRtu()
        {
            // Repeats Redraw's placeholder toggle and layout but keeps the existing module shapes
            // and does not call the RTU area's Redraw.
            DiagramContainer_RtuArea.RtuAreaStateType rtuAreaState = GetRtuAreaState();

            if (rtuAreaState == DiagramContainer_RtuArea.RtuAreaStateType.NotSupported ||
                rtuAreaState == DiagramContainer_RtuArea.RtuAreaStateType.Collapse)
            {
                if (Items.OfType<DiagramShape_PreAddNode>().Any())
                {
                    Items.Remove(_preAddNode);
                }
            }
            else
            {
                if (!Items.OfType<DiagramShape_PreAddNode>().Any())
                {
                    Items.Add(_preAddNode);
                }
            }

            Alignment();
        }

        internal DiagramContainer_RtuArea GetRtuArea()
        {
            return _rtuArea;
        }

        internal DiagramContainer_RtuArea.RtuAreaStateType GetRtuAreaState()
        {
            if (_rtuArea == null)
            {
                return DiagramContainer_RtuArea.RtuAreaStateType.NotSupported;
            }

            return _rtuArea.RtuAreaState;
        }

        internal void SetRtuAreaState(DiagramContainer_RtuArea.RtuAreaStateType rtuAreaState)
        {
            // Does nothing without an RTU area; the new state takes effect on screen only after
            // Redraw or RedrawPartialRtu runs.
            if (_rtuArea != null)
            {
                _rtuArea.RtuAreaState = rtuAreaState;
            }
        }

        internal DiagramShape_PreAddNode GetPreAddNode()
        {
            return _preAddNode;
        }

        internal void AddModule(DiagramContainer_Module module)
        {
            // Compute each module's position
            if (Items.OfType<DiagramContainer_Module>().Any())
            {
                // The new module goes right of the rightmost one, e.g. a last module at X 100 with
                // Width 80 and PADDING_SIZE 5 puts the new one at 100 + 80 + 10 = 190.
                DiagramItem lastModule = Items.OfType<DiagramContainer_Module>().MaxBy(x => x.Position.X).First();

                module.X = lastModule.X + lastModule.Width + 2 * DiagramParameters.PADDING_SIZE;
            }
            else
            {
                // The first module is placed right of the IP area with the same double-padding
                // gap.
                module.X = _ipArea.X + _ipArea.Width + 2 * DiagramParameters.PADDING_SIZE;
            }

            Items.Add(module);

            Alignment();
        }

        internal void RemoveAllModule()
        {
            // ToList takes a snapshot so Items is not changed while it is being enumerated.
            foreach (DiagramContainer_Module item in Items.OfType<DiagramContainer_Module>().ToList())
            {
                Items.Remove(item);
            }
        }

        /// <summary>
        /// Places the name label at Y 20 for Scanner and Unknown roles and Y 40 otherwise, the IP
        /// area at the top for Adapters and below the name label otherwise, then sizes the box in
        /// one of three ways by RTU area state. Each branch reads the rightmost module shape, so at
        /// least one must exist.
        /// </summary>
        internal void Alignment()
        {
            // Node Name
            _nodeMainModuleName.X = 0;

            if (GroupRole == DiagramContainer_NodeGroup.NodeGroupRole.Scanner || GroupRole == DiagramContainer_NodeGroup.NodeGroupRole.Unknown)
            {
                _nodeMainModuleName.Y = 20;
            }
            else
            {
                _nodeMainModuleName.Y = 40;
            }

            // Node's Ip
            _ipArea.X = 0;

            if (GroupRole == DiagramContainer_NodeGroup.NodeGroupRole.Adapter)
            {
                _ipArea.Y = 0;
            }
            else
            {
                _ipArea.Y = _nodeMainModuleName.Y + _nodeMainModuleName.Height;
            }

            DiagramContainer_RtuArea.RtuAreaStateType rtuAreaState = GetRtuAreaState();

            if (rtuAreaState == DiagramContainer_RtuArea.RtuAreaStateType.NotSupported)
            {
                // Without an RTU area only Width changes, e.g. a rightmost module at X 190 with
                // Width 80 and PADDING_SIZE 5 gives 190 + 80 + 10 = 280; Height keeps its earlier
                // value.
                DiagramContainer_Module rightModule = Items.OfType<DiagramContainer_Module>().MaxBy(x => x.X).First();

                this.Width = rightModule.X + rightModule.Width + 2 * DiagramParameters.PADDING_SIZE;

                // User define name's position and size
                if (GroupRole == DiagramContainer_NodeGroup.NodeGroupRole.Adapter)
                {
                    // For Adapters the label sits 20 units above the module row's bottom and spans
                    // from the left edge to the rightmost module's right edge; Unknown nodes skip
                    // this because the label is null.
                    _nodeMainModuleUserDefineName.Y = rightModule.Height - 20;
                    _nodeMainModuleUserDefineName.Width = rightModule.X + rightModule.Width;
                }
                else if (GroupRole == DiagramContainer_NodeGroup.NodeGroupRole.Scanner)
                {
                    _nodeMainModuleUserDefineName.Y = 0;
                    _nodeMainModuleUserDefineName.Width = rightModule.X + rightModule.Width;
                }
            }
            else
            {
                if (rtuAreaState == DiagramContainer_RtuArea.RtuAreaStateType.Collapse)
                {
                    // A collapsed RTU area is stretched to the module row's width and placed under
                    // it, and the box grows to hold it, e.g. module Height 100, PADDING_SIZE 5 and
                    // RTU Height 30 give RTU Y 105 and box Height 105 + 30 + 10 = 145.
                    DiagramContainer_Module rightModule = Items.OfType<DiagramContainer_Module>().MaxBy(x => x.X).First();

                    // User define name's position and size
                    _nodeMainModuleUserDefineName.Y = rightModule.Height - 20;
                    _nodeMainModuleUserDefineName.Width = rightModule.X + rightModule.Width;

                    // Rtu Area
                    _rtuArea.X = 0;
                    _rtuArea.Y = rightModule.Height + DiagramParameters.PADDING_SIZE;
                    _rtuArea.Width = rightModule.X + rightModule.Width;

                    // Node Area
                    this.Width = _rtuArea.Width + 2 * DiagramParameters.PADDING_SIZE;
                    this.Height = _rtuArea.Y + _rtuArea.Height + 2 * DiagramParameters.PADDING_SIZE;
                }
                else
                {
                    // An expanded RTU area lays out its own content, and its resulting width, not
                    // the module row's, sets the box width.
                    DiagramContainer_Module rightModule = Items.OfType<DiagramContainer_Module>().MaxBy(x => x.X).First();

                    // User define name's position and size
                    _nodeMainModuleUserDefineName.Y = rightModule.Height - 20;
                    _nodeMainModuleUserDefineName.Width = rightModule.X + rightModule.Width;

                    // Rtu Area
                    _rtuArea.X = 0;
                    _rtuArea.Y = rightModule.Height + DiagramParameters.PADDING_SIZE;
                    _rtuArea.Alignment();

                    // Node Area
                    this.Width = _rtuArea.Width + 2 * DiagramParameters.PADDING_SIZE;
                    this.Height = _rtuArea.Y + _rtuArea.Height + 2 * DiagramParameters.PADDING_SIZE;

                    // PreAddNode
                    _preAddNode.X = rightModule.X + rightModule.Width + DiagramParameters.PADDING_SIZE;
                    _preAddNode.Height = rightModule.Height;
                    _preAddNode.Width = this.Width - _preAddNode.X - 2 * DiagramParameters.PADDING_SIZE;
                }
            }
        }
        #endregion

        #region Private Method
        private void AddModuleList()
        {
            if (NodeInfo != null)
            {
                // Modules are added in list order, and AddModule calls Alignment after each one.
                foreach (ModuleBase module in NodeInfo.CommunicationModuleBaseList)
                {
                    DiagramContainer_Module modShape = new DiagramContainer_Module(NodeId, module, GroupRole);

                    AddModule(modShape);

                    if (GroupRole != DiagramContainer_NodeGroup.NodeGroupRole.Unknown)
                    {
                        module.FieldBus.EtherNetIp.PropertyChanged += EtherNetIp_PropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Initial Base Setting
        /// </summary>
        private void Initialize()
        {
            #region Dimesion
            this.Padding = new System.Windows.Forms.Padding(DiagramParameters.PADDING_SIZE);
            this.Width = WIDTH;
            // The starting height adds padding on both sides and the module logic port area to the
            // base height.
            this.Height = HEIGHT + 2 * DiagramParameters.PADDING_SIZE + DiagramContainer_Module.LOGIC_PORT_AREA_HEIGHT;
            this.CanResize = false;
            #endregion

            #region Appearance
            this.Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            #endregion Appearance

            #region Condition

            // Children cannot be dragged in or moved, so the positions set by Alignment stay as
            // set.
            CanAddItems = false;

            this.CanEdit = false;
            this.CanSelect = true;
            this.CanMove = true;

            ItemsCanSelect = true;
            ItemsCanMove = false;
            #endregion

            #region UnUsed
            this.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            this.DragMode = DevExpress.Diagram.Core.ContainerDragMode.ByHeader;
            this.CanAttachConnectorBeginPoint = false;
            this.CanAttachConnectorEndPoint = false;
            this.ConnectionPoints = null;
            this.ClipItemsToBounds = false;
            #endregion
        }

        private void NodeInfo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Events that arrive after disposal are ignored so no disposed shape is touched.
            if (IsDisposed)
            {
                return;
            }

            if (e.PropertyName == nameof(NodeInfo.NodeStatus))
            {
                // Fake nodes are dimmed: each module gets TRANSPARENT_IMAGE as its opacity, and
                // the labels use it as a 0–1 fraction scaled to an alpha of 0–255.
                if (NodeInfo.NodeStatus == NodeEditStatus.Fake)
                {
                    foreach (DiagramContainer_Module module in Items.OfType<DiagramContainer_Module>())
                    {
                        module.ChangeOpacity(AppearanceDefine.TRANSPARENT_IMAGE);
                    }

                    _nodeMainModuleName.Appearance.ForeColor = Color.FromArgb((int)(AppearanceDefine.TRANSPARENT_IMAGE * 255), AutoColorDefine.FromSkin.TEXT_DEFAULT);
                    _nodeMainModuleUserDefineName.Appearance.ForeColor = Color.FromArgb((int)(AppearanceDefine.TRANSPARENT_IMAGE * 255), AutoColorDefine.FromSkin.TEXT_DEFAULT);
                    _ipArea.UpdateUiState(NodeEditStatus.Fake);
                }
                else if (NodeInfo.NodeStatus == NodeEditStatus.Alive)
                {
                    // Alive nodes get opacity 0 and default text color, then a full Redraw.
                    foreach (DiagramContainer_Module module in Items.OfType<DiagramContainer_Module>())
                    {
                        module.ChangeOpacity(0);
                    }

                    _nodeMainModuleName.Appearance.ForeColor = AutoColorDefine.FromSkin.TEXT_DEFAULT;
                    _nodeMainModuleUserDefineName.Appearance.ForeColor = AutoColorDefine.FromSkin.TEXT_DEFAULT;
                    _ipArea.UpdateUiState(NodeEditStatus.Alive);

                    // 透明轉為實體時重畫界面，避免記錄的物件狀態與運行時配置不同
                    Redraw();
                }
            }
        }

        private void EtherNetIp_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }

            // Unknown nodes show no user-define name and send no module state notifications.
            if (GroupRole == DiagramContainer_NodeGroup.NodeGroupRole.Unknown)
            {
                return;
            }

            // Events from any subscribed module are judged by the state of the main module, the
            // first list entry.
            ModuleBase mainModule = NodeInfo.CommunicationModuleBaseList.First();

            if (mainModule == null)
            {
                return;
            }

            if (e.PropertyName == nameof(mainModule.FieldBus.EtherNetIp.UserDefineName))
            {
                if (_nodeMainModuleUserDefineName != null && !_nodeMainModuleUserDefineName.IsDisposed)
                {
                    _nodeMainModuleUserDefineName.Content = mainModule.FieldBus.EtherNetIp.UserDefineName;
                }
            }

            if (e.PropertyName == nameof(mainModule.FieldBus.EtherNetIp.ModuleState))
            {
                // Going offline sends an OK result and stops, so no online-state notification
                // follows for the same event.
                if (mainModule.FieldBus.EtherNetIp.ModuleState == EipModuleState.Offline)
                {
                    Notify_ModulesStateChanged(MyResult.OK());

                    return;
                }
            }

            if (e.PropertyName == nameof(mainModule.FieldBus.EtherNetIp.ModuleOnlineState))
            {
                // The online state is forwarded only while the main module reports Online.
                if (mainModule.FieldBus.EtherNetIp.ModuleState == EipModuleState.Online)
                {
                    Notify_ModulesStateChanged(mainModule.FieldBus.EtherNetIp.ModuleOnlineState);
                }
            }
        }
        #endregion
    }
}
