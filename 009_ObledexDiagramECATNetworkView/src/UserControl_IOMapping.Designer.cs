namespace Obledex.Diagram.ECAT.NetworkView
{
    using System.Drawing;
    partial class UserControl_IOMapping
    {

        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                _treeListAgent?.Dispose();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_IOMapping));
            this.IOMapping_TreeList = new SolsaVel.Common.CustomUI.MyRestrictTreeList();
            this.treeListColumn_Name = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_DataType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Offset = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Size = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Symbol = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Comment = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.barButtonTag = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonClear = new DevExpress.XtraBars.BarButtonItem();
            this.barEditItemSearch = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemSearchControl1 = new DevExpress.XtraEditors.Repository.RepositoryItemSearchControl();
            this.barButtonItemImport = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemExport = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ((System.ComponentModel.ISupportInitialize)(this.IOMapping_TreeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSearchControl1)).BeginInit();
            this.SuspendLayout();
            // 
            // IOMapping_TreeList
            // 
            this.IOMapping_TreeList.AlwaysExpanded = false;
            this.IOMapping_TreeList.Appearance.HeaderPanel.Options.UseTextOptions = true;
            this.IOMapping_TreeList.Appearance.HeaderPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.IOMapping_TreeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn_Name,
            this.treeListColumn_DataType,
            this.treeListColumn_Offset,
            this.treeListColumn_Size,
            this.treeListColumn_Symbol,
            this.treeListColumn_Comment});
            this.IOMapping_TreeList.Cursor = System.Windows.Forms.Cursors.Default;
            this.IOMapping_TreeList.CustomizationFormBounds = new Rectangle(392, 81, 252, 276);
            resources.ApplyResources(this.IOMapping_TreeList, "IOMapping_TreeList");
            this.IOMapping_TreeList.MinWidth = 16;
            this.IOMapping_TreeList.Name = "IOMapping_TreeList";
            this.IOMapping_TreeList.OptionsBehavior.SmartMouseHover = false;
            this.IOMapping_TreeList.OptionsCustomization.AllowColumnMoving = false;
            this.IOMapping_TreeList.OptionsCustomization.AllowFilter = false;
            this.IOMapping_TreeList.OptionsCustomization.AllowSort = false;
            this.IOMapping_TreeList.OptionsMenu.EnableColumnMenu = false;
            this.IOMapping_TreeList.OptionsMenu.ShowAutoFilterRowItem = false;
            this.IOMapping_TreeList.OptionsMenu.ShowExpandCollapseItems = false;
            this.IOMapping_TreeList.OptionsNavigation.UseTabKey = false;
            this.IOMapping_TreeList.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.IOMapping_TreeList.OptionsSelection.SelectNodesOnRightClick = true;
            this.IOMapping_TreeList.TreeLevelWidth = 21;
            this.IOMapping_TreeList.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.True;
            this.IOMapping_TreeList.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.TreeListParameterSetting_CustomNodeCellEdit);
            this.IOMapping_TreeList.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.TreeListParameter_CustomDrawNodeCell);
            this.IOMapping_TreeList.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.TreeListParameter_ShowingEditor);
            this.IOMapping_TreeList.Resize += new System.EventHandler(this.IOMapping_TreeList_Resize);
            // 
            // treeListColumn_Name
            // 
            this.treeListColumn_Name.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn_Name.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn_Name, "treeListColumn_Name");
            this.treeListColumn_Name.FieldName = "Name";
            this.treeListColumn_Name.Name = "treeListColumn_Name";
            // 
            // treeListColumn_DataType
            // 
            this.treeListColumn_DataType.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn_DataType.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn_DataType, "treeListColumn_DataType");
            this.treeListColumn_DataType.FieldName = "DataType";
            this.treeListColumn_DataType.Name = "treeListColumn_DataType";
            // 
            // treeListColumn_Offset
            // 
            this.treeListColumn_Offset.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn_Offset.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn_Offset, "treeListColumn_Offset");
            this.treeListColumn_Offset.FieldName = "Offset";
            this.treeListColumn_Offset.Name = "treeListColumn_Offset";
            // 
            // treeListColumn_Size
            // 
            this.treeListColumn_Size.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn_Size.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn_Size, "treeListColumn_Size");
            this.treeListColumn_Size.FieldName = "BitLenText";
            this.treeListColumn_Size.Name = "treeListColumn_Size";
            // 
            // treeListColumn_Symbol
            // 
            this.treeListColumn_Symbol.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn_Symbol.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn_Symbol, "treeListColumn_Symbol");
            this.treeListColumn_Symbol.FieldName = "Symbol";
            this.treeListColumn_Symbol.Name = "treeListColumn_Symbol";
            // 
            // treeListColumn_Comment
            // 
            this.treeListColumn_Comment.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn_Comment.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn_Comment, "treeListColumn_Comment");
            this.treeListColumn_Comment.FieldName = "Comment";
            this.treeListColumn_Comment.Name = "treeListColumn_Comment";
            // 
            // barManager1
            // 
            this.barManager1.AllowCustomization = false;
            this.barManager1.AllowQuickCustomization = false;
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar2});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonTag,
            this.barButtonClear,
            this.barEditItemSearch,
            this.barButtonItemImport,
            this.barButtonItemExport});
            this.barManager1.MainMenu = this.bar2;
            this.barManager1.MaxItemId = 5;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemSearchControl1});
            // 
            // bar2
            // 
            this.bar2.BarName = "Main menu";
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonTag, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonClear, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(this.barEditItemSearch),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItemImport, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItemExport, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph)});
            this.bar2.OptionsBar.AllowQuickCustomization = false;
            this.bar2.OptionsBar.DisableCustomization = true;
            this.bar2.OptionsBar.DrawDragBorder = false;
            this.bar2.OptionsBar.DrawSizeGrip = true;
            this.bar2.OptionsBar.MinHeight = 24;
            this.bar2.OptionsBar.MultiLine = true;
            this.bar2.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.bar2, "bar2");
            // 
            // barButtonTag
            // 
            resources.ApplyResources(this.barButtonTag, "barButtonTag");
            this.barButtonTag.Id = 0;
            this.barButtonTag.ImageOptions.Image = global::Obledex.Diagram.ECAT.NetworkView.Properties.Resources.tag_light_16x16;
            this.barButtonTag.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonTag.ImageOptions.LargeImage")));
            this.barButtonTag.Name = "barButtonTag";
            this.barButtonTag.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonAutoFillSymbol_ItemClick);
            // 
            // barButtonClear
            // 
            resources.ApplyResources(this.barButtonClear, "barButtonClear");
            this.barButtonClear.Id = 1;
            this.barButtonClear.ImageOptions.Image = global::Obledex.Diagram.ECAT.NetworkView.Properties.Resources.clear_light_16x16;
            this.barButtonClear.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonClear.ImageOptions.LargeImage")));
            this.barButtonClear.Name = "barButtonClear";
            this.barButtonClear.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonClearSymbol_ItemClick);
            // 
            // barEditItemSearch
            // 
            this.barEditItemSearch.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.barEditItemSearch.Edit = this.repositoryItemSearchControl1;
            this.barEditItemSearch.Id = 2;
            this.barEditItemSearch.Name = "barEditItemSearch";
            resources.ApplyResources(this.barEditItemSearch, "barEditItemSearch");
            // 
            // repositoryItemSearchControl1
            // 
            resources.ApplyResources(this.repositoryItemSearchControl1, "repositoryItemSearchControl1");
            this.repositoryItemSearchControl1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Repository.ClearButton(),
            new DevExpress.XtraEditors.Repository.SearchButton()});
            this.repositoryItemSearchControl1.Client = this.IOMapping_TreeList;
            this.repositoryItemSearchControl1.Name = "repositoryItemSearchControl1";
            // 
            // barButtonItemImport
            // 
            resources.ApplyResources(this.barButtonItemImport, "barButtonItemImport");
            this.barButtonItemImport.Id = 3;
            this.barButtonItemImport.ImageOptions.SvgImage = global::Obledex.Diagram.ECAT.NetworkView.Properties.Resources.import;
            this.barButtonItemImport.Name = "barButtonItemImport";
            this.barButtonItemImport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemImport_ItemClick);
            // 
            // barButtonItemExport
            // 
            resources.ApplyResources(this.barButtonItemExport, "barButtonItemExport");
            this.barButtonItemExport.Id = 4;
            this.barButtonItemExport.ImageOptions.SvgImage = global::Obledex.Diagram.ECAT.NetworkView.Properties.Resources.exportfile;
            this.barButtonItemExport.Name = "barButtonItemExport";
            this.barButtonItemExport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemExport_ItemClick);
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
            // bar3
            // 
            this.bar3.BarName = "Status bar";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.bar3, "bar3");
            // 
            // treeListColumn1
            // 
            this.treeListColumn1.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn1.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn1, "treeListColumn1");
            this.treeListColumn1.FieldName = "Symbol";
            this.treeListColumn1.Name = "treeListColumn1";
            // 
            // treeListColumn2
            // 
            this.treeListColumn2.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn2.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn2, "treeListColumn2");
            this.treeListColumn2.FieldName = "Symbol";
            this.treeListColumn2.Name = "treeListColumn2";
            // 
            // UserControl_IOMapping
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.IOMapping_TreeList);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "UserControl_IOMapping";
            this.Load += new System.EventHandler(this.UserControl_IOMapping_Load);
            this.VisibleChanged += new System.EventHandler(this.UserControl_IOMapping_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.IOMapping_TreeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSearchControl1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Name;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_DataType;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Offset;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Size;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Symbol;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Comment;
        private SolsaVel.Common.CustomUI.MyRestrictTreeList IOMapping_TreeList;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.BarButtonItem barButtonTag;
        private DevExpress.XtraBars.BarButtonItem barButtonClear;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarEditItem barEditItemSearch;
        private DevExpress.XtraEditors.Repository.RepositoryItemSearchControl repositoryItemSearchControl1;
        private DevExpress.XtraBars.BarButtonItem barButtonItemImport;
        private DevExpress.XtraBars.BarButtonItem barButtonItemExport;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;

        #endregion
    }
}
