namespace Obledex.Diagram.AS.DeviceView
{
    public sealed partial class UserControl_AS_DeviceView
    {
        // components and Dispose stand in UserControl_AS_DeviceView.cs and .LoadAndDispose.cs (the fuller Dispose).

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(Obledex.Diagram.AS.DeviceView.UserControl_AS_DeviceView));
            this.splitContainer1 = new global::System.Windows.Forms.SplitContainer();
            this.diagramControl = new SolsaVel.Common.CustomUI.DiagramControlEx();
            this.toolTipController1 = new global::DevExpress.Utils.ToolTipController(this.components);
            this.userControl_DdfRackInfo = new Obledex.Diagram.Base.DeviceView.UserControl_RackInfo();
            this.barManager = new global::DevExpress.XtraBars.BarManager(this.components);
            this.barTools = new global::DevExpress.XtraBars.Bar();
            this.barEditItemNodeList = new global::DevExpress.XtraBars.BarEditItem();
            this.repositoryItemComboBox1 = new global::DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.barButtonClearModule = new global::DevExpress.XtraBars.BarButtonItem();
            this.barCheckItemInformation = new global::DevExpress.XtraBars.BarCheckItem();
            this.barButtonRearrange = new global::DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Run = new global::DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Stop = new global::DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_ModuleState = new global::DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Diagnosis = new global::DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_ShowTagPage = new DevExpress.XtraBars.BarButtonItem();
            this.barZoom = new global::DevExpress.XtraBars.Bar();
            this.barButtonRelayout = new global::DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemZoomOut = new global::DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemZoomIn = new global::DevExpress.XtraBars.BarButtonItem();
            this.barEditItemComboZoom = new global::DevExpress.XtraBars.BarEditItem();
            this.repositoryItemComboBoxZoom = new global::DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.bar1 = new global::DevExpress.XtraBars.Bar();
            this.barEditItemRemark = new global::DevExpress.XtraBars.BarEditItem();
            this.repositoryItemButtonEdit1 = new global::DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.barDockControlTop = new global::DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new global::DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new global::DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new global::DevExpress.XtraBars.BarDockControl();
            this.barSubItemReplace = new global::DevExpress.XtraBars.BarSubItem();
            this.barButtonSameType = new global::DevExpress.XtraBars.BarButtonItem();
            this.barButtonAllType = new global::DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemCut = new global::DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemCopy = new global::DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemPaste = new global::DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemDelete = new global::DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemAdd = new global::DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemRun = new global::DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemStop = new global::DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemModuleState = new global::DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemDiagnosis = new global::DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemCommunicationSoftware = new global::DevExpress.XtraBars.BarSubItem();
            this.barButtonItem_Canopen = new global::DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_CanopenFcopm = new global::DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Dcisoft = new global::DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_DeviceNet = new global::DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Eip = new global::DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_LcWizard = new global::DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Scmsoft = new global::DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Ecat = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemEnable = new global::DevExpress.XtraBars.BarButtonItem();
            this.barCheckItemEnable = new global::DevExpress.XtraBars.BarCheckItem();
            this.barButtonItemSetCanWorkingMode = new global::DevExpress.XtraBars.BarButtonItem();
            this.barSubItemHardwareConfiguration = new global::DevExpress.XtraBars.BarSubItem();
            this.barButtonItemGeneral = new global::DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemDataExchange = new global::DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemASFFTP01 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemIOLink = new global::DevExpress.XtraBars.BarButtonItem();
            this.repositoryItemSpinEdit1 = new global::DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.repositoryItemTextEdit1 = new global::DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.repositoryItemComboBox3 = new global::DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.repositoryItemMemoEdit1 = new global::DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
            this.popupMenu = new global::DevExpress.XtraBars.PopupMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)this.splitContainer1).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.diagramControl).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.barManager).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.repositoryItemComboBox1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.repositoryItemComboBoxZoom).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.repositoryItemButtonEdit1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.repositoryItemSpinEdit1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.repositoryItemTextEdit1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.repositoryItemComboBox3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.repositoryItemMemoEdit1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.popupMenu).BeginInit();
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
            this.toolTipController1.SetToolTipIconType(this.splitContainer1.Panel1, ((global::DevExpress.Utils.ToolTipIconType)(resources.GetObject("splitContainer1.Panel1.ToolTipIconType"))));
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.userControl_DdfRackInfo);
            this.toolTipController1.SetToolTipIconType(this.splitContainer1.Panel2, ((global::DevExpress.Utils.ToolTipIconType)(resources.GetObject("splitContainer1.Panel2.ToolTipIconType"))));
            this.toolTipController1.SetToolTipIconType(this.splitContainer1, ((global::DevExpress.Utils.ToolTipIconType)(resources.GetObject("splitContainer1.ToolTipIconType"))));
            // 
            // diagramControl
            // 
            this.diagramControl.CustomKeyDownEvent = null;
            this.diagramControl.CustomKeyUpEvent = null;
            resources.ApplyResources(this.diagramControl, "diagramControl");
            this.diagramControl.IsEnableCustomHandleMouseEvent = false;
            this.diagramControl.Name = "diagramControl";
            this.diagramControl.OptionsBehavior.ScrollMode = global::DevExpress.Diagram.Core.DiagramScrollMode.Content;
            this.diagramControl.OptionsBehavior.SelectedStencils = new global::DevExpress.Diagram.Core.StencilCollection(new string[] {
            "BasicShapes"});
            this.diagramControl.OptionsView.FitToDrawingMargin = new global::System.Windows.Forms.Padding(100);
            this.diagramControl.OptionsView.MaxZoomFactor = 3.6F;
            this.diagramControl.OptionsView.MinZoomFactor = 0.45F;
            this.diagramControl.OptionsView.PaperKind = global::System.Drawing.Printing.PaperKind.Letter;
            this.diagramControl.OptionsView.ScrollMargin = new global::System.Windows.Forms.Padding(0, 0, 30, 30);
            this.diagramControl.ToolTipController = this.toolTipController1;
            this.diagramControl.SelectionChanged += new global::System.EventHandler<global::DevExpress.XtraDiagram.DiagramSelectionChangedEventArgs>(this.DiagramControl_SelectionChanged);
            this.diagramControl.CustomItemDragResult += new global::System.EventHandler<global::DevExpress.XtraDiagram.DiagramCustomItemDragResultEventArgs>(this.DiagramControl_CustomItemDragResult);
            this.diagramControl.CustomItemQueryContinueDrag += new global::System.EventHandler<global::DevExpress.XtraDiagram.DiagramCustomItemQueryContinueDragEventArgs>(this.DiagramControl_CustomItemQueryContinueDrag);
            this.diagramControl.ItemsMoving += new global::System.EventHandler<global::DevExpress.XtraDiagram.DiagramItemsMovingEventArgs>(this.DiagramControl_ItemsMoving);
            this.diagramControl.CustomDrawItem += new global::System.EventHandler<global::DevExpress.XtraDiagram.CustomDrawItemEventArgs>(this.DiagramControl_CustomDrawItem);
            this.diagramControl.CustomDrawBackground += new global::System.EventHandler<global::DevExpress.XtraDiagram.CustomDrawBackgroundEventArgs>(this.DiagramControl_CustomDrawBackground);
            this.diagramControl.DragDrop += new global::System.Windows.Forms.DragEventHandler(this.DiagramControl_DragDrop);
            this.diagramControl.DragEnter += new global::System.Windows.Forms.DragEventHandler(this.DiagramControl_DragEnter);
            this.diagramControl.DragOver += new global::System.Windows.Forms.DragEventHandler(this.DiagramControl_DragOver);
            this.diagramControl.DragLeave += new global::System.EventHandler(this.DiagramControl_DragLeave);
            this.diagramControl.KeyDown += new global::System.Windows.Forms.KeyEventHandler(this.DiagramControl_KeyDown);
            this.diagramControl.MouseClick += new System.Windows.Forms.MouseEventHandler(this.DiagramControl_MouseClick);
            this.diagramControl.MouseDoubleClick += new global::System.Windows.Forms.MouseEventHandler(this.DiagramControl_MouseDoubleClick);
            this.diagramControl.MouseMove += new global::System.Windows.Forms.MouseEventHandler(this.DiagramControl_MouseMove);
            // 
            // toolTipController1
            // 
            this.toolTipController1.GetActiveObjectInfo += new global::DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.ToolTipController1_GetActiveObjectInfo);
            // 
            // userControl_DdfRackInfo
            // 
            this.userControl_DdfRackInfo.Appearance.Font = ((global::System.Drawing.Font)(resources.GetObject("userControl_DdfRackInfo.Appearance.Font")));
            this.userControl_DdfRackInfo.Appearance.Options.UseFont = true;
            resources.ApplyResources(this.userControl_DdfRackInfo, "userControl_DdfRackInfo");
            this.userControl_DdfRackInfo.Name = "userControl_DdfRackInfo";
            this.toolTipController1.SetToolTipIconType(this.userControl_DdfRackInfo, ((global::DevExpress.Utils.ToolTipIconType)(resources.GetObject("userControl_DdfRackInfo.ToolTipIconType"))));
            // 
            // barManager
            // 
            this.barManager.AllowCustomization = false;
            this.barManager.AllowQuickCustomization = false;
            this.barManager.AllowShowToolbarsPopup = false;
            this.barManager.Bars.AddRange(new global::DevExpress.XtraBars.Bar[] {
            this.barTools,
            this.barZoom,
            this.bar1});
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Items.AddRange(new global::DevExpress.XtraBars.BarItem[] {
            this.barEditItemNodeList,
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
            this.barButtonItem_Eip,
            this.barButtonItem_DeviceNet,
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
            this.barButtonItem_LcWizard,
            this.barButtonItemEnable,
            this.barCheckItemEnable,
            this.barButtonItem_CanopenFcopm,
            this.barButtonItemSetCanWorkingMode,
            this.barSubItemHardwareConfiguration,
            this.barButtonItemGeneral,
            this.barButtonItemDataExchange,
            this.barButtonItemIOLink,
            this.barButtonItem_ShowTagPage,
            this.barButtonItemASFFTP01,
            this.barButtonItem_Ecat});
            this.barManager.MaxItemId = 63;
            this.barManager.RepositoryItems.AddRange(new global::DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemComboBox1,
            this.repositoryItemSpinEdit1,
            this.repositoryItemTextEdit1,
            this.repositoryItemComboBoxZoom,
            this.repositoryItemComboBox3,
            this.repositoryItemMemoEdit1,
            this.repositoryItemButtonEdit1});
            this.barManager.ShowScreenTipsInMenus = true;
            // 
            // barTools
            // 
            this.barTools.BarName = "Tools";
            this.barTools.CanDockStyle = global::DevExpress.XtraBars.BarCanDockStyle.Top;
            this.barTools.DockCol = 0;
            this.barTools.DockRow = 0;
            this.barTools.DockStyle = global::DevExpress.XtraBars.BarDockStyle.Top;
            this.barTools.LinksPersistInfo.AddRange(new global::DevExpress.XtraBars.LinkPersistInfo[] {
            new global::DevExpress.XtraBars.LinkPersistInfo(global::DevExpress.XtraBars.BarLinkUserDefines.Width, this.barEditItemNodeList, "", false, true, false, 138),
            new global::DevExpress.XtraBars.LinkPersistInfo(global::DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonClearModule, global::DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new global::DevExpress.XtraBars.LinkPersistInfo(global::DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barCheckItemInformation, global::DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new global::DevExpress.XtraBars.LinkPersistInfo(global::DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonRearrange, global::DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new global::DevExpress.XtraBars.LinkPersistInfo(global::DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem_Run, global::DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new global::DevExpress.XtraBars.LinkPersistInfo(global::DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem_Stop, global::DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new global::DevExpress.XtraBars.LinkPersistInfo(global::DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem_ModuleState, global::DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new global::DevExpress.XtraBars.LinkPersistInfo(global::DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem_Diagnosis, global::DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_ShowTagPage)});
            this.barTools.OptionsBar.AllowQuickCustomization = false;
            this.barTools.OptionsBar.DisableCustomization = true;
            this.barTools.OptionsBar.DrawDragBorder = false;
            resources.ApplyResources(this.barTools, "barTools");
            // 
            // barEditItemNodeList
            // 
            this.barEditItemNodeList.CanOpenEdit = false;
            this.barEditItemNodeList.Edit = this.repositoryItemComboBox1;
            this.barEditItemNodeList.Id = 2;
            this.barEditItemNodeList.ImageOptions.ImageIndex = ((int)(resources.GetObject("barEditItemNodeList.ImageOptions.ImageIndex")));
            this.barEditItemNodeList.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barEditItemNodeList.ImageOptions.LargeImageIndex")));
            this.barEditItemNodeList.Name = "barEditItemNodeList";
            // 
            // repositoryItemComboBox1
            // 
            resources.ApplyResources(this.repositoryItemComboBox1, "repositoryItemComboBox1");
            this.repositoryItemComboBox1.Buttons.AddRange(new global::DevExpress.XtraEditors.Controls.EditorButton[] {
            new global::DevExpress.XtraEditors.Controls.EditorButton(((global::DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBox1.Buttons"))))});
            this.repositoryItemComboBox1.Name = "repositoryItemComboBox1";
            // 
            // barButtonClearModule
            // 
            resources.ApplyResources(this.barButtonClearModule, "barButtonClearModule");
            this.barButtonClearModule.Id = 3;
            this.barButtonClearModule.ImageOptions.Image = global::Obledex.Diagram.AS.DeviceView.Properties.Resources.trash_16x16;
            this.barButtonClearModule.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonClearModule.ImageOptions.ImageIndex")));
            this.barButtonClearModule.ImageOptions.LargeImage = global::Obledex.Diagram.AS.DeviceView.Properties.Resources.trash_16x16;
            this.barButtonClearModule.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonClearModule.ImageOptions.LargeImageIndex")));
            this.barButtonClearModule.Name = "barButtonClearModule";
            this.barButtonClearModule.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonClearModule_ItemClick);
            // 
            // barCheckItemInformation
            // 
            resources.ApplyResources(this.barCheckItemInformation, "barCheckItemInformation");
            this.barCheckItemInformation.Id = 34;
            this.barCheckItemInformation.ImageOptions.Image = global::Obledex.Diagram.AS.DeviceView.Properties.Resources.show_product_16x16;
            this.barCheckItemInformation.ImageOptions.ImageIndex = ((int)(resources.GetObject("barCheckItemInformation.ImageOptions.ImageIndex")));
            this.barCheckItemInformation.ImageOptions.LargeImage = global::Obledex.Diagram.AS.DeviceView.Properties.Resources.show_product_16x16;
            this.barCheckItemInformation.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barCheckItemInformation.ImageOptions.LargeImageIndex")));
            this.barCheckItemInformation.ItemShortcut = new global::DevExpress.XtraBars.BarShortcut(global::System.Windows.Forms.Keys.Control | global::System.Windows.Forms.Keys.F12);
            this.barCheckItemInformation.Name = "barCheckItemInformation";
            this.barCheckItemInformation.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemDeviceInformation_ItemClick);
            // 
            // barButtonRearrange
            // 
            resources.ApplyResources(this.barButtonRearrange, "barButtonRearrange");
            this.barButtonRearrange.Id = 18;
            this.barButtonRearrange.ImageOptions.Image = global::Obledex.Diagram.AS.DeviceView.Properties.Resources.refresh_16x16;
            this.barButtonRearrange.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonRearrange.ImageOptions.ImageIndex")));
            this.barButtonRearrange.ImageOptions.LargeImage = global::Obledex.Diagram.AS.DeviceView.Properties.Resources.refresh_16x16;
            this.barButtonRearrange.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonRearrange.ImageOptions.LargeImageIndex")));
            this.barButtonRearrange.ItemShortcut = new global::DevExpress.XtraBars.BarShortcut(global::System.Windows.Forms.Keys.Control | global::System.Windows.Forms.Keys.Q);
            this.barButtonRearrange.Name = "barButtonRearrange";
            this.barButtonRearrange.ShowItemShortcut = global::DevExpress.Utils.DefaultBoolean.True;
            this.barButtonRearrange.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonRearrange_ItemClick);
            // 
            // barButtonItem_Run
            // 
            resources.ApplyResources(this.barButtonItem_Run, "barButtonItem_Run");
            this.barButtonItem_Run.Id = 42;
            this.barButtonItem_Run.ImageOptions.Image = global::Obledex.Diagram.AS.DeviceView.Properties.Resources.checkbox_16x16;
            this.barButtonItem_Run.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem_Run.ImageOptions.ImageIndex")));
            this.barButtonItem_Run.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem_Run.ImageOptions.LargeImageIndex")));
            this.barButtonItem_Run.Name = "barButtonItem_Run";
            this.barButtonItem_Run.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Run_ItemClick);
            // 
            // barButtonItem_Stop
            // 
            resources.ApplyResources(this.barButtonItem_Stop, "barButtonItem_Stop");
            this.barButtonItem_Stop.Id = 43;
            this.barButtonItem_Stop.ImageOptions.Image = global::Obledex.Diagram.AS.DeviceView.Properties.Resources.close_16x16;
            this.barButtonItem_Stop.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem_Stop.ImageOptions.ImageIndex")));
            this.barButtonItem_Stop.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem_Stop.ImageOptions.LargeImageIndex")));
            this.barButtonItem_Stop.Name = "barButtonItem_Stop";
            this.barButtonItem_Stop.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Stop_ItemClick);
            // 
            // barButtonItem_ModuleState
            // 
            resources.ApplyResources(this.barButtonItem_ModuleState, "barButtonItem_ModuleState");
            this.barButtonItem_ModuleState.Id = 44;
            this.barButtonItem_ModuleState.ImageOptions.Image = global::Obledex.Diagram.AS.DeviceView.Properties.Resources.report_16x16;
            this.barButtonItem_ModuleState.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem_ModuleState.ImageOptions.ImageIndex")));
            this.barButtonItem_ModuleState.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem_ModuleState.ImageOptions.LargeImageIndex")));
            this.barButtonItem_ModuleState.Name = "barButtonItem_ModuleState";
            this.barButtonItem_ModuleState.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_ModuleState_ItemClick);
            // 
            // barButtonItem_Diagnosis
            // 
            resources.ApplyResources(this.barButtonItem_Diagnosis, "barButtonItem_Diagnosis");
            this.barButtonItem_Diagnosis.Id = 45;
            this.barButtonItem_Diagnosis.ImageOptions.Image = global::Obledex.Diagram.AS.DeviceView.Properties.Resources.parameters_16x16;
            this.barButtonItem_Diagnosis.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem_Diagnosis.ImageOptions.ImageIndex")));
            this.barButtonItem_Diagnosis.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem_Diagnosis.ImageOptions.LargeImageIndex")));
            this.barButtonItem_Diagnosis.Name = "barButtonItem_Diagnosis";
            this.barButtonItem_Diagnosis.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Diagnosis_ItemClick);
            // 
            // barButtonItem_ShowTagPage
            // 
            resources.ApplyResources(this.barButtonItem_ShowTagPage, "barButtonItem_ShowTagPage");
            this.barButtonItem_ShowTagPage.Id = 60;
            this.barButtonItem_ShowTagPage.ImageOptions.Image = global::Obledex.Diagram.AS.DeviceView.Properties.Resources.PanelRight_16x16;
            this.barButtonItem_ShowTagPage.Name = "barButtonItem_ShowTagPage";
            this.barButtonItem_ShowTagPage.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barButtonItem_ShowTagPage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_ShowTagPage_ItemClick);
            // 
            // barZoom
            // 
            this.barZoom.BarName = "Zoom In / Zoom Out";
            this.barZoom.CanDockStyle = global::DevExpress.XtraBars.BarCanDockStyle.Top;
            this.barZoom.DockCol = 1;
            this.barZoom.DockRow = 0;
            this.barZoom.DockStyle = global::DevExpress.XtraBars.BarDockStyle.Top;
            this.barZoom.FloatLocation = new global::System.Drawing.Point(1266, 185);
            this.barZoom.LinksPersistInfo.AddRange(new global::DevExpress.XtraBars.LinkPersistInfo[] {
            new global::DevExpress.XtraBars.LinkPersistInfo(global::DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonRelayout, global::DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemZoomOut),
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemZoomIn),
            new global::DevExpress.XtraBars.LinkPersistInfo(global::DevExpress.XtraBars.BarLinkUserDefines.Width, this.barEditItemComboZoom, "", false, true, true, 71)});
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
            this.barButtonRelayout.ImageOptions.Image = global::Obledex.Diagram.AS.DeviceView.Properties.Resources.Zoom100_16x16;
            this.barButtonRelayout.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonRelayout.ImageOptions.ImageIndex")));
            this.barButtonRelayout.ImageOptions.LargeImage = global::Obledex.Diagram.AS.DeviceView.Properties.Resources.Zoom100_16x16;
            this.barButtonRelayout.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonRelayout.ImageOptions.LargeImageIndex")));
            this.barButtonRelayout.Name = "barButtonRelayout";
            // 
            // barButtonItemZoomOut
            // 
            this.barButtonItemZoomOut.Alignment = global::DevExpress.XtraBars.BarItemLinkAlignment.Right;
            resources.ApplyResources(this.barButtonItemZoomOut, "barButtonItemZoomOut");
            this.barButtonItemZoomOut.Id = 36;
            this.barButtonItemZoomOut.ImageOptions.Image = global::Obledex.Diagram.AS.DeviceView.Properties.Resources.zoomout_16x16;
            this.barButtonItemZoomOut.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItemZoomOut.ImageOptions.ImageIndex")));
            this.barButtonItemZoomOut.ImageOptions.LargeImage = global::Obledex.Diagram.AS.DeviceView.Properties.Resources.zoomout_16x16;
            this.barButtonItemZoomOut.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItemZoomOut.ImageOptions.LargeImageIndex")));
            this.barButtonItemZoomOut.Name = "barButtonItemZoomOut";
            // 
            // barButtonItemZoomIn
            // 
            this.barButtonItemZoomIn.Alignment = global::DevExpress.XtraBars.BarItemLinkAlignment.Right;
            resources.ApplyResources(this.barButtonItemZoomIn, "barButtonItemZoomIn");
            this.barButtonItemZoomIn.Id = 35;
            this.barButtonItemZoomIn.ImageOptions.Image = global::Obledex.Diagram.AS.DeviceView.Properties.Resources.zoomin_16x16;
            this.barButtonItemZoomIn.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItemZoomIn.ImageOptions.ImageIndex")));
            this.barButtonItemZoomIn.ImageOptions.LargeImage = global::Obledex.Diagram.AS.DeviceView.Properties.Resources.zoomin_16x16;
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
            this.repositoryItemComboBoxZoom.Buttons.AddRange(new global::DevExpress.XtraEditors.Controls.EditorButton[] {
            new global::DevExpress.XtraEditors.Controls.EditorButton(((global::DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBoxZoom.Buttons"))))});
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
            this.repositoryItemComboBoxZoom.TextEditStyle = global::DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // bar1
            // 
            this.bar1.BarName = "Custom 4";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 1;
            this.bar1.DockStyle = global::DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new global::DevExpress.XtraBars.LinkPersistInfo[] {
            new global::DevExpress.XtraBars.LinkPersistInfo(global::DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barEditItemRemark, global::DevExpress.XtraBars.BarItemPaintStyle.Caption)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DisableCustomization = true;
            this.bar1.OptionsBar.DrawDragBorder = false;
            resources.ApplyResources(this.bar1, "bar1");
            // 
            // barEditItemRemark
            // 
            this.barEditItemRemark.Alignment = global::DevExpress.XtraBars.BarItemLinkAlignment.Right;
            resources.ApplyResources(this.barEditItemRemark, "barEditItemRemark");
            this.barEditItemRemark.Edit = this.repositoryItemButtonEdit1;
            this.barEditItemRemark.Id = 47;
            this.barEditItemRemark.ImageOptions.ImageIndex = ((int)(resources.GetObject("barEditItemRemark.ImageOptions.ImageIndex")));
            this.barEditItemRemark.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barEditItemRemark.ImageOptions.LargeImageIndex")));
            this.barEditItemRemark.Name = "barEditItemRemark";
            this.barEditItemRemark.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarEditItem2_ItemClick);
            // 
            // repositoryItemButtonEdit1
            // 
            resources.ApplyResources(this.repositoryItemButtonEdit1, "repositoryItemButtonEdit1");
            this.repositoryItemButtonEdit1.Buttons.AddRange(new global::DevExpress.XtraEditors.Controls.EditorButton[] {
            new global::DevExpress.XtraEditors.Controls.EditorButton()});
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
            this.barSubItemReplace.LinksPersistInfo.AddRange(new global::DevExpress.XtraBars.LinkPersistInfo[] {
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barButtonSameType),
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barButtonAllType)});
            this.barSubItemReplace.Name = "barSubItemReplace";
            // 
            // barButtonSameType
            // 
            resources.ApplyResources(this.barButtonSameType, "barButtonSameType");
            this.barButtonSameType.Id = 8;
            this.barButtonSameType.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonSameType.ImageOptions.ImageIndex")));
            this.barButtonSameType.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonSameType.ImageOptions.LargeImageIndex")));
            this.barButtonSameType.Name = "barButtonSameType";
            this.barButtonSameType.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonSameType_ItemClick);
            // 
            // barButtonAllType
            // 
            resources.ApplyResources(this.barButtonAllType, "barButtonAllType");
            this.barButtonAllType.Id = 9;
            this.barButtonAllType.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonAllType.ImageOptions.ImageIndex")));
            this.barButtonAllType.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonAllType.ImageOptions.LargeImageIndex")));
            this.barButtonAllType.Name = "barButtonAllType";
            this.barButtonAllType.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonAllType_ItemClick);
            // 
            // barButtonItemCut
            // 
            resources.ApplyResources(this.barButtonItemCut, "barButtonItemCut");
            this.barButtonItemCut.Id = 10;
            this.barButtonItemCut.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItemCut.ImageOptions.ImageIndex")));
            this.barButtonItemCut.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItemCut.ImageOptions.LargeImageIndex")));
            this.barButtonItemCut.Name = "barButtonItemCut";
            this.barButtonItemCut.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemCut_ItemClick);
            // 
            // barButtonItemCopy
            // 
            resources.ApplyResources(this.barButtonItemCopy, "barButtonItemCopy");
            this.barButtonItemCopy.Id = 11;
            this.barButtonItemCopy.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItemCopy.ImageOptions.ImageIndex")));
            this.barButtonItemCopy.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItemCopy.ImageOptions.LargeImageIndex")));
            this.barButtonItemCopy.Name = "barButtonItemCopy";
            this.barButtonItemCopy.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemCopy_ItemClick);
            // 
            // barButtonItemPaste
            // 
            resources.ApplyResources(this.barButtonItemPaste, "barButtonItemPaste");
            this.barButtonItemPaste.Id = 12;
            this.barButtonItemPaste.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItemPaste.ImageOptions.ImageIndex")));
            this.barButtonItemPaste.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItemPaste.ImageOptions.LargeImageIndex")));
            this.barButtonItemPaste.Name = "barButtonItemPaste";
            this.barButtonItemPaste.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemPaste_ItemClick);
            // 
            // barButtonItemDelete
            // 
            resources.ApplyResources(this.barButtonItemDelete, "barButtonItemDelete");
            this.barButtonItemDelete.Id = 13;
            this.barButtonItemDelete.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItemDelete.ImageOptions.ImageIndex")));
            this.barButtonItemDelete.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItemDelete.ImageOptions.LargeImageIndex")));
            this.barButtonItemDelete.Name = "barButtonItemDelete";
            this.barButtonItemDelete.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemDelete_ItemClick);
            // 
            // barButtonItemAdd
            // 
            resources.ApplyResources(this.barButtonItemAdd, "barButtonItemAdd");
            this.barButtonItemAdd.Id = 16;
            this.barButtonItemAdd.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItemAdd.ImageOptions.ImageIndex")));
            this.barButtonItemAdd.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItemAdd.ImageOptions.LargeImageIndex")));
            this.barButtonItemAdd.Name = "barButtonItemAdd";
            this.barButtonItemAdd.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemAdd_ItemClick);
            // 
            // barButtonItemRun
            // 
            resources.ApplyResources(this.barButtonItemRun, "barButtonItemRun");
            this.barButtonItemRun.Id = 19;
            this.barButtonItemRun.ImageOptions.Image = global::Obledex.Diagram.AS.DeviceView.Properties.Resources.checkbox_16x16;
            this.barButtonItemRun.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItemRun.ImageOptions.ImageIndex")));
            this.barButtonItemRun.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItemRun.ImageOptions.LargeImageIndex")));
            this.barButtonItemRun.Name = "barButtonItemRun";
            this.barButtonItemRun.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemRun_ItemClick);
            // 
            // barButtonItemStop
            // 
            resources.ApplyResources(this.barButtonItemStop, "barButtonItemStop");
            this.barButtonItemStop.Id = 20;
            this.barButtonItemStop.ImageOptions.Image = global::Obledex.Diagram.AS.DeviceView.Properties.Resources.close_16x16;
            this.barButtonItemStop.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItemStop.ImageOptions.ImageIndex")));
            this.barButtonItemStop.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItemStop.ImageOptions.LargeImageIndex")));
            this.barButtonItemStop.Name = "barButtonItemStop";
            this.barButtonItemStop.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemStop_ItemClick);
            // 
            // barButtonItemModuleState
            // 
            resources.ApplyResources(this.barButtonItemModuleState, "barButtonItemModuleState");
            this.barButtonItemModuleState.Id = 21;
            this.barButtonItemModuleState.ImageOptions.Image = global::Obledex.Diagram.AS.DeviceView.Properties.Resources.report_16x16;
            this.barButtonItemModuleState.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItemModuleState.ImageOptions.ImageIndex")));
            this.barButtonItemModuleState.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItemModuleState.ImageOptions.LargeImageIndex")));
            this.barButtonItemModuleState.Name = "barButtonItemModuleState";
            this.barButtonItemModuleState.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemModuleState_ItemClick);
            // 
            // barButtonItemDiagnosis
            // 
            resources.ApplyResources(this.barButtonItemDiagnosis, "barButtonItemDiagnosis");
            this.barButtonItemDiagnosis.Id = 22;
            this.barButtonItemDiagnosis.ImageOptions.Image = global::Obledex.Diagram.AS.DeviceView.Properties.Resources.parameters_16x16;
            this.barButtonItemDiagnosis.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItemDiagnosis.ImageOptions.ImageIndex")));
            this.barButtonItemDiagnosis.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItemDiagnosis.ImageOptions.LargeImageIndex")));
            this.barButtonItemDiagnosis.Name = "barButtonItemDiagnosis";
            this.barButtonItemDiagnosis.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemDiagnosis_ItemClick);
            // 
            // barButtonItemCommunicationSoftware
            // 
            resources.ApplyResources(this.barButtonItemCommunicationSoftware, "barButtonItemCommunicationSoftware");
            this.barButtonItemCommunicationSoftware.Id = 25;
            this.barButtonItemCommunicationSoftware.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItemCommunicationSoftware.ImageOptions.ImageIndex")));
            this.barButtonItemCommunicationSoftware.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItemCommunicationSoftware.ImageOptions.LargeImageIndex")));
            this.barButtonItemCommunicationSoftware.LinksPersistInfo.AddRange(new global::DevExpress.XtraBars.LinkPersistInfo[] {
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Canopen),
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_CanopenFcopm),
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Dcisoft),
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_DeviceNet),
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Eip),
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_LcWizard),
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Scmsoft),
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_Ecat)});
            this.barButtonItemCommunicationSoftware.Name = "barButtonItemCommunicationSoftware";
            // 
            // barButtonItem_Canopen
            // 
            resources.ApplyResources(this.barButtonItem_Canopen, "barButtonItem_Canopen");
            this.barButtonItem_Canopen.Id = 27;
            this.barButtonItem_Canopen.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem_Canopen.ImageOptions.ImageIndex")));
            this.barButtonItem_Canopen.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem_Canopen.ImageOptions.LargeImageIndex")));
            this.barButtonItem_Canopen.Name = "barButtonItem_Canopen";
            this.barButtonItem_Canopen.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Canopen_ItemClick);
            // 
            // barButtonItem_CanopenFcopm
            // 
            resources.ApplyResources(this.barButtonItem_CanopenFcopm, "barButtonItem_CanopenFcopm");
            this.barButtonItem_CanopenFcopm.Id = 52;
            this.barButtonItem_CanopenFcopm.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem_CanopenFcopm.ImageOptions.ImageIndex")));
            this.barButtonItem_CanopenFcopm.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem_CanopenFcopm.ImageOptions.LargeImageIndex")));
            this.barButtonItem_CanopenFcopm.Name = "barButtonItem_CanopenFcopm";
            this.barButtonItem_CanopenFcopm.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Canopen_ItemClick);
            // 
            // barButtonItem_Dcisoft
            // 
            resources.ApplyResources(this.barButtonItem_Dcisoft, "barButtonItem_Dcisoft");
            this.barButtonItem_Dcisoft.Id = 33;
            this.barButtonItem_Dcisoft.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem_Dcisoft.ImageOptions.ImageIndex")));
            this.barButtonItem_Dcisoft.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem_Dcisoft.ImageOptions.LargeImageIndex")));
            this.barButtonItem_Dcisoft.Name = "barButtonItem_Dcisoft";
            this.barButtonItem_Dcisoft.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Dcisoft_ItemClick);
            // 
            // barButtonItem_DeviceNet
            // 
            resources.ApplyResources(this.barButtonItem_DeviceNet, "barButtonItem_DeviceNet");
            this.barButtonItem_DeviceNet.Id = 30;
            this.barButtonItem_DeviceNet.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem_DeviceNet.ImageOptions.ImageIndex")));
            this.barButtonItem_DeviceNet.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem_DeviceNet.ImageOptions.LargeImageIndex")));
            this.barButtonItem_DeviceNet.Name = "barButtonItem_DeviceNet";
            this.barButtonItem_DeviceNet.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_DeviceNet_ItemClick);
            // 
            // barButtonItem_Eip
            // 
            resources.ApplyResources(this.barButtonItem_Eip, "barButtonItem_Eip");
            this.barButtonItem_Eip.Id = 29;
            this.barButtonItem_Eip.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem_Eip.ImageOptions.ImageIndex")));
            this.barButtonItem_Eip.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem_Eip.ImageOptions.LargeImageIndex")));
            this.barButtonItem_Eip.Name = "barButtonItem_Eip";
            this.barButtonItem_Eip.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Eip_ItemClick);
            // 
            // barButtonItem_LcWizard
            // 
            resources.ApplyResources(this.barButtonItem_LcWizard, "barButtonItem_LcWizard");
            this.barButtonItem_LcWizard.Id = 48;
            this.barButtonItem_LcWizard.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem_LcWizard.ImageOptions.ImageIndex")));
            this.barButtonItem_LcWizard.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem_LcWizard.ImageOptions.LargeImageIndex")));
            this.barButtonItem_LcWizard.Name = "barButtonItem_LcWizard";
            this.barButtonItem_LcWizard.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_LcWizard_ItemClick);
            // 
            // barButtonItem_Scmsoft
            // 
            resources.ApplyResources(this.barButtonItem_Scmsoft, "barButtonItem_Scmsoft");
            this.barButtonItem_Scmsoft.Id = 26;
            this.barButtonItem_Scmsoft.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem_Scmsoft.ImageOptions.ImageIndex")));
            this.barButtonItem_Scmsoft.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem_Scmsoft.ImageOptions.LargeImageIndex")));
            this.barButtonItem_Scmsoft.Name = "barButtonItem_Scmsoft";
            this.barButtonItem_Scmsoft.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Scmsoft_ItemClick);
            // 
            // barButtonItem_Ecat
            // 
            resources.ApplyResources(this.barButtonItem_Ecat, "barButtonItem_Ecat");
            this.barButtonItem_Ecat.Id = 62;
            this.barButtonItem_Ecat.Name = "barButtonItem_Ecat";
            this.barButtonItem_Ecat.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Ecat_ItemClick);
            // 
            // barButtonItemEnable
            // 
            resources.ApplyResources(this.barButtonItemEnable, "barButtonItemEnable");
            this.barButtonItemEnable.Id = 49;
            this.barButtonItemEnable.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItemEnable.ImageOptions.ImageIndex")));
            this.barButtonItemEnable.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItemEnable.ImageOptions.LargeImageIndex")));
            this.barButtonItemEnable.Name = "barButtonItemEnable";
            // 
            // barCheckItemEnable
            // 
            resources.ApplyResources(this.barCheckItemEnable, "barCheckItemEnable");
            this.barCheckItemEnable.Id = 50;
            this.barCheckItemEnable.ImageOptions.ImageIndex = ((int)(resources.GetObject("barCheckItemEnable.ImageOptions.ImageIndex")));
            this.barCheckItemEnable.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barCheckItemEnable.ImageOptions.LargeImageIndex")));
            this.barCheckItemEnable.Name = "barCheckItemEnable";
            this.barCheckItemEnable.Visibility = global::DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // barButtonItemSetCanWorkingMode
            // 
            resources.ApplyResources(this.barButtonItemSetCanWorkingMode, "barButtonItemSetCanWorkingMode");
            this.barButtonItemSetCanWorkingMode.Id = 55;
            this.barButtonItemSetCanWorkingMode.Name = "barButtonItemSetCanWorkingMode";
            this.barButtonItemSetCanWorkingMode.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarEditItemSetCanWorkingMode_ItemClick);
            // 
            // barSubItemHardwareConfiguration
            // 
            resources.ApplyResources(this.barSubItemHardwareConfiguration, "barSubItemHardwareConfiguration");
            this.barSubItemHardwareConfiguration.Id = 56;
            this.barSubItemHardwareConfiguration.LinksPersistInfo.AddRange(new global::DevExpress.XtraBars.LinkPersistInfo[] {
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemGeneral),
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemDataExchange),
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemASFFTP01),
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemDiagnosis)});
            this.barSubItemHardwareConfiguration.Name = "barSubItemHardwareConfiguration";
            // 
            // barButtonItemGeneral
            // 
            resources.ApplyResources(this.barButtonItemGeneral, "barButtonItemGeneral");
            this.barButtonItemGeneral.Id = 57;
            this.barButtonItemGeneral.Name = "barButtonItemGeneral";
            this.barButtonItemGeneral.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemGeneral_ItemClick);
            // 
            // barButtonItemDataExchange
            // 
            resources.ApplyResources(this.barButtonItemDataExchange, "barButtonItemDataExchange");
            this.barButtonItemDataExchange.Id = 58;
            this.barButtonItemDataExchange.Name = "barButtonItemDataExchange";
            this.barButtonItemDataExchange.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemDataExchange_ItemClick);
            // 
            // barButtonItemASFFTP01
            // 
            resources.ApplyResources(this.barButtonItemASFFTP01, "barButtonItemASFFTP01");
            this.barButtonItemASFFTP01.Id = 61;
            this.barButtonItemASFFTP01.Name = "barButtonItemASFFTP01";
            this.barButtonItemASFFTP01.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemASFFTP01_ItemClick);
            // 
            // barButtonItemIOLink
            // 
            resources.ApplyResources(this.barButtonItemIOLink, "barButtonItemIOLink");
            this.barButtonItemIOLink.Id = 59;
            this.barButtonItemIOLink.ImageOptions.Image = global::Obledex.Diagram.AS.DeviceView.Properties.Resources.ioLink_16x16;
            this.barButtonItemIOLink.Name = "barButtonItemIOLink";
            this.barButtonItemIOLink.ItemClick += new global::DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemIOLink_ItemClick);
            // 
            // repositoryItemSpinEdit1
            // 
            resources.ApplyResources(this.repositoryItemSpinEdit1, "repositoryItemSpinEdit1");
            this.repositoryItemSpinEdit1.Buttons.AddRange(new global::DevExpress.XtraEditors.Controls.EditorButton[] {
            new global::DevExpress.XtraEditors.Controls.EditorButton(((global::DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemSpinEdit1.Buttons"))))});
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
            this.repositoryItemComboBox3.Buttons.AddRange(new global::DevExpress.XtraEditors.Controls.EditorButton[] {
            new global::DevExpress.XtraEditors.Controls.EditorButton(((global::DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBox3.Buttons"))))});
            this.repositoryItemComboBox3.Name = "repositoryItemComboBox3";
            // 
            // repositoryItemMemoEdit1
            // 
            this.repositoryItemMemoEdit1.Name = "repositoryItemMemoEdit1";
            // 
            // popupMenu
            // 
            this.popupMenu.LinksPersistInfo.AddRange(new global::DevExpress.XtraBars.LinkPersistInfo[] {
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemCommunicationSoftware, true),
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barSubItemHardwareConfiguration),
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemIOLink),
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemAdd, true),
            new global::DevExpress.XtraBars.LinkPersistInfo(global::DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItemCut, global::DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemCopy),
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemPaste),
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemDelete),
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barSubItemReplace),
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemRun),
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemStop),
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemModuleState),
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemEnable),
            new global::DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemSetCanWorkingMode)});
            this.popupMenu.Manager = this.barManager;
            this.popupMenu.Name = "popupMenu";
            // 
            // UserControl_AS_DeviceView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "UserControl_AS_DeviceView";
            this.toolTipController1.SetToolTipIconType(this, ((global::DevExpress.Utils.ToolTipIconType)(resources.GetObject("$this.ToolTipIconType"))));
            this.Load += new global::System.EventHandler(this.UserControl_AS_DeviceView_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.splitContainer1).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.diagramControl).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.barManager).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.repositoryItemComboBox1).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.repositoryItemComboBoxZoom).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.repositoryItemButtonEdit1).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.repositoryItemSpinEdit1).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.repositoryItemTextEdit1).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.repositoryItemComboBox3).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.repositoryItemMemoEdit1).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.popupMenu).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
