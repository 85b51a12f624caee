namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.PdoMapping.Overview
{
    partial class UserControl_PdoMappingTable
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                ViewController?.Dispose();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_PdoMappingTable));
            this.treeList1 = new SolsaVel.Common.CustomUI.MyRestrictTreeList();
            this.treeListColumnName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnIndex = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnLength = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem2 = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.behaviorManager1 = new DevExpress.Utils.Behaviors.BehaviorManager(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.treeList1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // treeList1
            // 
            this.treeList1.AlwaysExpanded = false;
            this.treeList1.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumnName,
            this.treeListColumnIndex,
            this.treeListColumnLength});
            resources.ApplyResources(this.treeList1, "treeList1");
            this.treeList1.Name = "treeList1";
            this.treeList1.OptionsBehavior.SmartMouseHover = false;
            this.treeList1.OptionsCustomization.AllowColumnMoving = false;
            this.treeList1.OptionsCustomization.AllowFilter = false;
            this.treeList1.OptionsCustomization.AllowSort = false;
            this.treeList1.OptionsFind.AllowFindPanel = false;
            this.treeList1.OptionsMenu.EnableColumnMenu = false;
            this.treeList1.OptionsMenu.ShowAutoFilterRowItem = false;
            this.treeList1.OptionsMenu.ShowExpandCollapseItems = false;
            this.treeList1.OptionsSelection.EnableAppearanceHotTrackedRow = DevExpress.Utils.DefaultBoolean.True;
            this.treeList1.OptionsSelection.SelectNodesOnRightClick = true;
            this.treeList1.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.False;
            this.treeList1.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.TreeList1_CustomNodeCellEdit);
            this.treeList1.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.TreeList1_NodeCellStyle);
            this.treeList1.NodeChanged += new DevExpress.XtraTreeList.NodeChangedEventHandler(this.TreeList1_NodeChanged);
            this.treeList1.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.TreeList1_FocusedNodeChanged);
            this.treeList1.ShownEditor += new System.EventHandler(this.TreeList1_ShownEditor);
            this.treeList1.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.TreeList1_CustomDrawNodeCell);
            this.treeList1.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.TreeList1_ShowingEditor);
            this.treeList1.CustomRowFilter += new DevExpress.XtraTreeList.CustomRowFilterEventHandler(this.TreeList1_CustomRowFilter);
            this.treeList1.DoubleClick += new System.EventHandler(this.TreeList1_DoubleClick);
            // 
            // treeListColumnName
            // 
            this.treeListColumnName.AppearanceCell.Font = ((System.Drawing.Font)(resources.GetObject("treeListColumnName.AppearanceCell.Font")));
            this.treeListColumnName.AppearanceCell.Options.UseFont = true;
            this.treeListColumnName.AppearanceHeader.Font = ((System.Drawing.Font)(resources.GetObject("treeListColumnName.AppearanceHeader.Font")));
            this.treeListColumnName.AppearanceHeader.Options.UseFont = true;
            this.treeListColumnName.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnName.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumnName, "treeListColumnName");
            this.treeListColumnName.FieldName = "IsAssignedOrName";
            this.treeListColumnName.Name = "treeListColumnName";
            // 
            // treeListColumnIndex
            // 
            this.treeListColumnIndex.AppearanceCell.Font = ((System.Drawing.Font)(resources.GetObject("treeListColumnIndex.AppearanceCell.Font")));
            this.treeListColumnIndex.AppearanceCell.Options.UseFont = true;
            this.treeListColumnIndex.AppearanceHeader.Font = ((System.Drawing.Font)(resources.GetObject("treeListColumnIndex.AppearanceHeader.Font")));
            this.treeListColumnIndex.AppearanceHeader.Options.UseFont = true;
            this.treeListColumnIndex.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnIndex.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumnIndex, "treeListColumnIndex");
            this.treeListColumnIndex.FieldName = "Index";
            this.treeListColumnIndex.Name = "treeListColumnIndex";
            // 
            // treeListColumnLength
            // 
            this.treeListColumnLength.AppearanceCell.Font = ((System.Drawing.Font)(resources.GetObject("treeListColumnLength.AppearanceCell.Font")));
            this.treeListColumnLength.AppearanceCell.Options.UseFont = true;
            this.treeListColumnLength.AppearanceHeader.Font = ((System.Drawing.Font)(resources.GetObject("treeListColumnLength.AppearanceHeader.Font")));
            this.treeListColumnLength.AppearanceHeader.Options.UseFont = true;
            this.treeListColumnLength.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnLength.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumnLength, "treeListColumnLength");
            this.treeListColumnLength.FieldName = "Length";
            this.treeListColumnLength.Name = "treeListColumnLength";
            // 
            // barManager1
            // 
            this.barManager1.AllowCustomization = false;
            this.barManager1.AllowMoveBarOnToolbar = false;
            this.barManager1.AllowQuickCustomization = false;
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar2});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonItem1,
            this.barButtonItem2});
            this.barManager1.MainMenu = this.bar2;
            this.barManager1.MaxItemId = 2;
            // 
            // bar2
            // 
            this.bar2.BarName = "Main menu";
            this.bar2.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem1, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem2)});
            this.bar2.OptionsBar.AllowQuickCustomization = false;
            this.bar2.OptionsBar.DisableCustomization = true;
            this.bar2.OptionsBar.DrawDragBorder = false;
            this.bar2.OptionsBar.DrawSizeGrip = true;
            this.bar2.OptionsBar.MinHeight = 16;
            this.bar2.OptionsBar.MultiLine = true;
            this.bar2.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.bar2, "bar2");
            // 
            // barButtonItem1
            // 
            resources.ApplyResources(this.barButtonItem1, "barButtonItem1");
            this.barButtonItem1.Id = 0;
            this.barButtonItem1.ImageOptions.Image = global::PelreLin.DranoVel.Diagram.ECAT.NetworkView.Properties.Resources.popup_edit_light_16x16;
            this.barButtonItem1.Name = "barButtonItem1";
            this.barButtonItem1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem1_ItemClick);
            // 
            // barButtonItem2
            // 
            resources.ApplyResources(this.barButtonItem2, "barButtonItem2");
            this.barButtonItem2.Id = 1;
            this.barButtonItem2.ImageOptions.Image = global::PelreLin.DranoVel.Diagram.ECAT.NetworkView.Properties.Resources.popup_sort_light_16x16;
            this.barButtonItem2.Name = "barButtonItem2";
            this.barButtonItem2.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barButtonItem2.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem2_ItemClick);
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
            // UserControl_PdoMappingTable
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeList1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "UserControl_PdoMappingTable";
            this.Load += new System.EventHandler(this.UserControl_PdoMappingTable_Load);
            this.VisibleChanged += new System.EventHandler(this.UserControl_PdoMappingTable_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.treeList1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private SolsaVel.Common.CustomUI.MyRestrictTreeList treeList1;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnIndex;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnLength;
        private DevExpress.Utils.Behaviors.BehaviorManager behaviorManager1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem2;
    }
}
