using Obledex.Diagram.Base.DeviceView;

namespace Obledex.Diagram.AH.DeviceView
{
    public sealed partial class UserControl_AH_DeviceView : DeviceViewBase
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_AH_DeviceView));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.diagramControl = new SolsaVel.Common.CustomUI.DiagramControlEx();
            this.toolTipController = new DevExpress.Utils.ToolTipController(this.components);
            this.userControl_DdfRackInfo = new Obledex.Diagram.Base.DeviceView.UserControl_RackInfo();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.barTools = new DevExpress.XtraBars.Bar();
            this.barButtonClearModule = new DevExpress.XtraBars.BarButtonItem();
            this.barCheckItemInformation = new DevExpress.XtraBars.BarCheckItem();
            this.barButtonRearrange = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Run = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Stop = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_ModuleState = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Diagnosis = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_SetAllTag = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_ClearAllTag = new DevExpress.XtraBars.BarButtonItem();
            this.barZoom = new DevExpress.XtraBars.Bar();
            this.barButtonRelayout = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemZoomOut = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemZoomIn = new DevExpress.XtraBars.BarButtonItem();
            this.barEditItemComboZoom = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemComboBoxZoom = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barEditItemRemark = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemButtonEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barSubItemReplace = new DevExpress.XtraBars.BarSubItem();
            this.barButtonSameType = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonAllType = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemCut = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemCopy = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemPaste = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemDelete = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemAdd = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemRun = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemStop = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemModuleState = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemDiagnosis = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemCommunicationSoftware = new DevExpress.XtraBars.BarSubItem();
            this.barButtonItem_Scmsoft = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Canopen = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Ecat = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Eip = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_DeviceNet = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Syconnet = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Enconfig = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Dcisoft = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_FirmwareUpdateTool = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemReplaceRack = new DevExpress.XtraBars.BarButtonItem();
            this.barSubItemHardwareConfiguration = new DevExpress.XtraBars.BarSubItem();
            this.barButtonItemGeneral = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemDataExchange = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_ShowRackVersion = new DevExpress.XtraBars.BarButtonItem();
            this.repositoryItemComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.repositoryItemSpinEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.repositoryItemComboBox3 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.repositoryItemMemoEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
            this.dockPanel4_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.dockPanel3 = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanel3_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.dockPanel1 = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanel1_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.popupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.diagramControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBoxZoom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoEdit1)).BeginInit();
            this.dockPanel3.SuspendLayout();
            this.dockPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.diagramControl);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.userControl_DdfRackInfo);
            // 
            // diagramControl
            // 
            this.diagramControl.CustomKeyDownEvent = null;
            this.diagramControl.CustomKeyUpEvent = null;
            resources.ApplyResources(this.diagramControl, "diagramControl");
            this.diagramControl.IsEnableCustomHandleMouseEvent = false;
            this.diagramControl.Name = "diagramControl";
            this.diagramControl.OptionsBehavior.ScrollMode = DevExpress.Diagram.Core.DiagramScrollMode.Content;
            this.diagramControl.OptionsBehavior.SelectedStencils = new DevExpress.Diagram.Core.StencilCollection(new string[] {
            "BasicShapes"});
            this.diagramControl.OptionsProtection.AllowUndoRedo = false;
            this.diagramControl.OptionsView.FitToDrawingMargin = new System.Windows.Forms.Padding(100);
            this.diagramControl.OptionsView.MaxZoomFactor = 3.6F;
            this.diagramControl.OptionsView.MinZoomFactor = 0.45F;
            this.diagramControl.OptionsView.PaperKind = System.Drawing.Printing.PaperKind.Letter;
            this.diagramControl.OptionsView.ScrollMargin = new System.Windows.Forms.Padding(0, 0, 30, 30);
            this.diagramControl.ToolTipController = this.toolTipController;
            this.diagramControl.SelectionChanged += new System.EventHandler<DevExpress.XtraDiagram.DiagramSelectionChangedEventArgs>(this.DiagramControl_SelectionChanged);
            this.diagramControl.ItemsChanged += new System.EventHandler<DevExpress.XtraDiagram.DiagramItemsChangedEventArgs>(this.DiagramControl_ItemsChanged);
            this.diagramControl.CustomItemDragResult += new System.EventHandler<DevExpress.XtraDiagram.DiagramCustomItemDragResultEventArgs>(this.DiagramControl_CustomItemDragResult);
            this.diagramControl.CustomItemQueryContinueDrag += new System.EventHandler<DevExpress.XtraDiagram.DiagramCustomItemQueryContinueDragEventArgs>(this.DiagramControl_CustomItemQueryContinueDrag);
            this.diagramControl.ItemsMoving += new System.EventHandler<DevExpress.XtraDiagram.DiagramItemsMovingEventArgs>(this.DiagramControl_ItemsMoving);
            this.diagramControl.CustomDrawItem += new System.EventHandler<DevExpress.XtraDiagram.CustomDrawItemEventArgs>(this.DiagramControl_CustomDrawItem);
            this.diagramControl.CustomDrawBackground += new System.EventHandler<DevExpress.XtraDiagram.CustomDrawBackgroundEventArgs>(this.DiagramControl_CustomDrawBackground);
            this.diagramControl.DragDrop += new System.Windows.Forms.DragEventHandler(this.DiagramControl_DragDrop);
            this.diagramControl.DragOver += new System.Windows.Forms.DragEventHandler(this.DiagramControl_DragOver);
            this.diagramControl.DragLeave += new System.EventHandler(this.DiagramControl_DragLeave);
            this.diagramControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DiagramControl_KeyDown);
            this.diagramControl.MouseClick += new System.Windows.Forms.MouseEventHandler(this.DiagramControl_MouseClick);
            this.diagramControl.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.DiagramControl_MouseDoubleClick);
            this.diagramControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DiagramControl_MouseDown);
            this.diagramControl.MouseMove += new System.Windows.Forms.MouseEventHandler(this.DiagramControl_MouseMove);
            // 
            // toolTipController
            // 
            this.toolTipController.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.ToolTipController_GetActiveObjectInfo);
            // 
            // userControl_DdfRackInfo
            // 
            this.userControl_DdfRackInfo.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("userControl_DdfRackInfo.Appearance.Font")));
            this.userControl_DdfRackInfo.Appearance.Options.UseFont = true;
            resources.ApplyResources(this.userControl_DdfRackInfo, "userControl_DdfRackInfo");
            this.userControl_DdfRackInfo.Name = "userControl_DdfRackInfo";
            // 
            // barManager
            // 
            this.barManager.AllowCustomization = false;
            this.barManager.AllowQuickCustomization = false;
            this.barManager.AllowShowToolbarsPopup = false;
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.barTools,
            this.barZoom,
            this.bar1});
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonClearModule,
            this.barSubItemReplace,
            this.barButtonSameType,
            this.barButtonAllType,
            this.barButtonItemCut,
            this.barButtonItemCopy,
            this.barButtonItemPaste,
            this.barButtonItemDelete,
            this.barButtonRelayout,
            this.barButtonItemAdd,
            this.barButtonRearrange,
            this.barButtonItemRun,
            this.barButtonItemStop,
            this.barButtonItemModuleState,
            this.barButtonItemDiagnosis,
            this.barButtonItemCommunicationSoftware,
            this.barButtonItem_Scmsoft,
            this.barButtonItem_Canopen,
            this.barButtonItem_Ecat,
            this.barButtonItem_Eip,
            this.barButtonItem_DeviceNet,
            this.barButtonItem_Syconnet,
            this.barButtonItem_Enconfig,
            this.barButtonItem_Dcisoft,
            this.barCheckItemInformation,
            this.barButtonItemZoomIn,
            this.barButtonItemZoomOut,
            this.barEditItemComboZoom,
            this.barButtonItem_Run,
            this.barButtonItem_Stop,
            this.barButtonItem_ModuleState,
            this.barButtonItem_Diagnosis,
            this.barEditItemRemark,
            this.barButtonItemReplaceRack,
            this.barButtonItem_FirmwareUpdateTool,
            this.barButtonItem_SetAllTag,
            this.barButtonItem_ClearAllTag,
            this.barSubItemHardwareConfiguration,
            this.barButtonItemGeneral,
            this.barButtonItemDataExchange,
            this.barButtonItem_ShowRackVersion});
            this.barManager.MaxItemId = 61;
            this.barManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemComboBox1,
            this.repositoryItemSpinEdit1,
            this.repositoryItemTextEdit1,
            this.repositoryItemComboBoxZoom,
            this.repositoryItemComboBox3,
            this.repositoryItemMemoEdit1,
            this.repositoryItemButtonEdit1});
            // 
            // barTools
            // 
            this.barTools.BarName = "Tools";
            this.barTools.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
            this.barTools.DockCol = 0;
            this.barTools.DockRow = 0;
            this.barTools.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.barTools.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonClearModule, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barCheckItemInformation, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonRearrange, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem_Run, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem_Stop, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem_ModuleState, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem_Diagnosis, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_SetAllTag),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem_ClearAllTag, "", true, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph)});
            this.barTools.OptionsBar.AllowQuickCustomization = false;
            this.barTools.OptionsBar.DisableCustomization = true;
            this.barTools.OptionsBar.DrawDragBorder = false;
            resources.ApplyResources(this.barTools, "barTools");
            // 
            // barButtonClearModule
            // 
            resources.ApplyResources(this.barButtonClearModule, "barButtonClearModule");
            this.barButtonClearModule.Id = 3;
            this.barButtonClearModule.ImageOptions.Image = global::Obledex.Diagram.AH.DeviceView.Properties.Resources.trash_16x16;
            this.barButtonClearModule.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonClearModule.ImageOptions.ImageIndex")));
            this.barButtonClearModule.ImageOptions.LargeImage = global::Obledex.Diagram.AH.DeviceView.Properties.Resources.trash_16x16;
            this.barButtonClearModule.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonClearModule.ImageOptions.LargeImageIndex")));
            this.barButtonClearModule.Name = "barButtonClearModule";
            this.barButtonClearModule.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonClearModule_ItemClick);
            // 
            // barCheckItemInformation
            // 
            resources.ApplyResources(this.barCheckItemInformation, "barCheckItemInformation");
            this.barCheckItemInformation.Id = 34;
            this.barCheckItemInformation.ImageOptions.Image = global::Obledex.Diagram.AH.DeviceView.Properties.Resources.show_product_16x16;
            this.barCheckItemInformation.ImageOptions.ImageIndex = ((int)(resources.GetObject("barCheckItemInformation.ImageOptions.ImageIndex")));
            this.barCheckItemInformation.ImageOptions.LargeImage = global::Obledex.Diagram.AH.DeviceView.Properties.Resources.show_product_16x16;
            this.barCheckItemInformation.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barCheckItemInformation.ImageOptions.LargeImageIndex")));
            this.barCheckItemInformation.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F12));
            this.barCheckItemInformation.Name = "barCheckItemInformation";
            this.barCheckItemInformation.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemDeviceInformation_ItemClick);
            // 
            // barButtonRearrange
            // 
            resources.ApplyResources(this.barButtonRearrange, "barButtonRearrange");
            this.barButtonRearrange.Id = 18;
            this.barButtonRearrange.ImageOptions.Image = global::Obledex.Diagram.AH.DeviceView.Properties.Resources.refresh_16x16;
            this.barButtonRearrange.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonRearrange.ImageOptions.ImageIndex")));
            this.barButtonRearrange.ImageOptions.LargeImage = global::Obledex.Diagram.AH.DeviceView.Properties.Resources.refresh_16x16;
            this.barButtonRearrange.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonRearrange.ImageOptions.LargeImageIndex")));
            this.barButtonRearrange.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Q));
            this.barButtonRearrange.Name = "barButtonRearrange";
            this.barButtonRearrange.ShowItemShortcut = DevExpress.Utils.DefaultBoolean.True;
            this.barButtonRearrange.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonRearrange_ItemClick);
            // 
            // barButtonItem_Run
            // 
            resources.ApplyResources(this.barButtonItem_Run, "barButtonItem_Run");
            this.barButtonItem_Run.Id = 42;
            this.barButtonItem_Run.ImageOptions.Image = global::Obledex.Diagram.AH.DeviceView.Properties.Resources.checkbox_16x16;
            this.barButtonItem_Run.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem_Run.ImageOptions.ImageIndex")));
            this.barButtonItem_Run.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem_Run.ImageOptions.LargeImageIndex")));
            this.barButtonItem_Run.Name = "barButtonItem_Run";
            this.barButtonItem_Run.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Run_ItemClick);
            // 
            // barButtonItem_Stop
            // 
            resources.ApplyResources(this.barButtonItem_Stop, "barButtonItem_Stop");
            this.barButtonItem_Stop.Id = 43;
            this.barButtonItem_Stop.ImageOptions.Image = global::Obledex.Diagram.AH.DeviceView.Properties.Resources.close_16x16;
            this.barButtonItem_Stop.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem_Stop.ImageOptions.ImageIndex")));
            this.barButtonItem_Stop.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem_Stop.ImageOptions.LargeImageIndex")));
            this.barButtonItem_Stop.Name = "barButtonItem_Stop";
            this.barButtonItem_Stop.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Stop_ItemClick);
            // 
            // barButtonItem_ModuleState
            // 
            resources.ApplyResources(this.barButtonItem_ModuleState, "barButtonItem_ModuleState");
            this.barButtonItem_ModuleState.Id = 44;
            this.barButtonItem_ModuleState.ImageOptions.Image = global::Obledex.Diagram.AH.DeviceView.Properties.Resources.report_16x16;
            this.barButtonItem_ModuleState.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem_ModuleState.ImageOptions.ImageIndex")));
            this.barButtonItem_ModuleState.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem_ModuleState.ImageOptions.LargeImageIndex")));
            this.barButtonItem_ModuleState.Name = "barButtonItem_ModuleState";
            this.barButtonItem_ModuleState.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_ModuleState_ItemClick);
            // 
            // barButtonItem_Diagnosis
            // 
            resources.ApplyResources(this.barButtonItem_Diagnosis, "barButtonItem_Diagnosis");
            this.barButtonItem_Diagnosis.Id = 45;
            this.barButtonItem_Diagnosis.ImageOptions.Image = global::Obledex.Diagram.AH.DeviceView.Properties.Resources.parameters_16x16;
            this.barButtonItem_Diagnosis.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem_Diagnosis.ImageOptions.ImageIndex")));
            this.barButtonItem_Diagnosis.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem_Diagnosis.ImageOptions.LargeImageIndex")));
            this.barButtonItem_Diagnosis.Name = "barButtonItem_Diagnosis";
            this.barButtonItem_Diagnosis.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Diagnosis_ItemClick);
            // 
            // barButtonItem_SetAllTag
            // 
            resources.ApplyResources(this.barButtonItem_SetAllTag, "barButtonItem_SetAllTag");
            this.barButtonItem_SetAllTag.Id = 55;
            this.barButtonItem_SetAllTag.ImageOptions.Image = global::Obledex.Diagram.AH.DeviceView.Properties.Resources.tag_16x16;
            this.barButtonItem_SetAllTag.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem_SetAllTag.ImageOptions.ImageIndex")));
            this.barButtonItem_SetAllTag.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem_SetAllTag.ImageOptions.LargeImageIndex")));
            this.barButtonItem_SetAllTag.Name = "barButtonItem_SetAllTag";
            this.barButtonItem_SetAllTag.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barButtonItem_SetAllTag.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_SetAllTag_ItemClick);
            // 
            // barButtonItem_ClearAllTag
            // 
            resources.ApplyResources(this.barButtonItem_ClearAllTag, "barButtonItem_ClearAllTag");
            this.barButtonItem_ClearAllTag.Id = 56;
            this.barButtonItem_ClearAllTag.ImageOptions.Image = global::Obledex.Diagram.AH.DeviceView.Properties.Resources.clear_16x16;
            this.barButtonItem_ClearAllTag.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem_ClearAllTag.ImageOptions.ImageIndex")));
            this.barButtonItem_ClearAllTag.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem_ClearAllTag.ImageOptions.LargeImageIndex")));
            this.barButtonItem_ClearAllTag.Name = "barButtonItem_ClearAllTag";
            this.barButtonItem_ClearAllTag.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_ClearAllTag_ItemClick);
            // 
            // barZoom
            // 
            this.barZoom.BarName = "Zoom In / Zoom Out";
            this.barZoom.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
            this.barZoom.DockCol = 1;
            this.barZoom.DockRow = 0;
            this.barZoom.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.barZoom.FloatLocation = new System.Drawing.Point(1266, 185);
            this.barZoom.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonRelayout, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemZoomOut),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemZoomIn),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.barEditItemComboZoom, "", false, true, true, 71)});
            this.barZoom.Offset = 635;
            this.barZoom.OptionsBar.AllowQuickCustomization = false;
            this.barZoom.OptionsBar.DisableCustomization = true;
            this.barZoom.OptionsBar.DrawDragBorder = false;
            resources.ApplyResources(this.barZoom, "barZoom");
            // 
            // barButtonRelayout
            // 
            resources.ApplyResources(this.barButtonRelayout, "barButtonRelayout");
            this.barButtonRelayout.Id = 15;
            this.barButtonRelayout.ImageOptions.Image = global::Obledex.Diagram.AH.DeviceView.Properties.Resources.Zoom100_16x16;
            this.barButtonRelayout.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonRelayout.ImageOptions.ImageIndex")));
            this.barButtonRelayout.ImageOptions.LargeImage = global::Obledex.Diagram.AH.DeviceView.Properties.Resources.Zoom100_16x16;
            this.barButtonRelayout.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonRelayout.ImageOptions.LargeImageIndex")));
            this.barButtonRelayout.Name = "barButtonRelayout";
            // 
            // barButtonItemZoomOut
            // 
            this.barButtonItemZoomOut.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            resources.ApplyResources(this.barButtonItemZoomOut, "barButtonItemZoomOut");
            this.barButtonItemZoomOut.Id = 36;
            this.barButtonItemZoomOut.ImageOptions.Image = global::Obledex.Diagram.AH.DeviceView.Properties.Resources.zoomout_16x16;
            this.barButtonItemZoomOut.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItemZoomOut.ImageOptions.ImageIndex")));
            this.barButtonItemZoomOut.ImageOptions.LargeImage = global::Obledex.Diagram.AH.DeviceView.Properties.Resources.zoomout_16x16;
            this.barButtonItemZoomOut.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItemZoomOut.ImageOptions.LargeImageIndex")));
            this.barButtonItemZoomOut.Name = "barButtonItemZoomOut";
            // 
            // barButtonItemZoomIn
            // 
            this.barButtonItemZoomIn.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            resources.ApplyResources(this.barButtonItemZoomIn, "barButtonItemZoomIn");
            this.barButtonItemZoomIn.Id = 35;
            this.barButtonItemZoomIn.ImageOptions.Image = global::Obledex.Diagram.AH.DeviceView.Properties.Resources.zoomin_16x16;
            this.barButtonItemZoomIn.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItemZoomIn.ImageOptions.ImageIndex")));
            this.barButtonItemZoomIn.ImageOptions.LargeImage = global::Obledex.Diagram.AH.DeviceView.Properties.Resources.zoomin_16x16;
            this.barButtonItemZoomIn.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItemZoomIn.ImageOptions.LargeImageIndex")));
            this.barButtonItemZoomIn.Name = "barButtonItemZoomIn";
            // 
            // barEditItemComboZoom
            // 
            this.barEditItemComboZoom.Edit = this.repositoryItemComboBoxZoom;
            this.barEditItemComboZoom.Id = 40;
            this.barEditItemComboZoom.ImageOptions.ImageIndex = ((int)(resources.GetObject("barEditItemComboZoom.ImageOptions.ImageIndex")));
            this.barEditItemComboZoom.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barEditItemComboZoom.ImageOptions.LargeImageIndex")));
            this.barEditItemComboZoom.Name = "barEditItemComboZoom";
            // 
            // repositoryItemComboBoxZoom
            // 
            resources.ApplyResources(this.repositoryItemComboBoxZoom, "repositoryItemComboBoxZoom");
            this.repositoryItemComboBoxZoom.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBoxZoom.Buttons"))))});
            this.repositoryItemComboBoxZoom.Items.AddRange(new object[] {
            resources.GetString("repositoryItemComboBoxZoom.Items"),
            resources.GetString("repositoryItemComboBoxZoom.Items1"),
            resources.GetString("repositoryItemComboBoxZoom.Items2"),
            resources.GetString("repositoryItemComboBoxZoom.Items3"),
            resources.GetString("repositoryItemComboBoxZoom.Items4"),
            resources.GetString("repositoryItemComboBoxZoom.Items5"),
            resources.GetString("repositoryItemComboBoxZoom.Items6"),
            resources.GetString("repositoryItemComboBoxZoom.Items7")});
            this.repositoryItemComboBoxZoom.Name = "repositoryItemComboBoxZoom";
            this.repositoryItemComboBoxZoom.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // bar1
            // 
            this.bar1.BarName = "Custom 4";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 1;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barEditItemRemark, DevExpress.XtraBars.BarItemPaintStyle.Caption)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DisableCustomization = true;
            this.bar1.OptionsBar.DrawDragBorder = false;
            resources.ApplyResources(this.bar1, "bar1");
            // 
            // barEditItemRemark
            // 
            this.barEditItemRemark.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            resources.ApplyResources(this.barEditItemRemark, "barEditItemRemark");
            this.barEditItemRemark.Edit = this.repositoryItemButtonEdit1;
            this.barEditItemRemark.Id = 47;
            this.barEditItemRemark.ImageOptions.ImageIndex = ((int)(resources.GetObject("barEditItemRemark.ImageOptions.ImageIndex")));
            this.barEditItemRemark.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barEditItemRemark.ImageOptions.LargeImageIndex")));
            this.barEditItemRemark.Name = "barEditItemRemark";
            this.barEditItemRemark.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarEditItem2_ItemClick);
            // 
            // repositoryItemButtonEdit1
            // 
            resources.ApplyResources(this.repositoryItemButtonEdit1, "repositoryItemButtonEdit1");
            this.repositoryItemButtonEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemButtonEdit1.Name = "repositoryItemButtonEdit1";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            this.barDockControlTop.Manager = this.barManager;
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            this.barDockControlBottom.Manager = this.barManager;
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            this.barDockControlLeft.Manager = this.barManager;
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            this.barDockControlRight.Manager = this.barManager;
            // 
            // barSubItemReplace
            // 
            resources.ApplyResources(this.barSubItemReplace, "barSubItemReplace");
            this.barSubItemReplace.Id = 7;
            this.barSubItemReplace.ImageOptions.ImageIndex = ((int)(resources.GetObject("barSubItemReplace.ImageOptions.ImageIndex")));
            this.barSubItemReplace.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barSubItemReplace.ImageOptions.LargeImageIndex")));
            this.barSubItemReplace.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonSameType),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonAllType)});
            this.barSubItemReplace.Name = "barSubItemReplace";
            // 
            // barButtonSameType
            // 
            resources.ApplyResources(this.barButtonSameType, "barButtonSameType");
            this.barButtonSameType.Id = 8;
            this.barButtonSameType.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonSameType.ImageOptions.ImageIndex")));
            this.barButtonSameType.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonSameType.ImageOptions.LargeImageIndex")));
            this.barButtonSameType.Name = "barButtonSameType";
            this.barButtonSameType.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonSameType_ItemClick);
            // 
            // barButtonAllType
            // 
            resources.ApplyResources(this.barButtonAllType, "barButtonAllType");
            this.barButtonAllType.Id = 9;
            this.barButtonAllType.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonAllType.ImageOptions.ImageIndex")));
            this.barButtonAllType.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonAllType.ImageOptions.LargeImageIndex")));
            this.barButtonAllType.Name = "barButtonAllType";
            this.barButtonAllType.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonAllType_ItemClick);
            // 
            // barButtonItemCut
            // 
            resources.ApplyResources(this.barButtonItemCut, "barButtonItemCut");
            this.barButtonItemCut.Id = 10;
            this.barButtonItemCut.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItemCut.ImageOptions.ImageIndex")));
            this.barButtonItemCut.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItemCut.ImageOptions.LargeImageIndex")));
            this.barButtonItemCut.Name = "barButtonItemCut";
            this.barButtonItemCut.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemCut_ItemClick);
            // 
            // barButtonItemCopy
            // 
            resources.ApplyResources(this.barButtonItemCopy, "barButtonItemCopy");
            this.barButtonItemCopy.Id = 11;
            this.barButtonItemCopy.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItemCopy.ImageOptions.ImageIndex")));
            this.barButtonItemCopy.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItemCopy.ImageOptions.LargeImageIndex")));
            this.barButtonItemCopy.Name = "barButtonItemCopy";
            this.barButtonItemCopy.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemCopy_ItemClick);
            // 
            // barButtonItemPaste
            // 
            resources.ApplyResources(this.barButtonItemPaste, "barButtonItemPaste");
            this.barButtonItemPaste.Id = 12;
            this.barButtonItemPaste.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItemPaste.ImageOptions.ImageIndex")));
            this.barButtonItemPaste.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItemPaste.ImageOptions.LargeImageIndex")));
            this.barButtonItemPaste.Name = "barButtonItemPaste";
            this.barButtonItemPaste.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemPaste_ItemClick);
            // 
            // barButtonItemDelete
            // 
            resources.ApplyResources(this.barButtonItemDelete, "barButtonItemDelete");
            this.barButtonItemDelete.Id = 13;
            this.barButtonItemDelete.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItemDelete.ImageOptions.ImageIndex")));
            this.barButtonItemDelete.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItemDelete.ImageOptions.LargeImageIndex")));
            this.barButtonItemDelete.Name = "barButtonItemDelete";
            this.barButtonItemDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemDelete_ItemClick);
            // 
            // barButtonItemAdd
            // 
            resources.ApplyResources(this.barButtonItemAdd, "barButtonItemAdd");
            this.barButtonItemAdd.Id = 16;
            this.barButtonItemAdd.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItemAdd.ImageOptions.ImageIndex")));
            this.barButtonItemAdd.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItemAdd.ImageOptions.LargeImageIndex")));
            this.barButtonItemAdd.Name = "barButtonItemAdd";
            this.barButtonItemAdd.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemAdd_ItemClick);
            // 
            // barButtonItemRun
            // 
            resources.ApplyResources(this.barButtonItemRun, "barButtonItemRun");
            this.barButtonItemRun.Id = 19;
            this.barButtonItemRun.ImageOptions.Image = global::Obledex.Diagram.AH.DeviceView.Properties.Resources.checkbox_16x16;
            this.barButtonItemRun.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItemRun.ImageOptions.ImageIndex")));
            this.barButtonItemRun.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItemRun.ImageOptions.LargeImageIndex")));
            this.barButtonItemRun.Name = "barButtonItemRun";
            this.barButtonItemRun.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemRun_ItemClick);
            // 
            // barButtonItemStop
            // 
            resources.ApplyResources(this.barButtonItemStop, "barButtonItemStop");
            this.barButtonItemStop.Id = 20;
            this.barButtonItemStop.ImageOptions.Image = global::Obledex.Diagram.AH.DeviceView.Properties.Resources.close_16x16;
            this.barButtonItemStop.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItemStop.ImageOptions.ImageIndex")));
            this.barButtonItemStop.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItemStop.ImageOptions.LargeImageIndex")));
            this.barButtonItemStop.Name = "barButtonItemStop";
            this.barButtonItemStop.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemStop_ItemClick);
            // 
            // barButtonItemModuleState
            // 
            resources.ApplyResources(this.barButtonItemModuleState, "barButtonItemModuleState");
            this.barButtonItemModuleState.Id = 21;
            this.barButtonItemModuleState.ImageOptions.Image = global::Obledex.Diagram.AH.DeviceView.Properties.Resources.report_16x16;
            this.barButtonItemModuleState.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItemModuleState.ImageOptions.ImageIndex")));
            this.barButtonItemModuleState.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItemModuleState.ImageOptions.LargeImageIndex")));
            this.barButtonItemModuleState.Name = "barButtonItemModuleState";
            this.barButtonItemModuleState.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemModuleState_ItemClick);
            // 
            // barButtonItemDiagnosis
            // 
            resources.ApplyResources(this.barButtonItemDiagnosis, "barButtonItemDiagnosis");
            this.barButtonItemDiagnosis.Id = 22;
            this.barButtonItemDiagnosis.ImageOptions.Image = global::Obledex.Diagram.AH.DeviceView.Properties.Resources.parameters_16x16;
            this.barButtonItemDiagnosis.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItemDiagnosis.ImageOptions.ImageIndex")));
            this.barButtonItemDiagnosis.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItemDiagnosis.ImageOptions.LargeImageIndex")));
            this.barButtonItemDiagnosis.Name = "barButtonItemDiagnosis";
            this.barButtonItemDiagnosis.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemDiagnosis_ItemClick);
            // 
            // barButtonItemCommunicationSoftware
            // 
            resources.ApplyResources(this.barButtonItemCommunicationSoftware, "barButtonItemCommunicationSoftware");
            this.barButtonItemCommunicationSoftware.Id = 25;
            this.barButtonItemCommunicationSoftware.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItemCommunicationSoftware.ImageOptions.ImageIndex")));
            this.barButtonItemCommunicationSoftware.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItemCommunicationSoftware.ImageOptions.LargeImageIndex")));
            this.barButtonItemCommunicationSoftware.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Scmsoft),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Canopen),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Ecat),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Eip),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_DeviceNet),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Syconnet),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Enconfig),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Dcisoft),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_FirmwareUpdateTool)});
            this.barButtonItemCommunicationSoftware.Name = "barButtonItemCommunicationSoftware";
            // 
            // barButtonItem_Scmsoft
            // 
            resources.ApplyResources(this.barButtonItem_Scmsoft, "barButtonItem_Scmsoft");
            this.barButtonItem_Scmsoft.Id = 26;
            this.barButtonItem_Scmsoft.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem_Scmsoft.ImageOptions.ImageIndex")));
            this.barButtonItem_Scmsoft.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem_Scmsoft.ImageOptions.LargeImageIndex")));
            this.barButtonItem_Scmsoft.Name = "barButtonItem_Scmsoft";
            this.barButtonItem_Scmsoft.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Scmsoft_ItemClick);
            // 
            // barButtonItem_Canopen
            // 
            resources.ApplyResources(this.barButtonItem_Canopen, "barButtonItem_Canopen");
            this.barButtonItem_Canopen.Id = 27;
            this.barButtonItem_Canopen.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem_Canopen.ImageOptions.ImageIndex")));
            this.barButtonItem_Canopen.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem_Canopen.ImageOptions.LargeImageIndex")));
            this.barButtonItem_Canopen.Name = "barButtonItem_Canopen";
            this.barButtonItem_Canopen.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.barButtonItem_Canopen.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Canopen_ItemClick);
            // 
            // barButtonItem_Ecat
            // 
            resources.ApplyResources(this.barButtonItem_Ecat, "barButtonItem_Ecat");
            this.barButtonItem_Ecat.Id = 28;
            this.barButtonItem_Ecat.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem_Ecat.ImageOptions.ImageIndex")));
            this.barButtonItem_Ecat.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem_Ecat.ImageOptions.LargeImageIndex")));
            this.barButtonItem_Ecat.Name = "barButtonItem_Ecat";
            this.barButtonItem_Ecat.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Ecat_ItemClick);
            // 
            // barButtonItem_Eip
            // 
            resources.ApplyResources(this.barButtonItem_Eip, "barButtonItem_Eip");
            this.barButtonItem_Eip.Id = 29;
            this.barButtonItem_Eip.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem_Eip.ImageOptions.ImageIndex")));
            this.barButtonItem_Eip.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem_Eip.ImageOptions.LargeImageIndex")));
            this.barButtonItem_Eip.Name = "barButtonItem_Eip";
            this.barButtonItem_Eip.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Eip_ItemClick);
            // 
            // barButtonItem_DeviceNet
            // 
            resources.ApplyResources(this.barButtonItem_DeviceNet, "barButtonItem_DeviceNet");
            this.barButtonItem_DeviceNet.Id = 30;
            this.barButtonItem_DeviceNet.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem_DeviceNet.ImageOptions.ImageIndex")));
            this.barButtonItem_DeviceNet.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem_DeviceNet.ImageOptions.LargeImageIndex")));
            this.barButtonItem_DeviceNet.Name = "barButtonItem_DeviceNet";
            this.barButtonItem_DeviceNet.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_DeviceNet_ItemClick);
            // 
            // barButtonItem_Syconnet
            // 
            resources.ApplyResources(this.barButtonItem_Syconnet, "barButtonItem_Syconnet");
            this.barButtonItem_Syconnet.Id = 31;
            this.barButtonItem_Syconnet.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem_Syconnet.ImageOptions.ImageIndex")));
            this.barButtonItem_Syconnet.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem_Syconnet.ImageOptions.LargeImageIndex")));
            this.barButtonItem_Syconnet.Name = "barButtonItem_Syconnet";
            this.barButtonItem_Syconnet.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Syconnet_ItemClick);
            // 
            // barButtonItem_Enconfig
            // 
            resources.ApplyResources(this.barButtonItem_Enconfig, "barButtonItem_Enconfig");
            this.barButtonItem_Enconfig.Id = 32;
            this.barButtonItem_Enconfig.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem_Enconfig.ImageOptions.ImageIndex")));
            this.barButtonItem_Enconfig.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem_Enconfig.ImageOptions.LargeImageIndex")));
            this.barButtonItem_Enconfig.Name = "barButtonItem_Enconfig";
            this.barButtonItem_Enconfig.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Enconfig_ItemClick);
            // 
            // barButtonItem_Dcisoft
            // 
            resources.ApplyResources(this.barButtonItem_Dcisoft, "barButtonItem_Dcisoft");
            this.barButtonItem_Dcisoft.Id = 33;
            this.barButtonItem_Dcisoft.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem_Dcisoft.ImageOptions.ImageIndex")));
            this.barButtonItem_Dcisoft.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem_Dcisoft.ImageOptions.LargeImageIndex")));
            this.barButtonItem_Dcisoft.Name = "barButtonItem_Dcisoft";
            this.barButtonItem_Dcisoft.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Dcisoft_ItemClick);
            // 
            // barButtonItem_FirmwareUpdateTool
            // 
            resources.ApplyResources(this.barButtonItem_FirmwareUpdateTool, "barButtonItem_FirmwareUpdateTool");
            this.barButtonItem_FirmwareUpdateTool.Id = 54;
            this.barButtonItem_FirmwareUpdateTool.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem_FirmwareUpdateTool.ImageOptions.ImageIndex")));
            this.barButtonItem_FirmwareUpdateTool.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem_FirmwareUpdateTool.ImageOptions.LargeImageIndex")));
            this.barButtonItem_FirmwareUpdateTool.Name = "barButtonItem_FirmwareUpdateTool";
            this.barButtonItem_FirmwareUpdateTool.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_FirmwareUpdateTool_ItemClick);
            // 
            // barButtonItemReplaceRack
            // 
            resources.ApplyResources(this.barButtonItemReplaceRack, "barButtonItemReplaceRack");
            this.barButtonItemReplaceRack.Id = 53;
            this.barButtonItemReplaceRack.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItemReplaceRack.ImageOptions.ImageIndex")));
            this.barButtonItemReplaceRack.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItemReplaceRack.ImageOptions.LargeImageIndex")));
            this.barButtonItemReplaceRack.Name = "barButtonItemReplaceRack";
            this.barButtonItemReplaceRack.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemReplaceRack_ItemClick);
            // 
            // barSubItemHardwareConfiguration
            // 
            resources.ApplyResources(this.barSubItemHardwareConfiguration, "barSubItemHardwareConfiguration");
            this.barSubItemHardwareConfiguration.Id = 57;
            this.barSubItemHardwareConfiguration.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemGeneral),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemDataExchange),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemDiagnosis)});
            this.barSubItemHardwareConfiguration.Name = "barSubItemHardwareConfiguration";
            // 
            // barButtonItemGeneral
            // 
            resources.ApplyResources(this.barButtonItemGeneral, "barButtonItemGeneral");
            this.barButtonItemGeneral.Id = 58;
            this.barButtonItemGeneral.Name = "barButtonItemGeneral";
            this.barButtonItemGeneral.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemGeneral_ItemClick);
            // 
            // barButtonItemDataExchange
            // 
            resources.ApplyResources(this.barButtonItemDataExchange, "barButtonItemDataExchange");
            this.barButtonItemDataExchange.Id = 59;
            this.barButtonItemDataExchange.Name = "barButtonItemDataExchange";
            this.barButtonItemDataExchange.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemDataExchange_ItemClick);
            // 
            // barButtonItem_ShowRackVersion
            // 
            resources.ApplyResources(this.barButtonItem_ShowRackVersion, "barButtonItem_ShowRackVersion");
            this.barButtonItem_ShowRackVersion.Id = 60;
            this.barButtonItem_ShowRackVersion.ImageOptions.Image = global::Obledex.Diagram.AH.DeviceView.Properties.Resources.show_rack_version_16x16;
            this.barButtonItem_ShowRackVersion.Name = "barButtonItem_ShowRackVersion";
            this.barButtonItem_ShowRackVersion.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_ShowRackVersion_ItemClick);
            // 
            // repositoryItemComboBox1
            // 
            resources.ApplyResources(this.repositoryItemComboBox1, "repositoryItemComboBox1");
            this.repositoryItemComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBox1.Buttons"))))});
            this.repositoryItemComboBox1.Name = "repositoryItemComboBox1";
            // 
            // repositoryItemSpinEdit1
            // 
            resources.ApplyResources(this.repositoryItemSpinEdit1, "repositoryItemSpinEdit1");
            this.repositoryItemSpinEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemSpinEdit1.Buttons"))))});
            this.repositoryItemSpinEdit1.Mask.EditMask = resources.GetString("repositoryItemSpinEdit1.Mask.EditMask");
            this.repositoryItemSpinEdit1.Name = "repositoryItemSpinEdit1";
            // 
            // repositoryItemTextEdit1
            // 
            resources.ApplyResources(this.repositoryItemTextEdit1, "repositoryItemTextEdit1");
            this.repositoryItemTextEdit1.Mask.EditMask = resources.GetString("repositoryItemTextEdit1.Mask.EditMask");
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            // 
            // repositoryItemComboBox3
            // 
            resources.ApplyResources(this.repositoryItemComboBox3, "repositoryItemComboBox3");
            this.repositoryItemComboBox3.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBox3.Buttons"))))});
            this.repositoryItemComboBox3.Name = "repositoryItemComboBox3";
            // 
            // repositoryItemMemoEdit1
            // 
            this.repositoryItemMemoEdit1.Name = "repositoryItemMemoEdit1";
            // 
            // dockPanel4_Container
            // 
            resources.ApplyResources(this.dockPanel4_Container, "dockPanel4_Container");
            this.dockPanel4_Container.Name = "dockPanel4_Container";
            // 
            // dockPanel3
            // 
            this.dockPanel3.Controls.Add(this.dockPanel3_Container);
            this.dockPanel3.Dock = DevExpress.XtraBars.Docking.DockingStyle.Bottom;
            this.dockPanel3.ID = new System.Guid("149eaa70-9676-4a78-9a27-f03ec63147e2");
            resources.ApplyResources(this.dockPanel3, "dockPanel3");
            this.dockPanel3.Name = "dockPanel3";
            this.dockPanel3.OriginalSize = new System.Drawing.Size(200, 200);
            this.dockPanel3.SavedDock = DevExpress.XtraBars.Docking.DockingStyle.Bottom;
            this.dockPanel3.SavedIndex = 2;
            this.dockPanel3.Visibility = DevExpress.XtraBars.Docking.DockVisibility.Hidden;
            // 
            // dockPanel3_Container
            // 
            resources.ApplyResources(this.dockPanel3_Container, "dockPanel3_Container");
            this.dockPanel3_Container.Name = "dockPanel3_Container";
            // 
            // dockPanel1
            // 
            this.dockPanel1.Controls.Add(this.dockPanel1_Container);
            this.dockPanel1.Dock = DevExpress.XtraBars.Docking.DockingStyle.Bottom;
            this.dockPanel1.ID = new System.Guid("f697f984-e42a-47c0-a58e-236e5765c6f5");
            resources.ApplyResources(this.dockPanel1, "dockPanel1");
            this.dockPanel1.Name = "dockPanel1";
            this.dockPanel1.OriginalSize = new System.Drawing.Size(200, 200);
            this.dockPanel1.SavedDock = DevExpress.XtraBars.Docking.DockingStyle.Bottom;
            this.dockPanel1.SavedIndex = 0;
            this.dockPanel1.Visibility = DevExpress.XtraBars.Docking.DockVisibility.Hidden;
            // 
            // dockPanel1_Container
            // 
            resources.ApplyResources(this.dockPanel1_Container, "dockPanel1_Container");
            this.dockPanel1_Container.Name = "dockPanel1_Container";
            // 
            // popupMenu
            // 
            this.popupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemCommunicationSoftware, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItemHardwareConfiguration),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemAdd, true),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItemCut, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemCopy),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemPaste),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItemReplace),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemReplaceRack),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemModuleState),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemRun),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemStop),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_ShowRackVersion)});
            this.popupMenu.Manager = this.barManager;
            this.popupMenu.Name = "popupMenu";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "UserControl_AH_DeviceView";
            this.Load += new System.EventHandler(this.UserControl_AH_DeviceView_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.diagramControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBoxZoom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoEdit1)).EndInit();
            this.dockPanel3.ResumeLayout(false);
            this.dockPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
