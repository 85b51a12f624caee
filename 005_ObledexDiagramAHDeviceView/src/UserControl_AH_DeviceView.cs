/*
 * Shows one node's racks and modules as an editable diagram, alongside a rack information panel, a
 * product list and an edit area that all share the same node info shell. The constructor builds
 * the controls and gets the node operator from the shell. It then wires rack-panel and
 * product-list notifications and the base class Edit and Communication commands into this
 * control's add, replace, clipboard and online operations. Redraw rebuilds the whole diagram from
 * the operator's rack list and re-initialises the rack panel from CurrentFocus. UiState gates
 * closing and uploading, so both are allowed only in the Normal state.
 */
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Base.DeviceView.EditAreaPage;
using Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.OnlineMode;
using Obledex.Diagram.Base.DeviceView.ProductList;
using Obledex.Diagram.Shared;
using Obledex.Diagram.Shared.Diagram;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.IProjectTreeManager;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using DevExpress.Diagram.Core.Native;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraDiagram;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using Language = SolsaVel.Language;

namespace Obledex.Diagram.AH.DeviceView
{
    public sealed partial class UserControl_AH_DeviceView : DeviceViewBase
    {
        private readonly UserControl_EditArea _userControl_EditArea;
        private readonly DiagramPanZoomHelper _diagramPanZoomHelper;
        private readonly IProjectTreeManager _projectTreeManager;
        /// <summary>
        /// Set only in SetDefaultPanelLayout, from the product list panel's default height, each
        /// time the default layout is applied to a control wider than 2 pixels.
        /// </summary>
        private int _editAreaOriginalHeight;
        /// <summary>
        /// Obtained once in the constructor from the base class node info shell. Every rack, module
        /// and redundancy query in this control goes through it.
        /// </summary>
        private NodeOperatorAH _nodeOperator;
        private UserControl_ProductList _userControl_ProductList;
        private System.ComponentModel.IContainer components;
        private BarManager barManager;
        private Bar barTools;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private RepositoryItemComboBox repositoryItemComboBox1;
        private BarButtonItem barButtonClearModule;
        private DiagramControlEx diagramControl;
        private BarSubItem barSubItemReplace;
        private BarButtonItem barButtonSameType;
        private BarButtonItem barButtonAllType;
        private PopupMenu popupMenu;
        private BarButtonItem barButtonItemCut;
        private BarButtonItem barButtonItemCopy;
        private BarButtonItem barButtonItemPaste;
        private BarButtonItem barButtonItemDelete;
        private BarButtonItem barButtonRelayout;
        private BarButtonItem barButtonItemAdd;
        private BarButtonItem barButtonRearrange;
        private BarButtonItem barButtonItemRun;
        private BarButtonItem barButtonItemStop;
        private BarButtonItem barButtonItemModuleState;
        private BarButtonItem barButtonItemDiagnosis;
        private BarSubItem barButtonItemCommunicationSoftware;
        private BarButtonItem barButtonItem_Scmsoft;
        private BarButtonItem barButtonItem_Canopen;
        private BarButtonItem barButtonItem_Ecat;
        private BarButtonItem barButtonItem_Eip;
        private BarButtonItem barButtonItem_DeviceNet;
        private BarButtonItem barButtonItem_Syconnet;
        private BarButtonItem barButtonItem_Enconfig;
        private BarButtonItem barButtonItem_Dcisoft;
        private BarCheckItem barCheckItemInformation;
        private BarButtonItem barButtonItemZoomIn;
        private BarButtonItem barButtonItemZoomOut;
        private Bar barZoom;
        private RepositoryItemSpinEdit repositoryItemSpinEdit1;
        private BarEditItem barEditItemComboZoom;
        private RepositoryItemComboBox repositoryItemComboBoxZoom;
        private RepositoryItemTextEdit repositoryItemTextEdit1;
        private RepositoryItemComboBox repositoryItemComboBox3;
        private BarButtonItem barButtonItem_Run;
        private BarButtonItem barButtonItem_Stop;
        private BarButtonItem barButtonItem_ModuleState;
        private BarButtonItem barButtonItem_Diagnosis;
        private Bar bar1;
        private RepositoryItemMemoEdit repositoryItemMemoEdit1;
        private BarEditItem barEditItemRemark;
        private RepositoryItemButtonEdit repositoryItemButtonEdit1;
        private BarButtonItem barButtonItemReplaceRack;
        private BarButtonItem barButtonItem_FirmwareUpdateTool;
        private UserControl_RackInfo userControl_DdfRackInfo;
        private SplitContainer splitContainer1;
        private ControlContainer dockPanel4_Container;
        private DockPanel dockPanel3;
        private ControlContainer dockPanel3_Container;
        private DockPanel dockPanel1;
        private ControlContainer dockPanel1_Container;
        private BarButtonItem barButtonItem_SetAllTag;
        private BarButtonItem barButtonItem_ClearAllTag;
        private BarSubItem barSubItemHardwareConfiguration;
        private BarButtonItem barButtonItemGeneral;
        private BarButtonItem barButtonItemDataExchange;
        private BarButtonItem barButtonItem_ShowRackVersion;
        private DevExpress.Utils.ToolTipController toolTipController;
        private DiagramConnector _connectorNormal;
        private DiagramConnector _connectorPrevious;
        private DiagramItem _beginItem;
        private DiagramItem _previousItem;
        private bool _pressAndStop;
        private double _distanceTotalUp;
        private double _distanceTotalDown;
        private double _distanceTotalLeft;
        private double _distanceTotalRight;
        private bool _isMoving;
        private System.Windows.Point _lastPointOnMouse;
        private DiagramItem _dcTargetItem;
        private DiagramItem _lastHighLightedItem;
        /// <summary>
        /// Refreshed in Redraw only when the operator reports a redundant-mode value. When it
        /// reports null, the value from the previous redraw is kept.
        /// </summary>
        private bool _isRedundancy;
        private readonly double MOVE_THRESHOLD = 10d;
        private readonly double MOVE_THRESHOLD_UP_DOWN = 100d;
        private readonly double MOVE_THRESHOLD_ALGORITHM_Y = 2000d;
        private Direction _lastDirection = Direction.None;
        private List<DiagramItem> availableSlotList = new List<DiagramItem>();
        private DateTime _startTime = DateTime.Now;
        private readonly List<DiagramContainer_Slot> _dragHighLightList = new List<DiagramContainer_Slot>();
        /// <summary>
        /// Cleared at the start of every Redraw together with the diagram items, so it never holds
        /// lines from a previous drawing.
        /// </summary>
        private readonly List<DiagramConnector_RackLine> _connectorList = new List<DiagramConnector_RackLine>();

