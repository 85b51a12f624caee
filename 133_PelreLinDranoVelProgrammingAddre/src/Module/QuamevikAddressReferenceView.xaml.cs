/*
 * Code-behind for a dialog that validates its location, length, decimal and count editors and
 * keeps one validity flag per editor. Together, the four flags decide whether OK is enabled. A
 * location change reloads the length and decimal lists from whichever of two view models is the
 * DataContext. Spin buttons step through those lists with wrap-around, and focus handlers open the
 * location popup once per tab cycle. The count is checked against the address range only when an
 * AddressManager was passed to the constructor.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.UIFramework;
using Label=System.Windows.Controls.Label;

using SizeUnit = PelreLin.DIAStudio.Programming.Address.SizeUnit;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    /// <summary>
    /// QuamevikAddressReferenceView.xaml 的互動邏輯
    /// </summary>
    public partial class QuamevikAddressReferenceView
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used, and CountTextEdit_Validate then
        /// accepts any count without checking it.
        /// </summary>
        AddressManager addressManager = null;
        int addressCount;
        /// <summary>
        /// Latch that lets the location popup open automatically only once; pressing Tab on the
        /// Cancel button clears it.
        /// </summary>
        bool isChanged = false;
        /// <summary>
        /// Each flag starts true, so OK stays enabled until a validator reports a failure.
        /// </summary>
        bool decimalIsValid = true;
        bool lengthIsValid = true;
        bool countIsValid = true;
        bool locationIsValid = true;

        public QuamevikAddressReferenceView(AddressManager addressManager)
        {
            InitializeComponent();
            this.addressManager = addressManager;
        }

        /// <summary>
        /// Only this constructor moves focus to OK on load; the AddressManager constructor does not
        /// hook Loaded.
        /// </summary>
        public QuamevikAddressReferenceView()
        {
            InitializeComponent();
            Loaded += AddAddressCommentView_Loaded;
        }

        void AddAddressCommentView_Loaded(object sender, RoutedEventArgs e)
        {
            OKButton.Focus();
        }
        
        private void LocationComboBox_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // Both view model types expose AddressLengthList and AddressDecimalList; anything that
            // is not AddAddressCommentViewModel is cast to QuamevikAddressReferenceViewModel.
            if (DataContext is AddAddressCommentViewModel)
            {
                // ItemsSource is cleared before it is reassigned so the combobox rebinds even when
                // the view model returns the same collection instance; selection then resets to
                // the first entry.
                LengthCombobox.ItemsSource = null;
                LengthCombobox.ItemsSource = (DataContext as AddAddressCommentViewModel).AddressLengthList;
                LengthCombobox.SelectedIndex = 0;
                DecimalCombobox.ItemsSource = null;
                DecimalCombobox.ItemsSource = (DataContext as AddAddressCommentViewModel).AddressDecimalList;
                DecimalCombobox.SelectedIndex = 0;
            }
            else
            {
                LengthCombobox.ItemsSource = null;
                LengthCombobox.ItemsSource = (DataContext as QuamevikAddressReferenceViewModel).AddressLengthList;
                LengthCombobox.SelectedIndex = 0;
                DecimalCombobox.ItemsSource = null;
                DecimalCombobox.ItemsSource = (DataContext as QuamevikAddressReferenceViewModel).AddressDecimalList;
                DecimalCombobox.SelectedIndex = 0;
            }
        }

        private void LengthCombobox_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            var source = e.Source as DevExpress.Xpf.Editors.ComboBoxEdit;
            var list = source.ItemsSource as ObservableCollection<int>;
            // When the items are not an int collection, validation is skipped and lengthIsValid
            // keeps its last value.
            if (list != null)
            {
                foreach (int item in list)
                {
                    if (item.Equals(e.Value))
                    {
                        e.IsValid = true;
                        lengthIsValid = true;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.None;
                        e.ErrorContent = null;
                        SetOKButtonIsEnabled();
                        return;
                    }
                }
                // No item matched the typed value; a match would have returned from the loop.
                e.IsValid = false;
                lengthIsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_AddressCommentNoMatchItem");
                // OK is disabled directly here, while the match path re-evaluates all four flags.
                OKButton.IsEnabled = false;
            }
        }

        private void DecimalCombobox_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            var source = e.Source as DevExpress.Xpf.Editors.ComboBoxEdit;
            var list = source.ItemsSource as ObservableCollection<string>;
            // A missing or non-string item list leaves the decimal flag untouched.
            if (list == null) return;

            if (list != null && list.Contains(e.Value?.ToString()))
            {
                e.IsValid = true;
                decimalIsValid = true;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.None;
                e.ErrorContent = null;
                SetOKButtonIsEnabled();
                return;
            }

            e.IsValid = false;
            decimalIsValid = false;
            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
            e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_AddressCommentNoMatchItem");
			SetOKButtonIsEnabled();
        }

        private void CountTextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {

            // The count is only checked with an AddressManager and a chosen location; otherwise e
            // keeps whatever state the editor gave it.
            if (addressManager != null && LocationComboBox.SelectedItemValue != null)
            {
                AddressInfo addressInfo;
                addressManager.TryGetAddressInfo(LocationComboBox.SelectedItemValue.ToString(), out addressInfo);

                // Count checks use the last address covered, count + length - 1: a count of 5 with
                // length 2 tests whether address 6 is within range.
                int count = Convert.ToInt32(e.Value);
                // A count above 100 is rejected, clears countIsValid and disables the OK button.
                if (count > 100)
                {
                    e.IsValid = false;
                    countIsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_AddressCommentCountBelow100");
                    SetOKButtonIsEnabled();
                    return;
                }
                else if (addressInfo.CanDot)
                {
                    // Convert.ToString returns an empty string for a null selection, so no decimal
                    // chosen and an empty decimal entry both take this whole-address branch.
                    if (Convert.ToString(DecimalCombobox.SelectedItemValue) == string.Empty)
                    {
                        long length = Convert.ToInt64(LengthCombobox.SelectedItemValue);
                        // Non-positive counts are rejected along with ranges that run past the
                        // area's end.
                        if (!addressInfo.IsWithinRange((count + length - 1).ToString(), false) || count <= 0)
                        {
                            e.IsValid = false;
                            countIsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_OutOfRange");
                            SetOKButtonIsEnabled();
                            return;
                        }
                    }
                    else if (DecimalCombobox.SelectedItemValue.ToString() != string.Empty)
                    {
                        // With a decimal part chosen, only X-unit areas are bounded: the last bit,
                        // decimal + count - 1, must not exceed 15. Decimal 11 with count 5 ends at
                        // 15 and passes; decimal 12 with count 5 ends at 16 and fails.
                        int decimalValue = Convert.ToInt16(DecimalCombobox.SelectedItemValue);
                        if (addressInfo.SizeUnit == SizeUnit.X && (((decimalValue + count - 1) > 15) || (count < 1)))
                        {
                            e.IsValid = false;
                            countIsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_OutOfRange");
                            SetOKButtonIsEnabled();
                            return;
                        }
                    }
                }
                else if (!addressInfo.CanDot)
                {
                    // Areas without a decimal part use the same end-of-range test as the
                    // whole-address branch above.
                    long length = Convert.ToInt64(LengthCombobox.SelectedItemValue);
                    if (!addressInfo.IsWithinRange((count + length - 1).ToString(), false) || count <= 0)
                    {
                        e.IsValid = false;
                        countIsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_OutOfRange");
                        SetOKButtonIsEnabled();
                        return;
                    }
                }
                // Reached only when no rule rejected the count.
                e.IsValid = true;
                countIsValid = true;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.None;
                e.ErrorContent = null;
                SetOKButtonIsEnabled();
            }
        }

        void SetOKButtonIsEnabled()
        {
            // OK is enabled only when all four editors last validated successfully.
            if (countIsValid && decimalIsValid && lengthIsValid && locationIsValid)
            {
                OKButton.IsEnabled = true;
            }
            else
            {
                OKButton.IsEnabled = false;
            }
        }

        private void TextEdit_GotFocus(object sender, RoutedEventArgs e)
        {
            // Records the editor's value as an int when it gains focus.
            addressCount = Convert.ToInt32((sender as DevExpress.Xpf.Editors.TextEdit).EditValue);
        }

        private void LocationComboBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            DevExpress.Xpf.Editors.ComboBoxEdit cb = sender as DevExpress.Xpf.Editors.ComboBoxEdit;
            // Opens the location popup on the first keyboard focus, then sets the latch so later
            // refocusing leaves the popup closed.
            if (cb.Name == "LocationComboBox" && !isChanged)
            {
                cb.IsPopupOpen = true;
                isChanged = true;
            }
        }

        private void CancelButton_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Tabbing off Cancel wraps focus back toward the location box, so the latch is reset
            // to let the popup open again.
            if (Key.Tab == e.Key)
                isChanged = false;
        }

        private void LengthSpinButtonInfo_SpinUpClick(object sender, RoutedEventArgs e)
        {
            // Steps forward and wraps: index 2 of 3 items gives 3 % 3 = 0.
            LengthCombobox.SelectedIndex = ++LengthCombobox.SelectedIndex % LengthCombobox.ItemsSource.Cast<object>().Count();
        }

        private void LengthSpinButtonInfo_SpinDownClick(object sender, RoutedEventArgs e)
        {
            int count = LengthCombobox.ItemsSource.Cast<object>().Count();
            // Steps back and wraps: from index 0 the index becomes -1 and is reset to count - 1,
            // the last item.
            LengthCombobox.SelectedIndex -= 1;
            if (LengthCombobox.SelectedIndex < 0)
            {
                LengthCombobox.SelectedIndex = count - 1;
            }
        }

        private void Combobox_PopupOpening(object sender, DevExpress.Xpf.Editors.OpenPopupEventArgs e)
        {
            // The cancel is queued on the dispatcher so it runs after the opening completes, which
            // keeps these comboboxes' dropdowns from staying open.
            Dispatcher.BeginInvoke((() =>
                {
                    ((DevExpress.Xpf.Editors.ComboBoxEdit) sender).CancelPopup();
                }));
        }

        private void DecimalSpinButtonInfo_SpinUpClick(object sender, RoutedEventArgs e)
        {
            // Same forward wrap-around as the length spinner, applied to the decimal list.
            DecimalCombobox.SelectedIndex = ++DecimalCombobox.SelectedIndex % DecimalCombobox.ItemsSource.Cast<object>().Count();

        }

        private void DecimalSpinButtonInfo_SpinDownClick(object sender, RoutedEventArgs e)
        {
            int count = DecimalCombobox.ItemsSource.Cast<object>().Count();
            // Same backward wrap-around as the length spinner: below 0 jumps to the last decimal
            // entry.
            DecimalCombobox.SelectedIndex -= 1;
            if (DecimalCombobox.SelectedIndex < 0)
            {
                DecimalCombobox.SelectedIndex = count - 1;
            }
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only AddAddressCommentViewModel moves focus to the length box when the DataContext
            // changes.
            if(e.NewValue is AddAddressCommentViewModel)
            {
                LengthCombobox.Focus();
                    // Placing the caret at the end of the length text is deferred through the
                    // dispatcher, which leaves the Focus call and any pending work ahead of it to
                    // finish first.
                    Dispatcher.BeginInvoke((() =>
                        {
                            LengthCombobox.Select(LengthCombobox.Text.Length, 0);
                        }));
            }
        }

        private void LocationComboBox_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            var source = e.Source as DevExpress.Xpf.Editors.ComboBoxEdit;
            var list = source.ItemsSource as ObservableCollection<string>;
            // Same matching rule as the decimal list: the typed location must be one of the listed
            // strings.
            if (list == null) return;

            if (list != null && list.Contains(e.Value?.ToString()))
            {
                e.IsValid = true;
                locationIsValid = true;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.None;
                e.ErrorContent = null;
                SetOKButtonIsEnabled();
                return;
            }

            // An unlisted location clears locationIsValid, which keeps OK disabled until a listed
            // location is entered.
            e.IsValid = false;
            locationIsValid = false;
            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
            e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_AddressCommentNoMatchItem");
            SetOKButtonIsEnabled();

        }
    }
}
