namespace Obledex.Diagram.EIP.NetworkView.Forms.ActionDialog.ActionTabs.EtherNetIp
{
    partial class AdapterScan_UC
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdapterScan_UC));
            DevExpress.Utils.AppearanceObject appearanceObject1 = new DevExpress.Utils.AppearanceObject();
            this.memoEditInformation = new DevExpress.XtraEditors.MemoEdit();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupControlItem = new DevExpress.XtraEditors.GroupControl();
            this.gridControlTask = new DevExpress.XtraGrid.GridControl();
            this.gridViewTask = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumnIp = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnComment = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnDeviceType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnVersion = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.panel3 = new System.Windows.Forms.Panel();
            this.groupControlInformation = new DevExpress.XtraEditors.GroupControl();
            this.behaviorManager1 = new DevExpress.Utils.Behaviors.BehaviorManager(this.components);
            this.disabledCellEvents1 = new DevExpress.Utils.Behaviors.Common.DisabledCellEvents(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditInformation.Properties)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlItem)).BeginInit();
            this.groupControlItem.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlTask)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewTask)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlInformation)).BeginInit();
            this.groupControlInformation.SuspendLayout();
            this.SuspendLayout();
            // 
            // memoEditInformation
            // 
            resources.ApplyResources(this.memoEditInformation, "memoEditInformation");
            this.memoEditInformation.Name = "memoEditInformation";
            this.memoEditInformation.Properties.AllowFocused = false;
            this.memoEditInformation.Properties.NullValuePrompt = resources.GetString("memoEditInformation.Properties.NullValuePrompt");
            this.memoEditInformation.Properties.ReadOnly = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel3, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupControlItem);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // groupControlItem
            // 
            this.groupControlItem.Controls.Add(this.gridControlTask);
            resources.ApplyResources(this.groupControlItem, "groupControlItem");
            this.groupControlItem.Name = "groupControlItem";
            // 
            // gridControlTask
            // 
            resources.ApplyResources(this.gridControlTask, "gridControlTask");
            this.behaviorManager1.SetBehaviors(this.gridViewTask, new DevExpress.Utils.Behaviors.Behavior[] {
            DevExpress.Utils.Behaviors.Common.DisabledCellBehavior.Create(typeof(DevExpress.XtraGrid.Extensions.GridViewDisabledCellSource), "", appearanceObject1, this.disabledCellEvents1)});
            this.gridControlTask.MainView = this.gridViewTask;
            this.gridControlTask.Name = "gridControlTask";
            this.gridControlTask.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1});
            this.gridControlTask.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewTask});
            // 
            // gridViewTask
            // 
            this.gridViewTask.Appearance.SelectedRow.Options.UseBackColor = true;
            this.gridViewTask.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumnIp,
            this.gridColumnComment,
            this.gridColumnDeviceType,
            this.gridColumnVersion});
            this.gridViewTask.DetailHeight = 408;
            this.gridViewTask.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFullFocus;
            this.gridViewTask.GridControl = this.gridControlTask;
            this.gridViewTask.Name = "gridViewTask";
            this.gridViewTask.OptionsBehavior.Editable = false;
            this.gridViewTask.OptionsCustomization.AllowColumnMoving = false;
            this.gridViewTask.OptionsCustomization.AllowFilter = false;
            this.gridViewTask.OptionsCustomization.AllowSort = false;
            this.gridViewTask.OptionsMenu.EnableColumnMenu = false;
            this.gridViewTask.OptionsNavigation.UseTabKey = false;
            this.gridViewTask.OptionsSelection.CheckBoxSelectorColumnWidth = 27;
            this.gridViewTask.OptionsSelection.CheckBoxSelectorField = "IsActive";
            this.gridViewTask.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridViewTask.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.gridViewTask.OptionsSelection.EnableAppearanceHideSelection = false;
            this.gridViewTask.OptionsSelection.MultiSelect = true;
            this.gridViewTask.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.CheckBoxRowSelect;
            this.gridViewTask.OptionsSelection.ShowCheckBoxSelectorInColumnHeader = DevExpress.Utils.DefaultBoolean.True;
            this.gridViewTask.OptionsView.ShowGroupPanel = false;
            this.gridViewTask.OptionsView.ShowIndicator = false;
            this.gridViewTask.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.GridViewTask_RowCellStyle);
            this.gridViewTask.RowStyle += new DevExpress.XtraGrid.Views.Grid.RowStyleEventHandler(this.GridViewTask_RowStyle);
            this.gridViewTask.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.GridViewTask_CustomRowCellEdit);
            // 
            // gridColumnIp
            // 
            this.gridColumnIp.AppearanceHeader.Options.UseTextOptions = true;
            this.gridColumnIp.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.gridColumnIp, "gridColumnIp");
            this.gridColumnIp.FieldName = "Ip";
            this.gridColumnIp.MinWidth = 23;
            this.gridColumnIp.Name = "gridColumnIp";
            // 
            // gridColumnComment
            // 
            this.gridColumnComment.AppearanceHeader.Options.UseTextOptions = true;
            this.gridColumnComment.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.gridColumnComment, "gridColumnComment");
            this.gridColumnComment.FieldName = "Comment";
            this.gridColumnComment.MinWidth = 23;
            this.gridColumnComment.Name = "gridColumnComment";
            // 
            // gridColumnDeviceType
            // 
            this.gridColumnDeviceType.AppearanceHeader.Options.UseTextOptions = true;
            this.gridColumnDeviceType.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.gridColumnDeviceType, "gridColumnDeviceType");
            this.gridColumnDeviceType.FieldName = "DeviceType";
            this.gridColumnDeviceType.Name = "gridColumnDeviceType";
            // 
            // gridColumnVersion
            // 
            this.gridColumnVersion.AppearanceHeader.Options.UseTextOptions = true;
            this.gridColumnVersion.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.gridColumnVersion, "gridColumnVersion");
            this.gridColumnVersion.FieldName = "Version";
            this.gridColumnVersion.Name = "gridColumnVersion";
            // 
            // repositoryItemCheckEdit1
            // 
            resources.ApplyResources(this.repositoryItemCheckEdit1, "repositoryItemCheckEdit1");
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.groupControlInformation);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // groupControlInformation
            // 
            this.groupControlInformation.Controls.Add(this.memoEditInformation);
            resources.ApplyResources(this.groupControlInformation, "groupControlInformation");
            this.groupControlInformation.Name = "groupControlInformation";
            this.groupControlInformation.Tag = "訊息";
            // 
            // AdapterScan_UC
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "UserControl_Eip_Scan";
            ((System.ComponentModel.ISupportInitialize)(this.memoEditInformation.Properties)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControlItem)).EndInit();
            this.groupControlItem.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControlTask)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewTask)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControlInformation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).EndInit();
            this.groupControlInformation.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private DevExpress.XtraEditors.MemoEdit memoEditInformation;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        private DevExpress.XtraEditors.GroupControl groupControlItem;
        private System.Windows.Forms.Panel panel3;
        private DevExpress.XtraEditors.GroupControl groupControlInformation;
        private DevExpress.XtraGrid.GridControl gridControlTask;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewTask;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnIp;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnComment;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnDeviceType;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnVersion;
        private DevExpress.Utils.Behaviors.BehaviorManager behaviorManager1;
        private DevExpress.Utils.Behaviors.Common.DisabledCellEvents disabledCellEvents1;
    }
}
