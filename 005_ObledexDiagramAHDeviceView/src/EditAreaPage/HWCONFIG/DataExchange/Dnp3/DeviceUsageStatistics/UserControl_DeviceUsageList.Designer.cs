namespace Obledex.Diagram.AH.DeviceView.EditAreaPage.HWCONFIG.DataExchange.Dnp3.DeviceUsageStatistics
{
    partial class UserControl_DeviceUsageList
    {
        /// <summary> 
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置受控資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 元件設計工具產生的程式碼

        /// <summary> 
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.treeList = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumnDescription = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnAddressD = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnAddressConflict = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).BeginInit();
            this.SuspendLayout();
            // 
            // treeList
            // 
            this.treeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumnDescription,
            this.treeListColumnAddressD,
            this.treeListColumnAddressConflict});
            this.treeList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeList.Location = new System.Drawing.Point(0, 0);
            this.treeList.Name = "treeList";
            this.treeList.OptionsBehavior.SmartMouseHover = false;
            this.treeList.OptionsCustomization.AllowColumnMoving = false;
            this.treeList.OptionsCustomization.AllowFilter = false;
            this.treeList.OptionsCustomization.AllowSort = false;
            this.treeList.OptionsFind.AllowFindPanel = false;
            this.treeList.OptionsMenu.EnableColumnMenu = false;
            this.treeList.OptionsMenu.ShowAutoFilterRowItem = false;
            this.treeList.OptionsMenu.ShowExpandCollapseItems = false;
            this.treeList.OptionsSelection.EnableAppearanceHotTrackedRow = DevExpress.Utils.DefaultBoolean.True;
            this.treeList.OptionsSelection.SelectNodesOnRightClick = true;
            this.treeList.RowHeight = 30;
            this.treeList.ShowButtonMode = DevExpress.XtraTreeList.ShowButtonModeEnum.ShowAlways;
            this.treeList.Size = new System.Drawing.Size(438, 400);
            this.treeList.TabIndex = 0;
            this.treeList.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.False;
            // 
            // treeListColumnDescription
            // 
            this.treeListColumnDescription.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnDescription.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnDescription.Caption = "Description";
            this.treeListColumnDescription.FieldName = "Description";
            this.treeListColumnDescription.Name = "treeListColumnDescription";
            this.treeListColumnDescription.OptionsColumn.AllowEdit = false;
            this.treeListColumnDescription.OptionsColumn.ReadOnly = true;
            this.treeListColumnDescription.Visible = true;
            this.treeListColumnDescription.VisibleIndex = 0;
            // 
            // treeListColumnAddressD
            // 
            this.treeListColumnAddressD.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnAddressD.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnAddressD.Caption = "D Address";
            this.treeListColumnAddressD.FieldName = "AddressD";
            this.treeListColumnAddressD.Name = "treeListColumnAddressD";
            this.treeListColumnAddressD.OptionsColumn.AllowEdit = false;
            this.treeListColumnAddressD.OptionsColumn.ReadOnly = true;
            this.treeListColumnAddressD.Visible = true;
            this.treeListColumnAddressD.VisibleIndex = 1;
            // 
            // treeListColumnAddressConflict
            // 
            this.treeListColumnAddressConflict.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnAddressConflict.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnAddressConflict.Caption = "Conflict?";
            this.treeListColumnAddressConflict.FieldName = "IsAddressConflict";
            this.treeListColumnAddressConflict.Name = "treeListColumnAddressConflict";
            this.treeListColumnAddressConflict.OptionsColumn.AllowEdit = false;
            this.treeListColumnAddressConflict.OptionsColumn.ReadOnly = true;
            this.treeListColumnAddressConflict.Visible = true;
            this.treeListColumnAddressConflict.VisibleIndex = 2;
            // 
            // UserControl_DeviceUsageList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeList);
            this.Name = "UserControl_DeviceUsageList";
            this.Size = new System.Drawing.Size(438, 400);
            ((System.ComponentModel.ISupportInitialize)(this.treeList)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraTreeList.TreeList treeList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnDescription;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnAddressD;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnAddressConflict;
    }
}
