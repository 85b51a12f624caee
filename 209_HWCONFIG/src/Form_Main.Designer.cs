namespace HWCONFIG
{
    partial class Form_Main
    {

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraSplashScreen.SplashScreenManager splashScreenManager1 = new DevExpress.XtraSplashScreen.SplashScreenManager(this, null, true, true);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Main));
            DevExpress.XtraBars.Ribbon.GalleryItemGroup galleryItemGroup1 = new DevExpress.XtraBars.Ribbon.GalleryItemGroup();
            DevExpress.XtraBars.Ribbon.GalleryItem galleryItem1 = new DevExpress.XtraBars.Ribbon.GalleryItem();
            this.dockManager = new SolsaVel.Common.CustomUI.MyDockManager(this.components);
            this.hideContainerBottom = new DevExpress.XtraBars.Docking.AutoHideContainer();
            this.outputMessagePanel = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanel4_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barButtonNewFile = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonSaveFile = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonSaveAsFile = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonExit = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonPrint = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonUndo = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonRedo = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonCut = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonCopy = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonPaste = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonDelete = new DevExpress.XtraBars.BarButtonItem();
            this.barCheckProjectTree = new DevExpress.XtraBars.BarCheckItem();
            this.barCheckProductList = new DevExpress.XtraBars.BarCheckItem();
            this.barCheckEditWindow = new DevExpress.XtraBars.BarCheckItem();
            this.barButtonScanNW = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonCheck = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonUploader = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonDownloader = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonCommSetting = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonDevManager = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonAbout = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonRevisionHistory = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonPOList = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonEnvironmentSetting = new DevExpress.XtraBars.BarButtonItem();
            this.projectTreePanel = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanel1_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.documentManager = new DevExpress.XtraBars.Docking2010.DocumentManager(this.components);
            this.tabbedView1 = new DevExpress.XtraBars.Docking2010.Views.Tabbed.TabbedView(this.components);
            this.ribbonControlMain = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem2 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem3 = new DevExpress.XtraBars.BarButtonItem();
            this.ribbonGalleryBarItem1 = new DevExpress.XtraBars.RibbonGalleryBarItem();
            this.ribbonGalleryBarItem2 = new DevExpress.XtraBars.RibbonGalleryBarItem();
            this.barButtonItem4 = new DevExpress.XtraBars.BarButtonItem();
            this.ribbonGalleryBarItemPaste = new DevExpress.XtraBars.RibbonGalleryBarItem();
            this.barRibbonButtonPaste = new DevExpress.XtraBars.BarButtonItem();
            this.ribbonGalleryBarItem3 = new DevExpress.XtraBars.RibbonGalleryBarItem();
            this.barCheckItemOnlineMode = new DevExpress.XtraBars.BarCheckItem();
            this.barButtonItem9 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem10 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonGroup1 = new DevExpress.XtraBars.BarButtonGroup();
            this.barStatusButtonItemCommunication = new DevExpress.XtraBars.BarButtonItem();
            this.barStaticItemCommuncation = new DevExpress.XtraBars.BarStaticItem();
            this.barStatusButtonCommSetting = new DevExpress.XtraBars.BarButtonItem();
            this.barHeaderItemIsOnline = new DevExpress.XtraBars.BarHeaderItem();
            this.barButtonAddDevice = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemResetLayout = new DevExpress.XtraBars.BarButtonItem();
            this.barCheckItemOutputWindow = new DevExpress.XtraBars.BarCheckItem();
            this.barButtonUpdate = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem6 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemOpen = new DevExpress.XtraBars.BarButtonItem();
            this.barLinkContainerItemHelp = new DevExpress.XtraBars.BarLinkContainerItem();
            this.barButtonItemUserManual = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemDeviceManual = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonHelp = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonDHCPServer = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonIPManager = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonPingTestTool = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_eniDownload = new DevExpress.XtraBars.BarButtonItem();
            this.ribbonPageCommon = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.ribbonPageGroupCommonSave = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroupCommonEdit = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroupCommonDelete = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroupCommonCommunication = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroupCommonOnline = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageFile = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.ribbonPageGroupFile1 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroupFile2 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroupFile3 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroupFile4 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroupFile5 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageEdit = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.ribbonPageGroupEdit1 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroupEdit2 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageView = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.ribbonPageGroupView2 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroupView3 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageCommunication = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.ribbonPageGroupCommunication1 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroupCommunication2 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroupCommunication3 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageTool = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.ribbonPageGroupTool1 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroupTool2 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroupTool3 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroup1 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroup_Develop = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageHelp = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.ribbonPageGroupHelp1 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroupHelp2 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonStatusBarMain = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.barSubItem1 = new DevExpress.XtraBars.BarSubItem();
            ((System.ComponentModel.ISupportInitialize)(this.dockManager)).BeginInit();
            this.hideContainerBottom.SuspendLayout();
            this.outputMessagePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            this.projectTreePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.documentManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabbedView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonControlMain)).BeginInit();
            this.SuspendLayout();
            // 
            // splashScreenManager1
            // 
            splashScreenManager1.ClosingDelay = 500;
            // 
            // dockManager
            // 
            this.dockManager.AutoHideContainers.AddRange(new DevExpress.XtraBars.Docking.AutoHideContainer[] {
            this.hideContainerBottom});
            this.dockManager.DockingOptions.HidePanelsImmediately = DevExpress.XtraBars.Docking.Helpers.HidePanelsImmediatelyMode.Never;
            this.dockManager.Form = this;
            this.dockManager.MenuManager = this.barManager;
            this.dockManager.RootPanels.AddRange(new DevExpress.XtraBars.Docking.DockPanel[] {
            this.projectTreePanel});
            this.dockManager.TopZIndexControls.AddRange(new string[] {
            "DevExpress.XtraBars.BarDockControl",
            "DevExpress.XtraBars.StandaloneBarDockControl",
            "System.Windows.Forms.StatusBar",
            "System.Windows.Forms.MenuStrip",
            "System.Windows.Forms.StatusStrip",
            "DevExpress.XtraBars.Ribbon.RibbonStatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonControl",
            "DevExpress.XtraBars.Navigation.OfficeNavigationBar",
            "DevExpress.XtraBars.Navigation.TileNavPane"});
            this.dockManager.Collapsing += new DevExpress.XtraBars.Docking.DockPanelEventHandler(this.DockManager_Collapsing);
            // 
            // hideContainerBottom
            // 
            this.hideContainerBottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.hideContainerBottom.Controls.Add(this.outputMessagePanel);
            resources.ApplyResources(this.hideContainerBottom, "hideContainerBottom");
            this.hideContainerBottom.Name = "hideContainerBottom";
            // 
            // outputMessagePanel
            // 
            this.outputMessagePanel.Controls.Add(this.dockPanel4_Container);
            this.outputMessagePanel.Dock = DevExpress.XtraBars.Docking.DockingStyle.Bottom;
            this.outputMessagePanel.FloatVertical = true;
            this.outputMessagePanel.ID = new System.Guid("96294033-e853-4d98-8751-2e61a6e64035");
            resources.ApplyResources(this.outputMessagePanel, "outputMessagePanel");
            this.outputMessagePanel.Name = "outputMessagePanel";
            this.outputMessagePanel.Options.AllowDockAsTabbedDocument = false;
            this.outputMessagePanel.Options.AllowDockFill = false;
            this.outputMessagePanel.Options.AllowDockLeft = false;
            this.outputMessagePanel.Options.AllowDockRight = false;
            this.outputMessagePanel.Options.AllowDockTop = false;
            this.outputMessagePanel.OriginalSize = new System.Drawing.Size(200, 200);
            this.outputMessagePanel.SavedDock = DevExpress.XtraBars.Docking.DockingStyle.Bottom;
            this.outputMessagePanel.SavedIndex = 0;
            this.outputMessagePanel.Visibility = DevExpress.XtraBars.Docking.DockVisibility.AutoHide;
            // 
            // dockPanel4_Container
            // 
            resources.ApplyResources(this.dockPanel4_Container, "dockPanel4_Container");
            this.dockPanel4_Container.Name = "dockPanel4_Container";
            // 
            // barManager
            // 
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.DockManager = this.dockManager;
            this.barManager.Form = this;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonNewFile,
            this.barButtonSaveFile,
            this.barButtonSaveAsFile,
            this.barButtonExit,
            this.barButtonPrint,
            this.barButtonUndo,
            this.barButtonRedo,
            this.barButtonCut,
            this.barButtonCopy,
            this.barButtonPaste,
            this.barButtonDelete,
            this.barCheckProjectTree,
            this.barCheckProductList,
            this.barCheckEditWindow,
            this.barButtonScanNW,
            this.barButtonCheck,
            this.barButtonUploader,
            this.barButtonDownloader,
            this.barButtonCommSetting,
            this.barButtonDevManager,
            this.barButtonAbout,
            this.barButtonRevisionHistory,
            this.barButtonPOList,
            this.barButtonEnvironmentSetting});
            this.barManager.MaxItemId = 44;
            this.barManager.ShortcutItemClick += new DevExpress.XtraBars.ShortcutItemClickEventHandler(this.BarManager_ShortcutItemClick);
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
            // barButtonNewFile
            // 
            resources.ApplyResources(this.barButtonNewFile, "barButtonNewFile");
            this.barButtonNewFile.Id = 4;
            this.barButtonNewFile.ImageOptions.Image = global::HWCONFIG.Properties.Resources.new_32x32;
            this.barButtonNewFile.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.new_32x32;
            this.barButtonNewFile.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N));
            this.barButtonNewFile.Name = "barButtonNewFile";
            this.barButtonNewFile.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonNewFile_ItemClick);
            // 
            // barButtonSaveFile
            // 
            resources.ApplyResources(this.barButtonSaveFile, "barButtonSaveFile");
            this.barButtonSaveFile.Id = 9;
            this.barButtonSaveFile.ImageOptions.Image = global::HWCONFIG.Properties.Resources.save_32x32;
            this.barButtonSaveFile.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.save_32x32;
            this.barButtonSaveFile.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S));
            this.barButtonSaveFile.Name = "barButtonSaveFile";
            this.barButtonSaveFile.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonSaveFile_ItemClick);
            // 
            // barButtonSaveAsFile
            // 
            resources.ApplyResources(this.barButtonSaveAsFile, "barButtonSaveAsFile");
            this.barButtonSaveAsFile.Id = 10;
            this.barButtonSaveAsFile.ImageOptions.Image = global::HWCONFIG.Properties.Resources.save_as_32x32;
            this.barButtonSaveAsFile.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.save_as_32x32;
            this.barButtonSaveAsFile.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Alt
                            | System.Windows.Forms.Keys.S));
            this.barButtonSaveAsFile.Name = "barButtonSaveAsFile";
            this.barButtonSaveAsFile.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonSaveAsFile_ItemClick);
            // 
            // barButtonExit
            // 
            resources.ApplyResources(this.barButtonExit, "barButtonExit");
            this.barButtonExit.Id = 11;
            this.barButtonExit.ImageOptions.Image = global::HWCONFIG.Properties.Resources.close_32x32;
            this.barButtonExit.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.close_32x32;
            this.barButtonExit.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.X | System.Windows.Forms.Keys.Alt));
            this.barButtonExit.Name = "barButtonExit";
            this.barButtonExit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonExit_ItemClick);
            // 
            // barButtonPrint
            // 
            resources.ApplyResources(this.barButtonPrint, "barButtonPrint");
            this.barButtonPrint.Id = 12;
            this.barButtonPrint.ImageOptions.Image = global::HWCONFIG.Properties.Resources.print_32x32;
            this.barButtonPrint.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.print_32x32;
            this.barButtonPrint.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P));
            this.barButtonPrint.Name = "barButtonPrint";
            this.barButtonPrint.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonPrint_ItemClick);
            // 
            // barButtonUndo
            // 
            resources.ApplyResources(this.barButtonUndo, "barButtonUndo");
            this.barButtonUndo.Enabled = false;
            this.barButtonUndo.Id = 13;
            this.barButtonUndo.ImageOptions.Image = global::HWCONFIG.Properties.Resources.undo_32x32;
            this.barButtonUndo.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.undo_32x32;
            this.barButtonUndo.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z));
            this.barButtonUndo.Name = "barButtonUndo";
            // 
            // barButtonRedo
            // 
            resources.ApplyResources(this.barButtonRedo, "barButtonRedo");
            this.barButtonRedo.Enabled = false;
            this.barButtonRedo.Id = 14;
            this.barButtonRedo.ImageOptions.Image = global::HWCONFIG.Properties.Resources.redo_32x32;
            this.barButtonRedo.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.redo_32x32;
            this.barButtonRedo.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Y));
            this.barButtonRedo.Name = "barButtonRedo";
            // 
            // barButtonCut
            // 
            resources.ApplyResources(this.barButtonCut, "barButtonCut");
            this.barButtonCut.Id = 15;
            this.barButtonCut.ImageOptions.Image = global::HWCONFIG.Properties.Resources.cut_32x32;
            this.barButtonCut.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.cut_32x32;
            this.barButtonCut.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X));
            this.barButtonCut.Name = "barButtonCut";
            this.barButtonCut.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonCut_ItemClick);
            // 
            // barButtonCopy
            // 
            resources.ApplyResources(this.barButtonCopy, "barButtonCopy");
            this.barButtonCopy.Id = 16;
            this.barButtonCopy.ImageOptions.Image = global::HWCONFIG.Properties.Resources.copy_32x32;
            this.barButtonCopy.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.copy_32x32;
            this.barButtonCopy.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C));
            this.barButtonCopy.Name = "barButtonCopy";
            this.barButtonCopy.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonCopy_ItemClick);
            // 
            // barButtonPaste
            // 
            resources.ApplyResources(this.barButtonPaste, "barButtonPaste");
            this.barButtonPaste.Enabled = false;
            this.barButtonPaste.Id = 17;
            this.barButtonPaste.ImageOptions.Image = global::HWCONFIG.Properties.Resources.paste_32x32;
            this.barButtonPaste.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.paste_32x32;
            this.barButtonPaste.Name = "barButtonPaste";
            this.barButtonPaste.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonPaste_ItemClick);
            // 
            // barButtonDelete
            // 
            resources.ApplyResources(this.barButtonDelete, "barButtonDelete");
            this.barButtonDelete.Id = 18;
            this.barButtonDelete.ImageOptions.Image = global::HWCONFIG.Properties.Resources.delete_32x32;
            this.barButtonDelete.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.delete_32x32;
            this.barButtonDelete.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.Delete);
            this.barButtonDelete.Name = "barButtonDelete";
            this.barButtonDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonDelete_ItemClick);
            // 
            // barCheckProjectTree
            // 
            this.barCheckProjectTree.BindableChecked = true;
            resources.ApplyResources(this.barCheckProjectTree, "barCheckProjectTree");
            this.barCheckProjectTree.Checked = true;
            this.barCheckProjectTree.CheckBoxVisibility = DevExpress.XtraBars.CheckBoxVisibility.BeforeText;
            this.barCheckProjectTree.Id = 20;
            this.barCheckProjectTree.ImageOptions.Image = global::HWCONFIG.Properties.Resources.align_vertical_left_32x32;
            this.barCheckProjectTree.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.align_vertical_left_32x32;
            this.barCheckProjectTree.Name = "barCheckProjectTree";
            this.barCheckProjectTree.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckProjectTree_CheckedChanged);
            // 
            // barCheckProductList
            // 
            this.barCheckProductList.BindableChecked = true;
            resources.ApplyResources(this.barCheckProductList, "barCheckProductList");
            this.barCheckProductList.Checked = true;
            this.barCheckProductList.CheckBoxVisibility = DevExpress.XtraBars.CheckBoxVisibility.BeforeText;
            this.barCheckProductList.Id = 21;
            this.barCheckProductList.ImageOptions.Image = global::HWCONFIG.Properties.Resources.align_vertical_right_32x32;
            this.barCheckProductList.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.align_vertical_right_32x32;
            this.barCheckProductList.Name = "barCheckProductList";
            // 
            // barCheckEditWindow
            // 
            this.barCheckEditWindow.BindableChecked = true;
            resources.ApplyResources(this.barCheckEditWindow, "barCheckEditWindow");
            this.barCheckEditWindow.Checked = true;
            this.barCheckEditWindow.CheckBoxVisibility = DevExpress.XtraBars.CheckBoxVisibility.BeforeText;
            this.barCheckEditWindow.Id = 22;
            this.barCheckEditWindow.ImageOptions.Image = global::HWCONFIG.Properties.Resources.align_horizontal_bottom_32x32;
            this.barCheckEditWindow.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.align_horizontal_bottom_32x32;
            this.barCheckEditWindow.Name = "barCheckEditWindow";
            // 
            // barButtonScanNW
            // 
            resources.ApplyResources(this.barButtonScanNW, "barButtonScanNW");
            this.barButtonScanNW.Id = 23;
            this.barButtonScanNW.ImageOptions.Image = global::HWCONFIG.Properties.Resources.scan_32x32;
            this.barButtonScanNW.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.scan_32x32;
            this.barButtonScanNW.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F7));
            this.barButtonScanNW.Name = "barButtonScanNW";
            this.barButtonScanNW.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonScanNW_ItemClick);
            // 
            // barButtonCheck
            // 
            resources.ApplyResources(this.barButtonCheck, "barButtonCheck");
            this.barButtonCheck.Id = 24;
            this.barButtonCheck.ImageOptions.Image = global::HWCONFIG.Properties.Resources.issue_32x32;
            this.barButtonCheck.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.issue_32x32;
            this.barButtonCheck.Name = "barButtonCheck";
            this.barButtonCheck.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // barButtonUploader
            // 
            resources.ApplyResources(this.barButtonUploader, "barButtonUploader");
            this.barButtonUploader.Id = 25;
            this.barButtonUploader.ImageOptions.Image = global::HWCONFIG.Properties.Resources.upload_32x32;
            this.barButtonUploader.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.upload_32x32;
            this.barButtonUploader.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F9));
            this.barButtonUploader.Name = "barButtonUploader";
            this.barButtonUploader.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonUploader_ItemClick);
            // 
            // barButtonDownloader
            // 
            resources.ApplyResources(this.barButtonDownloader, "barButtonDownloader");
            this.barButtonDownloader.Id = 26;
            this.barButtonDownloader.ImageOptions.Image = global::HWCONFIG.Properties.Resources.download_32x32;
            this.barButtonDownloader.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.download_32x32;
            this.barButtonDownloader.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F8));
            this.barButtonDownloader.Name = "barButtonDownloader";
            this.barButtonDownloader.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonDownloader_ItemClick);
            // 
            // barButtonCommSetting
            // 
            resources.ApplyResources(this.barButtonCommSetting, "barButtonCommSetting");
            this.barButtonCommSetting.Id = 28;
            this.barButtonCommSetting.ImageOptions.Image = global::HWCONFIG.Properties.Resources.properties_32x32;
            this.barButtonCommSetting.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.properties_32x32;
            this.barButtonCommSetting.Name = "barButtonCommSetting";
            this.barButtonCommSetting.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonCommSetting_ItemClick);
            // 
            // barButtonDevManager
            // 
            resources.ApplyResources(this.barButtonDevManager, "barButtonDevManager");
            this.barButtonDevManager.Id = 29;
            this.barButtonDevManager.ImageOptions.Image = global::HWCONFIG.Properties.Resources.database_32x32;
            this.barButtonDevManager.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.database_32x32;
            this.barButtonDevManager.Name = "barButtonDevManager";
            this.barButtonDevManager.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonDevManager_ItemClick);
            // 
            // barButtonAbout
            // 
            resources.ApplyResources(this.barButtonAbout, "barButtonAbout");
            this.barButtonAbout.Id = 35;
            this.barButtonAbout.ImageOptions.Image = global::HWCONFIG.Properties.Resources.about_32x32;
            this.barButtonAbout.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.about_32x32;
            this.barButtonAbout.Name = "barButtonAbout";
            this.barButtonAbout.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonAbout_ItemClick);
            // 
            // barButtonRevisionHistory
            // 
            resources.ApplyResources(this.barButtonRevisionHistory, "barButtonRevisionHistory");
            this.barButtonRevisionHistory.Id = 37;
            this.barButtonRevisionHistory.ImageOptions.Image = global::HWCONFIG.Properties.Resources.revision_history_32x32;
            this.barButtonRevisionHistory.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.revision_history_32x32;
            this.barButtonRevisionHistory.Name = "barButtonRevisionHistory";
            // 
            // barButtonPOList
            // 
            resources.ApplyResources(this.barButtonPOList, "barButtonPOList");
            this.barButtonPOList.Id = 38;
            this.barButtonPOList.ImageOptions.Image = global::HWCONFIG.Properties.Resources.buy_32x32;
            this.barButtonPOList.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.buy_32x32;
            this.barButtonPOList.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F6));
            this.barButtonPOList.Name = "barButtonPOList";
            this.barButtonPOList.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonPOList_ItemClick);
            // 
            // barButtonEnvironmentSetting
            // 
            resources.ApplyResources(this.barButtonEnvironmentSetting, "barButtonEnvironmentSetting");
            this.barButtonEnvironmentSetting.Id = 39;
            this.barButtonEnvironmentSetting.ImageOptions.Image = global::HWCONFIG.Properties.Resources.colors_32x32;
            this.barButtonEnvironmentSetting.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.colors_32x32;
            this.barButtonEnvironmentSetting.Name = "barButtonEnvironmentSetting";
            this.barButtonEnvironmentSetting.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonEnvironmentSetting_ItemClick);
            // 
            // projectTreePanel
            // 
            this.projectTreePanel.Controls.Add(this.dockPanel1_Container);
            this.projectTreePanel.Dock = DevExpress.XtraBars.Docking.DockingStyle.Left;
            this.projectTreePanel.ID = new System.Guid("b023d6f6-e8bd-4667-9eac-26e15904a570");
            resources.ApplyResources(this.projectTreePanel, "projectTreePanel");
            this.projectTreePanel.Name = "projectTreePanel";
            this.projectTreePanel.Options.AllowDockAsTabbedDocument = false;
            this.projectTreePanel.Options.AllowDockBottom = false;
            this.projectTreePanel.Options.AllowDockFill = false;
            this.projectTreePanel.Options.AllowDockRight = false;
            this.projectTreePanel.Options.AllowDockTop = false;
            this.projectTreePanel.Options.AllowFloating = false;
            this.projectTreePanel.Options.FloatOnDblClick = false;
            this.projectTreePanel.Options.ShowCloseButton = false;
            this.projectTreePanel.Options.ShowMaximizeButton = false;
            this.projectTreePanel.OriginalSize = new System.Drawing.Size(200, 200);
            this.projectTreePanel.VisibilityChanged += new DevExpress.XtraBars.Docking.VisibilityChangedEventHandler(this.ProjectTreePanel_VisibilityChanged);
            // 
            // dockPanel1_Container
            // 
            resources.ApplyResources(this.dockPanel1_Container, "dockPanel1_Container");
            this.dockPanel1_Container.Name = "dockPanel1_Container";
            // 
            // documentManager
            // 
            this.documentManager.ContainerControl = this;
            this.documentManager.MenuManager = this.barManager;
            this.documentManager.View = this.tabbedView1;
            this.documentManager.ViewCollection.AddRange(new DevExpress.XtraBars.Docking2010.Views.BaseView[] {
            this.tabbedView1});
            // 
            // tabbedView1
            // 
            this.tabbedView1.DocumentGroupProperties.ShowDocumentSelectorButton = false;
            this.tabbedView1.DocumentProperties.AllowPin = true;
            this.tabbedView1.UseLoadingIndicator = DevExpress.Utils.DefaultBoolean.False;
            this.tabbedView1.TabMouseActivating += new DevExpress.XtraBars.Docking2010.Views.DocumentCancelEventHandler(this.TabbedView1_TabMouseActivating);
            this.tabbedView1.DocumentClosing += new DevExpress.XtraBars.Docking2010.Views.DocumentCancelEventHandler(this.TabbedView1_DocumentClosing);
            this.tabbedView1.QueryControl += new DevExpress.XtraBars.Docking2010.Views.QueryControlEventHandler(this.TabbedView1_QueryControl);
            // 
            // ribbonControlMain
            // 
            this.ribbonControlMain.ApplicationButtonDropDownControl = this.barDockControlTop;
            this.ribbonControlMain.DrawGroupCaptions = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonControlMain.ExpandCollapseItem.Id = 0;
            this.ribbonControlMain.ExpandCollapseItem.ImageOptions.ImageIndex = ((int)(resources.GetObject("ribbonControlMain.ExpandCollapseItem.ImageOptions.ImageIndex")));
            this.ribbonControlMain.ExpandCollapseItem.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("ribbonControlMain.ExpandCollapseItem.ImageOptions.LargeImageIndex")));
            this.ribbonControlMain.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbonControlMain.ExpandCollapseItem,
            this.ribbonControlMain.SearchEditItem,
            this.barButtonItem1,
            this.barButtonItem2,
            this.barButtonItem3,
            this.ribbonGalleryBarItem1,
            this.ribbonGalleryBarItem2,
            this.barButtonItem4,
            this.ribbonGalleryBarItemPaste,
            this.barRibbonButtonPaste,
            this.ribbonGalleryBarItem3,
            this.barCheckItemOnlineMode,
            this.barButtonItem9,
            this.barButtonItem10,
            this.barButtonGroup1,
            this.barStaticItemCommuncation,
            this.barStatusButtonCommSetting,
            this.barHeaderItemIsOnline,
            this.barStatusButtonItemCommunication,
            this.barButtonAddDevice,
            this.barButtonItemResetLayout,
            this.barCheckItemOutputWindow,
            this.barButtonUpdate,
            this.barButtonItem6,
            this.barButtonItemOpen,
            this.barLinkContainerItemHelp,
            this.barButtonItemUserManual,
            this.barButtonItemDeviceManual,
            this.barButtonHelp,
            this.barButtonDHCPServer,
            this.barButtonIPManager,
            this.barButtonPingTestTool,
            this.barButtonItem_eniDownload});
            resources.ApplyResources(this.ribbonControlMain, "ribbonControlMain");
            this.ribbonControlMain.MaxItemId = 42;
            this.ribbonControlMain.Name = "ribbonControlMain";
            this.ribbonControlMain.OptionsPageCategories.ShowCaptions = false;
            this.ribbonControlMain.Pages.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPage[] {
            this.ribbonPageCommon,
            this.ribbonPageFile,
            this.ribbonPageEdit,
            this.ribbonPageView,
            this.ribbonPageCommunication,
            this.ribbonPageTool,
            this.ribbonPageHelp});
            this.ribbonControlMain.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Microsoft365;
            this.ribbonControlMain.ShowApplicationButton = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonControlMain.ShowDisplayOptionsMenuButton = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonControlMain.ShowQatLocationSelector = false;
            this.ribbonControlMain.ShowToolbarCustomizeItem = false;
            this.ribbonControlMain.StatusBar = this.ribbonStatusBarMain;
            this.ribbonControlMain.Toolbar.ShowCustomizeItem = false;
            this.ribbonControlMain.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;
            this.ribbonControlMain.ShowCustomizationMenu += new DevExpress.XtraBars.Ribbon.RibbonCustomizationMenuEventHandler(this.RibbonControlMain_ShowCustomizationMenu);
            this.ribbonControlMain.MouseMove += new System.Windows.Forms.MouseEventHandler(this.RibbonControlMain_MouseMove);
            // 
            // barButtonItem1
            // 
            this.barButtonItem1.Id = 1;
            this.barButtonItem1.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem1.ImageOptions.ImageIndex")));
            this.barButtonItem1.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem1.ImageOptions.LargeImageIndex")));
            this.barButtonItem1.Name = "barButtonItem1";
            // 
            // barButtonItem2
            // 
            this.barButtonItem2.Id = 2;
            this.barButtonItem2.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem2.ImageOptions.ImageIndex")));
            this.barButtonItem2.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem2.ImageOptions.LargeImageIndex")));
            this.barButtonItem2.Name = "barButtonItem2";
            // 
            // barButtonItem3
            // 
            this.barButtonItem3.Id = 1;
            this.barButtonItem3.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem3.ImageOptions.ImageIndex")));
            this.barButtonItem3.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem3.ImageOptions.LargeImageIndex")));
            this.barButtonItem3.Name = "barButtonItem3";
            // 
            // ribbonGalleryBarItem1
            // 
            this.ribbonGalleryBarItem1.Id = 2;
            this.ribbonGalleryBarItem1.ImageOptions.ImageIndex = ((int)(resources.GetObject("ribbonGalleryBarItem1.ImageOptions.ImageIndex")));
            this.ribbonGalleryBarItem1.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("ribbonGalleryBarItem1.ImageOptions.LargeImageIndex")));
            this.ribbonGalleryBarItem1.Name = "ribbonGalleryBarItem1";
            // 
            // ribbonGalleryBarItem2
            // 
            this.ribbonGalleryBarItem2.Id = 3;
            this.ribbonGalleryBarItem2.ImageOptions.ImageIndex = ((int)(resources.GetObject("ribbonGalleryBarItem2.ImageOptions.ImageIndex")));
            this.ribbonGalleryBarItem2.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("ribbonGalleryBarItem2.ImageOptions.LargeImageIndex")));
            this.ribbonGalleryBarItem2.Name = "ribbonGalleryBarItem2";
            // 
            // barButtonItem4
            // 
            this.barButtonItem4.Id = 4;
            this.barButtonItem4.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem4.ImageOptions.ImageIndex")));
            this.barButtonItem4.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem4.ImageOptions.LargeImageIndex")));
            this.barButtonItem4.Name = "barButtonItem4";
            // 
            // ribbonGalleryBarItemPaste
            // 
            this.ribbonGalleryBarItemPaste.Id = 5;
            this.ribbonGalleryBarItemPaste.ImageOptions.ImageIndex = ((int)(resources.GetObject("ribbonGalleryBarItemPaste.ImageOptions.ImageIndex")));
            this.ribbonGalleryBarItemPaste.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("ribbonGalleryBarItemPaste.ImageOptions.LargeImageIndex")));
            this.ribbonGalleryBarItemPaste.Name = "ribbonGalleryBarItemPaste";
            // 
            // barRibbonButtonPaste
            // 
            this.barRibbonButtonPaste.Id = 6;
            this.barRibbonButtonPaste.ImageOptions.ImageIndex = ((int)(resources.GetObject("barRibbonButtonPaste.ImageOptions.ImageIndex")));
            this.barRibbonButtonPaste.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barRibbonButtonPaste.ImageOptions.LargeImageIndex")));
            this.barRibbonButtonPaste.Name = "barRibbonButtonPaste";
            this.barRibbonButtonPaste.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large;
            // 
            // ribbonGalleryBarItem3
            // 
            galleryItemGroup1.Items.AddRange(new DevExpress.XtraBars.Ribbon.GalleryItem[] {
            galleryItem1});
            this.ribbonGalleryBarItem3.Gallery.Groups.AddRange(new DevExpress.XtraBars.Ribbon.GalleryItemGroup[] {
            galleryItemGroup1});
            this.ribbonGalleryBarItem3.Id = 7;
            this.ribbonGalleryBarItem3.ImageOptions.ImageIndex = ((int)(resources.GetObject("ribbonGalleryBarItem3.ImageOptions.ImageIndex")));
            this.ribbonGalleryBarItem3.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("ribbonGalleryBarItem3.ImageOptions.LargeImageIndex")));
            this.ribbonGalleryBarItem3.Name = "ribbonGalleryBarItem3";
            // 
            // barCheckItemOnlineMode
            // 
            resources.ApplyResources(this.barCheckItemOnlineMode, "barCheckItemOnlineMode");
            this.barCheckItemOnlineMode.Id = 11;
            this.barCheckItemOnlineMode.ImageOptions.Image = global::HWCONFIG.Properties.Resources.online_32x32;
            this.barCheckItemOnlineMode.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.online_32x32;
            this.barCheckItemOnlineMode.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F4));
            this.barCheckItemOnlineMode.Name = "barCheckItemOnlineMode";
            this.barCheckItemOnlineMode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckItemOnlineMode_ItemClick);
            // 
            // barButtonItem9
            // 
            resources.ApplyResources(this.barButtonItem9, "barButtonItem9");
            this.barButtonItem9.Id = 17;
            this.barButtonItem9.ImageOptions.Image = global::HWCONFIG.Properties.Resources.article_32x32;
            this.barButtonItem9.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.article_32x32;
            this.barButtonItem9.Name = "barButtonItem9";
            this.barButtonItem9.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem9_ItemClick);
            // 
            // barButtonItem10
            // 
            resources.ApplyResources(this.barButtonItem10, "barButtonItem10");
            this.barButtonItem10.Id = 18;
            this.barButtonItem10.ImageOptions.Image = global::HWCONFIG.Properties.Resources.load_old_file_32x32;
            this.barButtonItem10.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem10.ImageOptions.ImageIndex")));
            this.barButtonItem10.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.load_old_file_32x32;
            this.barButtonItem10.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem10.ImageOptions.LargeImageIndex")));
            this.barButtonItem10.Name = "barButtonItem10";
            this.barButtonItem10.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem10_ItemClick);
            // 
            // barButtonGroup1
            // 
            this.barButtonGroup1.Id = 19;
            this.barButtonGroup1.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonGroup1.ImageOptions.ImageIndex")));
            this.barButtonGroup1.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonGroup1.ImageOptions.LargeImageIndex")));
            this.barButtonGroup1.ItemLinks.Add(this.barStatusButtonItemCommunication);
            this.barButtonGroup1.Name = "barButtonGroup1";
            // 
            // barStatusButtonItemCommunication
            // 
            this.barStatusButtonItemCommunication.Id = 25;
            this.barStatusButtonItemCommunication.ImageOptions.Image = global::HWCONFIG.Properties.Resources.radio_normal_32x32;
            this.barStatusButtonItemCommunication.ImageOptions.ImageIndex = ((int)(resources.GetObject("barStatusButtonItemCommunication.ImageOptions.ImageIndex")));
            this.barStatusButtonItemCommunication.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barStatusButtonItemCommunication.ImageOptions.LargeImageIndex")));
            this.barStatusButtonItemCommunication.Name = "barStatusButtonItemCommunication";
            this.barStatusButtonItemCommunication.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarStatusButtonItemCommunication_ItemClick);
            // 
            // barStaticItemCommuncation
            // 
            this.barStaticItemCommuncation.Id = 22;
            this.barStaticItemCommuncation.ImageOptions.ImageIndex = ((int)(resources.GetObject("barStaticItemCommuncation.ImageOptions.ImageIndex")));
            this.barStaticItemCommuncation.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barStaticItemCommuncation.ImageOptions.LargeImageIndex")));
            this.barStaticItemCommuncation.Name = "barStaticItemCommuncation";
            this.barStaticItemCommuncation.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // barStatusButtonCommSetting
            // 
            this.barStatusButtonCommSetting.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            resources.ApplyResources(this.barStatusButtonCommSetting, "barStatusButtonCommSetting");
            this.barStatusButtonCommSetting.Id = 23;
            this.barStatusButtonCommSetting.ImageOptions.ImageIndex = ((int)(resources.GetObject("barStatusButtonCommSetting.ImageOptions.ImageIndex")));
            this.barStatusButtonCommSetting.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barStatusButtonCommSetting.ImageOptions.LargeImageIndex")));
            this.barStatusButtonCommSetting.Name = "barStatusButtonCommSetting";
            this.barStatusButtonCommSetting.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonCommSetting_ItemClick);
            // 
            // barHeaderItemIsOnline
            // 
            resources.ApplyResources(this.barHeaderItemIsOnline, "barHeaderItemIsOnline");
            this.barHeaderItemIsOnline.Id = 24;
            this.barHeaderItemIsOnline.ImageOptions.ImageIndex = ((int)(resources.GetObject("barHeaderItemIsOnline.ImageOptions.ImageIndex")));
            this.barHeaderItemIsOnline.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barHeaderItemIsOnline.ImageOptions.LargeImageIndex")));
            this.barHeaderItemIsOnline.Name = "barHeaderItemIsOnline";
            // 
            // barButtonAddDevice
            // 
            resources.ApplyResources(this.barButtonAddDevice, "barButtonAddDevice");
            this.barButtonAddDevice.Id = 26;
            this.barButtonAddDevice.ImageOptions.Image = global::HWCONFIG.Properties.Resources.add_32x32;
            this.barButtonAddDevice.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.add_32x32;
            this.barButtonAddDevice.Name = "barButtonAddDevice";
            this.barButtonAddDevice.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonAddController_ItemClick);
            // 
            // barButtonItemResetLayout
            // 
            resources.ApplyResources(this.barButtonItemResetLayout, "barButtonItemResetLayout");
            this.barButtonItemResetLayout.Id = 27;
            this.barButtonItemResetLayout.ImageOptions.Image = global::HWCONFIG.Properties.Resources.tablelayout_32x32;
            this.barButtonItemResetLayout.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.tablelayout_32x32;
            this.barButtonItemResetLayout.Name = "barButtonItemResetLayout";
            this.barButtonItemResetLayout.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemResetLayout_ItemClick);
            // 
            // barCheckItemOutputWindow
            // 
            resources.ApplyResources(this.barCheckItemOutputWindow, "barCheckItemOutputWindow");
            this.barCheckItemOutputWindow.Id = 29;
            this.barCheckItemOutputWindow.ImageOptions.Image = global::HWCONFIG.Properties.Resources.comment_32x32;
            this.barCheckItemOutputWindow.Name = "barCheckItemOutputWindow";
            this.barCheckItemOutputWindow.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.All;
            this.barCheckItemOutputWindow.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckItemOutputWindow_ItemClick);
            // 
            // barButtonUpdate
            // 
            resources.ApplyResources(this.barButtonUpdate, "barButtonUpdate");
            this.barButtonUpdate.Enabled = false;
            this.barButtonUpdate.Id = 31;
            this.barButtonUpdate.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barButtonUpdate.ImageOptions.Image")));
            this.barButtonUpdate.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonUpdate.ImageOptions.LargeImage")));
            this.barButtonUpdate.Name = "barButtonUpdate";
            this.barButtonUpdate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem6_ItemClick);
            // 
            // barButtonItem6
            // 
            this.barButtonItem6.Id = 32;
            this.barButtonItem6.Name = "barButtonItem6";
            // 
            // barButtonItemOpen
            // 
            resources.ApplyResources(this.barButtonItemOpen, "barButtonItemOpen");
            this.barButtonItemOpen.Id = 33;
            this.barButtonItemOpen.ImageOptions.Image = global::HWCONFIG.Properties.Resources.open_32x32;
            this.barButtonItemOpen.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.open_32x32;
            this.barButtonItemOpen.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O));
            this.barButtonItemOpen.Name = "barButtonItemOpen";
            this.barButtonItemOpen.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem9_ItemClick);
            // 
            // barLinkContainerItemHelp
            // 
            resources.ApplyResources(this.barLinkContainerItemHelp, "barLinkContainerItemHelp");
            this.barLinkContainerItemHelp.Id = 34;
            this.barLinkContainerItemHelp.ImageOptions.Image = global::HWCONFIG.Properties.Resources.help_32x32;
            this.barLinkContainerItemHelp.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemUserManual),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemDeviceManual)});
            this.barLinkContainerItemHelp.Name = "barLinkContainerItemHelp";
            this.barLinkContainerItemHelp.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            this.barLinkContainerItemHelp.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // barButtonItemUserManual
            // 
            resources.ApplyResources(this.barButtonItemUserManual, "barButtonItemUserManual");
            this.barButtonItemUserManual.Id = 35;
            this.barButtonItemUserManual.Name = "barButtonItemUserManual";
            this.barButtonItemUserManual.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemUserManual_ItemClick);
            // 
            // barButtonItemDeviceManual
            // 
            resources.ApplyResources(this.barButtonItemDeviceManual, "barButtonItemDeviceManual");
            this.barButtonItemDeviceManual.Id = 36;
            this.barButtonItemDeviceManual.Name = "barButtonItemDeviceManual";
            this.barButtonItemDeviceManual.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemDeviceManual_ItemClick);
            // 
            // barButtonHelp
            // 
            resources.ApplyResources(this.barButtonHelp, "barButtonHelp");
            this.barButtonHelp.Id = 37;
            this.barButtonHelp.ImageOptions.Image = global::HWCONFIG.Properties.Resources.help_32x32;
            this.barButtonHelp.Name = "barButtonHelp";
            this.barButtonHelp.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            this.barButtonHelp.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonHelp_ItemClick);
            // 
            // barButtonDHCPServer
            // 
            resources.ApplyResources(this.barButtonDHCPServer, "barButtonDHCPServer");
            this.barButtonDHCPServer.Id = 38;
            this.barButtonDHCPServer.ImageOptions.Image = global::HWCONFIG.Properties.Resources.DHCPServer;
            this.barButtonDHCPServer.Name = "barButtonDHCPServer";
            this.barButtonDHCPServer.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonDHCPServer_ItemClick);
            // 
            // barButtonIPManager
            // 
            resources.ApplyResources(this.barButtonIPManager, "barButtonIPManager");
            this.barButtonIPManager.Id = 39;
            this.barButtonIPManager.ImageOptions.Image = global::HWCONFIG.Properties.Resources.IPManager;
            this.barButtonIPManager.Name = "barButtonIPManager";
            this.barButtonIPManager.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonIPManager_ItemClick);
            // 
            // barButtonPingTestTool
            // 
            resources.ApplyResources(this.barButtonPingTestTool, "barButtonPingTestTool");
            this.barButtonPingTestTool.Id = 40;
            this.barButtonPingTestTool.ImageOptions.Image = global::HWCONFIG.Properties.Resources.PingTest;
            this.barButtonPingTestTool.Name = "barButtonPingTestTool";
            this.barButtonPingTestTool.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonPingTestTool_ItemClick);
            // 
            // barButtonItem_eniDownload
            // 
            resources.ApplyResources(this.barButtonItem_eniDownload, "barButtonItem_eniDownload");
            this.barButtonItem_eniDownload.Id = 41;
            this.barButtonItem_eniDownload.ImageOptions.Image = global::HWCONFIG.Properties.Resources.download_32x32;
            this.barButtonItem_eniDownload.Name = "barButtonItem_eniDownload";
            this.barButtonItem_eniDownload.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            this.barButtonItem_eniDownload.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_eniDownload_ItemClick);
            // 
            // ribbonPageCommon
            // 
            this.ribbonPageCommon.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.ribbonPageGroupCommonSave,
            this.ribbonPageGroupCommonEdit,
            this.ribbonPageGroupCommonDelete,
            this.ribbonPageGroupCommonCommunication,
            this.ribbonPageGroupCommonOnline});
            this.ribbonPageCommon.Name = "ribbonPageCommon";
            resources.ApplyResources(this.ribbonPageCommon, "ribbonPageCommon");
            // 
            // ribbonPageGroupCommonSave
            // 
            this.ribbonPageGroupCommonSave.CaptionButtonVisible = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonPageGroupCommonSave.Name = "ribbonPageGroupCommonSave";
            // 
            // ribbonPageGroupCommonEdit
            // 
            this.ribbonPageGroupCommonEdit.CaptionButtonVisible = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonPageGroupCommonEdit.Name = "ribbonPageGroupCommonEdit";
            // 
            // ribbonPageGroupCommonDelete
            // 
            this.ribbonPageGroupCommonDelete.CaptionButtonVisible = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonPageGroupCommonDelete.Name = "ribbonPageGroupCommonDelete";
            // 
            // ribbonPageGroupCommonCommunication
            // 
            this.ribbonPageGroupCommonCommunication.CaptionButtonVisible = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonPageGroupCommonCommunication.Name = "ribbonPageGroupCommonCommunication";
            // 
            // ribbonPageGroupCommonOnline
            // 
            this.ribbonPageGroupCommonOnline.CaptionButtonVisible = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonPageGroupCommonOnline.Name = "ribbonPageGroupCommonOnline";
            // 
            // ribbonPageFile
            // 
            this.ribbonPageFile.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.ribbonPageGroupFile1,
            this.ribbonPageGroupFile2,
            this.ribbonPageGroupFile3,
            this.ribbonPageGroupFile4,
            this.ribbonPageGroupFile5});
            this.ribbonPageFile.Name = "ribbonPageFile";
            resources.ApplyResources(this.ribbonPageFile, "ribbonPageFile");
            // 
            // ribbonPageGroupFile1
            // 
            this.ribbonPageGroupFile1.ItemLinks.Add(this.barButtonAddDevice);
            this.ribbonPageGroupFile1.Name = "ribbonPageGroupFile1";
            // 
            // ribbonPageGroupFile2
            // 
            this.ribbonPageGroupFile2.CaptionButtonVisible = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonPageGroupFile2.ItemLinks.Add(this.barButtonNewFile);
            this.ribbonPageGroupFile2.ItemLinks.Add(this.barButtonItemOpen);
            this.ribbonPageGroupFile2.Name = "ribbonPageGroupFile2";
            // 
            // ribbonPageGroupFile3
            // 
            this.ribbonPageGroupFile3.CaptionButtonVisible = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonPageGroupFile3.ItemLinks.Add(this.barButtonSaveFile);
            this.ribbonPageGroupFile3.ItemLinks.Add(this.barButtonSaveAsFile);
            this.ribbonPageGroupFile3.Name = "ribbonPageGroupFile3";
            // 
            // ribbonPageGroupFile4
            // 
            this.ribbonPageGroupFile4.CaptionButtonVisible = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonPageGroupFile4.ItemLinks.Add(this.barButtonPrint);
            this.ribbonPageGroupFile4.Name = "ribbonPageGroupFile4";
            // 
            // ribbonPageGroupFile5
            // 
            this.ribbonPageGroupFile5.CaptionButtonVisible = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonPageGroupFile5.ItemLinks.Add(this.barButtonExit);
            this.ribbonPageGroupFile5.Name = "ribbonPageGroupFile5";
            // 
            // ribbonPageEdit
            // 
            this.ribbonPageEdit.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.ribbonPageGroupEdit1,
            this.ribbonPageGroupEdit2});
            this.ribbonPageEdit.Name = "ribbonPageEdit";
            resources.ApplyResources(this.ribbonPageEdit, "ribbonPageEdit");
            // 
            // ribbonPageGroupEdit1
            // 
            this.ribbonPageGroupEdit1.CaptionButtonVisible = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonPageGroupEdit1.ItemLinks.Add(this.barButtonUndo);
            this.ribbonPageGroupEdit1.ItemLinks.Add(this.barButtonRedo);
            this.ribbonPageGroupEdit1.Name = "ribbonPageGroupEdit1";
            this.ribbonPageGroupEdit1.Visible = false;
            // 
            // ribbonPageGroupEdit2
            // 
            this.ribbonPageGroupEdit2.CaptionButtonVisible = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonPageGroupEdit2.ItemLinks.Add(this.barButtonPaste);
            this.ribbonPageGroupEdit2.ItemLinks.Add(this.barButtonCut);
            this.ribbonPageGroupEdit2.ItemLinks.Add(this.barButtonCopy);
            this.ribbonPageGroupEdit2.ItemLinks.Add(this.barButtonDelete, true);
            this.ribbonPageGroupEdit2.Name = "ribbonPageGroupEdit2";
            // 
            // ribbonPageView
            // 
            this.ribbonPageView.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.ribbonPageGroupView2,
            this.ribbonPageGroupView3});
            this.ribbonPageView.Name = "ribbonPageView";
            resources.ApplyResources(this.ribbonPageView, "ribbonPageView");
            // 
            // ribbonPageGroupView2
            // 
            this.ribbonPageGroupView2.CaptionButtonVisible = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonPageGroupView2.ItemLinks.Add(this.barCheckItemOutputWindow);
            this.ribbonPageGroupView2.Name = "ribbonPageGroupView2";
            // 
            // ribbonPageGroupView3
            // 
            this.ribbonPageGroupView3.CaptionButtonVisible = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonPageGroupView3.ItemLinks.Add(this.barButtonItemResetLayout);
            this.ribbonPageGroupView3.Name = "ribbonPageGroupView3";
            // 
            // ribbonPageCommunication
            // 
            this.ribbonPageCommunication.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.ribbonPageGroupCommunication1,
            this.ribbonPageGroupCommunication2,
            this.ribbonPageGroupCommunication3});
            this.ribbonPageCommunication.Name = "ribbonPageCommunication";
            resources.ApplyResources(this.ribbonPageCommunication, "ribbonPageCommunication");
            // 
            // ribbonPageGroupCommunication1
            // 
            this.ribbonPageGroupCommunication1.CaptionButtonVisible = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonPageGroupCommunication1.ItemLinks.Add(this.barButtonUploader);
            this.ribbonPageGroupCommunication1.ItemLinks.Add(this.barButtonDownloader);
            this.ribbonPageGroupCommunication1.ItemLinks.Add(this.barButtonScanNW);
            this.ribbonPageGroupCommunication1.Name = "ribbonPageGroupCommunication1";
            // 
            // ribbonPageGroupCommunication2
            // 
            this.ribbonPageGroupCommunication2.CaptionButtonVisible = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonPageGroupCommunication2.ItemLinks.Add(this.barCheckItemOnlineMode);
            this.ribbonPageGroupCommunication2.Name = "ribbonPageGroupCommunication2";
            // 
            // ribbonPageGroupCommunication3
            // 
            this.ribbonPageGroupCommunication3.CaptionButtonVisible = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonPageGroupCommunication3.ItemLinks.Add(this.barButtonCommSetting);
            this.ribbonPageGroupCommunication3.Name = "ribbonPageGroupCommunication3";
            // 
            // ribbonPageTool
            // 
            this.ribbonPageTool.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.ribbonPageGroupTool1,
            this.ribbonPageGroupTool2,
            this.ribbonPageGroupTool3,
            this.ribbonPageGroup1,
            this.ribbonPageGroup_Develop});
            this.ribbonPageTool.Name = "ribbonPageTool";
            resources.ApplyResources(this.ribbonPageTool, "ribbonPageTool");
            // 
            // ribbonPageGroupTool1
            // 
            this.ribbonPageGroupTool1.CaptionButtonVisible = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonPageGroupTool1.ItemLinks.Add(this.barButtonDevManager);
            this.ribbonPageGroupTool1.Name = "ribbonPageGroupTool1";
            // 
            // ribbonPageGroupTool2
            // 
            this.ribbonPageGroupTool2.CaptionButtonVisible = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonPageGroupTool2.ItemLinks.Add(this.barButtonEnvironmentSetting);
            this.ribbonPageGroupTool2.Name = "ribbonPageGroupTool2";
            // 
            // ribbonPageGroupTool3
            // 
            this.ribbonPageGroupTool3.ItemLinks.Add(this.barButtonPOList);
            this.ribbonPageGroupTool3.Name = "ribbonPageGroupTool3";
            // 
            // ribbonPageGroup1
            // 
            this.ribbonPageGroup1.ItemLinks.Add(this.barButtonDHCPServer);
            this.ribbonPageGroup1.ItemLinks.Add(this.barButtonIPManager);
            this.ribbonPageGroup1.ItemLinks.Add(this.barButtonPingTestTool);
            this.ribbonPageGroup1.Name = "ribbonPageGroup1";
            // 
            // ribbonPageGroup_Develop
            // 
            this.ribbonPageGroup_Develop.ItemLinks.Add(this.barButtonItem_eniDownload);
            this.ribbonPageGroup_Develop.Name = "ribbonPageGroup_Develop";
            resources.ApplyResources(this.ribbonPageGroup_Develop, "ribbonPageGroup_Develop");
            // 
            // ribbonPageHelp
            // 
            this.ribbonPageHelp.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.ribbonPageGroupHelp1,
            this.ribbonPageGroupHelp2});
            this.ribbonPageHelp.Name = "ribbonPageHelp";
            resources.ApplyResources(this.ribbonPageHelp, "ribbonPageHelp");
            // 
            // ribbonPageGroupHelp1
            // 
            this.ribbonPageGroupHelp1.CaptionButtonVisible = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonPageGroupHelp1.ItemLinks.Add(this.barButtonAbout);
            this.ribbonPageGroupHelp1.ItemLinks.Add(this.barButtonHelp);
            this.ribbonPageGroupHelp1.ItemLinks.Add(this.barLinkContainerItemHelp);
            this.ribbonPageGroupHelp1.ItemLinks.Add(this.barButtonRevisionHistory);
            this.ribbonPageGroupHelp1.Name = "ribbonPageGroupHelp1";
            // 
            // ribbonPageGroupHelp2
            // 
            this.ribbonPageGroupHelp2.CaptionButtonVisible = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonPageGroupHelp2.ItemLinks.Add(this.barButtonUpdate);
            this.ribbonPageGroupHelp2.Name = "ribbonPageGroupHelp2";
            this.ribbonPageGroupHelp2.Visible = false;
            // 
            // ribbonStatusBarMain
            // 
            this.ribbonStatusBarMain.ItemLinks.Add(this.barButtonGroup1);
            this.ribbonStatusBarMain.ItemLinks.Add(this.barHeaderItemIsOnline);
            this.ribbonStatusBarMain.ItemLinks.Add(this.barStatusButtonCommSetting);
            resources.ApplyResources(this.ribbonStatusBarMain, "ribbonStatusBarMain");
            this.ribbonStatusBarMain.Name = "ribbonStatusBarMain";
            this.ribbonStatusBarMain.Ribbon = this.ribbonControlMain;
            // 
            // barSubItem1
            // 
            this.barSubItem1.Id = 16;
            this.barSubItem1.ImageOptions.Image = global::HWCONFIG.Properties.Resources.open_32x32;
            this.barSubItem1.ImageOptions.LargeImage = global::HWCONFIG.Properties.Resources.open_32x32;
            this.barSubItem1.Name = "barSubItem1";
            // 
            // Form_Main
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.projectTreePanel);
            this.Controls.Add(this.hideContainerBottom);
            this.Controls.Add(this.ribbonStatusBarMain);
            this.Controls.Add(this.ribbonControlMain);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("Form_Main.IconOptions.Icon")));
            this.IconOptions.LargeImage = global::HWCONFIG.Properties.Resources.project_avatar_32x32;
            this.Name = "Form_Main";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Main_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.dockManager)).EndInit();
            this.hideContainerBottom.ResumeLayout(false);
            this.outputMessagePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            this.projectTreePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.documentManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabbedView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonControlMain)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
}
