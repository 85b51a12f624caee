namespace Obledex.Diagram.EIP.NetworkView.Forms.ActionDialog.ActionTabs.EtherNetIp
{
    partial class ParamRestoreToPlc_UC
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            _viewController?.Dispose();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParamRestoreToPlc_UC));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.groupControlInformation = new DevExpress.XtraEditors.GroupControl();
            this.memoEditInformation = new DevExpress.XtraEditors.MemoEdit();
            this.panel3 = new System.Windows.Forms.Panel();
            this.groupControlItem = new DevExpress.XtraEditors.GroupControl();
            this.gridControlTask = new DevExpress.XtraGrid.GridControl();
            this.gridViewTask = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumnItem = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnPath = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnResult = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.repositoryItemButtonEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.behaviorManager1 = new DevExpress.Utils.Behaviors.BehaviorManager(this.components);
            this.disabledCellEvents1 = new DevExpress.Utils.Behaviors.Common.DisabledCellEvents(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlInformation)).BeginInit();
            this.groupControlInformation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditInformation.Properties)).BeginInit();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlItem)).BeginInit();
            this.groupControlItem.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlTask)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewTask)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.groupControlInformation, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel3, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // groupControlInformation
            // 
            this.groupControlInformation.Controls.Add(this.memoEditInformation);
            resources.ApplyResources(this.groupControlInformation, "groupControlInformation");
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
            // panel3
            // 
            this.panel3.Controls.Add(this.groupControlItem);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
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
            this.gridControlTask.MainView = this.gridViewTask;
            this.gridControlTask.Name = "gridControlTask";
            this.gridControlTask.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1,
            this.repositoryItemButtonEdit1});
            this.gridControlTask.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewTask});
            // 
            // gridViewTask
            // 
            this.gridViewTask.Appearance.SelectedRow.Options.UseBackColor = true;
            this.gridViewTask.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumnItem,
            this.gridColumnPath,
            this.gridColumnResult});
            this.gridViewTask.DetailHeight = 408;
            this.gridViewTask.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFullFocus;
            this.gridViewTask.GridControl = this.gridControlTask;
            this.gridViewTask.Name = "gridViewTask";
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
            this.gridViewTask.RowStyle += new DevExpress.XtraGrid.Views.Grid.RowStyleEventHandler(this.GridViewTask_RowStyle);
            this.gridViewTask.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.GridViewTask_CustomRowCellEdit);
            this.gridViewTask.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GridViewTask_MouseDown);
            // 
            // gridColumnItem
            // 
            this.gridColumnItem.AppearanceHeader.Options.UseTextOptions = true;
            this.gridColumnItem.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.gridColumnItem, "gridColumnItem");
            this.gridColumnItem.FieldName = "Item";
            this.gridColumnItem.MinWidth = 23;
            this.gridColumnItem.Name = "gridColumnItem";
            this.gridColumnItem.OptionsColumn.AllowFocus = false;
            // 
            // gridColumnPath
            // 
            this.gridColumnPath.AppearanceHeader.Options.UseTextOptions = true;
            this.gridColumnPath.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.gridColumnPath, "gridColumnPath");
            this.gridColumnPath.FieldName = "RestorePath";
            this.gridColumnPath.Name = "gridColumnPath";
            this.gridColumnPath.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            // 
            // gridColumnResult
            // 
            this.gridColumnResult.AppearanceHeader.Options.UseTextOptions = true;
            this.gridColumnResult.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.gridColumnResult, "gridColumnResult");
            this.gridColumnResult.FieldName = "Result";
            this.gridColumnResult.MinWidth = 23;
            this.gridColumnResult.Name = "gridColumnResult";
            this.gridColumnResult.OptionsColumn.AllowFocus = false;
            // 
            // repositoryItemCheckEdit1
            // 
            resources.ApplyResources(this.repositoryItemCheckEdit1, "repositoryItemCheckEdit1");
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // repositoryItemButtonEdit1
            // 
            this.repositoryItemButtonEdit1.AllowFocused = false;
            resources.ApplyResources(this.repositoryItemButtonEdit1, "repositoryItemButtonEdit1");
            this.repositoryItemButtonEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemButtonEdit1.Name = "repositoryItemButtonEdit1";
            // 
            // ParamRestoreToPlc_UC
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ParamBackup_UC";
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControlInformation)).EndInit();
            this.groupControlInformation.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.memoEditInformation.Properties)).EndInit();
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControlItem)).EndInit();
            this.groupControlItem.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControlTask)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewTask)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel3;
        private DevExpress.Utils.Behaviors.BehaviorManager behaviorManager1;
        private DevExpress.Utils.Behaviors.Common.DisabledCellEvents disabledCellEvents1;
        private DevExpress.XtraEditors.GroupControl groupControlInformation;
        private DevExpress.XtraEditors.MemoEdit memoEditInformation;
        private DevExpress.XtraEditors.GroupControl groupControlItem;
        private DevExpress.XtraGrid.GridControl gridControlTask;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewTask;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnItem;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnResult;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnPath;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit1;
    }
}
