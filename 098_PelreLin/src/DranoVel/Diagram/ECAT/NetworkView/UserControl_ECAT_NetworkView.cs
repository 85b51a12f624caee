/*
 * Shows an EtherCAT network as an interactive diagram and keeps it in step with the network's
 * online and offline state. The constructor holds the network through a weak reference, builds the
 * view model and pan/zoom helper, and sets toolbar visibility from UiParameters and the network
 * subtype. Redraw rebuilds the whole document: it adds the fixed containers and warnings,
 * delegates the rest to PartialRedraw, and then resets zoom, selection and scroll. Online and
 * Offline change the UI state, node states and online prompt, then redraw. They also re-send
 * CurrentFocus by clearing it and restoring it, so the base view is always notified.
 */
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.Network.EtherCAT.Communication;
using Obledex.Diagram.Base.NetworkView;
using Obledex.Diagram.Shared;
using Obledex.Diagram.Shared.Diagram;
using Obledex.Diagram;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.IProjectTreeManager;
using SolsaVel.Language;
using SolsaVel.Network;
using SolsaVel.ProjectFile.V0008;
using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using KdTree;

#region
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using System.Windows.Threading;

#endregion

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{
    public sealed partial class UserControl_ECAT_NetworkView : NetworkViewBase, ICaption
    {
        /// <summary>
        /// Starts as Offline. CanClose only allows closing in this state, and Online, Offline and
        /// Redraw change it through SetUiState.
        /// </summary>
        public override UiState UiState { get; protected set; } = UiState.Offline;

        public override ProtocolType ProtocolType => ProtocolType.EtherCAT;

        public override DiagramView DiagramView => DiagramView.NetworkView;

        public override string Caption { get; }

        /// <summary>
        /// Pan功能要用到這個屬性, 絕對不要移除此屬性.
        /// </summary>
        public bool IsEnabledPanTool { get { return this.barCheckPanTool.Checked; } }

        /// <summary>
        /// Gives the base class this control's designer diagram as the surface it operates on.
        /// </summary>
        protected override DiagramControlEx PARENT_DiagramControl => this.diagramControl;

        /// <summary>
        /// The weak reference means this view does not keep the network object alive by itself.
        /// </summary>
        private readonly WeakReference<Network.EtherCAT.Network> _weakNetwork;

        /// <summary>
        /// Resolves the weak reference on every access and gives null once the target is no longer
        /// available.
        /// </summary>
        private Network.EtherCAT.Network Network
        {
            get
            {
                if (this._weakNetwork.TryGetTarget(out var network))
                {
                    return network;
                }

                return null;
            }
        }

        private readonly ViewModel _viewModel;

        private readonly DiagramPanZoomHelper _diagramPanZoomHelper;

        private readonly UserControl_EditArea _userControl_EditArea;

        private readonly UiParameters _uiParameters;

        /// <summary>
        /// Holds node containers of the current drawing. Redraw detaches slot-collection handlers
        /// from each cached device before clearing the list.
        /// </summary>
        private readonly List<DiagramContainer_Node> _diagramContainerNodeCacheList;

        private readonly IProjectTreeManager _projectTreeManager;

        /// <summary>
        /// Ports indexed by float coordinates in a k-d tree.
        /// </summary>
        private KdTree<float, DiagramShape_Port> _availablePinTree;
        /// <summary>
        /// Stays null when no WPF Application.Current exists, for example when the control is
        /// hosted only in Windows Forms.
        /// </summary>
        private readonly Dispatcher _dispatcher;

        private uint _reId;

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private SolsaVel.Common.CustomUI.DiagramControlEx diagramControl;
        private DevExpress.XtraBars.Bar barZoom;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.BarButtonItem barButtonItemRelayout;
        private DevExpress.XtraBars.BarButtonItem barButtonItemZoomOut;
        private DevExpress.XtraBars.BarButtonItem barButtonItemZoomIn;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
        private DevExpress.XtraBars.BarEditItem barEditItemComboZoom;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBoxZoom;
        private DevExpress.XtraDiagram.DiagramPanAndZoomControl diagramPanAndZoomControl1;
        private DevExpress.XtraBars.BarButtonItem barButtonItemPanAndZoom;
        private DevExpress.XtraBars.PopupMenu popupMenu;
        private DevExpress.XtraBars.BarButtonItem barButtonItemClearNode;
        private DevExpress.XtraBars.BarButtonItem barButtonItemResetTopology;
        private DevExpress.Utils.ToolTipController toolTipController;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.BarDockControl barDockControl3;
        private DevExpress.XtraBars.BarManager barManager2;
        private DevExpress.XtraBars.BarDockControl barDockControl1;
        private DevExpress.XtraBars.BarDockControl barDockControl2;
        private DevExpress.XtraBars.BarDockControl barDockControl4;
        private DevExpress.XtraBars.BarCheckItem barCheckPointTool;
        private DevExpress.XtraBars.BarCheckItem barCheckPanTool;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_ClearAllTag;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_Tag;
        private DevExpress.XtraBars.BarButtonItem barButtonItemScan;
        private DevExpress.XtraBars.BarEditItem barEditItemStationList;
        private DevExpress.XtraEditors.Repository.RepositoryItemGridLookUpEdit repositoryItemGridLookUpEditStationList;
        private DevExpress.XtraGrid.Views.Grid.GridView repositoryItemGridLookUpEditStationListView;
        private DevExpress.XtraBars.BarButtonItem barButtonItemGoToDevice;
        private DevExpress.XtraBars.BarEditItem barEditItemPorts;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit repositoryItemLookUpEditPorts;
        private DevExpress.XtraBars.BarButtonItem barButtonItemAddDevice;

        private DevExpress.XtraDiagram.DiagramShape _tmpHoverItem;

        private DevExpress.XtraDiagram.DiagramShape _currentFocusStartItem;

        private bool virtualConnectorDrawStarted;

        private readonly bool _doubleClickOnEmptyAreaToRedraw;

        private BarButtonItem _barButtonItem;

        private BarItemLink _barButtonString;

        /// <summary>
        /// Connector tool whose identifier and display name are both "StraightConnector" and which
        /// creates straight DevExpress connectors.
        /// </summary>
        private readonly FactoryConnectorTool _factoryConnectorTool = new FactoryConnectorTool("StraightConnector",
                                                                                               () => "StraightConnector",
                                                                                               diagram => new DevExpress.XtraDiagram.DiagramConnector(ConnectorType.Straight));

        private bool _canSelectionChanged = true;

        /// <summary>
        /// Port-selecting connector kept for the view's lifetime; ChangeSkin re-skins it along with
        /// the diagram items.
        /// </summary>
        private readonly DiagramConnector_PortSelecter _magneticConnector = new DiagramConnector_PortSelecter();

        private readonly List<DiagramShape_Port> _chosenPortList = new List<DiagramShape_Port>();

        /// <summary>
        /// Starts transparent; it is a field distinct from the _tmpHoverItem shape reference.
        /// </summary>
        private System.Drawing.Color tmpHoverPortDefaultColor = AutoColorDefine.FromSkin.TRANSPARENT;

        /// <summary>
        /// Order matters: the fields passed in are stored first, then InitializeComponent creates
        /// the designer controls. The pan/zoom helper, InitForm and toolbar setup all use those
        /// controls.
        /// </summary>
        internal UserControl_ECAT_NetworkView(Guid stationId, Network.EtherCAT.Network network, UserControl_EditArea userControl_EditArea, IProjectTreeManager projectTreeManager, UiParameters uiParameters) : base(stationId, network)
        {
            this._uiParameters = uiParameters;
            // Only a weak reference is stored here; the constructor body still uses the strong
            // `network` parameter directly for the view model and master node id.
            this._weakNetwork = new WeakReference<Network.EtherCAT.Network>(network);
            this._viewModel = new ViewModel(network);
            this._projectTreeManager = projectTreeManager;
            this._diagramContainerNodeCacheList = new List<DiagramContainer_Node>();
            this._userControl_EditArea = userControl_EditArea;

            // Must run before anything touching diagramControl or the bar items, since those
            // fields are null until the designer code creates them.
            InitializeComponent();

            if (System.Windows.Application.Current != null)
            {
                this._dispatcher = System.Windows.Application.Current.Dispatcher;
            }

            this.MasterBuildingBlock.NodeId = network.MasterNode.Id;
            // The initial focus protocol is CANopen; clearing focus through UpdateFocus(null, ...)
            // later sets it to EtherCAT.
            this.CurrentFocus.Protocol = ProtocolType.CANopen;

            // The helper receives every zoom-related bar item and the pan-and-zoom control so it
            // can drive them from one place, using ZoomFactor100Percent as its reference zoom.
            this._diagramPanZoomHelper = new DiagramPanZoomHelper(this.ZoomFactor100Percent,
                                                                  this.diagramControl,
                                                                  this.barButtonItemRelayout,
                                                                  this.barButtonItemZoomOut,
                                                                  this.barButtonItemZoomIn,
                                                                  this.barEditItemComboZoom,
                                                                  this.repositoryItemComboBoxZoom,
                                                                  this.barButtonItemPanAndZoom,
                                                                  this.diagramPanAndZoomControl1);

            this.InitForm();

            // Caption is get-only, so the protocol's display name set here stays fixed for the
            // control's lifetime.
            this.Caption = this.ProtocolType.GetDisplayName();

            this.NormalUi();

            // Keyboard handling is routed through the custom diagram control's hooks rather than
            // standard key events.
            this.diagramControl.CustomKeyDownEvent = this.CustomOnKeyDown;

            this.diagramControl.CustomKeyUpEvent = this.CustomOnKeyUp;

            // The communication settings, communication and online-text status items are all
            // forced enabled and always visible for this view.
            this.BarStatus.CommSetting.Enabled = true;
            this.BarStatus.CommSetting.Visibility = BarItemVisibility.Always;

            this.BarStatus.Communication.Enabled = true;
            this.BarStatus.Communication.Visibility = BarItemVisibility.Always;

            this.BarStatus.IsOnlineText.Enabled = true;
            this.BarStatus.IsOnlineText.Visibility = BarItemVisibility.Always;


            // With no UiParameters, the tag and scan buttons keep their designer-set visibility.
            if (this._uiParameters != null)
            {
                if (!this._uiParameters.ShowIoMapping)
                {
                    this.barButtonItem_Tag.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_ClearAllTag.Visibility = BarItemVisibility.Never;
                }

                if (this._uiParameters.ShowQuamevikCustomizedScanButton)
                {
                    this.barButtonItemScan.Visibility = BarItemVisibility.Always;
                }
            }

            // The reset-topology button is shown only for the Network_ASFECAT and Network_50MC
            // subtypes and hidden for any other EtherCAT network.
            if (this.Network is Network_ASFECAT || this.Network is Network_50MC)
            {
                this.barButtonItemResetTopology.Visibility = BarItemVisibility.Always;
            }
            else
            {
                this.barButtonItemResetTopology.Visibility = BarItemVisibility.Never;
            }

            // The station lookup lists StationViewModels and displays each row's Name property.
            this.repositoryItemGridLookUpEditStationList.DataSource = this._viewModel.StationViewModels;
            this.repositoryItemGridLookUpEditStationList.DisplayMember = nameof(ViewModel.PortViewModel.Name);
            this.repositoryItemGridLookUpEditStationList.BestFitMode = DevExpress.XtraEditors.Controls.BestFitMode.BestFit;

            this.repositoryItemLookUpEditPorts.DataSource = this._viewModel.PortViewModels;
            // The port lookup displays the Key member, which is the int key of each
            // KeyValuePair<int, NodeInfo_ECAT_Base> entry.
            this.repositoryItemLookUpEditPorts.DisplayMember = nameof(KeyValuePair<int, Network.EtherCAT.NodeInfo_ECAT_Base>.Key);
            this.repositoryItemLookUpEditPorts.BestFitMode = DevExpress.XtraEditors.Controls.BestFitMode.BestFit;

            // This subscribes to a static event, so the control stays reachable from ProjectInfo
            // while the handler remains attached. UpdateAutoTestTool then applies the current mode
            // immediately.
            ProjectInfo.AutoTestModeChanged += this.EtherCATProjectInfo_AutoTestModeChanged;
            this.UpdateAutoTestTool();
        }
        
        /// <summary>
        /// 設定預設的佈局
        /// </summary>
        public event Action<UiDisplayMode> Notify_SetDefaultLayout;

        public override List<ProtocolType> GetEditAreaProtocolList()
        {
            // The edit area for this view only ever hosts the EtherCAT protocol.
            return new List<ProtocolType>() { this.ProtocolType };
        }

        public override bool CanClose()
        {
            // Closing is refused while the view is Online, as set by Online() or by Redraw
            // detecting an online node.
            return this.UiState == UiState.Offline;
        }

        public override void ShowEditAreaFocusPage(EditAreaInnerTab innerTab)
        {
            // Selects the requested inner tab first, then raises the request to show the floating
            // edit area.
            this._userControl_EditArea.FocusNetworkViewEditAreaInnerTab(innerTab);
            this.RaiseNotify_ShowFloatingEditArea();
        }

        public override void SetDefaultPanelLayout(UiDisplayMode uIDisplayMode)
        {
            // Forwards the layout request to subscribers; nothing happens when there are none.
            this.Notify_SetDefaultLayout?.Invoke(uIDisplayMode);
        }

        public override void ChangeSkin()
        {
            // Only diagram items implementing ISkinChangeable are re-skinned; the edit area is
            // skipped when null.
            foreach (var diagramItem in this.diagramControl.Items.OfType<ISkinChangeable>())
            {
                diagramItem.ChangeSkin();
            }

            this._userControl_EditArea?.ChangeSkin();

            this._magneticConnector.ChangeSkin();
        }

        public override void Redraw(bool raiseNotify)
        {
            // BeginUpdate is paired with EndUpdate in finally, so the diagram leaves update mode
            // even if rebuilding throws.
            try
            {
                this.diagramControl.BeginUpdate();
                // Starts an empty document, discarding every existing item, including any online
                // prompt.
                this.diagramControl.NewDocument();

                // Handlers are removed before the cache is cleared; otherwise old device slot
                // lists would keep calling RtuSlotHasModuleList_CollectionChanged on this view.
                foreach (DiagramContainer_Node item in this._diagramContainerNodeCacheList)
                {
                    if (item.NodeInfo is NodeInfo_ECAT_DeviceBase device && device.HasSlotsInfo)
                    {
                        device.Slots.SlotHasModuleList.CollectionChanged -= this.RtuSlotHasModuleList_CollectionChanged;
                    }
                }

                this._diagramContainerNodeCacheList.Clear();

                // The scope container goes in first; the finally block later finds the master node
                // inside it through GetScopeContainer.
                this.diagramControl.Items.Add(new DiagramContainer_Scope());

                var warningScope = new DiagramContainer_WarningMessageScope();
                this.diagramControl.Items.Add(warningScope);
                // Each condition adds its own warning, so zero, one or two messages can appear in
                // the warning scope.
                if (this.Network.MasterNode.IsDisableAllSlaves)
                {
                    warningScope.AddWarningMessage(Message.EcatDisableSlave);
                }
                if (!this.Network.MasterNode.IsMasterModuleExists)
                {
                    warningScope.AddWarningMessage(Message.EcatUnknownMasterDevice);
                }

                this.diagramControl.Items.Add(new DiagramShape_Logo());
                this.diagramControl.Items.Add(new DiagramContainer_PortPrompt());

                // Online detection reads only the first NodeInfo_ECAT_Base in Network.Nodes; if
                // that one is Online, the whole view switches to Online.
                if (this.Network.Nodes.OfType<NodeInfo_ECAT_Base>().FirstOrDefault().ModuleState == EcatModuleState.Online)
                {
                    this.SetUiState(UiState.Online, true);

                    this.diagramControl.Items.Add(new DiagramContainer_OnlinePrompt());

                    // Every EtherCAT node is normalised to Online with the run LED on, the error
                    // LED off and an empty error message.
                    foreach (NodeInfo_ECAT_Base node in this.Network.Nodes.OfType<NodeInfo_ECAT_Base>())
                    {
                        node.ModuleState = EcatModuleState.Online;
                        node.RunLightState = EcatRunLedLightState.RunLedOn;
                        node.ErrorLightState = EcatErrorLedLightState.ErrorLedOff;
                        node.ErrorMessage = string.Empty;
                    }
                }

                // The remaining diagram content is added by PartialRedraw while still inside the
                // update batch.
                this.PartialRedraw();
            }
            finally
            {
                this.diagramControl.EndUpdate();

                // Runs after EndUpdate, so the base redraw and its optional notification see the
                // finished diagram.
                base.Redraw(raiseNotify);

                // Zoom is always reset to the 100% factor after a redraw, discarding any user
                // zoom.
                ZoomActions.SetZoom(this.diagramControl, this.ZoomFactor100Percent);

                var masterNode = this.GetScopeContainer().Items.OfType<DiagramContainer_Node_Master>().FirstOrDefault();
                // The master node container is selected by default after every redraw.
                this.diagramControl.SelectItem(masterNode);

                // Scrolls so that point (0, -20) sits at the top-left, leaving a 20-unit margin
                // above the diagram origin.
                this.diagramControl.ScrollToPoint(new DevExpress.Utils.PointFloat(0, -20), DevExpress.Utils.HorzAlignment.Near, DevExpress.Utils.VertAlignment.Top);
                this.diagramControl.OptionsBehavior.ActiveTool = this.GetDefaultActiveTool();
            }
        }

        public override void UpdateFocus(BuildingBlock focus, bool raiseNotify)
        {
            // A null focus clears every field, sets Protocol to EtherCAT and always notifies the
            // base, whatever the previous focus was.
            if (focus == null)
            {
                this.CurrentFocus.RackId = Guid.Empty;
                this.CurrentFocus.SlotIndex = null;
                this.CurrentFocus.ModuleId = Guid.Empty;
                this.CurrentFocus.FunctionCardPhysicalPortId = null;
                this.CurrentFocus.PortId = null;
                this.CurrentFocus.NodeId = Guid.Empty;
                this.CurrentFocus.Protocol = ProtocolType.EtherCAT;

                base.UpdateFocus(new BuildingBlock(this.CurrentFocus), raiseNotify);
                return;
            }

            // Only NodeId, RackId, ModuleId and PortId count as a change. For example, a focus
            // that differs only in SlotIndex is still copied in, but the base is not notified.
            bool isFocusSignChanged = this.CurrentFocus.NodeId != focus.NodeId
                                   || this.CurrentFocus.RackId != focus.RackId
                                   || this.CurrentFocus.ModuleId != focus.ModuleId
                                   || this.CurrentFocus.PortId != focus.PortId;

            this.CurrentFocus.CopyFrom(focus);

            if (isFocusSignChanged)
            {
                // The base receives a new BuildingBlock built from CurrentFocus rather than the
                // CurrentFocus object itself.
                base.UpdateFocus(new BuildingBlock(this.CurrentFocus), raiseNotify);
            }

            // When no notification is wanted, the diagram selection and the edit area are updated
            // directly from the new focus.
            if (!raiseNotify)
            {
                this.UpdateFocusByBuildingBlock(this.CurrentFocus);
                this._userControl_EditArea.UpdateFocus(this.CurrentFocus);
            }
        }
       
        public override bool Online()
        {
            // State is switched to Online before the redraw, so CanClose already returns false
            // during it.
            this.SetUiState(UiState.Online, true);

            var newFoucs = new BuildingBlock();
            // Clearing and then restoring forces a base notification. If the focus had NodeId X,
            // the null call sets NodeId to Guid.Empty, so on restore X != Empty makes
            // isFocusSignChanged true.
            newFoucs.CopyFrom(this.CurrentFocus);
            this.UpdateFocus(null, true);
            this.UpdateFocus(newFoucs, true);

            try
            {
                // The prompt is added only if none exists, so repeated Online calls do not stack
                // prompts.
                if (this.diagramControl.Items.OfType<DiagramContainer_OnlinePrompt>().FirstOrDefault() == null)
                {
                    this.diagramControl.Items.Add(new DiagramContainer_OnlinePrompt());
                }

                // Nodes are marked Online before Redraw, so Redraw's first-node check takes the
                // online path and re-adds its own prompt after NewDocument.
                foreach (NodeInfo_ECAT_Base node in this.Network.Nodes.OfType<NodeInfo_ECAT_Base>())
                {
                    node.ModuleState = EcatModuleState.Online;
                    node.RunLightState = EcatRunLedLightState.RunLedOn;
                    node.ErrorLightState = EcatErrorLedLightState.ErrorLedOff;
                    node.ErrorMessage = string.Empty;
                }

                this.Redraw(false);
            }
            catch
            {

            }

            // True is returned in every case, including when the block above threw.
            return true;
        }

        public override void Offline()
        {
            this.SetUiState(UiState.Offline, true);

            try
            {
                // The prompt removal, node state change and redraw run as one delegate through the
                // diagram control's SafeInvoke.
                this.diagramControl.SafeInvoke(new System.Windows.Forms.MethodInvoker(() =>
                {
                    var container = this.diagramControl.Items.OfType<DiagramContainer_OnlinePrompt>().FirstOrDefault();
                    if (container != null)
                    {
                        // The prompt is disposed and then removed from the diagram items.
                        container.Dispose();
                        this.diagramControl.Items.Remove(container);
                    }

                    // Marking every node Offline keeps Redraw's first-node check from switching
                    // the view back to Online.
                    foreach (NodeInfo_ECAT_Base node in this.Network.Nodes.OfType<NodeInfo_ECAT_Base>())
                    {
                        node.ModuleState = EcatModuleState.Offline;
                    }

                    this.Redraw(false);

                }));
            }
            catch (Exception)
            { }

            var oldFocus = new BuildingBlock();
            // Same clear-and-restore sequence as in Online, which makes the base republish the
            // focus after the state change.
            oldFocus.CopyFrom(this.CurrentFocus);
            this.UpdateFocus(null, true);
            this.UpdateFocus(oldFocus, true);
        }

    }
}
