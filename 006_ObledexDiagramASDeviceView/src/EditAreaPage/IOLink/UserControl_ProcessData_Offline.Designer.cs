namespace Obledex.Diagram.AS.DeviceView.EditAreaPage.IOLink
{
    partial class UserControl_ProcessData_Offline
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private DevExpress.XtraEditors.GroupControl groupControlPd;
        private SolsaVel.Common.CustomUI.MyRestrictTreeList treeListAddress;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnPortId;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnInputAddress;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnInputLength;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnOutputAddress;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnOutputLength;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnProcessDataID;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_ProcessData_Offline));
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.treeListAddress = new SolsaVel.Common.CustomUI.MyRestrictTreeList();
            this.treeListColumnPortId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnInputAddress = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnInputLength = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnOutputAddress = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnOutputLength = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnProcessDataID = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.groupControlPd = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeListAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlPd)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.Controls.Add(this.treeListAddress, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.groupControlPd, 0, 1);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // treeListAddress
            // 
            resources.ApplyResources(this.treeListAddress, "treeListAddress");
            this.treeListAddress.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumnPortId,
            this.treeListColumnInputAddress,
            this.treeListColumnInputLength,
            this.treeListColumnOutputAddress,
            this.treeListColumnOutputLength,
            this.treeListColumnProcessDataID});
            this.treeListAddress.Cursor = System.Windows.Forms.Cursors.Default;
            this.treeListAddress.Name = "treeListAddress";
            this.treeListAddress.OptionsBehavior.SmartMouseHover = false;
            this.treeListAddress.OptionsCustomization.AllowColumnMoving = false;
            this.treeListAddress.OptionsCustomization.AllowFilter = false;
            this.treeListAddress.OptionsCustomization.AllowSort = false;
            this.treeListAddress.OptionsMenu.EnableColumnMenu = false;
            this.treeListAddress.OptionsMenu.ShowAutoFilterRowItem = false;
            this.treeListAddress.OptionsMenu.ShowExpandCollapseItems = false;
            this.treeListAddress.OptionsSelection.SelectNodesOnRightClick = true;
            this.treeListAddress.OptionsView.ShowIndicator = false;
            this.treeListAddress.OptionsView.ShowRoot = false;
            this.treeListAddress.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.TreeListAddress_CustomNodeCellEdit);
            this.treeListAddress.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.TreeListAddress_NodeCellStyle);
            this.treeListAddress.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.TreeListAddress_CustomDrawNodeCell);
            this.treeListAddress.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.TreeListAddress_ShowingEditor);
            // 
            // treeListColumnPortId
            // 
            resources.ApplyResources(this.treeListColumnPortId, "treeListColumnPortId");
            this.treeListColumnPortId.AppearanceCell.Options.UseTextOptions = true;
            this.treeListColumnPortId.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnPortId.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnPortId.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnPortId.FieldName = "PortId";
            this.treeListColumnPortId.Name = "treeListColumnPortId";
            // 
            // treeListColumnInputAddress
            // 
            resources.ApplyResources(this.treeListColumnInputAddress, "treeListColumnInputAddress");
            this.treeListColumnInputAddress.AppearanceCell.Options.UseTextOptions = true;
            this.treeListColumnInputAddress.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnInputAddress.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnInputAddress.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnInputAddress.FieldName = "InputAddress";
            this.treeListColumnInputAddress.Name = "treeListColumnInputAddress";
            // 
            // treeListColumnInputLength
            // 
            resources.ApplyResources(this.treeListColumnInputLength, "treeListColumnInputLength");
            this.treeListColumnInputLength.AppearanceCell.Options.UseTextOptions = true;
            this.treeListColumnInputLength.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnInputLength.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnInputLength.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnInputLength.FieldName = "InputLength";
            this.treeListColumnInputLength.Name = "treeListColumnInputLength";
            // 
            // treeListColumnOutputAddress
            // 
            resources.ApplyResources(this.treeListColumnOutputAddress, "treeListColumnOutputAddress");
            this.treeListColumnOutputAddress.AppearanceCell.Options.UseTextOptions = true;
            this.treeListColumnOutputAddress.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnOutputAddress.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnOutputAddress.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnOutputAddress.FieldName = "OutputAddress";
            this.treeListColumnOutputAddress.Name = "treeListColumnOutputAddress";
            // 
            // treeListColumnOutputLength
            // 
            resources.ApplyResources(this.treeListColumnOutputLength, "treeListColumnOutputLength");
            this.treeListColumnOutputLength.AppearanceCell.Options.UseTextOptions = true;
            this.treeListColumnOutputLength.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnOutputLength.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnOutputLength.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnOutputLength.FieldName = "OutputLength";
            this.treeListColumnOutputLength.Name = "treeListColumnOutputLength";
            // 
            // treeListColumnProcessDataID
            // 
            resources.ApplyResources(this.treeListColumnProcessDataID, "treeListColumnProcessDataID");
            this.treeListColumnProcessDataID.AppearanceCell.Options.UseTextOptions = true;
            this.treeListColumnProcessDataID.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnProcessDataID.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnProcessDataID.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnProcessDataID.FieldName = "ProcessDataID";
            this.treeListColumnProcessDataID.Name = "treeListColumnProcessDataID";
            // 
            // groupControlPd
            // 
            resources.ApplyResources(this.groupControlPd, "groupControlPd");
            this.groupControlPd.Name = "groupControlPd";
            // 
            // UserControl_ProcessData_Offline
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "UserControl_ProcessData_Offline";
            this.tableLayoutPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeListAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlPd)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
