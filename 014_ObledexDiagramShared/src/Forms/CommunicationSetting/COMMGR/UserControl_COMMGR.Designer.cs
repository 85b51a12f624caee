namespace Obledex.Diagram.Shared.Forms.CommunicationSetting.COMMGR
{
    internal sealed partial class UserControl_COMMGR : UserControlRightSide
    {
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxStationAddress;
        private DevExpress.XtraEditors.LookUpEdit lookUpEdit_IpAddress;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxDriver;
        private DevExpress.XtraEditors.SearchControl searchControl;
        private DevExpress.XtraTreeList.TreeList treeList1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_IpAddress;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Port;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Label;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Type;
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup Root;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroupSetting;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemIpAddress;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemStationAddress;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemDriverName;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemSearchControl;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemTreeListIp;
        private DevExpress.XtraEditors.LookUpEdit lookUpEditConnectivityOption;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemConnectivityOption;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Not from the finalizer: the watcher may have been finalized first, and Mono's watcher
            // throws when it is touched after that, which ends the program.
            if (disposing)
                Destroy();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_COMMGR));
            this.comboBoxDriver = new DevExpress.XtraEditors.ComboBoxEdit();
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.lookUpEditConnectivityOption = new DevExpress.XtraEditors.LookUpEdit();
            this.lookUpEdit_IpAddress = new DevExpress.XtraEditors.LookUpEdit();
            this.searchControl = new DevExpress.XtraEditors.SearchControl();
            this.treeList1 = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn_IpAddress = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Port = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Label = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Type = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.comboBoxStationAddress = new DevExpress.XtraEditors.ComboBoxEdit();
            this.Root = new DevExpress.XtraLayout.LayoutControlGroup();
            this.emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlGroupSetting = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItemIpAddress = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemStationAddress = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemDriverName = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemConnectivityOption = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroup2 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItemSearchControl = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemTreeListIp = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxDriver.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditConnectivityOption.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEdit_IpAddress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.searchControl.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxStationAddress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupSetting)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemIpAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemStationAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemDriverName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemConnectivityOption)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemSearchControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemTreeListIp)).BeginInit();
            this.SuspendLayout();
            // 
            // comboBoxDriver
            // 
            resources.ApplyResources(this.comboBoxDriver, "comboBoxDriver");
            this.comboBoxDriver.Name = "comboBoxDriver";
            this.comboBoxDriver.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxDriver.Properties.Buttons"))))});
            this.comboBoxDriver.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxDriver.StyleController = this.layoutControl1;
            // 
            // layoutControl1
            // 
            this.layoutControl1.AllowCustomization = false;
            this.layoutControl1.Controls.Add(this.lookUpEditConnectivityOption);
            this.layoutControl1.Controls.Add(this.lookUpEdit_IpAddress);
            this.layoutControl1.Controls.Add(this.searchControl);
            this.layoutControl1.Controls.Add(this.comboBoxStationAddress);
            this.layoutControl1.Controls.Add(this.comboBoxDriver);
            this.layoutControl1.Controls.Add(this.treeList1);
            resources.ApplyResources(this.layoutControl1, "layoutControl1");
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(740, 457, 650, 400);
            this.layoutControl1.Root = this.Root;
            // 
            // lookUpEditConnectivityOption
            // 
            resources.ApplyResources(this.lookUpEditConnectivityOption, "lookUpEditConnectivityOption");
            this.lookUpEditConnectivityOption.Name = "lookUpEditConnectivityOption";
            this.lookUpEditConnectivityOption.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("lookUpEditConnectivityOption.Properties.Buttons"))))});
            this.lookUpEditConnectivityOption.StyleController = this.layoutControl1;
            // 
            // lookUpEdit_IpAddress
            // 
            resources.ApplyResources(this.lookUpEdit_IpAddress, "lookUpEdit_IpAddress");
            this.lookUpEdit_IpAddress.Name = "lookUpEdit_IpAddress";
            this.lookUpEdit_IpAddress.Properties.AcceptEditorTextAsNewValue = DevExpress.Utils.DefaultBoolean.False;
            this.lookUpEdit_IpAddress.Properties.AllowDropDownWhenReadOnly = DevExpress.Utils.DefaultBoolean.True;
            this.lookUpEdit_IpAddress.Properties.AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.False;
            this.lookUpEdit_IpAddress.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.lookUpEdit_IpAddress.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("lookUpEdit_IpAddress.Properties.Buttons"))))});
            this.lookUpEdit_IpAddress.Properties.NullText = resources.GetString("lookUpEdit_IpAddress.Properties.NullText");
            this.lookUpEdit_IpAddress.Properties.PopupFilterMode = DevExpress.XtraEditors.PopupFilterMode.StartsWith;
            this.lookUpEdit_IpAddress.Properties.SearchMode = DevExpress.XtraEditors.Controls.SearchMode.OnlyInPopup;
            this.lookUpEdit_IpAddress.ShowToolTips = false;
            this.lookUpEdit_IpAddress.StyleController = this.layoutControl1;
            this.lookUpEdit_IpAddress.EditValueChanged += new System.EventHandler(this.LookUpEdit_IpAddress_EditValueChanged);
            // 
            // searchControl
            // 
            this.searchControl.Client = this.treeList1;
            resources.ApplyResources(this.searchControl, "searchControl");
            this.searchControl.Name = "searchControl";
            this.searchControl.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Repository.ClearButton(),
            new DevExpress.XtraEditors.Repository.SearchButton()});
            this.searchControl.Properties.Client = this.treeList1;
            this.searchControl.Properties.NullValuePrompt = resources.GetString("searchControl.Properties.NullValuePrompt");
            this.searchControl.StyleController = this.layoutControl1;
            this.searchControl.TextChanged += new System.EventHandler(this.SearchControl_TextChanged);
            // 
            // treeList1
            // 
            this.treeList1.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn_IpAddress,
            this.treeListColumn_Port,
            this.treeListColumn_Label,
            this.treeListColumn_Type});
            this.treeList1.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.treeList1, "treeList1");
            this.treeList1.MinWidth = 23;
            this.treeList1.Name = "treeList1";
            this.treeList1.OptionsBehavior.AutoScrollOnSorting = false;
            this.treeList1.OptionsCustomization.AllowColumnMoving = false;
            this.treeList1.OptionsCustomization.AllowFilter = false;
            this.treeList1.OptionsNavigation.UseTabKey = false;
            this.treeList1.OptionsView.FocusRectStyle = DevExpress.XtraTreeList.DrawFocusRectStyle.RowFullFocus;
            this.treeList1.OptionsView.ShowRoot = false;
            this.treeList1.TreeLevelWidth = 20;
            this.treeList1.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.TreeList1_NodeCellStyle);
            this.treeList1.PopupMenuShowing += new DevExpress.XtraTreeList.PopupMenuShowingEventHandler(this.TreeList1_PopupMenuShowing);
            this.treeList1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TreeList1_KeyDown);
            this.treeList1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TreeList1_KeyUp);
            this.treeList1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TreeList1_MouseClick);
            this.treeList1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.TreeList1_MouseDoubleClick);
            // 
            // treeListColumn_IpAddress
            // 
            this.treeListColumn_IpAddress.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn_IpAddress.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn_IpAddress, "treeListColumn_IpAddress");
            this.treeListColumn_IpAddress.FieldName = "IpAddress";
            this.treeListColumn_IpAddress.Name = "treeListColumn_IpAddress";
            this.treeListColumn_IpAddress.OptionsColumn.AllowEdit = false;
            this.treeListColumn_IpAddress.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumn_Port
            // 
            this.treeListColumn_Port.AppearanceCell.Options.UseTextOptions = true;
            this.treeListColumn_Port.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.treeListColumn_Port.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn_Port.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn_Port, "treeListColumn_Port");
            this.treeListColumn_Port.FieldName = "Port";
            this.treeListColumn_Port.Name = "treeListColumn_Port";
            this.treeListColumn_Port.OptionsColumn.AllowEdit = false;
            this.treeListColumn_Port.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumn_Label
            // 
            this.treeListColumn_Label.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn_Label.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn_Label, "treeListColumn_Label");
            this.treeListColumn_Label.FieldName = "Label";
            this.treeListColumn_Label.Name = "treeListColumn_Label";
            this.treeListColumn_Label.OptionsColumn.AllowEdit = false;
            this.treeListColumn_Label.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumn_Type
            // 
            this.treeListColumn_Type.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn_Type.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumn_Type, "treeListColumn_Type");
            this.treeListColumn_Type.FieldName = "Type";
            this.treeListColumn_Type.Name = "treeListColumn_Type";
            this.treeListColumn_Type.OptionsColumn.AllowEdit = false;
            this.treeListColumn_Type.OptionsColumn.ReadOnly = true;
            // 
            // comboBoxStationAddress
            // 
            resources.ApplyResources(this.comboBoxStationAddress, "comboBoxStationAddress");
            this.comboBoxStationAddress.Name = "comboBoxStationAddress";
            this.comboBoxStationAddress.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxStationAddress.Properties.Buttons"))))});
            this.comboBoxStationAddress.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxStationAddress.StyleController = this.layoutControl1;
            // 
            // Root
            // 
            this.Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.Root.GroupBordersVisible = false;
            this.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.emptySpaceItem1,
            this.layoutControlGroupSetting,
            this.layoutControlGroup2});
            this.Root.Name = "Root";
            this.Root.OptionsItemText.TextToControlDistance = 10;
            this.Root.Size = new System.Drawing.Size(622, 593);
            this.Root.TextVisible = false;
            // 
            // emptySpaceItem1
            // 
            this.emptySpaceItem1.AllowHotTrack = false;
            this.emptySpaceItem1.Location = new System.Drawing.Point(0, 144);
            this.emptySpaceItem1.Name = "emptySpaceItem1";
            this.emptySpaceItem1.Size = new System.Drawing.Size(602, 17);
            this.emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlGroupSetting
            // 
            this.layoutControlGroupSetting.AllowCustomizeChildren = false;
            this.layoutControlGroupSetting.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItemIpAddress,
            this.layoutControlItemStationAddress,
            this.layoutControlItemDriverName,
            this.layoutControlItemConnectivityOption});
            this.layoutControlGroupSetting.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroupSetting.Name = "layoutControlGroupSetting";
            this.layoutControlGroupSetting.Padding = new DevExpress.XtraLayout.Utils.Padding(7, 7, 4, 7);
            this.layoutControlGroupSetting.Size = new System.Drawing.Size(602, 144);
            resources.ApplyResources(this.layoutControlGroupSetting, "layoutControlGroupSetting");
            // 
            // layoutControlItemIpAddress
            // 
            this.layoutControlItemIpAddress.Control = this.lookUpEdit_IpAddress;
            this.layoutControlItemIpAddress.ControlAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.layoutControlItemIpAddress.Location = new System.Drawing.Point(0, 81);
            this.layoutControlItemIpAddress.Name = "layoutControlItemIpAddress";
            this.layoutControlItemIpAddress.Size = new System.Drawing.Size(582, 27);
            this.layoutControlItemIpAddress.Spacing = new DevExpress.XtraLayout.Utils.Padding(3, 3, 0, 3);
            resources.ApplyResources(this.layoutControlItemIpAddress, "layoutControlItemIpAddress");
            this.layoutControlItemIpAddress.TextSize = new System.Drawing.Size(112, 14);
            // 
            // layoutControlItemStationAddress
            // 
            this.layoutControlItemStationAddress.Control = this.comboBoxStationAddress;
            this.layoutControlItemStationAddress.ControlAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.layoutControlItemStationAddress.Location = new System.Drawing.Point(0, 54);
            this.layoutControlItemStationAddress.Name = "layoutControlItemStationAddress";
            this.layoutControlItemStationAddress.Size = new System.Drawing.Size(582, 27);
            this.layoutControlItemStationAddress.Spacing = new DevExpress.XtraLayout.Utils.Padding(3, 3, 0, 3);
            resources.ApplyResources(this.layoutControlItemStationAddress, "layoutControlItemStationAddress");
            this.layoutControlItemStationAddress.TextSize = new System.Drawing.Size(112, 14);
            // 
            // layoutControlItemDriverName
            // 
            this.layoutControlItemDriverName.Control = this.comboBoxDriver;
            this.layoutControlItemDriverName.ControlAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.layoutControlItemDriverName.Location = new System.Drawing.Point(0, 27);
            this.layoutControlItemDriverName.Name = "layoutControlItemDriverName";
            this.layoutControlItemDriverName.Size = new System.Drawing.Size(582, 27);
            this.layoutControlItemDriverName.Spacing = new DevExpress.XtraLayout.Utils.Padding(3, 3, 0, 3);
            resources.ApplyResources(this.layoutControlItemDriverName, "layoutControlItemDriverName");
            this.layoutControlItemDriverName.TextSize = new System.Drawing.Size(112, 14);
            // 
            // layoutControlItemConnectivityOption
            // 
            this.layoutControlItemConnectivityOption.Control = this.lookUpEditConnectivityOption;
            this.layoutControlItemConnectivityOption.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItemConnectivityOption.Name = "layoutControlItemConnectivityOption";
            this.layoutControlItemConnectivityOption.Size = new System.Drawing.Size(582, 27);
            this.layoutControlItemConnectivityOption.Spacing = new DevExpress.XtraLayout.Utils.Padding(3, 3, 0, 3);
            resources.ApplyResources(this.layoutControlItemConnectivityOption, "layoutControlItemConnectivityOption");
            this.layoutControlItemConnectivityOption.TextSize = new System.Drawing.Size(112, 14);
            // 
            // layoutControlGroup2
            // 
            this.layoutControlGroup2.AllowCustomizeChildren = false;
            this.layoutControlGroup2.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItemSearchControl,
            this.layoutControlItemTreeListIp});
            this.layoutControlGroup2.Location = new System.Drawing.Point(0, 161);
            this.layoutControlGroup2.Name = "layoutControlGroup2";
            this.layoutControlGroup2.Padding = new DevExpress.XtraLayout.Utils.Padding(7, 7, 7, 7);
            this.layoutControlGroup2.Size = new System.Drawing.Size(602, 412);
            this.layoutControlGroup2.TextVisible = false;
            // 
            // layoutControlItemSearchControl
            // 
            this.layoutControlItemSearchControl.Control = this.searchControl;
            this.layoutControlItemSearchControl.ControlAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.layoutControlItemSearchControl.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItemSearchControl.Name = "layoutControlItemSearchControl";
            this.layoutControlItemSearchControl.Size = new System.Drawing.Size(582, 30);
            this.layoutControlItemSearchControl.Spacing = new DevExpress.XtraLayout.Utils.Padding(3, 3, 3, 3);
            resources.ApplyResources(this.layoutControlItemSearchControl, "layoutControlItemSearchControl");
            this.layoutControlItemSearchControl.TextSize = new System.Drawing.Size(112, 14);
            // 
            // layoutControlItemTreeListIp
            // 
            this.layoutControlItemTreeListIp.Control = this.treeList1;
            this.layoutControlItemTreeListIp.Location = new System.Drawing.Point(0, 30);
            this.layoutControlItemTreeListIp.Name = "layoutControlItemTreeListIp";
            this.layoutControlItemTreeListIp.Size = new System.Drawing.Size(582, 362);
            this.layoutControlItemTreeListIp.Spacing = new DevExpress.XtraLayout.Utils.Padding(3, 3, 3, 3);
            this.layoutControlItemTreeListIp.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItemTreeListIp.TextVisible = false;
            // 
            // UserControl_COMMGR
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.layoutControl1);
            this.DoubleBuffered = true;
            this.Name = "UserControl_COMMGR";
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxDriver.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditConnectivityOption.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEdit_IpAddress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.searchControl.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxStationAddress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupSetting)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemIpAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemStationAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemDriverName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemConnectivityOption)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemSearchControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemTreeListIp)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
