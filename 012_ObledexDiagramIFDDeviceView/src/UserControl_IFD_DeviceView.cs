/*
 * Shows one IFD node's racks and modules as a read-only DevExpress diagram, with a dockable edit
 * area that can float over the view, and drives going online and offline with the device. Redraw
 * rebuilds the diagram from the node operator: one stacked container per rack, then the first
 * module is selected. Selection changes turn the picked item into a BuildingBlock focus for the
 * base view and the edit area. Online checks the connector setting, sets online mode and UiState,
 * then starts a background task that polls the firmware version. That task and OfflineModule share
 * the _isOnlineCancelled flag, and either a failed read or Offline returns the view to Normal.
 * SetUiState is the single place that swaps between the Normal and Online button sets.
 */
using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Docking2010;
using DevExpress.XtraDiagram;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Base.DeviceView.EditAreaPage;
using Obledex.Diagram.Shared;
using Obledex.Diagram.Shared.Diagram;
using Obledex.Diagram.Shared.Forms.ActionDialog;
using MoreLinq;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Communication.IfdSeries;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Message = SolsaVel.Language.Message;

namespace Obledex.Diagram.IFD.DeviceView
{
    public sealed class UserControl_IFD_DeviceView : DeviceViewBase
    {
        /// <summary>
        /// Vertical gap between one rack's bottom edge and the next rack's top, the same value
        /// AddGroup adds as 200f.
        /// </summary>
        private const int RackSpace = 200;

        /// <summary>
        /// Horizontal shift from the default X given to every rack after the first, the same value
        /// AddGroup adds as 60f.
        /// </summary>
        private const int _rackHorizonOffset = 60;

        private readonly UserControl_EditArea _userControl_EditArea;

        /// <summary>
        /// Ties the relayout, zoom-in, zoom-out buttons and the zoom combo to the diagram; it is
        /// built after InitializeComponent because it takes those controls.
        /// </summary>
        private readonly DiagramPanZoomHelper _diagramPanZoomHelper;

        /// <summary>
        /// Edit-panel height captured on Load, three fifths of the client height at that moment.
        /// </summary>
        private int _editAreaOriginalHeight;

        private System.ComponentModel.IContainer components;

        private DevExpress.XtraBars.BarButtonItem barButtonItemDiagnosis;

        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit repositoryItemSpinEdit1;

        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;

        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox3;

        private DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit repositoryItemMemoEdit1;

        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBoxZoom;

        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit1;

        private DevExpress.XtraBars.BarDockControl barDockControlTop;

        private DevExpress.XtraBars.BarManager barManager;

        private DevExpress.XtraBars.Bar barTools;

        private DevExpress.XtraBars.BarButtonItem barButtonRelayout;

        private DevExpress.XtraBars.BarCheckItem barCheckItemInformation;

        private DevExpress.XtraBars.Bar barZoom;

        private DevExpress.XtraBars.BarButtonItem barButtonItemZoomIn;

        private DevExpress.XtraBars.BarButtonItem barButtonItemZoomOut;

        private DevExpress.XtraBars.BarEditItem barEditItemComboZoom;

        private DevExpress.XtraBars.BarEditItem barEditItemRemark;

        private DevExpress.XtraBars.BarDockControl barDockControlBottom;

        private DevExpress.XtraBars.BarDockControl barDockControlLeft;

        private DevExpress.XtraBars.BarDockControl barDockControlRight;

        /// <summary>
        /// Diagram that holds the rack containers; drag is cancelled and selection drives focus
        /// through the handlers below.
        /// </summary>
        private SolsaVel.Common.CustomUI.DiagramControlEx diagramControl;

        private DevExpress.XtraBars.PopupMenu popupMenu;

        private DevExpress.XtraBars.Docking.DockManager dockManager1;

        /// <summary>
        /// Dock panel hosting the edit area; it can be docked at the bottom or floated, and the
        /// timer governs its visibility while floating.
        /// </summary>
        private DevExpress.XtraBars.Docking.DockPanel editAreaPanel;

        private DevExpress.XtraBars.Docking.ControlContainer dockPanel1_Container;

        private Obledex.Diagram.IFD.DeviceView.EditAreaPage.UserControl_EditAreaIFD userControl_EditArea;

        /// <summary>
        /// 100 ms timer that runs only while the edit panel may be floating; its ticks show or hide
        /// the floating panel.
        /// </summary>
        private System.Windows.Forms.Timer timer;

        private DevExpress.XtraBars.BarSubItem barSubItemHardwareConfiguration;

        private DevExpress.XtraBars.BarButtonItem barButtonItemGeneral;

        /// <summary>
        /// Win32 GetFocus, which returns the handle of the window that has keyboard focus in the
        /// calling thread's message queue.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetFocus", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern nint GetFocus();

        /// <summary>
        /// Lets only the first floating show centre the panel over this view; later shows keep
        /// wherever the user left it.
        /// </summary>
        private bool _isFirstTimeOpenedFloatWindow = true;

        /// <summary>
        /// Normal or Online; it is written only inside SetUiState, and CanClose and the
        /// upload/download handlers read it.
        /// </summary>
        public override UiState UiState { get; protected set; } = UiState.Normal;

        /// <summary>
        /// Order matters: InitializeComponent creates the designer controls that the timer setup,
        /// the pan-zoom helper and InitForm all use, and the dock-panel handlers are attached last
        /// so layout done during construction does not trigger them.
        /// </summary>
        public UserControl_IFD_DeviceView(NodeInfoShell nodeInfoShell, Guid stationId, IExternalSoftwareHelper externalSoftwareHelper) : base(nodeInfoShell, stationId, externalSoftwareHelper)
        {
            if (userControl_EditArea != null)
            {
                _userControl_EditArea = userControl_EditArea;
            }
            InitializeComponent();
            timer.Interval = 100;
            timer.Tick += Timer_Tick;
            // The timer stays idle until the edit panel floats (DockChanged) or is shown as
            // floating (Notify_ShowFloatingEditArea).
            timer.Stop();
            _diagramPanZoomHelper = new DiagramPanZoomHelper(ZoomFactor100Percent, diagramControl, barButtonRelayout, barButtonItemZoomOut, barButtonItemZoomIn, barEditItemComboZoom, repositoryItemComboBoxZoom);
            InitForm();
            Notify_ShowFloatingEditArea += UserControl_IFD_DeviceView_Notify_ShowFloatingEditArea;
            Notify_SetDefaultLayout += UserControl_IFD_DeviceView_Notify_SetDefaultLayout;
            // Gives the edit area a reference to the dock panel that hosts it.
            userControl_EditArea.ParentPanel = editAreaPanel;
            editAreaPanel.DockChanged += DockPanel4_DockChanged;
            editAreaPanel.ClosingPanel += EditAreaPanel_ClosingPanel;
            editAreaPanel.MouseDoubleClick += EditAreaPanel_MouseDoubleClick;
        }

        /// <summary>
        /// Raised by SetDefaultPanelLayout; this control subscribes to it itself to restore the
        /// edit panel's dock position and size.
        /// </summary>
        public event Action<UiDisplayMode> Notify_SetDefaultLayout;

        protected override DiagramControlEx __diagramControl => diagramControl;

        protected override UserControl_EditArea __userControl_EditArea => userControl_EditArea;

        /// <summary>
        /// Re-skins each rack container on the diagram and then the edit area.
        /// </summary>
        public override void ChangeSkin()
        {
            foreach (var diagramContainerVirtualRack in diagramControl.Items.OfType<DiagramContainer_VirtualRack>())
            {
                diagramContainerVirtualRack.ChangeSkin();
            }
            _userControl_EditArea?.ChangeSkin();
        }

