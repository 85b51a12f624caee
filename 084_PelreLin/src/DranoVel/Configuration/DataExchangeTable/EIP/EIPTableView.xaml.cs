/*
 * Code-behind for a WPF user control that shows EIP data-exchange rows in a DevExpress grid and
 * hands setup, validation, drag-and-drop and tag-mode changes to an EIPTableViewModel held as its
 * DataContext. Create builds the control with a fresh view model. InitialDataExchangeTable must
 * run next: it fills the view model's table and binds grid.ItemsSource to its DataList. Validation
 * handlers reject bad input through the event's IsValid, ErrorType and ErrorContent, and some of
 * them write the adjusted input back into the row. Handlers on per-cell editors find their row
 * with GetRowHandleByTreeElement on the sending element and cancel any change the view model
 * refuses.
 */
using PelreLin.DranoVel.Configuration.NetworkTopology;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Core.DragDrop;
using PelreLin.DranoVel.DevExpressExtension.Grid;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.UIFramework;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    /// <summary>
    /// EIPTableView.xaml 的互動邏輯
    /// </summary>
    public partial class EIPTableView : UserControl
    {
        #region Public methods
        /// <summary>
        /// Factory that pairs a new control with a new view model. The ViewModel property only
        /// resolves when DataContext is an EIPTableViewModel, so a control built with the plain
        /// constructor has no view model until one is assigned.
        /// </summary>
        public static EIPTableView Create()
        {
            return new EIPTableView
            {
                DataContext = new EIPTableViewModel()
            };
        }

        /// <summary>
        /// The order matters. The view model builds its table from the network info, then stores
        /// the connected devices and runs AddExecute with them, and only then is the grid bound to
        /// DataList, so the grid sees the filled list when it binds. A DataContext that is not an
        /// EIPTableViewModel makes ViewModel null, and the first call then throws.
        /// </summary>
        public void InitialDataExchangeTable(DataExNetworkInfo dataExNetworkInfo, List<NetworkNodeInfo> connectedDevModels)
        {
            ViewModel.CreateDataExchangeTable(dataExNetworkInfo);
            ViewModel.ConnectedDevModels = connectedDevModels;
            ViewModel.AddExecute(connectedDevModels);
            grid.ItemsSource = ViewModel.DataList;
        }
        #endregion

        #region Constructor
        public EIPTableView()
        {
            InitializeComponent();

            this.grid.Loaded +=new RoutedEventHandler(Grid_Loaded);
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Uses an as-cast, so this yields null instead of throwing when DataContext has another
        /// type.
        /// </summary>
        public EIPTableViewModel ViewModel { get => this.DataContext as EIPTableViewModel; }
        #endregion

        #region event method
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
        }   

        private void ProducedTagTextEdit_Validate(object sender, ValidationEventArgs e)
        {
        }

        /// <summary>
        /// Grid-level cell validation chosen by the column's FieldName. Columns that are not listed
        /// fall to default and are accepted, and rows that are not EIPData are skipped. Every
        /// rejection uses the Critical error type and the message filled in by the row's checker.
        /// </summary>
        private void gridview_ValidateCell(object sender, GridCellValidationEventArgs e)
        {
            TableView tableView = sender as TableView;
            GridControl gridControl = tableView.Grid;
            EIPData rowData = gridControl.GetRow(e.RowHandle) as EIPData;
            if (rowData == null)
            {
                return;
            }

            switch (e.Column.FieldName)
            {
                case "IPAddress":
                    {
                        // The null-conditional ToString turns a null cell value into a null
                        // string, which the checker receives as is.
                        string input = e.Value?.ToString();
                        string errorMessage = null;

                        if (!rowData.CheckIPAddressTextFormat(input, ref errorMessage))
                        {
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = errorMessage;
                        }
                        break;
                    }
                case "ReadLocalContent":
                    {
                        bool isValid = false;
                        string input = e.Value as string;
                        string errorMessage = null;

                        // Only register mode checks local read content; every other operation mode
                        // accepts any value. The checker takes the input by ref, and the adjusted
                        // text is stored in ReadLocalContent whether or not the check passed.
                        if (rowData.OperationMode == OperationModeEnum.REGISTER_MODE)
                        {
                            isValid = rowData.CheckMasterTextFormat(rowData.RegisterTables.ReadLocalRegTableList, RWAttribute.Read, ref input, ref errorMessage);
                            rowData.ReadLocalContent = input;
                        }
                        else
                        {
                            isValid = true;
                        }

                        if (!isValid)
                        {
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = errorMessage;
                        }
                        break;
                    }
                case "WriteLocalReg":
                    {
                        string input = e.Value as string;
                        string errorMessage = null;

                        // Unlike the read-local column, this check runs in every operation mode.
                        // WriteLocalReg is overwritten with the ref-adjusted input before validity
                        // is acted on, so a rejected value still reaches the row.
                        bool isValid = rowData.CheckMasterTextFormat(rowData.RegisterTables.WriteLocalRegTableList, RWAttribute.Write, ref input, ref errorMessage);
                        rowData.WriteLocalReg = input;
                        
                        if (!isValid)
                        {
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = errorMessage;
                        }
                        break;
                    }
                case "ReadRemoteContent":
                    {
                        bool isValid = false;
                        string input = e.Value as string;
                        string errorMessage = null;

                        // Register mode checks against the remote read register list and stores
                        // the adjusted text in ReadRemoteContent. Arbitrary-input tag mode first
                        // checks the name's characters, with 40 passed as the limit. It then asks
                        // the master device's global variable manager whether the name is free,
                        // but only if GlobalVarManagerDic has an entry for that device; without an
                        // entry the name counts as valid. Other modes accept anything.
                        switch (rowData.OperationMode)
                        {
                            case OperationModeEnum.REGISTER_MODE:
                                {
                                    isValid = rowData.CheckSlaveTextFormat(rowData.RegisterTables.ReadRemoteRegTableList, RWAttribute.Read, ref input, ref errorMessage);
                                    rowData.ReadRemoteContent = input;
                                    break;
                                }
                            case OperationModeEnum.ARBITRARY_INPUT_TAGMODE:
                                {
                                    //Check whether it is a valid character.
                                    string specialControl = ValidationNameHelper.GetNameError(input, 40);
                                    // GetNameError returns an empty or whitespace result when the
                                    // name is acceptable; any other text is used directly as the
                                    // error message.
                                    if (string.IsNullOrWhiteSpace(specialControl))
                                    {
                                        if (this.ViewModel.GlobalVarManagerDic.ContainsKey(ViewModel.MasterDevInfo.MasterDeviceId))
                                        {
                                            if (this.ViewModel.GlobalVarManagerDic[ViewModel.MasterDevInfo.MasterDeviceId].CheckTagNameIsAvailable(input))
                                            {
                                                isValid = true;
                                            }
                                            else
                                            {
                                                isValid = false;
                                                errorMessage = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_SPECIAL_CHARACTERS_VIOLATION");
                                            }
                                        }
                                        else
                                        {
                                            isValid = true;
                                        }
                                    }
                                    else
                                    {
                                        isValid = false;
                                        errorMessage = specialControl;
                                    }

                                    break;
                                }
                            default:
                                {
                                    isValid = true;
                                    break;
                                }
                        }

                        // On success the input goes to ReadRemoteReg, which is a different
                        // property from the ReadRemoteContent set in register mode, so a valid
                        // register-mode edit sets both.
                        if (isValid)
                        {
                            rowData.ReadRemoteReg = input;
                        }
                        else
                        {
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = errorMessage;
                        }
                        break;
                    }
                case "WriteRemoteReg":
                    {
                        string input = e.Value as string;
                        string errorMessage = null;

                        // Here the row is updated only when the check passes, unlike the
                        // write-local column above.
                        if (rowData.CheckSlaveTextFormat(rowData.RegisterTables.WriteRemoteRegTableList, RWAttribute.Write, ref input, ref errorMessage))
                        {
                            rowData.WriteRemoteReg = input;
                        }
                        else
                        {
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = errorMessage;
                        }
                        break;
                    }
                // The two length columns only report errors. They never write to the row in this
                // handler.
                case "ReadLength":
                    {
                        string input = e.Value?.ToString();
                        string errorMessage = null;

                        if (!rowData.CheckReadLengthTextFormat(input, ref errorMessage))
                        {
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = errorMessage;
                        }
                        break;
                    }
                case "WriteLength":
                    {
                        string input = e.Value?.ToString();
                        string errorMessage = null;

                        if (!rowData.CheckWriteLengthTextFormat(input, ref errorMessage))
                        {
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = errorMessage;
                        }
                        break;
                    }
                default:
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Only drags that carry the "Variable" data format get the Copy effect; all others get
        /// None. The drop position is always forced to After. The event is marked handled in both
        /// branches, so the grid's own drag-over handling does not replace the chosen effect.
        /// </summary>
        private void gridview_DragRecordOver(object sender, DragRecordOverEventArgs e)
        {
            e.DropPosition = DevExpress.Xpf.Core.DropPosition.After;

            if (e.Data.GetDataPresent("Variable"))
            {
                e.Effects = DragDropEffects.Copy;
                e.Handled = true;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Takes the List&lt;Variable&gt; stored under the "Variable" key of the DragDropObject's
        /// dictionary and uses only its last element, which the existing comment treats as the
        /// first dragged item. A target handle of zero or more means the drop landed on an existing
        /// row. Negative means it landed on empty space.
        /// </summary>
        private void gridview_DropRecord(object sender, DropRecordEventArgs e)
        {
            if (e.Data.GetDataPresent("Variable"))
            {
                object data = e.Data.GetData("Variable");
                if (data != null)
                {
                    List<Variable> copyVars = new List<Variable>();

                    Dictionary<string, object> dict = (data as DragDropObject).Data;
                    string key = dict.First().Key;
                    object value = dict[key];
                    copyVars = dict["Variable"] as List<Variable>;

                    int rowHandle = e.TargetRowHandle;
                    //表示被拖放到row上面，需要取代現有的
                    if (rowHandle >= 0)
                    {
                        EIPData rowData = grid.GetRow(rowHandle) as EIPData;
                        // A row that does not support tag mode ignores the drop completely, so
                        // nothing is replaced and no new row is added.
                        if (rowData.IsSupportTagMode())
                        {
                            // LastOrDefault gives null for an empty list, and that value is passed
                            // on to the view model as is.
                            Variable firstCopyVar = copyVars.LastOrDefault();
                            ViewModel.ChangeToCurrentTag(firstCopyVar, rowHandle);
                            grid.RefreshRow(rowHandle);
                        }
                    }
                    else //表示被拖放到空白區，需要新增一行
                    {
                        // Last one is the first item.
                        Variable firstCopyVar = copyVars.LastOrDefault();

                        // Auto Create Row.
                        ViewModel.AddData(firstCopyVar);
                    }
                }
            }

            // The effect is reset and the event marked handled in every case, so replacing or
            // creating rows is left to the view model calls above.
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        /// <summary>
        /// Finds the row from the combo box's place in the visual tree. It returns if the handle
        /// has no row, otherwise it tells the view model about the change and refreshes the focused
        /// row so its cells show the updated data.
        /// </summary>
        private void Device_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            int rowHandle = grid.View.GetRowHandleByTreeElement(sender as DependencyObject);
            object rowData = grid.GetRow(rowHandle);
            if (rowData == null)
            {
                return;
            }

            ViewModel.SelectedDeviceNameChanged(rowData);
            grid.RefreshRow(gridview.FocusedRowHandle);
        }

        private void Device_EditValueChanging(object sender, EditValueChangingEventArgs e)
        {
            // The candidate's DisplayName is checked as the node id. A null or empty name,
            // including a new value that is not a DeviceNameItem, skips the check and the change
            // goes through.
            string nodeId = (e.NewValue as DeviceNameItem)?.DisplayName;
            if (!string.IsNullOrEmpty(nodeId))
            {
                int rowHandle = grid.View.GetRowHandleByTreeElement(sender as DependencyObject);
                EIPData rowData = grid.GetRow(rowHandle) as EIPData;

                // A rejected name cancels the change before it commits, so the combo box keeps its
                // previous device.
                if (!ViewModel.IsSelectedDeviceNameCanBeUsed(rowData, nodeId))
                {
                    e.IsCancel = true;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Editor-level IP check for any row that implements ICommonData, using the same row
        /// checker as the IPAddress branch of the grid's cell validation.
        /// </summary>
        private void IPAddress_Validate(object sender, ValidationEventArgs e)
        {
            string input = e.Value?.ToString();
            string errorMessage = null;

            int rowHandle = grid.View.GetRowHandleByTreeElement(sender as DependencyObject);
            ICommonData rowData = grid.GetRow(rowHandle) as ICommonData;
            if (rowData == null)
            {
                return;
            }

            if(!rowData.CheckIPAddressTextFormat(input, ref errorMessage))
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = errorMessage;
            }
        }

        /// <summary>
        /// Guards switching tag mode on or off. A new value that is not a bool is ignored. Setting
        /// true on a row already in tag mode, or false on a row already out of it, returns at once
        /// with no checks. Enabling is cancelled if the row is not tag-editable or if either tag
        /// list fails. Disabling is cancelled when CanCancelTagMode returns false.
        /// </summary>
        private void IsTagEnable_EditValueChanging(object sender, EditValueChangingEventArgs e)
        {
            bool? isTagEnable = e.NewValue as bool?;

            if (isTagEnable.HasValue)
            {
                bool tagEnable = Convert.ToBoolean(isTagEnable);

                int rowHandle = grid.View.GetRowHandleByTreeElement(sender as DependencyObject);
                EIPData rowData = grid.GetRow(rowHandle) as EIPData;

                if (rowData == null)
                    return;

                if (tagEnable)
                {
                    if (tagEnable && rowData.IsTagEnable)
                        return;

                    //if TagMode is not editable, then Cancel Event
                    if (!rowData.IsTagEditable(true))
                    {
                        e.IsCancel = true;
                        e.Handled = true;
                        return;
                    }

                    string consumedErrorMessage;
                    string producedErrorMessage;
                    EIPData tempControlData = rowData;
                    // Both lists are checked before either result is used, so a failing consumed
                    // list does not stop the produced list from being checked. Each failing
                    // direction shows its own message, so both can appear before the change is
                    // cancelled.
                    bool isConsumedTagCanBeUsed = ViewModel.TryParseCanbeUsedTag(tempControlData.RowNumber, tempControlData?.ConsumedTagList, EipModel.Consumed, showErrorMessage: true, out consumedErrorMessage);
                    bool isProducedTagCanBeUsed = ViewModel.TryParseCanbeUsedTag(tempControlData.RowNumber, tempControlData?.ProducedTagList, EipModel.Produced, showErrorMessage: true, out producedErrorMessage);
                    if (!isConsumedTagCanBeUsed)
                    {
                        ViewModel.ShowTagErrorMessage(tempControlData.RowNumber, EipModel.Consumed, consumedErrorMessage);
                    }
                    if (!isProducedTagCanBeUsed)
                    {
                        ViewModel.ShowTagErrorMessage(tempControlData.RowNumber, EipModel.Produced, producedErrorMessage);
                    }
                    if (!isConsumedTagCanBeUsed || !isProducedTagCanBeUsed)
                    {
                        e.IsCancel = true;
                        e.Handled = true;
                        return;
                    }
                }
                else
                {
                    //If is not enabled, check whether it can be really cancelled.
                    if (!tagEnable && !rowData.IsTagEnable)
                        return;

                    //if TagMode cannot be cancelled, then Cancel Event
                    if (!rowData.CanCancelTagMode())
                    {
                        e.IsCancel = true;
                        e.Handled = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Once the new tag-mode value has committed, the row is refreshed so its other cells
        /// redraw with the new state.
        /// </summary>
        private void IsTagEnable_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            int rowHandle = grid.View.GetRowHandleByTreeElement(sender as DependencyObject);
            grid.RefreshRow(rowHandle);
        }

        private void BarButtonItem_BeforeCommandExecute(object sender, ItemClickEventArgs e)
        {
            // Closes any open cell editor before a bar command runs, so the command does not start
            // while a cell is still being edited.
            gridview.CloseEditor();
        }

        private void ComboBoxEdit_ConsumedTag_EditValueChanging(object sender, EditValueChangingEventArgs e)
        {
            // A non-empty candidate is checked by the view model against this row's RowNumber and
            // is cancelled if refused. Null or empty values go through unchecked, and the
            // produced-tag handler below follows the same rule.
            string nodeId = e.NewValue as string;
            if (!string.IsNullOrEmpty(nodeId))
            {
                int rowHandle = grid.View.GetRowHandleByTreeElement(sender as DependencyObject);
                EIPData rowData = grid.GetRow(rowHandle) as EIPData;

                if (!ViewModel.IsConsumedTagCanbeUsed(rowData.RowNumber, nodeId, true))
                {
                    e.IsCancel = true;
                    e.Handled = true;
                }
            }
        }

        private void ComboBoxEdit_ProducedTag_EditValueChanging(object sender, EditValueChangingEventArgs e)
        {
            string nodeId = e.NewValue as string;
            if (!string.IsNullOrEmpty(nodeId))
            {
                int rowHandle = grid.View.GetRowHandleByTreeElement(sender as DependencyObject);
                EIPData rowData = grid.GetRow(rowHandle) as EIPData;

                if (!ViewModel.IsProducedTagCanbeUsed(rowData.RowNumber, nodeId, true))
                {
                    e.IsCancel = true;
                    e.Handled = true;
                }
            }
        }

        private void gridview_StartRecordDrag(object sender, StartRecordDragEventArgs e)
        {
            // Record dragging is refused while an in-place editor is active, so a drag cannot
            // begin during an edit.
            if (gridview.ActiveEditor != null)
            {
                e.AllowDrag = false;
                e.Handled = true;
            }
        }

        private void gridview_ShownEditor(object sender, EditorEventArgs e)
        {
            // This handler and the next keep ViewModel.IsEditing true only while a cell editor is
            // shown.
            ViewModel.IsEditing = true;
        }

        private void gridview_HiddenEditor(object sender, EditorEventArgs e)
        {
            ViewModel.IsEditing = false;
        }

        // Fix SWPBUG_52380
        #region Fix SWPBUG_52380
        private void grid_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // When keyboard focus leaves the grid, the pending edit is committed so a value typed
            // into an open editor is not left uncommitted.
            if ((bool)e.NewValue == false)
            {
                gridview.CommitEditing();
            }
        }
        #endregion

        private void ComboBox_PopupOpening(object sender, OpenPopupEventArgs e)
        {
            // Every popup-open request on this combo box is undone. CancelPopup is queued on the
            // dispatcher so it runs after the opening event has finished, not inside it, which
            // keeps the drop-down from staying open.
            this.Dispatcher.BeginInvoke(new Action(() =>
           {
               ComboBoxEdit comboBoxEdit = (ComboBoxEdit)sender;
               comboBoxEdit.CancelPopup();
           }));
        }
    }
}
