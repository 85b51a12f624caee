// Adapted from 009 (./UserControl_SlaveCoeObjectDictionary.Designer.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{
    partial class UserControl_SlaveCoeObjectDictionary
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                _viewController?.Dispose();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_SlaveCoeObjectDictionary));
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barButtonUpload = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonDownload = new DevExpress.XtraBars.BarButtonItem();
            this.barEditSearch = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemSearchControl1 = new DevExpress.XtraEditors.Repository.RepositoryItemSearchControl();
            this.treeListParameter = new SolsaVel.Common.CustomUI.MyRestrictTreeList();
            this.treeListColumnIndex = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnFlags = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnValue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnDefaultValue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemCheckEditCheckAll = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barButtonItemExpandAll = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemCollapseAll = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSearchControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeListParameter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEditCheckAll)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager1
            // 
            this.barManager1.AllowMoveBarOnToolbar = false;
            this.barManager1.AllowQuickCustomization = false;
            this.barManager1.AllowShowToolbarsPopup = false;
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonUpload,
            this.barButtonDownload,
            this.barEditSearch,
            this.barButtonItemExpandAll,
            this.barButtonItemCollapseAll});
            this.barManager1.MaxItemId = 7;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemSearchControl1});
            // 
            // bar1
            // 
            this.bar1.BarName = "Tools";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonUpload),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonDownload),
            new DevExpress.XtraBars.LinkPersistInfo(this.barEditSearch)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DisableCustomization = true;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.DrawSizeGrip = true;
            this.bar1.OptionsBar.MinHeight = 24;
            this.bar1.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.bar1, "bar1");
            // 
            // barButtonUpload
            // 
            resources.ApplyResources(this.barButtonUpload, "barButtonUpload");
            this.barButtonUpload.Id = 0;
            this.barButtonUpload.ImageOptions.Image = Properties.Resources.upload_16x16;
            this.barButtonUpload.Name = "barButtonUpload";
            this.barButtonUpload.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barButtonUpload.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonUpload_ItemClick);
            // 
            // barButtonDownload
            // 
            resources.ApplyResources(this.barButtonDownload, "barButtonDownload");
            this.barButtonDownload.Id = 1;
            this.barButtonDownload.ImageOptions.Image = Properties.Resources.download_16x16;
            this.barButtonDownload.Name = "barButtonDownload";
            this.barButtonDownload.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barButtonDownload.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonDownload_ItemClick);
            // 
            // barEditSearch
            // 
            this.barEditSearch.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.barEditSearch.Edit = this.repositoryItemSearchControl1;
            this.barEditSearch.Id = 4;
            this.barEditSearch.Name = "barEditSearch";
            resources.ApplyResources(this.barEditSearch, "barEditSearch");
            // 
            // repositoryItemSearchControl1
            // 
            resources.ApplyResources(this.repositoryItemSearchControl1, "repositoryItemSearchControl1");
            this.repositoryItemSearchControl1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Repository.ClearButton(),
            new DevExpress.XtraEditors.Repository.SearchButton()});
            this.repositoryItemSearchControl1.Client = this.treeListParameter;
            this.repositoryItemSearchControl1.Name = "repositoryItemSearchControl1";
            // 
            // treeListParameter
            // 
            this.treeListParameter.AlwaysExpanded = false;
            this.treeListParameter.CheckBoxFieldName = "IsEnabled";
            this.treeListParameter.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumnIndex,
            this.treeListColumnName,
            this.treeListColumnFlags,
            this.treeListColumnType,
            this.treeListColumnValue,
            this.treeListColumnDefaultValue});
            resources.ApplyResources(this.treeListParameter, "treeListParameter");
            this.treeListParameter.MenuManager = this.barManager1;
            this.treeListParameter.MinWidth = 23;
            this.treeListParameter.Name = "treeListParameter";
            this.treeListParameter.OptionsBehavior.SmartMouseHover = false;
            this.treeListParameter.OptionsCustomization.AllowColumnMoving = false;
            this.treeListParameter.OptionsCustomization.AllowFilter = false;
            this.treeListParameter.OptionsCustomization.AllowSort = false;
            this.treeListParameter.OptionsFilter.ExpandNodesOnFiltering = true;
            this.treeListParameter.OptionsFilter.FilterMode = DevExpress.XtraTreeList.FilterMode.EntireBranch;
            this.treeListParameter.OptionsMenu.EnableColumnMenu = false;
            this.treeListParameter.OptionsMenu.ShowAutoFilterRowItem = false;
            this.treeListParameter.OptionsMenu.ShowExpandCollapseItems = false;
            this.treeListParameter.OptionsSelection.SelectNodesOnRightClick = true;
            this.treeListParameter.OptionsView.CheckBoxStyle = DevExpress.XtraTreeList.DefaultNodeCheckBoxStyle.Check;
            this.treeListParameter.OptionsView.RootCheckBoxStyle = DevExpress.XtraTreeList.NodeCheckBoxStyle.Check;
            this.treeListParameter.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEditCheckAll});
            this.treeListParameter.TreeLevelWidth = 21;
            this.treeListParameter.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.False;
            this.treeListParameter.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.TreeListParameter_CustomNodeCellEdit);
            this.treeListParameter.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.TreeListParameter_NodeCellStyle);
            this.treeListParameter.AfterCheckNode += new DevExpress.XtraTreeList.NodeEventHandler(this.TreeListParameter_AfterCheckNode);
            this.treeListParameter.CustomDrawColumnHeader += new DevExpress.XtraTreeList.CustomDrawColumnHeaderEventHandler(this.TreeListParameter_CustomDrawColumnHeader);
            this.treeListParameter.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.TreeListParameter_CustomDrawNodeCell);
            this.treeListParameter.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.TreeListParameter_ShowingEditor);
            this.treeListParameter.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TreeListParameter_MouseClick);
            this.treeListParameter.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TreeListParameter_MouseUp);
            // 
            // treeListColumnIndex
            // 
            this.treeListColumnIndex.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnIndex.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumnIndex, "treeListColumnIndex");
            this.treeListColumnIndex.FieldName = "Index";
            this.treeListColumnIndex.Name = "treeListColumnIndex";
            // 
            // treeListColumnName
            // 
            this.treeListColumnName.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnName.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumnName, "treeListColumnName");
            this.treeListColumnName.FieldName = "Name";
            this.treeListColumnName.Name = "treeListColumnName";
            // 
            // treeListColumnFlags
            // 
            this.treeListColumnFlags.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnFlags.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumnFlags, "treeListColumnFlags");
            this.treeListColumnFlags.FieldName = "Flags";
            this.treeListColumnFlags.Name = "treeListColumnFlags";
            // 
            // treeListColumnType
            // 
            this.treeListColumnType.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnType.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumnType, "treeListColumnType");
            this.treeListColumnType.FieldName = "Type";
            this.treeListColumnType.Name = "treeListColumnType";
            // 
            // treeListColumnValue
            // 
            this.treeListColumnValue.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnValue.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumnValue, "treeListColumnValue");
            this.treeListColumnValue.FieldName = "DisplayValue";
            this.treeListColumnValue.Name = "treeListColumnValue";
            // 
            // treeListColumnDefaultValue
            // 
            this.treeListColumnDefaultValue.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnDefaultValue.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumnDefaultValue, "treeListColumnDefaultValue");
            this.treeListColumnDefaultValue.FieldName = "DefaultValue";
            this.treeListColumnDefaultValue.Name = "treeListColumnDefaultValue";
            // 
            // repositoryItemCheckEditCheckAll
            // 
            this.repositoryItemCheckEditCheckAll.AllowGrayed = true;
            resources.ApplyResources(this.repositoryItemCheckEditCheckAll, "repositoryItemCheckEditCheckAll");
            this.repositoryItemCheckEditCheckAll.Name = "repositoryItemCheckEditCheckAll";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            this.barDockControlTop.Manager = this.barManager1;
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            this.barDockControlBottom.Manager = this.barManager1;
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            this.barDockControlLeft.Manager = this.barManager1;
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            this.barDockControlRight.Manager = this.barManager1;
            // 
            // barButtonItemExpandAll
            // 
            resources.ApplyResources(this.barButtonItemExpandAll, "barButtonItemExpandAll");
            this.barButtonItemExpandAll.Id = 5;
            this.barButtonItemExpandAll.Name = "barButtonItemExpandAll";
            this.barButtonItemExpandAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemExpandAll_ItemClick);
            // 
            // barButtonItemCollapseAll
            // 
            resources.ApplyResources(this.barButtonItemCollapseAll, "barButtonItemCollapseAll");
            this.barButtonItemCollapseAll.Id = 6;
            this.barButtonItemCollapseAll.Name = "barButtonItemCollapseAll";
            this.barButtonItemCollapseAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemCollapseAll_ItemClick);
            // 
            // popupMenu1
            // 
            this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemExpandAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemCollapseAll)});
            this.popupMenu1.Manager = this.barManager1;
            this.popupMenu1.Name = "popupMenu1";
            // 
            // UserControl_SlaveCoeObjectDictionary
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeListParameter);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "UserControl_SlaveCoeObjectDictionary";
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSearchControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeListParameter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEditCheckAll)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem barButtonUpload;
        private DevExpress.XtraBars.BarButtonItem barButtonDownload;
        private DevExpress.XtraBars.BarEditItem barEditSearch;
        private DevExpress.XtraEditors.Repository.RepositoryItemSearchControl repositoryItemSearchControl1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnIndex;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnFlags;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnType;
        private SolsaVel.Common.CustomUI.MyRestrictTreeList treeListParameter;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnValue;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEditCheckAll;
        private DevExpress.XtraBars.BarButtonItem barButtonItemExpandAll;
        private DevExpress.XtraBars.BarButtonItem barButtonItemCollapseAll;
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnDefaultValue;
    }
}