        #region Property

        /// <summary>
        /// Starts as Normal. CanClose and UploadClickEvent both refuse to act in any other state.
        /// </summary>
        public override UiState UiState { get; protected set; } = UiState.Normal;

        /// <summary>
        /// Hands the base class this view's diagram and edit area, so shared base logic runs on the
        /// controls created here.
        /// </summary>
        protected override DiagramControlEx __diagramControl => diagramControl;

        protected override UserControl_EditArea __userControl_EditArea => _userControl_EditArea;

        #endregion
        #region Event


        /// <summary>
        /// Raised at the start of SetDefaultPanelLayout, before the width check, so listeners are
        /// told even when the layout itself is skipped.
        /// </summary>
        public event Action<UiDisplayMode> Notify_SetDefaultLayout;

        #endregion
        #region constructor

        /// <summary>
        /// The base constructor receives nodeInfoShell first, and a null shell is rejected below
        /// before InitializeComponent runs. A null product list or edit area is simply not stored.
        /// </summary>
        public UserControl_AH_DeviceView(UserControl_ProductList userControl_ProductList,
            UserControl_EditArea userControl_EditArea, NodeInfoShell nodeInfoShell, Guid stationId
            , IExternalSoftwareHelper externalSoftwareHelper
            , IProjectTreeManager projectTreeManager) : base(nodeInfoShell, stationId, externalSoftwareHelper)
        {
            if (userControl_ProductList is not null) _userControl_ProductList = userControl_ProductList;
            if (userControl_EditArea is not null) _userControl_EditArea = userControl_EditArea;
            if (nodeInfoShell is not null)
            {
                // Reads the shell through the base class field rather than the parameter, so the
                // operator comes from whatever the base constructor stored.
                _nodeOperator = this._nodeInfoShell.GetNodeOperatorAH();
            }
            else
            {
                throw new ArgumentNullException(nameof(nodeInfoShell));
            }

            // Creates the designer controls. Everything below that touches bars, panels or the
            // diagram depends on them existing, so this call must come first.
            InitializeComponent();

            BarButtonCollection = new Dictionary<BarItemAction, BarButtonItem>();
            _projectTreeManager = projectTreeManager;
            userControl_DdfRackInfo.AttachNodeInfoShell(nodeInfoShell);
            userControl_EditArea.AttachNodeInfoShell(this._nodeInfoShell);
            _userControl_ProductList.AttachNodeInfoShell(this._nodeInfoShell);
            this.ShowInfo.Value = false;
            // The pan/zoom helper is handed the relayout and zoom bar items along with the
            // diagram. Setup is called only after InitForm, once the form is fully initialised.
            _diagramPanZoomHelper = new DiagramPanZoomHelper(ZoomFactor100Percent, diagramControl,
                barButtonRelayout, barButtonItemZoomOut, barButtonItemZoomIn,
                barEditItemComboZoom, repositoryItemComboBoxZoom);

            InitForm();
            _diagramPanZoomHelper.Setup();

            barTools.Offset = 0;

            // The zoom bar gets a very large offset while the tools bar gets zero, so in the
            // shared dock row the tools bar sits first and the zoom bar is pushed as far along as
            // the row allows.
            barZoom.Offset = 100000;

            // The diagram's scroll bars are child controls, so each one is found by type and
            // hooked separately. This covers horizontal bars here and vertical bars in the next
            // statement.
            diagramControl.Controls.OfType<DevExpress.XtraEditors.HScrollBar>()
                .ToList()
                .ForEach(scrollBar => scrollBar.MouseEnter += ScrollBar_MouseEnter);

            diagramControl.Controls.OfType<DevExpress.XtraEditors.VScrollBar>()
                .ToList()
                .ForEach(scrollBar => scrollBar.MouseEnter += ScrollBar_MouseEnter);

            var nodeInfo = _nodeOperator.Node.GetNodeInfo();
            // Two-way binding with OnPropertyChanged pushes every edit in the remark box straight
            // into the node info's Remark property, without waiting for focus to leave the box.
            this.barEditItemRemark.DataBindings.Add("EditValue", nodeInfo, nameof(INodeInfo.Remark), false, DataSourceUpdateMode.OnPropertyChanged);

            // The toolbar's online run, stop, module-state and diagnosis buttons start hidden. The
            // rack info panel raises its own notifications for those actions, which are wired
            // below.
            this.barButtonItem_Run.Visibility = BarItemVisibility.Never;
            this.barButtonItem_Stop.Visibility = BarItemVisibility.Never;
            this.barButtonItem_ModuleState.Visibility = BarItemVisibility.Never;
            this.barButtonItem_Diagnosis.Visibility = BarItemVisibility.Never;

            this.barButtonItem_ShowRackVersion.Visibility = BarItemVisibility.Never;

            #region register event

            #region UserControl_DdfRackInfo

            // Focus changes made in the rack info panel are forwarded with raiseNotify true, so
            // listeners of this view are told as well.
            this.userControl_DdfRackInfo.Notify_UpdateFocus +=
                focus => UpdateFocus(focus, true);

            this.userControl_DdfRackInfo.Notify_Delete +=
                () => Delete(true);

            this.userControl_DdfRackInfo.Notify_Cut +=
                () => Cut(true);

            this.userControl_DdfRackInfo.Notify_Copy +=
                () => Copy(true);

            this.userControl_DdfRackInfo.Notify_Paste +=
                forReal => Paste(forReal);

            this.userControl_DdfRackInfo.Notify_MouseDoubleClick +=
                focus => MouseDoubleClickRackInfoAddModule(focus);

            this.userControl_DdfRackInfo.Notify_BarButtonItemAdd_ItemClick +=
                focus => AddByRackInfoFocus(focus);

            // The same-type and all-type replace notifications share one handler. The bool in the
            // notification carries the difference through to ReplaceContainer's isSameType.
            this.userControl_DdfRackInfo.Notify_BarButtonSameType_ItemClick +=
                ReplaceContainer;

            this.userControl_DdfRackInfo.Notify_BarButtonAllType_ItemClick +=
                ReplaceContainer;

            this.userControl_DdfRackInfo.Notify_BarButtonItemRun_ItemClick += OnlineRun;

            this.userControl_DdfRackInfo.Notify_BarButtonItemStop_ItemClick += OnlineStop;

            this.userControl_DdfRackInfo.Notify_BarButtonItemModuleState_ItemClick += OnlineModuleState;


            #endregion

            #region UserControl_ProductList

            _userControl_ProductList.Notify_MouseDoubleClickByProductList +=
                (deviceId, deviceName) => AddByMouseDoubleClick(deviceId, deviceName);

            // Answers every query with hidden visibility and false, whatever device id is asked
            // about.
            _userControl_ProductList.Notify_CanAddMultipleModuleByProductList +=
                (deviceId) => new(BarItemVisibility.Never, false);

            #endregion
            #region _nodeInfo

            // Set-all-tag and clear-all-tag are hidden for this node type and stay hidden in all
            // the code shown.
            this.barButtonItem_SetAllTag.Visibility = BarItemVisibility.Never;

            this.barButtonItem_ClearAllTag.Visibility = BarItemVisibility.Never;

            #endregion

            #endregion

            // Puts the UI into its normal look before the base class commands are bound below.
            NormalUi();

            #region Base.Edit

            // Base class Edit commands run the same clipboard routines as the rack info panel,
            // always with the flag set to true.
            Edit.Delete.PerformClick += DeleteClickEvent;
            Edit.Cut.PerformClick += CutClickEvent;
            Edit.Copy.PerformClick += CopyClickEvent;
            Edit.Paste.PerformClick += PasteClickEvent;
            #endregion
            #region Base.Communication

            Communication.Upload.PerformClick += UploadClickEvent;
            Communication.Download.PerformClick += DownloadClickEvent;
            Communication.Scan.PerformClick += ScanClickEvent;

            #endregion

            #region 在diagramControl上使用快捷鍵
            //在diagramControl上使用快捷鍵
            diagramControl.CustomKeyDownEvent = CustomOnKeyDown;
            diagramControl.CustomKeyUpEvent = CustomOnKeyUp;
            #endregion

            // The custom hit test is attached, and custom mouse handling is switched on, only
            // after all other setup is done.
            this.diagramControl.CustomHitTest += this.DiagramControl_CustomHitTest;
            this.diagramControl.IsEnableCustomHandleMouseEvent = true;
        }

