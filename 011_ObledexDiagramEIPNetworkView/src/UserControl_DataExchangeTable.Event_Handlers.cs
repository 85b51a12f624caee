/*
 * Handles the data-exchange grid's editing, styling and toolbar events, and forwards edits to the
 * view controller and the network model. ShowingEditor vetoes editing with largely the same
 * per-column rules CustomRowCellEdit uses to pick editors, and blocks all editing while online.
 * Changes that alter rows (adding, moving, switching an adapter IP) run between BeginUpdate and
 * EndUpdate. They then refocus the affected entry by its Id through SetGridViewRowFocused.
 * UpdateUiEnableState is called after EndUpdate so button states reflect the refreshed grid.
 */
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Network.EtherNetIP.Basic;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Network.Structure;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Common = SolsaVel.Language.Common;

namespace Obledex.Diagram.EIP.NetworkView
{
    internal sealed partial class UserControl_DataExchangeTable
    {
        private void TextEdit_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            // Blanks the Tag cell text for rows that do not support tags.
            e.DisplayText = string.Empty;
        }
        private void ComboBox_EditValueChanged(object sender, EventArgs e)
        {
            Validate();
        }
        private void DataExchangeGridView_ShowingEditor(object sender, CancelEventArgs e)
        {
            var view = sender as GridView;
            if (view == default) { return; }
            var currentRow = DataExchangeGridView.GetRow(view.FocusedRowHandle) as VM_DataExchangeTable;
            if (currentRow == default) { return; }

            // Online state blocks editing of every cell before any per-column check.
            if (UiState == UiState.Online) { e.Cancel = true; return; }
            switch (view.FocusedColumn.FieldName)
            {
                case nameof(currentRow.Number):
                case nameof(currentRow.OnlineState):
                case nameof(currentRow.Message):
                    e.Cancel = true;
                    break;
                case nameof(currentRow.Tag):
                    if (currentRow.IsSupportTag) { e.Cancel = false; }
                    else { e.Cancel = true; }
                    break;
                case nameof(currentRow.AdapterName):
                    e.Cancel = true;
                    break;
                // UserDefineName is never editable from the grid, whatever the row state.
                case nameof(currentRow.UserDefineName):
                    e.Cancel = true;
                    break;
                case nameof(currentRow.AdapterIpAddress):
                    break;
                case nameof(currentRow.LocalAddress):
                    // Remote rows in tag mode and unmapped rows both block local-address editing.
                    // Both checks run, so either one is enough to cancel.
                    if (currentRow.RowType == DataExchangeInfoRowTypeOptions.Remote && currentRow.Tag == true)
                    {
                        e.Cancel = true;
                    }
                    if (currentRow.RemoteRowType == DataExchangeRemoteRowType.Unmapped)
                    {
                        e.Cancel = true;
                    }
                    break;
                case nameof(currentRow.RemoteAddress):
                    if (currentRow.RemoteRowType == DataExchangeRemoteRowType.NoBfield ||
                        currentRow.RemoteRowType == DataExchangeRemoteRowType.OutOfRange ||
                        currentRow.RemoteRowType == DataExchangeRemoteRowType.Blank ||
                        currentRow.RemoteRowType == DataExchangeRemoteRowType.Unmapped)
                    {
                        e.Cancel = true;
                        break;
                    }
                    // Bit rows allow remote-address editing only on non-Remote rows. ImeMode is
                    // disabled on the control for this column even when the edit is cancelled.
                    if (currentRow.RemoteRowType == DataExchangeRemoteRowType.Bit &&
                        currentRow.RowType == DataExchangeInfoRowTypeOptions.Remote)
                    {
                        e.Cancel = true;
                    }
                    ImeMode = ImeMode.Disable;
                    break;
                case nameof(currentRow.Quantity):
                    // Quantity is editable for every remote type except NoBfield, Unmapped and
                    // Bit.
                    if (currentRow.RemoteRowType == DataExchangeRemoteRowType.NoBfield ||
                        currentRow.RemoteRowType == DataExchangeRemoteRowType.Unmapped ||
                        currentRow.RemoteRowType == DataExchangeRemoteRowType.Bit)
                    {
                        e.Cancel = true;
                    }
                    else
                    {
                        e.Cancel = false;
                    }
                    break;
            }
        }

        private void EditValueChanged(object sender, EventArgs e)
        {
            Validate();
        }

        private void IpAddressComboBox_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                DataExchangeGridView.BeginUpdate();
                var editor = (ComboBoxEdit)sender;
                // The combo text is "IP description", so the first space-separated token is the
                // IP, matching how CustomRowCellEdit built the list.
                string ip = editor.EditValue.ToString().Split(' ')[0];

