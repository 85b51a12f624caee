/*
 * A DevExpress user control lists parameter-restore task rows in a grid and shows an information
 * memo; a view controller supplies both and owns the task data. The constructor builds the
 * controls, binds them, fits the grid to the DPI and subscribes to the controller's pre-dialog
 * event. RunTask clears the information text, raises ActionClickNotify and opens a modal
 * processing form over the task's sub-items. A plain click on a button-style cell opens its editor
 * and presses its first button, so one click starts that cell's action.
 */
using DevExpress.Utils.Behaviors.Common;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Network.EtherNetIP;
using Obledex.Diagram.Shared.Forms.ActionDialog;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using DevExpress.Utils;
using DevExpress.Utils.Behaviors;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obledex.Diagram.EIP.NetworkView.Forms.ActionDialog.ActionTabs.EtherNetIp
{
    internal class ParamRestoreToDevice_UC : DevExpress.XtraEditors.XtraUserControl, ITaskRunnableTab, IImplement
    {
        /// <summary>
        /// Supplies the group caption, the Information text, the row list and the task item, and is
        /// disposed together with this control.
        /// </summary>
        private ParamRestoreToDevice_VC _viewController;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel3;
        private BehaviorManager behaviorManager1;
        private DisabledCellEvents disabledCellEvents1;
        private GroupControl groupControlInformation;
        private MemoEdit memoEditInformation;
        private GroupControl groupControlItem;
        private GridControl gridControlTask;
        private GridView gridViewTask;
        private GridColumn gridColumnItem;
        private GridColumn gridColumnResult;
        private RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private GridColumn gridColumnPath;
        private RepositoryItemButtonEdit repositoryItemButtonEdit1;

        public ParamRestoreToDevice_UC(ParamRestoreToDevice_VC viewController)
        {
            InitializeComponent();

            _viewController = viewController;

            // Must run after InitializeComponent, because it binds controls that
            // InitializeComponent creates.
            InitControl();

            groupControlItem.Text = _viewController.GroupText;

            gridViewTask.RowHeight = SolsaVel.Common.CustomUI.DPI.LogicalToDeviceUnits(25);
            gridViewTask.OptionsSelection.CheckBoxSelectorColumnWidth = SolsaVel.Common.CustomUI.DPI.LogicalToDeviceUnits(23);
            // Fits the first column to its content after the row height has been scaled.
            gridViewTask.Columns[0].Width = gridViewTask.Columns[0].GetBestWidth();

            _viewController.BeforeShowSettingDialog += ViewController_BeforeShowSettingDialog;
        }

        public bool ImplementResult()
        {
            return _viewController.ImplementResult();
        }

        public Action ActionClickNotify { get; set; }

        public void RunTask()
        {
            // ShowDialog blocks, so RunTask returns only after the processing form closes.
            _viewController.Information = string.Empty;
            ActionClickNotify?.Invoke();
            new Form_Processing(_viewController.TaskItem.TaskSubItemList, false).ShowDialog(this);
        }

        void ViewController_BeforeShowSettingDialog()
        {
            // CloseEditor validates and posts the value of the cell being edited, so the row holds
            // it before the settings dialog opens.
            gridViewTask.CloseEditor();
        }

        #region 企業物件 - DataBinding Control

        void InitControl()
        {
            // With OnPropertyChanged, every change to the memo text is written to Information at
            // once, not only on validation.
            memoEditInformation.DataBindings.Add("Text", _viewController, "Information", false, DataSourceUpdateMode.OnPropertyChanged);

            // Forces the grid to finish its initialization before the row list is assigned as its
            // data source.
            gridControlTask.ForceInitialize();
            gridControlTask.DataSource = _viewController.VM_ModelList;
        }

        #endregion

        #region Form event


        /// <summary> show結果刻度 </summary>
        void GridViewTask_CustomRowCellEdit(object sender,
            CustomRowCellEditEventArgs e)
        {
            if (e.Column.FieldName == "Result")
            {
                // Every call creates a fresh picture editor, and NullText " " makes a row with no
                // result image show a blank cell.
                e.RepositoryItem = new RepositoryItemPictureEdit()
                {
                    NullText = " ",
                };
            }
            else
            {
                // The `as` cast gives null for a row that is not ParamBackup_VM.
                ParamBackup_VM rowData = gridViewTask.GetRow(e.RowHandle) as ParamBackup_VM;
                if (e.Column.FieldName == "RestorePath")
                {
                    // Each row supplies its own editor for the path column, so different rows can
                    // show different path editors.
                    e.RepositoryItem = rowData.RepositoryItem;
                }
            }
        }

        void GridViewTask_RowStyle(object sender,
           RowStyleEventArgs e)
        {
            if (gridViewTask.FocusedRowHandle == e.RowHandle)
            {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.SELECTED;
                e.HighPriority = false;
            }
        }


        void GridViewTask_MouseDown(object sender,
            MouseEventArgs e)
        {
            //當Ctrl 鍵按下時，使用GridView 自己的多選動作，不執行編輯功能。            
            if ((ModifierKeys & Keys.Control) != Keys.Control)
            {
                GridView gridView = sender as GridView;
                GridHitInfo hitInfo = gridView.CalcHitInfo(e.Location);
                if (hitInfo.InRowCell)
                {
                    // 檢查點擊的是否是編輯器類型為 ButtonEdit
                    Type type = hitInfo.Column.RealColumnEdit.GetType();
                    // The Item and Result columns do not allow focus, so in practice only the path
                    // column's button or text editors reach this point.
                    if (type == typeof(RepositoryItemButtonEdit) || type == typeof(RepositoryItemTextEdit))
                    {
                        gridView.FocusedRowHandle = hitInfo.RowHandle;
                        gridView.FocusedColumn = hitInfo.Column;
                        gridView.ShowEditor();

                        try
                        {
                            // When the active editor is not a ButtonEdit, such as a plain text
                            // editor, the cast throws and the empty catch leaves the click
                            // unhandled.
                            var content = (DevExpress.XtraEditors.ButtonEdit)gridView.ActiveEditor;

                            // Handled stops the grid from processing this mouse-down any further
                            // once the button has been pressed.
                            content.PerformClick(content.Properties.Buttons[0]);

                            ((DXMouseEventArgs)e).Handled = true;
                        }
                        catch 
                        { }
                        
                    }
                }
            }
        }

        #endregion Form event

        protected override void Dispose(bool disposing)
        {
            _viewController?.Dispose();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a table with the task grid above the read-only memo. The grid selects rows with
        /// checkboxes bound to each row's IsActive field, and sorting, filtering and column moving
        /// are switched off.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParamRestoreToPlc_UC));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.groupControlInformation = new GroupControl();
            this.memoEditInformation = new MemoEdit();
            this.panel3 = new System.Windows.Forms.Panel();
            this.groupControlItem = new GroupControl();
            this.gridControlTask = new GridControl();
            this.gridViewTask = new GridView();
            this.gridColumnItem = new GridColumn();
            this.gridColumnPath = new GridColumn();
            this.gridColumnResult = new GridColumn();
            this.repositoryItemCheckEdit1 = new RepositoryItemCheckEdit();
            this.repositoryItemButtonEdit1 = new RepositoryItemButtonEdit();
            this.behaviorManager1 = new BehaviorManager(this.components);
            this.disabledCellEvents1 = new DisabledCellEvents(this.components);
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
            this.gridControlTask.RepositoryItems.AddRange(new RepositoryItem[] {
            this.repositoryItemCheckEdit1,
            this.repositoryItemButtonEdit1});
            this.gridControlTask.ViewCollection.AddRange(new BaseView[] {
            this.gridViewTask});
            // 
            // gridViewTask
            // 
            this.gridViewTask.Appearance.SelectedRow.Options.UseBackColor = true;
            this.gridViewTask.Columns.AddRange(new GridColumn[] {
            this.gridColumnItem,
            this.gridColumnPath,
            this.gridColumnResult});
            this.gridViewTask.DetailHeight = 408;
            this.gridViewTask.FocusRectStyle = DrawFocusRectStyle.RowFullFocus;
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
            this.gridViewTask.OptionsSelection.MultiSelectMode = GridMultiSelectMode.CheckBoxRowSelect;
            this.gridViewTask.OptionsSelection.ShowCheckBoxSelectorInColumnHeader = DefaultBoolean.True;
            this.gridViewTask.OptionsView.ShowGroupPanel = false;
            this.gridViewTask.OptionsView.ShowIndicator = false;
            this.gridViewTask.RowStyle += new RowStyleEventHandler(this.GridViewTask_RowStyle);
            this.gridViewTask.CustomRowCellEdit += new CustomRowCellEditEventHandler(this.GridViewTask_CustomRowCellEdit);
            this.gridViewTask.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GridViewTask_MouseDown);
            // 
            // gridColumnItem
            // 
            this.gridColumnItem.AppearanceHeader.Options.UseTextOptions = true;
            this.gridColumnItem.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            resources.ApplyResources(this.gridColumnItem, "gridColumnItem");
            this.gridColumnItem.FieldName = "Item";
            this.gridColumnItem.MinWidth = 23;
            this.gridColumnItem.Name = "gridColumnItem";
            this.gridColumnItem.OptionsColumn.AllowFocus = false;
            // 
            // gridColumnPath
            // 
            this.gridColumnPath.AppearanceHeader.Options.UseTextOptions = true;
            this.gridColumnPath.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            resources.ApplyResources(this.gridColumnPath, "gridColumnPath");
            this.gridColumnPath.FieldName = "RestorePath";
            this.gridColumnPath.Name = "gridColumnPath";
            this.gridColumnPath.ShowButtonMode = ShowButtonModeEnum.ShowAlways;
            // 
            // gridColumnResult
            // 
            this.gridColumnResult.AppearanceHeader.Options.UseTextOptions = true;
            this.gridColumnResult.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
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
            this.repositoryItemButtonEdit1.Buttons.AddRange(new EditorButton[] {
            new EditorButton()});
            this.repositoryItemButtonEdit1.Name = "repositoryItemButtonEdit1";
            // 
            // ParamRestoreToDevice_UC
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
    }
}