        #endregion
        #region Method

        /// <summary>
        /// Rebuilds the diagram from scratch. The steps are: clear all items, stop if no node is
        /// focused or the node has no modules, draw each rack, then select the first module of the
        /// first entity rack. Because the work sits inside try/finally, every early return still
        /// ends the update, re-initialises the rack panel from CurrentFocus and calls the base
        /// Redraw.
        /// </summary>
        public override void Redraw(bool raiseNotify)
        {
            try
            {
                diagramControl.BeginUpdate();

                // Selection is moved to the root item before the items are deleted, so the
                // selection never points at an item that is about to be removed.
                this.diagramControl.SelectItem(this.diagramControl.RootItem(), DevExpress.Diagram.Core.ModifySelectionMode.ReplaceSelection);

                this.diagramControl.DeleteItems(this.diagramControl.Items);
                _connectorList.Clear();

                if (this.CurrentFocus.NodeId == default) return;

                if (_nodeOperator.GetAllModuleId().Any() == false) return;

                // Node events are subscribed on each redraw that gets past the empty checks,
                // before any rack is drawn.
                SubscribeNodeEvent(this.CurrentFocus.NodeId);

                IEnumerable<Guid> racks = _nodeOperator.GetAllRackId();
                bool? isEnableRedundantMode = this._nodeOperator.IsEnableRedundantMode();
                if (isEnableRedundantMode.HasValue)
                {
                    this._isRedundancy = isEnableRedundantMode.Value;
                }

                #region parse rack

                foreach (var rackId in racks)
                {
                    SubscribeRackEvent(this.CurrentFocus.NodeId, rackId);
                    var rack = AddRack(this.CurrentFocus.NodeId, rackId);

                    // Only the main module rack of a node running in redundant mode gets the
                    // redundant rack id and the extra subscription. For example, with redundancy
                    // off, the main rack is drawn just like any other rack.
                    if (_nodeOperator.IsMainModuleRack(rackId) && _isRedundancy)
                    {
                        if (rack is DiagramContainer_MasterEntityRack mainRack)
                        {
                            mainRack.RedundantRackId = _nodeOperator.GetRedundantRackId();
                            mainRack.IsRedundancy = true;
                        }

                        // Subscribes a second time for the same rack with the redundancy flag set,
                        // alongside the normal subscription made at the top of the loop.
                        SubscribeRackEvent(this.CurrentFocus.NodeId, rackId, true);
                    }


                    // Each rack draws its own contents right after it is added and configured, so
                    // redundancy settings are in place before drawing.
                    rack.Redraw();
                }

                #endregion

                if (diagramControl.Items.Any())
                {
                    // If no entity rack exists, or it has no first module, the method returns
                    // before scrolling. The view then keeps its current scroll position.
                    var entityRack = diagramControl.Items.OfType<DiagramContainer_EntityRack>().FirstOrDefault();
                    if (entityRack is null) return;
                    var moduleCpu = entityRack.GetFirstModule();
                    if (moduleCpu is null) return;

                    diagramControl.SelectItem(moduleCpu ?? diagramControl.Items.First());
                    // The rack that holds the selected module is raised above the other items.
                    diagramControl.BringItemsToFront(new[] { moduleCpu.ParentItem });
                }

                diagramControl.ScrollToPoint(new DevExpress.Utils.PointFloat(0, 0), DevExpress.Utils.HorzAlignment.Near, DevExpress.Utils.VertAlignment.Top);
            }
            finally
            {
                diagramControl.EndUpdate();
                userControl_DdfRackInfo.Initialize(CurrentFocus);
                base.Redraw(raiseNotify);
            }
        }

