/*
 * Shows one EtherCAT network as a DevExpress diagram, keeps the diagram selection and the edit
 * area in step with a shared CurrentFocus, and exposes zoom, tag and scan toolbar actions. The
 * constructor builds the designer controls, the pan/zoom helper and toolbar visibility. Load then
 * subscribes to network, edit and communication events and draws once, and Dispose unsubscribes
 * the same set. Redraw rebuilds the whole document and finishes by selecting the master node.
 * UpdateFocus stores the incoming focus, notifies the base class only when node, rack, module or
 * port differ, and otherwise syncs selection and edit area directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Threading;
using Obledex.Diagram.ECAT.NetworkView.EditAreaPage;
using Obledex.Diagram.ECAT.NetworkView.UiComponent;
using Obledex.Diagram.Shared.Diagram;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.IProjectTreeManager;
using SolsaVel.Language;
using SolsaVel.Network.EtherCAT;
using SolsaVel.ProjectFile.V0008;
using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using DevExpress.XtraEditors.Repository;
using Message = SolsaVel.Language.Message;
using ProtocolType = SolsaVel.Define.Enum.ProtocolType;


namespace Obledex.Diagram.ECAT.NetworkView
{
    public sealed partial class UserControl_ECAT_NetworkView : Obledex.Diagram.Base.NetworkView.NetworkViewBase, ICaption
    {
        //===Fields-Start===
        private readonly bool _doubleClickOnEmptyAreaToRedraw;
        /// <summary>
        /// Event source for master, slave, hot-connect and reconnect changes; handlers are attached
        /// in Load and detached in Dispose, so both lists must stay matched.
        /// </summary>
        private readonly Network _network;
        private readonly DiagramPanZoomHelper _diagramPanZoomHelper;
        private readonly UserControl_EditArea _userControl_EditArea;
        private readonly UiParameters _uiParameters;
        /// <summary>
        /// Node containers built for the current drawing. Redraw and Dispose detach
        /// RtuSlotHasModuleList_CollectionChanged from each slotted device in it before clearing,
        /// and UpdateFocusByBuildingBlock looks nodes up here by NodeId.
        /// </summary>
        private readonly List<DiagramContainer_Node> _diagramContainerNodeCacheList;
        private readonly IProjectTreeManager _projectTreeManager;
        /// <summary>
        /// Set only when a WPF Application exists, so it stays null when the control runs in a host
        /// with no WPF Application.
        /// </summary>
        private readonly Dispatcher _dispatcher;
        private KdTree.KdTree<float, DiagramShape_Port> _availablePinTree;
        private DevExpress.XtraDiagram.DiagramShape _tmpHoverItem;
        private DevExpress.XtraDiagram.DiagramShape _currentFocusStartItem;
        private bool virtualConnectorDrawStarted;
        private uint _reId;
        private BarButtonItem _barButtonItem;
        /// <summary>
        /// Tool whose factory creates a new straight DiagramConnector each time it is used.
        /// </summary>
        private readonly FactoryConnectorTool _factoryConnectorTool = new FactoryConnectorTool("StraightConnector", () => "StraightConnector", diagram => new DiagramConnector(ConnectorType.Straight));
        private bool _canSelectionChanged = true;
        /// <summary>
        /// Reskinned together with the diagram items in ChangeSkin.
        /// </summary>
        private readonly DiagramConnector_PortSelecter _magneticConnector = new DiagramConnector_PortSelecter(); //自動吸附線
        private readonly List<DiagramShape_Port> _chosenPortList = new List<DiagramShape_Port>();
        /// <summary>
        /// Starts transparent and is read from the skin definition.
        /// </summary>
        private Color tmpHoverPortDefaultColor = AutoColorDefine.FromSkin.TRANSPARENT;

        private IContainer components;
        private BarManager barManager1;
        private Bar bar1;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private DiagramControlEx diagramControl;
        private Bar barZoom;
        private Bar bar2;
        private BarButtonItem barButtonItemRelayout;
        private BarButtonItem barButtonItemZoomOut;
        private BarButtonItem barButtonItemZoomIn;
        private RepositoryItemTextEdit repositoryItemTextEdit1;
        private BarEditItem barEditItemComboZoom;
        private RepositoryItemComboBox repositoryItemComboBoxZoom;
        private DiagramPanAndZoomControl diagramPanAndZoomControl1;
        private BarButtonItem barButtonItemPanAndZoom;
        private PopupMenu popupMenu;
        private BarButtonItem barButtonItemClearNode;
        private ToolTipController toolTipController;
        private BarButtonItem barButtonItem1;
        private BarDockControl barDockControl3;
        private BarManager barManager2;
        private BarDockControl barDockControl1;
        private BarDockControl barDockControl2;
        private BarDockControl barDockControl4;
        private BarCheckItem barCheckPointTool;
        private BarCheckItem barCheckPanTool;
        private BarButtonItem barButtonItem_ClearAllTag;
        private BarButtonItem barButtonItem_Tag;
        private BarButtonItem barButtonItemScan;
         //===Fields-End===

        // ===Properties-Start===

        public override UiState UiState { get; protected set; } = UiState.Normal;

        // ===Properties-End===

        internal UserControl_ECAT_NetworkView(Guid stationId, Network network, UserControl_EditArea userControl_EditArea, IProjectTreeManager projectTreeManager
            , UiParameters uiParameters)
            : base(stationId, network)
        {
            _uiParameters = uiParameters;
            _network = network;
            _projectTreeManager = projectTreeManager;
            _diagramContainerNodeCacheList = new List<DiagramContainer_Node>();
            _userControl_EditArea = userControl_EditArea;

            // Must run before the pan/zoom helper and the toolbar code below, because those read
            // designer-created fields such as diagramControl and the bar items.
            InitializeComponent();

            if (System.Windows.Application.Current is not null)
            {
                _dispatcher = System.Windows.Application.Current.Dispatcher;
            }

            // Ties the master building block to this network's master node id.
            MasterBuildingBlock.NodeId = network.MasterNode.Id;
            CurrentFocus.Protocol = ProtocolType.EtherCAT;
            // The helper receives every zoom-related control and is disposed first in Dispose.
            _diagramPanZoomHelper = new DiagramPanZoomHelper(ZoomFactor100Percent,
                diagramControl,
                barButtonItemRelayout,
                barButtonItemZoomOut,
                barButtonItemZoomIn,
                barEditItemComboZoom,
                repositoryItemComboBoxZoom,
                barButtonItemPanAndZoom,
                diagramPanAndZoomControl1);

            InitForm();
            // Caption is get-only, so it can only be assigned here in the constructor.
            Caption = ProtocolType.GetDisplayName();
            NormalUi();
            // Routes key handling from the diagram control to this view's handlers.
            diagramControl.CustomKeyDownEvent = CustomOnKeyDown;
            diagramControl.CustomKeyUpEvent = CustomOnKeyUp;
            BarStatus.CommSetting.Enabled = true;
            BarStatus.CommSetting.Visibility = BarItemVisibility.Always;
            BarStatus.Communication.Enabled = true;
            BarStatus.Communication.Visibility = BarItemVisibility.Always;
            BarStatus.IsOnlineText.Enabled = true;
            BarStatus.IsOnlineText.Visibility = BarItemVisibility.Always;
            // With null parameters the tag buttons keep their designer visibility and the scan
            // button is not made visible here.
            if (_uiParameters != null)
            {
                // Hides both tag buttons together when IO mapping is off.
                if (!_uiParameters.ShowIoMapping)
                {
                    barButtonItem_Tag.Visibility = BarItemVisibility.Never;
                    barButtonItem_ClearAllTag.Visibility = BarItemVisibility.Never;
                }

                if (_uiParameters.ShowQuamevikCustomizedScanButton)
                {
                    barButtonItemScan.Visibility = BarItemVisibility.Always;
                }
            }
        }
        //===Delegate-Event-Start===

        public event Action<UiDisplayMode> Notify_SetDefaultLayout;

        //===Delegate-Event-End===

        //===Getter-Setter-Start===

        public override ProtocolType ProtocolType => ProtocolType.EtherCAT;

        public override DiagramView DiagramView => DiagramView.NetworkView;

        public override string Caption { get; }

        /// <summary>
        /// True while the pan tool check item on the toolbar is checked.
        /// </summary>
        public bool IsEnabledPanTool => barCheckPanTool.Checked;

        protected override DiagramControlEx PARENT_DiagramControl => diagramControl;

        //===Getter-Setter-End===

        public override List<ProtocolType> GetEditAreaProtocolList()
        {
            // Inside this class ProtocolType resolves to the overridden property, so the list
            // holds EtherCAT.
            return new List<ProtocolType>()
            {
                ProtocolType
            };
        }

        /// <summary>
        /// Closing is allowed only in the Normal state; any other UiState blocks it.
        /// </summary>
        public override bool CanClose()
        {
            return UiState == UiState.Normal;
        }

        public override void ShowEditAreaFocusPage(EditAreaInnerTab innerTab)
        {
            // Switches the edit area to the requested inner tab first, then raises the request to
            // show it floating.
            _userControl_EditArea.FocusNetworkViewEditAreaInnerTab(innerTab);
            RaiseNotify_ShowFloatingEditArea();
        }

        public override void SetDefaultPanelLayout(UiDisplayMode uIDisplayMode)
        {
            // No-op when nobody has subscribed.
            Notify_SetDefaultLayout?.Invoke(uIDisplayMode);
        }

        /// <summary>
        /// Only diagram items implementing ISkinChangeable are reskinned; the edit area call is
        /// skipped if it is null.
        /// </summary>
        public override void ChangeSkin()
        {
            foreach (var skinChangeable in diagramControl.Items.OfType<ISkinChangeable>())
            {
                skinChangeable.ChangeSkin();
            }

            _userControl_EditArea?.ChangeSkin();

            _magneticConnector.ChangeSkin();
        }

        public override void Redraw(bool raiseNotify)
        {
            try
            {
                // BeginUpdate batches every change below; the finally block always calls
                // EndUpdate, so the diagram is not left locked if building fails.
                diagramControl.BeginUpdate();
                // NewDocument empties the diagram, so every item below is created fresh.
                diagramControl.NewDocument();
                // Handlers come off the old node containers before the cache is cleared; otherwise
                // old slot lists would keep calling into this view after their nodes are gone.
                foreach (DiagramContainer_Node diagramContainerNode in _diagramContainerNodeCacheList)
                {
                    // Nodes that are not ECAT devices, or that have no slot info, are skipped.
                    if (diagramContainerNode.NodeInfo is not NodeInfo_ECAT_DeviceBase rtuNode)
                    {
                        continue;
                    }

                    if (!rtuNode.HasSlotsInfo)
                    {
                        continue;
                    }

                    rtuNode.Slots.SlotHasModuleList.CollectionChanged -= RtuSlotHasModuleList_CollectionChanged;
                }

                _diagramContainerNodeCacheList.Clear();

                // The scope container is the one GetScopeContainer returns later in the finally
                // block and in Alignment.
                var dcs = new DiagramContainer_Scope();
                diagramControl.Items.Add(dcs);

                var dcm = new DiagramContainer_WarningMessageScope();
                diagramControl.Items.Add(dcm);

                // Each condition adds its own warning, so both messages can appear at once.
                if (_network.MasterNode.IsDisableAllSlaves)
                {
                    dcm.AddWarningMessage(Message.EcatDisableSlave);
                }

                if (!_network.MasterNode.IsMasterModuleExists)
                {
                    dcm.AddWarningMessage(Message.EcatUnknownMasterDevice);
                }

                var diagramShape_logo = new DiagramShape_Logo();
                diagramControl.Items.Add(diagramShape_logo);

                var diagramContainer_PortPrompt = new DiagramContainer_PortPrompt();
                diagramControl.Items.Add(diagramContainer_PortPrompt);

                // The rest of the drawing is handed to PartialRedraw, still inside the update
                // batch.
                PartialRedraw();
            }
            finally
            {
                diagramControl.EndUpdate();
                // The base redraw and notification run only after EndUpdate.
                base.Redraw(raiseNotify);
                // Each redraw resets zoom to 100 percent.
                ZoomActions.SetZoom(diagramControl, ZoomFactor100Percent);

                // Selects the first master container in the scope, or null when there is none.
                var diagramContainer_Node_Master = GetScopeContainer().Items
                    .OfType<DiagramContainer_Node_Master>()
                    .FirstOrDefault();
                diagramControl.SelectItem(diagramContainer_Node_Master);
                // Scrolls to the top-left corner, 20 units above the origin on the vertical axis.
                diagramControl.ScrollToPoint(new PointFloat(0, -20), HorzAlignment.Near, VertAlignment.Top);
                // Resets the active tool, so a tool picked before the redraw does not carry over.
                diagramControl.OptionsBehavior.ActiveTool = GetDefaultActiveTool();
            }
        }

        public override void UpdateFocus(BuildingBlock focus, bool raiseNotify)
        {
            // A null focus clears every field and widens Protocol to ALL, then always notifies the
            // base with a copy.
            if (focus is null)
            {
                CurrentFocus.RackId = Guid.Empty;
                CurrentFocus.SlotIndex = null;
                CurrentFocus.ModuleId = Guid.Empty;
                CurrentFocus.FunctionCardPhysicalPortId = null;
                CurrentFocus.PortId = null;
                CurrentFocus.NodeId = Guid.Empty;
                CurrentFocus.Protocol = ProtocolType.ALL;
                base.UpdateFocus(new BuildingBlock(CurrentFocus), raiseNotify);
            }
            else
            {
                // Computed before CopyFrom overwrites CurrentFocus. SlotIndex and
                // FunctionCardPhysicalPortId are not compared: for example, moving from slot 1 to
                // slot 2 on the same node, rack, module and port gives false, so the base is not
                // notified.
                bool nodeIdChanged = CurrentFocus.NodeId != focus.NodeId
                    || CurrentFocus.RackId != focus.RackId
                    || CurrentFocus.ModuleId != focus.ModuleId
                    || CurrentFocus.PortId != focus.PortId;

                CurrentFocus.CopyFrom(focus);

                if (nodeIdChanged)
                {
                    base.UpdateFocus(new BuildingBlock(CurrentFocus), raiseNotify);
                }

                // Without notification the diagram selection and the edit area are updated
                // directly from the merged focus.
                if (raiseNotify == false)
                {
                    UpdateFocusByBuildingBlock(CurrentFocus);
                    _userControl_EditArea.UpdateFocus(CurrentFocus);
                }
            }
        }

        public override bool Online()
        {
            // Always reports offline.
            return false;
        }
        protected override void Dispose(bool disposing)
        {
            // Teardown order follows Load in reverse: the helper and pan/zoom link first, then
            // network events, then the per-node slot handlers.
            _diagramPanZoomHelper.Dispose();
            diagramControl.PanAndZoom = null;
            _network.Slaves.CollectionChanged -= EcatSlavesNode_CollectionChanged;
            _network.MasterNode.PropertyChanged -= MasterNode_PropertyChanged;
            _network.HotConnectStatusChanged -= HotConnectStatusChanged;
            _network.NodeReconnectedEvent -= NodeReconnectedEvent;
            foreach (DiagramContainer_Node diagramContainerNode in this._diagramContainerNodeCacheList)
            {
                NodeInfo_ECAT_DeviceBase rtuNode = diagramContainerNode.NodeInfo as NodeInfo_ECAT_DeviceBase;
                if (rtuNode == null)
                {
                    continue;
                }

                if (!rtuNode.HasSlotsInfo)
                {
                    continue;
                }

                rtuNode.Slots.SlotHasModuleList.CollectionChanged -= RtuSlotHasModuleList_CollectionChanged;

            } // foreach

            // Null-conditional, so Dispose also copes with a scope container that is not there.
            GetScopeContainer()?.Clear();
            Edit.Delete.PerformClick -= DeleteClickEvent;
            Edit.Cut.PerformClick -= CutClickEvent;
            Edit.Copy.PerformClick -= CopyClickEvent;
            Edit.Paste.PerformClick -= PasteClickEvent;
            Communication.Upload.PerformClick -= UploadClickEvent;
            Communication.Download.PerformClick -= DownloadClickEvent;
            Communication.Scan.PerformClick -= ScanClickEvent;
            // Unsubscribes from the diagram's selection events before its items are disposed.
            diagramControl.SelectionChanged -= DiagramControl_SelectionChanged;
            // Iterates a ToList snapshot, because removing items changes the collection being
            // walked.
            foreach (var diagramItem in diagramControl.Items.ToList())
            {
                diagramItem.Dispose();
                diagramControl.Items.Remove(diagramItem);
            }

            // Cached containers get their own Dispose as well, even if they were already disposed
            // with the diagram items.
            foreach (var diagramContainerNode in _diagramContainerNodeCacheList.ToList())
            {
                diagramContainerNode.Dispose();
            }

            _diagramContainerNodeCacheList.Clear();

            ((Component)diagramControl).Dispose();
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
            // Forces a full garbage collection after teardown.
            GC.Collect();
        }
        private void UserControl_ECAT_NetworkView_Load(object sender, EventArgs e)
        {
            // Subscriptions are made here and not in the constructor, so they pair with the
            // removals in Dispose.
            _network.MasterNode.PropertyChanged += MasterNode_PropertyChanged;
            _network.Slaves.CollectionChanged += EcatSlavesNode_CollectionChanged;
            _network.HotConnectStatusChanged += HotConnectStatusChanged;
            _network.NodeReconnectedEvent += NodeReconnectedEvent;
            Edit.Delete.PerformClick += DeleteClickEvent;
            Edit.Cut.PerformClick += CutClickEvent;
            Edit.Copy.PerformClick += CopyClickEvent;
            Edit.Paste.PerformClick += PasteClickEvent;
            Communication.Upload.PerformClick += UploadClickEvent;
            Communication.Download.PerformClick += DownloadClickEvent;
            Communication.Scan.PerformClick += ScanClickEvent;
            // First draw runs without notification, then the current focus is pushed to the edit
            // area explicitly.
            Redraw(raiseNotify: false);
            _userControl_EditArea.UpdateFocus(CurrentFocus);
        }

        /// <summary>
        /// Lays out the header row left to right: logo at the reserved corner, port prompt to its
        /// right with twice the message gap, warnings further right with three times the gap. The
        /// scope is then placed below that row.
        /// </summary>
        private void Alignment()
        {
            var diagramContainer_Scope = GetScopeContainer();
            var diagramShape_logo = diagramControl.Items.OfType<DiagramShape_Logo>().FirstOrDefault();
            // Relies on the logo and port prompt that Redraw adds.
            diagramShape_logo.X = DiagramParameters.DIAGRAM_LEFT_TOP_RESERVE_SPACE;
            diagramShape_logo.Y = DiagramParameters.DIAGRAM_TOP_RESERVE_SPACE + DiagramParameters.CONTAINER_MESSAGE_DISTANCE;

            var diagramContainer_PortPrompt = diagramControl.Items.OfType<DiagramContainer_PortPrompt>().FirstOrDefault();
            diagramContainer_PortPrompt.X = diagramShape_logo.X + diagramShape_logo.Width + DiagramParameters.CONTAINER_MESSAGE_DISTANCE * 2;
            diagramContainer_PortPrompt.Y = DiagramParameters.DIAGRAM_TOP_RESERVE_SPACE;

            var warningMessageScope = diagramControl.Items.OfType<DiagramContainer_WarningMessageScope>().FirstOrDefault();
            if (warningMessageScope is not null)
            {
                warningMessageScope.X = diagramContainer_PortPrompt.X + diagramContainer_PortPrompt.Width +
                                             DiagramParameters.CONTAINER_MESSAGE_DISTANCE * 3;
                warningMessageScope.Y = DiagramParameters.CONTAINER_MESSAGE_DISTANCE;
            }

            // The scope starts at the lower of two lines: the logo's Y plus twice its height, or
            // the bottom of the warnings. For example, a logo at Y 10 with height 40 gives 90;
            // warnings at Y 5 with height 100 end at 105, so the scope moves down to 105.
            var secondRowMaxY = diagramShape_logo.Y + diagramShape_logo.Height * 2;
            if (warningMessageScope.Y + warningMessageScope.Height > secondRowMaxY)
            {
                secondRowMaxY = warningMessageScope.Y + warningMessageScope.Height;
            }

            diagramContainer_Scope.Y = secondRowMaxY;
            diagramContainer_Scope.X = diagramShape_logo.X;
            // Once the scope is positioned, its own contents are aligned.
            diagramContainer_Scope.AlignmentForExtraCall();
        }

        private void UpdateFocusByBuildingBlock(BuildingBlock focus)
        {
            if (focus is null)
            {
                return;
            }

            // The match is by NodeId alone.
            var diagramContainer_Node = _diagramContainerNodeCacheList.FirstOrDefault(x => x.NodeId == focus.NodeId);
            if (diagramContainer_Node is null)
            {
                // If the focused node is not drawn, the root item is selected instead.
                diagramControl.SelectItem(diagramControl.RootItem());
            }
            else
            {
                // Modules are looked up only when ModuleId is set and the node is a slave
                // container; in every other case the node itself is selected.
                var module = focus.ModuleId == Guid.Empty
                    ? null
                    : (diagramContainer_Node as DiagramContainer_Node_Slave)?.GetRtuModuleByModuleId(focus.ModuleId);
                if (module is null)
                {
                    diagramControl.SelectItem(diagramContainer_Node);
                }
                else
                {
                    diagramControl.SelectItem(module);
                }
            }
        }
    }
}
