/*
 * Handles the view events of the dialog that picks where the C data-exchange block starts, with
 * the given view model as DataContext. The length combo box is stepped by spin buttons that wrap
 * at both ends, and its drop-down is closed as soon as it starts to open. Length validation
 * accepts only values found in the item list and feeds a flag that, with three others, decides
 * whether OK is enabled.
 */
#region Using Directives

using System.Windows;
using System.Windows.Input;
using PelreLin.DIAStudio.Programming.Compilation.ViewModel;
using DevExpress.Xpf.Editors;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System;
using System.Windows.Automation.Peers;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Programming.UI.Utility.Module;

#endregion



namespace PelreLin.DIAStudio.Programming.Compilation.View
{
    /// <summary>
    /// CGlobalVarDataExchangeView.xaml 的互動邏輯。
    /// </summary>
    public partial class CGlobalVarDataExchangeView
    {
        private CGlobalVarDataExchangeViewModel vm;
        private bool isChanged;

        #region constructor

        public CGlobalVarDataExchangeView(CGlobalVarDataExchangeViewModel vm)
        {
            InitializeComponent();
            DataContext = this.vm = vm;
        }

        #endregion

        #region view event

        private void CancelButton_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                isChanged = false;
            }
        }

        /// <summary>
        /// The cancel is queued on the dispatcher so it runs after the opening event is handled,
        /// and the list never stays open.
        /// </summary>
        private void Combobox_PopupOpening(object sender, OpenPopupEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                ((ComboBoxEdit)sender).CancelPopup();
                return;
            }));
        }

        private void LengthCombobox_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            ComboBoxEdit comboboxEdit = e.Source as ComboBoxEdit;
            var validList = comboboxEdit.ItemsSource as ObservableCollection<int>;

            // When the items are not a list of ints the handler returns without touching e, so the
            // flags and the OK button keep their state.
            if (validList == null)
            {
                return;
            }

            foreach (var item in validList)
            {
                if (item.Equals(e.Value))
                {
                    e.IsValid = true;
                    // A match restores this flag and re-evaluates OK against the other three
                    // flags.
                    lengthIsValid = true;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.None;
                    e.ErrorContent = null;
                    SetOKButtonIsEnabled();
                    return;
                }
            }

            e.IsValid = false;
            lengthIsValid = false;
            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
            e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_AddressCommentNoMatchItem");

            OKButton.IsEnabled = false;
        }

        /// <summary>
        /// All four flags start true, and of them the handlers here write only lengthIsValid.
        /// </summary>
        private bool decimalIsValid = true;
        private bool lengthIsValid = true;
        private bool countIsValid = true;
        private bool locationIsValid = true;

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

        #endregion

        private void LengthSpinButtonInfo_SpinUpClick(object sender, RoutedEventArgs e)
        {
            // Moves to the next item and wraps: with 5 items, index 4 becomes 5 % 5 = 0.
            LengthCombobox.SelectedIndex = (++LengthCombobox.SelectedIndex) % ((IList)LengthCombobox.ItemsSource).Count;
        }

        private void LengthSpinButtonInfo_SpinDownClick(object sender, RoutedEventArgs e)
        {
            var validList = ((IList)LengthCombobox.ItemsSource).Count;
            // Going below the first item wraps to the last: with 5 items, index 0 becomes -1 and
            // then 4.
            LengthCombobox.SelectedIndex--;
            if (LengthCombobox.SelectedIndex < 0)
            {
                LengthCombobox.SelectedIndex = validList - 1;
            }
        }
    }
}
