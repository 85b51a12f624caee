namespace Obledex.Diagram.Base.DeviceView.ProductList
{
    partial class UserControl_ProductList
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_ProductList));
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.searchControl1 = new DevExpress.XtraEditors.SearchControl();
            this.treeList = new DevExpress.XtraTreeList.TreeList();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barButtonItemExpandAll = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemCollapseAll = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonAddMultiple = new DevExpress.XtraBars.BarButtonItem();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.xtraScrollableControlInformation = new DevExpress.XtraEditors.XtraScrollableControl();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.labelDevice = new DevExpress.XtraEditors.LabelControl();
            this.labelDescription = new DevExpress.XtraEditors.LabelControl();
            this.labelDescriptionInfo = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.pictureBoxDevice = new System.Windows.Forms.PictureBox();
            this.popupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            this.splitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.searchControl1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).BeginInit();
            this.treeList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            this.xtraScrollableControlInformation.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDevice)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainerControl1
            // 
            resources.ApplyResources(this.splitContainerControl1, "splitContainerControl1");
            this.splitContainerControl1.Horizontal = false;
            this.splitContainerControl1.Name = "splitContainerControl1";
            // 
            // splitContainerControl1.Panel1
            // 
            this.splitContainerControl1.Panel1.Controls.Add(this.searchControl1);
            this.splitContainerControl1.Panel1.Controls.Add(this.treeList);
            resources.ApplyResources(this.splitContainerControl1.Panel1, "splitContainerControl1.Panel1");
            // 
            // splitContainerControl1.Panel2
            // 
            this.splitContainerControl1.Panel2.Controls.Add(this.groupControl1);
            resources.ApplyResources(this.splitContainerControl1.Panel2, "splitContainerControl1.Panel2");
            this.splitContainerControl1.SplitterPosition = 513;
            // 
            // searchControl1
            // 
            this.searchControl1.Client = this.treeList;
            resources.ApplyResources(this.searchControl1, "searchControl1");
            this.searchControl1.MenuManager = this.barManager;
            this.searchControl1.Name = "searchControl1";
            this.searchControl1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Repository.ClearButton(),
            new DevExpress.XtraEditors.Repository.SearchButton()});
            this.searchControl1.Properties.Client = this.treeList;
            this.searchControl1.Properties.NullValuePrompt = resources.GetString("searchControl1.Properties.NullValuePrompt");
            // 
            // treeList
            // 
            this.treeList.Controls.Add(this.barDockControlLeft);
            this.treeList.Controls.Add(this.barDockControlRight);
            this.treeList.Controls.Add(this.barDockControlBottom);
            this.treeList.Controls.Add(this.barDockControlTop);
            resources.ApplyResources(this.treeList, "treeList");
            this.treeList.FixedLineWidth = 1;
            this.treeList.MinWidth = 16;
            this.treeList.Name = "treeList";
            this.treeList.OptionsBehavior.Editable = false;
            this.treeList.OptionsBehavior.SmartMouseHover = false;
            this.treeList.OptionsCustomization.AllowColumnMoving = false;
            this.treeList.OptionsCustomization.AllowFilter = false;
            this.treeList.OptionsCustomization.AllowSort = false;
            this.treeList.OptionsDragAndDrop.DragNodesMode = DevExpress.XtraTreeList.DragNodesMode.Single;
            this.treeList.OptionsFilter.FilterMode = DevExpress.XtraTreeList.FilterMode.ParentBranch;
            this.treeList.OptionsMenu.EnableColumnMenu = false;
            this.treeList.OptionsMenu.EnableFooterMenu = false;
            this.treeList.OptionsMenu.ShowAutoFilterRowItem = false;
            this.treeList.OptionsMenu.ShowExpandCollapseItems = false;
            this.treeList.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.treeList.OptionsSelection.SelectNodesOnRightClick = true;
            this.treeList.OptionsView.ShowIndicator = false;
            this.treeList.OptionsView.ShowTreeLines = DevExpress.Utils.DefaultBoolean.False;
            this.treeList.OptionsView.TreeLineStyle = DevExpress.XtraTreeList.LineStyle.Percent50;
            this.treeList.TreeLevelWidth = 12;
            this.treeList.BeforeDragNode += new DevExpress.XtraTreeList.BeforeDragNodeEventHandler(this.TreeList1_BeforeDragNode);
            this.treeList.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.TreeList_FocusedNodeChanged);
            this.treeList.CalcNodeDragImageIndex += new DevExpress.XtraTreeList.CalcNodeDragImageIndexEventHandler(this.TreeList1_CalcNodeDragImageIndex);
            this.treeList.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.TreeList_CustomDrawNodeCell);
            this.treeList.CustomDrawNodeButton += new DevExpress.XtraTreeList.CustomDrawNodeButtonEventHandler(this.TreeList_CustomDrawNodeButton);
            this.treeList.ColumnFilterChanged += new System.EventHandler(this.TreeList_ColumnFilterChanged);
            this.treeList.DragDrop += new System.Windows.Forms.DragEventHandler(this.TreeList1_DragDrop);
            this.treeList.DragOver += new System.Windows.Forms.DragEventHandler(this.TreeList1_DragOver);
            this.treeList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TreeList_KeyDown);
            this.treeList.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TreeList_MouseClick);
            this.treeList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.TreeList1_MouseDoubleClick);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            this.barDockControlLeft.Manager = this.barManager;
            // 
            // barManager
            // 
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonItemExpandAll,
            this.barButtonItemCollapseAll,
            this.barButtonAddMultiple});
            this.barManager.MaxItemId = 3;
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
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            this.barDockControlRight.Manager = this.barManager;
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
            // barButtonAddMultiple
            // 
            resources.ApplyResources(this.barButtonAddMultiple, "barButtonAddMultiple");
            this.barButtonAddMultiple.Id = 2;
            this.barButtonAddMultiple.Name = "barButtonAddMultiple";
            this.barButtonAddMultiple.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonAddMultiple_ItemClick);
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.xtraScrollableControlInformation);
            resources.ApplyResources(this.groupControl1, "groupControl1");
            this.groupControl1.Name = "groupControl1";
            // 
            // xtraScrollableControlInformation
            // 
            this.xtraScrollableControlInformation.AllowTouchScroll = true;
            resources.ApplyResources(this.xtraScrollableControlInformation, "xtraScrollableControlInformation");
            this.xtraScrollableControlInformation.Controls.Add(this.tableLayoutPanel5);
            this.xtraScrollableControlInformation.Name = "xtraScrollableControlInformation";
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.labelDevice, 0, 1);
            this.tableLayoutPanel5.Controls.Add(this.labelDescription, 0, 3);
            this.tableLayoutPanel5.Controls.Add(this.labelDescriptionInfo, 1, 3);
            this.tableLayoutPanel5.Controls.Add(this.tableLayoutPanel6, 1, 1);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // labelDevice
            // 
            resources.ApplyResources(this.labelDevice, "labelDevice");
            this.labelDevice.Name = "labelDevice";
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.Name = "labelDescription";
            // 
            // labelDescriptionInfo
            // 
            this.labelDescriptionInfo.Appearance.Options.UseTextOptions = true;
            this.labelDescriptionInfo.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.labelDescriptionInfo.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            resources.ApplyResources(this.labelDescriptionInfo, "labelDescriptionInfo");
            this.labelDescriptionInfo.Name = "labelDescriptionInfo";
            // 
            // tableLayoutPanel6
            // 
            resources.ApplyResources(this.tableLayoutPanel6, "tableLayoutPanel6");
            this.tableLayoutPanel6.Controls.Add(this.pictureBoxDevice, 0, 0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            // 
            // pictureBoxDevice
            // 
            this.pictureBoxDevice.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.pictureBoxDevice, "pictureBoxDevice");
            this.pictureBoxDevice.Name = "pictureBoxDevice";
            this.pictureBoxDevice.TabStop = false;
            // 
            // popupMenu
            // 
            this.popupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemExpandAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemCollapseAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonAddMultiple)});
            this.popupMenu.Manager = this.barManager;
            this.popupMenu.Name = "popupMenu";
            this.popupMenu.BeforePopup += new System.ComponentModel.CancelEventHandler(this.PopupMenu1_BeforePopup);
            // 
            // UserControl_ProductList
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainerControl1);
            this.Name = "UserControl_ProductList";
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.searchControl1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).EndInit();
            this.treeList.ResumeLayout(false);
            this.treeList.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.xtraScrollableControlInformation.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this.tableLayoutPanel6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDevice)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).EndInit();
            this.ResumeLayout(false);
        }

        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.BarButtonItem barButtonItemExpandAll;
        private DevExpress.XtraBars.BarButtonItem barButtonItemCollapseAll;
        private DevExpress.XtraBars.BarButtonItem barButtonAddMultiple;
        private DevExpress.XtraBars.PopupMenu popupMenu;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.XtraScrollableControl xtraScrollableControlInformation;
        private DevExpress.XtraEditors.LabelControl labelDescriptionInfo;
        private DevExpress.XtraEditors.LabelControl labelDevice;
        private DevExpress.XtraEditors.LabelControl labelDescription;
        private System.Windows.Forms.PictureBox pictureBoxDevice;
        private DevExpress.XtraTreeList.TreeList treeList;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private DevExpress.XtraEditors.SearchControl searchControl1;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
    }
}
