namespace Obledex.Diagram.ECAT.NetworkView.Forms
{
    partial class UserControl_DiaScan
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_DiaScan));
            this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.myRestrictTreeListTask = new SolsaVel.Common.CustomUI.MyRestrictTreeList();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn3 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.groupControlInformation = new DevExpress.XtraEditors.GroupControl();
            this.memoEditInformation = new DevExpress.XtraEditors.MemoEdit();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.simpleButtonScan = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonCancel = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonOk = new DevExpress.XtraEditors.SimpleButton();
            this.tableLayoutPanelMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.myRestrictTreeListTask)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlInformation)).BeginInit();
            this.groupControlInformation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditInformation.Properties)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanelMain
            // 
            resources.ApplyResources(this.tableLayoutPanelMain, "tableLayoutPanelMain");
            this.tableLayoutPanelMain.Controls.Add(this.myRestrictTreeListTask, 0, 0);
            this.tableLayoutPanelMain.Controls.Add(this.groupControlInformation, 0, 1);
            this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanel2, 0, 2);
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            // 
            // myRestrictTreeListTask
            // 
            resources.ApplyResources(this.myRestrictTreeListTask, "myRestrictTreeListTask");
            this.myRestrictTreeListTask.AlwaysExpanded = false;
            this.myRestrictTreeListTask.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn1,
            this.treeListColumn2,
            this.treeListColumn3});
            this.myRestrictTreeListTask.Name = "myRestrictTreeListTask";
            this.myRestrictTreeListTask.OptionsBehavior.ReadOnly = true;
            this.myRestrictTreeListTask.OptionsBehavior.SmartMouseHover = false;
            this.myRestrictTreeListTask.OptionsCustomization.AllowColumnMoving = false;
            this.myRestrictTreeListTask.OptionsCustomization.AllowFilter = false;
            this.myRestrictTreeListTask.OptionsCustomization.AllowSort = false;
            this.myRestrictTreeListTask.OptionsFind.AllowFindPanel = false;
            this.myRestrictTreeListTask.OptionsMenu.EnableColumnMenu = false;
            this.myRestrictTreeListTask.OptionsMenu.ShowAutoFilterRowItem = false;
            this.myRestrictTreeListTask.OptionsMenu.ShowExpandCollapseItems = false;
            this.myRestrictTreeListTask.OptionsSelection.EnableAppearanceHotTrackedRow = DevExpress.Utils.DefaultBoolean.True;
            this.myRestrictTreeListTask.OptionsSelection.SelectNodesOnRightClick = true;
            this.myRestrictTreeListTask.OptionsView.ShowIndicator = false;
            this.myRestrictTreeListTask.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.False;
            this.myRestrictTreeListTask.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.MyRestrictTreeListTask_CustomNodeCellEdit);
            this.myRestrictTreeListTask.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.MyRestrictTreeListTask_ShowingEditor);
            // 
            // treeListColumn1
            // 
            resources.ApplyResources(this.treeListColumn1, "treeListColumn1");
            this.treeListColumn1.AppearanceCell.Options.UseTextOptions = true;
            this.treeListColumn1.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.treeListColumn1.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn1.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumn1.FieldName = "DeviceName";
            this.treeListColumn1.Name = "treeListColumn1";
            // 
            // treeListColumn2
            // 
            resources.ApplyResources(this.treeListColumn2, "treeListColumn2");
            this.treeListColumn2.AppearanceCell.Options.UseTextOptions = true;
            this.treeListColumn2.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.treeListColumn2.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn2.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumn2.FieldName = "DeviceType";
            this.treeListColumn2.Name = "treeListColumn2";
            // 
            // treeListColumn3
            // 
            resources.ApplyResources(this.treeListColumn3, "treeListColumn3");
            this.treeListColumn3.AppearanceCell.Options.UseTextOptions = true;
            this.treeListColumn3.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.treeListColumn3.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumn3.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumn3.FieldName = "AliasAddr";
            this.treeListColumn3.Name = "treeListColumn3";
            // 
            // groupControlInformation
            // 
            resources.ApplyResources(this.groupControlInformation, "groupControlInformation");
            this.groupControlInformation.Controls.Add(this.memoEditInformation);
            this.groupControlInformation.Name = "groupControlInformation";
            this.groupControlInformation.Tag = "訊息";
            // 
            // memoEditInformation
            // 
            resources.ApplyResources(this.memoEditInformation, "memoEditInformation");
            this.memoEditInformation.Name = "memoEditInformation";
            this.memoEditInformation.Properties.AllowFocused = false;
            this.memoEditInformation.Properties.NullValuePrompt = resources.GetString("memoEditInformation.Properties.NullValuePrompt");
            this.memoEditInformation.Properties.ReadOnly = true;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.simpleButtonScan, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.simpleButtonCancel, 3, 0);
            this.tableLayoutPanel2.Controls.Add(this.simpleButtonOk, 2, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // simpleButtonScan
            // 
            resources.ApplyResources(this.simpleButtonScan, "simpleButtonScan");
            this.simpleButtonScan.Name = "simpleButtonScan";
            this.simpleButtonScan.Click += new System.EventHandler(this.SimpleButtonScan_Click);
            // 
            // simpleButtonCancel
            // 
            resources.ApplyResources(this.simpleButtonCancel, "simpleButtonCancel");
            this.simpleButtonCancel.Name = "simpleButtonCancel";
            this.simpleButtonCancel.Click += new System.EventHandler(this.SimpleButtonCancel_Click);
            // 
            // simpleButtonOk
            // 
            resources.ApplyResources(this.simpleButtonOk, "simpleButtonOk");
            this.simpleButtonOk.Name = "simpleButtonOk";
            this.simpleButtonOk.Click += new System.EventHandler(this.SimpleButtonOk_Click);
            // 
            // UserControl_DiaScan
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanelMain);
            this.Name = "UserControl_DiaScan";
            this.tableLayoutPanelMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.myRestrictTreeListTask)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlInformation)).EndInit();
            this.groupControlInformation.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.memoEditInformation.Properties)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraEditors.SimpleButton simpleButtonScan;
        private DevExpress.XtraEditors.SimpleButton simpleButtonCancel;
        private DevExpress.XtraEditors.GroupControl groupControlInformation;
        private DevExpress.XtraEditors.MemoEdit memoEditInformation;
        private DevExpress.XtraEditors.SimpleButton simpleButtonOk;
        private SolsaVel.Common.CustomUI.MyRestrictTreeList myRestrictTreeListTask;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn3;
    }
}