                var portBasicInfoList = _network.GetDataExchangeSupportIpAddress(_scannerBuildingBlock).Select(x => x.Item2).ToList();
                var portBasicInfo = portBasicInfoList.FirstOrDefault(x => x.IpAddress.Equals(ip));
                // A Guid.Empty result means the controller made no change, so no connection is
                // added and focus stays put.
                var newDataExchangeInfoRowId = _viewController.ChangeConnectionIpAddress(portBasicInfo.PortBuildingBlock, GetIdFocused());
                if (newDataExchangeInfoRowId != Guid.Empty)
                {
                    var connection = _network.GetConnectionByPortBuildingBlock(portBasicInfo.PortBuildingBlock);
                    // If the chosen port has no connection yet, one is added on the scanner's bus.
                    // A failure is shown to the user, but the row is still refocused.
                    if (connection == null)
                    {
                        var busConnection = _network.Connections.FirstOrDefault(x => x.BuildingBlock.Equals(_scannerBuildingBlock));
                        var result = _network.AddConnection(busConnection.BusId, portBasicInfo.PortBuildingBlock);
                        if (!result.Result)
                        {
                            MyRestrictMessageBox.ShowDialog(result.ErrorMessage, Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                        }
                    }
                    
                    SetGridViewRowFocused(newDataExchangeInfoRowId);
                }
            }
            finally
            {
                // EndUpdate sits in finally, so the grid is re-enabled even when an exception
                // escapes.
                DataExchangeGridView.EndUpdate();
            }
            UpdateUiEnableState();
        }
        private void DataExchangeGridView_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            var view = sender as GridView;
            if (view == default) { return; }
            var focusedRow = DataExchangeGridView.GetRow(view.FocusedRowHandle) as VM_DataExchangeTable;
            if (focusedRow == default) { return; }
            var currentRow = DataExchangeGridView.GetRow(e.RowHandle) as VM_DataExchangeTable;
            if (currentRow == default) { return; }

            // Highlights every row whose Id matches the focused row's Id. Rows that share an Id
            // are therefore shaded together.
            if (focusedRow.Id == currentRow.Id)
            {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.SELECTED;
            }
        }
        /// <summary>
        /// The loop does not stop at the first match, so it ends on the last row carrying the Id.
        /// It then steps back mergeRows - 1 rows. For example, with the default of 2 and matches at
        /// handles 4 and 5, focus lands on 5 and then on 4. With no match, the step back applies to
        /// whatever row was already focused.
        /// </summary>
        private void SetGridViewRowFocused(Guid id, int mergeRows = 2)
        {
            if (id == Guid.Empty) { return; }

            for (int i = 0; i < DataExchangeGridView.RowCount; i++)
            {
                var row = DataExchangeGridView.GetRow(i) as VM_DataExchangeTable;
                if (row == default) { continue; }
                if (id == row.Id)
                {
                    DataExchangeGridView.FocusedRowHandle = i;
                    DataExchangeGridView.MakeRowVisible(i);
                }
            }
            int removeMergeRows = DataExchangeGridView.FocusedRowHandle - (mergeRows - 1);
            DataExchangeGridView.FocusedRowHandle = removeMergeRows;
        }
        #region Obsoleted

        private void SetGridViewColumnAttribute()
        {
            foreach (GridColumn item in DataExchangeGridView.Columns)
            {
                item.Visible = true;
                item.OptionsFilter.AllowFilter = false;
                item.OptionsFilter.AllowAutoFilter = false;
                item.OptionsColumn.AllowEdit = true;
                item.OptionsColumn.ReadOnly = false;
                item.OptionsColumn.AllowMove = false;
                item.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
                item.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            }

            DataExchangeGridView.Columns["AdapterName"].OptionsColumn.AllowEdit = false;
            DataExchangeGridView.Columns["AdapterName"].OptionsColumn.ReadOnly = true;

            DataExchangeGridView.Columns["Arrow"].OptionsColumn.AllowEdit = false;
            DataExchangeGridView.Columns["Arrow"].OptionsColumn.ReadOnly = true;
        }



        #endregion
        private void BarButtonAdd_ItemClick(object sender, ItemClickEventArgs e)
        {
            // A failed Validate leaves a pending invalid edit in place, so nothing is added.
            if (!Validate())
            {
                return;
            }
            try
            {
                DataExchangeGridView.BeginUpdate();
                var newDataExchangeInfoRowId = _viewController.AddDataExchangeInfo();
                if (newDataExchangeInfoRowId != Guid.Empty)
                {
                    var moduleBase = _network.GetModuleBaseByBuildingBlock(_scannerBuildingBlock);
                    // After a row is added, local addresses are offset and connections switched
                    // automatically based on the scanner's device type. Focus then moves to the
                    // last grid row, where the new entry appears.
                    _dataExchangeTable.AutoOffsetLocalAddressAndAutoSwitchConnection(moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType, newDataExchangeInfoRowId);
                    DataExchangeGridView.FocusedRowHandle = DataExchangeGridView.RowCount - 1;
                    UpdateDataExchangeGridViewColumnWidth();
                }
            }
            finally
            {
                DataExchangeGridView.EndUpdate();
            }
            UpdateUiEnableState();
        }

        private void BarButtonMoveDown_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Does nothing when validation fails, the list is empty, or no data row is focused.
            if ((Validate() == false) || (_viewController.ViewModelList.Any() == false) || (DataExchangeGridView.GetRow(DataExchangeGridView.FocusedRowHandle) is not VM_DataExchangeTable focusedRow)) { return; }
            try
            {
                DataExchangeGridView.BeginUpdate();
                var move = _viewController.MoveNext(focusedRow.Id);
                // Returning here still runs the finally block, which ends the update, but it skips
                // refocusing when the controller did not move the row.
                if (move == false)
                    return;
            }
            finally
            {
                DataExchangeGridView.EndUpdate();
            }
            // Refocuses by Id because the move changed the row's handle.
            SetGridViewRowFocused(focusedRow.Id);
        }

        private void BarButtonMoveUp_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Uses the same guard as move-down.
            if ((Validate() == false) || (_viewController.ViewModelList.Any() == false) || (DataExchangeGridView.GetRow(DataExchangeGridView.FocusedRowHandle) is not VM_DataExchangeTable focusedRow)) { return; }
            try
            {
                DataExchangeGridView.BeginUpdate();
                var move = _viewController.MovePrevious(focusedRow.Id);
                // When the controller reports no move, the grid update ends and focus is left
                // unchanged.
                if (move == false)
                    return;
            }
            finally
            {
                DataExchangeGridView.EndUpdate();
            }
            // Puts focus back on the moved entry at its new position.
            SetGridViewRowFocused(focusedRow.Id);
        }
    }
}
