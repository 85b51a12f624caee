/*
 * Code-behind for a WPF view where the user enters one variable: name, data type, address, initial
 * value, scope and flags. The constructor creates its own AddSymbolViewModel as the DataContext.
 * Through DataContextChanged, the view subscribes to the view model's DataTypeChanged and
 * WorksheetChanged events, which push values back into the editors. DevExpress Validate handlers
 * check the name and address in a fixed order and stop at the first failure. A scope/flags context
 * menu is rebuilt on every button click, and its items are bound to check properties on
 * VariableModel. Ctrl+Shift shortcuts open the address, initial-value and data-type helper views.
 */
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using ValidationEventArgs = DevExpress.Xpf.Editors.ValidationEventArgs;

namespace PelreLin.DranoVel.VariableTable
{
    /// <summary>
    /// Interaction logic for AddSymbolView.xaml
    /// </summary>
    public partial class AddSymbolView : UserControl, IDisposable
    {
        public AddSymbolView()
        {
            InitializeComponent();

            // Subscribed before DataContext is assigned so the handler also runs for this first
            // view model and hooks its events; swapping these two lines would leave the initial
            // view model unobserved.
            this.DataContextChanged += AddSymbolView_DataContextChanged;

            this.DataContext = new AddSymbolViewModel();

            this.Loaded += AddSymbolView_Loaded;
        }

        /// <summary>
        /// Disposes whatever AddSymbolViewModel is currently the DataContext, so replacing the
        /// DataContext moves ownership to the new view model.
        /// </summary>
        public void Dispose()
        {
            (this.DataContext as AddSymbolViewModel).Dispose();
        }

        public AddSymbolViewModel ViewModel
        {
            get { return this.DataContext as AddSymbolViewModel; }
        }

        /// <summary>
        /// Runs once the visual tree is ready. It seeds the six scope check flags from the
        /// variable's current class. For example, VariableClass VAR_INPUT sets VarInputIsChecked
        /// true and the other five false. A class outside these six leaves all flags false.
        /// </summary>
        private void AddSymbolView_Loaded(object sender, RoutedEventArgs e)
        {
            this.OkButton.Focus();

            // 設定Variable class在"IsChecked"屬性進去前的初始狀態
            if (this.ViewModel.VariableModel?.Variable?.VariableClass != null)
            {
                this.ViewModel.VariableModel.VarIsChecked = this.ViewModel.VariableModel.Variable.VariableClass == VarScope.VAR;
                this.ViewModel.VariableModel.VarInputIsChecked = this.ViewModel.VariableModel.Variable.VariableClass == VarScope.VAR_INPUT;
                this.ViewModel.VariableModel.VarOutputIsChecked = this.ViewModel.VariableModel.Variable.VariableClass == VarScope.VAR_OUTPUT;
                this.ViewModel.VariableModel.VarInOutIsChecked = this.ViewModel.VariableModel.Variable.VariableClass == VarScope.VAR_IN_OUT;
                this.ViewModel.VariableModel.VarExternalIsChecked = this.ViewModel.VariableModel.Variable.VariableClass == VarScope.VAR_EXTERNAL;
                this.ViewModel.VariableModel.VarTempIsChecked = this.ViewModel.VariableModel.Variable.VariableClass == VarScope.VAR_TEMP;
            }
        }

        /// <summary>
        /// Moves the DataTypeChanged and WorksheetChanged handlers from the old view model to the
        /// new one. Events from a replaced view model then no longer reach this view, and
        /// reassigning the same view model does not double-subscribe.
        /// </summary>
        private void AddSymbolView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldAddSymbolViewModel = e.OldValue;
            var newAddSymbolViewModel = e.NewValue;
            if (oldAddSymbolViewModel != null && oldAddSymbolViewModel is AddSymbolViewModel)
            {
                (oldAddSymbolViewModel as AddSymbolViewModel).DataTypeChanged -= AddSymbolView_DataTypeChanged;
                (oldAddSymbolViewModel as AddSymbolViewModel).WorksheetChanged -= AddSymbolView_WorksheetChanged;
            }