        /// <summary>
        /// Syncs the rack info panel to the new focus first, and only then lets the base class
        /// store and announce it.
        /// </summary>
        public override void UpdateFocus(BuildingBlock focus, bool raiseNotify)
        {
            UpdateFocusByRackInfoFocus(focus);
            base.UpdateFocus(focus, raiseNotify);
        }

        public override void ReloadProductList()
        {
            _userControl_ProductList.ReloadProductList();
        }

        /// <summary> 判斷是否不允許關閉此Form </summary>
        public override bool CanClose()
        {
            return UiState == UiState.Normal;
        }

        #region Add 相關

        /// <summary>
        /// Picks the product category for a replace from the focused item. A rack-only focus (rack
        /// id set, module id default) means Rack. DI, DO and DIO modules, including their array
        /// forms, mean ModuleNoDi. Couple means Couple. Any other module type falls through and
        /// nothing is replaced.
        /// </summary>
        public void ReplaceContainer(BuildingBlock focus, bool isSameType)
        {
            if (focus.ModuleId == default && focus.RackId != default)
            {
                this.SameTypeToolStripMenuItem_Click(focus, ProductType.Rack, isSameType);
                return;
            }


            // A module focus is looked up by rack and module id. Its product info decides which
            // category the replace uses.
            var module = this._nodeOperator.GetModuleBase(focus.RackId, focus.ModuleId);
            var baseCode = module.FieldBus.GetDeviceName(ProtocolType.AhSoft);
            var productInfo = module.FieldBus.HardwareConfiguration.ProductInfo;
            var detailModuleType = productInfo.DetailModuleType;
            if (detailModuleType == DetailModuleType.DiModule ||
                detailModuleType == DetailModuleType.DoModule ||
                detailModuleType == DetailModuleType.DioModule ||
                detailModuleType == DetailModuleType.DiModuleArray ||
                detailModuleType == DetailModuleType.DoModuleArray ||
                detailModuleType == DetailModuleType.DioModuleArray)
            {
                this.SameTypeToolStripMenuItem_Click(focus, ProductType.ModuleNoDi, isSameType);
                return;
            }

            if (detailModuleType == DetailModuleType.Couple)
            {
                this.SameTypeToolStripMenuItem_Click(focus, ProductType.Couple, isSameType);
                return;
            }
        }