        /// <summary>
        /// Only raises Notify_SetDefaultLayout, whose handler in this class does the actual
        /// docking.
        /// </summary>
        public override void SetDefaultPanelLayout(UiDisplayMode uiDisplayMode)
        {
            Notify_SetDefaultLayout?.Invoke(uiDisplayMode);
            int width = Width;
        }

        /// <summary>
        /// The edit area serves only this view's own protocol, so the list always holds exactly one
        /// entry.
        /// </summary>
        public override List<ProtocolType> GetEditAreaProtocolList()
        {
            return new List<ProtocolType>() { ProtocolType };
        }

        /// <summary>
        /// Rebuilds the whole diagram inside BeginUpdate, so it repaints once. The finally block
        /// always runs EndUpdate and base.Redraw, including on the early returns for an empty node
        /// or a missing rack or module. With two racks, AddGroup places the second below the first,
        /// and the first rack's first module ends up selected.
        /// </summary>
        public override void Redraw(bool raiseNotify)
        {
            try
            {
                diagramControl.BeginUpdate();
                // Moves the selection onto the root before the items are cleared, so the selection
                // no longer points at containers about to be removed.
                diagramControl.SelectItem(diagramControl.RootItem());
                diagramControl.Items.Clear();
                var nodeOperator = _nodeInfoShell.GetNodeOperator();
                // A node with no modules leaves the diagram empty and nothing selected.
                if (!nodeOperator.GetAllModuleId().Any())
                {
                    return;
                }
                foreach (var item in nodeOperator.GetAllRackId())
                {
                    // AddGroup positions and adds the empty container; Redraw on it fills in its
                    // modules.
                    AddGroup(CurrentFocus.NodeId, item).Redraw();
                }
                if (diagramControl.Items.Any())
                {
                    var diagramContainer_VirtualRack = diagramControl.Items.OfType<DiagramContainer_VirtualRack>().FirstOrDefault();
                    if (diagramContainer_VirtualRack == null)
                    {
                        return;
                    }
                    var diagramContainer_Module_Ifd = diagramContainer_VirtualRack.GetFirstModule();
                    if (diagramContainer_Module_Ifd == null)
                    {
                        return;
                    }
                    // Selecting the module raises SelectionChanged, which pushes the module focus
                    // to the base view and edit area.
                    diagramControl.SelectItem((DiagramItem)diagramContainer_Module_Ifd ?? diagramControl.Items.First());
                    if (diagramControl.Items.Any())
                    {
                        // Scrolls to the diagram origin so the first rack is in view after a
                        // rebuild.
                        diagramControl.ScrollToPoint(new PointFloat(0f, 0f), HorzAlignment.Near, VertAlignment.Top);
                    }
                }
            }
            finally
            {
                diagramControl.EndUpdate();
                base.Redraw(raiseNotify);
            }
        }

        /// <summary>
        /// The view can be closed only in Normal state, so it must be taken offline first.
        /// </summary>
        public override bool CanClose()
        {
            return UiState == UiState.Normal;
        }

        /// <summary>
        /// Returns false without changing state when the connector setting is invalid, after
        /// logging and asking the host to open the communication setting. Otherwise online mode and
        /// UiState.Online are set before the module steps run, and both are rolled back if those
        /// steps fail. The splash screen is closed in finally on every path.
        /// </summary>
        public override bool Online()
        {
            var nodeOperator = _nodeInfoShell.GetNodeOperator();
            var (flag, _) = nodeOperator.ConnectorSetting.IsSettingValid();
            if (!flag)
            {
                Log.Write(Level.Error, Message.InvalidCommunicationSetting);
                RaiseNotify_OpenCommunicationSetting();
                return false;
            }
            nodeOperator.SetOnlineMode(isOnlineMode: true);
            SetUiState(UiState.Online, raiseNotify: true);
            MySplashScreenManager.ShowForm("");
            bool isNeedToDownload = true;
            try
            {
                // CheckOnlineModule as written reports success with no download needed, so
                // OnlineModule goes straight to starting the polling task.
                if (!CheckOnlineModule(out isNeedToDownload) || !OnlineModule(isNeedToDownload))
                {
                    nodeOperator.SetOnlineMode(isOnlineMode: false);
                    SetUiState(UiState.Normal, raiseNotify: true);
                    return false;
                }
                // Parameters are locked only after the module went online; Offline, or a failed
                // read in the polling task, unlocks them.
                nodeOperator.LockParameter();
            }
            finally
            {
                MySplashScreenManager.CloseForm();
            }
            // Selects the main module's container so the edit area shows the device that just went
            // online.
            Guid moduleId = nodeOperator.GetMainModuleBase().Id;
            FocusModule(moduleId);
            return true;
        }

        /// <summary>
        /// The work is marshalled through Invoke onto the diagram's thread. Online mode is cleared
        /// before Redraw so the rebuilt diagram reflects offline data. OfflineModule then sets the
        /// flag that ends the polling task, and the parameters are unlocked. Any exception from
        /// Invoke or the delegate is swallowed, so the UI still returns to Normal.
        /// </summary>
        public override void Offline()
        {
            try
            {
                diagramControl.Invoke(new Action(delegate
                {
                    NodeOperator nodeOperator2 = _nodeInfoShell.GetNodeOperator();
                    nodeOperator2.SetOnlineMode(isOnlineMode: false);
                    Redraw(raiseNotify: false);
                    OfflineModule();
                    nodeOperator2.UnlockParameter();
                }));
            }
            catch
            {
            }
            SetUiState(UiState.Normal, raiseNotify: true);
        }

        /// <summary>
        /// Delete, Cut, Copy and Paste are never performed in this view and always report false,
        /// matching NormalUi and OnlineUi, which keep the Edit buttons disabled.
        /// </summary>
        public override bool Delete(bool forReal)
        {
            return false;
        }

        public override bool Cut(bool forReal)
        {
            return false;
        }

        public override bool Copy(bool forReal)
        {
            return false;
        }

        public override bool Paste(bool forReal)
        {
            return false;
        }

        /// <summary>
        /// A null focus or an empty ModuleId selects the diagram root. Any other focus selects the
        /// first module of the first rack, whatever module the focus names. When no rack or module
        /// exists, the method returns before base.UpdateFocus, so the base view keeps its previous
        /// focus.
        /// </summary>
        public override void UpdateFocus(BuildingBlock focus, bool raiseNotify)
        {
            if (focus == null || focus.ModuleId == default(Guid))
            {
                __diagramControl.SelectItem(__diagramControl.RootItem());
            }
            else
            {
                var diagramContainer_VirtualRack = diagramControl.Items.OfType<DiagramContainer_VirtualRack>().FirstOrDefault();
                if (diagramContainer_VirtualRack == null)
                {
                    return;
                }
                var diagramContainer_Module_Ifd = diagramContainer_VirtualRack.GetFirstModule();
                if (diagramContainer_Module_Ifd == null)
                {
                    return;
                }
                diagramControl.SelectItem((DiagramItem)diagramContainer_Module_Ifd ?? diagramControl.Items.First());
            }
            base.UpdateFocus(focus, raiseNotify);
        }

