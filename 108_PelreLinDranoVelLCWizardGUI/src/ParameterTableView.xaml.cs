/*
 * Code-behind for a WPF user control that shows ILCParameterItem rows in a DevExpress grid and
 * rewrites each row's BufferValueText as the user edits. Each editor handler finds the row under
 * its editor with GetRowHandleByTreeElement and GetRow, then writes the item's buffer text on
 * validation, Enter, display-text requests and loss of focus. Losing focus zero-pads hex text and
 * normalizes decimal text. Changing the selected row expands float scientific notation into plain
 * digits. SetDataContext must be called to attach the view model, since validation looks it up
 * through DataContext; several handlers catch and discard exceptions, so an error ends that
 * handler quietly.
 */
using PelreLin.DranoVel.LCWizard.Interface;
using PelreLin.DranoVel.Product.DescriptionFile;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;
using PelreLin.DranoVel.UIFramework;
namespace PelreLin.DranoVel.LCWizard.GUI
{
    /// <summary>
    /// ParameterTableView.xaml 的互動邏輯
    /// </summary>
    public partial class ParameterTableView : UserControl, IDisposable
    {
        #region Field

        bool isViewModelEventRegistered = false;
        bool isColumnWidthInitial = false;

        bool flag = false;
        #endregion

        #region Method
        public ParameterTableView()
        {
            InitializeComponent();
            this.isColumnWidthInitial = false;
            this.isViewModelEventRegistered = false;
        }
        #endregion

        #region Property

        /// <summary>
        /// Set only by SetDataContext, so it stays null until that method has run.
        /// </summary>
        public ParameterTableViewModel VM { get; private set; }

        /// <summary>
        /// Stored as a dependency property so it can be bound from XAML; Dispose sets it back to
        /// null.
        /// </summary>
        public ILCParameterItem SelectedParameterItem
        {
            get { return (ILCParameterItem)base.GetValue(SelectedParameterItemProperty); }
            set { base.SetValue(SelectedParameterItemProperty, value); }
        }

        public static readonly DependencyProperty SelectedParameterItemProperty =
           DependencyProperty.Register("SelectedParameterItem", typeof(ILCParameterItem), typeof(ParameterTableViewModel));

        /// <summary>
        /// Dependency-property wrapper for the multi-row selection; Dispose sets it to null along
        /// with the single selection.
        /// </summary>
        public IEnumerable<ILCParameterItem> SelectedParameterItems
        {
            get
            {
                return (IEnumerable<ILCParameterItem>)base.GetValue(SelectedParameterItemsProperty);
            }
            set { base.SetValue(SelectedParameterItemsProperty, value); }
        }

