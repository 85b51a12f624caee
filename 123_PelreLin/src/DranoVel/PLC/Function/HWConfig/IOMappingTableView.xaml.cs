/*
 * Code-behind for a tree-list grid that maps hardware registers to program variables, turning grid
 * events into calls on an IOMappingTableViewModel that it builds from the model passed to the
 * constructor and exposes as the ViewModel dependency property. Editor validation handlers check
 * typed set values, decimal places and variable names, and create a new variable when a typed name
 * is committed and the view model allows it. The data-type combo handler clears, rebinds or
 * re-types the register's bound variable. Scroll and expand events rebuild the list of register
 * rows the grid currently shows, and user edits are reported through the view model's
 * hardware-change notifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections;
using DevExpress.Data.Filtering;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System.Windows.Threading;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System.Threading.Tasks;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Programming.Project;
using System.ComponentModel;

namespace PelreLin.DranoVel.Plc.Function.HWConfig
{
    /// <summary>
    /// IOMappingTableView.xaml 的互動邏輯
    /// </summary>
    public partial class IOMappingTableView : System.Windows.Controls.UserControl, IDisposable
    {
        /// <summary>
        /// Compared with the type combo's display text and edit value to detect a switch to or from
        /// REAL, and passed to the view model when the grid rows are rebuilt.
        /// </summary>
        private const string REG_DATATYPE_DWORD = "DWORD";
        private const string REG_DATATYPE_REAL = "REAL";

        /// <summary>
        /// These match the strings bool.ToString produces, so a set value written here compares
        /// equal to bool.TrueString in the double-click toggle.
        /// </summary>
        private const string REG_BOOL_VALUE_FALSE = "False";
        private const string REG_BOOL_VALUE_TRUE = "True";

        /// <summary>
        /// Helper that posts error, warning and message entries to the error list with a source
        /// caption and a location string.
        /// </summary>
        private readonly HWMsg _hWMsg = new HWMsg();

        #region 建構子與解構子 + ViewModel
        /// <summary>
        /// Registered with no metadata, so the value is null until the constructor sets it, and
        /// again after Dispose.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register( "ViewModel", typeof( IOMappingTableViewModel ), typeof( IOMappingTableView ) );
        public IOMappingTableViewModel ViewModel
        {
            get { return (IOMappingTableViewModel)GetValue( ViewModelProperty ); }
            private set { SetValue( ViewModelProperty, value ); }
        }

        /// <summary>
        /// The view model is assigned before InitializeComponent so that XAML bindings to ViewModel
        /// resolve against a real object when the markup is loaded.
        /// </summary>
        public IOMappingTableView( IOMappingTableModel moduleIOMappingModel )
        {
            this.ViewModel = new IOMappingTableViewModel( moduleIOMappingModel );
            this.InitializeComponent();
        }
        #endregion

        #region IDisposable Support
        /// <summary>
        /// Guards Dispose so a second call, or the finalizer after an explicit Dispose, does
        /// nothing.
        /// </summary>
        private bool _isDisposed = false;

        /// <summary>
        /// The finalizer passes false, so it only sets the disposed flag and never touches the view
        /// model.
        /// </summary>
        ~IOMappingTableView()
        {
            this.Dispose( false );
        }

        /// <summary>
        /// 銷毀本類別資源
        /// </summary>
        public void Dispose()
        {
            this.Dispose( true );
            GC.SuppressFinalize( this );
        }

        /// <summary>
        /// 銷毀本類別資源
        /// </summary>
        /// <param name="disposing">是否處理影響 managed 物件</param>
        protected virtual void Dispose( bool disposing )
        {
            if (this._isDisposed)
            {
                return;
            }

            // Only an explicit Dispose call disposes the view model; afterwards handlers that test
            // ViewModel for null return early.
            if (disposing)
            {
                // managed IDisposable object, like SafeHandle
                this.ViewModel.Dispose();
                this.ViewModel = null;
            }

            this._isDisposed = true;
        }
        #endregion

        /// <summary>
        /// Bool 值滑鼠雙擊預設值，以進行高低高平切換
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BoolSetValueText_MouseDoubleClick( object sender, MouseButtonEventArgs e )
        {
            // Cycles the selected register's set value on double-click: an empty value becomes
            // "False", "True" becomes "False", and any other text, such as "False", becomes
            // "True".
            var selectedRegisterDataInfo = this.ViewModel.SelectedRegister;
            if (string.IsNullOrEmpty( selectedRegisterDataInfo.SetValue ))
            {
                selectedRegisterDataInfo.SetValue = REG_BOOL_VALUE_FALSE;
            }
            else
            {
                if (string.Equals( selectedRegisterDataInfo.SetValue, bool.TrueString ))
                {
                    selectedRegisterDataInfo.SetValue = REG_BOOL_VALUE_FALSE;
                }
                else
                {
                    selectedRegisterDataInfo.SetValue = REG_BOOL_VALUE_TRUE;
                }
            }
        }

        /// <summary>
        /// 取得在 treeListControl 能顯示出來的內容，並做更新到 IOMappingTableViewModel VisibleRegisterList 集合。
        /// </summary>
        /// <param name="treelistView">輸入一個 treeListControl.View</param>
        private void GetVisibleRegisterList( TreeListView treelistView )
        {
            // Builds a new list of register rows starting at the grid's top row and hands it to
            // the view model, replacing the previous list; the parameter is not read, the grid
            // field is used instead. The end row is TopRowIndex plus TotalNodesCount minus one; if
            // that handle is invalid, TotalNodesCount minus one is tried, and failing both the
            // loop stops before VisibleRowCount. Example: top row 5 and 20 nodes give an end of
            // 24; if 24 is invalid but 19 is valid, rows 5 to 19 are collected.
            int firstRowHandle = treeListControl.View.TopRowIndex;
            int lastRowHandle = treeListControl.View.TotalNodesCount - 1 + firstRowHandle;

            List<RegisterDataInfo> visibleRegisterList = new List<RegisterDataInfo>();
            if (treeListControl.IsValidRowHandle( lastRowHandle ))
            {
                for (int i = firstRowHandle; i <= lastRowHandle; i++)
                {
                    // The cast uses "as", so a row that is not a RegisterDataInfo adds a null
                    // entry rather than being skipped.
                    RegisterDataInfo row = treeListControl.GetRow( i ) as RegisterDataInfo;
                    visibleRegisterList.Add( row );
                }
            }
            else if (treeListControl.IsValidRowHandle( lastRowHandle - firstRowHandle ))
            {
                for (int i = firstRowHandle; i <= (lastRowHandle - firstRowHandle); i++)
                {
                    RegisterDataInfo row = treeListControl.GetRow( i ) as RegisterDataInfo;
                    visibleRegisterList.Add( row );
                }
            }
            else
            {
                for (int i = firstRowHandle; i < treeListControl.VisibleRowCount; i++)
                {
                    RegisterDataInfo row = treeListControl.GetRow( i ) as RegisterDataInfo;
                    visibleRegisterList.Add( row );
                }
            }

            this.ViewModel.VisibleRegisterList = visibleRegisterList;
        }

        /// <summary>
        /// 假如是非布林的資料輸入，按下按鍵 Enter 表示輸入完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NonBoolValue_KeyDown( object sender, KeyEventArgs e )
        {
            // On Enter the typed text is pushed to the bound source, the editor is validated, and
            // the editor is then refreshed from the source so it shows the value the source holds
            // after the update.
            if (sender is TextEdit control)
            {
                if (e.Key == Key.Return)
                {
                    var bindingExpression = control.GetBindingExpression( TextEdit.TextProperty );
                    bindingExpression.UpdateSource();
                    control.DoValidate();
                    bindingExpression.UpdateTarget();
                }
            }
        }

        /// <summary>
        /// Only the ValueChanging and DontValidate update sources are checked here; for every other
        /// source the handler leaves e.IsValid as it was.
        /// </summary>
        private void NonBoolValue_Validate( object sender, ValidationEventArgs e )
        {
            switch (e.UpdateSource)
            {
                case UpdateEditorSource.ValueChanging:
                case UpdateEditorSource.DontValidate:
                    RegisterDataInfo selectedRegister = this.ViewModel?.SelectedRegister;
                    // The legality rule lives in the view model; this handler only marks the input
                    // invalid when it rejects the typed string for the selected register, and
                    // skips the check when no register is selected.
                    if ((selectedRegister != null) && !this.ViewModel.IsSetValueLegal( selectedRegister, e.Value as string ))
                    {
                        e.IsValid = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Accepts whole numbers from 0 to 16; for example 17 or -1 is marked invalid with a
        /// critical error type and a localized out-of-range message, and the event is marked
        /// handled.
        /// </summary>
        [Obsolete]
        private void PART_Editor_Validate( object sender, ValidationEventArgs e )
        {
            if (e.Value != null && e.Value.ToString() != string.Empty)
            {
                int caddr = Convert.ToInt32( e.Value );

                if (caddr > 16 || caddr < 0)
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString( "CMS_MONITORTABLE_OUT_OF_RANGE" );
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// A null value returns before the event is marked handled, while an empty string is marked
        /// handled and stays valid. A whole number from 0 to 12 passes, so "5" is accepted, "13"
        /// gets the out-of-range message with "(0~12)" appended, and a non-number such as "abc"
        /// gets the invalid-input message.
        /// </summary>
        private void DecimalPlace_Validate( object sender, ValidationEventArgs e )
        {
            if (e.Value == null)
            {
                return;
            }
            var updateString = e.Value.ToString();

            if (!string.IsNullOrEmpty( updateString ))
            {
                if (int.TryParse( updateString, out var digits ))
                {
                    if (digits > 12 || digits < 0)
                    {
                        e.IsValid = false;
                        e.ErrorContent = PelreLin.DranoVel.Localization.Resources.Language.CMS_MONITORTABLE_OUT_OF_RANGE + " (0~12)";
                    }
                }
                else
                {
                    e.IsValid = false;
                    e.ErrorContent = PelreLin.DranoVel.Localization.Resources.Language.BOP_ERROR_INVALID_INPUT;
                }
            }
            e.Handled = true;
        }
        #region Check Box - Row Checkbox/RightMouseBotton
        /// <summary>
        /// Applies a checkbox change to more rows depending on the modifier keys: with Ctrl held
        /// only the grid's current item is set, and with Shift held every selected row is set. Ctrl
        /// takes priority when a current item exists, and with neither key held nothing is changed
        /// here.
        /// </summary>
        private void Select( bool isChecked )
        {
            if (Keyboard.IsKeyDown( Key.LeftCtrl ) || Keyboard.IsKeyDown( Key.RightCtrl ))
            {
                RegisterDataInfo currentItem = treeListControl.CurrentItem as RegisterDataInfo;
                if (currentItem != null)
                {
                    Select( isChecked, currentItem );
                    return;
                }
            }
            if (Keyboard.IsKeyDown( Key.LeftShift ) || Keyboard.IsKeyDown( Key.RightShift ))
            {
                Select( isChecked, treeListControl.SelectedItems?.OfType<RegisterDataInfo>() );
            }
        }

        /// <summary>
        /// Lets a single row be passed directly; the array is wrapped as a sequence and handled by
        /// the overload below.
        /// </summary>
        private void Select( bool isChecked, params RegisterDataInfo[] items )
        {
            Select( isChecked, items.AsEnumerable() );
        }

        /// <summary>
        /// A null sequence, as when the grid has no selected items, is ignored; otherwise each
        /// row's IsSelected is set to the given state.
        /// </summary>
        private void Select( bool isChecked, IEnumerable<RegisterDataInfo> items )
        {
            if (items == null)
            {
                return;
            }
            foreach (var item in items)
            {
                item.IsSelected = isChecked;
            }
        }

        /// <summary>
        /// Both checkbox handlers pass on only the new checked state; which rows change is decided
        /// by the modifier keys in Select.
        /// </summary>
        private void Select_Checked( object sender, RoutedEventArgs e )
        {
            Select( true );
        }

        private void Select_Unchecked( object sender, RoutedEventArgs e )
        {
            Select( false );
        }
        #endregion

        /// <summary>
        /// Variable Sheet Select
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SheetComboBoxEdit_PreviewKeyDown( object sender, KeyEventArgs e )
        {
            // Delete or Backspace clears the sheet combo only when the key would leave it empty:
            // the shown text has at most one character, or all of the text is selected. Example:
            // with "A" shown, Backspace clears it, but with "AB" shown and no selection it does
            // not. Clearing unbinds both the register's sheet and its variable and reports the
            // change; otherwise the key is handled by the editor as usual.
            RegisterDataInfo dataInfo = this.ViewModel?.SelectedRegister;

            //Clear info
            if (e.Key == Key.Delete || e.Key == Key.Back)
            {
                var combobox = (ComboBoxEdit)sender;
                //if text.lemgth > 1 , comboBox will not be empty after manipulation.
                //else combobox will be empty after manupulation. 
                if (combobox.DisplayText.Length <= 1 || combobox.SelectionLength == combobox.Text.Length)
                {
                    combobox.EditValue = null;

                    if (dataInfo != null)
                    {
                        dataInfo.GlobalVarWorkSheet = null;
                        dataInfo.Variable = null;
                    }

                    UserChangeNotify( "HW_IO_Mapping_TBL_UnselectVariableSheet" );
                }
            }
        }

        /// <summary>
        /// Variable Sheet select (Popup open)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SheetComboBoxEdit_PopupOpening( object sender, OpenPopupEventArgs e )
        {
            // Before the sheet list opens, the first UDC-type sheet is removed from the register's
            // sheet list unless the register is already bound to a UDC sheet and has a variable.
            // The removal changes the list itself, so the UDC entry stays gone for later openings
            // too.
            GlobalVarWorkSheet productVarWorkSheet = null;

            RegisterDataInfo dataInfo = this.ViewModel?.SelectedRegister;

            // close udc sheet selecting when udc information is null.
            if (dataInfo == null)
            {
                return;
            }

            if (dataInfo == null || dataInfo?.GlobalVarWorkSheet?.Type != GlobalVarSheetType.UDC || dataInfo.Variable == null)
            {
                productVarWorkSheet = dataInfo.GlobalVarWorkSheetList.FirstOrDefault( x => x.Type == GlobalVarSheetType.UDC );
                if (productVarWorkSheet != null)
                {
                    dataInfo.GlobalVarWorkSheetList.Remove( productVarWorkSheet );
                }
            }
        }

        private void SheetComboBoxEdit_SelectedIndexChanged( object sender, RoutedEventArgs e )
        {

        }
        /// <summary>
        /// Expanding a node changes which rows are on screen, so the visible-register list is
        /// rebuilt; nothing happens once the view model is gone.
        /// </summary>
        private void TreeListView_NodeExpanding( object sender, TreeListNodeAllowEventArgs e )
        {
            if (this.ViewModel == null)
            {
                return;
            }
            if (e.Source is TreeListView)
            {
                TreeListView treelistView = e.Source as TreeListView;
                GetVisibleRegisterList( treelistView );
            }
        }
        /// <summary>
        /// Scrolling moves the top row, so the visible-register list is rebuilt from the new
        /// position.
        /// </summary>
        private void TreeListView_ScrollChanged( object sender, RoutedEventArgs e )
        {
            if (this.ViewModel == null)
            {
                return;
            }
            if (e.Source is TreeListView)
            {
                TreeListView treelistView = e.Source as TreeListView;
                GetVisibleRegisterList( treelistView );
            }
        }
        /// <summary>
        /// Cancels editing of any cell in a row whose register cannot take a variable. The check
        /// runs only while the DataContext is an IOMappingTableViewModel; otherwise editors open
        /// without it.
        /// </summary>
        private void TreeListView_ShowingEditor( object sender, TreeListShowingEditorEventArgs e )
        {
            var vm = this.DataContext;
            if (!(vm is IOMappingTableViewModel))
            {
                return;
            }

            var dataInfo = e.Source.DataControl.GetRow( e.RowHandle ) as RegisterDataInfo;
            if (!dataInfo.CanUseVariable)
            {
                e.Cancel = true;
            }
        }

        #region TypeChange
        /// <summary>
        /// The combo's display text is treated as the type before the change and its edit value as
        /// the new one. Switching to REAL asks for confirmation: Yes removes variables assigned to
        /// the sub-registers and then rebuilds the rows as REAL, No rebuilds them as REAL keeping
        /// those assignments, and Cancel restores the old type. Switching away from REAL always
        /// rebuilds the rows as DWORD, whatever type was picked. Any other change re-types the
        /// bound variable in place, and every path ends by rebinding the variable by address.
        /// </summary>
        void TypeComobbox_SelectedIndexChanged( object sender, RoutedEventArgs e )
        {
            if (this.ViewModel?.SelectedRegister == null)
            {
                return;
            }
            var selectedRegister = this.ViewModel?.SelectedRegister;
            bool isChecked = true;
            if (e.OriginalSource is ComboBoxEdit && e.Source is ComboBoxEdit)
            {
                ComboBoxEdit _CombboxEdit = e.Source as ComboBoxEdit;
                string orgValue = _CombboxEdit.DisplayText.ToString();
                string compareValue = _CombboxEdit.EditValue.ToString();

                if (orgValue != REG_DATATYPE_REAL && compareValue == REG_DATATYPE_REAL)
                {
                    string message = UIFrameworkManager.LanguageManager.GetString( "HWC_MSG_CONFIRM_CHANGEDATATYPE" );
                    string msgCaption = UIFrameworkManager.LanguageManager.GetString( "BOP_Warning" );
                    string msgTitle = UIFrameworkManager.LanguageManager.GetString( "BOP_Confirmation" );
                    MessageBoxResult result = PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show( message, msgCaption, msgTitle,
                                                       MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation ,ButtonType.ConfirmYNC);

                    if (result == MessageBoxResult.Yes)
                    {
                        this.ViewModel.IterateRemoveAssignedVariableOfRegister( selectedRegister.SubRegisterDataInfoList );
                        this.ViewModel.RefreshUIRegisterDataInfoList( selectedRegister, REG_DATATYPE_REAL );
                    }
                    else if (result == MessageBoxResult.No)
                    {
                        this.ViewModel.RefreshUIRegisterDataInfoList( selectedRegister, REG_DATATYPE_REAL );
                    }
                    else
                    {
                        selectedRegister.Type = orgValue;
                    }
                }
                else if (orgValue == REG_DATATYPE_REAL && compareValue != REG_DATATYPE_REAL)
                {

                    ViewModel.RefreshUIRegisterDataInfoList( selectedRegister, REG_DATATYPE_DWORD );

                }
                else
                {
                    //假如現在選到的 dataInfo 已經有綁定的 Variable，並且改變後的 datatype 會和綁定的 variable 不一致，要先清除
                    if (orgValue != compareValue && selectedRegister.Variable != null && this.ViewModel.TryParseVarDataType( selectedRegister, out var varBaseType ))
                    {
                        // Only the part of the allocated address before the first '-' is used; an
                        // address written as "X-Y" gives "X".
                        string address = selectedRegister.AllocatedAddress.Split( '-' ).FirstOrDefault();
                        var variable = selectedRegister.Variable;

                        string varOldAddr = variable.Address.ToString();
                        // The old data type is deep-copied before the variable is changed, so the
                        // rollback below restores an object the change did not modify.
                        var varOldDataType = variable.DataType.DeepCopy();

                        variable.Address = address;
                        variable.DataType = varBaseType;

                        // If the view model rejects the new type at this address, the variable's
                        // address and type are restored, the variable is unbound from the
                        // register, and the failure is recorded for the error-list message below.
                        if (!this.ViewModel.IsDataTypeChangeValid( address, variable ))
                        {
                            variable.Address = varOldAddr;
                            variable.DataType = varOldDataType;
                            selectedRegister.Variable = null;
                            isChecked = false;
                        }
                    }
                }

                // The error-list entry is written only when the type check failed above and this
                // address-based binding also returns false.
                bool isIncorrectAddr = this.ViewModel.BindingVariableByAddress( selectedRegister );

                if (!isChecked && !isIncorrectAddr)
                {
                    this._hWMsg.MessageToErrorList( ErrorListItemType.Error, PelreLin.DranoVel.Localization.Resources.Language.PRG_E_CHK_WRONG_ADDR_DUPLICATE, PelreLin.DranoVel.Localization.Resources.Language.BOP_HWconfig,
                        $"{this.ViewModel.DisplayName} ({selectedRegister.Description} : {selectedRegister.AllocatedAddress})");
                }
            }
        }
        #endregion

        /// <summary>
        /// 通知發生使用者改變
        /// </summary>
        /// <param name="changedItem"></param>
        private void UserChangeNotify(string changedItem)
        {
            // The string names the kind of edit and is passed unchanged to the view model's
            // hardware-change notifier.
            this.ViewModel.NotifyHWchange.RaiseConfigChanged( changedItem );
        }
        /// <summary>
        /// After a normal popup close the editor is validated, which can add a new variable, and
        /// focus is then requested again. Focus is tried up to 10 times with a 10 ms delay after
        /// each failure, so this waits at most about 100 ms. Because the method is async void, the
        /// UI thread keeps running between tries.
        /// </summary>
        private async void VarComboBoxEdit_PopupClosed( object sender, ClosePopupEventArgs e )
        {
            var control = sender as ComboBoxEdit;
            if (control != null && e.CloseMode == PopupCloseMode.Normal)
            {
                control.DoValidate();

                int i = 0;
                while (i++ < 10 && !control.Focus())
                {
                    await Task.Delay( 10 ); // So wait for a few UI cycles, up to 10
                                            // before failing to handle a badly authored control
                                            // that never manages to become focused
                }
            }
        }

        /// <summary>
        /// An empty display text when the popup closes unbinds the register's variable, and a
        /// normal close also validates the editor.
        /// </summary>
        [Obsolete]
        private void VarComboBoxEdit_PopupClosing( object sender, ClosePopupEventArgs e )
        {
            var control = sender as ComboBoxEdit;
            if (control != null)
            {
                if (string.IsNullOrEmpty( control.DisplayText ))
                {
                    if (this.ViewModel?.SelectedRegister?.Variable != null)
                        this.ViewModel.SelectedRegister.Variable = null;
                }
                if (e.CloseMode == PopupCloseMode.Normal)
                {
                    control.DoValidate();
                }
            }
        }

        /// <summary>
        /// Clears the selected item of the popup's list box when the popup opens, so no entry
        /// starts out highlighted.
        /// </summary>
        [Obsolete]
        private void VarComboBoxEdit_PopupOpened( object sender, RoutedEventArgs e )
        {
            IPopupContentOwner control = sender as IPopupContentOwner;
            if (control != null)
            {
                PopupListBox childControl = LayoutTreeHelper.GetVisualChildren( control.Child ).OfType<PopupListBox>().FirstOrDefault();
                if (childControl != null)
                {
                    childControl.SelectedItem = null;
                }
            }
        }

        /// <summary>
        /// 假如在 treeListControl 上選取的 dataInfo 是可以綁定的 register，並且已經有選定 register sheet type，
        /// 下一步再滑鼠 pointer 到可編輯變數的欄位上時，再拿取 register sheet 裡所有的變數，做更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VarComboBoxEdit_PreviewMouseDown( object sender, MouseButtonEventArgs e )
        {
            // Reloads the variables of the selected register's sheet into the view model before
            // the editor reacts to the click, but only when a register with a bound sheet is
            // selected.
            if(sender is ComboBoxEdit
                && this.ViewModel.SelectedRegister != null
                && this.ViewModel.SelectedRegister.GlobalVarWorkSheet != null)
            {
                this.ViewModel.SetVariableListOfRegister();
            }
        }

        /// <summary>
        /// The row is found from the editor element rather than from the grid selection, so the
        /// register checked here is the one whose cell is being edited.
        /// </summary>
        private async void VarComboBoxEdit_Validate( object sender, ValidationEventArgs e )
        {
            // ValidateOnTextInput is set in XAML, so this also runs on each typed character, not
            // only when the value is committed. A new variable is added only once the name is
            // committed (a picked value, Enter, focus loss or DoValidate), not while it is typed.
            switch (e.UpdateSource)
            {
                case UpdateEditorSource.ValueChanging:
                case UpdateEditorSource.EnterKeyPressed:
                case UpdateEditorSource.LostFocus:
                case UpdateEditorSource.DoValidate:
                case UpdateEditorSource.TextInput:
                    var Row = treeListControl.View.GetRowHandleByTreeElement( sender as DependencyObject );
                    var treeListNode = treeListControl.GetRow( Row );
                    var control = sender as ComboBoxEdit;
                    if (control != null)
                    {
                        if (treeListNode is RegisterDataInfo dataInfo)
                        {
                            if (dataInfo?.GlobalVarWorkSheet != null) //只有 Register sheet type 才有變數做更新
                            {
                                // Focus is read before any variable is added, so the SelectAll and
                                // refocus steps below follow the state the editor had when
                                // validation started.
                                bool isControlFocused = control.EditCore.IsFocused;
                                string varName = e.Value as string;

                                // An empty name is invalid only when the register already has a
                                // variable, and it is then logged as a message; with no variable
                                // bound, e.IsValid is left as it was.
                                if (string.IsNullOrEmpty( varName ))
                                {
                                    //非正常輸入狀況
                                    if (dataInfo.Variable != null)
                                    {
                                        e.IsValid = false;
                                        _hWMsg.MessageToErrorList( ErrorListItemType.Message, PelreLin.DranoVel.Localization.Resources.Language.PRG_VAR_NAME_INVALID, PelreLin.DranoVel.Localization.Resources.Language.BOP_HWconfig,
                                            $"{this.ViewModel.DisplayName} ({dataInfo.Description} : {dataInfo.AllocatedAddress})" );
                                    }
                                }
                                else if (dataInfo.VariableNameList.Contains( varName ))
                                {
                                    //變數已存在
                                    e.IsValid = true;
                                }
                                else if (e.UpdateSource == UpdateEditorSource.TextInput)
                                {
                                    //輸入中，待值確定後再新增變數
                                    e.IsValid = true;
                                }
                                else if (this.ViewModel.CanVarBeAdded( dataInfo, varName ))
                                {
                                    // A name not in the sheet's list is added only after typing
                                    // ends and only if the view model allows it. On success the
                                    // focused editor's text is selected; on failure a warning is
                                    // logged when the view model returned an error text, and the
                                    // input is marked invalid.
                                    string errorMsg = null;
                                    //新增變數
                                    if (this.ViewModel.AddNewVariable( dataInfo, varName, out VarWorkSheet sheetModel, out Variable variable, out errorMsg ))
                                    {
                                        if (isControlFocused)
                                        {
                                            control.SelectAll();
                                        }
                                        e.IsValid = true;
                                    }
                                    else
                                    {
                                        if (errorMsg != null)
                                        {
                                            this._hWMsg.MessageToErrorList( ErrorListItemType.Warning, errorMsg, PelreLin.DranoVel.Localization.Resources.Language.BOP_HWconfig,
                                                $"{this.ViewModel.DisplayName} ({dataInfo.Description} : {dataInfo.AllocatedAddress})" );
                                        }
                                        e.IsValid = false;
                                    }
                                }
                                else
                                {
                                    //增加變數失敗
                                    e.IsValid = false;
                                }
                                // The event is marked handled and a change is reported on every
                                // path through this block, including inputs marked invalid or left
                                // unchanged.
                                e.Handled = true;

                                UserChangeNotify( "HW_IO_Mapping_TBL_AddVariable" );

                                // After a rejected name the editor is refocused, with the same
                                // bounded retry as after the popup closes, so the user can correct
                                // the text in place.
                                if (isControlFocused && !e.IsValid)
                                {
                                    int i = 0;
                                    while (i++ < 10 && !control.Focus())
                                    {
                                        await Task.Delay( 10 ); // So wait for a few UI cycles, up to 10
                                                                // before failing to handle a badly authored control
                                                                // that never manages to become focused
                                    }
                                }

                            }
                        }
                    }
                    break;
            }
        }
        private void VarCommentText_PreviewKeyDown( object sender, KeyEventArgs e )
        {
            // Runs on every key press in the comment cell: without a bound variable the view model
            // shows its no-applicable-variable message, and otherwise a comment change is
            // reported.
            if (ViewModel.SelectedRegister?.Variable == null)
            {
                ViewModel.MsgNoApplicableVariable();
            }
            else
            {
                UserChangeNotify( "HW_IO_Mapping_TBL_Comment" );
            }
        }


    }
}
