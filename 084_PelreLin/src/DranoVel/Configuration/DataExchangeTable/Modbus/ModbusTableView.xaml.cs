/*
 * A WPF user control that shows a Modbus data exchange table in a DevExpress grid and checks each
 * cell edit against rules held by the row objects. Create gives the control a fresh
 * ModbusTableViewModel as its DataContext, and InitialDataExchangeTable must then run to build a
 * ModbusTableViewFactory, fill the view model and bind the grid. Cell edits reach
 * gridview_ValidateCell, which picks a check by column field name; for register columns it also
 * stores the text the check leaves behind. The other handlers keep the view model's IsEditing and
 * SelectRow current, refresh rows that report IsNeedUpdate, and convert remote register text as it
 * is typed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus
{
    /// <summary>
    /// Interaction logic for ModbusTableView.xaml
    /// </summary>
    public partial class ModbusTableView : UserControl
    {
        /// <summary>
        /// Setting DataContext here is what makes the ViewModel property work; a control built with
        /// the plain constructor and no DataContext gets null from ViewModel.
        /// </summary>
        public static ModbusTableView Create()
        {
            return new ModbusTableView
            {
                DataContext = new ModbusTableViewModel()
            };
        }

        /// <summary>
        /// 初始化Modbus表格是資料
        /// </summary>
        /// <param name="dataExNetworkInfo"></param>
        /// <param name="connectedDevModels"></param>
        public void InitialDataExchangeTable(PelreLin.DIAStudio.Configuration.NetworkTopology.Model.DataExNetworkInfo dataExNetworkInfo, List<NetworkNodeInfo> connectedDevModels)
        {
            //控制器只能當Modbus表格數據的Master,所以和各個連線的裝置都是一對多
            NetworkNodeInfo _masterNetNodeInfo = connectedDevModels.FirstOrDefault((masterNetNodeInfo) => { return masterNetNodeInfo.IsMaster; });
            // When no connected node has IsMaster set, the method returns before touching the view
            // model, so the grid keeps whatever ItemsSource it had.
            if (_masterNetNodeInfo == null)
            {
                return;
            }
            // The factory is built from the network info and the Comment of the first master node
            // found.
            ModbusTableViewFactory ModbusTableViewFactory = new ModbusTableViewFactory(dataExNetworkInfo, _masterNetNodeInfo.Comment);
            //建立Field數據
            ModbusTableViewFactory.CreateFields();//新增表格會用到
            // The factory is stored on the view model because the row handlers below call
            // ViewModel.ModbusTableViewFactory.GetListRowData on every selection or edit change.
            ViewModel.ModbusTableViewFactory = ModbusTableViewFactory;
            //建立Modbus TCP後列表
            ViewModel.IModbusTableManager = ModbusTableViewFactory.CreateDataExchangeTable();
            ViewModel.ConnectedDevModels = connectedDevModels;
            //新增列表
            ViewModel.AddExecute(connectedDevModels);
            // If CreateDataExchangeTable returned null, the null-conditional call sets ItemsSource
            // to null and the grid shows no rows.
            this.grid.ItemsSource = ViewModel.IModbusTableManager?.GetDataExTbList();
        }

        public ModbusTableView()
        {
            InitializeComponent();
            this.grid.Loaded += Grid_Loaded;
        }

        /// <summary>
        /// Uses an "as" cast, so the result is null whenever DataContext is anything other than a
        /// ModbusTableViewModel.
        /// </summary>
        public ModbusTableViewModel ViewModel
        {
            get
            {
                return this.DataContext as ModbusTableViewModel;
            }
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 改變Device名,需改變Device名下拉選單內容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Device_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // The sender is an editor inside a grid cell, so its visual element is mapped to a row
            // handle and then to the bound row object.
            var rowHandle = this.grid.View.GetRowHandleByTreeElement(sender as DependencyObject);
            object selectedRowData = this.grid.GetRow(rowHandle);
            ViewModel.ModbusTableViewFactory.GetListRowData(selectedRowData);
            // A null row means the sender did not resolve to a data row, and the dropdown is left
            // unchanged.
            if (selectedRowData == null)
            {
                return;
            }
            //重新設定Device下拉選單內容
            ViewModel.SelectedDeviceNameChanged(selectedRowData);
            // The focused row is redrawn so the rebuilt Device dropdown content shows at once.
            this.grid.RefreshRow(this.gridview.FocusedRowHandle);
        }

        private void BarButtonItem_BeforeCommandExecute(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            // Closes the active cell editor before the toolbar command runs, so an edit still in
            // progress is ended first.
            this.gridview.CloseEditor();
        }

        private void gridview_ValidateCell(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // Rows that do not implement ICommonData skip every check below, and the edit is
            // accepted as it stands.
            ICommonData selectedRowData = (sender as DevExpress.Xpf.Grid.TableView).Grid.GetRow(e.RowHandle) as ICommonData;
            if (selectedRowData != null)
            {
                // Each branch follows the same pattern: the check fills _errorInfo, and on failure
                // the cell is marked invalid with a Critical error and that message.
                if (e.Column.FieldName == "IPAddress")
                {
                    // The IP and station columns use ToString on the value, while the register
                    // columns below use an "as string" cast, which turns any non-string value into
                    // null before the check sees it.
                    string _validationValue = e.Value?.ToString();
                    string _errorInfo = null;

                    if (!selectedRowData.CheckIPAddressTextFormat(_validationValue, ref _errorInfo))
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = _errorInfo;
                    }
                }
                else if (e.Column.FieldName == "StationAddress")
                {
                    string _validationValue = e.Value?.ToString();
                    string _errorInfo = null;

                    // Station address checking lives on ModbusData, so the row is cast to that
                    // type here.
                    if (!(selectedRowData as ModbusData).CheckStationAddressTextFormat(_validationValue, ref _errorInfo))
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = _errorInfo;
                    }
                }
                else if (e.Column.FieldName == "ReadLocalReg")
                {
                    string _validationValue = e.Value as string;
                    string _errorInfo = null;

                    // The check receives the text by ref and may rewrite it. Only text that passed
                    // the check is written back to ReadLocalReg, so a refused entry leaves the stored
                    // value untouched.
                    bool _isCheckSuccess = selectedRowData.CheckMasterTextFormat(selectedRowData.RegisterTables.ReadLocalRegTableList, RWAttribute.Read, ref _validationValue, ref _errorInfo);
                    if (_isCheckSuccess)
                    {
                        selectedRowData.ReadLocalReg = _validationValue;
                    }
                    else
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = _errorInfo;
                    }
                }
                else if (e.Column.FieldName == "WriteLocalReg")
                {
                    string _validationValue = e.Value as string;
                    string _errorInfo = null;

                    // This mirrors the read-side branch. WriteLocalReg takes the text the check
                    // leaves behind only when the check passes.
                    bool _isCheckSuccess = selectedRowData.CheckMasterTextFormat(selectedRowData.RegisterTables.WriteLocalRegTableList, RWAttribute.Write, ref _validationValue, ref _errorInfo);
                    if (_isCheckSuccess)
                    {
                        selectedRowData.WriteLocalReg = _validationValue;
                    }
                    else
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = _errorInfo;
                    }
                }
                else if (e.Column.FieldName == "ReadRemoteReg")
                {
                    string _validationValue = e.Value as string;
                    string _errorInfo = null;

                    // Remote registers use the slave-side check against the remote table list; on
                    // success the text is stored and then passed to ToHexTextFormatConverter with
                    // true, while EditValueChanging passes false during typing.
                    if (selectedRowData.CheckSlaveTextFormat(selectedRowData.RegisterTables.ReadRemoteRegTableList, RWAttribute.Read, ref _validationValue, ref _errorInfo))
                    {
                        selectedRowData.ReadRemoteReg = _validationValue;
                        (selectedRowData as ModbusData).ToHexTextFormatConverter(RWAttribute.Read, _validationValue, true);
                    }
                    else
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = _errorInfo;
                    }
                }
                else if (e.Column.FieldName == "WriteRemoteReg")
                {
                    string _validationValue = e.Value as string;
                    string _errorInfo = null;

                    // This is the write-side twin of the ReadRemoteReg branch, using the write
                    // table list and RWAttribute.Write.
                    if (selectedRowData.CheckSlaveTextFormat(selectedRowData.RegisterTables.WriteRemoteRegTableList, RWAttribute.Write, ref _validationValue, ref _errorInfo))
                    {
                        selectedRowData.WriteRemoteReg = _validationValue;
                        (selectedRowData as ModbusData).ToHexTextFormatConverter(RWAttribute.Write, _validationValue, true);
                    }
                    else
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = _errorInfo;
                    }
                }
                else if (e.Column.FieldName == "ReadLength")
                {
                    //檢查長度
                    bool _isCheckSuccess = false;
                    // The length is checked in two stages. For example, if the length text fails
                    // CheckReadLengthTextFormat, the range check never runs and _errorInfo keeps
                    // the format message.
                    string _validationValue = e.Value?.ToString();
                    string _errorInfo = null;
                    _isCheckSuccess = selectedRowData.CheckReadLengthTextFormat(_validationValue, ref _errorInfo);
                    //檢查位址+長度是否超出範圍
                    _isCheckSuccess = (_isCheckSuccess) ? selectedRowData.CheckSlaveAddressAndLengthOutOfRange(RWAttribute.Read, _validationValue, ref _errorInfo) : _isCheckSuccess;

                    if (!_isCheckSuccess)
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = _errorInfo;
                    }
                }
                else if (e.Column.FieldName == "WriteLength")
                {
                    //檢查長度
                    bool _isCheckSuccess = false;
                    string _validationValue = e.Value?.ToString();
                    string _errorInfo = null;
                    
                    // This has the same two-stage order as ReadLength, with the write-side format
                    // check and RWAttribute.Write.
                    _isCheckSuccess = selectedRowData.CheckWriteLengthTextFormat(_validationValue, ref _errorInfo);
                    //檢查位址+長度是否超出範圍
                    _isCheckSuccess = (_isCheckSuccess) ? selectedRowData.CheckSlaveAddressAndLengthOutOfRange(RWAttribute.Write, _validationValue, ref _errorInfo) : _isCheckSuccess;
                    if (!_isCheckSuccess)
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = _errorInfo;
                    }
                }
            }
        }

        private void EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            var rowHandle = this.grid.View.GetRowHandleByTreeElement(sender as DependencyObject);
            object selectedRowData = this.grid.GetRow(rowHandle);
            ICommonData _iSelectedRowData = ViewModel.ModbusTableViewFactory.GetListRowData(selectedRowData);
            // The row is refreshed only when the row data returned by the factory reports
            // IsNeedUpdate.
            if (_iSelectedRowData != null && _iSelectedRowData.IsNeedUpdate)
            {
                //此情況為手動CheckBox所選Slave由選擇轉為不選擇,或不選擇到選擇
                this.grid.RefreshRow(this.gridview.FocusedRowHandle);
            }
        }

        void EditValueChanging(object sender, EditValueChangingEventArgs e)
        {
            // A null new value cancels the change and marks the event handled, so the cell keeps
            // its previous value.
            if (e.NewValue == null)
            {
                e.IsCancel = true;
                e.Handled = true;
                return;
            }

            // If there is no focused column field name, no conversion is attempted.
            if (string.IsNullOrWhiteSpace(this.gridview.FocusedColumn.FieldName))
            {
                return;
            }

            var rowHandle = this.grid.View.GetRowHandleByTreeElement(sender as DependencyObject);
            object selectedRowData = this.grid.GetRow(rowHandle);
            ViewModel.ModbusTableViewFactory.GetListRowData(selectedRowData);
            ModbusData _slaveModbusItem = selectedRowData as ModbusData;
            // While text is typed into a remote register column, it goes through
            // ToHexTextFormatConverter with false, unlike the call made at validation.
            if (this.gridview.FocusedColumn.FieldName == "ReadRemoteReg")
            {
                _slaveModbusItem.ToHexTextFormatConverter(RWAttribute.Read, e.NewValue.ToString(), false);
            }
            else if (this.gridview.FocusedColumn.FieldName == "WriteRemoteReg")
            {
                _slaveModbusItem.ToHexTextFormatConverter(RWAttribute.Write, e.NewValue.ToString(), false);
            }
        }

        private void gridview_ShownEditor(object sender, EditorEventArgs e)
        {
            // IsEditing is true only while a cell editor is shown; gridview_HiddenEditor clears
            // it.
            ViewModel.IsEditing = true;
        }

        private void gridview_HiddenEditor(object sender, EditorEventArgs e)
        {
            ViewModel.IsEditing = false;
        }

        private void grid_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // When keyboard focus leaves the grid, the pending cell edit is committed, so the
            // value goes through validation instead of staying in an open editor.
            if ((bool)e.NewValue == false)
            {
                this.gridview.CommitEditing();
            }
        }

        private void TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
            // Whichever row owned the text editor that lost focus becomes the view model's
            // SelectRow, even if that lookup returns null.
            var rowHandle = this.grid.View.GetRowHandleByTreeElement(sender as DependencyObject);
            object selectedRowData = this.grid.GetRow(rowHandle);
            ViewModel.SelectRow = selectedRowData;
        }
    }
}
