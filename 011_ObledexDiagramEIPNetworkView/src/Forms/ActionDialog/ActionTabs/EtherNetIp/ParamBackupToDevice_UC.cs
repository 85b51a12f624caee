/*
 * A WinForms control that lists rows from a view controller in a grid, lets the user tick rows and
 * choose a restore path for each, and runs the controller's task list in a modal processing form.
 * The constructor builds the designer controls, binds the grid and a read-only information box to
 * the controller, then scales row and checkbox sizes for DPI. A plain click on a button-edit or
 * text-edit cell opens the editor and presses its first button in one step. Holding Ctrl skips
 * this so that several rows can be selected. The controller is disposed together with the control.
 */
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Obledex.Diagram.Shared.Forms.ActionDialog;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;

namespace Obledex.Diagram.EIP.NetworkView.Forms.ActionDialog.ActionTabs.EtherNetIp
{
    internal class ParamBackupToDevice_UC : XtraUserControl, ITaskRunnableTab, IImplement
    {
        #region Field

        /// <summary>
        /// Supplies the grid rows, group caption, information text and task list, and is disposed
        /// in Dispose.
        /// </summary>
        private ParamBackupToDevice_VC _viewController;

        #endregion Field

        #region Public_Constructors

        public ParamBackupToDevice_UC(ParamBackupToDevice_VC viewController)
        {
            InitializeComponent();
            _viewController = viewController;
            // Must run after the controller is assigned, because the bindings and data source read
            // from it.
            InitControl();
            groupControlItem.Text = _viewController.GroupText;

            gridViewTask.RowHeight = SolsaVel.Common.CustomUI.DPI.LogicalToDeviceUnits(25);
            gridViewTask.OptionsSelection.CheckBoxSelectorColumnWidth = SolsaVel.Common.CustomUI.DPI.LogicalToDeviceUnits(23);
            // The first column is gridColumnItem, fitted to its content after the DPI sizes are
            // set.
            gridViewTask.Columns[0].Width = gridViewTask.Columns[0].GetBestWidth();

            // Ends any open cell editor before the controller shows its settings dialog.
            _viewController.BeforeShowSettingDialog += new Action(ViewController_BeforeShowSettingDialog);
        }

        #endregion Public_Constructors

        #region Public_Properties

        public Action ActionClickNotify { get; set; }

        #endregion Public_Properties

        #region Public_Methods

        public bool ImplementResult()
        {
            return _viewController.ImplementResult();
        }

        public void RunTask()
        {
            // Information is cleared before the run is announced and the processing form opens.
            _viewController.Information = string.Empty;
            ActionClickNotify?.Invoke();

            Form_Processing formProcessing = new Form_Processing(_viewController.TaskItem.TaskSubItemList, false);
            // Blocks until the processing form closes; this control is its owner.
            formProcessing.ShowDialog(this);
        }

        #endregion Public_Methods

        #region Private_Methods

        private void ViewController_BeforeShowSettingDialog()
        {
            gridViewTask.CloseEditor();
        }

        private void InitControl()
        {
            // The binding updates on every property change; the memo itself is read-only.
            memoEditInformation.DataBindings.Add("Text", _viewController, "Information",
                false, DataSourceUpdateMode.OnPropertyChanged);
            // The grid is initialized before the data source is assigned.
            gridControlTask.ForceInitialize();
            gridControlTask.DataSource = _viewController.VM_ModelList;
        }

        private void GridViewTask_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
        {
            if (e.Column.FieldName == nameof(ParamBackup_VM.Result))
            {
                // Each Result cell gets a new picture editor, and its single-space NullText leaves
                // empty results blank.
                RepositoryItemPictureEdit pictureEdit = new RepositoryItemPictureEdit() { NullText = " " };
                e.RepositoryItem = pictureEdit;
            }
            else
            {
                ParamBackup_VM model = gridViewTask.GetRow(e.RowHandle) as ParamBackup_VM;
                if (e.Column.FieldName == nameof(ParamBackup_VM.RestorePath))
                {
                    // Each row supplies its own editor for the RestorePath cell; other columns
                    // keep their column editor.
                    e.RepositoryItem = model.RepositoryItem;
                }
            }
        }

