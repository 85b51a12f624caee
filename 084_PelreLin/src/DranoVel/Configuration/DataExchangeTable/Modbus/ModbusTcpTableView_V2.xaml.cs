/*
 * Runs a WPF grid that edits a Modbus TCP data exchange table. Create pairs a new view with a new
 * view model, and InitialDataExchangeTable must then be called to build the table through a
 * factory tied to the master node and bind the grid to the row list it returns. The grid events
 * send the user's edits back into the rows. The cell validation handler checks each edited column
 * through the row's own check methods and marks failures as critical errors. The other handlers
 * keep the view model's editing flag, selected row and remote register hex conversion in step with
 * what the user types.
 */
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.DevExpressExtension.Grid;
using DevExpress.Data;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus
{
    /// <summary>
    /// ModbusTcpTableView_V2.xaml 的互動邏輯
    /// </summary>
    public partial class ModbusTcpTableView_V2 : UserControl
    {
        /// <summary>
        /// The new view model is set as DataContext here, and the ViewModel property only casts
        /// DataContext. A view built with the bare constructor therefore has a null ViewModel, and
        /// InitialDataExchangeTable fails with a null reference once it finds a master node.
        /// </summary>
        public static ModbusTcpTableView_V2 Create()
        {
            ModbusTcpTableView_V2 modbusTreeListView = new ModbusTcpTableView_V2();
            modbusTreeListView.DataContext = new ModbusTcpTableViewModel_V2();
            return modbusTreeListView;
        }

        public void InitialDataExchangeTable(DataExNetworkInfo dataExNetworkInfo, List<NetworkNodeInfo> connectedDevModels)
        {
            // Only the first node flagged IsMaster is used. If no node is the master, the method
            // returns at once and leaves the view model and the grid as they were.
            var masterNetNodeInfo = connectedDevModels.FirstOrDefault((NetworkNodeInfo nodeInfo) => { return nodeInfo.IsMaster; });
            if (masterNetNodeInfo == null)
            {
                return;
            }
            // The master node's Comment text goes to the factory together with the network info.
            var modbusTableFactory = new ModbusTableViewFactory(dataExNetworkInfo, masterNetNodeInfo.Comment);

            modbusTableFactory.CreateFields();
            // The factory is kept on the view model because the edit and selection handlers below
            // call its GetListRowData for every row they touch.
            ViewModel.ModbusTableViewFactory = modbusTableFactory;
            ViewModel.IModbusTableManager = modbusTableFactory.CreateDataExchangeTable();
            ViewModel.ConnectedDevModels = connectedDevModels;
            // The grid is bound last, after the manager is assigned and AddExecute has run with
            // the device list. If the factory returns no manager, the null-conditional call leaves
            // ItemsSource null.
            ViewModel.AddExecute(connectedDevModels);
            grid.ItemsSource = ViewModel.IModbusTableManager?.GetDataExTbList();
        }

        public ModbusTcpTableView_V2()
        {
            InitializeComponent();
            grid.Loaded += Grid_Loaded;
        }

        public ModbusTcpTableViewModel_V2 ViewModel
        {
            get { return DataContext as ModbusTcpTableViewModel_V2; }
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #region 事件

        private void Device_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // The row is found from the editor element that raised the event rather than from the
            // focused row.
            int focusedRowHandle = grid.View.GetRowHandleByTreeElement(sender as DependencyObject);
            var selectedRow = grid.GetRow(focusedRowHandle);
            ViewModel.ModbusTableViewFactory.GetListRowData(selectedRow);
            // A null row happens when the sender is not inside a grid row. In that case nothing is
            // changed.
            if (selectedRow == null)
            {
                return;
            }
            ViewModel.SelectedDeviceNameChanged(selectedRow);
            // The focused row is refreshed so the grid redraws any cells the view model changed
            // while handling the new device name.
            grid.RefreshRow(gridview.FocusedRowHandle);
        }

        private void BarButtonItem_BeforeCommandExecute(object sender, ItemClickEventArgs e)
        {
            // Closing the editor first posts a cell edit that is still in progress to its row, so
            // the bar command works on the edited value.
            gridview.CloseEditor();
        }

        /// <summary>
        /// Each column block below runs the row's matching check. On failure it sets IsValid to
        /// false with a Critical error type and the message the check wrote into errorContent. Rows
        /// that are not ICommonData skip validation entirely.
        /// </summary>
        private void gridview_ValidateCell(object sender, GridCellValidationEventArgs e)
        {
            var currentGelView = sender as TableView;
            var grid = currentGelView.Grid;
            var row = grid.GetRow(e.RowHandle) as ICommonData;
            if (row == null)
                return;
            if (e.Column.FieldName == nameof(ModbusTcpData_V2.IPAddress))
            {
                string data = e.Value?.ToString();
                string errorContent = null;
                bool isInputOK = row.CheckIPAddressTextFormat(data, ref errorContent);
                if (isInputOK == false)
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorContent;
                    return;
                }
            }

            if (e.Column.FieldName == nameof(ModbusData.StationAddress))
            {
                string data = e.Value?.ToString();
                string errorContent = null;
                bool isInputOK = (row as ModbusData).CheckStationAddressTextFormat(data, ref errorContent);
                if (isInputOK == false)
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorContent;
                    return;
                }
            }


            // For local register columns, the check receives the text by ref and may rewrite it.
            // The rewritten text is stored on the row even when the check fails, so the row keeps
            // the entered text while the cell is still flagged as invalid.
            if (e.Column.FieldName == nameof(row.ReadLocalReg))
            {
                string data = e.Value as string;
                string errorContent = null;
                var isInputOK = row.CheckMasterTextFormat(row.RegisterTables.ReadLocalRegTableList, RWAttribute.Read, ref data, ref errorContent);
                row.ReadLocalReg = data;
                if (isInputOK == false)
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorContent;
                    return;
                }
            }

            if (e.Column.FieldName == nameof(row.WriteLocalReg))
            {
                string data = e.Value as string;
                string errorContent = null;
                var isInputOK = row.CheckMasterTextFormat(row.RegisterTables.WriteLocalRegTableList, RWAttribute.Write, ref data, ref errorContent);
                row.WriteLocalReg = data;
                if (isInputOK == false)
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorContent;
                    return;
                }
            }

            // Remote register columns differ from local ones: the row value is assigned, and the
            // hex conversion is run with true, only when the check passes. Failed input never
            // reaches the row.
            if (e.Column.FieldName == nameof(row.ReadRemoteReg))
            {
                string data = e.Value as string;
                string errorContent = null;
                bool isInputOK = row.CheckSlaveTextFormat(row.RegisterTables.ReadRemoteRegTableList, RWAttribute.Read, ref data, ref errorContent);
                if (isInputOK)
                {
                    row.ReadRemoteReg = data;
                    (row as ModbusData).ToHexTextFormatConverter(RWAttribute.Read, data, true);
                    return;
                }

                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = errorContent;
                return;
            }

            if (e.Column.FieldName == nameof(row.WriteRemoteReg))
            {
                string data = e.Value as string;
                string errorContent = null;
                bool isInputOK = row.CheckSlaveTextFormat(row.RegisterTables.WriteRemoteRegTableList, RWAttribute.Write, ref data, ref errorContent);
                if (isInputOK)
                {
                    row.WriteRemoteReg = data;
                    (row as ModbusData).ToHexTextFormatConverter(RWAttribute.Write, data, true);
                    return;
                }

                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = errorContent;
                return;
            }

            // The length is checked in two steps. First the text format is checked, then the range
            // of the slave address together with this length. The range check is skipped when the
            // format check fails, so the user sees the format error message.
            if (e.Column.FieldName == nameof(ModbusData.ReadLength))
            {
                bool isInputOK = false;
                string data = e.Value?.ToString();
                string errorContent = null;
                isInputOK = row.CheckReadLengthTextFormat(data, ref errorContent);
                if (isInputOK)
                {
                    isInputOK = row.CheckSlaveAddressAndLengthOutOfRange(RWAttribute.Read, data, ref errorContent, false);
                }

                if (isInputOK == false)
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorContent;
                    return;
                }
            }

            // The write length follows the same two steps as the read length, with the Write
            // attribute.
            if (e.Column.FieldName == nameof(ModbusData.WriteLength))
            {
                bool isInputOK = false;
                string data = e.Value?.ToString();
                string errorContent = null;
                isInputOK = row.CheckWriteLengthTextFormat(data, ref errorContent);
                if (isInputOK)
                {
                    isInputOK = row.CheckSlaveAddressAndLengthOutOfRange(RWAttribute.Write, data, ref errorContent, false);
                }

                if (isInputOK == false)
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorContent;
                    return;
                }
            }

        }
        private void EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            int focusedRowHandle = grid.View.GetRowHandleByTreeElement(sender as DependencyObject);
            var selectedRow = grid.GetRow(focusedRowHandle);
            // GetListRowData returns the row's common data. The row is refreshed only when that
            // data reports IsNeedUpdate, so plain edits do not cause a redraw.
            var commonData = ViewModel.ModbusTableViewFactory.GetListRowData(selectedRow);
            if (commonData != null && commonData.IsNeedUpdate == true)
                grid.RefreshRow(gridview.FocusedRowHandle);
        }

        private void EditValueChanging(object sender, EditValueChangingEventArgs e)
        {

            // A null new value cancels the change, so the cell keeps its previous value.
            if (e.NewValue == null)
            {
                e.IsCancel = true;
                e.Handled = true;
                return;
            }

            //進入/離開修改狀態被觸發，擋掉
            if (string.IsNullOrWhiteSpace(gridview.FocusedColumn.FieldName))
            {
                return;
            }

            int focusedRowHandle = grid.View.GetRowHandleByTreeElement(sender as DependencyObject);
            var selectedRow = grid.GetRow(focusedRowHandle);
            ViewModel.ModbusTableViewFactory.GetListRowData(selectedRow);
            var modbusData = selectedRow as ModbusData;
            // While the user types in a remote register cell, each new value is converted live
            // with false. The true flag is used only once the value passes validation.
            if (gridview.FocusedColumn.FieldName == nameof(modbusData.ReadRemoteReg))
            {
                modbusData.ToHexTextFormatConverter(RWAttribute.Read, e.NewValue.ToString(), false);
                return;
            }

            if (gridview.FocusedColumn.FieldName == nameof(modbusData.WriteRemoteReg))
            {
                modbusData.ToHexTextFormatConverter(RWAttribute.Write, e.NewValue.ToString(), false);
            }
        }

        private void gridview_ShownEditor(object sender, EditorEventArgs e)
        {
            // IsEditing is true from the moment a cell editor opens until it is hidden again.
            ViewModel.IsEditing = true;
        }

        private void gridview_HiddenEditor(object sender, EditorEventArgs e)
        {
            ViewModel.IsEditing = false;
        }

        /// <summary>
        /// focus 移轉 grid 時 執行 Commit grid control 
        /// </summary>
        private void grid_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // When keyboard focus leaves the grid, the new value is false, and the pending edit is
            // committed so it is not left uncommitted in the editor.
            if ((bool)e.NewValue == false)
            {
                gridview.CommitEditing();
            }
        }

        private void TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
            // The row that owned the text editor becomes the view model's SelectRow when that
            // editor loses focus.
            int focusedRowHandle = grid.View.GetRowHandleByTreeElement(sender as DependencyObject);
            var selectedRow = grid.GetRow(focusedRowHandle);
            ViewModel.SelectRow = selectedRow;
        }
        #endregion
    }
}