        /// <summary>
        /// The node shell is attached to the edit area before base.InitForm runs. The bars are
        /// arranged so Tools sits at the left of the top row and the zoom bar, with its very large
        /// offset, sits as far right as the row allows. The communication buttons are wired, and
        /// the pan-zoom helper is set up last, once all controls exist.
        /// </summary>
        protected override void InitForm()
        {
            userControl_EditArea.AttachNodeInfoShell(_nodeInfoShell);
            base.InitForm();
            barTools.Offset = 0;
            barZoom.Offset = 100000;
            // Every scroll bar inside the diagram resets the active tool to the pointer tool when
            // the mouse enters it.
            diagramControl.Controls.OfType<DevExpress.XtraEditors.HScrollBar>().ToList().ForEach(delegate (DevExpress.XtraEditors.HScrollBar scrollBar)
            {
                scrollBar.MouseEnter += ScrollBar_MouseEnter;
            });
            diagramControl.Controls.OfType<DevExpress.XtraEditors.VScrollBar>().ToList().ForEach(delegate (DevExpress.XtraEditors.VScrollBar scrollBar)
            {
                scrollBar.MouseEnter += ScrollBar_MouseEnter;
            });
            INodeInfo nodeInfo = _nodeInfoShell.GetNodeOperator().Node.GetNodeInfo();
            // Binds the remark editor to the node's Remark property; OnPropertyChanged writes each
            // change back to the node immediately.
            barEditItemRemark.DataBindings.Add("EditValue", nodeInfo, "Remark", formattingEnabled: false, DataSourceUpdateMode.OnPropertyChanged);
            barButtonItemDiagnosis.Visibility = BarItemVisibility.Never;
            // Product information is shown by default; ShowInfo is also handed to each rack
            // container in AddGroup.
            base.ShowInfo.Value = true;
            NormalUi();
            UiButtonStatus upload = base.Communication.Upload;
            upload.PerformClick += UploadClickEvent;
            UiButtonStatus download = base.Communication.Download;
            download.PerformClick += DownloadClickEvent;
            _diagramPanZoomHelper.Setup();
        }

        private void UserControl_IFD_DeviceView_Load(object sender, EventArgs e)
        {
            // For example, a client height of 500 gives a 300-pixel edit panel, which is also
            // stored as the original height.
            editAreaPanel.Height = 3 * base.ClientSize.Height / 5;
            _editAreaOriginalHeight = editAreaPanel.Height;
            UserControl_IFD_DeviceView_Notify_SetDefaultLayout(UiDisplayMode.SpecificFocus);
        }

        private bool UploadClickEvent()
        {
            // Upload reports success only when the action dialog closes with OK.
            return Upload_DownloadClickEvent(CommunicationAction.Upload, alwaysReturnTrue: false);
        }

        private bool DownloadClickEvent()
        {
            // Download reports true whenever the dialog was opened, whatever the dialog result.
            return Upload_DownloadClickEvent(CommunicationAction.Download, alwaysReturnTrue: true);
        }

        /// <summary>
        /// Refuses, returning false, unless the view is Normal, so nothing transfers while online.
        /// Otherwise it asks the host to open the action dialog for the AS protocol on the table
        /// tab. For example, Cancel on an upload returns false, while Cancel on a download still
        /// returns true.
        /// </summary>
        private bool Upload_DownloadClickEvent(CommunicationAction action, bool alwaysReturnTrue)
        {
            if (UiState != UiState.Normal)
            {
                return false;
            }
            ActionDialogEventArgs e = new ActionDialogEventArgs
            {
                NodeId = MasterBuildingBlock.NodeId,
                BarAction = action,
                ProtocolType = ProtocolType.AS,
                TaskTab = ActionDialogTaskTab.Table
            };
            DialogResult result = RaiseNotify_OpenActionDialog(e);
            return alwaysReturnTrue || result == DialogResult.OK;
        }

        private void BarEditItemRemark_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Modal remark editor owned by this control.
            new Form_Remark(_nodeInfoShell).ShowDialog(this);
        }