        public static readonly DependencyProperty SelectedParameterItemsProperty =
            DependencyProperty.Register("SelectedParameterItems", typeof(IEnumerable<ILCParameterItem>), typeof(ParameterTableViewModel));
        #endregion
        #region Method
        /// <summary>
        /// DataContext and VM are set together from the same instance; validation reads the view
        /// model through DataContext and skips its checks when it is not a ParameterTableViewModel.
        /// </summary>
        public void SetDataContext(ParameterTableViewModel vm)
        {
            this.DataContext = vm;
            this.VM = vm as ParameterTableViewModel;
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.parameterTableGrid != null && this.parameterTableGrid.View != null)
                {
                    if (this.isColumnWidthInitial == false)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void gridView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {

        }
        /// <summary>
        /// Pushes the typed value into the row's BufferValueText and turns the item's verify
        /// message into a critical DevExpress validation error, so the editor refuses the value
        /// while a message is present.
        /// </summary>
        private void GridControlInputValue_Validate(object sender, ValidationEventArgs e)
        {
            try
            {
                ParameterTableViewModel vm = this.DataContext as ParameterTableViewModel;
                if (this.isViewModelEventRegistered == false && vm != null)
                {
                    this.isViewModelEventRegistered = true;
                }

                if (this.parameterTableGrid != null && this.parameterTableGrid.View != null)
                {
                    // Maps the editor element back to its grid row; a non-item row fails the cast,
                    // and the handler then does nothing.
                    int rowHandle = this.parameterTableGrid.View.GetRowHandleByTreeElement(sender as DependencyObject);
                    ILCParameterItem item = this.parameterTableGrid.GetRow(rowHandle) as ILCParameterItem;
                    if (e != null && item != null && e.Value != null && vm != null)
                    {
                        // The separator comes from the current thread culture's currency format,
                        // so the split below follows the user's locale.
                        string decimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
                        TextEdit textEdit = sender as TextEdit;
                        if (textEdit != null)
                        {
                            // The caret position is saved before the buffer write so it can be
                            // restored one step to the right below.
                            int selectionStart = textEdit.SelectionStart;
                            item.BufferValueText = e.Value.ToString();

                            // Split uses each character of the separator; with '.', "05.2" gives
                            // ["05", "2"].
                            string[] VersionSplits = e.Value.ToString().Split(decimalSeparator.ToCharArray());
                            // Fires only for a leading '0' with a separator and an integer part
                            // longer than one character; for "05.2" the caret moves one place
                            // right, while "0.5" leaves it alone.
                            if (e.Value.ToString().ToCharArray().FirstOrDefault() == '0' && VersionSplits.Length > 1 && VersionSplits[0].ToString().ToCharArray().Length > 1)
                            {
                                textEdit.SelectionStart = selectionStart + 1;
                            }
                        }
                        else
                        {
                            item.BufferValueText = e.Value.ToString();
                        }
                        // The message is read after the write, so it reflects the text that was
                        // just stored in the item.
                        if (!string.IsNullOrEmpty(item.BufferValueTextVerifyErrorMessage))
                        {
                            e.IsValid = false;
                            e.ErrorType = ErrorType.Critical;
                            e.ErrorContent = item.BufferValueTextVerifyErrorMessage;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
            }
        }
        /// <summary>
        /// True only for RealNum and Float field types; a null parameter gives false. Decides which
        /// rows the lost-focus handler rounds through float.
        /// </summary>
        public bool IsPrecisionDecimalsNumber(ILCParameterItem parameter)
        {
            bool result = false;
            try
            {
                if (parameter != null)
                {
                    if (parameter.FieldType == FieldType.RealNum ||
                        parameter.FieldType == FieldType.Float)
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }
        /// <summary>
        /// True when the default, minimum or maximum text contains the culture's decimal separator,
        /// or when the field type is RealNum, Double or Float; for example an Int field with
        /// maximum "10.5" counts as decimal.
        /// </summary>
        public bool IsDecimalsNumber(ILCParameterItem parameter)
        {
            bool result = false;
            try
            {
                if (parameter != null)
                {
                    string decimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
                    // If any of the three texts is null, Contains throws, the exception is caught,
                    // and the method returns false.
                    if (parameter.DefaultValueText.Contains(decimalSeparator) ||
                        parameter.MinimumText.Contains(decimalSeparator) ||
                        parameter.MaximumText.Contains(decimalSeparator) ||
                        parameter.FieldType == FieldType.RealNum ||
                        parameter.FieldType == FieldType.Double ||
                        parameter.FieldType == FieldType.Float)
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Runs its body once; later calls see disposedValue and return at once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Null reference
                this.SelectedParameterItems = null;
                // Clearing both selection properties releases the item references held by the
                // control.
                this.SelectedParameterItem = null;

                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        /// <summary>
        /// Runs on the application dispatcher so focus is changed on the UI thread; focusing the
        /// grid first pulls focus out of any open cell editor, and ClearFocus then drops keyboard
        /// focus altogether, so that editor's lost-focus handler runs before the group changes.
        /// </summary>
        private void ViewModel_BeforeSelectedGroupChanged(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                this.parameterTableGrid.Focus();
                Keyboard.ClearFocus();
            }));
        }
        /// <summary>
        /// Each time the grid asks for display text, the current edit value is also copied into the
        /// row's BufferValueText, which keeps the buffer in step with what is shown.
        /// </summary>
        private void GridControlIpAddress_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            try
            {
                if (this.parameterTableGrid != null && this.parameterTableGrid.View != null)
                {
                    int rowHandle = this.parameterTableGrid.View.GetRowHandleByTreeElement(sender as DependencyObject);
                    ILCParameterItem item = this.parameterTableGrid.GetRow(rowHandle) as ILCParameterItem;
                    if (item != null)
                    {
                        if (e != null && e.EditValue != null)
                        {
                            item.BufferValueText = e.EditValue.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// A double click selects the whole editor text, so the next keystrokes replace it.
        /// </summary>
        private void GridControlTextEdit_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TextEdit textEdit = sender as TextEdit;
                if (textEdit != null)
                {
                    textEdit.SelectAll();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Commits the edit on Enter by copying the editor's EditValue into the row's buffer and
        /// then clearing keyboard focus, which also triggers the lost-focus formatting handlers.
        /// </summary>
        private void TextEdit_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    if (e.Key == Key.Return)
                    {
                        if (this.parameterTableGrid != null && this.parameterTableGrid.View != null)
                        {
                            int rowHandle = this.parameterTableGrid.View.GetRowHandleByTreeElement(sender as DependencyObject);
                            ILCParameterItem item = this.parameterTableGrid.GetRow(rowHandle) as ILCParameterItem;
                            if (item != null)
                            {
                                if (sender is TextEdit)
                                {
                                    // A null EditValue makes ToString throw here; the catch below
                                    // ends the handler without clearing focus.
                                    item.BufferValueText = (sender as TextEdit).EditValue.ToString();
                                    Keyboard.ClearFocus();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Left-pads a hex value with zeros after the two-character prefix until it is as long as
        /// MaximumText; there is no try/catch here, so an exception reaches the caller.
        /// </summary>
        private void ParameterTableHex32BitTextEdit_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            int rowHandle = this.parameterTableGrid.View.GetRowHandleByTreeElement(sender as DependencyObject);
            ILCParameterItem item = this.parameterTableGrid.GetRow(rowHandle) as ILCParameterItem;

            if (item != null && item != null && item != null && item.BufferValueText != null && item.MaximumText != null)
            {
                if (item.BufferValueText.Contains("x") && item.BufferValueText.Length != item.MaximumText.Length)
                {
                    // With MaximumText "0xFFFFFFFF" (10 chars) and buffer "0x1F" (4 chars), six
                    // zeros are inserted at index 2, giving "0x0000001F"; a longer buffer gives a
                    // negative count and no change.
                    int insertCount = item.MaximumText.Length - item.BufferValueText.Length;
                    for (int j = 0; j < insertCount; j++)
                    {
                        {
                            item.BufferValueText = item.BufferValueText.Insert(2, "0");
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Same padding as the 32-bit handler; the width comes from this row's MaximumText, so
        /// "0xFFFF" with "0xA" gives "0x000A".
        /// </summary>
        private void ParameterTableHex16BitTextEdit_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            int rowHandle = this.parameterTableGrid.View.GetRowHandleByTreeElement(sender as DependencyObject);
            ILCParameterItem item = this.parameterTableGrid.GetRow(rowHandle) as ILCParameterItem;

            if (item != null && item != null && item != null && item.BufferValueText != null && item.MaximumText != null)
            {
                if (item.BufferValueText.Contains("x") && item.BufferValueText.Length != item.MaximumText.Length)
                {
                    int insertCount = item.MaximumText.Length - item.BufferValueText.Length;
                    for (int j = 0; j < insertCount; j++)
                    {
                        {
                            item.BufferValueText = item.BufferValueText.Insert(2, "0");
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Turns grid drag-and-drop off while a mouse button is down in an editor, so selecting
        /// text does not start a row drag; the mouse-up handler turns it back on.
        /// </summary>
        private void TextEdit_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.gridView.AllowDragDrop = false;
            this.gridView.ShowDragDropHint = true;
        }

        /// <summary>
        /// Restores the drag state changed on mouse-down; both handlers must be wired together or
        /// dragging stays disabled.
        /// </summary>
        private void TextEdit_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            this.gridView.AllowDragDrop = true;
            this.gridView.ShowDragDropHint = false;
        }
        /// <summary>
        /// Normalizes decimal text when an editor loses focus: RealNum and Float rows are rounded
        /// through float, and Double rows are padded to the number of decimals shown in
        /// MaximumText.
        /// </summary>
        private void ParameterTableDecimalTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.parameterTableGrid != null && this.parameterTableGrid.View != null)
                {
                    int rowHandle = this.parameterTableGrid.View.GetRowHandleByTreeElement(sender as DependencyObject);
                    ILCParameterItem item = this.parameterTableGrid.GetRow(rowHandle) as ILCParameterItem;
                    if (item != null)
                    {
                        if (this.IsPrecisionDecimalsNumber(item))
                        {
                            double parsedValue = 0;
                            // Swaps the UI language's separator for the IEC culture's separator,
                            // then parses with the invariant culture and NumberStyles.Any; on a
                            // failed parse the buffer keeps the typed text.
                            if (double.TryParse(item.BufferValueText.Replace(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator, Programming.Utility.Conversion.Conversion.IecCulture.NumberFormat.CurrencyDecimalSeparator), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out parsedValue))
                            {
                                // The cast to float drops precision beyond single precision, and
                                // ToString uses the current culture, so the stored text follows
                                // the user's locale again.
                                item.BufferValueText = ((float)parsedValue).ToString();
                            }
                        }
                        else if (item.FieldType == FieldType.Double)
                        {
                            if (this.IsDecimalsNumber(item))
                            {
                                string decimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
                                if (item.MaximumText.IndexOf(decimalSeparator) != -1)
                                {
                                    // Counts the characters after the separator in MaximumText;
                                    // for "100.000" that is 7 - 3 - 1 = 3 decimals.
                                    int minimumDecimalsLengthFromTable = item.MaximumText.Length - item.MaximumText.IndexOf(decimalSeparator) - 1;
                                    if (item.BufferValueText.Length > 0)
                                    {
                                        // A leading separator gets a "0" in front, so ".5" becomes
                                        // "0.5" before it is split.
                                        if (item.BufferValueText.IndexOf(decimalSeparator) == 0)
                                        {
                                            item.BufferValueText = "0" + item.BufferValueText;
                                        }
                                        string[] VersionSplits = item.BufferValueText.Split(decimalSeparator.ToCharArray());
                                        // Exactly two parts means one separator; the fraction is
                                        // right-padded with zeros up to the decimal count.
                                        if (VersionSplits.Length == 2)
                                        {
                                            if (VersionSplits[1].Length < minimumDecimalsLengthFromTable)
                                            {
                                                int insertCount = minimumDecimalsLengthFromTable - VersionSplits[1].Length;
                                                for (int j = 0; j < insertCount; j++)
                                                {
                                                    VersionSplits[1] += "0";
                                                }
                                            }
                                            // The two parts are joined with the culture's
                                            // separator. With 3 decimals, "5.1"
                                            // becomes "5.100".
                                            string value = VersionSplits[0] + decimalSeparator + VersionSplits[1];
                                            item.BufferValueText = value;
                                        }
                                        else
                                        {
                                            // No separator (or more than one) keeps only the first
                                            // part and appends a full set of zeros: with 3
                                            // decimals, "5" becomes "5.000".
                                            string append = "";
                                            for (int j = 0; j < minimumDecimalsLengthFromTable; j++)
                                            {
                                                append += "0";
                                            }
                                            string value = VersionSplits[0] + decimalSeparator + append;
                                            item.BufferValueText = value;
                                        }
                                    }
                                }

                            }
                        }   
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Scrolls the grid to its first row whenever the selection changes, then reformats the
        /// text of the float rows being left and entered.
        /// </summary>
        private void parameterTableGrid_SelectedItemChanged(object sender, DevExpress.Xpf.Grid.SelectedItemChangedEventArgs e)
        {
            if (sender is GridControl)
            {
                GridControl gridview = sender as GridControl;
                if (gridview.GetRow(0) != null)
                {
                    gridview.View.ScrollIntoView(0);
                }
            }

            // The row being left gets its text rebuilt from BufferValue through float ToString,
            // which can bring scientific notation back.
            if (e.OldItem is LCParameterItem)
            {
                LCParameterItem item = e.OldItem as LCParameterItem;
                if (item.ParameterType == ParameterType.Float)
                {
                    item.BufferValueText = ((float)item.BufferValue).ToString();
                }
            }

            if (e.NewItem is LCParameterItem)
            {
                LCParameterItem item = e.NewItem as LCParameterItem;
                if (item.ParameterType == ParameterType.Float)
                {
                    float value = (float)item.BufferValue;
                    // valueString is the mantissa before 'E'; splitColumnERowCount is where 'E'
                    // sits in the full text, and splitColumnPointRowCount is where the separator
                    // sits in the mantissa (-1 if none).
                    string valueString = value.ToString().Split('E').FirstOrDefault();
                    int splitColumnERowCount = value.ToString().IndexOf('E');
                    int splitColumnPointRowCount = valueString.IndexOf(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator);
                    int ScientificNumber = -1;
                    string str = string.Empty;

                    // The branch is chosen from BufferValueText, while the digits come from
                    // value.ToString().
                    if (item.BufferValueText.Contains("E+") && splitColumnERowCount >= 0)
                    {
                        // The exponent is parsed from the text after 'E', including its sign; for
                        // "1.5E+10" that is 10.
                        ScientificNumber = Int32.Parse(value.ToString().Substring(splitColumnERowCount + 1));
                        str = valueString;

                        // The mantissa has (splitColumnERowCount - splitColumnPointRowCount - 1)
                        // fraction digits; when the exponent covers them, the separator is
                        // removed: "1.5" becomes "15".
                        if (splitColumnPointRowCount >= 0 && ScientificNumber >= (splitColumnERowCount - splitColumnPointRowCount))
                        {
                            str = valueString.Replace(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator, "");
                        }

                        if (splitColumnPointRowCount >= 0 && ScientificNumber >= (splitColumnERowCount - splitColumnPointRowCount))
                        {
                            // Adds exponent minus that fraction count zeros; for "1.5E+10", E
                            // index 3 and point index 1 give 10 - 2 + 1 = 9 zeros, so "15" becomes
                            // "15000000000".
                            for (int i = 0; i <= ScientificNumber - (splitColumnERowCount - splitColumnPointRowCount); i++)
                            {
                                str += 0;
                            }
                            item.BufferValueText = str;
                        }
                        else if (splitColumnPointRowCount < 0)
                        {
                            // With no separator, one zero is added per exponent step: "1E+10"
                            // becomes "1" followed by ten zeros.
                            for (int i = 0; i < ScientificNumber; i++)
                            {
                                str += 0;
                            }
                            item.BufferValueText = str;
                        }
                        else
                        {
                            // When the exponent is smaller than the fraction length, the mantissa
                            // text alone is stored.
                            item.BufferValueText = str;
                        }
                    }
                    else if (item.BufferValueText.Contains("E-"))
                    {
                        // A negative exponent is parsed with its sign; for "1.5E-05" this gives
                        // -5.
                        ScientificNumber = Int32.Parse(value.ToString().Substring(splitColumnERowCount + 1));
                        // The sign is read from the first character of BufferValueText, not from
                        // the numeric value.
                        bool IsNegativeValue = item.BufferValueText.Substring(0, 1) == "-" ? true : false;
                        if (splitColumnPointRowCount >= 0)
                        {
                            if (IsNegativeValue)
                            {
                                str = "-0.";
                                // For a negative value the separator index is one higher because
                                // of the minus sign, so one is subtracted; "-1.5E-05" gets four
                                // zeros and becomes "-0.000015".
                                for (int i = 0; i > ScientificNumber + (splitColumnPointRowCount - 1); i--)
                                {
                                    str += "0";
                                }
                            }
                            else
                            {
                                str = "0.";
                                // For "1.5E-05", point index 1 runs the loop while i > -4, adding
                                // four zeros; the mantissa digits "15" are then appended, giving
                                // "0.000015".
                                for (int i = 0; i > ScientificNumber + splitColumnPointRowCount; i--)
                                {
                                    str += "0";
                                }
                            }
                            str += valueString.Replace("-", "").Replace(UIFrameworkManager.LanguageManager.CurrentDecimalSeparator, "");
                            item.BufferValueText = str;
                        }
                        else
                        {
                            if (IsNegativeValue)
                            {
                                str = "-0.";
                            }
                            else
                            {
                                str = "0.";
                            }

                            // With no separator, exponent + 1 bounds the loop; "1E-05" gets four
                            // zeros and becomes "0.00001".
                            for (int i = 0; i > ScientificNumber + 1; i--)
                            {
                                str += "0";
                            }

                            // Only the minus sign is stripped, because this mantissa has no
                            // separator to remove.
                            str += valueString.Replace("-", "");

                            item.BufferValueText = str;
                        }
                    }
                }
            }
        }
    }
}
