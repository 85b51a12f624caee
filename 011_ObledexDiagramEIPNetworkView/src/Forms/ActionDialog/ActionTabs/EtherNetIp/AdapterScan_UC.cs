/*
 * Hosts the adapter scan tab. The constructor binds the memo to the controller's Information text
 * and the grid to its ScannedDevices list, and routes the controller's RunOnUiThread requests
 * through Control.Invoke so list changes made during the scan run on the UI thread. RunTask clears
 * the message text, raises ActionClickNotify, then runs the controller's task sub-items in a modal
 * Form_Processing dialog. Rows whose view model is read-only are drawn with the cannot-edit
 * colours and disabled, and the designer ties the grid's checkbox column to IsActive.
 */
using SolsaVel.Common.CustomUI;
using DevExpress.Utils.Behaviors.Common;
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using Obledex.Diagram.Shared.Forms.ActionDialog;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;

namespace Obledex.Diagram.EIP.NetworkView.Forms.ActionDialog.ActionTabs.EtherNetIp
{
    internal partial class AdapterScan_UC : XtraUserControl, ITaskRunnableTab, IImplement
    {
        private AdapterScan_VC _viewController;

        public AdapterScan_UC(AdapterScan_VC viewController)
        {
            InitializeComponent();

            this._viewController = viewController;
            // Subscribed before InitControl and before any scan can run, so no UI-thread request
            // from the scan is missed.
            this._viewController.RunOnUiThread += this.ViewController_RunOnUiThread;
            this.InitControl();
            this.groupControlItem.Text = _viewController.GroupText;

            // Row height and checkbox column width are scaled from logical units at run time,
            // replacing the designer's fixed 27-pixel checkbox width.
            this.gridViewTask.RowHeight = DPI.LogicalToDeviceUnits(25);
            this.gridViewTask.OptionsSelection.CheckBoxSelectorColumnWidth = DPI.LogicalToDeviceUnits(23);

            disabledCellEvents1.ProcessingCell += DisabledCellEvents1_ProcessingCell;
        }

        public Action ActionClickNotify { get; set; }

        public bool ImplementResult()
        {
            return _viewController.ImplementResult();
        }

        public void RunTask()
        {
            _viewController.Information = string.Empty;

            if (ActionClickNotify != null)
            {
                ActionClickNotify();
            }

            new Form_Processing(this._viewController.TaskItem.TaskSubItemList, false).ShowDialog(this);
        }

        private void ViewController_RunOnUiThread(Action obj)
        {
            // Invoke blocks the calling thread until the action has run on the UI thread.
            Invoke(obj);
        }

        private void InitControl()
        {
            this.memoEditInformation.DataBindings.Add("Text", this._viewController, "Information", false, DataSourceUpdateMode.OnPropertyChanged);

            // Forces the grid to finish initializing before the data source is assigned.
            this.gridControlTask.ForceInitialize();
            this.gridControlTask.DataSource = _viewController.ScannedDevices;
        }

        private void GridViewTask_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
        {
        }

        private void GridViewTask_RowStyle(object sender, RowStyleEventArgs e)
        {
            // Only the focused row gets the skin's selected colour. Setting HighPriority to false
            // lets cell styles from RowCellStyle, such as the read-only colours, win over it.
            if (this.gridViewTask.FocusedRowHandle == e.RowHandle)
            {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.SELECTED;
                e.HighPriority = false;
            }
        }

        private void DisabledCellEvents1_ProcessingCell(object sender, ProcessCellEventArgs e)
        {
            // Rows not backed by AdapterScan_VM keep their default state. Read-only rows are
            // disabled, which, together with IsActive being forced false, keeps them out of the
            // selection.
            if (!(e.Source is AdapterScan_VM item)) return;

            e.Disabled = item.IsReadOnly;
        }

        private void GridViewTask_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            var str = this.gridViewTask.GetRow(e.RowHandle) as AdapterScan_VM;
            if (str == null) return;

            if (str.IsReadOnly)
            {
                e.Appearance.ForeColor = AutoColorDefine.FromSkin.CANNOT_EDIT_FORE;
                e.Appearance.BackColor = AutoColorDefine.FromSkin.CANNOT_EDIT_BACK;
            }
        }
    }
}
