using SolsaVel.Common.CustomUI;
namespace Obledex.Diagram.EIP.NetworkView
{
    internal sealed partial class UserControl_DataExchangeTable
    {
        /// <summary>
        /// InitializeComponent.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_DataExchangeTable));
            this.DataExchangeGridCtrl = new SolsaVel.Common.CustomUI.MyGridControl();
            this.DataExchangeGridView = new SolsaVel.Common.CustomUI.MyGridView();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barButtonAdd = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonEdit = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonMoveUp = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonMoveDown = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonCopy = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonDelete = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonDeleteAll = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonSortByIp = new DevExpress.XtraBars.BarButtonItem();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.barItemCIPConnUsed = new DevExpress.XtraBars.BarStaticItem();
            this.barItemCIPConn = new DevExpress.XtraBars.BarStaticItem();
            this.barItemTCPConnUsed = new DevExpress.XtraBars.BarStaticItem();
            this.barItemTCPConn = new DevExpress.XtraBars.BarStaticItem();
            this.barItemAssumeScanTime = new DevExpress.XtraBars.BarStaticItem();
            this.barEditItemAssumeScanTime = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemSpinEditAssumeScanTime = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.barItemTheoreticalRate = new DevExpress.XtraBars.BarStaticItem();
            this.barItemPps = new DevExpress.XtraBars.BarStaticItem();
            this.barItemUnit = new DevExpress.XtraBars.BarStaticItem();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.barStaticItemRPI = new DevExpress.XtraBars.BarStaticItem();
            this.barItemRPI = new DevExpress.XtraBars.BarStaticItem();
            this.barStaticItemMulticast = new DevExpress.XtraBars.BarStaticItem();
            this.barItemMulticast = new DevExpress.XtraBars.BarStaticItem();
            this.barStaticItemTimeout = new DevExpress.XtraBars.BarStaticItem();
            this.barItemTimeout = new DevExpress.XtraBars.BarStaticItem();
            this.barStaticItemTriggrtMode = new DevExpress.XtraBars.BarStaticItem();
            this.barItemTriggerMode = new DevExpress.XtraBars.BarStaticItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barComboBoxMode = new DevExpress.XtraBars.BarEditItem();
            this.barStaticItem1 = new DevExpress.XtraBars.BarStaticItem();
            this.barStaticItem2 = new DevExpress.XtraBars.BarStaticItem();
            this.barButtonPopupMenuAdd = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonPopupMenuEdit = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonPopupMenuMoveUp = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonPopupMenuMoveDown = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonPopupMenuCopy = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonPopupMenuDelete = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonPopupMenuDeleteAll = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonPopupMenuSortByIp = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            this.gridViewColumnHeaderExtender = new GridViewColumnHeaderExtender();
            ((System.ComponentModel.ISupportInitialize)(this.DataExchangeGridCtrl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DataExchangeGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEditAssumeScanTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).BeginInit();
            this.SuspendLayout();
            // 
            // DataExchangeGridCtrl
            // 
            resources.ApplyResources(this.DataExchangeGridCtrl, "DataExchangeGridCtrl");
            this.DataExchangeGridCtrl.EmbeddedNavigator.AllowHtmlTextInToolTip = ((DevExpress.Utils.DefaultBoolean)(resources.GetObject("DataExchangeGridCtrl.EmbeddedNavigator.AllowHtmlTextInToolTip")));
            this.DataExchangeGridCtrl.EmbeddedNavigator.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("DataExchangeGridCtrl.EmbeddedNavigator.Anchor")));
            this.DataExchangeGridCtrl.EmbeddedNavigator.BackgroundImageLayout = ((System.Windows.Forms.ImageLayout)(resources.GetObject("DataExchangeGridCtrl.EmbeddedNavigator.BackgroundImageLayout")));
            this.DataExchangeGridCtrl.EmbeddedNavigator.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("DataExchangeGridCtrl.EmbeddedNavigator.ImeMode")));
            this.DataExchangeGridCtrl.EmbeddedNavigator.TextLocation = ((DevExpress.XtraEditors.NavigatorButtonsTextLocation)(resources.GetObject("DataExchangeGridCtrl.EmbeddedNavigator.TextLocation")));
            this.DataExchangeGridCtrl.EmbeddedNavigator.ToolTipIconType = ((DevExpress.Utils.ToolTipIconType)(resources.GetObject("DataExchangeGridCtrl.EmbeddedNavigator.ToolTipIconType")));
            this.DataExchangeGridCtrl.MainView = this.DataExchangeGridView;
            this.DataExchangeGridCtrl.Name = "DataExchangeGridCtrl";
            this.DataExchangeGridCtrl.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.False;
            this.DataExchangeGridCtrl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.DataExchangeGridView});
            // 
            // DataExchangeGridView
            // 
            this.DataExchangeGridView.Appearance.FocusedRow.Options.UseForeColor = true;
            this.DataExchangeGridView.DetailHeight = 408;
            this.DataExchangeGridView.GridControl = this.DataExchangeGridCtrl;
            this.DataExchangeGridView.Name = "DataExchangeGridView";
            this.DataExchangeGridView.OptionsCustomization.AllowFilter = false;
            this.DataExchangeGridView.OptionsCustomization.AllowSort = false;
            this.DataExchangeGridView.OptionsMenu.EnableColumnMenu = false;
            this.DataExchangeGridView.OptionsNavigation.UseTabKey = false;
            this.DataExchangeGridView.OptionsView.AllowCellMerge = true;
            this.DataExchangeGridView.CellMerge += new DevExpress.XtraGrid.Views.Grid.CellMergeEventHandler(this.DataExchangeGridView_CellMerge);
            this.DataExchangeGridView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.DataExchangeGridView_RowCellStyle);
            this.DataExchangeGridView.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.DataExchangeGridView_CustomRowCellEdit);
            this.DataExchangeGridView.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.DataExchangeGridView_ShowingEditor);
            this.DataExchangeGridView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.DataExchangeGridView_FocusedRowChanged);
            this.DataExchangeGridView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.DataExchangeGridView_KeyUp);
            this.DataExchangeGridView.Click += new System.EventHandler(this.DataExchangeGridView_Click);
            this.DataExchangeGridView.DoubleClick += new System.EventHandler(this.DataExchangeGridView_DoubleClick);
            // 
            // barManager
            // 
            this.barManager.AllowCustomization = false;
            this.barManager.AllowMoveBarOnToolbar = false;
            this.barManager.AllowQuickCustomization = false;
            this.barManager.AllowShowToolbarsPopup = false;
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2,
            this.bar3});
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonDelete,
            this.barButtonMoveUp,
            this.barButtonMoveDown,
            this.barButtonDeleteAll,
            this.barComboBoxMode,
            this.barButtonAdd,
            this.barButtonEdit,
            this.barButtonCopy,
            this.barStaticItem1,
            this.barItemCIPConnUsed,
            this.barItemTCPConnUsed,
            this.barStaticItem2,
            this.barItemTheoreticalRate,
            this.barItemAssumeScanTime,
            this.barEditItemAssumeScanTime,
            this.barItemCIPConn,
            this.barItemTCPConn,
            this.barItemPps,
            this.barItemUnit,
            this.barButtonItem1,
            this.barStaticItemRPI,
            this.barItemRPI,
            this.barStaticItemMulticast,
            this.barItemMulticast,
            this.barStaticItemTimeout,
            this.barItemTimeout,
            this.barStaticItemTriggrtMode,
            this.barItemTriggerMode,
            this.barButtonSortByIp,
            this.barButtonPopupMenuAdd,
            this.barButtonPopupMenuEdit,
            this.barButtonPopupMenuMoveUp,
            this.barButtonPopupMenuMoveDown,
            this.barButtonPopupMenuCopy,
            this.barButtonPopupMenuDelete,
            this.barButtonPopupMenuDeleteAll,
            this.barButtonPopupMenuSortByIp});
            this.barManager.MaxItemId = 74;
            this.barManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemSpinEditAssumeScanTime});
            this.barManager.CustomDrawItem += new DevExpress.XtraBars.BarItemCustomDrawEventHandler(this.BarManager_CustomDrawItem);
            // 
            // bar1
            // 
            this.bar1.BarName = "Custom 2";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.FloatLocation = new System.Drawing.Point(1336, 113);
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonAdd, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonEdit, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonMoveUp, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonMoveDown, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonCopy, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonDelete, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonDeleteAll, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonSortByIp, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DisableCustomization = true;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.MinHeight = 24;
            resources.ApplyResources(this.bar1, "bar1");
            // 
            // barButtonAdd
            // 
            resources.ApplyResources(this.barButtonAdd, "barButtonAdd");
            this.barButtonAdd.Id = 30;
            this.barButtonAdd.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.popup_add_dark_16x16;
            this.barButtonAdd.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonAdd.ImageOptions.ImageIndex")));
            this.barButtonAdd.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonAdd.ImageOptions.LargeImageIndex")));
            this.barButtonAdd.Name = "barButtonAdd";
            this.barButtonAdd.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonAdd_ItemClick);
            // 
            // barButtonEdit
            // 
            resources.ApplyResources(this.barButtonEdit, "barButtonEdit");
            this.barButtonEdit.Id = 38;
            this.barButtonEdit.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.popup_edit_dark_16x16;
            this.barButtonEdit.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonEdit.ImageOptions.ImageIndex")));
            this.barButtonEdit.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonEdit.ImageOptions.LargeImageIndex")));
            this.barButtonEdit.Name = "barButtonEdit";
            this.barButtonEdit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonEdit_ItemClick);
            // 
            // barButtonMoveUp
            // 
            resources.ApplyResources(this.barButtonMoveUp, "barButtonMoveUp");
            this.barButtonMoveUp.Id = 3;
            this.barButtonMoveUp.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.popup_up_dark_16x16;
            this.barButtonMoveUp.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonMoveUp.ImageOptions.ImageIndex")));
            this.barButtonMoveUp.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonMoveUp.ImageOptions.LargeImageIndex")));
            this.barButtonMoveUp.Name = "barButtonMoveUp";
            this.barButtonMoveUp.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonMoveUp_ItemClick);
            // 
            // barButtonMoveDown
            // 
            resources.ApplyResources(this.barButtonMoveDown, "barButtonMoveDown");
            this.barButtonMoveDown.Id = 4;
            this.barButtonMoveDown.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.popup_down_dark_16x16;
            this.barButtonMoveDown.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonMoveDown.ImageOptions.ImageIndex")));
            this.barButtonMoveDown.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonMoveDown.ImageOptions.LargeImageIndex")));
            this.barButtonMoveDown.Name = "barButtonMoveDown";
            this.barButtonMoveDown.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonMoveDown_ItemClick);
            // 
            // barButtonCopy
            // 
            resources.ApplyResources(this.barButtonCopy, "barButtonCopy");
            this.barButtonCopy.Id = 39;
            this.barButtonCopy.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.popup_copy_dark_16x16;
            this.barButtonCopy.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonCopy.ImageOptions.ImageIndex")));
            this.barButtonCopy.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonCopy.ImageOptions.LargeImageIndex")));
            this.barButtonCopy.Name = "barButtonCopy";
            this.barButtonCopy.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonCopy_ItemClick);
            // 
            // barButtonDelete
            // 
            resources.ApplyResources(this.barButtonDelete, "barButtonDelete");
            this.barButtonDelete.Id = 1;
            this.barButtonDelete.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.popup_down_dark_16x16;
            this.barButtonDelete.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonDelete.ImageOptions.ImageIndex")));
            this.barButtonDelete.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonDelete.ImageOptions.LargeImageIndex")));
            this.barButtonDelete.Name = "barButtonDelete";
            this.barButtonDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonDelete_ItemClick);
            // 
            // barButtonDeleteAll
            // 
            resources.ApplyResources(this.barButtonDeleteAll, "barButtonDeleteAll");
            this.barButtonDeleteAll.Id = 5;
            this.barButtonDeleteAll.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.popup_delete_all_dark_16x16;
            this.barButtonDeleteAll.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonDeleteAll.ImageOptions.ImageIndex")));
            this.barButtonDeleteAll.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonDeleteAll.ImageOptions.LargeImageIndex")));
            this.barButtonDeleteAll.Name = "barButtonDeleteAll";
            this.barButtonDeleteAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonDeleteAll_ItemClick);
            // 
            // barButtonSortByIp
            // 
            resources.ApplyResources(this.barButtonSortByIp, "barButtonSortByIp");
            this.barButtonSortByIp.Id = 65;
            this.barButtonSortByIp.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.popup_sort_light_16x16;
            this.barButtonSortByIp.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonSortByIp.ImageOptions.ImageIndex")));
            this.barButtonSortByIp.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonSortByIp.ImageOptions.LargeImageIndex")));
            this.barButtonSortByIp.Name = "barButtonSortByIp";
            this.barButtonSortByIp.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonSortByIp_ItemClick);
            // 
            // bar2
            // 
            this.bar2.BarName = "Automatically";
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 1;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.FloatLocation = new System.Drawing.Point(552, 157);
            this.bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemCIPConnUsed),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemCIPConn),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemTCPConnUsed),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemTCPConn),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemAssumeScanTime),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.barEditItemAssumeScanTime, "", false, true, true, 104),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemTheoreticalRate),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemPps),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemUnit)});
            this.bar2.OptionsBar.AllowQuickCustomization = false;
            this.bar2.OptionsBar.DisableCustomization = true;
            this.bar2.OptionsBar.DrawDragBorder = false;
            resources.ApplyResources(this.bar2, "bar2");
            // 
            // barItemCIPConnUsed
            // 
            this.barItemCIPConnUsed.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.barItemCIPConnUsed, "barItemCIPConnUsed");
            this.barItemCIPConnUsed.Id = 42;
            this.barItemCIPConnUsed.ImageOptions.ImageIndex = ((int)(resources.GetObject("barItemCIPConnUsed.ImageOptions.ImageIndex")));
            this.barItemCIPConnUsed.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barItemCIPConnUsed.ImageOptions.LargeImageIndex")));
            this.barItemCIPConnUsed.Name = "barItemCIPConnUsed";
            this.barItemCIPConnUsed.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // barItemCIPConn
            // 
            resources.ApplyResources(this.barItemCIPConn, "barItemCIPConn");
            this.barItemCIPConn.Id = 52;
            this.barItemCIPConn.ImageOptions.ImageIndex = ((int)(resources.GetObject("barItemCIPConn.ImageOptions.ImageIndex")));
            this.barItemCIPConn.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barItemCIPConn.ImageOptions.LargeImageIndex")));
            this.barItemCIPConn.Name = "barItemCIPConn";
            this.barItemCIPConn.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // barItemTCPConnUsed
            // 
            this.barItemTCPConnUsed.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.barItemTCPConnUsed, "barItemTCPConnUsed");
            this.barItemTCPConnUsed.Id = 43;
            this.barItemTCPConnUsed.ImageOptions.ImageIndex = ((int)(resources.GetObject("barItemTCPConnUsed.ImageOptions.ImageIndex")));
            this.barItemTCPConnUsed.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barItemTCPConnUsed.ImageOptions.LargeImageIndex")));
            this.barItemTCPConnUsed.Name = "barItemTCPConnUsed";
            this.barItemTCPConnUsed.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // barItemTCPConn
            // 
            resources.ApplyResources(this.barItemTCPConn, "barItemTCPConn");
            this.barItemTCPConn.Id = 53;
            this.barItemTCPConn.ImageOptions.ImageIndex = ((int)(resources.GetObject("barItemTCPConn.ImageOptions.ImageIndex")));
            this.barItemTCPConn.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barItemTCPConn.ImageOptions.LargeImageIndex")));
            this.barItemTCPConn.Name = "barItemTCPConn";
            this.barItemTCPConn.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // barItemAssumeScanTime
            // 
            this.barItemAssumeScanTime.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.barItemAssumeScanTime, "barItemAssumeScanTime");
            this.barItemAssumeScanTime.Id = 50;
            this.barItemAssumeScanTime.ImageOptions.ImageIndex = ((int)(resources.GetObject("barItemAssumeScanTime.ImageOptions.ImageIndex")));
            this.barItemAssumeScanTime.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barItemAssumeScanTime.ImageOptions.LargeImageIndex")));
            this.barItemAssumeScanTime.Name = "barItemAssumeScanTime";
            this.barItemAssumeScanTime.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // barEditItemAssumeScanTime
            // 
            this.barEditItemAssumeScanTime.Border = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            this.barEditItemAssumeScanTime.Edit = this.repositoryItemSpinEditAssumeScanTime;
            this.barEditItemAssumeScanTime.Id = 51;
            this.barEditItemAssumeScanTime.ImageOptions.ImageIndex = ((int)(resources.GetObject("barEditItemAssumeScanTime.ImageOptions.ImageIndex")));
            this.barEditItemAssumeScanTime.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barEditItemAssumeScanTime.ImageOptions.LargeImageIndex")));
            this.barEditItemAssumeScanTime.Name = "barEditItemAssumeScanTime";
            // 
            // repositoryItemSpinEditAssumeScanTime
            // 
            resources.ApplyResources(this.repositoryItemSpinEditAssumeScanTime, "repositoryItemSpinEditAssumeScanTime");
            this.repositoryItemSpinEditAssumeScanTime.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemSpinEditAssumeScanTime.Buttons")))),
            });
            this.repositoryItemSpinEditAssumeScanTime.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.repositoryItemSpinEditAssumeScanTime.IsFloatValue = false;
            this.repositoryItemSpinEditAssumeScanTime.Mask.EditMask = resources.GetString("repositoryItemSpinEditAssumeScanTime.Mask.EditMask");
            this.repositoryItemSpinEditAssumeScanTime.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("repositoryItemSpinEditAssumeScanTime.Mask.MaskType")));
            this.repositoryItemSpinEditAssumeScanTime.MaxValue = new decimal(new int[] {
            999999999,
            0,
            0,
            0});
            this.repositoryItemSpinEditAssumeScanTime.Name = "repositoryItemSpinEditAssumeScanTime";
            this.repositoryItemSpinEditAssumeScanTime.EditValueChanged += new System.EventHandler(this.RepositoryItemSpinEditAssumeScanTime_EditValueChanged);
            // 
            // barItemTheoreticalRate
            // 
            this.barItemTheoreticalRate.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.barItemTheoreticalRate, "barItemTheoreticalRate");
            this.barItemTheoreticalRate.Id = 47;
            this.barItemTheoreticalRate.ImageOptions.ImageIndex = ((int)(resources.GetObject("barItemTheoreticalRate.ImageOptions.ImageIndex")));
            this.barItemTheoreticalRate.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barItemTheoreticalRate.ImageOptions.LargeImageIndex")));
            this.barItemTheoreticalRate.Name = "barItemTheoreticalRate";
            this.barItemTheoreticalRate.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // barItemPps
            // 
            this.barItemPps.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.barItemPps, "barItemPps");
            this.barItemPps.Id = 54;
            this.barItemPps.ImageOptions.ImageIndex = ((int)(resources.GetObject("barItemPps.ImageOptions.ImageIndex")));
            this.barItemPps.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barItemPps.ImageOptions.LargeImageIndex")));
            this.barItemPps.Name = "barItemPps";
            this.barItemPps.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // barItemUnit
            // 
            resources.ApplyResources(this.barItemUnit, "barItemUnit");
            this.barItemUnit.Id = 55;
            this.barItemUnit.ImageOptions.ImageIndex = ((int)(resources.GetObject("barItemUnit.ImageOptions.ImageIndex")));
            this.barItemUnit.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barItemUnit.ImageOptions.LargeImageIndex")));
            this.barItemUnit.Name = "barItemUnit";
            this.barItemUnit.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // bar3
            // 
            this.bar3.BarName = "Custom 4";
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem1),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStaticItemRPI),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemRPI),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStaticItemMulticast),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemMulticast),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStaticItemTimeout),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemTimeout),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStaticItemTriggrtMode),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemTriggerMode)});
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DisableCustomization = true;
            this.bar3.OptionsBar.DrawDragBorder = false;
            resources.ApplyResources(this.bar3, "bar3");
            // 
            // barButtonItem1
            // 
            this.barButtonItem1.Id = 56;
            this.barButtonItem1.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonItem1.ImageOptions.ImageIndex")));
            this.barButtonItem1.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonItem1.ImageOptions.LargeImageIndex")));
            this.barButtonItem1.Name = "barButtonItem1";
            // 
            // barStaticItemRPI
            // 
            this.barStaticItemRPI.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.barStaticItemRPI, "barStaticItemRPI");
            this.barStaticItemRPI.Id = 57;
            this.barStaticItemRPI.ImageOptions.ImageIndex = ((int)(resources.GetObject("barStaticItemRPI.ImageOptions.ImageIndex")));
            this.barStaticItemRPI.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barStaticItemRPI.ImageOptions.LargeImageIndex")));
            this.barStaticItemRPI.Name = "barStaticItemRPI";
            this.barStaticItemRPI.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // barItemRPI
            // 
            resources.ApplyResources(this.barItemRPI, "barItemRPI");
            this.barItemRPI.Id = 58;
            this.barItemRPI.ImageOptions.ImageIndex = ((int)(resources.GetObject("barItemRPI.ImageOptions.ImageIndex")));
            this.barItemRPI.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barItemRPI.ImageOptions.LargeImageIndex")));
            this.barItemRPI.Name = "barItemRPI";
            this.barItemRPI.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // barStaticItemMulticast
            // 
            this.barStaticItemMulticast.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.barStaticItemMulticast, "barStaticItemMulticast");
            this.barStaticItemMulticast.Id = 59;
            this.barStaticItemMulticast.ImageOptions.ImageIndex = ((int)(resources.GetObject("barStaticItemMulticast.ImageOptions.ImageIndex")));
            this.barStaticItemMulticast.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barStaticItemMulticast.ImageOptions.LargeImageIndex")));
            this.barStaticItemMulticast.Name = "barStaticItemMulticast";
            this.barStaticItemMulticast.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // barItemMulticast
            // 
            resources.ApplyResources(this.barItemMulticast, "barItemMulticast");
            this.barItemMulticast.Id = 60;
            this.barItemMulticast.ImageOptions.ImageIndex = ((int)(resources.GetObject("barItemMulticast.ImageOptions.ImageIndex")));
            this.barItemMulticast.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barItemMulticast.ImageOptions.LargeImageIndex")));
            this.barItemMulticast.Name = "barItemMulticast";
            this.barItemMulticast.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // barStaticItemTimeout
            // 
            this.barStaticItemTimeout.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.barStaticItemTimeout, "barStaticItemTimeout");
            this.barStaticItemTimeout.Id = 61;
            this.barStaticItemTimeout.ImageOptions.ImageIndex = ((int)(resources.GetObject("barStaticItemTimeout.ImageOptions.ImageIndex")));
            this.barStaticItemTimeout.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barStaticItemTimeout.ImageOptions.LargeImageIndex")));
            this.barStaticItemTimeout.Name = "barStaticItemTimeout";
            this.barStaticItemTimeout.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // barItemTimeout
            // 
            resources.ApplyResources(this.barItemTimeout, "barItemTimeout");
            this.barItemTimeout.Id = 62;
            this.barItemTimeout.ImageOptions.ImageIndex = ((int)(resources.GetObject("barItemTimeout.ImageOptions.ImageIndex")));
            this.barItemTimeout.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barItemTimeout.ImageOptions.LargeImageIndex")));
            this.barItemTimeout.Name = "barItemTimeout";
            this.barItemTimeout.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // barStaticItemTriggrtMode
            // 
            this.barStaticItemTriggrtMode.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.barStaticItemTriggrtMode, "barStaticItemTriggrtMode");
            this.barStaticItemTriggrtMode.Id = 63;
            this.barStaticItemTriggrtMode.ImageOptions.ImageIndex = ((int)(resources.GetObject("barStaticItemTriggrtMode.ImageOptions.ImageIndex")));
            this.barStaticItemTriggrtMode.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barStaticItemTriggrtMode.ImageOptions.LargeImageIndex")));
            this.barStaticItemTriggrtMode.Name = "barStaticItemTriggrtMode";
            this.barStaticItemTriggrtMode.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // barItemTriggerMode
            // 
            resources.ApplyResources(this.barItemTriggerMode, "barItemTriggerMode");
            this.barItemTriggerMode.Id = 64;
            this.barItemTriggerMode.ImageOptions.ImageIndex = ((int)(resources.GetObject("barItemTriggerMode.ImageOptions.ImageIndex")));
            this.barItemTriggerMode.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barItemTriggerMode.ImageOptions.LargeImageIndex")));
            this.barItemTriggerMode.Name = "barItemTriggerMode";
            this.barItemTriggerMode.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // barDockControlTop
            // 
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Manager = this.barManager;
            // 
            // barDockControlBottom
            // 
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Manager = this.barManager;
            // 
            // barDockControlLeft
            // 
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Manager = this.barManager;
            // 
            // barDockControlRight
            // 
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Manager = this.barManager;
            // 
            // barComboBoxMode
            // 
            this.barComboBoxMode.Edit = null;
            this.barComboBoxMode.Id = 40;
            this.barComboBoxMode.ImageOptions.ImageIndex = ((int)(resources.GetObject("barComboBoxMode.ImageOptions.ImageIndex")));
            this.barComboBoxMode.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barComboBoxMode.ImageOptions.LargeImageIndex")));
            this.barComboBoxMode.Name = "barComboBoxMode";
            // 
            // barStaticItem1
            // 
            resources.ApplyResources(this.barStaticItem1, "barStaticItem1");
            this.barStaticItem1.Id = 41;
            this.barStaticItem1.ImageOptions.ImageIndex = ((int)(resources.GetObject("barStaticItem1.ImageOptions.ImageIndex")));
            this.barStaticItem1.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barStaticItem1.ImageOptions.LargeImageIndex")));
            this.barStaticItem1.Name = "barStaticItem1";
            this.barStaticItem1.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // barStaticItem2
            // 
            resources.ApplyResources(this.barStaticItem2, "barStaticItem2");
            this.barStaticItem2.Id = 46;
            this.barStaticItem2.ImageOptions.ImageIndex = ((int)(resources.GetObject("barStaticItem2.ImageOptions.ImageIndex")));
            this.barStaticItem2.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barStaticItem2.ImageOptions.LargeImageIndex")));
            this.barStaticItem2.Name = "barStaticItem2";
            this.barStaticItem2.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // barButtonPopupMenuAdd
            // 
            resources.ApplyResources(this.barButtonPopupMenuAdd, "barButtonPopupMenuAdd");
            this.barButtonPopupMenuAdd.Id = 66;
            this.barButtonPopupMenuAdd.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.popup_add_light_16x16;
            this.barButtonPopupMenuAdd.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonPopupMenuAdd.ImageOptions.ImageIndex")));
            this.barButtonPopupMenuAdd.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonPopupMenuAdd.ImageOptions.LargeImageIndex")));
            this.barButtonPopupMenuAdd.Name = "barButtonPopupMenuAdd";
            this.barButtonPopupMenuAdd.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonAdd_ItemClick);
            // 
            // barButtonPopupMenuEdit
            // 
            resources.ApplyResources(this.barButtonPopupMenuEdit, "barButtonPopupMenuEdit");
            this.barButtonPopupMenuEdit.Id = 67;
            this.barButtonPopupMenuEdit.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.popup_edit_light_16x16;
            this.barButtonPopupMenuEdit.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonPopupMenuEdit.ImageOptions.ImageIndex")));
            this.barButtonPopupMenuEdit.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonPopupMenuEdit.ImageOptions.LargeImageIndex")));
            this.barButtonPopupMenuEdit.Name = "barButtonPopupMenuEdit";
            this.barButtonPopupMenuEdit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonEdit_ItemClick);
            // 
            // barButtonPopupMenuMoveUp
            // 
            resources.ApplyResources(this.barButtonPopupMenuMoveUp, "barButtonPopupMenuMoveUp");
            this.barButtonPopupMenuMoveUp.Id = 68;
            this.barButtonPopupMenuMoveUp.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.popup_up_light_16x16;
            this.barButtonPopupMenuMoveUp.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonPopupMenuMoveUp.ImageOptions.ImageIndex")));
            this.barButtonPopupMenuMoveUp.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonPopupMenuMoveUp.ImageOptions.LargeImageIndex")));
            this.barButtonPopupMenuMoveUp.Name = "barButtonPopupMenuMoveUp";
            this.barButtonPopupMenuMoveUp.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonMoveUp_ItemClick);
            // 
            // barButtonPopupMenuMoveDown
            // 
            resources.ApplyResources(this.barButtonPopupMenuMoveDown, "barButtonPopupMenuMoveDown");
            this.barButtonPopupMenuMoveDown.Id = 69;
            this.barButtonPopupMenuMoveDown.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.popup_down_light_16x16;
            this.barButtonPopupMenuMoveDown.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonPopupMenuMoveDown.ImageOptions.ImageIndex")));
            this.barButtonPopupMenuMoveDown.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonPopupMenuMoveDown.ImageOptions.LargeImageIndex")));
            this.barButtonPopupMenuMoveDown.Name = "barButtonPopupMenuMoveDown";
            this.barButtonPopupMenuMoveDown.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonMoveDown_ItemClick);
            // 
            // barButtonPopupMenuCopy
            // 
            resources.ApplyResources(this.barButtonPopupMenuCopy, "barButtonPopupMenuCopy");
            this.barButtonPopupMenuCopy.Id = 70;
            this.barButtonPopupMenuCopy.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.popup_copy_light_16x16;
            this.barButtonPopupMenuCopy.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonPopupMenuCopy.ImageOptions.ImageIndex")));
            this.barButtonPopupMenuCopy.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonPopupMenuCopy.ImageOptions.LargeImageIndex")));
            this.barButtonPopupMenuCopy.Name = "barButtonPopupMenuCopy";
            this.barButtonPopupMenuCopy.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonCopy_ItemClick);
            // 
            // barButtonPopupMenuDelete
            // 
            resources.ApplyResources(this.barButtonPopupMenuDelete, "barButtonPopupMenuDelete");
            this.barButtonPopupMenuDelete.Id = 71;
            this.barButtonPopupMenuDelete.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.popup_delete_light_16x16;
            this.barButtonPopupMenuDelete.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonPopupMenuDelete.ImageOptions.ImageIndex")));
            this.barButtonPopupMenuDelete.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonPopupMenuDelete.ImageOptions.LargeImageIndex")));
            this.barButtonPopupMenuDelete.Name = "barButtonPopupMenuDelete";
            this.barButtonPopupMenuDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonDelete_ItemClick);
            // 
            // barButtonPopupMenuDeleteAll
            // 
            resources.ApplyResources(this.barButtonPopupMenuDeleteAll, "barButtonPopupMenuDeleteAll");
            this.barButtonPopupMenuDeleteAll.Id = 72;
            this.barButtonPopupMenuDeleteAll.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.popup_delete_all_light_16x16;
            this.barButtonPopupMenuDeleteAll.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonPopupMenuDeleteAll.ImageOptions.ImageIndex")));
            this.barButtonPopupMenuDeleteAll.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonPopupMenuDeleteAll.ImageOptions.LargeImageIndex")));
            this.barButtonPopupMenuDeleteAll.Name = "barButtonPopupMenuDeleteAll";
            this.barButtonPopupMenuDeleteAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonDeleteAll_ItemClick);
            // 
            // barButtonPopupMenuSortByIp
            // 
            resources.ApplyResources(this.barButtonPopupMenuSortByIp, "barButtonPopupMenuSortByIp");
            this.barButtonPopupMenuSortByIp.Id = 73;
            this.barButtonPopupMenuSortByIp.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.popup_sort_light_16x16;
            this.barButtonPopupMenuSortByIp.ImageOptions.ImageIndex = ((int)(resources.GetObject("barButtonPopupMenuSortByIp.ImageOptions.ImageIndex")));
            this.barButtonPopupMenuSortByIp.ImageOptions.LargeImageIndex = ((int)(resources.GetObject("barButtonPopupMenuSortByIp.ImageOptions.LargeImageIndex")));
            this.barButtonPopupMenuSortByIp.Name = "barButtonPopupMenuSortByIp";
            this.barButtonPopupMenuSortByIp.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonSortByIp_ItemClick);
            // 
            // popupMenu
            // 
            this.popupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonPopupMenuAdd),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonPopupMenuEdit),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonPopupMenuMoveUp),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonPopupMenuMoveDown),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonPopupMenuCopy),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonPopupMenuDelete),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonPopupMenuDeleteAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonPopupMenuSortByIp)});
            this.popupMenu.Manager = this.barManager;
            this.popupMenu.MenuDrawMode = DevExpress.XtraBars.MenuDrawMode.SmallImagesText;
            this.popupMenu.Name = "popupMenu";
            // 
            // gridViewColumnHeaderExtender
            // 
            this.gridViewColumnHeaderExtender.DrawCheckBoxByDefault = true;
            this.gridViewColumnHeaderExtender.View = this.DataExchangeGridView;
            this.gridViewColumnHeaderExtender.ColumnCheckedChanged += new System.EventHandler<ColumnCheckedChangedEventArgs>(this.GridViewColumnHeaderExtender_ColumnCheckedChanged);
            // 
            // UserControl_DataExchangeTable
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.DataExchangeGridCtrl);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "UserControl_DataExchangeTable";
            this.Load += new System.EventHandler(this.UC_DataExchangeTab_Load);
            ((System.ComponentModel.ISupportInitialize)(this.DataExchangeGridCtrl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DataExchangeGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEditAssumeScanTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
