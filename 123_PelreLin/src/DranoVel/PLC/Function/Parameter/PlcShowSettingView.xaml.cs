/*
 * Validates the PLC display-setting editors in code-behind and enables the OK button only while
 * every editor validated so far passes. The three parameter text editors are matched to the view
 * model's Param1st, Param2nd and Param3rd by editor name and checked against that parameter's
 * minimum and maximum text. The two combo boxes are checked against their item lists. Each handler
 * records its editor's result in a shared dictionary, and SetOkButtonStatus recomputes the button
 * from that dictionary. A small behavior moves keyboard focus off a TextEdit when Enter is
 * pressed.
 */
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.XtraEditors.DXErrorProvider;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    /// <summary>
    /// Interaction logic for PlcShowSettingView.xaml
    /// </summary>
    public partial class PlcShowSettingView : UserControl
    {
        /// <summary>
        /// Latest validation result per editor name. Editors that have never been validated have no
        /// entry, so they never block the OK button.
        /// </summary>
        Dictionary<string, bool> editorsValidation = new Dictionary<string, bool>();
        public PlcShowSettingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Finds the parameter for the editor by name. String-like field types are checked on text
        /// length, and the remaining numeric types on value; the address and Data_17/64/11/13 types
        /// get no range check here. IsAnyInvalid is reset first, so it reflects only the editor
        /// being validated now, while the OK button follows the whole dictionary.
        /// </summary>
        private void TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            var viewModel = this.DataContext as PlcShowSettingViewModel;
            if (viewModel == null)
            {
                return;
            }
            viewModel.IsAnyInvalid = false;
            PelreLin.DranoVel.Product.Function.Parameter.IParameterItem item = null;
            TextEditBase edit = sender as TextEditBase;
            if (edit.Name.Contains("txtEdit1st"))
            {
                item = viewModel.Param1st;
            }
            if (edit.Name.Contains("txtEdit2nd"))
            {
                item = viewModel.Param2nd;
            }
            if (edit.Name.Contains("txtEdit3rd"))
            {
                item = viewModel.Param3rd;
            }
            // Adds the editor as valid only on first sight, so an earlier failure stays recorded
            // until SetOkButtonStatus overwrites it below.
            this.AddItemToValidationDic(edit.Name);
            if (e != null)
            {
                if (item != null)
                {
                    if (e.Value != null)
                    {
                        string maxString = item.MaximumText;
                        string minString = item.MinimumText;
                        string s = e.Value.ToString();
#pragma warning disable S124 // Regular expressions should contain at least one comparison

                        // For these types the bounds limit the number of characters, not the
                        // value. For example, "abcd" with minimum "1" and maximum "10" checks 4
                        // against 1..10.
                        if (item.FieldType == PelreLin.DranoVel.Product.DescriptionFile.FieldType.String_30 ||
                                item.FieldType == PelreLin.DranoVel.Product.DescriptionFile.FieldType.String_10 ||
                                item.FieldType == PelreLin.DranoVel.Product.DescriptionFile.FieldType.Data_15 ||
                                item.FieldType == PelreLin.DranoVel.Product.DescriptionFile.FieldType.String_CreateAddrBankCode ||
                               item.FieldType == PelreLin.DranoVel.Product.DescriptionFile.FieldType.Data_61 ||
                               item.FieldType == PelreLin.DranoVel.Product.DescriptionFile.FieldType.Data_62)
                        {
                            double sl = Convert.ToDouble(s.Length);
                            double max = Convert.ToDouble(maxString);
                            double min = Convert.ToDouble(minString);
                            // A non-empty string from CheckValueRange is treated as the error
                            // message; null or empty means the value passed.
                            string errorInfo = ValidateService.CheckValueRange(sl, max, min);
                            if (!string.IsNullOrEmpty(errorInfo))
                            {
                                viewModel.IsAnyInvalid = true;
                                e.IsValid = false;
                                e.ErrorType = ErrorType.Critical;
                                e.ErrorContent = errorInfo;
                            }
                        }
                        else if (item.FieldType != PelreLin.DranoVel.Product.DescriptionFile.FieldType.IPAddress &&
                                    item.FieldType != PelreLin.DranoVel.Product.DescriptionFile.FieldType.SubnetMask &&
                                    item.FieldType != PelreLin.DranoVel.Product.DescriptionFile.FieldType.MACAddress &&
                                    item.FieldType != PelreLin.DranoVel.Product.DescriptionFile.FieldType.Data_17 &&
                                    item.FieldType != PelreLin.DranoVel.Product.DescriptionFile.FieldType.Data_64 &&
                                    item.FieldType != PelreLin.DranoVel.Product.DescriptionFile.FieldType.Data_11 &&
                                    item.FieldType != PelreLin.DranoVel.Product.DescriptionFile.FieldType.Data_13)
                        {
                            try
                            {
                                double value;
                                double max;
                                double min;
                                // Text with no 'x' or 'X' is read as decimal, and empty text
                                // counts as 0. Otherwise the first two characters are dropped and
                                // the rest is parsed as hex. For example, "0x1F" becomes 31, and
                                // the minimum and maximum texts are read the same way.
                                if (s.ToUpper().IndexOf('X') < 0)
                                {
                                    if (s == string.Empty)
                                    {
                                        value = 0;
                                    }
                                    else
                                    {
                                        value = Convert.ToDouble(s);
                                    }
                                    max = Convert.ToDouble(maxString);
                                    min = Convert.ToDouble(minString);
                                }
                                else
                                {
                                    value = Int64.Parse(s.Substring(2, s.Length - 2), NumberStyles.HexNumber);
                                    max = Int64.Parse(maxString.Substring(2, maxString.Length - 2), NumberStyles.HexNumber);
                                    min = Int64.Parse(minString.Substring(2, minString.Length - 2), NumberStyles.HexNumber);
                                }

                                string errorInfo = ValidateService.CheckValueRange(value, max, min);
                                if (!string.IsNullOrEmpty(errorInfo))
                                {
                                    viewModel.IsAnyInvalid = true;
                                    e.IsValid = false;
                                    e.ErrorType = ErrorType.Critical;
                                    e.ErrorContent = errorInfo;
                                }
                            }
                            catch (Exception)
                            {

                                viewModel.IsAnyInvalid = true;
                                e.IsValid = false;
                                e.ErrorType = ErrorType.Critical;
                                e.ErrorContent = "The input value is invalid, please check it.";
                            }




                        }
#pragma warning restore S124 // Regular expressions should contain at least one comparison
                    }
                }
                // Runs even when no parameter matched or the value is null, passing on whatever
                // IsValid the event already carries.
                this.SetOkButtonStatus(e.IsValid, edit.Name);
            }
        }

        /// <summary>
        /// When the device-name selection changes, reloads the number and bit lists from the view
        /// model and selects the first entry of each. ItemsSource is cleared first so the combo
        /// boxes reload even if the same collection instance is returned.
        /// </summary>
        private void ComboBoxEdit_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            if (false == (this.DataContext is PlcShowSettingViewModel))
                return;
            if ((sender as ComboBoxEdit).Name.Contains("deviceName"))
            {
                this.cb_deviceNumber.ItemsSource = null;
                this.cb_deviceNumber.ItemsSource = (this.DataContext as PlcShowSettingViewModel).DeviceNumberList;
                this.cb_deviceNumber.SelectedIndex = 0;
                this.cb_bitNumber.ItemsSource = null;
                this.cb_bitNumber.ItemsSource = (this.DataContext as PlcShowSettingViewModel).BitNumberList;
                this.cb_bitNumber.SelectedIndex = 0;
            }

        }

        /// <summary>
        /// Accepts the value only if it equals an entry of the combo box's
        /// ObservableCollection&lt;int&gt;. Because int.Equals(object) needs a boxed int, a string
        /// such as "5" does not match 5.
        /// </summary>
        private void NumberComboBoxEdit_Validate(object sender, ValidationEventArgs e)
        {
            var viewModel = this.DataContext as PlcShowSettingViewModel;
            if (viewModel == null)
            {
                return;
            }
            viewModel.IsAnyInvalid = false;
            ComboBoxEdit cb = sender as ComboBoxEdit;
            this.AddItemToValidationDic(cb.Name);
            var itemsSource = (((RoutedEventArgs)e).Source as ComboBoxEdit).ItemsSource as System.Collections.ObjectModel.ObservableCollection<int>;

            // If the list is not an ObservableCollection<int>, the handler returns before
            // recording a result. The editor's dictionary entry and the OK button then stay as
            // they were.
            if (itemsSource == null) return;
            foreach (var item in itemsSource)
            {
                if (item.Equals(e.Value))
                {
                    e.IsValid = true;
                    e.ErrorType = ErrorType.Default;
                    e.ErrorContent = null;
                    this.SetOkButtonStatus(e.IsValid, cb.Name);
                    return;
                }
            }
            viewModel.IsAnyInvalid = true;
            e.IsValid = false;
            e.ErrorType = ErrorType.Critical;
            e.ErrorContent = "No matched item";
            this.SetOkButtonStatus(e.IsValid, cb.Name);
        }

        /// <summary>
        /// Same check as NumberComboBoxEdit_Validate, but against a string list, using
        /// string.Equals(object), which is ordinal and case-sensitive.
        /// </summary>
        private void BitNumberCombobox_Validate(object sender, ValidationEventArgs e)
        {
            var viewModel = this.DataContext as PlcShowSettingViewModel;
            if (viewModel == null)
            {
                return;
            }
            viewModel.IsAnyInvalid = false;
            ComboBoxEdit cb = sender as ComboBoxEdit;
            this.AddItemToValidationDic(cb.Name);
            var itemsSource = (((RoutedEventArgs)e).Source as ComboBoxEdit).ItemsSource as System.Collections.ObjectModel.ObservableCollection<string>;

            if (itemsSource == null) return;
            foreach (var item in itemsSource)
            {
                if (item.Equals(e.Value))
                {
                    e.IsValid = true;
                    e.ErrorType = ErrorType.Default;
                    e.ErrorContent = null;
                    this.SetOkButtonStatus(e.IsValid, cb.Name);
                    return;
                }
            }
            viewModel.IsAnyInvalid = true;
            e.IsValid = false;
            e.ErrorType = ErrorType.Critical;
            e.ErrorContent = "No matched item";
            this.SetOkButtonStatus(e.IsValid, cb.Name);
        }

        private void AddItemToValidationDic(string editName)
        {
            if (!editorsValidation.ContainsKey(editName))
            {
                editorsValidation.Add(editName, true);
            }
        }

        /// <summary>
        /// Stores this editor's result and then enables OK only if every recorded result is true.
        /// For example, with {txtEdit1st: true, cb_deviceNumber: false} the button stays disabled
        /// until the combo box validates again.
        /// </summary>
        private void SetOkButtonStatus(bool validateResult, string editorName)
        {
            if (!validateResult)
            {
                editorsValidation[editorName] = false;
            }
            else
            {
                editorsValidation[editorName] = true;
            }
            this.btnOK.IsEnabled = true;
            foreach (bool b in editorsValidation.Values)
            {
                if (!b) { this.btnOK.IsEnabled = false; }
            }
        }

    }

    /// <summary>
    /// Attached to a TextEdit, clears keyboard focus when Enter is pressed, as if the user had
    /// moved away from the editor.
    /// </summary>
    public class TextEditLostFocusOnEnter : Behavior<TextEdit>
    {
        /// <summary>
        /// Subscribes only when an editor is attached, so OnDetaching below unsubscribes under the
        /// same condition.
        /// </summary>
        protected override void OnAttached()
        {
            if (AssociatedObject != null)
            {
                base.OnAttached();
                this.AssociatedObject.KeyDown += new KeyEventHandler(AssociatedObject_KeyDown);
            }
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject != null)
            {
                // A new delegate for the same instance method compares equal to the one added in
                // OnAttached, so this removes that subscription.
                this.AssociatedObject.KeyDown -= new KeyEventHandler(AssociatedObject_KeyDown);
                base.OnDetaching();
            }
        }

        void AssociatedObject_KeyDown(object sender, KeyEventArgs e)
        {
            if (sender is TextEdit && e.Key == Key.Return && e.Key == Key.Return)
            {
                Keyboard.ClearFocus();
            }
        }
    }
}