        private void GridViewTask_RowStyle(object sender, RowStyleEventArgs e)
        {
            // Focused-row appearance is turned off in the designer, so this paints the focused row
            // with the skin's selected colour instead. HighPriority false lets other appearance
            // settings take precedence.
            if (gridViewTask.FocusedRowHandle == e.RowHandle)
            {
                e.Appearance.BackColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.SELECTED;
                e.HighPriority = false;
            }
        }

        private void GridViewTask_MouseDown(object sender, MouseEventArgs e)
        {
            //當按下ctrl鍵進行多選不觸發開啟小視窗的動作
            if ((ModifierKeys & Keys.Control) != Keys.Control)
            {
                GridView view = sender as GridView;
                DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo hitInfo = view.CalcHitInfo(e.Location);
                if (hitInfo.InRowCell)
                {
                    // This checks the column's editor, not the per-row editor from
                    // CustomRowCellEdit, and only an exact type match counts.
                    Type type = hitInfo.Column.RealColumnEdit.GetType();
                    if (type == typeof(RepositoryItemButtonEdit) || type == typeof(RepositoryItemTextEdit))
                    {
                        view.FocusedRowHandle = hitInfo.RowHandle;
                        view.FocusedColumn = hitInfo.Column;
                        view.ShowEditor();

                        try
                        {
                            // If the active editor is not a ButtonEdit, the cast throws and the
                            // empty catch swallows it, so the mouse event is not marked handled.
                            ButtonEdit btn = (ButtonEdit)view.ActiveEditor;
                            btn.PerformClick(btn.Properties.Buttons[0]);
                            ((DevExpress.Utils.DXMouseEventArgs)e).Handled = true;
                        }
                        catch { }
                    }
                }
            }
        }

        #endregion Private_Methods

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            // The controller is disposed on both the disposing and finalizer paths, before the
            // designer components.
            _viewController?.Dispose();

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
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

