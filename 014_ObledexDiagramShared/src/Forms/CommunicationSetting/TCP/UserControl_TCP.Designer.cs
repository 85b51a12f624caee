namespace Obledex.Diagram.Shared.Forms.CommunicationSetting.TCP
{
    partial class UserControl_TCP
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            Destroy();
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_TCP));
            this.textEditIpAddress = new DevExpress.XtraEditors.TextEdit();
            this.layoutControl3 = new DevExpress.XtraLayout.LayoutControl();
            this.simpleButtonRefreshNic = new DevExpress.XtraEditors.SimpleButton();
            this.lookUpEditConnectivityOption = new DevExpress.XtraEditors.LookUpEdit();
            this.comboBoxScanNic = new DevExpress.XtraEditors.ComboBoxEdit();
            this.treeList1 = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn_IpAddress = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Label = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Type = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.textEditRetryCount = new DevExpress.XtraEditors.TextEdit();
            this.buttonBroadcastSearch = new DevExpress.XtraEditors.SimpleButton();
            this.textEditTimeout = new DevExpress.XtraEditors.TextEdit();
            this.comboBoxStationAddress = new DevExpress.XtraEditors.ComboBoxEdit();
            this.comboBoxEditNic = new DevExpress.XtraEditors.ComboBoxEdit();
            this.Root = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlGroupSetting = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItemRetryCount = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemTimeoutMs = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemStationAddress = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemIpAddress = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemConnectivityOption = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemNic = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemRefreshNic = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroupBroadcastSearch = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItemScanNic = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemButtonSearch = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemIpList = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem3 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            ((System.ComponentModel.ISupportInitialize)(this.textEditIpAddress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl3)).BeginInit();
            this.layoutControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditConnectivityOption.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxScanNic.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditRetryCount.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditTimeout.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxStationAddress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditNic.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupSetting)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemRetryCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemTimeoutMs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemStationAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemIpAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemConnectivityOption)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemNic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemRefreshNic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupBroadcastSearch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemScanNic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemButtonSearch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemIpList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
            this.SuspendLayout();
            // 
            // textEditIpAddress
            // 
            resources.ApplyResources(this.textEditIpAddress, "textEditIpAddress");
            this.textEditIpAddress.Name = "textEditIpAddress";
            this.textEditIpAddress.Properties.Mask.EditMask = resources.GetString("textEditIpAddress.Properties.Mask.EditMask");
            this.textEditIpAddress.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("textEditIpAddress.Properties.Mask.MaskType")));
            this.textEditIpAddress.StyleController = this.layoutControl3;
            this.textEditIpAddress.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TextEditIpAddress_KeyUp);
            this.textEditIpAddress.Validating += new System.ComponentModel.CancelEventHandler(this.TextEditIpAddress_Validating);
            // 
            // layoutControl3
            // 
            this.layoutControl3.AllowCustomization = false;
            this.layoutControl3.Controls.Add(this.simpleButtonRefreshNic);
            this.layoutControl3.Controls.Add(this.lookUpEditConnectivityOption);
            this.layoutControl3.Controls.Add(this.comboBoxScanNic);
            this.layoutControl3.Controls.Add(this.treeList1);
            this.layoutControl3.Controls.Add(this.textEditRetryCount);
            this.layoutControl3.Controls.Add(this.buttonBroadcastSearch);
            this.layoutControl3.Controls.Add(this.textEditTimeout);
            this.layoutControl3.Controls.Add(this.comboBoxStationAddress);
            this.layoutControl3.Controls.Add(this.textEditIpAddress);
            this.layoutControl3.Controls.Add(this.comboBoxEditNic);
            resources.ApplyResources(this.layoutControl3, "layoutControl3");
            this.layoutControl3.Name = "layoutControl3";
            this.layoutControl3.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(579, 271, 929, 692);
            this.layoutControl3.Root = this.Root;
            // 
            // simpleButtonRefreshNic
            // 
            resources.ApplyResources(this.simpleButtonRefreshNic, "simpleButtonRefreshNic");
            this.simpleButtonRefreshNic.Name = "simpleButtonRefreshNic";
            this.simpleButtonRefreshNic.StyleController = this.layoutControl3;
            this.simpleButtonRefreshNic.Click += new System.EventHandler(this.SimpleButtonRefreshNic_Click);
            // 
            // lookUpEditConnectivityOption
            // 
            resources.ApplyResources(this.lookUpEditConnectivityOption, "lookUpEditConnectivityOption");
            this.lookUpEditConnectivityOption.Name = "lookUpEditConnectivityOption";
            this.lookUpEditConnectivityOption.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("lookUpEditConnectivityOption.Properties.Buttons"))))});
            this.lookUpEditConnectivityOption.StyleController = this.layoutControl3;
            // 
            // comboBoxScanNic
            // 
            resources.ApplyResources(this.comboBoxScanNic, "comboBoxScanNic");
            this.comboBoxScanNic.Name = "comboBoxScanNic";
            this.comboBoxScanNic.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxScanNic.Properties.Buttons"))))});
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.comboBoxScanNic.Properties)).TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxScanNic.StyleController = this.layoutControl3;
            this.comboBoxScanNic.EditValueChanged += new System.EventHandler(this.ComboBoxNic_EditValueChanged);
            // 
            // treeList1
            // 
            this.treeList1.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn_IpAddress,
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
            this.treeList1.OptionsView.FocusRectStyle = DevExpress.XtraTreeList.DrawFocusRectStyle.None;
            this.treeList1.OptionsView.ShowRoot = false;
            this.treeList1.TreeLevelWidth = 21;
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
            resources.ApplyResources(this.treeListColumn_IpAddress, "treeListColumn_IpAddress");
            this.treeListColumn_IpAddress.FieldName = "IPAddress";
            this.treeListColumn_IpAddress.Name = "treeListColumn_IpAddress";
            this.treeListColumn_IpAddress.OptionsColumn.AllowEdit = false;
            this.treeListColumn_IpAddress.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumn_Label
            // 
            this.treeListColumn_Label.AppearanceHeader.Options.UseTextOptions = true;
            resources.ApplyResources(this.treeListColumn_Label, "treeListColumn_Label");
            this.treeListColumn_Label.FieldName = "Description";
            this.treeListColumn_Label.Name = "treeListColumn_Label";
            this.treeListColumn_Label.OptionsColumn.AllowEdit = false;
            this.treeListColumn_Label.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumn_Type
            // 
            this.treeListColumn_Type.AppearanceHeader.Options.UseTextOptions = true;
            resources.ApplyResources(this.treeListColumn_Type, "treeListColumn_Type");
            this.treeListColumn_Type.FieldName = "Device";
            this.treeListColumn_Type.Name = "treeListColumn_Type";
            this.treeListColumn_Type.OptionsColumn.AllowEdit = false;
            this.treeListColumn_Type.OptionsColumn.ReadOnly = true;
            // 
            // textEditRetryCount
            // 
            resources.ApplyResources(this.textEditRetryCount, "textEditRetryCount");
            this.textEditRetryCount.Name = "textEditRetryCount";
            this.textEditRetryCount.StyleController = this.layoutControl3;
            // 
            // buttonBroadcastSearch
            // 
            resources.ApplyResources(this.buttonBroadcastSearch, "buttonBroadcastSearch");
            this.buttonBroadcastSearch.Name = "buttonBroadcastSearch";
            this.buttonBroadcastSearch.StyleController = this.layoutControl3;
            this.buttonBroadcastSearch.Click += new System.EventHandler(this.ButtonBroadcastSearch_Click);
            // 
            // textEditTimeout
            // 
            resources.ApplyResources(this.textEditTimeout, "textEditTimeout");
            this.textEditTimeout.Name = "textEditTimeout";
            this.textEditTimeout.StyleController = this.layoutControl3;
            // 
            // comboBoxStationAddress
            // 
            resources.ApplyResources(this.comboBoxStationAddress, "comboBoxStationAddress");
            this.comboBoxStationAddress.Name = "comboBoxStationAddress";
            this.comboBoxStationAddress.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxStationAddress.Properties.Buttons"))))});
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.comboBoxStationAddress.Properties)).TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxStationAddress.StyleController = this.layoutControl3;
            // 
            // comboBoxEditNic
            // 
            resources.ApplyResources(this.comboBoxEditNic, "comboBoxEditNic");
            this.comboBoxEditNic.Name = "comboBoxEditNic";
            this.comboBoxEditNic.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxEditNic.Properties.Buttons"))))});
            ((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)(this.comboBoxEditNic.Properties)).TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxEditNic.StyleController = this.layoutControl3;
            // 
            // Root
            // 
            this.Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.Root.GroupBordersVisible = false;
            this.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlGroupSetting,
            this.layoutControlGroupBroadcastSearch,
            this.emptySpaceItem1});
            this.Root.Name = "Root";
            this.Root.OptionsItemText.TextToControlDistance = 10;
            this.Root.Size = new System.Drawing.Size(622, 593);
            this.Root.TextVisible = false;
            // 
            // layoutControlGroupSetting
            // 
            this.layoutControlGroupSetting.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItemRetryCount,
            this.layoutControlItemTimeoutMs,
            this.layoutControlItemStationAddress,
            this.layoutControlItemIpAddress,
            this.layoutControlItemConnectivityOption,
            this.layoutControlItemNic,
            this.layoutControlItemRefreshNic});
            this.layoutControlGroupSetting.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroupSetting.Name = "layoutControlGroupSetting";
            this.layoutControlGroupSetting.Padding = new DevExpress.XtraLayout.Utils.Padding(7, 7, 4, 7);
            this.layoutControlGroupSetting.Size = new System.Drawing.Size(602, 206);
            resources.ApplyResources(this.layoutControlGroupSetting, "layoutControlGroupSetting");
            // 
            // layoutControlItemRetryCount
            // 
            this.layoutControlItemRetryCount.ContentVertAlignment = DevExpress.Utils.VertAlignment.Center;
            this.layoutControlItemRetryCount.Control = this.textEditRetryCount;
            resources.ApplyResources(this.layoutControlItemRetryCount, "layoutControlItemRetryCount");
            this.layoutControlItemRetryCount.Location = new System.Drawing.Point(0, 141);
            this.layoutControlItemRetryCount.MaxSize = new System.Drawing.Size(0, 27);
            this.layoutControlItemRetryCount.MinSize = new System.Drawing.Size(184, 27);
            this.layoutControlItemRetryCount.Name = "layoutControlItemRetryCount";
            this.layoutControlItemRetryCount.Size = new System.Drawing.Size(582, 27);
            this.layoutControlItemRetryCount.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItemRetryCount.Spacing = new DevExpress.XtraLayout.Utils.Padding(3, 3, 0, 3);
            this.layoutControlItemRetryCount.TextSize = new System.Drawing.Size(112, 14);
            // 
            // layoutControlItemTimeoutMs
            // 
            this.layoutControlItemTimeoutMs.ContentVertAlignment = DevExpress.Utils.VertAlignment.Center;
            this.layoutControlItemTimeoutMs.Control = this.textEditTimeout;
            resources.ApplyResources(this.layoutControlItemTimeoutMs, "layoutControlItemTimeoutMs");
            this.layoutControlItemTimeoutMs.Location = new System.Drawing.Point(0, 114);
            this.layoutControlItemTimeoutMs.Name = "layoutControlItemTimeoutMs";
            this.layoutControlItemTimeoutMs.Size = new System.Drawing.Size(582, 27);
            this.layoutControlItemTimeoutMs.Spacing = new DevExpress.XtraLayout.Utils.Padding(3, 3, 0, 3);
            this.layoutControlItemTimeoutMs.TextSize = new System.Drawing.Size(112, 14);
            // 
            // layoutControlItemStationAddress
            // 
            this.layoutControlItemStationAddress.ContentVertAlignment = DevExpress.Utils.VertAlignment.Center;
            this.layoutControlItemStationAddress.Control = this.comboBoxStationAddress;
            resources.ApplyResources(this.layoutControlItemStationAddress, "layoutControlItemStationAddress");
            this.layoutControlItemStationAddress.Location = new System.Drawing.Point(0, 87);
            this.layoutControlItemStationAddress.Name = "layoutControlItemStationAddress";
            this.layoutControlItemStationAddress.Size = new System.Drawing.Size(582, 27);
            this.layoutControlItemStationAddress.Spacing = new DevExpress.XtraLayout.Utils.Padding(3, 3, 0, 3);
            this.layoutControlItemStationAddress.TextSize = new System.Drawing.Size(112, 14);
            // 
            // layoutControlItemIpAddress
            // 
            this.layoutControlItemIpAddress.ContentVertAlignment = DevExpress.Utils.VertAlignment.Center;
            this.layoutControlItemIpAddress.Control = this.textEditIpAddress;
            resources.ApplyResources(this.layoutControlItemIpAddress, "layoutControlItemIpAddress");
            this.layoutControlItemIpAddress.Location = new System.Drawing.Point(0, 60);
            this.layoutControlItemIpAddress.Name = "layoutControlItemIpAddress";
            this.layoutControlItemIpAddress.Size = new System.Drawing.Size(582, 27);
            this.layoutControlItemIpAddress.Spacing = new DevExpress.XtraLayout.Utils.Padding(3, 3, 0, 3);
            this.layoutControlItemIpAddress.TextSize = new System.Drawing.Size(112, 14);
            // 
            // layoutControlItemConnectivityOption
            // 
            this.layoutControlItemConnectivityOption.ContentVertAlignment = DevExpress.Utils.VertAlignment.Center;
            this.layoutControlItemConnectivityOption.Control = this.lookUpEditConnectivityOption;
            this.layoutControlItemConnectivityOption.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItemConnectivityOption.Name = "layoutControlItemConnectivityOption";
            this.layoutControlItemConnectivityOption.Size = new System.Drawing.Size(582, 27);
            this.layoutControlItemConnectivityOption.Spacing = new DevExpress.XtraLayout.Utils.Padding(3, 3, 0, 3);
            resources.ApplyResources(this.layoutControlItemConnectivityOption, "layoutControlItemConnectivityOption");
            this.layoutControlItemConnectivityOption.TextSize = new System.Drawing.Size(112, 14);
            // 
            // layoutControlItemNic
            // 
            this.layoutControlItemNic.ContentVertAlignment = DevExpress.Utils.VertAlignment.Center;
            this.layoutControlItemNic.Control = this.comboBoxEditNic;
            this.layoutControlItemNic.Location = new System.Drawing.Point(0, 27);
            this.layoutControlItemNic.Name = "layoutControlItemNic";
            this.layoutControlItemNic.Size = new System.Drawing.Size(470, 33);
            this.layoutControlItemNic.Spacing = new DevExpress.XtraLayout.Utils.Padding(3, 3, 0, 3);
            resources.ApplyResources(this.layoutControlItemNic, "layoutControlItemNic");
            this.layoutControlItemNic.TextSize = new System.Drawing.Size(112, 14);
            // 
            // layoutControlItemRefreshNic
            // 
            this.layoutControlItemRefreshNic.ContentVertAlignment = DevExpress.Utils.VertAlignment.Center;
            this.layoutControlItemRefreshNic.Control = this.simpleButtonRefreshNic;
            this.layoutControlItemRefreshNic.Location = new System.Drawing.Point(470, 27);
            this.layoutControlItemRefreshNic.Name = "layoutControlItemRefreshNic";
            this.layoutControlItemRefreshNic.Size = new System.Drawing.Size(112, 33);
            this.layoutControlItemRefreshNic.Spacing = new DevExpress.XtraLayout.Utils.Padding(3, 3, 0, 3);
            this.layoutControlItemRefreshNic.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItemRefreshNic.TextVisible = false;
            // 
            // layoutControlGroupBroadcastSearch
            // 
            this.layoutControlGroupBroadcastSearch.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItemScanNic,
            this.layoutControlItemButtonSearch,
            this.layoutControlItemIpList,
            this.emptySpaceItem2,
            this.emptySpaceItem3});
            this.layoutControlGroupBroadcastSearch.Location = new System.Drawing.Point(0, 222);
            this.layoutControlGroupBroadcastSearch.Name = "layoutControlGroupBroadcastSearch";
            this.layoutControlGroupBroadcastSearch.Padding = new DevExpress.XtraLayout.Utils.Padding(7, 7, 7, 7);
            this.layoutControlGroupBroadcastSearch.Size = new System.Drawing.Size(602, 351);
            resources.ApplyResources(this.layoutControlGroupBroadcastSearch, "layoutControlGroupBroadcastSearch");
            // 
            // layoutControlItemScanNic
            // 
            this.layoutControlItemScanNic.Control = this.comboBoxScanNic;
            resources.ApplyResources(this.layoutControlItemScanNic, "layoutControlItemScanNic");
            this.layoutControlItemScanNic.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItemScanNic.Name = "layoutControlItemScanNic";
            this.layoutControlItemScanNic.Size = new System.Drawing.Size(421, 32);
            this.layoutControlItemScanNic.TextSize = new System.Drawing.Size(112, 14);
            this.layoutControlItemScanNic.TrimClientAreaToControl = false;
            // 
            // layoutControlItemButtonSearch
            // 
            this.layoutControlItemButtonSearch.Control = this.buttonBroadcastSearch;
            resources.ApplyResources(this.layoutControlItemButtonSearch, "layoutControlItemButtonSearch");
            this.layoutControlItemButtonSearch.Location = new System.Drawing.Point(442, 0);
            this.layoutControlItemButtonSearch.Name = "layoutControlItemButtonSearch";
            this.layoutControlItemButtonSearch.Size = new System.Drawing.Size(140, 32);
            this.layoutControlItemButtonSearch.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItemButtonSearch.TextVisible = false;
            // 
            // layoutControlItemIpList
            // 
            this.layoutControlItemIpList.Control = this.treeList1;
            this.layoutControlItemIpList.Location = new System.Drawing.Point(0, 42);
            this.layoutControlItemIpList.Name = "layoutControlItemIpList";
            this.layoutControlItemIpList.Size = new System.Drawing.Size(582, 268);
            this.layoutControlItemIpList.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItemIpList.TextVisible = false;
            // 
            // emptySpaceItem2
            // 
            this.emptySpaceItem2.AllowHotTrack = false;
            this.emptySpaceItem2.Location = new System.Drawing.Point(0, 32);
            this.emptySpaceItem2.Name = "emptySpaceItem2";
            this.emptySpaceItem2.Size = new System.Drawing.Size(582, 10);
            this.emptySpaceItem2.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem3
            // 
            this.emptySpaceItem3.AllowHotTrack = false;
            this.emptySpaceItem3.Location = new System.Drawing.Point(421, 0);
            this.emptySpaceItem3.Name = "emptySpaceItem3";
            this.emptySpaceItem3.Size = new System.Drawing.Size(21, 32);
            this.emptySpaceItem3.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem1
            // 
            this.emptySpaceItem1.AllowHotTrack = false;
            this.emptySpaceItem1.Location = new System.Drawing.Point(0, 206);
            this.emptySpaceItem1.Name = "emptySpaceItem1";
            this.emptySpaceItem1.Size = new System.Drawing.Size(602, 16);
            this.emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
            // 
            // UserControl_TCP
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.layoutControl3);
            this.DoubleBuffered = true;
            this.Name = "UserControl_TCP";
            ((System.ComponentModel.ISupportInitialize)(this.textEditIpAddress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl3)).EndInit();
            this.layoutControl3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditConnectivityOption.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxScanNic.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeList1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditRetryCount.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditTimeout.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxStationAddress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditNic.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupSetting)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemRetryCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemTimeoutMs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemStationAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemIpAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemConnectivityOption)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemNic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemRefreshNic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupBroadcastSearch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemScanNic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemButtonSearch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemIpList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxStationAddress;
        private DevExpress.XtraEditors.TextEdit textEditRetryCount;
        private DevExpress.XtraEditors.TextEdit textEditTimeout;
        private DevExpress.XtraEditors.TextEdit textEditIpAddress;
        private DevExpress.XtraTreeList.TreeList treeList1;
        private DevExpress.XtraEditors.SimpleButton buttonBroadcastSearch;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxScanNic;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_IpAddress;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Label;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Type;
        private DevExpress.XtraLayout.LayoutControl layoutControl3;
        private DevExpress.XtraLayout.LayoutControlGroup Root;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroupBroadcastSearch;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemScanNic;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemButtonSearch;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemIpList;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem2;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem3;
        private DevExpress.XtraEditors.LookUpEdit lookUpEditConnectivityOption;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditNic;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroupSetting;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemRetryCount;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemTimeoutMs;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemStationAddress;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemIpAddress;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemConnectivityOption;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemNic;
        private DevExpress.XtraEditors.SimpleButton simpleButtonRefreshNic;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemRefreshNic;
    }
}
