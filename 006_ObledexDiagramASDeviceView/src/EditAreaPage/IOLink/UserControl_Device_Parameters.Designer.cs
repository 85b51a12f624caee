namespace Obledex.Diagram.AS.DeviceView.EditAreaPage.IOLink
{
    partial class UserControl_Device_Parameters
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_Device_Parameters));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.treeListParameter = new SolsaVel.Common.CustomUI.MyRowMergeTreeList();
            this.treeListColumnName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnValue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnDataType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnIndex = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnSubindex = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnUnit = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnDefaultValue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnMinimumValue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnMaximumValue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barButtonItemReadSelected = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemReadAll = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemWriteSelected = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemWriteAll = new DevExpress.XtraBars.BarButtonItem();
            this.barCheckItemViewIndex = new DevExpress.XtraBars.BarCheckItem();
            this.barEditItemSearch = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemSearchControl1 = new DevExpress.XtraEditors.Repository.RepositoryItemSearchControl();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barButtonItemExpandAll = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemCollapseAll = new DevExpress.XtraBars.BarButtonItem();
            this.repositoryItemSearchControl2 = new DevExpress.XtraEditors.Repository.RepositoryItemSearchControl();
            this.popupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeListParameter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSearchControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSearchControl2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.treeListParameter, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // treeListParameter
            // 
            this.treeListParameter.AlwaysExpanded = false;
            this.treeListParameter.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumnName,
            this.treeListColumnValue,
            this.treeListColumnDataType,
            this.treeListColumnIndex,
            this.treeListColumnSubindex,
            this.treeListColumnUnit,
            this.treeListColumnDefaultValue,
            this.treeListColumnMinimumValue,
            this.treeListColumnMaximumValue});
            this.treeListParameter.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.treeListParameter, "treeListParameter");
            this.treeListParameter.Name = "treeListParameter";
            this.treeListParameter.OptionsBehavior.SmartMouseHover = false;
            this.treeListParameter.OptionsCustomization.AllowColumnMoving = false;
            this.treeListParameter.OptionsCustomization.AllowFilter = false;
            this.treeListParameter.OptionsCustomization.AllowSort = false;
            this.treeListParameter.OptionsMenu.EnableColumnMenu = false;
            this.treeListParameter.OptionsMenu.ShowAutoFilterRowItem = false;
            this.treeListParameter.OptionsMenu.ShowExpandCollapseItems = false;
            this.treeListParameter.OptionsSelection.SelectNodesOnRightClick = true;
            this.treeListParameter.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.False;
            this.treeListParameter.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.TreeListParameter_CustomNodeCellEdit);
            this.treeListParameter.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.TreeListParameter_NodeCellStyle);
            this.treeListParameter.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.TreeListParameter_FocusedNodeChanged);
            this.treeListParameter.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.TreeListParameter_CustomDrawNodeCell);
            this.treeListParameter.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.TreeListParameter_ShowingEditor);
            this.treeListParameter.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TreeListParameter_MouseClick);
            // 
            // treeListColumnName
            // 
            this.treeListColumnName.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnName.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumnName, "treeListColumnName");
            this.treeListColumnName.FieldName = "Name";
            this.treeListColumnName.Name = "treeListColumnName";
            // 
            // treeListColumnValue
            // 
            this.treeListColumnValue.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnValue.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumnValue, "treeListColumnValue");
            this.treeListColumnValue.FieldName = "FormattedValue";
            this.treeListColumnValue.Name = "treeListColumnValue";
            // 
            // treeListColumnDataType
            // 
            this.treeListColumnDataType.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnDataType.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumnDataType, "treeListColumnDataType");
            this.treeListColumnDataType.FieldName = "DataType";
            this.treeListColumnDataType.Name = "treeListColumnDataType";
            // 
            // treeListColumnIndex
            // 
            this.treeListColumnIndex.AppearanceCell.Options.UseTextOptions = true;
            this.treeListColumnIndex.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.treeListColumnIndex.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnIndex.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumnIndex, "treeListColumnIndex");
            this.treeListColumnIndex.FieldName = "Index";
            this.treeListColumnIndex.Name = "treeListColumnIndex";
            // 
            // treeListColumnSubindex
            // 
            this.treeListColumnSubindex.AppearanceCell.Options.UseTextOptions = true;
            this.treeListColumnSubindex.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.treeListColumnSubindex.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnSubindex.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumnSubindex, "treeListColumnSubindex");
            this.treeListColumnSubindex.FieldName = "Subindex";
            this.treeListColumnSubindex.Name = "treeListColumnSubindex";
            // 
            // treeListColumnUnit
            // 
            this.treeListColumnUnit.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnUnit.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumnUnit, "treeListColumnUnit");
            this.treeListColumnUnit.FieldName = "Unit";
            this.treeListColumnUnit.Name = "treeListColumnUnit";
            // 
            // treeListColumnDefaultValue
            // 
            this.treeListColumnDefaultValue.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnDefaultValue.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumnDefaultValue, "treeListColumnDefaultValue");
            this.treeListColumnDefaultValue.FieldName = "DefaultValue";
            this.treeListColumnDefaultValue.Name = "treeListColumnDefaultValue";
            // 
            // treeListColumnMinimumValue
            // 
            this.treeListColumnMinimumValue.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnMinimumValue.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumnMinimumValue, "treeListColumnMinimumValue");
            this.treeListColumnMinimumValue.FieldName = "MinimumValue";
            this.treeListColumnMinimumValue.Name = "treeListColumnMinimumValue";
            // 
            // treeListColumnMaximumValue
            // 
            this.treeListColumnMaximumValue.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnMaximumValue.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumnMaximumValue, "treeListColumnMaximumValue");
            this.treeListColumnMaximumValue.FieldName = "MaximumValue";
            this.treeListColumnMaximumValue.Name = "treeListColumnMaximumValue";
            // 
            // barManager1
            // 
            this.barManager1.AllowCustomization = false;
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
            this.barButtonItemExpandAll,
            this.barButtonItemCollapseAll,
            this.barButtonItemReadSelected,
            this.barButtonItemReadAll,
            this.barButtonItemWriteSelected,
            this.barButtonItemWriteAll,
            this.barCheckItemViewIndex,
            this.barEditItemSearch,
            this.barButtonItem1});
            this.barManager1.MainMenu = this.bar1;
            this.barManager1.MaxItemId = 12;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemSearchControl1,
            this.repositoryItemSearchControl2});
            this.barManager1.ShowScreenTipsInToolbars = false;
            this.barManager1.ShowShortcutInScreenTips = false;
            this.barManager1.HighlightedLinkChanged += new DevExpress.XtraBars.HighlightedLinkChangedEventHandler(this.BarManager1_HighlightedLinkChanged);
            // 
            // bar1
            // 
            this.bar1.BarName = "Custom 2";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.FloatLocation = new System.Drawing.Point(284, 116);
            this.bar1.FloatSize = new System.Drawing.Size(763, 42);
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItemReadSelected, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItemReadAll, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItemWriteSelected, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItemWriteAll, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barCheckItemViewIndex, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(this.barEditItemSearch),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem1, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DisableCustomization = true;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.DrawSizeGrip = true;
            this.bar1.OptionsBar.MinHeight = 24;
            this.bar1.OptionsBar.MultiLine = true;
            this.bar1.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.bar1, "bar1");
            // 
            // barButtonItemReadSelected
            // 
            resources.ApplyResources(this.barButtonItemReadSelected, "barButtonItemReadSelected");
            this.barButtonItemReadSelected.Id = 2;
            this.barButtonItemReadSelected.ImageOptions.Image = Properties.Resources.editingup_16x16;
            this.barButtonItemReadSelected.Name = "barButtonItemReadSelected";
            this.barButtonItemReadSelected.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemReadSelected_ItemClick);
            // 
            // barButtonItemReadAll
            // 
            resources.ApplyResources(this.barButtonItemReadAll, "barButtonItemReadAll");
            this.barButtonItemReadAll.Id = 3;
            this.barButtonItemReadAll.ImageOptions.Image = Properties.Resources.editingup_16x16;
            this.barButtonItemReadAll.Name = "barButtonItemReadAll";
            this.barButtonItemReadAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemReadAll_ItemClick);
            // 
            // barButtonItemWriteSelected
            // 
            resources.ApplyResources(this.barButtonItemWriteSelected, "barButtonItemWriteSelected");
            this.barButtonItemWriteSelected.Id = 4;
            this.barButtonItemWriteSelected.ImageOptions.Image = Properties.Resources.editingdown_16x16;
            this.barButtonItemWriteSelected.Name = "barButtonItemWriteSelected";
            this.barButtonItemWriteSelected.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemWriteSelected_ItemClick);
            // 
            // barButtonItemWriteAll
            // 
            resources.ApplyResources(this.barButtonItemWriteAll, "barButtonItemWriteAll");
            this.barButtonItemWriteAll.Id = 5;
            this.barButtonItemWriteAll.ImageOptions.Image = Properties.Resources.editingdown_16x16;
            this.barButtonItemWriteAll.Name = "barButtonItemWriteAll";
            this.barButtonItemWriteAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemWriteAll_ItemClick);
            // 
            // barCheckItemViewIndex
            // 
            this.barCheckItemViewIndex.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            resources.ApplyResources(this.barCheckItemViewIndex, "barCheckItemViewIndex");
            this.barCheckItemViewIndex.ContentHorizontalAlignment = DevExpress.XtraBars.BarItemContentAlignment.Stretch;
            this.barCheckItemViewIndex.Id = 6;
            this.barCheckItemViewIndex.ImageOptions.Image = Properties.Resources.show_product_16x16;
            this.barCheckItemViewIndex.Name = "barCheckItemViewIndex";
            this.barCheckItemViewIndex.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckItemViewIndex_ItemClick);
            // 
            // barEditItemSearch
            // 
            this.barEditItemSearch.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.barEditItemSearch.CaptionAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.barEditItemSearch.ContentHorizontalAlignment = DevExpress.XtraBars.BarItemContentAlignment.Stretch;
            this.barEditItemSearch.Edit = this.repositoryItemSearchControl1;
            this.barEditItemSearch.Id = 7;
            this.barEditItemSearch.Name = "barEditItemSearch";
            resources.ApplyResources(this.barEditItemSearch, "barEditItemSearch");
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
            // barButtonItem1
            // 
            resources.ApplyResources(this.barButtonItem1, "barButtonItem1");
            this.barButtonItem1.Id = 11;
            this.barButtonItem1.ImageOptions.Image = Properties.Resources.refresh_16x16;
            this.barButtonItem1.Name = "barButtonItem1";
            this.barButtonItem1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem1_ItemClick);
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
            this.barButtonItemExpandAll.Id = 0;
            this.barButtonItemExpandAll.Name = "barButtonItemExpandAll";
            this.barButtonItemExpandAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemExpandAll_ItemClick);
            // 
            // barButtonItemCollapseAll
            // 
            resources.ApplyResources(this.barButtonItemCollapseAll, "barButtonItemCollapseAll");
            this.barButtonItemCollapseAll.Id = 1;
            this.barButtonItemCollapseAll.Name = "barButtonItemCollapseAll";
            this.barButtonItemCollapseAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemCollapseAll_ItemClick);
            // 
            // repositoryItemSearchControl2
            // 
            resources.ApplyResources(this.repositoryItemSearchControl2, "repositoryItemSearchControl2");
            this.repositoryItemSearchControl2.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Repository.ClearButton(),
            new DevExpress.XtraEditors.Repository.SearchButton()});
            this.repositoryItemSearchControl2.Name = "repositoryItemSearchControl2";
            // 
            // popupMenu
            // 
            this.popupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemExpandAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemCollapseAll)});
            this.popupMenu.Manager = this.barManager1;
            this.popupMenu.Name = "popupMenu";
            // 
            // UserControl_Device_Parameters
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "UserControl_Device_Parameters";
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeListParameter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSearchControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSearchControl2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem barButtonItemExpandAll;
        private DevExpress.XtraBars.BarButtonItem barButtonItemCollapseAll;
        private DevExpress.XtraBars.PopupMenu popupMenu;
        private SolsaVel.Common.CustomUI.MyRowMergeTreeList treeListParameter;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnValue;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnUnit;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnMinimumValue;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnMaximumValue;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnDefaultValue;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarButtonItem barButtonItemReadSelected;
        private DevExpress.XtraBars.BarButtonItem barButtonItemReadAll;
        private DevExpress.XtraBars.BarButtonItem barButtonItemWriteSelected;
        private DevExpress.XtraBars.BarButtonItem barButtonItemWriteAll;
        private DevExpress.XtraBars.BarCheckItem barCheckItemViewIndex;
        private DevExpress.XtraBars.BarEditItem barEditItemSearch;
        private DevExpress.XtraEditors.Repository.RepositoryItemSearchControl repositoryItemSearchControl1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnIndex;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnSubindex;
        private DevExpress.XtraEditors.Repository.RepositoryItemSearchControl repositoryItemSearchControl2;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnDataType;
    }
}
