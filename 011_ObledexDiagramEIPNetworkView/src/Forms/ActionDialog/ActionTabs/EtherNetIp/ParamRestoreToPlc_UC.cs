/*
 * A DevExpress user control that shows the restore tasks built by ParamRestoreToPlc_VC in a grid
 * with checkbox row selection, and runs the checked ones. The constructor binds the read-only memo
 * to the controller's Information text and the grid to its VM_ModelList rows. In each row, the
 * path cell uses the row's own button editor, and a plain click on such a cell opens that editor
 * and presses its first button in one step. The controller raises BeforeShowSettingDialog before
 * it opens a settings dialog, so the grid can close its editor first. RunTask clears the messages
 * and shows the processing form over the task's sub items.
 */
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Layout;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Network.EtherNetIP.Structure;
using System;
using System.Windows.Forms;

namespace Obledex.Diagram.EIP.NetworkView.Forms.ActionDialog.ActionTabs.EtherNetIp
{
    internal partial class ParamRestoreToPlc_UC : XtraUserControl, ITaskRunnableTab, IImplement
    {
        ParamRestoreToPlc_VC _viewController;

        public ParamRestoreToPlc_UC(ParamRestoreToPlc_VC viewController)
        {
            InitializeComponent();

            // InitControl binds to _viewController, so the field must be set before it is called.
            _viewController = viewController;
            InitControl();

            groupControlItem.Text = _viewController.GroupText;

            // Sizes are given in logical units and scaled for the screen DPI, so a 25-unit row is
            // taller on high-DPI displays.
            gridViewTask.RowHeight = SolsaVel.Common.CustomUI.DPI.LogicalToDeviceUnits(25);
            gridViewTask.OptionsSelection.CheckBoxSelectorColumnWidth = SolsaVel.Common.CustomUI.DPI.LogicalToDeviceUnits(23);
            // Column 0 fits its contents. This works because InitControl has already attached the
            // data source.
            gridViewTask.Columns[0].Width = gridViewTask.Columns[0].GetBestWidth();

            // This lets the grid commit and close its in-place editor before the controller opens
            // a modal settings form.
            _viewController.BeforeShowSettingDialog += ViewController_BeforeShowSettingDialog;
        }

        /// <summary>
        /// 按下Action之後配合各個Null值設定限制，使用者不得回到此頁
        /// </summary>
        public Action ActionClickNotify { get; set; }

        /// <summary>
        /// 讓Viewcontroller作更進一步的config structure改變
        /// </summary>
        /// <returns></returns>
        public bool ImplementResult()
        {
            return _viewController.ImplementResult();
        }

        /// <summary>
        /// 執行備份工作
        /// </summary>
        public void RunTask()
        {
            // Through the binding set up in InitControl, clearing Information also empties the
            // memo.
            _viewController.Information = string.Empty;

            // The notification fires before the modal processing form opens.
            ActionClickNotify?.Invoke();

            // ShowDialog blocks until the processing form closes. The form works on the same sub
            // items the grid rows wrap.
            var processForm = new Shared.Forms.ActionDialog.Form_Processing(_viewController.TaskItem.TaskSubItemList, false);
            processForm.ShowDialog(this);
        }

        private void ViewController_BeforeShowSettingDialog()
        {
            gridViewTask.CloseEditor();
        }

        private void InitControl()
        {
            // The memo is read-only, so its text comes only from the controller's Information
            // property.
            this.memoEditInformation.DataBindings.Add("Text", _viewController, "Information", false, DataSourceUpdateMode.OnPropertyChanged);

            // The grid creates its view before the data source is attached.
            gridControlTask.ForceInitialize();
            gridControlTask.DataSource = _viewController.VM_ModelList;
        }

        private void GridViewTask_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
        {
            if (e.Column.FieldName == "Result")
            {
                // A new picture editor is made for each Result cell. Its NullText of a single
                // space leaves cells without a result blank.
                e.RepositoryItem = new RepositoryItemPictureEdit() { NullText = " " };
                return;
            }

            // Rows are the ParamBackup_VM objects from the controller's list.
            var model = gridViewTask.GetRow(e.RowHandle) as ParamBackup_VM;
            if (e.Column.FieldName == "RestorePath")
            {
                // Each row supplies its own button editor. The editor's handlers already know
                // which node's settings dialog to open.
                e.RepositoryItem = model.RepositoryItem;
            }
        }

        private void GridViewTask_RowStyle(object sender, RowStyleEventArgs e)
        {
            // Only the focused row gets the skin's selected color. Checked rows that are not
            // focused keep their normal look.
            if (gridViewTask.FocusedRowHandle == e.RowHandle)
            {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.SELECTED;
                e.HighPriority = false;
            }
        }

        private void GridViewTask_MouseDown(object sender, MouseEventArgs e)
        {
            // With Ctrl held, the click is left to the grid's normal handling.
            if ((ModifierKeys & Keys.Control) != Keys.Control)
            {
                GridView gridView = sender as GridView;
                GridHitInfo info = gridView.CalcHitInfo(e.Location);
                if (info.InRowCell)
                {
                    // The exact runtime type is compared, so subclasses of these editor types do
                    // not match.
                    Type type = info.Column.RealColumnEdit.GetType();
                    if (type == typeof(RepositoryItemButtonEdit) || type == typeof(RepositoryItemTextEdit))
                    {
                        gridView.FocusedRowHandle = info.RowHandle;
                        gridView.FocusedColumn = info.Column;
                        // The cell is focused before ShowEditor so that ActiveEditor refers to
                        // this cell's editor.
                        gridView.ShowEditor();
                        try
                        {
                            // Pressing the first button raises the editor's ButtonClick, which
                            // opens the settings dialog. Marking the event handled stops the grid
                            // from processing the click further. If the active editor is not a
                            // ButtonEdit, the cast throws and the empty catch ignores it.
                            ButtonEdit edit = (ButtonEdit)gridView.ActiveEditor;
                            edit.PerformClick(edit.Properties.Buttons[0]);
                            (e as DXMouseEventArgs).Handled = true;
                        }
                        catch { }
                    }
                }
            }
        }
    }
}