        /// <summary>
        /// Layout and captions come from resources. CheckBoxSelectorField ties each row's selector
        /// checkbox to its IsActive value.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParamBackupToDevice_UC));
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            groupControlInformation = new DevExpress.XtraEditors.GroupControl();
            memoEditInformation = new DevExpress.XtraEditors.MemoEdit();
            panel3 = new System.Windows.Forms.Panel();
            groupControlItem = new DevExpress.XtraEditors.GroupControl();
            gridControlTask = new DevExpress.XtraGrid.GridControl();
            gridViewTask = new DevExpress.XtraGrid.Views.Grid.GridView();
            gridColumnItem = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumnPath = new DevExpress.XtraGrid.Columns.GridColumn();
            gridColumnResult = new DevExpress.XtraGrid.Columns.GridColumn();
            repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            repositoryItemButtonEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            behaviorManager1 = new DevExpress.Utils.Behaviors.BehaviorManager(components);
            disabledCellEvents1 = new DevExpress.Utils.Behaviors.Common.DisabledCellEvents(components);
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)groupControlInformation).BeginInit();
            groupControlInformation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)memoEditInformation.Properties).BeginInit();
            panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)groupControlItem).BeginInit();
            groupControlItem.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)gridControlTask).BeginInit();
            ((System.ComponentModel.ISupportInitialize)gridViewTask).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemCheckEdit1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemButtonEdit1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)behaviorManager1).BeginInit();
            SuspendLayout();
            //
            // tableLayoutPanel1
            //
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(groupControlInformation, 0, 1);
            tableLayoutPanel1.Controls.Add(panel3, 0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            //
            // groupControlInformation
            //
            resources.ApplyResources(groupControlInformation, "groupControlInformation");
            groupControlInformation.Controls.Add(memoEditInformation);
            groupControlInformation.Name = "groupControlInformation";
            groupControlInformation.Tag = "訊息";
            //
            // memoEditInformation
            //
            resources.ApplyResources(memoEditInformation, "memoEditInformation");
            memoEditInformation.Name = "memoEditInformation";
            memoEditInformation.Properties.AllowFocused = false;
            memoEditInformation.Properties.NullValuePrompt = resources.GetString("memoEditInformation.Properties.NullValuePrompt");
            memoEditInformation.Properties.ReadOnly = true;
            //
            // panel3
            //
            resources.ApplyResources(panel3, "panel3");
            panel3.Controls.Add(groupControlItem);
            panel3.Name = "panel3";
            //
            // groupControlItem
            //
            resources.ApplyResources(groupControlItem, "groupControlItem");
            groupControlItem.Controls.Add(gridControlTask);
            groupControlItem.Name = "groupControlItem";
            //
            // gridControlTask
            //
            resources.ApplyResources(gridControlTask, "gridControlTask");
            //
            // gridControlTask.EmbeddedNavigator
            //
            gridControlTask.EmbeddedNavigator.AccessibleDescription = resources.GetString("gridControlTask.EmbeddedNavigator.AccessibleDescription");
            gridControlTask.EmbeddedNavigator.AccessibleName = resources.GetString("gridControlTask.EmbeddedNavigator.AccessibleName");
            gridControlTask.EmbeddedNavigator.AllowHtmlTextInToolTip = ((DevExpress.Utils.DefaultBoolean)resources.GetObject("gridControlTask.EmbeddedNavigator.AllowHtmlTextInToolTip"));
            gridControlTask.EmbeddedNavigator.Anchor = ((System.Windows.Forms.AnchorStyles)resources.GetObject("gridControlTask.EmbeddedNavigator.Anchor"));
            gridControlTask.EmbeddedNavigator.BackgroundImage = ((System.Drawing.Image)resources.GetObject("gridControlTask.EmbeddedNavigator.BackgroundImage"));
            gridControlTask.EmbeddedNavigator.BackgroundImageLayout = ((System.Windows.Forms.ImageLayout)resources.GetObject("gridControlTask.EmbeddedNavigator.BackgroundImageLayout"));
            gridControlTask.EmbeddedNavigator.ImeMode = ((System.Windows.Forms.ImeMode)resources.GetObject("gridControlTask.EmbeddedNavigator.ImeMode"));
            gridControlTask.EmbeddedNavigator.MaximumSize = ((System.Drawing.Size)resources.GetObject("gridControlTask.EmbeddedNavigator.MaximumSize"));
            gridControlTask.EmbeddedNavigator.TextLocation = ((DevExpress.XtraEditors.NavigatorButtonsTextLocation)resources.GetObject("gridControlTask.EmbeddedNavigator.TextLocation"));
            gridControlTask.EmbeddedNavigator.ToolTip = resources.GetString("gridControlTask.EmbeddedNavigator.ToolTip");
            gridControlTask.EmbeddedNavigator.ToolTipIconType = ((DevExpress.Utils.ToolTipIconType)resources.GetObject("gridControlTask.EmbeddedNavigator.ToolTipIconType"));
            gridControlTask.EmbeddedNavigator.ToolTipTitle = resources.GetString("gridControlTask.EmbeddedNavigator.ToolTipTitle");
            gridControlTask.MainView = gridViewTask;
            gridControlTask.Name = "gridControlTask";
            gridControlTask.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] { repositoryItemCheckEdit1, repositoryItemButtonEdit1 });
            gridControlTask.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridViewTask });
            //
            // gridViewTask
            //
            gridViewTask.Appearance.SelectedRow.Options.UseBackColor = true;
            resources.ApplyResources(gridViewTask, "gridViewTask");
            gridViewTask.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { gridColumnItem, gridColumnPath, gridColumnResult });
            gridViewTask.DetailHeight = 408;
            gridViewTask.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFullFocus;
            gridViewTask.GridControl = gridControlTask;
            gridViewTask.Name = "gridViewTask";
            gridViewTask.OptionsCustomization.AllowColumnMoving = false;
            gridViewTask.OptionsCustomization.AllowFilter = false;
            gridViewTask.OptionsCustomization.AllowSort = false;
            gridViewTask.OptionsMenu.EnableColumnMenu = false;
            gridViewTask.OptionsNavigation.UseTabKey = false;
            gridViewTask.OptionsSelection.CheckBoxSelectorColumnWidth = 27;
            gridViewTask.OptionsSelection.CheckBoxSelectorField = nameof(ParamBackup_VM.IsActive);
            gridViewTask.OptionsSelection.EnableAppearanceFocusedCell = false;
            gridViewTask.OptionsSelection.EnableAppearanceFocusedRow = false;
            gridViewTask.OptionsSelection.EnableAppearanceHideSelection = false;
            gridViewTask.OptionsSelection.MultiSelect = true;
            gridViewTask.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.CheckBoxRowSelect;
            gridViewTask.OptionsSelection.ShowCheckBoxSelectorInColumnHeader = DevExpress.Utils.DefaultBoolean.True;
            gridViewTask.OptionsView.ShowGroupPanel = false;
            gridViewTask.OptionsView.ShowIndicator = false;
            gridViewTask.RowStyle += new DevExpress.XtraGrid.Views.Grid.RowStyleEventHandler(this.GridViewTask_RowStyle);
            gridViewTask.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.GridViewTask_CustomRowCellEdit);
            gridViewTask.MouseDown += new MouseEventHandler(this.GridViewTask_MouseDown);
            //
            // gridColumnItem
            //
            gridColumnItem.AppearanceHeader.Options.UseTextOptions = true;
            gridColumnItem.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(gridColumnItem, "gridColumnItem");
            gridColumnItem.FieldName = nameof(ParamBackup_VM.Item);
            gridColumnItem.MinWidth = 23;
            gridColumnItem.Name = "gridColumnItem";
            gridColumnItem.OptionsColumn.AllowFocus = false;
            gridColumnItem.Summary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] { new DevExpress.XtraGrid.GridColumnSummaryItem() });
            //
            // gridColumnPath
            //
            gridColumnPath.AppearanceHeader.Options.UseTextOptions = true;
            gridColumnPath.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(gridColumnPath, "gridColumnPath");
            gridColumnPath.FieldName = nameof(ParamBackup_VM.RestorePath);
            gridColumnPath.Name = "gridColumnPath";
            gridColumnPath.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            gridColumnPath.Summary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] { new DevExpress.XtraGrid.GridColumnSummaryItem() });
            //
            // gridColumnResult
            //
            gridColumnResult.AppearanceHeader.Options.UseTextOptions = true;
            gridColumnResult.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(gridColumnResult, "gridColumnResult");
            gridColumnResult.FieldName = nameof(ParamBackup_VM.Result);
            gridColumnResult.MinWidth = 23;
            gridColumnResult.Name = "gridColumnResult";
            gridColumnResult.OptionsColumn.AllowFocus = false;
            //
            // repositoryItemCheckEdit1
            //
            resources.ApplyResources(repositoryItemCheckEdit1, "repositoryItemCheckEdit1");
            repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            //
            // repositoryItemButtonEdit1
            //
            repositoryItemButtonEdit1.AllowFocused = false;
            resources.ApplyResources(repositoryItemButtonEdit1, "repositoryItemButtonEdit1");
            repositoryItemButtonEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton() });
            repositoryItemButtonEdit1.Name = "repositoryItemButtonEdit1";
            //
            // ParamBackupToDevice_UC
            //
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "ParamBackupToDevice_UC";
            tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)groupControlInformation).EndInit();
            groupControlInformation.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)memoEditInformation.Properties).EndInit();
            panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)groupControlItem).EndInit();
            groupControlItem.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)gridControlTask).EndInit();
            ((System.ComponentModel.ISupportInitialize)gridViewTask).EndInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemCheckEdit1).EndInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemButtonEdit1).EndInit();
            ((System.ComponentModel.ISupportInitialize)behaviorManager1).EndInit();
            ResumeLayout(false);
        }

        #endregion Windows Form Designer generated code
    }
}
