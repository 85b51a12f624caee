/*
 * Code-behind for a dialog where the user picks a location, length, decimal and count for address
 * comments, and where the OK button is enabled or disabled from the validity of those inputs. Each
 * of the four Validate handlers records its own result in a flag and then calls
 * SetOKButtonIsEnabled, which enables OK only when all four flags are true; the length handler
 * instead disables OK directly when it fails. The decimal handler re-runs count validation because
 * the count rule depends on the decimal choice. Spin buttons step the length and decimal combos
 * with wraparound, and the popup-opening handler closes a combo's popup right after it opens.
 */
using PelreLin.DranoVel.UIFramework;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using SizeUnit = PelreLin.DIAStudio.Programming.Address.SizeUnit;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
	/// <summary>
	/// AddAddressCommentView.xaml 的交互逻辑
	/// </summary>
	public partial class AddAddressCommentView : UserControl
	{
        /// <summary>
        /// Set only by the constructor that takes it; when it stays null, CountTextEdit_Validate
        /// leaves the count's validation result untouched.
        /// </summary>
        private AddressManager addressManager;
        private int addressCount;
        /// <summary>
        /// The four flags start true, so OK stays enabled until some validator reports a failure;
        /// each flag is written only by its own Validate handler.
        /// </summary>
        private bool decimalIsValid = true;
        private bool lengthIsValid = true;
        private bool countIsValid = true;
        private bool locationIsValid = true;
        private bool isChanged = false;

        public AddAddressCommentView(AddressManager addressManager)
        {
            InitializeComponent();
            this.addressManager = addressManager;
        }

        /// <summary>
        /// Unlike the other constructor, this one hooks Loaded to focus OK and leaves
        /// addressManager null.
        /// </summary>
        public AddAddressCommentView()
        {
            InitializeComponent();
            this.Loaded += AddAddressCommentView_Loaded;
        }

        private void AddAddressCommentView_Loaded(object sender, RoutedEventArgs e)
        {
            this.OKButton.Focus();
        }

        /// <summary>
        /// Reloads the length and decimal lists from whichever view model is the DataContext and
        /// selects their first entries. Setting ItemsSource to null first makes the combo rebind
        /// even when the view model returns the same collection instance.
        /// </summary>
        private void LocationComboBox_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is AddAddressCommentViewModel)
            {
                LengthCombobox.ItemsSource = null;
                LengthCombobox.ItemsSource = (this.DataContext as AddAddressCommentViewModel).AddressLengthList;
                LengthCombobox.SelectedIndex = 0;
                DecimalCombobox.ItemsSource = null;
                DecimalCombobox.ItemsSource = (this.DataContext as AddAddressCommentViewModel).AddressDecimalList;
                DecimalCombobox.SelectedIndex = 0;
            }
            else
            {
                LengthCombobox.ItemsSource = null;
                LengthCombobox.ItemsSource = (this.DataContext as IspAddressReferenceViewModel).AddressLengthList;
                LengthCombobox.SelectedIndex = 0;
                DecimalCombobox.ItemsSource = null;
                DecimalCombobox.ItemsSource = (this.DataContext as IspAddressReferenceViewModel).AddressDecimalList;
                DecimalCombobox.SelectedIndex = 0;
            }
        }
        private void LengthCombobox_Validate(object sender, ValidationEventArgs e)
        {
            // The value is valid only when it equals one of the int items; a null or non-int
            // source returns early and leaves the result untouched.
            ObservableCollection<int> itemList = ((e.Source as ComboBoxEdit).ItemsSource as ObservableCollection<int>);
            if (null == itemList) return;
            foreach (int item in itemList)
            {
                if(item.Equals(e.Value))
                {
                    e.IsValid = true;
                    lengthIsValid = true;
                    e.ErrorType = ErrorType.None;
                    e.ErrorContent = null;
                    SetOKButtonIsEnabled();
                    return;
                }
            }
            // On failure OK is disabled directly rather than through SetOKButtonIsEnabled, which
            // has the same effect because lengthIsValid is now false.
            e.IsValid = false;
            lengthIsValid = false;
            e.ErrorType = ErrorType.Critical;
            e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_AddressCommentNoMatchItem");
            OKButton.IsEnabled = false;
        }

        private void DecimalCombobox_Validate(object sender, ValidationEventArgs e)
        {
            // Membership is checked on the string form of the value, and a null value is tested as
            // the empty string.
            ObservableCollection<string> itemList = ((sender as ComboBoxEdit).ItemsSource as ObservableCollection<string>);
            if (null == itemList) return;
            if (null != itemList && itemList.Contains(e.Value?.ToString() ?? string.Empty))
            {
                //避免小数点与位数的验证冲突
                e.IsValid = true;
                decimalIsValid = true;
                e.ErrorType = ErrorType.None;
                e.ErrorContent = null;
                // CountTextEdit is revalidated on both outcomes because its range rule branches on
                // whether the decimal selection is empty.
                CountTextEdit.DoValidate();
                SetOKButtonIsEnabled();
                return;
            }
            e.IsValid = false;
            decimalIsValid = false;
            e.ErrorType = ErrorType.Critical;
            e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_AddressCommentNoMatchItem");
            CountTextEdit.DoValidate();
            SetOKButtonIsEnabled();
        }

        /// <summary>
        /// Validates the count against the address info for the location chosen in
        /// LocationComboBox, and any count above 100 fails. Without an address manager or a
        /// location selection, nothing is set.
        /// </summary>
        private void CountTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            if (null != this.addressManager && null != LocationComboBox.SelectedItemValue)
            {
                AddressInfo addressInfo;
                addressManager.TryGetAddressInfo(LocationComboBox.SelectedItemValue.ToString(), out addressInfo);
                int count = Convert.ToInt32(e.Value);
                if (count > 100)
                {
                    e.IsValid = false;
                    countIsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_AddressCommentCountBelow100");
                    SetOKButtonIsEnabled();
                    return;
                }
                // For addresses that allow a dot, the rule depends on the decimal selection. If it
                // is empty, the count must be positive and length + count - 1 must be in range;
                // for example, length 10 and count 5 checks "14". If it is not empty, only X-unit
                // addresses require a count of at least 1. If there is no decimal selection at
                // all, only the 100 limit applies.
                if (addressInfo.CanDot)
                {
                    if (null != DecimalCombobox.SelectedItemValue)
                    {
                        if (DecimalCombobox.SelectedItemValue.ToString() == string.Empty)
                        {
                            long length = Convert.ToInt64(LengthCombobox.SelectedItemValue);
                            if (!addressInfo.IsWithinRange((count + length - 1).ToString(), false) || count <= 0)
                            {
                                e.IsValid = false;
                                countIsValid = false;
                                e.ErrorType = ErrorType.Critical;
                                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_OutOfRange");
                                SetOKButtonIsEnabled();
                                return;
                            }
                        }
                        else
                        {
                            if (DecimalCombobox.SelectedItemValue.ToString() != string.Empty && addressInfo.SizeUnit == SizeUnit.X && count < 1)
                            {
                                e.IsValid = false;
                                countIsValid = false;
                                e.ErrorType = ErrorType.Critical;
                                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_OutOfRange");
                                SetOKButtonIsEnabled();
                                return;
                            }
                        }
                    }
                }
                else
                {
                    // Addresses without a dot only need a positive count.
                    if (!addressInfo.CanDot && count <= 0)
                    {
                        e.IsValid = false;
                        countIsValid = false;
                        e.ErrorType = ErrorType.Critical;
                        e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_OutOfRange");
                        SetOKButtonIsEnabled();
                        return;
                    }
                }
                // Reached when no rule above rejected the count.
                e.IsValid = true;
                countIsValid = true;
                e.ErrorType = ErrorType.None;
                e.ErrorContent = null;
                SetOKButtonIsEnabled();
                return;
            }
        }

        /// <summary>
        /// OK's state is derived from all four flags in one place, so a failure in one input keeps
        /// OK disabled even after another input becomes valid.
        /// </summary>
        private void SetOKButtonIsEnabled()
        {
            if (countIsValid && decimalIsValid && lengthIsValid && locationIsValid)
            {
                OKButton.IsEnabled = true;
            }
            else
            {
                OKButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Stores the edited value on focus; Convert.ToInt32 turns a null EditValue into 0.
        /// </summary>
        private void TextEdit_GotFocus(object sender, RoutedEventArgs e)
        {
            addressCount = Convert.ToInt32((sender as TextEdit).EditValue);
        }

        /// <summary>
        /// Opens the location popup only on the first keyboard focus. isChanged stays true until
        /// Tab is pressed on the Cancel button, so tabbing through the dialog back to this combo
        /// opens the popup again. The name check makes the handler ignore other senders.
        /// </summary>
        private void LocationComboBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ComboBoxEdit locationComboBox = sender as ComboBoxEdit;
            if(locationComboBox.Name == "LocationComboBox")
            {
                if (!isChanged)
                {
                    locationComboBox.IsPopupOpen = true;
                    isChanged = true;
                }
            }
        }

        private void CancelButton_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                isChanged = false;
            }
        }

        private void LengthSpinButtonInfo_SpinUpClick(object sender, RoutedEventArgs e)
        {
            // The pre-increment followed by modulo wraps past the end; for example, with 3 items
            // index 2 becomes 3 % 3 = 0.
            LengthCombobox.SelectedIndex = ++LengthCombobox.SelectedIndex % ((IList)LengthCombobox.ItemsSource).Count;
        }

        private void LengthSpinButtonInfo_SpinDownClick(object sender, RoutedEventArgs e)
        {
            int itemCount = ((IList)LengthCombobox.ItemsSource).Count;
            // Stepping below the first item, from index 0 to -1, wraps to the last index,
            // itemCount - 1.
            LengthCombobox.SelectedIndex--;
            if (LengthCombobox.SelectedIndex < 0)
            {
                LengthCombobox.SelectedIndex = itemCount - 1;
            }
        }

        private void Combobox_PopupOpening(object sender, OpenPopupEventArgs e)
        {
            // The cancel is queued on the dispatcher so it runs after the opening event finishes,
            // which closes the popup as soon as it appears.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                (sender as ComboBoxEdit).CancelPopup();
            }));
        }

        private void DecimalSpinButtonInfo_SpinUpClick(object sender, RoutedEventArgs e)
        {
            DecimalCombobox.SelectedIndex = ++DecimalCombobox.SelectedIndex % ((IList)DecimalCombobox.ItemsSource).Count;
        }

        private void DecimalSpinButtonInfo_SpinDownClick(object sender, RoutedEventArgs e)
        {
            int itemCount = ((IList)DecimalCombobox.ItemsSource).Count;
            DecimalCombobox.SelectedIndex--;
            if (DecimalCombobox.SelectedIndex < 0)
            {
                DecimalCombobox.SelectedIndex = itemCount - 1;
            }
        }

        /// <summary>
        /// Only for an AddAddressCommentViewModel, this focuses the length combo and then moves the
        /// caret to the end of its text with nothing selected. That second step is queued on the
        /// dispatcher so it runs after focus handling.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is AddAddressCommentViewModel)
            {
                this.LengthCombobox.Focus();
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    LengthCombobox.Select(LengthCombobox.Text.Length, 0);
                }));
            }
        }

        /// <summary>
        /// Uses the same membership rule as the decimal check, but does not revalidate the count.
        /// </summary>
        private void LocationComboBox_Validate(object sender, ValidationEventArgs e)
        {
            ObservableCollection<string> itemList = ((sender as ComboBoxEdit).ItemsSource as ObservableCollection<string>);
            if (null == itemList) return;
            if (null != itemList && itemList.Contains(e.Value?.ToString() ?? string.Empty))
            {
                e.IsValid = true;
                locationIsValid = true;
                e.ErrorType = ErrorType.None;
                e.ErrorContent = null;
                SetOKButtonIsEnabled();
                return;
            }
            e.IsValid = false;
            locationIsValid = false;
            e.ErrorType = ErrorType.Critical;
            e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_AddressCommentNoMatchItem");
            SetOKButtonIsEnabled();
        }
    }
}
