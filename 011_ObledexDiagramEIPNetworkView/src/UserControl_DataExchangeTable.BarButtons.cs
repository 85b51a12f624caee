/*
 * Handles the commands and mouse, key and draw events of a grid of data exchange rows. Delete,
 * delete all, copy, edit and sort by IP first call Validate() and stop if it returns false; they
 * then pass the work to _viewController inside a BeginUpdate/EndUpdate pair, and finally re-fit
 * column widths and refresh which buttons are enabled. The current UiState decides which commands
 * are offered: most commands are available only in Normal, and Frozen blocks the Delete key.
 * Property changes raised by the controller refresh the buttons and the tri-state header checkbox
 * of the Enable column. Bar items changed while the control is hidden are kept in _dirtyBarItems
 * and refreshed when it is shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Ookii.Dialogs.WinForms;
using Message = SolsaVel.Language.Message;

namespace Obledex.Diagram.EIP.NetworkView
{
    internal sealed partial class UserControl_DataExchangeTable : DevExpress.XtraEditors.XtraUserControl, ISkinChangeable
    {
        #region BarButton

        private void BarButtonDeleteAll_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!Validate())
            {
                return;
            }
            // The confirmation dialog appears only when prompting is turned on in the environment
            // settings; choosing No cancels the action and leaves the grid untouched.
            if (EnvironmentSettingInfo.Instance.GeneralInfo.EnablePromptConfirmation &&
                MyRestrictMessageBox.ShowDialog(Message.RemoveModuleConfirm, Common.Confirm,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
            {
                return;
            }

            // EndUpdate sits in finally so that grid drawing resumes even if ClearAll throws;
            // without it the grid would stay locked in update mode.
            try
            {
                DataExchangeGridView.BeginUpdate();
                _viewController?.ClearAll();
                UpdateDataExchangeGridViewColumnWidth();
            }
            finally
            {
                DataExchangeGridView.EndUpdate();
            }

            // Runs after EndUpdate, so button states are computed from the grid's final row count.
            UpdateUiEnableState();
        }

        private void BarButtonDelete_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!Validate())
            {
                return;
            }
            if (EnvironmentSettingInfo.Instance.GeneralInfo.EnablePromptConfirmation &&
                MyRestrictMessageBox.ShowDialog(Message.RemoveModuleConfirm, Common.Confirm,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
            {
                return;
            }

            try
            {
                DataExchangeGridView.BeginUpdate();
                // GetIdFocused returns Guid.Empty when no data row is focused, and that value is
                // passed on to Remove unchanged.
                _viewController?.Remove(GetIdFocused());
                UpdateDataExchangeGridViewColumnWidth();
            }
            finally
            {
                DataExchangeGridView.EndUpdate();
            }

            UpdateUiEnableState();
        }

        /// <summary>
        /// Looks up the row object behind the focused handle. Any handle that does not resolve to a
        /// VM_DataExchangeTable yields Guid.Empty, which callers treat as having nothing selected.
        /// </summary>
        private Guid GetIdFocused()
        {
            if (!((DataExchangeGridView.GetRow(DataExchangeGridView.FocusedRowHandle)) is VM_DataExchangeTable model))
            {
                return Guid.Empty;
            }
            return model.Id;
        }

        private void BarButtonEdit_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!Validate())
            {
                return;
            }
            ShowEditForm();
        }

        private void DataExchangeGridView_DoubleClick(object sender, EventArgs e)
        {
            // Re-enters the same handler on the UI thread through a synchronous Invoke, then
            // returns so the body below runs only on that thread.
            if (InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    DataExchangeGridView_DoubleClick(sender, e);
                }));
                return;
            }
            // The cast assumes the grid raises DoubleClick with DXMouseEventArgs; the hit test
            // needs its Location.
            var me = (DXMouseEventArgs)e;
            var info = (sender as GridView).CalcHitInfo(me.Location);

            if (info.InRow || info.InRowCell)
            {
                // A double-click on the Enable cell does not open the edit form. Nor does a
                // double-click on a Tag cell whose row reports IsSupportTag.
                if (info.Column?.FieldName == "Enable") return;

                if (info.Column?.FieldName == "Tag")
                {
                    VM_DataExchangeTable dataExchangeTable = DataExchangeGridView.GetRow(info.RowHandle) as VM_DataExchangeTable;
                    if (dataExchangeTable != null && dataExchangeTable.IsSupportTag) return;
                }

                ShowEditForm();
            }
            else
            {
                // A double-click outside the rows on a spot that has a column, such as a header,
                // re-fits only that one column.
                if (info.Column != null)
                {
                    UpdateDataExchangeGridViewColumnWidth(info.Column);
                }
            }
        }

        private void DataExchangeGridView_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            // Focus moving to a handle without a view-model row, for instance while the grid is
            // empty, is ignored, so the controller is only told about real rows.
            if (!((DataExchangeGridView.GetRow(DataExchangeGridView.FocusedRowHandle)) is VM_DataExchangeTable))
            {
                return;
            }

            _viewController.UpdateFocus(GetIdFocused());
            // LayoutChanged makes the grid recompute and repaint its layout after the controller
            // has updated the focus.
            DataExchangeGridView.LayoutChanged();
            UpdateUiEnableState();
        }

        private void BarButtonCopy_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!Validate())
            {
                return;
            }
            var id = GetIdFocused();
            // Copying is skipped when no data row is focused.
            if (id == Guid.Empty)
            {
                return;
            }

            DataExchangeGridView.BeginUpdate();
            Guid id_new = _viewController.CopyModel(id);
            DataExchangeGridView.EndUpdate();
            // A non-empty id means a copy was made; focus then moves to the last row in the grid.
            // With 4 rows, RowCount - 1 focuses handle 3.
            if (id_new != Guid.Empty)
            {
                DataExchangeGridView.FocusedRowHandle = DataExchangeGridView.RowCount - 1;
            }

            UpdateUiEnableState();
            UpdateDataExchangeGridViewColumnWidth();
        }

        private void BarManager_CustomDrawItem(object sender, BarItemCustomDrawEventArgs e)
        {
            if (e.LinkInfo != null)
            {
                // Only header links are drawn here. Their text goes grey-style (CANNOT_EDIT_FORE)
                // whenever barComboBoxMode is disabled. The background is filled with the skin's
                // Control colour, and Handled = true stops the default drawing. All other links
                // keep the default drawing.
                if (e.LinkInfo.Link is BarHeaderItemLink link)
                {
                    link.Item.Appearance.ForeColor = barComboBoxMode.Enabled ?
                        AutoColorDefine.FromSkin.TEXT_DEFAULT
                        : AutoColorDefine.FromSkin.CANNOT_EDIT_FORE;

                    // The brush is created for each paint and disposed by the using block.
                    using (var backBrush = new SolidBrush(
                        DevExpress.LookAndFeel.LookAndFeelHelper.GetSystemColor(DevExpress.LookAndFeel.UserLookAndFeel.Default,
                        SystemColors.Control)))
                    {
                        e.Graphics.FillRectangle(backBrush, e.Bounds);
                    }

                    e.DrawText();
                    e.Handled = true;
                }
            }
        }

        private void BarButtonSortByIp_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!Validate())
            {
                return;
            }
            try
            {
                DataExchangeGridView.BeginUpdate();
                _viewController.SortByIpAddress();
            }
            finally
            {
                // SetUiState re-applies the current state after sorting. It runs in finally before
                // EndUpdate, so the buttons are refreshed even if sorting throws.
                SetUiState(UiState);
                DataExchangeGridView.EndUpdate();
            }
        }

        private void UpdateButtonState()
        {
            // Normal and Frozen each apply their own setup. UpdateUiEnableState then runs in every
            // case after the switch.
            switch (UiState)
            {
                case UiState.Normal:
                    NormalUi();
                    break;
                case UiState.Frozen:
                    DisableMainUi();
                    break;
                default:
                    UpdateUiEnableState();
                    break;
            }

            UpdateUiEnableState();
        }

        private void UpdateDataExchangeGridViewColumnWidth()
        {
            foreach (GridColumn col in DataExchangeGridView.Columns)
            {
                UpdateDataExchangeGridViewColumnWidth(col);
            }
        }

        /// <summary>
        /// The sizing runs inside the lambda passed to SafeInvoke. With no rows, the width is
        /// fitted to the header text alone. With rows, width is fitted to the content for a fixed
        /// set of field names, and all other columns are left for the user to resize.
        /// </summary>
        private void UpdateDataExchangeGridViewColumnWidth(GridColumn column)
        {
            this.SafeInvoke(new MethodInvoker(() =>
            {
                if (DataExchangeGridView.RowCount == 0)
                {
                    column.OptionsColumn.AllowSize = false;
                    column.OptionsColumn.FixedWidth = false;
                    if (column.FieldName == "Enable")
                    {
                        // The Enable column gets 35 extra pixels, the others 5; a header best
                        // width of 60 gives 95 and 65 respectively.
                        column.Width = (int)column.GetHeaderBestWidth() + 35;
                    }
                    else
                    {
                        column.Width = (int)column.GetHeaderBestWidth() + 5;
                    }
                }
                else
                {
                    switch (column.FieldName)
                    {
                        case "Number":
                        case "Tag":
                        case "OnlineState":
                        case "Arrow":
                        case "Quantity":
                            // FixedWidth is switched off before Width is written and back on
                            // afterwards, so the new width is assigned while the column is not
                            // fixed. Example: a best width of 48 becomes 53 and stays fixed.
                            column.OptionsColumn.AllowSize = false;
                            column.OptionsColumn.FixedWidth = false;
                            column.Width = (int)column.GetBestWidth() + 5;
                            column.OptionsColumn.FixedWidth = true;
                            break;
                        // LocalAddress and RemoteAddress get 30 pixels of padding; a best width of
                        // 90 gives 120.
                        case "LocalAddress":
                            column.OptionsColumn.AllowSize = false;
                            column.OptionsColumn.FixedWidth = false;
                            column.Width = (int)column.GetBestWidth() + 30;
                            column.OptionsColumn.FixedWidth = true;
                            break;
                        case "RemoteAddress":
                            column.OptionsColumn.AllowSize = false;
                            column.OptionsColumn.FixedWidth = false;
                            column.Width = (int)column.GetBestWidth() + 30;
                            column.OptionsColumn.FixedWidth = true;
                            break;
                        case "Enable":
                            column.OptionsColumn.AllowSize = false;
                            column.OptionsColumn.FixedWidth = false;
                            column.Width = (int)column.GetBestWidth() + 35;
                            column.OptionsColumn.FixedWidth = true;
                            break;
                        default:
                            // Columns not listed above become resizable by the user only once the
                            // grid has rows; their width is not recalculated.
                            column.OptionsColumn.AllowSize = true;
                            break;
                    }
                }
            }));
        }

        private void DataExchangeGridView_Click(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    DataExchangeGridView_Click(sender, e);
                }));
                return;
            }
            var me = (DXMouseEventArgs)e;
            // Only a right click opens the context menu, and the hit info decides which items it
            // enables.
            if (me.Button == MouseButtons.Right)
            {
                var info = (sender as GridView).CalcHitInfo(me.Location);
                ShowPopupMenu(info);
            }
        }

        private void ShowPopupMenu(GridHitInfo info)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    ShowPopupMenu(info);
                }));
                return;
            }

            // Over a row, Add follows UiState alone. Edit is enabled whenever rows exist, while
            // copy and delete also require Normal.
            if (info.InRow || info.InRowCell)
            {
                barButtonPopupMenuAdd.Enabled = UiState == UiState.Normal;
                if (DataExchangeGridView.RowCount == 0)
                {
                    barButtonPopupMenuEdit.Enabled = false;
                    barButtonPopupMenuCopy.Enabled = false;
                    barButtonPopupMenuDelete.Enabled = false;
                    barButtonPopupMenuDeleteAll.Enabled = false;
                }
                else
                {
                    barButtonPopupMenuEdit.Enabled = true;
                    barButtonPopupMenuCopy.Enabled = UiState == UiState.Normal;
                    barButtonPopupMenuDelete.Enabled = UiState == UiState.Normal;
                    barButtonPopupMenuDeleteAll.Enabled = UiState == UiState.Normal;
                }
                // Move up, move down and sort by IP need at least three rows; with 2 rows they
                // stay disabled.
                if (DataExchangeGridView.RowCount > 2)
                {
                    barButtonPopupMenuMoveUp.Enabled = UiState == UiState.Normal;
                    barButtonPopupMenuMoveDown.Enabled = UiState == UiState.Normal;
                    barButtonPopupMenuSortByIp.Enabled = UiState == UiState.Normal;
                }
                else
                {
                    barButtonPopupMenuMoveUp.Enabled = false;
                    barButtonPopupMenuMoveDown.Enabled = false;
                    barButtonPopupMenuSortByIp.Enabled = false;
                }
            }
            else
            {
                // Outside the rows, nothing is focused for editing, so only Add, Delete all and
                // Sort by IP can be enabled, each following row count and UiState.
                barButtonPopupMenuAdd.Enabled = UiState == UiState.Normal;
                barButtonPopupMenuEdit.Enabled = false;
                barButtonPopupMenuCopy.Enabled = false;
                barButtonPopupMenuMoveUp.Enabled = false;
                barButtonPopupMenuMoveDown.Enabled = false;
                barButtonPopupMenuDelete.Enabled = false;
                if (DataExchangeGridView.RowCount != 0)
                {
                    barButtonPopupMenuDeleteAll.Enabled = UiState == UiState.Normal;
                }
                else
                {
                    barButtonPopupMenuDeleteAll.Enabled = false;
                }
                if (DataExchangeGridView.RowCount > 2)
                {
                    barButtonPopupMenuSortByIp.Enabled = UiState == UiState.Normal;
                }
                else
                {
                    barButtonPopupMenuSortByIp.Enabled = false;
                }
            }

            // The menu opens at the screen cursor position, not at the hit-info point.
            popupMenu.ShowPopup(Cursor.Position);
        }

        /// <summary>
        /// Fires on every visibility change but acts only when the control becomes visible.
        /// </summary>
        private void UserControl_DataExchangeTable_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible) return;

            SuspendLayout();
            foreach (var x in _dirtyBarItems)
            {
                // Flipping Enabled twice leaves each item's value as it was, but runs the setter
                // twice, so items changed while hidden refresh now that the control is shown.
                x.Enabled = !x.Enabled;
                x.Enabled = !x.Enabled;
            }
            // The list is cleared after the refresh so the same items are not re-flipped on the
            // next show.
            _dirtyBarItems.Clear();
            ResumeLayout();
        }

        private void SetBarItemEnabled(BarItem b, bool enabled)
        {
            // An unchanged value is a no-op, so nothing is recorded in that case.
            if (b.Enabled == enabled) return;

            b.Enabled = enabled;
            // Only changes made while the control is hidden are recorded for the refresh in the
            // VisibleChanged handler.
            if (!Visible) _dirtyBarItems.Add(b);
        }

        #endregion

        private void ViewController_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Events from any sender other than the current controller are ignored.
            if (sender != _viewController) return;
            UpdateButtonState();
            UpdateEnableCheckbox();
        }

        private void DataExchangeGridView_KeyUp(object sender, KeyEventArgs e)
        {
            if (UiState == UiState.Frozen)
            {
                return;
            }
            // The Delete key reuses the delete button handler, including its validation and
            // confirmation. It does so only when rows exist and the focused handle is a real row
            // (0 or above). The handler does not read its event args, so null is passed.
            if (e.KeyCode == Keys.Delete)
            {
                if (DataExchangeGridView.RowCount != 0)
                {
                    if (DataExchangeGridView.FocusedRowHandle >= 0)
                    {
                        BarButtonDelete_ItemClick(sender, null);
                    }
                }
            }
        }

        private void GridViewColumnHeaderExtender_ColumnCheckedChanged(object sender, ColumnCheckedChangedEventArgs e)
        {
            try
            {
                DataExchangeGridView.BeginUpdate();
                // Ticking the header checkbox sets every row's Enable state through the
                // controller, inside BeginUpdate/EndUpdate so the grid redraws once.
                _viewController.SetEnableCheckbox(e.Checked);
            }
            finally
            {
                DataExchangeGridView.EndUpdate();
            }
        }

        /// <summary>
        /// Derives the header checkbox from the controller's counts. For example, 3 checked and 0
        /// unchecked gives Checked, 0 checked and 2 unchecked gives Unchecked, 2 checked and 1
        /// unchecked gives Indeterminate, and an empty table (0 and 0) gives Unchecked.
        /// </summary>
        private void UpdateEnableCheckbox()
        {
            int enableCheck = _viewController.GetEnableCheckCount();
            int enableUncheck = _viewController.GetEnableUncheckCount();
            GridColumn columnDiab = DataExchangeGridView.Columns.ColumnByFieldName("Enable");
            if (enableCheck == 0 && enableUncheck != 0)
            {
                // Each branch writes the state only when it differs from the current one.
                if (gridViewColumnHeaderExtender.GetCheckBoxCheckState(columnDiab) != CheckState.Unchecked)
                {
                    gridViewColumnHeaderExtender.SetCheckBoxCheckState(columnDiab, CheckState.Unchecked);
                }
            }
            else if (enableCheck != 0 && enableUncheck == 0)
            {
                if (gridViewColumnHeaderExtender.GetCheckBoxCheckState(columnDiab) != CheckState.Checked)
                {
                    gridViewColumnHeaderExtender.SetCheckBoxCheckState(columnDiab, CheckState.Checked);
                }
            }
            else if (enableCheck == 0 && enableUncheck == 0)
            {
                if (gridViewColumnHeaderExtender.GetCheckBoxCheckState(columnDiab) != CheckState.Unchecked)
                {
                    gridViewColumnHeaderExtender.SetCheckBoxCheckState(columnDiab, CheckState.Unchecked);
                }
            }
            else
            {
                if (gridViewColumnHeaderExtender.GetCheckBoxCheckState(columnDiab) != CheckState.Indeterminate)
                {
                    gridViewColumnHeaderExtender.SetCheckBoxCheckState(columnDiab, CheckState.Indeterminate);
                }
            }

        }

        private void RepositoryItemSpinEditAssumeScanTime_EditValueChanged(object sender, EventArgs e)
        {
            // Posts the spin editor's value to its bar edit item as soon as the value changes,
            // instead of waiting for the editor to close.
            barManager.ActiveEditItemLink.PostEditor();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);

            // After the base disposal, the handler is detached before the controller is disposed.
            // This way, the controller's PropertyChanged event no longer holds a reference back to
            // this control.
            if (_viewController != null)
            {
                _viewController.PropertyChanged -= ViewController_PropertyChanged;
                _viewController.Dispose();
            }
        }
    }
}