        private void BarButtonItemDiagnosis_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Shows diagnosis for the current focus in the edit area; the menu item that calls it
            // is hidden in InitForm.
            userControl_EditArea.FocusDiagnosis(CurrentFocus);
        }

        private void ScrollBar_MouseEnter(object sender, EventArgs e)
        {
            diagramControl.OptionsBehavior.ActiveTool = diagramControl.OptionsBehavior.PointerTool;
        }

        private void DiagramControl_CustomDrawBackground(object sender, CustomDrawBackgroundEventArgs e)
        {
            // Paints the whole diagram background in the current skin's back colour.
            e.GraphicsCache.FillRectangle(new SolidBrush(AutoColorDefine.FromSkin.BACKCOLOR), e.TotalBounds);
        }

        /// <summary>
        /// Only selected items are custom drawn, with the skin's selection border colour; every
        /// other item keeps the default drawing.
        /// </summary>
        private void DiagramControl_CustomDrawItem(object sender, CustomDrawItemEventArgs e)
        {
            if (e.Item.IsSelected)
            {
                e.Appearance.BorderColor = AutoColorDefine.FromSkin.DIAGRAM_SELECTED;
                e.DefaultDraw(CustomDrawItemMode.All);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Ignored while disposing or while the base view has blocked selection handling through
        /// _canSelectionChanged. An empty selection clears focus. Otherwise the item is mapped to a
        /// focus, a selected module is brought to the front, and SetUiState is reapplied with the
        /// unchanged state to refresh the buttons and the edit area.
        /// </summary>
        private void DiagramControl_SelectionChanged(object sender, DiagramSelectionChangedEventArgs e)
        {
            if (base.Disposing || base.IsDisposed)
            {
                return;
            }
            if (!_canSelectionChanged)
            {
                return;
            }
            DiagramItem primarySelection = diagramControl.PrimarySelection;
            if (primarySelection == null)
            {
                UpdateFocus(null, raiseNotify: true);
                return;
            }
            UpdateFocusByDiagramItem(primarySelection);
            if (primarySelection is DiagramContainer_Module_Ifd)
            {
                diagramControl.BringItemsToFront(new DiagramItem[1] { primarySelection });
            }
            SetUiState(UiState, true);
        }

        /// <summary>
        /// Hit-testing goes up to the first selectable ancestor; only a right click that resolves
        /// to a module container opens the context menu, at the screen cursor position.
        /// </summary>
        private void DiagramControl_MouseClick(object sender, MouseEventArgs e)
        {
            DiagramItem firstSelectableParentItem = GetFirstSelectableParentItem(diagramControl.CalcHitItem(e.Location));
            if (firstSelectableParentItem == null)
            {
                return;
            }
            if (e.Button == MouseButtons.Right && firstSelectableParentItem is DiagramContainer_Module_Ifd)
            {
                popupMenu.ShowPopup(Cursor.Position);
            }
        }

        private void DiagramControl_MouseMove(object sender, MouseEventArgs e)
        {
            DiagramControlMouseMove(sender, e);
        }

        private void DiagramControl_CustomItemQueryContinueDrag(object sender, DiagramCustomItemQueryContinueDragEventArgs e)
        {
            // Cancelling every drag keeps racks and modules at the positions the layout gave them.
            e.Action = DragAction.Cancel;
        }

        /// <summary>
        /// Right double-clicks are ignored. The CanSelect check is needed because
        /// GetFirstSelectableParentItem can return a non-selectable top ancestor when no ancestor
        /// is selectable.
        /// </summary>
        private void DiagramControl_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                return;
            }
            DiagramItem firstSelectableParentItem = GetFirstSelectableParentItem(diagramControl.CalcHitItem(e.Location));
            if (firstSelectableParentItem != null && firstSelectableParentItem.CanSelect != false)
            {
                RaiseNotify_ShowFloatingEditArea();
            }
        }

        /// <summary>
        /// The first rack keeps the container's default position. Each later rack goes 200 below
        /// the bottom of the rack with the largest Y and 60 to the right of its own default X, so
        /// every rack after the first shares one X. For example, a rack at Y=0 with height 300 puts
        /// the next at Y=500. The chosen position is written back through UpdateRackPosition.
        /// </summary>
        private DiagramContainer_VirtualRack AddGroup(Guid nodeId, Guid rackId)
        {
            NodeOperator nodeOperator = _nodeInfoShell.GetNodeOperator();
            DiagramContainer_VirtualRack diagramContainer_VirtualRack = new DiagramContainer_VirtualRack(_nodeInfoShell, nodeId, rackId, base.ShowInfo);
            if (diagramControl.Items.OfType<DiagramContainer_VirtualRack>().Any())
            {
                diagramContainer_VirtualRack.Y = diagramControl.Items.OfType<DiagramContainer_VirtualRack>().MaxBy((DiagramContainer_VirtualRack r) => r.Y).First().Y + diagramControl.Items.OfType<DiagramContainer_VirtualRack>().MaxBy((DiagramContainer_VirtualRack r) => r.Y).First()
                    .Height + 200f;
                diagramContainer_VirtualRack.X += 60f;
            }
            diagramControl.Items.Add(diagramContainer_VirtualRack);
            nodeOperator.UpdateRackPosition(rackId, diagramContainer_VirtualRack.X, diagramContainer_VirtualRack.Y);
            return diagramContainer_VirtualRack;
        }

        /// <summary>
        /// Reports success and no download need in every case.
        /// </summary>
        private bool CheckOnlineModule(out bool isNeedToDownload)
        {
            isNeedToDownload = false;
            return true;
        }

        /// <summary>
        /// Clears the cancel flag first so the new polling loop runs. When a download is needed,
        /// the user is asked: Yes downloads the hardware configuration and stops on failure, while
        /// No takes the view offline. The connection objects and slave ID are captured before the
        /// task starts.
        /// </summary>
        private bool OnlineModule(bool isNeedToDownload)
        {
            base._isOnlineCancelled.Value = false;
            NodeOperatorIFD nodeOperator = _nodeInfoShell.GetNodeOperatorIFD();
            ModuleBase mainModuleBase = nodeOperator.GetMainModuleBase();
            if (isNeedToDownload)
            {
                MySplashScreenManager.CloseForm();
                if (MyRestrictMessageBox.ShowDialog(Message.OnlineNoMatchAskDownload, Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    MySplashScreenManager.ShowForm(Message.DownloadingHWconfiguration);
                    MyResult result = HWDownload();
                    if (!result.Result)
                    {
                        MySplashScreenManager.CloseForm();
                        Log.Write(Level.Warning, result.ErrorMessage);
                        return false;
                    }
                }
                else
                {
                    Offline();
                    return false;
                }
            }
            IfdStructureIsDeviceMatch ifdStructure = nodeOperator.GetIfdStructureIsDeviceMatch(mainModuleBase);
            IfdSeries ifdSeries = InitializeConnectorSetting();
            // The configured slave ID is narrowed to short for the IfdSeries calls.
            short slaveID = (short)nodeOperator.ConnectorSetting.SlaveID;
            // Fire-and-forget loop: it ends only when _isOnlineCancelled is set, by OfflineModule,
            // or when a firmware read fails.
            _ = Task.Run(delegate
            {
                while (!base._isOnlineCancelled.Value)
                {
                    if (!ifdSeries.GetFirmwareVersion(slaveID, ifdStructure, out string value))
                    {
                        // A failed read takes the node out of online mode and returns the UI to
                        // Normal without going through Offline; SetUiState marshals onto the UI
                        // thread itself.
                        nodeOperator.SetOnlineMode(isOnlineMode: false);
                        // The unlock runs on the UI thread, as Offline's does, so it comes after the
                        // lock that Online takes once this task is started.
                        this.SafeInvoke(delegate { nodeOperator.UnlockParameter(); });
                        SetUiState(UiState.Normal, raiseNotify: true);
                        Log.Write(Level.Warning, ifdSeries.GetLastErrorMessage());
                        break;
                    }
                    // About 500 ms between reads. The flag is checked again after sleeping so a
                    // value read just before going offline is not written afterwards.
                    Thread.Sleep(500);
                    if (!base._isOnlineCancelled.Value)
                    {
                        mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.FirmwareVersion = value;
                        // Only the firmware version is read, so the hardware version shows a
                        // dashed placeholder while online.
                        mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.HardwareVersion = "-- . -- . -- . --";
                    }
                }
            });
            return true;
        }

        /// <summary>
        /// Only raises the flag; the polling task stops at its next check, up to one read plus 500
        /// ms later.
        /// </summary>
        private bool OfflineModule()
        {
            base._isOnlineCancelled.Value = true;
            return true;
        }

        private void FocusModule(Guid moduleId)
        {
            // FirstOrDefault yields null when no module container carries the given id.
            DiagramContainer_Module_Ifd item = diagramControl.GetAllDiagramItem<DiagramContainer_Module_Ifd>().FirstOrDefault((DiagramContainer_Module_Ifd x) => x.ModuleId == moduleId);
            diagramControl.SelectItem(item);
        }

        /// <summary>
        /// Maps the hit item to a focus. A rack gives its node and rack; a module container or a
        /// module image also gives the module, with the image taking its ids from its parent. Any
        /// other item clears focus. The image branch assumes the image's parent is a
        /// DiagramContainer_Module_Ifd, and the cast throws otherwise.
        /// </summary>
        private void UpdateFocusByDiagramItem(DiagramItem item)
        {
            if (item is DiagramContainer_VirtualRack)
            {
                Guid nodeId = ((DiagramContainer_VirtualRack)item).NodeId;
                Guid rackId = ((DiagramContainer_VirtualRack)item).RackId;
                UpdateFocus(new BuildingBlock
                {
                    NodeId = nodeId,
                    RackId = rackId
                }, raiseNotify: true);
            }
            else if (item is DiagramContainer_Module_Ifd)
            {
                Guid nodeId2 = ((DiagramContainer_Module_Ifd)item).NodeId;
                Guid rackId2 = ((DiagramContainer_Module_Ifd)item).RackId;
                Guid moduleId = ((DiagramContainer_Module_Ifd)item).ModuleId;
                UpdateFocus(new BuildingBlock
                {
                    NodeId = nodeId2,
                    RackId = rackId2,
                    ModuleId = moduleId
                }, raiseNotify: true);
            }
            else if (item is DiagramImage_Module)
            {
                Guid nodeId3 = ((DiagramContainer_Module_Ifd)item.ParentItem).NodeId;
                Guid rackId3 = ((DiagramContainer_Module_Ifd)item.ParentItem).RackId;
                Guid moduleId2 = ((DiagramContainer_Module_Ifd)item.ParentItem).ModuleId;
                UpdateFocus(new BuildingBlock
                {
                    NodeId = nodeId3,
                    RackId = rackId3,
                    ModuleId = moduleId2
                }, raiseNotify: true);
            }
            else
            {
                UpdateFocus(null, raiseNotify: true);
            }
        }

        /// <summary>
        /// Returns a failure result without contacting the device when the connector setting is
        /// invalid. Otherwise it builds the hardware-configuration packet and sends it through the
        /// node's hardware communication, passing no progress callback, a fresh false
        /// ReferenceBool, and the module's firmware/DDF version comparison.
        /// </summary>
        private MyResult HWDownload()
        {
            NodeOperatorIFD nodeOperatorIFD = _nodeInfoShell.GetNodeOperatorIFD();
            if (!nodeOperatorIFD.ConnectorSetting.IsSettingValid().Item1)
            {
                return MyResult.Failure(Message.InvalidCommunicationSetting);
            }
            AsSeriesInfo asSeriesInfo = nodeOperatorIFD.IfdPacketHWCONFIGDownload();
            ModuleBase moduleBase = nodeOperatorIFD.GetMainModuleBase();
            IHwCommunication hwCommunication = nodeOperatorIFD.GetHwCommunication();
            ReferenceBool value = new ReferenceBool
            {
                Value = false
            };
            System.Action<int> progress = null;
            return hwCommunication.Download(progress, asSeriesInfo, value, moduleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.CompareFirmwareAndDdfVersion, true, true);
        }

        /// <summary>
        /// Each call wraps the current connector in a new IfdSeries, so a changed communication
        /// setting takes effect at the next Online.
        /// </summary>
        private IfdSeries InitializeConnectorSetting()
        {
            return new IfdSeries(_nodeInfoShell.GetNodeOperator().ConnectorSetting.GetConnector());
        }

        /// <summary>
        /// Runs on the UI thread every 100 ms. While the edit panel floats, it is shown only when
        /// this view is the active document, docked or floating, and hidden otherwise, so the
        /// floating editor follows its view. The lock pairs with the timer stop in
        /// EditAreaPanel_ClosingPanel, and exceptions are swallowed so a failed tick leaves the
        /// panel as it was.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                lock (timer)
                {
                    if (!timer.Enabled)
                    {
                        return;
                    }
                    if (editAreaPanel.Dock == DockingStyle.Float)
                    {
                        if (IsControlVisibleToUser(this))
                        {
                            editAreaPanel.Visibility = DockVisibility.Visible;
                        }
                        else
                        {
                            editAreaPanel.Visibility = DockVisibility.Hidden;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The first switch to floating starts the timer and opens the panel at the size of this
        /// view, placed at the view's top-left corner in screen coordinates.
        /// </summary>
        private void DockPanel4_DockChanged(object sender, EventArgs e)
        {
            if (editAreaPanel.Dock == DockingStyle.Float && !timer.Enabled)
            {
                timer.Start();
                editAreaPanel.FloatSize = ClientSize;
                editAreaPanel.Show();
                editAreaPanel.FloatLocation = PointToScreen(default(Point));
            }
        }

        /// <summary>
        /// Validating the panel may show a restricted message box for a bad value. The flag is
        /// cleared first, so a set flag afterwards means validation complained, and the close is
        /// cancelled to keep the user's input. Otherwise the timer stops.
        /// </summary>
        private void EditAreaPanel_ClosingPanel(object sender, DockPanelCancelEventArgs e)
        {
            MyRestrictMessageBox.IsShownMessageBox = false;
            editAreaPanel.Validate();
            if (MyRestrictMessageBox.IsShownMessageBox)
            {
                e.Cancel = true;
                return;
            }
            lock (timer)
            {
                timer.Stop();
            }
        }

        /// <summary>
        /// Only a floating panel reacts: a double-click toggles its window between maximized and
        /// normal.
        /// </summary>
        private void EditAreaPanel_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (editAreaPanel.FloatForm != null)
            {
                if (editAreaPanel.FloatFormWindowState != FormWindowState.Maximized)
                {
                    editAreaPanel.FloatFormWindowState = FormWindowState.Maximized;
                }
                else
                {
                    editAreaPanel.FloatFormWindowState = FormWindowState.Normal;
                }
            }
        }

        /// <summary>
        /// Starts the visibility timer and shows the panel. On the first show the panel is centred
        /// over this view; for example, a 1200×800 client and a 600×400 float size give (300, 200),
        /// converted to screen coordinates.
        /// </summary>
        private void UserControl_IFD_DeviceView_Notify_ShowFloatingEditArea()
        {
            timer.Start();
            editAreaPanel.Show();
            if (_isFirstTimeOpenedFloatWindow)
            {
                Point location = new Point((base.ClientSize.Width - editAreaPanel.FloatSize.Width) / 2, (base.ClientSize.Height - editAreaPanel.FloatSize.Height) / 2);
                editAreaPanel.FloatLocation = PointToScreen(location);
                _isFirstTimeOpenedFloatWindow = false;
            }
        }

        /// <summary>
        /// Inside one dock-manager update, the panel is made visible and first docked right at a
        /// sixth of the width, then re-docked at the bottom with three fifths of the height. For
        /// example, a client height of 700 gives 420.
        /// </summary>
        private void UserControl_IFD_DeviceView_Notify_SetDefaultLayout(UiDisplayMode uiDisplayMode)
        {
            dockManager1.BeginUpdate();
            editAreaPanel.Width = base.ClientSize.Width / 6;
            editAreaPanel.Visibility = DockVisibility.Visible;
            editAreaPanel.Dock = DockingStyle.Right;
            editAreaPanel.Index = 0;
            editAreaPanel.Show();
            editAreaPanel.Dock = DockingStyle.Bottom;
            editAreaPanel.Index = 1;
            editAreaPanel.Height = 3 * base.ClientSize.Height / 5;
            dockManager1.EndUpdate();
        }

        /// <summary>
        /// Returns the item itself if selectable, else its first selectable ancestor. If no
        /// ancestor is selectable, it returns the topmost ancestor, which callers must check with
        /// CanSelect. An unselectable item with no parent, or a null item, gives null.
        /// </summary>
        private DiagramItem GetFirstSelectableParentItem(DiagramItem item)
        {
            DiagramItem result = null;
            if (item == null)
            {
                return null;
            }
            if (item.CanSelect)
            {
                return item;
            }
            while (item.ParentItem != null)
            {
                result = item.ParentItem;
                item = item.ParentItem;
                if (item.CanSelect)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// True when the grandparent is a DocumentsHost whose active document's control is this
        /// view, or a FloatDocumentForm whose active control is this view. The non-short-circuit |
        /// evaluates both tests.
        /// </summary>
        private bool IsControlVisibleToUser(UserControl control)
        {
            bool isActiveDocument = (control?.Parent?.Parent as DocumentsHost)?.ActiveDocument.Control == control;
            bool isActiveFloatControl = (control?.Parent?.Parent as FloatDocumentForm)?.ActiveControl == control;
            return isActiveDocument | isActiveFloatControl;
        }

        private void BarButtonItemGeneral_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The context menu's General item opens the floating edit area, the same as a
            // double-click on a module.
            RaiseNotify_ShowFloatingEditArea();
        }

        /// <summary>
        /// Disposes the designer components, then the base control, and then runs
        /// UnsubscribeEvents.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            UnsubscribeEvents();
        }

        /// <summary>
        /// Creates and wires all designer controls: the two top bars, the dock panel hosting the
        /// edit area, the diagram with zoom limits from 0.45 to 3.6 and its event handlers, the
        /// popup menu and the timer. BeginInit and SuspendLayout defer layout until every property
        /// is set.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_IFD_DeviceView));
            barButtonItemDiagnosis = new DevExpress.XtraBars.BarButtonItem();
            repositoryItemSpinEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            repositoryItemComboBox3 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            repositoryItemMemoEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
            repositoryItemComboBoxZoom = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            repositoryItemButtonEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            barManager = new DevExpress.XtraBars.BarManager(components);
            barTools = new DevExpress.XtraBars.Bar();
            barEditItemRemark = new DevExpress.XtraBars.BarEditItem();
            barZoom = new DevExpress.XtraBars.Bar();
            barButtonRelayout = new DevExpress.XtraBars.BarButtonItem();
            barButtonItemZoomOut = new DevExpress.XtraBars.BarButtonItem();
            barButtonItemZoomIn = new DevExpress.XtraBars.BarButtonItem();
            barEditItemComboZoom = new DevExpress.XtraBars.BarEditItem();
            barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            dockManager1 = new DevExpress.XtraBars.Docking.DockManager(components);
            editAreaPanel = new DevExpress.XtraBars.Docking.DockPanel();
            dockPanel1_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            userControl_EditArea = new Obledex.Diagram.IFD.DeviceView.EditAreaPage.UserControl_EditAreaIFD();
            barCheckItemInformation = new DevExpress.XtraBars.BarCheckItem();
            barSubItemHardwareConfiguration = new DevExpress.XtraBars.BarSubItem();
            barButtonItemGeneral = new DevExpress.XtraBars.BarButtonItem();
            diagramControl = new SolsaVel.Common.CustomUI.DiagramControlEx();
            popupMenu = new DevExpress.XtraBars.PopupMenu(components);
            timer = new System.Windows.Forms.Timer(components);
            ((System.ComponentModel.ISupportInitialize)repositoryItemSpinEdit1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemTextEdit1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemComboBox3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemMemoEdit1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemComboBoxZoom).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemButtonEdit1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)barManager).BeginInit();
            ((System.ComponentModel.ISupportInitialize)dockManager1).BeginInit();
            editAreaPanel.SuspendLayout();
            dockPanel1_Container.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)diagramControl).BeginInit();
            ((System.ComponentModel.ISupportInitialize)popupMenu).BeginInit();
            SuspendLayout();
            resources.ApplyResources(barButtonItemDiagnosis, "barButtonItemDiagnosis");
            barButtonItemDiagnosis.Id = 22;
            barButtonItemDiagnosis.ImageOptions.Image = Obledex.Diagram.IFD.DeviceView.Properties.Resources.parameters_16x16;
            barButtonItemDiagnosis.Name = "barButtonItemDiagnosis";
            barButtonItemDiagnosis.ItemClick += BarButtonItemDiagnosis_ItemClick;
            resources.ApplyResources(repositoryItemSpinEdit1, "repositoryItemSpinEdit1");
            repositoryItemSpinEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
            {
            new DevExpress.XtraEditors.Controls.EditorButton((DevExpress.XtraEditors.Controls.ButtonPredefines)resources.GetObject("repositoryItemSpinEdit1.Buttons"))
            });
            repositoryItemSpinEdit1.Mask.EditMask = resources.GetString("repositoryItemSpinEdit1.Mask.EditMask");
            repositoryItemSpinEdit1.Name = "repositoryItemSpinEdit1";
            resources.ApplyResources(repositoryItemTextEdit1, "repositoryItemTextEdit1");
            repositoryItemTextEdit1.Mask.EditMask = resources.GetString("repositoryItemTextEdit1.Mask.EditMask");
            repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            resources.ApplyResources(repositoryItemComboBox3, "repositoryItemComboBox3");
            repositoryItemComboBox3.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
            {
            new DevExpress.XtraEditors.Controls.EditorButton((DevExpress.XtraEditors.Controls.ButtonPredefines)resources.GetObject("repositoryItemComboBox3.Buttons"))
            });
            repositoryItemComboBox3.Name = "repositoryItemComboBox3";
            repositoryItemMemoEdit1.Name = "repositoryItemMemoEdit1";
            resources.ApplyResources(repositoryItemComboBoxZoom, "repositoryItemComboBoxZoom");
            repositoryItemComboBoxZoom.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
            {
            new DevExpress.XtraEditors.Controls.EditorButton((DevExpress.XtraEditors.Controls.ButtonPredefines)resources.GetObject("repositoryItemComboBoxZoom.Buttons"))
            });
            repositoryItemComboBoxZoom.Name = "repositoryItemComboBoxZoom";
            repositoryItemComboBoxZoom.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            resources.ApplyResources(repositoryItemButtonEdit1, "repositoryItemButtonEdit1");
            repositoryItemButtonEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
            {
            new DevExpress.XtraEditors.Controls.EditorButton()
            });
            repositoryItemButtonEdit1.Name = "repositoryItemButtonEdit1";
            barDockControlTop.CausesValidation = false;
            resources.ApplyResources(barDockControlTop, "barDockControlTop");
            barDockControlTop.Manager = barManager;
            barManager.AllowCustomization = false;
            barManager.AllowQuickCustomization = false;
            barManager.AllowShowToolbarsPopup = false;
            barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[2] { barTools, barZoom });
            barManager.DockControls.Add(barDockControlTop);
            barManager.DockControls.Add(barDockControlBottom);
            barManager.DockControls.Add(barDockControlLeft);
            barManager.DockControls.Add(barDockControlRight);
            barManager.DockManager = dockManager1;
            barManager.Form = this;
            barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[9] { barButtonRelayout, barButtonItemDiagnosis, barCheckItemInformation, barButtonItemZoomIn, barButtonItemZoomOut, barEditItemComboZoom, barEditItemRemark, barSubItemHardwareConfiguration, barButtonItemGeneral });
            barManager.MaxItemId = 53;
            barManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[6] { repositoryItemSpinEdit1, repositoryItemTextEdit1, repositoryItemComboBoxZoom, repositoryItemComboBox3, repositoryItemMemoEdit1, repositoryItemButtonEdit1 });
            barTools.BarName = "Tools";
            barTools.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
            barTools.DockCol = 0;
            barTools.DockRow = 0;
            barTools.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            barTools.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[1] { new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, barEditItemRemark, DevExpress.XtraBars.BarItemPaintStyle.Caption) });
            barTools.OptionsBar.AllowQuickCustomization = false;
            barTools.OptionsBar.DisableCustomization = true;
            barTools.OptionsBar.DrawDragBorder = false;
            resources.ApplyResources(barTools, "barTools");
            barEditItemRemark.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            resources.ApplyResources(barEditItemRemark, "barEditItemRemark");
            barEditItemRemark.Edit = repositoryItemButtonEdit1;
            barEditItemRemark.Id = 47;
            barEditItemRemark.Name = "barEditItemRemark";
            barEditItemRemark.ItemClick += BarEditItemRemark_ItemClick;
            barZoom.BarName = "Zoom In / Zoom Out";
            barZoom.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
            barZoom.DockCol = 1;
            barZoom.DockRow = 0;
            barZoom.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            barZoom.FloatLocation = new System.Drawing.Point(1266, 185);
            barZoom.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[4]
            {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, barButtonRelayout, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(barButtonItemZoomOut),
            new DevExpress.XtraBars.LinkPersistInfo(barButtonItemZoomIn),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, barEditItemComboZoom, "", beginGroup: false, pinned: true, visible: true, 71)
            });
            barZoom.Offset = 635;
            barZoom.OptionsBar.AllowQuickCustomization = false;
            barZoom.OptionsBar.DisableCustomization = true;
            barZoom.OptionsBar.DrawDragBorder = false;
            resources.ApplyResources(barZoom, "barZoom");
            resources.ApplyResources(barButtonRelayout, "barButtonRelayout");
            barButtonRelayout.Id = 15;
            barButtonRelayout.ImageOptions.Image = Obledex.Diagram.IFD.DeviceView.Properties.Resources.Zoom100_16x16;
            barButtonRelayout.ImageOptions.LargeImage = Obledex.Diagram.IFD.DeviceView.Properties.Resources.Zoom100_16x16;
            barButtonRelayout.Name = "barButtonRelayout";
            barButtonItemZoomOut.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            resources.ApplyResources(barButtonItemZoomOut, "barButtonItemZoomOut");
            barButtonItemZoomOut.Id = 36;
            barButtonItemZoomOut.ImageOptions.Image = Obledex.Diagram.IFD.DeviceView.Properties.Resources.zoomout_16x16;
            barButtonItemZoomOut.ImageOptions.LargeImage = Obledex.Diagram.IFD.DeviceView.Properties.Resources.zoomout_16x16;
            barButtonItemZoomOut.Name = "barButtonItemZoomOut";
            barButtonItemZoomIn.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            resources.ApplyResources(barButtonItemZoomIn, "barButtonItemZoomIn");
            barButtonItemZoomIn.Id = 35;
            barButtonItemZoomIn.ImageOptions.Image = Obledex.Diagram.IFD.DeviceView.Properties.Resources.zoomin_16x16;
            barButtonItemZoomIn.ImageOptions.LargeImage = Obledex.Diagram.IFD.DeviceView.Properties.Resources.zoomin_16x16;
            barButtonItemZoomIn.Name = "barButtonItemZoomIn";
            barEditItemComboZoom.Edit = repositoryItemComboBoxZoom;
            barEditItemComboZoom.Id = 40;
            barEditItemComboZoom.Name = "barEditItemComboZoom";
            barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(barDockControlBottom, "barDockControlBottom");
            barDockControlBottom.Manager = barManager;
            barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(barDockControlLeft, "barDockControlLeft");
            barDockControlLeft.Manager = barManager;
            barDockControlRight.CausesValidation = false;
            resources.ApplyResources(barDockControlRight, "barDockControlRight");
            barDockControlRight.Manager = barManager;
            dockManager1.DockingOptions.HidePanelsImmediately = DevExpress.XtraBars.Docking.Helpers.HidePanelsImmediatelyMode.ActiveSidebarOrControlChanged;
            dockManager1.Form = this;
            dockManager1.MenuManager = barManager;
            dockManager1.RootPanels.AddRange(new DevExpress.XtraBars.Docking.DockPanel[1] { editAreaPanel });
            dockManager1.TopZIndexControls.AddRange(new string[11]
            {
            "DevExpress.XtraBars.BarDockControl",
            "DevExpress.XtraBars.StandaloneBarDockControl",
            "System.Windows.Forms.StatusBar",
            "System.Windows.Forms.MenuStrip",
            "System.Windows.Forms.StatusStrip",
            "DevExpress.XtraBars.Ribbon.RibbonStatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonControl",
            "DevExpress.XtraBars.Navigation.OfficeNavigationBar",
            "DevExpress.XtraBars.Navigation.TileNavPane",
            "DevExpress.XtraBars.TabFormControl",
            "DevExpress.XtraBars.FluentDesignSystem.FluentDesignFormControl"
            });
            editAreaPanel.Controls.Add(dockPanel1_Container);
            editAreaPanel.Dock = DevExpress.XtraBars.Docking.DockingStyle.Bottom;
            resources.ApplyResources(editAreaPanel, "editAreaPanel");
            editAreaPanel.ForeColor = System.Drawing.SystemColors.ControlText;
            editAreaPanel.ID = new System.Guid("94ff9c57-9e23-4791-8ede-419f9a1543fa");
            editAreaPanel.Name = "editAreaPanel";
            editAreaPanel.Options.FloatOnDblClick = false;
            editAreaPanel.Options.ShowAutoHideButton = false;
            editAreaPanel.OriginalSize = new System.Drawing.Size(200, 235);
            dockPanel1_Container.Controls.Add(userControl_EditArea);
            resources.ApplyResources(dockPanel1_Container, "dockPanel1_Container");
            dockPanel1_Container.Name = "dockPanel1_Container";
            resources.ApplyResources(userControl_EditArea, "userControl_EditArea");
            userControl_EditArea.Name = "userControl_EditArea";
            userControl_EditArea.ParentPanel = null;
            resources.ApplyResources(barCheckItemInformation, "barCheckItemInformation");
            barCheckItemInformation.Id = 34;
            barCheckItemInformation.ImageOptions.Image = Obledex.Diagram.IFD.DeviceView.Properties.Resources.show_product_16x16;
            barCheckItemInformation.ImageOptions.LargeImage = Obledex.Diagram.IFD.DeviceView.Properties.Resources.show_product_16x16;
            barCheckItemInformation.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Shortcut)(System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F12));
            barCheckItemInformation.Name = "barCheckItemInformation";
            resources.ApplyResources(barSubItemHardwareConfiguration, "barSubItemHardwareConfiguration");
            barSubItemHardwareConfiguration.Id = 51;
            barSubItemHardwareConfiguration.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[1] { new DevExpress.XtraBars.LinkPersistInfo(barButtonItemGeneral) });
            barSubItemHardwareConfiguration.Name = "barSubItemHardwareConfiguration";
            resources.ApplyResources(barButtonItemGeneral, "barButtonItemGeneral");
            barButtonItemGeneral.Id = 52;
            barButtonItemGeneral.Name = "barButtonItemGeneral";
            barButtonItemGeneral.ItemClick += BarButtonItemGeneral_ItemClick;
            diagramControl.CustomKeyDownEvent = null;
            diagramControl.CustomKeyUpEvent = null;
            resources.ApplyResources(diagramControl, "diagramControl");
            diagramControl.IsEnableCustomHandleMouseEvent = false;
            diagramControl.Name = "diagramControl";
            diagramControl.OptionsBehavior.ScrollMode = DevExpress.Diagram.Core.DiagramScrollMode.ScrollBars;
            diagramControl.OptionsBehavior.SelectedStencils = new DevExpress.Diagram.Core.StencilCollection(new string[1] { "BasicShapes" });
            diagramControl.OptionsView.FitToDrawingMargin = new System.Windows.Forms.Padding(100);
            diagramControl.OptionsView.MaxZoomFactor = 3.6f;
            diagramControl.OptionsView.MinZoomFactor = 0.45f;
            diagramControl.OptionsView.PaperKind = System.Drawing.Printing.PaperKind.Letter;
            diagramControl.OptionsView.ScrollMargin = new System.Windows.Forms.Padding(0, 0, 30, 30);
            diagramControl.SelectionChanged += DiagramControl_SelectionChanged;
            diagramControl.CustomItemQueryContinueDrag += DiagramControl_CustomItemQueryContinueDrag;
            diagramControl.CustomDrawItem += DiagramControl_CustomDrawItem;
            diagramControl.CustomDrawBackground += DiagramControl_CustomDrawBackground;
            diagramControl.MouseClick += DiagramControl_MouseClick;
            diagramControl.MouseDoubleClick += DiagramControl_MouseDoubleClick;
            diagramControl.MouseMove += DiagramControl_MouseMove;
            popupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[3]
            {
            new DevExpress.XtraBars.LinkPersistInfo(barSubItemHardwareConfiguration, true),
            new DevExpress.XtraBars.LinkPersistInfo(barButtonItemDiagnosis),
            new DevExpress.XtraBars.LinkPersistInfo(barButtonItemDiagnosis)
            });
            popupMenu.Manager = barManager;
            popupMenu.Name = "popupMenu";
            resources.ApplyResources(this, "$this");
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(diagramControl);
            Controls.Add(editAreaPanel);
            Controls.Add(barDockControlLeft);
            Controls.Add(barDockControlRight);
            Controls.Add(barDockControlBottom);
            Controls.Add(barDockControlTop);
            Name = "UserControl_IFD_DeviceView";
            Load += new System.EventHandler(UserControl_IFD_DeviceView_Load);
            ((System.ComponentModel.ISupportInitialize)repositoryItemSpinEdit1).EndInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemTextEdit1).EndInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemComboBox3).EndInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemMemoEdit1).EndInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemComboBoxZoom).EndInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemButtonEdit1).EndInit();
            ((System.ComponentModel.ISupportInitialize)barManager).EndInit();
            ((System.ComponentModel.ISupportInitialize)dockManager1).EndInit();
            editAreaPanel.ResumeLayout(false);
            dockPanel1_Container.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)diagramControl).EndInit();
            ((System.ComponentModel.ISupportInitialize)popupMenu).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Runs through SafeInvoke so the polling task can call it from a worker thread. It stores
        /// the state, applies the matching button set, pushes the state to the edit area and
        /// redraws it, then lets the base raise its notification.
        /// </summary>
        public override void SetUiState(UiState uiState, bool raiseNotify)
        {
            this.SafeInvoke(delegate
            {
                UiState = uiState;
                if (uiState == UiState.Normal)
                {
                    NormalUi();
                }
                else if (uiState == UiState.Online)
                {
                    OnlineUi();
                }
                userControl_EditArea.SetUiState(UiState);
                userControl_EditArea.Redraw();
                base.SetUiState(uiState, raiseNotify);
            });
        }

        /// <summary>
        /// Restores the full offline button set. When started from external software, New, Open,
        /// Add Device and the communication setting are hidden. Edit buttons stay disabled, and
        /// Revision History is hidden. Upload, Download, Scan and Online follow the main module's
        /// hardware-configuration support flags.
        /// </summary>
        private void NormalUi()
        {
            // Visibility is Always either way, so an unsupported action still appears on the
            // toolbar, only disabled.
            void SetButtonStatus(UiButtonStatus buttonStatus, bool isEnabled)
            {
                if (isEnabled)
                {
                    buttonStatus.Enabled = true;
                    buttonStatus.Visibility = BarItemVisibility.Always;
                    return;
                }
                buttonStatus.Enabled = false;
                buttonStatus.Visibility = BarItemVisibility.Always;
            }

            if (ProjectInfo.StartupType == AppStartupMethod.ExternalSoftware)
            {
                base.File.AddDevice.Enabled = false;
                base.File.AddDevice.Visibility = BarItemVisibility.Never;
                base.File.New.Enabled = false;
                base.File.New.Visibility = BarItemVisibility.Never;
                base.File.Open.Enabled = false;
                base.File.Open.Visibility = BarItemVisibility.Never;
                base.Communication.CommunicationSetting.Enabled = false;
                base.Communication.CommunicationSetting.Visibility = BarItemVisibility.Never;
            }
            else
            {
                base.File.AddDevice.Enabled = true;
                base.File.AddDevice.Visibility = BarItemVisibility.Always;
                base.File.New.Enabled = true;
                base.File.New.Visibility = BarItemVisibility.Always;
                base.File.Open.Enabled = true;
                base.File.Open.Visibility = BarItemVisibility.Always;
                base.Communication.CommunicationSetting.Enabled = true;
                base.Communication.CommunicationSetting.Visibility = BarItemVisibility.Always;
            }
            base.BarStatus.Communication.Enabled = true;
            base.BarStatus.Communication.Visibility = BarItemVisibility.Always;
            base.BarStatus.IsOnlineText.Enabled = true;
            base.BarStatus.IsOnlineText.Visibility = BarItemVisibility.Always;
            base.BarStatus.CommSetting.Enabled = true;
            base.BarStatus.CommSetting.Visibility = BarItemVisibility.Always;
            base.File.Save.Enabled = true;
            base.File.Save.Visibility = BarItemVisibility.Always;
            base.File.SaveAs.Enabled = true;
            base.File.SaveAs.Visibility = BarItemVisibility.Always;
            base.File.Print.Enabled = true;
            base.File.Print.Visibility = BarItemVisibility.Always;
            base.File.Exit.Enabled = true;
            base.File.Exit.Visibility = BarItemVisibility.Always;
            base.Edit.Paste.Enabled = false;
            base.Edit.Paste.Visibility = BarItemVisibility.Always;
            base.Edit.Cut.Enabled = false;
            base.Edit.Cut.Visibility = BarItemVisibility.Always;
            base.Edit.Copy.Enabled = false;
            base.Edit.Copy.Visibility = BarItemVisibility.Always;
            base.Edit.Delete.Enabled = false;
            base.Edit.Delete.Visibility = BarItemVisibility.Always;
            base.View.OutputWindow.Enabled = true;
            base.View.OutputWindow.Visibility = BarItemVisibility.Always;
            base.View.ResetLayout.Enabled = true;
            base.View.ResetLayout.Visibility = BarItemVisibility.Always;
            ModuleBase mainModuleBase = _nodeInfoShell.GetNodeOperator().GetMainModuleBase();
            SetButtonStatus(base.Communication.Upload, mainModuleBase.FieldBus.HardwareConfiguration.Communication.SupportUpload);
            SetButtonStatus(base.Communication.Download, mainModuleBase.FieldBus.HardwareConfiguration.Communication.SupportDownload);
            SetButtonStatus(base.Communication.Scan, mainModuleBase.FieldBus.HardwareConfiguration.Communication.SupportScan);
            SetButtonStatus(base.Communication.OnlineMode, mainModuleBase.FieldBus.HardwareConfiguration.Communication.SupportOnline);
            base.Tool.DeviceDescriptionFileManager.Enabled = true;
            base.Tool.DeviceDescriptionFileManager.Visibility = BarItemVisibility.Always;
            base.Tool.Environment.Enabled = true;
            base.Tool.Environment.Visibility = BarItemVisibility.Always;
            base.Tool.POList.Enabled = true;
            base.Tool.POList.Visibility = BarItemVisibility.Always;
            base.Tool.PingTestTool.Enabled = true;
            base.Tool.PingTestTool.Visibility = BarItemVisibility.Always;
            base.Tool.IpManagerTool.Enabled = true;
            base.Tool.IpManagerTool.Visibility = BarItemVisibility.Always;
            base.Tool.DhcpServer.Enabled = true;
            base.Tool.DhcpServer.Visibility = BarItemVisibility.Always;
            base.Help.About.Enabled = true;
            base.Help.About.Visibility = BarItemVisibility.Always;
            base.Help.Help.Enabled = true;
            base.Help.Help.Visibility = BarItemVisibility.Always;
            base.Help.RevisionHistory.Enabled = false;
            base.Help.RevisionHistory.Visibility = BarItemVisibility.Never;
        }

        /// <summary>
        /// Changes only Enabled, so items hidden by NormalUi stay hidden. File, edit and
        /// configuration actions are locked, while the online-mode button, status items and network
        /// tools stay usable, so the user can still go offline.
        /// </summary>
        private void OnlineUi()
        {
            base.BarStatus.Communication.Enabled = true;
            base.BarStatus.IsOnlineText.Enabled = true;
            base.BarStatus.CommSetting.Enabled = true;
            base.File.AddDevice.Enabled = false;
            base.File.New.Enabled = false;
            base.File.Open.Enabled = false;
            base.File.Save.Enabled = false;
            base.File.SaveAs.Enabled = false;
            base.File.Print.Enabled = false;
            base.File.Exit.Enabled = false;
            base.Edit.Cut.Enabled = false;
            base.Edit.Copy.Enabled = false;
            base.Edit.Delete.Enabled = false;
            base.Edit.Paste.Enabled = false;
            base.View.OutputWindow.Enabled = true;
            base.View.ResetLayout.Enabled = true;
            base.Communication.Upload.Enabled = false;
            base.Communication.Download.Enabled = false;
            base.Communication.Scan.Enabled = false;
            base.Communication.OnlineMode.Enabled = true;
            base.Communication.CommunicationSetting.Enabled = false;
            base.Tool.DeviceDescriptionFileManager.Enabled = false;
            base.Tool.Environment.Enabled = false;
            base.Tool.POList.Enabled = false;
            base.Tool.PingTestTool.Enabled = true;
            base.Tool.IpManagerTool.Enabled = true;
            base.Tool.DhcpServer.Enabled = true;
            base.Help.About.Enabled = true;
            base.Help.Help.Enabled = true;
            base.Help.RevisionHistory.Enabled = true;
        }
    }
}
