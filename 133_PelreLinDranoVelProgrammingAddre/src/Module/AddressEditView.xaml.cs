/*
 * Code-behind for a view whose tabs each hold a grid bound to an AddressEditGridViewModel, with a
 * search box that jumps to an address and toolbar combos that choose a display format and a bit
 * width for cell values. The two combo boxes are captured from their Initialized events. Their
 * chosen indexes are kept in fields so they can be restored after tab switches and after the items
 * are rebuilt on a language change. The search text is validated into textEditIsValid, which gates
 * both the Enter key and the search button. SetupGridColumn runs before validating or jumping so
 * that each grid view model holds its grid's columns. Cell edits are checked by converting the
 * typed text from the selected display format to decimal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Helpers;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using PelreLin.DranoVel.Programming.Address.Edit;
using PelreLin.DIAStudio.Programming.Address.Edit;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Address;

using ConvDisplayFormat = PelreLin.DranoVel.Programming.Utility.Conversion.DisplayFormat;
using AddrDisplayFormat = PelreLin.DIAStudio.Programming.Address.Edit.EditDisplayFormat;

using SizeUnit = PelreLin.DIAStudio.Programming.Address.SizeUnit;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    public partial class AddressEditView : UserControl
    {
        /// <summary>
        /// Passed as the last argument to every Conversion.TryStringConvertByFormat call in this
        /// view; it is readonly and set to true.
        /// </summary>
        private readonly bool isIecDecimalPlace = true;
        /// <summary>
        /// The TableView that last showed an editor. Only TableView_ShownEditor sets it and nothing
        /// here resets it, so CloseEditor and the bar button act on that view even after its editor
        /// has been hidden.
        /// </summary>
        private object activeTableView = null;
        /// <summary>
        /// Bit combo index saved when entering an SizeUnit.X or ASCII tab; it is restored when
        /// leaving such a tab and after the combo items are rebuilt.
        /// </summary>
        private int userSelectedBitIndex;
        /// <summary>
        /// Format combo index restored on most tab changes and after a language change;
        /// FormatComboBox_SelectedIndexChanged updates it on every selection.
        /// </summary>
        private int userSelectedFormatIndex;
        /// <summary>
        /// Outcome of the last search-box validation. Enter and the search button only jump when it
        /// is true.
        /// </summary>
        private bool textEditIsValid;
        private AddressManager addressManager;
        private AddressEditManager addressEditManager;
        /// <summary>
        /// Null until the combo's Initialized event fires, so every handler that touches it must
        /// tolerate null.
        /// </summary>
        private ComboBoxEdit bitComboBoxEdit;
        private ComboBoxEdit formatComboBoxEdit;
        /// <summary>
        /// Grids in visual-tree order; entry r is paired with AddressEditGridViewModelList[r] by
        /// SetupGridColumn.
        /// </summary>
        private List<GridControl> gridControlList;

        /// <summary>
        /// The view model receives the same two managers that are kept here for address validation.
        /// The language subscription lets the combo texts follow the current language.
        /// </summary>
        public AddressEditView(AddressManager addressManager, AddressEditManager addressEditManager)
        {
            this.InitializeComponent();
            this.DataContext = new AddressEditViewModel(addressManager, addressEditManager);
            this.addressManager = addressManager;
            this.addressEditManager = addressEditManager;
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
        }
        /// <summary>
        /// Rebuilds both combos with localized texts. The work is queued on the dispatcher and
        /// needs both combos already captured.
        /// </summary>
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            if (this.DataContext is null == false && formatComboBoxEdit != null && bitComboBoxEdit != null)
            {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The visibility binding is read from the item at index 5 before the items
                        // are cleared, so the rebuilt floating-point and ASCII items share it.
                        // This requires the format combo to hold at least six items.
                        Binding prifixTagBinding = (formatComboBoxEdit.Items[5] as ComboBoxEditItem).GetBindingExpression(ComboBoxEditItem.VisibilityProperty).ParentBinding;
                        formatComboBoxEdit.Items.Clear();
                        bitComboBoxEdit.Items.Clear();
                        ComboBoxEditItem Item5 = new ComboBoxEditItem { Content = UIFrameworkManager.LanguageManager.GetString(@"PRG_DisplayFormatFloatingPoint") };
                        ComboBoxEditItem Item6 = new ComboBoxEditItem { Content = UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatASCII") };
                        Item5.SetBinding(ComboBoxEditItem.VisibilityProperty, prifixTagBinding);
                        Item6.SetBinding(ComboBoxEditItem.VisibilityProperty, prifixTagBinding);
                        // The order fixes the indexes other handlers use: 0 Decimal, 1 unsigned, 2
                        // hex, 3 binary, 4 floating point, 5 ASCII. AsciiEditLen_Validate checks
                        // 5, and TabControl_SelectionChanged checks 4 and "above 3".
                        formatComboBoxEdit.Items.Add(new ComboBoxEditItem { Content = UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatDecimal") });
                        formatComboBoxEdit.Items.Add(new ComboBoxEditItem { Content = UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatUnsignDecimal") });
                        formatComboBoxEdit.Items.Add(new ComboBoxEditItem { Content = UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatHexadecimal") });
                        formatComboBoxEdit.Items.Add(new ComboBoxEditItem { Content = UIFrameworkManager.LanguageManager.GetString("PRG_DisplayFormatBinary") });
                        formatComboBoxEdit.Items.Add(Item5);
                        formatComboBoxEdit.Items.Add(Item6);
                        bitComboBoxEdit.Items.Add(new ComboBoxEditItem() { Content = UIFrameworkManager.LanguageManager.GetString(@"PRG_16_BIT") });
                        bitComboBoxEdit.Items.Add(new ComboBoxEditItem() { Content = UIFrameworkManager.LanguageManager.GetString(@"PRG_32_BIT") });
                        // Clearing the items drops the selection, so the remembered index is put
                        // back. An index of -1 is then corrected to 0 below.
                        formatComboBoxEdit.SelectedIndex = userSelectedFormatIndex;

                        if (formatComboBoxEdit.SelectedIndex < 0)
                        {
                            formatComboBoxEdit.SelectedIndex = 0;
                        }

                        if (this.DataContext != null)
                        {
                            // On an ASCII tab or with the IECTimer format, the bit combo is forced
                            // to its second item and BitButton is disabled. Otherwise the saved
                            // bit index is restored.
                            if ((GetSelectedViewModel().AddressInfo?.SizeUnit == SizeUnit.ASCII) || (this.DataContext as AddressEditViewModel).SelectedFormat == AddrDisplayFormat.IECTimer)
                            {
                                bitComboBoxEdit.SelectedItem = bitComboBoxEdit.Items[1];
                                BitButton.IsEnabled = false;
                            }
                            else
                            {
                                bitComboBoxEdit.SelectedItem = bitComboBoxEdit.Items[userSelectedBitIndex];
                            }
                        }

                    }));
             }
         }

        /// <summary>
        /// Publishes the open editor to the tab's view model and remembers the view for
        /// CloseEditor. SelectAll is queued so it runs after the editor has finished opening.
        /// </summary>
        private void TableView_ShownEditor(object sender, EditorEventArgs e)
        {
            if (DataContext is null == false)
            {
                this.GetSelectedViewModel().ActiveEditor = e.Editor;
                this.GetSelectedViewModel().IsEditing = true;
                activeTableView = sender;
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    e.Editor.SelectAll();
                }));
            }
        }

        /// <summary>
        /// Clears the editing state. The column is best-fitted only when the computed width exceeds
        /// 100. For example, a best fit of 140 resizes the column, while 80 leaves its width
        /// unchanged.
        /// </summary>
        private void TableView_HiddenEditor(object sender, EditorEventArgs e)
        {
            if (DataContext is null == false)
            {
                this.GetSelectedViewModel().ActiveEditor = null;
                this.GetSelectedViewModel().IsEditing = false;

                if ((sender as TableView).CalcColumnBestFitWidth(e.Column) > 100)
                {
                    (sender as TableView).BestFitColumn(e.Column);
                }
                
            }
        }

        /// <summary>
        /// Editing is cancelled for a cell whose matching AddressEdit has CanBeUse false, for any
        /// field whose name contains "Name", and for every cell on an SizeUnit.X tab. If no entry
        /// matches, the ?. yields null, which is not equal to false, so the cell stays editable.
        /// SingleOrDefault throws if two entries share a field name.
        /// </summary>
        private void TableView_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            if (DataContext is null == false)
            {
                if (((sender as TableView).Grid.GetRow(e.RowHandle) as AddressEditRow).AddressEditList
                    .Where(x => x.FieldName == e.Column.FieldName)
                    .SingleOrDefault()?.CanBeUse == false || e.Column.FieldName.Contains("Name"))
                {
                    e.Cancel = true;
                }

                if (this.GetSelectedViewModel().AddressInfo?.SizeUnit == SizeUnit.X)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Assumes a tab is selected. SelectedContainer must be non-null or the DataContext access
        /// throws.
        /// </summary>
        private AddressEditGridViewModel GetSelectedViewModel()
        {
            return this.TabControl.SelectedContainer.DataContext as AddressEditGridViewModel;
        }

        // Here use Validate Instead of InvalidValueExceptionText because this will make loss properties of AddressEditViewModel
        private void Address_TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            // Carries the value assigned to IsSearchTextValid at the end; it is set to true only
            // on the rejection branch.
            bool result = false;

            // Empty text clears textEditIsValid without showing an error.
            if (!string.IsNullOrEmpty(e.Value as string))
            {
                // Column setup happens first so that the view models have their grid columns
                // before any jump follows.
                this.SetupGridColumn();
                long decimalResult;
                long fRFormatResult = -1;

                // Only the first range of the selected tab and the first range of the "FR"
                // location are checked.
                Range GridRange = this.GetSelectedViewModel().AddressInfo.RangeCollection[0];
                var FRFormat = addressManager.AddressInfoList.FirstOrDefault(x => x.Location == @"FR");
                Range FRRange = FRFormat?.RangeCollection[0];
                bool resultDecimal = long.TryParse(e.Value as string, out decimalResult);
                bool resultFRFormat = false;
                               
                if (!resultDecimal)
                {
                    // Runs only when the text is not a plain number. It upper-cases the text,
                    // removes every "FR" and parses what is left; for example "fr12" becomes "12",
                    // giving 12.
                    resultFRFormat = long.TryParse((e.Value as string).ToUpper().Replace("FR", ""), out fRFormatResult);
                }

                // The text is rejected in three cases. First, the manager refuses it and neither
                // parse succeeded. Second, it is a plain number outside the tab's range. Third, an
                // "FR" location exists, the text starts with "FR" and its number lies outside the
                // FR range. With a tab range of 0–999, "1200" fails the second case, and with an
                // FR range of 0–10, "FR11" fails the third.
                if (!addressManager.IsValidUserKeyinVarAddressInTag(e.Value as string, false) && !resultDecimal && !resultFRFormat || (((decimalResult < GridRange.LowerBound || decimalResult > GridRange.UpperBound) & resultDecimal) && !resultFRFormat) || (FRFormat is null ==false) && ((((e.Value as string).ToUpper().StartsWith(@"FR")) && !resultDecimal) & resultFRFormat && (fRFormatResult < FRRange.LowerBound || fRFormatResult > FRRange.UpperBound)))
                {
                    // Critical error with a localized message; Handled keeps the editor from
                    // applying its own validation on top.
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("BOP_ERROR_INVALID_INPUT");
                    e.Handled = true;
                    textEditIsValid = false;
                    result = true;
                }
                else
                {
                    textEditIsValid = true;
                }
            }
            else
            {
                textEditIsValid = false;
            }

            if (this.DataContext != null)
            {
               (this.DataContext as AddressEditViewModel).IsSearchTextValid = result;
            }
        }

        /// <summary>
        /// Enter triggers the jump only when the last validation passed; invalid text is ignored
        /// silently here, unlike the search button.
        /// </summary>
        private void Address_TextEdit_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (textEditIsValid)
                {
                   this.ExecuteGotoCommand();
                }
            }
        }

        //8802 include mouse double click to set bool
        private void TableView_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // On SizeUnit.X tabs a double-click toggles the value through the selected tab's view
            // model. The hit info that is computed is not used.
            if (DataContext is null == false)
            {
                if (this.GetSelectedViewModel().AddressInfo?.SizeUnit == SizeUnit.X)
                {
                    (sender as TableView).CalcHitInfo(e.OriginalSource as DependencyObject);
                    (this.TabControl.SelectedContainer.DataContext as AddressEditGridViewModel).ChangeBoolValue();
                }
            }
        }

        /// <summary>
        /// For SizeUnit.X grids, "Column" fields show "OFF" for 0 and "ON" for 1. Empty text and
        /// "Unused" are left as they are. Other text that fails to parse leaves indexCheck at 0 and
        /// therefore also shows "OFF".
        /// </summary>
        private void GridControl_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            if (((sender as GridControl).DataContext as AddressEditGridViewModel) is null == false
               && ((sender as GridControl).DataContext as AddressEditGridViewModel)?.AddressInfo?.SizeUnit == SizeUnit.X
               && e.Column.FieldName.Contains("Column")
               && e.Value.ToString() != string.Empty
               && e.Value.ToString() != "Unused")
            {
                int indexCheck;
                int.TryParse(e.Value.ToString(), out indexCheck);

                if (indexCheck == 0)
                {
                    e.DisplayText = "OFF";
                }
                else if (indexCheck == 1)
                {
                    e.DisplayText = "ON";
                }
            }
        }

        /// <summary>
        /// Closes the editor of the last view that showed one, if any.
        /// </summary>
        private void BarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
                if (this.activeTableView is null == false)
                {
                    (this.activeTableView as TableView).CloseEditor();
                }
        }

        /// <summary>
        /// On SizeUnit.X grids, a cell whose entry is usable and whose EditValue parses to 1 gets a
        /// lime background and black text. All other cells keep the default appearance because
        /// Handled stays false.
        /// </summary>
        private void TableView_CustomCellAppearance(object sender, CustomCellAppearanceEventArgs e)
        {
            var row = ((sender as TableView).Grid)?.GetRow(e.RowHandle);
            if (row != null && e.Column != null)
            {
                if (((sender as TableView)?.DataContext as AddressEditGridViewModel) is null == false && ((sender as TableView)?.DataContext as AddressEditGridViewModel)?.AddressInfo?.SizeUnit == SizeUnit.X)
                {
                    var addrEdit = (row as AddressEditRow).AddressEditList.SingleOrDefault(x => x.FieldName == e.Column.FieldName);
                    SolidColorBrush solidColor = new SolidColorBrush();

                    if (addrEdit != null && addrEdit?.CanBeUse == true && int.TryParse(addrEdit.EditValue, out int result) && result == 1)
                    {
                        if (e.Property == TextElement.BackgroundProperty)
                        {
                            solidColor.Color = Colors.Lime;
                            e.Result = solidColor;
                            e.Handled = true;
                        }
                        else if (e.Property == TextElement.ForegroundProperty)
                        {
                            solidColor.Color = Colors.Black;
                            e.Result = solidColor;
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        private void BitComboBox_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // Acts only on the first event, while the combo is not yet captured. Later bit
            // selections are read from the combo itself when tabs change.
            if (bitComboBoxEdit == null)
            {
                bitComboBoxEdit = sender as ComboBoxEdit;
                userSelectedBitIndex = bitComboBoxEdit.SelectedIndex;
            }
        }

        /// <summary>
        /// Saves and restores the combo selections according to the size units of the tab being
        /// left and the tab being entered, then focuses the new grid when the search text holds a
        /// valid address.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, DevExpress.Xpf.Core.TabControlSelectionChangedEventArgs e)
        {
            if (this.DataContext != null)
            {
                this.SetupGridColumn();

                var newUnit = (e.NewSelectedItem as AddressEditGridViewModel)?.AddressInfo?.SizeUnit;
                var oldUnit = (e.OldSelectedItem as AddressEditGridViewModel)?.AddressInfo?.SizeUnit;

                // On SizeUnit.X tabs both choices are saved, both combos are reset to index 0 and
                // the format toolbar is hidden.
                if (newUnit == SizeUnit.X)
                {
                    if (bitComboBoxEdit == null)
                    {
                        userSelectedBitIndex = 0;
                    }
                    else
                    {
                        userSelectedFormatIndex = formatComboBoxEdit.SelectedIndex;
                        userSelectedBitIndex = bitComboBoxEdit.SelectedIndex;
                        bitComboBoxEdit.SelectedIndex = 0;
                        formatComboBoxEdit.SelectedIndex = 0;
                    }

                    FormatToolBar.Visibility = Visibility.Collapsed;
                }
                else if (newUnit == SizeUnit.ASCII)
                {
                    FormatToolBar.Visibility = Visibility.Visible;
                    if (bitComboBoxEdit == null)
                    {
                        userSelectedBitIndex = 0;
                    }
                    else
                    {
                        userSelectedBitIndex = bitComboBoxEdit.SelectedIndex;
                        bitComboBoxEdit.SelectedIndex = 1;
                    }

                    if (formatComboBoxEdit != null && formatComboBoxEdit.SelectedIndex > 3)
                    {
                        formatComboBoxEdit.SelectedIndex = 0;
                    }

                    BitButton.IsEnabled = false;
                }
                else
                {
                    // Moving from W or X to D keeps the current format unless it is above 3. Every
                    // other move restores the remembered format index.
                    if ((oldUnit == SizeUnit.W || oldUnit == SizeUnit.X) && newUnit == SizeUnit.D)
                    {
                        if (formatComboBoxEdit != null && formatComboBoxEdit.SelectedIndex > 3)
                        {
                            formatComboBoxEdit.SelectedIndex = 0;
                        }
                    }
                    else if (formatComboBoxEdit != null)
                    {
                        formatComboBoxEdit.SelectedIndex = userSelectedFormatIndex;
                    }

                    // Leaving an ASCII or X tab restores the bit index saved on entering it,
                    // unless it is -1.
                    if (oldUnit == SizeUnit.ASCII || oldUnit == SizeUnit.X)
                    {
                        if (bitComboBoxEdit != null && userSelectedBitIndex > -1)
                        {
                            bitComboBoxEdit.SelectedIndex = userSelectedBitIndex;
                        }
                    }

                    // The floating-point item at index 4 forces the second bit item and locks
                    // BitButton, the same rule the language handler applies to IECTimer.
                    if (formatComboBoxEdit?.SelectedIndex == 4)
                    {
                        bitComboBoxEdit.SelectedIndex = 1;
                        BitButton.IsEnabled = false;
                    }
                    else
                    {
                        BitButton.IsEnabled = true;
                    }

                    FormatToolBar.Visibility = Visibility.Visible;
                }

                // The new tab's grid is taken by NewSelectedIndex from the visual order, so grids
                // must appear in the same order as the tabs.
                if (this.SearchTextEdit.EditValue != null && this.addressManager.ValidateAddressFormat(this.SearchTextEdit.EditValue.ToString().ToUpper(), out Addressing tempAddressing))
                {
                    var newSelectedView = LayoutTreeHelper.GetVisualChildren(this.TabControl).OfType<GridControl>().ToList()[e.NewSelectedIndex];
                    newSelectedView.Focus();
                    newSelectedView.View.ScrollIntoView(newSelectedView.SelectedItem);
                }
            }
        }

        private void ComboBoxEditItem_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Captures the bit combo once. If the current tab is ASCII, it preselects index 1 to match
        /// the rule used on tab changes.
        /// </summary>
        private void BitComboBox_Initialized(object sender, EventArgs e)
        {
            if (bitComboBoxEdit == null)
            {
                bitComboBoxEdit = sender as ComboBoxEdit;

                if (this.TabControl.SelectedContainer != null && this.GetSelectedViewModel().AddressInfo?.SizeUnit == SizeUnit.ASCII)
                {
                    bitComboBoxEdit.SelectedIndex = 1;
                }
            }
        }

        private void FormatComboBox_Initialized(object sender, EventArgs e)
        {
            if (formatComboBoxEdit == null)
            {
                formatComboBoxEdit = sender as ComboBoxEdit;
            }
        }

        /// <summary>
        /// Closes any open cell editor before the press reaches the format button.
        /// </summary>
        private void FormatButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.CloseEditor();
        }

        private void CloseEditor()
        {
            (this.activeTableView as TableView)?.CloseEditor();
        }

        private void FormatComboBox_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // IECTimer format or an ASCII tab sets the view model's SelectedBitIndex to 1 and
            // disables BitButton. In every case the new format index is then stored for later
            // restores.
            if (this.DataContext != null && ((this.DataContext as AddressEditViewModel).SelectedFormat == AddrDisplayFormat.IECTimer || this.GetSelectedViewModel().AddressInfo?.SizeUnit == SizeUnit.ASCII))
            {
                (this.DataContext as AddressEditViewModel).SelectedBitIndex = 1;
                BitButton.IsEnabled = false;
            }
            else
            {
                BitButton.IsEnabled = true;
            }

            userSelectedFormatIndex = formatComboBoxEdit.SelectedIndex;
        }

        /// <summary>
        /// Runs the view model's go-to command, then focuses a grid. For a valid address format it
        /// is the grid whose tab Location matches the parsed location; for a plain number it is the
        /// current tab's grid. Single throws unless exactly one grid matches.
        /// </summary>
        private void ExecuteGotoCommand()
        {
            if (this.DataContext != null)
            {
                this.SetupGridColumn();
                (this.DataContext as AddressEditViewModel).GoToCommentCommand.Execute(null);

                if (addressManager.ValidateAddressFormat(this.SearchTextEdit.EditValue.ToString().ToUpper(), out Addressing tempAddressing))
                {
                    var searchedView = LayoutTreeHelper.GetVisualChildren(this.TabControl).OfType<GridControl>().SingleOrDefault(x =>
                       ((x.DataContext as AddressEditGridViewModel).AddressInfo?.Location == tempAddressing.Location));
                    searchedView?.Focus();
                }
                else if (double.TryParse(this.SearchTextEdit.EditValue.ToString(), out _))
                {
                    var selectedView = LayoutTreeHelper.GetVisualChildren(this.TabControl).OfType<GridControl>().Single(x =>
                        ((x.DataContext as AddressEditGridViewModel).AddressInfo.Location == GetSelectedViewModel().AddressInfo.Location));
                    selectedView.Focus();
                }
            }
        }

        /// <summary>
        /// Refreshes the cached grids only when their count differs from the number of view models.
        /// For example, three models and three grids are paired once, and a fourth model triggers a
        /// new scan. If fewer grids are found, only the first models get columns and the next call
        /// scans again because the counts still differ.
        /// </summary>
        private void SetupGridColumn()
        {
            if (this.DataContext != null)
            {
                if ((this.DataContext as AddressEditViewModel).AddressEditGridViewModelList?.Count > 0)
                {
                    if (gridControlList is null || gridControlList.Count != (this.DataContext as AddressEditViewModel).AddressEditGridViewModelList.Count)
                    {
                        this.gridControlList = LayoutTreeHelper.GetVisualChildren(this.TabControl).OfType<GridControl>().ToList();

                        for (int r = 0; r < this.gridControlList.Count; r++)
                        {
                            (this.DataContext as AddressEditViewModel).AddressEditGridViewModelList[r].GridColumns =
                                gridControlList[r].Columns;
                        }
                    }
                }
            }
        }

        private void Address_TextEdit_GotFocus(object sender, RoutedEventArgs e)
        {
            var edit = sender as TextEdit;
            // Selection is queued on the dispatcher so that it runs after the focus change
            // completes.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                edit.SelectAll();
            }));
        }

        private void SearchButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Unlike Enter, the search button reports invalid input in a message box.
            if (textEditIsValid)
            {
                this.ExecuteGotoCommand();
            }
            else
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("BOP_ERROR_INVALID_INPUT"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Checks a committed cell value against the selected display format and bit size. On
        /// failure the editor's text is rewritten instead of marking the cell invalid.
        /// </summary>
        private void GridColumn_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (this.DataContext != null)
            {
                // A null value is replaced by zero converted from decimal into the current format
                // and bit size.
                if (e.Value == null)
                {
                    Conversion.TryStringConvertByFormat("0", ConvDisplayFormat.Decimal, this.GetDisplayFormat(), this.GetBitSize(), out var res, 0, isIecDecimalPlace);
                    (this.GetSelectedViewModel().ActiveEditor as TextEdit).EditValue = res;
                }
                else
                {
                    var addressEdit = (e.Row as AddressEditRow).AddressEditList.FirstOrDefault(x => x.FieldName == e.Column.FieldName);

                    if (addressEdit is null == false)
                    {
                        string tempString = e.Value.ToString();
                        // Spaces and underscores are removed before conversion, so a hex entry
                        // "1A_2B" is converted as "1A2B". The ASCII length check below still sees
                        // the raw value.
                        tempString = tempString.ToString().Replace(" ", string.Empty).Replace(@"_", string.Empty);

                        if (!AsciiEditLen_Validate(null, e))
                        {
                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("BOP_ERROR_INVALID_INPUT"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                            (this.GetSelectedViewModel().ActiveEditor as TextEdit).EditValue = e.CellValue;
                        }
                        else if (!Conversion.TryStringConvertByFormat(tempString, this.GetDisplayFormat(), ConvDisplayFormat.Decimal, this.GetBitSize(), out var value, 0, isIecDecimalPlace))
                        {
                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("BOP_ERROR_INVALID_INPUT"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                            // On a failed conversion the stored decimal EditValue is converted
                            // back into the display format and upper-cased, putting the previous
                            // value back in the editor.
                            Conversion.TryStringConvertByFormat(addressEdit.EditValue, ConvDisplayFormat.Decimal, this.GetDisplayFormat(), this.GetBitSize(), out var res, 0, isIecDecimalPlace);
                            (this.GetSelectedViewModel().ActiveEditor as TextEdit).EditValue = res.ToUpper();
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Limits text length only while the ASCII item (index 5) is selected: at most 2 characters
        /// with the first bit item and at most 4 otherwise. For example, "ABC" fails at the first
        /// bit item but passes at the second. Any other format, or empty text, returns true. The
        /// sender is not used.
        /// </summary>
        private bool AsciiEditLen_Validate(object sender, ValidationEventArgs e)
        {
            bool result = true;

            if (!string.IsNullOrEmpty(e.Value as string) && this.formatComboBoxEdit.SelectedIndex == 5)
            {
                if (bitComboBoxEdit.SelectedIndex == 0)
                {
                    if (e.Value.ToString().Length > 2)
                    {
                        result = false;
                    }
                }
                else if (e.Value.ToString().Length > 4)
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Maps the view model's format to the conversion format; any value not listed falls back
        /// to Decimal.
        /// </summary>
        private PelreLin.DranoVel.Programming.Utility.Conversion.DisplayFormat GetDisplayFormat()
        {
            switch ((this.DataContext as AddressEditViewModel).SelectedFormat)
            {
                case AddrDisplayFormat.Hexadecimal:
                    return ConvDisplayFormat.Hexadecimal;

                case AddrDisplayFormat.Binary:
                    return ConvDisplayFormat.Binary;

                case AddrDisplayFormat.SignedDecimal:
                    return ConvDisplayFormat.Decimal;

                case AddrDisplayFormat.UnsignedDecimal:
                    return ConvDisplayFormat.UnsignDecimal;

                case AddrDisplayFormat.IECTimer:
                    return ConvDisplayFormat.IECTimer;

                case AddrDisplayFormat.ASCII:
                    return ConvDisplayFormat.ASCII;

                default:
                    return ConvDisplayFormat.Decimal;
            }
        }

        /// <summary>
        /// Maps the view model's bit choice to the conversion bit size; any value not listed falls
        /// back to Bit16.
        /// </summary>
        private PelreLin.DranoVel.Programming.Utility.Conversion.BitSize GetBitSize()
        {
            switch ((this.DataContext as AddressEditViewModel).SelectedBit)
            {
                case EditDisplayBit.Bit16:
                    return BitSize.Bit16;

                case EditDisplayBit.Bit32:
                    return BitSize.Bit32;

                default:
                    return BitSize.Bit16;
            }
        }

        private void PART_Editor_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Keeps the grid focused and the newly selected row scrolled into view, such as after a
        /// jump.
        /// </summary>
        private void GridControl_SelectedItemChanged(object sender, DevExpress.Xpf.Grid.SelectedItemChangedEventArgs e)
        {
            (sender as GridControl).Focus();
            ((sender as GridControl).View as TableView).ScrollIntoView(e.NewItem);
        }

        /// <summary>
        /// Enter on an SizeUnit.X tab toggles the value, like a double-click.
        /// </summary>
        private void TableView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.Return) && (this.GetSelectedViewModel()?.AddressInfo?.SizeUnit == SizeUnit.X))
            {
                (this.TabControl.SelectedContainer.DataContext as AddressEditGridViewModel).ChangeBoolValue();
            }
        }

        private void TableView_CustomBestFit(object sender, CustomBestFitEventArgs e)
        {
            
        }

        private void PART_Editor_PopupOpened(object sender, RoutedEventArgs e)
        {
            var popup = PopupBaseEditHelper.GetPopup(sender as PopupBaseEdit);
        }
    }
}