        public void AddRack(BuildingBlock @where)
        {
            this.AddByMouseDoubleClickOnRack(@where);
        }
        public void OnlineRun()
        {
            OnlineRun(this.CurrentFocus);
        }

        /// <summary>
        /// The main module asks for confirmation before being set to run. Any other module is set
        /// to run at once without a prompt.
        /// </summary>
        public void OnlineRun(BuildingBlock focus)
        {
            if (_nodeOperator.GetModuleBase(focus.RackId, focus.ModuleId).IsMainModule)
            {
                if (MyRestrictMessageBox.ShowDialog(Language.Message.SetCpuRun,
                        Language.Common.Confirm,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    RunOperationStatus(focus);
                }
            }
            else
            {
                RunOperationStatus(focus);
            }
        }

        public void OnlineStop()
        {
            OnlineStop(this.CurrentFocus);
        }

        /// <summary>
        /// Same pattern as OnlineRun: the main module asks for confirmation before stopping, and
        /// other modules stop directly.
        /// </summary>
        public void OnlineStop(BuildingBlock focus)
        {
            if (_nodeOperator.GetModuleBase(focus.RackId, focus.ModuleId).IsMainModule)
            {
                if (MyRestrictMessageBox.ShowDialog(Language.Message.SetCpuStop,
                        Language.Common.Confirm,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    StopOperationStatus(focus);
                }
            }
            else
            {
                StopOperationStatus(focus);
            }
        }


        public void OnlineModuleState()
        {
            OnlineModuleState(this.CurrentFocus);
        }

        public void OnlineModuleState(BuildingBlock focus)
        {
            // Opens the module status form modally, owned by this control, for the given focus and
            // this view's shell.
            Form_ModuleStatus form_ModuleStatus = new();
            form_ModuleStatus.UpdateFocus(this._nodeInfoShell, focus);
            form_ModuleStatus.ShowDialog(this);
        }


        /// <summary>
        /// Reads the rack version asynchronously for the rack in CurrentFocus. On success, the
        /// message box is shown through SafeInvoke so it runs on the UI thread, with the two
        /// returned values filling the format. On failure nothing is shown.
        /// </summary>
        public async Task OnlineShowRackVersion(BuildingBlock focus)
        {
            var resultRackIdResult = await _nodeOperator.GetRackVersionAsync(this.CurrentFocus.RackId);
            if (resultRackIdResult.Result)
            {
                this.SafeInvoke(new MethodInvoker(() =>
                {
                    MyRestrictMessageBox.ShowDialog(String.Format(Language.Message.RackVersion, resultRackIdResult.ReturnValue.Item1, resultRackIdResult.ReturnValue.Item2),
                        Language.Common.Information,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information,
                        MessageBoxDefaultButton.Button1);
                }));
            }
        }

        #endregion
        /// <summary>
        /// Applies the default panel sizes. For example, at a height of 500 the split container
        /// gets 200 (40%), and at a width of 900 the splitter sits at 603 (67%, cut to an int).
        /// Controls 2 pixels wide or less skip resizing, since the sizes would be meaningless at
        /// that width.
        /// </summary>
        public override void SetDefaultPanelLayout(UiDisplayMode uIDisplayMode)
        {
            this.Notify_SetDefaultLayout?.Invoke(uIDisplayMode);
            if (Width < 3)
            {
                return;
            }

            this.splitContainer1.Height = (int)(this.Height * 0.4);
            _editAreaOriginalHeight = GetProductListPanelDefaultHeight();

            int h = (int)(Width * 0.67);
            splitContainer1.SplitterDistance = h;
        }

        /// <summary>
        /// Always returns a list with one entry: this view's own protocol type.
        /// </summary>
        public override List<ProtocolType> GetEditAreaProtocolList()
        {
            return new List<ProtocolType>() { this.ProtocolType };
        }

        #endregion
        #region eventhandler

        /// <summary>
        /// An async void handler is used because bar item click events expect a void return. The
        /// rack version query runs without blocking the UI thread.
        /// </summary>
        private async void BarButtonItem_ShowRackVersion_ItemClick(object sender, ItemClickEventArgs e)
        {
            await OnlineShowRackVersion(this.CurrentFocus);
        }

        #region DiagramControl_MouseMove
        /// <summary>
        /// Overridden with an empty body, so a mouse move over this view's diagram runs no code
        /// here.
        /// </summary>
        public override void DiagramControlMouseMove(object sender, MouseEventArgs e)
        {
        }
        #endregion DiagramControl_MouseMove


        /// <summary>
        /// These four command handlers pass true and return the result of the matching clipboard or
        /// delete routine. The base command uses that result.
        /// </summary>
        private bool DeleteClickEvent()
        {
            return Delete(true);
        }

        private bool CutClickEvent()
        {
            return Cut(true);
        }

        private bool CopyClickEvent()
        {
            return Copy(true);
        }

        private bool PasteClickEvent()
        {
            return Paste(true);
        }

        /// <summary>
        /// Refuses when the UI is busy or no node is focused. Otherwise it opens the action dialog
        /// on the data-transfer tab with a DDF upload request for the focused node, and reports
        /// success only when the dialog closes with OK.
        /// </summary>
        private bool UploadClickEvent()
        {
            if (UiState != UiState.Normal) return false;
            var nodeId = this.CurrentFocus.NodeId;
            if (nodeId == default) return false;
            return RaiseNotify_OpenActionDialog(new()
            {
                NodeId = nodeId,
                BarAction = CommunicationAction.ExecuteUploadDdf,
                ProtocolType = ProtocolType.AhSoft,
                TaskTab = ActionDialogTaskTab.DataTransfer,
            }) == DialogResult.OK;
        }
        #endregion
    }
}