            if (newAddSymbolViewModel != null && newAddSymbolViewModel is AddSymbolViewModel)
            {
                (newAddSymbolViewModel as AddSymbolViewModel).DataTypeChanged += AddSymbolView_DataTypeChanged;
                (newAddSymbolViewModel as AddSymbolViewModel).WorksheetChanged += AddSymbolView_WorksheetChanged;
            }
        }

        /// <summary>
        /// Shows the changed variable's data type in the type combo box; the event item is expected
        /// to be a Variable.
        /// </summary>
        private void AddSymbolView_DataTypeChanged(object sender, ItemChangedEventArgs e)
        {
            this.TypeListComboBoxEdit.EditValue = (e.Item as Variable).DataType.ToString();
        }

        /// <summary>
        /// Re-checks the already-typed name when the worksheet changes, because a worksheet switch
        /// can create a conflict without the user editing the name.
        /// </summary>
        private void AddSymbolView_WorksheetChanged(object sender, ItemChangedEventArgs e)
        {
            var bindExression = this.VariableNameTextEdit.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.EditValueProperty);
            // Pushes the text editor's current value into its bound source first, so the check
            // below reads the name as it is on screen.
            bindExression.UpdateSource();

            String errorMessage = String.Empty;

            var apiName = bindExression.DataItem as AddSymbolViewModel;
            if (apiName != null)
            {
                // The inner if is the whole body of this one. An error is raised only when the
                // selected object equals the POU name, the POU is a function block, and CheckName
                // matches the POU name ignoring case. For example, POU "Motor" and CheckName
                // "motor" gives the reserved-word error.
                if(ViewModel.SelectedObject?.Equals(ViewModel.GetPOU?.Name) ?? false)
                   if (ViewModel.GetPOU?.PouType == Programming.Project.Type.PouType.FUNCTION_BLOCK &&
                    ViewModel.GetPOU.Name.Equals(apiName.CheckName, StringComparison.InvariantCultureIgnoreCase))
                {
                    errorMessage =  UIFrameworkManager.LanguageManager.GetString("PRG_VAR_SYSTEM_RESERVED_WORD_VIOLATION");
                }

                if (errorMessage != String.Empty)
                {
                    // Marks the name binding invalid directly, since no Validate event is raised
                    // here; the else branch clears any earlier mark so a resolved conflict stops
                    // showing.
                    var ve = new ValidationError(new ExceptionValidationRule(), bindExression, errorMessage, null);
                    Validation.MarkInvalid(bindExression, ve);
                }
                else
                {
                    Validation.ClearInvalid(bindExression);
                }
            }
        }

        /// <summary>
        /// Builds a new context menu on every click, opened below the button and 5 units wider than
        /// it. Item 0 is a disabled "Scope:" header, so scope i sits at index i + 1.
        /// </summary>
        private void Variable_Class_Button_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;

            button.ContextMenu = new ContextMenu()
            {
                PlacementTarget = (sender as Button),
                Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom,
                IsOpen = true,
                Width = button.ActualWidth + 5d,
            };
            (sender as Button).ContextMenu.Items.Add(new MenuItem(){ Header = $"Scope:",IsEnabled= false });

            if (ViewModel.VarScopeList.Count() > 0)
            {
                for (int i = 0; i < ViewModel.VarScopeList.Count(); i++)
                {
                    var scopeMenuItem = new MenuItem(){ Header = ViewModel.VarScopeList.ElementAt(i), IsCheckable = true, StaysOpenOnClick = false };
                    // With only one scope available, the item is shown but disabled so the choice
                    // cannot be changed.
                    if (ViewModel.VarScopeList.Count() == 1)
                    {
                        scopeMenuItem.IsEnabled = false;
                    }
                    button.ContextMenu.Items.Add(scopeMenuItem);

                    // Each scope item binds IsChecked and IsCheckable to the matching
                    // VariableModel flags. The bindings have no explicit source, so they resolve
                    // against the menu item's inherited DataContext.
                    if (ViewModel.VarScopeList.ElementAt(i) == VarScope.VAR)
                    {
                        ((sender as Button).ContextMenu.Items[i + 1] as MenuItem).SetBinding(MenuItem.IsCheckedProperty, new Binding() { Path = new PropertyPath("VariableModel.VarIsChecked") });
                        ((sender as Button).ContextMenu.Items[i + 1] as MenuItem).SetBinding(MenuItem.IsCheckableProperty, new Binding() { Path = new PropertyPath("VariableModel.VarIsCheckable") });
                    }
                    else if (ViewModel.VarScopeList.ElementAt(i) == VarScope.VAR_INPUT)
                    {
                        ((sender as Button).ContextMenu.Items[i + 1] as MenuItem).SetBinding(MenuItem.IsCheckedProperty, new Binding() { Path = new PropertyPath("VariableModel.VarInputIsChecked") });
                        ((sender as Button).ContextMenu.Items[i + 1] as MenuItem).SetBinding(MenuItem.IsCheckableProperty, new Binding() { Path = new PropertyPath("VariableModel.VarInputIsCheckable") });
                    }
                    else if (ViewModel.VarScopeList.ElementAt(i) == VarScope.VAR_OUTPUT)
                    {
                        ((sender as Button).ContextMenu.Items[i + 1] as MenuItem).SetBinding(MenuItem.IsCheckedProperty, new Binding() { Path = new PropertyPath("VariableModel.VarOutputIsChecked") });
                        ((sender as Button).ContextMenu.Items[i + 1] as MenuItem).SetBinding(MenuItem.IsCheckableProperty, new Binding() { Path = new PropertyPath("VariableModel.VarOutputIsCheckable") });
                    }
                    else if (ViewModel.VarScopeList.ElementAt(i) == VarScope.VAR_IN_OUT)
                    {
                        ((sender as Button).ContextMenu.Items[i + 1] as MenuItem).SetBinding(MenuItem.IsCheckedProperty, new Binding() { Path = new PropertyPath("VariableModel.VarInOutIsChecked") });
                        ((sender as Button).ContextMenu.Items[i + 1] as MenuItem).SetBinding(MenuItem.IsCheckableProperty, new Binding() { Path = new PropertyPath("VariableModel.VarInOutIsCheckable") });
                    }
                    else if (ViewModel.VarScopeList.ElementAt(i) == VarScope.VAR_EXTERNAL)
                    {
                        ((sender as Button).ContextMenu.Items[i + 1] as MenuItem).SetBinding(MenuItem.IsCheckedProperty, new Binding() { Path = new PropertyPath("VariableModel.VarExternalIsChecked") });
                        ((sender as Button).ContextMenu.Items[i + 1] as MenuItem).SetBinding(MenuItem.IsCheckableProperty, new Binding() { Path = new PropertyPath("VariableModel.VarExternalIsCheckable") });
                    }
                    else if (ViewModel.VarScopeList.ElementAt(i) == VarScope.VAR_TEMP)
                    {
                        ((sender as Button).ContextMenu.Items[i + 1] as MenuItem).SetBinding(MenuItem.IsCheckedProperty, new Binding() { Path = new PropertyPath("VariableModel.VarTempIsChecked") });
                        ((sender as Button).ContextMenu.Items[i + 1] as MenuItem).SetBinding(MenuItem.IsCheckableProperty, new Binding() { Path = new PropertyPath("VariableModel.VarTempIsCheckable") });
                    }

                    // Every scope item gets the same group name.
                    MenuItemExtensions.SetGroupName((sender as Button).ContextMenu.Items[i + 1] as MenuItem, "VarScopeGroup");

                }
            }

            if (ViewModel.VarQualifierList.Count() > 0)
            {
                // The flags section is skipped for global variable worksheets. It is still added
                // when VariableModel is null, because the is-test is then false.
                if (!(ViewModel.VariableModel?.CurrentVarWorkSheet is CGlobalVarWorkSheet))
                {
                    (sender as Button).ContextMenu.Items.Add(new Separator());

                    (sender as Button).ContextMenu.Items.Add(new MenuItem() { Header = $"Flags:", IsEnabled = false });

                    // Before flag i come the scope header, n scope items, a separator and the
                    // "Flags:" header, so flag i is at index n + i + 3. With three scopes, flag 0
                    // lands at 6. With no scopes, n is 0 and flag 0 lands at 3, which also
                    // matches.
                    for (int i = 0; i < ViewModel.VarQualifierList.Count(); i++)
                    {
                        (sender as Button).ContextMenu.Items.Add(new MenuItem() { Header = ViewModel.VarQualifierList.ElementAt(i), IsCheckable = true, StaysOpenOnClick = false });

                        // Only IsChecked is bound for flags; IsCheckable stays fixed at true.
                        if (ViewModel.VarQualifierList.ElementAt(i) == VarQualifier.RETAIN)
                        {
                            ((sender as Button).ContextMenu.Items[ViewModel.VarScopeList.Count() + i + 3] as MenuItem).SetBinding(MenuItem.IsCheckedProperty, new Binding() { Path = new PropertyPath("VariableModel.RetainIsChecked") });

                        }
                        else if (ViewModel.VarQualifierList.ElementAt(i) == VarQualifier.STATIC)
                        {
                            ((sender as Button).ContextMenu.Items[ViewModel.VarScopeList.Count() + i + 3] as MenuItem).SetBinding(MenuItem.IsCheckedProperty, new Binding() { Path = new PropertyPath("VariableModel.StaticIsChecked") });

                        }
                        else if (ViewModel.VarQualifierList.ElementAt(i) == VarQualifier.CONSTANT)
                        {
                            ((sender as Button).ContextMenu.Items[ViewModel.VarScopeList.Count() + i + 3] as MenuItem).SetBinding(MenuItem.IsCheckedProperty, new Binding() { Path = new PropertyPath("VariableModel.ConstantIsChecked") });

                        }
                    }
                }

            }     
        }

        private void Button_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marks the right-button press handled so it is not routed further to other handlers.
            e.Handled = true;
        }

        private void Name_Validate(object sender, ValidationEventArgs e)
        {
            // Stores the raw value before any check, so WorksheetChanged can later re-test this
            // name even if it was rejected here.
            ViewModel.CheckName = e.Value as string;

            // Checks run in order: name format, reserved keyword, then clash with the owning
            // function block's name. Each failure sets a critical error and returns, so the later
            // checks and the duplicate check are skipped.
            string errorMessage = ValidationNameHelper.GetNameError(e.Value as string, 42);
            if (!string.IsNullOrEmpty(errorMessage))
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = ValidationNameHelper.GetNameError(e.Value as string, 42);
                e.Handled = true;
                return;
            }
            else if (!ViewModel.KeyWordManager.IsValidObjectName(e.Value as string))
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_SYSTEM_RESERVED_WORD_VIOLATION");
                e.Handled = true;
                return;
            }
            else if (ViewModel.SelectedObject?.Equals(ViewModel.GetPOU?.Name) ?? false)
                if (ViewModel.GetPOU?.PouType == Programming.Project.Type.PouType.FUNCTION_BLOCK &&
                    ViewModel.GetPOU.Name.Equals(e.Value as string, StringComparison.InvariantCultureIgnoreCase))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_SYSTEM_RESERVED_WORD_VIOLATION");
                    e.Handled = true;
                    return;
                }

            // Reached only when every earlier check passes. The duplicate check does not set
            // e.IsValid here; any result is handled inside the view model.
            ViewModel.CheckNameForDuplicated(e.Value as string);
        }

        private void Address_TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            string inputaddress = e.Value as string;

            // The address is written to the model before validation, so even a rejected entry is
            // held by VariableModel.
            if (ViewModel.VariableModel != null)
                ViewModel.VariableModel.Address = inputaddress;

            // A null or empty address skips every check and stays valid.
            if (inputaddress != null && ViewModel.VariableModel != null && inputaddress != string.Empty)
            {
                int pos;

                // Any input for which the address manager reports a position fails with the
                // address-format error before the fuller format check runs.
                if (ViewModel.AddressManager.HasAtPos(inputaddress, out pos))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_ERROR_ADDRESS_FORMAT");
                    e.Handled = true;
                    return;
                }

                if (!ViewModel.AddressManager.IsValidUserKeyinVarAddressInTag(inputaddress, false))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_ERROR_ADDRESS_FORMAT");
                    e.Handled = true;
                    return;
                }
                if (ViewModel.VariableModel != null)
                {
                    // Checks that the address suits the variable's data type in the current
                    // worksheet; this runs only after the format checks pass.
                    if (!ViewModel.VarTypeChecker.IsValidDataTypeAddressInVarTable(ViewModel.VariableModel.Variable.DataType, inputaddress, ViewModel.VariableModel.CurrentVarWorkSheet))
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_DATA_TYPE_AND_ADDRESS_MISMATCH");
                        e.Handled = true;
                        return;
                    }


                    // Last check: the address must not already be used by any worksheet. The
                    // variable itself is passed along with the address.
                    if (ViewModel.VariableModel.CheckIsAddressUsedByAnyWorksheet(inputaddress, ViewModel.VariableModel.Variable))
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_DEVICE_ADDRESS_ALREADY_USED");
                        e.Handled = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the combo's display text with VariableModel.Type whenever the editor asks for
        /// it, and moves focus to the OK button at the same time.
        /// </summary>
        private void ComboBoxEdit_CustomDisplayText(object sender, DevExpress.Xpf.Editors.CustomDisplayTextEventArgs e)
        {
            if (this.ViewModel != null)
            {
                this.OkButton.Focus();
                e.DisplayText = ViewModel.VariableModel.Type;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Ctrl+Shift+A, with either Ctrl and either Shift key, opens the address reference view.
        /// Marking the event handled keeps the keystroke from reaching the editor.
        /// </summary>
        private void Address_TextEdit_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    if (e.Key == Key.A)  //Addr
                    {
                        ViewModel.OnIspAddressReferenceView();
                        e.Handled = true;
                    }
                }
            }
        }

        private void InitialValue_TextEdit_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    if (e.Key == Key.I)
                    {
                        ViewModel.OnInitialValueView();
                        e.Handled = true;
                    }
                }
            }
        }
        
        /// <summary>
        /// Ctrl+Shift+T opens the data type view. Tab is not marked handled, so normal Tab
        /// processing still happens.
        /// </summary>
        private void ComboBoxEdit_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    if (e.Key == Key.T)
                    {
                        ViewModel.OnDataTypeView();
                        e.Handled = true;
                    }
                }
            }

            if (e.Key == Key.Tab)
            {
                // Queued on the dispatcher so it runs after the current key event is processed.
                // Focus therefore ends on the initial value editor after the combo's own Tab
                // handling.
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    this.VariableInitialValueTextEdit.Focus();
                    this.VariableInitialValueTextEdit.ForceCursor = true;
                }));
            }
        }

        /// <summary>
        /// Down arrow opens the memo editor's popup; the key is not marked handled.
        /// </summary>
        private void MemoEdit_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down)
            {
                (sender as DevExpress.Xpf.Editors.MemoEdit).IsPopupOpen = true;
            }
        }

        /// <summary>
        /// Applies only to a change away from an existing value (OldValue not null). The new type
        /// must parse to a DerivedType, the view model must be a function block, and no DUT may be
        /// present.
        /// </summary>
        private void ComboBoxEdit_EditValueChanging(object sender, DevExpress.Xpf.Editors.EditValueChangingEventArgs e)
        {
            BaseType newVarType;
            if (e.OldValue != null &&
                ViewModel.VarTypeParser.TryGetVariableTableType(e.NewValue.ToString(), out newVarType) && ViewModel.IsFB &&
                !ViewModel.VariableOptionManager.HasDut && newVarType is DerivedType)
            {
                // Rebuilds the object list from the allowed global worksheet names.
                this.ViewModel.ObjectList.Clear();

                foreach (var varWorkSheet in this.ViewModel.GlobalVarManager.GlobalVarWorkSheetList)
                {
                    if (AddSymbolViewFactory.CanAddUserDefinedVariable(varWorkSheet.Name)) //排除不允許使用的 GlobalVarWorkSheet，無須開放給使用者(目前: CG_GlobalVar)
                        this.ViewModel.ObjectList.Add(varWorkSheet.Name);
                }

                // The first allowed worksheet becomes the selection. If none are allowed, the list
                // stays empty and SelectedObject keeps its previous value.
                if (this.ViewModel.ObjectList.Count > 0)
                {
                    this.ViewModel.SelectedObject = this.ViewModel.ObjectList.First();
                }
            }
        }
    }
}
